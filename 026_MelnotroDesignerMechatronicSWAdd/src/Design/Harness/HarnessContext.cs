/*
 * Holds the state shared by the harness design code: library file locations, the SolidWorks
 * assembly and harness component, the two library objects, and lookup tables from IDs and names to
 * sketch geometry, connectors and wire routing. Every member is a settable property with no logic
 * of its own.
 */
using System.Collections.Generic;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public class HarnessContext
    {
        /// <summary>
        /// ComponentsLibrary.CreateConnector combines this folder with an imported model's file
        /// name to find an already imported model.
        /// </summary>
        public string ModlesImportFolder { get; set; }

        public string ComponentsRoot { get; set; }
        public string ComponentsLibraryPath { get; set; }
        public string CablesLibraryPath { get; set; }
        public AssemblyDoc Assembly { get; set; }
        public Component2 Harness { get; set; }

        public CablesLibrary CablesLibrary { get; set; }

        public ComponentsLibrary ComponentsLibrary { get; set; }

        public IHarnessDesign WorkingDesign { get; set; }
        public Dictionary<int, List<SketchSegment>> IdToSketchSegmentMap { get; set; }

        /// <summary>
        /// The key is Connector.RefDes + "_" + pin.ID
        /// </summary>
        public Dictionary<string, ISketchLine> ConnectionPoints { get; set; }
        public Dictionary<string, HarnessDesignService.DesignConnector> Connectors { get; set; }

        public Dictionary<string, HashSet<string>> RoutingPathsForWires { get; set; }
        public Dictionary<string, HashSet<string>> FromToForWires { get; set; }
    }
}
