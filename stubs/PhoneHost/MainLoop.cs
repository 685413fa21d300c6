// Part of the phone-platform stand-in (see Host.cs): the main thread with its queue and its timers.
// The timers run on a clock that is real time plus the time that `wait` skipped.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PhoneHost
{
    internal sealed class MainLoop : SynchronizationContext
    {
        private sealed class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<Timer> timers = new List<Timer>();
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private readonly Action afterEach;
        private TimeSpan skipped;
        private bool running;

        public MainLoop(Action afterEach)
        {
            this.afterEach = afterEach;
            Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public Thread Thread { get; }

        /// <summary>
        /// Timers run on this clock rather than on real time, so Skip can make them fall due at
        /// once.
        /// </summary>
        public TimeSpan Now => watch.Elapsed + skipped;

        /// <summary>
        /// True while work is queued or running.
        /// </summary>
        public bool Busy
        {
            get { lock (gate) return running || queue.Count > 0 || timers.Any(timer => timer.Due <= Now); }
        }

        public TimeSpan? NextDue
        {
            get { lock (gate) return timers.Count == 0 ? (TimeSpan?)null : timers.Min(timer => timer.Due); }
        }

        public override void Post(SendOrPostCallback callback, object state) => Enqueue(() => callback(state));

        public override void Send(SendOrPostCallback callback, object state) => Invoke(() => { callback(state); return true; });

        public void Enqueue(Action action)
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
                timers.Add(new Timer { Due = Now + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs the function on the main thread and waits for its result.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            if (Thread.CurrentThread == Thread)
            {
                return function();
            }
            var result = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try { result.SetResult(function()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        public void Skip(TimeSpan span)
        {
            lock (gate)
            {
                skipped += span;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Drops the queued work and the timers, as a restarted app has none.
        /// </summary>
        public void Clear()
        {
            lock (gate)
            {
                queue.Clear();
                timers.Clear();
            }
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while ((next = Take()) == null)
                    {
                        var wait = NextDue is TimeSpan due ? due - Now : TimeSpan.FromSeconds(1);
                        Monitor.Wait(gate, wait < TimeSpan.Zero ? TimeSpan.Zero : wait);
                    }
                    running = true;
                }
                try
                {
                    next();
                    afterEach();
                }
                catch (Exception e)
                {
                    // The error is printed and the loop goes on with the next item, whereas on a
                    // phone an unhandled exception on the main thread ends the app.
                    Console.WriteLine($"error: {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}");
                }
                finally
                {
                    lock (gate) running = false;
                }
            }
        }

        private Action Take()
        {
            if (queue.Count > 0)
            {
                return queue.Dequeue();
            }
            var timer = timers.Where(t => t.Due <= Now).OrderBy(t => t.Due).FirstOrDefault();
            if (timer == null)
            {
                return null;
            }
            timers.Remove(timer);
            return () =>
            {
                if (timer.Callback())
                {
                    timer.Due += timer.Interval;
                    lock (gate) timers.Add(timer);
                }
            };
        }
    }
}
