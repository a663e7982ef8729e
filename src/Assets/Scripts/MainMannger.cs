/*
 * Runs one round of the eating game. It picks a mode from the stored "GameMode" preference and
 * shows a five-second loading screen with staggered progress bars. Each frame it then counts down
 * the timer, re-ranks all players every 1.5 seconds, moves the crown onto the leader, points
 * arrows at the nearest smaller enemy and the nearest falling air-drop box, and flies an air-drop
 * plane once. Scores come from the PlayControl and EnemyAI components, and enemyList and
 * enemynameList are kept index-aligned so each enemy can be paired with its name. When the timer
 * runs out or a leader passes 505 in life mode, the code writes rewards and records to PlayerPrefs
 * and pauses play with Time.timeScale 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fields are grouped by feature under Header labels. Most UI and object references must be
/// assigned in the Inspector, because the code uses them directly.
/// </summary>
public class MainMannger:MonoBehaviour {
	//倒计时
	private float timeDown=120;
	/// <summary>
	/// timeDown counts the seconds left. It starts at 120 for classic mode, is set to 180 when
	/// speed mode begins and to 60 on a revive, and Update shows it here as mm:ss.
	/// </summary>
	public Text timeDomnText;
	public GameObject timeDomnBg;
    //play
    public GameObject play;

	//敌人相关
	public GameObject enenmySystem;
	public GameObject crown;
	/// <summary>
	/// The crown follows this Transform. It starts on the player, and Rank moves it to whoever
	/// leads.
	/// </summary>
	private Transform crownTarge;
	/// <summary>
	/// EnemyInfor fills this with the active "enemy" children. Entry i here matches entry i in
	/// enemynameList.
	/// </summary>
	public List<GameObject> enemyList;

	/// <summary>
	/// Names are drawn from enenmyName without repeats, one for each entry of enemyList.
	/// </summary>
	public List<string> enemynameList;
	//排行榜
	public Text[] rankTexts;
	public GameObject rank4;
	public Text playRankText;
    //排名信息
    PlayInfor Infor;

	/// <summary>
	/// This is the pool of display names for enemies. EnemyInfor needs at least as many names as
	/// there are active enemies, since each draw removes one name.
	/// </summary>
	string[] enenmyName=new string[] {"可爱的琳琳"
		,"想养一只猫"
		,"不准吃我"
		,"兄弟别跑了"
		,"克星"
		,"树是我的"
		,"房子吃不下了"
		,"打个响指"
		,"灵修夫妇"
		,"抱走夜神大大"
		,"抓根宝来了"
        ,"乖乖站好别动"
        ,"静"
        ,"且听风吟"
        ,"富贵且帅气"
        ,"大吉大利"
        ,"今晚吃鸡"
        ,"情殇离愁"
        ,"黑梦"
        ,"麻辣香锅"
        ,"萌萌小师妹"
        ,"日常摸鱼"
        ,"天香碎梦"
        ,"繁花易落"
        ,"乡愁离愁"
        ,"往后余生相伴"
        ,"伏地魔在此"
        ,"没有三级头"
        ,"爱狐妖的和尚"
        ,"梦醒时分"
        ,"樱花树下的你"
        ,"余生只爱你"
        ,"勉强的微笑"
        ,"刻骨铭心的痛"
        ,"要么爱要么恨"
        ,"离殇诉衷肠"
        ,"缘深缘浅缘散"
        ,"一生一世一人"
        ,"三世桃花为你"
        ,"且萌且呆"
        ,"为了中国梦"
        ,"努力变大"
        ,"就是欺负你"
        ,"我上面有人"
        ,"缕缕相思成画"
        ,"佳人檐下抚琴"
        ,"凤凰涅磐"
        ,"唯求一生一世"
        ,"明月依旧"
        ,"浮生未歇"
        ,"一曲伶仃谣"
        ,"眉间雪落"
        ,"牵丝戏无悔"
        ,"霁夜品新茶"
        ,"风雨潇潇"
        ,"琴心已死"
        ,"女装大佬何在"
        ,"温润如玉"
        ,"幽狐月下行"
        ,"空山听鸟语"
        ,"燕都听旧事"
        ,"为你倾尽天下"
        ,"忘了带手机"
        ,"风雨行"
        ,"厚德载物"
        ,"竹马弄青梅"
        ,"落花伴流水"
        ,"往事成灰"
        ,"皎若云间月"
        ,"愿得一人心"
        ,"为你守候千年"
        ,"杜鹃泣血"
        ,"花谢花飞"
        ,"袅袅玉生烟"
        ,"书画三千里"
        ,"依井盼归堂"
        ,"煮酒论天下"
        ,"前尘事已定"
        ,"落尽尘世繁华"
        ,"聚散离愁再逢"
    };
	//排名刷新计时
	float rankTime=0;
	//等级
	int[] levels=new int[] {20,10,5,5,2,1,1};
	/// <summary>
	/// Holds the player's zero-based rank from the latest Rank call, or 6 before the first ranking.
	/// ClassicOver uses it to index levels, where index 0 earns 20 and index 2 earns 5; any rank
	/// past the end of levels earns 1.
	/// </summary>
	int playRank=6;
	//结束界面刷新地图
	[Header("游戏结束")]
	public Text[] gameOverRankTexts;
	public Text noTimeText;
	public Text beEatText;
    public GameObject Gaming;
    //页面
    public GameObject classicGameOver;
    public GameObject lifeGameOver;
    //按钮
    public Button classicGOBtn;
    public Button lifeGOBtn;
    public AudioSource bgMusic;


    //模式
    [Header ("GameMode")]
    string modelName;
    /// <summary>
    /// ModelTest sets these mode flags. classModelOn and speedModelOn are cleared when their timer
    /// ends, so the end logic runs only once.
    /// </summary>
    public bool classModelOn=false;
    public bool lifeModelOn=false;
    public bool speedModelOn=false;
    /// <summary>
    /// speedModelOn2 is set in speed mode and not cleared by this class. Update checks it, so Rank
    /// stays off even while speedModelOn is false during the end screen.
    /// </summary>
    public bool speedModelOn2=false;
    
    //速度模式
    [Header ("速度模式")]
    public GameObject speedModel;
    public Text nowPercent;
    public Text mostHighPercent;
    public Text overPercent;
    public GameObject scoreRank;
    public GameObject canBeEat;
    /// <summary>
    /// The number of eatable children of canBeEat, counted once in SpeedModelBegin. It is the
    /// divisor for the eaten percentage.
    /// </summary>
    int maxEatnum=0;

    //速度模式滑块
    public Slider speedSlider;
    public Slider speedOverSlider;

    //速度模式结束UI
    public GameObject speedGameOver;
    /// <summary>
    /// The last integer percentage from SpeedModelGaming. SpeedModelOver reads it for the record
    /// and the reward.
    /// </summary>
    int eatPercent=0;
    public Text rewardText;
    public Button speedGOBtn;


    //求生模式
    //物体
    [Header ("求生模式")]
    public GameObject[] moreEnemyPlayer;



    //皮肤系统
    [Header ("皮肤系统")]
    public SpriteRenderer playSkin;
    /// <summary>
    /// Indexed by SkinChooseNum. LoaingPlay draws random indices 0–43 and UseRangeWard uses 26 plus
    /// rangeNum, so the array must hold enough sprites for both.
    /// </summary>
    public Sprite[] skins;

    //随机奖励
    [Header ("随机奖励")]
    public GameObject rangWard;
    public Image rangSkinImage;
    /// <summary>
    /// Preview sprites for the random reward, indexed by rangeNum from 0 to 8.
    /// </summary>
    public Sprite[] rangImages;
    public GameObject usePriceButton;
    public GameObject getPriceButton;
    public GameObject quitPriceButton;



    [Header ("目标指向")]
    public GameObject pointEnemy;

    [Header ("地图旋转,位置随机")]
    public GameObject map;
    public Transform[] playPosList;

    //广告
    [Header ("广告")]
    public MoneyAD moneyAD;

    //空投礼包
    [Header ("空投礼包")]
    public Text airDropText;
    public GameObject airPlane;
    /// <summary>
    /// Seconds since the air-drop logic started. It only ever grows, so the 30–31 second trigger
    /// fires once per scene load.
    /// </summary>
    float airDropTime=0;
    bool airTextCanMove=false;
    /// <summary>
    /// airTextCanMove and airPlaneCanMove gate the two animations. airCanDrop makes boxes spawn
    /// only once per flight.
    /// </summary>
    bool airPlaneCanMove=false;
    bool airCanDrop;

    /// <summary>
    /// Spawned air-drop boxes still tracked for the pointer. AirDropBoxFind removes the ones that
    /// have landed.
    /// </summary>
    public List<GameObject> airBoxs=new List<GameObject>();
    /// <summary>
    /// The nearest airborne box that airPos points at, or null when there is none.
    /// </summary>
    GameObject airBox;
    float boxRefreshTime=0;
    public GameObject airPos;


    public AudioSource airAudio;
    public Transform[] airDropPos;
    public GameObject[] airDropBoxs;


    public Transform[] hideSkinDropPos;
    public GameObject hideSkinDropBox;

    public GameObject rangeWardButton;



    //加载界面
    [Header ("载入界面")]
    public GameObject loadUI;
    public Text[] loadEnemyName;
    public Slider loadslider;
    public Text loadNumText;
    public Text tipText;
    /// <summary>
    /// Seconds since the scene started. The loading screen runs while this is at most 5, and speed
    /// mode sets it to 6 to skip loading.
    /// </summary>
    public float loadTime=0;
    /// <summary>
    /// Time since the loading tip last changed.
    /// </summary>
    float tipTime=0;

    
    string[] tipTexts=new string[]{
        "先吃小的才能变大。",
        "变大了就能吃大的。",
        "小心比你大的玩家哦，他们回来吃你的。",
        "看到比你小的玩家，别客气，吃掉他们。",
        "听到飞机的声音，就赶紧去路上看看。",
        "飞机会携带空投道具，会获得很厉害的buff哦。"
    };
    //玩家载入
    public Slider[] loadPlayerSliders;
    public Text[] loadTimeTexts;
    public GameObject[] loadTimeDowns;
    public GameObject[] loadSkins;
    public SpriteRenderer[] enemySkins;

    /// <summary>
    /// Progress for each loading slot on a 0–300 scale: slot 0 is the player and slots 1–8 are
    /// enemies. The parallel arrays are indexed by this list's count, so each needs at least nine
    /// entries.
    /// </summary>
    List<int> loadTimeNum=new List<int>{0,0,0,0,0,0,0,0,0};


    //五星好评
    [Header ("五星好评")]
    public GameObject fiveStarGood;
    

	
	// Use this for initialization
	void Start () {

        //地图旋转
        MapControl();


		// Start places the map and player first. ModelTest must run before the speedModelOn check,
		// so speed mode skips naming enemies (SpeedModelBegin switches its enemy system off).
		crownTarge=play.transform;
        //模式测试
        ModelTest();

        if(!speedModelOn){
        //补充敌人信息
		EnemyInfor ();
        }


        //皮肤选择
        Skinchoose();

		moneyAD.BannerAD();

	}
	
	// Update is called once per frame
	void Update () {




		// Update splits on loadTime. After 5 seconds the round runs, between 0.2 and 5 seconds
		// only the loading screen advances, and in the first 0.2 seconds nothing happens.
		loadTime+=Time.deltaTime;
		if (loadTime>5) {
            if (loadUI.activeSelf)
            {
                loadUI.SetActive(false);
            }

            //倒计时
            if (classModelOn||speedModelOn)
            {
				timeDown-=Time.deltaTime;
				// The cast applies before the division, so 125.7 seconds becomes 125 and shows as
				// "02:05".
				timeDomnText.text=string.Format("{0:d2}:{1:d2}",(int)timeDown/60,(int)timeDown%60);
				// Each end branch clears its own mode flag, so its game-over path runs only once.
				if (timeDown<0&&classModelOn) {
                    Gaming.SetActive(false);
					classicGameOver.SetActive(true);
					classModelOn=false;
					ClassicOver ();
				}
                if (timeDown<0&&speedModelOn) {
                    Gaming.SetActive(false);
                    speedModelOn=false;
                    SpeedModelOver();
                }
			}

			//排名测试
			rankTime+=Time.deltaTime;

            
            // Ranking is throttled to once every 1.5 seconds and skipped in speed mode.
            if (rankTime > 1.5f&&!speedModelOn2)
            {
				Rank ();
				rankTime=0;
			}
			//皇冠
			crown.transform.Rotate (Vector3.up*200*Time.deltaTime);
			// The crown spins 200 degrees per second and eases toward a fixed offset above its
			// target. With a factor of 40*deltaTime, at 60 fps it closes about two thirds of the
			// gap each frame.
			crown.transform.position=Vector3.Lerp(crown.transform.position,crownTarge.transform.position+new Vector3(-0.068f,0.263f,-0.045f),40*Time.deltaTime);
			// Scale uses only the target's x scale, so the crown grows uniformly with the leader.
			crown.transform.localScale=new Vector3(crownTarge.transform.localScale.x*0.3f,crownTarge.transform.localScale.x*0.3f,crownTarge.transform.localScale.x*0.3f);
            
            //寻找比自己小的player
            FindSmallerEnemy();



            //空投
            AirDrop();



            //玩家针对空投宝箱
            AirDropBoxFind();

            
        }else if (loadTime > 0.2f&&loadTime<=5) {
            // The slider fills over the five seconds; for example, 2.5 s gives 0.5.
            loadslider.value=loadTime/5;
            if (classModelOn)
            {
                // These counts come from elapsed time alone. Classic mode reaches 10/10 and life
                // mode 19/19 at 5 seconds; for example, 2.6 s shows 5/10.
                loadNumText.text=(int)(loadTime*2)+"/10";
            }
            if (lifeModelOn)
            {
                loadNumText.text=(int)(loadTime*3.8f)+"/19";
            }

            //文本随机刷新
            tipTime+=Time.deltaTime;
            if (tipTime>1.5f)
            {
                // Random.Range with int bounds excludes the upper bound, so every drawn index is
                // valid.
                int x=Random.Range(0,tipTexts.Length);
                tipText.text=tipTexts[x];
                tipTime=0;
            }
            // Advances the per-slot loading bars once per frame.
            LoaingPlay();
        }


	}












    //补充敌人信息
    public void EnemyInfor()
    {

        // Only active children tagged "enemy" are collected into the shared list.
        foreach (Transform t in enenmySystem.transform)
        {
            if (t.tag == "enemy"&&t.gameObject.activeSelf)
            {
                enemyList.Add(t.gameObject);
            }
        }



        if (enemyList.Count>0)
        {
            // Copying the names into a working list lets each pick be removed, so no two enemies
            // share a name.
            List<string> nameList=new List<string>();
            foreach(string a in enenmyName){
                nameList.Add(a);
            }
            for (int i = 0; i < enemyList.Count; i++)
            {
                int x=Random.Range (0,nameList.Count);
                enemynameList.Add(nameList[x]);
                nameList.RemoveAt(x);
            }
        }


		// Writes each name onto the enemy's EnemyAI label. Rank later finds the leader by matching
		// this label text.
		for(int i=0;i<enemyList.Count;i++){
			enemyList [i].GetComponent<EnemyAI>().enemyNameText.text=enemynameList [i];
		}
    }







    //排名计算
    public void Rank()
    {



        // Builds a score list from enemyList and enemynameList and adds the player under the
        // stored "playName". It then sorts the list and refreshes the leaderboard, the player's
        // rank, the crown target and the life-mode finish.
        List<PlayInfor> rankList=new List<PlayInfor>();
        for (int i = 0; i < enemyList.Count; i++)
        {
            PlayInfor tempInfor=new PlayInfor();
            tempInfor.name=enemynameList[i];
            GameObject enemytemp=enemyList[i];
            tempInfor.score=enemytemp.GetComponent<EnemyAI>().scores;
            rankList.Add(tempInfor);
        }

        PlayInfor playInfor=new PlayInfor();
        playInfor.name=PlayerPrefs.GetString("playName");
        playInfor.score=play.GetComponent<PlayControl>().scores;

        rankList.Add(playInfor);

        // The comparator sorts by score, highest first. List.Sort is not stable, so tied scores
        // may swap order between refreshes.
        rankList.Sort((left,right)=>{

            if (left.score<right.score)
            {
                return 1;
            }else if(left.score==right.score){
                return 0;
            }
            else if(left.score>right.score){
                return -1;
            }
            return 0;
        });

        // This loop needs rankList to have at least as many entries as rankTexts. Every row is
        // reset to white before the player's row is tinted.
        for (int i = 0; i < rankTexts.Length; i++)
        {
            rankTexts[i].text=rankList[i].score+"吨  "+rankList[i].name;
            rankTexts[i].color=new Color(1,1,1,1);
        }



        foreach(PlayInfor m in rankList){
            

            // The player is found by name. playRank and the "rank/total" text use the zero-based
            // index; for example, index 4 with 10 enemies shows "5/11".
            if (m.name==PlayerPrefs.GetString("playName"))
            {
                int num=rankList.IndexOf(m);
                playRank=num;
                playRankText.text=(num+1)+"/"+(enemyList.Count+1);
                // Below third place, the player gets the extra fourth row in yellow. Otherwise
                // their own top-three row is tinted and rank4 is hidden.
                if (num > 2)
                {
                    rank4.SetActive(true);
                    rankTexts[3].text=m.score+"吨  "+m.name;
                    rankTexts[3].color=new Color(1,0.9761f,0,1);
                }else{
                    rank4.SetActive(false);
                    rankTexts[num].color=new Color(1,0.9761f,0,1);
                }
                if (num==0)
                {
                    crownTarge=play.transform;
                }else{
                    // When an enemy leads, it is found by comparing its label to the top name,
                    // which relies on the names being unique.
                    foreach(GameObject g in enemyList){

                        string name=g.GetComponent<EnemyAI>().enemyNameText.text;
                        if (name==rankList[0].name)
                        {
                            crownTarge=g.transform;
                        }
                    }
                }
            }
        }
        //求生模式结束
        if (rankList[0].score>505&&lifeModelOn)
        {
            // Any entry, player or enemy, scoring past 505 ends life mode. Clearing the flag makes
            // this fire only once.
            LifeModelRankGameOver();
            lifeModelOn=false;
        }
    }


    

    /// <summary>
    /// At the end of a classic round, this rebuilds the final ranking for gameOverRankTexts and
    /// adds a levelnum reward based on playRank from the last Rank call. A first place also counts
    /// toward maxLevelNum. It then opens the random reward, lowers the music, pauses time and may
    /// show the rating prompt.
    /// </summary>
    public void ClassicOver()
    {
        List<PlayInfor> rankList=new List<PlayInfor>();
        for (int i = 0; i < enemyList.Count; i++)
        {
            PlayInfor tempInfor=new PlayInfor();
            tempInfor.name=enemynameList[i];
            GameObject enemytemp=enemyList[i];
            tempInfor.score=enemytemp.GetComponent<EnemyAI>().scores;
            rankList.Add(tempInfor);
        }

        PlayInfor playInfor=new PlayInfor();
        playInfor.name=PlayerPrefs.GetString("playName");
        playInfor.score=play.GetComponent<PlayControl>().scores;

        rankList.Add(playInfor);

        rankList.Sort((left,right)=>{
            if (left.score<right.score)
            {
                return 1;
            }
            else if(left.score==right.score)
            {
                return 0;
            }
            else if(left.score>right.score)
            {
                return -1;
            }
            return 0;
        });

        for (int i = 0; i < gameOverRankTexts.Length; i++)
        {
            gameOverRankTexts[i].text=rankList[i].score+"吨 "+rankList[i].name;
        }

		int levelnum=PlayerPrefs.GetInt ("levelnum");

		// For example, playRank 1 adds 10, and any rank past the end of levels adds 1.
		if (playRank<levels.Length) {
			levelnum+=levels [playRank];
			PlayerPrefs.SetInt ("levelnum", levelnum);
		} else {
			levelnum+=1;
			PlayerPrefs.SetInt ("levelnum", levelnum);
		}
		

        //最大关卡数修改
        if (playRank == 0)
        {
            // The first win creates the key at 1; later wins increment it.
            if (!PlayerPrefs.HasKey("maxLevelNum"))
            {
                PlayerPrefs.SetInt("maxLevelNum",1);
            }
            else
            {
                int a=PlayerPrefs.GetInt("maxLevelNum");
                a++;
                PlayerPrefs.SetInt("maxLevelNum",a);
            }
        }




        RangeWard();
        bgMusic.volume=0.4f;
        // RangeWard sets timeScale back to 1 once all rewards are unlocked, so this line runs
        // after it to keep the round paused.
        Time.timeScale=0;

        FiveStarOpen();

    }

    //求生模式杀死所有玩家结束
    public void LifeModelRankGameOver(){
        // Reuses the classic scoring and panels, then replaces the notice text and shows the
        // classic game-over panel.
        ClassicOver();
        noTimeText.text="已有玩家成功登顶！";
        classicGameOver.SetActive(true);
    }
    //求生模式被吃结束
    public void LifeModelEatOver(){
        // Shows the player's one-based rank from the last ranking, shows a native ad, lowers the
        // music and pauses time.
        lifeGameOver.SetActive(true);
        moneyAD.NativeShowAD();
        beEatText.text=(playRank+1)+"";
        bgMusic.volume=0.4f;
        Time.timeScale=0;
    }



    //模式检测
    public void ModelTest(){
        
        // The GameMode string turns on the matching mode. An unknown value leaves all flags off,
        // so no countdown runs.
        modelName=PlayerPrefs.GetString("GameMode");

        if (modelName=="mode1_jingdian")
        {
            classModelOn=true;
            loadUI.SetActive(true);
        }
        if (modelName=="mode2_qiusheng")
        {
            // Life mode has no timer, so the clock is hidden. The extra enemies are switched on
            // here so they are already active when EnemyInfor runs.
            timeDomnText.gameObject.SetActive(false);
            timeDomnBg.SetActive(false);
            lifeModelOn=true;
            foreach(GameObject p in moreEnemyPlayer){
                p.SetActive(true);
            }
            loadUI.SetActive(true);
        }
        if (modelName=="mode3_sudu")
        {


            speedModelOn=true;
            speedModelOn2=true;
            SpeedModelBegin();
            // Setting loadTime above 5 skips Update's loading branch entirely.
            loadTime=6;
        }
    }



    //速度模式

    public void SpeedModelBegin(){
        //倒计时3min
        timeDown=180;
        // Shows the speed-mode UI and hides the ranking, the rank text and the enemy system. The
        // timer becomes 180 seconds.
        speedModel.SetActive(true);
        scoreRank.SetActive(false);
        enenmySystem.SetActive(false);
        playRankText.gameObject.SetActive(false);
        //可吃物体判断

        if (PlayerPrefs.HasKey("MostPercent"))
        {
            // The best percentage is shown only if one has been saved.
            int a=PlayerPrefs.GetInt("MostPercent");
            mostHighPercent.text="最高分:"+a+"%";
        }





        foreach(Transform t in canBeEat.transform){

            // Only these tags count as eatable. SpeedModelGaming uses the same list, so the
            // percentage can reach 100.
            if (t.tag == "1S"||t.tag == "2S"||t.tag == "3S"||t.tag == "4S"||t.tag == "5S"||t.tag == "6S"||t.tag == "car"||t.tag == "human")
            {
                maxEatnum++;
            }
        }



        FiveStarOpen();





    }
    /// <summary>
    /// Recounts the eatable objects on each call, treating any that are below y -1 as eaten.
    /// </summary>
    public void SpeedModelGaming(){



        //进度计算
        int a=0;
        foreach(Transform t in canBeEat.transform){

            if (t.position.y < -1)
            {
                if (t.tag == "1S"||t.tag == "2S"||t.tag == "3S"||t.tag == "4S"||t.tag == "5S"||t.tag == "6S"||t.tag == "car"||t.tag == "human")
                {
                    a++;
                }
            }
           


        }
        
        // Integer math truncates; for example, 37 eaten out of 120 gives 3700/120 = 30%.
        int num = a * 100 / maxEatnum;

        eatPercent = num;
        overPercent.text=num+"%";
        nowPercent.text=num+"%";
        float sliderNum=num/100.0f;
        speedSlider.value=sliderNum;
        speedOverSlider.value=sliderNum;

    }
    //速度模式复活按钮
    public void SpeedModelRelifeButton(){
        // Calls the current Android activity's "buy" method with code 11 through Unity's Java
        // bridge, then closes the native ad.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = unity.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy",new object[] { 11 });
        moneyAD.NativeCloseAD();
    }
    //解锁复活
    public void SpeedModelRelife(string i){
        // Revives the player: resumes time and music, hides the end panel and grants 60 more
        // seconds. Setting speedModelOn again restarts the countdown in Update.
        bgMusic.volume=1.0f;
        Time.timeScale=1.0f;
        speedGameOver.SetActive(false);
        timeDown=60;
        Gaming.SetActive(true);
        speedModelOn=true;
    }



















    //速度模式结束
    public void SpeedModelOver(){
        // At the end of speed mode, this saves a new best percentage, grants levelnum by tier and
        // shows the amount, then opens the random reward and an interstitial ad.
        bgMusic.volume=0.4f;
        speedGameOver.SetActive(true);
        moneyAD.NativeShowAD();
        //判断最高分
        int mostPercent=PlayerPrefs.GetInt("MostPercent");
        // GetInt returns 0 when the key is missing, so the first run records any positive
        // percentage.
        if (eatPercent>mostPercent)
        {
            PlayerPrefs.SetInt("MostPercent",eatPercent);
        }
        //奖励
        int rewardNum=0;

        // Tiers are: under 40% gives 1, 40–59 gives 5, 60–69 gives 10, 70–79 gives 20, 80–89 gives
        // 30, and 90 or more gives 50. For example, 65% grants 10.
        if (eatPercent<40)
        {
            rewardNum=1;
        }else if(eatPercent>=40&&eatPercent<60){
            rewardNum=5;
        }else if(eatPercent>=60&&eatPercent<70){
            rewardNum=10;
        }else if(eatPercent>=70&&eatPercent<80){
            rewardNum=20;
        }else if(eatPercent>=80&&eatPercent<90){
            rewardNum=30;
        }else if(eatPercent>=90){
            rewardNum=50;
        }
        int a=PlayerPrefs.GetInt("levelnum");
        a+=rewardNum;
        PlayerPrefs.SetInt("levelnum",a);
        rewardText.text=rewardNum+"";
        RangeWard();
        bgMusic.volume=0.4f;
        moneyAD.InsertAD();
    }




    //皮肤选择
    public void Skinchoose(){
        // A missing SkinChooseNum reads as 0, which selects the first skin.
        int a=PlayerPrefs.GetInt("SkinChooseNum");
        playSkin.sprite=skins[a];
    }





    //结束页面按钮
    public void ContinuButton(){
        // LoadScene switches scenes at the end of the frame, so the following lines still run.
        // rangWardOn is stored for the next scene.
        SceneManager.LoadScene("Begin");
        PlayerPrefs.SetInt("rangWardOn",1);
        moneyAD.NativeCloseAD();
    }

    //随机开关

    private void RangeWardOnOff(){
        // Opens the random reward unless ADOnOff is stored as 1.
        if (PlayerPrefs.HasKey("ADOnOff"))
        {
            int a=PlayerPrefs.GetInt("ADOnOff");
            if (a!=1)
            {
                RangeWard();
            }
        }else{
            RangeWard();
        }
    }
    //随机奖励
    public void RangeWard(){
        // rangeNum counts the reward skins already claimed. The panel previews the next skin until
        // nine are claimed; after that, time resumes and only an ad is shown.
        Time.timeScale=0;
        // The first call creates the counter at 0, previews the first reward and shows a native
        // ad.
        if (!PlayerPrefs.HasKey("rangeNum"))
        {
            PlayerPrefs.SetInt("rangeNum",0);
            rangWard.SetActive(true);
            rangSkinImage.sprite=rangImages[0];
            moneyAD.NativeShowAD();
        }else
        {
            int num=PlayerPrefs.GetInt("rangeNum");
            if (num<9)
            {
                rangWard.SetActive(true);
                rangSkinImage.sprite=rangImages[num];
            }else{
                Time.timeScale=1;
                moneyAD.NativeShowAD();
            }
        }
    }
    /// <summary>
    /// Uses the same Java bridge with code 12, then shows the native ad.
    /// </summary>
    public void RangeWardAD(){
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = unity.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy",new object[] { 12 });
        moneyAD.NativeShowAD();
    }
    /// <summary>
    /// Advances the claimed count and swaps the get button for the use button.
    /// </summary>
    public void RangeWardGet(string i){
        int num=PlayerPrefs.GetInt("rangeNum");
        num++;
        PlayerPrefs.SetInt("rangeNum",num);
        getPriceButton.SetActive(false);
        usePriceButton.SetActive(true);

    }
    public void UseRangeWard(){
        int num=PlayerPrefs.GetInt("rangeNum");
        // Reward skins start at index 26; for example, the first claim (rangeNum 1) applies
        // skins[27]. Saving SkinChooseNum makes it the skin in later rounds too.
        num+=26;
        playSkin.sprite=skins[num];
        PlayerPrefs.SetInt("SkinChooseNum",num);
        rangWard.SetActive(false);
        getPriceButton.SetActive(true);
        usePriceButton.SetActive(false);
        quitPriceButton.SetActive(false);

        rangeWardButton.SetActive(false);
        Time.timeScale=1;

    }
    /// <summary>
    /// Closes the panel without claiming anything, resumes time and hides the reward buttons.
    /// </summary>
    public void RangeWardClose(){
        rangWard.SetActive(false);
        Time.timeScale=1;
        getPriceButton.SetActive(true);
        usePriceButton.SetActive(false);
        quitPriceButton.SetActive(false);



        rangeWardButton.SetActive(false);
    }

    //目标锁定
    public void FindSmallerEnemy(){
        //只在正常模式启动
        if (!speedModelOn)
        {
            //当前玩家集合更像
            List<Transform> enemyList = new List<Transform>();
            // This local list shadows the enemyList field and is rebuilt every frame from the
            // active "enemy" children.
            foreach (Transform t in enenmySystem.transform)
            {
                if (t.tag == "enemy"&&t.gameObject.activeSelf)
                {
                    enemyList.Add(t);
                }
            }
            List<Transform> enemyPointList = new List<Transform>();
            if (enemyList.Count > 0)
            {
                // An enemy qualifies when the player's x scale exceeds its own by more than 1.9
                // (at scale 4, only enemies below 2.1) and it is still above y -0.1.
                foreach (Transform t in enemyList)
                {
                    //过滤与自己在同一级别的球
                    if (play.transform.localScale.x>t.localScale.x+1.9f)
                    {
                        //过滤被吃的球
                        if (t.position.y>-0.1f)
                        {
                            enemyPointList.Add(t);
                        }

                    }
                }
            }
            //过滤后列表中的比自己小的球中寻找最近的那个球

            float minDis = 1000;
            if (enemyPointList.Count>0)
            {
                // Starting from the first candidate means a target exists even if none is nearer
                // than the starting distance of 1000.
                Transform endTransform=enemyPointList[0];
                foreach (Transform t in enemyPointList)
                {
                    float distance = (t.transform.position - play.transform.position).magnitude;
                    if (distance < minDis)
                    {
                        minDis = distance;
                        endTransform = t;
                    }
                }
                //通过判断距离，展示目标点，展示barrel

                 
                //启动目标ui系统
                pointEnemy.SetActive(true);
                //位置计算
                Vector3 end = (endTransform.transform.position - play.transform.position).normalized;

                // The arrow sits 0.8 player scales out toward the target and 0.4 up, faces the
                // target and scales with the player.
                pointEnemy.transform.position = play.transform.position + end * play.transform.localScale.x * 0.8f + new Vector3(0, 0.4f, 0);
                pointEnemy.transform.localScale = new Vector3(play.transform.localScale.x * 0.3f, play.transform.localScale.x * 0.3f, play.transform.localScale.x * 0.3f);
                pointEnemy.transform.LookAt(endTransform);
            }else{
                pointEnemy.SetActive(false);
            }



        }










    }



    //地图随机
    public void MapControl(){
        // Random.Range(0,4) yields 0–3, so the map and the eatable objects turn together by 0, 90,
        // 180 or 270 degrees and stay aligned.
        int i=Random.Range (0,4);
        canBeEat.transform.eulerAngles=new Vector3(0,i*90,0);
        map.transform.eulerAngles=new Vector3(0,i*90,0);


        //随机游戏其实位置
        int num=Random.Range(0,playPosList.Length);
        // Takes x and z from a random spawn point but keeps the player's current height.
        Vector3 vec=new Vector3(playPosList[num].position.x,play.transform.position.y,playPosList[num].position.z);
        play.transform.position=vec;
    }


    //空投飞机

    public void AirDrop(){
        airDropTime+=Time.deltaTime;
        // The one-second window together with the flag starts the drop sequence once.
        if (airDropTime>30&&airDropTime<31&&!airTextCanMove) {
            airTextCanMove=true;
            airPlaneCanMove=true;
            airCanDrop=true;
        }
        if (airTextCanMove) {
            // The banner eases toward x 0, and after 33 seconds toward x -1100. Once it passes
            // -600 it jumps back to x 1200 and stops.
            airDropText.rectTransform.anchoredPosition3D=Vector3.Lerp(airDropText.rectTransform.anchoredPosition3D,new Vector3(0,220,0),3*Time.deltaTime);
            if (airDropTime>33||airDropTime>63) {
                airDropText.rectTransform.anchoredPosition3D=Vector3.Lerp(airDropText.rectTransform.anchoredPosition3D,new Vector3(-1100,220,0),3*Time.deltaTime);
            }
            if (airDropText.rectTransform.anchoredPosition3D.x<-600) {
                airDropText.rectTransform.anchoredPosition3D=new Vector3(1200,220,0);
                airTextCanMove=false;
            }
        }

        //出现空投
        if (airPlaneCanMove) {
            // The plane eases toward x -330. Passing -320 parks it at x 330, height 10, and stops
            // its movement.
            airPlane.transform.position=Vector3.Lerp(airPlane.transform.position,new Vector3(-330,2,0),0.5f*Time.deltaTime);
            if (airPlane.transform.position.x<-320) {
                airPlane.transform.position=new Vector3(330,10,0);
                airPlaneCanMove=false;
            }

            //启动空投
            if (airPlane.transform.position.x<100&&airCanDrop) {
                // Boxes drop on the first frame the plane is past x 100.
                AirDropBox();
                airCanDrop=false;
            }
        }

    }
    /// <summary>
    /// Plays the drop sound, spawns one random box prefab at each airDropPos and tracks it in
    /// airBoxs. Hidden-skin boxes spawn at each hideSkinDropPos only while rangeNum exists and is
    /// below 9, and they are not tracked.
    /// </summary>
    public void AirDropBox(){
        airAudio.Play();
        for(int i=0;i<airDropPos.Length;i++){
            int num=Random.Range (0,airDropBoxs.Length);
            GameObject box= GameObject.Instantiate(airDropBoxs[num],airDropPos[i].position,Quaternion.identity);
            airBoxs.Add(box);
        }
        //如果随机礼包没有解锁
        if (PlayerPrefs.HasKey("rangeNum"))
        {
            int num=PlayerPrefs.GetInt("rangeNum");
            if (num<9)
            {
                for(int i=0;i<hideSkinDropPos.Length;i++){
                    GameObject.Instantiate(hideSkinDropBox,hideSkinDropPos[i].position,Quaternion.identity);
                }
            }
        }
    }

    /// <summary>
    /// Every second, this removes landed boxes (y below 0) from airBoxs and retargets airBox to the
    /// nearest one still in the air. Between refreshes, the pointer keeps following the chosen box.
    /// </summary>
    public void AirDropBoxFind(){
        boxRefreshTime+=Time.deltaTime;
        if (airBoxs.Count > 0&&boxRefreshTime>1)
        {
            //数量大于0先把落地的删掉
            for (int i = 0; i < airBoxs.Count; i++)
            {
                if (airBoxs[i].transform.position.y < 0)
                {
                    airBoxs.RemoveAt(i);
                }
            }
            //删了之后还大于0
            if(airBoxs.Count>0){
                //找出空中离自己最近的那一个
                float dis=(play.transform.position-airBoxs[0].transform.position).magnitude;
                //先设置为第一个
                airBox=airBoxs[0];
                for (int i =0; i < airBoxs.Count; i++)
                {
                    //判断离自己距离小于最小距离的
                    float dis1 = (play.transform.position - airBoxs [i].transform.position).magnitude;
                    if (dis1 < dis)
                    {
                        dis = dis1;
                        airBox = airBoxs [i];
                    }
                }
            }else{
                //删了空的话就清空当前目标。
                airBox=null;
            }
            boxRefreshTime=0;
        }



        //位置进行刷新。
        if (airBox!=null)
        {
            // The pointer is hidden once the target box reaches the ground, until a refresh picks
            // another box.
            if (airBox.transform.position.y>0)
            {
                if (!airPos.activeSelf)
                {
                    airPos.SetActive(true);
                }
                Vector3 end = (airBox.transform.position - play.transform.position).normalized;
                float dis=(airBox.transform.position - play.transform.position).magnitude;
                // The pointer's distance grows with player size and box distance. For example,
                // scale 2 with the box 40 units away gives (1 + 0.6) × 1.6 = 2.56 units out, plus
                // 0.4 up.
                airPos.transform.position = play.transform.position + end * (play.transform.localScale.x/2.0f + dis*0.015f) * 1.6f + new Vector3(0, 0.4f, 0);
                //指针大小
                airPos.transform.localScale = new Vector3(play.transform.localScale.x * 0.3f, play.transform.localScale.x * 0.3f, play.transform.localScale.x * 0.3f);

                airPos.transform.LookAt(airBox.transform);
            }else{
                if (airPos.activeSelf)
                {
                    airPos.SetActive(false);
                }
            }
        }else{
            if (airPos.activeSelf)
            {
                airPos.SetActive(false);
            }
        }





    }

    /// <summary>
    /// Each frame, slot i gains 10 - i points until it reaches 300, so slot 0 finishes after 30
    /// frames and slot 8 after 150. Once a slot is full, its skin and name appear once.
    /// </summary>
    public void LoaingPlay(){
        //加载模块
        for (int i = 0; i < loadTimeNum.Count; i++)
        {
            if (loadTimeNum[i]<300)
            {
                loadTimeNum [i]+=10-i;
                loadPlayerSliders [i].value=loadTimeNum [i]/300.0f;
                // Dividing by 3 turns 300 points into 100%.
                loadTimeTexts [i].text=loadTimeNum [i]/3+"%";
                
            }else{
                if (i==0)
                {
                    if (!loadSkins[0].activeSelf){
                        loadSkins[0].SetActive(true);
                        loadTimeDowns[0].SetActive(false);
                        // Slot 0 shows the player's own skin and stored name.
                        loadSkins[0].GetComponent<Image>().sprite=skins[PlayerPrefs.GetInt("SkinChooseNum")];
                        loadEnemyName[0].text=PlayerPrefs.GetString("playName");
                    }
                }else{
                    if (!loadSkins[i].activeSelf)
                    {
                        // The random skin (0–43) is also put on the matching in-game enemy
                        // renderer, so the preview matches. The name comes from enemynameList,
                        // which Start fills before Update first runs.
                        int ind=Random.Range(0,44);
                        loadSkins[i].GetComponent<Image>().sprite=skins[ind];
                        enemySkins[i].sprite=skins[ind];
                        loadSkins [i].SetActive (true);
                        loadTimeDowns [i].SetActive (false);
                        loadEnemyName[i].text=enemynameList[i];
                    }
                }
            }
        }
    }


    //五星好评

    public void FiveStarOpen(){


        // Once fiveStarGet exists, the prompt is not shown again.
        if (PlayerPrefs.HasKey("fiveStarGet"))
        {
            //已经领取过奖励
        }else{
            //没有领取过奖励
            if (!PlayerPrefs.HasKey("fiveStarTime"))
            {
                // On the first call, the prompt opens and today's date is stored without the time
                // of day.
                fiveStarGood.SetActive(true);
                System.DateTime nowtime = System.DateTime.Now;
                string today = nowtime.ToShortDateString();
                PlayerPrefs.SetString("fiveStarTime",today);
            }else{
                string dateStr=PlayerPrefs.GetString("fiveStarTime");
                //判断，对比是否为次日
                System.DateTime lastTime=System.Convert.ToDateTime(dateStr);

                System.DateTime newDate=System.DateTime.Now;

                // The stored date parses as midnight, so any moment on the next calendar day gives
                // Days ≥ 1. The stored date is not updated here, so after that the prompt opens on
                // every call until fiveStarGet is set.
                System.TimeSpan ts=newDate.Subtract(lastTime);

                int day=ts.Days;

                if (day>=1)
                {
                    //次日
                    fiveStarGood.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Calls the Android activity's "buy" method with code 13 through the same Java bridge.
    /// </summary>
    public void FiveStarAD(){
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = unity.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy",new object[] { 13 });
    }
    /// <summary>
    /// Marks the reward as taken, so FiveStarOpen stops opening the prompt.
    /// </summary>
    public void FiveStarGet(string i){
        PlayerPrefs.SetString("fiveStarGet","true");
    }

    /// <summary>
    /// Each of these close methods hides its game-over button and closes the native ad.
    /// </summary>
    public void closeClassisGO(){
        classicGOBtn.gameObject.SetActive(false);
        moneyAD.NativeCloseAD();

    }
    public void closeLifeGO(){
        lifeGOBtn.gameObject.SetActive(false);
        moneyAD.NativeCloseAD();
    }
    public void closeSpeedGO(){
        speedGOBtn.gameObject.SetActive(false);
        moneyAD.NativeCloseAD();
    }
}
