namespace Sollavo.TalvelixApiCommon.Plugin
{
    /// <summary>
    /// Methods for working with updates to data managed by a data
    /// provider plugin.
    /// </summary>
    public interface IPluginDataUpdateHandler
    {
        /// <summary>
        /// Returns an object containing zero or more DataUpdateInfo objects, 
        /// each describing an update to a data element matching the search 
        /// criteria specified by the updateQuery parameter.
        /// </summary>
        /// <param name="updateQuery">
        /// An object that defines the search criteria to be found.  See
        /// the type definition for details.
        /// </param>
        /// <returns>
        /// A DataUpdateInfoList object containing the list of updates that 
        /// match the search criteria defined in the updateQuery parameter.
        /// </returns>
        DataUpdateInfoList getDataUpdates(DataUpdateQuery updateQuery);
    }
}
