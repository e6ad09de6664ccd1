/*
 * Records, for one data date, which instruments were updated and when, and collects those records
 * by date. DataUpdateInfo keeps one InstrumentUpdateInfo per DXLID, holding the one with the
 * newest LastUpdateDate. That holds both when items are added directly and when XmlSerializer
 * assigns InstrumentUpdates. DataUpdateInfoList keys DataUpdateInfo objects by DataDate, replacing
 * any earlier entry for the same date. It exposes them as an XML Items list and as an enumerable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;

namespace Sollavo.TalvelixApiCommon
{
    public class DataUpdateInfo
    {
        private DateTime m_dataDate;
        private DataType m_dataType;
        private String m_updateDataType;
        private DateTime m_lastUpdateDate;

        // using a dictionary for better deletion performance if a new entry upsets an old one
        private Dictionary<String, InstrumentUpdateInfo> m_instrumentUpdateMap = new Dictionary<String, InstrumentUpdateInfo>();

        public DataUpdateInfo()
        { 
        }

        public DataUpdateInfo(DateTime dataDate, String updateDataType, DateTime lastUpdateDate)
        {
            m_dataDate = dataDate;
            m_updateDataType = updateDataType;
            m_lastUpdateDate = lastUpdateDate;
        }

        /// <summary>
        /// Stores the enum's name in UpdateDataType and leaves the obsolete DataType property at
        /// its default.
        /// </summary>
        public DataUpdateInfo(DateTime dataDate, DataType dataType, DateTime lastUpdateDate) 
            : this(dataDate, dataType.ToString(), lastUpdateDate)
        {
        }

        [XmlAttribute("DataDate")]
        public DateTime DataDate
        {
            get { return m_dataDate; }
            set { m_dataDate = value; }
        }

        [XmlAttribute("DataType")]
        [Obsolete("Replaced by UpdateDataType")]
        public DataType DataType
        {
            get { return m_dataType; }
            set { m_dataType = value; }
        }

        [XmlAttribute("UpdateDataType")]
        public String UpdateDataType
        {
            get { return m_updateDataType; }
            set { m_updateDataType = value; }
        }
        
        [XmlAttribute("LastUpdatedDate")]
        public DateTime LastUpdateDate
        {
            get { return m_lastUpdateDate; }
            set { m_lastUpdateDate = value; }
        }

        [XmlElement(ElementName = "InstrumentUpdateInfo")]
        public InstrumentUpdateInfo[] InstrumentUpdates
        {
            get 
            {
                // A snapshot array in the dictionary's enumeration order. Changing the array does
                // not change the map.
                InstrumentUpdateInfo[] array = new InstrumentUpdateInfo[m_instrumentUpdateMap.Count];
                int index = 0;

                foreach (InstrumentUpdateInfo updateInfo in m_instrumentUpdateMap.Values)
                {
                    array[index++] = updateInfo;
                }

                return array;
            }
            set { 
            
                // The map is rebuilt through Add, so duplicate DXLIDs in the XML collapse to the
                // entry with the latest LastUpdateDate.
                m_instrumentUpdateMap = new Dictionary<String, InstrumentUpdateInfo>();

                if (value != null)
                {
                    for (int index = 0; index < value.Length; index++)
                    {
                        Add(value[index]);
                    }
                }
            }
        }

        public void Add(InstrumentUpdateInfo updateInfo)
        {
            InstrumentUpdateInfo oldRow;

            // A stored row is replaced only when the new one is strictly newer. With a stored
            // 10:00 update, an 11:00 one replaces it, while another 10:00 or 09:00 one is dropped.
            if (m_instrumentUpdateMap.TryGetValue(updateInfo.DXLID, out oldRow))
            {
                if (oldRow.LastUpdateDate < updateInfo.LastUpdateDate)
                {
                    m_instrumentUpdateMap.Remove(oldRow.DXLID);
                    m_instrumentUpdateMap.Add(updateInfo.DXLID, updateInfo);
                }
            }
            else
            {
                m_instrumentUpdateMap.Add(updateInfo.DXLID, updateInfo);
            }
        }
    }

    public class DataUpdateInfoList : IEnumerable<DataUpdateInfo>
    {
        /// <summary>
        /// Keyed by DataDate, so the list holds at most one DataUpdateInfo per exact date and time.
        /// </summary>
        private Dictionary<DateTime, DataUpdateInfo> m_dataUpdateInfoList = new Dictionary<DateTime, DataUpdateInfo>();

        public DataUpdateInfoList()
        { 
        }

        public void Clear()
        {
            m_dataUpdateInfoList.Clear();
        }
        
        public void Add(DataUpdateInfo dataUpdateInfo)
        {
            // The last object added for a date wins, whatever its update dates are.
            if (m_dataUpdateInfoList.ContainsKey(dataUpdateInfo.DataDate))
            {
                m_dataUpdateInfoList.Remove(dataUpdateInfo.DataDate);
            }

            m_dataUpdateInfoList.Add(dataUpdateInfo.DataDate, dataUpdateInfo);
        }

        public void Remove(DateTime dataDate)
        {
            // Removing a date that is not present does nothing.
            if (m_dataUpdateInfoList.ContainsKey(dataDate))
            {
                m_dataUpdateInfoList.Remove(dataDate);
            }
        }

        public void Remove(DataUpdateInfo dataUpdateInfo)
        {
            Remove(dataUpdateInfo.DataDate);
        }

        public DataUpdateInfo Find(DateTime dataDate)
        {
            // Returns null when the date is not present.
            DataUpdateInfo result = null;

            if (m_dataUpdateInfoList.ContainsKey(dataDate))
            {
                result = m_dataUpdateInfoList[dataDate];
            }

            return result;
        }

        [XmlIgnore]
        public int Count
        {
            get { return m_dataUpdateInfoList.Count; }
        }

        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public List<DataUpdateInfo> Items
        {
            get 
            {
                // A new list on each read. Changing it does not change the collection.
                List<DataUpdateInfo> list = new List<DataUpdateInfo>(m_dataUpdateInfoList.Count);

                foreach (DataUpdateInfo updateInfo in m_dataUpdateInfoList.Values)
                {
                    list.Add(updateInfo);
                }

                return list;
            }
            set 
            {
                // Unlike Add, a repeated DataDate in the assigned list makes Dictionary.Add throw
                // ArgumentException.
                m_dataUpdateInfoList = new Dictionary<DateTime, DataUpdateInfo>();

                foreach (DataUpdateInfo updateInfo in value)
                {
                    m_dataUpdateInfoList.Add(updateInfo.DataDate, updateInfo);
                }
            }
        }

        #region IEnumerable<DataUpdateInfo> Members

        public IEnumerator<DataUpdateInfo> GetEnumerator()
        {
            // Enumerates in the dictionary's order, which is not sorted by date.
            return m_dataUpdateInfoList.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_dataUpdateInfoList.Values.GetEnumerator();
        }

        #endregion
    }
}
