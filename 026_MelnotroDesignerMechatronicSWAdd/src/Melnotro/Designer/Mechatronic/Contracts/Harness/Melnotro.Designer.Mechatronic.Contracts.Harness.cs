// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts.Harness), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.Contracts.Harness
{
    /// <summary>Name and value pairs in their order; a name reads the value of its first pair, or null.</summary>
    public class ParameterList : List<Tuple<string, string>>
    {
        public string this[string name] => this.FirstOrDefault(p => p.Item1 == name)?.Item2;
    }

    /// <summary>A harness item with an ID in the design.</summary>
    public interface HarnessObject
    {
        string Cid { get; }
    }

    /// <summary>A wire or cable of the harness, between two connectors; Cid is its ID in the design.</summary>
    public class HarnessLink : DesignatedObject, HarnessObject, IWithParameters
    {
        IEnumerable<Tuple<string, string>> IWithParameters.Parameters => Parameters.Select(p => Tuple.Create(p.Key, p.Value));

        public string Cid { get; set; }

        public string DesignatorFrom { get; set; }

        public string DesignatorTo { get; set; }

        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

        public long Length { get; set; }

        public long CalculatedLength { get; set; }
    }

    public class Wire : HarnessLink
    {
        public string PinFrom { get; set; }

        public string PinTo { get; set; }

        public string Color { get; set; }
    }

    public class Cable : HarnessLink
    {
        public string Comment { get; set; }

        public CableType Type { get; set; }

        public List<Wire> Wires { get; set; } = new List<Wire>();

        /// <summary>
        /// The cable runs between the components its cores run between: the first core end among the connected
        /// components is its start, the first other one its end; without such ends the first core's ends are taken.
        /// </summary>
        public void AssignDesignatorFromToByWires(IEnumerable<string> connected)
        {
            var first = Wires.FirstOrDefault();
            if (first == null)
                return;
            var ends = Wires.SelectMany(w => new[] { w.DesignatorFrom, w.DesignatorTo })
                .Where(d => !string.IsNullOrEmpty(d) && (connected == null || connected.Contains(d))).Distinct().ToList();
            DesignatorFrom = ends.Count > 0 ? ends[0] : first.DesignatorFrom;
            DesignatorTo = ends.Count > 1 ? ends[1] : first.DesignatorTo;
        }
    }

    public class Pin
    {
        public string ID { get; set; }
    }

    public class Connector : DesignatedObject, HarnessObject
    {
        public string Cid { get; set; }

        public string Id { get; set; }

        public string TypeId { get; set; }

        public ConnectorType Type { get; set; }

        public ConnectorEnum ConnectorType { get; set; }

        public BoardPoint Location { get; set; }

        public Board3dBodyModelData ModelData { get; set; }

        public ParameterList Parameters { get; set; } = new ParameterList();

        public List<Pin> Pins { get; set; } = new List<Pin>();
    }

    public class ConnectionPoint : DesignatedObject
    {
        public string Cid { get; set; }

        /// <summary>The point's designator, or its ID when it has none.</summary>
        public string NameForUI => string.IsNullOrEmpty(Designator) ? Id : Designator;

        public string Id { get; set; }

        public ConnectionPointType Type { get; set; }

        /// <summary>The connector or link the point belongs to.</summary>
        public HarnessObject ParentICOpenCore { get; set; }

        /// <summary>Designators of the connectors attached at the point.</summary>
        public List<string> Components { get; set; } = new List<string>();

        public int Number { get; set; }

        public string Tag { get; set; }

        public BoardPoint Location { get; set; }
    }

    /// <summary>A run of the harness between two connection points, with the wires and cables in it.</summary>
    public class BundleSegment : DesignatedObject
    {
        public string Cid { get; set; }

        public string StartCPId { get; set; }

        public string EndCPId { get; set; }

        public List<ConnectionPoint> ConnectionPoints { get; set; } = new List<ConnectionPoint>();

        public List<string> WireIds { get; set; } = new List<string>();

        public List<string> CableIds { get; set; } = new List<string>();

        public List<string> Cids { get; set; } = new List<string>();

        public List<string> ComponentCids { get; set; } = new List<string>();

        public long Length { get; set; }
    }

    public interface IHarnessDesign
    {
        bool IsEmpty { get; }

        List<Wire> Wires { get; }

        List<Cable> Cables { get; }

        List<Connector> Connectors { get; }

        List<ConnectionPoint> ConnectionPoints { get; }

        List<BundleSegment> BundleSegments { get; }

        Tuple<string, string>[] Parameters { get; }

        Tuple<string, string>[] Properties { get; }

        string SerializedData { get; }
    }

}

namespace Melnotro.Designer.Mechatronic.Contracts.Harness
{
    public enum ConnectorType
    {
        WireConnector,
        MCAD,
        Inline,
        InlineSplice,
        Splice,
        SpliceSeal,
        Pin,
        Socket
    }
}
