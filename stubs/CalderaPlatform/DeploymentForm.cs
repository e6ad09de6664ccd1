// Stand-in for the Caldera platform's deployment launcher (DeploymentForm of the Caldera libraries, not in
// this repository), which deploys and starts a Caldera application before the shell handler talks to it.
// No Caldera application is deployed here, so there is nothing to deploy or start.
using System;

namespace Caldera.ShellHandler
{
	public static class DeploymentForm
	{
		public static void DeployApplication(CalderaApplication app, IntPtr hWnd, bool interactive)
		{
		}
	}
}
