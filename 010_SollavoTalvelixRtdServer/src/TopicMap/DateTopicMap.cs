using System;
using System.Collections.Generic;
using Sollavo.TalvelixApiCommon;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// The topics of one query field by date (QueryDate.DATE_LATEST for the latest value). One
    /// topic per date: a second topic for the same item, field and date is left out of the query;
    /// it gets no result, goes unresolved and is asked for in a later batch.
    /// </summary>
    public class DateTopicMap
    {
        private const int DATE_INDEX = 1;

        private QueryField m_field;
        private Dictionary<DateTime, Topic> m_topics = new Dictionary<DateTime, Topic>();

        internal DateTopicMap(QueryField field)
        {
            m_field = field;
        }

        internal void addTopic(Topic topic)
        {
            DateTime date = DataConversionHelper.getDateFromString(topic.Values.GetValue(DATE_INDEX) as string);
            if (!m_topics.ContainsKey(date))
            {
                m_topics.Add(date, topic);
                m_field.Dates.Add(new QueryDate { Date = date });
            }
        }

        /// <summary>
        /// The topic asking for this date, or null.
        /// </summary>
        public Topic this[DateTime date]
        {
            get
            {
                Topic topic;
                m_topics.TryGetValue(date, out topic);
                return topic;
            }
        }

        public TopicList getAllTopics()
        {
            TopicList topics = new TopicList();
            getAllTopics(topics);
            return topics;
        }

        public void getAllTopics(TopicList topics)
        {
            topics.AddRange(m_topics.Values);
        }
    }
}
