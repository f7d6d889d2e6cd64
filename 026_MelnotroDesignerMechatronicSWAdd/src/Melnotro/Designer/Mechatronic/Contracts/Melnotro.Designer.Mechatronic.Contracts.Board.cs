// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts): the board design model that the ECAD side
// and the add-in exchange, written from the add-in's callers. Coordinates are whole board units.
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.SWAddIn;

namespace Melnotro.Designer.Mechatronic.Contracts
{
    public enum BoardObjectType
    {
        Board,
        Region,
        Component,
        Hole,
        Cutout,
        BoardArea
    }

    public enum BoardComponentPlacement
    {
        TopSide,
        BottomSide,
        TwoSided,
        BottomAndTopSide,
        Top,
        Bottom,
        Both
    }

    /// <summary>Anything the design names by designator.</summary>
    public class DesignatedObject
    {
        public string Designator { get; set; }

        /// <summary>The ID changes name the object by: a harness item's ID in the design, else its designator.</summary>
        public string ObjectId => (this as Harness.HarnessObject)?.Cid ?? Designator;
    }

    public class BoardObject : DesignatedObject
    {
        public virtual BoardObjectType ObjectType { get; set; }

        public string UniqueID { get; set; }

        public BoardPoint Location { get; set; }

        public virtual BoardObject Clone()
        {
            return (BoardObject)MemberwiseClone();
        }
    }

    /// <summary>Common part of holes and cutouts.</summary>
    public class BoardCutAbstruct : BoardObject
    {
        public string AssociatedComponentDesignator { get; set; }

        public string OriginalDesignator { get; set; }

        public int MultiHoleSketchId { get; set; }
    }

    public class BoardArea : BoardObject
    {
        public BoardArea()
        {
            ObjectType = BoardObjectType.BoardArea;
        }

        public string Comment { get; set; }

        public BoardComponentPlacement Placement { get; set; }

        public bool RestrictsCopper { get; set; }

        public bool RestrictsSMDPad { get; set; }

        public bool RestrictsTHPad { get; set; }

        public bool RestrictsTrack { get; set; }

        public bool RestrictsVia { get; set; }

        public GeometricShape Shape { get; set; }
    }

    public class BoardComponent : BoardObject
    {
        public BoardComponent()
        {
            ObjectType = BoardObjectType.Component;
        }

        public string Id { get; set; }

        public string BoardRegionName { get; set; }

        public ISwComponentProxy Component { get; set; }

        public BoardComponentType ComponentType { get; set; }

        public bool HasConstraints { get; set; }

        public bool IsFree3DBody { get; set; }

        public bool IsLocked { get; set; }

        public bool IsMcadUsesOwn3dBody { get; set; }

        public bool PartOfEnclosure { get; set; }

        public double[] ModelInComponentTransform { get; set; }

        public double Rotation { get; set; }

        public BoardComponentPlacement Placement { get; set; }

        public string GetPlacementInfoString()
        {
            return $"{Designator} at {Location} in region '{BoardRegionName}'";
        }
    }

    /// <summary>
    /// Placement transforms of board objects in board units: rotation about Z, then a flip for the
    /// bottom side, then the location at the surface of the side the object stands on.
    /// </summary>
    public static class BoardObjectTransformations
    {
        public static DoubleMatrix GetComponentTransformationOnBoard(this BoardComponent component, BoardZRange boardZRange)
        {
            bool bottom = component.Placement == BoardComponentPlacement.BottomSide;
            return Utilities.MathUtilities.GetTransformationMatrix(0, bottom ? 180 : 0, component.Rotation,
                component.Location.X, component.Location.Y, bottom ? boardZRange.ZBottom : boardZRange.ZTop, 1, 1, 1);
        }

        /// <summary>The model's own transform inside the component, then the component's placement.</summary>
        public static DoubleMatrix GetInnerBodyTransformationOnBoard(this BoardComponent component, BoardZRange boardZRange,
            IErrorHandlingService errorHandlingService)
        {
            var componentTransform = component.GetComponentTransformationOnBoard(boardZRange);
            if (component.ModelInComponentTransform == null)
            {
                return componentTransform;
            }

            if (component.ModelInComponentTransform.Length < 16)
            {
                errorHandlingService?.LogWarning($"Model transform of component {component.Designator} is incomplete; the component transform is used.");
                return componentTransform;
            }

            return (DoubleMatrix)component.ModelInComponentTransform * componentTransform;
        }

