/*
 * Exercises the worksheet add-in through the shared host fixture and covers many areas: pane
 * visibility from both buttons, login and logout, Get Results formulas, reading a formula back
 * into the pane, the worksheet functions, news, help, error reporting, instrument search, the
 * advanced options and the identifier dialog. Every read or change of the add-in's controls and
 * sheets is passed to m_host.Ui as a lambda, and results that appear later are awaited with
 * m_host.WaitUntil. Tests share one session through the collection fixture, so most start with
 * ensureLoggedIn and put back what they change, such as pane visibility, preferences, the help URL
 * and the ranked range mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixComAddin;
using Sollavo.TalvelixComAddin.Controls;
using Sollavo.TalvelixComAddin.Forms;
using Xunit;
using StatusBar = Sollavo.TalvelixComAddin.Controls.StatusBar;
using Helper = Sollavo.TalvelixComAddin.AddinHelper;

namespace Enterprise.Tests.P009
{
	/// <summary>
	/// The jobs of the Excel add-in (009) in the Excel stand-in, driven through the add-in's own pane, buttons and
	/// worksheet functions, against the API server stand-in.
	/// </summary>
	[Collection("P009")]
	public class AddinTests
	{
		/// <summary>
		/// This fixture comes from the "P009" collection and is shared by every test of the class,
		/// so all tests see the same sheet, pane and session.
		/// </summary>
		private readonly ExcelAddinHost m_host;

		public AddinTests(ExcelAddinHost host)
		{
			m_host = host;
		}

		private ActionPane Pane
		{
			get { return m_host.Pane; }
		}

		/// <summary>
		/// It reads a non-public field of the pane by name, through m_host.Ui.
		/// </summary>
		private T Control<T>(string name)
		{
			return m_host.Ui(() => ExcelAddinHost.Field<T>(Pane, name));
		}

		private void ensureLoggedIn()
		{
			// Being logged in is not enough on its own: an empty functions combo means the pane
			// has not loaded its sources, so the test logs in again.
			if (!m_host.Ui(() => Helper.IsLoggedIn && ExcelAddinHost.Field<ComboBox>(Pane, "cmbFunctions").Items.Count > 0))
			{
				m_host.Login();
			}
		}

		private void select(string address)
		{
			m_host.Ui(() => ((Worksheet)m_host.App.ActiveSheet).get_Range(address, Type.Missing).Select());
		}

		private string formula(string address)
		{
			return m_host.Ui(() => (string)((Worksheet)m_host.App.ActiveSheet).get_Range(address, Type.Missing).Formula);
		}

		/// <summary>
		/// It takes the first tool strip item in the host window with this tooltip; First throws if
		/// no such item exists.
		/// </summary>
		private ToolStripItem hostButton(string toolTip)
		{
			return m_host.Ui(() => m_host.Window.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.ToolTipText == toolTip));
		}

		[Fact]
		public void Addin_loads_and_its_command_bar_and_ribbon_buttons_show_and_hide_the_pane()
		{
			ActionPane pane = Pane;
			Assert.NotNull(pane);
			// The pane sits two parent levels below the host window.
			Assert.Same(m_host.Window, m_host.Ui(() => pane.Parent.Parent));
			Assert.Equal("Caldera Toolkit", m_host.Ui(() => pane.Text));
			// The sample add-in config holds a single feed.
			Assert.Single(AddinConfig.Instance.FeedItems);
			ToolStripItem commandBarButton = hostButton("Show/hide the Caldera Toolkit panel");
			ToolStripItem ribbonButton = m_host.Ui(() => m_host.Window.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Text == "Show Panel"));
			bool visible = m_host.Ui(() => pane.Visible);

			// Each button flips both the pane's visibility and the PaneVisible preference: the
			// ribbon click flips them once and the command bar click flips them back.
			m_host.Ui(() => ribbonButton.PerformClick());
			Assert.Equal(!visible, m_host.Ui(() => pane.Visible));
			Assert.Equal(!visible, Preferences.getInstance().PaneVisible);

			m_host.Ui(() => commandBarButton.PerformClick());
			Assert.Equal(visible, m_host.Ui(() => pane.Visible));
			Assert.Equal(visible, Preferences.getInstance().PaneVisible);
			// The ribbon button's Checked state catches up on its own, so the test waits for it
			// rather than reading it at once.
			Assert.True(m_host.WaitUntil(() => ((ToolStripButton)ribbonButton).Checked == visible));

			// A pane that started hidden is shown here, so the test always ends with the pane
			// visible.
			if (!visible)
			{
				m_host.Ui(() => ribbonButton.PerformClick());
			}
		}

		[Fact]
		public void Login_fills_the_sources_fields_and_identifier_types_and_logout_clears_them()
		{
			ensureLoggedIn();
			Assert.Contains("Group Data", m_host.Ui(() => ExcelAddinHost.Field<ComboBox>(Pane, "cmbFunctions").Text));
			Assert.Contains("Logged in as demo", m_host.Ui(() => describe(ExcelAddinHost.Field<StatusBar>(Pane, "pnlStatus"))));
			Assert.Equal(new[] { "Instrument", "Search" }, m_host.Ui(() => ExcelAddinHost.Field<TreeViewEx>(Pane, "tvFields").Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));

			m_host.Ui(() => Helper.Logout());
			// UpdateStatus is called directly so the status bar shows the logged-out state before
			// its text is read.
			m_host.Ui(() => ExcelAddinHost.Field<StatusBar>(Pane, "pnlStatus").UpdateStatus());
			Assert.True(m_host.WaitUntil(() => !Helper.IsLoggedIn));
			Assert.Contains("Not logged in", m_host.Ui(() => describe(ExcelAddinHost.Field<StatusBar>(Pane, "pnlStatus"))));
			Assert.Equal(0, m_host.Ui(() => ExcelAddinHost.Field<TreeViewEx>(Pane, "tvFields").Tree.Nodes.Count));

			// Logging back in leaves the shared session as the other tests expect it.
			m_host.Login();
		}

		[Fact]
		public void Get_Results_writes_a_formula_per_field_at_the_active_cell_and_the_cells_show_the_values()
		{
			ensureLoggedIn();
			select("C5");
			m_host.Ui(() =>
			{
				// The latest-date option writes no date argument, which is why the expected
				// formulas below hold only the identifier and the field.
				ExcelAddinHost.Field<CollapsiblePanel>(Pane, "pnlAdvancedOptions").radLatestDate.Checked = true;
				TreeViewEx tree = ExcelAddinHost.Field<TreeViewEx>(Pane, "tvFields");
				tree.Find("Instrument", "InstrumentName", true).Checked = true;
				tree.Find("Instrument", "Price", true).Checked = true;
				ExcelAddinHost.Field<ComboIdentifierControl>(Pane, "ctlInstrumentId").Identifier = "MSFT";
			});
			// the pane enables Get Results on its next idle pass
			Assert.True(m_host.WaitUntil(() => ExcelAddinHost.Field<SplitButton>(Pane, "btnCalculate").Enabled));
			m_host.Ui(() => ExcelAddinHost.Field<SplitButton>(Pane, "btnCalculate").PerformClick());

			// Each checked field gets its own formula, starting at the active cell and moving
			// across: C5, then D5. The bare identifier is written with the ANY= prefix.
			Assert.Equal("=dxg(\"ANY=MSFT\",\"InstrumentName\")", formula("C5"));
			Assert.Equal("=dxg(\"ANY=MSFT\",\"Price\")", formula("D5"));
			Assert.True(m_host.WaitUntil(() => m_host.CellText("C5") == "Microsoft Corp"), m_host.CellText("C5"));
			double price;
			// Only the price is required to parse as a number, because its value is not fixed.
			Assert.True(m_host.WaitUntil(() => double.TryParse(m_host.CellText("D5"), out price)), m_host.CellText("D5"));
		}

		[Fact]
		public void Selecting_a_cell_with_a_dx_formula_loads_it_into_the_pane()
		{
			ensureLoggedIn();
			// The formula holds an identifier, field, date, modifier and filter. Selecting its
			// cell must load each of these into the matching pane control.
			m_host.Ui(() => { ((Worksheet)m_host.App.ActiveSheet).get_Range("F2", Type.Missing).Formula = "=dxg(\"ISIN=US5949181045\",\"Price\",\"2020-01-30\",\"Average: Average\",\"Currency: EUR\")"; });
			select("F2");

			Assert.Equal("ISIN=US5949181045", Control<ComboIdentifierControl>("ctlInstrumentId").Identifier);
			Assert.Equal("Price", m_host.Ui(() => ExcelAddinHost.Field<TreeViewEx>(Pane, "tvFields").SelectedNode.FieldName));
			CollapsiblePanel options = Control<CollapsiblePanel>("pnlAdvancedOptions");
			Assert.True(m_host.Ui(() => options.radSingleDate.Checked));
			Assert.Equal(new DateTime(2020, 1, 30), m_host.Ui(() => options.dtSingleDate.Value.Date));
			Assert.Equal("Average: Average", m_host.Ui(() => ((PropertyModifier)options.cmbModifierType.SelectedItem).Name + ": " + options.cmbModifierValue.SelectedItem));
			Assert.Equal(new[] { "Currency: EUR" }, m_host.Ui(() => ExcelAddinHost.Field<ListBox>(options, "lstFilter").Items.Cast<object>().Select(i => i.ToString()).ToArray()));
		}

		[Fact]
		public void Every_worksheet_function_gives_the_server_value_or_its_own_result()
		{
			ensureLoggedIn();
			// Date results come back as OLE automation numbers, so the expected date is converted
			// with ToOADate.
			Func<string, object> evaluate = f => m_host.Ui(() => m_host.App.Evaluate(f));
			Assert.Equal("demo", evaluate("=dxsi(\"UserName\")"));
			Assert.Equal(new DateTime(2020, 1, 31).ToOADate(), evaluate("=dxsi(\"LatestDataDate\")"));
			// dxIfError swaps a #DX error text for the fallback and passes any other value through
			// unchanged.
			Assert.Equal("fallback", evaluate("=dxIfError(\"#DX: NOT FOUND#\",\"fallback\")"));
			Assert.Equal("kept", evaluate("=dxIfError(\"kept\",\"fallback\")"));
			Assert.Equal("none", evaluate("=dxIfNoData(\"#DX: NO DATA#\",\"none\")"));
			Assert.Equal("msg", evaluate("=dxIfMessage(\"#DX: PENDING#\",\"msg\")"));

			// H1 to H5 each ask for the instrument name in a different form, including one
			// identifier with a trailing ';', and all must show the name.
			string[] cells = { "=dx(\"ANY=MSFT\",\"Group.Instrument.InstrumentName\")", "=dxg(\"ANY=MSFT\",\"InstrumentName\")",
				"=dxsf(\"ANY=MSFT\",\"InstrumentName\")", "=dxd(\"ANY=MSFT\",\"InstrumentName\",,,,\"GroupData\")", "=dxg(\"ANY=MSFT;\",\"InstrumentName\")",
				"=dxim(\"ANY=MSFT\",\"InstrumentName\")", "=dxc(\"ANY=MSFT\",\"InstrumentName\")", "=dxcv(\"ANY=MSFT\",\"InstrumentName\")",
				"=dxx(\"EUR\")", "=dxp(\"ANY=MSFT\",\"InstrumentName\")", "=dxap(\"ACCOUNT=1\",\"InstrumentName\")",
				"=dxi(\"ANY=MSFT\",\"InstrumentName\")", "=dxpn(\"ANY=MSFT\",\"InstrumentName\")", "=dxrefresh()" };
			m_host.Ui(() =>
			{
				for (int i = 0; i < cells.Length; i++)
				{
					((Worksheet)m_host.App.ActiveSheet).get_Range("H" + (i + 1), Type.Missing).Formula = cells[i];
				}
			});
			Assert.True(m_host.WaitUntil(() => Enumerable.Range(1, 5).All(i => m_host.CellText("H" + i) == "Microsoft Corp")),
				string.Join("|", Enumerable.Range(1, cells.Length).Select(i => m_host.CellText("H" + i))));
			// The remaining cells, H6 to H14, only need to settle into a non-empty value that is
			// not pending and is not a #VALUE or #NAME error.
			Assert.True(m_host.WaitUntil(() => Enumerable.Range(6, cells.Length - 5).All(i => m_host.CellText("H" + i).Length > 0 && !m_host.CellText("H" + i).Contains("PENDING")
				&& !m_host.CellText("H" + i).StartsWith("#VALUE") && !m_host.CellText("H" + i).StartsWith("#NAME"))),
				string.Join("|", Enumerable.Range(1, cells.Length).Select(i => m_host.CellText("H" + i))));

			evaluate("=dxlogout()");
			// UpdateStatus runs inside each poll, so the status is refreshed each time the login
			// state is checked.
			Assert.True(m_host.WaitUntil(() => { ExcelAddinHost.Field<StatusBar>(Pane, "pnlStatus").UpdateStatus(); return !Helper.IsLoggedIn; }));
			evaluate("=dxlogin()");
			Assert.True(m_host.WaitUntil(() => { ExcelAddinHost.Field<StatusBar>(Pane, "pnlStatus").UpdateStatus(); return Helper.IsLoggedIn; }));
		}

		[Fact]
		public void News_lists_the_feed_newest_first_and_renders_the_selected_item_through_the_templates()
		{
			DataGridView news = Control<DataGridView>("dgNewsItems");
			List<string> shown = m_host.Ui(() => BrowserRecorder.Attach(ExcelAddinHost.Field<WebBrowser>(Pane, "webNews")));
			// InitialiseNews is private and is called by reflection to load the feed now.
			m_host.Ui(() => ExcelAddinHost.Call(Pane, "InitialiseNews"));

			// The rows are expected newest first.
			Assert.Equal(new[] { "New fields in the Caldera Toolkit", "Securities finance volumes steady", "Maintenance window" },
				m_host.Ui(() => news.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray()));
			// Making the second row's cell current renders that item, and the last entry the
			// recorder captured is taken as the page shown.
			m_host.Ui(() => news.CurrentCell = news.Rows[1].Cells[0]);
			string html = m_host.Ui(() => shown.Last());
			Assert.Contains("<a href=\"http://127.0.0.1/news/1\"", html);
			Assert.Contains("Securities finance volumes steady", html);
			Assert.Contains("Lending volumes were steady across regions this week.", html);
			// The page must carry the item's link, title and text, and no '$' character.
			Assert.DoesNotContain("$", html);
		}

		[Fact]
		public void Login_opens_the_users_library_and_the_help_page_takes_the_users_email()
		{
			ensureLoggedIn();
			// the library loads on the pane's first idle pass after the session's login
			Assert.True(m_host.WaitUntil(() => m_host.Library.Count > 0));
			// The first library entry is a template address.
			Assert.Equal("http://localhost/TalvelixApi/templates/PR/STANDARD/No", m_host.Ui(() => m_host.Library[0]));

			// the Help tab's button reloads the page from the configured help address
			List<string> help = m_host.Ui(() => BrowserRecorder.Attach(ExcelAddinHost.Field<WebBrowser>(Pane, "webHelp")));
			TabControl tabs = Control<TabControl>("tabControl1");
			TabPage shown = m_host.Ui(() => tabs.SelectedTab);
			string helpUrl = AddinConfig.Instance.HelpUrl;
			try
			{
				// A help URL with its own query. The loaded page keeps topic=1, puts its own value
				// in place of buttonOrigin, and appends the user's URL-encoded e-mail and the
				// product.
				AddinConfig.Instance.HelpUrl = "https://caldera.force.com/chat?buttonOrigin=X&topic=1";
				m_host.Ui(() =>
				{
					tabs.SelectedTab = ExcelAddinHost.Field<TabPage>(Pane, "tabHelp");
					ExcelAddinHost.Field<Button>(Pane, "btnRestartHelp").PerformClick();
				});
			}
			finally
			{
				AddinConfig.Instance.HelpUrl = helpUrl;
				m_host.Ui(() => tabs.SelectedTab = shown);
			}
			Assert.Equal("https://caldera.force.com/chat?topic=1&buttonOrigin=WELMEDEX&suppliedEmail=demo%40example.com&suppliedProduct=SFT", m_host.Ui(() => help.Last()));
		}

		[Fact]
		public void RaiseError_shows_the_message_box_or_the_email_form_as_the_preferences_ask()
		{
			// The preference is saved here and restored in finally.
			bool advanced = Preferences.getInstance().UseAdvancedEmail;
			try
			{
				Preferences.getInstance().UseAdvancedEmail = false;
				m_host.Ui(() => Helper.RaiseError(new InvalidOperationException("first failure")));
				// With UseAdvancedEmail off, the error's message appears in a dialog; with it on,
				// the harness records an entry starting "EmailForm:".
				Assert.True(m_host.SawDialog("first failure"), string.Join("|", m_host.Dialogs));

				Preferences.getInstance().UseAdvancedEmail = true;
				m_host.Ui(() => Helper.RaiseError(new InvalidOperationException("second failure")));
				Assert.Contains(m_host.Dialogs, d => d.StartsWith("EmailForm:"));
			}
			finally
			{
				Preferences.getInstance().UseAdvancedEmail = advanced;
			}
		}

		[Fact]
		public void Instrument_search_writes_the_ranked_search_formulas_in_the_hidden_workbook_and_ends()
		{
			ensureLoggedIn();
			m_host.Ui(() =>
			{
				ExcelAddinHost.Field<TextBox>(Pane, "txtSearchValue").Text = "MSFT";
				// The click handler is private, so it is invoked by reflection with a null sender.
				ExcelAddinHost.Call(Pane, "btnSearch_Click", null, EventArgs.Empty);
			});

			// In the hidden workbook's search sheet, column J of row 1 holds the ranked DXLID
			// query with the instrument type. Column B of the same row looks up the name through
			// J1.
			Assert.Equal("=dxg(\"ANY=MSFT;Rank=1;InstrumentType=UsEquity\",\"Search.DXLID\")", m_host.Ui(() => (string)((Range)Helper.SearchSheet.Cells[1, 10]).Formula));
			Assert.Equal("=dxg(J1,\"InstrumentName\")", m_host.Ui(() => (string)((Range)Helper.SearchSheet.Cells[1, 2]).Formula));
			// The pane's m_searching flag clears when the search ends; the test waits up to 30000
			// for it.
			Assert.True(m_host.WaitUntil(() => !ExcelAddinHost.Field<bool>(Pane, "m_searching"), 30000));
			// The hidden book must stay listed beside the user's workbook, and the user's workbook
			// must stay the active one.
			Assert.Equal(new[] { "Book1", "TALVELIX_HiddenBook" }, m_host.Ui(() => m_host.App.Workbooks.Cast<Workbook>().Select(w => w.Title ?? w.Name).ToArray()));
			Assert.Equal("Book1", m_host.Ui(() => m_host.App.ActiveWorkbook.Name));

			// the hit fills the result grid and goes into the query's identifier
			DataGridView results = Control<DataGridView>("dgResults");
			Assert.True(m_host.WaitUntil(() => results.Rows.Count == 1 && (string)results.Rows[0].Cells[0].Value == "Microsoft Corp", 30000));
			// Row 0's hit is copied into the active identifier combo.
			m_host.Ui(() => ExcelAddinHost.Call(Pane, "UseSearchResultInQuery", 0));
			Assert.EndsWith("DX00000001", m_host.Ui(() => activeCombo().Identifier));
		}

		[Fact]
		public void Get_Results_writes_the_modifier_filter_and_ranked_range_of_the_options_and_the_server_answers_them()
		{
			ensureLoggedIn();
			CollapsiblePanel options = Control<CollapsiblePanel>("pnlAdvancedOptions");
			TreeViewEx tree = Control<TreeViewEx>("tvFields");
			// It selects the cell and waits for Get Results, and for the named options button when
			// one is given. It then clicks regardless and returns whether the wait succeeded.
			Func<string, string, bool> getResults = (cell, enabledButton) =>
			{
				select(cell);
				bool ready = m_host.WaitUntil(() => ExcelAddinHost.Field<SplitButton>(Pane, "btnCalculate").Enabled && (enabledButton == null || ExcelAddinHost.Field<Control>(options, enabledButton).Enabled));
				m_host.Ui(() => ExcelAddinHost.Field<SplitButton>(Pane, "btnCalculate").PerformClick());
				return ready;
			};
			m_host.Ui(() =>
			{
				tree.ResetViewStates();
				tree.Find("Instrument", "Price", true).Checked = true;
				options.radLatestDate.Checked = true;
				ExcelAddinHost.Field<ComboIdentifierControl>(Pane, "ctlInstrumentId").Identifier = "MSFT";
				options.SetModifier(new TalvelixFormulaParam("Average: Average", true));
			});
			Assert.True(getResults("K1", "btnModifierReference"));
			// With no date, the modifier becomes the fourth argument and the third is left empty.
			Assert.Equal("=dxg(\"ANY=MSFT\",\"Price\",,\"Average: Average\")", formula("K1"));

			m_host.Ui(() =>
			{
				options.Reset();
				ExcelAddinHost.Field<ComboBox>(options, "cmbFilterType").SelectedIndex = 0;
				options.SetFilter(new TalvelixFormulaParam("Currency: EUR", true));
			});
			Assert.True(getResults("K2", "btnFilterReference"));
			// A filter goes fifth, with the third and fourth arguments empty.
			Assert.Equal("=dxg(\"ANY=MSFT\",\"Price\",,,\"Currency: EUR\")", formula("K2"));

			m_host.Ui(() =>
			{
				options.Reset();
				tree.ResetViewStates();
				tree.Find("Search", "Search.DXLID", true).Checked = true;
				activeCombo().Identifier = "TICKER=MS;Rank=1";
				// In ranked range mode with size 2, K3 gets Rank=1 and the next cell gets Rank=2.
				// That next cell is K4 when HorizontalOutput is set, else L3.
				ExcelAddinHost.Call(Pane, "SetRankedRangeMode", true);
				ExcelAddinHost.Field<NumericUpDown>(Pane, "numRankRangeSize").Value = 2;
			});
			Assert.True(getResults("K3", null));
			string next = Preferences.getInstance().HorizontalOutput ? "K4" : "L3";
			Assert.Equal("=dxg(\"TICKER=MS;Rank=2\",\"Search.DXLID\")", formula(next));

			Assert.True(m_host.WaitUntil(() => m_host.CellText("K1") == "170.35" && m_host.CellText("K2") == "153.61"
				&& m_host.CellText("K3") == "DX00000004" && m_host.CellText(next) == "DX00000001"),
				string.Join("|", new[] { "K1", "K2", "K3", next }.Select(m_host.CellText)));
			// Ranked mode is turned off again and the field choices are reset for the other tests.
			m_host.Ui(() => { ExcelAddinHost.Call(Pane, "SetRankedRangeMode", false); tree.ResetViewStates(); });
		}

		[Fact]
		public void Define_dialog_builds_the_identifier_from_its_rows_and_cell_references()
		{
			ensureLoggedIn();
			ApiDataDefinition search = FieldConfig.getInstance(false).MethodDefinitions.findDataDefinitionSet("GroupData").findDataDefinitionByNamespace("Search");
			m_host.Ui(() =>
			{
				Preferences.getInstance().InstrumentQueryType = 0;   // the first type, whatever an earlier test selected
				using (GenericDataIdentifierForm form = new GenericDataIdentifierForm(null, search, "TICKER=MSFT", false))
				{
					// The dialog puts the instrument type ahead of the ticker it was given.
					Assert.Equal("INSTRUMENTTYPE=UsEquity;TICKER=MSFT", form.IdentifierResult);

					TextIdentifierControl ticker = form.Controls.OfType<TextIdentifierControl>().First(c => c.Text == "MSFT");
					ticker.Text = "=B3";
					// Typing a cell reference turns the result into a string concatenation that
					// joins the fixed part with B3.
					Assert.Equal("\"INSTRUMENTTYPE=UsEquity;TICKER=\"&B3", form.IdentifierResult);
				}
			});
		}

		private ComboIdentifierControl activeCombo()
		{
			// ActiveCombo is a non-public property, so it is read by reflection.
			return (ComboIdentifierControl)typeof(ActionPane).GetProperty("ActiveCombo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Pane, null);
		}

		private static string describe(Control control)
		{
			// It joins the text of the control and of all its visible children, recursively and in
			// depth-first order, skipping empty texts.
			return string.Join(" ", new[] { control.Text }.Concat(control.Controls.Cast<Control>().Where(c => c.Visible).Select(describe)).Where(t => !string.IsNullOrEmpty(t)));
		}
	}
}
