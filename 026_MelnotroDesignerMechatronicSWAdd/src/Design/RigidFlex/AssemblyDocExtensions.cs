/*
 * Filters the components of a SolidWorks assembly by the file-name prefix of each component's
 * path, using the prefix constants in DesignConstants. One method returns the rigid-flex 2.0 flex
 * parts, rigid parts or rigid assemblies whose file names start with the chosen prefix. The other
 * returns the components whose file names start with neither the rigid-assembly nor the flex-part
 * prefix, each wrapped as an SwAssemblyComponent.
 */
using Melnotro.Designer.Mechatronic.Design;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static class AssemblyDocExtensions
    {
        /// <summary>
        /// Matching ignores case under the current culture. When isFlex is true the flex-part
        /// prefix is used and isAssembly has no effect. The Where filter is lazy, so GetPathName is
        /// read only as the caller enumerates.
        /// </summary>
        public static IEnumerable<Component2> GeRigidFlex20Components(this AssemblyDoc assembly, bool isFlex, bool isAssembly = false)
        {
            var components = assembly.GetComponents(true) as object[];
            // If GetComponents returns nothing castable to object[], the result is null rather
            // than an empty sequence, so callers must check for null.
            if (components == null)
            {
                return null;
            }

            var prefix = isAssembly
                ? DesignConstants.RF20RigidAssemblyFilePrefix
                : DesignConstants.RF20RigidPartFilePrefix;
            return components
                .Select(o => o as Component2)
                .Where(c => c != null && !string.IsNullOrEmpty(c.GetPathName())
                            && Path.GetFileName(c.GetPathName())
                                .StartsWith(
                                    isFlex ? DesignConstants.RF20FlexPartFilePrefix : prefix,
                                    StringComparison.CurrentCultureIgnoreCase));
        }

        public static IEnumerable<SwAssemblyComponent> GetNoRegionBoardComponentsForRf20(
            this AssemblyDoc assembly)
        {
            // Rigid part components pass both filters, because only rigid assemblies and flex
            // parts are excluded.
            return (assembly.GetComponents(true) as object[]).OfType<Component2>()
                .Where(c => !Path.GetFileName(c.GetPathName())
                    .StartsWith(DesignConstants.RF20RigidAssemblyFilePrefix, StringComparison.CurrentCultureIgnoreCase))
                .Where(c => !Path.GetFileName(c.GetPathName())
                    .StartsWith(DesignConstants.RF20FlexPartFilePrefix, StringComparison.CurrentCultureIgnoreCase))
                .Select(c => new SwAssemblyComponent(null, assembly, c));
        }
    }
}
