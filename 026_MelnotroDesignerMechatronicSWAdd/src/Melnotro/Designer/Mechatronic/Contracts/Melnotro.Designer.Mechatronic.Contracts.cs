// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.Contracts
{
    /// <summary>Blinks an indication: visible in the first half of each period of the animation parameter.</summary>
    /// <summary>Lists kept as JSON text in document properties.</summary>
    public static class JsonListExtensions
    {
        public static string Serialize<T>(this List<T> items)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(items);
        }

        public static List<T> Deserialize<T>(this string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(json) ?? new List<T>();
        }
    }

    public class BlinkController
    {
        private const double Period = 0.25;

        public bool GetVisiblity(double animationParameter)
        {
            return animationParameter % Period < Period / 2;
        }
    }

    /// <summary>A pocket cut into the board from one side: Bottom is its floor height, Height its depth.</summary>
    public class BoardCavity : BoardCutout
    {
        public BoardCavity()
        {
        }

        /// <summary>A cavity of the shape between the bottom and top heights.</summary>
        public BoardCavity(GeometricShape shape, int bottom, int top)
        {
            Shape = shape;
            Bottom = bottom;
            Height = top - bottom;
        }

        public int Height { get; set; }

        public int Bottom { get; set; }
    }

    public class BoardComponentInfo
    {
    }

    /// <summary>A straight segment between two board points.</summary>
    public class BoardLine
    {
        public BoardLine()
        {
        }

        public BoardLine(BoardPoint startPoint, BoardPoint endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public BoardPoint StartPoint { get; set; }

        public BoardPoint EndPoint { get; set; }

        public int Length
        {
            get
            {
                double dx = (double)EndPoint.X - StartPoint.X, dy = (double)EndPoint.Y - StartPoint.Y;
                return (int)Math.Round(Math.Sqrt(dx * dx + dy * dy));
            }
        }

        public BoardPoint MiddlePoint => new BoardPoint((int)(((long)StartPoint.X + EndPoint.X) / 2), (int)(((long)StartPoint.Y + EndPoint.Y) / 2), (int)(((long)StartPoint.Z + EndPoint.Z) / 2));

        /// <summary>Where the two lines, taken as endless, cross; NoPoint for parallel lines.</summary>
        public BoardPoint IntersectionPoint(BoardLine other)
        {
            double x1 = StartPoint.X, y1 = StartPoint.Y, x2 = EndPoint.X, y2 = EndPoint.Y;
            double x3 = other.StartPoint.X, y3 = other.StartPoint.Y, x4 = other.EndPoint.X, y4 = other.EndPoint.Y;
            double d = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);
            if (d == 0)
                return BoardPoint.NoPoint;
            double a = x1 * y2 - y1 * x2, b = x3 * y4 - y3 * x4;
            return new BoardPoint((int)Math.Round((a * (x3 - x4) - (x1 - x2) * b) / d), (int)Math.Round((a * (y3 - y4) - (y1 - y2) * b) / d));
        }

        /// <summary>True when the segments cross; touching at an end point counts only with includeEnds.</summary>
        public bool Intersection(BoardLine other, bool includeEnds)
        {
            var point = IntersectionPoint(other);
            if (point == BoardPoint.NoPoint)
                return false;
            if (!point.IsPointOnLineSegment2d(this, 0) || !point.IsPointOnLineSegment2d(other, 0))
                return false;
            bool atEnd = point == StartPoint || point == EndPoint || point == other.StartPoint || point == other.EndPoint;
            return includeEnds || !atEnd;
        }
    }

    /// <summary>A point in board coordinates (whole units). NoPoint marks a missing point.</summary>
    public struct BoardPoint : IEquatable<BoardPoint>
    {
        public static readonly BoardPoint Zero = new BoardPoint(0, 0, 0);

        public static readonly BoardPoint NoPoint = new BoardPoint(int.MinValue, int.MinValue, int.MinValue);

        public BoardPoint(int x, int y) : this(x, y, 0)
        {
        }

        public BoardPoint(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Z { get; set; }

        /// <summary>True when the point lies on the segment, within tolerance units in the XY plane.</summary>
        public bool IsPointOnLineSegment2d(BoardLine line, int tolerance)
        {
            double minX = Math.Min(line.StartPoint.X, line.EndPoint.X) - tolerance;
            double maxX = Math.Max(line.StartPoint.X, line.EndPoint.X) + tolerance;
            double minY = Math.Min(line.StartPoint.Y, line.EndPoint.Y) - tolerance;
            double maxY = Math.Max(line.StartPoint.Y, line.EndPoint.Y) + tolerance;
            if (X < minX || X > maxX || Y < minY || Y > maxY)
                return false;
            double length = line.Length;
            if (length == 0)
                return true;
            double cross = (double)(line.EndPoint.X - line.StartPoint.X) * (Y - line.StartPoint.Y)
                           - (double)(line.EndPoint.Y - line.StartPoint.Y) * (X - line.StartPoint.X);
            return Math.Abs(cross) / length <= tolerance;
        }

        /// <summary>Distance in the XY plane.</summary>
        public double Distance(BoardPoint other)
        {
            double dx = (double)X - other.X, dy = (double)Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public BoardPoint Inversed() => new BoardPoint(-X, -Y, -Z);

        public bool IsCloseTo(BoardPoint other, int tolerance = 0) => Distance(other) <= tolerance;

        public bool Equals(BoardPoint other) => X == other.X && Y == other.Y && Z == other.Z;

        public override bool Equals(object obj) => obj is BoardPoint other && Equals(other);

        public override int GetHashCode() => (X * 397 ^ Y) * 397 ^ Z;

        public static bool operator ==(BoardPoint a, BoardPoint b) => a.Equals(b);

        public static bool operator !=(BoardPoint a, BoardPoint b) => !a.Equals(b);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    /// <summary>An axis-aligned rectangle: lower-left corner and size.</summary>
    public class BoardRect
    {
        public BoardPoint Location { get; set; }

        public BoardPoint Size { get; set; }
    }

    /// <summary>A height range across the board (top and bottom Z).</summary>
    public struct BoardZRange
    {
        public BoardZRange(double top, double bottom)
        {
            ZTop = top;
            ZBottom = bottom;
        }

        public double ZTop { get; set; }

        public double ZBottom { get; set; }

        public double Thickness => Math.Abs(ZTop - ZBottom);

        /// <summary>The same range with both ends passed through the conversion, such as a unit change.</summary>
        public BoardZRange Convert(Func<double, double> conversion)
        {
            return new BoardZRange(conversion(ZTop), conversion(ZBottom));
        }

        public BoardZRange Convert(Melnotro.Designer.Mechatronic.SWAddIn.MetersToCoords conversion)
        {
            return Convert(new Func<double, double>(value => conversion(value)));
        }
    }

    public class ChamferTransform : PointBasedTransform
    {
        public int Distance { get; set; }
    }

    public enum DataChangeObjectType
    {
        Bend,
        Board,
        Board3dBodyModel,
        BoardArea,
        BoardCore,
        BoardModel3DBody,
        BoardOrigin,
        BoardRegion,
        Body,
        Cable,
        Component,
        ComponentCutout,
        ComponentType,
        ComponentVariantChanged,
        Component_3dChanged,
        ConnectionPoint,
        Connector,
        ConnectorShape,
        Copper3DModel,
        CopperDecal,
        CopperLayer,
        Cutout,
        DecalModel,
        DesignVariant,
        Hole,
        Holes,
        Jumper,
        Keepout,
        MbaPartBody,
        Multiboard,
        NpthHoles,
        PcbComponent,
        Polygon,
        PolygonCut,
        Region,
        Spacer,
        SplitLine,
        Track,
        VariantModel,
        Wire
    }

    public enum DataChangeType
    {
        Add,
        AddSolidAndVoid,
        Added,
        Addition,
        AppearanceChange,
        AttributeValue,
        BoardOutlineChanged,
        BoardRegionChange,
        Changed,
        Copy,
        Create,
        Created,
        Delete,
        Deleted,
        EditOther,
        EditParameter,
        EditPosition,
        LockedStateChanged,
        Modified,
        Modify,
        ModifyAndReroute,
        MoveToOtherRegion,
        Moved,
        Movement,
        Outline,
        Place,
        PolygonCutAdded,
        PropertiesUpdate,
        Property,
        PropertyChanged,
        Recreated,
        Relocated,
        Remove,
        Removed,
        Removing,
        Replace,
        Replaced,
        ShapeChanged,
        Unchanged,
        Undeleted,
        Update,
        VariantChange
    }

    /// <summary>One change between two designs: what changed, how, and the object before and after.</summary>
    public class DesignChangeItem
    {
        public DataChangeType ChangeType { get; set; }

        public DataChangeSubType ChangeSubType { get; set; }

        public DataChangeObjectType ObjectType { get; set; }

        public string ObjectId { get; set; }

        public string ObjectDesignator { get; set; }

        public string UniqueID { get; set; }

        public string AssociatedComponentDesignator { get; set; }

        public bool AcceptForbidden { get; set; }

        public object OldObject { get; set; }

        public object NewObject { get; set; }

        /// <summary>For a design variant change: the variant's name (its ID is UniqueID).</summary>
        public string VariantName { get; set; }

        /// <summary>The child objects the change carries along, such as the wires and cables of a changed connection.</summary>
        public List<object> AffectedChildren { get; set; }

        /// <summary>The board object the change is about: the new one, or the old one for a removal.</summary>
        public BoardObject BoardObject
        {
            get => boardObject ?? (NewObject ?? OldObject) as BoardObject;
            set => boardObject = value;
        }

        private BoardObject boardObject;

        public BoardComponentType BoardComponentType { get; set; }

        public IMbaObject MbaObject { get; set; }

        public IDesignData DesignData { get; set; }

        public List<string> BoardOutlineChangeDetails { get; set; } = new List<string>();

        public DesignChangeItem Clone()
        {
            var clone = (DesignChangeItem)MemberwiseClone();
            clone.BoardOutlineChangeDetails = new List<string>(BoardOutlineChangeDetails);
            return clone;
        }
    }

    /// <summary>A group of design changes as the changes list shows them.</summary>
    public class DesignChangeItemsViewModel
    {
        public List<DesignChangeItem> Changes { get; set; } = new List<DesignChangeItem>();
    }

    /// <summary>What a design read is asked for; the host's own part is ApplicationSpecificConfiguration.</summary>
    public class DesignDataConfiguration
    {
        public object ApplicationSpecificConfiguration { get; set; }
    }

    /// <summary>A board project found in the open documents: its IDs, and the documents holding it.</summary>
    public class DocumentProjectData
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string ActiveProjectVariantName { get; set; }

        public string MultiboardAssemblyProjectyId { get; set; }

        public bool IsMultiboard => !string.IsNullOrEmpty(MultiboardAssemblyProjectyId);

        public string ProjectAssemblyId { get; set; }

        public string RootAssemblyId { get; set; }

        public object ProjectAssembly { get; set; }

        public object RootAssembly { get; set; }

        public List<string> AssemblyInstancePath { get; set; }
    }

    /// <summary>A mechanical part the user added to the board enclosure.</summary>
    public class EnclosureBody
    {
        public string Name { get; set; }

        public string Device { get; set; }

        public object Component { get; set; }

        public List<string> PathToComponent { get; set; } = new List<string>();

        /// <summary>The component path identifies the body in its assembly.</summary>
        public string GetIdentifier()
        {
            return string.Join("/", PathToComponent ?? new List<string>());
        }

        public string GetDesignator()
        {
            return Name;
        }
    }

    public class FiletTransform : PointBasedTransform
    {
        public int Radius { get; set; }
    }

    public enum HostProduct
    {
        SolidworksDesktopAssistant
    }

    public enum HostingApplicationType
    {
        SWPlugin,
        SolidWorks,
        Solidworks
    }

    public interface IAnalyticselneTra
    {
        bool IsEnabled { get; set; }

        string MCADType { get; set; }

        string MCADVersion { get; set; }

        string ProductVersion { get; set; }

        void TrackEvent(string eventName);
    }

    /// <summary>A service made for some host applications only.</summary>
    public interface IApplicationSpecific
    {
        bool SupportsApplication(HostingApplicationType application);
    }

    public interface IApplicationSpecificServiceFactory
    {
        T GetService<T>(HostingApplicationType applicationType) where T : class;
    }

    public interface IAutoTestCommunicationService
    {
        bool IsEnabled();
    }

    /// <summary>The board design of the host: read from the model, and ECAD changes applied to it.</summary>
    public interface IBoardDesignService
    {
        IDesignData GetDesignData(DesignDataConfiguration configuration, ServerSettingsLazyCache serverSettingsCache, UiProgressData progressData);

        IDesignData GetDesignDataForProject(ProjectData project, ServerSettingsLazyCache serverSettingsCache, bool forceModelsUpdate, UiProgressData progressData);
    }

    public interface IBoardGeometryService
    {
        IEnumerable<BoardPoint> GetShapeOutlinePoints(IEnumerable<GeometricShape> shapes);

        IEnumerable<BoardPoint> GetShapeOutlinePoints(GeometricShape shape);

        BoardRect GetShapeBoundingBox2(GeometricShape shape, bool outlineOnly = false);

        GeometricShape GetHoleShape(BoardHole hole);

        GeometricShape GetBoardObjectShape(BoardObject boardObject, BoardDesignData designData);

        bool IsTransformationOnTopOfBoard(DoubleMatrix transformation, BoardZRange boardZRange);

        bool IsUseInnerBodyTransformationForBoardComponent(BoardComponent component);

        void ConvertTransformAndApplyToComponent(BoardComponent component, BoardZRange boardZRange, Design.Board.BodyTransformation transformationInBoard);
    }

    public interface IBoardIndicationService
    {
        /// <summary>The preview of one change of the design, shown in the host; null when the change has none.</summary>
        IChangeIndicationItem CreateIndicationItemForObject(IndicationContext dataContext, BoardObject boardObject, DesignChangeItem changeItem, ServerSettingsLazyCache serverSettingsCache);
    }

    public interface IChangeIndicationItem
    {
    }

    public interface IComponentCompositionService
    {
        T Resolve<T>();

        T TryResolve<T>() where T : class;

        void SatisfyImportsOnce(object part);
    }

    public interface IDesignChangeDetectionService
    {
        List<DesignChangeItemsViewModel> DetectDesignChanges(IDesignData oldDesign, IDesignData newDesign, ServerSettingsLazyCache serverSettingsCache);
    }

    /// <summary>Which design changes are detected and which may be transferred, with the reason shown for a refused one.</summary>
    public interface IDesignChangesPolicy
    {
        bool DetectComponentTypeFootprintChange { get; set; }

        bool DetectComponentTypeFree3DModelChange { get; set; }

        bool DetectComponentTypePropertiesChanges { get; set; }

        bool DetectBoardColorChange { get; set; }

        bool DetectBoardThicknessChange { get; set; }

        bool DetectComponentAppearanceChanges { get; set; }

        bool DetectBoardOriginChange { get; set; }

        bool DetectComponentLockedStateChange { get; set; }

        bool DetectCopperChanges { get; set; }

        bool DetectViasChanges { get; set; }

        bool HandleUnrecognizedModelAsFree3dBody { get; set; }

        void IsChangeEnableSet(DataChangeType changeType, DataChangeObjectType objectType, bool isEnabled);

        void ChangeEnableDescriptionSet(DataChangeType changeType, DataChangeObjectType objectType, string description);
    }

    public interface IDesignData
    {
        Dictionary<string, BoardRegion> BoardRegions { get; }

        List<SplitLine> BoardSplitLines { get; }

        List<BendingLine> BoardBendingLines { get; }

        IEnumerable<Board3dBodyModelData> GetAll3dBodyModels(bool includeFreeBodies = true);
    }

    public interface IDesignImportService
    {
    }

    public interface IDesignShapeService
    {
        GeometricShape PreprocessShape(GeometricShape shape);
    }

    public interface IDocumentService
    {
        DocumentProjectData ActiveProjectContext { get; }

        List<EnclosureBody> EnclosureModels { get; }
    }

    public interface IErrorHandlingService
    {
        NLog.ILogger Logger { get; }

        IReadOnlyList<ErrorEntry> WarningsAndErrors { get; }

        void ConfigureLogging(string logFileName);

        void SetProductInformation(string productInformation, string shortProductInformation);

        void LogError(string message, Exception exception = null, LogEntry.LogType logType = LogEntry.LogType.Error);

        void LogWarning(string message, LogEntry.LogType logType = LogEntry.LogType.Warning, string source = null, string objectName = null, string details = null);

        void ClearLog();

        string CreateShortReport();

        string CreateDetailReport();
    }

    /// <summary>One warning or error kept by the error handling service.</summary>
    public class ErrorEntry
    {
        public ErrorEntry(LogEntry.LogType logType, string message)
        {
            LogType = logType;
            Message = message;
        }

        public LogEntry.LogType LogType { get; }

        public string Message { get; }

        public override string ToString() => LogType + ": " + Message;
    }

    public interface IHarnessDesignService
    {
        IHarnessDesign GetDesignData(ProjectData project, ServerSettingsLazyCache serverSettingCache, UiProgressData progressData = null);
    }

    public interface IHashingService
    {
        string CalculateStringHash(string text);
    }

    public interface IHostingEnvironmentService
    {
    }

    public interface ILicensingService
    {
    }

    public interface ILocalSettings
    {
    }

    public interface IMbaDesignData
    {
        IEnumerable<IMbaObject> Children { get; }

        Tuple<string, string>[] Properties { get; }
    }

    public interface IMeasurementUnitselneTra
    {
        int UnitToCoord(BoardUnitType unit, double value);

        int UnitToCoord(BoardUnitType unit, decimal value);
    }

    public interface IMultiboardDesignService
    {
        /// <summary>The multiboard design of the project: its placed PCB projects (those asked for) and enclosure bodies.</summary>
        IMbaDesignData GetDesignData(ProjectData project, List<ProjectData> childPcbProjects, UiProgressData progressData = null);
    }

    public interface INotificationService
    {
        /// <summary>Change notifications of the project (by ID) start coming.</summary>
        void Subscribe(string projectId);

        void Unsubscribe(string projectId);
    }

    public interface IProjectService
    {
        ProjectData CurrentProject { get; set; }

        event ProjectChangedHandler ProjectChanged;

        void SetCurrentDocument(string documentId);

        ProjectData[] GetAvailableProjects(ServerConnectionData connection, UiProgressData progress);

        object GetProjectByGUID(ServerConnectionData connection, string guid);

        void OnInitialPullFinished(ServerConnectionData connection, ProjectData project);

        void OnLoginFinished(ServerConnectionData connection);

        void OnWorkspaceChanged(ServerConnectionData connection);

        string GetWebViewerUrl(ServerConnectionData connection, ProjectData project);

        System.Threading.Tasks.Task<List<Projects.ProjectRevisionData>> GetHistory(ServerConnectionData connection, ProjectData project);

        bool IsPullPushActionAvailableByLicense(ProjectData project, IDesignData designData);

        bool IsPullFromPreviousRevisionAvailableByLicense();
    }

    public interface IRepositoryService
    {
        void DownloadMissing3dBodyModels(object p0, object p1, object p2, object p3);

        void Push3dBodyModels(object p0, object p1, bool p2 = default);

        /// <summary>The projects of the connection's workspace that the user may open.</summary>
        ProjectData[] GetProjects(ServerConnectionData connection, UiProgressData progress);

        ProjectData GetProject(ServerConnectionData connection, string guid);

        /// <summary>The version-control repositories a new project may be created in.</summary>
        List<string> GetVcsRepositories(ServerConnectionData connection);

        void CreateProject(ServerConnectionData connection, ProjectData project, string repository);

        string GetWebViewerUrl(ServerConnectionData connection, ProjectData project);

        System.Threading.Tasks.Task<List<Projects.ProjectRevisionData>> GetHistory(ServerConnectionData connection, ProjectData project);
    }

    public interface IServerConnectionService
    {
        bool IsFeatureAllowed(string p0);

        ServerConnectionData CheckConnectionStatus(bool showLoginUi = false, bool silent = false);
    }

    public interface IServerSettingselneTra
    {
        bool UseNativeMCADModels { get; }

        string DMSComponentName { get; }

        string CompanyComponentId { get; }

        ComponentRecognitionType ComponentRecognitionType { get; }

        bool EnableComponentsRecognition { get; }
    }

    public interface ISettingsCallableHostingService : IHostingEnvironmentService
    {
    }

    public interface ISettingsUiService
    {
    }

    public interface ISettingselneTra
    {
    }

    public interface ISketchChangesApplicator
    {
    }

    public interface ISketchSmartModificationService
    {
        bool ModifySketch(object p0, object p1, object p2, object p3);
    }

    public interface ISwBoardDesignService : IBoardDesignService
    {
        event SwDesignChangedHandler DesignChanged;

        SwAssemblyComponent GetSwComponentByDesignator(SwBoardContext boardContext, string designator, 

            SerializedSwComponentsStorage storage, List<SwAssemblyComponent> swassemblyComponentsCached = null);
    }

    public interface ISwDocumentService : IDocumentService
    {
        bool ActiveDocNotificationSuspended { get; set; }

        string ActiveMultiboardProjectId { get; }

        DocumentProjectData ActiveProjectContext { get; set; }

        DateTime ActiveProjectLastAcknowledgement { get; set; }

        string ActiveProjectManagedGuid { get; set; }

        string ActiveProjectName { get; set; }

        string ActiveProjectType { get; }

        string ActiveProjectVariantId { get; }

        string ActiveProjectVariantName { get; }

        IHarnessDesign GetSavedHarnessDesign(ProjectData project, bool createIfNotExist, bool forceUpdate);

        void AddEnclosureCommandExecute(bool silent = false);

        bool DocumentNotificationsSuspended { get; set; }

        List<EnclosureBody> EnclosureModels { get; set; }

        List<DocumentProjectData> GetAvailableProjects(bool forceGetCurrentActiveDocument = false);

        ModelDoc2 GetCurrentDocument();

        void RaiseEnclosureModelsUpdated(string document);

        void SaveEnclouseComponents();
    }

    public interface ISwHostingService
    {
        AssemblyDoc GetCurrentAssembly();

        void Initialize(Melnotro.Designer.Mechatronic.SolidSDK.SolidWorksApp solidWorks);
    }

    public interface ISwSettingselneTra
    {
        object ApplicationSpecificDesignDataConfiguration(ProjectData project, bool localFilesTestMode = false,

            IDesignData currentDesign = null);

        void ApplyOnDCP(IDesignChangesPolicy dcp);

        bool EnableCopperCollaboration { get; set; }

        bool EnableFlatFolderStructure { get; set; }

        bool EnableViasCollaboration { get; set; }

        int HeightUnitType { get; set; }

        int HolesSizeUnitType { get; set; }

        decimal IgnoreComponentsSmallerThanHeight { get; set; }

        decimal MaxFreePadRecognizeSize { get; set; }

        decimal MaxFreePadRecognizeSizeInCoord { get; }

        bool MoveHolesWithComponent { get; }

        string PartsLibraryFolderPath { get; set; }

        event SettingsChangedHandler SettingChanged;

        string UpdateVersionToIgnore { get; set; }
    }

    public interface IUiFactory
    {
    }

    public interface IUiService
    {
        void Initialize(HostingApplicationType hostingApplication);

        void ShowWarning(string message, string details = null);

        void ShowDefaultErrorUi(string shortReport, string detailReport, bool isModal);

        void ShowUpgradeLicenseUi(LicenseVm license, bool isModal);

        bool ShowModalForm(UiFormType formType, object viewModel);

        System.Threading.Tasks.Task<string> DownloadUpdateWithUI(ref string ignoreVersion);

        void ExceptionBarrier(Action action);
    }

    public interface IUiViewsFactory
    {
        IntPtr MainWindow { get; set; }
    }

    public interface IUpdateService
    {
        bool IsEnabled { get; set; }

        void SetMcadAlias(string alias);
    }

    public interface IUserActionselneTra
    {
        bool CheckoutPcbByManagedProjectGuid(string managedProjectGuid, ProjectData[] availableProjects, UiProgressData progressData, string pcbVariant, ref string fullPcbPath, bool silent);

        void ApplyCopperVisibility();
    }

    public interface IWithParameters
    {
        IEnumerable<Tuple<string, string>> Parameters { get; }
    }

    /// <summary>The two designs a change preview compares.</summary>
    public class IndicationContext
    {
        public IDesignData CurrentDesignData { get; set; }

        public IDesignData NewDesignData { get; set; }
    }

    /// <summary>How an indication body is shown: colour (0xAABBGGRR), scale and transparency.</summary>
    public class IndicationMaterial
    {
        public uint Color { get; set; }

        public double Scale { get; set; }

        public double Transparency { get; set; }
    }

    /// <summary>A problem found in a design, for the issues list: where, what kind, how bad, and the message.</summary>
    public class IssueDescriptor
    {
        public IssueDescriptor(string source, BoardObjectType objectType, LogEntry.LogType logType, Status status, string message)
        {
            Source = source;
            ObjectType = objectType;
            LogType = logType;
            Status = status;
            Message = message;
        }

        public string Source { get; }

        public BoardObjectType ObjectType { get; }

        public LogEntry.LogType LogType { get; }

        public Status Status { get; }

        public string Message { get; }
    }

    public enum Status
    {
        None,
        Warning,
        Failed
    }

    /// <summary>A corner treatment of the board outline, made at a point by a host feature.</summary>
    public class PointBasedTransform
    {
        public string Name { get; set; }

        public BoardPoint Point { get; set; }

        public Feature OriginalFeature { get; set; }
    }

    /// <summary>The corner treatments of one outline sketch, with what re-applies them.</summary>
    public class PointTransformSet
    {
        public string RegionName { get; set; }

        public PartDoc SketchPart { get; set; }

        public Sketch SketchFeature { get; set; }

        public List<PointBasedTransform> Transforms { get; set; } = new List<PointBasedTransform>();

        public Melnotro.Designer.Mechatronic.SWAddIn.Design.SmartSketches.SketchChangesApplicator SketchChangesApplicator { get; set; }
    }

    public delegate void ProjectChangedHandler();

    public class ProjectData
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string LocalFolder { get; set; }

        public string ProjectFullPath { get; set; }

        public ProjectType ProjectType { get; set; }

        public DateTime LastChangeNotificationAcknowledgement { get; set; }
    }

    /// <summary>Base of the host's project service: the services a project job runs through, supplied by the host.</summary>
    public abstract class ProjectServiceAbstact
    {
        protected abstract IRepositoryService RepositoryService { get; }

        protected abstract INotificationService NotificationService { get; }

        protected abstract IErrorHandlingService ErrorHandlingService { get; }

        protected abstract IHostingEnvironmentService HostingEnvironmentService { get; }

        protected abstract IServerConnectionService ServerConnectionService { get; }

        protected abstract IAnalyticselneTra AnalyticselneTra { get; }

        public abstract ILocalSettings LocalSettings { get; }

        public abstract ProjectData CurrentProject { get; set; }

        /// <summary>Feature the server's licence must allow for pulling from and pushing to a project.</summary>
        public const string PullPushFeature = "Melnotro_AFS_MCAD_PullPush";

        /// <summary>Feature the server's licence must allow for pulling an earlier revision.</summary>
        public const string PullPreviousRevisionFeature = "Melnotro_AFS_MCAD_PullPreviousRevision";

        protected List<string> GetVcsRepositories(ServerConnectionData connection)
        {
            return RepositoryService.GetVcsRepositories(connection);
        }

        /// <summary>Two projects are the same when both are missing, or when ID, name and type match.</summary>
        protected static bool ProjectEquals(ProjectData a, ProjectData b)
        {
            if (a == null || b == null)
                return a == b;
            return a.ID == b.ID && a.Name == b.Name && a.ProjectType == b.ProjectType;
        }

        /// <summary>Moves the change notifications from the old project to the new one in the background; a failure is logged.</summary>
        protected System.Threading.Tasks.Task ResubscribeNotificationsAsync(INotificationService notificationService, ProjectData oldProject, ProjectData newProject)
        {
            if (notificationService == null)
                return System.Threading.Tasks.Task.CompletedTask;
            return System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(oldProject?.ID))
                        notificationService.Unsubscribe(oldProject.ID);
                    if (!string.IsNullOrEmpty(newProject?.ID))
                        notificationService.Subscribe(newProject.ID);
                }
                catch (Exception e)
                {
                    ErrorHandlingService?.Logger.Error(e, "Project notifications can not be moved");
                }
            });
        }

        protected ProjectData[] GetAvailableProjects(ServerConnectionData connection, UiProgressData progress)
        {
            return RepositoryService.GetProjects(connection, progress) ?? new ProjectData[0];
        }

        protected ProjectData GetProjectByGUID(ServerConnectionData connection, string guid)
        {
            return RepositoryService.GetProject(connection, guid);
        }

        /// <summary>The first pull of a project is done: its notifications are taken from now on.</summary>
        protected void OnInitialPullFinished(ServerConnectionData connection, ProjectData project)
        {
            project.LastChangeNotificationAcknowledgement = DateTime.Now;
            AnalyticselneTra?.TrackEvent("CoDesigner.MCAD.Project.InitialPull");
        }

        /// <summary>After a login the notifications of the current project are taken again.</summary>
        protected void OnLoginFinished(ServerConnectionData connection)
        {
            ResubscribeNotificationsAsync(NotificationService, null, CurrentProject);
        }

        /// <summary>Another workspace holds other projects: the current one's notifications are taken again.</summary>
        protected void OnWorkspaceChanged(ServerConnectionData connection)
        {
            ResubscribeNotificationsAsync(NotificationService, CurrentProject, CurrentProject);
        }

        protected string GetWebViewerUrl(ServerConnectionData connection, ProjectData project)
        {
            return RepositoryService.GetWebViewerUrl(connection, project);
        }

        protected System.Threading.Tasks.Task<List<Projects.ProjectRevisionData>> GetHistory(ServerConnectionData connection, ProjectData project)
        {
            return RepositoryService.GetHistory(connection, project);
        }

        protected bool IsPullPushActionAvailableByLicense(ProjectData project, IDesignData designData)
        {
            return ServerConnectionService.IsFeatureAllowed(PullPushFeature);
        }

        protected bool IsPullFromPreviousRevisionAvailableByLicense()
        {
            return ServerConnectionService.IsFeatureAllowed(PullPreviousRevisionFeature);
        }
    }

    public enum RepositoryDomain
    {
        Desktop,
        Solidworks
    }

    /// <summary>
    /// A component's data as stored in the board document: named text properties, with the placement and
    /// the host instance when there is one.
    /// </summary>
    public class SerializedComponent<T>
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public string Designator { get; set; }

        public string Name { get; set; }

        public string BoardRegion { get; set; }

        public bool IsLocked { get; set; }

        public T Instance { get; set; }

        public DoubleMatrix Transformation { get; set; }

        public virtual int Height => 0;

        /// <summary>A component kept only in the document's storage has no instance whose model could come from the library.</summary>
        public virtual bool GetIsUses3dModelFromAdLibrary() => false;

        public string GetProperty(string name)
        {
            return properties.TryGetValue(name, out var value) ? value : null;
        }

        public Dictionary<string, string> GetProperties()
        {
            return new Dictionary<string, string>(properties);
        }

        public void SetProperties(Dictionary<string, string> values)
        {
            foreach (var pair in values)
                properties[pair.Key] = pair.Value;
        }

        public void SetProperty(string name, string value)
        {
            SetPropertyInternal(name, value);
        }

        protected void SetPropertyInternal(string name, string value)
        {
            properties[name] = value;
        }
    }

    /// <summary>
    /// Keeps the serialized components of a document in its properties: the list as JSON, split into chunks of
    /// ChunkSize characters, with the chunk count in its own property. A store that cannot be read back is
    /// reported as corrupted and starts empty.
    /// </summary>
    public abstract class SerializedComponentStorage<TDocument, TComponent, TSerialized>
        where TSerialized : SerializedComponent<TComponent>, new()
    {
        private const string Group = "MechatronicSerializedComponents";
        private const string ChunkCountName = "Mechatronic Serialized Components Count";
        private const string ChunkName = "Mechatronic Serialized Components ";

        private Dictionary<string, TSerialized> components;

        public TDocument Part { get; set; }

        protected IErrorHandlingService ErrorHandlingService { get; }

        protected SerializedComponentStorage(TDocument part, IErrorHandlingService errorHandlingService)
        {
            Part = part;
            ErrorHandlingService = errorHandlingService;
        }

        protected abstract int ChunkSize { get; }

        protected abstract string GetProperty(TDocument part, string group, string name);

        protected abstract void SetProperty(TDocument part, string group, string name, string value);

        public bool IsStorageCorrupted { get; private set; }

        public IEnumerable<TSerialized> GetSerializedComponents()
        {
            return Components.Values.ToList();
        }

        public void AddOrUpdateSerializedComponent(TSerialized component)
        {
            Components[component.Designator] = component;
        }

        public void RemoveSerializedComponentFromStorage(string designator)
        {
            Components.Remove(designator);
        }

        public void Save()
        {
            var records = Components.Values.Select(c => new Record
            {
                Designator = c.Designator,
                Name = c.Name,
                BoardRegion = c.BoardRegion,
                IsLocked = c.IsLocked,
                Transformation = c.Transformation == null ? null : Enumerable.Range(0, 16).Select(i => c.Transformation[i / 4, i % 4]).ToArray(),
                Properties = c.GetProperties()
            });
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(records);
            int count = (json.Length + ChunkSize - 1) / ChunkSize;
            for (int i = 0; i < count; i++)
                SetProperty(Part, Group, ChunkName + i, json.Substring(i * ChunkSize, Math.Min(ChunkSize, json.Length - i * ChunkSize)));
            SetProperty(Part, Group, ChunkCountName, count.ToString());
        }

        private Dictionary<string, TSerialized> Components => components ?? (components = Load());

        private Dictionary<string, TSerialized> Load()
        {
            var result = new Dictionary<string, TSerialized>();
            if (!int.TryParse(GetProperty(Part, Group, ChunkCountName), out int count) || count <= 0)
                return result;
            try
            {
                var json = string.Concat(Enumerable.Range(0, count).Select(i => GetProperty(Part, Group, ChunkName + i)));
                foreach (var record in Newtonsoft.Json.JsonConvert.DeserializeObject<List<Record>>(json))
                {
                    var component = new TSerialized
                    {
                        Designator = record.Designator,
                        Name = record.Name,
                        BoardRegion = record.BoardRegion,
                        IsLocked = record.IsLocked
                    };
                    if (record.Transformation != null)
                    {
                        component.Transformation = new DoubleMatrix(4, 4);
                        for (int i = 0; i < 16; i++)
                            component.Transformation[i / 4, i % 4] = record.Transformation[i];
                    }
                    component.SetProperties(record.Properties ?? new Dictionary<string, string>());
                    result[record.Designator] = component;
                }
            }
            catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is ArgumentException)
            {
                IsStorageCorrupted = true;
                ErrorHandlingService.LogError("Stored component data cannot be read: " + e.Message, e);
                result.Clear();
            }
            return result;
        }

        private class Record
        {
            public string Designator { get; set; }

            public string Name { get; set; }

            public string BoardRegion { get; set; }

            public bool IsLocked { get; set; }

            public double[] Transformation { get; set; }

            public Dictionary<string, string> Properties { get; set; }
        }
    }

    public class ServerConnectionData
    {
        public List<string> Workspaces { get; set; } = new List<string>();

        public int WorkspaceIndex { get; set; }
    }

    public class ServerConnectionDataEventArgs
    {
    }

    /// <summary>Server settings read once, on first use, for the length of one job.</summary>
    public class ServerSettingsLazyCache
    {
        private readonly IServerSettingselneTra serverSettings;
        private readonly IServerConnectionService serverConnectionService;
        private readonly IErrorHandlingService errorHandlingService;
        private readonly Dictionary<string, bool> features = new Dictionary<string, bool>();
        private readonly Lazy<string> companyComponentId;
        private readonly Lazy<ComponentRecognitionType> componentRecognitionType;
        private readonly Lazy<bool> enableComponentsRecognition;
        private readonly Lazy<bool> useNativeMcadModels;

        public ServerSettingsLazyCache(IServerSettingselneTra serverSettings, IServerConnectionService serverConnectionService,
            IErrorHandlingService errorHandlingService, bool preload)
        {
            this.serverSettings = serverSettings;
            this.serverConnectionService = serverConnectionService;
            this.errorHandlingService = errorHandlingService;
            companyComponentId = new Lazy<string>(() => serverSettings.CompanyComponentId);
            componentRecognitionType = new Lazy<ComponentRecognitionType>(() => serverSettings.ComponentRecognitionType);
            enableComponentsRecognition = new Lazy<bool>(() => serverSettings.EnableComponentsRecognition);
            useNativeMcadModels = new Lazy<bool>(() => serverSettings.UseNativeMCADModels);
            if (preload)
            {
                _ = CompanyComponentId;
                _ = ComponentRecognitionType;
                _ = EnableComponentsRecognition;
                _ = UseNativeMCADModels;
            }
        }

        public string CompanyComponentId => companyComponentId.Value;

        public ComponentRecognitionType ComponentRecognitionType => componentRecognitionType.Value;

        public bool EnableComponentsRecognition => enableComponentsRecognition.Value;

        public bool UseNativeMCADModels => useNativeMcadModels.Value;

        /// <summary>Asks the server once per feature; no connection service means not allowed.</summary>
        public bool IsFeatureAllowed(string feature)
        {
            if (!features.TryGetValue(feature, out var allowed))
                features[feature] = allowed = serverConnectionService?.IsFeatureAllowed(feature) == true;
            return allowed;
        }
    }

    public delegate void SettingsChangedHandler(string key);

    public static class ShapeComparisonUtility
    {
        /// <summary>Two bend lines are equal when their ends match within tolerance, in either direction.</summary>
        /// <summary>Two shapes are equal when they are of one kind and have the same outline points.</summary>
        public static bool Equal(GeometricShape a, GeometricShape b)
        {
            return Equal(a, b, (IDesignShapeService)null);
        }

        /// <summary>Two shapes are equal when their outline points match pairwise within tolerance.</summary>
        public static bool Equal(GeometricShape a, GeometricShape b, IDesignShapeService designShapeService, int tolerance)
        {
            if (a == null || b == null)
                return a == b;
            var pa = a.GetPoints();
            var pb = b.GetPoints();
            return pa.Count == pb.Count && pa.Zip(pb, (p, q) => p.IsCloseTo(q, tolerance)).All(x => x);
        }

        public static bool Equal(GeometricShape a, GeometricShape b, IDesignShapeService designShapeService)
        {
            if (a == null || b == null)
                return a == b;
            return a.GetType() == b.GetType() && a.GetPoints().SequenceEqual(b.GetPoints());
        }

        /// <summary>Two split lines are equal when their ends match within tolerance, in either direction.</summary>
        public static bool Equal(BoardLine a, BoardLine b, int tolerance)
        {
            return Equal(new BendingLine(a.StartPoint, a.EndPoint), new BendingLine(b.StartPoint, b.EndPoint), tolerance);
        }

        public static bool Equal(BendingLine a, BendingLine b, int tolerance)
        {
            bool Close(BoardPoint p, BoardPoint q) => Math.Abs(p.X - q.X) <= tolerance && Math.Abs(p.Y - q.Y) <= tolerance;
            return Close(a.StartPoint, b.StartPoint) && Close(a.EndPoint, b.EndPoint)
                   || Close(a.StartPoint, b.EndPoint) && Close(a.EndPoint, b.StartPoint);
        }

        /// <summary>The simple shapes inside the given ones: complex shapes are opened, polylines split into single lines.</summary>
        public static List<GeometricShape> SplitShapeToPrimitives(IEnumerable<GeometricShape> shapes)
        {
            var result = new List<GeometricShape>();
            foreach (var shape in shapes)
            {
                if (shape is ComplexShape complex)
                    result.AddRange(SplitShapeToPrimitives(complex.Shapes));
                else if (shape is PolylineShape polyline && polyline.Points.Length > 2)
                    result.AddRange(polyline.ExtractLines().Select(l => (GeometricShape)new PolylineShape { Points = new[] { l.StartPoint, l.EndPoint } }));
                else
                    result.Add(shape);
            }
            return result;
        }
    }

    /// <summary>One segment of a sketch before and after a change.</summary>
    public class SketchChange
    {
        public GeometricShape OldSegment { get; set; }

        public GeometricShape NewSegment { get; set; }
    }

    public delegate void SwDesignChangedHandler(AssemblyDoc assembly);

    /// <summary>Moves an indication from one transform to another: each value of the transform array goes linearly.</summary>
    public class SwTransformController
    {
        private readonly double[] from;
        private readonly double[] to;

        public SwTransformController(MathTransform oldTransform, MathTransform newTransform)
        {
            from = oldTransform.ArrayData;
            to = newTransform.ArrayData;
        }

        /// <summary>The transform at the animation parameter (0 to 1); done is set once the end is reached.</summary>
        public MathTransform GetTransform(double animationParameter, out bool done)
        {
            double t = Math.Max(0, Math.Min(1, animationParameter));
            done = t >= 1;
            var data = new double[from.Length];
            for (int i = 0; i < data.Length; i++)
                data[i] = from[i] + (to[i] - from[i]) * t;
            return Melnotro.Designer.Mechatronic.SWAddIn.SwHostingService.SwHostApp.MathUtility.UnsafeObject.CreateTransform(data) as MathTransform;
        }
    }

    /// <summary>Progress of a long job as the UI shows it: a caption and a step count.</summary>
    public class UiProgressData
    {
        public string Caption { get; private set; }

        public int Maximum { get; private set; }

        public int Value { get; private set; }

        public void StartNewProgress(string caption, int maximum)
        {
            Caption = caption;
            Maximum = maximum;
            Value = 0;
        }

        public void IncProgress()
        {
            if (Value < Maximum)
                Value++;
        }

        public void Update(string caption)
        {
            Caption = caption;
        }

        /// <summary>A new caption; a value of -1 keeps the step count (indeterminate shows no count).</summary>
        public void Update(string caption, bool isIndeterminate, int value)
        {
            Caption = caption;
            IsIndeterminate = isIndeterminate;
            if (value >= 0)
                Value = Math.Min(value, Maximum);
        }

        public bool IsIndeterminate { get; private set; }
    }

}

