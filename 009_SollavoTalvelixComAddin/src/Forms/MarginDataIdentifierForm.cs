/*
 * Dialog that builds a margin data identifier from an entity plus either an instrument or a rank
 * with a rank type. The constructor parses the caller's current identifier into m_idParams. On
 * load, the controls are filled either by splitting a compact semicolon-separated literal or from
 * the separate parsed parameters. Every radio, text or selection change goes through
 * SetOkButtonState, so OK is enabled only when the active mode has what it needs. After the dialog
 * closes, the caller reads Mode, Entity, Instrument, Rank and RankType, plus the IsCellReference
 * flags; a leading "=" in a text box marks a cell reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Sollavo.TalvelixComAddin.Controls;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.Util.Properties;


namespace Sollavo.TalvelixComAddin.Forms
{
    public partial class MarginDataIdentifierForm : Form
    {
        /// <summary>
        /// Compared against the raw RankType, not the display name, to choose the up or down arrow
        /// image for each combo entry.
        /// </summary>
        private const string TOP_BY = "TopBy";
        private const string BOTTOM_BY = "BottomBy";
        /// <summary>
        /// Returned by RankType when no rank type can be resolved. It matches the text
        /// MarginDisplayItem shows for the "None" entry.
        /// </summary>
        public const string DEFAULT = "<Select...>";

        private RankMaximumSet m_rankMaximums;
        /// <summary>
        /// Stays null in design mode, which the load handler checks before using it.
        /// </summary>
        private TalvelixFormulaParams m_idParams;

        public MarginDataIdentifierForm(RankMaximumSet rankTypes, string currentId)
        {
            InitializeComponent();

            if (!DesignMode)
            {
                m_rankMaximums = rankTypes;

                m_idParams = new TalvelixFormulaParams();
                // Whether the text is a literal or a cell reference is decided once here and
                // passed to the parser.
                bool isLiteral = TalvelixFormulaParams.TextBoxValueIsLiteral(currentId);
                TalvelixFormulaParams.FromIdentifierString(m_idParams, currentId, isLiteral);
            }
        }

        #region MarginDataIdentifierForm_Load

        private void MarginDataIdentifierForm_Load(Object sender, EventArgs e)
        {
            txtRankTypeReference.ForeColor = AddinHelper.REFERENCE_COLOUR;

            if (!DesignMode)
            {
                // Instrument mode is the starting state; a rank found later switches it off, since
                // both radios share pnlMain.
                rbInstrument.Checked = true;

                if (m_idParams != null)
                {
                    // A non-empty literal with no "=" is taken to be the compact
                    // "entity;instrument" or "entity;rank;rankType" form.
                    if (m_idParams.Identifier != null
                        && !String.IsNullOrEmpty(m_idParams.Identifier.Value)
                        && m_idParams.Identifier.IsLiteral
                        && !m_idParams.Identifier.Value.Contains("="))
                    {
                        GetValuesFromIdentifier();
                    }
                    else
                    {
                        if (m_idParams.Entity != null && m_idParams.Entity.Value != null)
                        {
                            txtEntity.Text = m_idParams.Entity.Value;
                            if(m_idParams.Entity.IsLiteral == false)
                            {
                                // A non-literal entity gets the "=" prefix back, so
                                // EntityIsCellReference treats it as a cell reference and Entity
                                // strips it again.
                                txtEntity.Text = "=" + txtEntity.Text;
                            }
                        }

                        if (m_idParams.InstrumentId != null && m_idParams.InstrumentId.Value != null)
                        {
                            string instrument = m_idParams.InstrumentId.Value;

                            if (m_idParams.InstrumentId.IsLiteral && m_idParams.InstrumentIdType != null && m_idParams.InstrumentIdType.Value != null && !m_idParams.InstrumentIdType.Equals("ANY"))
                            {
                                // A literal instrument with an id type is shown as "type=value",
                                // e.g. type T and value V give "T=V". It does not start with "=",
                                // so it still counts as a literal.
                                instrument = string.Format("{0}={1}", m_idParams.InstrumentIdType.Value, instrument);
                            }

                            if (!m_idParams.InstrumentId.IsLiteral)
                            {
                                instrument = "=" + instrument;
                            }

                            txtInstrument.Text = instrument;
                            rbInstrument.Checked = true;
                        }

                        // Only a literal rank type can be matched against combo entries; a
                        // cell-reference rank type leaves the combo on its fallback entry.
                        string rankType = null;

                        if (m_idParams.RankType != null && m_idParams.RankType.IsLiteral)
                        {
                            rankType = m_idParams.RankType.Value;
                        }

                        // The list is filled before the rank is read, so a Maximum taken from the
                        // selected rank type is in place when the rank is clamped below.
                        PopulateRankTypesList(rankType);

                        if (m_idParams.RankType != null && !m_idParams.RankType.IsLiteral)
                        {
                            txtRankTypeReference.Text = m_idParams.RankType.Value;
                            // RankType reads this mode to decide between the reference text box
                            // and the combo.
                            btnReferenceRankType.CellReferenceMode = true;
                        }

                        if (m_idParams.Rank != null && !String.IsNullOrEmpty(m_idParams.Rank.Value))
                        {
                            if (m_idParams.Rank.IsLiteral)
                            {
                                int rank;
                                // TryParse leaves rank at 0 on failure, so non-numeric or
                                // non-positive text keeps numRank's current value. A value above
                                // Maximum is clamped: with Maximum 20, "35" becomes 20.
                                int.TryParse(m_idParams.Rank.Value, out rank);
                                if (rank > 0)
                                {
                                    if (rank > numRank.Maximum) { numRank.Value = numRank.Maximum; }
                                    else { numRank.Value = rank; }
                                }
                            }
                            else { numRank.CellReference = m_idParams.Rank.Value; }

                            // Any rank value, literal or cell reference, puts the form in rank
                            // mode.
                            rbRank.Checked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the rank type combo. The "None" entry goes first when present, so the fallback
        /// index 0 selects it; otherwise index 0 is the first permitted type. Hidden types are
        /// skipped. Types not permitted for the shared client type are also skipped; that client
        /// type is null when there is no SharedData. If several names match the selection
        /// case-insensitively, the last one stays selected.
        /// </summary>
        private void PopulateRankTypesList(string selectedRankType)
        {
            bool bFoundSelectedType = false;

            RankMaximum rankMaxNone = m_rankMaximums.findRankMaximum("None");
            ImageComboItem cmbItemNone = null;
            if (rankMaxNone != null)
            {
                cmbItemNone = new ImageComboItem();
                cmbItemNone.Item = new MarginDisplayItem(rankMaxNone);

                cmbRankType.Items.Add(cmbItemNone);
            }

            string clientType = null;

            if (AddinHelper.SharedData != null) { clientType = AddinHelper.SharedData.ClientType; }

            foreach (RankMaximum rankMaximum in m_rankMaximums.Values)
            {
                if (rankMaximum.Hidden != null && rankMaximum.Hidden.Value == true) { continue; }

                if (rankMaximum.ClientTypePermitted(clientType))
                {
                    String displayName = rankMaximum.RankType;
                    Image image = null;
                    if (displayName.StartsWith(TOP_BY, StringComparison.InvariantCultureIgnoreCase))
                    {
                        image = global::Sollavo.TalvelixComAddin.Forms.Resources.up;
                    }
                    else if (displayName.StartsWith(BOTTOM_BY, StringComparison.InvariantCultureIgnoreCase))
                    {
                        image = global::Sollavo.TalvelixComAddin.Forms.Resources.down;
                    }

                    ImageComboItem cmbItem = new ImageComboItem();
                    MarginDisplayItem sliceItem = new MarginDisplayItem(rankMaximum);
                    cmbItem.Image = image;
                    cmbItem.Item = sliceItem;

                    int resultItem = cmbRankType.Items.Add(cmbItem);

                    if (!String.IsNullOrEmpty(selectedRankType) && displayName.Equals(selectedRankType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        cmbRankType.SelectedIndex = resultItem;
                        bFoundSelectedType = true;
                    }
                }
            }

            if (!bFoundSelectedType)
            {
                cmbRankType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Splits the compact literal on ';'. Two parts give entity and instrument. Three or more
        /// give entity, rank and rank type, and later parts are ignored: "E;5;R" sets entity E,
        /// rank 5, rank mode and selects rank type R. A single part takes the entity from
        /// m_idParams.Entity instead. Any exception, such as a non-numeric rank from
        /// Convert.ToDecimal, is logged, and the remaining steps, including filling the rank type
        /// list, are skipped.
        /// </summary>
        private void GetValuesFromIdentifier()
        {
            try
            {
                string[] idComponents = m_idParams.Identifier.Value.Split(new char[] { ';' });
                string symbolCode = null;

                if (idComponents.Length > 1)
                {
                    int cnt = 0;
                    foreach (string s in idComponents)
                    {
                        switch (cnt)
                        {
                            case 0: // Entity
                                txtEntity.Text = s;
                                break;
                            case 1:
                                if (idComponents.Length == 2) // Instrument
                                {
                                    txtInstrument.Text = s;
                                    rbInstrument.Checked = true;
                                }
                                else // Rank
                                {
                                    numRank.Value = Convert.ToDecimal(s);
                                    rbRank.Checked = true;
                                }
                                break;
                            case 2: // Rank type
                                symbolCode = s; break;
                        }
                        cnt++;
                    }
                }
                else { txtEntity.Text = m_idParams.Entity.Value; }
                
                PopulateRankTypesList(symbolCode);
            }
            catch (Exception e) { AddinHelper.LogError(e); }
        }

        #endregion
        
        /// <summary>
        /// Enables only the controls of the checked mode; the entity box stays enabled in both. The
        /// combo gets a window or control background to match.
        /// </summary>
        private void ChangeRadioButtonMode()
        {
            txtInstrument.Enabled = rbInstrument.Checked;
            txtRankTypeReference.Enabled = rbRank.Checked;            
            btnReferenceRankType.Enabled = rbRank.Checked;
            numRank.Enabled = rbRank.Checked;
            cmbRankType.Enabled = rbRank.Checked;
            cmbRankType.BackColor = rbRank.Checked ? Color.FromName(KnownColor.Window.ToString()) : Color.FromName(KnownColor.Control.ToString());
            
            SetOkButtonState();
        }




        /// <summary>
        /// Instrument mode needs a non-empty Instrument. Rank mode needs a non-empty Rank and a
        /// RankType other than empty or "None". Both modes also need a non-empty Entity.
        /// </summary>
        private void SetOkButtonState()
        {
            bool enableOk = false;

            if (rbInstrument.Checked) { enableOk = !String.IsNullOrEmpty(Instrument); }
            else 
            {
                    enableOk = !String.IsNullOrEmpty(Rank) 
                               && !String.IsNullOrEmpty(RankType) 
                               && !RankType.Equals("None", StringComparison.InvariantCultureIgnoreCase); 
            }
            btnOK.Enabled = enableOk && !String.IsNullOrEmpty(Entity);
        }

        
        #region Public Properties         
        /// <summary>
        /// A leading "=" in the text marks a cell reference.
        /// </summary>
        public bool EntityIsCellReference { get { return txtEntity.Text.StartsWith("="); } }

        public bool InstrumentIsCellReference { get { return txtInstrument.Text.StartsWith("="); } }
        
        public bool RankTypeIsCellReference { get { return btnReferenceRankType.CellReferenceMode; } }

        public bool RankIsCellReference { get { return numRank.CellReferenceMode; } }
       
        /// <summary>
        /// Strips exactly one leading "=", so "=A1" gives "A1".
        /// </summary>
        public string Entity 
        { 
            get 
            {
                if(EntityIsCellReference)
                {
                    return txtEntity.Text.Remove(0, 1);
                }
                else
                {
                    return txtEntity.Text;
                }
            }
        }

        public string Instrument 
        { 
            get 
            {
                if (InstrumentIsCellReference)
                {
                    return txtInstrument.Text.Remove(0, 1);
                }
                else
                {
                    return txtInstrument.Text;
                }
            }
        }

        /// <summary>
        /// In cell-reference mode, returns the reference text as typed. Otherwise returns the
        /// RankType of the selected MarginDisplayItem. Any exception, or no such item, yields
        /// DEFAULT.
        /// </summary>
        public string RankType
        {
            get
            {
                try
                {
                    if (RankTypeIsCellReference) { return txtRankTypeReference.Text; }
                    else
                    {
                        ImageComboItem cmbItem = cmbRankType.SelectedItem as ImageComboItem;
                        if (cmbItem != null && cmbItem.Item is MarginDisplayItem)
                        {
                            return ((MarginDisplayItem)cmbItem.Item).RankMaximum.RankType.ToString();
                        }
                    }
                }
                catch { }

                return DEFAULT;
            }
        }

        public string Rank
        {
            get
            {
                // The "#" format writes the rank without decimals, e.g. 5 gives "5". A value of 0
                // would give an empty string, which SetOkButtonState treats as missing.
                if (RankIsCellReference) { return numRank.CellReference; }
                else { return String.Format("{0:#}", numRank.Value); }
            }
        }

        public MarginFormMode Mode { get { return rbInstrument.Checked ? MarginFormMode.Instrument : MarginFormMode.Rank; } }
        #endregion

        #region Events

        #region TextChanged

        private void txtInstrument_TextChanged(Object sender, EventArgs e) { SetOkButtonState(); }

        private void txtEntity_TextChanged(Object sender, EventArgs e) { SetOkButtonState(); }

        private void txtRankTypeReference_TextChanged(Object sender, EventArgs e) { SetOkButtonState(); }

        #endregion

        /// <summary>
        /// The cast relies on every combo entry being an ImageComboItem, as PopulateRankTypesList
        /// adds them. The selected type's MaximumRanking then becomes the upper bound of numRank.
        /// </summary>
        private void cmbRankType_SelectedValueChanged(Object sender, EventArgs e)
        {
            SetOkButtonState();
            MarginDisplayItem displayItem = ((ImageComboItem)cmbRankType.SelectedItem).Item as MarginDisplayItem;
            if (displayItem != null && displayItem.RankMaximum != null)
            {
                numRank.Maximum = displayItem.RankMaximum.MaximumRanking;
            }
        }

        /// <summary>
        /// The reference text box and the combo sit at the same spot, so only the one for the
        /// current mode is shown.
        /// </summary>
        private void SetCellReferenceMode()
        {
            txtRankTypeReference.Visible = btnReferenceRankType.CellReferenceMode;
            cmbRankType.Visible = !btnReferenceRankType.CellReferenceMode;

            SetOkButtonState();
        }

        private void btnReferenceRankType_ModeChanged(Object sender, EventArgs e) { SetCellReferenceMode(); }

        /// <summary>
        /// Setting the text raises TextChanged, which refreshes the OK button.
        /// </summary>
        private void btnReferenceRankType_CellReferenceChanged(Object sender, StringEventArgs e) { txtRankTypeReference.Text = e.Value; }

        /// <summary>
        /// Both radios use the same handler, because a switch raises CheckedChanged on each of
        /// them.
        /// </summary>
        private void rbInstrument_CheckedChanged(Object sender, EventArgs e) { ChangeRadioButtonMode(); }

        private void rbRank_CheckedChanged(Object sender, EventArgs e) { ChangeRadioButtonMode(); }

        #endregion
    }
}
