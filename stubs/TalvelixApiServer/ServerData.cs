// Stand-in for the market-data API server: everything it answers from, read from the plain files of
// its data folder (server.txt, users.txt, instruments.txt, values.txt, updates.txt, field_config.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Sollavo.TalvelixApiCommon;

namespace TalvelixApiServer
{
    public class ServerData
    {
        public const string FIELD_CONFIG_FILE = "field_config.xml";
        public const string RTD_CONFIG_FILE = "rtd_config.xml";

        public Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<UserAccount> Users = new List<UserAccount>();
        public List<Instrument> Instruments = new List<Instrument>();
        public List<DataValue> Values = new List<DataValue>();
        public List<DataUpdate> Updates = new List<DataUpdate>();
        /// <summary>
        /// This server's own copy of the catalogue (not the process-wide FieldConfig singleton).
        /// </summary>
        public FieldConfig FieldConfig;

        public static ServerData Load(string dir)
        {
            ServerData data = new ServerData();

            foreach (string line in readLines(Path.Combine(dir, "server.txt")))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    data.Settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }

            foreach (string[] f in readRows(Path.Combine(dir, "users.txt"), 8))
            {
                UserAccount user = new UserAccount
                {
                    Name = f[0], Password = f[1], Email = f[2], ClientType = f[3],
                    ClientDataVisibility = string.Equals(f[4], "true", StringComparison.OrdinalIgnoreCase)
                };
                user.Permissions.AddRange(splitList(f[5]));
                user.MayEmulate.AddRange(splitList(f[6]));
                int.TryParse(f[7], out user.QueryLimit);
                data.Users.Add(user);
            }

            foreach (string[] f in readRows(Path.Combine(dir, "instruments.txt"), 3))
            {
                Instrument instrument = new Instrument { Key = f[0], InstrumentType = f[2] };
                foreach (string pair in splitList(f[1]))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                    {
                        instrument.Identifiers[pair.Substring(0, eq).Trim().ToUpper()] = pair.Substring(eq + 1).Trim();
                    }
                }
                data.Instruments.Add(instrument);
            }

            foreach (string[] f in readRows(Path.Combine(dir, "values.txt"), 8))
            {
                data.Values.Add(new DataValue
                {
                    Method = f[0], InstrumentKey = f[1], Field = f[2], Modifier = f[3], Filter = f[4],
                    Date = string.Equals(f[5], "latest", StringComparison.OrdinalIgnoreCase) ? (DateTime?)null : parseDate(f[5]),
                    Value = parseValue(f[6], f[7])
                });
            }

            foreach (string[] f in readRows(Path.Combine(dir, "updates.txt"), 4))
            {
                data.Updates.Add(new DataUpdate
                {
                    UpdateDataType = f[0], DataDate = parseDate(f[1]), LastUpdated = parseDate(f[2]),
                    InstrumentKey = f[3] == "*" ? null : f[3]
                });
            }

            string fieldConfigFile = Path.Combine(dir, FIELD_CONFIG_FILE);
            if (File.Exists(fieldConfigFile))
            {
                using (XmlReader reader = XmlReader.Create(fieldConfigFile))
                {
                    data.FieldConfig = (FieldConfig)new XmlSerializer(typeof(FieldConfig)).Deserialize(reader);
                }
                data.FieldConfig.performPostSerialisationProcessing();
            }
            return data;
        }

        public string Setting(string name)
        {
            string value;
            return Settings.TryGetValue(name, out value) && value.Length > 0 ? value : null;
        }

        public UserAccount FindUser(string name)
        {
            return Users.Find(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Instrument FindInstrument(string key)
        {
            return Instruments.Find(i => string.Equals(i.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<string> readLines(string file)
        {
            if (!File.Exists(file)) yield break;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length > 0 && !line.StartsWith("#"))
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// Lines of '|'-separated fields, trimmed; missing trailing fields are empty.
        /// </summary>
        private static IEnumerable<string[]> readRows(string file, int count)
        {
            foreach (string line in readLines(file))
            {
                string[] parts = line.Split('|');
                string[] fields = new string[count];
                for (int i = 0; i < count; i++)
                {
                    fields[i] = i < parts.Length ? parts[i].Trim() : string.Empty;
                }
                yield return fields;
            }
        }

        private static List<string> splitList(string text)
        {
            List<string> list = new List<string>();
            foreach (string item in text.Split(','))
            {
                if (item.Trim().Length > 0) list.Add(item.Trim());
            }
            return list;
        }

        public static DateTime parseDate(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>
        /// A value of the given XML schema type (string, double, decimal, int, boolean, dateTime).
        /// </summary>
        private static object parseValue(string type, string text)
        {
            switch (type.ToLowerInvariant())
            {
                case "double": return double.Parse(text, CultureInfo.InvariantCulture);
                case "decimal": return decimal.Parse(text, CultureInfo.InvariantCulture);
                case "int": return int.Parse(text, CultureInfo.InvariantCulture);
                case "boolean": return bool.Parse(text);
                case "datetime": return parseDate(text);
                default: return text;
            }
        }
    }
}
