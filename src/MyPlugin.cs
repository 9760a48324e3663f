/*
 * Copies every file from a shared folder under the common documents directory into each newly
 * created project, then compiles and runs a C# script kept in that folder against the workspace.
 * Load stores the workspace and subscribes to its new-project event. The handler does the copying
 * and scripting, and Unload detaches it. The plugin is allowed to run in only four application
 * modes.
 */
using System;
using CSScriptLibrary;
using WireCAD.Delegates;
using WireCAD.Interfaces;
using WireCAD.SettingsForm;

namespace WireCAD.ProjectSettingsCopier
{
    public class MyPlugin : IPluginCore
    {
        private CommandInfo ci = null;
        private SettingsPanelItem spi1 = null;

        Workspace WorkSpace { get; set; }

        public bool HasPermissionToRun(IWorkspace ws, Identity id)
        {
            Workspace localws = (Workspace)ws;

            // Any mode other than Conduit, Schematic, Terminal or None refuses the plugin. The
            // cast assumes the host passes a concrete Workspace.
            if (localws.AppMode != AppModes.Conduit &&
                localws.AppMode != AppModes.Schematic &&
                localws.AppMode != AppModes.Terminal &&
                localws.AppMode != AppModes.None)
                return false;

            return true; //if no limits return true
        }

        public void Load(IWorkspace ws)
        {
            // The event handler later reads the project path and command line from this stored
            // workspace, so Load must run before any project is created.
            WorkSpace = (Workspace)ws;
            ws.NewProjectCreated += Ws_NewProjectCreated;
        }

        //Called whenever a new Project is created
        private void Ws_NewProjectCreated(object sender, WCCurrentProjectChangedEventArgs e)
        {
            string sourceProjectLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "WireCAD", "WireCAD10", "Plugins", "New Project Settings Copier");

            try
            {
                // The search is recursive, but only the file name is kept, so files from
                // subfolders end up side by side in the project folder.
                foreach (var file in System.IO.Directory.GetFiles(sourceProjectLocation, "*.*", System.IO.SearchOption.AllDirectories))
                {
                    // The check compares full paths, so only the top-level ReadMe and script files
                    // are skipped.
                    if(file == System.IO.Path.Combine(sourceProjectLocation, "ReadMe.txt"))
                    {
                        //ignore this file
                        continue;
                    }

                    if (file == System.IO.Path.Combine(sourceProjectLocation, "NewProjectScript.cs"))
                    {
                        //ignore this file
                        continue;
                    }

                    var fileName = System.IO.Path.GetFileName(file);

                    var destinationLocation = WorkSpace.CurrentProjectLocation.ProjectPath;


                    //if the file is a .dps we store it in a seperate folder
                    if (System.IO.Path.GetExtension(fileName).ToLower() == ".dps")
                    {
                        destinationLocation = System.IO.Path.Combine(WorkSpace.CurrentProjectLocation.ProjectPath, "Block Creation Display Settings");
                        destinationLocation = System.IO.Path.Combine(destinationLocation, fileName);
                    }
                    else
                    {
                        destinationLocation = System.IO.Path.Combine(destinationLocation, fileName);
                    }

                    // Copy without overwrite throws if the target already exists or the
                    // display-settings folder is missing. Such errors leave the handler, and the
                    // script step below does not run.
                    System.IO.File.Copy(file, destinationLocation);
                }


            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                //Setup the script engine
                string scriptText = System.IO.File.ReadAllText(System.IO.Path.Combine(sourceProjectLocation, "NewProjectScript.cs"));

                // The script is compiled from source, and a static Run method taking the workspace
                // is looked up in any of its classes.
                MethodDelegate mdel = CSScript
                        .LoadCode(scriptText)
                        .GetStaticMethod("*.Run", WorkSpace);

                //Invoke the method
                mdel(WorkSpace);

                WorkSpace.MainForm.CommandLine.AppendHistory("Ran script to update new project");
            }
            catch (csscript.CompilerException)
            {
                WorkSpace.MainForm.CommandLine.AppendHistory("Could not run script. Compiler error.");
            }
            catch (Exception)
            {
                // This also catches a missing script file or an exception thrown by Run itself.
                WorkSpace.MainForm.CommandLine.AppendHistory("Could not run script. General error.");
            }
        }

        public void Unload(IWorkspace ws)
        {
            ws.NewProjectCreated -= Ws_NewProjectCreated;
            ws.Commands.UnRegisterCommand(ci);
        }

        public static void MyFunctionTest(Workspace ws)
        {
            System.Windows.Forms.MessageBox.Show("Hello World!");
        }
    }
}
