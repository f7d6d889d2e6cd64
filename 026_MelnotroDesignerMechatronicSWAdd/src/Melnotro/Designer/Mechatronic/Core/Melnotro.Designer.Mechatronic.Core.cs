// Missing part of the program (Melnotro.Designer.Mechatronic.Core): the core services the add-in resolves at startup,
// written from the add-in's callers.
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Text;
using Melnotro.Designer.Mechatronic.Contracts;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Melnotro.Designer.Mechatronic.Core
{
    /// <summary>Resolves parts from the add-in's MEF container, which exports itself at startup.</summary>
    [Export(typeof(IComponentCompositionService))]
    public class ComponentCompositionService : IComponentCompositionService
    {
        private readonly CompositionContainer container;

        [ImportingConstructor]
        public ComponentCompositionService(CompositionContainer container)
        {
            this.container = container;
            UiFactory.ComponentCompositionServiceInstance = this;
        }

        public T Resolve<T>()
        {
            return container.GetExportedValue<T>();
        }

        /// <summary>Null when no part, or more than one, exports the type.</summary>
        public T TryResolve<T>() where T : class
        {
            return container.GetExportedValueOrDefault<T>();
        }

        public void SatisfyImportsOnce(object part)
        {
            container.SatisfyImportsOnce(part);
        }
    }

    /// <summary>
    /// Logs through NLog and keeps the warnings and errors of the current operation for the reports the UI shows.
    /// </summary>
    [Export(typeof(IErrorHandlingService))]
    public class ErrorHandlingService : IErrorHandlingService
    {
        private readonly List<ErrorEntry> warningsAndErrors = new List<ErrorEntry>();
        private string productInformation = "";
        private string shortProductInformation = "";

        public ILogger Logger { get; private set; } = LogManager.GetLogger("Melnotro");

        public IReadOnlyList<ErrorEntry> WarningsAndErrors => warningsAndErrors;

        /// <summary>Writes the log to the given file name in the temporary folder.</summary>
        public void ConfigureLogging(string logFileName)
        {
            var config = new LoggingConfiguration();
            var file = new FileTarget("file")
            {
                FileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), logFileName),
                Layout = "${longdate} ${level:uppercase=true} ${message} ${exception:format=tostring}"
            };
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, file);
            LogManager.Configuration = config;
            Logger = LogManager.GetLogger("Melnotro");
        }

        public void SetProductInformation(string productInformation, string shortProductInformation)
        {
            this.productInformation = productInformation;
            this.shortProductInformation = shortProductInformation;
        }

        public void LogError(string message, Exception exception = null, Contracts.LogEntry.LogType logType = Contracts.LogEntry.LogType.Error)
        {
            warningsAndErrors.Add(new ErrorEntry(logType, message));
            Logger.Error(exception, message);
        }

        public void LogWarning(string message, Contracts.LogEntry.LogType logType = Contracts.LogEntry.LogType.Warning, string source = null, string objectName = null, string details = null)
        {
            warningsAndErrors.Add(new ErrorEntry(logType, message));
            Logger.Warn(message);
        }

        public void ClearLog()
        {
            warningsAndErrors.Clear();
        }

        public string CreateShortReport()
        {
            return string.Join(Environment.NewLine, warningsAndErrors);
        }

        public string CreateDetailReport()
        {
            var report = new StringBuilder();
            report.AppendLine(productInformation);
            foreach (var line in warningsAndErrors)
                report.AppendLine(line.ToString());
            return report.ToString();
        }
    }
}

namespace Melnotro.Designer.Mechatronic.Core
{
    using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
    using Melnotro.Designer.Mechatronic.SWAddIn;
    using LinearAlgebra.Matricies;

    /// <summary>Board geometry answers over the shapes of the design model (board units).</summary>
    [Export(typeof(IBoardGeometryService))]
    public class BoardGeometryService : IBoardGeometryService
    {
        public IEnumerable<BoardPoint> GetShapeOutlinePoints(IEnumerable<GeometricShape> shapes)
        {
            return GetShapeOutlinePoints(new ComplexShape { Shapes = shapes.ToArray() });
        }

        public IEnumerable<BoardPoint> GetShapeOutlinePoints(GeometricShape shape)
        {
            return shape.GetPoints();
        }

