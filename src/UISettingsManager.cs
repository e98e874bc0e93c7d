/*
 * Drives the settings menu: Start lists Screen.resolutions in the resolution dropdown, reapplies
 * saved fullscreen, quality and resolution prefs, and sets each control to the current state. The
 * Set methods apply a setting and write it to PlayerPrefs at once, so LoadPrefs, which goes
 * through them, saves the same values again. When any dropdown opens its list, OnShowCallback
 * stores the list in the static openedDropdown and gives every row a DropdownItemCallback, whose
 * selection scrolls the list through the ContentSmoothMove coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UISettingsManager : MonoBehaviour
{
    [SerializeField] private UIDropdownCallback languageDropdown;
    [SerializeField] private UIDropdownCallback resolutionDropdown;
    [SerializeField] private UIDropdownCallback qualityDropdown;
    [SerializeField] private Toggle fullscreenToggle;

    private MainMenuManager manager;

    /// <summary>
    /// Same order as Screen.resolutions, so a dropdown index maps straight to an entry.
    /// </summary>
    private List<Resolution> resolutions = new List<Resolution>();

    /// <summary>
    /// Static and shared with the row callbacks and the scroll coroutine; the last opened list
    /// wins.
    /// </summary>
    public static RectTransform openedDropdown;

    public Coroutine move;

    private void Start()
    {
        manager = GetComponent<MainMenuManager>();
        Resolution[] r = Screen.resolutions;

        resolutionDropdown.ClearOptions();

        List<string> options = new List<string>();

        // Stays -1 when no saved index applies and no listed resolution matches the current screen
        // size.
        int index = -1;
        for (int i = 0; i < r.Length; i++)
        {
            resolutions.Add(r[i]);
            options.Add(r[i].ToString());
        }

        // Saved prefs are applied before the dropdowns are filled, and a saved resolution index
        // wins over matching the current screen unless it lies outside this display's list.
        LoadPrefs();

        if (PlayerPrefs.HasKey("resolution") && PlayerPrefs.GetInt("resolution") < resolutions.Count)
            index = PlayerPrefs.GetInt("resolution");
        else
        {
            for (int i = 0; i < resolutions.Count; i++)
            {
                if (Screen.currentResolution.width == resolutions[i].width)
                {
                    if (Screen.currentResolution.height == resolutions[i].height)
                    {
                        index = i;
                        break;
                    }
                }
            }
        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = index;
        resolutionDropdown.RefreshShownValue();
        // Gives the resolution dropdown focus first.
        resolutionDropdown.Select();

        resolutionDropdown.ShowCallback += OnShowCallback;
        languageDropdown.ShowCallback += OnShowCallback;
        qualityDropdown.ShowCallback += OnShowCallback;

        qualityDropdown.value = QualitySettings.GetQualityLevel();
        qualityDropdown.RefreshShownValue();

        // int.Parse throws if the localized "lang_index" text is not an integer.
        int languageIndex = int.Parse(Lang.GetString("lang_index"));
        languageDropdown.value = languageIndex;
        languageDropdown.RefreshShownValue();

        fullscreenToggle.isOn = Screen.fullScreen;
    }

    private void OnDestroy()
    {
        resolutionDropdown.ShowCallback -= OnShowCallback;
        languageDropdown.ShowCallback -= OnShowCallback;
        qualityDropdown.ShowCallback -= OnShowCallback;
    }


    private void UpdateResolutionContentPosition(int value)
    {
        if (openedDropdown == null)
            return;

        // Row height assumes the content is split evenly over the opened list's rows (every child
        // but the first); the offset of 100 keeps the chosen row lower in view.
        float yDist = openedDropdown.sizeDelta.y / (openedDropdown.childCount - 1);
        if (move != null)
            StopCoroutine(move);
        // Example: list height 300 over four children (three rows) gives rows of 100, so value 2
        // scrolls to 100 * 2 - 100 = 100. Any running move is stopped first so two never fight.
        move = StartCoroutine(ContentSmoothMove(0.2f, openedDropdown.anchoredPosition.y, yDist * value - 100));
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
        // Each setter writes and saves its pref immediately.
        PlayerPrefs.SetInt("fullscreen", isFullscreen ? 1 : 0);
        PlayerPrefs.Save();
        Debug.Log("Set fullscreen: " + isFullscreen);
    }

    public void SetQuality(int index)
    {
        QualitySettings.SetQualityLevel(index);
        PlayerPrefs.SetInt("quality", index);
        PlayerPrefs.Save();

        Debug.Log("Set quality: " + index);
    }

    public void SetResolution(int index)
    {
        // The index must lie within the current Screen.resolutions list; LoadPrefs skips a saved
        // index from another display list that falls outside it.
        Resolution resolution = resolutions[index];
        // Keeps the current fullscreen state and refreshes canvas layout at once.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        Canvas.ForceUpdateCanvases();
        PlayerPrefs.SetInt("resolution", index);
        PlayerPrefs.Save();

        Debug.Log("Set resolution: " + index);
    }

    public void SetLanguage(int langIndex)
    {
        switch (langIndex)
        {
            case 1://pt-br
                Lang.SetLanguage("pt-br");
                PlayerPrefs.SetInt("lang", langIndex);
                break;
            case 2://es
                Lang.SetLanguage("es");
                PlayerPrefs.SetInt("lang", langIndex);
                break;
            case 3://de
                Lang.SetLanguage("de");
                PlayerPrefs.SetInt("lang", langIndex);
                break;
            // Any index other than 1–3 selects English, but the index itself is stored as given.
            default://en
                Lang.SetLanguage("en");
                PlayerPrefs.SetInt("lang", langIndex);
                break;
        }
        PlayerPrefs.Save();
    }

    private void LoadPrefs()
    {
        if (PlayerPrefs.HasKey("fullscreen"))
        {
            SetFullscreen(PlayerPrefs.GetInt("fullscreen") == 1);
            Debug.Log("fullscreen on PlayerPrefs: " + PlayerPrefs.GetInt("fullscreen"));
        }

        if (PlayerPrefs.HasKey("quality"))
        {
            SetQuality(PlayerPrefs.GetInt("quality"));
            Debug.Log("quality on PlayerPrefs: " + PlayerPrefs.GetInt("quality"));
        }

        if (PlayerPrefs.HasKey("resolution") && PlayerPrefs.GetInt("resolution") < resolutions.Count)
        {
            SetResolution(PlayerPrefs.GetInt("resolution"));
            Debug.Log("resolution on PlayerPrefs: " + PlayerPrefs.GetInt("resolution"));
        }
    }

    private void OnShowCallback(RectTransform openedContent)
    {
        openedDropdown = openedContent;

        // The MainMenuManager on the same object, if any, gets the same list.
        if (manager != null)
            manager.openedDropdown = openedContent;

        for (int i = 0; i < openedDropdown.transform.childCount; i++)
        {
            // Row values are child index minus one, so the first child maps to -1 and the second
            // to value 0.
            openedDropdown.GetChild(i).gameObject
                .AddComponent<DropdownItemCallback>().Setup(this, i - 1);
        }
        // Scrolling follows the value of the dropdown whose list opened.
        UpdateResolutionContentPosition(openedContent.parent.parent.parent.GetComponent<Dropdown>().value);
    }

    private IEnumerator ContentSmoothMove(float duration, float start, float end)
    {
        // Equal positions skip the animation entirely.
        if (end.Equals(start)) yield break;

        Vector2 tempPos = Vector2.zero;

        tempPos.y = start;

        float t = 0;

        // Unscaled time keeps the scroll moving while Time.timeScale is 0; SmoothStep eases both
        // ends and the final assignment snaps to end since t can overshoot 1. Only y is animated;
        // x is set to 0.
        while (t < 1)
        {
            // Stops once openedDropdown reads null, which includes a destroyed list.
            if (openedDropdown == null)
                yield break;

            tempPos.y = Mathf.Lerp(start, end, Mathf.SmoothStep(0, 1, t));
            openedDropdown.anchoredPosition = tempPos;
            t += Time.unscaledDeltaTime / duration;

            yield return null;
        }
        tempPos.y = end;

        openedDropdown.anchoredPosition = tempPos;
    }


    protected internal class DropdownItemCallback : MonoBehaviour, IPointerEnterHandler, ISelectHandler
    {
        /// <summary>
        /// Static: one pointer enter on any row turns off scroll-on-select for all rows while it
        /// stays true.
        /// </summary>
        public static bool isPointerUp = false;
        private UISettingsManager m_owner;
        private int m_value;

        public void Setup(UISettingsManager owner, int value)
        {
            m_owner = owner;
            m_value = value;
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (isPointerUp) return;

            // Scrolls the open list so this row's value is in view.
            m_owner.UpdateResolutionContentPosition(m_value);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isPointerUp = true;
        }
    }
}
