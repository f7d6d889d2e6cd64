/*
 * Draws parts of a PDF page's content onto a GDI+ Graphics surface. DrawXObject places an embedded
 * object by combining translation and scale transforms from the target bounds and the object's
 * rectangle arrays. It then either draws the object through ImageXObject or collects the returned
 * images, and restores the saved graphics state afterwards. ProcessContent strips delimiters from
 * an operator, looks it up in a shared table that is built on first use, and dispatches to path,
 * state, matrix and drawing helpers. FindLayer finds a layer definition by id and falls back to a
 * new one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PageRenderer
{
    private void DrawXObject(PdfDictionary xObject, PdfDictionary form, RectangleF bounds, int index, string subtype)
    {
        // The Graphics state saved in gs is restored on both exits, including the early return for
        // a null xObject, so transforms applied below do not leak into later drawing.
        SaveState();
        GraphicsState gs = GetGraphics().Save();
        if (subtype == PdfNamedAction.b("", 13) || subtype == PdfNamedAction.b("", 13))
        {
            // Elements[3] is the matrix's M22 entry; a negative value means the current transform
            // flips the y axis, and only then is a further flip by the page height combined in.
            if (GetGraphics().Transform.Elements[3] < 0f)
            {
                GetGraphics().Transform = MatrixHelper.Multiply(new Matrix(1f, 0f, 0f, -1f, 0f, -Page.GetHeight()), GetGraphics().Transform);
            }
        }
        // Moves the origin to the bounds corner with Y negated; bounds at (50, 100) translate by
        // (50, -100).
        GetGraphics().Transform = MatrixHelper.Multiply(new Matrix(1f, 0f, 0f, 1f, bounds.X, -bounds.Y), GetGraphics().Transform);
        // Scales so the form's rectangle fills bounds: a 200x100 rectangle drawn into 100x100
        // bounds scales by 0.5 horizontally and 1 vertically.
        if (form != null && form.ContainsKey(PdfNamedAction.b("", 13)))
        {
            PdfArray box = form.GetValue(PdfNamedAction.b("", 13)) as PdfArray;
            RectangleF rect = box.ToRectangle();
            GetGraphics().ScaleTransform(bounds.Width / rect.Width, bounds.Height / rect.Height);
        }
        // With no object to draw, a single blue line across the top edge of bounds is drawn as a
        // marker; any drawing exception is swallowed before the state is restored.
        if (xObject == null)
        {
            Pen pen = new Pen(Color.Blue);
            try
            {
                GetGraphics().DrawLine(pen, new PointF(0f, 0f), new PointF(bounds.Width, 0f));
            }
            catch
            {
            }
            pen.Dispose();
            GetGraphics().Restore(gs);
            return;
        }
        if (xObject.ContainsKey(PdfNamedAction.b("", 13)))
        {
            PdfObject entry = xObject.GetValue(PdfNamedAction.b("", 13));
            if (entry != null)
            {
                // An indirect reference is resolved through Target so the rectangle can be read
                // from the array it points to.
                if (entry is PdfReference)
                {
                    entry = ((PdfReference)entry).Target();
                }
                PdfArray array = entry as PdfArray;
                if (array != null)
                {
                    RectangleF rect = array.ToRectangle();
                    // A negative rectangle origin shifts drawing along y by that amount; Y = -20
                    // translates by -20.
                    if (rect.Y < 0f)
                    {
                        GetGraphics().TranslateTransform(0f, rect.Y);
                    }
                    // For this subtype at a positive index, width and height swap roles in the
                    // ratio: a 100x50 rectangle drawn into 50x100 bounds gives 50/50 = 1 and
                    // 100/100 = 1.
                    if (subtype == PdfNamedAction.b("", 13) && index > 0)
                    {
                        if (rect.Height != 0f && rect.Width != 0f)
                        {
                            GetGraphics().ScaleTransform(bounds.Width / rect.Height, bounds.Height / rect.Width);
                        }
                    }
                    else if (bounds.Width > 20f)
                    {
                        // This branch scales only when bounds are wider than 20 units. Both
                        // branches skip a rectangle with a zero side, which would otherwise divide
                        // by zero.
                        if (rect.Height != 0f && rect.Width != 0f)
                        {
                            GetGraphics().ScaleTransform(bounds.Width / rect.Width, bounds.Height / rect.Height);
                        }
                    }
                }
            }
        }
        // Each call passes a freshly generated GUID string, so repeated draws of the same
        // dictionary get different values.
        ImageXObject image = new ImageXObject(xObject, Guid.NewGuid().ToString());
        ResourceDictionary2 resources = ImageXObject.BuildResources(image.GetResources(), xObject);
        if (GetSourcePage() != null)
        {
            image.SetPage(GetSourcePage().GetPageBase());
        }
        image.SetIndex(index);
        // In simple mode the images returned by DrawImages are appended to extractedImages, and a
        // null or empty result adds nothing; otherwise Draw is used and nothing is collected.
        if (useSimpleRendering)
        {
            Image[] images = image.DrawImages(GetGraphics(), resources, this);
            if (images != null && images.Length > 0)
            {
                for (int i = 0; i < images.Length; i++)
                {
                    extractedImages.Add(images[i]);
                }
            }
        }
        else
        {
            image.Draw(GetGraphics(), resources, this);
        }
        // Overwrites any earlier hasPendingShow with the wrapper's pending state before the
        // graphics state is restored.
        hasPendingShow = image.GetPendingState();
        GetGraphics().Restore(gs);
    }

    private void ProcessContent(ActionItem item)
    {
        int index;
        Dictionary<string, int> dic;

        string operand = item.GetOperator();
        string[] operands = item.GetOperands();
        PdfStream stream = item.GetStream();
        // Every delimiter character is removed and the result is trimmed, so an operator token
        // with such characters attached still matches a table key.
        char[] delimiters = Delimiters;
        for (int i = 0; i < delimiters.Length; i++)
        {
            char c = delimiters[i];
            if (operand.Contains(c.ToString()))
            {
                operand = operand.Replace(c.ToString(), "");
            }
        }
        string text = operand.Trim();
        // The table is stored on OperatorTable on first use and reused by later calls; each key
        // maps to the case number handled below.
        if (OperatorTable.OperatorIndices == null)
        {
            dic = new Dictionary<string, int>(22)
            {
                { PdfNamedAction.b("", 6), 0 },
                { PdfNamedAction.b("", 6), 1 },
                { PdfNamedAction.b("", 6), 2 },
                { PdfNamedAction.b("", 6), 3 },
                { PdfNamedAction.b("", 6), 4 },
                { PdfNamedAction.b("", 6), 5 },
                { PdfNamedAction.b("", 6), 6 },
                { PdfNamedAction.b("", 6), 7 },
                { PdfNamedAction.b("", 6), 8 },
                { PdfNamedAction.b("", 6), 9 },
                { PdfNamedAction.b("", 6), 10 },
                { PdfNamedAction.b("", 6), 11 },
                { PdfNamedAction.b("", 6), 12 },
                { PdfNamedAction.b("", 6), 13 },
                { PdfNamedAction.b("", 6), 14 },
                { PdfNamedAction.b("", 6), 15 },
                { PdfNamedAction.b("", 6), 16 },
                { PdfNamedAction.b("", 6), 17 },
                { PdfNamedAction.b("", 6), 18 },
                { PdfNamedAction.b("", 6), 19 },
                { PdfNamedAction.b("", 6), 20 },
                { PdfNamedAction.b("", 6), 21 }
            };
            OperatorTable.OperatorIndices = dic;
        }
        // Operators missing from the table return without any effect.
        if (!OperatorTable.OperatorIndices.TryGetValue(text, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                {
                    MoveTo(operands);
                    break;
                }
            case 1:
                {
                    SaveState();
                    break;
                }
            case 2:
                {
                    AddPathCommands(operands);
                    break;
                }
            case 3:
                {
                    AddLineSegment(operands);
                    break;
                }
            case 4:
                {
                    AddCurveSegment(operands);
                    break;
                }
            case 5:
                {
                    AddSmoothCurveSegment(operands);
                    break;
                }
            case 6:
                {
                    AddCurveToSegment(operands);
                    break;
                }
            case 7:
                {
                    ClosePath();
                    break;
                }
            case 8:
                {
                    // Only the first operand is read, parsed with the invariant culture so a
                    // period is the decimal separator; with no operands lineWidth2 keeps its
                    // value.
                    if (operands != null && operands.Length > 0)
                    {
                        lineWidth2 = float.Parse(operands[0], CultureInfo.InvariantCulture);
                    }
                    break;
                }
            case 9:
                {
                    // Sets non-zero winding and intersects the clip with the current path; an
                    // empty path leaves the clip unchanged.
                    GetCurrentPath().FillMode = FillMode.Winding;
                    if (GetCurrentPath().PointCount > 0)
                    {
                        GetGraphics().SetClip(GetCurrentPath(), CombineMode.Intersect);
                    }
                    break;
                }
            case 10:
                {
                    SetCurrentPath(new GraphicsPath());
                    break;
                }
            case 11:
                {
                    ConcatMatrixOperands(operands);
                    break;
                }
            case 12:
                {
                    SetBaseMatrix(new Matrix());
                    break;
                }
            case 13:
                {
                    ApplyFontSize(operands);
                    break;
                }
            case 14:
                {
                    SetMatrixOperands(operands);
                    break;
                }
            case 15:
                {
                    // Offsets by one negative unit (along x when IsSkipped, otherwise y) for this
                    // operation only, because gstate is restored at the end.
                    GraphicsState gstate = GetGraphics().Save();
                    if (IsSkipped)
                    {
                        GetGraphics().TranslateTransform(-1f, 0f);
                    }
                    else
                    {
                        GetGraphics().TranslateTransform(0f, -1f);
                    }
                    // skipNextOperand suppresses exactly one render and is cleared here. Inline
                    // mode builds or updates type3Graphics and attaches contentElements; otherwise
                    // the stream is rendered directly.
                    if (skipNextOperand)
                    {
                        skipNextOperand = false;
                    }
                    else if (!isInlineMode)
                    {
                        ImageXObject.RenderStream(this, GetGraphics(), (PdfDictionary)stream);
                    }
                    else
                    {
                        type3Graphics = ImageXObject.CreateType3Graphics(this, GetGraphics(), (PdfDictionary)stream, type3Graphics);
                        if (type3Graphics != null)
                        {
                            type3Graphics.ContentElements = contentElements;
                        }
                    }
                    GetGraphics().Restore(gstate);
                    break;
                }
            case 16:
                {
                    RestoreState();
                    break;
                }
            case 17:
            case 18:
            case 19:
                {
                    // Three table entries share this case. A glyph is rendered only when a clip is
                    // pending and either even-odd fill or stroke is set, and RenderGlyph receives
                    // the delimiter-stripped operator.
                    if ((EvenOddFill || IsStroked) && isClipPending)
                    {
                        RenderGlyph(operands, operand);
                        hasPendingShow = true;
                    }
                    break;
                }
            case 20:
                {
                    // Clears the pen and resets baseMatrix3 to the identity matrix.
                    CurrentPen = null;
                    baseMatrix3 = new Matrix();
                    break;
                }
            case 21:
                {
                    // Strokes with winding fill mode, but only while a clip is pending.
                    if (isClipPending)
                    {
                        StrokePath(FillMode.Winding);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Matches the second operand against layer ids, ignoring case under the current culture and
    /// ignoring leading slashes; the first match in list order wins.
    /// </summary>
    private LanvoDex.PageLayerDefine FindLayer(string[] operands)
    {
        LanvoDex.PageLayerDefine layer = null;
        string layerId = "";
        // With fewer than two operands no id is read from the operands.
        if (operands.Length > 1)
        {
            layerId = operands[1].TrimStart(new char[] { '/' });
        }
        // Only a page base of type PdfPageWidget is searched; any other type goes straight to the
        // fallback.
        LanvoDex.PdfPageWidget widget = Page.GetPageBase() as LanvoDex.PdfPageWidget;
        if (widget != null)
        {
            List<LanvoDex.PageLayerDefine> defines = widget.PageLayerDefines;
            foreach (LanvoDex.PageLayerDefine define in defines)
            {
                if (define.LayerId.Equals(layerId, StringComparison.CurrentCultureIgnoreCase))
                {
                    layer = define;
                    break;
                }
            }
        }
        // When nothing matches, a new definition is built with the id in both of its first two
        // arguments, so callers always get a non-null layer.
        if (layer == null)
        {
            layer = new LanvoDex.PageLayerDefine(layerId, layerId, true);
        }
        return layer;
    }
}
