/*
 * Owner-draws a non-editable combo list so each ImageComboItem shows its image as a square at the
 * left, followed by its text; other items are drawn as text alone.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// A drop-down list that draws each ImageComboItem with its image before its text.
    /// </summary>
    public class ImageCombo : ComboBox
    {
        public ImageCombo()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The combo can ask to draw index -1 when there is no item; then only the background
            // and focus rectangle are drawn.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                ImageComboItem imageItem = item as ImageComboItem;
                int textLeft = e.Bounds.Left + 2;
                if (imageItem != null && imageItem.Image != null)
                {
                    // The image is a square two pixels smaller than the row: a 16-pixel row gives
                    // a 14x14 image at Left+1 and text at Left+18.
                    int size = e.Bounds.Height - 2;
                    e.Graphics.DrawImage(imageItem.Image, e.Bounds.Left + 1, e.Bounds.Top + 1, size, size);
                    textLeft += size + 2;
                }
                using (Brush brush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(item.ToString(), e.Font, brush, textLeft, e.Bounds.Top + 1);
                }
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
