/*
 * Sends app events, screen names and exceptions to Firebase Analytics and Crashlytics through
 * static handles. Init stores the activity and both handles and must run before any other member,
 * because they all use the handles without null checks. It also sends pending crash reports and
 * logs a startup event tagged with the installer package name. Event and screen names have spaces
 * replaced with underscores. Error reporting can be limited to the first error of the process.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms.Platform.Android;
using Firebase;
using System;
using System.Collections.Generic;
using Firebase.Crashlytics;
using Firebase.Analytics;

[assembly: Xamarin.Forms.Dependency(typeof(VoiceTools.Droid.Services.AnalyticsService))]

namespace VoiceTools.Droid.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        static FormsAppCompatActivity _activity;
        static bool _once;
        static FirebaseAnalytics _firebaseAnalytics;
        static FirebaseCrashlytics _firebaseCrashlytics;

        /// <summary>
        /// The Analytics and Crashlytics instances are fetched before InitializeApp is called, and
        /// pending crash reports are sent afterwards.
        /// </summary>
        public static void Init(FormsAppCompatActivity context)
        {
            _activity = context;

            _firebaseAnalytics = FirebaseAnalytics.GetInstance(context);
            _firebaseCrashlytics = FirebaseCrashlytics.Instance;

            FirebaseApp.InitializeApp(context);

            _firebaseCrashlytics.SendUnsentReports();

            try
            {
                // A null installer name concatenates as empty, giving the event "STARTUP_"; any
                // failure is ignored.
                TrackEventInternal("STARTUP_" + MainActivity.Context.PackageManager.GetInstallerPackageName(MainActivity.Context.PackageName));
            } catch { }
        }

        private bool IsOfficialInstallation()
        {
            try
            {
                return !string.IsNullOrEmpty(MainActivity.Context.PackageManager.GetInstallerPackageName(MainActivity.Context.PackageName));
            }
            catch { }
            return false;
        }

        public void SetScreen(string screenName)
        {
            // For example, "Main Page" is logged as "Main_Page"; a null name throws.
            _firebaseAnalytics.SetCurrentScreen(_activity, screenName.Replace(" ", "_"), null);
        }

        private static Dictionary<string, string> GetSystemProperties()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Model", Build.Model);
            d.Add("Manufacturer", Build.Manufacturer);
            d.Add("Hardware", Build.Hardware);
            d.Add("Device", Build.Device);
            d.Add("CpuAbi", Build.CpuAbi);
            d.Add("OS", "Android " + Build.VERSION.Release);
            // The installer value may be null, since nothing checks it.
            d.Add("Installer", MainActivity.Context.PackageManager.GetInstallerPackageName(MainActivity.Context.PackageName));
            return d;
        }

        public void TrackEvent(string eventName)
        {
            _firebaseAnalytics.LogEvent(eventName.Replace(" ", "_"), null);
        }

        internal static void TrackEventInternal(string eventName)
        {
            _firebaseAnalytics.LogEvent(eventName.Replace(" ", "_"), null);
        }

        internal static void TrackErrorInternal(Exception exception)
        {
            // Crashlytics records Java throwables, so the .NET exception is wrapped first.
            _firebaseCrashlytics.RecordException(Java.Lang.Throwable.FromException(exception));
        }

        public void TrackError(Exception exception)
        {
            _firebaseCrashlytics.RecordException(Java.Lang.Throwable.FromException(exception));
        }

        /// <summary>
        /// Because _once is static, only the first call from any instance records anything for the
        /// life of the process.
        /// </summary>
        public void TrackErrorOnce(Exception exception)
        {
            if (_once)
                return;
            _once = true;
            TrackError(exception);
        }

        /// <summary>
        /// Returns the package's VersionName, or "Unknown" if the lookup throws.
        /// </summary>
        public string GetAppVersion()
        {
            try
            {
                Context context = Android.App.Application.Context;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            }
            catch { }
            return "Unknown";
        }
    }
}
