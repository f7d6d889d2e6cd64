/*
 * Sets up the page transform for rendering and printing, and builds GDI+ paths from path operands.
 * It also walks the content elements to gather the font text into a font cache. The two Apply
 * methods move the origin for the page rotation and box offset, then store the result in
 * baseMatrix, so later text and path work starts from it. Path methods negate every y operand to
 * match that flipped origin. ProcessActions recurses through nested form objects via fresh
 * PageRenderer instances and passes along the chain of forms already open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    internal void ApplyPageRotation(PdfPage page)
    {
        // The rotation sets the orientation: angle 0 only moves the origin to the bottom of the
        // clip bounds, and the other angles rotate about a corner picked so the page stays inside
        // the visible area.
        switch (page.GetRotateAngle())
        {
            case PdfPageRotateAngle.RotateAngle0:
                graphics.TranslateTransform(0f, graphics.VisibleClipBounds.Bottom);
                break;
            case PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform(0f, 0f);
                graphics.RotateTransform(90f);
                break;
            case PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0f);
                graphics.RotateTransform(180f);
                break;
            case PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                graphics.RotateTransform(270f);
                break;
        }

        // The box offset is removed after the rotation, so it is applied in rotated coordinates.
        // For a box with X 10, Y 20, Width -5, Height -4 the offsets become 5 and 16, giving
        // TranslateTransform(-5, 16).
        RectangleF box = page.GetBox();
        if (box.X != 0f || box.Top != 0f)
        {
            float offsetX = box.X;
            float offsetY = box.Y;
            if (box.Height < 0f)
            {
                offsetY += box.Height;
            }
            if (box.Width < 0f)
            {
                offsetX += box.Width;
            }
            if (offsetX != 0f || offsetY != 0f)
            {
                graphics.TranslateTransform(-offsetX, offsetY);
            }
        }
        // The transform is kept as the reference that later drawing steps build on, so it must be
        // taken after every translate and rotate above.
        baseMatrix = graphics.Transform;
    }

    /// <summary>
    /// Same flow as ApplyPageRotation, except at angle 0 the vertical origin depends on the chosen
    /// print scaling; the box offset and stored baseMatrix are handled the same way.
    /// </summary>
    internal void ApplyPrintScaling(PdfPage page, PdfPrintPageScaling scaling)
    {
        switch (page.GetRotateAngle())
        {
            case PdfPageRotateAngle.RotateAngle0:
                switch (scaling)
                {
                    case PdfPrintPageScaling.FitSize:
                    case PdfPrintPageScaling.ShrinkOversized:
                    case PdfPrintPageScaling.CustomSacle:
                        // Moves the origin by whichever is smaller, page height or clip bottom:
                        // with a page height of 700 and a clip bottom of 800 the shift is 700.
                        if (page.GetHeight() < graphics.VisibleClipBounds.Bottom)
                        {
                            graphics.TranslateTransform(0f, page.GetHeight());
                        }
                        else
                        {
                            graphics.TranslateTransform(0f, graphics.VisibleClipBounds.Bottom);
                        }
                        break;
                    case PdfPrintPageScaling.ActualSize:
                        {
                            // ActualSize centres the page by replacing only the translation part
                            // of the current matrix. With a 600 by 800 clip and a 500 by 700 page,
                            // left is 50 and top is 800 - 100 / 2 = 750.
                            float left = (graphics.VisibleClipBounds.Right - page.GetWidth()) / 2f;
                            float top = graphics.VisibleClipBounds.Bottom - (graphics.VisibleClipBounds.Bottom - page.GetHeight()) / 2f;
                            Matrix centered = new Matrix(graphics.Transform.Elements[0], graphics.Transform.Elements[1], graphics.Transform.Elements[2], graphics.Transform.Elements[3], left, top);
                            graphics.Transform = centered;
                        }
                        break;
                }
                break;
            case PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform(0f, 0f);
                graphics.RotateTransform(90f);
                break;
            case PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0f);
                graphics.RotateTransform(180f);
                break;
            case PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                graphics.RotateTransform(270f);
                break;
        }

        RectangleF box = page.GetBox();
        if (box.X != 0f || box.Top != 0f)
        {
            float offsetX = box.X;
            float offsetY = box.Y;
            if (box.Height < 0f)
            {
                offsetY += box.Height;
            }
            if (box.Width < 0f)
            {
                offsetX += box.Width;
            }
            if (offsetX != 0f || offsetY != 0f)
            {
                graphics.TranslateTransform(-offsetX, offsetY);
            }
        }
        baseMatrix = graphics.Transform;
    }

    private void AddCurveSegment(string[] args)
    {
        // Cubic segment from the current point through two control points to the end point in
        // args[4] and args[5]. That end point becomes the new current point, so the next segment
        // joins it.
        GetCurrentPath().AddBezier(this.CurrentPoint, new PointF(Single.Parse(args[0]), -Single.Parse(args[1])), new PointF(Single.Parse(args[2]), -Single.Parse(args[3])), new PointF(Single.Parse(args[4]), -Single.Parse(args[5])));
        UpdateCurrentState(new PointF(Single.Parse(args[4]), -Single.Parse(args[5])));
    }

    private void AddSmoothCurveSegment(string[] args)
    {
        // The first control point is the current point itself, so only the second control point
        // and the end point come from the operands.
        GetCurrentPath().AddBezier(this.CurrentPoint, this.CurrentPoint, new PointF(Single.Parse(args[0]), -Single.Parse(args[1])), new PointF(Single.Parse(args[2]), -Single.Parse(args[3])));
        UpdateCurrentState(new PointF(Single.Parse(args[2]), -Single.Parse(args[3])));
    }

    private void AddCurveToSegment(string[] args)
    {
        // The second control point is repeated as the end point, so the curve uses four operands
        // and ends at args[2], args[3].
        GetCurrentPath().AddBezier(this.CurrentPoint, new PointF(Single.Parse(args[0]), -Single.Parse(args[1])), new PointF(Single.Parse(args[2]), -Single.Parse(args[3])), new PointF(Single.Parse(args[2]), -Single.Parse(args[3])));
        UpdateCurrentState(new PointF(Single.Parse(args[2]), -Single.Parse(args[3])));
    }

    private void AddLineSegment(string[] args)
    {
        // With four operands the first pair starts a new figure through AddPathCommands with two
        // operands, and the line then runs to the second pair. The two-operand call keeps this
        // from looping back here.
        if (args.Length == 4)
        {
            string[] dummyArgs = new string[] { args[0], args[1] };
            this.AddPathCommands(dummyArgs);
            try
            {
                GetCurrentPath().AddLine(this.CurrentPoint.X, this.CurrentPoint.Y, Single.Parse(args[2]), -Single.Parse(args[3]));
            }
            catch { }
            // The current point advances even when AddLine throws, because the empty catch
            // swallows the failure and this update still runs.
            UpdateCurrentState(new PointF(Single.Parse(args[2]), -Single.Parse(args[3])));
            return;
        }

        try
        {
            GetCurrentPath().AddLine(this.CurrentPoint.X, this.CurrentPoint.Y, Single.Parse(args[0]), -Single.Parse(args[1]));
        }
        catch { }
        UpdateCurrentState(new PointF(Single.Parse(args[0]), -Single.Parse(args[1])));
    }

    private void AddPathCommands(string[] args)
    {
        // With four operands a line to the first pair is drawn before the new figure starts;
        // AddLineSegment then gets only two operands, so the two methods don't call each other
        // again.
        if (args.Length == 4)
        {
            string[] dummyArgs = new string[] { args[0], args[1] };
            this.AddLineSegment(dummyArgs);
        }
        // A path is created on first use, so StartFigure always has a target.
        if (GetCurrentPath() == null)
        {
            SetCurrentPath(new GraphicsPath());
        }
        GetCurrentPath().StartFigure();

        // The operand count picks the pair that becomes the current point: with three operands the
        // first one is skipped, and with four the last pair is used.
        if (args.Length == 3)
        {
            UpdateCurrentState(new PointF(Single.Parse(args[1]), -Single.Parse(args[2])));
        }
        if (args.Length == 2)
        {
            UpdateCurrentState(new PointF(Single.Parse(args[0]), -Single.Parse(args[1])));
        }
        if (args.Length == 4)
        {
            UpdateCurrentState(new PointF(Single.Parse(args[2]), -Single.Parse(args[3])));
        }
    }

    /// <summary>
    /// Returns a new array and leaves dashArray unchanged. With dashArray {3, 2}, a scale of 2
    /// gives {6, 4}, and a scale of zero or less gives a copy {3, 2}.
    /// </summary>
    private float[] ScaleBaseValues(float scale)
    {
        float[] result = new float[dashArray.Length];
        if (scale > 0)
        {
            for (int i = 0; i < dashArray.Length; i++)
            {
                result[i] = dashArray[i] * scale;
            }
        }
        else
        {
            for (int i = 0; i < dashArray.Length; i++)
            {
                result[i] = dashArray[i];
            }
        }
        return result;
    }

    private void SetBoundsFromArgs(string[] args)
    {
        // Only the top coordinate is negated. The third and fourth operands are used as the width
        // and height without change.
        float Left = Single.Parse(args[0]);
        float Top = -Single.Parse(args[1]);
        float X = Single.Parse(args[2]);
        float Y = Single.Parse(args[3]);
        bounds = new RectangleF(Left, Top, X, Y);
    }

    /// <summary>
    /// The scale is read from the matrix element that holds it for the page rotation, element 0 for
    /// 0 and 180 degrees and element 1 for 90 and 270. An element of -2 gives 2.
    /// </summary>
    private float GetScaleFactor()
    {
        float scale = 1;

        switch (Page.GetRotateAngle())
        {
            case PdfPageRotateAngle.RotateAngle0:
            case PdfPageRotateAngle.RotateAngle180:
                scale = Math.Abs(graphics.Transform.Elements[0]);
                break;
            case PdfPageRotateAngle.RotateAngle90:
            case PdfPageRotateAngle.RotateAngle270:
                scale = Math.Abs(graphics.Transform.Elements[1]);
                break;
        }

        // A scale near zero falls back to 1, so callers that divide by it or multiply dash lengths
        // don't collapse to zero.
        if (scale < 0.000001f)
        {
            scale = 1;
        }

        return scale;
    }

    internal FontCacheSource FontCache
    {
        get
        {
            // Returns null when any link from page to owner to document is missing, so
            // ProcessActions can receive a null cache.
            if (Page == null)
            {
                return null;
            }
            if (Page.GetOwner() == null)
            {
                return null;
            }
            else if (Page.GetOwner().Document == null)
            {
                return null;
            }
            else
            {
                return Page.GetOwner().Document.DocumentFontCache;
            }
        }
    }

    internal void ApplyFontCache()
    {
        this.ProcessActions(this.FontCache);
    }

    internal void ProcessActions(FontCacheSource fontCache)
    {
        if (contentElements == null)
        {
            return;
        }
        // Holds font names so a save operator and a matching restore operator return the current
        // font to its earlier value.
        Stack<string> stcAstr = new Stack<string>();
        // Each operator branch compares against a name returned by PdfNamedAction.b; elements that
        // match none are passed over.
        foreach (ActionItem pi in contentElements)
        {
            if (pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                ApplyFontSize(pi.GetOperands());
            }
            else if (pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                stcAstr.Push(GetCurrentFontName());
            }
            else if (pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                SetCurrentFontName(stcAstr.Pop());
            }
            else if (pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10)
                || pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10)
                || pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                // Text is skipped unless the current font name or the vec key with its suffix is
                // in resources. The suffixed entry is preferred when both exist.
                if (!resources.ContainsKey(GetCurrentFontName())
                    && !resources.ContainsKey(string.Concat(vec, LanvoDex.Actions.PdfNamedAction.b("", 10))))
                {
                    continue;
                }
                string text = string.Join("", pi.GetOperands());
                FontResource font = null;
                if (resources.ContainsKey(string.Concat(vec, LanvoDex.Actions.PdfNamedAction.b("", 10))))
                {
                    font = resources.GetItem(string.Concat(GetCurrentFontName(), LanvoDex.Actions.PdfNamedAction.b("", 10))) as FontResource;
                }
                else
                {
                    font = resources.GetItem(GetCurrentFontName()) as FontResource;
                }
                // Fonts that can't render or have no TrueType render program are skipped before
                // any text is split or attached.
                if (font == null || !font.IsRenderable())
                {
                    continue;
                }
                IContentBlock renderFont = font.FontProgram.GetRenderTTFont();
                if (renderFont == null)
                {
                    continue;
                }
                List<ContentEntry> textElements = font.SplitText(this, pi.GetOperator(), text);
                // The font is attached to the cache before its pieces are rendered into it.
                font.Attach(fontCache);
                foreach (ContentEntry data in textElements)
                {
                    // Unencoded pieces are converted before mapping and are passed converted as
                    // the source text. Encoded pieces are mapped as they stand.
                    if (!data.IsEncoded)
                    {
                        string fitem = font.MapText(font.ConvertText(data.Text), string.Empty, true);
                        font.RenderText(font.ConvertText(fitem), font.ConvertText(data.Text), fontCache);
                    }
                    else
                    {
                        string fitem = font.MapText(data.Text, string.Empty, true);
                        font.RenderText(font.ConvertText(fitem), data.Text, fontCache);
                    }
                }
            }
            else if (pi.GetOperator() == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                ProcessNamedActions(pi.GetOperands(), fontCache);
            }
        }
    }

    private List<object> activeForms;

    private void ProcessNamedActions(string[] str, FontCacheSource fontCache)
    {
        ImageXObject fmTest;
        // The operand has a prefix string removed before it is used as the resource key; a missing
        // key ends the call with no action.
        string a = str[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", 0), "");
        if (!resources.ContainsKey(a))
        {
            return;
        }

        fmTest = resources.GetItem(a) as ImageXObject;
        if (fmTest == null)
        {
            // A resource that is not already an ImageXObject is wrapped from its dictionary under
            // the same name.
            fmTest = new ImageXObject(resources.GetItem(a) as PdfDictionary, a);
        }

        object formDictionary = fmTest.GetDictionary();
        // The chain holds the form dictionaries already open above this renderer. A form found in
        // it by reference is not entered again, which stops self-referencing forms from recursing
        // without end. A null dictionary skips this check.
        List<object> formChain = activeForms ?? new List<object>();
        if (formDictionary != null)
        {
            foreach (object active in formChain)
            {
                if (object.ReferenceEquals(active, formDictionary))
                {
                    return;
                }
            }
        }

        fmTest.SetOwner(GetOwnerPage().GetOwner());
        ActionCollection content = fmTest.GetContent(resources);
        ResourceDictionary2 childResources = ImageXObject.CreateResources(fmTest.GetDictionary(), fmTest.GetName());
        // The child resources fall back to the page resources for names the form does not define.
        childResources.SetParent(GetOwnerPage().GetResources());
        ResourceDictionary2 parentResources = ImageXObject.CreateResources(fmTest.GetDictionary(), fmTest.GetName());

        PageRenderer other = new PageRenderer(content, childResources, GetOwnerPage());
        other.ParentResources = parentResources;
        other.SetNested(true);
        // The child gets its own copy of the chain plus this form, so sibling forms at this level
        // don't see each other in their chains.
        other.activeForms = new List<object>(formChain);
        other.activeForms.Add(formDictionary);
        // The nested renderer sends text to the same font cache as this one.
        other.ProcessActions(fontCache);
    }

    private void TranslateMatrix(string[] args, bool newLine)
    {
        float x = Single.Parse(args[0]);
        float y = Single.Parse(args[1]);
        // Starting a new line stores the negated y as the leading: a y of -14 sets a leading of
        // 14.
        if (newLine)
        {
            SetTextLeading(-y);
        }
        // The offset is applied to the stored text matrix and the result becomes the new base
        // matrix.
        baseMatrix3 = baseMatrix2;
        baseMatrix3.Translate(x, y);
        SetBaseMatrix(baseMatrix3);
    }

    private void TranslateByHeight()
    {
        // The y offset is the negated leading, so a leading of 12 moves the line by -12. The
        // leading itself stays as it is because newLine is false.
        string[] arg = new string[] { LanvoDex.Actions.PdfNamedAction.b("", 13), (-GetTextLeading()).ToString() };
        TranslateMatrix(arg, false);
    }
}
