// Missing part of the program (Melnotro.Designer.Mechatronic.Design.Harness), written from the add-in's callers.
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.Design.Harness
{
    /// <summary>The harness design: connectors, connection points, wires, cables and the bundles they run in.</summary>
    public class HarnessDesign : IHarnessDesign
    {
        public bool IsEmpty => !Wires.Any() && !Cables.Any() && !Connectors.Any();

        public List<Wire> Wires { get; set; } = new List<Wire>();

        public List<Cable> Cables { get; set; } = new List<Cable>();

        public List<Connector> Connectors { get; set; } = new List<Connector>();

        public List<ConnectionPoint> ConnectionPoints { get; set; } = new List<ConnectionPoint>();

        public List<BundleSegment> BundleSegments { get; set; } = new List<BundleSegment>();

        public Tuple<string, string>[] Parameters { get; set; } = new Tuple<string, string>[0];

        public Tuple<string, string>[] Properties { get; set; } = new Tuple<string, string>[0];

        public string SerializedData { get; set; }
    }

}
