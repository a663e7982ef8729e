/*
 * Builds the game's three scenes and the prefabs its scripts load, entirely in code, by creating
 * GameObjects, adding components and filling the public fields the scripts read. Register stores a
 * builder for each scene with Engine and makes the prefabs at once. Engine runs a builder when
 * that scene is loaded. Each builder first clears Host.buttons, then adds every button through
 * Press, so Host.Tap and Host.Show know it by its handler's name. The small helpers at the end
 * make each kind of object. Screens that open later are created inactive, so their scripts get no
 * Awake or Start until something activates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The scenes and prefabs, built in code as the Unity editor would hold them, with every field the scripts read.
// Missing art is blank placeholders. The holes and the ground are on layer 2 (Ignore Raycast), out of CameraWatch's ray.
public static class Scenes
{
    /// <summary>
    /// Has to run before the first scene load. The scene builders are only stored here and run
    /// later inside Engine.Frame. The prefabs are built now, and AddPrefab takes them out of the
    /// live scene.
    /// </summary>
    public static void Register()
    {
        // The SafeAD scene is a single object carrying the SafeAD script and nothing else.
        Engine.AddScene("SafeAD", () => Obj("safeAD").AddComponent<SafeAD>());
        Engine.AddScene("Begin", Begin);
        Engine.AddScene("main", MainScene);

        // The enemy name prefab is a plain object with one Text child, tagged "name". Label gives
        // that child a RectTransform.
        GameObject enemyName = Obj("enemyname");
        GameObject nameText = Label("name", enemyName.transform).gameObject;
        nameText.tag = "name";
        Engine.AddPrefab("enemyname", enemyName);
        GameObject addOne = Obj("addOne");
        addOne.AddComponent<TextMesh>();
        Engine.AddPrefab("addOne", addOne);
        // The three box prefabs differ only in their names. All are tagged airDropBox and have a
        // unit box at height 0.8. MainScene loads them in this same order (bigger, score, speed)
        // into airDropBoxs.
        foreach (string box in new[] { "bigger", "score", "speed" })
        {
            Engine.AddPrefab(box, Thing(box, "airDropBox", null, 0, 0.8f, 0, 1));
        }
        // The hidden-skin box is shaped like the air drop boxes but is tagged rangeWard.
        Engine.AddPrefab("hideSkinBox", Thing("hideSkinBox", "rangeWard", null, 0, 0.8f, 0, 1));
    }

    /// <summary>
    /// Builds the menu scene around BeginUI and MoneyAD. Every field they read is filled in here,
    /// before any script wakes: Engine skips Awaken while a scene is being built and only awakens
    /// the finished objects afterwards.
    /// </summary>
    static void Begin()
    {
        // Host.buttons outlives scenes, so it is cleared before this scene adds its own buttons.
        // Otherwise the previous scene's entries would stay in the list.
        Host.buttons.Clear();
        Obj("timeDown").AddComponent<TimeDown>();
        Transform canvas = Panel("canvas", null).transform;
        MoneyAD moneyAD = Obj("moneyAD").AddComponent<MoneyAD>();
        BeginUI ui = Obj("beginUI").AddComponent<BeginUI>();
        ui.moneyAD = moneyAD;
        moneyAD.gameQuit = Panel("gameQuit", canvas);
        // The quit dialog's button can only be tapped while gameQuit is active, because Tap checks
        // activeInHierarchy.
        Press("GameQuitquit", moneyAD.GameQuitquit, moneyAD.gameQuit.transform);

        ui.gameModel = Panel("gameModel", canvas).transform as RectTransform;
        // The fourth argument only names the object. The tap name stays the handler's name, so
        // "tap GameBegin" presses the object called gameBeginButton.
        ui.gameModelButton = Press("GameModelOpen", ui.GameModelOpen, canvas, "gameModelButton");
        ui.gameBeginButton = Press("GameBegin", ui.GameBegin, canvas, "gameBeginButton");
        ui.skinButton = Press("SkinSystemOpen", ui.SkinSystemOpen, canvas, "skinButton");
        // The two arrays line up by index: model i is wired to chooses[i] and tapped as
        // chooseNames[i]. The fourth entry closes the panel instead of choosing a model.
        Action[] chooses = { ui.ModelChooseOne, ui.ModelChooseTwo, ui.ModelChooseThree, ui.GameModelClose };
        string[] chooseNames = { "ModelChooseOne", "ModelChooseTwo", "ModelChooseThree", "GameModelClose" };
        ui.models = Many(4, i => Press(chooseNames[i], chooses[i], ui.gameModel, "model" + i).transform as RectTransform);
        // Start positions of the four model buttons: x is about -1000 for model0 and model3, and
        // 1000 for model1 and model2.
        ui.models[0].anchoredPosition3D = new Vector3(-1020, -100, 0);
        ui.models[1].anchoredPosition3D = new Vector3(1000, 200, 0);
        ui.models[2].anchoredPosition3D = new Vector3(1000, -400, 0);
        ui.models[3].anchoredPosition3D = new Vector3(-1000, -678, 0);
        // Only the three choice buttons get an Image; models[3], the close button, has none. This
        // works because ui.models is already filled by the statement before.
        ui.modelTextures = Many(3, i => ui.models[i].gameObject.AddComponent<Image>());
        ui.modelSprites = Art("mode", 6);
        // Starts inactive. The field holds the Button component, not the GameObject.
        ui.closeModelBtn = Press("closeModel", ui.closeModel, canvas, "closeModelBtn", false).GetComponent<Button>();

        ui.nameInput = Panel("nameInput", canvas).AddComponent<InputField>();
        ui.inputConfirm = Panel("inputConfirm", canvas, false);

        // The whole skin screen starts hidden, so everything built under it stays out of Show and
        // Tap until the screen is opened.
        ui.skinSystem = Panel("skinSystem", canvas, false);
        Transform skins = ui.skinSystem.transform;
        SkinScroll skinScroll = Panel("skinScroll", skins).AddComponent<SkinScroll>();
        skinScroll.skinScroll = skinScroll.gameObject.AddComponent<ScrollRect>();
        // Skins are counted as 44 throughout this screen. Cards, sprites, images and lock panels
        // are all indexed 0 to 43, and the four arrays must stay the same length.
        skinScroll.skinIntroduce = Many(44, i => Label("skinCard" + i, skins, "skin " + i, false).gameObject);
        ui.skinScroll = skinScroll;
        ui.skinIntroduce = Obj("skinIntroduce", skins).AddComponent<SpriteRenderer>();
        ui.skins = Art("skin", 44);
        ui.skinImages = Many(44, i => Picture("skinImage" + i, skinScroll.transform));
        // Each lock panel is a child of its skin image, so hiding an image also hides its lock,
        // since the lock is then no longer active in the hierarchy.
        ui.skinLockImages = Many(44, i => Panel("skinLock" + i, ui.skinImages[i].transform));
        // This close button hangs on the canvas, not under skinSystem, and starts inactive.
        ui.closeSkinBtn = Press("closeSkin", ui.closeSkin, canvas, "closeSkinBtn", false).GetComponent<Button>();
        Press("SkinChoose", ui.SkinChoose, skins);
        Press("SkinSystemClose", ui.SkinSystemClose, skins);
        ui.carEatText = Label("carEatText", skins);
        ui.humanEatText = Label("humanEatText", skins);
        ui.houseEatText = Label("houseEatText", skins);
        ui.enemyEatText = Label("enemyEatText", skins);
        ui.maxLevelText = Label("maxLevelText", skins);
        // The three buy buttons call MoneyAD's handlers, although they sit on the skin screen.
        ui.twoFiveButton = Press("Num25Buy", moneyAD.Num25Buy, skins, "twoFiveButton");
        ui.twoSixButton = Press("Num26Buy", moneyAD.Num26Buy, skins, "twoSixButton");
        ui.twoSevenButton = Press("Num27Buy", moneyAD.Num27Buy, skins, "twoSevenButton");

        ui.qianDaoSys = Panel("qianDaoSys", canvas, false);
        Press("QiandaoAD", ui.QiandaoAD, ui.qianDaoSys.transform);
        Press("QianDaoQuit", ui.QianDaoQuit, ui.qianDaoSys.transform);
        // Seven day marks, all hidden at first, go with the seven day sprites below.
        ui.unLockImages = Many(7, i => Panel("dayMark" + i, ui.qianDaoSys.transform, false));
        ui.todayImage = Picture("todayImage", ui.qianDaoSys.transform);
        ui.dayImages = Art("day", 7);

        ui.levelTexture = Picture("levelTexture", canvas);
        ui.levelImages = Art("level", 12);
        ui.levelSlider = Panel("levelSlider", canvas).AddComponent<Slider>();
        ui.levelText = Label("levelText", canvas);

        // The gift panel starts hidden, while its countdown area, timeDowns, is visible.
        ui.timeGift = Panel("timeGift", canvas, false);
        Press("TimeDownAD", ui.TimeDownAD, ui.timeGift.transform);
        Press("TimeGiftClose", ui.TimeGiftClose, ui.timeGift.transform);
        ui.timeDowns = Panel("timeDowns", canvas);
        ui.timeGiftButton = Press("TimeGiftOpen", ui.TimeGiftOpen, ui.timeDowns.transform, "timeGiftButton");
        // The gift button starts grey and with its Button disabled. Until a script enables it,
        // "tap TimeGiftOpen" fails and Show leaves it out of the button list.
        ui.timeGiftButton.AddComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
        ui.timeGiftButton.GetComponent<Button>().enabled = false;
        ui.timeDownText = Label("timeDownText", ui.timeDowns.transform);
        ui.timeDownImage = Picture("timeDownImage", ui.timeDowns.transform);
        ui.timeDownTextures = Art("gift", 8);

        // The range reward screen starts hidden, together with its two buttons.
        ui.rangeWard = Panel("rangeWard", canvas, false);
        ui.rangeWardImage = Picture("rangeWardImage", ui.rangeWard.transform);
        Press("RangeWardADGet", ui.RangeWardADGet, ui.rangeWard.transform);
        ui.rangeQuitButton = Press("RangeWardQuit", ui.RangeWardQuit, ui.rangeWard.transform, "rangeQuitButton");
    }

    /// <summary>
    /// Builds the play scene around MainMannger and PlayControl: the city and what can be eaten,
    /// the moving cars and people, the player's hole with its joystick and camera, eighteen
    /// enemies, and the screens. As in Begin, all fields are set before any script wakes.
    /// </summary>
    static void MainScene()
    {
        // Cleared for the same reason as in Begin.
        Host.buttons.Clear();
        MainMannger mm = Obj("mainMannger").AddComponent<MainMannger>();
        Transform canvas = Panel("canvas", null).transform;
        mm.moneyAD = Obj("moneyAD").AddComponent<MoneyAD>();
        mm.moneyAD.gameQuit = Panel("gameQuit", canvas);
        Press("GameQuitquit", mm.moneyAD.GameQuitquit, mm.moneyAD.gameQuit.transform);
        mm.bgMusic = Obj("bgMusic").AddComponent<AudioSource>();
        mm.airAudio = Obj("airAudio").AddComponent<AudioSource>();
        // Both lists start empty; the scripts fill them.
        mm.enemyList = new List<GameObject>();
        mm.enemynameList = new List<string>();

        // The city: the map with its start and route points, the ground, and all that can be eaten.
        mm.map = Obj("map");
        // Everything that can be eaten is a child of canBeEat. Route and start points go under
        // map.
        mm.canBeEat = Obj("canBeEat");
        Transform map = mm.map.transform;
        Transform food = mm.canBeEat.transform;
        // The ground plane sits at y -0.5 and is scaled 310 wide, so it spans x and z from -155 to
        // 155.
        GameObject ground = Thing("ground", "Plane", null, 0, -0.5f, 0, 1);
        ground.transform.localScale = new Vector3(310, 1, 310);
        ground.layer = 2;
        // The four corner combinations give the start points (40, 40), (40, -40), (-40, 40) and
        // (-40, -40), in that order.
        float[] corners = { 40, -40 };
        List<Transform> starts = new List<Transform>();
        foreach (float x in corners)
        {
            foreach (float z in corners)
            {
                starts.Add(Obj("start", map, x, 0, z).transform);
                // Each start gets sixteen small things: eight 1S along z and eight 2S along x, 2.5
                // apart. For the start at (40, 40), the 1S things lie at z 42.5 to 50 and 37.5 to
                // 30.
                for (int k = 1; k <= 4; k++)
                {
                    Thing("1S", "1S", food, x, 0.6f, z + 2.5f * k, 1);
                    Thing("1S", "1S", food, x, 0.6f, z - 2.5f * k, 1);
                    Thing("2S", "2S", food, x + 2.5f * k, 0.6f, z, 1);
                    Thing("2S", "2S", food, x - 2.5f * k, 0.6f, z, 1);
                }
                // One size-3 house stands 6 units off each start in both x and z, for example at
                // (46, 46).
                House("3S", food, x + 6, z + 6, 3);
            }
        }
        // The hole is placed at the first of these starts, (40, 40).
        mm.playPosList = starts.ToArray();
        // The larger houses stand 20 units from the centre along the axes. House centres each at
        // half its size, so a size-5 house sits at y 2.5.
        House("4S", food, 0, 20, 5);
        House("5S", food, 0, -20, 7);
        House("6S", food, 20, 0, 9);

        // The first car starts halfway along its route and carries its own CarAI. Its begin and
        // end points run along x 10, from z -30 to 30.
        GameObject car = Thing("car", "car", food, 10, 0.6f, 0, 1.5f);
        CarAI carAI = car.AddComponent<CarAI>();
        carAI.car = car;
        carAI.begin = Obj("carBegin", map, 10, 0.6f, -30).transform;
        carAI.end = Obj("carEnd", map, 10, 0.6f, 30).transform;
        carAI.speed = 8;
        carAI.backTime = 5;
        // The second car's script lives on a separate route object and is handed the car and its
        // two route points.
        GameObject car2 = Thing("car2", "car", food, -10, 0.6f, -30, 1.5f);
        CarAISecond carAI2 = Obj("carRoute", map).AddComponent<CarAISecond>();
        carAI2.car = car2;
        carAI2.poss = new[] { Obj("carPoint", map, -10, 0.6f, 30).transform, Obj("carPoint", map, 30, 0.6f, 30).transform };
        carAI2.speed = 8;
        carAI2.backTime = 5;

        // Setting the scale here overrides the uniform 0.5 that Thing gave, leaving the human at
        // 0.5 by 1.2 by 0.5.
        GameObject human = Thing("human", "human", food, 0, 0.55f, 10, 0.5f);
        human.transform.localScale = new Vector3(0.5f, 1.2f, 0.5f);
        human.AddComponent<Rigidbody>();
        human.AddComponent<HumanAI>();
        // The second walker follows two points at z -15, five units apart.
        GameObject human2 = Thing("human2", "human", food, 0, 0.55f, -10, 0.5f);
        human2.transform.localScale = new Vector3(0.5f, 1.2f, 0.5f);
        human2.AddComponent<Rigidbody>();
        HumanAI2 walker = human2.AddComponent<HumanAI2>();
        walker.poss = new[] { Obj("walkPoint", map, 0, 0.55f, -15).transform, Obj("walkPoint", map, 5, 0.55f, -15).transform };
        walker.speed = 2;
        walker.backTime = 5;

        // The player's hole, its joystick and its camera.
        mm.skins = Art("skin", 44);
        // The hole starts at the first start point. Layer 2 keeps it out of CameraWatch's ray, as
        // the heading notes. Its box is a trigger, 20 high in local units.
        GameObject hole = Obj("hole", null, 40, 0, 40);
        hole.tag = "Player";
        hole.layer = 2;
        hole.transform.localScale = new Vector3(3, 0.2f, 3);
        Box(hole, true, 20);
        mm.play = hole;
        PlayControl pc = hole.AddComponent<PlayControl>();
        pc.player = hole;
        pc.mainMannger = mm;
        // The skin sprite is a child placed at the hole's own position.
        mm.playSkin = Obj("skin", hole.transform, 40, 0, 40).AddComponent<SpriteRenderer>();
        pc.skin = mm.playSkin.transform;
        pc.nameText = Obj("playerName").AddComponent<Text>();
        pc.nameObj = pc.nameText.gameObject;
        // The Text object playerName and its GameObject are shared through two fields. addOne
        // receives the prefab object itself, as stored by Register.
        pc.addOne = (GameObject)Resources.Load("addOne");

        // Joystick parts nest three deep: yaoGanFather, then yaoGanTouch, then yaoGanSon. Only the
        // father gets a screen position, (200, 200).
        YaoGanControl joystick = Obj("joystick").AddComponent<YaoGanControl>();
        joystick.yaoGanFather = Panel("yaoGanFather", canvas).transform as RectTransform;
        joystick.yaoGanFather.gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0.1f);
        joystick.yaoGanTouch = Panel("yaoGanTouch", joystick.yaoGanFather).transform as RectTransform;
        joystick.yaoGanSon = Panel("yaoGanSon", joystick.yaoGanTouch).transform as RectTransform;
        joystick.yaoGanSon.gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0.1f);
        joystick.yaoGanFather.position = new Vector3(200, 200, 0);
        pc.YaoGanControl = joystick;

        // The camera starts at an offset of (0, 16.7, -11.7) from the hole, above and behind it.
        GameObject cam = Obj("camera", null, 40, 16.7f, 28.3f);
        CameraFollow follow = cam.AddComponent<CameraFollow>();
        follow.cam = cam.AddComponent<Camera>();
        follow.player = hole;
        follow.playControl = pc;
        CameraWatch watch = cam.AddComponent<CameraWatch>();
        watch.Target = hole.transform;
        watch.playControl = pc;
        // In the stub, Shader.Find hands back the same object for the same name every time.
        watch.alphyShader = Shader.Find("alphyShader");

        // The enemies: nine in play, nine more for survival.
        mm.enenmySystem = Obj("enemies");
        // Eighteen enemies are placed 20° apart. Those at i < 9 sit at radius 100 and start
        // active. Those at i ≥ 9 sit at radius 120 and start inactive. For example, i = 4 gives an
        // angle of 80° and roughly (17.4, 0, 98.5). i = 9 gives 180°, so the spares fill the lower
        // half of the circle.
        mm.moreEnemyPlayer = new GameObject[9];
        mm.enemySkins = new SpriteRenderer[9];
        for (int i = 0; i < 18; i++)
        {
            float angle = i * 20 * (float)Math.PI / 180;
            float radius = i < 9 ? 100 : 120;
            GameObject enemy = Obj("enemy" + i, mm.enenmySystem.transform, radius * (float)Math.Cos(angle), 0, radius * (float)Math.Sin(angle), i < 9);
            enemy.tag = "enemy";
            enemy.layer = 2;
            enemy.transform.localScale = new Vector3(3, 0.15f, 3);
            Box(enemy, true, 27);
            EnemyAI ai = enemy.AddComponent<EnemyAI>();
            ai.canBeEat = mm.canBeEat;
            ai.Player = hole;
            ai.mainMannger = mm;
            // Each enemy's skin is a child at that enemy's own x and z.
            SpriteRenderer skin = Obj("skin", enemy.transform, enemy.transform.position.x, 0, enemy.transform.position.z).AddComponent<SpriteRenderer>();
            // Only the nine active enemies go into enemySkins. Only the nine spares go into
            // moreEnemyPlayer, at index i - 9.
            if (i < 9)
            {
                mm.enemySkins[i] = skin;
            }
            else
            {
                mm.moreEnemyPlayer[i - 9] = enemy;
            }
        }

        mm.crown = Obj("crown");
        // pointEnemy and airPos start inactive.
        mm.pointEnemy = Obj("pointEnemy", null, 0, 0, 0, false);
        mm.airPos = Obj("airPos", null, 0, 0, 0, false);
        // The plane starts at x 330, beyond the ground's edge at 155.
        mm.airPlane = Obj("airPlane", null, 330, 10, 0);
        mm.airDropPos = new[] { Obj("dropPoint", map, 0, 0.8f, 30).transform, Obj("dropPoint", map, 30, 0.8f, 0).transform, Obj("dropPoint", map, -30, 0.8f, 0).transform };
        mm.hideSkinDropPos = new[] { Obj("hideSkinPoint", map, 0, 0.8f, -30).transform };
        // These are the prefab objects themselves, in the same order Register made them.
        mm.airDropBoxs = new[] { (GameObject)Resources.Load("bigger"), (GameObject)Resources.Load("score"), (GameObject)Resources.Load("speed") };
        mm.hideSkinDropBox = (GameObject)Resources.Load("hideSkinBox");

        // The screens: play, loading, game over, speed mode, rewards, five-star.
        mm.Gaming = Panel("Gaming", canvas);
        // Every play-screen item below is a child of Gaming, so hiding Gaming hides all of them.
        Transform gaming = mm.Gaming.transform;
        mm.timeDomnBg = Panel("timeDomnBg", gaming);
        mm.timeDomnText = Label("timeDomnText", gaming);
        mm.scoreRank = Panel("scoreRank", gaming);
        mm.rank4 = Panel("rank4", mm.scoreRank.transform, false);
        // The first three rank texts hang under scoreRank. The fourth hangs under rank4, which
        // starts inactive, so it stays hidden until rank4 is shown.
        mm.rankTexts = Many(4, i => Label("rank" + (i + 1), i < 3 ? mm.scoreRank.transform : mm.rank4.transform));
        mm.playRankText = Label("playRankText", gaming);
        mm.airDropText = Label("airDropText", gaming, "空投来了！");
        // The air drop text is placed at x 1200.
        mm.airDropText.rectTransform.anchoredPosition3D = new Vector3(1200, 220, 0);
        pc.eatEnemyText = Label("eatEnemyText", gaming, "", false);
        pc.continueKill = Label("continueKill", gaming, "", false);
        pc.relifeText = Label("relifeText", gaming, "", false);
        pc.airBoxText = Label("airBoxText", gaming, "", false);
        pc.airDropButtons = new GameObject[3];
        pc.airDropGiftTexts = new Text[3];
        // gift copies i for the lambda. Capturing i directly would make all three buttons call
        // AirGiftOpen(3), because the loop leaves i at 3. The tap names contain a space, for
        // example "AirGiftOpen 0", which Program passes through whole.
        for (int i = 0; i < 3; i++)
        {
            int gift = i;
            pc.airDropButtons[i] = Press("AirGiftOpen " + i, () => pc.AirGiftOpen(gift), gaming, "airDropButton" + i, false);
            pc.airDropGiftTexts[i] = Label("airDropGiftText" + i, pc.airDropButtons[i].transform);
        }
        pc.airGift = Panel("airGift", canvas, false);
        pc.airGiftImage = Picture("airGiftImage", pc.airGift.transform);
        pc.airGifrButtonImages = Art("airGift", 3);
        Press("AirGiftGetHalf", pc.AirGiftGetHalf, pc.airGift.transform);
        Press("AirDropBuffGet", pc.AirDropBuffGet, pc.airGift.transform);
        // One button object is stored in both MainMannger and PlayControl, and it starts inactive.
        mm.rangeWardButton = pc.rangeWardButton = Press("RangeWard", mm.RangeWard, gaming, "rangeWardButton", false);
        pc.relifeUI = Panel("relifeUI", canvas, false);
        pc.reTimeText = Label("reTimeText", pc.relifeUI.transform);
        pc.enemyEatText = Label("enemyEatText", pc.relifeUI.transform);

        // The loading screen has nine slots. Each of the five arrays holds one element per slot,
        // and all are indexed the same way.
        mm.loadUI = Panel("loadUI", canvas, false);
        Transform load = mm.loadUI.transform;
        mm.loadslider = Panel("loadslider", load).AddComponent<Slider>();
        mm.loadNumText = Label("loadNumText", load);
        mm.tipText = Label("tipText", load);
        mm.loadPlayerSliders = Many(9, i => Panel("loadPlayerSlider" + i, load).AddComponent<Slider>());
        mm.loadTimeTexts = Many(9, i => Label("loadTimeText" + i, load));
        mm.loadTimeDowns = Many(9, i => Panel("loadTimeDown" + i, load));
        // The skin pictures start inactive, and only their GameObjects are kept.
        mm.loadSkins = Many(9, i => Picture("loadSkin" + i, load, false).gameObject);
        mm.loadEnemyName = Many(9, i => Label("loadName" + i, load));

        mm.classicGameOver = Panel("classicGameOver", canvas, false);
        Transform classic = mm.classicGameOver.transform;
        mm.gameOverRankTexts = Many(3, i => Label("overRank" + (i + 1), classic));
        mm.noTimeText = Label("noTimeText", classic);
        // Three screens each register a ContinuButton. Tap presses the first active, enabled one
        // in the order they were added, so the classic game-over screen's button wins if two
        // screens are open. Show lists the name once.
        Press("ContinuButton", mm.ContinuButton, classic);
        mm.classicGOBtn = Press("closeClassisGO", mm.closeClassisGO, classic, "classicGOBtn").GetComponent<Button>();
        mm.lifeGameOver = Panel("lifeGameOver", canvas, false);
        Transform life = mm.lifeGameOver.transform;
        mm.beEatText = Label("beEatText", life);
        pc.enemyEatText2 = Label("enemyEatText2", life);
        Press("ContinuButton", mm.ContinuButton, life);
        mm.lifeGOBtn = Press("closeLifeGO", mm.closeLifeGO, life, "lifeGOBtn").GetComponent<Button>();

        // Speed mode sits inside Gaming and starts hidden. Its game-over screen sits on the
        // canvas.
        mm.speedModel = Panel("speedModel", gaming, false);
        mm.nowPercent = Label("nowPercent", mm.speedModel.transform);
        mm.mostHighPercent = Label("mostHighPercent", mm.speedModel.transform);
        mm.speedSlider = Panel("speedSlider", mm.speedModel.transform).AddComponent<Slider>();
        mm.speedGameOver = Panel("speedGameOver", canvas, false);
        Transform speed = mm.speedGameOver.transform;
        mm.overPercent = Label("overPercent", speed);
        mm.speedOverSlider = Panel("speedOverSlider", speed).AddComponent<Slider>();
        mm.rewardText = Label("rewardText", speed);
        Press("SpeedModelRelifeButton", mm.SpeedModelRelifeButton, speed);
        Press("ContinuButton", mm.ContinuButton, speed);
        mm.speedGOBtn = Press("closeSpeedGO", mm.closeSpeedGO, speed, "speedGOBtn").GetComponent<Button>();

        mm.rangWard = Panel("rangWard", canvas, false);
        mm.rangSkinImage = Picture("rangSkinImage", mm.rangWard.transform);
        mm.rangImages = Art("rangeSkin", 9);
        mm.getPriceButton = Press("RangeWardAD", mm.RangeWardAD, mm.rangWard.transform, "getPriceButton");
        // The use button starts inactive, while the get and quit buttons start visible.
        mm.usePriceButton = Press("UseRangeWard", mm.UseRangeWard, mm.rangWard.transform, "usePriceButton", false);
        mm.quitPriceButton = Press("RangeWardClose", mm.RangeWardClose, mm.rangWard.transform, "quitPriceButton");

        // The five-star screen starts hidden along with its button.
        mm.fiveStarGood = Panel("fiveStarGood", canvas, false);
        Press("FiveStarAD", mm.FiveStarAD, mm.fiveStarGood.transform);
    }

    /// <summary>
    /// The parent is set first, then x, y, z go to transform.position. The callers pass a parent's
    /// own x and z for its children, as for the skins and a house's parts. An object made inactive
    /// gets no Awake or Start from Engine until it becomes active in the hierarchy.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    // A screen object: it has a RectTransform.
    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The text starts empty unless one is given.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Panel(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, bool active = true) => Panel(name, parent, active).AddComponent<Image>();

    // A button wired to its handler, tapped by that handler's name.
    static GameObject Press(string tap, Action click, Transform parent, string name = null, bool active = true)
    {
        GameObject go = Panel(name ?? tap, parent, active);
        Host.buttons.Add((tap, go.AddComponent<Button>(), click));
        return go;
    }

    // A thing with a tag and a box of the given size, its bottom near the ground.
    static GameObject Thing(string name, string tag, Transform parent, float x, float y, float z, float size)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.tag = tag;
        go.transform.localScale = new Vector3(size, size, size);
        Box(go, false, 1);
        return go;
    }

    /// <summary>
    /// The size is given in local units: 1 wide, height tall and 1 deep.
    /// </summary>
    static void Box(GameObject go, bool trigger, float height)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        box.size = new Vector3(1, height, 1);
    }

    // A house: layer 9, Build, and a child holding its parts, each with a Renderer and a material.
    static void House(string tag, Transform parent, float x, float z, float size)
    {
        GameObject house = Thing("house" + tag, tag, parent, x, size / 2, z, size);
        house.layer = 9;
        house.AddComponent<Build>();
        GameObject parts = Obj("parts", house.transform, x, size / 2, z);
        foreach (string part in new[] { "walls", "roof" })
        {
            Renderer renderer = Obj(part, parts.transform, x, size / 2, z).AddComponent<Renderer>();
            // Each part gets its own new array holding one material.
            renderer.materials = new[] { new Material { shader = Shader.Find("Standard") } };
        }
    }

    /// <summary>
    /// The sprites are named by index; Art("skin", 44) gives skin0 to skin43.
    /// </summary>
    static Sprite[] Art(string name, int count) => Many(count, i => new Sprite { name = name + i });

    /// <summary>
    /// make runs in index order, 0 to count - 1. The array is assigned only once make has run for
    /// every index, so make can read fields set earlier but not the array it is filling.
    /// </summary>
    static T[] Many<T>(int count, Func<int, T> make)
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = make(i);
        }
        return items;
    }
}
