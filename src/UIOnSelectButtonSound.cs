/*
 * Plays the button-change sound when this object is selected, unless no UISoundsManager instance
 * is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIOnSelectButtonSound : MonoBehaviour, ISelectHandler
{
    public void OnSelect(BaseEventData eventData)
    {
        if(UISoundsManager.main == null)
            return;
            
        UISoundsManager.main.PlayButtonChange();
    }
}
