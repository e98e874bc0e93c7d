/// <summary>
/// Menu state for the clear-achievements prompt: entering shows its panel, and both answers restart
/// through ResetAndStartNew, but only Confirm asks it to clear achievements too.
/// </summary>
[System.Serializable]
public class ClearAchiementsConfirm : MenuState
{

	public override void EnterState()
	{
		owner.RefreshPanels ();

		owner.panel_clearAchievements.SetActive (true);

	}
	public override void ExitState(MenuState nextState)
	{

	}

	public override void Confirm()
	{
		// Limpia los datos y los logros.
		owner.ResetAndStartNew (true);
	}

	public override void Cancel()
	{
		owner.ResetAndStartNew (false);

	}

}
