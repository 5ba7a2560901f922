/*
 * A thin helper over System.Data.SQLite for the folder-library database. SQLiteOpenHelper sets
 * connectionString; ExecuteSql runs a statement on its own connection, and ExecuteReader returns a
 * reader that closes its connection when the caller closes it. Both throw on SQL errors.
 */
using System.Data;
using System.Data.SQLite;

namespace DBUtility
{
    public static class DbHelperSQLite
    {
        /// <summary>
        /// The connection string of the database, such as "Data Source=...\data.db3;Version=3;".
        /// </summary>
        public static string connectionString = "";

        /// <summary>
        /// Runs a statement and returns the number of rows it changed.
        /// </summary>
        public static int ExecuteSql(string SQLString)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a query and returns its reader; closing the reader closes the connection.
        /// </summary>
        public static SQLiteDataReader ExecuteReader(string strSQL)
        {
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            SQLiteCommand cmd = new SQLiteCommand(strSQL, connection);
            try
            {
                connection.Open();
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }
    }
}
