// Excel stand-in, add-in part (h009): Microsoft.Office.Core.LanguageSettings, the Office language settings.
namespace Microsoft.Office.Core
{
    public partial interface LanguageSettings
    {
        /// <summary>The LCID of the language asked for (e.g. 1033).</summary>
        int get_LanguageID(MsoAppLanguageID Id);
    }
}
