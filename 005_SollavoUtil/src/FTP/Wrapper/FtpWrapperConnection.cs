/*
 * Holds the settings for one FTP connection as a read-only value: server address and port,
 * credentials, timeout, working directory, attempt count and reconnect delay, license pair,
 * keep-alive flags, buffer size, log file, and protocol and server-validation strings. Three
 * constructors chain toward the full one. The first fills in port 21, and the second then fills in
 * empty strings for protocol and validation. Nothing is checked or converted, and each getter
 * returns its value exactly as it was passed.
 */
namespace Sollavo.Util.FTP.Wrapper
{
    /// <summary>
    /// As a struct, each copy is independent. default(FtpWrapperConnection) skips the constructors,
    /// so it has null strings, port 0 and zero counts.
    /// </summary>
    public struct FtpWrapperConnection
    {
        /// <summary>
        /// Used only by the constructor that has no port parameter.
        /// </summary>
        private const int DEFAULT_SERVER_PORT = 21;

        private string m_serverAddress;
        private int m_serverPort;
        private string m_userName;
        private string m_password;
        private int m_timeout;
        private string m_workingDirectory;
        private int m_maxAttempts;
        private int m_reconnectDelayMilliseconds;
        private string m_licenseOwner;
        private string m_licenseKey;
        private bool m_keepAliveIdle;
        private bool m_keepAliveTransfer;
        private int m_transferBufferSize;
        private string m_logFile;
        private string m_fileTransferProtocol;
        private string m_serverValidation;

        #region construcotrs

        /// <summary>
        /// Supplies DEFAULT_SERVER_PORT, so a connection built here reports ServerPort 21. timeout,
        /// maxAttempts, reconnectDelayMilliseconds and transferBufferSize are all int, and
        /// reconnectDelayMilliseconds sits between the two keep-alive flags, so an argument in the
        /// wrong place still compiles.
        /// </summary>
        public FtpWrapperConnection(string serverAddress, 
            string userName, 
            string password, 
            int timeout, 
            string workingDirectory,
            int maxAttempts,
            string licenseOwner, 
            string licenseKey, 
            bool keepAliveIdle, 
            int reconnectDelayMilliseconds,
            bool keepAliveTransfer, 
            int transferBufferSize, 
            string logFile)
            : this(serverAddress,
                DEFAULT_SERVER_PORT,
                userName,
                password,
                timeout,
                workingDirectory,
                maxAttempts,
                licenseOwner,
                licenseKey,
                keepAliveIdle,
                reconnectDelayMilliseconds,
                keepAliveTransfer,
                transferBufferSize,
                logFile)
        { }

        /// <summary>
        /// Passes empty strings, not null, for fileTransferProtocol and serverValidation, so those
        /// getters return "" for connections built through here.
        /// </summary>
        public FtpWrapperConnection(string serverAddress,
            int serverPort,
            string userName,
            string password,
            int timeout,
            string workingDirectory,
            int maxAttempts,
            string licenseOwner,
            string licenseKey,
            bool keepAliveIdle,
            int reconnectDelayMilliseconds,
            bool keepAliveTransfer,
            int transferBufferSize,
            string logFile)
            : this(serverAddress,
                serverPort,
                userName,
                password,
                timeout,
                workingDirectory,
                maxAttempts,
                licenseOwner,
                licenseKey,
                keepAliveIdle,
                reconnectDelayMilliseconds,
                keepAliveTransfer,
                transferBufferSize,
                logFile,
                "",
                "")
        { }

        public FtpWrapperConnection(string serverAddress,
            int serverPort,
            string userName,
            string password,
            int timeout,
            string workingDirectory,
            int maxAttempts,
            string licenseOwner,
            string licenseKey,
            bool keepAliveIdle,
            int reconnectDelayMilliseconds,
            bool keepAliveTransfer,
            int transferBufferSize,
            string logFile,
            string fileTransferProtocol,
            string serverValidation)
        {
            // A struct constructor must assign every field before it returns, so each field takes
            // its parameter directly. Nothing is validated: a negative timeout or a null address
            // is stored as given.
            m_serverAddress = serverAddress;
            m_serverPort = serverPort;
            m_userName = userName;
            m_password = password;
            m_timeout = timeout;
            m_workingDirectory = workingDirectory;
            m_maxAttempts = maxAttempts;
            m_licenseOwner = licenseOwner;
            m_licenseKey = licenseKey;
            m_keepAliveIdle = keepAliveIdle;
            m_reconnectDelayMilliseconds = reconnectDelayMilliseconds;
            m_keepAliveTransfer = keepAliveTransfer;
            m_transferBufferSize = transferBufferSize;
            m_logFile = logFile;
            m_fileTransferProtocol = fileTransferProtocol;
            m_serverValidation = serverValidation;
        }

        #endregion

        #region getters
        
        public string ServerAddress
        {
            get { return m_serverAddress; }
        }

        public int ServerPort
        {
            get { return m_serverPort; }
        }

        public string UserName
        {
            get { return m_userName; }
        }

        public string Password
        {
            get { return m_password; }
        }

        public int Timeout
        {
            get { return m_timeout; }
        }

        public string WorkingDirectory
        {
            get { return m_workingDirectory; }
        }

        public int MaxAttempts
        {
            get { return m_maxAttempts; }
        }

        public int ReconnectDelayMilliseconds
        {
            get { return m_reconnectDelayMilliseconds; }
        }

        public string LicenseOwner
        {
            get { return m_licenseOwner; }
        }

        public string LicenseKey
        {
            get { return m_licenseKey; }
        }

        /// <summary>
        /// The property name differs from both its field m_keepAliveIdle and the constructor
        /// parameter keepAliveIdle.
        /// </summary>
        public bool KeepAliveWhileIdle
        {
            get { return m_keepAliveIdle; }
        }

        public bool KeepAliveTransfer
        {
            get { return m_keepAliveTransfer; }
        }

        public int TransferBufferSize
        {
            get { return m_transferBufferSize; }
        }

        public string LogFile
        {
            get { return m_logFile; }
        }

        public string FileTransferProtocol
        {
            get { return m_fileTransferProtocol; }
        }

        public string ServerValidation
        {
            get { return m_serverValidation; }
        }

        #endregion
    }
}
