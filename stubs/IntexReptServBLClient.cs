// Stand-in for the client of the report service, which runs the screens' SQL on the ERP's Oracle
// database: here the SQL runs on PostgreSQL (stubs/intex.sql), through Npgsql. INTEX_DB holds the
// connection string, by default the local server.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        private string connectionString;

        public IntexReptServBLClient()
        {
            this.connectionString = Environment.GetEnvironmentVariable("INTEX_DB")
                ?? "Host=localhost;Database=intex;Username=intex;Password=intex";
        }

        /// <summary>
        /// Runs the SQL with its :NAME parameters and answers the rows, the column names in upper
        /// case as Oracle gives them.
        /// </summary>
        public DataSet GetDataSet(string sql, Dictionary<string, object> parameters)
        {
            DataSet ds = new DataSet();
            using (NpgsqlConnection connection = new NpgsqlConnection(this.connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
                new NpgsqlDataAdapter(command).Fill(ds);
            }
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    column.ColumnName = column.ColumnName.ToUpperInvariant();
                }
            }
            return ds;
        }
    }
}
