// Stand-in for Xamarin.Essentials' Android platform part (Platform.Init, CurrentActivity,
// AppContext, OnRequestPermissionsResult), FileSystem, AppInfo and DeviceInfo.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static string _defaultDataDirectory;

        public static Activity CurrentActivity { get; private set; }

        public static Context AppContext => Android.App.Application.Context;

        /// <summary>The app's private folder: ANDROID_DATA_DIR, or a temp folder when unset.</summary>
        internal static string DataDirectory
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("ANDROID_DATA_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = _defaultDataDirectory ?? (_defaultDataDirectory = Path.Combine(Path.GetTempPath(), "voicetools-" + Guid.NewGuid().ToString("N")));
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// This only stores the activity, and the bundle is ignored. Essentials also tracks
        /// lifecycle callbacks so that CurrentActivity follows the resumed activity.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// This is empty, whereas Essentials uses this call to complete pending permission
        /// requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Platform.DataDirectory, "cache")).FullName;
    }

    public static class AppInfo
    {
        public static string VersionString => Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
    }

    public static class DeviceInfo
    {
        public static string Platform => "Android";

        public static string VersionString => Build.VERSION.Release;

        public static string Model => Build.Model;
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
