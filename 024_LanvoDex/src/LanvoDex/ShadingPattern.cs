/*
 * Keeps a flat list of shape and fill entries and uses them in pairs: each even slot holds the
 * shape and the next odd slot holds its fill. Every method walks Count / 2 pairs, so a trailing
 * unpaired item is ignored. DrawPaths paints the pairs onto a Graphics, with an optional clip.
 * CreateTexturePen paints them into an offscreen bitmap and wraps that bitmap as a pen.
 * ApplyOpacity reads the same list as element and node pairs and feeds them into a layout, and
 * ReleaseResources disposes the pairs and empties the list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanvoDex
{
    internal class ShadingPattern
    {
        /// <summary>
        /// Callers add items in pairs, and what each slot must hold depends on the method:
        /// GraphicsPath and Brush for drawing and disposal, ElementCollection2 and ElementNode for
        /// ApplyOpacity.
        /// </summary>
        public ArrayList pathsAndBrushes = new ArrayList();

        public void DrawPaths(Graphics graphics, GraphicsPath clip)
        {
            GraphicsPath graphicsPath = null;
            Brush brush = null;
            Region region = null;
            for (int i = 0; i < pathsAndBrushes.Count / 2; i++)
            {
                graphicsPath = (pathsAndBrushes[i * 2] as GraphicsPath);
                brush = (pathsAndBrushes[i * 2 + 1] as Brush);
                // With a clip, the painted area is the path's region intersected with the clip
                // path, so only the overlap is filled.
                if (clip != null)
                {
                    region = null;
                    region = new Region(graphicsPath);
                    region.Intersect(clip);
                    try
                    {
                        graphics.FillRegion(brush, region);
                    }
                    catch
                    {
                        // If filling the intersected region throws, the whole path is painted
                        // without the clip instead of skipping the pair.
                        graphics.FillPath(brush, graphicsPath);
                    }
                }
                else
                {
                    graphics.FillPath(brush, graphicsPath);
                }
            }
        }

        /// <summary>
        /// Links each element with its node and fades its fill when opacity is below 1. Every
        /// element is then added to one new layout in list order, and that layout goes to the
        /// container; an opacity of 1 or more leaves all colours unchanged.
        /// </summary>
        public void ApplyOpacity(Container container, float opacity, int index)
        {
            DefaultSeriesLayout layout = new DefaultSeriesLayout();
            for (int i = 0; i < pathsAndBrushes.Count / 2; i++)
            {
                ElementCollection2 element = (pathsAndBrushes[i * 2] as ElementCollection2);
                element.olb(pathsAndBrushes[i * 2 + 1] as ElementNode);
                GradientBrushWrapper gradient = (element.olc() as GradientBrushWrapper);
                if (opacity < 1f)
                {
                    // Alpha is truncated, not rounded: opacity 0.5 gives 127.5 and so 127, and
                    // opacity 0 gives 0.
                    int alpha = (int)(opacity * 255f);
                    if (gradient != null)
                    {
                        // Each gradient stop gets a colour rebuilt through ArgbColor.ltq from the
                        // new alpha and the three values read from its old colour.
                        ColorStop[] stops = gradient.wuy();
                        for (int j = 0; j < stops.Length; j++)
                        {
                            ColorStop stop = stops[j];
                            ArgbColor color = stop.fzc();
                            stop.fzd(ArgbColor.ltq(alpha, color.lto(), color.ltp(), color.ltq()));
                        }
                    }
                    else
                    {
                        // Without a gradient, only a fill that is a ColorSource is faded; any
                        // other fill passes through untouched.
                        ColorSource source = (element.olc() as ColorSource);
                        if (source != null)
                        {
                            ArgbColor color = source.iph();
                            source.iph(ArgbColor.ltq(alpha, color.lto(), color.ltp(), color.ltq()));
                        }
                    }
                }
                layout.__nd6d824abba4afde81129c71d(element);
            }
            container.__nd6d824abba4afde81129c71d(layout);
        }

        public Pen CreateTexturePen(RectangleF bounds)
        {
            float left = bounds.Left;
            float top = bounds.Top;
            // Convert.ToInt32 rounds halves to even, so a width of 10.5 gives a 10-pixel bitmap
            // and 11.5 gives 12.
            Bitmap bitmap = new Bitmap(Convert.ToInt32(bounds.Width), Convert.ToInt32(bounds.Height));
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                for (int i = 0; i < pathsAndBrushes.Count / 2; i++)
                {
                    // The translation moves the bounds' top-left corner to the bitmap origin: with
                    // bounds at (40, 10), a path point at (45, 12) lands at (5, 2).
                    Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - left, 0f - top);
                    GraphicsPath path = pathsAndBrushes[i * 2] as GraphicsPath;
                    Brush brush = pathsAndBrushes[i * 2 + 1] as Brush;
                    // Transform and the TranslateTransform calls below change the stored path and
                    // brush in place, so the list stays shifted after this method returns.
                    path.Transform(matrix);
                    if (brush is LinearGradientBrush)
                    {
                        LinearGradientBrush linearBrush = brush as LinearGradientBrush;
                        linearBrush.TranslateTransform(0f - left, 0f - top);
                        brush = linearBrush;
                    }
                    else if (brush is PathGradientBrush)
                    {
                        PathGradientBrush pathBrush = brush as PathGradientBrush;
                        pathBrush.TranslateTransform(0f - left, 0f - top);
                        brush = pathBrush;
                    }
                    // Brushes other than the two gradient kinds are used without any translation.
                    graphics.FillPath(brush, path);
                }
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
            // The painted bitmap becomes the pen's texture, so strokes drawn with the pen show the
            // pairs' fills.
            TextureBrush textureBrush = new TextureBrush(bitmap);
            Pen pen = new Pen(textureBrush);
            textureBrush.Dispose();
            return pen;
        }

        public void ReleaseResources()
        {
            // Only entries that really are paths or brushes are disposed, and entries of other
            // types are skipped. The list is emptied at the end either way, so later calls find no
            // pairs.
            for (int i = 0; i < pathsAndBrushes.Count / 2; i++)
            {
                if (pathsAndBrushes[i * 2] is GraphicsPath)
                {
                    (pathsAndBrushes[i * 2] as GraphicsPath).Dispose();
                }
                if (pathsAndBrushes[i * 2 + 1] is Brush)
                {
                    (pathsAndBrushes[i * 2 + 1] as Brush).Dispose();
                }
            }
            pathsAndBrushes.Clear();
        }
    }
}
