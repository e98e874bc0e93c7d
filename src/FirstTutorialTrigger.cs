/*
 * Shows the basics tutorial delay seconds after Start; Invoke finds CallTutorial by its name
 * string.
 */
using UnityEngine;

public class FirstTutorialTrigger : MonoBehaviour
{
    [SerializeField]
    private TutorialsManager tutorialManager;
    [SerializeField]
    private float delay = 0.5f;

    void Start() {
        Invoke("CallTutorial", delay);
    }

    void CallTutorial()
    {
        tutorialManager.ShowTutorialBasics();
    }
}
