using UnityEngine;

public class LanguageFirstCheck : MonoBehaviour {
    // Start is called before the first frame update
    private void Start() {
        if (PlayerPrefs.HasKey("lang")) {
            // Stored codes are 0 en, 1 pt-br, 2 es and 3 de. Any other value falls back to English.
            switch (PlayerPrefs.GetInt("lang")) {
                case 1:
                    Lang.SetLanguage("pt-br");
                    break;
                case 2:
                    Lang.SetLanguage("es");
                    break;
                case 3:
                    Lang.SetLanguage("de");
                    break;
                default:
                    Lang.SetLanguage("en");
                    break;
            }

            Debug.Log("Lang get from prefs");
        } else {
            GetLanguageFromSystem();
        }
    }

    /// <summary>
    /// This only runs when no preference is stored. It saves the chosen code, so later starts read
    /// it from prefs.
    /// </summary>
    private void GetLanguageFromSystem() {
        switch (Application.systemLanguage) {
            // It's Brazil!
            case SystemLanguage.Portuguese:
                Lang.SetLanguage("pt-br");
                PlayerPrefs.SetInt("lang", 1);
                Debug.Log("Lang set to PT");
                break;
            // It's Spain!
            case SystemLanguage.Spanish:
                Lang.SetLanguage("es");
                PlayerPrefs.SetInt("lang", 2);
                Debug.Log("Lang set to ES");
                break;
            // Or maybe it's just another country but studing English
            default:
                Lang.SetLanguage("en");
                PlayerPrefs.SetInt("lang", 0);
                Debug.Log("Lang set to EN");
                break;
        }
    }
}
