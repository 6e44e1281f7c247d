// Stand-in for System.Data.OleDb.OleDbConnection with the Jet 4.0 provider, which run on Windows
// only: it opens the SQLite file that the connection string's Data Source names in place of the
// Access database.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// A read-only connection to the SQLite file named by Data Source; a missing file fails on Open,
    /// and no empty database is made.
    /// </summary>
    public class OleDbConnection : IDisposable
    {
        internal SqliteConnection SqliteConnection { get; }

        public OleDbConnection(string connectionString)
        {
            var jetConnectionString = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var sqliteConnectionString = new SqliteConnectionStringBuilder
            {
                DataSource = jetConnectionString["Data Source"].ToString(),
                Mode = SqliteOpenMode.ReadOnly
            };
            SqliteConnection = new SqliteConnection(sqliteConnectionString.ToString());
        }

        public void Open()
        {
            SqliteConnection.Open();
        }

        public void Dispose()
        {
            SqliteConnection.Dispose();
        }
    }
}
