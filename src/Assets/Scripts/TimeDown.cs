/*
 * Countdown singleton that persists across scenes: the first instance survives scene loads and
 * later copies destroy themselves. Once TimeDownBegin arms it, Update counts down from the saved
 * remainder or from 600 seconds and saves the remainder to "remaintime". On expiry it stores 0 and
 * increments "timedownnum".
 */
using UnityEngine;

public class TimeDown : MonoBehaviour {
    public static TimeDown Instance;
    public float time;
    public bool canBegin;
    float timeCount;
    private void Awake()
    {
        if(Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
        else if (Instance != null)
        {
            Destroy(this.gameObject);
        }
    }
    // Use this for initialization
    void Start () {
        timeCount = 0;
    }

	// Update is called once per frame
	void Update () {
        if (canBegin)
        {
            time -= Time.deltaTime;
            timeCount += Time.deltaTime;
            // timeCount is never reset. Once the instance has counted for more than 10 seconds,
            // the remainder is saved every frame, including in later countdowns.
            if (timeCount > 10)
            {
                PlayerPrefs.SetFloat("remaintime", time);
            }
            if (time <= 0)
            {
                canBegin = false;
                PlayerPrefs.SetFloat("remaintime", 0);
                int tdn = PlayerPrefs.GetInt("timedownnum");
                tdn +=1;
                PlayerPrefs.SetInt("timedownnum",tdn);
            }
        }
    }

    public void TimeDownBegin()
    {
        if(PlayerPrefs.HasKey("remaintime"))
        {
            float remainTime = PlayerPrefs.GetFloat("remaintime");
            // A stored 0 left by an expired run starts a full 600-second countdown.
            if(remainTime>0)
            {
                time = remainTime;
                canBegin = true;
            }
            else
            {
                time = 600;
                canBegin = true;
            }
        }
        else if (!PlayerPrefs.HasKey("remaintime"))
        {
            time = 600;
            canBegin = true;
        }
    }
}
