/*
 * Sets up the page transform for drawing and then replays parsed page content into GDI+ graphics.
 * ApplyRotation or ApplyRotationAndScaling turns the page's rotation and crop box into a graphics
 * transform and saves it in pageMatrix. The path builders then add figures to the current
 * GraphicsPath with every Y operand negated, so points fall above the bottom-edge origin that the
 * transform sets up. RenderContent walks contentElements: it tracks the font key on a save/restore
 * stack, draws text through FontResource, and recurses into named content streams with a nested
 * renderer that shares the same font cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
{
    #region Page transformation

    //Scale graphics according to the page's border and rotation angle.
    internal void ApplyRotation(PdfPage page)
    {
        // A PDF point is Y-up, so at 0 degrees the origin is moved to the clip bottom and later Y
        // values are negated; with a bottom of 792, a point at y=100 becomes -100 and lands at
        // device row 692.
        PdfPageRotateAngle curAngle = page.Rotation;
        switch (curAngle)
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

        // TranslateTransform prepends, so this offset acts on points before the rotation above;
        // with CropBox X=20 and Y=30 it translates by (-20, 30), and the crop corner (20, -30)
        // maps to the origin.
        if (page.CropBox.X != 0 || page.CropBox.Top != 0)
        {
            float offsetX = page.CropBox.X;
            float offsetY = page.CropBox.Y;
            // A negative height or width means the box was stored from its far corner, so the
            // extent is added to reach the lower edge; Y=800 with Height=-700 gives offsetY 100.
            if (page.CropBox.Height < 0)
            {
                offsetY = offsetY + page.CropBox.Height;
            }
            if (page.CropBox.Width < 0)
            {
                offsetX = offsetX + page.CropBox.Width;
            }
            if (offsetX != 0 || offsetY != 0)
            {
                graphics.TranslateTransform(-offsetX, offsetY);
            }
        }
        // Later drawing relies on pageMatrix to get back to this page-level transform.
        pageMatrix = graphics.Transform;
    }

    //Scale graphics according to the page's border, rotation angle, custom scale.
    internal void ApplyRotationAndScaling(PdfPage page, PdfPrintPageScaling scaling)
    {
        PdfPageRotateAngle curAngle = page.Rotation;
        switch (curAngle)
        {
            case PdfPageRotateAngle.RotateAngle0:
                switch (scaling)
                {
                    case PdfPrintPageScaling.FitSize:
                    case PdfPrintPageScaling.ShrinkOversized:
                        // Centers the page in the clip area; with a 612x792 clip and a 500x700
                        // page it translates by (56, 746), putting y=0 at row 746 and y=-700 at
                        // row 46.
                        graphics.TranslateTransform((graphics.VisibleClipBounds.Right - page.Width) / ((float)2), graphics.VisibleClipBounds.Bottom - (graphics.VisibleClipBounds.Bottom - page.Height) / ((float)2));
                        break;
                    case PdfPrintPageScaling.ActualSize:
                    case PdfPrintPageScaling.CustomSacle:
                        // The page is pinned to the top of the clip area; a page taller than the
                        // clip is anchored at the clip bottom instead. At 0 degrees, scaling
                        // values with no case here get no translation.
                        if (page.Height < graphics.VisibleClipBounds.Bottom)
                        {
                            graphics.TranslateTransform(0, page.Height);
                        }
                        else
                        {
                            graphics.TranslateTransform(0, graphics.VisibleClipBounds.Bottom);
                        }
                        break;
                }
                break;
            // At rotated angles the scaling mode is ignored and the same transforms as
            // ApplyRotation are used.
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

        if (page.CropBox.X != 0 || page.CropBox.Top != 0)
        {
            float offsetX = page.CropBox.X;
            float offsetY = page.CropBox.Y;
            if (page.CropBox.Height < 0)
            {
                offsetY = offsetY + page.CropBox.Height;
            }
            if (page.CropBox.Width < 0)
            {
                offsetX = offsetX + page.CropBox.Width;
            }
            if (offsetX != 0 || offsetY != 0)
            {
                graphics.TranslateTransform(-offsetX, offsetY);
            }
        }
        pageMatrix = graphics.Transform;
    }

    #endregion

    #region Path construction

    private void AddBezierCurve(string[] Operands)
    {
        // The curve starts at the current point; the end point becomes the new current point, so
        // the next segment continues from it.
        PointF current = GetCurrentPoint();
        PointF start = new PointF(current.X, GetCurrentPoint().Y);
        PointF control1 = new PointF(float.Parse(Operands[0]), -float.Parse(Operands[1]));
        PointF control2 = new PointF(float.Parse(Operands[2]), -float.Parse(Operands[3]));
        PointF end = new PointF(float.Parse(Operands[4]), -float.Parse(Operands[5]));
        GetCurrentPath().AddBezier(start, control1, control2, end);
        SetCurrentPoint(new PointF(float.Parse(Operands[4]), -float.Parse(Operands[5])));
    }

    /// <summary>
    /// The first control point coincides with the current point, so only the second control point
    /// and the end come from the operands.
    /// </summary>
    private void AddSmoothBezierCurve(string[] Operands)
    {
        PointF current = GetCurrentPoint();
        PointF start = new PointF(current.X, GetCurrentPoint().Y);
        PointF point = GetCurrentPoint();
        PointF control1 = new PointF(point.X, GetCurrentPoint().Y);
        PointF control2 = new PointF(float.Parse(Operands[0]), -float.Parse(Operands[1]));
        PointF end = new PointF(float.Parse(Operands[2]), -float.Parse(Operands[3]));
        GetCurrentPath().AddBezier(start, control1, control2, end);
        SetCurrentPoint(end);
    }

    /// <summary>
    /// The second control point and the end are both taken from operands 2 and 3, so the curve ends
    /// tangent to its last control.
    /// </summary>
    private void AddBezierCurveWithCurrentPoint(string[] Operands)
    {
        PointF current = GetCurrentPoint();
        PointF start = new PointF(current.X, GetCurrentPoint().Y);
        PointF control1 = new PointF(float.Parse(Operands[0]), -float.Parse(Operands[1]));
        PointF control2 = new PointF(float.Parse(Operands[2]), -float.Parse(Operands[3]));
        PointF end = new PointF(float.Parse(Operands[2]), -float.Parse(Operands[3]));
        GetCurrentPath().AddBezier(start, control1, control2, end);
        SetCurrentPoint(end);
    }

    private void AddLineSegment(string[] Operands)
    {
        // With four operands, the first pair is a move (routed through ProcessPathOperands with
        // two operands, which cannot call back here) and the second pair is the line target.
        if (Operands.Length == 4)
        {
            string[] moveOperands = new string[2];
            moveOperands[0] = Operands[0];
            moveOperands[1] = Operands[1];
            ProcessPathOperands(moveOperands);
            // AddLine failures are swallowed, yet the current point still advances to the target,
            // so the next segment starts there even if this one was lost.
            try
            {
                GraphicsPath path = GetCurrentPath();
                PointF from = GetCurrentPoint();
                float fromX = from.X;
                PointF fromPoint = GetCurrentPoint();
                path.AddLine(fromX, fromPoint.Y, float.Parse(Operands[2]), -float.Parse(Operands[3]));
            }
            catch
            {
            }
            SetCurrentPoint(new PointF(float.Parse(Operands[2]), -float.Parse(Operands[3])));
            return;
        }
        try
        {
            GraphicsPath path = GetCurrentPath();
            PointF from = GetCurrentPoint();
            float fromX = from.X;
            PointF fromPoint = GetCurrentPoint();
            path.AddLine(fromX, fromPoint.Y, float.Parse(Operands[0]), -float.Parse(Operands[1]));
        }
        catch
        {
        }
        SetCurrentPoint(new PointF(float.Parse(Operands[0]), -float.Parse(Operands[1])));
    }

    private void ProcessPathOperands(string[] Operands)
    {
        // With four operands, a line to the first pair is added before the new figure starts at
        // the second pair.
        if (Operands.Length == 4)
        {
            string[] lineOperands = new string[2];
            lineOperands[0] = Operands[0];
            lineOperands[1] = Operands[1];
            AddLineSegment(lineOperands);
        }
        if (GetCurrentPath() == null)
        {
            SetCurrentPath(new GraphicsPath());
        }
        // StartFigure keeps the new subpath from being joined to the previous figure's last point.
        GetCurrentPath().StartFigure();
        // With three operands the first is skipped and the point comes from operands 1 and 2.
        if (Operands.Length == 3)
        {
            SetCurrentPoint(new PointF(float.Parse(Operands[1]), -float.Parse(Operands[2])));
        }
        if (Operands.Length == 2)
        {
            SetCurrentPoint(new PointF(float.Parse(Operands[0]), -float.Parse(Operands[1])));
        }
        if (Operands.Length == 4)
        {
            SetCurrentPoint(new PointF(float.Parse(Operands[2]), -float.Parse(Operands[3])));
        }
    }

    #endregion

    #region Line style

    /// <summary>
    /// Returns a new array; a factor that is zero or negative copies DashArray unchanged. DashArray
    /// [3,2] with factor 2 gives [6,4].
    /// </summary>
    private float[] ScaleWidths(float factor)
    {
        float[] widths = new float[DashArray.Length];
        if (factor > 0)
        {
            for (int i = 0; i < DashArray.Length; i++)
            {
                widths[i] = DashArray[i] * factor;
            }
        }
        else
        {
            for (int i = 0; i < DashArray.Length; i++)
            {
                widths[i] = DashArray[i];
            }
        }
        return widths;
    }

    /// <summary>
    /// A rotation by 90 or 270 degrees moves the scale into the off-diagonal element, so
    /// Elements[1] is read there and Elements[0] otherwise; a near-zero result falls back to 1 so
    /// widths are never scaled to nothing.
    /// </summary>
    private float GetScaleFactor()
    {
        float scale = 1f;
        switch (Page.Rotation)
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
        if (scale < 1e-06f)
        {
            scale = 1f;
        }
        return scale;
    }

    #endregion

    #region drawContent

    /// <summary>
    /// Returns null when the page, its owner or the owner's document is missing.
    /// </summary>
    internal DocumentFontCacheHolder FontCache
    {
        get
        {
            if (Page != null && Page.Owner != null && Page.Owner.Document != null)
            {
                return Page.Owner.Document.DocumentFontCache;
            }
            return null;
        }
    }

    internal void ApplyFontCache()
    {
        RenderContent(FontCache);
    }

    internal void RenderContent(DocumentFontCacheHolder fontcache)
    {
        // Nothing is drawn when no content was parsed.
        if (contentElements == null)
        {
            return;
        }
        // Holds saved font keys; a restore with an empty stack leaves the current key unchanged.
        Stack<string> stack = new Stack<string>();
        foreach (ContentOperator command in contentElements)
        {
            if (command.Operator == "")
            {
                SetFontAndSize(command.Operands);
                continue;
            }
            if (command.Operator == "")
            {
                stack.Push(GetFontKey());
                continue;
            }
            if (command.Operator == "")
            {
                if (stack.Count > 0)
                {
                    SetFontKey(stack.Pop());
                }
                continue;
            }
            if (command.Operator == "" || command.Operator == "" || command.Operator == "")
            {
                // Text is skipped unless one of the two font keys resolves in the resources.
                if (!resources.ContainsKey(GetFontKey()) && !resources.ContainsKey(string.Concat(CurrentFontName, "")))
                {
                    continue;
                }
                string text = string.Join("", command.Operands);
                FontResource font = null;
                if (resources.ContainsKey(string.Concat(CurrentFontName, "")))
                {
                    font = resources.Get(string.Concat(GetFontKey(), "")) as FontResource;
                }
                else
                {
                    font = resources.Get(GetFontKey()) as FontResource;
                }
                // Fonts that are not renderable or have no TrueType face produce no output for
                // this text.
                if (font == null || !font.IsRenderable())
                {
                    continue;
                }
                IFontFace renderFont = font.Font.GetRenderTTFont();
                if (renderFont == null)
                {
                    continue;
                }
                List<ContentEntry> entries = font.CreateEntries(this, command.Operator, text);
                // The cache is attached before the entries are drawn, so each DrawText call sees
                // the same cache.
                font.SetFontCache(fontcache);
                foreach (ContentEntry entry in entries)
                {
                    // Encoded entries are decoded from their raw text; other entries are mapped
                    // before decoding and passed to DrawText in mapped form as well.
                    if (entry.IsEncoded)
                    {
                        string decoded = font.DecodeText(entry.Text, string.Empty, true);
                        font.DrawText(font.MapText(decoded), entry.Text, fontcache);
                    }
                    else
                    {
                        string decoded = font.DecodeText(font.MapText(entry.Text), string.Empty, true);
                        font.DrawText(font.MapText(decoded), font.MapText(entry.Text), fontcache);
                    }
                }
                continue;
            }
            if (command.Operator == "")
            {
                RenderNamedContent(command.Operands, fontcache);
            }
        }
    }

    private void RenderNamedContent(string[] Operands, DocumentFontCacheHolder fontcache)
    {
        string name = Operands[0].Replace("", "");
        ContentElementList elements = null;
        // A name missing from the resources draws nothing.
        if (!resources.ContainsKey(name))
        {
            return;
        }
        ContentStreamHelper stream = resources.Get(name) as ContentStreamHelper;
        // Resources that are plain dictionaries are wrapped so they can be parsed like content
        // streams.
        if (stream == null)
        {
            stream = new ContentStreamHelper(resources.Get(name) as PdfDictionary, name);
        }
        // The owner is set before Parse, so parsing runs with the page owner in place.
        stream.SetOwner(GetPage().Owner);
        elements = stream.Parse(resources);
        ResourceMap contentResources = ContentStreamHelper.CreateResourceMap(stream.GetDictionary(), stream.GetName());
        // The page's resources are added as the parent of the stream's own resource map.
        contentResources.AddParent(GetPage().Resources);
        ResourceMap otherResources = ContentStreamHelper.CreateResourceMap(stream.GetDictionary(), stream.GetName());
        // The nested renderer shares this page and the font cache, so its text draws into the same
        // cached fonts.
        PageContentRenderer renderer = new PageContentRenderer(elements, contentResources, GetPage());
        renderer.secondaryResources = otherResources;
        renderer.SetNested(true);
        renderer.RenderContent(fontcache);
    }

    #endregion

    private void FillOrStrokePath(FillMode type, GraphicsPath drawingpath, bool isstroke)
    {
        // The pen width comes from the current line width, in user units, before the transform is
        // applied.
        Pen pen1 = new Pen(GetStrokeColor());
        pen1.Width = lineWidth;
        Pen pen = pen1;
        SolidBrush brush = new SolidBrush(GetFillColor());
        // The test is on the current path, while drawingpath is what gets drawn.
        if (GetCurrentPath() != null)
        {
            try
            {
                drawingpath.FillMode = type;
                // The outline is drawn first and the fill is then painted over it; the fill runs
                // whether or not the path is stroked.
                if (isstroke)
                {
                    GetTargetGraphics().DrawPath(pen, drawingpath);
                }
                GetTargetGraphics().FillPath(brush, drawingpath);
            }
            catch
            {
            }
        }
        // Both are disposed after the try, which is reached whether or not drawing threw.
        pen.Dispose();
        brush.Dispose();
    }

    #region Matrices

    private void ApplyTranslation(string[] Operands, bool setLeading)
    {
        float tx = float.Parse(Operands[0]);
        float ty = float.Parse(Operands[1]);
        // The leading is the negated vertical offset; Td 0 -14 sets a leading of 14.
        if (setLeading)
        {
            SetTextLeading(-ty);
        }
        // The translation starts from BaseMatrix rather than the previous text matrix, and is then
        // pushed to the graphics through SetTransform.
        currentMatrix = BaseMatrix;
        currentMatrix.Translate(tx, ty);
        SetTransform(currentMatrix);
    }

    #endregion
}
