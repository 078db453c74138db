// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, pre-v5 rewarded video API): logs what it is asked;
// a load gives a blank ad (OnAdLoaded after LoadSeconds), and Show plays it and reports it watched (OnAdRewarded, then
// OnAdClosed, after ShowSeconds). The events come on the frame loop, as the plugin's come from the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardBasedVideoAd
    {
        // Seconds of unscaled time the blank ad takes to load and to play.
        const float LoadSeconds = 0.5f;
        const float ShowSeconds = 1f;

        static RewardBasedVideoAd instance;
        static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        static RewardBasedVideoAd()
        {
            Host.FrameUpdate += Tick;
            // A reset drops the ad object with the handlers of the destroyed game, and its pending events.
            Host.Resetting += () =>
            {
                instance = null;
                pending.Clear();
            };
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Debug.Log("[GoogleMobileAds] LoadAd " + adUnitId);
            After(LoadSeconds, () =>
            {
                loaded = true;
                Debug.Log("[GoogleMobileAds] ad loaded (blank)");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Debug.Log("[GoogleMobileAds] Show");
            loaded = false;
            After(ShowSeconds, () =>
            {
                Debug.Log("[GoogleMobileAds] ad watched");
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        static void After(float seconds, Action action)
        {
            pending.Add(new KeyValuePair<float, Action>(Time.unscaledTime + seconds, action));
        }

        static void Tick()
        {
            List<KeyValuePair<float, Action>> due = pending.FindAll(p => p.Key <= Time.unscaledTime);
            pending.RemoveAll(p => p.Key <= Time.unscaledTime);
            foreach (KeyValuePair<float, Action> p in due)
            {
                p.Value();
            }
        }
    }
}
