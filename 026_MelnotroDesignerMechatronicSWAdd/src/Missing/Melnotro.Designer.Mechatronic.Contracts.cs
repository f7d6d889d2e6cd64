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
    public class BlinkController
    {
    }

    /// <summary>A pocket cut into the board from one side: Bottom is its floor height, Height its depth.</summary>
    public class BoardCavity : BoardCutAbstruct
    {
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

        public double Length
        {
            get
            {
                double dx = (double)EndPoint.X - StartPoint.X, dy = (double)EndPoint.Y - StartPoint.Y;
                return Math.Sqrt(dx * dx + dy * dy);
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
    public class BoardZRange
    {
        public BoardZRange()
        {
        }

        public BoardZRange(double zTop, double zBottom)
        {
            ZTop = zTop;
            ZBottom = zBottom;
        }

        public double ZTop { get; set; }

        public double ZBottom { get; set; }

        public double Thickness => Math.Abs(ZTop - ZBottom);

        /// <summary>The same range with both ends passed through the conversion, such as a unit change.</summary>
        public BoardZRange Convert(Func<double, double> conversion)
        {
            return new BoardZRange(conversion(ZTop), conversion(ZBottom));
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

    public class DesignDataConfiguration
    {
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

    public interface IApplicationSpecific
    {
    }

    public interface IApplicationSpecificServiceFactory
    {
        T GetService<T>(HostingApplicationType applicationType) where T : class;
    }

    public interface IAutoTestCommunicationService
    {
        bool IsEnabled();
    }

    public interface IBoardDesignService
    {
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
        object DetectDesignChanges(object p0, object p1, object p2);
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
        object CalculateStringHash(object p0);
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
        object UnitToCoord(object p0, object p1);
    }

    public interface IMultiboardDesignService
    {
    }

    public interface INotificationService
    {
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

    public interface ISettingsCallableHostingService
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

    public interface ISwBoardDesignService
    {
        event SwDesignChangedHandler DesignChanged;

        SwAssemblyComponent GetSwComponentByDesignator(SwBoardContext boardContext, string designator, 

            SerializedSwComponentsStorage storage, List<SwAssemblyComponent> swassemblyComponentsCached = null);
    }

    public interface ISwDocumentService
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
        object ApplicationSpecificDesignDataConfiguration(ProjectData project, bool localFilesTestMode,

            IDesignData currentDesign);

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
        object CheckoutPcbByManagedProjectGuid(object p0, object p1, object p2, object p3, ref int p4, bool p5);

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

        public Feature SketchFeature { get; set; }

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

        protected TDocument Part { get; }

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

    public class SwHoleWizard
    {
    }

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
    }

}

namespace Melnotro.Designer.Mechatronic.Contracts
{
    /// <summary>Names of the platform, product and feature the shared UI shows; the host sets them at start.</summary>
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

    public class BoardComponentTypeUtils
    {
    }

    public class BoardCutoutExtension
    {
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
                   && (newRegion.Layers ?? new List<string>()).SequenceEqual(oldRegion.Layers ?? new List<string>());
        }

        /// <summary>True when the top or the bottom copper layer differs in name or thickness.</summary>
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

    public class CreateProjectVM
    {
    }

    public enum DataChangeSubType
    {
        Properties,
        WireInCable
    }

    public class DisposableAction
    {
    }

    public class EnclosureUtils
    {
    }

    public class ExportUtils
    {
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

    public class GeometryUtilitiesWin
    {
    }

    public class Hooks
    {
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

    public class ImagingUtils
    {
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

    public class LocalSettingsUtils
    {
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

    public class McadProjectUtils
    {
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

    public class RouteToolPathUtils
    {
    }

    public class SCommon
    {
    }

    public class SVGModelFactory
    {
    }

    public class SelectProjectVM
    {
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

    /// <summary>The settings dialog in its plainest form: a window over the settings view model.</summary>
    public class SettingsWindow : System.Windows.Window
    {
        private SettingsViewModel settingsViewModel;

        public SettingsViewModel SettingsViewModel
        {
            get => settingsViewModel;
            set
            {
                settingsViewModel = value;
                DataContext = value;
            }
        }
    }

    public class ShapeChecker
    {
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
