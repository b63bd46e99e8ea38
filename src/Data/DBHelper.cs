/*
 * Each call opens its own Npgsql connection from the "CandidateApp" connection string, adds the
 * caller's parameters to one command, and then either fills a DataSet or returns the affected-row
 * count. The connection and command are disposed when the call returns, so callers never hold a
 * connection.
 */
using System.Configuration;
using System.Data;
using Npgsql;

namespace CandidateApp.Data
{
    /// <summary>
    /// Runs parameterized commands on the database that the "CandidateApp" connection string names.
    /// </summary>
    public static class DBHelper
    {
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["CandidateApp"].ConnectionString; }
        }

        /// <summary>
        /// One table in the DataSet for each statement of the command.
        /// </summary>
        public static DataSet ExecuteDataSet(string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                // Fill opens and closes the connection itself, so no Open call is needed here. A
                // command with two statements, such as the list query followed by its count,
                // yields two tables.
                new NpgsqlDataAdapter(command).Fill(ds);
                return ds;
            }
        }

        public static int ExecuteNonQuery(string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                // ExecuteNonQuery, unlike the adapter, needs an open connection.
                connection.Open();
                // This is the number of rows the statement changed, which is 0 when no row matches
                // the WHERE clause.
                return command.ExecuteNonQuery();
            }
        }
    }
}