namespace Melnotro.Designer.Mechatronic.Contracts
{
    /// <summary>Names of the platform, product and feature the shared UI shows; the host sets them at startup.</summary>
    public static class PlatformStrings
    {
        public static string PlatformName { get; set; } = "";

        public static string ProductName { get; set; } = "";

        public static string FeatureName { get; set; } = "";
    }

    /// <summary>What the upgrade-licence UI shows; the add-in passes no licence and not licensed.</summary>
    public class LicenseVm
    {
        public LicenseVm()
        {
        }

        public LicenseVm(string licenseName, string licenseDescription, bool isLicensed)
        {
            LicenseName = licenseName;
            LicenseDescription = licenseDescription;
            IsLicensed = isLicensed;
        }

        public string LicenseName { get; }

        public string LicenseDescription { get; }

        public bool IsLicensed { get; }
    }
}

namespace Melnotro.Designer.Mechatronic.Contracts
{
    public enum BoardBodyModelType
    {
        Step,
        StepSvgCollection
    }

    /// <summary>Names and rules for the host models of component types.</summary>
    public static class BoardComponentTypeUtils
    {
        /// <summary>
        /// The model name of a component type: the company component ID when the server recognises components by it,
        /// else the model's part name, display name or the type ID; withId adds the type ID, withRevision the revision.
        /// </summary>
        public static string GenerateMcadModelName(this BoardComponentType componentType, ServerSettingsLazyCache serverSettingsCache,
            IErrorHandlingService errorHandlingService, bool withRevision = false, bool withId = false)
        {
            var model = componentType.BodyShape?.ModelData;
            string name = componentType.HasCCID && serverSettingsCache?.EnableComponentsRecognition == true
                ? componentType.CompanyComponentId
                : FirstNonEmpty(model?.ModelPartName, model?.ModelDisplayName, componentType.Id);
            if (withId && name != componentType.Id && !string.IsNullOrEmpty(componentType.Id))
                name += "_" + componentType.Id;
            if (withRevision && !string.IsNullOrEmpty(componentType.RevisionGuid))
                name += "_" + componentType.RevisionGuid;
            if (string.IsNullOrEmpty(name))
                errorHandlingService?.LogWarning("A component type has no name for its model.");
            return name ?? string.Empty;
        }

