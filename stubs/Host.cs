// Stand-in for the host: the plug-in API that MyPlugin.cs calls, and a Main.
using System;
using System.Linq;
using System.Reflection;
using WireCAD.Delegates;
using WireCAD.Interfaces;

namespace WireCAD
{
    public enum AppModes { None, Conduit, Schematic, Terminal }

    public class Identity { }

    public class CommandInfo { }

    public class Workspace : IWorkspace
    {
        public event EventHandler<WCCurrentProjectChangedEventArgs> NewProjectCreated;
        public AppModes AppMode;
        public string ProjectPath;
        // Its own commands, project location, main form and command line.
        public Workspace Commands => this;
        public Workspace CurrentProjectLocation => this;
        public Workspace MainForm => this;
        public Workspace CommandLine => this;

        public void UnRegisterCommand(CommandInfo ci) { }

        public void AppendHistory(string text)
        {
            Console.WriteLine(text);
        }

        public void NewProject(string path)
        {
            ProjectPath = path;
            System.IO.Directory.CreateDirectory(path + "/Block Creation Display Settings");
            NewProjectCreated?.Invoke(this, new WCCurrentProjectChangedEventArgs());
        }

        static void Main(string[] args)
        {
            var plugin = (IPluginCore)Activator.CreateInstance(Assembly.LoadFrom(args[0]).GetTypes().First(t => typeof(IPluginCore).IsAssignableFrom(t)));
            var ws = new Workspace();
            if (args.Length > 2)
                ws.AppMode = (AppModes)Enum.Parse(typeof(AppModes), args[2]);
            if (!plugin.HasPermissionToRun(ws, new Identity()))
            {
                Console.WriteLine("No permission to run in app mode " + ws.AppMode);
                return;
            }
            plugin.Load(ws);
            ws.NewProject(args[1]);
            plugin.Unload(ws);
        }
    }
}

namespace WireCAD.Interfaces
{
    public interface IWorkspace
    {
        event EventHandler<WCCurrentProjectChangedEventArgs> NewProjectCreated;
        Workspace Commands { get; }
    }

    public interface IPluginCore
    {
        bool HasPermissionToRun(IWorkspace ws, Identity id);
        void Load(IWorkspace ws);
        void Unload(IWorkspace ws);
    }
}

namespace WireCAD.Delegates
{
    public class WCCurrentProjectChangedEventArgs : EventArgs { }
}

namespace WireCAD.SettingsForm
{
    public class SettingsPanelItem { }
}
