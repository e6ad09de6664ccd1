/*
 * Chooses a web proxy for API connections and then runs a caller-supplied connection action in a
 * retry loop. The proxy type comes from the platform's last login details in integration mode, or
 * from the local config flags otherwise. The chosen setup may yield a ';'-separated list of proxy
 * addresses. InitialiseConnection steps through that list with m_addressPosition when a connection
 * fails. The loop also retries once with HTTP compression turned off, or prompts the user for
 * proxy credentials, depending on the text of the failure. Credentials that are built are stored
 * in an AppDomain slot, where later setups in the same process pick them up. All diagnostics go
 * out through the LogMessage and LogError events and are dropped when nothing subscribes.
 */
using System;
using System.Text;
using System.Net;
using Sollavo.Util.Web.AutoProxy;
using Sollavo.TalvelixClientCommon;
using System.Security.Authentication;
using Caldera.ShellHandler;
using NSpring.Logging;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// This class represents an proxy helper. 
    /// </summary>
    public class ProxyHelper : IProxyHelper
    {
        /// <summary>
        /// The connection attempt run by InitialiseConnection; any exception it throws is sorted by
        /// its message text to decide between retry, failover, prompting or giving up.
        /// </summary>
        public delegate void InitialisationAction(object data);
        public delegate void LogMessageEventHandler(Level logLevel, string message);
        public delegate void LogErrorEventHandler(Exception ex);

        /// <summary>
        /// Order matters: InitialiseConnection loops while the state is below Pass, so Start,
        /// Prompt and FailOver retry, and Pass, Failed and Cancelled end the loop.
        /// </summary>
        public enum ApiWebServiceInitState
        {
            Start = 1,
            Prompt = 2,
            FailOver = 3,
            Pass = 4,
            Failed = 5,
            Cancelled = 6
        }

        public enum ApiWebServiceProxyType
        {
            None = 0,
            Default = 1,
            ForceNoProxy = 2,
            ManualHttpProxy = 3,
            ManualPacFile = 4
        }

        /// <summary>
        /// AppDomain data key for the CredentialCache built by setCredentials; every ProxyHelper in
        /// the same AppDomain reads and overwrites the same slot.
        /// </summary>
        private const string PROXY_CREDENTIALS = "PROXY_CREDENTIALS";
        /// <summary>
        /// Separator for proxy address lists, so "a:8080;b:8080" becomes two failover candidates.
        /// </summary>
        private const char URI_SEP_CHAR = ';';

        public event LogMessageEventHandler LogMessage;
        public event LogErrorEventHandler LogError;

        /// <summary>
        /// A null value means the proxy is unset, and ProxyAddress then reports the system default
        /// proxy's address instead.
        /// </summary>
        private IWebProxy m_proxy;
        private string m_proxyUser;
        private string m_proxyPassword;
        private string m_proxyDomain;
        private InitialisationAction m_initAction;
        private ApiWebServiceInitState m_currentState = ApiWebServiceInitState.Start;
        /// <summary>
        /// Shared configuration object; InitialiseConnection may switch its EnableHttpCompression
        /// off at runtime.
        /// </summary>
        private RtdLocalConfig m_rtdLocalConfig;
        /// <summary>
        /// Candidate proxy addresses from the last manual or PAC setup; null until a setup finds a
        /// non-empty address string.
        /// </summary>
        private string[] m_addresses;
        /// <summary>
        /// Index of the address in use. It starts at zero, equals m_addresses.Length once every
        /// address has failed, and returns to zero when the proxy is set up again after that.
        /// </summary>
        private int m_addressPosition;
        /// <summary>
        /// Created lazily and only in integration mode; outside that mode the LoginFactory property
        /// returns null.
        /// </summary>
        private RtdLoginFactory m_loginFactory;
        /// <summary>
        /// Filled only by setUpCalderaProxy; CurrentProxyType reads it, so it must be refreshed
        /// before the proxy type is evaluated.
        /// </summary>
        private ILoginDetails m_loginDetails;

        /// <summary>
        /// Uses the given config as is, without reloading the config file.
        /// </summary>
        public ProxyHelper(InitialisationAction initAction, RtdLocalConfig instance)
        {
            m_rtdLocalConfig = instance;
            m_initAction = initAction;
        }
   
        /// <summary>
        /// init() reloads the config file whenever it exists, which replaces the shared
        /// RtdLocalConfig instance for the whole process; Instance then supplies a default-valued
        /// object if the file is missing.
        /// </summary>
        public ProxyHelper(InitialisationAction initAction)
        {
            RtdLocalConfig.init();
            m_rtdLocalConfig = RtdLocalConfig.Instance;
            m_initAction = initAction;
        }

        /// <summary>
        /// Non-null only when IsIntegrationMode is true, which is the only mode in which SetupProxy
        /// calls setUpCalderaProxy, the one reader of this property.
        /// </summary>
        private RtdLoginFactory LoginFactory
        {
            get
            {
                if (m_loginFactory == null && m_rtdLocalConfig.IsIntegrationMode) 
                {
                    m_loginFactory = new RtdLoginFactory();
                }
                return m_loginFactory;
            }
        }

        public IWebProxy Proxy
        {
            get { return m_proxy; }
            set { m_proxy = value; }
        }

        /// <summary>
        /// Returns an empty string if the system proxy is not defined
        /// </summary>
        public string ProxyAddress
        {
            // A null Proxy falls back to the system default proxy, a WebProxy gives its own
            // address, and any other IWebProxy type yields an empty string; setCredentials builds
            // its Uri from this value.
            get
            {
                WebProxy wProxy = null;

                if (Proxy == null)
                {
                    wProxy = GetDefaultWebProxy;
                }
                else if (Proxy is WebProxy)
                {
                    wProxy = (WebProxy)Proxy;
                }

                if (wProxy != null &&  wProxy.Address != null)
                {
                    return wProxy.Address.OriginalString;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the default web proxy from the system
        /// </summary>
        public WebProxy GetDefaultWebProxy
        {
            // Returns the process-wide proxy selection cast to WebProxy.
            get
            {
                return (WebProxy)GlobalProxySelection.Select;
            }
        }

        public ApiWebServiceProxyType CurrentProxyType
        {
            // In integration mode, no platform login (no m_loginDetails) means Default. DoNotUseProxy
            // outranks the manual proxy, and unset flags mean Default.
            get
            {
                // This value is recomputed on every read. Outside integration mode the flags only
                // count when EnableLanOverride is on, and NoProxy outranks ManualProxy, which
                // outranks ManualPac. For example, with the override on, EnableNoProxy true and
                // EnableManualProxy true, the result is ForceNoProxy. ManualPacFile can only arise
                // outside integration mode.
                ApiWebServiceProxyType pType = ApiWebServiceProxyType.Default;
                if (m_rtdLocalConfig.IsIntegrationMode)
                {
                    if (m_loginDetails != null && m_loginDetails.DoNotUseProxyEnabled.HasValue && m_loginDetails.DoNotUseProxyEnabled.Value)
                    {
                        pType = ApiWebServiceProxyType.ForceNoProxy;
                    }
                    else if (m_loginDetails != null && m_loginDetails.ManualProxyEnabled.HasValue)
                    {
                        if (m_loginDetails.ManualProxyEnabled.Value)
                        {
                            pType = ApiWebServiceProxyType.ManualHttpProxy;
                        }
                    }
                }
                else
                {
                    if (m_rtdLocalConfig.EnableLanOverride)
                    {
                        if (m_rtdLocalConfig.EnableNoProxy)
                        {
                            pType = ApiWebServiceProxyType.ForceNoProxy;
                        }
                        else if (m_rtdLocalConfig.EnableManualProxy)
                        {
                            pType = ApiWebServiceProxyType.ManualHttpProxy;
                        }
                        else if (m_rtdLocalConfig.EnableManualPac)
                        {
                            pType = ApiWebServiceProxyType.ManualPacFile;
                        }
                    }
                }

                return pType;
            }
        }

        public string ProxyUser
        {
            get { return m_proxyUser; }
        }

        public string ProxyDomain
        {
            get { return m_proxyDomain; }
        }

        /// <summary>
        /// Ascertains the correct proxy address to use and attaches it to application proxy address.
        /// If proxy address is not supplied we use the default or the supplied network credentials.
        /// </summary>
        private void setUpWelmedexProxy()
        {
            // Stays empty when no manual address or PAC result is found, which sends the flow to
            // the default web proxy below.
            string proxyAddressStr = string.Empty;

            switch (CurrentProxyType)
            {
                // Default leaves Proxy as it is and sets no credentials here.
                case ApiWebServiceProxyType.Default:
                    OnLogMessage(Level.Info, "Using Proxy & credentials from IE");
                    break;

                case ApiWebServiceProxyType.ForceNoProxy:
                    Proxy = null;
                    OnLogMessage(Level.Info, "Using NO Proxy");
                    break;

                case ApiWebServiceProxyType.ManualHttpProxy:
                case ApiWebServiceProxyType.ManualPacFile:
                    {
                        // Both manual cases share the list handling below, and only the source of
                        // the address string differs.
                        if (CurrentProxyType == ApiWebServiceProxyType.ManualHttpProxy)
                        {
                            OnLogMessage(Level.Info, "Checking Manual Proxy setting");
                            if (!String.IsNullOrEmpty(m_rtdLocalConfig.HttpProxyAddress))
                            {
                                proxyAddressStr = m_rtdLocalConfig.HttpProxyAddress;
                                OnLogMessage(Level.Info, String.Format("Using Manual Proxy: {0}", proxyAddressStr));
                            }
                            else
                            {
                                OnLogMessage(Level.Warning, "No manual HttpProxyAddress set in RTD config file.");
                            }
                        }
                        else
                        {
                            try
                            {
                                OnLogMessage(Level.Info, "Checking Proxy from PAC file");
                                if (!String.IsNullOrEmpty(m_rtdLocalConfig.PacUri))
                                {
                                    OnLogMessage(Level.Info, String.Format("Pac Uri: {0}", m_rtdLocalConfig.PacUri));
                                    // The PAC result is resolved for the configured API URL, and
                                    // it may hold several addresses that are split on ';' below.
                                    proxyAddressStr = AutoProxy.GetProxyForUrlUsingPac(m_rtdLocalConfig.ApiUrl, m_rtdLocalConfig.PacUri);
                                    OnLogMessage(Level.Info, String.Format("Uri(s) returned from Pac file: {0}", proxyAddressStr));
                                }
                                else
                                {
                                    OnLogMessage(Level.Warning, "No manual PacUri set in RTD config file.");
                                }
                            }
                            catch (AutoProxyException ex)
                            {
                                // Only AutoProxyException is caught; proxyAddressStr stays empty,
                                // so setup falls back to the default web proxy.
                                OnLogMessage(Level.Warning, "Error retrieving Uri from Pac file. See details below");
                                OnLogError(ex);
                            }
                        }
                        if (!String.IsNullOrEmpty(proxyAddressStr))
                        {
                            // The position is kept across setups, so a later setup resumes at the
                            // address failover last reached. It resets to 0 only when every
                            // address was used up: after 3 of 3 addresses failed, the position is
                            // 3 and it returns to 0.
                            m_addresses = proxyAddressStr.Split(URI_SEP_CHAR);
                            if (m_addressPosition >= m_addresses.Length)
                            {
                                m_addressPosition = 0;
                            }
                            OnLogMessage(Level.Info, String.Format("Set proxy Address {0}", m_addresses[m_addressPosition]));
                            Proxy = new WebProxy(m_addresses[m_addressPosition]);
                            // getStoredCredentials writes to m_proxy directly, so it must run
                            // after the WebProxy has been assigned.
                            getStoredCredentials();
                        }
                        else
                        {
                            // No credentials are applied on this fallback path.
                            Proxy = GetDefaultWebProxy;
                            OnLogMessage(Level.Info, "No proxy address found, using default web proxy");
                        }
                    }
                    break;
            }
        }

        private void setUpCalderaProxy()
        {
            // This refresh must come before the switch, because CurrentProxyType reads
            // m_loginDetails. In the ManualHttpProxy case below, m_loginDetails is non-null
            // because CurrentProxyType only returns that type when it is.
            m_loginDetails = LoginFactory.LastKnownLoginDetails;

            switch (CurrentProxyType)
            {
                case ApiWebServiceProxyType.Default:
                    OnLogMessage(Level.Info, "Using Proxy & credentials from IE");
                    break;

                case ApiWebServiceProxyType.ForceNoProxy:
                    Proxy = null;
                    OnLogMessage(Level.Info, "Using NO Proxy");
                    break;

                case ApiWebServiceProxyType.ManualHttpProxy:
                    string proxyAddressStr = string.Empty;
                    OnLogMessage(Level.Info, "Checking Manual Proxy setting");
                    if (!String.IsNullOrEmpty(m_loginDetails.Proxy))
                    {
                        proxyAddressStr = m_loginDetails.Proxy;
                        OnLogMessage(Level.Info, String.Format("Using Manual Proxy: {0}", proxyAddressStr));
                    }
                    else
                    {
                        OnLogMessage(Level.Warning, "No manual Proxy Address set configuration.");
                    }
                    if (!String.IsNullOrEmpty(proxyAddressStr))
                    {
                        m_addresses = proxyAddressStr.Split(URI_SEP_CHAR);
                        if (m_addressPosition >= m_addresses.Length)
                        {
                            m_addressPosition = 0;
                        }
                        OnLogMessage(Level.Info, String.Format("Set proxy Address {0}", m_addresses[m_addressPosition]));
                        Proxy = new WebProxy(m_addresses[m_addressPosition]);
                        getStoredCredentials();
                    }
                    else
                    {
                        Proxy = GetDefaultWebProxy;
                        OnLogMessage(Level.Info, "No proxy address found, using default web proxy");
                    }
                    break;
            }

            // Credentials from the login details replace whatever getStoredCredentials applied.
            // They need a non-empty ProxyAddress, since setCredentials parses it as a Uri.
            // ForceNoProxy leaves Proxy null and so skips this step.
            if (Proxy != null && !String.IsNullOrEmpty(ProxyAddress) && m_loginDetails != null && !String.IsNullOrEmpty(m_loginDetails.ProxyUserName))
            {
                m_proxyDomain = m_loginDetails.ProxyDomain;
                m_proxyUser = m_loginDetails.ProxyUserName;
                m_proxyPassword = m_loginDetails.ProxyPassword;
                setCredentials(m_proxyUser, m_proxyPassword, m_proxyDomain);
            }
        }

        /// <summary>
        /// Does not reset the failover position; see setUpWelmedexProxy for how a stale position is
        /// handled.
        /// </summary>
        public void SetupProxy()
        {
            if (m_rtdLocalConfig.IsIntegrationMode)
            {
                setUpCalderaProxy();
            }
            else
            {
                setUpWelmedexProxy();
            }
        }

        /// <summary>
        /// A function that manages connecting to the ApiService and setting up the module level ApiService,
        /// initialises the connection and encapsulates checks for proxy failover and any authentication that might be required.
        /// </summary>
        /// <param name="data">An object that represents the data required to successfully connection, i.e. the ApiVersion to use.</param>
        public void InitialiseConnection(object data)
        {
            OnLogMessage(Level.Info, "Initialising proxy connection");

            // The reset is needed because a state of Pass, Failed or Cancelled left by an earlier
            // call would stop the loop before any attempt is made.
            m_currentState = ApiWebServiceInitState.Start;
            SetupProxy();

            while (m_currentState < ApiWebServiceInitState.Pass)
            {
                OnLogMessage(Level.Info, String.Format("Attempting connection to TalvelixApi"));

                try
                {
                    if (m_currentState != ApiWebServiceInitState.Cancelled)
                    {
                        // Success on the first call ends the loop. Any exception is sorted by the
                        // catch block below, which either changes state and loops again or throws
                        // ProxyConnectionException.
                        m_initAction(data);
                        m_currentState = ApiWebServiceInitState.Pass;
                        OnLogMessage(Level.Info, "Proxy initialised successfully");
                    }
                    else
                    {
                        ProxyConnectionException ex = new ProxyConnectionException("Proxy authentication required. User has cancelled this request!");
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    OnLogMessage(Level.Info, String.Format("Proxy fail: {0}", m_currentState));

                    // Joining the inner exception messages lets the text checks below match errors
                    // that are wrapped inside other exceptions.
                    string message = getConcatenatedExceptionMessage(ex);
                    
                    // Check for Flash Support issues causing compression problems
                    if (message.Contains("Client found response content type of '', but expected 'text/xml'.\r\nThe request failed with an empty response.") ||
                        message.Contains("Bad Request") ||
                         message.Contains("Value cannot be null.\r\nParameter name: stream"))
                    {
                        // The retry happens only once, because the flag is now false and a repeat
                        // of the error falls through to the classification below. The change is
                        // made in memory and is not written to the config file here.
                        if (m_rtdLocalConfig.EnableHttpCompression)
                        {
                            OnLogMessage(Level.Info, "Compression doesn't appear to be working. Disabling compression and retrying!");
                            m_rtdLocalConfig.EnableHttpCompression = false;
                            continue;
                        }
                    }

                    // Check these exceptions where we should fail-over to default proxy
                    // If we haven't tried all of the addresses retrieved from Autoproxy
                    if ((!(ex is WebException) && !ex.GetType().ToString().Contains("ApiConnectionException")) ||
                        message.Contains("Web Service method name is not valid") ||
                        message.Contains("Not Found") ||
                        message.Contains("Internal Server Error") ||
                        message.Contains("Bad Gateway") ||
                        message.Contains("Server Unavailable") ||
                        message.Contains("Gateway Timeout") ||
                        message.Contains("The request failed with HTTP status 403: Forbidden") ||
                        message.Contains("Unable to connect to the remote server") ||
                        message.Contains("ConnectFailure"))
                    {
                        // Failover applies to any exception that is neither a WebException nor of
                        // a type whose name contains "ApiConnectionException", and also to the
                        // listed server and connection messages.
                        OnLogError(ex);
                        // With the addresses [A, B] at position 0, one failure moves to B, the
                        // next moves to the default web proxy at position 2, and a third fails
                        // outright because 2 is not below 2. So n addresses give n + 1 attempts.
                        // When there is no address list, the method fails at once.
                        if (m_addresses != null && m_addressPosition < m_addresses.Length)
                        {
                            OnLogMessage(Level.Info, String.Format("Proxy failed for Address {0}", m_addresses[m_addressPosition]));
                            m_addressPosition++;
                            if (m_addressPosition == m_addresses.Length)
                            {
                                Proxy = GetDefaultWebProxy;
                                OnLogMessage(Level.Info, "All failover proxies have been tried, using default web proxy");
                            }
                            else
                            {
                                OnLogMessage(Level.Info, String.Format("Set failover proxy Address {0}", m_addresses[m_addressPosition]));
                                Proxy = new WebProxy(m_addresses[m_addressPosition]);
                            }

                            m_currentState = ApiWebServiceInitState.FailOver;
                        }
                        else
                        {
                            m_currentState = ApiWebServiceInitState.Failed;
                            ProxyConnectionException proxyConnectionEx = new ProxyConnectionException(ex);
                            throw proxyConnectionEx;
                        }
                    }
                    else
                    {
                        // Check if user needs to be prompted for authentication
                        if (message.Contains("Proxy Authentication Required") ||
                            message.Contains("The ISA Server denied the specified Uniform Resource Locator (URL)"))
                        {
                            // With ForceNoProxy set, prompting cannot help, so the connection
                            // fails.
                            if (CurrentProxyType != ApiWebServiceProxyType.ForceNoProxy)
                            {
                                OnLogMessage(Level.Warning, "Proxy Authentication Required");
                                m_currentState = ApiWebServiceInitState.Prompt;
                                // On OK, the new credentials go onto the current Proxy and the
                                // loop retries in the Prompt state. This can prompt again on each
                                // retry until the connection succeeds or the user cancels.
                                if (setProxyPromptDetails())
                                {
                                    setCredentials(m_proxyUser, m_proxyPassword, m_proxyDomain);
                                }
                                else
                                {
                                    OnLogMessage(Level.Warning, "Proxy Authentication cancelled");
                                    // No further attempt is made; the caller gets an exception.
                                    m_currentState = ApiWebServiceInitState.Cancelled;
                                    throw new ProxyConnectionException("Proxy authentication required. User has cancelled this request!");
                                }
                            }
                            else
                            {
                                m_currentState = ApiWebServiceInitState.Failed;
                                throw new ProxyConnectionException(ex);
                            }
                        }
                        else
                        {
                            // Any other error ends the attempts here, and the caller gets it as
                            // in the exhausted failover branch.
                            m_currentState = ApiWebServiceInitState.Failed;
                            throw new ProxyConnectionException(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the InnerException chain, skips empty messages and joins the rest with single
        /// spaces. An outer "A" with an inner "B" gives "A B", and a null exception gives "".
        /// </summary>
        private string getConcatenatedExceptionMessage(Exception ex)
        {
            StringBuilder message = new StringBuilder();
            if (ex != null)
            {
                while(ex != null)
                {
                    if (!string.IsNullOrEmpty(ex.Message))
                    {
                        if (message.Length > 0)
                        {
                            message.Append(" ");
                        }
                        message.Append(ex.Message);
                    }
                    ex = ex.InnerException;
                }
            }
            return message.ToString();
        }

        private bool setProxyPromptDetails()
        {
            string details = String.Empty;
            bool cont = false;

            // A modal dialog owned by the active form; it gets this helper so it can read the
            // current proxy details.
            ProxyCredentials proxyForm = new ProxyCredentials(System.Windows.Forms.Form.ActiveForm, this);

            if (proxyForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_proxyUser = proxyForm.UserName;
                m_proxyPassword = proxyForm.Password;
                m_proxyDomain = proxyForm.Domain;
                details = String.Format("Captured prompted credentials: {0}, User:{1}, Domain:{2}", ProxyAddress, m_proxyUser, m_proxyDomain);
                cont = true;
            }
            else
            {
                // After a cancel, the user, password and domain fields are null.
                m_proxyUser = m_proxyPassword = m_proxyDomain = null;
                details = String.Format("Dialog for prompted credentials was cancelled");
            }

            OnLogMessage(Level.Info, details);

            return cont;
        }

        /// <summary>
        /// Requires m_proxy to be non-null, because both branches assign m_proxy.Credentials.
        /// </summary>
        private void getStoredCredentials()
        {
            OnLogMessage(Level.Info, "Checking if we have stored credentials");

            AppDomain domain = AppDomain.CurrentDomain;
            // The slot holds a value only after some setCredentials call in this AppDomain has
            // stored one.
            if (domain.GetData(PROXY_CREDENTIALS) != null)
            {
                try
                {
                    OnLogMessage(Level.Info, "Setting previously stored credentials");
                    CredentialCache cache = domain.GetData(PROXY_CREDENTIALS) as CredentialCache;
                    m_proxy.Credentials = cache;
                }
                catch
                {
                    OnLogMessage(Level.Warning, "Unable to retreive stored proxy credentials");
                }
            }
            //no credentials are stored 
            else
            {
                // Use the default credentials
                m_proxy.Credentials = CredentialCache.DefaultCredentials;
                OnLogMessage(Level.Info, "Using the users default credentials");
            }

        } //GetStoredCredentials

        /// <summary>
        /// Both callers pass the m_proxyUser, m_proxyPassword and m_proxyDomain fields. Proxy must
        /// be non-null and ProxyAddress must be a valid absolute URI string, because new Uri throws
        /// on an empty string.
        /// </summary>
        private void setCredentials(string userName, string password, string domain)
        {
            OnLogMessage(Level.Info, "Attempting to set the credentials");

            CredentialCache proxyCache = new CredentialCache();

            Uri proxyUri = new Uri(ProxyAddress);
            if (proxyUri != null)
            {
                if (!string.IsNullOrEmpty(userName))
                {
                    // Digest, Basic and the empty scheme get the credential without a domain,
                    // while the NTLM entry below carries the domain.
                    NetworkCredential nc = new NetworkCredential(userName, password);
                    proxyCache.Add(proxyUri, "Digest", nc);
                    proxyCache.Add(proxyUri, "Basic", nc);
                    proxyCache.Add(proxyUri, string.Empty, nc);

                    NetworkCredential nc1 = new NetworkCredential(userName, password, domain);
                    proxyCache.Add(proxyUri, "NTLM", nc1);

                    // Mono looks proxy credentials up under the address requested (the API url)
                    // rather than the proxy's, so they are kept under that address too.
                    Uri apiUri = new Uri(m_rtdLocalConfig.ApiUrl);
                    proxyCache.Add(apiUri, "Basic", nc);
                    proxyCache.Add(apiUri, "Digest", nc);
                    proxyCache.Add(apiUri, "NTLM", nc1);

                    Proxy.Credentials = proxyCache;

                    //store credentials for future use
                    try
                    {
                        AppDomain domainData = AppDomain.CurrentDomain;
                        // Stored so that later calls to getStoredCredentials, from any instance in
                        // this AppDomain, can reuse the cache.
                        domainData.SetData(PROXY_CREDENTIALS, proxyCache);
                    }
                    catch
                    {
                        OnLogMessage(Level.Warning, "Unable to store proxy credentials");
                    }
                    OnLogMessage(Level.Info, String.Format("Set credentials: {0}, User:{1}, Domain:{2}", proxyUri.OriginalString, m_proxyUser, m_proxyDomain));
                }
                else
                {
                    // Nothing is stored in the AppDomain slot on this path.
                    OnLogMessage(Level.Warning, "Setting the default credentials as user name is empty");
                    Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
            }
            else
            {
                OnLogMessage(Level.Warning, "Cannot set credentials as proxy uri is null");
            }
        }

        /// <summary>
        /// Both raisers are virtual, so a subclass can route logging elsewhere; without subscribers
        /// the entries are dropped.
        /// </summary>
        protected virtual void OnLogError(Exception ex)
        {
            if (LogError != null)
            {
                LogError(ex);
            }
        }

        protected virtual void OnLogMessage(Level logLevel, string message)
        {
            if (LogMessage != null)
            {
                LogMessage(logLevel, message);
            }
        }

    } //ProxyHelper
}