        /// <summary>The model name of a harness connector: its model's display name or its type ID, with its ID when asked.</summary>
        public static string GenerateMcadModelName(this Connector connector, ServerSettingsLazyCache serverSettingsCache,
            IErrorHandlingService errorHandlingService, bool withRevision = false, bool withId = false)
        {
            var name = FirstNonEmpty(connector.ModelData?.ModelPartName, connector.ModelData?.ModelDisplayName, connector.TypeId);
            if (withId && !string.IsNullOrEmpty(connector.TypeId) && name != connector.TypeId)
                name += "_" + connector.TypeId;
            return name ?? string.Empty;
        }

        /// <summary>A type is hidden when its body is lower than the height the settings ignore.</summary>
        public static bool IsComponentTypeToBeHidden(BoardComponentType componentType, ISwSettingselneTra settings,
            IMeasurementUnitselneTra measurementUnits)
        {
            if (componentType.BodyShape == null)
                return true;
            return componentType.BodyShape.IsHidden
                   || componentType.BodyShape.Height < measurementUnits.UnitToCoord(BoardUnitType.Mm, settings.IgnoreComponentsSmallerThanHeight);
        }

        /// <summary>The vault path of the type's model, named by the DMS component name; null when it has none.</summary>
        public static string GetDmsModelPathName(BoardComponentType componentType, ServerSettingsLazyCache serverSettingsCache)
        {
            return string.IsNullOrEmpty(componentType.DMSComponentName) ? null : componentType.DMSComponentName;
        }

