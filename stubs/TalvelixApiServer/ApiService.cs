// Stand-in for the market-data API server: the web methods of /TalvelixApi/Api.asmx, each computed
// from the data folder and the request. Errors are thrown as the contract's exceptions; the
// transport turns them into SOAP faults through ApiExceptionFactory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.TalvelixApiCommon.Exceptions;

namespace TalvelixApiServer
{
    public class ApiService
    {

        private readonly string m_dataDir;
        private readonly object m_lock = new object();
        private ServerData m_data;
        private long m_dataStamp;
        private readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();

        public ApiService(string dataDir)
        {
            m_dataDir = dataDir;
        }

        public string DataDir
        {
            get { return m_dataDir; }
        }

        /// <summary>
        /// The data files, read on first use, again when one of them changed and after clearDataCache.
        /// </summary>
        public ServerData Data
        {
            get
            {
                lock (m_lock)
                {
                    long stamp = 0;
                    foreach (string file in Directory.GetFiles(m_dataDir))
                    {
                        stamp = stamp * 31 + File.GetLastWriteTimeUtc(file).Ticks;
                    }
                    if (m_data == null || stamp != m_dataStamp)
                    {
                        m_data = ServerData.Load(m_dataDir);
                        m_dataStamp = stamp;
                    }
                    return m_data;
                }
            }
        }

        public void Invoke(SoapCall call)
        {
            ServerData data = Data;
            Session session;
            lock (m_lock)
            {
                m_sessions.TryGetValue(call.SessionId ?? string.Empty, out session);
            }
            call.IsVoid = false;
            string hash;

            switch (call.Method)
            {
                case "getApiVersion":
                    call.Result = serverVersion(data);
                    return;
                case "validate":
                    authenticate(data, call, param(call, "username"), param(call, "password"), null, out hash);
                    call.Result = hash;
                    return;
                case "login":
                    startSession(call, authenticate(data, call, param(call, "username"), param(call, "password"), null, out hash));
                    return;
                case "loginHashed":
                    startSession(call, authenticate(data, call, param(call, "username"), null, param(call, "passwordHash"), out hash));
                    return;
                case "logout":
                    if (session != null)
                    {
                        lock (m_lock) { m_sessions.Remove(session.Id); }
                    }
                    call.IsVoid = true;
                    return;
                case "canEmulateFromCurrentLocation":
                    call.Result = canEmulateFrom(data, call.RemoteAddress);
                    return;
                case "emulateUserAccount":
                    call.Result = emulate(call, param(call, "authenticatedUsername"), param(call, "emulatedUsername"),
                        XmlConvert.ToBoolean(param(call, "refresh") ?? "false"));
                    return;
            }

            // everything below needs a session
            if (session == null)
            {
                throw new LoginExpiredException("Session expired");
            }
            UserAccount user = session.User;

            switch (call.Method)
            {
                case "heartBeat":
                    call.ResponseHeader = statusHeader(data, call.Header);
                    call.Result = true;
                    return;
                case "clearDataCache":
                    lock (m_lock) { m_data = null; }
                    call.IsVoid = true;
                    return;
                case "getEmulatedUsernames":
                    call.Result = new List<string>(session.AuthenticatedUser.MayEmulate.FindAll(n => data.FindUser(n) != null));
                    return;
                case "getUserEmail":
                    call.Result = user.Email;
                    return;
                case "getClientType":
                    call.Result = user.ClientType;
                    return;
                case "getClientDataVisibility":
                    call.Result = user.ClientDataVisibility;
                    return;
                case "getHasPermission":
                    call.Result = user.HasPermission(param(call, "category"));
                    return;
                case "getPermissionedCategories":
                    call.Result = strings(call, "categories").FindAll(c => user.HasPermission(c)).ToArray();
                    return;
                case "getLatestDataDate":
                case "getEarliestDataDate":
                    call.Result = valueDate(data, call.Method == "getLatestDataDate");
                    return;
                case "getLatestIntradayDataDate":
                    call.Result = latestUpdate(data, DataType.IntradayData.ToString(), false);
                    return;
                case "getLatestDataPublishDate":
                    call.Result = latestUpdate(data, DataType.Data.ToString(), true);
                    return;
                case "getData":
                    if (user.QueryLimit > 0 && Interlocked.Increment(ref session.QueryCount) > user.QueryLimit)
                    {
                        throw new LimitExceededException(string.Format("The usage limit of {0} queries has been reached", user.QueryLimit));
                    }
                    Query query = (Query)SoapSerializers.Get(typeof(Query), "query").Deserialize(new XmlNodeReader(child(call, "query")));
                    new QueryProcessor(data, user).Process(query);
                    call.Result = query;
                    return;
                case "getDataUpdateDates":
                    call.Result = updateDates(data, DataType.Data.ToString(), DateTime.MinValue, null, user);
                    return;
                case "getDataUpdateDatesForType":
                    call.Result = updateDates(data, param(call, "updateType") ?? DataType.Data.ToString(), DateTime.MinValue, null, user);
                    return;
                case "getDataUpdateDatesFromQuery":
                    DataUpdateQuery updateQuery = (DataUpdateQuery)SoapSerializers.Get(typeof(DataUpdateQuery), "updateQuery")
                        .Deserialize(new XmlNodeReader(child(call, "updateQuery")));
                    call.Result = updateDates(data, updateQuery.DataType ?? DataType.Data.ToString(),
                        updateQuery.LastQueryDateTime, updateQuery.Items, user);
                    return;
            }
            throw new ApiException("Unknown method " + call.Method);
        }

