/*
 * Chess pieces, tiles and effects are split by the bit masks read in SetupOpenedLevel and
 * GetPiece.
 */
using System.Collections;
using UnityEngine;

public class LevelPin3D : MonoBehaviour
{
    [Header("Pin Configuration")]
    [SerializeField] private string localizedLabel = "level00name";
    public string sceneName = "unitySceneName";

    [Header("Tiles")]
    [SerializeField] private GameObject tile_Top;
    [SerializeField] private GameObject tile_Left;
    [SerializeField] private GameObject tile_Bottom;
    [SerializeField] private GameObject tile_Right;
    [SerializeField] private GameObject board;

    [Header("Pieces")]
    [SerializeField] private GameObject pawn;
    [SerializeField] private GameObject bishop;
    [SerializeField] private GameObject rook;
    [SerializeField] private GameObject knight;
    [SerializeField] private GameObject queen;
    [SerializeField] private GameObject king;

    [Header("Pin")]
    [SerializeField] private GameObject pinNewLevel;
    
    [Header("Materials")]
    [SerializeField] private Material whiteMaterial;
    [SerializeField] private Material blackMaterial;

    [Header("Effects")]
    [SerializeField] private GameObject fxPlasma;
    [SerializeField] private GameObject fxShafts;
    [SerializeField] private GameObject fxSparks;
    [SerializeField] private GameObject fxSpin;

    [Header("Behaviour")]
    [SerializeField] private CameraPoint cameraPoint;
    [SerializeField] private GameObject pinObject;
    public Transform spawnPosition;
    [SerializeField] private float entryDelayFinished;
    [SerializeField] private float entryDelayNew;
    [SerializeField] private float recoverDelay;
    [Header("Events")]
    [SerializeField] private WorldMapObstacle obstacle;

    /// <summary>
    /// Set in Start, but the setup and hide methods can run before Start, so each of them fetches
    /// it again when it is still null.
    /// </summary>
    private Animator anim;
    private bool gotMinor;
    private bool gotMajor;
    private bool isHidden = true;
    private bool isFinished;
    private bool isActive;
    /// <summary>
    /// Kept until a later non-null callback replaces it, and run after the entry finishes.
    /// </summary>
    private System.Action callback;

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void SetupOpenedLevel(LevelData data, bool animateEntry)
    {
        //Get a table of information with right, left etc..
        board.SetActive(true);

        tile_Top.SetActive((data.tiles & (byte)TileLocalID.top) != 0);
        tile_Left.SetActive((data.tiles & (byte)TileLocalID.left) != 0);
        tile_Bottom.SetActive((data.tiles & (byte)TileLocalID.bottom) != 0);
        tile_Right.SetActive((data.tiles & (byte)TileLocalID.right) != 0);

        // Only one material is set: a white minor byte wins, and the black byte is used only when
        // the white one is empty.
        if ((data.pieces & 0xFF00FF) > 0)
        {
            if ((data.pieces & 0xFF) > 0)
            {
                pawn.GetComponent<Renderer>().material = whiteMaterial;
            }
            else if ((data.pieces & 0xFF0000) > 0)
            {
                pawn.GetComponent<Renderer>().material = blackMaterial;
            }

            pawn.SetActive(true);

            gotMinor = true;
        }

        if ((data.pieces & 0xFF00FF00) > 0)
        {
            GameObject piece;
            // Both major bytes are passed together, and GetPiece picks the object from whichever
            // bits are set.
            piece = GetPiece((ChessPiece)(data.pieces & 0xFF00FF00));
            
            // Any white major bit gives the white material; otherwise the piece is black.
            if ((data.pieces & 0xFF00) > 0)
            {
                piece.GetComponent<Renderer>().material = whiteMaterial;
            }
            else
            {
                piece.GetComponent<Renderer>().material = blackMaterial;
            }

            piece.SetActive(true);

            gotMajor = true;
        }

        // Activate fxSpark if both
        if (gotMajor && gotMinor)
        {
            fxSparks.SetActive(true);
        }

        // Set before the entry so that OpenLevel knows whether to add the plasma effect.
        isFinished = data.fnsh;

        if (animateEntry)
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }

