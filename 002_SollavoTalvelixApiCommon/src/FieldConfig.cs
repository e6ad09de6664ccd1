using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Text;
using Sollavo.Util.Serialization;
using Sollavo.Util.Properties;
using Sollavo.Util.Configuration;
using System.IO;
using System.Xml;
using System.Net;
using System.Xml.Schema;
using Sollavo.TalvelixApiCommon.DataModel;
using System.ComponentModel.Composition;

namespace Sollavo.TalvelixApiCommon {
  
  /// <summary>
  /// Serialised root of the configuration file; the XmlInclude list lets the serializer read and
  /// write the element types that make up the method, data and property definitions.
  /// </summary>
  [XmlRoot("FieldConfig")]
  [XmlInclude(typeof(ApiDataDefinition))]
  [XmlInclude(typeof(ApiMethodDefinition))]
  [XmlInclude(typeof(PropertyDefinition))]
  [XmlInclude(typeof(PropertyGroup))]
  [XmlInclude(typeof(PropertyModifier))]
  [XmlInclude(typeof(ApiProperty))]
  [XmlInclude(typeof(PropertyFilter))]

  /// <summary>
  /// The central class of the field_config utility. Stores all the details asscociated
  /// with the field_config.xml file. All access to field_config should be done via the
  /// FieldConfig object.
  /// </summary>
  public class FieldConfig : Config, IElement {

    #region members

    private const string BINARY_FILENAME = "field_config.bin";
    private const string GENERAL_GROUP = "General";

    /// <summary>
    /// Process-wide singleton; every init method replaces it, and reads go through getInstance.
    /// </summary>
    private static FieldConfig s_instance;
    private string m_applicationDir;
    private ApiMethodDefinitionSet m_methodDefinitions = new ApiMethodDefinitionSet();
    private PropertyDefinitionList<PropertyDefinition> m_propertyDefinitions;
    private PropertyGroupList m_propertyGroups;
    private PropertyModifierList m_propertyModifiers;
    private PropertyFilterList m_propertyFilters;
    private Version m_version;
    private string m_product;

    #endregion
    #region constructor

    public FieldConfig() {
    }

    #endregion

    #region properties
    /// <summary>
    /// Setting the instance always runs post-serialisation processing, so parent links are wired on
    /// every assignment, including the unloaded placeholder the init methods store before loading.
    /// </summary>
    private static FieldConfig Instance {
      get {
        return s_instance;
      }
      set {
        s_instance = value;
        s_instance.performPostSerialisationProcessing();
      }
    }

    /// <summary>
    /// Constructor for the field_config.xml file
    /// </summary>
    /// <param name="dirName">Directory for Configuration File</param>
    public FieldConfig(string dirName) : base(dirName, "field_config.xml", true) {
      m_applicationDir = dirName;
    }

    private FieldConfig(string dirName, string fileName, bool isMergeFileFormat = false) : base(dirName, fileName, isMergeFileFormat) {
      m_applicationDir = dirName; 
    }

    #endregion

    #region public Members;

    /// <summary>
    /// Initialise from via a location on a local disk
    /// </summary>
    /// <param name="dirName">The directory where the configuration is stored</param>
    public static void initConfig(string dirName) {
      // The bare instance is stored first so load() can be called on it; the loaded copy then
      // replaces it and is wired a second time.
      Instance = new FieldConfig(dirName);
      Instance = (FieldConfig)Instance.load();

      if(Instance != null) {
        // Reapplied because the loaded object comes from deserialisation, where ApplicationDir is
        // XmlIgnore and would otherwise be empty.
        Instance.ApplicationDir = dirName;
      }
    }
    /// <summary>
    /// Initialise from a local disk location
    /// </summary>
    /// <param name="dirName">The directory in which the configuration file is in</param>
    /// <param name="fileName">The file name of the configuration file</param>
    /// <param name="isMergeFileFormat">True if the configuration file name has had all the files merged togehter</param>
    public static void initConfig(string dirName, string fileName, bool isMergeFileFormat = false) {
      Instance = new FieldConfig(dirName, fileName, isMergeFileFormat);
      Instance = (FieldConfig)Instance.load();

      if (Instance != null) {
        Instance.ApplicationDir = dirName;
      }
    }

