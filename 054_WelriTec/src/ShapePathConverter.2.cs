/*
 * Computes drawing geometry for shapes from their stored definitions. EvaluateFormulas runs a
 * shape's formula entries in order and returns an integer table. ConvertToPoints, GetRectangle and
 * GetAdjustValue then use that table to resolve coordinates flagged as formulas, and read other
 * coordinates literally. BuildPath fills a ShapeRenderer's segment and point arrays: rectangles,
 * rounded rectangles, ellipses and lines get outlines built from the shape's size, while every
 * other type takes the shape's own segments plus the points supplied. Angles are carried as
 * degrees times 65536.
 */
using System;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Fields.Shape;


internal class ShapePathConverter
{
    /// <summary>
    /// No guide table is passed, so every coordinate, including one flagged as a formula, keeps its
    /// raw stored value.
    /// </summary>
    internal static PointF[] ConvertToPoints(PathPoint[] paths)
    {
        int[] center = null;
        return ConvertToPoints(paths, center);
    }

    /// <summary>
    /// Returns null for null paths; otherwise one point per entry, in the same order. With guides
    /// given, a formula coordinate's stored value is an index into guides, so a formula Y holding 2
    /// becomes guides[2]; an index outside the table throws.
    /// </summary>
    private static PointF[] ConvertToPoints(PathPoint[] paths, int[] guides)
    {
        PointF[] tab = null;

        if (paths != null)
        {
            tab = new PointF[paths.Length];

            for (int i = 0; i < paths.Length; i++)
            {
                PathPoint path = paths[i];

                // Raw values are read first and are kept for literal coordinates or when no guide
                // table exists.
                int x = path.GetX().GetValue();
                int y = path.GetY().GetValue();

                if (guides != null)
                {
                    if (path.GetX().IsFormula())
                    {
                        x = guides[path.GetX().GetValue()];
                    }
                    if (path.GetY().IsFormula())
                    {
                        y = guides[path.GetY().GetValue()];
                    }
                }

                tab[i] = new PointF(x, y);
            }
        }

        return tab;
    }

    /// <summary>
    /// Chooses the text box by how many wrap polygons the shape has. One is used as is. With two,
    /// horizontal layout flow takes the first and any other flow the second. Three or six are
    /// interpolated from an adjust value. Any other count, zero included, gives the whole shape
    /// size placed at the origin.
    /// </summary>
    private static RectangleF GetTextRectangle(ShapeObject sh, int[] guides)
    {

        bool horiz = IsHorizontal(sh);
        StoreGroup[] guideList = sh.WrapPolygons();

        switch (guideList.Length)
        {
            case 1:
                return GetRectangle(guideList[0], guides);

            case 2:
                if (horiz)
                {
                    return GetRectangle(guideList[0], guides);
                }
                return GetRectangle(guideList[1], guides);

            case 3:
            case 6:
                return GetInterpolatedRectangle(sh, guideList, guides);

            default:
                return new RectangleF(0.0f, 0.0f, sh.GetWidth(), sh.GetHeight());
        }

    }

