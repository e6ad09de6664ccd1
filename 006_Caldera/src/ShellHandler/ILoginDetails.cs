/*
 * Read-only view of the settings needed to sign in, covering credentials, server, deployment
 * paths, proxy options and software components. The nullable bool members can be null as well as
 * true or false, so callers must handle all three states.
 */
using System;

namespace Caldera.ShellHandler
{
	public interface ILoginDetails
	{
		string AccountId { get; }
		string Server { get; }
		string UserName { get; }
		string Password { get; }
		string DeploymentUrl { get; }
		string UserXS2ServicePath { get; }

		string Version { get; }
		string BusinessLogicPath { get; }

		bool? EmulatedSession { get; }
		bool? HttpCompressionEnabled { get; }
		bool? InsSupportEnabled { get; }

		bool? Http10Enabled { get; }
		bool? DoNotUseProxyEnabled { get; }
		bool? ManualProxyEnabled { get; }

		string Proxy { get; }
		string ProxyDomain { get; }
		string ProxyUserName { get; }
		string ProxyPassword { get; }

		string[] SoftwareComponents { get; }
	}
}
