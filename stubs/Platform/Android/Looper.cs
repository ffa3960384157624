// Stand-in for Android's main looper (android.os.Looper): the app's UI thread. Work posted here
// runs in order on one thread, with a SynchronizationContext so awaits resume on it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private Thread _thread;

        public static Looper MainLooper { get; } = new Looper();

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        /// <summary>Runs the loop on the calling thread until Quit.</summary>
        public void Loop()
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Main looper: unhandled exception: " + ex);
                }
            }
        }

        /// <summary>Starts the loop on a thread of its own, once.</summary>
        public void StartThread()
        {
            lock (_queue)
            {
                if (_thread != null)
                {
                    return;
                }
                var started = new ManualResetEventSlim();
                var thread = new Thread(() => { _thread = Thread.CurrentThread; started.Set(); Loop(); }) { IsBackground = true, Name = "main" };
                thread.Start();
                started.Wait();
            }
        }

        public void Quit() => _queue.CompleteAdding();

        public void Post(Action action)
        {
            if (!_queue.IsAddingCompleted)
            {
                _queue.Add(action);
            }
        }

        /// <summary>Runs the action on the looper and waits for it; inline when already there.</summary>
        public void Send(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new AggregateException(error);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Send(() => d(state));

        public override SynchronizationContext CreateCopy() => this;
    }
}
