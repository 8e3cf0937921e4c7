// Stands in for the Google Mobile Ads SDK (GoogleMobileAds.Api and its Vungle mediation extras):
// only what the game calls. An interstitial loads at once unless a test has put its unit id in
// AdsStandIn.FailingUnits; Show opens and closes it at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The test side of the ads stand-in. Cleared between tests.
    /// </summary>
    public static class AdsStandIn
    {
        private static readonly object sync = new object();
        private static readonly List<string> loaded = new List<string>();
        private static readonly List<string> shown = new List<string>();

        /// <summary>Unit ids whose loads fail (OnAdFailedToLoad) instead of succeeding.</summary>
        public static readonly HashSet<string> FailingUnits = new HashSet<string>();

        static AdsStandIn()
        {
            UnityEngine.Host.OnReset += () =>
            {
                lock (sync)
                {
                    FailingUnits.Clear();
                    loaded.Clear();
                    shown.Clear();
                }
            };
        }

        /// <summary>Unit ids of the ads that loaded, in order (a copy).</summary>
        public static IReadOnlyList<string> LoadedUnits
        {
            get { lock (sync) { return loaded.ToArray(); } }
        }

        /// <summary>Unit ids of the ads that were shown, in order (a copy).</summary>
        public static IReadOnlyList<string> ShownUnits
        {
            get { lock (sync) { return shown.ToArray(); } }
        }

        internal static bool TryLoad(string unitId)
        {
            lock (sync)
            {
                if (FailingUnits.Contains(unitId))
                {
                    return false;
                }
                loaded.Add(unitId);
                return true;
            }
        }

        internal static void NoteShown(string unitId)
        {
            lock (sync) { shown.Add(unitId); }
        }
    }

    public static class MobileAds
    {
        /// <summary>
        /// Here this does nothing. The real SDK starts the Mobile Ads SDK with this call, but in
        /// this stub ads load whether or not it ran.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        private readonly string unitId;
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                return;
            }
            // The request is ignored and AdsStandIn decides the outcome at once. So OnAdLoaded, or
            // OnAdFailedToLoad with a fixed "No fill" message, fires synchronously inside LoadAd.
            // The real SDK loads over the network and raises these events later.
            if (AdsStandIn.TryLoad(unitId))
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            }
            else
            {
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        public void Show()
        {
            if (destroyed || !loaded)
            {
                return;
            }
            loaded = false;
            AdsStandIn.NoteShown(unitId);
            // Opening and closing fire back to back inside Show, and OnAdLeavingApplication is
            // never raised. A real interstitial stays on screen until the user closes it.
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class AdRequest
    {
        public List<string> TestDevices { get; private set; }
        public List<string> Keywords { get; private set; }
        public List<object> MediationExtras { get; private set; }

        private AdRequest(Builder builder)
        {
            TestDevices = new List<string>(builder.TestDevices);
            Keywords = new List<string>(builder.Keywords);
            MediationExtras = new List<object>(builder.MediationExtras);
        }

        public class Builder
        {
            public List<string> TestDevices { get; private set; }
            public List<string> Keywords { get; private set; }
            public List<object> MediationExtras { get; private set; }

            public Builder()
            {
                TestDevices = new List<string>();
                Keywords = new List<string>();
                MediationExtras = new List<object>();
            }

            public Builder AddTestDevice(string deviceId)
            {
                TestDevices.Add(deviceId);
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                Keywords.Add(keyword);
                return this;
            }

            public Builder AddMediationExtras(object extras)
            {
                MediationExtras.Add(extras);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras
    {
        public string[] Placements { get; private set; }

        public void SetAllPlacements(string[] placements)
        {
            Placements = placements;
        }
    }
}
