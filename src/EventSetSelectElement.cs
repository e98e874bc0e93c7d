/*
 * Selects this Selectable on start and on every enable, and in LateUpdate takes the selection back
 * when nothing is selected and a direction is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventSetSelectElement : MonoBehaviour
{
    void Start()
    {
        OnEnable();
    }

    void OnEnable()
    {
        GetComponent<Selectable>().Select();
        GetComponent<Selectable>().OnSelect(null);
    }

    void LateUpdate()
    {
        float _AxisHz = Input.GetAxisRaw("Horizontal");
        float _AxisVt = Input.GetAxisRaw("Vertical");
        // Threshold on squared stick length, e.g. 1.0 for one axis fully pushed.
        if (EventSystem.current.currentSelectedGameObject == null && _AxisHz * _AxisHz + _AxisVt * _AxisVt > 0.5F)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
