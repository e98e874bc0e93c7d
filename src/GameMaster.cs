using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;


#pragma warning disable 649
public class GameMaster : Singleton<GameMaster>
{
	#region DECLARATIONS
	private GameData localGameData;
	public GameData LocalGameData
	{
		get
		{
			return localGameData;
		}
	}
	public LevelData LocalLevelData
	{
		get
		{
			return localLevelData;
		}
	}
	private LevelData localLevelData;
	[Header ("•Scene Configuration")]
	public int levelId;
	public ChessMajorPiece hiddenMajorPiece;

	public bool isPaused;
	public bool wait;

	[SerializeField]
	private string mainMenuScene;

	[SerializeField]
	private CursorLockMode cursorMode = CursorLockMode.Locked;

	private string gameDataFileName = "data";

	public bool canPause = true;

	public delegate void MyDelegate();
	public static MyDelegate OnFreezePlayer;
	public static MyDelegate OnUnfreezePlayer;

	public static MyDelegate VanishAllEnemies;
	public static MyDelegate GameOverDelegate;

	private int breath;

	public bool StaticPlayer
	{
		set
		{
			if (value)
			{
				// Notify listeners
				if (OnFreezePlayer != null)
					OnFreezePlayer();

				// In secPlayer state the main player keeps its own state, and only the listeners
				// are notified.
				if (state != _GameState.secPlayer)
				{
					// Set static state
					player.ChangeState (player.staticState);
					state = _GameState.cutscene;
				}
			}
			else
			{
				// Notify listeners
				if (OnUnfreezePlayer != null)
					OnUnfreezePlayer();

				if (state != _GameState.secPlayer)
				{
					// If the state stored before the freeze was static too, the player stays
					// frozen and the state is not changed back to play.
					if (player.lastState == player.staticState)
						return;

					// Set last state
					if (	player.lastState == player.jumpingState ||
					   		player.lastState == player.droppingState ||
					   		player.lastState == player.throwingState ||
					   		player.lastState == player.damageState ||
					   		player.lastState == player.grounPoundState ||
							player.lastState == null)
						player.ChangeState (player.idleState);
					else
						player.ChangeState (player.lastState);

					state = _GameState.play;		
				}
			
			}
		}
	}
	public bool PrizingPlayer
	{
		set
		{
			if (value)
			{
				// Set prize state
				player.ChangeState (player.prizeState);

				// Notify listeners
				if (OnFreezePlayer != null)
					OnFreezePlayer();
				state = _GameState.cutscene;
			}
			else
			{
				// Set idle state
				player.ChangeState (player.idleState);

				// Notify listeners
				if (OnUnfreezePlayer != null)
					OnUnfreezePlayer();
				state = _GameState.play;			
			}
		}
	}
	public bool HidePlayer
	{
		set
		{
			if (value)
			{
				// The player is frozen before the art is hidden. When showing the player again,
				// the art is enabled and the animator rebound before unfreezing, so the animations
				// start from a clean pose.
				StaticPlayer = true;
				player.playerVisibleArt.SetActive (false);
			}
			else
			{
				player.playerVisibleArt.SetActive (true);
				player.anim.Rebind ();
				StaticPlayer = false;
			}
		}
	}
	public bool SecondaryPlayer
	{
		set
		{
			if (value)
			{
				// Set static state
				player.ChangeState (player.staticState);
				state = _GameState.secPlayer;
			}
			else
			{
				// A player that was static or dead before the switch is not brought back to play.
				if(	player.lastState == player.staticState ||
				   	player.lastState == player.deadState)
					return;

				// Set last state
				if(	player.lastState == player.jumpingState ||
				   	player.lastState == player.droppingState ||
				   	player.lastState == player.throwingState ||
					player.lastState == null ||
				   	player.lastState == player.damageState)
					player.ChangeState (player.idleState);
				else
				  	player.ChangeState (player.lastState);

				state = _GameState.play;		
			}
		}
	}

	private int sunflakes;
	public int Health
	{
		get
		{
			return health;
		}
		set
		{
			health = value;
		}
	}

	[Header ("•Player Configuration")]
	[SerializeField] private int health = 3;

