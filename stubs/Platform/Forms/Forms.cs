// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Forms.Init and
// Xamarin.Forms.Platform.Android): the platform services on the main looper, and the registration
// of what the app's assemblies declare ([assembly: Dependency], ExportRenderer, ExportEffect).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            if (IsInitialized)
            {
                return;
            }
            Looper.MainLooper.StartThread();
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            // The idiom is always phone here, whereas Xamarin.Forms sets it from the device's
            // configuration, for example tablet on a wide screen.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Screen.Width, Screen.Height);

        public override Size ScaledScreenSize => new Size(Screen.Width, Screen.Height);

        /// <summary>
        /// The scaling factor is fixed at 1 here, so pixel and scaled sizes are the same 360x640;
        /// on a device Xamarin.Forms takes it from the display density.
        /// </summary>
        public override double ScalingFactor => 1;
    }

    internal class LooperTicker : Ticker
    {
        private bool _enabled;

        protected override void EnableTimer()
        {
            _enabled = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (_enabled)
                {
                    SendSignals();
                }
                return _enabled;
            });
        }

        protected override void DisableTimer() => _enabled = false;
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always light here, whereas Xamarin.Forms reads the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return string.Concat(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// This throws here, whereas Xamarin.Forms downloads the stream over HTTP.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("No network on this device");

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// This only writes a line here, whereas Xamarin.Forms starts an activity that opens the
        /// link.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("Browser: open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Looper.MainLooper.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
                else
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
        }

        /// <summary>A phone's natural sizes: text by its length at the font size, other views a touch target.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Editor)?.Text;
            double fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? 14;
            if (text == null)
            {
                return new SizeRequest(new Size(Math.Min(48, widthConstraint), Math.Min(48, heightConstraint)));
            }
            var charWidth = fontSize * 0.55;
            var width = Math.Max(1, text.Length * charWidth);
            var lines = 1 + text.Count(c => c == '\n');
            if (!double.IsInfinity(widthConstraint) && width > widthConstraint)
            {
                lines += (int)(width / Math.Max(1, widthConstraint));
                width = widthConstraint;
            }
            return new SizeRequest(new Size(width + (view is Button ? 32 : 0), lines * fontSize * 1.4 + (view is Button ? 24 : 0)));
        }
    }
}
