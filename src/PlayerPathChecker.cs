/*
 * Checks that the player walks through a group of numbered trigger points in order, either forward
 * or backward, for a set number of laps. Start numbers each child that has a PlayerPathPoint and
 * collects toggles for their objects. The points report entries through AddPathEntry, which
 * advances, reverses or resets the count. Each lap of pathSize steps changes lapsDone, and
 * reaching lapsToSolve finishes the puzzle: the points are hidden, the camera shot and sound play
 * and the finish event fires. A pause of clearDelay after any step resets progress.
 */
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using System.Collections;

public class PlayerPathChecker : MonoBehaviour {
    [Header("•Path")]
    [SerializeField] private Transform pathGroup;
    [SerializeField] private int lapsToSolve = 1;
    [SerializeField] private float clearDelay = 4f;

    [Header("•Camera")]
    [SerializeField] private CameraPoint cam_solve;

    [Header("•Events")]
    [SerializeField] UnityEvent onStartEvent;
    [SerializeField] UnityEvent onFinishEvent;
    [SerializeField] UnityEvent onRestoreEvent;

    [Header("•Sounds")]
    [SerializeField, EventRef] private string sfx_solve = string.Empty;

    public int pathSize;
    public int pathDoneLenght;
    public int lapsDone;

    /// <summary>
    /// -1 means no point has been entered yet. From there, point 0 counts as a forward step, the
    /// last point counts as a backward step, and any other point resets.
    /// </summary>
    int m_index = -1;
    bool finished;
    MyDelegate SetPointsActive;

    delegate void MyDelegate(bool value);

    Coroutine co;

    enum Dir {
        none,
        crescent,
        decrescent
    }

    Dir direction;

    IEnumerator Start() {
        pathSize = 0;
        pathDoneLenght = 0;
        lapsDone = 0;
        m_index = -1;

        // Children without a PlayerPathPoint are skipped; the points are numbered by pathSize, so
        // indices run from 0 to pathSize - 1 without gaps.
        for(int i = 0; i < pathGroup.childCount; i++) {
            PlayerPathPoint pathPoint = pathGroup.GetChild(i).GetComponent<PlayerPathPoint>();

            if(pathPoint == null) continue;

            pathPoint.SetMaster(this, pathSize);
            GameObject tempObj = pathPoint.gameObject;

            // Each lambda captures its own tempObj, so a single delegate call toggles every
            // point's GameObject.
            SetPointsActive += (bool value) => {
                tempObj.SetActive(value);
            };

            pathSize++;
        }

        yield return null;
        yield return null;
        yield return null;
        onStartEvent.Invoke();
    }

    public void AddPathEntry(int _index) {
        if(_index == m_index || finished) return;

        // A forward step is the next index, wrapping from the last point to 0. Switching from the
        // backward direction restarts the count at 1.
        if(m_index < pathSize -1 ? _index == (m_index+1) : _index == 0 ) {
            m_index = _index;
            pathDoneLenght++;
            if(direction == Dir.decrescent) {
                pathDoneLenght = 1;
                lapsDone = 0;
            }
            direction = Dir.crescent;
            CheckPathLenght();
        }
        else if(m_index > 0 ? _index == (m_index-1) : _index ==  (pathSize-1)) {
            // A backward step mirrors this with negative counts, wrapping from 0 to the last
            // point.
            m_index = _index;
            pathDoneLenght--;
            if(direction == Dir.crescent) {
                pathDoneLenght = -1;
                lapsDone = 0;
            }

            direction = Dir.decrescent;
            CheckPathLenght();
        }
        else {
            // A skipped or out-of-order point clears progress but becomes the new position, so
            // counting can resume from it.
            ResetCounting();
            m_index = _index;
        }
    }

    void CheckPathLenght() {
        // Example: with 4 points, four forward steps bring pathDoneLenght to 4, which adds a lap
        // and zeroes the length. Backward laps count negatively, so Abs compares either direction
        // against lapsToSolve.
        if(Mathf.Abs(pathDoneLenght) == pathSize) {
            lapsDone += pathDoneLenght > 0f ? 1 : -1;
            pathDoneLenght = 0;
        }
        if(Mathf.Abs(lapsDone) == lapsToSolve) {
            Finish();
        }
        else {
            // The timer restarts on every step, so progress is lost only after clearDelay seconds
            // with no step.
            if(co != null) StopCoroutine(co);
            co = StartCoroutine(ClearCounting());
        }
    }

    void Finish() {
        if(co != null) StopCoroutine(co);
        if(SetPointsActive != null) SetPointsActive(false);
        if(cam_solve != null) cam_solve.StartShot();
        RuntimeManager.PlayOneShot(sfx_solve, transform.position);
        onFinishEvent.Invoke();
        finished = true;
    }

    void Restore() {
        if(SetPointsActive != null) SetPointsActive(true);
        onRestoreEvent.Invoke();
        finished = false;
        ResetCounting();
    }

    void ResetCounting() {
        direction = Dir.none;
        pathDoneLenght = 0;
        lapsDone = 0;
        m_index = -1;
    }

    IEnumerator ClearCounting() {
        yield return new WaitForSeconds(clearDelay);
        ResetCounting();
    }
}
