// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>The size of a ribbon control.</summary>
    public enum ADXRibbonXControlSize
    {
        Regular = 0,
        Large = 1
    }
}
