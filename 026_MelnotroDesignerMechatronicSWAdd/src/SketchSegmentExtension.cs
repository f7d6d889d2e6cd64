/*
 * Extension helpers over sketch segments. They build a numeric key and a readable name, both from
 * a segment's type code and ID, and fetch its start and end sketch points. Lines and arcs report
 * their own endpoints, while splines use their first and last defining points only when the caller
 * opts in.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;

    public static class SketchSegmentExtension
    {
        /// <summary>
        /// Equals 2^24, so the type code fills the high part of the key and the segment ID the low
        /// part; an arc (type 1) with ID 5 gives 16777221.
        /// </summary>
        private const uint Mult = 0x1000000;

        public static int IGetUID(this SketchSegment segment)
        {
            int segmentId = segment.IGetID();

            return (int)((segment as ISketchSegment).GetType() * (Mult) + segmentId);
        }

        public static int IGetUID(this ISketchSegment segment)
        {
            int segmentId = segment.IGetID();

            return (int)(segment.GetType() * (Mult) + segmentId);
        }

        /// <summary>
        /// Returns Segment name like 'Line123' or 'Arc5'
        /// </summary>
        public static string GetName(this ISketchSegment segment)
        {
            // IDs are shifted by one, so a line with ID 122 is named 'Line123'. For a type code
            // not listed below, the prefix stays null and the name is just the number.
            string segmentNumber = (segment.IGetID() + 1).ToString();

            string specialName = null;

            switch (segment.GetType())
            {
                case 0: // Line
                    specialName = "Line";
                    break;
                case 1:// Arc
                    specialName = "Arc";
                    break;
                case 2: // Ellipse
                    specialName = "Ellipse";
                    break;
                case 3: // Spline
                    specialName = "Spline";
                    break;
                case 4: // Text
                    specialName = "Text";
                    break;
                case 5: // Parabola
                    specialName = "Parabola";
                    break;
            }

            specialName += segmentNumber;

            return specialName;
        }

        public static SketchPoint GetStartPoint(this ISketchSegment segment, bool supportSplines = false)
        {
            if (segment is ISketchLine line)
            {
                return line.GetStartPoint2();
            }

            if (segment is ISketchArc arc)
            {
                return arc.GetStartPoint2();
            }

            // Splines are skipped unless supportSplines is set. The first point returned by
            // GetPoints2 is used, and an empty point list falls through to null.
            if (segment is ISketchSpline spline && supportSplines)
            {
                foreach (ISketchPoint point in spline.GetPoints2())
                {
                    return point as SketchPoint;
                }
            }

            return null;
        }

        public static SketchPoint GetEndPoint(this ISketchSegment segment, bool supportSplines = false)
        {
            if (segment is ISketchLine line)
            {
                return line.GetEndPoint2();
            }

            if (segment is ISketchArc arc)
            {
                return arc.GetEndPoint2();
            }

            if (segment is ISketchSpline spline && supportSplines)
            {
                SketchPoint lastPoint = null;

                foreach (ISketchPoint point in spline.GetPoints2())
                {
                    lastPoint = point as SketchPoint;
                }

                return lastPoint;
            }

            return null;
        }
    }
}
