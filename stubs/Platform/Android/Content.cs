// Stand-in for Android's application framework (Android.App, Android.Content, Android.Content.PM,
// Android.OS, Android.Provider, Android.Runtime): the device's context, package manager, build and
// settings, as plain values.
using System;
using System.Collections.Generic;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public Android.Media.Stream VolumeControlStream { get; set; }
    }

    public static class Application
    {
        public static Android.Content.Context Context { get; } = new Android.Content.Context();
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string AudioService = "audio";

        private static readonly Dictionary<string, object> _services = new Dictionary<string, object>
        {
            [AudioService] = new Android.Media.AudioManager(),
        };

        public string PackageName => "com.voicetools.droid";

        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// An unknown service name throws KeyNotFoundException here, while Android returns null.
        /// </summary>
        public object GetSystemService(string name) => _services[name];
    }

    public class ContentResolver
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        /// <summary>Null: the app was not installed from a store.</summary>
        public string GetInstallerPackageName(string packageName) => null;

        /// <summary>
        /// Any package name gives version 1.0, while Android throws NameNotFoundException for a
        /// package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = "1.0" };
    }
}

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public void PutString(string key, string value) => _values[key] = value;

        public override string ToString() => string.Join(",", _values);
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This is fixed at API 28, whatever the host runs.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
        }

        public static string Model => "Stand-in";
        public static string Manufacturer => "Stand-in";
        public static string Hardware => "x86";
        public static string Device => "generic";
        public static string CpuAbi => "x86_64";
    }

    public enum ThreadPriority
    {
        UrgentAudio = -19
    }

    public static class Process
    {
        /// <summary>
        /// This does nothing, while Android changes the calling thread's priority.
        /// </summary>
        public static void SetThreadPriority(ThreadPriority priority)
        {
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class System
        {
            /// <summary>No system setting is set on this device.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) => null;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