	private int coins;
	public int Coins
	{
		get
		{
			return coins;
		}
		set
		{
			coins = value;
		}
	}
	public int Pages
	{
		get
		{
			return Utils.BitCount (localGameData.drPag);
		}
	}

	public int Breath
	{
		get
		{
			return breath;
		}
	}
	public int InitialSkins
	{
		get
		{
			return Utils.BitCount ((uint)starterSkins);
		}
	}

	private bool jumpButtonOverridden;
	public bool JumpButtonOverridden
	{
		get
		{
			return jumpButtonOverridden;
		}
		set
		{
			jumpButtonOverridden = value;
		}
	}

	public bool lockActionButton;
	public bool LockActionButton
	{
		get
		{
			return lockActionButton;
		}
		set
		{
			lockActionButton = value;
		}
	}

	[Header ("Skins")]
	[SerializeField, BitFlag (typeof(SkinID))]
	private SkinID starterSkins;

	public BreathBar breathBar;
	public HealthBar healthBar;
	public PowerUpContainer powerUpContainer;
	public CameraEffectCutoff cutoff;
	[SerializeField]
	private int initialBreath = 5;
	public ChessTilesManager chessTilesManager;
	public UICongratsPanel congratsPanel;
	public SparksCounter coinsCounter;
	public UIPagesCounter pagesCounter;
	[Header ("•UI Configuration")]
	public bool showUiOnStart = true;

	[SerializeField]
	private Selectable OptionsButton;

	public PlayerMaster player;

	// UI
	[SerializeField]
	private GameObject pausePanel;

	[SerializeField]
	private GameObject optionsPanel;

	[SerializeField]
	private GameObject confirmQuitPanel;

	public GameObject loadingPanel;

	[SerializeField]
	private GameObject screenTitlePanel;

	[SerializeField]
	private Text screenTitleText;

	[SerializeField]
	private GameObject gameOverPanel;

	[SerializeField]
	private GameObject retryPanel;

	[SerializeField]
	private GameObject revivePanel;

	[SerializeField]
	private Text reviveCounter;

	[SerializeField]
	private Text penaltyFeedback;

	[SerializeField]
	private Text timePlayedCounter;

	private int reviveCost = 50;

	[SerializeField]
	private Text deathCounterGameOverScreen;
	[SerializeField]
	private Text deathCounterPauseMenu;
	[SerializeField]
	private GameObject deathCounterObj;


	[Header("•Finish Panel")]
	[SerializeField]
	private GameObject finishPanel;
	[SerializeField]
	private GameObject tileTop;
	[SerializeField]
	private GameObject tileLeft;
	[SerializeField]
	private GameObject tileBottom;
	[SerializeField]
	private GameObject tileRight;

	[SerializeField]
	private Text tilesCounter;

	[SerializeField]
	private Image minorPieceIcon;
	[SerializeField]
	private Text minorCounter;

	[SerializeField]
	private Image majorPieceIcon;
	[SerializeField]
	private Text majorCounter;

	[SerializeField]
	private Gradient statsColors;

	[Header ("•World FXs")]
	[SerializeField]
	private ParticleSystem fxWaterSplash;

	[HideInInspector]
	public MasterSFX sfx;

	[Header ("•General Tutorials")]
	[SerializeField]
	private DialogueRoot tileTutorialtext;

	private PowerUpManager powerUpManager;

	public UnityEvent
		onChangeHealthEvent,
		onChangeSparksEvent,
		onChangeSunflakesEvent,
		onPauseEvent,
		onResumeEvent,
		onGameOverEvent,
		onRestoreCheckpointEvent;

	public _GameState state;
	public _GameState lastState;
	#endregion // references

