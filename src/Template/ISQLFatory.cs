/*
 * The contract each database backend implements. It lists databases and tests access from explicit
 * credentials, then lists tables and reads column details, which take no connection arguments.
 */
using System.Collections.Generic;
using CYRINO.VS2005AddIns.Template.Model;

namespace CYRINO.VS2005AddIns.Template
{
    public interface ISQLFatory
    {
        List<string> GetDatabaseList(string server, string userId, string password, ref string message);
        bool CheckCanAccess(string server, string userId, string password, string database, ref string message);
        List<string> GetTableList();
        List<ColumnModel> GetColumnList(string tablename);
    }
}