        public BoardRect GetShapeBoundingBox2(GeometricShape shape, bool outlineOnly = false)
        {
            var points = shape.GetPoints();
            if (points.Count == 0)
                return new BoardRect();
            int minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
            return new BoardRect
            {
                Location = new BoardPoint(minX, minY),
                Size = new BoardPoint(points.Max(p => p.X) - minX, points.Max(p => p.Y) - minY)
            };
        }

        /// <summary>A round hole is a circle; any other hole a rectangle of its size, turned by its rotation.</summary>
        public GeometricShape GetHoleShape(BoardHole hole)
        {
            if (hole.HoleType == HoleType.Round || hole.HoleType == HoleType.Circle || hole.HoleType == HoleType.Hole)
                return new CircleShape { Center = hole.Location, Diameter = Math.Max(hole.Diameter, Math.Max(hole.Size.X, hole.Size.Y)) };
            double a = hole.Rotation * Math.PI / 180, hx = hole.Size.X / 2.0, hy = hole.Size.Y / 2.0;
            var corners = new[] { (-hx, -hy), (hx, -hy), (hx, hy), (-hx, hy), (-hx, -hy) }
                .Select(c => new BoardPoint((int)Math.Round(hole.Location.X + c.Item1 * Math.Cos(a) - c.Item2 * Math.Sin(a)),
                                            (int)Math.Round(hole.Location.Y + c.Item1 * Math.Sin(a) + c.Item2 * Math.Cos(a))))
                .ToArray();
            return new PolylineShape { Points = corners };
        }

        public GeometricShape GetBoardObjectShape(BoardObject boardObject, BoardDesignData designData)
        {
            switch (boardObject)
            {
                case BoardHole hole:
                    return GetHoleShape(hole);
                case BoardCutout cutout:
                    return cutout.Shape;
                case BoardArea area:
                    return area.Shape;
                case BoardComponent component:
                    return component.ComponentType?.BodyShape?.Shape;
                default:
                    return null;
            }
        }

        /// <summary>On top when the placement's Z lies at or above the middle of the board's Z range.</summary>
        public bool IsTransformationOnTopOfBoard(DoubleMatrix transformation, BoardZRange boardZRange)
        {
            return transformation[3, 2] >= (boardZRange.ZTop + boardZRange.ZBottom) / 2;
        }

        /// <summary>A component that brings its own 3D body is placed by the body's transformation.</summary>
        public bool IsUseInnerBodyTransformationForBoardComponent(BoardComponent component)
        {
            return component.IsMcadUsesOwn3dBody && component.ModelInComponentTransform != null;
        }

        /// <summary>Location, rotation and side of the component from its placement in the board.</summary>
        public void ConvertTransformAndApplyToComponent(BoardComponent component, BoardZRange boardZRange, BodyTransformation transformationInBoard)
        {
            component.Location = new BoardPoint((int)Math.Round(transformationInBoard.TranslationX), (int)Math.Round(transformationInBoard.TranslationY),
                (int)Math.Round(transformationInBoard.TranslationZ));
            component.Rotation = transformationInBoard.RotationZ;
            component.Placement = IsTransformationOnTopOfBoard(transformationInBoard.TransformationMatrix, boardZRange)
                ? BoardComponentPlacement.TopSide
                : BoardComponentPlacement.BottomSide;
        }
    }
}

namespace Melnotro.Designer.Mechatronic.Core
{
    using System.Collections.Concurrent;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// The core's messages to the user. Every message is kept in Messages and logged; a message box is shown
    /// unless the setting MELNOTRO_UI_SILENT is "1" (for runs without a user, such as the example host and the tests).
    /// The core's own forms are not part of this add-in: a form asked for is taken as cancelled.
    /// </summary>
    [Export(typeof(IUiService))]
    public class UiService : IUiService
    {
        [Import]
        private IErrorHandlingService errorHandlingService;

        public HostingApplicationType HostingApplication { get; private set; }

        public ConcurrentQueue<string> Messages { get; } = new ConcurrentQueue<string>();

        private static bool Silent => Environment.GetEnvironmentVariable("MELNOTRO_UI_SILENT") == "1";

        public void Initialize(HostingApplicationType hostingApplication)
        {
            HostingApplication = hostingApplication;
        }