        /// <summary>A type with no body model to send (none, or a decal) cannot be uploaded.</summary>
        public static bool IsMcadComponentTypeModelUnableToUpload(BoardComponentType componentType)
        {
            var model = componentType.BodyShape?.ModelData;
            return model == null || model.IsDecalModel();
        }

        private static string FirstNonEmpty(params string[] values)
        {
            return values.FirstOrDefault(v => !string.IsNullOrEmpty(v));
        }
    }

    public static class BoardCutoutExtension
    {
        /// <summary>Writes the shape's outline as SVG path data: M to the first point, L to each next, Z when closed.</summary>
        public static void GenerateSvgPath(GeometricShape shape, System.Text.StringBuilder builder)
        {
            var points = shape.GetPoints();
            if (points.Count == 0)
                return;
            builder.Append("M").Append(points[0].X).Append(' ').Append(points[0].Y);
            foreach (var point in points.Skip(1))
                builder.Append(" L").Append(point.X).Append(' ').Append(point.Y);
            if (shape.IsClosed())
                builder.Append(" Z");
        }
    }

    public enum BoardLayerType
    {
        BoarElectricalLayer
    }

    public enum BoardUnitType
    {
        MILS,
        Mil,
        Millimeter,
        Mm
    }

    /// <summary>An axis-aligned box in host units.</summary>
    public class BoundingBox
    {
        public BoardPoint Min { get; set; }

