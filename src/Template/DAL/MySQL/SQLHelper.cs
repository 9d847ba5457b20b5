/*
 * Opens a MySQL connection, runs one text command with optional parameters, and returns the open
 * reader. DataReader creates the connection and command, PrepareCommand opens the connection and
 * fills the command, and then the reader holds on to the connection while the command is disposed.
 */
using System.Data;
using MySql.Data.MySqlClient;

namespace CYRINO.VS2005AddIns.Template.DAL.MySQL
{
    /// <summary>
    /// SQLHelper
    /// </summary>
    public sealed class SQLHelper
    {
        /// <summary>
        /// The reader owns the connection: CloseConnection closes it when the caller closes the
        /// reader, so callers must close it.
        /// </summary>
        public static MySqlDataReader DataReader(string connectionString, string sqlText, params MySqlParameter[] parms)
        {
            MySqlConnection cn = new MySqlConnection(connectionString);
            MySqlCommand cmd = new MySqlCommand();
            try
            {
                PrepareCommand(cn, null, cmd, sqlText, parms);
                MySqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return dr;
            }
            catch
            {
                // No reader is returned to close the connection.
                cn.Close();
                throw;
            }
            finally
            {
                // Runs on success and on failure alike; once the reader exists the command is no
                // longer needed, so only the connection stays open.
                cmd.Parameters.Clear(); cmd.Dispose();
            }
        }
        private static void PrepareCommand(MySqlConnection connection, MySqlTransaction trans, MySqlCommand sqlCommand, string sqlText, MySqlParameter[] parms)
        {
            // A connection that is already open is used as it is.
            if (connection.State != ConnectionState.Open) connection.Open();
            sqlCommand.Connection = connection;
            sqlCommand.CommandText = sqlText;
            sqlCommand.CommandType = CommandType.Text;
            if (trans != null) sqlCommand.Transaction = trans;
            // Passing null explicitly gives a null array, which adds no parameters.
            if (parms != null)
            {
                foreach (MySqlParameter parm in parms)
                    sqlCommand.Parameters.Add(parm);
            }
        }
    }
}
