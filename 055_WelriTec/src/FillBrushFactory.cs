/*
 * Builds brushes for shape fills: solid colors, tiled patterns, stretched or wrapped pictures, and
 * path or linear gradients. The picture and pattern builders fall back to a solid brush when no
 * image bytes exist, and the gradient builders return a solid brush when IsUniform finds nothing
 * to blend. Otherwise Fills makes color stops, either a six-stop ramp between two colors (Fill) or
 * one stop per fill handle (Gradient). Both kinds of stops then pass through Split, which can
 * reverse or mirror them according to the fill's angle value.
 */
using System;
using WelriTec.Fields.Shape;
using WelriTec.Core.DataStreamParser.Escher;

using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using WrapMode = System.Drawing.Drawing2D.WrapMode;
using MatrixOrder = System.Drawing.Drawing2D.MatrixOrder;

internal class FillBrushFactory
{
    private FillBrushFactory()
    {
    }
    /// <summary>
    /// Alpha is scaled only for fully opaque colors; any other alpha is kept and opacity ignored.
    /// Example: alpha 255 at opacity 0.5 gives (int)127.5 = 127, while alpha 200 stays 200.
    /// </summary>
    private static ArgbColor ApplyOpacity(ArgbColor c, double opacity)
    {
        int alpha = c.GetA() == 255
            ? (int)(255 * opacity)
            : c.GetA();

        return new ArgbColor(alpha, c);
    }
    internal static Brush CreateSolidBrush(ArgbColor c, double opacity)
    {
        return new SolidColorBrush(ApplyOpacity(c, opacity));
    }
    /// <summary>
    /// The pattern bytes take precedence over the image bytes. With neither, a solid brush in the
    /// foreground color at full opacity is returned.
    /// </summary>
    internal static Brush CreateTiledBrush(byte[] image, byte[] pattern, ArgbColor foreground, ArgbColor background)
    {
        if (pattern == null)
        {
            pattern = image;
        }
        if (pattern == null)
        {
            return CreateSolidBrush(foreground, 1);
        }

        Reference tile = new Reference(pattern);
        tile.RemapColors(new[]
        {
            ArgbColor.Black,
            foreground,
            ArgbColor.White,
            background
        });
        ((IBrushProperties)tile).GetTransform().Scale(0.75f, 0.75f, MatrixOrder.Prepend);
        // The 0.75 scale was prepended, so it acts on tile coordinates before any transform the
        // brush already carried.
        return tile;
    }
    /// <summary>
    /// An explicit image argument wins over the fill's stored picture; with neither, a solid
    /// fill-color brush at the fill opacity is returned.
    /// </summary>
    internal static Brush CreatePictureBrush(ShapeFillProperties fill, byte[] image, PictureFiller filler)
    {
        if (image == null)
        {
            image = fill.GetPicture();
        }
        if (image == null)
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.GetFillColor()), fill.GetOpacity());
        }

        // Clamp draws the picture once instead of repeating it across the shape.
        Reference tile = new Reference(image, WrapMode.Clamp);
        tile.SetOpacity((float)fill.GetOpacity());
        // The bytes are decoded separately so the filler can build its stretch transform from the
        // decoded image.
        DecodedImage decoded = ImageDecoder.Decode(image);
        ((IBrushProperties)tile).SetTransform(filler.CreateStretchTransform(decoded, fill.IsFilled(), fill));
        return tile;
    }
    /// <summary>
    /// A fill counts as uniform only if it has no handles, both colors have equal ARGB, and opacity
    /// equals focus. Focus is the opacity Fill gives the far end, so here both ends would render
    /// identically. The comparison is exact double equality.
    /// </summary>
    private static bool IsUniform(ShapeFillProperties fill)
    {
        if (!NoGradient(fill))
        {
            return false;
        }
        Color fillColor = fill.GetFillColor();
        if (fillColor.ToArgb() != fill.GetSecondaryColor().ToArgb())
        {
            return false;
        }
        return fill.GetOpacity() == fill.GetFocus();
    }
    /// <summary>
    /// A null handle array and an empty one are treated alike.
    /// </summary>
    private static bool NoGradient(ShapeFillProperties fill)
    {
        return fill.GetHandles() == null || fill.GetHandles().Length == 0;
    }
    internal static Brush CreateGradientBrush(Shape2 shape, ShapeFillProperties fill, PointF center)
    {
        if (IsUniform(fill))
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.GetFillColor()), fill.GetOpacity());
        }

        PathGradientFill background = new PathGradientFill(shape, center);
        Fills(fill, background);
        return background;
    }
    /// <summary>
    /// Fill and Gradient both write their stops into the same brush.
    /// </summary>
    private static void Fills(ShapeFillProperties fill, GradientBrush blend)
    {
        if (NoGradient(fill))
        {
            Fill(fill, blend);
        }
        else
        {
            Gradient(fill, blend);
        }
    }
    /// <summary>
    /// Position 0 gets the fill color at the fill opacity, and position 1 gets the combined
    /// secondary color at the focus value. The four inner stops come from Transition rather than
    /// plain linear steps.
    /// </summary>
    private static void Fill(ShapeFillProperties fill, GradientBrush blend)
    {
        ArgbColor background = ArgbColor.FromColor(fill.GetFillColor());
        ArgbColor foreground = ColorHelper.Combine(ArgbColor.FromColor(fill.GetSecondaryColor()), background);
        background = ApplyOpacity(background, fill.GetOpacity());
        foreground = ApplyOpacity(foreground, fill.GetFocus());

        ColorStop[] stops =
        {
            new ColorStop(background, 0f),
            new ColorStop(Transition(background, foreground, 0.2f), 0.2f),
            new ColorStop(Transition(background, foreground, 0.4f), 0.4f),
            new ColorStop(Transition(background, foreground, 0.6f), 0.6f),
            new ColorStop(Transition(background, foreground, 0.8f), 0.8f),
            new ColorStop(foreground, 1f)
        };

        blend.SetColorStops(Split(stops, fill));
    }
    /// <summary>
    /// The fraction is clamped to 0..1 first, and each ARGB channel is then blended on its own.
    /// </summary>
    private static ArgbColor Transition(ArgbColor bg, ArgbColor fg, float perc)
    {
        perc = AngleConverter.Clamp(perc, 0.0F, 1.0F);
        return
          new ArgbColor(
            Transition(bg.GetA(), fg.GetA(), perc),
            Transition(bg.GetR(), fg.GetR(), perc),
            Transition(bg.GetG(), fg.GetG(), perc),
            Transition(bg.GetB(), fg.GetB(), perc));
    }
    /// <summary>
    /// The fraction is nudged by ±0.1 depending on which side of a threshold it falls. That
    /// threshold is 0.5 shifted by (b - x) / 765. Example: b=0, x=255, p=0.2 gives a threshold of
    /// about 0.167, so the factor is 0.3 and the result is 76. Reversed, b=255, x=0, p=0.2 gives a
    /// threshold of about 0.833, so the factor is 0.1 and the result is 229. Equal channels return
    /// unchanged.
    /// </summary>
    private static int Transition(int b, int x, float p)
    {
        if (x == b)
            return b;

        return (int)(b + ((x - b) * (p + (Math.Sign(p - (0.5f + ((b - x) / 765f))) * .1f))));
    }
    /// <summary>
    /// Each handle becomes one stop. Its opacity is interpolated linearly from focus at position 0
    /// to opacity at position 1. Example: focus 0.2, opacity 1, position 0.5 gives 0.6. Fills calls
    /// this only when at least one handle exists.
    /// </summary>
    private static void Gradient(ShapeFillProperties fill, GradientBrush blend)
    {
        Handle[] input = fill.GetHandles();
        int length = input.Length;
        ColorStop[] stops = new ColorStop[length];
        for (int i = 0; i < length; i++)
        {
            double position = (float)FractionConverter.ToFraction(input[i].Position);
            double transparency = fill.GetFocus() + (fill.GetOpacity() - fill.GetFocus()) * position;
            ArgbColor color = ApplyOpacity(ArgbColor.FromColor(input[i].Color), transparency);
            stops[i] = new ColorStop(color, (float)position);
        }

        // The stops must cover 0..1, so the first or last color is copied to an end that is
        // missing. Example: positions 0.25 and 0.75 become 0, 0.25, 0.75, 1.
        int count = stops.Length;
        if (stops[0].GetPosition() > 0f)
        {
            count++;
        }
        if (stops[stops.Length - 1].GetPosition() < 1f)
        {
            count++;
        }

        ColorStop[] padded = stops;
        if (count > stops.Length)
        {
            padded = new ColorStop[count];
            int offset = 0;
            if (stops[0].GetPosition() > 0f)
            {
                padded[0] = new ColorStop(stops[0].GetColor(), 0f);
                offset++;
            }
            Array.Copy(stops, 0, padded, offset, stops.Length);
            if (stops[stops.Length - 1].GetPosition() < 1f)
            {
                padded[count - 1] = new ColorStop(stops[stops.Length - 1].GetColor(), 1f);
            }
        }
        blend.SetColorStops(Split(padded, fill));
    }
    /// <summary>
    /// The value is a percentage. At 0 the stops pass through unchanged. At exactly 100 their order
    /// and positions are reversed. Any other value reflects them into twice as many stops.
    /// </summary>
    private static ColorStop[] Split(ColorStop[] blend, ShapeFillProperties fill)
    {
        float shade = (float)fill.GetAngle();
        if (HasShadeFill(fill))
        {
            // For the matching shade fills the value shifts by 100 toward the other sign, so an
            // angle of 0 becomes -100.
            shade = shade > 0f ? shade - 100f : shade + 100f;
        }
        if (shade == 0f)
        {
            return blend;
        }

        int bound = blend.Length;
        ColorStop[] modifiedBlend;
        if (shade == 100f)
        {
            modifiedBlend = new ColorStop[blend.Length];
            for (int j = 0; j < bound; j++)
            {
                modifiedBlend[bound - 1 - j] = new ColorStop(blend[j].GetColor(), 1f - blend[j].GetPosition());
            }
            return modifiedBlend;
        }

        shade *= 0.01f;
        float a, b;
        if (shade > 0f)
        {
            a = 1f - shade;
            b = shade;
        }
        else
        {
            a = -shade;
            b = 1f + shade;
        }

        modifiedBlend = new ColorStop[bound * 2];
        for (int j = 0; j < bound; j++)
        {
            ColorStop entry = blend[shade > 0f ? j : bound - 1 - j];
            float c = shade > 0f ? entry.GetPosition() : 1f - entry.GetPosition();
            modifiedBlend[j] = new ColorStop(entry.GetColor(), c * a);
            modifiedBlend[modifiedBlend.Length - 1 - j] = new ColorStop(entry.GetColor(), 1f - c * b);
        }
        return modifiedBlend;
    }
    /// <summary>
    /// Both branches build one closed figure and a center point, then pass them to
    /// CreateGradientBrush. The first branch works in the bounding box of the rotated rectangle.
    /// The second positions the center in the unrotated box, rotates it about the box center, and
    /// outlines the rotated corners.
    /// </summary>
    internal static Brush CreateRotatedBrush(ShapeObject3 shape, SizeF size)
    {
        ShapeFillProperties fill = shape.LineFormat();
        Shape2 path = new Shape2();
        FigurePath figure = new FigurePath();
        figure.SetClosed(true);
        path.Add(figure);
        RectangleF border = new RectangleF(0, 0, size.Width, size.Height);

        PointF center;
        if (!shape.IsLayoutInCell2())
        {
            RectangleF bounds = PointMath.GetRotatedBounds(border, (float)shape.GetScaledValue());
            center = PointMath.GetRelativePoint((float)fill.GetBlendStart(), (float)fill.GetBlendEnd(), bounds);
            figure.AddRectangle(bounds);
        }
        else
        {
            center = PointMath.GetRelativePoint((float)fill.GetBlendStart(), (float)fill.GetBlendEnd(), border);
            center = PointMath.RotatePoint(center, PointMath.GetCenter(border), (float)shape.GetScaledValue());
            PointF[] corners = PointMath.GetRotatedCorners(border, (float)shape.GetScaledValue());
            figure.AddPolygon(corners);
        }
        return CreateGradientBrush(path, fill, center);
    }
    /// <summary>
    /// An empty size returns null, so callers must handle a missing brush.
    /// </summary>
    internal static Brush CreateGeometryBrush(ShapeObject3 shape, SizeF size)
    {
        ShapeFillProperties fill = shape.LineFormat();
        if (SizeHelper.IsEmpty(size))
        {
            return null;
        }
        if (IsUniform(fill))
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.GetFillColor()), fill.GetOpacity());
        }

        RectangleF bounds = new RectangleF(0, 0, size.Width, size.Height);
        // The angle is the negated blur value minus 90. A blur of 0 therefore rotates the gradient
        // by -90 degrees.
        float angle = -(float)fill.GetBlur() - 90f;
        float rotation = (float)shape.GetAccumulatedWidth();
        RectangleF gradientBounds = RectangleF.Empty;
        TransformationMatrix matrix = new TransformationMatrix();

        // In the first branch only the gradient angle goes into the matrix, and the shape rotation
        // only enlarges the bounds. In the second branch both rotations are combined in the
        // matrix.
        if (!shape.IsLayoutInCell2())
        {
            matrix.RotateAt(angle, PointMath.GetCenter(bounds));
            RectangleF rotated = PointMath.GetRotatedBounds(bounds, rotation);
            gradientBounds = PointMath.GetRotatedBounds(rotated, -angle);
        }
        else
        {
            matrix.RotateAt(rotation + angle, PointMath.GetCenter(bounds));
            gradientBounds = PointMath.GetRotatedBounds(bounds, -angle);
        }

        LinearGradientFill background = new LinearGradientFill(gradientBounds);
        ((IBrushProperties)background).SetTransform(matrix);
        Fills(fill, background);
        return background;
    }
    /// <summary>
    /// A solid fallback is used as in CreatePictureBrush. When GetLineEnabled is false the
    /// constructor's default wrap is used and the flip setting is ignored; otherwise the flip
    /// selects a mirroring tile mode.
    /// </summary>
    internal static Brush CreateWrappedBrush(ShapeFillProperties fill, byte[] image, PictureFiller filler)
    {
        if (image == null)
        {
            image = fill.GetPicture();
        }
        if (image == null)
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.GetFillColor()), fill.GetOpacity());
        }

        Reference tile;
        if (!fill.GetLineEnabled())
        {
            tile = new Reference(image);
        }
        else
        {
            switch (fill.GetTransform().Flip)
            {
                case FlipOrientation.Horizontal:
                    tile = new Reference(image, WrapMode.TileFlipX);
                    break;
                case FlipOrientation.Vertical:
                    tile = new Reference(image, WrapMode.TileFlipY);
                    break;
                case FlipOrientation.Both:
                    tile = new Reference(image, WrapMode.TileFlipXY);
                    break;
                default:
                    tile = new Reference(image, WrapMode.Tile);
                    break;
            }
        }

        DecodedImage decoded = ImageDecoder.Decode(image);
        ((IBrushProperties)tile).SetTransform(filler.CreateTileTransform(decoded, fill.IsFilled(), fill));
        return tile;
    }
    /// <summary>
    /// True only for the three shade fill types whose blur value, truncated to an int, is exactly
    /// -135, -90 or -45. Because of the truncation, -45.7 also counts.
    /// </summary>
    internal static bool HasShadeFill(ShapeFillProperties fill)
    {
        switch (fill.GetFillType())
        {
            case FillType.Shade:
            case FillType.ShadeScale:
            case FillType.ShadeTitle:
                int angle = (int)fill.GetBlur();
                if (angle == -135 || angle == -90 || angle == -45) { return true; }
                return false;

            default:
                return false;
        }
    }

}
