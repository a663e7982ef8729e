/*
 * Bridges UI events and the back key to the hosting Android activity. Each purchase or ad method
 * looks up UnityPlayer.currentActivity through JNI and calls its Java "buy" method with a fixed
 * integer code, ignoring the returned string. InsertAD reads the stored "ADOnOff" preference,
 * which ADOnoff writes, so ad requests can be suppressed across sessions.
 */
using UnityEngine;

public class MoneyAD : MonoBehaviour {
    public GameObject gameQuit;
    
    private void Start () {
		
	}
	private void Update () {
        // Escape is the Android back button, so pressing back sends code 5 through GameQuit. The
        // gameQuit panel is only hidden by GameQuitquit.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            GameQuit();
        }
    }
    public void GameQuit()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Call<string> expects the Java method to return a string, and that value is dropped. The
        // codes 0 to 5, 100 and 101 are each sent from one method of this class.
        jo.Call<string>("buy", 5);
    }
    public void GameQuitquit()
    {
        gameQuit.SetActive(false);
    }
    public void Num25Buy()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 0);
    }
    public void Num26Buy()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 1);
    }
    public void Num27Buy()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 2);
    }

    public void BannerAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 3);
    }
    public void NativeShowAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 100);
    }
    public void NativeCloseAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<string>("buy", 101);
    }
    public void InsertADFive()
    {
        // Random.Range with int arguments excludes the upper bound, so dr is 0..8. Only 5, 6, 7
        // and 8 pass, so InsertAD runs on 4 of 9 calls, about 44%.
        int dr = Random.Range(0,9);
        if(dr>4)
        {
            InsertAD();
        }
    }
    public void InsertAD()
    {
        // Code 4 is sent unless the key exists and holds 1. A missing key behaves the same as a
        // stored 0.
        if (PlayerPrefs.HasKey("ADOnOff"))
        {
            int adOff = PlayerPrefs.GetInt("ADOnOff");
            if (adOff != 1)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call<string>("buy", 4);
            }
        }
        else
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call<string>("buy", 4);
        }
    }

    public void ADOnoff(string n)
    {
        // The comparison is exact and case-sensitive. Only "on" stores 1, which makes InsertAD
        // skip its request; any other string, including null, stores 0.
        if (n == "on")
        {
            PlayerPrefs.SetInt("ADOnOff", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ADOnOff", 0);
        }
    }

}
