/*
 * Applies PDF content-stream state changes to a GDI+ drawing surface: graphics-state dictionary
 * entries, save and restore of the full renderer state, transformation matrices, font selection
 * and glyph rendering. SaveState and RestoreState work as a pair over many parallel stacks, so
 * every push in one needs a matching pop in the other, in the same grouping. The matrix methods
 * parse six numeric operands and flip the vertical axis by negating the y terms before
 * concatenating onto the current Graphics transform. RenderGlyph combines the base text matrix,
 * font-size sign flips and a resolved font, then hands drawing to the font and restores the
 * Graphics state afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;
using LanvoDex.Actions;
using System.Runtime.CompilerServices;
using LanvoDex.Collections;
using LanvoDex.Graphics;
internal partial class PageRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Looks up key in a lazily built table of eight names and applies value to the matching
    /// renderer field; unknown or empty keys are ignored, and most cases act only when value is a
    /// PdfNumber.
    /// </summary>
    private void ApplyOperand(string key, PdfObject value)
    {
        float number;
        number = 0f;
        bool isNumber;
        isNumber = value is PdfNumber;
        if (isNumber)
        {
            number = (value as PdfNumber).FloatValue();
        }
        string name = key;
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // The table is shared through OperatorTable and filled on first use only, so later calls
        // reuse the same mapping.
        if (OperatorTable.GraphicsStateKeys is null)
        {
            OperatorTable.GraphicsStateKeys = new Dictionary<string, int>(8)
            {
                {
                    "D",
                    0
                },
                {
                    "ca",
                    1
                },
                {
                    "CA",
                    2
                },
                {
                    "LC",
                    3
                },
                {
                    "LJ",
                    4
                },
                {
                    "LW",
                    5
                },
                {
                    "ML",
                    6
                },
                {
                    "RI",
                    7
                }
            };
        }
        int index;
        if (!OperatorTable.GraphicsStateKeys.TryGetValue(name, out index))
        {
            return;
        }
        switch (index)
        {
        case 0:
            {
                if (isNumber)
                {
                    Color strokeColor = GetColorState().GetStrokeColor();
                    // The fraction is scaled to 0..255; 0.5 gives 127.5, which the cast truncates
                    // to 127.
                    byte strokeAlpha = (byte)(number * 255.0);
                    // In fill mode the alpha is scaled again by alphaFactor; with alphaFactor 128,
                    // 127 becomes 63.
                    if (isFillMode)
                    {
                        strokeAlpha = (byte)(strokeAlpha * alphaFactor / 255);
                    }
                    GetColorState().SetStrokeColor(Color.FromArgb(strokeAlpha, strokeColor));
                }
                break;
            }
        case 1:
            {
                if (isNumber)
                {
                    Color fillColor = GetColorState().GetFillColor();
                    byte fillAlpha = (byte)(number * 255.0);
                    if (isFillMode)
                    {
                        fillAlpha = (byte)(fillAlpha * alphaFactor / 255);
                    }
                    // The computed fill alpha is also kept in lastAlpha, separately from the
                    // colour state.
                    lastAlpha = fillAlpha;
                    GetColorState().SetFillColor(Color.FromArgb(fillAlpha, fillColor));
                }
                break;
            }
        case 2:
            {
                if (isNumber)
                {
                    lineWidth2 = number;
                }
                break;
            }
        case 3:
            {
                if (isNumber)
                {
                    // Only the integer part counts, and values other than 0, 1 or 2 leave the
                    // current cap unchanged.
                    switch ((int)number)
                    {
                    case 0:
                        lineCap = (LineCap.Flat);
                        break;
                    case 1:
                        lineCap = (LineCap.Round);
                        break;
                    case 2:
                        lineCap = (LineCap.Square);
                        break;
                    }
                }
                break;
            }
        case 4:
            {
                if (isNumber)
                {
                    // As with caps, only 0, 1 and 2 are mapped, and any other value keeps the
                    // current join.
                    switch ((int)number)
                    {
                    case 0:
                        lineJoin = (LineJoin.Miter);
                        break;
                    case 1:
                        lineJoin = (LineJoin.Round);
                        break;
                    case 2:
                        lineJoin = (LineJoin.Bevel);
                        break;
                    }
                }
                break;
            }
        case 5:
            {
                if (isNumber)
                {
                    lineWidth = number;
                }
                break;
            }
        case 6:
            {
                // A reference is resolved to its target first; a value that is neither a reference
                // nor a dictionary makes Resources null.
                if (value is PdfReference)
                {
                    Resources = (value as PdfReference).Target() as PdfDictionary;
                }
                else
                {
                    Resources = (value as PdfDictionary);
                }
                break;
            }
        case 7:
            {
                if (value is PdfName)
                {
                    ColorName = (value as PdfName).GetName();
                }
                break;
            }
        }
    }
    private void InitializeState()
    {
        cache = new ColorState();
    }
    /// <summary>
    /// Undoes the most recent SaveState, popping only stacks that hold entries so that an unmatched
    /// restore does nothing instead of throwing.
    /// </summary>
    private void RestoreState()
    {
        if (resourceStack.Count > 0)
        {
            cache = (resourceStack.Pop());
        }
        if (graphicsStates.Count > 0)
        {
            GraphicsState savedState = (graphicsStates.Pop());
            GetGraphics().Restore(savedState);
        }
        if (baseMatrixStack.Count > 0)
        {
            baseMatrix3 = (baseMatrixStack.Pop());
        }
        // The text and line fields are pushed together in SaveState, so one non-empty stack is
        // taken to mean all of them hold an entry.
        if (fontNameStack.Count <= 0)
        {
            return;
        }
        vec = (fontNameStack.Pop());
        FontSize = (lineWidthStack.Pop());
        dashArray = (dashArrayStack.Pop());
        TextAdvance = (wordSpacingStack.Pop());
        ScaleY = (charSpacingStack.Pop());
        lineWidth2 = (textRiseStack.Pop());
        IsStroked = (textModeStack.Pop());
        EvenOddFill = (flagStack.Pop());
        lineCap = (lineCapStack.Pop());
        lineJoin = (lineJoinStack.Pop());
        lineWidth = (lineWidthHistory.Pop());
        // The current brush belongs to the renderer and is disposed here before the saved copy, if
        // any, replaces it.
        if (fillBrush != null)
        {
            fillBrush.Dispose();
            fillBrush = (null);
        }
        if (fillBrushStack.Count > 0)
        {
            fillBrush = (fillBrushStack.Pop());
        }
    }
    /// <summary>
    /// Captures the Graphics state plus every renderer field that RestoreState brings back, pushing
    /// one entry per stack.
    /// </summary>
    private void SaveState()
    {
        GraphicsState state = (GetGraphics().Save());
        // The colour state is cloned so that later changes do not alter the saved entry.
        resourceStack.Push(cache.Clone());
        graphicsStates.Push(state);
        baseMatrixStack.Push(baseMatrix3);
        fontNameStack.Push(vec);

        lineWidthHistory.Push(lineWidth);
        lineWidthStack.Push(FontSize);
        dashArrayStack.Push(dashArray);
        wordSpacingStack.Push(TextAdvance);
        charSpacingStack.Push(ScaleY);
        textRiseStack.Push(lineWidth2);
        textModeStack.Push(IsStroked);
        flagStack.Push(EvenOddFill);
        lineCapStack.Push(lineCap);
        lineJoinStack.Push(lineJoin);
        // A null placeholder is pushed when there is no brush, keeping the brush stack the same
        // depth as the others.
        if (!(fillBrush is object))
        {
            {
                fillBrushStack.Push(null);
                return;
            }
        }
        Brush brushCopy;
        // The stored brush is a clone, so disposing the live brush in RestoreState leaves the
        // saved one usable.
        brushCopy = (fillBrush.Clone() as Brush);
        fillBrushStack.Push(brushCopy);
    }
    /// <summary>
    /// Parses six matrix numbers, adjusts them for a y-down surface and concatenates the result
    /// onto the current Graphics transform.
    /// </summary>
    private void ConcatMatrixOperands(string[] operands)
    {
        float m11;
        float m12;
        float m21;
        float m22;
        float dx;
        float dy;
        // With seven operands the first is dropped and the remaining six are used as the matrix.
        if (operands.Length == 7)
        {
            operands = new string[] { operands[1], operands[2], operands[3], operands[4], operands[5], operands[6] };
        }
        m11 = float.Parse(operands[0]);
        m12 = float.Parse(operands[1]);
        m21 = float.Parse(operands[2]);
        m22 = float.Parse(operands[3]);
        dx = float.Parse(operands[4]);
        dy = float.Parse(operands[5]);
        RectangleF clipBounds;
        try
        {
            IsSkipped = false;
            // These conditions pick a pure quarter-turn with m12 positive and m21 negative; for 0
            // 1 -1 0 IsSkipped is set and no offset is added, while for 0 2 -2 0 dx gains -2 and
            // dy gains 2.
            if (m12 * m21 < 0f && m11 == 0f && m22 == 0f && m12 >= 0f && m21 < 0f)
            {
                IsSkipped = true;
                if (m12 != 1f || m21 != -1f)
                {
                    dx += m21;
                    dy += m12;
                }
            }
            // Negating the off-diagonal terms, and dy in the matrix below, turns the rotation
            // direction around for the y-down device space.
            m12 = -m12;
            m21 = -m21;
            if (m11 == 1f && m22 == -1f)
            {
                clipBounds = GetGraphics().VisibleClipBounds;
                // When the visible clip starts below the top, dy is negated here so that the
                // negation in the built matrix cancels it.
                if (clipBounds.Y > 0f)
                {
                    dy = -dy;
                }
            }
            GetGraphics().Transform = (MatrixHelper.Concat(new Matrix(m11, m12, m21, m22, dx, -dy), GetGraphics().Transform));
        }
        catch
        {
            return;
        }
    }
    /// <summary>
    /// Two separate Matrix instances are built so that baseMatrix2 and the base text matrix do not
    /// share one object; parse errors are swallowed and leave both unchanged.
    /// </summary>
    private void SetMatrixOperands(string[] operands)
    {
        try
        {
            float m11 = float.Parse(operands[0]);
            float m12 = float.Parse(operands[1]);
            float m21 = float.Parse(operands[2]);
            float m22 = float.Parse(operands[3]);
            float dx = float.Parse(operands[4]);
            float dy = float.Parse(operands[5]);
            baseMatrix2 = new Matrix(m11, m12, m21, m22, dx, dy);
            SetBaseMatrix(new Matrix(m11, m12, m21, m22, dx, dy));
        }
        catch
        {
        }
    }
    /// <summary>
    /// Setting a new text matrix also clears the cached pen, moves the text position to the origin
    /// and marks output as pending.
    /// </summary>
    private void SetBaseMatrix(Matrix matrix)
    {
        baseMatrix3 = (matrix);
        CurrentPen = (null);
        SetTextPosition(PointF.Empty);
        IsPendingFlush = (true);
    }
    private void ConcatCtm(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        // Only dy is negated, matching the y-flip used by ConcatMatrixOperands.
        GetGraphics().Transform = (MatrixHelper.Multiply(new Matrix(m11, m12, m21, m22, dx, -dy), GetGraphics().Transform));
    }
    /// <summary>
    /// Reads the size from the last operand and the font name from the one before it, so operands
    /// of /F1 and 12 give font F1 at size 12.
    /// </summary>
    private void ApplyFontSize(string[] operands)
    {
        FontSize = float.Parse(operands[operands.Length - 1]);
        // A zero size becomes 0.001 so that later scaling by FontSize never uses zero.
        if (FontSize == 0f)
        {
            FontSize = 0.001f;
        }
        SetFontName(operands[operands.Length - 2].Replace("/", ""));
    }
    /// <summary>
    /// Draws text with the current font inside a saved Graphics state, which is restored on every
    /// path out of the method.
    /// </summary>
    private void RenderGlyph(string[] operands, string text)
    {
        bool failed;
        GraphicsState state;
        state = (GetGraphics().Save());
        failed = false;
        // A matrix advanced by a previous Type3 render replaces the base matrix unless the state
        // is marked dirty.
        if (!isDirty && pendingMatrix != null)
        {
            baseMatrix3 = (pendingMatrix);
        }
        if (text == "")
        {
            TranslateByHeight();
        }
        if (baseMatrix3 != null)
        {
            try
            {
                float[] baseElements = (baseMatrix3.Elements);
                ConcatCtm(baseElements[0], baseElements[1], baseElements[2], baseElements[3], baseElements[4], baseElements[5]);
            }
            catch (Exception ex)
            {
                // Only an ArgumentException aborts the render; other exceptions are caught and
                // drawing continues with the transform as it stands.
                if (ex is ArgumentException)
                {
                    failed = true;
                }
            }
        }
        // When FontSize and HorizontalScale have opposite signs the glyphs are rotated by 180
        // degrees and shifted by twice the size; when both are negative only the vertical axis is
        // flipped.
        if ((FontSize < 0f && HorizontalScale > 0f) || (FontSize > 0f && HorizontalScale < 0f))
        {
            ConcatCtm(-1f, 0f, 0f, -1f, 0f, FontSize * 2f);
        }
        else if (FontSize < 0f && HorizontalScale < 0f)
        {
            ConcatCtm(1f, 0f, 0f, -1f, 0f, FontSize * 2f);
        }
        string joined;
        joined = string.Join("", operands);
        if (failed)
        {
            GetGraphics().Restore(state);
            return;
        }
        FontResource font;
        font = null;
        // The font is resolved in order: a stored FontResource, then a base-font name string
        // wrapped as a standard font.
        if (resources.Contains(CurrentFontName() + ""))
        {
            font = (resources.Get(CurrentFontName() + "") as FontResource);
        }
        else if (resources.Get(CurrentFontName()) is FontResource)
        {
            font = (resources.Get(CurrentFontName()) as FontResource);
        }
        else if (resources.Get(CurrentFontName()) is string)
        {
            {
                string baseFont = (resources.Get(CurrentFontName()) as string);
                font = new FontResource();
                font.SetBaseFont(baseFont);
                font.SetStandard(true);
            }
        }
        // With nothing found, a minimal Type3 font dictionary is built so that rendering can still
        // proceed.
        if (font is null)
        {
            {
                font = new FontResource();
                PdfDictionary fontDictionary = new PdfDictionary();
                fontDictionary.SetItem("Type", new PdfName("Font"));
                fontDictionary.SetItem("Subtype", new PdfName("Type3"));
                fontDictionary.SetItem("Widths", new PdfName(""));
                font.SetDictionary(fontDictionary);
            }
        }
        font.SetOffset(0f);
        font.SetState(GetTextState());
        if (font.RequiresUpdate())
        {
            font.SetUpdated(true);
        }
        // The callbacks let the font draw Type3 glyphs and nested content streams back through
        // this renderer.
        font.GlyphCallback = new FontResource.RenderCallback(RenderType3Glyph);
        font.ContentHandler = new RenderHandler(RenderOperators);
        Type3Font type3Font = null;
        Matrix fontMatrix = null;
        // For Type3 fonts the current fill colour is passed on, and the font matrix is copied so
        // it can be put back after Render.
        if (font.InnerFont is Type3Font)
        {
            type3Font = (font.InnerFont as Type3Font);
            Color fillColor;
            fillColor = (GetColorState().GetFillColor());
            type3Font.FontColorArgb = (fillColor.ToArgb());
            if (type3Font is object && type3Font.FontMatrix != null)
            {
                float[] matrixElements = (type3Font.FontMatrix.Elements);
                fontMatrix = (new Matrix(matrixElements[0], matrixElements[1], matrixElements[2], matrixElements[3], matrixElements[4], matrixElements[5]));
            }
        }
        string rendered;
        rendered = (font.Render(this, text, joined));
        ApplyPaint(text, font, rendered, IsPendingFlush);
        if (baseMatrix3 != null && type3Font != null && type3Font.FontMatrix != null)
        {
            float[] currentElements = (baseMatrix3.Elements);
            // The next Type3 render starts further along x by a times the font matrix x offset
            // times the size; a of 1, offset 0.001 and size 12 move it by 0.012.
            pendingMatrix = new Matrix(currentElements[0], currentElements[1], currentElements[2], currentElements[3], baseMatrix3.OffsetX + currentElements[0] * type3Font.FontMatrix.OffsetX * FontSize, baseMatrix3.OffsetY);
        }
        if (type3Font != null)
        {
            type3Font.FontMatrix = (fontMatrix);
        }
        GetGraphics().Restore(state);
    }
}
