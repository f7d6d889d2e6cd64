/*
 * Replays parsed PDF content operators onto a GDI+ surface, building paths and drawing text for a
 * Type 3 glyph or form. ApplyPageTransform and ApplyPrintTransform set up the device transform for
 * the page's rotation and crop offset, so they are meant to run before any drawing. RenderContent
 * then walks the operator list, updates graphics state and a save/restore stack, hands text
 * operators to the font's PathData, and recurses into forms through DrawFormXObject. Path helpers
 * negate every y operand because, at angle 0, the transform moves the origin to the bottom edge of
 * the visible clip, so upward PDF coordinates must become negative GDI+ ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    /// <summary>
    /// Moves the origin to suit the page rotation, then shifts by the rectangle from zvn. A
    /// negative width or height is folded into the offset, for example X=10, Y=20, Height=-5 gives
    /// a translation of (-10, 15).
    /// </summary>
    internal void ApplyPageTransform(DocumentHost host)
    {
        switch (host.zvo())
        {
            case LanvoDex.PdfPageRotateAngle.RotateAngle0:
                xrv.TranslateTransform(0f, xrv.VisibleClipBounds.Bottom);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                xrv.TranslateTransform(0f, 0f);
                xrv.RotateTransform(90f);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                xrv.TranslateTransform(xrv.VisibleClipBounds.Width, 0f);
                xrv.RotateTransform(180f);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                xrv.TranslateTransform(xrv.VisibleClipBounds.Right, xrv.VisibleClipBounds.Bottom);
                xrv.RotateTransform(270f);
                break;
        }

        // The check reads X and Top while the offset uses X and Y; both are kept exactly as
        // written.
        if (host.zvn().X != 0f || host.zvn().Top != 0f)
        {
            float offsetX = host.zvn().X;
            float offsetY = host.zvn().Y;
            if (host.zvn().Height < 0f)
            {
                offsetY += host.zvn().Height;
            }
            if (host.zvn().Width < 0f)
            {
                offsetX += host.zvn().Width;
            }
            if (offsetX != 0f || offsetY != 0f)
            {
                xrv.TranslateTransform(0f - offsetX, offsetY);
            }
        }
    }

    /// <summary>
    /// Same as ApplyPageTransform except at angle 0, where the scaling mode chooses the
    /// translation.
    /// </summary>
    internal void ApplyPrintTransform(DocumentHost host, LanvoDex.PdfPrintPageScaling scaling)
    {
        switch (host.zvo())
        {
            case LanvoDex.PdfPageRotateAngle.RotateAngle0:
                switch (scaling)
                {
                    case LanvoDex.PdfPrintPageScaling.FitSize:
                    case LanvoDex.PdfPrintPageScaling.ShrinkOversized:
                        // Centers horizontally and vertically: with clip Right=800, zvd()=600,
                        // Bottom=1000 and zvc()=800 the origin goes to (100, 900).
                        xrv.TranslateTransform((xrv.VisibleClipBounds.Right - host.zvd()) / 2f, xrv.VisibleClipBounds.Bottom - (xrv.VisibleClipBounds.Bottom - host.zvc()) / 2f);
                        break;
                    case LanvoDex.PdfPrintPageScaling.ActualSize:
                    case LanvoDex.PdfPrintPageScaling.CustomSacle:
                        // The origin is placed at zvc() but is never moved below the bottom of the
                        // visible clip.
                        if (host.zvc() < xrv.VisibleClipBounds.Bottom)
                        {
                            xrv.TranslateTransform(0f, host.zvc());
                        }
                        else
                        {
                            xrv.TranslateTransform(0f, xrv.VisibleClipBounds.Bottom);
                        }
                        break;
                }
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                xrv.TranslateTransform(0f, 0f);
                xrv.RotateTransform(90f);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                xrv.TranslateTransform(xrv.VisibleClipBounds.Width, 0f);
                xrv.RotateTransform(180f);
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                xrv.TranslateTransform(xrv.VisibleClipBounds.Right, xrv.VisibleClipBounds.Bottom);
                xrv.RotateTransform(270f);
                break;
        }

        if (host.zvn().X != 0f || host.zvn().Top != 0f)
        {
            float offsetX = host.zvn().X;
            float offsetY = host.zvn().Y;
            if (host.zvn().Height < 0f)
            {
                offsetY += host.zvn().Height;
            }
            if (host.zvn().Width < 0f)
            {
                offsetX += host.zvn().Width;
            }
            if (offsetX != 0f || offsetY != 0f)
            {
                xrv.TranslateTransform(0f - offsetX, offsetY);
            }
        }
    }

    /// <summary>
    /// Adds a cubic Bezier from the current position through two parsed control points to the third
    /// pair, then passes that end point to xvb. Expects six operands; fewer throw
    /// IndexOutOfRangeException.
    /// </summary>
    private void CurveTo(string[] operands)
    {
        PointF pointF = new PointF(Position().X, Position().Y);
        PointF pointF2 = new PointF(float.Parse(operands[0]), 0f - float.Parse(operands[1]));
        PointF pointF3 = new PointF(float.Parse(operands[2]), 0f - float.Parse(operands[3]));
        PointF pointF4 = new PointF(float.Parse(operands[4]), 0f - float.Parse(operands[5]));
        xvv().AddBezier(pointF, pointF2, pointF3, pointF4);
        xvb(new PointF(float.Parse(operands[4]), 0f - float.Parse(operands[5])));
    }

    /// <summary>
    /// The first control point equals the current position, so only four operands are read: the
    /// second control point and the end point.
    /// </summary>
    private void CurveToFromCurrent(string[] operands)
    {
        PointF pointF = new PointF(Position().X, Position().Y);
        PointF pointF2 = new PointF(Position().X, Position().Y);
        PointF point = new PointF(float.Parse(operands[0]), 0f - float.Parse(operands[1]));
        PointF pointF3 = new PointF(float.Parse(operands[2]), 0f - float.Parse(operands[3]));
        xvv().AddBezier(pointF, pointF2, point, pointF3);
        xvb(pointF3);
    }

    /// <summary>
    /// The second control point is the same as the end point, so four operands give the first
    /// control point and the end.
    /// </summary>
    private void CurveToEnd(string[] operands)
    {
        PointF pointF = new PointF(Position().X, Position().Y);
        PointF point = new PointF(float.Parse(operands[0]), 0f - float.Parse(operands[1]));
        PointF pointF2 = new PointF(float.Parse(operands[2]), 0f - float.Parse(operands[3]));
        PointF pointF3 = new PointF(float.Parse(operands[2]), 0f - float.Parse(operands[3]));
        xvv().AddBezier(pointF, point, pointF2, pointF3);
        xvb(pointF3);
    }

    /// <summary>
    /// With four operands, the first pair goes to MoveTo and a line is drawn to the second pair;
    /// otherwise the line runs from the current position to the first pair.
    /// </summary>
    private void LineTo(string[] operands)
    {
        if (operands.Length == 4)
        {
            string[] array = new string[2] { operands[0], operands[1] };
            MoveTo(array);
            try
            {
                // Any failure while adding the line, such as a missing path, is swallowed so that
                // the position update below still happens.
                xvv().AddLine(Position().X, Position().Y, float.Parse(operands[2]), 0f - float.Parse(operands[3]));
            }
            catch
            {
            }

            xvb(new PointF(float.Parse(operands[2]), 0f - float.Parse(operands[3])));
            return;
        }

        try
        {
            xvv().AddLine(Position().X, Position().Y, float.Parse(operands[0]), 0f - float.Parse(operands[1]));
        }
        catch
        {
        }

        xvb(new PointF(float.Parse(operands[0]), 0f - float.Parse(operands[1])));
    }

    /// <summary>
    /// With four operands, a line is first drawn to the first pair through LineTo, which never
    /// calls back here for two operands, so the recursion ends.
    /// </summary>
    private void MoveTo(string[] operands)
    {
        if (operands.Length == 4)
        {
            string[] array = new string[2] { operands[0], operands[1] };
            LineTo(array);
        }

        // A path is created lazily the first time a move is seen, and StartFigure opens a new
        // subpath in it.
        if (xvv() == null)
        {
            xvb(new GraphicsPath());
        }

        xvv().StartFigure();

        // With three operands the first is skipped and the last two are used as the point.
        if (operands.Length == 3)
        {
            xvb(new PointF(float.Parse(operands[1]), 0f - float.Parse(operands[2])));
        }

        if (operands.Length == 2)
        {
            xvb(new PointF(float.Parse(operands[0]), 0f - float.Parse(operands[1])));
        }

        if (operands.Length == 4)
        {
            xvb(new PointF(float.Parse(operands[2]), 0f - float.Parse(operands[3])));
        }
    }

    /// <summary>
    /// Returns null when the page, its zvm object or its document is missing.
    /// </summary>
    internal FontCache2 FontCache()
    {
        if (Page != null && Page.zvm() != null && Page.zvm().Document != null)
        {
            return Page.zvm().Document.DocumentFontCache;
        }

        return null;
    }

    internal void ApplyFontCache()
    {
        RenderContent(FontCache());
    }

    /// <summary>
    /// Float parsing and formatting in this class depend on the current culture, so it is switched
    /// to invariant for the whole walk and restored afterwards.
    /// </summary>
    internal void RenderContent(FontCache2 fontCache)
    {
        CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        if (xsc != null)
        {
            // Holds the values saved by one operator and popped by another; a pop on an empty
            // stack is ignored.
            Stack<string> stack = new Stack<string>();
            foreach (ContentOperator item in xsc)
            {
                if (item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1))
                {
                    xvb(item.yak());
                    continue;
                }

                if (item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1))
                {
                    stack.Push(xvd());
                    continue;
                }

                if (item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1))
                {
                    if (stack.Count > 0)
                    {
                        xve(stack.Pop());
                    }

                    continue;
                }

                // Operators that are not one of the three text operators are skipped unless they
                // are the form-drawing operator.
                bool isTextOperator = item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1);
                if (!isTextOperator)
                {
                    if (item.yal() == LanvoDex.Actions.PdfNamedAction.b("", 1))
                    {
                        DrawFormXObject(item.yak(), fontCache);
                    }

                    continue;
                }

                // Text is drawn only when the resources contain either the current key or the
                // suffixed key.
                if (!xtc.anxx(xvd()) && !xtc.anxx(xsd + LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    continue;
                }

                string text = string.Join("", item.yak());
                PathData pathData;
                // The suffixed entry is chosen first when present; otherwise the plain key is
                // looked up.
                if (xtc.anxx(xsd + LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    pathData = xtc.anxy(xvd() + LanvoDex.Actions.PdfNamedAction.b("", 1)) as PathData;
                }
                else
                {
                    pathData = xtc.anxy(xvd()) as PathData;
                }

                // Glyph runs are drawn only when the lookup gives a PathData whose tqy() is true
                // and which has a render font.
                if (pathData == null || !pathData.tqy())
                {
                    continue;
                }

                ContentStream4 renderFont = pathData.tph.GetRenderTTFont();
                if (renderFont == null)
                {
                    continue;
                }

                // tqh splits the text into runs, and each run is drawn according to its trh flag,
                // with tqd applied to the run text in the false branch.
                List<TextRun3> list = pathData.tqh(this, item.yal(), text);
                pathData.tqh(fontCache);
                foreach (TextRun3 item2 in list)
                {
                    if (item2.trh)
                    {
                        string text2 = pathData.tqh(item2.tri, string.Empty, true);
                        pathData.tqh(pathData.tqd(text2), item2.tri, fontCache);
                    }
                    else
                    {
                        string text3 = pathData.tqh(pathData.tqd(item2.tri), string.Empty, true);
                        pathData.tqh(pathData.tqd(text3), pathData.tqd(item2.tri), fontCache);
                    }
                }
            }
        }

        Thread.CurrentThread.CurrentCulture = currentCulture;
    }

    /// <summary>
    /// The prefix from b is removed from the first operand to get the resource name, and a missing
    /// name does nothing.
    /// </summary>
    private void DrawFormXObject(string[] operands, FontCache2 fontCache)
    {
        string name = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", 0), "");
        if (!xtc.anxx(name))
        {
            return;
        }

        // A resource that is not already a ContentStream2 is wrapped from its dictionary.
        ContentStream2 form = xtc.anxy(name) as ContentStream2;
        if (form == null)
        {
            form = new ContentStream2(xtc.anxy(name) as PdfDictionary, name);
        }

        form.xzv(xwc().zvm());
        ContentElementCollection elements = form.xzt(xtc);
        // The form's own resources are merged with those from xwc().zvj(), while a second,
        // unmerged set built the same way goes to xtd on the child.
        ResourceSet resources = ContentStream2.xzv(form.xzx(), form.xzw());
        resources.anxw(xwc().zvj());
        ResourceSet parentResources = ContentStream2.xzv(form.xzx(), form.xzw());
        Type3GlyphRenderer renderer = new Type3GlyphRenderer(elements, resources, xwc());
        renderer.xtd = parentResources;
        renderer.Opacity(true);
        // A new renderer is created for the form, so its paths and state stack do not mix with
        // this one, but the same font cache is passed on.
        renderer.RenderContent(fontCache);
    }

    /// <summary>
    /// Stroking happens before filling, so the fill is painted over the inner half of the stroke
    /// line.
    /// </summary>
    private void FillAndStrokePath(FillMode fillMode, GraphicsPath path, bool stroke)
    {
        Pen pen = new Pen(xvs());
        pen.Width = xta;
        Pen pen2 = pen;
        SolidBrush brush = new SolidBrush(Tint());
        // Nothing is drawn when xvv() is null, even though the path argument is what gets painted,
        // and drawing errors are swallowed.
        if (xvv() != null)
        {
            try
            {
                path.FillMode = fillMode;
                if (stroke)
                {
                    xvu().DrawPath(pen2, path);
                }

                xvu().FillPath(brush, path);
            }
            catch
            {
            }
        }

        // The pen and brush are disposed on every path, whether or not anything was drawn.
        pen2.Dispose();
        brush.Dispose();
    }

    /// <summary>
    /// When setLeading is true, the leading is set to the negated y offset, so a move of (0, -14)
    /// stores 14.
    /// </summary>
    private void MoveTextPosition(string[] operands, bool setLeading)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        if (setLeading)
        {
            xvx(0f - y);
        }

        // xsh is replaced by xsb translated by (x, y), or left as it is when xsb is null, and then
        // passed to xvb.
        if (xsb != null)
        {
            xsh = xsb;
            xsh.Translate(x, y);
        }

        xvb(xsh);
    }

    private void MoveToNextLine()
    {
        // The y operand is formed as the negated value of xvw(); the invariant culture set in
        // RenderContent makes ToString and the later float.Parse agree on the format.
        string[] obj = new string[2]
        {
            LanvoDex.Actions.PdfNamedAction.b("", 16),
            null
        };
        float num = 0f - xvw();
        obj[1] = num.ToString();
        MoveTextPosition(obj, false);
    }

    /// <summary>
    /// Stores a rectangle with y negated but width and height kept as parsed.
    /// </summary>
    private void SetBounds(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float num = 0f - float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = float.Parse(operands[3]);
        xrx = new RectangleF(x, num, width, height);
    }

    /// <summary>
    /// Both y and height are negated, so x=10, y=20, w=30, h=40 gives corners (10,-20), (40,-20),
    /// (40,-60) and (10,-60). The position is set to the start corner before and after the closed
    /// figure.
    /// </summary>
    private void AppendRectangle(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float y = 0f - float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = 0f - float.Parse(operands[3]);
        xvb(new PointF(x, y));
        xvv().StartFigure();
        xvv().AddLine(x, y, x + width, y);
        xvv().AddLine(x + width, y, x + width, y + height);
        xvv().AddLine(x + width, y + height, x, y + height);
        xvv().CloseFigure();
        xvb(new PointF(x, y));
    }

    /// <summary>
    /// top and bottom are negated to match the flipped path coordinates, and CombineMode.Intersect
    /// means each call can only shrink the existing clip.
    /// </summary>
    internal void SetClipRectangle(float left, float top, float right, float bottom)
    {
        top = 0f - top;
        bottom = 0f - bottom;
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.StartFigure();
        graphicsPath.AddLine(left, top, right, top);
        graphicsPath.AddLine(right, top, right, bottom);
        graphicsPath.AddLine(right, bottom, left, bottom);
        graphicsPath.CloseFigure();
        xvu().SetClip(graphicsPath, CombineMode.Intersect);
    }
}
