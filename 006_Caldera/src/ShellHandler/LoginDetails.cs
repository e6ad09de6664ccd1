/*
 * Mutable holder for the results of a login: account, server and credentials, session and
 * deployment paths, version, HTTP and proxy settings, and software component names. Nullable flags
 * let a setting stay unset instead of reading as false.
 */
using System;

namespace Caldera.ShellHandler
{
	public class LoginDetails : ILoginDetails
	{
		public string AccountId { get; set; }
		public string Server { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }

		public bool? EmulatedSession { get; set; }
		public string BusinessLogicPath { get; set; }

		public string DeploymentUrl { get; set; }
		public string UserXS2ServicePath { get; set; }

		public string Version { get; set; }

		public bool? HttpCompressionEnabled { get; set; }
		public bool? InsSupportEnabled { get; set; }
		public bool? Http10Enabled { get; set; }
		public bool? DoNotUseProxyEnabled { get; set; }
		public bool? ManualProxyEnabled { get; set; }
		public string Proxy { get; set; }
		public string ProxyDomain { get; set; }
		public string ProxyUserName { get; set; }
		public string ProxyPassword { get; set; }

		/// <summary>
		/// Program prints these one per line after a login; null means no components were reported.
		/// </summary>
		public string[] SoftwareComponents { get; set; }
	}
}
