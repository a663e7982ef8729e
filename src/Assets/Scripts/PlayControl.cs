/*
 * Drives the player's hole. Each frame it steers and moves the hole from the joystick's cardir,
 * keeps it inside a ±154 square, runs the respawn and invulnerability timers and keeps the name
 * tag attached. OnTriggerStay tips or swallows overlapping objects by comparing radii, and detects
 * death when the player sinks below y -0.05. OnTriggerExit scores objects that leave while already
 * pulled below y 0.5, turns scaleeatnum into size levels and updates persistent counters in
 * PlayerPrefs. Air-drop pickups fill three slots; AirGiftOpen selects one, which is then either
 * applied at the smaller amounts or sent to the Android activity as code 6, 7 or 8.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayControl : MonoBehaviour {
    public GameObject player;
    public YaoGanControl YaoGanControl;
    public float angle;
    /// <summary>
    /// X scale captured in Start. The size formula firstscal + scalenum * scalelevel builds on it,
    /// and a respawn restores it.
    /// </summary>
    float firstscal;
    /// <summary>
    /// Forced to 3 in Start whatever the inspector holds. It is both the width added per level and
    /// the margin within which a bigger layer-9 object still tips in OnTriggerStay.
    /// </summary>
    public float scalenum;
    public int scores;
    /// <summary>
    /// Progress toward the next level; set back to 0 on each level-up and on respawn.
    /// </summary>
    float scaleeatnum;
    /// <summary>
    /// Size level. Each level adds 0.5 to movement speed and scalenum to width.
    /// </summary>
    public int scalelevel;

    public GameObject nameObj;
    public Text nameText;
    public Text eatEnemyText;
    public Text continueKill;

    Vector3 relifePos = Vector3.zero;
    /// <summary>
    /// Both timers start at 5.5, so the truncated on-screen countdown begins at 5. Each is set back
    /// to 5.5 when it expires.
    /// </summary>
    float relifeTime = 5.5f;
    float unDieTime = 5.5f;
    /// <summary>
    /// Consecutive enemy kills since the last class-mode death.
    /// </summary>
    int killNum;
    bool isRelife;
    bool unDie;

    public GameObject relifeUI;
    public Text enemyEatText;
    public Text enemyEatText2;

    public Text reTimeText;
    public Text relifeText;

    public GameObject addOne;
    public MainMannger mainMannger;
    public Transform skin;

    [Header("空投礼包奖励")]
    public Text airBoxText;
    /// <summary>
    /// Extra speed from speed air drops; it accumulates and nothing here lowers it.
    /// </summary>
    float airDropAddSpeed;
    /// <summary>
    /// Per-slot counts of held air drops: index 0 bigger, 1 score, 2 speed.
    /// </summary>
    int[] airDropNum = new int[3];
    public GameObject airGift;
    public GameObject[] airDropButtons;
    public Text[] airDropGiftTexts;
    public Image airGiftImage;
    public Sprite[] airGifrButtonImages;
    /// <summary>
    /// Code of the currently selected air gift (6 bigger, 7 score, 8 speed). AirDropBuffGet sends
    /// it to the activity and AirGiftGetHalf dispatches on it.
    /// </summary>
    int airGiftNum;

    public GameObject rangeWardButton;

    // Use this for initialization
    void Start () {
        firstscal = player.transform.localScale.x;
        scalenum = 3;
        nameText.text = PlayerPrefs.GetString("playName");
    }

    // Update is called once per frame
    void Update () {

        // Movement stops while the joystick is released or during respawn. The position clamp,
        // timers and name tag below still run.
        if (YaoGanControl.isturn && !isRelife)
        {
            // Vector3.Angle is unsigned (0..180), so the y sign of the cross product restores the
            // direction. Example: cardir (1,0,0) gives 90; forward × right = up and the dot is 1,
            // so the yaw is +90 and the hole faces +x. With cardir (-1,0,0) the yaw is -90.
            angle = Vector3.Angle(Vector3.forward, YaoGanControl.cardir);
            Vector3 n = Vector3.Cross(Vector3.forward, YaoGanControl.cardir);
            angle *= Mathf.Sign(Vector3.Dot(n, Vector3.up));
             Quaternion qua = Quaternion.Euler(0, angle, 0);
             // Lerp with 15 * deltaTime eases the turn over several frames.
             player.transform.rotation = Quaternion.Lerp(player.transform.rotation, qua, 15 * Time.deltaTime);

            // Speed example: at level 4 with no air drop, 8 + 0.5*4 + 0 = 10 units per second
            // along the hole's own forward.
            player.transform.Translate(Vector3.forward * (8f + 0.5f * scalelevel+airDropAddSpeed) * Time.deltaTime, Space.Self);//加速
        }
        PlayPosTest();

        if(isRelife)
        {
            relifeTime-=Time.deltaTime;
            reTimeText.text = (int)relifeTime + "";

            // Respawn happens after about 5 seconds. It restores the position at y 0, the base
            // width with y scale 0.2, and level 0, but keeps scores. The collider stays disabled
            // until invulnerability ends.
            if(relifeTime<0.5f)
            {
                relifeUI.SetActive(false);
                isRelife = false;
                unDie = true;
                player.transform.position = relifePos;
                player.transform.localScale = new Vector3(firstscal, 0.2f, firstscal);
                scalelevel = 0;
                scaleeatnum = 0;
                relifeTime = 5.5f;
            }
        }
        // Invulnerability lasts until unDieTime falls below 0.3, about 5.2 seconds. Only then is
        // the collider disabled at death turned back on.
        if(unDie)
        {
            relifeText.gameObject.SetActive(true);
            unDieTime -= Time.deltaTime;
            relifeText.text = "无敌还剩" + (int)unDieTime + "秒";
            if(unDieTime<0.3f)
            {
                relifeText.gameObject.SetActive(false);
                player.GetComponent<Collider>().enabled = true;
                unDieTime = 5.5f;
                unDie = false;
            }
        }

        // The tag sits 0.7 above the centre and 1.3 half-widths ahead of it, and scales to 0.2 of
        // the hole's width.
        float s = player.transform.localScale.x / 2;
        nameObj.transform.position = player.transform.position+ new Vector3(0, 0.7f, s * 1.3f);
        nameObj.transform.localScale = new Vector3(player.transform.localScale.x*0.2f, player.transform.localScale.x * 0.2f, player.transform.localScale.x * 0.2f);
        // Turns 2 degrees per frame, so the spin speed depends on frame rate.
        skin.Rotate(Vector3.forward*2);

    }
    private void OnTriggerStay(Collider coll)
    {
        if (coll.gameObject.tag != "Plane")
        {
            // r1 is half the diagonal of the other object's x–z footprint. Example: a 2×2
            // footprint gives sqrt(1 + 1) ≈ 1.41. With that object 0.5 from the centre, the hole
            // needs r > 1.91, an x scale above 3.82, to swallow it.
            float r = player.transform.localScale.x / 2;//角色圆形的半径
            float r1 = Mathf.Sqrt(coll.transform.localScale.x * coll.transform.localScale.x * 0.25f + coll.transform.localScale.z * coll.transform.localScale.z * 0.25f); 
            // Both positions are flattened to y 0 so only horizontal distance counts.
            Vector3 otherPos = new Vector3(coll.transform.position.x, 0, coll.transform.position.z);
            Vector3 playerPos = new Vector3(player.transform.position.x, 0, player.transform.position.z);
            float center = (otherPos - playerPos).magnitude;//中心距离
            // An object is swallowed only when its whole bounding circle fits inside the hole. It
            // then shrinks toward a tenth of its size and is pulled toward y -5 under the player,
            // which later lets OnTriggerExit score it.
            if (r > r1 + center)//吃倒地的物体
            {
                coll.transform.localScale = Vector3.Lerp(coll.transform.localScale, coll.transform.localScale * 0.1f, 10*Time.deltaTime);
                Vector3 p;
                p.x = player.transform.position.x;
                p.y = -5;
                p.z = player.transform.position.z;
                coll.gameObject.transform.position = Vector3.Lerp(coll.gameObject.transform.position, p, 10 * Time.deltaTime);
            }
            // Layer-9 objects slightly larger than the hole (r1 above r but below r + scalenum)
            // are not eaten; they wobble instead. Build supplies their resting yaw, yAngles.
            if (r < r1 && r + scalenum > r1 && coll.gameObject.layer == 9)//倒下房子
            {
                float yAngles = coll.gameObject.GetComponent<Build>().yAngles;
                bool isleft = false;
                // isleft is recomputed on every call. Below 8 + yAngles the yaw is pushed toward
                // 10 + yAngles; above it, back toward yAngles. So the object rocks around 8 +
                // yAngles for as long as it overlaps.
                if (coll.transform.eulerAngles.y < 2 + yAngles)
                {
                    isleft = false;
                }
                if (coll.transform.eulerAngles.y > 8 + yAngles)
                {
                    isleft = true;
                }

                if (isleft == false)
                    coll.transform.eulerAngles = Vector3.Lerp(coll.transform.eulerAngles, new Vector3(coll.transform.eulerAngles.x, 10+ yAngles, coll.transform.eulerAngles.z), 20 * Time.deltaTime);
                if (isleft == true)
                    coll.transform.eulerAngles = Vector3.Lerp(coll.transform.eulerAngles, new Vector3(coll.transform.eulerAngles.x, yAngles, coll.transform.eulerAngles.z), 20 * Time.deltaTime);
            }
            // Comparing first means the two name labels are only rewritten when a different enemy
            // overlaps.
            if (coll.gameObject.tag == "enemy" && enemyEatText.text != coll.GetComponent<EnemyAI>().enemysName)
            {
                enemyEatText.text = coll.GetComponent<EnemyAI>().enemysName;
                enemyEatText2.text = coll.GetComponent<EnemyAI>().enemysName;
            }

        }

        // Death is only checked here, so only while some trigger overlaps the player. Class mode
        // starts the respawn sequence, and life mode hands over to MainMannger.
        if(player.transform.position.y<-0.05f)//死亡
        {
            if(mainMannger.classModelOn)
            {
                killNum = 0;
                isRelife = true;
                relifeUI.SetActive(true);
                // With the collider off, the dead hole touches nothing until unDie ends.
                player.GetComponent<Collider>().enabled = false;
                relifePos = new Vector3(player.transform.position.x, 0, player.transform.position.z);
            }
            if(mainMannger.lifeModelOn)
            {
                mainMannger.LifeModelEatOver();
            }
           
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        // Only objects already dragged below y 0.5 count as eaten; others leaving the trigger
        // score nothing. The level check at the end runs either way.
        if (coll.transform.position.y < 0.5f)
        {
            // Called once per qualifying exit, whatever the object's tag.
            if(mainMannger.speedModelOn)
            {
                mainMannger.SpeedModelGaming();
            }

            // For the numbered tags, the number is both the points and the growth awarded. The 3S
            // to 6S tags also count as houses, and human and car keep their own persistent
            // counters.
            if (coll.tag == "1S")
            {
                scaleeatnum++;
                scores += 1;
                this.AddOne(1);
            }
            else if (coll.tag == "human")
            {
                scaleeatnum += 1;
                scores += 1;
                this.AddOne(1);
                if (PlayerPrefs.HasKey("humanEatNum"))
                {
                    int n = PlayerPrefs.GetInt("humanEatNum");
                    n++;
                    PlayerPrefs.SetInt("humanEatNum", n);
                }
                else
                {
                    PlayerPrefs.SetInt("humanEatNum", 1);
                }
            }
            else if (coll.tag == "3S")
            {
                scaleeatnum += 3;
                scores += 3;
                this.AddOne(3);
                HouseEatNum();
            }
            else if (coll.tag == "2S")
            {
                scaleeatnum += 2;
                scores += 2;
                this.AddOne(2);
            }
            else if (coll.tag == "4S")
            {
                scaleeatnum += 4;
                scores += 4;
                this.AddOne(4);
                HouseEatNum();
            }
            else if (coll.tag == "5S")
            {
                scaleeatnum += 5;
                scores += 5;
                this.AddOne(5);
                HouseEatNum();
            }
            else if (coll.tag == "6S")
            {
                scaleeatnum += 6;
                scores += 6;
                this.AddOne(6);
                HouseEatNum();
            }
            else if (coll.tag == "car")
            {
                scaleeatnum += 3;
                scores += 3;
                this.AddOne(3);
                if (PlayerPrefs.HasKey("carEatNum"))
                {
                    int n = PlayerPrefs.GetInt("carEatNum");
                    n++;
                    PlayerPrefs.SetInt("carEatNum", n);
                }
                else
                {
                    PlayerPrefs.SetInt("carEatNum", 1);
                }
            }
            else if (coll.tag=="airDropBox")
            {
                // Pickup types are told apart by instance name, which relies on Instantiate's
                // "(Clone)" suffix on the prefabs named bigger, score and speed. The last type
                // picked up also becomes the selected gift code.
                if (coll.name == "bigger(Clone)")
                {
                    airDropButtons[0].SetActive(true);
                    airDropNum[0]++;
                    airDropGiftTexts[0].text = "X" + airDropNum[0].ToString();
                    airGiftNum = 6;
                }
                else if (coll.name == "score(Clone)")
                {
                    airDropButtons[1].SetActive(true);
                    airDropNum[1]++;
                    airDropGiftTexts[1].text = "X" + airDropNum[1].ToString();
                    airGiftNum = 7;
                }
                else if (coll.name == "speed(Clone)")
                {
                    airDropButtons[2].SetActive(true);
                    airDropNum[2]++;
                    airDropGiftTexts[2].text = "X" + airDropNum[2].ToString();
                    airGiftNum = 8;
                }
            }
            else if(coll.tag == "rangeWard")
            {
                rangeWardButton.SetActive(true);
            }

            if (coll.tag == "enemy")//连续击杀测试
            {
                // Only enemies pulled below y -0.01 count as a kill.
                if (coll.transform.position.y < -0.01f)
                {
                    killNum++;
                    if (killNum > 0)
                    {
                        continueKill.gameObject.SetActive(true);
                        continueKill.text = "连续击杀" + killNum + "名对手.";
                    }
                    eatEnemyText.gameObject.SetActive(true);
                    // The cast applies before the division. A 10.4-wide enemy gives (int)7.4 = 7,
                    // then 7 / 2 = 3 points; a 4-wide enemy gives 1 / 2 = 0.
                    int en = (int)(coll.transform.localScale.x - 3)/2;
                    scaleeatnum += en;
                    scores += en;
                    eatEnemyText.text = "成功吞噬对手 +" + en ;
                    // The coroutine later changes the message and hides the streak label.
                    StartCoroutine(EatEnemyTextControl());
                    if (PlayerPrefs.HasKey("enemyEatNum"))
                    {
                        int n = PlayerPrefs.GetInt("enemyEatNum");
                        n++;
                        PlayerPrefs.SetInt("enemyEatNum", n);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("enemyEatNum",1);
                    }
                }
            }

        }

        // The threshold is (scalelevel + 1) * 5, capped at 30. Level 0→1 needs 5, 1→2 needs 10,
        // and from level 5 on each step needs 30. Any surplus is dropped by the reset, so one exit
        // gains at most one level.
        int nextLevel = scalelevel + 1;
        if (nextLevel > 6)
        {
            nextLevel = 6;
        }
        if (scaleeatnum >= nextLevel * 5)
        {
            scaleeatnum = 0;
            scalelevel += 1;
            scalelevel = Mathf.Clamp(scalelevel, 0, 20);
            // Width example: firstscal 1 at level 2 gives 1 + 3*2 = 7 in x and z; the y scale is
            // kept.
            player.transform.localScale = new Vector3(firstscal + scalenum * scalelevel, player.transform.localScale.y, firstscal + scalenum * scalelevel);
        }
    }

   
    /// <summary>
    /// Shows the gain for one second, then the growth message while hiding the streak, then hides
    /// the text after another second. Kills close together start parallel coroutines, each hiding
    /// the labels on its own schedule.
    /// </summary>
    IEnumerator EatEnemyTextControl()
    {
        
        yield return new WaitForSeconds(1);

        eatEnemyText.text = "黑洞成长";
        continueKill.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        eatEnemyText.gameObject.SetActive(false);
    }


    public void AirDropBuffGet()
    {
        // Sends the selected gift code. airGiftNum is 0 until a pickup or AirGiftOpen sets it.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", airGiftNum);
    }
  
    public void AirDropBigger(string i)
    {
        airBoxText.gameObject.SetActive(true);
        airBoxText.text = "更大！黑洞尺寸提升！";
        // "Evnetec" gives the smaller amount: 2 levels, 50 points or 1.5 speed across the three
        // handlers. Any other argument gives double that.
        if(i=="Evnetec")
        {
            scalelevel += 2;
        }
        else
        {
            scalelevel += 4;
        }
        // The level jump is applied to the scale directly, without touching scaleeatnum.
        player.transform.localScale = new Vector3(firstscal + scalenum * scalelevel, player.transform.localScale.y, firstscal + scalenum * scalelevel);
        StartCoroutine(AirBoxTextCancel());
        // Each use spends one held drop from slot 0 and hides its button when none remain.
        airDropNum[0]--;
        airDropGiftTexts[0].text = "X" + airDropNum[0].ToString();
        if (airDropNum[0] == 0)
        {
            airDropButtons[0].SetActive(false);
        }
        airGift.SetActive(false);
    }

    public void AirDropMoreScore(string i)
    {
        airBoxText.gameObject.SetActive(true);
        airBoxText.text = "更多！分数获得提升！";
        if (i == "Evnetec")
        {
            scores += 50;
        }
        else
        {
            scores += 100;
        }
        StartCoroutine(AirBoxTextCancel());
        airDropNum[1]--;
        airDropGiftTexts[1].text = "X" + airDropNum[1].ToString();
        if (airDropNum[1] == 0)
        {
            airDropButtons[1].SetActive(false);
        }
        airGift.SetActive(false);
    }

    public void AirDropMoreSpeed(string i)
    {
        airBoxText.gameObject.SetActive(true);
        airBoxText.text = "更快！极速效果装填！";
        if (i == "Evnetec")
        {
            airDropAddSpeed += 1.5f;
        }
        else
        {
            airDropAddSpeed += 3;
        }
        StartCoroutine(AirBoxTextCancel());
        airDropNum[2]--;
        airDropGiftTexts[2].text = "X" + airDropNum[2].ToString();
        if (airDropNum[2] == 0)
        {
            airDropButtons[2].SetActive(false);
        }
        airGift.SetActive(false);
    }

    IEnumerator AirBoxTextCancel()
    {
        yield return new WaitForSeconds(2);
        airBoxText.gameObject.SetActive(false);
    }

    public void AirGiftOpen(int i)
    {
        // Values outside 0..2 keep the previous sprite and code but still open the panel.
        if(i==0)
        {
            airGiftImage.sprite = airGifrButtonImages[0];
            airGiftNum = 6;
        }
        else if(i==1)
        {
            airGiftImage.sprite = airGifrButtonImages[1];
            airGiftNum = 7;
        }
        else if(i==2)
        {
            airGiftImage.sprite = airGifrButtonImages[2];
            airGiftNum = 8;
        }
        airGift.SetActive(true);
    }

    public void AirGiftGetHalf()
    {
        // Applies the "Evnetec" amounts of whichever gift was last selected. Any other code only
        // closes the panel.
        if(airGiftNum==6)
        {
            AirDropBigger("Evnetec");
        }
        else if(airGiftNum==7)
        {
            AirDropMoreScore("Evnetec");
        }
        else if(airGiftNum==8)
        {
            AirDropMoreSpeed("Evnetec");
        }

        airGift.SetActive(false);

    }


    /// <summary>
    /// Persistent counter, created at 1 on first use; the 3S to 6S tags call it.
    /// </summary>
    public void HouseEatNum()
    {
        if(PlayerPrefs.HasKey("houseEatNum"))
        {
            int n = PlayerPrefs.GetInt("houseEatNum");
            n++;
            PlayerPrefs.SetInt("houseEatNum", n);
        }
        else
        {
            PlayerPrefs.SetInt("houseEatNum", 1);
        }
    }

    public void AddOne(int i)
    {
        // The popup appears at a fixed offset from the player's centre, scales with width (x / 4)
        // and is destroyed after 0.3 seconds.
        GameObject one = Instantiate<GameObject>(addOne, player.transform.position + new Vector3(-0.45f, 0.86f, 0.173f), addOne.transform.rotation);
        one.transform.localScale = one.transform.localScale * player.transform.localScale.x / 4;
        one.GetComponent<TextMesh>().text = "+" + i;
        Destroy(one, 0.3f);
    }

    public void PlayPosTest()
    {
        // Clamps x and z to [-154, 154] independently; y is left as it is.
        if(player.transform.position.z<-154)
        {
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -154);
        }
        else if(player.transform.position.z>154)
        {
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 154);
        }
        if(player.transform.position.x<-154)
        {
            player.transform.position = new Vector3(-154, player.transform.position.y, player.transform.position.z);
        }
        else if(player.transform.position.x > 154)
        {
            player.transform.position = new Vector3(154, player.transform.position.y, player.transform.position.z);
        }
    }

}
