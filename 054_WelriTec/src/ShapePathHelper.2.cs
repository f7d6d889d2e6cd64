/// <summary>
/// Computes a shape's drawing geometry from its formulas, vertices and text box rectangles, and
/// hands the results to a GameContext through qih. RebuildShapePath first evaluates the shape's
/// formulas into an int array, then uses that array both to turn the vertices into points and to
/// pick or interpolate the text bounds, and finally builds the path segments and points. Rectangle,
/// RoundRectangle, Ellipse and Line get fixed templates sized to CoordSize, while every other type
/// passes the shape's own SegmentInfo and the computed vertex points. Formulas are evaluated in
/// list order, so a formula can reference only results computed before it.
/// </summary>
internal class ShapePathHelper {
    /// <summary>
    /// Throws ArgumentNullException when qix() returns null. The formula values are computed first
    /// because ToPoints and GetTextBounds both read them. The text bounds are passed to qih before
    /// BuildPath runs, and the Ellipse branch then passes a second rectangle from
    /// GetEllipseTextBounds.
    /// </summary>
    internal static void RebuildShapePath(GameContext context) {
        if (context.qix() == null) {
            throw new System.ArgumentNullException();
        }
        WelriTec.Fields.ShapeObject shape = context.qix();
        // Null when the shape has no formulas; ToPoints then uses raw Levels, and ResolveValue
        // maps marked coordinates to 0.
        int[] values = EvaluateFormulas(shape);
        PathPoint2[] vertices = shape.Vertices;
        System.Drawing.PointF[] points = ToPoints(vertices, values);
        context.qih(GetTextBounds(shape, values));
        BuildPath(context, points);
    }

    /// <summary>
    /// Passes no formula values, so every coordinate, marked or not, is taken literally from its
    /// Level.
    /// </summary>
    internal static System.Drawing.PointF[] ToPoints(PathPoint2[] vertices) {
        return ToPoints(vertices, (int[])null);
    }

    /// <summary>
    /// A marked coordinate's Level is used as an index into values, and an unmarked one is used as
    /// the coordinate itself. Example: with values [10, 20, 30], a marked x with Level 2 becomes
    /// 30, while an unmarked x with Level 2 stays 2. A null vertex array yields null, and an empty
    /// one yields an empty array.
    /// </summary>
    private static System.Drawing.PointF[] ToPoints(PathPoint2[] vertices, int[] values) {
        if (vertices == null) {
            return null;
        }
        System.Drawing.PointF[] points = new System.Drawing.PointF[vertices.Length];
        for (int i = 0; i < vertices.Length; i++) {
            PathPoint2 vertex = vertices[i];
            int x = vertex.ysl().Level;
            int y = vertex.ysm().Level;
            if (values != null) {
                if (vertex.ysl().IsMarked) {
                    x = values[vertex.ysl().Level];
                }
                if (vertex.ysm().IsMarked) {
                    y = values[vertex.ysm().Level];
                }
            }
            points[i] = new System.Drawing.PointF((float)x, (float)y);
        }
        return points;
    }

    /// <summary>
    /// TextBoxRects must be non-null because Length is read directly. One rectangle is used as is.
    /// With two, the first is used for horizontal flow and the second otherwise. Three or six are
    /// interpolated. Any other count, including zero, gives the whole coordinate space starting at
    /// (0, 0), ignoring the coordinate origin.
    /// </summary>
    internal static System.Drawing.RectangleF GetTextBounds(WelriTec.Fields.ShapeObject shape, int[] values) {
        bool horizontal = IsHorizontalFlow(shape);
        TextBoxRect[] rects = shape.TextBoxRects;
        int count = rects.Length;
        switch (count) {
            case 1:
                return ToRectangle(rects[0], values);
            case 2:
                if (horizontal) {
                    return ToRectangle(rects[0], values);
                }
                return ToRectangle(rects[1], values);
            case 3:
            case 6:
                return GetInterpolatedTextBounds(shape, rects, values);
            default:
                return new System.Drawing.RectangleF(0f, 0f, (float)shape.CoordSizeWidth, (float)shape.CoordSizeHeight);
        }
    }

