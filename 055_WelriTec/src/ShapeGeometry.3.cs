/*
 * Computes the drawable geometry of a shape: it evaluates the shape's adjustment formulas into an
 * integer table, turns path segments into points and picks a text rectangle, then writes path
 * commands and vertices to the host. Build is the entry point and runs these steps in a fixed
 * order, because the point conversion and the text bounds both read the formula table computed
 * first. Line, rectangle, rounded rectangle and ellipse shapes get fixed paths built here, and
 * every other type takes the shape's guides with the converted vertices. All state passes through
 * the host object; the class itself keeps none.
 */
using System;
using System.Drawing;
using Shape = WelriTec.Fields.Shape;

internal class ShapeGeometry
{
    internal static void Build(IHost host)
    {
        if (host.GetShape() == null)
        {
            throw new System.ArgumentNullException();
        }
        // The shape is fetched again after the null check, so the host has to return the same
        // shape on each call for the later steps to agree.
        ShapeObject2 shape = host.GetShape();
        // The table may be null when the shape has no adjustments, and every consumer below has to
        // handle that case.
        int[] values = EvaluateFormulas(shape);
        PathSegment[] segments = shape.GetPathSegments();
        System.Drawing.PointF[] vertices = ToPoints(segments, values);
        // Text bounds are set before the path is built because the ellipse branch of BuildPath
        // replaces them with its own inscribed rectangle.
        host.SetTextBounds(GetTextBounds(shape, values));
        BuildPath(host, vertices);
    }
    /// <summary>
    /// Passing no table means formula coordinates are not resolved: the raw stored number, which is
    /// a table index, is used as the coordinate itself.
    /// </summary>
    internal static System.Drawing.PointF[] ToPoints(PathSegment[] segments)
    {
        return ToPoints(segments, (int[])null);
    }
    /// <summary>
    /// Produces one point per segment in the same order, and returns null for null segments.
    /// </summary>
    private static System.Drawing.PointF[] ToPoints(PathSegment[] segments, int[] values)
    {
        System.Drawing.PointF[] result;
        if (segments == null)
        {
            result = null;
        }
        else
        {
            System.Drawing.PointF[] points = new System.Drawing.PointF[segments.Length];
            for (int i = 0; i < segments.Length; i++)
            {
                PathSegment segment = segments[i];
                int x = segment.GetX().GetValue();
                int y = segment.GetY().GetValue();
                // With a table, a formula coordinate is replaced by the table entry it indexes.
                // For example, a formula X holding 2 with a table of {100, 250, 400} becomes X =
                // 400, while a literal coordinate is kept as stored.
                if (values != null)
                {
                    if (segment.GetX().IsFormula())
                    {
                        x = values[segment.GetX().GetValue()];
                    }
                    if (segment.GetY().IsFormula())
                    {
                        y = values[segment.GetY().GetValue()];
                    }
                }
                points[i] = new System.Drawing.PointF(x, y);
            }
            result = points;
        }
        return result;
    }
    private static System.Drawing.RectangleF GetTextBounds(ShapeObject2 shape, int[] values)
    {
        // Flow direction matters only when the wrap polygon holds several frame sets; the
        // single-frame case ignores it.
        bool horizontal = IsHorizontalFlow(shape);
        FrameRecord[] frames = shape.GetWrapPolygon();
        int count = frames.Length;
        System.Drawing.RectangleF result;
        // The number of frames selects the method: one frame is used directly, three or six are
        // blended by the adjust handle, and any count without a case falls back to the shape's
        // full width and height from the origin.
        switch (count)
        {
            case 1:
                result = ToRectangle(frames[0], values);
                break;
            case 2:
                if (horizontal)
                {
                    result = ToRectangle(frames[0], values);
                }
                else
                {
                    FrameRecord frame = frames[3];
                    result = ToRectangle(frame, values);
                }
                break;
            case 3:
                result = SelectTextBounds(shape, frames, values);
                break;
            case 6:
                result = SelectTextBounds(shape, frames, values);
                break;
            default:
                result = new System.Drawing.RectangleF(0f, 0f, (float)shape.GetWidth(), (float)shape.GetHeight());
                break;
        }
        return result;
    }
    /// <summary>
    /// With six frames, the frames form two groups of three, and a flow that is not horizontal uses
    /// the second group, which starts at index 3. Inside a group, the first adjust value is placed
    /// on the first connection site's range, and the two frames around that spot are blended.
    /// Without connection sites, the group's first frame is returned as it is.
    /// </summary>
    private static System.Drawing.RectangleF SelectTextBounds(ShapeObject2 shape, FrameRecord[] frames, int[] values)
    {
        int index = 0;
        if (frames.Length == 6 && !IsHorizontalFlow(shape))
        {
            index = 3;
        }
        if (shape.GetConnectionSites() == null || shape.GetConnectionSites().Length == 0)
        {
            return ToRectangle(frames[index], values);
        }
        ImageOptions handle = shape.GetConnectionSites()[0];
        int position = shape.ResolvePropertyId(1);
        float start;
        float end;
        // An Adjust position type in mode 0 reads its range from the Rotation and Opacity fields;
        // every other setup reads it from Sharpness and Blur.
        if (handle.Settings.GetPositionType() == Shape.HandlePositionType.Adjust && handle.Settings.GetMode() == 0)
        {
            start = ResolveHandleValue(handle.Rotation, values);
            end = ResolveHandleValue(handle.Opacity, values);
        }
        else
        {
            start = ResolveHandleValue(handle.Sharpness, values);
            end = ResolveHandleValue(handle.Blur, values);
        }
        // Example: a range from 0 to 21600 gives a middle of 10800. A position of 5400 lies below
        // it, so frames index and index+1 are blended with ratio 5400 / 10800 = 0.5. A position of
        // 16200 blends index+1 and index+2 with ratio (16200 - 10800) / (21600 - 10800) = 0.5.
        float middle = start + (end - start) / 2f;
        System.Drawing.RectangleF first;
        System.Drawing.RectangleF second;
        float ratio;
        if (position < middle)
        {
            first = ToRectangle(frames[index], values);
            second = ToRectangle(frames[index + 1], values);
            ratio = GetRatio(start, middle, (float)position);
        }
        else
        {
            first = ToRectangle(frames[index + 1], values);
            second = ToRectangle(frames[index + 2], values);
            ratio = GetRatio(middle, end, position - middle);
        }
        return Interpolate(first, second, ratio);
    }
    /// <summary>
    /// A layout flow of 0 counts as horizontal. Any other nonzero flow counts as horizontal only
    /// when it is HorizontalIdeographic.
    /// </summary>
    private static bool IsHorizontalFlow(ShapeObject2 shape)
    {
        bool result;
        if (shape.GetShapeOptions().GetLayoutFlow() != 0)
        {
            result = (shape.GetShapeOptions().GetLayoutFlow() == Shape.LayoutFlow.HorizontalIdeographic);
        }
        else
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Returns the offset as a fraction of the span, so callers pass an offset already measured
    /// from the span's start. A zero-length span divides by zero and, in float arithmetic, gives
    /// infinity or NaN instead of throwing.
    /// </summary>
    private static float GetRatio(float from, float to, float offset)
    {
        return offset / (to - from);
    }
    /// <summary>
    /// Blends the left, top, right and bottom edges separately, then rebuilds width and height from
    /// the blended edges. Example: from (0,0,100,50) to (20,10,60,40) at ratio 0.5 gives left 10,
    /// top 5, right 90, bottom 70, so the size is 80 by 65.
    /// </summary>
    private static System.Drawing.RectangleF Interpolate(System.Drawing.RectangleF from, System.Drawing.RectangleF to, float ratio)
    {
        float x = Lerp(from.X, to.X, ratio);
        float y = Lerp(from.Y, to.Y, ratio);
        float width = Lerp(from.Right, to.Right, ratio) - x;
        float height = Lerp(from.Bottom, to.Bottom, ratio) - y;
        return new System.Drawing.RectangleF(x, y, width, height);
    }
    /// <summary>
    /// Linear interpolation: from 10 to 30 at ratio 0.25 yields 15. Ratios outside 0 to 1
    /// extrapolate past the end values.
    /// </summary>
    private static float Lerp(float from, float to, float ratio)
    {
        return from + (to - from) * ratio;
    }
    /// <summary>
    /// Frames hold edge coordinates rather than a size, so width and height are the differences
    /// right minus left and bottom minus top.
    /// </summary>
    private static System.Drawing.RectangleF ToRectangle(FrameRecord frame, int[] values)
    {
        float x = ResolveValue(frame.Left, values);
        float y = ResolveValue(frame.Top, values);
        float width = ResolveValue(frame.Right, values) - x;
        float height = ResolveValue(frame.Bottom, values) - y;
        return new System.Drawing.RectangleF(x, y, width, height);
    }
    private static void BuildPath(IHost host, System.Drawing.PointF[] vertices)
    {
        // Each fixed-path builder first replaces the host's command and vertex arrays and then
        // fills them in place through the getters. The order of set and get calls inside them must
        // therefore stay as written.
        switch (host.GetShape().GetShapeType())
        {
            case Shape.ShapeType.Line:
                BuildLinePath(host);
                break;
            case Shape.ShapeType.Rectangle:
                BuildRectanglePath(host);
                break;
            case Shape.ShapeType.RoundRectangle:
                {
                    System.Drawing.Size size = host.GetShape().GetSize();
                    int radius = host.GetShape().ResolvePropertyId(1);
                    // A zero corner radius falls back to the plain rectangle path, since quadrant
                    // arcs of zero size add nothing.
                    if (radius != 0)
                    {
                        BuildRoundRectanglePath(host, radius, size);
                    }
                    else
                    {
                        BuildRectanglePath(host);
                    }
                    break;
                }
            case Shape.ShapeType.Ellipse:
                host.SetTextBounds(BuildEllipsePath(host));
                break;
            default:
                // Other shape types draw their own guide commands over the vertices converted from
                // the resolved path segments.
                host.SetPathCommands(host.GetShape().GetShapeGuides());
                host.SetVertices(vertices);
                break;
        }
    }
    /// <summary>
    /// Produces one MoveTo to the top-left corner, a LineTo command, and a Close over four corners
    /// that run clockwise from the origin through width and height.
    /// </summary>
    private static void BuildRectanglePath(IHost host)
    {
        System.Drawing.Size size = host.GetShape().GetSize();
        host.SetPathCommands(new PathCommand[3]);
        host.GetPathCommands()[0] = new PathCommand(Shape.PathType.MoveTo, 0);
        host.GetPathCommands()[1] = new PathCommand(Shape.PathType.LineTo, 3);
        // The vertex array must exist before the corner writes below, which index into it through
        // the getter.
        host.SetVertices(new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        host.GetVertices()[0] = new System.Drawing.PointF(0f, 0f);
        host.GetVertices()[1] = new System.Drawing.PointF((float)size.Width, 0f);
        host.GetVertices()[2] = new System.Drawing.PointF((float)size.Width, (float)size.Height);
        host.GetVertices()[3] = new System.Drawing.PointF(0f, (float)size.Height);
        host.GetPathCommands()[2] = new PathCommand(Shape.PathType.Close, 0);
    }
    /// <summary>
    /// The start vertex stays at PointF.Empty, which is (0,0), so the line runs from the origin to
    /// the opposite corner of the shape's size.
    /// </summary>
    private static void BuildLinePath(IHost host)
    {
        System.Drawing.Size size = host.GetShape().GetSize();
        host.SetPathCommands(new PathCommand[2]);
        host.GetPathCommands()[0] = new PathCommand(Shape.PathType.MoveTo, 0);
        host.GetPathCommands()[1] = new PathCommand(Shape.PathType.LineTo, 1);
        host.SetVertices(new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        host.GetVertices()[1] = new System.Drawing.PointF((float)size.Width, (float)size.Height);
    }
    /// <summary>
    /// Both of the first two vertices are set to the shape's centre, the third takes a fixed
    /// constant, and Close fills the second command slot. Returns the text rectangle inscribed in
    /// the ellipse so the caller can store it.
    /// </summary>
    private static System.Drawing.RectangleF BuildEllipsePath(IHost host)
    {
        System.Drawing.Size size = host.GetShape().GetSize();
        host.SetPathCommands(new PathCommand[2]);
        host.GetPathCommands()[0] = new PathCommand(Shape.PathType.AngleEllipse, 3);
        host.SetVertices(new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        float x = size.Width * 0.5f;
        float y = size.Height * 0.5f;
        host.GetVertices()[0] = new System.Drawing.PointF(x, y);
        host.GetVertices()[1] = new System.Drawing.PointF(x, y);
        host.GetVertices()[2] = new System.Drawing.PointF(0f, -23592960f);
        host.GetPathCommands()[1] = new PathCommand(Shape.PathType.Close, 0);
        return GetEllipseTextBounds(size);
    }
    /// <summary>
    /// Crosses the ellipse with its diagonal through the centre, y = slope * x, which gives x =
    /// sqrt(a²b² / (b² + slope²a²)). Those two crossing points are opposite corners of the text
    /// rectangle. Example: a size of 200 by 100 gives slope 0.5, a = 100 and b = 50, so offsetX =
    /// sqrt(25000000 / 5000) ≈ 70.71 and offsetY ≈ 35.36. The rectangle is then about (29.29,
    /// 14.64) with a size of 141.42 by 70.71.
    /// </summary>
    private static System.Drawing.RectangleF GetEllipseTextBounds(System.Drawing.Size size)
    {
        float slope = (float)size.Height / (float)size.Width;
        float radiusX = size.Width * 0.5f;
        float radiusY = size.Height * 0.5f;
        float radiusYSquared = radiusY * radiusY;
        float radiusXSquared = radiusX * radiusX;
        float offsetX = (float)Math.Sqrt((double)(radiusXSquared * radiusYSquared / (radiusYSquared + slope * slope * radiusXSquared)));
        float offsetY = slope * offsetX;
        float negativeX = -offsetX;
        float negativeY = slope * negativeX;
        System.Drawing.PointF topLeft = new System.Drawing.PointF(negativeX + radiusX, negativeY + radiusY);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(offsetX + radiusX, offsetY + radiusY);
        System.Drawing.SizeF bounds = new System.Drawing.SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        return new System.Drawing.RectangleF(topLeft, bounds);
    }
    /// <summary>
    /// The radius is scaled along the longer axis of the host's coordinate size so that the corners
    /// keep the shape's proportions. Example: a coordinate size of 200 by 100 with radius 20 gives
    /// height 20 and width (int)(100 / 200 * 20) = 10. The path then runs through eight vertices,
    /// made of four quadrant arcs joined by four straight edges, and ends with Close and End.
    /// </summary>
    private static void BuildRoundRectanglePath(IHost host, int radius, System.Drawing.Size size)
    {
        int width;
        int height;
        System.Drawing.SizeF coordSize = host.GetCoordSize();
        if (coordSize.Width > host.GetCoordSize().Height)
        {
            height = radius;
            System.Drawing.SizeF size2 = host.GetCoordSize();
            float num2 = size2.Height;
            System.Drawing.SizeF size3 = host.GetCoordSize();
            // The int cast truncates toward zero, so small ratios can give a corner extent of 0.
            width = (int)(num2 / size3.Width * radius);
        }
        else
        {
            width = radius;
            System.Drawing.SizeF size2 = host.GetCoordSize();
            float num3 = size2.Width;
            System.Drawing.SizeF size3 = host.GetCoordSize();
            height = (int)(num3 / size3.Height * radius);
        }
        // Ten commands are needed: MoveTo, eight arc or line segments, Close and End. Indices 0 to
        // 9 are all filled below.
        host.SetPathCommands(new PathCommand[10]);
        host.SetVertices(new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        host.GetPathCommands()[0] = new PathCommand(Shape.PathType.MoveTo, 0);
        host.GetVertices()[0] = new System.Drawing.PointF(0f, (float)height);
        host.GetPathCommands()[1] = new PathCommand(Shape.PathType.EllipticalQuadrantY, 1);
        host.GetVertices()[1] = new System.Drawing.PointF((float)width, 0f);
        host.GetPathCommands()[2] = new PathCommand(Shape.PathType.LineTo, 1);
        host.GetVertices()[2] = new System.Drawing.PointF((float)(size.Width - width), 0f);
        host.GetPathCommands()[3] = new PathCommand(Shape.PathType.EllipticalQuadrantX, 1);
        host.GetVertices()[3] = new System.Drawing.PointF((float)size.Width, (float)height);
        host.GetPathCommands()[4] = new PathCommand(Shape.PathType.LineTo, 1);
        host.GetVertices()[4] = new System.Drawing.PointF((float)size.Width, (float)(size.Height - height));
        host.GetPathCommands()[5] = new PathCommand(Shape.PathType.EllipticalQuadrantY, 1);
        host.GetVertices()[5] = new System.Drawing.PointF((float)(size.Width - width), (float)size.Height);
        host.GetPathCommands()[6] = new PathCommand(Shape.PathType.LineTo, 1);
        host.GetVertices()[6] = new System.Drawing.PointF((float)width, (float)size.Height);
        host.GetPathCommands()[7] = new PathCommand(Shape.PathType.EllipticalQuadrantX, 1);
        host.GetVertices()[7] = new System.Drawing.PointF(0f, (float)(size.Height - height));
        host.GetPathCommands()[8] = new PathCommand(Shape.PathType.Close, 1);
        host.GetPathCommands()[9] = new PathCommand(Shape.PathType.End, 0);
    }
    /// <summary>
    /// A formula handle value indexes the table three places lower than the number it stores.
    /// Unlike ResolveValue, nothing here checks for a missing table.
    /// </summary>
    private static float ResolveHandleValue(GeometryValue value, int[] values)
    {
        float result;
        if (value.IsFormula())
        {
            result = (float)values[value.GetValue() - 3];
        }
        else
        {
            result = (float)value.GetValue();
        }
        return result;
    }
    /// <summary>
    /// Returns the table entry for a formula value when a table exists, returns 0 for a formula
    /// value when no table exists, and otherwise returns the literal number.
    /// </summary>
    private static float ResolveValue(GeometryValue value, int[] values)
    {
        float num;
        if (values != null && value.IsFormula())
        {
            num = (float)values[value.GetValue()];
        }
        else
        {
            if (value.IsFormula())
            {
                num = 0f;
            }
            else
            {
                num = (float)value.GetValue();
            }
        }
        return num;
    }
    /// <summary>
    /// Evaluates the formulas in array order and stores each result in the slot with the same
    /// index. A reference can therefore use only an earlier result: any slot not yet computed still
    /// holds 0 from array initialisation. Returns null when the shape has no adjustments, and any
    /// operation without a case throws.
    /// </summary>
    internal static int[] EvaluateFormulas(ShapeObject2 shape)
    {
        AdjustmentValue[] formulas = shape.GetAdjustments();
        if (formulas == null || formulas.Length == 0)
        {
            return null;
        }
        int[] values = new int[formulas.Length];
        int index = 0;
        foreach (AdjustmentValue formula in formulas)
        {
            // Each of the three parameters is either a literal or an id that ResolveArgument maps
            // to an earlier result or to a property of the shape.
            int first = formula.IsParam1Reference() ? ResolveArgument(shape, values, formula.Param1) : formula.Param1;
            int second = formula.IsParam2Reference() ? ResolveArgument(shape, values, formula.Param2) : formula.Param2;
            int third = formula.IsParam3Reference() ? ResolveArgument(shape, values, formula.Param3) : formula.Param3;
            int value;
            switch (formula.Operation)
            {
                // Example: parameters 10, 5 and 3 give 10 + 5 - 3 = 12.
                case Shape.Operation.Sum:
                    value = first + second - third;
                    break;
                case Shape.Operation.Prod:
                    value = first * second;
                    // A third parameter of 0 skips the division, so the result is the plain
                    // product. The division is an integer division, so 7 * 3 / 2 gives 10.
                    if (third != 0)
                    {
                        value /= third;
                    }
                    break;
                case Shape.Operation.Mid:
                    value = (first + second) / 2;
                    break;
                case Shape.Operation.Abs:
                    value = Math.Abs(first);
                    break;
                case Shape.Operation.Min:
                    value = Math.Min(first, second);
                    break;
                case Shape.Operation.Max:
                    value = Math.Max(first, second);
                    break;
                case Shape.Operation.If:
                    // Only a strictly positive first parameter selects the second; zero and
                    // negative values select the third.
                    value = (first > 0) ? second : third;
                    break;
                case Shape.Operation.Mod:
                    value = (int)Math.Sqrt((double)(first * first + second * second + third * third));
                    break;
                case Shape.Operation.Atan2:
                    // Angles are stored in units of 1/65536 degree: the atan2 result in degrees is
                    // multiplied by 65536 and then truncated to an int.
                    value = (int)(MathUtil.ToDegrees(Math.Atan2((double)second, (double)first)) * 65536.0);
                    break;
                case Shape.Operation.Sin:
                    // The second parameter is an angle in 1/65536 degree that is converted to
                    // radians before the sine, and the result is scaled by the first parameter.
                    // Example: 100 and 30 * 65536 give (int)(100 * 0.5) = 50.
                    value = (int)(first * Math.Sin(MathUtil.ToRadians((double)(second / 65536f))));
                    break;
                case Shape.Operation.Cos:
                    value = (int)(first * Math.Cos(MathUtil.ToRadians((double)(second / 65536f))));
                    break;
                case Shape.Operation.Tan:
                    value = (int)(first * Math.Tan(MathUtil.ToRadians((double)(second / 65536f))));
                    break;
                case Shape.Operation.SinAtan2:
                    // This case and the next work in radians from atan2 directly, with no
                    // fixed-point angle conversion.
                    value = (int)(first * Math.Sin(Math.Atan2((double)third, (double)second)));
                    break;
                case Shape.Operation.CosAtan2:
                    value = (int)(first * Math.Cos(Math.Atan2((double)third, (double)second)));
                    break;
                case Shape.Operation.Sqrt:
                    value = (int)Math.Floor(Math.Sqrt((double)first));
                    break;
                case Shape.Operation.SumAngle:
                    // Only the second and third parameters are scaled by 65536, so the first is
                    // taken as already being in fixed-point angle units.
                    value = first + second * 65536 - third * 65536;
                    break;
                case Shape.Operation.Ellipse:
                    // Example: parameters 3, 5 and 10 give 10 * sqrt(1 - 0.36) = 8.
                    value = (int)(third * Math.Sqrt(1.0 - Math.Pow((double)first / (double)second, 2.0)));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Writing the result before the next formula runs is what lets later formulas
            // reference it.
            values[index++] = value;
        }
        return values;
    }
    /// <summary>
    /// Ids from 1024 to 1151 refer to earlier formula results, in slot id - 1024. The other known
    /// ids read geometry or properties from the shape, and an unknown id throws.
    /// </summary>
    private static int ResolveArgument(ShapeObject2 shape, int[] values, int id)
    {
        int result;
        if (id >= 1024 && id <= 1151)
        {
            result = values[id - 1024];
        }
        else
        {
            switch (id)
            {
                case 320:
                    // The centre uses integer division, so an odd width of 101 at left 0 gives 50.
                    result = shape.GetLeft() + shape.GetWidth() / 2;
                    break;
                case 321:
                    result = shape.GetTop() + shape.GetHeight() / 2;
                    break;
                case 322:
                    result = shape.GetWidth();
                    break;
                case 323:
                    result = shape.GetHeight();
                    break;
                case 327:
                    // Ids 327 to 334 map in order to adjust values 1 to 8.
                    result = shape.ResolvePropertyId(1);
                    break;
                case 328:
                    result = shape.ResolvePropertyId(2);
                    break;
                case 329:
                    result = shape.ResolvePropertyId(3);
                    break;
                case 330:
                    result = shape.ResolvePropertyId(4);
                    break;
                case 331:
                    result = shape.ResolvePropertyId(5);
                    break;
                case 332:
                    result = shape.ResolvePropertyId(6);
                    break;
                case 333:
                    result = shape.ResolvePropertyId(7);
                    break;
                case 334:
                    result = shape.ResolvePropertyId(8);
                    break;
                case 339:
                    result = shape.GetZOrder();
                    break;
                case 340:
                    result = shape.GetRelativeIndex();
                    break;
                case 508:
                    // The boolean becomes 1 or 0 so that it can take part in integer formulas such
                    // as If.
                    result = shape.GetUseRelativeSize() ? 1 : 0;
                    break;
                case 1271:
                    // These ids convert the shape's rotation and its size in points into other
                    // units through the converters, truncating where a cast to int is shown.
                    result = (int)UnitConverter.ToEmus((int)shape.GetRotation());
                    break;
                case 1272:
                    result = (int)SingleConverter.ToPixels(shape.GetWidthInPoints());
                    break;
                case 1273:
                    result = (int)SingleConverter.ToPixels(shape.GetHeightInPoints());
                    break;
                case 1276:
                    result = UnitConverter.ToEmus(shape.GetWidthInPoints());
                    break;
                case 1277:
                    result = UnitConverter.ToEmus(shape.GetHeightInPoints());
                    break;
                case 1278:
                    result = UnitConverter.ToEmus(shape.GetWidthInPoints() * 0.5);
                    break;
                case 1279:
                    result = UnitConverter.ToEmus(shape.GetHeightInPoints() * 0.5);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("", string.Format("", id));
            }
        }
        return result;
    }
}
