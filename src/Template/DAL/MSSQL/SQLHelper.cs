/*
 * Runs a text SQL command against SQL Server and hands back an open SqlDataReader. DataReader
 * makes a new connection and command, and PrepareCommand opens the connection and attaches the
 * text and parameters. From then on, the reader owns the connection.
 */
using System.Data;
using System.Data.SqlClient;

namespace CYRINO.VS2005AddIns.Template.DAL.MSSQL
{
    /// <summary>
    /// SQLHelper
    /// </summary>
    public sealed class SQLHelper
    {
        public static SqlDataReader DataReader(string connectionString, string sqlText, params SqlParameter[] parms)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand();
            try
            {
                PrepareCommand(cn, null, cmd, sqlText, parms);
                // CloseConnection ties the connection to the reader, so the caller must close the
                // reader, and that also closes the connection.
                SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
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
                // This runs on success too. Clearing detaches the parameters so the same
                // SqlParameter objects can be added to another command.
                cmd.Parameters.Clear(); cmd.Dispose();
            }
        }
        private static void PrepareCommand(SqlConnection connection, SqlTransaction trans, SqlCommand sqlCommand, string sqlText, SqlParameter[] parms)
        {
            // Only a connection that is not open is opened; an open one is used as it is.
            if (connection.State != ConnectionState.Open) connection.Open();
            sqlCommand.Connection = connection;
            sqlCommand.CommandText = sqlText;
            sqlCommand.CommandType = CommandType.Text;
            // A null trans leaves the command outside any transaction.
            if (trans != null) sqlCommand.Transaction = trans;
            if (parms != null)
            {
                foreach (SqlParameter parm in parms)
                    sqlCommand.Parameters.Add(parm);
            }
        }
    }
}
