using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour {
    [SerializeField] private string languageToChange = "en";

    // Start is called before the first frame update
    private void Start() {
        // Needs a Button on the same GameObject.
        GetComponent<Button>().onClick.AddListener(ChangeLanguage);
    }

    private void ChangeLanguage() {
        Lang.SetLanguage(languageToChange);
    }
}
