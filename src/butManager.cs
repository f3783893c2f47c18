/*
 * Drives an upgrade shop with three levels (length, strength and offline income), kept in
 * PlayerPrefs together with money, a mute flag and a leave time. Start loads the saved values
 * through the property setters. Those setters recompute each upgrade's cost and label and, for
 * length, add background copies. The Money setter then re-enables only the buttons the player can
 * afford, and each purchase subtracts a cost and raises a level. OnApplicationPause alternates
 * between measuring minutes away from the saved time into the static Offlinetime and saving. Start
 * multiplies Offlinetime by the per-minute income to fill an offline reward panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class butManager : MonoBehaviour {
    public GameObject BGgameobject;
    public GameObject BGfather;
    public Text MoneyText;
    string EXITtime;
    string Nowtime;
    /// <summary>
    /// Reward shown on the offline panel, computed in Start as Offlinetime times shouyi.
    /// </summary>
    public static int OfflineMoney;
    public static int Offlinetime;
    public int NOWtimeInt;
    int EXITtimeInt;
    public GameObject OfflinePlane;
    /// <summary>
    /// True while the offline panel is open; anniu leaves the upgrade buttons untouched while it is
    /// set.
    /// </summary>
    public static bool isoff;
    public bool ischaping;
    public Text FishCountText;
    public static int index = 0;
    public Button gameLength;
    public Button gameStrength;
    public Button gameoffline;
    public Toggle IsMute;
    public AudioSource AudioButton;
    public GameObject SetGame;

    public int money;
    int Length;
    int Strength;
    int lOffline;
    /// <summary>
    /// These starting costs of 120 match the cost formulas at length 30, strength 3 and offline
    /// level 1.
    /// </summary>
    int strengthCost = 120;
    int LengthCost = 120;
    int offlineCost = 120;
    /// <summary>
    /// Income per offline minute, recomputed by the offline setter.
    /// </summary>
    int shouyi = 1;
    /// <summary>
    /// 1 means muted and -1 means not muted; saved under the key ISLIS.
    /// </summary>
    public int isListernte = -1;
    #region Start()-offline()
    // Use this for initialization
    void Start() {
        ischaping = true;
        // The backing fields start at 0, so any nonzero saved or default value makes each setter
        // run and fill its labels and cost.
        length = PlayerPrefs.GetInt("Length", 30);
        strength = PlayerPrefs.GetInt("Strength", 3);
        offline = PlayerPrefs.GetInt("Offline", 1);
        Money = PlayerPrefs.GetInt("Money", 120);
        isListernte = PlayerPrefs.GetInt("ISLIS", -1);
        if (isListernte == 1){
            IsMute.isOn = true;
            onToggleOnChange();
        }
        OfflineMoney = Offlinetime * shouyi;
        if (OfflineMoney > 0)
        {
            isoff = true;
            SetButtonsInteractable(false);
            BGmanager.IsStay = false;
            OfflinePlane.SetActive(true);
            // Child 1 of the panel holds the reward text.
            OfflinePlane.transform.GetChild(1).GetComponent<Text>().text = "+$" + OfflineMoney;
        }

    }
    public void SetButtonsInteractable(bool iskai) {
        gameLength.interactable = iskai;
        gameStrength.interactable = iskai;
        gameoffline.interactable = iskai;
    }
    public void OnClickOffline(int i) {
        if (i == 1)
        {
            isoff = false;
            // The change in Money starts anniu, which now re-enables the affordable buttons
            // because isoff has been cleared.
            Money += OfflineMoney * i;
            OfflinePlane.SetActive(false);
            BGmanager.IsStay = true;
        }
        else
        {
            //双倍奖励
            AdvertManager.messagint = 2;
            if (AdvertManager.objU2A.Call<bool>("showADReward", "Canvas"))
            {

            }
        }
    }
    #endregion
    public int Money {
        get { return money; }
        set {
            if (money != value)
            {
                money = value;
                StartCoroutine(anniu());
                MoneyText.text = "$" + money;
            }
        }
    }
    IEnumerator anniu() {//在Ptu生成前禁止按键，不然会出bug每帧都改变了数倒不了1s
        yield return new WaitForSeconds(0.1f);
        if (!isoff)
        {
            // A button is enabled only when money covers its cost; with 150 money, a 120 cost is
            // enabled and a 151 cost is not.
            gameLength.interactable = money >= LengthCost ? true : false;
            gameStrength.interactable = money >= strengthCost ? true : false;
            gameoffline.interactable = money >= offlineCost ? true : false;
        }
        StopCoroutine(anniu());
    }

    public int length {
        get { return Length; }
        set {
            if (Length != value)
            {
                Length = value;
                // Integer division steps the speed every 50 m: length 30 gives 30 and length 50
                // gives 60.
                BGmanager.stratSpeed = 30 * (Length / 50 + 1);
                // One background per 10 m plus one, so length 30 needs 4 children; only the
                // missing ones are created and none are removed.
                if (BGfather.transform.childCount < Length / 10 + 1)
                {
                    //创建
                    for (int count = BGfather.transform.childCount, i = 0; i < Length / 10 - count + 1; i++)
                    {
                        GameObject go = Instantiate(BGgameobject);
                        go.transform.SetParent(BGfather.transform);
                    }
                    //测试是否每一块背景产生的激活问题
                    for (int i = 0; i < BGfather.transform.childCount; i++)
                    {
                        BGfather.transform.GetChild(i).gameObject.SetActive(true);
                    }
                }
                gameLength.transform.GetChild(1).gameObject.GetComponent<Text>().text = Length + "m";
                // (Length - 20) / 10 is integer division, so the cost grows by a factor of 1.26
                // per 10 m step: length 30 costs 120 and length 40 costs 151.
                LengthCost = (int)(Mathf.Pow(1.26f, (Length - 20) / 10) * 95 + 0.5f);
                gameLength.transform.GetChild(2).gameObject.GetComponent<Text>().text = "$" + LengthCost;
            }
        }
    }

    public int strength {
        get { return Strength; }
        set {
            if (Strength != value)
            {
                Strength = value;

                FishCountText.text = "0/" + Strength;
                gameStrength.transform.GetChild(1).gameObject.GetComponent<Text>().text = Strength + "Fish";
                // Strength 3 costs 120 and strength 4 costs 151.
                strengthCost = (int)(Mathf.Pow(1.26f, (Strength - 2)) * 95 + 0.5f);
                gameStrength.transform.GetChild(2).gameObject.GetComponent<Text>().text = "$" + strengthCost;
            }
        }
    }
    int offline {
        get { return lOffline; }
        set {
            if (lOffline != value)
            {
                lOffline = value;
                // Income equals the level up to 11 and then follows the exponential; level 12
                // gives (int)(1.6338 * e^2.135 + 0.5) = 14.
                if (lOffline > 11)
                {
                    shouyi = (int)(1.6338f * Mathf.Pow((float)System.Math.E, 0.1779f * lOffline) + 0.5f);
                }
                else
                {
                    shouyi = lOffline;
                }
                gameoffline.transform.GetChild(1).gameObject.GetComponent<Text>().text = "+$" + shouyi + "$/min";
                // Level 1 costs 120 and level 2 costs 151.
                offlineCost = (int)(Mathf.Pow(1.26f, lOffline) * 95 + 0.5f);
                gameoffline.transform.GetChild(2).gameObject.GetComponent<Text>().text = "$" + offlineCost;
            }
        }
    }
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void OnClickGameLength() {
        AudioButton.Play();
        if (Money >= LengthCost){
            Money -= LengthCost;
            // Each purchase adds 10 m, which is exactly one step of the length cost formula.
            length += 10;
        }
    }
    public void OnClickGameoffline() {
        AudioButton.Play();
        if (Money >= offlineCost){
            Money -= offlineCost;
            offline++;

        }
    }
    public void OnClickGameStrength() {
        AudioButton.Play();
        if (Money >= strengthCost){
            Money -= strengthCost;
            strength++;
        }
    }
    public void onToggleOnChange() {
        if (IsMute.isOn){
            isListernte = 1;
        } else {
            isListernte = -1;
        }
        if (isListernte == 1){
            AudioListener.volume = 0;
        } else {
            AudioListener.volume = 1;
        }
    }
    public void OnClickReturn() {
        Application.Quit();
    }
    public void OnClickSet() {
        // Flips the settings panel between shown and hidden.
        SetGame.active = !SetGame.active;
    }
    bool isFocus = true;
    bool isPause = true;

    private void OnApplicationPause() {
        // Calls alternate. While isPause is true, the call measures the time away; the next call
        // saves and re-arms the flag.
        if (isPause)
        {
            // With no saved time, the default is the current time, which yields 0 minutes away.
            EXITtime = PlayerPrefs.GetString("Time", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Nowtime = System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            //计算时间差，以分钟为单位
            int dayToMinute = (System.DateTime.Parse(Nowtime.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture) - System.DateTime.Parse(EXITtime.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture)).Days;
            //时间化为秒，EXIT的「PM」时交替
            NOWtimeInt = int.Parse(Nowtime.Split(' ')[1].Split(':')[0]) * 60 * 60 + int.Parse(Nowtime.Split(' ')[1].Split(':')[1]) * 60 + int.Parse(Nowtime.Split(' ')[1].Split(':')[2]);
            // Stamps are written on the 24-hour clock, so Nowtime has no "PM"; a 12-hour EXITtime (an
            // older save) reads 12 AM as hour 0 and a "PM" hour as 12 more.
            NOWtimeInt = Nowtime.Contains("PM") ? NOWtimeInt + 12 * 60 * 60 : NOWtimeInt;
            EXITtimeInt = int.Parse(EXITtime.Split(' ')[1].Split(':')[0]) * 60 * 60 + int.Parse(EXITtime.Split(' ')[1].Split(':')[1]) * 60 + int.Parse(EXITtime.Split(' ')[1].Split(':')[2]);
            EXITtimeInt = EXITtime.Contains("PM") ? EXITtimeInt % (12 * 60 * 60) + 12 * 60 * 60 : EXITtime.Contains("AM") ? EXITtimeInt % (12 * 60 * 60) : EXITtimeInt;
            // Example: left at 23:50:00 and back at 00:10:00 the next day gives (600 - 85800) / 60
            // = -1420, plus 1 * 1440, which is 20 minutes.
            Offlinetime = (NOWtimeInt - EXITtimeInt) / 60 + dayToMinute * 24 * 60;
            //进来时候弹出视频按钮，时间可以设置为>=5min
            if (ischaping && Offlinetime >= 2)
            {
                ischaping = false;
                if (AdvertManager.objU2A.Call<bool>("showADButton", "Canvas"))
                {

                }
            }
            isPause = false;
        }
        else
        {
            save();
            ischaping = true;
            isPause = true;
        }
    }
    void OnApplicationQuit() {
        save();
    }
    private void save() {
        EXITtime = System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // DeleteAll clears every key, so only the six keys written below remain.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("Length", length);
        PlayerPrefs.SetInt("Strength", strength);
        PlayerPrefs.SetInt("Offline", offline);
        // The next OnApplicationPause reads this back as EXITtime.
        PlayerPrefs.SetString("Time", EXITtime);
        PlayerPrefs.SetInt("ISLIS", isListernte);
    }
}
