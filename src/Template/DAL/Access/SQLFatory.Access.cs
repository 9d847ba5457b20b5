/*
 * Implements ISQLFatory for Microsoft Access files through the Jet OLE DB provider, where the
 * server value is the path of the database file. GetDatabaseList returns null. Tables and columns
 * come from Const.ConfigServer and the OLE DB schema tables, and each column is assembled from
 * three schema sources.
 */
using System;
using System.Collections.Generic;
using CYRINO.VS2005AddIns.Template.Model;
using System.Data.OleDb;
using System.Data;

namespace CYRINO.VS2005AddIns.Template.DAL.Access
{
    public class SQLFatory : ISQLFatory
    {
        #region ISQLFatory 成员

        List<string> ISQLFatory.GetDatabaseList(string server, string userId, string password, ref string message)
        {
            return null;
        }

        bool ISQLFatory.CheckCanAccess(string server, string userId, string password, string database, ref string message)
        {
            // userId, password and database are not used. Data Source is the file path passed as
            // server.
            string connectionString = string.Format("provider=Microsoft.Jet.OLEDB.4.0; Data Source={0};", server);
            try
            {
                bool result = false;
                OleDbDataReader dr = SQLHelper.DataReader(connectionString, "SELECT 1;", null);
                // Returns true only when the probe query gives a row. Any open or query error
                // lands in the catch and is passed back through message.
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
            string connectionString = string.Format("provider=Microsoft.Jet.OLEDB.4.0; Data Source={0};", Const.ConfigServer);
            OleDbConnection connection = new OleDbConnection(connectionString);
            connection.Open();
            // The restrictions are catalog, schema, table name and table type. The type "TABLE"
            // keeps user tables and leaves out views and system tables.
            DataTable dt = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            connection.Close();

            DataRowCollection drc = dt.Rows;
            List<string> table = new List<string>();
            foreach (DataRow dr in drc)
            {
                table.Add(dr["TABLE_NAME"].ToString());
            }
            return table;
        }

        List<ColumnModel> ISQLFatory.GetColumnList(string tablename)
        {
            string connectionString = string.Format("provider=Microsoft.Jet.OLEDB.4.0; Data Source={0};", Const.ConfigServer);
            OleDbConnection connection = new OleDbConnection(connectionString);
            connection.Open();
            // Both schema tables are read on one connection and filtered by table name. The reader
            // below opens its own connection from the same string.
            DataTable dt = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tablename, null });
            DataTable primaryKeys = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, tablename });
            connection.Close();

            // A ] inside the name is doubled, so a]b becomes [a]]b]. The reader is used only for
            // its schema, which gives .NET types and sizes.
            string sql = string.Format("SELECT TOP 1 * FROM [{0}];", tablename.Replace("]", "]]"));
            OleDbDataReader dr = SQLHelper.DataReader(connectionString, sql, null);
            DataTable readerSchema = dr.GetSchemaTable();
            dr.Close();

            // Sorts the column rows by ORDINAL_POSITION so the list follows the table's column
            // order.
            DataRow[] drs = dt.Select("", "ORDINAL_POSITION ASC");

            List<ColumnModel> columns = new List<ColumnModel>();
            foreach (DataRow row in drs)
            {
                ColumnModel column = new ColumnModel();
                column.Name = row["COLUMN_NAME"];
                // A column is marked Identity when it is in the primary key. Single quotes are
                // doubled so the DataTable.Select filter stays a valid literal.
                column.Identity = primaryKeys.Select("COLUMN_NAME='" + Convert.ToString(column.Name).Replace("'", "''") + "'").Length > 0;
                column.Increment = row["COLUMN_FLAGS"].ToString() == "90" && row["DATA_TYPE"].ToString() == "3";
                column.AllowNull = row["IS_NULLABLE"];
                DataRow[] readerColumns = readerSchema.Select("ColumnName='" + Convert.ToString(column.Name).Replace("'", "''") + "'");
                // If the reader schema lacks the column, size and type fall back to the OLE DB
                // schema row. DataType then holds the OLE DB DATA_TYPE value instead of a .NET
                // type.
                if (readerColumns.Length == 0)
                {
                    column.ColumnSize = row["CHARACTER_MAXIMUM_LENGTH"];
                    column.DataType = row["DATA_TYPE"];
                }
                else
                {
                    column.ColumnSize = readerColumns[0]["ColumnSize"];
                    column.DataType = readerColumns[0]["DataType"];
                }
                columns.Add(column);
            }
            return columns;
        }

        #endregion
    }
}