        #region sessions and users

        /// <summary>
        /// Checks the name ("user" or "user[emulated]") and either the password or the hash that
        /// validate hands out (returned in validHash); returns a new, not yet registered session.
        /// </summary>
        private Session authenticate(ServerData data, SoapCall call, string name, string password, string hash, out string validHash)
        {
            if (call.Header != null && call.Header.ApiVersion != null && !serverVersion(data).isCompatible(call.Header.ApiVersion))
            {
                throw new IncompatibleVersionException();
            }
            name = name ?? string.Empty;
            string authName = name, emulatedName = null;
            int open = name.IndexOf('[');
            if (open > 0 && name.EndsWith("]"))
            {
                authName = name.Substring(0, open);
                emulatedName = name.Substring(open + 1, name.Length - open - 2);
            }
            UserAccount auth = data.FindUser(authName);
            if (auth == null)
            {
                throw new AuthenticationException();
            }
            validHash = passwordHash(name, auth.Password);
            if (password != null ? password != auth.Password : hash != validHash)
            {
                throw new AuthenticationException();
            }
            UserAccount user = auth;
            if (emulatedName != null)
            {
                user = data.FindUser(emulatedName);
                if (user == null || !auth.CanEmulate(user.Name) || !canEmulateFrom(data, call.RemoteAddress))
                {
                    throw new EmulationException(string.Format("{0} may not emulate {1}", auth.Name, emulatedName));
                }
            }
            return new Session { Id = Guid.NewGuid().ToString("N"), User = user, AuthenticatedUser = auth };
        }

        private void startSession(SoapCall call, Session session)
        {
            lock (m_lock)
            {
                m_sessions[session.Id] = session;
            }
            call.NewSessionId = session.Id;
            call.IsVoid = true;
        }