        public BoardPoint Max { get; set; }
    }

    public enum CableType
    {
        SingleCable,
        SingleMainStreamCable,
        TwistedPair
    }

    /// <summary>Comparisons the change detection makes between an old and a new design.</summary>
    public static class ChangeDetectionHelper
    {
        /// <summary>The new regions whose outline differs from the old region of the same name, each with that old region.</summary>
        public static List<Tuple<BoardRegion, BoardRegion>> CompareRegionsShapes(List<BoardRegion> oldRegions, List<BoardRegion> newRegions,
            IDesignShapeService designShapeService)
        {
            var result = new List<Tuple<BoardRegion, BoardRegion>>();
            foreach (var newRegion in newRegions)
            {
                var oldRegion = oldRegions.FirstOrDefault(r => r.Name == newRegion.Name);
                if (oldRegion != null && !ShapeComparisonUtility.Equal(oldRegion.Shape, newRegion.Shape, designShapeService))
                    result.Add(Tuple.Create(newRegion, oldRegion));
            }
            return result;
        }

        public static bool AreHolesPlacementEqual(BoardHole a, BoardHole b)
        {
            return a.Location == b.Location && Math.Abs(a.Rotation - b.Rotation) < 1e-6;
        }

        public static bool AreHolesShapeEqual(BoardHole a, BoardHole b)
        {
            return a.HoleType == b.HoleType && a.Size == b.Size && a.Diameter == b.Diameter && a.IsPlated == b.IsPlated;
        }

        public static bool HasLocked3dChange(BoardRegion newRegion, BoardRegion oldRegion)
        {
            return newRegion.IsLocked3d != oldRegion.IsLocked3d;
        }

        /// <summary>True when the colour is the only thing that differs between the two region versions.</summary>
        public static bool HasOnlyColorPropertyChange(BoardRegion newRegion, BoardRegion oldRegion)
        {
            return newRegion.Color != oldRegion.Color
                   && newRegion.IsFlex == oldRegion.IsFlex && newRegion.IsLocked3d == oldRegion.IsLocked3d
                   && newRegion.RegionLayerZTop == oldRegion.RegionLayerZTop && newRegion.RegionLayerZBottom == oldRegion.RegionLayerZBottom
                   && (newRegion.Layers ?? new List<BoardLayer>()).Select(l => l.Name).SequenceEqual((oldRegion.Layers ?? new List<BoardLayer>()).Select(l => l.Name));
        }

        /// <summary>True when the top or the bottom copper layer differs in name or thickness.</summary>
        public static bool HasTopBottomChange(BoardRegion newRegion, BoardRegion oldRegion)
        {
            return newRegion.RegionLayerZTop != oldRegion.RegionLayerZTop || newRegion.RegionLayerZBottom != oldRegion.RegionLayerZBottom;
        }

        public static bool HasTopBottomChange(IEnumerable<BoardCopperLayer> newLayers, IEnumerable<BoardCopperLayer> oldLayers)
        {
            BoardCopperLayer Find(IEnumerable<BoardCopperLayer> layers, int id) => layers?.FirstOrDefault(l => l.PlatformLayerID == id);
            bool Same(BoardCopperLayer a, BoardCopperLayer b) => a == null && b == null || a != null && b != null && a.Name == b.Name && a.Thickness == b.Thickness;
            return !Same(Find(newLayers, BoardCopperLayer.TopLayerId), Find(oldLayers, BoardCopperLayer.TopLayerId))
                   || !Same(Find(newLayers, BoardCopperLayer.BottomLayerId), Find(oldLayers, BoardCopperLayer.BottomLayerId));
        }

        /// <summary>The project properties of the design, with the variant name when one is given.</summary>
        public static IEnumerable<Tuple<string, string>> GetActualProjectProperties(BoardDesignData design, string variantName)
        {
            var properties = (design.Properties ?? new Tuple<string, string>[0]).ToList();
            if (!string.IsNullOrEmpty(variantName))
                properties.Add(Tuple.Create("VariantName", variantName));
            return properties;
        }

        /// <summary>A bend line that changed is removed and added again, since a bend cannot be edited in place.</summary>
        public static void AddRecreateBendingLineChanges(BoardDesignData newDesign, BoardDesignData oldDesign, List<DesignChangeItem> changes)
        {
            var oldLines = oldDesign?.BoardBendingLines ?? new List<BendingLine>();
            var newLines = newDesign?.BoardBendingLines ?? new List<BendingLine>();
            foreach (var oldLine in oldLines.Where(o => !newLines.Any(n => ShapeComparisonUtility.Equal(n, o, 0) && n.Radius == o.Radius && n.Angle == o.Angle)))
                changes.Add(new DesignChangeItem { ObjectType = DataChangeObjectType.Bend, ChangeType = DataChangeType.Removed, OldObject = oldLine });
            foreach (var newLine in newLines.Where(n => !oldLines.Any(o => ShapeComparisonUtility.Equal(n, o, 0) && n.Radius == o.Radius && n.Angle == o.Angle)))
                changes.Add(new DesignChangeItem { ObjectType = DataChangeObjectType.Bend, ChangeType = DataChangeType.Added, NewObject = newLine });
        }
    }

    public class CollaborationUiConfiguration
    {
        public HostingApplicationType HostApplication { get; set; }

        public RepositoryDomain RepositoryDomain { get; set; }
    }

    public enum ComponentRecognitionType
    {
        AllComponents,
        CompanyLibraryOnly,
        FileName,
        Parameter,
        SelectedComponents,
        SystemWide
    }

    public enum ConnectionPointType
    {
        Pin
    }

    public enum ConnectorEnum
    {
        Splice
    }

    public static class CopperLayerUtils
    {
        /// <summary>
        /// Thicknesses of the outer copper layers and of the solder masks over them; a layer the stack does
        /// not hold counts 0.
        /// </summary>
        public static void GetCollaborationLayersThickness(this IEnumerable<BoardCopperLayer> layers, out int topCopper,
            out int bottomCopper, out int topSolder, out int bottomSolder)
        {
            var list = layers?.ToList() ?? new List<BoardCopperLayer>();
            topCopper = list.FirstOrDefault(l => l.PlatformLayerID == BoardCopperLayer.TopLayerId)?.Thickness ?? 0;
            bottomCopper = list.FirstOrDefault(l => l.PlatformLayerID == BoardCopperLayer.BottomLayerId)?.Thickness ?? 0;
            topSolder = list.FirstOrDefault(l => l.IsTopLayer() && l.IsSolder())?.Thickness ?? 0;
            bottomSolder = list.FirstOrDefault(l => l.IsBottomLayer() && l.IsSolder())?.Thickness ?? 0;
        }

        /// <summary>The layer's name as the UI and the layer components show it.</summary>
        public static string GetUiFriendlyName(BoardLayer layer) => (layer as BoardCopperLayer)?.GetUiFriendlyName() ?? layer.Name;

        public static bool HasLayerWithIdAndName(this IEnumerable<BoardLayer> layers, int layerId, string name)
        {
            return layers.Any(l => l.PlatformLayerID == layerId && l.Name == name);
        }
    }

    public static class DesignChangeItemExtensions
    {
        /// <summary>The changes of silkscreen layers.</summary>
        public static List<DesignChangeItem> GetSilkscreenLayerChanges(this IEnumerable<DesignChangeItem> changes)
        {
            return changes.Where(c => (c.NewObject ?? c.OldObject) is BoardCopperLayer layer && BoardCopperLayer.IsSilkscreen(layer.PlatformLayerID))
                .ToList();
        }
    }

