// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    /// <summary>The bitness of the host process.</summary>
    public enum ADXHostBitness
    {
        Bit32 = 0,
        Bit64 = 1
    }
}
