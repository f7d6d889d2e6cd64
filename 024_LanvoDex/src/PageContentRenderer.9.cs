/*
 * Applies graphics-state changes and text drawing for a page renderer. ApplyOperator maps a key
 * through a shared lookup table onto fill or stroke alpha, line width, cap, join, miter limit,
 * extra resources or a text operand. SaveState and RestoreState push and pop matching entries
 * across parallel stacks so nested state can be unwound. ConcatMatrix, SetMatrix, SetTransform and
 * AppendMatrix build the transforms that ProcessTextObject later applies. ProcessTextObject wraps
 * each text draw in a saved graphics state, resolves a font resource, decodes the text and hands
 * it to BuildLayer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Type3Font = LanvoDex.General.Render.Font.Type3Font;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Applies one keyed state entry; keys missing from the table and empty keys are ignored, and
    /// each case checks the value's PDF type before using it.
    /// </summary>
    void ApplyOperator(string key, PdfObject value)
    {
        // Any PdfNumber is read as a float once here, so every numeric case shares the same value;
        // other values leave it at zero and isNumber false.
        float number = 0f;
        bool isNumber = value is PdfNumber;
        if (isNumber)
        {
            number = (value as PdfNumber).FloatValue();
        }

        string name = key;
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // The key table is built lazily on first use and kept on OperatorTable, so later calls
        // reuse it.
        if (OperatorTable.ExtGStateKeys == null)
        {
            Dictionary<string, int> stateKeys = new Dictionary<string, int>(8)
            {
                {
                    "2nd",
                    0
                },
                {
                    "3rd",
                    1
                },
                {
                    "4th",
                    2
                },
                {
                    "5th",
                    3
                },
                {
                    "6th",
                    4
                },
                {
                    "7th",
                    5
                },
                {
                    "8th",
                    6
                },
                {
                    "9th",
                    7
                }
            };
            OperatorTable.ExtGStateKeys = stateKeys;
        }

        int index;
        if (!OperatorTable.ExtGStateKeys.TryGetValue(name, out index))
        {
            return;
        }

        // Each index selects one state slot; the numbers are positions in the table above, not PDF
        // operators.
        switch (index)
        {
            // Opacity 0 to 1 becomes a byte alpha on the base fill colour. For example, 0.5 gives
            // 127 (127.5 truncated); with stroking enabled and FillAlpha 200 it becomes 127 * 200
            // / 255 = 99.
            case 0:
                if (isNumber)
                {
                    Color baseColor = GetPaintContext().GetBaseFillColor();
                    byte alpha = (byte)(number * 255d);
                    if (IsStrokeEnabled)
                    {
                        alpha = (byte)(alpha * FillAlpha / 255);
                    }
                    GetPaintContext().SetFillColor(Color.FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B));
                }
                break;
            // Same alpha scaling as case 0, stored in StrokeAlpha and applied to a stroke colour
            // built from the current fill colour's RGB.
            case 1:
                if (isNumber)
                {
                    Color color = GetPaintContext().GetFillColor();
                    byte alpha = (byte)(number * 255d);
                    if (IsStrokeEnabled)
                    {
                        alpha = (byte)(alpha * FillAlpha / 255);
                    }
                    StrokeAlpha = alpha;
                    GetPaintContext().SetStrokeColor(Color.FromArgb(alpha, color.R, color.G, color.B));
                }
                break;
            case 2:
                if (isNumber)
                {
                    lineWidth = number;
                }
                break;
            case 3:
                if (isNumber)
                {
                    // The number is truncated to an int; values other than 0, 1 or 2 leave the cap
                    // style unchanged.
                    switch ((int)number)
                    {
                        case 0:
                            LineCapStyle = LineCap.Flat;
                            break;
                        case 1:
                            LineCapStyle = LineCap.Round;
                            break;
                        case 2:
                            LineCapStyle = LineCap.Square;
                            break;
                    }
                }
                break;
            case 4:
                if (isNumber)
                {
                    // Same truncation as for the cap; values other than 0, 1 or 2 keep the current
                    // join.
                    switch ((int)number)
                    {
                        case 0:
                            LineJoinStyle = LineJoin.Miter;
                            break;
                        case 1:
                            LineJoinStyle = LineJoin.Round;
                            break;
                        case 2:
                            LineJoinStyle = LineJoin.Bevel;
                            break;
                    }
                }
                break;
            case 5:
                if (isNumber)
                {
                    MiterLimit = number;
                }
                break;
            case 6:
                // A reference is resolved first; anything that is not a dictionary sets
                // ExtraResources to null.
                if (value is PdfReference)
                {
                    ExtraResources = ((PdfReference)value).GetObject() as PdfDictionary;
                }
                else
                {
                    this.ExtraResources = value as PdfDictionary;
                }
                break;
            case 7:
                // Only a name value is accepted; other types leave TextOperand unchanged.
                if (value is PdfName)
                {
                    TextOperand = (value as PdfName).GetValue();
                }
                break;
        }
    }

    void ResetColorState()
    {
        ColorState = new ColorState();
    }

    /// <summary>
    /// Pops each stack only when it has entries, so an unmatched restore leaves the current values
    /// in place.
    /// </summary>
    private void RestoreState()
    {
        if (ColorStateStack.Count > 0)
        {
            ColorState = ColorStateStack.Pop();
        }

        if (SavedStates.Count > 0)
        {
            GetGraphics().Restore(SavedStates.Pop());
        }

        if (MatrixStack.Count > 0)
        {
            currentMatrix = MatrixStack.Pop();
        }

        // The remaining text and line fields are popped only while this stack has entries.
        // SaveState pushes all of them together, so their counts stay equal.
        if (markedContentTags.Count <= 0)
        {
            return;
        }
        CurrentFontName = markedContentTags.Pop();

        SetFontSize(DashPhaseStack.Pop());
        DashArray = DashArrayStack.Pop();
        Scale = TextLeadingStack.Pop();

        LineWidth = LineWidthStack.Pop();
        lineWidth = DashPhaseStackValues.Pop();
        HasTextClip = TextClipStack.Pop();
        IsOutlined = ClipInvertedStack.Pop();
        LineCapStyle = LineCapStack.Pop();
        LineJoinStyle = LineJoinStack.Pop();
        MiterLimit = MiterLimitStack.Pop();

        // The current brush is disposed before it is replaced, because SaveState stored a clone
        // rather than this instance.
        if (this.fillBrush != null)
        {
            this.fillBrush.Dispose();
            this.fillBrush = null;
        }

        if (FillBrushStack.Count > 0)
        {
            this.fillBrush = FillBrushStack.Pop();
        }
    }

    /// <summary>
    /// Every field is pushed in the order RestoreState pops it; a change to one list must be
    /// matched in the other.
    /// </summary>
    void SaveState()
    {
        GraphicsState gs = GetGraphics().Save();
        ColorStateStack.Push(ColorState.Clone());
        SavedStates.Push(gs);
        MatrixStack.Push(currentMatrix);
        markedContentTags.Push(CurrentFontName);
        DashPhaseStack.Push(GetFontSize());
        DashArrayStack.Push(DashArray);
        TextLeadingStack.Push(Scale);
        LineWidthStack.Push(LineWidth);
        DashPhaseStackValues.Push(lineWidth);
        TextClipStack.Push(HasTextClip);
        ClipInvertedStack.Push(IsOutlined);
        LineCapStack.Push(LineCapStyle);
        LineJoinStack.Push(LineJoinStyle);
        MiterLimitStack.Push(MiterLimit);
        // Null is pushed when there is no brush so this stack keeps the same depth as the others.
        if (fillBrush != null)
        {
            FillBrushStack.Push(fillBrush.Clone() as Brush);
        }
        else
            FillBrushStack.Push(null);
    }

    /// <summary>
    /// Seven operands mean a leading extra token, which is dropped so the six matrix numbers start
    /// at index 0. Parsing runs before the try block, so a malformed number throws out of the
    /// method, while failures during the transform are swallowed.
    /// </summary>
    void ConcatMatrix(string[] operands)
    {
        if (operands.Length == 7)
        {
            operands = new[] { operands[1], operands[2], operands[3], operands[4], operands[5], operands[6] };
        }

        float m11 = float.Parse(operands[0]);
        float m12 = float.Parse(operands[1]);
        float m21 = float.Parse(operands[2]);
        float m22 = float.Parse(operands[3]);
        float dx = float.Parse(operands[4]);
        float dy = float.Parse(operands[5]);
        try
        {
            this.IsClipping = false;
            // Catches a pure rotation with m11 = m22 = 0, m12 >= 0 and m21 < 0. For [0 2 -2 0 dx
            // dy], IsClipping becomes true, dx gains -2 and dy gains 2. For [0 1 -1 0], the
            // offsets stay unchanged.
            if ((m12 * m21 < 0f) && (m11 == 0f && m22 == 0f) && (m12 >= 0f) && (m21 < 0f))
            {
                this.IsClipping = true;
                if (m12 != 1f || m21 != -1f)
                {
                    dx += m21;
                    dy += m12;
                }
            }
            // Both shear terms are negated, and dy is negated in the Matrix below, to move the PDF
            // transform into the renderer's coordinate convention.
            m12 = -m12;
            m21 = -m21;
            // For a plain vertical flip, dy changes sign again when the visible clip starts below
            // the top edge.
            if ((m11 == 1f) && (m22 == -1f))
            {
                RectangleF visibleClipBounds = this.GetGraphics().VisibleClipBounds;
                if (visibleClipBounds.Y > 0f)
                {
                    dy = -dy;
                }
            }
            this.GetGraphics().Transform = MatrixHelper.Multiply(new Matrix(m11, m12, m21, m22, dx, -dy), this.GetGraphics().Transform);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Any parse failure is swallowed, leaving BaseMatrix and the current transform unchanged.
    /// BaseMatrix and SetTransform each get their own Matrix instance with the same values.
    /// </summary>
    private void SetMatrix(string[] operands)
    {
        try
        {
            float m11 = float.Parse(operands[0]);
            float m12 = float.Parse(operands[1]);
            float m21 = float.Parse(operands[2]);
            float m22 = float.Parse(operands[3]);
            float dx = float.Parse(operands[4]);
            float dy = float.Parse(operands[5]);
            this.BaseMatrix = new Matrix(m11, m12, m21, m22, dx, dy);
            this.SetTransform(new Matrix(m11, m12, m21, m22, dx, dy));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Replacing the matrix clears the active path state, moves the text position back to the
    /// origin and marks a fill as pending for the next BuildLayer call.
    /// </summary>
    void SetTransform(Matrix matrix)
    {
        this.currentMatrix = matrix;
        this.ActivePathState = null;
        this.MoveTextTo(Point.Empty);
        this.HasPendingFill = true;
    }

    /// <summary>
    /// dy is negated here, so callers pass offsets in the unflipped sense.
    /// </summary>
    void AppendMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        this.GetGraphics().Transform = MatrixHelper.Combine(new Matrix(m11, m12, m21, m22, dx, -dy), this.GetGraphics().Transform);
    }

    /// <summary>
    /// Needs at least two operands: the size comes from the last one and the name from the one
    /// before it, with slashes removed. For example, ["/F1", "12"] gives size 12 and name "F1". A
    /// size of zero becomes 0.001.
    /// </summary>
    private void SetFontAndSize(string[] operands)
    {
        this.SetFontSize(float.Parse(operands[operands.Length - 1]));
        if (this.GetFontSize() == 0f)
        {
            this.SetFontSize(0.001f);
        }

        this.SetFontName(operands[operands.Length - 2].Replace("/", ""));
    }

    /// <summary>
    /// The graphics state is saved at entry and restored at exit, so every matrix appended while
    /// drawing this text is undone afterwards.
    /// </summary>
    void ProcessTextObject(string[] operands, string textOperator)
    {
        bool isArgumentException = false;
        GraphicsState gs = this.GetGraphics().Save();

        // A matrix staged by the previous text draw takes over as the current matrix unless
        // rendering is skipped.
        if (!this.SkipRendering && this.StagedMatrix != null)
        {
            this.currentMatrix = this.StagedMatrix;
        }

        if (textOperator == "<operator>")
        {
            this.WriteTextPosition();
        }

        if (this.currentMatrix != null)
        {
            try
            {
                this.AppendMatrix(this.currentMatrix.Elements[0], this.currentMatrix.Elements[1], this.currentMatrix.Elements[2], this.currentMatrix.Elements[3], this.currentMatrix.Elements[4], this.currentMatrix.Elements[5]);
            }
            catch (Exception ex)
            {
                // An ArgumentException from the transform sets a flag that skips drawing entirely;
                // other exceptions are ignored and drawing continues.
                if (ex is ArgumentException)
                {
                    isArgumentException = true;
                }
            }
        }

        // Opposite signs of font size and horizontal scaling mirror through both axes; two
        // negatives flip vertically only. For example, size -10 with scaling 100 appends (-1, 0,
        // 0, -1, 0, -20), which AppendMatrix turns into an offset of 20.
        if ((this.GetFontSize() < 0f && this.GetHorizontalScaling() > 0f) || (this.GetFontSize() > 0f && this.GetHorizontalScaling() < 0f))
        {
            this.AppendMatrix(-1f, 0f, 0f, -1f, 0f, this.GetFontSize() * 2f);
        }
        else if (this.GetFontSize() < 0f && this.GetHorizontalScaling() < 0f)
        {
            this.AppendMatrix(1f, 0f, 0f, -1f, 0f, this.GetFontSize() * 2f);
        }

        string text = string.Join("", operands);
        if (!isArgumentException)
        {
            // The font is looked up in this order: the key plus "/x", then a FontResource under
            // the key itself, then a raw string source. If none of these matches, a placeholder
            // form dictionary is built.
            FontResource fontResource = null;
            if (this.resources.HasResource(this.GetFontKey() + "/x"))
            {
                fontResource = this.resources.GetResource(this.GetFontKey() + "/x") as FontResource;
            }
            else if (this.resources.GetResource(this.GetFontKey()) is FontResource)
            {
                fontResource = this.resources.GetResource(this.GetFontKey()) as FontResource;
            }
            else if (this.resources.GetResource(this.GetFontKey()) is string)
            {
                fontResource = new FontResource();
                fontResource.SetSource(this.resources.GetResource(this.GetFontKey()) as string);
                fontResource.SetIsRaw(true);
            }

            if (fontResource == null)
            {
                fontResource = new FontResource();
                PdfDictionary fontDictionary = new PdfDictionary();
                fontDictionary.SetItem("/Type", new PdfName("/XObject"));
                fontDictionary.SetItem("/Subtype", new PdfName("/Form"));
                fontDictionary.SetItem("resources", new PdfName("/c0 cs 1C0 SC"));
                fontResource.SetFontDictionary(fontDictionary);
            }

            // The second call overrides the first, so the resource ends up with the current text
            // spacing.
            fontResource.SetSpacing(0f);
            fontResource.SetSpacing(this.GetTextSpacing());
            if (fontResource.RendersGlyphs())
            {
                fontResource.SetRenderGlyphs(true);
            }

            fontResource.GlyphCallback = new FontResource.FontGlyphCallback(this.RenderGlyph);
            fontResource.MetricsCallback = new FontMetricsCallback(this.ScaleWidths);
            Type3Font font = null;
            Matrix matrix = null;
            // For Type3 fonts, the current fill colour is passed in as ARGB, and a copy of the
            // font matrix is kept so it can be reassigned after drawing.
            if (fontResource.Font is Type3Font)
            {
                font = fontResource.Font as Type3Font;
                Color color = this.GetPaintContext().GetFillColor();
                font.FontColorArgb = color.ToArgb();
                if (font != null && font.FontMatrix != null)
                {
                    float[] elements = font.FontMatrix.Elements;
                    matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
                }
            }

            string decodedText = fontResource.DecodeText(this, textOperator, text);
            this.BuildLayer(textOperator, fontResource, decodedText, this.HasPendingFill);

            // The next draw is positioned by shifting the x offset by m11 times the font matrix x
            // offset times the font size. The y offset stays the same.
            if (this.currentMatrix != null && font != null && font.FontMatrix != null)
            {
                float[] item = this.currentMatrix.Elements;
                this.StagedMatrix = new Matrix(item[0], item[1], item[2], item[3], this.currentMatrix.OffsetX + item[0] * font.FontMatrix.OffsetX * this.GetFontSize(), this.currentMatrix.OffsetY);
            }

            // The font gets back the copy taken before drawing; if it had no font matrix, this
            // sets it to null.
            if (font != null)
            {
                font.FontMatrix = matrix;
            }
        }

        this.GetGraphics().Restore(gs);
    }
}
