namespace Sollavo.TalvelixComAddin.Wrappers {
    using AddinExpress.MSO;
    using Excel = Microsoft.Office.Interop.Excel; 
    using System.Runtime.InteropServices;
    using System.Reflection;
    using Sollavo.Util;
    using Sollavo.TalvelixApiCommon;
    using Sollavo.TalvelixApiCommon.DataModel;
    using Sollavo.TalvelixClientCommon;

    /// <summary>
    /// XLL Module of the TalvelixWrappers Add-in Express AddIn
    /// </summary>
    public partial class XLLModule
        : ADXXLLModule    
    {
    }
}
