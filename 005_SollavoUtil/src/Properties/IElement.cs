using System;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// An element of a field configuration: versioning, product, client type, visibility,
    /// date restriction and permission category, and the element it belongs to.
    /// </summary>
    public interface IElement
    {
        Version VersionIntroduced { get; set; }

        Version VersionAltered { get; set; }

        Version VersionRequired { get; set; }

        string Product { get; set; }

        string ClientType { get; set; }

        /// <summary>
        /// True when the element applies to a client of the given type.
        /// </summary>
        bool ClientTypePermitted(string clientType);

        IElement Parent { get; set; }

        bool? Hidden { get; set; }

        bool? SingleDateOnly { get; set; }

        string DateRestrictionName { get; set; }

        /// <summary>
        /// Comma-separated permission names.
        /// </summary>
        string Category { get; set; }
    }
}
