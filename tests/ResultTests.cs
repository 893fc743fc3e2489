/*
 * Tests for the result screen and what it leads to: the score count-up, the road and best-score
 * signs, stage skips, review prompts, ad rewards and cooldowns, restarts, the back key and
 * sharing. The constructor opens the game scene and keeps its result manager. ShowResult reloads
 * the game scene whenever a result is already up, so each call works on a fresh result. Popups are
 * looked up by name through PopupManager, and printed output is read from Said.
 */
using System;
using System.Linq;
using MacaronSDK;
using UnityEngine;
using Xunit;

public class ResultTests : GameTest
{
    /// <summary>
    /// The result manager of the current scene. It is fetched again whenever the scene is reloaded.
    /// </summary>
    GameResultManager result;

    public ResultTests()
    {
        StartGame();
        result = UI._resultMgr;
    }

    // A result in a new game scene, as after a restart.
    void ShowResult(int score, float seconds = 3f)
    {
        if (result.gameObject.activeSelf)
        {
            // A result that is already shown means a round has ended, so scene 2 is reloaded and
            // given one frame to build before the result manager is fetched again.
            Application.LoadLevel(2);
            Engine.Frame();
            result = UI._resultMgr;
        }
        // The second argument is the coins earned; the tests expect 12 in the coin text.
        UI.ShowResult(score, 12);
        Engine.Run(seconds);
    }

    [Fact]
    public void RewardedAdByZoneNameHidesThePreloaderOnStartOrFailsAfterThreeChecks()
    {
        bool done = false, failed = false;
        AdColonyManager.Show("video", ad => done = true, () => failed = true);
        // For the known zone the preloader message is printed, the success callback has already
        // run when Show returns, and the preloader is hidden again.
        Assert.Contains("Preloader: Please wait Loading the video, one moment", Said);
        Assert.True(done);
        Assert.False(Preloader.showing);

        done = false;
        AdColonyManager.Show("unknown", ad => done = true, () => failed = true);
        // For an unknown zone the failure callback has not run after 1.5 seconds but has after
        // 2.5.
        Engine.Run(1.5f);
        Assert.False(failed);
        Engine.Run(1f);
        Assert.True(failed);
        Assert.False(done);
        Assert.False(Preloader.showing);

        // Calling without callbacks leaves done false.
        AdColonyManager.Show("video");
        Assert.False(done);
    }

    [Fact]
    public void ResultCountsUpMovesTheMarkerKicksTheBestSignAndSavesANewBest()
    {
        DataManager.Instance._highScore = 20;
        ShowResult(57, 0.2f);
        Assert.Equal(new[] { "20", "12" }, new[] { result._bestText.text, result._coinText.text });
        // The best sign sits at (20 - 1) × 8.6 = 163.4, so one point of score is 8.6 units of
        // road.
        Assert.Equal(19 * 8.6f, result._bestSign.transform.localPosition.x, 3);
        Engine.Run(0.3f);
        Assert.InRange(int.Parse(result._playerScoreText.text), 1, 20);
        // Half a second in, the count is still between 1 and 20 and the best sign has not been
        // kicked yet.
        Assert.Empty(result._bestSignKick.told);
        Engine.Run(1.2f);
        Assert.Equal(new[] { "57", "57" }, new[] { result._playerScoreText.text, result._scoreText._killCountText.text });
        // At the end the player marker is at (57 - 1) × 8.6 = 481.6, the sign has been kicked
        // once, and 57 has been saved as the new best.
        Assert.Equal(56 * 8.6f, result._playerObj.localPosition.x, 3);
        Assert.Single(result._bestSignKick.told);
        Assert.Equal(57, DataManager.Instance._highScore);
        Assert.Equal("DeadCRPT", result._playerAnim.told.Last());
        Assert.True(result._bestMarkAnim.activeSelf);

        // The end event of the best animation swaps it for the still best mark.
        result.EventBestScoreAnimEnd();
        Assert.False(result._bestMarkAnim.activeSelf);
        Assert.True(result._bestMarkImg.activeSelf);
    }