	#region UNITY_CALLBACKS
	void Awake ()
	{
		// The static instance is set in Awake so that other components can reach it during their
		// own Start.
		GameMaster.main = this;

		// Load game data
		if (SaveLoad.HasData (gameDataFileName))
		{
			// Load saved data
			////////////////////////////////////////////////////////
			Debug.Log ("GameMaster: Loading saved data...");

			localGameData = SaveLoad.Load<GameData> (gameDataFileName);

			coins = localGameData.spks;
			sunflakes = localGameData.flks;

			// Check if current level has the local data
			if (levelId >= 0)
			{
				if (localGameData.levels.ContainsKey (levelId))
				{
					// Set local data according to current level
					localLevelData = localGameData.levels [levelId];
				}
				else
				{
					// Create new local data
					localLevelData = new LevelData ();
					localLevelData.id = levelId;
					localGameData.levels.Add (levelId, localLevelData);
				}
			}

			// Check if current level has the bet list created
			if (localGameData.betIds == null)
				localGameData.betIds = new System.Collections.Generic.List<int> ();

		}
		else
		{
			// Create new save file
			////////////////////////////////////////////////////////
			Debug.Log ("GameMaster: Creating new data...");

			// Create new save class and object
			localGameData = new GameData ();

			// Create local data
			if (levelId >= 0)
			{
				localLevelData = new LevelData ();
				localLevelData.id = levelId;
				localGameData.levels.Add (levelId, localLevelData);
			}

			// Default data
			sunflakes = localGameData.flks;
		}
		// Breath is the initial breath plus one per saved orb, for a new save as well.
		UpdateBreathPower ();
		if (levelId >= 0)
		{
			// Save serialized data to HD
			localGameData.lastPlayed = levelId;
			SaveGameData ();
		}

		// Starter skins are merged into the owned skins on every load, so they can never be lost.
		LocalGameData.skins |= (uint)starterSkins;
		localGameData.startSkin = (uint)InitialSkins;

		// Assign Player components
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMaster> ();

		// Bit 32 of gamebools_01 suppresses the start-level analytics event.
		if (levelId >= 0 && (localGameData.gamebools_01 & 32u) == 0)
		{
			// Analytics
			Utils.ReportCustomEvent ("start_level_" + levelId);
		}



		deathCounterPauseMenu.text = localGameData.totalDeaths.ToString ("00");
		deathCounterObj.SetActive (localGameData.totalDeaths > 0);

		Debug.Log ("GameMaster: Done!");
	}

	void Start ()
	{
		// Initialize references
		sfx = GetComponent<MasterSFX> ();
		powerUpManager = GetComponent<PowerUpManager> ();

		// Initialize scene configuration
		confirmQuitPanel.SetActive (false);
		gameOverPanel.SetActive (false);
		retryPanel.SetActive (false);
		finishPanel.SetActive (false);
		pausePanel.SetActive (false);
		optionsPanel.SetActive (false);
		screenTitlePanel.SetActive (false);

		pausePanel.GetComponent<UIPauseScreen> ().Setup ();

		cutoff = Camera.main.GetComponent<CameraEffectCutoff> ();
		cutoff.CutIn (0.2f);

		// Don't allow cursor interaction
		Cursor.lockState = cursorMode;
		Cursor.visible = false;

		// Show UI on start
		if (showUiOnStart == true)
			StartCoroutine (ShowUIFirst ());
	}

	IEnumerator ShowUIFirst () // Avoid zooming animation on screen load
	{
		yield return new WaitForSeconds (1f);
		if (UIAnimated.showOnInitialize == true)
			UIAnimated.QuickView ();		
	}
		
	public void AddHealth (int sum)
	{
		// Health is capped at 6. At zero or below, OnGameOver runs before the value is clamped to
		// 0. Because OnGameOver leaves the play state, the health bar and listeners are not
		// updated for the fatal hit.
		health += sum;

		// Check max value
		if (health > 6)
			health = 6;
		// Check for player death
		if (health <= 0)
		{
			OnGameOver ();
			health = 0;
		}
		if (state == _GameState.play)
		{
			// Update health indicator
			healthBar.UpdateValue ();
			// Notify listeners
			onChangeHealthEvent.Invoke();
		}
		// Play sound
		if (sum > 0)
			sfx.PlayHeal ();
	}

	public void AddCoins (int sum)
	{
		// Add coins
		coins += sum;

		// Notify listeners
		onChangeSparksEvent.Invoke();

		// Play sound
		sfx.PlayCoin ();

		// Steam achievements
		if (SteamAchievementsManager.main != null)
		{
			// Each milestone sends the stat once per GameMaster instance. The flags are not saved,
			// so a new scene can send it again.
			if (mark1kCoin == false && coins >= 1000)
			{
				mark1kCoin = true;
				SteamAchievementsManager.main.SetStatValue (SteamStats_APIname.stat_maxCoins, coins);
			}
			if (mark5kCoin == false && coins >= 5000)
			{
				mark5kCoin = true;
				SteamAchievementsManager.main.SetStatValue (SteamStats_APIname.stat_maxCoins, coins);
			}
			if (mark10kCoin == false && coins >= 10000)
			{
				mark10kCoin = true;
				SteamAchievementsManager.main.SetStatValue (SteamStats_APIname.stat_maxCoins, coins);
			}

		}
	}

