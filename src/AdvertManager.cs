/*
 * Connects the money-claim buttons to an Android ad plugin, and runs the animation that pays out a
 * catch. Start disables both double buttons until the plugin calls OnADpreloadRewardLoaded. A
 * plain claim runs jiaqian1 at once with a multiplier of one. A double claim sets the multiplier
 * to two and waits for OnADRewardVideoFinish, whose messagint value picks between paying the catch
 * and paying doubled offline money.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdvertManager : MonoBehaviour
{
    /// <summary>
    /// Created in Start and shared through this static field; it is null until then.
    /// </summary>
    public static AndroidJavaObject objU2A=null;

    public Button butDoubleMoney, butDoubleOff;
    private int jiaqian;
    public Button gameLength, gameStrength, gameoffline;
    public GameObject ClaimPanel;
    public static bool ISobju2A;
    public GameObject Gold,OfflinePlane;
    private Vector3 fensv3;
    public Text fens;
    public GameObject FishHook, butkaiguan;
    //listen event
    public static int messagint;

    public butManager ButtonManager;
    public int beishu;
    private float beitime = 0.1f;
    private WaitForSeconds delt = new WaitForSeconds(0.01f);
    // Use this for initialization
    void Start()
    {
        butDoubleMoney.interactable = false;
        butDoubleOff.interactable = false;
       
        objU2A = new AndroidJavaObject("com.garvivex.unitysdk.Unity2Android");
        if (objU2A.Call<bool>("initAD", "YOUR_AD_APP_ID"))
        {
        }
        if (objU2A.Call<bool>("preloadAD", "Canvas"))
        {

        }
    }

    public void OnADpreloadRewardLoaded(string message)
    {
        butDoubleMoney.interactable = true;
        butDoubleOff.interactable = true;
    }

    //加钱按钮
    public void OnaddMoneyClick()
    {
        // Every fifth plain claim also shows an ad, because the counter goes back to zero when it
        // reaches 5.
        jiaqian++;
        beishu = 1;
        if (jiaqian == 5) {
            jiaqian = 0;
            messagint = 1;
            if (objU2A.Call<bool>("showADButton", "Canvas"))
            {

            }
        }

        

        StartCoroutine(jiaqian1());

        
    }

    //加钱双倍
    public void OnaddMoneydoubleClick()
    {
        // Nothing is paid here; jiaqian1 only runs if the reward callback later reports "true".
        messagint = 1;

        beishu = 2;
        
        if (objU2A.Call<bool>("showADReward", "Canvas"))
        {
           
        }
        

       
    }

    /// <summary>
    /// Disables both double buttons whatever the result and pays only on "true". A new ad is then
    /// preloaded so that OnADpreloadRewardLoaded can enable the buttons again.
    /// </summary>
    public void OnADRewardVideoFinish(string message)
    {
        butDoubleMoney.interactable = false;
        butDoubleOff.interactable = false;
        if (message == "true")
        {
            if (messagint == 1)
            {

                StartCoroutine(jiaqian1());

            }

            //离线双倍收入
            if (messagint == 2)
            {
                ButtonManager.Money += butManager.OfflineMoney*2;
                butManager.isoff = false;

                OfflinePlane.SetActive(false);
                BGmanager.IsStay = true;
            }
        }

        
        if (objU2A.Call<bool>("preloadAD", "Canvas"))
        {
 
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        

    }

    private IEnumerator jiaqian1() {
        
        yield return new WaitForSeconds(beitime*beishu);
        fensv3 = fens.transform.localPosition;
        
        // Shows the payout before it moves. For example, MoneyTotal 120 with beishu 2 gives
        // "$240", and that same product is added to Money below.
        fens.text = "$" + BGmanager.MoneyTotal* beishu;
        yield return new WaitForSeconds(beitime * beishu);
        ClaimPanel.gameObject.SetActive(false);
        // Each of the 25 steps adds a 25th of the offset to Gold, so the text ends on Gold's local
        // position. Its scale falls from 1 to 0.04 on the last step.
        for (int i = 0; i < 25; i++)
        {
            fens.transform.localPosition += (Gold.transform.localPosition - fensv3)/25;
            fens.transform.localScale = Vector3.one *(1-0.04f*i);
            yield return delt;
        }
        ButtonManager.Money += BGmanager.MoneyTotal * beishu;
        butkaiguan.SetActive(true);

        fens.gameObject.SetActive(false);
        FishHook.GetComponent<FishHook>().IsHooking = true;
        FishHook.transform.GetComponent<RectTransform>().localPosition = new Vector3(-10, -750, 0);
        
        BGmanager.isFishing = true;
        FishHook.GetComponent<BoxCollider2D>().enabled = false;
        // Zeroing the total and setting IsStay lets BGmanager.OnClickDown start the next cast.
        BGmanager.MoneyTotal = 0;
        BGmanager.IsStay = true;
        fens.text = "$" + 0;
        fens.transform.localPosition = fensv3;
        StopCoroutine(jiaqian1());

    }
}