    [Fact]
    public void AScoreOverEightyScrollsTheRoadAndBringsInTheBestSign()
    {
        DataManager.Instance._highScore = 150;
        ShowResult(120, 0.2f);
        // While the score is still climbing, the next-best sign shows the old best in place of the
        // best sign.
        Assert.True(result._nextBestSign.activeSelf);
        Assert.False(result._bestSign.activeSelf);
        Assert.Equal("150", result._nextBestText.text);
        Engine.Run(4f);
        Assert.Equal("120", result._playerScoreText.text);
        Assert.All(result._miniRoad, road => Assert.True(road.activeSelf));
        // Past 80 the player marker stays at 0 and the road moves instead: -340 - 39 × 8.6 =
        // -675.4. The best sign comes in at 29 × 8.6 = 249.4. The best stays at 150 because 120 is
        // lower.
        Assert.Equal(0f, result._playerObj.localPosition.x);
        Assert.Equal(-340f - 39 * 8.6f, result._miniRoadMoveFirst.localPosition.x, 3);
        Assert.True(result._bestSign.activeSelf);
        Assert.Equal(29 * 8.6f, result._bestSign.transform.localPosition.x, 3);
        Assert.Equal(150, DataManager.Instance._highScore);

        // Past the wrap point the road goes on from where it jumped back.
        ShowResult(250, 5f);
        // 250 would put the road at -340 - 169 × 8.6 = -1793.4. The expected value is 682 higher,
        // two jumps back of 341 each, which gives -1111.4.
        Assert.Equal(-340f - 169 * 8.6f + 2 * 341, result._miniRoadMoveFirst.localPosition.x, 3);
    }

    [Fact]
    public void StageSkipsAreEarnedByTheScoreAndPopUpOnlyWhenMoreThanBefore()
    {
        PlayerPrefs.SetInt("CanSkipCount", 2);
        ShowResult(100, 4f);
        // A score of 100 raises the stored skips from 2 to 3 and opens the popup. A later score of
        // 57 opens no popup.
        Assert.Equal(3, PlayerPrefs.GetInt("CanSkipCount"));
        Assert.True(Popup("CanSkip_0").activeSelf);
        PopupManager.Instance.OnButton(0);
        Assert.False(Popup("CanSkip_0").activeSelf);

        ShowResult(57);
        Assert.False(Popup("CanSkip_0").activeSelf);
    }

    [Fact]
    public void ReviewIsAskedFromTheFifthPlayAndItsAnswersAreKept()
    {
        DataManager.Instance._highScore = 100;
        PlayerPrefs.SetInt("PlayCountForReview", 3);
        // With the stored count at 3, the first result shows no review popup and the second one
        // does.
        ShowResult(10);
        Assert.False(Popup("Review_0").activeSelf);
        ShowResult(10);
        Assert.True(Popup("Review_0").activeSelf);

        PopupManager.Instance.OnButton(2);
        Assert.False(Popup("Review_0").activeSelf);
        // After button 2, CheckReview does not reopen the popup until the reminder date is 25
        // hours in the past.
        result.CheckReview();
        Assert.False(Popup("Review_0").activeSelf);
        PlayerPrefs.SetString("reviewRemindDate", DateTime.Now.AddHours(-25).ToString());
        result.CheckReview();
        Assert.True(Popup("Review_0").activeSelf);

        PopupManager.Instance.OnButton(1);
        // Button 1 clears the reminder date to an empty string. The next CheckReview shows the
        // popup, and button 0 then opens the review URL. After that, CheckReview stays silent.
        Assert.Equal("", PlayerPrefs.GetString("reviewRemindDate"));
        result.CheckReview();
        PopupManager.Instance.OnButton(0);
        Assert.Contains("OpenURL http://goo.gl/XXwJBE", Said);
        result.CheckReview();
        Assert.False(Popup("Review_0").activeSelf);
    }

