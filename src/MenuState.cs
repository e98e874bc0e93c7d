/*
 * Base for main-menu states: Setup stores the owning MainMenuManager, and every hook defaults to
 * doing nothing, so subclasses override only what they need.
 */
using UnityEngine;

public abstract class MenuState
{
    public MainMenuManager owner;

    public virtual void Setup(MainMenuManager _owner)
    {
        owner = _owner;
    }

    public virtual void EnterState() { }
    public virtual void ExitState(MenuState nextState) { }

    #region BUTTON_FUNCTIONS
    public virtual void Confirm() { }
    public virtual void Cancel() { }
    public virtual void YButton() {}
    #endregion

    public virtual void SetButtonSelected() { }
}