    public static class ListExtensions
    {
        public static void Swap<T>(this IList<T> list, int first, int second)
        {
            var item = list[first];
            list[first] = list[second];
            list[second] = item;
        }
    }

    public enum CounterType
    {
        None
    }

    /// <summary>The new-project form: the repositories to choose from, and the project the user filled in (null until then).</summary>
    public class CreateProjectVM
    {
        public List<string> Repositories { get; set; } = new List<string>();

        public string SelectedRepository { get; set; }

        public ProjectData CreateProject { get; set; }
    }

    public enum DataChangeSubType
    {
        Properties,
        WireInCable
    }

    public class DisposableAction
    {
    }

    /// <summary>The enclosure bodies of a project, kept as JSON in a document property.</summary>
    public static class EnclosureUtils
    {
        /// <summary>The bodies read from the JSON text; empty text or unreadable JSON (logged) gives none.</summary>
        public static List<EnclosureBody> DeserializeFromString(string text, IErrorHandlingService errorHandlingService)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new List<EnclosureBody>();
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<EnclosureBody>>(text) ?? new List<EnclosureBody>();
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                errorHandlingService?.LogError("Enclosure bodies can not be read", e);
                return new List<EnclosureBody>();
            }
        }

        public static string SerializeToString(List<EnclosureBody> bodies)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(bodies ?? new List<EnclosureBody>());
        }

        /// <summary>A name met again gets " (2)", " (3)" and so on, so every body's name is unique.</summary>
        public static void ResolveNamesDuplication(List<EnclosureBody> bodies)
        {
            var used = new HashSet<string>();
            foreach (var body in bodies ?? new List<EnclosureBody>())
            {
                var name = body.Name;
                for (int i = 2; !used.Add(name); i++)
                    name = $"{body.Name} ({i})";
                body.Name = name;
            }
        }
    }

    /// <summary>Harness lengths the user set by hand in the host (Length), checked against the routed ones (CalculatedLength).</summary>
    public static class ExportUtils
    {
        /// <summary>
        /// The length the user set on each wire and cable of the saved design goes to the same-designated object of
        /// the new design; with keepOnlyValid, a length shorter than the routed one is not taken.
        /// </summary>
        public static void UpdateDesignWithUserLengths(IHarnessDesign design, IHarnessDesign savedDesign, bool keepOnlyValid)
        {
            if (design == null || savedDesign == null)
                return;
            var targets = Links(design).ToList();
            foreach (var saved in Links(savedDesign).Where(l => l.Length > 0))
            {
                var target = targets.FirstOrDefault(t => t.Designator == saved.Designator);
                if (target == null || keepOnlyValid && saved.Length < target.CalculatedLength)
                    continue;
                target.Length = saved.Length;
            }
        }

        /// <summary>Warns about every wire or cable whose set length is shorter than its routed length.</summary>
        public static void ShowWarningsForWrongCustomLengths(IHarnessDesign design, IErrorHandlingService errorHandlingService)
        {
            foreach (var link in Links(design).Where(l => l.Length > 0 && l.Length < l.CalculatedLength))
                errorHandlingService.LogWarning($"The length of {link.Designator} is shorter than its routed length.");
        }

        private static IEnumerable<HarnessLink> Links(IHarnessDesign design)
        {
            return (design.Wires ?? Enumerable.Empty<Wire>()).Cast<HarnessLink>().Concat(design.Cables ?? Enumerable.Empty<Cable>());
        }
    }

    public enum GeometricShapeType
    {
        Arc,
        BSpline,
        Circle,
        ComplexShape,
        Ellipse,
        EllipticalArc,
        Parabola,
        Polyline,
        Spline
    }

    public static class GeometryUtilitiesWin
    {
        /// <summary>Where segment a1-a2 crosses segment b1-b2; false when they are parallel or do not meet.</summary>
        public static bool IntersectionPoint(System.Windows.Point a1, System.Windows.Point a2, System.Windows.Point b1, System.Windows.Point b2,
            out double x, out double y)
        {
            x = y = 0;
            double d = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (Math.Abs(d) < 1e-12)
                return false;
            double t = ((b1.X - a1.X) * (b2.Y - b1.Y) - (b1.Y - a1.Y) * (b2.X - b1.X)) / d;
            double u = ((b1.X - a1.X) * (a2.Y - a1.Y) - (b1.Y - a1.Y) * (a2.X - a1.X)) / d;
            if (t < -1e-9 || t > 1 + 1e-9 || u < -1e-9 || u > 1 + 1e-9)
                return false;
            x = a1.X + t * (a2.X - a1.X);
            y = a1.Y + t * (a2.Y - a1.Y);
            return true;
        }
    }

    /// <summary>An item of a multi-board assembly: a board or a mechanical body, placed by Transform.</summary>
    public interface IMbaObject
    {
        string Name { get; }

        MbaObjectKind ObjectKind { get; }

        object Instance { get; }

        DoubleMatrix Transform { get; }

        bool HasConstraints { get; }
    }

    public interface IMbaPartBody : IMbaObject
    {
        Board3dBodyModelData ModelData { get; }
    }

    public interface IMbaPartPcb : IMbaObject
    {
        string ManagedProjectGuid { get; }
    }

    public interface IMcadComponentProxy<T>
    {
        T Instance { get; }
    }

    public interface IUiFactoryEx
    {
        object CreateCollaborationUiEx(object p0, object p1, bool p2);
    }

    /// <summary>Joins layer images into one decal image (System.Drawing).</summary>
    public static class ImagingUtils
    {
        /// <summary>The layer images drawn in order over the base colour, at the size of the first, saved as PNG.</summary>
        public static void CombineImages(List<string> imageFiles, System.Drawing.Color baseFillColor, string resultFile, IErrorHandlingService errorHandlingService)
        {
            var first = imageFiles.FirstOrDefault(System.IO.File.Exists);
            if (first == null)
            {
                errorHandlingService.LogWarning("No layer image to combine into " + resultFile);
                return;
            }
            System.Drawing.Size size;
            using (var image = System.Drawing.Image.FromFile(first))
                size = image.Size;
            CombineImages(imageFiles, baseFillColor, resultFile, new System.Drawing.Rectangle(System.Drawing.Point.Empty, size),
                new System.Drawing.Rectangle(System.Drawing.Point.Empty, size), errorHandlingService);
        }

        /// <summary>The part source of each layer image drawn in order over the base colour; the result is the size of source.</summary>
        public static void CombineImages(List<string> imageFiles, System.Drawing.Color baseFillColor, string resultFile,
            System.Drawing.Rectangle drawLocation, System.Drawing.Rectangle source, IErrorHandlingService errorHandlingService)
        {
            using (var result = new System.Drawing.Bitmap(Math.Max(1, source.Width), Math.Max(1, source.Height)))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(result))
                {
                    graphics.Clear(baseFillColor);
                    foreach (var file in imageFiles)
                    {
                        if (!System.IO.File.Exists(file))
                        {
                            errorHandlingService.LogWarning("Layer image not found: " + file);
                            continue;
                        }
                        using (var image = System.Drawing.Image.FromFile(file))
                            graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, source.Width, source.Height),
                                new System.Drawing.Rectangle(drawLocation.X, drawLocation.Y, drawLocation.Width, drawLocation.Height), System.Drawing.GraphicsUnit.Pixel);
                    }
                }
                result.Save(resultFile, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Where the region's part starts in the board image: its offset from the board's left and top edges, in the
        /// image's pixels (one pixel for each 10000 board units, as the callers size the part).
        /// </summary>
        public static System.Drawing.Point GetStartDecalsPositionForRigidFlex(System.Drawing.Bitmap boardImage, BoardRect boardBox, BoardRect regionBox)
        {
            int x = (regionBox.Location.X - boardBox.Location.X) / 10000;
            int y = (boardBox.Location.Y + boardBox.Size.Y - (regionBox.Location.Y + regionBox.Size.Y)) / 10000;
            return new System.Drawing.Point(Math.Max(0, Math.Min(x, boardImage.Width - 1)), Math.Max(0, Math.Min(y, boardImage.Height - 1)));
        }
    }

    public static class IoUtilities
    {
        public static void DeleteFolderContent(string folder)
        {
            if (!System.IO.Directory.Exists(folder))
                return;
            foreach (var file in System.IO.Directory.GetFiles(folder))
                System.IO.File.Delete(file);
            foreach (var directory in System.IO.Directory.GetDirectories(folder))
                System.IO.Directory.Delete(directory, true);
        }

        /// <summary>Deletes the file and the .checksum file kept beside it.</summary>
        public static void RemoveFileAndItsChecksum(string file)
        {
            if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
            var checksum = System.IO.Path.ChangeExtension(file, ".checksum");
            if (System.IO.File.Exists(checksum))
                System.IO.File.Delete(checksum);
        }
    }

    public class JsonConstants
    {
    }

    /// <summary>Switches read from the user's local settings (environment variables named after them).</summary>
    public static class LocalSettingsUtils
    {
        /// <summary>Repair of rigid-flex sketches; on unless MELNOTRO_SW_FIX_RIGIDFLEX_SKETCHES is "0".</summary>
        public static bool SWFixRigidFlexSketches => Environment.GetEnvironmentVariable("MELNOTRO_SW_FIX_RIGIDFLEX_SKETCHES") != "0";
    }

    /// <summary>The multi-board assembly design: the boards and bodies placed in it.</summary>
    public class MbaDesignData : IMbaDesignData
    {
        public string ProjectId { get; set; }

        public string ProjectFolder { get; set; }

        public IEnumerable<IMbaObject> Children { get; set; } = new List<IMbaObject>();

        public Tuple<string, string>[] Properties { get; set; } = new Tuple<string, string>[0];
    }

    public enum MbaObjectKind
    {
        Body,
        BodyPart,
        Pcb
    }

    public class MbaPartBody : IMbaPartBody
    {
        public MbaObjectKind ObjectKind => MbaObjectKind.BodyPart;

        public string Name { get; set; }

        public string Designator { get; set; }

        public Board3dBodyModelData ModelData { get; set; }

        public object Instance { get; set; }

        public DoubleMatrix Transform { get; set; }

        public BoundingBox BoundingBox { get; set; }

        public bool HasConstraints { get; set; }
    }

    public class MbaPartPcb : IMbaPartPcb
    {
        public MbaObjectKind ObjectKind => MbaObjectKind.Pcb;

        public string Name { get; set; }

        public string Title { get; set; }

        public string DocumentPath { get; set; }

        public string ManagedProjectGuid { get; set; }

        public object Instance { get; set; }

        public DoubleMatrix Transform { get; set; }

        public bool HasConstraints { get; set; }
    }

    public static class McadProjectUtils
    {
        /// <summary>The name with each character a file name can not hold made "_", trimmed.</summary>
        public static string ReplaceInvalidProjectNameChars(string name, IHostingEnvironmentService hostingEnvironmentService)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var invalid = System.IO.Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();
        }

        /// <summary>The file name of the project's top assembly: its name made valid, or its ID when it has no name.</summary>
        public static string GenerateMcadProjectAssemblyName(ProjectData project, IHostingEnvironmentService hostingEnvironmentService)
        {
            var name = ReplaceInvalidProjectNameChars(project.Name, hostingEnvironmentService);
            return string.IsNullOrEmpty(name) ? project.ID : name;
        }
    }

    public class MelnotroMechatronicFileDescriptor
    {
    }

    public static class MultiRegionUtilities
    {
        /// <summary>A design is multi-region when it holds more than one board region.</summary>
        public static bool IsMultiRegion(IDesignData design)
        {
            return design?.BoardRegions != null && design.BoardRegions.Count > 1;
        }
    }

    public enum ProjectType
    {
        Board,
        MultiBoard,
        PCB
    }

    /// <summary>String helpers the add-in uses on texts, file names and paths.</summary>
    public static class StringExtensions
    {
        public static string FormatString(this string format, params object[] args) => string.Format(format, args);

        /// <summary>The text with the characters a file name or path may not hold removed.</summary>
        public static string RemoveIllegalPathChars(this string text)
        {
            var illegal = System.IO.Path.GetInvalidFileNameChars().Concat(System.IO.Path.GetInvalidPathChars()).ToArray();
            return new string(text.Where(c => !illegal.Contains(c)).ToArray());
        }

        public static bool IsEmptyFile(this string filePath) => new System.IO.FileInfo(filePath).Length == 0;

        /// <summary>The project type a stored name stands for (case ignored); Board when the name is unknown.</summary>
        public static ProjectType ProjectTypeFromString(this string text)
        {
            return Enum.TryParse(text, true, out ProjectType type) ? type : ProjectType.Board;
        }
    }

    public static class ProjectUtilities
    {
        /// <summary>The project type stored as text; an unknown or empty text is a board project.</summary>
        public static ProjectType ProjectTypeFromString(string text)
        {
            return Enum.TryParse(text, true, out ProjectType type) ? type : ProjectType.Board;
        }
    }

    /// <summary>The route tool-path plug-in's data as the add-in keeps it; the member names name the document properties.</summary>
    public class RouteToolPathSwPluginProxy
    {
        public List<BoardCutout> RouteToolPathCutouts { get; set; }
    }

    /// <summary>Cutouts the ECAD side made from the route tool path of the board.</summary>
    public static class RouteToolPathUtils
    {
        public static List<BoardCutout> GetRouteToolPathCutouts(BoardDesignData boardData)
        {
            return boardData.Cutouts.Where(c => c.IsRouteToolPath).ToList();
        }

        public static void DisplayRouteToolPathInfo(IErrorHandlingService errorHandlingService, BoardDesignData boardData)
        {
            int count = boardData.Cutouts.Count(c => c.IsRouteToolPath);
            if (count > 0)
                errorHandlingService.LogWarning($"{count} cutout(s) come from the route tool path of the board.", LogEntry.LogType.CutoutWarning);
        }
    }

    public class SCommon
    {
    }

    /// <summary>A layer drawing read from an SVG file: each group of paths is one body.</summary>
    public class SVGModel
    {
        // Kept untyped so that the type loads (and MEF can scan the add-in) where WPF is not installed.
        private readonly List<object> bodies = new List<object>();

        public IEnumerable<List<System.Windows.Media.GeometryDrawing>> Geometry => bodies.Cast<List<System.Windows.Media.GeometryDrawing>>();

        public void AddBody(List<System.Windows.Media.GeometryDrawing> body)
        {
            bodies.Add(body);
        }
    }

    /// <summary>Reads layer SVG files (path, polygon and rect elements) into WPF drawings and renders them to PNG.</summary>
    public static class SVGModelFactory
    {
        /// <summary>The drawing of the SVG file; null (logged) when it can not be read. With groupBodies, each top-level group is a body.</summary>
        public static SVGModel LoadSVGModel(string filePath, bool groupBodies, IErrorHandlingService errorHandlingService)
        {
            try
            {
                var document = System.Xml.Linq.XDocument.Load(filePath);
                var model = new SVGModel();
                var root = document.Root;
                var groups = groupBodies ? root.Elements().Where(e => e.Name.LocalName == "g").ToList() : new List<System.Xml.Linq.XElement>();
                if (groups.Count == 0)
                    groups.Add(root);
                foreach (var group in groups)
                    model.AddBody(group.DescendantsAndSelf().Select(ToDrawing).Where(d => d != null).ToList());
                return model;
            }
            catch (Exception e) when (e is System.IO.IOException || e is System.Xml.XmlException || e is FormatException)
            {
                errorHandlingService.LogError("Can not read the SVG file " + filePath, e);
                return null;
            }
        }

        /// <summary>Renders the layer's SVG to a PNG beside the callers' path, one pixel for each 10000 board units.</summary>
        public static void ConvertLayerModelSvgToPng(Board3dBodyModelData modelData, BoardCopperLayer layer, string imageFilePath,
            bool convertIfAlreadyExist, IErrorHandlingService errorHandlingService)
        {
            if (!convertIfAlreadyExist && System.IO.File.Exists(imageFilePath))
                return;
            var svg = LoadSVGModel(modelData.ModelFilePath, false, errorHandlingService);
            if (svg == null)
                return;
            var group = new System.Windows.Media.DrawingGroup();
            foreach (var drawing in svg.Geometry.SelectMany(b => b))
                group.Children.Add(drawing);
            var bounds = group.Bounds;
            int width = Math.Max(1, (int)Math.Ceiling(bounds.Width / 10000)), height = Math.Max(1, (int)Math.Ceiling(bounds.Height / 10000));
            var visual = new System.Windows.Media.DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.PushTransform(new System.Windows.Media.ScaleTransform(width / Math.Max(1, bounds.Width), height / Math.Max(1, bounds.Height)));
                context.PushTransform(new System.Windows.Media.TranslateTransform(-bounds.X, -bounds.Y));
                context.DrawDrawing(group);
            }
            var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
            using (var stream = System.IO.File.Create(imageFilePath))
                encoder.Save(stream);
        }

        private static System.Windows.Media.GeometryDrawing ToDrawing(System.Xml.Linq.XElement element)
        {
            string data;
            switch (element.Name.LocalName)
            {
                case "path":
                    data = (string)element.Attribute("d");
                    break;
                case "polygon":
                    data = "M" + ((string)element.Attribute("points"))?.Trim() + "Z";
                    break;
                case "rect":
                    double x = (double?)element.Attribute("x") ?? 0, y = (double?)element.Attribute("y") ?? 0;
                    double w = (double?)element.Attribute("width") ?? 0, h = (double?)element.Attribute("height") ?? 0;
                    data = FormattableString.Invariant($"M{x},{y} H{x + w} V{y + h} H{x} Z");
                    break;
                default:
                    return null;
            }
            if (string.IsNullOrWhiteSpace(data))
                return null;
            var geometry = System.Windows.Media.PathGeometry.CreateFromGeometry(System.Windows.Media.Geometry.Parse(data));
            return new System.Windows.Media.GeometryDrawing(System.Windows.Media.Brushes.Black, null, geometry);
        }
    }

    /// <summary>The project selection form: the projects offered and the one chosen.</summary>
    public class SelectProjectVM
    {
        public SelectProjectVM(ProjectData[] availableProjects, bool allowCreateNewProject, List<string> workspaces, int workspaceIndex)
        {
            AvailableProjects = availableProjects ?? new ProjectData[0];
            AllowCreateNewProject = allowCreateNewProject;
            Workspaces = workspaces;
            WorkspaceIndex = workspaceIndex;
        }

        public ProjectData[] AvailableProjects { get; }

        public bool AllowCreateNewProject { get; }

        public List<string> Workspaces { get; }

        public int WorkspaceIndex { get; set; }

        public ProjectData SelectedProject { get; set; }
    }

    public enum SelectedObjectMarkType
    {
        Region,
        Sketch,
        SplitLine
    }

    /// <summary>What the settings window shows and edits.</summary>
    public class SettingsViewModel
    {
        public bool ShowFlatFolderStructureSettings { get; set; }

        public bool FlatFolderStructure { get; set; }

        public bool BuildCopper { get; set; }

        public bool BuildVias { get; set; }

        public bool CanEnableCopperCollaboration { get; set; }

        public string FolderForComponents { get; set; }

        public bool ShowHolesSettings { get; set; }

        public decimal MaxHolesSizeFrom { get; set; }

        public decimal MaxHolesSizeStep { get; set; }

        public decimal MaxHolesSize { get; set; }

        public int HolesSizeUnitType { get; set; }

        public decimal MinimalHeightStep { get; set; }

        public int HeightUnitType { get; set; }

        public decimal IgnoreComponentsSmallerThanHeight { get; set; }

        public bool EnableAnalytics { get; set; }

        public bool AutoUpdatesEnabled { get; set; }
    }

    /// <summary>
    /// The settings dialog in its plainest form: the settings view model in a property grid, with OK and Cancel.
    /// Made with WinForms, so the add-in's types also load where WPF is not installed.
    /// </summary>
    public class SettingsWindow : System.Windows.Forms.Form
    {
        private readonly System.Windows.Forms.PropertyGrid grid = new System.Windows.Forms.PropertyGrid { Dock = System.Windows.Forms.DockStyle.Fill };

        public SettingsWindow()
        {
            Text = "Settings";
            var buttons = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Bottom, FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft, Height = 36 };
            var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = System.Windows.Forms.DialogResult.Cancel };
            var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = System.Windows.Forms.DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public SettingsViewModel SettingsViewModel
        {
            get => (SettingsViewModel)grid.SelectedObject;
            set => grid.SelectedObject = value;
        }

        /// <summary>True when the user confirmed the settings with OK.</summary>
        public new bool? ShowDialog()
        {
            return base.ShowDialog() == System.Windows.Forms.DialogResult.OK;
        }
    }

    /// <summary>Repairs outlines before they go to the host: repeated points dropped, open contours closed.</summary>
    public static class ShapeChecker
    {
        /// <summary>The polyline without repeated points; null (and the part kept in invalidParts) when under two points are left.</summary>
        public static GeometricShape ValidPolyline(PolylineShape polyline, bool removeRepeatedPoints, List<PolylineShape> invalidParts, ref bool isShapeCorrected)
        {
            var points = polyline.Points.ToList();
            if (removeRepeatedPoints)
                points = points.Where((p, i) => i == 0 || p != points[i - 1]).ToList();
            if (points.Count < 2)
            {
                invalidParts?.Add(polyline);
                isShapeCorrected = true;
                return null;
            }
            if (points.Count != polyline.Points.Length)
            {
                isShapeCorrected = true;
                return new PolylineShape { Points = points.ToArray(), Preprocessed = polyline.Preprocessed };
            }
            return polyline;
        }

        /// <summary>The spline as it is; null (and its control polygon kept in invalidParts) when it has under two control points.</summary>
        public static GeometricShape ValidBSpline(BSplineShape spline, List<PolylineShape> invalidParts, ref bool isShapeCorrected)
        {
            if (spline.ControlPoints == null || spline.ControlPoints.Length < 2)
            {
                invalidParts?.Add(new PolylineShape { Points = spline.GetPoints().ToArray() });
                isShapeCorrected = true;
                return null;
            }
            return spline;
        }

        /// <summary>
        /// The outline as a closed contour: an open one gets a straight closing part (isCorrected tells so); null when the
        /// shape has no length. The points where the contour crosses itself go to selfIntersections when it is given.
        /// </summary>
        public static GeometricShape MakeValidContour(GeometricShape shape, out bool isCorrected, List<BoardPoint> selfIntersections)
        {
            isCorrected = false;
            if (shape == null || shape.GetPoints().Distinct().Count() < 2)
                return null;
            var result = shape;
            if (!shape.IsClosed())
            {
                var complex = shape as ComplexShape ?? new ComplexShape { Shapes = new[] { shape } };
                var closing = new PolylineShape { Points = new[] { complex.GetEndPoint(), complex.GetStartPoint() } };
                result = new ComplexShape { Shapes = complex.Shapes.Concat(new[] { closing }).ToArray(), IsHole = complex.IsHole };
                isCorrected = true;
            }
            if (selfIntersections != null && result.HasSelfIntersections(out var point))
                selfIntersections.Add(point);
            return result;
        }
    }

    public static class ShapeUtils
    {
        public static ComplexShape MakeComplexShape(GeometricShape shape)
        {
            return shape as ComplexShape ?? new ComplexShape { Shapes = new[] { shape } };
        }

        /// <summary>The segments chained end to start into one outline; a segment that fits reversed is turned.</summary>
        public static ComplexShape JoinShapes(IEnumerable<GeometricShape> segments)
        {
            var left = segments.ToList();
            var chain = new List<GeometricShape>();
            if (left.Count == 0)
                return new ComplexShape();
            chain.Add(left[0]);
            left.RemoveAt(0);
            while (left.Count > 0)
            {
                var end = chain.Last().GetEndPoint();
                int index = left.FindIndex(s => s.GetStartPoint() == end);
                if (index < 0)
                {
                    index = left.FindIndex(s => s.GetEndPoint() == end);
                    if (index >= 0)
                        left[index].Reverse();
                }
                if (index < 0)
                    index = 0;
                chain.Add(left[index]);
                left.RemoveAt(index);
            }
            return new ComplexShape { Shapes = chain.ToArray() };
        }

        /// <summary>The circle as two arcs meeting at the given angles (degrees).</summary>
        public static List<ArcShape> ConvertCircleIntoTwoArcs(CircleShape circle, double firstAngle, double secondAngle, bool counterClockwise)
        {
            return new List<ArcShape>
            {
                new ArcShape { Center = circle.Center, Radius = circle.Diameter / 2, StartAngle = firstAngle, EndAngle = secondAngle, Clockwise = !counterClockwise },
                new ArcShape { Center = circle.Center, Radius = circle.Diameter / 2, StartAngle = secondAngle, EndAngle = firstAngle + 360, Clockwise = !counterClockwise }
            };
        }

        /// <summary>The Z offset of each layer's bottom, stacking the layers from the bottom of the list up.</summary>
        public static Dictionary<string, int> GetLayersZOffset(IEnumerable<BoardLayer> layers)
        {
            var offsets = new Dictionary<string, int>();
            int z = 0;
            foreach (var layer in (layers ?? Enumerable.Empty<BoardLayer>()).Reverse())
            {
                offsets[layer.Name] = z;
                z += layer.Thickness;
            }
            return offsets;
        }

        /// <summary>The Z range from the bottom of the lower to the top of the upper of the two layers.</summary>
        public static BoardZRange GetLayersZRange(BoardDesignData design, BoardLayer start, BoardLayer end)
        {
            var offsets = GetLayersZOffset(design.BoardLayers);
            int z1 = offsets.TryGetValue(start.Name, out var a) ? a : 0, z2 = offsets.TryGetValue(end.Name, out var b) ? b : 0;
            return new BoardZRange(Math.Max(z1 + start.Thickness, z2 + end.Thickness), Math.Min(z1, z2));
        }

        /// <summary>The Z range between the top and the bottom copper layers.</summary>
        public static BoardZRange GetTopBottomCopperLayersZRange(BoardDesignData design)
        {
            var layers = design.CopperLayers ?? new List<BoardCopperLayer>();
            var top = layers.FirstOrDefault(l => l.PlatformLayerID == BoardCopperLayer.TopLayerId);
            var bottom = layers.FirstOrDefault(l => l.PlatformLayerID == BoardCopperLayer.BottomLayerId);
            if (top == null || bottom == null || design.BoardLayers == null)
                return new BoardZRange(design.BoardThickness, 0);
            return GetLayersZRange(design, top, bottom);
        }
    }

    public static class SolidConstants
    {
        public const string SolidPartFileExtension = ".sldprt";
    }


    public static class StringUtilities
    {
        /// <summary>The text without the prefix, when it starts with it.</summary>
        public static string CutStart(string text, string prefix)
        {
            return text != null && prefix != null && text.StartsWith(prefix, StringComparison.Ordinal) ? text.Substring(prefix.Length) : text;
        }

        /// <summary>JSON, gzip-compressed and base64-encoded, so it fits in a document property.</summary>
        public static string SerializeJsonPacked(object value)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(value));
            using (var output = new System.IO.MemoryStream())
            {
                using (var zip = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress))
                    zip.Write(bytes, 0, bytes.Length);
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static T DeserializeJsonPacked<T>(string packed)
        {
            if (string.IsNullOrEmpty(packed))
                return default(T);
            using (var input = new System.IO.MemoryStream(Convert.FromBase64String(packed)))
            using (var zip = new System.IO.Compression.GZipStream(input, System.IO.Compression.CompressionMode.Decompress))
            using (var reader = new System.IO.StreamReader(zip, System.Text.Encoding.UTF8))
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }

        /// <summary>True when path lies under root; relativePath is the rest of it.</summary>
        public static bool IsSubPathOf(string path, string root, out string relativePath)
        {
            relativePath = null;
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(root))
                return false;
            var fullRoot = System.IO.Path.GetFullPath(root).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(path);
            if (!fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase))
                return false;
            relativePath = fullPath.Substring(fullRoot.Length);
            return true;
        }
    }

    public static class SwMathUtil
    {
        /// <summary>
        /// Scales the ellipse about its centre (axis points move with it) so that the two end points lie on it as
        /// nearly as one scale allows: the scale is the mean of the two points' elliptic radii.
        /// </summary>
        public static void MakeEllipticalArcConsistent(double x1, double y1, double x2, double y2, ref double cx, ref double cy,
            ref double majorX, ref double majorY, ref double minorX, ref double minorY)
        {
            double ox = cx, oy = cy;
            double ux = majorX - ox, uy = majorY - oy, vx = minorX - ox, vy = minorY - oy;
            double a = Math.Sqrt(ux * ux + uy * uy), b = Math.Sqrt(vx * vx + vy * vy);
            if (a == 0 || b == 0)
                return;
            double EllipticRadius(double px, double py)
            {
                double dx = px - ox, dy = py - oy;
                double u = (dx * ux + dy * uy) / a, v = (dx * vx + dy * vy) / b;
                return Math.Sqrt(u * u / (a * a) + v * v / (b * b));
            }
            double scale = (EllipticRadius(x1, y1) + EllipticRadius(x2, y2)) / 2;
            if (scale <= 0)
                return;
            majorX = cx + ux * scale;
            majorY = cy + uy * scale;
            minorX = cx + vx * scale;
            minorY = cy + vy * scale;
        }

        /// <summary>The 2x2 determinant a*d - b*c.</summary>
        public static decimal Det(decimal a, decimal b, decimal c, decimal d)
        {
            return a * d - b * c;
        }

        /// <summary>The square root, taken as 0 for a value just below zero from rounding.</summary>
        public static decimal Sqrt(decimal value)
        {
            return (decimal)Math.Sqrt((double)Math.Max(0m, value));
        }

        /// <summary>
        /// True when both end points lie as far from the focus as from the directrix: the line through the
        /// point mirrored from the focus in the apex, across the axis.
        /// </summary>
        public static bool IsParabola(Tuple<double, double> focus, Tuple<double, double> apex, Tuple<double, double> start, Tuple<double, double> end)
        {
            double ax = apex.Item1 - focus.Item1, ay = apex.Item2 - focus.Item2, p = Math.Sqrt(ax * ax + ay * ay);
            if (p == 0)
                return false;
            ax /= p;
            ay /= p;
            bool Fits(Tuple<double, double> point)
            {
                double toFocus = Math.Sqrt(Math.Pow(point.Item1 - focus.Item1, 2) + Math.Pow(point.Item2 - focus.Item2, 2));
                double toDirectrix = (point.Item1 - focus.Item1) * ax + (point.Item2 - focus.Item2) * ay + 2 * p;
                return Math.Abs(toFocus - toDirectrix) <= Math.Max(1e-6, p * 1e-3);
            }
            return Fits(start) && Fits(end);
        }

        /// <summary>The focus moved along the axis so that the start point lies exactly on the parabola.</summary>
        public static Tuple<double, double> ResolveFocus(Tuple<double, double> focus, Tuple<double, double> apex, Tuple<double, double> start, Tuple<double, double> end)
        {
            double ax = focus.Item1 - apex.Item1, ay = focus.Item2 - apex.Item2, p = Math.Sqrt(ax * ax + ay * ay);
            if (p == 0)
                return focus;
            ax /= p;
            ay /= p;
            double sx = start.Item1 - apex.Item1, sy = start.Item2 - apex.Item2;
            double along = sx * ax + sy * ay, across = sx * -ay + sy * ax;
            if (along == 0)
                return focus;
            double resolved = across * across / (4 * along);
            return Tuple.Create(apex.Item1 + ax * resolved, apex.Item2 + ay * resolved);
        }
    }

    public class SwMechatronicAddInUtilities
    {
    }

    /// <summary>The UI side's handle on the composition service; the core sets it when it is created.</summary>
    public static class UiFactory
    {
        public static IComponentCompositionService ComponentCompositionServiceInstance { get; set; }
    }

    public enum UiFormType
    {
        CreateProjectForm,
        SelectProjectForm,
        SelectVcsProjectForm
    }

    /// <summary>The unit kinds the settings store as whole numbers.</summary>
    public static class UnitType
    {
        public const int Metric = 1;
    }

    /// <summary>A 2D vector.</summary>
    public class Vec2
    {
        public Vec2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Length => Math.Sqrt(X * X + Y * Y);

        /// <summary>Scales the vector to unit length; a zero vector stays as it is.</summary>
        public void Normalize()
        {
            double length = Length;
            if (length == 0)
                return;
            X /= length;
            Y /= length;
        }

        public static Vec2 operator *(Vec2 v, double factor) => new Vec2(v.X * factor, v.Y * factor);
    }

}

namespace Melnotro.Designer.Mechatronic.Contracts.LogEntry
{
    public enum LogType
    {
        Alert,
        Common,
        ConfigurationWarning,
        Critical,
        CutoutWarning,
        Error,
        Warning
    }
}
