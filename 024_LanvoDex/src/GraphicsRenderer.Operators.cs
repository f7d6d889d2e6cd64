/*
 * Interprets content-stream style operators and matrix operands for the renderer. ApplyOperator
 * maps an operator name and its one operand onto the line join, cap, width, scale, colour alpha,
 * resource dictionary or colour space name fields. SaveState and RestoreState keep a set of
 * parallel stacks in step: the clip state, the Graphics state, the matrix, the font name, the
 * spacing, dash and line-style values and the fill brush are pushed and popped together, so each
 * restore must follow a matching save. ConcatenateMatrix, SetTransformMatrix and ConcatTransform
 * parse or apply six-value matrices to the Graphics transform or to the text matrix, negating f
 * for the flipped Y axis. RenderType3Glyph saves the Graphics state, sets the transform from the
 * current matrix and the spacing values, picks or builds a TextOperandParser from the resources,
 * renders through RenderText and then restores the state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
    internal partial class GraphicsRenderer : IDisposable, DocumentContext3
    {
        /// <summary>
        /// A_0 is the operator name and A_1 its operand. A numeric operand is read through
        /// Priority() as a float before the null-or-empty check, and operators that need a number
        /// return with nothing changed when A_1 is not a NumericPrimitive.
        /// </summary>
        private void ApplyOperator(string A_0, IStatusHolder A_1)
        {
            float value = 0f;
            bool isNumber = A_1 is NumericPrimitive;
            if (isNumber)
            {
                value = (A_1 as NumericPrimitive).Priority();
            }
            if (string.IsNullOrEmpty(A_0))
            {
                return;
            }
            switch (A_0)
            {
                case "j":
                    if (!isNumber)
                        return;
                    // The value is truncated toward zero, so 1.7 selects Round; any integer
                    // outside 0 to 2 leaves lineJoinStyle as it was.
                    int b = (int)value;
                    switch (b)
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
                case "J":
                    if (!isNumber)
                        return;
                    // Truncated as in the join case: 2 gives Square, and any other integer such as
                    // 3 or -1 keeps the previous cap.
                    int c = (int)value;
                    switch (c)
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
                case "M":
                    if (isNumber)
                        lineWidth = value;
                    return;
                case "w":
                    if (isNumber)
                        horizontalScale = value;
                    return;
                case "sc":
                case "scn":
                case "SC":
                case "SCN":
                    if (!isNumber)
                        return;
                    Color f = GetGraphicsContext().GetFillColor();
                    // The 0 to 1 operand is scaled to a byte, so 0.5 gives 127.5, truncated to
                    // 127.
                    byte g = (byte)(value * 255d);
                    // While filling, the byte is scaled again by fillAlphaMax out of 255: with 127
                    // and a fillAlphaMax of 128, 127 * 128 / 255 gives 63.
                    if (isFilling)
                    {
                        g = (byte)(g * fillAlphaMax / 255);
                    }
                    // fillAlphaValue keeps the resulting alpha; only the alpha channel of the fill
                    // colour changes, and its RGB values are kept.
                    fillAlphaValue = g;
                    GetGraphicsContext().SetFillColor(Color.FromArgb(g, f.R, f.G, f.B));
                    return;
                case "g":
                case "rg":
                case "k":
                case "RG":
                case "G":
                case "K":
                    if (!isNumber)
                        return;
                    Color d = GetGraphicsContext().GetStrokeColor();
                    // The alpha is computed as above but applied to the stroke colour, and
                    // fillAlphaValue is not updated on this path.
                    byte e = (byte)(value * 255d);
                    if (isFilling)
                    {
                        e = (byte)(e * fillAlphaMax / 255);
                    }
                    GetGraphicsContext().SetStrokeColor(Color.FromArgb(e, d.R, d.G, d.B));
                    return;
                case "Do":
                case "sh":
                    // A reference is resolved through GetObject; otherwise the operand is used
                    // directly, and an operand of any other type sets Resources to null through
                    // the as cast.
                    if (A_1 is PdfReference)
                    {
                        Resources = (A_1 as PdfReference).GetObject() as PdfDictionary;
                        return;
                    }
                    Resources = A_1 as PdfDictionary;
                    return;
                case "cs":
                case "CS":
                    // Only a PdfName operand changes colorName; other operands keep the previous
                    // name.
                    if (A_1 is PdfName)
                    {
                        colorName = (A_1 as PdfName).GetValue();
                    }
                    return;
            }
        }
        /// <summary>
        /// Replaces the clip cache with a fresh ClipState3 without touching clipStateStack, so a
        /// later RestoreState still brings back the saved clip.
        /// </summary>
        private void ResetClipState()
        {
            cacheStore = new ClipState3();
        }
        /// <summary>
        /// Each stack is popped only if it has entries, so a restore with no matching save leaves
        /// that part alone. The count of the font-name stack guards all the text and line-style
        /// stacks that follow, because SaveState pushes them together with it.
        /// </summary>
        private void RestoreState()
        {
            if (clipStateStack.Count > 0)
            {
                cacheStore = clipStateStack.Pop();
            }
            if (graphicsStateStack.Count > 0)
            {
                GetGraphics().Restore(graphicsStateStack.Pop());
            }
            if (matrixStack.Count > 0)
            {
                currentMatrix = matrixStack.Pop();
            }
            if (fontNameStack.Count <= 0)
            {
                return;
            }
            currentFontName = fontNameStack.Pop();
            SetCharSpacing(charSpacingStack.Pop());
            SetWordSpacing(wordSpacingStack.Pop());
            dashArray = dashArrayStack.Pop();
            dashPhase = dashPhaseStack.Pop();
            MiterLimit = leadingStack.Pop();
            horizontalScale = textRiseStack.Pop();
            clipPending = strokeAdjustStack.Pop();
            fillAdjust = fillAdjustStack.Pop();
            lineCapStyle = lineCapStack.Pop();
            lineJoinStyle = lineJoinStack.Pop();
            lineWidth = lineWidthStack.Pop();
            // The current brush is disposed before the saved one is taken; the popped entry may be
            // null when no brush was set at save time.
            if(fillBrush != null)
            {
            fillBrush.Dispose();
            fillBrush = null;
            }
            if (fillBrushStack.Count > 0)
            {
                fillBrush = fillBrushStack.Pop();
            }
        }
        /// <summary>
        /// Pushes one entry onto every stack in the order RestoreState pops them. The clip state
        /// and the fill brush are cloned, so later changes to the live objects do not reach the
        /// saved entries.
        /// </summary>
        private void SaveState()
        {
            System.Drawing.Drawing2D.GraphicsState gs = GetGraphics().Save();
            clipStateStack.Push(cacheStore.Clone());
            graphicsStateStack.Push(gs);
            matrixStack.Push(currentMatrix);
            fontNameStack.Push(currentFontName);
            charSpacingStack.Push(GetCharSpacing());
            wordSpacingStack.Push(GetWordSpacing());
            dashArrayStack.Push(dashArray);
            dashPhaseStack.Push(dashPhase);
            leadingStack.Push(MiterLimit);
            textRiseStack.Push(horizontalScale);
            strokeAdjustStack.Push(clipPending);
            fillAdjustStack.Push(fillAdjust);
            lineCapStack.Push(lineCapStyle);
            lineJoinStack.Push(lineJoinStyle);
            lineWidthStack.Push(lineWidth);
            // A null entry is still pushed so that fillBrushStack keeps the same depth as the
            // other stacks.
            if (fillBrush != null)
            { 
            fillBrushStack.Push(fillBrush.Clone() as Brush);
            }
            else
            {
            fillBrushStack.Push(null);
            }
        }
        /// <summary>
        /// Takes the matrix values a b c d e f as strings; a seven-element array has its first
        /// element dropped and its last six used. The float.Parse calls run outside the try, so
        /// input that does not parse throws to the caller.
        /// </summary>
        private void ConcatenateMatrix(string[] A_0)
        {
            if (A_0.Length == 7)
            {
                A_0 = new string[] { A_0[1], A_0[2], A_0[3], A_0[4], A_0[5], A_0[6] };
            }
            float a = float.Parse(A_0[0]);
            float b = float.Parse(A_0[1]);
            float c = float.Parse(A_0[2]);
            float d = float.Parse(A_0[3]);
            float e = float.Parse(A_0[4]);
            float f = float.Parse(A_0[5]);
            try
            {
                // hasClip is set only when a and d are zero, b is positive and c is negative, as
                // in 0 1 -1 0. When b and c are not exactly 1 and -1, c is added to e and b to f:
                // with b = 2 and c = -3, e gains -3 and f gains 2.
                hasClip = false;
                if (b * c < 0 && a == 0f && d == 0f && b >= 0 && c < 0)
                {
                    hasClip = true;
                    if (b != 1 || c != -1)
                    {
                        e += c;
                        f += b;
                    }
                }
                // b and c change sign here, and f changes sign when the Matrix is built, to match
                // the Graphics Y axis.
                b = -b;
                c = -c;
                // For a 1 0 0 -1 matrix whose visible clip starts below the top (Y > 0), f is
                // negated here, so after the later -f the parsed f value is used unchanged.
                if (a == 1 && d == -1)
                {
                    RectangleF rectangleF = GetGraphics().VisibleClipBounds;
                    if (rectangleF.Y > 0)
                    {
                        f = -f;
                    }
                }
                // The empty catch ignores a failure in the Graphics calls or in MultiplyReversed,
                // leaving the Graphics transform as it was while hasClip keeps the value set
                // above.
                GetGraphics().Transform = PdfResolver.MultiplyReversed(new Matrix(a, b, c, d, e, -f), GetGraphics().Transform);
            }
            catch
            { }
        }
        /// <summary>
        /// textMatrix and the current matrix get two separate Matrix instances built from the same
        /// six values. A parse failure is swallowed and leaves both unchanged.
        /// </summary>
        private void SetTransformMatrix(string[] A_0)
        {
            try
            {
                float a = float.Parse(A_0[0]);
                float b = float.Parse(A_0[1]);
                float c = float.Parse(A_0[2]);
                float d = float.Parse(A_0[3]);
                float e = float.Parse(A_0[4]);
                float f = float.Parse(A_0[5]);
                textMatrix = new Matrix(a, b, c, d, e, f);
                SetCurrentMatrix(new Matrix(a, b, c, d, e, f));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Replacing the current matrix clears currentFont, resets the text position to the origin
        /// and sets hasPendingTransform, which RenderType3Glyph passes on to RenderText.
        /// </summary>
        private void SetCurrentMatrix(Matrix A_0)
        {
            currentMatrix = A_0;
            currentFont = null;
            SetTextPosition(Point.Empty);
            hasPendingTransform = true;
        }
        /// <summary>
        /// Uses PdfResolver.Multiply with only f negated, whereas ConcatenateMatrix uses
        /// MultiplyReversed and also negates b and c.
        /// </summary>
        private void ConcatTransform(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
        {
            GetGraphics().Transform = PdfResolver.Multiply(new Matrix(A_0, A_1, A_2, A_3, A_4, -A_5), GetGraphics().Transform);
        }
        /// <summary>
        /// The last operand is the character spacing. A zero value is replaced by the visible clip
        /// height minus 2 when a Graphics is available, so a height of 100 gives 98. The
        /// second-to-last operand, with newlines removed, goes to SetWordSpacing, so at least two
        /// operands are needed.
        /// </summary>
        private void SetTextRiseOperand(string[] A_0)
        {
            SetCharSpacing(float.Parse(A_0[A_0.Length - 1]));
            if (GetCharSpacing() == 0f)
            {
                if (GetGraphics() != null)
                {
                    RectangleF rectangleF = GetGraphics().VisibleClipBounds;
                    SetCharSpacing(rectangleF.Height - 2f);
                }
            }
            SetWordSpacing(A_0[A_0.Length - 2].Replace("\n", ""));
        }
        /// <summary>
        /// A_0 holds the operand strings and A_1 the operator. b records an ArgumentException
        /// raised while applying currentMatrix; in that case no text is processed, but the saved
        /// Graphics state is still restored at the end.
        /// </summary>
        private void RenderType3Glyph(string[] A_0, string A_1)
        {
            bool b = false;
            System.Drawing.Drawing2D.GraphicsState graphicsState = GetGraphics().Save();
            // When no path is pending, the baseMatrix advanced by the previous call replaces
            // currentMatrix, so consecutive runs continue from that position.
            if (!pathPending && baseMatrix != null)
            {
                currentMatrix = baseMatrix;
            }
            // The double-quote operator first moves to the page origin.
            if (A_1 == "\"")
            {
                TranslateToPageOrigin();
            }
            if (currentMatrix != null)
            {
                try
                {
                    ConcatTransform(currentMatrix.Elements[0], currentMatrix.Elements[1], currentMatrix.Elements[2], currentMatrix.Elements[3], currentMatrix.Elements[4], currentMatrix.Elements[5]);
                }
                catch (Exception ex)
                {
                    if (ex is ArgumentException)
                        b = true;
                }
            }
            // When the two spacing values have opposite signs, the transform is turned by 180
            // degrees; when both are negative, it is mirrored in Y only. Each case passes twice
            // the character spacing as the Y offset, which ConcatTransform negates.
            if ((GetCharSpacing() < 0f && GetWordSpacing() > 0f) || (GetCharSpacing() > 0f && GetWordSpacing() < 0f))
            {
                ConcatTransform(-1f, 0f, 0f, -1f, 0f, GetCharSpacing() * 2f);
            }
            else if (GetCharSpacing() < 0f && GetWordSpacing() < 0f)
            {
                ConcatTransform(1f, 0f, 0f, -1f, 0f, GetCharSpacing() * 2f);
            }
            string Operators = string.Join("", A_0);
            if (!b)
            {
                TextOperandParser c = null;
                // The parser is looked up first under the font key joined with the operator, then
                // under the font key alone. A string value gives only a font name for a new cached
                // parser, and if nothing is found, a placeholder Type3 font with an all-zero
                // matrix and box is bound.
                if (resources.ContainsKey(GetFontKey() + A_1))
                {
                    c = resources.GetValue(GetFontKey() + A_1) as TextOperandParser;
                }
                else if (resources.GetValue(GetFontKey()) is TextOperandParser)
                {
                    c = resources.GetValue(GetFontKey()) as TextOperandParser;
                }
                else if (resources.GetValue(GetFontKey()) is string)
                {
                    c = new TextOperandParser();
                    c.SetFontName(resources.GetValue(GetFontKey()) as string);
                    c.SetIsCached(true);
                }
                if (c == null)
                {
                    c = new TextOperandParser();
                    PdfDictionary font = new PdfDictionary();
                    font.SetItem("Subtype", new PdfName("Type3"));
                    font.SetItem("FontMatrix", new PdfName("0 0 0 0 0 0"));
                    font.SetItem("FontBBox", new PdfName("0 0 0 0"));
                    c.BindFontContext(font);
                }
                // IsReady follows the highQuality flag and, when it is set, forces a refresh. The
                // callbacks send text back to RenderText and glyph drawing to DrawGlyph.
                c.SetYOffset(0f);
                c.IsReady = highQuality;
                if (c.IsReady)
                {
                    c.NeedsRefresh = true;
                }
                c.operatorHandler = new TextOperandParser.LoadCallback(RenderText);
                c.GlyphSource = new Type3GlyphFactory(DrawGlyph);
                LanvoDex.General.Render.Font.Type3Font type3Font = null;
                Matrix fontMatrix = null;
                // For a Type3 font, the current fill colour becomes the glyph colour, and a copy
                // of its FontMatrix is taken so it can be put back after processing.
                if (c.FontViewer is LanvoDex.General.Render.Font.Type3Font)
                {
                    type3Font = c.FontViewer as LanvoDex.General.Render.Font.Type3Font;
                    Color color = GetGraphicsContext().GetFillColor();
                    type3Font.FontColorArgb = color.ToArgb();
                    if (type3Font != null && type3Font.FontMatrix != null)
                    {
                        float[] fontElements = type3Font.FontMatrix.Elements;
                        fontMatrix = new Matrix(fontElements[0], fontElements[1], fontElements[2], fontElements[3], fontElements[4], fontElements[5]);
                    }
                }
                string word = c.ProcessTextOperand(this, A_1, Operators);
                RenderText(A_1, c, word, hasPendingTransform);
                // baseMatrix keeps the linear part of currentMatrix and moves its X offset by a
                // times the font matrix X offset times the character spacing; a = 1, an OffsetX of
                // 0.5 and a spacing of 12 add 6.
                if (currentMatrix != null && type3Font != null && type3Font.FontMatrix != null)
                {
                    float[] elements = currentMatrix.Elements;
                    baseMatrix = new Matrix(elements[0],
                    elements[1],
                    elements[2],
                    elements[3],
                    currentMatrix.OffsetX + elements[0] * type3Font.FontMatrix.OffsetX * GetCharSpacing(),
                    currentMatrix.OffsetY);
                }
                // FontMatrix is set back to the copy taken before processing, or to null if no
                // copy was taken.
                if (type3Font != null)
                {
                    type3Font.FontMatrix = fontMatrix;
                }
            }
            // Restoring here undoes every transform applied in this method, including the spacing
            // flips.
            GetGraphics().Restore(graphicsState);
        }
    }