    [Fact]
    public void AnAdRewardGivesCoinsAndTheCooldownBringsTheButtonBack()
    {
        ShowResult(10);
        Assert.True(result._adsButton.activeSelf);
        Assert.Equal("150", result._adsMonsterScript._rewardText.text);
        // An ad reward adds 150 coins to the 0 that the game started with, and the amount is shown
        // in the toast.
        result.OnShowAds();
        Assert.Equal(150, DataManager.Instance._coin);
        Assert.Equal("You got 150 gold!", PopupManager.Instance._tostText.text);
        Assert.True(PopupManager.Instance._tostPopUp.activeSelf);

        ShowResult(10, 2.5f);
        Assert.False(result._adsButton.activeSelf);
        Assert.True(result._coolTime.gameObject.activeSelf);
        // On the next result, 2.5 seconds in, the button is replaced by a cooldown reading 00:58.
        // Turning the result off and on and waiting 58 seconds brings the button back and starts
        // the monster animation.
        Assert.Equal("00:58", result._coolTime._timeText.text);
        result.gameObject.SetActive(false);
        result.gameObject.SetActive(true);
        Engine.Run(58f);
        Assert.True(result._adsButton.activeSelf);
        Assert.False(result._coolTime.gameObject.activeSelf);
        Assert.Equal("Start", result._adsMonster.told.Last());

        // With this configuration the ad fails: about two seconds later the error popup shows, and
        // the coins stay at 150.
        AdColony.Configure("1.0", "app_local");
        result.OnShowAds();
        Engine.Run(2.1f);
        Assert.True(Popup("Error_0").activeSelf);
        Assert.Equal(150, DataManager.Instance._coin);
    }

    [Fact]
    public void RestartWithTheBuffPlaysTheAdAndOpensTheGameBuffed()
    {
        ShowResult(10);
        DataManager.Instance._gameSettings._adRatebuff = 100;
        result.OnReStart();
        Assert.True(Popup("Buff_0").activeSelf);
        PopupManager.Instance.OnButton(0);
        // Button 0 of the buff offer plays the ad, sets the buff flag and reloads the game scene
        // within a frame. Afterwards the old result compares equal to null and a new GameManager
        // exists.
        Engine.Frame();
        Assert.True(result == null);
        Assert.True(PassiveManager.Instance.AdsBuffFlag);
        Assert.False(Popup("Buff_0").activeSelf);
        Assert.NotNull(Find<GameManager>());
    }

    [Fact]
    public void RestartWithoutTheBuffOrByTheBackKeyInTheOfferOpensTheGame()
    {
        ShowResult(10);
        // With a buff rate of 0, OnReStart reloads the game at once.
        DataManager.Instance._gameSettings._adRatebuff = 0;
        result.OnReStart();
        Engine.Frame();
        Assert.True(result == null);

        // Taken from the new scene, because ShowResult reads result.gameObject.
        result = UI._resultMgr;
        ShowResult(10);
        DataManager.Instance._gameSettings._adRatebuff = 100;
        result.OnReStart();
        // The back key on the buff offer also restarts, but without the buff and with the popup
        // closed.
        Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(result == null);
        Assert.False(Popup("Buff_0").activeSelf);
        Assert.False(PassiveManager.Instance.AdsBuffFlag);
    }

    [Fact]
    public void TheBackKeyOnTheResultOpensTheTitle()
    {
        ShowResult(10);
        // The back key on the result loads the title scene, where no UIManager is left.
        Press(KeyCode.Escape);
        Engine.Frame();
        Assert.NotNull(Find<TitleManager>());
        Assert.Null(Find<UIManager>());
    }

    [Fact]
    public void EveryplayUploadsWhileRecordingElseOpensAndSharingCarriesTheScore()
    {
        GameManager.Instance.GameScore = 57;
        ShowResult(57);
        // While nothing is being recorded, the button opens Everyplay and shows its off state.
        result.OnEveryplay();
        Assert.Contains("Everyplay open", Said);
        Assert.Equal("ButtonOff", result._everyAni.told.Last());

        EveryplayManager.Instance.recording = true;
        // One frame after recording starts, the button shows its on state. Uploads and shares then
        // carry the game score of 57.
        Engine.Frame();
        Assert.Equal("ButtonOn", result._everyAni.told.Last());
        result.OnEveryplay();
        Assert.Contains("Everyplay upload Score 57", Said);
        result.OnShared();
        Assert.Contains("I scored 57, can you beat it?", Said);
    }
}
