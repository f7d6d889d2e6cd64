/*
 * Finds the point on a sketch segment nearest a given coordinate, starting from the closest point
 * on its curve. For lines and partial arcs, that point is checked against the segment's ends. When
 * it falls outside, it is passed with both endpoints and the query coordinate to
 * UpdateDoubleArrayWithStartEndPoint.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Newtonsoft.Json;
using NLog;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static partial class SwShapeFactory
    {
        private static double[] GetClosestPointOnSegment(SketchSegment segment, double x, double y, double z)
        {
            // A null segment or a segment with no curve yields null.
            Curve curve = segment?.GetCurve();
            if (curve == null)
            {
                return null;
            }

            // The curve may extend past the segment, so this point is only a candidate.
            double[] point = curve.GetClosestPointOn(x, y, z);
            
            if (curve.IsLine())
            {
                var swLineSegment = segment as ISketchLine;
                SketchPoint start = swLineSegment.GetStartPoint2();
                SketchPoint end = swLineSegment.GetEndPoint2();
                // One axis outside its endpoint range is enough to trigger the update.
                if (point[0].IsOutOfRange(start.X, end.X) 
                    || point[1].IsOutOfRange(start.Y, end.Y)
                    || point[2].IsOutOfRange(start.Z, end.Z))
                {
                    UpdateDoubleArrayWithStartEndPoint(ref point, start, end, x, y, z);
                }
            }
            else if (curve.IsCircle()) {
                var arc = segment as SketchArc;
                // The angular span is checked only when IsCircle returns 0.
                if (arc != null && arc.IsCircle() ==0)
                {
                    var start = arc.GetStartPoint2();
                    var end = arc.GetEndPoint2();
                    var circlenter = arc.GetCenterPoint2();
                    
                    var direction = arc.GetRotationDir();
                    // Angles use only X and Y around the center, ignoring Z, in degrees.
                    double pointAngle = MathUtilities.ToPositiveAngle(MathUtilities.RadiansToDegrees(Math.Atan2(point[1] - circlenter.Y, point[0] - circlenter.X)));
                    double startAngle = MathUtilities.ToPositiveAngle(MathUtilities.RadiansToDegrees(Math.Atan2(start.Y - circlenter.Y, start.X - circlenter.X)));
                    double endAngle = MathUtilities.ToPositiveAngle(MathUtilities.RadiansToDegrees(Math.Atan2(end.Y - circlenter.Y, end.X - circlenter.X)));

                    if (!IsAngleInRange(pointAngle, startAngle, endAngle, direction))
                    {
                        UpdateDoubleArrayWithStartEndPoint(ref point, start, end, x, y, z);
                    }
                }
            }

            // Other curve types return the candidate unchanged.
            return point;
        }
    }
}
