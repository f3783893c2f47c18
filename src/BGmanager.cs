/*
 * Drives one fishing round as a chain of repeating timers on the background. STARBG loops the idle
 * frames until OnClickDown, which acts only while IsStay is true, swaps in the paogan1 cast
 * frames. The last cast frame starts bgyidong, which scrolls the scene by gouSpeed every 0.01 s,
 * turns round at a depth set by ButtonManager.length, and climbs back once the hook stops hooking.
 * Near the top, shougan plays the reel frames and launches go(), which flings the caught fish,
 * adds their fenshu to MoneyTotal and opens ClaimPanel for AdvertManager to pay out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BGmanager : MonoBehaviour
{

    public GameObject jiexian;
    public static int gouSpeed;
    public static int stratSpeed = 12;
    public GameObject butkaiguan;
    public GameObject FishHook;
    public BoxCollider2D HookCollider;

    /// <summary>
    /// Distance scrolled in the current leg. It is reset to 0 at the turnaround, so on the way up
    /// it measures the climb against jilu, the depth reached going down.
    /// </summary>
    int GouMove;

    int jilu;

    public butManager ButtonManager;

    public Text fens;

    public static int  MoneyTotal;
    public GameObject ClaimPanel;

    public Transform StratBG;
    public Sprite[] paogan, shouganSprites;

    public Image startBGImage;
    public GameObject[] BubblePrefabs;
    public Transform qipaoFather;
    int k , j, l;
    public Text MIText;


    public GameObject Gold,HookObject;
    public FishHook yugouScript;

    public Text StrengthText;
    public Sprite[] BGstart;
    public static bool IsStay = true,  ISgouyizhong;

    //出现动画的参数
    private Vector3 ChuFishStart , fenbuFish;
    /// <summary>
    /// fish uses x/2-80 as its turning edge.
    /// </summary>
    public static Vector2 ScreenSize;
    private float MI;
    public AudioSource audioxiagan, audioWaterUp, AudioFishWaterDown, AudioFishxiaGan,  AudioFishShouGan , AudioFishShouGanman, AudioFishOutWater1, AudioFishOutWater2, AudiofeiFish,AudiojieFish;
    public static bool isFishing = true;
    public int fishingSpeed = 3;
    public int EndSpeed = 10;
    public bool isgouMove =true;
    public Image FishIcon;
    bool ISmi, isshougan = true;
    private float countDelay;
    private WaitForSeconds delt = new WaitForSeconds(0.01f);
    private void Awake()
    {
        // x is the parent's width rescaled by 1280 over its height. For a 1080 by 1920 parent, x =
        // 1080*1280/1920 = 720, so fish turn 280 units from the center.
        ScreenSize = new Vector2((transform.parent.GetComponent<RectTransform>().rect.width * 1280) / transform.parent.GetComponent<RectTransform>().rect.height, 1920);
        
        
    }
    // Use this for initialization
    void Start()
    {
       
        InvokeRepeating("STARBG", 0, 0.05f);
        ChuFishStart = new Vector3(-330, 300 * Screen.height / 1280, 0);
    }


    //背景在等待状态时是一直旋转，等待玩家点击落钩
    void STARBG()
    {
        // Assumes BGstart holds at least 40 frames; at one frame per 0.05 s the loop lasts 2 s.
        startBGImage.sprite = BGstart[j];
       
            j++;
        if (j >= 40) {
            j = 0;
        }
       
    }

    //玩家点击落钩后杆弯曲
    public void OnClickDown()
    {
        isshougan = true;
        audioxiagan.Play();
        gouSpeed = stratSpeed;
        EndSpeed = stratSpeed;

        
        // Only a click while idle starts a cast. The idle loop is cancelled so that the cast
        // frames alone set startBGImage.
        if (BGmanager.IsStay)
        {
            ISgouyizhong = true;
            CancelInvoke("STARBG");
            InvokeRepeating("paogan1", 0, 0.05f);
            butkaiguan.SetActive(false);
            Gold.gameObject.SetActive(false);
            BGmanager.IsStay = false;
        }
    }

    void paogan1() {
        startBGImage.sprite = paogan[k];
        k++;
        // After the last cast frame, scrolling starts, the hook and depth meter appear, and k is
        // reset for the next cast.
        if (k == paogan.Length)
        {
            audioWaterUp.Stop();
            AudioFishWaterDown.Play();
            AudioFishxiaGan.Play();

            
            
            jiexian.SetActive(true);
            CancelInvoke("paogan1");
            k = 0;
            InvokeRepeating("bgyidong", 0, 0.01f);
            HookObject.SetActive(true);
            ISmi = true;
            MIText.gameObject.SetActive(true);
            startBGImage.sprite = paogan[0];

        }
    }

    //玩家收杆动作
    void shougan() {
        
        startBGImage.sprite = shouganSprites[l];
        l++;
        // The fish fling in go() starts after the fourth reel frame, while the remaining frames
        // keep playing.
        if (l == 4)
        {
            StartCoroutine(go());
            AudioFishOutWater2.Play() ;
        }
            if (l == shouganSprites.Length) {
            audioWaterUp.Play();
            AudioFishWaterDown.Stop();

            l = 0;
            CancelInvoke("shougan");
            InvokeRepeating("STARBG", 0, 0.05f);
        }
    }

    /// <summary>
    /// Spawns a bubble every 0.7 s until stopped. It picks one of the first two prefabs and uses a
    /// pooled copy when the pool returns one, otherwise a new instance. The spawn point is any
    /// child of qipaoFather, and that includes bubbles spawned earlier.
    /// </summary>
    IEnumerator qipao() {
        
        while (true) {
            int i = UnityEngine.Random.Range(0, 2);
            GameObject go = objectPool.GetInstance()._Instantiate(BubblePrefabs[i].name);
            if (go == null)
            {
                go = Instantiate(BubblePrefabs[i]);
            }
            go.transform.parent = qipaoFather;
            go.transform.position = qipaoFather.GetChild(UnityEngine.Random.Range(0, qipaoFather.childCount)).position;
            go.SetActive(true);
           
            yield return new WaitForSeconds(0.7f);
        }
    }



    //点击落钩后，背景和渔轮一起移动
    void bgyidong() {
        GouMove += Mathf.Abs(gouSpeed);
        if (ISmi) {
            // Depth meter, updated only while descending. At gouSpeed 12, each tick adds
            // 0.153*12/30 = 0.0612 m.
            MI += 0.153f*(gouSpeed/30f);
            MIText.text = (int)MI + "m";
        }
        
        if (isgouMove) {
            // gouSpeed/2 is integer division, so a speed of 3 moves the hook 1 unit per tick. Once
            // the hook is above -150 it stops moving and control passes to the hook script.
            FishHook.transform.localPosition += new Vector3(0, gouSpeed/2, 0);
        }
        if (FishHook.transform.localPosition.y > -150f) {
            isgouMove = false;
            yugouScript.CanMove = true;
        }
        transform.localPosition += new Vector3(0, gouSpeed, 0);
        StratBG.localPosition += new Vector3(0, gouSpeed, 0);
        // Turnaround, checked only while descending. For example, a length of 10 turns at 1870
        // units. It records the depth in jilu, enables the hook collider, starts the bubbles, and
        // restarts this timer after 0.5 s climbing at fishingSpeed.
        if (GouMove >= ButtonManager.length /10 * 1920 - 50 && gouSpeed > 0)
        {
            AudioFishShouGanman.Play();
            AudioFishxiaGan.Stop() ;

            jiexian.SetActive(false);
            jilu =GouMove;
            HookCollider.enabled = true;

            CancelInvoke("bgyidong");
           
            StartCoroutine("qipao");
            
            gouSpeed = - fishingSpeed;
           

            InvokeRepeating("bgyidong",0.5f, 0.01f);
            ISmi = false;
           
            MI = 0;
            MIText.gameObject.SetActive(false);
            GouMove = 0;
        }

        // When the hook stops hooking, the climb switches to EndSpeed, which OnClickDown sets to
        // stratSpeed. Clearing isFishing keeps this from repeating until AdvertManager sets it
        // again.
        if (yugouScript.IsHooking == false && isFishing)
        {
           
            AudioFishShouGanman.Stop();
            AudioFishShouGan.Play();
            // Spreads the fish over 660 units, dividing by the hook's child count less two.
            fenbuFish = new Vector3(660, 0, 0)/(FishHook.transform.childCount - 2);

            isFishing = false;
            gouSpeed = -EndSpeed;
            StopCoroutine("qipao");
            // Returns the bubbles to the pool and keeps the first four children of qipaoFather.
            while (qipaoFather.childCount > 4) {
                 objectPool.GetInstance()._Destory(qipaoFather.GetChild(4).gameObject);
            }
            


        }
        // Starts the reel animation 200 units before the top, once per climb because isshougan is
        // cleared here.
        if ( GouMove >= jilu - 200 && isshougan &&gouSpeed < 0)
        {
            isshougan = false;
            
            
                AudioFishShouGan.Stop();
                AudioFishOutWater1.Play();
            InvokeRepeating("shougan", 0, 0.06f);
        }
        // At the top, scrolling stops and the background, speed and hook movement are reset for
        // the next cast.
        if (GouMove >= jilu && gouSpeed < 0)
        {
            StrengthText.text = "0/" + ButtonManager.strength;
            HookObject.SetActive(false);
            CancelInvoke("bgyidong");
            jilu = 0;
            GouMove = 0;
            transform.localPosition = new Vector3(0, -1, 0);

            StratBG.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            gouSpeed = stratSpeed;

            isgouMove = true;
        }
    }

    //背景回到开始位置并开始渐入
    IEnumerator go() {
        ISgouyizhong = false;
        FishHook.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, -400, 0);



        // Reparents every fish to StratBG before animating them.
        for (int x = 0; x < objectPool.GetInstance().Fishes.Length; x++)
        {
            objectPool.GetInstance().Fishes[x].transform.SetParent(StratBG);
        }
        // Lifts the fish in 15 steps of 28 units, 420 in all.
        for (int i = 0; i < 15; i++)
        {

            for (int y = 0; y < objectPool.GetInstance().Fishes.Length; y++)
            {
                objectPool.GetInstance().Fishes[y].transform.position += new Vector3(0, 28, 0);
            }


            yield return delt;
        }
        AudiofeiFish.Play();
        // In 35 steps, each fish spins 350 degrees and moves a 45th of the offset from the hook to
        // its slot, which is ChuFishStart plus fenbuFish times its index. That covers 35/45 of the
        // offset.
        for (int i = 0; i < 35; i++)
        {
            for (int z = 0; z < objectPool.GetInstance().Fishes.Length; z++)
            {
                objectPool.GetInstance().Fishes[z].transform.localEulerAngles += new Vector3(0, 0, 10);
                objectPool.GetInstance().Fishes[z].transform.localPosition += (ChuFishStart +(fenbuFish*z) - FishHook.transform.localPosition)/45;
            }
            yield return delt;
        }
        // Next, 30 steps spin, shrink by 0.97 each (to about 0.40 of the size) and drop 210 units.
        for (int i = 0; i < 30; i++)
        {
            for (int s = 0; s < objectPool.GetInstance().Fishes.Length; s++)
            {
                objectPool.GetInstance().Fishes[s].transform.localEulerAngles += new Vector3(0, 0, 10);
                objectPool.GetInstance().Fishes[s].transform.localScale *= 0.97f;
                objectPool.GetInstance().Fishes[s].transform.localPosition += new Vector3(0, -7, 0);
            }
            yield return delt;
        }
        for (int s = 0; s < objectPool.GetInstance().Fishes.Length; s++)
        {
            objectPool.GetInstance()._Destory(objectPool.GetInstance().Fishes[s]);
        }
        yield return new WaitForSeconds(0.5f);
        Gold.gameObject.SetActive(true);
        FishIcon.gameObject.SetActive(true);
        fens.transform.localScale = Vector3.one;
        fens.gameObject.SetActive(true);
        int Count = objectPool.GetInstance().Fishes.Length;
        // Each fish takes countDelay plus three times countDelay, so the tally lasts 3 s in all
        // for more than six fish and 1 s otherwise. For example, 8 fish give 3/32 = 0.09375 s and
        // 0.375 s per fish. With no fish the loop does not run.
        countDelay = Count > 6 ? 3f/(4*Count) :  1f/(4*Count);

        for (int x = 0; x < Count; x++)
        {
            
            // Adds each fish's fenshu to the static total and pulses the icon and text by 1.1.
            MoneyTotal += objectPool.GetInstance().Fishes[x].GetComponent<fish>().fenshu;
            FishIcon.sprite = objectPool.GetInstance().Fishes[x].GetComponent<Image>().sprite;
            objectPool.GetInstance().Fishes[x].GetComponent<BoxCollider2D>().enabled = true;
            fens.text = "$" + MoneyTotal;
            AudiojieFish.Play();

            FishIcon.transform.localScale *=1.1f;
            fens.transform.localScale *= 1.1f;
            yield return new WaitForSeconds(countDelay);

            FishIcon.transform.localScale /= 1.1f;
            fens.transform.localScale /= 1.1f;
            yield return new WaitForSeconds(3f*countDelay);

        }
        // For each child, calls _Destory on its first grandchild as many times as it had children,
        // then hides the child.
        for (int i = 0; i < transform.childCount; i++)
        {
            int count = transform.GetChild(i).childCount;
            for (int j = 0 ; j < count ; j++) {
            objectPool.GetInstance()._Destory(transform.GetChild(i).GetChild(0).gameObject);
            }
            transform.GetChild(i).gameObject.SetActive(false);
        }
        FishIcon.gameObject.SetActive(false);
        ClaimPanel.gameObject.SetActive(true);

    }


    //加钱按钮
    public void OclickAddMoney(int i) {
        // Stops the hook moving and shows again every child that go() hid.
        yugouScript.CanMove = false;
        for (int x = 0; x < transform.childCount; x++)
        {
            transform.GetChild(x).gameObject.SetActive(true);
        }

    }
}
