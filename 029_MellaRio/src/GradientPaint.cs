using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

/// <summary>
/// Represents a gradient fill.
/// </summary>
internal class GradientPaint
{
    #region Member_Declaration

    private GradientKind kind;
    private float angle;
    /// <summary>
    /// Stops is never replaced from outside; callers add stops to this collection, and ColorStops
    /// and Stops return the same instance.
    /// </summary>
    private ColorStopCollection stops = new ColorStopCollection();
    private GradientShape shape;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the gradient kind.
    /// </summary>
    /// 
    public GradientKind Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }
    /// <summary>
    /// Gets or sets the angle of the linear gradient.
    /// </summary>
    /// 
    public float Angle
    {
        get
        {
            return this.angle;
        }
        set
        {
            this.angle = value;
        }
       
    }
    /// <summary>
    /// Gets the gradient stops.
    /// </summary>
    internal ColorStopCollection ColorStops
    {
       get
        {
            return stops;
        } 
    }

    /// <summary>
    /// Gets the gradient stops.
    /// </summary>
    /// 
    public ColorStopCollection Stops
    {
        get
        {
            return stops;
        }
       
    }
    
    /// <summary>
    /// Gets or sets the origin of the path gradient.
    /// </summary>
    /// 
    public GradientShape Shape
    {
        get
        {
            return this.shape;
        }
        set
        {
            this.shape = value;
        }
    }
    #endregion
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the GradientPaint class
    /// </summary> 
    internal GradientPaint()
    {

        this.kind = GradientKind.Linear;
        this.angle = 0;
         
        // The collection is created again here, so any stops added by the field initializer's
        // instance are discarded; both start empty.
        stops = new ColorStopCollection();
        shape = GradientShape.Center;
         

    }
    #endregion
    #region Methods
    /// <summary>
    /// Creates a solid brush from the first gradient stop of the fill.
    /// </summary>
    /// <param name="fill">fill whose first gradient color is used</param>
    /// <param name="path">background path</param>
    /// <param name="alpha">factor applied to the color channels</param>
    /// <param name="lum">value added to the color channels</param>
    /// <returns>Solid brush, or an empty brush when the path has no area</returns>
    internal Brush CreateBrush(FillSpec2 fill, GraphicsPath path, float alpha, float lum)
    {
        // A path with zero width or height yields a transparent brush instead of a SolidBrush over
        // nothing.
        RectangleF bounds = ImageUtil.GetBounds(path);
        if (bounds.Width <= 0)
            return new SolidBrush(Color.Empty);
        if (bounds.Height <= 0)
            return new SolidBrush(Color.Empty);
        Color color = GetSolidColor(fill, alpha, lum);
        return new SolidBrush(color);
    }

    /// <summary>
    /// Creates a Brush that uses the gradient values to fill the area
    /// </summary>
    /// <param name="path">area path to fill the gradient with</param> 
    /// <param name="pen">Pen object used to widen the path</param>
    /// <param name="isShapeProperty">A Boolean value that determines whether it is shape property</param>
    /// <param name="factor">factor applied to the color channels</param>
    /// <returns>Brush object</returns>
    internal Brush CreateGradientBrush(GraphicsPath path, Pen pen, bool isShapeProperty, float factor)
    {
        // Widen changes the caller's path in place, so the bounds and the fallback path brush use
        // the outline traced by the pen, not the original shape.
        if (pen != null)
            path.Widen(pen);
        RectangleF bounds = ImageUtil.GetBounds(path);
        // GDI+ gradient brushes cannot be built over an empty rectangle, so a degenerate area gets
        // a transparent solid brush.
        if (bounds.Width <= 0 || bounds.Height <= 0)
            return new SolidBrush(Color.Empty);

        ColorBlend blend = CreateColorBlend(factor);
        if (this.Kind == GradientKind.Linear)
        {
            // Red and Green are placeholders; InterpolationColors replaces them with the blend on
            // the next line.
            LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, this.Angle);
            linearBrush.InterpolationColors = blend;
            return linearBrush;
        }
        if (this.Kind == GradientKind.Rectangle || this.Kind == GradientKind.Circle)
        {
            GraphicsPath gradientPath = this.CreateGradientPath(bounds);
            PathGradientBrush shapeBrush = new PathGradientBrush(gradientPath);
            gradientPath.Dispose();
            shapeBrush.InterpolationColors = blend;
            return shapeBrush;
        }
        // Any other kind fills along the path itself, from its outline toward its center.
        PathGradientBrush pathBrush = new PathGradientBrush(path);
        pathBrush.InterpolationColors = blend;
        return pathBrush;
    }

    /// <summary>
    /// Checks the style equal between the current instance and  the compared instance
    /// </summary>
    /// <param name="other">The instance is compared to the current instance</param>
    /// <returns>True if the style is equal, otherwise false</returns>
    internal bool MatchesSettings(GradientPaint other)
    {
        if (other == null)
            return false;
        if (this.Kind != other.Kind)
            return false;
        // Stops are compared through IsSameAs; Angle only matters for linear fills but is compared
        // for every kind.
        if (!this.ColorStops.IsSameAs(other.ColorStops))
            return false;
        if (this.Angle != other.Angle)
            return false;
        if (this.Shape != other.Shape)
            return false;
        return true;
    }
    #endregion

    #region HelperMethods
    /// <summary>
    /// Gradient color
    /// </summary>
    /// <param name="fill">fill whose first gradient color is used</param>
    /// <param name="alpha">factor applied to the color channels</param>
    /// <param name="lum">value added to the color channels</param>
    /// <returns>return gradient color</returns>
    private static Color GetSolidColor(FillSpec2 fill, float alpha, float lum)
    {
        // Only the first stop is used, so a fill with no stops fails here.
        Color color = fill.GetFormat().GetGradient().Stops[0].GetColor();
        float alphaChannel = color.A;
        // lum is truncated to an integer and added before clamping; alpha scales afterwards and
        // the alpha channel is kept as is. Example: R 250, lum 10.7, alpha 0.5 gives min(260, 255)
        // * 0.5 = 127.5, stored as 127.
        float red = color.R + (int)lum;
        red = (float)(Math.Max(0f, Math.Min(red, 255f)) * alpha);
        float green = color.G + (int)lum;
        green = (float)(Math.Max(0f, Math.Min(green, 255f)) * alpha);
        float blue = color.B + (int)lum;
        blue = (float)(Math.Max(0f, Math.Min(blue, 255f)) * alpha);
        return Color.FromArgb((int)alphaChannel, (int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// Create color blend
    /// </summary>
    /// <param name="factor">factor applied to the color channels</param>
    /// <returns>Return ColorBlend object</returns>
    private ColorBlend CreateColorBlend(float factor)
    {
        ArrayList sortedStops = new ArrayList();
        for (int index = 0; index < this.stops.Count; index++)
            sortedStops.Add(this.stops[index]);
        // Stops are sorted by the comparer so positions are in order.
        sortedStops.Sort(new ColorStopComparer());
        int count = sortedStops.Count;
        ArrayList colors = new ArrayList();
        ArrayList positions = new ArrayList();

        for (int i = 0; i < count; i++)
        {
            ColorStop2 stop = (ColorStop2)sortedStops[i];
            Color stopColor = stop.GetColor();
            // A factor above 1 is capped at 255 per channel.
            Color color = Color.FromArgb(stopColor.A, Math.Min(255, (int)(stopColor.R * factor)),
                Math.Min(255, (int)(stopColor.G * factor)), Math.Min(255, (int)(stopColor.B * factor)));
            // Stop positions are percentages; 50 becomes 0.5.
            float position = (float)(stop.GetPosition() / 100f);
            colors.Add(color);
            positions.Add(position);
            // ColorBlend requires the first position to be 0 and the last to be 1, so the end
            // colors are repeated at those points. Example: a single stop at 40 gives positions 0,
            // 0.4, 1 with one color.
            if (i == 0 && position != 0f)
            {
                colors.Insert(0, color);
                positions.Insert(0, 0);
            }
            if (i == count - 1 && position != 1f)
            {
                colors.Add(color);
                positions.Add(1);
            }
        }

        Color[] blendColors = new Color[colors.Count];
        float[] blendPositions = new float[positions.Count];
        // Path brushes put position 0 on the outline and 1 at the center, so non-linear blends are
        // reversed to keep the first stop at the center. Example: 0, 0.4, 1 becomes 0, 0.6, 1 with
        // the colors flipped.
        bool reverse = this.Kind != GradientKind.Linear;
        for (int index = 0; index < colors.Count; index++)
        {
            int source = reverse ? colors.Count - 1 - index : index;
            float position = (float)Convert.ToDouble(positions[source]);
            blendColors[index] = (Color)colors[source];
            blendPositions[index] = reverse ? 1f - position : position;
        }

        ColorBlend blend = new ColorBlend();
        blend.Colors = blendColors;
        blend.Positions = blendPositions;
        return blend;
    }

    /// <summary>
    /// Create the path of a path gradient
    /// </summary>
    /// <param name="bounds">gradient rectangle</param>
    /// <returns>Return Graphics Path data</returns>
    private GraphicsPath CreateGradientPath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        if (this.Shape == GradientShape.Center)
        {
            if (this.Kind == GradientKind.Rectangle)
            {
                path.AddRectangle(bounds);
            }
            else
            {
                // The radius is half the diagonal, so the circle passes through the bounds'
                // corners and covers the whole area.
                float radius = (float)Math.Sqrt(bounds.Width / 2 * bounds.Width / 2
                    + bounds.Height / 2 * bounds.Height / 2);
                PointF center = new PointF(bounds.Left + bounds.Width / 2, bounds.Top +
                    bounds.Height / 2);
                path.AddEllipse(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
            }
            return path;
        }

        PointF corner;
        if (this.Shape == GradientShape.BottomLeft)
            corner = new PointF(bounds.Left, bounds.Bottom);
        else if (this.Shape == GradientShape.BottomRight)
            corner = new PointF(bounds.Right, bounds.Bottom);
        else if (this.Shape == GradientShape.TopLeft)
            corner = new PointF(bounds.Left, bounds.Top);
        else
            corner = new PointF(bounds.Right, bounds.Top);

        // The rectangle is doubled around the corner, so the corner is its center and it still
        // covers the bounds.
        if (this.Kind == GradientKind.Rectangle)
        {
            RectangleF rectangle = RectangleF.Empty;
            rectangle.X = corner.X - bounds.Width;
            rectangle.Y = corner.Y - bounds.Height;
            rectangle.Width = 2 * bounds.Width;
            rectangle.Height = 2 * bounds.Height;
            path.AddRectangle(rectangle);
        }
        else
        {
            // The radius is the full diagonal, so a circle centered on one corner reaches the
            // opposite corner.
            float radius = (float)Math.Sqrt(bounds.Width * bounds.Width +
                bounds.Height * bounds.Height);
            path.AddEllipse(corner.X - radius, corner.Y - radius, 2 * radius, 2 * radius);
        }
        return path;
    }

    #endregion
}
