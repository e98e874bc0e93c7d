using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Main Camera posible shots
/// </summary>
public class ButtonInteractTrigger : ButtonInteractable
{
    #region Fields

    [SerializeField] private CameraPoint cameraPoint;
    private bool isActive = false;

    #endregion

    #region Functions

    /// <summary>
    /// Each press of Jump toggles the shot once; lastAction blocks a new toggle for a second.
    /// </summary>
    protected override void InputManager()
    {
        if (Input.GetButtonDown("Jump"))
        {
            if (!isActive)
                ButtonStartInteraction();
            else ButtonEndInteraction();

        }
    }

    public override void ButtonStartInteraction()
    {
        // Starts a one-second window after each toggle.
        lastAction = Time.time + 1f;
        isActive = true;
        cameraPoint.StartShot();
        // The player is held still for the whole shot.
        GameMaster.main.StaticPlayer = true;
        ContextControl.main.Add(actionEnd, 3, button);
    }
    public override void ButtonEndInteraction()
    {
        lastAction = Time.time + 1f;
        isActive = false;
        cameraPoint.EndShot();
        GameMaster.main.StaticPlayer = false;
        ContextControl.main.Remove(actionEnd, button);
    }
    #endregion
}
