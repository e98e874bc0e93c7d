/*
 * A saci statue pickup that stands alone rather than deriving from Collectable and works in two
 * scenes, chosen by runningAt. GetGameData, the save call, the camera and the player-lock flags
 * all follow that choice: GameMaster uses the level's game data and checkpoint restores, while
 * LevelSelect uses LevelSelectManager's data and no restores. On a first pickup the gnomes bit is
 * set and saved, and the number of statues found is passed to the saci panel. PanelCallback undoes
 * the camera and player locks when the panel closes.
 */
using UnityEngine;

public class SaciStatue : MonoBehaviour
{
    private enum RunAt
    {
        GameMaster,
        LevelSelect
    }


    [Header("Item Configuration")]
    [SerializeField] private GnomeID uniqueID;
    [SerializeField] private RunAt runningAt = RunAt.GameMaster;
    [SerializeField] protected int miniatureIndex; //the ID of the Miniature on PlayerCar script list
    [SerializeField] protected GameObject collectObj;
    [SerializeField] protected GameObject ghostObj;

    [Header("VFXs")]
    [SerializeField] protected GameObject vfxNewCollectPrefab;
    [SerializeField] protected GameObject vfxOldCollectPrefab;

    [Header("Camera")]
    [SerializeField] private CameraPoint gamemasterCamera;
    [SerializeField] private CameraPoint levelselectCamera;



    protected bool collectedBefore = false;


    protected ParticleSystem vfxParticles;
    protected Animator anim;

    protected bool isCollected = false;
    private bool _triggered = false; // Sometime the trigger is throwing additional events, so set this control


    [Header("Global Configuration")]
    [SerializeField] private bool playerShowsMiniature = true;
    [SerializeField] private float hideDelay = 2f;
 


    private void Start()
    {
        // On the level select screen the ghost is never shown and the miniature move is off, so
        // Collect never calls GameMaster.main.player.
        if(runningAt == RunAt.LevelSelect)
        {
            ghostObj = null;
            playerShowsMiniature = false;
        }
        Initialize();
    }


    protected void Initialize()
    {


        GameData localData = GetGameData();
        try
        {
            // This is nonzero when the statue's bit is set: with uniqueID 2 and gnomes 3 (binary
            // 11), 3 & 2 is 2, so the statue counts as found.
            collectedBefore = (localData.gnomes & (uint)uniqueID) != 0; //GET GAMEDATA!
        
        }
        catch
        {
            Debug.Log("No loaded data to check");
        }


        anim = GetComponent<Animator>();
        SetupGameObjectsAndFX();
        InitialState(collectedBefore);
        // Only the GameMaster scene takes part in checkpoint restores; OnDestroy checks the same
        // condition before unsubscribing.
        if(runningAt == RunAt.GameMaster)
            CheckpointManager.main.CheckForActives += CheckState;

    }

    private void OnDestroy()
    {
        if (runningAt == RunAt.GameMaster)
            CheckpointManager.main.CheckForActives -= CheckState;
    }


    protected void SetupGameObjectsAndFX()
    {
        collectObj.SetActive(!collectedBefore);
        if (ghostObj != null)
            ghostObj.SetActive(collectedBefore);
        

        if (vfxParticles != null)
            Destroy(vfxParticles.gameObject);


        // On the level select screen, a statue already owned gets no particles at all.
        if (collectedBefore && runningAt == RunAt.LevelSelect)
            return;

        vfxParticles = collectedBefore ? Instantiate(vfxOldCollectPrefab, transform).GetComponent<ParticleSystem>() : Instantiate(vfxNewCollectPrefab, transform).GetComponent<ParticleSystem>();
    }

    void CheckState()
    {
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

        _triggered = false;
    }



    public void NewCollectableAction(int totalCount)
    {
        if(runningAt == RunAt.GameMaster)
        {
            // Without the miniature move, the player is held with StaticPlayer instead of
            // PrizingPlayer; PanelCallback clears whichever flag was set here.
            if (playerShowsMiniature)
                GameMaster.main.PrizingPlayer = true;
            else
                GameMaster.main.StaticPlayer = true;
            gamemasterCamera.StartShot();
        
        }
        else
        {
            LevelSelectManager.main.PrizingPlayer = true;
            levelselectCamera.StartShot();
            LevelSelectManager.main.UpdateSaciCounter();
        }

        // totalCount is the number of set gnome bits after this statue was added, so it includes
        // this one: gnomes 101 in binary becomes 111, and the count is 3.
        SacisManager.main.ShowSaciPanel(totalCount, PanelCallback);
    }
    public void OldCollectableAction()
    {
        if (runningAt == RunAt.GameMaster)
            GameMaster.main.AddCoins(1);
    }

   

    void PanelCallback()
    {
        if (runningAt == RunAt.GameMaster)
        {
            gamemasterCamera.EndShot(false);

            if (playerShowsMiniature)
                GameMaster.main.PrizingPlayer = false;
            else
                GameMaster.main.StaticPlayer = false;
        }
        else
        {
            levelselectCamera.EndShot(false);

            LevelSelectManager.main.PrizingPlayer = false;
        }
    }

    public void InitialState(bool _collected)
    {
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
        Invoke(nameof(HideObjects), hideDelay);

        if (vfxParticles != null)
            vfxParticles.Play();

        anim.SetTrigger("vanish");

        if (collectedBefore)
        {

            OldCollectableAction();
            return;
        }


        GameData gData = GetGameData();
        gData.gnomes |= (uint)uniqueID;

        // Each scene saves through its own manager, matching where GetGameData read from.
        switch (runningAt)
        {
            case RunAt.LevelSelect:
                LevelSelectManager.main.SaveData();
                break;
            case RunAt.GameMaster:
            default:
                GameMaster.main.SaveGameData();
                break;
        }


        if (playerShowsMiniature)
        {
            GameMaster.main.player.PreparePrizeMove(miniatureIndex, transform.position);
        }

        NewCollectableAction(Utils.BitCount(gData.gnomes));

        // This is set last, so a later Restore rebuilds the ghost and old-collect visuals.
        collectedBefore = true;
    }


    void HideObjects()
    {
        collectObj.SetActive(false);
        if (ghostObj != null)
            ghostObj.SetActive(false);
    }


    private GameData GetGameData()
    {
        // Any runningAt other than LevelSelect falls back to GameMaster's data.
        switch (runningAt)
        {
            case RunAt.LevelSelect:
                return LevelSelectManager.main.LocalGameData;

            case RunAt.GameMaster:
            default:
                return GameMaster.main.LocalGameData;
        }
    }
}
