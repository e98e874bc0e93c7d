/*
 * Reset-confirmation state: shows the reset panel, Cancel returns to the main menu, and Confirm
 * moves to the achievement-clearing state when SteamManager is initialized, otherwise resets and
 * starts a new game.
 */
using UnityEngine;

public class NewGameConfirm : MenuState
{
    public override void EnterState()
    {
        owner.RefreshPanels();
        owner.panel_resetConfirm.SetActive(true);
    }

    public override void ExitState(MenuState nextState)
    {
    }
    #region BUTTON_FUNCTIONS

    public override void Confirm()
    {
        if (SteamManager.Initialized)
            owner.ChangeState(owner.s_clearAchievements);
        else
            owner.ResetAndStartNew(false);
    }

    public override void Cancel()
    {
        owner.OpenMainMenu();
    }
    #endregion
}
