using System;
using System.Configuration;
using System.Data.SqlClient;

namespace lorleRix.Tests.DataAccess
{
    /// <summary>
    /// Connection strings for the SQL Server stand-in, built from braneliaDB in App.config; the
    /// port comes from SQLSERVER_PORT when it is set.
    /// </summary>
    public static class Datenbank
    {
        public static string ConnectionString(string datenbank, string benutzer = null, string passwort = null)
        {
            var b = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["braneliaDB"].ConnectionString) { InitialCatalog = datenbank };
            string port = Environment.GetEnvironmentVariable("SQLSERVER_PORT");
            if (!string.IsNullOrEmpty(port)) b.DataSource = b.DataSource.Split(',')[0] + "," + port;
            if (benutzer != null) { b.UserID = benutzer; b.Password = passwort; }
            return b.ConnectionString;
        }

        /// <summary>A database name no other test run uses.</summary>
        public static string NeuerName(string praefix)
        {
            return praefix + "_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }
}
