using System;

namespace Sollavo.Util.Threading
{
    /// <summary>
    /// A unit of work for the ThreadPool; the worker calls Callback with the item itself. Items
    /// that implement IComparable&lt;IWorkItem&gt; are ordered by it in the pool's queue.
    /// </summary>
    public interface IWorkItem
    {
        Action<IWorkItem> Callback { get; }
    }
}
