/*
 * xUnit tests against a SQLite file and a MySQL server. Each test builds a Solution and probes a
 * factory from DALFatory directly. It then saves the connection settings with IniHelper and makes
 * a second factory from Const.ConfigDataType, which lists tables and columns through Biz. The
 * MySQL tests need a live server, reached through the MYSQL_HOST, MYSQL_USER and MYSQL_PASSWORD
 * environment variables.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using CYRINO.VS2005AddIns.Template;
using CYRINO.VS2005AddIns.Template.Model;
using MySql.Data.MySqlClient;
using Xunit;

namespace CYRINO.VS2005AddIns.Tests
{
    /// <summary>
    /// Tables and columns read as the table selector reads them: the settings saved in the
    /// solution's config.ini pick the factory through DALFatory.
    /// </summary>
    public class DatabaseTests
    {
        static string Setting(string name, string otherwise)
        {
            // Only an unset variable falls back to the default that is given.
            return Environment.GetEnvironmentVariable(name) ?? otherwise;
        }

        static readonly string MySqlServer = Setting("MYSQL_HOST", "localhost");
        static readonly string MySqlUser = Setting("MYSQL_USER", "addin");
        static readonly string MySqlPassword = Setting("MYSQL_PASSWORD", "addin");

        /// <summary>
        /// Writes the five keys that the saved-settings path reads back, so the factory below is
        /// chosen from what was saved here rather than from a literal.
        /// </summary>
        static void Save(string datatype, string server, string userId, string password, string database)
        {
            IniHelper.Write("datatype", datatype);
            IniHelper.Write("server", server);
            IniHelper.Write("userid", userId);
            IniHelper.Write("password", password);
            IniHelper.Write("database", database);
        }

        static void AssertPersonColumns(List<ColumnModel> columns)
        {
            // Both databases must give the columns in table order, Id before UserName, with only
            // the key column marked as identity and auto-increment, and UserName as a non-null
            // string.
            Assert.Equal(new object[] { "Id", "UserName" }, columns.ConvertAll(c => c.Name).ToArray());
            Assert.Equal(new object[] { true, false }, columns.ConvertAll(c => c.Identity).ToArray());
            Assert.Equal(new object[] { true, false }, columns.ConvertAll(c => c.Increment).ToArray());
            Assert.Equal(false, columns[1].AllowNull);
            Assert.Equal(typeof(string), columns[1].DataType);
        }

        [Fact]
        public void SQLiteTablesAndColumns()
        {
            Solution solution = new Solution();
            string file = Path.Combine(solution.Folder, "demo.db");
            SQLiteConnection connection = new SQLiteConnection("Data Source=" + file);
            connection.Open();
            new SQLiteCommand("CREATE TABLE Person (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserName TEXT NOT NULL);"
                + "INSERT INTO Person (UserName) VALUES ('a'); CREATE VIEW Adult AS SELECT * FROM Person;", connection).ExecuteNonQuery();
            connection.Close();

            ISQLFatory dal = DALFatory.CreateInstance("SQLite");
            string message = "";
            Assert.True(dal.CheckCanAccess(file, "", "", "", ref message));
            // For SQLite the server argument is the file path, and the factory gives null for the
            // database list, so the database setting is saved empty.
            Assert.Null(dal.GetDatabaseList(file, "", "", ref message));
            Save("SQLite", file, "", "", "");

            ISQLFatory saved = DALFatory.CreateInstance(Const.ConfigDataType);
            // With true, the view Adult comes back beside the table Person, and first, although
            // Person was created first.
            Assert.Equal(new string[] { "Adult", "Person" }, Biz.GetTableList(saved, true).ToArray());
            AssertPersonColumns(Biz.GetColumnList(saved, "Person"));
        }

        [Fact]
        public void MySQLTablesAndColumns()
        {
            new Solution();
            string connectionString = string.Format("server={0}; uid={1}; pwd={2};", MySqlServer, MySqlUser, MySqlPassword);
            MySqlConnection connection = new MySqlConnection(connectionString);
            connection.Open();
            // The database is created only if needed, and the table is dropped and rebuilt, so a
            // rerun starts again from one empty table.
            new MySqlCommand("CREATE DATABASE IF NOT EXISTS addin_test; USE addin_test; DROP TABLE IF EXISTS Person;"
                + "CREATE TABLE Person (Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, UserName VARCHAR(50) NOT NULL);", connection).ExecuteNonQuery();
            connection.Close();

            ISQLFatory dal = DALFatory.CreateInstance("MySQL");
            string message = "";
            Assert.Contains("addin_test", dal.GetDatabaseList(MySqlServer, MySqlUser, MySqlPassword, ref message));
            Assert.True(dal.CheckCanAccess(MySqlServer, MySqlUser, MySqlPassword, "addin_test", ref message));
            Save("MySQL", MySqlServer, MySqlUser, MySqlPassword, "addin_test");

            ISQLFatory saved = DALFatory.CreateInstance(Const.ConfigDataType);
            Assert.Equal(new string[] { "Person" }, Biz.GetTableList(saved, true).ToArray());
            AssertPersonColumns(Biz.GetColumnList(saved, "Person"));
        }

        /// <summary>
        /// The connection dialog's checks: a connection that fails gives false or no list, with
        /// the reason in the message; an unknown data type gives no factory.
        /// </summary>
        [Fact]
        public void FailedConnectionsGiveTheirMessage()
        {
            Solution solution = new Solution();
            string message = "";
            ISQLFatory mysql = DALFatory.CreateInstance("MySQL");
            // A wrong password makes the factory return false instead of throwing, leaving the
            // server's refusal, which contains "denied", in message.
            Assert.False(mysql.CheckCanAccess(MySqlServer, MySqlUser, MySqlPassword + "-wrong", "addin_test", ref message));
            Assert.Contains("denied", message);

            message = "";
            Assert.Null(mysql.GetDatabaseList(MySqlServer, MySqlUser, MySqlPassword + "-wrong", ref message));
            Assert.Contains("denied", message);

            message = "";
            string missing = Path.Combine(solution.Folder, "missing.db");
            Assert.False(DALFatory.CreateInstance("SQLite").CheckCanAccess(missing, "", "", "", ref message));
            Assert.NotEqual("", message);
            // SQLite creates a missing file on open by default, so this checks that the failed
            // check leaves no file behind.
            Assert.False(File.Exists(missing));

            // An unknown data type gives null rather than throwing, so a caller has to check the
            // factory before using it.
            Assert.Null(DALFatory.CreateInstance("Nope"));
        }
    }
}
