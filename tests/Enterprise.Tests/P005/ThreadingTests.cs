/*
 * Checks the library's own ThreadPool, which the alias puts in place of
 * System.Threading.ThreadPool, and BaseMonitor. ThreadPoolFactory builds one pool per described
 * machine. A pool runs queued IWorkItems lowest Priority first once a worker frees up, and
 * callback exceptions reach the static UnhandledException event. A monitor checks once with
 * firstTime true and then on its timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Sollavo.Util.Threading;
using Xunit;
using ThreadPool = Sollavo.Util.Threading.ThreadPool;

namespace Enterprise.Tests.P005
{
	public class ThreadingTests
	{
		class PriorityItem : IWorkItem, IComparable<IWorkItem>
		{
			public int Priority;
			public Action<IWorkItem> Callback { get; set; }
			/// <summary>
			/// The pool sorts by this comparison; the cast assumes every queued item is a
			/// PriorityItem.
			/// </summary>
			public int CompareTo(IWorkItem other) { return Priority.CompareTo(((PriorityItem)other).Priority); }
		}

		class CountingMonitor : BaseMonitor
		{
			public readonly List<bool> Checks = new List<bool>();
			public readonly ManualResetEvent Twice = new ManualResetEvent(false);
			/// <summary>
			/// The timer starts with Infinite due time and period and has BaseMonitor's
			/// onCheckForChanges as its callback.
			/// </summary>
			public CountingMonitor() { m_refreshTimer = new Timer(onCheckForChanges, null, Timeout.Infinite, Timeout.Infinite); }
			protected override void checkForUpdates(bool firstTime)
			{
				Checks.Add(firstTime);
				if (Checks.Count < 2) return;
				// no further checks, so stop() never meets a running one
				TimerPeriod = TimeSpan.FromHours(1);
				Twice.Set();
			}
		}

		[Fact]
		public void PoolRunsQueuedWorkInPriorityOrder()
		{
			ThreadPoolFactory.initialise(new[] { new MachineDescriptor { Name = "localhost", CPUCount = 1, ThreadsPerCPU = 1 }, new MachineDescriptor { Name = "127.0.0.1", CPUCount = 2, ThreadsPerCPU = 3 } });
			Assert.Null(ThreadPoolFactory.getThreadPool("elsewhere"));
			// MaxThreads is CPUCount × ThreadsPerCPU, here 2 × 3 = 6.
			Assert.Equal(6, ThreadPoolFactory.getThreadPool("127.0.0.1").MaxThreads);

			// This pool has 1 × 1, that is one thread.
			ThreadPool pool = ThreadPoolFactory.getThreadPool("localhost");
			ManualResetEvent gate = new ManualResetEvent(false), started = new ManualResetEvent(false);
			// Holds the only thread on gate, so the next items all wait in the queue and are
			// sorted before any of them runs.
			pool.QueueUserWorkItem(state => { started.Set(); gate.WaitOne(); });
			Assert.True(started.WaitOne(10000));

			List<int> order = new List<int>();
			CountdownEvent done = new CountdownEvent(4);
			Action<IWorkItem> record = wi => { lock (order) order.Add(((PriorityItem)wi).Priority); done.Signal(); };
			pool.QueueUserWorkItems(new List<IWorkItem> { new PriorityItem { Priority = 3, Callback = record }, new PriorityItem { Priority = 1, Callback = record } });
			pool.QueueUserWorkItem(new PriorityItem { Priority = 2, Callback = record });

			Exception seen = null;
			UnhandledExceptionEventHandler handler = (s, e) => { seen = (Exception)e.ExceptionObject; };
			ThreadPool.UnhandledException += handler;
			try
			{
				pool.QueueUserWorkItem(new PriorityItem { Priority = 4, Callback = wi => { done.Signal(); throw new InvalidOperationException("boom"); } });
				// Four items wait, with priorities 3, 1, 2 and the throwing 4.
				Assert.Equal(4, pool.WaitingCallbacks);
				gate.Set();
				Assert.True(done.Wait(10000));
				// The throwing item runs last and signals before it throws, so done completes and
				// its exception still reaches the handler.
				Assert.Equal(new[] { 1, 2, 3 }, order);
				SpinWait.SpinUntil(() => seen != null, 10000);
				Assert.Equal("boom", seen.Message);
			}
			finally
			{
				ThreadPool.UnhandledException -= handler;
			}
		}

		[Fact]
		public void MonitorChecksFirstTimeThenPeriodically()
		{
			CountingMonitor monitor = new CountingMonitor { TimerPeriod = TimeSpan.FromMilliseconds(20) };
			monitor.start();
			Assert.True(monitor.Twice.WaitOne(10000));
			// Entering and leaving the monitor's lock at once waits for any current holder of that
			// lock to finish before stop is called.
			lock (monitor) { }
			monitor.stop();
			Assert.Equal(new[] { true, false }, monitor.Checks);
		}
	}
}
