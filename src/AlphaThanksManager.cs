/*
 * Shows a thanks panel after a timed intro and loads sceneName when Jump is pressed. The Start
 * coroutine hides the panel, turns the TV on one frame later, shows the panel after panelDelay
 * seconds and sets initialized half a second after that.
 */
using System.Collections;
using UnityEngine;

public class AlphaThanksManager : MonoBehaviour
{
    [SerializeField]
    float panelDelay = 1.5f;
    [SerializeField]
    string sceneName;
    [SerializeField]
    GameObject loadingPanel;
    [SerializeField]
    GameObject thanksPanel;
    [SerializeField]
    N64Interact n64Interact;
    
    bool initialized = false;

    IEnumerator Start()
    {
        thanksPanel.SetActive(false);
        yield return null;
        n64Interact.SetTV(true);
        yield return new WaitForSeconds(panelDelay);
        thanksPanel.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Jump"))
        {
            CallScene();
        }   
    }
    public void CallScene()
    {
        n64Interact.SetTV(false);
        // A press before initialized is set still turns the TV off but never loads the scene.
        if (initialized)
        {
            loadingPanel.SetActive(true);
            Utils.CallScene(sceneName);
        }
    }
}
