// Stand-in for the phone host's UI thread (not a Windows Runtime type): one queue run on one thread,
// a SynchronizationContext so awaits resume there, and the clock that drives DispatcherTimer ticks:
// real time under Application.Start, virtual (advanced by a test) under StandIn.Phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Windows.UI.Xaml;

namespace StandIn
{
    internal sealed class UiThread : SynchronizationContext
    {
        private static UiThread current;
        private readonly object gate = new object();
        private readonly LinkedList<Action> queue = new LinkedList<Action>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly bool virtualClock;
        private TimeSpan virtualNow;
        private bool busy, exiting;
        private Exception failure;
        internal Thread Thread;

        private UiThread(bool virtualClock) { this.virtualClock = virtualClock; }

        internal static new UiThread Current
        {
            get { return current ?? throw new InvalidOperationException("The app is not running (no Application.Start or Phone.Launch)."); }
        }

        internal static UiThread Begin(bool virtualClock)
        {
            return current = new UiThread(virtualClock);
        }

        internal static void End() { current = null; }

        internal TimeSpan Now { get { lock (gate) return virtualClock ? virtualNow : clock.Elapsed; } }

        internal void Enqueue(Action action, bool first)
        {
            lock (gate)
            {
                if (first) queue.AddFirst(action); else queue.AddLast(action);
                Monitor.PulseAll(gate);
            }
        }

        public override void Post(SendOrPostCallback d, object state) { Enqueue(() => d(state), false); }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) d(state);
            else Invoke(() => { d(state); return 0; });
        }

        public override SynchronizationContext CreateCopy() { return this; }

        // Runs the queue on the calling thread until Exit.
        internal void Run()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (true)
                    {
                        if (exiting) { Monitor.PulseAll(gate); return; }
                        if (!virtualClock) FireDue(clock.Elapsed);
                        if (queue.Count > 0) break;
                        // Under the virtual clock, timers never fire from elapsed time. They fire
                        // only in Advance, so without an Advance call a started DispatcherTimer
                        // never ticks.
                        var due = virtualClock ? null : timers.Select(t => (TimeSpan?)t.Due).Min();
                        int wait = due == null ? Timeout.Infinite : (int)Math.Max(1, Math.Ceiling((due.Value - clock.Elapsed).TotalMilliseconds));
                        Monitor.Wait(gate, wait);
                    }
                    next = queue.First.Value;
                    queue.RemoveFirst();
                    busy = true;
                }
                try { next(); }
                catch (Exception e)
                {
                    // Only under the virtual clock does an exception from queued work get logged
                    // and kept. The loop then goes on, and the next WaitIdle rethrows the first
                    // kept exception. Under the real clock the exception propagates out of Run and
                    // ends the loop.
                    if (!virtualClock) ExceptionDispatchInfo.Capture(e).Throw();
                    Console.Error.WriteLine("UI thread: " + e);
                    lock (gate) if (failure == null) failure = e;
                }
                finally { lock (gate) { busy = false; Monitor.PulseAll(gate); } }
            }
        }

        internal void Exit()
        {
            lock (gate) { exiting = true; Monitor.PulseAll(gate); }
        }

        internal void AddTimer(DispatcherTimer t) { lock (gate) { if (!timers.Contains(t)) timers.Add(t); Monitor.PulseAll(gate); } }
        internal void RemoveTimer(DispatcherTimer t) { lock (gate) timers.Remove(t); }

        private void FireDue(TimeSpan now)
        {
            foreach (var t in timers.Where(t => t.Due <= now).OrderBy(t => t.Due).ToList())
            {
                t.Due = now + Step(t);
                queue.AddLast(t.Fire);
            }
        }

        private static TimeSpan Step(DispatcherTimer t) { return t.Interval > TimeSpan.Zero ? t.Interval : TimeSpan.FromMilliseconds(1); }

        // Test side (another thread) from here on.
        internal T Invoke<T>(Func<T> f)
        {
            if (Thread.CurrentThread == Thread) return f();
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            Enqueue(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, false);
            while (!done.Wait(50)) lock (gate) if (exiting) throw new InvalidOperationException("The app has exited.");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        private bool Idle { get { return queue.Count == 0 && !busy; } }

        private long timerBaseline = Timer.ActiveCount;

        // Waits until the queue is drained and stays so: thread-pool work (Task.Delay, Task.Run) that
        // posts back gets time to do so; real-time timers pending (above the fewest seen) keep it waiting up to 5 s.
        internal void WaitIdle()
        {
            if (Thread.CurrentThread == Thread) return;
            var quiet = Stopwatch.StartNew();
            while (true)
            {
                lock (gate)
                {
                    while (!Idle && !exiting) { Monitor.Wait(gate, 50); quiet.Restart(); }
                    if (failure != null) { var f = failure; failure = null; ExceptionDispatchInfo.Capture(f).Throw(); }
                    if (exiting) return;
                }
                long active = Timer.ActiveCount;
                if (active < timerBaseline) timerBaseline = active;
                bool timersPending = active > timerBaseline;
                if (quiet.ElapsedMilliseconds >= (timersPending ? 5000 : 30))
                {
                    if (timersPending) timerBaseline = active;
                    return;
                }
                Thread.Sleep(5);
            }
        }

        internal void Advance(TimeSpan by)
        {
            if (!virtualClock) throw new InvalidOperationException("The clock is real time under Application.Start.");
            TimeSpan target = Now + by;
            while (true)
            {
                WaitIdle();
                lock (gate)
                {
                    var t = timers.Where(x => x.Due <= target).OrderBy(x => x.Due).FirstOrDefault();
                    if (t == null) { virtualNow = target; break; }
                    virtualNow = t.Due;
                    t.Due += Step(t);
                    queue.AddLast(t.Fire);
                    Monitor.PulseAll(gate);
                }
            }
            WaitIdle();
        }
    }
}
