/*
 * Converts SolidWorks curve and edge geometry into board points and shapes in PCB integer
 * coordinates, and picks the sketch segment nearest to a 3D point. Points are projected to the XY
 * plane with Z set to 0. Each meter value passes through MetersToCoords, which defers to
 * SwUnitConverter.SwToPcb for the scale. GetBSplineShape reads spline data from the curve and its
 * endpoints from the separately supplied curve parameters.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static partial class SwShapeFactory
    {
        private static Melnotro.Designer.Mechatronic.Contracts.GeometricShape GetBSplineShape(Curve curve, CurveParamData curveParams, bool closed)
        {
            // Knots and control points stay null when SolidWorks reports no data, so the shape's
            // arrays may be null rather than empty.
            SplineParamData curveParams2 = curve.GetBCurveParams5(true, false, true, closed);
            int order = curveParams2.Order;
            List<double> knots = null;
            object knots2;
            if (curveParams2.GetKnotPoints(out knots2))
            {
                knots = new List<double>(knots2 as double[]);
            }
            List<BoardPoint> controlPoints = null;
            object controlPoints2;
            if (curveParams2.GetControlPoints(out controlPoints2))
            {
                controlPoints = new List<BoardPoint>();
                double[] pointArray = controlPoints2 as double[];
                // The array is read as x,y,z triples and Z is dropped; a length of 7 gives i = 0
                // and 3, so two points, and the stray last value is ignored.
                for (int i = 0; i < pointArray.Length - 2; i += 3)
                {
                    controlPoints.Add(GetBoardPoint(pointArray[i], pointArray[i + 1]));
                }
            }

            List<BSplineShapeHandle> handles = new List<BSplineShapeHandle>();

            return new BSplineShape
            {
                Order = order,
                Closed = closed,
                Handles = handles.ToArray(),
                Knots = knots?.ToArray(),
                ControlPoints = controlPoints?.ToArray(),
                StartPoint = GetBoardPoint(curveParams.StartPoint as double[]),
                EndPoint = GetBoardPoint(curveParams.EndPoint as double[])
            };
        }

        /// <summary>
        /// An edge counts as closed only when it has neither a start nor an end vertex.
        /// </summary>
        private static bool IsClosed(Edge edge)
        {
            return (bool)(edge.GetStartVertex() == null && edge.GetEndVertex() == null);
        }

        private static bool IsParabola(Edge edge)
        {
            return false;
        }

        private static BoardPoint GetBoardPoint(double x, double y)
        {
            return new BoardPoint(MetersToCoords(x), MetersToCoords(y), 0);
        }
        private static BoardPoint GetBoardPoint(decimal x, decimal y)
        {
            return new BoardPoint(MetersToCoords(x), MetersToCoords(y), 0);
        }

        private static BoardPoint GetBoardPoint(double[] p)
        {
            return GetBoardPoint(p[0], p[1]);
        }

        /// <summary>
        /// The int range check is made on the raw meter value before conversion, throwing
        /// InformationMessageException instead of returning a value.
        /// </summary>
        private static int MetersToCoords(double meters)
        {
            if (meters > (double)int.MaxValue || meters < (double)int.MinValue)
            {
                throw new InformationMessageException("cannot convert from double to int");
            }
            return SwUnitConverter.SwToPcb(meters);
        }

        /// <summary>
        /// This overload has no range check; it converts to double and calls SwToPcb directly.
        /// </summary>
        private static int MetersToCoords(decimal meters)
        {
            return SwUnitConverter.SwToPcb(Convert.ToDouble(meters));
        }

        /// <summary>
        /// With null or empty segments, or no segment giving a closest point, the result is the
        /// query point itself with a null segment.
        /// </summary>
        public static Tuple<double[], SketchSegment> FindNearestEdgePoint(object[] segments, double x, double y, double z)
        {
            var nearestPoint = new double[] { x, y, z };
            double nearestDistance = double.MaxValue;
            SketchSegment segment = null;
            if (segments != null)
            {
                foreach (SketchSegment sketchSegment in segments)
                {
                    var temp = GetClosestPointOnSegment(sketchSegment, x, y, z);
                    // Segments with no closest point are skipped rather than ending the search.
                    if (temp != null)
                    {
                        double tempX = temp[0];
                        double tempY = temp[1];
                        double tempZ = temp[2];

                        double tempDistance = SwMathExtenstions.GetLineLength(tempX, tempY, tempZ, x, y, z);
                        // The strict comparison means the first segment wins a tie in distance.
                        if (tempDistance < nearestDistance)
                        {
                            nearestDistance = tempDistance;
                            nearestPoint[0] = tempX;
                            nearestPoint[1] = tempY;
                            nearestPoint[2] = tempZ;
                            segment = sketchSegment;
                        }
                    }
                }
            }
            return new Tuple<double[], SketchSegment>(nearestPoint, segment);
        }
    }
}
