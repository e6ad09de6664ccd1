/*
 * Exposes a remote SOAP service as ordinary typed methods. Each public operation passes its
 * arguments to the base class's Invoke under its own name and casts the first element of the
 * result array to its return type. SOAP faults go to ApiExceptionFactory, and WebException
 * failures are rethrown as ApiConnectionException. All calls on one instance share the ApiHeader
 * field, which is sent as a SOAP header, and one CookieContainer, so cookies the server sets on
 * one call, such as login, go back on later calls. GetWebRequest applies the stored timeout and
 * the compression flag to every outgoing HTTP request.
 */
using System;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.Exceptions;

namespace Sollavo.TalvelixApiClient {
    /// <summary>
    /// The "code" designer category keeps the designer from opening this class in design view. The
    /// binding attribute gives the binding name and XML namespace that the SOAP messages of every
    /// method below use.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "TalvelixApiServerSoap", Namespace = "http://localhost/TalvelixApi/TalvelixApi/")]
    public class ApiClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// This path is appended unchanged to the base URL given to the constructor. A base URL
        /// ending in a slash therefore produces a double slash before this path.
        /// </summary>
        private const string SERVICE_QUERY = @"/TalvelixApi/Api.asmx";
        
        /// <summary>
        /// This must stay a public field with this exact name, because every
        /// SoapHeaderAttribute("ApiHeader") below finds the header value by that member name.
        /// Renaming it breaks header binding for all operations. Its value is whatever the caller
        /// assigns; heartBeat is the only operation that can also overwrite it from the response.
        /// </summary>
        public Sollavo.TalvelixApiCommon.ApiSoapHeader ApiHeader;
        /// <summary>
        /// Compression is off by default. GetWebRequest reads this flag for each request, so
        /// changing it affects the next call and not any call already under way.
        /// </summary>
        private bool m_enableHttpCompression = false;
        /// <summary>
        /// The value is in milliseconds: 600000 ms / 1000 / 60 = 10 minutes. It feeds both the
        /// overall Timeout in the constructor and ReadWriteTimeout in GetWebRequest.
        /// </summary>
        private int m_queryTimeout = 600000; // 10 minutes

        /// <summary>
        /// url is the server base without the service path. queryTimeout is in milliseconds, and
        /// null keeps the 10-minute default. Setting the base Timeout property after construction
        /// changes only the overall timeout, not ReadWriteTimeout, which always comes from
        /// m_queryTimeout.
        /// </summary>
        public ApiClient(string url, int? queryTimeout = null) {
            if(queryTimeout != null)
            {
                m_queryTimeout = queryTimeout.Value;
            }
            
            // For example, a base of "server" becomes "server/TalvelixApi/Api.asmx". No slash is
            // added or removed.
            Url = url + SERVICE_QUERY;
            // Timeout is the base class's overall limit on a single call, in milliseconds.
            Timeout = m_queryTimeout;


            // Without a cookie container, cookies returned by the server would not be sent on
            // later calls. This one container lives as long as the instance and is shared by every
            // method.
            CookieContainer = new System.Net.CookieContainer();
        }
        