	private bool mark1kCoin;
	private bool mark5kCoin;
	private bool mark10kCoin;

	public void UnlockChess (bool hideMode=false)
	{
		if (hideMode == false)
		{
			Debug.Log ("GameMaster: New unlock");
			SaveGameData ();
			hiddenMajorPiece.OnUnhidePiece (true);
		}
		else
		{
			Debug.Log ("GameMaster: Old unlock");
			hiddenMajorPiece.OnUnhidePiece (false);
		}
	}

	public void ShowTileTutorial ()
	{
		// Bit 16 of tutors marks the tile tutorial as seen, so it shows only once per save.
		if ((localGameData.tutors & (uint)Tutorials.tiles) > 0)
			return;

		DialogueManager.main.StartDialogue (tileTutorialtext);
		localGameData.tutors |= (uint)Tutorials.tiles;
		SaveGameData ();
	}
		
	public void UpdateBreathPower ()
	{
		breath = initialBreath + Utils.BitCount (LocalGameData.brOrb);
	}

	public void UsePowerUp (PowerUp _powerUp, GameObject _owner, float value)
	{
		powerUpManager.UsePowerUp (_powerUp, _owner, value);
	}

	[SerializeField]
	private PowerUp storedPowerUp;
	public bool NoPowerUp
	{
		get
		{
			return storedPowerUp == null;
		}
	}

	public Sprite GetPowerUpIcon ()
	{
		if (storedPowerUp)
			return storedPowerUp.powerUpIcon;

		return null;
	}

	public void OnGameOver ()
	{
		// Check game states
		state = _GameState.gameover;

		// Gameover screen
		gameOverPanel.SetActive (true);

		// Notify listeners
		onGameOverEvent.Invoke();
		if (GameOverDelegate != null)
			GameOverDelegate ();

		// Cinemachine/Camera effects
		Singleton<CameraView>.main.SetGameOverCamera (true);

		// Audio
		Singleton<AudioManager>.main.SetNoMusicSnapshot (true);
		sfx.PlayGameOver ();
		StartCoroutine (RetryTest ());

		// Animations
		if (player.currentState != player.deadState && player.currentState != player.diveState)
			player.ChangeState (player.staticState);

		// The game over label shows the count before this death, and RetryTest later shows the
		// count after the increment, so its "pop" animation shows the number going up.
		deathCounterGameOverScreen.text = localGameData.totalDeaths.ToString ("00");

		// Add death counter
		localGameData.totalDeaths++;
		deathCounterPauseMenu.text = localGameData.totalDeaths.ToString ("00");
		deathCounterObj.SetActive (true);
	}

