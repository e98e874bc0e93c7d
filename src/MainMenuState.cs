/*
 * Main-menu state for MainMenuManager: Confirm submits the selected UI element, Cancel toggles the
 * quit-confirm panel, and Confirm while that panel shows quits the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuState : MenuState
{
    /// <summary>
    /// Kept here; Cancel flips it and mirrors it onto the quit panel.
    /// </summary>
    private bool quitPanelVisible;
    /// <summary>
    /// While set, Confirm submits nothing unless the quit panel is showing.
    /// </summary>
    public bool resetConfirm;

    public override void EnterState()
    {
        owner.RefreshPanels();
        owner.panel_main.SetActive(true);
    }

    public override void ExitState(MenuState nextState)
    {
    }

    #region BUTTON_FUNCTIONS
    public override void Confirm()
    {
        if (quitPanelVisible)
        {
            Application.Quit();//REALIZA O BOTÃO "SAIR DO JOGO" DO PAINEL "QUIT GAME "
        }
        else if(!resetConfirm)
        {
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, null, ExecuteEvents.submitHandler);
        }
        
    }

    public override void Cancel()
    {
        quitPanelVisible = !quitPanelVisible;
        owner.panel_quitConfirm.SetActive(quitPanelVisible);

        // Turning the main panel off and on again re-runs its children's OnEnable, such as
        // selection setup.
        if(!quitPanelVisible)
        {
            owner.panel_main.SetActive(false);
            owner.panel_main.SetActive(true);
        }
        else if(resetConfirm)
        {
            owner.panel_resetConfirm.SetActive(false);
            resetConfirm = false;
        }
    }
    #endregion

    /// <summary>
    /// Picks the default button according to which main-menu variant is active.
    /// </summary>
    public override void SetButtonSelected()
    {
        if(owner.nonDataMenu.activeInHierarchy)
        {
            owner.SetSelected(owner.nonDataMainButton);
        }
        else
        {
            owner.SetSelected(owner.withDataMainButton);
        }
    }
}
