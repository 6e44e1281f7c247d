// Stand-in for System.Data.OleDb.OleDbCommand with the Jet 4.0 provider: runs the command text on
// the SQLite file that the connection opened.
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    /// <summary>
    /// Runs its command text on its connection; each ExecuteReader starts a new SQLite command, so
    /// a second command may run while a reader is open.
    /// </summary>
    public class OleDbCommand : IDisposable
    {
        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public OleDbDataReader ExecuteReader()
        {
            var command = Connection.SqliteConnection.CreateCommand();
            // Jet binds "?" placeholders by position, in the order the values were added; SQLite's
            // "?NNN" form names each position.
            var position = 0;
            command.CommandText = Regex.Replace(CommandText, @"\?", match => "?" + ++position);
            for (var index = 0; index < Parameters.Values.Count; index++)
            {
                command.Parameters.AddWithValue("?" + (index + 1), Parameters.Values[index]);
            }
            return new OleDbDataReader(command);
        }

        /// <summary>
        /// Holds nothing to release: each reader disposes the SQLite command it runs.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
