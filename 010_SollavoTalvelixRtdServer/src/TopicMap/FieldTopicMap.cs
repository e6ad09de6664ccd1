/*
 * Groups one item's topics by field, so each distinct field (name, modifier and filter) is added
 * only once to the item's query, and its topics are split further by date. On the way back,
 * getDateTopicMap finds the topics for a field the server returned.
 */
using System.Collections.Generic;
using Sollavo.TalvelixApiCommon;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// The topics of one query item by field, keyed by QueryField.buildKey() ("Name|Modifier|Filter").
    /// </summary>
    public class FieldTopicMap
    {
        private const int FIELD_INDEX = 2;
        private const int MODIFIER_INDEX = 3;
        private const int FILTER_INDEX = 4;

        private QueryItem m_item;
        private Dictionary<string, DateTopicMap> m_dateTopicMaps = new Dictionary<string, DateTopicMap>();

        internal FieldTopicMap(QueryItem item)
        {
            m_item = item;
        }

        internal void addTopic(Topic topic)
        {
            // Strings 2 to 4 of the topic are the field name, modifier and filter. emptyToNull
            // makes an empty and a missing modifier or filter the same, so both give one key and
            // one query field.
            QueryField field = new QueryField
            {
                Name = topic.Values.GetValue(FIELD_INDEX) as string,
                Modifier = emptyToNull(topic.Values.GetValue(MODIFIER_INDEX) as string),
                Filter = emptyToNull(topic.Values.GetValue(FILTER_INDEX) as string)
            };
            string key = field.buildKey();

            DateTopicMap dateTopicMap;
            // The first topic for a key creates the date map and adds the field to the item, so
            // the query never lists the same field twice for this item.
            if (!m_dateTopicMaps.TryGetValue(key, out dateTopicMap))
            {
                dateTopicMap = new DateTopicMap(field);
                m_dateTopicMaps.Add(key, dateTopicMap);
                m_item.Fields.Add(field);
            }
            dateTopicMap.addTopic(topic);
        }

        /// <summary>
        /// The date map of the returned field; empty when the field was not asked for.
        /// </summary>
        public DateTopicMap getDateTopicMap(QueryField field)
        {
            DateTopicMap dateTopicMap;
            if (!m_dateTopicMaps.TryGetValue(field.buildKey(), out dateTopicMap))
            {
                // An unknown field gets a new map that is not stored, so lookups in it find no
                // topic instead of throwing.
                dateTopicMap = new DateTopicMap(field);
            }
            return dateTopicMap;
        }

        public TopicList getAllTopics()
        {
            TopicList topics = new TopicList();
            getAllTopics(topics);
            return topics;
        }

        public void getAllTopics(TopicList topics)
        {
            foreach (DateTopicMap dateTopicMap in m_dateTopicMaps.Values)
            {
                dateTopicMap.getAllTopics(topics);
            }
        }

        private static string emptyToNull(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
