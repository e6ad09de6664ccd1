namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// An item that can be looked up by its name in a NamedCollection.
    /// </summary>
    public interface INamed
    {
        string Name { get; }
    }
}
