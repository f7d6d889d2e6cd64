/*
 * Draws XPS fixed-page content (canvases, paths and glyph runs) onto the canvas of a PDF page.
 * DrawCanvas walks a canvas tree. For each canvas it saves the graphics state, applies that
 * canvas's transform and clip, and makes the canvas current. It then sends each child to
 * DrawPath3, DrawGlyphs or back into itself, so FindResource can search the current canvas, then
 * the enclosing canvases, then the fixed page. Path geometry text is parsed by BuildPath into a
 * GDI+ GraphicsPath and copied into a PdfPath, with elliptical arcs turned into cubic Bézier
 * curves by CreateArcPoints. Fonts, images and merged resource dictionaries are created on first
 * use and cached on the document object, and lengths read from the markup pass through ToPoints.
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
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using Path = LanvoDex.Exporting.XPS.Schema.Path;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using LinearGradientBrush = LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
using LineJoin = LanvoDex.Exporting.XPS.Schema.LineJoin;
using LineCap = LanvoDex.Exporting.XPS.Schema.LineCap;
using Matrix = System.Drawing.Drawing2D.Matrix;
using FillMode = System.Drawing.Drawing2D.FillMode;
using Color = System.Drawing.Color;

/// <summary>
/// Summary description for XPSRenderer.
/// </summary>
internal class XPSRenderer : IDisposable
{
    /// <summary>
    /// Drawing surface of the target page, captured once in the constructor; every Save, Restore,
    /// transform, clip and draw call goes through it via the Canvas property.
    /// </summary>
    PdfCanvas pdfCanvas = null;
    PdfPageBase page = null;
    /// <summary>
    /// Fixed page whose FixedPageResources FindResource searches last, after the current canvas and
    /// its enclosing canvases.
    /// </summary>
    FixedPage fixedPage = null;
    /// <summary>
    /// Used by ToPoints to turn XPS lengths, which are read as pixels, into PDF points.
    /// </summary>
    PdfUnitConvertor unitConvertor = null;
    /// <summary>
    /// Xps文档
    /// </summary>
    sprḡ document = null;
    /// <summary>
    /// ParseMatrix splits transform text on commas alone, so matrix values must be comma separated.
    /// </summary>
    char[] separators = new char[] { ',' };

    /// <summary>
    /// Holds the last matrix set by ApplyRenderTransform, not a running product. DrawPath3 scales
    /// link rectangles by its elements 0 and 3 and creates a default Transform2 here when no
    /// transform has been applied yet.
    /// </summary>
    Transform2 currentMatrix = null;
    /// <summary>
    /// Canvas whose children are being drawn. DrawCanvas sets it and puts back the enclosing canvas
    /// afterwards, and FindResource begins its search here; it is null outside DrawCanvas.
    /// </summary>
    Canvas currentCanvas = null;

    /// <summary>
    /// Only page is checked for null. FindResource reads fixedPage, and GetResourceItems, GetImage
    /// and GetFont read document, so those arguments must be set before any drawing that reaches
    /// them.
    /// </summary>
    public XPSRenderer(PdfPageBase page, sprḡ doc, FixedPage fPage)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        this.fixedPage = fPage;
        this.page = page;
        // The canvas is taken from the page at construction, so later changes to the page's canvas
        // are not seen by this renderer.
        this.pdfCanvas = page.Canvas;
        this.unitConvertor = new PdfUnitConvertor();
        this.document = doc;
    }

    /// <summary>
    /// Get Current canvas
    /// </summary>
    internal PdfCanvas Canvas
    {
        get
        {
            return this.pdfCanvas;
        }
    }

    /// <summary>
    /// Hands back the static private font collection of PdfDocumentBase, so every renderer sees the
    /// same collection.
    /// </summary>
    internal PrivateFontCollection FontCollection
    {
        get
        {
            return PdfDocumentBase.PrivateFonts;
        }
    }

    /// <summary>
    /// Draws one glyph run in these steps: apply the run's transforms and clip, resolve the font,
    /// move the XPS origin to the drawing position using font metrics, optionally skew or outline
    /// to simulate italic or bold, pick a brush, then draw per character when Indices carry
    /// advances, rotated per character when sideways, or as one string.
    /// </summary>
    public void DrawGlyphs(Glyphs glyphs)
    {
        // Saved before any transform or clip so that restoring it at the end of the method undoes
        // the changes made for this run.
        PdfGraphicsState graphicsContainer = this.Canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            graphicsContainer = this.Canvas.Save();
            this.ApplyRenderTransform(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            graphicsContainer = this.Canvas.Save();
            this.ApplyRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        if (glyphs.Clip != null)
        {
            PdfPath clipPath = this.BuildPath(glyphs.Clip);
            this.Canvas.SetClip(clipPath);
        }

        // With no text or a non-positive em size nothing is drawn, but the transforms and clip
        // above are still applied and then undone by the final restore.
        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0)
        {
            // OriginX and OriginY are in XPS units and are converted to points before the font
            // metrics, which are in points, are subtracted.
            PointF startPoint = new PointF(this.ToPoints(glyphs.OriginX), this.ToPoints(glyphs.OriginY));
            PdfFontBase fontFamily = this.GetFont(glyphs);

            // When the run lists glyph indices and the font is TrueType backed by a composite
            // font, the text and Indices are passed to SetUsedGlyphs before drawing.
            if (glyphs.Indices != null && glyphs.Indices != "" && fontFamily is PdfTrueTypeFont)
            {
                CompositeFont fName = ((PdfTrueTypeFont)fontFamily).InternalFont as CompositeFont;
                if (fName != null && fName.ggq() != null)
                {
                    fName.ggq().SetUsedGlyphs(glyphs.UnicodeString, glyphs.Indices);
                }
            }

            PdfStringFormat metricsFormat = new PdfStringFormat();
            // Ascent, height and line gap are read so the baseline origin can be shifted up to the
            // position DrawString is given. Example: with origin y 100, ascent 9 and line gap 1,
            // the string is drawn from y 90.
            float heightCorrection = fontFamily.Metrics.GetAscent(metricsFormat);
            float totalHeight = fontFamily.Metrics.GetHeight(metricsFormat);
            fontFamily.Metrics.GetDescent(metricsFormat);
            float lineYInset = fontFamily.Metrics.GetLineGap(metricsFormat);
            float fontSize = fontFamily.Size;

            // Sideways runs skip this shift because their characters are placed after a -90 degree
            // rotation further down.
            if (!glyphs.IsSideways)
            {
                // Fonts whose metric name contains the checked text are raised by the full line
                // height instead of ascent plus line gap.
                if (fontFamily.Metrics.Name.IndexOf(PdfNamedAction.DecryptString("", 14)) < 0)
                {
                    startPoint.Y = startPoint.Y - heightCorrection - lineYInset;
                }
                else
                {
                    startPoint.Y = startPoint.Y - totalHeight;
                }
            }

            PdfGraphicsState originalState = null;
            // Italic simulation moves the origin into the transform, skews by -10 degrees and
            // resets the start point to zero so the text is sheared about its own origin. The
            // saved state is restored after drawing, and the skip applies when the PostScript name
            // matches the checked text.
            if ((glyphs.StyleSimulations == StyleSimulations.ItalicSimulation || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !fontFamily.Metrics.PostScriptName.Contains(PdfNamedAction.DecryptString("", 14)))
            {
                originalState = this.Canvas.Save();
                this.Canvas.TranslateTransform(startPoint.X, startPoint.Y);
                this.Canvas.SkewTransform(0, -10);
                startPoint = PointF.Empty;
            }

            // For fonts whose name matches the checked text the origin is raised by a further
            // ninth of the font size. Example: an 18 point font moves up 2 points.
            if ((fontFamily.Metrics.StyleFlags == 1 && fontFamily.Metrics.Name.IndexOf(PdfNamedAction.DecryptString("", 14)) >= 0)
                || fontFamily.Metrics.Name.IndexOf(PdfNamedAction.DecryptString("", 14)) >= 0)
            {
                startPoint.Y = startPoint.Y - fontSize / 9f;
            }

            // GetBrush reads the Fill attribute. When that attribute is absent, the Glyphs.Fill
            // child element is used instead for solid, linear and radial brushes, and other brush
            // kinds leave the null brush from GetBrush.
            PdfBrush brush = this.GetBrush(glyphs.Fill);
            PdfPen mPen = null;
            bool bFilledPen = false;
            if (glyphs.Fill == null && glyphs.GlyphsFill != null)
            {
                if (glyphs.GlyphsFill.Item is SolidColorBrush)
                {
                    brush = new PdfSolidBrush(new PdfRGBColor(this.ParseColor((glyphs.GlyphsFill.Item as SolidColorBrush).Color)));
                }
                else if (glyphs.GlyphsFill.Item is LinearGradientBrush)
                {
                    brush = this.CreateLinearGradientBrush(glyphs.GlyphsFill.Item as LinearGradientBrush);
                }
                else if (glyphs.GlyphsFill.Item is RadialGradientBrush)
                {
                    brush = this.CreateRadialGradientBrush(glyphs.GlyphsFill.Item as RadialGradientBrush);
                }
            }

            // Bold simulation adds a 0.3 wide pen made from the fill brush, so each glyph is
            // filled and outlined in the same paint and looks heavier.
            if ((glyphs.StyleSimulations == StyleSimulations.BoldSimulation || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !fontFamily.Metrics.PostScriptName.Contains(PdfNamedAction.DecryptString("", 14)))
            {
                bFilledPen = true;
                mPen = new PdfPen(brush);
                mPen.Width = 0.3f;
            }

            // MeasureTrailingSpaces makes spaces at the end count in measured widths, which the
            // per-character placement relies on when a character is a space.
            PdfStringFormat strFmt = new PdfStringFormat();
            strFmt.MeasureTrailingSpaces = true;

            // Per-character drawing is used when Indices passes the listed substring tests and
            // there is at least one character; other runs go to the whole-string or sideways
            // branch.
            if (glyphs.Indices != null
                && glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && !glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && !glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && !glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && !glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && !glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && !glyphs.Indices.Contains(PdfNamedAction.DecryptString("", 14))
                && glyphs.UnicodeString.Length > 0)
            {
                PdfTextWidget ptw = new PdfTextWidget();
                PdfLayoutResult res = null;
                float currentOffset = 0;
                // Indices entries are separated by semicolons, and entry i is paired with
                // character i. Characters past the last entry get no advance and are placed right
                // after the previous one.
                string[] ssIndices = glyphs.Indices.Split(new char[] { ';' });
                for (int i = 0; i < glyphs.UnicodeString.Length; i++)
                {
                    ptw.Text = glyphs.UnicodeString[i].ToString();
                    ptw.Font = fontFamily;
                    ptw.Brush = brush;
                    if (bFilledPen)
                    {
                        ptw.Pen = mPen;
                    }
                    ptw.StringFormat = strFmt;
                    currentOffset = 0;
                    // From the second character on, the pen position is the right edge of the
                    // previous character's layout bounds, so advances accumulate from drawn boxes
                    // rather than from the origin.
                    if (res != null)
                    {
                        startPoint.X = res.Bounds.Right;
                    }
                    // An entry that matches the checked text is split on commas, and its second
                    // field is read as the advance in hundredths of the em size. Example: advance
                    // 60 with em size 16 gives 9.6 before conversion to points. A failed parse
                    // leaves 0, meaning no advance.
                    if (i < ssIndices.Length && ssIndices[i].Length > 0 && ssIndices[i].Contains(PdfNamedAction.DecryptString("", 14)))
                    {
                        ssIndices[i] = ssIndices[i].Split(new char[] { ',' })[1];
                        int iCount = 0;
                        int.TryParse(ssIndices[i], out iCount);
                        currentOffset = (float)(iCount * glyphs.FontRenderingEmSize / 100d);
                        currentOffset = this.ToPoints(currentOffset);
                    }
                    float charWidth = fontFamily.GetCharWidth(glyphs.UnicodeString[i], strFmt);
                    // An advance wider than the glyph lays the character out in a box of that
                    // width, which moves the next character's start further right. Otherwise the
                    // glyph is shifted by advance minus width. Example: advance 7.2 and width 8
                    // draw it 0.8 to the left, and a zero advance gives no shift.
                    if (currentOffset > 0 && currentOffset > charWidth)
                    {
                        res = ptw.Draw(this.page as PdfNewPage, startPoint, currentOffset, new PdfTextLayout());
                    }
                    else
                    {
                        float extraOffset = currentOffset != 0 ? currentOffset - charWidth : 0;
                        res = ptw.Draw(this.page, new PointF(startPoint.X + extraOffset, startPoint.Y));
                    }
                }
                // Removes the italic skew set up above before the outer state is restored.
                if (originalState != null)
                {
                    this.Canvas.Restore(originalState);
                }
            }
            else
            {
                // Sideways text is drawn in a frame rotated by -90 degrees. Each character's point
                // (x, y) maps to (-y minus half its width, x), so characters stack along the run.
                // The start x grows by the laid-out height after each character, and a +90
                // rotation afterwards undoes the turn.
                if (glyphs.IsSideways)
                {
                    this.Canvas.RotateTransform(-90);
                    char[] myChars = glyphs.UnicodeString.ToCharArray();
                    foreach (char myChar in myChars)
                    {
                        PdfStringLayouter layouter = new PdfStringLayouter();
                        // An empty SizeF is passed as the layout size so the character is measured
                        // without wrapping or clipping.
                        PdfStringLayoutResult myResult = layouter.Layout(myChar.ToString(), fontFamily, strFmt, new SizeF());
                        PointF newPoint = startPoint;
                        newPoint.X = -startPoint.Y - myResult.ActualSize.Width / 2;
                        newPoint.Y = startPoint.X;
                        if (bFilledPen)
                        {
                            this.Canvas.DrawString(myChar.ToString(), fontFamily, mPen, brush, newPoint, strFmt);
                        }
                        else
                        {
                            this.Canvas.DrawString(myChar.ToString(), fontFamily, brush, newPoint, strFmt);
                        }
                        startPoint.X = startPoint.X + this.ToPoints(myResult.ActualSize.Height);
                    }
                    this.Canvas.RotateTransform(90);
                }
                else if (bFilledPen)
                {
                    this.Canvas.DrawString(glyphs.UnicodeString, fontFamily, mPen, brush, startPoint, strFmt);
                }
                else
                {
                    this.Canvas.DrawString(glyphs.UnicodeString, fontFamily, brush, startPoint, strFmt);
                }
                if (originalState != null)
                {
                    this.Canvas.Restore(originalState);
                }
                // Gradient brushes are disposed once the string is drawn; solid brushes are left
                // alone.
                if (brush is PdfGradientBrush)
                {
                    ((PdfGradientBrush)brush).Dispose();
                }
            }
        }

        // Ends the method by restoring the state saved for the run, which drops the clip and
        // transforms added here.
        if (graphicsContainer != null)
        {
            this.Canvas.Restore(graphicsContainer);
        }
    }

    /// <summary>
    /// A null input returns null, which DrawPath3 uses to fall back to the Path.Data child element.
    /// Text matching the checked reference form is resolved through FindResource to a PathGeometry.
    /// If that geometry has no Figures string it is built from its figure elements; otherwise its
    /// Figures text is parsed below.
    /// </summary>
    public PdfPath BuildPath(string data)
    {
        if (data == null)
        {
            return null;
        }
        if (data.Contains(PdfNamedAction.DecryptString("", 2)))
        {
            LanvoDex.Exporting.XPS.Schema.PathGeometry pathGeometry = this.FindResource(data) as LanvoDex.Exporting.XPS.Schema.PathGeometry;
            if (pathGeometry.Figures == null)
            {
                return this.BuildGeometryPath(pathGeometry);
            }
            data = pathGeometry.Figures;
        }

        //parse the string into a path
        data = data.Trim();
        PathDataReader pParser = new PathDataReader(data);
        pParser.ᜀ(0);

        // pLastPoint is the current point used as the start of each segment and as the base for
        // relative commands. pFigureStart is the last move target, which a close command makes
        // current again. Both are kept in points.
        PointF pLastPoint = PointF.Empty;
        PointF pFigureStart = PointF.Empty;
        GraphicsPath myPath = new GraphicsPath();
        char filltype;

        // Dispatches on each command character the reader returns until it returns zero;
        // characters that match no case are skipped because the switch has no default.
        while ((filltype = pParser.ᜄ()) != 0)
        {
            switch (filltype)
            {
                // Fill rule command: a value of 0 selects Alternate (even-odd) and any other value
                // selects Winding (nonzero), and this setting is carried into the resulting
                // PdfPath.
                case 'F':
                    float iFillMode;
                    if (pParser.ᜀ(out iFillMode))
                    {
                        myPath.FillMode = iFillMode == 0 ? FillMode.Alternate : FillMode.Winding;
                    }
                    break;
                // A move starts a new figure. For lowercase m the converted offset is added to the
                // current point, and both the figure start and the current point become the
                // target.
                case 'M':
                case 'm':
                    PointF pMovePoint;
                    if (pParser.ᜀ(out pMovePoint))
                    {
                        myPath.StartFigure();
                        pMovePoint = this.ToPoints(pMovePoint);
                        if (filltype == 'm')
                        {
                            pMovePoint = new PointF(pLastPoint.X + pMovePoint.X, pLastPoint.Y + pMovePoint.Y);
                        }
                        pFigureStart = pLastPoint = pMovePoint;
                    }
                    break;
                // Lines read points until the reader stops yielding them, so one command can chain
                // several segments; lowercase l adds each point to the previous end.
                case 'L':
                case 'l':
                    PointF lineNext;
                    while (pParser.ᜀ(out lineNext))
                    {
                        lineNext = this.ToPoints(lineNext);
                        if (filltype == 'l')
                        {
                            lineNext = new PointF(pLastPoint.X + lineNext.X, pLastPoint.Y + lineNext.Y);
                        }
                        myPath.AddLine(pLastPoint, lineNext);
                        pLastPoint = lineNext;
                    }
                    break;
                // Absolute horizontal line: x becomes the given value and y stays. Example: from
                // (10, 20), H 50 draws to (50, 20), all in converted units.
                case 'H':
                    float horizDistance;
                    if (pParser.ᜀ(out horizDistance))
                    {
                        float hDist = this.ToPoints(horizDistance);
                        myPath.AddLine(pLastPoint, new PointF(hDist, pLastPoint.Y));
                        pLastPoint = new PointF(hDist, pLastPoint.Y);
                    }
                    break;
                // Relative horizontal line: the converted distance is added to the current x.
                case 'h':
                    if (pParser.ᜀ(out horizDistance))
                    {
                        float hDist = this.ToPoints(horizDistance);
                        myPath.AddLine(pLastPoint, new PointF(pLastPoint.X + hDist, pLastPoint.Y));
                        pLastPoint = new PointF(pLastPoint.X + hDist, pLastPoint.Y);
                    }
                    break;
                // Absolute vertical line: y becomes the given value while x is kept.
                case 'V':
                    float verticalDistance;
                    if (pParser.ᜀ(out verticalDistance))
                    {
                        float vDist = this.ToPoints(verticalDistance);
                        myPath.AddLine(pLastPoint, new PointF(pLastPoint.X, vDist));
                        pLastPoint = new PointF(pLastPoint.X, vDist);
                    }
                    break;
                // Relative vertical line: the converted distance is added to the current y.
                case 'v':
                    if (pParser.ᜀ(out verticalDistance))
                    {
                        float vDist = this.ToPoints(verticalDistance);
                        myPath.AddLine(pLastPoint, new PointF(pLastPoint.X, pLastPoint.Y + vDist));
                        pLastPoint = new PointF(pLastPoint.X, pLastPoint.Y + vDist);
                    }
                    break;
                // Arc parameters are read in order: radii, rotation in degrees, large-arc flag,
                // sweep flag and end point. Radii and end point are converted to points, while the
                // angle and flags are used as read.
                case 'A':
                case 'a':
                    PointF pRadii;
                    if (pParser.ᜀ(out pRadii))
                    {
                        float iRotationAngle;
                        float iArcFlag;
                        float iSweepFlag;
                        PointF pArcEndPoint;

                        pParser.ᜀ(out iRotationAngle);
                        pParser.ᜀ(out iArcFlag);
                        pParser.ᜀ(out iSweepFlag);
                        pParser.ᜀ(out pArcEndPoint);

                        pRadii = this.ToPoints(pRadii);
                        pArcEndPoint = this.ToPoints(pArcEndPoint);

                        if (filltype == 'a')
                        {
                            pArcEndPoint = new PointF(pLastPoint.X + pArcEndPoint.X, pLastPoint.Y + pArcEndPoint.Y);
                        }

                        // Large arc means a flag equal to 1. The sweep argument is true when the
                        // sweep flag is not 1, which is the same meaning BuildGeometryPath gives
                        // it for Counterclockwise.
                        List<PointF> BezierPoints = this.CreateArcPoints(pLastPoint, pArcEndPoint, pRadii.X, pRadii.Y, iRotationAngle, iArcFlag == 1, iSweepFlag != 1);
                        if (BezierPoints.Count == 0)
                        {
                            myPath.AddLine(pLastPoint, pArcEndPoint);
                            pLastPoint = pArcEndPoint;
                        }
                        else
                        {
                            // The list starts at the current point and then holds three points per
                            // curve, the form AddBeziers takes; its last point becomes the current
                            // point.
                            myPath.AddBeziers(BezierPoints.ToArray());
                            pLastPoint = BezierPoints[BezierPoints.Count - 1];
                            BezierPoints.Clear();
                        }
                    }
                    break;
                // The curve command gathers the current point and then every point read. If the
                // count after the start is a multiple of three, it adds Bézier curves; otherwise
                // it falls back to straight lines through the same points. Example: start plus 6
                // points gives two curves, and start plus 4 points gives lines.
                case 'C':
                    List<PointF> BezierPointsToDraw = new List<PointF>();
                    BezierPointsToDraw.Add(pLastPoint);
                    PointF[] pBezierPoints;
                    while (pParser.ᜀ(out pBezierPoints))
                    {
                        foreach (PointF pBezierPoint in pBezierPoints)
                        {
                            BezierPointsToDraw.Add(this.ToPoints(pBezierPoint));
                        }
                    }
                    if ((BezierPointsToDraw.Count - 1) % 3 == 0)
                    {
                        myPath.AddBeziers(BezierPointsToDraw.ToArray());
                    }
                    else
                    {
                        myPath.AddLines(BezierPointsToDraw.ToArray());
                    }
                    pLastPoint = BezierPointsToDraw[BezierPointsToDraw.Count - 1];
                    BezierPointsToDraw.Clear();
                    break;
                // A close command closes the current figure and returns the current point to the
                // figure start, or closes every figure when the reader's check returns true.
                case 'Z':
                case 'z':
                    if (!pParser.ᜂ())
                    {
                        myPath.CloseFigure();
                        pLastPoint = pFigureStart;
                    }
                    else
                    {
                        myPath.CloseAllFigures();
                    }
                    break;
            }
        }

        // When points were produced, points and types are copied into a PdfPath, the fill mode is
        // mapped and every figure is closed. Empty input gives an empty PdfPath rather than null.
        if (myPath.PathData.Points.LongLength > 0)
        {
            PdfPath resultPath = new PdfPath(myPath.PathPoints, myPath.PathTypes);
            resultPath.FillMode = myPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
            resultPath.CloseAllFigures();
            return resultPath;
        }

        return new PdfPath();
    }

    /// <summary>
    /// Turns an arc given by its endpoints into cubic Bézier points: the start point, three points
    /// per curve and the exact end point. The half chord is rotated by minus the angle and divided
    /// by the radii, giving a unit-circle space where the centre lies on the chord's perpendicular.
    /// Radii too small to span the chord are scaled up. The arc is split by GetArcSegments, each
    /// piece gets tangent control points from GetBezierFactor, and a matrix maps the result back to
    /// the page.
    /// </summary>
    private List<PointF> CreateArcPoints(PointF pReferencePoint, PointF pArcEndPoint, float dRadiusX, float dRadiusY, double rotationAngle, bool isLargeArc, bool sweepDirection)
    {
        List<PointF> pPoints = new List<PointF>();
        pPoints.Add(pReferencePoint);

        bool bRadiiCheck = false;

        // Half the chord vector. Example: start (0,0), end (10,0), radii 5 and angle 0 give (5,0),
        // then (1,0) after dividing by the radii, so normalDist is 1 and the arc is an exact half
        // circle centred on the chord.
        double halfDist = (pArcEndPoint.X - pReferencePoint.X) / 2.0f; //Half the distance between x coordinates
        double yCalc = (pArcEndPoint.Y - pReferencePoint.Y) / 2.0f; //Half the distance between y coordinates

        //SVG Spec step 1, ellipse pre-calc
        rotationAngle = -rotationAngle * (Math.PI / 180.0); //Degrees to radiens
        double cosPhi = Math.Cos(rotationAngle);
        double sinPhi = Math.Sin(rotationAngle);
        double transformedX = halfDist * cosPhi - yCalc * sinPhi;
        yCalc = halfDist * sinPhi + yCalc * cosPhi;
        halfDist = transformedX;
        halfDist /= dRadiusX;
        yCalc /= dRadiusY;
        double normalDist = halfDist * halfDist + yCalc * yCalc;

        double BB;
        double CC;
        // A normalized half chord longer than 1 means the ellipse cannot reach both ends, so both
        // radii grow by its length and the centre sits on the chord midpoint. Example: radii 2
        // across a chord of 10 gives length 2.5, so the radii become 5 and the half chord becomes
        // 1.
        if (normalDist > 1.0)
        {
            double scale = Math.Sqrt(normalDist);
            dRadiusX *= (float)scale;
            dRadiusY *= (float)scale;

            BB = CC = 0;
            bRadiiCheck = true;

            halfDist /= scale;
            yCalc /= scale;
        }
        else
        {
            // The centre moves off the midpoint along the perpendicular by sqrt((1 - d) / d), and
            // the side depends on whether the large-arc and sweep flags differ. When start equals
            // end, d is 0 and BB and CC come out NaN, which skips the curve loop below.
            double Square = Math.Sqrt((1 - normalDist) / normalDist);
            if (isLargeArc != sweepDirection)
            {
                BB = Square * yCalc;
                CC = -Square * halfDist;
            }
            else
            {
                BB = -Square * yCalc;
                CC = Square * halfDist;
            }
        }

        // Despite its name, pCenterPoint is the start point relative to the centre in unit-circle
        // space, and enterPoint is the end point. Both have length 1, since their squared length
        // is d + (1 - d).
        PointF pCenterPoint = new PointF((float)(-halfDist - BB), (float)(-yCalc - CC));
        PointF enterPoint = new PointF((float)(halfDist - BB), (float)(yCalc - CC));

        // The centre's page-space shift from the chord midpoint; it is zero when the radii were
        // scaled, because the centre then is the midpoint.
        double offsetX = bRadiiCheck ? 0 : cosPhi * dRadiusX * BB + sinPhi * dRadiusX * CC;
        double offsetY = bRadiiCheck ? 0 : -sinPhi * dRadiusY * BB + cosPhi * dRadiusY * CC;

        // The matrix maps unit-circle coordinates about the centre back to the page: it scales by
        // the radii, undoes the rotation and moves the origin to the chord midpoint plus the
        // centre shift.
        Matrix transform = new Matrix(
            (float)cosPhi * dRadiusX, (float)-sinPhi * dRadiusX,
            (float)sinPhi * dRadiusY, (float)cosPhi * dRadiusY,
            (float)offsetX + (pArcEndPoint.X + pReferencePoint.X) / 2.0f, (float)offsetY + (pArcEndPoint.Y + pReferencePoint.Y) / 2.0f);

        double cosTheta;
        double sinTheta;
        int fPointCount;
        this.GetArcSegments(pCenterPoint, enterPoint, isLargeArc, sweepDirection, out cosTheta, out sinTheta, out fPointCount);
        // With a radius of 1 this is the tangent length 4/3·tan(θ/4) for a piece of angle θ.
        // Example: θ of 90 degrees gives about 0.5523.
        double controlFactor = this.GetBezierFactor(cosTheta, 1d);
        // The factor is derived from the cosine alone, which loses the angle's sign, so it is
        // negated when the pieces turn the other way.
        if (sweepDirection)
        {
            controlFactor = -controlFactor;
        }

        // The tangent at a unit-circle point (x, y) is the perpendicular (-y, x) times the factor.
        // The first control point is the start plus that tangent, and the second is the piece's
        // end minus its own tangent.
        PointF prevControl = new PointF((float)-controlFactor * pCenterPoint.Y, (float)controlFactor * pCenterPoint.X);

        if (!(double.IsNaN(BB) && double.IsNaN(CC)))
        {
            // Each pass rotates the running point by the piece angle and adds two control points
            // and the new point, all mapped to the page. The last piece is built after the loop so
            // it ends on enterPoint.
            for (int i = 1; i < fPointCount; ++i)
            {
                PointF nextPoint = new PointF((float)(pCenterPoint.X * cosTheta - pCenterPoint.Y * sinTheta), (float)(pCenterPoint.X * sinTheta + pCenterPoint.Y * cosTheta));
                PointF nextControl = new PointF((float)-controlFactor * nextPoint.Y, (float)controlFactor * nextPoint.X);
                PointF ctrl = new PointF(pCenterPoint.X + prevControl.X, pCenterPoint.Y + prevControl.Y);
                PointF or = new PointF(nextPoint.X - nextControl.X, nextPoint.Y - nextControl.Y);
                PointF[] points = new PointF[] { ctrl, or, nextPoint };
                transform.TransformPoints(points);
                pPoints.AddRange(points);
                pCenterPoint = nextPoint;
                prevControl = nextControl;
            }

            PointF lastControl = new PointF((float)-controlFactor * enterPoint.Y, (float)controlFactor * enterPoint.X);
            PointF[] lastPoints = new PointF[]
            {
                new PointF(pCenterPoint.X + prevControl.X, pCenterPoint.Y + prevControl.Y),
                new PointF(enterPoint.X - lastControl.X, enterPoint.Y - lastControl.Y)
            };
            transform.TransformPoints(lastPoints);
            pPoints.AddRange(lastPoints);
        }

        // The final on-curve point is the given end point rather than a transformed one, so the
        // curve ends exactly where the next segment starts.
        pPoints.Add(new PointF(pArcEndPoint.X, pArcEndPoint.Y));

        transform.Dispose();

        return pPoints;
    }

    /// <summary>
    /// BB and CC start as the dot and cross products of the start and end vectors, which are cosine
    /// and sine of the angle between them because both have length 1. The piece count keeps each
    /// piece within 90 degrees: 1 for a small arc with dot at least 0, 4 for a large one, and 2 or
    /// 3 when dot is negative.
    /// </summary>
    private void GetArcSegments(PointF pCenterPoint, PointF enterPoint, bool isLargeArc, bool sweepDirection, out double BB, out double CC, out int fPointCount)
    {
        BB = pCenterPoint.X * enterPoint.X + pCenterPoint.Y * enterPoint.Y;
        CC = pCenterPoint.X * enterPoint.Y - pCenterPoint.Y * enterPoint.X;

        if (BB >= 0)
        {
            if (!isLargeArc)
            {
                // With one piece, the dot and cross products already are the cosine and sine of
                // the whole angle, so the method can return early.
                fPointCount = 1;
                return;
            }
            fPointCount = 4;
        }
        else
        {
            fPointCount = isLargeArc ? 3 : 2;
        }

        double angle = Math.Atan2(CC, BB);

        // Clockwise sweeps force an angle in (-2π, 0] and others an angle in [0, 2π), so the
        // large-arc choice decides which way round the circle the pieces go. Example: dot -0.5 and
        // cross 0.866 on a small arc give 120 degrees split into two pieces of 60.
        if (sweepDirection)
        {
            if (angle > 0)
            {
                angle -= 2.0 * Math.PI;
            }
        }
        else if (angle < 0)
        {
            angle += 2.0 * Math.PI;
        }

        angle /= fPointCount;
        BB = Math.Cos(angle);
        CC = Math.Sin(angle);
    }

    /// <summary>
    /// Called with dIn as the cosine of a piece angle and dx as 1. The half-angle cosine and sine
    /// come from (1 + cos) / 2, and the result is 4·(1 - cos(θ/2)) / (3·sin(θ/2)). Negative, zero
    /// or vanishing cases return 0, which puts the control points on the endpoints.
    /// </summary>
    private double GetBezierFactor(double dIn, double dx)
    {
        double test = dx * dx;
        double dRoot = (test + dIn) / 2.0;

        if (dRoot < 0)
        {
            return 0;
        }

        double dSin = test - dRoot;
        if (dSin <= 0)
        {
            return 0;
        }

        dSin = Math.Sqrt(dSin);
        dRoot = Math.Sqrt(dRoot);
        double result = 4.0 * (dx - dRoot) / 3.0;

        if (result <= dSin * 1e-06)
        {
            return 0;
        }

        return 4.0 * (dx - dRoot) / dSin / 3.0;
    }

    /// <summary>
    /// Draws the processed XML contents into the entered Canvas
    /// </summary>
    public void DrawPath3(Path path)
    {
        // Steps in order: save state, apply the transform, build geometry, read dashes, make the
        // pen from Stroke or the stroke brush, and make the fill from Fill or the fill brush. Next
        // come opacity, clip and cap/join mapping. The path then becomes a link annotation, an
        // image fill or a plain path, gets an optional named destination, and the state is
        // restored. A path with FixedPageNavigateUri skips the final drawing branches and adds a
        // link annotation instead.
        float[] dashArray = null;
        PdfPen pen = null;
        PdfBrush fill = null;
        PdfImage png = null;
        SizeF imagesize = SizeF.Empty;
        PdfGraphicsState graphicsState = this.Canvas.Save();

        // A render transform given as a resource reference is swapped for the Matrix text of the
        // MatrixTransform found by FindResource.
        if (path.RenderTransform != null)
        {
            string renderTransform = path.RenderTransform;
            if (renderTransform.Contains(PdfNamedAction.DecryptString("", 10)))
            {
                LanvoDex.Exporting.XPS.Schema.MatrixTransform matrixTransform = this.FindResource(renderTransform) as LanvoDex.Exporting.XPS.Schema.MatrixTransform;
                renderTransform = matrixTransform.Matrix;
            }
            this.ApplyRenderTransform(renderTransform);
        }

        // The Data attribute is used first. When BuildPath returns null, the Path.Data child
        // geometry is built instead, and a figure with IsFilled false turns filling off.
        PdfPath figures = this.BuildPath(path.Data);
        bool isFilled = true;
        if (figures == null && path.PathData != null)
        {
            figures = this.BuildGeometryPath(path.PathData.PathGeometry);
            isFilled = this.AreFiguresFilled(path.PathData.PathGeometry);
        }

        // The dash array text is split by the reader into strings, and each value is parsed and
        // converted to points on its own.
        if (path.StrokeDashArray != null)
        {
            PathDataReader pData = new PathDataReader(path.StrokeDashArray);
            string[] from;
            pData.ᜀ(out from);
            dashArray = new float[from.Length];
            for (int j = 0; j < from.Length; j++)
            {
                dashArray[j] = this.ToPoints((double)ParseFloat(from[j]));
            }
        }

        // A Stroke that is a resource reference is stored in PathStroke for the brush block below.
        // A plain color makes a solid pen whose thickness is converted to points.
        if (path.Stroke != null)
        {
            if (path.Stroke.Contains(PdfNamedAction.DecryptString("", 10)))
            {
                path.PathStroke = this.FindResource(path.Stroke) as Brush;
            }
            else
            {
                Color strokeColor = this.ParseColor(path.Stroke);
                pen = new PdfPen(new PdfRGBColor(strokeColor), this.ToPoints(path.StrokeThickness));
                // This join is set again further down by matching enum member names, so that
                // mapping is the one that takes effect.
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
                if (dashArray != null)
                {
                    pen.DashStyle = PdfDashStyle.Dash;
                    pen.DashPattern = dashArray;
                }
            }
        }

        // PathStroke comes from the element form or from the resource found above. Each brush kind
        // below builds its own pen, or draws directly for image and visual brushes.
        if (path.PathStroke != null)
        {
            if (path.PathStroke.Item is LinearGradientBrush)
            {
                PdfBrush stroke = this.CreateLinearGradientBrush(path.PathStroke.Item as LinearGradientBrush);
                pen = new PdfPen(stroke, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is ImageBrush)
            {
                // The image brush transform goes straight onto the canvas, and this method's saved
                // state removes it at the end. Any exception while loading or tiling the image is
                // caught and dropped, leaving the stroke undrawn.
                ImageBrush ib = path.PathStroke.Item as ImageBrush;
                if (!string.IsNullOrEmpty(ib.Transform))
                {
                    this.ApplyRenderTransform(ib.Transform);
                }
                try
                {
                    png = this.GetImage(ib.ImageSource);
                    SizeF tileSize = new SizeF(this.ToPoints(png.InternalImage.Size.Width), this.ToPoints(png.InternalImage.Size.Height));
                    if (figures != null)
                    {
                        // Size is taken from figure points 0, 1 and 2, which assumes a rectangle
                        // traced from its top-left corner. Example: (10,10), (60,10), (60,40) give
                        // 50 by 30.
                        imagesize = new SizeF(figures.Points[1].X - figures.Points[0].X, figures.Points[2].Y - figures.Points[0].Y);
                    }
                    PdfTilingBrush tmpbs = new PdfTilingBrush(tileSize);
                    if (ib.TileMode != TileMode.None)
                    {
                        RectangleF VBox = RectangleF.Empty;
                        RectangleF Viewbox = RectangleF.Empty;
                        if (!string.IsNullOrEmpty(ib.Viewport))
                        {
                            VBox = this.ParseRect(ib.Viewport);
                        }
                        if (!string.IsNullOrEmpty(ib.Viewbox))
                        {
                            Viewbox = this.ParseRect(ib.Viewbox);
                        }
                        // A viewport larger than 0.75 in both directions strokes the figure
                        // rectangle with a tiling brush sized to the viewbox and scaled viewport
                        // over viewbox. Smaller viewports draw the image straight into the
                        // rectangle. Clearing png afterwards keeps the later image branch from
                        // drawing it again.
                        if (VBox.Width > 0.75f && VBox.Height > 0.75f)
                        {
                            tmpbs = new PdfTilingBrush(Viewbox, this.page as PdfNewPage);
                            tmpbs.Graphics.ScaleTransform(VBox.Width / Viewbox.Width, VBox.Height / Viewbox.Height);
                            VBox.X -= Viewbox.X;
                            VBox.Y -= Viewbox.Y;
                            VBox.Width = png.Width;
                            VBox.Height = png.Height;
                            tmpbs.Graphics.DrawImage(png, Viewbox);
                            PdfPen imagePen = new PdfPen(tmpbs, (float)path.StrokeThickness);
                            this.Canvas.DrawRectangle(imagePen, new RectangleF(figures.Points[0], imagesize));
                        }
                        else
                        {
                            this.Canvas.DrawImage(png, new RectangleF(figures.Points[0], imagesize));
                        }
                        png = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathStroke.Item is SolidColorBrush)
            {
                // Solid stroke colors from a brush element are read with ColorTranslator.FromHtml
                // rather than ParseColor.
                PdfBrush stroke = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml((path.PathStroke.Item as SolidColorBrush).Color)));
                pen = new PdfPen(stroke, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is RadialGradientBrush)
            {
                PdfBrush stroke = this.CreateRadialGradientBrush(path.PathStroke.Item as RadialGradientBrush);
                pen = new PdfPen(stroke, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is VisualBrush)
            {
                // A Glyphs visual is drawn as text into a tiling brush of viewport size, scaled
                // viewport over viewbox, and the figure rectangle is stroked with a pen of that
                // brush. Other visuals are drawn directly by DrawVisualBrush.
                VisualBrush visualBrush = path.PathStroke.Item as VisualBrush;
                if (visualBrush.VisualBrushVisual.Item is Glyphs)
                {
                    Glyphs glyphs = visualBrush.VisualBrushVisual.Item as Glyphs;
                    imagesize = new SizeF(figures.Points[1].X - figures.Points[0].X, figures.Points[2].Y - figures.Points[0].Y);
                    RectangleF viewport = this.ParseRect(visualBrush.Viewport);
                    RectangleF viewbox = this.ParseRect(visualBrush.Viewbox);
                    PdfFontBase font = this.GetFont(glyphs);
                    PdfTilingBrush tmpbs = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
                    PdfSolidBrush tmpbs1 = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(glyphs.Fill)));
                    tmpbs.Graphics.ScaleTransform(viewport.Width / viewbox.Width, viewport.Height / viewbox.Height);
                    tmpbs.Graphics.DrawString(glyphs.UnicodeString, font, tmpbs1, new PointF());

                    PdfPen penn = new PdfPen(tmpbs, (float)path.StrokeThickness);
                    this.Canvas.DrawRectangle(penn, new RectangleF(figures.Points[0], imagesize));
                }
                else
                {
                    this.DrawVisualBrush(visualBrush);
                }
            }
        }

        if (path.Fill != null && isFilled)
        {
            if (path.Fill.Contains(PdfNamedAction.DecryptString("", 10)))
            {
                path.PathFill = this.FindResource(path.Fill) as Brush;
            }
            else if (path.Fill.Contains(PdfNamedAction.DecryptString("", 10)))
            {
                fill = null;
            }
            else
            {
                // Colors with the checked text set canvas transparency from alpha, as alpha/256
                // below 255; example: alpha 128 gives 0.5. Zero alpha leaves fill null, so only a
                // pen can draw the path.
                Color fillColor = this.ParseColor(path.Fill);
                if (path.Fill.Contains(PdfNamedAction.DecryptString("", 10)))
                {
                    double opacity = fillColor.A < 255 ? fillColor.A / 256d : 1d;
                    if (opacity < 1)
                    {
                        this.Canvas.SetTransparency((float)opacity);
                    }
                }
                if (fillColor.A != 0)
                {
                    fill = new PdfSolidBrush(new PdfRGBColor(fillColor));
                }
            }
        }

        // Image fills strip leading "../" segments from the source before lookup. Example:
        // "../../img.png" becomes "img.png". Failures while loading or tiling are caught and
        // dropped.
        if (path.PathFill != null && isFilled)
        {
            if (path.PathFill.Item is ImageBrush)
            {
                ImageBrush ib = path.PathFill.Item as ImageBrush;
                if (!string.IsNullOrEmpty(ib.Transform) && !string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains(PdfNamedAction.DecryptString("", 10)))
                {
                    this.ApplyRenderTransform(ib.Transform);
                }
                try
                {
                    string pngUri = ib.ImageSource;
                    while (pngUri.StartsWith("../"))
                    {
                        pngUri = pngUri.Substring(3);
                    }
                    png = this.GetImage(pngUri);
                    SizeF tileSize = new SizeF(this.ToPoints(png.InternalImage.Size.Width), this.ToPoints(png.InternalImage.Size.Height));
                    if (figures != null)
                    {
                        imagesize = new SizeF(figures.Points[1].X - figures.Points[0].X, figures.Points[2].Y - figures.Points[0].Y);
                    }
                    PdfTilingBrush tmpbs = new PdfTilingBrush(tileSize);
                    if (ib.TileMode != TileMode.None)
                    {
                        RectangleF VBox = RectangleF.Empty;
                        RectangleF Viewbox = RectangleF.Empty;
                        if (!string.IsNullOrEmpty(ib.Viewport))
                        {
                            VBox = this.ParseRect(ib.Viewport);
                        }
                        if (!string.IsNullOrEmpty(ib.Viewbox))
                        {
                            Viewbox = this.ParseRect(ib.Viewbox);
                        }
                        // For Tile mode with a transform, viewport and viewbox are scaled by the
                        // transform's x and y scale elements alone; its rotation and translation
                        // are not applied to them.
                        if (!string.IsNullOrEmpty(ib.Transform) && ib.TileMode == TileMode.Tile)
                        {
                            Matrix matrix = this.ParseMatrix(ib.Transform);
                            VBox = new RectangleF(VBox.X * matrix.Elements[0], VBox.Y * matrix.Elements[3], VBox.Width * matrix.Elements[0], VBox.Height * matrix.Elements[3]);
                            Viewbox = new RectangleF(Viewbox.X * matrix.Elements[0], Viewbox.Y * matrix.Elements[3], Viewbox.Width * matrix.Elements[0], Viewbox.Height * matrix.Elements[3]);
                            matrix.Dispose();
                        }
                        // The tiling brush covers the viewport, and its graphics are scaled
                        // viewport over viewbox. Tile mode draws the image into the viewport and
                        // fills the path. Other modes place the image at its own pixel size,
                        // offset by the viewbox origin, and fill the figure rectangle.
                        tmpbs = new PdfTilingBrush(VBox, this.page as PdfNewPage);
                        tmpbs.Graphics.ScaleTransform(VBox.Width / Viewbox.Width, VBox.Height / Viewbox.Height);
                        if (ib.TileMode == TileMode.Tile)
                        {
                            tmpbs.Graphics.DrawImage(png, VBox);
                            this.Canvas.DrawPath(tmpbs, figures);
                        }
                        else
                        {
                            VBox.X -= Viewbox.X;
                            VBox.Y -= Viewbox.Y;
                            VBox.Width = png.Width;
                            VBox.Height = png.Height;
                            tmpbs.Graphics.DrawImage(png, VBox);
                            this.Canvas.DrawRectangle(tmpbs, new RectangleF(figures.Points[0], imagesize));
                        }
                        // Clearing png stops the later image branch from drawing again. With
                        // TileMode None, png stays set and that branch stretches the image over
                        // the figure rectangle.
                        if (png != null)
                        {
                            png = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                fill = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml((path.PathFill.Item as SolidColorBrush).Color)));
            }
            else if (path.PathFill.Item is LinearGradientBrush)
            {
                fill = this.CreateLinearGradientBrush(path.PathFill.Item as LinearGradientBrush);
            }
            else if (path.PathFill.Item is RadialGradientBrush)
            {
                fill = this.CreateRadialGradientBrush(path.PathFill.Item as RadialGradientBrush);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                this.DrawVisualBrush(path.PathFill.Item as VisualBrush);
            }
        }

        // Path opacity is set on the canvas, so it affects everything drawn until the state saved
        // at the start is restored.
        if (path.Opacity < 1)
        {
            this.Canvas.SetTransparency((float)path.Opacity);
        }

        // The clip is set after pen and fill are chosen but before the path is drawn, and the
        // final restore removes it.
        if (path.Clip != null)
        {
            PdfPath clipPath = this.BuildPath(path.Clip);
            this.Canvas.SetClip(clipPath);
        }

        // Join and cap are mapped by enum member name, so Enum.Parse throws if a name has no match
        // in the PDF enum. The Triangle start cap is excluded from this mapping and keeps the
        // pen's default.
        if (pen != null)
        {
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));
        }
        if (pen != null && path.StrokeStartLineCap != LineCap.Triangle)
        {
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));
        }

        // Link bounds run from figure point 0 to point 2 and are scaled by the current matrix's x
        // and y factors. Example: points (10,10) and (60,40) with scale 2 give a rectangle at
        // (20,20) of 100 by 60.
        if (path.FixedPageNavigateUri != null)
        {
            if (this.currentMatrix == null)
            {
                this.currentMatrix = new Transform2();
            }
            SizeF linkSize = new SizeF((figures.Points[2].X - figures.Points[0].X) * this.currentMatrix.Matrix.Elements[0],
                (figures.Points[2].Y - figures.Points[0].Y) * this.currentMatrix.Matrix.Elements[3]);
            RectangleF linkBounds = new RectangleF(new PointF(figures.Points[0].X * this.currentMatrix.Matrix.Elements[0],
                figures.Points[0].Y * this.currentMatrix.Matrix.Elements[3]), linkSize);

            // Targets without the checked text become URI annotations; targets with it become
            // named-destination goto actions. Both get a transparent color and go into the
            // collection of a PdfNewPage or a PdfPageWidget.
            if (path.FixedPageNavigateUri.IndexOf(PdfNamedAction.DecryptString("", 10)) < 0)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(linkBounds);
                uriAnnotation.Uri = path.FixedPageNavigateUri;
                uriAnnotation.Color = new PdfRGBColor(Color.Transparent);
                if (this.page is PdfNewPage)
                {
                    (this.page as PdfNewPage).Annotations.Add(uriAnnotation);
                }
                else
                {
                    (this.page as PdfPageWidget).AnnotationsWidget.Add(uriAnnotation);
                }
            }
            else
            {
                // The destination name is the text starting one character past where the checked
                // text was first found.
                string destinationName = path.FixedPageNavigateUri.Substring(path.FixedPageNavigateUri.IndexOf(PdfNamedAction.DecryptString("", 10)) + 1);
                PdfGotoNameAction gotoAction = new PdfGotoNameAction(destinationName);
                PdfActionAnnotation actionAnnotation = new PdfActionAnnotation(linkBounds, gotoAction);
                actionAnnotation.Color = new PdfRGBColor(Color.Transparent);
                actionAnnotation.Flags = PdfAnnotationFlags.Default;
                if (this.page is PdfNewPage)
                {
                    (this.page as PdfNewPage).Annotations.Add(actionAnnotation);
                }
                else
                {
                    (this.page as PdfPageWidget).AnnotationsWidget.Add(actionAnnotation);
                }
            }
        }
        else if (path.PathFill != null && path.PathFill.Item is ImageBrush && png != null && figures.PointCount > 0)
        {
            // An image fill that is still pending is stretched over the figure rectangle, and the
            // outline is stroked afterwards so it lies on top.
            this.Canvas.DrawImage(png, new RectangleF(figures.Points[0], imagesize));
            if (pen != null)
            {
                this.Canvas.DrawPath(pen, figures);
            }
        }
        else if (pen != null || figures.PointCount > 2)
        {
            // Drawn when there is a pen or more than two points; a null pen gives a fill alone,
            // and a null fill gives a stroke alone.
            this.Canvas.DrawPath(pen, fill, figures);
        }

        // A named path registers a destination at its first point in the document's names
        // dictionary, which is what named goto actions elsewhere resolve to.
        if (path.Name != null && path.Name != "" && figures.PointCount > 0)
        {
            PdfDestination destination = new PdfDestination(this.page, new PointF(figures.Points[0].X, figures.Points[0].Y));
            PdfDictionary names = this.page.Document.Catalog.GetNamesDictionary();
            names.ᜀ(new sprិ(path.Name), (PdfObject)new spr᳸((sprᷦ)destination));
        }

        // Undoes the transforms, transparency and clip this path set, including those applied
        // directly by image and visual brushes.
        this.Canvas.Restore(graphicsState);

        // Gradient fills are disposed after the state restore, once the path has been drawn.
        if (fill is PdfGradientBrush)
        {
            ((PdfGradientBrush)fill).Dispose();
        }
    }

    /// <summary>
    /// Nothing is saved here: the brush transform and tile clip go onto the canvas and are undone
    /// by the caller's restore. Brushes whose key equals the checked text are skipped.
    /// </summary>
    private void DrawVisualBrush(VisualBrush brush)
    {
        if (brush.Key != null && brush.Key == PdfNamedAction.DecryptString("", 14))
        {
            return;
        }
        if (brush.Transform != null)
        {
            this.ApplyRenderTransform(brush.Transform);
        }

        object obj = null;
        // The tile translation and viewbox clip are set before the visual is found, so the
        // visual's content is drawn already offset and clipped.
        this.DrawVisualTile(brush);

        // The visual comes from the child element when present; otherwise a Visual attribute
        // containing "g_id_" is looked up as a resource.
        if (brush.VisualBrushVisual != null)
        {
            obj = brush.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(brush.Visual) && brush.Visual.Contains("g_id_"))
        {
            obj = this.FindResource(brush.Visual);
        }

        if (obj == null)
        {
            return;
        }
        // A canvas visual recurses through DrawCanvas, so its children become the current canvas's
        // contents for resource lookups while they draw.
        if (obj is Canvas)
        {
            this.DrawCanvas(obj as Canvas);
            return;
        }
        if (obj is Glyphs)
        {
            this.DrawGlyphs(obj as Glyphs);
            return;
        }
        if (obj is Path)
        {
            this.DrawPath3(obj as Path);
        }
    }

    /// <summary>
    /// Start and end points are parsed as "x,y" and converted to points. Stops are normalized by
    /// GetGradientStops, and the brush is made from the first and last colors, after which a color
    /// blend with every stop replaces that two-color ramp. At least one gradient stop is required,
    /// since the normalizing step reads the first offset.
    /// </summary>
    private PdfLinearGradientBrush CreateLinearGradientBrush(LinearGradientBrush brush)
    {
        PointF point;
        //value given in format "0,1"
        PathDataReader reader = new PathDataReader(brush.StartPoint);
        reader.ᜀ(out point);
        PointF startPoint = new PointF(this.ToPoints(point.X), this.ToPoints(point.Y));

        reader = new PathDataReader(brush.EndPoint);
        reader.ᜀ(out point);
        PointF endPoint = new PointF(this.ToPoints(point.X), this.ToPoints(point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        this.GetGradientStops(brush.LinearGradientBrushGradientStops, out offsets, out colors);

        // Offsets are boxed floats and are turned into a float array through an invariant-culture
        // string round trip.
        float[] pp = new float[offsets.Count];
        int ppi = 0;
        foreach (object o in offsets)
        {
            pp[ppi] = ParseFloat(Convert.ToString(o, CultureInfo.InvariantCulture));
            ppi++;
        }

        PdfLinearGradientBrush SBrush = new PdfLinearGradientBrush(startPoint, endPoint, colors[0], colors[colors.Count - 1]);

        // Pad extends the gradient beyond both ends; Repeat and Reflect both map to no extension.
        switch (brush.SpreadMethod)
        {
            case SpreadMethod.Repeat:
                SBrush.Extend = PdfExtend.None;
                break;
            case SpreadMethod.Pad:
                SBrush.Extend = PdfExtend.Both;
                break;
            case SpreadMethod.Reflect:
                SBrush.Extend = PdfExtend.None;
                break;
        }

        PdfColorBlend pp2 = new PdfColorBlend(SBrush);
        pp2.Positions = pp;
        pp2.Colors = colors.ToArray();
        SBrush.InterpolationColors = pp2;

        return SBrush;
    }

    /// <summary>
    /// Radii, gradient origin and centre are converted to points and passed with the first and last
    /// stop colors, then the color blend replaces that two-color ramp. Stop normalization and
    /// spread mapping match the linear brush.
    /// </summary>
    private PdfRadialGradientBrush CreateRadialGradientBrush(RadialGradientBrush brush)
    {
        float radiusX = this.ToPoints(brush.RadiusX);
        float radiusY = this.ToPoints(brush.RadiusY);

        PointF point;
        PathDataReader reader = new PathDataReader(brush.GradientOrigin);
        reader.ᜀ(out point);
        PointF gradOrigin = new PointF(this.ToPoints(point.X), this.ToPoints(point.Y));

        reader = new PathDataReader(brush.Center);
        reader.ᜀ(out point);
        PointF centre = new PointF(this.ToPoints(point.X), this.ToPoints(point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        this.GetGradientStops(brush.RadialGradientBrushGradientStops, out offsets, out colors);

        float[] pp = new float[offsets.Count];
        int ppi = 0;
        foreach (object o in offsets)
        {
            pp[ppi] = ParseFloat(Convert.ToString(o, CultureInfo.InvariantCulture));
            ppi++;
        }

        PdfRadialGradientBrush PrgBrush = new PdfRadialGradientBrush(centre, radiusX, gradOrigin, radiusY, colors[0], colors[colors.Count - 1]);

        switch (brush.SpreadMethod)
        {
            case SpreadMethod.Repeat:
                PrgBrush.Extend = PdfExtend.None;
                break;
            case SpreadMethod.Pad:
                PrgBrush.Extend = PdfExtend.Both;
                break;
            case SpreadMethod.Reflect:
                PrgBrush.Extend = PdfExtend.None;
                break;
        }

        PdfColorBlend pp2 = new PdfColorBlend(PrgBrush);
        pp2.Positions = pp;
        pp2.Colors = colors.ToArray();
        PrgBrush.InterpolationColors = pp2;

        return PrgBrush;
    }

    /// <summary>
    /// Returns false as soon as one figure has IsFilled false. A missing geometry or figure list
    /// counts as filled.
    /// </summary>
    private bool AreFiguresFilled(LanvoDex.Exporting.XPS.Schema.PathGeometry Geometry)
    {
        if (Geometry == null || Geometry.PathFigure == null)
            return true;
        PathFigure[] pathFigures = Geometry.PathFigure;
        for (int i = 0; i < pathFigures.Length; i++)
        {
            PathFigure pathFigure = pathFigures[i];
            if (!pathFigure.IsFilled)
            {
                return pathFigure.IsFilled;
            }
        }
        return true;
    }

    /// <summary>
    /// A Figures string takes priority and is parsed by BuildPath. Otherwise figure elements are
    /// turned into one GraphicsPath from polyline, arc and poly-Bézier segments, and quadratic
    /// segments add nothing. Null geometry or no figures returns null, which DrawPath3 treats as
    /// nothing to draw.
    /// </summary>
    private PdfPath BuildGeometryPath(LanvoDex.Exporting.XPS.Schema.PathGeometry Geometry)
    {
        PdfPath resultPath = null;
        if (Geometry == null)
        {
            return resultPath;
        }
        if (Geometry.Figures != null)
        {
            return this.BuildPath(Geometry.Figures);
        }
        if (Geometry.PathFigure == null)
        {
            return resultPath;
        }

        PathFigure[] myFigures = Geometry.PathFigure;
        GraphicsPath myPath = new GraphicsPath();

        for (int pathFig = 0; pathFig < myFigures.Length; pathFig++)
        {
            PathFigure myFig = myFigures[pathFig];
            // Start point and segment points are parsed as comma pairs and converted to points.
            PointF startPoint = this.ParsePoint(myFig.StartPoint);
            PointF curPoint = startPoint;
            object[] pathItems = myFig.Items;

            for (int pItem = 0; pItem < pathItems.Length; pItem++)
            {
                object item = pathItems[pItem];
                if (item is PolyLineSegment)
                {
                    PolyLineSegment pl = item as PolyLineSegment;
                    // Polyline points are space separated, each "x,y", and each point draws a line
                    // from the current point.
                    string[] lineStr = pl.Points.Split(new char[] { ' ' });
                    foreach (string ppp1 in lineStr)
                    {
                        PointF temp = this.ParsePoint(ppp1);
                        myPath.AddLine(curPoint, temp);
                        curPoint = temp;
                    }
                }
                else if (item is LanvoDex.Exporting.XPS.Schema.ArcSegment)
                {
                    LanvoDex.Exporting.XPS.Schema.ArcSegment arc = item as LanvoDex.Exporting.XPS.Schema.ArcSegment;
                    PointF endPoint = this.ParsePoint(arc.Point);
                    PointF size = this.ParsePoint(arc.Size);
                    // Counterclockwise becomes true, matching the sweep argument BuildPath passes.
                    bool sweepDirection = arc.SweepDirection == SweepDirection.Counterclockwise;

                    // Three or more points are curves. Exactly two points, start and end only,
                    // happen when the arc degenerates and no curve was made, and they become a
                    // straight line. Segments with IsStroked false still move the current point.
                    List<PointF> BezierPoints = this.CreateArcPoints(curPoint, endPoint, size.X, size.Y, (double)(float)arc.RotationAngle, arc.IsLargeArc, sweepDirection);
                    if (BezierPoints.Count == 0)
                    {
                        if (arc.IsStroked)
                        {
                            myPath.AddLine(curPoint, endPoint);
                        }
                        curPoint = endPoint;
                    }
                    else if (BezierPoints.Count > 2)
                    {
                        if (arc.IsStroked)
                        {
                            myPath.AddBeziers(BezierPoints.ToArray());
                        }
                        curPoint = BezierPoints[BezierPoints.Count - 1];
                        BezierPoints.Clear();
                    }
                    else if (BezierPoints.Count == 2)
                    {
                        if (arc.IsStroked)
                        {
                            myPath.AddLine(curPoint, endPoint);
                        }
                        curPoint = endPoint;
                        BezierPoints.Clear();
                    }
                }
                else if (item is PolyQuadraticBezierSegment)
                {
                }
                else if (item is PolyBezierSegment)
                {
                    PolyBezierSegment pb = item as PolyBezierSegment;
                    List<PointF> pBezierControl = new List<PointF>();
                    string[] pois = pb.Points.Split(new char[] { ' ' });

                    // The figure start is used when the current point equals PointF.Empty; the
                    // parsed points then follow as Bézier control and end points.
                    pBezierControl.Add(curPoint != PointF.Empty ? curPoint : startPoint);
                    foreach (string ppp in pois)
                    {
                        pBezierControl.Add(this.ParsePoint(ppp));
                    }

                    if (pb.IsStroked)
                    {
                        myPath.AddBeziers(pBezierControl.ToArray());
                    }

                    curPoint = pBezierControl[pBezierControl.Count - 1];
                    pBezierControl.Clear();
                }
            }

            // Each figure is ended with StartFigure so the next figure does not join it, and
            // closed figures are closed first.
            if (myFig.IsClosed)
            {
                myPath.CloseFigure();
                myPath.StartFigure();
            }
            else
            {
                myPath.StartFigure();
            }
            curPoint = PointF.Empty;
        }

        // Unlike BuildPath, open figures stay open here. An empty geometry gives an empty PdfPath,
        // and the GraphicsPath is disposed after its points are copied.
        if (myPath.PointCount > 0)
        {
            resultPath = new PdfPath(myPath.PathPoints, myPath.PathTypes);
            resultPath.FillMode = myPath.FillMode == FillMode.Alternate ? PdfFillMode.Alternate : PdfFillMode.Winding;
        }
        else if (resultPath == null)
        {
            resultPath = new PdfPath();
        }
        myPath.Dispose();
        return resultPath;
    }

    /// <summary>
    /// Expects "x,y"; text without a comma fails on the second index, and text that cannot be
    /// parsed yields 0 through ParseFloat.
    /// </summary>
    private PointF ParsePoint(String Values)
    {
        String[] StringPoints = Values.Split(new char[] { ',' });
        PointF p = new PointF(ParseFloat(StringPoints[0]), ParseFloat(StringPoints[1]));
        return this.ToPoints(p);
    }

    /// <summary>
    /// Expects "x,y,width,height"; all four values are converted to points.
    /// </summary>
    private RectangleF ParseRect(String Values)
    {
        String[] StringRects = Values.Split(new char[] { ',' });
        PointF p = new PointF(ParseFloat(StringRects[0]), ParseFloat(StringRects[1]));
        PointF size = new PointF(ParseFloat(StringRects[2]), ParseFloat(StringRects[3]));

        p = this.ToPoints(p);
        size = this.ToPoints(size);

        SizeF sizef = new SizeF(size.X, size.Y);
        return new RectangleF(p, sizef);
    }

    /// <summary>
    /// Builds offset and color lists kept in parallel and sorted by offset. A first stop at an
    /// offset is inserted in order, and a second stop at the same offset is kept after it for a
    /// hard edge. A third or later stop replaces the later of the pair. Then stops are clamped to
    /// 0..1. Example: 0.2 red and 0.8 blue become 0 red, 0.2 red, 0.8 blue, 1 blue.
    /// </summary>
    private void GetGradientStops(GradientStop[] brush, out List<object> gSOffsets, out List<PdfRGBColor> gSColors)
    {
        gSOffsets = new List<object>();
        gSColors = new List<PdfRGBColor>();
        float tempOffset = -1.0f;
        PdfRGBColor tempColor = PdfRGBColor.Empty;

        foreach (GradientStop b in brush)
        {
            tempOffset = (float)(b.Offset);
            tempColor = new PdfRGBColor(this.ParseColor(b.Color));

            // Boxed floats compare by value, so the first and last positions show whether the
            // offset is new, has one copy or already has two.
            int tempOffsetIndex = gSOffsets.IndexOf(tempOffset);
            int tempOffsetMax = gSOffsets.LastIndexOf(tempOffset);

            if (tempOffsetIndex == -1)
            {
                gSOffsets.Add(tempOffset);
                gSOffsets.Sort();
                tempOffsetIndex = gSOffsets.IndexOf(tempOffset);
                // The color is inserted at the offset's index after sorting so both lists stay
                // aligned.
                gSColors.Insert(tempOffsetIndex, tempColor);
            }
            else if (tempOffsetIndex == tempOffsetMax)
            {
                gSOffsets.Add(tempOffset);
                gSOffsets.Sort();
                tempOffsetMax = gSOffsets.LastIndexOf(tempOffset);
                gSColors.Insert(tempOffsetMax, tempColor);
            }
            else
            {
                tempOffsetMax = gSOffsets.LastIndexOf(tempOffset);
                gSOffsets.RemoveAt(tempOffsetMax);
                gSColors.RemoveAt(tempOffsetMax);

                gSOffsets.Insert(tempOffsetMax, tempOffset);
                gSColors.Insert(tempOffsetMax, tempColor);
            }
        }

        // With no stop at 0, the first color is copied to 0 when every offset is positive. If
        // stops straddle 0, the negative ones go and a color halfway between the last negative and
        // first positive is put at 0. Example: -0.5 red and 0.5 blue give a mid color at 0.
        if (!gSOffsets.Contains(0f))
        {
            if ((float)gSOffsets[0] > 0)
            {
                PdfRGBColor firstColor = gSColors[0];
                gSOffsets.Insert(0, 0f);
                gSColors.Insert(0, firstColor);
            }

            object gradLastNegative = gSOffsets.FindLast(IsNegative);
            object gradFirstPositive = gSOffsets.Find(IsPositive);
            if (gradLastNegative != null && gradFirstPositive != null)
            {
                PdfRGBColor color = PdfBlendBase.InterpolateColor(0.5, gSColors[gSOffsets.IndexOf(gradLastNegative)], gSColors[gSOffsets.IndexOf(gradFirstPositive)], PdfColorSpace.RGB);
                while (gradLastNegative != null)
                {
                    int index = gSOffsets.IndexOf(gradLastNegative);
                    gSOffsets.RemoveAt(index);
                    gSColors.RemoveAt(index);
                    gradLastNegative = gSOffsets.Find(IsNegative);
                }
                gSOffsets.Insert(0, 0f);
                gSColors.Insert(0, color);
            }

            // When only negative offsets were present, they are removed and the last color is
            // placed at 0.
            gradLastNegative = gSOffsets.FindLast(IsNegative);
            gradFirstPositive = gSOffsets.Find(IsPositive);
            if (gradLastNegative != null && gradFirstPositive == null)
            {
                PdfRGBColor color = gSColors[gSColors.Count - 1];
                while (gradLastNegative != null)
                {
                    int index = gSOffsets.IndexOf(gradLastNegative);
                    gSOffsets.RemoveAt(index);
                    gSColors.RemoveAt(index);
                    gradLastNegative = gSOffsets.Find(IsNegative);
                }
                gSOffsets.Insert(0, 0f);
                gSColors.Insert(0, color);
            }
        }

        // The same clamping at the top end: pad with the last color, blend halfway across 1, or,
        // when every offset is above 1, use the first color at 1.
        if (!gSOffsets.Contains(1f))
        {
            if ((float)gSOffsets[gSOffsets.Count - 1] < 1)
            {
                PdfRGBColor lastColor = gSColors[gSColors.Count - 1];
                gSOffsets.Add(1f);
                gSColors.Add(lastColor);
            }

            object gradLastBelowOne = gSOffsets.FindLast(IsLessThanOne);
            object gradFirstAboveOne = gSOffsets.Find(IsGreaterThanOne);
            if (gradFirstAboveOne != null && gradLastBelowOne != null)
            {
                PdfRGBColor color = PdfBlendBase.InterpolateColor(0.5, gSColors[gSOffsets.IndexOf(gradLastBelowOne)], gSColors[gSOffsets.IndexOf(gradFirstAboveOne)], PdfColorSpace.RGB);
                while (gradFirstAboveOne != null)
                {
                    int index = gSOffsets.IndexOf(gradFirstAboveOne);
                    gSOffsets.RemoveAt(index);
                    gSColors.RemoveAt(index);
                    gradFirstAboveOne = gSOffsets.Find(IsGreaterThanOne);
                }
                gSOffsets.Add(1f);
                gSColors.Add(color);
            }

            gradLastBelowOne = gSOffsets.FindLast(IsLessThanOne);
            gradFirstAboveOne = gSOffsets.Find(IsGreaterThanOne);
            if (gradFirstAboveOne != null && gradLastBelowOne == null)
            {
                PdfRGBColor color = gSColors[0];
                while (gradFirstAboveOne != null)
                {
                    int index = gSOffsets.IndexOf(gradFirstAboveOne);
                    gSOffsets.RemoveAt(index);
                    gSColors.RemoveAt(index);
                    gradFirstAboveOne = gSOffsets.Find(IsGreaterThanOne);
                }
                gSOffsets.Add(1f);
                gSColors.Add(color);
            }
        }
    }

    /// <summary>
    /// The predicates unbox to float, so every offset stored in the list, including the padded 0
    /// and 1, is a float.
    /// </summary>
    private static bool IsNegative(object offset)
    {
        float st = (float)offset;
        if (st < 0)
            return true;
        return false;
    }

    private static bool IsPositive(object offset)
    {
        float st = (float)offset;
        if (st > 0)
            return true;
        return false;
    }

    private static bool IsLessThanOne(object offset)
    {
        float st = (float)offset;
        if (st < 1)
            return true;
        return false;
    }

    private static bool IsGreaterThanOne(object offset)
    {
        float st = (float)offset;
        if (st > 1)
            return true;
        return false;
    }

    /// <summary>
    /// Braces and the checked prefix are stripped from the reference to get the key. The current
    /// canvas is searched first, then its enclosing canvases up the chain DrawCanvas records, then
    /// the fixed page; the first match wins and null means not found.
    /// </summary>
    private object FindResource(string data)
    {
        object resultObj = null;
        object[] allResources = null;

        data = data.Trim(new char[] { '{', '}' }).Replace(PdfNamedAction.DecryptString("筍䕲敖敲摥閻", 2), string.Empty);

        this.page.Section.Parent.IndexOf(this.page.Section);

        // Find resource within canvas.
        if (this.currentCanvas != null)
        {
            allResources = this.GetResourceItems(this.currentCanvas.CanvasResources);
            resultObj = this.FindResourceByKey(allResources, data);
        }

        //Find resource within canvas parents.
        if (this.currentCanvas != null && resultObj == null)
        {
            Canvas canvas = this.currentCanvas;
            // Walks the chain of canvases DrawCanvas links through ᜑ, stopping at the first
            // dictionary that has the key.
            while (canvas.ᜑ != null)
            {
                canvas = canvas.ᜑ as Canvas;
                allResources = this.GetResourceItems(canvas.CanvasResources);
                resultObj = this.FindResourceByKey(allResources, data);
                if (resultObj != null)
                {
                    break;
                }
            }
        }

        // Find resource within FixedPage.
        if (resultObj == null && this.fixedPage.FixedPageResources != null)
        {
            allResources = this.GetResourceItems(this.fixedPage.FixedPageResources);
            resultObj = this.FindResourceByKey(allResources, data);
        }

        return resultObj;
    }

    /// <summary>
    /// Returns the item array of the resource dictionary, or null when there are no resources. A
    /// dictionary that only names a Source is loaded from the document cache or from its part, then
    /// written back so later lookups skip loading.
    /// </summary>
    private object[] GetResourceItems(Resources resources)
    {
        ResourceDictionary mergedDict = null;
        string mergedDictName;
        Stream mergedDictStream;

        if (resources != null)
        {
            mergedDict = resources.ResourceDictionary;

            if (mergedDict != null && mergedDict.Items == null && mergedDict.Source != null && mergedDict.Source != string.Empty)
            {
                if (this.document.ResourceDictionaries.ContainsKey(mergedDict.Source))
                {
                    mergedDict = this.document.ResourceDictionaries[mergedDict.Source];
                    resources.ResourceDictionary = mergedDict;
                }
                else
                {
                    mergedDictName = mergedDict.Source;
                    mergedDictStream = this.document.OpenStreamForName(mergedDict.Source);
                    using (mergedDictStream)
                    {
                        using (StreamReader reader = new StreamReader(mergedDictStream))
                        {
                            // Deserializes with DTDs ignored and no XML resolver, so external
                            // references in the part are not followed.
                            XmlReaderSettings settings = new XmlReaderSettings();
                            settings.DtdProcessing = DtdProcessing.Ignore;
                            settings.XmlResolver = null;
                            XmlSerializer serial = new XmlSerializer(typeof(ResourceDictionary));
                            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                            {
                                mergedDict = (ResourceDictionary)serial.Deserialize(xmlReader);
                            }
                            resources.ResourceDictionary = mergedDict;
                            // The loaded dictionary is cached by source name on the document, so
                            // other resources naming the same source reuse it.
                            this.document.ResourceDictionaries[mergedDictName] = mergedDict;
                        }
                    }
                }
            }

            if (resources.ResourceDictionary != null)
            {
                return resources.ResourceDictionary.Items;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans items in order and returns the first whose key matches. Image, visual, linear and
    /// radial brushes come back wrapped in a Brush through Item, while path geometries and matrix
    /// transforms come back as they are. Null or empty input returns null.
    /// </summary>
    private object FindResourceByKey(object[] AllResources, string resource)
    {
        object resource1 = null;
        Brush resource2 = new Brush();
        new LanvoDex.Exporting.XPS.Schema.PathGeometry();

        if (AllResources == null || AllResources.Length <= 0)
            return resource1;
        for (int i = 0; i < AllResources.Length; i++)
        {
            resource1 = AllResources[i];
            if (resource1 is ImageBrush && (resource1 as ImageBrush).Key == resource)
            {
                resource2.Item = resource1;
                return resource2;
            }
            else if (resource1 is VisualBrush && (resource1 as VisualBrush).Key == resource)
            {
                resource2.Item = resource1;
                return resource2;
            }
            else if (resource1 is LinearGradientBrush && (resource1 as LinearGradientBrush).Key == resource)
            {
                resource2.Item = resource1;
                return resource2;
            }
            else if (resource1 is RadialGradientBrush && (resource1 as RadialGradientBrush).Key == resource)
            {
                resource2.Item = resource1;
                return resource2;
            }
            else if (resource1 is LanvoDex.Exporting.XPS.Schema.PathGeometry && (resource1 as LanvoDex.Exporting.XPS.Schema.PathGeometry).Key == resource)
            {
                return resource1 as LanvoDex.Exporting.XPS.Schema.PathGeometry;
            }
            else if (resource1 is LanvoDex.Exporting.XPS.Schema.MatrixTransform && (resource1 as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Key == resource)
            {
                return resource1 as LanvoDex.Exporting.XPS.Schema.MatrixTransform;
            }
        }
        return null;
    }

    /// <summary>
    /// Saves state, applies this canvas's transform and clip, and links it to the enclosing canvas
    /// before making it current. Children are drawn in document order, and an unknown child type
    /// throws NotImplementedException naming the type. The enclosing canvas and state are then
    /// restored.
    /// </summary>
    public void DrawCanvas(Canvas visual)
    {
        PdfGraphicsState pdfState = this.Canvas.Save();
        // ApplyCanvasState runs before this canvas becomes current, so resource references in its
        // transform or clip are looked up starting from the enclosing canvas.
        this.ApplyCanvasState(visual);

        if (this.currentCanvas != null)
        {
            visual.ᜑ = this.currentCanvas;
        }
        this.currentCanvas = visual;

        if (visual.Items != null)
        {
            object[] visualElements = visual.Items;
            for (int i = 0; i < visualElements.Length; i++)
            {
                object token = visualElements[i];

                if (token is Canvas)
                {
                    this.DrawCanvas((Canvas)token);
                }
                else if (token is Path)
                {
                    Path visualPath = (Path)token;
                    // A path at full opacity takes the canvas opacity when that lies strictly
                    // between 0 and 1, and the Path object itself keeps the changed value.
                    if (visualPath.Opacity == 1 && this.currentCanvas.Opacity > 0 && this.currentCanvas.Opacity < 1)
                    {
                        visualPath.Opacity = this.currentCanvas.Opacity;
                    }
                    this.DrawPath3(visualPath);
                }
                else if (token is Glyphs)
                {
                    this.DrawGlyphs((Glyphs)token);
                }
                else
                {
                    throw new NotImplementedException(token.GetType().ToString());
                }
            }
        }

        // Restore previous canvas and graphic state.
        this.currentCanvas = (Canvas)this.currentCanvas.ᜑ;
        this.Canvas.Restore(pdfState);
    }

    /// <summary>
    /// Do initializing task for the given canvas. This method should always be called
    /// before process the components inside this given canvas.
    /// </summary>
    /// <param name="visual"></param>
    public void ApplyCanvasState(Canvas visual)
    {
        // The element transform is applied before the attribute transform, and both are multiplied
        // onto the canvas. A named destination at the clip's first point is registered, and a
        // canvas without a clip gets no destination.
        if (visual == null)
        {
            throw new ArgumentNullException("visual");
        }

        if (visual.CanvasRenderTransform != null)
        {
            this.ApplyRenderTransform(visual.CanvasRenderTransform.MatrixTransform.Matrix);
        }
        if (visual.RenderTransform != null)
        {
            this.ApplyRenderTransform(visual.RenderTransform);
        }

        // For each <Canvas> element, check if there is a clip range 
        // defined and apply the clip.
        if (visual.Clip != null)
        {
            PdfPath visualRange = this.BuildPath(visual.Clip);
            this.Canvas.SetClip(visualRange);

            // Create a new named destination (anchor) for this canvas.
            if (visual.Name != null && visual.Name != "" && visualRange.PointCount > 0)
            {
                PdfDestination destination = new PdfDestination(this.page, new PointF(visualRange.Points[0].X, visualRange.Points[0].Y));
                PdfDictionary names = this.page.Document.Catalog.GetNamesDictionary();
                names.ᜀ(new sprិ(visual.Name), (PdfObject)new spr᳸((sprᷦ)destination));
            }
        }
    }

    /// <summary>
    /// Parses the matrix, passes it through ToPdfMatrix and applies it; unlike
    /// ApplyRenderTransform, it changes neither Canvas.Matrix nor currentMatrix.
    /// </summary>
    public void DrawWithMatrix(string matrix, PdfCanvas invoker)
    {
        Matrix sPdfMatrix = this.ParseMatrix(matrix);
        Transform2 pdfMatrix = this.ToPdfMatrix(sPdfMatrix);
        this.Canvas.ApplyMatrix(pdfMatrix);
        sPdfMatrix.Dispose();
    }

    /// <summary>
    /// A transform that names a resource is resolved through FindResource to its MatrixTransform.
    /// The matrix is wrapped by ToPdfMatrix, multiplied into the canvas matrix, applied to the
    /// canvas and kept as currentMatrix.
    /// </summary>
    public void ApplyRenderTransform(string origin)
    {
        Matrix canvasMatrix = null;
        Transform2 cMatrix;

        if (origin.Contains(PdfNamedAction.DecryptString("筍䕲敖敲摥閻", 17)))
        {
            canvasMatrix = this.ParseMatrix((this.FindResource(origin) as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Matrix);
        }
        else
        {
            canvasMatrix = this.ParseMatrix(origin);
        }

        cMatrix = this.ToPdfMatrix(canvasMatrix);
        this.Canvas.Matrix.Multiply(cMatrix);
        this.Canvas.ApplyMatrix(cMatrix);
        this.currentMatrix = cMatrix;
        canvasMatrix.Dispose();
    }

    /// <summary>
    /// With a non-empty Viewbox, the canvas moves by minus the viewbox origin, plus the viewport's
    /// y in the vertical direction, and is clipped to the viewbox. Example: viewbox at (10,20) and
    /// viewport y 5 move by (-10, -15).
    /// </summary>
    public void DrawVisualTile(VisualBrush brush)
    {
        if (brush.Viewbox != "")
        {
            RectangleF viewbox = this.ParseRect(brush.Viewbox);
            RectangleF viewport = this.ParseRect(brush.Viewport);
            Matrix visualMatrix = new Matrix(1, 0, 0, 1, -viewbox.X, -viewbox.Y + viewport.Y);

            Transform2 matr = this.ToPdfMatrix(visualMatrix);

            this.Canvas.Matrix.Multiply(matr);
            this.Canvas.ApplyMatrix(matr);
            this.Canvas.SetClip(viewbox);
            visualMatrix.Dispose();
        }
    }

    /// <summary>
    /// The parsed matrix is wrapped between two (1,-1) scalings; every XPS transform in this class
    /// passes through this before reaching the canvas.
    /// </summary>
    private Transform2 ToPdfMatrix(Matrix origin)
    {
        Transform2 matr = new Transform2();
        Transform2 Ymatr = new Transform2();
        Ymatr.Matrix = origin;
        matr.Scale(1, -1);
        matr.Multiply(Ymatr);
        matr.Scale(1, -1);
        return matr;
    }

    /// <summary>
    /// Expects six comma-separated values in the order m11, m12, m21, m22, dx, dy; fewer values
    /// fail on the missing index. The translation is converted to points, while scale and skew stay
    /// as read.
    /// </summary>
    private Matrix ParseMatrix(string strTransform)
    {
        if (strTransform == null)
        {
            throw new ArgumentNullException("strTransform");
        }

        float[] transformValues = new float[6];
        string[] unparsedTransformValues = strTransform.Split(this.separators);

        for (int i = 0; i < transformValues.Length; i++)
        {
            transformValues[i] = ParseFloat(unparsedTransformValues[i]);
        }

        Matrix result = new Matrix(transformValues[0], transformValues[1], transformValues[2], transformValues[3], this.ToPoints(transformValues[4]), this.ToPoints(transformValues[5]));

        return result;
    }

    /// <summary>
    /// Images are cached on the document by part path, so repeated references decode once. A new
    /// image is read through System.Drawing and wrapped as a PdfImage.
    /// </summary>
    private PdfImage GetImage(string path)
    {
        PdfImage pngImage = null;

        if (this.document.Images.ContainsKey(path))
        {
            pngImage = this.document.Images[path];
        }
        else
        {
            System.Drawing.Image img = System.Drawing.Image.FromStream(this.document.OpenPart(path));
            pngImage = PdfImage.FromImage(img);
            this.document.Images[path] = pngImage;
        }

        return pngImage;
    }

    /// <summary>
    /// 创建字体
    /// </summary>
    private PdfFontBase GetFont(Glyphs glyphs)
    {
        // The cache key is FontUri joined with the point size, so the same font at two sizes gives
        // two font objects. Example: "a.ttf" at 12 gives "a.ttf12". The font stream is cached once
        // by URI and rewound before reuse.
        PdfTrueTypeFont fontFamily = null;
        float fontSize = this.ToPoints(glyphs.FontRenderingEmSize);

        if (glyphs.UnicodeString != null)
        {
            PdfString.RequiresUnicode(glyphs.UnicodeString);
        }

        if (glyphs.FontUri != null)
        {
            if (this.document.TrueTypeFonts.ContainsKey(glyphs.FontUri + fontSize))
            {
                fontFamily = this.document.TrueTypeFonts[glyphs.FontUri + fontSize];
                return fontFamily;
            }

            if (this.document.StreamsByName.ContainsKey(glyphs.FontUri))
            {
                // Earlier font construction read the cached stream, so it is rewound before a new
                // size is built from it.
                Stream mStream = (MemoryStream)this.document.StreamsByName[glyphs.FontUri];
                mStream.Position = 0;
                mStream.Position = 0;
                fontFamily = new PdfTrueTypeFont(mStream, fontSize);
                this.document.TrueTypeFonts.Add(glyphs.FontUri + fontSize, fontFamily);
                return fontFamily;
            }

            // First use of a font URI opens its stream and caches both the stream and the sized
            // font.
            Stream fontStream = (MemoryStream)this.document.OpenFontStream(glyphs.FontUri);
            fontStream.Position = 0;
            fontStream.Position = 0;
            fontFamily = new PdfTrueTypeFont(fontStream, fontSize);
            this.document.StreamsByName.Add(glyphs.FontUri, fontStream);
            this.document.TrueTypeFonts.Add(glyphs.FontUri + fontSize, fontFamily);
            return fontFamily;
        }

        //Get a font from installed fonts 
        if (glyphs.DeviceFontName != null)
        {
            // A device font is created from installed fonts with style from the simulations and is
            // not cached. With neither FontUri nor DeviceFontName the result is null, which
            // DrawGlyphs cannot use.
            System.Drawing.Font systemFont = new System.Drawing.Font(glyphs.DeviceFontName, fontSize, this.ToFontStyle(glyphs.StyleSimulations));
            fontFamily = new PdfTrueTypeFont(systemFont, true);
        }

        return fontFamily;
    }

    /// <summary>
    /// A null name returns null. A resource reference resolves to a solid, linear or radial brush
    /// and defaults to transparent for other kinds. Other text is passed straight to
    /// ColorTranslator.FromHtml, not ParseColor.
    /// </summary>
    private PdfBrush GetBrush(string brushName)
    {
        PdfBrush brush = null;
        Brush resource;

        if (brushName == null)
        {
            return null;
        }

        if (brushName.Contains(PdfNamedAction.DecryptString("筍䕲敖敲摥閻", 12)))
        {
            brush = PdfBrushes.Transparent;
            resource = this.FindResource(brushName) as Brush;

            if (resource.Item is SolidColorBrush)
            {
                brush = new PdfSolidBrush(new PdfRGBColor(this.ParseColor((resource.Item as SolidColorBrush).Color)));
            }
            else if (resource.Item is LinearGradientBrush)
            {
                brush = this.CreateLinearGradientBrush(resource.Item as LinearGradientBrush);
            }
            else if (resource.Item is RadialGradientBrush)
            {
                brush = this.CreateRadialGradientBrush(resource.Item as RadialGradientBrush);
            }

            return brush;
        }

        return new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(brushName)));
    }

    /// <summary>
    /// Maps each simulation to the matching System.Drawing style; None and other values stay
    /// Regular.
    /// </summary>
    private FontStyle ToFontStyle(StyleSimulations style)
    {
        FontStyle fontStyle = FontStyle.Regular;
        switch (style)
        {
            case StyleSimulations.BoldSimulation:
                fontStyle = FontStyle.Bold;
                break;
            case StyleSimulations.BoldItalicSimulation:
                fontStyle = FontStyle.Bold | FontStyle.Italic;
                break;
            case StyleSimulations.ItalicSimulation:
                fontStyle = FontStyle.Italic;
                break;
        }

        return fontStyle;
    }

    /// <summary>
    /// XPS lengths are treated as pixels and converted to points by the shared converter.
    /// </summary>
    private float ToPoints(double value)
    {
        return this.unitConvertor.ConvertFromPixels((float)value, PdfGraphicsUnit.Point);
    }

    private PointF ToPoints(PointF value)
    {
        return new PointF(this.ToPoints(value.X), this.ToPoints(value.Y));
    }

    /// <summary>
    /// The checked prefix is removed and the rest is split on commas. With four values the first is
    /// alpha; with three, alpha is 1. Each value in 0..1 is scaled by 256, except exactly 1, which
    /// maps to 255. Example: "0.5,1,0,0" gives alpha 128 and red 255. Values above 1 overflow 255,
    /// and FromArgb rejects them. Other text goes to ColorTranslator.FromHtml.
    /// </summary>
    private Color ParseColor(string a)
    {
        Color color = Color.Empty;

        string cleaned = a.Replace(PdfNamedAction.DecryptString("筍䕲敖敲摥閻", 7), string.Empty);
        string[] cxxx = cleaned.Split(new char[] { ',' });
        if (cxxx != null && cxxx.Length > 1)
        {
            int i = 0;
            double[] argb = new double[4];
            argb[0] = cxxx.Length == 4 ? ParseDouble(cxxx[i++]) : 1.0;
            argb[1] = ParseDouble(cxxx[i++]);
            argb[2] = ParseDouble(cxxx[i++]);
            argb[3] = ParseDouble(cxxx[i++]);

            double hh = (argb[0] == 1 ? 255 : (argb[0] * 256));
            int r = (int)hh;
            hh = (argb[1] == 1 ? 255 : (argb[1] * 256));
            int g = (int)hh;
            hh = (argb[2] == 1 ? 255 : (argb[2] * 256));
            int b = (int)hh;
            hh = (argb[3] == 1 ? 255 : (argb[3] * 256));
            int bb = (int)hh;
            // The first value read, held in r, is passed as the alpha argument of FromArgb.
            color = Color.FromArgb(r, g, b, bb);
        }
        else
        {
            color = ColorTranslator.FromHtml(a);
        }

        return color;
    }

    /// <summary>
    /// Parses with the invariant culture so commas are never read as decimal marks; text TryParse
    /// rejects, including null, yields 0.
    /// </summary>
    internal static float ParseFloat(string value)
    {
        float result = 0;

        if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            result = float.Parse(value, CultureInfo.InvariantCulture);
        }

        return result;
    }

    /// <summary>
    /// Same as ParseFloat but for double precision, and rejected text gives 0.
    /// </summary>
    internal static double ParseDouble(string value)
    {
        double result = 0;

        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            result = double.Parse(value, CultureInfo.InvariantCulture);
        }

        return result;
    }

    /// <summary>
    /// Drops references only and disposes nothing; after this the page, canvas and document are
    /// null, so no further drawing can be done.
    /// </summary>
    public void Dispose()
    {
        fixedPage = null;
        page = null;
        document = null;
        pdfCanvas = null;
        unitConvertor = null;
    }
}
