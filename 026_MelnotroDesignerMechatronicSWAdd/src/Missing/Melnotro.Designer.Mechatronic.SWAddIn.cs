// Missing part of the program (Melnotro.Designer.Mechatronic.SWAddIn), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>Converts between board coordinates and host meters; SwUnitConverter holds one of each.</summary>
    public delegate double CoordsToMeters(double coords);

    /// <summary>Converts between board coordinates and host meters; SwUnitConverter holds one of each.</summary>
    public delegate double CoordsToMetersCopper(double coords);

    /// <summary>Converts between board coordinates and host meters; SwUnitConverter holds one of each.</summary>
    public delegate double CoordsToMetersD(double coords);

    /// <summary>Converts between board coordinates and host meters; SwUnitConverter holds one of each.</summary>
    public delegate double CoordsToMetersNoRound(double coords);

    public interface ISwComponentProxy : IMcadComponentProxy<Component2>
    {
        string BoardRegion { get; }

        string Designator { get; set; }

        Dictionary<string, string> GetProperties();

        string GetProperty(string key);

        int Height { get; }

        bool IsLocked { get; }

        string Name { get; }

        void SetProperties(Dictionary<string, string> properties);

        DoubleMatrix Transformation { get; set; }
    }

    public interface ISwHolesObject
    {
        void DeleteFeature();

        void DesignateEntities(HashSet<string> designators);

        IEnumerable<string> Designators { get; }

        void EnqueueAdding(BoardHole hole);

        void EnqueueHoleDesignatorChanged(BoardHole hole, string newHoleDesignator);

        void EnqueueMoving(BoardHole hole);

        void EnqueueRemoving(BoardCutAbstruct hole);

        void EnqueueUniqueIdChanged(BoardHole hole, string uniqueID);

        void ExecuteRemoving(ModelDoc2 activeDoc, string editingPartSelectionPath);

        void ExecuteSuppress();

        void ExecuteUnSuppress();

        bool IsContains(string designator);

        IEnumerable<BoardCutout> RetrieveCutouts();

        IEnumerable<BoardHole> RetrieveHoles();

        void UpdateHoles(string editingPartSelectionPath, ComplexShape boardOutlineShape, IBoardGeometryService boardGeometryService, List<string> outOfBoardHolesIds, bool isRF20, bool activatePart = true, AssemblyDoc assemblyDoc = null, Dictionary<string, GeometricShape> sketchesData = null, string selectionPath = "");
    }

    public interface ISwHolesObjectFactory
    {
        ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex);

        bool IsSupported(Feature feature);
    }

    /// <summary>Converts between board coordinates and host meters; SwUnitConverter holds one of each.</summary>
    public delegate int MetersToCoords(double meters);

    /// <summary>Converts between board coordinates and host meters; SwUnitConverter holds one of each.</summary>
    public delegate long MetersToCoordsLong(double meters);

    public enum RefPlaneType
    {
        FrontRefPlane,
        RightRefPlane,
        TopRefPlane
    }

    /// <summary>
    /// Test hook: on a machine whose registry names a remoting URL, the add-in publishes this object there
    /// so an outside test run can drive it. Nothing starts it elsewhere.
    /// </summary>
    public class RemoteActions : MarshalByRefObject
    {
        public const string IsMCADTestsMachineKey = @"HKEY_CURRENT_USER\Software\Melnotro\Melnotro CoDesigner\MCADTests";

        /// <summary>The URL has the form tcp://host:port/name; the object is published under name on that port.</summary>
        public void StartRemoteServer(string url)
        {
            var uri = new Uri(url);
            var channel = new System.Runtime.Remoting.Channels.Tcp.TcpServerChannel("MCADTests" + uri.Port, uri.Port);
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, false);
            System.Runtime.Remoting.RemotingServices.Marshal(this, uri.AbsolutePath.Trim('/'));
        }
    }

    /// <summary>The line where two board regions meet.</summary>
    public class SplitLine : BoardLine
    {
        public SplitLine()
        {
        }

        public SplitLine(BoardPoint startPoint, BoardPoint endPoint, string name = null) : base(startPoint, endPoint)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string LeftRegionName { get; set; }

        public string RightRegionName { get; set; }
    }

}

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.SolidSDK;

    internal partial class SwFromPcbImporter
    {
        /// <summary>The document active in the host, as the importer's partial files read it.</summary>
        private static SolidModelDoc SolidActiveDoc => SwHostingService.SwHostApp.SolidActiveDoc;
    }
}
