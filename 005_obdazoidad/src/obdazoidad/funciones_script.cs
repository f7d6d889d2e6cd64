using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;

namespace obdazoidad
{
    /// <summary>
    /// Compiles an update script (C# source kept in the updates database) and runs it. The script
    /// holds one public static method taking the SQL user, the SQL key and the list of databases
    /// and returning bool; its result is the result of the update.
    /// </summary>
    class funciones_script
    {
        funciones_publicas funciones_publicas = new funciones_publicas();

        public bool compila_y_ejecuta_script(string par_version, string par_script, string par_origen, string par_usuario, string par_clave, string par_tablas)
        {
            try
            {
                CompilerParameters parametros = new CompilerParameters { GenerateInMemory = true };
                parametros.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Data.dll", "System.Xml.dll" });
                CompilerResults resultado = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(parametros, par_script);
                if (resultado.Errors.HasErrors)
                {
                    funciones_publicas.mensaje_error("El script " + par_version + " (" + par_origen + ") no compila: " + resultado.Errors[0].ErrorText, "");
                    return false;
                }
                MethodInfo metodo = resultado.CompiledAssembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    .First(m => m.ReturnType == typeof(bool) && m.GetParameters().Length == 3 && m.GetParameters().All(p => p.ParameterType == typeof(string)));
                return (bool)metodo.Invoke(null, new object[] { par_usuario, par_clave, par_tablas });
            }
            catch (Exception e)
            {
                funciones_publicas.mensaje_error(e.Message, "");
                return false;
            }
        }
    }
}