        /// <summary>
        /// Each operation pairs SoapHeaderAttribute, which sends ApiHeader, with
        /// SoapDocumentMethodAttribute, which sets the SOAP action and the wrapped, literal message
        /// style. The string passed to Invoke must equal the C# method name, because Invoke looks
        /// up these attributes on the method of that name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/login", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void login(string username, string password) {
            // This operation has no return value, so a successful Invoke just returns. Failures
            // reach the caller only through the two catch blocks.
            try
            {
                this.Invoke("login", new object[] {
                    username,
                    password});
            }
            catch (SoapException e)
            {
                // If this factory call returns instead of throwing, the fault is swallowed and the
                // method returns normally. In methods with a return value, the caller then gets
                // the value retVal was initialised with.
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                // WebException covers transport-level failures, including the call running past
                // Timeout. The original exception is kept as the inner exception so its status and
                // response stay reachable.
                throw new ApiConnectionException(e);
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/validate", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        public string validate(string username, string password) {
            // This stays null when the SOAP fault branch runs and the factory call returns.
            string retVal = null;
            try
            {
                object[] results = this.Invoke("validate", new object[] {
                    username,
                    password});
                // A direct cast throws InvalidCastException if the server returns a non-string. A
                // null result passes through as null.
                retVal = ((string)(results[0]));
            }
             catch (SoapException e)
             {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/loginHashed", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void loginHashed(string username, string passwordHash) {
            try
            {
                // The hash is sent as given. This method only forwards it, like login does with
                // the plain password.
                this.Invoke("loginHashed", new object[] {
                        username,
                        passwordHash});
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/logout", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void logout() {
            try
            {
                // An empty argument array is used for operations that take no parameters. The
                // header and cookies still go with the request.
                this.Invoke("logout", new object[0]);
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/emulateUserAccount", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string emulateUserAccount(string authenticatedUsername, string emulatedUsername, bool refresh) {
            // Unlike validate, the fallback here is String.Empty rather than null. A caller
            // reaching the fault path without an exception gets "".
            String retVal = String.Empty;
            try
            {
                // The three arguments are serialized in this order. The order must match the
                // parameter list of the method, because Invoke maps the array by position.
                object[] results = this.Invoke("emulateUserAccount", new object[] {
                        authenticatedUsername,
                        emulatedUsername,
                        refresh});
                retVal = ((string)(results[0]));
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getEmulatedUsernames", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Collections.Generic.List<string> getEmulatedUsernames() {
            System.Collections.Generic.List<string> retVal = null;
            try
            {
                object[] results = this.Invoke("getEmulatedUsernames", new object[0]);
                // The cast needs the deserialized result to be a List<string>. Any other type
                // throws InvalidCastException.
                retVal = ((System.Collections.Generic.List<string>)(results[0]));
            }
             catch (SoapException e)
             {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getData", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        public Query getData(Query query) {
            Query retVal = null;
            try {
                // The Query argument goes out in the request, and a Query read from the response
                // is returned. Callers should use the return value for the results.
                object[] results = this.Invoke("getData", new object[] {
                                    query});
                retVal = ((Query)(results[0]));
            } catch ( SoapException e)
              {
                  ApiExceptionFactory.throwExceptionFromSoap(e);
              }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getDataUpdateDates", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataUpdateInfoList getDataUpdateDates() {
            // The fallback is null, so callers must handle null for a swallowed fault or a null
            // server result.
            DataUpdateInfoList retVal = null;
            try {
                object[] results = this.Invoke("getDataUpdateDates", new object[0]);
                retVal = ((DataUpdateInfoList)(results[0]));
            } catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getDataUpdateDatesForType", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Obsolete()]
        public DataUpdateInfoList getDataUpdateDatesForType(DataType updateType) {
            DataUpdateInfoList retVal = null;
            try {
                object[] results = this.Invoke("getDataUpdateDatesForType", new object[] {
                                    updateType});
                retVal = ((DataUpdateInfoList)(results[0]));
            }
             catch (SoapException e) {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getDataUpdateDatesFromQuery", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DataUpdateInfoList getDataUpdateDatesFromQuery(DataUpdateQuery updateQuery) {
            DataUpdateInfoList retVal = null;
             try {
                 object[] results = this.Invoke("getDataUpdateDatesFromQuery", new object[] {
                                    updateQuery});
                // Same pattern as getDataUpdateDates, but the request carries the DataUpdateQuery
                // argument.
                retVal = ((DataUpdateInfoList)(results[0]));
             }
             catch (SoapException e)
             {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getUserEmail", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getUserEmail() {
            string retVal = null;
            try {
                object[] results = this.Invoke("getUserEmail", new object[0]);
                // Unlike the other string operations, "as" yields null for a non-string result
                // instead of throwing.
                retVal = (results[0] as string);
            } catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getApiVersion", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApiVersion getApiVersion() {
            ApiVersion retVal = null;
            try {
                object[] results = this.Invoke("getApiVersion", new object[0]);
                retVal = ((ApiVersion)(results[0]));
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getLatestDataDate", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DateTime? getLatestDataDate() {
            DateTime? retVal = null;
            try {
                object[] results = this.Invoke("getLatestDataDate", new object[0]);
                // Casting to DateTime? turns a null result into null and a boxed DateTime into a
                // value. Any other type throws InvalidCastException.
                retVal = ((System.DateTime?)(results[0]));
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getEarliestDataDate", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DateTime? getEarliestDataDate() {
            DateTime? retVal = null;
            try {
                object[] results = this.Invoke("getEarliestDataDate", new object[0]);
                retVal = ((System.DateTime?)(results[0]));
            } catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getLatestIntradayDataDate", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DateTime? getLatestIntradayDataDate() {
            // System.Nullable<System.DateTime> is the same type as DateTime? in the sibling
            // methods.
            System.Nullable<System.DateTime> retVal = null;
            try {
                object[] results = this.Invoke("getLatestIntradayDataDate", new object[0]);
                retVal = ((System.DateTime?)(results[0]));
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getLatestDataPublishDate", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DateTime? getLatestDataPublishDate() {
            DateTime? retVal = null;
            try {
                object[] results = this.Invoke("getLatestDataPublishDate", new object[0]);
                retVal = ((System.DateTime?)(results[0]));
            } catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getHasPermission", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool getHasPermission(string category) {
            bool retVal = false;
            try {
                object[] results = this.Invoke("getHasPermission", new object[] {
                                    category});
                // Unboxing a null result to bool throws NullReferenceException. So this method,
                // and the other bool operations below, assume the server always returns a value.
                retVal = ((bool)(results[0]));
            }
            catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getPermissionedCategories", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] getPermissionedCategories(string[] categories) {
            // The empty-array fallback applies only on the swallowed-fault path. A null result
            // from the server still returns null.
            string[] retVal = new string[0];
            try {
                object[] results = this.Invoke("getPermissionedCategories", new object[] {
                                    categories});
                // The category array is sent as one argument. The response array is returned as
                // deserialized and may differ in length or order from the input.
                retVal = ((string[])(results[0]));
            } catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getClientType", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getClientType() {
            string retVal = null;
            try {
                object[] results = this.Invoke("getClientType", new object[0]);
                retVal = ((string)(results[0]));
            }
            catch (SoapException e)
            {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/getClientDataVisibility", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool getClientDataVisibility() {
            bool retVal = false;
            try {
                object[] results = this.Invoke("getClientDataVisibility", new object[0]);
                retVal = ((bool)(results[0]));
            }
             catch (SoapException e)
             {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/canEmulateFromCurrentLocation", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool canEmulateFromCurrentLocation() {
            bool retVal = false;
            try {
                object[] results = this.Invoke("canEmulateFromCurrentLocation", new object[0]);
                retVal = ((bool)(results[0]));
            }
             catch (SoapException e)
             {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        /// <summary>
        /// Direction InOut is set only on this operation. ApiHeader is sent and then replaced by
        /// the header in the response, so after a successful heartBeat the field can hold a value
        /// the server supplied.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/heartBeat", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool heartBeat() {
            bool retVal = false;
            try {
                object[] results = this.Invoke("heartBeat", new object[0]);
                retVal = ((bool)(results[0]));
            }
             catch (SoapException e)
             {
                 ApiExceptionFactory.throwExceptionFromSoap(e);
             }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
            return retVal;
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("ApiHeader")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost/TalvelixApi/TalvelixApi/clearDataCache", RequestNamespace = "http://localhost/TalvelixApi/TalvelixApi/", ResponseNamespace = "http://localhost/TalvelixApi/TalvelixApi/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void clearDataCache() {
            try {
                // Like logout, this only sends the request, with no arguments, and returns nothing
                // on success.
                this.Invoke("clearDataCache", new object[0]);
            } catch (SoapException e) {
                ApiExceptionFactory.throwExceptionFromSoap(e);
            }
            catch (System.Net.WebException e) 
            {
                throw new ApiConnectionException(e);
            }
        }

        /// <summary>
        /// The setting is read in GetWebRequest for each request, so it can be toggled between
        /// calls on the same instance.
        /// </summary>
        public bool EnableHttpCompression
        {
            get
            {
                return m_enableHttpCompression;
            }

            set
            {
                m_enableHttpCompression = value;
            }
        }


        /// <summary>
        /// The base class calls this for every operation. The cast assumes the base returns an
        /// HttpWebRequest, which holds for http and https URLs and throws InvalidCastException for
        /// other schemes.
        /// </summary>
        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)base.GetWebRequest(uri);
            
            // ReadWriteTimeout limits reading and writing the request and response streams,
            // separately from the overall Timeout set in the constructor. Both use m_queryTimeout
            // here.
            request.ReadWriteTimeout = m_queryTimeout;
            
            //It is recommended for web services to not use persistent-connections.
            request.KeepAlive = false;

            if (m_enableHttpCompression)
            {
                // The header value is the single string "GZIP, DEFLATE", offering both encodings
                // to the server.
                request.Headers.Add("Accept-Encoding", String.Format("{0}, {1}", 
                    "GZIP", 
                    "DEFLATE"));

                // When compression is on, the wrapper object built around the request is what the
                // base class uses, not the plain request.
                return new Sollavo.Util.Web.HttpCompression.HttpWebRequestCompressed(request);
            }
            else
            {
                // Without compression, no Accept-Encoding header is added and the configured
                // request is used as is.
                return request;
            }
        }
    }
}
