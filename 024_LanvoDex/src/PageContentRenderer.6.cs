/*
 * Renders form appearance streams into the shared Graphics, dispatches named content-stream
 * operators to state, path, clip, text and transform handlers, and resolves layer definitions from
 * operands. RenderAppearance builds a transform from the target bounds and the appearance or form
 * box, then hands the form stream to a ContentStreamHelper that executes it back against this
 * renderer. Whether it collects images or draws directly depends on hasPendingState. Its result is
 * written into hasUnhandledOperator, the same flag the text operators in ExecuteOperator set.
 * FindLayer matches an operand id against the page widget's layer list and creates a new
 * definition when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
{
    private void RenderAppearance(PdfDictionary formDictionary, PdfDictionary appearanceDictionary, RectangleF bounds, int rotation, string mode)
    {
        SaveState();
        // This Graphics state is restored on both return paths, which undoes every transform
        // applied below.
        GraphicsState graphicsState = wlb().Save();

        if (mode == "" || mode == "")
        {
            // Elements[3] is the y-scale of the current transform. When it is negative, a flip
            // about the page height is combined in through MatrixHelper.nhw.
            if (wlb().Transform.Elements[3] < 0f)
            {
                wlb().Transform = MatrixHelper.nhw(new Matrix(1f, 0f, 0f, -1f, 0f, -Page.ybf()), wlb().Transform);
            }
        }

        // This moves the origin to the target corner with Y negated. For example, bounds at (100,
        // 50) give a translation of (100, -50).
        wlb().Transform = MatrixHelper.nhw(new Matrix(1f, 0f, 0f, 1f, bounds.X, -bounds.Y), wlb().Transform);

        if (appearanceDictionary != null && appearanceDictionary.ContainsName(""))
        {
            PdfArray boxArray = appearanceDictionary.GetEntry("") as PdfArray;
            RectangleF box = boxArray.GetBounds();
            // This maps the appearance box onto the bounds. For example, bounds of 200x100 with a
            // box of 100x50 give a scale of (2, 2).
            wlb().ScaleTransform(bounds.Width / box.Width, bounds.Height / box.Height);
        }

        // With no form dictionary, only a blue line is drawn along the top edge, as wide as the
        // bounds. Any drawing exception is swallowed, and the pen and state are released before
        // returning.
        if (formDictionary == null)
        {
            Pen pen = new Pen(Color.Blue);
            try
            {
                wlb().DrawLine(pen, new PointF(0f, 0f), new PointF(bounds.Width, 0f));
            }
            catch
            {
            }
            pen.Dispose();
            wlb().Restore(graphicsState);
            return;
        }

        if (formDictionary.ContainsName(""))
        {
            PdfObject boxObject = formDictionary.GetEntry("");
            if (boxObject != null)
            {
                // An indirect reference is resolved through aivy first so that the array test
                // below sees the target object.
                if (boxObject is PdfReference)
                {
                    boxObject = (boxObject as PdfReference).aivy();
                }
                if (boxObject is PdfArray)
                {
                    PdfArray formBoxArray = boxObject as PdfArray;
                    RectangleF formBox = formBoxArray.GetBounds();
                    // A form box with a negative Y origin is shifted by that amount before
                    // scaling.
                    if (formBox.Y < 0f)
                    {
                        wlb().TranslateTransform(0f, formBox.Y);
                    }
                    // In this mode with a positive rotation, the form box's width and height are
                    // swapped in the scale. For example, bounds of 100x200 with a form box of
                    // 200x100 give a scale of (1, 1).
                    if (mode == "" && rotation > 0)
                    {
                        if (formBox.Height != 0f && formBox.Width != 0f)
                        {
                            wlb().ScaleTransform(bounds.Width / formBox.Height, bounds.Height / formBox.Width);
                        }
                    }
                    else if (bounds.Width > 20f && formBox.Height != 0f && formBox.Width != 0f)
                    {
                        wlb().ScaleTransform(bounds.Width / formBox.Width, bounds.Height / formBox.Height);
                    }
                }
            }
        }

        // Each helper receives a freshly generated GUID string.
        ContentStreamHelper helper = new ContentStreamHelper(formDictionary, Guid.NewGuid().ToString());
        ResourceMap resources = ContentStreamHelper.wpa(helper.wpc(), formDictionary);
        if (wlj() != null)
        {
            helper.wpa(wlj().ybp());
        }
        helper.wpa(rotation);
        // When hasPendingState is set, the helper returns images and they are appended to
        // collectedImages; otherwise it draws straight onto the Graphics.
        if (hasPendingState)
        {
            Image[] images = helper.wpa(wlb(), resources, this);
            if (images != null && images.Length > 0)
            {
                for (int index = 0; index < images.Length; index++)
                {
                    collectedImages.Add(images[index]);
                }
            }
        }
        else
        {
            helper.woy(wlb(), resources, this);
        }
        // This overwrites any earlier value of the flag with the helper's result.
        hasUnhandledOperator = helper.wox();
        wlb().Restore(graphicsState);
    }

    private void ExecuteOperator(ContentOperator contentOperator)
    {
        string name = contentOperator.wpp();
        string[] operands = contentOperator.wpo();
        PdfStream stream = contentOperator.wpq();

        // Every character in contentBuffer is stripped from the name before it is trimmed and
        // matched. Names that match no case fall through and have no effect.
        char[] separators = contentBuffer;
        for (int index = 0; index < separators.Length; index++)
        {
            char separator = separators[index];
            if (name.Contains(separator.ToString()))
            {
                name = name.Replace(separator.ToString(), "");
            }
        }

        switch (name.Trim())
        {
            case "op00":
                __n59e19706d51d39f66711c265(operands);
                return;
            case "op01":
                SaveState();
                return;
            case "op02":
                ProcessPathOperands(operands);
                return;
            case "op03":
                AddLineSegment(operands);
                return;
            case "op04":
                AddBezierCurve(operands);
                return;
            case "op05":
                AddSmoothBezierCurve(operands);
                return;
            case "op06":
                AddBezierCurveWithCurrentPoint(operands);
                return;
            case "op07":
                wkv();
                return;
            case "op08":
                if (operands != null && operands.Length > 0)
                {
                    // float.Parse uses the current culture, and it throws on a non-numeric
                    // operand.
                    lineWidth = float.Parse(operands[0]);
                }
                return;
            case "op09":
                // The clip is intersected only when the path has points, so an empty path leaves
                // the clip unchanged.
                wlc().FillMode = FillMode.Winding;
                if (wlc().PointCount > 0)
                {
                    wlb().SetClip(wlc(), CombineMode.Intersect);
                }
                return;
            case "op10":
                wkj(new GraphicsPath());
                return;
            case "op11":
                ConcatMatrix(operands);
                return;
            case "op12":
                SetTransform(new Matrix());
                return;
            case "op13":
                SetFontAndSize(operands);
                return;
            case "op14":
                SetMatrix(operands);
                return;
            case "op15":
            {
                // The transform is nudged by one unit, along X when IsClipping and along Y
                // otherwise, and is restored after drawing.
                GraphicsState state = wlb().Save();
                if (IsClipping)
                {
                    wlb().TranslateTransform(-1f, 0f);
                }
                else
                {
                    wlb().TranslateTransform(0f, -1f);
                }
                if (clipPending)
                {
                    // A pending clip consumes this invocation: nothing is drawn and the flag is
                    // cleared.
                    clipPending = false;
                }
                else if (!win)
                {
                    ContentStreamHelper.woy(this, wlb(), (PdfDictionary)stream);
                }
                else
                {
                    // In the win path, type3Graphics is carried across calls and is given the
                    // current contentElements.
                    type3Graphics = ContentStreamHelper.wpa(this, wlb(), (PdfDictionary)stream, type3Graphics);
                    if (type3Graphics != null)
                    {
                        type3Graphics.ContentElements = contentElements;
                    }
                }
                wlb().Restore(state);
                return;
            }
            case "op16":
                RestoreState();
                return;
            case "op17":
            case "op18":
            case "op19":
                // These three operators are processed only while stroking and outlined or
                // text-clipped, and handling them marks an unhandled operator.
                if ((IsOutlined || HasTextClip) && isStroking)
                {
                    ProcessTextObject(operands, name);
                    hasUnhandledOperator = true;
                }
                return;
            case "op20":
                // Both the path state and currentMatrix are reset, the matrix to identity.
                ActivePathState = null;
                currentMatrix = new Matrix();
                return;
            case "op21":
                if (isStroking)
                {
                    DrawStrokedPath(FillMode.Winding);
                }
                return;
        }
    }

    private PageLayerDefine FindLayer(string[] operands)
    {
        PageLayerDefine layer = null;
        string layerId = "";
        // The id comes from the second operand with leading slashes removed. With fewer than two
        // operands it stays at its initial value.
        if (operands.Length > 1)
        {
            layerId = operands[1].TrimStart(new char[] { '/' });
        }
        if (Page.ybp() is PdfPageWidget)
        {
            List<PageLayerDefine> layers = (Page.ybp() as PdfPageWidget).PageLayerDefines;
            foreach (PageLayerDefine candidate in layers)
            {
                // The comparison ignores case under the current culture, and the first match wins.
                if (candidate.LayerId.Equals(layerId, StringComparison.CurrentCultureIgnoreCase))
                {
                    layer = candidate;
                    break;
                }
            }
        }
        if (layer == null)
        {
            // When no layer matches, a new definition is built with the id passed as both of its
            // first two arguments.
            layer = new PageLayerDefine(layerId, layerId, true);
        }
        return layer;
    }
}
