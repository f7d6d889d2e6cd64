/*
 * Turns an SVG fill value into a brush for a path. RenderElement either parses a plain color or
 * strips the '#' from the fill with NormalizeId and looks the id up in ResourceTable. Linear
 * gradients become a LinearGradientBrush2 built from their stop list. Radial gradients get their
 * geometry from ResolveCoordinate, their GDI+ PathGradientBrush from BuildColorBlend and
 * CreateRadialBrush, and are then rasterized by RenderBrushToImage into a PNG-backed
 * TextureBrush2. Patterns are laid out into a new drawing element that goes to the target rather
 * than the path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Turns a fill or href reference into a ResourceTable key, e.g. "#grad1 " becomes "grad1". It
    /// removes every CR-LF pair, then one leading '#', then one trailing space. The value must
    /// still be non-empty after the line breaks are removed, because the first character is read
    /// without a length check.
    /// </summary>
    private string NormalizeId(string value)
    {
        string id;
        id = "";

        id = value.Replace("\r\n", "");
        if (id[0] == '#')
        {
            id = id.Remove(0, 1);
        }

        if (id.EndsWith(" "))
        {
            id = id.Substring(0, id.Length - 1);
        }

        return id;
    }

    /// <summary>
    /// Builds a GDI+ ColorBlend from stop colors and offsets, one slot per state plus padding
    /// slots. A slot at position 0 is added when the first raw offset is above 0, and one at
    /// position 1 when the last raw offset is below 100. Offsets are divided by scale to get
    /// fractions. Trace with two states, offsets 20 and 80 and scale 100: count is 4 and positions
    /// come out as 0, 0.2, 0.8, 1.
    /// </summary>
    private ColorBlend BuildColorBlend(float opacity, FillState[] states, float[] offsets, float scale)
    {
        ColorBlend blend;
        blend = new ColorBlend();
        int count;
        count = states.Length;
        bool padStart = false, padEnd = false;
        if (offsets[0] > 0)
        {
            count++;
            padStart = true;
        }

        float lastOffset;
        // offsets is indexed by state index, so it needs at least as many entries as states.
        lastOffset = offsets[states.Length - 1];
        if (lastOffset < 100)
        {
            count++;
            padEnd = true;
        }

        blend.Positions = new float[count];
        blend.Colors = new Color[count];
        int stateIndex;
        stateIndex = 0;
        float alpha;
        alpha = 0;
        float position;
        position = 0;
        Color color;
        color = Color.Black;
        for (int index = 0; index < count; index++)
        {
            // Combines the overall opacity with the stop's own alpha, e.g. opacity 1 and alpha 0.5
            // give 127 after scaling to 255 and truncating.
            alpha = (opacity * states[stateIndex].Alpha);
            position = offsets[stateIndex] / scale;
            color = Color.FromArgb((int)(alpha * 255), states[stateIndex++].Tint);
            // The first real stop also fills the leading pad slot at position 0, and index is
            // advanced so the real stop lands in the next slot.
            if (padStart == true && index == 0)
            {
                blend.Positions[index] = 0;
                blend.Colors[index++] = color;
            }

            blend.Positions[index] = position;
            blend.Colors[index] = color;
            // When the loop reaches the second-to-last slot, the current color is copied into the
            // trailing pad slot at 1, and index jumps past it so the loop ends.
            if (padEnd == true && index == count - 2)
            {
                blend.Positions[index + 1] = 1F;
                blend.Colors[index = index + 1] = color;
            }
        }

        // GDI+ rejects an interpolation blend whose last position is not 1, so the final position
        // is forced to 1 whatever the offsets gave.
        if (blend.Positions[blend.Positions.Length - 1] != 1F)
        {
            blend.Positions[blend.Positions.Length - 1] = 1F;
        }

        return blend;
    }

    /// <summary>
    /// Returns null when radius is zero or negative. Otherwise the path is a circle around the
    /// center and the brush's center point is the focus, e.g. center (50,40) with radius 30 gives
    /// an ellipse at (20,10) sized 60x60.
    /// </summary>
    internal PathGradientBrush CreateRadialBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, FillState[] states, float[] offsets, float scale)
    {
        GraphicsPath path;
        path = new GraphicsPath();
        if (radius > 0)
        {
            RectangleF ellipse;
            ellipse = new RectangleF(0, 0, radius * 2, radius * 2);
            path.AddEllipse(ellipse.X - (ellipse.Width / 2 - centerX), ellipse.Y - (ellipse.Height / 2 - centerY), ellipse.Width, ellipse.Height);
            PathGradientBrush brush;
            brush = new PathGradientBrush(path);
            brush.CenterPoint = new PointF(focusX, focusY);
            ColorBlend blend = BuildColorBlend(opacity, states, offsets, scale);
            brush.InterpolationColors = blend;
            return brush;
        }

        return null;
    }

    /// <summary>
    /// Converts a percentage of the bounds' width, or of their height when vertical is true, into a
    /// length, e.g. a width of 200 at 25 percent gives 50.
    /// </summary>
    private static float ResolveCoordinate(RectangleF bounds, float percent, bool vertical)
    {
        float length = 0f;
        switch (vertical)
        {
            case false:
                length = bounds.Width;
                break;
            case true:
                length = bounds.Height;
                break;
        }

        return length / 100f * percent;
    }

    /// <summary>
    /// Rasterizes the brush onto an image sized to the rounded-up bounds and wraps the PNG bytes in
    /// a TextureBrush2 with clamped wrapping. The transform is reset to identity before filling, so
    /// the gradient is drawn in image coordinates.
    /// </summary>
    internal static TextureBrush2 RenderBrushToImage(PathGradientBrush brush, RectangleF bounds, float minValue)
    {
        using (ImageWrapper image = new ImageWrapper((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height)))
        {
        using (GraphicsScope graph = new GraphicsScope(image))
        {
        using (MemoryStream ms = new MemoryStream())
        {
            MatrixConverter.uax(brush.Transform);
            brush.Transform = new Matrix();
            // Paints the first interpolation color over the whole image first, so the corners
            // outside the brush's circular path are not left empty.
            graph.GetGraphics().FillRectangle(new SolidBrush(brush.InterpolationColors.Colors[0]), 0, 0, image.Width, image.Height);
            graph.GetGraphics().FillRectangle(brush, 0, 0, image.Width, image.Height);
            image.Save(ms, LanvoDex.General.Paper.Base.FileFormat.Png);
            byte[] data = ms.ToArray();
            TextureBrush2 pdfImage = new TextureBrush2(data);
            pdfImage.WrapMode = WrapMode.Clamp;
            pdfImage.MinValue = minValue;
            return pdfImage;
        }
        }
        }
    }

    internal void RenderElement(GraphicsPath2 path, SvgElementNode element, string fill, SizeF size, DrawingElement target)
    {
        // Any fill that is not a '#' reference is treated as a plain color and set as a solid
        // brush.
        if (!fill.StartsWith("#"))
        {
            path.hvo(new ColorBrush(ColorValue.xzb(ParseColor(fill))));
            return;
        }

        string id = this.NormalizeId(fill);
        // An id that is not in ResourceTable leaves the path without a new brush.
        if (!ResourceTable.ContainsKey(id))
        {
            return;
        }

        SvgElementNode gradient;
        gradient = (SvgElementNode)ResourceTable[id];
        if (gradient.Name == "linearGradient")
        {
            // Stops from the referenced gradient are added under keys 0..n-1 onto the node kept in
            // ResourceTable, so later renders of the same id see them too.
            if (gradient.Styles.ContainsKey("xlink:href"))
            {
                string referenceId = this.NormalizeId(gradient.Styles["xlink:href"].ToString());
                if (ResourceTable.ContainsKey(referenceId))
                {
                    SvgElementNode reference = (SvgElementNode)ResourceTable[referenceId];
                    for (int index = 0; index < reference.ChildNodes.Count; index++)
                    {
                        gradient.ChildNodes.Add(index, (SvgElementNode)reference.ChildNodes[index]);
                    }
                }
            }

            List<BlendEntry> entries = new List<BlendEntry>();
            for (int g = 0; g < gradient.ChildNodes.Count; g++)
            {
                if (((SvgElementNode)gradient.ChildNodes[g]).Name == "stop")
                {
                    SvgElementNode stop;
                    stop = (SvgElementNode)gradient.ChildNodes[g];
                    // stop-color and offset are read without a presence check. stop-opacity scales
                    // the first component passed to the ColorValue constructor, and the other
                    // three are kept.
                    ColorValue color = ColorValue.xzb(ParseColor(stop.Styles["stop-color"].ToString()));
                    if (stop.Styles.Contains("stop-opacity"))
                    {
                        color = new ColorValue((Int16)((float)(color.xyw() * (float)Convert.ToDecimal(stop.Styles["stop-opacity"].ToString(), System.Globalization.CultureInfo.InvariantCulture))), color.xyx(), color.xyy(), color.xyz());
                    }

                    BlendEntry entry = new BlendEntry(color, (float)Convert.ToDecimal(stop.Styles["offset"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                    entries.Add(entry);
                }
            }

            if (entries.Count > 0)
            {
                RectangleF bounds;
                bounds = MeasureBounds(path);
                PointF start, end;
                if (gradient.Styles.Contains("x1") && gradient.Styles.Contains("y1") && gradient.Styles.Contains("x2") && gradient.Styles.Contains("y2"))
                {
                    float p;
                    p = (float)Convert.ToDecimal(gradient.Styles["x1"], System.Globalization.CultureInfo.InvariantCulture);
                    float r;
                    r = (float)Convert.ToDecimal(gradient.Styles["y1"], System.Globalization.CultureInfo.InvariantCulture);
                    float s;
                    s = (float)Convert.ToDecimal(gradient.Styles["x2"], System.Globalization.CultureInfo.InvariantCulture);
                    float t;
                    t = (float)Convert.ToDecimal(gradient.Styles["y2"], System.Globalization.CultureInfo.InvariantCulture);
                    start = new PointF(p, r);
                    end = new PointF(s, t);
                }
                else
                {
                    start = new PointF(bounds.Left, 0f);
                    end = new PointF(bounds.Right, 0f);
                }

                RectangleF u;
                u = bounds;
                float height = u.Height;
                // A zero height or width, as for a straight horizontal or vertical line, is
                // widened by 0.01 so the brush rectangle is never empty.
                if (height.Equals(0f))
                {
                    u.Height = u.Height + 0.01f;
                }

                float width = u.Width;
                if (width.Equals(0f))
                {
                    u.Width = u.Width + 0.01f;
                }

                LinearGradientBrush2 v;
                v = new LinearGradientBrush2(start, end, entries[0].psm(), entries[entries.Count - 1].psm());
                v.aahb(u);
                v.ube(entries.ToArray());
                v.WrapMode = WrapMode.TileFlipX;
                if (gradient.Styles.Contains("gradientTransform"))
                {
                    v.Transform = MatrixConverter.uax(this.ParseTransform(gradient.Styles["gradientTransform"].ToString(), size));
                }

                path.hvo(v);
            }
        }
        else if (gradient.Name == "radialGradient")
        {
            if (gradient.Styles.ContainsKey("xlink:href"))
            {
                string referenceId = this.NormalizeId(gradient.Styles["xlink:href"].ToString());
                if (ResourceTable.ContainsKey(referenceId))
                {
                    SvgElementNode reference = (SvgElementNode)ResourceTable[referenceId];
                    for (int index = 0; index < reference.ChildNodes.Count; index++)
                    {
                        gradient.ChildNodes.Add(index, (SvgElementNode)reference.ChildNodes[index]);
                    }
                }
            }

            RectangleF bounds;
            bounds = MeasureBounds(path);
            // By default the center sits at half the bounds' width and height, and the radius is
            // half the width, e.g. bounds of 200x100 give X 100, Y 50 and R 100. The focus stays
            // at (0,0) unless fx or fy is given.
            float X = ResolveCoordinate(bounds, 50f, false);
            float Y = ResolveCoordinate(bounds, 50f, true);
            float R = ResolveCoordinate(bounds, 50f, false);
            float W = 0f, H = 0f;

            if (gradient.Styles.ContainsKey("cx"))
                X = this.ResolveLength(gradient.Styles["cx"].ToString(), "cx", element, bounds.Size);
            if (gradient.Styles.ContainsKey("cy"))
                Y = this.ResolveLength(gradient.Styles["cy"].ToString(), "cy", element, bounds.Size);
            if (gradient.Styles.ContainsKey("fx"))
                W = this.ResolveLength(gradient.Styles["fx"].ToString(), "fx", element, bounds.Size);
            if (gradient.Styles.ContainsKey("fy"))
                H = this.ResolveLength(gradient.Styles["fy"].ToString(), "fy", element, bounds.Size);
            if (gradient.Styles.ContainsKey("r"))
                R = this.ResolveLength(gradient.Styles["r"].ToString(), "r", element, bounds.Size);

            ArrayList states = new ArrayList();
            ArrayList offsets = new ArrayList();
            for (int g = 0; g < gradient.ChildNodes.Count; g++)
            {
                if (((SvgElementNode)gradient.ChildNodes[g]).Name == "stop")
                {
                    FillState state = new FillState();
                    SvgElementNode stop;
                    stop = (SvgElementNode)gradient.ChildNodes[g];
                    // Only percent offsets are recorded, as pixels along the width. Because
                    // bounds.Width is later passed as the scale, BuildColorBlend divides back to a
                    // fraction, e.g. "40%" on a width of 200 gives 80 and then 0.4.
                    if (stop.Styles.ContainsKey("offset") && stop.Styles["offset"].ToString().Contains("%"))
                    {
                        offsets.Add(ResolveCoordinate(bounds, (float)Convert.ToDecimal(stop.Styles["offset"].ToString().Replace("%", ""), System.Globalization.CultureInfo.InvariantCulture), false));
                    }

                    if (stop.Styles.ContainsKey("stop-color"))
                    {
                        state.Tint = ParseColor(stop.Styles["stop-color"].ToString());
                    }

                    if (stop.Styles.ContainsKey("stop-opacity"))
                    {
                        state.Alpha = (float)Convert.ToDecimal(stop.Styles["stop-opacity"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    states.Add(state);
                }
            }

            // The states are reversed because a PathGradientBrush blend puts position 0 on the
            // path boundary and 1 at the center point, so the last SVG stop becomes the outer
            // color. The offsets keep their original order.
            states.Reverse();
            path.hvo(RenderBrushToImage(this.CreateRadialBrush(X, Y, R, W, H, 1f, (FillState[])states.ToArray(typeof(FillState)), (float[])offsets.ToArray(typeof(float)), bounds.Width), bounds, 1f));
        }
        else if (gradient.Name == "pattern")
        {
            // Each child of the pattern is laid out into a new drawing element, which is attached
            // to the target rather than set as the path's brush.
            DrawingElement pattern = new DrawingElement();
            foreach (DictionaryEntry child in gradient.ChildNodes)
            {
                this.LayoutFieldTree((SvgElementNode)child.Value, pattern, size, false, true);
            }

            target.hvf(pattern);
        }
    }
}
