/*
 * Describes a machine in XML configuration: its name, enabled flag, CPU count, threads per CPU,
 * and memory limits stored as whole megabytes. Setting Name also decides IsRemote, by comparing
 * the name with this machine's name, "localhost", loopback addresses and the local adapter
 * addresses. Those adapter addresses are read once through WMI and cached in a static list.
 * Equality and hashing use Name alone.
 */
using System;
using System.Collections;
using System.Net;
using System.Management;

namespace Sollavo.Util.Threading
{
   	[Serializable]
    public class MachineDescriptor : IComparable<MachineDescriptor>
	{
        private const long ONE_MEG = 1048576;
        private bool m_isRemote;
		private string m_name = String.Empty;
		private bool m_isEnabled = true;
        private int m_CPUCount = 1;
        private int m_threadsPerCPU = 2;
        private int m_memoryAvailable = 0;
        private int m_maxProcessMemory = 0;
		/// <summary>
		/// Filled on first use of LocalIPAddresses and kept for the rest of the process lifetime.
		/// </summary>
		private static ArrayList	s_localIPAddresses;

		public MachineDescriptor()
		{}

        static MachineDescriptor()
        {			
        }

        [System.Xml.Serialization.XmlIgnore]
        private static ArrayList LocalIPAddresses
		{
			get
			{
				if(s_localIPAddresses == null)
				{
					// Created before the query runs, because getLocalIPAddresses adds directly
					// into this field.
					s_localIPAddresses = new ArrayList();		
					getLocalIPAddresses();
				}
				return s_localIPAddresses;
			}
		}


        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name
		{
			get
			{
                return m_name;
			}
			set
			{
                m_name = value;
                // The machine is assumed remote until one of the checks below proves otherwise. A
                // null value is stored and then throws at StartsWith.
                m_isRemote = true;

                // This is a case-insensitive prefix test: with machine name BUILD01, both
                // "build01.corp" and "BUILD01" count as local. "localhost" must match the whole
                // value.
                if (value.StartsWith(System.Environment.MachineName,StringComparison.OrdinalIgnoreCase) || String.Compare(value, "localhost", true) == 0)
                {
					m_isRemote = false;
                    return;
                }

				// Other host names fail to parse here. The exception is swallowed and the machine
				// stays remote.
				try
				{
					IPAddress ipAddress = IPAddress.Parse(value);

					if (IPAddress.IsLoopback(ipAddress) || isLocalIPAddress(ipAddress))
					{
						m_isRemote = false;
					}

				}
				catch(Exception)
				{}
			}
		}

        [System.Xml.Serialization.XmlAttribute("IsEnabled")]
        public bool IsEnabled
        {
            get{return m_isEnabled;}
            set{m_isEnabled = value;}
        }

        [System.Xml.Serialization.XmlAttribute("MemoryAvailable")]
        public int MemoryAvailableMegaBytes
        {
            get { return m_memoryAvailable; }
            set { m_memoryAvailable = value; }
        }

        [System.Xml.Serialization.XmlAttribute("MaxProcessMemory")]
        public int MaxProcessMemoryMegaBytes
        {
            get { return m_maxProcessMemory; }
            set { m_maxProcessMemory = value; }
        }

        [System.Xml.Serialization.XmlAttribute("CPUCount")]
        public int CPUCount
        {
            get{return m_CPUCount;}
            set { m_CPUCount = value; }
        }

        [System.Xml.Serialization.XmlAttribute("ThreadsPerCPU")]
        public int ThreadsPerCPU 
		{
            get { return m_threadsPerCPU; } 
		 	set{m_threadsPerCPU = value;}
		}

        [System.Xml.Serialization.XmlIgnore]
        public bool IsRemote 
		{
            get { return m_isRemote; }
		}



        [System.Xml.Serialization.XmlIgnore]
        public long MemoryAvailable
        {
            // Multiplying int megabytes by a long constant is done in long, so 4096 MB gives
            // 4294967296 bytes without overflow.
            get{return m_memoryAvailable * ONE_MEG;}
            // Truncates to whole megabytes: 1572864 bytes (1.5 MB) is stored as 1.
            set { m_memoryAvailable = (int)(value/ONE_MEG); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public long MaxProcessMemory
        {
            get { return m_maxProcessMemory * ONE_MEG; }
            set { m_maxProcessMemory = (int)(value / ONE_MEG); }
        }
        #region Overrides
        public override int GetHashCode()
		{
			// Hashes the name to match Equals. The field starts empty, so it is null only if Name
			// was set to null.
			return m_name.GetHashCode();
		}
		public override bool Equals(object other)
		{
            // The name comparison here is ordinal and case-sensitive, unlike the local-name test
            // in the Name setter.
            return other != null && 
                   GetType() == other.GetType() &&
                   m_name == ((MachineDescriptor)other).m_name;
        }
		#endregion Overrides
		private static bool isLocalIPAddress(IPAddress ipAddress)
		{
			bool isLocalAddress = false;
			foreach(string localEntry in LocalIPAddresses)
			{
				// Compares the text forms of the addresses case-insensitively, so IPv6 hex digits
				// in either case match.
				if(String.Compare(localEntry, ipAddress.ToString(), true) ==0)
				{
					isLocalAddress = true;
					break;
				}
			}

			return isLocalAddress;		
		}

		
		private static void getLocalIPAddresses()
		{
			string queryString = "SELECT IPAddress,DefaultIPGateway "+ 
				"from Win32_NetworkAdapterConfiguration WHERE IPEnabled=true";

			
			ManagementObjectSearcher query = new ManagementObjectSearcher(queryString);
			ManagementObjectCollection queryCollection = query.Get();

			foreach(ManagementObject m in queryCollection)
			{
				PropertyData IPAddressData = m.Properties["IPAddress"];
				PropertyData GatewayData = m.Properties["DefaultIPGateway"];
				// Only adapters with a default gateway contribute addresses; the WHERE clause has
				// already limited results to IP-enabled adapters.
				if((IPAddressData.IsLocal) && (GatewayData.Value != null))
				{
					// An adapter can report an array of addresses; each one is added as text.
					if(IPAddressData.IsArray)
					{
						foreach(string address in ((string[])(IPAddressData.Value)))
						{
							s_localIPAddresses.Add(address);
						}
					}
					else
					{
						s_localIPAddresses.Add(IPAddressData.Value.ToString());
					}
				}
			}
		}

        public int CompareTo(MachineDescriptor other)
        {
            // Orders by Name using culture-sensitive string comparison; a null other throws.
            return Name.CompareTo(other.Name);
        }
    }

}
