// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>An application event about one host object (e.g. the sheet that was calculated).</summary>
    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);
}
