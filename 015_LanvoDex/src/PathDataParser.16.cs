/*
 * Turns a paint reference into a brush for a path, using gradient nodes looked up by key in a
 * shared table. RenderNode parses a paint that fails its prefix check as a solid colour. Otherwise
 * it resolves the paint to a node and can first copy in children from another node that this node
 * names. From there it takes one of three routes. It can build a linear gradient from stop
 * children. It can gather radial stops and pass them through CreateRadialBrush and
 * BuildColorBlend, then rasterise the result to a PNG-backed texture with RenderBrushToImage. Or
 * it can arrange the node's children into a new series that is added to the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using LanvoDex.General.Paper.Base;

internal partial class PathDataParser
{
    /// <summary>
    /// Makes one blend entry per style, plus an entry at position 0 when the first offset is above
    /// zero and a closing entry when the end-padding test holds. For two styles with offsets {20,
    /// 80} and length 100, both pads apply, so the count is 4 and the positions are [0, 0.2, 0.8,
    /// 1]. Requires a non-empty styles array and at least as many offsets as styles.
    /// </summary>
    private ColorBlend BuildColorBlend(float opacity, StrokeStyle[] styles, float[] offsets, float length)
    {
        ColorBlend colorBlend = new ColorBlend();
        int count = styles.Length;
        bool padStart = false;
        bool padEnd = false;
        if (offsets[0] > 0f)
        {
            count++;
            padStart = true;
        }
        float lastOffset = offsets[styles.Length - 1];
        if (lastOffset < 100f || lastOffset < 1f)
        {
            count++;
            padEnd = true;
        }
        colorBlend.Positions = new float[count];
        colorBlend.Colors = new Color[count];
        int styleIndex = 0;
        float alpha = 0f;
        float position = 0f;
        Color color = Color.Black;
        for (int index = 0; index < count; index++)
        {
            // Alpha is opacity times the style's LineWidth; Color.FromArgb throws unless the
            // scaled value lands in 0..255, so the product must stay within 0..1.
            alpha = opacity * styles[styleIndex].LineWidth;
            position = offsets[styleIndex] / length;
            color = Color.FromArgb((int)(alpha * 255f), styles[styleIndex++].BackColor);
            // The padded start entry copies the first style's colour, and index is advanced so
            // this same iteration also writes the real first stop.
            if (padStart && index == 0)
            {
                colorBlend.Positions[index] = 0f;
                colorBlend.Colors[index++] = color;
            }
            colorBlend.Positions[index] = position;
            colorBlend.Colors[index] = color;
            // When the slot just written is second to last, the final slot is filled at position 1
            // with the same colour, which ends the loop.
            if (padEnd && index == count - 2)
            {
                colorBlend.Positions[index + 1] = 1f;
                colorBlend.Colors[++index] = color;
            }
        }
        // ColorBlend requires the last position to be exactly 1, so the final position is forced
        // to 1 whatever the last offset was.
        if (colorBlend.Positions[colorBlend.Positions.Length - 1] != 1f)
        {
            colorBlend.Positions[colorBlend.Positions.Length - 1] = 1f;
        }
        return colorBlend;
    }

    /// <summary>
    /// Returns null when the radius is zero or negative; otherwise returns an ellipse-shaped path
    /// gradient whose colours come from BuildColorBlend.
    /// </summary>
    internal PathGradientBrush CreateRadialBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, StrokeStyle[] styles, float[] offsets, float length)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        if (radius > 0f)
        {
            RectangleF rectangleF = new RectangleF(0f, 0f, radius * 2f, radius * 2f);
            // The ellipse is a 2r square centred on the given centre: r = 10 at (50, 30) gives a
            // 20 by 20 box at (40, 20).
            graphicsPath.AddEllipse(rectangleF.X - (rectangleF.Width * 0.5f - centerX), rectangleF.Y - (rectangleF.Height * 0.5f - centerY), rectangleF.Width, rectangleF.Height);
            PathGradientBrush pathGradientBrush = new PathGradientBrush(graphicsPath);
            // The focus is used as the gradient's centre point in the same coordinates as the
            // ellipse; RenderNode passes (0, 0) unless focus attributes are present.
            pathGradientBrush.CenterPoint = new PointF(focusX, focusY);
            ColorBlend interpolationColors = this.BuildColorBlend(opacity, styles, offsets, length);
            pathGradientBrush.InterpolationColors = interpolationColors;
            return pathGradientBrush;
        }
        return null;
    }

    /// <summary>
    /// Returns a percentage of the width or height: a width of 200 at 50 percent gives 100.
    /// </summary>
    private static float PercentOfDimension(RectangleF bounds, float percent, bool useHeight)
    {
        if (useHeight)
        {
            return bounds.Height / 100f * percent;
        }
        return bounds.Width / 100f * percent;
    }

    /// <summary>
    /// Rasterises the brush into a bitmap with the bounds rounded up, so 10.2 by 5 becomes 11 by 5.
    /// It then wraps the PNG bytes as a clamped texture brush with the given threshold.
    /// </summary>
    internal static PsTextureBrush RenderBrushToImage(PathGradientBrush brush, RectangleF bounds, float threshold)
    {
        using (BitmapWrapper bitmap = new BitmapWrapper((int)Math.Ceiling((double)bounds.Width), (int)Math.Ceiling((double)bounds.Height)))
        {
            using (GraphicsContext context = new GraphicsContext(bitmap))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The brush's transform is replaced with identity so it paints in bitmap pixel
                    // coordinates; a null brush from CreateRadialBrush throws here.
                    TransformHelper.FromSystemMatrix(brush.Transform);
                    brush.Transform = new Matrix();
                    // The background is filled with the first interpolation colour so pixels
                    // outside the ellipse take that colour rather than staying empty.
                    context.Canvas().FillRectangle(new SolidBrush(brush.InterpolationColors.Colors[0]), 0, 0, bitmap.Width(), bitmap.Height());
                    context.Canvas().FillRectangle(brush, 0, 0, bitmap.Width(), bitmap.Height());
                    bitmap.SaveToStream(memoryStream, FileFormat.Png);
                    byte[] buffer = memoryStream.ToArray();
                    PsTextureBrush textureBrush = new PsTextureBrush(buffer);
                    textureBrush.SetWrapMode(WrapMode.Clamp);
                    textureBrush.SetThreshold(threshold);
                    return textureBrush;
                }
            }
        }
    }

    internal void RenderNode(PathGeometry2 path, SvgNode node, string paint, SizeF size, ChartSeriesElement target)
    {
        // A paint failing the prefix check is treated as a colour literal and applied as a solid
        // brush.
        if (!paint.StartsWith(""))
        {
            path.Style(new SolidPaintBrush(ArgbColor.FromColor(ParseColor(paint))));
            return;
        }
        string key = this.NormalizeDestination(paint);
        // An unknown key leaves the path's style untouched.
        if (!this.lookupTable.ContainsKey(key))
        {
            return;
        }
        SvgNode gradient = (SvgNode)this.lookupTable[key];
        if (gradient.Id == "")
        {
            // The node named by "Domain" lends its children, which are added under index keys 0 to
            // n-1.
            if (gradient.Attributes.ContainsKey("Domain"))
            {
                string reference = this.NormalizeDestination(gradient.Attributes["Domain"].ToString());
                if (this.lookupTable.ContainsKey(reference))
                {
                    SvgNode referenced = (SvgNode)this.lookupTable[reference];
                    for (int j = 0; j < referenced.Children.Count; j++)
                    {
                        gradient.Children.Add(j, (SvgNode)referenced.Children[j]);
                    }
                }
            }
            // Each stop child with Id "M" becomes a pen holding its colour and a numeric value
            // read from the stop's attributes.
            List<PsPen> stops = new List<PsPen>();
            for (int i = 0; i < gradient.Children.Count; i++)
            {
                if (((SvgNode)gradient.Children[i]).Id == "M")
                {
                    SvgNode stop = (SvgNode)gradient.Children[i];
                    ArgbColor color = ArgbColor.FromColor(ParseColor(stop.Attributes[""].ToString()));
                    if (stop.Attributes.Contains(""))
                    {
                        // The alpha is scaled by a factor and truncated: alpha 255 with factor 0.5
                        // gives 127.
                        color = new ArgbColor((int)(color.Alpha() * (float)Convert.ToDecimal(stop.Attributes[""].ToString(), CultureInfo.InvariantCulture)), color.Red(), color.Green(), color.Blue());
                    }
                    PsPen pen = new PsPen(color, (float)Convert.ToDecimal(stop.Attributes[""].ToString(), CultureInfo.InvariantCulture));
                    stops.Add(pen);
                }
            }
            // With no stops, no linear brush is set.
            if (stops.Count > 0)
            {
                RectangleF rectangleF = GetBoundsOf(path);
                PointF pointF;
                PointF pointF2;
                if (gradient.Attributes.Contains("Coords") && gradient.Attributes.Contains("") && gradient.Attributes.Contains("") && gradient.Attributes.Contains(""))
                {
                    float x = (float)Convert.ToDecimal(gradient.Attributes["Coords"], CultureInfo.InvariantCulture);
                    float y = (float)Convert.ToDecimal(gradient.Attributes["Coords"], CultureInfo.InvariantCulture);
                    float x2 = (float)Convert.ToDecimal(gradient.Attributes["Coords"], CultureInfo.InvariantCulture);
                    float y2 = (float)Convert.ToDecimal(gradient.Attributes["Coords"], CultureInfo.InvariantCulture);
                    pointF = new PointF(x, y);
                    pointF2 = new PointF(x2, y2);
                }
                else
                {
                    // Without the coordinate attributes, the gradient runs horizontally from the
                    // left to the right edge of the path bounds.
                    pointF = new PointF(rectangleF.Left, 0f);
                    pointF2 = new PointF(rectangleF.Right, 0f);
                }
                RectangleF area = rectangleF;
                // A zero height or width is bumped by 0.01 so the brush bounds are never
                // degenerate, for example for a horizontal line.
                if (area.Height.Equals(0f))
                {
                    area.Height += 0.01f;
                }
                if (area.Width.Equals(0f))
                {
                    area.Width += 0.01f;
                }
                // The constructor's end colours come from the first and last stops; the full stop
                // array is assigned next.
                PsLinearGradientBrush linearBrush = new PsLinearGradientBrush(pointF, pointF2, stops[0].StrokeColor(), stops[stops.Count - 1].StrokeColor());
                linearBrush.Bounds2(area);
                linearBrush.Stops = stops.ToArray();
                // TileFlipX mirrors the gradient beyond its end points instead of clamping.
                linearBrush.SetWrapMode(WrapMode.TileFlipX);
                if (gradient.Attributes.Contains(""))
                {
                    // The transform string is parsed by BuildTransformMatrix against the given
                    // size and converted to the brush's matrix type.
                    linearBrush.SetTransform(TransformHelper.FromSystemMatrix(this.BuildTransformMatrix(gradient.Attributes[""].ToString(), size)));
                }
                path.Style(linearBrush);
            }
        }
        if (gradient.Id == "")
        {
            if (gradient.Attributes.ContainsKey(""))
            {
                string reference = this.NormalizeDestination(gradient.Attributes[""].ToString());
                if (this.lookupTable.ContainsKey(reference))
                {
                    SvgNode referenced = (SvgNode)this.lookupTable[reference];
                    for (int j = 0; j < referenced.Children.Count; j++)
                    {
                        gradient.Children.Add(j, (SvgNode)referenced.Children[j]);
                    }
                }
            }
            // The defaults put the centre at half the bounds' width and height and the radius at
            // half the width: bounds of 200 by 100 give a centre of (100, 50) and a radius of 100,
            // measured from the origin rather than the bounds' left and top.
            RectangleF rectangleF = GetBoundsOf(path);
            float centerX = PercentOfDimension(rectangleF, 50f, false);
            float centerY = PercentOfDimension(rectangleF, 50f, true);
            float radius = PercentOfDimension(rectangleF, 50f, false);
            float focusX = 0f;
            float focusY = 0f;
            if (gradient.Attributes.ContainsKey("Coords"))
            {
                // ResolveLength receives the component selector "0" for x and "1" for y, along
                // with the node and the bounds size.
                centerX = this.ResolveLength(gradient.Attributes["Coords"].ToString(), "0", node, rectangleF.Size);
            }
            if (gradient.Attributes.ContainsKey("Coords"))
            {
                centerY = this.ResolveLength(gradient.Attributes["Coords"].ToString(), "1", node, rectangleF.Size);
            }
            if (gradient.Attributes.ContainsKey(""))
            {
                focusX = this.ResolveLength(gradient.Attributes[""].ToString(), "", node, rectangleF.Size);
            }
            if (gradient.Attributes.ContainsKey(""))
            {
                focusY = this.ResolveLength(gradient.Attributes[""].ToString(), "", node, rectangleF.Size);
            }
            if (gradient.Attributes.ContainsKey(""))
            {
                radius = this.ResolveLength(gradient.Attributes[""].ToString(), "", node, rectangleF.Size);
            }
            ArrayList arrayList = new ArrayList();
            ArrayList arrayList2 = new ArrayList();
            for (int k = 0; k < gradient.Children.Count; k++)
            {
                if (((SvgNode)gradient.Children[k]).Id == "")
                {
                    StrokeStyle style = new StrokeStyle();
                    SvgNode stop = (SvgNode)gradient.Children[k];
                    // An offset is recorded only when "Extend" contains "l"; the letter is removed
                    // and the number is taken as a percentage of the width, so "25l" on a width of
                    // 200 gives 50.
                    if (stop.Attributes.ContainsKey("Extend") && stop.Attributes["Extend"].ToString().Contains("l"))
                    {
                        arrayList2.Add(PercentOfDimension(rectangleF, (float)Convert.ToDecimal(stop.Attributes["Extend"].ToString().Replace("l", ""), CultureInfo.InvariantCulture), false));
                    }
                    if (stop.Attributes.ContainsKey(""))
                    {
                        style.BackColor = ParseColor(stop.Attributes[""].ToString());
                    }
                    if (stop.Attributes.ContainsKey(""))
                    {
                        style.LineWidth = (float)Convert.ToDecimal(stop.Attributes[""].ToString(), CultureInfo.InvariantCulture);
                    }
                    arrayList.Add(style);
                }
            }
            // The styles are reversed before the brush is built; the offset list keeps its
            // collected order.
            arrayList.Reverse();
            // The length passed is the bounds width, so offsets measured in width units become
            // fractions, for example 50 / 200 = 0.25. Opacity and threshold are both 1.
            path.Style(RenderBrushToImage(this.CreateRadialBrush(centerX, centerY, radius, focusX, focusY, 1f, (StrokeStyle[])arrayList.ToArray(typeof(StrokeStyle)), (float[])arrayList2.ToArray(typeof(float)), rectangleF.Width), rectangleF, 1f));
            return;
        }
        // Other node kinds end here without changing the path.
        if (gradient.Id != "")
        {
            return;
        }
        if (!this.lookupTable.ContainsKey(key))
        {
            return;
        }
        // Each child is arranged into a fresh series, which is then appended to the target.
        ChartSeriesElement series = new ChartSeriesElement();
        IDictionaryEnumerator enumerator = gradient.Children.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                this.ArrangeNode((SvgNode)dictionaryEntry.Value, series, size, false, true);
            }
        }
        finally
        {
            // The enumerator is disposed only when it implements IDisposable, mirroring what
            // foreach does.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        target.Add(series);
    }
}
