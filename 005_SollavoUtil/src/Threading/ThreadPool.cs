/*
 * Fixed-size pool of background worker threads that take work items from a shared priority queue.
 * Queueing adds an item under m_poolLock and then adds one to a semaphore. Each worker waits on
 * that semaphore, dequeues one item under the same lock and runs its callback outside the lock,
 * counting itself in ActiveThreads meanwhile. Plain WaitCallback delegates are wrapped in
 * DefaultWorkItem so both forms travel through the same queue. Reset empties the queue, disposing
 * disposable states of wrapped callbacks, and aborts every worker.
 */
using System;
using System.Collections;
using System.Threading;

using Sollavo.Util.BaseTypes;
using Sollavo.Util.Locking;

namespace Sollavo.Util.Threading
{
    public class ThreadPool
    {
        private const int DEFAULT_THREAD_COUNT = 4;

        private PriorityQueue<IWorkItem> m_waitingCallbackQueue = new PriorityQueue<IWorkItem>();
        private ArrayList m_workerThreads = new ArrayList();
        /// <summary>
        /// Its count tracks queued items: each enqueue adds one, and each worker wakeup consumes
        /// one.
        /// </summary>
        private Semaphore m_threadRequestSemaphore;

        private object m_poolLock = new object();

        /// <summary>
        /// Changed by workers only through Interlocked, and read without a lock.
        /// </summary>
        private int    m_activeThreads;
        private class WaitingCallback
        {
            private WaitCallback m_callback;
            private object	m_state;
	
            public WaitingCallback(WaitCallback callback, object state)
            {
                m_callback = callback;
                m_state = state;
            }

            public WaitCallback Callback
            {
                get
                {
                    return m_callback;
                }
            }

            public object State
            {
                get
                {
                    return m_state;
                }
            }
        }

        /// <summary>
        /// Adapts a WaitCallback to IWorkItem: its Callback ignores the item argument and calls the
        /// wrapped delegate with the stored state.
        /// </summary>
        private class DefaultWorkItem : IWorkItem, IComparable<IWorkItem>
        {
            public DefaultWorkItem()
            {
                Callback = (wi) => doCallback(wi);
            }

            public WaitingCallback WaitingCallback
            { get; set; }
            public Action<IWorkItem> Callback
            {
                get;
                set;
            }

            private void doCallback(IWorkItem workItem)
            {
                this.WaitingCallback.Callback(this.WaitingCallback.State);
            }


            public int CompareTo(IWorkItem other)
            {
                // Returns 1 for every comparison, so no default item ever compares equal to
                // another; their order then rests on the queue's own rules.
                return 1;
            }
        }

      
        public ThreadPool() : this(DEFAULT_THREAD_COUNT)
        {
        }
        
        public ThreadPool(int threadCount)
        {
            Initialize(threadCount);
        }

        private void Initialize(int threadCount)
        {
            m_activeThreads = 0;
            
			// Starts at zero, so every worker blocks until the first item is queued.
			m_threadRequestSemaphore = new Semaphore(0);

            m_workerThreads.Clear();

            for(int i = 0; i < threadCount; i++)
            {
                Thread newThread = new Thread(new ThreadStart(ProcessQueuedItems));
                m_workerThreads.Add(newThread);
                newThread.Name = "ThreadPool #" + i;
                // Background threads do not keep the process alive after the foreground threads
                // end.
                newThread.IsBackground = true;
                newThread.Start();
            }
			
			
            m_waitingCallbackQueue.Clear();
        }
     

        public void QueueUserWorkItem(WaitCallback callback)
        {
            QueueUserWorkItem(callback, null);
        }

        public void QueueUserWorkItem(WaitCallback callback,object state)
        {
            DefaultWorkItem item = new DefaultWorkItem();
            item.WaitingCallback = new WaitingCallback(callback, state);

            lock(m_poolLock)
            {
                m_waitingCallbackQueue.Enqueue(item);
            }
            // The signal comes after the lock is released. The item is already enqueued, so the
            // worker this signal wakes finds it.
            m_threadRequestSemaphore.AddOne();
        }

        

