/*
 * Finds the newest "ApplicationLog_*.txt" file in a log directory by last write time. Both public
 * overloads resolve a DirectoryInfo and delegate to one private search.
 */
using System;
using System.IO;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixComAddin;

namespace Welmedex.RenmeTo
{
    public class SharedHelper
    {
        #region Public

        #region Helper
        public static FileInfo GetMostRecentLogFile(RtdLogging rtdLogging)
        {
            FileInfo mostRecentLogFile = null;
            // Uses the directory path held by the RtdLogging instance.
            DirectoryInfo logDirectoryInfo = new DirectoryInfo(rtdLogging.LogDirectoryPath);

            mostRecentLogFile = getMostRecentLogFile(logDirectoryInfo);

            return mostRecentLogFile;
        }
        public static FileInfo GetMostRecentLogFile(string logDirectoryPath)
        {
            FileInfo mostRecentLogFile = null;
            DirectoryInfo logDirectoryInfo = new DirectoryInfo(logDirectoryPath);

            mostRecentLogFile = getMostRecentLogFile(logDirectoryInfo);

            return mostRecentLogFile;
        }
        private static FileInfo getMostRecentLogFile(DirectoryInfo logDirectory)
        {
            FileInfo mostRecentLogFile = null;
            // GetFiles throws DirectoryNotFoundException if the directory is missing.
            FileInfo[] logFiles = logDirectory.GetFiles("ApplicationLog_*.txt");

            DateTime mostRecentLogFileLastWriteTime = DateTime.MinValue;
            foreach (FileInfo logFile in logFiles)
            {
                // The strict comparison keeps the first file enumerated when write times tie, and
                // an empty directory returns null.
                if (logFile.LastWriteTime > mostRecentLogFileLastWriteTime)
                {
                    mostRecentLogFile = logFile;
                    mostRecentLogFileLastWriteTime = logFile.LastWriteTime;
                }
            }

            return mostRecentLogFile;
        }
        #endregion Helper
        #endregion Public
    }
}
