/*
 * Turns parsed page content operations into System.Drawing calls on the renderer's graphics
 * surfaces. ApplyRotation and ApplyPrintScaling set up the device transform for the page rotation
 * and crop box, and the path helpers build up the shared CurrentPath and CurrentPoint state.
 * FillOrStrokePath and SetClipRect then consume that path or clip against it. Every PDF y
 * coordinate is negated on the way in, because PDF y grows upward and GDI+ y grows downward, so
 * the transforms here must move the origin to make negated points land on the page. Render walks
 * the operation list to prepare fonts and recurses into named XObjects with a child renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PageContentRenderer : IDisposable, IContentRenderer
{
    /// <summary>
    /// Rotation transforms are prepended, so the crop translation added at the end acts on points
    /// before the rotation does. For no rotation, the translation to Bottom puts the negated y
    /// range back on screen: a point at PDF (100, 200) becomes (100, -200) and then (100, 592) on a
    /// 792-high clip.
    /// </summary>
    internal void ApplyRotation(PageRenderer page)
    {
        switch (page.Rotation())
        {
            case LanvoDex.PdfPageRotateAngle.RotateAngle0:
                graphics.TranslateTransform(0, graphics.VisibleClipBounds.Bottom);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform(0, 0);
                graphics.RotateTransform(90);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0);
                graphics.RotateTransform(180);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                graphics.RotateTransform(270);
                break;
        }

        // A crop box whose origin is already at 0,0 needs no extra shift.
        if (page.CropBox().X == 0 && page.CropBox().Top == 0)
        {
            return;
        }

        // This moves the crop origin to the bottom-left corner. For a crop box at X=10, Y=20, the
        // translate(-10, 20) maps the negated point (10, -20) to (0, 0) before the Bottom
        // translation applies.
        float offsetX = page.CropBox().X;
        float offsetY = page.CropBox().Y;
        // A negative extent means the box was stored with corners swapped, so the far edge becomes
        // the origin: Y=800 with Height=-780 gives offsetY=20.
        if (page.CropBox().Height < 0)
        {
            offsetY += page.CropBox().Height;
        }

        if (page.CropBox().Width < 0)
        {
            offsetX += page.CropBox().Width;
        }

        if (offsetX != 0 || offsetY != 0)
        {
            graphics.TranslateTransform(-offsetX, offsetY);
        }
    }

    /// <summary>
    /// The structure is the same as ApplyRotation, but the unrotated case also accounts for print
    /// scaling. The crop shift at the end uses the raw X and Y, with no adjustment for negative
    /// extents.
    /// </summary>
    internal void ApplyPrintScaling(PageRenderer page, LanvoDex.PdfPrintPageScaling scaling)
    {
        switch (page.Rotation())
        {
            case LanvoDex.PdfPageRotateAngle.RotateAngle0:
                switch (scaling)
                {
                    case LanvoDex.PdfPrintPageScaling.FitSize:
                    case LanvoDex.PdfPrintPageScaling.ShrinkOversized:
                    case LanvoDex.PdfPrintPageScaling.CustomSacle:
                        // The rendered height is used as the baseline when it is smaller than the
                        // printable area, so a short page is anchored to its own height instead of
                        // the sheet bottom.
                        if (page.RenderHeight() < graphics.VisibleClipBounds.Bottom)
                        {
                            graphics.TranslateTransform(0, page.RenderHeight());
                        }
                        else
                        {
                            graphics.TranslateTransform(0, graphics.VisibleClipBounds.Bottom);
                        }
                        break;
                    case LanvoDex.PdfPrintPageScaling.ActualSize:
                        {
                            // This keeps the existing scale and rotation elements and replaces
                            // only the translation, which centers the page. For a 612x792 clip and
                            // a 500x700 page, offsetX is 56 and offsetY is 792 - 46 = 746.
                            float offsetX = (graphics.VisibleClipBounds.Right - page.RenderWidth()) / 2;
                            float offsetY = graphics.VisibleClipBounds.Bottom - (graphics.VisibleClipBounds.Bottom - page.RenderHeight()) / 2;
                            float[] elements = graphics.Transform.Elements;
                            Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], offsetX, offsetY);
                            graphics.Transform = matrix;
                        }
                        break;
                }
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform(0, 0);
                graphics.RotateTransform(90);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Width, 0);
                graphics.RotateTransform(180);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform(graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom);
                graphics.RotateTransform(270);
                break;
        }

        if (page.CropBox().X == 0 && page.CropBox().Top == 0)
        {
            return;
        }

        graphics.TranslateTransform(-page.CropBox().X, page.CropBox().Y);
    }

    /// <summary>
    /// This appends a cubic curve from the current point with two explicit control points. The last
    /// operand pair becomes the new current point, with y negated like every other coordinate.
    /// </summary>
    private void AppendBezier(string[] operands)
    {
        CurrentPath().AddBezier(new PointF(CurrentPoint().X, CurrentPoint().Y), new PointF(float.Parse(operands[0]), -float.Parse(operands[1])), new PointF(float.Parse(operands[2]), -float.Parse(operands[3])), new PointF(float.Parse(operands[4]), -float.Parse(operands[5])));
        CurrentPoint(new PointF(float.Parse(operands[4]), -float.Parse(operands[5])));
    }

    /// <summary>
    /// The first control point coincides with the current point, so only the second control point
    /// and the end point come from the operands.
    /// </summary>
    private void AppendSmoothBezier(string[] operands)
    {
        CurrentPath().AddBezier(new PointF(CurrentPoint().X, CurrentPoint().Y), new PointF(CurrentPoint().X, CurrentPoint().Y), new PointF(float.Parse(operands[0]), -float.Parse(operands[1])), new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
        CurrentPoint(new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
    }

    /// <summary>
    /// The second control point coincides with the end point, so operands 0-1 give the first
    /// control point and operands 2-3 give the end.
    /// </summary>
    private void AppendBezierToPoint(string[] operands)
    {
        CurrentPath().AddBezier(new PointF(CurrentPoint().X, CurrentPoint().Y), new PointF(float.Parse(operands[0]), -float.Parse(operands[1])), new PointF(float.Parse(operands[2]), -float.Parse(operands[3])), new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
        CurrentPoint(new PointF(float.Parse(operands[2]), -float.Parse(operands[3])));
    }

    private void AppendLine(string[] operands)
    {
        // Any failure from AddLine is swallowed, but the current point below is still moved, so
        // later segments continue from the requested end point.
        try
        {
            CurrentPath().AddLine(CurrentPoint().X, CurrentPoint().Y, float.Parse(operands[0]), -float.Parse(operands[1]));
        }
        catch
        {
        }

        CurrentPoint(new PointF(float.Parse(operands[0]), -float.Parse(operands[1])));
    }

    /// <summary>
    /// The path is created lazily on the first move, and each call starts a new figure so the next
    /// segment is not joined to the previous one.
    /// </summary>
    private void ParsePathCommands(string[] operands)
    {
        if (CurrentPath() == null)
        {
            CurrentPath(new GraphicsPath());
        }

        CurrentPath().StartFigure();
        // With three operands the first one is skipped and the last two form the point. Any count
        // other than two or three starts the figure without moving the current point.
        if (operands.Length == 3)
        {
            CurrentPoint(new PointF(float.Parse(operands[1]), -float.Parse(operands[2])));
        }

        if (operands.Length == 2)
        {
            CurrentPoint(new PointF(float.Parse(operands[0]), -float.Parse(operands[1])));
        }
    }

    /// <summary>
    /// The result is always a new array, so dashArray itself is never changed. For [3, 2] and a
    /// scale of 1.5 it returns [4.5, 3]. A scale of zero or below returns an unscaled copy.
    /// </summary>
    private float[] ScaleDashPattern(float scale)
    {
        float[] scaled = new float[dashArray.Length];
        if (scale > 0)
        {
            for (int i = 0; i < dashArray.Length; i++)
            {
                scaled[i] = dashArray[i] * scale;
            }
        }
        else
        {
            for (int i = 0; i < dashArray.Length; i++)
            {
                scaled[i] = dashArray[i];
            }
        }

        return scaled;
    }

    /// <summary>
    /// This returns null at the first missing link in the page, page-object and document chain
    /// instead of throwing.
    /// </summary>
    internal FontCache GetFontCache()
    {
        if (currentPage == null)
        {
            return null;
        }

        if (currentPage.Page() == null)
        {
            return null;
        }

        if (currentPage.Page().Document == null)
        {
            return null;
        }

        return currentPage.Page().Document.DocumentFontCache;
    }

    internal void RenderCurrent()
    {
        Render(GetFontCache());
    }

    /// <summary>
    /// This pass walks the operations for state changes and font preparation, and for named
    /// XObjects. It returns at once when there are no content elements.
    /// </summary>
    internal void Render(FontCache fontCache)
    {
        if (contentElements == null)
        {
            return;
        }

        // Font names are saved and restored in pairs on this stack. A restore with no earlier save
        // makes Stack.Pop throw InvalidOperationException.
        Stack<string> fontNames = new Stack<string>();
        IEnumerator enumerator = contentElements.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Operation operation = (Operation)enumerator.Current;
                if (operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
                {
                    ApplyLineWidthOperands(operation.Operands());
                }
                else if (operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
                {
                    fontNames.Push(FontName());
                }
                else if (operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
                {
                    FontName(fontNames.Pop());
                }
                else if (operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)
                    || operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)
                    || operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
                {
                    // Text operations are skipped unless the resources hold the current font under
                    // its plain name or under its suffixed key.
                    if (!resources.Contains(FontName()) && !resources.Contains(currentFontName + LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)))
                    {
                        continue;
                    }

                    string text = string.Join("", operation.Operands());
                    FontResource font = null;
                    // The suffixed resource entry is preferred when it exists, and the plain name
                    // is the fallback.
                    if (resources.Contains(string.Concat(currentFontName, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))))
                    {
                        font = resources.Get(string.Concat(FontName(), LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))) as FontResource;
                    }
                    else
                    {
                        font = resources.Get(FontName()) as FontResource;
                    }

                    // Unresolved fonts and fonts with no renderable TrueType face are skipped, so
                    // only usable faces reach encoding.
                    if (font == null || !font.IsResolved())
                    {
                        continue;
                    }

                    IFontFace face = font.fontViewer.GetRenderTTFont();
                    if (face == null)
                    {
                        continue;
                    }

                    List<TextSegment> segments = font.SplitTextSegments(this, operation.OperatorName(), text);
                    font.ApplyDocumentFonts(fontCache);
                    foreach (TextSegment segment in segments)
                    {
                        // Unflagged segments are whitespace-normalized before resolving. Flagged
                        // segments are resolved from their raw text and keep that raw text as the
                        // source passed to BuildEncoding.
                        if (!segment.Flag)
                        {
                            string resolved = font.ResolveFontString(font.NormalizeWhitespace(segment.Text), string.Empty, true);
                            font.BuildEncoding(font.NormalizeWhitespace(resolved), font.NormalizeWhitespace(segment.Text), fontCache);
                        }
                        else
                        {
                            string resolved = font.ResolveFontString(segment.Text, string.Empty, true);
                            font.BuildEncoding(font.NormalizeWhitespace(resolved), segment.Text, fontCache);
                        }
                    }
                }
                else if (operation.OperatorName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", 17))
                {
                    RenderNamedXObject(operation.Operands(), fontCache);
                }
            }
        }
        finally
        {
            // The enumerator is disposed in the same way a foreach loop would dispose it, even
            // when an operation throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private void RenderNamedXObject(string[] operands, FontCache fontCache)
    {
        // The DecryptString result is removed from the operand to form the resource key. A key
        // that is not in the resources ends the call with nothing rendered.
        string name = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.DecryptString(" ", 2), "");
        OperationCollection operations = null;
        if (!resources.Contains(name))
        {
            return;
        }

        // A resource that is not already an ImageXObject is wrapped from its dictionary under the
        // same name.
        ImageXObject xObject = resources.Get(name) as ImageXObject;
        if (xObject == null)
        {
            xObject = new ImageXObject(resources.Get(name) as PdfDictionary, name);
        }

        xObject.Page(PageContext().Page());
        operations = xObject.ReadContentStream(resources);
        ResourceMap xObjectResources = ImageXObject.BuildResourceMap(xObject.Page(), xObject.Resources());
        // Parenting the XObject's resources to the page resources lets lookups that miss in the
        // XObject fall back to the page.
        xObjectResources.SetParent(PageContext().Resources2());
        ResourceMap background = ImageXObject.BuildResourceMap(xObject.Page(), xObject.Resources());
        // The child renderer receives the same font cache and is suppressed, so nested forms are
        // walked recursively with the same preparation logic.
        PageContentRenderer renderer = new PageContentRenderer(operations, xObjectResources, PageContext());
        renderer.backgroundPage = background;
        renderer.IsSuppressed(true);
        renderer.Render(fontCache);
    }

    /// <summary>
    /// The canvas transform's vertical scale is forced positive, for example -1 becomes 1. This
    /// change stays on the canvas after the method returns.
    /// </summary>
    private void FillOrStrokePath(FillMode fillMode, GraphicsPath path, bool stroke)
    {
        Pen pen = new Pen(FillColor());
        pen.Width = FontSize();
        SolidBrush brush = new SolidBrush(StrokeColor());
        float[] elements = Canvas().Transform.Elements;
        float scaleY = elements[3];
        if (scaleY < 0)
        {
            scaleY = -scaleY;
        }

        Canvas().Transform = new Matrix(elements[0], elements[1], elements[2], scaleY, elements[4], elements[5]);
        // The null check is on CurrentPath, but the path that is drawn is the argument. The stroke
        // is drawn before the fill, so the fill covers the inner half of the stroke.
        if (CurrentPath() != null)
        {
            try
            {
                path.FillMode = fillMode;
                if (stroke)
                {
                    Canvas().DrawPath(pen, path);
                }

                Canvas().FillPath(brush, path);
            }
            catch
            {
            }
        }

        // The pen and brush are disposed whether or not drawing threw, because the catch above
        // swallows any exception.
        pen.Dispose();
        brush.Dispose();
    }

    private void ApplyTranslation(string[] operands, bool setLeading)
    {
        float offsetX = float.Parse(operands[0]);
        float offsetY = float.Parse(operands[1]);
        // When setLeading is true, the negated vertical offset is kept as the line advance: a move
        // of (0, -14) stores 14.
        if (setLeading)
        {
            WordSpacing(-offsetY);
        }

        // The translation accumulates in transformMatrix and is then pushed through SetMatrix, so
        // each move builds on earlier ones.
        transformMatrix.Translate(offsetX, offsetY);
        SetMatrix(transformMatrix);
    }

    private void WriteTextOffset()
    {
        // This reuses the stored advance negated as the vertical move, so a stored 14 moves the
        // text position down by 14, to the next line.
        ApplyTranslation(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), (-WordSpacing()).ToString() }, false);
    }

    /// <summary>
    /// y and height are negated, so x=10, y=20, w=100, h=50 gives the corners (10,-20), (110,-20),
    /// (110,-70) and (10,-70). CurrentPath must already exist.
    /// </summary>
    private void AddRectangle(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float y = -float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = -float.Parse(operands[3]);
        CurrentPoint(new PointF(x, y));
        CurrentPath().StartFigure();
        CurrentPath().AddLine(x, y, x + width, y);
        CurrentPath().AddLine(x + width, y, x + width, y + height);
        CurrentPath().AddLine(x + width, y + height, x, y + height);
        CurrentPath().CloseFigure();
        CurrentPoint(new PointF(x, y));
    }

    /// <summary>
    /// Top and bottom are negated to match the path coordinates. Intersect combines this rectangle
    /// with the existing clip, so each call can only narrow the drawable area.
    /// </summary>
    internal void SetClipRect(float left, float top, float right, float bottom)
    {
        top = -top;
        bottom = -bottom;
        GraphicsPath clipPath = new GraphicsPath();
        clipPath.StartFigure();
        clipPath.AddLine(left, top, right, top);
        clipPath.AddLine(right, top, right, bottom);
        clipPath.AddLine(right, bottom, left, bottom);
        clipPath.CloseFigure();
        Canvas().SetClip(clipPath, CombineMode.Intersect);
    }
}