    /// <summary>
    /// The polygons are read in groups of three: with six entries and a non-horizontal flow,
    /// entries 3 to 5 are used, otherwise 0 to 2. Adjust value 1 is compared with the first child
    /// handle's range. It blends the first and second rectangles of the group below the range
    /// midpoint and the second and third at or above it. With no children the group's first
    /// rectangle is returned.
    /// </summary>
    private static RectangleF GetInterpolatedRectangle(ShapeObject sh, StoreGroup[] guideList, int[] guides)
    {
        int f = 0;

        if (guideList.Length == 6 && !IsHorizontal(sh))
        {
            f = 3;
        }

        if (sh.GroupChildren() != null)
        {
            if (sh.GroupChildren().Length != 0)
            {
                AdjustHandle seg = sh.GroupChildren()[0];
                int value = sh.ResolveResourceId(1);
                float start;
                float end;

                // An Adjust-type handle on axis 0 supplies its X limits; every other handle
                // supplies its Y limits.
                if (seg.Position.GetPositionType() == HandlePositionType.Adjust && seg.Position.GetAxis() == 0)
                {
                    start = GetAdjustValue(seg.XMin, guides);
                    end = GetAdjustValue(seg.XMax, guides);
                }
                else
                {
                    start = GetAdjustValue(seg.YMin, guides);
                    end = GetAdjustValue(seg.YMax, guides);
                }

                // For example, start 0 and end 21600 give middle 10800.
                float middle = start + (end - start) / 2f;

                if (value < middle)
                {
                    RectangleF box2 = GetRectangle(guideList[f], guides);
                    RectangleF box3 = GetRectangle(guideList[f + 1], guides);
                    // With value 5400, start 0 and middle 10800, the scale is 5400 / 10800 = 0.5,
                    // halfway between the two boxes.
                    float scale = GetRatio(start, middle, value);

                    return Interpolate(box2, box3, scale);
                }
                else
                {
                    RectangleF box2 = GetRectangle(guideList[f + 1], guides);
                    RectangleF box3 = GetRectangle(guideList[f + 2], guides);
                    // The offset past the midpoint is passed, so value 16200 with middle 10800 and
                    // end 21600 gives 5400 / 10800 = 0.5.
                    float scale = GetRatio(middle, end, value - middle);

                    return Interpolate(box2, box3, scale);
                }
            }


        }
        return GetRectangle(guideList[f], guides);

    }

    private static bool IsHorizontal(ShapeObject guideSh)
    {
        // Only the Horizontal and HorizontalIdeographic flows count as horizontal.
        return guideSh.Shadow().GetLayoutFlow() == LayoutFlow.HorizontalIdeographic || guideSh.Shadow().GetLayoutFlow() == LayoutFlow.Horizontal;
    }

    private static float GetRatio(float start, float midpoint, float end)
    {
        // Divides the third argument by the span between the first two; callers pass an offset
        // into that span. Equal start and midpoint make this a float division by zero, which
        // yields infinity or NaN instead of throwing.
        return end / (float)(midpoint - start);
    }

    /// <summary>
    /// Blends left, top, right and bottom edges rather than sizes, then turns right and bottom back
    /// into width and height; scale 0 reproduces box1 and scale 1 reproduces box2.
    /// </summary>
    private static RectangleF Interpolate(RectangleF box1, RectangleF box2, float scale)
    {
        float x1 = Interpolate(box1.X, box2.X, scale);
        float y1 = Interpolate(box1.Y, box2.Y, scale);
        float x2 = Interpolate(box1.Right, box2.Right, scale) - x1;
        float y2 = Interpolate(box1.Bottom, box2.Bottom, scale) - y1;

        return new RectangleF(x1, y1, x2, y2);
    }

    private static float Interpolate(float a, float b, float curProgress)
    {
        return a + ((b - a) * curProgress);
    }

    private static RectangleF GetRectangle(StoreGroup guide, int[] guides)
    {
        // Head, Body, Tail and Footer act as left, top, right and bottom; width and height are
        // derived by subtraction.
        float x = GetCoordinateValue(guide.HeadBucket, guides);
        float y = GetCoordinateValue(guide.BodyBucket, guides);
        float x2 = GetCoordinateValue(guide.TailBucket, guides) - x;
        float y2 = GetCoordinateValue(guide.FooterBucket, guides) - y;

        return new RectangleF(x, y, x2, y2);
    }


