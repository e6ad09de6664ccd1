/*
 * Builds the list of log-file paths to gather: two fixed loader logs plus the newest application
 * log. Directory names come from AddinConfig and are combined with the user's Personal folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.TalvelixComAddin;

namespace Welmedex.RenmeTo
{
    public class LogFileHelper
    {
        /// <summary>
        /// Gets list of relevant log file paths.  Paths have directory path and file name.
        /// </summary>

        public static List<string> GetLogFileList()
        {
            // Each failed precondition throws instead of returning a partial list, checked in this
            // order: Personal folder, AddinConfig init, both directory names, then an existing
            // application log.
            var list = new List<string>();
            string userDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (!string.IsNullOrEmpty(userDirectory))
            {
                if (AddinConfig.init())
                {
                    string loaderDirName = AddinConfig.Instance.LoaderLogDirectoryName;
                    string logDirName = AddinConfig.Instance.LogDirectoryName;

                    if (!string.IsNullOrEmpty(loaderDirName) && !string.IsNullOrEmpty(logDirName))
                    {
                        string loaderLogDirPath = Path.Combine(userDirectory, loaderDirName);
                        string logDirPath = Path.Combine(userDirectory, logDirName);

                        FileInfo logFile = SharedHelper.GetMostRecentLogFile(logDirPath);
                        if (logFile != null)
                        {
                            // The two loader log paths are added without checking that the files
                            // exist. The list order is the registrator log, the loader log, then
                            // the application log.
                            list.Add(Path.Combine(loaderLogDirPath, "adxregistrator.log"));
                            list.Add(Path.Combine(loaderLogDirPath, "adxloader.log"));
                            list.Add(logFile.FullName);
                        }
                        else
                        {
                            throw new Exception("Unable to find ApplicationLog file");
                        }
                    }
                    else
                    {
                        throw new Exception("Missing LoaderLogDirectoryName/LogDirectoryName properties in AddinConfig.");
                    }
                }
                else
                {
                    throw new Exception("Failed to initialise AddinConfig.");
                }
            }
            else
            {
                throw new Exception("Could not find folder path for 'Environment.SpecialFolder.Personal'.");
            }
            return list;
        }
    }
}
