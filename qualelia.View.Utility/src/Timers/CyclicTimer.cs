/*
 * Runs a set of event handlers repeatedly on a Windows Forms timer. Each tick stops the timer,
 * calls a copy of the handler set, and restarts the timer only if any handlers remain. Add and
 * remove calls are ignored unless they come from the thread that built the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace qualelia.View.Utility.Timers
{
	public class CyclicTimer : IDisposable
	{
		private const int DefaultInterval = 100;

		private static CyclicTimer globalInstance;

		private System.Windows.Forms.Timer timer;
		private readonly HashSet<EventHandler> handlers;
		private readonly int threadId;

		public CyclicTimer(int interval = DefaultInterval)
		{
			timer = new System.Windows.Forms.Timer();
			// A zero or negative interval falls back to DefaultInterval, so -5 gives 100 ms.
			timer.Interval = interval > 0 ? interval : DefaultInterval;
			timer.Tick += TimerOnTick;
			handlers = new HashSet<EventHandler>();
			threadId = Thread.CurrentThread.ManagedThreadId;
		}

		public static CyclicTimer GlobalInstance => globalInstance ?? (globalInstance = new CyclicTimer(DefaultInterval));

		private void TimerOnTick(object sender, EventArgs e)
		{
			timer.Stop();
			// Iterating over a copy lets a handler add or remove handlers during the loop. Because
			// the set is a HashSet, a delegate added twice still runs once per tick.
			foreach (var handler in new List<EventHandler>(handlers))
				handler.Invoke(sender, e);
			// A handler may have removed the last one, or disposed the timer.
			if (handlers.Count > 0)
				timer.Start();
		}

		public void AddHandler(EventHandler handler)
		{
			if (threadId != Thread.CurrentThread.ManagedThreadId)
				return;
			
			handlers.Add(handler);
			timer.Start();
		}

		public void RemoveHandler(EventHandler handler)
		{
			if (threadId != Thread.CurrentThread.ManagedThreadId)
				return;

			handlers.Remove(handler);
			if (handlers.Count == 0)
				timer.Stop();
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
