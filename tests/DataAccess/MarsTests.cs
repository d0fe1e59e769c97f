using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Xunit;

namespace lorleRix.Tests.DataAccess
{
    /// <summary>
    /// Multiple Active Result Sets on one connection to the stand-in, as the first commit's nested
    /// reads use them: commands run while a reader is open, in the connection's transaction.
    /// </summary>
    public class MarsTests
    {
        [Fact]
        public void VerschachtelteLesung_SiehtDieOffeneTransaktion()
        {
            string tabelle = Datenbank.NeuerName("Mars");
            using (var con = new SqlConnection(Datenbank.ConnectionString("master")))
            {
                con.Open();
                using (var tx = con.BeginTransaction())
                {
                    new SqlCommand("CREATE TABLE " + tabelle + " (n int); INSERT INTO " + tabelle + " VALUES (1), (2), (3)", con, tx).ExecuteNonQuery();
                    var zeilen = new List<string>();
                    // Rows far longer than a packet: the reply takes more packets than the window allows at once.
                    using (var leser = new SqlCommand("SELECT n, REPLICATE('x', 20000) FROM " + tabelle + " ORDER BY n", con, tx).ExecuteReader())
                    {
                        while (leser.Read())
                        {
                            var innen = new SqlCommand("SELECT COUNT(*) FROM " + tabelle + " WHERE n <= @n", con, tx);
                            innen.Parameters.AddWithValue("@n", leser.GetInt32(0));
                            zeilen.Add(leser.GetInt32(0) + ":" + innen.ExecuteScalar() + ":" + leser.GetString(1).Length);
                        }
                    }
                    Assert.Equal(new[] { "1:1:20000", "2:2:20000", "3:3:20000" }, zeilen);
                    tx.Rollback();
                }
            }
        }
    }
}
