/*
 * Builds edge shapes that run from a start point along one axis, horizontal or vertical, toward an
 * end point: a plain edge, a single zigzag, a pair of narrower zigzags, and a stepped polyline.
 * Each shaped variant sets a Highlight of the colour on a new GeometryHelper3, adds one or more
 * ElementGroup lines to it, then adds a rectangle from AddBar laid over the same span. GetLength
 * measures only the coordinate along the chosen axis, so those variants ignore the other
 * coordinate of end. All methods are static and share no state; NextStep keeps its counter in the
 * caller's local variable.
 */
using System.Drawing;
using System.Drawing.Imaging;



internal class EdgeFactory
{
  internal static GeometryHelper3 CreateEdge (PointF start, PointF end, float width, ArgbColor color)
  {
    // Wraps the colour and width into a Highlight and defers to CreateEdgeWithStyle.
    return EdgeFactory.CreateEdgeWithStyle (start, end, new Highlight (color, width));
  }

  internal static GeometryHelper3 CreateEdgeWithStyle (PointF start, PointF end, Highlight highlight)
  {
    GeometryHelper3 edge = GeometryHelper3.__n5ef6fdf32513aa7cd11f72be (start, end);
    // The edge is built from the two points first, and only then is the highlight passed to
    // __n454f63ac30c8322997ef025e on it.
    edge.__n454f63ac30c8322997ef025e (highlight);
    return edge;
  }

  internal static GeometryHelper3 CreateForkedEdge (PointF start, PointF end, float width, ArgbColor color, 
    bool horizontal)
  {
    GeometryHelper3 edge = new GeometryHelper3 (new Highlight (color));
    float length = EdgeFactory.GetLength (start, end, horizontal);
    ((BrushSettings) edge).__n454f63ac30c8322997ef025e ((IShapeElement) EdgeFactory.BuildZigzag (start, length, width, horizontal));
    // The bar is 1.5 wider than the zigzag's width, so it reaches 0.75 past the zigzag's swing of
    // half a width on each side.
    EdgeFactory.AddBar (edge, start, length, width + 1.5f, horizontal);
    return edge;
  }

  internal static GeometryHelper3 CreateSplitEdge (PointF start, PointF end, float width, ArgbColor color, bool horizontal)
  {
    PointF firstStart;
    PointF secondStart;
    // The two zigzags are offset a quarter width to either side of the axis. With width 8 they
    // start 2 either side of start and each uses step 4, so together they cover the same span of 8
    // as one forked zigzag.
    if (!horizontal)
    {
      firstStart = new PointF (start.X - (width * 0.25f), start.Y);
      secondStart = new PointF (start.X + (width * 0.25f), start.Y);
    }
    else
    {
      firstStart = new PointF (start.X, start.Y - (width * 0.25f));
      secondStart = new PointF (start.X, start.Y + (width * 0.25f));
    }
    GeometryHelper3 edge = new GeometryHelper3 (new Highlight (color));
    float length = EdgeFactory.GetLength (start, end, horizontal);
    ((BrushSettings) edge).__n454f63ac30c8322997ef025e ((IShapeElement) EdgeFactory.BuildZigzag (firstStart, length, width * 0.5f, horizontal));
    ((BrushSettings) edge).__n454f63ac30c8322997ef025e ((IShapeElement) EdgeFactory.BuildZigzag (secondStart, length, width * 0.5f, horizontal));
    EdgeFactory.AddBar (edge, start, length, width + 1.5f, horizontal);
    return edge;
  }

  private static ElementGroup BuildZigzag (PointF origin, float length, float step, bool horizontal)
  {
    float stepSize = step;
    ElementGroup group = new ElementGroup ();
    // The two extra points cover the origin pair and rounding. For example, length 10 and step 4
    // give count 4 and eight floats: the origin plus three vertices at 2, 6 and 10 along the axis.
    int count = (int) (length / stepSize) + 2;
    float[] points = new float[count * 2];
    points[0] = origin.X;
    points[1] = origin.Y;
    if (!horizontal)
    {
      for (int index = 0; index < count - 1; ++index)
      {
        // The result of __n5feceb66ffc86f38d952786c for the index picks which side of the axis the
        // vertex falls on, half a step away.
        if (FileHelper.__n5feceb66ffc86f38d952786c ((long) index))
          points[index * 2 + 2] = origin.X + (stepSize / 2f);
        else
          points[index * 2 + 2] = origin.X - (stepSize / 2f);
        points[index * 2 + 3] = (origin.Y + (index * stepSize)) + 
          (stepSize / 2f);
      }
    }
    else
    {
      for (int index = 0; index < count - 1; ++index)
      {
        points[index * 2 + 2] = (origin.X + (index * stepSize)) + 
          (stepSize / 2f);
        if (FileHelper.__n5feceb66ffc86f38d952786c ((long) index))
          points[index * 2 + 3] = origin.Y + (stepSize / 2f);
        else
          points[index * 2 + 3] = origin.Y - (stepSize / 2f);
      }
    }
    Line2 line = new Line2 (points);
    ((BrushSettings) group).__n454f63ac30c8322997ef025e ((IShapeElement) line);
    return group;
  }

