using System;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// One cell topic as Excel handed it to ConnectData: its ID, its strings (method, date, field,
    /// modifier, filter, then identifier type/value pairs) and the value or error text to send back.
    /// </summary>
    public class Topic
    {
        private int m_id;
        private Array m_values;
        private object m_result;
        private bool m_hasErrors;

        public Topic(int id, Array values)
        {
            m_id = id;
            m_values = values;
        }

        public int ID
        {
            get { return m_id; }
        }

        public Array Values
        {
            get { return m_values; }
        }

        public object Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        /// <summary>
        /// Set when Result holds an error text rather than a value.
        /// </summary>
        public bool HasErrors
        {
            get { return m_hasErrors; }
            set { m_hasErrors = value; }
        }
    }
}
