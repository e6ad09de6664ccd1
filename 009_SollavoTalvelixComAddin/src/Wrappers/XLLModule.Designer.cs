namespace Sollavo.TalvelixComAddin.Wrappers {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    using AddinExpress.MSO;
    using System.ComponentModel;
    using Excel = Microsoft.Office.Interop.Excel; 
    using Office = Microsoft.Office.Core;
    using Sollavo.Util;
    using Sollavo.TalvelixApiCommon;
    using Sollavo.TalvelixClientCommon;
    using Sollavo.TalvelixApiCommon.DataModel;

    /// <summary>
    /// The XLL Template of the TalvelixWrappers Add-in Express AddIn
    /// </summary>
    [ComVisible(true)]
    public partial class XLLModule : ADXXLLModule {
        private AddinExpress.MSO.ADXExcelFunctionCategory adxExcelFunctionCategory1;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor1;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor1;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor2;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor3;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor4;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor5;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor2;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor3;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor4;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor5;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor6;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor6;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor7;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor13;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor14;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor15;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor16;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor7;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor8;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor9;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor10;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor11;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor12;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor8;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor17;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor18;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor19;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor20;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor21;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor9;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor22;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor23;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor24;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor25;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor26;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor10;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor27;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor28;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor29;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor30;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor31;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor11;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor32;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor33;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor34;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor12;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor35;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor36;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor37;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor13;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor38;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor39;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor40;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor41;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor42;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor43;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor14;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor44;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor45;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor15;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor46;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor47;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor16;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor48;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor49;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor17;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor50;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor51;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor52;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor53;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor54;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor18;
        private AddinExpress.MSO.ADXExcelFunctionDescriptor adxExcelFunctionDescriptor19;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor55;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor56;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor57;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor58;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor59;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor60;
        private AddinExpress.MSO.ADXExcelParameterDescriptor adxExcelParameterDescriptor61;
        private IContainer components;

        // NOTE: The following procedure is required by the Add-in Express XLL Module
        // It can be modified using the Add-in Express XLL Module Editor
        // DO NOT MODIFY with the code editor located at the top and the bottom of the XLL Module

        #region Add-in Express XLL Module X CODE

        public XLLModule() {
            InitializeComponent();
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.adxExcelFunctionCategory1 = new AddinExpress.MSO.ADXExcelFunctionCategory(this.components);
            this.adxExcelFunctionDescriptor7 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor8 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor9 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor10 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor11 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor12 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor43 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor1 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor1 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor2 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor3 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor4 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor5 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor6 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor7 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor13 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor14 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor15 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor16 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor8 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor17 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor18 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor19 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor20 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor21 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor9 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor22 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor23 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor24 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor25 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor26 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor10 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor27 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor28 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor29 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor30 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor31 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor11 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor32 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor33 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor34 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor12 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor35 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor36 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor37 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor55 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor56 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor5 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor6 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor2 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelFunctionDescriptor3 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelFunctionDescriptor4 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelFunctionDescriptor13 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor38 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor39 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor40 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor41 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor42 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor14 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor44 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor45 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor15 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor46 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor47 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor16 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor48 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor49 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor17 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor50 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor51 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor52 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor53 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor54 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelFunctionDescriptor18 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelFunctionDescriptor19 = new AddinExpress.MSO.ADXExcelFunctionDescriptor(this.components);
            this.adxExcelParameterDescriptor57 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor58 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor59 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor60 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            this.adxExcelParameterDescriptor61 = new AddinExpress.MSO.ADXExcelParameterDescriptor(this.components);
            // 
            // adxExcelFunctionCategory1
            // 
            this.adxExcelFunctionCategory1.CategoryName = "Caldera Toolkit";
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor7);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor1);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor6);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor8);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor9);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor10);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor11);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor12);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor5);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor2);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor3);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor4);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor13);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor14);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor15);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor16);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor17);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor18);
            this.adxExcelFunctionCategory1.FunctionDescriptors.Add(this.adxExcelFunctionDescriptor19);
            // 
            // adxExcelFunctionDescriptor7
            // 
            this.adxExcelFunctionDescriptor7.Description = "Returns information from the Caldera database.";
            this.adxExcelFunctionDescriptor7.FunctionName = "dx";
            this.adxExcelFunctionDescriptor7.IsHidden = true;
            this.adxExcelFunctionDescriptor7.ParameterDescriptors.Add(this.adxExcelParameterDescriptor8);
            this.adxExcelFunctionDescriptor7.ParameterDescriptors.Add(this.adxExcelParameterDescriptor9);
            this.adxExcelFunctionDescriptor7.ParameterDescriptors.Add(this.adxExcelParameterDescriptor10);
            this.adxExcelFunctionDescriptor7.ParameterDescriptors.Add(this.adxExcelParameterDescriptor11);
            this.adxExcelFunctionDescriptor7.ParameterDescriptors.Add(this.adxExcelParameterDescriptor12);
            this.adxExcelFunctionDescriptor7.ParameterDescriptors.Add(this.adxExcelParameterDescriptor43);
            // 
            // adxExcelParameterDescriptor8
            // 
            this.adxExcelParameterDescriptor8.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.";
            this.adxExcelParameterDescriptor8.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor9
            // 
            this.adxExcelParameterDescriptor9.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor9.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor10
            // 
            this.adxExcelParameterDescriptor10.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor10.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor11
            // 
            this.adxExcelParameterDescriptor11.Description = "is an optional modifier value, which can applied to certain fields.";
            this.adxExcelParameterDescriptor11.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor12
            // 
            this.adxExcelParameterDescriptor12.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor12.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor1
            // 
            this.adxExcelFunctionDescriptor1.Description = "Returns instrument information at a Securities Finance group level.";
            this.adxExcelFunctionDescriptor1.FunctionName = "dxg";
            this.adxExcelFunctionDescriptor1.ParameterDescriptors.Add(this.adxExcelParameterDescriptor1);
            this.adxExcelFunctionDescriptor1.ParameterDescriptors.Add(this.adxExcelParameterDescriptor2);
            this.adxExcelFunctionDescriptor1.ParameterDescriptors.Add(this.adxExcelParameterDescriptor3);
            this.adxExcelFunctionDescriptor1.ParameterDescriptors.Add(this.adxExcelParameterDescriptor4);
            this.adxExcelFunctionDescriptor1.ParameterDescriptors.Add(this.adxExcelParameterDescriptor5);
            // 
            // adxExcelParameterDescriptor1
            // 
            this.adxExcelParameterDescriptor1.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.\")";
            this.adxExcelParameterDescriptor1.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor2
            // 
            this.adxExcelParameterDescriptor2.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor2.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor3
            // 
            this.adxExcelParameterDescriptor3.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor3.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor4
            // 
            this.adxExcelParameterDescriptor4.Description = "is an optional modifier value, which can be applied to certain fields.";
            this.adxExcelParameterDescriptor4.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor5
            // 
            this.adxExcelParameterDescriptor5.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor5.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor6
            // 
            this.adxExcelFunctionDescriptor6.FunctionName = "dxsf";
            this.adxExcelFunctionDescriptor6.IsHidden = true;
            this.adxExcelFunctionDescriptor6.ParameterDescriptors.Add(this.adxExcelParameterDescriptor7);
            this.adxExcelFunctionDescriptor6.ParameterDescriptors.Add(this.adxExcelParameterDescriptor13);
            this.adxExcelFunctionDescriptor6.ParameterDescriptors.Add(this.adxExcelParameterDescriptor14);
            this.adxExcelFunctionDescriptor6.ParameterDescriptors.Add(this.adxExcelParameterDescriptor15);
            this.adxExcelFunctionDescriptor6.ParameterDescriptors.Add(this.adxExcelParameterDescriptor16);
            // 
            // adxExcelParameterDescriptor7
            // 
            this.adxExcelParameterDescriptor7.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.\")";
            this.adxExcelParameterDescriptor7.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor13
            // 
            this.adxExcelParameterDescriptor13.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor13.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor14
            // 
            this.adxExcelParameterDescriptor14.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor14.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor15
            // 
            this.adxExcelParameterDescriptor15.Description = "is an optional modifier value, which can be applied to certain fields.";
            this.adxExcelParameterDescriptor15.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor16
            // 
            this.adxExcelParameterDescriptor16.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor16.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor8
            // 
            this.adxExcelFunctionDescriptor8.Description = "Returns instrument information at an Investment Management group level.";
            this.adxExcelFunctionDescriptor8.FunctionName = "dxim";
            this.adxExcelFunctionDescriptor8.ParameterDescriptors.Add(this.adxExcelParameterDescriptor17);
            this.adxExcelFunctionDescriptor8.ParameterDescriptors.Add(this.adxExcelParameterDescriptor18);
            this.adxExcelFunctionDescriptor8.ParameterDescriptors.Add(this.adxExcelParameterDescriptor19);
            this.adxExcelFunctionDescriptor8.ParameterDescriptors.Add(this.adxExcelParameterDescriptor20);
            this.adxExcelFunctionDescriptor8.ParameterDescriptors.Add(this.adxExcelParameterDescriptor21);
            // 
            // adxExcelParameterDescriptor17
            // 
            this.adxExcelParameterDescriptor17.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.\")";
            this.adxExcelParameterDescriptor17.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor18
            // 
            this.adxExcelParameterDescriptor18.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor18.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor19
            // 
            this.adxExcelParameterDescriptor19.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor19.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor20
            // 
            this.adxExcelParameterDescriptor20.Description = "is an optional modifier value, which can be applied to certain fields.";
            this.adxExcelParameterDescriptor20.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor21
            // 
            this.adxExcelParameterDescriptor21.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor21.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor9
            // 
            this.adxExcelFunctionDescriptor9.Description = "Returns information at a client level.";
            this.adxExcelFunctionDescriptor9.FunctionName = "dxc";
            this.adxExcelFunctionDescriptor9.ParameterDescriptors.Add(this.adxExcelParameterDescriptor22);
            this.adxExcelFunctionDescriptor9.ParameterDescriptors.Add(this.adxExcelParameterDescriptor23);
            this.adxExcelFunctionDescriptor9.ParameterDescriptors.Add(this.adxExcelParameterDescriptor24);
            this.adxExcelFunctionDescriptor9.ParameterDescriptors.Add(this.adxExcelParameterDescriptor25);
            this.adxExcelFunctionDescriptor9.ParameterDescriptors.Add(this.adxExcelParameterDescriptor26);
            // 
            // adxExcelParameterDescriptor22
            // 
            this.adxExcelParameterDescriptor22.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.\")";
            this.adxExcelParameterDescriptor22.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor23
            // 
            this.adxExcelParameterDescriptor23.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor23.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor24
            // 
            this.adxExcelParameterDescriptor24.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor24.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor25
            // 
            this.adxExcelParameterDescriptor25.Description = "is an optional modifier value, which can be applied to certain fields.";
            this.adxExcelParameterDescriptor25.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor26
            // 
            this.adxExcelParameterDescriptor26.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor26.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor10
            // 
            this.adxExcelFunctionDescriptor10.Description = "Returns client variance information.";
            this.adxExcelFunctionDescriptor10.FunctionName = "dxcv";
            this.adxExcelFunctionDescriptor10.ParameterDescriptors.Add(this.adxExcelParameterDescriptor27);
            this.adxExcelFunctionDescriptor10.ParameterDescriptors.Add(this.adxExcelParameterDescriptor28);
            this.adxExcelFunctionDescriptor10.ParameterDescriptors.Add(this.adxExcelParameterDescriptor29);
            this.adxExcelFunctionDescriptor10.ParameterDescriptors.Add(this.adxExcelParameterDescriptor30);
            this.adxExcelFunctionDescriptor10.ParameterDescriptors.Add(this.adxExcelParameterDescriptor31);
            // 
            // adxExcelParameterDescriptor27
            // 
            this.adxExcelParameterDescriptor27.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.\")";
            this.adxExcelParameterDescriptor27.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor28
            // 
            this.adxExcelParameterDescriptor28.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor28.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor29
            // 
            this.adxExcelParameterDescriptor29.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor29.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor30
            // 
            this.adxExcelParameterDescriptor30.Description = "is an optional modifier value, which can be applied to certain fields.";
            this.adxExcelParameterDescriptor30.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor31
            // 
            this.adxExcelParameterDescriptor31.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor31.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor11
            // 
            this.adxExcelFunctionDescriptor11.Description = "Returns information about exchange rates.";
            this.adxExcelFunctionDescriptor11.FunctionName = "dxx";
            this.adxExcelFunctionDescriptor11.ParameterDescriptors.Add(this.adxExcelParameterDescriptor32);
            this.adxExcelFunctionDescriptor11.ParameterDescriptors.Add(this.adxExcelParameterDescriptor33);
            this.adxExcelFunctionDescriptor11.ParameterDescriptors.Add(this.adxExcelParameterDescriptor34);
            // 
            // adxExcelParameterDescriptor32
            // 
            this.adxExcelParameterDescriptor32.Description = "is the ISO value of the currency.";
            this.adxExcelParameterDescriptor32.ParameterName = "currencyIso";
            // 
            // adxExcelParameterDescriptor33
            // 
            this.adxExcelParameterDescriptor33.Description = "is an optional field name.  If omitted, this will default to ExchangeRate (this " +
                "is the only field currently supported).";
            this.adxExcelParameterDescriptor33.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor34
            // 
            this.adxExcelParameterDescriptor34.Description = "is an optional date on which to retrieve the exchange rate information.  If omitt" +
                "ed, this will default to the latest available date.";
            this.adxExcelParameterDescriptor34.ParameterName = "date";
            // 
            // adxExcelFunctionDescriptor12
            // 
            this.adxExcelFunctionDescriptor12.Description = "Returns information about public data.";
            this.adxExcelFunctionDescriptor12.FunctionName = "dxp";
            this.adxExcelFunctionDescriptor12.ParameterDescriptors.Add(this.adxExcelParameterDescriptor35);
            this.adxExcelFunctionDescriptor12.ParameterDescriptors.Add(this.adxExcelParameterDescriptor36);
            this.adxExcelFunctionDescriptor12.ParameterDescriptors.Add(this.adxExcelParameterDescriptor37);
            this.adxExcelFunctionDescriptor12.ParameterDescriptors.Add(this.adxExcelParameterDescriptor55);
            this.adxExcelFunctionDescriptor12.ParameterDescriptors.Add(this.adxExcelParameterDescriptor56);
            // 
            // adxExcelParameterDescriptor35
            // 
            this.adxExcelParameterDescriptor35.Description = "is a value which identifies an item of public data.";
            this.adxExcelParameterDescriptor35.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor36
            // 
            this.adxExcelParameterDescriptor36.Description = "is the name of a field.";
            this.adxExcelParameterDescriptor36.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor37
            // 
            this.adxExcelParameterDescriptor37.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor37.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor55
            // 
            this.adxExcelParameterDescriptor55.Description = "is an optional modifier value, which can be applied to certain fields.";
            this.adxExcelParameterDescriptor55.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor56
            // 
            this.adxExcelParameterDescriptor56.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor56.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor5
            // 
            this.adxExcelFunctionDescriptor5.Description = "Returns information about the current session.";
            this.adxExcelFunctionDescriptor5.FunctionName = "dxsi";
            this.adxExcelFunctionDescriptor5.IsHidden = true;
            this.adxExcelFunctionDescriptor5.ParameterDescriptors.Add(this.adxExcelParameterDescriptor6);
            // 
            // adxExcelParameterDescriptor6
            // 
            this.adxExcelParameterDescriptor6.Description = "is the session information you require.  Valid values are: UserName, ServerUrl, S" +
                "essionStart, ClientVersion and ServerVersion";
            this.adxExcelParameterDescriptor6.ParameterName = "value";
            // 
            // adxExcelFunctionDescriptor2
            // 
            this.adxExcelFunctionDescriptor2.Description = "Logs you in to the Caldera Toolkit.";
            this.adxExcelFunctionDescriptor2.FunctionName = "dxlogin";
            // 
            // adxExcelFunctionDescriptor3
            // 
            this.adxExcelFunctionDescriptor3.Description = "Logs you out from the Caldera Toolkit.";
            this.adxExcelFunctionDescriptor3.FunctionName = "dxlogout";
            // 
            // adxExcelFunctionDescriptor4
            // 
            this.adxExcelFunctionDescriptor4.Description = "Refreshes all Caldera Toolkit data values.";
            this.adxExcelFunctionDescriptor4.FunctionName = "dxrefresh";
            this.adxExcelFunctionDescriptor4.IsHidden = true;
            // 
            // adxExcelFunctionDescriptor13
            // 
            this.adxExcelFunctionDescriptor13.Description = "Retrieves performance information for a specific account and its corresponding gro" +
                "up data";
            this.adxExcelFunctionDescriptor13.FunctionName = "dxap";
            this.adxExcelFunctionDescriptor13.ParameterDescriptors.Add(this.adxExcelParameterDescriptor38);
            this.adxExcelFunctionDescriptor13.ParameterDescriptors.Add(this.adxExcelParameterDescriptor39);
            this.adxExcelFunctionDescriptor13.ParameterDescriptors.Add(this.adxExcelParameterDescriptor40);
            this.adxExcelFunctionDescriptor13.ParameterDescriptors.Add(this.adxExcelParameterDescriptor41);
            this.adxExcelFunctionDescriptor13.ParameterDescriptors.Add(this.adxExcelParameterDescriptor42);
            // 
            // adxExcelParameterDescriptor38
            // 
            this.adxExcelParameterDescriptor38.AcceptAsArray = false;
            this.adxExcelParameterDescriptor38.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor39
            // 
            this.adxExcelParameterDescriptor39.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor40
            // 
            this.adxExcelParameterDescriptor40.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor41
            // 
            this.adxExcelParameterDescriptor41.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor42
            // 
            this.adxExcelParameterDescriptor42.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor14
            // 
            this.adxExcelFunctionDescriptor14.Description = "Returns a value you specify if a formula evaluates to an error; otherwise, return" +
                "s the result of the formula.";
            this.adxExcelFunctionDescriptor14.FunctionName = "dxIfError";
            this.adxExcelFunctionDescriptor14.ParameterDescriptors.Add(this.adxExcelParameterDescriptor44);
            this.adxExcelFunctionDescriptor14.ParameterDescriptors.Add(this.adxExcelParameterDescriptor45);
            // 
            // adxExcelParameterDescriptor44
            // 
            this.adxExcelParameterDescriptor44.Description = "is the argument that is checked for an error";
            this.adxExcelParameterDescriptor44.ParameterName = "value";
            // 
            // adxExcelParameterDescriptor45
            // 
            this.adxExcelParameterDescriptor45.Description = "is the value to return if the formula evaluates to an error";
            this.adxExcelParameterDescriptor45.ParameterName = "valueIfError";
            // 
            // adxExcelFunctionDescriptor15
            // 
            this.adxExcelFunctionDescriptor15.Description = "Returns a value you specify if a formula evaluates to a #DX: NO DATA# message; o" +
                "therwise, returns the result of the formula.";
            this.adxExcelFunctionDescriptor15.FunctionName = "dxIfNoData";
            this.adxExcelFunctionDescriptor15.ParameterDescriptors.Add(this.adxExcelParameterDescriptor46);
            this.adxExcelFunctionDescriptor15.ParameterDescriptors.Add(this.adxExcelParameterDescriptor47);
            // 
            // adxExcelParameterDescriptor46
            // 
            this.adxExcelParameterDescriptor46.Description = "is the argument that is checked for a #DX: NO DATA# message";
            this.adxExcelParameterDescriptor46.ParameterName = "value";
            // 
            // adxExcelParameterDescriptor47
            // 
            this.adxExcelParameterDescriptor47.Description = "is the value to return if the formula evaluates to a #DX: NO DATA# message";
            this.adxExcelParameterDescriptor47.ParameterName = "valueIfNoData";
            // 
            // adxExcelFunctionDescriptor16
            // 
            this.adxExcelFunctionDescriptor16.Description = "Returns a value you specify if a formula evaluates to any #DX message; otherwise" +
                ", returns the result of the formula.";
            this.adxExcelFunctionDescriptor16.FunctionName = "dxIfMessage";
            this.adxExcelFunctionDescriptor16.ParameterDescriptors.Add(this.adxExcelParameterDescriptor48);
            this.adxExcelFunctionDescriptor16.ParameterDescriptors.Add(this.adxExcelParameterDescriptor49);
            // 
            // adxExcelParameterDescriptor48
            // 
            this.adxExcelParameterDescriptor48.Description = "is the argument that is checked for a text value";
            this.adxExcelParameterDescriptor48.ParameterName = "value";
            // 
            // adxExcelParameterDescriptor49
            // 
            this.adxExcelParameterDescriptor49.Description = "is the value to return if the formula evaluates to a text value";
            this.adxExcelParameterDescriptor49.ParameterName = "valueIfMessage";
            // 
            // adxExcelFunctionDescriptor17
            // 
            this.adxExcelFunctionDescriptor17.Description = "Retrieves intraday transaction data";
            this.adxExcelFunctionDescriptor17.FunctionName = "dxi";
            this.adxExcelFunctionDescriptor17.ParameterDescriptors.Add(this.adxExcelParameterDescriptor50);
            this.adxExcelFunctionDescriptor17.ParameterDescriptors.Add(this.adxExcelParameterDescriptor51);
            this.adxExcelFunctionDescriptor17.ParameterDescriptors.Add(this.adxExcelParameterDescriptor52);
            this.adxExcelFunctionDescriptor17.ParameterDescriptors.Add(this.adxExcelParameterDescriptor53);
            this.adxExcelFunctionDescriptor17.ParameterDescriptors.Add(this.adxExcelParameterDescriptor54);
            // 
            // adxExcelParameterDescriptor50
            // 
            this.adxExcelParameterDescriptor50.AcceptAsArray = false;
            this.adxExcelParameterDescriptor50.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor51
            // 
            this.adxExcelParameterDescriptor51.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor52
            // 
            this.adxExcelParameterDescriptor52.AcceptAsArray = false;
            this.adxExcelParameterDescriptor52.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor53
            // 
            this.adxExcelParameterDescriptor53.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor54
            // 
            this.adxExcelParameterDescriptor54.ParameterName = "filter";
            // 
            // adxExcelFunctionDescriptor18
            // 
            this.adxExcelFunctionDescriptor18.Description = "Retrieves pending transaction data";
            this.adxExcelFunctionDescriptor18.FunctionName = "dxpn";
            // 
            // adxExcelFunctionDescriptor19
            // 
            this.adxExcelFunctionDescriptor19.Description = "Retrieves field level data.";
            this.adxExcelFunctionDescriptor19.FunctionName = "dxd";
            this.adxExcelFunctionDescriptor19.ParameterDescriptors.Add(this.adxExcelParameterDescriptor57);
            this.adxExcelFunctionDescriptor19.ParameterDescriptors.Add(this.adxExcelParameterDescriptor58);
            this.adxExcelFunctionDescriptor19.ParameterDescriptors.Add(this.adxExcelParameterDescriptor59);
            this.adxExcelFunctionDescriptor19.ParameterDescriptors.Add(this.adxExcelParameterDescriptor60);
            this.adxExcelFunctionDescriptor19.ParameterDescriptors.Add(this.adxExcelParameterDescriptor61);
            // 
            // adxExcelParameterDescriptor57
            // 
            this.adxExcelParameterDescriptor57.Description = "is a value which identifies a data item.  This can either be an instrument identi" +
                "fier (e.g. ISIN, CUSIP, TICKER etc), or a market name.";
            this.adxExcelParameterDescriptor57.ParameterName = "identifierValue";
            // 
            // adxExcelParameterDescriptor58
            // 
            this.adxExcelParameterDescriptor58.Description = "is the full name of the field.";
            this.adxExcelParameterDescriptor58.ParameterName = "fieldName";
            // 
            // adxExcelParameterDescriptor59
            // 
            this.adxExcelParameterDescriptor59.Description = "is an optional date on which to retrieve information.  If omitted, this will defa" +
                "ult to the latest available date.";
            this.adxExcelParameterDescriptor59.ParameterName = "date";
            // 
            // adxExcelParameterDescriptor60
            // 
            this.adxExcelParameterDescriptor60.Description = "is an optional modifier value, which can applied to certain fields.";
            this.adxExcelParameterDescriptor60.ParameterName = "modifier";
            // 
            // adxExcelParameterDescriptor61
            // 
            this.adxExcelParameterDescriptor61.Description = "is an optional filter value.";
            this.adxExcelParameterDescriptor61.ParameterName = "filter";
            // 
            // XLLModule
            // 
            this.AddinName = "TalvelixWrappers";
            this.LoadAtStartup = false;
            this.OnBeforeDisplayAlerts += new AddinExpress.MSO.ADXBeforeDisplayAlerts_EventHandler(this.XLLModule_OnBeforeDisplayAlerts);
        }

        public override System.ComponentModel.IContainer GetContainer() {
            if (this.components == null)
                this.components = new System.ComponentModel.Container();
            return components;
        }

        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void RegisterXLL(Type t) {
            AddinExpress.MSO.ADXXLLModule.RegisterXLLInternal(t);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void UnregisterXLL(Type t) {
            AddinExpress.MSO.ADXXLLModule.UnregisterXLLInternal(t);
        }

        public Microsoft.Office.Interop.Excel._Application ExcelApp {
            get {
                return (this.HostApplication as Microsoft.Office.Interop.Excel._Application);
            }
        }
        #endregion

        /// <summary>
        /// The XLL Container
        /// </summary>
        internal static class XLLContainer {
            #region Constants

            const string LOG_APP_NAME = @"CalderaAddin";

            const string TOOLKIT_CATEGORY = "Caldera Toolkit";

            const string GROUP_DATA = "GroupData";
            const string CLIENT_DATA = "ClientData";
            const string CLIENT_VARIANCE_DATA = "ClientVarianceData";
            const string IM_DATA = "IMData";
            const string PUBLIC_DATA = "PublicData";
            const string RATES_DATA = "Rates";
            const string SYSINFO = "SysInfo";
            const string ACCOUNT_PERFORMANCE = "AccountPerformance";
            const string INTRADAY = "Intraday";
            const string PENDING = "Pending";
            const string LOGOUT = "Logout";
            const string LOGIN = "Login";
            const string REFRESH = "Refresh";
            const string RTD_VALUE = "RTD";
            const string RTD_SERVER = "CalderaRtdServer";

            #endregion

            #region Fields

            static CultureInfo m_cultureUS;
            static Type m_worksheetFunctionType;
            static RtdLogging m_logging;
            static BindingFlags m_bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod;

            #endregion

            #region Public methods

            internal static XLLModule Module {
                get {
                    return AddinExpress.MSO.ADXXLLModule.CurrentInstance as XLLModule;
                }
            }

            // EXCEL FUNCTIONS

            public static object dx(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, null, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxIfError(object value, object valueIfError) {
                try {
                    bool isError = value is ADXExcelError;
                    if (!isError) {
                        string text = value as string;
                        isError = !string.IsNullOrEmpty(text) && text.StartsWith("#DX: ");
                    }
                    if (!isError) {
                        return value;
                    }
                } catch (Exception e) {
                    RtdLogging.LogError(Logger, e);
                }
                return valueIfError;
            }

            public static object dxIfNoData(object value, object valueIfNoData) {
                try {
                    string text = value as string;
                    if (string.IsNullOrEmpty(text) || !text.Contains("#DX: NO DATA")) {
                        return value;
                    }
                } catch (Exception e) {
                    RtdLogging.LogError(Logger, e);
                }
                return valueIfNoData;
            }

            public static object dxIfMessage(object value, object valueIfMessage) {
                try {
                    string text = value as string;
                    if (string.IsNullOrEmpty(text) || !text.StartsWith("#DX: ")) {
                        return value;
                    }
                } catch (Exception e) {
                    RtdLogging.LogError(Logger, e);
                }
                return valueIfMessage;
            }

            public static object dxg(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, GROUP_DATA, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxsf(string identifierValue, string fieldName, object date, object modifier, object filter) {
                return dxg(identifierValue, fieldName, date, modifier, filter);
            }

            public static object dxim(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, IM_DATA, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxc(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, CLIENT_DATA, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxcv(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, CLIENT_VARIANCE_DATA, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxx(string currencyIso, object fieldName, object date) {
                string field = "ExchangeRate";
                if (fieldName != null && !(fieldName is Missing)) {
                    field = (string)fieldName;
                }
                RtdParameters paramSet = getRtdParameters(field, currencyIso, RATES_DATA, date, null, null);
                return RTD(paramSet);
            }

            public static object dxp(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, PUBLIC_DATA, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxd(string identifierValue, string fieldName, object date, object modifier, object filter, string source) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, source, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxsi(string value) {
                return RTD(SYSINFO, value, null, null, null, null);
            }

            public static string dxlogin() {
                return (string)RTD(LOGIN, null, null, null, null, null);
            }

            public static string dxlogout() {
                return (string)RTD(LOGOUT, null, null, null, null, null);
            }

            public static string dxrefresh() {
                return (string)RTD(REFRESH, null, null, null, null, null);
            }

            public static object dxap(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, ACCOUNT_PERFORMANCE, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxi(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, INTRADAY, date, modifier, filter);
                return RTD(paramSet);
            }

            public static object dxpn(string identifierValue, string fieldName, object date, object modifier, object filter) {
                RtdParameters paramSet = getRtdParameters(fieldName, identifierValue, PENDING, date, modifier, filter);
                return RTD(paramSet);
            }

            #region Functions

            private static object DateFromObject(object date) {
                object dateObj = null;

                if (date == null || date is Missing) {
                    dateObj = Type.Missing;
                } else {
                    // try convert, otherwise - pass through as string
                    switch (System.Type.GetTypeCode(date.GetType())) {
                        case System.TypeCode.Double:
                            dateObj = DateTime.FromOADate((double)date);
                            break;
                        case System.TypeCode.DateTime:
                            dateObj = (DateTime)date;
                            break;
                        case System.TypeCode.String:
                            DateTime dateTime;
                            if (!DateTime.TryParse((string)date, out dateTime)) {
                                dateObj = (string)date;
                            } else {
                                dateObj = dateTime; 
                            }
                            break;
                        default:
                            dateObj = Type.Missing;
                            break;
                    }
                }
                return dateObj;
            }

            private static object RTD(XLLModule.RtdParameters paramSet) {
                return RTD(paramSet.MethodType, paramSet.FieldName, paramSet.Date, paramSet.Modifier, paramSet.Filter, paramSet.Identifiers);
            }

            private static object RTD(object methodName, object fieldName, object date, object modifier, object filter, Dictionary<string, string> identifiers) {
                object result = null;
                fieldName = fieldName == null ? Missing.Value : fieldName;
                date = date == null ? Missing.Value : date;
                modifier = modifier == null ? Missing.Value : modifier;
                filter = filter == null ? Missing.Value : filter;

                if (m_worksheetFunctionType == null) {
                    m_worksheetFunctionType = ExcelApp.WorksheetFunction.GetType();
                }

                // date excel string format to be set only here 
                if (date is DateTime) {
                    date = ((DateTime)date).ToString("yyyy-MM-dd");
                }

                object[] parameters = buildParameterArray(methodName, date, fieldName, modifier, filter, identifiers);

                // log the call to RTD 
                if (Logger != null && Logger.CanLogLevel(NSpring.Logging.Level.Debug)) {
                    StringBuilder sb = new StringBuilder("RTD: ");
                    bool first = true;
                    foreach (object param in parameters) {
                        if (first) {
                            sb.AppendFormat("{0}", param.ToString());
                            first = false;
                        } else {
                            sb.AppendFormat("|{0}", param.ToString());
                        }
                    }
                    RtdLogging.LogMessage(Logger, NSpring.Logging.Level.Debug, sb.ToString());
                }

                // call RTD
                try {
                    result = m_worksheetFunctionType.InvokeMember(RTD_VALUE, m_bindingFlags, null, ExcelApp.WorksheetFunction, parameters, m_cultureUS);
                } catch { }
                int count = 0;
                // try with different case
                if (result == null) {
                    bool error = false;
                    string errorString = string.Empty;
                    string newErrorString;
                    for (int i = 0; (result == null && i < 4); i++) {
                        try {
                            if (parameters[2] is string && parameters[4] is string) // 2: fieldName : 4: filter
                            {
                                switch (i) {
                                    case 0:
                                        parameters[2] = ((string)parameters[2]).ToUpper();
                                        parameters[4] = ((string)parameters[4]).ToUpper();
                                        break;
                                    case 1:
                                        parameters[2] = ((string)parameters[2]).ToLower();
                                        parameters[4] = ((string)parameters[4]).ToLower();
                                        break;
                                    case 2:
                                        parameters[2] = ((string)parameters[2]).ToUpper();
                                        parameters[4] = ((string)parameters[4]).ToLower();
                                        break;
                                    default:
                                        parameters[2] = ((string)parameters[2]).ToLower();
                                        parameters[4] = ((string)parameters[4]).ToUpper();
                                        break;
                                }
                            }

                            result = m_worksheetFunctionType.InvokeMember(RTD_VALUE, m_bindingFlags, null, ExcelApp.WorksheetFunction, parameters, m_cultureUS);
                        } catch (Exception e) {
                            error = true;
                            newErrorString = e.ToString();
                            if (!errorString.Equals(newErrorString, StringComparison.InvariantCultureIgnoreCase)) {
                                if (count > 0) {
                                    RtdLogging.LogMessage(Logger, NSpring.Logging.Level.Debug, "Attempt {0}: {1}", count - 1, errorString);
                                }

                                errorString = newErrorString;
                            }
                            count++;
                        }
                    }

                    if (error) {
                        RtdLogging.LogMessage(Logger, result == null ? NSpring.Logging.Level.Exception : NSpring.Logging.Level.Debug, "Attempt {0}: {1}", count - 1, errorString);
                    }
                }
                return result;
            }

            private static object[] buildParameterArray(object methodName, object date, object fieldName, object modifier, object filter, Dictionary<string, string> identifiers) {
                // parameter strings
                List<object> parameters = new List<object>();

                // always build the COM RTD parameters
                // build them once for use in multiple calls with different case
                parameters.Add(RTD_SERVER);
                parameters.Add(Missing.Value);

                // data object
                parameters.Add(methodName);
                // date
                parameters.Add(date);

                // important values
                parameters.Add(fieldName);
                parameters.Add(modifier);
                parameters.Add(filter);

                // identifiers
                if (identifiers != null) {
                    string value;

                    foreach (string key in identifiers.Keys) {
                        value = identifiers[key];
                        parameters.Add(key);
                        parameters.Add(value);
                    }
                }

                return parameters.ToArray();
            }

            /// <summary>
            /// Translate between Excel and the API containers and helpers
            /// This is a bridge between the quasi-consistents naming conventions
            /// used for Excel, the API, and the server itself. Ideally this wouldn't exist, but quietly hides
            /// discrepancies between the three.
            /// </summary>
            private static RtdParameters getRtdParameters(string fieldName, string value, string methodName, object date, object modifier, object filter) {
                string[] fieldParams = fieldName.Split('.');

                // these are the default objects we will ultimately publish to the RTD server
                String methodType = String.Empty;
                String rtdFieldName = string.Empty;

                object objDate = DateFromObject(date);
                object objModifier = Type.Missing;
                object objFilter = Type.Missing;

                // by default we don't know the identifier types. given the characteristics of our field config. This makes everything 'Data' 
                // and is so poorly named that it's going to take a while to correct it.
                Dictionary<string, string> rtdIdentifiers = new Dictionary<string, string>();

                // find our API counterparts for managing our identifier names
                ApiMethodDefinition apiMethodDefinition = null;
                ApiDataDefinition apiDataDefinition = null;

                if (fieldParams.Length == 3) {
                    apiMethodDefinition = FieldConfig.getInstance(false).MethodDefinitions.findDataDefinitionSetByNamespace(fieldParams[0]);
                } else if (!string.IsNullOrEmpty(methodName)) {
                    apiMethodDefinition = FieldConfig.getInstance(false).MethodDefinitions.findDataDefinitionSet(methodName);
                }

                // see if we can find a definition set
                if (apiMethodDefinition != null) {
                    // we use both names here (or at least we might)
                    methodType = apiMethodDefinition.MethodName;

                    if (fieldParams.Length > 0) {
                        rtdFieldName = fieldParams[fieldParams.Length - 1];
                    }

                    if (fieldParams.Length > 1) {
                        // get the largest index we can
                        apiDataDefinition = apiMethodDefinition.findDataDefinitionByNamespace(fieldParams[fieldParams.Length - 2]);
                    } else if (fieldParams.Length == 1 && apiDataDefinition == null) {
                        apiDataDefinition = apiMethodDefinition.findDataDefinitionByNamespace(apiMethodDefinition.DefaultDefinitionNamespace);
                    }

                    // check for valid 
                    if (apiDataDefinition != null) {
                        rtdIdentifiers = getIdentifiers(apiDataDefinition, value);

                        if (modifier != null && modifier is string) {
                            objModifier = (string)modifier;
                        }

                        if (filter != null && filter is string) {
                            objFilter = (string)filter;
                        }
                    } else {
                        if (!rtdIdentifiers.ContainsKey("WRAPPER_INVALID_ID_TYPE")) {
                            rtdIdentifiers.Add("WRAPPER_INVALID_ID_TYPE", "WRAPPER_INVALID_ID_TYPE");
                        }
                    }
                }

                return new RtdParameters(methodType, rtdFieldName, objDate, objModifier, objFilter, rtdIdentifiers);
            }
            #endregion

            #region Utilities

            private static Excel._Application ExcelApp {
                get {
                    return (AddinExpress.MSO.ADXXLLModule.CurrentInstance as XLLModule).ExcelApp;
                }
            }

            private static Dictionary<string, string> getIdentifiers(ApiDataDefinition dataDefinition, string identifierString) {
                Dictionary<string, string> identifierDictionary = new Dictionary<string, string>();

                bool flagAmbiguousIdentifier = false;

                if (!string.IsNullOrEmpty(identifierString)) {
                    // possible identifier values are key/value pairs
                    // e.g. INSTRUMENTTYPE=SECURITIES;INDUSTRYGROUP=TELECOMMUNICATIONS;TICKER=TLKM;

                    string[] idStrings = identifierString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string s in idStrings) {
                        string idSubStringType = string.Empty;
                        string idSubStringValue = string.Empty;

                        string[] idSubStrings = s.Split('=');
                        if (idSubStrings.Length < 2) {
                            if (idStrings.Length < 2 ||
                                 (string.Compare(dataDefinition.DataType, "INSTRUMENT", true) == 0 && identifierString.ToUpper().Contains("INSTRUMENTTYPE"))) {
                                idSubStringType = idSubStrings[0];

                                ApiMethodDefinition apiMethodDefinition = dataDefinition.Parent as ApiMethodDefinition;
                                if (apiMethodDefinition.MethodName.Equals("ACCOUNTPERFORMANCE", StringComparison.InvariantCultureIgnoreCase)) {
                                    idSubStringValue = "ACCOUNT";
                                } else {
                                    switch (dataDefinition.DataType.ToUpper()) {
                                        case "INSTRUMENT":
                                            idSubStringValue = Identifier.InferType(idSubStringType);
                                            break;
                                        case "MARKET":
                                            idSubStringValue = "MARKET";
                                            break;
                                        case "CURRENCY":
                                            idSubStringValue = "CURRENCYISO";
                                            break;
                                        case "EXCHANGE":
                                        case "DISCLOSURE":
                                        case "BAN":
                                        case "TRANSACTION":
                                        case "CLIENTTRANSACTION":
                                        case "RANKEDINSTRUMENT":
                                            idSubStringValue = "RANK";
                                            break;
                                    }
                                }
                            } else {
                                idSubStringType = identifierString;
                                flagAmbiguousIdentifier = true;

                                /***** resolve ambiguity ready for optimisation *****/
                                if (dataDefinition != null && dataDefinition.IdentifierTypes != null) {
                                    foreach (ApiIdentifier apiIdentifier in dataDefinition.IdentifierTypes.Values) {
                                        if (apiIdentifier.SupportsRanking) {
                                            idSubStringValue = apiIdentifier.Name;
                                            break;
                                        }
                                    }
                                }

                                identifierDictionary.Clear();
                                if (!string.IsNullOrEmpty(idSubStringValue)) {
                                    identifierDictionary.Add(idSubStringValue, Identifier.encode(idSubStringType));
                                    break;
                                } else {
                                    identifierDictionary.Add("WRAPPER_INVALID_ID_TYPE", "WRAPPER_INVALID_ID_TYPE");
                                    break;
                                }
                            }
                        } else {
                            idSubStringValue = idSubStrings[0]; // key:value => identifierDictionary keys:values
                            idSubStringType = s.Substring(idSubStringValue.Length + 1, s.Length - (idSubStringValue.Length + 1));
                        }

                        if (!string.IsNullOrEmpty(idSubStringValue) && !identifierDictionary.ContainsKey(idSubStringValue)) {
                            identifierDictionary.Add(idSubStringValue, Identifier.encode(idSubStringType));
                        } else {
                            identifierDictionary.Clear();
                            identifierDictionary.Add("WRAPPER_INVALID_ID_TYPE", "WRAPPER_INVALID_ID_TYPE");
                            return identifierDictionary;
                        }
                    }
                }

                if (!flagAmbiguousIdentifier && dataDefinition.supportsIdentifierType("DATATYPE")) {
                    identifierDictionary.Add("DATATYPE", dataDefinition.DataType);
                }

                return identifierDictionary;
            }

            #endregion

            #region Logging

            internal static RtdLogging Logger {
                get {
                    if (m_logging == null) {
                        InitialiseLogging();
                    }
                    return m_logging;
                }
            }

            internal static void InitialiseLogging() {
                try {
                    m_logging = new RtdLogging(LOG_APP_NAME);
                    bool loggingEnabled = Logger.LoggingEnabled;
                } catch { }
            }

            internal static void FinaliseLogging() {
                if (m_logging != null) {
                    m_logging.Close();
                }
            }

            #endregion
            #endregion
        }

        #region Public methods

        private void XLLModule_OnBeforeDisplayAlerts(object sender, ADXBeforeDisplayEventArgs e) {
            if (e.Text.IndexOf("excel running", StringComparison.InvariantCultureIgnoreCase) != -1) {
                int maxAttempts = 3;
                int attempt = 1;
                bool retry = false;
                while (!retry && attempt <= maxAttempts) {
                    retry = true;
                    Process[] processes = Process.GetProcessesByName("excel");
                    bool kill;
                    foreach (Process p in processes) // kill unresponsive processes
                    {
                        try {
                            kill = false;

                            try {
                                if (p.MainWindowHandle.Equals(IntPtr.Zero)) {
                                    kill = true;
                                } else {
                                    retry = false;
                                }
                            } catch {
                                kill = true;
                            }

                            if (kill) {
                                p.Kill();
                                p.WaitForExit();
                                p.Dispose();
                            }
                        } catch {
                            retry = false;
                        }
                    }

                    if (!retry && attempt != maxAttempts) {
                        attempt++;
                        System.Threading.Thread.Sleep(5 * 1000);
                    }
                }

                if (retry) {
                    // supress the alert box 
                    e.Handled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// The parameters of a single RTD call
        /// </summary>
        internal class RtdParameters {
            private string m_methodType;
            private string m_fieldName;
            private object m_date;
            private object m_modifier;
            private object m_filter;
            private Dictionary<string, string> m_identifiers;

            internal RtdParameters(string methodType, string fieldName, object date, object modifier, object filter, Dictionary<string, string> identifiers) {
                m_methodType = methodType;
                m_fieldName = fieldName;
                m_date = date;
                m_modifier = modifier;
                m_filter = filter;
                m_identifiers = identifiers;
            }

            public string FieldName {
                get { return m_fieldName; }
                set { m_fieldName = value; }
            }

            public string MethodType {
                get { return m_methodType; }
                set { m_methodType = value; }
            }

            public object Date {
                get { return m_date; }
                set { m_date = value; }
            }

            public object Modifier {
                get { return m_modifier; }
                set { m_modifier = value; }
            }

            public object Filter {
                get { return m_filter; }
                set { m_filter = value; }
            }

            public Dictionary<string, string> Identifiers {
                get { return m_identifiers; }
                set { m_identifiers = value; }
            }
        }
    }
}
