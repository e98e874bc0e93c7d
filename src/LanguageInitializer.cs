/*
 * Loads the language set in the inspector, "en" by default, when the component's Awake runs.
 */
using UnityEngine;

public class LanguageInitializer : MonoBehaviour {
    [SerializeField] private string initialLang = "en";

    private void Awake() {
        Lang.SetLanguage(initialLang);
    }
}
