/*
 * Renders the content of one XPS fixed page onto a PDF page's canvas. DrawCanvas walks a canvas
 * tree and sends each child to DrawCanvas, DrawPath3 or DrawGlyphs; each of these saves the PDF
 * graphics state, applies the element's transform and clip, draws, and restores. Path markup, in
 * abbreviated string syntax or as PathGeometry figures, is built into a GDI+ GraphicsPath, with
 * elliptical arcs turned into cubic Béziers, and then copied into a PdfPath. Brushes, colors,
 * gradients, fonts, images and keyed resources are resolved through the package reader. Resource
 * lookup depends on savedXpsCanvas, which DrawCanvas sets on entry and unwinds on exit so nested
 * canvases can reach their ancestors' dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using FillMode = System.Drawing.Drawing2D.FillMode;
using LinearGradientBrush = LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
using LineCap = LanvoDex.Exporting.XPS.Schema.LineCap;
using LineJoin = LanvoDex.Exporting.XPS.Schema.LineJoin;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Path = LanvoDex.Exporting.XPS.Schema.Path;

/// <summary>
/// Holds the target page and its canvas, a unit converter, the package reader and two pieces of
/// render state: the last applied transform and the XPS canvas being drawn. An instance draws to
/// one page, and the render state changes as elements are visited, so calls for different pages
/// should not share it.
/// </summary>
internal class XpsCanvasRenderer : IDisposable
{
    #region Fields

    /// <summary>
    /// Captured once from the page in the constructor; every drawing, transform, clip and
    /// transparency call goes to this canvas.
    /// </summary>
    private PdfCanvas canvas;

    private PdfPageBase xpsPdfPage;

    /// <summary>
    /// Converts XPS numbers to PDF units through ConvertToPixels; lengths, points, offsets and font
    /// sizes pass through it before they reach the canvas.
    /// </summary>
    private PdfUnitConvertor convertor;

    /// <summary>
    /// Supplies resource dictionaries, image, font and part streams, the page list and a font cache
    /// keyed by font URI. The constructor does not check it for null, so the first call that needs
    /// it fails when it is missing.
    /// </summary>
    private XpsPackageReader source;

    /// <summary>
    /// Set only by ApplyTransform and never reset when a graphics state is restored, so it holds
    /// whichever transform was applied most recently. DrawPath3 reads its x and y scale to place
    /// hyperlink annotations.
    /// </summary>
    private MatrixWrapper calculateMatrix;

    /// <summary>
    /// Transform strings are six comma-separated numbers, split with this array in
    /// GetMatrixCollection.
    /// </summary>
    private readonly char[] matrixSeparators = new char[] { ',' };

    /// <summary>
    /// The XPS canvas whose children are being drawn. DrawCanvas pushes a canvas here on entry and
    /// pops back to its ParentCanvas on exit, and GetResource starts its search from it.
    /// </summary>
    private Canvas savedXpsCanvas;

    #endregion

    #region Ctors

    /// <summary>
    /// Only the page is checked for null; the source is stored as given and dereferenced lazily by
    /// the resource, image and font helpers.
    /// </summary>
    public XpsCanvasRenderer(PdfPageBase xpsPdfPage, XpsPackageReader source)
    {
        if (xpsPdfPage == null)
        {
            throw new ArgumentNullException("xpsPdfPage");
        }
        this.xpsPdfPage = xpsPdfPage;
        // The canvas reference is taken now, so later changes to the page's Canvas property are
        // not seen by this renderer.
        this.canvas = xpsPdfPage.Canvas;

        this.convertor = new PdfUnitConvertor();
        this.source = source;
    }

    #endregion

    #region Properties

    internal PdfCanvas Canvas { get { return this.canvas; } }

    /// <summary>
    /// Static collection shared by every document, not owned by this renderer; GetIndex searches
    /// its families by name.
    /// </summary>
    internal PrivateFontCollection PrivateFonts
    {
        get { return PdfDocumentBase.PrivateFonts; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Draws one glyph run. After saving state and applying transforms and clip, text is drawn only
    /// when UnicodeString is present and the em size is positive. Font, brush and simulated styles
    /// are resolved, then one of three strategies runs: character by character using advances from
    /// Indices, a rotated vertical run for sideways text, or a single DrawString for the whole
    /// string. The italic skew has its own saved state, restored before the outer one.
    /// </summary>
    public void DrawGlyphs(Glyphs glyphs)
    {
        PointF origin;
        PdfFontBase font;
        float fontSize;
        PdfGraphicsState state = null;
        PdfBrush brush = null;
        PdfPen pen = null;
        bool hasStroke = false;
        PdfStringFormat format;
        PdfTextWidget txtWidget;
        PdfLayoutResult result = null;
        float spaceWidth = 0f;
        string[] indexes;
        int index;
        int length;
        char[] textSegment;
        int j;

        // This save is the fallback restore point when neither transform is present; each
        // transform below takes a new save and savedGS then holds the newest one.
        PdfGraphicsState savedGS = canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            savedGS = canvas.Save();
            // RenderTransform is a matrix string or resource key handled by ApplyTransform, while
            // the nested GlyphsRenderTransform element carries its matrix text in
            // MatrixTransform.Matrix.
            ApplyTransform(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            savedGS = canvas.Save();
            ApplyTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        // The clip is set after both transforms, so its coordinates are read in the glyph run's
        // transformed space.
        if (glyphs.Clip != null)
        {
            PdfPath clipPath = ParsePath(glyphs.Clip);
            canvas.SetClip(clipPath);
        }

        // A run with null text or a zero or negative em size only applies and then drops its
        // transform and clip; nothing is drawn.
        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0d)
        {
            // OriginX and OriginY are the XPS pen position for the first glyph, converted to
            // canvas units.
            origin = new PointF(ConvertToPixels(glyphs.OriginX), ConvertToPixels(glyphs.OriginY));
            font = GetFont(glyphs);
            // The metrics are given a default string format before the size is read; fontSize is
            // the converted em size chosen in GetFont.
            font.Metrics.ApplyFormat(new PdfStringFormat());
            fontSize = font.Size;
            // The origin is moved up by one font size before drawing, e.g. OriginY 100 with size
            // 12 becomes 88. Sideways text skips this because it places each character from the
            // unshifted origin.
            if (!glyphs.IsSideways)
            {
                origin.Y = origin.Y - fontSize;
            }

            state = null;
            // Italic is simulated by skewing the canvas. Translating first makes the skew pivot on
            // the text origin, so origin is reset to zero in the new space and the later restore
            // removes both steps.
            if ((glyphs.StyleSimulations == StyleSimulations.ItalicSimulation || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !font.Metrics.Name.Contains(""))
            {
                state = canvas.Save();
                canvas.TranslateTransform(origin.X, origin.Y);
                canvas.SkewTransform(0f, -10f);
                origin = PointF.Empty;
            }

            // GetBrush returns null when Fill is null; the block below then falls back to the
            // GlyphsFill child element.
            brush = GetBrush(glyphs.Fill);
            pen = null;
            hasStroke = false;
            // Only solid, linear and radial brushes are taken from GlyphsFill; any other item type
            // leaves the brush null.
            if (glyphs.Fill == null && glyphs.GlyphsFill != null)
            {
                if (glyphs.GlyphsFill.Item is SolidColorBrush)
                {
                    brush = new PdfSolidBrush(new PdfRGBColor(GetColor((glyphs.GlyphsFill.Item as SolidColorBrush).Color)));
                }
                else if (glyphs.GlyphsFill.Item is LinearGradientBrush)
                {
                    brush = GetLinearGradientBrush(glyphs.GlyphsFill.Item as LinearGradientBrush);
                }
                else if (glyphs.GlyphsFill.Item is RadialGradientBrush)
                {
                    brush = GetRadialGradientBrush(glyphs.GlyphsFill.Item as RadialGradientBrush);
                }
            }

            // Bold is simulated by also stroking the outlines with a thin 0.3-wide pen built from
            // the fill brush, which thickens every stroke of the glyphs.
            if ((glyphs.StyleSimulations == StyleSimulations.BoldSimulation || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !font.Metrics.Name.Contains(""))
            {
                hasStroke = true;
                pen = new PdfPen(brush);
                pen.Width = 0.3f;
            }

            // Trailing spaces are measured so a single space drawn on its own still has a width,
            // which the character-by-character loop needs to advance the origin.
            format = new PdfStringFormat();
            format.MeasureTrailingSpaces = true;

            // The per-glyph path runs only when Indices passes these tests and the text is not
            // empty; otherwise the run is drawn by one of the simpler branches below.
            if (glyphs.Indices != null
                && glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && glyphs.UnicodeString.Length > 0)
            {
                txtWidget = new PdfTextWidget();
                result = null;
                spaceWidth = 0f;
                // Indices has one semicolon-separated entry per glyph; an entry may hold a glyph
                // index followed by a comma and an advance width.
                indexes = glyphs.Indices.Split(new char[] { ';' });
                index = 0;
                length = glyphs.UnicodeString.Length;
                // Each character is drawn as its own text widget. After the first, the origin
                // moves to the right edge of the previous result, so each advance comes from the
                // bounds of the previous draw.
                while (index < length)
                {
                    txtWidget.Text = glyphs.UnicodeString[index].ToString();
                    txtWidget.Font = font;
                    txtWidget.Brush = brush;
                    if (hasStroke)
                    {
                        txtWidget.Pen = pen;
                    }
                    txtWidget.StringFormat = format;
                    spaceWidth = 0f;
                    if (result != null)
                    {
                        origin.X = result.Bounds.Right;
                    }
                    // Entries beyond the end of the Indices list, and empty entries, leave
                    // spaceWidth at zero, so that character is drawn at its natural width.
                    if (index < indexes.Length && indexes[index].Length > 0 && indexes[index].Contains(""))
                    {
                        indexes[index] = indexes[index].Split(new char[] { ',' })[1];
                        int advance = 0;
                        int.TryParse(indexes[index], out advance);
                        // The advance is given in hundredths of the em size: advance 50 with em
                        // size 20 gives 10 XPS units before conversion. An advance that fails to
                        // parse stays 0 and falls through to the natural-width draw.
                        spaceWidth = (float)(advance * glyphs.FontRenderingEmSize / 100d);
                        spaceWidth = ConvertToPixels(spaceWidth);
                    }
                    // The fixed-width draw is used only when the XPS advance is wider than the
                    // font's own width for that character, so the gap after it comes from the
                    // larger width carried in result.Bounds.
                    if (spaceWidth > 0f && spaceWidth > font.GetCharWidth(glyphs.UnicodeString[index], format))
                    {
                        result = txtWidget.Draw(xpsPdfPage as PdfNewPage, origin, spaceWidth, new PdfTextLayout());
                    }
                    else
                    {
                        result = txtWidget.Draw(xpsPdfPage, origin);
                    }
                    index++;
                }
            }
            else if (glyphs.IsSideways)
            {
                // Sideways text is drawn in a canvas rotated by -90 degrees, one character at a
                // time; the matching +90 rotation after the loop undoes it before any restore.
                canvas.RotateTransform(-90f);
                textSegment = glyphs.UnicodeString.ToCharArray();
                for (j = 0; j < textSegment.Length; j++)
                {
                    char character = textSegment[j];
                    PdfStringLayouter layouter = new PdfStringLayouter();
                    PdfStringLayoutResult layoutResult = layouter.Layout(character.ToString(), font, format, SizeF.Empty);
                    // In the rotated space the old Y axis becomes -X, so x is -origin.Y less half
                    // the character's measured width, centering it on the baseline, and y is the
                    // running position along the run.
                    PointF location = new PointF(-origin.Y - layoutResult.ActualSize.Width / 2f, origin.X);
                    if (hasStroke)
                    {
                        canvas.DrawString(character.ToString(), font, pen, brush, location, format);
                    }
                    else
                    {
                        canvas.DrawString(character.ToString(), font, brush, location, format);
                    }
                    // Each character moves the run forward by its measured height, because in the
                    // rotated space the line direction is vertical.
                    origin.X = origin.X + ConvertToPixels(layoutResult.ActualSize.Height);
                }
                canvas.RotateTransform(90f);
            }
            else if (hasStroke)
            {
                canvas.DrawString(glyphs.UnicodeString, font, pen, brush, origin, format);
            }
            else
            {
                canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
            }

            // Undoes the italic translate and skew before the outer state restore.
            if (state != null)
            {
                canvas.Restore(state);
                state = null;
            }
        }

        if (savedGS != null)
        {
            canvas.Restore(savedGS);
        }
    }

    /// <summary>
    /// Converts an XPS path string into a PdfPath. A null string returns null, which DrawPath3
    /// takes as a cue to try its PathData child. Commands are read one at a time from
    /// PathDataReader, which returns 0 when the data is exhausted. A geometry with no points gives
    /// an empty PdfPath rather than null.
    /// </summary>
    public PdfPath ParsePath(string data)
    {
        if (data == null)
        {
            return null;
        }
        // A key reference is resolved to a PathGeometry resource; its Figures text replaces the
        // data, and a geometry without Figures is built from its PathFigure elements instead.
        if (data.Contains(""))
        {
            PathGeometry geometry = GetResource(data) as PathGeometry;
            if (geometry.Figures == null)
            {
                return ParsePathGeometry(geometry);
            }
            data = geometry.Figures;
        }

        data = data.Trim();
        PathDataReader reader = new PathDataReader(data);
        reader.Seek(0);
        // current is the pen position used by M, H, V, h, v and A; lastPoint is where the last L
        // or C ended. PointF.Empty means unset, so a segment that ends exactly at (0,0) makes the
        // next L or C start from current.
        PointF current = PointF.Empty;
        PointF lastPoint = PointF.Empty;
        GraphicsPath graphicsPath = new GraphicsPath();
        char command;
        while ((command = reader.ReadCommand()) != 0)
        {
            switch (command)
            {
                // The fill rule value 0 selects Alternate (even-odd); any other number selects
                // Winding (nonzero).
                case 'F':
                    {
                        float fillRule;
                        if (reader.Read(out fillRule))
                        {
                            graphicsPath.FillMode = fillRule == 0f ? FillMode.Alternate : FillMode.Winding;
                        }
                        break;
                    }
                // A move starts a new figure and clears lastPoint, so the next line or curve
                // begins at the new point.
                case 'M':
                    {
                        PointF point;
                        if (reader.Read(out point))
                        {
                            graphicsPath.StartFigure();
                            current = ConvertToPixels(point);
                            lastPoint = PointF.Empty;
                        }
                        break;
                    }
                // Reads point after point until the reader fails, chaining line segments; only
                // lastPoint is moved, not current.
                case 'L':
                case 'l':
                    {
                        PointF start = lastPoint != PointF.Empty ? lastPoint : current;
                        PointF point;
                        while (reader.Read(out point))
                        {
                            graphicsPath.AddLine(start, ConvertToPixels(point));
                            start = lastPoint = ConvertToPixels(point);
                        }
                        break;
                    }
                // Collects the start point and every control point that follows. AddBeziers needs
                // 3n+1 points: the start plus 6 read points gives 7, which passes the check and
                // draws two curves; 5 points fall back to a polyline.
                case 'C':
                    {
                        List<PointF> points = new List<PointF>();
                        points.Add(lastPoint != PointF.Empty ? lastPoint : current);
                        PointF[] controlPoints;
                        while (reader.Read(out controlPoints))
                        {
                            foreach (PointF controlPoint in controlPoints)
                            {
                                points.Add(ConvertToPixels(controlPoint));
                            }
                        }
                        if ((points.Count - 1) % 3 == 0)
                        {
                            graphicsPath.AddBeziers(points.ToArray());
                        }
                        else
                        {
                            graphicsPath.AddLines(points.ToArray());
                        }
                        lastPoint = points[points.Count - 1];
                        points.Clear();
                        break;
                    }
                // Uppercase H and V take absolute coordinates; the lowercase forms below add the
                // value to the current position.
                case 'H':
                    {
                        float x;
                        if (reader.Read(out x))
                        {
                            float pixelX = ConvertToPixels(x);
                            graphicsPath.AddLine(current, new PointF(pixelX, current.Y));
                            current = new PointF(pixelX, current.Y);
                        }
                        break;
                    }
                case 'V':
                    {
                        float y;
                        if (reader.Read(out y))
                        {
                            float pixelY = ConvertToPixels(y);
                            graphicsPath.AddLine(current, new PointF(current.X, pixelY));
                            current = new PointF(current.X, pixelY);
                        }
                        break;
                    }
                case 'h':
                    {
                        float x;
                        if (reader.Read(out x))
                        {
                            float offsetX = ConvertToPixels(x);
                            graphicsPath.AddLine(current, new PointF(current.X + offsetX, current.Y));
                            current = new PointF(current.X + offsetX, current.Y);
                        }
                        break;
                    }
                case 'v':
                    {
                        float y;
                        if (reader.Read(out y))
                        {
                            float offsetY = ConvertToPixels(y);
                            graphicsPath.AddLine(current, new PointF(current.X, current.Y + offsetY));
                            current = new PointF(current.X, current.Y + offsetY);
                        }
                        break;
                    }
                // Reads the arc's radii, rotation in degrees, large-arc flag, sweep flag and end
                // point. The sweep flag reaches ArcToBeziers as sweep != 1, so an XPS sweep of 1
                // arrives as false.
                case 'A':
                    {
                        PointF size;
                        if (reader.Read(out size))
                        {
                            float rotation;
                            float largeArc;
                            float sweep;
                            PointF end;
                            reader.Read(out rotation);
                            reader.Read(out largeArc);
                            reader.Read(out sweep);
                            reader.Read(out end);
                            size = ConvertToPixels(size);
                            end = ConvertToPixels(end);
                            // The returned list begins with current and holds 3k+1 points for k
                            // Bézier segments, which is the count AddBeziers needs; its last point
                            // becomes the new position.
                            List<PointF> arcPoints = ArcToBeziers(current, end, size.X, size.Y, rotation, largeArc == 1f, sweep != 1f);
                            if (arcPoints.Count == 0)
                            {
                                graphicsPath.AddLine(current, end);
                                current = end;
                            }
                            else
                            {
                                graphicsPath.AddBeziers(arcPoints.ToArray());
                                current = arcPoints[arcPoints.Count - 1];
                                arcPoints.Clear();
                            }
                        }
                        break;
                    }
                // A close at the very end of the data closes every open figure; anywhere else it
                // closes only the current one.
                case 'Z':
                case 'z':
                    if (reader.IsAtEnd())
                    {
                        graphicsPath.CloseAllFigures();
                    }
                    else
                    {
                        graphicsPath.CloseFigure();
                    }
                    break;
            }
        }

        // An empty geometry is released and replaced with an empty PdfPath so callers can still
        // pass it to clip or draw calls.
        if (graphicsPath.PathData.Points.LongLength <= 0L)
        {
            graphicsPath.Dispose();
            return new PdfPath();
        }
        // Points and point types are copied into the PdfPath and the fill mode is mapped across
        // before the GDI+ path is disposed.
        PdfPath pdfPath = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
        pdfPath.FillMode = graphicsPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
        pdfPath.CloseAllFigures();
        graphicsPath.Dispose();
        return pdfPath;
    }

    /// <summary>
    /// Converts an elliptical arc from endpoint form into cubic Bézier points. The half-chord is
    /// rotated by the negative of the ellipse rotation and divided by the radii, which maps the
    /// ellipse onto a unit circle. The center is found on that circle, the arc is split by
    /// GetArcSegmentation, the control points are built in unit space, and a matrix maps them back.
    /// The result starts with start and ends with the exact end point.
    /// </summary>
    private List<PointF> ArcToBeziers(PointF start, PointF end, float radiusX, float radiusY, double rotationAngle, bool isLargeArc, bool sweepFlag)
    {
        List<PointF> points = new List<PointF>();
        points.Add(start);
        bool isScaled = false;
        // Half the chord from start to end; in unit space the endpoints lie at minus and plus this
        // vector from the chord's midpoint.
        double dx = (end.X - start.X) / 2f;
        double dy = (end.Y - start.Y) / 2f;
        // Degrees to radians, negated so that rotating the chord by this angle undoes the
        // ellipse's rotation.
        rotationAngle = -rotationAngle * 0.017453292519943295;
        double cos = Math.Cos(rotationAngle);
        double sin = Math.Sin(rotationAngle);
        double temp = dx * cos - dy * sin;
        dy = dx * sin + dy * cos;
        dx = temp;
        dx /= radiusX;
        dy /= radiusY;
        // radiusRatio is the squared length of the half-chord in unit-circle space; above 1 the
        // radii are too small to reach the end point.
        double radiusRatio = dx * dx + dy * dy;
        double centerX;
        double centerY;
        // Radii that are too small are scaled up until the chord is a diameter. For example, a
        // half-chord of 10 with radius 5 gives ratio 4, so both radii double to 10 and the center
        // sits at the chord midpoint, giving a half ellipse.
        if (radiusRatio > 1d)
        {
            temp = Math.Sqrt(radiusRatio);
            radiusX *= (float)temp;
            radiusY *= (float)temp;
            centerX = centerY = 0d;
            isScaled = true;
            dx /= temp;
            dy /= temp;
        }
        else
        {
            // When the radii are large enough, the center lies off the chord by sqrt((1 - ratio) /
            // ratio) along the perpendicular, and the flags pick which side: ratio 0.5 gives an
            // offset factor of 1.
            temp = Math.Sqrt((1d - radiusRatio) / radiusRatio);
            if (isLargeArc != sweepFlag)
            {
                centerX = temp * dy;
                centerY = -temp * dx;
            }
            else
            {
                centerX = -temp * dy;
                centerY = temp * dx;
            }
        }

        // Vectors from the center to the start and end points in unit-circle space; both have
        // length 1, so their dot and cross products give the cosine and sine of the angle between
        // them.
        PointF startVector = new PointF((float)(-dx - centerX), (float)(-dy - centerY));
        PointF endVector = new PointF((float)(dx - centerX), (float)(dy - centerY));
        // The center offset in page units: the unit-space center rotated back and scaled by the
        // radii. It is zero when the radii were enlarged, because the center is then the chord
        // midpoint.
        double offsetX = isScaled ? 0d : cos * radiusX * centerX + sin * radiusX * centerY;
        double offsetY = isScaled ? 0d : -sin * radiusY * centerX + cos * radiusY * centerY;
        // Maps unit-circle points back to the page: scale by the radii, undo the rotation, then
        // translate to the chord midpoint plus the center offset.
        Matrix matrix = new Matrix((float)cos * radiusX, (float)(-sin) * radiusX, (float)sin * radiusY, (float)cos * radiusY,
            (float)offsetX + (end.X + start.X) / 2f, (float)offsetY + (end.Y + start.Y) / 2f);

        double cosStep;
        double sinStep;
        int segmentCount;
        // Produces the per-segment rotation as a cosine and sine and the number of segments, from
        // 1 to 4.
        GetArcSegmentation(startVector, endVector, isLargeArc, sweepFlag, out cosStep, out sinStep, out segmentCount);
        double controlLength = GetArcControlLength(cosStep, 1d);
        // A negative control length points the tangents the other way, matching the negative step
        // angle that GetArcSegmentation gives when sweepFlag is set.
        if (sweepFlag)
        {
            controlLength = -controlLength;
        }

        // A control point is the radius vector turned 90 degrees and scaled by the control length,
        // which gives the tangent direction at that point on the unit circle.
        PointF control = new PointF((float)(-controlLength) * startVector.Y, (float)controlLength * startVector.X);
        PointF[] segment;
        for (int i = 1; i < segmentCount; i++)
        {
            // The next point on the unit circle is the current one rotated by one step angle.
            PointF next = new PointF((float)(startVector.X * cosStep - startVector.Y * sinStep), (float)(startVector.X * sinStep + startVector.Y * cosStep));
            PointF nextControl = new PointF((float)(-controlLength) * next.Y, (float)controlLength * next.X);
            segment = new PointF[]
            {
                new PointF(startVector.X + control.X, startVector.Y + control.Y),
                new PointF(next.X - nextControl.X, next.Y - nextControl.Y),
                next
            };
            matrix.TransformPoints(segment);
            points.AddRange(segment);
            startVector = next;
            control = nextControl;
        }

        // The last segment uses endVector and appends the exact end point instead of a rotated
        // one, so rounding in the step angle cannot move the arc's final point.
        PointF endControl = new PointF((float)(-controlLength) * endVector.Y, (float)controlLength * endVector.X);
        segment = new PointF[]
        {
            new PointF(startVector.X + control.X, startVector.Y + control.Y),
            new PointF(endVector.X - endControl.X, endVector.Y - endControl.Y)
        };
        matrix.TransformPoints(segment);
        points.AddRange(segment);
        points.Add(new PointF(end.X, end.Y));
        return points;
    }

    /// <summary>
    /// Picks how many Bézier segments an arc needs so that no segment spans more than a quarter
    /// turn, then returns the cosine and sine of the angle per segment.
    /// </summary>
    private void GetArcSegmentation(PointF startVector, PointF endVector, bool isLargeArc, bool sweepFlag, out double cosStep, out double sinStep, out int segmentCount)
    {
        double angle;
        // For unit vectors the dot product is the cosine and the cross product the sine of the
        // angle from start to end.
        cosStep = startVector.X * endVector.X + startVector.Y * endVector.Y;
        sinStep = startVector.X * endVector.Y - startVector.Y * endVector.X;
        // A short arc whose angle is at most 90 degrees (cosine not negative) takes one segment
        // and returns at once, so the raw cosine and sine are the step. A long arc at this cosine
        // spans 270 to 360 degrees and takes 4 segments.
        if (cosStep >= 0d)
        {
            if (!isLargeArc)
            {
                segmentCount = 1;
                return;
            }
            segmentCount = 4;
        }
        else
        {
            segmentCount = isLargeArc ? 3 : 2;
        }

        // With a negative cosine the short arc spans 90 to 180 degrees and takes 2 segments, and
        // the long arc spans 180 to 270 degrees and takes 3.
        angle = Math.Atan2(sinStep, cosStep);
        // The angle is wrapped by a full turn when needed, so it is zero or negative when
        // sweepFlag is set and zero or positive otherwise; e.g. 90 degrees with sweepFlag set
        // becomes -270.
        if (sweepFlag)
        {
            if (angle > 0d)
            {
                angle -= 6.283185307179586;
            }
        }
        else
        {
            if (angle < 0d)
            {
                angle += 6.283185307179586;
            }
        }
        // The full angle is split evenly: -270 degrees over 3 segments gives a step of -90
        // degrees.
        angle /= segmentCount;
        cosStep = Math.Cos(angle);
        sinStep = Math.Sin(angle);
    }

    /// <summary>
    /// Returns the Bézier control length factor 4/3·tan(θ/4) for a step whose cosine is cosAngle,
    /// using half-angle identities and no trigonometric calls. It returns 0 for invalid input or a
    /// step that is effectively zero.
    /// </summary>
    private double GetArcControlLength(double cosAngle, double radius)
    {
        double radiusSquared = radius * radius;
        double result = 0d;
        // With radius 1 this is cos²(θ/2) = (1 + cos θ) / 2, and the next value is sin²(θ/2).
        double cosHalf = (radiusSquared + cosAngle) / 2d;
        if (cosHalf < 0d)
        {
            return result;
        }
        double sinHalf = radiusSquared - cosHalf;
        if (sinHalf <= 0d)
        {
            return result;
        }
        sinHalf = Math.Sqrt(sinHalf);
        cosHalf = Math.Sqrt(cosHalf);
        // For a 90-degree step, cos(θ/2) = sin(θ/2) ≈ 0.7071, giving 4 · 0.2929 / 0.7071 / 3 ≈
        // 0.5523, the usual quarter-circle factor.
        result = 4d * (radius - cosHalf) / 3d;
        // A near-zero numerator compared with the half-angle sine means the segment is practically
        // a point, so the control length is forced to 0 to avoid dividing by a tiny sine.
        if (result <= sinHalf * 1e-06)
        {
            result = 0d;
        }
        else
        {
            result = 4d * (radius - cosHalf) / sinHalf / 3d;
        }
        return result;
    }

    /// <summary>
    /// Draws one XPS Path. The steps run in a fixed order: save state, apply the transform, build
    /// the geometry, parse dashes, build the stroke pen, resolve the fill brush, then set opacity
    /// and clip and finish the pen's join and cap. The final draw is one of three: a hyperlink
    /// annotation, an image placed on the figure, or the path with its pen and brush. One restore
    /// at the end undoes every transform, clip and transparency change made here, including those
    /// made by image and visual brushes.
    /// </summary>
    public void DrawPath3(Path path)
    {
        float[] dashPattern = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        Image image = null;
        SizeF contentSize = SizeF.Empty;
        PdfGraphicsState savedGS = this.Canvas.Save();

        // A resource key is turned into the referenced MatrixTransform's matrix text before it is
        // applied.
        if (path.RenderTransform != null)
        {
            string transform = path.RenderTransform;
            if (transform.Contains(""))
            {
                MatrixTransform matrixTransform = GetResource(transform) as MatrixTransform;
                transform = matrixTransform.Matrix;
            }
            ApplyTransform(transform);
        }

        // The Data attribute is tried first; the PathData child geometry is used only when Data is
        // absent.
        PdfPath figure = ParsePath(path.Data);
        if (figure == null && path.PathData != null)
        {
            figure = ParsePathGeometry(path.PathData.PathGeometry);
        }

        // The dash array is a list of numbers, each converted to canvas units; it is applied below
        // only to pens built from a color string.
        if (path.StrokeDashArray != null)
        {
            string[] dashArray;
            PathDataReader dashReader = new PathDataReader(path.StrokeDashArray);
            dashReader.Read(out dashArray);
            dashPattern = new float[dashArray.Length];
            for (int i = 0; i < dashArray.Length; i++)
            {
                dashPattern[i] = ConvertToPixels(ParseSingle(dashArray[i]));
            }
        }

        #region Draw stroke

        if (path.Stroke != null)
        {
            // A stroke given as a resource key is stored in PathStroke and handled with the
            // element brushes below; otherwise it is a color string and the thickness is converted
            // to canvas units.
            if (path.Stroke.Contains(""))
            {
                path.PathStroke = GetResource(path.Stroke) as Brush;
            }
            else
            {
                Color strokeColor = GetColor(path.Stroke);
                pen = new PdfPen(new PdfRGBColor(strokeColor), ConvertToPixels(path.StrokeThickness));
                // Bevel and Miter map directly and anything else becomes Round; this value is
                // later replaced by a mapping of StrokeLineJoin by name.
                if (path.StrokeLineJoin == LineJoin.Bevel)
                {
                    pen.LineJoin = PdfLineJoin.Bevel;
                }
                else if (path.StrokeLineJoin == LineJoin.Miter)
                {
                    pen.LineJoin = PdfLineJoin.Miter;
                }
                else
                {
                    pen.LineJoin = PdfLineJoin.Round;
                }
                if (dashPattern != null)
                {
                    pen.DashStyle = PdfDashStyle.Dash;
                    pen.DashPattern = dashPattern;
                }
            }
        }

        // A stroke brush from a resource or a child element replaces any color pen built above.
        if (path.PathStroke != null)
        {
            if (path.PathStroke.Item is LinearGradientBrush)
            {
                LinearGradientBrush stgradientBrush = path.PathStroke.Item as LinearGradientBrush;
                PdfBrush stbrush = GetLinearGradientBrush(stgradientBrush);
                pen = new PdfPen(stbrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is ImageBrush)
            {
                // The image brush transform goes straight onto the canvas and stays in effect
                // until the final restore, so it also applies to the path drawn afterwards.
                ImageBrush imageBrush = path.PathStroke.Item as ImageBrush;
                if (!string.IsNullOrEmpty(imageBrush.Transform))
                {
                    ApplyTransform(imageBrush.Transform);
                }
                // Any failure while loading or drawing the image is swallowed, and the rest of the
                // path continues to draw.
                try
                {
                    image = Image.FromStream(source.GetStream(imageBrush.ImageSource));
                    SizeF stcontentSize = new SizeF(ConvertToPixels(image.Size.Width), ConvertToPixels(image.Size.Height));
                    if (figure != null)
                    {
                        // The destination size takes the figure's first three points as rectangle
                        // corners. For (10,10), (110,10), (110,60) it is width 100 and height 50,
                        // anchored at the first point.
                        contentSize = new SizeF(figure.Points[1].X - figure.Points[0].X, figure.Points[2].Y - figure.Points[0].Y);
                    }
                    PdfTilingBrush stbrush = new PdfTilingBrush(stcontentSize);
                    // With TileMode None nothing is drawn here and the image is kept for the final
                    // draw step.
                    if (imageBrush.TileMode != TileMode.None)
                    {
                        RectangleF stviewport = RectangleF.Empty;
                        RectangleF stviewbox = RectangleF.Empty;
                        PdfImage stimg = PdfImage.FromImage(image);
                        if (!string.IsNullOrEmpty(imageBrush.Viewport))
                        {
                            stviewport = GetRectangleF(imageBrush.Viewport);
                        }
                        if (!string.IsNullOrEmpty(imageBrush.Viewbox))
                        {
                            stviewbox = GetRectangleF(imageBrush.Viewbox);
                        }
                        // A viewport larger than 0.75 in both dimensions is drawn through a tiling
                        // brush scaled by viewport over viewbox, and the rectangle is stroked with
                        // a pen made from it; a smaller viewport draws the image directly into the
                        // rectangle.
                        if (stviewport.Width > 0.75f && stviewport.Height > 0.75f)
                        {
                            stbrush = new PdfTilingBrush(stviewbox, xpsPdfPage as PdfNewPage);
                            stbrush.Graphics.ScaleTransform(stviewport.Width / stviewbox.Width, stviewport.Height / stviewbox.Height);
                            stviewport.X = stviewport.X - stviewbox.X;
                            stviewport.Y = stviewport.Y - stviewbox.Y;
                            stviewport.Width = stimg.Width;
                            stviewport.Height = stimg.Height;
                            stbrush.Graphics.DrawImage(stimg, stviewbox);
                            PdfPen imagePen = new PdfPen(stbrush, (float)path.StrokeThickness);
                            this.Canvas.DrawRectangle(imagePen, new RectangleF(figure.Points[0], contentSize));
                        }
                        else
                        {
                            this.Canvas.DrawImage(stimg, new RectangleF(figure.Points[0], contentSize));
                        }
                        // Clearing image here stops the final step from drawing it a second time,
                        // and it is not disposed at the end.
                        image = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathStroke.Item is SolidColorBrush)
            {
                // Unlike GetColor, this reads the color only through ColorTranslator.FromHtml.
                PdfSolidBrush sbrush = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml((path.PathStroke.Item as SolidColorBrush).Color)));
                pen = new PdfPen(sbrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialBrush = path.PathStroke.Item as RadialGradientBrush;
                PdfBrush rgbrush = GetRadialGradientBrush(radialBrush);
                pen = new PdfPen(rgbrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is VisualBrush)
            {
                // A visual brush holding Glyphs becomes a tiling brush with the text drawn in it,
                // scaled by viewport over viewbox, and the figure's rectangle is stroked with it.
                // Any other visual is drawn directly onto the page.
                VisualBrush visualBrush = path.PathStroke.Item as VisualBrush;
                if (visualBrush.VisualBrushVisual.Item is Glyphs)
                {
                    Glyphs visualGlyphs = visualBrush.VisualBrushVisual.Item as Glyphs;
                    contentSize = new SizeF(figure.Points[1].X - figure.Points[0].X, figure.Points[2].Y - figure.Points[0].Y);
                    RectangleF viewport = GetRectangleF(visualBrush.Viewport);
                    RectangleF viewbox = GetRectangleF(visualBrush.Viewbox);
                    PdfFontBase glyphsFont = GetFont(visualGlyphs);
                    PdfTilingBrush tilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
                    PdfBrush glyphsBrush = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(visualGlyphs.Fill)));
                    tilingBrush.Graphics.ScaleTransform(viewport.Width / viewbox.Width, viewport.Height / viewbox.Height);
                    tilingBrush.Graphics.DrawString(visualGlyphs.UnicodeString, glyphsFont, glyphsBrush, PointF.Empty);
                    PdfPen visualPen = new PdfPen(tilingBrush, (float)path.StrokeThickness);
                    this.Canvas.DrawRectangle(visualPen, new RectangleF(figure.Points[0], contentSize));
                }
                else
                {
                    DrawVisualBrush(visualBrush);
                }
            }
        }

        #endregion

        // Fill follows the same pattern as Stroke: a resource key goes to PathFill, one case
        // leaves the brush null, and other values are color strings.
        if (path.Fill != null)
        {
            if (path.Fill.Contains(""))
            {
                path.PathFill = GetResource(path.Fill) as Brush;
            }
            else if (path.Fill.Contains(""))
            {
                brush = null;
            }
            else
            {
                Color fillColor = GetColor(path.Fill);
                // A color whose alpha is below 255 sets canvas transparency to alpha / 256, e.g.
                // 128 gives 0.5.
                if (path.Fill.Contains(""))
                {
                    double opacity;
                    if (fillColor.A < 255)
                    {
                        opacity = fillColor.A / 256d;
                    }
                    else
                    {
                        opacity = 1d;
                    }
                    if (opacity < 1d)
                    {
                        this.Canvas.SetTransparency((float)opacity);
                    }
                }
                // A fully transparent color leaves the brush null, so no fill is painted.
                if (fillColor.A != 0)
                {
                    brush = new PdfSolidBrush(new PdfRGBColor(fillColor));
                }
            }
        }

        // PathFill brushes replace any color brush resolved above.
        if (path.PathFill != null)
        {
            if (path.PathFill.Item is ImageBrush)
            {
                ImageBrush imageGradientBrush = path.PathFill.Item as ImageBrush;
                if (!string.IsNullOrEmpty(imageGradientBrush.Transform))
                {
                    ApplyTransform(imageGradientBrush.Transform);
                }
                try
                {
                    image = Image.FromStream(source.GetStream(imageGradientBrush.ImageSource));
                    SizeF picontentSize = new SizeF(ConvertToPixels(image.Size.Width), ConvertToPixels(image.Size.Height));
                    if (figure != null)
                    {
                        contentSize = new SizeF(figure.Points[1].X - figure.Points[0].X, figure.Points[2].Y - figure.Points[0].Y);
                    }
                    // The image fill mirrors the image stroke, except that the tiling brush is
                    // sized to the viewport and fills the rectangle instead of stroking it.
                    PdfTilingBrush piBrush = new PdfTilingBrush(picontentSize);
                    if (imageGradientBrush.TileMode != TileMode.None)
                    {
                        RectangleF piViewPort = RectangleF.Empty;
                        RectangleF piViewBox = RectangleF.Empty;
                        PdfImage piimg = PdfImage.FromImage(image);
                        if (!string.IsNullOrEmpty(imageGradientBrush.Viewport))
                        {
                            piViewPort = GetRectangleF(imageGradientBrush.Viewport);
                        }
                        if (!string.IsNullOrEmpty(imageGradientBrush.Viewbox))
                        {
                            piViewBox = GetRectangleF(imageGradientBrush.Viewbox);
                        }
                        if (piViewPort.Width > 0.75f && piViewPort.Height > 0.75f)
                        {
                            piBrush = new PdfTilingBrush(piViewPort, xpsPdfPage as PdfNewPage);
                            piBrush.Graphics.ScaleTransform(piViewPort.Width / piViewBox.Width, piViewPort.Height / piViewBox.Height);
                            piViewPort.X = piViewPort.X - piViewBox.X;
                            piViewPort.Y = piViewPort.Y - piViewBox.Y;
                            piViewPort.Width = piimg.Width;
                            piViewPort.Height = piimg.Height;
                            piBrush.Graphics.DrawImage(piimg, piViewPort);
                            // When the viewport condition fails the image is drawn straight into
                            // the figure's rectangle.
                            this.Canvas.DrawRectangle(piBrush, new RectangleF(figure.Points[0], contentSize));
                        }
                        else
                        {
                            this.Canvas.DrawImage(piimg, new RectangleF(figure.Points[0], contentSize));
                        }
                        // With TileMode None the image is left set, and the final step places it
                        // on the figure and then strokes the outline.
                        image = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                brush = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml((path.PathFill.Item as SolidColorBrush).Color)));
            }
            else if (path.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush pgradientBrush = path.PathFill.Item as LinearGradientBrush;
                brush = GetLinearGradientBrush(pgradientBrush);
            }
            else if (path.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush pbrush = path.PathFill.Item as RadialGradientBrush;
                brush = GetRadialGradientBrush(pbrush);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                VisualBrush brushVisual = path.PathFill.Item as VisualBrush;
                DrawVisualBrush(brushVisual);
            }
        }

        // Opacity is set before any drawing, so it applies to stroke and fill alike.
        if (path.Opacity < 1)
        {
            this.Canvas.SetTransparency((float)path.Opacity);
        }

        #region Draw clip path

        // The clip is parsed after the transforms, so it uses the path's transformed coordinates.
        if (path.Clip != null)
        {
            PdfPath clipPath = ParsePath(path.Clip);
            this.Canvas.SetClip(clipPath);
        }

        #endregion

        if (pen != null)
        {
            // PdfLineJoin and PdfLineCap are looked up by the names of the XPS enum values, so
            // each XPS name needs a member with the same name or Enum.Parse throws. Triangle caps
            // skip this and keep the pen's cap.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));
        }
        if (pen != null && path.StrokeStartLineCap != LineCap.Triangle)
        {
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));
        }

        // A path with a navigate URI becomes a link annotation, and nothing is painted for it. The
        // annotation rectangle uses the figure's first and third points scaled by the x and y
        // scale of the last applied transform; translation and rotation are ignored. For points
        // (10,20) and (110,70) with scale 2 it is placed at (20,40) with size 200 by 100.
        if (path.FixedPageNavigateUri != null && calculateMatrix != null)
        {
            contentSize = new SizeF((figure.Points[2].X - figure.Points[0].X) * calculateMatrix.ToMatrix().Elements[0],
                (figure.Points[2].Y - figure.Points[0].Y) * calculateMatrix.ToMatrix().Elements[3]);
            PdfUriAnnotation annotation = new PdfUriAnnotation(new RectangleF(
                new PointF(figure.Points[0].X * calculateMatrix.ToMatrix().Elements[0], figure.Points[0].Y * calculateMatrix.ToMatrix().Elements[3]),
                contentSize));
            // The annotation's color is transparent, so the link does not appear as a visible box.
            annotation.Uri = path.FixedPageNavigateUri;
            annotation.Color = new PdfRGBColor(Color.Transparent);
            // The annotation goes into the collection that matches the page's concrete type.
            if (this.xpsPdfPage is PdfNewPage)
            {
                (xpsPdfPage as PdfNewPage).Annotations.Add(annotation);
            }
            else
            {
                (xpsPdfPage as PdfPageWidget).AnnotationsWidget.Add(annotation);
            }
        }
        else if (path.PathFill != null && path.PathFill.Item is ImageBrush && image != null && figure.PointCount > 0)
        {
            this.Canvas.DrawImage(PdfImage.FromImage(image), new RectangleF(new PointF(figure.Points[0].X, figure.Points[0].Y), contentSize));
            if (pen != null)
            {
                this.Canvas.DrawPath(pen, figure);
            }
        }
        else
        {
            // Paths without a link or an untiled image are drawn with whichever pen and brush were
            // resolved.
            this.Canvas.DrawPath(pen, brush, figure);
        }

        // Restoring here undoes every transform, clip and transparency change made while drawing
        // this path.
        this.Canvas.Restore(savedGS);
        if (image != null)
        {
            image.Dispose();
        }
    }

    /// <summary>
    /// Draws the visual held by a visual brush straight onto the page canvas, taken from the inline
    /// element or from a key reference, and recurses into the matching draw method. The brush
    /// transform is applied without a save of its own, so it lasts until the caller's restore.
    /// </summary>
    private void DrawVisualBrush(VisualBrush brush)
    {
        object visual;
        // A brush whose Key passes this test is skipped and nothing is drawn.
        if (brush.Key != null && brush.Key == "")
        {
            return;
        }
        if (brush.Transform != null)
        {
            ApplyTransform(brush.Transform);
        }
        visual = null;
        // An inline visual element takes priority over a Visual key reference.
        if (brush.VisualBrushVisual != null)
        {
            visual = brush.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(brush.Visual) && brush.Visual.Contains(""))
        {
            visual = GetResource(brush.Visual);
        }

        if (visual is Canvas)
        {
            DrawCanvas(visual as Canvas);
        }
        else if (visual is Glyphs)
        {
            DrawGlyphs(visual as Glyphs);
        }
        else if (visual is Path)
        {
            DrawPath3(visual as Path);
        }
    }

    /// <summary>
    /// Builds a PDF linear gradient from an XPS brush. The start and end points are parsed as "x,y"
    /// and converted, the stops are normalized to offsets 0 to 1 by GetGradientStops, and the full
    /// stop list becomes the brush's interpolation colors.
    /// </summary>
    private PdfLinearGradientBrush GetLinearGradientBrush(LinearGradientBrush gradientBrush)
    {
        PointF point;
        PathDataReader reader = new PathDataReader(gradientBrush.StartPoint);
        reader.Read(out point);
        PointF startPoint = new PointF(ConvertToPixels(point.X), ConvertToPixels(point.Y));
        reader = new PathDataReader(gradientBrush.EndPoint);
        reader.Read(out point);
        PointF endPoint = new PointF(ConvertToPixels(point.X), ConvertToPixels(point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        GetGradientStops(gradientBrush.LinearGradientBrushGradientStops, out offsets, out colors);
        float[] positions = new float[offsets.Count];
        int index = 0;
        // Offsets are stored as boxed floats, so each is turned back into a number through
        // invariant-culture text.
        foreach (object offset in offsets)
        {
            positions[index] = ParseSingle(Convert.ToString(offset, CultureInfo.InvariantCulture));
            index++;
        }

        // The constructor takes the first and last stop colors; the blend set below adds the stops
        // in between.
        PdfLinearGradientBrush brush = new PdfLinearGradientBrush(startPoint, endPoint, colors[0], colors[colors.Count - 1]);
        // Pad extends the end colors past both ends. Repeat and Reflect both turn extension off
        // and are not repeated.
        if (gradientBrush.SpreadMethod == SpreadMethod.Pad)
        {
            brush.Extend = PdfExtend.Both;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Repeat)
        {
            brush.Extend = PdfExtend.None;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Reflect)
        {
            brush.Extend = PdfExtend.None;
        }

        // positions and colors line up one to one because GetGradientStops keeps its two lists in
        // step.
        PdfColorBlend blend = new PdfColorBlend(brush);
        blend.Positions = positions;
        blend.Colors = colors.ToArray();
        brush.InterpolationColors = blend;
        return brush;
    }

    /// <summary>
    /// Builds a PDF radial gradient in the same way as the linear version, from the converted
    /// center, radii and gradient origin, with the same stop handling and spread mapping.
    /// </summary>
    private PdfRadialGradientBrush GetRadialGradientBrush(RadialGradientBrush gradientBrush)
    {
        float radiusX = ConvertToPixels(gradientBrush.RadiusX);
        float radiusY = ConvertToPixels(gradientBrush.RadiusY);
        PointF point;
        PathDataReader reader = new PathDataReader(gradientBrush.GradientOrigin);
        reader.Read(out point);
        PointF origin = new PointF(ConvertToPixels(point.X), ConvertToPixels(point.Y));
        reader = new PathDataReader(gradientBrush.Center);
        reader.Read(out point);
        PointF center = new PointF(ConvertToPixels(point.X), ConvertToPixels(point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        GetGradientStops(gradientBrush.RadialGradientBrushGradientStops, out offsets, out colors);
        float[] positions = new float[offsets.Count];
        int index = 0;
        foreach (object offset in offsets)
        {
            positions[index] = ParseSingle(Convert.ToString(offset, CultureInfo.InvariantCulture));
            index++;
        }

        PdfRadialGradientBrush brush = new PdfRadialGradientBrush(center, radiusX, origin, radiusY, colors[0], colors[colors.Count - 1]);
        if (gradientBrush.SpreadMethod == SpreadMethod.Pad)
        {
            brush.Extend = PdfExtend.Both;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Repeat)
        {
            brush.Extend = PdfExtend.None;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Reflect)
        {
            brush.Extend = PdfExtend.None;
        }

        PdfColorBlend blend = new PdfColorBlend(brush);
        blend.Positions = positions;
        blend.Colors = colors.ToArray();
        brush.InterpolationColors = blend;
        return brush;
    }

    /// <summary>
    /// Builds a PdfPath from a PathGeometry. A Figures string is delegated to ParsePath; otherwise
    /// each PathFigure is walked segment by segment into one GraphicsPath. Null geometry, or
    /// geometry with neither form, returns null, while figures with no drawable points give an
    /// empty PdfPath.
    /// </summary>
    private PdfPath ParsePathGeometry(PathGeometry geometry)
    {
        PdfPath pdfPath = null;
        if (geometry == null)
        {
            return pdfPath;
        }
        if (geometry.Figures != null)
        {
            pdfPath = ParsePath(geometry.Figures);
            return pdfPath;
        }
        if (geometry.PathFigure == null)
        {
            return pdfPath;
        }

        // Every figure is added to the same GraphicsPath, so all of them share one fill mode in
        // the result.
        PathFigure[] figures = geometry.PathFigure;
        GraphicsPath graphicsPath = new GraphicsPath();
        for (int i = 0; i < figures.Length; i++)
        {
            PathFigure figure = figures[i];
            // Each figure begins from its own start point; segments then advance currentPoint from
            // there.
            PointF startPoint = ParsePoint(figure.StartPoint);
            PointF currentPoint = startPoint;
            object[] segments = figure.Items;
            for (int j = 0; j < segments.Length; j++)
            {
                object segment = segments[j];
                // Polyline points are separated by spaces and each is an "x,y" pair, chained as
                // line segments from the current point.
                if (segment is PolyLineSegment)
                {
                    PolyLineSegment polyLine = segment as PolyLineSegment;
                    string[] pointTexts = polyLine.Points.Split(new char[] { ' ' });
                    foreach (string pointText in pointTexts)
                    {
                        PointF point = ParsePoint(pointText);
                        graphicsPath.AddLine(currentPoint, point);
                        currentPoint = point;
                    }
                }
                else if (segment is ArcSegment)
                {
                    ArcSegment arc = segment as ArcSegment;
                    PointF endPoint = ParsePoint(arc.Point);
                    PointF size = ParsePoint(arc.Size);
                    // Counterclockwise sweep is passed as sweepFlag true. An arc with IsStroked
                    // false still moves the current point but adds no curve.
                    bool sweep = arc.SweepDirection == SweepDirection.Counterclockwise;
                    List<PointF> arcPoints = ArcToBeziers(currentPoint, endPoint, size.X, size.Y, (float)arc.RotationAngle, arc.IsLargeArc, sweep);
                    if (arcPoints.Count == 0)
                    {
                        if (arc.IsStroked)
                        {
                            graphicsPath.AddLine(currentPoint, endPoint);
                        }
                        currentPoint = endPoint;
                    }
                    else
                    {
                        if (arc.IsStroked)
                        {
                            graphicsPath.AddBeziers(arcPoints.ToArray());
                        }
                        currentPoint = arcPoints[arcPoints.Count - 1];
                        arcPoints.Clear();
                    }
                }
                else if (!(segment is PolyQuadraticBezierSegment) && segment is PolyBezierSegment)
                {
                    // Quadratic segments are excluded and skipped. A cubic segment starts at the
                    // current point, or at the figure start when the current point is unset, so a
                    // list of 3n points after it gives n curves.
                    PolyBezierSegment polyBezier = segment as PolyBezierSegment;
                    List<PointF> bezierPoints = new List<PointF>();
                    string[] pointTexts = polyBezier.Points.Split(new char[] { ' ' });
                    if (currentPoint != PointF.Empty)
                    {
                        bezierPoints.Add(currentPoint);
                    }
                    else
                    {
                        bezierPoints.Add(startPoint);
                    }
                    foreach (string pointText in pointTexts)
                    {
                        bezierPoints.Add(ParsePoint(pointText));
                    }
                    // Unstroked Bézier segments add nothing but still move the current point to
                    // their last point.
                    if (polyBezier.IsStroked)
                    {
                        graphicsPath.AddBeziers(bezierPoints.ToArray());
                    }
                    currentPoint = bezierPoints[bezierPoints.Count - 1];
                    bezierPoints.Clear();
                }
            }
            // Closing also starts a new figure, so the next PathFigure does not join onto this
            // one.
            if (figure.IsClosed)
            {
                graphicsPath.CloseFigure();
                graphicsPath.StartFigure();
                currentPoint = PointF.Empty;
            }
        }

        // The fill mode is copied from the GraphicsPath, which is left at its default here.
        if (graphicsPath.PointCount > 0)
        {
            pdfPath = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
            pdfPath.FillMode = graphicsPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
            pdfPath.CloseAllFigures();
        }
        else if (pdfPath == null)
        {
            pdfPath = new PdfPath();
        }
        graphicsPath.Dispose();
        return pdfPath;
    }

    /// <summary>
    /// Parses "x,y" into a converted point; text with fewer than two comma-separated parts throws
    /// IndexOutOfRangeException.
    /// </summary>
    private PointF ParsePoint(string value)
    {
        string[] parts = value.Split(new char[] { ',' });
        PointF point = new PointF(ParseSingle(parts[0]), ParseSingle(parts[1]));
        return ConvertToPixels(point);
    }

    /// <summary>
    /// Parses "x,y,width,height" and converts each part, so the result is in canvas units; fewer
    /// than four parts throws.
    /// </summary>
    private RectangleF GetRectangleF(string value)
    {
        string[] parts = value.Split(new char[] { ',' });
        PointF location = new PointF(ParseSingle(parts[0]), ParseSingle(parts[1]));
        PointF size = new PointF(ParseSingle(parts[2]), ParseSingle(parts[3]));
        location = ConvertToPixels(location);
        size = ConvertToPixels(size);
        return new RectangleF(location, new SizeF(size.X, size.Y));
    }

    /// <summary>
    /// Builds parallel lists of offsets (boxed floats) and colors, sorted by offset, then forces
    /// stops at exactly 0 and 1. It needs at least one stop; with none, offsets[0] throws. At most
    /// two stops are kept per offset, so a hard color edge survives, and later duplicates replace
    /// the second one.
    /// </summary>
    private void GetGradientStops(GradientStop[] gradientStops, out List<object> offsets, out List<PdfRGBColor> colors)
    {
        offsets = new List<object>();
        colors = new List<PdfRGBColor>();
        float offset = -1f;
        PdfRGBColor color = PdfRGBColor.Empty;
        object below;
        object above;

        // Example of duplicates: 0.5 red, 0.5 blue, 0.5 green ends as offsets [0.5, 0.5] with
        // colors [red, green].
        foreach (GradientStop stop in gradientStops)
        {
            offset = (float)stop.Offset;
            color = new PdfRGBColor(GetColor(stop.Color));
            int first = offsets.IndexOf(offset);
            int last = offsets.LastIndexOf(offset);
            // A new offset is inserted at its sorted position, and its color is inserted at the
            // same index.
            if (first == -1)
            {
                offsets.Add(offset);
                offsets.Sort();
                first = offsets.IndexOf(offset);
                colors.Insert(first, color);
            }
            else if (first == last)
            {
                // A second stop at the same offset is placed after the first one, using
                // LastIndexOf after sorting.
                offsets.Add(offset);
                offsets.Sort();
                last = offsets.LastIndexOf(offset);
                colors.Insert(last, color);
            }
            else
            {
                // A third or later stop at the same offset overwrites the second, keeping the
                // pair.
                last = offsets.LastIndexOf(offset);
                offsets.RemoveAt(last);
                colors.RemoveAt(last);
                offsets.Insert(last, offset);
                colors.Insert(last, color);
            }
        }

        // When no stop sits at 0, one is added so the gradient covers the whole range from its
        // start.
        if (!offsets.Contains(0f))
        {
            // When all offsets are positive, the first color is copied to 0: [0.2 red, 0.8 blue]
            // becomes [0 red, 0.2 red, 0.8 blue].
            if ((float)offsets[0] > 0f)
            {
                offsets.Insert(0, 0f);
                color = colors[0];
                colors.Insert(0, color);
            }

            // Negative stops with positive stops after them are replaced by one stop at 0 whose
            // color lies halfway between the last negative and the first positive, whatever their
            // distances: [-0.5 red, 0.5 blue] becomes [0 mix, 0.5 blue].
            below = offsets.FindLast(IsNegative);
            above = offsets.Find(IsPositive);
            if (below != null && above != null)
            {
                PdfRGBColor startColor = colors[offsets.IndexOf(below)];
                PdfRGBColor endColor = colors[offsets.IndexOf(above)];
                PdfRGBColor blended = PdfBlendBase.Interpolate(0.5, startColor, endColor, PdfColorSpace.RGB);
                while (below != null)
                {
                    int index = offsets.IndexOf(below);
                    offsets.RemoveAt(index);
                    colors.RemoveAt(index);
                    below = offsets.Find(IsNegative);
                }
                offsets.Insert(0, 0f);
                colors.Insert(0, blended);
            }

            below = offsets.FindLast(IsNegative);
            above = offsets.Find(IsPositive);
            // When every offset is negative, they are all replaced by one stop at 0 using the last
            // color: [-1 red, -0.5 blue] becomes [0 blue].
            if (below != null && above == null)
            {
                PdfRGBColor lastColor = colors[colors.Count - 1];
                while (below != null)
                {
                    int index = offsets.IndexOf(below);
                    offsets.RemoveAt(index);
                    colors.RemoveAt(index);
                    below = offsets.Find(IsNegative);
                }
                offsets.Insert(0, 0f);
                colors.Insert(0, lastColor);
            }
        }

        // The end of the range mirrors the start: a missing 1 is filled by copying the last color,
        // stops beyond 1 are merged into a halfway color, or the first color is used when every
        // offset is above 1.
        if (!offsets.Contains(1f))
        {
            if ((float)offsets[offsets.Count - 1] < 1f)
            {
                int count = offsets.Count;
                offsets.Add(1f);
                color = colors[count - 1];
                colors.Add(color);
            }

            below = offsets.FindLast(IsBelowOne);
            above = offsets.Find(IsAboveOne);
            if (above != null && below != null)
            {
                PdfRGBColor startColor = colors[offsets.IndexOf(below)];
                PdfRGBColor endColor = colors[offsets.IndexOf(above)];
                PdfRGBColor blended = PdfBlendBase.Interpolate(0.5, startColor, endColor, PdfColorSpace.RGB);
                while (above != null)
                {
                    int index = offsets.IndexOf(above);
                    offsets.RemoveAt(index);
                    colors.RemoveAt(index);
                    above = offsets.Find(IsAboveOne);
                }
                offsets.Add(1f);
                colors.Add(blended);
            }

            below = offsets.FindLast(IsBelowOne);
            above = offsets.Find(IsAboveOne);
            if (above != null && below == null)
            {
                PdfRGBColor firstColor = colors[0];
                while (above != null)
                {
                    int index = offsets.IndexOf(above);
                    offsets.RemoveAt(index);
                    colors.RemoveAt(index);
                    above = offsets.Find(IsAboveOne);
                }
                offsets.Add(1f);
                colors.Add(firstColor);
            }
        }
    }

    /// <summary>
    /// Predicates for List.Find over the boxed offsets; they unbox directly to float, so every
    /// entry must be a boxed float.
    /// </summary>
    private static bool IsNegative(object value)
    {
        return (float)value < 0f;
    }

    private static bool IsPositive(object value)
    {
        return (float)value > 0f;
    }

    private static bool IsBelowOne(object value)
    {
        return (float)value < 1f;
    }

    private static bool IsAboveOne(object value)
    {
        return (float)value > 1f;
    }

    /// <summary>
    /// Resolves a resource reference. The search starts in the current canvas's dictionary, then
    /// climbs through ParentCanvas links, and reaches the page's FixedPageResources only when the
    /// last canvas dictionary looked at gave no item array. The result is a Brush wrapper, a
    /// PathGeometry, a MatrixTransform or null.
    /// </summary>
    private object GetResource(string key)
    {
        // The surrounding braces are trimmed from the key before it is compared with resource
        // keys.
        key = key.Trim(new char[] { '{', '}' }).Replace("", string.Empty);
        object resource = null;
        // The XPS page is matched to its section's position within the parent collection, which is
        // used to index source.Pages.
        int pageIndex = xpsPdfPage.Section.Parent.IndexOf(xpsPdfPage.Section);
        object[] items = null;

        if (savedXpsCanvas != null)
        {
            items = GetResourceItems(savedXpsCanvas.CanvasResources);
            resource = FindResource(items, key);
        }
        // The climb stops at the first ancestor that has the key; a canvas dictionary that exists
        // but lacks the key still sets items, which keeps the page lookup from running.
        if (savedXpsCanvas != null && resource == null)
        {
            Canvas parent = savedXpsCanvas;
            while (parent.ParentCanvas != null)
            {
                parent = parent.ParentCanvas as Canvas;
                items = GetResourceItems(parent.CanvasResources);
                resource = FindResource(items, key);
                if (resource != null)
                {
                    break;
                }
            }
        }
        if (items == null && source.Pages[pageIndex].FixedPageResources != null)
        {
            items = GetResourceItems(source.Pages[pageIndex].FixedPageResources);
            resource = FindResource(items, key);
        }
        return resource;
    }

    /// <summary>
    /// Returns the item array of a resources block, loading a dictionary stored in a separate
    /// package part on first use and caching it back onto the resources object so later lookups
    /// reuse it.
    /// </summary>
    private object[] GetResourceItems(Resources resources)
    {
        ResourceDictionary dictionary;
        Stream stream;
        TextReader reader;
        XmlSerializer serializer;
        if (resources != null)
        {
            dictionary = resources.ResourceDictionary;
            // An external dictionary is loaded only when no inline items exist and a non-empty
            // Source part name is given.
            if (dictionary != null && dictionary.Items == null && dictionary.Source != null && dictionary.Source != string.Empty)
            {
                stream = source.OpenRequiredEntry(dictionary.Source);
                reader = new StreamReader(stream);
                serializer = new XmlSerializer(typeof(ResourceDictionary));
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTD processing is prohibited and no resolver is set, so the deserializer does
                // not fetch external entities.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                dictionary = (ResourceDictionary)serializer.Deserialize(XmlReader.Create(reader, settings));
                resources.ResourceDictionary = dictionary;
            }
        }
        if (resources == null || resources.ResourceDictionary == null)
        {
            return null;
        }
        return resources.ResourceDictionary.Items;
    }

    /// <summary>
    /// Scans the items in order and returns the first one whose Key matches. Image, visual, linear
    /// and radial brushes are wrapped in a new Brush; path geometries and matrix transforms are
    /// returned as they are; other item types are passed over.
    /// </summary>
    private object FindResource(object[] items, string key)
    {
        object item = null;
        Brush brush = new Brush();
        if (items == null || items.Length <= 0)
        {
            return item;
        }
        for (int i = 0; i < items.Length; i++)
        {
            item = items[i];
            if (item is ImageBrush && (item as ImageBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is VisualBrush && (item as VisualBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is LinearGradientBrush && (item as LinearGradientBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is RadialGradientBrush && (item as RadialGradientBrush).Key == key)
            {
                brush.Item = item;
                return brush;
            }
            if (item is PathGeometry && (item as PathGeometry).Key == key)
            {
                return item as PathGeometry;
            }
            if (item is MatrixTransform && (item as MatrixTransform).Key == key)
            {
                return item as MatrixTransform;
            }
        }
        return null;
    }

    /// <summary>
    /// Draws an XPS canvas and, recursively, all of its children in document order inside one saved
    /// graphics state. Transforms and clip apply before the children, and savedXpsCanvas points at
    /// this canvas while they draw so resource lookups see its dictionary first.
    /// </summary>
    public void DrawCanvas(Canvas xpsCanvas)
    {
        PdfGraphicsState savedGS = this.Canvas.Save();
        ApplyCanvasProperties(xpsCanvas);
        // The parent link is set only when this canvas is nested; it is what GetResource climbs
        // and what the pop below returns to.
        if (savedXpsCanvas != null)
        {
            xpsCanvas.ParentCanvas = savedXpsCanvas;
        }
        savedXpsCanvas = xpsCanvas;
        if (xpsCanvas.Items != null)
        {
            // Children are drawn in document order, so later items paint over earlier ones.
            foreach (object item in xpsCanvas.Items)
            {
                if (item is Canvas)
                {
                    DrawCanvas((Canvas)item);
                }
                else if (item is Path)
                {
                    DrawPath3((Path)item);
                }
                else if (item is Glyphs)
                {
                    DrawGlyphs((Glyphs)item);
                }
                else
                {
                    // Any child type other than canvas, path or glyphs throws
                    // NotImplementedException with the type name.
                    throw new NotImplementedException(item.GetType().ToString());
                }
            }
        }
        // Pops to the parent canvas before restoring the graphics state, undoing the push made on
        // entry.
        savedXpsCanvas = savedXpsCanvas.ParentCanvas as Canvas;
        this.Canvas.Restore(savedGS);
    }

    /// <summary>
    /// Applies a canvas's child-element transform, then its attribute transform, then its clip, in
    /// that order; the clip is read in the transformed space.
    /// </summary>
    public void ApplyCanvasProperties(Canvas xpsCanvas)
    {
        if (xpsCanvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (xpsCanvas.CanvasRenderTransform != null)
        {
            ApplyTransform(xpsCanvas.CanvasRenderTransform.MatrixTransform.Matrix);
        }
        if (xpsCanvas.RenderTransform != null)
        {
            ApplyTransform(xpsCanvas.RenderTransform);
        }
        if (xpsCanvas.Clip != null)
        {
            PdfPath clipPath = ParsePath(xpsCanvas.Clip);
            this.Canvas.SetClip(clipPath);
        }
    }

    /// <summary>
    /// Multiplies the canvas transform by the parsed matrix, with the same y-axis conjugation as
    /// ApplyTransform, but leaves Canvas.Matrix and calculateMatrix as they were.
    /// </summary>
    public void DrawWithTransform(string transformString, PdfCanvas canvas)
    {
        Matrix matrix = GetMatrixCollection(transformString);
        MatrixWrapper itemsHelper = GetMatrix(matrix);
        this.Canvas.MultiplyTransform(itemsHelper);
    }

    /// <summary>
    /// Parses and applies an XPS transform. A key reference is resolved to a MatrixTransform first,
    /// so a missing resource causes a NullReferenceException. The conjugated matrix is multiplied
    /// into both Canvas.Matrix and the canvas transform and recorded in calculateMatrix for link
    /// placement.
    /// </summary>
    public void ApplyTransform(string transformString)
    {
        Matrix matrix = null;
        MatrixWrapper itemsHelper;
        if (transformString.Contains(""))
        {
            matrix = GetMatrixCollection((GetResource(transformString) as MatrixTransform).Matrix);
        }
        else
        {
            matrix = GetMatrixCollection(transformString);
        }
        itemsHelper = GetMatrix(matrix);
        this.Canvas.Matrix.Multiply(itemsHelper);
        this.Canvas.MultiplyTransform(itemsHelper);
        this.calculateMatrix = itemsHelper;
    }

    /// <summary>
    /// Wraps the XPS matrix between two (1, -1) scales. As an affine product this negates the two
    /// shear terms and the y translation, e.g. a translation of (5, 10) becomes (5, -10), which
    /// maps the y-down XPS transform onto the canvas's flipped y axis.
    /// </summary>
    private MatrixWrapper GetMatrix(Matrix matrix)
    {
        MatrixWrapper manageFlow = new MatrixWrapper();
        MatrixWrapper itemEachOne = new MatrixWrapper();
        itemEachOne.Multiply(matrix);
        // The same scale on both sides gives the same result whichever side MatrixWrapper.Multiply
        // applies its argument to.
        manageFlow.Scale(1f, -1f);
        manageFlow.Multiply(itemEachOne);
        manageFlow.Scale(1f, -1f);
        return manageFlow;
    }

    /// <summary>
    /// Parses "m11,m12,m21,m22,offsetX,offsetY". A null string throws ArgumentNullException and
    /// fewer than six parts throw IndexOutOfRangeException.
    /// </summary>
    private Matrix GetMatrixCollection(string transformString)
    {
        float[] transform;
        string[] transformFloat;
        int i;
        Matrix matrix;
        if (transformString == null)
        {
            throw new ArgumentNullException("");
        }
        transform = new float[6];
        transformFloat = transformString.Split(matrixSeparators);
        for (i = 0; i < transform.Length; i++)
        {
            transform[i] = ParseSingle(transformFloat[i]);
        }
        // Only the two offsets are converted to canvas units; the scale and rotation terms have no
        // units.
        matrix = new Matrix(transform[0], transform[1], transform[2], transform[3], ConvertToPixels(transform[4]), ConvertToPixels(transform[5]));
        return matrix;
    }

    /// <summary>
    /// Returns a font at the run's converted em size. With no font URI a system font is made from
    /// DeviceFontName, styled by the simulations, or null is returned when there is no name.
    /// Embedded fonts are loaded once per URI and cached in source.Fonts; later runs get a copy of
    /// the cached font at their own size.
    /// </summary>
    private PdfFontBase GetFont(Glyphs glyphs)
    {
        PdfTrueTypeFont pdfFont = null;
        float fontSize;
        Stream stream;
        Font deviceFont;
        fontSize = ConvertToPixels(glyphs.FontRenderingEmSize);
        if (glyphs.UnicodeString != null)
        {
            PdfString.HasNonAsciiChars(glyphs.UnicodeString);
        }
        if (glyphs.FontUri == null)
        {
            if (glyphs.DeviceFontName == null)
            {
                return null;
            }
            deviceFont = new Font(glyphs.DeviceFontName, fontSize, GetStyle(glyphs.StyleSimulations));
            pdfFont = new PdfTrueTypeFont(deviceFont, true);
            return pdfFont;
        }
        // A cache hit builds a new font from the cached one at this size, so runs of different
        // sizes do not share an instance.
        if (this.source.Fonts.ContainsKey(glyphs.FontUri))
        {
            pdfFont = source.Fonts[glyphs.FontUri];
            pdfFont = new PdfTrueTypeFont(pdfFont, fontSize);
            return pdfFont;
        }
        // The font stream must be a MemoryStream or the cast throws InvalidCastException. The font
        // built here is the instance placed in the cache.
        stream = (MemoryStream)source.OpenFontStream(glyphs.FontUri);
        stream.Position = 0;
        stream.Position = 0;
        pdfFont = new PdfTrueTypeFont(stream, fontSize);
        this.source.Fonts.Add(glyphs.FontUri, pdfFont);
        return pdfFont;
    }

    /// <summary>
    /// Parses raw font bytes into a CID font cache and writes them back out through an
    /// embedded-font writer, returning the written bytes.
    /// </summary>
    private byte[] GetBytes(byte[] bytes)
    {
        byte[] itemsArr = bytes;
        CidCache fontCache = (CidCache)ObjectFactory.GetInstance().GetFontParser().Parse(ContextFactory.Create(), new ByteArgument(itemsArr));
        using (MemoryStream mStream = new MemoryStream())
        {
            EmbeddedFontWriterBase fontWriter = EmbeddedFontWriterBase.Create(fontCache, mStream);
            fontWriter.Write();
            mStream.Close();
            // MemoryStream.ToArray still returns the data after Close, so reading it here is
            // valid.
            bytes = mStream.ToArray();
        }
        return bytes;
    }

    /// <summary>
    /// Turns an XPS fill value into a PDF brush. Null gives null. A resource reference gives a
    /// radial, linear or solid brush, or the transparent brush for any other item type; a plain
    /// value is read as an HTML-style color.
    /// </summary>
    private PdfBrush GetBrush(string @string)
    {
        PdfBrush internalString = null;
        Brush brush;
        if (@string == null)
        {
            return null;
        }
        if (@string.Contains(""))
        {
            internalString = PdfBrushes.Transparent;
            brush = GetResource(@string) as Brush;
            if (brush.Item is RadialGradientBrush)
            {
                internalString = GetRadialGradientBrush(brush.Item as RadialGradientBrush);
            }
            else if (brush.Item is LinearGradientBrush)
            {
                internalString = GetLinearGradientBrush(brush.Item as LinearGradientBrush);
            }
            else if (brush.Item is SolidColorBrush)
            {
                internalString = new PdfSolidBrush(new PdfRGBColor(GetColor((brush.Item as SolidColorBrush).Color)));
            }
            return internalString;
        }
        return new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(@string)));
    }

    /// <summary>
    /// Maps an XPS style simulation to a GDI+ font style; None and any other value give Regular.
    /// </summary>
    private FontStyle GetStyle(StyleSimulations simulation)
    {
        FontStyle internalString;
        StyleSimulations simulationHelper;
        simulationHelper = simulation;
        switch (simulationHelper)
        {
            case StyleSimulations.ItalicSimulation:
                internalString = FontStyle.Italic;
                break;
            case StyleSimulations.BoldSimulation:
                internalString = FontStyle.Bold;
                break;
            case StyleSimulations.BoldItalicSimulation:
                internalString = FontStyle.Bold | FontStyle.Italic;
                break;
            default:
                internalString = FontStyle.Regular;
                break;
        }
        return internalString;
    }

    /// <summary>
    /// Combines PDF style flags into the matching GDI+ flags one by one, so several flags can be
    /// set together.
    /// </summary>
    private FontStyle GetStyle(PdfFontStyle simulation)
    {
        FontStyle internalString = FontStyle.Regular;
        if ((simulation & PdfFontStyle.Italic) == PdfFontStyle.Italic)
        {
            internalString |= FontStyle.Italic;
        }
        if ((simulation & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
        {
            internalString |= FontStyle.Strikeout;
        }
        if ((simulation & PdfFontStyle.Underline) == PdfFontStyle.Underline)
        {
            internalString |= FontStyle.Underline;
        }
        if ((simulation & PdfFontStyle.Bold) == PdfFontStyle.Bold)
        {
            internalString |= FontStyle.Bold;
        }
        return internalString;
    }

    /// <summary>
    /// Every XPS number passes through here: the value is taken as pixels and converted to points
    /// by the converter.
    /// </summary>
    private float ConvertToPixels(double arr)
    {
        return this.convertor.ConvertFromPixels((float)arr, PdfGraphicsUnit.Point);
    }

    private PointF ConvertToPixels(PointF arrModel)
    {
        return new PointF(this.ConvertToPixels((double)arrModel.X), this.ConvertToPixels((double)arrModel.Y));
    }

    /// <summary>
    /// Linear search by family name in the shared private collection; returns -1 when no family
    /// matches.
    /// </summary>
    private int GetIndex(string item)
    {
        int i = 0;
        while (i < this.PrivateFonts.Families.Length)
        {
            if (this.PrivateFonts.Families[i].Name == item)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// Reads an XPS color. Text that splits into more than one comma-separated part is read as
    /// three or four components (alpha first when four, otherwise alpha is 1); any other text goes
    /// to ColorTranslator.FromHtml.
    /// </summary>
    private Color GetColor(string result)
    {
        int arr;
        double[] whereHelper;
        int a, b, c, d;
        string _Invoker;
        string[] _Errorler;
        Color basePathData;
        _Invoker = result.Replace("", string.Empty);
        _Errorler = _Invoker.Split(new char[] { ',' });
        basePathData = Color.Empty;
        if (_Errorler != null && _Errorler.Length > 1)
        {
            arr = 0;
            whereHelper = new double[4];
            // The index advances only when alpha is present, so the next three reads take red,
            // green and blue from the right positions in both forms.
            whereHelper[0] = _Errorler.Length == 4 ? ParseDouble(_Errorler[arr++]) : 1d;
            whereHelper[1] = ParseDouble(_Errorler[arr++]);
            whereHelper[2] = ParseDouble(_Errorler[arr++]);
            whereHelper[3] = ParseDouble(_Errorler[arr++]);
            // Components from 0 to 1 are scaled by 256 and an exact 1 is pinned to 255: 0.5 gives
            // 128, 0.999 gives 255. A value above 1 or below 0 gives a channel outside 0 to 255,
            // which makes Color.FromArgb throw.
            if (whereHelper[0] != 1)
            {
                a = (int)(whereHelper[0] * 256);
            }
            else
            {
                a = 255;
            }
            if (whereHelper[1] != 1)
            {
                b = (int)(whereHelper[1] * 256);
            }
            else
            {
                b = 255;
            }
            if (whereHelper[2] != 1)
            {
                c = (int)(whereHelper[2] * 256);
            }
            else
            {
                c = 255;
            }
            if (whereHelper[3] != 1)
            {
                d = (int)(whereHelper[3] * 256);
            }
            else
            {
                d = 255;
            }
            basePathData = Color.FromArgb(a, b, c, d);
        }
        else
        {
            basePathData = ColorTranslator.FromHtml(result);
        }
        return basePathData;
    }

    /// <summary>
    /// Gets the float.
    /// </summary>
    /// <returns>The float.</returns>
    /// <param name="value">Value.</param>
    internal static float ParseSingle(string value)
    {
        // Text that fails to parse gives 0, because TryParse sets the result to zero on failure;
        // only text that passes is parsed again.
        float result;
        if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            result = float.Parse(value, CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// Gets the double.
    /// </summary>
    /// <returns>The double.</returns>
    /// <param name="value">Value.</param>
    internal static double ParseDouble(string value)
    {
        // Works the same way as ParseSingle at double precision: unparsable text gives 0.
        double result;
        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            result = double.Parse(value, CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// The renderer holds no disposable resources of its own, so this does nothing; each image is
    /// disposed inside DrawPath3.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion
}
