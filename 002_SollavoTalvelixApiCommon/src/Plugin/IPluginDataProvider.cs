namespace Sollavo.TalvelixApiCommon.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Sollavo.TalvelixApiCommon.DataModel;


    /// <summary>
    /// 
    /// The uses and lifetime for plugin data provider factory objects
    /// 
    /// 1/ Create a factory for a plugin type at initialisation time.  The
    /// only thing this may do with the factory instance is ask for its name at 
    /// a suitable time for recording where data comes from.
    /// 
    /// (We want to know about a list of different factory objects so we know
    ///  what sort of data the system may not be able to answer - e.g. it can't
    ///  give us "Main Entry Name" because no code can answer that question.)
    /// 
    /// 
    /// 2/ Leave a copy of the factory for the lifetime of the process for later
    /// use when a query object is encountered.
    /// 
    /// When part of a query is processed, e.g. the fields for an item, ask the 
    /// factory to see if it thinks it can serve the data - if so, get a plugin
    /// context from the query engine and create a data provider.  
    /// 
    /// Cache the data provider.
    /// 
    /// (If would cost a lot to create a plugin context, and we assume that a 
    /// query will have a number of fields for the item.  Only charge the cost once 
    /// if possible.)
    /// 
    /// 
    /// 3/ When the query is thrown away, call Close on the plugin and allow the 
    /// plugin to do any cleanup that it needs - e.g. close database connections, 
    /// close your log file, etc.
    /// 
    /// 
    /// Clear definitions of when the plugin should "close":
    ///  * Query plan ends
    ///  * DirectView provider shuts down
    ///  * DirectView client disconnects
    ///  * API client completes Query
    ///  
    /// </summary>
    public interface IPluginDataProviderFactory
    {
        /// <summary>
        /// 
        /// Returns an instance of the data provider
        /// 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataDefinition"></param>
        /// <returns></returns>
        IPluginDataProvider GetDataProvider(PluginContext context, ApiDataDefinition dataDefinition);

        /// <summary>
        /// 
        /// Returns an instance of the data update handler
        /// 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        IPluginDataUpdateHandler GetDataUpdateHandler(PluginContext context, string dataType);

        /// <summary>
        /// 
        /// Returns an instance of the IPluginDataPermission object that manages the
        /// permission/entitlements for data categories - e.g: "BQ", "BX" - and in
        /// particular is able to invalidate and otherwise filter out items that the
        /// currently connected user shouldn't see.
        /// 
        /// Note: POC had GetEntitlements() on the data provider.  For the C# model,
        /// hide the details of the entitlement mechanism inside this interface and
        /// require that the user pass an instance of an IPluginDataPermission object
        /// to their data provider.
        /// 
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        IPluginDataPermission GetDataPermission(PluginContext context);
    }

    /// <summary>
    /// Entitlement check handed to data providers so they can drop items the connected user may not
    /// see.
    /// </summary>
    public interface IPluginDataPermission
    {
        /// <summary>
        /// 
        /// Returns true if the current user has access to the given data category.
        /// 
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        bool HasCategory(string category);
    }

    /// <summary>
    /// The expected order is initialise with all query items, then set the item, filter and date
    /// context, then read results for that context. Each setter's bool says whether the context was
    /// accepted.
    /// </summary>
    public interface IPluginDataProvider
    {
        /// <summary>
        /// Initialises the plugin with the query items for a query
        /// </summary>
        /// <param name="queryItems">The query items under consideration</param>
        void initialise(IEnumerable<QueryItem> queryItems);

        /// <summary>
        /// Set data item context for plugin 
        /// </summary>
        /// <param name="queryItem"></param>
        bool setItemContext(QueryItem queryItem);

        /// <summary>
        /// Set filter context for plugin 
        /// </summary>
        /// <param name="filterOptions"></param>
        bool setFilterContext(string filterOptions, out bool filterValueIsValid);

        /// <summary>
        /// Set date context for plugin 
        /// </summary>
        /// <param name="date"></param>
        bool setDateContext(DateTime date);

        /// <summary>
        /// Get result for current item/field/filter/date context 
        /// </summary>
        /// <param name="modifierResultKey">Optional modifier result key.</param>
        /// <param name="currencyIso">Optional currency ISO code.</param>
        /// <param name="errorList">A list of errors to populate.</param>
        object getResult(ApiProperty property, object modifierResultKey, string currencyIso, ApiErrorList errorList);

        /// <summary>
        /// Lets the caller ask before calling getResult whether this provider can answer a
        /// property.
        /// </summary>
        bool isPropertySupported(ApiProperty property);

    }

    /// <summary>
    /// Export metadata describing a factory by name and version, for Managed Extensibility
    /// Framework discovery.
    /// </summary>
    public interface IPluginDataProviderFactoryMeta
    {
        string Name { get; }

        string Version { get; }
    }
}
