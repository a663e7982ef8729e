/*
 * Snaps a horizontal skin list to fixed stops. While no drag is in progress, Update eases the
 * ScrollRect toward targe. OnEndDrag picks the stop nearest the release point, makes it the chosen
 * index and shows only its introduction panel. Start restores the saved index from
 * "SkinChooseNum".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class SkinScroll : MonoBehaviour,IBeginDragHandler, IEndDragHandler {
    public ScrollRect skinScroll;
    /// <summary>
    /// Normalized horizontal position of each skin, indexed by skin number. skinIntroduce needs at
    /// least as many entries, because OnEndDrag visits every index.
    /// </summary>
    float[] scrollPosition = { -0.00156f, 0.022f, 0.0451f, 0.0693f, 0.0924f, 0.1156f, 0.1387f, 0.1627f, 0.1862f, 0.2088f, 0.233f, 0.256f, 0.279f, 0.3023f, 0.3254f, 0.3494f, 0.3729f, 0.3952f, 0.4187f, 0.4422f, 0.466f, 0.4887f, 0.5118f, 0.5348f, 0.559f, 0.5827f, 0.6053f, 0.6291f, 0.6522f, 0.6755f, 0.6988f, 0.7223f, 0.7456f, 0.7685f, 0.7907f, 0.8153f, 0.8391f, 0.8622f, 0.8852f, 0.9084f, 0.932f, 0.9554f, 0.9793f, 1.0027f };
    float targe;

    bool isSnapping = true;
    public GameObject[] skinIntroduce;
    public int chooseNum;

    void Start () {
        chooseNum = PlayerPrefs.GetInt("SkinChooseNum");
        skinIntroduce[chooseNum].SetActive(true);
        GoToChooseSkin();//开始寻找皮肤

    }
	
	// Update is called once per frame
	void Update () {
        if (isSnapping)
        {
            // Lerp with Time.deltaTime * 4 closes a fraction of the remaining gap each frame,
            // easing in without overshoot.
            skinScroll.horizontalNormalizedPosition = Mathf.Lerp(skinScroll.horizontalNormalizedPosition, targe, Time.deltaTime * 4f);
        }
    }

    public void OnEndDrag(PointerEventData pointerEventData)
    {
        isSnapping = true;
        float value = skinScroll.horizontalNormalizedPosition;
        int n = 0;
        // Linear nearest search; the strict < keeps the earlier index on a tie. Example: a release
        // at 0.05 is 0.0049 from index 2 and 0.0193 from index 3, so index 2 wins.
        float dis = Mathf.Abs(value - scrollPosition[n]);
        for (int i = 0; i < scrollPosition.Length; i++)
        {
            float a = Mathf.Abs(scrollPosition[i] - value);
            if (a < dis)
            {
                n = i;
                dis = a;
            }
            targe = scrollPosition[n];
            skinIntroduce[i].SetActive(false);
        }
        // chooseNum is only updated in memory here.
        chooseNum = n;
        skinIntroduce[n].SetActive(true);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        isSnapping = false;
    }

    public void GoToChooseSkin()
    {
        if (PlayerPrefs.HasKey("SkinChooseNum"))
        {
            int temp = PlayerPrefs.GetInt("SkinChooseNum");
            targe = scrollPosition[temp];
        }
        else
        {
            targe = scrollPosition[0];
        }
    }

}
