/*
 * Base for pickups saved as bits in GameData. A subclass's Start sets kind and myID, then calls
 * Initialize, which reads whether the bit is already set, builds the solid or ghost visuals and
 * particles, calls the InitialState hook and subscribes to checkpoint checks. A player trigger
 * calls Collect. An item already owned only runs OldCollectableAction, while a new one sets its
 * bit, saves, starts the miniature move and runs NewCollectableAction. At a checkpoint check,
 * items not yet collected register Restore for the next reload, so they become collectable again.
 */
using UnityEngine;


public class Collectable : MonoBehaviour, IRestorable
{
    [Header("Collectable Global Configuration")]
    [SerializeField] protected m_kind kind;
    [SerializeField] protected int miniatureIndex; //the ID of the Miniature on PlayerCar script list
    [SerializeField] protected GameObject collectObj;
    [SerializeField] protected GameObject ghostObj;

    [Header("VFXs")]
    [SerializeField] protected GameObject vfxNewCollectPrefab;
    [SerializeField] protected GameObject vfxOldCollectPrefab;


    /// <summary>
    /// The bit this item occupies in its kind's mask; subclasses set it before Initialize for the
    /// kinds that use it.
    /// </summary>
    protected uint myID;
    protected bool collectedBefore = false;

    /// <summary>
    /// True from Collect until Restore; CheckState uses it to skip items picked up since the last
    /// restore.
    /// </summary>
    protected bool isCollected = false;

    protected ParticleSystem vfxParticles;
    protected Animator anim;

    private bool _triggered = false; // Sometime the trigger is throwing additional events, so set this control




    [SerializeField] private float hideDelay = 2f;




    
    /// <summary>
    /// Subclasses set this false in Start to skip PreparePrizeMove on a first pickup.
    /// </summary>
    protected bool playerShowsMiniature = true;





    protected enum m_kind
    {
        chessTile_white,
        chessTile_black,
        chessPiece,
        breathOrb,
        diaryPage,
        skin,
        table,
        coinspile,
        saci,
        bracelet,
        other
        
    }

    protected void Initialize()
    {

        
        GameData localData = GameMaster.main.LocalGameData;
        try
        {
            // Tests myID against the kind's saved mask: with myID 4 and tiles_w 6 (binary 110), 6
            // & 4 is 4, so the tile counts as found. The table and bracelet kinds test a fixed
            // GameBools01 flag instead, and other keeps the default false.
            switch (kind)
            {
                case m_kind.chessTile_white:
                    collectedBefore = (localData.tiles_w & myID) != 0;
                    break;
                case m_kind.chessTile_black:
                    collectedBefore = (localData.tiles_b & myID) != 0;
                    break;
                case m_kind.chessPiece:
                    collectedBefore = (localData.pieces & myID) != 0;
                    break;
                case m_kind.breathOrb:
                    collectedBefore = (localData.brOrb & myID) != 0;
                    break;
                case m_kind.diaryPage:
                    collectedBefore = (localData.drPag & myID) != 0;
                    break;
                case m_kind.skin:
                    collectedBefore = (localData.skins & myID) != 0;
                    break;
                case m_kind.table:
                    collectedBefore = (localData.gamebools_01 & (uint)GameBools01.foundChessTable) != 0;
                    break;
                case m_kind.coinspile:
                    collectedBefore = (localData.piles & myID) != 0;
                    break;
                case m_kind.saci:
                    collectedBefore = (localData.gnomes & myID) != 0;
                    break;
                case m_kind.bracelet:
                    collectedBefore = (localData.gamebools_01 & (uint)GameBools01.hasGuardianBracelet) != 0;
                    break;
                default:
                    break;
            }
        }
        catch
        {
            // Any exception while reading leaves collectedBefore false, and setup continues.
            Debug.Log("No loaded data to check");
        }


        anim = GetComponent<Animator>();
        SetupGameObjectsAndFX();
        InitialState(collectedBefore);

        // This lets checkpoint checks reach the item; OnDestroy removes the handler.
        CheckpointManager.main.CheckForActives += CheckState;

    }

    private void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= CheckState;
    }


    protected void SetupGameObjectsAndFX()
    {
        collectObj.SetActive(!collectedBefore);
        if (ghostObj != null)
            ghostObj.SetActive(collectedBefore);

        // Destroying the previous particles first keeps Restore from stacking instances. An owned
        // item gets the old-collect effect and a new one gets the new-collect effect.
        if (vfxParticles != null)
            Destroy(vfxParticles.gameObject);
        vfxParticles = collectedBefore? Instantiate(vfxOldCollectPrefab, transform).GetComponent<ParticleSystem>() : Instantiate(vfxNewCollectPrefab, transform).GetComponent<ParticleSystem>();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (_triggered)
            return;

        if (!other.CompareTag("Player") && !other.CompareTag("PlayerCollider"))
            return;

        _triggered = true;
        Collect();
    }

    protected virtual void Collect()
    {
        isCollected = true;

        GetComponent<Collider>().enabled = false;
        // The objects are hidden after hideDelay seconds, 2 by default, while the particles and
        // vanish animation play.
        Invoke("HideObjects", hideDelay);

        if (vfxParticles != null)
            vfxParticles.Play();

        anim.SetTrigger("vanish");

        if (collectedBefore)
        {
            
            OldCollectableAction();
            return;
        }


        GameData localData = GameMaster.main.LocalGameData;

        switch (kind)
        {
            case m_kind.chessTile_white:
                localData.tiles_w |= myID;
               
                break;
            case m_kind.chessTile_black:
                localData.tiles_b |= myID;

                break;
            case m_kind.chessPiece:
                localData.pieces |= myID;
                break;
            case m_kind.diaryPage:
                localData.drPag |= myID;
                break;
            case m_kind.breathOrb:
                localData.brOrb |= myID;
                break;
                
            case m_kind.skin:
                localData.skins |= myID;
                break;
                
            case m_kind.table:
                localData.gamebools_01 |= (uint)GameBools01.foundChessTable;
                break;
            case m_kind.coinspile:
                localData.piles |= myID;
                break;
            case m_kind.saci:
                localData.gnomes |= myID;
                break;

            case m_kind.bracelet:
                localData.gamebools_01 |= (uint)GameBools01.hasGuardianBracelet;
                break;


            default:
                break;
        }
        // The bit is saved before NewCollectableAction runs, so counts taken there include this
        // item.
        GameMaster.main.SaveGameData();


        if (playerShowsMiniature)
        {
            GameMaster.main.player.PreparePrizeMove(miniatureIndex, transform.position);
        }

        NewCollectableAction();
        
        // This is set last, so a Restore after this point rebuilds the ghost visuals and
        // old-collect effect.
        collectedBefore = true;
    }


    void HideObjects()
    {
        collectObj.SetActive(false);
        if (ghostObj != null)
            ghostObj.SetActive(false);
    }





   
    public virtual void InitialState(bool _collected)
    {

    }
    public virtual void NewCollectableAction()
    {
        //Overriden
    }

    public virtual void OldCollectableAction()
    {
        //overriden

    }



    void CheckState()
    {
        // Items collected since the last restore are skipped, so they stay gone after the reload.
        if (!isCollected)
        {
            
            CheckpointManager.main.OnReload_Temporary += Restore;
            
        }
    }


    public void Restore()
    {

        SetupGameObjectsAndFX();
        anim.Rebind();
        
        GetComponent<Collider>().enabled = true;
        isCollected = false;

        _triggered = false;
    }
}
