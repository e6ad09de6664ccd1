/*
 * Finds the environment identification file and installs a ConfigEnvironment built from it. The
 * search starts in the application root and walks up through parent directories until the file is
 * found, or until the directory matches the given top directory, compared ignoring case. Reaching
 * the top without finding the file throws. The public overloads differ only in the top directory,
 * which defaults to the application root so that only that one directory is searched, and in an
 * optional namespace passed on to ConfigEnvironment.
 */
using System;
using Sollavo.Util.Configuration;
using Sollavo.Util.Serialization;
using Sollavo.Util.Configuration.DataModel;
using System.IO;

namespace Sollavo.Util.Configuration
{
    public class EnvironmentConfigHelper
    {
        private static void initialiseEnvironmentConfig(string environmentIdentificationConfigDirectory, string topDir, string applicationRootDir, string environmentNamespace = null)
        {
            string configFilePath = Path.Combine(environmentIdentificationConfigDirectory, EnvironmentIdentificationConfig.FILE_NAME);

            if (File.Exists(configFilePath))
            {
                EnvironmentIdentificationConfig idConfig = ObjectXmlSerializationHelper<EnvironmentIdentificationConfig>.load(configFilePath);

                LogConfigurationInfo(String.Format("*** EnvironmentIdentificationConfig Information Start ***\nPath: {0}\nSystemVariable: {1}\nNamespace: {2}\n*** EnvironmentIdentificationConfig Information End ***",
                    configFilePath,
                    idConfig.EnvironmentConfigPathSystemVariable,
                    idConfig.EnvironmentNamespace));

                ConfigEnvironment.Instance = new ConfigEnvironment(idConfig, environmentNamespace);
            }
            else
            {
                // No environment config so recurse down the directory tree until one is found.
                if (!environmentIdentificationConfigDirectory.Equals(topDir, StringComparison.InvariantCultureIgnoreCase))
                {
                    DirectoryInfo directory = new DirectoryInfo(environmentIdentificationConfigDirectory);
                    initialiseEnvironmentConfig(directory.Parent.FullName, topDir, applicationRootDir, environmentNamespace);
                }
                else
                {
                    throw new EnvironmentConfigException(String.Format("Missing environment identification file for application: '{0}'.", applicationRootDir));
                }
            }
        }

        public static void LogConfigurationInfo(String info)
        {
        }

        public static void InitialiseEnvironmentConfig(string topDir, string applicationRootDir)
        {
            initialiseEnvironmentConfig(applicationRootDir, topDir, applicationRootDir);
        }

        public static void InitialiseEnvironmentConfig(string applicationRootDir)
        {
            initialiseEnvironmentConfig(applicationRootDir, applicationRootDir, applicationRootDir);
        }

        public static void InitialiseEnvironmentConfig(string topDir, string applicationRootDir, string environmentNamespace)
        {
            initialiseEnvironmentConfig(applicationRootDir, topDir, applicationRootDir, environmentNamespace);
        }
    }
}
