// Stand-in for Android starting the app: creates MainActivity and runs OnCreate, OnStart and
// OnResume on the main looper, keeps the looper running until standard input ends or Ctrl+C,
// then runs OnPause, OnStop and OnDestroy.
using System;
using System.Threading;
using Android.OS;
using VoiceTools.Droid;

var looper = Looper.MainLooper;
looper.StartThread();
var activity = new MainActivity();
looper.Send(() => activity.PerformCreate(null));
looper.Send(activity.PerformStart);
looper.Send(activity.PerformResume);

var end = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    end.Set();
};
new Thread(() =>
{
    while (Console.In.ReadLine() != null)
    {
    }
    end.Set();
}) { IsBackground = true }.Start();
end.Wait();

looper.Send(activity.PerformPause);
looper.Send(activity.PerformStop);
looper.Send(activity.PerformDestroy);
looper.Quit();
