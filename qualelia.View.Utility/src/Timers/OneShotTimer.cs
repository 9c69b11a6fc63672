using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace qualelia.View.Utility.Timers
{
	/// <summary>
	/// OneShotTimer is a reusable Timer that allows for Multicast events
	/// Use this when you need to perform some actions after the States delivery finishes.
	/// Each handler is called once only.
	/// </summary>
	public class OneShotTimer : IDisposable
	{
		/// <summary>
		/// A non-positive interval falls back to this value.
		/// </summary>
		private const int DefaultInterval = 100;

		private static OneShotTimer globalInstance;

		private System.Windows.Forms.Timer timer;
		private readonly HashSet<EventHandler> handlers;
		private readonly int threadId;

		public OneShotTimer(int interval = DefaultInterval)
		{
			timer = new System.Windows.Forms.Timer();
			timer.Interval = interval > 0 ? interval : DefaultInterval;
			timer.Tick += TimerOnTick;
			handlers = new HashSet<EventHandler>();
			threadId = Thread.CurrentThread.ManagedThreadId;
		}

		public static OneShotTimer GlobalInstance => globalInstance ?? (globalInstance = new OneShotTimer(DefaultInterval));

		/// <summary>
		/// Each handler registered before the tick runs once; the set is emptied before they run. The timer
		/// stays stopped until the next AddHandler.
		/// </summary>
		private void TimerOnTick(object sender, EventArgs e)
		{
			timer.Stop();
			var pending = new List<EventHandler>(handlers);
			handlers.Clear();
			foreach (var handler in pending)
				handler.Invoke(sender, e);
		}

		public void AddHandler(EventHandler handler)
		{
			// Calls from other threads are ignored. Adding the same handler twice still calls it
			// once.
			if (threadId != Thread.CurrentThread.ManagedThreadId)
				return;

			handlers.Add(handler);
			timer.Start();
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
			timer = null;
			handlers.Clear();
		}
	}
}
