/*
 * Floating virtual joystick. On the first drag event, the base jumps to the pointer and the knob's
 * position becomes the centre. Each drag event then moves the knob toward the pointer within
 * maxRadius, sets isturn and exposes a flat world direction in cardir. OnDragEnd fades the
 * joystick, recentres the knob and clears both, which stops PlayControl's movement.
 */
using UnityEngine;
using UnityEngine.UI;

public class YaoGanControl : MonoBehaviour {
    
    public RectTransform yaoGanFather;
    public RectTransform yaoGanTouch;
    public RectTransform yaoGanSon;

    public float maxRadius = 100;
    public float myRadius;

    bool yaoganfatherbeCreat = true;
    Vector3 moveBackPos;//遥感最开始那一刻的位置
    public Vector3 dir;
    public Vector3 cardir;
    public bool isturn;

    void Start()
    {
        moveBackPos = this.yaoGanTouch.position;
    }

    void Update()
    {
    }

    //拖拽中调用
    public void OnDragIng()
    {
        if(yaoganfatherbeCreat)
        {
            yaoGanFather.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            yaoGanSon.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            Vector2 pos = Input.mousePosition;
            yaoGanFather.position = pos;
            moveBackPos = this.yaoGanTouch.position;
            // Cleared so the base is placed only once per drag; OnDragEnd sets it again.
            yaoganfatherbeCreat = false;
        }


        isturn = true;
        //1.从遥感最开始的那一刻，到手指现在的位置，这两个位置的距离 
        float animaDis = Vector3.Distance(Input.mousePosition, this.moveBackPos);

        //2.限制摇杆最大的距离 
        float radiu = Mathf.Clamp(animaDis, 0, this.maxRadius);
        myRadius = radiu;
        //3.开始的位置到鼠标的方向
        this.dir = Input.mousePosition - moveBackPos;

        //当前的鼠标拖动的方向的 单位向量
        Vector3 dir2 = this.dir.normalized;

        // Example: a pointer 150 px right of centre with maxRadius 100 puts the knob 100 px right,
        // and cardir becomes (1, 0, 0). A pointer exactly on the centre normalizes to zero, so
        // cardir stays zero.
        yaoGanTouch.position = moveBackPos + dir2 * radiu;

        //运动的方向
        Vector3 touchpos = this.yaoGanTouch.position - moveBackPos;
        //3Dby2D
        cardir = new Vector3(touchpos.x, 0, touchpos.y).normalized;
    }
    //当拖拽结束后调用
    public void OnDragEnd()
    {
        yaoGanFather.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.1f);
        yaoGanSon.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.1f);
        yaoganfatherbeCreat = true;

        isturn = false;
        //3.重置触摸探头
        this.yaoGanTouch.position = this.moveBackPos;
        cardir = Vector3.zero;
    }
}
