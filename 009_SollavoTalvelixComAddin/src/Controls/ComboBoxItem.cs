namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// The remembered selection of an identifier combo: the index of a history item, or -1 and the free text typed.
    /// </summary>
    public class ComboBoxItem
    {
        public ComboBoxItem()
            : this(-1, string.Empty)
        {
        }

        public ComboBoxItem(int selectedIndex, string text)
        {
            SelectedIndex = selectedIndex;
            Text = text;
        }

        public int SelectedIndex { get; set; }

        public string Text { get; set; }
    }
}
