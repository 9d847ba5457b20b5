/*
 * Gives callers an OleDb data reader over a plain-text command, with optional parameters.
 * PrepareCommand does the shared setup: it opens the connection only when it is not already open,
 * then attaches the text, any transaction and the parameters. DataReader creates its own
 * connection that nothing else keeps, so the caller owns the returned reader and must close it to
 * release that connection.
 */
using System.Data;
using System.Data.OleDb;

namespace CYRINO.VS2005AddIns.Template.DAL.Access
{
    /// <summary>
    /// Access 数据库 帮助类
    /// </summary>
    public sealed class SQLHelper
    {
        #region 私有方法

        /// <summary>
        /// 为即将执行准备一个命令
        /// </summary>
        /// <param name="connection">OleDbConnection 对象</param>
        /// <param name="trans">OleDbTransaction 对象</param>
        /// <param name="sqlCommand">OleDbCommand 对象</param>
        /// <param name="sqlText">命令文本, 例如：Select * from Products</param>
        /// <param name="parms">执行命令所用的参数集合</param>
        private static void PrepareCommand(OleDbConnection connection, OleDbTransaction trans, OleDbCommand sqlCommand, string sqlText, OleDbParameter[] parms)
        {
            //判断连接的状态。如果是关闭状态，则打开
            if (connection.State != ConnectionState.Open)
                connection.Open();

            //cmd属性
            sqlCommand.Connection = connection;
            sqlCommand.CommandText = sqlText;
            sqlCommand.CommandType = CommandType.Text;
            if (trans != null)//是否需要用到事务处理
                sqlCommand.Transaction = trans;
            //添加cmd需要的参数
            if (parms != null)
            {
                foreach (OleDbParameter parm in parms)
                    sqlCommand.Parameters.Add(parm);
            }
        }

        #endregion          

        
        #region 扩展方法

        /// <summary>
        /// 用于返回OleDbDataReader，使用前确保connection是关闭的
        /// </summary>
        public static OleDbDataReader DataReader(string connectionString, string sqlText, params OleDbParameter[] parms)
        {
            OleDbConnection conn = new OleDbConnection(connectionString);
            OleDbCommand sqlCommand = new OleDbCommand();
            try
            {
                PrepareCommand(conn, null, sqlCommand, sqlText, parms);
                // CloseConnection ties the connection to the reader, so closing the reader also
                // closes the connection. Without it the connection stays open after the method
                // returns.
                OleDbDataReader dr = sqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
                return dr;
            }
            catch
            {
                // No reader is returned to close the connection.
                conn.Close();
                throw;
            }
            finally
            {
                // This detaches the caller's parameter objects from the command, because a
                // parameter already held by one command's collection cannot be added to another
                // command.
                sqlCommand.Parameters.Clear();
                sqlCommand.Dispose();
            }
        }

        #endregion

    }
}
