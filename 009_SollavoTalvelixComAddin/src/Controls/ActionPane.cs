/*
 * Hosts an Excel task pane with Query, Search, Library, News and Help tabs. The Query tab builds a
 * worksheet formula from four inputs (the chosen source method, the fields ticked or selected in
 * the tree, the identifier typed into whichever identifier control is active, and the advanced
 * options) and hands it to AddinHelper to write into cells. HandleTreeViewChange sets
 * m_selectedDataType, which decides the visible identifier panel, the ActiveCombo and how
 * DoCalculation shapes the identifier text. m_identifierIsLiteral decides whether that text is
 * plain or built as an Excel string concatenation. The Search tab writes lookup formulas into a
 * hidden sheet and counts cells still reading the pending marker; the public
 * HandleSearchResultsChanged rereads them until none are pending, then binds the grid.
 * Application.Idle drives SetControlStates, and m_eventsEnabled is cleared around programmatic UI
 * changes so handlers do not react to the pane's own updates.
 */
namespace Sollavo.TalvelixComAddin.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using AddinExpress.XL;
    using NSpring.Logging;
    using Sollavo.TalvelixApiCommon;
    using Sollavo.TalvelixApiCommon.DataModel;
    using Sollavo.TalvelixClientCommon;
    using Sollavo.TalvelixClientCommon.DataModel;
    using Sollavo.TalvelixComAddin;
    using Sollavo.TalvelixComAddin.DataModel;
    using Sollavo.TalvelixComAddin.Forms;
    using Sollavo.Util.BaseTypes;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Task pane from the Add-in Express library. Nearly all members touch WinForms controls, so
    /// the methods that can be reached from another thread (SetControlStates, PopulateFunctions,
    /// InitialiseNews, InitialiseHelp, InitialiseLibrary, RemoveLibraryTab, SetInfoMessage) first
    /// marshal to the UI thread with Invoke.
    /// </summary>
    public class ActionPane : ADXExcelTaskPane
    {
        #region Member Variables

        #region Private Consts

        #region Instrument Types

        /// <summary>
        /// Compared with ApiAvailableValue.Name of the entries loaded from the INSTRUMENTTYPE
        /// identifier. The same strings are written into formulas as the InstrumentType value, so
        /// they must match what the server accepts.
        /// </summary>
        private const string INSTRUMENT_TYPES_ALL_INSTRUMENTS = "Any";
        private const string INSTRUMENT_TYPES_ALL_EQUITIES = "Equity";
        private const string INSTRUMENT_TYPES_ALL_BONDS = "Bond";
        private const string INSTRUMENT_TYPES_US_EQUITIES = "UsEquity";
        private const string INSTRUMENT_TYPES_EURO_EQUITIES = "EuroEquity";

        #endregion Instrument Types

        /// <summary>
        /// Compared, case-sensitively, with ApiDataDefinition.DataType in HandleTreeViewChange to
        /// choose m_selectedDataType and the identifier panel brought to the front.
        /// </summary>
        private const string RANKED_INSTRUMENT_TYPE = "RANKEDINSTRUMENT";
        private const string TRANSACTION_TYPE = "TRANSACTION";
        private const string CLIENT_TRANSACTION_TYPE = "CLIENTTRANSACTION";
        private const string MARKET_SHARE = "MARKETSHARE";
        private const string EXCHANGE_TYPE = "EXCHANGE";
        private const string DISCLOSURE_TYPE = "DISCLOSURE";
        private const string BAN_TYPE = "BAN";
        private const string MARGIN_TYPE = "MARGIN";
        private const string MARKET_TYPE = "MARKET";
        private const string CURRENCY_TYPE = "CURRENCY";
        private const string RANKED_COUNTERPART_TYPE = "RANKEDCOUNTERPART";
        private const string COUNTERPART_TYPE = "COUNTERPART";
        private const string ACCOUNT_TYPE = "ACCOUNT";
        private const string INSTRUMENT_ISSUE_TYPE = "ISSUES";
        private const string NEWS_TYPE = "NEWS";
        private const string INSTRUMENT_TYPE = "INSTRUMENT";
        /// <summary>
        /// Compared case-insensitively with method names. ACCOUNT_PERFORMANCE routes everything to
        /// ctlAPId; PENDING switches instrument fields to the generic identifier panel.
        /// </summary>
        private const string ACCOUNT_PERFORMANCE = "ACCOUNTPERFORMANCE";
        private const string PENDING = "PENDING";
        /// <summary>
        /// Column numbers on the hidden search sheet, one row per rank. DXLID_COL holds the search
        /// formula and the other columns reference it. UseSearchResultInQuery also subtracts an
        /// offset from these numbers to find grid columns, so they must follow the order of the
        /// DataTable columns.
        /// </summary>
        private const int INST_ID_COL = 1;
        private const int INST_NAME_COL = 2;
        private const int TICKER_COL = 3;
        private const int MARKET_COL = 4;
        private const int EXCHANGE_COL = 5;
        private const int ISIN_COL = 6;
        private const int SEDOL_COL = 7;
        private const int CUSIP_COL = 8;
        private const int QUICK_COL = 9;
        private const int DXLID_COL = 10;
        /// <summary>
        /// DataTable column names. The grid shows columns in the order btnSearch_Click adds them,
        /// which matches the column numbers above when INST_ID is present.
        /// </summary>
        private const string INST_ID_COL_NAME = "ID";
        private const string INST_NAME_COL_NAME = "Name";
        private const string MARKET_COL_NAME = "Market";
        private const string EXCHANGE_COL_NAME = "Exchange";
        private const string TICKER_COL_NAME = "TICKER";
        private const string ISIN_COL_NAME = "ISIN";
        private const string SEDOL_COL_NAME = "SEDOL";
        private const string CUSIP_COL_NAME = "CUSIP";
        private const string QUICK_COL_NAME = "QUICK";
        private const string DXLID_COL_NAME = "DXLID";
        /// <summary>
        /// Shown once after a write loop when AddinHelper reports that writing would overwrite
        /// existing cell content.
        /// </summary>
        private const string OVERWRITE_BLOCKED = "The operation has stopped and existing cell content will not be overwritten";
        /// <summary>
        /// Fixed HTML placed in the news browser whenever a feed fails to load or the reader raises
        /// an error.
        /// </summary>
        private const string NEWS_ERROR = "<div style=\"text-align: center\"><strong><span style=\"color: red\">News content is currently unavailable</span></strong></div>";
        private const string LBL_MARKET = "Market:";
        private const string LBL_IDENTIFIER = "Identifier:";
        private const string LBL_ACCOUNT = "Account:";
        /// <summary>
        /// Shown in lblInfo when the start rank plus the requested range size would run past
        /// numRankRangeSize.Maximum and the size has been cut back.
        /// </summary>
        private const string MAX_RESULTS_EXCEEDED = "Max Rank Exceeded!";
        /// <summary>
        /// Modifier value that, when advanced options report a MaxModifierRange, makes ranked range
        /// mode available.
        /// </summary>
        private const string INDEX_MODIFIER = "INDEX";

        #endregion Private Consts

        /// <summary>
        /// HTML template and item prefix read from embedded resources in ActionPane_Load and passed
        /// to RssReader.CreateHtmlItem. They stay null if loading fails.
        /// </summary>
        private string m_rssTemplateText;

        private string m_rssItemPrefix;
        /// <summary>
        /// Set by Show and cleared by the next ADXBeforeTaskPaneShow. Together with m_firstStart it
        /// decides whether a show request from the library is honoured or reset to the saved
        /// preference.
        /// </summary>
        private bool m_allowPanelDisplay;
        /// <summary>
        /// Created on first use in InitialiseNews and reused for every later feed load, so its
        /// Error handler is attached only once.
        /// </summary>
        private RssReader m_rssReader;
        /// <summary>
        /// True once InitialiseLibrary has run after login, whether or not a library URL was found.
        /// RemoveLibraryTab clears it so the next idle pass while logged in tries again. While it
        /// is false, webTemplates_Navigating lets navigation through untouched.
        /// </summary>
        private bool m_templatesInitialised;
        /// <summary>
        /// Both are copies of the result grid's default style; the suppress version gives selected
        /// cells the same colours as unselected ones.
        /// </summary>
        private DataGridViewCellStyle m_normalHighlight;
        private DataGridViewCellStyle m_suppressHighlight;
        /// <summary>
        /// Becomes true only after every hidden-sheet formula for a search has been written.
        /// HandleSearchResultsChanged posts results only when it is set, so a results callback that
        /// arrives while formulas are still being written cannot end the search with partial rows.
        /// </summary>
        private bool m_searchCellsSeeded;

        /// <summary>
        /// Number of hidden-sheet cells that read exactly "#DX: PENDING#" in the most recent read
        /// pass. It is reset before each pass; zero means every value has arrived.
        /// </summary>
        private int m_pendingSearchResultsCount;
        /// <summary>
        /// Once the referencing formulas in columns 1 to 9 have been written, they stay on the
        /// hidden sheet. Later searches rewrite only the DXLID column and rely on those references
        /// recalculating.
        /// </summary>
        private bool m_searchGridComplete;
        /// <summary>
        /// True when the identifier is plain text, false when it refers to a cell or is a formula.
        /// Every identifier builder uses it to choose between plain text such as ANY=X and Excel
        /// concatenation such as "ANY="&amp;A1. It is also passed as the literal flag of the
        /// Identifier parameter.
        /// </summary>
        private bool m_identifierIsLiteral;
        /// <summary>
        /// Makes the field configuration and search rank load happen once per session. It is reset
        /// only when the user is both logged out and disconnected.
        /// </summary>
        private bool m_fieldConfigDownloaded;
        /// <summary>
        /// True from the start of a search until SetSearchProgressState(false). While it is set,
        /// btnSearch acts as a Stop button and HandleSearchResultsChanged does its work.
        /// </summary>
        private bool m_searching;
        /// <summary>
        /// m_rankedRangeMode is the user's menu choice; m_allowRankedRangeMode says whether the
        /// current selection supports it. A ranged formula is built only when both are true.
        /// </summary>
        private bool m_rankedRangeMode;
        private bool m_allowRankedRangeMode;
        /// <summary>
        /// Set from AddinHelper's range box events under m_rangeBoxLock. SetControlStates disables
        /// the whole pane while the box is open.
        /// </summary>
        private bool m_rangeBoxDisplayed;
        private object m_rangeBoxLock = new object();
        private bool m_firstStart = true;
        /// <summary>
        /// Cleared around programmatic changes (feed selection, news grid refill, instrument type
        /// changes, formula writes). Handlers that check it then skip their work and do not feed
        /// the pane's own changes back into it.
        /// </summary>
        private bool m_eventsEnabled = true;
        /// <summary>
        /// Replaced with a new table at the start of every search and bound to dgResults only by
        /// PostSearchResults.
        /// </summary>
        private DataTable m_searchResults = new DataTable();
        /// <summary>
        /// Set only when exactly one namespace is selected. getFullIdValue uses its first supported
        /// identifier name as the default prefix.
        /// </summary>
        private ApiDataDefinition m_selectedDataDefinition;
        /// <summary>
        /// Number of ranked result rows a search asks for. It starts at 20 and is replaced by the
        /// MaxRank of the GroupData method's Search namespace once field configuration loads.
        /// </summary>
        private int m_maxSearchRank = 20;
        private ApiDataType m_selectedDataType = ApiDataType.Instrument;

        /// <summary>
        /// History of identifiers used in calculations, kept per ParamType. Switching between data
        /// types therefore restores the matching dropdown list instead of mixing identifiers of
        /// different kinds.
        /// </summary>
        private Dictionary<ParamType, List<TalvelixFormulaParam>> m_comboItems = new Dictionary<ParamType, List<TalvelixFormulaParam>>();
        /// <summary>
        /// Last selection per ParamType, stored as a list index or, with index -1, free text.
        /// UpdateComboList indexes it without checking, so every ParamType that getParamType can
        /// return needs an entry; PopulateSelectedItems seeds them.
        /// </summary>
        private Dictionary<ParamType, ComboBoxItem> m_selectedItems = new Dictionary<ParamType, ComboBoxItem>();
        /// <summary>
        /// Cached host window handle, filled on first read of HostWindowHwnd.
        /// </summary>
        private IntPtr m_hwnd = IntPtr.Zero;
        private ButtonEx btnSearch;
        private TabPage tabQuery;
        private Label label12;
        private TabPage tabSearch;
        private TabControl tabControl1;
        private TabPage tabLibrary;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewCheckBoxColumn Column3;
        private TabPage tabHelp;
        private WebBrowser webHelp;
        private StatusBar pnlStatus;
        private Panel pnlButtons;
        private Panel pnlBasicQuery;
        private Label label2;
        private ComboBox cmbFunctions;
        private Label label1;
        private TabPage tabNews;
        private WebBrowser webTemplates;
        private WebBrowser webBrowser1;
        private ToolTip toolTip1;
        private ImageList imageList1;
        private ComboBox cmbIdentifierType;
        private Label label4;
        private ComboBox cmbSearchType;
        private TextBox txtSearchValue;
        private Label label6;
        private GroupBox grpResults;
        private DataGridView dgResults;
        private SplitContainer splitContainer1;
        private WebBrowser webNews;
        private DataGridView dgNewsItems;
        private Panel pnlFeedControls;
        private ButtonEx btnRefresh;
        private ComboBox cmbSelectFeed;
        private Label label7;
        private DataGridViewTextBoxColumn colTitle;
        private DataGridViewTextBoxColumn colDate;
        private DataGridViewTextBoxColumn colSpacer;
        private ButtonEx btnUseInQuery;
        private Panel pnlLibraryControls;
        private ButtonEx btnRefreshTemplate;
        private SplitContainer splitQuery;
        private TreeViewEx tvFields;
        private CollapsiblePanel pnlAdvancedOptions;
        private Panel panel1;
        private ButtonEx btnRestartHelp;
        private Panel pnlInstrumentId;
        private ComboBox cmbInstrumentType;
        private Label lblInstrumentId;
        private Panel pnlPublicDataId;
        private Label label5;
        private ButtonEx btnDefineAuthority;
        private Panel pnlRankedInstrumentId;
        private Label label8;
        private Panel pnlTransactionId;
        private Label label11;
        private ButtonEx btnDefineConstituent;
        private PictureBox picSearching;
        private Label lblPreSearch;
        private Label lblSearchInstrumentName;
        private ComboIdentifierControl ctlInstrumentId;
        private ComboIdentifierControl ctlTransactionId;
        private ComboIdentifierControl ctlPublicDataId;
        private ComboIdentifierControl ctlRankedInstrumentId;
        private NumericUpDownControl numTransactionRank;
        private NumericUpDown numRankRangeSize;
        private Label lblInfo;
        private Label label3;
        private SplitButton btnCalculate;
        private ContextMenuStrip contextMnuRange;
        private ToolStripMenuItem mnuSingleResult;
        private ToolStripMenuItem mnuRangedResult;
        private Label lblRange;
        private Panel pnlGenericId;
        private ComboIdentifierControl ctlGenericId;
        private Label lblGenericId;
        private Panel pnlAPId;
        private ComboIdentifierControl ctlAPId;
        private ButtonEx btnDefineAPId;
        private Label lblApiId;
        private Panel panelGenericIdentifier;
        private ComboIdentifierControl comboGenericIdentifier;
        private ButtonEx buttonGenericIdentifierDefine;
        private Label labelGenericIdentifier;
        private System.ComponentModel.IContainer components;

        #endregion Member Variables

        #region Constructor

        public ActionPane()
        {
            // Must run first, because every following statement uses controls created there.
            InitializeComponent();

            // In integration mode there is no Help tab, and RefreshWebHelp and InitialiseHelp also
            // skip navigation.
            if (RtdLocalConfig.Instance.IsIntegrationMode)
            {
                tabControl1.Controls.Remove(tabHelp);
            }

            // Set the action for the status bar so that help can be refreshed when login is established
            pnlStatus.SetActionOnLogin(() => { RefreshWebHelp(); });

            // A nullable DateTime value type makes sorting on the date column chronological rather
            // than textual; the designer's "g" format controls only how the date is displayed.
            colDate.ValueType = typeof(DateTime?);
            Font font = new Font("Arial", 8.0F);
            dgNewsItems.DefaultCellStyle.Font = font;

            dgResults.DefaultCellStyle.Font = font;
            // The styles are copied here, after the grid font is set, so both carry the 8-point
            // Arial font. The suppress style's selection colours equal its normal colours, so a
            // row that uses it shows no visible selection.
            m_normalHighlight = new DataGridViewCellStyle(dgResults.DefaultCellStyle);
            m_suppressHighlight = new DataGridViewCellStyle(dgResults.DefaultCellStyle);
            m_suppressHighlight.SelectionBackColor = m_suppressHighlight.BackColor;
            m_suppressHighlight.SelectionForeColor = m_suppressHighlight.ForeColor;

            // The tree, status bar and advanced options panel raise custom events, so they are
            // wired here rather than in InitializeComponent.
            tvFields.SelectionChange += tvFields_SelectionChange;
            tvFields.CheckedChange += tvFields_CheckedChange;
            pnlStatus.StatusChanged += pnlStatus_StatusChanged;
            pnlAdvancedOptions.ShowHideStatusChange += pnlAdvancedOptions_ShowHideStatusChange;

            // AddinHelper raises these static events when its cell range picker opens and closes.
            // The pane mirrors that state into m_rangeBoxDisplayed.
            AddinHelper.RangeBoxOpened += AddinHelper_RangeBoxOpened;
            AddinHelper.RangeBoxClosed += AddinHelper_RangeBoxClosed;
            pnlAdvancedOptions.ModifierSelectionChanged += pnlAdvancedOptions_ModifierSelectionChanged;
            // Seeds m_selectedItems so UpdateComboList can read any ParamType before the user has
            // entered an identifier.
            this.PopulateSelectedItems();
        }

        #endregion Constructor

        public IntPtr HostWindowHwnd
        {
            // Reads the non-public HostHandle property through reflection and caches it. While the
            // read returns IntPtr.Zero, each access tries again.
            get
            {
                // Lazily retrieve the handle.
                if (m_hwnd == IntPtr.Zero)
                {
                    // HostHandle is an internal property so we use reflection to
                    // access it.
                    var flags = BindingFlags.Instance
                              | BindingFlags.NonPublic
                              | BindingFlags.GetProperty;

                    // InvokeMember throws MissingMethodException if the property is not there, and
                    // the result is unboxed to IntPtr, so a property of another type would throw
                    // on the cast.
                    m_hwnd = (IntPtr)this.GetType().InvokeMember(
                                                        "HostHandle",
                                                        flags,
                                                        null,
                                                        this,
                                                        null);
                }

                return m_hwnd;
            }
        }

        #region Events

        #region Local Events

        private void pnlAdvancedOptions_ModifierSelectionChanged(object sender, ModifierSelectionChangedEventArgs e)
        {
            // Acts only when the panel reports a range limit. Ranked range mode is then allowed
            // for the INDEX modifier alone (any case), and the range size box is capped at the
            // limit. Without a limit the current state is left as it is.
            if (pnlAdvancedOptions.MaxModifierRange.HasValue)
            {
                m_allowRankedRangeMode = string.Equals(e.SelectedModifier, INDEX_MODIFIER, StringComparison.InvariantCultureIgnoreCase);
                numRankRangeSize.Maximum = pnlAdvancedOptions.MaxModifierRange.Value;
            }
        }

        #endregion Local Events

        private void PopulateSelectedItems()
        {
            // Clear must come first, because Dictionary.Add throws on a key that already exists
            // and this method also runs from ResetControlStates.
            m_selectedItems.Clear();
            m_selectedItems.Add(ParamType.Identifier, new ComboBoxItem());
            m_selectedItems.Add(ParamType.ClientMarketConstituents, new ComboBoxItem());
            m_selectedItems.Add(ParamType.MarketAggregates, new ComboBoxItem());
            m_selectedItems.Add(ParamType.MarketConstituents, new ComboBoxItem());
            m_selectedItems.Add(ParamType.FxRates, new ComboBoxItem());
            m_selectedItems.Add(ParamType.PublicBans, new ComboBoxItem());
            m_selectedItems.Add(ParamType.PublicDisclosures, new ComboBoxItem());
            m_selectedItems.Add(ParamType.PublicExchanges, new ComboBoxItem());
            m_selectedItems.Add(ParamType.PublicMargins, new ComboBoxItem());
            m_selectedItems.Add(ParamType.PublicNews, new ComboBoxItem());
            m_selectedItems.Add(ParamType.Account, new ComboBoxItem());
            m_selectedItems.Add(ParamType.AccountMarket, new ComboBoxItem());
            m_selectedItems.Add(ParamType.AccountInstrument, new ComboBoxItem());
            m_selectedItems.Add(ParamType.AccountCounterpart, new ComboBoxItem());
            m_selectedItems.Add(ParamType.AccountRankedInstrument, new ComboBoxItem());
            m_selectedItems.Add(ParamType.AccountRankedCounterpart, new ComboBoxItem());
        }

        private void AddinHelper_RangeBoxClosed(object sender, EventArgs e)
        {
            // The lock keeps the flag consistent if the range box events are raised off the UI
            // thread; SetControlStates reads it without the lock.
            lock (m_rangeBoxLock)
            {
                m_rangeBoxDisplayed = false;
            }
        }

        private void AddinHelper_RangeBoxOpened(object sender, EventArgs e)
        {
            lock (m_rangeBoxLock)
            {
                m_rangeBoxDisplayed = true;
            }
        }

        private void rssReader_Error(object sender, RssReaderErrorEventArgs e)
        {
            // Shows the fixed error HTML and logs the reader's message.
            HandleNewsError(e.Message);
        }

        private void IdentifierKeyDown(object sender, EventArgs e)
        {
            // Enter key pressed, which we'll interpret as a 'Get data' action
            if (this.CanCalculate())
            {
                this.DoCalculation();
            }
        }

        private void IdentifierTextChanged(object sender, EventArgs e)
        {
            ComboIdentifierControl idControl = sender as ComboIdentifierControl;
            if (idControl != null)
            {
                // An identifier is literal only if it does not start with "=" and the formula
                // parameter helper also treats its text as literal. For example "=A1" is never
                // literal.
                m_identifierIsLiteral = (!idControl.Identifier.StartsWith("="));
                m_identifierIsLiteral = m_identifierIsLiteral && TalvelixFormulaParams.TextBoxValueIsLiteral(idControl.Identifier);

                // Reset all send values to null
                this.lblSearchInstrumentName.Visible = false;
                idControl.Tag = null;

                // For a single ranked namespace, the range size limit follows the rank type named
                // in the typed formula if that namespace defines a maximum for it; otherwise the
                // namespace's MaxRank applies.
                if (m_selectedDataType == ApiDataType.RankedInstrument)
                {
                    List<ApiDataDefinition> nsDefs = tvFields.GetSelectedNamespaces();
                    if (nsDefs.Count == 1)
                    {
                        string rankedParam = AddinHelper.GetRankTypeFromFormula(idControl.Text);
                        if (!string.IsNullOrEmpty(rankedParam) && nsDefs[0].RankMaximums.findRankMaximum(rankedParam) != null)
                        {
                            numRankRangeSize.Maximum = nsDefs[0].RankMaximums.findRankMaximum(rankedParam).MaximumRanking;
                        }
                        else
                        {
                            numRankRangeSize.Maximum = nsDefs[0].MaxRank;
                        }
                    }
                }
                else if (this.m_selectedDataType == ApiDataType.Margin)
                {
                    this.m_allowRankedRangeMode = this.AllowMarginRankedRangeMode();
                }

                // Records what the user entered for the current ParamType. A case-insensitive
                // match with a history item keeps the control's index; anything else is stored
                // with index -1 and its text, which UpdateComboList later restores as plain text.
                bool itemFound = false;
                ParamType pType = this.getParamType(m_selectedDataType);
                if (m_comboItems.ContainsKey(pType))
                {
                    foreach (TalvelixFormulaParam i in m_comboItems[pType])
                    {
                        if (i.Value.Equals(idControl.Text, StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_selectedItems[pType] = new ComboBoxItem(idControl.SelectedIndex, idControl.Text);
                            itemFound = true;
                            break;
                        }
                    }
                }

                if (!itemFound)
                {
                    m_selectedItems[pType] = new ComboBoxItem(-1, idControl.Text);
                }
            }
        }

        private void cmbSearchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // These three handlers save the combo indexes into preferences.
            // PopulateIdentifierPanels restores them after each status change.
            Preferences.getInstance().InstrumentSearchType = cmbSearchType.SelectedIndex;
        }

        private void cmbInstrumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            Preferences.getInstance().InstrumentQueryType = cmbInstrumentType.SelectedIndex;
        }

        private void cmbIdentifierType_SelectedIndexChanged(object sender, EventArgs e)
        {
            Preferences.getInstance().InstrumentSearchIdType = cmbIdentifierType.SelectedIndex;
        }

        private void ActionPane_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the status subscription is removed here; the other subscriptions made in the
            // constructor are left as they are.
            pnlStatus.StatusChanged -= pnlStatus_StatusChanged;
        }

        private void txtSearchValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Calls the click handler directly. The Enabled check means Enter does nothing while
            // SetControlStates keeps the button disabled (logged out, empty text or API-only
            // permissions).
            if (e.KeyCode == Keys.Return && this.btnSearch.Enabled)
            {
                this.btnSearch_Click(null, null);
            }
        }

        private void dgResults_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only respond to mouse left clicks
            if (e.Button == MouseButtons.Left && m_pendingSearchResultsCount == 0)
            {
                this.UseSearchResultInQuery(e.RowIndex);
            }
        }

        private void dgResults_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Sorting is done here by hand; PostSearchResults sets the columns to programmatic
            // sort mode before binding.
            int previousOffset = dgResults.HorizontalScrollingOffset;
            // The direction comes from the column's current glyph, with None treated as Ascending.
            // A column already marked Ascending therefore sorts Ascending again rather than
            // toggling.
            SortOrder sortOrder = dgResults.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
            if (sortOrder == SortOrder.None)
            {
                sortOrder = SortOrder.Ascending;
            }

            // Sort is skipped when the grid has no rows; the glyphs below are still updated.
            if (dgResults.Rows.Count > 0)
            {
                dgResults.Sort(dgResults.Columns[e.ColumnIndex], sortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            }

            // Only the clicked column keeps a glyph, so the previously sorted column loses its
            // arrow.
            foreach (DataGridViewColumn col in dgResults.Columns)
            {
                if (col.Index == e.ColumnIndex)
                {
                    dgResults.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortOrder;
                }
                else
                {
                    dgResults.Columns[col.Index].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }

            // Sometimes the CurrentCell jumps to the right hand side of the search results
            // and the grid jumps to fit the CurrentCell into view, so scroll back to the sorted column.
            if (previousOffset > this.Width / 3)
            {
                dgResults.FirstDisplayedScrollingColumnIndex = (e.ColumnIndex);
            }

            dgResults.Refresh();
        }

        private void btnUseInQuery_Click(object sender, EventArgs e)
        {
            // Reads only the first selected row. SetControlStates enables this button only when
            // exactly one row is selected and nothing is pending.
            this.UseSearchResultInQuery(dgResults.SelectedRows[0].Index);
        }

        private void tvFields_SelectionChange(object sender, TreeViewEventArgs e)
        {
            // Selection and check changes both recompute the data type, panels, rank limits and
            // identifier history from scratch.
            this.HandleTreeViewChange();
        }

        private void tvFields_CheckedChange(object sender, TreeViewEventArgs e)
        {
            this.HandleTreeViewChange();
        }

        /// <summary>
        /// Runs on every login or connection status change. Field configuration and the search rank
        /// are loaded once. After that, instrument types, saved combo indexes, the function list
        /// and browser permissions are rebuilt every time. A running search is stopped. If not both
        /// logged in and connected, the library tab is removed and the advanced options are reset.
        /// </summary>
        private void pnlStatus_StatusChanged(object sender, EventArgs e)
        {
            if (!m_fieldConfigDownloaded)
            {
                try
                {
                    // Each loading step has its own try block, so a failure here is logged and the
                    // rank lookup below still runs. The flag is set only on success, so the load
                    // is retried on the next status change.
                    FieldConfig.initConfigFromLocal("Caldera Toolkit");
                    m_fieldConfigDownloaded = true;
                    AddinHelper.LogMessage(Level.Info, "Field config downloaded");
                }
                catch (Exception exc)
                {
                    AddinHelper.LogError(exc);
                }

                try
                {
                    // The search rank comes from the Search namespace of GroupData; if either is
                    // missing, m_maxSearchRank keeps its previous value.
                    ApiMethodDefinition md = AddinHelper.GetMethodDefinition("GroupData");
                    if (md != null)
                    {
                        ApiDataDefinition dd1 = md.findDataDefinitionByNamespace("Search");
                        if (dd1 != null)
                        {
                            m_maxSearchRank = dd1.MaxRank;
                        }
                    }
                }
                catch (Exception exc)
                {
                    AddinHelper.LogError(exc);
                }
            }

            // Order matters: PopulateIdentifierPanels sets SelectedIndex on combos that
            // populateInstrumentTypes has just refilled. PopulateFunctions clears the tree and
            // selects a method, which rebuilds the visible fields.
            this.populateInstrumentTypes();
            this.PopulateIdentifierPanels();
            this.PopulateFunctions(true);

            this.SetWebPagePermissions();

            if (m_searching)
            {
                // The user must have lost their connection
                this.SetSearchProgressState(false);
            }

            // Either a missing login or a lost connection is enough to remove the library and
            // reset options.
            if (!AddinHelper.IsLoggedIn || !AddinHelper.IsConnected)
            {
                RemoveLibraryTab();
                pnlAdvancedOptions.Reset();
            }

            // Requires both, so a short loss of connection while still logged in does not force
            // the configuration to reload.
            if (!AddinHelper.IsLoggedIn && !AddinHelper.IsConnected)
            {
                m_fieldConfigDownloaded = false;
            }
        }

        private void pnlAdvancedOptions_ShowHideStatusChange(object sender, EventArgs e)
        {
            this.AdjustSplitterDistance();
        }

        private void ActionPane_Resize(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                this.AdjustSplitterDistance();
            }
        }

        private void cmbFunctions_SelectedValueChanged(object sender, EventArgs e)
        {
            tvFields.ShowMethodFields(this.getSelectedMethodName(), true);
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            this.DoCalculation();
        }

        /// <summary>
        /// Acts as a toggle. While a search runs it stops it; otherwise it fills the hidden search
        /// sheet with one search formula per rank plus formulas that read fields from each result,
        /// then either waits for pending values or posts results at once. The culture switch at the
        /// start is undone at the end of both branches.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Issue for comma user languages leading to incorrect formula
            AddinHelper.ApplySafeUICulture();

            // Stopping only resets the progress UI and finalises the results handler. The
            // hidden-sheet formulas stay in place.
            bool stopExisting = m_searching;
            if (stopExisting)
            {
                // Force an end to any existing search
                AddinHelper.LogMessage(Level.Verbose, "Stop existing search");

                try
                {
                    this.SetSearchProgressState(false);
                }
                catch (Exception ex)
                {
                    AddinHelper.LogError(ex);
                }
            }
            else
            {
                AddinHelper.LogMessage(Level.Verbose, "Start new search");

                try
                {
                    // Start a new search
                    m_searching = true;
                    // Maps a 1-based column number to its column letter through index col - 1;
                    // DXLID_COL 10 gives index 9, 'J', so every reference formula points at
                    // J{row}.
                    string VALID_COLUMNS = "ABCDEFGHIJKLMNOPQRSTUVWYZ";
                    this.Cursor = Cursors.WaitCursor;
                    lblPreSearch.Visible = true;
                    btnUseInQuery.Enabled = false;
                    dgResults.DataSource = null;
                    m_searchCellsSeeded = false;
                    dgResults.Rows.Clear();
                    // Lets the cleared grid and the "Building search query" label paint before the
                    // long write loop. It also processes any other queued messages, including user
                    // input.
                    Application.DoEvents();

                    m_searchResults = new DataTable();
                    m_pendingSearchResultsCount = 0;
                    // The ID column exists only for internal users. Every other user's grid is one
                    // column narrower, which UseSearchResultInQuery allows for with its column
                    // offset.
                    if (AddinHelper.IsInternalUser)
                    {
                        m_searchResults.Columns.Add(INST_ID_COL_NAME);
                    }

                    m_searchResults.Columns.Add(INST_NAME_COL_NAME);
                    m_searchResults.Columns.Add(TICKER_COL_NAME);
                    m_searchResults.Columns.Add(MARKET_COL_NAME);
                    m_searchResults.Columns.Add(EXCHANGE_COL_NAME);
                    m_searchResults.Columns.Add(ISIN_COL_NAME);
                    m_searchResults.Columns.Add(SEDOL_COL_NAME);
                    m_searchResults.Columns.Add(CUSIP_COL_NAME);
                    m_searchResults.Columns.Add(QUICK_COL_NAME);
                    m_searchResults.Columns.Add(DXLID_COL_NAME);

                    // Maps the identifier combo text to the search key: "Any identifier" becomes
                    // ANY and "Name" becomes InstrumentName (both compared ignoring case). Ticker,
                    // ISIN, SEDOL, CUSIP and QUICK pass through as displayed.
                    string searchIdType = cmbIdentifierType.Text;
                    if (searchIdType.Equals("Any Identifier", StringComparison.InvariantCultureIgnoreCase))
                    {
                        searchIdType = "ANY";
                    }
                    else if (searchIdType.Equals(INST_NAME_COL_NAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        searchIdType = "InstrumentName";
                    }

                    string instrumentType = null;
                    // Four of the names pass through; every other value, including Bond, becomes
                    // Bond. A null SelectedItem throws NullReferenceException, which the outer
                    // catch logs after clearing m_searching.
                    switch ((cmbSearchType.SelectedItem as ApiAvailableValue).Name)
                    {
                        case INSTRUMENT_TYPES_ALL_INSTRUMENTS:
                            instrumentType = INSTRUMENT_TYPES_ALL_INSTRUMENTS;
                            break;

                        case INSTRUMENT_TYPES_ALL_EQUITIES:
                            instrumentType = INSTRUMENT_TYPES_ALL_EQUITIES;
                            break;

                        case INSTRUMENT_TYPES_US_EQUITIES:
                            instrumentType = INSTRUMENT_TYPES_US_EQUITIES;
                            break;

                        case INSTRUMENT_TYPES_EURO_EQUITIES:
                            instrumentType = INSTRUMENT_TYPES_EURO_EQUITIES;
                            break;

                        default:
                            instrumentType = INSTRUMENT_TYPES_ALL_BONDS;
                            break;
                    }

                    try
                    {
                        // Paired with FinaliseSearchResultsHandler, which
                        // SetSearchProgressState(false) calls when the search ends or is stopped.
                        AddinHelper.AddinModule.InitialiseSearchResultsHandler();
                        // Screen updating is off only while cells are written and read; the
                        // finally block turns it back on even if a write throws.
                        AddinHelper.ScreenUpdating = false;
                        // Writes one search formula per rank into column J. For example, rank 3
                        // searching Ticker "ABC" among Equity gives
                        // =dxg("Ticker=ABC;Rank=3;InstrumentType=Equity","Search.DXLID").
                        for (int row = 1; row <= m_maxSearchRank; row++)
                        {
                            string formula = null;
                            formula = string.Format(
                                    "=dxg(\"{0}={1};Rank={2};InstrumentType={3}\",\"Search.DXLID\")",
                                    searchIdType,
                                    txtSearchValue.Text,
                                    row,
                                    instrumentType);
                            AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, DXLID_COL, formula);
                        }

                        // Writes the field formulas that reference column J on the first search
                        // only. Every cell is then read back; the values are discarded here, and
                        // each read serves only to count cells still pending in
                        // m_pendingSearchResultsCount.
                        for (int row = 1; row <= m_maxSearchRank; row++)
                        {
                            int col = DXLID_COL;
                            string formula = null;
                            if (!m_searchGridComplete)
                            {
                                if (AddinHelper.IsInternalUser)
                                {
                                    // INSTRUMENT ID
                                    formula = string.Format("=dxg({0}{1},\"InstrumentId\")", VALID_COLUMNS[col - 1], row);
                                    AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, INST_ID_COL, formula);
                                }

                                // INSTRUMENT NAME
                                formula = string.Format("=dxg({0}{1},\"InstrumentName\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, INST_NAME_COL, formula);

                                // TICKER
                                formula = string.Format("=dxg({0}{1},\"Ticker\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, TICKER_COL, formula);

                                // MARKET
                                formula = string.Format("=dxg({0}{1},\"MarketArea\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, MARKET_COL, formula);

                                // EXCHANGE
                                formula = string.Format("=dxg({0}{1},\"Exchange\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, EXCHANGE_COL, formula);

                                // ISIN
                                formula = string.Format("=dxg({0}{1},\"ISIN\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, ISIN_COL, formula);

                                // SEDOL
                                formula = string.Format("=dxg({0}{1},\"SEDOL\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, SEDOL_COL, formula);

                                // CUSIP
                                formula = string.Format("=dxg({0}{1},\"CUSIP\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, CUSIP_COL, formula);

                                // QUICK
                                formula = string.Format("=dxg({0}{1},\"QUICK\")", VALID_COLUMNS[col - 1], row);
                                AddinHelper.WriteToHiddenCell(AddinHelper.SearchSheet, row, QUICK_COL, formula);
                            }

                            // The same columns are read on every search, but the InstrumentId
                            // column is read only for internal users, matching the table layout.
                            if (AddinHelper.IsInternalUser)
                            {
                                GetSafeRtdValue(row, INST_ID_COL);
                            }

                            GetSafeRtdValue(row, INST_NAME_COL);
                            GetSafeRtdValue(row, TICKER_COL);
                            GetSafeRtdValue(row, MARKET_COL);
                            GetSafeRtdValue(row, EXCHANGE_COL);
                            GetSafeRtdValue(row, ISIN_COL);
                            GetSafeRtdValue(row, SEDOL_COL);
                            GetSafeRtdValue(row, CUSIP_COL);
                            GetSafeRtdValue(row, QUICK_COL);
                        }

                        // Set only after both loops finish without throwing; if a write fails on
                        // the first search, the reference formulas are all written again next
                        // time.
                        m_searchGridComplete = true;
                    }
                    finally
                    {
                        AddinHelper.ScreenUpdating = true;
                    }

                    // With values pending, the pane shows the spinner and Stop, and later
                    // HandleSearchResultsChanged calls finish the search. The seeded flag is set
                    // after the progress state so that no callback can post results before this
                    // point.
                    if (m_pendingSearchResultsCount > 0)
                    {
                        this.SetSearchProgressState(true);

                        // Make sure all data cells become populated
                        m_searchCellsSeeded = true;
                    }
                    else
                    {
                        // Nothing is pending, so every value is already on the sheet and one
                        // direct pass builds and posts the results.
                        m_searchCellsSeeded = true;
                        this.HandleSearchResultsChanged();
                    }
                }
                catch (Exception ex)
                {
                    // On failure the search flag is cleared so the button returns to Search, but
                    // the spinner state is left unchanged.
                    m_searching = false;
                    AddinHelper.LogError(ex);
                }
            }

            this.Cursor = Cursors.Default;
            AddinHelper.RestoreOriginalUICulture();
        }

        /// <summary>
        /// Runs once when the pane loads. It hides the library until login, loads the news HTML
        /// templates, selects the first feed without triggering a reload and loads it, hooks
        /// Application.Idle for control states, and starts help navigation.
        /// </summary>
        private void ActionPane_Load(object sender, EventArgs e)
        {
            this.RemoveLibraryTab();

            try
            {
                // If a resource name is missing, GetManifestResourceStream returns null and the
                // StreamReader constructor throws. The catch logs this, and news items then render
                // with null templates.
                Stream resourceStream = GetType().Assembly.GetManifestResourceStream("Sollavo.TalvelixComAddin.RssTemplateText.htm");
                this.m_rssTemplateText = new StreamReader(resourceStream).ReadToEnd();

                Stream resourceStream2 = GetType().Assembly.GetManifestResourceStream("Sollavo.TalvelixComAddin.RssItemPrefix.htm");
                this.m_rssItemPrefix = new StreamReader(resourceStream2).ReadToEnd();
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }

            this.PopulateFeedsList();
            if (cmbSelectFeed.Items.Count > 0)
            {
                // Selecting the first feed here does not trigger a feed load, because the
                // SelectedIndexChanged handler is attached only further down, after InitialiseNews
                // has loaded that feed.
                m_eventsEnabled = false; // Ignore UI events
                cmbSelectFeed.SelectedIndex = 0;
                m_eventsEnabled = true;
            }

            // SetControlStates runs on every idle pass from now on, so it must stay cheap.
            Application.Idle += Application_Idle;
            this.InitialiseNews();
            cmbSelectFeed.SelectedIndexChanged += cmbSelectFeed_SelectedIndexChanged;
            // InitialiseHelp runs on a new thread, sees InvokeRequired and calls back onto the UI
            // thread. Navigation therefore starts after Load returns, and the helper thread blocks
            // until it has.
            Thread helpThread = new Thread(InitialiseHelp);
            helpThread.Start();
        }

        /// <summary>
        /// Called by the status bar after login and by the Restart button; it reloads the help page
        /// for the current user's URL.
        /// </summary>
        private void RefreshWebHelp()
        {
            try
            {
                // If printing from Excel then we don't display help in the app
                if (!RtdLocalConfig.Instance.IsIntegrationMode)
                {
                    // Refresh the help when switching to a different showing instance
                    webHelp.Navigate(this.GetHelpUrl());
                }
            }
            catch (Exception ex)
            {
                AddinHelper.RaiseError(ex);
            }
        }

        public override void Show()
        {
            // The flag must be set before base.Show, because ADXBeforeTaskPaneShow reads it to
            // allow an explicit display.
            m_allowPanelDisplay = true;
            if (RtdLocalConfig.Instance.IsIntegrationMode)
            {
                // In integration mode the pane logs in when it is shown.
                AddinHelper.Login();
            }

            base.Show();
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // Re-evaluates enabled states, ranked mode and library initialisation whenever the
            // message queue goes idle.
            this.SetControlStates();
        }

        #endregion Events

        #region Forms Handling
        private void ActionPane_ADXBeforeTaskPaneShow(object sender, ADXBeforeTaskPaneShowEventArgs e)
        {
            // On first start, or when no explicit Show preceded this event, visibility comes from
            // the saved preference (always hidden in integration mode) and the advanced option
            // settings are restored. After an explicit Show, the else branch only uses up the
            // one-time permission, so the next library-driven show falls back to the preference.
            if (m_firstStart || !m_allowPanelDisplay)
            {
                m_firstStart = false;

                // Check on whether the Preferences object exist.  If not the ADX library is broken.
                if (Preferences.getInstance() != null)
                {
                    // The library will default the panel to being shown, so we must choose whether to allow showing
                    if (!RtdLocalConfig.Instance.IsIntegrationMode)
                    {
                        this.Visible = Preferences.getInstance().PaneVisible;
                    }
                    else
                    {
                        this.Visible = false;
                    }

                    this.pnlAdvancedOptions.ShowPanel = Preferences.getInstance().ShowAdvancedOptions;
                    this.pnlAdvancedOptions.chkShowFieldNames.Checked = Preferences.getInstance().ShowFieldNames;
                }
            }
            else
            {
                // Whatever happens only allow display on first start or on manual Ribbon button click
                m_allowPanelDisplay = false;
            }

            // Called in both branches so the add-in module can react to the new visibility.
            AddinHelper.AddinModule.OnPanelVisibleChanged();
        }

        private void ActionPane_ADXCloseButtonClick(object sender, ADXCloseButtonClickEventArgs e)
        {
            // Closing the pane is remembered as hidden for the next start, except in integration
            // mode, which never reads the preference.
            if (Preferences.getInstance() != null && !RtdLocalConfig.Instance.IsIntegrationMode)
            {
                Preferences.getInstance().PaneVisible = false;
            }

            AddinHelper.AddinModule.OnPanelVisibleChanged();
        }

        private void dgNewsItems_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Header double-clicks have RowIndex -1. Links open in the default browser only
                // when they are absolute http or https URLs.
                if (e.RowIndex >= 0)
                {
                    RssItem? rssItem = this.GetRssItemFromRow(e.RowIndex);
                    if (rssItem.HasValue && !string.IsNullOrEmpty(rssItem.Value.Link) && IsWebUrl(rssItem.Value.Link))
                    {
                        System.Diagnostics.Process.Start(rssItem.Value.Link);
                    }
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        private void dgNewsItems_SelectionChanged(object sender, EventArgs e)
        {
            // Ignored while InitialiseNews refills the grid; InitialiseNews shows the first item
            // itself afterwards.
            if (m_eventsEnabled)
            {
                try
                {
                    if (dgNewsItems.SelectedRows.Count > 0)
                    {
                        int rowIndex = dgNewsItems.SelectedRows[0].Index;
                        this.ShowNewsItem(rowIndex);
                    }
                }
                catch (Exception ex)
                {
                    AddinHelper.LogError(ex);
                }
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // The feed is fetched synchronously on the UI thread, so the wait cursor stays on for
            // the whole download.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.InitialiseNews();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void cmbSelectFeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.InitialiseNews();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnRefreshTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                // A complete refresh reloads the library page and does not use cached content.
                webTemplates.Refresh(WebBrowserRefreshOption.Completely);
            }
            catch (Exception ex)
            {
                AddinHelper.RaiseError(ex);
            }
        }

        private void webHelp_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                // manage problem with refreshing help when unloaded from task pane handle
                if (!RtdLocalConfig.Instance.IsIntegrationMode && e.Url.ToString().Contains("cmd=windowUnloaded"))
                {
                    e.Cancel = true;
                    webHelp.Navigate(this.GetHelpUrl());
                }
            }
            catch (Exception ex)
            {
                AddinHelper.RaiseError(ex);
            }
        }

        private void webHelp_NewWindow(object sender, CancelEventArgs e)
        {
            // Cancels every request from a page to open a new window.
            e.Cancel = true;
        }

        private void btnRestartHelp_Click(object sender, EventArgs e)
        {
            this.RefreshWebHelp();
        }

        private void cmbInstrumentType_SelectedValueChanged(object sender, EventArgs e)
        {
            // Equity variants map to Equity, Bond to Bond, and Any or an unknown name to Any. The
            // tree uses this to filter fields by instrument type.
            switch ((cmbInstrumentType.SelectedItem as ApiAvailableValue).Name)
            {
                case INSTRUMENT_TYPES_ALL_EQUITIES:
                case INSTRUMENT_TYPES_US_EQUITIES:
                case INSTRUMENT_TYPES_EURO_EQUITIES:
                    tvFields.ApplicableType = InstrumentType.Equity;
                    break;

                case INSTRUMENT_TYPES_ALL_BONDS:
                    tvFields.ApplicableType = InstrumentType.Bond;
                    break;

                default:
                    tvFields.ApplicableType = InstrumentType.Any;
                    break;
            }

            // The visible fields are rebuilt only for user changes; HandleSelectionChange and
            // PopulateIdentifierPanels set the index with events disabled.
            if (m_eventsEnabled)
            {
                tvFields.ShowMethodFields(this.getSelectedMethodName(), false);
            }
        }

        private void btnDefineAuthority_Click(object sender, EventArgs e)
        {
            // The dialog uses only the first selected namespace, even when several are selected.
            // The margin flag is passed only from this button. The identifier is replaced only on
            // OK.
            List<ApiDataDefinition> namespaces = tvFields.GetSelectedNamespaces();
            if (namespaces.Count > 0)
            {
                bool marginMode = (m_selectedDataType == ApiDataType.Margin);
                GenericDataIdentifierForm f = new GenericDataIdentifierForm(null, namespaces[0], ctlPublicDataId.Identifier, marginMode);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    ctlPublicDataId.Identifier = f.IdentifierResult;
                }
            }
        }

        private void buttonGenericIdentifierDefine_Click(object sender, EventArgs e)
        {
            // Same pattern as btnDefineAuthority_Click, without margin mode, for the generic
            // identifier panel.
            List<ApiDataDefinition> namespaces = tvFields.GetSelectedNamespaces();
            if (namespaces.Count > 0)
            {
                GenericDataIdentifierForm f = new GenericDataIdentifierForm(null, namespaces[0], comboGenericIdentifier.Identifier, false);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    comboGenericIdentifier.Identifier = f.IdentifierResult;
                }
            }
        }

        /// <summary>
        /// Returns the candidate identifier types that every given definition supports, in the
        /// fixed order of the candidate list. An empty definition list returns all seven
        /// candidates, because nothing rules any of them out.
        /// </summary>
        private List<string> buildListOfSupportedAPIds(List<ApiDataDefinition> defs)
        {
            List<string> commonIds = new List<string>();

            string[] supportedIds = "ACCOUNT,COUNTERPART,INSTRUMENTID,MARKET,RANK,RANKTYPE,SOURCE".Split(',');
            bool idSupported;
            foreach (string id in supportedIds)
            {
                idSupported = true;
                foreach (ApiDataDefinition d in defs)
                {
                    if (!d.supportsIdentifierType(id))
                    {
                        idSupported = false;
                        break;
                    }
                }

                if (idSupported)
                {
                    commonIds.Add(id);
                }
            }

            return commonIds;
        }

        /// <summary>
        /// Takes the rank maximums of the first definition that has any, then keeps those whose
        /// RankType every other definition also lists. A definition with null RankMaximums does not
        /// exclude anything. For example, {Top, Volume} and {Top} give {Top}. Each kept entry is
        /// the first definition's object, so its MaximumRanking comes from that definition.
        /// </summary>
        private RankMaximumSet getRankMaximumsFromAPSelection(List<ApiDataDefinition> defs)
        {
            RankMaximumSet rankMaximums = new RankMaximumSet();
            RankMaximumSet tmpMaximums = new RankMaximumSet();
            foreach (ApiDataDefinition d in defs)
            {
                if (d.RankMaximums != null && d.RankMaximums.Count > 0)
                {
                    foreach (RankMaximum r in d.RankMaximums.Values)
                    {
                        if (!tmpMaximums.ContainsKey(r.RankType))
                        {
                            tmpMaximums.Add(r.RankType, r);
                        }
                    }

                    break;
                }
            }

            foreach (RankMaximum r in tmpMaximums.Values)
            {
                bool okToAdd = true;
                foreach (ApiDataDefinition d in defs)
                {
                    if (d.RankMaximums != null && !d.RankMaximums.ContainsKey(r.RankType))
                    {
                        okToAdd = false;
                        break;
                    }
                }

                if (okToAdd)
                {
                    rankMaximums.Add(r.RankType, r);
                }
            }

            return rankMaximums;
        }

        private void btnDefineAPId_Click(object sender, EventArgs e)
        {
            List<ApiDataDefinition> namespaces = tvFields.GetSelectedNamespaces();
            if (namespaces.Count > 0)
            {
                GenericDataIdentifierForm f = new GenericDataIdentifierForm(null, namespaces[0], ctlAPId.Identifier, false);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    ctlAPId.Identifier = f.IdentifierResult;
                }
            }
        }

        private void btnDefineConstituent_Click(object sender, EventArgs e)
        {
            List<ApiDataDefinition> namespaces = tvFields.GetSelectedNamespaces();
            if (namespaces.Count > 0)
            {
                GenericDataIdentifierForm f = new GenericDataIdentifierForm(null, namespaces[0], ctlRankedInstrumentId.Identifier, false);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    ctlRankedInstrumentId.Identifier = f.IdentifierResult;
                }
            }
        }

        /// <summary>
        /// Handles navigation only after the library has been initialised; InitialiseLibrary
        /// attaches this handler after its first navigation. Links to .xls or .xlsx files open as
        /// workbooks in Excel, other links open in the external browser, and the pane's own
        /// navigation is cancelled in every case it handles.
        /// </summary>
        private void webTemplates_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                if (m_templatesInitialised)
                {
                    string url = e.Url.ToString();
                    AddinHelper.LogMessage(Level.Verbose, "Library navigating to Url: {0}", url);

                    if (e.Url.AbsolutePath.EndsWith("xls", StringComparison.InvariantCultureIgnoreCase)
                        || e.Url.AbsolutePath.EndsWith("xlsx", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A workbook cannot be opened while a cell is being edited, so the user is
                        // told to leave edit mode and nothing is opened.
                        if (AddinHelper.IsEditing())
                        {
                            MessageBox.Show(WindowWrapper.FromCurrentProcess, "Please exit cell edit mode before downloading a spreadsheet", "Download Spreadsheet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            try
                            {
                                AddinHelper.OpenWorkbook(url);
                            }
                            catch (System.Runtime.InteropServices.COMException comEx)
                            {
                                // COM errors with this one specific error code are not reported;
                                // every other COM error is raised.
                                if (comEx.ErrorCode != -2146827284)
                                {
                                    AddinHelper.RaiseError(comEx);
                                }
                            }
                            catch (Exception ex)
                            {
                                AddinHelper.RaiseError(ex);
                            }
                        }
                    }
                    else
                    {
                        this.LaunchInExternalBrowser(url);
                    }

                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        private void dgResults_Resize(object sender, EventArgs e)
        {
            // Keeps the spinner and the pre-search label centred over the result grid as it
            // resizes.
            if (!DesignMode)
            {
                picSearching.Left = (dgResults.Width / 2) - (picSearching.Width / 2);
                picSearching.Top = (dgResults.Height / 2) - (picSearching.Height / 2);

                lblPreSearch.Left = (dgResults.Width / 2) - (lblPreSearch.Width / 2);
                lblPreSearch.Top = (dgResults.Height / 2) - (lblPreSearch.Height / 2);
            }
        }

        private void IdentifierSelectedValueChanged(object sender, EventArgs e)
        {
            // Choosing a history entry shows the instrument name stored with it, if there is one.
            ComboIdentifierControl idControl = sender as ComboIdentifierControl;
            if (idControl != null)
            {
                this.HandleSearchInstrumentName(idControl);
            }
        }

        private void contextMnuRange_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Index 0 is Single Result; any other item means a ranged result. The mode changes
            // only when it differs from the current one, and a stale info message is cleared
            // either way.
            int itemIndex = contextMnuRange.Items.IndexOf(e.ClickedItem);
            SetInfoMessage(string.Empty);
            switch (itemIndex)
            {
                case 0:

                    // Single instrument
                    if (m_rankedRangeMode)
                    {
                        this.SetRankedRangeMode(false);
                    }

                    break;
                default:

                    // Ranked range
                    if (!m_rankedRangeMode)
                    {
                        this.SetRankedRangeMode(true);
                    }

                    break;
            }
        }

        #endregion Forms Handling

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Any exception from disposing the components or the base class is caught and
            // discarded, so teardown continues.
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionPane));
            this.tabQuery = new System.Windows.Forms.TabPage();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.lblRange = new System.Windows.Forms.Label();
            this.contextMnuRange = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuSingleResult = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRangedResult = new System.Windows.Forms.ToolStripMenuItem();
            this.lblInfo = new System.Windows.Forms.Label();
            this.numRankRangeSize = new System.Windows.Forms.NumericUpDown();
            this.pnlBasicQuery = new System.Windows.Forms.Panel();
            this.pnlPublicDataId = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlTransactionId = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.pnlRankedInstrumentId = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.pnlAPId = new System.Windows.Forms.Panel();
            this.lblApiId = new System.Windows.Forms.Label();
            this.pnlGenericId = new System.Windows.Forms.Panel();
            this.lblGenericId = new System.Windows.Forms.Label();
            this.pnlInstrumentId = new System.Windows.Forms.Panel();
            this.cmbInstrumentType = new System.Windows.Forms.ComboBox();
            this.lblInstrumentId = new System.Windows.Forms.Label();
            this.panelGenericIdentifier = new System.Windows.Forms.Panel();
            this.labelGenericIdentifier = new System.Windows.Forms.Label();
            this.lblSearchInstrumentName = new System.Windows.Forms.Label();
            this.splitQuery = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbFunctions = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.tabSearch = new System.Windows.Forms.TabPage();
            this.grpResults = new System.Windows.Forms.GroupBox();
            this.lblPreSearch = new System.Windows.Forms.Label();
            this.picSearching = new System.Windows.Forms.PictureBox();
            this.dgResults = new System.Windows.Forms.DataGridView();
            this.label6 = new System.Windows.Forms.Label();
            this.txtSearchValue = new System.Windows.Forms.TextBox();
            this.cmbIdentifierType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbSearchType = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabLibrary = new System.Windows.Forms.TabPage();
            this.webTemplates = new System.Windows.Forms.WebBrowser();
            this.pnlLibraryControls = new System.Windows.Forms.Panel();
            this.tabNews = new System.Windows.Forms.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgNewsItems = new System.Windows.Forms.DataGridView();
            this.colTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSpacer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlFeedControls = new System.Windows.Forms.Panel();
            this.cmbSelectFeed = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.webNews = new System.Windows.Forms.WebBrowser();
            this.tabHelp = new System.Windows.Forms.TabPage();
            this.webHelp = new System.Windows.Forms.WebBrowser();
            this.panel1 = new System.Windows.Forms.Panel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnCalculate = new Sollavo.TalvelixComAddin.Controls.SplitButton();
            this.ctlPublicDataId = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.btnDefineAuthority = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.ctlTransactionId = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.numTransactionRank = new Sollavo.TalvelixComAddin.Controls.NumericUpDownControl();
            this.ctlRankedInstrumentId = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.btnDefineConstituent = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.ctlAPId = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.btnDefineAPId = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.ctlGenericId = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.ctlInstrumentId = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.comboGenericIdentifier = new Sollavo.TalvelixComAddin.Controls.ComboIdentifierControl();
            this.buttonGenericIdentifierDefine = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.tvFields = new Sollavo.TalvelixComAddin.Controls.TreeViewEx();
            this.pnlAdvancedOptions = new Sollavo.TalvelixComAddin.Controls.CollapsiblePanel();
            this.btnUseInQuery = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.btnSearch = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.btnRefreshTemplate = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.btnRefresh = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.btnRestartHelp = new Sollavo.TalvelixComAddin.Forms.ButtonEx();
            this.pnlStatus = new Sollavo.TalvelixComAddin.Controls.StatusBar();
            this.tabQuery.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.contextMnuRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRankRangeSize)).BeginInit();
            this.pnlBasicQuery.SuspendLayout();
            this.pnlPublicDataId.SuspendLayout();
            this.pnlTransactionId.SuspendLayout();
            this.pnlRankedInstrumentId.SuspendLayout();
            this.pnlAPId.SuspendLayout();
            this.pnlGenericId.SuspendLayout();
            this.pnlInstrumentId.SuspendLayout();
            this.panelGenericIdentifier.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitQuery)).BeginInit();
            this.splitQuery.Panel1.SuspendLayout();
            this.splitQuery.Panel2.SuspendLayout();
            this.splitQuery.SuspendLayout();
            this.tabSearch.SuspendLayout();
            this.grpResults.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSearching)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgResults)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabLibrary.SuspendLayout();
            this.pnlLibraryControls.SuspendLayout();
            this.tabNews.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgNewsItems)).BeginInit();
            this.pnlFeedControls.SuspendLayout();
            this.tabHelp.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // tabQuery
            //
            this.tabQuery.BackColor = System.Drawing.Color.White;
            this.tabQuery.Controls.Add(this.pnlButtons);
            this.tabQuery.Controls.Add(this.pnlBasicQuery);
            this.tabQuery.ImageIndex = 2;
            this.tabQuery.Location = new System.Drawing.Point(4, 22);
            this.tabQuery.Name = "tabQuery";
            this.tabQuery.Padding = new System.Windows.Forms.Padding(3);
            this.tabQuery.Size = new System.Drawing.Size(469, 669);
            this.tabQuery.TabIndex = 0;
            this.tabQuery.Text = "Query";
            //
            // pnlButtons
            //
            this.pnlButtons.Controls.Add(this.lblRange);
            this.pnlButtons.Controls.Add(this.btnCalculate);
            this.pnlButtons.Controls.Add(this.lblInfo);
            this.pnlButtons.Controls.Add(this.numRankRangeSize);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(3, 623);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(463, 43);
            this.pnlButtons.TabIndex = 1;
            //
            // lblRange
            //
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(106, 15);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(42, 13);
            this.lblRange.TabIndex = 12;
            this.lblRange.Text = "Range:";
            this.lblRange.Visible = false;
            //
            // contextMnuRange
            //
            this.contextMnuRange.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSingleResult,
            this.mnuRangedResult});
            this.contextMnuRange.Name = "contextMenuStrip1";
            this.contextMnuRange.Size = new System.Drawing.Size(162, 48);
            this.contextMnuRange.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMnuRange_ItemClicked);
            //
            // mnuSingleResult
            //
            this.mnuSingleResult.Checked = true;
            this.mnuSingleResult.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuSingleResult.Name = "mnuSingleResult";
            this.mnuSingleResult.Size = new System.Drawing.Size(161, 22);
            this.mnuSingleResult.Text = "Single Result";
            //
            // mnuRangedResult
            //
            this.mnuRangedResult.Name = "mnuRangedResult";
            this.mnuRangedResult.Size = new System.Drawing.Size(161, 22);
            this.mnuRangedResult.Text = "Range of Results";
            //
            // lblInfo
            //
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.Red;
            this.lblInfo.Location = new System.Drawing.Point(210, 17);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(0, 13);
            this.lblInfo.TabIndex = 10;
            //
            // numRankRangeSize
            //
            this.numRankRangeSize.Location = new System.Drawing.Point(148, 13);
            this.numRankRangeSize.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numRankRangeSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRankRangeSize.Name = "numRankRangeSize";
            this.numRankRangeSize.Size = new System.Drawing.Size(56, 20);
            this.numRankRangeSize.TabIndex = 4;
            this.toolTip1.SetToolTip(this.numRankRangeSize, "Specify the number of ranked results to return");
            this.numRankRangeSize.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numRankRangeSize.Visible = false;
            //
            // pnlBasicQuery
            //
            this.pnlBasicQuery.AutoScroll = true;
            this.pnlBasicQuery.Controls.Add(this.pnlPublicDataId);
            this.pnlBasicQuery.Controls.Add(this.pnlTransactionId);
            this.pnlBasicQuery.Controls.Add(this.pnlRankedInstrumentId);
            this.pnlBasicQuery.Controls.Add(this.pnlAPId);
            this.pnlBasicQuery.Controls.Add(this.pnlGenericId);
            this.pnlBasicQuery.Controls.Add(this.pnlInstrumentId);
            this.pnlBasicQuery.Controls.Add(this.panelGenericIdentifier);
            this.pnlBasicQuery.Controls.Add(this.lblSearchInstrumentName);
            this.pnlBasicQuery.Controls.Add(this.splitQuery);
            this.pnlBasicQuery.Controls.Add(this.cmbFunctions);
            this.pnlBasicQuery.Controls.Add(this.label1);
            this.pnlBasicQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBasicQuery.Location = new System.Drawing.Point(3, 3);
            this.pnlBasicQuery.Name = "pnlBasicQuery";
            this.pnlBasicQuery.Size = new System.Drawing.Size(463, 663);
            this.pnlBasicQuery.TabIndex = 0;
            //
            // pnlPublicDataId
            //
            this.pnlPublicDataId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPublicDataId.Controls.Add(this.ctlPublicDataId);
            this.pnlPublicDataId.Controls.Add(this.btnDefineAuthority);
            this.pnlPublicDataId.Controls.Add(this.label5);
            this.pnlPublicDataId.Location = new System.Drawing.Point(0, 34);
            this.pnlPublicDataId.Name = "pnlPublicDataId";
            this.pnlPublicDataId.Size = new System.Drawing.Size(463, 42);
            this.pnlPublicDataId.TabIndex = 45;
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 13);
            this.label5.TabIndex = 39;
            this.label5.Text = "Identifier:";
            //
            // pnlTransactionId
            //
            this.pnlTransactionId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTransactionId.Controls.Add(this.label3);
            this.pnlTransactionId.Controls.Add(this.ctlTransactionId);
            this.pnlTransactionId.Controls.Add(this.numTransactionRank);
            this.pnlTransactionId.Controls.Add(this.label11);
            this.pnlTransactionId.Location = new System.Drawing.Point(0, 34);
            this.pnlTransactionId.Name = "pnlTransactionId";
            this.pnlTransactionId.Size = new System.Drawing.Size(463, 42);
            this.pnlTransactionId.TabIndex = 47;
            //
            // label3
            //
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(313, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Rank:";
            //
            // label11
            //
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 8);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(50, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Identifier:";
            //
            // pnlRankedInstrumentId
            //
            this.pnlRankedInstrumentId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRankedInstrumentId.Controls.Add(this.ctlRankedInstrumentId);
            this.pnlRankedInstrumentId.Controls.Add(this.btnDefineConstituent);
            this.pnlRankedInstrumentId.Controls.Add(this.label8);
            this.pnlRankedInstrumentId.Location = new System.Drawing.Point(0, 34);
            this.pnlRankedInstrumentId.Name = "pnlRankedInstrumentId";
            this.pnlRankedInstrumentId.Size = new System.Drawing.Size(463, 42);
            this.pnlRankedInstrumentId.TabIndex = 46;
            //
            // label8
            //
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 8);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Market:";
            //
            // pnlAPId
            //
            this.pnlAPId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAPId.Controls.Add(this.ctlAPId);
            this.pnlAPId.Controls.Add(this.btnDefineAPId);
            this.pnlAPId.Controls.Add(this.lblApiId);
            this.pnlAPId.Location = new System.Drawing.Point(0, 34);
            this.pnlAPId.Name = "pnlAPId";
            this.pnlAPId.Size = new System.Drawing.Size(463, 42);
            this.pnlAPId.TabIndex = 54;
            //
            // lblApiId
            //
            this.lblApiId.AutoSize = true;
            this.lblApiId.Location = new System.Drawing.Point(3, 8);
            this.lblApiId.Name = "lblApiId";
            this.lblApiId.Size = new System.Drawing.Size(50, 13);
            this.lblApiId.TabIndex = 0;
            this.lblApiId.Text = "Identifier:";
            //
            // pnlGenericId
            //
            this.pnlGenericId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlGenericId.Controls.Add(this.ctlGenericId);
            this.pnlGenericId.Controls.Add(this.lblGenericId);
            this.pnlGenericId.Location = new System.Drawing.Point(0, 34);
            this.pnlGenericId.Name = "pnlGenericId";
            this.pnlGenericId.Size = new System.Drawing.Size(463, 42);
            this.pnlGenericId.TabIndex = 49;
            //
            // lblGenericId
            //
            this.lblGenericId.AutoSize = true;
            this.lblGenericId.Location = new System.Drawing.Point(3, 8);
            this.lblGenericId.Name = "lblGenericId";
            this.lblGenericId.Size = new System.Drawing.Size(50, 13);
            this.lblGenericId.TabIndex = 0;
            this.lblGenericId.Text = "Identifier:";
            //
            // pnlInstrumentId
            //
            this.pnlInstrumentId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlInstrumentId.Controls.Add(this.ctlInstrumentId);
            this.pnlInstrumentId.Controls.Add(this.cmbInstrumentType);
            this.pnlInstrumentId.Controls.Add(this.lblInstrumentId);
            this.pnlInstrumentId.Location = new System.Drawing.Point(0, 34);
            this.pnlInstrumentId.Name = "pnlInstrumentId";
            this.pnlInstrumentId.Size = new System.Drawing.Size(463, 42);
            this.pnlInstrumentId.TabIndex = 2;
            //
            // cmbInstrumentType
            //
            this.cmbInstrumentType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbInstrumentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstrumentType.FormattingEnabled = true;
            this.cmbInstrumentType.Location = new System.Drawing.Point(324, 4);
            this.cmbInstrumentType.Name = "cmbInstrumentType";
            this.cmbInstrumentType.Size = new System.Drawing.Size(132, 21);
            this.cmbInstrumentType.TabIndex = 1;
            this.cmbInstrumentType.SelectedIndexChanged += new System.EventHandler(this.cmbInstrumentType_SelectedIndexChanged);
            this.cmbInstrumentType.SelectedValueChanged += new System.EventHandler(this.cmbInstrumentType_SelectedValueChanged);
            //
            // lblInstrumentId
            //
            this.lblInstrumentId.AutoSize = true;
            this.lblInstrumentId.Location = new System.Drawing.Point(3, 8);
            this.lblInstrumentId.Name = "lblInstrumentId";
            this.lblInstrumentId.Size = new System.Drawing.Size(50, 13);
            this.lblInstrumentId.TabIndex = 0;
            this.lblInstrumentId.Text = "Identifier:";
            //
            // panelGenericIdentifier
            //
            this.panelGenericIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelGenericIdentifier.Controls.Add(this.comboGenericIdentifier);
            this.panelGenericIdentifier.Controls.Add(this.buttonGenericIdentifierDefine);
            this.panelGenericIdentifier.Controls.Add(this.labelGenericIdentifier);
            this.panelGenericIdentifier.Location = new System.Drawing.Point(0, 34);
            this.panelGenericIdentifier.Name = "panelGenericIdentifier";
            this.panelGenericIdentifier.Size = new System.Drawing.Size(463, 42);
            this.panelGenericIdentifier.TabIndex = 45;
            //
            // labelGenericIdentifier
            //
            this.labelGenericIdentifier.AutoSize = true;
            this.labelGenericIdentifier.Location = new System.Drawing.Point(3, 8);
            this.labelGenericIdentifier.Name = "labelGenericIdentifier";
            this.labelGenericIdentifier.Size = new System.Drawing.Size(50, 13);
            this.labelGenericIdentifier.TabIndex = 39;
            this.labelGenericIdentifier.Text = "Identifier:";
            //
            // lblSearchInstrumentName
            //
            this.lblSearchInstrumentName.AutoSize = true;
            this.lblSearchInstrumentName.ForeColor = System.Drawing.Color.RoyalBlue;
            this.lblSearchInstrumentName.Location = new System.Drawing.Point(70, 60);
            this.lblSearchInstrumentName.Name = "lblSearchInstrumentName";
            this.lblSearchInstrumentName.Size = new System.Drawing.Size(124, 13);
            this.lblSearchInstrumentName.TabIndex = 48;
            this.lblSearchInstrumentName.Text = "Search Instrument Name";
            this.lblSearchInstrumentName.Visible = false;
            //
            // splitQuery
            //
            this.splitQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitQuery.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitQuery.IsSplitterFixed = true;
            this.splitQuery.Location = new System.Drawing.Point(3, 79);
            this.splitQuery.Name = "splitQuery";
            this.splitQuery.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            // splitQuery.Panel1
            //
            this.splitQuery.Panel1.Controls.Add(this.tvFields);
            this.splitQuery.Panel1.Controls.Add(this.label2);
            //
            // splitQuery.Panel2
            //
            this.splitQuery.Panel2.Controls.Add(this.pnlAdvancedOptions);
            this.splitQuery.Size = new System.Drawing.Size(457, 531);
            this.splitQuery.SplitterDistance = 479;
            this.splitQuery.TabIndex = 3;
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Field:";
            //
            // cmbFunctions
            //
            this.cmbFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFunctions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFunctions.FormattingEnabled = true;
            this.cmbFunctions.Location = new System.Drawing.Point(60, 7);
            this.cmbFunctions.Name = "cmbFunctions";
            this.cmbFunctions.Size = new System.Drawing.Size(396, 21);
            this.cmbFunctions.TabIndex = 1;
            this.cmbFunctions.SelectedValueChanged += new System.EventHandler(this.cmbFunctions_SelectedValueChanged);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Source:";
            //
            // label12
            //
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 17);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(44, 13);
            this.label12.TabIndex = 0;
            this.label12.Text = "Search:";
            //
            // tabSearch
            //
            this.tabSearch.BackColor = System.Drawing.Color.White;
            this.tabSearch.Controls.Add(this.grpResults);
            this.tabSearch.Controls.Add(this.label6);
            this.tabSearch.Controls.Add(this.txtSearchValue);
            this.tabSearch.Controls.Add(this.cmbIdentifierType);
            this.tabSearch.Controls.Add(this.label4);
            this.tabSearch.Controls.Add(this.cmbSearchType);
            this.tabSearch.Controls.Add(this.label12);
            this.tabSearch.Controls.Add(this.btnSearch);
            this.tabSearch.ImageIndex = 3;
            this.tabSearch.Location = new System.Drawing.Point(4, 22);
            this.tabSearch.Name = "tabSearch";
            this.tabSearch.Size = new System.Drawing.Size(469, 669);
            this.tabSearch.TabIndex = 4;
            this.tabSearch.Text = "Search";
            //
            // grpResults
            //
            this.grpResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpResults.Controls.Add(this.lblPreSearch);
            this.grpResults.Controls.Add(this.picSearching);
            this.grpResults.Controls.Add(this.btnUseInQuery);
            this.grpResults.Controls.Add(this.dgResults);
            this.grpResults.Location = new System.Drawing.Point(0, 73);
            this.grpResults.Name = "grpResults";
            this.grpResults.Size = new System.Drawing.Size(466, 595);
            this.grpResults.TabIndex = 7;
            this.grpResults.TabStop = false;
            this.grpResults.Text = "Results";
            //
            // lblPreSearch
            //
            this.lblPreSearch.AutoSize = true;
            this.lblPreSearch.BackColor = System.Drawing.SystemColors.Window;
            this.lblPreSearch.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(55)))), ((int)(((byte)(106)))));
            this.lblPreSearch.Location = new System.Drawing.Point(167, 292);
            this.lblPreSearch.Name = "lblPreSearch";
            this.lblPreSearch.Size = new System.Drawing.Size(117, 13);
            this.lblPreSearch.TabIndex = 3;
            this.lblPreSearch.Text = "Building search query...";
            this.lblPreSearch.Visible = false;
            //
            // picSearching
            //
            this.picSearching.Image = global::Sollavo.TalvelixComAddin.Resources.Searching;
            this.picSearching.Location = new System.Drawing.Point(218, 214);
            this.picSearching.Name = "picSearching";
            this.picSearching.Size = new System.Drawing.Size(48, 48);
            this.picSearching.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picSearching.TabIndex = 2;
            this.picSearching.TabStop = false;
            this.picSearching.Visible = false;
            //
            // dgResults
            //
            this.dgResults.AllowUserToAddRows = false;
            this.dgResults.AllowUserToDeleteRows = false;
            this.dgResults.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(227)))), ((int)(((byte)(252)))));
            this.dgResults.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgResults.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgResults.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgResults.GridColor = System.Drawing.SystemColors.Window;
            this.dgResults.Location = new System.Drawing.Point(3, 16);
            this.dgResults.MultiSelect = false;
            this.dgResults.Name = "dgResults";
            this.dgResults.ReadOnly = true;
            this.dgResults.RowHeadersVisible = false;
            this.dgResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgResults.Size = new System.Drawing.Size(458, 546);
            this.dgResults.TabIndex = 0;
            this.dgResults.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgResults_CellMouseDoubleClick);
            this.dgResults.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgResults_ColumnHeaderMouseClick);
            this.dgResults.Resize += new System.EventHandler(this.dgResults_Resize);
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 50);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(37, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Value:";
            //
            // txtSearchValue
            //
            this.txtSearchValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearchValue.Location = new System.Drawing.Point(59, 46);
            this.txtSearchValue.Name = "txtSearchValue";
            this.txtSearchValue.Size = new System.Drawing.Size(343, 20);
            this.txtSearchValue.TabIndex = 2;
            this.txtSearchValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearchValue_KeyDown);
            //
            // cmbIdentifierType
            //
            this.cmbIdentifierType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIdentifierType.FormattingEnabled = true;
            this.cmbIdentifierType.Items.AddRange(new object[] {
            "Name",
            "Any identifier",
            "Ticker",
            "ISIN",
            "SEDOL",
            "CUSIP",
            "QUICK"});
            this.cmbIdentifierType.Location = new System.Drawing.Point(221, 14);
            this.cmbIdentifierType.Name = "cmbIdentifierType";
            this.cmbIdentifierType.Size = new System.Drawing.Size(116, 21);
            this.cmbIdentifierType.TabIndex = 1;
            this.cmbIdentifierType.SelectedIndexChanged += new System.EventHandler(this.cmbIdentifierType_SelectedIndexChanged);
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(202, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(18, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "by";
            //
            // cmbSearchType
            //
            this.cmbSearchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSearchType.FormattingEnabled = true;
            this.cmbSearchType.Location = new System.Drawing.Point(59, 14);
            this.cmbSearchType.Name = "cmbSearchType";
            this.cmbSearchType.Size = new System.Drawing.Size(137, 21);
            this.cmbSearchType.TabIndex = 0;
            this.cmbSearchType.SelectedIndexChanged += new System.EventHandler(this.cmbSearchType_SelectedIndexChanged);
            //
            // tabControl1
            //
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabQuery);
            this.tabControl1.Controls.Add(this.tabSearch);
            this.tabControl1.Controls.Add(this.tabLibrary);
            this.tabControl1.Controls.Add(this.tabNews);
            this.tabControl1.Controls.Add(this.tabHelp);
            this.tabControl1.Location = new System.Drawing.Point(0, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(477, 695);
            this.tabControl1.TabIndex = 0;
            //
            // tabLibrary
            //
            this.tabLibrary.BackColor = System.Drawing.Color.White;
            this.tabLibrary.Controls.Add(this.webTemplates);
            this.tabLibrary.Controls.Add(this.pnlLibraryControls);
            this.tabLibrary.ImageIndex = 4;
            this.tabLibrary.Location = new System.Drawing.Point(4, 22);
            this.tabLibrary.Name = "tabLibrary";
            this.tabLibrary.Size = new System.Drawing.Size(469, 669);
            this.tabLibrary.TabIndex = 5;
            this.tabLibrary.Text = "Library";
            //
            // webTemplates
            //
            this.webTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webTemplates.IsWebBrowserContextMenuEnabled = false;
            this.webTemplates.Location = new System.Drawing.Point(0, 32);
            this.webTemplates.MinimumSize = new System.Drawing.Size(20, 20);
            this.webTemplates.Name = "webTemplates";
            this.webTemplates.Size = new System.Drawing.Size(469, 637);
            this.webTemplates.TabIndex = 1;
            //
            // pnlLibraryControls
            //
            this.pnlLibraryControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(248)))), ((int)(((byte)(250)))));
            this.pnlLibraryControls.Controls.Add(this.btnRefreshTemplate);
            this.pnlLibraryControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLibraryControls.Location = new System.Drawing.Point(0, 0);
            this.pnlLibraryControls.Name = "pnlLibraryControls";
            this.pnlLibraryControls.Size = new System.Drawing.Size(469, 32);
            this.pnlLibraryControls.TabIndex = 0;
            //
            // tabNews
            //
            this.tabNews.BackColor = System.Drawing.Color.White;
            this.tabNews.Controls.Add(this.splitContainer1);
            this.tabNews.ImageIndex = 0;
            this.tabNews.Location = new System.Drawing.Point(4, 22);
            this.tabNews.Name = "tabNews";
            this.tabNews.Size = new System.Drawing.Size(469, 669);
            this.tabNews.TabIndex = 7;
            this.tabNews.Text = "News";
            //
            // splitContainer1
            //
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            // splitContainer1.Panel1
            //
            this.splitContainer1.Panel1.Controls.Add(this.dgNewsItems);
            this.splitContainer1.Panel1.Controls.Add(this.pnlFeedControls);
            //
            // splitContainer1.Panel2
            //
            this.splitContainer1.Panel2.Controls.Add(this.webNews);
            this.splitContainer1.Size = new System.Drawing.Size(469, 669);
            this.splitContainer1.SplitterDistance = 297;
            this.splitContainer1.TabIndex = 3;
            //
            // dgNewsItems
            //
            this.dgNewsItems.AllowUserToAddRows = false;
            this.dgNewsItems.AllowUserToDeleteRows = false;
            this.dgNewsItems.AllowUserToResizeRows = false;
            this.dgNewsItems.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgNewsItems.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgNewsItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgNewsItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTitle,
            this.colDate,
            this.colSpacer});
            this.dgNewsItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgNewsItems.GridColor = System.Drawing.SystemColors.Window;
            this.dgNewsItems.Location = new System.Drawing.Point(0, 32);
            this.dgNewsItems.MultiSelect = false;
            this.dgNewsItems.Name = "dgNewsItems";
            this.dgNewsItems.ReadOnly = true;
            this.dgNewsItems.RowHeadersVisible = false;
            this.dgNewsItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgNewsItems.Size = new System.Drawing.Size(469, 265);
            this.dgNewsItems.TabIndex = 1;
            this.dgNewsItems.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgNewsItems_CellDoubleClick);
            this.dgNewsItems.SelectionChanged += new System.EventHandler(this.dgNewsItems_SelectionChanged);
            //
            // colTitle
            //
            this.colTitle.HeaderText = "Title";
            this.colTitle.Name = "colTitle";
            this.colTitle.ReadOnly = true;
            this.colTitle.Width = 250;
            //
            // colDate
            //
            this.colDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle2.Format = "g";
            dataGridViewCellStyle2.NullValue = null;
            this.colDate.DefaultCellStyle = dataGridViewCellStyle2;
            this.colDate.HeaderText = "Date";
            this.colDate.Name = "colDate";
            this.colDate.ReadOnly = true;
            this.colDate.Width = 55;
            //
            // colSpacer
            //
            this.colSpacer.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSpacer.HeaderText = "";
            this.colSpacer.Name = "colSpacer";
            this.colSpacer.ReadOnly = true;
            //
            // pnlFeedControls
            //
            this.pnlFeedControls.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(248)))), ((int)(((byte)(250)))));
            this.pnlFeedControls.Controls.Add(this.cmbSelectFeed);
            this.pnlFeedControls.Controls.Add(this.label7);
            this.pnlFeedControls.Controls.Add(this.btnRefresh);
            this.pnlFeedControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFeedControls.Location = new System.Drawing.Point(0, 0);
            this.pnlFeedControls.Name = "pnlFeedControls";
            this.pnlFeedControls.Size = new System.Drawing.Size(469, 32);
            this.pnlFeedControls.TabIndex = 0;
            //
            // cmbSelectFeed
            //
            this.cmbSelectFeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSelectFeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelectFeed.FormattingEnabled = true;
            this.cmbSelectFeed.Location = new System.Drawing.Point(48, 5);
            this.cmbSelectFeed.Name = "cmbSelectFeed";
            this.cmbSelectFeed.Size = new System.Drawing.Size(332, 21);
            this.cmbSelectFeed.TabIndex = 0;
            //
            // label7
            //
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 8);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(34, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Feed:";
            //
            // webNews
            //
            this.webNews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webNews.IsWebBrowserContextMenuEnabled = false;
            this.webNews.Location = new System.Drawing.Point(0, 0);
            this.webNews.MinimumSize = new System.Drawing.Size(20, 20);
            this.webNews.Name = "webNews";
            this.webNews.ScriptErrorsSuppressed = true;
            this.webNews.Size = new System.Drawing.Size(469, 368);
            this.webNews.TabIndex = 0;
            //
            // tabHelp
            //
            this.tabHelp.BackColor = System.Drawing.Color.White;
            this.tabHelp.Controls.Add(this.webHelp);
            this.tabHelp.Controls.Add(this.panel1);
            this.tabHelp.ImageIndex = 1;
            this.tabHelp.Location = new System.Drawing.Point(4, 22);
            this.tabHelp.Name = "tabHelp";
            this.tabHelp.Size = new System.Drawing.Size(469, 669);
            this.tabHelp.TabIndex = 6;
            this.tabHelp.Text = "Help";
            //
            // webHelp
            //
            this.webHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webHelp.IsWebBrowserContextMenuEnabled = false;
            this.webHelp.Location = new System.Drawing.Point(0, 32);
            this.webHelp.MinimumSize = new System.Drawing.Size(20, 20);
            this.webHelp.Name = "webHelp";
            this.webHelp.ScriptErrorsSuppressed = true;
            this.webHelp.Size = new System.Drawing.Size(469, 637);
            this.webHelp.TabIndex = 1;
            this.webHelp.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webHelp_Navigating);
            this.webHelp.NewWindow += new System.ComponentModel.CancelEventHandler(this.webHelp_NewWindow);
            //
            // panel1
            //
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(248)))), ((int)(((byte)(250)))));
            this.panel1.Controls.Add(this.btnRestartHelp);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(469, 32);
            this.panel1.TabIndex = 0;
            //
            // imageList1
            //
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Black;
            this.imageList1.Images.SetKeyName(0, "Rss.png");
            this.imageList1.Images.SetKeyName(1, "Help.png");
            this.imageList1.Images.SetKeyName(2, "Query.png");
            this.imageList1.Images.SetKeyName(3, "Search.png");
            this.imageList1.Images.SetKeyName(4, "Library.png");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            //
            // Column2
            //
            this.Column2.HeaderText = "Instrument";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 60;
            //
            // Column3
            //
            this.Column3.HeaderText = "Latest Date?";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 74;
            //
            // webBrowser1
            //
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(516, 714);
            this.webBrowser1.TabIndex = 2;
            //
            // btnCalculate
            //
            this.btnCalculate.AutoSize = true;
            this.btnCalculate.ContextMenuStrip = this.contextMnuRange;
            this.btnCalculate.Location = new System.Drawing.Point(0, 6);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(91, 31);
            this.btnCalculate.SplitMenuStrip = this.contextMnuRange;
            this.btnCalculate.TabIndex = 11;
            this.btnCalculate.Text = "Get Results";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            //
            // ctlPublicDataId
            //
            this.ctlPublicDataId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlPublicDataId.AutoSize = true;
            this.ctlPublicDataId.CellRefBoxPrompt = "Please select a cell which contains an identifier";
            this.ctlPublicDataId.CellRefBoxTitle = "Select Identifier";
            this.ctlPublicDataId.DisplayMember = "Value";
            this.ctlPublicDataId.Identifier = "";
            this.ctlPublicDataId.Location = new System.Drawing.Point(60, 4);
            this.ctlPublicDataId.Name = "ctlPublicDataId";
            this.ctlPublicDataId.SelectedIndex = -1;
            this.ctlPublicDataId.SelectedItem = null;
            this.ctlPublicDataId.Size = new System.Drawing.Size(333, 21);
            this.ctlPublicDataId.TabIndex = 41;
            this.ctlPublicDataId.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.ctlPublicDataId.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.ctlPublicDataId.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // btnDefineAuthority
            //
            this.btnDefineAuthority.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefineAuthority.Location = new System.Drawing.Point(402, 3);
            this.btnDefineAuthority.Name = "btnDefineAuthority";
            this.btnDefineAuthority.Size = new System.Drawing.Size(56, 23);
            this.btnDefineAuthority.TabIndex = 40;
            this.btnDefineAuthority.Text = "&Define...";
            this.btnDefineAuthority.UseVisualStyleBackColor = true;
            this.btnDefineAuthority.Click += new System.EventHandler(this.btnDefineAuthority_Click);
            //
            // ctlTransactionId
            //
            this.ctlTransactionId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlTransactionId.AutoSize = true;
            this.ctlTransactionId.CellRefBoxPrompt = "Please select a cell which contains a constituent identifier";
            this.ctlTransactionId.CellRefBoxTitle = "Select Consituent Identifier";
            this.ctlTransactionId.DisplayMember = "Value";
            this.ctlTransactionId.Identifier = "";
            this.ctlTransactionId.Location = new System.Drawing.Point(60, 4);
            this.ctlTransactionId.Name = "ctlTransactionId";
            this.ctlTransactionId.SelectedIndex = -1;
            this.ctlTransactionId.SelectedItem = null;
            this.ctlTransactionId.Size = new System.Drawing.Size(247, 21);
            this.ctlTransactionId.TabIndex = 6;
            this.ctlTransactionId.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.ctlTransactionId.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.ctlTransactionId.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // numTransactionRank
            //
            this.numTransactionRank.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numTransactionRank.AutoSize = true;
            this.numTransactionRank.CellReference = "";
            this.numTransactionRank.Location = new System.Drawing.Point(355, 4);
            this.numTransactionRank.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numTransactionRank.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numTransactionRank.Name = "numTransactionRank";
            this.numTransactionRank.Size = new System.Drawing.Size(101, 21);
            this.numTransactionRank.TabIndex = 8;
            this.numTransactionRank.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            //
            // ctlRankedInstrumentId
            //
            this.ctlRankedInstrumentId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlRankedInstrumentId.AutoSize = true;
            this.ctlRankedInstrumentId.CellRefBoxPrompt = "Please select a cell which contains an identifier";
            this.ctlRankedInstrumentId.CellRefBoxTitle = "Select Identifier";
            this.ctlRankedInstrumentId.DisplayMember = "Value";
            this.ctlRankedInstrumentId.Identifier = "";
            this.ctlRankedInstrumentId.Location = new System.Drawing.Point(60, 4);
            this.ctlRankedInstrumentId.Name = "ctlRankedInstrumentId";
            this.ctlRankedInstrumentId.SelectedIndex = -1;
            this.ctlRankedInstrumentId.SelectedItem = null;
            this.ctlRankedInstrumentId.Size = new System.Drawing.Size(333, 21);
            this.ctlRankedInstrumentId.TabIndex = 42;
            this.ctlRankedInstrumentId.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.ctlRankedInstrumentId.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.ctlRankedInstrumentId.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // btnDefineConstituent
            //
            this.btnDefineConstituent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefineConstituent.Location = new System.Drawing.Point(402, 3);
            this.btnDefineConstituent.Name = "btnDefineConstituent";
            this.btnDefineConstituent.Size = new System.Drawing.Size(56, 23);
            this.btnDefineConstituent.TabIndex = 41;
            this.btnDefineConstituent.Text = "&Define...";
            this.btnDefineConstituent.UseVisualStyleBackColor = true;
            this.btnDefineConstituent.Click += new System.EventHandler(this.btnDefineConstituent_Click);
            //
            // ctlAPId
            //
            this.ctlAPId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlAPId.AutoSize = true;
            this.ctlAPId.CellRefBoxPrompt = "Please select a cell which contains an identifier";
            this.ctlAPId.CellRefBoxTitle = "Select Identifier";
            this.ctlAPId.DisplayMember = "Value";
            this.ctlAPId.Identifier = "";
            this.ctlAPId.Location = new System.Drawing.Point(60, 4);
            this.ctlAPId.Name = "ctlAPId";
            this.ctlAPId.SelectedIndex = -1;
            this.ctlAPId.SelectedItem = null;
            this.ctlAPId.Size = new System.Drawing.Size(333, 21);
            this.ctlAPId.TabIndex = 42;
            this.ctlAPId.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.ctlAPId.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.ctlAPId.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // btnDefineAPId
            //
            this.btnDefineAPId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefineAPId.Location = new System.Drawing.Point(402, 3);
            this.btnDefineAPId.Name = "btnDefineAPId";
            this.btnDefineAPId.Size = new System.Drawing.Size(56, 23);
            this.btnDefineAPId.TabIndex = 41;
            this.btnDefineAPId.Text = "&Define...";
            this.btnDefineAPId.UseVisualStyleBackColor = true;
            this.btnDefineAPId.Click += new System.EventHandler(this.btnDefineAPId_Click);
            //
            // ctlGenericId
            //
            this.ctlGenericId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlGenericId.AutoSize = true;
            this.ctlGenericId.CellRefBoxPrompt = "Please select a cell which contains a valid identifier";
            this.ctlGenericId.CellRefBoxTitle = "Select Identifier";
            this.ctlGenericId.DisplayMember = "Value";
            this.ctlGenericId.Identifier = "";
            this.ctlGenericId.Location = new System.Drawing.Point(60, 4);
            this.ctlGenericId.Name = "ctlGenericId";
            this.ctlGenericId.SelectedIndex = -1;
            this.ctlGenericId.SelectedItem = null;
            this.ctlGenericId.Size = new System.Drawing.Size(396, 21);
            this.ctlGenericId.TabIndex = 2;
            this.ctlGenericId.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.ctlGenericId.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.ctlGenericId.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // ctlInstrumentId
            //
            this.ctlInstrumentId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlInstrumentId.AutoSize = true;
            this.ctlInstrumentId.CellRefBoxPrompt = "Please select a cell which contains a valid identifier";
            this.ctlInstrumentId.CellRefBoxTitle = "Select Identifier";
            this.ctlInstrumentId.DisplayMember = "Value";
            this.ctlInstrumentId.Identifier = "";
            this.ctlInstrumentId.Location = new System.Drawing.Point(60, 4);
            this.ctlInstrumentId.Name = "ctlInstrumentId";
            this.ctlInstrumentId.SelectedIndex = -1;
            this.ctlInstrumentId.SelectedItem = null;
            this.ctlInstrumentId.Size = new System.Drawing.Size(258, 21);
            this.ctlInstrumentId.TabIndex = 2;
            this.ctlInstrumentId.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.ctlInstrumentId.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.ctlInstrumentId.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // comboGenericIdentifier
            //
            this.comboGenericIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboGenericIdentifier.AutoSize = true;
            this.comboGenericIdentifier.CellRefBoxPrompt = "Please select a cell which contains an identifier";
            this.comboGenericIdentifier.CellRefBoxTitle = "Select Identifier";
            this.comboGenericIdentifier.DisplayMember = "Value";
            this.comboGenericIdentifier.Identifier = "";
            this.comboGenericIdentifier.Location = new System.Drawing.Point(60, 4);
            this.comboGenericIdentifier.Name = "comboGenericIdentifier";
            this.comboGenericIdentifier.SelectedIndex = -1;
            this.comboGenericIdentifier.SelectedItem = null;
            this.comboGenericIdentifier.Size = new System.Drawing.Size(333, 21);
            this.comboGenericIdentifier.TabIndex = 41;
            this.comboGenericIdentifier.IdentifierSubmitted += new System.EventHandler(this.IdentifierKeyDown);
            this.comboGenericIdentifier.IdentifierTextChanged += new System.EventHandler(this.IdentifierTextChanged);
            this.comboGenericIdentifier.SelectedValueChanged += new System.EventHandler(this.IdentifierSelectedValueChanged);
            //
            // buttonGenericIdentifierDefine
            //
            this.buttonGenericIdentifierDefine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonGenericIdentifierDefine.Location = new System.Drawing.Point(402, 3);
            this.buttonGenericIdentifierDefine.Name = "buttonGenericIdentifierDefine";
            this.buttonGenericIdentifierDefine.Size = new System.Drawing.Size(56, 23);
            this.buttonGenericIdentifierDefine.TabIndex = 40;
            this.buttonGenericIdentifierDefine.Text = "&Define...";
            this.buttonGenericIdentifierDefine.UseVisualStyleBackColor = true;
            this.buttonGenericIdentifierDefine.Click += new System.EventHandler(this.buttonGenericIdentifierDefine_Click);
            //
            // tvFields
            //
            this.tvFields.AllowAutoDeselect = false;
            this.tvFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvFields.ApplicableType = Sollavo.TalvelixComAddin.Controls.InstrumentType.Any;
            this.tvFields.BackColor = System.Drawing.Color.Transparent;
            this.tvFields.Location = new System.Drawing.Point(59, 3);
            this.tvFields.Name = "tvFields";
            this.tvFields.Size = new System.Drawing.Size(395, 473);
            this.tvFields.TabIndex = 1;
            //
            // pnlAdvancedOptions
            //
            this.pnlAdvancedOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAdvancedOptions.BackColor = System.Drawing.Color.Transparent;
            this.pnlAdvancedOptions.HeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(55)))), ((int)(((byte)(106)))));
            this.pnlAdvancedOptions.HidePanelHeaderText = "Advanced Options";
            this.pnlAdvancedOptions.HidePanelLabelColor = System.Drawing.Color.White;
            this.pnlAdvancedOptions.Location = new System.Drawing.Point(3, 3);
            this.pnlAdvancedOptions.MaxModifierRange = new System.Nullable<int>();
            this.pnlAdvancedOptions.Name = "pnlAdvancedOptions";
            this.pnlAdvancedOptions.ShowPanel = false;
            this.pnlAdvancedOptions.ShowPanelHeaderText = "Advanced Options";
            this.pnlAdvancedOptions.ShowPanelLabelColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(71)))), ((int)(((byte)(163)))));
            this.pnlAdvancedOptions.Size = new System.Drawing.Size(451, 20);
            this.pnlAdvancedOptions.TabIndex = 0;
            //
            // btnUseInQuery
            //
            this.btnUseInQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUseInQuery.Location = new System.Drawing.Point(3, 568);
            this.btnUseInQuery.Name = "btnUseInQuery";
            this.btnUseInQuery.Size = new System.Drawing.Size(85, 21);
            this.btnUseInQuery.TabIndex = 1;
            this.btnUseInQuery.Text = "Use in Query";
            this.btnUseInQuery.UseVisualStyleBackColor = true;
            this.btnUseInQuery.Click += new System.EventHandler(this.btnUseInQuery_Click);
            //
            // btnSearch
            //
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(408, 45);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(53, 21);
            this.btnSearch.TabIndex = 3;
            this.btnSearch.Text = "&Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            //
            // btnRefreshTemplate
            //
            this.btnRefreshTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefreshTemplate.Location = new System.Drawing.Point(386, 4);
            this.btnRefreshTemplate.Name = "btnRefreshTemplate";
            this.btnRefreshTemplate.Size = new System.Drawing.Size(75, 23);
            this.btnRefreshTemplate.TabIndex = 0;
            this.btnRefreshTemplate.Text = "Refresh";
            this.btnRefreshTemplate.UseVisualStyleBackColor = true;
            this.btnRefreshTemplate.Click += new System.EventHandler(this.btnRefreshTemplate_Click);
            //
            // btnRefresh
            //
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(386, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            //
            // btnRestartHelp
            //
            this.btnRestartHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRestartHelp.Location = new System.Drawing.Point(386, 4);
            this.btnRestartHelp.Name = "btnRestartHelp";
            this.btnRestartHelp.Size = new System.Drawing.Size(75, 23);
            this.btnRestartHelp.TabIndex = 0;
            this.btnRestartHelp.Text = "Restart";
            this.btnRestartHelp.UseVisualStyleBackColor = true;
            this.btnRestartHelp.Click += new System.EventHandler(this.btnRestartHelp_Click);
            //
            // pnlStatus
            //
            this.pnlStatus.BackColor = System.Drawing.Color.White;
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.Location = new System.Drawing.Point(0, 695);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(477, 30);
            this.pnlStatus.TabIndex = 1;
            //
            // ActionPane
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(55)))), ((int)(((byte)(106)))));
            this.ClientSize = new System.Drawing.Size(477, 725);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlStatus);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ActionPane";
            this.Text = "Caldera Toolkit";
            this.ADXBeforeTaskPaneShow += new AddinExpress.XL.ADXBeforeTaskPaneShowEventHandler(this.ActionPane_ADXBeforeTaskPaneShow);
            this.ADXCloseButtonClick += new AddinExpress.XL.ADXCloseButtonClickEventHandler(this.ActionPane_ADXCloseButtonClick);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ActionPane_FormClosing);
            this.Load += new System.EventHandler(this.ActionPane_Load);
            this.Resize += new System.EventHandler(this.ActionPane_Resize);
            this.tabQuery.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            this.contextMnuRange.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numRankRangeSize)).EndInit();
            this.pnlBasicQuery.ResumeLayout(false);
            this.pnlBasicQuery.PerformLayout();
            this.pnlPublicDataId.ResumeLayout(false);
            this.pnlPublicDataId.PerformLayout();
            this.pnlTransactionId.ResumeLayout(false);
            this.pnlTransactionId.PerformLayout();
            this.pnlRankedInstrumentId.ResumeLayout(false);
            this.pnlRankedInstrumentId.PerformLayout();
            this.pnlAPId.ResumeLayout(false);
            this.pnlAPId.PerformLayout();
            this.pnlGenericId.ResumeLayout(false);
            this.pnlGenericId.PerformLayout();
            this.pnlInstrumentId.ResumeLayout(false);
            this.pnlInstrumentId.PerformLayout();
            this.panelGenericIdentifier.ResumeLayout(false);
            this.panelGenericIdentifier.PerformLayout();
            this.splitQuery.Panel1.ResumeLayout(false);
            this.splitQuery.Panel1.PerformLayout();
            this.splitQuery.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitQuery)).EndInit();
            this.splitQuery.ResumeLayout(false);
            this.tabSearch.ResumeLayout(false);
            this.tabSearch.PerformLayout();
            this.grpResults.ResumeLayout(false);
            this.grpResults.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSearching)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgResults)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabLibrary.ResumeLayout(false);
            this.pnlLibraryControls.ResumeLayout(false);
            this.tabNews.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgNewsItems)).EndInit();
            this.pnlFeedControls.ResumeLayout(false);
            this.pnlFeedControls.PerformLayout();
            this.tabHelp.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code
        #region Property Accessors

        /// <summary>
        /// Returns the identifier control that matches the current selection. With the
        /// AccountPerformance method it is always ctlAPId, whatever the data type. Otherwise it
        /// follows m_selectedDataType, and Generic, Account, Counterpart and RankedCounterpart fall
        /// to comboGenericIdentifier. Every branch returns one of the pane's six identifier
        /// controls.
        /// </summary>
        private ComboIdentifierControl ActiveCombo
        {
            get
            {
                ComboIdentifierControl activeCombo = null;
                // getSelectedMethodName returns an empty string when no method is selected, so
                // this comparison is valid even before the function list is filled.
                if (getSelectedMethodName().Equals(ACCOUNT_PERFORMANCE, StringComparison.InvariantCultureIgnoreCase))
                {
                    activeCombo = ctlAPId;
                }
                else
                {
                    switch (m_selectedDataType)
                    {
                        case ApiDataType.Ban:
                        case ApiDataType.Disclosure:
                        case ApiDataType.Exchange:
                        case ApiDataType.Margin:
                        case ApiDataType.News:
                            activeCombo = ctlPublicDataId;
                            break;

                        case ApiDataType.RankedInstrument:
                            activeCombo = ctlRankedInstrumentId;
                            break;

                        case ApiDataType.Transaction:
                        case ApiDataType.Issues:
                        case ApiDataType.ClientTransaction:
                            activeCombo = ctlTransactionId;
                            break;

                        case ApiDataType.Market:
                        case ApiDataType.Currency:
                            activeCombo = ctlGenericId;
                            break;

                        case ApiDataType.Instrument:
                            activeCombo = ctlInstrumentId;
                            break;

                        default:
                            activeCombo = comboGenericIdentifier;
                            break;
                    }
                }

                return activeCombo;
            }
        }
        #endregion Property Accessors

        #region External Event Handling
        /// <summary>
        /// Checks for searches that have completed, and writes values into UI
        /// </summary>
        public void HandleSearchResultsChanged()
        {
            // Public entry point called when the hidden-sheet values change. It works only during
            // a search. Each call recounts pending cells from zero while copying every row into
            // the table, and posts the results when nothing is pending and all formulas have been
            // written.
            if (m_searching)
            {
                m_pendingSearchResultsCount = 0;
                for (int i = 1; i <= m_maxSearchRank; i++)
                {
                    // Intialise the values to write to the datatable
                    bool newDataRow = false;
                    DataRow dataRow = null;
                    // Rows are appended in rank order, so rank i normally lives at index i - 1 and
                    // a table shorter than i means the row is new.
                    if (m_searchResults.Rows.Count < i)
                    {
                        dataRow = m_searchResults.NewRow();
                        newDataRow = true;
                    }
                    else
                    {
                        dataRow = m_searchResults.Rows[i - 1];
                    }

                    // An exception while filling a row is discarded, and that row is not added on
                    // this pass.
                    try
                    {
                        if (AddinHelper.IsInternalUser)
                        {
                            // The InstrumentId column exists only for internal users, so writing
                            // it for anyone else would throw.
                            dataRow[INST_ID_COL_NAME] = this.GetSafeRtdValue(i, INST_ID_COL);
                        }

                        dataRow[INST_NAME_COL_NAME] = this.GetSafeRtdValue(i, INST_NAME_COL);
                        dataRow[TICKER_COL_NAME] = this.GetSafeRtdValue(i, TICKER_COL);
                        dataRow[SEDOL_COL_NAME] = this.GetSafeRtdValue(i, SEDOL_COL);
                        dataRow[MARKET_COL_NAME] = this.GetSafeRtdValue(i, MARKET_COL);
                        dataRow[EXCHANGE_COL_NAME] = this.GetSafeRtdValue(i, EXCHANGE_COL);
                        dataRow[ISIN_COL_NAME] = this.GetSafeRtdValue(i, ISIN_COL);
                        dataRow[CUSIP_COL_NAME] = this.GetSafeRtdValue(i, CUSIP_COL);
                        dataRow[QUICK_COL_NAME] = this.GetSafeRtdValue(i, QUICK_COL);
                        // The DXLID value is also read, and counted if pending, so a row is posted
                        // only after its search formula has resolved.
                        dataRow[DXLID_COL_NAME] = this.GetSafeRtdValue(i, DXLID_COL);
                        if (newDataRow)
                        {
                            m_searchResults.Rows.Add(dataRow);
                        }
                    }
                    catch
                    {
                    }
                }

                // m_searchCellsSeeded stops a callback raised while btnSearch_Click is still
                // writing formulas from posting an incomplete table.
                if (m_pendingSearchResultsCount == 0 && m_searchCellsSeeded)
                {
                    this.PostSearchResults();
                }
            }
        }

        /// <summary>
        /// Public entry point that receives a formula's text, parses it and mirrors it into the
        /// pane: source method, field in the tree, identifier, rank, instrument type, modifier,
        /// filter and dates. It does nothing while events are disabled (including while
        /// DoCalculation writes cells), when not logged in, or when the text does not parse.
        /// </summary>
        public void HandleSelectionChange(string value)
        {
            if (!m_eventsEnabled || !AddinHelper.IsLoggedIn)
            {
                return;
            }

            TalvelixFormulaParams formula = TalvelixFormulaParams.FromString(value);
            if (formula == null)
            {
                return;
            }

            // Only formulas with a wrapper name are mirrored; everything below depends on it.
            if (!string.IsNullOrEmpty(formula.WrapperName))
            {
                tvFields.ClearSearch();
                // Inverse of the wrapper mapping in DoCalculation. An unknown wrapper leaves the
                // current method selected, and dxd has no case here.
                switch (formula.WrapperName.ToUpper())
                {
                    case "DXG":
                        this.setSelectedMethod("GroupData");
                        break;

                    case "DXIM":
                        this.setSelectedMethod("IMData");
                        break;

                    case "DXCV":
                        this.setSelectedMethod("ClientVarianceData");
                        break;

                    case "DXC":
                        this.setSelectedMethod("ClientData");
                        break;

                    case "DXX":
                        this.setSelectedMethod("Rates");
                        break;

                    case "DXP":
                        this.setSelectedMethod("PublicData");
                        break;

                    case "DXAP":
                        this.setSelectedMethod("AccountPerformance");
                        break;

                    case "DXI":
                        this.setSelectedMethod("Intraday");
                        break;

                    case "DXPN":
                        this.setSelectedMethod("Pending");
                        break;
                }

                string strField = null;
                if (formula != null && formula.Field != null)
                {
                    strField = formula.Field.Value;
                }

                // Only a literal field is split. For "Search.DXLID" the variable fieldName gets
                // "Search" and namespaceName gets "DXLID", and Find receives them in that order.
                // With three parts, the first part also selects the method. With one part, the
                // method's DefaultDefinitionNamespace fills fieldName.
                if (!string.IsNullOrEmpty(strField) && formula.Field.IsLiteral)
                {
                    string[] splitField = strField.Split('.');
                    int lastIndex = strField.LastIndexOf('.');
                    string namespaceName = strField;
                    string fieldName = null;

                    if (splitField.Length > 1)
                    {
                        fieldName = splitField[splitField.Length - 2];
                        namespaceName = splitField[splitField.Length - 1];
                        if (splitField.Length > 2)
                        {
                            // Method name has been explicitly specified too (happens when leading method has no namespaces)
                            this.setSelectedMethod(splitField[0]);
                        }
                    }
                    else
                    {
                        // Find out if there is a default namespace for the method
                        ApiMethodDefinition method = this.getSelectedMethod();
                        if (method != null)
                        {
                            fieldName = method.DefaultDefinitionNamespace;
                        }
                    }

                    if (!string.IsNullOrEmpty(fieldName) && !string.IsNullOrEmpty(namespaceName))
                    {
                        try
                        {
                            // Auto-deselect is allowed only while Find runs, and the finally block
                            // switches it off again even if Find throws.
                            tvFields.AllowAutoDeselect = true;
                            tvFields.Find(fieldName, namespaceName, true);
                        }
                        catch (Exception ex)
                        {
                            AddinHelper.LogError(ex);
                        }
                        finally
                        {
                            tvFields.AllowAutoDeselect = false;
                        }
                    }
                }

                // Read after the method and field have been set, so it uses the data type those
                // steps left in place.
                ComboIdentifierControl activeCombo = this.ActiveCombo;

                if (activeCombo != null)
                {
                    string strInst = string.Empty;

                    switch (m_selectedDataType)
                    {
                        case ApiDataType.Transaction:
                        case ApiDataType.Instrument:
                        case ApiDataType.Market:
                        case ApiDataType.Currency:
                        case ApiDataType.ClientTransaction:
                            // This really is an identifier ... check for dependent calc mode
                            if (formula.InstrumentId != null)
                            {
                                // Transaction view must mirror the identifier in the Ranked parameter i.e. a spot ranking
                                if (m_selectedDataType == ApiDataType.Transaction || m_selectedDataType == ApiDataType.ClientTransaction)
                                {
                                    UpdateTransactionRank(formula);
                                }

                                if (!string.IsNullOrEmpty(formula.InstrumentId.Value))
                                {
                                    strInst = formula.InstrumentId.Value;
                                    // Prefixes the identifier type unless it is ANY; an
                                    // InstrumentIdType of ISIN with id X gives "ISIN=X".
                                    if (formula.InstrumentIdType != null && !string.IsNullOrEmpty(formula.InstrumentIdType.Value) && !formula.InstrumentIdType.Value.Equals("ANY"))
                                    {
                                        strInst = string.Format("{0}={1}", formula.InstrumentIdType.Value, strInst);
                                    }

                                    // A non-literal value that is a cell reference is shown with a
                                    // leading "=", which is how the identifier controls mark
                                    // references. GetCleanIdentifier strips it again when a
                                    // formula is built.
                                    if (!formula.InstrumentId.IsLiteral && TalvelixFormulaParams.IsExcelReference(strInst))
                                    {
                                        activeCombo.Identifier = string.Format("={0}", strInst);
                                    }
                                    else
                                    {
                                        activeCombo.Identifier = strInst;
                                    }
                                }

                                m_identifierIsLiteral = formula.InstrumentId.IsLiteral;
                            }
                            else if (formula.Identifier != null && !string.IsNullOrEmpty(formula.Identifier.Value))
                            {
                                bool appliedRank = false;
                                try
                                {
                                    // Transaction view must mirror the identifier in the Ranked parameter i.e. a spot ranking
                                    if (m_selectedDataType == ApiDataType.Transaction || m_selectedDataType == ApiDataType.ClientTransaction)
                                    {
                                        // When the formula has no Rank parameter, an identifier of
                                        // the form "id;5" is split into identifier and rank. With
                                        // "id;Rank=5" the conversion throws, the catch swallows
                                        // it, and the whole identifier is used as it is.
                                        if (!UpdateTransactionRank(formula))
                                        {
                                            // If there are two identifier parameters in the formula then the form may be retrieving the second
                                            string[] parts = formula.Identifier.Value.Split(';');
                                            if (parts.Length == 2)
                                            {
                                                activeCombo.Identifier = parts[0];
                                                this.numTransactionRank.Value = Convert.ToInt32(parts[1]);
                                                appliedRank = true;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                if (!appliedRank)
                                {
                                    // Other than Transaction ... Identifier is the field position (INITIAL UPDATES)
                                    if (!formula.Identifier.IsLiteral && TalvelixFormulaParams.IsExcelReference(formula.Identifier.Value))
                                    {
                                        activeCombo.Identifier = string.Format("={0}", formula.Identifier.Value);
                                    }
                                    else
                                    {
                                        activeCombo.Identifier = formula.Identifier.Value;
                                    }
                                }

                                m_identifierIsLiteral = formula.Identifier.IsLiteral;
                            }

                            // Restores the instrument type combo from fixed positions: UsEquity 0,
                            // EuroEquity 1, Equity 2, Bond 3, and 4 for anything else or for no
                            // type. This relies on the order in which the INSTRUMENTTYPE values
                            // were added. Events are switched off so the tree is not rebuilt, and
                            // the previous flag is restored.
                            if (m_selectedDataType == ApiDataType.Instrument)
                            {
                                bool prevEventsEnabled = m_eventsEnabled;
                                m_eventsEnabled = false;
                                try
                                {
                                    if (formula.InstrumentType != null && !string.IsNullOrEmpty(formula.InstrumentType.Value))
                                    {
                                        if (formula.InstrumentType.Value.Equals(INSTRUMENT_TYPES_US_EQUITIES))
                                        {
                                            cmbInstrumentType.SelectedIndex = 0;
                                        }
                                        else if (formula.InstrumentType.Value.Equals(INSTRUMENT_TYPES_EURO_EQUITIES))
                                        {
                                            cmbInstrumentType.SelectedIndex = 1;
                                        }
                                        else if (formula.InstrumentType.Value.Equals(INSTRUMENT_TYPES_ALL_EQUITIES))
                                        {
                                            cmbInstrumentType.SelectedIndex = 2;
                                        }
                                        else if (formula.InstrumentType.Value.Equals(INSTRUMENT_TYPES_ALL_BONDS))
                                        {
                                            cmbInstrumentType.SelectedIndex = 3;
                                        }
                                        else
                                        {
                                            cmbInstrumentType.SelectedIndex = 4;
                                        }
                                    }
                                    else
                                    {
                                        cmbInstrumentType.SelectedIndex = 4;
                                    }
                                }
                                finally
                                {
                                    m_eventsEnabled = prevEventsEnabled;
                                }
                            }

                            break;

                        // For these types the identifier is copied as it is, or blanked when
                        // missing. Types with no case here (News, Issues, Account, Counterpart and
                        // RankedCounterpart) leave the control unchanged.
                        case ApiDataType.Ban:
                        case ApiDataType.Disclosure:
                        case ApiDataType.Exchange:
                        case ApiDataType.RankedInstrument:
                        case ApiDataType.Margin:
                        case ApiDataType.Generic:
                            if (formula.Identifier != null && !string.IsNullOrEmpty(formula.Identifier.Value))
                            {
                                strInst = formula.Identifier.Value;
                            }

                            activeCombo.Identifier = strInst;
                            break;
                    }
                }

                // A formula without a modifier or filter resets the panel, so options from a
                // previously selected formula do not carry over.
                if (formula.Modifier != null)
                {
                    pnlAdvancedOptions.SetModifier(formula.Modifier);
                }
                else
                {
                    pnlAdvancedOptions.ResetModifier();
                }

                // Set the filter
                if (formula.Filter != null)
                {
                    pnlAdvancedOptions.SetFilter(formula.Filter);
                }
                else
                {
                    pnlAdvancedOptions.ResetFilter();
                }

                pnlAdvancedOptions.SetDateOptions(formula.StartDate);
            }
        }

        /// <summary>
        /// Returns true when the formula has a Rank value, after copying it into
        /// numTransactionRank. A literal rank that does not convert, or falls outside the control's
        /// range, becomes 1. A non-literal rank keeps the text before its first "+" as a cell
        /// reference, so "B2+1" becomes "B2"; a "+" at position 0 keeps the whole text.
        /// </summary>
        private bool UpdateTransactionRank(TalvelixFormulaParams formula)
        {
            if (formula.Rank != null && !string.IsNullOrEmpty(formula.Rank.Value))
            {
                if (formula.Rank.IsLiteral)
                {
                    try
                    {
                        this.numTransactionRank.Value = Convert.ToInt32(formula.Rank.Value);
                    }
                    catch
                    {
                        this.numTransactionRank.Value = 1;
                    }
                }
                else
                {
                    int idx = formula.Rank.Value.IndexOf("+", 0);
                    this.numTransactionRank.CellReference = formula.Rank.Value.Substring(0, idx > 0 ? idx : formula.Rank.Value.Length);
                }

                return true;
            }

            return false;
        }
        #endregion External Event Handling

        /// <summary>
        /// Reapplies every enabled state and is called on each idle pass. When the user is logged
        /// out or disconnected, ResetControlStates runs on every pass as well.
        /// </summary>
        private void SetControlStates()
        {
            // Invoke blocks the calling thread until the UI thread has run this method.
            if (this.InvokeRequired)
            {
                this.Invoke(new NoParameterDelegate(this.SetControlStates));
                return;
            }

            // The whole pane is disabled while AddinHelper's range box is open, so no other input
            // can happen during cell picking.
            this.Enabled = !m_rangeBoxDisplayed;

            bool loggedIn = AddinHelper.IsLoggedIn && AddinHelper.IsConnected;
            if (!loggedIn)
            {
                this.cmbInstrumentType.Enabled = false;
                this.SetInfoMessage(string.Empty);
                this.ResetControlStates();
            }

            btnCalculate.Enabled = this.CanCalculate();
            cmbFunctions.Enabled = loggedIn;
            ctlInstrumentId.Enabled = loggedIn;
            ctlRankedInstrumentId.Enabled = loggedIn;
            ctlTransactionId.Enabled = loggedIn;
            ctlGenericId.Enabled = loggedIn;
            numTransactionRank.Enabled = loggedIn;
            ctlPublicDataId.Enabled = loggedIn;
            comboGenericIdentifier.Enabled = loggedIn;
            pnlAdvancedOptions.Enabled = loggedIn;
            // Users with API-only permissions get neither the Define dialogs nor search.
            btnDefineAuthority.Enabled = loggedIn && !AddinHelper.IsApiPermissionsOnly;
            btnDefineConstituent.Enabled = loggedIn && !AddinHelper.IsApiPermissionsOnly;
            btnSearch.Enabled = loggedIn && txtSearchValue.Text.Length > 0 && !AddinHelper.IsApiPermissionsOnly;
            // Use in Query needs exactly one selected row and no pending values.
            btnUseInQuery.Enabled = loggedIn && dgResults.SelectedRows.Count == 1 && m_pendingSearchResultsCount == 0;
            cmbSearchType.Enabled = loggedIn;
            cmbIdentifierType.Enabled = loggedIn;
            txtSearchValue.Enabled = loggedIn;

            mnuRangedResult.Enabled = m_allowRankedRangeMode && loggedIn;
            btnCalculate.ShowSplit = m_allowRankedRangeMode && loggedIn;
            // Reapplying the mode on every pass switches it off once ranking is no longer allowed
            // or the user logs out. The menu choice is lost, because m_rankedRangeMode itself is
            // set to false.
            this.SetRankedRangeMode(m_rankedRangeMode && m_allowRankedRangeMode && loggedIn);

            // The library loads on the first idle pass after a full login; m_templatesInitialised
            // then stops further attempts until RemoveLibraryTab resets it.
            if (!m_templatesInitialised && AddinHelper.IsLoggedIn && AddinHelper.IsConnected && !AddinHelper.IsApiPermissionsOnly)
            {
                InitialiseLibrary();
            }
        }

        private void AdjustSplitterDistance()
        {
            // The field tree gets whatever height is left above the advanced options, less a 10
            // pixel margin. A 531 pixel split with a 20 pixel panel gives a splitter distance of
            // 501; less than 100 pixels collapses the tree panel.
            int spaceLeft = splitQuery.Height - pnlAdvancedOptions.Height - 10;
            if (spaceLeft < 100)
            {
                splitQuery.Panel1Collapsed = true;
            }
            else
            {
                splitQuery.Panel1Collapsed = false;
                splitQuery.SplitterDistance = spaceLeft;
            }
        }

        private bool CanCalculate()
        {
            ComboIdentifierControl activeCombo = this.ActiveCombo;
            bool canCalculate = false;
            // News needs only login, a connection and an active sheet, because ActiveCombo is
            // never null; the filter test therefore never decides the result.
            if (m_selectedDataType == ApiDataType.News)
            {
                bool apply = false;
                string filter = pnlAdvancedOptions.GetFilter(ref apply);
                canCalculate = AddinHelper.IsLoggedIn && AddinHelper.IsConnected && AddinHelper.ActiveSheetAvailable && (activeCombo != null || !string.IsNullOrEmpty(filter));
            }
            else
            {
                // Other data needs a non-empty identifier and either checked multi-fields or a
                // selected node that is an actual field (ApiProperty) rather than a namespace.
                canCalculate = AddinHelper.IsLoggedIn && AddinHelper.IsConnected && activeCombo != null && activeCombo.Identifier.Length > 0 && (tvFields.MultiFields.Count > 0 || (tvFields.SelectedNode != null && tvFields.SelectedNode.Property is ApiProperty)) && AddinHelper.ActiveSheetAvailable;
            }

            return canCalculate;
        }

        /// <summary>
        /// Builds the Generic identifier. The leading "=" is stripped, and the first supported
        /// identifier name of the single selected definition is prefixed unless the text already
        /// has "=" or ";". For example, "X" with the name N gives "N=X", and cell A1 gives
        /// "N="&amp;A1 as Excel concatenation. In ranged mode ";Rank=1" is added unless a rank is
        /// already present.
        /// </summary>
        private string getFullIdValue(string original)
        {
            string retValue = this.GetCleanIdentifier(original);

            // If the value isn't populated then either the user has failed to select
            // the data item (i.e. they have only typed the namespace) or the window
            // is drawn for a secondary dependent namespace.
            if (m_selectedDataDefinition != null)
            {
                string name = m_selectedDataDefinition.SupportedIdentifiers.Identifiers[0].Name;

                // If the contents don't already contain the identifier type or multiple identifiers
                // then add it
                if (retValue.IndexOfAny(new char[] { '=', ';' }) == -1)
                {
                    if (this.m_identifierIsLiteral)
                    {
                        retValue = string.Format("{0}={1}", name, retValue);
                    }
                    else
                    {
                        retValue = string.Format("\"{0}=\"&{1}", name, retValue);
                    }
                }
            }

            if (m_allowRankedRangeMode && m_rankedRangeMode && retValue.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                if (this.m_identifierIsLiteral)
                {
                    retValue = retValue + ";Rank=1";
                }
                else
                {
                    retValue = retValue + "&\";Rank=1\"";
                }
            }

            return retValue;
        }

        /// <summary>
        /// Builds a formula description from the pane and writes it to the sheet through
        /// AddinHelper. The wrapper comes from the method, the identifier text from the data type,
        /// and the options from the advanced panel. Events stay disabled throughout, so selection
        /// callbacks caused by the writes do not reload the pane; the finally block restores the
        /// previous flag and the cursor.
        /// </summary>
        private void DoCalculation()
        {
            bool prevEventsEnabled = m_eventsEnabled;
            CellWriteResult wrResult = CellWriteResult.OK;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.SetInfoMessage(string.Empty);

                m_eventsEnabled = false;
                List<TreeNodeEx> multiFields = tvFields.MultiFields;
                // Nothing is written unless a tree node is selected or multi-fields are checked.
                if (tvFields.Tree.SelectedNode != null || multiFields.Count > 0)
                {
                    string wrapperName = null;
                    ApiMethodDefinition method = this.getSelectedMethod();
                    if (method != null)
                    {
                        // Maps the method to its worksheet function name; any other method uses
                        // dxd, so wrapperName is always set after the switch.
                        switch (method.MethodName)
                        {
                            case "GroupData":
                                wrapperName = "dxg";
                                break;

                            case "IMData":
                                wrapperName = "dxim";
                                break;

                            case "ClientVarianceData":
                                wrapperName = "dxcv";
                                break;

                            case "ClientData":
                                wrapperName = "dxc";
                                break;

                            case "Rates":
                                wrapperName = "dxx";
                                break;

                            case "PublicData":
                                wrapperName = "dxp";
                                break;

                            case "AccountPerformance":
                                wrapperName = "dxap";
                                break;

                            case "Intraday":
                                wrapperName = "dxi";
                                break;

                            case "Pending":
                                wrapperName = "dxpn";
                                break;

                            default:
                                wrapperName = "dxd";
                                break;
                        }

                        if (wrapperName != null)
                        {
                            string strInst = null;

                            // Check if this is a dependent calculation or not
                            ComboIdentifierControl activeCombo = this.ActiveCombo;
                            // Under AccountPerformance every data type reads ctlAPId. Data types
                            // without a case leave strInst null.
                            if (method.MethodName.Equals(ACCOUNT_PERFORMANCE, StringComparison.InvariantCultureIgnoreCase))
                            {
                                strInst = this.GetCleanIdentifier(ctlAPId.Identifier);
                                switch (m_selectedDataType)
                                {
                                    case ApiDataType.RankedInstrument:
                                        // A bare identifier gets an "Account=" prefix and
                                        // ";Rank=1" unless a rank is already present. For example,
                                        // "A1X" gives "Account=A1X;Rank=1", and cell A1 gives the
                                        // Excel text "Account="&A1&";Rank=1".
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("Account={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"Account=\"&{0}", strInst);
                                            }
                                        }

                                        if (strInst.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) != -1)
                                        {
                                            // Rank supplied
                                        }
                                        else if (this.m_identifierIsLiteral)
                                        {
                                            strInst = strInst + ";Rank=1";
                                        }
                                        else
                                        {
                                            strInst = strInst + "&\";Rank=1\"";
                                        }

                                        break;

                                    case ApiDataType.Instrument:
                                        // "ANY=" is added only when the instrument type combo is
                                        // enabled, the value has no "=" or ";", and the type is
                                        // not Any. A non-literal value is built as "ANY="&ref&"".
                                        string instrumentId = this.GetCleanIdentifier(ctlAPId.Identifier);
                                        if (cmbInstrumentType.Enabled && !instrumentId.Contains(";") && !instrumentId.Contains("=") && !(cmbInstrumentType.SelectedItem as ApiAvailableValue).Name.Equals(INSTRUMENT_TYPES_ALL_INSTRUMENTS))
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("ANY={0}", instrumentId);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"ANY=\"&{0}&\"\"", instrumentId);
                                            }
                                        }
                                        else
                                        {
                                            strInst = instrumentId;
                                        }

                                        break;

                                    // Market and Counterpart get only the Account prefix; Account
                                    // also gets ";Rank=1" in ranked range mode; RankedCounterpart
                                    // always gets a rank unless one is present.
                                    case ApiDataType.Market:
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("Account={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"Account=\"&{0}", strInst);
                                            }
                                        }

                                        break;

                                    case ApiDataType.Account:
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("Account={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"Account=\"&{0}", strInst);
                                            }
                                        }

                                        if (m_allowRankedRangeMode && m_rankedRangeMode && strInst.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = strInst + ";Rank=1";
                                            }
                                            else
                                            {
                                                strInst = strInst + "&\";Rank=1\"";
                                            }
                                        }

                                        break;

                                    case ApiDataType.RankedCounterpart:
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("Account={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"Account=\"&{0}", strInst);
                                            }
                                        }

                                        if (strInst.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) != -1)
                                        {
                                            // Rank supplied
                                        }
                                        else if (this.m_identifierIsLiteral)
                                        {
                                            strInst = strInst + ";Rank=1";
                                        }
                                        else
                                        {
                                            strInst = strInst + "&\";Rank=1\"";
                                        }

                                        break;

                                    case ApiDataType.Counterpart:
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("Account={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"Account=\"&{0}", strInst);
                                            }
                                        }

                                        break;
                                }
                            }
                            else
                            {
                                switch (m_selectedDataType)
                                {
                                    // Public data gets an "ANY=" prefix when bare. ";Rank=1" is
                                    // added for bans and disclosures only; exchanges and margins
                                    // never get a default rank.
                                    case ApiDataType.Ban:
                                    case ApiDataType.Disclosure:
                                    case ApiDataType.Exchange:
                                    case ApiDataType.Margin:
                                        strInst = this.GetCleanIdentifier(ctlPublicDataId.Identifier);
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("ANY={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"ANY=\"&{0}", strInst);
                                            }
                                        }

                                        if (m_selectedDataType != ApiDataType.Exchange && m_selectedDataType != ApiDataType.Margin && strInst.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = strInst + ";Rank=1";
                                            }
                                            else
                                            {
                                                strInst = strInst + "&\";Rank=1\"";
                                            }
                                        }

                                        break;

                                    // News may be built with no identifier at all. An empty
                                    // identifier forces the literal flag on and becomes just
                                    // "Rank=1"; a literal "X" becomes "ANY=X;Rank=1".
                                    case ApiDataType.News:

                                        strInst = this.GetCleanIdentifier(ctlPublicDataId.Identifier);
                                        if (!string.IsNullOrEmpty(strInst) && strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("ANY={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"ANY=\"&{0}", strInst);
                                            }
                                        }

                                        if (strInst.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) == -1)
                                        {
                                            if (string.IsNullOrEmpty(strInst))
                                            {
                                                m_identifierIsLiteral = true;
                                            }

                                            if (m_identifierIsLiteral)
                                            {
                                                if (strInst.Length > 0)
                                                {
                                                    strInst = strInst + ";Rank=1";
                                                }
                                                else
                                                {
                                                    strInst = "Rank=1";
                                                }
                                            }
                                            else if (strInst.Length > 0)
                                            {
                                                strInst = strInst + "&\";Rank=1\"";
                                            }
                                            else
                                            {
                                                strInst = "&\"Rank=1\"";
                                            }
                                        }

                                        break;

                                    // Ranked constituents default to a Market key; a literal "M1"
                                    // becomes "Market=M1;Rank=1".
                                    case ApiDataType.RankedInstrument:
                                        strInst = this.GetCleanIdentifier(ctlRankedInstrumentId.Identifier);
                                        if (strInst.IndexOfAny(new char[] { '=', ';' }) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = string.Format("Market={0}", strInst);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"Market=\"&{0}", strInst);
                                            }
                                        }

                                        if (strInst.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) == -1)
                                        {
                                            if (this.m_identifierIsLiteral)
                                            {
                                                strInst = strInst + ";Rank=1";
                                            }
                                            else
                                            {
                                                strInst = strInst + "&\";Rank=1\"";
                                            }
                                        }

                                        break;

                                    // The rank text comes from numTransactionRank. In reference
                                    // mode with a reference of B2 it is "\"&B2", which closes the
                                    // string and appends the cell; an empty reference gives "1";
                                    // otherwise the numeric value is formatted, so 5 gives "5".
                                    case ApiDataType.Transaction:
                                    case ApiDataType.Issues:
                                    case ApiDataType.ClientTransaction:
                                        string strIdentifier = this.GetCleanIdentifier(ctlTransactionId.Identifier);
                                        string rank = null;

                                        // The numeric field may be a ref which will end by inserting the ref or a value
                                        bool rankIsValue = true;

                                        if (numTransactionRank.CellReferenceMode)
                                        {
                                            // It must be a valid reference otherwise validation will have changed mode
                                            if (string.IsNullOrEmpty(numTransactionRank.CellReference))
                                            {
                                                rank = "1";
                                            }
                                            else
                                            {
                                                rank = string.Format("\"&{0}", numTransactionRank.CellReference);
                                                rankIsValue = false;
                                            }
                                        }
                                        else
                                        {
                                            rank = string.Format("{0:#}", numTransactionRank.Value);
                                        }

                                        // Literal "X" with rank 5 gives "ANY=X;Rank=5". With rank
                                        // reference B2 it gives "ANY=X;Rank="&B2 after a leading
                                        // quote is added, and the identifier is then flagged as
                                        // non-literal because it has become a formula.
                                        if (m_identifierIsLiteral)
                                        {
                                            if (strIdentifier.IndexOf('=') == -1)
                                            {
                                                strInst = string.Format("ANY={0};Rank={1}", strIdentifier, rank);
                                            }
                                            else
                                            {
                                                strInst = string.Format("{0};Rank={1}", strIdentifier, rank);
                                            }

                                            // String will end up concatenating with a Rank=# if there was no reference inserted
                                            if (!rankIsValue)
                                            {
                                                strInst = "\"" + strInst;

                                                // Ensure that it isn't treated as a literal since it's a formula
                                                m_identifierIsLiteral = false;
                                            }
                                        }
                                        else
                                        {
                                            // A non-literal identifier in A1 with rank 5 gives
                                            // "ANY="&A1&";Rank=5"; with rank reference B2 it gives
                                            // "ANY="&A1&";Rank="&B2. The closing quote is added
                                            // only for a numeric rank.
                                            strInst = string.Format("\"ANY=\"&{0}&\";Rank={1}", strIdentifier, rank);

                                            // String will end up concatenatin with a Rank=# if there was no reference inserted
                                            if (rankIsValue)
                                            {
                                                strInst += "\"";
                                            }
                                        }

                                        break;

                                    // A bare identifier gets "ANY=" plus an InstrumentType unless
                                    // the type is Any. Literal "X" with Equity gives
                                    // "ANY=X;InstrumentType=Equity". Text that already contains
                                    // ";" or "=" is passed through unchanged.
                                    case ApiDataType.Instrument:
                                        string instrId = this.GetCleanIdentifier(ctlInstrumentId.Identifier);

                                        // Check if this is a dependent calculation or not
                                        if (!instrId.Contains(";") && !instrId.Contains("="))
                                        {
                                            // Independent instrument of instrument type
                                            string instrumentType = INSTRUMENT_TYPES_ALL_INSTRUMENTS;
                                            if (cmbInstrumentType.Enabled && !(cmbInstrumentType.SelectedItem as ApiAvailableValue).Name.Equals(INSTRUMENT_TYPES_ALL_INSTRUMENTS))
                                            {
                                                switch ((cmbInstrumentType.SelectedItem as ApiAvailableValue).Name)
                                                {
                                                    case INSTRUMENT_TYPES_US_EQUITIES:
                                                        instrumentType = INSTRUMENT_TYPES_US_EQUITIES;
                                                        break;

                                                    case INSTRUMENT_TYPES_EURO_EQUITIES:
                                                        instrumentType = INSTRUMENT_TYPES_EURO_EQUITIES;
                                                        break;

                                                    case INSTRUMENT_TYPES_ALL_EQUITIES:
                                                        instrumentType = INSTRUMENT_TYPES_ALL_EQUITIES;
                                                        break;

                                                    case INSTRUMENT_TYPES_ALL_BONDS:
                                                        instrumentType = INSTRUMENT_TYPES_ALL_BONDS;
                                                        break;
                                                }
                                            }

                                            if (this.m_identifierIsLiteral)
                                            {
                                                if (instrumentType != INSTRUMENT_TYPES_ALL_INSTRUMENTS)
                                                {
                                                    strInst = string.Format("ANY={0};InstrumentType={1}", instrId, instrumentType);
                                                }
                                                else
                                                {
                                                    strInst = string.Format("ANY={0}", instrId);
                                                }
                                            }
                                            else if (instrumentType != INSTRUMENT_TYPES_ALL_INSTRUMENTS)
                                            {
                                                strInst = string.Format("\"ANY=\"&{0}&\";InstrumentType={1}\"", instrId, instrumentType);
                                            }
                                            else
                                            {
                                                strInst = string.Format("\"ANY=\"&{0}&\"\"", instrId);
                                            }
                                        }
                                        else
                                        {
                                            strInst = instrId;
                                        }

                                        break;

                                    case ApiDataType.Market:
                                    case ApiDataType.Currency:
                                        strInst = this.GetCleanIdentifier(ctlGenericId.Identifier);
                                        break;

                                    case ApiDataType.Generic:
                                        strInst = this.getFullIdValue(comboGenericIdentifier.Identifier);
                                        break;
                                }
                            }

                            if (activeCombo != null)
                            {
                                bool blockApply = false;
                                string ident = activeCombo.Identifier;
                                // Records the identifier in the history for the current ParamType
                                // before the formula is built, so it appears in the dropdown from
                                // now on.
                                this.MaintainParamList(activeCombo);
                                TalvelixFormulaParams formulaParams = new TalvelixFormulaParams();
                                formulaParams.SourceName = method.MethodName;
                                formulaParams.WrapperName = wrapperName;
                                formulaParams.Identifier = new TalvelixFormulaParam(strInst, this.m_identifierIsLiteral);
                                formulaParams.MultiField = multiFields.Count > 0;
                                formulaParams.ShowFieldNames = this.pnlAdvancedOptions.chkShowFieldNames.Checked;
                                // blockApply is reused: whatever each panel getter leaves in it
                                // becomes the literal flag of that modifier, filter or date
                                // parameter.
                                string modifierValue = pnlAdvancedOptions.GetModifier(ref blockApply);
                                formulaParams.Modifier = new TalvelixFormulaParam(modifierValue, blockApply);
                                string filterValue = pnlAdvancedOptions.GetFilter(ref blockApply);
                                formulaParams.Filter = new TalvelixFormulaParam(filterValue, blockApply);

                                // Ranked results are a two stage Excel formula.  The original and a second where the field
                                // reference is substituted out for values 1 -> RankRangeSize.
                                if (m_allowRankedRangeMode && m_rankedRangeMode)
                                {
                                    // This gets passed to the add-in so it can generate the outer formula to write onto the sheet
                                    int numResults = Convert.ToInt32(this.numRankRangeSize.Value);
                                    int maxResults = Convert.ToInt32(this.numRankRangeSize.Maximum);

                                    string rankPosition = null;

                                    // Base rank number used when calculating how many results to return
                                    int baseRank = 1;

                                    // If we manage to convert the rank to an int then we know that there isn't
                                    // a dynamic reference and we can determine ahead of time whether the number
                                    // of results is too great.
                                    bool rankIsValue = true;

                                    // With a modifier range, the start rank is the text after the
                                    // first colon of the modifier; for example, "M:5" gives "5".
                                    if (pnlAdvancedOptions.MaxModifierRange.HasValue && modifierValue.Contains(":"))
                                    {
                                        formulaParams.HasModifierRange = true;
                                        rankPosition = modifierValue.Split(':')[1];
                                    }
                                    else
                                    {
                                        formulaParams.HasRankedRange = m_rankedRangeMode;

                                        // Literal identifiers and non transaction identifiers carry the rank parameter ... transactions use the rank control
                                        if (m_identifierIsLiteral || (m_selectedDataType != ApiDataType.Transaction && m_selectedDataType != ApiDataType.ClientTransaction))
                                        {
                                            rankPosition = AddinHelper.GetRankFromFormula(formulaParams.Identifier.Value);
                                        }
                                        else if (this.numTransactionRank.CellReferenceMode)
                                        {
                                            rankPosition = this.numTransactionRank.CellReference;
                                        }
                                        else
                                        {
                                            rankPosition = this.numTransactionRank.Value.ToString();
                                        }
                                    }

                                    // A rank that does not parse (a cell reference, or null)
                                    // leaves baseRank at 0, as TryParse does on failure, and marks
                                    // the rank as a reference.
                                    if (!int.TryParse(rankPosition, out baseRank))
                                    {
                                        rankIsValue = false;
                                    }

                                    // For example, start 15 with 10 results and a maximum of 20
                                    // gives 24 > 20, so the count is cut to 6 and the warning is
                                    // shown. With a reference, baseRank 0 lets up to maximum + 1
                                    // results pass this check.
                                    if (baseRank + numResults - 1 > maxResults)
                                    {
                                        numResults = maxResults - baseRank + 1;
                                        this.SetInfoMessage(MAX_RESULTS_EXCEEDED);
                                    }

                                    formulaParams.Rank = new TalvelixFormulaParam(rankPosition, rankIsValue);
                                    formulaParams.RankRangeSize = new TalvelixFormulaParam(numResults.ToString(), false);
                                }

                                if (m_selectedDataType == ApiDataType.Instrument && cmbInstrumentType.Enabled)
                                {
                                    formulaParams.InstrumentType = new TalvelixFormulaParam((cmbInstrumentType.SelectedItem as ApiAvailableValue).Name, true);
                                }

                                // A single date goes in as StartDate. A range is looked up by the
                                // text "{value} {unit}" from the panel and may not be found, in
                                // which case DateRange stays null.
                                if (pnlAdvancedOptions.radSingleDate.Checked)
                                {
                                    string strStartDate = pnlAdvancedOptions.GetSingleDate(ref blockApply);
                                    formulaParams.StartDate = new TalvelixFormulaParam(strStartDate, blockApply);
                                }
                                else if (pnlAdvancedOptions.radDateRange.Checked)
                                {
                                    string range = string.Format("{0} {1}", pnlAdvancedOptions.numRangeValue.Value, pnlAdvancedOptions.cmbRangeType.SelectedItem);
                                    formulaParams.DateRange = DateRangePeriod.FindByName(range);

                                    // Flag not strictly necessary since StartDate will be set anyway
                                    formulaParams.AbsoluteDates = pnlAdvancedOptions.chkUseAbsoluteDates.Checked;
                                }

                                try
                                {
                                    tvFields.EventsEnabled = false;
                                    Excel.Range xlResult = null;
                                    AddinHelper.ScreenUpdating = false;

                                    // When a date range was found, its cells are written first and
                                    // the returned range is passed to each field write.
                                    if (formulaParams.DateRange != null)
                                    {
                                        xlResult = AddinHelper.WriteDateRange(formulaParams);
                                    }

                                    // Multi-field writes use the same identifier for every checked
                                    // field and stop at the first result that is not OK.
                                    if (formulaParams.MultiField)
                                    {
                                        // Write the same instrument for each of multiple fields
                                        foreach (TreeNodeEx node in multiFields)
                                        {
                                            formulaParams.Field = new TalvelixFormulaParam(node.FieldName, true);
                                            formulaParams.FieldDisplayName = AddinHelper.GetPropertyDisplayName(node.Property as ApiProperty);
                                            wrResult = AddinHelper.WriteFormulaToCell(formulaParams, xlResult, this.NodePropertyIsDateValue(node));

                                            if (wrResult != CellWriteResult.OK)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Write the instrument for a single field
                                        TreeNodeEx node = (TreeNodeEx)tvFields.Tree.SelectedNode;
                                        formulaParams.Field = new TalvelixFormulaParam(node.FieldName, true);
                                        formulaParams.FieldDisplayName = AddinHelper.GetPropertyDisplayName(node.Property as ApiProperty);
                                        wrResult = AddinHelper.WriteFormulaToCell(formulaParams, xlResult, this.NodePropertyIsDateValue(node));
                                    }
                                }
                                finally
                                {
                                    AddinHelper.ScreenUpdating = true;
                                    tvFields.EventsEnabled = true;

                                    // The overwrite message appears after screen updating has been
                                    // restored, once per calculation, however many fields were
                                    // attempted.
                                    if (wrResult == CellWriteResult.OverwriteBlock)
                                    {
                                        MessageBox.Show(OVERWRITE_BLOCKED, "Get Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
            finally
            {
                m_eventsEnabled = prevEventsEnabled;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds the combo's identifier to the history for the current ParamType unless an entry
        /// with the same value, ignoring case, already exists. When a search result name is
        /// showing, it is kept with the entry so choosing it later shows the name again.
        /// </summary>
        private void MaintainParamList(ComboIdentifierControl combo)
        {
            if (combo != null)
            {
                bool itemFound = false;
                string itemText = combo.Identifier;

                List<TalvelixFormulaParam> items = new List<TalvelixFormulaParam>();

                ParamType pType = this.getParamType(m_selectedDataType);

                if (m_comboItems.ContainsKey(pType))
                {
                    items = m_comboItems[pType];
                }

                foreach (TalvelixFormulaParam i in items)
                {
                    if (i.Value.Equals(itemText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        itemFound = true;
                        break;
                    }
                }

                if (!itemFound)
                {
                    TalvelixFormulaParam newItem = new TalvelixFormulaParam(itemText, this.m_identifierIsLiteral);
                    
                    // Use the instrument name that was applied in the search
                    if (this.lblSearchInstrumentName.Visible && this.lblSearchInstrumentName.Text.Length > 0)
                    {
                        newItem.SupplementaryDisplayName = this.lblSearchInstrumentName.Text;
                    }

                    items.Add(newItem);
                    // Assigning back stores the new list when the ParamType had no entry yet; for
                    // an existing entry it is the same list.
                    m_comboItems[pType] = items;
                    combo.Items.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds the dropdown from the history for the current ParamType and restores the last
        /// selection, by index when one was recorded and otherwise as plain text.
        /// </summary>
        private void UpdateComboList(ComboIdentifierControl combo)
        {
            if (combo != null)
            {
                List<TalvelixFormulaParam> items = new List<TalvelixFormulaParam>();

                ParamType pType = this.getParamType(m_selectedDataType);
                if (m_comboItems.ContainsKey(pType))
                {
                    items = m_comboItems[pType];
                }

                combo.Items.Clear();
                foreach (TalvelixFormulaParam i in items)
                {
                    combo.Items.Add(i);
                }

                // The indexer throws KeyNotFoundException for an unseeded ParamType, which is why
                // PopulateSelectedItems seeds every type.
                ComboBoxItem selectedIndex = m_selectedItems[pType];
                if (selectedIndex.SelectedIndex >= 0)
                {
                    combo.SelectedIndex = selectedIndex.SelectedIndex;
                }
                else
                {
                    combo.Text = selectedIndex.Text;
                }
            }
        }

        /// <summary>
        /// Picks the history bucket. Any method whose name contains "Account" uses the account
        /// buckets; otherwise the data type decides. Ranked instruments split by whether the method
        /// name contains "Group".
        /// </summary>
        private ParamType getParamType(ApiDataType selectedDataType)
        {
            ParamType pType = ParamType.Identifier;

            if (getSelectedMethodName().Contains("Account"))
            {
                switch (selectedDataType)
                {
                    case ApiDataType.Instrument:
                        pType = ParamType.AccountInstrument;
                        break;

                    case ApiDataType.Counterpart:
                        pType = ParamType.AccountCounterpart;
                        break;

                    case ApiDataType.RankedCounterpart:
                        pType = ParamType.AccountRankedCounterpart;
                        break;

                    case ApiDataType.Market:
                        pType = ParamType.AccountMarket;
                        break;

                    case ApiDataType.RankedInstrument:
                        pType = ParamType.AccountRankedInstrument;
                        break;

                    default:
                        pType = ParamType.Account;
                        break;
                }
            }
            else
            {
                switch (selectedDataType)
                {
                    case ApiDataType.Ban:
                        pType = ParamType.PublicBans;
                        break;

                    case ApiDataType.Disclosure:
                        pType = ParamType.PublicDisclosures;
                        break;

                    case ApiDataType.Exchange:
                        pType = ParamType.PublicExchanges;
                        break;

                    case ApiDataType.Margin:
                        pType = ParamType.PublicMargins;
                        break;

                    case ApiDataType.Market:
                        pType = ParamType.MarketAggregates;
                        break;

                    case ApiDataType.Transaction:
                    case ApiDataType.ClientTransaction:
                        pType = ParamType.Identifier;
                        break;

                    case ApiDataType.RankedInstrument:
                        if (getSelectedMethodName().Contains("Group"))
                        {
                            pType = ParamType.MarketConstituents;
                        }
                        else
                        {
                            pType = ParamType.ClientMarketConstituents;
                        }

                        break;

                    case ApiDataType.Currency:
                        pType = ParamType.FxRates;
                        break;

                    default:
                        pType = ParamType.Identifier;
                        break;
                }
            }

            return pType;
        }

        /// <summary>
        /// Returns "" for null and strips one leading "=", so "=A1" gives "A1" and "==A1" gives
        /// "=A1". Every identifier builder starts from this form.
        /// </summary>
        private string GetCleanIdentifier(string idValue)
        {
            if (idValue == null)
            {
                return string.Empty;
            }

            // Strip a leading formula marker
            if (idValue.StartsWith("="))
            {
                idValue = idValue.Remove(0, 1);
            }

            return idValue;
        }

        /// <summary>
        /// False for nodes whose Property is not an ApiProperty, such as namespace nodes.
        /// </summary>
        private bool NodePropertyIsDateValue(TreeNodeEx node)
        {
            ApiProperty nodeProperty = node.Property as ApiProperty;
            return nodeProperty != null && nodeProperty.IsDateValue;
        }

        /// <summary>
        /// Starting only swaps the label for the spinner and relabels the button. Ending also
        /// clears m_searching and finalises the results handler started in btnSearch_Click.
        /// </summary>
        private void SetSearchProgressState(bool startSearch)
        {
            if (startSearch)
            {
                this.lblPreSearch.Visible = false;
                this.picSearching.Visible = true;
                this.btnSearch.Text = "Stop";
            }
            else
            {
                this.lblPreSearch.Visible = false;
                this.picSearching.Visible = false;
                m_searching = false;
                this.btnSearch.Text = "Search";
                AddinHelper.AddinModule.FinaliseSearchResultsHandler();
            }
        }

        /// <summary>
        /// Drops rows whose every cell is empty (ranks beyond the last match), sets programmatic
        /// sorting and binds the table. The finally block always ends the search, even if binding
        /// fails, and tells the user when nothing matched.
        /// </summary>
        private void PostSearchResults()
        {
            try
            {
                List<DataRow> removeRows = new List<DataRow>();
                bool rowsExist;
                foreach (DataRow row in m_searchResults.Rows)
                {
                    rowsExist = false;
                    // All table columns were added by name only, so they hold strings and the
                    // string loop variable fits each value.
                    foreach (string item in row.ItemArray)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            rowsExist = true;
                            break;
                        }
                    }

                    if (!rowsExist)
                    {
                        removeRows.Add(row);
                    }
                }

                foreach (DataRow row in removeRows)
                {
                    m_searchResults.Rows.Remove(row);
                }

                foreach (DataGridViewColumn col in dgResults.Columns)
                {
                    col.SortMode = DataGridViewColumnSortMode.Programmatic;
                }

                dgResults.DataSource = m_searchResults;
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
            finally
            {
                this.SetSearchProgressState(false);
                if (m_searchResults.Rows.Count == 0)
                {
                    MessageBox.Show("Your search returned no matching instruments", "Search", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Copies a result's DXLID into the active identifier control. Grid columns are sheet
        /// column numbers minus an offset: internal users have the ID column, so DXLID is at grid
        /// index 9 and Name at 1. Other users have offset 2, so DXLID is at 8 and Name at 0.
        /// </summary>
        private void UseSearchResultInQuery(int rowIndex)
        {
            try
            {
                if (rowIndex >= 0)
                {
                    int colOffset = 1;
                    if (!AddinHelper.IsInternalUser)
                    {
                        colOffset = 2;
                    }

                    string id = dgResults[DXLID_COL - colOffset, rowIndex].Value as string;
                    string instrumentName = dgResults[2 - colOffset, rowIndex].Value as string;
                    if (!string.IsNullOrEmpty(id))
                    {
                        ComboIdentifierControl activeCombo = this.ActiveCombo;
                        if (activeCombo != null)
                        {
                            // The public data control needs the key spelled out, so it gets
                            // "DXLID=" plus the id; the other controls get the bare id.
                            if (activeCombo == ctlPublicDataId)
                            {
                                // Public data is a special case ...
                                activeCombo.Identifier = string.Format("DXLID={0}", id);
                            }
                            else
                            {
                                activeCombo.Identifier = id;
                            }

                            // A pasted search result is always literal text.
                            this.m_identifierIsLiteral = true;

                            // Give the control a reference to the instrument name but without
                            // updating the visual.
                            if (!string.IsNullOrEmpty(instrumentName))
                            {
                                activeCombo.Tag = instrumentName;
                                this.ShowInstrumentName(instrumentName);
                            }
                            else
                            {
                                activeCombo.Tag = null;
                            }

                            if (activeCombo == ctlInstrumentId)
                            {
                                // Both combos were filled from the same list in the same order by
                                // populateInstrumentTypes, so the search type index selects the
                                // same instrument type here.
                                this.cmbInstrumentType.SelectedIndex = this.cmbSearchType.SelectedIndex;
                            }

                            this.tabControl1.SelectedTab = tabQuery;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        private void ShowInstrumentName(string instrumentName)
        {
            this.lblSearchInstrumentName.Text = instrumentName;
            this.lblSearchInstrumentName.Visible = true;
            this.lblSearchInstrumentName.BringToFront();
        }

        /// <summary>
        /// Prefers the name stored with a history entry and falls back to the Tag set by
        /// UseSearchResultInQuery. If neither is there, the label is hidden and the Tag cleared.
        /// </summary>
        private void HandleSearchInstrumentName(ComboIdentifierControl sender)
        {
            TalvelixFormulaParam item = sender.SelectedItem as TalvelixFormulaParam;
            string currentInstrument = null;
            if (item != null && !string.IsNullOrEmpty(item.SupplementaryDisplayName))
            {
                currentInstrument = item.SupplementaryDisplayName;
            }
            else
            {
                currentInstrument = sender.Tag as string;
            }

            if (!string.IsNullOrEmpty(currentInstrument))
            {
                this.ShowInstrumentName(currentInstrument);
            }
            else
            {
                this.lblSearchInstrumentName.Visible = false;
                sender.Tag = null;
            }
        }

        /// <summary>
        /// Returns a hidden cell's text unless it starts with "#DX:". Exactly "#DX: PENDING#" also
        /// adds to the pending count; other "#DX:" markers and read failures give "" without
        /// counting.
        /// </summary>
        private string GetSafeRtdValue(int row, int col)
        {
            try
            {
                string value = AddinHelper.ReadFromHiddenCell(AddinHelper.SearchSheet, row, col);

                if (!string.IsNullOrEmpty(value))
                {
                    if (!value.StartsWith("#DX:"))
                    {
                        return value;
                    }
                    else if (value.Equals("#DX: PENDING#"))
                    {
                        m_pendingSearchResultsCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }

            return string.Empty;
        }

        private void ShowNewsItem(int rowIndex)
        {
            try
            {
                RssItem? item = this.GetRssItemFromRow(rowIndex);
                if (item.HasValue)
                {
                    // Renders the stored item through the HTML templates loaded in
                    // ActionPane_Load.
                    string htmlData = RssReader.CreateHtmlItem(item.Value, m_rssTemplateText, m_rssItemPrefix);
                    webNews.DocumentText = htmlData;
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        private void SetWebPagePermissions()
        {
            // Browser context menus are available to internal users only.
            bool isInternalUser = AddinHelper.IsInternalUser;

            webTemplates.IsWebBrowserContextMenuEnabled = isInternalUser;
            webNews.IsWebBrowserContextMenuEnabled = isInternalUser;
            webHelp.IsWebBrowserContextMenuEnabled = isInternalUser;
        }

        /// <summary>
        /// Both combos get the same INSTRUMENTTYPE values in the same order, which
        /// UseSearchResultInQuery relies on. When the configuration or the identifier is missing,
        /// both stay empty.
        /// </summary>
        private void populateInstrumentTypes()
        {
            cmbInstrumentType.Items.Clear();
            cmbSearchType.Items.Clear();

            // Cache this list for the search operations
            ApiIdentifierList identifiers = FieldConfig.getInstance(false).ApiIdentifiers;
            if (identifiers != null)
            {
                ApiIdentifier instruments = identifiers.Find("INSTRUMENTTYPE");
                if (instruments != null && instruments.AvailableValues != null)
                {
                    foreach (ApiAvailableValue instrument in instruments.AvailableValues)
                    {
                        cmbInstrumentType.Items.Add(instrument);
                        cmbSearchType.Items.Add(instrument);
                    }
                }
            }
        }

        public delegate void PopulateFunctionsDelegate(bool selectFirstItem);

        /// <summary>
        /// Refills the source method list and clears the field tree. Hidden methods are left out of
        /// the combo, but the configured default can still match one of them. When the default is
        /// not in the combo, the first method by display name is selected.
        /// </summary>
        private void PopulateFunctions(bool selectFirstItem)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    // Any exception from the cross-thread Invoke is discarded.
                    this.Invoke(new PopulateFunctionsDelegate(PopulateFunctions), new object[] { selectFirstItem });
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    cmbFunctions.DisplayMember = "DisplayName";
                    cmbFunctions.Items.Clear();
                    tvFields.Tree.Nodes.Clear();
                    ApiMethodDefinition saveDefaultTypeEntry = null;
                    int defTypeIdx = -1;
                    // Sorted by display name. Two visible methods with the same display name make
                    // Add throw; the catch logs it and the combo keeps what was added before that
                    // point.
                    SortedList<string, ApiMethodDefinition> methodDefs = new SortedList<string, ApiMethodDefinition>();
                    string defaultMethodName = RtdLocalConfig.Instance.DefaultMethodSelection;
                    foreach (ApiMethodDefinition mDefinition in AddinHelper.GetPermissionedMethodDefinitions())
                    {
                        if (!mDefinition.Hidden.Value)
                        {
                            methodDefs.Add(mDefinition.DisplayName, mDefinition);
                        }

                        // Find the default method selection from the config file before adding to combo
                        if (!string.IsNullOrEmpty(defaultMethodName) && mDefinition.MethodName.Equals(defaultMethodName, StringComparison.OrdinalIgnoreCase))
                        {
                            saveDefaultTypeEntry = mDefinition;
                        }
                    }

                    foreach (ApiMethodDefinition mDefinition in methodDefs.Values)
                    {
                        cmbFunctions.Items.Add(mDefinition);

                        // Try to find the default method position in the combo
                        if (saveDefaultTypeEntry == mDefinition)
                        {
                            // Note the item that is equal to the default method
                            defTypeIdx = cmbFunctions.Items.Count - 1;
                        }
                    }

                    // Select the combo item that matches the default method (if found)
                    if (defTypeIdx < 0)
                    {
                        defTypeIdx = 0;
                    }

                    if (defTypeIdx >= 0 && cmbFunctions.Items.Count > 0)
                    {
                        cmbFunctions.SelectedIndex = defTypeIdx;
                    }
                }
                catch (Exception ex)
                {
                    AddinHelper.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Restores the saved indexes with events off, so the instrument type handler does not
        /// rebuild the tree. ComboBox throws ArgumentOutOfRangeException for any saved index other
        /// than -1 that is beyond the items populateInstrumentTypes added.
        /// </summary>
        private void PopulateIdentifierPanels()
        {
            m_eventsEnabled = false;
            ctlInstrumentId.SetFocus();
            cmbInstrumentType.SelectedIndex = Preferences.getInstance().InstrumentQueryType;
            cmbSearchType.SelectedIndex = Preferences.getInstance().InstrumentSearchType;
            cmbIdentifierType.SelectedIndex = Preferences.getInstance().InstrumentSearchIdType;
            m_eventsEnabled = true;
        }

        /// <summary>
        /// Called on every idle pass while logged out. It clears tree view states, identifier
        /// histories, selections, identifier texts, the search text and the result grid.
        /// </summary>
        private void ResetControlStates()
        {
            this.tvFields.ResetViewStates();
            m_comboItems.Clear();
            this.PopulateSelectedItems();

            this.ctlInstrumentId.Text = string.Empty;
            this.ctlGenericId.Text = string.Empty;
            this.ctlTransactionId.Text = string.Empty;
            this.ctlRankedInstrumentId.Text = string.Empty;
            this.ctlPublicDataId.Text = string.Empty;
            this.comboGenericIdentifier.Text = string.Empty;
            this.txtSearchValue.Text = string.Empty;
            this.dgResults.DataSource = null;
        }

        private string getSelectedMethodName()
        {
            string methodName = string.Empty;

            ApiMethodDefinition mDefinition = this.getSelectedMethod();
            if (mDefinition != null)
            {
                methodName = mDefinition.MethodName;
            }

            return methodName;
        }

        /// <summary>
        /// The combo only ever holds ApiMethodDefinition objects; with no selection this returns
        /// null.
        /// </summary>
        private ApiMethodDefinition getSelectedMethod()
        {
            return (ApiMethodDefinition)cmbFunctions.SelectedItem;
        }

        /// <summary>
        /// Matches on MethodName first and then on Namespace, both ignoring case. If neither
        /// matches, the current selection is kept.
        /// </summary>
        private void setSelectedMethod(string methodName)
        {
            bool found = false;

            foreach (ApiMethodDefinition mDefinition in cmbFunctions.Items)
            {
                if (mDefinition.MethodName.Equals(methodName, StringComparison.InvariantCultureIgnoreCase))
                {
                    cmbFunctions.SelectedItem = mDefinition;
                    found = true;
                    break;
                }
            }

            // Dependent calc method is not normally added to the combo but maybe specified as the default method
            if (!found)
            {
                foreach (ApiMethodDefinition mDefinition in cmbFunctions.Items)
                {
                    if (mDefinition.Namespace.Equals(methodName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        cmbFunctions.SelectedItem = mDefinition;
                        found = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the selected feed synchronously on the UI thread. The grid is refilled with
        /// events off, so each added row does not render the news pane. The newest item by date is
        /// then selected and shown.
        /// </summary>
        private void InitialiseNews()
        {
            if (!this.InvokeRequired)
            {
                bool currentEventsEnabled = m_eventsEnabled;
                m_eventsEnabled = false;

                try
                {
                    dgNewsItems.Rows.Clear();

                    if (m_rssReader == null)
                    {
                        m_rssReader = new RssReader();
                        m_rssReader.RdfMode = false;
                        m_rssReader.Error += new RssReaderErrorEventHandler(rssReader_Error);
                    }

                    if (cmbSelectFeed.Items.Count > 0)
                    {
                        FeedItem feedItem = cmbSelectFeed.SelectedItem as FeedItem;
                        if (feedItem != null && !string.IsNullOrEmpty(feedItem.Url))
                        {
                            RssFeed feed = m_rssReader.Retrieve(feedItem.Url);
                            // When the feed reports an error, no rows are added; the reader's
                            // Error event is what shows the error page.
                            if (string.IsNullOrEmpty(feed.ErrorMessage))
                            {
                                foreach (RssItem item in feed.Items)
                                {
                                    int rowIdx = dgNewsItems.Rows.Add(item.Title, item.ShortPubDate);
                                    dgNewsItems.Rows[rowIdx].Tag = item;
                                }
                            }

                            // Sorts by the DateTime? column, so the newest items come first.
                            dgNewsItems.Sort(colDate, ListSortDirection.Descending);
                        }
                    }
                }
                catch (Exception exc)
                {
                    HandleNewsError(exc.ToString());
                }
                finally
                {
                    // Runs even after an error, so any rows present are selected and the first one
                    // rendered once events are back on.
                    bool newsItemsAvailable = dgNewsItems.Rows.Count > 0;
                    if (newsItemsAvailable)
                    {
                        dgNewsItems.Rows[0].Selected = true;
                    }

                    m_eventsEnabled = currentEventsEnabled;

                    if (newsItemsAvailable)
                    {
                        this.ShowNewsItem(0);
                    }
                }
            }
            else
            {
                this.Invoke(new ThreadStart(this.InitialiseNews));
            }
        }

        private void HandleNewsError(string msg)
        {
            webNews.DocumentText = NEWS_ERROR;
            AddinHelper.LogMessage(Level.Exception, msg);
        }

        private void InitialiseHelp()
        {
            // If printing from Excel then we don't display help in the app
            if (!RtdLocalConfig.Instance.IsIntegrationMode)
            {
                // Navigation must happen on the UI thread, so calls from the helper thread started
                // in ActionPane_Load are marshalled with Invoke.
                if (!this.InvokeRequired)
                {
                    webHelp.Navigate(this.GetHelpUrl());
                }
                else
                {
                    this.Invoke(new ThreadStart(this.InitialiseHelp));
                }
            }
        }

        /// <summary>
        /// Looks up the library URL and, when one is available and the tab is missing, inserts the
        /// Library tab at index 2, after Query and Search. It marks the library as initialised even
        /// when no URL was available.
        /// </summary>
        private void InitialiseLibrary()
        {
            if (!this.InvokeRequired)
            {
                try
                {
                    string templatesUrl = AddinHelper.EvaluateSysInfo("TemplatesUrl") as string;
                    // Skips an empty URL, the system-info-unavailable marker, and a tab that is
                    // already there.
                    if (!string.IsNullOrEmpty(templatesUrl) && !templatesUrl.Equals("#DX: SYSTEM INFO UNAVAILABLE#")
                        && !tabControl1.TabPages.Contains(tabLibrary))
                    {
                        AddinHelper.LogMessage(Level.Debug, "Library Url: {0}", templatesUrl);

                        tabControl1.TabPages.Insert(2, tabLibrary);
                        webTemplates.Navigate(templatesUrl);
                        Application.DoEvents();

                        // Attached only after the first navigation and DoEvents, so the library's
                        // own page load is not intercepted and cancelled.
                        webTemplates.Navigating += webTemplates_Navigating;
                    }

                    m_templatesInitialised = true;
                }
                catch (Exception ex)
                {
                    AddinHelper.LogError(ex);
                }
            }
            else
            {
                this.Invoke(new ThreadStart(this.InitialiseLibrary));
            }
        }

        private void PopulateFeedsList()
        {
            // Feed items come from the add-in configuration; when it is missing the combo stays
            // empty and InitialiseNews loads nothing.
            cmbSelectFeed.Items.Clear();
            cmbSelectFeed.DisplayMember = "DisplayName";
            if (AddinConfig.Instance != null && AddinConfig.Instance.FeedItems != null)
            {
                foreach (FeedItem feed in AddinConfig.Instance.FeedItems)
                {
                    cmbSelectFeed.Items.Add(feed);
                }
            }
        }

        /// <summary>
        /// Returns the RssItem stored in the row's Tag, or null for other tags and for an index
        /// that is out of range (that exception is logged).
        /// </summary>
        private RssItem? GetRssItemFromRow(int rowIndex)
        {
            try
            {
                if (dgNewsItems.Rows[rowIndex].Tag is RssItem)
                {
                    return (RssItem)dgNewsItems.Rows[rowIndex].Tag;
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }

            return null;
        }

        /// <summary>
        /// Starts the browser on a separate thread so the UI is not held up while the external
        /// process starts.
        /// </summary>
        private void LaunchInExternalBrowser(string url)
        {
            Thread t = new Thread(new ParameterizedThreadStart(this.DoLaunchInExternalBrowser));
            t.Start(url);
        }

        private void DoLaunchInExternalBrowser(object value)
        {
            string url = value as string;
            try
            {
                // Only absolute http or https URLs are opened.
                if (url != null && IsWebUrl(url))
                {
                    System.Diagnostics.Process.Start(url);
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        /// <summary>
        /// True only for absolute URIs with the http or https scheme; relative paths and schemes
        /// such as file or mailto are rejected.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        #region Worker Functions

        /// <summary>
        /// Recomputes everything that depends on the tree selection. It updates the advanced
        /// options, works out whether ranked range mode is allowed, and sets m_selectedDataType,
        /// the visible identifier panel and rank limits. It also decides whether the instrument
        /// type combo is enabled, refreshes the active control's history and name label, and
        /// records the single selected definition.
        /// </summary>
        private void HandleTreeViewChange()
        {
            List<ApiProperty> properties = tvFields.GetSelectedProperties();
            m_allowRankedRangeMode = false;
            pnlAdvancedOptions.SelectedProperties = properties;
            pnlAdvancedOptions.HandleSelectionChange();

            List<ApiDataDefinition> dataDefns = tvFields.GetSelectedNamespaces();

            m_allowRankedRangeMode = false;

            // Ranking is allowed when the first selected namespace supports it or when the options
            // panel reports a modifier range, whose limit then caps the range size.
            if (dataDefns.Count > 0)
            {
                if (dataDefns[0].SupportsRanking)
                {
                    m_allowRankedRangeMode = true;
                }

                if (pnlAdvancedOptions.MaxModifierRange != null && this.pnlAdvancedOptions.MaxModifierRange.HasValue)
                {
                    m_allowRankedRangeMode = true;
                    numRankRangeSize.Maximum = pnlAdvancedOptions.MaxModifierRange.Value;
                }
            }

            // Handle the dynamic display of the correct selection of instrument/identifier panels
            // and enable/disable the fields that apply to the particular data type
            if (dataDefns.Count == 1 && this.getSelectedMethodName().Equals(ACCOUNT_PERFORMANCE, StringComparison.InvariantCultureIgnoreCase))
            {
                // Account Performance uses Account or AccountRanked fields
                pnlAPId.BringToFront();
                this.lblApiId.Text = LBL_IDENTIFIER;
                string rankType = AddinHelper.GetRankTypeFromFormula(this.ActiveCombo.Text);

                if (!string.IsNullOrEmpty(rankType) && dataDefns[0].RankMaximums.findRankMaximum(rankType) != null)
                {
                    numRankRangeSize.Maximum = dataDefns[0].RankMaximums.findRankMaximum(rankType).MaximumRanking;
                }
                else
                {
                    numRankRangeSize.Maximum = dataDefns[0].MaxRank;
                }

                // The range size is reset every time to the smaller of the maximum and the
                // namespace default; for example, a maximum of 10 and a default of 20 give 10.
                numRankRangeSize.Value = this.GetDefaultValue(numRankRangeSize.Maximum, dataDefns[0].DefaultRankRange);

                switch (dataDefns[0].DataType)
                {
                    case ACCOUNT_TYPE:
                        this.m_selectedDataType = ApiDataType.Account;
                        break;

                    case COUNTERPART_TYPE:
                        this.m_selectedDataType = ApiDataType.Counterpart;
                        break;

                    case MARKET_TYPE:
                        this.m_selectedDataType = ApiDataType.Market;
                        break;

                    case RANKED_COUNTERPART_TYPE:
                        this.m_selectedDataType = ApiDataType.RankedCounterpart;
                        break;

                    case RANKED_INSTRUMENT_TYPE:
                        this.m_selectedDataType = ApiDataType.RankedInstrument;
                        break;

                    default:
                        this.m_selectedDataType = ApiDataType.Instrument;
                        break;
                }
            }
            else if (dataDefns.Count == 1)
            {
                // Handle ranked range mode
                if (dataDefns[0].SupportsRanking)
                {
                    // ActiveCombo is read before the switch below updates m_selectedDataType, so
                    // the rank type comes from the control that matched the previous data type.
                    string rL = AddinHelper.GetRankTypeFromFormula(this.ActiveCombo.Text);
                    if (!string.IsNullOrEmpty(rL) && dataDefns[0].RankMaximums.findRankMaximum(rL) != null)
                    {
                        numRankRangeSize.Maximum = dataDefns[0].RankMaximums.findRankMaximum(rL).MaximumRanking;
                    }
                    else
                    {
                        numRankRangeSize.Maximum = dataDefns[0].MaxRank;
                    }

                    // The current size is kept unless it is above the maximum or below the
                    // default. With maximum 50 and default 20, 10 becomes 20, 30 stays, and 60
                    // becomes 20.
                    decimal defaultRank = this.GetDefaultValue(numRankRangeSize.Maximum, dataDefns[0].DefaultRankRange);
                    if (numRankRangeSize.Value > numRankRangeSize.Maximum
                        || numRankRangeSize.Value < defaultRank)
                    {
                        numRankRangeSize.Value = defaultRank;
                    }
                }

                switch (dataDefns[0].DataType)
                {
                    case RANKED_INSTRUMENT_TYPE:
                        this.m_selectedDataType = ApiDataType.RankedInstrument;
                        pnlRankedInstrumentId.BringToFront();
                        break;

                    case TRANSACTION_TYPE:
                    case CLIENT_TRANSACTION_TYPE:
                    case MARKET_SHARE:
                        if (dataDefns[0].DataType.Equals(CLIENT_TRANSACTION_TYPE))
                        {
                            this.m_selectedDataType = ApiDataType.ClientTransaction;
                        }
                        else
                        {
                            this.m_selectedDataType = ApiDataType.Transaction;
                        }

                        // Transaction-style data shares one maximum between the rank control and
                        // the range size, and the range size is reset to its default.
                        numTransactionRank.Maximum = numRankRangeSize.Maximum = dataDefns[0].MaxRank;
                        numRankRangeSize.Value = this.GetDefaultValue(numRankRangeSize.Maximum, dataDefns[0].DefaultRankRange);

                        pnlTransactionId.BringToFront();
                        break;

                    case EXCHANGE_TYPE:

                        this.m_selectedDataType = ApiDataType.Exchange;
                        pnlPublicDataId.BringToFront();
                        break;

                    case DISCLOSURE_TYPE:
                        this.m_selectedDataType = ApiDataType.Disclosure;
                        pnlPublicDataId.BringToFront();
                        break;

                    case BAN_TYPE:
                        this.m_selectedDataType = ApiDataType.Ban;
                        pnlPublicDataId.BringToFront();
                        break;

                    case MARGIN_TYPE:
                        this.m_selectedDataType = ApiDataType.Margin;
                        // Margins allow ranged output only when the identifier already contains
                        // rank=; IdentifierTextChanged re-evaluates this on each edit.
                        this.m_allowRankedRangeMode = AllowMarginRankedRangeMode();
                        pnlPublicDataId.BringToFront();
                        break;

                    case NEWS_TYPE:
                        this.m_selectedDataType = ApiDataType.News;
                        pnlPublicDataId.BringToFront();
                        break;

                    case MARKET_TYPE:
                        this.m_selectedDataType = ApiDataType.Market;
                        pnlGenericId.BringToFront();
                        lblGenericId.Text = LBL_MARKET;
                        break;

                    case CURRENCY_TYPE:
                        this.m_selectedDataType = ApiDataType.Currency;
                        pnlGenericId.BringToFront();
                        lblGenericId.Text = LBL_IDENTIFIER;
                        break;

                    case INSTRUMENT_ISSUE_TYPE:
                        m_selectedDataType = ApiDataType.Issues;
                        pnlTransactionId.BringToFront();
                        break;

                    case INSTRUMENT_TYPE:
                        // The pending method uses the generic identifier
                        if (getSelectedMethodName().Equals(PENDING, StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_selectedDataType = ApiDataType.Generic;
                            panelGenericIdentifier.BringToFront();
                        }
                        else
                        {
                            this.m_selectedDataType = ApiDataType.Instrument;
                            pnlInstrumentId.BringToFront();
                        }

                        break;

                    default:
                        m_selectedDataType = ApiDataType.Generic;
                        panelGenericIdentifier.BringToFront();
                        break;
                }
            }
            else
            {
                string methodName = this.getSelectedMethodName();
                // Several PublicData namespaces share one data type, chosen in the order Exchange,
                // Margin, Ban, Disclosure. Disclosure is also the result when none of these four
                // is present.
                if (!string.IsNullOrEmpty(methodName) && methodName.Equals("PublicData", StringComparison.InvariantCultureIgnoreCase))
                {
                    List<ApiDataType> currentList = new List<ApiDataType>();

                    foreach (ApiDataDefinition dd in dataDefns)
                    {
                        switch (dd.DataType)
                        {
                            case MARGIN_TYPE:
                                currentList.Add(ApiDataType.Margin);
                                break;

                            case EXCHANGE_TYPE:
                                currentList.Add(ApiDataType.Exchange);
                                break;

                            case DISCLOSURE_TYPE:
                                currentList.Add(ApiDataType.Disclosure);
                                break;

                            case BAN_TYPE:
                                currentList.Add(ApiDataType.Ban);
                                break;
                        }
                    }

                    // Could be a bug if Margins and AnyIsin show in the list of fields, in which case need to look into
                    // choosing the fields that are consistent across the namespaces
                    if (currentList.Contains(ApiDataType.Exchange))
                    {
                        this.m_selectedDataType = ApiDataType.Exchange;
                    }
                    else if (currentList.Contains(ApiDataType.Margin))
                    {
                        this.m_selectedDataType = ApiDataType.Margin;
                    }
                    else if (currentList.Contains(ApiDataType.Ban))
                    {
                        this.m_selectedDataType = ApiDataType.Ban;
                    }
                    else
                    {
                        this.m_selectedDataType = ApiDataType.Disclosure;
                    }

                    // The rank limit comes from the first namespace and is set for every type
                    // except exchanges.
                    if (dataDefns != null && dataDefns.Count > 0 && m_selectedDataType != ApiDataType.Exchange)
                    {
                        numRankRangeSize.Maximum = dataDefns[0].MaxRank;
                        numRankRangeSize.Value = this.GetDefaultValue(numRankRangeSize.Maximum, dataDefns[0].DefaultRankRange);
                    }

                    pnlPublicDataId.BringToFront();
                }
                else
                {
                    // First check that the entire selection is Account Performance methods
                    bool isAccountPerformanceOnly = true;
                    // An empty selection also counts as AccountPerformance-only, because the loop
                    // finds nothing that rules it out.
                    foreach (ApiDataDefinition d in dataDefns)
                    {
                        ApiMethodDefinition m = d.Parent as ApiMethodDefinition;
                        if (m == null || !m.MethodName.Equals(ACCOUNT_PERFORMANCE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            isAccountPerformanceOnly = false;
                            break;
                        }
                    }

                    if (isAccountPerformanceOnly)
                    {
                        // This is a generic Account Performance calculation
                        this.m_selectedDataType = ApiDataType.Account;
                        pnlGenericId.BringToFront();
                        this.lblGenericId.Text = LBL_IDENTIFIER;
                    }
                    else
                    {
                        // Assume that this is the generic instrument calculation
                        this.m_selectedDataType = ApiDataType.Instrument;
                        pnlGenericId.BringToFront();
                    }
                }
            }

            // The instrument type combo is enabled only when something is selected and every
            // selected namespace supports INSTRUMENTTYPE.
            bool enableInstrumentTypeCombo = dataDefns.Count > 0;
            foreach (ApiDataDefinition d in dataDefns)
            {
                if (!d.supportsIdentifierType("INSTRUMENTTYPE"))
                {
                    enableInstrumentTypeCombo = false;
                    break;
                }
            }

            this.cmbInstrumentType.Enabled = enableInstrumentTypeCombo;

            // Repopulate the list of controls from collected values
            if (this.ActiveCombo != null)
            {
                this.HandleSearchInstrumentName(this.ActiveCombo);
                this.UpdateComboList(this.ActiveCombo);
            }

            if (this.lblSearchInstrumentName.Visible)
            {
                this.lblSearchInstrumentName.BringToFront();
            }

            // Only a single selection gives getFullIdValue a definition to take its default prefix
            // from.
            if (dataDefns.Count == 1)
            {
                m_selectedDataDefinition = dataDefns[0];
            }
            else
            {
                m_selectedDataDefinition = null;
            }
        }

        /// <summary>
        /// Hides the Library tab and stops intercepting its navigation. Clearing the flag makes
        /// SetControlStates try InitialiseLibrary again on the next idle pass while logged in.
        /// </summary>
        private void RemoveLibraryTab()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new NoParameterDelegate(this.RemoveLibraryTab));
                }
                catch
                {
                }
            }
            else
            {
                webTemplates.Navigating -= webTemplates_Navigating;
                tabControl1.TabPages.Remove(tabLibrary);
                m_templatesInitialised = false;
            }
        }

        /// <summary>
        /// Shows the range controls whenever the mode is on. The Range menu item is ticked only
        /// when the mode is both chosen and allowed, and Single Result gets the opposite tick.
        /// </summary>
        private void SetRankedRangeMode(bool rankedRangeMode)
        {
            m_rankedRangeMode = rankedRangeMode;     
            numRankRangeSize.Visible = lblRange.Visible = m_rankedRangeMode;
            mnuRangedResult.Checked = m_rankedRangeMode && m_allowRankedRangeMode;
            mnuSingleResult.Checked = !mnuRangedResult.Checked;

            if (!m_rankedRangeMode && !m_allowRankedRangeMode)
            {
                this.SetInfoMessage(string.Empty);
            }
        }

        private void SetInfoMessage(string message)
        {
            try
            {
                // Marshals to the UI thread when needed; any exception, including one from Invoke,
                // is discarded.
                if (this.InvokeRequired)
                {
                    SetInfoMessageCallBack d = new SetInfoMessageCallBack(this.SetInfoMessage);
                    this.Invoke(d, new object[] { message });
                }
                else
                {
                    this.lblInfo.Text = message;
                }
            }
            catch
            {
            }
        }

        public delegate void SetInfoMessageCallBack(string message);

        /// <summary>
        /// Caps a default at the maximum; for example, a maximum of 50 and a default of 20 give 20,
        /// and a maximum of 10 gives 10.
        /// </summary>
        private decimal GetDefaultValue(decimal max, decimal defaultMax)
        {
            return Math.Min(max, defaultMax);
        }

        /// <summary>
        /// True only for margin data whose identifier text contains rank=, ignoring case.
        /// </summary>
        private bool AllowMarginRankedRangeMode()
        {
            bool retValue = false;
            string instrumentId = this.GetCleanIdentifier(ctlPublicDataId.Identifier);
            if (m_selectedDataType == ApiDataType.Margin && instrumentId.IndexOf("rank=", StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                retValue = true;
            }

            return retValue;
        }
        #endregion Worker Functions

        private string GetHelpUrl()
        {
            // The help URL is built for the logged-in user's email when shared data is available,
            // otherwise with null.
            string user = AddinHelper.SharedData == null ? null : AddinHelper.SharedData.LoggedInUserEmail;
            return AddinConfig.Instance.GetHelpUrl(user);
        }

        public delegate void NoParameterDelegate();

        /// <summary>
        /// Keys for the identifier history and the saved selections. Each value is a separate
        /// bucket, so identifiers entered for one kind of data never appear in another kind's
        /// dropdown.
        /// </summary>
        private enum ParamType
        {
            Identifier = 0,
            MarketConstituents,
            MarketAggregates,
            ClientMarketConstituents,
            PublicBans,
            PublicDisclosures,
            PublicExchanges,
            PublicMargins,
            PublicNews,
            FxRates,
            Account,
            AccountMarket,
            AccountInstrument,
            AccountCounterpart,
            AccountRankedCounterpart,
            AccountRankedInstrument
        }
    }
}