        public void ShowWarning(string message, string details = null)
        {
            Show("Warning: " + message, details, MessageBoxIcon.Warning);
        }

        public void ShowDefaultErrorUi(string shortReport, string detailReport, bool isModal)
        {
            Show("Error: " + shortReport, detailReport, MessageBoxIcon.Error);
        }

        public void ShowUpgradeLicenseUi(LicenseVm license, bool isModal)
        {
            Show("Upgrade licence: this function needs a licence that allows it.", license?.LicenseName, MessageBoxIcon.Information);
        }

        public bool ShowModalForm(UiFormType formType, object viewModel)
        {
            errorHandlingService.Logger.Warn($"The form {formType} is not available; taken as cancelled.");
            return false;
        }

        /// <summary>Updates come from the server; with none to ask, there is no update file.</summary>
        public Task<string> DownloadUpdateWithUI(ref string ignoreVersion)
        {
            return Task.FromResult<string>(null);
        }

        /// <summary>Runs the action; an exception from it is logged and shown instead of going further.</summary>
        public void ExceptionBarrier(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errorHandlingService.LogError(e.Message, e);
                ShowDefaultErrorUi(e.Message, e.ToString(), false);
            }
        }

        private void Show(string message, string details, MessageBoxIcon icon)
        {
            Messages.Enqueue(message);
            errorHandlingService.Logger.Info("UI: " + message + (string.IsNullOrEmpty(details) ? "" : " (" + details + ")"));
            if (!Silent)
                MessageBox.Show(message + (string.IsNullOrEmpty(details) ? "" : Environment.NewLine + details), PlatformStrings.ProductName, MessageBoxButtons.OK, icon);
        }
    }

    [Export(typeof(IUiViewsFactory))]
    public class UiViewsFactory : IUiViewsFactory
    {
        /// <summary>The host's main window, the owner of the core's windows.</summary>
        public IntPtr MainWindow { get; set; }
    }

    /// <summary>The core's collaboration UI is not part of this add-in: the factory makes no pane content.</summary>
    [Export(typeof(IUiFactory))]
    public class CoreUiFactory : IUiFactory
    {
    }

    [Export(typeof(IUpdateService))]
    public class UpdateService : IUpdateService
    {
        public bool IsEnabled { get; set; }

        /// <summary>The name the update server knows the host application by.</summary>
        public string McadAlias { get; private set; }

        public void SetMcadAlias(string alias)
        {
            McadAlias = alias;
        }
    }

    /// <summary>Which changes between designs are looked for, and which kinds of change may be transferred.</summary>
    [Export(typeof(IDesignChangesPolicy))]
    public class DesignChangesPolicy : IDesignChangesPolicy
    {
        private readonly Dictionary<Tuple<DataChangeType, DataChangeObjectType>, bool> enabled = new Dictionary<Tuple<DataChangeType, DataChangeObjectType>, bool>();
        private readonly Dictionary<Tuple<DataChangeType, DataChangeObjectType>, string> descriptions = new Dictionary<Tuple<DataChangeType, DataChangeObjectType>, string>();

        public bool DetectComponentTypeFootprintChange { get; set; }

        public bool DetectComponentTypeFree3DModelChange { get; set; }

        public bool DetectComponentTypePropertiesChanges { get; set; }

        public bool DetectBoardColorChange { get; set; }

        public bool DetectBoardThicknessChange { get; set; }

        public bool DetectComponentAppearanceChanges { get; set; }

        public bool DetectBoardOriginChange { get; set; }

        public bool DetectComponentLockedStateChange { get; set; }

        public bool DetectCopperChanges { get; set; }

        public bool DetectViasChanges { get; set; }

        public bool HandleUnrecognizedModelAsFree3dBody { get; set; }

        public void IsChangeEnableSet(DataChangeType changeType, DataChangeObjectType objectType, bool isEnabled)
        {
            enabled[Tuple.Create(changeType, objectType)] = isEnabled;
        }

        public void ChangeEnableDescriptionSet(DataChangeType changeType, DataChangeObjectType objectType, string description)
        {
            descriptions[Tuple.Create(changeType, objectType)] = description;
        }

        /// <summary>A kind of change may be transferred unless it was turned off.</summary>
        public bool IsChangeEnabled(DataChangeType changeType, DataChangeObjectType objectType)
        {
            return !enabled.TryGetValue(Tuple.Create(changeType, objectType), out var isEnabled) || isEnabled;
        }

        /// <summary>Why a kind of change can not be transferred; null when none was given.</summary>
        public string ChangeEnableDescription(DataChangeType changeType, DataChangeObjectType objectType)
        {
            return descriptions.TryGetValue(Tuple.Create(changeType, objectType), out var description) ? description : null;
        }
    }

    /// <summary>Usage events: written to the log under "Analytics" while enabled, and kept in Events.</summary>
    [Export(typeof(IAnalyticselneTra))]
    public class AnalyticsService : IAnalyticselneTra
    {
        private static readonly ILogger Log = LogManager.GetLogger("Analytics");

        public bool IsEnabled { get; set; } = true;

        public string MCADType { get; set; }

        public string MCADVersion { get; set; }

        public string ProductVersion { get; set; }

        public ConcurrentQueue<string> Events { get; } = new ConcurrentQueue<string>();

        public void TrackEvent(string eventName)
        {
            if (!IsEnabled)
                return;
            Events.Enqueue(eventName);
            Log.Info($"{eventName} ({MCADType} {MCADVersion}, {ProductVersion})");
        }
    }

    /// <summary>
    /// The connection to the collaboration server, named by the setting MELNOTRO_SERVER_URL. No server answers
    /// here, so there is no connection and no licensed feature: every feature check is refused.
    /// </summary>
    [Export(typeof(IServerConnectionService))]
    public class ServerConnectionService : IServerConnectionService
    {
        [Import]
        private IErrorHandlingService errorHandlingService;

        public bool IsFeatureAllowed(string feature)
        {
            errorHandlingService.Logger.Info($"Feature {feature} is not allowed: no licence server.");
            return false;
        }

        public ServerConnectionData CheckConnectionStatus(bool showLoginUi = false, bool silent = false)
        {
            var url = Environment.GetEnvironmentVariable("MELNOTRO_SERVER_URL");
            errorHandlingService.Logger.Info(string.IsNullOrEmpty(url) ? "No server is set." : $"The server {url} can not be reached.");
            return null;
        }
    }

    /// <summary>The server's project repository; with no connection there are no projects to read or write.</summary>
    [Export(typeof(IRepositoryService))]
    public class RepositoryService : IRepositoryService
    {
        /// <summary>Models (p1) whose file is not on this machine come from the server; with none missing nothing is fetched.</summary>
        public void DownloadMissing3dBodyModels(object p0, object p1, object p2, object p3)
        {
            var models = (p1 as IEnumerable<Board3dBodyModelData>) ?? Enumerable.Empty<Board3dBodyModelData>();
            if (models.Any(m => string.IsNullOrEmpty(m.ModelFilePath) || !System.IO.File.Exists(m.ModelFilePath)))
                throw NotConnected();
        }

        public void Push3dBodyModels(object p0, object p1, bool p2 = default)
        {
            throw NotConnected();
        }

        public ProjectData[] GetProjects(ServerConnectionData connection, UiProgressData progress)
        {
            return connection == null ? new ProjectData[0] : throw NotConnected();
        }

        public ProjectData GetProject(ServerConnectionData connection, string guid)
        {
            return connection == null ? null : throw NotConnected();
        }

        public List<string> GetVcsRepositories(ServerConnectionData connection)
        {
            return connection == null ? new List<string>() : throw NotConnected();
        }

        public void CreateProject(ServerConnectionData connection, ProjectData project, string repository)
        {
            throw NotConnected();
        }

        public string GetWebViewerUrl(ServerConnectionData connection, ProjectData project)
        {
            return null;
        }

        public Task<List<Contracts.Projects.ProjectRevisionData>> GetHistory(ServerConnectionData connection, ProjectData project)
        {
            return Task.FromResult(new List<Contracts.Projects.ProjectRevisionData>());
        }

        private static InvalidOperationException NotConnected()
        {
            return new InvalidOperationException("There is no connection to the collaboration server.");
        }
    }

    /// <summary>The projects whose change notifications are taken.</summary>
    [Export(typeof(INotificationService))]
    public class NotificationService : INotificationService
    {
        public HashSet<string> Subscribed { get; } = new HashSet<string>();

        public void Subscribe(string projectId)
        {
            lock (Subscribed)
                Subscribed.Add(projectId);
        }

        public void Unsubscribe(string projectId)
        {
            lock (Subscribed)
                Subscribed.Remove(projectId);
        }
    }

    [Export(typeof(IDesignImportService))]
    public class DesignImportService : IDesignImportService
    {
    }

    [Export(typeof(ILocalSettings))]
    public class LocalSettings : ILocalSettings
    {
    }

    /// <summary>
    /// Board coordinates are whole units of 0.1 micrometre: 10000 to the millimetre, 254 to the mil. The host's
    /// unit conversions are set from the same scale.
    /// </summary>
    [Export(typeof(IMeasurementUnitselneTra))]
    public class MeasurementUnitsService : IMeasurementUnitselneTra
    {
        public const double CoordsPerMeter = 1e7;

        public int UnitToCoord(BoardUnitType unit, double value)
        {
            double perUnit = unit == BoardUnitType.Mil || unit == BoardUnitType.MILS ? 254 : 10000;
            return (int)Math.Round(value * perUnit);
        }

        public int UnitToCoord(BoardUnitType unit, decimal value)
        {
            return UnitToCoord(unit, (double)value);
        }

        /// <summary>Sets the host's meter conversions to this scale.</summary>
        public static void SetHostConversions()
        {
            SwUnitConverter.PcbToSw = c => c / CoordsPerMeter;
            SwUnitConverter.PcbToSwD = c => c / CoordsPerMeter;
            SwUnitConverter.PcbToSwCopper = c => c / CoordsPerMeter;
            SwUnitConverter.PcbToSwNoRound = c => c / CoordsPerMeter;
            SwUnitConverter.SwToPcb = m => (int)Math.Round(m * CoordsPerMeter);
            SwUnitConverter.SwToPcbLong = m => (long)Math.Round(m * CoordsPerMeter);
        }
    }

    /// <summary>The server's settings for component models; with no server, the defaults: no recognition, no native models.</summary>
    [Export(typeof(IServerSettingselneTra))]
    public class ServerSettingsService : IServerSettingselneTra
    {
        public bool UseNativeMCADModels => false;

        public string DMSComponentName => null;

        public string CompanyComponentId => null;

        public ComponentRecognitionType ComponentRecognitionType => ComponentRecognitionType.AllComponents;

        public bool EnableComponentsRecognition => false;
    }

    /// <summary>SHA-256 of the UTF-8 text, as lower-case hex.</summary>
    [Export(typeof(IHashingService))]
    public class HashingService : IHashingService
    {
        public string CalculateStringHash(string text)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
        }
    }
}

