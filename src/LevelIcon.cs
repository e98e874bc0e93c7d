/*
 * Drives one level button on a UI level-select screen. SetupIcon shows the edge tiles and the
 * minor and major piece badges from a LevelData's bit fields, and DisableAll, SetOpened or SetNew
 * decide whether the button can be used. The selection events toggle the highlight. A click or
 * submit on a usable button shows the manager's loading panel and loads the scene named in
 * sceneName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LevelIcon : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerClickHandler
{
    [Header("New and Opened Objects")]
    [SerializeField] private GameObject newLevelObj;
    [SerializeField] private GameObject openedLevelObj;

    [Header("Prefab Configuration")]
    [SerializeField] private GameObject highlight;
    [SerializeField] private GameObject majIcon;
    [SerializeField] private GameObject minIcon;
    [SerializeField] private GameObject tile_Top;
    [SerializeField] private GameObject tile_Left;
    [SerializeField] private GameObject tile_Bottom;
    [SerializeField] private GameObject tile_Right;

    [Header("Level Name")]
    [SerializeField] private string sceneName;

    /// <summary>
    /// The highlight starts off and is turned on only by OnSelect or SetHighlight.
    /// </summary>
    private void Awake()
    {
        highlight.SetActive(false);
    }

    public void SetHighlight(bool b)
    {
        highlight.SetActive(b);
    }

    public void DisableAll()
    {
        minIcon.SetActive(false);
        majIcon.SetActive(false);
        newLevelObj.SetActive(false);
        openedLevelObj.SetActive(false);
        // The button's interactable flag is what CallMyScene checks, so this locks the icon.
        GetComponent<UnityEngine.UI.Button>().interactable = false;
    }

    public void SetupIcon(LevelData data)
    {
        minIcon.SetActive(false);
        majIcon.SetActive(false);

        // Each tile is shown when its TileLocalID bit is set in data.tiles, so a tiles value with
        // only the right and top bits set shows just those two tiles.
        tile_Right.SetActive((data.tiles & (byte)TileLocalID.right) != 0);
        tile_Bottom.SetActive((data.tiles & (byte)TileLocalID.bottom) != 0);
        tile_Left.SetActive((data.tiles & (byte)TileLocalID.left) != 0);
        tile_Top.SetActive((data.tiles & (byte)TileLocalID.top) != 0);

        // Bytes 0 and 2 of pieces hold the minor piece and bytes 1 and 3 the major one; LevelPin3D
        // reads bytes 0 and 1 as white and bytes 2 and 3 as black.
        if ((data.pieces & 0xFF00FF) > 0)
        {
            minIcon.SetActive(true);
        }

        if ((data.pieces & 0xFF00FF00) > 0)
        {
            majIcon.SetActive(true);
        }
    }

    public void SetOpened(bool animateEntry)
    {
        openedLevelObj.SetActive(true);

        if (!animateEntry)
        {
            // Without animation the trigger jumps the Animator past the entry animation.
            openedLevelObj.GetComponent<Animator>().SetTrigger("dontAnimate");
        }

        GetComponent<UnityEngine.UI.Button>().interactable = true;
    }

    public void SetNew(bool animateEntry)
    {
        if (animateEntry)
        {
            // The new marker and the selection come later, from DelayedNew, but the button is
            // usable at once.
            StartCoroutine(DelayedNew());
        }
        else
        {
            newLevelObj.SetActive(true);
            newLevelObj.GetComponent<Animator>().SetTrigger("dontAnimate");
        }

        GetComponent<UnityEngine.UI.Button>().interactable = true;
    }

    private void CallMyScene()
    {
        // A locked icon (DisableAll) takes no click or submit.
        if (!GetComponent<UnityEngine.UI.Button>().interactable)
        {
            return;
        }

        LevelSelectManager.main.panel_loading.SetActive(true);
        SceneManager.LoadScene(sceneName);
    }

    public void ActivateSelect()
    {
        // Select makes this the EventSystem's current selection, which raises OnSelect below and
        // turns the highlight on.
        GetComponent<UnityEngine.UI.Selectable>().OnSelect(null);
        GetComponent<UnityEngine.UI.Selectable>().Select();
    }

    /// <summary>
    /// Waits 1.5 s before showing the new marker, then 0.8 s more before selecting the icon, 2.3 s
    /// in all.
    /// </summary>
    System.Collections.IEnumerator DelayedNew()
    {
        yield return new WaitForSeconds(1.5f);

        newLevelObj.SetActive(true);

        yield return new WaitForSeconds(0.8f);

        ActivateSelect();
    }

    #region interfaces
    public void OnSelect(BaseEventData eventData)
    {
        highlight.SetActive(true);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        highlight.SetActive(false);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submit and click both load the scene of an unlocked icon, so keyboard, pad and mouse behave
        // the same.
        CallMyScene();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        CallMyScene();
    }
    #endregion
}
