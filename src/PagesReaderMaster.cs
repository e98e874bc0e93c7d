/*
 * Collects the page objects under a container, marks each one found or not from a bitmask in the
 * local game data, and lets the player browse the found ones in a UI panel. Start fills pages and
 * pagesFound_index once. SetPageActive maps a position in pagesFound_index to a page object, and
 * through pagesOrder to its text keys. Pressing Jump opens or closes the reader, and while it is
 * open a coroutine polls the horizontal axis each frame to step through the found pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PagesReaderMaster : ButtonInteractable
{
    [Header("UI")]
    [SerializeField] Transform pagesContainer;
    [SerializeField] Text pageTitle;
    [SerializeField] Text pageContent;
    [SerializeField] GameObject uiPanel;

    public List<PagesReaderPage> pages = new List<PagesReaderPage>();
    // This indicates the indexes of the pages that are found in the pages list. 
    public List<int> pagesFound_index = new List<int>();
    /// <summary>
    /// Position within pagesFound_index of the page being shown, not a child index; it stays -1
    /// when no page was found.
    /// </summary>
    int activeIndex = -1;
    /// <summary>
    /// Latch set after a page flip; PageUI_Inputs ignores the axis until the stick comes back near
    /// zero.
    /// </summary>
    bool changedPage;
    PagesReaderPage lastPage;
    /// <summary>
    /// Maps a child index to a page number, which picks both the save bit and the text keys.
    /// </summary>
    List<int> pagesOrder = new List<int>() {
        1, 5, 6, 4, 7, 3, 2, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18 };
    bool isActive;
    Coroutine inputCo;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        uiPanel.SetActive(false);
        pageTitle.text = pageContent.text = string.Empty;

        // Delays the scan by one frame, so the game data is read only after the first frame has
        // run.
        yield return null;

        GameData gd = GameMaster.main.LocalGameData;
        for (int i = 0; i < pagesContainer.childCount; i++) {
            var page = pagesContainer.GetChild(i).GetComponent<PagesReaderPage>();
            if (page == null)
                continue;

            pages.Add(page);
            page.SetActive(false);

            // Bit (page number - 1) of drPag tells whether the page was found, because subtraction
            // binds tighter than the shift. Example: child 1 maps to page 5, so the mask is 1 << 4
            // = 16.
            bool found = ((int)gd.drPag & (1 << pagesOrder[i] - 1)) != 0;
            page.SetFound(found);
            if (found)
                pagesFound_index.Add(i);
        }
        // Shows the first found page at once, so the panel does not open on blank text when at
        // least one page is found.
        if (pagesFound_index.Count > 0) {
            SetPageActive(0);
            activeIndex = 0;
        }
    }

    void SetPageActive(int index) {
        // Resets the last one
        if (lastPage != null)
            lastPage.SetActive(false);

        // Example: with pages found at children 0 and 3, index 1 picks pages[3], and pagesOrder[3]
        // = 4 gives the keys page04_name and page04_text.
        lastPage = pages[pagesFound_index[index]];
        lastPage.SetActive(true);

        // Sets the data
        int i = pagesOrder[pagesFound_index[index]];
        pageTitle.text = Lang.GetString("page" + i.ToString("00") + "_name");
        pageContent.text = Lang.GetString("page" + i.ToString("00") + "_text");
    }

    protected override void InputManager() {
        if (Input.GetButtonDown("Jump")) {
            // The same button both opens and closes the reader.
            if (!isActive)
                ButtonStartInteraction();
            else
                ButtonEndInteraction();
        }
    }

    public override void ButtonStartInteraction() {
        // Pushes lastAction one second ahead, which ButtonEndInteraction also does.
        lastAction = Time.time + 1;
        isActive = true;

        GameMaster.main.StaticPlayer = true;
        ContextControl.main.Add(actionEnd, 3, button);


        uiPanel.SetActive(true);

        onStartInteractionEvent.Invoke();

        // Start Update
        if (inputCo != null)
            StopCoroutine(inputCo);
        // Any running polling coroutine is stopped first, so only one of them reads input.
        inputCo = StartCoroutine(PanelInput());
    }

    public override void ButtonEndInteraction() {
        if (inputCo != null)
            StopCoroutine(inputCo);

        lastAction = Time.time + 1;
        isActive = false;

        GameMaster.main.StaticPlayer = false;
        ContextControl.main.Remove(actionEnd, button);

        // The panel is not deactivated here; closing is left to the Animator's exit trigger.
        uiPanel.GetComponent<Animator>().SetTrigger("exit");

        onEndInteractionEvent.Invoke();

    }

    IEnumerator PanelInput() {
        while (true) {
            PageUI_Inputs();

            yield return null;
        }
    }

    void PageUI_Inputs() {
        // Browsing needs at least two found pages.
        if (pagesFound_index.Count <= 1)
            return;

        float move = Input.GetAxisRaw("Horizontal");

        if (changedPage)
        {
            // Inside the ±0.25 dead zone the latch clears, and a flip needs a value beyond ±0.75,
            // so one push of the stick moves exactly one page.
            changedPage = !(move < .25f && move > -.25f);
            return;
        }

        if (move > .75f) {
            // At either end the index stays where it is, but the page is set again and the latch
            // still arms.
            if (activeIndex < pagesFound_index.Count - 1)
                activeIndex++;

            changedPage = true;
            SetPageActive(activeIndex);
        }
        if (move < -.75f) {
            if (activeIndex > 0)
                activeIndex--;

            changedPage = true;
            SetPageActive(activeIndex);
        }

    }


}
