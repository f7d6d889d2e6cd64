// Missing part of the program (Melnotro.Designer.Mechatronic.Core): the core services the add-in resolves at start,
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
