using System;
using System.Collections.Generic;
using Sollavo.TalvelixApiCommon;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// Turns a batch of topics into one Query (topics grouped by identifier, then field, then date)
    /// and keeps, per query ID, the way back from the query's items to the topics until Remove.
    /// </summary>
    public class QueryTopicMap
    {
        private Dictionary<Guid, ItemTopicMap> m_itemTopicMaps = new Dictionary<Guid, ItemTopicMap>();

        public Query buildQuery(TopicList topics)
        {
            Query query = new Query
            {
                ID = Guid.NewGuid(),
                MethodName = topics.MethodName
            };

            ItemTopicMap itemTopicMap = new ItemTopicMap();
            foreach (Topic topic in topics)
            {
                itemTopicMap.addTopic(topic, query);
            }

            lock (m_itemTopicMaps)
            {
                m_itemTopicMaps[query.ID] = itemTopicMap;
            }
            return query;
        }

        /// <summary>
        /// The map of the query the result answers (matched by ID); empty when unknown.
        /// </summary>
        public ItemTopicMap getItemTopicMap(Query result)
        {
            ItemTopicMap itemTopicMap;
            lock (m_itemTopicMaps)
            {
                if (!m_itemTopicMaps.TryGetValue(result.ID, out itemTopicMap))
                {
                    itemTopicMap = new ItemTopicMap();
                }
            }
            return itemTopicMap;
        }

        public void Remove(Guid queryId)
        {
            lock (m_itemTopicMaps)
            {
                m_itemTopicMaps.Remove(queryId);
            }
        }
    }
}