    /// <summary>
    /// Six rectangles form two triples: horizontal flow uses indices 0 to 2, and any other flow
    /// uses 3 to 5. Without handles, the triple's first rectangle is returned. Otherwise the value
    /// from shape.rb(1) is placed within the range given by the first handle, using ucp/ucq when
    /// ucl is an Adjustment with cvo() zero and ucr/ucs otherwise.
    /// </summary>
    private static System.Drawing.RectangleF GetInterpolatedTextBounds(WelriTec.Fields.ShapeObject shape, TextBoxRect[] rects, int[] values) {
        int offset = 0;
        if (rects.Length == 6 && !IsHorizontalFlow(shape)) {
            offset = 3;
        }
        if (shape.Handles == null || shape.Handles.Length == 0) {
            return ToRectangle(rects[offset], values);
        }
        FormulaState handle = shape.Handles[0];
        int position = shape.rb(1);
        float start;
        float end;
        if (handle.ucl.cvn() == FillMode.Adjustment && handle.ucl.cvo() == 0) {
            start = ResolveHandleValue(handle.ucp, values);
            end = ResolveHandleValue(handle.ucq, values);
        } else {
            start = ResolveHandleValue(handle.ucr, values);
            end = ResolveHandleValue(handle.ucs, values);
        }
        // Splits the handle range in half: the lower half blends the triple's first and second
        // rectangles, and the upper half blends its second and third.
        float middle = start + (float)((float)(end - start) / 2f);
        if (position < middle) {
            System.Drawing.RectangleF first = ToRectangle(rects[offset], values);
            System.Drawing.RectangleF second = ToRectangle(rects[offset + 1], values);
            // Example: with start 0, end 21600 and position 5400, middle is 10800 and the ratio is
            // 5400 / 10800 = 0.5, halfway between the first and second rectangles.
            float ratio = GetRatio(start, middle, (float)position);
            return Interpolate(first, second, ratio);
        }
        System.Drawing.RectangleF lower = ToRectangle(rects[offset + 1], values);
        System.Drawing.RectangleF upper = ToRectangle(rects[offset + 2], values);
        // Example: with position 16200 and the same range, the ratio is (16200 - 10800) / (21600 -
        // 10800) = 0.5, halfway between the second and third rectangles.
        float upperRatio = GetRatio(middle, end, position - middle);
        return Interpolate(lower, upper, upperRatio);
    }

    /// <summary>
    /// Only Horizontal and HorizontalIdeographic count as horizontal; every other flow takes the
    /// vertical choices in GetTextBounds and GetInterpolatedTextBounds.
    /// </summary>
    private static bool IsHorizontalFlow(WelriTec.Fields.ShapeObject shape) {
        return shape.TextBox.aeka() == WelriTec.Fields.Shape.LayoutFlow.Horizontal || shape.TextBox.aeka() == WelriTec.Fields.Shape.LayoutFlow.HorizontalIdeographic;
    }

    /// <summary>
    /// Divides the distance by the span; equal start and end give an infinite or NaN ratio under
    /// float division.
    /// </summary>
    private static float GetRatio(float start, float end, float distance) {
        return distance / (float)(end - start);
    }

