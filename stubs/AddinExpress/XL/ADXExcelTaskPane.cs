// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.XL
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Base of a task pane: a form docked into the host window, under a header that carries its caption and
    /// a close button. Before it is first shown ADXBeforeTaskPaneShow is raised; Show() raises it again.
    /// </summary>
    public class ADXExcelTaskPane : Form
    {
        private IntPtr m_hostHandle = IntPtr.Zero;
        private Panel m_frame;

        public event ADXBeforeTaskPaneShowEventHandler ADXBeforeTaskPaneShow;
        public event ADXCloseButtonClickEventHandler ADXCloseButtonClick;

        /// <summary>The handle of the host window the pane is docked in.</summary>
        internal IntPtr HostHandle
        {
            get { return m_hostHandle; }
        }

        /// <summary>Shows the pane: ADXBeforeTaskPaneShow first, then the pane becomes visible.</summary>
        public new virtual void Show()
        {
            OnADXBeforeTaskPaneShow();
            Visible = true;
        }

        protected virtual void OnADXBeforeTaskPaneShow()
        {
            ADXBeforeTaskPaneShowEventHandler handler = ADXBeforeTaskPaneShow;
            if (handler != null)
            {
                handler(this, new ADXBeforeTaskPaneShowEventArgs());
            }
        }

        /// <summary>
        /// Docks the pane into the host window (in a frame with a header that carries its caption and close button)
        /// and shows it the first time.
        /// </summary>
        internal void DockInto(Form host, ADXExcelTaskPanePosition position, bool showHeader, bool closeButton)
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            // the pane is laid out at its designed size; the legacy form scaling would break its anchors when docked
            AutoScale = false;
            m_frame = new Panel();
            m_frame.Width = Width;
            switch (position)
            {
                case ADXExcelTaskPanePosition.Left: m_frame.Dock = DockStyle.Left; break;
                case ADXExcelTaskPanePosition.Top: m_frame.Dock = DockStyle.Top; break;
                case ADXExcelTaskPanePosition.Bottom: m_frame.Dock = DockStyle.Bottom; break;
                default: m_frame.Dock = DockStyle.Right; break;
            }
            Dock = DockStyle.Fill;
            m_frame.Controls.Add(this);
            if (showHeader)
            {
                m_frame.Controls.Add(createHeader(closeButton));
            }
            // the pane fills what the header leaves
            BringToFront();
            if (host != null)
            {
                m_hostHandle = host.Handle;
                host.Controls.Add(m_frame);
                // docked before the host grid, after the host tool strips
                m_frame.SendToBack();
            }
            // the library shows the pane by default; ADXBeforeTaskPaneShow lets the pane decide
            Visible = true;
            OnADXBeforeTaskPaneShow();
        }

        internal void Undock()
        {
            if (m_frame != null && m_frame.Parent != null)
            {
                m_frame.Parent.Controls.Remove(m_frame);
            }
            Dispose();
        }

        /// <summary>Showing or hiding the pane shows or hides its frame in the host window.</summary>
        protected override void SetVisibleCore(bool value)
        {
            if (m_frame != null)
            {
                m_frame.Visible = value;
            }
            base.SetVisibleCore(value);
        }

        private Panel createHeader(bool closeButton)
        {
            Panel header = new Panel();
            header.Dock = DockStyle.Top;
            header.Height = 22;
            header.BackColor = SystemColors.InactiveCaption;
            Label caption = new Label();
            caption.Text = Text;
            caption.Dock = DockStyle.Fill;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            TextChanged += delegate { caption.Text = Text; };
            header.Controls.Add(caption);
            if (closeButton)
            {
                Button close = new Button();
                close.Name = "adxCloseButton";
                close.Text = "x";
                close.Width = 22;
                close.Dock = DockStyle.Right;
                close.FlatStyle = FlatStyle.Flat;
                close.Click += delegate { CloseButtonClick(); };
                header.Controls.Add(close);
            }
            return header;
        }

        /// <summary>The header close button: hides the pane and raises ADXCloseButtonClick.</summary>
        internal void CloseButtonClick()
        {
            Visible = false;
            ADXCloseButtonClickEventHandler handler = ADXCloseButtonClick;
            if (handler != null)
            {
                handler(this, new ADXCloseButtonClickEventArgs());
            }
        }
    }
}
