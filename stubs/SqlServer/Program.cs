// Stand-in for Microsoft SQL Server: a TDS server on 127.0.0.1 that hands every statement to PostgreSQL.
//
// Usage (build: dotnet build stubs/SqlServer -c Release):
//   dotnet stubs/SqlServer/bin/Release/SqlServerStandIn.dll --port 14330 --sa-password 'Secret#1' \
//       [--pg "Host=/var/run/postgresql;Username=postgres"] [--trace]
// Environment variables instead of arguments: SQLSTANDIN_PORT, SQLSTANDIN_SA_PASSWORD, SQLSTANDIN_PG, SQLSTANDIN_TRACE=1.
//
// PostgreSQL: the default connection is the unix socket /var/run/postgresql as PostgreSQL's admin
// user postgres. Debian allows that only by peer authentication, so run the stand-in as the OS user
// postgres (as root: `runuser -u postgres -- dotnet .../SqlServerStandIn.dll ...`), or pass an Npgsql
// connection string with a password (e.g. "Host=127.0.0.1;Username=postgres;Password=...").
// The user must be a superuser: the stand-in creates databases and adjusts a cast in each one.
//
// SQL Server database X is PostgreSQL database "X" (case kept); tables live in schema dbo. The
// logins made with CREATE LOGIN and their databases are kept in database master, schema sqlstandin.
// Clients connect with e.g. "Data Source=127.0.0.1,14330;Initial Catalog=braneliaDB;User ID=sa;Password=...".
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static bool Trace;

        public static int Main(string[] args)
        {
            int port = int.TryParse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT"), out var p) ? p : 14330;
            string sa = Environment.GetEnvironmentVariable("SQLSTANDIN_SA_PASSWORD");
            string pgcs = Environment.GetEnvironmentVariable("SQLSTANDIN_PG") ?? "Host=/var/run/postgresql;Username=postgres";
            Trace = Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") == "1";
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string next = i + 1 < args.Length ? args[i + 1] : null;
                if (a == "--port" && next != null) { port = int.Parse(next); i++; }
                else if (a == "--sa-password" && next != null) { sa = next; i++; }
                else if (a == "--pg" && next != null) { pgcs = next; i++; }
                else if (a == "--trace") Trace = true;
                else { Console.Error.WriteLine("usage: SqlServerStandIn --port N --sa-password PW [--pg NPGSQL-CONNECTION-STRING] [--trace]"); return 2; }
            }
            if (string.IsNullOrEmpty(sa)) { Console.Error.WriteLine("the sa password is missing (--sa-password or SQLSTANDIN_SA_PASSWORD)"); return 2; }
            Catalog.AdminConnectionString = pgcs;
            Catalog.SaPassword = sa;
            Catalog.Init();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var session = new Session(client);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }
}
