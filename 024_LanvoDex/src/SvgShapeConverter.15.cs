/*
 * Turns a fill value into a brush assigned to a shape. ApplyFill is the entry point: a plain value
 * becomes a solid ChildInfo brush, while a value starting with "/" is looked up as a named node in
 * aais, and the node's iqy key chooses one of three outcomes. Those outcomes are a
 * LinearGradientBrush2 built from stop nodes, a radial gradient, or a nested layout added to the
 * container. For the radial case, stop colours and offsets go through CreateRadialBrush and
 * BuildColorBlend into a GDI+ PathGradientBrush, which CreateTextureBrush then renders into a
 * PNG-backed TextureBrush2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal partial class SvgShapeConverter
{
    /// <summary>
    /// Builds parallel position and colour arrays from stops, adding an extra leading stop when the
    /// first offset is above 0 and an extra trailing stop when the last offset is below 100.
    /// Position is offset divided by length, and alpha is opacity times the style's Width, scaled
    /// to 0..255. Example: two styles with offsets 20 and 80 and length 100 give count 4 and
    /// positions 0, 0.2, 0.8, 1, with the padding stops copying the nearest colour. styles and
    /// offsets must be non-empty, because offsets[0] and offsets[styles.Length - 1] are read
    /// directly.
    /// </summary>
    private System.Drawing.Drawing2D.ColorBlend BuildColorBlend(float opacity, LineStyle[] styles, float[] offsets, float length)
    {
        System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
        int count = styles.Length;
        bool addStart = false;
        bool addEnd = false;
        if (offsets[0] > 0)
        {
            count += 1;
            addStart = true;
        }

        float lastOffset = offsets[styles.Length - 1];
        if (lastOffset < 100F)
        {
            count += 1;
            addEnd = true;
        }

        colorBlend.Positions = new float[count];
        colorBlend.Colors = new Color[count];
        int index = 0;
        float alpha = 0.0F;
        float position = 0.0F;
        Color color = System.Drawing.Color.Black;
        for (int slot = 0; slot < count; slot++)
        {
            // index advances once per real style, while slot may advance up to three times in one
            // pass when padding stops are written around it.
            alpha = opacity * styles[index].Width;
            position = offsets[index] / length;
            color = System.Drawing.Color.FromArgb((int)(alpha * 255), styles[index++].Color);
            // The leading pad reuses the first style's colour at position 0, then shifts slot so
            // that the real stop lands in the next cell.
            if (addStart && slot == 0)
            {
                colorBlend.Positions[slot] = 0.0F;
                colorBlend.Colors[slot++] = color;
            }
            colorBlend.Positions[slot] = position;
            colorBlend.Colors[slot] = color;
            // The trailing pad is written only once the second-to-last cell is filled, so the
            // final cell gets position 1 with the last real colour.
            if (addEnd && slot == count - 2)
            {
                colorBlend.Positions[slot + 1] = 1F;
                colorBlend.Colors[++slot] = color;
            }
        }
        // GDI+ needs the last blend position to be exactly 1, so a trailing stop without padding
        // is clamped there even if its offset divided by length came out lower.
        if (colorBlend.Positions[colorBlend.Positions.Length - 1] != 1F)
        {
            colorBlend.Positions[colorBlend.Positions.Length - 1] = 1F;
        }
        return colorBlend;
    }

    /// <summary>
    /// Returns null when radius is zero or negative; otherwise it builds an ellipse path of
    /// diameter 2 times radius centred on (centerX, centerY) and fills it from the focus point
    /// outward.
    /// </summary>
    internal PathGradientBrush CreateRadialBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, LineStyle[] styles, float[] offsets, float length)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        if (radius > 0)
        {
            RectangleF rect = new RectangleF(0, 0, radius * 2, radius * 2);
            // rect.X minus (radius minus centerX) reduces to centerX minus radius, so the ellipse
            // is centred rather than anchored at its top-left corner. For example, radius 50 and
            // centerX 100 give left 50 and width 100.
            graphicsPath.AddEllipse(rect.X - (rect.Width * 0.5F - centerX), rect.Y - (rect.Height * 0.5F - centerY), rect.Width, rect.Height);
            var pathBrush = new PathGradientBrush(graphicsPath);
            // The gradient radiates from CenterPoint, so the focus coordinates, not the ellipse
            // centre, set where blend position 1 appears.
            pathBrush.CenterPoint = new PointF(focusX, focusY);
            ColorBlend colorBlend = BuildColorBlend(opacity, styles, offsets, length);
            pathBrush.InterpolationColors = colorBlend;

            return pathBrush;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns percent of the width, or of the height when vertical is true. For example, a
    /// 200-wide bounds at 50 gives 100.
    /// </summary>
    private static float PercentOf(RectangleF bounds, float percent, bool vertical)
    {
        return (!vertical ? bounds.Width : bounds.Height) / 100 * percent;
    }

    /// <summary>
    /// Renders the gradient into a bitmap the size of bounds, rounded up, encodes it as PNG, and
    /// wraps those bytes in a TextureBrush2 set to clamp wrapping and the given opacity. The
    /// bitmap, graphics and stream are disposed on return; only the copied byte array reaches the
    /// new brush.
    /// </summary>
    internal static TextureBrush2 CreateTextureBrush(System.Drawing.Drawing2D.PathGradientBrush gradientBrush, System.Drawing.RectangleF bounds, float opacity)
    {
        using (BitmapImage image = new BitmapImage((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height)))
        {
            using (GraphicsScope graphics = new GraphicsScope(image))
            {
                using (MemoryStream imageStream = new MemoryStream())
                {
                    // The brush's transform is passed to GeometryHelper.wuc, and the result is
                    // discarded before the transform is reset to identity. The gradient is then
                    // drawn in bitmap pixel coordinates.
                    GeometryHelper.wuc(gradientBrush.Transform);
                    gradientBrush.Transform = new Matrix();
                    // Painting the first blend colour first fills the corners outside the ellipse,
                    // which the path gradient itself leaves untouched.
                    graphics.GetGraphics().FillRectangle(new SolidBrush(gradientBrush.InterpolationColors.Colors[0]), 0, 0, image.GetWidth(), image.GetHeight());
                    graphics.GetGraphics().FillRectangle(gradientBrush, 0, 0, image.GetWidth(), image.GetHeight());
                    image.SaveToStream(imageStream, FileFormat.Png);
                    byte[] data = imageStream.ToArray();
                    TextureBrush2 pdfImage = new TextureBrush2(data);
                    pdfImage.rwd(System.Drawing.Drawing2D.WrapMode.Clamp);
                    pdfImage.rwk(opacity);
                    return pdfImage;
                }
            }
        }
    }

    /// <summary>
    /// Resolves fill into a brush on shape. Named fills that are missing from aais leave the shape
    /// unchanged. size feeds transform and layout conversion, and container only receives output
    /// from the layout branch.
    /// </summary>
    internal void ApplyFill(LineShape shape, ConfigNode node, string fill, System.Drawing.SizeF size, LayoutElement2 container)
    {
        if (fill.StartsWith("/"))
        {
            string key = UnescapeName(fill);
            // An unknown name falls through to the final return without assigning any brush.
            if (aais.ContainsKey(key))
            {
                ConfigNode Shading = (ConfigNode)aais[key];
                if (Shading.iqy == PdfNamedAction.b("", 2))
                {
                    // When the node names a linked entry, the linked node's children are added
                    // into this node's iqx under indices 0 and up, so inherited stops join the
                    // stops defined here.
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        string linkedKey = UnescapeName(Shading.iqt[PdfNamedAction.b("", 2)].ToString());
                        if (aais.ContainsKey(linkedKey))
                        {
                            ConfigNode linked = (ConfigNode)aais[linkedKey];
                            for (int index = 0; index < linked.iqx.Count; index++)
                            {
                                Shading.iqx.Add(index, (ConfigNode)linked.iqx[index]);
                            }
                        }
                    }
                    List<ColorStop> stops = new List<ColorStop>();
                    for (int index = 0; index < Shading.iqx.Count; index++)
                    {
                        if (((ConfigNode)Shading.iqx[index]).iqy == PdfNamedAction.b("", 2))
                        {
                            ConfigNode stopNode = (ConfigNode)Shading.iqx[index];
                            // Each stop's colour comes from aakf and ArgbColor.abhg. An optional
                            // attribute scales the abhd component by a number parsed with the
                            // invariant culture, so a decimal point is read the same under every
                            // locale.
                            ArgbColor color = ArgbColor.abhg(aakf(stopNode.iqt[PdfNamedAction.b("", 2)].ToString()));
                            if (stopNode.iqt.Contains(PdfNamedAction.b("", 2)))
                            {
                                color = new ArgbColor((short)(color.abhd() * (float)Convert.ToDecimal(stopNode.iqt[PdfNamedAction.b("", 2)].ToString(), CultureInfo.InvariantCulture)), color.abhe(), color.abhf(), color.abhg());
                            }
                            ColorStop stop = new ColorStop(color, (float)Convert.ToDecimal(stopNode.iqt[PdfNamedAction.b("", 2)].ToString(), CultureInfo.InvariantCulture));
                            stops.Add(stop);
                        }
                    }
                    // With no stops, no linear brush is created, and control falls on to the
                    // remaining iqy checks.
                    if (stops.Count > 0)
                    {
                        RectangleF shapeBounds = GetShapeBounds(shape);
                        PointF start;
                        PointF end;
                        // Explicit start and end coordinates are used only when all four
                        // attributes are present; otherwise the gradient runs horizontally from
                        // the shape's left edge to its right edge at y 0.
                        if (Shading.iqt.Contains(PdfNamedAction.b("", 2))
                            && Shading.iqt.Contains(PdfNamedAction.b("", 2))
                            && Shading.iqt.Contains(PdfNamedAction.b("", 2))
                            && Shading.iqt.Contains(PdfNamedAction.b("", 2)))
                        {
                            float x1 = (float)Convert.ToDecimal(Shading.iqt[PdfNamedAction.b("", 2)], CultureInfo.InvariantCulture);
                            float y1 = (float)Convert.ToDecimal(Shading.iqt[PdfNamedAction.b("", 2)], CultureInfo.InvariantCulture);
                            float x2 = (float)Convert.ToDecimal(Shading.iqt[PdfNamedAction.b("", 2)], CultureInfo.InvariantCulture);
                            float y2 = (float)Convert.ToDecimal(Shading.iqt[PdfNamedAction.b("", 2)], CultureInfo.InvariantCulture);
                            start = new PointF(x1, y1);
                            end = new PointF(x2, y2);
                        }
                        else
                        {
                            start = new PointF(shapeBounds.Left, 0f);
                            end = new PointF(shapeBounds.Right, 0f);
                        }
                        RectangleF brushBounds = shapeBounds;
                        // Zero-height or zero-width bounds, as for a straight line, are widened by
                        // 0.01 so the brush never receives a degenerate rectangle.
                        if (brushBounds.Height.Equals(0f))
                        {
                            brushBounds.Height += 0.01f;
                        }
                        if (brushBounds.Width.Equals(0f))
                        {
                            brushBounds.Width += 0.01f;
                        }
                        // The brush is seeded with the first and last stop colours, and then the
                        // full stop array is passed through wui.
                        LinearGradientBrush2 linearBrush = new LinearGradientBrush2(start, end, stops[0].rwp(), stops[stops.Count - 1].rwp());
                        linearBrush.Bounds(brushBounds);
                        linearBrush.wui(stops.ToArray());
                        linearBrush.rwd(System.Drawing.Drawing2D.WrapMode.TileFlipX);
                        // An optional transform attribute is parsed by BuildTransformMatrix
                        // against size and passed through GeometryHelper.wuc before being applied
                        // to the brush.
                        if (Shading.iqt.Contains(PdfNamedAction.b("", 2)))
                        {
                            linearBrush.rwd(GeometryHelper.wuc(BuildTransformMatrix(Shading.iqt[PdfNamedAction.b("", 2)].ToString(), size)));
                        }
                        shape.izr(linearBrush);
                    }
                }
                if (Shading.iqy == PdfNamedAction.b("", 2))
                {
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        string linkedKey = UnescapeName(Shading.iqt[PdfNamedAction.b("", 2)].ToString());
                        if (aais.ContainsKey(linkedKey))
                        {
                            ConfigNode linked = (ConfigNode)aais[linkedKey];
                            for (int index = 0; index < linked.iqx.Count; index++)
                            {
                                Shading.iqx.Add(index, (ConfigNode)linked.iqx[index]);
                            }
                        }
                    }
                    // Defaults place the centre at the middle of the shape bounds with a radius of
                    // half the width, while the focus defaults to (0, 0) unless given. Each
                    // present attribute overrides its default through ConvertLength, measured
                    // against the bounds size.
                    RectangleF area = GetShapeBounds(shape);
                    float centerX = PercentOf(area, 50f, false);
                    float centerY = PercentOf(area, 50f, true);
                    float radius = PercentOf(area, 50f, false);
                    float focusX = 0f;
                    float focusY = 0f;
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        centerX = ConvertLength(Shading.iqt[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node, area.Size);
                    }
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        centerY = ConvertLength(Shading.iqt[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node, area.Size);
                    }
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        focusX = ConvertLength(Shading.iqt[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node, area.Size);
                    }
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        focusY = ConvertLength(Shading.iqt[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node, area.Size);
                    }
                    if (Shading.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                    {
                        radius = ConvertLength(Shading.iqt[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node, area.Size);
                    }
                    ArrayList styles = new ArrayList();
                    ArrayList offsets = new ArrayList();
                    for (int index = 0; index < Shading.iqx.Count; index++)
                    {
                        if (((ConfigNode)Shading.iqx[index]).iqy == PdfNamedAction.b("", 2))
                        {
                            LineStyle style = new LineStyle();
                            ConfigNode stopNode = (ConfigNode)Shading.iqx[index];
                            // A stop offset is recorded only when its value contains the marker
                            // string; the marker is stripped, and the rest is taken as a
                            // percentage of the bounds width.
                            if (stopNode.iqt.ContainsKey(PdfNamedAction.b("", 2))
                                && stopNode.iqt[PdfNamedAction.b("", 2)].ToString().Contains(PdfNamedAction.b("", 2)))
                            {
                                offsets.Add(PercentOf(area, (float)Convert.ToDecimal(stopNode.iqt[PdfNamedAction.b("", 2)].ToString().Replace(PdfNamedAction.b("", 2), ""), CultureInfo.InvariantCulture), false));
                            }
                            if (stopNode.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                            {
                                style.Color = aakf(stopNode.iqt[PdfNamedAction.b("", 2)].ToString());
                            }
                            if (stopNode.iqt.ContainsKey(PdfNamedAction.b("", 2)))
                            {
                                style.Width = (float)Convert.ToDecimal(stopNode.iqt[PdfNamedAction.b("", 2)].ToString(), CultureInfo.InvariantCulture);
                            }
                            styles.Add(style);
                        }
                    }
                    // PathGradientBrush blends run from the outline at position 0 to the centre
                    // point at 1, so reversing the styles places the first collected stop at the
                    // centre end.
                    styles.Reverse();
                    // The radial brush is built at full opacity, with area.Width as the offset
                    // divisor, then rasterised over the shape bounds. This branch returns at once
                    // and skips the layout check below.
                    shape.izr(CreateTextureBrush(CreateRadialBrush(centerX, centerY, radius, focusX, focusY, 1f, (LineStyle[])styles.ToArray(typeof(LineStyle)), (float[])offsets.ToArray(typeof(float)), area.Width), area, 1f));
                    return;
                }
                if (Shading.iqy == PdfNamedAction.b("", 2))
                {
                    // Each child node is laid out into a fresh LayoutElement2, which is then added
                    // to the caller's container instead of setting a brush on the shape.
                    LayoutElement2 ResourcesDictionary = new LayoutElement2();
                    foreach (DictionaryEntry entry in Shading.iqx)
                    {
                        LayoutNode((ConfigNode)entry.Value, ResourcesDictionary, size, false, true);
                    }
                    container.Add3(ResourcesDictionary);
                }
            }
            return;
        }
        else
        {
            // Any fill not starting with "/" is parsed directly as a colour and applied as a solid
            // brush.
            ChildInfo brush = new ChildInfo(ArgbColor.abhg(aakf(fill)));

            shape.izr(brush);
            return;
        }
    }
}