namespace Melnotro.Designer.Mechatronic.Core
{
    using Melnotro.Designer.Mechatronic.SWAddIn;

    /// <summary>The user's actions the core runs for the host: checking out a board project, showing copper layers.</summary>
    [Export(typeof(IUserActionselneTra))]
    public class UserActionsService : IUserActionselneTra
    {
        [Import]
        private IErrorHandlingService errorHandlingService;

        /// <summary>
        /// A project among the available ones that already has a local copy is taken from there; any other needs the
        /// server to be checked out, which is not reached here (false).
        /// </summary>
        public bool CheckoutPcbByManagedProjectGuid(string managedProjectGuid, ProjectData[] availableProjects, UiProgressData progressData,
            string pcbVariant, ref string fullPcbPath, bool silent)
        {
            var project = availableProjects?.FirstOrDefault(p => p.ID == managedProjectGuid);
            if (project != null && !string.IsNullOrEmpty(project.ProjectFullPath) && System.IO.File.Exists(project.ProjectFullPath))
            {
                fullPcbPath = project.ProjectFullPath;
                return true;
            }
            errorHandlingService.Logger.Warn($"Project {managedProjectGuid} has no local copy and can not be checked out without the server.");
            return false;
        }

        /// <summary>Redraws the active document so changed copper layer visibility shows.</summary>
        public void ApplyCopperVisibility()
        {
            SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject?.GraphicsRedraw();
        }
    }

