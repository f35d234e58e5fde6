// Stands in for the phone's main thread (Android's main looper): one thread that runs posted work and
// timers in turn, with a SynchronizationContext so that awaits in UI code come back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PhoneHost
{
    public sealed class UiThread : IDisposable
    {
        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<Timer> timers = new List<Timer>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Thread thread;
        private bool running;
        private long executed;
        private bool stopped;

        /// <summary>
        /// Receives what a posted action or timer throws; on a phone the app would stop there.
        /// </summary>
        public event Action<Exception> Crashed;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "phone main thread" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// How many posted actions and timer calls have run so far.
        /// </summary>
        public long Executed => Interlocked.Read(ref executed);

        public void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new Timer { Due = clock.Elapsed + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs func on this thread and waits for its result; inline when called from this thread.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>
        /// True while work is queued or running, or a timer falls due within the next window.
        /// </summary>
        public bool HasWork(TimeSpan window)
        {
            lock (gate)
            {
                if (queue.Count > 0 || running)
                    return true;
                var horizon = clock.Elapsed + window;
                foreach (var timer in timers)
                    if (timer.Due <= horizon)
                        return true;
                return false;
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    while (next == null)
                    {
                        if (stopped)
                            return;
                        // Queued actions always run before a due timer, so a queue that keeps
                        // being refilled holds timers back; Android's looper orders posted work
                        // and timers together by due time.
                        if (queue.Count > 0)
                        {
                            next = queue.Dequeue();
                            break;
                        }
                        Timer dueTimer = null;
                        foreach (var timer in timers)
                            if (dueTimer == null || timer.Due < dueTimer.Due)
                                dueTimer = timer;
                        var now = clock.Elapsed;
                        if (dueTimer != null && dueTimer.Due <= now)
                        {
                            timers.Remove(dueTimer);
                            next = () =>
                            {
                                if (dueTimer.Callback())
                                    lock (gate)
                                    {
                                        dueTimer.Due = clock.Elapsed + dueTimer.Interval;
                                        timers.Add(dueTimer);
                                    }
                            };
                            break;
                        }
                        if (dueTimer != null)
                            Monitor.Wait(gate, dueTimer.Due - now);
                        else
                            Monitor.Wait(gate);
                    }
                    running = true;
                    Interlocked.Increment(ref executed);
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // With nothing subscribed, the exception is dropped and the loop goes on to
                    // the next item, where the phone's main thread would end the app.
                    Crashed?.Invoke(e);
                }
                finally
                {
                    lock (gate)
                        running = false;
                }
            }
        }

        /// <summary>
        /// Ends the loop at its next check, dropping queued work and pending timers unrun;
        /// Android's main looper refuses to quit at all.
        /// </summary>
        public void Dispose()
        {
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
        }

        private sealed class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            private readonly UiThread ui;

            public UiSynchronizationContext(UiThread ui) => this.ui = ui;

            public override void Post(SendOrPostCallback d, object state) => ui.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => ui.Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
