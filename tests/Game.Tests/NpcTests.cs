using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Collect;
using static Scenes;

public class NpcTests : GameTest
{
    [Fact]
    public void J26_DiaryReaderOpensOnJumpTurnsThroughFoundPagesAndCloses()
    {
        // Pages 1 and 6 found: the first and third pages of the reader.
        SaveLoad.Save(new GameData { drPag = 1u | 32u }, "data");
        Level(() =>
        {
            GameObject panel = Go("ReaderPanel", null), pages = Go("Pages", null);
            Add<Animator>(panel);
            for (int i = 0; i < 3; i++)
            {
                GameObject page = Go("Page" + i, pages.transform);
                Add<PagesReaderPage>(page, "activeObj", Go("Active", page.transform), "foundObj", Go("Found", page.transform));
            }
            Interactable<PagesReaderMaster>("Reader", new Vector3(-2f, 0.5f, 0f), "pagesContainer", pages.transform, "pageTitle", New<Text>("Title", panel.transform),
                "pageContent", New<Text>("Content", panel.transform), "uiPanel", panel);
        });
        Engine.Step();
        GameObject readerPanel = Named("ReaderPanel");
        Assert.False(readerPanel.activeSelf);
        Assert.False(Named("Page1").transform.Find("Found").gameObject.activeSelf);

        WalkTo(-2f);
        Press("Jump");
        Assert.True(readerPanel.activeSelf);
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        Assert.Equal(Lang.GetString("page01_name"), Named("Title").GetComponent<Text>().text);

        // Right skips the page not found, and holding it turns one page only; left turns back.
        Input.SetAxis("Horizontal", 1f);
        Seconds(0.5f);
        Input.SetAxis("Horizontal", 0f);
        Engine.Step();
        Assert.Equal(Lang.GetString("page06_name"), Named("Title").GetComponent<Text>().text);
        Assert.True(Named("Page2").transform.Find("Active").gameObject.activeSelf);
        Assert.False(Named("Page0").transform.Find("Active").gameObject.activeSelf);
        Input.SetAxis("Horizontal", -1f);
        Engine.Step();
        Input.SetAxis("Horizontal", 0f);
        Engine.Step();
        Assert.Equal(Lang.GetString("page01_name"), Named("Title").GetComponent<Text>().text);

        Seconds(0.5f);
        Press("Jump");
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Contains("exit", readerPanel.GetComponent<Animator>().firedTriggers);
        Assert.Empty(Engine.Errors);
    }
}
