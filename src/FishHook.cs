/*
 * Drives the fishing hook. While the mouse is held, horizontal mouse motion moves a target
 * transform and the hook eases toward it. On trigger contact it attaches fish as children and
 * shows a score popup, and it stops hooking once its child count reaches strength plus one.
 * Touching an endSpeed collider sets BGmanager's shared speed negative and copies the caught fish
 * into the pool's Fishes array.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishHook : MonoBehaviour {
    public Vector3 LastMousePosition;//初始点不跟随层改变坐标值
    public Transform HookTransform;
    
    public butManager Buttons;
    [Range(0, 5)]
    public int GouMoveSpeed;
    public bool IsHooking = true;
    public bool CanMove;
    public GameObject FishPrefab;
    public Text ScoreText;

    GameObject go;
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            LastMousePosition = Input.mousePosition;
        }
        if (Input.GetKey(KeyCode.Mouse0) && IsHooking && CanMove)//长按钩放在gameobject下,按下的起始点坐标要在之前获取好
        {
            // Near either half-screen edge, within a 30-unit margin, only mouse motion back toward
            // the centre is accepted.
            if (HookTransform.localPosition.x < BGmanager.ScreenSize.x / 2 - 30 && Input.mousePosition.x > LastMousePosition.x
                   || HookTransform.localPosition.x > -BGmanager.ScreenSize.x / 2 + 30 && Input.mousePosition.x < LastMousePosition.x)//钩可继续右转条件（临时）
            {
                // Each pixel of mouse movement since the last frame moves the target GouMoveSpeed
                // units, so a 4-pixel drag at speed 2 shifts it 8.
                HookTransform.position += new Vector3((Input.mousePosition.x - LastMousePosition.x) * GouMoveSpeed, 0, 0);//计算出鼠标左右移动，并将其转换为钩子的移动
            }
            transform.position = Vector3.Lerp(transform.position, HookTransform.position, Time.deltaTime * GouMoveSpeed);
            // Resetting every frame keeps the delta per frame rather than since the press.
            LastMousePosition = Input.mousePosition;
            

        }
        // Child 0 is not a fish, so with strength 3 hooking stops at four children, three fish.
        if (transform.childCount >= Buttons.strength + 1 && IsHooking)//锁上钩当满后锁上钩
        {
            IsHooking = false;
        }
        if (IsHooking == false && BGmanager.ISgouyizhong)
        {
            // Recentres x toward 0 at twice deltaTime per frame, keeping y and z.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, transform.localPosition.y, transform.localPosition.z), Time.deltaTime * 2);
        }
	}

    private void OnTriggerEnter2D(Collider2D con)
    {
        if (con.transform.CompareTag("endSpeed"))
        {
            BGmanager.gouSpeed = -150;
            // One slot per caught fish, since the i + 1 offset skips child 0.
            objectPool.GetInstance().Fishes = new GameObject[transform.childCount - 1];
            for (int i = 0; i < objectPool.GetInstance().Fishes.Length; i++)
            {
                objectPool.GetInstance().Fishes[i] = transform.GetChild(i + 1).gameObject;
            }
            
            IsHooking = false;
            
        }//钩触碰底部改变方向并记录鱼钩上鱼的个数
        if (con.transform.CompareTag("fish") && IsHooking && transform.childCount < Buttons.strength + 1)
        {
            
            con.transform.parent = transform;//将触碰的鱼（碰撞体调用者）设置为钩子的子物体，层级绑定
            // The pool returns null when it holds no spare popup, so a fresh copy is made instead.
            go = objectPool.GetInstance()._Instantiate(FishPrefab.name);
            if (go == null)
            {
                go = Instantiate(FishPrefab);
            }
            go.transform.parent = transform.parent;//创建一个可显示捕获鱼信息的小窗口
            go.transform.localPosition = con.transform.localPosition + new Vector3(-15, 20, 0);
            go.GetComponentInChildren<Image>().sprite = con.GetComponent<Image>().sprite;
            go.GetComponent<Text>().text = "+$" + con.GetComponent<fish>().fenshu;
            // The fish is already a child here, so with two fish and strength 3 this shows 2/3.
            ScoreText.text = (transform.childCount - 1).ToString() + "/" + Buttons.strength.ToString();//并设置钩上有 几条鱼 （钩子强度（触碰时在原来个数加了一个，所先-1再加上）/总个数）的显示
            if (con.GetComponent<fish>().type == Type.big)//控制不同类型的鱼在钩子上的位置，都是 朝右的状态
            {
                con.transform.position = transform.position + new Vector3(0, -170, 0);
            }
            else if (con.GetComponent<fish>().type == Type.middle)
            {
                con.transform.position = transform.position + new Vector3(0, -80, 0);
            }
            else if (con.GetComponent<fish>().type == Type.small)
            {
                con.transform.position = transform.position + new Vector3(0, -70, 0);
            }
            else
            {
                con.transform.position = transform.position + new Vector3(0, -50, 0);
            }
            if (con.GetComponent<fish>().type == Type.soft)
            {
                // Soft fish point their up axis at the hook, and every other type points its right
                // axis.
                con.transform.up = transform.position - con.transform.position;
            }//水草 类型的鱼单独写（在钩子上显示应与其他鱼中步一样）

            else
            {
                con.transform.right = transform.position - con.transform.position;
            }
            con.GetComponent<BoxCollider2D>().enabled = false;//为了不让触碰的鱼一次次的触发该动作导致数据混乱，直接将其碰撞体设为false
        }
    }
}
