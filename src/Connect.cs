/*
 * Hooks the add-in into Visual Studio. On load it registers two named commands: Code Template goes
 * into a "VS2005AddIns" popup placed first in each context menu named in addMenuFileTypes, and
 * File Template goes on the Solution menu. Visual Studio then calls QueryStatus to enable the
 * commands and Exec to open the matching modal form. On user close or host shutdown,
 * OnDisconnection deletes both commands and the popups. The full names matched in Exec,
 * QueryStatus and OnDisconnection are the add-in's ProgID plus the short names given to
 * AddNamedCommand2, so the two must change together.
 */
using System;
using System.Collections.Generic;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using System.Windows.Forms;
using CYRINO.VS2005AddIns.Template;

namespace CYRINO.VS2005AddIns
{
    public class Connect : IDTExtensibility2, IDTCommandTarget
    {
        private AddIn addInInstance;
        private DTE2 applicationDTE2;
        /// <summary>
        /// These are names of context-menu command bars. OnConnection adds a popup to each one, and
        /// OnDisconnection deletes it from the same bars by caption, so both loops depend on this
        /// one list.
        /// </summary>
        private List<string> addMenuFileTypes = new List<string>();

        public Connect()
        {
            // This runs before Config.Init, which builds the system template folders from this
            // path.
            Config.StartupPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            addMenuFileTypes.Add("Code Window");
            addMenuFileTypes.Add("HTML Context");
            addMenuFileTypes.Add("Script Context");
            addMenuFileTypes.Add("ASPX Context");
            addMenuFileTypes.Add("ASPX Code Context");
            addMenuFileTypes.Add("ASPX VB Code Context");
            addMenuFileTypes.Add("ASMX Code Context");
            addMenuFileTypes.Add("ASMX VB Code Context");
        }

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            applicationDTE2 = (DTE2)application;
            addInInstance = (AddIn)addInInst;

            // Commands and menus are registered only when the add-in loads at or after IDE
            // startup, not in other connect modes.
            if (connectMode == ext_ConnectMode.ext_cm_Startup || connectMode == ext_ConnectMode.ext_cm_AfterStartup)
            {
                object[] commandValue = new object[0];

                Commands2 commands = (Commands2)applicationDTE2.Commands;
                Microsoft.VisualStudio.CommandBars.CommandBars commandBars = (Microsoft.VisualStudio.CommandBars.CommandBars)applicationDTE2.CommandBars;

                try
                {
                    // Supported plus Enabled makes the command usable at once. It shows icon and
                    // text and acts as a button.
                    EnvDTE.Command commandCodeTemplate = commands.AddNamedCommand2(addInInstance, "CodeTemplate", "Code Template", "", true, System.Reflection.Missing.Value, ref commandValue, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled, (int)vsCommandStyle.vsCommandStylePictAndText, vsCommandControlType.vsCommandControlTypeButton);

                    foreach (string item in addMenuFileTypes)
                    {
                        Microsoft.VisualStudio.CommandBars.CommandBar commandBarCode = commandBars[item];
                        // Controls.Add with Before 1 and Temporary true puts the popup first in
                        // the menu as a temporary control. OnDisconnection later finds and deletes
                        // it by its caption.
                        Microsoft.VisualStudio.CommandBars.CommandBarPopup commandBarPopupCode = commandBarCode.Controls.Add(Microsoft.VisualStudio.CommandBars.MsoControlType.msoControlPopup, System.Reflection.Missing.Value, System.Reflection.Missing.Value, 1, true) as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
                        commandBarPopupCode.Caption = "VS2005AddIns";
                        commandBarCode = commandBarPopupCode.CommandBar;
                        commandCodeTemplate.AddControl(commandBarCode, 1);
                    }

                    EnvDTE.Command commandFileTemplate = commands.AddNamedCommand2(addInInstance, "FileTemplate", "File Template", "", true, System.Reflection.Missing.Value, ref commandValue, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled, (int)vsCommandStyle.vsCommandStylePictAndText, vsCommandControlType.vsCommandControlTypeButton);
                    Microsoft.VisualStudio.CommandBars.CommandBar commandBarSolution = commandBars["Solution"];
                    commandFileTemplate.AddControl(commandBarSolution, 1);
                }
                catch (Exception exc)
                {
                    // Any failure, such as an unknown command bar name or a command that already
                    // exists, stops the loop and skips File Template registration. The exception
                    // is only shown to the user.
                    MessageBox.Show(exc.ToString());
                }
            }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                if (disconnectMode == ext_DisconnectMode.ext_dm_UserClosed || disconnectMode == ext_DisconnectMode.ext_dm_HostShutdown)
                {
                    // Looks up the command by its full name.
                    EnvDTE.Command command = applicationDTE2.Commands.Item("CYRINO.VS2005AddIns.Connect.CodeTemplate", -1);
                    if (command != null)
                    {
                        command.Delete();
                    }

                    command = applicationDTE2.Commands.Item("CYRINO.VS2005AddIns.Connect.FileTemplate", -1);
                    if (command != null)
                    {
                        command.Delete();
                    }

                    Microsoft.VisualStudio.CommandBars.CommandBars commandBars = (Microsoft.VisualStudio.CommandBars.CommandBars)applicationDTE2.DTE.CommandBars;
                    foreach (string item in addMenuFileTypes)
                    {
                        Microsoft.VisualStudio.CommandBars.CommandBar commandBarCode = commandBars[item];
                        // Removes the popup added in OnConnection, found by the caption it was
                        // given there.
                        commandBarCode.Controls["VS2005AddIns"].Delete(null);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            // Only the default execute option is acted on; for other options handled keeps the
            // value passed in.
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                handled = false;

                switch (commandName)
                {
                    case "CYRINO.VS2005AddIns.Connect.CodeTemplate":

                        // The form gets the DTE object and runs modally, and using disposes it
                        // once the dialog closes.
                        using (frmCodeTemplate codeTemplate = new frmCodeTemplate(applicationDTE2))
                        {
                            codeTemplate.ShowDialog();
                        }

                        break;
                    case "CYRINO.VS2005AddIns.Connect.FileTemplate":

                        using (frmFileTemplate fileTemplate = new frmFileTemplate(applicationDTE2))
                        {
                            fileTemplate.ShowDialog();
                        }

                        break;
                }
                // This is set after the switch, so any command name routed here is reported as
                // handled.
                handled = true;
            }
        }

        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            // Status is set only when no text is requested. For command names not listed here,
            // status keeps the value passed in.
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                switch (commandName)
                {
                    case "CYRINO.VS2005AddIns.Connect.CodeTemplate":
                        status = vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
                        break;
                    case "CYRINO.VS2005AddIns.Connect.FileTemplate":
                        status = vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
                        break;
                }
            }
        }
    }
}
