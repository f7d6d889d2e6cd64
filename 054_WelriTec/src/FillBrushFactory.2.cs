/*
 * Builds brushes for shape fills: solid colors, tinted textures, stretched or tiled pictures, and
 * linear or path gradients. The gradient entry points first return a solid brush when
 * IsUniformFill finds one flat color and opacity. Otherwise they pass the new brush, as an
 * IBrushTarget, to ApplyGradient, which builds either a six-stop two-color ramp or stops from the
 * fill's own color list. Both ramps then go through ApplyFocus, which can reverse them or mirror
 * them into a two-sided ramp. The image entry points prefer the passed bytes, fall back to the
 * fill's or a default image, and use a solid brush when no image is available.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FillBrushFactory
{
    /// <summary>
    /// Private so the factory is never instantiated; every member is static.
    /// </summary>
    private FillBrushFactory()
    {
    }

    /// <summary>
    /// Only a fully opaque color takes the fill opacity; a color that already carries alpha keeps
    /// it. Example: alpha 255 and opacity 0.5 give (int)127.5 = 127, while alpha 100 stays 100
    /// whatever the opacity.
    /// </summary>
    private static ArgbColor ApplyOpacity(ArgbColor color, double opacity)
    {
        int alpha = color.GetAlpha() == 255 ? (int)(255d * opacity) : color.GetAlpha();
        return new ArgbColor(alpha, color);
    }

    internal static FillBrush CreateSolidBrush(ArgbColor color, double opacity)
    {
        return new ColorBrushSource(ApplyOpacity(color, opacity));
    }

    /// <summary>
    /// Without any image bytes, the fore color is used as a solid fill at full opacity.
    /// </summary>
    internal static FillBrush CreateTexturedBrush(byte[] defaultImage, byte[] image, ArgbColor foreColor, ArgbColor backColor)
    {
        if (image == null)
        {
            image = defaultImage;
        }
        if (image == null)
        {
            return CreateSolidBrush(foreColor, 1d);
        }
        ImageBrush brush = new ImageBrush(image);
        brush.SetColorMap(new ArgbColor[] { ArgbColor.Black, foreColor, ArgbColor.White, backColor });
        // The scale is prepended, so in the matrix returned by GetTransform it acts before any
        // transform that matrix already holds.
        brush.GetTransform().Scale(0.75f, 0.75f, MatrixOrder.Prepend);
        return brush;
    }

    /// <summary>
    /// Stretches one image without repeating it (Clamp wrap mode), placed by the transformer's
    /// CreateFillMatrix from the image data read by FillImageReader and the fill's aspect-ratio
    /// lock. Falls back to the fill's image bytes, then to a solid brush in the fill color.
    /// </summary>
    internal static FillBrush CreatePictureBrush(WelriTec.Fields.Shape.VMLFill fill, byte[] image, ShapeTransformer transformer)
    {
        if (image == null)
        {
            image = fill.ImageBytes;
        }
        if (image == null)
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
        }
        ImageBrush brush = new ImageBrush(image, WrapMode.Clamp);
        brush.SetOpacity((float)fill.Opacity);
        FillImage fillImage = FillImageReader.Read(image);
        brush.SetTransform(transformer.CreateFillMatrix(fillImage, fill.LockAspectRatio, fill));
        return brush;
    }

    /// <summary>
    /// A fill is uniform only when it has no color list, both colors have equal ARGB values and
    /// both opacities compare exactly equal; such a fill needs no gradient.
    /// </summary>
    private static bool IsUniformFill(WelriTec.Fields.Shape.VMLFill fill)
    {
        if (!HasNoGradientColors(fill))
        {
            return false;
        }
        Color color = fill.ColorInternal;
        if (color.ToArgb() != fill.Color2Internal.ToArgb())
        {
            return false;
        }
        return fill.Opacity == fill.Opacity2;
    }

    /// <summary>
    /// Null and an empty array both mean the fill uses its two-color form.
    /// </summary>
    private static bool HasNoGradientColors(WelriTec.Fields.Shape.VMLFill fill)
    {
        if (fill.GradientColors != null)
        {
            return fill.GradientColors.Length == 0;
        }
        return true;
    }

    /// <summary>
    /// The path gradient takes its outline from context and its center from focusPoint.
    /// </summary>
    internal static FillBrush CreateFillBrush(FitContext context, WelriTec.Fields.Shape.VMLFill fill, PointF focusPoint)
    {
        if (IsUniformFill(fill))
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
        }
        PathGradientFill brush = new PathGradientFill(context, focusPoint);
        ApplyGradient(fill, brush);
        return brush;
    }

    private static void ApplyGradient(WelriTec.Fields.Shape.VMLFill fill, IBrushTarget target)
    {
        if (HasNoGradientColors(fill))
        {
            ApplyTwoColorGradient(fill, target);
            return;
        }
        ApplyMultiColorGradient(fill, target);
    }

    private static void ApplyTwoColorGradient(WelriTec.Fields.Shape.VMLFill fill, IBrushTarget target)
    {
        ArgbColor startColor = ArgbColor.FromColor(fill.ColorInternal);
        // The second color goes through BlendColor with the first before any opacity is applied.
        // Each end then takes its own opacity: Opacity at the start, Opacity2 at the end.
        ArgbColor endColor = ColorBlender.BlendColor(ArgbColor.FromColor(fill.Color2Internal), startColor);
        startColor = ApplyOpacity(startColor, fill.Opacity);
        endColor = ApplyOpacity(endColor, fill.Opacity2);
        // Stops sit at fixed positions from 0 to 1 in steps of 0.2; the four inner colors come
        // from Interpolate, which is not a straight linear mix.
        GradientStop[] stops = new GradientStop[6];
        stops[0] = new GradientStop(startColor, 0f);
        stops[1] = new GradientStop(Interpolate(startColor, endColor, 0.2f), 0.2f);
        stops[2] = new GradientStop(Interpolate(startColor, endColor, 0.4f), 0.4f);
        stops[3] = new GradientStop(Interpolate(startColor, endColor, 0.6f), 0.6f);
        stops[4] = new GradientStop(Interpolate(startColor, endColor, 0.8f), 0.8f);
        stops[5] = new GradientStop(endColor, 1f);
        target.SetGradientStops(ApplyFocus(stops, fill));
    }

    /// <summary>
    /// Clamps amount to 0..1 and mixes alpha, red, green and blue separately with
    /// InterpolateComponent.
    /// </summary>
    private static ArgbColor Interpolate(ArgbColor from, ArgbColor to, float amount)
    {
        amount = MathHelper.Clamp(amount, 0f, 1f);
        return new ArgbColor(
            InterpolateComponent(from.GetAlpha(), to.GetAlpha(), amount),
            InterpolateComponent(from.GetRed(), to.GetRed(), amount),
            InterpolateComponent(from.GetGreen(), to.GetGreen(), amount),
            InterpolateComponent(from.GetBlue(), to.GetBlue(), amount));
    }

    private static int InterpolateComponent(int from, int to, float amount)
    {
        if (to == from)
        {
            return from;
        }
        // The amount is pushed 0.1 away from a pivot of 0.5 + (from - to) / 765: down when below
        // it, up when above it, and unchanged exactly at it. Example: from 0 to 255 at 0.2, the
        // pivot is about 0.167, so the amount becomes 0.3 and the result is (int)76.5 = 76. From
        // 255 to 0, the pivot is about 0.833, so 0.2 becomes 0.1 and the result is (int)229.5 =
        // 229.
        return (int)(from + (to - from) * (amount + Math.Sign(amount - (0.5f + (from - to) / 765f)) * 0.1f));
    }

    /// <summary>
    /// Reached only when the fill has at least one color entry, because ApplyGradient checks for
    /// that first.
    /// </summary>
    private static void ApplyMultiColorGradient(WelriTec.Fields.Shape.VMLFill fill, IBrushTarget target)
    {
        BorderStyle4[] gradientColors = fill.GradientColors;
        int count = gradientColors.Length;
        GradientStop[] stops = new GradientStop[count];
        for (int i = 0; i < count; i++)
        {
            float position = (float)MathUtil2.ToFraction(gradientColors[i].BorderWidth);
            // Opacity runs linearly from Opacity2 at position 0 to Opacity at position 1. Example:
            // Opacity 1, Opacity2 0.5 and position 0.4 give 0.7.
            double opacity = fill.Opacity2 + (fill.Opacity - fill.Opacity2) * position;
            ArgbColor color = ApplyOpacity(ArgbColor.FromColor(gradientColors[i].BorderColor), opacity);
            stops[i] = new GradientStop(color, position);
        }

        // Only the first and last stops are inspected; the ramp is padded to span 0 to 1 by
        // repeating the end colors. Example: stops at 0.2 and 0.7 become 0, 0.2, 0.7 and 1.
        int size = stops.Length;
        if (stops[0].GetPosition() > 0f)
        {
            size++;
        }
        if (stops[stops.Length - 1].GetPosition() < 1f)
        {
            size++;
        }

        GradientStop[] result = stops;
        if (size > stops.Length)
        {
            result = new GradientStop[size];
            int offset = 0;
            if (stops[0].GetPosition() > 0f)
            {
                result[0] = new GradientStop(stops[0].GetColor(), 0f);
                offset++;
            }
            // offset is 1 when a start stop was inserted, which shifts the original stops one slot
            // to the right.
            Array.Copy(stops, 0, result, offset, stops.Length);
            if (stops[stops.Length - 1].GetPosition() < 1f)
            {
                result[size - 1] = new GradientStop(stops[stops.Length - 1].GetColor(), 1f);
            }
        }
        target.SetGradientStops(ApplyFocus(result, fill));
    }

    private static GradientStop[] ApplyFocus(GradientStop[] stops, WelriTec.Fields.Shape.VMLFill fill)
    {
        float focus = fill.Focus;
        // For gradient and shade fills at -135, -90 or -45 degrees, the focus moves 100 toward the
        // opposite sign: 50 becomes -50, -30 becomes 70, and 0 becomes 100, which reverses the
        // ramp.
        if (IsAxisAlignedGradient(fill))
        {
            focus = focus > 0f ? focus - 100f : focus + 100f;
        }
        if (focus == 0f)
        {
            return stops;
        }

        int count = stops.Length;
        GradientStop[] result;
        // Focus 100 flips the order of the stops and maps each position p to 1 - p.
        if (focus == 100f)
        {
            result = new GradientStop[stops.Length];
            for (int i = 0; i < count; i++)
            {
                result[count - 1 - i] = new GradientStop(stops[i].GetColor(), 1f - stops[i].GetPosition());
            }
            return result;
        }

        // Any other focus becomes a fraction and mirrors the ramp into twice as many stops.
        // Example: c0 at 0 and c1 at 1 with focus 50 give c0 at 0, c1 at 0.5, c1 at 0.5 and c0 at
        // 1. With focus -25 they give c1 at 0, c0 at 0.25, c0 at 0.25 and c1 at 1.
        focus *= 0.01f;
        float startScale;
        float endScale;
        if (focus > 0f)
        {
            startScale = 1f - focus;
            endScale = focus;
        }
        else
        {
            startScale = -focus;
            endScale = 1f + focus;
        }

        result = new GradientStop[count * 2];
        for (int i = 0; i < count; i++)
        {
            // Negative focus walks the stops backward and uses 1 - p, so the ramp is reversed
            // before it is mirrored.
            GradientStop stop = stops[focus > 0f ? i : count - 1 - i];
            float position = focus > 0f ? stop.GetPosition() : 1f - stop.GetPosition();
            result[i] = new GradientStop(stop.GetColor(), position * startScale);
            result[result.Length - 1 - i] = new GradientStop(stop.GetColor(), 1f - position * endScale);
        }
        return result;
    }

    /// <summary>
    /// Builds a FitContext holding one closed path for a path gradient. When the texture does not
    /// rotate with the shape, the path is the rectangle RotateBounds gives for the rotation, and
    /// the focus point is placed in that rectangle. Otherwise the focus is placed in the unrotated
    /// bounds and rotated about their center, and the path is the four rotated corners.
    /// </summary>
    internal static FillBrush CreateRotatedFillBrush(WelriTec.Fields.ShapeObject shape, SizeF size)
    {
        WelriTec.Fields.Shape.VMLFill fill = shape.Fill;
        FitContext context = new FitContext();
        CurvePath path = new CurvePath();
        path.SetClosed(true);
        context.Add(path);
        RectangleF bounds = new RectangleF(0f, 0f, size.Width, size.Height);
        PointF focusPoint;
        if (!shape.IsTextureRotated)
        {
            RectangleF rotatedBounds = GeometryHelper2.RotateBounds(bounds, (float)shape.Rotation);
            focusPoint = GeometryHelper2.GetFocusPoint((float)fill.FocusLeft, (float)fill.FocusTop, rotatedBounds);
            path.AddRectangle(rotatedBounds);
        }
        else
        {
            focusPoint = GeometryHelper2.GetFocusPoint((float)fill.FocusLeft, (float)fill.FocusTop, bounds);
            focusPoint = GeometryHelper2.RotatePoint(focusPoint, GeometryHelper2.GetCenter(bounds), (float)shape.Rotation);
            PointF[] corners = GeometryHelper2.GetRotatedCorners(bounds, (float)shape.Rotation);
            path.AddPolygon(corners);
        }
        return CreateFillBrush(context, fill, focusPoint);
    }

    /// <summary>
    /// Returns null for an empty size and a solid brush for a uniform fill; otherwise it builds a
    /// linear gradient.
    /// </summary>
    internal static FillBrush CreateShapeBrush(WelriTec.Fields.ShapeObject shape, SizeF size)
    {
        WelriTec.Fields.Shape.VMLFill fill = shape.Fill;
        if (ShapeStyleHelper.IsEmpty(size))
        {
            return null;
        }
        if (IsUniformFill(fill))
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
        }

        RectangleF bounds = new RectangleF(0f, 0f, size.Width, size.Height);
        // The fill angle is negated and turned a further -90 degrees: Angle 0 gives -90, and Angle
        // -90 gives 0.
        float angle = -(float)fill.Angle - 90f;
        float rotation = (float)shape.TotalRotation;
        RectangleF gradientBounds = RectangleF.Empty;
        TransformMatrix matrix = new TransformMatrix();
        // Without texture rotation, only the fill angle turns the brush, and the gradient box is
        // the bounds rotated by the shape's total rotation and then by -angle. With texture
        // rotation, the brush turns by rotation plus angle, and the box is the plain bounds
        // rotated by -angle.
        if (!shape.IsTextureRotated)
        {
            matrix.RotateAt(angle, GeometryHelper2.GetCenter(bounds));
            RectangleF rotatedBounds = GeometryHelper2.RotateBounds(bounds, rotation);
            gradientBounds = GeometryHelper2.RotateBounds(rotatedBounds, -angle);
        }
        else
        {
            matrix.RotateAt(rotation + angle, GeometryHelper2.GetCenter(bounds));
            gradientBounds = GeometryHelper2.RotateBounds(bounds, -angle);
        }

        LinearGradientFill brush = new LinearGradientFill(gradientBounds);
        brush.SetTransform(matrix);
        ApplyGradient(fill, brush);
        return brush;
    }

    /// <summary>
    /// Uses the same image fallbacks as CreatePictureBrush, but tiles the image when fill.Tiled is
    /// set and positions it with BuildFillMatrix.
    /// </summary>
    internal static FillBrush CreateTiledImageBrush(WelriTec.Fields.Shape.VMLFill fill, byte[] image, ShapeTransformer transformer)
    {
        if (image == null)
        {
            image = fill.ImageBytes;
        }
        if (image == null)
        {
            return CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
        }

        ImageBrush brush;
        if (!fill.Tiled)
        {
            brush = new ImageBrush(image);
        }
        else
        {
            // Each flip mode maps to the matching mirrored tile wrap mode; any other value tiles
            // without flipping.
            switch (fill.Tile.FlipMode)
            {
                case FlipMode2.FlipX:
                    brush = new ImageBrush(image, WrapMode.TileFlipX);
                    break;
                case FlipMode2.FlipY:
                    brush = new ImageBrush(image, WrapMode.TileFlipY);
                    break;
                case FlipMode2.FlipXY:
                    brush = new ImageBrush(image, WrapMode.TileFlipXY);
                    break;
                default:
                    brush = new ImageBrush(image, WrapMode.Tile);
                    break;
            }
        }

        FillImage fillImage = FillImageReader.Read(image);
        brush.SetTransform(transformer.BuildFillMatrix(fillImage, fill.LockAspectRatio, fill));
        return brush;
    }

    internal static bool IsAxisAlignedGradient(WelriTec.Fields.Shape.VMLFill fill)
    {
        switch (fill.FillType)
        {
            case FillKind.Gradient:
            case FillKind.Shade:
            case FillKind.ShadeScale:
                // The angle is truncated toward zero before the comparison, so -90.7 counts as
                // -90; other fill kinds are never axis aligned.
                int angle = (int)fill.Angle;
                return angle == -135 || angle == -90 || angle == -45;
            default:
                return false;
        }
    }
}
