using System;
using System.Collections;
using System.Threading;
using FTPCom;
using System.IO;

namespace Sollavo.Util.FTP
{
    public class FTPClient
    {
        /// <summary>
        /// A private lock object; the client's calls wait on it and the FTPCom event handlers pulse
        /// it.
        /// </summary>
        private object m_monitor = new object();
        private FTPC m_ftpc;
        private bool m_inError = false;		 // Is the client in an error state?
        private bool m_notified = false;	// Has an event arrived since the current call started?
        private string m_errorMessage = string.Empty;	   		// Error return from initialization
        private int m_responseTimeout = 10000;
        /// <summary>
        /// Used to size transfer timeouts: 2 bytes per second means a 10,000-byte file adds 5,000
        /// ms to the response timeout.
        /// </summary>
        private int m_lowestExpectedTransferRate = 2; //# of bytes/sec of the slowest connection which will still transfer. (used for "file transfer timeout")
        private long m_bytesTransferred;	// Bytes transferred in a request/response cycle
        private long m_transferTime;		// Time elapsed in a request/response cycle
        private const string CRLF = "\r\n"; // HTTP end of line characters
        
        /// <summary>
        /// Defaults: up to 255 directory entries, a 10-second response timeout and passive mode.
        /// </summary>
        public FTPClient(string hostName, string userName, string password) : this(hostName, userName, password, 255, 10000, true) { }

        public FTPClient(string hostName, string userName, string password, int maxDirectoryFiles, int repsonseTimeout, bool supportsPassiveMode)
        {
            m_responseTimeout = repsonseTimeout;
			m_ftpc = new FTPC(maxDirectoryFiles, supportsPassiveMode);
            m_ftpc.Hostname = hostName;
            m_ftpc.Username = userName;
            m_ftpc.Password = password;
           
            //AddHandlers
            m_ftpc.Error += new FTPEventHandler(ftpcError);
            m_ftpc.Connected += new FTPEventHandler(ftpcConnected);
            m_ftpc.FileDownloadCompleted += new FTPEventHandler(ftpcFileDownloadCompleted);
            m_ftpc.FileUploadCompleted += new FTPEventHandler(ftpcFileUploadCompleted);
            m_ftpc.Logged += new FTPEventHandler(ftpcLoggedIn);
            m_ftpc.DirCompleted += new FTPEventHandler(ftpcDirCompleted);
            m_ftpc.ConnectionTerminated += new FTPEventHandler(ftpcConnectionTerminated);
        }

        /// <summary> 
        /// Connects and logs in to the ftpc server
        /// </summary>
        public bool connect()
        {
            return connect(true);
        }

        public bool connect(bool forceLogin)
        {
            m_inError = false;
            m_notified = false;
            // The error flag is cleared before the call so only errors from this connect are
            // reported; the call is followed by a wait for the Connected or Error event.
            m_ftpc.Connect();
            // Throws FTPException instead of returning false if no event arrives in time.
            wait(m_responseTimeout);
            if (!m_inError)
            {
                if (forceLogin)
                {
                    login();//this sets the "Dir"
                }
            }
            return !m_inError;
        }

        public bool login(string userName, string password, bool forceDir)
        {
            m_ftpc.Username = userName;
            m_ftpc.Password = password;
            return login(forceDir);
        }

        public bool login()
        {
            return login(true);
        }

        public bool login(bool forceDir)
        {
            m_inError = false;
            m_notified = false;
            // The wait happens only if Login started; a refused login is an error.
            if (m_ftpc.Login())
            {
                wait(m_responseTimeout);
            }
            else
            {
                m_inError = true;
            }
            if (!m_inError)
            {
                if (forceDir)
                {
                    // The directory listing is loaded so fileExists and getFileNames see the
                    // current contents.
                    m_ftpc.Dir();//reload directory after login
                    wait(m_responseTimeout);
                }
            }
            return !m_inError;
        }

        public bool disconnect()
        {
            m_inError = false;
            // Does not wait for ConnectionTerminated; only an error raised during the call itself
            // is seen.
            m_ftpc.Disconnect();
            return !m_inError;
        }

