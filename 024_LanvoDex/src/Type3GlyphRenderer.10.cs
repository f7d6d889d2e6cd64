/*
 * Runs a single content-stream operator for a renderer that draws Type 3 glyphs and forms onto a
 * System.Drawing surface. The operator name is stripped of the characters in contentChars and
 * trimmed. It is then looked up in a name-to-index table that is built once and kept in
 * LookupTables, and the index selects the handler; names not in the table are dropped without
 * effect. Handlers share renderer fields: the fill, stroke and clipping flags and layerVisible
 * decide whether anything is drawn, pageLayers tracks nested layers, and pendingTransform marks
 * that the text position or matrix changed. A render-mode or layer operator therefore changes how
 * every later text or path operator in the stream behaves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    /// <summary>
    /// Returns without doing anything when the cleaned name is unknown, so unsupported operators
    /// are skipped rather than raising an error; operand parsing in several cases can still throw
    /// on missing or non-numeric operands.
    /// </summary>
    private void ExecuteOperation(ContentOperator operation)
    {
        int key = 5;
        string name = operation.GetName();
        string[] operands = operation.GetOperands();
        PdfStream resource = operation.GetResource();
        // Every character listed in contentChars is removed from the name wherever it appears, not
        // only at the ends. The result, still untrimmed, is what the text-showing cases pass on to
        // ShowText.
        char[] ignoredChars = contentChars;
        for (int i = 0; i < ignoredChars.Length; i++)
        {
            char ch = ignoredChars[i];
            if (name.Contains(ch.ToString()))
            {
                name = name.Replace(ch.ToString(), "");
            }
        }

        // Only the trimmed form is used for the table lookup, so surrounding whitespace never
        // causes a miss.
        string trimmed = name.Trim();
        // The table is built on the first call and reused by every later call through the static
        // field; each decoded name's position in the array becomes the case number in the switch
        // below.
        if (LookupTables.StringIndexTableAukq == null)
        {
            string[] operatorNames = new string[]
            {
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
                LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key)
            };
            Dictionary<string, int> table = new Dictionary<string, int>(66);
            // Dictionary.Add throws if two decoded names are equal, so every entry in
            // operatorNames has to stay distinct and in the order the switch expects.
            for (int i = 0; i < operatorNames.Length; i++)
            {
                table.Add(operatorNames[i], i);
            }
            LookupTables.StringIndexTableAukq = table;
        }

        int index;
        // A name missing from the table means the operator is ignored, and no renderer state
        // changes.
        if (!LookupTables.StringIndexTableAukq.TryGetValue(trimmed, out index))
        {
            return;
        }

        switch (index)
        {
            case 0:
                SaveGraphicsState();
                break;
            case 1:
                RestoreGraphicsState();
                break;
            case 2:
                SetTextMatrix(operands);
                // Marks the text transform as changed so that later drawing picks up the new
                // matrix.
                pendingTransform = true;
                break;
            case 3:
                // When no font name has been pushed yet, the graphics state is saved first, so the
                // changes made by ProcessOperands can be undone by a later restore.
                if (fontNameStack.Count == 0)
                {
                    SaveGraphicsState();
                }
                if (!IsSuppressed())
                {
                    ProcessOperands(operands);
                }
                break;
            case 4:
                // Resets the text matrix and the base transform to identity and drops the cached
                // matrix, so the next text operator starts from the origin and not from a stale
                // position.
                ApplyTextMatrix(new Matrix());
                BaseTransform = new Matrix();
                pendingTransform = false;
                cachedMatrix = null;
                break;
            case 5:
                // Does the same as the previous case but also clears the current pattern and
                // replaces currentMatrix with identity, so vertical offsets applied later in the
                // offset case start fresh.
                currentPattern = null;
                currentMatrix = new Matrix();
                BaseTransform = new Matrix();
                pendingTransform = false;
                cachedMatrix = null;
                break;
            case 6:
                SendMoveCommand();
                pendingTransform = true;
                break;
            case 7:
            case 8:
            case 9:
                // Text is drawn only while the render mode fills or strokes and the enclosing
                // layer is visible; otherwise the operator is consumed and nothing is drawn.
                if (!filling && !isStroked)
                {
                    break;
                }
                if (!layerVisible)
                {
                    break;
                }
                // For one specific operator name pendingTransform is raised before ShowText runs,
                // so ShowText sees the flag; it is cleared again right after drawing for every
                // name in this group.
                if (name.Trim() == LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
                {
                    pendingTransform = true;
                }
                ShowText(operands, name);
                // isOpaque records that some glyph content has been drawn.
                isOpaque = true;
                pendingTransform = false;
                break;
            case 10:
                SetFont(operands);
                break;
            case 11:
                try
                {
                    // Picks a handler from the shape of the operands. For example, ["/F1","12"]
                    // starts with a slash and selects a font, ["0","-14"] becomes a matrix
                    // operator, six numbers set the text matrix, and a single parenthesised string
                    // is shown as text. Any other shape does nothing, and any exception thrown
                    // while handling is discarded, so the operator is simply skipped.
                    if (operands.Length == 2 && operands[0].Length > 0 && operands[0][0] == '/')
                    {
                        SetFont(operands);
                    }
                    else if (operands.Length == 2)
                    {
                        ApplyMatrixOperator(operands, true);
                        pendingTransform = true;
                    }
                    else if (operands.Length == 6)
                    {
                        SetTextMatrix(operands);
                        pendingTransform = true;
                    }
                    else if (operands.Length == 1
                        && operands[0].Length > 0
                        && operands[0][0] == '('
                        && operands[0][operands[0].Length - 1] == ')'
                        && layerVisible
                        && (filling || isStroked))
                    {
                        ShowText(operands, name);
                    }
                }
                catch
                {
                }
                break;
            case 12:
                // The second argument differs between this case and the next; the shown code only
                // passes true here and false below, and both mark the transform as changed.
                ApplyMatrixOperator(operands, true);
                pendingTransform = true;
                break;
            case 13:
                ApplyMatrixOperator(operands, false);
                pendingTransform = true;
                break;
            case 14:
                // Sets the lineWidth field directly from the first operand, which must exist and
                // parse as a float, otherwise an exception escapes this method.
                lineWidth = float.Parse(operands[0]);
                pendingTransform = true;
                break;
            case 15:
                SetHeight(operands);
                pendingTransform = true;
                break;
            case 16:
                SetLineWidth(operands);
                pendingTransform = true;
                break;
            case 17:
                SetWidth(operands);
                pendingTransform = true;
                break;
            case 18:
                {
                    // The raw code is kept in textRenderingCode even if it matches no listed mode;
                    // in that case the fill, stroke and clipping flags keep their previous values.
                    int code = int.Parse(operands[0]);
                    textRenderingCode = code;
                    switch ((LanvoDex.Graphics.TextRenderingMode)code)
                    {
                        case LanvoDex.Graphics.TextRenderingMode.Fill:
                            clipping = false;
                            filling = true;
                            isStroked = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.Stroke:
                            clipping = false;
                            filling = false;
                            isStroked = true;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.FillStroke:
                            clipping = false;
                            filling = true;
                            isStroked = true;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.None:
                            clipping = false;
                            filling = false;
                            isStroked = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.ClipFill:
                            filling = true;
                            isStroked = false;
                            clipping = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.ClipStroke:
                            filling = false;
                            isStroked = true;
                            clipping = false;
                            break;
                        case LanvoDex.Graphics.TextRenderingMode.ClipFillStroke:
                            clipping = false;
                            filling = true;
                            isStroked = true;
                            break;
                        // Only this mode turns clipping on. It also sets filling and isStroked, so
                        // text operators still pass the fill-or-stroke check and reach ShowText,
                        // while the form and state cases below see the clipping flag and skip
                        // their work.
                        case LanvoDex.Graphics.TextRenderingMode.Clip:
                            clipping = true;
                            filling = true;
                            isStroked = true;
                            break;
                    }
                    break;
                }
            case 19:
                // The stroke and fill colour spaces are resolved from the operands; the colour
                // values themselves are applied by the later colour-setting cases.
                GetDrawState().SetStrokeColorSpace(ResolveColorSpace(operands));
                break;
            case 20:
                GetDrawState().SetFillColorSpace(ResolveColorSpace(operands));
                break;
            case 21:
                // Forces the stroke colour space to RGB before applying the operands, so the
                // values are read in RGB whatever space was set before.
                GetDrawState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetStrokeColorSpace());
                break;
            case 22:
                GetDrawState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetFillColorSpace());
                break;
            case 23:
            case 24:
                // Both operators reuse the stroke colour space already set, so a preceding
                // colour-space operator decides how the operands are read.
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetStrokeColorSpace());
                break;
            case 25:
            case 26:
                // Same as the stroke pair above but applied to the fill colour space.
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetFillColorSpace());
                break;
            case 27:
                // Replaces the stroke colour space with gray before the operands are applied; the
                // fill-side case below does the same for fill.
                GetDrawState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetStrokeColorSpace());
                break;
            case 28:
                GetDrawState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetFillColorSpace());
                break;
            case 29:
                // The colour space is looked up by a decoded name, and the operands are then
                // applied in that space.
                GetDrawState().SetStrokeColorSpace(PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetStrokeColorSpace());
                break;
            case 30:
                GetDrawState().SetFillColorSpace(PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
                ApplyColorOperands(operands, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), GetDrawState().GetFillColorSpace());
                break;
            case 31:
                {
                    // The graphics state is saved before the one-unit translation and restored at
                    // the end of the case, so the shift and any changes the form makes to the
                    // transform do not leak into later operators.
                    GraphicsState state = GetGraphics().Save();
                    // The one-unit shift goes along x when NeedsHorizontalOffset is set and along
                    // y otherwise.
                    if (NeedsHorizontalOffset)
                    {
                        GetGraphics().TranslateTransform(-1f, 0f);
                    }
                    else
                    {
                        GetGraphics().TranslateTransform(0f, -1f);
                    }

                    // While in clip mode the form is not drawn; the flag is cleared, so only this
                    // one form operator is skipped and the next one renders.
                    if (clipping)
                    {
                        clipping = false;
                    }
                    else if (!inTextBlock)
                    {
                        // Outside a text block the resource is drawn as a normal form; the cast
                        // requires the operator's resource to be a PdfDictionary.
                        ContentStream2.RenderForm(this, GetGraphics(), (PdfDictionary)resource);
                    }
                    else
                    {
                        // Inside a text block the Type 3 form renderer receives the previous
                        // type3Graphics and returns the one to keep; a non-null result gets the
                        // renderer's contentElements attached.
                        type3Graphics = ContentStream2.RenderType3Form(this, GetGraphics(), (PdfDictionary)resource, type3Graphics);
                        if (type3Graphics != null)
                        {
                            type3Graphics.ContentElements = contentElements;
                        }
                    }
                    GetGraphics().Restore(state);
                    break;
                }
            case 32:
                // As with forms, clip mode consumes this operator once and resets the flag; a
                // hidden layer also skips it.
                if (clipping)
                {
                    clipping = false;
                    break;
                }
                if (!layerVisible)
                {
                    break;
                }
                ApplyStateOperator(operands);
                break;
            case 33:
                AddRectanglePath(operands);
                // A rectangle is always added to the path, and for a text field type its operands
                // also set the bounding box.
                if (GetFieldType() == LanvoDex.General.FormFieldFTType.Tx)
                {
                    SetBoundingBox(operands);
                }
                break;
            case 34:
                HandleAuxiliaryOperator(operands);
                break;
            case 35:
                ProcessNamedResources(operands);
                break;
            case 36:
                CloseCurrentFigure();
                if (layerVisible)
                {
                    FillAndStrokePath(FillMode.Winding);
                }
                break;
            case 37:
                // Closes the open subpath before filling and stroking with the even-odd rule;
                // unlike the winding-rule case above, this call does not check layerVisible.
                CloseCurrentFigure();
                FillAndStrokePath(FillMode.Alternate);
                break;
            case 38:
                // These two cases paint the path as it stands without closing it first, and only
                // when the layer is visible.
                if (layerVisible)
                {
                    FillAndStrokePath(FillMode.Winding);
                }
                break;
            case 39:
                if (layerVisible)
                {
                    FillAndStrokePath(FillMode.Alternate);
                }
                break;
            case 40:
                // Discards the current path by replacing it with a new empty GraphicsPath.
                SetCurrentPath(new GraphicsPath());
                break;
            case 41:
                break;
            case 42:
                // Unlike the earlier line-width case, this one writes the LineWidth property and
                // ignores the operator when no operand is given.
                if (operands != null && operands.Length > 0)
                {
                    LineWidth = float.Parse(operands[0]);
                }
                break;
            case 43:
                // SetClip with Intersect narrows the existing clip to the path using the nonzero
                // winding rule; an empty path is skipped here because intersecting with it would
                // clip away everything.
                GetCurrentPath().FillMode = FillMode.Winding;
                if (GetCurrentPath().PointCount > 0)
                {
                    GetGraphics().SetClip(GetCurrentPath(), CombineMode.Intersect);
                }
                break;
            case 44:
                GetCurrentPath().FillMode = FillMode.Alternate;
                // The even-odd variant intersects the clip with the path even when the path has no
                // points.
                GetGraphics().SetClip(GetCurrentPath(), CombineMode.Intersect);
                break;
            case 45:
                if (layerVisible)
                {
                    PaintPath(FillMode.Winding);
                }
                break;
            case 46:
                CloseCurrentFigure();
                if (layerVisible)
                {
                    PaintPath(FillMode.Winding);
                }
                break;
            case 47:
                if (layerVisible)
                {
                    FillPath(FillMode.Alternate);
                }
                // The path is reset after the fill whether or not the layer was visible, so a
                // hidden fill does not leave its figures behind for the next painting operator.
                ResetPath(PointF.Empty);
                break;
            case 48:
            case 49:
                if (layerVisible)
                {
                    FillPath(FillMode.Winding);
                }
                ResetPath(PointF.Empty);
                break;
            case 50:
                AddCurveFromCurrentPoint(operands);
                break;
            case 51:
                AddCurveDuplicateEnd(operands);
                break;
            case 52:
                CloseCurrentFigure();
                break;
            case 53:
                ProcessPathOperator(operands);
                break;
            case 54:
                AddCurveCommand(operands);
                break;
            case 55:
                AddLineTo(operands);
                break;
            case 56:
                if (layerVisible)
                {
                    HandleVisibleOperator(operands);
                }
                break;
            case 57:
            case 58:
                {
                    // Opening a layer pushes its definition, and visibility follows that layer's
                    // Displayed flag until the matching close.
                    LanvoDex.PageLayerDefine layer = FindLayerDefine(operands);
                    pageLayers.Add(layer);
                    layerVisible = layer.Displayed;
                    break;
                }
            case 59:
                // Closing a layer pops the top entry if there is one; a close with no open layer
                // does nothing to the stack.
                if (pageLayers.Count > 0)
                {
                    pageLayers.RemoveAt(pageLayers.Count - 1);
                }
                // Visibility goes back to the new top layer, or to visible when no layers remain;
                // for example, closing the inner layer of visible-then-hidden layers restores
                // visible.
                if (pageLayers.Count != 0)
                {
                    layerVisible = pageLayers[pageLayers.Count - 1].Displayed;
                }
                else
                {
                    layerVisible = true;
                }
                break;
            case 60:
                {
                    // Nothing happens until currentMatrix exists; the reset case above sets it to
                    // identity.
                    if (currentMatrix == null)
                    {
                        break;
                    }
                    // A non-zero offset is remembered and applied, and a zero offset undoes the
                    // last remembered one. For example, "3" translates by 3 and stores 3, then "0"
                    // translates by -3 and stores 0.
                    float offset = float.Parse(operands[0]);
                    if (offset != 0f)
                    {
                        pendingOffset = offset;
                    }
                    else
                    {
                        offset = -pendingOffset;
                        pendingOffset = 0f;
                    }
                    // Matrix.Translate prepends by default, so the shift is in the matrix's own
                    // coordinates before it is applied as the text matrix.
                    currentMatrix.Translate(0f, offset);
                    ApplyTextMatrix(currentMatrix);
                    pendingTransform = true;
                    break;
                }
            case 61:
                // Only 0, 1 and 2 map to a cap style; any other integer leaves lineCap unchanged,
                // and a non-numeric operand throws.
                switch (int.Parse(operands[0]))
                {
                    case 0:
                        lineCap = LineCap.Flat;
                        break;
                    case 1:
                        lineCap = LineCap.Round;
                        break;
                    case 2:
                        lineCap = LineCap.Square;
                        break;
                }
                break;
            case 62:
                // Join styles follow the same mapping: 0, 1 and 2 set a style, and other values
                // keep the current lineJoin.
                switch (int.Parse(operands[0]))
                {
                    case 0:
                        lineJoin = LineJoin.Miter;
                        break;
                    case 1:
                        lineJoin = LineJoin.Round;
                        break;
                    case 2:
                        lineJoin = LineJoin.Bevel;
                        break;
                }
                break;
            case 63:
                // The miter limit is stored from the first operand without any range check.
                miterLimit = float.Parse(operands[0]);
                break;
            default:
                break;
        }
    }
}
