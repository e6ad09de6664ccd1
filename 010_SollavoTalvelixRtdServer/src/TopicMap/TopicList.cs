using System.Collections.Generic;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// A list of topics; a batch also carries the method name all its topics share.
    /// </summary>
    public class TopicList : List<Topic>
    {
        private string m_methodName;

        public string MethodName
        {
            get { return m_methodName; }
            set { m_methodName = value; }
        }

        /// <summary>
        /// The first topic with this ID, or null.
        /// </summary>
        public Topic Find(int id)
        {
            return base.Find(topic => topic.ID == id);
        }

        /// <summary>
        /// Removes every topic with this ID.
        /// </summary>
        public void Remove(int id)
        {
            RemoveAll(topic => topic.ID == id);
        }
    }
}