    /// <summary>
    /// Initialise from a local disk, populated with the byte stream from the web location
    /// </summary>
    /// <param name="productDisplayName">Name of the Product</param>
    public static void initConfigFromLocal(string productDisplayName) {
      // The cache lives in the user's Personal folder under the product name, the same path
      // saveConfig writes to, so the two must stay in step.
      string configDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), productDisplayName);
      string configFile = Path.Combine(configDir, BINARY_FILENAME);

      Instance = new FieldConfig(configDir);
      // Throws if the cache file is missing, since the StreamReader constructor runs outside the
      // try; an empty file yields an empty string rather than a decode attempt.
      string xml = getConfigXmlFromLocalFile(configFile);
      // ApplicationDir is not set on this path, unlike initConfig, so the loaded instance keeps
      // whatever deserialisation left.
      Instance = ObjectXmlSerializationHelper<FieldConfig>.loadFromString(xml);
    }


    /// <summary>
    /// Retrieve over the web from the IIS API installation
    /// </summary>
    /// <param name="apiUrl">Url of the IIS server</param>
    /// <param name="productDisplayName">Name of the product</param>
    /// <param name="enableHttpCompression">true if http compression is to be used over the http connection</param>
    /// <param name="proxy">An implementation of the IWebProxy interface to be used as the proxy for the connection</param>
    /// <param name="cookieContainer">An instance of System.Net.CookieContainer which holds the cookies to be used for the connection</param>
    /// <returns>True if the request was successful</returns>
    public static bool initConfigFromWeb(string apiUrl, string productDisplayName, bool enableHttpCompression, IWebProxy proxy, CookieContainer cookieContainer) {
      return initConfigFromWeb(apiUrl, productDisplayName, enableHttpCompression, false, proxy, cookieContainer);
    }


    /// <summary>
    /// Retrieve over the web from the IIS API installation
    /// </summary>
    /// <param name="apiUrl">Url of the IIS server</param>
    /// <param name="productDisplayName">Name of the product</param>
    /// <param name="enableHttpCompression">true if http compression is to be used over the http connection</param>
    /// <param name="enableLanOverride">Set to true to have requests on local LANs NOT go via the Proxy.</param>
    /// <param name="proxy">An implementation of the IWebProxy interface to be used as the proxy for the connection</param>
    /// <param name="cookieContainer">An instance of System.Net.CookieContainer which holds the cookies to be used for the connection</param>
    /// <returns>True if the request was successful</returns>
    public static bool initConfigFromWeb(
      string apiUrl, 
      string productDisplayName, 
      bool enableHttpCompression, 
      bool enableLanOverride, 
      IWebProxy proxy, 
      CookieContainer cookieContainer) {

      // The configuration page is fixed relative to the API root; apiUrl should carry no trailing
      // slash or the path gets a double slash.
      string url = apiUrl + "/TalvelixApi/field_config.aspx";

      bool success = false;

      // Any HTTP or parse failure propagates as an exception, so this method never returns false
      // in practice.
      string xml = getConfigXmlFromUrl(url, enableHttpCompression, enableLanOverride, proxy, cookieContainer);
      Instance = ObjectXmlSerializationHelper<FieldConfig>.loadFromString(xml);
      success = true;

      // The raw XML received is cached after a successful parse, so a response that fails to
      // deserialise is never written to disk.
      saveConfig(xml, productDisplayName);

      return success;
    }

    /// <summary>
    /// Serialises the configuration into a binary file, defined by the product display name
    /// to be stored on the users computer (eg External_10001/field_config.bin)
    /// </summary>
    /// <param name="xml">XML string representing the configuration</param>
    /// <param name="productDisplayName">The display name of the current application</param>
    /// <returns>True if saved successfully</returns>
    public static bool saveConfig(string xml, string productDisplayName) {
      bool success = false;
      string configDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), productDisplayName);
      if (!Directory.Exists(configDir)) {
        Directory.CreateDirectory(configDir);
      }

      string configFile = Path.Combine(configDir, BINARY_FILENAME);

      // Nothing is written when no instance is loaded, even though the directory has already been
      // created.
      if (Instance != null) {
        try {
            using (System.IO.StreamWriter outputFile = new System.IO.StreamWriter(configFile))
            {
                try
                {
                    // The file holds Base64 text, not binary; getConfigXmlFromLocalFile reverses
                    // it with FromBase64.
                    xml = ObjectXmlSerializationHelper<FieldConfig>.ToBase64(xml);
                    outputFile.Write(xml);
                    success = true;
                }
                catch
                {
                }
                finally
                {
                    outputFile.Close();
                }
            }
        } catch {
          // do nothing
        }
      }
      return success;

    }

    /// <summary>
    /// Returns the existing singleton object, or null if no initialise method has been called
    /// </summary>
    /// <param name="checkReload">true to check if the file has been modified and reload</param>
    /// <returns>a singleton instance of the FieldConfig class</returns>
    public static FieldConfig getInstance(bool checkReload = true) {
      // With checkReload, the base class decides whether the file changed and may hand back a new
      // object; reassigning reruns post-serialisation processing.
      if (checkReload) {
        FieldConfig tmp = (FieldConfig)Config.checkInstance(Instance);
        if (tmp != Instance) {
          FieldConfig.Instance = tmp;
        }
      } else if(Instance == null) {
        throw new Exception("You must call initConfig before accessing any of its members");
      } 

      return Instance;
    }

    /// <summary>
    /// For each data definition flagged AutoAddProperties, adds one ApiProperty per site-level
    /// property definition sharing one of its group names.
    /// </summary>
    private void addAutoProperties() {
      ApiProperty apiProperty;
      PropertyGroup tempPropertyGroup;

      foreach(ApiMethodDefinition method in MethodDefinitions.Values) {

        foreach(ApiDataDefinition dataDef in method.DataDefinitions) {

          // Definitions with no group names get nothing added automatically.
          if(dataDef.AutoAddProperties && dataDef.GroupNames != null
              && dataDef.GroupNames.Length > 0) {

            foreach(string groupName in dataDef.GroupNames) {

              foreach(PropertyDefinition definition in PropertyDefinitions.Definitions) {

                if(definition.GroupNames != null) {

                  foreach(string groupName2 in definition.GroupNames) {

                    if(groupName.Equals(groupName2)) {

                      apiProperty = new ApiProperty();
                      apiProperty.Name = definition.Name;
                      apiProperty.PropertyDefinition = definition;
                      apiProperty.GroupNames = new string[] { groupName };
                      apiProperty.Groups = new PropertyGroupList();

                      // An unknown group name falls back to the shared default group, which is
                      // added uncloned, unlike a found group.
                      tempPropertyGroup = this.PropertyGroups.Find(groupName);
                      if(tempPropertyGroup != null) {
                        apiProperty.Groups.Add(tempPropertyGroup.Clone());

                      } else {
                        apiProperty.Groups.Add(this.PropertyGroups.DefaultGroup);

                      }

                      dataDef.Properties.Add(apiProperty);
                      // Stops at the first matching group name of this definition, so a definition
                      // listing the same group twice is added only once per data group.
                      break;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Loads the field_config.xml and sets the ApplicationDir
    /// </summary>
    /// <returns>Loaded Config Object</returns>
    public override Config load() {
      // The base loader returns a new deserialised object; instance-only settings are copied onto
      // it.
      FieldConfig config = base.load() as FieldConfig;
      if (config != null) {
        config.ApplicationDir = ApplicationDir;
        config.IsMergeFileFormat = IsMergeFileFormat;
      }

      // Runs even when the cast gave null, so a failed load throws here rather than returning
      // null.
      config.addAutoProperties();
      return config;
    }

    public bool isValidMethod(string methodName) {
      
      bool valid = false;
      if(m_methodDefinitions.findDataDefinitionSet(methodName) != null) {
        valid = true;
      }
      return valid;
    }

 

    /// <summary>
    /// Builds a per-data-definition group list that always starts with a clone of the site default
    /// group, then adds clones of each named site group.
    /// </summary>
    private PropertyGroupList getDataDefPropertyGroups(ApiDataDefinition dataDef) {
      PropertyGroupList list = new PropertyGroupList();
      list.Add( this.PropertyGroups.DefaultGroup.Clone()  );
      list.DefaultGroupName = this.PropertyGroups.DefaultGroupName;

      if(dataDef != null && dataDef.GroupNames != null) {
        foreach(string groupName in dataDef.GroupNames) {
          PropertyGroup theGroup = this.PropertyGroups.Find(groupName);
          // The Contains test compares against clones already in the list, so it does not stop a
          // name repeated in GroupNames from being added again.
          if(theGroup != null && !list.Values.Contains(theGroup)) {
            list.Add(theGroup.Clone());
          }
        }
      }
      return list;
    }

    /// <summary>
    /// Links every loaded element back to its parent, and drops method definitions that have no
    /// data definitions.
    /// </summary>
    public void performPostSerialisationProcessing() {

      // initialise the Property Filters with their parents 
      // Property Filters need to be before the method definitions
      // because their parent may point to an element that has filters in the configuration file
      if(this.PropertyFilters != null) {
        foreach(PropertyFilter theFilter in this.PropertyFilters.Values) {
          theFilter.Parent = this;
        }
      }

      if(this.PropertyModifiers != null) {
        foreach(PropertyModifier theModifier in this.PropertyModifiers.Values) {
          theModifier.Parent = this;
        }
      }

      // do this for all of the method definitions
      if(this.MethodDefinitions != null) {

        // Removals are collected and applied after the loop because the dictionary cannot be
        // modified while it is enumerated.
        List<ApiMethodDefinition> methodDefinitionsToRemove = new List<ApiMethodDefinition>();

        // do this for all of the method definitions
        foreach (ApiMethodDefinition methodDefinition in MethodDefinitions.Values) {

          if (methodDefinition.DataDefinitions == null || methodDefinition.DataDefinitions.Length == 0) {
            // data definitions are required, remove this method definition
            methodDefinitionsToRemove.Add(methodDefinition);
            continue;
          }

          methodDefinition.Parent = this;
          foreach (ApiDataDefinition dataDefinition in methodDefinition.DataDefinitions) {
            dataDefinition.Parent = methodDefinition;

            if (dataDefinition.PropertyGroups != null) {
              foreach (PropertyGroup propertyGroup in dataDefinition.PropertyGroups.Values) {
                propertyGroup.Parent = dataDefinition;
              }
            }

            if (dataDefinition.Properties != null) {
              foreach (ApiProperty propertyGroup in dataDefinition.Properties.Values) {
                propertyGroup.Parent = dataDefinition;
              }
            }

            if (dataDefinition.RankMaximums != null) {
              foreach (RankMaximum rankMaximum in dataDefinition.RankMaximums.Values) {
                rankMaximum.Parent = dataDefinition;
              }
            }

            
            // Every data definition shares the site-level DateRestrictions collection, not a copy.
            dataDefinition.DateRestrictions = DateRestrictions;
          }
        }

        // Entries are removed by CodeName, while MethodDefinitionsForXml adds them under
        // MethodName; the two must match for removal to take effect.
        foreach (ApiMethodDefinition tempMethodDef in methodDefinitionsToRemove) {
          // remove this method definition
          MethodDefinitions.Remove(tempMethodDef.CodeName);
        }
      }
    }

    #endregion


    /// <summary>
    /// Retrieves an XML string from the URL provided
    /// </summary>
    /// <param name="url">URL to the field configuration</param>
    /// <returns>XML string representing the field configuration</returns>
    private static string getConfigXmlFromUrl(string url, bool enableHttpCompression, bool enableLanOverride, IWebProxy proxy, CookieContainer cookieContainer) {
      // The response is left unclosed in finally; only the reader and stream are closed, and
      // closing the response stream releases the connection.
      string ret = string.Empty;
      HttpWebRequest httpWebRequest = null;
      HttpWebResponse httpWebResponse = null;
      Stream httpResponseStream = null;
      StreamReader streamReader = null;

      try {
        httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
        httpWebRequest.Method = "GET";

        if (enableHttpCompression) {
          // Only requests compression; getResponseStream decides how to decode from the
          // Content-Encoding the server actually sent.
          httpWebRequest.Headers.Add("Accept-Encoding", string.Format("{0}, {1}", "GZIP", "DEFLATE"));
        }

        //Used to communicate between clients on the same LAN
        if (enableLanOverride || proxy != null) {
          // A supplied proxy is always applied; with enableLanOverride set, a null proxy sends the
          // request directly instead of through the default proxy.
          httpWebRequest.Proxy = proxy;
        }

        // Provide remote connection cookies
        if (cookieContainer != null) {
          httpWebRequest.CookieContainer = cookieContainer;
        }

        // Get the response
        httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

        // Get the response stream
        httpResponseStream = getResponseStream(httpWebResponse);

        // Create a reader
        streamReader = new StreamReader(httpResponseStream);

        // Read the response string
        ret = streamReader.ReadToEnd();
      }
      finally {
        if (streamReader != null) {
          streamReader.Close();
        }

        if (httpResponseStream != null) {
          httpResponseStream.Close();
        }
      }

      return ret;
    }

    /// <summary>
    /// Reads the Base64 cache written by saveConfig and returns decoded XML, or an empty string
    /// when the file is empty or reading fails.
    /// </summary>
    private static string getConfigXmlFromLocalFile(string fileName) {
      string ret = string.Empty;


      // Create a reader
      using(StreamReader sr = new StreamReader(fileName)) {
      
        try{
          ret = sr.ReadToEnd();
        } catch {
          

        } finally {
          sr.Close();
        }
      }

      if(!string.IsNullOrEmpty(ret)) {
        ret = ObjectXmlSerializationHelper<FieldConfig>.FromBase64(ret);
      }
      
      return ret;
    }

    private static Stream getResponseStream(HttpWebResponse response) {

      // DEFLATE is tested before GZIP, so a header naming both is decoded as deflate.
      if (response.ContentEncoding.ToUpper().Contains("DEFLATE")) {
        return new System.IO.Compression.DeflateStream(response.GetResponseStream(),
          System.IO.Compression.CompressionMode.Decompress);
      } 
      if (response.ContentEncoding.ToUpper().Contains("GZIP")) {
        return new System.IO.Compression.GZipStream(response.GetResponseStream(),
          System.IO.Compression.CompressionMode.Decompress);
      }
      // A 500 response is still decoded as deflate when no encoding is declared, but GetResponse
      // normally throws before a 500 reaches here.
      if (response.StatusCode == HttpStatusCode.InternalServerError) {
        // Check for compression anyway
        return new System.IO.Compression.DeflateStream(response.GetResponseStream(),
          System.IO.Compression.CompressionMode.Decompress);
      }
      return response.GetResponseStream();
    }


    #region Implementation of IElement
    /// <summary>
    /// Not Used
    /// </summary>
    [XmlIgnore]
    public Version VersionIntroduced {
      get {
        // Always reports 4.0; the setter discards values so the interface can be satisfied without
        // storing anything.
        return new Version("4.0");
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlIgnore]
    public Version VersionAltered {
      get {
        return null;
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlIgnore]
    public Version VersionRequired {
      get {
        return null;
      }
      set {
      }
    }

    /// <summary>
    /// Returns the product name to query
    /// </summary>
    [XmlAttribute("product")]
    public string Product {
      get {
        return m_product;
      }
      set {
        m_product = value;
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlAttribute("clientType")]
    public string ClientType {
      get {
        return null;
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    public bool ClientTypePermitted(string clientType) {
      return true;
    }


    /// <summary>
    /// Not Used
    /// </summary>
    [XmlIgnore]
    public IElement Parent {
      get {
        return null;
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlIgnore]
    public bool? Hidden {
      get {
        return new bool?(false);
      }
      set {

      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlAttribute("hidden")]
    public bool HiddenForXml {
      get {
        return false;
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlAttribute("singleDateOnly")]
    public bool SingleDateOnlyForXml {
      get {
        return false;
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlIgnore]
    public bool? SingleDateOnly {
      get {
        return new bool?(false);
      }
      set {
      }
    }

    /// <summary>
    /// Always null so the site root carries no date restriction name of its own.
    /// </summary>
    [XmlAttribute("dateRestriction")]
    public string DateRestrictionName {
      get {
        return null;
      }
      set {
      }
    }

    /// <summary>
    /// Not Used
    /// </summary>
    [XmlAttribute("category")]
    public string Category {
      get {
        return null;
      }
      set {
      }
    }
    #endregion

    #region IConfig Members

    /// <summary>
    /// Set the location of the xml configuration. This is an 
    /// internal parameter and does not map to the XML file
    /// </summary>
    [XmlIgnore]
    public string ApplicationDir {
      get {
        return m_applicationDir;
      }
      set {
        m_applicationDir = value;
      }
    }

    #endregion

    #region public members
    /// <summary>
    /// Gets the version of the XML configuration file
    /// </summary>
    [XmlIgnore]
    public Version Version {
      get {
        return this.m_version;
      }
    }


    /// <summary>
    /// Gets or sets the Site level Property Definitions
    /// </summary>
    public PropertyDefinitionList<PropertyDefinition> PropertyDefinitions {
      get {
        return m_propertyDefinitions;
      }
      set {
        m_propertyDefinitions = value;
      }
    }

    /// <summary>
    /// Gets or sets the Site level Property Groups
    /// </summary>
    public PropertyGroupList PropertyGroups {
      get {
        return m_propertyGroups;
      }
      set {
        m_propertyGroups = value;
      }
    }

    /// <summary>
    /// Gets or sets the Site level Property Modifiers
    /// </summary>
    public PropertyModifierList PropertyModifiers {
      get {
        return m_propertyModifiers;
      }
      set {
        m_propertyModifiers = value;
      }
    }

    /// <summary>
    /// Site level identifiers
    /// </summary>
    public ApiIdentifierList ApiIdentifiers {
      get;
      set;
    }

    /// <summary>
    /// The site level DateRestrictions collection
    /// </summary>
    public DateRestrictionSetList DateRestrictions {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the Site level Property Filters
    /// </summary>
    public PropertyFilterList PropertyFilters {
      get {
        return m_propertyFilters;
      }
      set {
        m_propertyFilters = value;
      }
    }

    /// <summary>
    /// Gets or Sets the Method Definitions
    /// </summary>
    [XmlIgnore]
    public ApiMethodDefinitionSet MethodDefinitions {
      get {
        return this.m_methodDefinitions;
      }
      set {
        this.m_methodDefinitions = value;
      }
    }

    /// <summary>
    /// Serialisation view of MethodDefinitions; the setter also propagates site-level lists onto
    /// every data definition.
    /// </summary>
    [XmlArray("MethodDefinitions")]
    [XmlArrayItem("MethodDefinition")]
    public ApiMethodDefinition [] MethodDefinitionsForXml {
      get {
        ApiMethodDefinition[] definitions = new ApiMethodDefinition[m_methodDefinitions.Count];
        int i = 0;
        
        foreach(ApiMethodDefinition definition in m_methodDefinitions.Values) {
          definitions[i] = definition;
          i++;
        }
        
        return definitions;
      }
      set {
        // The setter reads PropertyDefinitions, PropertyGroups, PropertyModifiers, PropertyFilters
        // and ApiIdentifiers, so those elements must be deserialised before MethodDefinitions or
        // the data definitions receive nulls.
        m_methodDefinitions = new ApiMethodDefinitionSet(value.Length);
        
        for(int i = 0; i < value.Length; i++) {
          ApiMethodDefinition definition = value[i];
          // A duplicate MethodName throws from the dictionary Add and fails the whole load.
          m_methodDefinitions.Add(definition.MethodName, definition);

          string methodCategory = definition.Category;

          // A method definition without DataDefinitions throws here, before post-serialisation
          // processing can remove it.
          foreach(var dataDef in definition.DataDefinitions) {
            // A data definition inherits its method's category only when it has none of its own.
            if(string.IsNullOrEmpty(dataDef.Category) && !string.IsNullOrEmpty(methodCategory)) {
              dataDef.Category = methodCategory;
            }

            dataDef.updatePropertyCategories();

            dataDef.PropertyDefinitions = this.PropertyDefinitions;
            dataDef.PropertyGroups = this.getDataDefPropertyGroups(dataDef);
            dataDef.PropertyModifiers = this.PropertyModifiers;
            dataDef.PropertyFilters = this.PropertyFilters;
            dataDef.ApiIdentifiers = this.ApiIdentifiers;
          }
        }
      }
    }




    /// <summary>
    /// Gets or sets The XML Version
    /// </summary>
    [XmlAttribute("version")]
    public string VersionForXml {
      get {
        // Only major.minor is written, so a version with more parts is truncated on save; reading
        // it before a version is set throws.
        return m_version.ToString(2);
      }
      set {
        m_version = new Version(value);
      }
    }
    #endregion
  }
}
