using System.IO;

namespace CYRINO.VS2005AddIns.Template
{
    /// <summary>
    /// Transforms that templates call through parameters, such as DictionaryTrans[@Name].
    /// </summary>
    public class Extension
    {
        /// <summary>
        /// arg names a text file in the solution's txt folder with one word=translation a line;
        /// a word that the file lacks is returned as it is.
        /// </summary>
        public static string DictionaryTrans(string arg, string value)
        {
            string text = Utility.ReadFileByFullname(Path.Combine(Config.LocalConfigTxtPath, arg));
            foreach (string line in text.Split('\n'))
            {
                int i = line.IndexOf('=');
                if (i > 0 && line.Substring(0, i) == value)
                {
                    return line.Substring(i + 1).TrimEnd('\r');
                }
            }
            return value;
        }
    }
}
