/*
 * Builds a two-level tree of namespaces and their fields from the method definition named in
 * m_methodName. Fields are filtered by instrument type, permission and search text. Selection and
 * ticking are reported through SelectionChange and CheckedChange. Each rebuild goes through
 * showFields, which remembers ticked and selected fields by FieldName and restores them on the new
 * nodes. Code that changes the tree itself turns events off with m_eventsEnabled, and m_checking
 * keeps the Checked writes of uncheckAll and tree_AfterCheck from cascading. While
 * FieldConfig.getInstance(false) is null the tree stays empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// The field tree of the pane: the namespaces of a method from the field config, each with the fields the user is
    /// permitted to see. A field is chosen by selecting it, several by ticking them (MultiFields). A search box above
    /// the tree shows only the fields whose names contain the text typed.
    /// </summary>
    public class TreeViewEx : UserControl
    {
        private TextBox m_searchBox;
        private TreeView m_tree;
        private string m_methodName;
        private InstrumentType m_applicableType = InstrumentType.Any;
        private bool m_eventsEnabled = true;
        /// <summary>
        /// True while this class writes Checked itself; tree_AfterCheck then returns at once, so
        /// those writes neither cascade nor raise CheckedChange.
        /// </summary>
        private bool m_checking;

        public event EventHandler<TreeViewEventArgs> SelectionChange;
        public event EventHandler<TreeViewEventArgs> CheckedChange;

        public TreeViewEx()
        {
            m_searchBox = new TextBox();
            m_searchBox.Dock = DockStyle.Top;
            // Every change of the search text rebuilds the tree while keeping the current ticks
            // and selection.
            m_searchBox.TextChanged += delegate { showFields(true); };
            m_tree = new TreeView();
            m_tree.Dock = DockStyle.Fill;
            m_tree.CheckBoxes = true;
            m_tree.HideSelection = false;
            m_tree.AfterSelect += tree_AfterSelect;
            m_tree.AfterCheck += tree_AfterCheck;
            Controls.Add(m_tree);
            Controls.Add(m_searchBox);
        }

        /// <summary>
        /// When set, choosing a field (Find) unticks the ticked fields first.
        /// </summary>
        public bool AllowAutoDeselect { get; set; }

        /// <summary>
        /// The instrument type the fields are shown for: Equity hides the bond namespaces and Bond the equity ones.
        /// </summary>
        public InstrumentType ApplicableType
        {
            get { return m_applicableType; }
            set { m_applicableType = value; }
        }

        /// <summary>
        /// False while the pane changes the tree itself: no SelectionChange or CheckedChange then.
        /// </summary>
        public bool EventsEnabled
        {
            get { return m_eventsEnabled; }
            set { m_eventsEnabled = value; }
        }

        public TreeView Tree
        {
            get { return m_tree; }
        }

        public TreeNodeEx SelectedNode
        {
            get { return m_tree.SelectedNode as TreeNodeEx; }
        }

        /// <summary>
        /// The ticked fields, in tree order.
        /// </summary>
        public List<TreeNodeEx> MultiFields
        {
            get
            {
                List<TreeNodeEx> fields = new List<TreeNodeEx>();
                // Only the second level is scanned, so a ticked namespace node is never returned,
                // only nodes whose Property is an ApiProperty.
                foreach (TreeNode namespaceNode in m_tree.Nodes)
                {
                    foreach (TreeNode node in namespaceNode.Nodes)
                    {
                        if (node.Checked && node is TreeNodeEx && ((TreeNodeEx)node).Property is ApiProperty)
                        {
                            fields.Add((TreeNodeEx)node);
                        }
                    }
                }
                return fields;
            }
        }

        /// <summary>
        /// Fills the tree with the namespaces and permitted fields of the method. With clearSearch the search text and
        /// the ticks go; otherwise the ticked and selected fields still shown stay chosen.
        /// </summary>
        public void ShowMethodFields(string methodName, bool clearSearch)
        {
            m_methodName = methodName;
            // Emptying a non-empty box fires the TextChanged handler, which already rebuilds the
            // tree, so returning here avoids building it twice.
            if (clearSearch && m_searchBox.Text.Length > 0)
            {
                m_searchBox.Text = string.Empty;
                return;
            }
            // With clearSearch false the current ticks and selection carry over; with true and an
            // already empty box the tree is rebuilt with nothing chosen.
            showFields(!clearSearch);
        }

        public void ClearSearch()
        {
            m_searchBox.Text = string.Empty;
        }

        /// <summary>
        /// Selects the field fieldName of the namespace namespaceName (the method's default namespace when not found by
        /// name); null when the tree has no such field.
        /// </summary>
        public TreeNodeEx Find(string namespaceName, string fieldName, bool select)
        {
            // A match in the named namespace wins at once; otherwise the first field of that name
            // in tree order is kept. E.g. with namespaces A and B both holding Price, asking for B
            // returns B's node and asking for C returns A's.
            TreeNodeEx found = null;
            foreach (TreeNode namespaceNode in m_tree.Nodes)
            {
                ApiDataDefinition definition = ((TreeNodeEx)namespaceNode).Property as ApiDataDefinition;
                bool namespaceMatches = definition != null && string.Equals(definition.Namespace, namespaceName, StringComparison.OrdinalIgnoreCase);
                foreach (TreeNode node in namespaceNode.Nodes)
                {
                    ApiProperty property = ((TreeNodeEx)node).Property as ApiProperty;
                    // A later match in the named namespace may replace a fallback, but one
                    // fallback never replaces another.
                    if (property != null && string.Equals(property.Name, fieldName, StringComparison.OrdinalIgnoreCase)
                        && (namespaceMatches || found == null))
                    {
                        found = (TreeNodeEx)node;
                        if (namespaceMatches)
                        {
                            break;
                        }
                    }
                }
                if (found != null && namespaceMatches)
                {
                    break;
                }
            }

            if (found != null && select)
            {
                // Unticking comes first so only the found field stays chosen; uncheckAll raises no
                // CheckedChange, but setting SelectedNode raises SelectionChange when events are
                // enabled.
                if (AllowAutoDeselect)
                {
                    uncheckAll();
                }
                m_tree.SelectedNode = found;
                found.EnsureVisible();
            }

            return found;
        }

        /// <summary>
        /// The fields chosen: the ticked ones, else the selected one.
        /// </summary>
        public List<ApiProperty> GetSelectedProperties()
        {
            List<ApiProperty> properties = new List<ApiProperty>();
            foreach (TreeNodeEx node in MultiFields)
            {
                properties.Add((ApiProperty)node.Property);
            }
            // The selected node counts only when nothing is ticked and it is a field rather than a
            // namespace.
            if (properties.Count == 0 && SelectedNode != null && SelectedNode.Property is ApiProperty)
            {
                properties.Add((ApiProperty)SelectedNode.Property);
            }
            return properties;
        }

        /// <summary>
        /// The namespaces of the chosen fields (each once), or of the selected namespace node.
        /// </summary>
        public List<ApiDataDefinition> GetSelectedNamespaces()
        {
            List<ApiDataDefinition> namespaces = new List<ApiDataDefinition>();
            List<TreeNodeEx> nodes = MultiFields;
            // MultiFields builds a new list on each read, so adding the selected node here leaves
            // the tree untouched.
            if (nodes.Count == 0 && SelectedNode != null)
            {
                nodes.Add(SelectedNode);
            }
            foreach (TreeNodeEx node in nodes)
            {
                // A field maps to its parent namespace node, a selected namespace node to itself;
                // Contains keeps each definition in the result once.
                TreeNodeEx namespaceNode = (node.Property is ApiProperty ? node.Parent : node) as TreeNodeEx;
                ApiDataDefinition definition = namespaceNode != null ? namespaceNode.Property as ApiDataDefinition : null;
                if (definition != null && !namespaces.Contains(definition))
                {
                    namespaces.Add(definition);
                }
            }
            return namespaces;
        }

        /// <summary>
        /// No field ticked or selected, every namespace collapsed.
        /// </summary>
        public void ResetViewStates()
        {
            // The caller's setting is saved and restored in finally, so a call made with events
            // already off does not turn them back on.
            bool eventsEnabled = m_eventsEnabled;
            m_eventsEnabled = false;
            try
            {
                uncheckAll();
                m_tree.SelectedNode = null;
                m_tree.CollapseAll();
            }
            finally
            {
                m_eventsEnabled = eventsEnabled;
            }
        }

        private void showFields(bool keepChoice)
        {
            // Events stay off for the whole rebuild, so clearing, re-adding, re-ticking and
            // re-selecting raise no SelectionChange or CheckedChange.
            bool eventsEnabled = m_eventsEnabled;
            m_eventsEnabled = false;
            // Choices are remembered by FieldName because Nodes.Clear discards the old nodes.
            List<string> ticked = new List<string>();
            string selected = null;
            if (keepChoice)
            {
                foreach (TreeNodeEx node in MultiFields)
                {
                    ticked.Add(node.FieldName);
                }
                selected = SelectedNode != null ? SelectedNode.FieldName : null;
            }

            m_tree.BeginUpdate();
            try
            {
                m_tree.Nodes.Clear();
                ApiMethodDefinition method = string.IsNullOrEmpty(m_methodName) || FieldConfig.getInstance(false) == null
                    ? null : AddinHelper.GetMethodDefinition(m_methodName);
                if (method == null || method.DataDefinitions == null)
                {
                    return;
                }

                string search = m_searchBox.Text.Trim();
                foreach (ApiDataDefinition definition in method.DataDefinitions)
                {
                    if (!isApplicable(definition))
                    {
                        continue;
                    }

                    TreeNodeEx namespaceNode = new TreeNodeEx(string.IsNullOrEmpty(definition.DisplayName) ? definition.Namespace : definition.DisplayName);
                    namespaceNode.Property = definition;
                    // Fields sort case-insensitively by label. Each key is the label, a low
                    // separator character and the FieldName, so two fields sharing a label both
                    // appear, while an identical label and FieldName pair is added once. The
                    // separator also sorts "Price" before "Price date".
                    SortedList<string, TreeNodeEx> fields = new SortedList<string, TreeNodeEx>(StringComparer.OrdinalIgnoreCase);
                    foreach (ApiProperty property in definition.Properties.Values)
                    {
                        if (!AddinHelper.IsPermitted(method, property))
                        {
                            continue;
                        }
                        string text = displayName(property);
                        // A field passes when its label or its Name contains the search text,
                        // ignoring case.
                        if (search.Length > 0 && text.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0
                            && property.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            continue;
                        }
                        TreeNodeEx node = new TreeNodeEx(text);
                        node.Property = property;
                        // Fields of the method's default namespace keep their Name; others take
                        // Namespace plus the part of Name after its last dot. E.g. Name "X.Rate"
                        // in namespace Bond gives "Bond.Rate", and a Name without a dot is used
                        // whole.
                        node.FieldName = string.Equals(definition.Namespace, method.DefaultDefinitionNamespace, StringComparison.OrdinalIgnoreCase)
                            ? property.Name : string.Format("{0}.{1}", definition.Namespace, property.Name.Substring(property.Name.LastIndexOf('.') + 1));
                        node.Checked = ticked.Contains(node.FieldName);
                        if (!fields.ContainsKey(text + "\u0001" + node.FieldName))
                        {
                            fields.Add(text + "\u0001" + node.FieldName, node);
                        }
                    }
                    // A namespace left with no field after permission and search filtering is not
                    // added.
                    if (fields.Count == 0)
                    {
                        continue;
                    }
                    foreach (TreeNodeEx node in fields.Values)
                    {
                        namespaceNode.Nodes.Add(node);
                        if (node.FieldName == selected)
                        {
                            m_tree.SelectedNode = node;
                        }
                    }
                    m_tree.Nodes.Add(namespaceNode);
                    // Namespaces open on their own during a search, so matches are visible, and
                    // when the method defines only one namespace.
                    if (search.Length > 0 || method.DataDefinitions.Length == 1)
                    {
                        namespaceNode.Expand();
                    }
                }
            }
            finally
            {
                m_tree.EndUpdate();
                m_eventsEnabled = eventsEnabled;
            }
        }

        private bool isApplicable(ApiDataDefinition definition)
        {
            // Namespace and DataType are joined so either can hold the marker. The test is a
            // case-insensitive substring: Equity drops any definition containing "Bond", Bond
            // drops any containing "Equit". Any other type keeps every definition.
            string name = (definition.Namespace ?? string.Empty) + " " + (definition.DataType ?? string.Empty);
            switch (m_applicableType)
            {
                case InstrumentType.Equity:
                    return name.IndexOf("Bond", StringComparison.OrdinalIgnoreCase) < 0;
                case InstrumentType.Bond:
                    return name.IndexOf("Equit", StringComparison.OrdinalIgnoreCase) < 0;
                default:
                    return true;
            }
        }

        private static string displayName(ApiProperty property)
        {
            // An exception from the lookup, or an empty name, falls back to the property's Name,
            // so one bad label does not stop the tree being built.
            try
            {
                string name = AddinHelper.GetPropertyDisplayName(property);
                return string.IsNullOrEmpty(name) ? property.Name : name;
            }
            catch (Exception)
            {
                return property.Name;
            }
        }

        private void uncheckAll()
        {
            m_checking = true;
            try
            {
                foreach (TreeNode namespaceNode in m_tree.Nodes)
                {
                    // Namespace nodes are cleared as well as their fields.
                    namespaceNode.Checked = false;
                    foreach (TreeNode node in namespaceNode.Nodes)
                    {
                        node.Checked = false;
                    }
                }
            }
            finally
            {
                m_checking = false;
            }
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_eventsEnabled && SelectionChange != null)
            {
                SelectionChange(this, e);
            }
        }

        private void tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (m_checking)
            {
                return;
            }
            // ticking a namespace ticks (or unticks) all its fields
            if (!(((TreeNodeEx)e.Node).Property is ApiProperty))
            {
                // m_checking stops the child writes from re-entering this handler, so one
                // CheckedChange is raised, for the namespace node itself.
                m_checking = true;
                try
                {
                    foreach (TreeNode node in e.Node.Nodes)
                    {
                        node.Checked = e.Node.Checked;
                    }
                }
                finally
                {
                    m_checking = false;
                }
            }
            if (m_eventsEnabled && CheckedChange != null)
            {
                CheckedChange(this, e);
            }
        }
    }
}
