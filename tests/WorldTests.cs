/*
 * Checks the features around the play itself: the enemy pointer, timed air drops and their gifts,
 * the hidden skin reward, the rating prompt, the way back to Begin, the chosen skin, enemy
 * behaviour, cars, people and the camera. Each ad-backed reward is checked in two steps: the tap
 * shows up as a "buy" request in Engine.androidCalls, and the matching handler is then invoked
 * directly. Tests that seed prefs call Game.Clean themselves and pass clean: false to Play so the
 * seeded values survive.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J21-J30: pointers, air drops, rewards, five-star, game-over buttons, skin, enemy AI, cars, people and camera.
public class WorldTests
{
    [Fact]
    public void J21_PointerFindsTheNearestSmallerEnemy()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        Host.Wait(0.1f);
        // No pointer shows at the starting size. Once the hole is 9 wide the pointer points at the
        // nearest enemy, compared on the ground plane to within 1 degree.
        Assert.False(mm.pointEnemy.activeSelf);
        mm.play.transform.localScale = new Vector3(9, 0.2f, 9);
        Host.Wait(0.02f);
        Transform nearest = mm.enemyList.Select(e => e.transform).OrderBy(e => Vector3.Distance(e.position, mm.play.transform.position)).First();
        Assert.True(mm.pointEnemy.activeSelf);
        Vector3 toPointer = mm.pointEnemy.transform.position - mm.play.transform.position;
        Vector3 toEnemy = nearest.position - mm.play.transform.position;
        Assert.True(Vector3.Angle(new Vector3(toPointer.x, 0, toPointer.z), new Vector3(toEnemy.x, 0, toEnemy.z)) < 1);
    }

    [Fact]
    public void J22_AirDropBringsBoxesAndTheirBuffs()
    {
        Game.Clean();
        // rangeNum 0 is stored before Play, which is why Clean runs first and Play is told not to
        // clean.
        PlayerPrefs.SetInt("rangeNum", 0);
        MainMannger mm = Game.Play("ModelChooseOne", clean: false);
        mm.enenmySystem.SetActive(false);
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        // Within 32 s the drop has come: the banner has moved in, the plane has moved on, and
        // three boxes plus the hidden skin box exist.
        Host.Wait(32);
        Assert.True(mm.airDropText.rectTransform.anchoredPosition3D.x < 1200);
        Assert.True(mm.airPlane.transform.position.x < 100);
        Assert.Equal(3, mm.airBoxs.Count);
        Assert.NotNull(GameObject.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "hideSkinBox(Clone)"));
        Assert.True(mm.airPos.activeSelf);

        string[] names = { "bigger(Clone)", "score(Clone)", "speed(Clone)" };
        string[] buffs = { "更大！黑洞尺寸提升！", "更多！分数获得提升！", "更快！极速效果装填！" };
        for (int b = 0; b < 2; b++)
        {
            // Each round takes a box still above ground, so the second round gets one that was not
            // eaten in the first.
            GameObject box = mm.airBoxs.First(x => x.transform.position.y > 0);
            // Box names map to indexes 0 bigger, 1 score and 2 speed, which also select the
            // button, text, image and handler.
            int k = Array.IndexOf(names, box.name);
            Game.Over(mm.play, box);
            Assert.True(Game.Until(() => pc.airDropButtons[k].activeSelf, 1));
            Assert.Equal("X1", pc.airDropGiftTexts[k].text);
            Assert.True(Host.Tap("AirGiftOpen " + k));
            Assert.True(pc.airGift.activeSelf);
            Assert.Same(pc.airGifrButtonImages[k], pc.airGiftImage.sprite);
            int level = pc.scalelevel;
            int scores = pc.scores;
            // The half take in round 0 gives one share and the ad in round 1 gives two. Bigger
            // adds 2 levels per share and score adds 50 points per share, so the ad on score gives
            // 100; speed changes neither.
            int whole = b + 1;
            if (b == 0)
            {
                Host.Tap("AirGiftGetHalf");
            }
            else
            {
                Host.Tap("AirDropBuffGet");
                // The ad for box k is request 6 + k.
                Assert.True(Game.Asked(6 + k));
                Action<string>[] callbacks = { pc.AirDropBigger, pc.AirDropMoreScore, pc.AirDropMoreSpeed };
                callbacks[k]("");
            }
            Assert.Equal(buffs[k], pc.airBoxText.text);
            Assert.True(pc.airBoxText.gameObject.activeSelf);
            Assert.Equal(k == 0 ? level + 2 * whole : level, pc.scalelevel);
            Assert.Equal(k == 1 ? scores + 50 * whole : scores, pc.scores);
            Assert.False(pc.airDropButtons[k].activeSelf);
            Assert.False(pc.airGift.activeSelf);
        }
    }

    [Fact]
    public void J23_MainRewardFromTheHiddenSkinBox()
    {
        Game.Clean();
        // With rangeNum 3 the reward window shows rangImages[3].
        PlayerPrefs.SetInt("rangeNum", 3);
        MainMannger mm = Game.Play("ModelChooseOne", clean: false);
        mm.enenmySystem.SetActive(false);
        Host.Wait(32);
        GameObject box = GameObject.FindObjectsOfType<Transform>().First(t => t.name == "hideSkinBox(Clone)").gameObject;
        Game.Over(mm.play, box);
        Assert.True(Game.Until(() => mm.rangeWardButton.activeSelf, 1));
        Assert.True(Host.Tap("RangeWard"));
        Assert.True(mm.rangWard.activeSelf);
        Assert.Same(mm.rangImages[3], mm.rangSkinImage.sprite);
        // The window keeps time stopped until the skin is used.
        Assert.Equal(0, Time.timeScale);
        Host.Tap("RangeWardAD");
        Assert.True(Game.Asked(12));
        // Getting the reward raises rangeNum from 3 to 4; using it then puts on skin 30 and stores
        // that index.
        mm.RangeWardGet("");
        Assert.Equal(4, PlayerPrefs.GetInt("rangeNum"));
        Assert.True(Host.Tap("UseRangeWard"));
        Assert.Same(mm.skins[30], mm.playSkin.sprite);
        Assert.Equal(30, PlayerPrefs.GetInt("SkinChooseNum"));
        Assert.False(mm.rangWard.activeSelf || mm.rangeWardButton.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void J24_FiveStarShowsUntilItIsGot()
    {
        MainMannger mm = Game.Play("ModelChooseThree", loaded: false);
        // A clean game shows the rating prompt and stores today's date.
        Assert.True(mm.fiveStarGood.activeSelf);
        Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("fiveStarTime"));
        Host.Tap("FiveStarAD");
        Assert.True(Game.Asked(13));
        // Once the prompt's ad is asked but the reward not yet got, the prompt stays hidden the
        // same day and returns the next.
        Assert.False(Game.Play("ModelChooseThree", clean: false, loaded: false).fiveStarGood.activeSelf);
        PlayerPrefs.SetString("fiveStarTime", Game.Yesterday);
        mm = Game.Play("ModelChooseThree", clean: false, loaded: false);
        Assert.True(mm.fiveStarGood.activeSelf);
        // Once the reward is got, the prompt stays hidden even with yesterday's date.
        mm.FiveStarGet("");
        PlayerPrefs.SetString("fiveStarTime", Game.Yesterday);
        Assert.False(Game.Play("ModelChooseThree", clean: false, loaded: false).fiveStarGood.activeSelf);
    }

    [Fact]
    public void J25_ContinueGoesBackToBeginWithTheReward()
    {
        MainMannger mm = Game.Play("ModelChooseTwo");
        // LifeModelEatOver ends survival without an enemy, and closing its button asks for ad 101.
        mm.LifeModelEatOver();
        Assert.True(Host.Tap("closeLifeGO"));
        Assert.False(mm.lifeGOBtn.gameObject.activeSelf);
        Assert.True(Game.Asked(101));
        // Continue sets rangWardOn to 1. A frame later Begin is loaded, resets the flag to 0, runs
        // time at 1 and requests ads 4 and 3 in that order.
        Assert.True(Host.Tap("ContinuButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("rangWardOn"));
        // The calls made so far are counted and skipped, so the check sees only the ones Begin
        // makes.
        int calls = Engine.androidCalls.Count;
        Engine.Frame();
        Assert.NotNull(Game.Find<BeginUI>());
        Assert.Equal(0, PlayerPrefs.GetInt("rangWardOn"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { "buy 4", "buy 3" }, Engine.androidCalls.Skip(calls));
    }

    [Fact]
    public void J26_TheChosenSkinIsOnTheHole()
    {
        Game.Clean();
        // The stored skin index picks the sprite from mm.skins.
        PlayerPrefs.SetInt("SkinChooseNum", 5);
        MainMannger mm = Game.Play("ModelChooseOne", clean: false, loaded: false);
        Assert.Same(mm.skins[5], mm.playSkin.sprite);
    }

    [Fact]
    public void J27_EnemiesChaseEatGrowAndStayInside()
    {
        MainMannger mm = Game.Play("ModelChooseOne", loaded: false);
        EnemyAI ai = mm.enemyList[0].GetComponent<EnemyAI>();
        Transform enemy = ai.transform;
        // Just before loading ends the enemy has a target. Within one more second it closes by
        // over 5 units, or the target has already sunk.
        Host.Wait(4.9f);
        Transform target = ai.target.transform;
        float far = Vector3.Distance(enemy.position, target.position);
        Host.Wait(1);
        Assert.True(Vector3.Distance(enemy.position, target.position) < far - 5 || target.position.y < 0);

        GameObject small = Game.Nearest(mm, "1S");
        // Dropped over a small thing, the enemy scores.
        Game.Over(ai.gameObject, small);
        Assert.True(Game.Until(() => ai.scores > 0, 1));

        enemy.localScale = new Vector3(9, 0.15f, 9);
        enemy.position = mm.play.transform.position + new Vector3(5, 0, 0);
        Assert.Same(mm.play, ai.TargetFind(true));

        // At (160, 0, 160) a single frame clamps the enemy to 154, the same bound the hole has.
        enemy.position = new Vector3(160, 0, 160);
        Engine.Frame();
        Assert.Equal(154, enemy.position.x);
        Assert.Equal(154, enemy.position.z);
    }

    [Fact]
    public void J28_CarsDriveTheirRoutesAndComeBack()
    {
        MainMannger mm = Game.Play("ModelChooseThree", loaded: false);
        CarAISecond second = Game.Find<CarAISecond>();
        Vector3 first = second.car.transform.position;
        CarAI car = Game.Find<CarAI>();
        Transform t = car.transform;
        // The car is within 3 units of its end after 3.5 s, then turns back and is over 5 units
        // further away 2 s later.
        Host.Wait(3.5f);
        float nearEnd = Vector3.Distance(t.position, car.end.position);
        Assert.True(nearEnd < 3);
        Host.Wait(2);
        Assert.True(Vector3.Distance(t.position, car.end.position) > nearEnd + 5);

        // The second car drives to poss[1] and hides within 20 s, reappears at its start within
        // 5.1 s, then drives on.
        Assert.True(Game.Until(() => !second.car.activeSelf, 20));
        Assert.True(Vector3.Distance(second.car.transform.position, second.poss[1].position) < 1.5f);
        Assert.True(Game.Until(() => second.car.activeSelf, 5.1f));
        Assert.True(Vector3.Distance(first, second.car.transform.position) < 0.2f);
        Host.Wait(0.5f);
        Assert.True(Vector3.Distance(first, second.car.transform.position) > 2);
    }

    [Fact]
    public void J29_PeopleWalkTurnAndComeBack()
    {
        MainMannger mm = Game.Play("ModelChooseThree", loaded: false);
        Transform walker = Game.Find<HumanAI>().transform;
        HumanAI2 second = Game.Find<HumanAI2>();
        Vector3 first = second.transform.position;
        Vector3 start = walker.position;
        float heading = walker.eulerAngles.y;
        Host.Wait(1);
        // A person walks about 1 unit per second, checked to one place, then makes a quarter turn
        // within 5.2 s.
        Assert.Equal(1, Vector3.Distance(start, walker.position), 1);
        Assert.True(Game.Until(() => Math.Abs((walker.eulerAngles.y - heading + 360) % 360 - 90) < 1, 5.2f));

        // The second person walks to poss[1] and sinks below -4 near it; it then returns to its
        // start within 5.1 s with its velocity cleared.
        Assert.True(Game.Until(() => second.transform.position.y < -4, 10));
        Assert.True(Vector3.Distance(second.transform.position, second.poss[1].position) < 5.5f);
        // The fall under the ground that the stand-in does not simulate.
        second.GetComponent<Rigidbody>().velocity = new Vector3(0, -40, 0);
        Assert.True(Game.Until(() => Vector3.Distance(second.transform.position, first) < 0.1f, 5.1f));
        Assert.Equal(Vector3.zero, second.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void J30_CameraFollowsAndSeesThroughBuildings()
    {
        MainMannger mm = Game.Play("ModelChooseOne");
        PlayControl pc = mm.play.GetComponent<PlayControl>();
        Transform cam = Game.Find<CameraFollow>().transform;
        Vector3 offset = new Vector3(0, 16.72f, -11.7f);
        // The camera starts at offset (0, 16.72, -11.7) from the hole, about 20.4 units away. At
        // level 2 it backs out 12 units more along the same direction.
        Assert.True(Vector3.Distance(cam.position, mm.play.transform.position + offset) < 0.1f);
        pc.scalelevel = 2;
        Host.Wait(1);
        Assert.True(Vector3.Distance(cam.position, mm.play.transform.position + offset.normalized * (offset.magnitude + 12)) < 0.1f);

        pc.scalelevel = 0;
        Host.Wait(1);
        Transform house = mm.canBeEat.transform.Cast<Transform>().First(t => t.tag == "6S");
        // The part watched is the first child of the 6S house's first child.
        Renderer part = house.Cast<Transform>().First().Cast<Transform>().First().GetComponent<Renderer>();
        // Placed between the hole and the camera, the part turns see-through: it gets alphyShader,
        // alpha 0.1 and layer 9.
        house.position = mm.play.transform.position + new Vector3(0, 4.5f, -6.5f);
        Host.Wait(0.1f);
        CameraWatch watch = Game.Find<CameraWatch>();
        Assert.Same(watch.alphyShader, part.materials[0].shader);
        Assert.Equal(0.1f, part.materials[0].color.a);
        Assert.Equal(9, part.gameObject.layer);
        // Moved 40 units aside, the part goes back to Standard and full alpha.
        house.position += new Vector3(40, 0, 0);
        Host.Wait(0.1f);
        Assert.Same(Shader.Find("Standard"), part.materials[0].shader);
        Assert.Equal(1, part.materials[0].color.a);
        // At level 6 the same position leaves it opaque and on layer 0.
        pc.scalelevel = 6;
        house.position -= new Vector3(40, 0, 0);
        Host.Wait(0.1f);
        Assert.Same(Shader.Find("Standard"), part.materials[0].shader);
        Assert.Equal(1, part.materials[0].color.a);
        Assert.Equal(0, part.gameObject.layer);
    }
}
