/*
 * Turns a paint reference into a fill for a path: a plain colour, a two-point gradient brush, an
 * elliptical gradient rasterized to a texture, or a group of laid-out child nodes. ApplyShapeNode
 * resolves the reference through appearanceCache, gathers stop colours and positions from the
 * entry's children, and picks the branch by the entry's tag. On the elliptical route,
 * BuildColorBlend turns the stops into a GDI+ ColorBlend, CreateEllipticalBrush wraps it in a
 * PathGradientBrush, and RasterizeBrush paints that brush into a PNG held by a TextureBrush2.
 * MeasureBounds supplies the bounds that every gradient branch uses.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Builds one blend entry per style and adds a padding entry at 0 when the first position is
    /// above zero, and one at 1 when the last is below 100. Alpha is opacity times the style's
    /// Width, scaled to 0–255. Example: positions {20, 100} with length 100 give count 3 and
    /// Positions {0, 0.2, 1}, where the first two entries share the first style's colour.
    /// </summary>
    private ColorBlend BuildColorBlend(float opacity, LineStyle[] styles, float[] positions, float length)
    {
        ColorBlend blend = new ColorBlend();
        int count = styles.Length;
        bool padStart = false;
        if (positions[0] > 0f)
        {
            // The extra slot repeats the first stop's colour, so the area before the first stop is
            // flat instead of missing.
            count++;
            padStart = true;
        }
        float last = positions[styles.Length - 1];
        bool padEnd = false;
        if (last < 100f)
        {
            count++;
            padEnd = true;
        }
        blend.Positions = new float[count];
        blend.Colors = new Color[count];
        int index = 0;
        float alpha = 0f;
        float position = 0f;
        Color color = Color.Black;
        // Slot and index advance separately: a padding entry also moves slot inside the body, so
        // index stays in step with the styles while slot runs over count.
        for (int slot = 0; slot < count; slot++)
        {
            alpha = opacity * styles[index].Width;
            position = positions[index] / length;
            // FromArgb(alpha, baseColor) keeps the style's RGB and replaces only its alpha; for
            // example, opacity 1 with Width 0.5 gives an alpha of 127.
            color = Color.FromArgb((int)(alpha * 255f), styles[index++].Color);

            if (padStart && slot == 0)
            {
                blend.Positions[slot] = 0f;
                blend.Colors[slot++] = color;
            }

            blend.Positions[slot] = position;
            blend.Colors[slot] = color;

            if (padEnd && slot == (count - 2))
            {
                blend.Positions[slot + 1] = 1f;
                blend.Colors[++slot] = color;
            }
        }

        // GDI+ rejects an InterpolationColors blend whose positions do not end at exactly 1.0, so
        // the last entry is forced there when rounding or input leaves it short.
        if (blend.Positions[blend.Positions.Length - 1] == 1f)
        {
            return blend;
        }

        blend.Positions[blend.Positions.Length - 1] = 1f;
        return blend;
    }

    /// <summary>
    /// Returns null when radius is zero or negative, and callers receive that null unchanged.
    /// </summary>
    internal PathGradientBrush CreateEllipticalBrush(float centerX, float centerY, float radius, float focusX, float focusY,
       float opacity, LineStyle[] styles, float[] positions, float length)
    {
        GraphicsPath path = new GraphicsPath();
        if (radius > 0f)
        {
            RectangleF bounds = new RectangleF(0f, 0f, radius * 2f, radius * 2f);
            // Places a circle of diameter 2·radius centred on (centerX, centerY): for centre (50,
            // 40) and radius 30 the rectangle is (20, 10, 60, 60).
            path.AddEllipse(bounds.X - (bounds.Width * 0.5f - centerX),
                bounds.Y - (bounds.Height * 0.5f - centerY), bounds.Width, bounds.Height);
            PathGradientBrush brush = new
            PathGradientBrush(path);
            // CenterPoint is the focus: blend position 0 is drawn on the ellipse edge and position
            // 1 at this point.
            brush.CenterPoint = new PointF(focusX, focusY);
            ColorBlend blend = this.BuildColorBlend(opacity, styles, positions, length);
            brush.InterpolationColors = blend;
            return brush;
        }

        return null;
    }

    /// <summary>
    /// Converts a percentage of the width (horizontal) or height into a length: a width of 200 with
    /// 50 gives 100.
    /// </summary>
    private static float ResolvePercentage(RectangleF bounds, float percent, bool horizontal)
    {
        return (((horizontal) ? bounds.Width : bounds.Height) / 100f) * percent;
    }

    internal static TextureBrush2 RasterizeBrush(PathGradientBrush brush, RectangleF bounds, float offset)
    {
        // The bitmap size is rounded up, so bounds of 10.2 × 5.7 give an 11 × 6 pixel image that
        // covers every partial pixel.
        using (Bitmap2 bitmap = new Bitmap2(
            (int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height)))
        {
            using (GraphicsState2 canvas = new GraphicsState2(bitmap))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    MatrixConverter.Convert(brush.Transform);
                    // Resetting to the identity matrix makes the gradient paint in the bitmap's
                    // own pixel space.
                    brush.Transform = new System.Drawing.Drawing2D.Matrix();
                    // A PathGradientBrush only paints inside its path, so the whole bitmap is
                    // first filled with the blend's first colour (the edge colour) to cover the
                    // corners outside the ellipse.
                    canvas.GetGraphics().FillRectangle(new SolidBrush(brush.InterpolationColors.Colors[0]), 0, 0, bitmap.GetWidth(), bitmap.GetHeight());
                    canvas.GetGraphics().FillRectangle(brush, 0, 0, bitmap.GetWidth(), bitmap.GetHeight());
                    // The raster is passed to TextureBrush2 as PNG bytes; Clamp keeps the texture
                    // from repeating past its edge.
                    bitmap.Save(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
                    byte[] blendMask = memoryStream.ToArray();
                    TextureBrush2 bmp = new TextureBrush2(blendMask);
                    (bmp as PsWrappedBrush).SetWrap(WrapMode.Clamp);
                    bmp.SetOffset(offset);
                    return bmp;
                }
            }
        }
    }

    internal void ApplyShapeNode(PdfPath2 path, ActionDictionary context, string paint, SizeF size, ShapeGroup2 target)
    {
        // A paint string without the decoded prefix is treated as a literal colour and becomes a
        // solid fill.
        if (!paint.StartsWith(PdfNamedAction.DecodeText("", 17)))
        {
            path.SetFill(new ColorFill(ColorValue2.FromColor(ParseColor(paint))));
        }
        else
        {
            string name = this.NormalizeName(paint);
            // An unknown reference leaves the path's fill unchanged.
            if (appearanceCache.ContainsKey(name))
            {
                ActionDictionary gradient = (ActionDictionary)appearanceCache[name];
                if (gradient.TagName == PdfNamedAction.DecodeText("", 17))
                {
                    // When the entry names another cached entry, that entry's children are copied
                    // into this one's Children under the same indexes. This changes the cached
                    // object itself, so later lookups see the merged children.
                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        string baseName = this.NormalizeName(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString());
                        if (appearanceCache.ContainsKey(baseName))
                        {
                            ActionDictionary baseGradient = (ActionDictionary)appearanceCache[baseName];
                            for (int index = 0; index < baseGradient.Children.Count; index++)
                            {
                                gradient.Children.Add(index, (ActionDictionary)baseGradient.Children[index]);
                            }
                        }
                    }

                    List<GradientPoint> stops = new List<GradientPoint>();
                    for (int index = 0; index < gradient.Children.Count; index++)
                    {
                        if (((ActionDictionary)gradient.Children[index]).TagName == PdfNamedAction.DecodeText("", 17))
                        {
                            ActionDictionary stop = (ActionDictionary)gradient.Children[index];
                            // Each stop's colour is parsed first; a further attribute, when
                            // present, scales its alpha, so alpha 255 with 0.5 becomes 127 after
                            // the short cast truncates.
                            ColorValue2 color = ColorValue2.FromColor(ParseColor(stop.Attributes[PdfNamedAction.DecodeText("", 17)].ToString()));
                            if (stop.Attributes.Contains(PdfNamedAction.DecodeText("", 17)))
                            {
                                color = new ColorValue2((short)(color.GetAlpha() *
                                    (float)Convert.ToDecimal(stop.Attributes[PdfNamedAction.DecodeText("", 17)].
                                    ToString(), CultureInfo.InvariantCulture)), color.GetRed(), color.GetGreen(), color.GetBlue());
                            }
                            // Decimal text is read with InvariantCulture, so a dot is always the
                            // separator, and text that is not a number throws FormatException.
                            GradientPoint point = new
                            GradientPoint(color, (float)Convert.ToDecimal(stop.Attributes
                            [PdfNamedAction.DecodeText("", 17)].ToString(), CultureInfo.InvariantCulture));
                            stops.Add(point);
                        }
                    }

                    if (stops.Count > 0)
                    {
                        RectangleF bounds = MeasureBounds((ContentElement)path);
                        PointF start;
                        PointF end;
                        // Explicit start and end points are used only when all four coordinate
                        // attributes are present; otherwise the gradient runs horizontally from
                        // the left to the right edge of the bounds.
                        if (gradient.Attributes.Contains(PdfNamedAction.DecodeText("", 17))
                            && gradient.Attributes.Contains(PdfNamedAction.DecodeText("", 17))
                            && gradient.Attributes.Contains(PdfNamedAction.DecodeText("", 17))
                            && gradient.Attributes.Contains(PdfNamedAction.DecodeText("", 17)))
                        {
                            float startX = (float)Convert.ToDecimal(gradient.Attributes[PdfNamedAction.DecodeText("", 17)], CultureInfo.InvariantCulture);
                            float startY = (float)Convert.ToDecimal(gradient.Attributes[PdfNamedAction.DecodeText("", 17)], CultureInfo.InvariantCulture);
                            float endX = (float)Convert.ToDecimal(gradient.Attributes[PdfNamedAction.DecodeText("", 17)], CultureInfo.InvariantCulture);
                            float endY = (float)Convert.ToDecimal(gradient.Attributes[PdfNamedAction.DecodeText("", 17)], CultureInfo.InvariantCulture);
                            start = new PointF(startX, startY);
                            end = new PointF(endX, endY);
                        }
                        else
                        {
                            start = new PointF(bounds.Left, 0f);
                            end = new PointF(bounds.Right, 0f);
                        }

                        // A zero width or height is widened by Tolerance so the brush area is
                        // never degenerate when the path is a horizontal or vertical line.
                        RectangleF area = bounds;
                        if (area.Height.Equals(0f))
                        {
                            area.Height += Tolerance;
                        }

                        if (area.Width.Equals(0f))
                        {
                            area.Width += Tolerance;
                        }

                        // The brush's end colours come from the first and last collected stops;
                        // the full stop list then sets the colours in between.
                        ActionBase2 brush = new
                        ActionBase2(start, end, stops[0].GetColor(), stops[stops.Count - 1].GetColor());
                        brush.SetBounds(area);
                        brush.SetGradientPoints(stops.ToArray());
                        (brush as PsWrappedBrush).SetWrap(WrapMode.TileFlipX);
                        // An optional transform attribute is parsed against the target size and
                        // converted before it is set on the brush.
                        if (gradient.Attributes.Contains(PdfNamedAction.DecodeText("", 17)))
                        {
                            (brush as PsWrappedBrush).SetBrush(MatrixConverter.Convert(this.BuildTransform(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(), size)));
                        }

                        path.SetFill(brush);
                    }
                }

                if (gradient.TagName == PdfNamedAction.DecodeText("", 17))
                {
                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        string baseName = this.NormalizeName(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString());
                        if (appearanceCache.ContainsKey(baseName))
                        {
                            ActionDictionary baseGradient = (ActionDictionary)appearanceCache[baseName];
                            for (int index = 0; index < baseGradient.Children.Count; index++)
                            {
                                gradient.Children.Add(index, (ActionDictionary)baseGradient.Children[index]);
                            }
                        }
                    }

                    // Centre and radius start from half the bounds extent through
                    // ResolvePercentage; attributes read through ConvertToPoints against the
                    // bounds size replace each default that is present.
                    RectangleF bounds = MeasureBounds((ContentElement)path);
                    float centerX = ResolvePercentage(bounds, 50f, false);
                    float centerY = ResolvePercentage(bounds, 50f, true);
                    float radius = ResolvePercentage(bounds, 50f, false);
                    float focusX = 0f;
                    float focusY = 0f;
                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        centerX = this.ConvertToPoints(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(),
                            PdfNamedAction.DecodeText("", 17), context, bounds.Size);
                    }

                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        centerY = this.ConvertToPoints(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(),
                            PdfNamedAction.DecodeText("", 17), context, bounds.Size);
                    }

                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        focusX = this.ConvertToPoints(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(),
                            PdfNamedAction.DecodeText("", 17), context, bounds.Size);
                    }

                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        focusY = this.ConvertToPoints(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(),
                            PdfNamedAction.DecodeText("", 17), context, bounds.Size);
                    }

                    if (gradient.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                    {
                        radius = this.ConvertToPoints(gradient.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(),
                            PdfNamedAction.DecodeText("", 17), context, bounds.Size);
                    }

                    ArrayList colors = new ArrayList();
                    ArrayList positions = new ArrayList();
                    for (int index = 0; index < gradient.Children.Count; index++)
                    {
                        if (((ActionDictionary)gradient.Children[index]).TagName == PdfNamedAction.DecodeText("", 17))
                        {
                            LineStyle style = new LineStyle();
                            ActionDictionary stop = (ActionDictionary)gradient.Children[index];
                            // Only positions carrying the decoded marker are collected: the marker
                            // is removed and the number is taken as a percentage of the bounds
                            // width, so 50 on a width of 200 gives 100.
                            if (stop.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17))
                                && stop.Attributes[PdfNamedAction.DecodeText("", 17)].ToString().Contains(PdfNamedAction.DecodeText("", 17)))
                            {
                                positions.Add(ResolvePercentage(bounds, (float)Convert.ToDecimal(stop.Attributes[PdfNamedAction.DecodeText("", 17)].ToString()
                                    .Replace(PdfNamedAction.DecodeText("", 17), ""), CultureInfo.InvariantCulture), false));
                            }

                            if (stop.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                            {
                                style.Color = ParseColor(stop.Attributes[PdfNamedAction.DecodeText("", 17)].ToString());
                            }

                            if (stop.Attributes.ContainsKey(PdfNamedAction.DecodeText("", 17)))
                            {
                                // The stop's Width field holds this attribute's number, which
                                // BuildColorBlend later multiplies into the alpha.
                                style.Width = (float)Convert.ToDecimal(stop.Attributes[PdfNamedAction.DecodeText("", 17)].ToString(), CultureInfo.InvariantCulture);
                            }

                            colors.Add(style);
                        }
                    }

                    // Only the styles are reversed, not the positions, because blend position 0 is
                    // the ellipse edge and 1 the focus, so the last stop lands on the edge.
                    colors.Reverse();
                    LineStyle[] styles = (LineStyle[])colors.ToArray(typeof(LineStyle));
                    float[] stopPositions = (float[])positions.ToArray(typeof(float));
                    // Passing bounds.Width as length divides the pixel positions back to the 0–1
                    // range (100 on a width of 200 gives 0.5), and opacity 1 leaves each stop's
                    // own Width as its alpha factor.
                    path.SetFill(RasterizeBrush(this.CreateEllipticalBrush(centerX, centerY, radius, focusX, focusY, 1f, styles, stopPositions, bounds.Width), bounds, 1f));
                }
                else if (gradient.TagName == PdfNamedAction.DecodeText("", 17) && appearanceCache.ContainsKey(name))
                {
                    // For this tag the children are laid out as shapes into a new group that is
                    // added to target, and the path's fill is left unchanged.
                    ShapeGroup2 group = new ShapeGroup2();
                    IDictionaryEnumerator enumerator = gradient.Children.GetEnumerator();
                    using (IDisposable disposable = enumerator as IDisposable)
                    {
                        while (enumerator.MoveNext())
                        {
                            DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                            this.LayoutNode((ActionDictionary)entry.Value, group, size, false, true);
                        }
                    }

                    target.AddElement((ContentElement)group);
                }
            }
        }
    }
}
