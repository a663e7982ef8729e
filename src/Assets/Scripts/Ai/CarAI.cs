/*
 * Drives a car back and forth between the begin and end markers, turning it smoothly toward the
 * current target each frame and moving it forward at a fixed speed. When the car drops below y = 0
 * it is marked as fallen. After ten seconds it is restored to the position, scale and rotation
 * captured in Start, except when the stored game mode is "mode3_sudu".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarAI : MonoBehaviour
{
    public GameObject car;
    public Transform begin;
    public Transform end;
    public float speed;
    public float backTime;
    private Vector3 targepos;
    private Vector3 endPos;
    private Vector3 beginPos;
    private Vector3 firstpos;
    private Vector3 firstscale;
    private Quaternion firstquaternion;
    private float timecount;
    private bool isfall;
    private string gameModel;

    private void Start()
    {
        endPos = end.position;
        beginPos = begin.position;
        // The first leg heads to the end marker; Update swaps the target each time the car
        // arrives.
        targepos = endPos;
        firstpos = car.transform.position;
        firstscale = car.transform.localScale;
        firstquaternion = car.transform.rotation;
        gameModel = PlayerPrefs.GetString("GameMode");
    }

    private void Update()
    {
        // Setting the target's height to the car's own height keeps the heading horizontal, so the
        // car only turns around the y axis.
        Vector3 target = new Vector3(targepos.x, car.transform.position.y, targepos.z) - car.transform.position;
        float angleY = Vector3.Angle(Vector3.forward, target);

        //判断左右角度
        Vector3 cross = Vector3.Cross(Vector3.forward, target);
        // Vector3.Angle is unsigned (0 to 180). The sign of the cross product's up component makes
        // targets on the left negative, so a target straight along -x gives -90.
        angleY *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));

        Quaternion qua = Quaternion.Euler(0, angleY, 0);
        // A lerp factor of 5 * deltaTime turns the car a fraction of the remaining angle each
        // frame instead of snapping it.
        car.transform.rotation = Quaternion.Lerp(car.transform.rotation, qua, 5 * Time.deltaTime);

        //前进
        car.transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);

        //方向转换
        float myDistance = (targepos - car.transform.position).magnitude;
        // Arrival counts once the car is closer than its own x scale. With a scale of 4, the
        // target flips within 4 units of it.
        if (myDistance < car.transform.localScale.x)
        {
            if (targepos == endPos)
            {
                targepos = beginPos;
            }
            else if (targepos == beginPos)
            {
                targepos = endPos;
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
        if (timecount > 10 && isfall && gameModel != "mode3_sudu")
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
        targepos = beginPos;
        car.transform.position = firstpos;
        car.transform.localScale = firstscale;
        car.transform.rotation = firstquaternion;
    }
}
