// Missing part of the program (Melnotro.Designer.Mechatronic.Design), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.Design
{
    /// <summary>Names, prefixes and sizes the add-in gives to the parts, features and files it creates.</summary>
    public static class DesignConstants
    {
        public const string PartFileNameExtension = ".SLDPRT";
        public const string AssemblyFileNameExtension = ".SLDASM";
        public const string RF20RigidAssemblyFilePrefix = "RigidAssembly_";
        public const string RF20RigidPartFilePrefix = "Rigid_";
        public const string RF20FlexPartFilePrefix = "Flex_";
        public const string ViaLayerName = "Vias";
        public const string InterLayerName = "InterLayer";
        public const string EcadOriginRefPlaneNameX = "ECAD-ORIGIN-X";
        public const string EcadOriginRefPlaneNameY = "ECAD-ORIGIN-Y";
        public const string ProjectPropertiesPrefix = "Project.";
        public const string AssociatedDesignatorSeparator = "@";
        public const string BaseBoardAreaName = "Board Area";
        public const bool UseEndCapsForKeepouts = true;
        /// <summary>In board units.</summary>
        public const int BoardAreaHeightInPCBUnits = 100000;
        public const int CopperInterLayerThickness = 10000;
        public static readonly System.Drawing.Color BoardAreaDefaultColor = System.Drawing.Color.FromArgb(255, 255, 128);
    }

    public static class GeometryUtilities
    {
        /// <summary>The angle of the vector in degrees, in [0, 360).</summary>
        public static double CartesianAngle(double dx, double dy)
        {
            double angle = Math.Atan2(dy, dx) * 180 / Math.PI;
            return angle < 0 ? angle + 360 : angle;
        }

        /// <summary>Where the two lines, taken as endless, cross; NoPoint when parallel.</summary>
        public static BoardPoint IntersectionPoint(BoardLine a, BoardLine b)
        {
            return a.IntersectionPoint(b);
        }

        public static bool IsPointOnLineSegment2d(BoardPoint point, BoardLine line, int tolerance)
        {
            return point.IsPointOnLineSegment2d(line, tolerance);
        }

        public static bool IsPointOnLineSegment2d(double[] point, double[] start, double[] end, double tolerance)
        {
            double dx = end[0] - start[0], dy = end[1] - start[1], length = Math.Sqrt(dx * dx + dy * dy);
            if (length <= tolerance)
                return Math.Abs(point[0] - start[0]) <= tolerance && Math.Abs(point[1] - start[1]) <= tolerance;
            double cross = (dx * (point[1] - start[1]) - dy * (point[0] - start[0])) / length;
            double along = (dx * (point[0] - start[0]) + dy * (point[1] - start[1])) / length;
            return Math.Abs(cross) <= tolerance && along >= -tolerance && along <= length + tolerance;
        }
    }

}
