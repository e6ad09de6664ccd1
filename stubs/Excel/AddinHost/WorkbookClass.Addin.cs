// Excel stand-in, add-in part (h009): the workbook members an add-in calls (title, saved state, its window).
namespace Microsoft.Office.Interop.Excel
{
    public partial class WorkbookClass
    {
        private string m_title;
        private bool m_saved = true;
        private WindowClass m_window;

        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        public bool Saved
        {
            get { return m_saved; }
            set { m_saved = value; }
        }

        public Windows Windows
        {
            // Each workbook has one window here; Excel lets a workbook open further windows of
            // itself.
            get { return new WindowsClass(Window); }
        }

        internal WindowClass Window
        {
            get
            {
                if (m_window == null)
                {
                    m_window = new WindowClass(this);
                }
                return m_window;
            }
        }
    }
}
