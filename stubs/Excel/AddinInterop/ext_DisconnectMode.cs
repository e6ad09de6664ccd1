// Excel stand-in, add-in part (h009): Extensibility.ext_DisconnectMode.
namespace Extensibility
{
    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown = 0
    }
}
