using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// A node of the field tree: a namespace (Property is its ApiDataDefinition) or a field (Property is its
    /// ApiProperty and FieldName the text the formula takes, e.g. InstrumentName or Search.DXLID).
    /// </summary>
    public class TreeNodeEx : TreeNode
    {
        public TreeNodeEx(string text)
            : base(text)
        {
        }

        public string FieldName { get; set; }

        public object Property { get; set; }
    }
}
