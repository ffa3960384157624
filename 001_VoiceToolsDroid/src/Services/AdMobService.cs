/*
 * Loads and shows interstitial ads by name, keeping them in a static dictionary that both the
 * service and its nested load callback update. LoadAdvertAsync reserves the name with a null entry
 * on the main thread and starts a load. The callback then stores the loaded ad in that entry, or
 * removes the entry if loading fails. ShowAdAsync shows a stored ad, disposes it and removes the
 * name, so each shown ad needs a fresh load. Requests ask for non-personalised ads when the device
 * region is in a fixed list and the personalisation preference is off.
 */
using System;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.OS;
using Firebase;
using Google.Ads.Mediation.Admob;
using VoiceTools.Core.Services.Interfaces;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Linq;
using Android.Provider;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(VoiceTools.Droid.Services.AdMobService))]

namespace VoiceTools.Droid.Services
{
    public class AdMobService : IAdMobService
    {
        string[] _EUCountryCodes = new string[] { "AL", "AD", "AM", "AT", "BY", "BE", "BA", "BG", "CH", "CY", "CZ", "DE", "DK", "EE", "ES", "FO", "FI", "FR", "GB", "GE", "GI", "GR", "HU", "HR", "IE", "IS", "IT", "LT", "LU", "LV", "MC", "MK", "MT", "NO", "NL", "PL", "PT", "RO", "RU", "SE", "SI", "SK", "SM", "TR", "UA", "VA" };

        /// <summary>
        /// Compares the current region's two-letter code against the list with exact string
        /// equality.
        /// </summary>
        private bool IsEUCountry() => _EUCountryCodes.Contains(System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName);
        
        /// <summary>
        /// Returns true only when an installer package name is reported; any exception yields
        /// false.
        /// </summary>
        private bool IsOfficialInstallation()
        {
            try
            {
                return !string.IsNullOrEmpty(MainActivity.Context.PackageManager.GetInstallerPackageName(MainActivity.Context.PackageName));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Null until the first check; after that, the cached answer is returned without reading
        /// the setting again.
        /// </summary>
        private bool? _isGoogleTestLab;
        private bool IsGoogleTestLab()
        {
            if (_isGoogleTestLab != null)
                return _isGoogleTestLab.Value;
            try
            {
                _isGoogleTestLab = Settings.System.GetString(MainActivity.Context.ContentResolver, "firebase.test.lab") == "true";
            }
            catch { _isGoogleTestLab = false; }
            return _isGoogleTestLab.Value;
        }

        public async Task LoadAdvertAsync(string name, string adUnitID_Android, string adUnitID_IOS)
        {
            // Under the test-lab setting, a fixed ad unit ID replaces the one passed in.
            if (IsGoogleTestLab())
                adUnitID_Android = "ca-app-pub-3940256099942544/1033173712";

            // Any existing entry, whether still loading (null) or loaded, means no new request is
            // made for this name.
            if (!_interstitialAds.ContainsKey(name))
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    AdRequest.Builder builder = new AdRequest.Builder();
                    // The preference defaults to false, so the "npa" extra is added unless
                    // personalisation was explicitly enabled.
                    if (IsEUCountry() && !Preferences.Get("ADMob_Personalised", false))
                    {
                        var extras = new Bundle();
                        extras.PutString("npa", "1");
                        builder.AddNetworkExtrasBundle(new AdMobAdapter().Class, extras);
                    }
                    var request = builder.Build();

                    // Checked again here, as another load for the same name may have got in first.
                    if (!_interstitialAds.TryAdd(name, null)) return;

                    Android.Gms.Ads.Hack.InterstitialAd.Load(Android.App.Application.Context, adUnitID_Android, request, new CustomInterstitialAdLoadCallback(name));
                });
            }
            return;
        }
        /// <summary>
        /// Carries the ad name so the asynchronous result can find its dictionary entry.
        /// </summary>
        public class CustomInterstitialAdLoadCallback : Android.Gms.Ads.Hack.InterstitialAdLoadCallback
        {
            string _name;
            public CustomInterstitialAdLoadCallback(string name)
            {
                _name = name;
            }
            public override void OnInterstitialAdLoaded(InterstitialAd interstitialAd)
            {
                base.OnInterstitialAdLoaded(interstitialAd);

                try
                {
                    // The entry can be gone if ShowAdAsync ran while it was still null; the late
                    // ad is then disposed instead of stored.
                    if (_interstitialAds.ContainsKey(_name))
                        _interstitialAds[_name] = interstitialAd;
                    else
                            interstitialAd.Dispose();
                }
                catch { }
            }

            public override void OnAdFailedToLoad(LoadAdError p0)
            {
                base.OnAdFailedToLoad(p0);

                // Removing the placeholder lets a later LoadAdvertAsync call retry this name.
                _interstitialAds.Remove(_name);
                p0.Dispose();
            }
        }
        public async Task ShowAdAsync(string name)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // A null entry (load still pending) is removed without showing anything, so the
                // pending result is later disposed.
                if (_interstitialAds.ContainsKey(name))
                {
                    var ad = _interstitialAds[name];
                    if (ad != null)
                    {
                        ad.Show(Xamarin.Essentials.Platform.CurrentActivity);
                        ad.Dispose();
                    }
                    _interstitialAds.Remove(name);
                }
            });
        }

        /// <summary>
        /// Static so the nested callback can reach it; a null value marks a request in flight.
        /// </summary>
        static Dictionary<string, InterstitialAd> _interstitialAds = new Dictionary<string, InterstitialAd>();

    }
}
