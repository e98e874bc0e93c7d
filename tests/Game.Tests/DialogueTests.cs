/*
 * A trigger-box NPC starts a dialogue from its root, and the test drives it with Jump and the
 * stick: lines are typed out a few letters at a time, the player is frozen meanwhile, picking a
 * choice fires its listener, and the last line closes the box and calls the end event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class DialogueTests : GameTest
{
    [Fact]
    public void J36_TriggeredDialogueTypesLinesOffersChoicesAndFreezesThePlayer()
    {
        LoadLevel();
        List<string> heard = new List<string>();
        Dialogue answer = Line();
        answer.onFinishFeedback = "read";
        // The root holds the typed line, an empty dialogue and the answer line; the page01 key
        // picks both the text and the speaker.
        DialogueRoot root = Talk("page01", "text", ScriptableObject.CreateInstance<Dialogue>(), answer);
        Engine.Build(() =>
        {
            GameObject npc = TriggerBox("Npc", Vector3.zero, new Vector3(2f, 2f, 2f), center: Vector3.up);
            // The listener maps the trigger name choice_1 to an event that records it in heard,
            // just as the end event records "end".
            Add<DialogueTrigger>(npc, "dialogueRoot", root, "onEndDialogueEvent", On(() => heard.Add("end")), "listeners",
                new List<DialogueSequenceListener> { new DialogueSequenceListener { trigger = "choice_1", onTriggerEvent = On(() => heard.Add("choice_1")) } });
        });
        Transform box = Ui.Find("DialogueBox");
        Text line = box.Find("Text").GetComponent<Text>();
        Engine.Step(2);
        // Standing in the zone, the jump prompt reads the talk label in upper case.
        Assert.Equal(Lang.GetString("talk").ToUpper(), Ui.Find("JumpPrompt").Find("Label").GetComponent<Text>().text);

        Press("Jump");
        Engine.Step(9);
        string sentence = Lang.GetString("page01_text").ToUpper();
        // Nine steps after Jump only the first ten characters are typed.
        Assert.Equal(sentence.Substring(0, 10), line.text);
        Assert.Equal(SpeakerOf("page01"), Speaker());
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        // Ninety steps of right stick leave the player at x = 0 because the cutscene state freezes
        // it, and give the line time to finish typing.
        HoldStick(1f, 90);
        Assert.Equal(0f, Player.transform.position.x, 3);
        Assert.Equal(sentence, line.text);

        GameObject choices = box.Find("Choices").gameObject;
        Assert.True(choices.activeSelf);
        EventSystem.current.SetSelectedGameObject(choices.transform.Find("Choice1").gameObject);
        Press("Jump");
        Assert.Equal(new[] { "choice_1" }, heard);
        Engine.Step(40);
        Assert.Equal(Lang.GetString("page01_name").ToUpper(), line.text);
        Assert.False(choices.activeSelf);

        Press("Jump");
        Assert.Equal(new[] { "choice_1", "end" }, heard);
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Empty(Engine.Errors);
    }
}
