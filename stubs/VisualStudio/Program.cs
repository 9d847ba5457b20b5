// Stand-in for the Visual Studio 2005 host (see Host.cs): reads a .AddIn registration file, loads
// the add-in it names, connects it at startup, runs one of its commands and shuts it down,
// printing what the add-in added to the host at each step.
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using EnvDTE;
using Extensibility;

namespace VisualStudio
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: mono VisualStudio.exe <file.AddIn> <solution.sln> [short command name]");
                return 2;
            }

            XmlDocument registration = new XmlDocument();
            registration.Load(args[0]);
            XmlNamespaceManager ns = new XmlNamespaceManager(registration.NameTable);
            ns.AddNamespace("a", "http://schemas.microsoft.com/AutomationExtensibility");
            string folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            string assemblyFile = Path.Combine(folder, registration.SelectSingleNode("//a:Addin/a:Assembly", ns).InnerText);
            string className = registration.SelectSingleNode("//a:Addin/a:FullClassName", ns).InnerText;

            // Like Visual Studio, the add-in's own folder is searched for the assemblies it asks
            // for by name.
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                string simpleName = new AssemblyName(e.Name).Name;
                foreach (string extension in new string[] { ".dll", ".exe" })
                {
                    if (File.Exists(Path.Combine(folder, simpleName + extension)))
                    {
                        return Assembly.LoadFrom(Path.Combine(folder, simpleName + extension));
                    }
                }
                return null;
            };
            object addIn = Assembly.LoadFrom(assemblyFile).CreateInstance(className);

            Host host = new Host(Path.GetFullPath(args[1]), className);
            Array custom = new object[0];
            ((IDTExtensibility2)addIn).OnConnection(host.DTE, ext_ConnectMode.ext_cm_Startup, host.AddIn, ref custom);
            Console.WriteLine("After OnConnection:");
            Console.Write(host.Describe());

            if (args.Length > 2)
            {
                IDTCommandTarget target = (IDTCommandTarget)addIn;
                string commandName = className + "." + args[2];
                vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
                object commandText = null;
                target.QueryStatus(commandName, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref commandText);
                Console.WriteLine("QueryStatus " + commandName + ": " + status);
                if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
                {
                    object varIn = null;
                    object varOut = null;
                    bool handled = false;
                    target.Exec(commandName, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
                    Console.WriteLine("Exec handled: " + handled);
                    Console.WriteLine("Inserted into the active document:");
                    Console.WriteLine(host.Inserted);
                }
            }

            ((IDTExtensibility2)addIn).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            // Visual Studio also calls OnBeginShutdown before a host-shutdown OnDisconnection;
            // here OnDisconnection comes alone.
            Console.WriteLine("After OnDisconnection:");
            Console.Write(host.Describe());
            return 0;
        }
    }
}
