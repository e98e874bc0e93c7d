/*
 * A serializable pair of a text label and a sprite icon.
 */
using UnityEngine;

[System.Serializable]
public class ButtonIcon
{
    public string label;
    public Sprite icon;
}
