// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>The pressed state of a command bar button.</summary>
    public enum ADXMsoButtonState
    {
        adxMsoButtonUp = 0,
        adxMsoButtonDown = -1
    }
}
