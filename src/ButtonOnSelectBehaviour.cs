/*
 * When the EventSystem selects this UI element, it either shows a shared arrow and moves it to
 * this element's height, or hides the arrow.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonOnSelectBehaviour : MonoBehaviour, ISelectHandler
{
    private enum SelectAction
    {
        setSelected,
        hide
    }

    [SerializeField]
    private RectTransform selectArrow;
    [SerializeField]
    private SelectAction action;

    public void OnSelect(BaseEventData eventData) {

        switch (action) {
            case SelectAction.setSelected:
                selectArrow.gameObject.SetActive(true);
                // Only y is copied, so the arrow keeps its own x. Both are local positions, so the
                // arrow lines up only if both parents share the same space.
                Vector3 arrowPos = selectArrow.localPosition;
                arrowPos.y = transform.localPosition.y;
                selectArrow.localPosition = arrowPos;
                break;
            case SelectAction.hide:
                selectArrow.gameObject.SetActive(false);
                break;
        }
    }
}
