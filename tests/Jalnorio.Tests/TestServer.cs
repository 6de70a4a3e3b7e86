using System.Net;
using System.Net.Sockets;
using Jalnorio.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Jalnorio.Tests
{
    /// <summary>
    /// The API stand-in on a free loopback port, started once; JALNORIO_API points at it before
    /// ApiService is first used. Reset gives each test the seed's state again.
    /// </summary>
    public static class TestServer
    {
        static WebApplication app;

        public static string Address { get; private set; }

        public static ServerState State => app.Services.GetRequiredService<ServerState>();

        /// <summary>The server's order with this id, as the server holds it.</summary>
        public static System.Text.Json.Nodes.JsonObject Order(int id) => State.Orders.Single(o => (int)o["id"] == id);

        public static ServerState Reset()
        {
            lock (typeof(TestServer))
            {
                if (app == null)
                {
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    Address = $"http://127.0.0.1:{port}/api/";
                    Environment.SetEnvironmentVariable("JALNORIO_API", Address);
                    app = ApiServer.Build(new[] { "--urls", $"http://127.0.0.1:{port}" });
                    app.StartAsync().GetAwaiter().GetResult();
                }
                State.Reload();
                return State;
            }
        }
    }
}
