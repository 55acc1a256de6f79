// Stand-in for the ads plug-in: banners and interstitials that are neither fetched nor shown anywhere.
// Their callbacks come on the next frame, and what a person would see is printed as a line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Reign
{
    public delegate void AdCreatedCallbackMethod(bool succeeded);
    public delegate void AdEventCallbackMethod(AdEvents adEvent, string eventMessage);
    public delegate void InterstitialAdCreatedCallbackMethod(bool succeeded);
    public delegate void InterstitialAdEventCallbackMethod(InterstitialAdEvents adEvent, string eventMessage);

    public enum AdEvents { Refreshed, Clicked, Error }
    public enum InterstitialAdEvents { Cached, LeftApplication, Error }
    public enum AdAPIs { EditorTestAd, AdMob }
    public enum InterstitialAdAPIs { AdMob }
    public enum AdGravity { BottomCenter }
    public enum iOS_AdMob_AdSize { SmartBanner }
    public enum Android_AdMob_AdSize { SmartBanner }

    public class AdDesc
    {
        public bool Testing, Visible, UseClassicGUI, GUIOverrideEnabled;
        public AdEventCallbackMethod EventCallback;
        public float UnityUI_AdMaxWidth, UnityUI_AdMaxHeight, Editor_AdScale;
        public int UnityUI_SortIndex;
        public AdAPIs Android_AdAPI, iOS_AdAPI, Editor_AdAPI;
        public AdGravity Editor_AdGravity, iOS_iAd_AdGravity, iOS_AdMob_AdGravity, Android_AdMob_AdGravity;
        public string iOS_AdMob_UnitID, Android_AdMob_UnitID;
        public iOS_AdMob_AdSize iOS_AdMob_AdSize;
        public Android_AdMob_AdSize Android_AdMob_AdSize;
    }

    public class InterstitialAdDesc
    {
        public bool Testing, UseClassicGUI, GUIOverrideEnabled;
        public InterstitialAdEventCallbackMethod EventCallback;
        public int UnityUI_SortIndex;
        public InterstitialAdAPIs iOS_AdAPI, Android_AdAPI;
        public string iOS_AdMob_UnitID, Android_AdMob_UnitID;
    }

    public class Ad
    {
        readonly AdDesc desc;
        bool visible;

        internal Ad(AdDesc desc)
        {
            this.desc = desc;
            Visible = desc.Visible;
        }

        public bool Visible
        {
            set
            {
                if (visible != value) Console.WriteLine(value ? "Ad: banner shown" : "Ad: banner hidden");
                visible = value;
            }
        }

        public void Refresh() { NextFrame.Run(() => desc.EventCallback?.Invoke(AdEvents.Refreshed, null)); }
    }

    public static class AdManager
    {
        public static Ad CreateAd(AdDesc desc, AdCreatedCallbackMethod createdCallback)
        {
            NextFrame.Run(() => createdCallback(true));
            return new Ad(desc);
        }

        public static void DisposeAd(Ad ad) { ad.Visible = false; }
    }

    public class InterstitialAd
    {
        internal readonly InterstitialAdDesc desc;
        internal InterstitialAd(InterstitialAdDesc desc) { this.desc = desc; }

        public void Cache() { NextFrame.Run(() => desc.EventCallback?.Invoke(InterstitialAdEvents.Cached, null)); }

        public void Show()
        {
            Console.WriteLine("Ad: interstitial shown");
            InterstitialAdManager.shown = this;
        }
    }

    public static class InterstitialAdManager
    {
        internal static InterstitialAd shown;

        public static InterstitialAd CreateAd(InterstitialAdDesc desc, InterstitialAdCreatedCallbackMethod createdCallback)
        {
            NextFrame.Run(() => createdCallback(true));
            return new InterstitialAd(desc);
        }

        public static void DisposeAd(InterstitialAd ad)
        {
            Console.WriteLine("Ad: interstitial closed");
            if (shown == ad) shown = null;
        }

        /// <summary>Host: the player clicks the shown interstitial and leaves the application through it.</summary>
        public static void Click()
        {
            var ad = shown;
            if (ad != null) NextFrame.Run(() => ad.desc.EventCallback?.Invoke(InterstitialAdEvents.LeftApplication, null));
        }
    }

    /// <summary>A hidden persistent object whose Update runs the callbacks queued in earlier frames.</summary>
    class NextFrame : MonoBehaviour
    {
        static NextFrame runner;
        readonly List<(int frame, Action call)> queue = new List<(int, Action)>();

        internal static void Run(Action call)
        {
            if (runner == null)
            {
                var go = new GameObject("Reign") { hideFlags = HideFlags.HideInHierarchy };
                DontDestroyOnLoad(go);
                runner = go.AddComponent<NextFrame>();
            }
            runner.queue.Add((Time.frameCount, call));
        }

        void Update()
        {
            var due = queue.FindAll(q => q.frame < Time.frameCount);
            queue.RemoveAll(q => q.frame < Time.frameCount);
            foreach (var q in due) q.call();
        }
    }
}
