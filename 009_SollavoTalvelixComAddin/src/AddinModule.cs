/*
 * Acts as the Excel add-in's COM entry point through Add-in Express. It builds a legacy command
 * bar button, a ribbon toggle button and a right-docked task pane whose instances are ActionPane
 * objects, and routes Excel events to the pane for the active window. On initialize it loads
 * AddinConfig, Preferences, field config and the shared app config file. On startup complete it
 * removes stale registry keys, registers the XLL that matches the host's bitness and hooks
 * Application.Idle to keep both buttons in step with the pane. Initialize, startup and finalize
 * all return at once when isInBatchMode reports a missing or headless Excel.
 */
using AddinExpress.MSO;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.XL;
using Sollavo.TalvelixClientCommon.DataModel;
using NSpring.Logging;
using Sollavo.TalvelixApiCommon;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using Sollavo.TalvelixComAddin.Controls;
using Sollavo.TalvelixClientCommon;

namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// The ProgId is also read back through TypeDescriptor in AddinModule_AddinStartupComplete to
    /// build registry key paths, so changing it changes which keys get deleted.
    /// </summary>
    [GuidAttribute("C7BC93F9-6FDC-435E-BB96-D67E4556FE2F")]
    [ProgId("_ZenviRel.AddinModule")] 
    [ComSourceInterfaces(typeof(IAddInModuleEvents))]
	public class AddinModule : ADXAddinModule
	{
        /// <summary>
        /// Loader file registered as an XLL on 32-bit hosts; the 64-bit name below is chosen from
        /// HostBitness at startup, and both are resolved against AddinHelper.AppPath.
        /// </summary>
        private const string UDF_COMPONENT_NAME = "adxloader.dll";
        private const string UDF_COMPONENT_NAME_64 = "adxloader64.dll";

        private ADXExcelTaskPanesManager adxExcelTaskPanesManager1;
        private ADXExcelAppEvents adxExcelEvents;
        private ADXCommandBar adxCommandBar1;
        private ADXCommandBarButton adxCommandBarButton1;
        internal ImageList imgRibbon;
        /// <summary>
        /// Task-pane item whose TaskPaneInstances the TaskPane property searches to find the pane
        /// for the active window.
        /// </summary>
        public ADXExcelTaskPanesCollectionItem adxExcelTaskPanesCollectionItem1;
        private ADXRibbonTab adxRibbonTab1;
        private ADXRibbonGroup adxRibbonGroup1;
        private ADXRibbonButton adxRibbonButton1;
        internal ImageList imgCommandBar;

        /// <summary>
        /// event triggered when the panel is shown or hidden
        /// </summary>
        public event AddinEventHandler PanelVisibleChanged;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Ctor and Component Designer generated code

		/// <summary>
		/// The command bar and ribbon tab are created hidden in InitializeComponent and shown only
		/// here when not in integration mode, so in integration mode the add-in shows no buttons of
		/// its own.
		/// </summary>
		public AddinModule()
        {
            // Enabled before InitializeComponent so WinForms controls created afterwards use
            // themed rendering.
            Application.EnableVisualStyles();
			InitializeComponent();
            if(!RtdLocalConfig.Instance.IsIntegrationMode)
            {
                this.adxCommandBar1.Visible = true;
                this.adxRibbonTab1.Visible = true;
            }

        }

		/// <summary>
		/// SheetSelectionChange and WorkbookBeforeClose are attached here for the module's
		/// lifetime, while SheetCalculate is attached only by InitialiseSearchResultsHandler.
		/// </summary>
		private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
			this.adxExcelTaskPanesManager1 = new AddinExpress.XL.ADXExcelTaskPanesManager(this.components);
			this.adxExcelTaskPanesCollectionItem1 = new AddinExpress.XL.ADXExcelTaskPanesCollectionItem(this.components);
			this.adxExcelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
			this.adxCommandBar1 = new AddinExpress.MSO.ADXCommandBar(this.components);
			this.adxCommandBarButton1 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.imgCommandBar = new System.Windows.Forms.ImageList(this.components);
			this.imgRibbon = new System.Windows.Forms.ImageList(this.components);
			this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
			this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
			this.adxRibbonButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
			// 
			// adxExcelTaskPanesManager1
			// 
			this.adxExcelTaskPanesManager1.Items.Add(this.adxExcelTaskPanesCollectionItem1);
			this.adxExcelTaskPanesManager1.SetOwner(this);
			// 
			// adxExcelTaskPanesCollectionItem1
			// 
			this.adxExcelTaskPanesCollectionItem1.AllowedDropPositions = AddinExpress.XL.ADXExcelAllowedDropPositions.Left | AddinExpress.XL.ADXExcelAllowedDropPositions.Right;
			this.adxExcelTaskPanesCollectionItem1.AlwaysShowHeader = true;
			this.adxExcelTaskPanesCollectionItem1.CloseButton = true;
			this.adxExcelTaskPanesCollectionItem1.IsDragDropAllowed = true;
			this.adxExcelTaskPanesCollectionItem1.IsHiddenStateAllowed = false;
			this.adxExcelTaskPanesCollectionItem1.Position = AddinExpress.XL.ADXExcelTaskPanePosition.Right;
			this.adxExcelTaskPanesCollectionItem1.TaskPaneClassName = "Sollavo.TalvelixComAddin.Controls.ActionPane";
			// 
			// adxExcelEvents
			// 
			this.adxExcelEvents.SheetSelectionChange += new AddinExpress.MSO.ADXExcelSheet_EventHandler(this.adxExcelEvents_SheetSelectionChange);
			this.adxExcelEvents.WorkbookBeforeClose += new AddinExpress.MSO.ADXHostBeforeAction_EventHandler(this.adxExcelEvents_WorkbookBeforeClose);
			// 
			// adxCommandBar1
			// 
			this.adxCommandBar1.CommandBarName = "Caldera Toolkit";
			this.adxCommandBar1.CommandBarTag = "c43646d4-b173-4552-9447-030185437de5";
			this.adxCommandBar1.Controls.Add(this.adxCommandBarButton1);
			this.adxCommandBar1.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
			this.adxCommandBar1.UpdateCounter = 15;
			this.adxCommandBar1.Visible = false;
			// 
			// adxCommandBarButton1
			// 
			this.adxCommandBarButton1.BeginGroup = true;
			this.adxCommandBarButton1.Caption = "Show/hide the Caldera Toolkit panel";
			this.adxCommandBarButton1.ControlTag = "290612ac-75ef-4a58-89e3-7932c2012608";
			this.adxCommandBarButton1.Image = 0;
			this.adxCommandBarButton1.ImageList = this.imgCommandBar;
			this.adxCommandBarButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.adxCommandBarButton1.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIcon;
			this.adxCommandBarButton1.TooltipText = "Show/hide the Caldera Toolkit panel";
			this.adxCommandBarButton1.UpdateCounter = 27;
			this.adxCommandBarButton1.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxCommandBarButton1_Click);
			// 
			// imgCommandBar
			// 
			this.imgCommandBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgCommandBar.ImageStream")));
			this.imgCommandBar.TransparentColor = System.Drawing.Color.Transparent;
			this.imgCommandBar.Images.SetKeyName(0, "library.png");
			// 
			// imgRibbon
			// 
			this.imgRibbon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgRibbon.ImageStream")));
			this.imgRibbon.TransparentColor = System.Drawing.Color.Transparent;
			this.imgRibbon.Images.SetKeyName(0, "library.png");
			// 
			// adxRibbonTab1
			// 
			this.adxRibbonTab1.Caption = "Caldera Toolkit";
			this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
			this.adxRibbonTab1.Id = "adxRibbonTab_7fdbdbf9514d4a0dbc5e713af02a0a07";
			this.adxRibbonTab1.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
			this.adxRibbonTab1.Visible = false;
			// 
			// adxRibbonGroup1
			// 
			this.adxRibbonGroup1.Caption = "Toolkit";
			this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton1);
			this.adxRibbonGroup1.Id = "adxRibbonGroup_67f377efaa6a47c3879ed83c890198b4";
			this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
			// 
			// adxRibbonButton1
			// 
			this.adxRibbonButton1.Caption = "Show Panel";
			this.adxRibbonButton1.Id = "adxRibbonButton_6744f42aaf6e46e59b3ed99a25ee25ea";
			this.adxRibbonButton1.Image = 0;
			this.adxRibbonButton1.ImageList = this.imgRibbon;
			this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrExcelWorkbook;
			this.adxRibbonButton1.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.adxRibbonButton1.SuperTip = "Show/hide the Caldera Toolkit panel";
			this.adxRibbonButton1.ToggleButton = true;
			this.adxRibbonButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButton1_OnClick);
			// 
			// AddinModule
			// 
			this.AddinName = "ZenviRel";
			this.RegisterForAllUsers = true;
			this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
			this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
			this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
			this.AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinFinalize);

        }

		/// <summary>
		/// Creates the container lazily if InitializeComponent has not yet run, so Add-in Express
		/// always gets a non-null container.
		/// </summary>
		public override System.ComponentModel.IContainer GetContainer()
        {
			if(components == null)
            {
				components = new System.ComponentModel.Container();
			}
			return components;
		}
		/// <summary>
		/// Invoked during COM registration of the assembly and hands the work to Add-in Express;
		/// the unregister function below mirrors it.
		/// </summary>
		[System.Runtime.InteropServices.ComRegisterFunction()]
		public static void AddinRegister(Type t)
        {
			AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
		}
		
		[System.Runtime.InteropServices.ComUnregisterFunction()]
		public static void AddinUnregister(Type t)
        {
			AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
		}
		
		public override void UninstallControls()
        {
			base.UninstallControls();
		}
		#endregion

        /// <summary>
        /// Null when HostApplication cannot be cast to Excel's application interface; isInBatchMode
        /// treats that null as batch mode.
        /// </summary>
        public Excel._Application ExcelApp {
			get {
				return this.HostApplication as Excel._Application;
			}
		}

        /// <summary>
        /// Pair each call with FinaliseSearchResultsHandler: a second call without one subscribes
        /// the handler twice, and the pane is then notified twice per calculation.
        /// </summary>
        public void InitialiseSearchResultsHandler()
        {
            try
            {
                AddinHelper.LogMessage(Level.Debug, "Search results handler connected");
                adxExcelEvents.SheetCalculate += adxExcelEvents_SheetCalculate;
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Removing a handler that is not attached is a no-op for C# events, so calling this first
        /// does no harm.
        /// </summary>
        public void FinaliseSearchResultsHandler()
        {
            try
            {
                AddinHelper.LogMessage(Level.Debug, "Search results handler disconnected");
                adxExcelEvents.SheetCalculate -= adxExcelEvents_SheetCalculate;
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Raised with a null sender, so subscribers cannot use sender to identify the module.
        /// </summary>
        public void OnPanelVisibleChanged()
        {
            if(PanelVisibleChanged != null)
            {
                PanelVisibleChanged(null, new EventArgs());
            }
        }

		private void adxCommandBarButton1_Click(object sender)
        {
            togglePanelVisibility();
        }
		/// <summary>
		/// Reacts only to single-cell selections whose formula starts with "=dx" in any case but
		/// not "=dxif", "=dxlog" or "=dxref"; for example "=DXFOO(A1)" reaches the pane, while
		/// "=dxref(A1)" or a two-cell range does not. Errors are swallowed so that they do not
		/// reach Excel, and the UI culture is restored in finally.
		/// </summary>
		private void adxExcelEvents_SheetSelectionChange(object sender, object sheet, object range)
        {
			try
            {
				AddinHelper.ApplySafeUICulture();
                Excel.Range adxRange = range as Excel.Range;
                if (TaskPane != null && adxRange != null && adxRange.Rows.Count == 1 && adxRange.Columns.Count == 1)
                {
                    // The cast gives null when Formula is not a string, which the IsNullOrEmpty
                    // check then rejects.
                    string formula = adxRange.Formula as string;
                    if (!string.IsNullOrEmpty(formula) && formula.StartsWith("=dx",StringComparison.InvariantCultureIgnoreCase)  
                        && (!formula.StartsWith("=dxif",StringComparison.InvariantCultureIgnoreCase))
                        && (!formula.StartsWith("=dxlog",StringComparison.InvariantCultureIgnoreCase))
                        && (!formula.StartsWith("=dxref",StringComparison.InvariantCultureIgnoreCase)))                      
                    {
                        TaskPane.HandleSelectionChange(formula);
                    }
                }
            }
			catch { }
            finally
            {
                AddinHelper.RestoreOriginalUICulture();
            }
        }
        /// <summary>
        /// The config is loaded before Preferences because Preferences.initConfig takes its mail
        /// server from AddinConfig.Instance. Each later step has its own try, so one failure does
        /// not stop the rest.
        /// </summary>
        private void AddinModule_AddinInitialize(object sender, System.EventArgs e)
        {
            if (isInBatchMode())
            {
                return;
            }

            try
            {
                // init returns false when no file exists, and exceptions from an unreadable file
                // are discarded here; in both cases Instance then lazily creates an AddinConfig
                // holding field defaults.
                AddinConfig.init();
            }
            catch { }

            AddinHelper.InitialiseLogging();

            try
            {
                Preferences.initConfig(AddinConfig.Instance.MailServer);
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }

            try
            {
                FieldConfig.initConfigFromLocal("Caldera Toolkit");
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }

            try
            {
                // Load the combined xml
                AddinHelper.LogMessage(Level.Info, string.Format("Loading the shared app config file: {0}", ClientInfo.ConfigName));

                // Points the AppDomain's configuration file at ClientInfo.ConfigName; this only
                // takes effect if the .NET configuration system has not yet been read in this
                // domain.
                System.AppDomain ad = System.AppDomain.CurrentDomain;
                ad.SetData("APP_CONFIG_FILE", ClientInfo.ConfigName);
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

		/// <summary>
		/// Hooked at startup, this copies the pane's visibility onto both buttons whenever WinForms
		/// goes idle, so the buttons also follow changes made by the pane's own close button.
		/// Exceptions are swallowed while no pane is available.
		/// </summary>
		protected void Application_Idle(object sender, EventArgs e)
        {
            if(!RtdLocalConfig.Instance.IsIntegrationMode)
            {
			    try
			    {
				if (TaskPane != null && TaskPane.Visible)
				{
					adxCommandBarButton1.State = ADXMsoButtonState.adxMsoButtonDown;
					adxRibbonButton1.Pressed = true;
				}
				else
				{
					adxCommandBarButton1.State = ADXMsoButtonState.adxMsoButtonUp;
					adxRibbonButton1.Pressed = false;
				}
			    }
			    //do nowt - sometimes the task pane might not be set
			    catch { }
            }
		}

		/// <summary>
		/// The main ribbon button has been pressed
		/// </summary>
		private void adxRibbonButton1_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            togglePanelVisibility();
		}

        /// <summary>
        /// Saves Preferences, including PaneVisible as set by togglePanelVisibility, to the local
        /// file on shutdown; it is skipped in batch mode, matching AddinInitialize.
        /// </summary>
        private void AddinModule_AddinFinalize(object sender, EventArgs e)
        {
            if (isInBatchMode())
            {
                return;
            }

            AddinHelper.FinaliseLogging();
            try
            {
                // make sure the preferences are serialised back to our local file
                if (Preferences.getInstance() != null)
                {
                    Preferences.getInstance().saveConfig();
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Workbooks that AddinHelper.IsHiddenWorkbook recognises are marked Saved so Excel closes
        /// them without a save prompt.
        /// </summary>
        private void adxExcelEvents_WorkbookBeforeClose(object sender, ADXHostBeforeActionEventArgs e)
        {
            Excel.Workbook workbook = null;
            try
            {
                AddinHelper.ApplySafeUICulture();
                workbook = (Excel.Workbook)e.HostObject;
                if (AddinHelper.IsHiddenWorkbook(workbook))
                {
                    workbook.Saved = true;
                }
                else
                {
                    if (this.ExcelApp.Workbooks.Count == 2)
                    {
                        Excel.Workbook hiddenWorkbook = null;
                        foreach (Excel.Workbook olb in this.ExcelApp.Workbooks)
                        {
                            if (AddinHelper.IsHiddenWorkbook(olb))
                            {
                                hiddenWorkbook = olb;
                                break;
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
                if (workbook != null)
                {
                    // Releases the wrapper taken from e.HostObject so this handler keeps no
                    // reference to the closing workbook.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(workbook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                }
                workbook = null;
                AddinHelper.RestoreOriginalUICulture();
            }
        }

        /// <summary>
        /// Attached only between InitialiseSearchResultsHandler and FinaliseSearchResultsHandler;
        /// compares the recalculated sheet with AddinHelper.SearchSheet using the COM object's
        /// Equals before notifying the pane.
        /// </summary>
        protected void adxExcelEvents_SheetCalculate(object sender, object hostObj)
        {
            if (hostObj != null)
            {
                Excel.Worksheet worksheet = (Excel.Worksheet)hostObj;
                if (worksheet.Equals(AddinHelper.SearchSheet))
                {
                    TaskPane.HandleSearchResultsChanged();
                }
            }
        }

        /// <summary>
        /// Runs three steps in order: delete stale registry subkeys, register the XLL, then hook
        /// Application.Idle. Each registry deletion has its own empty catch because
        /// DeleteSubKeyTree throws ArgumentException when the key does not exist.
        /// </summary>
        private void AddinModule_AddinStartupComplete(object sender, System.EventArgs e)
        {
            if (isInBatchMode())
            {
                return;
            }

            // Older versions of Add-in Express added an entry to CommandBars in the registry, removed it if it was there:
            try
            {
                string officeVersionString = "Excel";
                AttributeCollection attrs = TypeDescriptor.GetAttributes(this.GetType());
                ProgIdAttribute progIdAttribute = attrs[typeof(ProgIdAttribute)] as ProgIdAttribute;

                if (progIdAttribute != null)
                {
                    // For example, the first deletion targets
                    // HKEY_CURRENT_USER\Software\Microsoft\Office\Excel\Addins\<ProgId>\CommandBars,
                    // and the second targets the same path ending in Controls.
                    string keyNameTemplate = @"Software\Microsoft\Office\{0}\Addins\{1}\{2}";
                    // remove associated COM items
                    try
                    { Registry.CurrentUser.DeleteSubKeyTree(string.Format(keyNameTemplate, officeVersionString, progIdAttribute.Value, "CommandBars")); }
                    catch { }
                    try
                    { Registry.CurrentUser.DeleteSubKeyTree(string.Format(keyNameTemplate, officeVersionString, progIdAttribute.Value, "Controls")); }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }

            // Register the Excel function library
            string loc = AddinHelper.AppPath;
            string path = null;

            // Picks the loader from Office's bitness, so 32-bit Office on 64-bit Windows still
            // gets adxloader.dll.
            if (HostBitness == ADXHostBitness.Bit64)
            {
                path = Path.Combine(loc, UDF_COMPONENT_NAME_64);
                AddinHelper.LogMessage(Level.Info, "64 bit Office detected");
            }
            else
            {
                path = Path.Combine(loc, UDF_COMPONENT_NAME);
                AddinHelper.LogMessage(Level.Info, "32 bit Office detected");
            }

            try
            {
                // Unlike the other startup steps, a failure here goes to AddinHelper.RaiseError
                // rather than LogError.
                this.ExcelApp.RegisterXLL(path);
                AddinHelper.LogMessage(Level.Debug, "Toolkit XLL registered in Excel");
            }
            catch (Exception ex)
            {
                AddinHelper.RaiseError(ex);
            }

            // Subscribed once per startup; a second subscription would make Application_Idle run
            // twice per idle.
            Application.Idle += Application_Idle;
        }

        /// <summary>
        /// a shortcut to get the current task pane
        /// </summary>
        ActionPane TaskPane
        {
            // With several Excel windows there can be one pane instance per window, and the
            // instance whose HostWindowHwnd equals the active window handle is chosen. With one
            // instance, or no match, it falls back to TaskPaneInstance. Any exception yields null,
            // so callers must check for null.
            get
            {
                try
                {
                    IntPtr hWnd = getActiveWindowHwnd();
                    ActionPane taskPane = null;

                    //guard against there being one task pane - the source of an unhelpful exception
                    if (adxExcelTaskPanesCollectionItem1.TaskPaneInstances.Count > 1)
                    {
                        foreach (ADXExcelTaskPane tp in adxExcelTaskPanesCollectionItem1.TaskPaneInstances)
                        {
                            ActionPane ap = tp as ActionPane;
                            if (ap != null)
                            {
                                // object.Equals boxes both IntPtr values and compares them by
                                // value.
                                if (object.Equals(hWnd, ap.HostWindowHwnd))
                                {
                                    taskPane = ap;
                                    break;
                                }
                            }
                        }
                    }

                    // no task pane - get the first one that we have, which will be the only one
                    if (taskPane == null)
                    { 
                        taskPane = (ActionPane) adxExcelTaskPanesCollectionItem1.TaskPaneInstance;
                    }

                    return taskPane;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Versions below 14 return true; for example 12 gives true, while 14 or 16 give false.
        /// </summary>
        private bool olderThanExcel2010()
        {
            return 14 > HostMajorVersion;
        }

        /// <summary>
        /// A crude proxy for checking if Excel (older than v14 - 2010) was started using /Automation, headless
        /// UDF-only instances. We want to avoid erratically trying to connect to these and crashing/freezing them.
        /// </summary>
        /// <remarks>
        /// We ruled out using UDF.dll, since Add-in Express does not wrap an AddInManager2 event for us, and seems
        /// to have problems with hooking up to various COM events when we come in via the XLL (emit a permissions HRESULT).
        /// </remarks>
        private bool isInBatchMode()
        {
            // Batch mode means there is no Excel application, or Excel is invisible and older than
            // version 14; an invisible Excel at version 14 or later still counts as interactive.
            return this.ExcelApp == null || (!this.ExcelApp.Visible && olderThanExcel2010());
        }

        /// <summary>
        /// Toggles the toolkit panel's visibility, after which the preferences should also be updated to
        /// store the new state in the user config.
        /// </summary>
        private void togglePanelVisibility()
        {
            // Asks for the opposite of the current state, and records PaneVisible only when
            // ShowPanel reports the pane reached that state and integration mode is off.
            bool currentVisibility = this.PanelVisible;
            if (this.ShowPanel(!currentVisibility))
            {
                if (Preferences.getInstance() != null && !RtdLocalConfig.Instance.IsIntegrationMode)
                {
                    bool userPref_Visible = TaskPane.Visible;
                    Preferences.getInstance().PaneVisible = userPref_Visible;
                }
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero when Excel has no active window, for example when no workbook is
        /// open. The handle comes from the Application's Hwnd property through late binding, so it
        /// is the main Excel window; ActiveWindow is only checked for presence and then released.
        /// </summary>
        private IntPtr getActiveWindowHwnd()
        {
            IntPtr intPtr = System.IntPtr.Zero;
            Excel._Application _application = this.ExcelApp.Application;
            if (_application != null)
            {
                Excel.Window window = _application.ActiveWindow;
                if (window != null)
                {
                    int hwnd = (int)(_application.GetType().InvokeMember
                            ("Hwnd", BindingFlags.GetProperty, null, _application, null));
                    // A zero or negative handle leaves the result as IntPtr.Zero.
                    if (hwnd > 0)
                    {
                        intPtr = (IntPtr)hwnd;
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(window)) System.Runtime.InteropServices.Marshal.ReleaseComObject(window);
                }
            }
            return intPtr;
        }

        /// <summary>
        /// Also false when no pane can be resolved, so this never throws for a missing pane.
        /// </summary>
        public bool PanelVisible
        {
            get
            { 
                return TaskPane != null && TaskPane.Visible;
            }
        }

        /// <summary>
        /// show or hide the panel
        /// </summary>
        public bool ShowPanel(bool visible)
        {
            // Success means the pane's Visible equals the requested value after the assignment; it
            // is false when there is no pane or when an exception occurs, which is logged. Only
            // the command bar button is updated here, and the ribbon button's Pressed state is
            // left to Application_Idle.
            bool visibilityChangeSucceeded = false;
            try
            {
                var taskPane = this.TaskPane;
                if (taskPane != null)
                {
                    TaskPane.Visible = visible;
                    visibilityChangeSucceeded = taskPane.Visible == visible;

                    //update the command bar button
                    if (TaskPane.Visible)
                    {
                        adxCommandBarButton1.State = ADXMsoButtonState.adxMsoButtonDown;
                    }
                    else
                    {
                        adxCommandBarButton1.State = ADXMsoButtonState.adxMsoButtonUp;
                    }
                }
            }
            catch (Exception ex)
            {
                AddinHelper.LogError(ex);
            }
            return visibilityChangeSucceeded;
        }
    }
}
