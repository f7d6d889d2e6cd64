/*
 * Holds gradient fill settings (fill kind, angle, color stops and origin corner) and turns them
 * into GDI+ brushes for a path. CreateGradientBrush measures the path, widened by the pen when one
 * is given. It builds a ColorBlend from the stops through CreateColorBlend, then returns a
 * LinearGradientBrush or a PathGradientBrush, which uses CreateGradientPath for the rect-out and
 * spheric kinds. CreateFillBrush instead makes one solid color from the first stop of another
 * format's gradient fill. Both return a transparent solid brush when the bounds have zero or
 * negative width or height.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Specifies the brush fill properties.
/// </summary>
internal class BrushBuilder
{
    private FillKind2 fillKind;
    /// <summary>
    /// Passed to LinearGradientBrush as its angle; the path gradient kinds never read it.
    /// </summary>
    private float angle;
    private ColorStopCollection colorStops;
    /// <summary>
    /// Corner that PathRectOut and PathSpheric gradients grow from; None centers the gradient shape
    /// on the bounds instead.
    /// </summary>
    private ShapeKind2 shapeKind;
    /// <summary>
    /// Gets the fill type.
    /// </summary>
    public FillKind2 GetFillKind()
    {
        return fillKind;
    }

    /// <summary>
    /// Sets the fill type.
    /// </summary>
    public void SetFillKind(FillKind2 value)
    {
        fillKind = value;
    }

    /// <summary>
    /// Gets the specified gradient angle.
    /// </summary>
    public float GetAngle()
    {
        return angle;
    }

    /// <summary>
    /// Sets the specified gradient angle.
    /// </summary>
    public void SetAngle(float value)
    {
        angle = value;
    }

    /// <summary>
    /// Returns the same field as GetColorStopList; IsSameAs reads the stops through this one.
    /// </summary>
    internal ColorStopCollection GetColorStops()
    {
        return colorStops;
    }

    /// <summary>
    /// Gets the collection of color stops.
    /// </summary>
    public ColorStopCollection GetColorStopList()
    {
        return colorStops;
    }

    /// <summary>
    /// Gets the gradient origin corner.
    /// </summary>
    public ShapeKind2 GetShapeKind()
    {
        return shapeKind;
    }

    /// <summary>
    /// Sets the gradient origin corner.
    /// </summary>
    public void SetShapeKind(ShapeKind2 value)
    {
        shapeKind = value;
    }

    /// <summary>
    /// Defaults are a linear fill at angle 0 with no stops and no origin corner.
    /// </summary>
    internal BrushBuilder()
    {
        fillKind = FillKind2.Linear;
        angle = 0.0f;
        colorStops = new ColorStopCollection();
        shapeKind = ShapeKind2.None;
    }

    /// <summary>
    /// Reads the first stop of the given format's gradient fill, not this builder's stops. The
    /// offset is cut to an int and added to each RGB channel, the sum is clamped to 0..255, and
    /// then it is scaled by factor while alpha is kept. Example: R 200 with offset 80.6 gives 280,
    /// clamped to 255, and factor 0.5 gives 127.
    /// </summary>
    private static Color GetShadedColor(ShapeFormat3 format, float factor, float offset)
    {
        Color baseColor = format.Fill.GetGradientFill().GetColorStopList().GetStop(0).Tint();
        float alpha = baseColor.A;
        float red = baseColor.R + (int)offset;
        red = (float)(Math.Max(0, Math.Min(red, 255)) * factor);
        float green = baseColor.G + (int)offset;
        green = (float)(Math.Max(0, Math.Min(green, 255)) * factor);
        float blue = baseColor.B + (int)offset;
        blue = (float)(Math.Max(0, Math.Min(blue, 255)) * factor);
        return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// Only the path bounds are checked here; the color itself comes from GetShadedColor.
    /// </summary>
    internal System.Drawing.Brush CreateFillBrush(ShapeFormat3 format, System.Drawing.Drawing2D.GraphicsPath path, float factor, float offset)
    {
        System.Drawing.RectangleF bounds = GraphicsUtilities.GetPathBounds(path);
        if (bounds.Width <= 0)
        {
            return new SolidBrush(Color.Empty);
        }

        if (bounds.Height <= 0)
        {
            return new SolidBrush(Color.Empty);
        }

        return new SolidBrush(GetShadedColor(format, factor, offset));
    }

    /// <summary>
    /// The blend is built before the bounds check, so it is computed even when a transparent brush
    /// is returned.
    /// </summary>
    internal System.Drawing.Brush CreateGradientBrush(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Pen pen, bool option, float factor)
    {
        System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
        ColorBlend blend = this.CreateColorBlend(factor);
        if (pen != null)
        {
            // Widen changes the caller's path in place, so the bounds and the fallback
            // PathGradientBrush below both use the widened outline.
            path.Widen(pen);
            bounds = GraphicsUtilities.GetPathBounds(path);
        }
        else
        {
            bounds = GraphicsUtilities.GetPathBounds(path);
        }

        if (bounds.Width <= 0)
        {
            return new SolidBrush(Color.Empty);
        }

        if (bounds.Height <= 0)
        {
            return new SolidBrush(Color.Empty);
        }

        if (GetFillKind() == FillKind2.Linear)
        {
            // The red and green given here are replaced by the blend on the next line.
            LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.Red, Color.Green, this.GetAngle());
            brush.InterpolationColors = blend;
            return brush;
        }
        else
        {
            if (GetFillKind() == FillKind2.PathRectOut || GetFillKind() == FillKind2.PathSpheric)
            {
                // Rect-out and spheric gradients are built on a shape made from the bounds and the
                // corner, not on the drawn path.
                using (GraphicsPath gradientPath = this.CreateGradientPath(bounds))
                {
                    PathGradientBrush brush1 = new PathGradientBrush(gradientPath);
                    brush1.InterpolationColors = blend;
                    return brush1;
                }
            }
            else
            {
                // Any other non-linear kind follows the outline of the path itself.
                PathGradientBrush brush2 = new PathGradientBrush(path);
                brush2.InterpolationColors = blend;
                return brush2;
            }
        }
    }

    /// <summary>
    /// Stops are sorted by ValueComparer2 before use. Thickness is a percentage: 25 becomes
    /// position 0.25. RGB is scaled by factor and alpha is kept. A factor above 1 is capped at
    /// 255 per channel.
    /// </summary>
    private ColorBlend CreateColorBlend(float factor)
    {
        int count = 0;
        int i;
        ArrayList stops = new ArrayList();
        for (i = 0; i < colorStops.Count; i++)
        {
            stops.Add(colorStops[i]);
        }

        // The stops are sorted in a copy, so the stored collection keeps its order.
        stops.Sort(new ValueComparer2());
        count = stops.Count;
        ArrayList colors = new ArrayList();
        ArrayList positions = new ArrayList();
        for (i = 0; i < count; i++)
        {
            StrokeStyle stop = (StrokeStyle)stops[i];
            System.Drawing.Color alphaSource = stop.Tint();
            byte alpha = alphaSource.A;
            System.Drawing.Color redSource = stop.Tint();
            int red = (int)(redSource.R * factor);
            System.Drawing.Color greenSource = stop.Tint();
            int green = (int)(greenSource.G * factor);
            System.Drawing.Color blueSource = stop.Tint();
            System.Drawing.Color color = System.Drawing.Color.FromArgb(alpha, Math.Min(255, red), Math.Min(255, green), Math.Min(255, (int)(blueSource.B * factor)));
            float position = (float)(stop.Thickness() / 100.0f);
            colors.Add(color);
            positions.Add(position);

            // Pads both ends so the blend spans 0 to 1. Example: a single stop at 50 gives colors
            // c, c, c at positions 0, 0.5, 1.
            if (i == 0 && position != 0)
            {
                colors.Insert(0, color);
                positions.Insert(0, 0);
            }

            if (i == count - 1 && position != 1.0f)
            {
                colors.Add(color);
                positions.Add(1);
            }
        }

        Color[] colorArray = new System.Drawing.Color[colors.Count];
        float[] colorPositions = new float[positions.Count];
        // For path gradients the colors and positions are mirrored. Example: stops A at 25 and B
        // at 75 give A, A, B, B at 0, 0.25, 0.75, 1, which turns into B, B, A, A at 0, 0.25, 0.75,
        // 1.
        bool reverse = GetFillKind() != FillKind2.Linear;
        int index = 0;
        for (index = 0; index < colors.Count; index++)
        {
            int source = index;
            if (reverse)
            {
                source = (colors.Count - 1) - index;
            }

            colorArray[index] = (System.Drawing.Color)colors[source];
            float sourcePosition = (float)System.Convert.ToDouble(positions[source]);
            colorPositions[index] = reverse ? 1.0f - sourcePosition : sourcePosition;
        }

        ColorBlend blend = new ColorBlend();
        blend.Colors = colorArray;
        blend.Positions = colorPositions;
        return blend;
    }

    private GraphicsPath CreateGradientPath(RectangleF bounds)
    {
        PointF origin = PointF.Empty;
        GraphicsPath path = new GraphicsPath();
        // None returns at once with a shape centered on the bounds; each corner case only sets the
        // origin used by the second switch.
        switch (GetShapeKind())
        {
            case ShapeKind2.None:
                if (GetFillKind() == FillKind2.PathRectOut)
                {
                    path.AddRectangle(bounds);
                }
                else
                {
                    // Circle through the four corners of the bounds. Example: 6 by 8 bounds give
                    // radius 5 around the center.
                    float radius = (float)Math.Sqrt((bounds.Width / 2.0f) * (bounds.Width / 2.0f) + (bounds.Height / 2.0f) * (bounds.Height / 2.0f));
                    var center = new PointF(bounds.Left + (bounds.Width / 2.0f), bounds.Top + (bounds.Height / 2.0f));
                    path.AddEllipse(center.X - radius, center.Y - radius, 2.0f * radius, 2.0f * radius);
                }
                return path;
            case ShapeKind2.TopLeft:
                origin = new PointF(bounds.Left, bounds.Top);
                break;
            case ShapeKind2.BottomRight:
                origin = new PointF(bounds.Right, bounds.Bottom);
                break;
            case ShapeKind2.BottomLeft:
                origin = new PointF(bounds.Left, bounds.Bottom);
                break;
            // TopRight and any other shape kind start from the top-right corner.
            default:
                origin = new PointF(bounds.Right, bounds.Top);
                break;
        }

        switch (GetFillKind())
        {
            case FillKind2.PathRectOut:
                // Rectangle twice the size of the bounds, centered on the corner, so the bounds
                // fill one quarter of it. Example: 6 by 8 bounds from corner (0,0) give (-6,-8)
                // with size 12 by 16.
                RectangleF rect = RectangleF.Empty;
                rect.X = origin.X - bounds.Width;
                rect.Y = origin.Y - bounds.Height;
                rect.Width = 2.0f * bounds.Width;
                rect.Height = 2.0f * bounds.Height;
                path.AddRectangle(rect);
                break;

            default:
                // Circle centered on the corner with the full diagonal as radius, so it reaches
                // the opposite corner. Example: 6 by 8 bounds give radius 10.
                float diagonal = (float)Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
                path.AddEllipse(origin.X - diagonal, origin.Y - diagonal, 2.0f * diagonal, 2.0f * diagonal);
                break;
        }
        return path;
    }

    /// <summary>
    /// Indicates whether this brush fill is equals to another brush fill.
    /// </summary>
    internal bool IsSameAs(BrushBuilder other)
    {
        if (other == null)
        {
            return false;
        }

        if (GetFillKind() != other.GetFillKind())
        {
            return false;
        }

        if (GetColorStops().ContentEquals(other.GetColorStops()) == false)
        {
            return false;
        }

        if (GetShapeKind() != other.GetShapeKind())
        {
            return false;
        }

        // The angles are compared with exact float equality, so values that differ only by
        // rounding count as different.
        if (this.GetAngle() != other.GetAngle())
        {
            return false;
        }

        return true;
    }
}
