// Stand-in for System.Data.OleDb: the ACE OLE DB provider for Pohoda's MS Access database exists only on Windows.
// It hands the SQL to SQLite on the file named by the connection string's data source.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Connection;

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = (string)builder["data source"],
                Mode = SqliteOpenMode.ReadOnly
            }.ToString());
        }

        public void Open() => Connection.Open();

        public void Close() => Connection.Close();
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            command = new SqliteCommand(sql, connection.Connection);
        }

        public OleDbDataReader ExecuteReader() => new OleDbDataReader(command.ExecuteReader());
    }

    public class OleDbDataReader
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read() => reader.Read();

        // Access Yes/No columns (declared BIT here) store true as -1; integer columns come back as int, like from Access.
        public object GetValue(int ordinal)
        {
            var value = reader.GetValue(ordinal);
            if (value is long number)
            {
                return reader.GetDataTypeName(ordinal).Equals("BIT", StringComparison.OrdinalIgnoreCase) ? number != 0 : (object)(int)number;
            }

            return value;
        }
    }
}
