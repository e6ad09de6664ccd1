/*
 * Holds the session state of the current user: login, connection and emulation flags, user
 * details, and a permission map. Every change is mirrored to an XML file in the temp folder, named
 * after the current process ID. Each setter that changes a value rewrites the whole object to that
 * file at once, and DeserializeFromXml reads it back. Changing IsLoggedIn first wipes permissions
 * and user details. DeleteFile removes this process's file, and HouseKeep removes old files of the
 * same pattern.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using Sollavo.Util.Serialization;

namespace Sollavo.TalvelixClientCommon.DataModel
{
    [Serializable()]
    public class SharedData
    {
        public SharedData()
        {
        }

        /// <summary>
        /// Permission name checked by IsInternalUser.
        /// </summary>
        private const string CATEGORY_INTERNAL = "Internal";

        private bool m_isLoggedIn = false;
        private bool m_isConnected = false;
        private bool m_isEmulated = false;
        private bool m_hasClientDataVisibility = false;
        private bool m_pendingQueries = false;

        private string m_userName = String.Empty;
        private string m_userEmail = String.Empty;
        private string m_clientType = String.Empty;

        /// <summary>
        /// Holds both granted and denied entries. A name that is missing counts as denied, and only
        /// true entries are written out through Permissions.
        /// </summary>
        private Dictionary<string, bool> m_permissions = new Dictionary<string, bool>();

        public bool IsLoggedIn
        {
            get { return m_isLoggedIn; }
            set
            {
                // Any change, in or out, resets permissions, visibility, pending queries and user
                // details first, so a new session starts clean. IsConnected and IsEmulated are
                // kept. The reset fields reach the file through the save inside UpdateValue, which
                // always runs here because the flag changed.
                if (value != m_isLoggedIn)
                {
                    this.ClearAllValues();
                }
                this.UpdateValue(ref m_isLoggedIn, value);
            }
        }

        public bool IsConnected
        {
            get { return m_isConnected; }
            set { this.UpdateValue(ref m_isConnected, value); }
        }

        public bool IsEmulated
        {
            get { return m_isEmulated; }
            set { this.UpdateValue(ref m_isEmulated, value); }
        }

        public bool HasClientDataVisibility
        {
            get { return m_hasClientDataVisibility; }
            set { this.UpdateValue(ref m_hasClientDataVisibility, value); }
        }

        /// <summary>
        /// Derived from the permission map and not stored itself.
        /// </summary>
        [XmlIgnore()]
        public bool IsInternalUser
        {
            get { return this.hasPermission(CATEGORY_INTERNAL); }
        }

        /// <summary>
        /// The getter lists only permissions set to true, so entries set to false never show up
        /// here. The setter replaces the whole map and, unlike the flag setters, does not save the
        /// file. An array, so that reading the file assigns the saved permissions through the setter.
        /// </summary>
        public string[] Permissions
        {
            get
            {
                List<string> permissionTypes = new List<string>();
                foreach (string permissionType in m_permissions.Keys)
                {
                    if (m_permissions[permissionType] == true)
                    {
                        permissionTypes.Add(permissionType);
                    }
                }
                return permissionTypes.ToArray();
            }
            set
            {
                m_permissions = new Dictionary<string, bool>();
                // Each listed name is granted. A name listed twice ends up as one entry.
                foreach (string permission in value)
                {
                    this.setPermission(permission, true);
                }
            }
        }

        public bool hasPermission(string permissionType)
        {
            bool hasPermission = false;
            // An unknown name gives false instead of throwing.
            if (m_permissions.ContainsKey(permissionType))
            {
                hasPermission = m_permissions[permissionType];
            }
            return hasPermission;
        }

        public void setPermission(string permissionType, bool value)
        {
            // Removing first makes a repeated call replace the entry rather than making Add throw.
            // This does not save the file.
            if (m_permissions.ContainsKey(permissionType))
            {
                m_permissions.Remove(permissionType);
            }
            m_permissions.Add(permissionType, value);
        }

        public bool PendingQueries
        {
            get { return m_pendingQueries; }
            set { this.UpdateValue(ref m_pendingQueries, value); }
        }

        /// <summary>
        /// Counts denied entries too. A map holding only false entries gives false here, even
        /// though Permissions then lists nothing.
        /// </summary>
        public bool IsApiPermissionsOnly
        {
            get { return (m_permissions.Count == 0); }
        }

        public string UserName
        {
            get { return m_userName; }
            set
            {
                // Saves only when the text changes; != compares string values.
                if (m_userName != value)
                {
                    m_userName = value;
                    this.SerializeToXml();
                }
            }
        }

        public string LoggedInUserEmail
        {
            get { return m_userEmail; }
            set
            {
                if (m_userEmail != value)
                {
                    m_userEmail = value;
                    this.SerializeToXml();
                }
            }
        }

        public string ClientType
        {
            get { return m_clientType; }
            set
            {
                if (m_clientType != value)
                {
                    m_clientType = value;
                    this.SerializeToXml();
                }
            }
        }

        /// <summary>
        /// Filled once per process on the first read of StoragePath. DeleteFile uses this field
        /// directly, so before that first read it finds nothing to delete.
        /// </summary>
        private static string m_storagePath = null;

        public static string StoragePath
        {
            get
            {
                if (String.IsNullOrEmpty(m_storagePath))
                {
                    // For example, process ID 4120 gives DXLAPI4120.tmp in the temp folder.
                    // HouseKeep matches this same pattern.
                    m_storagePath = String.Format("DXLAPI{0}.tmp", Process.GetCurrentProcess().Id);
                    m_storagePath = Path.Combine(Path.GetTempPath(), m_storagePath);
                }
                return m_storagePath;
            }
        }

        /// <summary>
        /// Deserializes the shared data from the file at the storage path.
        /// </summary>
        /// <returns>The restored shared data if the file exists and deserialization was successful, otherwise null.</returns>
        public static SharedData DeserializeFromXml()
        {
            // wrap this in whole in try catch since we do not want anything thrown out of it.
            try
            {
                string fileName = StoragePath;
                if (!(String.IsNullOrEmpty(fileName))
                    && File.Exists(fileName))
                {
                    // Opened so that the RTD server can still write the file meanwhile: a write refused while the
                    // file is read would be lost (under Mono the refused write also empties the file).
                    using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        return ObjectXmlSerializationHelper<SharedData>.loadFromString(reader.ReadToEnd());
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Serializes the shared data to the file at the storage path. 
        /// </summary>
        /// <returns>True if successful in serializing the shared data, otherwise false.</returns>
        public bool SerializeToXml()
        {
            try
            {
                // Any exception just yields false. The property setters ignore the result, so a
                // failed write goes unnoticed there.
                ObjectXmlSerializationHelper<SharedData>.save(this, StoragePath, SerializedFormat.Document);
                return true;
            }
            catch { }

            return false;
        }

        public static void DeleteFile()
        {
            try
            {
                // Errors are swallowed, so a file that cannot be deleted simply stays.
                if ((!(String.IsNullOrEmpty(m_storagePath)))
                    && File.Exists(m_storagePath))
                {
                    File.Delete(m_storagePath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Removes files matching DXLAPI*.tmp in the temp folder that were created more than a
        /// month ago, whichever process wrote them. Each file has its own try, so one failure does
        /// not stop the rest.
        /// </summary>
        public static void HouseKeep()
        {
            try
            {
                var pFolder = Path.GetTempPath();
                if (Directory.Exists(pFolder))
                {
                    string[] files = Directory.GetFiles(pFolder, "DXLAPI*.tmp");
                    foreach (string pFilePath in files)
                    {
                        try
                        {
                            FileInfo pInfo = new FileInfo(pFilePath);
                            // AddMonths(-1) steps back one calendar month at the current time of
                            // day. The cutoff is that moment, not a fixed count of days.
                            if (pInfo.CreationTime < DateTime.Now.AddMonths(-1))
                            {
                                File.Delete(pFilePath);
                            }
                        }
                        catch { }
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Assigns through ref and saves only on a real change, so setting the same value twice
        /// writes the file once.
        /// </summary>
        void UpdateValue(ref bool oldValue, bool newValue)
        {
            if (oldValue != newValue)
            {
                oldValue = newValue;
                this.SerializeToXml();
            }
        }

        /// <summary>
        /// Sets fields directly without saving, and leaves the connection and emulation flags
        /// alone. The caller's UpdateValue does the save.
        /// </summary>
        void ClearAllValues()
        {
            m_permissions.Clear();
            m_hasClientDataVisibility = false;
            m_pendingQueries = false;
            m_userName = string.Empty;
            m_clientType = string.Empty;
            m_userEmail = string.Empty;
        }

    }
}
