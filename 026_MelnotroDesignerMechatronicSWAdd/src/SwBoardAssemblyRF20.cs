/*
 * Builds the hole collector for a board assembly by turning each non-null rigid-flex component
 * into its assembly document, keyed as in the input, and handing those to SwHoleCollectorRF20 with
 * the other component maps and the board regions.
 */
using System;
using System.Collections.Generic;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.RigidFlex20;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwBoardAssemblyRF20
    {

        /// <summary>
        /// Holds all the information of the hole collection for this assembly
        /// </summary>
        public SwHoleCollectorRF20 HoleCollector { get; private set; }
        
        public SwBoardAssemblyRF20(Dictionary<string,Component2> componentAssemblies, Dictionary<string, Component2> rigidFlexAssemblies, Dictionary<string, Component2> regionsParts, Dictionary<string, Component2> rigidAssemblies20, IEnumerable<BoardRegion> boardRegions)
        {
            Dictionary<string, AssemblyDoc> rigidFlexSubAsm = new Dictionary<string, AssemblyDoc>();

            foreach (var kvp in rigidFlexAssemblies)
            {
                // Entries with a null component are skipped; keys come from a dictionary, so Add
                // cannot meet a duplicate.
                if ((!kvp.Equals(default(KeyValuePair<string, Component2>))) && rigidFlexAssemblies.TryGetValue(kvp.Key, out var comp) && (comp != null))
                {
                    // The as cast gives null when the model document is not an assembly, and that
                    // null is still stored.
                    rigidFlexSubAsm.Add(kvp.Key, (kvp.Value.GetModelDoc2() as AssemblyDoc));
                }
            }
            HoleCollector = new SwHoleCollectorRF20(regionsParts, rigidFlexSubAsm, componentAssemblies, rigidAssemblies20, boardRegions);

        }
    }
}
