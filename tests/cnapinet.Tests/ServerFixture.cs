using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace cnapinet.Tests
{
    /// <summary>
    /// Starts the stand-in ConceptNet server on a free loopback port, with the data file that ships
    /// beside it, and points the library at it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        private readonly HttpListener listener;

        public ServerFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = ConceptNetServer.Server.Start(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
            Common.SERVER_URL = "http://127.0.0.1:" + port;
            Common.API_URL = Common.SERVER_URL + "/api/";
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
