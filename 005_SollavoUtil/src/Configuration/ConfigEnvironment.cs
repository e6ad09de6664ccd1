using System;
using System.Collections.Generic;
using System.Text;
using Sollavo.Util.Configuration.DataModel;
using Sollavo.Util.Serialization;

namespace Sollavo.Util.Configuration
{
    /// <summary>
    /// The environment level that config files are resolved against: every %name% in a config's
    /// XML is replaced by that level's variable value. Set by EnvironmentConfigHelper.
    /// </summary>
    public class ConfigEnvironment
    {
        public static ConfigEnvironment Instance { get; set; }

        /// <summary>
        /// Loads the EnvironmentConfig file named by the system variable in idConfig and takes the
        /// level of the given namespace (the one in idConfig when none is given).
        /// </summary>
        public ConfigEnvironment(EnvironmentIdentificationConfig idConfig, string environmentNamespace)
        {
            string path = System.Environment.GetEnvironmentVariable(idConfig.EnvironmentConfigPathSystemVariable);
            if (String.IsNullOrEmpty(path))
            {
                throw new EnvironmentConfigException(String.Format("The system variable '{0}' giving the environment config path is not set.", idConfig.EnvironmentConfigPathSystemVariable));
            }

            EnvironmentConfig config = ObjectXmlSerializationHelper<EnvironmentConfig>.load(path);
            config.PerformPostSerialisationProcessing();

            m_namespace = environmentNamespace ?? idConfig.EnvironmentNamespace;
            m_level = config.GetHierarchyLevelByNamespace(m_namespace);
            if (m_level == null)
            {
                throw new EnvironmentConfigException(String.Format("Missing environment '{0}' in '{1}'.", m_namespace, path));
            }
        }

        public string Namespace
        {
            get { return m_namespace; }
        }

        /// <summary>
        /// Replaces every %name% with the variable's value. Names that the environment does not
        /// hold are reported together in a MissingEnvironmentVariableException.
        /// </summary>
        public string Replace(string xml)
        {
            if (String.IsNullOrEmpty(xml))
            {
                return xml;
            }

            char delimiter = EnvironmentConfig.VARIABLE_VALUE_DELIMITER;
            StringBuilder result = new StringBuilder();
            SortedList<string, string> missingVariables = new SortedList<string, string>();
            int pos = 0;

            while (pos < xml.Length)
            {
                int start = xml.IndexOf(delimiter, pos);
                int end = start < 0 ? -1 : xml.IndexOf(delimiter, start + 1);
                if (end < 0)
                {
                    result.Append(xml, pos, xml.Length - pos);
                    break;
                }

                string name = xml.Substring(start + 1, end - start - 1);
                Variable variable = m_level.GetVariable(name);
                result.Append(xml, pos, start - pos);
                if (variable != null && variable.Value != null)
                {
                    result.Append(variable.Value);
                }
                else if (!missingVariables.ContainsKey(name))
                {
                    missingVariables.Add(name, name);
                }
                pos = end + 1;
            }

            if (missingVariables.Count > 0)
            {
                MissingEnvironmentVariableException missing = new MissingEnvironmentVariableException();
                missing.MissingVariables = new List<string>(missingVariables.Values).ToArray();
                throw missing;
            }
            return result.ToString();
        }

        private string m_namespace;
        private EnvironmentHierarchyBase m_level;
    }
}
