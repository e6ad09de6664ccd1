// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>The ribbons a ribbon control appears on.</summary>
    [System.Flags]
    public enum ADXRibbons
    {
        msrExcelWorkbook = 1
    }
}
