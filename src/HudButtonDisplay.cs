/*
 * Holds one HUD button slot. A slot with no text is dimmed to half alpha, and removing its action
 * restores the localized default.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HudButtonDisplay
{
    public string id;
    public Image image;
    public Text label;
    public bool active;
    public string defaultAction;
    public bool durableContext;

    public void AddAction(string actionText, bool isDurable = false) {
        label.text = actionText;

        Color c = image.color;
        // An empty action text dims the icon to 0.5 alpha; any other text shows it at full alpha.
        c.a = actionText == string.Empty ? 0.5f : 1;
        image.color = c;

        durableContext = isDurable;
    }

    public void RemoveActualAction()
    {
        Color c = image.color;

        if (defaultAction != string.Empty)
        {
            // defaultAction is used as a key for Lang.GetString, while text given to AddAction is
            // shown as it is.
            label.text = Lang.GetString(defaultAction);

            c.a = 1;
        }
        else
        {
            label.text = string.Empty;
            c.a = 0.5f;
        }

        image.color = c;
        durableContext = false;
    }
}
