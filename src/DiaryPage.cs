/*
 * A diary page pickup. A first pickup starts a camera shot, a sound and the page's dialogue, and
 * when the dialogue ends it clears PrizingPlayer, refreshes the page counter and ends the shot.
 * Repeat pickups give 5 coins.
 */
using UnityEngine;

public class DiaryPage : Collectable
{
    [Header("•Page Configuration")]
    [SerializeField] private DiaryPageID pageID;
    [SerializeField] private DialogueRoot pageDialogueRoot;

    [Header("•Camera")]
    [SerializeField] CameraPoint cameraPoint;

    [Header("•Analytics")]
    [SerializeField] private string eventNamePrefix = "got_";

    private void Start()
    {
        kind = m_kind.diaryPage;
        myID = (uint)pageID;

        Initialize();
    }

    protected override void Collect()
    {
        base.Collect();

        // This is sent on every pickup, new or repeat, named by eventNamePrefix followed by the
        // DiaryPageID member name.
        Utils.ReportCustomEvent(eventNamePrefix + pageID.ToString());
    }

    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        cameraPoint.StartShot();
        GameMaster.main.sfx.PlayFoundDiaryPage();
        DialogueManager.main.StartDialogue(pageDialogueRoot, Callback, false);
    }
    public override void OldCollectableAction()
    {
        GameMaster.main.AddCoins(5);
    }

    void Callback()
    {
        GameMaster.main.PrizingPlayer = false;
        GameMaster.main.pagesCounter.UpdateValue();
        cameraPoint.EndShot(false);
    }

    

        

    

    
}
