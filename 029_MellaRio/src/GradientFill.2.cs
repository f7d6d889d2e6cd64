/// <summary>
/// Describes a gradient by phase, angle, a stop list and a shape, and turns it into GDI+ brushes
/// for a path. CreateGradientBrush measures the path, gets a ColorBlend from CreateColorBlend, then
/// returns a LinearGradientBrush for the Linear phase or a PathGradientBrush otherwise. For the
/// Rectangle and Circle phases that brush is shaped by an outline from CreateGradientPath.
/// CreateFillBrush instead returns a solid brush whose color is read through the given FillSource
/// and adjusted by GetShadedColor. Both brush methods return a Color.Empty brush, which has zero
/// alpha, for a path with no width or height.
/// </summary>
internal class GradientFill {
    /// <summary>
    /// Chooses the brush kind in CreateGradientBrush and whether CreateColorBlend reverses the
    /// blend.
    /// </summary>
    private GradientPhase phase;

    /// <summary>
    /// Passed as the LinearGradientBrush angle, so it is in degrees and only matters for the Linear
    /// phase.
    /// </summary>
    private float angle;

    private GradientStopList stops;

    private GradientShape shape;

    /// <summary>
    /// Gets the gradient type.
    ///
    /// </summary>
    /// <returns>
    /// The gradient type.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    public GradientPhase GetPhase() {
        return phase;
    }

    /// <summary>
    /// Sets the gradient type.
    ///
    /// </summary>
    /// <param name="value">The gradient type.</param>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPhase(GradientPhase value) {
        phase = value;
    }

    /// <summary>
    /// Gets the gradient angle.
    ///
    /// </summary>
    /// <returns>
    /// The gradient angle.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    public float GetAngle() {
        return angle;
    }

    /// <summary>
    /// Sets the gradient angle.
    ///
    /// </summary>
    /// <param name="value">The gradient angle.</param>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAngle(float value) {
        angle = value;
    }

    /// <summary>
    /// Gets the list of gradient stops.
    ///
    /// </summary>
    /// <returns>
    /// The list of gradient stops.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    internal GradientStopList GetStops() {
        // Returns the same stops field as GetStopCollection.
        return stops;
    }

    /// <summary>
    /// Gets the list of gradient stops.
    ///
    /// </summary>
    /// <returns>
    /// The list of gradient stops.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    public GradientStopList GetStopCollection() {
        return stops;
    }

    /// <summary>
    /// Gets the gradient origin.
    ///
    /// </summary>
    /// <returns>
    /// The gradient origin.
    /// </returns>
    [System.Runtime.CompilerServices.SpecialName]
    public GradientShape GetShape() {
        return shape;
    }

    /// <summary>
    /// Sets the gradient origin.
    ///
    /// </summary>
    /// <param name="value">The gradient origin.</param>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetShape(GradientShape value) {
        shape = value;
    }

    internal GradientFill() {
        phase = GradientPhase.Linear;
        angle = 0f;
        // With no stops, CreateColorBlend produces empty color and position arrays.
        stops = new GradientStopList();
        shape = GradientShape.Center;
    }

    /// <summary>
    /// Adds the offset, truncated to an int, to each of R, G and B, clamps the sum to 0..255, then
    /// multiplies by factor; alpha is kept. For example R 200 with offset 100 gives 300, clamped to
    /// 255, and factor 0.5 gives 127.5, truncated to 127.
    /// </summary>
    private static System.Drawing.Color GetShadedColor(FillSource source, float factor, float offset) {
        System.Drawing.Color color = source.qtf().apws().GetStopCollection().ayoi(0).asct();

        float alpha = color.A;
        float red = (int)(color.R + (int)offset);
        red = (float)(System.Math.Max(0f, System.Math.Min(red, 255f)) * factor);

        float green = (int)(color.G + (int)offset);
        green = (float)(System.Math.Max(0f, System.Math.Min(green, 255f)) * factor);

        float blue = (int)(color.B + (int)offset);
        blue = (float)(System.Math.Max(0f, System.Math.Min(blue, 255f)) * factor);
        return System.Drawing.Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    internal System.Drawing.Brush CreateFillBrush(FillSource source, System.Drawing.Drawing2D.GraphicsPath path, float factor, float offset) {
        // The bounds only decide whether the path has area; the brush color does not depend on the
        // path's shape.
        System.Drawing.RectangleF bounds = DimensionReader.npy(path);

        if (bounds.Width <= 0f) {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }

        if (bounds.Height <= 0f) {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        } else {
            return new System.Drawing.SolidBrush(GetShadedColor(source, factor, offset));
        }
    }

    internal System.Drawing.Brush CreateGradientBrush(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Pen pen, bool stroke, float brightness) {
        System.Drawing.RectangleF bounds;
        System.Drawing.Drawing2D.ColorBlend blend;
        System.Drawing.Drawing2D.LinearGradientBrush linearBrush;
        System.Drawing.Drawing2D.GraphicsPath gradientPath;
        System.Drawing.Drawing2D.PathGradientBrush pathBrush;

        if (pen != null) {
            // Widening changes the caller's path in place, so the bounds, and the outline used by
            // phases other than Linear, Rectangle and Circle, follow the stroke.
            path.Widen(pen);
        }

        bounds = DimensionReader.npy(path);

        if (bounds.Width <= 0f) {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }

        if (bounds.Height <= 0f) {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }

        blend = this.CreateColorBlend(brightness);

        if (GetPhase() == GradientPhase.Linear) {
            linearBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, System.Drawing.Color.Red, System.Drawing.Color.Green, (float)this.GetAngle());
            linearBrush.InterpolationColors = blend;
            return linearBrush;
        }

        if (GetPhase() == GradientPhase.Rectangle || GetPhase() == GradientPhase.Circle) {
            // The outline is disposed once the brush has been created from it; the returned brush
            // is new, so the caller disposes it.
            gradientPath = this.CreateGradientPath(bounds);
            pathBrush = new System.Drawing.Drawing2D.PathGradientBrush(gradientPath);
            gradientPath.Dispose();
            pathBrush.InterpolationColors = blend;
            return pathBrush;
        } else {
            pathBrush = new System.Drawing.Drawing2D.PathGradientBrush(path);
            pathBrush.InterpolationColors = blend;
            return pathBrush;
        }
    }

    private System.Drawing.Drawing2D.ColorBlend CreateColorBlend(float brightness) {
        int count;
        System.Collections.ArrayList sorted;
        System.Collections.ArrayList colors;
        System.Collections.ArrayList positions;
        int i;
        System.Drawing.Color color;
        float position;
        StopComparer comparer;
        GradientStop3 stop;
        byte alpha;
        int red;
        int green;
        System.Drawing.Color[] colorArray;
        float[] positionArray;
        bool reversed;
        int x;
        int index;
        System.Drawing.Color blendColor;
        float blendPosition;
        System.Drawing.Drawing2D.ColorBlend blend;
        // Sorting a separate copy with StopComparer leaves the order of the stored list unchanged.
        sorted = new System.Collections.ArrayList();
        int j = 0;

        while (j < stops.Count) {
            sorted.Add(stops.ayoi(j));
            j++;
        }

        comparer = new StopComparer();
        sorted.Sort(comparer);
        count = sorted.Count;
        colors = new System.Collections.ArrayList();
        positions = new System.Collections.ArrayList();
        i = 0;

        while (i < count) {
            stop = (GradientStop3)sorted[i];

            alpha = stop.asct().A;
            // A brightness above 1 is capped at 255 per channel.
            red = (int)(stop.asct().R * brightness);
            green = (int)(stop.asct().G * brightness);
            color = System.Drawing.Color.FromArgb((int)alpha, System.Math.Min(255, red), System.Math.Min(255, green), System.Math.Min(255, (int)(stop.asct().B * brightness)));
            // Stored positions are divided by 100, so 25 becomes 0.25 in the blend.
            position = (float)(stop.ascu() / 100f);
            colors.Add(color);
            positions.Add(position);

            // ColorBlend positions must start at 0 and end at 1, so the first color is repeated at
            // 0 and the last at 1 when they fall short. Stops at 20 and 80 give 0, 0.2, 0.8, 1; a
            // single stop at 50 gets both entries, giving 0, 0.5, 1 in one color.
            if (i == 0) {
                if (position != 0f) {
                    colors.Insert(0, color);
                    positions.Insert(0, 0);
                }
            }

            if (i == count - 1) {
                if (position != 1f) {
                    colors.Add(color);
                    positions.Add(1);
                }
            }

            i++;
        }

        colorArray = new System.Drawing.Color[colors.Count];
        positionArray = new float[positions.Count];
        x = 0;
        // A PathGradientBrush blends from its outline at position 0 to its center at 1. So for
        // every phase but Linear, colors are reversed and positions mirrored, putting the first
        // stop at the center. Positions 0, 0.2, 1 become 0, 0.8, 1 with the last color first.
        reversed = GetPhase() != GradientPhase.Linear;

        while (x < colors.Count) {
            index = x;

            if (reversed) {
                index = colors.Count - 1 - x;
            }

            blendColor = (System.Drawing.Color)colors[index];
            blendPosition = (float)System.Convert.ToDouble(positions[index]);

            if (reversed) {
                blendPosition = 1f - blendPosition;
            }

            colorArray[x] = blendColor;
            positionArray[x] = blendPosition;
            x++;
        }

        blend = new System.Drawing.Drawing2D.ColorBlend();
        blend.Colors = colorArray;
        blend.Positions = positionArray;
        return blend;
    }

    /// <summary>
    /// Only called for the Rectangle and Circle phases. Each outline is centered on the chosen
    /// origin and covers the whole bounds.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath CreateGradientPath(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path;
        System.Drawing.PointF origin;
        float radius;
        System.Drawing.PointF center;
        System.Drawing.RectangleF rectangle;
        path = new System.Drawing.Drawing2D.GraphicsPath();

        if (GetShape() == GradientShape.Center) {
            if (GetPhase() == GradientPhase.Rectangle) {
                path.AddRectangle(bounds);
                return path;
            }

            // The radius is half the diagonal, so the circle passes through all four corners; 60
            // by 80 bounds give radius 50.
            radius = (float)System.Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
            center = new System.Drawing.PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
            path.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
            return path;
        }

        if (GetShape() == GradientShape.BottomLeft) {
            origin = new System.Drawing.PointF(bounds.Left, bounds.Bottom);
        } else {
            if (GetShape() == GradientShape.BottomRight) {
                origin = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
            } else {
                if (GetShape() == GradientShape.TopLeft) {
                    origin = new System.Drawing.PointF(bounds.Left, bounds.Top);
                } else {
                    // Any shape other than Center and the three named corners is anchored at the
                    // top-right.
                    origin = new System.Drawing.PointF(bounds.Right, bounds.Top);
                }
            }
        }

        if (GetPhase() == GradientPhase.Rectangle) {
            rectangle = System.Drawing.RectangleF.Empty;
            // The rectangle is twice the bounds' size and centered on the corner. For a
            // bottom-right origin it starts at the bounds' top-left and extends one width and one
            // height past the bottom-right.
            rectangle.X = origin.X - bounds.Width;
            rectangle.Y = origin.Y - bounds.Height;
            rectangle.Width = 2f * bounds.Width;
            rectangle.Height = 2f * bounds.Height;
            path.AddRectangle(rectangle);
            return path;
        }

        // For the Circle phase the radius is the full diagonal, so a circle centered on one corner
        // reaches the opposite corner; 60 by 80 bounds give radius 100.
        radius = (float)System.Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
        path.AddEllipse(origin.X - radius, origin.Y - radius, 2f * radius, 2f * radius);
        return path;
    }

    /// <summary>
    /// Fields are compared in turn and the first difference returns false; a null other is never
    /// equal.
    /// </summary>
    internal bool IsSameAs(GradientFill other) {
        if (other == null) {
            return false;
        }

        if (GetPhase() != other.GetPhase()) {
            return false;
        }

        // Angles must match exactly, with no tolerance.
        if (this.GetAngle() != other.GetAngle()) {
            return false;
        }

        if (GetStops().ayoi(other.GetStops()) == false) {
            return false;
        }

        if (GetShape() != other.GetShape()) {
            return false;
        }

        return true;
    }
}
