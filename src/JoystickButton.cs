/*
 * Sets the state of its entry in Joystick's button table on pointer down and up; a bCode missing
 * from the table makes the lookup throw.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoystickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public string bCode;

    public void OnPointerDown(PointerEventData eventData)
    {
        Joystick._innerButtons[bCode].state = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Joystick._innerButtons[bCode].state = false;
    }
}
