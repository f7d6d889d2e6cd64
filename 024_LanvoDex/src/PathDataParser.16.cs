/*
 * Turns a fill reference into a fill for a path: a plain value becomes a solid colour box, and a
 * "#" reference is looked up in NamedActionTable as a node whose Name picks the handling. One
 * branch builds a LinearGradientPaint from the node's stops, one renders a radial
 * PathGradientBrush to a PNG-backed Canvas2, and one walks the node's children into a new
 * ContentStream2 appended to the caller's stream. BuildColorBlend, CreateRadialBrush,
 * ResolveLength and RenderBrushToImage are called in that order on the radial path. The reference
 * node may inherit child stops from another table entry before its stops are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

internal partial class PathDataParser
{
    /// <summary>
    /// Strips every space, then one leading '#', then one trailing comma, so "# a1 ," becomes "a1";
    /// an input that is empty after space removal makes intput[0] throw IndexOutOfRangeException.
    /// </summary>
    private string NormalizeToken(string token)
    {
        string intput = token.Replace((" "), "");
        if (intput[0] == '#')
        {
            intput = intput.Remove(0, 1);
        }
        if (intput.EndsWith((",")))
        {
            intput = intput.Substring(0, intput.Length - 1);
        }
        return intput;
    }

    /// <summary>
    /// Builds a GDI+ ColorBlend whose positions run from 0 to 1, padding the ends when the first
    /// offset is above 0 or the last is below 100. Each position is offsets[i] / scale and each
    /// colour takes the stop's colour with alpha opacity * xjk * 255. Example: two stops, offsets
    /// [20, 80], scale 100 gives count 4 and positions [0, 0.2, 0.8, 1], with stop 0's colour at 0
    /// and stop 1's colour at 1.
    /// </summary>
    private System.Drawing.Drawing2D.ColorBlend BuildColorBlend(float opacity, GradientStop[] stops, float[] offsets, float scale)
    {
        System.Drawing.Drawing2D.ColorBlend result = new System.Drawing.Drawing2D.ColorBlend();
        int count = stops.Length;
        bool prependStart = false;
        bool appendEnd = false;
        // An extra leading slot is reserved so the blend starts at position 0 with the first
        // stop's colour.
        if (offsets[0] > 0f)
        {
            count++;
            prependStart = true;
        }
        float lastOffset = offsets[stops.Length - 1];
        // An extra trailing slot is reserved so the blend ends at position 1 with the last stop's
        // colour.
        if (lastOffset < 100f)
        {
            count++;
            appendEnd = true;
        }
        result.Positions = new float[count];
        result.Colors = new System.Drawing.Color[count];
        int stopIndex = 0;
        float position = 0f;
        System.Drawing.Color color = System.Drawing.Color.Black;
        int index = 0;
        while (index < count)
        {
            float alpha = opacity * stops[stopIndex].xjk;
            position = offsets[stopIndex] / scale;
            color = System.Drawing.Color.FromArgb((int)(alpha * 255f), stops[stopIndex++].xjl);
            // On the first pass the padding slot at position 0 is written, and index moves on so
            // the real first stop lands in slot 1.
            if (prependStart && index == 0)
            {
                result.Positions[index] = 0f;
                result.Colors[index++] = color;
            }
            result.Positions[index] = position;
            result.Colors[index] = color;
            // When the real last stop sits in the second-to-last slot, its colour is copied into
            // the final slot at position 1 and index is advanced past it.
            if (appendEnd && index == count - 2)
            {
                result.Positions[index + 1] = 1f;
                result.Colors[index = index + 1] = color;
            }
            index++;
        }
        // The final position is forced to 1 so the array ends at 1 even when no end padding was
        // added.
        if (result.Positions[result.Positions.Length - 1] != 1f)
        {
            result.Positions[result.Positions.Length - 1] = 1f;
        }
        return result;
    }

    /// <summary>
    /// Returns null when radius is not positive; otherwise the ellipse is the circle of radius r
    /// centred on (centerX, centerY), since its left edge is 0 - (r - centerX). Example: r 10,
    /// centerX 50 gives x 40, width 20. The brush's centre point is moved to the focus, not the
    /// circle's centre.
    /// </summary>
    internal System.Drawing.Drawing2D.PathGradientBrush CreateRadialBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, GradientStop[] stops, float[] offsets, float scale)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        if (radius > 0f)
        {
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0f, 0f, radius * 2f, radius * 2f);
            graphicsPath.AddEllipse(rect.X - (rect.Width * 0.5f - centerX), rect.Y - (rect.Height * 0.5f - centerY), rect.Width, rect.Height);
            System.Drawing.Drawing2D.PathGradientBrush result = new System.Drawing.Drawing2D.PathGradientBrush(graphicsPath);
            result.CenterPoint = new System.Drawing.PointF(focusX, focusY);
            System.Drawing.Drawing2D.ColorBlend value = this.BuildColorBlend(opacity, stops, offsets, scale);
            result.InterpolationColors = value;
            return result;
        }
        return null;
    }

    /// <summary>
    /// Gives percent of the width, or of the height when vertical is set; a 200-wide box at 50
    /// gives 100.
    /// </summary>
    private static float ResolveLength(System.Drawing.RectangleF bounds, float percent, bool vertical)
    {
        float result = vertical ? bounds.Height : bounds.Width;
        return result / 100f * percent;
    }

    /// <summary>
    /// Rasterises the brush into an image sized to the bounds rounded up, paints it with the first
    /// blend colour and then the brush on top, and wraps the PNG bytes in a Canvas2 set to Clamp
    /// with imageScale applied.
    /// </summary>
    internal static Canvas2 RenderBrushToImage(System.Drawing.Drawing2D.PathGradientBrush brush, RectangleF bounds, float imageScale)
    {
        using (RasterImage image = new RasterImage((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height)))
        {
            using (GraphicsSurface graphics = new GraphicsSurface(image))
            {
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    // The value from MatrixConverter.ufi is not kept; the brush then gets an
                    // identity transform so it paints in image pixel space.
                    MatrixConverter.ufi(brush.Transform);
                    brush.Transform = new System.Drawing.Drawing2D.Matrix();
                    // The solid background with the first interpolation colour fills any pixels
                    // the elliptical brush does not reach.
                    graphics.aaky().FillRectangle(new System.Drawing.SolidBrush(brush.InterpolationColors.Colors[0]), 0, 0, image.GetWidth(), image.GetHeight());
                    graphics.aaky().FillRectangle(brush, 0, 0, image.GetWidth(), image.GetHeight());
                    image.SaveTo(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
                    byte[] data = memoryStream.ToArray();
                    Canvas2 result = new Canvas2(data);
                    result.pvz(System.Drawing.Drawing2D.WrapMode.Clamp);
                    result.pwg(imageScale);
                    return result;
                }
            }
        }
    }

    internal void ReadGradientDefinition(GraphicsPath2 path, ContentNode element, string reference, System.Drawing.SizeF viewportSize, ContentStream2 stream)
    {
        // A value without '#' is parsed as a colour and attached as a solid ContentBox; an unknown
        // '#' key is ignored silently.
        if (!reference.StartsWith(("#")))
        {
            path.hyi(new ContentBox(ArgbColor.ydm(ParseColor(reference))));
            return;
        }
        string text = this.NormalizeToken(reference);
        if (!NamedActionTable.ContainsKey(text))
        {
            return;
        }
        ContentNode gradient = (ContentNode)NamedActionTable[text];
        if (gradient.Name == "")
        {
            if (gradient.Properties.ContainsKey(""))
            {
                string baseKey = this.NormalizeToken(gradient.Properties[""].ToString());
                if (NamedActionTable.ContainsKey(baseKey))
                {
                    ContentNode baseGradient = (ContentNode)NamedActionTable[baseKey];
                    // Children of the referenced base node are added under integer keys 0..n-1, so
                    // the stop loop below also sees them.
                    for (int i = 0; i < baseGradient.Children.Count; i++)
                    {
                        gradient.Children.Add(i, (ContentNode)baseGradient.Children[i]);
                    }
                }
            }
            // Each matching child must carry Color and Offset properties; Opacity is optional and
            // scales the colour's first component, truncated through short.
            List<StopEntry> list = new List<StopEntry>();
            for (int i = 0; i < gradient.Children.Count; i++)
            {
                if (((ContentNode)gradient.Children[i]).Name == "")
                {
                    ContentNode stopNode = (ContentNode)gradient.Children[i];
                    ArgbColor value = ArgbColor.ydm(ParseColor(stopNode.Properties[("Color")].ToString()));
                    if (stopNode.Properties.Contains(("Opacity")))
                    {
                        value = new ArgbColor((int)((short)(value.ydh() * (float)Convert.ToDecimal(stopNode.Properties[("Opacity")].ToString(), CultureInfo.InvariantCulture))), value.ydi(), value.ydj(), value.ydk());
                    }
                    StopEntry item = new StopEntry(value, (float)Convert.ToDecimal(stopNode.Properties[("Offset")].ToString(), CultureInfo.InvariantCulture));
                    list.Add(item);
                }
            }
            if (list.Count > 0)
            {
                RectangleF rectangleF = ComputeElementBounds(path);
                PointF startPoint;
                PointF endPoint;
                // With all four coordinate properties present the gradient runs between those
                // points; otherwise it spans the element bounds horizontally at y 0.
                if (gradient.Properties.Contains("") && gradient.Properties.Contains("") && gradient.Properties.Contains("") && gradient.Properties.Contains(""))
                {
                    float x1 = (float)Convert.ToDecimal(gradient.Properties[""], CultureInfo.InvariantCulture);
                    float y1 = (float)Convert.ToDecimal(gradient.Properties[""], CultureInfo.InvariantCulture);
                    float x2 = (float)Convert.ToDecimal(gradient.Properties[""], CultureInfo.InvariantCulture);
                    float y2 = (float)Convert.ToDecimal(gradient.Properties[""], CultureInfo.InvariantCulture);
                    startPoint = new PointF(x1, y1);
                    endPoint = new PointF(x2, y2);
                }
                else
                {
                    startPoint = new PointF(rectangleF.Left, 0f);
                    endPoint = new PointF(rectangleF.Right, 0f);
                }
                // A zero height or width is padded by 0.01 so the paint's rectangle is never
                // empty.
                RectangleF rect = rectangleF;
                if (rect.Height.Equals(0f))
                {
                    rect.Height += 0.01f;
                }
                if (rect.Width.Equals(0f))
                {
                    rect.Width += 0.01f;
                }
                // The first and last stop colours seed the paint, and the full stop array is
                // supplied afterwards through ufo.
                LinearGradientPaint paint = new LinearGradientPaint(startPoint, endPoint, list[0].pwl(), list[list.Count - 1].pwl());
                paint.aaln(rect);
                paint.ufo(list.ToArray());
                paint.pvz(System.Drawing.Drawing2D.WrapMode.TileFlipX);
                // The optional Transform is parsed against viewportSize and passed through
                // MatrixConverter.ufi.
                if (gradient.Properties.Contains(("Transform")))
                {
                    paint.pvz(MatrixConverter.ufi(this.ParseTransform(gradient.Properties[("Transform")].ToString(), viewportSize)));
                }
                // This block does not return, so the checks on gradient.Name below still run after
                // the linear paint is attached.
                path.hyi(paint);
            }
        }
        if (gradient.Name == "")
        {
            if (gradient.Properties.ContainsKey(""))
            {
                string baseKey = this.NormalizeToken(gradient.Properties[""].ToString());
                if (NamedActionTable.ContainsKey(baseKey))
                {
                    ContentNode baseGradient = (ContentNode)NamedActionTable[baseKey];
                    for (int i = 0; i < baseGradient.Children.Count; i++)
                    {
                        gradient.Children.Add(i, (ContentNode)baseGradient.Children[i]);
                    }
                }
            }
            // The defaults put the centre at the middle of the bounds and the radius at half the
            // width, so a 200×100 area gives centre (100, 50), radius 100 and focus (0, 0).
            RectangleF area = ComputeElementBounds(path);
            float centerX = ResolveLength(area, 50f, false);
            float centerY = ResolveLength(area, 50f, true);
            float radius = ResolveLength(area, 50f, false);
            float focusX = 0f;
            float focusY = 0f;
            // Each present property overrides its default through ConvertLengthToPoints against
            // the area size.
            if (gradient.Properties.ContainsKey(""))
            {
                centerX = this.ConvertLengthToPoints(gradient.Properties[""].ToString(), "", element, area.Size);
            }
            if (gradient.Properties.ContainsKey(""))
            {
                centerY = this.ConvertLengthToPoints(gradient.Properties[""].ToString(), "", element, area.Size);
            }
            if (gradient.Properties.ContainsKey(""))
            {
                focusX = this.ConvertLengthToPoints(gradient.Properties[""].ToString(), "", element, area.Size);
            }
            if (gradient.Properties.ContainsKey(""))
            {
                focusY = this.ConvertLengthToPoints(gradient.Properties[""].ToString(), "", element, area.Size);
            }
            if (gradient.Properties.ContainsKey(""))
            {
                radius = this.ConvertLengthToPoints(gradient.Properties[""].ToString(), "", element, area.Size);
            }
            ArrayList stopList = new ArrayList();
            ArrayList offsetList = new ArrayList();
            for (int i = 0; i < gradient.Children.Count; i++)
            {
                if (((ContentNode)gradient.Children[i]).Name == "GradientStop")
                {
                    GradientStop stop = new GradientStop();
                    ContentNode stopNode = (ContentNode)gradient.Children[i];
                    // offsetList only gets an entry for a percentage Offset, resolved against the
                    // area width; a 200-wide area and "25%" give 50.
                    if (stopNode.Properties.ContainsKey(("Offset")) && stopNode.Properties[("Offset")].ToString().Contains("%"))
                    {
                        offsetList.Add(ResolveLength(area, (float)Convert.ToDecimal(stopNode.Properties[("Offset")].ToString().Replace("%", ""), CultureInfo.InvariantCulture), false));
                    }
                    if (stopNode.Properties.ContainsKey(""))
                    {
                        stop.xjl = ParseColor(stopNode.Properties[""].ToString());
                    }
                    if (stopNode.Properties.ContainsKey(""))
                    {
                        stop.xjk = (float)Convert.ToDecimal(stopNode.Properties[""].ToString(), CultureInfo.InvariantCulture);
                    }
                    stopList.Add(stop);
                }
            }
            // Only the stop list is reversed; BuildColorBlend pairs stops[i] with offsets[i].
            stopList.Reverse();
            // Passing area.Width as scale turns each width-based offset back into a fraction, so
            // 50 over a width of 200 gives 0.25.
            path.hyi(RenderBrushToImage(this.CreateRadialBrush(centerX, centerY, radius, focusX, focusY, 1f, (GradientStop[])stopList.ToArray(typeof(GradientStop)), (float[])offsetList.ToArray(typeof(float)), area.Width), area, 1f));
            return;
        }
        // Each child node is walked into a fresh ContentStream2 with the flags false and true, and
        // that stream is then handed to the caller's stream through hxz.
        if (gradient.Name == "" && NamedActionTable.ContainsKey(text))
        {
            ContentStream2 content = new ContentStream2();
            foreach (System.Collections.DictionaryEntry dictionaryEntry in gradient.Children)
            {
                this.WalkFieldEntries((ContentNode)dictionaryEntry.Value, content, viewportSize, false, true);
            }
            stream.hxz(content);
        }
    }
}
