// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>The Office applications an add-in supports.</summary>
    public enum ADXOfficeHostApp
    {
        ohaExcel = 1
    }
}
