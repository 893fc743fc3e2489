/*
 * Checks start-up and the small loaders behind it: the splash timeline up to the title screen, URL
 * requests handed to listeners, CSV splitting, localised text lookup and the player's text box
 * timing. The base constructor gets 0f, and each test moves the clock itself with Frame and Run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    public StartTests() : base(0f)
    {
    }

    [Fact]
    public void SplashShowsLoadingWaitsForTheDataFadesAndOpensTheTitle()
    {
        // Timeline: after one frame it shows LOADING, and by 1 s it shows COMPLETE. By 1.6 s the
        // black overlay reaches alpha 1 with no title yet. By 3 s the splash is destroyed, which
        // Unity's overloaded == reports as null, and the title exists.
        Engine.Frame();
        Assert.Equal("LOADING", DataManager.Instance.ShowProgress.text);
        SplashManager splash = Find<SplashManager>();
        Engine.Run(1f);
        Assert.Equal("COMPLETE", DataManager.Instance.ShowProgress.text);
        Assert.Equal(0f, splash._bgblack.color.a);
        Engine.Run(0.6f);
        Assert.Equal(1f, splash._bgblack.color.a);
        Assert.Null(Find<TitleManager>());
        Engine.Run(1.4f);
        Assert.True(splash == null);
        Assert.NotNull(Find<TitleManager>());
        Assert.Equal(4, DataManager.Instance._weaponData.Count);
        Assert.True(PopupManager.Instance && SoundManager.Instance && PassiveManager.Instance && AdColonyManager.instance);
    }

    [Fact]
    public void RequestUrlHandsTheFinishedRequestToItsListeners()
    {
        List<string> got = new List<string>();
        WWWManager.Instance._OnHttpRequest += www => got.Add(www.error ?? www.text);
        // Both requests start in the same frame and report nothing until a frame passes, then
        // arrive in start order. The missing file delivers its error text, which names the file,
        // instead of a body.
        WWWManager.Instance.StartCoroutine(WWWManager.Instance.RequestURL("file://" + Application.streamingAssetsPath + "/LocalText.csv"));
        WWWManager.Instance.StartCoroutine(WWWManager.Instance.RequestURL("file:///no/such/GameData.json"));
        Assert.Empty(got);
        Engine.Frame();
        Assert.StartsWith("KEY,EN", got[0]);
        Assert.Contains("GameData.json", got[1]);
    }

    [Fact]
    public void CsvSplitsQuotedCommasDoubledQuotesEmptyFieldsAndBlankLinesAndLogsTheGrid()
    {
        // The grid is indexed [column, row]. Row 0 holds a quoted comma and doubled quotes, row 1
        // starts with an empty field, and row 2 is blank. An empty field comes back as "" while
        // cells past a row's end stay null.
        string[,] grid = CSVReader.SplitCsvGrid("a,\"b, c\",\"say \"\"hi\"\"\"\n,x\n\nlast");
        Assert.Equal(new[] { "a", "b, c", "say \"hi\"" }, new[] { grid[0, 0], grid[1, 0], grid[2, 0] });
        Assert.Equal(new[] { "", "x", null }, new[] { grid[0, 1], grid[1, 1], grid[2, 1] });
        Assert.Null(grid[0, 2]);
        Assert.Equal("last", grid[0, 3]);
        Assert.Equal(new[] { "a", "", "b" }, CSVReader.SplitCsvLine("a,,b"));

        CSVReader.DebugOutputGrid(grid);
        // Each row is printed with cells joined by | and a trailing newline, and null cells print
        // as empty.
        Assert.Contains("a|b, c|say \"hi\"|\n|x||\n|||\nlast|||\n", Said);
    }

    [Fact]
    public void LocalTextIsFoundByKeyAndLanguage()
    {
        Engine.Run(1f);
        // The 1 s run lets the text data load first. An unknown key, or a language with no entry,
        // returns the key itself.
        Assert.Equal("Loading the video, one moment", LocalTextData.GetLocalText("TEXT_WAIT_AD_2", "EN"));
        Assert.Equal("Bring it on, \"boss\"!", LocalTextData.GetLocalText("TEXT_TALK_4_4", "EN"));
        Assert.Equal("TEXT_TALK_4_4", LocalTextData.GetLocalText("TEXT_TALK_4_4", "KO"));
        Assert.Equal("TEXT_NONE", LocalTextData.GetLocalText("TEXT_NONE", "EN"));
    }

    [Fact]
    public void PlayerTalkShowsALocalisedLineForThreeSecondsAndTheIdleLineEightSecondsOn()
    {
        // The 3 s run clears the splash before the game starts.
        Engine.Run(3f);
        StartGame();
        TextBoxManager box = UI._textBoxMgr;
        UI.LoadTextBox(2);
        // The line is one of several; it fades in from alpha 0 to 1 within 0.1 s, hides after 3 s,
        // and an idle line shows about 8 s after the talk began.
        Assert.Contains(box._text.text, new[] { "Got you!", "Too slow, devil!" });
        Assert.Equal(0f, box._text.color.a);
        Engine.Run(0.1f);
        Assert.Equal(1f, box._text.color.a);
        Engine.Run(3f);
        Assert.False(box._textBox.activeSelf);
        Engine.Run(5.1f);
        Assert.True(box._textBox.activeSelf);
        Assert.Contains(box._text.text, new[] { "So quiet...", "Is that all of them?", "I could use a nap." });
    }
}
