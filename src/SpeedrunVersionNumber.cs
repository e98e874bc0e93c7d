using UnityEngine;
using UnityEngine.UI;

public static class CurrentBundle
{
    public static readonly string version = "1.1.339";
}

public class VersionNumber : MonoBehaviour
{
    [SerializeField]
    string prefix = "v";
    // Start is called before the first frame update
    void Start()
    {
        // Needs a Text on the same object; the default prefix shows "v1.1.339".
        GetComponent<Text>().text = prefix + CurrentBundle.version;
    }
}
