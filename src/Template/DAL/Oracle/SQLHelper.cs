/*
 * Opens an Oracle connection through System.Data.OracleClient, runs one text command with optional
 * parameters, and returns the open reader. DataReader builds the connection and command and hands
 * them to PrepareCommand to open and fill, then reads with the connection bound to the reader.
 */
using System.Data;
using System.Data.OracleClient;

namespace CYRINO.VS2005AddIns.Template.DAL.Oracle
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
        public static OracleDataReader DataReader(string connectionString, string sqlText, params OracleParameter[] parms)
        {
            OracleConnection cn = new OracleConnection(connectionString);
            OracleCommand cmd = new OracleCommand();
            try
            {
                PrepareCommand(cn, null, cmd, sqlText, parms);
                OracleDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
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
                // Runs after both the return and the rethrow; clearing detaches the caller's
                // parameters before the command is disposed.
                cmd.Parameters.Clear(); cmd.Dispose();
            }
        }
        private static void PrepareCommand(OracleConnection connection, OracleTransaction trans, OracleCommand sqlCommand, string sqlText, OracleParameter[] parms)
        {
            // Checks the state so that a connection that is already open is not opened twice.
            if (connection.State != ConnectionState.Open) connection.Open();
            sqlCommand.Connection = connection;
            sqlCommand.CommandText = sqlText;
            sqlCommand.CommandType = CommandType.Text;
            // DataReader passes null, so its commands run outside any transaction.
            if (trans != null) sqlCommand.Transaction = trans;
            if (parms != null)
            {
                foreach (OracleParameter parm in parms)
                    sqlCommand.Parameters.Add(parm);
            }
        }
    }
}
