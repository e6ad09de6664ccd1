// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Runtime.InteropServices;

    /// <summary>The COM source interface of an add-in module (named in [ComSourceInterfaces] only).</summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAddInModuleEvents
    {
    }
}
