/// <summary>
/// Builds Shape objects that run from start toward end along one axis: straight segments, zigzag
/// brackets, double-zigzag forks and coils. Each shape gets a LineStyle, one or more Figures
/// holding PointData as a flat x,y array, and a bounds rectangle from AddBounds. GetLength measures
/// only along the chosen axis, so end's other coordinate is ignored and the length keeps its sign.
/// Point counts come from that length, and CreateCoil spaces its loops with the repeating steps
/// from NextStep.
/// </summary>
internal class ShapeFactory
{
    internal static Shape CreateSegment(System.Drawing.PointF start, System.Drawing.PointF end, float width, ShapeMode mode)
    {
        // Packs width and mode into a LineStyle, then delegates.
        return CreateSegmentFromStroke(start, end, new LineStyle(mode, width));
    }

    internal static Shape CreateSegmentFromStroke(System.Drawing.PointF start, System.Drawing.PointF end, LineStyle style)
    {
        Shape shape = Shape.CreateLine(start, end);
        shape.SetStyle(style);
        return shape;
    }

    internal static Shape CreateBracket(System.Drawing.PointF start, System.Drawing.PointF end, float size, ShapeMode mode, bool horizontal)
    {
        Shape shape = new Shape(new LineStyle(mode));
        float length = GetLength(start, end, horizontal);
        ((IFigureContainer)shape).Add((IDrawable)CreateZigzag(start, length, size, horizontal));
        // The bounds band is 1.5 units thicker than the zigzag's size.
        AddBounds(shape, start, length, size + 1.5f, horizontal);
        return shape;
    }

    /// <summary>
    /// Two zigzags of half size sit a quarter size either side of the axis, so together they cover
    /// about the same band as one bracket.
    /// </summary>
    internal static Shape CreateFork(System.Drawing.PointF start, System.Drawing.PointF end, float size, ShapeMode mode, bool horizontal)
    {
        Shape shape = new Shape(new LineStyle(mode));
        float length = GetLength(start, end, horizontal);
        System.Drawing.PointF firstOrigin;
        System.Drawing.PointF secondOrigin;
        if (horizontal)
        {
            firstOrigin = new System.Drawing.PointF(start.X, start.Y - (float)(size * 0.25f));
            secondOrigin = new System.Drawing.PointF(start.X, start.Y + (float)(size * 0.25f));
        }
        else
        {
            firstOrigin = new System.Drawing.PointF(start.X - (float)(size * 0.25f), start.Y);
            secondOrigin = new System.Drawing.PointF(start.X + (float)(size * 0.25f), start.Y);
        }
        ((IFigureContainer)shape).Add((IDrawable)CreateZigzag(firstOrigin, length, size * 0.5f, horizontal));
        ((IFigureContainer)shape).Add((IDrawable)CreateZigzag(secondOrigin, length, size * 0.5f, horizontal));
        AddBounds(shape, start, length, size + 1.5f, horizontal);
        return shape;
    }

    private static Figure CreateZigzag(System.Drawing.PointF origin, float length, float step, bool horizontal)
    {
        Figure figure = new Figure();
        // One point per whole step plus two; length 10 and step 4 give (int)2.5 + 2 = 4 points. A
        // length of -10 gives -2 + 2 = 0, and Max keeps at least the origin point.
        int count = System.Math.Max((int)(length / step) + 2, 1);
        float[] points = new float[count * 2];
        points[0] = origin.X;
        points[1] = origin.Y;
        if (horizontal)
        {
            for (int i = 0; i < count - 1; i++)
            {
                // Point i+1 lies at origin + i*step + step/2 along the axis; the side comes from
                // RangeCheck.Check(i). The origin itself stays on the axis.
                points[i * 2 + 2] = (float)(origin.X + (float)(i * step)) + (float)(step / 2f);
                if (RangeCheck.Check((long)i))
                {
                    points[i * 2 + 3] = origin.Y + (float)(step / 2f);
                }
                else
                {
                    points[i * 2 + 3] = origin.Y - (float)(step / 2f);
                }
            }
        }
        else
        {
            for (int j = 0; j < count - 1; j++)
            {
                if (RangeCheck.Check((long)j))
                {
                    points[j * 2 + 2] = origin.X + (float)(step / 2f);
                }
                else
                {
                    points[j * 2 + 2] = origin.X - (float)(step / 2f);
                }
                points[j * 2 + 3] = (float)(origin.Y + (float)(j * step)) + (float)(step / 2f);
            }
        }
        PointData pointData = new PointData(points);
        ((IFigureContainer)figure).Add((IDrawable)pointData);
        return figure;
    }