        public static DoubleMatrix GetBoardObjectTransformation(this BoardObject boardObject, BoardZRange boardZRange)
        {
            if (boardObject is BoardComponent component)
            {
                return component.GetComponentTransformationOnBoard(boardZRange);
            }

            return Utilities.MathUtilities.GetTransformationMatrix(0, 0, 0, boardObject.Location.X, boardObject.Location.Y,
                boardZRange.ZTop, 1, 1, 1);
        }
    }

    public class BoardComponentType
    {
        public string Id { get; set; }

        public string CompanyComponentId { get; set; }

        public string DMSComponentName { get; set; }

        public string ItemGuid { get; set; }

        public string RevisionGuid { get; set; }

        public bool HasCCID => !string.IsNullOrEmpty(CompanyComponentId);

        public ComponentBodyShape BodyShape { get; set; }

        public List<BoardComponent> Components { get; set; } = new List<BoardComponent>();

        public Tuple<string, string>[] Properties { get; set; }
    }

    public class ComponentBodyShape
    {
        public GeometricShape Shape { get; set; }

        public int Height { get; set; }

        public Board3dBodyModelData ModelData { get; set; }

        /// <summary>True when the body has no instance in the assembly to show.</summary>
        public bool IsHidden { get; set; }
    }

    public class Board3dBodyModelData
    {
        public string ModelIdOnServer { get; set; }

        public string ModelDisplayName { get; set; }

        public string ModelFileHash { get; set; }

        public string ModelFilePath { get; set; }

        public string ModelFileExtension { get; set; }

        public string ModelPartName { get; set; }

        public uint? Color { get; set; }

        public float? Opacity { get; set; }

        /// <summary>True when the ECAD side sends the raw 3D model, so the footprint's transform still applies to it.</summary>
        public bool IsEcadProvidesRaw3dModel { get; set; }

        public BoardBodyModelType BodyModelType { get; set; } = BoardBodyModelType.Step;

        public BoardBodyModelType ModelType() => BodyModelType;

        /// <summary>A decal model is an image laid on the board's faces (a .png file).</summary>
        public bool IsDecalModel() => string.Equals(ModelFileExtension?.TrimStart('.'), "png", StringComparison.OrdinalIgnoreCase);
    }

    public class BoardLayer
    {
        public string Name { get; set; }

        public BoardLayerType LayerType { get; set; }

        public int PlatformLayerID { get; set; }

        public int Thickness { get; set; }
    }

    /// <summary>
    /// A layer of the board stack that the add-in may build as geometry. Layer IDs: 1 top copper, 2-31 inner
    /// copper, 32 bottom copper; side layers are the side's base (100 top, 200 bottom) plus 1 silkscreen,
    /// 2 paste, 3 solder mask. Coverlays are told by name.
    /// </summary>
    public class BoardCopperLayer : BoardLayer
    {
        public const int UnsetLayerId = 0;
        public const int TopLayerId = 1;
        public const int BottomLayerId = 32;
        private const int TopSideBase = 100;
        private const int BottomSideBase = 200;
        private const int Silkscreen = 1;
        private const int Paste = 2;
        private const int Solder = 3;

        public BoardCopperLayer()
        {
        }

        public BoardCopperLayer(string name, int platformLayerId, int thickness, int? zOffset, IEnumerable<Board3dBodyModelData> models)
        {
            Name = name;
            PlatformLayerID = platformLayerId;
            Thickness = thickness;
            ZOffset = zOffset;
            Models = models?.ToList() ?? new List<Board3dBodyModelData>();
        }

        /// <summary>The layer's height in the stack, when known.</summary>
        public int? ZOffset { get; set; }

        public List<Board3dBodyModelData> Models { get; set; } = new List<Board3dBodyModelData>();

        public static bool IsTopLayer(int layerId) => layerId == TopLayerId || layerId > TopSideBase && layerId < BottomSideBase;

        public static bool IsBottomLayer(int layerId) => layerId == BottomLayerId || layerId > BottomSideBase;

        public static bool IsSilkscreen(int layerId) => layerId % 100 == Silkscreen && layerId > TopSideBase;

