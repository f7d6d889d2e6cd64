/*
 * Rebuilds a path shape's geometry from its shape definition. Guide formulas are evaluated into an
 * integer array, and segment coordinates are resolved against that array into points. A bounding
 * box is then derived from the definition's view ports before the segments and points are laid
 * out. Line, rectangle, ellipse and round-rectangle types get hand-built paths sized from the
 * pixel size, while other types take the definition's segments with the computed points. All
 * methods are static and keep no state, and results are written back through the PathShape
 * setters.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;

/// <summary>
/// For WPF inner use only.
/// </summary>
internal class shapeHelper
{
    /// <summary>
    /// Throws ArgumentNullException when the shape has no definition. Guides are evaluated first
    /// because both the point calculation and the bounds read the same adjustments array. Bounds
    /// are set before LayoutPath runs, and the ellipse branch there replaces them.
    /// </summary>
    internal static void RebuildPath(PathShape shape)
    {
        if (shape.GetShape() == null)
        {
            throw new ArgumentNullException();
        }

        ShapeObject3 shapeType = shape.GetShape();
        // Null when the definition has no connection sites; points then use raw formula values,
        // and view port bounds resolve relative coordinates to 0.
        int[] adjustments = EvaluateGuides(shapeType);
        PointWrapper[] pathSegments = shapeType.Segments();
        PointF[] sourcePoints = CalculatePoint(pathSegments, adjustments);

        shape.SetBounds(GetBounds(shapeType, adjustments));
        LayoutPath(shape, sourcePoints);
    }

    /// <summary>
    /// Resolves with no adjustments, so every coordinate, relative or not, is taken as its literal
    /// formula value.
    /// </summary>
    internal static PointF[] GetPoints(PointWrapper[] pathSegments)
    {
        return CalculatePoint(pathSegments, null);
    }

    /// <summary>
    /// Returns one point per segment in the same order, or null for a null array. With adjustments,
    /// a relative coordinate's formula is an index into them: formula 2 marked relative with
    /// adjustments {10, 20, 30} gives 30.
    /// </summary>
    private static PointF[] CalculatePoint(PointWrapper[] pathSegments, int[] adjusments)
    {
        PointF[] points = null;
        int destX, destY;

        if (pathSegments != null)
        {
            points = new PointF[pathSegments.Length];

            int index = 0;
            foreach (PointWrapper segment in pathSegments)
            {
                destX = segment.Horizontal().GetFormula();
                destY = segment.Vertical().GetFormula();

                if (adjusments != null)
                {
                    if (segment.Horizontal().IsRelative())
                    {
                        // retrive variable value
                        destX = adjusments[segment.Horizontal().GetFormula()];
                    }

                    if (segment.Vertical().IsRelative())
                    {
                        destY = adjusments[segment.Vertical().GetFormula()];
                    }
                }

                // The index is kept separately because foreach gives no position.
                points[index++] = new PointF(destX, destY);
            }

            return points;
        }

        return null;
    }

    /// <summary>
    /// Picks bounds by view port count: one is used directly, two are chosen by layout flow, and
    /// three or six are interpolated. Any other count, including zero, falls back to the pixel size
    /// at the origin.
    /// </summary>
    private static RectangleF GetBounds(ShapeObject3 shapeType, int[] adjusments)
    {
        bool horizontal = IsHorizontal(shapeType);
        ShapeViewPort[] viewPorts = shapeType.WrapPolygon();
        switch (viewPorts.Length)
        {
            case 1:
                return GetBounds(viewPorts[0], adjusments);
            // Horizontal flows take the first view port and all other flows take the second.
            case 2:
                // Rotated shape types use the second view port
                return GetBounds(horizontal ? viewPorts[0] : viewPorts[1], adjusments);
            case 3:
            case 6:
                // Retrieve the view port bounding box
                return GetBounds(shapeType, viewPorts, adjusments);
            default:
                return new RectangleF(0, 0, shapeType.GetPixelWidth(), shapeType.GetPixelHeight());
        }
    }

    /// <summary>
    /// Retrieves the bounding box for the specified view ports of this shape type instance.
    /// </summary>
    /// <param name="shapeType">The parent shape type.</param>
    /// <param name="viewPorts">The view ports.</param>
    /// <param name="adjustments">The adjusment values.</param>
    /// <returns>The bounding box.</returns>
    private static RectangleF GetBounds(ShapeObject3 shapeType, ShapeViewPort[] viewPorts, int[] adjustments)
    {
        // Start of the set of three view ports used for interpolation.
        int first = 0;
        // six view ports hold the horizontal set followed by the rotated set
        if (viewPorts.Length == 6 && !IsHorizontal(shapeType))
        {
            first = 3;
        }

        // With no polygons there is no handle range, so the first view port of the chosen set is
        // used as is.
        if (shapeType.Polygons() == null || shapeType.Polygons().Length == 0)
        {
            return GetBounds(viewPorts[first], adjustments);
        }

        ViewState handle = shapeType.Polygons()[0];
        // Property 1 is the handle position, compared below against the handle's range.
        int position = shapeType.ResolveProperty(1);

        float start, end;
        // The handle's range comes from Grid and Ruler when its primary position is adjust index
        // 0, and from Guide and Anchor otherwise.
        if (handle.Primary.GetPositionType() == HandlePositionType.Adjust && handle.Primary.GetIndex() == 0)
        {
            start = EvaluateValue(handle.Grid, adjustments);
            end = EvaluateValue(handle.Ruler, adjustments);
        }
        else
        {
            start = EvaluateValue(handle.Guide, adjustments);
            end = EvaluateValue(handle.Anchor, adjustments);
        }

        float mid = start + (end - start) / 2f;

        RectangleF current, dest;
        float percent;
        // Example: start 0 and end 100 give mid 50. Position 20 blends the first and second view
        // ports with percent 20 / 50 = 0.4. Position 70 blends the second and third with (70 - 50)
        // / (100 - 50) = 0.4.
        if (position < mid)
        {
            current = GetBounds(viewPorts[first], adjustments);
            dest = GetBounds(viewPorts[first + 1], adjustments);
            percent = CalculatePercent(start, mid, position);
        }
        else
        {
            current = GetBounds(viewPorts[first + 1], adjustments);
            dest = GetBounds(viewPorts[first + 2], adjustments);
            percent = CalculatePercent(mid, end, position - mid);
        }

        return CalculateAverage(current, dest, percent);
    }

    /// <summary>
    /// Only Horizontal and HorizontalIdeographic count as horizontal; any other flow selects the
    /// rotated view ports.
    /// </summary>
    private static bool IsHorizontal(ShapeObject3 shapeType)
    {
        if (shapeType.TextPath().GetLayoutFlow() == LayoutFlow.Horizontal)
        {
            return true;
        }

        return shapeType.TextPath().GetLayoutFlow() == LayoutFlow.HorizontalIdeographic;
    }

    /// <summary>
    /// Float division, so an empty range (start equal to end) gives infinity or NaN rather than an
    /// exception.
    /// </summary>
    private static float CalculatePercent(float start, float end, float value)
    {
        return value / (end - start);
    }

    /// <summary>
    /// Edges are interpolated, and width and height are derived from them. Example at 0.5: X 0 and
    /// Right 100 against X 20 and Right 60 give X 10, Right 80 and width 70.
    /// </summary>
    private static RectangleF CalculateAverage(RectangleF current, RectangleF dest, float percent)
    {
        float x = CalculateAverage(current.X, dest.X, percent);
        float y = CalculateAverage(current.Y, dest.Y, percent);
        return new RectangleF (
        x,
        y,
        CalculateAverage(current.Right, dest.Right, percent) - x,
        CalculateAverage(current.Bottom, dest.Bottom, percent) - y);
    }

    /// <summary>
    /// Linear blend: percent 0 returns current, 1 returns dest, and values outside 0 to 1
    /// extrapolate.
    /// </summary>
    private static float CalculateAverage(float current, float dest, float percent)
    {
        return current + (dest - current) * percent;
    }

    /// <summary>
    /// Converts a view port's min and max coordinates into a rectangle; width and height are max
    /// minus min.
    /// </summary>
    private static RectangleF GetBounds(ShapeViewPort viewPort, int[] adjusments)
    {
        float left = GetValue(viewPort.MinX, adjusments);
        float top = GetValue(viewPort.MinY, adjusments);
        return new RectangleF(left, top, GetValue(viewPort.MaxX, adjusments) - left, GetValue(viewPort.MaxY, adjusments) - top);
    }

    /// <summary>
    /// Fixed shape types get paths built from the pixel size; every other type uses the
    /// definition's segments with the resolved points.
    /// </summary>
    private static void LayoutPath(PathShape shape, PointF[] sourcePoints)
    {
        Size drawSize = Size.Empty;
        int newlength = 0;
        ShapeType shapeType = shape.GetShape().GetShapeType();
        switch (shapeType)
        {
            case ShapeType.Line:
                {
                    LayoutLinePath(shape);
                }
                break;
            case ShapeType.Rectangle:
                {
                    LayoutRectanglePath(shape);
                }
                break;
            case ShapeType.Ellipse:
                {
                    shape.SetBounds(LayoutEllipsePath(shape));
                }
                break;
            case ShapeType.RoundRectangle:
                {
                    drawSize = shape.GetShape().GetSizePixels();
                    // Property 1 gives the corner size; a zero value falls back to a plain
                    // rectangle.
                    newlength = shape.GetShape().ResolveProperty(1);
                    if (newlength != 0)
                    {
                        LayoutRoundRectanglePath(shape, newlength, drawSize);
                    }
                    else
                    {
                        LayoutRectanglePath(shape);
                    }
                }
                break;
            default:
                {
                    shape.SetSegments(shape.GetShape().Points());
                    shape.SetPoints(sourcePoints);
                }
                break;
        }
    }

    /// <summary>
    /// Draws a single line from the origin to the far corner of the pixel size.
    /// </summary>
    private static void LayoutLinePath(PathShape shape)
    {
        Size drawSize = shape.GetShape().GetSizePixels();
        // The segment and point arrays must be set before they are filled through the getters.
        shape.SetSegments(new PathSegment[2]);
        shape.GetSegments()[0] = new PathSegment(PathType.MoveTo, 0);
        shape.GetSegments()[1] = new PathSegment(PathType.LineTo, 1);
        shape.SetPoints(new PointF[] { PointF.Empty, PointF.Empty });
        shape.GetPoints()[1] = new PointF(drawSize.Width, drawSize.Height);
    }

    private static void LayoutRectanglePath(PathShape shape)
    {
        Size drawSize = shape.GetShape().GetSizePixels();

        // now we need to produce those points
        shape.SetSegments(new PathSegment[3]);
        shape.GetSegments()[0] = new PathSegment(PathType.MoveTo, 0);
        // With the close segment at index 2, this gives the four corners as a closed outline.
        shape.GetSegments()[1] = new PathSegment(PathType.LineTo, 3);

        shape.SetPoints(new PointF[] { PointF.Empty, PointF.Empty, PointF.Empty, PointF.Empty });

        // now to the points
        shape.GetPoints()[0] = new PointF(0, 0);
        // Corners run from the origin along the top edge, then down to the far corner, then back
        // along the bottom edge.
        shape.GetPoints()[1] = new PointF(drawSize.Width, 0);
        shape.GetPoints()[2] = new PointF(drawSize.Width, drawSize.Height);
        shape.GetPoints()[3] = new PointF(0, drawSize.Height);

        // close after we are done
        shape.GetSegments()[2] = new PathSegment(PathType.Close, 0);
    }

    /// <summary>
    /// Builds one AngleEllipse segment with three points: the centre twice, then a pair of angles
    /// at 65536 per degree. Returns the diagonal box, which LayoutPath sets as the bounds.
    /// </summary>
    private static RectangleF LayoutEllipsePath(PathShape shape)
    {
        Size drawSize = shape.GetShape().GetSizePixels();

        // now we need to produce those points
        shape.SetSegments(new PathSegment[2]);
        shape.GetSegments()[0] = new PathSegment(PathType.AngleEllipse, 3);

        shape.SetPoints(new PointF[] { PointF.Empty, PointF.Empty, PointF.Empty });

        float cx = drawSize.Width * 0.5F;
        float cy = drawSize.Height * 0.5F;
        shape.GetPoints()[0] = new PointF(cx, cy);
        shape.GetPoints()[1] = new PointF(cx, cy);
        shape.GetPoints()[2] = new PointF(0, -360 * 65536);    // 360 degrees

        // close after we are done
        shape.GetSegments()[1] = new PathSegment(PathType.Close, 0);

        return GetAngleEllipseBounds(drawSize);
    }

    /// <summary>
    /// Returns the box between the points where the ellipse meets its diagonal.
    /// </summary>
    /// <param name="drawSize">The ellipse size.</param>
    /// <returns>The bounds of the shape.</returns>
    private static RectangleF GetAngleEllipseBounds(Size drawSize)
    {
        // Slope of the diagonal through the centre. The line y = ratio * x meets the ellipse x²/w²
        // + y²/h² = 1 at x = ±a, with a² = w²h² / (h² + ratio²w²). Example 200 x 100: ratio 0.5, a
        // ≈ 70.71, giving the box (29.29, 14.64) with size 141.42 x 70.71.
        float ratio = (float)drawSize.Height / (float)drawSize.Width;
        float w = drawSize.Width * 0.5F;
        float h = drawSize.Height * 0.5F;

        float h2 = h * h;
        float w2 = w * w;
        float a = (float)Math.Sqrt((w2 * h2) / (h2 + (ratio * ratio) * w2));
        float num1 = ratio * a;
        float num2 = -a;
        float num3 = ratio * num2;

        PointF topLeftPoint = new PointF(num2 + w, num3 + h);
        PointF bottomRightPoint = new PointF(a + w, num1 + h);

        // get the size
        SizeF size = new SizeF(bottomRightPoint.X - topLeftPoint.X, bottomRightPoint.Y - topLeftPoint.Y);

        return new RectangleF ( topLeftPoint, size);
    }

    /// <summary>
    /// One corner extent is the adjustment and the other is the adjustment scaled by the ratio of
    /// GetSize's shorter side to its longer side. The eight segments that are not MoveTo or End
    /// alternate quarter arcs and lines around the outline.
    /// </summary>
    private static void LayoutRoundRectanglePath(PathShape shape, int adjustment, Size drawSize)
    {
        int newWidth, newHeight;
        if (shape.GetSize().Width > shape.GetSize().Height)
        {
            newHeight = adjustment;
            newWidth = (int)((shape.GetSize().Height / shape.GetSize().Width) * adjustment);
        }
        else
        {
            newWidth = adjustment;
            newHeight = (int)((shape.GetSize().Width / shape.GetSize().Height) * adjustment);
        }

        // now we need to produce those points
        shape.SetSegments(new PathSegment[10]);

        // a move to for the first arc
        shape.GetSegments()[0] = new PathSegment(PathType.MoveTo, 0);

        // at 1 we have an elliptical quadrant. an arc that is 90 degree
        shape.GetSegments()[1] = new PathSegment(PathType.EllipticalQuadrantY, 1);

        // at 2 we have a line
        shape.GetSegments()[2] = new PathSegment(PathType.LineTo, 1);

        // again another ellipse
        shape.GetSegments()[3] = new PathSegment(PathType.EllipticalQuadrantX, 1);

        // a line
        shape.GetSegments()[4] = new PathSegment(PathType.LineTo, 1);

        // another ellipse
        shape.GetSegments()[5] = new PathSegment(PathType.EllipticalQuadrantY, 1);

        // a line
        shape.GetSegments()[6] = new PathSegment(PathType.LineTo, 1);

        // another ellipse
        shape.GetSegments()[7] = new PathSegment(PathType.EllipticalQuadrantX, 1);

        // then close this with start point
        shape.GetSegments()[8] = new PathSegment(PathType.Close, 1);

        // then end the path
        shape.GetSegments()[9] = new PathSegment(PathType.End, 0);

        // now the lets do points.
        shape.SetPoints(new PointF[] { PointF.Empty, PointF.Empty, PointF.Empty,
                PointF.Empty, PointF.Empty, PointF.Empty, PointF.Empty, PointF.Empty});

        // now to the points
        shape.GetPoints()[0] = new PointF(0, newHeight);
        // Points pair up per edge: 1 and 2 on the top edge, 3 and 4 on the right, 5 and 6 on the
        // bottom, 7 and 0 on the left. For 100 x 60 with both extents 10: (0,10), (10,0), (90,0),
        // (100,10), (100,50), (90,60), (10,60), (0,50).
        shape.GetPoints()[1] = new PointF(newWidth, 0);
        shape.GetPoints()[2] = new PointF(drawSize.Width - newWidth, 0);
        shape.GetPoints()[3] = new PointF(drawSize.Width, newHeight);
        shape.GetPoints()[4] = new PointF(drawSize.Width, drawSize.Height - newHeight);
        shape.GetPoints()[5] = new PointF(drawSize.Width - newWidth, drawSize.Height);
        shape.GetPoints()[6] = new PointF(newWidth, drawSize.Height);
        shape.GetPoints()[7] = new PointF(0, drawSize.Height - newHeight);
    }

    /// <summary>
    /// A relative coordinate reads values at its formula minus 3, so formula 5 reads values[2]. A
    /// relative coordinate needs a non-null array because it is not checked here.
    /// </summary>
    private static float EvaluateValue(ShapeCoordinate coordinate, int[] values)
    {
        float value;
        if (coordinate.IsRelative())
        {
            value = values[coordinate.GetFormula() - 3];
        }
        else
        {
            value = coordinate.GetFormula();
        }

        return value;
    }

    /// <summary>
    /// With no array, relative coordinates resolve to 0 and absolute ones to their literal value.
    /// With an array, relative formulas index it directly.
    /// </summary>
    private static float GetValue(ShapeCoordinate coordinate, int[] values)
    {
        float returnValue = 0;
        if (values != null)
        {
            // get the parameter value equivalent
            if (coordinate.IsRelative() == true)
            {
                returnValue = values[coordinate.GetFormula()];
            }
            else
            {
                returnValue = coordinate.GetFormula();
            }
        }
        else
        {
            if (coordinate.IsRelative() == false)
            {
                returnValue = coordinate.GetFormula();
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Returns null when there are no connection sites. Each site is evaluated in index order from
    /// three operands, and a reference operand is resolved through GetFormulaValue. A reference can
    /// only see results stored earlier in the pass; later slots still hold 0.
    /// </summary>
    internal static int[] EvaluateGuides(ShapeObject3 shape)
    {
        ConnectionSite[] formulas = shape.ConnectionSites();
        if (formulas == null || formulas.Length == 0)
            return null;

        int[] values = new int[formulas.Length];
        for (int index = 0; index < formulas.Length; index++)
        {
            ConnectionSite formula = formulas[index];
            int fmla1 = formula.IsNumber1Reference() ? GetFormulaValue(shape, values, formula.Number1) : formula.Number1;
            int fmla2 = formula.IsNumber2Reference() ? GetFormulaValue(shape, values, formula.Number2) : formula.Number2;
            int fmla3 = formula.IsNumber3Reference() ? GetFormulaValue(shape, values, formula.Number3) : formula.Number3;

            int value = 0;
            switch (formula.Operation)
            {
                case Operation.Sum:
                    {
                        // Example: 10, 5, 3 gives 12.
                        value = fmla1 + fmla2 - fmla3;
                        break;
                    }
                case Operation.Prod:
                    {
                        value = fmla1 * fmla2;
                        // Division happens only when the third operand is nonzero, so 3, 4, 0
                        // gives 12. Integer division truncates.
                        if (fmla3 != 0)
                        {
                            value /= fmla3;
                        }
                        break;
                    }
                case Operation.Mid:
                    {
                        // Integer division: 3 and 4 give 3.
                        value = (fmla1 + fmla2) / 2;
                        break;
                    }
                case Operation.Abs:
                    {
                        value = Math.Abs(fmla1);
                        break;
                    }
                case Operation.Min:
                    {
                        value = Math.Min(fmla1, fmla2);
                        break;
                    }
                case Operation.If:
                    {
                        // A positive first operand picks the second; zero or negative picks the
                        // third.
                        value = fmla1 > 0 ? fmla2 : fmla3;
                        break;
                    }
                case Operation.Mod:
                    {
                        // Length of the three operands as a vector: 3, 4, 0 gives 5.
                        value = (int)Math.Sqrt(fmla1 * fmla1 + fmla2 * fmla2 + fmla3 * fmla3);
                        break;
                    }
                case Operation.Atan2:
                    {
                        // The result is degrees at 65536 per degree. Example: operands 1, 1 give
                        // 45 degrees, or 2949120.
                        value = (int)(AngleConverter.ToDegrees(Math.Atan2(fmla2, fmla1)) * 65536);
                        break;
                    }
                case Operation.Sin:
                    {
                        // The second operand is divided by 65536 before conversion, so it is read
                        // as degrees at 65536 per degree. The product is truncated toward zero.
                        value = (int)(fmla1 * Math.Sin(AngleConverter.ToRadians(fmla2 / 65536f)));
                        break;
                    }
                case Operation.Sqrt:
                    {
                        // The square root is floored, so 10 gives 3.
                        value = (int)Math.Floor(Math.Sqrt(fmla1));
                        break;
                    }
                case Operation.Cos:
                    {
                        value = (int)(fmla1 * Math.Cos(AngleConverter.ToRadians(fmla2 / 65536f)));
                        break;
                    }
                case Operation.Tan:
                    {
                        value = (int)(fmla1 * Math.Tan(AngleConverter.ToRadians(fmla2 / 65536f)));
                        break;
                    }
                case Operation.Max:
                    {
                        value = Math.Max(fmla1, fmla2);
                        break;
                    }
                case Operation.Ellipse:
                    {
                        // Scales the third operand by sqrt(1 - (a/b)²). A first operand of 0
                        // returns the third unchanged, and equal first and second operands give 0.
                        value = (int)(fmla3 * Math.Sqrt(1 - Math.Pow((double)fmla1 / fmla2, 2.0)));
                        break;
                    }
                case Operation.CosAtan2:
                    {
                        // Scales the first operand by the cosine of the angle of the point
                        // (second, third).
                        value = (int)(fmla1 * Math.Cos(Math.Atan2(fmla3, fmla2)));
                        break;
                    }
                case Operation.SinAtan2:
                    {
                        value = (int)(fmla1 * Math.Sin((Math.Atan2(fmla3, fmla2))));
                        break;
                    }
                case Operation.SumAngle:
                    {
                        // Only the second and third operands are scaled by 65536. Example: 0, 90,
                        // 0 gives 5898240.
                        value = fmla1 + fmla2 * 65536 - fmla3 * 65536;
                        break;
                    }
                default:
                    {
                        // Any operation not listed stops the whole evaluation.
                        throw new ArgumentOutOfRangeException();
                    }
            }

            // Stored at the site's own index, so a later site can reference it as 1024 plus that
            // index.
            values[index] = value;
        }

        return values;
    }

    /// <summary>
    /// Values 1024 to 1151 refer back to earlier guide results, so 1024 reads values[0]; such an
    /// index must be within the values array. Other listed numbers read shape properties, and any
    /// unlisted number throws ArgumentOutOfRangeException naming it.
    /// </summary>
    private static int GetFormulaValue(ShapeObject3 shape, int[] values, int value)
    {
        if (value >= 1024 && value <= 1151)
        {
            return values[value - 1024];
        }

        int returnValue;
        switch (value)
        {
            case 320:
                // Integer division: X 10 with width 101 gives 60.
                returnValue = shape.GetX() + shape.GetPixelWidth() / 2;
                break;
            case 321:
                returnValue = shape.GetY() + shape.GetPixelHeight() / 2;
                break;
            case 322:
                returnValue = shape.GetPixelWidth();
                break;
            case 323:
                returnValue = shape.GetPixelHeight();
                break;
            case 327:
                // Numbers 327 to 334 map in order to properties 1 to 8.
                returnValue = shape.ResolveProperty(1);
                break;
            case 328:
                returnValue = shape.ResolveProperty(2);
                break;
            case 329:
                returnValue = shape.ResolveProperty(3);
                break;
            case 330:
                returnValue = shape.ResolveProperty(4);
                break;
            case 331:
                returnValue = shape.ResolveProperty(5);
                break;
            case 332:
                returnValue = shape.ResolveProperty(6);
                break;
            case 333:
                returnValue = shape.ResolveProperty(7);
                break;
            case 334:
                returnValue = shape.ResolveProperty(8);
                break;
            case 339:
                returnValue = shape.ZOrder();
                break;
            case 340:
                returnValue = shape.RelativeHeight();
                break;
            case 508:
                // A horizontal flip gives 1, otherwise 0.
                returnValue = shape.IsFlipHorizontal() ? 1 : 0;
                break;
            case 1271:
                returnValue = (int)UnitConverter.ConvertValue((int)shape.LineWidth());
                break;
            case 1272:
                // Numbers 1272 and 1273 go through DoubleConverter and are truncated to int.
                // Numbers 1276 to 1279 use UnitConverter, and 1278 and 1279 halve the size before
                // converting.
                returnValue = (int)DoubleConverter.ConvertValue(shape.GetWidth());
                break;
            case 1273:
                returnValue = (int)DoubleConverter.ConvertValue(shape.GetHeight());
                break;
            case 1276:
                returnValue = UnitConverter.ConvertValue(shape.GetWidth());
                break;
            case 1277:
                returnValue = UnitConverter.ConvertValue(shape.GetHeight());
                break;
            case 1278:
                returnValue = UnitConverter.ConvertValue(shape.GetWidth() * 0.5);
                break;
            case 1279:
                returnValue = UnitConverter.ConvertValue(shape.GetHeight() * 0.5);
                break;
            default:
                throw new ArgumentOutOfRangeException("value", String.Format("value {0}", value));
        }

        return returnValue;
    }
}
