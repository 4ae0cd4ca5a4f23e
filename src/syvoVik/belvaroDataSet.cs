namespace syvoVik
{
    using System.Data;

    /// <summary>
    /// The typed DataSet of the belvaro database, written by hand with only the tables that AlSend
    /// uses. Each table takes its columns from the query that fills it (see src/belvaro.sql).
    /// </summary>
    public class belvaroDataSet : DataSet
    {
        public class belvaroDataTable : DataTable
        {
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public DataRow this[int index]
            {
                get { return this.Rows[index]; }
            }
        }

        public class ScreenAbsDataTable : belvaroDataTable
        {
        }

        public class employeeDataTable : belvaroDataTable
        {
        }

        public class v_AlSendTmpDataTable : belvaroDataTable
        {
        }
    }
}

namespace syvoVik.belvaroDataSetTableAdapters
{
    using System;
    using System.Configuration;
    using System.Data;
    using Npgsql;

    /// <summary>
    /// Runs one parameterized query against the database named by the connection string
    /// "belvaroConnectionString"; the values are bound as @p0, @p1, ...
    /// </summary>
    public class belvaroTableAdapter
    {
        private static NpgsqlCommand Command(string sql, object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, new NpgsqlConnection(ConfigurationManager.ConnectionStrings["belvaroConnectionString"].ConnectionString));
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("p" + i, values[i]);
            }
            return command;
        }

        /// <summary>
        /// Clears the table and fills it with the query's rows, as a generated adapter does.
        /// </summary>
        protected static int Fill(DataTable table, string sql, params object[] values)
        {
            using (NpgsqlCommand command = Command(sql, values))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                table.Clear();
                return adapter.Fill(table);
            }
        }

        protected static object Scalar(string sql, params object[] values)
        {
            return Run(sql, values, command => command.ExecuteScalar());
        }

        protected static int Execute(string sql, params object[] values)
        {
            return (int)Run(sql, values, command => command.ExecuteNonQuery());
        }

        private static object Run(string sql, object[] values, Func<NpgsqlCommand, object> run)
        {
            using (NpgsqlCommand command = Command(sql, values))
            {
                command.Connection.Open();
                try
                {
                    return run(command);
                }
                finally
                {
                    command.Connection.Close();
                }
            }
        }
    }

    public class ScreenClassTableAdapter : belvaroTableAdapter
    {
        /// <summary>
        /// The ID of the resolution key "width*height", or null when there is none.
        /// </summary>
        public int? ScalarQueryByClass(string Class)
        {
            object id = Scalar("SELECT ID FROM ScreenClass WHERE Class = @p0", Class);
            return (id == null || id is DBNull) ? null : (int?)Convert.ToInt32(id);
        }
    }

    public class ScreenAbsTableAdapter : belvaroTableAdapter
    {
        /// <summary>
        /// The click positions of one resolution, in ID order.
        /// </summary>
        public int FillBy(belvaroDataSet.ScreenAbsDataTable dataTable, int ClassID)
        {
            return Fill(dataTable, "SELECT ID, ClassID, x, y FROM ScreenAbs WHERE ClassID = @p0 ORDER BY ID", ClassID);
        }
    }

    public class employeeTableAdapter : belvaroTableAdapter
    {
        public int FillByEmpID(belvaroDataSet.employeeDataTable dataTable)
        {
            return Fill(dataTable, "SELECT EmpID, Alu, Alp FROM employee ORDER BY EmpID");
        }
    }

    public class v_AlSendTmpTableAdapter : belvaroTableAdapter
    {
        /// <summary>
        /// The listings not yet sent, in ID order.
        /// </summary>
        public int Fill(belvaroDataSet.v_AlSendTmpDataTable dataTable)
        {
            return Fill(dataTable, "SELECT * FROM v_AlSendTmp ORDER BY ID");
        }
    }

    public class AlSendTmpTableAdapter : belvaroTableAdapter
    {
        /// <summary>
        /// Marks the listing with this ID as sent.
        /// </summary>
        public int UpdateSend(int ID)
        {
            return Execute("UPDATE AlSendTmp SET Sent = true WHERE ID = @p0", ID);
        }
    }
}