	IEnumerator RetryTest ()
	{
		WaitForSeconds readTime = new WaitForSeconds (2f);
		GameObject feedback = penaltyFeedback.transform.parent.gameObject;
		feedback.SetActive (false);
		yield return readTime;
		gameOverPanel.GetComponent<Animator> ().SetTrigger ("exit");

		if (coins > 0)
		{
			// hard check if player is able to revive
			penaltyFeedback.text = coins > reviveCost ? "-" + reviveCost.ToString ("00") : "-" + coins;
			feedback.SetActive (true); // show how much coins were subtracted


		}

		// start sequence
		reviveCounter.text = coins.ToString ("00");
		revivePanel.SetActive (true); // current collected coins
		yield return new WaitForSeconds (0.8f);

		// targetCoins is the coin total to stop at; it goes negative when coins are under
		// reviveCost, so the loop below runs until the zero check catches it. With 30 coins and a
		// cost of 50, targetCoins is -20 and the counter stops at 0.
		int targetCoins = coins - reviveCost;
		WaitForFixedUpdate wait = new WaitForFixedUpdate ();
		int turn = 0;

		deathCounterGameOverScreen.text = localGameData.totalDeaths.ToString ("00");
		deathCounterGameOverScreen.GetComponent<Animator> ().SetTrigger ("pop");

		if (coins > 0)
			sfx.PlayCoin (); // initial
		// Coins drop by 2 per step and each step waits two fixed updates, so a 50 coin cost takes
		// 25 steps. An odd gap can pass targetCoins by one, which the assignment after the loop corrects.
		while (coins > targetCoins)
		{
			// decrease counter
			coins -= 2;
			turn++;
			reviveCounter.text = coins.ToString ("00");

			// Going below zero means the player could not pay the full cost. The zero balance is
			// saved and the retry panel is shown instead of reviving, and this path never calls
			// RetryFromLastCheckpoint.
			if (coins < 0)
			{
				// player was greedy
				coins = 0;
				reviveCounter.text = coins.ToString ("00");

				// sync with save file
				localGameData.spks = coins;
				SaveLoad.Save<GameData> (localGameData, "data");

				// exit
				yield return readTime;
				revivePanel.GetComponent<Animator> ().SetTrigger ("exit");
				retryPanel.SetActive (true);
				yield break;
			}

			// sound feedback
			if (turn % 3 == 0)
				sfx.PlayCoin ();

			// next frame
			yield return wait;
			yield return wait;
		}
		// clean exit
		coins = targetCoins;

		localGameData.spks = coins;
		SaveLoad.Save<GameData> (localGameData, "data");
		reviveCounter.text = coins.ToString ("00");
		yield return readTime;
		revivePanel.GetComponent<Animator> ().SetTrigger ("exit");

		// revive
		RetryFromLastCheckpoint ();
	}


	public void RetryFromLastCheckpoint ()
	{
		// Audio
		Singleton<AudioManager>.main.SetNoMusicSnapshot (false);

		// Screen effect
		if (retryPanel.activeInHierarchy)
			retryPanel.GetComponent<Animator> ().SetTrigger ("exit");

		// Transtition effect
		cutoff.CutOut (1.5f);

		CheckpointManager.main.Load ();

		Singleton<CameraView>.main.SetGameOverCamera (false);
	}

	public CheckPointData GetCheckPointData ()
	{
		CheckPointData cpData = new CheckPointData ();

		cpData.health = health;
		cpData.sparks = coins;
		cpData.sunflakes = sunflakes;
		cpData.storedPowerUp = storedPowerUp;
		cpData.cameraViewRotation = Singleton<CameraView>.main.transform.rotation;

		return cpData;
	}

	public void OnRestoreCheckpoint (CheckPointData loadData)
	{
		Debug.Log ("GameMaster: OnRestoreCheckpoint");
		// A checkpoint saved at 1 health is restored with 2, so the player does not come back one
		// hit from death. Coins come from the saved spks value, not the checkpoint, so the revive
		// charge in RetryTest stays in effect.
		health = loadData.health == 1 ? 2 : loadData.health;
		coins = localGameData.spks;
		coinsCounter.SetUIValue (coins);
		StartCoroutine (ShowUIFirst ());

		state = _GameState.play;

		onRestoreCheckpointEvent.Invoke ();
		cutoff.CutIn (0.4f);
	}

	public void ShowScreenTitle (string _text, float _duration=1.5f)
	{
		screenTitleText.text = _text;
		StartCoroutine (CheckPointLabel (_duration));
	}

	IEnumerator CheckPointLabel (float _duration)
	{
		screenTitlePanel.SetActive (true);
		yield return new WaitForSeconds (_duration);
		MenuUtils.AnimExit (screenTitlePanel);
	}

