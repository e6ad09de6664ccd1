// Excel stand-in: one RTD topic (its id, topic strings, current value and the cells whose formulas use it).
using System.Collections.Generic;

namespace ExcelStandIn
{
    internal class RtdTopic
    {
        internal RtdTopic(RtdServerConnection connection, int id, string[] strings)
        {
            Connection = connection;
            Id = id;
            Strings = strings;
            Cells = new List<Cell>();
        }

        internal RtdServerConnection Connection { get; private set; }
        internal int Id { get; private set; }
        internal string[] Strings { get; private set; }
        internal object Value { get; set; }
        internal List<Cell> Cells { get; private set; }
    }
}
