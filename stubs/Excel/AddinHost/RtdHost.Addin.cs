// Excel stand-in, add-in part (h009): RTD topics used by Application.Evaluate live only for that evaluation.
using System;
using System.Collections.Generic;

namespace ExcelStandIn
{
    internal partial class RtdHost
    {
        /// <summary>
        /// Lets go of the topics an evaluation used that no cell uses (DisconnectData), so the next evaluation of the
        /// same formula asks the server again; the server keeps running.
        /// </summary>
        internal void ReleaseEvaluation(Cell evaluation)
        {
            foreach (RtdTopic topic in evaluation.Topics)
            {
                topic.Cells.Remove(evaluation);
                if (topic.Cells.Count > 0)
                {
                    continue;
                }
                topic.Connection.Remove(topic);
                try
                {
                    topic.Connection.Server.DisconnectData(topic.Id);
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine("Excel stand-in: DisconnectData failed: " + exception);
                }
            }
            evaluation.Topics = new List<RtdTopic>();
        }
    }
}
