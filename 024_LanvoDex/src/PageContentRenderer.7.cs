internal partial class PageContentRenderer : System.IDisposable, IRenderTarget
{
    /// <summary>
    /// Runs one content-stream operator against this renderer. It cleans the operator name, looks
    /// it up in a shared name-to-index table, and runs the matching case to change graphics, text,
    /// colour, path, clip or layer state, or to draw. A name that is not in the table returns
    /// before any state is touched.
    /// </summary>
    private void ProcessOperator(ContentOperator contentOperator)
    {
        string text = contentOperator.GetName();
        string[] paras = contentOperator.GetOperands();
        // Only case 31 uses the stream; it casts it to PdfDictionary before handing it to the form
        // renderers.
        PdfStream stream = contentOperator.GetStream();

        // Each character held in contentBuffer is removed from the name before the lookup. For
        // example, if contentBuffer held 'x', the name "axb" would be looked up as "ab".
        char[] array = contentBuffer;
        for (int i = 0; i < array.Length; i++)
        {
            char c = array[i];
            // Replace removes every occurrence of the character, so one pass per buffer character
            // is enough however often it appears.
            if (text.Contains(c.ToString()))
            {
                text = text.Replace(c.ToString(), "");
            }
        }

        // The table is built on first use and kept in OperatorTable.OperatorIndices, so later
        // calls reuse it. The capacity of 66 matches its 66 entries, which map to indices 0
        // through 65.
        if (OperatorTable.OperatorIndices == null)
        {
            OperatorTable.OperatorIndices = new System.Collections.Generic.Dictionary<string, int>(66)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 9 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 10 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 11 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 12 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 13 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 14 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 15 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 16 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 17 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 18 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 19 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 20 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 21 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 22 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 23 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 24 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 25 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 26 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 27 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 28 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 29 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 30 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 31 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 32 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 33 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 34 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 35 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 36 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 37 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 38 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 39 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 40 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 41 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 42 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 43 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 44 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 45 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 46 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 47 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 48 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 49 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 50 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 51 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 52 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 53 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 54 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 55 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 56 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 57 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 58 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 59 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 60 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 61 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 62 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 63 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 64 },
                { LanvoDex.Actions.PdfNamedAction.b("", 5), 65 }
            };
        }

        int index;
        // Trim strips whitespace around the cleaned name. An unknown name leaves every field
        // unchanged, including SkipRendering and the clip and layer flags.
        if (!OperatorTable.OperatorIndices.TryGetValue(text.Trim(), out index))
        {
            return;
        }

        // The cases switch on the table index, not on the name, so each case number must stay
        // equal to the position of its entry in the table above.
        switch (index)
        {
            case 0:
                SaveState();
                break;
            case 1:
                RestoreState();
                break;
            case 2:
                // Replaces the matrix with the six operands and raises SkipRendering. Cases 4, 5
                // and the text-drawing branch of cases 7 to 9 lower it again.
                SetMatrix(paras);
                SkipRendering = true;
                break;
            case 3:
                // The state is saved only while no marked-content tag is open, so inside marked
                // content the concatenation changes the current state in place.
                // IsTransformSuppressed can still cancel the concatenation itself.
                if (markedContentTags.Count == 0)
                {
                    SaveState();
                }

                if (!IsTransformSuppressed())
                {
                    ConcatMatrix(paras);
                }
                break;
            case 4:
                // Case 4 resets the Graphics transform, BaseMatrix and StagedMatrix and clears
                // SkipRendering. Case 5 resets currentMatrix instead of the Graphics transform and
                // also drops ActivePathState.
                SetTransform(new System.Drawing.Drawing2D.Matrix());
                BaseMatrix = new System.Drawing.Drawing2D.Matrix();
                SkipRendering = false;
                StagedMatrix = null;
                break;
            case 5:
                ActivePathState = null;
                currentMatrix = new System.Drawing.Drawing2D.Matrix();
                BaseMatrix = new System.Drawing.Drawing2D.Matrix();
                SkipRendering = false;
                StagedMatrix = null;
                break;
            case 6:
                WriteTextPosition();
                SkipRendering = true;
                break;
            case 7:
            case 8:
            case 9:
                // Cases 7 to 9 draw text only when the current layer is displayed (isStroking) and
                // the rendering mode set IsOutlined or HasTextClip. For one specific name,
                // SkipRendering is raised before ProcessTextObject runs. After the call it is
                // lowered and hasUnhandledOperator is set.
                if ((IsOutlined || HasTextClip) && isStroking)
                {
                    if (text.Trim() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                    {
                        SkipRendering = true;
                    }

                    ProcessTextObject(paras, text);
                    hasUnhandledOperator = true;
                    SkipRendering = false;
                }
                break;
            case 10:
                SetFontAndSize(paras);
                break;
            case 11:
                // Case 11 takes its meaning from the shape of its operands. Two operands where the
                // first starts with '/' set font and size; any other two translate; six set the
                // matrix; one parenthesised string is drawn under the same visibility test as
                // cases 7 to 9. Any exception inside is caught and ignored, so processing goes on
                // with the next operator.
                try
                {
                    // The Length checks come before indexing the first character, so an empty
                    // operand string falls through instead of throwing. Example: {"/F1","12"} sets
                    // the font, while {"10","20"} translates.
                    if (paras.Length == 2 && paras[0].Length > 0 && paras[0][0] == '/')
                    {
                        SetFontAndSize(paras);
                    }
                    else if (paras.Length == 2)
                    {
                        ApplyTranslation(paras, true);
                        SkipRendering = true;
                    }
                    else if (paras.Length == 6)
                    {
                        SetMatrix(paras);
                        SkipRendering = true;
                    }
                    else if (paras.Length == 1 && paras[0].Length > 0 && paras[0][0] == '(' && paras[0][paras[0].Length - 1] == ')')
                    {
                        if (isStroking && (IsOutlined || HasTextClip))
                        {
                            ProcessTextObject(paras, text);
                        }
                    }
                }
                catch
                {
                }
                break;
            case 12:
                // Cases 12 and 13 differ only in the flag passed to ApplyTranslation. Both raise
                // SkipRendering.
                ApplyTranslation(paras, true);
                SkipRendering = true;
                break;
            case 13:
                ApplyTranslation(paras, false);
                SkipRendering = true;
                break;
            case 14:
                // Only the first operand is read. An empty operand array or non-numeric text
                // throws to the caller, because this case has no catch.
                lineWidth2 = float.Parse(paras[0]);
                SkipRendering = true;
                break;
            case 15:
                SetVerticalScale(paras);
                SkipRendering = true;
                break;
            case 16:
                SetDashOffset(paras);
                SkipRendering = true;
                break;
            case 17:
                SetHorizontalScale(paras);
                SkipRendering = true;
                break;
            case 18:
                // The integer operand is cast straight to TextRenderingMode. Each branch sets
                // IsOutlined and HasTextClip, which cases 7 to 9 and 11 test, and clipPending. A
                // number that matches no branch leaves all three flags as they were.
                switch ((LanvoDex.Graphics.TextRenderingMode)int.Parse(paras[0]))
                {
                    case LanvoDex.Graphics.TextRenderingMode.Fill:
                        clipPending = false;
                        IsOutlined = true;
                        HasTextClip = false;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.Stroke:
                        clipPending = false;
                        IsOutlined = false;
                        HasTextClip = true;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.FillStroke:
                        clipPending = false;
                        IsOutlined = true;
                        HasTextClip = true;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.None:
                        clipPending = false;
                        IsOutlined = false;
                        HasTextClip = false;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.ClipFill:
                        IsOutlined = true;
                        HasTextClip = false;
                        clipPending = false;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.ClipStroke:
                        IsOutlined = false;
                        HasTextClip = true;
                        clipPending = false;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.ClipFillStroke:
                        clipPending = false;
                        IsOutlined = true;
                        HasTextClip = true;
                        break;
                    case LanvoDex.Graphics.TextRenderingMode.Clip:
                        // Clip is the only mode that sets clipPending. The next case 31 or 32 then
                        // skips its drawing once and clears the flag.
                        clipPending = true;
                        IsOutlined = true;
                        HasTextClip = true;
                        break;
                }
                break;
            case 19:
                // Cases 19 and 20 only replace the stroke or fill colour space with the one
                // ResolveColorSpace builds from the operands; no colour is set here.
                GetColorState().SetStrokeColorSpace(ResolveColorSpace(paras));
                break;
            case 20:
                GetColorState().SetFillColorSpace(ResolveColorSpace(paras));
                break;
            case 21:
                // Cases 21/22, 27/28 and 29/30 first fix the stroke or fill colour space and then
                // parse the operands as a colour. The order matters, because SetColorFromOperands
                // reads the colour space that was just set.
                GetColorState().SetStrokeColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetStrokeColorSpace());
                break;
            case 22:
                GetColorState().SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetFillColorSpace());
                break;
            case 23:
            case 24:
                // Cases 23 to 26 keep the current stroke or fill colour space and only parse a new
                // colour in it.
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetStrokeColorSpace());
                break;
            case 25:
            case 26:
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetFillColorSpace());
                break;
            case 27:
                GetColorState().SetStrokeColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetStrokeColorSpace());
                break;
            case 28:
                GetColorState().SetFillColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetFillColorSpace());
                break;
            case 29:
                GetColorState().SetStrokeColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.b("", 5)));
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetStrokeColorSpace());
                break;
            case 30:
                GetColorState().SetFillColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.b("", 5)));
                SetColorFromOperands(paras, LanvoDex.Actions.PdfNamedAction.b("", 5), GetColorState().GetFillColorSpace());
                break;
            case 31:
            {
                // The Graphics state is saved before shifting by one unit (along x when
                // IsClipping, otherwise along y) and restored afterwards. Neither the shift nor
                // any transform or clip left by form rendering carries over to later operators.
                System.Drawing.Drawing2D.GraphicsState state = GetGraphics().Save();
                if (IsClipping)
                {
                    GetGraphics().TranslateTransform(-1f, 0f);
                }
                else
                {
                    GetGraphics().TranslateTransform(0f, -1f);
                }

                // A pending text clip uses up this operator without drawing. Otherwise win chooses
                // between RenderForm and RenderType3Form; the latter takes type3Graphics in and
                // returns it, so one object is reused across calls.
                if (clipPending)
                {
                    clipPending = false;
                }
                else if (!win)
                {
                    ContentStreamHelper.RenderForm(this, GetGraphics(), (PdfDictionary)stream);
                }
                else
                {
                    type3Graphics = ContentStreamHelper.RenderType3Form(this, GetGraphics(), (PdfDictionary)stream, type3Graphics);
                    if (type3Graphics != null)
                    {
                        // The Type 3 graphics object is given this renderer's contentElements
                        // after every successful render.
                        type3Graphics.ContentElements = contentElements;
                    }
                }

                GetGraphics().Restore(state);
                break;
            }
            case 32:
                // Like case 31, a pending clip is cleared instead of drawing. ApplyOperator runs
                // only while the current layer is displayed.
                if (clipPending)
                {
                    clipPending = false;
                }
                else if (isStroking)
                {
                    ApplyOperator(paras);
                }
                break;
            case 33:
                AppendRectangle(paras);
                // For Tx form fields, the rectangle operands are also passed to SetBounds after
                // being added to the path.
                if (GetFieldType() == LanvoDex.General.FormFieldFTType.Tx)
                {
                    SetBounds(paras);
                }
                break;
            case 34:
                ApplyPathOperands(paras);
                break;
            case 35:
                HandlePathOperands(paras);
                break;
            case 36:
                // Cases 36 and 37 close the path before filling. Case 36 fills with the nonzero
                // winding rule only when the layer is displayed, while case 37 fills even-odd
                // without checking isStroking. Cases 38 and 39 fill without closing.
                ClosePath();
                if (isStroking)
                {
                    FillPathWithBrush(System.Drawing.Drawing2D.FillMode.Winding);
                }
                break;
            case 37:
                ClosePath();
                FillPathWithBrush(System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case 38:
                if (isStroking)
                {
                    FillPathWithBrush(System.Drawing.Drawing2D.FillMode.Winding);
                }
                break;
            case 39:
                if (isStroking)
                {
                    FillPathWithBrush(System.Drawing.Drawing2D.FillMode.Alternate);
                }
                break;
            case 40:
                // A new GraphicsPath replaces the current one, dropping its segments without
                // drawing them.
                SetCurrentPath(new System.Drawing.Drawing2D.GraphicsPath());
                break;
            case 42:
                // Unlike case 14, this case checks the operand array first, so a null or empty
                // array leaves lineWidth unchanged. Non-numeric text still throws.
                if (paras != null && paras.Length > 0)
                {
                    lineWidth = float.Parse(paras[0]);
                }
                break;
            case 43:
                // Cases 43 and 44 set the path's fill rule and intersect the Graphics clip with
                // the path. Only case 43 skips SetClip when the path has no points.
                GetCurrentPath().FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                if (GetCurrentPath().PointCount > 0)
                {
                    GetGraphics().SetClip(GetCurrentPath(), System.Drawing.Drawing2D.CombineMode.Intersect);
                }
                break;
            case 44:
                GetCurrentPath().FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                GetGraphics().SetClip(GetCurrentPath(), System.Drawing.Drawing2D.CombineMode.Intersect);
                break;
            case 45:
                if (isStroking)
                {
                    // Cases 45 and 46 stroke with the winding rule only when the layer is
                    // displayed; case 46 closes the path first whether or not it draws.
                    DrawStrokedPath(System.Drawing.Drawing2D.FillMode.Winding);
                }
                break;
            case 46:
                ClosePath();
                if (isStroking)
                {
                    DrawStrokedPath(System.Drawing.Drawing2D.FillMode.Winding);
                }
                break;
            case 47:
                if (isStroking)
                {
                    // Cases 47 to 49 fill through FillWithPattern only when the layer is
                    // displayed. They then reset the current point to PointF.Empty whether or not
                    // anything was drawn.
                    FillWithPattern(System.Drawing.Drawing2D.FillMode.Alternate);
                }

                SetCurrentPoint(System.Drawing.PointF.Empty);
                break;
            case 48:
            case 49:
                if (isStroking)
                {
                    FillWithPattern(System.Drawing.Drawing2D.FillMode.Winding);
                }

                SetCurrentPoint(System.Drawing.PointF.Empty);
                break;
            case 50:
                // Cases 50 to 55 only add to or close the current path. Nothing appears until a
                // painting or clipping case above uses the path.
                AddSmoothBezierCurve(paras);
                break;
            case 51:
                AddBezierCurveWithCurrentPoint(paras);
                break;
            case 52:
                ClosePath();
                break;
            case 53:
                ProcessPathOperands(paras);
                break;
            case 54:
                AddBezierCurve(paras);
                break;
            case 55:
                AddLineSegment(paras);
                break;
            case 56:
                if (isStroking)
                {
                    // The shading is applied only while the current layer is displayed.
                    ApplyShading(paras);
                }
                break;
            case 57:
            case 58:
            {
                // Cases 57 and 58 push the layer read from the operands and copy its Displayed
                // flag into isStroking, so every visibility check above follows the innermost open
                // layer.
                LanvoDex.PageLayerDefine layer = ReadLayer(paras);
                layerDefinitions.Add(layer);
                isStroking = layer.Displayed;
                break;
            }
            case 59:
                // Case 59 pops the innermost layer. The count check keeps an extra pop from
                // throwing, and an empty stack makes content visible again. Example: push a hidden
                // layer, then a shown one, then pop once; isStroking becomes false from the hidden
                // layer.
                if (layerDefinitions.Count > 0)
                {
                    layerDefinitions.RemoveAt(layerDefinitions.Count - 1);
                }

                if (layerDefinitions.Count != 0)
                {
                    isStroking = layerDefinitions[layerDefinitions.Count - 1].Displayed;
                }
                else
                {
                    isStroking = true;
                }
                break;
            case 60:
                if (currentMatrix != null)
                {
                    // A nonzero operand is stored in lastLeading and used as the offset; a zero
                    // operand undoes the stored value once and clears it. Example: 12 moves by 12
                    // and stores 12; a following 0 moves by -12 and stores 0, so a second 0 moves
                    // by 0.
                    float leading = float.Parse(paras[0]);
                    if (leading != 0f)
                    {
                        lastLeading = leading;
                    }
                    else
                    {
                        leading = -lastLeading;
                        lastLeading = 0f;
                    }

                    // Matrix.Translate prepends by default, so the offset is applied in the
                    // matrix's own coordinates before SetTransform pushes the matrix to the
                    // Graphics.
                    currentMatrix.Translate(0f, leading);
                    SetTransform(currentMatrix);
                    SkipRendering = true;
                }
                break;
            case 61:
                // Cap values other than 0, 1 and 2 keep the previous LineCapStyle. An operand that
                // int.Parse rejects throws to the caller.
                switch (int.Parse(paras[0]))
                {
                    case 0:
                        LineCapStyle = System.Drawing.Drawing2D.LineCap.Flat;
                        break;
                    case 1:
                        LineCapStyle = System.Drawing.Drawing2D.LineCap.Round;
                        break;
                    case 2:
                        LineCapStyle = System.Drawing.Drawing2D.LineCap.Square;
                        break;
                }
                break;
            case 62:
                // Join values other than 0, 1 and 2 keep the previous LineJoinStyle, the same way
                // as the cap case above.
                switch (int.Parse(paras[0]))
                {
                    case 0:
                        LineJoinStyle = System.Drawing.Drawing2D.LineJoin.Miter;
                        break;
                    case 1:
                        LineJoinStyle = System.Drawing.Drawing2D.LineJoin.Round;
                        break;
                    case 2:
                        LineJoinStyle = System.Drawing.Drawing2D.LineJoin.Bevel;
                        break;
                }
                break;
            case 63:
                // The miter limit is stored as parsed, with no range check, and a non-numeric
                // operand throws.
                MiterLimit = float.Parse(paras[0]);
                break;
            // Indices 41, 64 and 65 have table entries but no case here, so they change no state.
            default:
                break;
        }
    }
}
