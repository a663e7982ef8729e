/*
 * Checks the branches and thresholds behind the player-facing flows: name and skin choice, level
 * bands, sign-in, ads, the countdown gift, growth, ranking, rank and share rewards, enemy
 * targeting, kill streaks, defeat in survival, and things that fall and come back. Several tests
 * call game methods such as Rank, ClassicOver, SpeedModelGaming or TargetFind directly instead of
 * waiting for them, so that one input maps to one checked result. Tests that seed prefs call
 * Game.Clean first, so the seeded values are the only ones present.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules and branches the jobs rest on.
public class RuleTests
{
    [Fact]
    public void EmptyNameIsNotStoredAndLockedSkinIsNotChosen()
    {
        Game.Clean();
        PlayerPrefs.SetString("playName", "Ann");
        BeginUI ui = Game.Begin();
        // An empty name must leave the stored "Ann" in place and must not open the confirm box.
        Host.Type("");
        Host.Tap("GameBegin");
        Assert.Equal("Ann", PlayerPrefs.GetString("playName"));
        Assert.False(ui.inputConfirm.activeSelf);

        ui = Game.Begin();
        Host.Tap("SkinSystemOpen");
        Host.Wait(0.1f);
        // The skin list is scrolled to a fixed position, then lock image 5 is forced on before
        // choosing.
        Host.Scroll(0.1156f);
        ui.skinLockImages[5].SetActive(true);
        Host.Tap("SkinChoose");
        // Choosing while locked stores no skin; an ad (buy 4) is asked instead and the skin window
        // closes.
        Assert.False(PlayerPrefs.HasKey("SkinChooseNum"));
        Assert.True(Game.Asked(4));
        Assert.False(ui.skinSystem.activeSelf);
    }

    [Fact]
    public void LevelThresholdsAndTheTopLevel()
    {
        Game.Clean();
        // 20 points fall in the band that ends at 50 and show image 1.
        PlayerPrefs.SetInt("levelnum", 20);
        BeginUI ui = Game.Begin();
        Assert.Equal("20/50", ui.levelText.text);
        Assert.Same(ui.levelImages[1], ui.levelTexture.sprite);
        // 769 is the last value below the top: the text reads 769/770 and image 10 shows.
        PlayerPrefs.SetInt("levelnum", 769);
        ui = Game.Begin();
        Assert.Equal("769/770", ui.levelText.text);
        Assert.Same(ui.levelImages[10], ui.levelTexture.sprite);
        // From 770 the fixed top-level text shows, the slider is full and image 11 shows.
        PlayerPrefs.SetInt("levelnum", 770);
        ui = Game.Begin();
        Assert.Equal("最高级！", ui.levelText.text);
        Assert.Equal(1, ui.levelSlider.value);
        Assert.Same(ui.levelImages[11], ui.levelTexture.sprite);
    }

    [Fact]
    public void SignInIsNotShownTheSameDayNorAfterSevenDays()
    {
        Game.Clean();
        // A sign-in already made today keeps the panel hidden.
        PlayerPrefs.SetInt("qiandaonum", 1);
        PlayerPrefs.SetString("qiandaotime", System.DateTime.Now.ToShortDateString());
        Assert.False(Game.Begin().qianDaoSys.activeSelf);
        // A count of 6 with yesterday's date also keeps it hidden, so the count decides as well as
        // the date.
        PlayerPrefs.SetInt("qiandaonum", 6);
        PlayerPrefs.SetString("qiandaotime", Game.Yesterday);
        Assert.False(Game.Begin().qianDaoSys.activeSelf);
    }

    [Fact]
    public void InsertAdIsAskedUnlessAdsAreOff()
    {
        Game.Clean();
        MoneyAD ad = Game.Begin().moneyAD;
        // With no ADOnOff key, and again with it at 0, an insert ad is requested; only 1 stops the
        // request.
        ad.InsertAD();
        Assert.True(Game.Asked(4));
        // The call list is cleared between cases so that each Asked check sees only the latest
        // call.
        Engine.androidCalls.Clear();
        PlayerPrefs.SetInt("ADOnOff", 0);
        ad.InsertAD();
        Assert.True(Game.Asked(4));
        Engine.androidCalls.Clear();
        PlayerPrefs.SetInt("ADOnOff", 1);
        ad.InsertAD();
        Assert.Empty(Engine.androidCalls);

        PlayerPrefs.SetInt("rangWardOn", 1);
        PlayerPrefs.SetInt("rangeNum", 2);
        // With ADOnOff still 1 and rangWardOn set, Begin neither shows the range reward nor asks
        // for an ad. The list was empty before this, so Asked sees only Begin's calls.
        Assert.False(Game.Begin().rangeWard.activeSelf);
        Assert.False(Game.Asked(4));
        // After ADOnoff is called with "off", InsertAD requests the ad again.
        Game.Find<MoneyAD>().ADOnoff("off");
        Game.Find<MoneyAD>().InsertAD();
        Assert.True(Game.Asked(4));
    }

    [Fact]
    public void CountdownResumesRestartsOrWaitsForTheGift()
    {
        Game.Clean();
        // A countdown saved with 100 s left resumes from that time, and image 1 follows
        // timedowngetnum.
        PlayerPrefs.SetInt("timedownnum", 1);
        PlayerPrefs.SetInt("timedowngetnum", 1);
        PlayerPrefs.SetFloat("remaintime", 100);
        BeginUI ui = Game.Begin();
        // Only a frame or so has run since loading, hence the range from 99.9 to 100.
        Assert.InRange(TimeDown.Instance.time, 99.9f, 100);
        Assert.Same(ui.timeDownTextures[1], ui.timeDownImage.sprite);

        Game.Clean();
        // With no time left, timedownnum 2 and timedowngetnum 1, the countdown does not start and
        // the gift button is enabled.
        PlayerPrefs.SetInt("timedownnum", 2);
        PlayerPrefs.SetInt("timedowngetnum", 1);
        PlayerPrefs.SetFloat("remaintime", 0);
        ui = Game.Begin();
        Assert.False(TimeDown.Instance.canBegin);
        Assert.True(ui.timeGiftButton.GetComponent<Button>().enabled);
        Assert.Same(ui.timeDownTextures[1], ui.timeDownImage.sprite);

        // Claiming the gift at count 7 hides the countdown, and a new Begin at count 8 keeps it
        // hidden.
        PlayerPrefs.SetInt("timedownnum", 7);
        ui.TimeDownGiftGet("");
        Assert.False(ui.timeDowns.activeSelf);
        PlayerPrefs.SetInt("timedownnum", 8);
        Assert.False(Game.Begin().timeDowns.activeSelf);
    }

    [Fact]
    public void GrowthNeedsMorePointsAtEachLevel()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        // Enemies are off, so only the test's thing feeds the hole.
        mm.enenmySystem.SetActive(false);
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        GameObject small = Game.Nearest(mm, "1S");
        // Each entry is one point. Level 1 arrives with the 5th point and level 2 with the 15th,
        // so the second level needs 10 more points where the first needed 5.
        int[] levels = { 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2 };
        foreach (int level in levels)
        {
            int scores = pc.scores;
            // The same 1S thing is put back 0.6 above the hole at full size for each round.
            small.transform.position = mm.play.transform.position + new Vector3(0, 0.6f, 0);
            small.transform.localScale = new Vector3(1, 1, 1);
            Assert.True(Game.Until(() => pc.scores > scores, 1));
            Assert.Equal(level, pc.scalelevel);
        }
        // Width grows by 3 per level, so 3 + 3 * 2 = 9 at level 2.
        Assert.Equal(3 + 3 * 2, mm.play.transform.localScale.x);
    }

    [Fact]
    public void RankingHighlightsAPlayerInTheTopThreeAndCrownsTheLeader()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        // 100 points lead the field right after loading. The player is first, has no fourth row,
        // gets the highlight on row 0 and wears the crown.
        mm.play.GetComponent<PlayControl>().scores = 100;
        Host.Wait(1.6f);
        Assert.Equal("1/10", mm.playRankText.text);
        Assert.False(mm.rank4.activeSelf);
        Assert.Equal(new Color(1, 0.9761f, 0, 1), mm.rankTexts[0].color);
        Assert.Equal(new Color(1, 1, 1, 1), mm.rankTexts[1].color);
        Assert.True(Vector3.Distance(mm.crown.transform.position, mm.play.transform.position) < 1);
    }

    [Fact]
    public void ClassicPointsGoByRank()
    {
        MainMannger mm = Game.Play("ModelChooseOne", loaded: false);
        for (int i = 0; i < 9; i++)
        {
            // Enemies score 10 to 18, so a player with 0 comes last, and last place still pays 1
            // level point.
            mm.enemyList[i].GetComponent<EnemyAI>().scores = 10 + i;
        }
        mm.Rank();
        mm.ClassicOver();
        Assert.Equal(1, PlayerPrefs.GetInt("levelnum"));
        // At 16 the player ties enemy 6 with two enemies above. The tie ranks the player below
        // that enemy, which gives 4/10.
        mm.play.GetComponent<PlayControl>().scores = 16;
        mm.Rank();
        Assert.Equal("4/10", mm.playRankText.text);
        mm.ClassicOver();
        // Fourth place adds 5 points, taking levelnum from 1 to 6. maxLevelNum stays unset, as it
        // did for last place.
        Assert.Equal(6, PlayerPrefs.GetInt("levelnum"));
        Assert.False(PlayerPrefs.HasKey("maxLevelNum"));
    }

    [Fact]
    public void SpeedRewardGoesByTheEatenShareAndTheBestIsKept()
    {
        MainMannger mm = Game.Play("ModelChooseThree", loaded: false);
        Transform[] things = mm.canBeEat.transform.Cast<Transform>().ToArray();
        (int share, string reward, int best)[] rounds = { (0, "1", 0), (95, "50", 94), (60, "10", 94), (45, "5", 94), (85, "30", 94) };
        foreach ((int share, string reward, int best) round in rounds)
        {
            for (int i = 0; i < things.Length; i++)
            {
                Vector3 p = things[i].position;
                // The first len * share / 100 things, rounded down, sink to -2; the rest are
                // lifted to 0.6.
                things[i].position = new Vector3(p.x, i < things.Length * round.share / 100 ? -2 : 0.6f, p.z);
            }
            // SpeedModelGaming runs before SpeedModelOver, so the share is current when the round
            // is paid.
            mm.SpeedModelGaming();
            mm.SpeedModelOver();
            Assert.Equal(round.reward, mm.rewardText.text);
            // For 95 the measured share comes out at 94, and the lower rounds that follow leave
            // that best in place.
            Assert.Equal(round.best, PlayerPrefs.GetInt("MostPercent"));
        }
        // The rewards add up: 1 + 50 + 10 + 5 + 30 = 96.
        Assert.Equal(1 + 50 + 10 + 5 + 30, PlayerPrefs.GetInt("levelnum"));
    }

    [Fact]
    public void EnemyTargetsBySizeAndWitAndFleesThePlayer()
    {
        MainMannger mm = Game.Play("ModelChooseOne", loaded: false);
        EnemyAI ai = mm.enemyList[0].GetComponent<EnemyAI>();
        GameObject small = Game.Nearest(mm, "1S");
        // The enemy sits 0.5 to the side of the thing, at ground height.
        ai.transform.position = small.transform.position + new Vector3(0.5f, -0.6f, 0);
        // enemyIQ is private, so it is set by reflection. At 9 the enemy picks the nearest thing;
        // at 0 it picks among 1S, 2S and people.
        Game.Set(ai, "enemyIQ", 9);
        Assert.Same(small, ai.TargetFind(true));
        Game.Set(ai, "enemyIQ", 0);
        GameObject random = ai.TargetFind(true);
        Assert.Contains(random.tag, new[] { "1S", "2S", "human" });
        // At width 9 and 5 units from the hole, TargetFind(true) returns the player and
        // TargetFind(false) returns something else.
        ai.transform.localScale = new Vector3(9, 0.15f, 9);
        ai.transform.position = mm.play.transform.position + new Vector3(5, 0, 0);
        Assert.Same(mm.play, ai.TargetFind(true));
        Assert.NotSame(mm.play, ai.TargetFind(false));

        // A width-3 enemy 3 units to the +x side of the player runs: its target is placed 10 units
        // out on that side, at height 0.6.
        ai.transform.localScale = new Vector3(3, 0.15f, 3);
        ai.transform.position = mm.play.transform.position + new Vector3(3, 0, 0);
        ai.EnenmyRunTest();
        Assert.True(Vector3.Distance(ai.target.transform.position, mm.play.transform.position + new Vector3(10, 0.6f, 0)) < 0.01f);
    }

    [Fact]
    public void KillStreakCountsUpAndTheEatenPlayerRevives()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        Collider hole = mm.play.GetComponent<Collider>();
        // Level 4 at width 15 lets the player eat enemies 1 and 2 in turn, and the streak text
        // counts 1, then 2.
        pc.scalelevel = 4;
        mm.play.transform.position = new Vector3(0, 0, 60);
        mm.play.transform.localScale = new Vector3(15, 0.2f, 15);
        for (int kill = 1; kill <= 2; kill++)
        {
            Game.Over(mm.enemyList[kill], mm.play);
            Assert.True(Game.Until(() => pc.continueKill.text == "连续击杀" + kill + "名对手.", 1));
        }
        GameObject big = mm.enemyList[3];
        // At width 30 enemy 3 is the larger, so it eats the player. The revive screen names that
        // enemy and the hole's collider turns off.
        big.transform.localScale = new Vector3(30, 0.15f, 30);
        Game.Over(big, mm.play);
        Assert.True(Game.Until(() => pc.relifeUI.activeSelf, 1));
        Assert.Equal(big.GetComponent<EnemyAI>().enemysName, pc.enemyEatText.text);
        Assert.False(hole.enabled);
        // The big enemy is hidden so it cannot eat the hole again during the revive.
        big.SetActive(false);
        // After 5.1 s the hole is back at width 3 and level 0 with its private eat counter at 0.
        // The invincible text shows, and the collider stays off for up to 5.3 s more.
        Host.Wait(5.1f);
        Assert.False(pc.relifeUI.activeSelf);
        Assert.Equal(new Vector3(3, 0.2f, 3), mm.play.transform.localScale);
        Assert.Equal(0, pc.scalelevel);
        Assert.Equal(0, Game.Get<float>(pc, "scaleeatnum"));
        Assert.Equal(0, mm.play.transform.position.y);
        Assert.StartsWith("无敌还剩", pc.relifeText.text);
        Assert.False(hole.enabled);
        Assert.True(Game.Until(() => hole.enabled, 5.3f));
        Assert.False(pc.relifeText.gameObject.activeSelf);

        // Only enemy 4 stays active; eating it after the revive starts the streak again at 1.
        foreach (GameObject other in mm.enemyList.Where(e => e != mm.enemyList[4]))
        {
            other.SetActive(false);
        }
        mm.play.transform.localScale = new Vector3(15, 0.2f, 15);
        Game.Over(mm.enemyList[4], mm.play);
        Assert.True(Game.Until(() => pc.continueKill.text == "连续击杀1名对手.", 1));
    }

    [Fact]
    public void SurvivalEndsWhenThePlayerIsEaten()
    {
        MainMannger mm = Game.Play("ModelChooseTwo");
        GameObject big = mm.enemyList[0];
        // Scores of 50, 40 and 30 put the player third once the ranking has run.
        big.GetComponent<EnemyAI>().scores = 50;
        mm.enemyList[1].GetComponent<EnemyAI>().scores = 40;
        mm.play.GetComponent<PlayControl>().scores = 30;
        Host.Wait(1.5f);
        big.transform.localScale = new Vector3(9, 0.15f, 9);
        Game.Over(big, mm.play);
        Assert.True(Game.Until(() => mm.lifeGameOver.activeSelf, 1));
        // Being eaten ends survival at once: the rank 3 shows, time stops, the eater is named, ad
        // 100 is asked and the classic end screen stays off.
        Assert.Equal("3", mm.beEatText.text);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(big.GetComponent<EnemyAI>().enemysName, mm.play.GetComponent<PlayControl>().enemyEatText2.text);
        Assert.True(Game.Asked(100));
        Assert.False(mm.classicGameOver.activeSelf);
    }

    [Fact]
    public void FallenThingsComeBackExceptInSpeedModeAndNearlyEatableHousesWobble()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        mm.enenmySystem.SetActive(false);
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        GameObject house = Game.Nearest(mm, "3S");
        Vector3 home = house.transform.position;
        float yAngles = house.GetComponent<Build>().yAngles;
        // With the hole on the ground 2 units beside the house, the house twists 1 to 10 degrees
        // from yAngles within 0.2 s; 20 units away it settles back.
        mm.play.transform.position = home + new Vector3(2, -home.y, 0);
        Host.Wait(0.2f);
        // Adding 360 before taking the modulo keeps the difference positive when the angle wraps
        // past zero.
        Assert.InRange((house.transform.eulerAngles.y - yAngles + 360) % 360, 1, 10);
        mm.play.transform.position = home + new Vector3(20, -home.y, 0);
        Host.Wait(0.1f);
        Assert.Equal(yAngles, house.transform.eulerAngles.y, 2);

        // Level 1 at width 6 is enough to eat the 3S house.
        pc.scalelevel = 1;
        mm.play.transform.localScale = new Vector3(6, 0.2f, 6);
        Game.Over(mm.play, house);
        Assert.True(Game.Until(() => PlayerPrefs.GetInt("houseEatNum") == 1, 1));
        mm.play.transform.position = home + new Vector3(20, -home.y, 0);
        // Once the hole has moved away, the house returns to its place at scale 3 within 61 s.
        Assert.True(Game.Until(() => house.transform.position == home, 61));
        Assert.Equal(new Vector3(3, 3, 3), house.transform.localScale);
        Transform walker = Game.Find<HumanAI>().transform;
        Vector3 start = walker.position;
        // A person pushed under the ground and falling fast comes back above it within 10.1 s with
        // its velocity cleared.
        walker.position = new Vector3(start.x, -5, start.z);
        walker.GetComponent<Rigidbody>().velocity = new Vector3(0, -40, 0);
        Assert.True(Game.Until(() => walker.position.y > 0, 10.1f));
        Assert.Equal(Vector3.zero, walker.GetComponent<Rigidbody>().velocity);

        mm = Game.Play("ModelChooseThree");
        GameObject human = Game.Nearest(mm, "human");
        Game.Over(mm.play, human);
        Assert.True(Game.Until(() => PlayerPrefs.GetInt("humanEatNum") == 1, 1));
        // In speed mode an eaten person is still below ground after 11 s.
        Host.Wait(11);
        Assert.True(human.transform.position.y < 0);
    }
}
