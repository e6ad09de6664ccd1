/*
 * A collapsible options panel that is shown or hidden from its header link and lets the user pick
 * date, modifier and filter settings for the properties currently selected elsewhere. A caller
 * sets SelectedProperties and then calls HandleSelectionChange. That call works out the modifiers
 * and filters shared by every selected property, fills the combo boxes, and adds or removes the
 * Date, Modifier and Filter entries in cmbOptions. showOptionPanel then shows the one sub-panel
 * that matches the chosen entry. Application_Idle keeps every control's Enabled state in step with
 * the current selections, so the other handlers only change values and visibility. GetSingleDate,
 * GetFilter and GetModifier turn the chosen settings into either literal text or cell-reference
 * expressions, and SetDateOptions, SetFilter and SetModifier load such values back into the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixClientCommon.DataModel;
using System.Text.RegularExpressions;

namespace Sollavo.TalvelixComAddin.Controls
{
    public partial class CollapsiblePanel : UserControl
    {
        /// <summary>
        /// Filter name that is compared against the common filters and against an added filter's
        /// title. Combined with EXCLUDETYPE_CLIENT, it forms the title "EXCLUDE: Client", which
        /// locks the date options to Latest Date.
        /// </summary>
        private const string TYPE_EXCLUDE = "EXCLUDE";
        private const string EXCLUDETYPE_CLIENT = "Client";
        /// <summary>
        /// Indexes into imageList1. They match the designer's keys, where index 3 is the
        /// collapse_down image and index 4 is the expand_up image.
        /// </summary>
        private const int IMG_COLLAPSE = 3;
        private const int IMG_EXPAND = 4;
        /// <summary>
        /// Name of the modifier whose RangeMax is copied into m_maxModifierRange by
        /// HandleSelectionChange. The match ignores case.
        /// </summary>
        private const string INDEX_MODIFIER = "INDEX";

        /// <summary>
        /// Texts of the cmbOptions entries. showOptionPanel compares each entry's ToString with
        /// these, and AddOptionToList and RemoveOptionFromList match on the same strings, so all
        /// three places must agree.
        /// </summary>
        private const string OPTION_DATE = "Date";
        private const string OPTION_MODIFIER = "Modifier";
        private const string OPTION_FILTER = "Filter";

        /// <summary>
        /// Starts collapsed. The flag only affects the controls once the ShowPanel setter runs.
        /// </summary>
        private bool m_showPanel = false;
        private Color m_headerColor = Color.FromArgb(0, 55, 106);
        private Color m_showPanelLabelColor = Color.FromArgb(0, 55, 106);
        private Color m_hidePanelLabelColor = Color.White;
        private string m_showPanelHeaderText = "Show Panel";
        private string m_hidePanelHeaderText = "Hide Panel";
        /// <summary>
        /// Owned by the control. The SelectedProperties setter empties it and copies the caller's
        /// elements in, so later changes to the caller's list do not reach it.
        /// </summary>
        private List<ApiProperty> m_selectedProperties = new List<ApiProperty>();
        /// <summary>
        /// DateTime.MinValue means the date has not been fetched yet. LatestDate and EarliestDate
        /// query again while either cache still holds MinValue, and Reset puts both back to
        /// MinValue.
        /// </summary>
        private DateTime m_earliestDate = DateTime.MinValue;
        private DateTime m_latestDate = DateTime.MinValue;
        /// <summary>
        /// Null when no INDEX modifier applies or when the selected properties do not all have
        /// modifiers.
        /// </summary>
        private int? m_maxModifierRange = null;

        /// <summary>
        /// Raised with null event args every time ShowPanel is assigned outside design mode, even
        /// when the value does not change.
        /// </summary>
        public event EventHandler ShowHideStatusChange;

        public CollapsiblePanel()
        {
            InitializeComponent();
        }

        #region Public Properties

        /// <summary>
        /// HandleSelectionChange overwrites this value, so anything set here lasts only until the
        /// next selection change.
        /// </summary>
        public int? MaxModifierRange
        {
            set { m_maxModifierRange = value; }
            get { return m_maxModifierRange; }
        }

        /// <summary>
        /// The new text is written to the link only while the panel is collapsed, because that is
        /// the state in which this text is shown. Otherwise it waits for the next collapse.
        /// </summary>
        public string ShowPanelHeaderText
        {
            get { return m_showPanelHeaderText; }
            set
            {
                m_showPanelHeaderText = value;
                if (!m_showPanel)
                {
                    lnkShowHide.Text = m_showPanelHeaderText;
                }
            }
        }

        /// <summary>
        /// Mirror of ShowPanelHeaderText. The link is updated only while the panel is expanded.
        /// </summary>
        public string HidePanelHeaderText
        {
            get { return m_hidePanelHeaderText; }
            set
            {
                m_hidePanelHeaderText = value;
                if (m_showPanel)
                {
                    lnkShowHide.Text = m_hidePanelHeaderText;
                }
            }
        }

        public Color HeaderColor
        {
            get { return m_headerColor; }
            set
            {
                m_headerColor = value;
                pnlHeader.BackColor = m_headerColor;
            }
        }

        /// <summary>
        /// In design mode only the flag is stored. At run time the setter hides or shows pnlBody,
        /// restyles the header, resizes the control and raises ShowHideStatusChange.
        /// </summary>
        public bool ShowPanel
        {
            get { return m_showPanel; }
            set
            {
                m_showPanel = value;
                if (!this.DesignMode)
                {
                    pnlBody.Visible = m_showPanel;

                    if (m_showPanel)
                    {
                        lnkShowHide.Text = m_hidePanelHeaderText;
                        pnlHeader.BackColor = m_headerColor;
                        lnkShowHide.LinkColor = m_hidePanelLabelColor;
                        lnkShowHide.ActiveLinkColor = m_hidePanelLabelColor;
                        lnkShowHide.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                        lnkShowHide.ImageIndex = IMG_COLLAPSE;
                        // Expanding always sets a fixed height of 200 pixels, whatever height the
                        // control had before it collapsed.
                        this.Height = 200;
                    }
                    else
                    {
                        lnkShowHide.Text = m_showPanelHeaderText;
                        pnlHeader.BackColor = Color.Transparent;
                        lnkShowHide.LinkColor = m_showPanelLabelColor;
                        lnkShowHide.ActiveLinkColor = m_showPanelLabelColor;
                        lnkShowHide.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
                        lnkShowHide.ImageIndex = IMG_EXPAND;
                        // Collapsing shrinks the control to the header strip, which the designer
                        // sets to 20 pixels high.
                        this.Height = pnlHeader.Height;
                    }

                    if (ShowHideStatusChange != null)
                    {
                        ShowHideStatusChange(this, null);
                    }
                }
            }
        }

        public Color ShowPanelLabelColor
        {
            get { return m_showPanelLabelColor; }
            set { m_showPanelLabelColor = value; }
        }

        public Color HidePanelLabelColor
        {
            get { return m_hidePanelLabelColor; }
            set { m_hidePanelLabelColor = value; }
        }

        /// <summary>
        /// Write-only. After assigning it, call HandleSelectionChange so the combos and option
        /// panels reflect the new properties. Application_Idle reads the list's Count on each idle
        /// pass.
        /// </summary>
        public List<ApiProperty> SelectedProperties
        {
            set
            {
                m_selectedProperties.Clear();
                m_selectedProperties.AddRange(value);
            }
        }

        /// <summary>
        /// Fetched lazily while the user is logged in. The system value is read as an OLE
        /// Automation date number. A null result or any exception, including a failed cast, is
        /// logged and leaves MinValue in place, so the next read tries again.
        /// </summary>
        public DateTime LatestDate
        {
            get
            {
                if (AddinHelper.IsLoggedIn && m_latestDate == DateTime.MinValue)
                {
                    try
                    {
                        object o = AddinHelper.EvaluateSysInfo("LatestDataDate");

                        if (o != null)
                        {
                            m_latestDate = DateTime.FromOADate((double)o);
                            AddinHelper.LogMessage(NSpring.Logging.Level.Debug, "LatestDataDate = {0:dd-MMM-yyyy}", m_latestDate);
                        }
                        else
                        {
                            AddinHelper.LogMessage(NSpring.Logging.Level.Debug, "LatestDataDate is null");
                        }
                    }
                    catch (Exception ex)
                    {
                        AddinHelper.LogError(ex);
                    }
                }
                return m_latestDate;
            }
        }

        /// <summary>
        /// Same lazy fetch-and-cache pattern as LatestDate, using the EarliestDataDate system
        /// value.
        /// </summary>
        public DateTime EarliestDate
        {
            get
            {
                if (AddinHelper.IsLoggedIn && m_earliestDate == DateTime.MinValue)
                {
                    try
                    {
                        object o = AddinHelper.EvaluateSysInfo("EarliestDataDate");

                        if (o != null)
                        {
                            m_earliestDate = DateTime.FromOADate((double)o);
                            AddinHelper.LogMessage(NSpring.Logging.Level.Debug, "EarliestDataDate = {0:dd-MMM-yyyy}", m_earliestDate);
                        }
                        else
                        {
                            AddinHelper.LogMessage(NSpring.Logging.Level.Debug, "EarliestDataDate is null");
                        }
                    }
                    catch (Exception ex)
                    {
                        AddinHelper.LogError(ex);
                    }
                }
                return m_earliestDate;
            }
        }

        /// <summary>
        /// Raised by cmbModifierType_SelectedValueChanged after every change of modifier type,
        /// including a change back to the empty placeholder.
        /// </summary>
        public event EventHandler<ModifierSelectionChangedEventArgs> ModifierSelectionChanged;

        protected virtual void OnModifierSelectionChanged(ModifierSelectionChangedEventArgs e)
        {
            if (ModifierSelectionChanged != null)
            {
                ModifierSelectionChanged(this, e);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Flips the panel state and stores it in the preferences so the choice is remembered, when
        /// a Preferences instance exists.
        /// </summary>
        private void lnkShowHide_MouseClick(object sender, MouseEventArgs e)
        {
            ShowPanel = !m_showPanel;

            if (Preferences.getInstance() != null)
            {
                Preferences.getInstance().ShowAdvancedOptions = m_showPanel;
            }
        }

        private void lnkShowHide_MouseEnter(object sender, EventArgs e)
        {
            lnkShowHide.Cursor = Cursors.Hand;
        }

        private void lnkShowHide_MouseLeave(object sender, EventArgs e)
        {
            lnkShowHide.Cursor = Cursors.Default;
        }

        private void lnkClearAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lstFilter.Items.Clear();
        }

        /// <summary>
        /// Sets up the runtime state. Reference text boxes get the shared reference colour, the
        /// option panel matching cmbOptions is shown, and the range type defaults to Days.
        /// </summary>
        private void CollapsiblePanel_Load(object sender, EventArgs e)
        {
            txtReferenceDate.ForeColor = AddinHelper.REFERENCE_COLOUR;
            txtModifierReference.ForeColor = AddinHelper.REFERENCE_COLOUR;
            txtFilterReference.ForeColor = AddinHelper.REFERENCE_COLOUR;

            showOptionPanel();

            // Selecting index 0 fires cmbRangeType_SelectedIndexChanged. When logged in, that
            // computes the range maximum, which needs a non-null SelectedItem.
            cmbRangeType.SelectedIndex = 0;

            lstFilter.DisplayMember = "Title";

            // From here on, Application_Idle runs whenever the UI thread's message queue empties,
            // which keeps the Enabled states current.
            Application.Idle += new EventHandler(Application_Idle);
            SetSingleDate();
        }

        /// <summary>
        /// Marshals to the UI thread through Invoke when needed. It puts the latest data date into
        /// the single-date picker when logged in and the date is known. In every other case,
        /// including an exception such as a value outside the picker's range, it falls back to the
        /// current time.
        /// </summary>
        private void SetSingleDate()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Threading.ThreadStart(SetSingleDate));
            }
            else
            {
                try
                {
                    if (!DesignMode)
                    {
                        if (AddinHelper.IsLoggedIn)
                        {
                            DateTime ldd = LatestDate;

                            if (ldd > DateTime.MinValue)
                            {
                                dtSingleDate.Value = ldd;
                                // Returning here skips the DateTime.Now fallback below.
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddinHelper.LogError(ex);
                }

                dtSingleDate.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Recomputes Enabled for the option controls from the current selections and does not
        /// raise its own events. Example: with no selected properties, every modifier and filter
        /// input ends up disabled, so Add is disabled as well.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            // Modifier options
            bool modOptionsEnabled = (m_selectedProperties.Count > 0 && cmbModifierType.Items.Count > 0);
            cmbModifierType.Enabled = modOptionsEnabled;
            cmbModifierValue.Enabled = (m_selectedProperties.Count > 0 && cmbModifierValue.Items.Count > 0);
            // Requires SelectedIndex above 0 because index 0 of cmbModifierType is the empty
            // placeholder added by HandleSelectionChange.
            btnModifierReference.Enabled = (modOptionsEnabled && cmbModifierType.SelectedIndex > 0);

            // Filter options
            bool filterOptionsEnabled = (m_selectedProperties.Count > 0 && cmbFilterType.Items.Count > 0);
            cmbFilterType.Enabled = filterOptionsEnabled;
            cmbFilterValue.Enabled = (m_selectedProperties.Count > 0 && cmbFilterValue.Items.Count > 0);
            // cmbFilterType has no placeholder entry, so any non-null selection counts as a chosen
            // filter. GetFilter returns null while this button is disabled.
            btnFilterReference.Enabled = (filterOptionsEnabled && cmbFilterType.SelectedItem != null);
            txtFilterReference.Enabled = (filterOptionsEnabled && cmbFilterType.SelectedItem != null);

            PropertyFilter selectedFilter = cmbFilterType.SelectedItem as PropertyFilter;
            PropertyModifier selectedModifier = cmbModifierType.SelectedItem as PropertyModifier;

            txtModifierReference.Enabled = (modOptionsEnabled && cmbModifierType.SelectedIndex > 0);
            numRangedModifierValue.Enabled = (selectedModifier != null && selectedModifier.IsRanged);
            numFilterValue.Enabled = (m_selectedProperties.Count > 0 && selectedFilter != null && selectedFilter.IsNumericValue);
            // Free-text filter values are allowed only for non-numeric filters that offer no
            // predefined values. This follows the same rule SetFilterReferenceMode uses for
            // visibility.
            txtFilterValue.Enabled = (m_selectedProperties.Count > 0 && selectedFilter != null && !selectedFilter.IsNumericValue && selectedFilter.AvailableValues.Count == 0);
            // Add becomes available when a filter type can be picked and at least one of the three
            // value inputs is usable.
            btnAddToFilter.Enabled = (cmbFilterType.Enabled
                && (cmbFilterValue.Enabled || numFilterValue.Enabled || txtFilterValue.Enabled));
            lnkRemoveFromFilter.Enabled = (lstFilter.SelectedIndices.Count > 0);
            lnkClearAll.Enabled = (lstFilter.Items.Count > 0);
            // An empty list is disabled, and GetFilter then returns an empty string.
            lstFilter.Enabled = (lstFilter.Items.Count > 0);

            // Date options
            bool singleDate = (radSingleDate.Enabled && radSingleDate.Checked);
            dtSingleDate.Enabled = singleDate;
            txtReferenceDate.Enabled = singleDate;
            btnDateReference.Enabled = singleDate;

            numRangeValue.Enabled = (radDateRange.Enabled && radDateRange.Checked);
            cmbRangeType.Enabled = (radDateRange.Enabled && radDateRange.Checked);
            chkUseAbsoluteDates.Enabled = (radDateRange.Enabled && radDateRange.Checked);
        }

        /// <summary>
        /// Clears the old modifier's values, then prepares the inputs for the new modifier. A
        /// ranged modifier gets its numeric bounds, and a list modifier gets its values in
        /// cmbModifierValue with the first one selected.
        /// </summary>
        private void cmbModifierType_SelectedValueChanged(object sender, EventArgs e)
        {
            cmbModifierValue.Items.Clear();
            // Resets the value to the current Minimum before the new bounds are applied.
            // NumericUpDown pulls Value into range when Minimum or Maximum changes.
            numRangedModifierValue.Value = numRangedModifierValue.Minimum;
            txtModifierReference.Text = string.Empty;

            PropertyModifier selectedModifier = cmbModifierType.SelectedItem as PropertyModifier;

            if (selectedModifier != null)
            {
                // Called only for a real modifier, so choosing the placeholder leaves the value
                // controls' visibility as it was.
                SetModifierReferenceMode();

                if (selectedModifier.IsRanged)
                {
                    numRangedModifierValue.Minimum = selectedModifier.RangeMin;
                    numRangedModifierValue.Maximum = selectedModifier.RangeMax;
                }
                else if (selectedModifier.AvailableValues.Count > 0)
                {
                    foreach (string val in selectedModifier.AvailableValues.Values)
                    {
                        cmbModifierValue.Items.Add(val);
                    }
                    // Preselecting the first value means ModifierValue has something to return
                    // without further input.
                    cmbModifierValue.SelectedIndex = 0;
                }                
            }

            {
                // The event carries the combo's display text. For the placeholder entry this is an
                // empty string.
                ModifierSelectionChangedEventArgs args = new ModifierSelectionChangedEventArgs(cmbModifierType.Text);
                OnModifierSelectionChanged(args);
            }
        }

        /// <summary>
        /// Rebuilds the value list for the new filter type. A non-numeric filter's predefined
        /// values go into cmbFilterValue with the first one selected. A numeric filter leaves the
        /// list empty, and numFilterValue keeps its previous number.
        /// </summary>
        private void cmbFilterType_SelectedValueChanged(object sender, EventArgs e)
        {
            cmbFilterValue.Items.Clear();
            txtFilterReference.Text = string.Empty;
            txtFilterValue.Text = string.Empty;

            PropertyFilter filter = cmbFilterType.SelectedItem as PropertyFilter;

            if (filter != null)
            {
                SetFilterReferenceMode();

                if (!filter.IsNumericValue)
                {
                    foreach (string val in filter.AvailableValues.Values)
                    {
                        cmbFilterValue.Items.Add(val);
                    }

                    if (cmbFilterValue.Items.Count > 0)
                    {
                        cmbFilterValue.SelectedIndex = 0;
                    }
                }
            }
        }

        private void cmbOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            showOptionPanel();
        }

        /// <summary>
        /// Shows exactly one of the three sub-panels, chosen by the text of the selected cmbOptions
        /// entry, or shows the "No options available" label when the list is empty. Exceptions are
        /// logged, not thrown.
        /// </summary>
        private void showOptionPanel()
        {
            try
            {
                // Show the selected panel from the cmbOptions selection
                if (cmbOptions.Items.Count > 0)
                {
                    int index = cmbOptions.SelectedIndex;
                    if (index >= 0)
                    {
                        cmbOptions.Enabled = true;
                        lblNoOptions.Visible = false;
                        pnlDateOptions.Visible = (cmbOptions.Items[index].ToString() == OPTION_DATE);
                        pnlModifierOptions.Visible = (cmbOptions.Items[index].ToString() == OPTION_MODIFIER);
                        pnlFilterOptions.Visible = (cmbOptions.Items[index].ToString() == OPTION_FILTER);
                    }
                    else
                    {
                        // Selecting index 0 fires cmbOptions_SelectedIndexChanged, which calls
                        // this method again. That second pass finds a valid index and shows the
                        // panel.
                        cmbOptions.SelectedIndex = 0;
                    }
                }
                else
                {
                    // With no entries, every sub-panel is hidden and the combo is disabled, so
                    // only lblNoOptions remains visible.
                    cmbOptions.SelectedIndex = -1;
                    cmbOptions.Enabled = false;
                    pnlDateOptions.Visible = false;
                    pnlModifierOptions.Visible = false;
                    pnlFilterOptions.Visible = false;
                    lblNoOptions.Visible = true;
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Adds one entry for the selected filter type. A type whose name already matches an
        /// existing entry's Title, ignoring case, is rejected. The value comes from the first of
        /// these that applies: reference text in reference mode, the numeric box, the value combo,
        /// or the free-text box.
        /// </summary>
        private void btnAddToFilter_Click(object sender, EventArgs e)
        {
            PropertyFilter selectedFilter = cmbFilterType.SelectedItem as PropertyFilter;
            string filterVal = null;

            if (selectedFilter != null)
            {
                foreach (FilterItem item in lstFilter.Items)
                {
                    if (item.Title.Equals(selectedFilter.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBox.Show("This filter has already been added.",
                            "Filter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                if (btnFilterReference.CellReferenceMode)
                {
                    filterVal = txtFilterReference.Text;
                }
                else if (selectedFilter.IsNumericValue)
                {
                    // The NumericUpDown decimal is converted to an int and then to text. Example:
                    // 100 becomes "100".
                    filterVal = Convert.ToInt32(numFilterValue.Value).ToString();
                }
                else if (selectedFilter.AvailableValues.Count > 0)
                {
                    filterVal = cmbFilterValue.SelectedItem as string;
                }
                else
                {
                    filterVal = txtFilterValue.Text;
                }

                // An empty value is ignored without any message, so nothing is added.
                if (!string.IsNullOrEmpty(filterVal))
                {
                    // The third argument marks the entry as literal unless it came from a cell
                    // reference. lstFilter_DrawItem and GetFilter both use that flag.
                    FilterItem item = new FilterItem(selectedFilter.Name, filterVal, !btnFilterReference.CellReferenceMode);
                    lstFilter.Items.Add(item);

                    // Once this exact title is present, ignoring case, only Latest Date can be
                    // chosen: Single Date and Date Range are disabled and Latest Date is checked.
                    // HandleSelectionChange enables those radios again on the next selection.
                    if (item.Title.Equals(string.Format("{0}: {1}", TYPE_EXCLUDE, EXCLUDETYPE_CLIENT),
                    StringComparison.InvariantCultureIgnoreCase))
                    {
                        radLatestDate.Enabled = true;
                        radSingleDate.Enabled = false;
                        radDateRange.Enabled = false;
                        radLatestDate.Checked = true;
                    }

                }
            }
            else
            {
                MessageBox.Show("You must select a filter type and specify a filter value",
                    "Filter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Walks backwards so that removing an entry does not shift the indexes still to be
        /// checked. Example: with entries 1 and 3 of 5 selected, entry 3 is removed first and entry
        /// 1 keeps its position.
        /// </summary>
        private void lnkRemoveFromFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            for (int i = lstFilter.Items.Count - 1; i >= 0; i--)
            {
                if (lstFilter.SelectedIndices.Contains(i))
                {
                    lstFilter.Items.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Stores the checkbox state in the shared preferences, when a Preferences instance exists.
        /// </summary>
        private void chkShowFieldNames_CheckedChanged(object sender, EventArgs e)
        {
            if (Preferences.getInstance() != null)
            {
                Preferences.getInstance().ShowFieldNames = chkShowFieldNames.Checked;
            }
        }

        /// <summary>
        /// Runs on both checking and unchecking, and recalculates the largest allowed range value.
        /// </summary>
        private void radDateRange_CheckedChanged(object sender, EventArgs e)
        {
            SetMaxDateRange();
        }

        /// <summary>
        /// The range maximum depends on the server's earliest and latest data dates, which are
        /// fetched only while logged in.
        /// </summary>
        private void cmbRangeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AddinHelper.IsLoggedIn)
            {
                SetMaxDateRange();
            }
        }

        /// <summary>
        /// A mode change on the reference button switches between the date picker and the reference
        /// text box.
        /// </summary>
        private void btnDateReference_ModeChanged(object sender, EventArgs e)
        {
            SetDateReferenceMode();
        }

        /// <summary>
        /// Copies the cell address chosen through the reference button into the text box that
        /// GetSingleDate reads in reference mode.
        /// </summary>
        private void btnDateReference_CellReferenceChanged(object sender, StringEventArgs e)
        {
            txtReferenceDate.Text = e.Value;
        }

        private void btnFilterReference_ModeChanged(object sender, EventArgs e)
        {
            SetFilterReferenceMode();
        }

        private void btnFilterReference_CellReferenceChanged(object sender, StringEventArgs e)
        {
            txtFilterReference.Text = e.Value;
        }

        private void btnModifierReference_ModeChanged(object sender, EventArgs e)
        {
            SetModifierReferenceMode();
        }

        private void btnModifierReference_CellReferenceChanged(object sender, StringEventArgs e)
        {
            txtModifierReference.Text = e.Value;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Owner-draw handler. Literal filters are drawn in the normal window text colour and
        /// reference filters in the shared reference brush, matching the reference text boxes. The
        /// background is drawn before the index check, so an out-of-range index still gets a
        /// cleared background.
        /// </summary>
        private void lstFilter_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            Brush brush = Brushes.Black;

            if (e.Index < 0 || e.Index >= lstFilter.Items.Count)
            {
                return;
            }

            FilterItem item = lstFilter.Items[e.Index] as FilterItem;
            if (item != null)
            {
                if (item.IsLiteral)
                {
                    brush = SystemBrushes.WindowText;
                }
                else
                {
                    brush = AddinHelper.REFERENCE_BRUSH;
                }

                e.Graphics.DrawString(item.Title, e.Font, brush, e.Bounds, StringFormat.GenericDefault);   
            }
        }

        /// <summary>
        /// Adds an option entry only if no entry with the same text exists. The new entry goes
        /// before the first entry whose PreferredIndex is larger, otherwise at the end. Example:
        /// with Date (0) and Filter (2) present, adding Modifier (1) finds Filter at index 1 and
        /// inserts there, giving Date, Modifier, Filter.
        /// </summary>
        private void AddOptionToList(string optionName, int imageIndex, int orderIndex)
        {
            bool isAdded = false;

            foreach (ImageComboItem item in this.cmbOptions.Items)
            {
                if (item.Item.ToString() == optionName)
                {
                    isAdded = true;
                    break;
                }
            }

            if (!isAdded)
            {
                ImageComboItem comboItem = new ImageComboItem();
                comboItem.Item = optionName;
                comboItem.Image = this.imageList1.Images[imageIndex];
                comboItem.PreferredIndex = orderIndex;
                int index = -1;
                bool found = false;

                if (this.cmbOptions.Items.Count > 0)
                {
                    foreach (ImageComboItem imageComboItem in this.cmbOptions.Items)
                    {
                        index = this.cmbOptions.Items.IndexOf(imageComboItem);
                        if (imageComboItem.PreferredIndex > comboItem.PreferredIndex)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    this.cmbOptions.Items.Insert(index, comboItem);
                }
                else
                {
                    this.cmbOptions.Items.Add(comboItem);
                }
            }
        }

        /// <summary>
        /// Removes the first entry whose text matches. The loop stops right after the removal so
        /// the collection is not enumerated again after it has changed. A missing name does
        /// nothing.
        /// </summary>
        private void RemoveOptionFromList(string optionName)
        {
            foreach (ImageComboItem item in this.cmbOptions.Items)
            {
                if (item.Item.ToString() == optionName)
                {
                    this.cmbOptions.Items.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Caps numRangeValue at the number of chosen units between the earliest and latest data
        /// dates. Months are counted as 30 days and quarters as 90. Example: a span of 400 days
        /// gives 400 days, 57 weeks, 13 months or 4 quarters. Nothing changes until both dates are
        /// known.
        /// </summary>
        private void SetMaxDateRange()
        {
            if (EarliestDate > DateTime.MinValue && LatestDate > DateTime.MinValue)
            {
                TimeSpan ts = LatestDate.Subtract(EarliestDate);
                int maxVal = 10;
                switch (cmbRangeType.SelectedItem.ToString())
                {
                    case "Days":
                        maxVal = ts.Days;
                        break;
                    case "Weeks":
                        maxVal = ts.Days / 7;
                        break;
                    case "Months":
                        maxVal = ts.Days / 30;
                        break;
                    case "Quarters":
                        maxVal = ts.Days / 90;
                        break;
                    default:
                        maxVal = 10;
                        break;
                }
                // The current value is pulled down before the new Maximum is applied, so a value
                // above the new cap is replaced by the cap.
                if (numRangeValue.Value > maxVal)
                {
                    numRangeValue.Value = maxVal;
                }
                numRangeValue.Maximum = maxVal;
            }
        }

        /// <summary>
        /// Shows the single value input that fits the state. Reference mode shows the reference
        /// text box. Otherwise a numeric filter shows the numeric box, a filter with predefined
        /// values shows the combo, a filter without them shows free text, and no filter shows the
        /// combo.
        /// </summary>
        private void SetFilterReferenceMode()
        {
            PropertyFilter selectedFilter = cmbFilterType.SelectedItem as PropertyFilter;
            bool cellReferenceMode = btnFilterReference.CellReferenceMode;

            txtFilterReference.Visible = cellReferenceMode;
            cmbFilterValue.Visible = (!cellReferenceMode && (selectedFilter == null || (selectedFilter.AvailableValues.Count > 0 && !selectedFilter.IsNumericValue)));
            numFilterValue.Visible = (!cellReferenceMode && selectedFilter != null && selectedFilter.IsNumericValue);
            txtFilterValue.Visible = (!cellReferenceMode && selectedFilter != null && !selectedFilter.IsNumericValue && selectedFilter.AvailableValues.Count == 0);

            if (!cellReferenceMode && selectedFilter == null)
            {
                cmbFilterValue.Visible = true;
            }
        }

        /// <summary>
        /// Reference mode shows only the reference text box. Otherwise a ranged modifier shows the
        /// numeric box, and any other modifier, or no modifier at all, shows the value combo.
        /// </summary>
        private void SetModifierReferenceMode()
        {
            PropertyModifier selectedModifier = cmbModifierType.SelectedItem as PropertyModifier;
            bool cellReferenceMode = btnModifierReference.CellReferenceMode;

            txtModifierReference.Visible = cellReferenceMode;
            cmbModifierValue.Visible = (!cellReferenceMode && selectedModifier != null && !selectedModifier.IsRanged);
            numRangedModifierValue.Visible = (!cellReferenceMode && selectedModifier != null && selectedModifier.IsRanged);

            if (!cellReferenceMode && selectedModifier == null)
            {
                cmbModifierValue.Visible = true;
            }
        }

        private void SetDateReferenceMode()
        {
            bool cellReferenceMode = btnDateReference.CellReferenceMode;

            txtReferenceDate.Visible = cellReferenceMode;
            dtSingleDate.Visible = !cellReferenceMode;
        }

        /// <summary>
        /// Builds the modifier text. A literal is "Name: value", for example "INDEX: 5". In
        /// reference mode it is a concatenation expression; with reference A1 it gives "INDEX: "
        /// &amp; A1. Returns null when the type combo is disabled, the placeholder is selected, or
        /// no value is set.
        /// </summary>
        private string ModifierValue
        {
            get
            {
                if (cmbModifierType.Enabled)
                {
                    PropertyModifier selectedModifier = cmbModifierType.SelectedItem as PropertyModifier;

                    if (selectedModifier != null)
                    {
                        if (btnModifierReference.CellReferenceMode)
                        {
                            return string.Format("\"{0}: \" & {1}", selectedModifier.Name, txtModifierReference.Text);
                        }
                        else if (cmbModifierValue.Enabled || numRangedModifierValue.Enabled)
                        {
                            if (selectedModifier.IsRanged)
                            {
                                return string.Format("{0}: {1}", selectedModifier.Name, numRangedModifierValue.Value);
                            }
                            else if (!string.IsNullOrEmpty(cmbModifierValue.SelectedItem as string))
                            {
                                return string.Format("{0}: {1}", selectedModifier.Name, cmbModifierValue.SelectedItem.ToString());
                            }
                        }
                    }
                }
                return null;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Rebuilds all options for m_selectedProperties. A first pass gathers, by name, every
        /// modifier and filter of the properties seen so far, while each property has at least one.
        /// A second pass removes the names some property lacks, leaving the ones all properties
        /// share. It then sets the date radios, fills the type combos, selects a shared default
        /// modifier when one exists, and updates the option list.
        /// </summary>
        public void HandleSelectionChange()
        {
            cmbModifierType.Items.Clear();
            cmbModifierValue.Items.Clear();
            txtModifierReference.Text = string.Empty;
            cmbFilterType.Items.Clear();
            cmbFilterValue.Items.Clear();
            lstFilter.Items.Clear();
            radDateRange.Enabled = true;

            if (m_selectedProperties.Count > 0)
            {
                // Get union of filters
                PropertyFilterList commonFilters = new PropertyFilterList();
                PropertyFilterList unmatchedFilters = new PropertyFilterList();

                PropertyModifierList commonModifiers = new PropertyModifierList();
                PropertyModifierList unmatchedModifiers = new PropertyModifierList();

                // Set when any property has LatestDataOnly. Single Date and Date Range are then
                // disabled and the Date option is removed.
                bool hasLDOproperty = false;
                // Set when any property requires a single date, through SingleDateOnly or a date
                // restriction name. Single Date is then checked and Date Range disabled.
                bool hasSingleDOproperty = false;
                bool allPropertiesHaveModifiers = true;
                bool allPropertiesHaveFilters = true;

                PropertyModifier commonSingleModifier = null;
                string commonSingleModifierParam = null;
                bool commonSingleModifierFound = false;

                foreach (ApiProperty prop in m_selectedProperties)
                {
                    hasLDOproperty = hasLDOproperty || prop.LatestDataOnly;

                    if (prop.SingleDateOnly.HasValue)
                    {
                        hasSingleDOproperty = (hasSingleDOproperty || prop.SingleDateOnly.Value == true);
                    }

                    if (!string.IsNullOrEmpty(prop.DateRestrictionName))
                    {
                        hasSingleDOproperty = true;
                    }

                    allPropertiesHaveModifiers = allPropertiesHaveModifiers && (prop.ApplicableModifiers.Values.Count > 0);

                    if (allPropertiesHaveModifiers)
                    {
                        // Reset for each property, so after the loop it holds the largest INDEX
                        // RangeMax of the last property processed while all properties still had
                        // modifiers.
                        m_maxModifierRange = null;

                        foreach (PropertyModifier modifier in prop.ApplicableModifiers.Values)
                        {
                            if (string.Equals(modifier.Name, INDEX_MODIFIER, StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (!m_maxModifierRange.HasValue || m_maxModifierRange < modifier.RangeMax)
                                {
                                    m_maxModifierRange = modifier.RangeMax;
                                }
                            }

                            // Modifiers are matched by name only. The first instance seen for a
                            // name is the one kept and shown.
                            if (commonModifiers.Find(modifier.Name) == null)
                            {
                                commonModifiers.Add(modifier);
                            }
                        }
                    }

                    allPropertiesHaveFilters = allPropertiesHaveFilters && (prop.ApplicableFilters.Values.Count > 0);

                    if (allPropertiesHaveFilters)
                    {
                        foreach (PropertyFilter filter in prop.ApplicableFilters.Values)
                        {
                            if (commonFilters.Find(filter.Name) == null)
                            {
                                commonFilters.Add(filter);
                            }
                        }
                    }
                }

                if (allPropertiesHaveModifiers || allPropertiesHaveFilters)
                {
                    // All properties had modifiers, or all had filters
                    commonSingleModifierFound = true;

                    // Work out the modifiers and filters to show in the two lists
                    foreach (ApiProperty prop in m_selectedProperties)
                    {
                        PropertyModifier propCommonModifier = null;

                        if (commonModifiers.Values.Count > 0)
                        {
                            foreach (PropertyModifier modifier in commonModifiers.Values)
                            {
                                // Check the property has this "common" modifier
                                if (prop.ApplicableModifiers.Find(modifier.Name) == null)
                                {
                                    // Collected rather than removed here, so commonModifiers is
                                    // not changed while its Values are being enumerated. The
                                    // removal happens after this property's scan.
                                    unmatchedModifiers.Add(modifier);
                                }
                                else if (!string.IsNullOrEmpty(prop.DefaultModifier) && prop.DefaultModifier.StartsWith(modifier.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // The property's default modifier text begins with this
                                    // modifier's name, ignoring case. That makes it the candidate
                                    // for preselection.
                                    propCommonModifier = modifier;
                                }
                            }
                        }

                        if (propCommonModifier != null)
                        {
                            if (commonSingleModifier == null)
                            {
                                commonSingleModifier = propCommonModifier;
                                // The parameter is the text after the first colon, taken from the
                                // first matching property. Example: "INDEX: 5" gives " 5". A
                                // default with no colon leaves the parameter null.
                                string[] modParams = prop.DefaultModifier.Split(new char[] { ':' });
                                if (modParams.Length > 1)
                                {
                                    commonSingleModifierParam = modParams[1];
                                }
                            }
                            else if (!commonSingleModifier.Name.Equals(propCommonModifier.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                commonSingleModifierFound = false;
                            }
                        }
                        else
                        {
                            commonSingleModifierFound = false;
                        }

                        foreach (PropertyModifier modifier in unmatchedModifiers.Values)
                        {
                            commonModifiers.Remove(modifier);
                        }
                        unmatchedModifiers.Clear();

                        if (commonFilters.Values.Count > 0)
                        {
                            foreach (PropertyFilter filter in commonFilters.Values)
                            {
                                // EXCLUDE is also dropped when the user lacks client data
                                // visibility, even if every property supports it.
                                if (prop.ApplicableFilters.Find(filter.Name) == null
                                    || (!AddinHelper.SharedData.HasClientDataVisibility
                                        && filter.Name == TYPE_EXCLUDE))
                                {
                                    unmatchedFilters.Add(filter);
                                }
                            }
                            foreach (PropertyFilter filter in unmatchedFilters.Values)
                            {
                                commonFilters.Remove(filter);
                            }
                            unmatchedFilters.Clear();
                        }
                    }
                }

                // The flags now also require a non-empty shared set. Properties whose option sets
                // do not overlap therefore produce no Modifier or Filter entry.
                allPropertiesHaveFilters = allPropertiesHaveFilters && (commonFilters.Values.Count > 0);
                allPropertiesHaveModifiers = allPropertiesHaveModifiers && (commonModifiers.Values.Count > 0);
                                
                radLatestDate.Enabled = true;
                radSingleDate.Enabled = !hasLDOproperty;
                radDateRange.Enabled = !hasLDOproperty;
                // The single-date picker goes back to the latest data date on every selection
                // change.
                SetSingleDate();

                if (hasSingleDOproperty)
                {
                    radSingleDate.Checked = true;
                    radDateRange.Enabled = false;
                }

                if (hasLDOproperty)
                {
                    radLatestDate.Checked = true;
                    RemoveOptionFromList(OPTION_DATE);
                }
                else
                {
                    AddOptionToList(OPTION_DATE, 0, 0);
                }

                // Set the available list of common modifiers
                if (allPropertiesHaveModifiers)
                {
                    // The empty first entry stands for no modifier. Application_Idle,
                    // ResetModifier and SetModifier all treat index 0 as that placeholder.
                    cmbModifierType.Items.Add(string.Empty);
                    cmbModifierType.DisplayMember = "DisplayName";
                    foreach (PropertyModifier modifier in commonModifiers.Values)
                    {
                        cmbModifierType.Items.Add(modifier);
                    }

                    AddOptionToList(OPTION_MODIFIER, 1, 1);
                    
                    if (commonSingleModifierFound)
                    {
                        // Set the type combobox "etc"
                        cmbModifierType.SelectedItem = commonSingleModifier;
                        if (commonSingleModifier.IsRanged)
                        {
                            int num = 0;
                            if (int.TryParse(commonSingleModifierParam, out num))
                            {
                                numRangedModifierValue.Value = num;
                            }
                        }
                        else
                        {
                            // The value combo is matched by exact, case-sensitive text, so the
                            // parameter must equal an available value character for character.
                            for (int i = 0; i < cmbModifierValue.Items.Count; i++)
                            {
                                if (cmbModifierValue.Items[i].ToString().Equals(commonSingleModifierParam))
                                {
                                    cmbModifierValue.SelectedIndex = i;
                                    break;
                                }
                            }
                        }
                    }                    
                }
                else
                {
                    // Without shared modifiers, the INDEX range no longer applies and the Modifier
                    // option is removed.
                    m_maxModifierRange = null;
                    RemoveOptionFromList(OPTION_MODIFIER);
                }

                // Set the available list of common filters
                if (allPropertiesHaveFilters)
                {
                    cmbFilterType.DisplayMember = "DisplayName";
                    foreach (PropertyFilter filter in commonFilters.Values)
                    {
                        cmbFilterType.Items.Add(filter);
                    }

                    AddOptionToList(OPTION_FILTER, 2, 2);
                }
                else
                {
                    RemoveOptionFromList(OPTION_FILTER);
                }

                // Refreshes which sub-panel is visible, because the list of option entries may
                // just have changed.
                showOptionPanel();
            }
            else
            {
                // With no properties selected, every non-label control inside the option
                // sub-panels is disabled. The option list itself is left unchanged.
                foreach (Control control in this.grpQueryOptions.Controls)
                {
                    if (control as Panel != null)
                    {
                        foreach (Control panelControl in control.Controls)
                        {
                            if (!(panelControl is Label))
                            {
                                panelControl.Enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a modifier parameter back into the controls. A reference value is split with
        /// regular expressions: the name is the text before the first colon, and the parameter is
        /// what remains after a leading name-colon-quote-ampersand prefix. Example: INDEX: " &amp;
        /// A1 gives the name INDEX and the parameter A1. If the prefix does not match, the whole
        /// value is the parameter.
        /// </summary>
        public void SetModifier(TalvelixFormulaParam modifier)
        {
            if (modifier != null)
            {
                // Reference mode is applied before the null check, so even a parameter with no
                // value switches the button's mode.
                btnModifierReference.CellReferenceMode = !modifier.IsLiteral;

                if (modifier.Value == null)
                    return;

                string modName = null;
                string modParam = null;
                int paramNum = -1;

                if (!modifier.IsLiteral)
                {
                    modName = Regex.Replace(modifier.Value, ":.*", string.Empty, RegexOptions.IgnoreCase);
                    modParam = Regex.Replace(modifier.Value, "^\\w*:[\\s]*[\"]{1}[\\s]*&[\\s]*", string.Empty, RegexOptions.IgnoreCase);
                }
                else
                {
                    // A literal must split into exactly two parts on ':'. Example: "INDEX: 5"
                    // gives "INDEX" and "5", while a value with two colons is ignored.
                    string[] modParams = modifier.Value.Split(new char[] { ':' });
                    if (modParams.Length != 2)
                        return;

                    modName = modParams[0].Trim();
                    modParam = modParams[1].Trim();
                }

                if (!string.IsNullOrEmpty(modName) && !string.IsNullOrEmpty(modParam))
                {
                    // Starts from the placeholder so that a name not found among the modifiers
                    // leaves no modifier selected.
                    cmbModifierType.SelectedIndex = 0;
                    foreach (object selItem in cmbModifierType.Items)
                    {
                        PropertyModifier m = selItem as PropertyModifier;

                        if (m != null && m.Name.Equals(modName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Selecting the modifier fires the type-change handler. That handler
                            // fills cmbModifierValue and clears txtModifierReference, so the value
                            // and reference are set after this loop.
                            cmbModifierType.SelectedItem = selItem;
                            if (modifier.IsLiteral && m.IsRanged)
                            {
                                if (!int.TryParse(modParam, out paramNum))
                                {
                                    // -1 marks a parameter that is not a whole number. The value
                                    // combo lookup below is used instead.
                                    paramNum = -1;
                                }
                            }
                            break;
                        }
                    }

                    if (modifier.IsLiteral)
                    {
                        if (paramNum > -1)
                        {
                            numRangedModifierValue.Value = paramNum;
                        }
                        else
                        {
                            foreach (string selId in cmbModifierValue.Items)
                            {
                                if (selId.Equals(modParam, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    cmbModifierValue.SelectedItem = selId;
                                    break;
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        txtModifierReference.Text = modParam;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the filter list with the entries parsed from the parameter. Entries are
        /// separated by ';' and each must have exactly one ':'. Example: "REGION: North;EXCLUDE:
        /// Client" gives two entries. ParamValueDescriptor decides whether each value is literal.
        /// An empty parameter leaves the current list untouched.
        /// </summary>
        public void SetFilter(TalvelixFormulaParam filter)
        {
            if (filter != null && !string.IsNullOrEmpty(filter.Value))
            {
                lstFilter.Items.Clear();
                string[] filters = filter.Value.Split(new char[] { ';' });

                foreach (string filterParam in filters)
                {
                    string[] filSpec = filterParam.Split(new char[] { ':' });
                    if (filSpec.Length == 2)
                    {
                        ParamValueDescriptor value = new ParamValueDescriptor(filSpec[1].Trim());
                        FilterItem filterItem = new FilterItem(filSpec[0], value.Value, value.IsLiteral);
                        lstFilter.Items.Add(filterItem);
                    }
                }
            }
        }

        /// <summary>
        /// Clears every filter entry and input and turns reference mode off. The work runs on the
        /// UI thread through Invoke when called from another thread.
        /// </summary>
        internal void ResetFilter()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Threading.ThreadStart(ResetFilter));
            }
            else
            {
                this.lstFilter.Items.Clear();
                this.txtFilterReference.Clear();
                this.txtFilterValue.Clear();
                this.btnFilterReference.CellReferenceMode = false;
            }
        }

        /// <summary>
        /// Selecting the placeholder fires the type-change handler, which clears the value combo
        /// and the numeric value. The reference text and mode are then reset here.
        /// </summary>
        internal void ResetModifier()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Threading.ThreadStart(ResetModifier));
            }
            else
            {
                if (cmbModifierType.Items.Count > 0)
                {
                    cmbModifierType.SelectedIndex = 0;
                }
                this.txtModifierReference.Clear();
                this.btnModifierReference.CellReferenceMode = false;
            }
        }

        /// <summary>
        /// Checks Single Date and fills either the picker or the reference text when a start date
        /// is given and Single Date is allowed. Otherwise it falls back to Latest Date. A literal
        /// value is converted with Convert.ToDateTime.
        /// </summary>
        internal void SetDateOptions(TalvelixFormulaParam startDate)
        {
            if (startDate != null
                    && !string.IsNullOrEmpty(startDate.Value)
                    && radSingleDate.Enabled)
            {
                radSingleDate.Checked = true;
                btnDateReference.CellReferenceMode = !startDate.IsLiteral;

                if (startDate.IsLiteral)
                {
                    dtSingleDate.Value = Convert.ToDateTime(startDate.Value);
                }
                else
                {
                    txtReferenceDate.Text = startDate.Value;
                }
            } 
            else 
            {
                radLatestDate.Checked = true;
            }
        }

        /// <summary>
        /// In reference mode this returns the reference text with isLiteral false. Otherwise it
        /// returns the picker's date formatted as abbreviated month name, two-digit day and
        /// four-digit year, with isLiteral true.
        /// </summary>
        internal string GetSingleDate(ref bool isLiteral)
        {
            if (btnDateReference.CellReferenceMode)
            {
                isLiteral = false;
                return txtReferenceDate.Text;
            }
            else
            {
                isLiteral = true;
                return string.Format("{0:MMM dd yyyy}", dtSingleDate.Value);
            }
        }

        /// <summary>
        /// Returns null when no filter type can be chosen, and an empty string when the list is
        /// empty. Entry values are joined with ';'. If any entry is a reference, isLiteral becomes
        /// false and quotes are added. Example: literal x, reference C1, literal y builds
        /// "x;C1&amp;";y" with a leading and a trailing quote.
        /// </summary>
        internal string GetFilter(ref bool isLiteral)
        {
            isLiteral = true;

            if (!btnFilterReference.Enabled)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            string filter = string.Empty;

            if (lstFilter.Enabled && lstFilter.Items.Count > 0)
            {
                bool lastValWasReference = false;

                foreach (FilterItem item in lstFilter.Items)
                {
                    if (!item.IsLiteral)
                    {
                        isLiteral = false;
                    }

                    if (sb.Length > 0)
                    {
                        if (lastValWasReference)
                        {
                            // After a reference, the following literal text has to reopen a quoted
                            // string, so &" is added before the separator.
                            sb.Append("&\"");
                        }
                        sb.Append(";");
                    }

                    sb.Append(item.Value);

                    lastValWasReference = (!item.IsLiteral);
                }

                filter = sb.ToString();

                if (!isLiteral)
                {
                    // A trailing quote is needed only when the text ends inside a literal segment.
                    // A reference at the end is left unquoted.
                    if (!lastValWasReference)
                    {
                        filter += "\"";
                    }
                    filter = "\"" + filter;
                }
            }

            return filter;
        }

        /// <summary>
        /// Returns null with isLiteral true while the reference button is disabled, for example
        /// when the placeholder is selected. Otherwise isLiteral follows the reference mode and the
        /// text comes from ModifierValue.
        /// </summary>
        internal string GetModifier(ref bool isLiteral)
        {
            if (!btnModifierReference.Enabled)
            {
                isLiteral = true;
                return null;
            }

            if (btnModifierReference.CellReferenceMode)
            {
                isLiteral = false;
            }
            else
            {
                isLiteral = true;
            }

            return ModifierValue;
        }

        /// <summary>
        /// Besides clearing the filter and modifier inputs, this empties both date caches, so the
        /// next read of LatestDate or EarliestDate queries the server again.
        /// </summary>
        public void Reset()
        {
            ResetFilter();
            ResetModifier();
            m_earliestDate = DateTime.MinValue;
            m_latestDate = DateTime.MinValue;
        }
        #endregion

    }
}