    /// <summary>
    /// Shapes of the four built-in types ignore pointDef. Every other type uses it, and it may be
    /// null when ConvertToPoints got null.
    /// </summary>
    private static void BuildPath(ShapeRenderer d, PointF[] pointDef)
    {

        switch (d.GetShape().GetShapeType())
        {
            case ShapeType.Rectangle:
                BuildRectangle(d);
                break;
            case ShapeType.RoundRectangle:
                Size shapeSize = d.GetShape().GetSize();
                // Adjust value 1 holds the corner size; zero falls back to square corners.
                int cornerSize = d.GetShape().ResolveResourceId(1);

                if (cornerSize != 0)
                {
                    BuildRoundRectangle(d, cornerSize, shapeSize);
                }
                else
                {
                    // Draw a simple rectangle if there is no arc size
                    BuildRectangle(d);
                }

                break;
            case ShapeType.Ellipse:
                // Only the ellipse path reports bounds, which are computed by GetEllipseBounds.
                d.SetBounds(BuildEllipse(d));
                break;
            case ShapeType.Line:
                BuildLine(d);
                break;
            default:
                d.SetSegments(d.GetShape().GroupItems());
                d.SetPoints(pointDef);
                break;
        }
    }

    // Draw rectangle path
    private static void BuildRectangle(ShapeRenderer d)
    {

        Size shapeSize = d.GetShape().GetSize();
        // One MoveTo, one LineTo entry given 3 for the three corners after the start, and a Close
        // back to the first point.
        d.SetSegments(new PathSegment[3] {
            new PathSegment(PathType.MoveTo, 0),
            new PathSegment(PathType.LineTo, 3),
            new PathSegment(PathType.Close, 0)
        });

        // The slots are filled afterwards through GetPoints, which relies on it returning the
        // array just set.
        d.SetPoints(new PointF[4] {
            PointF.Empty, PointF.Empty,
            PointF.Empty, PointF.Empty
        });


        // Corners run (0,0), (w,0), (w,h), (0,h).
        d.GetPoints()[0] = new PointF(0.0f, 0.0f);
        d.GetPoints()[1] = new PointF(shapeSize.Width, 0.0f);
        d.GetPoints()[2] = new PointF(shapeSize.Width, shapeSize.Height);
        d.GetPoints()[3] = new PointF(0.0f, shapeSize.Height);
    }

    // Draw line 
    private static void BuildLine(ShapeRenderer d)
    {
        Size dim = d.GetShape().GetSize();

        d.SetSegments(new PathSegment[2] {
            new PathSegment(PathType.MoveTo, 0),
            new PathSegment(PathType.LineTo, 1)
        });

        d.SetPoints(new PointF[2] {
            PointF.Empty, PointF.Empty
        });

        // Point 0 stays Empty, that is (0,0), so the line runs from the origin to (width, height).
        d.GetPoints()[1] = new PointF(dim.Width, dim.Height);

    }

    // Draw ellipse path
    private static RectangleF BuildEllipse(ShapeRenderer d)
    {
        Size dim = d.GetShape().GetSize();

        // The AngleEllipse entry is given 3, matching the three points that follow.
        d.SetSegments(new PathSegment[2] { new PathSegment(PathType.AngleEllipse, 3), new PathSegment(PathType.Close, 0) });

        d.SetPoints(new PointF[3] { PointF.Empty, PointF.Empty, PointF.Empty });

        float ellipseWd2 = dim.Width * 0.5f;
        float ellipseHd2 = dim.Height * 0.5f;

        // Angles are in fixed point: degrees * 65536; a full turn is swept backwards.
        d.GetPoints()[0] = new PointF(ellipseWd2, ellipseHd2);
        // Points 0 and 1 both hold half the width and half the height, which is the centre of the
        // box and also its radii.
        d.GetPoints()[1] = new PointF(ellipseWd2, ellipseHd2);
        d.GetPoints()[2] = new PointF(0, -360 * 65536);


        // Writes the same Close segment already placed at index 1.
        d.GetSegments()[1] = new PathSegment(PathType.Close, 0);

        return GetEllipseBounds(dim);
    }

