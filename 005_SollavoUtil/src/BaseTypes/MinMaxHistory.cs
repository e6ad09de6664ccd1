using System;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Keeps the smallest and largest of the values tracked. Before any value is tracked MaxValue
    /// is float.MinValue and MinValue is float.MaxValue.
    /// </summary>
    public class MinMaxHistory
    {
        private float m_minValue = float.MaxValue;
        private float m_maxValue = float.MinValue;

        /// <summary>
        /// The date says when the value was seen; only the value is kept.
        /// </summary>
        public void track(DateTime date, float value)
        {
            m_minValue = Math.Min(m_minValue, value);
            m_maxValue = Math.Max(m_maxValue, value);
        }

        public float MinValue
        {
            get { return m_minValue; }
        }

        public float MaxValue
        {
            get { return m_maxValue; }
        }
    }
}
