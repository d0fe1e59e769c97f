/*
 * Runs SQL Server administration over ADO.NET: creating an empty database, creating a login that
 * owns a database, and changing a login's password. Both constructors reduce their input to a
 * connection string aimed at master plus the name of the target database, and every public method
 * opens its own connection from it. Names and password literals are written into the statement
 * text, so identifiers pass through QuoteName and passwords through QuoteString first. Failures
 * are reported as false rather than as exceptions, except when the fallback in SQLBenutzerAnlegen
 * itself fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace lorleRix.DataAccess.Verwaltung
{
    /// <summary>
    /// Hier sind grundlegende Funktionen aus der Datenbank enthalten. Z.B. der Benutzer anlegen
    /// </summary>
    public class DBSicherheitsfunktionen
    {
        /// <summary>
        /// Always a connection string to master; _Datenbank names the database the methods create
        /// or grant rights in.
        /// </summary>
        private string _conStr;
        private string _Datenbank;

        #region Connection-Construktor

        public DBSicherheitsfunktionen(string server, string benutzer, string passwort, string datenbank)
        {
            var conStrBuilder = new SqlConnectionStringBuilder();
            conStrBuilder.DataSource = server;
            // An empty or null user selects Windows integrated security, and the password is then
            // ignored.
            if (!string.IsNullOrEmpty(benutzer))
            {
                conStrBuilder.UserID = benutzer;
                conStrBuilder.Password = passwort;
                conStrBuilder.IntegratedSecurity = false;
            }
            else
            {
                conStrBuilder.IntegratedSecurity = true;
            }
            // Connecting to master lets CREATE DATABASE and CREATE LOGIN run before the target
            // database exists.
            conStrBuilder.InitialCatalog = "master";
            this._conStr = conStrBuilder.ConnectionString;
            this._Datenbank = datenbank;
        }

        public DBSicherheitsfunktionen(string connectionString, string datenbank)
        {
            var conStrBuilder = new SqlConnectionStringBuilder();
            // Server and credentials come from the given string; only the catalog is forced to
            // master.
            conStrBuilder.ConnectionString = connectionString;
            conStrBuilder.InitialCatalog = "master";
            this._conStr = conStrBuilder.ConnectionString;
            this._Datenbank = datenbank;
        }
        #endregion

        /// <summary>
        /// Bracket-quotes an identifier and doubles any closing bracket, e.g. "a]b" becomes
        /// "[a]]b]"; null becomes "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes for use inside a '...' literal, e.g. "O'Neil" becomes "O''Neil";
        /// the caller writes the surrounding quotes.
        /// </summary>
        private static string QuoteString(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Guid format "N" yields 32 hex digits without hyphens, so each name is 33 characters long
        /// and begins with the letter U.
        /// </summary>
        public static string getNewSQLBenutzerName()
        {
            var guid = Guid.NewGuid().ToString("N");
            return "U" + guid;
        }

        /// <summary>
        /// Any failure, such as the database already existing or missing rights, yields false with
        /// no detail.
        /// </summary>
        public bool CreateEmptyDatabase()
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(this._conStr))
                {
                    string[] commands = { string.Format("CREATE DATABASE {0}", QuoteName(this._Datenbank)) };

                    if (sqlConnection.State == ConnectionState.Closed)
                    {
                        sqlConnection.Open();
                    }

                    for (int i = 0; i < commands.Length; i++)
                    {
                        using (SqlCommand command = new SqlCommand(commands[i], sqlConnection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    sqlConnection.Close();

                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SQLBenutzerAnlegen(string SQLbenutzer, string SQLpasswort)
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(this._conStr))
                {
                    string benutzer = SQLbenutzer;
                    string passwort = SQLpasswort;
                    // The order matters: the login is created at server level, USE switches this
                    // same connection to the target database, and only there can the user be
                    // mapped to the login and added to db_owner.
                    string[] commands = { string.Format("CREATE LOGIN {0} WITH PASSWORD='{1}';", QuoteName(benutzer), QuoteString(passwort)),
                string.Format("USE {0};", QuoteName(this._Datenbank)),
                string.Format("CREATE USER {0} FOR LOGIN {0};", QuoteName(benutzer)),
                string.Format("ALTER ROLE [db_owner] ADD MEMBER {0}", QuoteName(benutzer))};

                    if (sqlConnection.State == ConnectionState.Closed)
                    {
                        sqlConnection.Open();
                    }

                    for (int i = 0; i < commands.Length; i++)
                    {
                        using (SqlCommand command = new SqlCommand(commands[i], sqlConnection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    sqlConnection.Close();

                    return true;
                }
            }
            catch (Exception)
            {
                // On any failure the given password is set on the login over a fresh connection
                // and false is returned, so when CREATE LOGIN fails because the login exists, the
                // login still ends up with this password. Steps that already ran are not undone,
                // and if this ALTER LOGIN throws, the exception leaves the method.
                using (SqlConnection sqlConnection = new SqlConnection(_conStr))
                {
                    sqlConnection.Open();
                    new SqlCommand(string.Format("ALTER LOGIN {0} WITH PASSWORD='{1}'", QuoteName(SQLbenutzer), QuoteString(SQLpasswort)), sqlConnection).ExecuteNonQuery();
                }
                return false;

            }
        }

        /// <summary>
        /// Returns false on any error.
        /// </summary>
        public bool SQLBenutzerPasswortAendern(string SQLbenutzer, string neuesPWD, string altesPWD)
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_conStr))
                {
                    sqlConnection.Open();
                    // OLD_PASSWORD makes the server verify the current password; a wrong one fails
                    // the statement and the method returns false.
                    using (SqlCommand command = new SqlCommand(string.Format("ALTER LOGIN {0} WITH PASSWORD='{1}' OLD_PASSWORD='{2}';", QuoteName(SQLbenutzer), QuoteString(neuesPWD), QuoteString(altesPWD)), sqlConnection))
                    {
                        command.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        //erzwinge ändern
        public bool SQLBenutzerPasswortAendern(string SQLbenutzer, string neuesPWD)
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(_conStr))
                {
                    sqlConnection.Open();
                    // Without OLD_PASSWORD the password is replaced regardless of the current one.
                    using (SqlCommand command = new SqlCommand(string.Format("ALTER LOGIN {0} WITH PASSWORD='{1}';", QuoteName(SQLbenutzer), QuoteString(neuesPWD)), sqlConnection))
                    {
                        command.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
