/*
 * Options-menu state: Confirm submits the selected element, and Cancel closes an open dropdown if
 * there is one, otherwise returns to the main menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OptionsState : MenuState
{
    public override void EnterState()
    {
        owner.RefreshPanels();
        owner.panel_options.SetActive(true);
    }

    public override void ExitState(MenuState nextState)
    {
    }

    #region BUTTON_FUNCTIONS
    public override void Confirm()
    {
        ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, null, ExecuteEvents.submitHandler);
    }

    public override void Cancel()
    {
        if(owner.openedDropdown == null)
        {
            owner.OpenMainMenu();
        }
        else
        {
            // The Dropdown sits three parents above the tracked openedDropdown object, so this
            // depends on that hierarchy.
            owner.openedDropdown.transform.parent.parent.parent.GetComponent<UnityEngine.UI.Dropdown>().Hide();
        }
    }

    #endregion

    public override void SetButtonSelected()
    {
        owner.SetSelected(owner.optionsActiveButton);
    }
}
