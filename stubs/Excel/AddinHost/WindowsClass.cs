// Excel stand-in, add-in part (h009): Windows: the windows of a workbook (one each in the stand-in).
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public partial class WindowsClass : Windows
    {
        private readonly WindowClass m_window;

        internal WindowsClass(WindowClass window)
        {
            m_window = window;
        }

        public Window this[object Index]
        {
            get { return m_window; }
        }

        public IEnumerator GetEnumerator()
        {
            return new Window[] { m_window }.GetEnumerator();
        }
    }
}
