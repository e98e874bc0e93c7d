/*
 * Shows each tutorial at most once per saved game, using one bit per tutorial in
 * LocalGameData.tutors. A Show method returns if a tutorial is already open or its bit is set.
 * Otherwise TutorialMode freezes the player through StaticPlayer and starts WaitForInput, which
 * closes the tutorial on a Jump press after readTime. CloseTutorial sets the bit, closes the
 * panel, saves the game data and releases the player.
 */
using System.Collections;
using UnityEngine;

public class TutorialsManager : MonoBehaviour
{
    [SerializeField]
    private float readTime = 0.5f;

    [SerializeField]
    private TutorPanel tutor_basics;
    [SerializeField]
    private TutorPanel tutor_grabThrow;
    [SerializeField]
    private TutorPanel tutor_magicCaldron;
    [SerializeField]
    private TutorPanel tutor_truffle;
    [SerializeField]
    private TutorPanel tutor_pru;

    /// <summary>
    /// This is the earliest Time.time at which Jump can close the tutorial: opened at 10.0 with
    /// readTime 0.5, the press counts only after 10.5.
    /// </summary>
    float openedTime;
    Tutorials openedTutorial;
    Coroutine co;
    bool isActive;

    /// <summary>
    /// StartCoroutine runs WaitForInput up to its first yield right away. At that moment Time.time
    /// is not greater than openedTime, so the callers can set openedTutorial after this call
    /// without the tutorial closing early.
    /// </summary>
    void TutorialMode()
    {
        isActive = true;
        Singleton<GameMaster>.main.StaticPlayer = true;
        openedTime = Time.time + readTime;
        co = StartCoroutine(WaitForInput());
    }

    public void ShowTutorialBasics()
    {
        if (isActive)
            return;

        // Each Tutorials value is used as a bit mask on tutors, so a nonzero AND means this
        // tutorial was already seen.
        if ((Singleton<GameMaster>.main.LocalGameData.tutors & (uint)Tutorials.basics) > 0)
            return;
        TutorialMode();

        openedTutorial = Tutorials.basics;

        tutor_basics.ShowTutorial();
    }

    public void ShowTutorialGrabThrow()
    {
        if (isActive)
            return;

        if ((Singleton<GameMaster>.main.LocalGameData.tutors & (uint)Tutorials.grabAndThrow) > 0)
            return;
        TutorialMode();

        openedTutorial = Tutorials.grabAndThrow;

        tutor_grabThrow.ShowTutorial();
    }

    public void ShowTutorialMagicCaldron()
    {
        if (isActive)
            return;

        if ((Singleton<GameMaster>.main.LocalGameData.tutors & (uint)Tutorials.magicCaldron) != 0)
            return;
        TutorialMode();

        openedTutorial = Tutorials.magicCaldron;

        tutor_magicCaldron.ShowTutorial();
    }

    public void ShowTutorialTruffle()
    {
        if (isActive)
            return;

        if ((Singleton<GameMaster>.main.LocalGameData.tutors & (uint)Tutorials.truffles) != 0)
            return;
        TutorialMode();

        openedTutorial = Tutorials.truffles;

        tutor_truffle.ShowTutorial();
    }

    public void ShowTutorialPruControl()
    {
        if (isActive)
            return;

        if ((Singleton<GameMaster>.main.LocalGameData.tutors & (uint)Tutorials.pruControl) != 0)
            return;
        TutorialMode();

        openedTutorial = Tutorials.pruControl;

        tutor_pru.ShowTutorial();
    }

    public void CloseTutorial()
    {
        // When CloseTutorial is called from WaitForInput itself, stopping the coroutine ends the
        // polling loop.
        if (co != null)
            StopCoroutine(co);

        switch (openedTutorial)
        {
            case Tutorials.basics:
                Singleton<GameMaster>.main.LocalGameData.tutors |= (uint)Tutorials.basics;
                tutor_basics.CloseTutorial();
                break;
            // No Show method opens swim, and closing with it selected sets no bit and closes no
            // panel.
            case Tutorials.swim:
                break;
            case Tutorials.grabAndThrow:
                Singleton<GameMaster>.main.LocalGameData.tutors |= (uint)Tutorials.grabAndThrow;
                tutor_grabThrow.CloseTutorial();
                break;
            case Tutorials.magicCaldron:
                Singleton<GameMaster>.main.LocalGameData.tutors |= (uint)Tutorials.magicCaldron;
                tutor_magicCaldron.CloseTutorial();
                break;
            case Tutorials.truffles:
                Singleton<GameMaster>.main.LocalGameData.tutors |= (uint)Tutorials.truffles;
                tutor_truffle.CloseTutorial();
                break;
            case Tutorials.pruControl:
                Singleton<GameMaster>.main.LocalGameData.tutors |= (uint)Tutorials.pruControl;
                tutor_pru.CloseTutorial();
                break;
        }

        // The data is saved after the bit is set, so a closed tutorial stays marked across
        // sessions.
        Singleton<GameMaster>.main.SaveGameData();

        Singleton<GameMaster>.main.StaticPlayer = false;
        isActive = false;
    }

    IEnumerator WaitForInput()
    {
        while (true)
        {
            // Polls once per frame until CloseTutorial stops the coroutine.
            if (Time.time > openedTime && Input.GetButtonDown("Jump"))
            {
                CloseTutorial();
            }
            yield return null;
        }
    }
}
