namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// The saved connection settings of the solution's config.ini, read again on every access.
    /// </summary>
    public class Const
    {
        /// <summary>
        /// The DAL folder name (Access, MSSQL, MySQL, Oracle, SQLite) that picks the SQLFatory.
        /// </summary>
        public static string ConfigDataType
        {
            get { return IniHelper.Read("datatype"); }
        }
        public static string ConfigServer
        {
            get { return IniHelper.Read("server"); }
        }
        public static string ConfigUserId
        {
            get { return IniHelper.Read("userid"); }
        }
        public static string ConfigPassword
        {
            get { return IniHelper.Read("password"); }
        }
        public static string ConfigDatabase
        {
            get { return IniHelper.Read("database"); }
        }
    }
}
