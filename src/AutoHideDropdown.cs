/*
 * Hides the sibling Dropdown's list whenever this object gets disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoHideDropdown : MonoBehaviour
{
    void OnDisable()
    {
        GetComponent<Dropdown>().Hide();
    }
}
