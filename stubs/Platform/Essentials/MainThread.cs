// Stand-in for Xamarin.Essentials.MainThread and Permissions: the main thread is the Android
// stand-in's main looper; the microphone is granted unless ANDROID_MIC_PERMISSION=denied.
using System;
using System.Threading.Tasks;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => Looper.MainLooper.IsCurrentThread;

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            });
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> function)
        {
            if (IsMainThread)
            {
                return function();
            }
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Looper.MainLooper.Post(async () =>
            {
                try
                {
                    await function();
                    completion.SetResult(true);
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            });
            return completion.Task;
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            internal abstract PermissionStatus Status { get; }
        }

        public class Microphone : BasePermission
        {
            internal override PermissionStatus Status =>
                Environment.GetEnvironmentVariable("ANDROID_MIC_PERMISSION") == "denied" ? PermissionStatus.Denied : PermissionStatus.Granted;
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(new TPermission().Status);

        /// <summary>
        /// No prompt is shown, and the result is the same status CheckStatusAsync gives, whereas
        /// Essentials asks the user when permission is not yet granted.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(new TPermission().Status);
    }
}
