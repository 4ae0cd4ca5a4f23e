using Xunit;

// The tests share one database and the working directory, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace syvoVik.Tests
{
    using System.Configuration;
    using Npgsql;

    /// <summary>
    /// Writes test rows into the tests' own database, the one that App.config names.
    /// </summary>
    internal static class Db
    {
        public static object Run(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["belvaroConnectionString"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public static void Reset()
        {
            Run("TRUNCATE ScreenAbs, ScreenClass, employee, AlSendTmp RESTART IDENTITY CASCADE");
        }

        /// <summary>
        /// Adds a resolution with its 26 positions, the i-th at (i, 100 + i), and gives its ID.
        /// </summary>
        public static int AddResolution(string key)
        {
            int id = (int)Run("INSERT INTO ScreenClass (Class) VALUES (@p0) RETURNING ID", key);
            for (int i = 0; i < 26; i++)
            {
                Run("INSERT INTO ScreenAbs (ClassID, x, y) VALUES (@p0, @p1, @p2)", id, i, 100 + i);
            }
            return id;
        }

        public static int AddListing(string title, string keyvalue)
        {
            return (int)Run("INSERT INTO AlSendTmp (mtitle, keyvalue, danjia, pic1) VALUES (@p0, @p1, 12.5, @p2) RETURNING ID", title, keyvalue, title + ".jpg");
        }
    }
}
