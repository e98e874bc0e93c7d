/*
 * The chess table pickup. Its kind comes from the inspector, and with the table kind its saved
 * state is a GameBools01 flag rather than myID. Every pickup reports a got_table event after the
 * base logic. A first pickup plays a shot and panel, then a dialogue, and only when the dialogue
 * ends does it release the player and swap the two object groups.
 */
using UnityEngine;

public class CollectableTable : Collectable
{
 

    [Header("Camera")]
    [SerializeField] private CameraPoint congratCamera;

    [Header("Dialogue Configuration")]
    [SerializeField] DialogueRoot dialogueFoundTable;

    [Header("Objects Groups")]
    [SerializeField] GameObject hideWhenFindChess;
    [SerializeField] GameObject showWhenFindChess;

    private void Start()
    {
        Initialize();
        
    }

    protected override void Collect()
    {
        base.Collect();

        Utils.ReportCustomEvent("got_table");
    }

    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        congratCamera.StartShot(Callback);
        GameMaster.main.congratsPanel.ShowPanel(Lang.GetString("a_table"));
    }

    public override void OldCollectableAction()
    {
       //Non repetables
    }

    void Callback()
    {
        GameMaster.main.congratsPanel.HidePanel();

        DialogueManager.main.StartDialogue(dialogueFoundTable, DialogueCallback, true);
        
    }

    void DialogueCallback()
    {
        GameMaster.main.PrizingPlayer = false;
       
        hideWhenFindChess.SetActive(false);
        showWhenFindChess.SetActive(true);
    }


}
