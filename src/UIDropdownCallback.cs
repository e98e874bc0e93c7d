/*
 * Dropdown that opens its list on click or submit, then passes the list's scroll content to
 * ShowCallback. A shared flag records whether a pointer opened it.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDropdownCallback : Dropdown
{
    public delegate void MyDelegate(RectTransform dropdownContent);

    #region Properties

    [SerializeField]
    public RectTransform m_scrollContent;

    public MyDelegate ShowCallback;

    #endregion

    public override void OnPointerClick(PointerEventData eventData)
    {
        UISettingsManager.DropdownItemCallback.isPointerUp = true;

        // Show must run first so the opened list exists when its ScrollRect content is looked up;
        // only active children are searched.
        base.Show();
        if (ShowCallback != null)
            ShowCallback(GetComponentInChildren<ScrollRect>(false).content);
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        UISettingsManager.DropdownItemCallback.isPointerUp = false;

        base.Show();
        if (ShowCallback != null)
            ShowCallback(GetComponentInChildren<ScrollRect>(false).content);
    }
}
