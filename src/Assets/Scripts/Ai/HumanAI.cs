/*
 * Moves a small figure in cycles: it hops forward for a run time and pauses, then turns 90 degrees
 * and starts again, with both times picked at random. A figure that falls below ground returns to
 * its starting pose with its velocity cleared ten seconds later, except in mode3_sudu.
 */
using UnityEngine;

public class HumanAI : MonoBehaviour
{
    public GameObject human;
    public Rigidbody humanrigid;
    private bool ground;
    private float timecount;
    private float timePause;
    private float timerun;
    private Vector3 firstpos;
    private Vector3 firstscale;
    private Quaternion firstquaternion;
    private bool isfall;
    private float backtime;
    private string gameModel;

    private void Start()
    {
        human = gameObject;
        humanrigid = human.GetComponent<Rigidbody>();
        // Integer ranges exclude their maximum, so the pause is 0.5 to 1.4 s and the run is 3.0 to
        // 3.5 s.
        timePause = Random.Range(5, 15) * 0.1f;
        timerun = Random.Range(30, 36) * 0.1f;
        firstpos = human.transform.position;
        firstscale = human.transform.localScale;
        firstquaternion = human.transform.rotation;
        gameModel = PlayerPrefs.GetString("GameMode");
    }

    private void Update()
    {
        timecount += Time.deltaTime;
        //跑动和停顿时间结束后转向90度，重新计时
        if (timecount > timePause + timerun)
        {
            float yy = human.transform.eulerAngles.y;
            yy += 90;
            // eulerAngles.y lies between 0 and 360, so one subtraction is enough to wrap the sum
            // back into range.
            if (yy > 360)
            {
                yy -= 360;
            }
            human.transform.eulerAngles = new Vector3(0, yy, 0);
            timecount = 0;
        }

        //当人处于回血状态
        backtime += Time.deltaTime;
        if (human.transform.position.y < 0 && !isfall)
        {
            isfall = true;
            backtime = 0;
        }

        //当人掉到地下时，在固定时间后回到初始位置
        if (backtime > 10 && isfall && gameModel != "mode3_sudu")
        {
            human.transform.position = firstpos;
            human.transform.localScale = firstscale;
            human.transform.rotation = firstquaternion;
            humanrigid.velocity = Vector3.zero;
            isfall = false;
        }
    }

    private void FixedUpdate()
    {
        //在跑动时间内前进并跳动
        if (timecount < timerun)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the figure moves about
            // 1 unit per second.
            transform.Translate(Vector3.forward * Time.deltaTime, Space.Self);
            // OnCollisionEnter sets ground on touching the plane. Clearing it right after the push
            // gives one hop per landing.
            if (ground)
            {
                humanrigid.AddForce(Vector3.up * 5000);
                ground = false;
            }
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.tag == "Plane")
        {
            ground = true;
        }
    }
}
