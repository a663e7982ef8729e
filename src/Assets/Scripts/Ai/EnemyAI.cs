/*
 * Steers a computer-controlled eater that grows by swallowing smaller children of canBeEat and
 * chases the player when it is much larger. Update does nothing until mainMannger.loadTime passes
 * 5; after that it turns toward target and moves at a speed that rises with scalelevel. It picks a
 * new target through TargetFind when the current one sinks, or after ten seconds on the player.
 * Once a second, EnenmyRunTest may send it away from a nearby player. Trigger callbacks shrink and
 * sink contained objects and credit points on exit. Sinking itself starts a respawn followed by a
 * period with its collider disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour
{
    public GameObject enemy;
    public GameObject canBeEat;
    public GameObject target;
    public GameObject firstTarget;
    public GameObject Player;
    /// <summary>
    /// Points eaten since the last growth; set back to 0 on each growth and on respawn.
    /// </summary>
    private float scaleeatnum;
    public int scores;
    public int scalelevel;
    /// <summary>
    /// Width added per size level. With firstscal 1, level 3 gives 1 + 2 * 3 = 7.
    /// </summary>
    private float scalenum = 2;
    private float firstscal;
    public GameObject enemyName;
    public Text enemyNameText;
    public string enemysName;
    public MainMannger mainMannger;
    /// <summary>
    /// Ground point (y = 0) under the spot where the enemy sank; the respawn happens there.
    /// </summary>
    private Vector3 relifePos = Vector3.zero;
    private bool isRelife;
    /// <summary>
    /// Counts down from 5.5 and triggers below 0.5, so the respawn comes about 5 seconds after
    /// sinking.
    /// </summary>
    private float relifeTime = 5.5f;
    private bool unDie;
    /// <summary>
    /// Counts down from 5.5 to 0.3, so the collider stays off for about 5.2 seconds after respawn.
    /// </summary>
    private float unDieTime = 5.5f;
    private string gameModel;

    /// <summary>
    /// enemyIQ从0（非常蠢）到9（很聪明）
    /// </summary>
    private int enemyIQ;

    /// <summary>
    /// 跟踪时间，当enemy目标选择为player时，一定时间后换目标
    /// </summary>
    private float followTime;

    /// <summary>
    /// 距离检测时间，每1秒检测一次
    /// </summary>
    private float runTime;

    private void Awake()
    {
        gameModel = PlayerPrefs.GetString("GameMode");
        if (gameModel != "mode3_sudu")
        {
            NameInsert();
        }
    }

    private void Start()
    {
        enemy = gameObject;
        firstTarget = Player;
        // firstTarget has to be the player before this call, because TargetFind falls back to it.
        target = TargetFind(true);
        firstscal = enemy.transform.localScale.x;
        // The integer Random.Range excludes its maximum, so IQ is 0 to 9.
        enemyIQ = Random.Range(0, 10);
        // enemyNameText comes from NameInsert in Awake, which runs only outside mode3_sudu.
        enemysName = enemyNameText.text;
    }

    private void Update()
    {
        //敌人要过几秒之后再开始行动，这样可以让玩家先反应
        if (mainMannger.loadTime > 5)
        {
            Vector3 toTarget = new Vector3(target.transform.position.x, enemy.transform.position.y, target.transform.position.z) - enemy.transform.position;
            float angleY = Vector3.Angle(Vector3.forward, toTarget);

            //判断左右角度
            Vector3 cross = Vector3.Cross(Vector3.forward, toTarget);
            angleY *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));

            Quaternion qua = Quaternion.Euler(0, angleY, 0);
            enemy.transform.rotation = Quaternion.Lerp(enemy.transform.rotation, qua, 5 * Time.deltaTime);

            //前进
            //当大小等级越大，速度越快
            enemy.transform.Translate(Vector3.forward * (8 + 0.5f * scalelevel) * Time.deltaTime, Space.Self);
        }

        //当目标掉到地下时，重新寻找目标
        if (target.transform.position.y < -0.1f)
        {
            target = TargetFind(true);
        }

        //当寻找目标为player时间过长，尝试跟换目标
        followTime += Time.deltaTime;
        if (followTime > 10 && target == Player)
        {
            // With false the direct chase rule is skipped, but the player can still come back as
            // the fallback when no food is closer.
            target = TargetFind(false);
            followTime = 0;
        }

        //enemy寻找自己的逃跑路线
        runTime += Time.deltaTime;
        if (runTime > 1)
        {
            EnenmyRunTest();
            runTime = 0;
        }
        //判断resnmy是否超出边界
        EnemyPosTest();

        //enemy死亡后重生
        if (isRelife)
        {
            relifeTime -= Time.deltaTime;
            if (relifeTime < 0.5f)
            {
                isRelife = false;
                unDie = true;
                // The enemy comes back at base width with y scale 0.15 and its level and growth
                // progress cleared.
                enemy.transform.position = relifePos;
                enemy.transform.localScale = new Vector3(firstscal, 0.15f, firstscal);
                scalelevel = 0;
                scaleeatnum = 0;
                relifeTime = 5.5f;
            }
        }

        //enemy重生后一段时间无敌
        if (unDie)
        {
            unDieTime -= Time.deltaTime;
            if (unDieTime < 0.3f)
            {
                // The collider was turned off in OnTriggerStay when the enemy sank. Turning it
                // back on here ends the invulnerable period.
                enemy.GetComponent<Collider>().enabled = true;
                unDieTime = 5.5f;
                unDie = false;
            }
        }

        float radius = enemy.transform.localScale.x / 2;
        // The name label sits slightly above the enemy and 1.2 radii ahead of its centre along z,
        // scaled to 0.3 of the enemy's width.
        enemyName.transform.position = enemy.transform.position + new Vector3(0, 0.1f, radius * 1.2f);
        enemyName.transform.localScale = new Vector3(enemy.transform.localScale.x * 0.3f, enemy.transform.localScale.x * 0.3f, enemy.transform.localScale.x * 0.3f);
    }

    /// <summary>
    /// 寻找自己能吃的物体并且获得离自己最近的物体
    /// </summary>
    /// <param name="canFollowHuman"></param>
    /// <returns></returns>
    public GameObject TargetFind(bool canFollowHuman)
    {
        List<Transform> targetList = new List<Transform>();
        // The search starts with the player's distance and the player as fallback. A food object
        // wins only if it is nearer than the player (IQ 4 and up). When there are no candidates,
        // the player is returned.
        float minDistance = (enemy.transform.position - Player.transform.position).magnitude; //计算和玩家的距离
        GameObject chosen = firstTarget;

        float myRadius = enemy.transform.localScale.x / 2;
        float playerRadius = Player.transform.localScale.x / 2;

        //如果比玩家大并且距离小于3倍
        if (myRadius> (playerRadius + 1.5f) && minDistance < myRadius*3)
        {
            // A player who has already sunk is not chased.
            if (Player.transform.position.y > -0.01f)
            {
                if (canFollowHuman)
                {
                    chosen = Player;
                    followTime = 0;
                    return chosen;
                }
            }
        }

        foreach (Transform all in canBeEat.transform)
        {
            // Objects at or below 0.5 are already being swallowed and are skipped.
            if (all.position.y > 0.5f)
            {
                if (all.tag == "1S" || all.tag == "2S" || all.tag == "3S" || all.tag == "4S" || all.tag == "5S" || all.tag == "6S" || all.tag == "car" || all.tag == "human")
                {
                    float enemyRadius = enemy.transform.localScale.x / 2;
                    // Half the diagonal of the object's x/z footprint. A 2 by 2 footprint gives
                    // sqrt(1 + 1) ≈ 1.41.
                    float thingRadius = Mathf.Sqrt(all.transform.localScale.x * all.transform.localScale.x / 4 + all.transform.localScale.z * all.transform.localScale.z / 4);

                    //如果原料比enemy还要小则添加到目标列表里
                    if (thingRadius +0.5f < enemyRadius)
                    {
                        targetList.Add(all);
                    }
                }
            }
        }

        //如果enemy的IQ低于4，则不会判断距离长度，直接选择列表里的随机物体
        if (enemyIQ > 3)
        {
            if (targetList.Count > 0)
            {
                foreach (Transform all in targetList)
                {
                    float distance = (enemy.transform.position - all.transform.position).magnitude;
                    //以自身为原点获得最近物体
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        chosen = all.gameObject;
                    }
                }
            }
        }
        else if (targetList.Count > 0)
        {
            int number = Random.Range(0, targetList.Count);
            chosen = targetList[number].gameObject;
        }
        return chosen;
    }

    void OnTriggerStay(Collider coll)
    {
        //将所有可吃的东西缩小，如果食物不是在天上就把加他移到地下
        if (coll.gameObject.tag != "Plane")
        {
            float myRadius = enemy.transform.localScale.x / 2;
            float otherRadius = Mathf.Sqrt(coll.transform.localScale.x * coll.transform.localScale.x / 4 + coll.transform.localScale.z * coll.transform.localScale.z / 4);
            Vector3 otherPos = new Vector3(coll.transform.position.x, 0, coll.transform.position.z);
            Vector3 myPos = new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z);
            float centerDistance = (otherPos - myPos).magnitude;
            //当doudou比接触到原料时，原料缩小
            if (myRadius > otherRadius + centerDistance)
            {
                // Each frame the object moves a fraction 10 * deltaTime toward a tenth of its size
                // and toward a point 5 units below the enemy's centre.
                coll.transform.localScale = Vector3.Lerp(coll.transform.localScale, coll.transform.localScale * 0.1f, 10 * Time.deltaTime);
                Vector3 sinkPos = new Vector3(enemy.transform.position.x, -5, enemy.transform.position.z);
                coll.gameObject.transform.position = Vector3.Lerp(coll.gameObject.transform.position, sinkPos, 10 * Time.deltaTime);
            }

            // This check runs only while the enemy touches something other than the plane. Once
            // the enemy itself has sunk, the respawn starts and contact stays off.
            if (enemy.transform.position.y < -0.01f)
            {
                isRelife = true;
                enemy.GetComponent<Collider>().enabled = false;
                relifePos = new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z);
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        //如果enemy吃到弱于自己的物体，则分数增加相应的值
        if (coll.transform.position.y < 1)
        {
            if (coll.tag == "human")
            {
                scaleeatnum++;
                scores++;
            }
            if (coll.tag == "1S")
            {
                scaleeatnum++;
                scores++;
            }
            if (coll.tag == "2S")
            {
                scaleeatnum += 2;
                scores += 2;
            }
            if (coll.tag == "3S")
            {
                scaleeatnum += 3;
                scores += 3;
            }
            if (coll.tag == "4S")
            {
                scaleeatnum += 4;
                scores += 4;
            }
            if (coll.tag == "5S")
            {
                scaleeatnum += 5;
                scores += 5;
            }
            if (coll.tag == "6S")
            {
                scaleeatnum += 6;
                scores += 6;
            }
            if (coll.tag == "car")
            {
                scaleeatnum += 3;
                scores += 3;
            }
        }

        // The points needed for growth are nextLevel * 5, capped at 30 from level 5 on. Level 0
        // needs 5 and level 3 needs 20.
        int nextLevel = scalelevel + 1;
        if (nextLevel > 6)
        {
            nextLevel = 6;
        }

        //小于20级时，，当分数大于一定值，enemy变大
        if (scaleeatnum >= nextLevel * 5)
        {
            scaleeatnum = 0;
            scalelevel++;
            scalelevel = Mathf.Clamp(scalelevel, 0, 20);
            // Width is firstscal + 2 * level, at most level 20; the height is kept.
            enemy.transform.localScale = new Vector3(firstscal + scalenum * scalelevel, enemy.transform.localScale.y, firstscal + scalenum * scalelevel);
        }
    }

    //将名字插入enemy体内
    public void NameInsert()
    {
        // The label prefab is loaded from Resources under "enemyname". Its child tagged "name"
        // supplies the text; if several match, the last one is kept.
        enemyName = Instantiate(Resources.Load("enemyname")) as GameObject;
        //UI显示怪物名，先将怪物名的部分改变
        foreach (Transform all in enemyName.transform)
        {
            if (all.tag == "name")
            {
                enemyNameText = all.GetComponent<Text>();
            }
        }
    }

    /// <summary>
    /// 判断自己是否要逃跑并获得能吃到的最近像
    /// </summary>
    public void EnenmyRunTest()
    {
        float myRadius = enemy.transform.localScale.x / 2;
        float playerRadius = Player.transform.localScale.x / 2;
        float dis = (enemy.transform.position - Player.transform.position).magnitude;
        GameObject target2 = target;
        // The flee check runs whenever the player is within twice the combined radii. It does not
        // compare sizes.
        if (dis < 2 * (myRadius + playerRadius))
        {
            // The flee point lies on the line from the player through the enemy, 3 * (r1 + r2)
            // past the enemy. Radii 2 and 3 put it 15 units away.
            Vector3 fleePoint = (enemy.transform.position - Player.transform.position).normalized * 3 * (myRadius + playerRadius) + enemy.transform.position;
            // Starting from the enemy's own distance means only objects closer to the flee point
            // than the enemy replace the target. With none, the target is kept.
            float minDistance = (fleePoint - enemy.transform.position).magnitude;

            List<Transform> targetList = new List<Transform>();
            foreach (Transform all in canBeEat.transform)
            {
                if (all.position.y > 0.5f)
                {
                    float enemyRadius = enemy.transform.localScale.x / 2;
                    float thingRadius = Mathf.Sqrt(all.transform.localScale.x * all.transform.localScale.x / 4 + all.transform.localScale.z * all.transform.localScale.z / 4);
                    //如果原料比enemy还要小则添加到目标列表里
                    if (thingRadius < enemyRadius)
                    {
                        targetList.Add(all);
                    }
                }
            }
            if (targetList.Count > 0)
            {
                foreach (Transform all in targetList)
                {
                    float distance = (fleePoint - all.transform.position).magnitude;
                    //以逃跑点为原点获得最近物体
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        target2 = all.gameObject;
                    }
                }
            }
            target = target2;
        }
    }

    /// <summary>
    /// 判定是否超出地图边界
    /// </summary>
    public void EnemyPosTest()
    {
        // Each of x and z is clamped to the range -154 to 154 on its own; y is never touched.
        if (enemy.transform.position.z < -154)
        {
            enemy.transform.position = new Vector3(enemy.transform.position.x, enemy.transform.position.y, -154);
        }
        else if (enemy.transform.position.z > 154)
        {
            enemy.transform.position = new Vector3(enemy.transform.position.x, enemy.transform.position.y, 154);
        }
        if (enemy.transform.position.x < -154)
        {
            enemy.transform.position = new Vector3(-154, enemy.transform.position.y, enemy.transform.position.z);
        }
        else if (enemy.transform.position.x > 154)
        {
            enemy.transform.position = new Vector3(154, enemy.transform.position.y, enemy.transform.position.z);
        }

    }
}
