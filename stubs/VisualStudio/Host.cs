// Stand-in for the Visual Studio 2005 host, which this machine lacks: the part of its automation
// model that the add-in calls (the DTE2 with its solution, commands, command bars and active
// document, and the AddIn), kept in memory so that what the add-in did can be printed.
using System;
using System.Collections.Generic;
using System.Text;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace VisualStudio
{
    /// <summary>
    /// A menu (command bar) and what it holds; a popup holds a menu of its own.
    /// </summary>
    public class Menu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
    }

    public class MenuItem
    {
        public string Caption;
        public string Command;
        public Menu Popup;
    }

    public class Host
    {
        public readonly string SolutionFullName;
        public readonly string ProgID;
        /// <summary>
        /// Full command names (the add-in's ProgID, a dot and the short name) and button texts.
        /// </summary>
        public readonly Dictionary<string, string> Commands = new Dictionary<string, string>();
        /// <summary>
        /// The named command bars, made when first asked for.
        /// </summary>
        public readonly SortedDictionary<string, Menu> Menus = new SortedDictionary<string, Menu>();
        /// <summary>
        /// The text inserted into the active document.
        /// </summary>
        public readonly StringBuilder Inserted = new StringBuilder();
        public readonly DTE2 DTE;
        public readonly AddIn AddIn;

        public Host(string solutionFullName, string progID)
        {
            SolutionFullName = solutionFullName;
            ProgID = progID;
            DTE = Stand.Make<DTE2>(null, AnswerDTE);
            AddIn = Stand.Make<AddIn>(null, delegate(string name, object[] args)
            {
                return name == "get_ProgID" ? ProgID : Unknown(name);
            });
        }

        private static object Unknown(string name)
        {
            throw new NotImplementedException("The Visual Studio stand-in has no " + name + ".");
        }

        private object AnswerDTE(string name, object[] args)
        {
            switch (name)
            {
                case "get_DTE":
                    return DTE;
                case "get_Solution":
                    return Stand.Make<Solution2>(null, delegate(string n, object[] a)
                    {
                        return n == "get_FullName" ? SolutionFullName : Unknown(n);
                    });
                case "get_Commands":
                    return Stand.Make<Commands2>(null, AnswerCommands);
                case "get_CommandBars":
                    return Stand.Make<CommandBars>(null, delegate(string n, object[] a)
                    {
                        if (n != "get_Item")
                        {
                            return Unknown(n);
                        }
                        string barName = (string)a[0];
                        if (!Menus.ContainsKey(barName))
                        {
                            Menus[barName] = new Menu();
                        }
                        return MakeCommandBar(Menus[barName]);
                    });
                case "get_ActiveDocument":
                    return Stand.Make<Document>(null, delegate(string n, object[] a)
                    {
                        return n == "get_Selection" ? MakeSelection() : Unknown(n);
                    });
            }
            return Unknown(name);
        }

        private object MakeSelection()
        {
            EditPoint editPoint = Stand.Make<EditPoint>(null, delegate(string n, object[] a)
            {
                if (n != "Insert")
                {
                    return Unknown(n);
                }
                // Insert only appends to Inserted, wherever the edit point stands; in Visual
                // Studio it puts the text into the document at that point.
                Inserted.Append((string)a[0]);
                return null;
            });
            VirtualPoint activePoint = Stand.Make<VirtualPoint>(null, delegate(string n, object[] a)
            {
                return n == "CreateEditPoint" ? editPoint : Unknown(n);
            });
            return Stand.Make<TextSelection>(null, delegate(string n, object[] a)
            {
                return n == "get_ActivePoint" ? activePoint : Unknown(n);
            });
        }

        private object AnswerCommands(string name, object[] args)
        {
            string fullName;
            switch (name)
            {
                case "AddNamedCommand2":
                    fullName = ProgID + "." + args[1];
                    if (Commands.ContainsKey(fullName))
                    {
                        throw new ArgumentException("The command " + fullName + " already exists.");
                    }
                    Commands[fullName] = (string)args[2];
                    return MakeCommand(fullName);
                case "Item":
                    fullName = (string)args[0];
                    if (!Commands.ContainsKey(fullName))
                    {
                        throw new ArgumentException("There is no command " + fullName + ".");
                    }
                    return MakeCommand(fullName);
            }
            return Unknown(name);
        }

        private Command MakeCommand(string fullName)
        {
            return Stand.Make<Command>(null, delegate(string name, object[] args)
            {
                switch (name)
                {
                    case "get_Name":
                        return fullName;
                    case "AddControl":
                        // Position 1 is the top of the menu.
                        MenuItem item = new MenuItem();
                        item.Caption = Commands[fullName];
                        item.Command = fullName;
                        Menu owner = (Menu)Stand.TagOf(args[0]);
                        owner.Items.Insert(Math.Min((int)args[1] - 1, owner.Items.Count), item);
                        return MakeControl(owner, item);
                    case "Delete":
                        // Deleting a command also takes its buttons off every menu.
                        Commands.Remove(fullName);
                        foreach (Menu menu in Menus.Values)
                        {
                            RemoveCommand(menu, fullName);
                        }
                        return null;
                }
                return Unknown(name);
            });
        }

        private static void RemoveCommand(Menu menu, string fullName)
        {
            menu.Items.RemoveAll(delegate(MenuItem item) { return item.Command == fullName; });
            foreach (MenuItem item in menu.Items)
            {
                if (item.Popup != null)
                {
                    RemoveCommand(item.Popup, fullName);
                }
            }
        }

        private CommandBar MakeCommandBar(Menu menu)
        {
            CommandBarControls controls = Stand.Make<CommandBarControls>(menu, delegate(string name, object[] args)
            {
                switch (name)
                {
                    case "Add":
                        // Type, Id, Parameter, Before, Temporary: a popup gets a menu of its own.
                        MenuItem item = new MenuItem();
                        if ((MsoControlType)args[0] == MsoControlType.msoControlPopup)
                        {
                            item.Popup = new Menu();
                        }
                        int before = args[3] is int ? (int)args[3] - 1 : menu.Items.Count;
                        menu.Items.Insert(Math.Min(before, menu.Items.Count), item);
                        return MakeControl(menu, item);
                    case "get_Item":
                        MenuItem found = menu.Items.Find(delegate(MenuItem i) { return i.Caption == (string)args[0]; });
                        if (found == null)
                        {
                            throw new ArgumentException("There is no control " + args[0] + ".");
                        }
                        return MakeControl(menu, found);
                }
                return Unknown(name);
            });
            return Stand.Make<CommandBar>(menu, delegate(string name, object[] args)
            {
                return name == "get_Controls" ? controls : Unknown(name);
            });
        }

        private CommandBarControl MakeControl(Menu menu, MenuItem item)
        {
            return Stand.Make<CommandBarPopup>(item, delegate(string name, object[] args)
            {
                switch (name)
                {
                    case "get_Caption":
                        return item.Caption;
                    case "set_Caption":
                        item.Caption = (string)args[0];
                        return null;
                    case "get_CommandBar":
                        return MakeCommandBar(item.Popup);
                    case "Delete":
                        menu.Items.Remove(item);
                        return null;
                }
                return Unknown(name);
            });
        }

        /// <summary>
        /// The commands, then every item of every menu as a path such as
        /// "Code Window > VS2005AddIns > Code Template".
        /// </summary>
        public string Describe()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> command in Commands)
            {
                sb.AppendLine("  command " + command.Key + " (" + command.Value + ")");
            }
            foreach (KeyValuePair<string, Menu> menu in Menus)
            {
                Describe(sb, menu.Key, menu.Value);
            }
            return sb.ToString();
        }

        private static void Describe(StringBuilder sb, string path, Menu menu)
        {
            foreach (MenuItem item in menu.Items)
            {
                sb.AppendLine("  menu " + path + " > " + item.Caption);
                if (item.Popup != null)
                {
                    Describe(sb, path + " > " + item.Caption, item.Popup);
                }
            }
        }
    }
}
