/*
 * Turns a fill value into a brush for a chart path and attaches it with path.izx.
 * WriteShapeElements treats a fill that does not start with "/Comment" as a plain color. Otherwise
 * it looks the fill up in NamedElements and picks a branch by the element's ire value: an
 * AxialShading built from GradientStop2 stops, a radial brush, or a LayoutNode filled through
 * ProcessNode. The radial brush goes through CreateRadialBrush, which calls BuildColorBlend, and
 * RenderBrushToImage then turns it into a PNG-backed TextureBrush2. Before either gradient reads
 * its stops, the children of any linked named element are copied into the element's ird.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal partial class ActionDictionaryReader
{
    /// <summary>
    /// Builds the InterpolationColors blend for a radial brush, with one entry per stop plus an
    /// optional pad at each end. Each position is offsets[i] / width, and each alpha is opacity *
    /// aale * 255. Color.FromArgb throws unless that alpha lies in 0..255. offsets needs at least
    /// stops.Length entries, and both arrays must be non-empty, because offsets[0] and
    /// offsets[stops.Length - 1] are read before the loop.
    /// </summary>
    private ColorBlend BuildColorBlend(float opacity, GradientStop3[] stops, float[] offsets, float width)
    {
        ColorBlend blend;
        int count;
        float alpha;
        bool padStart;
        bool padEnd;
        float lastOffset;
        float position;
        Color color;
        int stopIndex;
        int index;
        blend = new ColorBlend();

        count = stops.Length;
        padStart = false;
        padEnd = false;

        // A first offset above zero leaves the start of the blend uncovered, so an extra entry at
        // position 0 repeats the first stop's color.
        if (offsets[0] > 0)
        {
            count++;
            padStart = true;
        }

        lastOffset = offsets[stops.Length - 1];
        // This tests the raw offset against 100, not offset / width. A last offset below 100 adds
        // a trailing entry at position 1 that repeats the last stop's color.
        if (lastOffset < 100)
        {
            count++;
            padEnd = true;
        }

        blend.Positions = new float[count];
        blend.Colors = new Color[count];

        stopIndex = 0;
        alpha = 0f;
        position = 0f;
        color = Color.Black;

        // The loop advances stopIndex once per stop and also bumps index inside both pad branches,
        // so each pass can fill one to three entries. Example with two stops, offsets 20 and 80
        // and width 100 (count 4): the first pass writes 0 and 0.2, and the second pass writes 0.8
        // and then 1 at count - 1, giving positions 0, 0.2, 0.8 and 1.
        for (index = 0; index < count; ++index)
        {
            alpha = opacity * stops[stopIndex].aale;
            position = offsets[stopIndex] / width;
            color = Color.FromArgb((int)(alpha * 255f), stops[stopIndex++].aalf);
            if (padStart && index == 0)
            {
                blend.Positions[index] = 0f;
                blend.Colors[index++] = color;
            }
            blend.Positions[index] = position;
            blend.Colors[index] = color;
            if (padEnd && index == count - 2)
            {
                blend.Positions[index + 1] = 1f;
                blend.Colors[index = index + 1] = color;
            }
        }

        // GDI+ requires a blend's last position to be 1. The last slot is forced to 1 even when
        // the final offset divided by width comes out below 1.
        if (blend.Positions[blend.Positions.Length - 1] != 1)
        {
            blend.Positions[blend.Positions.Length - 1] = 1;
        }
        return blend;
    }

    /// <summary>
    /// Returns null when radius is zero or negative. Otherwise it returns a PathGradientBrush whose
    /// path is a circle of the given radius around (centerX, centerY), with the focus point as
    /// CenterPoint. Focus coordinates are absolute in the same space as the circle, not offsets
    /// from the center.
    /// </summary>
    internal PathGradientBrush CreateRadialBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, GradientStop3[] stops, float[] offsets, float width)
    {
        GraphicsPath ellipsePath;
        RectangleF ellipseBounds;
        ellipsePath = new GraphicsPath();
        if (radius > 0)
        {
            ellipseBounds = new RectangleF(0, 0, radius * 2, radius * 2);
            // The X argument works out to centerX - radius, so the circle is centered on (centerX,
            // centerY). For example, centerX 50 and radius 40 give an ellipse spanning x 10 to 90.
            ellipsePath.AddEllipse(ellipseBounds.X - (ellipseBounds.Width * 0.5F - centerX), ellipseBounds.Y - (ellipseBounds.Height * 0.5F - centerY), ellipseBounds.Width, ellipseBounds.Height);
            PathGradientBrush brush = new PathGradientBrush(ellipsePath);
            brush.CenterPoint = new PointF(focusX, focusY);
            ColorBlend blend = this.BuildColorBlend(opacity, stops, offsets, width);
            brush.InterpolationColors = blend;
            return brush;
        }
        return null;
    }

    /// <summary>
    /// Returns percent of the chosen side. For example, a width of 200 with percent 25 and useWidth
    /// true gives 200 / 100 * 25 = 50.
    /// </summary>
    private static float ResolvePercentOfSize(RectangleF bounds, float percent, bool useWidth)
    {
        return (useWidth ? bounds.Width : bounds.Height) / 100f * percent;
    }

    /// <summary>
    /// Rasterizes the gradient into a bitmap sized to the rounded-up bounds, with the brush drawn
    /// from origin (0, 0). It then encodes the bitmap as PNG and wraps the bytes in a clamped
    /// TextureBrush2. The bitmap, graphics and stream are disposed when the using blocks exit, so
    /// the texture holds only the copied byte array.
    /// </summary>
    internal static TextureBrush2 RenderBrushToImage(PathGradientBrush brush, RectangleF bounds, float weight)
    {
        BitWriter2 bitmap;
        RasterGraphics graphics;
        MemoryStream stream;

        using (bitmap = new BitWriter2((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height)))
        {
            using (graphics = new RasterGraphics(bitmap))
            {
                using (stream = new MemoryStream())
                {
                    MatrixFactory.wuc(brush.Transform);
                    // The brush transform is reset to identity before painting, so the brush draws
                    // in its own untransformed path coordinates.
                    brush.Transform = new Matrix();
                    // A PathGradientBrush places blend position 0 at the path edge. Filling the
                    // whole bitmap first with Colors[0] makes pixels outside the circle match the
                    // edge color instead of staying empty.
                    graphics.adrw().FillRectangle(new SolidBrush(brush.InterpolationColors.Colors[0]), 0, 0, bitmap.algb(), bitmap.algc());
                    graphics.adrw().FillRectangle(brush, 0, 0, bitmap.algb(), bitmap.algc());
                    bitmap.alfz(stream, FileFormat.Png);
                    byte[] imageData = stream.ToArray();
                    TextureBrush2 texture = new TextureBrush2(imageData);
                    texture.WrapMode(WrapMode.Clamp);
                    texture.Weight(weight);
                    return texture;
                }
            }
        }
    }

    /// <summary>
    /// Chooses how path is filled from the fill string and the named element it refers to.
    /// attributes and bounds.Size feed unit conversion for the radial parameters, and size feeds
    /// transform parsing.
    /// </summary>
    internal void WriteShapeElements(ChartPath path, PdfDictionary3 attributes, string fill, SizeF size, LayoutNode layout)
    {
        string key;
        PdfDictionary3 element;
        string linkedKey;
        PdfDictionary3 linked;
        int linkedIndex;
        List<GradientStop2> stops;
        int stopIndex;
        PdfDictionary3 stopElement;
        ColorValue stopColor;
        GradientStop2 stop;
        RectangleF bounds;
        RectangleF shadingBounds;
        PointF start;
        PointF end;
        float x1;
        float y1;
        float x2;
        float y2;
        float height;
        float width;
        AxialShading shading;
        float centerX;
        float centerY;
        float radius;
        float focusX;
        float focusY;
        ArrayList colorStops;
        ArrayList offsets;
        int childIndex;
        GradientStop3 gradientStop;
        PdfDictionary3 child;
        LayoutNode node;

        // A plain color string is parsed, passed through ColorValue.abhk and set on the path
        // directly, and no named-element lookup is done.
        if (!fill.StartsWith("/Comment"))
        {
            path.izx(new BrushHandle(ColorValue.abhk(ParseColor(fill))));
            return;
        }

        // The key is normalized with NormalizeFontKey before lookup. An unknown key leaves the
        // path's fill unchanged.
        key = this.NormalizeFontKey(fill);
        if (!NamedElements.ContainsKey(key))
        {
            return;
        }
        element = (PdfDictionary3)NamedElements[key];

        if (element.ire == LanvoDex.Actions.PdfNamedAction.b("", (short)18))
        {
            // When the element references another named element, that element's children are added
            // to element.ird under integer keys 0 to Count - 1. The stop loops read ird by those
            // integer indices.
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                linkedKey = this.NormalizeFontKey(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString());
                if (NamedElements.ContainsKey(linkedKey))
                {
                    linked = (PdfDictionary3)NamedElements[linkedKey];
                    for (linkedIndex = 0; linkedIndex < linked.ird.Count; linkedIndex++)
                    {
                        element.ird.Add(linkedIndex, (PdfDictionary3)linked.ird[linkedIndex]);
                    }
                }
            }

            stops = new List<GradientStop2>();
            for (stopIndex = 0; stopIndex < element.ird.Count; stopIndex++)
            {
                if (((PdfDictionary3)element.ird[stopIndex]).ire == LanvoDex.Actions.PdfNamedAction.b("", (short)18))
                {
                    stopElement = (PdfDictionary3)element.ird[stopIndex];
                    // Each matching child becomes a GradientStop2. When the factor entry is
                    // present, the color's abhh component is scaled by a decimal factor and
                    // truncated to short; for example, 255 with 0.5 gives 127. The offset is
                    // parsed with the invariant culture, so "0.5" parses the same whatever the
                    // current locale.
                    stopColor = ColorValue.abhk(ParseColor(stopElement.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString()));
                    if (stopElement.iqz.Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
                    {
                        stopColor = new ColorValue((short)(stopColor.abhh() * (float)Convert.ToDecimal(stopElement.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), CultureInfo.InvariantCulture)), stopColor.abhi(), stopColor.abhj(), stopColor.abhk());
                    }
                    stop = new GradientStop2(stopColor, (float)Convert.ToDecimal(stopElement.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), CultureInfo.InvariantCulture));
                    stops.Add(stop);
                }
            }

            // With no stops, nothing is attached in this branch.
            if (stops.Count > 0)
            {
                bounds = GetBoundsOf(path);
                if (element.iqz.Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18))
                    && element.iqz.Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18))
                    && element.iqz.Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18))
                    && element.iqz.Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
                {
                    // Explicit /Coords0 to /Coords3 give the axis end points. Without them, the
                    // axis runs horizontally across the path bounds at y = 0.
                    x1 = (float)Convert.ToDecimal(element.iqz["/Coords0"], CultureInfo.InvariantCulture);
                    y1 = (float)Convert.ToDecimal(element.iqz["/Coords1"], CultureInfo.InvariantCulture);
                    x2 = (float)Convert.ToDecimal(element.iqz["/Coords2"], CultureInfo.InvariantCulture);
                    y2 = (float)Convert.ToDecimal(element.iqz["/Coords3"], CultureInfo.InvariantCulture);
                    start = new PointF(x1, y1);
                    end = new PointF(x2, y2);
                }
                else
                {
                    start = new PointF(bounds.Left, 0f);
                    end = new PointF(bounds.Right, 0f);
                }

                shadingBounds = bounds;
                height = shadingBounds.Height;
                if (height.Equals(0f))
                {
                    shadingBounds.Height += 0.01f;
                }
                width = shadingBounds.Width;
                if (width.Equals(0f))
                {
                    shadingBounds.Width += 0.01f;
                }

                // The shading gets the first and last stop colors plus the full stop array. The
                // fill repeats mirrored along X beyond the axis, and an optional transform string
                // is parsed against size.
                shading = new AxialShading(start, end, stops[0].Color(), stops[stops.Count - 1].Color());
                shading.adsk(shadingBounds);
                shading.wui(stops.ToArray());
                shading.WrapMode(WrapMode.TileFlipX);
                if (element.iqz.Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
                {
                    shading.Transform(MatrixFactory.wuc(ParseTransform(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), size)));
                }
                path.izx(shading);
            }
        }

        if (element.ire == LanvoDex.Actions.PdfNamedAction.b("", (short)18))
        {
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                linkedKey = this.NormalizeFontKey(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString());
                if (NamedElements.ContainsKey(linkedKey))
                {
                    linked = (PdfDictionary3)NamedElements[linkedKey];
                    for (linkedIndex = 0; linkedIndex < linked.ird.Count; linkedIndex++)
                    {
                        element.ird.Add(linkedIndex, (PdfDictionary3)linked.ird[linkedIndex]);
                    }
                }
            }

            // Center and radius default to 50 percent of a side of the path bounds through
            // ResolvePercentOfSize, and the focus defaults to (0, 0). Each one present on the
            // element is replaced by its ConvertToPoints value, measured against attributes and
            // bounds.Size.
            bounds = GetBoundsOf(path);
            centerX = ResolvePercentOfSize(bounds, 50f, false);
            centerY = ResolvePercentOfSize(bounds, 50f, true);
            radius = ResolvePercentOfSize(bounds, 50f, false);
            focusX = 0f;
            focusY = 0f;
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                centerX = this.ConvertToPoints(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", (short)18), attributes, bounds.Size);
            }
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                centerY = this.ConvertToPoints(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", (short)18), attributes, bounds.Size);
            }
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                focusX = this.ConvertToPoints(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", (short)18), attributes, bounds.Size);
            }
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                focusY = this.ConvertToPoints(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", (short)18), attributes, bounds.Size);
            }
            if (element.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
            {
                radius = this.ConvertToPoints(element.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", (short)18), attributes, bounds.Size);
            }

            colorStops = new ArrayList();
            offsets = new ArrayList();
            for (childIndex = 0; childIndex < element.ird.Count; childIndex++)
            {
                if (((PdfDictionary3)element.ird[childIndex]).ire == LanvoDex.Actions.PdfNamedAction.b("", (short)18))
                {
                    gradientStop = new GradientStop3();
                    child = (PdfDictionary3)element.ird[childIndex];
                    // An offset is recorded only when its text contains the tested substring. That
                    // substring is stripped, and the rest is read as a percent of bounds height.
                    // BuildColorBlend reads one offset per stop, so each stop child needs such an
                    // offset.
                    if (child.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18))
                        && child.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString().Contains(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
                    {
                        offsets.Add(ResolvePercentOfSize(bounds, (float)Convert.ToDecimal(child.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", (short)18), ""), CultureInfo.InvariantCulture), false));
                    }
                    if (child.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
                    {
                        gradientStop.aalf = ParseColor(child.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString());
                    }
                    if (child.iqz.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", (short)18)))
                    {
                        gradientStop.aale = (float)Convert.ToDecimal(child.iqz[LanvoDex.Actions.PdfNamedAction.b("", (short)18)].ToString(), CultureInfo.InvariantCulture);
                    }
                    colorStops.Add(gradientStop);
                }
            }

            // The stops are reversed to suit PathGradientBrush, which runs blend positions from
            // the path edge (0) toward the center (1).
            colorStops.Reverse();
            // The radial brush uses opacity 1 and divides offsets by bounds.Width.
            // RenderBrushToImage then rasterizes it at the bounds size with weight 1.
            path.izx(RenderBrushToImage(this.CreateRadialBrush(centerX, centerY, radius, focusX, focusY, 1f, (GradientStop3[])colorStops.ToArray(typeof(GradientStop3)), (float[])offsets.ToArray(typeof(float)), bounds.Width), bounds, 1f));
            return;
        }

        // In this branch each child dictionary is processed into a fresh LayoutNode, and that node
        // is then passed to layout.
        if (element.ire == LanvoDex.Actions.PdfNamedAction.b("", (short)18))
        {
            node = new LayoutNode();
            foreach (DictionaryEntry entry in element.ird)
            {
                this.ProcessNode((PdfDictionary3)entry.Value, node, size, false, true);
            }
            layout.__n454f63ac30c8322997ef025e(node);
        }
    }
}
