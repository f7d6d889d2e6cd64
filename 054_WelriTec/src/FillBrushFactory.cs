/*
 * Turns fill settings into spr䎙 brushes: solid, image, path-gradient and linear-gradient. Entry
 * points first fall back to a solid brush when no image exists or the gradient is uniform.
 * Gradients share one path: ApplyGradientStops builds a two-color or multi-color stop list, and
 * ApplyFocus reverses or mirrors that list before it goes on the brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FillBrushFactory
{
    private FillBrushFactory()
    {
    }

    /// <summary>
    /// Only a color.ᜀ() of exactly 255 is replaced, by opacity times 255 truncated, so opacity 0.5
    /// gives (int)127.5 = 127; any other value is kept.
    /// </summary>
    private static spr䎛 ApplyOpacity(spr䎛 color, double opacity)
    {
        return new spr䎛((color.ᜀ() != 255) ? color.ᜀ() : ((int)(opacity * 255)), color);
    }

    internal static spr䎙 CreateSolidBrush(spr䎛 color, double opacity)
    {
        return new spr䎲(ApplyOpacity(color, opacity));
    }

    /// <summary>
    /// The explicit image wins over defaultImage; with neither, a solid foreColor brush at opacity
    /// 1 is returned instead of an image brush.
    /// </summary>
    internal static spr䎙 CreateTextureBrush(byte[] defaultImage, byte[] image, spr䎛 foreColor, spr䎛 backColor)
    {
        if (image == null)
        {
            image = defaultImage;
        }

        if (image == null)
        {
            return CreateSolidBrush(foreColor, 1);
        }

        spr䎻 brush = new spr䎻(image);
        brush.ᜀ(new spr䎛[] { spr䎛.ថ, foreColor, spr䎛.ᜏ, backColor });
        brush.ᜋ().ᜀ(0.75f, 0.75f, MatrixOrder.Prepend);
        return brush;
    }

    /// <summary>
    /// With no image, the fill's own color and opacity give a solid brush. WrapMode.Clamp draws the
    /// image once without tiling; without scaleToResolution the transform comes from
    /// geometry.method_5 with imageInfo.ᜐ() and LockAspectRatio.
    /// </summary>
    internal static spr䎙 CreateFillFromImage(WelriTec.Fields.Shape.VMLFill fill, byte[] image, ShapeGeometryHelper geometry, bool scaleToResolution)
    {
        if (image == null)
        {
            image = fill.ImageBytes;
        }

        if (image == null)
        {
            return CreateSolidBrush(spr䎛.ᜀ(fill.ColorInternal), fill.Opacity);
        }

        spr䎻 brush = new spr䎻(image, WrapMode.Clamp);
        brush.ᜀ((float)fill.Opacity);
        if (scaleToResolution)
        {
            ScaleToResolution(brush);
        }
        else
        {
            spr䢠 imageInfo = spr䢡.__n956e6de7a9f35b6174829277(image);
            brush.ᜀ(geometry.method_5(imageInfo.ᜐ(), fill.LockAspectRatio));
        }

        return brush;
    }

    /// <summary>
    /// True only with no gradient list, equal packed ARGB values and equal opacities; ToArgb
    /// ignores whether a Color was made by name. Callers then use one solid brush.
    /// </summary>
    private static bool IsUniformFill(WelriTec.Fields.Shape.VMLFill fill)
    {
        if (HasNoGradientColors(fill))
        {
            Color colorInternal = fill.ColorInternal;
            if (colorInternal.ToArgb() == fill.Color2Internal.ToArgb())
            {
                return fill.Opacity == fill.Opacity2;
            }
        }

        return false;
    }

    private static bool HasNoGradientColors(WelriTec.Fields.Shape.VMLFill fill)
    {
        return fill.GradientColors == null || fill.GradientColors.Length == 0;
    }

    internal static spr䎙 CreatePathGradientBrush(spr䟞 path, WelriTec.Fields.Shape.VMLFill fill, PointF center)
    {
        if (IsUniformFill(fill))
        {
            Color colorInternal = fill.ColorInternal;
            return CreateSolidBrush(spr䎛.ᜀ(colorInternal), fill.Opacity);
        }

        spr䎯 brush = new spr䎯(path, center);
        ApplyGradientStops(fill, brush);
        return brush;
    }

    private static void ApplyGradientStops(WelriTec.Fields.Shape.VMLFill fill, spr䎣 brush)
    {
        if (HasNoGradientColors(fill))
        {
            ApplyTwoColorGradient(fill, brush);
            return;
        }

        ApplyMultiColorGradient(fill, brush);
    }

    /// <summary>
    /// Six stops at 0, 0.2 … 1 run from ColorInternal to an end color from ColorBlender.smethod_3.
    /// Opacity and Opacity2 go on the ends first, so the four middle stops are interpolated from
    /// the adjusted colors.
    /// </summary>
    private static void ApplyTwoColorGradient(WelriTec.Fields.Shape.VMLFill fill, spr䎣 brush)
    {
        spr䎛 fromArgb = spr䎛.ᜀ(fill.ColorInternal);
        spr䎛 endColor = ColorBlender.smethod_3(spr䎛.ᜀ(fill.Color2Internal), fromArgb);
        fromArgb = ApplyOpacity(fromArgb, fill.Opacity);
        endColor = ApplyOpacity(endColor, fill.Opacity2);
        brush.ᜀ(ApplyFocus(new[]
        {
            new spr䎦(fromArgb, 0f),
            new spr䎦(InterpolateColor(fromArgb, endColor, 0.2f), 0.2f),
            new spr䎦(InterpolateColor(fromArgb, endColor, 0.4f), 0.4f),
            new spr䎦(InterpolateColor(fromArgb, endColor, 0.6f), 0.6f),
            new spr䎦(InterpolateColor(fromArgb, endColor, 0.8f), 0.8f),
            new spr䎦(endColor, 1f)
        }, fill));
    }

    private static spr䎛 InterpolateColor(spr䎛 from, spr䎛 to, float position)
    {
        position = spr㾐.ᜀ(position, 0f, 1f);

        return new spr䎛(InterpolateComponent(from.ᜀ(), to.ᜀ(), position), InterpolateComponent(from.ᜁ(), to.ᜁ(), position), InterpolateComponent(from.ᜂ(), to.ᜂ(), position), InterpolateComponent(from.ᜃ(), to.ᜃ(), position));
    }

    /// <summary>
    /// Unequal components have position pushed 0.1 away from a threshold of 0.5 + (from - to) /
    /// 765. From 0 to 255 at 0.2 the threshold is about 0.167, so 0.3 is used: (int)76.5 = 76. From
    /// 255 to 0 at 0.2 it is about 0.833, so 0.1 is used: 229. A position exactly on the threshold
    /// gets no shift.
    /// </summary>
    private static int InterpolateComponent(int from, int to, float position)
    {
        if (to == from)
        {
            return from;
        }

        return (int) (from + (to - from) * (position + Math.Sign(position - (0.5f + (from - to) / 765f)) * 0.1f));
    }

    private static void ApplyMultiColorGradient(WelriTec.Fields.Shape.VMLFill fill, spr䎣 brush)
    {
        GradientColorStop[] gradientColors = fill.GradientColors;
        int count = gradientColors.Length;
        spr䎦[] stops = new spr䎦[count];
        for (int i = 0; i < count; i++)
        {
            double position = (float)spr㽻.ᜀ(gradientColors[i].int_0);
            // Opacity runs linearly from Opacity2 at position 0 to Opacity at 1, so 0.2, 1 and
            // position 0.5 give 0.6. Empty lists never reach here, since ApplyGradientStops routes
            // them to the two-color path.
            double opacity = fill.Opacity2 + (fill.Opacity - fill.Opacity2) * position;
            spr䎛 color = ApplyOpacity(spr䎛.ᜀ(gradientColors[i].color_0), opacity);
            stops[i] = new spr䎦(color, (float)position);
        }

        // Padding makes the list span 0 to 1 by copying the first color to 0 and the last to 1
        // where missing, so stops at 0.3 and 0.7 become 0, 0.3, 0.7, 1.
        int totalCount = stops.Length;
        if (stops[0].ᜁ() > 0f)
        {
            totalCount++;
        }

        if (stops[stops.Length - 1].ᜁ() < 1f)
        {
            totalCount++;
        }

        spr䎦[] completeStops = stops;
        if (totalCount > stops.Length)
        {
            completeStops = new spr䎦[totalCount];
            int startIndex = 0;
            if (stops[0].ᜁ() > 0f)
            {
                completeStops[0] = new spr䎦(stops[0].ᜀ(), 0f);
                startIndex++;
            }

            Array.Copy(stops, 0, completeStops, startIndex, stops.Length);
            if (stops[stops.Length - 1].ᜁ() < 1f)
            {
                completeStops[totalCount - 1] = new spr䎦(stops[stops.Length - 1].ᜀ(), 1f);
            }
        }

        brush.ᜀ(ApplyFocus(completeStops, fill));
    }

    /// <summary>
    /// For linear types a positive focus loses 100 and a zero or negative one gains 100, so 50
    /// becomes -50 and 0 becomes 100. Focus 0 returns the stops unchanged; 100 reverses them at 1 -
    /// position, keeping positions ascending.
    /// </summary>
    private static spr䎦[] ApplyFocus(spr䎦[] stops, WelriTec.Fields.Shape.VMLFill fill)
    {
        float focus = fill.Focus;
        if (IsLinearGradientFillType(fill))
        {
            focus = (focus > 0f) ? (focus - 100f) : (focus + 100f);
        }

        if (focus == 0f)
        {
            return stops;
        }

        int count = stops.Length;
        if (focus == 100f)
        {
            spr䎦[] reversed = new spr䎦[stops.Length];
            for (int i = 0; i < count; i++)
            {
                reversed[count - 1 - i] = new spr䎦(stops[i].ᜀ(), 1f - stops[i].ᜁ());
            }

            return reversed;
        }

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

        spr䎦[] mirrored = new spr䎦[count * 2];
        for (int j = 0; j < count; j++)
        {
            spr䎦 stop = stops[(focus > 0f) ? j : (count - 1 - j)];
            float position = (focus > 0f) ? stop.ᜁ() : (1f - stop.ᜁ());
            mirrored[j] = new spr䎦(stop.ᜀ(), position * startScale);
            mirrored[mirrored.Length - 1 - j] = new spr䎦(stop.ᜀ(), 1f - position * endScale);
        }

        return mirrored;
    }

    /// <summary>
    /// The path starts at the origin with size's width and height. With IsTextureRotated the focus
    /// point is rotated by Rotation about spr㾆.ᜁ(rect) and the figure takes the rotated corners;
    /// otherwise point and figure both use the rectangle spr㾆.ᜁ returns for rect and Rotation.
    /// </summary>
    internal static spr䎙 CreateFocusedPathBrush(WelriTec.Fields.ShapeObject shape, SizeF size)
    {
        WelriTec.Fields.Shape.VMLFill vmlFill = shape.Fill;
        spr䟞 path = new spr䟞();
        spr䟟 figure = new spr䟟();
        figure.ᜀ(true);
        path.ᜀ(figure);
        RectangleF rect = new RectangleF(0f, 0f, size.Width, size.Height);
        PointF point;
        if (shape.IsTextureRotated)
        {
            point = spr㾆.ᜀ((float)vmlFill.FocusLeft, (float)vmlFill.FocusTop, rect);
            point = spr㾆.ᜁ(point, spr㾆.ᜁ(rect), (float)shape.Rotation);
            PointF[] corners = spr㾆.ᜀ(rect, (float)shape.Rotation);
            figure.ᜂ(corners);
        }
        else
        {
            RectangleF rectangleF = spr㾆.ᜁ(rect, (float)shape.Rotation);
            point = spr㾆.ᜀ((float)vmlFill.FocusLeft, (float)vmlFill.FocusTop, rectangleF);
            figure.ᜁ(rectangleF);
        }

        return CreatePathGradientBrush(path, vmlFill, point);
    }

    /// <summary>
    /// Returns null when ShapeImageHelper.smethod_0(size) is true, so callers must allow for no
    /// brush.
    /// </summary>
    internal static spr䎙 CreateLinearGradientBrush(WelriTec.Fields.ShapeObject shape, SizeF size)
    {
        WelriTec.Fields.Shape.VMLFill fill = shape.Fill;
        if (ShapeImageHelper.smethod_0(size))
        {
            return null;
        }

        if (IsUniformFill(fill))
        {
            return CreateSolidBrush(spr䎛.ᜀ(fill.ColorInternal), fill.Opacity);
        }

        RectangleF rect = new RectangleF(0f, 0f, size.Width, size.Height);
        // Angle 0 gives -90 and Angle 45 gives -135. With IsTextureRotated, TotalRotation is added
        // to the angle passed to transform.ᜀ; otherwise it goes to spr㾆.ᜁ with the rectangle
        // first. Both branches then pass -angle to spr㾆.ᜁ.
        float angle = -(float)fill.Angle - 90f;
        float totalRotation = (float)shape.TotalRotation;
        RectangleF result = RectangleF.Empty;
        spr䎮 transform = new spr䎮();
        if (shape.IsTextureRotated)
        {
            transform.ᜀ(totalRotation + angle, spr㾆.ᜁ(rect));
            result = spr㾆.ᜁ(rect, -angle);
        }
        else
        {
            transform.ᜀ(angle, spr㾆.ᜁ(rect));
            result = spr㾆.ᜁ(spr㾆.ᜁ(rect, totalRotation), -angle);
        }

        spr䎨 brush = new spr䎨(result);
        brush.ᜀ(transform);
        ApplyGradientStops(fill, brush);
        return brush;
    }

    internal static spr䎙 CreateTiledPictureBrush(WelriTec.Fields.Shape.VMLFill fill, byte[] image, ShapeGeometryHelper geometry, bool scaleToResolution)
    {
        if (image == null)
        {
            image = fill.ImageBytes;
        }

        if (image == null)
        {
            return CreateSolidBrush(spr䎛.ᜀ(fill.ColorInternal), fill.Opacity);
        }

        spr䎻 brush;
        // When FillTile.method_12() is true no wrap mode is given; otherwise const_0 to const_3
        // map to Tile, TileFlipX, TileFlipY and TileFlipXY, and other values fall back to Tile.
        if (fill.FillTile.method_12())
        {
            brush = new spr䎻(image);
        }
        else
        {
            switch (fill.FillTile.method_2())
            {
                case FlipMode.const_0:
                    brush = new spr䎻(image, WrapMode.Tile);
                    break;
                case FlipMode.const_1:
                    brush = new spr䎻(image, WrapMode.TileFlipX);
                    break;
                case FlipMode.const_2:
                    brush = new spr䎻(image, WrapMode.TileFlipY);
                    break;
                case FlipMode.const_3:
                    brush = new spr䎻(image, WrapMode.TileFlipXY);
                    break;
                default:
                    brush = new spr䎻(image, WrapMode.Tile);
                    break;
            }
        }

        brush.ᜀ((float)fill.Opacity);
        if (scaleToResolution)
        {
            ScaleToResolution(brush);
        }
        else
        {
            spr䢠 imageInfo = spr䢡.__n956e6de7a9f35b6174829277(image);
            brush.ᜀ(geometry.method_5(imageInfo.ᜐ(), fill.LockAspectRatio));
        }

        return brush;
    }

    /// <summary>
    /// Both axes use 72 divided by imageInfo.ᜈ(), so 144 gives 0.5; MatrixOrder.Append applies it
    /// after the brush's existing transform.
    /// </summary>
    private static void ScaleToResolution(spr䎻 brush)
    {
        spr䢠 imageInfo = spr䢡.__n956e6de7a9f35b6174829277(brush.ᜀ());
        float scaleX = (float)(72.0 / imageInfo.ᜈ());
        float scaleY = (float)(72.0 / imageInfo.ᜈ());
        brush.ᜋ().ᜀ(scaleX, scaleY, MatrixOrder.Append);
    }

    /// <summary>
    /// const_7 and const_8 always count as linear; const_4 only when Angle truncated to int is
    /// -135, -90 or -45, so -90.7 counts.
    /// </summary>
    internal static bool IsLinearGradientFillType(WelriTec.Fields.Shape.VMLFill fill)
    {
        return fill.FillType switch
        {
            GradientFillType.const_4 => (int)fill.Angle switch
            {
                -135 => true,
                -90 => true,
                -45 => true,
                _ => false,
            },
            GradientFillType.const_7 => true,
            GradientFillType.const_8 => true,
            _ => false,
        };
    }
}
