// Stand-in for Google Play ads (Android.Gms.Ads, its Interstitial and Hack parts,
// Google.Ads.Mediation.Admob) and Firebase (analytics, crash reports). Not rebuilt: adverts never
// fill, each load ends in OnAdFailedToLoad; analytics and crash reports are written to standard
// output like a log.
using System;
using Android.Content;
using Android.OS;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context)
        {
        }

        public static void SetAppMuted(bool muted)
        {
        }
    }

    public class AdRequest
    {
        public Bundle Extras { get; private set; }

        public class Builder
        {
            private readonly AdRequest _request = new AdRequest();

            public Builder AddNetworkExtrasBundle(Java.Lang.Class adapter, Bundle extras)
            {
                _request.Extras = extras;
                return this;
            }

            public AdRequest Build() => _request;
        }
    }

    public class AdSize
    {
        private AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public static AdSize Banner { get; } = new AdSize(320, 50);
        public static AdSize LargeBanner { get; } = new AdSize(320, 100);
        public static AdSize MediumRectangle { get; } = new AdSize(300, 250);
        public static AdSize FullBanner { get; } = new AdSize(468, 60);
        public static AdSize Leaderboard { get; } = new AdSize(728, 90);
        public static AdSize SmartBanner { get; } = new AdSize(-1, -2);
    }

    public class LoadAdError : Java.Lang.Object
    {
        public string Message => "No fill";
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdFailedToLoad(LoadAdError error) { }
    }

    public class AdView : Android.Views.View
    {
        public AdView(Context context) : base(context)
        {
        }

        public Java.Lang.Class Class => new Java.Lang.Class(GetType());
        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool Paused { get; private set; }

        /// <summary>
        /// Never sends a request: it reports failure at once, on the calling thread, with a fixed
        /// No fill error, where the real SDK loads asynchronously and calls OnAdLoaded when an
        /// advert fills.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine($"Ads: banner requested for {AdUnitId} ({request.Extras})");
            AdListener?.OnAdFailedToLoad(new LoadAdError());
        }

        public void Pause() => Paused = true;

        public void Destroy() => AdListener = null;
    }
}

namespace Android.Gms.Ads.Interstitial
{
    public class InterstitialAd : Java.Lang.Object
    {
        public void Show(Android.App.Activity activity) => Console.WriteLine("Ads: interstitial shown");
    }
}

namespace Android.Gms.Ads.Hack
{
    public class InterstitialAdLoadCallback : Java.Lang.Object
    {
        public virtual void OnInterstitialAdLoaded(Android.Gms.Ads.Interstitial.InterstitialAd interstitialAd) { }
        public virtual void OnAdFailedToLoad(LoadAdError error) { }
    }

    public static class InterstitialAd
    {
        /// <summary>
        /// Always fails synchronously, so OnInterstitialAdLoaded is never called from here.
        /// </summary>
        public static void Load(Context context, string adUnitId, AdRequest request, InterstitialAdLoadCallback callback)
        {
            Console.WriteLine($"Ads: interstitial requested for {adUnitId}");
            callback.OnAdFailedToLoad(new LoadAdError());
        }
    }
}

namespace Google.Ads.Mediation.Admob
{
    public class AdMobAdapter : Java.Lang.Object
    {
    }
}

namespace Firebase
{
    public static class FirebaseApp
    {
        public static void InitializeApp(Context context)
        {
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();

        public void SetCurrentScreen(Android.App.Activity activity, string screenName, string screenClassOverride) =>
            Console.WriteLine("Analytics: screen " + screenName);

        /// <summary>
        /// The parameters are ignored and nothing is sent; only the event name is printed.
        /// </summary>
        public void LogEvent(string name, Bundle parameters) => Console.WriteLine("Analytics: event " + name);
    }
}

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics
    {
        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();

        public void SendUnsentReports()
        {
        }

        public void RecordException(Java.Lang.Throwable throwable) => Console.WriteLine("Crashlytics: " + throwable.InnerException);
    }
}
