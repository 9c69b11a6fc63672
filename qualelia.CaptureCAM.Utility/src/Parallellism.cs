using System;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Task helpers for .NET Framework 4.0, which has no Task.FromResult or Task.Delay.
    /// </summary>
    public static class Parallellism
    {
        private const double MinDelayMilliSeconds = 100;

        public static Task<T> GetCompletedTask<T>(T result)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(result);
            return tcs.Task;
        }

        /// <summary>
        /// Completes once after the given time, on a timer thread; zero or a negative value
        /// completes at once. The timer fires only once (AutoReset false) and disposes itself.
        /// </summary>
        public static Task Delay(double milliseconds)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (milliseconds <= 0)
            {
                tcs.TrySetResult(true);
                return tcs.Task;
            }

            var timer = new System.Timers.Timer();
            timer.Elapsed += (obj, args) =>
            {
                tcs.TrySetResult(true);
                timer.Dispose();
            };
            timer.Interval = milliseconds;
            timer.AutoReset = false;
            timer.Start();

            return tcs.Task;
        }

        /// <summary>
        /// Polls the token every MinDelayMilliSeconds, so a cancellation is seen within about 100
        /// ms. Passing -1 waits until the token is cancelled; any other value under 100 completes
        /// at once.
        /// </summary>
        public static Task Delay(double milliseconds, CancellationToken ct)
        {
            var tcs = new TaskCompletionSource<bool>();
            if ((milliseconds < MinDelayMilliSeconds && milliseconds != -1) || // too small to be useful, delay indefinetly
                ct.IsCancellationRequested)
            {
                tcs.TrySetResult(true);
                return tcs.Task;
            }

            var timer = new System.Timers.Timer { Interval = MinDelayMilliSeconds, AutoReset = false };
            var remainingTime = milliseconds;
            timer.Elapsed += (obj, args) =>
            {
                if (ct.IsCancellationRequested)
                {
                    tcs.TrySetResult(false);
                    timer.Dispose();
                }
                else if (remainingTime > 0)
                {
                    // Counts the delay down by one interval per tick; once under one interval the
                    // next tick waits the time left (a timer needs at least 1 ms) and the count is
                    // set to zero, so that tick completes the task.
                    remainingTime -= MinDelayMilliSeconds;
                    if (remainingTime < MinDelayMilliSeconds)
                    {
                        timer.Interval = Math.Max(1, remainingTime);
                        remainingTime = 0;
                    }
                    timer.Start();
                }
                else if (remainingTime == -1)
                {
                    // -1 never counts down, so the timer restarts until the token is cancelled.
                    timer.Start();
                }
                else
                {
                    tcs.TrySetResult(true);
                    timer.Dispose();
                }
            };
            timer.Start();

            return tcs.Task;
        }

        /// <summary>
        /// Runs the delegate on a thread-pool thread without waiting. BeginInvoke needs a
        /// single-target delegate; a multicast delegate throws here.
        /// </summary>
        public static void FireAndForget(this Action action)
        {
            if (action == null) return;
            action.BeginInvoke(OnActionInvokeFinished, null);
        }
        /// <summary>
        /// EndInvoke pairs with every BeginInvoke and rethrows any exception the delegate threw, on
        /// the callback thread.
        /// </summary>
        private static void OnActionInvokeFinished(IAsyncResult ar)
        {
            var action = (Action)((AsyncResult)ar).AsyncDelegate;
            try
            {
                action.EndInvoke(ar);
            }
            catch (Exception)
            {
                // Nobody waits on a fire-and-forget call, so its exception is not passed on.
            }
        }

        public static void FireAndForget<T>(this Action<T> action, T obj)
        {
            if (action == null) return;
            action.BeginInvoke(obj, OnActionInvokeFinished<T>, null);
        }
        private static void OnActionInvokeFinished<T>(IAsyncResult ar)
        {
            var action = (Action<T>)((AsyncResult)ar).AsyncDelegate;
            try
            {
                action.EndInvoke(ar);
            }
            catch (Exception)
            {
                // Nobody waits on a fire-and-forget call, so its exception is not passed on.
            }
        }

        /// <summary>
        /// The single-target rule above also applies here, so a handler with more than one
        /// subscriber throws.
        /// </summary>
        public static void FireAndForget(this EventHandler handler, object sender)
        {
            if (handler == null) return;
            handler.BeginInvoke(sender, EventArgs.Empty, OnEventInvokeFinished, null);
        }
        private static void OnEventInvokeFinished(IAsyncResult ar)
        {
            var handler = (EventHandler)((AsyncResult)ar).AsyncDelegate;
            try
            {
                handler.EndInvoke(ar);
            }
            catch (Exception)
            {
                // Nobody waits on a fire-and-forget call, so its exception is not passed on.
            }
        }

        public static void FireAndForget<T>(this EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler == null) return;
            handler.BeginInvoke(sender, e, OnEventInvokeFinished<T>, null);
        }
        private static void OnEventInvokeFinished<T>(IAsyncResult ar) where T : EventArgs
        {
            var handler = (EventHandler<T>)((AsyncResult)ar).AsyncDelegate;
            try
            {
                handler.EndInvoke(ar);
            }
            catch (Exception)
            {
                // Nobody waits on a fire-and-forget call, so its exception is not passed on.
            }
        }
    }
}
