/*
 * Makes SQLite test databases and fills them. Create runs the schema script on a new file, and
 * Insert adds one row per call, binding the values as parameters. Each call opens and closes its
 * own connection, so the converters under test can open the file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace WINGIS2015ToWINGIS30.Tests
{
    /// <summary>
    /// Makes input databases from stubs/OleDb/schema.sql and fills them through parameterised inserts.
    /// </summary>
    static class TestDatabase
    {
        public static string Create(string directory, string name)
        {
            var path = Path.Combine(directory, name);
            // The schema script is read from the test output directory. Opening the connection
            // creates the file.
            Execute(path, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
            return path;
        }

        public static void Insert(string path, string table, params (string Column, object Value)[] values)
        {
            var columns = string.Join(", ", values.Select(value => value.Column));
            // Placeholders are numbered by position, $p0, $p1 and so on, to match the names that
            // Execute binds. Table and column names are put into the SQL text as given.
            var placeholders = string.Join(", ", values.Select((value, index) => "$p" + index));
            Execute(path, "INSERT INTO " + table + " (" + columns + ") VALUES (" + placeholders + ")", values.Select(value => value.Value).ToArray());
        }

        private static void Execute(string path, string sql, params object[] values)
        {
            // Pooling is off, so no pooled connection keeps the file open after the using block.
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                for (var index = 0; index < values.Length; index++)
                {
                    // A null value is sent as SQL NULL through DBNull.Value.
                    command.Parameters.AddWithValue("$p" + index, values[index] ?? DBNull.Value);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