        /// <summary>
        /// Changes the remote directory one level at a time.
        /// </summary>
        /// <param name="directoryPath">Fully qualified path with tokens for each directory.</param>
        /// <returns>true if change successfull else false.</returns>
        public bool changeDirectory(string directoryPath)
        {
            // Splitting a leading separator or a doubled one yields empty segments, each passed to
            // DirChange on its own; an empty path gives one empty segment.
            string[] paths = directoryPath.Split(new char[]{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
            bool success = false;

            for(int i = 0; i < paths.Length; i++)
            {
                // Stops at the first failed level, so the remote directory may be left partway
                // down the path.
                if (changeSingleDirectory(paths[i]))
                {
                    success = true;
                }
                else
                {
                    //if one fails then abort
                    success = false;
                    break;
                }
            }

            return success;
        }


        public void dir()
        {
            m_ftpc.Dir();
        }

        /// <summary>
        /// Tests if a file exists on the remote host.
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>true if exists else false</returns>
        public bool fileExists(string fileName)
        {
			m_inError = false;
			bool exists = false;
			// Compares case-insensitively against the listing loaded by the last Dir call; nothing
			// is fetched here.
			string fileNameLower = fileName.ToLower();
			for (int i = 0; i < m_ftpc.FileCount && !exists; i++)
			{
				if (m_ftpc.GetFileName(i).ToLower() == fileNameLower)
				{
					exists = true;
				}
			}
            return exists;
        }


        /// <summary>
        /// Return an array of the remote files
        /// </summary>
        public ArrayList getFileNames()
        {
            ArrayList names = new ArrayList();
			// Its result is ignored; the names come from whatever listing is loaded afterwards.
			changeSingleDirectory(".");//this forces the ftpc to reinitalize because 
                                       // under some circumstances the DirectroryContents 
                                       // are not loaded
            for (int i = 0; i < m_ftpc.FileCount; i++)
			{
                // Names are returned in lower case, so they may not match the server's own casing.
                names.Add(m_ftpc.GetFileName(i).ToLower());
			}
			return names;
        }

        /// <summary>
        /// Returns the remote files length in bytes.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int getFileSize(string fileName)
        {
            return m_ftpc.GetFileSize(fileName);
        }

        /// <summary>
        /// Returns the remote files timestamp
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DateTime getFileDateTime(string fileName)
        {
            return m_ftpc.GetFileDate(fileName);
        }

        /// <summary> 
        /// Download a file from a remote host to the current local folder
        /// </summary>
        public bool downloadFile(string fileName)
        {
            return downloadFile(fileName, null);
        }

        public bool downloadFile(string fileName, string tempFileName)
        {
            m_inError = false;
            m_notified = false;
            bool success = false;
            bool download;
            string localFile = null;
            // A temporary name only changes the local file name; the remote name is still used for
            // size and timestamp lookups.
            if (tempFileName != null && tempFileName.Length > 0)
            {
                localFile = Path.Combine(this.LocalFolder, tempFileName);
                download = m_ftpc.FileDownload(fileName, tempFileName);
            }
            else
            {
                localFile = Path.Combine(this.LocalFolder, fileName);
                download = m_ftpc.FileDownload(fileName);
            }
            if (download)
            {
                // Integer division: a 1,001-byte file adds 500 ms. The size is read after
                // FileDownload starts.
                int transferTimeout = m_responseTimeout + getFileSize(fileName) / m_lowestExpectedTransferRate;
                wait(transferTimeout);
                if (!m_inError)
                {
                    DateTime timeStamp = getFileDateTime(fileName);
                    // Copies the server's timestamp onto the local file so its date matches the
                    // remote one.
                    File.SetLastWriteTime(localFile, timeStamp);                    
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Upload a file to the remote ftpc server
        /// </summary>
        public bool uploadFile(string fileName, int fileSize)
        {
            m_inError = false;
            m_notified = false;
            bool success = false;
            // The wait happens only if the upload started; a refused upload returns false.
            if (m_ftpc.FileUpload(fileName, fileSize))
            {
                // Uses the size given by the caller, not the size of the local file.
                int transferTimeout = m_responseTimeout + fileSize / m_lowestExpectedTransferRate;
                wait(transferTimeout);
                success = !m_inError;
            }
            return success;
        }

        /// <summary>
        /// Gets/Sets the local working directory
        /// </summary>
        public string LocalFolder
        {
            get{return m_ftpc.LocalFolder;}
            set { m_ftpc.LocalFolder = value;}
        }

        /// <summary>
        /// Gets/Sets the time (mil-secs) to wait for a response from the step.
        /// </summary>
        public int ResponseTimeout
        {
            get{return m_responseTimeout;}
            set{m_responseTimeout = value;}
        }

		/// <summary>
		/// Is the ftpcClient in error state?
		/// </summary>
		public bool InError
		{
			get{return m_inError;}
        }
        /// <summary>
        /// Returns the last error message
        /// </summary>
        public string ErrorMessage
        {
            get{return m_errorMessage;}
        }

		/// <summary>
		/// The number of bytes transferred in the last request/response cycle
		/// </summary>
		public long BytesTransferred
		{
			get{return m_bytesTransferred;}
		}

		/// <summary>
		/// The elapsed time spent in transfering in the last request/response cycle
		/// </summary>
		public long TransferTime
		{
			get{return m_transferTime;}
        }

        private bool changeSingleDirectory(string directory)
        {
            m_inError = false;
            m_notified = false;
            bool success = false;
            // A refused change skips the wait, and the method returns false without blocking.
            if (m_ftpc.DirChange(directory))
            {
                m_ftpc.Dir();//reload directory after login
                wait(m_responseTimeout);

                success = !m_inError;
            }
            return success;
        }

        /// <summary>
        /// Connected Function
        /// </summary>
        private void ftpcConnected(System.Object sender, FTPCom.FTPEventArgs e)
        {
            this.notify();
        }

        /// <summary>
        /// Logged In Event Handler
        /// </summary>
        private void ftpcLoggedIn(System.Object sender, FTPCom.FTPEventArgs e)
        {
            this.notify();
        }

        /// <summary>
        /// File Received Event Handler
        /// </summary>
        private void ftpcFileDownloadCompleted(System.Object sender, FTPCom.FTPEventArgs e)
        {
            // Transfer statistics are set before notify so the waiting thread sees them when it
            // resumes.
            m_bytesTransferred = e.TotalBytes;
            m_transferTime = e.TimeElapsed;
            this.notify();
        }	

        /// <summary>
        /// File upload Completed Event Handler
        /// </summary>
        private void ftpcFileUploadCompleted(System.Object sender, FTPCom.FTPEventArgs e)
        {
            m_bytesTransferred = e.TotalBytes;
            m_transferTime = e.TimeElapsed;
            this.notify();
        }

        /// <summary>
        /// Dir Event Handler
        /// </summary>
        private void ftpcDirCompleted(System.Object sender, FTPCom.FTPEventArgs e)
        {
            this.notify();
        }

        /// <summary>
        /// Error Event Handler
        /// </summary>
        private void ftpcError(System.Object sender, FTPCom.FTPEventArgs e)
        {
            // The flag and message are set before pulsing so the woken caller reads the error
            // state.
            m_inError = true;
            m_errorMessage = e.Message;
            this.notify();
        }

        private void ftpcConnectionTerminated(System.Object sender, FTPCom.FTPEventArgs e)
        {
            this.notify();
        }

        private void wait()
        {
            wait(0);
        }

        private void notify()
        {
            // The flag keeps an event raised before wait starts, so that wait returns at once.
            lock(m_monitor)
            {
                m_notified = true;
                Monitor.PulseAll(m_monitor);
            }
        }

        /// <summary>
        /// Returns at once for an event that arrived since the call started, and takes it. A timeout
        /// of zero or less waits without limit; a positive one throws FTPException when it passes
        /// without a pulse.
        /// </summary>
        private void wait(int milliSecondsToWait)
        {
            lock(m_monitor)
            {
                if (milliSecondsToWait > 0)
                {
                    if (!m_notified && !Monitor.Wait(m_monitor, milliSecondsToWait))
                    {
                        // Seconds are rounded down, so 1,500 ms reports 1 second.
                        throw new FTPException("Time Out: No response from FTP server in " + milliSecondsToWait/1000 + " seconds.");
                    }
                }
                else if (!m_notified)
                {
                    Monitor.Wait(m_monitor);
                }
                m_notified = false;
            }
        }
    }//class
}//namespace
