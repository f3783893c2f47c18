// Stand-in for the Android ad plug-in that AdvertManager creates through AndroidJavaObject by its Java
// class name. It is no ad service: it shows nothing, prints one line for each ad it would show, and
// calls back by name on the target object, as Android's UnitySendMessage does.
using System;
using UnityEngine;

namespace com.garvivex.unitysdk
{
    public class Unity2Android
    {
        public bool initAD(string appId) => true;

        /// <summary>A rewarded video is ready at once.</summary>
        public bool preloadAD(string target)
        {
            GameObject.Find(target).SendMessage("OnADpreloadRewardLoaded", "");
            return true;
        }

        /// <summary>Plays the rewarded video (none here) to the end.</summary>
        public bool showADReward(string target)
        {
            Console.WriteLine("[ad] rewarded video played to the end");
            GameObject.Find(target).SendMessage("OnADRewardVideoFinish", "true");
            return true;
        }

        /// <summary>An interstitial, with no callback.</summary>
        public bool showADButton(string target)
        {
            Console.WriteLine("[ad] interstitial shown");
            return true;
        }
    }
}