    /// <summary>
    /// The coil starts one width (size + 3) before start along the axis, so its point count covers
    /// length plus two widths; length 10 and size 1 give width 4, total 18 and (int)36 + 1 = 37
    /// points.
    /// </summary>
    internal static Shape CreateCoil(System.Drawing.PointF start, System.Drawing.PointF end, float size, ShapeMode mode, bool horizontal)
    {
        Shape shape = new Shape(new LineStyle(mode));
        float width = size + 3f;
        System.Drawing.PointF origin;
        if (horizontal)
        {
            origin = new System.Drawing.PointF(start.X - width, start.Y + (float)(width / 2f));
        }
        else
        {
            origin = new System.Drawing.PointF(start.X + (float)(width / 2f), start.Y - width);
        }
        Figure figure = new Figure();
        ((IFigureContainer)shape).Add((IDrawable)figure);
        float length = GetLength(start, end, horizontal);
        float total = length + (float)(width * 2f);
        int count = System.Math.Max((int)(total * 2f) + 1, 1);
        float[] points = new float[count * 2];
        points[0] = origin.X;
        points[1] = origin.Y;
        int counter = 0;
        if (horizontal)
        {
            float left = origin.X;
            float right = left + width;
            for (int i = 0; i < count - 1; i++)
            {
                // Bit 1 of i picks the side: i = 0,1 lie on the near edge and 2,3 on the far edge.
                // On each odd i, the active edge moves by NextStep and the other edge stays one
                // width away, which turns each group of four points into one loop.
                if ((i & 2) == 2)
                {
                    if ((i & 1) == 1)
                    {
                        right += NextStep(ref counter);
                        left = right - width;
                    }
                    points[i * 2 + 2] = right;
                    points[i * 2 + 3] = start.Y - (float)(width / 2f);
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        left += NextStep(ref counter);
                        right = left + width;
                    }
                    points[i * 2 + 2] = left;
                    points[i * 2 + 3] = start.Y + (float)(width / 2f);
                }
            }
        }
        else
        {
            float top = origin.Y;
            float bottom = top + width;
            for (int i = 0; i < count - 1; i++)
            {
                if ((i & 2) == 2)
                {
                    if ((i & 1) == 1)
                    {
                        bottom += NextStep(ref counter);
                        top = bottom - width;
                    }
                    points[i * 2 + 2] = start.X - (float)(width / 2f);
                    points[i * 2 + 3] = bottom;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        top += NextStep(ref counter);
                        bottom = top + width;
                    }
                    points[i * 2 + 2] = start.X + (float)(width / 2f);
                    points[i * 2 + 3] = top;
                }
            }
        }
        PointData pointData = new PointData(points);
        ((IFigureContainer)figure).Add((IDrawable)pointData);
        // The coil's bounds use size alone, not the wider loop width.
        AddBounds(shape, start, length, size, horizontal);
        return shape;
    }

    /// <summary>
    /// counter runs 1 to 6 and then resets. Counts 1 to 4 return 0.75, 5 and 6 return 2.25, so
    /// every six calls advance 7.5 units.
    /// </summary>
    private static float NextStep(ref int counter)
    {
        counter++;
        if (counter % 5 == 0)
        {
            return 2.25f;
        }
        if (counter % 6 == 0)
        {
            counter = 0;
            return 2.25f;
        }
        return 0.75f;
    }

    /// <summary>
    /// The rectangle starts at start, runs length along the axis and is centred across it; a
    /// negative length gives a negative width or height.
    /// </summary>
    private static void AddBounds(Shape shape, System.Drawing.PointF start, float length, float thickness, bool horizontal)
    {
        System.Drawing.RectangleF bounds;
        if (horizontal)
        {
            bounds = new System.Drawing.RectangleF(start.X, start.Y - (float)(thickness / 2f), length, thickness);
        }
        else
        {
            bounds = new System.Drawing.RectangleF(start.X - (float)(thickness / 2f), start.Y, thickness, length);
        }
        shape.SetBounds(Shape.CreateRectangle(bounds));
    }

    private static float GetLength(System.Drawing.PointF start, System.Drawing.PointF end, bool horizontal)
    {
        if (horizontal)
        {
            return end.X - start.X;
        }
        return end.Y - start.Y;
    }
}
