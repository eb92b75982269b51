/*
 * Compiles C# source text into an in-memory assembly and returns a new instance of one class from
 * it. createInstance references System.dll, System.Xml.dll and any extra assemblies, sets the
 * process working directory to AppInfo.CurrentDirectory before compiling, and turns compile errors
 * or a missing class into an exception.
 */
using System;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Xml;
using lib.info;

namespace lib.util
{
    public class ScriptCompiler
    {
        private static void debugOut(object a_msg, params object[] a_param)
        {
        }

        /// <summary>
        /// Compiles the C# script in memory and creates an instance of the named class.
        /// System.dll and System.Xml.dll are referenced automatically.
        /// </summary>
        /// <param name="a_class_name">full name of the class to create</param>
        /// <param name="a_script">C# source code</param>
        /// <param name="a_ref_assemblies">additional assemblies to reference</param>
        /// <returns>the created instance</returns>
        public static Object createInstance(String a_class_name, String a_script, params String[] a_ref_assemblies)
        {
            CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp");
            CompilerParameters prms = new CompilerParameters();
            prms.ReferencedAssemblies.Add("System.dll");
            prms.ReferencedAssemblies.Add("System.Xml.dll");
            // A null array skips this loop; params lets callers pass no names, one name or
            // several.
            if (a_ref_assemblies != null)
            {
                foreach (String assemblyName in a_ref_assemblies)
                {
                    debugOut("add assembly " + assemblyName);
                    prms.ReferencedAssemblies.Add(assemblyName);
                }
            }
            prms.GenerateExecutable = false;
            prms.GenerateInMemory = true;

            //always set the current directory to the application's directory.
            //Because various applications uses MyDoc as current working
            //directory, or even something else, and compiler complains not loading res dll for assembly.
            Environment.CurrentDirectory = AppInfo.CurrentDirectory;

            // The working-directory change above applies to the whole process and is not undone
            // afterwards.
            CompilerResults results = provider.CompileAssemblyFromSource(prms, a_script);
            if (results.Errors.HasErrors)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Error Compiling Expression: ");
                foreach (CompilerError compError in results.Errors)
                {
                    sb.AppendFormat("\n{0}", compError.ErrorText);
                }
                // The failing source is saved before the throw under a relative file name, so it
                // goes to the directory just set. The message puts each error's text on its own
                // line.
                Library.writeTextFile("ScriptCompilerError.cs", a_script);
                throw new System.Exception(sb.ToString());
            }

            Assembly assem = results.CompiledAssembly;
            // The name must be the full type name including its namespace, with matching case; a
            // type that is not found gives null.
            Object obj = assem.CreateInstance(a_class_name);
            if (obj == null)
            {
                throw new System.Exception("class " + a_class_name + " does not exists in compiled assembly");
            }
            return obj;
        }
    }
}
