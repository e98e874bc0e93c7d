/*
 * Menu state showing the recommend panel; Confirm calls the owner's CallNewGameScene, and Cancel
 * keeps the base no-op.
 */
using UnityEngine;

public class RecommendState : MenuState
{
    public override void EnterState()
    {
        owner.RefreshPanels();
        owner.panel_recommend.SetActive(true);
    }

    public override void ExitState(MenuState nextState)
    {
    }

    #region BUTTON_FUNCTIONS
    public override void Confirm()
    {
        owner.CallNewGameScene();
    }
    #endregion
}
