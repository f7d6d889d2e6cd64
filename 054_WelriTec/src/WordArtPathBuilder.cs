/*
 * Builds WordArt as outlines. The text is drawn into a GraphicsPath with the shape height as the
 * font size, and each point is warped between a top and a bottom edge. The GDI+ path is then
 * converted into figures of line runs and Bézier segments, grouped with the context's pen and
 * brush. When the geometry holds one path of exactly two figures and FitShape is set, those
 * figures are the edges. Otherwise, or if warping throws PathBuildException, the text is stretched
 * across the shape's rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;

internal class WordArtPathBuilder
{
    /// <summary>
    /// Returns null when the text path has no points. A height of 0 or less always yields such an
    /// empty path.
    /// </summary>
    internal static spr䟎 BuildWordArtGeometry(RenderContext context)
    {
        WordArt wordArt = context.method_28().WordArt;
        spr䟎 geometry = context.method_10();
        spr䎰 pen = context.method_18();
        spr䎙 brush = context.method_19();
        System.Drawing.SizeF sizeInPoints = context.method_28().SizeInPoints;
        float height = sizeInPoints.Height;
        SizeF textSize;
        using (GraphicsPath textPath = WordArtPathBuilder.CreateTextPath(wordArt, height, out textSize))
        {
            if (textPath.PointCount == 0)
            {
                return null;
            }
            // The single child path's first figure serves as the top edge and its second as the
            // bottom edge.
            if (((spr䟑)geometry).ᜏ() == 1 && wordArt.FitShape)
            {
                spr䟞 shapePath = (spr䟞)((spr䟑)geometry).ᜂ(0);
                if (((spr䟑)shapePath).ᜏ() == 2)
                {
                    try
                    {
                        spr䟎 result = WordArtPathBuilder.CreateGroup(WordArtPathBuilder.WarpPath(textPath, (spr䟟)((spr䟑)shapePath).ᜂ(0), (spr䟟)((spr䟑)shapePath).ᜂ(1), wordArt.Trim, height, textSize), pen, brush);
                        return result;
                    }
                    catch (PathBuildException)
                    {
                    }
                }
            }
            // Fallback: straight edges across the shape's size in points.
            return WordArtPathBuilder.CreateGroup(WordArtPathBuilder.WarpToRectangle(context, textPath, sizeInPoints), pen, brush);
        }
    }

    /// <summary>
    /// Straight horizontal edges at y = 0 and y = height. Trim is true, so the text's own bounds
    /// are stretched to fill, and the empty size is never read.
    /// </summary>
    private static spr䟞 WarpToRectangle(RenderContext context, GraphicsPath textPath, SizeF size)
    {
        spr䟟 topEdge = new spr䟟();
        ((spr䟑)topEdge).ᜀ(new spr䟡(new PointF[]
        {
            PointF.Empty,
            new PointF(size.Width, 0f)
        }));
        spr䟟 bottomEdge = new spr䟟();
        ((spr䟑)bottomEdge).ᜀ(new spr䟡(new PointF[]
        {
            new PointF(0f, size.Height),
            new PointF(size.Width, size.Height)
        }));
        return WordArtPathBuilder.WarpPath(textPath, topEdge, bottomEdge, true, size.Height, SizeF.Empty);
    }

    private static spr䟎 CreateGroup(spr䟞 path, spr䎰 pen, spr䎙 brush)
    {
        spr䟎 group = new spr䟎();
        path.ᜀ(pen);
        path.ᜀ(brush);
        ((spr䟑)group).ᜀ(path);
        return group;
    }

    /// <summary>
    /// A font size of 0 or less returns an empty path and a zero size. The style actually used by
    /// the created font replaces the requested one.
    /// </summary>
    private static GraphicsPath CreateTextPath(WordArt wordArt, float fontSize, out SizeF textSize)
    {
        if (fontSize <= 0f)
        {
            textSize = new SizeF(0f, 0f);
            return new GraphicsPath();
        }
        int fontStyle = WordArtPathBuilder.GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.StrikeThrough, wordArt.Underline);
        SizeF measuredSize;
        GraphicsPath path;
        using (Font font = spr䑉.ᜀ(wordArt.FontFamily, fontSize, (FontStyle)fontStyle))
        {
            fontStyle = (int)font.Style;
            StringFormat format = new StringFormat(StringFormat.GenericTypographic)
            {
                LineAlignment = StringAlignment.Far
            };
            GraphicsPath graphicsPath = new GraphicsPath();
            string text = TextUtilities.NormalizeClosingQuotes(wordArt.Text);
            // Far line alignment with the origin at y = fontSize puts the line's bottom there, so
            // the untrimmed height in WarpPath matches.
            graphicsPath.AddString(text, font.FontFamily, fontStyle, fontSize, new PointF(0f, fontSize), format);
            measuredSize = WordArtPathBuilder.MeasureText(text, font, format);
            format.Dispose();
            path = graphicsPath;
        }
        textSize = measuredSize;
        return path;
    }

    /// <summary>
    /// The bits match System.Drawing.FontStyle: bold 1, italic 2, underline 4, strikeout 8. Bold
    /// with underline gives 5.
    /// </summary>
    private static int GetFontStyle(bool bold, bool italic, bool strikeThrough, bool underline)
    {
        int style = 0;
        if (bold)
        {
            style |= 1;
        }
        if (italic)
        {
            style |= 2;
        }
        if (underline)
        {
            style |= 4;
        }
        if (strikeThrough)
        {
            style |= 8;
        }
        return style;
    }

    /// <summary>
    /// Measures on a 1x1 bitmap, divides by the DPI and rounds up. For example, 150 at 96 DPI gives
    /// 1.5625, which rounds to 2.
    /// </summary>
    private static SizeF MeasureText(string text, Font font, StringFormat format)
    {
        Bitmap bitmap = new Bitmap(1, 1);
        Graphics graphics = spr䑀.ᜀ(bitmap);
        PointF origin = PointF.Empty;
        SizeF size = graphics.MeasureString(text, font, origin, format);
        float width = (float)Math.Ceiling((double)(size.Width / graphics.DpiX));
        float height = (float)Math.Ceiling((double)(size.Height / graphics.DpiY));
        graphics.Dispose();
        bitmap.Dispose();
        return new SizeF(width, height);
    }

    /// <summary>
    /// Each point becomes x and y fractions of the trimmed bounds, or of (0, 0, size.Width, height)
    /// when untrimmed. Fractions are capped at 1 but not floored at 0. Both edges are sampled at
    /// the x fraction, and smethod_0 receives the two samples and the gap times the y fraction: a
    /// gap of 40 at 0.25 gives 10.
    /// </summary>
    private static spr䟞 WarpPath(GraphicsPath textPath, spr䟟 topEdge, spr䟟 bottomEdge, bool trim, float height, SizeF size)
    {
        float left;
        float top;
        float width;
        float boundsHeight;
        if (trim)
        {
            RectangleF bounds = textPath.GetBounds();
            left = bounds.Left;
            top = bounds.Top;
            width = bounds.Width;
            boundsHeight = bounds.Height;
        }
        else
        {
            left = 0f;
            top = 0f;
            width = size.Width;
            boundsHeight = height;
        }
        PointF[] pathPoints = textPath.PathPoints;
        CurveSampler sampler = new CurveSampler();
        for (int i = 0; i < pathPoints.Length; i++)
        {
            PointF point = pathPoints[i];
            float offsetX = point.X - left;
            float offsetY = point.Y - top;
            float relativeX = offsetX / width;
            float relativeY = offsetY / boundsHeight;
            if (relativeX > 1f)
            {
                relativeX = 1f;
            }
            if (relativeY > 1f)
            {
                relativeY = 1f;
            }
            PointF topPoint = sampler.method_1(topEdge, relativeX);
            PointF bottomPoint = sampler.method_1(bottomEdge, relativeX);
            float distance = CurveSampler.smethod_1(topPoint, bottomPoint);
            PointF warpedPoint = CurveSampler.smethod_0(topPoint, bottomPoint, distance * relativeY);
            pathPoints[i] = warpedPoint;
        }
        return WordArtPathBuilder.ConvertPath(pathPoints, textPath.PathTypes);
    }

    /// <summary>
    /// Reads GDI+ path types: 0 starts a figure, low bits 3 mark a Bézier point, 1 marks a line
    /// point, and 0x80 closes. A figure is added to the path only when a point carries the close
    /// flag.
    /// </summary>
    private static spr䟞 ConvertPath(PointF[] points, byte[] types)
    {
        spr䟞 path = new spr䟞();
        spr䟟 figure = null;
        PointF[] bezier = new PointF[]
        {
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty
        };
        PointF current = PointF.Empty;
        int bezierCount = 0;
        spr䟡 lines = null;
        for (int i = 0; i < points.Length; i++)
        {
            float x = points[i].X;
            float y = points[i].Y;
            if (types[i] == 0)
            {
                figure = new spr䟟();
                figure.ᜀ(true);
                lines = null;
                current = new PointF(x, y);
            }
            else
            {
                if ((types[i] & 3) == 3)
                {
                    lines = null;
                    if (bezierCount == 0)
                    {
                        // A fresh array for each curve, so filling the next curve never writes
                        // into the array given to the previous spr䟊.
                        bezier = new PointF[]
                        {
                            PointF.Empty,
                            PointF.Empty,
                            PointF.Empty,
                            PointF.Empty
                        };
                        // The current point is the curve's start, and the next three points
                        // complete it.
                        bezier[0] = current;
                    }
                    bezierCount++;
                    bezier[bezierCount] = new PointF(x, y);
                    if (bezierCount == 3)
                    {
                        bezierCount = 0;
                        ((spr䟑)figure).ᜀ(new spr䟊(bezier));
                        current = bezier[3];
                    }
                }
                else if ((types[i] & 1) == 1)
                {
                    if (lines == null)
                    {
                        // A line run begins at the current point and then collects the following
                        // line points until a curve or close ends it.
                        lines = new spr䟡();
                        ((spr䟑)figure).ᜀ(lines);
                        lines.ᜁ().Add(current);
                    }
                    current = new PointF(x, y);
                    lines.ᜁ().Add(current);
                }
                if ((types[i] & 128) == 128)
                {
                    ((spr䟑)path).ᜀ(figure);
                    // After a close, a new open figure is ready and any half-collected curve is
                    // dropped.
                    figure = new spr䟟();
                    figure.ᜀ(true);
                    lines = null;
                    bezierCount = 0;
                }
            }
        }
        return path;
    }
}
