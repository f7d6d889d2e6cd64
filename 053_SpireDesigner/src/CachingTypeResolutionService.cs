using System;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Spire.Designer
{
	/// <summary>
	/// A type resolution service that caches referenced assemblies.
	/// </summary>
	internal class CachingTypeResolutionService : ITypeResolutionService
	{
		private Hashtable referencedAssemblies;

		/// <summary>
		/// An array of referenced assemblies.
		/// </summary>
		public Assembly[] GetLoadedAssemblies()
		{
			if (referencedAssemblies == null) referencedAssemblies = new Hashtable();
			Assembly[] assemblies = new Assembly[referencedAssemblies.Values.Count];
			referencedAssemblies.Values.CopyTo(assemblies, 0);
			return assemblies;
		}

		/// <summary>
		/// Indicates that we force load an assembly.
		/// </summary>
		public virtual void ReferenceAssembly(AssemblyName name)
		{
			if (referencedAssemblies == null) referencedAssemblies = new Hashtable();
			if (!referencedAssemblies.Contains(name)) 
			{
				// Load it into memory, and reference it by its name.
				referencedAssemblies.Add(name, Assembly.Load(name));
			}
		}

		/// <summary>
		/// Gets the referenced assembly with the specified name.
		/// </summary>
		/// <remarks>Also specifies whether the assembly must have been referenced or not.</remarks>
		public virtual Assembly GetAssembly(AssemblyName name, bool forceLoad)
		{
			Assembly a = (referencedAssemblies == null) ? null : referencedAssemblies[name] as Assembly;
			if ((a == null) && forceLoad) 
				 throw new Exception("Assembly '" + name.Name + "' has not been referenced" + 
					"\r\nRemember to override this IdesignerHost's TypeResolutionSerivce, and control the assemblies referenced explicitly.");
			return a;
		}

		/// <summary>
		/// Gets the referenced assembly with the specified name.
		/// </summary>
		/// <remarks>Same as GetAssembly(name, false).</remarks>
		Assembly ITypeResolutionService.GetAssembly(AssemblyName name)
		{
			return GetAssembly(name, false);
		}

		/// <summary>
		/// Retrieves the runtime type corresponding to the given name specified and specifies whether a partial match is acceptable.
		/// </summary>
		/// <remarks>
		/// In order for this function to succeed, the assembly in which the type resides must have
		/// been referenced by calling ReferenceAssembly().
		/// </remarks>
		public virtual Type GetType(string name, bool throwOnError, bool ignoreCase)
		{
			// Simple case - full type name has been specified.
			Type t = Type.GetType(name, throwOnError, ignoreCase);
			if (t != null) return t;

			if (referencedAssemblies != null) 
			{
				// Enumerate through the referenced assemblies.
				foreach (Assembly a in referencedAssemblies.Values)
				{
					t = a.GetType(name, throwOnError, ignoreCase);
					if (t != null) return t;
				}
				if (throwOnError)
					throw new Exception("Type '" + name + "' could not be loaded; has it's assembly been referenced?");
				return null;
			}
			if (throwOnError)
			{
				Console.WriteLine("Type '" + name + "' could not be loaded; has it's assembly been referenced?");
				throw new Exception("Type '" + name + "' could not be loaded; has it's assembly been referenced?");
			}
			return null;
		}

		/// <summary>
		/// Retrieves the runtime type corresponding to the given name.
		/// </summary>
		Type ITypeResolutionService.GetType(string name, bool throwOnError)
		{
			return GetType(name, throwOnError, false);
		}

		/// <summary>
		/// Retrieves the runtime type corresponding to the given name.
		/// </summary>
		Type ITypeResolutionService.GetType(string name)
		{
            // Search through the assemblies loaded into the current domain first.
            Type t;
            foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                t = assembly.GetType(name);
                if (t != null) return t;
            }
 
            return GetType(name, false, false);
		}

		/// <summary>
		/// Retrieves the path of the assembly (in the file system).
		/// </summary>
		public virtual string GetPathOfAssembly(AssemblyName name)
		{
			Assembly a = GetAssembly(name, false);
			if (a != null) return a.Location;
			return null;
		}
	}
}
