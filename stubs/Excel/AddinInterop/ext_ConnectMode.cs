// Excel stand-in, add-in part (h009): Extensibility.ext_ConnectMode.
namespace Extensibility
{
    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1
    }
}
