/*
 * A skin pickup. A first pickup sets its bit in the skins mask, then plays a congratulation shot
 * and panel, while repeat pickups give 5 coins. After the first skin ever found, a tutorial
 * dialogue runs once.
 */
using UnityEngine;

public class SkinCollectable : Collectable
{
  
    [Header("Skin Configuration")]
    [SerializeField] private SkinID skinID;
    [Header("Camera")]
    [SerializeField] private CameraPoint congratCamera;
    [Header("Dialogue Tutorial")]
    [SerializeField] private DialogueRoot skinTutorialDialogue;


    private void Start()
    {
        kind = m_kind.skin;
        myID = (uint)skinID;

        Initialize();
    }

    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        congratCamera.StartShot(Callback);

       GameMaster.main.congratsPanel.ShowPanel(Lang.GetString("a_skin"));
        

    }
    public override void OldCollectableAction()
    {
        GameMaster.main.AddCoins(5);

    }




    void Callback()
    {
        GameMaster.main.PrizingPlayer = false;

        GameMaster.main.congratsPanel.HidePanel();

        // The foundAnySkin flag marks the skin tutorial as seen; it is shown only once.
        if ((GameMaster.main.LocalGameData.gamebools_01 & (uint)GameBools01.foundAnySkin) != 0)
            return;

        // The player lock is already released when this dialogue starts.
        DialogueManager.main.StartDialogue(skinTutorialDialogue, SkinTutorialCallback, true);
    }

    void SkinTutorialCallback()
    {
        // The flag is set and saved only when the tutorial dialogue ends, not when it starts.
        GameMaster.main.LocalGameData.gamebools_01 |= (uint)GameBools01.foundAnySkin;
        GameMaster.main.SaveGameData();
    }
}
