using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlDisplay : UIAnimated
{
    [SerializeField]
    private Animator anim;

    [Header("New Display Configuration")]

    [SerializeField] private List<HudButtonDisplay> hudButtons;

    private void Start()
    {
        Initialize();
        FirstCheck();
    }

    public override void OnUpdateValue()
    {
        if (anim != null) anim.SetTrigger("pop");
    }

    /// <summary>
    /// Fading out drops every non-durable action.
    /// </summary>
    public override void OnFadeOut()
    {
        ClearContext();
    }

    /// <summary>
    /// This method assign a action to a button.
    /// </summary>
    /// <param name="buttonID">Use defined constants.</param>
    /// <param name="buttonAction">Use defined constants as well.</param>
    /// <param name="isDurable">If false, this context will keep only until the next AssignControl() call.</param>
    public void AssignControl(string buttonID, string buttonAction, bool isDurable = false)
    {
        // Clearing first means only one non-durable action survives across all buttons; durable
        // ones stay.
        ClearContext();

        HudButtonDisplay bt = Utils.GetButtonWithID(hudButtons, buttonID);
        bt.AddAction(buttonAction, isDurable);
        UpdateValue();
    }

    public void RemoveControl(string buttonID)
    {
        HudButtonDisplay bt = Utils.GetButtonWithID(hudButtons, buttonID);
        // Only clears the flag; the action stays until the next ClearContext, from AssignControl
        // or fade-out.
        bt.durableContext = false; 
    }

    private void FirstCheck()
    {
        // At start even durable actions are cleared.
        foreach (HudButtonDisplay btd in hudButtons)
        {
            btd.RemoveActualAction();
        }
    }

    private void ClearContext()
    {
        foreach (HudButtonDisplay btd in hudButtons)
        {
            if (!btd.durableContext)
                btd.RemoveActualAction();  
        }
    }
}
