/*
 * Hands the EventSystem a selected object the first time horizontal input arrives, giving keyboard
 * or gamepad navigation a starting point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectOnInput : MonoBehaviour
{
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private GameObject selectedObject;

    private bool selected;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetAxisRaw("Horizontal") != 0 && !selected)
        {
            eventSystem.SetSelectedGameObject(selectedObject);
            selected = true;
        }
    }

    /// <summary>
    /// Clearing the flag makes the next enable select the object again on input.
    /// </summary>
    void OnDisable()
    {
        selected = false;
    }
}
