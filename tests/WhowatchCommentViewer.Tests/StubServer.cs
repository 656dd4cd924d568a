using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using WhowatchLib;

namespace WhowatchCommentViewer.Tests
{
    /// <summary>
    /// One stand-in API server for the whole test run, on a free loopback port, with API pointed at it.
    /// </summary>
    static class StubServer
    {
        public static readonly string Url = Start();

        static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new WhowatchApi.ApiServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            return API.ApiBaseUrl = "http://127.0.0.1:" + port;
        }

        public static CookieContainer SignedIn()
        {
            var cc = new CookieContainer();
            cc.Add(new Uri(Url), new Cookie("session", "test"));
            return cc;
        }
    }
}
