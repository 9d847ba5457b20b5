/*
 * Runs a text SQL command against SQLite and returns an open data reader. The reader is created
 * with CommandBehavior.CloseConnection, so closing it closes the connection opened here; the
 * caller owns the reader and must close it.
 */
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace CYRINO.VS2005AddIns.Template.DAL.SQLite
{
	/// <summary>
	/// SQLHelper
	/// </summary>
    public sealed class SQLHelper
    {
        public static SQLiteDataReader DataReader(string connectionString, string sqlText, params SQLiteParameter[] parms)
        {
            SQLiteConnection cn = new SQLiteConnection(connectionString);
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                PrepareCommand(cn, null, cmd, sqlText, parms);
                SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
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
                // Runs on both paths, so the command is cleared and disposed even after the reader
                // is handed back.
                cmd.Parameters.Clear(); cmd.Dispose();
            }
        }
        /// <summary>
        /// Opens the connection only if it is not already open and attaches a transaction only when
        /// one is given; parameters are added in array order, and a null array adds none.
        /// </summary>
        private static void PrepareCommand(SQLiteConnection connection, SQLiteTransaction trans, SQLiteCommand sqlCommand, string sqlText, SQLiteParameter[] parms)
        {
            if (connection.State != ConnectionState.Open) connection.Open();
            sqlCommand.Connection = connection;
            sqlCommand.CommandText = sqlText;
            sqlCommand.CommandType = CommandType.Text;
            if (trans != null) sqlCommand.Transaction = trans;
            if (parms != null)
            {
                foreach (SQLiteParameter parm in parms)
                    sqlCommand.Parameters.Add(parm);
            }
        }
    }
}
