/*
 * Shows the Lang string for a serialized id in a sibling Text, optionally uppercased, refreshing
 * on start, on re-enable and on each Lang update event.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageString : MonoBehaviour
{
    [SerializeField] string myId = default;
    [SerializeField] bool allToUpper = default;

    bool isInitialized = false;

    void Start()
    {
        Lang.langUpdate += SetString;
        SetString();
        isInitialized = true;
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so the first enable is skipped and Start sets the text
        // instead.
        if (!isInitialized) {return;}
        SetString();
    }

    public void SetString()
    {
        // Inactive objects skip the update and catch up through OnEnable.
        if (!gameObject.activeInHierarchy) {return;}
        GetComponent<Text>().text = allToUpper ? Lang.GetString(myId).ToUpper() : Lang.GetString(myId);
    }
    
    void OnDestroy()
    {
        // Unsubscribes so the static event stops calling this destroyed component.
        Lang.langUpdate -= SetString;
    }
}
