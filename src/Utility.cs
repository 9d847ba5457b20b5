/*
 * Helpers for the add-in's files and controls: a default config.ini, lookup of a template by
 * relative name under a solution or system root, UTF-8 file reading and rewriting, sizing a combo
 * box to its widest item, and a drive-letter check on a path string.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;

namespace CYRINO.VS2005AddIns
{
    public static class Utility
    {
        public static string GetLocalConfigFile(string configPath)
        {
            // Creates config.ini with empty keys under a Configuration section when missing, and
            // clears the read-only flag so the file can be written later.
            string configFile = Path.Combine(configPath, "config.ini");
            if (!File.Exists(configFile))
            {
                string strTemplate = @"[Configuration]
datatype=
server=
userid=
password=
database=";
                WriteFileByFullname(configFile, strTemplate);
            }
            FileInfo fi = new FileInfo(configFile);
            if (fi.IsReadOnly)
            {
                fi.IsReadOnly = false;
            }
            return configFile;
        }

        /// <summary>
        /// 获取模板文件内容
        /// </summary>
        /// <param name="systemPath"></param>
        /// <param name="solutionPath"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetExactlyTempalteText(string systemPath, string solutionPath, ref string filename)
        {
            // The solution path is checked before the system path, so a solution copy of a
            // template takes precedence. Roots are joined by plain concatenation, so the relative
            // name must supply any separator. filename becomes the full path found and is left
            // unchanged when neither exists, with "" returned.
            string xslname = solutionPath + filename;
            if (File.Exists(xslname))
            {
                filename = xslname;
                return ReadFileByFullname(filename);
            }
            xslname = systemPath + filename;
            if (File.Exists(xslname))
            {
                filename = xslname;
                return ReadFileByFullname(filename);
            }
            return "";
        }

        /// <summary>
        /// 设置合适的下拉列表的宽度
        /// </summary>
        /// <param name="combobox">要设置下拉列表框</param>
        /// <param name="boxWidth">初始化下拉列表框总宽度</param>
        public static void SetComboBoxWidth(System.Windows.Forms.ComboBox combobox, int boxWidth)
        {
            // With no items the width is left unchanged.
            if (combobox.Items.Count > 0)
            {
                int len = 0;
                int maxWidth = 0;
                Graphics objGraph = combobox.CreateGraphics();
                Font font = combobox.Font;
                //获取滚动条的宽度
                int verticalScrollBar = combobox.Items.Count > combobox.MaxDropDownItems ?
                                         SystemInformation.VerticalScrollBarWidth : 0;
                //获取最长项的宽度
                foreach (var item in combobox.Items)
                {
                    // A null item stops the method without changing the width.
                    if (item == null)
                        return;
                    len = (int)objGraph.MeasureString(item.ToString(), font).Width;
                    if (len > maxWidth)
                        maxWidth = len;
                }
                // For example, a widest item of 180 px plus a 17 px scrollbar gives 197, which is
                // used when it exceeds boxWidth.
                int totalWidth = maxWidth + verticalScrollBar;
                //如果文字总宽度不足boxWidth，则用boxWidth
                if (totalWidth > boxWidth)
                    combobox.Width = totalWidth;
                else
                    combobox.Width = boxWidth;
                objGraph.Dispose();
            }
        }

        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <param name="fullname"></param>
        /// <returns></returns>
        public static string ReadFileByFullname(string fullname)
        {
            // A missing file reads as an empty string rather than an error.
            if (!File.Exists(fullname))
            {
                return "";
            }
            StreamReader sreader = new StreamReader(fullname, Encoding.UTF8);
            string s = sreader.ReadToEnd();
            sreader.Close();
            return s;
        }

        /// <summary>
        /// 替换文件内容
        /// </summary>
        /// <param name="fullname"></param>
        /// <param name="text"></param>
        public static void WriteFileByFullname(string fullname, string text)
        {
            // The old file is deleted after clearing read-only, so read-only files are replaced
            // too.
            if (File.Exists(fullname))
            {
                FileInfo fi = new FileInfo(fullname);
                if (fi.IsReadOnly)
                {
                    fi.IsReadOnly = false;
                }
                File.Delete(fullname);
            }
            // Encoding.UTF8.GetBytes writes no byte order mark; ReadFileByFullname reads UTF-8
            // either way.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            FileStream fs = new FileStream(fullname, FileMode.Create, FileAccess.Write, FileShare.Write);
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// 检查输入的文字是不是为文件夹
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool CheckIsFolder(string text)
        {
            // Without an end anchor only the first two characters decide: "D:\Code" and even "D:"
            // give true, "\\server\share" and "Code" give false. The disk is never checked.
            Regex regex = new Regex("^[a-zA-Z]{1}[:]{1}([^:]*)");
            return regex.IsMatch(text);
        }
    }
}
