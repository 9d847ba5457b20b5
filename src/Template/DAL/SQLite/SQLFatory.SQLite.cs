using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using CYRINO.VS2005AddIns.Template.Model;

namespace CYRINO.VS2005AddIns.Template.DAL.SQLite
{
    /// <summary>
    /// SQLite implementation; like Access it is a file database, whose path is passed in the
    /// server argument or held in Const.ConfigServer.
    /// </summary>
    public class SQLFatory : ISQLFatory
    {
        #region ISQLFatory 成员

        List<string> ISQLFatory.GetDatabaseList(string server, string userId, string password, ref string message)
        {
            // A file database has no database list, so null is always returned.
            return null;
        }

        bool ISQLFatory.CheckCanAccess(string server, string userId, string password, string database, ref string message)
        {
            // Only the file path is used; user, password and database are ignored.
            try
            {
                bool result = false;
                SQLiteDataReader dr = SQLHelper.DataReader(GetConnectionString(server), "SELECT 1;", null);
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
            // Tables and views sorted by name; names starting with sqlite_ are SQLite's own.
            string sql = "SELECT name FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' ORDER BY name ASC;";
            List<string> tableNames = new List<string>();
            SQLiteDataReader dr = SQLHelper.DataReader(GetConnectionString(Const.ConfigServer), sql, null);
            while (dr.Read())
            {
                tableNames.Add(dr.GetString(0));
            }
            dr.Close();
            return tableNames;
        }

        List<ColumnModel> ISQLFatory.GetColumnList(string tablename)
        {
            // Double quotes in the name are doubled so it stays one quoted identifier; WHERE 1=0
            // returns no rows, only the schema.
            string sql = "SELECT * FROM \"" + tablename.Replace("\"", "\"\"") + "\" WHERE 1=0";
            SQLiteDataReader dr = SQLHelper.DataReader(GetConnectionString(Const.ConfigServer), sql, null);
            DataTable dt = dr.GetSchemaTable();
            dr.Close();

            List<ColumnModel> columns = new List<ColumnModel>();
            foreach (DataRow row in dt.Rows)
            {
                ColumnModel column = new ColumnModel();
                column.Name = row["ColumnName"];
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
        /// FailIfMissing keeps a wrong path from creating an empty database file.
        /// </summary>
        private static string GetConnectionString(string server)
        {
            return string.Format("Data Source={0}; FailIfMissing=True;", server);
        }
    }
}
