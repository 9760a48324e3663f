/*
 * Tests MyPlugin against the Workspace class from the host stub. The tests check the permission
 * check for each app mode, a dialog shown by MyFunctionTest, and what happens on NewProject once
 * the plugin is loaded: files are copied from a template folder and an optional script runs.
 * Console output is captured and checked for the expected history text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WireCAD;
using WireCAD.ProjectSettingsCopier;
using Xunit;

public class PluginTests
{
    [Fact]
    public void RunsInTheFourAppModesOnly()
    {
        foreach (AppModes mode in Enum.GetValues(typeof(AppModes)))
            Assert.True(new MyPlugin().HasPermissionToRun(new Workspace { AppMode = mode }, null));
        // Nine lies outside the enum's defined values 0 to 3, so permission must be refused.
        Assert.False(new MyPlugin().HasPermissionToRun(new Workspace { AppMode = (AppModes)9 }, null));
    }

    [Fact]
    public void MyFunctionTestShowsAMessageBox()
    {
        var shown = false;
        // A WinForms timer ticks only while messages are pumped, as during the blocking call
        // below; the first tick, after the default 100 ms, records the window and closes the first
        // open form so the call can return.
        var timer = new Timer { Enabled = true };
        timer.Tick += (s, e) =>
        {
            shown = true;
            Application.OpenForms[0].Close();
        };
        MyPlugin.MyFunctionTest(null);
        timer.Stop();
        Assert.True(shown);
    }

    /// <summary>
    /// In the first case the script prints the default AppMode None with no newline, so it joins
    /// the history text after it as NoneRan script; a null script writes no script file.
    /// </summary>
    [Theory]
    [InlineData("class S { static void Run(WireCAD.Workspace w) { System.Console.Write(w.AppMode); } }", "NoneRan script")]
    [InlineData("not C#", "Compiler error.")]
    [InlineData(null, "General error.")]
    public void NewProjectGetsTheTemplateAndRunsTheScript(string script, string history)
    {
        // The path is relative, so it resolves against the current working directory.
        var template = "WireCAD/WireCAD10/Plugins/New Project Settings Copier/";
        var project = Path.GetTempPath() + Guid.NewGuid();
        Directory.CreateDirectory(template);
        foreach (var name in new[] { "a.txt", "b.dps", "ReadMe.txt" })
            File.WriteAllText(template + name, "");
        if (script != null)
            File.WriteAllText(template + "NewProjectScript.cs", script);
        var ws = new Workspace();
        var plugin = new MyPlugin();
        plugin.Load(ws);
        var output = new StringWriter();
        // Redirected before NewProject, so the script's Console.Write output and AppendHistory
        // lines, which go to the console, are both captured.
        Console.SetOut(output);
        ws.NewProject(project);
        // With the template gone and the plugin unloaded, the second NewProject must leave the
        // project as the first one left it.
        Directory.Delete(template, true);
        plugin.Unload(ws);
        ws.NewProject(project);
        Assert.True(File.Exists(project + "/a.txt"));
        Assert.True(File.Exists(project + "/Block Creation Display Settings/b.dps"));
        // The two entries are a.txt and the folder that NewProject creates; ReadMe.txt and
        // NewProjectScript.cs must not be copied.
        Assert.Equal(2, Directory.GetFileSystemEntries(project).Length);
        Assert.Contains(history, output.ToString());
        Directory.Delete(project, true);
    }
}
