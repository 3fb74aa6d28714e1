using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iDoklad2Pohoda.Tests
{
    internal static class Sample
    {
        public static string PohodaPath => Path.Combine(AppContext.BaseDirectory, "Pohoda");

        public static string PohodaDatabase { get; } = CreatePohodaDatabase();

        private static string CreatePohodaDatabase()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "pohoda.mdb");
            File.Delete(path);
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                new SqliteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pohoda.sql")), connection).ExecuteNonQuery();
            }

            return path;
        }
    }
}
