// Stand-in for System.Data.OleDb.OleDbParameterCollection with the Jet 4.0 provider: keeps the
// values to bind, in the order they were added.
using System.Collections.Generic;

namespace System.Data.OleDb
{
    /// <summary>
    /// The values for a command's "?" placeholders; as with Jet, the names play no part.
    /// </summary>
    public class OleDbParameterCollection
    {
        internal List<object> Values { get; } = new List<object>();

        public void Clear()
        {
            Values.Clear();
        }

        public void AddWithValue(string parameterName, object value)
        {
            Values.Add(value);
        }
    }
}
