// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>How a command bar button shows its caption and image.</summary>
    public enum ADXMsoButtonStyle
    {
        adxMsoButtonAutomatic = 0,
        adxMsoButtonIcon = 1
    }
}
