/*
 * Drives the main menu as a state machine of MenuState objects that share this manager as their
 * owner. Start picks the menu variant based on whether saved data exists, wires each state to this
 * manager, hides every panel and enters the main menu state. Controller buttons in Update, and the
 * public action methods used by UI buttons, forward Confirm, Cancel and Y to the current state and
 * play a confirm sound. States call back into the public methods here to switch states, reset data
 * or load scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;

public class MainMenuManager : MonoBehaviour {

	[Header ("Menu Panels")]
	public GameObject panel_main;
	public GameObject panel_options;
	public GameObject panel_recommend;
	public GameObject panel_quitConfirm;
	public GameObject panel_resetConfirm;
	public GameObject panel_loading;
	public GameObject panel_credits;
	public GameObject panel_clearAchievements;

	[Header ("Initial Menu Variants")]
	public GameObject nonDataMenu;
	public GameObject withDataMenu;

	[Header ("UI Buttons")]
	[SerializeField]
	internal GameObject nonDataMainButton;
	[SerializeField]
	internal GameObject withDataMainButton;
	[SerializeField]
	internal GameObject optionsActiveButton;


	#region Scenes

	[Header ("Scenes")]
	[SerializeField]
	string newGameScene;
	[SerializeField]
	string levelSelectScene;

	#endregion 

	#region States

	internal MainMenuState s_mainMenu = new MainMenuState ();
	internal OptionsState s_options = new OptionsState ();
	internal RecommendState s_recommend = new RecommendState ();
	internal NewGameConfirm s_newGameConfirm = new NewGameConfirm ();
	internal CreditsScreen s_credits = new CreditsScreen ();
	internal ClearAchiementsConfirm s_clearAchievements = new ClearAchiementsConfirm ();

	#endregion

	EventSystem eventSystem;

	public RectTransform openedDropdown;
	public MenuState currentState, lastState;


	#region Inits
	void Start ()
	{
		eventSystem = EventSystem.current;
		bool hasData = SaveLoad.HasData ("data");
		nonDataMenu.SetActive (!hasData);
		withDataMenu.SetActive (hasData);

		s_mainMenu.Setup (this);
		s_options.Setup (this);
		s_recommend.Setup (this);
		s_newGameConfirm.Setup (this);
		s_credits.Setup (this);
		s_clearAchievements.Setup (this);

		// Panels are hidden instantly here; the state entered next then shows its own panel.
		panel_main.SetActive (false);
		panel_options.SetActive (false);
		panel_recommend.SetActive (false);
		panel_quitConfirm.SetActive (false);
		panel_resetConfirm.SetActive (false);
		panel_loading.SetActive (false);
		panel_credits.SetActive (false);
		panel_clearAchievements.SetActive (false);

		SetInitialState ();
	}

	protected void SetInitialState ()
	{
		ChangeState (s_mainMenu);
	}
	#endregion
	internal void SetSelected (GameObject value)
	{
		eventSystem.SetSelectedGameObject (value);
	}
	/// <summary>
	/// Animates every panel out; states call this on entry before activating their own panel.
	/// </summary>
	public void RefreshPanels ()
	{
		MenuUtils.AnimExit (panel_main);
		MenuUtils.AnimExit (panel_options);
		MenuUtils.AnimExit (panel_recommend);
		MenuUtils.AnimExit (panel_resetConfirm);
		MenuUtils.AnimExit (panel_quitConfirm);
		MenuUtils.AnimExit (panel_loading);
		MenuUtils.AnimExit (panel_credits);

		MenuUtils.AnimExit (panel_clearAchievements);
	}


	void DelayedDisable (GameObject go)
	{
		go.SetActive (false);
	}

	void Update ()
	{

		// The checks run in order, so if Confirm changes the state, a Cancel or Y press in the
		// same frame goes to the new state.
		if (Input.GetButtonDown ("Jump"))
		{
			currentState.Confirm ();
			Singleton<UISoundsManager>.main.PlayButtonConfirm ();
		}
		if (Input.GetButtonDown ("BButton") || Input.GetButtonDown ("Back"))
		{
			currentState.Cancel ();
			Singleton<UISoundsManager>.main.PlayButtonConfirm ();
		}
		if (Input.GetButtonDown ("YButton"))
		{
			currentState.YButton ();
			Singleton<UISoundsManager>.main.PlayButtonConfirm ();
		}
		// When nothing is selected, a push past half on either axis lets the current state pick a
		// button so that controller navigation can continue.
		if (eventSystem.currentSelectedGameObject == null)
		{
			if (Mathf.Abs (Input.GetAxisRaw ("Vertical")) > 0.5f || Mathf.Abs (Input.GetAxisRaw ("Horizontal")) > 0.5f)
			{
				currentState.SetButtonSelected ();
			}
		}


	}

	#region Called Functions

	#region External Call

	public void ConfirmAction ()
	{
		currentState.Confirm ();
		Singleton<UISoundsManager>.main.PlayButtonConfirm ();
	}

	public void CancelAction ()
	{
		currentState.Cancel ();
		Singleton<UISoundsManager>.main.PlayButtonConfirm ();
	}

	public void YButtonAction ()
	{
		currentState.YButton ();
		Singleton<UISoundsManager>.main.PlayButtonConfirm ();
	}

	#endregion

	#region Changing States
	/// <summary>
	/// On the first call currentState is null, so no ExitState runs and lastState stays unset.
	/// Otherwise the old state exits knowing which state comes next, is kept as lastState, and then
	/// the new state enters.
	/// </summary>
	public void ChangeState (MenuState newState)
	{
		if (currentState != null)
		{
			currentState.ExitState (newState);
			lastState = currentState;
		}
		currentState = newState;
		newState.EnterState ();
	}

	public void OpenCredits ()
	{
		ChangeState (s_credits);
	}

	public void OpenOptions ()
	{
		ChangeState (s_options);
	}

	public void NewGame ()
	{

		ChangeState (s_recommend);
	}
	public void ContinueGame ()
	{
		panel_loading.SetActive (true);
		SceneManager.LoadScene (levelSelectScene);

	}

	public void ResetConfirm ()
	{
		ChangeState (s_newGameConfirm);
	}

	/// <summary>
	/// Always clears the saved data; achievements are cleared only when asked and a Steam
	/// achievements manager exists. It then moves to the recommend screen, just as NewGame does.
	/// </summary>
	public void ResetAndStartNew (bool _clearAchievements)
	{
		SaveLoad.Clear ("data");

		if (_clearAchievements && Singleton<SteamAchievementsManager>.main != null)
		{
			Singleton<SteamAchievementsManager>.main.ClearAchievementsAndStats ();
		}

		NewGame ();
	}
	public void OpenMainMenu ()
	{
		ChangeState (s_mainMenu);
	}
	public void CallNewGameScene ()
	{
		panel_loading.SetActive (true);
		SceneManager.LoadScene (newGameScene);

	}
	#endregion


	#endregion

}