    private static RectangleF GetEllipseBounds(Size d)
    {
        // Finds where the line through the center with slope height/width
        // crosses the ellipse and returns the rectangle between both points.

        float ratio = (float)d.Height / (float)d.Width;
        float halfW = d.Width * 0.5f;
        float halfH = d.Height * 0.5f;
        float halfHsquared = halfH * halfH;
        float halfWsquared = halfW * halfW;

        // Example: for a 200 by 100 size, ratio 0.5, halfW 100, halfH 50, so root =
        // sqrt(10000*2500 / (2500 + 0.25*10000)) = sqrt(5000) ≈ 70.71. The start is (29.29,
        // 14.64), the end (170.71, 85.36), and the size 141.42 by 70.71. A zero width makes ratio
        // non-finite.
        float root = (float)Math.Sqrt(
           (halfWsquared * halfHsquared) /
           (halfHsquared + (ratio * ratio * halfWsquared))
            );

        PointF ptStart = new PointF(-root + halfW, ratio * -root + halfH);
        PointF ptEnd = new PointF(root + halfW, ratio * root + halfH);

        SizeF seg1size = new SizeF(ptEnd.X - ptStart.X, ptEnd.Y - ptStart.Y);
        return new RectangleF(ptStart, seg1size);
    }

    // Draw rounded rectangle path

    private static void BuildRoundRectangle(ShapeRenderer d, int arc, Size dim)
    {
        int arcx, arcy;
        // If the width is larger than the height, we will do less curve horizontally,
        // else we will do less curve vertically.

        if (d.GetOuterSize().Width > d.GetOuterSize().Height)
        {
            // The side that keeps the full arc is chosen from the renderer's outer size; the other
            // arc is scaled by the outer height-to-width (or width-to-height) ratio.
            arcy = arc;
            arcx = (int)(d.GetOuterSize().Height / d.GetOuterSize().Width * arc);
        }
        else
        {
            arcx = arc;
            arcy = (int)(d.GetOuterSize().Width / d.GetOuterSize().Height * arc);
        }

        // Starting on the left edge, quarter-ellipse corners alternate with straight edges around
        // the shape. The X and Y quadrant kinds alternate so each corner turns the right way, and
        // Close draws the last edge back to point 0.
        d.SetSegments(new PathSegment[10]
        {
            new PathSegment(PathType.MoveTo, 0),
            new PathSegment(PathType.EllipticalQuadrantY, 1),
            new PathSegment(PathType.LineTo, 1),
            new PathSegment(PathType.EllipticalQuadrantX, 1),
            new PathSegment(PathType.LineTo, 1),
            new PathSegment(PathType.EllipticalQuadrantY, 1),
            new PathSegment(PathType.LineTo, 1),
            new PathSegment(PathType.EllipticalQuadrantX, 1),
            new PathSegment(PathType.Close, 1),
            new PathSegment(PathType.End, 0)
        });
        d.SetPoints(new PointF[8] {
            PointF.Empty, PointF.Empty,
            PointF.Empty, PointF.Empty,
            PointF.Empty, PointF.Empty,
            PointF.Empty, PointF.Empty
        });

        // Each pair of points marks the ends of one side, set arcx in from the left and right
        // edges or arcy in from the top and bottom edges, which leaves room for the corners.
        d.GetPoints()[0] = new PointF(0, (float)arcy);
        d.GetPoints()[1] = new PointF(arcx, 0);
        d.GetPoints()[2] = new PointF(dim.Width - arcx, 0);
        d.GetPoints()[3] = new PointF(dim.Width, arcy);
        d.GetPoints()[4] = new PointF(dim.Width, dim.Height - arcy);
        d.GetPoints()[5] = new PointF(dim.Width - arcx, dim.Height);
        d.GetPoints()[6] = new PointF(arcx, dim.Height);
        d.GetPoints()[7] = new PointF(0, dim.Height - arcy);
    }

    private static float GetAdjustValue(Coordinate pt, int[] guides)
    {
        int tmpX;

        if (pt.IsFormula())
        {
            // Unlike GetCoordinateValue, a formula value is reduced by 3 before indexing, so a
            // formula value of 5 reads guides[2]; a null guides array throws here.
            tmpX = guides[pt.GetValue() - 3];
        }
        else
        {
            tmpX = pt.GetValue();
        }

        return tmpX;
    }

