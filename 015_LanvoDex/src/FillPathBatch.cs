/*
 * Holds a flat list of path and brush pairs and replays it three ways: filling onto a Graphics
 * with optional clipping, applying the brushes and an opacity to PathGeometry2 items grouped for a
 * PathElementGroup, or painting into a bitmap wrapped as a texture Pen. ReleaseAll disposes the
 * pairs and empties the list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class FillPathBatch
{
    /// <summary>
    /// Even indexes hold the shape and the next odd index holds its brush; every loop runs Count /
    /// 2 times, so an unpaired last entry is ignored.
    /// </summary>
    public ArrayList PathBrushes = new ArrayList();

    public void FillPaths(Graphics A_0, GraphicsPath A_1)
    {
        for (int i = 0; i < PathBrushes.Count / 2; i++)
        {
            GraphicsPath path = PathBrushes[i * 2] as GraphicsPath;
            Brush brush = PathBrushes[i * 2 + 1] as Brush;
            if (A_1 != null)
            {
                Region region = new Region(path);
                // A_1 acts as a clip, so only the part of the path inside it is filled; if
                // FillRegion throws, the whole path is filled without clipping.
                region.Intersect(A_1);
                try
                {
                    A_0.FillRegion(brush, region);
                }
                catch
                {
                    A_0.FillPath(brush, path);
                }
            }
            else
            {
                A_0.FillPath(brush, path);
            }
        }
    }

    public void ApplyOpacity(PathElementGroup A_0, float A_1, int A_2)
    {
        SolidPaintBrush text = null;
        int num = 0;
        ChartSeriesElement text2 = new ChartSeriesElement();
        for (int i = 0; i < PathBrushes.Count / 2; i++)
        {
            PathGeometry2 item = PathBrushes[i * 2] as PathGeometry2;
            item.Style(PathBrushes[i * 2 + 1] as PsBrush);
            PsLinearGradientBrush text3 = item.Style() as PsLinearGradientBrush;
            // Opacity below 1 becomes an alpha byte, e.g. 0.5 gives (int)127.5 = 127; at 1 or
            // above the brush colours stay as they are.
            if ((double)A_1 < 1.0)
            {
                num = (int)(A_1 * 255f);
                if (text3 != null)
                {
                    MeasuredValue[] array = text3.Stops;
                    for (int j = 0; j < array.Length; j++)
                    {
                        MeasuredValue text4 = array[j];
                        ArgbColor text5 = text4.Unit;
                        text4.Unit = ArgbColor.FromArgb(num, text5.Red, text5.Green, text5.Blue);
                    }
                }
                else
                {
                    text = item.Style() as SolidPaintBrush;
                    if (text != null)
                    {
                        ArgbColor text6 = text.Pattern();
                        text.Pattern(ArgbColor.FromArgb(num, text6.Red, text6.Green, text6.Blue));
                    }
                }
            }
            text2.hvi(item);
        }
        A_0.hvi(text2);
    }

    public Pen CreateTexturePen(RectangleF A_0)
    {
        float num = A_0.Left;
        float num2 = A_0.Top;
        // Convert.ToInt32 rounds half to even, so a width of 10.5 gives 10 pixels; a zero size
        // makes the Bitmap constructor throw.
        Bitmap bitmap = new Bitmap(Convert.ToInt32(A_0.Width), Convert.ToInt32(A_0.Height));
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
            for (int i = 0; i < PathBrushes.Count / 2; i++)
            {
                // The shift by minus Left and minus Top puts the rectangle's corner at the bitmap
                // origin; Transform changes the stored path itself, so the pairs stay shifted
                // after this call.
                Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - num, 0f - num2);
                GraphicsPath graphicsPath = PathBrushes[i * 2] as GraphicsPath;
                Brush brush = PathBrushes[i * 2 + 1] as Brush;
                graphicsPath.Transform(matrix);
                // Gradient brushes get the same shift so their colours stay aligned with the moved
                // path; other brushes are used unchanged.
                if (brush is LinearGradientBrush)
                {
                    LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
                    linearGradientBrush.TranslateTransform(0f - num, 0f - num2);
                    brush = linearGradientBrush;
                }
                else if (brush is PathGradientBrush)
                {
                    PathGradientBrush pathGradientBrush = brush as PathGradientBrush;
                    pathGradientBrush.TranslateTransform(0f - num, 0f - num2);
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
        Pen result = new Pen(textureBrush);
        textureBrush.Dispose();
        return result;
    }

    public void ReleaseAll()
    {
        // Only entries of the expected GDI+ type are disposed; Clear still drops every entry,
        // including an unpaired last one.
        for (int i = 0; i < PathBrushes.Count / 2; i++)
        {
            if (PathBrushes[i * 2] is GraphicsPath)
            {
                (PathBrushes[i * 2] as GraphicsPath).Dispose();
            }
            if (PathBrushes[i * 2 + 1] is Brush)
            {
                (PathBrushes[i * 2 + 1] as Brush).Dispose();
            }
        }
        PathBrushes.Clear();
    }
}
