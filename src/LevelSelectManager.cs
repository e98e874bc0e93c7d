/*
 * Drives the world-map level-select screen. Awake loads the GameData save, or creates one holding
 * level 1. It then fills the stat counters, sets each LevelPin3D up from the saved levels,
 * resaves, and stays in cutscene until a pin or GameFinished calls Initialize. Input goes through
 * four Action fields: Update fires them on button presses only once ready, and each screen method
 * rebinds them with SetFunctions. Pins and obstacle triggers call ShowLevelName or
 * ShowObstaclePanel to record the target that Submit or ActivateObstacle later acts on, and
 * PrizingPlayer switches both the bindings and the avatar's state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelSelectManager : Singleton<LevelSelectManager>
{
    /// <summary>
    /// Screen mode; PlayerLevelSelect passes input magnitude through only in play, and
    /// WorldMapObstacle switches to cutscene and back during an unlock.
    /// </summary>
    public enum _State
    {
        none,
        play,
        cutscene,
        achivementsScreen,
        quitConfirmScreen,
        loadingScreen,
        prizingPlayer
    }
    public _State state;
    [Header("•Level Pins")]
    [SerializeField] private List<LevelPin3D> levels = new List<LevelPin3D>();
    [Header("•Menu Panels")]
    public GameObject panel_levelSelect;
    public GameObject panel_levelName;
    public GameObject panel_gameStats;
    public GameObject panel_regionName;
    public GameObject panel_achievements;
    public GameObject panel_quitConfirm;
    public GameObject panel_loading;
    public GameObject panel_obstacle;
    [Header("•UI Configuration")]
    [SerializeField] private Text label_levelName;
    [SerializeField] private Text label_piecesCounter;
    [SerializeField] private Text label_tilesCounter;
    [SerializeField] private Text label_orbsCounter;
    [SerializeField] private Text label_sparksCounter;
    [SerializeField] private Text label_sunflakesCounter;
    [SerializeField] private GameObject container_saciCounter;
    [SerializeField] private Text label_saciCounter;
    [SerializeField] private Text label_regionName;
    [SerializeField] private RectTransform fitter;
    private CameraEffectCutoff cutoff;
    [Header("•Scenes")]
    [SerializeField] private string mainMenuScene;
    [SerializeField] private string homeScene;

    [Header("Special PIns")]
    [SerializeField] private LevelPin3D storePin;

    [Header("•World Obstacles")]
    [SerializeField] private Text label_obstPieceCounter;
    [SerializeField] private Text label_obstTileCounter;
    [SerializeField] private GameObject warningText;
    [SerializeField] private GameObject activateButton;
    [SerializeField] private Color negativeColor = Color.white;
    [SerializeField] private Image icon_Pieces;
    [SerializeField] private Image icon_Tiles;
    
    [Header("•Camera")]
    public CameraView cameraView;

    /// <summary>
    /// Per-screen handlers invoked by Update; a null handler means that button does nothing and
    /// plays no sound.
    /// </summary>
    public System.Action Confirm;
    public System.Action Cancel;
    public System.Action YButton;
    public System.Action StartButton;

    private GameData localGameData;
    public GameData LocalGameData { get { return localGameData; } }
    /// <summary>
    /// Save slot name checked and first written in Awake.
    /// </summary>
    private string gameDataFileName = "data";
    /// <summary>
    /// Pin whose name panel is showing; Submit loads its scene, and SetLevelSelect reopens the name
    /// panel while it is set.
    /// </summary>
    private LevelPin3D actualPin;
    /// <summary>
    /// Obstacle whose panel is open; ActivateObstacle acts on it and HideObstaclePanel clears it.
    /// </summary>
    private WorldMapObstacle actualObstacle;

    /// <summary>
    /// False until Initialize runs; Update ignores all input before then, and SetLevelSelect leaves
    /// the state untouched.
    /// </summary>
    private bool ready;

    public PlayerLevelSelect player;
    /// <summary>
    /// Write-only switch: true clears every handler and puts the avatar in its static state; false
    /// restores the level-select bindings and returns the avatar to idle.
    /// </summary>
    public bool PrizingPlayer
    {
        set
        {
            if (value)
            {
                SetPrizingPlayer();
                player.ChangeState(player.staticState);
            }
            else
            {
                SetLevelSelect();
                player.ChangeState(player.idleState);
            }
        }
    }

    void Awake()
    {
        // Set first so code called during this setup, and later Start methods such as
        // WorldMapObstacle's, can reach main.
        Singleton<LevelSelectManager>.main = this;

        if (SaveLoad.HasData(gameDataFileName))
        {
            Debug.Log("LevelSelectManager: Loading saved data...");

            localGameData = SaveLoad.Load<GameData>(gameDataFileName);
        }
        else
        {
            Debug.Log("LevelSelectManager: Creating new data...");

            // First run: a fresh save holding only level 1, written at once so HasData finds it
            // next time.
            localGameData = new GameData();

            LevelData lvData = new LevelData();
            lvData.id = 1;
            localGameData.levels.Add(1, lvData);

            SaveLoad.Save<GameData>(localGameData, gameDataFileName);
        }

        label_piecesCounter.text = Utils.BitCount(localGameData.pieces).ToString("00");

        // Tiles are the sum of both tile fields' Utils.BitCount results, shown with two digits,
        // e.g. 3 + 4 gives "07".
        int totalTiles = Utils.BitCount(localGameData.tiles_w) + Utils.BitCount(localGameData.tiles_b);

        label_tilesCounter.text = (totalTiles).ToString("00");

        label_orbsCounter.text = Utils.BitCount(localGameData.brOrb).ToString("00");

        // spks is shown as stored, not passed through BitCount.
        label_sparksCounter.text = localGameData.spks.ToString("00");

        UpdateSaciCounter();

        // Every pin starts cleared and hidden; the loop below sets up only the levels present in
        // the save.
        foreach (var lv in levels)
        {
            lv.DisableAll();
            lv.HidePinObject();
        }

        // Stays in cutscene, with input ignored, until Initialize runs.
        state = _State.cutscene;

        foreach (var lv in localGameData.levels)
        {
            // A key past the last pin means the map is complete; GameFinished schedules Initialize
            // and the remaining entries are skipped.
            if (lv.Key >= levels.Count)
            {
                GameFinished(localGameData.newLv);

                break;
            }

            if (lv.Key == localGameData.lastPlayed)
            {
                levels[lv.Key].PlacePlayer();
            }

            //Is opened level?
            if (lv.Value.fnsh)
            {
                // Keys run from 1 and the next unfinished level is also stored, so the most
                // recently finished level is the one keyed Count - 1.
                bool newLevel = lv.Key == localGameData.levels.Count - 1;

                // The newest finished level gets the new-level treatment only while newLv is set.
                levels[lv.Key].SetupOpenedLevel(lv.Value, newLevel && localGameData.newLv);
            }
            else
            {
                // The unfinished level receives Initialize as a callback, so that pin decides when
                // input becomes ready.
                levels[lv.Key].SetupNewLevel(localGameData.newLv, Initialize);
            }
        }

        if (storePin != null)
        {
            storePin.ShowPinObject();

            // Returning from the store puts the avatar at the store pin; clearing the flag makes
            // this happen only once.
            if (localGameData.backFromStore)
            {
                storePin.PlacePlayer();
                localGameData.backFromStore = false;
            }
        }

        // newLv is consumed here after the pins have read it, and the save below keeps it cleared.
        if (localGameData.newLv)
        {
            localGameData.newLv = false;
        }

        SaveLoad.Save<GameData>(localGameData, "data");

        Debug.Log("LevelSelectManager: Done!");

        // Looked up by tag at the end of Awake; PrizingPlayer needs it to change the avatar's
        // state.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerLevelSelect>();
    }

    void Initialize()
    {
        ready = true;
        state = _State.play;

        Debug.Log("LevelSelectManager: Initialized.");
    }

    /// <summary>
    /// With the final scene shown, input stays off for 3 seconds before Initialize; otherwise ready
    /// is set immediately.
    /// </summary>
    void GameFinished(bool showFinalScene)
    {
        Debug.Log("LevelSelectManager: Game finished! - Show Final Scene: " + showFinalScene);

        if (showFinalScene)
        {
            // Invoke takes the method by name, so renaming Initialize silently breaks this delay.
            Invoke("Initialize", 3.0F);
        }
        else
        {
            Initialize();
        }
    }

    /// <summary>
    /// Starts with only the level-select panel on, calls CutIn(0.2F) on the main camera's
    /// CameraEffectCutoff, then binds the level-select handlers.
    /// </summary>
    void Start()
    {
        panel_levelSelect.SetActive(true);
        panel_levelName.SetActive(false);
        panel_gameStats.SetActive(false);
        panel_achievements.SetActive(false);
        panel_quitConfirm.SetActive(false);
        panel_loading.SetActive(false);
        panel_obstacle.SetActive(false);

        cutoff = Camera.main.GetComponent<CameraEffectCutoff>();
        cutoff.CutIn(0.2F);
        SetLevelSelect();
    }

    /// <summary>
    /// Plays exit on the overlay panels; AnimExit leaves inactive ones alone.
    /// </summary>
    public void RefreshPanels()
    {
        panel_achievements.AnimExit();
        panel_quitConfirm.AnimExit();
        panel_loading.AnimExit();
    }

    void Update()
    {
        // All buttons are blocked until Initialize sets ready.
        if (!ready)
        {
            return;
        }

        //Action button
        if (Input.GetButtonDown("Jump"))
        {
            if (Confirm != null)
            {
                Confirm();
                Singleton<UISoundsManager>.main.PlayButtonConfirm();
            }
        }

        if (Input.GetButtonDown("BButton"))
        {
            if (Cancel != null)
            {
                Cancel();
                Singleton<UISoundsManager>.main.PlayButtonConfirm();
            }
        }

        if (Input.GetButtonDown("YButton"))
        {
            if (YButton != null)
            {
                YButton();
                Singleton<UISoundsManager>.main.PlayButtonConfirm();
            }
        }

        // Start and Back share one handler.
        if (Input.GetButtonDown("Start") || Input.GetButtonDown("Back"))
        {
            if (StartButton != null)
            {
                StartButton();
                Singleton<UISoundsManager>.main.PlayButtonConfirm();
            }
        }
    }

    /// <summary>
    /// Stores the pin for Submit and shows its name upper-cased.
    /// </summary>
    public void ShowLevelName(string _name, LevelPin3D _pin)
    {
        actualPin = _pin;
        label_levelName.text = _name.ToUpper();
        panel_levelName.SetActive(true);
        Singleton<UISoundsManager>.main.PlayPopUp();
    }

    /// <summary>
    /// Clearing actualPin makes Submit do nothing and keeps SetLevelSelect from reopening the name
    /// panel.
    /// </summary>
    public void HideLevelName()
    {
        actualPin = null;
        panel_levelName.AnimExit();
        Singleton<UISoundsManager>.main.PlayPopDown();
    }

    /// <summary>
    /// Compares Utils.BitCount of pieces with MinPieces and both tile fields combined with
    /// MinTiles; e.g. MinTiles 5 with counts 2 and 3 passes. Only when both pass is
    /// ActivateObstacle added to Confirm.
    /// </summary>
    public void ShowObstaclePanel(WorldMapObstacle _obstacle)
    {
        actualObstacle = _obstacle;

        label_obstPieceCounter.text = _obstacle.MinPieces.ToString("00");
        label_obstTileCounter.text = _obstacle.MinTiles.ToString("00");

        bool hasTiles = Utils.BitCount(localGameData.tiles_b)
                                        + Utils.BitCount(localGameData.tiles_w)
                                        >= _obstacle.MinTiles;

        bool hasPieces = Utils.BitCount(localGameData.pieces) >= _obstacle.MinPieces;

        icon_Pieces.color = hasPieces ? Color.white : negativeColor;
        icon_Tiles.color = hasTiles ? Color.white : negativeColor;

        activateButton.SetActive(hasPieces && hasTiles);
        warningText.SetActive(!(hasPieces && hasTiles));

        if (hasPieces && hasTiles)
        {
            // Added with +=, so the screen's current Confirm handler also runs on the same press;
            // HideObstaclePanel removes it.
            Confirm += ActivateObstacle;
        }

        panel_obstacle.SetActive(true);
        Singleton<UISoundsManager>.main.PlayPopUp();
    }

    public void HideObstaclePanel()
    {
        // Removing a delegate that is not in the list leaves Confirm unchanged, which covers
        // panels opened without the requirements met.
        Confirm -= ActivateObstacle;

        actualObstacle = null;
        panel_obstacle.AnimExit();
        Singleton<UISoundsManager>.main.PlayPopDown();
    }

    /// <summary>
    /// Shows the region panel with a name, or plays its exit; the name is ignored when hiding.
    /// </summary>
    public void SetRegion(bool value, string _name = "")
    {
        if (value)
        {
            label_regionName.text = _name;
            panel_regionName.SetActive(true);
        }
        else
        {
            panel_regionName.AnimExit();
        }
    }

    /// <summary>
    /// Replaces all four handlers at once; an omitted start handler becomes null.
    /// </summary>
    void SetFunctions(System.Action a_confirm,
        System.Action a_cancel, System.Action a_yButton, System.Action a_startButton = null)
    {
        Confirm = a_confirm;
        Cancel = a_cancel;
        YButton = a_yButton;
        StartButton = a_startButton;
    }

    void OpenPanel(GameObject panel)
    {
        RefreshPanels();
        panel.SetActive(true);
    }

    /// <summary>
    /// Unlike AnimExit this needs an Animator and never deactivates directly, so callers check
    /// activeInHierarchy first.
    /// </summary>
    void ClosePanel(GameObject panel)
    {
        panel.GetComponent<Animator>().SetTrigger("exit");
    }

    /// <summary>
    /// Reopens the map panels, plus the name panel if a pin is still selected, then binds Confirm
    /// to Submit, B to the home scene, Y to achievements and Start to quit confirmation.
    /// </summary>
    void SetLevelSelect()
    {
        OpenPanel(panel_levelSelect);
        OpenPanel(panel_gameStats);

        if (actualPin != null)
        {
            OpenPanel(panel_levelName);
        }

        SetFunctions(Submit, OpenHomeLevel, SetAchievements, SetQuitConfirm);

        if (ready) state = _State.play;
    }

    /// <summary>
    /// Closes the map panels and shows achievements; only Y is bound, and it returns to the map.
    /// </summary>
    void SetAchievements()
    {
        if (panel_levelSelect.activeInHierarchy)
            ClosePanel(panel_levelSelect);
        if (panel_gameStats.activeInHierarchy)
            ClosePanel(panel_gameStats);
        if (panel_levelName.activeInHierarchy)
            ClosePanel(panel_levelName);

        OpenPanel(panel_achievements);

        SetFunctions(null, null, SetLevelSelect);
        state = _State.achivementsScreen;
    }

    void SetQuitConfirm()
    {
        if (panel_levelSelect.activeInHierarchy)
            ClosePanel(panel_levelSelect);
        if (panel_gameStats.activeInHierarchy)
            ClosePanel(panel_gameStats);
        if (panel_levelName.activeInHierarchy)
            ClosePanel(panel_levelName);

        OpenPanel(panel_quitConfirm);

        // Confirm quits, and B or Start go back to the map.
        SetFunctions(QuitGame, SetLevelSelect, null, SetLevelSelect);
        state = _State.quitConfirmScreen;
    }

    /// <summary>
    /// No button does anything while the player is being rewarded.
    /// </summary>
    void SetPrizingPlayer()
    {
        SetFunctions(null, null, null, null);
        state = _State.prizingPlayer;
    }

    void OpenHomeLevel()
    {
        CallScene(homeScene);
    }

    public void Submit()
    {
        if (actualPin != null)
        {
            CallScene(actualPin.sceneName);
        }
    }

    /// <summary>
    /// Records the crossing in the save, saves, starts the unlock sequence on the obstacle itself,
    /// then closes the panel, which also unbinds this handler.
    /// </summary>
    void ActivateObstacle()
    {
        if (actualObstacle != null)
        {
            // myID is OR-ed in as a bit mask; WorldMapObstacle.Start tests the same bits on later
            // loads to skip the animation.
            localGameData.crossings |= (uint)actualObstacle.myID;
            SaveData();
            actualObstacle.StartCoroutine(actualObstacle.UnlockAction());
            Singleton<UISoundsManager>.main.PlayCrossingActivation();
        }

        HideObstaclePanel();
    }

    /// <summary>
    /// Unbinds input, shows the loading panel and the audio loading snapshot, then hands off to
    /// Utils.CallScene.
    /// </summary>
    void CallScene(string sceneName)
    {
        SetFunctions(null, null, null);
        panel_loading.SetActive(true);
        Singleton<AudioManager>.main.SetLoadingSnapshot(true);

        state = _State.loadingScreen;

        Debug.Log("LevelSelectManager: CALL SCENE: " + sceneName);

        Utils.CallScene(sceneName);
    }

    /// <summary>
    /// Goes to the main-menu scene with the same loading presentation as CallScene.
    /// </summary>
    void QuitGame()
    {
        SetFunctions(null, null, null);
        Debug.Log("QUIT GAME");

        panel_loading.SetActive(true);
        Singleton<AudioManager>.main.SetLoadingSnapshot(true);

        Utils.CallScene(mainMenuScene);
    }

    public void SaveData()
    {
        SaveLoad.Save<GameData>(localGameData, "data");
    }

    /// <summary>
    /// Hides the whole counter at zero; public so it can be refreshed after Awake.
    /// </summary>
    public void UpdateSaciCounter()
    {
        int totalSacis = Utils.BitCount(localGameData.gnomes);
        container_saciCounter.SetActive(totalSacis != 0);
        label_saciCounter.text = totalSacis.ToString("00");
    }
}
