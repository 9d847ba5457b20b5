/*
 * Implements ISQLFatory explicitly, so its members can only be reached through an interface
 * reference, such as the one DALFatory creates for the type name "Oracle". The two methods that
 * take credentials build their own connection string. They catch failures, put the text in the ref
 * message and return null or false. The table and column methods use the ConnectionString property
 * and let exceptions pass to the caller. On success, each reader opened is closed before the
 * result is returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OracleClient;
using System.Data;

using CYRINO.VS2005AddIns.Template.Model;

namespace CYRINO.VS2005AddIns.Template.DAL.Oracle
{
    /// <summary>
    /// ORACLE 数据库支持操作
    /// </summary>
    public class SQLFatory : ISQLFatory
    {

        #region ISQLFatory 成员

        /// <summary>
        /// Names come back in ascending order, and rows with dbid 4 or below are skipped. On any
        /// exception the result is null, so callers must check for null before using the list.
        /// </summary>
        List<string> ISQLFatory.GetDatabaseList(string server, string userId, string password, ref string message)
        {
            string sqlText = "SELECT [name] FROM Master..SysDatabases WHERE [dbid] > 4 ORDER BY [name] ASC";
            string connectionString = string.Format("data source={0}; user id={1}; password={2};",
                                                    server, userId, password);
            try
            {
                
                List<string> list = new List<string>();

                OracleDataReader dr = SQLHelper.DataReader(connectionString, sqlText);
                while (dr.Read())
                {
                    list.Add(dr.GetString(0));
                }
                dr.Close();

                return list;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Access counts as granted only when the probe query returns a row. Any failure, including
        /// a failed open, sets message and returns false.
        /// </summary>
        bool ISQLFatory.CheckCanAccess(string server, string userId, string password, string database, ref string message)
        {
            string connectionString = "data source={0}; user id={1}; password={2}; initial catalog={3};";
            connectionString = string.Format(connectionString, server, userId, password, database);

            try
            {
                bool result = false;

                OracleDataReader dr = SQLHelper.DataReader(connectionString, "SELECT 1;");
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        List<string> ISQLFatory.GetTableList()
        {
            string sqlText = "SELECT [name]"
                           + " FROM [sysobjects]"
                           + " WHERE OBJECTPROPERTY(id, N'IsUserTable') = 1 OR OBJECTPROPERTY(id, N'IsView') = 1"
                           + " ORDER BY [name] ASC";

            List<string> list = new List<string>();

            OracleDataReader dr = SQLHelper.DataReader(this.ConnectionString, sqlText);
            while (dr.Read())
            {
                list.Add(dr.GetString(0));
            }
            dr.Close();

            return list;
        }

        List<ColumnModel> ISQLFatory.GetColumnList(string tablename)
        {
            // WHERE 1=0 fetches no rows but still yields the column schema. A ] in the name is
            // doubled so that it stays inside the brackets: a]b becomes [a]]b].
            string sqlText = "SELECT * FROM [" + tablename.Replace("]", "]]") + "] WHERE 1=0";
            OracleDataReader dr = SQLHelper.DataReader(this.ConnectionString, sqlText);
            DataTable schemaTable = dr.GetSchemaTable();
            dr.Close();

            List<object> listKey = new List<object>();
            // The key column names come from the COLUMN_NAME field of each result row. Single
            // quotes are doubled, so it's is passed as 'it''s'.
            dr = SQLHelper.DataReader(this.ConnectionString, "sp_pkeys '" + tablename.Replace("'", "''") + "';");
            while (dr.Read())
            {
                listKey.Add(dr["COLUMN_NAME"]);
            }
            dr.Close();

            List<ColumnModel> list = new List<ColumnModel>();

            foreach (DataRow row in schemaTable.Rows)
            {
                ColumnModel column = new ColumnModel();
                column.Name = row["ColumnName"];
                // A column is marked Identity only when its name equals a collected key name
                // exactly, with case taken into account.
                column.Identity = (listKey.IndexOf(column.Name) > -1);
                column.Increment = row["IsAutoIncrement"];
                column.AllowNull = row["AllowDBNull"];
                column.ColumnSize = row["ColumnSize"];
                column.DataType = row["DataType"];

                list.Add(column);
            }

            return list;
        }


        #endregion

        #region 标识连接字符串

        /// <summary>
        /// Rebuilt from the Const settings on every read, so changed settings take effect on the
        /// next query.
        /// </summary>
        private string ConnectionString
        {
            get
            {
                string connectionString = "data source={0}; user id={1}; password={2}; initial catalog={3};";
                connectionString = string.Format(connectionString, Const.ConfigServer, Const.ConfigUserId, Const.ConfigPassword, Const.ConfigDatabase);
                return connectionString;
            }
        }

        #endregion

    }
}
