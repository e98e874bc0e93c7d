/*
 * Asset describing one power-up: its kind, its icon, and whether and when its pickup restores.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PowerUp", menuName = "New Power Up")]
public class PowerUp : ScriptableObject
{
    public PowerUpKind powerUpKind;
    public Sprite powerUpIcon;
    public bool restorable = false;
    public float restoreDelay;
}
