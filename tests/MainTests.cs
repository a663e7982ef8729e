/*
 * Drives the main scene through Game.Play and checks what the player sees, from loading to the end
 * of each mode. Play cleans first, so prefs, Android calls and objects from earlier tests do not
 * carry over. Tests that pass loaded: false look at the loading phase; the others start after
 * Play's 5.1 s wait. Time moves only through Host.Wait, Engine.Frame and Game.Until, so each
 * expected value is tied to those waits.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J11-J20: the main scene, its loading, map, enemies, joystick, eating, ranking and the three modes.
public class MainTests
{
    [Fact]
    public void J11_LoadingScreenShowsProgressThenPlayStarts()
    {
        // With loaded: false only the one frame that Play runs after the tap has passed, so the
        // checks below see the loading screen part way through.
        MainMannger mm = Game.Play("ModelChooseOne", loaded: false);
        Host.Wait(1);
        Assert.True(mm.loadUI.activeSelf);
        Assert.Equal("2/10", mm.loadNumText.text);
        // Progress is elapsed time over five seconds. One second of waiting plus Play's single
        // 0.02 s frame gives 1.02 / 5, about 0.204, compared to three places.
        Assert.Equal(1.02f / 5, mm.loadslider.value, 3);
        Host.Wait(0.8f);
        Assert.NotEqual("", mm.tipText.text);
        Assert.True(mm.loadSkins[0].activeSelf);
        Assert.False(mm.loadTimeDowns[0].activeSelf);
        // Slot 0 is the player's own row, showing the fixed name of a clean game; slot 1 takes its
        // name from enemynameList and its sprite from enemySkins by the same index.
        Assert.Equal("高手留个名吧", mm.loadEnemyName[0].text);
        Assert.Equal(mm.enemynameList[1], mm.loadEnemyName[1].text);
        Assert.Same(mm.enemySkins[1].sprite, mm.loadSkins[1].GetComponent<UnityEngine.UI.Image>().sprite);
        // By now about 5.12 s have passed in all, just past the five seconds of loading, which
        // matches Play's default wait of 5.1 s.
        Host.Wait(3.3f);
        Assert.False(mm.loadUI.activeSelf);
    }

    [Fact]
    public void J12_MapTurnsByQuarterTurnsAndThePlayerStartsAtAStartPoint()
    {
        MainMannger mm = Game.Play("ModelChooseOne", loaded: false);
        float turn = mm.canBeEat.transform.eulerAngles.y;
        // The eatable things and the map are turned by the same whole quarter turn.
        Assert.Contains(Math.Round(turn), new double[] { 0, 90, 180, 270 });
        Assert.Equal(turn, mm.map.transform.eulerAngles.y, 2);
        Vector3 house = mm.canBeEat.transform.Cast<Transform>().First(t => t.tag == "4S").position;
        // The 4S house sits at (0, 2.5, 20) turned by that angle; at 90 degrees, for example, it
        // lands near (20, 2.5, 0).
        Assert.True(Vector3.Distance(Quaternion.Euler(0, turn, 0) * new Vector3(0, 2.5f, 20), house) < 0.01f);
        Vector3 hole = mm.play.transform.position;
        // Only x and z are compared, because the hole's height need not match the start point's
        // height.
        Assert.Contains(mm.playPosList, p => Math.Abs(p.position.x - hole.x) < 0.01f && Math.Abs(p.position.z - hole.z) < 0.01f);
    }

    [Fact]
    public void J13_EachEnemyHasItsOwnName()
    {
        MainMannger mm = Game.Play("ModelChooseOne", loaded: false);
        // Classic mode has nine enemies, which with the player makes the ten of the x/10 counters.
        Assert.Equal(9, mm.enemyList.Count);
        Assert.Equal(9, mm.enemynameList.Distinct().Count());
        for (int i = 0; i < 9; i++)
        {
            EnemyAI ai = mm.enemyList[i].GetComponent<EnemyAI>();
            Assert.Equal(mm.enemynameList[i], ai.enemyNameText.text);
            Assert.Equal(mm.enemynameList[i], ai.enemysName);
        }
    }

    [Fact]
    public void J14_JoystickTurnsAndMovesTheHoleInsideTheMap()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        Transform hole = mm.play.transform;
        Vector3 start = hole.position;
        // Dragging from (300, 300) to (400, 300) pushes the stick 100 pixels to the right. The
        // hole turns to about 90 degrees and moves 6 to 8.2 units along +x in one second.
        Host.Drag(300, 300);
        Host.Wait(0.02f);
        Host.Drag(400, 300);
        Host.Wait(1);
        Assert.InRange(hole.position.x - start.x, 6, 8.2f);
        Assert.InRange(hole.eulerAngles.y, 89, 91);
        // After release the hole must stay exactly where it stopped.
        Host.Release();
        Vector3 stopped = hole.position;
        Host.Wait(0.5f);
        Assert.Equal(stopped, hole.position);
        // The hole starts 0.1 inside the corner and a diagonal drag pushes it outward, but x and z
        // both stop at 154.
        hole.position = new Vector3(153.9f, 0, 153.9f);
        Host.Drag(300, 300);
        Host.Wait(0.02f);
        Host.Drag(400, 400);
        Host.Wait(0.5f);
        Assert.Equal(154, hole.position.x);
        Assert.Equal(154, hole.position.z);
    }

    [Fact]
    public void J15_EatenThingsSinkScoreAndGrowTheHole()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        GameObject small = Game.Nearest(mm, "1S");
        Game.Over(mm.play, small);
        // A 1S thing is worth one point; Until allows about 50 frames for it to drop in.
        Assert.True(Game.Until(() => pc.scores == 1, 1));
        // Eaten things sink below -1 and shrink under half size rather than being removed.
        Assert.True(small.transform.position.y < -1 && small.transform.localScale.x < 0.5f);
        Assert.Equal("+1", Game.Find<TextMesh>().text);
        Host.Wait(0.4f);
        // The floating +1 text is gone within 0.4 s.
        Assert.Null(Game.Find<TextMesh>());

        Game.Over(mm.play, Game.Nearest(mm, "human"));
        Assert.True(Game.Until(() => pc.scores == 2, 1));
        Game.Over(mm.play, Game.Nearest(mm, "car"));
        // A person adds 1 and a car adds 3, taking the score from 1 to 2 to 5. Five points reach
        // scale level 1, where the hole is 6 wide.
        Assert.True(Game.Until(() => pc.scores == 5, 1));
        Assert.Equal(1, PlayerPrefs.GetInt("humanEatNum"));
        Assert.Equal(1, PlayerPrefs.GetInt("carEatNum"));
        Assert.Equal(1, pc.scalelevel);
        Assert.Equal(6, mm.play.transform.localScale.x);
        Game.Over(mm.play, Game.Nearest(mm, "3S"));
        // A 3S house adds 3 more, taking the score from 5 to 8, and is already eatable at level 1.
        Assert.True(Game.Until(() => pc.scores == 8, 1));
        Assert.Equal(1, PlayerPrefs.GetInt("houseEatNum"));
    }

    [Fact]
    public void J16_ASunkEnemyScoresAndCountsTheKill()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        // At level 4 and width 15 the player outranks the enemy's level 3 and width 9. Dropping
        // the enemy over the hole therefore counts as a kill worth 2.
        pc.scalelevel = 4;
        mm.play.transform.localScale = new Vector3(15, 0.2f, 15);
        mm.play.transform.position = new Vector3(0, 0, 60);
        GameObject enemy = mm.enemyList[0];
        enemy.transform.localScale = new Vector3(9, 0.15f, 9);
        enemy.GetComponent<EnemyAI>().scalelevel = 3;
        Game.Over(enemy, mm.play);
        Assert.True(Game.Until(() => pc.eatEnemyText.gameObject.activeSelf, 1));
        Assert.Equal("成功吞噬对手 +2", pc.eatEnemyText.text);
        Assert.Equal("连续击杀1名对手.", pc.continueKill.text);
        Assert.Equal(1, PlayerPrefs.GetInt("enemyEatNum"));
        Assert.Equal(2, pc.scores);
        // The eaten enemy's collider stays off while it is away.
        Assert.False(enemy.GetComponent<Collider>().enabled);
        Host.Wait(1.1f);
        Assert.Equal("黑洞成长", pc.eatEnemyText.text);
        Assert.False(pc.continueKill.gameObject.activeSelf);
        // About 5.2 s after the kill the enemy is back on the ground at width 3 and level 0. Its
        // collider returns only within a further 5.3 s.
        Host.Wait(4.1f);
        Assert.Equal(0, enemy.transform.position.y);
        Assert.Equal(new Vector3(3, 0.15f, 3), enemy.transform.localScale);
        Assert.Equal(0, enemy.GetComponent<EnemyAI>().scalelevel);
        Assert.True(Game.Until(() => enemy.GetComponent<Collider>().enabled, 5.3f));
    }

    [Fact]
    public void J17_RankingShowsTheTopThreeThePlayerAndTheCrown()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        for (int i = 0; i < 3; i++)
        {
            // Enemies 0 to 2 score 50, 40 and 30, so the player's 20 ranks fourth and gets the
            // extra rank4 row.
            mm.enemyList[i].GetComponent<EnemyAI>().scores = 50 - 10 * i;
        }
        mm.play.GetComponent<PlayControl>().scores = 20;
        Host.Wait(1.6f);
        Assert.Equal("50吨  " + mm.enemynameList[0], mm.rankTexts[0].text);
        Assert.Equal("30吨  " + mm.enemynameList[2], mm.rankTexts[2].text);
        Assert.Equal("4/10", mm.playRankText.text);
        Assert.True(mm.rank4.activeSelf);
        Assert.Equal("20吨  高手留个名吧", mm.rankTexts[3].text);
        // The player's row is drawn in (1, 0.9761, 0) and the leader's row in white.
        Assert.Equal(new Color(1, 0.9761f, 0, 1), mm.rankTexts[3].color);
        Assert.Equal(new Color(1, 1, 1, 1), mm.rankTexts[0].color);
        // The crown sits on the leader, enemy 0.
        Assert.True(Vector3.Distance(mm.crown.transform.position, mm.enemyList[0].transform.position) < 1);
    }

    [Fact]
    public void J18_ClassicEndsAfterTwoMinutesWithRanksAndPoints()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        // 1000 points keep the player first whatever the enemies eat.
        mm.play.GetComponent<PlayControl>().scores = 1000;
        // Classic lasts 120 s after loading: at 119 s play goes on, and at 120 s it has ended.
        Host.Wait(119);
        Assert.True(mm.Gaming.activeSelf);
        Host.Wait(1);
        Assert.False(mm.Gaming.activeSelf);
        Assert.True(mm.classicGameOver.activeSelf);
        Assert.EndsWith("吨 高手留个名吧", mm.gameOverRankTexts[0].text);
        // First place pays 20 level points and sets maxLevelNum to 1.
        Assert.Equal(20, PlayerPrefs.GetInt("levelnum"));
        Assert.Equal(1, PlayerPrefs.GetInt("maxLevelNum"));
        Assert.True(mm.rangWard.activeSelf);
        // The end screen stops time and lowers the music to 0.4. Time runs again only once the
        // reward window is closed.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.4f, mm.bgMusic.volume);
        Assert.True(Host.Tap("closeClassisGO"));
        Assert.False(mm.classicGOBtn.gameObject.activeSelf);
        Assert.True(Host.Tap("RangeWardClose"));
        Assert.False(mm.rangWard.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void J19_SurvivalHasEighteenEnemiesAndEndsWhenALeaderPasses505()
    {
        MainMannger mm = Game.Play("ModelChooseTwo", loaded: false);
        Host.Wait(1);
        // Survival's loading counter runs over 19, the player plus 18 enemies.
        Assert.Equal("3/19", mm.loadNumText.text);
        Host.Wait(4.1f);
        Assert.Equal(18, mm.enemyList.Count);
        Assert.False(mm.timeDomnText.gameObject.activeSelf);
        // Survival ends on any score above 505, and 506 is the smallest that does.
        mm.enemyList[17].GetComponent<EnemyAI>().scores = 506;
        Host.Wait(1.6f);
        Assert.True(mm.classicGameOver.activeSelf);
        Assert.Equal("已有玩家成功登顶！", mm.noTimeText.text);
        // The end screen shows the fixed text for a leader reaching the top, and survival is
        // switched off.
        Assert.False(mm.lifeModelOn);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void J20_SpeedModeCountsTheEatenShareAndRewardsIt()
    {
        MainMannger mm = Game.Play("ModelChooseThree", loaded: false);
        Host.Wait(0.9f);
        // Speed mode has no enemies and shows its own panel; after 0.9 s its three-minute timer
        // reads 02:59.
        Assert.False(mm.enenmySystem.activeSelf);
        Assert.True(mm.speedModel.activeSelf);
        Assert.Equal("02:59", mm.timeDomnText.text);
        GameObject small = Game.Nearest(mm, "1S");
        int all = mm.canBeEat.transform.Cast<Transform>().Count();
        // Half of the things, never the one about to be eaten, are sunk to y -2 so they count as
        // gone.
        foreach (Transform t in mm.canBeEat.transform.Cast<Transform>().Where(t => t.gameObject != small).Take(all / 2))
        {
            t.position = new Vector3(t.position.x, -2, t.position.z);
        }
        Game.Over(mm.play, small);
        Assert.True(Game.Until(() => mm.nowPercent.text != "", 1));
        // The share uses integer maths: with 40 things, (20 + 1) * 100 / 40 = 52, so the text
        // reads 52%.
        int share = (all / 2 + 1) * 100 / all;
        Assert.Equal(share + "%", mm.nowPercent.text);
        Assert.Equal(share / 100f, mm.speedSlider.value);
        Assert.Equal(share / 100f, mm.speedOverSlider.value);
        // Waiting out the rest of the three minutes ends the round. A share of this size pays 5
        // level points, and ad 4 is requested.
        Host.Wait(179.5f);
        Assert.True(mm.speedGameOver.activeSelf);
        Assert.Equal(share, PlayerPrefs.GetInt("MostPercent"));
        Assert.Equal(5, PlayerPrefs.GetInt("levelnum"));
        Assert.Equal("5", mm.rewardText.text);
        Assert.True(Game.Asked(4));
        Assert.True(Host.Tap("closeSpeedGO"));
        Assert.False(mm.speedGOBtn.gameObject.activeSelf);
        // Reviving asks for ad 11; only that request reaches Engine.androidCalls, so
        // SpeedModelRelife is then invoked directly.
        Host.Tap("SpeedModelRelifeButton");
        Assert.True(Game.Asked(11));
        mm.SpeedModelRelife("");
        Assert.False(mm.speedGameOver.activeSelf);
        Host.Wait(0.9f);
        // A revive grants a fresh minute, which shows as 00:59 after 0.9 s.
        Assert.Equal("00:59", mm.timeDomnText.text);
        Assert.True(mm.Gaming.activeSelf);
    }
}
