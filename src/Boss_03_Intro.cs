/*
 * Runs a scripted boss intro driven by dialogue. StartDialogue locks and places the player, starts
 * the first camera shot and opens a dialogue whose sentence tags drive the scene. SentenceCallback
 * switches camera shots on those tags, fades in a vortex, plays an impact sound and starts a
 * looping bag float. When the dialogue ends, DialogueCallback frees the player, ends the active
 * shot, stops the bag coroutine and starts a reply dialogue. Fades and the bag animation run as
 * coroutines, and their handles are kept so they can be stopped.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class Boss_03_Intro : MonoBehaviour
{
    [SerializeField] private DialogueRoot dialogueRoot;
    [SerializeField] private DialogueRoot raccooReply;
    [SerializeField] private CameraPoint startCamera;
    [SerializeField] private CameraPoint greatCamera;
    [SerializeField] private CameraPoint bagCamera;
    [SerializeField] private Material vortexMaterial;
    [SerializeField] private float fadeTime = 1.5f;
    [SerializeField] private ParticleSystem fx_vortex;
    [SerializeField] private GameObject vortexMesh;
    [SerializeField] private Transform bag;
    [SerializeField] private Transform player;
    [SerializeField] private Transform playerPosition;
    [SerializeField] private float bag_high = .7f;
    [SerializeField] private float bag_amplitude = 0.2f;
    [SerializeField] private float bag_speed = 1;
    [SerializeField, EventRef] private string sfx_boss03Impact = string.Empty;

    private Coroutine co_fade = null;
    private Coroutine co_bag = null;
    /// <summary>
    /// Captured in Start so that RestoreBag can put the bag back after the float animation has
    /// moved it.
    /// </summary>
    private Vector3 bagInitPosition;

    private void Start()
    {
        bagInitPosition = bag.position;
        vortexMesh.SetActive(false);
    }

    public void RestoreBag()
    {
        bag.position = bagInitPosition;
        bag.gameObject.SetActive(true);
    }

    public void StartDialogue()
    {
        startCamera.StartShot();
        DialogueManager.main.StartDialogue(dialogueRoot, DialogueCallback, true, SentenceCallback);
        GameMaster.main.HidePlayer = true;
        // Making the controller kinematic and hiding the player keep it fixed at playerPosition
        // for the dialogue; DialogueCallback undoes both.
        player.GetComponent<SeventhController>().isKinematic = true;
        player.transform.position = playerPosition.position;
        player.transform.rotation = Quaternion.identity;
    }

    private void SentenceCallback(string value)
    {
        // Tags arrive from dialogue sentences, and any tag not matched here is ignored. great_in
        // and bag_close end whatever camera is active before starting their own shot.
        if (value.Equals("great_in"))
        {
            CameraSystemManager.main.GetActiveCamera().EndShot(true);
            greatCamera.StartShot();
            // Fades the vortex mesh in over fadeTime seconds.
            SetVortexOpacity(1);
            RuntimeManager.PlayOneShot(sfx_boss03Impact, transform.position);
        }
        else if (value.Equals("great_out"))
        {
            greatCamera.EndShot();
            fx_vortex.Play();
        }
        else if (value.Equals("bag_close"))
        {
            CameraSystemManager.main.GetActiveCamera().EndShot(true);
            bagCamera.StartShot();
            co_bag = StartCoroutine(BagAnimation());
        }
        else if (value.Equals("panorama"))
        {
            bagCamera.EndShot();
        }
    }

    private void DialogueCallback()
    {
        player.GetComponent<SeventhController>().isKinematic = false;
        GameMaster.main.HidePlayer = false;
        CameraSystemManager.main.GetActiveCamera().EndShot(true);
        // The bag animation loops forever, so it has to be stopped here; co_bag is still null if
        // the bag_close tag never came.
        if (co_bag != null)
        {
            StopCoroutine(co_bag);
        }
        DialogueManager.main.StartDialogue(raccooReply);
    }

    public void SetVortexOpacity(int to)
    {
        // Stopping a running fade first keeps two coroutines from writing _Opacity at once; the
        // new fade starts from whatever opacity the old one reached.
        if (co_fade != null)
        {
            StopCoroutine(co_fade);
        }
        co_fade = StartCoroutine(FadeTo(to));
    }

    private IEnumerator FadeTo(int to)
    {
        // The mesh is shown before a fade-in and hidden only after a fade to 0 has finished, so it
        // stays visible while fading.
        if (to == 1)
        {
            vortexMesh.SetActive(true);
        }
        float t = 0;
        float init = vortexMaterial.GetFloat("_Opacity");
        while (t < 1)
        {
            vortexMaterial.SetFloat("_Opacity", Mathf.Lerp(init, to, t));
            // t goes from 0 to 1 over fadeTime seconds; with fadeTime 1.5 at 60 fps it adds about
            // 0.011 per frame, roughly 90 frames.
            t += Time.deltaTime / fadeTime;
            yield return null;
        }
        // The loop ends before writing a value at t = 1, so the exact target is written here.
        vortexMaterial.SetFloat("_Opacity", to);
        if (to == 0)
        {
            vortexMesh.SetActive(false);
        }
    }

    private IEnumerator BagAnimation()
    {
        float t = 0;
        Vector3 p0 = bag.localPosition;
        // The rise target is bag_high units (0.7 by default) above the starting local position.
        Vector3 p1 = p0 + (Vector3.up * bag_high);
        Quaternion q0 = bag.localRotation;
        while (t < 1)
        {
            //apply movement
            bag.localPosition = Vector3.Lerp(p0, p1 + GetWavingMove(bag_speed, bag_amplitude, 0.06f), Mathf.SmoothStep(0, 1, t));
            // Over 1.5 seconds the bag eases upward with SmoothStep toward a target that already
            // includes the wave offset, so it meets the loop below without a jump; rotation blends
            // linearly toward the sway.
            bag.localRotation = Quaternion.Lerp(q0, GetWavingRotation(), t);

            t += Time.deltaTime / 1.5f;
            yield return null;
        }

        // After the rise the bag floats and sways every frame until DialogueCallback stops this
        // coroutine.
        while (true)
        {
            //apply movement
            bag.localPosition = p1 + GetWavingMove(bag_speed, bag_amplitude, 0.06f);
            bag.localRotation = GetWavingRotation();
            yield return null;
        }
    }

    private Vector3 GetWavingMove(float speed, float xAmp, float yAmp, float yPhase = 0)
    {
        // x swings by xAmp and y by yAmp at the same rate, so with yPhase 0 sin and cos trace an
        // ellipse; bag_amplitude 0.2 and yAmp 0.06 give a path 0.4 wide and 0.12 tall.
        float mov_x = Mathf.Sin(Time.time * speed) * xAmp;
        float mov_y = Mathf.Cos((Time.time * speed) + yPhase) * yAmp;
        return new Vector3(mov_x, mov_y, 0);
    }

    private Quaternion GetWavingRotation()
    {
        // Sways ±7 degrees about z with a period of 2π/2.8, about 2.24 seconds; the +3 only shifts
        // the phase.
        float rot_z = Mathf.Sin((Time.time + 3) * 2.8f) * 7;
        return Quaternion.Euler(0, 0, rot_z);
    }
}
