/*
 * Turns a shape's stored geometry description into path segments, path points and a text rectangle
 * on a ShapeRenderer. BuildGeometry first evaluates the shape's formula list into integer results,
 * then uses those results to resolve vertex coordinates and the text box rectangle, and finally
 * installs a path. Rectangles, rounded rectangles, ellipses and lines get a fixed path built from
 * the coordinate size; every other shape type uses its own segment list with the converted
 * vertices. Formulas are evaluated in list order, and each one may read earlier results or shape
 * properties through ResolveArgument.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeGeometry
{
    internal static void BuildGeometry(ShapeRenderer shape)
    {
        // The null check comes before anything else because every later step reads the
        // ShapeObject.
        if (shape.GetShape() == null)
            throw new System.ArgumentNullException();

        ShapeObject shapeObject = shape.GetShape();

        // Formulas must be evaluated first because both the vertex conversion and the text
        // rectangle index into these results; the result is null when the shape has no formulas.
        int[] adjustmentValues = EvaluateFormulas(shapeObject);
        PathPoint[] vertices = shapeObject.TextItems();
        PointF[] points = ConvertVertices(vertices, adjustmentValues);

        // Bounds are set to the text rectangle before ApplyPath runs, because the ellipse branch
        // of ApplyPath overwrites them with its inscribed rectangle. The other fixed shapes and
        // custom shapes keep this rectangle.
        shape.SetBounds(GetTextRectangle(shapeObject, adjustmentValues));
        ApplyPath(shape, points);
    }

    /// <summary>
    /// Converts vertices using only their literal levels, since no formula results are passed.
    /// </summary>
    internal static PointF[] ConvertVertices(PathPoint[] vertices)
    {
        return ConvertVertices(vertices, null);
    }

    /// <summary>
    /// Each coordinate is its literal level unless it is enabled and formula results exist, in
    /// which case the level is an index into those results. Example: first level 5 (not enabled)
    /// and second level 2 (enabled) with formulaValues[2] = 300 give the point (5, 300). A null
    /// vertex array gives a null result.
    /// </summary>
    private static PointF[] ConvertVertices(PathPoint[] vertices, int[] formulaValues)
    {
        PointF[] result = null;
        if (vertices != null)
        {
            result = new PointF[vertices.Length];
            int index = 0;
            for (; index < vertices.Length; ++index)
            {
                PathPoint xy = vertices[index];
                int x = xy.GetFirst().GetLevel();
                int y = xy.GetSecond().GetLevel();
                if (formulaValues != null)
                {
                    if (xy.GetSecond().IsEnabled())
                    {
                        y = formulaValues[xy.GetSecond().GetLevel()];
                    }
                    if (xy.GetFirst().IsEnabled())
                    {
                        x = formulaValues[xy.GetFirst().GetLevel()];
                    }
                }
                result[index] = new PointF(x, y);
            }
        }
        return result;
    }

    /// <summary>
    /// Picks the text rectangle by how many text box rectangles the shape defines. One is used
    /// directly. With two, the first serves horizontal text flow and the second any other flow.
    /// Three or six are blended by the adjust handle. Any other count, including zero, falls back
    /// to the whole coordinate space starting at (0, 0).
    /// </summary>
    private static RectangleF GetTextRectangle(ShapeObject shapeObject, int[] formulaValues)
    {
        RectangleF T;
        bool isHorizontal = IsHorizontalLayout(shapeObject);
        StoreGroup[] textBoxRects = shapeObject.TextBoxRects;
        switch (textBoxRects.Length)
        {
            case 1:
                T = GetRectangle(textBoxRects[0], formulaValues);
                break;
            case 2:
                {
                    StoreGroup dataRect;
                    if (isHorizontal)
                    {
                        dataRect = textBoxRects[0];
                        T = GetRectangle(dataRect, formulaValues);
                    }
                    else
                    {
                        dataRect = textBoxRects[1];
                        T = GetRectangle(dataRect, formulaValues);
                    }
                    break;
                }
            case 3:
                T = GetInterpolatedRectangle(shapeObject, textBoxRects, formulaValues);
                break;
            case 6:
                T = GetInterpolatedRectangle(shapeObject, textBoxRects, formulaValues);
                break;
            default:
                return new RectangleF(0f, 0f, shapeObject.CoordSizeWidth, shapeObject.CoordSizeHeight);
        }
        return T;
    }

    /// <summary>
    /// Blends between three text rectangles according to where the value from ᜅ(1) falls in the
    /// first handle's range. With six rectangles, vertical text uses the second triple, starting at
    /// index 3. Example: a range from 0 to 21600 has its middle at 10800. A value of 5400 lies
    /// below the middle, so it blends rectangles 0 and 1 at 5400 / 10800 = 0.5. A value of 16200
    /// blends rectangles 1 and 2 at (16200 - 10800) / 10800 = 0.5.
    /// </summary>
    private static RectangleF GetInterpolatedRectangle(ShapeObject shapeObject, StoreGroup[] textBoxRects, int[] formulaValues)
    {
        int startIndex = 0;
        if (textBoxRects.Length == 6 && !IsHorizontalLayout(shapeObject))
        {
            startIndex = 3;
        }
        // Without handles there is no range to blend over, so the first rectangle of the triple is
        // returned unchanged.
        if (shapeObject.Handles == null || shapeObject.Handles.Length == 0)
        {
            return GetRectangle(textBoxRects[startIndex], formulaValues);
        }

        EdgeFlags textBoxAdjustHandle = shapeObject.Handles[0];
        int adjustValue = shapeObject.ᜅ(1);
        float rangeStart;
        float rangeEnd;
        // An Adjust handle with offset 0 takes its range from the left and right edges; any other
        // handle uses the inside and outside edges.
        if (textBoxAdjustHandle.PrimaryOptions.Kind() == Shape.HandlePositionType.Adjust && textBoxAdjustHandle.PrimaryOptions.Offset() == 0)
        {
            rangeStart = GetHandleValue(textBoxAdjustHandle.LeftEdge, formulaValues);
            rangeEnd = GetHandleValue(textBoxAdjustHandle.RightEdge, formulaValues);
        }
        else
        {
            rangeStart = GetHandleValue(textBoxAdjustHandle.InsideEdge, formulaValues);
            rangeEnd = GetHandleValue(textBoxAdjustHandle.OutsideEdge, formulaValues);
        }
        float middle = rangeStart + (rangeEnd - rangeStart) / 2f;

        RectangleF fromRect;
        RectangleF toRect;
        float percent;
        if (adjustValue < middle)
        {
            fromRect = GetRectangle(textBoxRects[startIndex], formulaValues);
            toRect = GetRectangle(textBoxRects[startIndex + 1], formulaValues);
            // In this branch the raw value is divided by the half-range span; the upper branch
            // subtracts the middle from the value before dividing.
            percent = GetRatio(rangeStart, middle, adjustValue);
        }
        else
        {
            fromRect = GetRectangle(textBoxRects[startIndex + 1], formulaValues);
            toRect = GetRectangle(textBoxRects[startIndex + 2], formulaValues);
            percent = GetRatio(middle, rangeEnd, adjustValue - middle);
        }
        return Interpolate(fromRect, toRect, percent);
    }

    /// <summary>
    /// Both horizontal flows count as horizontal; every other flow selects the vertical
    /// alternatives in the text rectangle choice.
    /// </summary>
    private static bool IsHorizontalLayout(ShapeObject shapeObject)
    {
        return shapeObject.TextBoxProperties.TextFlow == Shape.LayoutFlow.Horizontal || shapeObject.TextBoxProperties.TextFlow == Shape.LayoutFlow.HorizontalIdeographic;
    }

    /// <summary>
    /// Only the span end - start is used as the divisor, so callers pass a value that is already
    /// relative to the start they intend. Equal start and end give a float division by zero.
    /// </summary>
    private static float GetRatio(float start, float end, float value)
    {
        return value / (end - start);
    }

    /// <summary>
    /// The left, top, right and bottom edges are blended, not the width and height, so every edge
    /// moves linearly. Example: X from 0 to 100 and Right from 50 to 250 at 0.5 give X = 50, Right
    /// = 150 and width = 100.
    /// </summary>
    private static RectangleF Interpolate(RectangleF from, RectangleF to, float percent)
    {
        float X = Interpolate(from.X, to.X, percent);
        float Y = Interpolate(from.Y, to.Y, percent);
        float width = Interpolate(from.Right, to.Right, percent) - X;
        float height = Interpolate(from.Bottom, to.Bottom, percent) - Y;
        return new RectangleF(X, Y, width, height);
    }

    private static float Interpolate(float from, float to, float percent)
    {
        return from + (float)((to - from) * percent);
    }

    /// <summary>
    /// The four buckets are read as left, top, right and bottom, and the width and height are
    /// derived from them. Example: 10, 20, 110, 70 give a rectangle at (10, 20) of size 100 by 50.
    /// </summary>
    private static RectangleF GetRectangle(StoreGroup rect, int[] formulaValues)
    {
        float X = GetCoordinateValue(rect.HeadBucket, formulaValues);
        float Y = GetCoordinateValue(rect.BodyBucket, formulaValues);
        float width = GetCoordinateValue(rect.TailBucket, formulaValues) - X;
        float height = GetCoordinateValue(rect.FooterBucket, formulaValues) - Y;
        return new RectangleF(X, Y, width, height);
    }

    private static void ApplyPath(ShapeRenderer shape, PointF[] points)
    {
        // Only the four listed shape types get a built-in path; everything else falls through to
        // the shape's own segments.
        switch (shape.GetShape().ShapeType)
        {
            case ShapeType.Rectangle:
                SetRectanglePath(shape);
                return;
            case ShapeType.RoundRectangle:
                {
                    Size coordSize = shape.GetShape().CoordSize;
                    int radius = shape.GetShape().ᜅ(1);
                    // A zero value from ᜅ(1) means no corner rounding, so a plain rectangle path
                    // is used.
                    if (radius != 0)
                    {
                        SetRoundRectanglePath(shape, radius, coordSize);
                    }
                    else
                    {
                        SetRectanglePath(shape);
                    }
                    return;
                }
            case ShapeType.Ellipse:
                shape.SetBounds(SetEllipsePath(shape));
                return;
            case ShapeType.Line:
                SetLinePath(shape);
                return;
        }
        // Custom shapes take the segment list stored on the shape, with the vertices already
        // converted through the formula results.
        shape.SetSegments(shape.GetShape().GroupItems());
        shape.SetPoints(points);
    }

    /// <summary>
    /// Builds a closed four-corner path over the coordinate size: top-left, top-right,
    /// bottom-right, bottom-left.
    /// </summary>
    private static void SetRectanglePath(ShapeRenderer shape)
    {
        Size coordSize = shape.GetShape().CoordSize;
        shape.SetSegments(new PathSegment[3]
        {
            new PathSegment(Shape.PathType.MoveTo, 0),
            new PathSegment(Shape.PathType.LineTo, 3),
            new PathSegment(Shape.PathType.Close, 0)
        });
        shape.SetPoints(new PointF[4]
        {
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty
        });
        // The corners are written after SetPoints has replaced the point array with four empty
        // entries.
        shape.GetPoints()[0] = new PointF(0, 0);
        shape.GetPoints()[1] = new PointF(coordSize.Width, 0);
        shape.GetPoints()[2] = new PointF(coordSize.Width, coordSize.Height);
        shape.GetPoints()[3] = new PointF(0, coordSize.Height);
    }

    /// <summary>
    /// Builds an open two-point path from (0, 0) to the opposite corner of the coordinate size.
    /// </summary>
    private static void SetLinePath(ShapeRenderer shape)
    {
        Size coordSize = shape.GetShape().CoordSize;
        shape.SetSegments(new PathSegment[2]
        {
            new PathSegment(Shape.PathType.MoveTo, 0),
            new PathSegment(Shape.PathType.LineTo, 1)
        });
        shape.SetPoints(new PointF[2]
        {
            PointF.Empty,
            PointF.Empty
        });
        // Point 0 keeps the PointF.Empty value set above, which is (0, 0).
        shape.GetPoints()[1] = new PointF(coordSize.Width, coordSize.Height);
    }

    /// <summary>
    /// Builds an ellipse path whose first two points are both the center of the coordinate space,
    /// with a fixed third point. It returns the inscribed rectangle so that ApplyPath can use it as
    /// the text bounds.
    /// </summary>
    private static RectangleF SetEllipsePath(ShapeRenderer shape)
    {
        Size coordSize = shape.GetShape().CoordSize;
        shape.SetSegments(new PathSegment[2]
        {
            new PathSegment(Shape.PathType.AngleEllipse, 3),
            new PathSegment(Shape.PathType.Close, 0)
        });
        shape.SetPoints(new PointF[3]
        {
            PointF.Empty,
            PointF.Empty,
            PointF.Empty
        });
        float width = (float)coordSize.Width * 0.5f;
        float height = (float)coordSize.Height * 0.5f;
        shape.GetPoints()[0] = new PointF(width, height);
        shape.GetPoints()[1] = new PointF(width, height);
        shape.GetPoints()[2] = new PointF(0f, -23592960f);
        return GetInscribedRectangle(coordSize);
    }

    /// <summary>
    /// Finds the rectangle whose corners lie on the ellipse filling the given size, placed along
    /// its diagonal. Example: 200 by 100 gives aspect 0.5, and offsetX = sqrt(10000 * 2500 / (2500
    /// + 0.25 * 10000)) ≈ 70.71, offsetY ≈ 35.36. The result is a rectangle at (29.29, 14.64) of
    /// size 141.42 by 70.71. A zero width makes the aspect divide by zero.
    /// </summary>
    private static RectangleF GetInscribedRectangle(Size size)
    {
        float aspect = (float)size.Height / (float)size.Width;
        float halfWidth = (float)size.Width * 0.5f;
        float halfHeight = (float)size.Height * 0.5f;
        float halfHeightSquared = halfHeight * halfHeight;
        float halfWidthSquared = halfWidth * halfWidth;
        // Solves x²/a² + (aspect·x)²/b² = 1 for x, with a and b being the half width and half
        // height, so the corner point lies exactly on the ellipse.
        float offsetX = (float)Math.Sqrt((double)(float)(halfWidthSquared * halfHeightSquared / (float)(halfHeightSquared + (float)(aspect * aspect) * halfWidthSquared)));
        float offsetY = aspect * offsetX;
        float negativeOffsetX = -offsetX;
        float negativeOffsetY = aspect * negativeOffsetX;
        PointF pointF1 = new PointF(negativeOffsetX + halfWidth, negativeOffsetY + halfHeight);
        PointF pointF2 = new PointF(offsetX + halfWidth, offsetY + halfHeight);
        SizeF sizeF = new SizeF(pointF2.X - pointF1.X, pointF2.Y - pointF1.Y);
        return new RectangleF(pointF1, sizeF);
    }

    private static void SetRoundRectanglePath(ShapeRenderer shape, int radius, Size coordSize)
    {
        int radiusX;
        int radiusY;
        // The radius is kept on one axis and scaled on the other axis by the ratio of the outer
        // height and width, so the corner shape adapts to the shape's outer proportions.
        if (shape.GetOuterSize().Width > shape.GetOuterSize().Height)
        {
            radiusY = radius;
            radiusX = (int)(shape.GetOuterSize().Height / shape.GetOuterSize().Width * radius);
        }
        else
        {
            radiusX = radius;
            radiusY = (int)(shape.GetOuterSize().Width / shape.GetOuterSize().Height * radius);
        }
        // The segments alternate quadrant arcs and straight lines around the four corners, then
        // close and end the path.
        shape.SetSegments(new PathSegment[10]
        {
            new PathSegment(Shape.PathType.MoveTo, 0),
            new PathSegment(Shape.PathType.EllipticalQuadrantY, 1),
            new PathSegment(Shape.PathType.LineTo, 1),
            new PathSegment(Shape.PathType.EllipticalQuadrantX, 1),
            new PathSegment(Shape.PathType.LineTo, 1),
            new PathSegment(Shape.PathType.EllipticalQuadrantY, 1),
            new PathSegment(Shape.PathType.LineTo, 1),
            new PathSegment(Shape.PathType.EllipticalQuadrantX, 1),
            new PathSegment(Shape.PathType.Close, 1),
            new PathSegment(Shape.PathType.End, 0)
        });
        shape.SetPoints(new PointF[8]
        {
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty
        });
        // These are the eight points where the straight edges meet the corner arcs, going
        // clockwise from the left edge below the top-left corner. Example: a 21600 by 21600 space
        // with both radii 3600 gives (0, 3600), (3600, 0), (18000, 0), (21600, 3600) and so on.
        shape.GetPoints()[0] = new PointF(0f, radiusY);
        shape.GetPoints()[1] = new PointF(radiusX, 0f);
        shape.GetPoints()[2] = new PointF(coordSize.Width - radiusX, 0f);
        shape.GetPoints()[3] = new PointF(coordSize.Width, radiusY);
        shape.GetPoints()[4] = new PointF(coordSize.Width, coordSize.Height - radiusY);
        shape.GetPoints()[5] = new PointF(coordSize.Width - radiusX, coordSize.Height);
        shape.GetPoints()[6] = new PointF(radiusX, coordSize.Height);
        shape.GetPoints()[7] = new PointF(0f, coordSize.Height - radiusY);
    }

    /// <summary>
    /// An enabled coordinate reads formula result level - 3; any other coordinate uses its level
    /// literally. Unlike GetCoordinateValue, this method needs non-null formula results whenever
    /// the coordinate is enabled.
    /// </summary>
    private static float GetHandleValue(Coordinate value, int[] formulaValues)
    {
        float result;
        if (value.IsEnabled())
        {
            result = formulaValues[value.GetLevel() - 3];
        }
        else
        {
            result = value.GetLevel();
        }
        return result;
    }

    /// <summary>
    /// An enabled coordinate indexes the formula results by its level. It yields 0 when there are
    /// no results, so rectangles still resolve for shapes without formulas.
    /// </summary>
    private static float GetCoordinateValue(Coordinate value, int[] formulaValues)
    {
        float result = 0f;
        if (value.IsEnabled())
        {
            if (formulaValues != null)
            {
                result = formulaValues[value.GetLevel()];
            }
        }
        else
        {
            result = value.GetLevel();
        }
        return result;
    }

    /// <summary>
    /// Evaluates formulas in list order and stores each result at its own index, so a formula can
    /// reference results of earlier formulas. A reference to a formula that has not been evaluated
    /// yet reads 0, because the new array starts zeroed. An empty or missing list gives null.
    /// </summary>
    internal static int[] EvaluateFormulas(ShapeObject shape)
    {
        ShapeOptions[] formulaList = shape.AnchorItems();
        if (formulaList == null || formulaList.Length == 0)
        {
            return null;
        }
        int[] array = new int[formulaList.Length];
        for (int i = 0; i < formulaList.Length; ++i)
        {
            ShapeOptions formula = formulaList[i];
            // Each of the three bit flags decides whether its argument is a literal number or a
            // reference resolved through ResolveArgument.
            int first = formula.HasBit32() ? ResolveArgument(shape, array, formula.Index) : formula.Index;
            int second = formula.HasBit64() ? ResolveArgument(shape, array, formula.Length) : formula.Length;
            int third = formula.HasBit128() ? ResolveArgument(shape, array, formula.Order) : formula.Order;
            int result;
            switch (formula.PendingOperation)
            {
                case Shape.Operation.Sum:
                    // Example: first 10, second 20 and third 5 give 25.
                    result = first + second - third;
                    break;
                case Shape.Operation.Prod:
                    result = first * second;
                    // A zero divisor leaves the plain product instead of dividing.
                    if (third != 0)
                    {
                        result /= third;
                    }
                    break;
                case Shape.Operation.Mid:
                    // Integer division truncates, so first 3 and second 4 give 3.
                    result = (first + second) / 2;
                    break;
                case Shape.Operation.Abs:
                    result = Math.Abs(first);
                    break;
                case Shape.Operation.Min:
                    result = Math.Min(first, second);
                    break;
                case Shape.Operation.Max:
                    result = Math.Max(first, second);
                    break;
                case Shape.Operation.If:
                    // Only a strictly positive first argument selects the second argument; zero or
                    // a negative value selects the third.
                    result = first > 0 ? second : third;
                    break;
                case Shape.Operation.Mod:
                    // Gives the integer length of the three-argument vector; for example, 3, 4 and
                    // 0 give 5.
                    result = (int)Math.Sqrt((double)(first * first + second * second + third * third));
                    break;
                case Shape.Operation.Atan2:
                    // The angle is returned in degrees scaled by 65536, the same fixed-point form
                    // that the Sin, Cos and Tan cases divide out.
                    result = (int)(MathHelper.ToDegrees(Math.Atan2((double)second, (double)first)) * 65536d);
                    break;
                case Shape.Operation.Sin:
                    result = (int)(first * Math.Sin(MathHelper.ToRadians(second / 65536f)));
                    break;
                case Shape.Operation.Cos:
                    result = (int)(first * Math.Cos(MathHelper.ToRadians(second / 65536f)));
                    break;
                case Shape.Operation.CosAtan2:
                    result = (int)(first * Math.Cos(Math.Atan2((double)third, (double)second)));
                    break;
                case Shape.Operation.SinAtan2:
                    result = (int)(first * Math.Sin(Math.Atan2((double)third, (double)second)));
                    break;
                case Shape.Operation.Sqrt:
                    result = (int)Math.Floor(Math.Sqrt((double)first));
                    break;
                case Shape.Operation.SumAngle:
                    // Only the second and third arguments are scaled by 65536, so those are whole
                    // degrees added to a fixed-point angle.
                    result = first + second * 65536 - third * 65536;
                    break;
                case Shape.Operation.Ellipse:
                    // Scales the third argument by sqrt(1 - (first/second)²); the ratio is
                    // computed in double so it is not truncated.
                    result = (int)(third * Math.Sqrt(1.0 - Math.Pow((double)first / (double)second, 2.0)));
                    break;
                case Shape.Operation.Tan:
                    result = (int)(first * Math.Tan(MathHelper.ToRadians(second / 65536f)));
                    break;
                default:
                    // An operation that is not listed stops the evaluation with an exception.
                    throw new System.ArgumentOutOfRangeException();
            }
            array[i] = result;
        }
        return array;
    }

    /// <summary>
    /// Maps a formula argument code to a value. Codes 1024 through 1151 select formula results, and
    /// fixed codes select coordinate or size properties of the shape.
    /// </summary>
    private static int ResolveArgument(ShapeObject shapeObject, int[] formulaValues, int value)
    {
        // Example: 1026 returns the result of formula 2; the range covers up to 128 results.
        if (value >= 1024 && value <= 1151)
        {
            return formulaValues[value - 1024];
        }
        switch (value)
        {
            case 320:
                // Codes 320 and 321 give the center of the coordinate space, including its origin
                // offset.
                return shapeObject.CoordOriginX + shapeObject.CoordSizeWidth / 2;
            case 321:
                return shapeObject.CoordOriginY + shapeObject.CoordSizeHeight / 2;
            case 322:
                return shapeObject.CoordSizeWidth;
            case 323:
                return shapeObject.CoordSizeHeight;
            case 327:
                return shapeObject.ᜅ(1);
            case 328:
                return shapeObject.ᜅ(2);
            case 329:
                return shapeObject.ᜅ(3);
            case 330:
                return shapeObject.ᜅ(4);
            case 331:
                return shapeObject.ᜅ(5);
            case 332:
                return shapeObject.ᜅ(6);
            case 333:
                return shapeObject.ᜅ(7);
            case 334:
                return shapeObject.ᜅ(8);
            case 339:
                return shapeObject.LimoX;
            case 340:
                return shapeObject.LimoY;
            case 508:
                // The stroked flag becomes 1 or 0 so that If formulas can test it.
                return shapeObject.Stroked ? 1 : 0;
            case 1271:
                // Codes 1271 to 1273 convert the line width and the point size to pixels. Codes
                // 1276 to 1279 convert the full and half point size to EMU.
                return (int)UnitConverter.PointsToPixels((int)shapeObject.LineWidth());
            case 1272:
                return (int)UnitConverter.PointsToPixels(shapeObject.Width);
            case 1273:
                return (int)UnitConverter.PointsToPixels(shapeObject.Height);
            case 1276:
                return UnitConverter.PointsToEmu(shapeObject.Width);
            case 1277:
                return UnitConverter.PointsToEmu(shapeObject.Height);
            case 1278:
                return UnitConverter.PointsToEmu(shapeObject.Width * 0.5);
            case 1279:
                return UnitConverter.PointsToEmu(shapeObject.Height * 0.5);
            default:
                // Any other code throws ArgumentOutOfRangeException, which ends EvaluateFormulas
                // for the whole shape.
                throw new System.ArgumentOutOfRangeException(BookmarkStart.b("", 8), string.Format(BookmarkStart.b("", 8), value));
        }
    }
}
