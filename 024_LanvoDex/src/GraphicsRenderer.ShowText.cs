/*
 * Turns one content-stream operation into a change to the renderer's state or a drawing call.
 * ShowText strips the characters held in contentBytes from the operator and trims it. It then
 * looks the result up in the shared KeywordTable.ContentOperatorCodes table, which is filled on
 * first use, and switches on the integer code. Text-mode flags set by code 18 (fillAdjust,
 * clipPending, clipTextPending) are later read by the glyph and drawing branches. Layer codes
 * 57–59 keep contentVisible, which gates most fills, strokes and XObjects. Operators with no entry
 * in the table are ignored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    private void ShowText(ContentOperation operation)
    {
        string op = operation.GetOperator();
        string[] operands = operation.GetOperands();
        ContentStream stream = operation.GetStream();

        // Every occurrence of each character in contentBytes is removed from the operator,
        // wherever it sits. For example, if contentBytes held 'x', an operator "axb" would become
        // "ab" before trimming.
        char[] skipped = contentBytes;
        for (int index = 0; index < skipped.Length; index++)
        {
            char ch = skipped[index];
            if (op.Contains(ch.ToString()))
            {
                op = op.Replace(ch.ToString(), "");
            }
        }

        string key = op.Trim();
        if (key == null)
        {
            return;
        }

        // The table is static and built on the first call only, then reused by every later
        // operation. Its 66 entries map keys to codes 0 through 65, matching the capacity passed
        // to the constructor.
        if (KeywordTable.ContentOperatorCodes == null)
        {
            KeywordTable.ContentOperatorCodes = new Dictionary<string, int>(66)
            {
                { PdfNamedAction.b("", 0), 0 }, { PdfNamedAction.b("", 0), 1 }, { PdfNamedAction.b("", 0), 2 },
                { PdfNamedAction.b("", 0), 3 }, { PdfNamedAction.b("", 0), 4 }, { PdfNamedAction.b("", 0), 5 },
                { PdfNamedAction.b("", 0), 6 }, { PdfNamedAction.b("", 0), 7 }, { PdfNamedAction.b("", 0), 8 },
                { PdfNamedAction.b("", 0), 9 }, { PdfNamedAction.b("", 0), 10 }, { PdfNamedAction.b("", 0), 11 },
                { PdfNamedAction.b("", 0), 12 }, { PdfNamedAction.b("", 0), 13 }, { PdfNamedAction.b("", 0), 14 },
                { PdfNamedAction.b("", 0), 15 }, { PdfNamedAction.b("", 0), 16 }, { PdfNamedAction.b("", 0), 17 },
                { PdfNamedAction.b("", 0), 18 }, { PdfNamedAction.b("", 0), 19 }, { PdfNamedAction.b("", 0), 20 },
                { PdfNamedAction.b("", 0), 21 }, { PdfNamedAction.b("", 0), 22 }, { PdfNamedAction.b("", 0), 23 },
                { PdfNamedAction.b("", 0), 24 }, { PdfNamedAction.b("", 0), 25 }, { PdfNamedAction.b("", 0), 26 },
                { PdfNamedAction.b("", 0), 27 }, { PdfNamedAction.b("", 0), 28 }, { PdfNamedAction.b("", 0), 29 },
                { PdfNamedAction.b("", 0), 30 }, { PdfNamedAction.b("", 0), 31 }, { PdfNamedAction.b("", 0), 32 },
                { PdfNamedAction.b("", 0), 33 }, { PdfNamedAction.b("", 0), 34 }, { PdfNamedAction.b("", 0), 35 },
                { PdfNamedAction.b("", 0), 36 }, { PdfNamedAction.b("", 0), 37 }, { PdfNamedAction.b("", 0), 38 },
                { PdfNamedAction.b("", 0), 39 }, { PdfNamedAction.b("", 0), 40 }, { PdfNamedAction.b("", 0), 41 },
                { PdfNamedAction.b("", 0), 42 }, { PdfNamedAction.b("", 0), 43 }, { PdfNamedAction.b("", 0), 44 },
                { PdfNamedAction.b("", 0), 45 }, { PdfNamedAction.b("", 0), 46 }, { PdfNamedAction.b("", 0), 47 },
                { PdfNamedAction.b("", 0), 48 }, { PdfNamedAction.b("", 0), 49 }, { PdfNamedAction.b("", 0), 50 },
                { PdfNamedAction.b("", 0), 51 }, { PdfNamedAction.b("", 0), 52 }, { PdfNamedAction.b("", 0), 53 },
                { PdfNamedAction.b("", 0), 54 }, { PdfNamedAction.b("", 0), 55 }, { PdfNamedAction.b("", 0), 56 },
                { PdfNamedAction.b("", 0), 57 }, { PdfNamedAction.b("", 0), 58 }, { PdfNamedAction.b("", 0), 59 },
                { PdfNamedAction.b("", 0), 60 }, { PdfNamedAction.b("", 0), 61 }, { PdfNamedAction.b("", 0), 62 },
                { PdfNamedAction.b("", 0), 63 }, { PdfNamedAction.b("", 0), 64 }, { PdfNamedAction.b("", 0), 65 }
            };
        }

        int code;
        // A key not in the table returns without touching any state, so unrecognised operators are
        // skipped silently.
        if (!KeywordTable.ContentOperatorCodes.TryGetValue(key, out code))
        {
            return;
        }

        switch (code)
        {
            case 0:
                SaveState();
                return;
            case 1:
                RestoreState();
                return;
            case 2:
                SetTransformMatrix(operands);
                pathPending = true;
                return;
            // When fontNameStack is empty, the state is saved before the matrix is concatenated.
            // While IsMatrixLocked reports true, the concatenation is skipped but that save still
            // happens.
            case 3:
                if (fontNameStack.Count == 0)
                {
                    SaveState();
                }
                if (!IsMatrixLocked())
                {
                    ConcatenateMatrix(operands);
                }
                return;
            // Resets the current matrix through SetCurrentMatrix and clears the text matrix,
            // pathPending and baseMatrix. Code 5 differs: it also drops currentFont and assigns
            // currentMatrix directly instead of calling SetCurrentMatrix.
            case 4:
                SetCurrentMatrix(new Matrix());
                textMatrix = new Matrix();
                pathPending = false;
                baseMatrix = null;
                return;
            case 5:
                currentFont = null;
                currentMatrix = new Matrix();
                textMatrix = new Matrix();
                pathPending = false;
                baseMatrix = null;
                return;
            case 6:
                TranslateToPageOrigin();
                pathPending = true;
                return;
            // Glyphs are drawn only when fill or stroke is enabled by the rendering-mode flags and
            // the current layer is visible. After drawing, elementDrawn is set and pathPending
            // cleared, whatever it was set to just before.
            case 7:
            case 8:
            case 9:
                if ((fillAdjust || clipPending) && contentVisible)
                {
                    // op here is the stripped but untrimmed operator, so it is trimmed again
                    // before comparing it with the key.
                    if (op.Trim() == PdfNamedAction.b("", 0))
                    {
                        pathPending = true;
                    }
                    RenderType3Glyph(operands, op);
                    elementDrawn = true;
                    pathPending = false;
                }
                return;
            case 10:
                SetTextRiseOperand(operands);
                return;
            // The branch is chosen by the shape of the operands. Two operands whose first starts
            // with '/' go to SetTextRiseOperand, so ["/F1","12"] takes that path. Any other pair
            // is a transform, six operands set the matrix, and one parenthesised string is drawn
            // as a glyph. Any exception is swallowed, so a failed parse can leave state partly
            // updated.
            case 11:
                try
                {
                    if (operands.Length == 2 && operands[0].Length > 0 && operands[0][0] == '/')
                    {
                        SetTextRiseOperand(operands);
                    }
                    else if (operands.Length == 2)
                    {
                        ApplyTransform(operands, true);
                        pathPending = true;
                    }
                    else if (operands.Length == 6)
                    {
                        SetTransformMatrix(operands);
                        pathPending = true;
                    }
                    else if (operands.Length == 1
                        && operands[0].Length > 0
                        && operands[0][0] == '('
                        && operands[0][operands[0].Length - 1] == ')'
                        && contentVisible
                        && (fillAdjust || clipPending))
                    {
                        RenderType3Glyph(operands, op);
                    }
                }
                catch
                {
                }
                return;
            case 12:
                ApplyTransform(operands, true);
                pathPending = true;
                return;
            case 13:
                ApplyTransform(operands, false);
                pathPending = true;
                return;
            case 14:
                // float.Parse without a format provider follows the current culture. A missing
                // operand throws out of ShowText, because this branch has no try.
                textLeading = float.Parse(operands[0]);
                pathPending = true;
                return;
            case 15:
                SetMiterLimit(operands);
                pathPending = true;
                return;
            case 16:
                SetDashScale(operands);
                pathPending = true;
                return;
            case 17:
                SetLineWidth(operands);
                pathPending = true;
                return;
            case 18:
                {
                    // textRenderingModeValue is stored even when the number matches no enum
                    // member; in that case the three flags keep their previous values.
                    int mode = int.Parse(operands[0]);
                    textRenderingModeValue = mode;
                    switch ((LanvoDex.Graphics.TextRenderingMode)mode)
                    {
                        case LanvoDex.Graphics.TextRenderingMode.Fill:
                            clipTextPending = false;
                            fillAdjust = true;
                            clipPending = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.Stroke:
                            clipTextPending = false;
                            fillAdjust = false;
                            clipPending = true;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.FillStroke:
                            clipTextPending = false;
                            fillAdjust = true;
                            clipPending = true;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.None:
                            clipTextPending = false;
                            fillAdjust = false;
                            clipPending = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.ClipFill:
                            fillAdjust = true;
                            clipPending = false;
                            clipTextPending = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.ClipStroke:
                            fillAdjust = false;
                            clipPending = true;
                            clipTextPending = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.ClipFillStroke:
                            clipTextPending = false;
                            fillAdjust = true;
                            clipPending = true;
                            break;
                        // Clip is the only mode that sets clipTextPending. Every other listed mode
                        // clears it, and codes 31 and 32 consume it by resetting it and skipping
                        // their normal work.
                        case LanvoDex.Graphics.TextRenderingMode.Clip:
                            clipTextPending = true;
                            fillAdjust = true;
                            clipPending = true;
                            break;
                    }
                    return;
                }
            case 19:
                GetColorState().SetStrokeColorSpace(LoadColorSpace(operands));
                return;
            case 20:
                GetColorState().SetFillColorSpace(LoadColorSpace(operands));
                return;
            // Codes 21/22, 27/28 and 29/30 first replace the stroke or fill colour space (RGB,
            // Gray or a named space) and then read the colour from operands. Codes 23–26 keep
            // whatever space is already set.
            case 21:
                GetColorState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetStrokeColorSpace());
                return;
            case 22:
                GetColorState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetFillColorSpace());
                return;
            case 23:
            case 24:
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetStrokeColorSpace());
                return;
            case 25:
            case 26:
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetFillColorSpace());
                return;
            case 27:
                GetColorState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetStrokeColorSpace());
                return;
            case 28:
                GetColorState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetFillColorSpace());
                return;
            case 29:
                GetColorState().SetStrokeColorSpace(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 0)));
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetStrokeColorSpace());
                return;
            case 30:
                GetColorState().SetFillColorSpace(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 0)));
                SetColorFromOperands(operands, PdfNamedAction.b("", 0), GetColorState().GetFillColorSpace());
                return;
            case 31:
                {
                    // The Graphics state is saved so that the one-unit shift below does not
                    // outlast this operation. The shift goes along x when hasClip is set and along
                    // y otherwise.
                    System.Drawing.Drawing2D.GraphicsState state = GetGraphics().Save();
                    if (hasClip)
                    {
                        GetGraphics().TranslateTransform(-1f, 0f);
                    }
                    else
                    {
                        GetGraphics().TranslateTransform(0f, -1f);
                    }

                    // A pending text clip is consumed here instead of drawing anything. Outside a
                    // form, image effects are drawn from the stream. Inside a form, the Type 3
                    // graphics are built or updated, and the result shares this renderer's
                    // contentElements list.
                    if (clipTextPending)
                    {
                        clipTextPending = false;
                    }
                    else if (!formActive)
                    {
                        ContentHelper.DrawImageEffects(this, GetGraphics(), stream);
                    }
                    else
                    {
                        type3Graphics = ContentHelper.BuildType3Font(this, GetGraphics(), stream, type3Graphics);
                        if (type3Graphics != null)
                        {
                            type3Graphics.ContentElements = contentElements;
                        }
                    }
                    GetGraphics().Restore(state);
                    return;
                }
            case 32:
                // Like code 31, a pending text clip makes this operation do nothing except clear
                // the flag.
                if (clipTextPending)
                {
                    clipTextPending = false;
                    return;
                }
                if (contentVisible)
                {
                    RunGraphicsOperation(operands);
                }
                return;
            case 33:
                AddRectanglePath(operands);
                // Text-field (Tx) content also narrows the clip to the rectangle just added to the
                // path.
                if (GetFieldType() == LanvoDex.General.FormFieldFTType.Tx)
                {
                    SetClipRectangle(operands);
                }
                return;
            case 34:
                MoveTo(operands);
                return;
            case 35:
                ProcessFontResources(operands);
                return;
            case 36:
                CloseCurrentFigure();
                if (contentVisible)
                {
                    FillWithBrush(FillMode.Winding);
                }
                return;
            // Alternate is GDI+'s even-odd rule and Winding its nonzero rule. Unlike code 36, this
            // branch closes the figure and fills without checking contentVisible.
            case 37:
                CloseCurrentFigure();
                FillWithBrush(FillMode.Alternate);
                return;
            case 38:
                if (contentVisible)
                {
                    FillWithBrush(FillMode.Winding);
                }
                return;
            case 39:
                if (contentVisible)
                {
                    FillWithBrush(FillMode.Alternate);
                }
                return;
            case 40:
                // Discards any path built so far by installing a fresh empty GraphicsPath.
                SetCurrentPath(new GraphicsPath());
                return;
            case 41:
                return;
            // horizontalScale changes only when at least one operand is present; otherwise the old
            // value stays.
            case 42:
                if (operands != null && operands.Length > 0)
                {
                    horizontalScale = float.Parse(operands[0]);
                }
                return;
            // CombineMode.Intersect only narrows the existing clip. The nonzero clip is applied
            // only when the path has points, whereas code 44 intersects even with an empty path.
            case 43:
                GetCurrentPath().FillMode = FillMode.Winding;
                if (GetCurrentPath().PointCount > 0)
                {
                    GetGraphics().SetClip(GetCurrentPath(), CombineMode.Intersect);
                }
                return;
            case 44:
                GetCurrentPath().FillMode = FillMode.Alternate;
                GetGraphics().SetClip(GetCurrentPath(), CombineMode.Intersect);
                return;
            case 45:
                if (contentVisible)
                {
                    StrokePath(FillMode.Winding);
                }
                return;
            case 46:
                CloseCurrentFigure();
                if (contentVisible)
                {
                    StrokePath(FillMode.Winding);
                }
                return;
            // The current point is reset to PointF.Empty even when the fill is skipped for a
            // hidden layer.
            case 47:
                if (contentVisible)
                {
                    FillWithResource(FillMode.Alternate);
                }
                SetCurrentPoint(PointF.Empty);
                return;
            case 48:
            case 49:
                if (contentVisible)
                {
                    FillWithResource(FillMode.Winding);
                }
                SetCurrentPoint(PointF.Empty);
                return;
            case 50:
                AddSmoothCurve(operands);
                return;
            case 51:
                AddCurveFromArgs(operands);
                return;
            case 52:
                CloseCurrentFigure();
                return;
            case 53:
                ParseSegmentCommand(operands);
                return;
            case 54:
                AddCurveSegment(operands);
                return;
            case 55:
                AddLineSegment(operands);
                return;
            case 56:
                if (contentVisible)
                {
                    ProcessXObject(operands);
                }
                return;
            // Pushes the layer that FindLayer finds onto the layer stack, and visibility follows
            // that layer's Displayed flag. Code 59 pops it again.
            case 57:
            case 58:
                {
                    LanvoDex.PageLayerDefine layer = FindLayer(operands);
                    layers.Add(layer);
                    contentVisible = layer.Displayed;
                    return;
                }
            // Popping an empty stack is tolerated. Afterwards, visibility comes from the new top
            // layer, or becomes true when no layer is left. For example, pushing a hidden layer
            // and then a shown one makes content visible; one pop hides it again, and a second pop
            // shows it.
            case 59:
                if (layers.Count > 0)
                {
                    layers.RemoveAt(layers.Count - 1);
                }
                if (layers.Count != 0)
                {
                    contentVisible = layers[layers.Count - 1].Displayed;
                }
                else
                {
                    contentVisible = true;
                }
                return;
            // A nonzero operand is applied as a vertical shift and remembered. A zero operand
            // undoes the remembered shift. For example, 5 translates by 5 and stores 5; a later 0
            // translates by -5 and stores 0. Nothing happens while currentMatrix is null.
            case 60:
                {
                    if (currentMatrix == null)
                    {
                        return;
                    }
                    float offset = float.Parse(operands[0]);
                    if (offset != 0f)
                    {
                        savedYOffset = offset;
                    }
                    else
                    {
                        offset = -savedYOffset;
                        savedYOffset = 0f;
                    }
                    currentMatrix.Translate(0f, offset);
                    SetCurrentMatrix(currentMatrix);
                    pathPending = true;
                    return;
                }
            // Codes 61 and 62 map 0, 1 and 2 to GDI+ cap and join styles. Any other integer leaves
            // the current style unchanged.
            case 61:
                switch (int.Parse(operands[0]))
                {
                    case 0:
                        lineCapStyle = LineCap.Flat;
                        break;
                    case 1:
                        lineCapStyle = LineCap.Round;
                        break;
                    case 2:
                        lineCapStyle = LineCap.Square;
                        break;
                }
                return;
            case 62:
                switch (int.Parse(operands[0]))
                {
                    case 0:
                        lineJoinStyle = LineJoin.Miter;
                        break;
                    case 1:
                        lineJoinStyle = LineJoin.Round;
                        break;
                    case 2:
                        lineJoinStyle = LineJoin.Bevel;
                        break;
                }
                return;
            // Writes lineWidth directly from the first operand, whereas code 17 goes through
            // SetLineWidth and also sets pathPending.
            case 63:
                lineWidth = float.Parse(operands[0]);
                return;
            default:
                return;
        }
    }
}