  internal static GeometryHelper3 BuildElbowEdge (
    PointF start,
    PointF end,
    float width,
    ArgbColor color,
    bool horizontal)
  {
    GeometryHelper3 edge = new GeometryHelper3 (new Highlight (color));
    // size is width plus 3. The polyline begins one size before start along the axis and half a
    // size to one side.
    float size = width + 3f;
    PointF pointF;
    if (!horizontal)
      pointF = new PointF (start.X + (size / 2f), start.Y - size);
    else
      pointF = new PointF (start.X - size, start.Y + (size / 2f));
    ElementGroup group = new ElementGroup ();
    ((BrushSettings) edge).__n454f63ac30c8322997ef025e ((IShapeElement) group);
    float length = EdgeFactory.GetLength (start, end, horizontal);
    float total = length + (size * 2f);
    // Two points per unit of the padded length, plus the origin. Width 1 and length 10 give size
    // 4, total 18, count 37 and 74 floats.
    int count = (int) (total * 2f) + 1;
    float[] points = new float[count * 2];
    points[0] = pointF.X;
    points[1] = pointF.Y;
    int stepIndex = 0;
    if (!horizontal)
    {
      float top = pointF.Y;
      float bottom = top + size;
      for (int index = 0; index < count - 1; ++index)
      {
        // Bit 1 of the index moves pairs of points between the two sides, with indices 0 and 1 on
        // one side and 2 and 3 on the other. On odd indices the position along the axis advances
        // by NextStep, and the opposite bound is reset to lie exactly size away.
        if ((index & 2) != 2)
        {
          if ((index & 1) == 1)
          {
            top += EdgeFactory.NextStep (ref stepIndex);
            bottom = top + size;
          }
          points[index * 2 + 2] = start.X + (size / 2f);
          points[index * 2 + 3] = top;
        }
        else
        {
          if ((index & 1) == 1)
          {
            bottom += EdgeFactory.NextStep (ref stepIndex);
            top = bottom - size;
          }
          points[index * 2 + 2] = start.X - (size / 2f);
          points[index * 2 + 3] = bottom;
        }
      }
    }
    else
    {
      float left = pointF.X;
      float right = left + size;
      for (int index = 0; index < count - 1; ++index)
      {
        if ((index & 2) != 2)
        {
          if ((index & 1) == 1)
          {
            left += EdgeFactory.NextStep (ref stepIndex);
            right = left + size;
          }
          points[index * 2 + 2] = left;
          points[index * 2 + 3] = start.Y + (size / 2f);
        }
        else
        {
          if ((index & 1) == 1)
          {
            right += EdgeFactory.NextStep (ref stepIndex);
            left = right - size;
          }
          points[index * 2 + 2] = right;
          points[index * 2 + 3] = start.Y - (size / 2f);
        }
      }
    }
    Line2 line = new Line2 (points);
    ((BrushSettings) group).__n454f63ac30c8322997ef025e ((IShapeElement) line);
    // Unlike the zigzag variants, this bar uses the plain width without the extra 1.5.
    EdgeFactory.AddBar (edge, start, length, width, horizontal);
    return edge;
  }

  private static float NextStep (ref int counter)
  {
    ++counter;
    // Counts 1 to 4 return 0.75, while counts 5 and 6 return 2.25 and 6 resets the counter to 0,
    // so each six calls advance 7.5 in total.
    if (counter % 5 == 0)
      return 2.25f;
    if (counter % 6 == 0)
    {
      counter = 0;
      return 2.25f;
    }
    return 0.75f;
  }

  private static void AddBar (
    GeometryHelper3 edge,
    PointF start,
    float length,
    float thickness,
    bool horizontal)
  {
    // A horizontal bar starts at start.X with length as its width and is centred on start.Y. A
    // vertical bar swaps the axes.
    RectangleF bounds = horizontal ? new RectangleF (start.X, start.Y - (thickness / 2f), length, thickness) : new RectangleF (start.X - (thickness / 2f), start.Y, thickness, length);
    edge.__n454f63ac30c8322997ef025e (GeometryHelper3.__n1253e9373e781b7500266caa (bounds));
  }

  private static float GetLength (PointF start, PointF end, bool horizontal)
  {
    // The difference is signed and taken only along the chosen axis.
    return !horizontal ? end.Y - start.Y : end.X - start.X;
  }
}
