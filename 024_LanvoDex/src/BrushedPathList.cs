/*
 * Holds GDI+ paths and brushes as alternating pairs in one list and uses each pair in one of
 * several ways. Fill paints the pairs onto a Graphics, optionally limited to a clip path.
 * ApplyAlpha reads the same layout as ChartPath/Brush2 pairs, lowers their colour alpha and adds
 * them to a canvas as one node. CreateTexturePen draws the pairs into a bitmap and turns it into a
 * pen, and DisposeAndClear frees the pairs and empties the list.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer.Entities;
using System;

internal class BrushedPathList
{
    /// <summary>
    /// Even index holds a path and the next odd index holds its brush. Every loop runs to Count /
    /// 2, so an unpaired last item is never read.
    /// </summary>
    public ArrayList items = new ArrayList();

    public void Fill(Graphics graphics, GraphicsPath clip)
    {
        for (int i = 0; i < items.Count / 2; i++)
        {
            GraphicsPath path = items[i * 2] as GraphicsPath;
            Brush brush = items[i * 2 + 1] as Brush;
            if (clip != null)
            {
                // The clip is applied by intersecting a region built from the path, not by setting
                // a clip on the Graphics.
                Region region = new Region(path);
                region.Intersect(clip);
                try
                {
                    graphics.FillRegion(brush, region);
                }
                catch
                {
                    // If filling the region throws, the path is filled without the clip.
                    graphics.FillPath(brush, path);
                }
            }
            else
            {
                graphics.FillPath(brush, path);
            }
        }
    }

    public void ApplyAlpha(Canvas3 canvas, float alpha, int mode)
    {
        LayoutNode node = new LayoutNode();
        for (int i = 0; i < items.Count / 2; i++)
        {
            // Here the same pairs must be ChartPath and Brush2. The brush is attached to the path
            // first, so GetBrush can then return it as a shading or a handle.
            ChartPath path = items[i * 2] as ChartPath;
            path.SetBrush(items[i * 2 + 1] as Brush2);
            AxialShading shading = path.GetBrush() as AxialShading;
            if (alpha < 1f)
            {
                // Alpha is truncated to 0 to 255. For example, 0.5 gives 127. An alpha of 1 or
                // more leaves every colour untouched.
                int num = (int)(alpha * 255f);
                if (shading != null)
                {
                    GradientStop2[] array = shading.GetStops();
                    for (int j = 0; j < array.Length; j++)
                    {
                        GradientStop2 stop = array[j];
                        ColorValue color = stop.Color();
                        // Only the alpha of each stop changes. Its red, green and blue are kept.
                        stop.Color(ColorValue.FromArgb(num, color.R(), color.G(), color.B()));
                    }
                }
                else
                {
                    BrushHandle handle = path.GetBrush() as BrushHandle;
                    if (handle != null)
                    {
                        ColorValue color2 = handle.Color();
                        handle.Color(ColorValue.FromArgb(num, color2.R(), color2.G(), color2.B()));
                    }
                }
            }
            // Every path is added to the node, whether or not its alpha changed.
            node.Add(path);
        }
        canvas.Add(node);
    }

    public Pen CreateTexturePen(RectangleF bounds)
    {
        float left = bounds.Left;
        float top = bounds.Top;
        // Convert.ToInt32 rounds to the nearest even integer on a tie, so a width of 10.5 gives a
        // 10-pixel bitmap.
        Bitmap bitmap = new Bitmap(Convert.ToInt32(bounds.Width), Convert.ToInt32(bounds.Height));
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
            for (int i = 0; i < items.Count / 2; i++)
            {
                // The shift maps bounds' top-left to the bitmap origin. GraphicsPath.Transform
                // changes the stored path itself, so the paths in items stay shifted after this
                // call.
                Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - left, 0f - top);
                GraphicsPath graphicsPath = items[i * 2] as GraphicsPath;
                Brush brush = items[i * 2 + 1] as Brush;
                graphicsPath.Transform(matrix);
                if (brush is LinearGradientBrush)
                {
                    LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
                    // Gradient brushes get the same shift so the gradient still lines up with the
                    // moved path. Other brush types are used unchanged.
                    linearGradientBrush.TranslateTransform(0f - left, 0f - top);
                    brush = linearGradientBrush;
                }
                else if (brush is PathGradientBrush)
                {
                    PathGradientBrush pathGradientBrush = brush as PathGradientBrush;
                    pathGradientBrush.TranslateTransform(0f - left, 0f - top);
                    brush = pathGradientBrush;
                }
                graphics.FillPath(brush, graphicsPath);
            }
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        TextureBrush textureBrush = new TextureBrush(bitmap);
        Pen pen = new Pen(textureBrush);
        textureBrush.Dispose();
        return pen;
    }

    public void DisposeAndClear()
    {
        // Each entry is disposed only if it has the expected type. Others are just dropped by
        // Clear.
        for (int i = 0; i < items.Count / 2; i++)
        {
            if (items[i * 2] is GraphicsPath)
            {
                (items[i * 2] as GraphicsPath).Dispose();
            }
            if (items[i * 2 + 1] is Brush)
            {
                (items[i * 2 + 1] as Brush).Dispose();
            }
        }
        items.Clear();
    }
}
