// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    public delegate void ADXExcelSheet_EventHandler(object sender, object sheet, object range);
}
