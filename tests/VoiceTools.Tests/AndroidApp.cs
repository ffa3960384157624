using System;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android.OS;
using VoiceTools.Core;
using VoiceTools.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VoiceTools.Tests
{
    /// <summary>
    /// Starts the app the way Android does, through MainActivity on the main looper, with a WAV
    /// file as the microphone and a data folder of its own.
    /// </summary>
    public sealed class AndroidApp : IDisposable
    {
        public MainActivity Activity { get; private set; }
        public string DataDir { get; }
        public string SpeakerWav { get; }

        private AndroidApp(string dataDir)
        {
            DataDir = dataDir;
            SpeakerWav = Path.Combine(dataDir, "speaker.wav");
        }

        /// <summary>A new process: fresh services. With dataDir, the data of an earlier run is kept.</summary>
        public static AndroidApp Start(string micWav = null, string dataDir = null, bool waitForTabs = true)
        {
            var app = new AndroidApp(dataDir ?? Directory.CreateTempSubdirectory("voicetools").FullName);
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", app.DataDir);
            Environment.SetEnvironmentVariable("ANDROID_MIC_WAV", micWav);
            Environment.SetEnvironmentVariable("ANDROID_SPEAKER_WAV", app.SpeakerWav);
            Looper.MainLooper.StartThread();
            // A new process: no services or dependencies yet, no alerts shown, and the Droid classes'
            // static state as first loaded.
            Ioc.Container = null;
            var dependencies = (IDictionary)typeof(DependencyService).GetField("DependencyImplementations", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (var dependency in dependencies.Values)
            {
                dependency?.GetType().GetProperty("GlobalInstance").SetValue(dependency, null);
            }
            Screen.Alerts.Clear();
            var statics = typeof(MainActivity).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
            foreach (var field in statics.Where(f => !f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsValueType || typeof(IDictionary).IsAssignableFrom(f.FieldType))))
            {
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
            }
            app.Activity = new MainActivity();
            OnMain(() => app.Activity.PerformCreate(null));
            OnMain(app.Activity.PerformStart);
            OnMain(app.Activity.PerformResume);
            if (waitForTabs)
            {
                WaitFor(() => Screen.CurrentPage?.Parent is ShellContent);
            }
            return app;
        }

        public static void OnMain(Action action) => Looper.MainLooper.Send(action);

        public static T OnMain<T>(Func<T> function)
        {
            T result = default;
            Looper.MainLooper.Send(() => result = function());
            return result;
        }

        public static void WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (!OnMain(condition))
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException($"The app did not get there in time: {Screen.CurrentPage} on screen, alerts [{string.Join(", ", Screen.Alerts)}]");
                }
                Thread.Sleep(50);
            }
        }

        public static Shell Shell => (Shell)Application.Current.MainPage;

        /// <summary>Taps the tab whose page is of type T and waits until it is on screen.</summary>
        public static T SelectTab<T>() where T : Page
        {
            OnMain(() =>
            {
                var section = Shell.CurrentItem.Items.First(s => s.CurrentItem is IShellContentController c && c.GetOrCreateContent() is T);
                Shell.CurrentItem.CurrentItem = section;
            });
            WaitFor(() => Screen.CurrentPage is T);
            return (T)OnMain(() => Screen.CurrentPage);
        }

        /// <summary>The first element of type T below root, in tree order, that matches.</summary>
        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            var children = root is TableView table ? table.Root.SelectMany(section => section).Cast<Element>() : ((IElementController)root).LogicalChildren;
            foreach (var child in children)
            {
                if (child is T found && (match == null || match(found)))
                {
                    return found;
                }
                var inner = Find(child, match);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        /// <summary>What a touch on the view does: its first tap gesture.</summary>
        public static void Tap(View view) => OnMain(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view));

        public static void Click(Button button) => OnMain(() => ((IButtonController)button).SendClicked());

        /// <summary>What the app writes to standard output (its log) while the action runs, until it says what is awaited.</summary>
        public static string Log(Action action, Func<string, bool> until = null)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                action();
                if (until != null)
                {
                    WaitFor(() => until(log.ToString()));
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }

        public void Dispose()
        {
            OnMain(Activity.PerformPause);
            OnMain(Activity.PerformStop);
            OnMain(Activity.PerformDestroy);
            Screen.AnswerAlert = a => false;
        }
    }
}
