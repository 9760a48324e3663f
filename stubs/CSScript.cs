// Replacement for the CS-Script library (not served here): what MyPlugin.cs calls.
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;

namespace csscript
{
    public class CompilerException : Exception { }
}

namespace CSScriptLibrary
{
    public delegate object MethodDelegate(params object[] args);

    public static class CSScript
    {
        public static Assembly LoadCode(string scriptText)
        {
            var options = new CompilerParameters { GenerateInMemory = true };
            options.ReferencedAssemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "").Select(a => a.Location).ToArray());
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(options, scriptText);
            if (results.Errors.HasErrors)
                throw new csscript.CompilerException();
            return results.CompiledAssembly;
        }

        // "*.Name": a static method Name, in any type, that takes the arguments.
        public static MethodDelegate GetStaticMethod(this Assembly assembly, string methodName, params object[] args)
        {
            var method = assembly.GetTypes().Select(t => t.GetMethod(methodName.Substring(2), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.GetTypeArray(args), null)).First(m => m != null);
            return a => method.Invoke(null, a);
        }
    }
}
