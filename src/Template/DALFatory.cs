/*
 * Creates the ISQLFatory for a database type by loading the add-in assembly and instantiating
 * DAL.<type>.SQLFatory. An unknown type name gives null.
 */
using System.Reflection;

namespace CYRINO.VS2005AddIns.Template
{
    public class DALFatory
    {
        public static ISQLFatory CreateInstance(string datatype)
        {
            string dllName = "CYRINO.VS2005AddIns";
            string classTypename = "CYRINO.VS2005AddIns.Template.DAL." + datatype + ".SQLFatory";

            Assembly assembly = Assembly.Load(dllName);
            return (ISQLFatory)assembly.CreateInstance(classTypename);
        }
    }
}
