namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// One filter of the advanced options list. Title is shown ("Name: value"); Value is its text in the
    /// filter parameter: "Name: value", or for a cell reference Name: "&amp;A1 so that the filter becomes
    /// a string expression.
    /// </summary>
    public class FilterItem
    {
        public FilterItem(string name, string value, bool isLiteral)
        {
            Name = name == null ? string.Empty : name.Trim().Trim('"');
            IsLiteral = isLiteral;
            Title = string.Format("{0}: {1}", Name, value);
            Value = isLiteral ? Title : string.Format("{0}: \"&{1}", Name, value);
        }

        public string Name { get; private set; }

        public string Title { get; private set; }

        public string Value { get; private set; }

        public bool IsLiteral { get; private set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
