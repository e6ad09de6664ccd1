// Excel stand-in, add-in part (h009): LanguageSettings: the UI language is the culture the host runs in (English when it has none).
using System.Globalization;

namespace Microsoft.Office.Core
{
    public partial class LanguageSettingsClass : LanguageSettings
    {
        public int get_LanguageID(MsoAppLanguageID Id)
        {
            int lcid = CultureInfo.CurrentUICulture.LCID;
            return lcid == CultureInfo.InvariantCulture.LCID ? 1033 : lcid;
        }
    }
}
