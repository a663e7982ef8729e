/*
 * Drives the start menu. At Start it reads saved progress from PlayerPrefs to fill in the player
 * name, the daily check-in panel, skin locks, the level badge, the countdown gift and the random
 * reward, then shows a banner ad. Update slides the four mode panels between off-screen and
 * on-screen positions according to modelIsOpen, refreshes the countdown clock and spins the skin
 * preview. Button handlers open and close the mode and skin panels, store the chosen mode under
 * "GameMode" and load the "main" scene. Handlers that take an unused string argument grant
 * rewards, and separate methods call the Android activity's "buy" method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BeginUI : MonoBehaviour
{
    public RectTransform gameModel;
    public GameObject gameModelButton;
    public GameObject gameBeginButton;
    public GameObject skinButton;
    /// <summary>
    /// Read by Update every frame to pick which set of target positions the mode panels glide
    /// toward; only GameModelOpen and GameModelClose change it.
    /// </summary>
    bool modelIsOpen = false;

    [Header("模式选择")]
    public RectTransform[] models;
    public Image[] modelTextures;
    /// <summary>
    /// Each mode uses one normal and one highlighted sprite: indexes 0 and 1 for mode one, 2 and 3
    /// for mode two, 4 and 5 for mode three.
    /// </summary>
    public Sprite[] modelSprites;
    public Button closeModelBtn;

    [Header("名字输入")]
    public InputField nameInput;
    public GameObject inputConfirm;

    [Header("皮肤系统")]
    public SkinScroll skinScroll;
    public GameObject skinSystem;
    public SpriteRenderer skinIntroduce;
    public Sprite[] skins;
    public Image[] skinImages;
    /// <summary>
    /// Indexed by skin number. An inactive lock image makes that skin selectable in SkinChoose, and
    /// the code indexes up to 43, so at least 44 entries are needed.
    /// </summary>
    public GameObject[] skinLockImages;
    public Button closeSkinBtn;

    [Header("繁杂的皮肤系统")]
    public Text carEatText;
    public Text humanEatText;
    public Text houseEatText;
    public Text enemyEatText;
    public Text maxLevelText;
    public GameObject twoFiveButton;
    public GameObject twoSixButton;
    public GameObject twoSevenButton;

    [Header("签到系统")]
    public GameObject qianDaoSys;
    public GameObject[] unLockImages;
    public Image todayImage;
    public Sprite[] dayImages;

    [Header("等级系统")]
    public Image levelTexture;
    public Sprite[] levelImages;
    /// <summary>
    /// Cumulative thresholds for levels 0 to 11. LevelSystemTest takes the last threshold that the
    /// stored "levelnum" reaches, so the values must stay ascending.
    /// </summary>
    int[] levelNum = new int[] { 0, 20, 50, 90, 140, 200, 270, 350, 440, 540, 650, 770 };
    public Slider levelSlider;
    public Text levelText;

    [Header("计时系统")]
    public GameObject timeGift;
    public GameObject timeDowns;
    public GameObject timeGiftButton;
    public Text timeDownText;
    public TimeDown timeDown;
    public Image timeDownImage;
    public Sprite[] timeDownTextures;

    [Header("广告")]
    public MoneyAD moneyAD;

    [Header("随机奖励")]
    public GameObject rangeWard;
    public Image rangeWardImage;
    public GameObject rangeQuitButton;

    // Start is called before the first frame update
    void Start()
    {
        // The field is overwritten with the shared instance, so any inspector value is ignored;
        // TimeDownBeginTest below and Update both read it.
        timeDown = TimeDown.Instance;
        // The mode is reset to the first one on every visit to the menu, so another mode only
        // applies if it is chosen again before GameBegin.
        PlayerPrefs.SetString("GameMode", "mode1_jingdian");
        // Time.timeScale is global across scenes, so this puts the Time.deltaTime-based menu
        // animation back to normal speed.
        Time.timeScale = 1;
        NameInputTest();
        QiandaoDay();
        SkinTest();
        LevelSystemTest();
        TimeDownBeginTest();
        RangeWardTestADOnOff();
        moneyAD.BannerAD();
    }

    // Update is called once per frame
    void Update()
    {
        if (modelIsOpen == false)
        {
            // Closed state: each frame a panel covers 5 * deltaTime of its remaining distance
            // toward an off-screen x of about ±1000, so the motion eases out; at 60 fps that is
            // roughly 8% of the gap per frame.
            models[3].anchoredPosition3D = Vector3.Lerp(models[3].anchoredPosition3D, new Vector3(-1000, -678, 0), 5 * Time.deltaTime);
            models[0].anchoredPosition3D = Vector3.Lerp(models[0].anchoredPosition3D, new Vector3(-1020, -100, 0), 5 * Time.deltaTime);
            models[1].anchoredPosition3D = Vector3.Lerp(models[1].anchoredPosition3D, new Vector3(1000, 200, 0), 5 * Time.deltaTime);
            models[2].anchoredPosition3D = Vector3.Lerp(models[2].anchoredPosition3D, new Vector3(1000, -400, 0), 5 * Time.deltaTime);
        }
        else if (modelIsOpen == true)
        {
            // Open state uses the same easing toward x = ±130, bringing the panels on screen; each
            // panel's y value is the same in both states.
            models[3].anchoredPosition3D = Vector3.Lerp(models[3].anchoredPosition3D, new Vector3(-130, -678, 0), 5 * Time.deltaTime);
            models[0].anchoredPosition3D = Vector3.Lerp(models[0].anchoredPosition3D, new Vector3(-130, -100, 0), 5 * Time.deltaTime);
            models[1].anchoredPosition3D = Vector3.Lerp(models[1].anchoredPosition3D, new Vector3(130, 200, 0), 5 * Time.deltaTime);
            models[2].anchoredPosition3D = Vector3.Lerp(models[2].anchoredPosition3D, new Vector3(130, -400, 0), 5 * Time.deltaTime);
        }
        if (timeDown.canBegin == true)
        {
            // The int cast applies to time before dividing, giving whole minutes and seconds; for
            // example, time 125.7 gives 2 and 5 and shows "02:05".
            timeDownText.text = string.Format("{0:d2}:{1:d2}", (int)timeDown.time / 60, (int)timeDown.time % 60);
            // Below 0.45 seconds the countdown counts as finished, and the gift button is made
            // white and clickable again on every frame while this holds.
            if (timeDown.time < 0.45f)
            {
                timeGiftButton.GetComponent<Image>().color = new Color(1, 1, 1);
                timeGiftButton.GetComponent<Button>().enabled = true;
            }
        }

        // Turns the preview 2 degrees per frame around its forward axis, so its speed depends on
        // the frame rate.
        skinIntroduce.transform.Rotate(Vector3.forward * 2);
    }

    public void GameModelOpen()
    {
        // Hides the other menu controls so that only the sliding mode panels and the close button
        // can be reached; GameModelClose shows the controls again.
        modelIsOpen = true;
        gameModelButton.SetActive(false);
        nameInput.gameObject.SetActive(false);
        gameBeginButton.SetActive(false);
        skinButton.SetActive(false);
        moneyAD.NativeShowAD();
        setCloseModelBtn(true);
    }
    public void GameModelClose()
    {
        modelIsOpen = false;
        gameModelButton.SetActive(true);
        nameInput.gameObject.SetActive(true);
        gameBeginButton.SetActive(true);
        skinButton.SetActive(true);
        moneyAD.NativeCloseAD();
    }
    public void ModelChooseOne()
    {
        // Enlarges the chosen panel to 1.2 and gives it the highlighted sprite, while the other
        // two go back to scale 1 and their normal sprites.
        models[0].localScale = new Vector3(1.2f, 1.2f, 1.2f);
        modelTextures[0].sprite = modelSprites[1];
        models[1].localScale = new Vector3(1, 1, 1);
        modelTextures[1].sprite = modelSprites[2];
        models[2].localScale = new Vector3(1, 1, 1);
        modelTextures[2].sprite = modelSprites[4];
        PlayerPrefs.SetString("GameMode", "mode1_jingdian");
        if (models[0].localScale == new Vector3(1.2f, 1.2f, 1.2f))
        {
            GameBegin();
        }
    }
    public void ModelChooseTwo()
    {
        models[1].localScale = new Vector3(1.2f, 1.2f, 1.2f);
        modelTextures[1].sprite = modelSprites[3];
        models[0].localScale = new Vector3(1, 1, 1);
        modelTextures[0].sprite = modelSprites[0];
        models[2].localScale = new Vector3(1, 1, 1);
        modelTextures[2].sprite = modelSprites[4];
        // Build compares the stored mode string with "mode3_sudu", so these exact values matter.
        PlayerPrefs.SetString("GameMode", "mode2_qiusheng");
        if (models[1].localScale == new Vector3(1.2f, 1.2f, 1.2f))
        {
            GameBegin();
        }
    }
    public void ModelChooseThree()
    {
        models[2].localScale = new Vector3(1.2f, 1.2f, 1.2f);
        modelTextures[2].sprite = modelSprites[5];
        models[0].localScale = new Vector3(1, 1, 1);
        modelTextures[0].sprite = modelSprites[0];
        models[1].localScale = new Vector3(1, 1, 1);
        modelTextures[1].sprite = modelSprites[2];
        // In this mode Build does not put fallen buildings back.
        PlayerPrefs.SetString("GameMode", "mode3_sudu");
        if (models[2].localScale == new Vector3(1.2f, 1.2f, 1.2f))
        {
            GameBegin();
        }
    }

    public void GameBegin()
    {
        // SceneManager.LoadScene finishes the switch on a later frame, so the calls below still
        // save the name and close the ad within this call.
        SceneManager.LoadScene("main");
        NameInputConfirm();
        Time.timeScale = 1;
        moneyAD.NativeCloseAD();
    }
    public void NameInputTest()
    {
        if (PlayerPrefs.HasKey("playName"))
        {
            string name = PlayerPrefs.GetString("playName");
            nameInput.text = name;
        }
        else
        {
            // With no saved name, a default string is stored but the field is left unchanged, so
            // the next start fills the field with that default.
            PlayerPrefs.SetString("playName", "高手留个名吧");
        }
    }
    public void NameInputConfirm()
    {
        string name = nameInput.text;
        // An empty field keeps the previously saved name and shows no confirmation.
        if (name.Length > 0)
        {
            PlayerPrefs.SetString("playName", name);
            inputConfirm.SetActive(true);
            // The coroutine hides the confirmation again after one second.
            StartCoroutine(InputConfirmCancel());
        }
    }
    IEnumerator InputConfirmCancel()
    {
        yield return new WaitForSeconds(1);
        inputConfirm.SetActive(false);
    }
    public void SkinTest()
    {
        // Skins 0 to 6 need no unlocking.
        for (int i = 0; i < 7; i++)
        {
            skinLockImages[i].SetActive(false);
        }
        if (PlayerPrefs.HasKey("qiandaonum"))
        {
            int qiandaonum = PlayerPrefs.GetInt("qiandaonum");
            // Check-in skins start at index 7: a stored count of n unlocks indexes 7 to n + 7, so
            // a count of 2 unlocks 7, 8 and 9.
            qiandaonum = qiandaonum + 7;
            for (int i = 7; i <= qiandaonum; i++)
            {
                skinLockImages[i].SetActive(false);
            }
        }
        if (PlayerPrefs.HasKey("SkinChooseNum"))
        {
            var skinChooseNum = PlayerPrefs.GetInt("SkinChooseNum");
            // The saved choice is used directly as an index into skins, so it must stay within
            // that array.
            skinIntroduce.sprite = skins[skinChooseNum];
        }
        // SkinTest2 then hides every lock from 7 to 43 and the three buy buttons, so after
        // SkinTest each lock image from 0 to 43 is hidden whatever the saved counts.
        SkinTest2();
    }

    public void SkinTest2()
    {
        skinLockImages[7].SetActive(false);
        skinLockImages[8].SetActive(false);
        skinLockImages[9].SetActive(false);
        skinLockImages[10].SetActive(false);

        skinLockImages[11].SetActive(false);
        skinLockImages[12].SetActive(false);
        skinLockImages[13].SetActive(false);
        skinLockImages[14].SetActive(false);

        skinLockImages[15].SetActive(false);
        skinLockImages[16].SetActive(false);
        skinLockImages[17].SetActive(false);

        skinLockImages[18].SetActive(false);
        skinLockImages[19].SetActive(false);
        skinLockImages[20].SetActive(false);
        skinLockImages[21].SetActive(false);
        skinLockImages[22].SetActive(false);
        skinLockImages[23].SetActive(false);
        skinLockImages[24].SetActive(false);
        twoFiveButton.SetActive(false);
        skinLockImages[25].SetActive(false);
        twoSixButton.SetActive(false);
        skinLockImages[26].SetActive(false);
        twoSevenButton.SetActive(false);

        skinLockImages[27].SetActive(false);
        skinLockImages[28].SetActive(false);
        skinLockImages[29].SetActive(false);
        skinLockImages[30].SetActive(false);
        skinLockImages[31].SetActive(false);
        skinLockImages[32].SetActive(false);
        skinLockImages[33].SetActive(false);
        skinLockImages[34].SetActive(false);
        skinLockImages[35].SetActive(false);
        skinLockImages[36].SetActive(false);

        skinLockImages[37].SetActive(false);
        skinLockImages[38].SetActive(false);
        skinLockImages[39].SetActive(false);
        skinLockImages[40].SetActive(false);
        skinLockImages[41].SetActive(false);
        skinLockImages[42].SetActive(false);
        skinLockImages[43].SetActive(false);

    }
    public void Num25OneUnlock(string i)
    {
        // The PlayerPrefs key is one above the array index it unlocks. Num26OneUnlock and
        // Num27OneUnlock do the same for indexes 25 and 26 with their own buttons.
        PlayerPrefs.SetInt("25", 1);
        skinLockImages[24].SetActive(false);
        twoFiveButton.SetActive(false);
    }
    public void Num26OneUnlock(string i)
    {
        PlayerPrefs.SetInt("26", 1);
        skinLockImages[25].SetActive(false);
        twoSixButton.SetActive(false);
    }
    public void Num27OneUnlock(string i)
    {
        PlayerPrefs.SetInt("27", 1);
        skinLockImages[26].SetActive(false);
        twoSevenButton.SetActive(false);
    }

    public void TimeDownBeginTest()
    {
        // With no "timedownnum" key this is a first run: the countdown starts and the gift stage
        // is stored as 0.
        if (!PlayerPrefs.HasKey("timedownnum"))
        {
            timeDown.TimeDownBegin();
            PlayerPrefs.SetInt("timedownnum", 0);
            timeDownImage.sprite = timeDownTextures[0];
        }
        else
        {
            int timedownnum = PlayerPrefs.GetInt("timedownnum");
            float remaintime = PlayerPrefs.GetFloat("remaintime");
            // A stage above 7 hides the whole countdown block, which TimeDownGiftGet also does
            // once stage 7 is claimed.
            if (timedownnum > 7)
            {
                timeDowns.SetActive(false);
            }
            else
            {
                // If no gift has ever been claimed, remaining time means the countdown resumes,
                // while a remaining time of exactly 0 enables the gift button at once.
                if (!PlayerPrefs.HasKey("timedowngetnum") && remaintime > 0)
                {
                    timeDownImage.sprite = timeDownTextures[0];
                    timeDown.TimeDownBegin();
                }
                else if (!PlayerPrefs.HasKey("timedowngetnum") && remaintime == 0)
                {
                    timeGiftButton.GetComponent<Image>().color = new Color(1, 1, 1);
                    timeGiftButton.GetComponent<Button>().enabled = true;
                    timeDownImage.sprite = timeDownTextures[0];
                }
                else if (PlayerPrefs.HasKey("timedowngetnum"))
                {
                    int timedowngetnum = PlayerPrefs.GetInt("timedowngetnum");
                    // A claimed stage that differs from the current stage, with no time left,
                    // means a gift is waiting and shows the previous stage's image; otherwise the
                    // countdown restarts on the current stage's image.
                    if (timedowngetnum != timedownnum && remaintime == 0)
                    {
                        timeGiftButton.GetComponent<Image>().color = new Color(1, 1, 1);
                        timeGiftButton.GetComponent<Button>().enabled = true;
                        timeDownImage.sprite = timeDownTextures[timedownnum - 1];
                    }
                    else
                    {
                        timeDown.TimeDownBegin();
                        timeDownImage.sprite = timeDownTextures[timedownnum];
                    }
                }
            }
        }
    }
    public void TimeDownAD()
    {
        // Calls the "buy" method on the current Android activity through the Unity player class
        // with an integer argument; this only works in an Android build.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 10);
    }
    public void TimeDownGiftGet(string j)
    {
        int timedownnum = PlayerPrefs.GetInt("timedownnum");
        // Records the claimed stage, which TimeDownBeginTest compares with "timedownnum" on the
        // next start.
        PlayerPrefs.SetInt("timedowngetnum", timedownnum);
        // Timed-gift skins start at index 37: stage n, clamped to 0 to 7, unlocks indexes 37 to n
        // + 36. Stage 3 unlocks 37, 38 and 39, and stage 0 unlocks none.
        timedownnum = Mathf.Clamp(timedownnum, 0, 7);
        timedownnum = timedownnum + 36;
        for (int i = 37; i <= timedownnum; i++)
        {
            skinLockImages[i].SetActive(false);
        }
        // The button stays grey and disabled until Update or TimeDownBeginTest finds the next
        // countdown finished.
        timeGiftButton.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
        timeGiftButton.GetComponent<Button>().enabled = false;

        // Stage 7 reaches index 43, the last timed skin, and hides the countdown block. Lower
        // stages show image n and restart the countdown; stage 3 shows timeDownTextures[3].
        if (timedownnum < 43)
        {
            timeDownImage.sprite = timeDownTextures[timedownnum - 36];
            timeDown.TimeDownBegin();
        }
        else
        {
            timeDowns.SetActive(false);
        }


    }
    public void SkinSystemOpen()
    {
        skinSystem.SetActive(true);
        gameModelButton.SetActive(false);
        skinButton.SetActive(false);
        gameBeginButton.SetActive(false);
        nameInput.gameObject.SetActive(false);
        moneyAD.NativeShowAD();
        setCloseSkinBtn(true);
        // Every skin is dimmed to 30% alpha. Only the saved choice, or skin 0 when nothing is
        // saved, is shown fully opaque.
        foreach (var item in skinImages)
        {
            item.color = new Color(1, 1, 1, 0.3f);
        }
        if (PlayerPrefs.HasKey("SkinChooseNum"))
        {
            int skinChooseNum = PlayerPrefs.GetInt("SkinChooseNum");
            skinImages[skinChooseNum].color = new Color(1, 1, 1, 1);
        }
        else
        {
            skinImages[0].color = new Color(1, 1, 1, 1);
        }
    }
    public void SkinSystemClose()
    {
        skinButton.SetActive(true);
        nameInput.gameObject.SetActive(true);
        skinSystem.SetActive(false);
        gameModelButton.SetActive(true);
        gameBeginButton.SetActive(true);
        moneyAD.NativeCloseAD();
    }
    public void SkinChoose()
    {
        // An inactive lock image means the skin is available, so the highlight and the saved
        // choice move to the scroll's current index. For a locked skin, moneyAD.InsertAD is called
        // instead and nothing is saved.
        if (skinLockImages[skinScroll.chooseNum].activeSelf == false)
        {
            foreach (var item in skinImages)
            {
                item.color = new Color(1, 1, 1, 0.3f);
            }
            skinImages[skinScroll.chooseNum].color = new Color(1, 1, 1, 1);
            PlayerPrefs.SetInt("SkinChooseNum", skinScroll.chooseNum);
            skinIntroduce.sprite = skins[skinScroll.chooseNum];
        }
        else
        {
            moneyAD.InsertAD();
        }
        // The panel closes in both cases.
        SkinSystemClose();
    }
    public void QiandaoDay()
    {
        int qiandaonum = 0;
        if (!PlayerPrefs.HasKey("qiandaonum"))
        {
            //如果没有签到天数，那么一定没有签到时间，因此要设置签到日期为今天
            System.DateTime nowTime = System.DateTime.Now;
            // The date is stored as a short date string in the current culture, and QiandaoDay
            // reads it back with Convert.ToDateTime, which also uses the current culture.
            string time = nowTime.ToShortDateString();
            // Until QianDaoQueren stores a count, every start takes this branch and stores today's
            // date again.
            PlayerPrefs.SetString("qiandaotime", time);


            //签到框出现
            qianDaoSys.SetActive(true);
        }
        else if (PlayerPrefs.HasKey("qiandaotime") && PlayerPrefs.HasKey("qiandaonum"))
        {
            qiandaonum = PlayerPrefs.GetInt("qiandaonum");
            // A stored count of 6 or more no longer shows the panel.
            if (qiandaonum < 6)
            {
                string qiandaotime = PlayerPrefs.GetString("qiandaotime");
                System.DateTime sampleDate = System.Convert.ToDateTime(qiandaotime);
                System.DateTime nowTime = System.DateTime.Now;
                System.TimeSpan differenceValue = nowTime.Subtract(sampleDate);

                //获取当前时间和签到时间的天数
                int d = differenceValue.Days;
                // TimeSpan.Days counts whole days from the stored date's midnight, so a date
                // stored yesterday gives 1 at any time today, and a date stored today gives 0.
                if (d >= 1)
                {
                    qianDaoSys.SetActive(true);
                    // This incremented count is local only; QianDaoQueren saves the count. A
                    // stored count of 2 becomes 3 here, shows unlock images 0 to 2 and sets
                    // dayImages[3].
                    qiandaonum = qiandaonum + 1;
                    for (int i = 0; i < qiandaonum; i++)
                    {
                        unLockImages[i].SetActive(true);
                    }

                    string todaytime = nowTime.ToShortDateString();
                    // Today's date is saved before confirmation, so reopening later the same day
                    // does not show the panel again.
                    PlayerPrefs.SetString("qiandaotime", todaytime);

                    todayImage.sprite = dayImages[qiandaonum];
                }
            }
        }


    }
    public void QiandaoAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 9);
    }
    public void QianDaoQueren(string i)
    {
        int qiandaonum = 0;
        // The first confirmation stores 0, so the stored count is the zero-based index of the
        // latest claimed day.
        if (!PlayerPrefs.HasKey("qiandaonum"))
        {
        }
        else
        {
            qiandaonum = PlayerPrefs.GetInt("qiandaonum");
            qiandaonum = qiandaonum + 1;
        }
        PlayerPrefs.SetInt("qiandaonum", qiandaonum);
        unLockImages[qiandaonum].SetActive(true);
        // The panel closes one second after confirmation.
        StartCoroutine(QianDaoConfirm());

        // Check-in skins begin at index 7, matching SkinTest: a count of 3 unlocks indexes 7 to
        // 10.
        qiandaonum = qiandaonum + 7;
        for (int j = 7; j <= qiandaonum; j++)
        {
            skinLockImages[j].SetActive(false);
        }

    }
    public void QianDaoQuit()
    {
        qianDaoSys.SetActive(false);
    }
    IEnumerator QianDaoConfirm()
    {
        yield return new WaitForSeconds(1);
        qianDaoSys.SetActive(false);
    }
    public void LevelSystemTest()
    {
        if (!PlayerPrefs.HasKey("levelnum"))
        {
            levelTexture.sprite = levelImages[0];
            PlayerPrefs.SetInt("levelnum", 0);
        }
        else if (PlayerPrefs.HasKey("levelnum"))
        {
            int levelnum = PlayerPrefs.GetInt("levelnum");
            int level = 0;
            // Keeps the last threshold reached; 60 points passes 0, 20 and 50, which gives level
            // 2.
            for (int i = 0; i < levelNum.Length; i++)
            {
                if (levelnum >= levelNum[i])
                {
                    level = i;
                }
            }
            // The bar shows the points as a fraction of the next threshold, not of the gap between
            // thresholds: 60 points gives 60/90 ≈ 0.67 and the text "60/90".
            if (level < 11)
            {
                levelTexture.sprite = levelImages[level];
                int nextlevelnum = levelNum[level + 1];
                levelSlider.value = (float)levelnum / nextlevelnum;
                levelText.text = levelnum + "/" + nextlevelnum;
            }
            else
            {
                // 770 points or more reach level 11, the last entry, which has no next threshold.
                levelTexture.sprite = levelImages[11];
                levelSlider.value = 1;
                levelText.text = "最高级！";
            }

        }
    }
    public void TimeGiftOpen()
    {
        timeGift.SetActive(true);
    }
    public void TimeGiftClose()
    {
        timeGift.SetActive(false);
    }
    void RangeWardTestADOnOff()
    {
        // A missing "ADOnOff" key is treated like any value other than 1, so the random reward
        // check runs.
        if (PlayerPrefs.HasKey("ADOnOff"))
        {
            int adonoff = PlayerPrefs.GetInt("ADOnOff");
            if (adonoff != 1)
            {
                RangeWardTest();
            }
        }
        else
        {
            RangeWardTest();
        }
    }
    void RangeWardTest()
    {
        // Runs only when "rangWardOn" is 1. The flag is cleared at the end in every case, so each
        // time it is set gives exactly one check.
        if (PlayerPrefs.HasKey("rangWardOn"))
        {
            int rangwardon = PlayerPrefs.GetInt("rangWardOn");
            if (rangwardon == 1)
            {
                if (!PlayerPrefs.HasKey("rangeNum"))
                {
                    // The first time through only creates the counter, so no reward appears on
                    // that visit.
                    PlayerPrefs.SetInt("rangeNum", 0);
                }
                else
                {
                    int rangenum = PlayerPrefs.GetInt("rangeNum");
                    if (rangenum < 9)
                    {
                        rangeWard.SetActive(true);
                        // Reward skins start at index 27: counter 0 shows skins[27], and counter 8
                        // shows skins[35], the last before the limit of 9.
                        rangeWardImage.sprite = skins[rangenum + 27];
                    }
                }
                // The ad is requested whenever the flag was 1, whether or not a reward was shown.
                moneyAD.InsertAD();
            }
        }
        PlayerPrefs.SetInt("rangWardOn", 0);
    }
    public void RangeWardGet(string i)
    {
        int rangeNum = PlayerPrefs.GetInt("rangeNum");
        // Advancing the counter makes the next random reward in RangeWardTest show the following
        // skin.
        rangeNum = rangeNum + 1;
        PlayerPrefs.SetInt("rangeNum", rangeNum);
        rangeWard.SetActive(false);
        rangeQuitButton.SetActive(false);
    }
    public void RangeWardADGet()
    {
        // Same Android "buy" call as TimeDownAD, with a different integer argument.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 14);
    }
    public void RangeWardQuit()
    {
        rangeWard.SetActive(false);
        rangeQuitButton.SetActive(false);
    }

    public void closeModel()
    {
        // Hides only the close button and the native ad; modelIsOpen stays true, so the panels
        // stay on screen until GameModelClose.
        setCloseModelBtn(false);
        moneyAD.NativeCloseAD();
    }
    public void setCloseModelBtn(bool isb)
    {
        closeModelBtn.gameObject.SetActive(isb);
    }

    public void closeSkin()
    {
        setCloseSkinBtn(false);
        moneyAD.NativeCloseAD();
    }
    public void setCloseSkinBtn(bool isb)
    {
        closeSkinBtn.gameObject.SetActive(isb);
    }
}
