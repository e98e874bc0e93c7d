/// <summary>
/// Menu state that shows the credits panel; confirm and cancel both return to the main menu.
/// </summary>
[System.Serializable]
public class CreditsScreen : MenuState
{

	public override void EnterState()
	{
		owner.RefreshPanels ();

		owner.panel_credits.SetActive (true);
	}
	public override void ExitState(MenuState nextState)
	{

	}

	public override void Confirm()
	{
		owner.OpenMainMenu ();
	}

	public override void Cancel()
	{
		owner.OpenMainMenu ();
	}

}
