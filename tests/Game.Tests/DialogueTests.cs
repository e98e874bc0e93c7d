using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static PresentHelpers;
using static Scenes;

public class DialogueTests : GameTest
{
    [Fact]
    public void J36_TriggeredDialogueTypesLinesOffersChoicesAndFreezesThePlayer()
    {
        LoadLevel();
        List<string> heard = new List<string>();
        Dialogue answer = ScriptableObject.CreateInstance<Dialogue>();
        answer.sentence = "name";
        answer.onFinishFeedback = "read";
        DialogueRoot root = ScriptableObject.CreateInstance<DialogueRoot>();
        root.prefix = "page01";
        root.sentence = "text";
        root.nodes = new List<Dialogue> { ScriptableObject.CreateInstance<Dialogue>(), answer };
        Engine.Build(() =>
        {
            GameObject npc = Go("Npc", null);
            npc.layer = LevelScene.TriggerLayer;
            Add<BoxCollider>(npc, "center", Vector3.up, "size", new Vector3(2f, 2f, 2f)).isTrigger = true;
            UnityEvent chose = new UnityEvent(), ended = new UnityEvent();
            chose.AddListener(() => heard.Add("choice_1"));
            ended.AddListener(() => heard.Add("end"));
            Add<DialogueTrigger>(npc, "dialogueRoot", root, "onEndDialogueEvent", ended,
                "listeners", new List<DialogueSequenceListener> { new DialogueSequenceListener { trigger = "choice_1", onTriggerEvent = chose } });
        });
        Transform box = Ui.Find("DialogueBox");
        Text line = box.Find("Text").GetComponent<Text>();
        Engine.Step(2);
        Assert.Equal(Lang.GetString("talk").ToUpper(), Ui.Find("JumpPrompt").Find("Label").GetComponent<Text>().text);

        Press("Jump");
        Engine.Step(9);
        string sentence = Lang.GetString("page01_text").ToUpper();
        Assert.Equal(sentence.Substring(0, 10), line.text);
        Assert.Equal(Lang.GetString("page01_name").ToUpper(), box.Find("Name").GetComponent<Text>().text);
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        Input.SetAxis("Horizontal", 1f);
        Engine.Step(90);
        Input.ReleaseAll();
        Assert.Equal(0f, GameObject.FindWithTag("Player").transform.position.x, 3);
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
