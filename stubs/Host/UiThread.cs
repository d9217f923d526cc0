// Stand-in for the phone's UI thread (no device here): one thread runs every posted callback in
// order, and serves as the app's dispatcher and synchronization context.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;

namespace Host;

sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> queue = new();
    readonly Thread thread;
    int executing;
    int operations;
    long lastActivity = Stopwatch.GetTimestamp();

    public UiThread(Action<Exception> unhandled)
    {
        thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                executing = 1;
                try { callback(state); }
                catch (Exception e) { unhandled(e); }
                finally
                {
                    lastActivity = Stopwatch.GetTimestamp();
                    executing = 0;
                }
            }
        }) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    /// <summary>Nothing queued or running.</summary>
    public bool IsIdle => queue.Count == 0 && executing == 0;
    /// <summary>Async void handlers that have started and not finished.</summary>
    public int Operations => Volatile.Read(ref operations);
    public TimeSpan QuietFor => Stopwatch.GetElapsedTime(Volatile.Read(ref lastActivity));

    public override void Post(SendOrPostCallback d, object? state)
    {
        lastActivity = Stopwatch.GetTimestamp();
        queue.Add((d, state));
    }

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (!IsDispatchRequired) { d(state); return; }
        using var done = new ManualResetEventSlim();
        ExceptionDispatchInfo? error = null;
        Post(_ =>
        {
            try { d(state); }
            catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            finally { done.Set(); }
        }, null);
        done.Wait();
        error?.Throw();
    }

    public T Invoke<T>(Func<T> func)
    {
        T result = default!;
        Send(_ => result = func(), null);
        return result;
    }

    public override void OperationStarted() => Interlocked.Increment(ref operations);
    public override void OperationCompleted() => Interlocked.Decrement(ref operations);
    public override SynchronizationContext CreateCopy() => this;

    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public bool Dispatch(Action action) { Post(_ => action(), null); return true; }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new DispatcherTimer(this);
    /// <summary>
    /// Every thread gets this dispatcher here; MAUI gives null on a thread that has none.
    /// </summary>
    public IDispatcher? GetForCurrentThread() => this;

    sealed class DispatcherTimer(UiThread ui) : IDispatcherTimer
    {
        Timer? timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer is not null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => ui.Dispatch(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

/// <summary>
/// The screen's frame clock for animations: fires on the UI thread about sixty times a second
/// while an animation runs.
/// </summary>
sealed class UiTicker(IDispatcher dispatcher) : ITicker
{
    Timer? timer;
    public bool IsRunning => timer is not null;
    /// <summary>
    /// Fixed at true here; MAUI's platform ticker turns it off when the system has animations
    /// disabled.
    /// </summary>
    public bool SystemEnabled => true;
    public int MaxFps { get; set; } = 60;
    public Action? Fire { get; set; }

    public void Start() => timer ??= new Timer(_ => dispatcher.Dispatch(() => Fire?.Invoke()), null, 0, 1000 / MaxFps);

    public void Stop()
    {
        timer?.Dispose();
        timer = null;
    }
}
