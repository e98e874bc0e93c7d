/*
 * Opens whatever URL string a UI event passes to OpenURL.
 */
using UnityEngine;
public class UrlButton : MonoBehaviour
{
	public void OpenURL(string value)
    {
        Application.OpenURL(value);
    }
}
