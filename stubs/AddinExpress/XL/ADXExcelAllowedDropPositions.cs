// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.XL
{
    /// <summary>Where the user may drag a task pane.</summary>
    [System.Flags]
    public enum ADXExcelAllowedDropPositions
    {
        Left = 1,
        Right = 4
    }
}
