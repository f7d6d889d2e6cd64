/*
 * Holds gradient settings (fill mode, angle, colour stops and an anchor shape) and turns them into
 * a GDI+ brush fitted to a path's bounds. CreateBrush widens the path by the pen if one is given
 * and measures it. BuildColorBlend turns the stops into a sorted, padded ColorBlend scaled by
 * brightness. The brush is then either linear at the stored angle or a path gradient over a
 * rectangle, a circle or the path itself. MatchesSettings compares two builders setting by
 * setting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class GradientBrushBuilder
{
    private FillKind fillMode;
    private float angle;
    private ColorStopCollection colorStops;
    private ShapeKind4 shape;

    public FillKind GetFillMode()
    {
        return fillMode;
    }

    public void SetFillMode(FillKind value)
    {
        fillMode = value;
    }

    public float GetAngle()
    {
        return angle;
    }

    public void SetAngle(float value)
    {
        angle = value;
    }

    /// <summary>
    /// Both getters return the same live collection, so stops added through either one change this
    /// builder.
    /// </summary>
    internal ColorStopCollection GetInternalColorStops()
    {
        return colorStops;
    }

    public ColorStopCollection GetColorStops()
    {
        return colorStops;
    }

    public ShapeKind4 GetShape()
    {
        return shape;
    }

    public void SetShape(ShapeKind4 value)
    {
        shape = value;
    }

    internal GradientBrushBuilder()
    {
        fillMode = FillKind.Linear;
        angle = 0;
        colorStops = new ColorStopCollection();
        shape = ShapeKind4.Center;
    }

    internal Brush CreateBrush(GraphicsPath path, Pen pen, bool reserved, float brightness)
    {
        // Widen replaces the caller's path in place with its stroked outline, so the gradient
        // spans the pen's full width, and the change remains after this call.
        if (pen != null)
        {
            path.Widen(pen);
        }
        RectangleF bounds = ImageUtil.GetBounds(path);
        // Bounds with no area cannot hold a gradient, so a transparent solid brush is returned
        // instead.
        if (bounds.Width <= 0 || bounds.Height <= 0) return new SolidBrush(Color.Empty);
        ColorBlend cb = this.BuildColorBlend(brightness);
        if (this.GetFillMode() == FillKind.Linear)
        {
            // The two end colours given here are replaced by the multi-stop blend assigned on the
            // next line.
            LinearGradientBrush gdib = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)this.GetAngle());
            gdib.InterpolationColors = cb;
            return gdib;
        }
        else if (this.GetFillMode() == FillKind.Rectangle)
        {
            GraphicsPath p = this.CreateGradientPath(bounds);
            PathGradientBrush gdib = new PathGradientBrush(p);
            p.Dispose();
            gdib.InterpolationColors = cb;
            return gdib;
        }
        else if (this.GetFillMode() == FillKind.Circle)
        {
            GraphicsPath p = this.CreateGradientPath(bounds);
            PathGradientBrush gdib = new PathGradientBrush(p);
            p.Dispose();
            gdib.InterpolationColors = cb;
            return gdib;
        }
        else
        {
            // Any other fill mode shades along the (possibly widened) path itself.
            PathGradientBrush gdib = new PathGradientBrush(path);
            gdib.InterpolationColors = cb;
            return gdib;
        }
    }

    /// <summary>
    /// Stops are copied and sorted with ValueComparer2, and each Thickness is read as a percentage,
    /// so 40 becomes position 0.4.
    /// </summary>
    private ColorBlend BuildColorBlend(float brightness)
    {
        ArrayList alClor = new ArrayList();
        for (int i = 0; i < this.colorStops.Count; i++)
        {
            alClor.Add(this.colorStops[i]);
        }
        alClor.Sort(new ValueComparer2());
        int length = alClor.Count;
        ArrayList alClor2 = new ArrayList();
        ArrayList alOfffset = new ArrayList();
        for (int i = 0; i < length; i++)
        {
            StrokeStyle cs2 = (StrokeStyle)alClor[i];
            Color c = cs2.Tint();
            // Brightness scales RGB but not alpha; a value above 1 is capped at 255 per channel.
            Color tempcolor2 = Color.FromArgb(c.A, Math.Min(255, (int)(c.R * brightness)), Math.Min(255, (int)(c.G * brightness)), Math.Min(255, (int)(c.B * brightness)));
            float offset2 = cs2.Thickness() / 100.0f;
            alClor2.Add(tempcolor2);
            alOfffset.Add(offset2);
            if (i == 0 && offset2 != 0f)
            {
                alClor2.Insert(0, tempcolor2);
                alOfffset.Insert(0, 0f);
            }
            if (i == length - 1 && offset2 != 1f)
            {
                alClor2.Add(tempcolor2);
                alOfffset.Add(1f);
            }

        }
        Color[] colors = new Color[alClor2.Count];
        float[] offsets = new float[alOfffset.Count];

        // Path gradient positions run from the boundary (0) to the centre (1), so non-linear modes
        // reverse the order and mirror each offset: red@0 and blue@1 become blue@0 and red@1,
        // which puts red at the centre.
        bool rv = this.GetFillMode() != FillKind.Linear;

        for (int i = 0; i < alClor2.Count; i++)
        {
            int j = i;
            Color tempVar = Color.Empty;
            float tempVar2 = 0;
            if (rv)
            {
                j = alClor2.Count - 1 - i;
                tempVar = (Color)alClor2[j];
                tempVar2 = (float)Convert.ToDouble(alOfffset[j]);
            }
            else
            {
                tempVar = (Color)alClor2[j];
                tempVar2 = (float)Convert.ToDouble(alOfffset[j]);
            }
            float tempOffset = rv ? (1.0f - tempVar2) : tempVar2;
            colors[i] = tempVar;
            offsets[i] = tempOffset;
        }
        ColorBlend cb = new ColorBlend();
        cb.Colors = colors;
        cb.Positions = offsets;
        return cb;
    }

    private GraphicsPath CreateGradientPath(RectangleF rect)
    {
        GraphicsPath p = new GraphicsPath();

        // For Center, Rectangle uses the bounds unchanged; the other modes get a circle through
        // the corners with a radius of half the diagonal, so 60×80 bounds give radius 50.
        if (this.GetShape() == ShapeKind4.Center)
        {
            if (this.GetFillMode() == FillKind.Rectangle)
            {
                p.AddRectangle(rect);
                return p;
            }

            float radius2 = (float)Math.Sqrt(rect.Width / 2f * rect.Width / 2f + rect.Height / 2f * rect.Height / 2f);
            PointF c = new PointF(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
            p.AddEllipse(c.X - radius2, c.Y - radius2, 2 * radius2, 2 * radius2);
            return p;
        }

        PointF outter = PointF.Empty;
        // TopRight and any unlisted value anchor at the top-right corner.
        switch (this.GetShape())
        {
            case ShapeKind4.TopLeft:
                outter = new PointF(rect.Left, rect.Top);
                break;
            case ShapeKind4.BottomLeft:
                outter = new PointF(rect.Left, rect.Bottom);
                break;
            case ShapeKind4.BottomRight:
                outter = new PointF(rect.Right, rect.Bottom);
                break;
            default:
                outter = new PointF(rect.Right, rect.Top);
                break;
        }

        if (this.GetFillMode() == FillKind.Rectangle)
        {
            // Twice the bounds' size and centred on the anchor, so the bounds fill exactly one
            // quadrant.
            RectangleF outerRect = new RectangleF(outter.X - rect.Width, outter.Y - rect.Height, 2f * rect.Width, 2f * rect.Height);
            p.AddRectangle(outerRect);
            return p;
        }

        // The full diagonal lets a circle centred on one corner reach the opposite corner: 60×80
        // gives 100.
        float radius = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height);
        p.AddEllipse(outter.X - radius, outter.Y - radius, 2 * radius, 2 * radius);

        return p;
    }

    internal bool MatchesSettings(GradientBrushBuilder other)
    {
        // Null never matches, and the checks stop at the first setting that differs.
        if (other == null) return false;
        if (this.GetFillMode() != other.GetFillMode()) return false;
        // Colour stops are compared through ContentEquals; any other difference in settings makes the
        // builders unequal.
        if (this.GetInternalColorStops().ContentEquals(other.GetInternalColorStops()) == false) return false;
        if (this.GetAngle() != other.GetAngle()) return false;
        if (this.GetShape() != other.GetShape()) return false;
        return true;
    }
}
