/*
 * Hosts the Xamarin.Forms app as an Android activity, setting up a native library, ads, analytics
 * and the Forms runtime before loading App. It stores itself in a static property so other code
 * can reach the current activity. The screen is kept on while the activity is started or resumed,
 * and cleared on pause or stop. The audio manager resolved from Ioc is closed on pause, stop and
 * destroy.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Firebase.Crashlytics;
using VoiceTools.Core;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Droid.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace VoiceTools.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Reassigned in every OnCreate, so it points to the most recently created instance.
        /// </summary>
        public static MainActivity Context { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            Context = this;
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            // Loaded before the Forms app starts, so native calls made later can resolve.
            Java.Lang.JavaSystem.LoadLibrary("ooura");
            base.OnCreate(bundle);
            // Makes the hardware volume keys adjust the media stream.
            VolumeControlStream = Android.Media.Stream.Music;
            Xamarin.Essentials.Platform.Init(this, bundle);
            try
            {
                // Ad setup failures are swallowed so the app still starts.
                MobileAds.Initialize(this);
                MobileAds.SetAppMuted(true);
            }
            catch { }
            AnalyticsService.Init(this);
            Forms.Init(this, bundle);
            LoadApplication(new App());
            
            try
            {
                // Raises the priority of the calling thread; errors are ignored.
                Android.OS.Process.SetThreadPriority(ThreadPriority.UrgentAudio);
            }
            catch {}
            KeepScreenOn(true);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // Reads "primary_dark" from the resources of the App loaded above, so it must run
                // after LoadApplication; the cast throws if the key is missing.
                Window.SetStatusBarColor(((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["primary_dark"]).ToAndroid());
            }
        }

        /// <summary>
        /// Window may be null, and any exception is swallowed, so a failed call just leaves the
        /// flag as it was.
        /// </summary>
        void KeepScreenOn(bool active)
        {
			try
			{
	            if (active)
	            {
	                Window?.AddFlags(WindowManagerFlags.KeepScreenOn);
	            }
	            else
	            {
	                Window?.ClearFlags(WindowManagerFlags.KeepScreenOn);
	            }
			}
			catch{}
        }

        protected override void OnStart()
        {
            base.OnStart();
            KeepScreenOn(true);
        }

        protected override void OnResume()
        {
            base.OnResume();
            KeepScreenOn(true);
        }

        protected override void OnStop()
        {
            base.OnStop(); 
            KeepScreenOn(false);
            // Close also runs in OnPause and OnDestroy, so a normal shutdown calls it several
            // times.
            Ioc.Resolve<IAudioManager>().Close();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Ioc.Resolve<IAudioManager>().Close();
        }
        protected override void OnPause()
        {
            base.OnPause(); 
            KeepScreenOn(false);
            Ioc.Resolve<IAudioManager>().Close();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Passes the result to Xamarin.Essentials so its pending permission requests complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
