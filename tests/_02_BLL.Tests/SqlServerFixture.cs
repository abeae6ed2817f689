/*
 * Provides a database server process for tests in the SqlServer collection. The constructor picks
 * a free loopback port and starts the server program under mono with a new data folder and
 * ApplicationFlowDataBase.sql. It then blocks until the port accepts connections. Dispose kills
 * the process and removes the data folder. FreePort and WaitUntilListening are static, and
 * SvnServerFixture reuses both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace _02_BLL.Tests
{
    /// <summary>Starts the SQL Server stand-in on a free port with the shipped schema; stops it at the end.</summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly Process server;
        /// <summary>
        /// A unique folder per fixture keeps separate runs from sharing data; Dispose deletes it.
        /// </summary>
        private readonly string data = Path.Combine(Path.GetTempPath(), "sqlstandin-" + Guid.NewGuid().ToString("N"));

        public string Address { get; }

        public SqlServerFixture()
        {
            int port = FreePort();
            // Host and port are separated by a comma, which is the form SQL Server connection
            // strings use.
            Address = "127.0.0.1," + port;

            string bin = AppDomain.CurrentDomain.BaseDirectory;
            server = Process.Start(new ProcessStartInfo("mono", "SqlServerStandIn.exe " + port + " " + data + " ApplicationFlowDataBase.sql")
            {
                WorkingDirectory = bin,
                UseShellExecute = false
            });
            WaitUntilListening(port);
        }

        public static int FreePort()
        {
            // Binding port 0 lets the operating system choose a free port; the listener is then
            // stopped so the server can bind that port itself.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void WaitUntilListening(int port)
        {
            // Tries to connect up to 100 times, 100 ms apart, which is about 10 seconds in all,
            // and then throws TimeoutException.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("nothing listens on port " + port);
        }

        public void Dispose()
        {
            // Waiting for the exit before deleting means the process no longer works in the data
            // folder.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// Test classes marked [Collection("SqlServer")] share one fixture instance, so the server
    /// starts once for all of them.
    /// </summary>
    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}
