/*
 * Dispatches content stream operators and applies the resource-driven ones, as part of
 * ContentStreamOperators. ProcessOperation strips pendingChars from an operator name, maps it
 * through a lazily built, shared name-to-index table and switches on the index. It calls path,
 * text, color and transform helpers and sets flags such as IsSuppressed, isInlineImage and
 * UseOutlineMode that later operators read. Shading painting and named-resource application look
 * entries up in form fallbackResources or the current page's resources, resolving PdfReference
 * values before use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ContentStreamOperators : ContentOperatorBase, IDisposable
{
    /// <summary>
    /// execute a content stream operator by its entry in the operator table
    /// </summary>
    /// <param name="operation"></param>
    private void ProcessOperation(ContentOperation operation)
    {
        // The operation supplies the operator name, its operand strings and the stream it came
        // from; the stream is read only by case 30.
        string name = operation.xhy();
        string[] operands = operation.xhw();
        ContentStream stream = operation.xhz();

        // remove pending characters from the operator name
        foreach (char c in pendingChars)
        {
            // Each character in pendingChars is removed wherever it occurs in the name, and
            // surrounding whitespace is then trimmed. A name with a pending character appended and
            // a trailing space therefore reduces to the same key as the plain name.
            if (name.Contains(c.ToString()))
            {
                name = name.Replace(c.ToString(), "");
            }
        }

        string key = name.Trim();

        #region build operator table

        // The table is built on first use and stored in ActionTables.atah, so every later call and
        // every instance reuses it.
        if (ActionTables.atah == null)
        {
            string[] operatorNames = new string[]
            {
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
                PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8)
            };
            // A name's position in operatorNames becomes its index, which is what the switch
            // tests, so reordering the list changes which handler runs. Dictionary.Add throws
            // ArgumentException on a repeated key, so names in the list must be distinct.
            Dictionary<string, int> table = new Dictionary<string, int>(63);
            for (int i = 0; i < operatorNames.Length; i++)
            {
                table.Add(operatorNames[i], i);
            }
            ActionTables.atah = table;
        }

        #endregion

        int index;
        // Names not in the table are ignored without error, as are indices with no case below,
        // which fall to the default branch.
        if (!ActionTables.atah.TryGetValue(key, out index))
        {
            return;
        }

        switch (index)
        {
            case 0:
                CommitFillState();
                return;
            case 1:
                CommitPendingPaths();
                return;
            case 2:
                // Case 2 concatenates the operand transform and sets IsSuppressed; cases 4 and 5
                // clear both IsSuppressed and clipMatrix after committing their state.
                ConcatenateTransform(operands);
                IsSuppressed = true;
                return;
            case 3:
                // While the transform is locked, the operands are discarded and the current
                // transform stays unchanged.
                if (IsTransformLocked())
                {
                    return;
                }
                SetTransformFromOperands(operands);
                return;
            case 4:
                CommitStrokeState();
                IsSuppressed = false;
                clipMatrix = null;
                return;
            case 5:
                FlushPendingState();
                IsSuppressed = false;
                clipMatrix = null;
                return;
            case 6:
                MoveToNextLine();
                IsSuppressed = true;
                return;
            case 7:
                // In outline mode this operator does nothing. Otherwise it advances a line with
                // IsSuppressed set, renders the text operands, then clears IsSuppressed so the
                // next operator starts unsuppressed.
                if (UseOutlineMode)
                {
                    return;
                }
                IsSuppressed = true;
                MoveToNextLine();
                RenderText(operands, name);
                IsSuppressed = false;
                return;
            case 8:
            case 9:
                RenderText(operands, name);
                IsSuppressed = false;
                return;
            case 10:
                ParseArguments(operands);
                return;
            case 11:
                // Cases 11 and 12 share MoveTextPosition and differ only in its flag; both, like
                // cases 13 to 16, set IsSuppressed afterwards.
                MoveTextPosition(operands, true);
                IsSuppressed = true;
                return;
            case 12:
                MoveTextPosition(operands, false);
                IsSuppressed = true;
                return;
            case 13:
                SetLineWidth(operands);
                IsSuppressed = true;
                return;
            case 14:
                SetFloatColor(operands);
                IsSuppressed = true;
                return;
            case 15:
                SetTextOperand(operands);
                IsSuppressed = true;
                return;
            case 16:
                SetDoubleValue(operands);
                IsSuppressed = true;
                return;
            case 17:
                {
                    SetIntegerColor(operands);
                    // operands[0] must be an integer string, because int.Parse throws on anything
                    // else. Mode 7 sets isInlineImage and clears UseOutlineMode, mode 3 does the
                    // reverse, and any other mode, for example 0, clears both.
                    int mode = int.Parse(operands[0]);
                    isInlineImage = mode == 7;
                    UseOutlineMode = mode == 3;
                    return;
                }
            case 18:
                SetStrokeColorSpace(operands);
                return;
            case 19:
                SetFillColorSpace(operands);
                return;
            case 20:
                // Cases 20 to 29 come in pairs: even cases call SetColorSpace and parse with
                // false, odd cases call SetPdfColorSpace and parse with true. The pairs 20/21,
                // 26/27 and 28/29 fix an RGB, gray or CMYK space, while cases 22 to 25 parse
                // without changing the space.
                SetColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                ParseColorOperands(operands, false);
                return;
            case 21:
                SetPdfColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                ParseColorOperands(operands, true);
                return;
            case 22:
            case 23:
                ParseColorOperands(operands, false);
                return;
            case 24:
            case 25:
                ParseColorOperands(operands, true);
                return;
            case 26:
                SetColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                ParseColorOperands(operands, false);
                return;
            case 27:
                SetPdfColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                ParseColorOperands(operands, true);
                return;
            case 28:
                SetColorSpace(new CMYKColorSpace());
                ParseColorOperands(operands, false);
                return;
            case 29:
                SetPdfColorSpace(new CMYKColorSpace());
                ParseColorOperands(operands, true);
                return;
            case 30:
                // A pending isInlineImage flag, set by case 17 with mode 7, is consumed here: the
                // operator is skipped once and the flag cleared, so the next occurrence runs
                // normally.
                if (isInlineImage)
                {
                    isInlineImage = false;
                    return;
                }
                // Outside text mode the result of ContentStream2.xhi is discarded. In text mode it
                // replaces type3Glyphs and, when not null, receives the current contentElements.
                // The stream must be a PdfDictionary, or the cast throws.
                if (!isTextMode)
                {
                    ContentStream2.xhi(this, (PdfDictionary)stream);
                    return;
                }
                type3Glyphs = ContentStream2.xhi(this, (PdfDictionary)stream, type3Glyphs);
                if (type3Glyphs != null)
                {
                    type3Glyphs.ContentElements = contentElements;
                }
                return;
            case 31:
                // This is the same one-shot skip as case 30, so a single mode-7 flag skips
                // whichever of cases 30 and 31 comes first.
                if (isInlineImage)
                {
                    isInlineImage = false;
                    return;
                }
                ApplyPatternOperands(operands);
                return;
            case 32:
                BeginMarkedContent(operands);
                return;
            case 33:
                BeginMarkedContentWithProperties(operands);
                return;
            case 34:
                ApplyNamedResources(operands);
                return;
            case 35:
                // Cases 35 to 51 that take no operands call a path builder method directly; the
                // rest pass their operands to helpers.
                GetPathBuilder().alna();
                return;
            case 36:
                GetPathBuilder().almx();
                return;
            case 37:
                GetPathBuilder().alnc();
                return;
            case 38:
                GetPathBuilder().almw();
                return;
            case 39:
                GetPathBuilder().alnb();
                return;
            case 40:
                SetStrokeOperand(operands);
                return;
            case 41:
                SetPathOperand(operands);
                return;
            case 42:
                GetPathBuilder().almq();
                return;
            case 43:
                GetPathBuilder().almr();
                return;
            case 44:
                GetPathBuilder().alnf();
                return;
            case 45:
                GetPathBuilder().almz();
                return;
            case 46:
                GetPathBuilder().alne();
                // After these path builder calls the current point is reset to PointF.Empty, which
                // no other path builder case does.
                SetCurrentPoint(PointF.Empty);
                return;
            case 47:
            case 48:
                GetPathBuilder().alnd();
                SetCurrentPoint(PointF.Empty);
                return;
            case 49:
                MoveTo(operands);
                return;
            case 50:
                AppendLine(operands);
                return;
            case 51:
                GetPathBuilder().almy();
                return;
            case 52:
                AppendBezier(operands);
                return;
            case 53:
                AppendCurve(operands);
                return;
            case 54:
                AppendRectangle(operands);
                return;
            case 55:
                SetColorSpace(operands);
                return;
            case 56:
                AppendCurveEnd(operands);
                return;
            case 57:
                SetIntegerValue(operands);
                return;
            case 58:
                SetFloatValueX(operands);
                return;
            case 59:
                SetFloatValueR(operands);
                return;
            case 60:
                SetNameValue(operands);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// paint the named shading with its color space
    /// </summary>
    /// <param name="operands"></param>
    private void SetColorSpace(string[] operands)
    {
        // With no operands there is no shading name to look up, so nothing is painted.
        if (operands.Length <= 0)
        {
            return;
        }

        ColorSpaceHolder paint = null;
        // The same resource-key string is removed from the operand to form the lookup name and
        // also selects which sub-dictionary of resources is searched.
        string name = operands[0].Replace(PdfNamedAction.b("", 7), string.Empty);
        Dictionary<string, object> entries = null;

        #region find shading entries from form or page resources

        // In form mode with fallback resources, a temporary dictionary holding just that one
        // sub-entry is built so ExtractEntries can read it the same way as page resources.
        // Otherwise a missing page means nothing is painted.
        if (isFormMode && fallbackResources != null)
        {
            PdfDictionary formResources = new PdfDictionary();
            formResources.jrn().Add(new PdfName(PdfNamedAction.b("", 7)), fallbackResources.aneu(PdfNamedAction.b("", 7)) as IEnabledCheck);
            entries = ExtractEntries(formResources, PdfNamedAction.b("", 7));
        }
        else
        {
            if (Context.Page() == null)
            {
                return;
            }
            entries = ExtractEntries((PdfDictionary)Context.Page().GetResources(), PdfNamedAction.b("", 7));
        }

        #endregion

        if (entries != null)
        {
            // Only the first key equal to name is handled, and the loop then breaks whether or not
            // a usable shading was found. The value must resolve to a PdfDictionary that has the
            // color space entry.
            foreach (string key in entries.Keys)
            {
                if (!key.Equals(name))
                {
                    continue;
                }
                PdfDictionary shading = PdfCrossTable.ahix(entries[name] as IEnabledCheck) as PdfDictionary;
                if (shading != null && shading.jro(PdfNamedAction.b("", 7)))
                {
                    IEnabledCheck colorSpace = shading.jrd(PdfNamedAction.b("", 7));
                    // A reference that resolves to a PdfName is replaced by that name before the
                    // color space is built from page, instance and fallback resources.
                    if (colorSpace is PdfReference && (colorSpace as PdfReference).alhl() is PdfName)
                    {
                        colorSpace = (colorSpace as PdfReference).alhl() as PdfName;
                    }
                    PDFColorSpace pdfColorSpace = PDFColorSpace.avga(colorSpace, (PdfDictionary)Context.Page().GetResources(), Resources, fallbackResources);
                    ShadingRenderer renderer = new ShadingRenderer(shading, pdfColorSpace, true);
                    // The renderer builds paint operations against the path builder's almj()
                    // object, and the result is handed back to that same object. When nothing
                    // matched, paint stays null and the method returns without painting.
                    paint = renderer.BuildPaintOperations(GetPathBuilder().almj());
                }
                break;
            }
        }

        if (paint == null)
        {
            return;
        }
        GetPathBuilder().almj().__ne29c9c180c6279b0b02abd6a(paint);
    }

    /// <summary>
    /// find a resource dictionary of the page by name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private PdfDictionary LookupResources(string name)
    {
        // Searches one sub-dictionary of the page resources; when ExtractEntries gives null, the
        // result is null.
        Dictionary<string, object> entries = ExtractEntries((PdfDictionary)Context.Page().GetResources(), PdfNamedAction.b("", 19));
        PdfDictionary result = null;
        if (entries == null)
        {
            return result;
        }
        // Leading slashes are stripped, so "/X1" and "X1" find the same key. The key must be
        // present, since the indexer is used without a check. A value that is neither a dictionary
        // nor a reference yields null.
        name = name.TrimStart(new char[] { '/' });
        if (entries[name] is PdfDictionary)
        {
            result = entries[name] as PdfDictionary;
        }
        if (entries[name] is PdfReference)
        {
            result = (entries[name] as PdfReference).alhl() as PdfDictionary;
        }
        return result;
    }

    /// <summary>
    /// close the current figure of the path
    /// </summary>
    private void CloseCurrentFigure()
    {
        // Nothing happens when there is no current path. Any exception from CloseFigure is
        // swallowed, so a failing close does not stop operator processing.
        if (GetCurrentPath() != null)
        {
            try
            {
                GetCurrentPath().CloseFigure();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// create a new graphics state
    /// </summary>
    /// <param name="store"></param>
    /// <returns></returns>
    private GraphicsState4 CreateGraphicsState(ResourceStore store)
    {
        // A fresh GraphicsState4 is returned on every call.
        GraphicsState4 state = new GraphicsState4();
        return state;
    }

    /// <summary>
    /// apply the entries of the named resource
    /// </summary>
    /// <param name="operands"></param>
    private void ApplyNamedResources(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        // The resource-key string is removed from the operand to form the name. A current page is
        // required even when fallback resources supply the entries.
        string name = operands[0].Replace(PdfNamedAction.b("", 11), string.Empty);
        if (Context.Page() == null)
        {
            return;
        }

        Dictionary<string, object> entries = null;
        // Fallback resources are tried first; page resources are used when they yield null or an
        // empty map.
        if (fallbackResources != null)
        {
            entries = ExtractDictionary(fallbackResources.aneu(PdfNamedAction.b("", 11)) as PdfDictionary);
        }
        if (entries == null || entries.Count == 0)
        {
            entries = ExtractEntries((PdfDictionary)Context.Page().GetResources(), PdfNamedAction.b("", 11));
        }
        if (entries == null)
        {
            return;
        }

        // Every entry whose key differs from name is passed straight to ApplyOperandState as a
        // key/value pair. For the matching key, has and currentName are reset, and each entry of
        // the resolved state dictionary is applied in turn, with its PdfName converted to a
        // string.
        foreach (string key in entries.Keys)
        {
            if (!key.Equals(name))
            {
                ApplyOperandState(key, entries[key] as IEnabledCheck);
                continue;
            }

            has = null;
            currentName = "";
            PdfDictionary state;
            if (entries[name] is PdfReference)
            {
                state = (entries[name] as PdfReference).alhl() as PdfDictionary;
            }
            else
            {
                state = entries[name] as PdfDictionary;
            }
            // A matching value that resolves to something other than a dictionary is skipped, and
            // the loop goes on with the remaining keys.
            if (state == null)
            {
                continue;
            }
            foreach (KeyValuePair<PdfName, IEnabledCheck> entry in state.jrn())
            {
                ApplyOperandState(entry.Key.adly(), entry.Value);
            }
        }
    }
}