            // The animated path starts the coroutine and returns, so SetRevealed below runs before
            // the delayed entry finishes.
            anim.SetTrigger("finish");
            fxSpin.SetActive(true);
            StartCoroutine(DelayedEntry(entryDelayFinished, false));
        }
        else
        {
            UndelayedEntry(false);
        }

        GetComponent<TrackDissolver>().SetRevealed();
    }

    public void SetupNewLevel(bool animateEntry, System.Action _callback = null)
    {
        if (_callback != null)
        {
            callback = _callback;
        }

        //when this pin is already on the map but the level hasn't been played yet
        pinNewLevel.SetActive(true);

        if (animateEntry)
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }

            anim.SetTrigger("new");
            StartCoroutine(DelayedEntry(entryDelayNew, true));
        }
        else
        {
            UndelayedEntry(true);
            // Without animation the callback runs at once instead of after recoverDelay.
            if (callback != null)
            {
                callback();
            }
        }
    }

    //Use it on the editor to disable all components, it is usefull since the default situation is to have them all active
    public void DisableAll()
    {
        //when it is a regular pin
        board.SetActive(false);

        //when this pin is already on the map but the level hasn't been played yet
        pinNewLevel.SetActive(false);

        tile_Top.SetActive(false);
        tile_Left.SetActive(false);
        tile_Bottom.SetActive(false);
        tile_Right.SetActive(false);

        pawn.SetActive(false);
        bishop.SetActive(false);
        rook.SetActive(false);
        knight.SetActive(false);
        queen.SetActive(false);
        king.SetActive(false);

        fxPlasma.SetActive(false);
        fxShafts.SetActive(false);
        fxSparks.SetActive(false);
        fxSpin.SetActive(false);

        GetComponent<TrackDissolver>().HideTrack();
    }

    /// <summary>
    /// sets the object to disabled until ShowPinObject get called.
    /// </summary>
    public void HidePinObject()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        // Speed 0 freezes the Animator where it is; ShowPinObject sets it back to 1.
        anim.speed = 0;
        pinObject.SetActive(false);
    }

    /// <summary>
    /// Shows the pin and resumes its animation.
    /// Player will be able to interact with it.
    /// </summary>
    public void ShowPinObject()
    {
        pinObject.SetActive(true);

        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        anim.speed = 1;

        isHidden = false;
    }

    public void PlacePlayer()
    {
        //Setup of player for story playback
        Transform t = GameObject.FindWithTag("Player").transform;
        t.position = spawnPosition.position;
        t.rotation = spawnPosition.rotation;

        // The camera view is put 3 units above the spawn point.
        LevelSelectManager.main.cameraView.transform.position = spawnPosition.position + (Vector3.up * 3);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isHidden)
        {
            return;
        }

        // isActive pairs each enter with one exit, so a second player trigger entry does not show
        // the name again.
        if (!other.CompareTag("Player") || isActive)
        {
            return;
        }

        isActive = true;
        LevelSelectManager.main.ShowLevelName(Lang.GetString(localizedLabel), this);
    }

    private void OnTriggerExit(Collider other)
    {
        if (isHidden)
        {
            return;
        }

        if (!other.CompareTag("Player") || !isActive)
        {
            return;
        }

        isActive = false;
        LevelSelectManager.main.HideLevelName();
    }

    IEnumerator DelayedEntry(float delay, bool isNewLevel)
    {
        // A finished level's obstacle is set unlocked at once; a new level's plays its unlock
        // action after the delay.
        if (!isNewLevel)
        {
            if (obstacle != null)
            {
                obstacle.AlreadyUnlocked();
            }
        }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        //Used for entry and unlocking level
        if (isNewLevel)
        {
            if (obstacle != null)
            {
                // Waits for the obstacle's whole unlock coroutine before the camera shot starts.
                yield return StartCoroutine(obstacle.UnlockAction());
            }
        }

        cameraPoint.StartShot();

        OpenLevel();

        // Example: entryDelayNew 1 and recoverDelay 2 give unlock after 1 s plus the unlock
        // action, then the callback 2 s after the pin opens, then the track reveal.
        yield return new WaitForSeconds(recoverDelay);

        if (callback != null)
        {
            callback();
        }

        if (isNewLevel)
        {
            GetComponent<TrackDissolver>().RevealTrack();
        }
    }

    /// <summary>
    /// Pin will appear on the map without any celebration or camera panning
    /// </summary>
    private void UndelayedEntry(bool isNewLevel)
    {
        if (obstacle != null)
        {
            obstacle.AlreadyUnlocked();
        }

        if (isNewLevel)
        {
            GetComponent<TrackDissolver>().SetRevealed();
        }

        OpenLevel();
    }

    private void OpenLevel()
    {
        ShowPinObject();

        if (isFinished)
        {
            fxPlasma.SetActive(true);
        }

        fxShafts.SetActive(true);
    }

    public GameObject GetPiece(ChessPiece pieceID)
    {
        uint _pieceID = (uint)pieceID;

        // Knight, bishop and rook are found by any set bit in their two-bit groups, one group in
        // each major byte, and they are checked in that order; queen and king need an exact enum
        // value. Any other value logs an error and returns null.
        if ((_pieceID & 0x03000300) > 0)
        {
            return knight;
        }

        if ((_pieceID & 0x0C000C00) > 0)
        {
            return bishop;
        }
        if ((_pieceID & 0x30003000) > 0)
        {
            return rook;
        }

        if (pieceID == ChessPiece.Queen_White)
        {
            return queen;
        }
        if (pieceID == ChessPiece.Queen_Black)
        {
            return queen;
        }

        if (pieceID == ChessPiece.King_White)
        {
            return king;
        }
        if (pieceID == ChessPiece.King_Black)
        {
            return king;
        }

        Debug.LogError($"LevelPin3D: ID not found: {pieceID.ToString()}");
        return null;
    }
}