        public static bool IsPaste(int layerId) => layerId % 100 == Paste && layerId > TopSideBase;

        public static bool IsSolder(int layerId) => layerId % 100 == Solder && layerId > TopSideBase;

        public static bool IsTrueCopper(int layerId) => layerId >= TopLayerId && layerId <= BottomLayerId;

        public bool IsTopLayer() => IsTopLayer(PlatformLayerID);

        public bool IsBottomLayer() => IsBottomLayer(PlatformLayerID);

        public bool IsSilkscreen() => IsSilkscreen(PlatformLayerID);

        public bool IsPaste() => IsPaste(PlatformLayerID);

        public bool IsSolder() => IsSolder(PlatformLayerID);

        public bool IsTrueCopper() => IsTrueCopper(PlatformLayerID);

        public bool IsBikiniCoverlay() => Name != null && Name.IndexOf("Coverlay", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>Layers built when copper collaboration is on: the copper, solder mask and silkscreen of either side.</summary>
        public bool IsCopperCollaborationLayer() => IsTrueCopper() || IsSolder() || IsSilkscreen();

        /// <summary>The name as it may stand in a file or body name.</summary>
        public string GetUiFriendlyName()
        {
            var name = string.IsNullOrEmpty(Name) ? "Layer" + PlatformLayerID : Name;
            return new string(name.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        }
    }

    public class BoardVia : BoardObject
    {
        public string StartLayerName { get; set; }

        public string EndLayerName { get; set; }

        public int HoleDiameter { get; set; }
    }

    public class BendingLine : BoardLine
    {
        public BendingLine()
        {
        }

        public BendingLine(BoardPoint startPoint, BoardPoint endPoint) : base(startPoint, endPoint)
        {
        }

        public double Angle { get; set; }

        public int Radius { get; set; }

        public int FoldIndex { get; set; }

        public List<string> AffectedRegions { get; set; } = new List<string>();

        public void AddRegion(string regionName)
        {
            if (!AffectedRegions.Contains(regionName))
                AffectedRegions.Add(regionName);
        }
    }

    public class BoardVariant
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<ComponentVariation> Variations { get; set; }
    }

    public class ComponentVariation
    {
        public enum Kind
        {
            BaseVisible,
            BaseHidden,
            VariantVisible,
            VariantHidden
        }

        public string Designator { get; set; }

        public string ComponentTypeId { get; set; }

        public Kind VariantKind { get; set; }

        public BoardPoint Location { get; set; }

        public double Rotation { get; set; }

        public BoardComponentPlacement Placement { get; set; }
    }

    public class BoardVariants
    {
        /// <summary>Between the base designator and the variant name in the reference of a variant component.</summary>
        public const string VariantSeparator = "@";

        /// <summary>True for a variant reference ("R1@Variant"): base designator and variant name are split from it.</summary>
        public static bool VariantNameFromReference(string reference, bool ignoreCase, out string baseDesignator, out string variantName)
        {
            int index = reference?.IndexOf(VariantSeparator, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) ?? -1;
            if (index <= 0)
            {
                baseDesignator = reference;
                variantName = null;
                return false;
            }
            baseDesignator = reference.Substring(0, index);
            variantName = reference.Substring(index + VariantSeparator.Length);
            return true;
        }

        /// <summary>The base designator of a reference; with trim, surrounding spaces go.</summary>
        public static string ExtractDesignatorFromReference(string reference, bool trim)
        {
            VariantNameFromReference(reference, false, out var baseDesignator, out _);
            return trim ? baseDesignator?.Trim() : baseDesignator;
        }

        public List<BoardComponentType> ComponentTypeVariantLibrary { get; set; } = new List<BoardComponentType>();

        public IEnumerable<BoardVariant> Variants { get; set; }
    }

    /// <summary>The board design as a whole: outline, stack, regions and the objects placed on it.</summary>
    public class BoardDesignData : IDesignData
    {
        public BoardDesignData()
        {
        }

