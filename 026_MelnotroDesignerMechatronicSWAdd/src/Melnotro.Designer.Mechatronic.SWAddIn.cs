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

        bool IsLocked { get; set; }

        bool GetIsUses3dModelFromAdLibrary();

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

        void EnqueueAdding(BoardCutout cutout);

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

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static partial class SwSketchFactory
    {
        /// <summary>
        /// The centre of the arc of the radius from (x1, y1) to (x2, y2): on the left of the chord for a small
        /// counter-clockwise or a large clockwise arc, on the right otherwise; the chord's middle when the radius is too short.
        /// </summary>
        private static void ComputeArcCenter(double x1, double y1, double x2, double y2, double radius, bool largeArc, bool clockwise,
            out double centerX, out double centerY)
        {
            double dx = x2 - x1, dy = y2 - y1, chord = Math.Sqrt(dx * dx + dy * dy);
            centerX = (x1 + x2) / 2;
            centerY = (y1 + y2) / 2;
            if (chord == 0 || radius <= chord / 2)
                return;
            double h = Math.Sqrt(radius * radius - chord * chord / 4);
            double side = clockwise == largeArc ? 1 : -1;
            centerX += side * h * -dy / chord;
            centerY += side * h * dx / chord;
        }
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.Contracts;

    internal partial class SwProjectService
    {
        /// <summary>Creates the project on the server in its first repository and makes it the active document's project.</summary>
        private void SwCreateProject(ServerConnectionData connection, ProjectData project)
        {
            var repository = GetVcsRepositories(connection)?.FirstOrDefault();
            repositoryService.CreateProject(connection, project, repository);
            documentService.ActiveProjectManagedGuid = project.ID;
            documentService.ActiveProjectName = project.Name;
            UpdateCurrentProjectInternal();
        }
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.Contracts;
    using SolidWorks.Interop.swconst;

    /// <summary>
    /// One hole wizard feature of the board part: plain round holes of one diameter and plating, one for each point of
    /// the wizard's sketch. The hole info is kept as an attribute on the sketch, like the sketch-based holes; changes
    /// are queued by the Enqueue methods and applied by UpdateHoles and ExecuteRemoving.
    /// </summary>
    internal class SwHoleWizard : ISwHolesObject
    {
        private readonly ModelDoc2 modelDoc;
        private readonly SwMultiHoleInfo holesInfo = new SwMultiHoleInfo(false);
        private readonly List<BoardHole> addQueue = new List<BoardHole>();
        private readonly List<BoardHole> moveQueue = new List<BoardHole>();
        private readonly List<BoardCutAbstruct> removeQueue = new List<BoardCutAbstruct>();
        private readonly Dictionary<BoardHole, string> uniqueIdChangedQueue = new Dictionary<BoardHole, string>();
        private readonly Dictionary<BoardHole, string> designatorChangedQueue = new Dictionary<BoardHole, string>();
        private Feature wizardFeature;
        private Dictionary<int, BoardPoint> locations = new Dictionary<int, BoardPoint>();
        private int diameter;
        private bool isPlated;

        /// <summary>The wizard feature found in the part: its diameter, its sketch points and the saved hole info.</summary>
        public SwHoleWizard(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            this.modelDoc = modelDoc;
            wizardFeature = feature;
            var definition = (WizardHoleFeatureData2)feature.GetDefinition();
            diameter = SwUnitConverter.SwToPcb(definition.HoleDiameter);
            var sketchFeature = feature.GetFirstSubFeature();
            var attribute = sketchFeature == null ? null : Design.SwDocFeatures.GetSpecificAttribute(sketchFeature);
            if (attribute != null)
                holesInfo.Load(attribute);
            isPlated = holesInfo.HolesInfo.Any(p => p.Value.IsPlated == 1);
            var sketch = sketchFeature?.GetSpecificFeature2();
            if (sketch != null)
                locations = SwHoleWzdSketch.GetHoleLocations(sketch, definition);
        }

        /// <summary>A wizard not built yet, for round holes like the given one; UpdateHoles makes its feature.</summary>
        public SwHoleWizard(ModelDoc2 outlinePart, BoardHole hole)
        {
            modelDoc = outlinePart;
            diameter = hole.Diameter;
            isPlated = hole.IsPlated;
        }

        public int BoardHolesCount => holesInfo.HolesInfo.Count();

        public IEnumerable<string> Designators => holesInfo.HolesInfo.Select(p => p.Key);

        /// <summary>A plain round hole of this wizard's diameter and plating fits it.</summary>
        public bool IsFit(BoardHole hole)
        {
            return (hole.HoleType == HoleType.Round || hole.HoleType == HoleType.Circle) && hole.CounterType == CounterType.None
                   && hole.Diameter == diameter && hole.IsPlated == isPlated;
        }

        /// <summary>Sketch points with no saved info become new pad holes with new designators.</summary>
        public void DesignateEntities(HashSet<string> designators)
        {
            bool added = false;
            foreach (var id in locations.Keys.Where(id => !holesInfo.IsContainsEntityId(id)).ToList())
            {
                var designator = SwHoleCollector.MakeNewDesignator(designators, false);
                designators.Add(designator);
                holesInfo.Add(designator, new SwHoleInfo { Designator = designator, OriginalDesignator = designator, Id = id, HoleType = HoleType.Round, IsPlated = isPlated ? 1 : 0 });
                added = true;
            }
            if (added)
                SaveInfo();
        }

        public bool IsContains(string designator) => holesInfo.IsContains(designator);

        public void EnqueueAdding(BoardHole hole) => addQueue.Add(hole);

        /// <summary>A wizard makes round holes only: a cutout given to it is logged and left out.</summary>
        public void EnqueueAdding(BoardCutout cutout)
        {
            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cutout {cutout.Designator} can not be added to a hole wizard feature.");
        }

        public void EnqueueMoving(BoardHole hole) => moveQueue.Add(hole);

        public void EnqueueRemoving(BoardCutAbstruct hole) => removeQueue.Add(hole);

        public void EnqueueUniqueIdChanged(BoardHole hole, string uniqueID) => uniqueIdChangedQueue.Add(hole, uniqueID);

        public void EnqueueHoleDesignatorChanged(BoardHole hole, string newHoleDesignator) => designatorChangedQueue.Add(hole, newHoleDesignator);

        /// <summary>The removed holes' points leave the sketch; with no hole left the whole feature goes.</summary>
        public void ExecuteRemoving(ModelDoc2 activeDoc, string editingPartSelectionPath)
        {
            if (!removeQueue.Any() || wizardFeature == null)
            {
                removeQueue.Clear();
                return;
            }
            var ids = new HashSet<int>(removeQueue.Select(h => holesInfo.GetInfo(h.Designator, h.UniqueID)).Where(i => i != null).Select(i => i.Id));
            foreach (var hole in removeQueue)
                holesInfo.Remove(hole);
            removeQueue.Clear();
            if (!holesInfo.HolesInfo.Any())
            {
                DeleteFeature();
                return;
            }
            SwHoleWzdSketch.RemoveHoleLocations(ids, activeDoc, SketchSelectionPath(editingPartSelectionPath));
            foreach (var id in ids)
                locations.Remove(id);
            SaveInfo();
        }

        /// <summary>Moves, then additions (the first one makes the feature when there is none), then ID and designator changes.</summary>
        public void UpdateHoles(string editingPartSelectionPath, ComplexShape boardOutlineShape, IBoardGeometryService boardGeometryService, List<string> outOfBoardHolesIds, bool isRF20,
            bool activatePart = true, AssemblyDoc assemblyDoc = null, Dictionary<string, GeometricShape> sketchesData = null, string selectionPath = "")
        {
            var targetDoc = assemblyDoc != null ? (ModelDoc2)assemblyDoc : modelDoc;
            if (wizardFeature != null && moveQueue.Any())
            {
                var moves = new Dictionary<int, BoardPoint>();
                foreach (var hole in moveQueue)
                {
                    var info = holesInfo.GetInfo(hole.Designator, hole.UniqueID);
                    if (info != null)
                        moves[info.Id] = locations[info.Id] = hole.Location;
                }
                SwHoleWzdSketch.MoveHoleLocations(moves, targetDoc, SketchSelectionPath(editingPartSelectionPath));
            }
            moveQueue.Clear();

            var toAdd = addQueue.ToList();
            addQueue.Clear();
            if (wizardFeature == null && toAdd.Any())
            {
                wizardFeature = CreateCircleStraightHoleWzd(toAdd[0], modelDoc, isRF20);
                if (wizardFeature == null)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Error($"Failed to create hole: {toAdd[0]}");
                    return;
                }
                var sketch = wizardFeature.GetFirstSubFeature()?.GetSpecificFeature2();
                SwHoleWzdSketch.CreateSketch(toAdd.Take(1), modelDoc, sketch, false);
                Remember(toAdd[0]);
                toAdd.RemoveAt(0);
            }
            if (toAdd.Any())
            {
                SwHoleWzdSketch.AppendHoleLocations(toAdd, targetDoc, SketchSelectionPath(editingPartSelectionPath));
                toAdd.ForEach(Remember);
            }

            foreach (var change in uniqueIdChangedQueue)
            {
                var info = holesInfo.GetInfo(change.Key.Designator, change.Key.UniqueID);
                if (info != null)
                {
                    info.UniqueID = change.Value;
                    info.OriginalDesignator = info.Designator;
                }
            }
            uniqueIdChangedQueue.Clear();
            foreach (var change in designatorChangedQueue)
            {
                var info = holesInfo.GetInfo(change.Key.Designator, change.Key.UniqueID);
                if (info != null)
                    info.Designator = info.OriginalDesignator = change.Value;
            }
            designatorChangedQueue.Clear();
            SaveInfo();
        }

        public IEnumerable<BoardCutout> RetrieveCutouts()
        {
            return Enumerable.Empty<BoardCutout>();
        }

        /// <summary>One round hole for each saved hole whose sketch point is found.</summary>
        public IEnumerable<BoardHole> RetrieveHoles()
        {
            foreach (var info in holesInfo.HolesInfo.Select(p => p.Value))
            {
                if (!locations.TryGetValue(info.Id, out var location))
                    continue;
                yield return new BoardHole
                {
                    MultiHoleSketchId = info.Id,
                    Designator = info.Designator,
                    OriginalDesignator = info.OriginalDesignator,
                    UniqueID = info.UniqueID,
                    AssociatedComponentDesignator = SwMultiHoleInfo.AssociatedComponentDesignator(info.ActualDesignator),
                    HoleType = HoleType.Round,
                    IsPlated = info.IsPlated == 1,
                    Diameter = diameter,
                    Location = location
                };
            }
        }

        /// <summary>A single hole's new diameter is set on the wizard's definition.</summary>
        public void UpdateHoleWizardShape(BoardHole hole, ModelDoc2 topDocument)
        {
            var definition = (WizardHoleFeatureData2)wizardFeature.GetDefinition();
            definition.HoleDiameter = SwUnitConverter.PcbToSw(hole.Diameter);
            if (wizardFeature.ModifyDefinition(definition, topDocument, null))
                diameter = hole.Diameter;
        }

        public bool IsContainsComponentHoles(string componentDesignator) => ComponentHoles(componentDesignator).Any();

        /// <summary>The component's holes follow it from its old to its new place.</summary>
        public void UpdateComponentHolesPositions(string designator, ModelDoc2 assembly, string selectionPath,
            SwComponent2DTransform oldTransform2d, SwComponent2DTransform newTransform2d)
        {
            var sketch = wizardFeature?.GetFirstSubFeature()?.GetSpecificFeature2();
            var infos = ComponentHoles(designator).ToList();
            if (sketch == null || !infos.Any())
                return;
            SwHoleWzdSketch.UpdateHolePosition(sketch, assembly, new HashSet<int>(infos.Select(i => i.Id)), oldTransform2d, newTransform2d);
        }

        public void ExecuteSuppress() => SetSuppressed(true);

        public void ExecuteUnSuppress() => SetSuppressed(false);

        public void DeleteFeature()
        {
            if (wizardFeature == null)
                return;
            modelDoc.ClearSelection2(true);
            wizardFeature.Select2(true, -1);
            modelDoc.DeleteSelection(false);
            wizardFeature = null;
            locations.Clear();
        }

        /// <summary>
        /// A plain through-all hole wizard feature of the hole's diameter on the board's top face, at the hole's place;
        /// null when the face can not be selected or the wizard fails.
        /// </summary>
        public static Feature CreateCircleStraightHoleWzd(BoardHole hole, ModelDoc2 modelDoc, bool isRF20)
        {
            var face = Design.SwDocFeatures.FindBoardTopFace(modelDoc);
            modelDoc.ClearSelection2(true);
            if (face == null || !((Entity)face).Select4(false, null))
                return null;
            var feature = modelDoc.FeatureManager.HoleWizard5((int)swWzdGeneralHoleTypes_e.swWzdHole, (int)swWzdHoleStandards_e.swStandardAnsiMetric,
                (int)swWzdHoleStandardFastenerTypes_e.swStandardAnsiMetricDrillSizes, "", (short)swEndConditions_e.swEndCondThroughAll,
                SwUnitConverter.PcbToSw(hole.Diameter), 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, null, false, true, true, true, true, false);
            modelDoc.ClearSelection2(true);
            return feature;
        }

        private IEnumerable<SwHoleInfo> ComponentHoles(string componentDesignator)
        {
            return holesInfo.HolesInfo.Select(p => p.Value)
                .Where(i => SwMultiHoleInfo.AssociatedComponentDesignator(i.ActualDesignator) == componentDesignator);
        }

        private void Remember(BoardHole hole)
        {
            holesInfo.Add(hole.UniqueKey, SwHoleInfo.CreateFromBoardHole(hole));
            locations[hole.MultiHoleSketchId] = hole.Location;
        }

        private void SaveInfo()
        {
            var sketchFeature = wizardFeature?.GetFirstSubFeature();
            if (sketchFeature != null)
                holesInfo.Save(sketchFeature, modelDoc);
        }

        private string SketchSelectionPath(string editingPartSelectionPath)
        {
            return wizardFeature.GetFirstSubFeature().Name + "@" + editingPartSelectionPath;
        }

        private void SetSuppressed(bool suppressed)
        {
            wizardFeature?.SetSuppression2(suppressed ? (int)swFeatureSuppressionAction_e.swSuppressFeature : (int)swFeatureSuppressionAction_e.swUnSuppressFeature,
                (int)swInConfigurationOpts_e.swAllConfiguration, null);
        }
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.Contracts;

    /// <summary>
    /// The document tracking of the second SwDocumentService copy (Services/SwDocumentService.cs, kept out of the
    /// build), joined into the exported service: when the active document changes, its own board project (the one
    /// whose assembly is the open document) becomes the active project context; no project leaves none.
    /// </summary>
    internal partial class SwDocumentService
    {
        public void SetCurrentDocument(string path)
        {
            try
            {
                var projects = SwHostingService.SwHostApp?.UnsafeObject == null ? new List<DocumentProjectData>() : GetAvailableProjects(true);
                ActiveProjectContext = projects.FirstOrDefault(p => p.ProjectAssemblyId == p.RootAssemblyId);
            }
            catch (Exception e)
            {
                MechatronicAddin.ErrorHandlingService?.Logger.Warn(e, "The project of document " + path + " can not be read");
                ActiveProjectContext = null;
            }
        }
    }
}

