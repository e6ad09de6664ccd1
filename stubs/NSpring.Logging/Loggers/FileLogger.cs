// Stand-in for the file logger of the NSpring logging library (not served by any registry).
using System;
using System.IO;
using System.Text;

namespace NSpring.Logging.Loggers {
    /// <summary>
    /// Appends each event as a line to a text file (folder created on Open). The file is opened per
    /// write with FileShare.ReadWrite, so readers may open it at any time.
    /// </summary>
    public class FileLogger : Logger {
        private readonly string filePath;

        public FileLogger(string filePath) {
            this.filePath = filePath;
        }

        public string FilePath {
            get { return filePath; }
        }

        protected override void OnOpen() {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }
        }

        protected override void Write(Event _event) {
            Write(new Event[] { _event }, 1);
        }

        protected override void Write(Event[] events, int length) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++) {
                sb.Append(Format(events[i])).Append(Environment.NewLine);
            }
            using (FileStream stream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) {
                byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
