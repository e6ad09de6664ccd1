// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.XL
{
    /// <summary>Where a task pane is docked in the host window.</summary>
    public enum ADXExcelTaskPanePosition
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
