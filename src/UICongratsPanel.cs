/*
 * Shows a found-item message panel with an optionally upper-cased description and a sound, and
 * hides it on request. The panel starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICongratsPanel : MonoBehaviour
{
    [Header("UI Configuration")]
    [SerializeField]
    private GameObject congratsPanel;
    [SerializeField]
    private Text itemDescriptionText;

    [Header("Behaviour")]
    [SerializeField]
    private bool allToUpper = true;

    // Start is called before the first frame update
    void Start()
    {
        congratsPanel.SetActive(false);
    }
    
    public void ShowPanel(string description)
    {
        // ToUpper follows the current culture's casing rules.
        itemDescriptionText.text = allToUpper ?
            description.ToUpper() : description;

        congratsPanel.SetActive(true);
        GameMaster.main.sfx.PlayFoundItem();
    }

    public void HidePanel()
    {
        congratsPanel.SetActive(false);
    }
}
