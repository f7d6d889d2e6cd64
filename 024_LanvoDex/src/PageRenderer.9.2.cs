/*
 * Carries out one parsed page-content operator against the renderer's own drawing state.
 * RenderOperators strips the characters in Delimiters from the operator name, trims it, and looks
 * it up in a shared name-to-index table that is built once on first use. A switch on that index
 * then changes matrices, text flags, colour spaces, line settings, path or clip state, or layer
 * visibility. Several cases share flags: the text rendering mode case sets EvenOddFill, IsStroked
 * and skipNextOperand, and other cases later read them. The layer cases set isClipPending, which
 * gates most glyph, path and colour output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using PageLayerDefine = LanvoDex.PageLayerDefine;
using FormFieldFTType = LanvoDex.General.FormFieldFTType;
using PDFColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace;
using ColorSpaceType = LanvoDex.General.Render.ColorSpace.ColorSpaceType;
using TextRenderingMode = LanvoDex.Graphics.TextRenderingMode;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Handles a single ActionItem and returns without any effect when the cleaned operator name is
    /// not in the table; the operand array and PdfStream are read from the item once and shared by
    /// every case below.
    /// </summary>
    private void RenderOperators(ActionItem item)
    {
        // Passed with every table key to PdfNamedAction.b, so keys built here and names compared
        // in cases 7 to 9 come from the same key.
        int stringKey = 16;
        string opName = item.vmh();
        string[] operands = item.vmf();
        PdfStream data = item.vmi();

        // Each delimiter character is deleted wherever it appears in the name; the Contains check
        // skips Replace when the character is absent. The stripped but untrimmed opName is what
        // RenderGlyph later receives.
        char[] line = this.Delimiters;
        for (int p = 0; p < line.Length; p++)
        {
            char c = line[p];
            if (opName.Contains(c.ToString()))
                opName = opName.Replace(c.ToString(), "");
        }

        // Only the trimmed form is used for the table lookup and the name comparison in cases 7 to
        // 9.
        string trimmed = opName.Trim();

        // The table is static and built only while OperatorTable.apkk is null, so every later call
        // reuses it. Add throws on a repeated key, which would stop the table from being stored.
        if (OperatorTable.apkk == null)
        {
            // The capacity of 66 matches the 66 entries, indexes 0 through 65, that each case
            // label below relies on.
            Dictionary<string, int> table = new Dictionary<string, int>(66);
            table.Add(PdfNamedAction.b("", stringKey), 0);
            table.Add(PdfNamedAction.b("", stringKey), 1);
            table.Add(PdfNamedAction.b("", stringKey), 2);
            table.Add(PdfNamedAction.b("", stringKey), 3);
            table.Add(PdfNamedAction.b("", stringKey), 4);
            table.Add(PdfNamedAction.b("", stringKey), 5);
            table.Add(PdfNamedAction.b("", stringKey), 6);
            table.Add(PdfNamedAction.b("", stringKey), 7);
            table.Add(PdfNamedAction.b("", stringKey), 8);
            table.Add(PdfNamedAction.b("", stringKey), 9);
            table.Add(PdfNamedAction.b("", stringKey), 10);
            table.Add(PdfNamedAction.b("", stringKey), 11);
            table.Add(PdfNamedAction.b("", stringKey), 12);
            table.Add(PdfNamedAction.b("", stringKey), 13);
            table.Add(PdfNamedAction.b("", stringKey), 14);
            table.Add(PdfNamedAction.b("", stringKey), 15);
            table.Add(PdfNamedAction.b("", stringKey), 16);
            table.Add(PdfNamedAction.b("", stringKey), 17);
            table.Add(PdfNamedAction.b("", stringKey), 18);
            table.Add(PdfNamedAction.b("", stringKey), 19);
            table.Add(PdfNamedAction.b("", stringKey), 20);
            table.Add(PdfNamedAction.b("", stringKey), 21);
            table.Add(PdfNamedAction.b("", stringKey), 22);
            table.Add(PdfNamedAction.b("", stringKey), 23);
            table.Add(PdfNamedAction.b("", stringKey), 24);
            table.Add(PdfNamedAction.b("", stringKey), 25);
            table.Add(PdfNamedAction.b("", stringKey), 26);
            table.Add(PdfNamedAction.b("", stringKey), 27);
            table.Add(PdfNamedAction.b("", stringKey), 28);
            table.Add(PdfNamedAction.b("", stringKey), 29);
            table.Add(PdfNamedAction.b("", stringKey), 30);
            table.Add(PdfNamedAction.b("", stringKey), 31);
            table.Add(PdfNamedAction.b("", stringKey), 32);
            table.Add(PdfNamedAction.b("", stringKey), 33);
            table.Add(PdfNamedAction.b("", stringKey), 34);
            table.Add(PdfNamedAction.b("", stringKey), 35);
            table.Add(PdfNamedAction.b("", stringKey), 36);
            table.Add(PdfNamedAction.b("", stringKey), 37);
            table.Add(PdfNamedAction.b("", stringKey), 38);
            table.Add(PdfNamedAction.b("", stringKey), 39);
            table.Add(PdfNamedAction.b("", stringKey), 40);
            table.Add(PdfNamedAction.b("", stringKey), 41);
            table.Add(PdfNamedAction.b("", stringKey), 42);
            table.Add(PdfNamedAction.b("", stringKey), 43);
            table.Add(PdfNamedAction.b("", stringKey), 44);
            table.Add(PdfNamedAction.b("", stringKey), 45);
            table.Add(PdfNamedAction.b("", stringKey), 46);
            table.Add(PdfNamedAction.b("", stringKey), 47);
            table.Add(PdfNamedAction.b("", stringKey), 48);
            table.Add(PdfNamedAction.b("", stringKey), 49);
            table.Add(PdfNamedAction.b("", stringKey), 50);
            table.Add(PdfNamedAction.b("", stringKey), 51);
            table.Add(PdfNamedAction.b("", stringKey), 52);
            table.Add(PdfNamedAction.b("", stringKey), 53);
            table.Add(PdfNamedAction.b("", stringKey), 54);
            table.Add(PdfNamedAction.b("", stringKey), 55);
            table.Add(PdfNamedAction.b("", stringKey), 56);
            table.Add(PdfNamedAction.b("", stringKey), 57);
            table.Add(PdfNamedAction.b("", stringKey), 58);
            table.Add(PdfNamedAction.b("", stringKey), 59);
            table.Add(PdfNamedAction.b("", stringKey), 60);
            table.Add(PdfNamedAction.b("", stringKey), 61);
            table.Add(PdfNamedAction.b("", stringKey), 62);
            table.Add(PdfNamedAction.b("", stringKey), 63);
            table.Add(PdfNamedAction.b("", stringKey), 64);
            table.Add(PdfNamedAction.b("", stringKey), 65);
            OperatorTable.apkk = table;
        }

        // An unrecognised name ends the call here, so unknown operators never throw and never
        // change state.
        int index;
        if (!OperatorTable.apkk.TryGetValue(trimmed, out index))
            return;

        switch (index)
        {
            case 0:
                SaveState();
                return;
            case 1:
                RestoreState();
                return;
            case 2:
                SetMatrixOperands(operands);
                isDirty = true;
                return;
            // When fontNameStack is empty, SaveState runs first. If vhl() then returns true, the
            // operands are not concatenated, but the state saved just before stays in place.
            case 3:
                if (fontNameStack.Count == 0)
                    SaveState();
                if (vhl())
                    return;
                ConcatMatrixOperands(operands);
                return;
            // Resets the base matrix and baseMatrix2 to identity and drops any pending matrix.
            // isDirty is cleared because nothing has moved since the reset.
            case 4:
                SetBaseMatrix(new Matrix());
                baseMatrix2 = new Matrix();
                isDirty = false;
                pendingMatrix = null;
                return;
            // Like case 4, but it also clears CurrentPen and resets baseMatrix3 instead of calling
            // SetBaseMatrix.
            case 5:
                CurrentPen = null;
                baseMatrix3 = new Matrix();
                baseMatrix2 = new Matrix();
                isDirty = false;
                pendingMatrix = null;
                return;
            case 6:
                TranslateByHeight();
                isDirty = true;
                return;
            // Output happens only if case 18 left EvenOddFill or IsStroked set and the current
            // layer state allows drawing. A None rendering mode clears both flags, so these cases
            // then draw nothing.
            case 7:
            case 8:
            case 9:
                if (!EvenOddFill && !IsStroked)
                    return;
                if (!isClipPending)
                    return;
                // For one specific name, isDirty is raised before drawing so RenderGlyph sees the
                // state as changed. After any of these cases isDirty is false and hasPendingShow
                // is true.
                if (trimmed == PdfNamedAction.b("", stringKey))
                    isDirty = true;
                RenderGlyph(operands, opName);
                hasPendingShow = true;
                isDirty = false;
                return;
            case 10:
                ApplyFontSize(operands);
                return;
            case 11:
                // Every exception raised while handling these operands is caught and ignored, so
                // an unparseable value ends the case with any earlier changes kept.
                try
                {
                    // The operand shape picks the action. For example, {"/F1", "12"} goes to
                    // ApplyFontSize, {"10", "20"} translates with the true flag, and six numbers
                    // replace the matrix.
                    if (operands.Length == 2 && operands[0].Length > 0 && operands[0][0] == '/')
                    {
                        ApplyFontSize(operands);
                    }
                    else if (operands.Length == 2)
                    {
                        TranslateMatrix(operands, true);
                        isDirty = true;
                    }
                    else if (operands.Length == 6)
                    {
                        SetMatrixOperands(operands);
                        isDirty = true;
                    }
                    else if (operands.Length == 1
                        && operands[0].Length > 0
                        && operands[0][0] == '('
                        && operands[0][operands[0].Length - 1] == ')'
                        && isClipPending
                        && (EvenOddFill || IsStroked))
                    {
                        // Reached only for one operand wrapped in parentheses, under the same flag
                        // and layer conditions as cases 7 to 9.
                        RenderGlyph(operands, opName);
                    }
                }
                catch
                {
                }
                return;
            case 12:
                TranslateMatrix(operands, true);
                isDirty = true;
                return;
            case 13:
                TranslateMatrix(operands, false);
                isDirty = true;
                return;
            // Cases 14, 15, 16 and 17 all mark the state dirty after applying their operands; case
            // 14 parses operands[0] with no length check.
            case 14:
                lineWidth3 = float.Parse(operands[0]);
                isDirty = true;
                return;
            case 15:
                vhg(operands);
                isDirty = true;
                return;
            case 16:
                SetGrayLevel(operands);
                isDirty = true;
                return;
            case 17:
                vhv(operands);
                isDirty = true;
                return;
            // Each rendering mode sets the fill flag, the stroke flag and skipNextOperand
            // together. A value that matches no listed mode leaves all three as they were.
            case 18:
                {
                    TextRenderingMode mode = (TextRenderingMode)int.Parse(operands[0]);
                    switch (mode)
                    {
                        case TextRenderingMode.Fill:
                            skipNextOperand = false;
                            EvenOddFill = true;
                            IsStroked = false;
                            return;
                        case TextRenderingMode.Stroke:
                            skipNextOperand = false;
                            EvenOddFill = false;
                            IsStroked = true;
                            return;
                        case TextRenderingMode.FillStroke:
                            skipNextOperand = false;
                            EvenOddFill = true;
                            IsStroked = true;
                            return;
                        case TextRenderingMode.None:
                            skipNextOperand = false;
                            EvenOddFill = false;
                            IsStroked = false;
                            return;
                        case TextRenderingMode.ClipFill:
                            EvenOddFill = true;
                            IsStroked = false;
                            skipNextOperand = false;
                            return;
                        case TextRenderingMode.ClipStroke:
                            EvenOddFill = false;
                            IsStroked = true;
                            skipNextOperand = false;
                            return;
                        case TextRenderingMode.ClipFillStroke:
                            skipNextOperand = false;
                            EvenOddFill = true;
                            IsStroked = true;
                            return;
                        // Only Clip sets skipNextOperand, which makes the next case 31 or case 32
                        // operation do nothing and clear the flag.
                        case TextRenderingMode.Clip:
                            skipNextOperand = true;
                            EvenOddFill = true;
                            IsStroked = true;
                            return;
                    }
                    return;
                }
            // Cases 19 and 20 take a colour space resolved from the operands and hand it to oov
            // and oox respectively on the object returned by vhr().
            case 19:
                vhr().oov(ResolveColorSpace(operands));
                return;
            case 20:
                vhr().oox(ResolveColorSpace(operands));
                return;
            // In cases 21 to 30, the odd indexes from 21 to 29 plus case 24 pass vhr().ooz() as
            // the target, and the even indexes from 22 to 30 plus case 25 pass vhr().oox(). Cases
            // 21, 22, 27, 28, 29 and 30 set a colour space first; cases 23 to 26 keep the current
            // one.
            case 21:
                vhr().oov(new PDFColorSpace(ColorSpaceType.RGB));
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().ooz());
                return;
            case 22:
                vhr().oox(new PDFColorSpace(ColorSpaceType.RGB));
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().oox());
                return;
            case 23:
            case 24:
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().ooz());
                return;
            case 25:
            case 26:
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().oox());
                return;
            case 27:
                vhr().oov(new PDFColorSpace(ColorSpaceType.Gray));
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().ooz());
                return;
            case 28:
                vhr().oox(new PDFColorSpace(ColorSpaceType.Gray));
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().oox());
                return;
            case 29:
                vhr().oov(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", stringKey)));
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().ooz());
                return;
            case 30:
                vhr().oox(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", stringKey)));
                ApplyColorOperands(operands, PdfNamedAction.b("", stringKey), vhr().oox());
                return;
            // The graphics state is saved before the one-unit translation and restored afterwards,
            // so neither the shift nor anything the image call changes on vhs() outlasts this
            // case.
            case 31:
                {
                    // IsSkipped picks the axis of the shift: x moves by -1 when it is set, and y
                    // moves by -1 otherwise.
                    GraphicsState state = vhs().Save();
                    if (IsSkipped)
                        vhs().TranslateTransform(-1f, 0f);
                    else
                        vhs().TranslateTransform(0f, -1f);

                    // A pending skip from the Clip rendering mode consumes this operation.
                    // Otherwise isInlineMode picks between two ImageXObject calls, and only the
                    // second one keeps its result in type3Graphics.
                    if (skipNextOperand)
                    {
                        skipNextOperand = false;
                    }
                    else if (!isInlineMode)
                    {
                        ImageXObject.vlp(this, vhs(), (PdfDictionary)data);
                    }
                    else
                    {
                        type3Graphics = ImageXObject.vlt(this, vhs(), (PdfDictionary)data, type3Graphics);
                        if (type3Graphics != null)
                            type3Graphics.ContentElements = contentElements;
                    }
                    vhs().Restore(state);
                    return;
                }
            // The skip flag is cleared even when layer state would have blocked drawing anyway,
            // because that check comes after it.
            case 32:
                if (skipNextOperand)
                {
                    skipNextOperand = false;
                    return;
                }
                if (!isClipPending)
                    return;
                vgy(operands);
                return;
            // The rectangle is always appended; its bounds are set as well only when vhp() reports
            // the Tx field type.
            case 33:
                AppendRectangle(operands);
                if (vhp() != FormFieldFTType.Tx)
                    return;
                SetBoundsFromArgs(operands);
                return;
            case 34:
                __n59e19706d51d39f66711c265(operands);
                return;
            case 35:
                ProcessResourceOperands(operands);
                return;
            // Cases 36 to 39 paint the current path in winding or alternate mode. Every one of
            // them checks isClipPending except case 37, which closes and paints the path
            // unconditionally.
            case 36:
                ClosePath();
                if (!isClipPending)
                    return;
                PaintPath(FillMode.Winding);
                return;
            case 37:
                ClosePath();
                PaintPath(FillMode.Alternate);
                return;
            case 38:
                if (!isClipPending)
                    return;
                PaintPath(FillMode.Winding);
                return;
            case 39:
                if (!isClipPending)
                    return;
                PaintPath(FillMode.Alternate);
                return;
            case 40:
                vgz(new GraphicsPath());
                return;
            case 41:
                return;
            case 42:
                if (operands == null)
                    return;
                if (operands.Length <= 0)
                    return;
                this.lineWidth2 = float.Parse(operands[0]);
                return;
            // Case 43 skips SetClip when the path has no points, while case 44 always intersects
            // the clip with the path.
            case 43:
                __n4fc82b26aecb47d2868c4efb().FillMode = FillMode.Winding;
                if (__n4fc82b26aecb47d2868c4efb().PointCount <= 0)
                    return;
                vhs().SetClip(__n4fc82b26aecb47d2868c4efb(), CombineMode.Intersect);
                return;
            case 44:
                __n4fc82b26aecb47d2868c4efb().FillMode = FillMode.Alternate;
                vhs().SetClip(__n4fc82b26aecb47d2868c4efb(), CombineMode.Intersect);
                return;
            case 45:
                if (!isClipPending)
                    return;
                StrokePath(FillMode.Winding);
                return;
            case 46:
                ClosePath();
                if (!isClipPending)
                    return;
                StrokePath(FillMode.Winding);
                return;
            // The fill depends on layer state, but vgz(PointF.Empty) runs either way.
            case 47:
                if (isClipPending)
                    FillCurrentPath(FillMode.Alternate);
                vgz(PointF.Empty);
                return;
            case 48:
            case 49:
                if (isClipPending)
                    FillCurrentPath(FillMode.Winding);
                vgz(PointF.Empty);
                return;
            case 50:
                AddSmoothCurveSegment(operands);
                return;
            case 51:
                AddCurveToSegment(operands);
                return;
            case 52:
                ClosePath();
                return;
            case 53:
                AddPathCommands(operands);
                return;
            case 54:
                AddCurveSegment(operands);
                return;
            case 55:
                AddLineSegment(operands);
                return;
            case 56:
                if (!isClipPending)
                    return;
                ApplyColorSpaceOperands(operands);
                return;
            // Each such operator pushes its layer definition, and that layer's Displayed flag
            // becomes the gate for later drawing.
            case 57:
            case 58:
                {
                    PageLayerDefine layer = FindLayer(operands);
                    layerDefinitions.Add(layer);
                    isClipPending = layer.Displayed;
                    return;
                }
            // Popping restores the gate of the enclosing layer. With no layers left, or with an
            // empty list to begin with, drawing is allowed again.
            case 59:
                if (layerDefinitions.Count > 0)
                    layerDefinitions.RemoveAt(layerDefinitions.Count - 1);
                if (layerDefinitions.Count != 0)
                    isClipPending = layerDefinitions[layerDefinitions.Count - 1].Displayed;
                else
                    isClipPending = true;
                return;
            // A non-zero rise is stored and applied. A zero undoes the stored rise: after "3",
            // baseMatrix3 moves up by 3, then "0" moves it by -3 and textRise returns to 0.
            case 60:
                {
                    if (baseMatrix3 == null)
                        return;
                    float rise = float.Parse(operands[0]);
                    if (rise != 0f)
                    {
                        textRise = rise;
                    }
                    else
                    {
                        rise = -textRise;
                        textRise = 0f;
                    }
                    // baseMatrix3 is changed in place and then passed to SetBaseMatrix, so both
                    // hold the same translated matrix.
                    baseMatrix3.Translate(0f, rise);
                    SetBaseMatrix(baseMatrix3);
                    isDirty = true;
                    return;
                }
            // Only 0, 1 and 2 map to a LineCap; any other integer leaves lineCap unchanged, and
            // text that is not an integer throws from int.Parse.
            case 61:
                switch (int.Parse(operands[0]))
                {
                    case 0:
                        lineCap = LineCap.Flat;
                        return;
                    case 1:
                        lineCap = LineCap.Round;
                        return;
                    case 2:
                        lineCap = LineCap.Square;
                        return;
                }
                return;
            // The same rule applies to line joins: values outside 0 to 2 keep the current
            // lineJoin.
            case 62:
                switch (int.Parse(operands[0]))
                {
                    case 0:
                        lineJoin = LineJoin.Miter;
                        return;
                    case 1:
                        lineJoin = LineJoin.Round;
                        return;
                    case 2:
                        lineJoin = LineJoin.Bevel;
                        return;
                }
                return;
            // lineWidth is set from operands[0] with no dirty flag and no length check, unlike
            // lineWidth2 in case 42.
            case 63:
                this.lineWidth = float.Parse(operands[0]);
                return;
            // Cases 41, 64 and 65 are recognised names that return without any effect, so those
            // operators are consumed silently.
            case 64:
            case 65:
                return;
        }
    }
}
