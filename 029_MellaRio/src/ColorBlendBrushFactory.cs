/*
 * Builds GDI+ brushes that fill a rectangle with a two-color gradient. The gradient is set either
 * by a fixed angle with a sigma bell falloff or by a direction and variant pair that maps to a
 * linear, path or solid brush. Each constructor fixes one mode through isGeneralGradientBrush, and
 * CreateBrush(rect, back) reads the stored settings on every call. CreateBrush(rect, alpha)
 * rewrites the stored colors for one call, delegates to CreateBrush(rect, false) and then restores
 * them. Every call returns a new brush that the caller owns.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ColorBlendBrushFactory
{
    private Color startColor;
    private Color endColor;
    /// <summary>
    /// Only the direction constructor sets these two fields; the angle constructor leaves them at
    /// their defaults.
    /// </summary>
    private BlendDirection2 gradientStyle;
    private PrintMode variants;
    /// <summary>
    /// Null keeps the plain two-color gradient. Only linear brushes built from gradientStyle use
    /// it.
    /// </summary>
    private ColorBlend blend;
    /// <summary>
    /// Only the angle constructor sets gradientAngle, sigmaShape and sigmaVertex.
    /// </summary>
    private int gradientAngle;
    private float sigmaShape;
    private float sigmaVertex;
    /// <summary>
    /// Tells CreateBrush which constructor's settings to use.
    /// </summary>
    private bool isGeneralGradientBrush;


    public ColorBlendBrushFactory(Color start, Color endColor, BlendDirection2 gradientStyle, PrintMode variants, ColorBlend blend)
    {
        this.startColor = start;
        this.endColor = endColor;
        this.gradientStyle = gradientStyle;
        this.variants = variants;
        this.blend = blend;
        isGeneralGradientBrush = false;
    }

    public ColorBlendBrushFactory(Color startColor, Color endColor, int gradientAngle, float sigmaShape, float sigmaVertex, ColorBlend blend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.gradientAngle = gradientAngle;
        this.sigmaShape = sigmaShape;
        this.sigmaVertex = sigmaVertex;
        this.blend = blend;
        isGeneralGradientBrush = true;
    }

    public Brush CreateBrush(RectangleF rect, bool back)
    {
        // A zero or negative size returns plain white, because LinearGradientBrush rejects a
        // rectangle with no width or height.
        if (rect.Width <= 0 || rect.Height <= 0)
            return new SolidBrush(Color.White);

        Color start, end;
        // back reverses every style by swapping the two colors before any style is applied.
        if (back)
        {
            start = endColor;
            end = startColor;
        }
        else
        {
            start = startColor;
            end = endColor;
        }

        if (isGeneralGradientBrush)
        {
            // The angle is used as given and not scaled to the rectangle. The bell puts the full
            // end color at sigmaShape along the run, with sigmaVertex as its strength. This branch
            // returns before the blend is applied.
            LinearGradientBrush generalBrush = new LinearGradientBrush(rect, start, end, gradientAngle, false);
            generalBrush.WrapMode = WrapMode.TileFlipXY;
            generalBrush.SetSigmaBellShape(sigmaShape, sigmaVertex);
            return generalBrush;
        }

        LinearGradientBrush grBrush = null;
        // Variant1 and Variant2 sweep once, in opposite color orders. Variant3 and Variant4 use
        // focus .5, so the end color peaks mid-rectangle and fades back to start at both edges.
        // DiagonalUp lists its colors in the opposite order from the other linear directions.
        switch (gradientStyle)
        {
            case BlendDirection2.DiagonalUp:
                {
                    switch (variants)
                    {
                        case PrintMode.Variant1:
                            grBrush = CreateLinearBrush(rect, end, start, -45f, 1f);
                            break;
                        case PrintMode.Variant2:
                            grBrush = CreateLinearBrush(rect, start, end, -45f, 1f);
                            break;
                        case PrintMode.Variant3:
                            grBrush = CreateLinearBrush(rect, end, start, -45f, .5f);
                            break;
                        case PrintMode.Variant4:
                            grBrush = CreateLinearBrush(rect, start, end, -45f, .5f);
                            break;
                    }
                    break;
                }
            case BlendDirection2.DiagonalDown:
                {
                    switch (variants)
                    {
                        case PrintMode.Variant1:
                            grBrush = CreateLinearBrush(rect, start, end, 45f, 1f);
                            break;
                        case PrintMode.Variant2:
                            grBrush = CreateLinearBrush(rect, end, start, 45f, 1f);
                            break;
                        case PrintMode.Variant3:
                            grBrush = CreateLinearBrush(rect, start, end, 45f, .5f);
                            break;
                        case PrintMode.Variant4:
                            grBrush = CreateLinearBrush(rect, end, start, 45f, .5f);
                            break;
                    }
                    break;
                }
            case BlendDirection2.Vertical:
                {
                    switch (variants)
                    {
                        case PrintMode.Variant1:
                            grBrush = CreateLinearBrush(rect, start, end, 90f, 1f);
                            break;
                        case PrintMode.Variant2:
                            grBrush = CreateLinearBrush(rect, end, start, 90f, 1f);
                            break;
                        case PrintMode.Variant3:
                            grBrush = CreateLinearBrush(rect, start, end, 90f, .5f);
                            break;
                        case PrintMode.Variant4:
                            grBrush = CreateLinearBrush(rect, end, start, 90f, .5f);
                            break;
                    }
                    break;
                }
            case BlendDirection2.Horizontal:
                {
                    switch (variants)
                    {
                        case PrintMode.Variant1:
                            grBrush = CreateLinearBrush(rect, start, end, 0f, 1f);
                            break;
                        case PrintMode.Variant2:
                            grBrush = CreateLinearBrush(rect, end, start, 0f, 1f);
                            break;
                        case PrintMode.Variant3:
                            // This brush is built directly rather than through CreateLinearBrush,
                            // so it keeps the default wrap mode with a bell of focus .5 and scale
                            // 1.
                            grBrush = new LinearGradientBrush(rect, start, end, 0f, true);
                            grBrush.SetSigmaBellShape(.5f, 1f);
                            break;
                        case PrintMode.Variant4:
                            grBrush = CreateLinearBrush(rect, end, start, 0f, .5f);
                            break;
                    }
                    break;
                }
            case BlendDirection2.FromCenter:
                {
                    // Variant2 puts end at the center and start at the border; every other variant
                    // keeps start at the center.
                    if (variants == PrintMode.Variant2)
                    {
                        Color swap = end;
                        end = start;
                        start = swap;
                    }
                    return CreatePathBrush(rect, start, end);
                }
            case BlendDirection2.FromCorner:
                {
                    // Each variant doubles the rectangle and shifts it so that one corner of the
                    // original becomes the new center, where start appears. For rect (10, 10, 100,
                    // 50), Variant1 gives (-90, -40, 200, 100), centered on (10, 10), the top-left
                    // corner. Variant2 centers on the top-right corner, Variant3 on the
                    // bottom-left and Variant4 on the bottom-right. rect is a copy, so the
                    // caller's value is unchanged.
                    switch (variants)
                    {
                        case PrintMode.Variant1:
                            rect.X -= rect.Width;
                            rect.Y -= rect.Height;
                            rect.Width *= 2;
                            rect.Height *= 2;
                            break;
                        case PrintMode.Variant2:
                            rect.Y -= rect.Height;
                            rect.Width *= 2;
                            rect.Height *= 2;
                            break;
                        case PrintMode.Variant3:
                            rect.X -= rect.Width;
                            rect.Width *= 2;
                            rect.Height *= 2;
                            break;
                        case PrintMode.Variant4:
                            rect.Width *= 2;
                            rect.Height *= 2;
                            break;
                    }
                    return CreatePathBrush(rect, start, end);
                }
            // Any other style yields a flat brush in the start color.
            default:
                return new SolidBrush(start);
        }

        // A variant that no inner case matches leaves grBrush null, which also falls back to a
        // solid start brush.
        if (grBrush == null)
            return new SolidBrush(start);

        // A supplied blend replaces the two-color interpolation and its bell falloff with the
        // blend's colors and positions.
        if (blend != null)
            grBrush.InterpolationColors = blend;
        return grBrush;
    }

    private static LinearGradientBrush CreateLinearBrush(RectangleF rect, Color start, Color end, float angle, float focus)
    {
        // Passing true scales the angle with the rectangle's aspect ratio. TileFlipXY mirrors the
        // gradient beyond rect instead of repeating it, and focus places the full end color at
        // that fraction of the run.
        LinearGradientBrush grBrush = new LinearGradientBrush(rect, start, end, angle, true);
        grBrush.WrapMode = WrapMode.TileFlipXY;
        grBrush.SetSigmaBellShape(focus, 1f);
        return grBrush;
    }

    private static PathGradientBrush CreatePathBrush(RectangleF rect, Color start, Color end)
    {
        // The rectangle path yields its four corners. The points are copied out first, so the path
        // can be disposed at once.
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        PointF[] points = path.PathPoints;
        path.Dispose();
        // The center point defaults to the centroid of the points, which is the middle of the
        // rectangle and gets start. The single surround color is used for all four corners.
        PathGradientBrush pathGBrush = new PathGradientBrush(points);
        pathGBrush.CenterColor = start;
        Color[] colors = { end };
        pathGBrush.SurroundColors = colors;
        return pathGBrush;
    }

    /// <summary>
    /// Darkens both colors by scaling each RGB channel by alpha: R 200 at alpha 0.5 becomes 100.
    /// The result stays opaque rather than translucent. alpha must keep every channel within
    /// 0..255, because Color.FromArgb throws otherwise.
    /// </summary>
    public Brush CreateBrush(RectangleF rect, float alpha)
    {
        if (rect.Width <= 0 || rect.Height <= 0)
            return new SolidBrush(Color.White);

        Color savedStart = startColor;
        Color savedEnd = endColor;
        try
        {
            startColor = Color.FromArgb((int)(startColor.R * alpha), (int)(startColor.G * alpha), (int)(startColor.B * alpha));
            // FromArgb would turn Color.Empty into an ordinary color, so an empty color is put
            // back as empty.
            if (savedStart.IsEmpty)
                startColor = Color.Empty;
            endColor = Color.FromArgb((int)(endColor.R * alpha), (int)(endColor.G * alpha), (int)(endColor.B * alpha));
            if (savedEnd.IsEmpty)
                endColor = Color.Empty;
            // The finally block restores the fields even if brush creation throws.
            return CreateBrush(rect, false);
        }
        finally
        {
            startColor = savedStart;
            endColor = savedEnd;
        }
    }
}
