// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>An Excel error value (#N/A, #VALUE! ...) handed to a worksheet function.</summary>
    public class ADXExcelError
    {
    }
}
