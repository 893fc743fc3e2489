using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    /// <summary>
    /// Turns objects into their activeSelf flags, in order, so that a row of visibility can be
    /// compared with a bool[] literal.
    /// </summary>
    static bool[] Shown(GameObject[] objects)
    {
        return objects.Select(o => o.activeSelf).ToArray();
    }

    /// <summary>
    /// Shows the credits directly rather than through a menu. The scroll has to be running before
    /// the drag, so that the position held at the end can be told apart from the idle scroll.
    /// </summary>
    [Fact]
    public void CreditsScrollOnTheirOwnHoldAtTheEndOfADragAndATapCloses()
    {
        CreditManager credit = Find<CreditManager>();
        credit.gameObject.SetActive(true);
        Assert.Equal(-1485f, credit.contents.anchoredPosition.y);
        Engine.Frame();
        // One frame moves the list up by 1.2, from -1485 to -1483.8. The comparison is to three
        // decimals because float steps do not add up exactly.
        Assert.Equal(-1483.8f, credit.contents.anchoredPosition.y, 3);
        Input.mousePosition = new Vector3(0, 0, 0);
        credit.MouseDown();
        Input.mousePosition = new Vector3(0, 5000, 0);
        credit.MouseDrag();
        // The pointer moved 5000 units, but after a second the list sits at 1225.
        Engine.Run(1f);
        Assert.Equal(1225f, credit.contents.anchoredPosition.y);
        // A tap while the pointer is still down does not close the credits; the same tap after
        // MouseUp does.
        credit.MouseTouch();
        Assert.True(credit.gameObject.activeSelf);
        credit.MouseUp();
        credit.MouseTouch();
        Assert.False(credit.gameObject.activeSelf);
    }

    [Fact]
    public void TheTitleAnimationEndStartsTheGameAndOnlyTheFirstGameStartsTheTutorial()
    {
        StartGame(tutorialDone: false);
        Assert.Equal(E.GAMESTATE.READY, GameManager.Instance._gameState);
        Assert.True(UI._tutorialBG.activeSelf && UI._tutorialArrow[0].activeSelf);
        // The attack button is the first thing the tutorial points at, and it is expected on the
        // TopUI sorting layer.
        Assert.Equal("TopUI", UI._tutorialAttackBtn.GetComponent<Canvas>().sortingLayerName);

        PlayerPrefs.SetInt("Tutorial", 1);
        // With the pref now 1, reloading scene 2 directly and letting one frame run goes straight
        // to PLAY and skips the tutorial.
        Application.LoadLevel(2);
        Engine.Frame();
        Assert.Equal(E.GAMESTATE.PLAY, GameManager.Instance._gameState);
        Assert.False(UI._tutorialBG.activeSelf);
    }

    [Fact]
    public void TheTutorialRunsStepByStepToTheSavedPrefAndPlay()
    {
        StartGame(tutorialDone: false);
        // Step 1 is asked for while the sequence is still at 0, and the sequence stays at 0.
        UI.SetTutorialOff(1);
        Assert.Equal(0, UI._tutorialSeq);
        UI.SetTutorialOff(0);
        UI.TutorialSkillEventOn();
        UI.RefreshTutorialSkillBulletCount(2);
        // The skill step shows the hits so far out of five; here 2 of them.
        Assert.Equal("HIT : 2/5", UI._tutorialSkillBulletCount.text);
        UI.SetTutorialOff(1);
        Assert.Equal("PreAttack", GameManager.Instance._tutorialEnemy.told.Last());
        // The shield arrow waits about two seconds after the enemy's PreAttack, so 2.1 seconds is
        // enough for it to show.
        Engine.Run(2.1f);
        Assert.True(UI._tutorialArrow[1].activeSelf);
        Assert.Equal("TopUI", UI._tutorialSheildBtn.GetComponent<Canvas>().sortingLayerName);

        UI.SetTutorialOff(2);
        Assert.Equal("Attack", GameManager.Instance._tutorialEnemy.told.Last());
        // The UI and the game manager keep separate step counters; after step 2 they read 3 and 1.
        Assert.Equal(new[] { 3, 1 }, new[] { UI._tutorialSeq, GameManager.Instance._tutorialSeq });
        Assert.Equal("Just guard! 0/2", UI._tutorialText[0].text);
        UI.TutorialCounterTiming(true);
        Engine.Run(1f);
        Assert.True(UI._tutorialShiledTimingJust.gameObject.activeSelf);
        UI.AddTutorialCounterCount();
        UI.AddTutorialCounterCount();
        Assert.Equal("Just guard! 2/2", UI._tutorialText[1].text);
        // Two just guards finish the drill. About a second later the game is frozen at timeScale 0
        // for the super-counter explanation behind arrow 7.
        Engine.Run(1.1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(UI._tutorialArrow[7].activeSelf);

        UI.EventTutorialSuperCounterExplain();
        // Only the last explanation saves the Tutorial pref, which is what lets the next load skip
        // the tutorial.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Equal(E.GAMESTATE.PLAY, GameManager.Instance._gameState);
        Assert.Equal("Tutorial complete!", UI._tutorialEndText.text);
        Engine.Run(1.6f);
        Assert.False(UI._tutorialArrow[6].activeSelf);
    }

    [Fact]
    public void TheHudShowsCoinsAndTheGunStatsAndAchievementBadges()
    {
        StartGame();
        // Setting the coin field is enough to refresh the text and play ScoreUp, with no separate
        // refresh call.
        GameManager.Instance._currentCoin = 42;
        Assert.Equal("42", UI._displayCoin.text);
        Assert.Equal("ScoreUp", UI._coinAnim.told.Last());
        // Each change of DataManager's coins re-checks the badges. 90 lights the stats badges but
        // not the weapon ones, and 500 lights the weapon one too.
        DataManager.Instance._coin = 90;
        Assert.False(UI._showNotiWeapon.activeSelf || UI._showNotiOnWeapon.activeSelf);
        Assert.True(UI._showNotiStats.activeSelf && UI._showNotiOnStats.activeSelf);
        DataManager.Instance._coin = 500;
        Assert.True(UI._showNotiWeapon.activeSelf);
        // After item 1 is changed, 60 coins lights neither badge.
        DataManager.Instance.SetItemData(1, false);
        DataManager.Instance._coin = 60;
        Assert.False(UI._showNotiWeapon.activeSelf || UI._showNotiStats.activeSelf);

        UI.CheckAchieve(true);
        Assert.True(UI._showNotiAchieve.activeSelf);
        UI.OnAchievementOpen();
        Assert.False(UI._showNotiAchieve.activeSelf);
    }

    [Fact]
    public void TheSkillGaugeAndBulletsFollowTheLoadedSkills()
    {
        StartGame();
        // Three skills show the first three of the five gauge slots.
        UI.InitSkillGauge(3);
        Assert.Equal(new[] { true, true, true, false, false }, Shown(UI._skillGaugeController._gauges));
        // Two filled gauges light two fills and two bullets, and the reload count of 4 is shown as
        // text.
        UI.DisplaySkillGauge(2, 4);
        Assert.Equal(new[] { true, true, false, false, false }, Shown(UI._skillGaugeController._gaugeFills));
        Assert.Equal(new[] { true, true, false, false, false }, Shown(UI._bulletCount));
        Assert.Equal("4", UI._skillGaugeController._reloadCountText.text);
        Assert.True(UI._skillableBtnImg.gameObject.activeSelf && !UI._skillDisableBtnImg.gameObject.activeSelf);

        GameManager.Instance._skillLoadedCount = 3;
        UI.DisplayLoadedSkillBullet();
        // With three skills loaded only the third bullet effect, index 2, is lit, not the first
        // three.
        Assert.Equal(new[] { false, false, true, false, false }, Shown(UI._bulletEffectCount));
        UI.EventSKillOn(2);
        // After these two skill events the first three bullets are shown.
        UI.EventSKillOn(0);
        Assert.Equal(new[] { true, true, true, false, false }, Shown(UI._bulletCount));
        // With no gauge left both disabled images are shown.
        UI.DisplaySkillGauge(0, 5);
        Assert.True(UI._skillDisableBtnImg.gameObject.activeSelf && UI._skillDisableBulletImg.gameObject.activeSelf);
    }

    [Fact]
    public void StageSkipEffectsPoolTheOrbsAndThePanelCallsBackWithTheStagesBought()
    {
        StartGame();
        UI.SkipEffectBGActive(true);
        // The fade-in takes about a second, so 1.1 seconds reaches full alpha. After the fade-out
        // both the background and the particle are turned off.
        Engine.Run(1.1f);
        Assert.Equal(1f, UI._skipEffectBG.color.a);
        UI.SkipEffectBGActive(false);
        Engine.Run(1.1f);
        Assert.False(UI._skipEffectBG.gameObject.activeSelf || UI._skipPlayerParticle.gameObject.activeSelf);
        // Four calls against three orbs still end with exactly the three orbs shown.
        for (int i = 0; i < 4; i++)
            UI.SkipAttackEffect();
        Assert.Equal(new[] { true, true, true }, Shown(UI._skipAttackObj));

        // Two stored skips show the first two skip buttons and hide the third.
        PlayerPrefs.SetInt("CanSkipCount", 2);
        DataManager.Instance._coin = 1000;
        object stages = null;
        UI.ActiveSkip(value => stages = value);
        SkipController skip = UI._skipController;
        Assert.Equal(new[] { true, true, false }, Shown(skip._skipButtons));
        Assert.Equal("300", skip._priceTexts[0].text);
        // After these two presses the callback has received 20 stages and 800 coins have been
        // taken, 1000 down to 200, and the panel has closed.
        skip.OnSkip(3);
        skip.OnSkip(2);
        Assert.Equal(20, stages);
        Assert.Equal(200, DataManager.Instance._coin);
        Assert.False(skip.gameObject.activeSelf);

        UI.ActiveSkip(value => stages = value);
        // Pressing 1 with 200 coins left leaves the panel open. Pressing 0 closes it and reports 0
        // stages.
        skip.OnSkip(1);
        Assert.True(skip.gameObject.activeSelf);
        skip.OnSkip(0);
        Assert.Equal(0, stages);
        Assert.False(skip.gameObject.activeSelf);
    }

    [Fact]
    public void TheStageNameFollowsTheWaveAndTheWaveWallChangesTheBackground()
    {
        StartGame();
        GameManager.Instance._gameWave = 5;
        float y = UI._displayStageNameName.transform.position.y;
        UI.DisplayStageName();
        Assert.Equal(new[] { "The Red Throne", "Endless" }, new[] { UI._displayStageNameName.text, UI._displayStageNameSub.text });
        // Wave 5 uses the fifth image, index 4, and the name starts 13 units above where it was.
        Assert.Same(UI._displayStageImgs[4], UI._displayStageNameImg.sprite);
        Assert.Equal(y + 13f, UI._displayStageNameName.transform.position.y);
        // The subtitle is fully shown at 1.2 seconds, and 2.5 seconds later the name has faded to
        // alpha 0.
        Engine.Run(1.2f);
        Assert.Equal(1f, UI._displayStageNameSub.color.a);
        Engine.Run(2.5f);
        Assert.Equal(0f, UI._displayStageNameName.color.a);

        GameManager.Instance._gameWave = 2;
        UI.DisplayStageName();
        Assert.Equal("Blue Caves", UI._displayStageNameName.text);
        Assert.Equal(0.20392157f, UI._displayStageNameName.color.r);

        UI.ShowWave();
        // The wall starts off to the right at x 1750. The background is swapped to index 2, the
        // current wave, about 0.35 seconds in, and by 0.55 seconds the wall has left to local x
        // -1750.
        Assert.Equal(1750f, UI._stageChangeWall.transform.position.x);
        Engine.Run(0.35f);
        Assert.Same(BackgroundChanger.Instance._backgrounds[2], BackgroundChanger.Instance._background.sprite);
        Engine.Run(0.2f);
        Assert.Equal(-1750f, UI._stageChangeWall.transform.localPosition.x);
    }

    [Fact]
    public void TheAttackButtonPlaysTheTutorialEffectOrOneBurstAPress()
    {
        StartGame(tutorialDone: false);
        // While the tutorial is still on, a press plays only the tutorial effect and circle.
        UI.OnAttackBtnOn();
        Assert.Equal("Play", UI._attackEffectTutorial.told.Single());
        Assert.True(UI._attackBtnCircleTutorial.activeSelf);
        UI.OnAttackBtnOff();
        Assert.False(UI._attackBtnCircleTutorial.activeSelf);

        UI.TutorialSkillEventOn();
        UI.OnAttackBtnOn();
        UI.OnAttackBtnOn();
        // After the skill event two presses in a row give one burst from each effect: Emit 1 and
        // Emit 3. The second press without a release adds nothing.
        Assert.Equal(new[] { "Emit 1", "Emit 3" }, UI._attackBtnEffect.told.Concat(UI._attackBtnEffect1.told));
        Assert.True(UI._attackBtnCircle.activeSelf);
        UI.OnAttackBtnOff();
        // Only after a release does a new press emit again, which brings the first effect's log to
        // two entries.
        UI.OnAttackBtnOn();
        Assert.Equal(2, UI._attackBtnEffect.told.Count);
    }

    [Fact]
    public void DamageMissAndBlockLabelsComeFromTheirPoolsInTurn()
    {
        StartGame();
        DisplayDamageManager labels = UI._displayDmgMgr;
        // The first label lands in pool slot 1. Its position is (1.5, 3) moved to (1.5, 0.5, 0),
        // and the true last argument adds Critical after Rebind.
        UI.DisplayDmg(25, false, new Vector2(1.5f, 3f), true);
        Assert.Equal("25", labels._displayDmgText[1].text);
        Assert.Equal(new Vector3(1.5f, 0.5f, 0), labels._displayDmg[1].transform.position);
        Assert.Equal(new[] { "Rebind", "Critical" }, labels._animator[1].told);
        UI.DisplayDmg(7, true, new Vector2(0, 0));
        UI.DisplayDmg(8, false, new Vector2(0, 0));
        // The next two labels take slots 2 and then 0, so the pool wraps after three. The second
        // argument picks Damaged when true and Damage when false.
        Assert.Equal(new[] { "Damaged", "Damage" }, new[] { labels._animator[2].told.Last(), labels._animator[0].told.Last() });
        UI.DisplayMiss(new Vector2(2f, 0));
        UI.DisplayBlock(new Vector2(-2f, 0));
        // Miss and block have pools of their own, and each also starts at slot 1.
        Assert.Equal(new[] { "Miss", "Block" }, new[] { labels._missAnimator[1].told.Last(), labels._blockAnimator[1].told.Last() });
        Assert.Equal(-2f, labels._displayBlock[1].transform.position.x);
    }

    [Fact]
    public void HudPanelsOpenAndCloseAndTheDamageFlashFades()
    {
        StartGame();
        UI.OnAchievementOpen();
        Assert.True(UI._achievement.gameObject.activeSelf);
        UI.OnAchievementClose();
        UI.OnUpgradeStatsShopOpen();
        Assert.True(UI._upgrade._stats.activeSelf);
        UI.OnShopClose();
        UI.ShowResult(true);
        UI.GaugeWarning(true);
        UI.OpenUpgrade(true);
        Assert.Equal(new[] { false, true, true, true }, Shown(new[] { UI._achievement.gameObject, UI._pauseMgr.gameObject, UI._gaugeWarning, UI._upgradeController }));
        // The first two sounds recorded are the ok sound and then the cancel sound.
        Assert.Equal(new[] { "SFX_bt_ok", "SFX_bt_cancel" }, SoundManager.Instance._sfxSource.told.Take(2));

        UI.DamagedScreenEffect();
        // The flash starts at half alpha and is gone within 0.6 seconds.
        Assert.Equal(0.5f, UI._dsEffect._image.color.a);
        Engine.Run(0.6f);
        Assert.Equal(0f, UI._dsEffect._image.color.a);

        Assert.False(UI.IsGameResultActive());
        // The score-and-coins overload takes about 0.2 seconds to show the result, and it sets the
        // state to GAMEOVER.
        UI.ShowResult(10, 0);
        Engine.Run(0.2f);
        Assert.True(UI.IsGameResultActive());
        Assert.Equal(E.GAMESTATE.GAMEOVER, GameManager.Instance._gameState);
    }

    [Fact]
    public void TheCameraShakesByStateFollowsTheDeadBossAndResetsAtGameOver()
    {
        StartGame();
        CameraShake shake = Find<CameraShake>();
        Vector3 origin = shake.camTransform.localPosition;
        shake.shake = 0.5f;
        Engine.Frame();
        // A shake of 0.5 moves the camera on the next frame. Within 0.6 seconds the camera is back
        // at its origin.
        Assert.NotEqual(origin, shake.camTransform.localPosition);
        Engine.Run(0.6f);
        Assert.Equal(origin, shake.camTransform.localPosition);

        GameManager.Instance._gameState = E.GAMESTATE.BOSS_APPEAR;
        shake.shake = 1f;
        shake.bossShake = 0.3f;
        Engine.Frame();
        // During BOSS_APPEAR one frame clears the ordinary shake while bossShake still moves the
        // camera. The end flag stays false after the camera settles.
        Assert.Equal(0f, shake.shake);
        Assert.NotEqual(origin, shake.camTransform.localPosition);
        Engine.Run(0.4f);
        Assert.Equal(origin, shake.camTransform.localPosition);
        Assert.False(shake._isBossShakeEnd);

        GameManager.Instance._gameState = E.GAMESTATE.BOSS_DEAD;
        Engine.Frame();
        // BOSS_DEAD moves the camera to (2, 1.5, -10) in one frame.
        Assert.Equal(new Vector3(2f, 1.5f, -10f), shake.camTransform.localPosition);
        Camera.main.orthographicSize = 2f;
        // CameraPosSetOrigin restores both the position and the orthographic size, here 2 back to
        // 3.6.
        GameManager.Instance.CameraPosSetOrigin();
        Engine.Frame();
        Assert.Equal(origin, shake.camTransform.localPosition);
        Assert.Equal(3.6f, Camera.main.orthographicSize);
    }

    [Fact]
    public void TheCounterSkillShowsDustAndGuardThenSlidesItsAttackEffectAway()
    {
        StartGame();
        CounterSkillManager counter = Find<CounterSkillManager>();
        counter._skillStartPos[1].transform.position = new Vector3(-3f, 1f, 0);
        counter.SkillActive(1);
        // Dust1 and the guard effect show as soon as SkillActive is called; the attack effect and
        // the other dust wait a frame.
        Assert.True(counter._dust1Obj.activeSelf && counter._guardEffectObj.activeSelf);
        Assert.False(counter._attackEffectObj[1].activeSelf || counter._dust2Obj.activeSelf);
        Engine.Frame();
        Assert.True(counter._attackEffectObj[1].activeSelf && counter._dust2Obj.activeSelf && counter._dust3Obj.activeSelf);
        // The effect starts at the start marker's x of -3. The tolerance is one decimal.
        Assert.Equal(-3f, counter._attackEffectObj[1].transform.position.x, 1);
        Engine.Run(1.1f);
        Assert.False(counter._attackEffectObj[1].activeSelf);
        // By 1.1 seconds it has moved 20 units, from -3 to 17, and is hidden.
        Assert.Equal(17f, counter._attackEffectObj[1].transform.position.x);
    }

    [Fact]
    public void CounterSuccessLightsOneIndicatorPerCountAndBurstsAtThree()
    {
        StartGame();
        CounterSuccessManager success = Find<CounterSuccessManager>();
        GameObject[] lights = success._counterSuccessCount.Select(p => p.gameObject).ToArray();
        success.CountChanged(2);
        Assert.Equal(new[] { true, true, false }, Shown(lights));
        // A count of 3 clears all three lights and plays every burst exactly once.
        success.CountChanged(3);
        Assert.Equal(new[] { false, false, false }, Shown(lights));
        Assert.All(success._counterActive, burst => Assert.Equal("Play", burst.told.Single()));
        // The count then starts again, so 1 lights only the first light.
        success.CountChanged(1);
        Assert.Equal(new[] { true, false, false }, Shown(lights));
    }
}
