using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Sollavo.TalvelixApiClient;
using Sollavo.TalvelixApiCommon;
using TalvelixApiServer;

namespace Enterprise.Tests.P001
{
	/// <summary>
	/// The API server stand-in started in-process on a free loopback port, over a temporary copy of
	/// its data folder (tests may edit it); disposed, it stops and the copy is deleted.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		private readonly ApiServer m_server = new ApiServer();

		public StandIn()
		{
			// the server's data folder, copied to the output on build
			string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			string[] files = Directory.GetFiles(data);
			DataDir = Path.Combine(Path.GetTempPath(), "p001-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataDir);
			foreach (string file in files)
			{
				File.Copy(file, Path.Combine(DataDir, Path.GetFileName(file)));
			}
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			m_server.Start(Port, DataDir);
		}

		public int Port { get; private set; }

		public string DataDir { get; private set; }

		/// <summary>The ApiUrl setting that points the client at the stand-in.</summary>
		public string Url
		{
			get { return "http://127.0.0.1:" + Port; }
		}

		/// <summary>A client set up the way 010's ApiHelper sets it up.</summary>
		public ApiClient Client(string apiVersion = "1.1")
		{
			return new ApiClient(Url, 20000)
			{
				ApiHeader = new ApiSoapHeader
				{
					ClientApplicationId = Guid.Empty.ToString(),
					ApiVersion = new ApiVersion(apiVersion),
					ClientBuildVersion = "1.2.3",
					ClientCurrencyISO = "USD"
				}
			};
		}

		/// <summary>A client logged in the way 010 logs in: validate, then loginHashed.</summary>
		public ApiClient LoggedIn(string user, string password)
		{
			ApiClient client = Client();
			client.loginHashed(user, client.validate(user, password));
			return client;
		}

		public void Dispose()
		{
			m_server.Stop();
			Directory.Delete(DataDir, true);
		}
	}
}
