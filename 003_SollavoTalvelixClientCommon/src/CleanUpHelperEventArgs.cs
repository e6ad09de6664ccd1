using System;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// One step or failure reported by CleanUpHelper.
    /// </summary>
    public class CleanUpHelperEventArgs : EventArgs
    {
        private string m_message;

        public CleanUpHelperEventArgs(string message)
        {
            m_message = message;
        }

        public string Message
        {
            get { return m_message; }
        }
    }
}
