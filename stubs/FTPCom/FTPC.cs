// Stand-in for the FTPCom FTP component (event-based FTP client): the members and events Sollavo.Util
// calls, handing on to System.Net.FtpWebRequest.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FTPCom
{
    /// <summary>
    /// An FTP client whose Connect, Login, Dir, FileDownload, FileUpload and Disconnect start the
    /// work and return; the work runs in order on a worker thread, and its end is told by an event
    /// (Connected, Logged, DirCompleted, FileDownloadCompleted, FileUploadCompleted,
    /// ConnectionTerminated, or Error). As a COM component delivers its events while the caller's
    /// thread waits, an event is raised once the calling thread is waiting (at most 5 s later).
    /// Hostname may carry a port ("host:port"). Paths on the server are relative to the login folder.
    /// </summary>
    public class FTPC
    {
        private const int CallerWaitLimit = 5000;

        private readonly int m_maxDirFiles;
        private readonly bool m_passive;
        private readonly BlockingCollection<Action> m_work = new BlockingCollection<Action>();
        private readonly List<string> m_remoteFolder = new List<string>();
        private List<string> m_fileNames = new List<string>();
        private Thread m_worker;
        private volatile bool m_connected;
        private volatile bool m_loggedIn;
        private int m_callsInProgress;

        public FTPC(int maxDirFiles, bool passive)
        {
            m_maxDirFiles = maxDirFiles;
            m_passive = passive;
            LocalFolder = Environment.CurrentDirectory;
        }

        public event FTPEventHandler Error;
        public event FTPEventHandler Connected;
        public event FTPEventHandler Logged;
        public event FTPEventHandler DirCompleted;
        public event FTPEventHandler FileDownloadCompleted;
        public event FTPEventHandler FileUploadCompleted;
        public event FTPEventHandler ConnectionTerminated;

        public string Hostname { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string LocalFolder { get; set; }

        /// <summary>Number of names the last Dir loaded (at most maxDirFiles).</summary>
        public int FileCount
        {
            get { lock (m_fileNames) { return m_fileNames.Count; } }
        }

        public string GetFileName(int index)
        {
            lock (m_fileNames) { return m_fileNames[index]; }
        }

        /// <summary>Opens a connection to the server to see that it answers.</summary>
        public void Connect()
        {
            Start(delegate
            {
                string host = Hostname;
                int port = 21;
                int colon = host.LastIndexOf(':');
                if (colon > 0)
                {
                    port = int.Parse(host.Substring(colon + 1));
                    host = host.Substring(0, colon);
                }
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(host, port);
                    StreamReader reader = new StreamReader(client.GetStream());
                    string greeting = reader.ReadLine();
                    if (greeting == null || !greeting.StartsWith("220"))
                    {
                        throw new IOException("Not an FTP server: " + greeting);
                    }
                    m_connected = true;
                    return new KeyValuePair<FTPEventHandler, FTPEventArgs>(Connected, new FTPEventArgs(greeting, 0, 0));
                }
            });
        }

        /// <summary>Starts the login; false (and Error) when not connected.</summary>
        public bool Login()
        {
            if (!Refuse(m_connected, "Not connected"))
            {
                return false;
            }
            Start(delegate
            {
                m_loggedIn = false;
                m_remoteFolder.Clear();
                List(Uri(""));
                m_loggedIn = true;
                return new KeyValuePair<FTPEventHandler, FTPEventArgs>(Logged, new FTPEventArgs("Logged in as " + Username, 0, 0));
            });
            return true;
        }

        /// <summary>Loads the names in the current remote folder.</summary>
        public void Dir()
        {
            Start(delegate
            {
                List<string> names = List(Uri(""));
                if (names.Count > m_maxDirFiles)
                {
                    names.RemoveRange(m_maxDirFiles, names.Count - m_maxDirFiles);
                }
                lock (m_fileNames) { m_fileNames = names; }
                return new KeyValuePair<FTPEventHandler, FTPEventArgs>(DirCompleted, new FTPEventArgs(names.Count + " files", 0, 0));
            });
        }

        /// <summary>
        /// Changes the remote folder one level (".", ".." or a name); false when the folder cannot
        /// be listed or the name is empty.
        /// </summary>
        public bool DirChange(string folder)
        {
            return Blocking(() => ChangeFolder(folder));
        }

        private bool ChangeFolder(string folder)
        {
            if (!m_loggedIn || string.IsNullOrEmpty(folder))
            {
                return false;
            }
            Drain();
            List<string> target = new List<string>(m_remoteFolder);
            if (folder == "..")
            {
                if (target.Count > 0) target.RemoveAt(target.Count - 1);
            }
            else if (folder != ".")
            {
                target.Add(folder);
            }
            try
            {
                List(Uri(target, ""));
            }
            catch (Exception)
            {
                return false;
            }
            m_remoteFolder.Clear();
            m_remoteFolder.AddRange(target);
            return true;
        }

        /// <summary>
        /// Size in bytes of a remote file, -1 when it cannot be had. Asks SIZE; where the server
        /// refuses it (Mono sends SIZE in ASCII mode), reads the size column of the file's
        /// Unix-style LIST line.
        /// </summary>
        public int GetFileSize(string fileName)
        {
            return Blocking(() => FileSize(fileName));
        }

        private int FileSize(string fileName)
        {
            try
            {
                using (FtpWebResponse response = Send(Uri(fileName), WebRequestMethods.Ftp.GetFileSize))
                {
                    return (int)response.ContentLength;
                }
            }
            catch (WebException)
            {
            }
            try
            {
                using (FtpWebResponse response = Send(Uri(fileName), WebRequestMethods.Ftp.ListDirectoryDetails))
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string[] fields = (reader.ReadLine() ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int size;
                    return fields.Length > 4 && int.TryParse(fields[4], out size) ? size : -1;
                }
            }
            catch (WebException)
            {
                return -1;
            }
        }

        /// <summary>Last change of a remote file (MDTM), DateTime.MinValue when it cannot be had.</summary>
        public DateTime GetFileDate(string fileName)
        {
            return Blocking(() =>
            {
                try
                {
                    using (FtpWebResponse response = Send(Uri(fileName), WebRequestMethods.Ftp.GetDateTimestamp))
                    {
                        return response.LastModified;
                    }
                }
                catch (WebException)
                {
                    return DateTime.MinValue;
                }
            });
        }

        /// <summary>
        /// Runs one of this component's own blocking calls, counted so that WaitForCaller does not
        /// take the caller's wait in it for a wait on an event.
        /// </summary>
        private T Blocking<T>(Func<T> call)
        {
            Interlocked.Increment(ref m_callsInProgress);
            try
            {
                return call();
            }
            finally
            {
                Interlocked.Decrement(ref m_callsInProgress);
            }
        }

        public bool FileDownload(string fileName)
        {
            return FileDownload(fileName, fileName);
        }

        /// <summary>Starts copying a remote file into LocalFolder under localName.</summary>
        public bool FileDownload(string fileName, string localName)
        {
            if (!Refuse(m_loggedIn, "Not logged in"))
            {
                return false;
            }
            string localPath = Path.Combine(LocalFolder, localName);
            Uri uri = Uri(fileName);
            Start(delegate
            {
                Stopwatch watch = Stopwatch.StartNew();
                long bytes;
                using (FtpWebResponse response = Send(uri, WebRequestMethods.Ftp.DownloadFile))
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(localPath, FileMode.Create, FileAccess.Write))
                {
                    input.CopyTo(output);
                    bytes = output.Length;
                }
                return new KeyValuePair<FTPEventHandler, FTPEventArgs>(FileDownloadCompleted,
                    new FTPEventArgs(fileName + " downloaded", bytes, watch.ElapsedMilliseconds));
            });
            return true;
        }

        /// <summary>Starts copying LocalFolder's file to the current remote folder.</summary>
        public bool FileUpload(string fileName, int size)
        {
            if (!Refuse(m_loggedIn, "Not logged in"))
            {
                return false;
            }
            string localPath = Path.Combine(LocalFolder, fileName);
            Uri uri = Uri(Path.GetFileName(fileName));
            Start(delegate
            {
                Stopwatch watch = Stopwatch.StartNew();
                byte[] data = File.ReadAllBytes(localPath);
                FtpWebRequest request = Create(uri, WebRequestMethods.Ftp.UploadFile);
                request.ContentLength = data.Length;
                using (Stream output = request.GetRequestStream())
                {
                    output.Write(data, 0, data.Length);
                }
                using (request.GetResponse())
                {
                }
                return new KeyValuePair<FTPEventHandler, FTPEventArgs>(FileUploadCompleted,
                    new FTPEventArgs(fileName + " uploaded", data.Length, watch.ElapsedMilliseconds));
            });
            return true;
        }

        public void Disconnect()
        {
            Start(delegate
            {
                m_connected = false;
                m_loggedIn = false;
                m_remoteFolder.Clear();
                return new KeyValuePair<FTPEventHandler, FTPEventArgs>(ConnectionTerminated, new FTPEventArgs("Disconnected", 0, 0));
            });
        }

        /// <summary>Raises Error at once and answers false when the state does not allow the call.</summary>
        private bool Refuse(bool allowed, string message)
        {
            if (!allowed)
            {
                Raise(Error, new FTPEventArgs(message, 0, 0));
            }
            return allowed;
        }

        /// <summary>
        /// Queues work for the worker thread. Its result (or Error with the exception's message)
        /// is raised once the calling thread waits.
        /// </summary>
        private void Start(Func<KeyValuePair<FTPEventHandler, FTPEventArgs>> work)
        {
            Thread caller = Thread.CurrentThread;
            EnsureWorker();
            m_work.Add(delegate
            {
                KeyValuePair<FTPEventHandler, FTPEventArgs> result;
                try
                {
                    result = work();
                }
                catch (Exception ex)
                {
                    result = new KeyValuePair<FTPEventHandler, FTPEventArgs>(Error, new FTPEventArgs(ex.Message, 0, 0));
                }
                WaitForCaller(caller);
                Raise(result.Key, result.Value);
            });
        }

        private void EnsureWorker()
        {
            lock (m_work)
            {
                if (m_worker == null)
                {
                    m_worker = new Thread(delegate()
                    {
                        foreach (Action action in m_work.GetConsumingEnumerable())
                        {
                            action();
                        }
                    });
                    m_worker.IsBackground = true;
                    m_worker.Name = "FTPC worker";
                    m_worker.Start();
                }
            }
        }

        /// <summary>Waits until the queued work is done (for calls that read the remote folder).</summary>
        private void Drain()
        {
            if (m_worker == null)
            {
                return;
            }
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                m_work.Add(delegate { done.Set(); });
                done.WaitOne();
            }
        }

        /// <summary>
        /// Waits until the calling thread has been seen blocked twice in a row outside this
        /// component's own blocking calls (GetFileSize, GetFileDate, DirChange), i.e. waiting
        /// for the event; at most CallerWaitLimit ms.
        /// </summary>
        private void WaitForCaller(Thread caller)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int seen = 0;
            while (caller.IsAlive && seen < 2 && watch.ElapsedMilliseconds < CallerWaitLimit)
            {
                bool waiting = (caller.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0
                    && Volatile.Read(ref m_callsInProgress) == 0;
                seen = waiting ? seen + 1 : 0;
                Thread.Sleep(1);
            }
        }

        private void Raise(FTPEventHandler handler, FTPEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private List<string> List(Uri folder)
        {
            List<string> names = new List<string>();
            using (FtpWebResponse response = Send(folder, WebRequestMethods.Ftp.ListDirectory))
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length > 0)
                    {
                        names.Add(line.Substring(line.LastIndexOf('/') + 1));
                    }
                }
            }
            return names;
        }

        private Uri Uri(string name)
        {
            return Uri(m_remoteFolder, name);
        }

        private Uri Uri(List<string> folder, string name)
        {
            string path = "";
            foreach (string segment in folder)
            {
                path += System.Uri.EscapeDataString(segment) + "/";
            }
            return new Uri("ftp://" + Hostname + "/" + path + System.Uri.EscapeDataString(name));
        }

        private FtpWebRequest Create(Uri uri, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(Username, Password);
            request.UsePassive = m_passive;
            request.UseBinary = true;
            request.KeepAlive = false;
            request.Proxy = null;
            return request;
        }

        private FtpWebResponse Send(Uri uri, string method)
        {
            return (FtpWebResponse)Create(uri, method).GetResponse();
        }
    }
}
