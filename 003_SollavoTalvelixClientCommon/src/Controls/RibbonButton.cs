using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixClientCommon.Controls
{
    /// <summary>
    /// Button of a ribbon-like tab strip: IsPressed keeps it drawn pressed while its page is shown;
    /// IsFlat draws it without the raised border.
    /// </summary>
    public class RibbonButton : Button
    {
        private bool m_isFlat = false;
        private bool m_isPressed = false;

        [Category("RibbonButton")]
        [Browsable(true)]
        public bool IsFlat
        {
            get { return m_isFlat; }
            set
            {
                m_isFlat = value;
                FlatStyle = m_isFlat ? FlatStyle.Flat : FlatStyle.Standard;
            }
        }

        [Category("RibbonButton")]
        [Browsable(true)]
        public bool IsPressed
        {
            get { return m_isPressed; }
            set
            {
                m_isPressed = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_isPressed)
            {
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            }
        }
    }
}
