/*
 * Implements ISQLFatory for MySQL through MySql.Data. The first two methods connect with the
 * values passed in and return errors through message. The table and column methods use the
 * ConnectionString property, built from the Const settings. Column details come straight from the
 * reader's schema table, including IsKey for Identity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CYRINO.VS2005AddIns.Template.Model;
using System.Data;
using MySql.Data.MySqlClient;

namespace CYRINO.VS2005AddIns.Template.DAL.MySQL
{
    public class SQLFatory : ISQLFatory
    {
        #region ISQLFatory 成员

        List<string> ISQLFatory.GetDatabaseList(string server, string userId, string password, ref string message)
        {
            string sql = "show databases;";
            string connectionString = string.Format("server={0}; uid={1}; pwd={2};", server, userId, password);
            try
            {
                List<string> databases = new List<string>();
                MySqlDataReader dr = SQLHelper.DataReader(connectionString, sql, null);
                while (dr.Read())
                {
                    string database = dr.GetString(0);
                    // Skips the mysql and information_schema system databases. Other names are
                    // kept in the order the server returns them.
                    if (database == "mysql" || database == "information_schema")
                    {
                        continue;
                    }
                    databases.Add(database);
                }
                dr.Close();
                return databases;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                // Returns null rather than an empty list on any failure.
                return null;
            }
        }

        bool ISQLFatory.CheckCanAccess(string server, string userId, string password, string database, ref string message)
        {
            // database selects the schema to open, so the probe fails when the user cannot use it.
            string connectionString = string.Format("server={0}; uid={1}; pwd={2}; database={3}", server, userId, password, database);

            try
            {
                bool result = false;
                MySqlDataReader dr = SQLHelper.DataReader(connectionString, "SELECT 1;", null);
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
            List<string> tableNames = new List<string>();
            // SHOW TABLES returns each name in the first column of its row.
            MySqlDataReader dr = SQLHelper.DataReader(ConnectionString, "SHOW TABLES;", null);
            while (dr.Read())
            {
                tableNames.Add(dr.GetString(0));
            }
            dr.Close();
            return tableNames;
        }

        List<ColumnModel> ISQLFatory.GetColumnList(string tablename)
        {
            // The name is backtick-quoted with ` doubled, so a`b becomes `a``b`. WHERE 1=0 yields
            // the schema without any rows.
            string sql = "SELECT * FROM `" + tablename.Replace("`", "``") + "` WHERE 1=0";
            MySqlDataReader dr = SQLHelper.DataReader(ConnectionString, sql, null);
            DataTable dt = dr.GetSchemaTable();
            dr.Close();

            List<ColumnModel> columns = new List<ColumnModel>();
            foreach (DataRow row in dt.Rows)
            {
                ColumnModel column = new ColumnModel();
                column.Name = row["ColumnName"];
                // IsKey from the reader schema marks the key columns. The SQL Server and Access
                // factories instead query primary keys separately.
                column.Identity = row["IsKey"];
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
        /// Rebuilt from Const on every read, so later changes to the settings are picked up.
        /// </summary>
        private string ConnectionString
        {
            get
            {
                return string.Format("server={0}; uid={1}; pwd={2}; database={3};", Const.ConfigServer, Const.ConfigUserId, Const.ConfigPassword, Const.ConfigDatabase);
            }
        }
    }
}
