/*
 * Builds a modal dialog for composing an identifier string of name=value pairs separated by
 * semicolons for one data definition, and loads an existing string back into its inputs. The
 * constructor groups the definition's non-hidden identifiers by Type, or by Name when Type is
 * empty, in a case-insensitive SortedList. It then calls createControls to lay out one labelled
 * input per group, mapIdentifier to fill those inputs from the incoming string, and
 * setOkButtonState to enable or disable OK. Every input change rebuilds the result through
 * buildIdentifier, which reads each enabled control. When any value is a cell reference, the
 * result becomes a quoted string expression with the references joined in by &. Reference buttons
 * and their hidden text boxes are linked to the combos they sit beside by name through
 * m_referencedControls, and the ranking check box disables the rank inputs so that they drop out
 * of the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixComAddin.Controls;

namespace Sollavo.TalvelixComAddin.Forms
{
    /// <summary>
    /// Generic dialog form for creating a data identifier from the list of available identifiers 
    /// </summary>
    public class GenericDataIdentifierForm : Form
    {
        /// <summary>
        /// Rank type names that start with these prefixes get an up or down arrow icon in
        /// populateRankTypesList; the prefix test ignores case.
        /// </summary>
        private const string TOP_BY = "TopBy";
        private const string BOTTOM_BY = "BottomBy";

        /// <summary>
        ///  Used to indicate that the combo box has the initial empty entry selected 
        /// </summary>
        public const string DEFAULT = "<Default>";

        /// <summary>
        /// Supplies the identifiers, the rank maximums and MaxRank that createControls reads; it is
        /// set once, in the constructor.
        /// </summary>
        private ApiDataDefinition m_dataDefinition;
        /// <summary>
        /// Seeds the checked state of the "Turn ranking off" box through getInitialRankOnOffState,
        /// so true opens the form with the rank inputs disabled and left out of the result.
        /// </summary>
        private bool m_rankOptional;

        // Maps a category value from each supported identifier to its identifies
        private SortedList<string, ApiIdentifierList> m_categoryIdentifierMap = 
            new SortedList<string, ApiIdentifierList>(StringComparer.InvariantCultureIgnoreCase);

        // Maps the category values to the controls that represent them
        private Dictionary<string, Control> m_controls = new Dictionary<string, Control>(StringComparer.InvariantCultureIgnoreCase);

        // Maps control names to controls that may be referenced by another control.
        private Dictionary<string, string> m_referencedControls = new Dictionary<string, string>();

        /// <summary>
        /// Filled by the constructor from the incoming identifier string through
        /// TalvelixFormulaParams.FromIdentifierString.
        /// </summary>
        private TalvelixFormulaParams m_currentIdentifier = new TalvelixFormulaParams();

        /// <summary>
        /// Read in createControls, where InstrumentQueryType is used as a position in the
        /// InstrumentType available values to pick that combo's default.
        /// </summary>
        private Preferences m_preferences;
        /// <summary>
        /// Shows the full text of a highlighted rank type entry beside the list in
        /// imageCombo_DrawItem.
        /// </summary>
        private ToolTip m_toolTip = new ToolTip();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="title">Use this title string or if empty, create one by appending ' Data Identifier' to the dataDefintion's displayName.</param>
        /// <param name="dataDefinition"></param>
        /// <param name="currentIdentifier"></param>
        /// <param name="rankOptional"></param>
        public GenericDataIdentifierForm(string title, ApiDataDefinition dataDefinition, string currentIdentifier, bool rankOptional = false)
        {
            // The designer setup runs first so that buttonOk and buttonCancel exist before
            // createControls moves them and setOkButtonState toggles OK.
            InitializeComponent();
            m_dataDefinition = dataDefinition;
            TalvelixFormulaParams.FromIdentifierString(m_currentIdentifier, currentIdentifier, TalvelixFormulaParams.TextBoxValueIsLiteral(currentIdentifier));

            // Create a title unless a non-null title has been supplied at form creation
            if(!String.IsNullOrEmpty(title))
            {
                this.Text = title;
            }
            else
            {
                this.Text = String.Format("{0} Data Identifier", dataDefinition.DisplayName);
            }

            m_rankOptional = rankOptional;

            m_preferences = Preferences.getInstance();

            // Hidden identifiers get no group and so no control. Because the map ignores case,
            // types that differ only in case share one group. Example: two identifiers with Type
            // INSTRUMENT and one named Rank with no Type give the groups INSTRUMENT (two entries)
            // and Rank (one entry).
            foreach (ApiIdentifier id in dataDefinition.SupportedIdentifiers.Identifiers)
            {
                if (!id.Hidden.Value)
                {
                    string category = id.Type;
                    if (String.IsNullOrEmpty(category))
                    {
                        category = id.Name;
                    }

                    ApiIdentifierList group = null;

                    if (!m_categoryIdentifierMap.TryGetValue(category, out group))
                    {
                        group = new ApiIdentifierList();
                        m_categoryIdentifierMap.Add(category, group);
                    }

                    group.Add(id);
                }
            }

            // Order matters here. mapIdentifier looks controls up in m_controls, which
            // createControls fills, and setOkButtonState must run after the incoming values are
            // loaded so that OK reflects them.
            createControls();
            // currentIdentifier must not be null, because mapIdentifier calls StartsWith on it.
            mapIdentifier(currentIdentifier);
            setOkButtonState();
        }

        private void GenericDataIdentifierForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The resulting identifier string to supply to the API.
        /// </summary>
        public String IdentifierResult
        {
            get
            {
                // Rebuilt from the current control state on every read rather than cached, so it
                // always matches what the dialog shows.
                return buildIdentifier(); 
            }
        }

        /// <summary>
        /// Test to ensure that a valid identifier is not custom built.
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        protected virtual bool isValidIdentifier(string identifier)
        {
            bool isValid = false;
                       
            // Returns false for a null or empty string and for a string that is a single part
            // starting with Rank=, so a rank alone never enables OK. Example: "Rank=3" is invalid
            // while "Rank=3;RankType=TopBy" is valid. Split always returns at least one element,
            // so any non-empty string reaches the Rank test.
            if (!string.IsNullOrEmpty(identifier))
            {
                string[] parts = identifier.Split(new char[] { ';' });
                if (parts.Length > 0)
                {
                    isValid = true;

                    // Invalid case Rank=x where there is no identifier specified
                    if (parts.Length == 1 && parts[0].StartsWith("Rank=", StringComparison.OrdinalIgnoreCase))
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        private void textControl_TextChanged(Object sender, EventArgs e)
        {
            // Any edit re-runs buildIdentifier through setOkButtonState, keeping OK in step with
            // the typed value.
            setOkButtonState();
        }

        private void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            setOkButtonState();
        }


        private void imageCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            setOkButtonState();
            
            // Expects the sender to be an ImageCombo whose selected entry is an ImageComboItem,
            // which is how populateRankTypesList fills it.
            ImageComboItem item = (ImageComboItem)((ImageCombo)sender).SelectedItem;

            GenericRankDisplayItem rankItem = item.Item as GenericRankDisplayItem;
            // When the chosen rank type carries a maximum, the Rank stepper's upper bound is set
            // to it. The lookup needs a category keyed Rank in m_controls. With categories keyed
            // Rank and RankType, Rank sorts first, so the stepper is already registered when
            // populateRankTypesList first selects an item and raises this event.
            if (rankItem != null && rankItem.RankMaximum != null)
            {
                NumericUpDownControl rankControl = (NumericUpDownControl)m_controls["Rank"];

                rankControl.Maximum = rankItem.RankMaximum.MaximumRanking;
            }
        }

        private void imageCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The index is -1 when there is no item to draw, for example when the list is empty,
            // so nothing is painted.
            if (e.Index == -1) return;
                
            var sent = sender as ImageCombo;

            ImageComboItem item = sent.Items[e.Index] as ImageComboItem;
            if (item != null)
            {
                GenericRankDisplayItem rankItem = item.Item as GenericRankDisplayItem;
                if (rankItem != null)
                {
                    string toDraw = rankItem.ToString();

                    // Highlight the selected item name so user can see if it has been truncated
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        // The tool tip is placed from the item's bounds, offset by the item width,
                        // so the full name stays readable when the list cuts it off.
                        m_toolTip.Show(toDraw, this, new System.Drawing.Point(e.Bounds.X + e.Bounds.Width, e.Bounds.Y));
                    }

                    // Only the text is drawn, in black at the top-left of the item bounds, over
                    // the standard background, which carries the selection highlight.
                    e.DrawBackground();
                    e.Graphics.DrawString(toDraw, e.Font, Brushes.Black, new Point(e.Bounds.X, e.Bounds.Y));
                }
            }
        }

        private void buttonRef_ModeChanged(object sender, EventArgs e)
        {
            // The sender is the ReferenceButton whose mode was toggled; setCellReferenceMode then
            // swaps which of the paired combo and text box is visible.
            setCellReferenceMode(sender as ReferenceButton);
        }

        private void buttonRef_CellReferenceChanged(Object sender, StringEventArgs e)
        {
            ReferenceButton button = sender as ReferenceButton;
            // Two lookups are made. The button name maps to the control it sits beside, and that
            // control's name plus _text maps to its hidden reference text box. Example:
            // buttonRefSeverity gives combo_Severity, and combo_Severity_text gives
            // textBoxRefSeverity.
            String textControlName = m_referencedControls[m_referencedControls[button.Name] + "_text"];
            Control[] controls = Controls.Find(textControlName, false);

            if (controls.Length > 0 && controls[0] is TextBox)
            {
                TextBox textBox = controls[0] as TextBox;

                // The picked cell reference written here is what getComboValue reads later while
                // the button is in reference mode.
                textBox.Text = e.Value;
            }
        }

        private void disableRankCheckBox_CheckChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // setRankOnOffState finds the stepper through the check box's entry in
            // m_referencedControls.
            setRankOnOffState(cb);
        }

        private void createControls()
        {
            // Layout starts at (12, 9). Each row puts its label at x 12 and its input 72 pixels
            // further right, and rows are 25 pixels apart. nextTabIndex grows in row order, so Tab
            // follows the layout.
            Point nextLocation = new Point(12, 9);            
            int nextTabIndex = 1;
            bool rankTypesChecked = false;


            // Create controls for each non hidden identifier using the category as the key. 
            foreach (string category in m_categoryIdentifierMap.Keys)
            {
                string c = category;
                ApiIdentifierList group = m_categoryIdentifierMap[c];

                // if group is empty skip the category, we should never see this at the moment
                // as no categories ever get created without an instance of one / their values.
                if (group.Identifiers.Length > 0)
                {
                    // Only the first identifier of a group decides the label and the kind of
                    // input; the other identifiers in a larger group matter here only through the
                    // category name.
                    ApiIdentifier id = group.Identifiers[0];
                    // A group of one is labelled by its identifier's Name and a larger group by
                    // its category. The label is then title-cased, so INSTRUMENT becomes
                    // Instrument.
                    string label = c;
                    if (group.Identifiers.Length == 1)
                    {
                        label = id.Name;
                    }

                    label = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(label.ToLower());

                    // A single identifier whose DisplayName differs from its Name is labelled with
                    // DisplayName exactly as given, with no title-casing.
                    if (group.Identifiers.Length == 1 && id.DisplayName != id.Name)
                    {
                        label = id.DisplayName;
                    }

                    Control control = null;

                    Label controlLabel = new Label();

                    // Labels sit 2 pixels lower than their input so they line up with its text,
                    // and they end in an ellipsis beyond 70 pixels.
                    controlLabel.Location = new Point(nextLocation.X, nextLocation.Y + 2);
                    controlLabel.Name = "label_" + c;
                    controlLabel.TabIndex = 2;
                    controlLabel.Text = label + ":";
                    controlLabel.AutoEllipsis = true;
                    controlLabel.Size = new Size(70, 13);

                    // A RankType identifier with no rank maximums gets neither a label nor a
                    // control; the same test at the bottom of the loop skips adding the control.
                    if (!id.Name.Equals("RankType", StringComparison.OrdinalIgnoreCase) ||
                        m_dataDefinition.RankMaximums.Count != 0)
                    {
                        Controls.Add(controlLabel);
                    }


                    // The name tests ignore case. Rank gets a numeric stepper, and RankType gets a
                    // rank type image list when rank maximums exist. Identifiers with no available
                    // values get a free text box, and all others get a drop-down of their
                    // available values.
                    if (id.Name.Equals("Rank", StringComparison.OrdinalIgnoreCase))
                    {
                        NumericUpDownControl numberSelectControl = new NumericUpDownControl();

                        numberSelectControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        numberSelectControl.AutoSize = true;
                        numberSelectControl.CellReference = "";
                        numberSelectControl.Location = new System.Drawing.Point(nextLocation.X + 72, nextLocation.Y);
                        int max = m_dataDefinition.MaxRank;
                        //
                        // A value less than 0 indicates that the maximum rank was not defined by the API (i.e. not for IBASE)
                        // 20 is a sensible maximum for all other data types.
                        //
                        if (max < 0)
                        {
                            max = 20;
                        }
                        // Example: a MaxRank of 50 gives a range of 1 to 50, and a MaxRank of -1
                        // gives 1 to 20. The selected rank type can later change the upper bound
                        // in imageCombo_SelectedValueChanged.
                        numberSelectControl.Maximum = max;
                        numberSelectControl.Minimum = 1;
                        numberSelectControl.Name = "upDown_" + c;
                        numberSelectControl.Size = new System.Drawing.Size(121, 22);
                        numberSelectControl.TabIndex = nextTabIndex++;
                        numberSelectControl.Value = 1;

                        // With a null parameter this call leaves the stepper at 1.
                        populateUpDownStepper(numberSelectControl, null);

                        control = numberSelectControl;

                        // Add a check box to facilitate no rank to be passed to the API
                        CheckBox cb = new CheckBox();
                        cb.Location = new System.Drawing.Point(numberSelectControl.Location.X + numberSelectControl.Size.Width + 5, nextLocation.Y);
                        // The state is set before the handler is attached, so no event fires here;
                        // the disabled state is applied in the fix-up loop once all controls
                        // exist.
                        cb.Checked = getInitialRankOnOffState();
                        cb.TabIndex = nextTabIndex++;
                        cb.Text = "Turn ranking off";
                        // Get data def identifier and append so we know which identifier control is associated with the default value checkbox
                        cb.Name = "disableRank_" + c; 
                        cb.CheckStateChanged += new EventHandler(disableRankCheckBox_CheckChanged);

                        // Use the referenced control name for switcing enable disable - see #26287
                        m_referencedControls.Add(cb.Name, numberSelectControl.Name);
                        Controls.Add(cb);
                    }
                    else if (id.Name.Equals("RankType", StringComparison.OrdinalIgnoreCase))
                    {
                        if (m_dataDefinition.RankMaximums.Count > 0)
                        {
                            // An owner-drawn, fixed-height drop-down list, so the user can pick
                            // only from the listed rank types.
                            ImageCombo options = new ImageCombo();

                            options.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            options.DrawMode = DrawMode.OwnerDrawFixed;
                            options.DropDownStyle = ComboBoxStyle.DropDownList;
                            options.FormattingEnabled = true;
                            options.Location = new System.Drawing.Point(nextLocation.X + 72, nextLocation.Y);
                            options.Name = "imageCombo_" + c;
                            options.Size = new System.Drawing.Size(230, 22);
                            options.TabIndex = nextTabIndex++;
                            options.SelectedValueChanged += new EventHandler(imageCombo_SelectedValueChanged);


                            // No preset rank type is passed, so the first entry (None when
                            // present) is selected. This raises SelectedValueChanged, which
                            // applies that entry's rank maximum to the stepper.
                            populateRankTypesList(options, m_dataDefinition.RankMaximums, null);

                            control = options;

                            // Replaces the title-cased label text; the label object is already on
                            // the form, so the new text is what shows.
                            controlLabel.Text = "Rank Type:";
                            Point cbRefButtonLocation = options.Location;
                            cbRefButtonLocation.Offset(options.Width + 5, 0);
                            // The button takes the next tab index. createReferenceTextBox ignores
                            // its tabIndex argument and copies the combo's own index instead, so
                            // nextTabIndex is not advanced for the text box.
                            createReferenceButton(options, c, controlLabel.Text, nextTabIndex++);
                            createReferenceTextBox(options, c, nextTabIndex);
                        }
                        else
                        {
                            // No rank maxims defined so remove rank type from supported identifiers
                            rankTypesChecked = true;
                        }
                    }
                    else if (id.AvailableValues.Count == 0) // Assume free text control
                    {
                        // Typed text starting with = is treated as a cell reference by
                        // buildIdentifier; any other text is a literal.
                        TextIdentifierControl text = new TextIdentifierControl();

                        text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        text.AutoSize = true;
                        text.CellRefBoxPrompt = "Please select a cell which contains a " + label + " identifier";
                        text.CellRefBoxTitle = "Select " + label;
                        text.Identifier = "";
                        text.Location = new System.Drawing.Point(nextLocation.X + 72, nextLocation.Y);
                        text.Size = new System.Drawing.Size(276, 22);
                        text.Name = "text_" + c;
                        text.TabIndex = nextTabIndex++;
                        text.IdentifierTextChanged += new EventHandler(textControl_TextChanged);

                        control = text;
                    }
                    else
                    {
                        ComboBox options = new ComboBox();
                        
                        options.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        options.FormattingEnabled = true;
                        options.Location = new System.Drawing.Point(nextLocation.X + 72, nextLocation.Y);
                        options.Size = new System.Drawing.Size(230, 22);
                        options.Name = "combo_" + c;
                        options.TabIndex = nextTabIndex++;
                        options.SelectedIndexChanged += new EventHandler(comboBox_SelectedValueChanged);

                        string selected = null;

                        // Set the default value so there is at least some setting to be associated with the control 
                        if (id.Name.Equals("InstrumentType", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only InstrumentType gets a preferred default, taken by position from
                            // the preferences. A position at or past the value count is ignored,
                            // and populateComboBoxList then falls back to the first value.
                            if (m_preferences != null && m_preferences.InstrumentQueryType < id.AvailableValues.Count)
                            {
                                selected = id.AvailableValues[m_preferences.InstrumentQueryType].Name;
                            }
                        }

                        // The SelectedIndexChanged handler is attached before the list is filled,
                        // so presetting the index already runs setOkButtonState. The combo is not
                        // yet in m_controls at that point, so it is not part of that check.
                        populateComboBoxList(options, id.AvailableValues, selected);

                        control = options;

                        // Every plain combo gets a reference button and a hidden text box, and
                        // getComboValue and setComboValue both need their entries in
                        // m_referencedControls.
                        createReferenceButton(options, c, label, nextTabIndex++);
                        createReferenceTextBox(options, c, nextTabIndex);
                    }

                    if (!m_controls.ContainsKey(c))
                    {
                        if (!id.Name.Equals("RankType", StringComparison.OrdinalIgnoreCase) ||
                            m_dataDefinition.RankMaximums.Count != 0)
                        {
                            // Only a control that is actually placed advances the row position, so
                            // a skipped RankType leaves no gap.
                            nextLocation.Y += 25;
                            m_controls.Add(c, control);
                            Controls.Add(control);
                        }
                    }
                }
            }

            // The map's comparer ignores case, so this removes a category keyed RankType in any
            // casing. Once it is gone, buildIdentifier and mapIdentifier no longer treat it as a
            // category with a control.
            if (rankTypesChecked)
            {
                // remove
                m_categoryIdentifierMap.Remove("RANKTYPE");
            }

            // This cannot be done above otherwise ranking cb will override this setting
            // Fix up chckboxs next
            foreach (Control control in Controls)
            {
                if (control is CheckBox)
                {
                    CheckBox cb = control as CheckBox;
                    if (cb.Name.StartsWith("disableRank", StringComparison.OrdinalIgnoreCase))
                    {
                        setRankOnOffState(cb);
                    }
                }
            }

            m_toolTip = new ToolTip();

            // Ensure the sizing of the dialogue box is responsive to the number of controls added.    
            buttonOk.Location = new System.Drawing.Point(buttonOk.Location.X, nextLocation.Y + 15);
            buttonOk.TabIndex = nextTabIndex++;

            buttonCancel.Location = new System.Drawing.Point(buttonCancel.Location.X, nextLocation.Y + 15);
            buttonCancel.TabIndex = nextTabIndex++;

            this.Height = nextLocation.Y + 75;
        }

        private string buildIdentifier()
        {
            string identifier = string.Empty;
            string value = string.Empty;

            // Preserve the insert order so the output sring identifier remains stable across API calls.
            Dictionary<string, KeyValuePair<string, Boolean>> selected = new Dictionary<string, KeyValuePair<string, Boolean>>();
            bool atleastOneUsedCellRef = false; // a quotation test on the leadin value

            // Iterate over the controls collection (which has the id value used as the key) then
            // use that to rerieve the value from every valid control instance for which its not empty.
            foreach (string id in m_controls.Keys)
            {
                Control control = m_controls[id];

                // Include controls that are not disabled, including any numerics, numbers are also text
                if (control.Enabled)
                {
                    bool isCellReference = false;

                    value = string.Empty;

                    if (control is TextIdentifierControl)
                    {
                        TextIdentifierControl textControl = control as TextIdentifierControl;

                        value = textControl.Text;
                        // A leading = marks the typed text as a cell reference, and the = is
                        // stripped so that the reference itself is joined into the result.
                        isCellReference = isCellReferenceMode(value);

                        if (isCellReference)
                        {
                            value = value.Remove(0, 1); // remove the = symbol
                        }
                    }
                    else if (control is ComboBox)
                    {
                        ComboBox comboBox = control as ComboBox;

                        value = getComboValue(comboBox, out isCellReference);
                    }
                    else if (control is NumericUpDownControl)
                    {
                        NumericUpDownControl numberControl = control as NumericUpDownControl;

                        if (numberControl.CellReferenceMode)
                        {
                            isCellReference = true;
                            value = numberControl.CellReference;
                        }
                        else
                        {
                            // Formats the stepper value with no decimals, so 5 gives "5". A zero
                            // value would format as an empty string and be dropped at the check
                            // below.
                            value = String.Format("{0:#}", numberControl.Value);
                        }
                    }

                    if (!string.IsNullOrEmpty(value))
                    {
                        if (isCellReference)
                        {
                            atleastOneUsedCellRef = true;
                        }

                        selected.Add(id, new KeyValuePair<string, Boolean>(value, isCellReference));
                    }
                }
            }

            if (selected.Count > 0)
            {
                StringBuilder builder = new StringBuilder();

                // When any value is a cell reference, the whole identifier becomes a quoted string
                // expression. It opens with a quote here, and the pieces below close and reopen
                // that quote around each reference.
                if (atleastOneUsedCellRef)
                {
                    builder.Append(@"""");
                }

                int itemCount = 0;

                // Example: Rank 5 as a literal plus RankType as reference C3 gives
                // "Rank=5;RankType="&C3. With the reference on Rank and TopBy as the rank type
                // instead, the result is "Rank="&C3&";RankType=TopBy". Literals stay inside the
                // quoted text, and references are joined in with &.
                foreach (string key in selected.Keys)
                {
                    KeyValuePair<string, Boolean> item = selected[key];

                    value = item.Key;

                    // #13447
                    // Need to surround string literals with ampersands wherever cell references are detected
                    //
                    if (item.Value)
                    {
                        // #17820 use some brackets by comma separating the literal strings
                        value = string.Format(@"{0}" + value + @"{1}", @"""&", itemCount < selected.Count - 1 ? @"&""" : "");
                    }
                    else
                    {
                        // A literal closes the quote only when it is the last item and a reference
                        // was used; earlier literals stay inside the open quote.
                        value = string.Format(@"{0}{1}", value, atleastOneUsedCellRef && itemCount == selected.Count - 1 ? @"""" : "");
                    }

                    string converted = key;

                    // If singleton get the actual identifier name
                    if (m_categoryIdentifierMap.ContainsKey(key))
                    {
                        ApiIdentifierList id = m_categoryIdentifierMap[key];

                        if (id.Identifiers.Length == 1)
                        {
                            converted = id.Identifiers[0].Name;
                        }
                    }

                    // A key exactly equal to "Instrument" (the comparison is case-sensitive) is
                    // written as ANY. Any other key is written as the resolved identifier name or
                    // as the category itself.
                    builder.Append(string.Format("{0}={1}", converted == "Instrument" ? "ANY" : converted, value));

                    // Semicolons go between pairs only, never after the last one.
                    if (itemCount < selected.Count - 1)
                    {
                        builder.Append(";");
                    }

                    itemCount++;
                }

                identifier = builder.ToString();
            }

            // Returns an empty string when no enabled control has a value, and isValidIdentifier
            // treats that as invalid.
            return identifier;
        }

        // selected the identifiers we want
        private void mapIdentifier(string identifier)
        {
            // One leading and one trailing quote are stripped, which undoes the wrapping that
            // buildIdentifier adds around cell-reference results; any inner quotes and & are left
            // for ParamValueDescriptor.
            if (identifier.StartsWith(@"""")) // first char is a double quote, do we still need this
            {
                identifier = identifier.Remove(0, 1);
            }
            
            if (identifier.EndsWith(@"""")) // last char is a double quote, do we still need this
            {
                identifier = identifier.Remove(identifier.Length - 1, 1);
            }

            if (!String.IsNullOrWhiteSpace(identifier))
            {
                // Example: "Rank=3;RankType=TopBy" gives two pairs. A part with no =, such as
                // "ABC", is assigned to the alphabetically first category. Only the text between
                // the first and second = is kept, so a value that contains = is cut there.
                string[] parts = identifier.Split(new char[] { ';' });// get each formulae param pair (if any)

                foreach (string part in parts)
                {
                    string[] descriptors = part.Split(new char[] { '=' });// get the name of formulae param + value pair

                    string value = null; // formulae param value
                    string key = null; // formulae param name

                    if (descriptors.Length == 1)
                    {
                        value = descriptors[0].Trim();
                        if (m_categoryIdentifierMap.Count > 0)
                        {
                            key = m_categoryIdentifierMap.Keys[0];
                        }
                    }
                    else if (descriptors.Length > 1)
                    {
                        value = descriptors[1].Trim();
                        string name = descriptors[0].Trim();

                        // The name is matched against each group's identifiers; if none matches,
                        // the name itself is tried as a category key.
                        key = findIdentifierCategory(name);

                        // This will find the instance control F2 drop down for RATINGS DEFAULTS
                        if (String.IsNullOrEmpty(key))
                        {
                            key = name;
                        }
                    }

                    // This means we have a valid name=value pair and not a useless pair like ,=
                    if (!String.IsNullOrEmpty(key))
                    {
                        // ParamValueDescriptor decides whether the value is a literal or a cell
                        // reference, and its Value is what is used for references.
                        ParamValueDescriptor param = new ParamValueDescriptor(value);
                        bool isLiteral = param.IsLiteral;

                        // Pairs whose key is not a category are ignored. This lookup relies on
                        // every remaining category having a control in m_controls.
                        if (m_categoryIdentifierMap.ContainsKey(key))
                        {
                            Control control = m_controls[key];

                            if (control is TextIdentifierControl)
                            {
                                TextIdentifierControl textControl = control as TextIdentifierControl;

                                if (!isLiteral)
                                {
                                    // just read C23
                                    textControl.Text = String.Format("={0}", param.Value);
                                }
                                else
                                {
                                    // just read "ABC"
                                    textControl.Text = value;
                                }
                            }
                            else if (control is ComboBox)
                            {
                                ComboBox comboBox = control as ComboBox;

                                // A literal selects the matching entry by name. A reference
                                // switches on the combo's reference button and fills its text box.
                                setComboValue(comboBox, isLiteral ? value : param.Value, !isLiteral);
                            }
                            else if (control is NumericUpDownControl)
                            {
                                NumericUpDownControl numberControl = control as NumericUpDownControl;

                                if (!isLiteral)
                                {
                                    numberControl.CellReference = param.Value;
                                }
                                else
                                {
                                    Decimal decimalValue = 1;
                                    Decimal newValue = numberControl.Minimum;
                                    // Example: with a range of 1 to 20, "7" sets 7, while "50" or
                                    // "abc" set 1.
                                    if (Decimal.TryParse(value, out decimalValue) &&
                                        decimalValue <= numberControl.Maximum && decimalValue >= numberControl.Minimum)
                                    {
                                        newValue = decimalValue;
                                    }

                                    // out of range or unreadable values fall back to the lowest value
                                    numberControl.Value = newValue;
                                }
                            }
                        }

                        // Are not mapping the instrument field here because its in another window.
                    }
                }
            }
        }

        private string getComboValue(ComboBox comboBox, out bool cellReference)
        {
            string value = string.Empty;
            cellReference = false;

            // Both the _button and _text entries must exist for this combo, as
            // createReferenceButton and createReferenceTextBox add them; without them the
            // dictionary lookup throws KeyNotFoundException.
            string buttonName = m_referencedControls[comboBox.Name + "_button"];
            string textBoxName = m_referencedControls[comboBox.Name + "_text"];
            Control[] matches = Controls.Find(buttonName, false);

            if (matches.Length > 0)
            {
                ReferenceButton button = matches[0] as ReferenceButton;

                matches = Controls.Find(textBoxName, false);

                if (matches.Length > 0)
                {
                    TextBox textBox = matches[0] as TextBox;

                    // In reference mode the text box contents are returned and flagged as a
                    // reference. Otherwise the selected entry's Name is returned, or, for a rank
                    // type entry, its RankType.
                    if (button.CellReferenceMode)
                    {
                        cellReference = true;
                        value = textBox.Text;
                    }
                    else
                    {
                        Object selection = comboBox.SelectedItem;

                        if (selection != null)
                        {
                            object item = selection;

                            if (selection is ImageComboItem)
                            {
                                item = (selection as ImageComboItem).Item;
                            }

                            if (item is ApiAvailableValue)
                            {
                                ApiAvailableValue v = item as ApiAvailableValue;
                                value = v.Name; // API accepts default name as arugment then defaults to first available value in the rannk list
                            }
                            else if (item is GenericRankDisplayItem)
                            {
                                GenericRankDisplayItem itemToAdd = item as GenericRankDisplayItem;

                                // No longer necessary to exclude the "None" as a rank value
                                if (itemToAdd.ToString() != DEFAULT)
                                {
                                    // An entry shown as DEFAULT yields an empty value and so is
                                    // left out of the identifier.
                                    value = itemToAdd.RankMaximum.RankType;
                                }                                
                            }
                        }
                    }
                }
            }

            return value;
        }

        //
        // For Rank and RankType manadatory as this is called in methods that assume there is a value to populate. 
        // refactor to keep restricted cases together rather than allowing values for RR_... when for RR_QPQ_PRICED, invalid state which will not be re-pulled if Ref is off and very confusing for users.
        // Ref 26304
        //
        private void setComboValue(ComboBox comboBox, string value, Boolean cellReference)
        {
            // In reference mode the button is switched on and the reference is written to its
            // hidden text box; otherwise the entry with the matching name is selected.
            if (cellReference)
            {
                string buttonName = m_referencedControls[comboBox.Name + "_button"];
                string textBoxName = m_referencedControls[comboBox.Name + "_text"];
                Control[] matches = Controls.Find(buttonName, false);

                if (matches.Length > 0)
                {
                    ReferenceButton button = matches[0] as ReferenceButton;
                    button.CellReferenceMode = true;
                    matches = Controls.Find(textBoxName, false);

                    if (matches.Length > 0)
                    {
                        TextBox textBox = matches[0] as TextBox;

                        textBox.Text = value;
                    }
                }
            }
            else
            {
                selectComboBoxValue(comboBox, value);
            }
        }

        // Scan for the group key for the identifier name (used in category ID |name pairs)
        private String findIdentifierCategory(string identifierName)
        {
            // Lazy. Somewaht slow but reliable in that we can search for either verbose or shorthand names
            String category = String.Empty;

            // A linear scan in sorted key order: the first group whose list finds the name wins,
            // and an empty string means that no group matched.
            foreach (string c in m_categoryIdentifierMap.Keys)
            {
                ApiIdentifierList list = m_categoryIdentifierMap[c];

                if (list.Find(identifierName) != null)
                {
                    category = c;
                    break;
                }
            }

            return category;
        }

        private bool isCellReferenceMode(string text)
        {
            // Only a leading = counts; null and empty text are not references.
            return !String.IsNullOrEmpty(text) && text.StartsWith("=");
        }

        private void createReferenceButton(Control referencedControl, string category, string menuText, int tabIndex)
        {
            Point location = referencedControl.Location;

            // The button is placed 5 pixels to the right of the control. Two links are recorded:
            // buttonRef plus the category maps to the control's name, and the control's name plus
            // _button maps to the button's name. Dictionary.Add rejects duplicate keys, so
            // registering the same category twice would throw.
            location.Offset(referencedControl.Width + 5, 0);

            ReferenceButton referenceButton = new ReferenceButton();
            referenceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            referenceButton.AutoSize = true;
            referenceButton.CellRefBoxPrompt = "Please select a cell which contains a valid " + menuText.ToLower() + ".";
            referenceButton.CellRefBoxTitle = "Select " + menuText;
            referenceButton.CellReferenceMode = false;
            referenceButton.ControlsMenuText = menuText;
            referenceButton.Location = location;
            referenceButton.Name = "buttonRef" + category;
            referenceButton.Size = new System.Drawing.Size(41, 23);
            referenceButton.TabIndex = tabIndex;
            referenceButton.CellReferenceChanged += new EventHandler<StringEventArgs>(buttonRef_CellReferenceChanged);
            referenceButton.ModeChanged += new EventHandler(buttonRef_ModeChanged);

            m_referencedControls.Add(referenceButton.Name, referencedControl.Name);
            m_referencedControls.Add(referencedControl.Name + "_button", referenceButton.Name);
            Controls.Add(referenceButton);
        }

        private void createReferenceTextBox(Control referencedControl, string category, int tabIndex)
        {
            Point location = referencedControl.Location;
            TextBox textBox = new TextBox();

            textBox.Anchor = referencedControl.Anchor;
            // The text box overlays the control exactly, copying its location, size, anchor and
            // tab index, and it starts hidden until setCellReferenceMode swaps the two. Its links
            // mirror the button's: textBoxRef plus the category maps to the control, and the
            // control's name plus _text maps to the text box.
            textBox.Location = location;
            textBox.Name = "textBoxRef" + category;
            textBox.Size = referencedControl.Size;
            textBox.TabIndex = referencedControl.TabIndex;
            textBox.Visible = false;
            textBox.ForeColor = AddinHelper.REFERENCE_COLOUR;

            m_referencedControls.Add(textBox.Name, referencedControl.Name);
            m_referencedControls.Add(referencedControl.Name + "_text", textBox.Name);
            Controls.Add(textBox);
        }

        private void setCellReferenceMode(ReferenceButton buttonRef)
        {
            // Resolves the control the button stands beside, then that control's text box, and
            // shows only one of the two: the text box in reference mode, the control otherwise.
            string controlName = m_referencedControls[buttonRef.Name.Replace("_button", "")];
            Control[] matches = Controls.Find(controlName, false);

            if (matches.Length > 0)
            {
                Control control = matches[0];
                string textBoxName = m_referencedControls[control.Name + "_text"];
                matches = Controls.Find(textBoxName, false);

                if (matches.Length > 0)
                {
                    TextBox textbox = matches[0] as TextBox;

                    textbox.Visible = buttonRef.CellReferenceMode;
                    control.Visible = !buttonRef.CellReferenceMode;
                }
            }
        }

        private void setOkButtonState()
        {
            // Rebuilds the whole identifier on each call, and buttonOk is enabled only when
            // isValidIdentifier accepts it.
            bool isValid = isValidIdentifier(IdentifierResult);

            buttonOk.Enabled = isValid;
        }

        private void selectComboBoxValue(ComboBox comboBox, string selectedValue)
        {
            // Matches case-insensitively against an available value's Name or a rank entry's
            // RankType and selects the first hit. With no match, or an empty value, the current
            // selection stays.
            if (!string.IsNullOrEmpty(selectedValue))
            {
                int index = 0;
                string value = string.Empty;

                foreach (object item in comboBox.Items)
                {
                    if (item is ApiAvailableValue)
                    {
                        ApiAvailableValue apiValue = item as ApiAvailableValue;
                        value = apiValue.Name;
                    }
                    else if (item is ImageComboItem)
                    {
                        ImageComboItem comboItem = item as ImageComboItem;

                        GenericRankDisplayItem gen = comboItem.Item as GenericRankDisplayItem;

                        value = gen.RankMaximum.RankType;
                    }

                    if (value.Equals(selectedValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        comboBox.SelectedIndex = index;
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }

        private void selectImageComboBoxValue(ComboBox comboBox, string selectedValue)
        {
            if (!string.IsNullOrEmpty(selectedValue))
            {
                int index = 0;

                // Every item must be an ApiAvailableValue, because the foreach casts each one;
                // otherwise the matching rules are the same as in selectComboBoxValue.
                foreach (ApiAvailableValue availableValue in comboBox.Items)
                {
                    if (availableValue.Name.Equals(selectedValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        comboBox.SelectedIndex = index;
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }

        //It is possible to have two methods to do simlar things but we are passing it individual controls and not the container.
        private void populateComboBoxList(ComboBox comboBox, List<ApiAvailableValue> availableValues, string selectedValue)
        {
            // Adds every value in order, and if several names match, the last one stays selected.
            // When nothing matches, the first entry is chosen; createControls builds a combo only
            // for identifiers that have available values, so that entry exists. A null list leaves
            // the combo empty.
            bool isSelected = false;

            if (availableValues != null)
            {
                foreach (ApiAvailableValue availableValue in availableValues)
                {
                    int index = comboBox.Items.Add(availableValue);

                    if (!string.IsNullOrEmpty(selectedValue))
                    {
                        if (availableValue.Name.Equals(selectedValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            comboBox.SelectedIndex = index; // preset combo index
                            isSelected = true;
                        }
                    }
                }

                // If there are no items to select so set the first available value. required for SEVERITY on RR_QPQ_CRITERIA
                if (!isSelected)
                {
                    comboBox.SelectedIndex = 0; // preset combo index
                }
            }
        }

        private void populateUpDownStepper(NumericUpDownControl upDownControl, TalvelixFormulaParam param)
        {
            // A null parameter or an empty value leaves the stepper unchanged. Convert.ToInt32
            // throws FormatException on non-numeric literal text. Negative numbers are ignored and
            // large ones are capped, so 35 with a maximum of 20 becomes 20. References go to
            // CellReference instead.
            if (param != null && !string.IsNullOrEmpty(param.Value))
            {
                if (param.IsLiteral)
                {
                    int number = Convert.ToInt32(param.Value);

                    if (number > -1)
                    {
                        upDownControl.Value = Math.Min(upDownControl.Maximum, number);
                    }
                }
                else
                {
                    upDownControl.CellReference = param.Value;
                }
            }
        }

        private void populateRankTypesList(ImageCombo imageCombo, RankMaximumSet rankMaximums, TalvelixFormulaParam rankType)
        {
            bool isSelected = false;

            // The None entry, when the set has one, is listed first. Each rank maximum that is not
            // marked hidden and is permitted for the shared client type is then added, with an
            // arrow icon for the TopBy or BottomBy prefixes.
            RankMaximum none = rankMaximums.findRankMaximum("None");

            if (none != null)
            {
                ImageComboItem noneItem = null;

                noneItem = new ImageComboItem();
                noneItem.Item = new GenericRankDisplayItem(none);

                imageCombo.Items.Add(noneItem);
            }

            string shared = null;

            // When SharedData is null, ClientTypePermitted is asked about a null client type.
            if (AddinHelper.SharedData != null)
            {
                shared = AddinHelper.SharedData.ClientType;
            }

            foreach (RankMaximum rankMaximum in rankMaximums.Values)
            {
                // Do not add rank on the basis of a maximum until this range has been converted in the DB
                if (rankMaximum.Hidden != null)
                {
                    if (rankMaximum.Hidden.Value)
                    {
                        continue;
                    }
                }

                // Check against the client type just like other API commands, AddinHelper.ClientType not loaded yet - could use getter here.
                if (rankMaximum.ClientTypePermitted(shared))
                {
                    string value = rankMaximum.RankType;
                    Image img = null;                    
                    if (value.StartsWith(TOP_BY, StringComparison.InvariantCultureIgnoreCase))
                    {
                        img = Resources.up;
                    }
                    else if (value.StartsWith(BOTTOM_BY, StringComparison.InvariantCultureIgnoreCase))
                    {
                        img = Resources.down;
                    }

                    ImageComboItem item = new ImageComboItem();

                    GenericRankDisplayItem r = new GenericRankDisplayItem(rankMaximum);

                    item.Image = img;
                    item.Item = r;

                    int index = imageCombo.Items.Add(item);

                    // A literal rankType selects its matching entry. Otherwise the first entry is
                    // selected at the end, and that selection raises SelectedValueChanged.
                    if (rankType != null && rankType.IsLiteral && !string.IsNullOrEmpty(rankType.Value))
                    {
                        if (value.Equals(rankType.Value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            imageCombo.SelectedIndex = index; // preset combo index
                            isSelected = true;
                        }
                    }
                }
            }

            if (!isSelected && imageCombo.Items.Count > 0)
            {
                imageCombo.SelectedIndex = 0; // select the none item and select the changed value event on index 0
            }
        }

        // The form decides whether to instantiate this cb in its on/off state.
        private Boolean getInitialRankOnOffState()
        {
            // True means the form opens with ranking turned off.
            return m_rankOptional;
        }

        private void setRankOnOffState(CheckBox cb)
        {
            // The check box's entry names the stepper it controls. Checking the box disables the
            // stepper and the rank type list and greys the list's text; buildIdentifier skips
            // disabled controls, so both drop out of the result. If the stepper is not found,
            // nothing changes, not even the list.
            string name = m_referencedControls[cb.Name];
            Control[] matches = Controls.Find(name, false);

            if (matches.Length > 0)
            {
                matches[0].Enabled = !cb.Checked; // Disable the rank control

                matches = Controls.Find("imageCombo_RankType", false);
                if (matches.Length > 0)
                {
                    matches[0].Enabled = !cb.Checked;
                    if (matches[0] is ComboBox)
                    {
                        ComboBox ct = matches[0] as ComboBox;

                        ct.ForeColor = ct.Enabled ? System.Drawing.Color.Black : System.Drawing.Color.Gray;
                    }
                }
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The controls added in createControls belong to Controls and are disposed together
            // with the form by base.Dispose.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericDataIdentifierForm));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(297, 117);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(61, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(230, 117);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(61, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // GenericDataIdentifierForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(370, 152);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenericDataIdentifierForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GenericDataIdentifierForm";
            this.Load += new System.EventHandler(this.GenericDataIdentifierForm_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// OK is enabled only by setOkButtonState. createControls moves both buttons below the last
        /// generated row, and they close the dialog with OK or Cancel.
        /// </summary>
        private System.Windows.Forms.Button buttonOk;

        private System.ComponentModel.IContainer components;

        #endregion
    }

}