        public void QueueUserWorkItem(IWorkItem workItem)
        {

            lock (m_poolLock)
            {
                m_waitingCallbackQueue.Enqueue(workItem);
            }
            m_threadRequestSemaphore.AddOne();
        }

        public void QueueUserWorkItems(System.Collections.Generic.ICollection<IWorkItem> workItems)
        {
            
            lock (m_poolLock)
            {
                foreach (IWorkItem workItem in workItems)
                  m_waitingCallbackQueue.Enqueue(workItem);
            }
            // Sends one signal per item, so n items wake up to n workers; an empty collection
            // signals nothing.
            foreach (IWorkItem item in workItems)
             m_threadRequestSemaphore.AddOne();
        }

        public void Reset()
        {
            lock (m_poolLock)
            {

                try
                {
                    foreach (object queueObject in m_waitingCallbackQueue)
                    {
                        DefaultWorkItem queuedItem = queueObject as DefaultWorkItem;
                        // Only wrapped WaitCallback items are inspected; other IWorkItem types are
                        // dropped without disposal.
                        if (queuedItem == null || queuedItem.WaitingCallback == null)
                        {
                            continue;
                        }
                        WaitingCallback callback = queuedItem.WaitingCallback;
                        if (callback.State is IDisposable)
                        {
                            ((IDisposable)callback.State).Dispose();
                        }
                    }
                    // The semaphore count is not lowered here, so workers may later wake to an
                    // empty queue, which ProcessQueuedItems checks for.
                    m_waitingCallbackQueue.Clear();
                }
                    
                catch
                { }
				try
                {
                    foreach (Thread thread in m_workerThreads)
                    {
						// The "Reset" state tells the worker loop not to cancel this abort.
						thread.Abort("Reset");
                    }
                }
                catch (Exception e)
                { }
            }
        }

        public int MaxThreads
        {
            // Counts the created threads, including any aborted by Reset.
            get{ return m_workerThreads.Count;}
        }

        public int ActiveThreads
        {
            get{ return m_activeThreads;}
        }

        public int WaitingCallbacks
        {
            get
            {
                lock (m_poolLock)
                {
                    return m_waitingCallbackQueue.Count;
                }
            }
        }

        /// <summary>
        /// Static, so one subscription receives exceptions from every pool; the sender is the pool
        /// that caught the exception.
        /// </summary>
        public static event UnhandledExceptionEventHandler UnhandledException;

        private void ProcessQueuedItems()
        {
            while (true)
            {
                IWorkItem workItem = null;

                // Wait until there is a work item in the queue.
                m_threadRequestSemaphore.WaitOne();

                lock (m_poolLock)
                {
                    // Guards against wakeups left over after Reset cleared the queue.
                    if (m_waitingCallbackQueue.Count > 0)
                    {
                        try
                        {
                            workItem = m_waitingCallbackQueue.Dequeue();
                        }
                        catch (Exception e)
                        {
                            // ignore
                        }
                    }
                }

                if (workItem != null)
                {

                    // An item with a null Callback is dequeued and dropped without touching
                    // ActiveThreads.
                    if (workItem.Callback != null)
                    {
                        try
                        {
                            Interlocked.Increment(ref m_activeThreads);
                            // Runs outside m_poolLock, so other workers can dequeue in the
                            // meantime.
                            workItem.Callback(workItem);
                        }
                        catch (ThreadAbortException tae)
                        {
                            // ResetAbort cancels an abort not raised by Reset, so this worker keeps
                            // looping after an aborted callback.
                            if (!"Reset".Equals(tae.ExceptionState))
                                Thread.ResetAbort();
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                // Copied to a local so that an unsubscribe between the null test
                                // and the call cannot lead to invoking null.
                                UnhandledExceptionEventHandler handler = UnhandledException;
                                if (handler != null)
                                {
                                    handler(this,
                                      new UnhandledExceptionEventArgs(e, false));
                                }
                            }
                            catch
                            {
                                // Swallow all errors 
                                // to keep this thread alive.
                            }
                        }
                        finally
                        {
							workItem = null;
							// Paired with the Increment above on every path, including aborts, so
							// ActiveThreads returns to its earlier value.
							Interlocked.Decrement(ref m_activeThreads);
						}
                    }
                }
            }
        }


              
    }
}
