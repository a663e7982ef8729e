/*
 * Puts a knocked-over building back after a random delay. Start records its position, scale and
 * rotation, Update notes when it first drops below y = 0 and, lineTime seconds later, restores
 * that record unless the mode is "mode3_sudu".
 */
using UnityEngine;

public class Build : MonoBehaviour
{
    public GameObject myBuild;
    public float yAngles;
    float backtime = 0;
    Vector3 firstpos;
    Vector3 firstscale;
    Quaternion firstquaternion;
    bool isfall = false;
    string gameModel;
    int lineTime;


    // Start is called before the first frame update
    void Start()
    {
        myBuild = this.gameObject;
        firstpos = myBuild.transform.position;
        firstscale = myBuild.transform.localScale;
        firstquaternion = myBuild.transform.rotation;
        yAngles = myBuild.transform.eulerAngles.y;
        gameModel = PlayerPrefs.GetString("GameMode");
        // Integer Random.Range excludes the maximum, so the delay is 40 to 59 whole seconds.
        lineTime = Random.Range(40, 60);
    }

    // Update is called once per frame
    void Update()
    {
        backtime += Time.deltaTime;
        if (myBuild.transform.position.y < 0 && isfall == false)
        {
            isfall = true;
            // The timer runs all the time but is zeroed when the building falls, so the delay
            // counts from the fall.
            backtime = 0;
        }
        if (backtime > lineTime && isfall == true && gameModel != "mode3_sudu")
        {
            myBuild.transform.position = firstpos;
            myBuild.transform.localScale = firstscale;
            myBuild.transform.rotation = firstquaternion;
            isfall = false;
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Player" || coll.tag == "enemy")
        {
            myBuild.transform.rotation = firstquaternion;
        }
    }
}
