/*
 * Puts on an Image the icon that the InputDetector's current icon pack returns for one configured
 * button. The icon is refreshed when the component is enabled and, if updateOnStart is set, again
 * in Start. Both refreshes do nothing while the InputDetector singleton is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonIconUpdater : MonoBehaviour
{

    [SerializeField]
    private inButton button;
    [SerializeField]
    private Image iconHolder;

    [SerializeField]
    private bool updateOnStart;

    private void OnEnable()
    {
        //Get icons if the inputDetector is already running and ready
        if (Singleton<InputDetector>.main != null)
        {
            UpdateIcon(Singleton<InputDetector>.main.iconsPack);
        }
    }

    /// <summary>
    /// Start gives a second chance to fetch the icon when the InputDetector was still null during
    /// OnEnable, which Unity runs before Start.
    /// </summary>
    void Start() {
        if (!updateOnStart)
            return;

        //Get icons if the inputDetector is already running and ready
        if (Singleton<InputDetector>.main != null)
        {
            UpdateIcon(Singleton<InputDetector>.main.iconsPack);
        }
    }

    void UpdateIcon(ControllerIconsPack iconsPack)
    {
        // Each button value maps to an icon named by its role, for example AButton to the jump
        // icon. Values that are not listed leave the current sprite unchanged.
        switch (button)
        {
            case inButton.XButton:
                iconHolder.sprite = iconsPack.ActionIcon();
                break;
            case inButton.AButton:
                iconHolder.sprite = iconsPack.JumpIcon();
                break;
            case inButton.BButton:
                iconHolder.sprite = iconsPack.PowerUpOrCancelIcon();
                break;
            case inButton.YButton:
                iconHolder.sprite = iconsPack.HudButtonIcon();
                break;
            case inButton.start:
                iconHolder.sprite = iconsPack.StartButtonIcon();
                break;
            case inButton.escape:
                iconHolder.sprite = iconsPack.BackButtonIcon();
                break;
            case inButton.move:
                iconHolder.sprite = iconsPack.MoveIcon();
                break;
            default:
                break;
        }
    }
}
