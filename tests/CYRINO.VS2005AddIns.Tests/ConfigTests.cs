/*
 * xUnit tests of the settings layer. Each test starts from a new Solution, whose folder is already
 * laid out when the checks run. One test checks those folders and config.ini; the other writes
 * keys through IniHelper and reads them back through Const and IniHelper.Read.
 */
using System.IO;
using CYRINO.VS2005AddIns.Template;
using Xunit;

namespace CYRINO.VS2005AddIns.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Config.Init makes the solution's folders and its config.ini, which IniHelper then uses.
        /// </summary>
        [Fact]
        public void InitCreatesTheSolutionFoldersAndConfigFile()
        {
            Solution solution = new Solution();
            string local = Path.Combine(solution.Folder, "CYRINO.VS2005AddIns");

            Assert.True(Directory.Exists(Path.Combine(local, "txt")));
            Assert.True(Directory.Exists(Path.Combine(local, "templates", "code")));
            Assert.True(Directory.Exists(Path.Combine(local, "templates", "file")));
            Assert.True(Directory.Exists(Path.Combine(solution.Folder, "templates", "file")));
            // LocalPath is the solution folder itself, while the add-in's own files sit one level
            // down in its CYRINO.VS2005AddIns subfolder; a file templates folder exists in both
            // places.
            Assert.Equal(solution.Folder, Config.LocalPath);
            Assert.Equal(Path.Combine(local, "config.ini"), IniHelper.CfgFile);
            Assert.Contains("[Configuration]", File.ReadAllText(IniHelper.CfgFile));
        }

        /// <summary>
        /// The connection dialog's settings are written through IniHelper and read back through
        /// Const; other sections and keys stay as they were.
        /// </summary>
        [Fact]
        public void SettingsAreWrittenAndReadBackThroughConst()
        {
            new Solution();
            IniHelper.Write("FileTemplate", "/DAL.xsl", "Model");
            IniHelper.Write("datatype", "MySQL");
            IniHelper.Write("server", "localhost");
            IniHelper.Write("password", "p=ss word");
            // The second write of server replaces localhost, so the read gives the last value. The
            // password with = and a space comes back whole, and userid, never written, reads as
            // empty.
            IniHelper.Write("server", "db.example");

            Assert.Equal("MySQL", Const.ConfigDataType);
            Assert.Equal("db.example", Const.ConfigServer);
            Assert.Equal("p=ss word", Const.ConfigPassword);
            Assert.Equal("", Const.ConfigUserId);
            Assert.Equal("Model", IniHelper.Read("FileTemplate", "/DAL.xsl"));
            Assert.Equal("", IniHelper.Read("FileTemplate", "/Missing.xsl"));
            Assert.Equal("", IniHelper.Read("Other", "server"));
        }
    }
}
