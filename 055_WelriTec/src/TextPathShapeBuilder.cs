/// <summary>
/// Turns the source's text into vector outline shapes: CreateShape renders the string to a GDI+
/// glyph path, then either warps it between two guide figures from the template or stretches it
/// over the source's box, and attaches the source's fill and line. WarpPath turns each point into
/// fractions u and v and re-places it using the two guides, and BuildShape rebuilds figures of
/// polyline and Bezier segments from the GDI+ point and type arrays.
/// </summary>
internal class TextPathShapeBuilder
{
    internal static sprᜑ CreateShape(cl source)
    {
        // The source's Height also serves as the font size, so a zero or negative height ends in
        // an empty path.
        gs textFormat = source.ᜉ().ᜡ();
        sprᜑ template = source.ᜏ();
        sprᤛ fill = source.ᜇ();
        sprᡴ line = source.ᜎ();
        System.Drawing.SizeF size = source.ᜉ().clt();
        float height = size.Height;
        System.Drawing.SizeF textSize;
        System.Drawing.Drawing2D.GraphicsPath textPath = CreateTextPath(textFormat, height, out textSize);

        // An empty glyph path, from empty text or no height, yields null rather than a shape.
        if (textPath.PointCount == 0)
        {
            return null;
        }

        // The guide route needs ᜋ() on the template to return 1, ᜆ() on the format to be true, and
        // ᜋ() on the Shape2 from ᜀ(0) to return 2.
        if (((sprᝤ)template).ᜋ() == 1 && textFormat.ᜆ())
        {
            Shape2 guides = (Shape2)((sprᝤ)template).ᜀ(0);
            if (((sprᝤ)guides).ᜋ() == 2)
            {
                // A sprᯪ thrown while warping or wrapping is swallowed, so control falls through
                // to the box layout below.
                try
                {
                    // ᜌ() on the format chooses normalization by the glyph bounds (true) or by the
                    // measured text width and font height (false).
                    Shape2 warped = WarpPath(textPath, (sprề)((sprᝤ)guides).ᜀ(0), (sprề)((sprᝤ)guides).ᜀ(1), textFormat.ᜌ(), height, textSize);
                    return WrapShape(warped, fill, line);
                }
                catch (sprᯪ)
                {
                }
            }
        }

        Shape2 fitted = CreateBoxShape(source, textPath, size);
        return WrapShape(fitted, fill, line);
    }

    /// <summary>
    /// Two horizontal guides along the box's top and bottom edges, warped with the path's own
    /// bounds, stretch the glyph bounding box over the whole box; bounds (5,2,50,20) turn point
    /// (30,12) into u = 0.5, v = 0.5.
    /// </summary>
    private static Shape2 CreateBoxShape(cl source, System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.SizeF size)
    {
        sprề topGuide = new sprề();
        System.Drawing.PointF[] topPoints = new System.Drawing.PointF[2]
        {
            System.Drawing.PointF.Empty,
            new System.Drawing.PointF(size.Width, 0f)
        };
        ((sprᝤ)topGuide).ᜁ((__n4fa022bb07619c7cc26034ee)new sprᨁ(topPoints));

        sprề bottomGuide = new sprề();
        System.Drawing.PointF[] bottomPoints = new System.Drawing.PointF[2]
        {
            new System.Drawing.PointF(0f, size.Height),
            new System.Drawing.PointF(size.Width, size.Height)
        };
        ((sprᝤ)bottomGuide).ᜁ((__n4fa022bb07619c7cc26034ee)new sprᨁ(bottomPoints));

        return WarpPath(path, topGuide, bottomGuide, true, size.Height, System.Drawing.SizeF.Empty);
    }

    private static sprᜑ WrapShape(Shape2 shape, sprᤛ fill, sprᡴ line)
    {
        sprᜑ result = new sprᜑ();
        shape.ᜀ(fill);
        shape.ᜀ(line);
        ((sprᝤ)result).ᜁ((__n4fa022bb07619c7cc26034ee)shape);
        return result;
    }

    private static System.Drawing.Drawing2D.GraphicsPath CreateTextPath(gs format,
                                                                       float fontSize,
                                                                       out System.Drawing.SizeF textSize)
    {
        if (fontSize <= 0f)
        {
            textSize = new System.Drawing.SizeF(0f, 0f);
            return new System.Drawing.Drawing2D.GraphicsPath();
        }

        int style = GetFontStyle(format.ᜋ(), format.ᜇ(), format.fzv(), format.ᜍ());
        // The style is read back from the created font, so the path uses the style that font
        // reports rather than the requested bits.
        System.Drawing.Font font = sprᰨ.ᜀ(format.ᜈ(), fontSize, (System.Drawing.FontStyle)style);
        try
        {
            style = (int)font.Style;
            // With LineAlignment Far and origin y = fontSize, the line's bottom sits at y =
            // fontSize, keeping glyphs near the 0..height band the non-bounds warp works in.
            System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            stringFormat.LineAlignment = System.Drawing.StringAlignment.Far;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            string text = co.ᜃ(format.ᜑ());
            path.AddString(text, font.FontFamily, style, fontSize, new System.Drawing.PointF(0f, fontSize), stringFormat);
            textSize = MeasureText(text, font, stringFormat);
            return path;
        }
        finally
        {
            if (font != null)
            {
                font.Dispose();
            }
        }
    }

