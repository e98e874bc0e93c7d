/*
 * Holds a gamepad version and a keyboard version of one tutorial. Start hides both, ShowTutorial
 * opens the one that matches the current input type, and CloseTutorial triggers the exit animation
 * on whichever is active.
 */
using UnityEngine;

public class TutorPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject gamepadPanel;
    [SerializeField]
    private GameObject keyboardPanel;

    // Start is called before the first frame update
    void Start()
    {
        // If ShowTutorial runs before this Start, the panel it opened is hidden again here.
        gamepadPanel.SetActive(false);
        keyboardPanel.SetActive(false);
    }

    public void ShowTutorial()
    {
        // Any input type other than gamepad shows the keyboard panel.
        if (InputDetector.ControllerInput == InputDetector.InputType.gamepad)
        {
            gamepadPanel.SetActive(true);
        }
        else
        {
            keyboardPanel.SetActive(true);
        }
    }

    public void CloseTutorial()
    {
        // Both panels are checked, so if both are active both animate out. Neither panel is
        // deactivated here.
        if (gamepadPanel.activeInHierarchy)
        {
            gamepadPanel.GetComponent<Animator>().SetTrigger("exit");
        }

        if (keyboardPanel.activeInHierarchy)
        {
            keyboardPanel.GetComponent<Animator>().SetTrigger("exit");
        }
    }
}