        /// <summary>A design over the given objects; with validateDesignators, designators used twice are logged.</summary>
        public BoardDesignData(IEnumerable<BoardComponentType> componentTypes, IEnumerable<BoardHole> holes, IEnumerable<BoardCutout> cutouts,
            IEnumerable<BoardArea> boardAreas, bool validateDesignators, IErrorHandlingService errorHandlingService,
            bool isRF20Design = false, BoardVariants variants = null)
        {
            ComponentTypes = componentTypes.ToList();
            Holes = holes.ToList();
            Cutouts = cutouts.ToList();
            BoardAreas = boardAreas.ToList();
            IsRF20Design = isRF20Design;
            Variants = variants;
            if (validateDesignators)
            {
                var designators = ComponentTypes.SelectMany(c => c.Components).Cast<BoardObject>().Concat(Holes).Concat(Cutouts).Concat(BoardAreas)
                    .Select(o => o.Designator).Where(d => !string.IsNullOrEmpty(d));
                foreach (var duplicate in designators.GroupBy(d => d).Where(g => g.Count() > 1))
                    errorHandlingService.LogWarning($"Designator '{duplicate.Key}' is used more than once.");
            }
        }

        public string DesignFileName { get; set; }

        public string DesignVariantId { get; set; }

        public string DesignVariantName { get; set; }

        public BoardUnitType Unit { get; set; }

        public ComplexShape BoardOutline { get; set; }

        public BoardPoint BoardOrigin { get; set; }

        public BoardPoint BoardOffsetMcadToEcadOrigin { get; set; }

        public int BoardThickness { get; set; }

        public uint BoardColor { get; set; }

        public uint? BoardCoreColor { get; set; }

        public bool IsRF20Design { get; set; }

        public int MinimalHeightComponentsShown { get; set; }

        public List<BoardLayer> BoardLayers { get; set; }

        public List<BoardCopperLayer> CopperLayers { get; set; }

        public Dictionary<string, int> CopperLayersOffsets { get; set; }

        public Dictionary<string, BoardRegion> BoardRegions { get; set; }

        public List<SplitLine> BoardSplitLines { get; set; }

        public List<BendingLine> BoardBendingLines { get; set; }

        public List<BoardComponentType> ComponentTypes { get; set; } = new List<BoardComponentType>();

        public List<BoardHole> Holes { get; set; } = new List<BoardHole>();

        public List<BoardCutout> Cutouts { get; set; } = new List<BoardCutout>();

        public List<BoardArea> BoardAreas { get; set; } = new List<BoardArea>();

        public BoardVia[] Vias { get; set; }

        public List<PointTransformSet> PointTransformSets { get; set; }

        public BoardVariants Variants { get; set; }

        public Tuple<string, string>[] Properties { get; set; }

        public List<string> Messages { get; set; } = new List<string>();