    /// <summary>Edits a sketch in place only when nothing is to change; any real change is left to the caller's rebuild (false).</summary>
    [Export(typeof(ISketchSmartModificationService))]
    public class SketchSmartModificationService : ISketchSmartModificationService
    {
        public bool ModifySketch(object sketch, object currentShape, object newShape, object applicator)
        {
            return currentShape is GeometricShape current && newShape is GeometricShape wanted
                   && ShapeComparisonUtility.Equal(current, wanted, (IDesignShapeService)null);
        }
    }

    /// <summary>
    /// The changes between two board designs for the board objects: holes and cutouts, matched by designator and unique
    /// ID. A missing object is removed, a new one added, a moved one edited in position, a changed size or plating
    /// edited in parameter.
    /// </summary>
    [Export(typeof(IDesignChangeDetectionService))]
    public class DesignChangeDetectionService : IDesignChangeDetectionService
    {
        public List<DesignChangeItemsViewModel> DetectDesignChanges(IDesignData oldDesign, IDesignData newDesign, ServerSettingsLazyCache serverSettingsCache)
        {
            var result = new DesignChangeItemsViewModel();
            if (oldDesign is BoardDesignData oldBoard && newDesign is BoardDesignData newBoard)
            {
                Compare(oldBoard.Holes, newBoard.Holes, DataChangeObjectType.Hole, result.Changes,
                    (o, n) => o.Diameter != n.Diameter || o.IsPlated != n.IsPlated || o.HoleType != n.HoleType || o.Size != n.Size);
                Compare(oldBoard.Cutouts, newBoard.Cutouts, DataChangeObjectType.Cutout, result.Changes,
                    (o, n) => !ShapeComparisonUtility.Equal(o.Shape, n.Shape, (IDesignShapeService)null));
            }
            return new List<DesignChangeItemsViewModel> { result };
        }

