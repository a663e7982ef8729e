/*
 * Walks a figure through the poss waypoints, steering it the same way as the cars and hopping each
 * time it lands on the plane. After the last waypoint it is dropped 5 units. The humanBack
 * coroutine then waits backTime and restores the starting pose, first waypoint and zero velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanAI2 : MonoBehaviour
{
    public GameObject human;
    private Rigidbody humanrigid;
    public Transform[] poss;
    public float speed;
    public float backTime;
    private Vector3 targepos;
    private int possnum;
    private bool ground;
    private Vector3 firstpos;
    private Vector3 firstscale;
    private Quaternion firstquaternion;
    private float timecount;

    private void Start()
    {
        human = gameObject;
        humanrigid = human.GetComponent<Rigidbody>();
        targepos = poss[0].position;
        firstpos = human.transform.position;
        firstscale = human.transform.localScale;
        firstquaternion = human.transform.rotation;
    }

    private void Update()
    {
        Vector3 target = new Vector3(targepos.x, human.transform.position.y, targepos.z) - human.transform.position;
        float angleY = Vector3.Angle(Vector3.forward, target);

        //判断左右角度
        Vector3 cross = Vector3.Cross(Vector3.forward, target);
        angleY *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));

        Quaternion qua = Quaternion.Euler(0, angleY, 0);
        human.transform.rotation = Quaternion.Lerp(human.transform.rotation, qua, 5 * Time.deltaTime);

        //前进
        human.transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);

        //方向转换
        float myDistance = (targepos - human.transform.position).magnitude;
        // Arrival counts when the figure is closer than its own y scale.
        if (myDistance < human.transform.localScale.y)
        {
            if (possnum < poss.Length - 1)
            {
                possnum++;
                targepos = poss[possnum].position;
            }
            else if (possnum == poss.Length - 1)
            {
                // Lowering the figure 5 units takes it out of view while humanBack waits.
                human.transform.position = new Vector3(human.transform.position.x, human.transform.position.y - 5, human.transform.position.z);
                StartCoroutine(humanBack());
            }
        }
    }

    private void FixedUpdate()
    {
        // Unlike the cycling figure, this one hops on every landing, with no run or pause phases.
        if (ground)
        {
            humanrigid.AddForce(Vector3.up * 5000);
            ground = false;
        }
    }

    //走完路线后人回到初始位置
    private IEnumerator humanBack()
    {
        yield return new WaitForSeconds(backTime);
        human.SetActive(true);
        // The index and target are reset so the next Update steers from the start toward the first
        // waypoint.
        possnum = 0;
        targepos = poss[0].position;

        human.transform.position = firstpos;
        human.transform.localScale = firstscale;
        human.transform.rotation = firstquaternion;
        // Clearing the velocity stops fall or hop momentum from carrying over into the restored
        // position.
        humanrigid.velocity = Vector3.zero;
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.tag == "Plane")
        {
            ground = true;
        }
    }
}