	public void FinishLevel ()
	{
		state = _GameState.finished;
		// Jump input in the finished state is ignored until this time, which is 3 seconds after
		// the finish.
		lastAction = Time.time + 3f;

		// Save finish flag
		if (localLevelData != null)
			localLevelData.fnsh = true;

		localGameData.spks = coins;

		// Check if next level is locked
		int nextId = levelId + 1;
		// Finishing a level unlocks the next id by adding an empty entry and raising newLv. A
		// level that is already unlocked is left untouched.
		if (localGameData.levels.ContainsKey (nextId) == false)
		{
			LevelData nextLevel = new LevelData ();
			nextLevel.id = nextId;
			localGameData.levels.Add (nextId, nextLevel);
			localGameData.newLv = true;
		}

		// Vanish entitites
		if (VanishAllEnemies != null)
			VanishAllEnemies ();

		// Save data to HD
		SaveGameData ();

		// Remove player control
		player.ChangeState (player.finishState);

		Singleton<AudioManager>.main.SetNoMusicSnapshot (true);
		sfx.PlayVictory ();
		SetupFinishPanel ();
		// The panel is filled in right away but shown after 2 seconds. The name is passed as a
		// string, so renaming ShowFinishPanel breaks this call.
		Invoke ("ShowFinishPanel", 2);

		var data = new System.Collections.Generic.Dictionary<string, object> ();
		data.Add ("coins", coins);
		data.Add ("lifes", sunflakes);
		Utils.ReportCustomEvent ("finish_level_" + levelId, data);

		Debug.Log ("GameMaster: Level Finished");
	}

	private void SetupFinishPanel ()
	{
		// Some sorts of initialization
		tilesCounter.color = majorCounter.color = minorCounter.color = statsColors.Evaluate (0);
		// Both piece counters start as "0/1" in the lowest colour, and are overwritten only when a
		// matching piece bit is set.
		minorCounter.text = majorCounter.text = "0/1";

		// Set stats
		uint flags = chessTilesManager.FoundTiles;
		int amount = 0;

		// Chess tiles
		tileTop.SetActive ((flags & (byte)TileLocalID.top) != 0);
		tileLeft.SetActive ((flags & (byte)TileLocalID.left) != 0);
		tileBottom.SetActive ((flags & (byte)TileLocalID.bottom) != 0);
		tileRight.SetActive ((flags & (byte)TileLocalID.right) != 0);

		amount = Utils.BitCount (flags);
		tilesCounter.text = amount + "/4";
		// The colour index is (floor(amount/4)+1)/2. Counts of 1 to 3 give 0.5 and all 4 tiles
		// give 1.
		if (amount > 0)
			tilesCounter.color = statsColors.Evaluate (((Mathf.FloorToInt (amount / 4f) + 1)) / 2f);

		// Minor Piece
		// Check if player has any Minor Piece (white or black), first check white
		uint localpiece = localLevelData.pieces;
		// The low byte holds white minor pieces and the third byte holds black ones. White is
		// checked first, so only one icon is shown.
		if ((localpiece & 0xff) > 0)
		{
			// Set the Minor Piece sprite
			minorPieceIcon.sprite = chessTilesManager.GetPieceIconSprite (ChessPiece.Pawn_White_1);

			// Show the Minor Piece counter
			minorCounter.color = statsColors.Evaluate (1f);
			minorCounter.text = "1/1";
		}
		// Check the black (minor) pieces if the minor (white) pieces doesn't exist
		else if ((localpiece & 0xff0000) > 0)
		{
			// Set the Minor Piece sprite
			minorPieceIcon.sprite = chessTilesManager.GetPieceIconSprite (ChessPiece.Pawn_Black_1);

			// Show the Minor Piece counter
			minorCounter.color = statsColors.Evaluate (1f);
			minorCounter.text = "1/1";
		}
		// The Major Piece is easier
		if ((localpiece & 0xff00ff00) > 1)
		{
			majorCounter.color = statsColors.Evaluate (1);
			majorCounter.text = "1/1";
			majorPieceIcon.sprite = chessTilesManager.GetPieceIconSprite ((ChessPiece)(localpiece & 0xff00ff00));
		}
	}

	private void ShowFinishPanel ()
	{
		finishPanel.SetActive (true);
	}

	public void SaveGameData ()
	{
		// Save serialized data to HD
		if (levelId >= 0)
		{
			if (localGameData.levels.ContainsKey (levelId))
				localGameData.levels [levelId] = localLevelData;
			else
				localGameData.levels.Add (levelId, localLevelData);
		}

		SaveLoad.Save<GameData> (localGameData, gameDataFileName);
	}

	void Update ()
	{
		// Direct input methods (mouse, keyboard, joystick)
		DirectInputCommands ();
	}
	#endregion

	#region MENU_METHODS

