/*
 * Renders the shared AdView element on Android as either an AdMob banner or a white text advert
 * that starts a purchase flow when tapped. CreateControl picks between the two. It runs when the
 * element is attached, when its Active property changes, and every ten seconds from a timer that
 * stops once the renderer is disposed. Opening an AdMob ad stores a static click time through
 * CustomAdListener, and for thirty minutes after that the text advert is shown instead. A static
 * stopwatch map, shared by every renderer instance, allows at most one AdMob request per ad unit
 * per minute, and native view swaps run on the main thread.
 */
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using VoiceTools.Core;
using VoiceTools.Core.Controls;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Droid.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AdView = VoiceTools.Core.Controls.AdView;

[assembly: ExportRenderer(typeof(AdView), typeof(VoiceTools.Droid.Controls.AdViewRenderer))]

namespace VoiceTools.Droid.Controls
{
    public class AdViewRenderer : Xamarin.Forms.Platform.Android.ViewRenderer
    {
        public AdViewRenderer(Android.Content.Context context) : base(context)
        {
            this._context = context;

            // The timer keeps calling CreateControl, so the renderer can switch between text and
            // AdMob adverts as the thirty-minute click window opens or closes without any element
            // change.
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                this.CreateControl();
                // Returning false ends the timer, so the first tick after Dispose is the last one.
                return !this._disposed;
            });
        }

        private bool _disposed = false;
        /// <summary>
        /// Static, so the one-minute limit is shared by every renderer that uses the same ad unit
        /// id, not tracked per view.
        /// </summary>
        private static Dictionary<string, Stopwatch> _lastRequest = new Dictionary<string, Stopwatch>();
        private Android.Content.Context _context;
        /// <summary>
        /// Null means not yet checked; IsGoogleTestLab fills it on first use so the system setting
        /// is read once per renderer.
        /// </summary>
        private bool? _isGoogleTestLab;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The flag is only read by the constructor's timer callback, which stops on its next
            // tick.
            _disposed = true;
        }

        private Random _random = new Random();

        private bool IsEUCountry()
        {
            // https://countrycode.org/#EU
            var EUCountryCodes = new string[] { "AL", "AD", "AM", "AT", "BY", "BE", "BA", "BG", "CH", "CY", "CZ", "DE", "DK", "EE", "ES", "FO", "FI", "FR", "GB", "GE", "GI", "GR", "HU", "HR", "IE", "IS", "IT", "LT", "LU", "LV", "MC", "MK", "MT", "NO", "NL", "PL", "PT", "RO", "RU", "SE", "SI", "SK", "SM", "TR", "UA", "VA" };
            // Uses the device's current region setting, not its location, so changing the region
            // changes the result; a code missing from the fixed list gives false.
            return EUCountryCodes.Contains(RegionInfo.CurrentRegion.TwoLetterISORegionName);
        }

        private bool IsOfficialInstallation()
        {
            try
            {
                var packageManager = MainActivity.Context.PackageManager;
                var installerPackageName = packageManager.GetInstallerPackageName(MainActivity.Context.PackageName);
                // An empty or null installer package name counts as not official, and any
                // exception from the package manager also gives false.
                return !string.IsNullOrEmpty(installerPackageName);
            }
            catch { }

            return false;
        }

        private bool IsGoogleTestLab()
        {
            if (_isGoogleTestLab != null)
            {
                return (bool)_isGoogleTestLab;
            }

            try
            {
                // The result is true only when the system setting reads exactly "true"; a missing
                // setting or any exception caches false.
                _isGoogleTestLab = Android.Provider.Settings.System.GetString(MainActivity.Context.ContentResolver, "firebase.test.lab") == "true";
            }
            catch
            {
                _isGoogleTestLab = false;
            }

            return (bool)_isGoogleTestLab;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only the Active property rebuilds the control; other property changes are left to
            // the base renderer.
            if (e.PropertyName == AdView.ActiveProperty.PropertyName)
            {
                this.CreateControl();
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            this.CreateControl();
        }

        private int GetSmartBannerDpHeight()
        {
            // Converts pixels to dp, e.g. 1920 px at density 3 gives 640 dp, which falls in the
            // middle band and yields 50.
            float screenHeightDp = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            // A screen of exactly 400 dp takes this first band and gets 32.
            if (screenHeightDp <= 400)
            {
                return 32; // height for screen < 400dp
            }
            else if (screenHeightDp > 400 && screenHeightDp <= 720)
            {
                return 50; // height for screen between 400dp and 720dp
            }
            else
            {
                return 90; // height for screen > 720dp
            }
        }

        private void CreateControl()
        {
            if (Element == null)
            {
                return;
            }

            try
            {
                // LastClick starts at DateTime.MinValue, so until an ad is opened the difference
                // is huge and the AdMob path is taken.
                static bool IsUseInHouse() => DateTime.UtcNow.Subtract(LastClick).TotalMinutes < 30;

                var advertActions = new List<Tuple<string, EventHandler>>();

                // With one candidate the random pick below always gets this entry, but the list
                // lets further text adverts share the slot.
                if (IsUseInHouse())
                {
                    advertActions.Add(new Tuple<string, EventHandler>(VoiceTools.Core.Properties.Resources.Advert_Purchase1, InHouseAdvert_ClickPurchase));
                }

                if (advertActions.Any())
                {
                    var ad = advertActions[_random.Next(0, advertActions.Count)];
                    CreateInHouseAdvert(ad.Item1, ad.Item2);
                }
                else
                {
                    CreateAdMobAdvert();
                }
            }
            catch (Exception ex)
            {
                // Failures while choosing or building an advert are reported and swallowed, so a
                // timer tick never throws out of the renderer.
                AnalyticsService.TrackErrorInternal(ex);
            }
        }

        private async void InHouseAdvert_ClickPurchase(object sender, EventArgs e)
        {
            var purchaseService = Ioc.Resolve<VoiceTools.Core.Services.Interfaces.IPurchaseService>();

            // The purchase that removes adverts is used only when the region is in the list and
            // the personalised-ads preference is true; every other case gets the general purchase
            // prompt.
            if (IsEUCountry() && Preferences.Get("ADMob_Personalised", false))
            {
                // Remove advert
                await purchaseService.RemoveAdverts_PurchaseAsync();
            }
            else
            {
                await purchaseService.PromptForPurchaseAsync();
            }
        }

        private void InHouseAdvert_ClickReview(object sender, EventArgs e)
        {
            var reviewService = Ioc.Resolve<VoiceTools.Core.Services.Interfaces.IReviewService>();
            reviewService.OpenReviewPage();
        }

        private void InHouseAdvert_ClickRateMyVoice(object sender, EventArgs e)
        {
            // The store page is chosen by runtime platform, so on Android only the second branch
            // is reached.
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing("1445541861");
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    Plugin.StoreReview.CrossStoreReview.Current.OpenStoreListing("com.TelsaRen.RateMyVoice");
                }
            });
        }

        /// <summary>
        /// Written by CustomAdListener when an ad opens and read by CreateControl; static, so one
        /// click switches every renderer to the text advert.
        /// </summary>
        private static DateTime LastClick = DateTime.MinValue;

        private void CreateInHouseAdvert(string text, EventHandler action)
        {
            // If a text view is already showing, only its gravity is reset; its text and click
            // handler stay as first set.
            if (Control is Android.Widget.TextView)
            {
                (Control as Android.Widget.TextView).Gravity = Android.Views.GravityFlags.Center;
                return;
            }

            var myAd = Element as AdView;
            if (myAd == null)
            {
                return;
            }

            // Hiding the element also means a later Active change or timer tick still finds ShowAd
            // false and keeps it hidden.
            if (!myAd.ShowAd) // To save processing, obey the ShowAd element and don't create the control
            {
                myAd.IsVisible = false;
                return;
            }

            MainThread.InvokeOnMainThreadAsync(() =>
            {
                // Pauses and destroys the AdMob view before it is replaced.
                if (Control is Android.Gms.Ads.AdView)
                {
                    (Control as Android.Gms.Ads.AdView).Pause();
                    (Control as Android.Gms.Ads.AdView).Destroy();
                }

                var textView = new Android.Widget.TextView(MainActivity.Context);
                textView.Text = text;
                textView.SetTextColor(Xamarin.Forms.Color.White.ToAndroid());
                textView.Gravity = Android.Views.GravityFlags.Center;
                textView.TextAlignment = Android.Views.TextAlignment.Center;
                textView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
                textView.TextSize = 16;
                // The handler is attached once when the view is built; there is no matching
                // removal.
                textView.Click += action;

                try
                {
                    SetNativeControl(null);
                }
                catch { } // Don't care. Seems to be a bug in this library as it tries to remove items from the underlying container without checking they are present first

                SetNativeControl(textView);
            });
        }

        private void CreateAdMobAdvert()
        {
            // Once an AdMob view is the native control, this method makes no new request and
            // leaves that view in place.
            if (Control is Android.Gms.Ads.AdView)
            {
                return;
            }

            var myAd = Element as AdView;
            if (myAd == null)
            {
                return;
            }

            if (!myAd.ShowAd) // To save processing, obey the ShowAd element and don't create the control
            {
                myAd.IsVisible = false;
                return;
            }

            MainThread.InvokeOnMainThreadAsync(() =>
            {
                // Smart banner height is corrected even when the advert is inactive, so the
                // reserved space follows the screen size.
                if (myAd.AdSize == AdView.AdSizeEnum.SmartBannerPortrait)
                {
                    if (myAd.HeightRequest != GetSmartBannerDpHeight())
                    {
                        myAd.HeightRequest = GetSmartBannerDpHeight();
                    }
                }

                // An inactive advert makes no request and does not start or restart the one-minute
                // stopwatch.
                if (!myAd.Active)
                {
                    return;
                }

                // Keyed by the element's ad unit id. E.g. a request at 0 s, a retry at 30 s
                // returns here, and a call at 70 s restarts the stopwatch and loads again.
                if (_lastRequest.ContainsKey(myAd.AdUnitID_Android))
                {
                    if (_lastRequest[myAd.AdUnitID_Android].ElapsedMilliseconds < 60_000)
                    {
                        return; // Don't reload the advert until 60 seconds
                    }
                    else
                    {
                        _lastRequest[myAd.AdUnitID_Android].Restart();
                    }
                }
                else
                {
                    _lastRequest.Add(myAd.AdUnitID_Android, Stopwatch.StartNew());
                }

                var adView = new Android.Gms.Ads.AdView(Context);

                // Each fixed size sets HeightRequest from the SDK size's height so the layout
                // reserves the banner's space; smart banners use the dp band instead.
                switch (myAd.AdSize)
                {
                    case AdView.AdSizeEnum.Standardbanner:
                        adView.AdSize = Android.Gms.Ads.AdSize.Banner;
                        myAd.HeightRequest = adView.AdSize.Height;
                        break;
                    case AdView.AdSizeEnum.LargeBanner:
                        adView.AdSize = Android.Gms.Ads.AdSize.LargeBanner;
                        myAd.HeightRequest = adView.AdSize.Height;
                        break;
                    case AdView.AdSizeEnum.MediumRectangle:
                        adView.AdSize = Android.Gms.Ads.AdSize.MediumRectangle;
                        myAd.HeightRequest = adView.AdSize.Height;
                        break;
                    case AdView.AdSizeEnum.FullBanner:
                        adView.AdSize = Android.Gms.Ads.AdSize.FullBanner;
                        myAd.HeightRequest = adView.AdSize.Height;
                        break;
                    case AdView.AdSizeEnum.Leaderboard:
                        adView.AdSize = Android.Gms.Ads.AdSize.Leaderboard;
                        myAd.HeightRequest = adView.AdSize.Height;
                        break;
                    case AdView.AdSizeEnum.SmartBannerPortrait:
                        adView.AdSize = Android.Gms.Ads.AdSize.SmartBanner;
                        myAd.HeightRequest = GetSmartBannerDpHeight();
                        break;

                    // Any unlisted size falls back to a standard banner.
                    default:
                        adView.AdSize = Android.Gms.Ads.AdSize.Banner;
                        myAd.HeightRequest = adView.AdSize.Height;
                        break;
                }

                // Overwrites the element's own ad unit id, so later calls, including the
                // one-minute limit lookup, use the test id.
                if (IsGoogleTestLab())
                {
                    myAd.AdUnitID_Android = "ca-app-pub-3940256099942544/2934735716"; // This is a public adunitid to conduct tests on Google Firebase Test Labs https://developers.google.com/admob/android/quick-start#import_the_mobile_ads_sdk
                }

                adView.AdUnitId = myAd.AdUnitID_Android;
                adView.AdListener = new CustomAdListener();
                adView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);

                var adRequestBuilder = new AdRequest.Builder();
                // Regions in the list get a non-personalised request unless the user has allowed
                // personalised ads.
                if (IsEUCountry() && !Preferences.Get("ADMob_Personalised", false))
                {
                    var extras = new Bundle();
                    // The npa extra with value 1 is the AdMob flag that asks for non-personalised
                    // ads for this request.
                    extras.PutString("npa", "1");
                    adRequestBuilder.AddNetworkExtrasBundle(adView.Class, extras);
                }

                adView.LoadAd(adRequestBuilder.Build());

                // The view is installed right after the load starts, so it shows once the ad
                // arrives, with no wait for the load.
                SetNativeControl(adView);
            });
        }

        internal class CustomAdListener : Android.Gms.Ads.AdListener
        {
            public override void OnAdLoaded()
            {
                base.OnAdLoaded();
            }

            public override void OnAdClosed()
            {
                base.OnAdClosed();
            }

            public override void OnAdOpened()
            {
                base.OnAdOpened();

                // Stored in UTC to match the UtcNow check in CreateControl, which then shows the
                // text advert for the next thirty minutes.
                LastClick = DateTime.UtcNow;
            }
        }
    }
}
