internal partial class ContentStreamOperators : ContentOperatorBase, System.IDisposable {
    /// <summary>
    /// Applies one graphics-state entry, given as a key and its value, to the writer's current
    /// state. The key is looked up in a shared table to get an index from 0 to 11, and a switch on
    /// that index picks the setter. A null or empty key, or a key missing from the table, returns
    /// with no change. Each case resolves indirect values through PdfCrossTable.Dereference, so
    /// both direct and referenced values work.
    /// </summary>
    private void ApplyOperandState(string key, IEnabledCheck value) {
        // alpha and isNumber are read from the raw value before any dereference. Only the alpha
        // cases 7 and 8 use them, to rebuild a colour. So a value reached through a reference
        // still sets the state's alpha but skips the colour rebuild.
        double alpha = 0;
        bool isNumber = value is PdfNumber;
        if (isNumber) {
            alpha = (value as PdfNumber).FloatValue();
        }
        ContentWriter3 state = GetWriter().GetGraphicsState();
        if (string.IsNullOrEmpty(key)) {
            return;
        }
        // The table is built once, on the first call, and kept in ActionTables, where later calls
        // reuse it. Its twelve entries map to 0..11, one for each case below, so a new key needs
        // both an entry here and a matching case.
        if (ActionTables.OperandStateMap == null) {
            System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>(12);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 0);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 1);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 2);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 3);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 4);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 5);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 6);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 7);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 8);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 9);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 10);
            dic.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 11);
            ActionTables.OperandStateMap = dic;
        }
        int index;
        if (!ActionTables.OperandStateMap.TryGetValue(key, out index)) {
            return;
        }
        switch (index) {
        case 0: {
                // Case 0 copies the array into a new float array of the same length, converting
                // each item with FloatValue. An empty array gives an empty pattern. A value that
                // is not an array leaves the pattern as it was.
                PdfArray dash = PdfCrossTable.Dereference(value) as PdfArray;
                if (dash != null) {
                    state.SetDashPattern(new float[dash.ItemCount()]);
                    for (int i = 0; i < dash.ItemCount(); i++) {
                        state.GetDashPattern()[i] = (dash.GetItemAt(i) as PdfNumber).FloatValue();
                    }
                }
            }
            break;
        case 1: {
                // A value that is not a number is ignored, which leaves the current width in
                // place.
                PdfNumber width = PdfCrossTable.Dereference(value) as PdfNumber;
                if (width != null) {
                    state.SetLineWidth(width.FloatValue());
                }
            }
            break;
        case 2: {
                // Case 2 reads a two-item array. Item 0 is wrapped together with the current page
                // in a DisposableEntry, and item 1 is the size. Both go to the render state's text
                // state, not to the graphics state fetched above.
                PdfArray font = PdfCrossTable.Dereference(value) as PdfArray;
                DisposableEntry entry = new DisposableEntry(Context.Page(), font.GetItemAt(0));
                PdfNumber size = font.GetItemAt(1) as PdfNumber;
                GetWriter().GetRenderState().GetTextState().SetFont(entry);
                GetWriter().GetRenderState().GetTextState().SetFontSize((double)size.FloatValue());
            }
            break;
        case 3: {
                PdfNumber cap = PdfCrossTable.Dereference(value) as PdfNumber;
                if (cap != null) {
                    // The integer is cast straight to the enum with no range check. A value
                    // outside the defined members is stored as an undefined enum value.
                    state.SetLineCap((LanvoDex.General.Render.ViewLayer.Entities.LineCap)cap.IntValue());
                }
            }
            break;
        case 4: {
                PdfNumber join = PdfCrossTable.Dereference(value) as PdfNumber;
                if (join != null) {
                    state.SetLineJoin((LanvoDex.General.Render.ViewLayer.Entities.LineJoin)join.IntValue());
                }
            }
            break;
        case 5: {
                PdfNumber limit = PdfCrossTable.Dereference(value) as PdfNumber;
                if (limit != null) {
                    // The same pattern applies here: a non-number is skipped, and a number is
                    // stored as a float.
                    state.SetMiterLimit(limit.FloatValue());
                }
            }
            break;
        case 6: {
                PdfNumber flatness = PdfCrossTable.Dereference(value) as PdfNumber;
                if (flatness != null) {
                    state.SetFlatness(flatness.FloatValue());
                }
            }
            break;
        case 7: {
                // Case 7 sets the stroke alpha in the state. If the raw value was a number and the
                // current stroke colour is a ColorSample, it also bakes the alpha into that
                // colour.
                PdfNumber strokeAlpha = PdfCrossTable.Dereference(value) as PdfNumber;
                if (strokeAlpha != null) {
                    state.SetStrokeAlpha(strokeAlpha.FloatValue());
                    ColorSample color = state.GetStrokeColor() as ColorSample;
                    if (isNumber && color != null) {
                        // This scales alpha to a byte by truncation, so 0.5 becomes 127.5 and then
                        // 127. When hasTransparency is set, the byte is scaled again by
                        // alphaScale/255. For example, with alphaScale 128 the value 127 becomes
                        // 127*128/255, about 63.75, which truncates to 63.
                        byte byteValue = (byte)(alpha * 255);
                        if (hasTransparency) {
                            byteValue = (byte)(byteValue * alphaScale / 255);
                        }
                        // fillOpacity is written here and also in case 8, so it holds the last
                        // byte alpha applied by either case.
                        fillOpacity = byteValue;
                        // The colour is rebuilt with the same red, green and blue and the new
                        // alpha byte. A colour that is not a ColorSample keeps its old alpha.
                        state.SetStrokeColor(new ColorSample(System.Drawing.Color.FromArgb(byteValue,
                            (int)color.GetRed(),
                            (int)color.GetGreen(),
                            (int)color.GetBlue())));
                    }
                }
            }
            break;
        case 8: {
                PdfNumber fillAlpha = PdfCrossTable.Dereference(value) as PdfNumber;
                if (fillAlpha != null) {
                    state.SetFillAlpha(fillAlpha.FloatValue());
                    // This mirrors case 7 for the fill colour, with the same alpha-to-byte
                    // arithmetic.
                    ColorSample color = state.GetFillColor() as ColorSample;
                    if (isNumber && color != null) {
                        byte byteValue = (byte)(alpha * 255);
                        if (hasTransparency) {
                            byteValue = (byte)(byteValue * alphaScale / 255);
                        }
                        fillOpacity = byteValue;
                        state.SetFillColor(new ColorSample(System.Drawing.Color.FromArgb(byteValue,
                            (int)color.GetRed(),
                            (int)color.GetGreen(),
                            (int)color.GetBlue())));
                    }
                }
            }
            break;
        case 9: {
                PdfName intent = PdfCrossTable.Dereference(value) as PdfName;
                if (PdfName.NotEquals(intent, null)) {
                    // AbsoluteColorimetric is the starting value. A name that matches none of the
                    // four comparisons, or a null name string, keeps it. The first comparison sets
                    // that same value again.
                    LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents mode = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.AbsoluteColorimetric;
                    string intentName = intent.GetValue();
                    if (intentName != null) {
                        if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                            mode = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.AbsoluteColorimetric;
                        } else if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                            mode = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.Perceptual;
                        } else if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                            mode = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.RelativeColorimetric;
                        } else if (intentName == LanvoDex.Actions.PdfNamedAction.b("", 4)) {
                            mode = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.Saturation;
                        }
                    }
                    // The intent is stored whenever the value resolves to a PdfName, even one that
                    // matched nothing.
                    state.SetRenderingIntent(mode);
                }
            }
            break;
        case 10: {
                // A dictionary is handed to ApplyResourceState, which may render a soft mask. Any
                // other resolved value clears the soft mask on the render state.
                IEnabledCheck mask = PdfCrossTable.Dereference(value);
                if (mask is PdfDictionary) {
                    this.ApplyResourceState(GetWriter(), mask);
                } else {
                    GetWriter().GetRenderState().ClearSoftMask();
                }
            }
            break;
        case 11:
            // If the value resolves to null, SetBlendMode returns without touching the state, so
            // the previous blend mode remains.
            SetBlendMode(state, PdfCrossTable.Dereference(value));
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// Reads one entry from the dictionary. That entry may be a reference, resolved to a
    /// ContentStream, or a ContentStream held directly. A found stream is wrapped in a
    /// ContentStream2. It is rendered only when the stream contains a second key, using this
    /// instance's resources and this object as the operator handler. The wrapper is a local and is
    /// not kept after the call.
    /// </summary>
    private void ApplyResourceState(IContentWriter writer, IEnabledCheck state) {
        PdfDictionary dic = state as PdfDictionary;
        ContentStream2 softMask = null;
        if (dic.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("ьпфн", 2))) {
            IEnabledCheck gs = dic.GetValue(LanvoDex.Actions.PdfNamedAction.b("ьпфн", 2));
            ContentStream tg = null;
            if (gs is PdfReference2) {
                tg = ((gs as PdfReference).Resolve()) as ContentStream;
            } else {
                tg = gs as ContentStream;
            }

            if (tg != null) {
                softMask = new ContentStream2(tg, string.Empty);
                bool alpha = tg.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("ск", 2));
                if (alpha) {
                    // The page and canvas are assigned before Render, so that rendering draws onto
                    // the current page's canvas.
                    softMask.SetPage(GetRenderer().Page());
                    softMask.SetCanvas(GetCanvas());
                    softMask.Render(Resources, this);
                }
            }
        }
    }
    /// <summary>
    /// Maps a blend-mode object to a BlendModes value and stores it. A name is used as it is. For
    /// an array, only its first item is read, and that item must be a PdfName. A null mode sets
    /// nothing. A name that is not found, or a null name string, sets Normal.
    /// </summary>
    private static void SetBlendMode(ContentWriter3 state, IEnabledCheck mode) {
        LanvoDex.General.Render.ViewLayer.Entities.BlendModes bmMode;
        if (mode != null) {
            string modeStr = string.Empty;
            if (mode is PdfName) {
                modeStr = (mode as PdfName).GetValue();
            } else if (mode is PdfArray) {
                modeStr = ((mode as PdfArray).GetItemAt(0) as PdfName).GetValue();
            }
            // This is the same lazy shared-table pattern as in ApplyOperandState, with sixteen
            // entries mapped to 0..15 in the order the switch lists them.
            if (ActionTables.BlendModeMap == null) {
                System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>(16);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("говсц", 16), 0);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("щсцмч", 16), 1);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("“оэ", 16), 2);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("рсфмч", 16), 3);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("подсфмч", 16), 4);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("вхафуфз", 16), 5);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("уовхафуфз", 16), 6);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("шавгфз", 16), 7);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("“хрфлохгъ", 16), 8);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("врфт??", 16), 9);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("тгвмуцф", 16), 10);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("к??", 16), 11);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("“лфстфмсвпсвремуфк", 16), 12);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("цфшпсхдрфсф", 16), 13);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("хрвхгхфум", 16), 14);
                dic.Add(LanvoDex.Actions.PdfNamedAction.b("подсфмчмлмч", 16), 15);
                ActionTables.BlendModeMap = dic;
            }
            int result = 0;
            if (modeStr != null && ActionTables.BlendModeMap.TryGetValue(modeStr, out result)) {
                // The table index picks the enum value. For example, index 3 gives Overlay and
                // index 15 gives Luminosity.
                switch (result) {
                case 0:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Normal;
                    break;
                case 1:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Multiply;
                    break;
                case 2:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Screen;
                    break;
                case 3:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Overlay;
                    break;
                case 4:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Darken;
                    break;
                case 5:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Lighten;
                    break;
                case 6:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.ColorDodge;
                    break;
                case 7:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.ColorBurn;
                    break;
                case 8:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.HardLight;
                    break;
                case 9:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.SoftLight;
                    break;
                case 10:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Difference;
                    break;
                case 11:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Exclusion;
                    break;
                case 12:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Hue;
                    break;
                case 13:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Saturation;
                    break;
                case 14:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Color;
                    break;
                case 15:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Luminosity;
                    break;
                // The table holds only 0..15, so this default cannot be reached from table values.
                // It still falls back to Normal.
                default:
                    bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Normal;
                    break;
                }
            } else {
                bmMode = LanvoDex.General.Render.ViewLayer.Entities.BlendModes.Normal;
            }

            state.SetBlendMode(bmMode);
        }
    }

    /// <summary>
    /// Resolves the operand strings to a colour space and stores it as the stroke colour space.
    /// </summary>
    internal void SetStrokeColorSpace(string[] operands) {
        GetWriter().SetStrokeColorSpace(ResolveColorSpace(operands));
    }
    /// <summary>
    /// Stores an already-resolved colour space, and it stores it as the stroke colour space, not
    /// the fill one.
    /// </summary>
    internal void SetColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace) {
        GetWriter().SetStrokeColorSpace(colorSpace);
    }

    private void SetFillColorSpace(string[] operands) {
        GetWriter().SetFillColorSpace(ResolveColorSpace(operands));
    }

    /// <summary>
    /// The explicit interface cast throws InvalidCastException if the object does not implement
    /// IColorSpace.
    /// </summary>
    private void SetPdfColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace) {
        GetWriter().SetFillColorSpace((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)colorSpace);
    }

    /// <summary>
    /// These four methods forward straight to the writer, which decides what committing or flushing
    /// means.
    /// </summary>
    private void CommitPendingPaths() { GetWriter().CommitPaths(); }
    private void CommitFillState() { GetWriter().CommitFill(); }
    private void CommitStrokeState() { GetWriter().CommitStroke(); }
    private void FlushPendingState() { GetWriter().Flush(); }

    /// <summary>
    /// Builds the text matrix from six operands a b c d e f. A seven-operand form drops its first
    /// operand, so ["x","1","0","0","1","72","700"] gives Matrix(1,0,0,1,72,700). float.Parse uses
    /// the current culture. Fewer than six operands, or text that will not parse, throws, because
    /// nothing here catches it.
    /// </summary>
    private void SetTransformFromOperands(string[] operands) {
        if (operands.Length == 7) {
            // Ignoring the first parameter, handling this compatibility issue
            operands = new string[]{operands[1],operands[2],operands[3],operands[4],operands[5],operands[6] };
        }
        float a = float.Parse(operands[0]);
        float b = float.Parse(operands[1]);
        float c = float.Parse(operands[2]);
        float d = float.Parse(operands[3]);
        float e = float.Parse(operands[4]);
        float f = float.Parse(operands[5]);
        GetWriter().SetTextMatrix(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
    }

    /// <summary>
    /// Resets BaseTransform to identity on every call. When LineWidth is negative and both a and d
    /// are negative, BaseTransform keeps the flip part without translation, and the applied matrix
    /// uses positive a and d. For example, with a=-1, d=-1 and e,f=10,20, BaseTransform becomes
    /// (-1,b,c,-1,0,0) and SetTransform gets (1,b,c,1,10,20).
    /// </summary>
    private void ConcatenateTransform(string[] operands) {
        try {
            BaseTransform = new System.Drawing.Drawing2D.Matrix();
            float a = float.Parse(operands[0]);
            float b = float.Parse(operands[1]);
            float c = float.Parse(operands[2]);
            float d = float.Parse(operands[3]);
            if (LineWidth < 0 && a < 0 && d < 0)
            {
                BaseTransform = new System.Drawing.Drawing2D.Matrix(a, b, c, d, 0, 0);
                a = -a;
                d = -d;
            }

            float e = float.Parse(operands[4]);
            float f = float.Parse(operands[5]);
            this.SetTransform(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
        } catch { }
    }

    /// <summary>
    /// Writes the matrix elements to the writer, clears currentGroup and resets the origin to
    /// (0,0). It then sets IsTransformDirty so that later code knows the transform changed.
    /// </summary>
    private void SetTransform(System.Drawing.Drawing2D.Matrix matrix) {
        GetWriter().SetMatrixElements(matrix.Elements);
        currentGroup = null;
        this.SetOrigin(System.Drawing.Point.Empty);
        IsTransformDirty = true;
    }

    /// <summary>
    /// Parses only the first operand as the width. A missing or unparsable operand throws, because
    /// nothing catches it here.
    /// </summary>
    private void SetLineWidth(string[] operands) { float a = float.Parse(operands[0]); GetWriter().SetLineWidth(a); }
}