        /// <summary>
        /// The hash that validate returns and loginHashed expects: SHA-256 of name and password.
        /// </summary>
        private static string passwordHash(string name, string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant() + ":" + password));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        private static bool canEmulateFrom(ServerData data, string address)
        {
            foreach (string location in (data.Setting("EmulationLocations") ?? string.Empty).Split(','))
            {
                if (location.Trim().Length > 0 && string.Equals(location.Trim(), address, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the name to log in as next ("user[emulated]") with the authenticated user's
        /// password. With refresh the data folder is read again first.
        /// </summary>
        private string emulate(SoapCall call, string authName, string emulatedName, bool refresh)
        {
            if (refresh)
            {
                lock (m_lock) { m_data = null; }
            }
            ServerData data = Data;
            UserAccount auth = data.FindUser(authName);
            UserAccount emulated = data.FindUser(emulatedName);
            if (!canEmulateFrom(data, call.RemoteAddress))
            {
                throw new EmulationException("Emulation is not permitted from this location");
            }
            if (auth == null || emulated == null || !auth.CanEmulate(emulated.Name))
            {
                throw new EmulationException(string.Format("{0} may not emulate {1}", authName, emulatedName));
            }
            return auth.Name + "[" + emulated.Name + "]";
        }

        #endregion

        #region server information

        private static ApiVersion serverVersion(ServerData data)
        {
            ApiVersion version = new ApiVersion(data.Setting("ApiVersion") ?? "1.1");
            ApiVersion minimal = new ApiVersion(data.Setting("MinimalApiVersion") ?? "0.0");
            version.MinimalMajorVersion = minimal.MajorVersion;
            version.MinimalMinorVersion = minimal.MinorVersion;
            return version;
        }

        /// <summary>
        /// The client's header with the server status of server.txt (Running, Stopping, Stopped).
        /// </summary>
        private static ApiSoapHeader statusHeader(ServerData data, ApiSoapHeader request)
        {
            ApiSoapHeader header = new ApiSoapHeader();
            if (request != null)
            {
                header.ClientApplicationId = request.ClientApplicationId;
                header.ClientBuildVersion = request.ClientBuildVersion;
                header.ApiVersion = request.ApiVersion;
                header.ClientCurrencyISO = request.ClientCurrencyISO;
            }
            header.StatusType = data.Setting("Status");
            header.StatusMessage = data.Setting("StatusMessage");
            string start = data.Setting("StatusStartTime");
            header.StatusStartTime = start == null ? (DateTime?)null : ServerData.parseDate(start);
            string duration = data.Setting("StatusDuration");
            header.StatusDuration = duration == null ? (int?)null : int.Parse(duration);
            return header;
        }

        /// <summary>
        /// The latest (or earliest) date that holds a dated value.
        /// </summary>
        private static DateTime? valueDate(ServerData data, bool latest)
        {
            DateTime? result = null;
            foreach (DataValue value in data.Values)
            {
                if (value.Date.HasValue && (!result.HasValue || (latest ? value.Date > result : value.Date < result)))
                {
                    result = value.Date;
                }
            }
            return result;
        }

        /// <summary>
        /// The latest data date (or publish time) among the updates of a type.
        /// </summary>
        private static DateTime? latestUpdate(ServerData data, string type, bool published)
        {
            DateTime? result = null;
            foreach (DataUpdate update in data.Updates)
            {
                DateTime date = published ? update.LastUpdated : update.DataDate;
                if (string.Equals(update.UpdateDataType, type, StringComparison.OrdinalIgnoreCase) && (!result.HasValue || date > result))
                {
                    result = date;
                }
            }
            return result;
        }

        /// <summary>
        /// One DataUpdateInfo per data date with the updates of a type published after a time; with
        /// query items, only updates of their instruments and of all instruments.
        /// </summary>
        private static DataUpdateInfoList updateDates(ServerData data, string type, DateTime after, List<QueryItem> items, UserAccount user)
        {
            if (after.Kind == DateTimeKind.Utc)
            {
                after = after.ToLocalTime();
            }
            List<string> instruments = null;
            if (items != null && items.Count > 0)
            {
                instruments = new List<string>();
                QueryProcessor processor = new QueryProcessor(data, user);
                foreach (QueryItem item in items)
                {
                    Instrument instrument = processor.FindInstrument(item);
                    if (instrument != null) instruments.Add(instrument.Key);
                }
            }

            DataUpdateInfoList result = new DataUpdateInfoList();
            foreach (DataUpdate update in data.Updates)
            {
                if (!string.Equals(update.UpdateDataType, type, StringComparison.OrdinalIgnoreCase) || update.LastUpdated <= after
                    || (instruments != null && update.InstrumentKey != null && !instruments.Exists(k => string.Equals(k, update.InstrumentKey, StringComparison.OrdinalIgnoreCase))))
                {
                    continue;
                }
                DataUpdateInfo info = result.Find(update.DataDate);
                if (info == null)
                {
                    info = new DataUpdateInfo(update.DataDate, update.UpdateDataType, update.LastUpdated);
                    result.Add(info);
                }
                else if (update.LastUpdated > info.LastUpdateDate)
                {
                    info.LastUpdateDate = update.LastUpdated;
                }
                Instrument instrument = update.InstrumentKey == null ? null : data.FindInstrument(update.InstrumentKey);
                info.Add(instrument == null ? new InstrumentUpdateInfo(update.LastUpdated, 0) : new InstrumentUpdateInfo(instrument.DXLID, update.LastUpdated));
            }
            return result;
        }

        #endregion

        #region parameters

        private static XmlElement child(SoapCall call, string name)
        {
            foreach (XmlNode node in call.Request.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == name)
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }

        private static string param(SoapCall call, string name)
        {
            XmlElement element = child(call, name);
            if (element == null || element.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true")
            {
                return null;
            }
            return element.InnerText;
        }

        private static List<string> strings(SoapCall call, string name)
        {
            List<string> list = new List<string>();
            XmlElement element = child(call, name);
            if (element != null)
            {
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlElement) list.Add(node.InnerText);
                }
            }
            return list;
        }

        #endregion
    }
}
