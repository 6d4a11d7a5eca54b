/*
 * Stand-in for SQL Server (stubs/TdsServer): the command that starts the server.
 *   mono build/bin/TdsServer/TdsServer.exe [port] [database file]
 * Defaults come from TdsServer.exe.config (Address, Port, Database file beside the exe).
 * Stops on Enter or Ctrl+C. With TDS_TRACE=1 in the environment it prints each batch it runs.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;

namespace Stubs.TdsServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string address = ConfigurationManager.AppSettings["Address"] ?? "127.0.0.1";
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"] ?? "14330");
            // A path on the command line is taken from the current folder; the configured default
            // lives beside the exe (under build/, out of the source tree).
            string database = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["Database"] ?? "sample.db");
            using (TdsServer server = new TdsServer(database, IPAddress.Parse(address), port))
            {
                server.Log = Console.Out;
                server.Start();
                Console.WriteLine("SQL Server stand-in listening on {0},{1} (SQLite file {2})", address, server.Port, server.DatabasePath);
                Console.WriteLine("Connection string: " + server.ConnectionString);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                new Thread(() => { try { if (Console.In.ReadLine() != null) stop.Set(); } catch (Exception) { } }) { IsBackground = true }.Start();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
