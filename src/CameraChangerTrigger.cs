/*
 * Turns a trigger volume into a camera preset for two cameras: the one reached through
 * CameraView.main, used when a "Player" collider enters, and a CameraView found by the
 * "SecPlayerCameraView" tag, used for "SecPlayer". On the first entry it remembers that camera's
 * angles and distance, then applies horizontalAngleView and, if enabled, verticalAngleView and
 * cameraDistance. On the last exit it puts the remembered values back, but only when
 * resetCameraWhenExit is set and this trigger was the last one to change that camera. Checkpoint
 * events snapshot and reload the main camera's remembered values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraChangerTrigger : MonoBehaviour
{
    #region Fields

    [SerializeField] private float horizontalAngleView = 30f;
    [SpaceAttribute(8f)]
    [SerializeField] private bool changeVerticalAngle = false;
    [SerializeField] private float verticalAngleView = 0f;
    [SpaceAttribute(8f)]
    [SerializeField] private bool changeDistance = false;
    [SerializeField] private float cameraDistance = 10f;
    [SpaceAttribute(8f)]
    [SerializeField] private bool resetCameraWhenExit = true;

    /// <summary>
    /// instances hands each trigger an id in Start order. activeId and secActiveId are static, so
    /// they are shared by every trigger and hold the id of whichever trigger last changed each
    /// camera. A value of -1 means no trigger has changed it yet.
    /// </summary>
    private static int instances = 0;
    private int myId;
    private static int activeId = -1;
    private static int secActiveId = -1;
    /// <summary>
    /// These count overlapping colliders per tag, so only the first enter and the last exit act.
    /// For example, a player with two colliders makes the count 1 and then 2, and the second enter
    /// returns early.
    /// </summary>
    private int mainTriggersIn = 0;
    private int secTriggersIn = 0;

    /// <summary>
    /// Each camera's state from before entry, the main one's and the SecPlayer's, restored on exit
    /// when resetCameraWhenExit is set.
    /// </summary>
    private float lastCameraXAngle;
    private float lastCameraYAngle;
    private float lastCameraDistance;
    private float secLastCameraXAngle;
    private float secLastCameraYAngle;
    private float secLastCameraDistance;
    private CameraView secCameraView;
    /// <summary>
    /// Holds only the main camera's remembered values; the SecPlayer values are not part of the
    /// checkpoint.
    /// </summary>
    private struct SavedData
    {
        public float lastCameraXAngle;
        public float lastCameraYAngle;
        public float lastCameraDistance;
    }
    private SavedData s_data;
    #endregion

    #region Functions

    private void Start()
    {
        myId = instances;
        instances++;

        GameObject go = GameObject.FindGameObjectWithTag("SecPlayerCameraView");
        if (go != null)
            secCameraView = go.GetComponent<CameraView>();

        // CheckForActives copies the current values into s_data and OnReload_Durable copies them
        // back; OnDestroy removes both handlers.
        CheckpointManager.main.CheckForActives += SaveCheckpointData;
        CheckpointManager.main.OnReload_Durable += LoadCheckpointData;
    }
    private void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= SaveCheckpointData;
        CheckpointManager.main.OnReload_Durable -= LoadCheckpointData;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            if (other.CompareTag("SecPlayer"))
            {
                secTriggersIn++;
                if (secTriggersIn > 1)
                    return;

                secLastCameraXAngle = secCameraView.targetAngles.x;
                secLastCameraYAngle = secCameraView.targetAngles.y;
                secLastCameraDistance = secCameraView.GetCamDistance;

                // The vertical angle stays as it was unless changeVerticalAngle is set. The
                // configured horizontal view is always passed as the first argument.
                float secYangle = changeVerticalAngle ? verticalAngleView : secLastCameraYAngle;
                secActiveId = myId;
                secCameraView.SetCameraAngle(horizontalAngleView, secYangle);

                if (changeDistance)
                {
                    secCameraView.SetCamDistance(cameraDistance);
                }
            }
            return;
        }

        mainTriggersIn++;
        if (mainTriggersIn > 1)
            return;
        
        lastCameraXAngle = CameraView.main.targetAngles.x;
        lastCameraYAngle = CameraView.main.targetAngles.y;
        lastCameraDistance = CameraView.main.GetCamDistance;

        float Yangle = changeVerticalAngle ? verticalAngleView : lastCameraYAngle;
        activeId = myId;
        CameraView.main.SetCameraAngle(horizontalAngleView, Yangle);

        if (changeDistance)
        {
            CameraView.main.SetCamDistance(cameraDistance);
        }



        
    }
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            if (other.CompareTag("SecPlayer"))
            {
                secTriggersIn--;
                if (secTriggersIn > 0)
                    return;

                // If a trigger entered later has taken over the camera, its setting is left alone
                // and nothing is restored here.
                if (!resetCameraWhenExit || secActiveId != myId)
                    return;

                secCameraView.SetCameraAngle(secLastCameraXAngle, secLastCameraYAngle);

                if (changeDistance)
                {
                    secCameraView.SetCamDistance(secLastCameraDistance);
                }
            }
            return;
        }

        mainTriggersIn--;
        if (mainTriggersIn > 0)
            return;
        
        if (!resetCameraWhenExit || activeId != myId)
            return;
        
        CameraView.main.SetCameraAngle(lastCameraXAngle, lastCameraYAngle);

        if (changeDistance)
        {
            CameraView.main.SetCamDistance(lastCameraDistance);
        }
    }

    private void SaveCheckpointData()
    {
        s_data.lastCameraDistance = lastCameraDistance;
        s_data.lastCameraXAngle = lastCameraXAngle;
        s_data.lastCameraYAngle = lastCameraYAngle;
    }
    private void LoadCheckpointData()
    {
        StartCoroutine(LoadData());
    }
    /// <summary>
    /// The saved values are written back one frame after the reload event, not inside the handler
    /// itself.
    /// </summary>
    private IEnumerator LoadData()
    {
        yield return null;
        lastCameraDistance = s_data.lastCameraDistance;
        lastCameraXAngle = s_data.lastCameraXAngle;
        lastCameraYAngle = s_data.lastCameraYAngle;
    }

    #endregion
}