    /// <summary>
    /// Bits follow System.Drawing.FontStyle: Bold 1, Italic 2, Underline 4, so bold italic gives 3.
    /// </summary>
    private static int GetFontStyle(bool bold,
                                    bool italic,
                                    bool reserved,
                                    bool underline)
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
        return style;
    }

    private static System.Drawing.SizeF MeasureText(string text,
                                                    System.Drawing.Font font,
                                                    System.Drawing.StringFormat format)
    {
        // The 1x1 bitmap only supplies a Graphics; measured pixels are divided by its DPI before
        // sprỹ.gbr, so 192 pixels at 96 DPI passes 2.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
        System.Drawing.Graphics graphics = sprℬ.ᜀ(bitmap);
        System.Drawing.PointF origin = System.Drawing.PointF.Empty;
        System.Drawing.SizeF measured = graphics.MeasureString(text, font, origin, format);
        float width = (float)sprỹ.gbr(measured.Width / graphics.DpiX);
        float height = (float)sprỹ.gbr(measured.Height / graphics.DpiY);
        graphics.Dispose();
        bitmap.Dispose();
        return new System.Drawing.SizeF(width, height);
    }

    private static Shape2 WarpPath(System.Drawing.Drawing2D.GraphicsPath path,
                                   sprề topGuide,
                                   sprề bottomGuide,
                                   bool useBounds,
                                   float height,
                                   System.Drawing.SizeF size)
    {
        float left;
        float top;
        float boxWidth;
        float boxHeight;
        if (useBounds)
        {
            System.Drawing.RectangleF bounds = path.GetBounds();
            left = bounds.Left;
            top = bounds.Top;
            boxWidth = bounds.Width;
            boxHeight = bounds.Height;
        }
        else
        {
            // Without bounds the origin stays at (0,0), so for width 100 and height 40 point
            // (25,30) gives u = 0.25, v = 0.75.
            left = 0f;
            top = 0f;
            boxWidth = size.Width;
            boxHeight = height;
        }

        System.Drawing.PointF[] points = path.PathPoints;
        sprᦧ warper = new sprᦧ();
        for (int i = 0; i < points.Length; i++)
        {
            System.Drawing.PointF point = points[i];
            float u = (point.X - left) / boxWidth;
            float v = (point.Y - top) / boxHeight;
            // Only values above 1 are clamped; points left of or above the box keep negative
            // fractions.
            if (u > 1f)
            {
                u = 1f;
            }
            if (v > 1f)
            {
                v = 1f;
            }
            // Both guides are sampled at the same u; the final point comes from upper, lower and v
            // times sprᦧ.ᜀ(upper, lower), so v = 0.5 passes half of it.
            System.Drawing.PointF upper = warper.ᜀ(topGuide, u);
            System.Drawing.PointF lower = warper.ᜀ(bottomGuide, u);
            float distance = sprᦧ.ᜀ(upper, lower);
            points[i] = sprᦧ.ᜀ(upper, lower, distance * v);
        }

        return BuildShape(points, path.PathTypes);
    }

    /// <summary>
    /// Reads GDI+ PathPointType codes: 0 starts a figure, 1 is a line point, 3 a Bezier point, and
    /// flag 0x80 closes the figure, which only then is added to the shape.
    /// </summary>
    private static Shape2 BuildShape(System.Drawing.PointF[] points,
                                     byte[] types)
    {
        Shape2 shape = new Shape2();
        sprề figure = null;
        System.Drawing.PointF[] bezier = new System.Drawing.PointF[4]
        {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        };
        System.Drawing.PointF current = System.Drawing.PointF.Empty;
        int bezierCount = 0;
        sprᨁ polyline = null;

        for (int i = 0; i < points.Length; i++)
        {
            float x = points[i].X;
            float y = points[i].Y;
            byte type = types[i];

            if (type == 0)
            {
                figure = new sprề();
                figure.ᜀ(true);
                polyline = null;
                current = new System.Drawing.PointF(x, y);
                continue;
            }

            if ((type & 3) == 3)
            {
                polyline = null;
                // Each curve gets a fresh four-point array beginning at the current point instead
                // of reusing the previous sprᣳ's array.
                if (bezierCount == 0)
                {
                    bezier = new System.Drawing.PointF[4]
                    {
                        System.Drawing.PointF.Empty,
                        System.Drawing.PointF.Empty,
                        System.Drawing.PointF.Empty,
                        System.Drawing.PointF.Empty
                    };
                    bezier[0] = current;
                }
                bezierCount++;
                bezier[bezierCount] = new System.Drawing.PointF(x, y);
                // After three control points the cubic is added and its end becomes current.
                if (bezierCount == 3)
                {
                    bezierCount = 0;
                    ((sprᝤ)figure).ᜁ((__n4fa022bb07619c7cc26034ee)new sprᣳ(bezier));
                    current = bezier[3];
                }
            }
            else if ((type & 1) == 1)
            {
                // Consecutive line points extend one polyline that begins at current; a curve or
                // new figure resets it, so a line after a curve opens a new polyline.
                if (polyline == null)
                {
                    polyline = new sprᨁ();
                    ((sprᝤ)figure).ᜁ((__n4fa022bb07619c7cc26034ee)polyline);
                    polyline.ᜀ().Add(current);
                }
                current = new System.Drawing.PointF(x, y);
                polyline.ᜀ().Add(current);
            }

            if ((type & 128) == 128)
            {
                ((sprᝤ)shape).ᜁ((__n4fa022bb07619c7cc26034ee)figure);
                figure = new sprề();
                figure.ᜀ(true);
                polyline = null;
                bezierCount = 0;
            }
        }

        return shape;
    }
}
