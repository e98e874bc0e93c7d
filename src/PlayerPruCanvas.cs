/*
 * Holds the inspector references to Pru's health bar, stamina bar, stamina circle effect and swap
 * icon, used by PlayerPru and its states.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPruCanvas : MonoBehaviour {
    //Health and Stamina
    [SerializeField]
    internal HealthBar healthBar;
    [SerializeField]
    internal UIPruStamina staminaBar;
    [SerializeField]
    internal GameObject fxStaminaCircle;
    [SerializeField]
    internal UIAnimated swapIcon;
}