	private void DirectInputCommands ()
	{
		///////////// DIRECT USER INPUT /////////////
		switch (state)
		{
		case _GameState.play:	// Only <pause> key is mapped

			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Back"))
			{
				TogglePause ();
			}
			if (Input.GetButtonDown ("Start"))
				TogglePause ();
			if (Input.GetButtonDown ("YButton"))
			{
				if (UIAnimated.QuickView != null)
					UIAnimated.QuickView ();
			}
			break;
		case _GameState.pause:	// Press-only: <pause> && <cancel> keys are mapped

			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Back"))
			{
				TogglePause ();
			}
			// If it's paused, spam input will resume the game
			if (Input.GetButtonDown ("Start"))
			{
				if (confirmQuitPanel.activeInHierarchy)
					CloseQuitConfirm ();
				else
					TogglePause ();
			}
			if (Input.GetButtonDown ("Jump"))
			{
				if (confirmQuitPanel.activeInHierarchy)
					QuitGame ();
				else
					ExecuteEvents.Execute (EventSystem.current.currentSelectedGameObject, null, ExecuteEvents.submitHandler);
				Singleton<UISoundsManager>.main.PlayButtonConfirm ();
			}
			if (Input.GetButtonDown ("BButton"))
			{
				if (confirmQuitPanel.activeInHierarchy)
					CloseQuitConfirm ();
				else
					TogglePause ();
			}
			break;
		case _GameState.gameover: // <start>, <jump> and <back> keys are mapped
			if (Input.GetButtonDown ("Start"))
			{
				if (confirmQuitPanel.activeInHierarchy)
					QuitGame ();
				else if (retryPanel.activeInHierarchy)
					RetryFromLastCheckpoint ();
				
				Singleton<UISoundsManager>.main.PlayButtonConfirm ();
			}
			if (Input.GetButtonDown ("Jump"))
			{
				if (confirmQuitPanel.activeInHierarchy)
					QuitGame ();
				else if (retryPanel.activeInHierarchy)
					ReloadLevel ();
				Singleton<UISoundsManager>.main.PlayButtonConfirm ();
			}
			if (Input.GetButtonDown ("BButton"))
			{
				if (confirmQuitPanel.activeInHierarchy)
					CloseQuitConfirm ();
				else if (retryPanel.activeInHierarchy)
					QuitConfirm ();
				Singleton<UISoundsManager>.main.PlayButtonConfirm ();
			}
			break;
		case _GameState.cutscene:	// Minimal/none inputs
			break;
		case _GameState.dialogue:	// Minimal/none inputs
			break;
		case _GameState.finished:	// Only jump option, with cooldown
			if (Input.GetButtonDown ("Jump"))
			{

				// The return ends input handling for this frame while the cooldown is still
				// running.
				if (lastAction > Time.time)	// Wait for cooldown
					return;

				// Proceed to next scene
				NextLevel ();
				Singleton<UISoundsManager>.main.PlayButtonConfirm ();
			}
			break;
		case _GameState.skinChanger:
			break;
		case _GameState.secPlayer: // Same as PLAY case

			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Back"))
			{
				TogglePause ();
			}
			if (Input.GetButtonDown ("Start"))
				TogglePause ();
			if (Input.GetButtonDown ("YButton"))
			{
				if (UIAnimated.QuickView != null)
					UIAnimated.QuickView ();
			}
			break;
		case _GameState.options:
			// <backToPause> keys are mapped
			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Back"))
			{
				// While a dropdown is open, back and cancel only close it and leave the options
				// panel open.
				if (UISettingsManager.openedDropdown != null)
				{
					UISettingsManager.openedDropdown.transform.parent.parent.parent.GetComponent<Dropdown> ().Hide ();
					return;
				}
				else
					ToggleOptions ();
			}
			if (Input.GetButtonDown ("Start"))
			{
				ExecuteEvents.Execute (EventSystem.current.currentSelectedGameObject, null, ExecuteEvents.submitHandler);
			}
			if (Input.GetButtonDown ("BButton"))
			{
				if (UISettingsManager.openedDropdown != null)
				{
					UISettingsManager.openedDropdown.transform.parent.parent.parent.GetComponent<Dropdown> ().Hide ();
					return;
				}
				else
					ToggleOptions ();
			}
			if (Input.GetButtonDown ("Jump"))
			{
				ExecuteEvents.Execute (EventSystem.current.currentSelectedGameObject, null, ExecuteEvents.submitHandler);
			}
			break;
		default:
			break;
		}

	}

