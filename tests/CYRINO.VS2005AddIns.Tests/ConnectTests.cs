using System;
using EnvDTE;
using Extensibility;
using Xunit;

namespace CYRINO.VS2005AddIns.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// The add-in in the Visual Studio stand-in: its commands and menus come with the startup
        /// connection and go with the host's shutdown.
        /// </summary>
        [Fact]
        public void CommandsAndMenusComeAndGoWithTheConnection()
        {
            VisualStudio.Host host = new Solution().Host;
            Connect connect = new Connect();
            Array custom = new object[0];

            connect.OnConnection(host.DTE, ext_ConnectMode.ext_cm_Startup, host.AddIn, ref custom);
            string menus = host.Describe();
            Assert.Contains("command CYRINO.VS2005AddIns.Connect.CodeTemplate (Code Template)", menus);
            Assert.Contains("command CYRINO.VS2005AddIns.Connect.FileTemplate (File Template)", menus);
            Assert.Contains("menu Code Window > VS2005AddIns > Code Template", menus);
            Assert.Contains("menu ASPX Code Context > VS2005AddIns > Code Template", menus);
            Assert.Contains("menu Solution > File Template", menus);

            foreach (string name in new string[] { "CodeTemplate", "FileTemplate" })
            {
                vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
                object text = null;
                connect.QueryStatus("CYRINO.VS2005AddIns.Connect." + name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
                Assert.Equal(vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported, status);
            }

            connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            // Menus made on first access stay in the host but print nothing once they are empty,
            // so an empty string means that no command and no menu item is left.
            Assert.Equal("", host.Describe());
        }
    }
}