        public BoardPoint CoordinateSystemTranslation { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public bool IsMultiRegion() => MultiRegionUtils.IsMultiRegion(this);

        public bool IsRf20Model() => MultiRegionUtils.IsRf20Model(this);

        public List<MultiRegionUtils.RegionInfo> GetFlattenRegionTree() => MultiRegionUtils.GetFlattenRegionTree(this);

        public BoardComponentType GetComponentTypeById(string id)
        {
            return ComponentTypes.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>Searches components, holes, cutouts and board areas; a unique ID, when given, must match too.</summary>
        public BoardObject GetBoardObjectByDesignator(string designator, string uniqueId = null)
        {
            IEnumerable<BoardObject> all = ComponentTypes.SelectMany(t => t.Components).Cast<BoardObject>()
                .Concat(Holes).Concat(Cutouts).Concat(BoardAreas);
            return all.FirstOrDefault(o => o.Designator == designator && (uniqueId == null || o.UniqueID == uniqueId));
        }

        /// <summary>The Z range of the named region, or of the whole board when the name is empty or unknown.</summary>
        public BoardZRange GetBoardRegionZRange(string regionName)
        {
            if (!string.IsNullOrEmpty(regionName) && BoardRegions != null && BoardRegions.TryGetValue(regionName, out var region))
                return new BoardZRange(region.RegionLayerZTop, region.RegionLayerZBottom);
            return new BoardZRange(BoardThickness, 0);
        }

        public IEnumerable<BoardCopperLayer> GetCopperLayersByRegion(string regionName)
        {
            if (!string.IsNullOrEmpty(regionName) && BoardRegions != null && BoardRegions.TryGetValue(regionName, out var region) && region.Layers != null)
                return CopperLayers?.Where(l => region.Layers.Any(r => r.Name == l.Name)) ?? Enumerable.Empty<BoardCopperLayer>();
            return CopperLayers ?? Enumerable.Empty<BoardCopperLayer>();
        }

        public IEnumerable<Board3dBodyModelData> GetAll3dBodyModels(bool includeFreeBodies = true)
        {
            return ComponentTypes.Where(t => t.BodyShape?.ModelData != null
                                             && (includeFreeBodies || !t.Components.All(c => c.IsFree3DBody)))
                .Select(t => t.BodyShape.ModelData);
        }

        /// <summary>The models of the component types placed in the variant, ignoring types lower than minSize.</summary>
        public IEnumerable<Board3dBodyModelData> GetAll3dBodyModelsForVariantId(string variantId, int minSize)
        {
            return ComponentTypes.Where(t => t.BodyShape?.ModelData != null && t.BodyShape.Height >= minSize)
                .Select(t => t.BodyShape.ModelData);
        }
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.Contracts;

    public class BoardHole : BoardCutAbstruct
    {
        public BoardHole()
        {
            ObjectType = BoardObjectType.Hole;
        }

        public HoleType HoleType { get; set; }

        public BoardPoint Size { get; set; }

        public int Diameter { get; set; }

        public bool IsPlated { get; set; }

        public double Rotation { get; set; }

        public CounterType CounterType { get; set; }

        /// <summary>
        /// The half cross-section of the hole, to be revolved about its axis: a rectangle from the axis out to the
        /// radius, over the core from bottomZ up through thickness, reaching margin further at both ends so the cut clears it.
        /// </summary>
        public PolylineShape GetProfileForRevolve(int thickness, int bottomZ, int margin)
        {
            int x = Location.X, radius = Diameter / 2, low = bottomZ - margin, high = bottomZ + thickness + margin;
            return new PolylineShape
            {
                Points = new[] { new BoardPoint(x, low), new BoardPoint(x + radius, low), new BoardPoint(x + radius, high), new BoardPoint(x, high), new BoardPoint(x, low) }
            };
        }

        /// <summary>Designator and unique ID together name one hole.</summary>
        public string UniqueKey => Designator + "|" + UniqueID;
    }

    public class BoardCutout : BoardCutAbstruct
    {
        public BoardCutout()
        {
            ObjectType = BoardObjectType.Cutout;
        }

        public GeometricShape Shape { get; set; }

        public bool NeedUpdate { get; set; }

        /// <summary>Read back from the document and not yet built into the board.</summary>
        public bool NotApplied { get; set; }

        /// <summary>Made by the ECAD side from the board's route tool path.</summary>
        public bool IsRouteToolPath { get; set; }
    }

    public class BoardRegion
    {
        public string Name { get; set; }

        public uint Color { get; set; }

        public bool IsFlex { get; set; }

        public bool IsLocked3d { get; set; }

        public bool IsRebuildNeeded { get; set; }

        public List<BoardLayer> Layers { get; set; }

        public int RegionLayerZTop { get; set; }

        public int RegionLayerZBottom { get; set; }

        public ComplexShape Shape { get; set; }

        /// <summary>A point inside the region: the middle of the first inside span of the outline on the line through its middle height.</summary>
        public BoardPoint InternalPoint
        {
            get
            {
                var points = Shape.GetPoints();
                double y = (points.Min(p => (double)p.Y) + points.Max(p => (double)p.Y)) / 2 + 0.5;
                var crossings = new List<double>();
                for (int i = 0; i < points.Count; i++)
                {
                    BoardPoint a = points[i], b = points[(i + 1) % points.Count];
                    if ((a.Y > y) != (b.Y > y))
                        crossings.Add(a.X + (y - a.Y) * (b.X - a.X) / ((double)b.Y - a.Y));
                }
                crossings.Sort();
                double x = crossings.Count >= 2 ? (crossings[0] + crossings[1]) / 2 : points.Average(p => (double)p.X);
                return new BoardPoint((int)Math.Round(x), (int)Math.Round(y));
            }
        }
    }

    public enum HoleType
    {
        Round,
        Circle,
        Hole,
        HoleNoCircle,
        Slot,
        Oblong,
        Rect,
        Rectangle,
        Rectangular,
        Polygon,
        Cutout,
        CutOut,
        PhysicalPad,
        VirtualPad,
        LaserCutoutComponentAssociated
    }
}
