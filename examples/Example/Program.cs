/*
 * Runs a console demonstration of the shared utility library: date periods, statistics,
 * interpolation, composed filters, a weekly schedule round-tripped through XML, and a blocking
 * queue feeding a consumer thread. Each section prints its results, and Main returns 0.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Sollavo.Util.BaseTypes;
using Sollavo.Util.Filter;
using Sollavo.Util.Scheduling;
using Sollavo.Util.Statistics;

namespace Examples
{
    /// <summary>
    /// Shows library calls that no program of the suite makes: Sollavo.Util's date periods,
    /// statistics, filters and schedules, and NSpring.Collections' queue through BlockingQueue.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A fixed reference day keeps the printed ranges the same on every run.
            DateTime today = new DateTime(2024, 3, 15);

            Console.WriteLine("== Sollavo.Util date periods (to " + today.ToString("yyyy-MM-dd") + ")");
            // Two named constants and two written-out names, all looked up through FindByName.
            foreach (string name in new string[] { DateRangePeriod.ONE_WEEK, DateRangePeriod.THIRTY_BUSINESS_DAYS, "3 BusinessDays", "2 months" })
            {
                DateRange range = DateRangePeriod.FindByName(name).getToDateRange(today);
                Console.WriteLine("{0,-20} {1:yyyy-MM-dd} .. {2:yyyy-MM-dd}  {3} business days", name, range.From, range.To, range.BusinessDays);
            }

            Console.WriteLine("== Sollavo.Util statistics");
            // The mean of these five prices is 137.4 / 5 = 27.48.
            double[] prices = { 27.1, 27.4, 26.9, 27.8, 28.2 };
            double[] volumes = { 120, 150, 90, 180, 210 };
            Console.WriteLine("mean {0:F3}, standard deviation {1:F3}, covariance with volume {2:F3}",
                Statistics.mean(prices), Statistics.standardDeviation(prices), Statistics.covariance(prices, volumes));
            Console.WriteLine("normSDist(1.96) = {0:F4}, normSInv(0.975) = {1:F4}", Statistics.normSDist(1.96), Statistics.normSInv(0.975));
            InterpolatedSet curve = new InterpolatedSet();
            curve.addPoint(1, 2.0);
            curve.addPoint(5, 4.0);
            // The label reads the arguments 1, 0, 1 as x^2+1, which gives 10 at x = 3.
            Console.WriteLine("interpolated at 3: {0}; quadratic x^2+1 at 3: {1}", curve.getYValue(3), new QuadraticFunction(1, 0, 1).getYValue(3));

            Console.WriteLine("== Sollavo.Util filters: 27 < price <= 28 and not 27.4");
            // Traced by the printed rule: 27.1 and 27.8 pass, 26.9 is too low, 28.2 is too high,
            // and 27.4 is excluded.
            IFilter band = new FilterAnd(
                new FilterCondition(27.0, DoubleComparator.DoubleGreaterThan),
                new FilterAnd(new FilterCondition(28.0, DoubleComparator.DoubleLessThanOrEquals),
                              new FilterNot(new FilterCondition(27.4, DoubleComparator.DoubleEquals))));
            foreach (double price in prices)
                Console.WriteLine("{0} -> {1}", price, band.contains(price));

            Console.WriteLine("== Sollavo.Util schedule: Mondays and Wednesdays, first half of March");
            Schedule schedule = new Schedule();
            schedule.IsScheduled = true;
            schedule.StartDate = new DateTime(2024, 3, 1);
            schedule.EndDate = new DateTime(2024, 3, 31);
            schedule.Recurrence.FrequencyType = ScheduleUnit.Weeks;
            WeeklyFrequencyPattern weekly = (WeeklyFrequencyPattern)schedule.Recurrence.FrequencyPattern;
            weekly.Period = 1;
            weekly.DaysToRun = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday };
            // The dates come from the copy restored from XML, so the output also shows that the
            // schedule survives ToXml and FromXml.
            Schedule stored = Schedule.FromXml(schedule.ToXml());
            foreach (DateTime date in stored.Recurrence.FrequencyPattern.getDates(new DateRange(new DateTime(2024, 3, 1), today)))
                Console.WriteLine(date.ToString("ddd yyyy-MM-dd"));

            Console.WriteLine("== NSpring.Collections.Queue (BlockingQueue)");
            BlockingQueue queue = new BlockingQueue();
            Thread consumer = new Thread(delegate()
            {
                object item;
                // The consumer stops as soon as Remove returns null, which Take does when it wakes
                // with nothing queued or finds the queue closed.
                while ((item = queue.Remove()) != null)
                    Console.WriteLine("consumer took {0}", item);
                Console.WriteLine("consumer released, queue open: {0}", queue.IsOpen);
            });
            consumer.Start();
            foreach (string order in new string[] { "BUY 100 MSFT", "SELL 50 IBM" })
                queue.Add(order);
            // Waits until both orders are taken and the consumer is blocked in Remove, so the
            // release reaches a thread that is actually waiting.
            while (queue.Count > 0 || (consumer.ThreadState & ThreadState.WaitSleepJoin) == 0)
                Thread.Sleep(10);
            queue.ReleaseWaitingThreads();
            consumer.Join();
            // The queue is still open after the release, so it accepts new items.
            queue.Add("first");
            queue.Add("second");
            // Peek leaves the item in place, so the count is still 2.
            Console.WriteLine("peek {0}, count {1}", queue.Peek(), queue.Count);
            Console.WriteLine("remove all: {0}", string.Join(", ", Array.ConvertAll(queue.RemoveAll(), o => (string)o)));
            // The queue is empty after RemoveAll, so this call waits 100 ms and prints "null".
            Console.WriteLine("remove with 100 ms timeout on the empty queue: {0}", queue.Remove(100) ?? "null");
            queue.Close();
            return 0;
        }
    }
}
