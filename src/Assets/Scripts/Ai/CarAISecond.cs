/*
 * Moves a car along the poss waypoints in order, steering it the same way as the back-and-forth
 * car. At the last waypoint the car is hidden, and the CarBack coroutine brings it back after
 * backTime at its starting pose, heading for poss[0] again. A car that drops below ground is
 * restored to its starting pose ten seconds later, in every game mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarAISecond : MonoBehaviour
{
    public GameObject car;
    public Transform[] poss;
    public float speed;
    public float backTime;
    private Vector3 targepos;
    private int possnum;
    private Vector3 firstpos;
    private Vector3 firstscale;
    private Quaternion firstquaternion;
    private float timecount;
    private bool isfall;

    private void Start()
    {
        targepos = poss[0].position;
        firstpos = car.transform.position;
        firstscale = car.transform.localScale;
        firstquaternion = car.transform.rotation;
    }

    private void Update()
    {
        Vector3 target = new Vector3(targepos.x, car.transform.position.y, targepos.z) - car.transform.position;
        float angleY = Vector3.Angle(Vector3.forward, target);

        //判断左右角度
        Vector3 cross = Vector3.Cross(Vector3.forward, target);
        angleY *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));

        Quaternion qua = Quaternion.Euler(0, angleY, 0);
        car.transform.rotation = Quaternion.Lerp(car.transform.rotation, qua, 5 * Time.deltaTime);

        //前进
        car.transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);

        //方向转换
        float myDistance = (targepos - car.transform.position).magnitude;
        // Arrival here uses the car's y scale, not its x scale.
        if (myDistance < car.transform.localScale.y)
        {
            // possnum stays on the last index after the final arrival until CarBack sets it back
            // to zero.
            if (possnum < poss.Length - 1)
            {
                possnum++;
                targepos = poss[possnum].position;
            }
            else if (possnum == poss.Length - 1 && car.activeSelf)
            {
                car.SetActive(false);
                StartCoroutine(CarBack());
            }
        }

        //车处于回血状态
        timecount += Time.deltaTime;
        if (car.transform.position.y < 0 && !isfall)
        {
            isfall = true;
            timecount = 0;
        }

        //当车掉到地下时，在固定时间后回到初始位置
        if (timecount > 10 && isfall)
        {
            car.transform.position = firstpos;
            car.transform.localScale = firstscale;
            car.transform.rotation = firstquaternion;
            isfall = false;
        }
    }

    private IEnumerator CarBack()
    {
        yield return new WaitForSeconds(backTime);
        car.SetActive(true);
        // The index and target are reset along with the pose, so the next Update steers from
        // firstpos toward the first waypoint.
        possnum = 0;
        targepos = poss[0].position;
        car.transform.position = firstpos;
        car.transform.localScale = firstscale;
        car.transform.rotation = firstquaternion;
    }
}
