using System;
using System.IO;
using VisualStudio;
using Xunit;

// The tests share Config's and IniHelper's static settings, as the add-in's dialogs do.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYRINO.VS2005AddIns.Tests
{
    /// <summary>
    /// A new solution folder with its .sln, opened the way the add-in's dialogs open it.
    /// </summary>
    public class Solution
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "vs2005addins-" + Guid.NewGuid().ToString("N"));
        public readonly Host Host;

        public Solution()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "Demo.sln"), "");
            Host = new Host(Path.Combine(Folder, "Demo.sln"), "CYRINO.VS2005AddIns.Connect");
            Config.StartupPath = Folder;
            Config.Init(Host.DTE);
        }
    }
}