    private static float GetCoordinateValue(Coordinate pt, int[] guides)
    {
        // A formula coordinate with no guide table becomes 0 instead of throwing; a literal is
        // returned unchanged.
        if (pt.IsFormula())
        {
            if (guides != null)
            {
                return guides[pt.GetValue()];
            }
            else
            {
                return 0.0f;
            }
        }
        else
        {
            return pt.GetValue();
        }
    }

    /// <summary>
    /// Returns null when the shape has no formula entries. Otherwise each entry is evaluated in
    /// order into a table of the same length. Each of its three operands is taken literally or,
    /// when its flag bit is set, resolved through GetFormulaValue. Slots not yet computed are still
    /// 0, so a reference to a later entry reads 0.
    /// </summary>
    internal static int[] EvaluateFormulas(ShapeObject sh)
    {
        ShapeOptions guide;

        if (sh.AnchorItems() == null || sh.AnchorItems().Length == 0)
        {
            return null;
        }
        int[] queryGuides = new int[sh.AnchorItems().Length];
        int x, y, z;

        for (int i = 0; i < (sh.AnchorItems()).Length; i++)
        {

            guide = (sh.AnchorItems())[i];

            if (guide.HasBit32())
            {
                x = GetFormulaValue(sh, queryGuides, guide.Index);

            }
            else
            {
                x = (guide.Index);
            }

            if (guide.HasBit64())
            {
                y = GetFormulaValue(sh, queryGuides, guide.Length);
            }
            else
            {
                y = guide.Length;
            }

            if (guide.HasBit128())
            {
                z = GetFormulaValue(sh, queryGuides, guide.Order);
            }
            else
            {
                z = guide.Order;
            }

            switch (guide.PendingOperation)
            {
                case Operation.Sum:
                    // For example, 100 + 50 - 30 gives 120.
                    x = (x + y - z);
                    break;

                case Operation.Prod: // Multiply the first two values and divide the product by the third
                    // parameter. If the third value is 0, the product is kept.
                    x = x * y;
                    if (z == 0)
                    {
                        break;
                    }
                    // Integer division truncates toward zero, so 7 * 3 / 2 gives 10.
                    x /= z;
                    break;

                case Operation.Mid: // Average the values of the first two parameters.
                    // Integer halving truncates, so 3 and 4 give 3.
                    x = (x + y) / 2;
                    break;

                case Operation.Abs: // Produce the absolute value of the first parameter.
                    x = Math.Abs(x);
                    break;

                case Operation.Min: // Produce the minimum of the first two parameters.
                    x = Math.Min(x, y);
                    break;

                case Operation.Max: //  Produce the maximum of the first two parameters.
                    x = Math.Max(x, y);
                    break;

                case Operation.If:
                    // Only a strictly positive first operand selects y; zero and negatives select
                    // z.
                    x = (x > 0) ? y : z;
                    break;

                case Operation.Mod:
                    // Yields the length of the three operands as a vector, so 3, 4 and 0 give 5.
                    x = (int)Math.Sqrt(x * x + y * y + z * z);
                    break;

                case Operation.Atan2:
                    // Atan2 takes y before x, and the result is in degrees times 65536, so x 1 and
                    // y 1 give 45 * 65536 = 2949120.
                    x = (int)(AngleHelper.ToDegrees(Math.Atan2(y, x)) * 65536);
                    break;

                case Operation.Sin:
                    // y is an angle in degrees times 65536; the int cast truncates toward zero, so
                    // results just below a whole number drop by one.
                    x = (int)(x * Math.Sin(AngleHelper.ToRadians(y / 65536.0F)));
                    break;

                case Operation.Cos:
                    x = (int)(x * Math.Cos(AngleHelper.ToRadians(y / 65536.0F)));
                    break;

                case Operation.CosAtan2:
                    // Here the angle comes straight from Atan2(z, y) in radians, with no 65536
                    // scaling.
                    x = (int)(x * Math.Cos(Math.Atan2(z, y)));
                    break;

                case Operation.SinAtan2:
                    x = (int)(x * Math.Sin(Math.Atan2(z, y)));
                    break;

                case Operation.Sqrt:

                    // Floors the root, so 10 gives 3.
                    x = (int)Math.Floor(Math.Sqrt(x));
                    break;

                case Operation.SumAngle:
                    // y and z are whole degrees scaled to 65536 units, so x 0, y 90 and z 0 give
                    // 5898240.
                    x = x + (y * 65536) - (z * 65536);
                    break;

                case Operation.Ellipse:
                    // Gives the height of an ellipse with half-width y and half-height z at offset
                    // x; x 3, y 5 and z 10 give roughly 8 before truncation.
                    x = (int)(z * Math.Sqrt(1d - Math.Pow(x / (double)y, 2)));

                    break;

                case Operation.Tan:
                    x = (int)(x * Math.Tan(AngleHelper.ToRadians(y / 65536.0F)));
                    break;

                default:
                    // Any operation not listed stops evaluation with an exception.
                    throw new ArgumentOutOfRangeException();
            }
            // Stored at once so that later entries referring to 1024 + i see it.
            queryGuides[i] = x;
        }

        return queryGuides;
    }

