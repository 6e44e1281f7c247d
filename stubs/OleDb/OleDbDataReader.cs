// Stand-in for System.Data.OleDb.OleDbDataReader with the Jet 4.0 provider: reads the rows of a
// SQLite command and names and types their columns as Jet does.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Finds a column by name, ignoring case; a name that two selected columns share is found as
    /// table.column. A BIT column reads as a bool and NULL as DBNull.
    /// </summary>
    public class OleDbDataReader : IDisposable
    {
        private readonly SqliteCommand _command;
        private readonly SqliteDataReader _reader;
        private readonly Dictionary<string, int> _ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        internal OleDbDataReader(SqliteCommand command)
        {
            _command = command;
            _reader = command.ExecuteReader();
            // The table names are only looked up when a column name is shared.
            DataTable schema = null;
            var names = Enumerable.Range(0, _reader.FieldCount).Select(_reader.GetName).ToList();
            for (var ordinal = 0; ordinal < names.Count; ordinal++)
            {
                var name = names[ordinal];
                if (names.Count(other => string.Equals(other, name, StringComparison.OrdinalIgnoreCase)) > 1)
                {
                    schema = schema ?? _reader.GetSchemaTable();
                    name = schema.Rows[ordinal]["BaseTableName"] + "." + name;
                }
                _ordinals[name] = ordinal;
            }
        }

        public object this[string name]
        {
            get
            {
                var ordinal = _ordinals[name];
                if (_reader.IsDBNull(ordinal))
                {
                    return DBNull.Value;
                }
                return _reader.GetDataTypeName(ordinal) == "BIT" ? _reader.GetBoolean(ordinal) : _reader.GetValue(ordinal);
            }
        }

        public bool Read()
        {
            return _reader.Read();
        }

        public void Dispose()
        {
            _reader.Dispose();
            _command.Dispose();
        }
    }
}