        private static void Compare<T>(IEnumerable<T> oldItems, IEnumerable<T> newItems, DataChangeObjectType type, List<DesignChangeItem> changes,
            Func<T, T, bool> parameterChanged) where T : BoardObject
        {
            string Key(T item) => item.Designator + "|" + item.UniqueID;
            var oldByKey = (oldItems ?? Enumerable.Empty<T>()).GroupBy(Key).ToDictionary(g => g.Key, g => g.First());
            var newByKey = (newItems ?? Enumerable.Empty<T>()).GroupBy(Key).ToDictionary(g => g.Key, g => g.First());
            foreach (var old in oldByKey.Where(p => !newByKey.ContainsKey(p.Key)))
                changes.Add(Change(DataChangeType.Delete, type, old.Value, null));
            foreach (var added in newByKey.Where(p => !oldByKey.ContainsKey(p.Key)))
                changes.Add(Change(DataChangeType.Add, type, null, added.Value));
            foreach (var pair in newByKey.Where(p => oldByKey.ContainsKey(p.Key)))
            {
                var old = oldByKey[pair.Key];
                if (parameterChanged(old, pair.Value))
                    changes.Add(Change(DataChangeType.EditParameter, type, old, pair.Value));
                else if (old.Location != pair.Value.Location)
                    changes.Add(Change(DataChangeType.EditPosition, type, old, pair.Value));
            }
        }

        private static DesignChangeItem Change(DataChangeType changeType, DataChangeObjectType type, BoardObject oldObject, BoardObject newObject)
        {
            var item = oldObject ?? newObject;
            return new DesignChangeItem
            {
                ChangeType = changeType,
                ObjectType = type,
                ObjectId = item.Designator,
                ObjectDesignator = item.Designator,
                UniqueID = item.UniqueID,
                OldObject = oldObject,
                NewObject = newObject
            };
        }
    }
}

namespace Melnotro.Designer.Mechatronic.Core
{
    /// <summary>The service of a contract made for the host application: the first export that says it supports it.</summary>
    [Export(typeof(IApplicationSpecificServiceFactory))]
    public class ApplicationSpecificServiceFactory : IApplicationSpecificServiceFactory
    {
        [Import]
        private CompositionContainer container;

        public T GetService<T>(HostingApplicationType applicationType) where T : class
        {
            return container.GetExportedValues<T>().FirstOrDefault(s => (s as IApplicationSpecific)?.SupportsApplication(applicationType) != false);
        }
    }
}