    /// <summary>
    /// Codes 1024 to 1151 read earlier results at index - 1024, so 1026 reads formulas[2]; a table
    /// shorter than the code implies throws. The listed codes read shape properties, with 327 to
    /// 334 mapping to adjust values 1 to 8.
    /// </summary>
    private static int GetFormulaValue(ShapeObject sh, int[] formulas, int index)
    {
        if (index >= 1024 && index <= 1151)
        {
            return formulas[index - 1024];
        }

        switch (index)
        {
            case 320:
                // Integer halving, so left 10 and width 5 give 12.
                return sh.GetLeft() + sh.GetWidth() / 2;

            case 321:
                return sh.GetTop() + sh.GetHeight() / 2;

            case 322:
                return sh.GetWidth();

            case 323:
                return sh.GetHeight();

            case 327:
                return sh.ResolveResourceId(1);

            case 328:
                return sh.ResolveResourceId(2);

            case 329:
                return sh.ResolveResourceId(3);

            case 330:
                return sh.ResolveResourceId(4);

            case 331:
                return sh.ResolveResourceId(5);

            case 332:
                return sh.ResolveResourceId(6);

            case 333:
                return sh.ResolveResourceId(7);

            case 334:
                return sh.ResolveResourceId(8);

            case 339:
                return sh.ZIndex();

            case 340:
                return sh.RelativeHeight();

            case 508:
                return sh.IsFlippedHorizontal() ? 1 : 0;

            case 1271:
                return (int)SizeCalculator.ToInt((int)sh.Rotation);

            case 1272:
                return (int)AngleConverter.Convert(sh.GetExtentX());

            case 1273:
                return (int)AngleConverter.Convert(sh.GetExtentY());

            case 1276:
                return SizeCalculator.ToInt(sh.GetExtentX());

            case 1277:
                return SizeCalculator.ToInt(sh.GetExtentY());

            case 1278:
                // Codes 1278 and 1279 halve the extent before conversion.
                return SizeCalculator.ToInt(sh.GetExtentX() * 0.5);

            case 1279:
                return SizeCalculator.ToInt(sh.GetExtentY() * 0.5);

            default:
                // Codes not listed, such as 324 to 326, 335 to 338, 1274 and 1275, end here.
                throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.GetString("慍尼岎脑邊㩱䭳㹵䕷嵹璻衽边簁", 4), string.Format(Spire.CompoundFile.Doc.ClipboardData.GetString("嵁尃材腅輇㙉䑋呍喏友算", 4), index));
        }
    }

}
