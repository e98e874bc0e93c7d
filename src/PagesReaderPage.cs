/*
 * Toggles a page's two child objects: one shown while the page is selected, one shown once the
 * page is found.
 */
using UnityEngine;

public class PagesReaderPage : MonoBehaviour
{
    [SerializeField] GameObject activeObj, foundObj;

    public void SetActive(bool value) {
        activeObj.SetActive(value);
    }
    public void SetFound(bool value)
    {
        foundObj.SetActive(value);
    }
}
