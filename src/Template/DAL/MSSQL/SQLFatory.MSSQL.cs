/*
 * Implements ISQLFatory for SQL Server through SqlClient with SQL login credentials.
 * GetDatabaseList and CheckCanAccess build their own connection strings from the values passed in
 * and report errors through message. GetTableList and GetColumnList use the ConnectionString
 * property, built from the Const settings, and let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using CYRINO.VS2005AddIns.Template.Model;
using System.Data;

namespace CYRINO.VS2005AddIns.Template.DAL.MSSQL
{
    public class SQLFatory : ISQLFatory
    {
        #region ISQLFatory 成员

        List<string> ISQLFatory.GetDatabaseList(string server, string userId, string password, ref string message)
        {
            // dbid > 4 skips the first four database ids, which are SQL Server's system databases
            // (master, tempdb, model, msdb). The names come back sorted.
            string sql = "SELECT [name] FROM Master..SysDatabases WHERE [dbid] > 4 ORDER BY [name] ASC";
            string connectionString = string.Format("data source={0}; user id={1}; password={2};", server, userId, password);

            try
            {
                List<string> databases = new List<string>();
                SqlDataReader dr = SQLHelper.DataReader(connectionString, sql, null);
                while (dr.Read())
                {
                    databases.Add(dr.GetString(0));
                }
                dr.Close();
                return databases;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                // On error the result is null, not an empty list, and message holds the exception
                // text.
                return null;
            }
        }

        bool ISQLFatory.CheckCanAccess(string server, string userId, string password, string database, ref string message)
        {
            // Adds initial catalog so the probe fails when the login cannot open that database.
            string connectionString = string.Format("data source={0}; user id={1}; password={2}; initial catalog={3};", server, userId, password, database);

            try
            {
                bool result = false;
                SqlDataReader dr = SQLHelper.DataReader(connectionString, "SELECT 1;", null);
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
            // User tables and views are listed together and sorted by name.
            string sql = "SELECT [name] FROM [sysobjects] WHERE OBJECTPROPERTY(id, N'IsUserTable') = 1 OR OBJECTPROPERTY(id, N'IsView') = 1 ORDER BY [name] ASC";
            List<string> tableNames = new List<string>();
            SqlDataReader dr = SQLHelper.DataReader(ConnectionString, sql, null);
            while (dr.Read())
            {
                tableNames.Add(dr.GetString(0));
            }
            dr.Close();
            return tableNames;
        }

        List<ColumnModel> ISQLFatory.GetColumnList(string tablename)
        {
            // WHERE 1=0 returns no rows, but the reader still carries the column schema. A ] in
            // the name is doubled inside the brackets.
            string sql = "SELECT * FROM [" + tablename.Replace("]", "]]") + "] WHERE 1=0";
            SqlDataReader dr = SQLHelper.DataReader(ConnectionString, sql, null);
            DataTable dt = dr.GetSchemaTable();
            dr.Close();

            List<object> primarykeys = new List<object>();

            // sp_pkeys returns one row per primary key column. The table name is passed as a
            // quoted literal with ' doubled.
            dr = SQLHelper.DataReader(ConnectionString, "sp_pkeys '" + tablename.Replace("'", "''") + "';", null);
            while (dr.Read())
            {
                primarykeys.Add(dr["COLUMN_NAME"]);
            }
            dr.Close();

            List<ColumnModel> columns = new List<ColumnModel>();
            foreach (DataRow row in dt.Rows)
            {
                ColumnModel column = new ColumnModel();
                column.Name = row["ColumnName"];
                // IndexOf on a List<object> uses Equals, so the boxed names match by string value.
                column.Identity = primarykeys.IndexOf(column.Name) > -1;
                column.Increment = row["IsAutoIncrement"];
                column.AllowNull = row["AllowDBNull"];
                column.ColumnSize = row["ColumnSize"];
                column.DataType = row["DataType"];
                columns.Add(column);
            }
            return columns;
        }
        #endregion
        /// <summary>
        /// Rebuilt from the Const settings on each read, so it reflects changes made after the
        /// factory was created.
        /// </summary>
        private string ConnectionString
        {
            get
            {
                return string.Format("data source={0}; user id={1}; password={2}; initial catalog={3};", Const.ConfigServer, Const.ConfigUserId, Const.ConfigPassword, Const.ConfigDatabase);
            }
        }
    }
}
