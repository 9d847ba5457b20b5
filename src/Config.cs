/*
 * Works out and creates the folders the add-in keeps templates and settings in, then publishes the
 * paths as static fields for the rest of the program. There are two roots. One sits under the
 * add-in's own folder (StartupPath), and the other sits beside the open solution. Init reads
 * StartupPath and Solution.FullName, so both must be usable before it runs. It also points
 * IniHelper at the per-solution config file.
 */
using System.IO;
using EnvDTE80;
using EnvDTE;

namespace CYRINO.VS2005AddIns
{
    public class Config
    {
        static public string SystemConfigTemplatePath;
        static public string SystemConfigTemplateCodePath;
        static public string SystemConfigTemplateFilePath;
        static public string SystemConfigTemplateSharePath;
        static public string LocalPath;
        static public string LocalConfigFile;
        static public string LocalConfigTxtPath;
        static public string LocalConfigTemplatePath;
        static public string LocalConfigTemplateCodePath;
        static public string LocalConfigTemplateFilePath;
        /// <summary>
        /// The Connect constructor sets this from the add-in assembly's folder. Init combines it
        /// with "templates", so it must be assigned before Init runs.
        /// </summary>
        static public string StartupPath;

        static public void Init(DTE2 application)
        {
            string systemConfigTemplatePath = Path.Combine(StartupPath, "templates");
            string systemConfigTemplateCodePath = Path.Combine(systemConfigTemplatePath, "code");
            string systemConfigTemplateFilePath = Path.Combine(systemConfigTemplatePath, "file");
            string systemConfigTemplateSharePath = Path.Combine(systemConfigTemplatePath, "share");

            // Directory.CreateDirectory builds every missing parent, so creating the code and file
            // folders also creates templates. The share folder is only computed here and is not
            // created.
            if (!Directory.Exists(systemConfigTemplateCodePath))
            {
                Directory.CreateDirectory(systemConfigTemplateCodePath);
            }
            if (!Directory.Exists(systemConfigTemplateFilePath))
            {
                Directory.CreateDirectory(systemConfigTemplateFilePath);
            }

            // This is the folder of the solution file. For example, C:\Work\App.sln gives C:\Work,
            // so the local folders land under C:\Work\CYRINO.VS2005AddIns.
            string localPath = Path.GetDirectoryName(application.Solution.FullName);
            string localConfigPath = Path.Combine(localPath, "CYRINO.VS2005AddIns");
            string localConfigTxtPath = Path.Combine(localConfigPath, "txt");
            string localConfigTemplatePath = Path.Combine(localConfigPath, "templates");
            string localConfigTemplateCodePath = Path.Combine(localConfigTemplatePath, "code");
            string localConfigTemplateFilePath = Path.Combine(localConfigTemplatePath, "file");

            // Per-solution folders sit beside the .sln file under an CYRINO.VS2005AddIns folder.
            if (!Directory.Exists(localConfigTxtPath))
            {
                Directory.CreateDirectory(localConfigTxtPath);
            }
            if (!Directory.Exists(localConfigTemplateCodePath))
            {
                Directory.CreateDirectory(localConfigTemplateCodePath);
            }
            if (!Directory.Exists(localConfigTemplateFilePath))
            {
                Directory.CreateDirectory(localConfigTemplateFilePath);
            }

            // The static fields are assigned only after every folder exists, so if a
            // CreateDirectory call throws they keep their previous values.
            LocalPath = localPath;
            LocalConfigFile = Utility.GetLocalConfigFile(localConfigPath);
            // IniHelper.CfgFile is shared static state and is re-pointed on each Init, so it
            // follows the solution that Init ran for last.
            IniHelper.CfgFile = LocalConfigFile;
            SystemConfigTemplatePath = systemConfigTemplatePath;
            SystemConfigTemplateCodePath = systemConfigTemplateCodePath;
            SystemConfigTemplateFilePath = systemConfigTemplateFilePath;
            SystemConfigTemplateSharePath = systemConfigTemplateSharePath;
            LocalConfigTxtPath = localConfigTxtPath;
            LocalConfigTemplatePath = localConfigTemplatePath;
            LocalConfigTemplateCodePath = localConfigTemplateCodePath;
            LocalConfigTemplateFilePath = localConfigTemplateFilePath;
        }
    }
}