	// Press any button at the end of letter to proceed to next level
	private float lastAction;

	private void NextLevel ()
	{
		// Set mode to lock input
		state = _GameState.sceneTransition;

		// Show loading panel
		loadingPanel.SetActive (true);

		// Load level
		SceneManager.LoadScene (mainMenuScene);
	}


	#region UI_METHODS
	public void ExternalPause (bool value)
	{
		switch (state)
		{
		case _GameState.play:
		case _GameState.secPlayer:
			if (value)
				TogglePause ();
			break;
		default:
			break;
		}
	}

	private void TogglePause ()
	{
		// When canPause is false, both pausing and resuming are blocked.
		if (!canPause)
			return;

		// Invert the toggle
		isPaused = !isPaused;

		// Check if pause is ON
		if (isPaused == true)
		{
			UIAnimated.ShowAll.Invoke ();

			// Show Screen options
			optionsPanel.SetActive (false);

			// Fill required informations
			timePlayedCounter.text = TotalPlayedTime.SecondsToTimeDate (localGameData.playedTime + Time.timeSinceLevelLoad);

			pausePanel.SetActive (true); // set to active state
			onPauseEvent.Invoke();		// Notify listeners
			// Save current state
			lastState = state;
			// Set mode to paused (lock input)
			state = _GameState.pause;
			// Set mute music
			Singleton<AudioManager>.main.SetPauseSnapshot (true);
			// Play sound
			Singleton<UISoundsManager>.main.PlayButtonConfirm ();
		}
		else // then pause is OFF
		{
			UIAnimated.HideAll.Invoke ();

			// Hide screen
			pausePanel.GetComponent<Animator> ().SetTrigger ("close");

			// Notify listeners
			onResumeEvent.Invoke();
			Cursor.visible = false;
			player.IntervalAfterPause ();

			// Restore player input
			state = lastState;
			lastState = _GameState.pause;

			// Unset mute music
			Singleton<AudioManager>.main.SetPauseSnapshot (false);
		}

		// Pause or run the time
		Time.timeScale = isPaused ? 0 : 1;
	}

	public void ToggleOptions ()
	{
		switch (state)
		{
		case _GameState.pause:
			optionsPanel.SetActive (true);
			state = _GameState.options;
			break;
		case _GameState.options:
			MenuUtils.AnimExit (optionsPanel);
			state = _GameState.pause;
			// Reselecting the options button returns controller focus to the pause menu.
			OptionsButton.Select ();
			OptionsButton.OnSelect (null);
			break;
		default:
			break;
		}
	}

	public void ResumeGame ()
	{
		TogglePause ();
	}

	public void RestartLevel ()
	{
		// Restore save point
		CheckpointManager.main.Load ();
		// Resume the game
		TogglePause ();
		// The pause menu is still open here, so TogglePause closes it and starts time again after
		// the checkpoint loads.
		if (levelId >= 0)
			Utils.ReportCustomEvent ("restart_level_" + levelId);

	}

	public void ReloadLevel ()
	{
		// Time is restored before the reload because timeScale carries over between scenes.
		Time.timeScale = 1;
		Utils.ReloadScene ();
		Singleton<AudioManager>.main.ResetAllSnapshots ();
		if (levelId >= 0)
			Utils.ReportCustomEvent ("reload_level_" + levelId);
	}

	public void QuitConfirm ()
	{
		confirmQuitPanel.SetActive (true);
	}

	public void CloseQuitConfirm ()
	{
		confirmQuitPanel.GetComponent<Animator> ().SetTrigger ("exit");
		Singleton<UISoundsManager>.main.PlayButtonConfirm ();
	}

	public void QuitGame ()
	{
		loadingPanel.SetActive (true);
		Time.timeScale = 1;
		SceneManager.LoadScene (mainMenuScene);
		Singleton<AudioManager>.main.ResetAllSnapshots ();
		Utils.ReportCustomEvent ("quit_level_" + levelId);
	}
	#endregion

	#region FX
	public void WaterSplash (Vector3 position)
	{
		fxWaterSplash.transform.position = position;
		fxWaterSplash.Play ();
	}
	#endregion
	#endregion
}
