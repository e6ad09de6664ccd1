using System.Drawing;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// An item of an ImageCombo: the object shown (by its text) with an image; PreferredIndex orders the list.
    /// </summary>
    public class ImageComboItem
    {
        public object Item { get; set; }

        public Image Image { get; set; }

        public int PreferredIndex { get; set; }

        public override string ToString()
        {
            return Item == null ? string.Empty : Item.ToString();
        }
    }
}
