/*
 * A camera point that ends itself after timer seconds and can freeze the player while it runs. A
 * static count, shared by all timed points, tracks live freezing shots. The start that finds the
 * count at zero or below sets GameMaster.StaticPlayer. The player is released only when the count
 * falls to zero or below and the chain's next camera is not a freezing timed point.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraPointTimed : CameraPoint
{
    /* CONTENT
     ...............................................................*/

    #region Camera Points
    // Only one CPT can freeze player at a time
    private static int activeCameras = 0;
    [SerializeField] private float timer = 2.5f;
    [SerializeField] private bool freezePlayer = true;
    #endregion


    /* METHODS
     ...............................................................*/

    #region Camera Points
    public bool FreezePlayer
    {
        get
        {
            return freezePlayer;
        }
    }

    public override void StartShot()
    {
        // A shot that is already active keeps its one count and timer.
        if (CameraSystemManager.activeId == myId) return;
        base.StartShot();

        StartShotComplement();
        // Invoke only calls a parameterless method by name, so the timer goes through TimedEndShot
        // rather than EndShot.
        Invoke("TimedEndShot", timer);
    }

    public override void StartShot(System.Action callback)
    {
        // Checked here as well as in the base, so the freeze count and timer are skipped, not only
        // the camera switch.
        if (CameraSystemManager.activeId == myId) return;
        base.StartShot(callback);

        StartShotComplement();
        Invoke("TimedEndShot", timer);
    }

    private void StartShotComplement()
    {
        if (freezePlayer)
        {
            // The first freezing shot sets the flag; later overlapping ones only raise the count,
            // e.g. two live freezing shots leave the count at 2.
            if (activeCameras <= 0)
            {
                Singleton<GameMaster>.main.StaticPlayer = true;
            }

            activeCameras++;
        }
    }

    public void TimedEndShot()
    {
        EndShot();
    }

    public override void EndShot(bool breakSequence = false)
    {
        // A shot ended early drops its timer, so it cannot end a later shot.
        CancelInvoke("TimedEndShot");

        if (freezePlayer)
        {   
            activeCameras--;

            if (activeCameras <= 0)
            {
                // unlock player control only if next camera request that
                CameraPointTimed nextTimed = nextCamera as CameraPointTimed;
                // With freezing point A chained to freezing point B, A's end drops the count from
                // 1 to 0 but keeps the player frozen. B's start then raises it back to 1, so
                // control never flickers on between them.
                if (nextTimed == null || nextTimed.FreezePlayer == false)
                {
                    Singleton<GameMaster>.main.StaticPlayer = false;
                }
            }
        }

        // The freeze bookkeeping runs before the base, because the base starts the next camera,
        // which may raise the count again.
        base.EndShot(breakSequence);
    }
    #endregion

    #region Debug
    /// <summary>
    /// Same gizmo layout as CameraPoint's, but with its own icon and a cyan frustum, so timed
    /// points stand out in the scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (transform.parent != null)
        {
            Gizmos.color = new Color(0, 0, 0, 0.5f);
            Gizmos.DrawLine(transform.position, transform.parent.position);
        }

        Gizmos.DrawIcon(transform.position, "CameraPointTimed Icon.psd", true);

        Gizmos.color = Color.cyan;
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
        Gizmos.DrawFrustum(Vector3.forward * 0.2f, 20, 1, 0.3f, 1);
    }
    #endregion
}
