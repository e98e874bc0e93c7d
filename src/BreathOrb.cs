/*
 * A breath orb pickup. Start sets the kind and bit id, then calls Initialize, and the Collectable
 * base records a first pickup in the brOrb mask before calling NewCollectableAction. A first
 * pickup plays a congratulation shot and panel, then animates the breath bar, while repeat pickups
 * give 5 coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreathOrb : Collectable
{
    [Header("Item Configuration")]
    [SerializeField] private BreathOrbID uniqueID;
    [Header("Camera")]
    [SerializeField] private CameraPoint congratCamera;


    private void Start()
    {
        kind = m_kind.breathOrb;
        myID = (uint)uniqueID;
        Initialize();
    }

    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        congratCamera.StartShot(Callback);
        GameMaster.main.congratsPanel.ShowPanel(Lang.GetString("a_breath_orb"));
    }

    public override void OldCollectableAction()
    {
        GameMaster.main.AddCoins(5);
    }

    private void Callback()
    {
        GameMaster.main.PrizingPlayer = false;
        GameMaster.main.congratsPanel.HidePanel();

        StartCoroutine(LiveUpdateBreathBar());
    }

    IEnumerator LiveUpdateBreathBar()
    {
        // UpdateValue runs once before UpdateBreathPower and once after it, 0.7 seconds apart, and
        // the bar is hidden one second later.
        GameMaster.main.breathBar.UpdateValue();
        yield return new WaitForSeconds(.7f);

        GameMaster.main.UpdateBreathPower();
        GameMaster.main.breathBar.UpdateValue();
        GameMaster.main.sfx.PlayBreathBarIncrement();
        yield return new WaitForSeconds(1f);
        GameMaster.main.breathBar.Hide();

    }
}
