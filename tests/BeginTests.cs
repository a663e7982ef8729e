/*
 * Drives the splash and Begin scenes the way a player would and checks what each action leaves
 * behind. The tests use Host's taps, typing, list scrolling and 0.02 s frames, then read scene
 * objects, PlayerPrefs keys and the recorded Android calls. Most tests begin with Game.Clean and
 * reach Begin through Game.Begin or Game.Play. Several checks make sure state survives a change of
 * scene, such as the stored name, the chosen skin and the running gift timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J1-J10: the first scene and the Begin scene.
public class BeginTests
{
    [Fact]
    public void J1_SplashLoadsBeginAfterFiveSeconds()
    {
        Game.Clean();
        Host.Start();
        // Host.Wait runs round(seconds / 0.02) frames, so 4.9 s is 245 frames and the extra 0.2 s
        // adds 10 more, 255 frames or 5.1 s in all; the two checks bracket the five-second switch
        // to Begin.
        Host.Wait(4.9f);
        Assert.Null(Game.Find<BeginUI>());
        Host.Wait(0.2f);
        Assert.NotNull(Game.Find<BeginUI>());
        // Once Begin is loaded, the first scene's object must be gone rather than kept alongside
        // it.
        Assert.Null(Game.Find<SafeAD>());
    }

    [Fact]
    public void J2_TypedNameIsStoredAndShownInMain()
    {
        Game.Clean();
        BeginUI ui = Game.Begin();
        // Before anything is typed, the stored name holds a default while the field stays empty,
        // so the field must not echo that default.
        Assert.Equal("高手留个名吧", PlayerPrefs.GetString("playName"));
        Assert.Equal("", ui.nameInput.text);
        Assert.True(Host.Type("Ann"));
        // Tapping GameBegin must store the typed name at once, before any frame runs; the 6.6 s
        // wait (330 frames) then leaves time for Main to show it in the player's name text and in
        // the rank list.
        Host.Tap("GameBegin");
        Assert.Equal("Ann", PlayerPrefs.GetString("playName"));
        Host.Wait(6.6f);
        Assert.Equal("Ann", Game.Find<PlayControl>().nameText.text);
        Assert.Contains(Game.Find<MainMannger>().rankTexts, t => t.text.EndsWith("Ann"));
        // Opening Begin again must put the stored name back in the field.
        Assert.Equal("Ann", Game.Begin().nameInput.text);
    }

    [Fact]
    public void J3_ModePanelOpensAndCloses()
    {
        Game.Clean();
        BeginUI ui = Game.Begin();
        Host.Tap("GameModelOpen");
        // Two seconds is 100 frames, enough for the mode panel to finish moving; the first entry
        // must sit within one unit of x = -130 when open and of -1020 when closed.
        Host.Wait(2);
        Assert.False(ui.gameModelButton.activeSelf || ui.gameBeginButton.activeSelf || ui.skinButton.activeSelf || ui.nameInput.gameObject.activeSelf);
        Assert.True(ui.closeModelBtn.gameObject.activeSelf);
        Assert.True(Game.Asked(100));
        Assert.True(Vector3.Distance(ui.models[0].anchoredPosition3D, new Vector3(-130, -100, 0)) < 1);
        Host.Tap("GameModelClose");
        Host.Wait(2);
        Assert.True(ui.gameModelButton.activeSelf && ui.gameBeginButton.activeSelf && ui.skinButton.activeSelf && ui.nameInput.gameObject.activeSelf);
        Assert.True(Game.Asked(101));
        Assert.True(Vector3.Distance(ui.models[0].anchoredPosition3D, new Vector3(-1020, -100, 0)) < 1);
    }

    [Theory]
    [InlineData("ModelChooseOne", "mode1_jingdian")]
    [InlineData("ModelChooseTwo", "mode2_qiusheng")]
    [InlineData("ModelChooseThree", "mode3_sudu")]
    public void J4_EachModeIsStoredAndStartsMain(string tap, string mode)
    {
        // Each of the three taps must store its own GameMode value and turn on exactly the one of
        // Main's three mode flags that matches it.
        MainMannger mm = Game.Play(tap, loaded: false);
        Assert.Equal(mode, PlayerPrefs.GetString("GameMode"));
        Assert.NotNull(mm);
        Assert.Null(Game.Find<BeginUI>());
        Assert.Equal(mode == "mode1_jingdian", mm.classModelOn);
        Assert.Equal(mode == "mode2_qiusheng", mm.lifeModelOn);
        Assert.Equal(mode == "mode3_sudu", mm.speedModelOn);
    }

    [Fact]
    public void J5_SkinsAreChosenFromTheList()
    {
        Game.Clean();
        BeginUI ui = Game.Begin();
        Host.Tap("SkinSystemOpen");
        Host.Wait(0.1f);
        Assert.Equal(1, ui.skinImages[0].color.a);
        Assert.Equal(0.3f, ui.skinImages[5].color.a);
        // Scroll sets the list's normalized position and ends the drag; after 100 frames the
        // choice must be entry 13, with the position settled near 0.3023 rather than the 0.31
        // given.
        Assert.True(Host.Scroll(0.31f));
        Host.Wait(2);
        Assert.Equal(13, ui.skinScroll.chooseNum);
        Assert.True(Math.Abs(ui.skinScroll.skinScroll.horizontalNormalizedPosition - 0.3023f) < 0.001f);
        Assert.True(ui.skinScroll.skinIntroduce[13].activeSelf);
        Assert.False(ui.skinScroll.skinIntroduce[0].activeSelf);
        Host.Tap("SkinChoose");
        Assert.Equal(13, PlayerPrefs.GetInt("SkinChooseNum"));
        Assert.Same(ui.skins[13], ui.skinIntroduce.sprite);
        Assert.False(ui.skinSystem.activeSelf);
        Assert.True(ui.gameModelButton.activeSelf && ui.skinButton.activeSelf);
        // Reopening Begin must show entry 13 as already chosen, read back from SkinChooseNum.
        ui = Game.Begin();
        Host.Tap("SkinSystemOpen");
        Host.Wait(0.1f);
        Assert.True(ui.skinScroll.skinIntroduce[13].activeSelf);
        Host.Tap("SkinChoose");
        Assert.Equal(13, PlayerPrefs.GetInt("SkinChooseNum"));

        // The purchase is driven by calling the MoneyAD method and then the BeginUI callback by
        // hand with an empty argument; the lock image is made active first so the test can see the
        // callback hide it.
        Game.Find<MoneyAD>().Num25Buy();
        Assert.True(Game.Asked(0));
        ui.skinLockImages[24].SetActive(true);
        ui.Num25OneUnlock("");
        Assert.Equal(1, PlayerPrefs.GetInt("25"));
        Assert.False(ui.skinLockImages[24].activeSelf);
    }

    [Fact]
    public void J6_DailySignInShowsTheDaysAndUnlocks()
    {
        Game.Clean();
        BeginUI ui = Game.Begin();
        Assert.True(ui.qianDaoSys.activeSelf);
        Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("qiandaotime"));
        Host.Tap("QianDaoQuit");
        Assert.False(ui.qianDaoSys.activeSelf);

        // A count of 2 with yesterday's date sets up the next day's sign-in: unlock mark 2 shows
        // but not 3, and today's picture is dayImages[3].
        PlayerPrefs.SetInt("qiandaonum", 2);
        PlayerPrefs.SetString("qiandaotime", Game.Yesterday);
        ui = Game.Begin();
        Assert.True(ui.qianDaoSys.activeSelf);
        Assert.True(ui.unLockImages[2].activeSelf);
        Assert.False(ui.unLockImages[3].activeSelf);
        Assert.Same(ui.dayImages[3], ui.todayImage.sprite);
        Host.Tap("QiandaoAD");
        Assert.True(Game.Asked(9));
        // Confirming raises the count from 2 to 3, and the panel must close by itself within 1.1 s
        // (55 frames).
        ui.QianDaoQueren("");
        Assert.Equal(3, PlayerPrefs.GetInt("qiandaonum"));
        Assert.True(ui.unLockImages[3].activeSelf);
        Host.Wait(1.1f);
        Assert.False(ui.qianDaoSys.activeSelf);
    }

    [Fact]
    public void J7_LevelShowsIconSliderAndText()
    {
        Game.Clean();
        PlayerPrefs.SetInt("levelnum", 60);
        BeginUI ui = Game.Begin();
        Assert.Same(ui.levelImages[2], ui.levelTexture.sprite);
        // 60 of 90 gives a slider value of 0.6667, compared to four decimal places.
        Assert.Equal(60f / 90, ui.levelSlider.value, 4);
        Assert.Equal("60/90", ui.levelText.text);
    }

    [Fact]
    public void J8_TimeGiftCountsDownAcrossScenesAndGives()
    {
        Game.Clean();
        BeginUI ui = Game.Begin();
        Host.Wait(1.9f);
        // With a full timer of 600 s, the value it is reset to after a gift, 95 frames leave 598.1
        // s, shown as 09:58.
        Assert.Equal("09:58", ui.timeDownText.text);
        Game.Play("ModelChooseOne", clean: false);
        Assert.InRange(TimeDown.Instance.time, 592.5f, 593);
        // The timer keeps running in Main: five more seconds take the 592.5 to 593 range down to
        // the 587.5 to 588 read from remaintime.
        Host.Wait(5);
        ui = Game.Begin();
        Assert.Same(TimeDown.Instance, ui.timeDown);
        Assert.InRange(PlayerPrefs.GetFloat("remaintime"), 587.5f, 588);
        // Tap returns false when no active, enabled button has that name, so the gift must not
        // open during the countdown.
        Assert.False(Host.Tap("TimeGiftOpen"));

        // With one second left, 55 frames carry the timer past zero, which must count one finished
        // countdown.
        TimeDown.Instance.time = 1;
        Host.Wait(1.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("timedownnum"));
        Assert.True(Host.Tap("TimeGiftOpen"));
        Assert.True(ui.timeGift.activeSelf);
        Host.Tap("TimeDownAD");
        Assert.True(Game.Asked(10));
        ui.skinLockImages[37].SetActive(true);
        // Taking the gift must unlock skin 37, disable the gift button, switch its picture and
        // restart the timer at 600 s.
        ui.TimeDownGiftGet("");
        Assert.False(ui.skinLockImages[37].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("timedowngetnum"));
        Assert.False(ui.timeGiftButton.GetComponent<Button>().enabled);
        Assert.Same(ui.timeDownTextures[1], ui.timeDownImage.sprite);
        Assert.Equal(600, TimeDown.Instance.time);
        Host.Tap("TimeGiftClose");
        Assert.False(ui.timeGift.activeSelf);
    }

    [Fact]
    public void J9_RewardAfterAGameShowsTheNextSkin()
    {
        Game.Clean();
        // Begin must clear rangWardOn to 0 as it shows the reward panel, so a second showing needs
        // the flag set again.
        PlayerPrefs.SetInt("rangWardOn", 1);
        PlayerPrefs.SetInt("rangeNum", 2);
        BeginUI ui = Game.Begin();
        Assert.True(ui.rangeWard.activeSelf);
        Assert.Same(ui.skins[29], ui.rangeWardImage.sprite);
        Assert.True(Game.Asked(4));
        Assert.Equal(0, PlayerPrefs.GetInt("rangWardOn"));
        Host.Tap("RangeWardADGet");
        Assert.True(Game.Asked(14));
        ui.RangeWardGet("");
        Assert.Equal(3, PlayerPrefs.GetInt("rangeNum"));
        Assert.False(ui.rangeWard.activeSelf);
        PlayerPrefs.SetInt("rangWardOn", 1);
        ui = Game.Begin();
        Assert.True(Host.Tap("RangeWardQuit"));
        Assert.False(ui.rangeWard.activeSelf);
    }

    [Fact]
    public void J10_BannerAndQuitDialog()
    {
        Game.Clean();
        Game.Begin();
        // Opening Begin must make exactly one Android call.
        Assert.Equal(new[] { "buy 3" }, Engine.androidCalls);
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Game.Asked(5));
        // GameQuitquit must be a tappable button that closes the quit dialog held by MoneyAD.
        Assert.True(Host.Tap("GameQuitquit"));
        Assert.False(Game.Find<MoneyAD>().gameQuit.activeSelf);
    }
}
