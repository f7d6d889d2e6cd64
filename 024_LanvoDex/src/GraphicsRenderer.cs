/*
 * Sets up page transforms on a Graphics surface, builds GraphicsPath figures from string operands,
 * and walks a list of content operations to fill a font cache. RenderPage and RenderScaledPage
 * translate and rotate the surface for the page rotation, then shift it by the page bounds origin.
 * The path helpers share the current point and path through GetCurrentPoint/SetCurrentPoint and
 * GetPath/SetPath, and they negate every y operand so that the page transforms can place y = 0 at
 * the bottom. ProcessContent sets the thread culture to invariant while it parses, and
 * ApplyNamedAction makes it recurse through a new nested renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    /// <summary>
    /// Rotates the surface for the page rotation, then offsets it by the bounds origin. With no
    /// rotation, the origin moves to the clip bottom, so negated y values rise from the bottom
    /// edge. For example, with a clip bottom of 842, a point stored as y = -100 is drawn at 742.
    /// </summary>
    internal void RenderPage(DocumentContext context)
    {
        PdfPageRotateAngle rotation = context.GetRotation();
        switch (rotation)
        {
            case PdfPageRotateAngle.RotateAngle0:
                graphics.TranslateTransform(0, graphics.VisibleClipBounds.Bottom);
                break;
            case PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform(0, 0);
                graphics.RotateTransform(90);
                break;
            case PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0);
                graphics.RotateTransform(180);
                break;
            case PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                graphics.RotateTransform(270);
                break;
        }

        RectangleF bounds = context.GetBounds();
        // A negative height or width marks a flipped rectangle, so its far edge becomes the
        // origin. For example, Y = 800 and Height = -800 give valueY = 0. X is subtracted but Y is
        // added because stored y values are negated, which puts the bounds origin at 0.
        if (bounds.X != 0 || bounds.Top != 0)
        {
            float valueX = bounds.X;
            float valueY = bounds.Y;
            if (bounds.Height < 0)
            {
                valueY += bounds.Height;
            }
            if (bounds.Width < 0)
            {
                valueX += bounds.Width;
            }
            if (valueX != 0 || valueY != 0)
            {
                graphics.TranslateTransform(-valueX, valueY);
            }
        }
    }

    /// <summary>
    /// Works like RenderPage, except that with no rotation the translation depends on the scaling
    /// mode; other scaling values add no translation.
    /// </summary>
    internal void RenderScaledPage(DocumentContext context, PdfPrintPageScaling scaling)
    {
        PdfPageRotateAngle rotation = context.GetRotation();
        switch (rotation)
        {
            case PdfPageRotateAngle.RotateAngle0:
                switch (scaling)
                {
                    case PdfPrintPageScaling.FitSize:
                    case PdfPrintPageScaling.ShrinkOversized:
                        // Centres the page in the clip. For example, with clip right 600 and width
                        // 500, x = 50; with clip bottom 800 and height 700, y = 800 - 50 = 750, so
                        // the page spans 50 to 750.
                        graphics.TranslateTransform(
                            (graphics.VisibleClipBounds.Right - context.GetWidth()) / 2,
                            graphics.VisibleClipBounds.Bottom -
                            (graphics.VisibleClipBounds.Bottom - context.GetHeight()) / 2);
                        break;
                    case PdfPrintPageScaling.ActualSize:
                    case PdfPrintPageScaling.CustomSacle:
                        // Translating by the page height puts the page top (y = -height) at the
                        // clip top. A page taller than the clip is instead anchored at the clip
                        // bottom.
                        if (context.GetHeight() < graphics.VisibleClipBounds.Bottom)
                        {
                            graphics.TranslateTransform(0, context.GetHeight());
                        }
                        else
                        {
                            graphics.TranslateTransform(0, graphics.VisibleClipBounds.Bottom);
                        }
                        break;
                }
                break;
            case PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform(0, 0);
                graphics.RotateTransform(90);
                break;
            case PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0);
                graphics.RotateTransform(180);
                break;
            case PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                graphics.RotateTransform(270);
                break;
        }

        RectangleF bounds = context.GetBounds();
        if (bounds.X != 0 || bounds.Top != 0)
        {
            float valueX = bounds.X;
            float valueY = bounds.Y;
            if (bounds.Height < 0)
            {
                valueY += bounds.Height;
            }
            if (bounds.Width < 0)
            {
                valueX += bounds.Width;
            }
            if (valueX != 0 || valueY != 0)
            {
                graphics.TranslateTransform(-valueX, valueY);
            }
        }
    }

    /// <summary>
    /// Reads six operands as two control points and an end point, and adds a cubic Bezier from the
    /// current point; the end point becomes the new current point. float.Parse throws if there are
    /// fewer than six operands.
    /// </summary>
    private void AddCurveSegment(string[] strArray)
    {
        PointF point = new PointF(GetCurrentPoint().X, GetCurrentPoint().Y);
        PointF point2 = new PointF(float.Parse(strArray[0]), -float.Parse(strArray[1]));
        PointF point3 = new PointF(float.Parse(strArray[2]), -float.Parse(strArray[3]));
        PointF point4 = new PointF(float.Parse(strArray[4]), -float.Parse(strArray[5]));
        GetPath().AddBezier(point, point2, point3, point4);
        SetCurrentPoint(new PointF(float.Parse(strArray[4]), -float.Parse(strArray[5])));
    }

    /// <summary>
    /// The first control point is the current point; the four operands give the second control
    /// point and the end point.
    /// </summary>
    private void AddSmoothCurve(string[] strArray)
    {
        PointF point = new PointF(GetCurrentPoint().X, GetCurrentPoint().Y);
        PointF point2 = new PointF(GetCurrentPoint().X, GetCurrentPoint().Y);
        PointF point3 = new PointF(float.Parse(strArray[0]), -float.Parse(strArray[1]));
        PointF point4 = new PointF(float.Parse(strArray[2]), -float.Parse(strArray[3]));
        GetPath().AddBezier(point, point2, point3, point4);
        SetCurrentPoint(point4);
    }

    /// <summary>
    /// The operands give the first control point and the end point, which also serves as the second
    /// control point.
    /// </summary>
    private void AddCurveFromArgs(string[] strArray)
    {
        PointF point = new PointF(GetCurrentPoint().X, GetCurrentPoint().Y);
        PointF point2 = new PointF(float.Parse(strArray[0]), -float.Parse(strArray[1]));
        PointF point3 = new PointF(float.Parse(strArray[2]), -float.Parse(strArray[3]));
        PointF point4 = new PointF(float.Parse(strArray[2]), -float.Parse(strArray[3]));
        GetPath().AddBezier(point, point2, point3, point4);
        SetCurrentPoint(point4);
    }

    /// <summary>
    /// With four operands, the first pair starts a new figure through ParseSegmentCommand, and a
    /// line is then drawn to the second pair. With two operands, the line starts at the current
    /// point. Exceptions from AddLine are swallowed, but the current point still moves, so later
    /// segments continue from the intended position.
    /// </summary>
    private void AddLineSegment(string[] strArray)
    {
        if (strArray.Length == 4)
        {
            string[] strs = new string[2];
            strs[0] = strArray[0];
            strs[1] = strArray[1];
            ParseSegmentCommand(strs);
            try
            {
                GetPath().AddLine(GetCurrentPoint().X, GetCurrentPoint().Y, float.Parse(strArray[2]), -float.Parse(strArray[3]));
            }
            catch
            {
            }
            SetCurrentPoint(new PointF(float.Parse(strArray[2]), -float.Parse(strArray[3])));
            return;
        }
        try
        {
            GetPath().AddLine(GetCurrentPoint().X, GetCurrentPoint().Y, float.Parse(strArray[0]), -float.Parse(strArray[1]));
        }
        catch
        {
        }
        SetCurrentPoint(new PointF(float.Parse(strArray[0]), -float.Parse(strArray[1])));
    }

    /// <summary>
    /// Starts a new figure, creating the path when none exists. With three operands, the first is
    /// ignored. With four, a line to the first pair is added before the figure starts, and the
    /// current point then moves to the second pair. The mutual calls with AddLineSegment stop
    /// because each side passes a two-element array.
    /// </summary>
    private void ParseSegmentCommand(string[] strArray)
    {
        if (strArray.Length == 4)
        {
            string[] strs = new string[2];
            strs[0] = strArray[0];
            strs[1] = strArray[1];
            AddLineSegment(strs);
        }
        if (GetPath() == null)
        {
            SetPath(new GraphicsPath());
        }
        GetPath().StartFigure();
        if (strArray.Length == 3)
        {
            SetCurrentPoint(new PointF(float.Parse(strArray[1]), -float.Parse(strArray[2])));
        }
        if (strArray.Length == 2)
        {
            SetCurrentPoint(new PointF(float.Parse(strArray[0]), -float.Parse(strArray[1])));
        }
        if (strArray.Length == 4)
        {
            SetCurrentPoint(new PointF(float.Parse(strArray[2]), -float.Parse(strArray[3])));
        }
    }

    /// <summary>
    /// Returns null if any link from the document to its page, and from the page to its document,
    /// is missing.
    /// </summary>
    internal FontCacheTable FontCache
    {
        get
        {
            if (Document == null || Document.GetPage() == null || Document.GetPage().Document == null)
            {
                return null;
            }
            return Document.GetPage().Document.DocumentFontCache;
        }
    }

    internal void RenderWithFontCache()
    {
        ProcessContent(FontCache);
    }

    /// <summary>
    /// Dispatches each operation by comparing its operator with names from DecryptString under key
    /// 14. The branches update the text rise, push or restore the font name, map text through font
    /// parsers, or recurse into a named resource.
    /// </summary>
    internal void ProcessContent(FontCacheTable fontCache)
    {
        int stringKey = 14;
        // Under the invariant culture, float.Parse in the helpers reads '.' as the decimal point
        // whatever the user locale; the saved culture is restored at the end.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        if (contentElements != null)
        {
            Stack<string> fontNames = new Stack<string>();
            foreach (ContentOperation operation in contentElements)
            {
                string name = operation.GetOperator();
                if (name == PdfNamedAction.DecryptString("", stringKey))
                {
                    SetTextRiseOperand(operation.GetOperands());
                }
                else if (name == PdfNamedAction.DecryptString("", stringKey))
                {
                    fontNames.Push(GetCurrentFontName());
                }
                else if (name == PdfNamedAction.DecryptString("", stringKey))
                {
                    // A pop with an empty stack is ignored, so unbalanced restores keep the
                    // current font.
                    if (fontNames.Count > 0)
                    {
                        SetCurrentFontName(fontNames.Pop());
                    }
                }
                else if (name == PdfNamedAction.DecryptString("", stringKey)
                    || name == PdfNamedAction.DecryptString("", stringKey)
                    || name == PdfNamedAction.DecryptString("", stringKey))
                {
                    // Skips the operation unless the resources hold the current font name, either
                    // alone or with the decoded suffix; the suffixed entry wins below.
                    if (!resources.Contains(GetCurrentFontName())
                        && !resources.Contains(string.Concat(currentFontName, PdfNamedAction.DecryptString("", stringKey))))
                    {
                        continue;
                    }
                    // The operands are joined with no separator into one text string.
                    string text = string.Join("", operation.GetOperands());
                    TextOperandParser parser;
                    if (resources.Contains(string.Concat(currentFontName, PdfNamedAction.DecryptString("", stringKey))))
                    {
                        parser = resources.GetItem(string.Concat(GetCurrentFontName(), PdfNamedAction.DecryptString("", stringKey))) as TextOperandParser;
                    }
                    else
                    {
                        parser = resources.GetItem(GetCurrentFontName()) as TextOperandParser;
                    }
                    // Skips text whose parser is missing or not loaded, or whose parser has no
                    // render font.
                    if (parser == null || !parser.GetIsLoaded())
                    {
                        continue;
                    }
                    IFontFace renderFont = parser.FontViewer.GetRenderTTFont();
                    if (renderFont == null)
                    {
                        continue;
                    }
                    List<FontEntry> items = parser.SplitOperand(this, operation.GetOperator(), text);
                    // Font metrics go into the cache before the split items are mapped into it.
                    parser.CopyFontMetrics(fontCache);
                    foreach (FontEntry item in items)
                    {
                        // Subset entries are normalized from the raw tag; other entries first pass
                        // through ReplaceSpecialSequence.
                        if (item.IsSubset)
                        {
                            string normalized = parser.NormalizeOperand(item.SubsetTag, string.Empty, true);
                            parser.MapCharacters(parser.ReplaceSpecialSequence(normalized), item.SubsetTag, fontCache);
                        }
                        else
                        {
                            string normalized = parser.NormalizeOperand(parser.ReplaceSpecialSequence(item.SubsetTag), string.Empty, true);
                            parser.MapCharacters(parser.ReplaceSpecialSequence(normalized), parser.ReplaceSpecialSequence(item.SubsetTag), fontCache);
                        }
                    }
                }
                else if (name == PdfNamedAction.DecryptString("", stringKey))
                {
                    ApplyNamedAction(operation.GetOperands(), fontCache);
                }
            }
        }
        Thread.CurrentThread.CurrentCulture = culture;
    }

    /// <summary>
    /// Renders a named resource from the current resources with a nested renderer that shares the
    /// same font cache, so its mappings add to the caller's.
    /// </summary>
    private void ApplyNamedAction(string[] strArray, FontCacheTable fontCache)
    {
        int stringKey = 13;
        try
        {
            // Returns quietly when the stack runs low, which bounds recursion through resources
            // that reference each other.
            RuntimeHelpers.EnsureSufficientExecutionStack();
        }
        catch (InsufficientExecutionStackException)
        {
            return;
        }
        // Strips the string decoded under key 13 from the first operand to get the resource key.
        string name = strArray[0].Replace(PdfNamedAction.DecryptString("", stringKey), "");
        IContentElementList elements = null;
        if (!resources.Contains(name))
        {
            return;
        }
        ContentHelper helper = resources.GetItem(name) as ContentHelper;
        // If the resource is not already a ContentHelper, it is wrapped as a dictionary under its
        // name.
        if (helper == null)
        {
            helper = new ContentHelper(resources.GetItem(name) as PdfDictionary, name);
        }
        helper.Page = GetDocumentContext().GetPage();
        elements = helper.FindContentStream(resources);
        // Both resource sets are built from the same page and dictionary. Only the first is merged
        // with the context's resources and used for rendering; the unmerged copy is kept as
        // originalResources.
        ResourceDictionary2 pageResources = ContentHelper.BuildResources(helper.Page, helper.GetPageDictionary());
        pageResources.Merge(GetDocumentContext().GetResources());
        ResourceDictionary2 ownResources = ContentHelper.BuildResources(helper.Page, helper.GetPageDictionary());
        GraphicsRenderer renderer = new GraphicsRenderer(elements, pageResources, GetDocumentContext());
        renderer.originalResources = ownResources;
        renderer.SetIsNested(true);
        renderer.ProcessContent(fontCache);
    }

    /// <summary>
    /// 填充区域
    /// </summary>
    /// <param name="fillmode">填充模式</param>
    /// <param name="path">路径</param>
    /// <param name="isStroke">是否绘制轮廓</param>
    private void FillOrDrawPath(FillMode fillmode, GraphicsPath path, bool isStroke)
    {
        // The pen width comes from horizontalScale. The passed path is drawn only when a current
        // path exists.
        Pen pen = new Pen(GetStrokeColor());
        pen.Width = horizontalScale;
        SolidBrush solid = new SolidBrush(GetFillColor());
        if (GetPath() != null)
        {
            try
            {
                path.FillMode = fillmode;
                // The stroke is drawn before the fill, so the fill covers the inner half of the
                // stroke. Drawing errors are swallowed, and the pen and brush are disposed either
                // way.
                if (isStroke)
                {
                    GetRenderGraphics().DrawPath(pen, path);
                }
                GetRenderGraphics().FillPath(solid, path);
            }
            catch
            {
            }
        }
        pen.Dispose();
        solid.Dispose();
    }

    /// <summary>
    /// Treats two operands as a translation. When setLeading is set, the leading becomes -b. When
    /// textMatrix is null, the existing currentMatrix is passed on unchanged.
    /// </summary>
    private void ApplyTransform(string[] strArray, bool setLeading)
    {
        float a = float.Parse(strArray[0]);
        float b = float.Parse(strArray[1]);
        if (setLeading)
        {
            SetTextLeading(-b);
        }
        if (textMatrix != null)
        {
            currentMatrix = textMatrix;
            currentMatrix.Translate(a, b);
        }
        SetCurrentMatrix(currentMatrix);
    }

    /// <summary>
    /// Calls ApplyTransform without changing the leading: the second operand is the negated
    /// leading, so a leading of 12 yields "-12". ToString and the later float.Parse both use the
    /// current culture, so the value parses back the same.
    /// </summary>
    private void TranslateToPageOrigin()
    {
        int stringKey = 12;
        string[] strs = new string[2];
        strs[0] = PdfNamedAction.DecryptString("", stringKey);
        float b = -GetTextLeading();
        strs[1] = b.ToString();
        ApplyTransform(strs, false);
    }

    private void SetClipRectangle(string[] strArray)
    {
        // Only y is negated; width and height are stored as given in clipRectangle.
        float a1 = float.Parse(strArray[0]);
        float a2 = -float.Parse(strArray[1]);
        float a3 = float.Parse(strArray[2]);
        float a4 = float.Parse(strArray[3]);
        clipRectangle = new RectangleF(a1, a2, a3, a4);
    }

    /// <summary>
    /// Adds a closed four-sided figure and leaves the current point at its first corner. For
    /// example, 10 20 100 50 gives corners (10,-20), (110,-20), (110,-70) and (10,-70). A path must
    /// already exist.
    /// </summary>
    private void AddRectanglePath(string[] strArray)
    {
        float a1 = float.Parse(strArray[0]);
        float a2 = -float.Parse(strArray[1]);
        float a3 = float.Parse(strArray[2]);
        float a4 = -float.Parse(strArray[3]);
        SetCurrentPoint(new PointF(a1, a2));
        GetPath().StartFigure();
        GetPath().AddLine(a1, a2, a1 + a3, a2);
        GetPath().AddLine(a1 + a3, a2, a1 + a3, a2 + a4);
        GetPath().AddLine(a1 + a3, a2 + a4, a1, a2 + a4);
        GetPath().CloseFigure();
        SetCurrentPoint(new PointF(a1, a2));
    }
}
