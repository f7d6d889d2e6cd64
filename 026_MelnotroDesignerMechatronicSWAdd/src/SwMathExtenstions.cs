/*
 * Extension helpers for measuring and comparing SolidWorks points, whether given as math points,
 * sketch points, raw coordinate arrays or WPF Point3D values. Every length helper reduces its
 * inputs to bare coordinates and calls a GetLineLength overload. Closeness is tested in one of two
 * ways: coordinate by coordinate within an inclusive tolerance, or by full 3D distance under the
 * strict SwPointsAreCloseEpsilon. Math points are created through the add-in's MathUtility, and 2D
 * transforms are handed on to SwHoleWzdSketch.
 */
using SolidWorks.Interop.sldworks;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System;
using System.Windows.Media.Media3D;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static class SwMathExtenstions
    {
        /// <summary>
        /// At 0.0001 this is a hundred times SwPointsAreCloseEpsilon.
        /// </summary>
        public static double Epsilon => 0.0001;
        public const double SwPointsAreCloseEpsilon = 1e-6;
        public const double SwLineLengthsAreCloseEpsilon = 2e-6;

        /// <summary>
        /// Has 2 or 3 coordinates.
        /// </summary>
        public static bool IsClose(this IMathPoint point, IMathPoint otherPoint, double epsilon = SwPointsAreCloseEpsilon)
        {
            double[] thisArrayData = point.ArrayData;
            double[] otherArrayData = otherPoint.ArrayData;
            return thisArrayData[0].IsClose(otherArrayData[0], epsilon) && thisArrayData[1].IsClose(otherArrayData[1], epsilon);
        }

        public static bool IsClose(this double coordValue, double otherCoordValue,
            double epsilon = SwPointsAreCloseEpsilon)
        {
            // The bound is inclusive: a difference exactly equal to epsilon counts as close,
            // whereas SwPointsAreClose uses a strict less-than.
            return Math.Abs(coordValue - otherCoordValue) <= epsilon;
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0,0) to (1,2,2) gives sqrt(1+4+4) = 3.
        /// </summary>
        public static double GetLineLength(double startX, double startY, double startZ, double endX, double endY, double endZ)
        {
            double xRes = Math.Pow((startX - endX), 2);
            double yRes = Math.Pow((startY - endY), 2);
            double zRes = Math.Pow((startZ - endZ), 2);

            return Math.Sqrt(xRes + yRes + zRes);
        }

        /// <summary>
        /// Planar form that ignores Z; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        public static double GetLineLength(double startX, double startY, double endX, double endY)
        {
            double xRes = Math.Pow((startX - endX), 2);
            double yRes = Math.Pow((startY - endY), 2);

            return Math.Sqrt(xRes + yRes);
        }

        /// <summary>
        /// An extension on the first X, so the call reads x1.Distance(y1, x2, y2) and returns the
        /// 2D length.
        /// </summary>
        public static double Distance(this double x1, double y1, double x2, double y2)
        {
            return GetLineLength(x1,y1,x2,y2);
        }


        /// <summary>
        /// Only the first two entries of each array are read, so 3D arrays are measured in their XY
        /// projection.
        /// </summary>
        public static double Get2dLineLength(this double[] startPoint, double[] endPoint)
        {
            return GetLineLength(startPoint[0], startPoint[1], endPoint[0], endPoint[1]);

        }

        public static double Get2dLineLength(this SketchPoint startPoint, SketchPoint endPoint)
        {
            return GetLineLength(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
        }

        /// <summary>
        /// As with the array overload, any Z in ArrayData is ignored.
        /// </summary>
        public static double Get2dLineLength(this IMathPoint startPoint, IMathPoint endPoint)
        {
            
            return GetLineLength(startPoint.ArrayData[0], startPoint.ArrayData[1], 
                endPoint.ArrayData[0], endPoint.ArrayData[1]);
        }

        public static bool IsOutOfRange(this double value, double startValue, double endValue)
        {
            // The bounds may come in either order. They are swapped locally first, so
            // 5.0.IsOutOfRange(10, 0) is false.
            if (startValue > endValue)
                MathUtilities.Swap(ref startValue, ref endValue);

            // Both ends are inclusive, so a value equal to either bound is in range.
            if (value < startValue || value > endValue)
                return true;

            return false;
        }

        /// <summary>
        /// Each array needs at least three entries; the result is the full 3D distance.
        /// </summary>
        public static double SwPointToPointDistance(this double[] a, double[] b)
        {
            var x = a[0] - b[0];
            var y = a[1] - b[1];
            var z = a[2] - b[2];

            return Math.Sqrt(x * x + y * y + z * z);
        }

        public static bool SwPointsAreClose(this double[] a, double[] b)
        {
            // A strict comparison, so a distance of exactly 1e-6 does not count as close.
            return SwPointToPointDistance(a, b) < SwPointsAreCloseEpsilon;
        }

        public static double[] Transform2D(this double[] transformData, double x, double y)
        {
            return SwHoleWzdSketch.Transform2D(transformData, x, y);
        }

        /// <summary>
        /// point2 must hold X, Y and Z, because all three coordinates are compared.
        /// </summary>
        public static bool IsCloseTo(this SketchPoint point1, double[] point2)
        {
            double[] res = { point1.X, point1.Y, point1.Z };

            return SwPointsAreClose(res, point2);
        }

        public static bool IsCloseTo(this SketchPoint point1, Point3D point2)
        {
            double[] p1 = { point1.X, point1.Y, point1.Z };
            double[] p2 = { point2.X, point2.Y, point2.Z };

            return SwPointsAreClose(p1, p2);
        }

        public static bool IsCloseTo(this ISketchPoint point1, ISketchPoint point2)
        {
            double[] p1 = { point1.X, point1.Y, point1.Z };
            double[] p2 = { point2.X, point2.Y, point2.Z };

            return SwPointsAreClose(p1, p2);
        }

        public static bool IsCloseTo(this Point3D point1, Point3D point2)
        {
            double[] p1 = { point1.X, point1.Y, point1.Z };
            double[] p2 = { point2.X, point2.Y, point2.Z };

            return SwPointsAreClose(p1, p2);
        }

        public static double DistanceTo(this SketchPoint point1, SketchPoint point2)
        {
            double[] p1 = { point1.X, point1.Y, point1.Z };
            double[] p2 = { point2.X, point2.Y, point2.Z };

            return SwPointToPointDistance(p1, p2);
        }

        public static IMathPoint ToMathPoint(this SketchPoint point)
        {
            return ToMathPoint(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// z defaults to 0 so that 2D callers get a point on the XY plane.
        /// </summary>
        public static IMathPoint ToMathPoint(double x, double y, double z = 0)
        {
            return SolidSDK.SolidAddIn.SolidWorks.MathUtility.UnsafeObject.CreatePoint(new[] { x, y, z });
        }
    }
}
