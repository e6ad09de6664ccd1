/*
 * Runs checkForUpdates periodically through m_refreshTimer, which this class reschedules but never
 * creates; while the timer is null, start and stop leave timing untouched. onCheckForChanges has
 * the TimerCallback shape. Each tick stops the timer, runs one check under the instance lock, then
 * rearms the timer, so checks never overlap and each period counts from the end of the previous
 * check. start makes the first check fire at once with firstTime true. stop aborts a running check
 * and then disarms the timer.
 */
using System;
using System.Threading;

using Sollavo.Util;
using Sollavo.Util.Locking;

namespace Sollavo.Util.Threading
{
    /// <summary>
    /// A class that will monitor something or another over a period of time
    /// </summary>
    [Serializable]
    public abstract class BaseMonitor
    {
        private static readonly TimeSpan DEFAULT_CHECK_PERIOD = new TimeSpan(0, 0, 30);
        [NonSerialized]
        protected Timer m_refreshTimer;
        [NonSerialized]
        private Thread m_timerThread = null;
        private TimeSpan m_timerPeriod = DEFAULT_CHECK_PERIOD;
        private bool m_isEnabled = true;
        protected bool m_isInitialised = false;



        /// <summary>
        /// True only until the first check after start has finished, whether or not that check
        /// succeeded.
        /// </summary>
        private bool m_firstTime = true;

        public BaseMonitor()
        {
        }

        public void start()
        {
            Lock.getLock(this);
            try
            {
                m_firstTime = true;
                startTimer(TimeSpan.Zero);
            }
            finally
            {
                Lock.releaseLock(this);
            }
        }

        public void stop()
        {
            try
            {
                // A running check holds the lock for its whole run, so its thread is aborted
                // first, outside the lock. A failed abort is ignored.
                if (m_timerThread != null)
                {
                    m_timerThread.Abort();
                }
            }
            catch (Exception)
            { }

            Lock.getLock(this);
            try
            {
                stopTimer();
            }
            finally
            {
                Lock.releaseLock(this);
            }
        }


        private void startTimer(TimeSpan delayPeriod)
        {
            if (m_refreshTimer != null)
            {
                m_refreshTimer.Change(delayPeriod, TimerPeriod);
            }
        }

        private void stopTimer()
        {
            if (m_refreshTimer != null)
            {
                // Change(-1, -1) disarms the timer without disposing it, so startTimer can rearm
                // it later.
                m_refreshTimer.Change(-1, -1);
            }
        }

        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                m_isEnabled = value;
            }
        }

        public TimeSpan TimerPeriod
        {
            get { return m_timerPeriod; }
            set
            {
                Lock.getLock(this);
                try
                {
                    m_timerPeriod = value;
                    // A zero period disables checks. Setting IsEnabled back to true does not
                    // restore periodic checks, because onCheckForChanges only reschedules for a
                    // non-zero period.
                    if (m_timerPeriod == TimeSpan.Zero)
                    {
                        m_isEnabled = false;
                    }
                }
                finally
                {
                    Lock.releaseLock(this);
                }
            }
        }

        protected void onCheckForChanges(object state)
        {
            Lock.getLock(this);

            try
            {
                try
                {
                    // Recorded so that stop can abort this thread while a check is in progress.
                    m_timerThread = Thread.CurrentThread;
                    // Stopping the timer first keeps a long check from overlapping the next tick.
                    stopTimer();

                    if (IsEnabled)
                    {
                        checkForUpdates(m_firstTime);
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions from the check are discarded, so one failure does not stop later
                    // ticks.
                    exc.ToString();
                }
            }
            finally
            {
                m_timerThread = null;
                m_firstTime = false;
                if (TimerPeriod != TimeSpan.Zero)
                {
                    // Rearms with both delay and period set to TimerPeriod; the next tick stops
                    // the timer again.
                    startTimer(TimerPeriod);
                }
                Lock.releaseLock(this);
            }
        }

        protected abstract void checkForUpdates(bool firstTime);

    }
}
