/*
 * Turns parsed page content into GDI+ drawing on the renderer's shared graphics object, which
 * holds the current path, current point, colours and matrices. PrintPage positions and rotates the
 * page on the output surface before anything is drawn. Path operators (move, line, curve,
 * rectangle) add to the current path with the y axis negated, and the paint and stroke methods
 * then draw that path. RenderFont walks the content operators to push text through TrueType font
 * resources into a FontCache, and recurses into named resources through a child ContentRenderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;

using LanvoDex;
using LanvoDex.Actions;

internal partial class ContentRenderer
{
    /// <summary>
    /// Sets up the graphics transform for one page by first placing the page for its rotation and
    /// scaling mode, then shifting by the page bounds origin. For example, with FitSize, a clip
    /// Right of 600, a ScaledWidth of 500, a clip Bottom of 800 and a ScaledHeight of 700, the
    /// translation is (50, 750): the page is centred horizontally, and its origin sits 50 units
    /// above the bottom edge.
    /// </summary>
    internal void PrintPage(PageImageRenderer pageRenderer, PdfPrintPageScaling scaling)
    {
        PdfPageRotateAngle rotateAngle = pageRenderer.Rotation();
        float x = 0;
        float y = 0;
        switch (rotateAngle)
        {
            case PdfPageRotateAngle.RotateAngle0:
                {
                    if (scaling == PdfPrintPageScaling.FitSize
                        || scaling == PdfPrintPageScaling.ShrinkOversized)
                    {////Horizontal _ Vertical
                        graphics.TranslateTransform((graphics.VisibleClipBounds.Right - pageRenderer.ScaledWidth()) / 2,
                                graphics.VisibleClipBounds.Bottom - ((graphics.VisibleClipBounds.Bottom - pageRenderer.ScaledHeight())) / 2
                        );
                    }
                    else if (scaling == PdfPrintPageScaling.CustomSacle || scaling == PdfPrintPageScaling.ActualSize)
                    {
                        // For actual-size or custom scaling the origin moves down by the page
                        // height, or only to the bottom of the clip when the page is taller than
                        // the visible area.
                        if (pageRenderer.ScaledHeight() < graphics.VisibleClipBounds.Bottom)
                        {
                            graphics.TranslateTransform(0, pageRenderer.ScaledHeight());
                        }
                        else
                        {
                            graphics.TranslateTransform(0, graphics.VisibleClipBounds.Bottom);
                        }
                    }
                }
                break;
            // Rotated pages are only translated and rotated, and the scaling mode is not
            // consulted.
            case PdfPageRotateAngle.RotateAngle90:
                {
                    graphics.TranslateTransform(0, 0);
                    graphics.RotateTransform(90);
                }
                break;
            case PdfPageRotateAngle.RotateAngle180:
                {
                    graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0);
                    graphics.RotateTransform(180);
                }
                break;
            case PdfPageRotateAngle.RotateAngle270:
                {
                    graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                    graphics.RotateTransform(270);
                }
                break;
        }
        RectangleF view = pageRenderer.GetBounds();
        // When the bounds start at X 0 and Top 0, there is no offset to apply, so the method
        // returns after the rotation step.
        if (view.X == 0)
        {
            view = pageRenderer.GetBounds();
            if (view.Top == 0)
            {
                return;
            }
        }
        view = pageRenderer.GetBounds();
        x = view.X;
        view = pageRenderer.GetBounds();
        y = view.Y;
        view = pageRenderer.GetBounds();
        // A negative height or width means the rectangle extends back from its origin, so the far
        // edge is used as the offset; for example Y 100 with Height -100 gives an offset of 0.
        if (view.Height < 0)
        {
            view = pageRenderer.GetBounds();
            y = y + view.Height;
        }
        view = pageRenderer.GetBounds();
        if (view.Width < 0)
        {
            view = pageRenderer.GetBounds();
            x = x + view.Width;
        }
        if (x != 0 || y != 0)
        {
            // X is negated and Y is not, because page y values are drawn negated elsewhere in this
            // renderer.
            graphics.TranslateTransform((-x), y);
        }
    }

    /// <summary>
    /// Adds a cubic Bezier from the current point, using the first two operand pairs as control
    /// points and the third pair as the end point, and then makes that end point current.
    /// </summary>
    void CurveTo(string[] operands)
    {
        CurrentPath().AddBezier(new PointF(Center().X, Center().Y),
            new PointF(float.Parse(operands[0]), -float.Parse(operands[1])),
            new PointF(float.Parse(operands[2]), -float.Parse(operands[3])),
            new PointF(float.Parse(operands[4]), -float.Parse(operands[5])));
        SetCurrentPoint(new PointF(float.Parse(operands[4]), -float.Parse(operands[5])));
    }
    /// <summary>
    /// The first control point is the current point itself, so only the second control point and
    /// the end point come from the operands.
    /// </summary>
    void CurveToCurrentStart(string[] operands)
    {
        CurrentPath().AddBezier(new PointF(Center().X, Center().Y),
            new PointF(Center().X, Center().Y),
            new PointF(float.Parse(operands[0]), -float.Parse(operands[1])),
            new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
        SetCurrentPoint(new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
    }
    /// <summary>
    /// The second control point is repeated as the end point, so the curve runs from the current
    /// point, with the first operand pair as its only distinct control point.
    /// </summary>
    void CurveToQuad(string[] operands)
    {
        CurrentPath().AddBezier(new PointF(Center().X, Center().Y),
            new PointF(float.Parse(operands[0]), -float.Parse(operands[1])),
            new PointF(float.Parse(operands[2]), -float.Parse(operands[3])),
            new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
        SetCurrentPoint(new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
    }
    /// <summary>
    /// Draws a straight segment from the current point. With four operands, the first pair is first
    /// handed to ExecuteOperator as a move, so the segment then runs from that point to the second
    /// pair.
    /// </summary>
    void LineTo(string[] operands)
    {
        if (operands.Length == 4)
        {
            var test = new string[] { operands[0], operands[1] };
            {
                ExecuteOperator(test);
            }
            // A failure to add the segment is ignored, and the current point still moves to the
            // target. Later segments therefore continue from where this one should have ended.
            try
            {
                GraphicsPath graphicsPath = CurrentPath();
                PointF pointF = Center();
                float x = pointF.X;
                PointF pointF2 = Center();
                graphicsPath.AddLine(x, pointF2.Y, float.Parse(operands[2]), -float.Parse(operands[3]));
            }
            catch
            {
            }
            SetCurrentPoint(new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
            return;
        }
        try
        {
            CurrentPath().AddLine(Center().X, Center().Y, float.Parse(operands[0]), -float.Parse(operands[1]));
        }
        catch
        {
        }
        SetCurrentPoint(new PointF(float.Parse(operands[0]), -float.Parse(operands[1])));
    }
    /// <summary>
    /// Begins a new figure in the current path, creating the path when none exists. With two
    /// operands, the pair becomes the current point. With three, the last two are used and the
    /// first is skipped. With four, a line is drawn to the first pair and the second pair becomes
    /// current. The four-operand call into LineTo passes only two operands, so the two methods do
    /// not loop back into each other.
    /// </summary>
    void ExecuteOperator(string[] operands)
    {
        if (operands.Length == 4)
        {
            LineTo(new string[] { operands[0], operands[1] });
        }
        if (CurrentPath() == null)
        {
            SetCurrentPath(new GraphicsPath());
        }
        CurrentPath().StartFigure();
        if (operands.Length == 3)
        {
            SetCurrentPoint(new PointF(float.Parse(operands[1]), -float.Parse(operands[2])));
        }
        if (operands.Length == 2)
        {
            SetCurrentPoint(new PointF(float.Parse(operands[0]), -float.Parse(operands[1])));
        }
        if (operands.Length == 4)
        {
            SetCurrentPoint(new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
        }
    }

    /// <summary>
    /// Returns null when any link from the page to its document is missing, so callers must accept
    /// a null cache.
    /// </summary>
    internal FontCache GetFontCache()
    {
        if (page == null)
        {
            return null;
        }
        if (page.Page() == null)
        {
            return null;
        }
        if (page.Page().Document == null)
        {
            return null;
        }
        return page.Page().Document.DocumentFontCache;
    }

    internal void RenderFontCache()
    {
        RenderFont(GetFontCache());
    }

    /// <summary>
    /// Runs through the content operators and feeds the text shown under TrueType fonts into the
    /// font cache. The invariant culture is set for the duration so that float.Parse and ToString
    /// use a '.' decimal separator whatever the thread's locale is.
    /// </summary>
    internal void RenderFont(FontCache fontCache)
    {
        var oldCulture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        const byte c = 10;
        if (contentElements != null)
        {
            // Saves font keys on one operator and restores them on another. A restore with nothing
            // saved is skipped, so unbalanced content cannot empty the stack.
            Stack<String> q = new Stack<string>();
            IEnumerator op = contentElements.GetEnumerator();
            try
            {
                while (op.MoveNext())
                {
                    ContentOperator xs = (ContentOperator)op.Current;
                    if (xs.OperatorName() == PdfNamedAction.b("", c))
                    {
                        ShowTextOperands(xs.Operands());
                        continue;
                    }
                    if (xs.OperatorName() == PdfNamedAction.b("", c))
                    {
                        q.Push(GetCurrentFontKey());
                        continue;
                    }
                    if (xs.OperatorName() == PdfNamedAction.b("", c))
                    {
                        if (q.Count > 0)
                        {
                            RestoreFontKey(q.Pop());
                        }
                        continue;
                    }
                    // Any operator outside the three text operators checked here is skipped,
                    // except the one that names a resource, which leads into the nested content.
                    if (xs.OperatorName() != PdfNamedAction.b("", c)
                        && xs.OperatorName() != PdfNamedAction.b("", c)
                        && xs.OperatorName() != PdfNamedAction.b("", c))
                    {
                        if (xs.OperatorName() == PdfNamedAction.b("", c))
                        {
                            RenderNamedResource(xs.Operands(), fontCache);
                        }
                        continue;
                    }
                    // Text is skipped when neither the plain font key nor the suffixed font name
                    // is among the resources.
                    if (!resources.Contains(GetCurrentFontKey())
                        && !resources.Contains(currentFontName + PdfNamedAction.b("", c)))
                    {
                        continue;
                    }
                    String opValue = String.Join("", xs.Operands());
                    FontResource res = null;
                    // The suffixed resource is preferred when it exists; otherwise the plain font
                    // key is looked up.
                    if (!resources.Contains(currentFontName + PdfNamedAction.b("", c)))
                        res = resources.GetResource(GetCurrentFontKey()) as FontResource;
                    else
                        res = resources.GetResource(GetCurrentFontKey() + PdfNamedAction.b("", c)) as FontResource;
                    // Only TrueType fonts that yield a render descriptor take part; every other
                    // font is skipped.
                    if (res == null || !res.IsTrueType())
                    {
                        continue;
                    }
                    FontDescriptor descriptor = res.FontData.GetRenderTTFont();
                    if (descriptor == null)
                    {
                        continue;
                    }
                    List<EntryInfo> ctrlRawValue = res.GetEntries(this, xs.OperatorName(), opValue);
                    res.SetFontCache(fontCache);
                    foreach (EntryInfo item in ctrlRawValue)
                    {
                        // Encoded entries are converted from their raw value, while plain entries
                        // are mapped before conversion. In both cases the mapped result is what
                        // gets rendered.
                        if (item.IsEncoded)
                        {
                            String opValue2 = res.ConvertText(item.Value, string.Empty, true);
                            res.RenderText(res.MapText(opValue2), item.Value, fontCache);
                        }
                        else
                        {
                            String opValue3 = res.ConvertText(res.MapText(item.Value), string.Empty, true);
                            res.RenderText(res.MapText(opValue3), res.MapText(item.Value), fontCache);
                        }
                    }
                }
            }
            finally
            {
                // The enumerator is disposed even when rendering throws, because a non-generic
                // IEnumerator does not do this by itself.
                IDisposable enumerator = op as IDisposable;
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }
        Thread.CurrentThread.CurrentCulture = oldCulture;
    }
    /// <summary>
    /// Opens a named resource such as a form or pattern and collects its fonts. It strips the
    /// leading '/', returns when the resource is unknown, and wraps a bare dictionary in a
    /// ContentElement. It then runs a child renderer over the resource's own content with the same
    /// font cache.
    /// </summary>
    void RenderNamedResource(string[] operands, FontCache fontCache)
    {
        string text = operands[0].Replace("/", "");
        ContentElement resFrmPattern = null;
        if (!resources.Contains(text))
        {
            return;
        }
        resFrmPattern = resources.GetResource(text) as ContentElement;
        if (resFrmPattern == null)
        {
            resFrmPattern = new ContentElement(resources.GetResource(text) as PdfDictionary, text);
        }
        resFrmPattern.SetPage(GetPageRenderer().Page());
        ResourceDictionary2 resCache = resFrmPattern.GetResources(resources);
        ResourceDictionary2 resEcd = ContentElement.BuildResources(resFrmPattern.GetDictionary(), resFrmPattern.GetResourceName());
        // One set of resources built from the element's dictionary is merged with the page
        // resources for the child to use. A second set, built separately and left unmerged,
        // becomes the child's parent resources.
        resEcd.Merge(GetPageRenderer().Resources());
        ResourceDictionary2 parentRes = ContentElement.BuildResources(resFrmPattern.GetDictionary(), resFrmPattern.GetResourceName());
        ContentRenderer rtr = new ContentRenderer(resCache, resEcd, GetPageRenderer());
        rtr.parentResources = parentRes;
        rtr.Opacity(true);
        rtr.RenderFont(fontCache);
    }

    /// <summary>
    /// Strokes the given path and then fills it, using the current stroke colour, line width and
    /// tint. Whether anything is painted depends on CurrentPath being non-null, even though the
    /// path that is drawn is the parameter.
    /// </summary>
    void PaintPath(FillMode fillMode, GraphicsPath path, bool stroke)
    {
        Pen pen = new Pen(StrokeColor());
        pen.Width = lineWidth2;
        SolidBrush brush = new SolidBrush(Tint());
        if (CurrentPath() != null)
        {
            try
            {
                path.FillMode = fillMode;
                if (stroke)
                {
                    GetGraphics().DrawPath(pen, path);
                }
                GetGraphics().FillPath(brush, path);
            }
            catch
            {
            }
        }
        pen.Dispose();
        brush.Dispose();
    }
    /// <summary>
    /// Moves the current matrix by (tx, ty) when a text matrix exists. With setLeading, the leading
    /// is also set to -ty, so a move of (0, -12) gives a leading of 12.
    /// </summary>
    void ApplyTranslate(string[] operands, bool setLeading)
    {
        float num = float.Parse(operands[0]);
        float num2 = float.Parse(operands[1]);
        if (setLeading)
        {
            SetTextLeading(-num2);
        }
        if (textMatrix != null)
        {
            currentMatrix = textMatrix;
            currentMatrix.Translate(num, num2);
        }
        SetCurrentMatrix(currentMatrix);
    }
    /// <summary>
    /// Moves to the next text line by translating by the negated leading, without changing the
    /// leading.
    /// </summary>
    void SetTextRise()
    {
        string[] array = new string[2];
        array[0] = PdfNamedAction.b("", 8);
        array[1] = (-TextLeading()).ToString();
        ApplyTranslate(array, false);
    }
    /// <summary>
    /// Stores the crop box with y negated to match the drawing space; width and height are kept as
    /// given.
    /// </summary>
    void SetBoundingRect(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float y = -float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = float.Parse(operands[3]);
        cropBox = new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Adds a closed rectangle figure with both y and height negated. For example, (10, 20, 30, 40)
    /// gives the corners (10,-20), (40,-20), (40,-60) and (10,-60), and the current point is left
    /// at (10,-20).
    /// </summary>
    void AppendRectangle(string[] operands)
    {
        float num = float.Parse(operands[0]);
        float num2 = -float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = -float.Parse(operands[3]);
        SetCurrentPoint(new PointF(num, num2));
        CurrentPath().StartFigure();
        CurrentPath().AddLine(num, num2, num + width, num2);
        CurrentPath().AddLine(num + width, num2, num + width, num2 + height);
        CurrentPath().AddLine(num + width, num2 + height, num, num2 + height);
        CurrentPath().CloseFigure();
        SetCurrentPoint(new PointF(num, num2));
    }

    /// <summary>
    /// Intersects the existing clip with a rectangle whose y values are negated, so the clip can
    /// only shrink.
    /// </summary>
    internal void ClipRectangle(float left, float top, float right, float bottom)
    {
        top = -top;
        bottom = -bottom;
        GraphicsPath path = new GraphicsPath();
        path.StartFigure();
        path.AddLine(left, top, right, top);
        path.AddLine(right, top, right, bottom);
        path.AddLine(right, bottom, left, bottom);
        path.CloseFigure();
        GetGraphics().SetClip(path, CombineMode.Intersect);
    }
    /// <summary>
    /// Strokes the current path with the pen settings currently in effect, then resets the path
    /// whether or not the drawing succeeded.
    /// </summary>
    void StrokePath2(FillMode fillMode)
    {
        Pen pen = new Pen(StrokeColor());
        pen.Width = lineWidth2;
        pen.StartCap = lineCap;
        pen.EndCap = lineCap;
        pen.LineJoin = lineJoin;
        pen.MiterLimit = miterLimit;
        if (dashArray != null)
        {
            ApplyDashPattern(pen);
        }
        if (CurrentPath() != null)
        {
            try
            {
                if (CurrentPath().PointCount != 0)
                {
                    // A path with two points and empty bounds is a zero-length line, which
                    // DrawPath would not show. Instead, a filled circle with the pen width as its
                    // diameter is drawn at the first point, so the dot stays visible.
                    if (CurrentPath().GetBounds() == RectangleF.Empty && CurrentPath().PointCount == 2)
                    {
                        var pathPoints = CurrentPath().PathPoints;
                        Rectangle n = new Rectangle(Convert.ToInt32(pathPoints[0].X), Convert.ToInt32(pathPoints[0].Y), Convert.ToInt32(pen.Width), Convert.ToInt32(pen.Width));
                        SolidBrush solidBrush = new SolidBrush(pen.Color);
                        try
                        {
                            GetGraphics().FillEllipse(solidBrush, n);
                        }
                        finally
                        {
                            solidBrush.Dispose();
                        }
                    }
                    else
                    {
                        GraphicsPath graphicsPath = CurrentPath();
                        graphicsPath.FillMode = fillMode;
                        GetGraphics().DrawPath(pen, graphicsPath);
                    }
                }
            }
            catch (Exception)
            {
            }
            CurrentPath().Reset();
        }
        pen.Dispose();
    }
    /// <summary>
    /// Applies a dash pattern only when the parsed dash array is non-null; otherwise the pen keeps
    /// a solid line.
    /// </summary>
    void ApplyDashPattern(Pen pen)
    {
        float[] array = null;
        float lineGapWidth = 0f;
        ParseDashArray(ref array, ref lineGapWidth);
        if (array != null)
        {
            ApplyDashPattern(array, lineGapWidth, pen);
        }
    }
}
