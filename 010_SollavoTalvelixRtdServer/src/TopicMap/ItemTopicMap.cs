using System.Collections.Generic;
using Sollavo.TalvelixApiCommon;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// The topics of one query by item, keyed by the item's identifier key (upper-cased
    /// "TYPE:VALUE|..."), so returned items find their topics whatever case the server answers in.
    /// </summary>
    public class ItemTopicMap
    {
        private const int FIRST_IDENTIFIER_INDEX = 5;

        private Dictionary<string, FieldTopicMap> m_fieldTopicMaps = new Dictionary<string, FieldTopicMap>();

        /// <summary>
        /// The topic's identifiers as a query item: the type/value pairs from string 5 on; pairs
        /// with an empty type or value are left out.
        /// </summary>
        public static QueryItem CreateQueryItem(Topic topic)
        {
            QueryItem item = new QueryItem();
            for (int i = FIRST_IDENTIFIER_INDEX; i + 1 < topic.Values.Length; i += 2)
            {
                string type = topic.Values.GetValue(i) as string;
                string value = topic.Values.GetValue(i + 1) as string;
                if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(value))
                {
                    item.Identifiers.Add(new ItemIdentifier { Type = type, Value = value });
                }
            }
            return item;
        }

        internal void addTopic(Topic topic, Query query)
        {
            QueryItem item = CreateQueryItem(topic);
            string key = item.getIdentifierKey();

            FieldTopicMap fieldTopicMap;
            if (!m_fieldTopicMaps.TryGetValue(key, out fieldTopicMap))
            {
                fieldTopicMap = new FieldTopicMap(item);
                m_fieldTopicMaps.Add(key, fieldTopicMap);
                query.Items.Add(item);
            }
            fieldTopicMap.addTopic(topic);
        }

        /// <summary>
        /// The field map of the returned item; empty when the item was not asked for.
        /// </summary>
        public FieldTopicMap getFieldTopicMap(QueryItem item)
        {
            FieldTopicMap fieldTopicMap;
            if (!m_fieldTopicMaps.TryGetValue(item.getIdentifierKey(), out fieldTopicMap))
            {
                fieldTopicMap = new FieldTopicMap(item);
            }
            return fieldTopicMap;
        }

        public TopicList getAllTopics()
        {
            TopicList topics = new TopicList();
            getAllTopics(topics);
            return topics;
        }

        public void getAllTopics(TopicList topics)
        {
            foreach (FieldTopicMap fieldTopicMap in m_fieldTopicMaps.Values)
            {
                fieldTopicMap.getAllTopics(topics);
            }
        }
    }
}
