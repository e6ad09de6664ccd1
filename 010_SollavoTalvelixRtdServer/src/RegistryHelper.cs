using System;
using Microsoft.Win32;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// The remembered login (user name and the server's password hash) under the current user's
    /// RTD key HKCU\SOFTWARE\Caldera\Caldera RTD (the key Caldera.ShellHandler looks for), and the
    /// installed Excel version.
    /// </summary>
    public class RegistryHelper
    {
        private const string RTD_KEY = @"SOFTWARE\Caldera\Caldera RTD";
        private const string USER_NAME = "UserName";
        private const string PASSWORD_HASH = "PasswordHash";
        private const string EXCEL_CURRENT_VERSION_KEY = @"Excel.Application\CurVer";

        /// <summary>
        /// Empty when none is remembered; setting "" clears it.
        /// </summary>
        public string UserName
        {
            get { return getValue(USER_NAME); }
            set { setValue(USER_NAME, value); }
        }

        public string PasswordHash
        {
            get { return getValue(PASSWORD_HASH); }
            set { setValue(PASSWORD_HASH, value); }
        }

        /// <summary>
        /// The current Excel ProgID (e.g. "Excel.Application.16"), or null when Excel is not registered.
        /// </summary>
        public static string ExcelVersion
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(EXCEL_CURRENT_VERSION_KEY))
                    {
                        return key == null ? null : key.GetValue(string.Empty) as string;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private static string getValue(string name)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RTD_KEY))
                {
                    string value = key == null ? null : key.GetValue(name) as string;
                    return value ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static void setValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RTD_KEY))
            {
                key.SetValue(name, value ?? string.Empty);
            }
        }
    }
}
