/*
 * Draws a button whose right SPLIT_WIDTH pixels hold a separator line and a down arrow. A left
 * mouse-up in that strip opens SplitMenuStrip instead of the normal press handling. ShowSplit
 * turns the drawing, the hit test and the extra preferred width on or off together, and repaints
 * when set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// A button with a drop-down arrow at its right: a click on the arrow opens SplitMenuStrip, a click
    /// elsewhere is a normal Click.
    /// </summary>
    public class SplitButton : Button
    {
        private const int SPLIT_WIDTH = 16;

        private bool m_showSplit = true;

        public ContextMenuStrip SplitMenuStrip { get; set; }

        public bool ShowSplit
        {
            get { return m_showSplit; }
            set
            {
                m_showSplit = value;
                Invalidate();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);
            if (m_showSplit)
            {
                size.Width += SPLIT_WIDTH;
            }
            return size;
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // The base handler, which raises Click for a Button, is skipped here, so an arrow
            // click only opens the menu; X is relative to the button, e.g. with Width 100 the
            // strip is X 84 to 99.
            if (m_showSplit && SplitMenuStrip != null && mevent.Button == MouseButtons.Left && mevent.X >= Width - SPLIT_WIDTH)
            {
                SplitMenuStrip.Show(this, new Point(0, Height));
                return;
            }
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (m_showSplit)
            {
                int x = Width - SPLIT_WIDTH;
                pevent.Graphics.DrawLine(SystemPens.ButtonShadow, x, 4, x, Height - 5);
                int middle = Height / 2;
                // A downward triangle 7 pixels wide and 4 high, with its points at x+4 to x+11
                // from the separator line.
                Point[] arrow = { new Point(x + 4, middle - 2), new Point(x + 11, middle - 2), new Point(x + 7, middle + 2) };
                pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, arrow);
            }
        }
    }
}
