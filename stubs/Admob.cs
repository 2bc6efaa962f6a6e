// Stand-in for the MarcTron.Plugin ad service: videos and interstitials "load" without a network,
// and showing one prints that an ad showed and raises the events a real ad raises.
using System;
using System.Collections.Generic;
using MarcTron.Plugin.CustomEventArgs;

namespace MarcTron.Plugin.CustomEventArgs
{
    public class MTEventArgs : EventArgs
    {
    }
}

namespace MarcTron.Plugin
{
    public interface IMTAdmob
    {
        List<string> TestDevices { get; }

        event EventHandler<MTEventArgs> OnRewarded;
        event EventHandler<MTEventArgs> OnRewardedVideoAdFailedToLoad;
        event EventHandler OnRewardedVideoAdLoaded;
        event EventHandler OnRewardedVideoAdCompleted;
        event EventHandler OnRewardedVideoStarted;

        void LoadRewardedVideo(string adUnit);
        bool IsRewardedVideoLoaded();
        void ShowRewardedVideo();
        void LoadInterstitial(string adUnit);
        bool IsInterstitialLoaded();
        void ShowInterstitial();
    }

    public static class CrossMTAdmob
    {
        static IMTAdmob current = new AdService();

        public static IMTAdmob Current => current;

        /// <summary>A new launch is a new process: no ad is loaded yet.</summary>
        internal static void Relaunch() => current = new AdService();
    }

    class AdService : IMTAdmob
    {
        bool rewardedLoaded;
        bool interstitialLoaded;

        public List<string> TestDevices { get; } = new List<string>();

        public event EventHandler<MTEventArgs> OnRewarded;
        public event EventHandler<MTEventArgs> OnRewardedVideoAdFailedToLoad;
        public event EventHandler OnRewardedVideoAdLoaded;
        public event EventHandler OnRewardedVideoAdCompleted;
        public event EventHandler OnRewardedVideoStarted;

        /// <summary>The video arrives a moment later, on the main thread, as a real ad's load does.</summary>
        public void LoadRewardedVideo(string adUnit)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                rewardedLoaded = true;
                OnRewardedVideoAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsRewardedVideoLoaded() => rewardedLoaded;

        public void ShowRewardedVideo()
        {
            if (!rewardedLoaded)
                return;
            rewardedLoaded = false;
            Console.WriteLine("[ads] rewarded video showed");
            OnRewardedVideoStarted?.Invoke(this, EventArgs.Empty);
            OnRewarded?.Invoke(this, new MTEventArgs());
            OnRewardedVideoAdCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void LoadInterstitial(string adUnit) => interstitialLoaded = true;

        public bool IsInterstitialLoaded() => interstitialLoaded;

        public void ShowInterstitial()
        {
            if (!interstitialLoaded)
                return;
            interstitialLoaded = false;
            Console.WriteLine("[ads] interstitial showed");
        }
    }
}