    /// <summary>
    /// Blends the edges (left, top, right, bottom) instead of the sizes, then turns them back into
    /// width and height. Example: from X 0 and Right 100 to X 50 and Right 150 at ratio 0.5 gives X
    /// 25, Right 125 and width 100.
    /// </summary>
    private static System.Drawing.RectangleF Interpolate(System.Drawing.RectangleF from, System.Drawing.RectangleF to, float ratio) {
        float x = Interpolate(from.X, to.X, ratio);
        float y = Interpolate(from.Y, to.Y, ratio);
        float width = Interpolate(from.Right, to.Right, ratio) - x;
        float height = Interpolate(from.Bottom, to.Bottom, ratio) - y;
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Linear blend that is not clamped: ratio 0 gives from, 1 gives to, and values outside 0 to 1
    /// extrapolate.
    /// </summary>
    private static float Interpolate(float from, float to, float ratio) {
        return from + (float)((float)(to - from) * ratio);
    }

    /// <summary>
    /// The four TextBoxRect values are treated as left, top, right and bottom, so width and height
    /// come from subtracting left and top.
    /// </summary>
    private static System.Drawing.RectangleF ToRectangle(TextBoxRect rect, int[] values) {
        float left = ResolveValue(rect.cvf, values);
        float top = ResolveValue(rect.cvg, values);
        float width = ResolveValue(rect.cvh, values) - left;
        float height = ResolveValue(rect.cvi, values) - top;
        return new System.Drawing.RectangleF(left, top, width, height);
    }

    /// <summary>
    /// RoundRectangle with a zero rb(1) falls back to the plain rectangle. Line is tested inside
    /// the default branch. Every remaining type uses the shape's SegmentInfo and the points
    /// computed from its vertices.
    /// </summary>
    private static void BuildPath(GameContext context, System.Drawing.PointF[] points) {
        WelriTec.Documents.ShapeType shapeType = context.qix().ShapeType;
        switch (shapeType) {
            case WelriTec.Documents.ShapeType.Rectangle:
                BuildRectangle(context);
                break;
            case WelriTec.Documents.ShapeType.RoundRectangle:
                System.Drawing.Size coordSize = context.qix().CoordSize;
                int radius = context.qix().rb(1);
                if (radius == 0) {
                    BuildRectangle(context);
                    break;
                }
                BuildRoundRectangle(context, radius, coordSize);
                break;
            case WelriTec.Documents.ShapeType.Ellipse:
                context.qih(BuildEllipse(context));
                break;
            default:
                if (shapeType == WelriTec.Documents.ShapeType.Line) {
                    BuildLine(context);
                    break;
                }
                context.qih(context.qix().SegmentInfo);
                context.qih(points);
                break;
        }
    }

    /// <summary>
    /// Builds a closed four-corner outline running from (0, 0) to (Width, 0), (Width, Height) and
    /// (0, Height). It uses three segments: MoveTo, a LineTo built with argument 3, and Close.
    /// </summary>
    private static void BuildRectangle(GameContext context) {
        System.Drawing.Size size = context.qix().CoordSize;
        context.qih(new PathSegment[3]);
        context.qin()[0] = new PathSegment(PathSegmentType.MoveTo, 0);
        context.qin()[1] = new PathSegment(PathSegmentType.LineTo, 3);
        context.qih(new System.Drawing.PointF[4] {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        context.qio()[0] = new System.Drawing.PointF(0f, 0f);
        context.qio()[1] = new System.Drawing.PointF((float)size.Width, 0f);
        context.qio()[2] = new System.Drawing.PointF((float)size.Width, (float)size.Height);
        context.qio()[3] = new System.Drawing.PointF(0f, (float)size.Height);
        context.qin()[2] = new PathSegment(PathSegmentType.Close, 0);
    }

    /// <summary>
    /// Point 0 is left as PointF.Empty, so the line runs from (0, 0) to the far corner (Width,
    /// Height).
    /// </summary>
    private static void BuildLine(GameContext context) {
        System.Drawing.Size size = context.qix().CoordSize;
        context.qih(new PathSegment[2]);
        context.qin()[0] = new PathSegment(PathSegmentType.MoveTo, 0);
        context.qin()[1] = new PathSegment(PathSegmentType.LineTo, 1);
        context.qih(new System.Drawing.PointF[2] {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        context.qio()[1] = new System.Drawing.PointF((float)size.Width, (float)size.Height);
    }

    /// <summary>
    /// Writes one AngleEllipse segment and three points. The first two points are both half the
    /// coordinate size, and the third is a fixed constant pair. It then writes a Close segment and
    /// returns the ellipse's own text rectangle, which the caller passes to qih.
    /// </summary>
    private static System.Drawing.RectangleF BuildEllipse(GameContext context) {
        System.Drawing.Size size = context.qix().CoordSize;
        context.qih(new PathSegment[2]);
        context.qin()[0] = new PathSegment(PathSegmentType.AngleEllipse, 3);
        context.qih(new System.Drawing.PointF[3] {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        float halfWidth = size.Width * 0.5f;
        float halfHeight = size.Height * 0.5f;
        context.qio()[0] = new System.Drawing.PointF(halfWidth, halfHeight);
        context.qio()[1] = new System.Drawing.PointF(halfWidth, halfHeight);
        context.qio()[2] = new System.Drawing.PointF(0f, -2.359296e7f);
        context.qin()[1] = new PathSegment(PathSegmentType.Close, 0);
        return GetEllipseTextBounds(size);
    }

    /// <summary>
    /// Intersects the ellipse with its diagonal of slope Height / Width through the centre, where x
    /// = sqrt(a²b² / (b² + k²a²)), and returns the rectangle spanned by the two intersection
    /// points. Example: for 200 by 100, a = 100, b = 50 and k = 0.5, so x = sqrt(25,000,000 / 5000)
    /// ≈ 70.71 and y ≈ 35.36. The result has its top left at about (29.29, 14.64) and a size of
    /// about 141.42 by 70.71.
    /// </summary>
    private static System.Drawing.RectangleF GetEllipseTextBounds(System.Drawing.Size size) {
        float slope = (float)size.Height / (float)size.Width;
        float radiusX = size.Width * 0.5f;
        float radiusY = size.Height * 0.5f;
        float radiusYSquared = radiusY * radiusY;
        float radiusXSquared = radiusX * radiusX;
        float x = (float)System.Math.Sqrt((double)((float)(radiusXSquared * radiusYSquared) / (float)(radiusYSquared + (float)((float)(slope * slope) * radiusXSquared))));
        float y = slope * x;
        float negativeX = -x;
        float negativeY = slope * negativeX;
        System.Drawing.PointF topLeft = new System.Drawing.PointF(negativeX + radiusX, negativeY + radiusY);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(x + radiusX, y + radiusY);
        System.Drawing.SizeF extent = new System.Drawing.SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        return new System.Drawing.RectangleF(topLeft, extent);
    }

    /// <summary>
    /// The radius is kept on one axis and scaled on the other by the ratio of qiz()'s shorter side
    /// to its longer side. The outline starts on the left edge at cornerY and runs clockwise,
    /// alternating between a quadrant segment to the next edge and a straight segment along that
    /// edge. It ends with Close and End, giving ten segments over eight points.
    /// </summary>
    private static void BuildRoundRectangle(GameContext context, int radius, System.Drawing.Size size) {
        int cornerX;
        int cornerY;
        if (context.qiz().Width > context.qiz().Height) {
            cornerY = radius;
            cornerX = (int)(context.qiz().Height / context.qiz().Width * radius);
        } else {
            cornerX = radius;
            cornerY = (int)(context.qiz().Width / context.qiz().Height * radius);
        }
        context.qih(new PathSegment[10]);
        context.qih(new System.Drawing.PointF[8] {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        });
        context.qin()[0] = new PathSegment(PathSegmentType.MoveTo, 0);
        context.qio()[0] = new System.Drawing.PointF(0f, (float)cornerY);
        context.qin()[1] = new PathSegment(PathSegmentType.EllipticalQuadrantY, 1);
        context.qio()[1] = new System.Drawing.PointF((float)cornerX, 0f);
        context.qin()[2] = new PathSegment(PathSegmentType.LineTo, 1);
        context.qio()[2] = new System.Drawing.PointF((float)(size.Width - cornerX), 0f);
        context.qin()[3] = new PathSegment(PathSegmentType.EllipticalQuadrantX, 1);
        context.qio()[3] = new System.Drawing.PointF((float)size.Width, (float)cornerY);
        context.qin()[4] = new PathSegment(PathSegmentType.LineTo, 1);
        context.qio()[4] = new System.Drawing.PointF((float)size.Width, (float)(size.Height - cornerY));
        context.qin()[5] = new PathSegment(PathSegmentType.EllipticalQuadrantY, 1);
        context.qio()[5] = new System.Drawing.PointF((float)(size.Width - cornerX), (float)size.Height);
        context.qin()[6] = new PathSegment(PathSegmentType.LineTo, 1);
        context.qio()[6] = new System.Drawing.PointF((float)cornerX, (float)size.Height);
        context.qin()[7] = new PathSegment(PathSegmentType.EllipticalQuadrantX, 1);
        context.qio()[7] = new System.Drawing.PointF(0f, (float)(size.Height - cornerY));
        context.qin()[8] = new PathSegment(PathSegmentType.Close, 1);
        context.qin()[9] = new PathSegment(PathSegmentType.End, 0);
    }

    /// <summary>
    /// A marked handle value indexes values at Level - 3, so values must be non-null in that case;
    /// an unmarked value is its Level.
    /// </summary>
    private static float ResolveHandleValue(TitledValue value, int[] values) {
        return value.IsMarked ? values[value.Level - 3] : value.Level;
    }

    /// <summary>
    /// Unlike ResolveHandleValue, a marked value indexes values at Level directly and becomes 0
    /// when there are no formula values.
    /// </summary>
    private static float ResolveValue(TitledValue value, int[] values) {
        return value.IsMarked ? (values != null ? values[value.Level] : 0) : value.Level;
    }

    /// <summary>
    /// Returns null when the shape has no formulas. Each formula has three operands, and each is
    /// replaced by EvaluateOperand when its flag (kcv, kcw or kcx) is set. Results are stored by
    /// position, so a reference to the formula itself or to a later one reads 0 from the freshly
    /// zeroed array. Arithmetic is in int and truncates toward zero.
    /// </summary>
    internal static int[] EvaluateFormulas(WelriTec.Fields.ShapeObject shape) {
        BorderSpec2[] formulas = shape.Formulas;
        if (formulas == null || formulas.Length == 0) {
            return null;
        }
        int[] values = new int[formulas.Length];
        for (int i = 0; i < formulas.Length; i++) {
            BorderSpec2 formula = formulas[i];
            int first = formula.kcs;
            if (formula.kcv()) {
                first = EvaluateOperand(shape, values, formula.kcs);
            }
            int second = formula.kct;
            if (formula.kcw()) {
                second = EvaluateOperand(shape, values, formula.kct);
            }
            int third = formula.kcu;
            if (formula.kcx()) {
                third = EvaluateOperand(shape, values, formula.kcu);
            }
            FormulaOperation operation = formula.kcq;
            int result;
            switch (operation) {
                case FormulaOperation.Sum:
                    // Example: with operands 21600, 100 and 600, the Sum result is 21100.
                    result = first + second - third;
                    break;
                case FormulaOperation.Product:
                    // Dividing only when the third operand is non-zero turns a zero divisor into a
                    // plain product. Example: 7, 3 and 2 give 21 / 2 = 10.
                    result = first * second;
                    if (third != 0) {
                        result /= third;
                    }
                    break;
                case FormulaOperation.Mid:
                    result = (first + second) / 2;
                    break;
                case FormulaOperation.Abs:
                    result = System.Math.Abs(first);
                    break;
                case FormulaOperation.Min:
                    result = System.Math.Min(first, second);
                    break;
                case FormulaOperation.Max:
                    result = System.Math.Max(first, second);
                    break;
                case FormulaOperation.If:
                    result = first > 0 ? second : third;
                    break;
                case FormulaOperation.Mod:
                    // Truncated length of the vector made of the three operands; for 3, 4 and 0
                    // the result is 5.
                    result = (int)System.Math.Sqrt((double)(first * first + second * second + third * third));
                    break;
                case FormulaOperation.Atan2:
                    // The angle from AngleMath.ahcy is scaled by 65536, giving a fixed-point
                    // result with 16 fractional bits.
                    result = (int)(AngleMath.ahcy(System.Math.Atan2((double)second, (double)first)) * 65536d);
                    break;
                case FormulaOperation.Sin:
                    // The second operand is read as a fixed-point angle with 16 fractional bits,
                    // divided by 65536 before AngleMath.ahcx; Cos and Tan below do the same.
                    result = (int)(first * System.Math.Sin(AngleMath.ahcx(second / 65536f)));
                    break;
                case FormulaOperation.Cos:
                    result = (int)(first * System.Math.Cos(AngleMath.ahcx(second / 65536f)));
                    break;
                case FormulaOperation.CosAtan2:
                    result = (int)(first * System.Math.Cos(System.Math.Atan2((double)third, (double)second)));
                    break;
                case FormulaOperation.SinAtan2:
                    result = (int)(first * System.Math.Sin(System.Math.Atan2((double)third, (double)second)));
                    break;
                case FormulaOperation.Sqrt:
                    result = (int)System.Math.Floor(System.Math.Sqrt((double)first));
                    break;
                case FormulaOperation.SumAngle:
                    // Only the second and third operands are scaled by 65536; the first is added
                    // as already scaled.
                    result = first + second * 65536 - third * 65536;
                    break;
                case FormulaOperation.Ellipse:
                    // Computes third · sqrt(1 - (first / second)²); for 0, any non-zero second and
                    // 100, the result is 100.
                    result = (int)(third * System.Math.Sqrt(1d - System.Math.Pow((double)first / (double)second, 2d)));
                    break;
                case FormulaOperation.Tan:
                    result = (int)(first * System.Math.Tan(AngleMath.ahcx(second / 65536f)));
                    break;
                default:
                    // Any operation not listed aborts evaluation of the whole formula list.
                    throw new System.ArgumentOutOfRangeException();
            }
            values[i] = result;
        }
        return values;
    }

    /// <summary>
    /// Operands 1024 to 1151 read earlier formula results at operand - 1024, which throws when the
    /// formula list is shorter. The remaining codes map to shape properties, and any unlisted code
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private static int EvaluateOperand(WelriTec.Fields.ShapeObject shape, int[] values, int operand) {
        int keyIndex = 17;
        if (operand >= 1024 && operand <= 1151) {
            return values[operand - 1024];
        }
        switch (operand) {
            case 320:
                // Centre of the coordinate space; for origin 0 and width 21600 the result is
                // 10800.
                return shape.CoordOriginX + shape.CoordSizeWidth / 2;
            case 321:
                return shape.CoordOriginY + shape.CoordSizeHeight / 2;
            case 322:
                return shape.CoordSizeWidth;
            case 323:
                return shape.CoordSizeHeight;
            case 327:
                return shape.rb(1);
            case 328:
                return shape.rb(2);
            case 329:
                return shape.rb(3);
            case 330:
                return shape.rb(4);
            case 331:
                return shape.rb(5);
            case 332:
                return shape.rb(6);
            case 333:
                return shape.rb(7);
            case 334:
                return shape.rb(8);
            case 339:
                return shape.LimoX;
            case 340:
                return shape.LimoY;
            case 508:
                // Becomes 1 when the shape is stroked and 0 otherwise, so an If formula can branch
                // on it.
                return shape.IsStroked ? 1 : 0;
            case 1271:
                // Codes 1271 to 1279 convert the line width, the shape's size or its half-size
                // through the unit converters before truncating to int.
                return (int)UnitConverter2.abpn((int)shape.LineWidth);
            case 1272:
                return (int)LengthConverter.lno(shape.Width);
            case 1273:
                return (int)LengthConverter.lno(shape.Height);
            case 1276:
                return UnitConverter2.abpo(shape.Width);
            case 1277:
                return UnitConverter2.abpo(shape.Height);
            case 1278:
                return UnitConverter2.abpo(shape.Width * 0.5);
            case 1279:
                return UnitConverter2.abpo(shape.Height * 0.5);
        }
        throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", keyIndex), string.Format(WelriTec.BookmarkStart.b("", keyIndex), (object)operand));
    }
}
