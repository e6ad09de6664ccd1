// Excel stand-in, add-in part (h009): Microsoft.Office.Core.MsoAppLanguageID.
namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDUI = 2
    }
}
