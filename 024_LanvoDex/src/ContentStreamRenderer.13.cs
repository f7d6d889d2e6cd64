/*
 * Applies graphics-state operands from a page content stream to a GDI+ canvas, and draws text runs
 * through font catalogs. SaveGraphicsState and RestoreGraphicsState push and pop a group of
 * parallel stacks together, so every Save must pair with one Restore. The transform methods parse
 * six numeric operands and negate the y translation before combining the matrix with the canvas
 * transform. DrawFormXObject uses the matrix, offset and font name that the other methods store
 * earlier.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    /// <summary>
    /// Maps a keyword to a table index and applies the value to fill or stroke alpha, text rise,
    /// line cap, line join, character spacing, the graphics dictionary or the text content. Unknown
    /// or empty keys, and non-numeric values for the numeric cases, leave state unchanged.
    /// </summary>
    private void ApplyOperand(string key, PdfObject value)
    {
        float number = 0f;
        bool isNumber = value is PdfNumber;
        if (isNumber)
        {
            number = (value as PdfNumber).FloatValue();
        }
        string text = key;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        // The keyword table is built lazily on the first call and then shared through
        // KeywordTables for all later calls.
        if (KeywordTables.OperandKeys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 }
            };
            KeywordTables.OperandKeys = dictionary;
        }
        int index;
        if (!KeywordTables.OperandKeys.TryGetValue(text, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                if (isNumber)
                {
                    Color color = DrawState().FillColor;
                    // Converts a 0..1 opacity to a byte that keeps the existing RGB, for example
                    // 0.5 * 255 = 127.5, which truncates to 127.
                    byte alpha = (byte)(number * 255.0);
                    if (IsCustomColor)
                    {
                        // Scales the alpha again by AlphaScale out of 255, for example 127 * 128 /
                        // 255 is about 63.7, which truncates to 63.
                        alpha = (byte)(alpha * AlphaScale / 255);
                    }
                    DrawState().FillColor = Color.FromArgb((int)alpha, (int)color.R, (int)color.G, (int)color.B);
                }
                break;
            case 1:
                if (isNumber)
                {
                    Color color = DrawState().StrokeColor;
                    byte alpha = (byte)(number * 255.0);
                    if (IsCustomColor)
                    {
                        alpha = (byte)(alpha * AlphaScale / 255);
                    }
                    // Only the stroke alpha case also updates Opacity. Fill alpha changes just the
                    // fill colour.
                    Opacity = alpha;
                    DrawState().StrokeColor = Color.FromArgb((int)alpha, (int)color.R, (int)color.G, (int)color.B);
                }
                break;
            case 2:
                if (isNumber)
                {
                    TextRise = number;
                }
                break;
            case 3:
                if (isNumber)
                {
                    // Only codes 0, 1 and 2 map to a cap, and fractional values truncate first, so
                    // 1.7 gives Round. Any other code keeps the current cap.
                    switch ((int)number)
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
                }
                break;
            case 4:
                if (isNumber)
                {
                    switch ((int)number)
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
                }
                break;
            case 5:
                if (isNumber)
                {
                    CharSpacing = (float)number;
                }
                break;
            case 6:
                // Resolves an indirect reference to its target. A value that is not a dictionary
                // sets GraphicsDictionary to null.
                if (value is IndirectReference)
                {
                    GraphicsDictionary = (value as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                else
                {
                    GraphicsDictionary = value as PdfDictionary;
                }
                break;
            case 7:
                if (value is PdfName)
                {
                    TextContent = (value as PdfName).GetValue();
                }
                break;
        }
    }

    private void BeginPath()
    {
        CurrentPath = new GraphicsState4();
    }

    /// <summary>
    /// Pops the stacks in the same groups that SaveGraphicsState pushes. The guard on nameStack
    /// protects the eleven stacks that follow, since they are always pushed alongside it.
    /// </summary>
    private void RestoreGraphicsState()
    {
        if (PathStack.Count > 0)
        {
            CurrentPath = PathStack.Pop();
        }
        if (GraphicsStateStack.Count > 0)
        {
            Canvas().Restore(GraphicsStateStack.Pop());
        }
        if (MatrixStack.Count > 0)
        {
            CurrentMatrix = MatrixStack.Pop();
        }
        if (nameStack.Count <= 0)
        {
            return;
        }
        CurrentResourceName = nameStack.Pop();
        // ScaleStack holds the saved Offset and OffsetStack holds the saved Scale, matching the
        // push order in SaveGraphicsState.
        Offset = ScaleStack.Pop();
        HorizontalScale(OffsetStack.Pop());
        PendingOperands = DashStack.Pop();
        WordSpacing = WordSpacingStack.Pop();
        TextLeading = LeadingStack.Pop();
        TextRise = TextRiseStack.Pop();
        IsClipping = ClippingStack.Pop();
        FillPending = InvertedStack.Pop();
        lineCap = LineCapStack.Pop();
        lineJoin = LineJoinStack.Pop();
        CharSpacing = LineWidthStack.Pop();
        // The current brush is disposed before being replaced, because the stack holds a separate
        // clone taken at save time.
        if (fillBrush != null)
        {
            fillBrush.Dispose();
            fillBrush = null;
        }
        if (BrushStack.Count > 0)
        {
            fillBrush = BrushStack.Pop();
        }
    }

    private void SaveGraphicsState()
    {
        GraphicsState item = Canvas().Save();
        // The path is copied, so later edits to CurrentPath do not change the saved state.
        PathStack.Push(CurrentPath.Copy());
        GraphicsStateStack.Push(item);
        MatrixStack.Push(CurrentMatrix);
        nameStack.Push(CurrentResourceName);
        ScaleStack.Push(Offset);
        OffsetStack.Push(Scale);
        DashStack.Push(PendingOperands);
        WordSpacingStack.Push(WordSpacing);
        LeadingStack.Push(TextLeading);
        TextRiseStack.Push(TextRise);
        ClippingStack.Push(IsClipping);
        InvertedStack.Push(FillPending);
        LineCapStack.Push(lineCap);
        LineJoinStack.Push(lineJoin);
        LineWidthStack.Push(CharSpacing);
        if (fillBrush == null)
        {
            BrushStack.Push(null);
        }
        else
        {
            // A clone is stored, so disposing fillBrush later does not affect the saved brush.
            BrushStack.Push(fillBrush.Clone() as Brush);
        }
    }

    private void ApplyTransformOperands(string[] operands)
    {
        // With seven operands the first is dropped, and the remaining six are read as a, b, c, d,
        // e, f.
        if (operands.Length == 7)
        {
            operands = new string[6]
            {
                operands[1],
                operands[2],
                operands[3],
                operands[4],
                operands[5],
                operands[6]
            };
        }
        float a = float.Parse(operands[0]);
        float b = float.Parse(operands[1]);
        float c = float.Parse(operands[2]);
        float d = float.Parse(operands[3]);
        float e = float.Parse(operands[4]);
        float f = float.Parse(operands[5]);
        try
        {
            IsInverted = false;
            // Marks a pure 90-degree rotation, where a and d are zero, b is positive and c is
            // negative. Unless it is exactly b=1 and c=-1, the translation shifts, for example
            // b=2, c=-2 turns e into e-2 and f into f+2.
            if (b * c < 0f && (a == 0f & d == 0f) && b >= 0f && c < 0f)
            {
                IsInverted = true;
                if (b != 1f || c != -1f)
                {
                    e += c;
                    f += b;
                }
            }
            // b and c are negated, and f is passed as -f, to flip the y axis between page and
            // canvas coordinates.
            b = -b;
            c = -c;
            // For a plain y-flip matrix, f is negated again when the visible clip starts below the
            // top of the canvas.
            if (a == 1f && d == -1f)
            {
                RectangleF bounds = Canvas().VisibleClipBounds;
                if (bounds.Y > 0f)
                {
                    f = -f;
                }
            }
            // Errors from building or combining the matrix are swallowed, leaving the canvas
            // transform unchanged. The float.Parse calls above sit outside the try.
            Canvas().Transform = TransformHelper.Multiply(new Matrix(a, b, c, d, e, -f), Canvas().Transform);
        }
        catch
        {
        }
    }

    private void SetMatrixFromOperands(string[] operands)
    {
        try
        {
            float a = float.Parse(operands[0]);
            float b = float.Parse(operands[1]);
            float c = float.Parse(operands[2]);
            float d = float.Parse(operands[3]);
            float e = float.Parse(operands[4]);
            float f = float.Parse(operands[5]);
            // Two separate Matrix instances are built, so ParsedMatrix and CurrentMatrix do not
            // share one object.
            ParsedMatrix = new Matrix(a, b, c, d, e, f);
            SetCurrentMatrix(new Matrix(a, b, c, d, e, f));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Besides storing the matrix, this clears ActiveResources, resets the current point and raises
    /// HasTransformChanged, which DrawFormXObject later passes to SetStroke.
    /// </summary>
    private void SetCurrentMatrix(Matrix matrix)
    {
        CurrentMatrix = matrix;
        ActiveResources = null;
        CurrentPoint(Point.Empty);
        HasTransformChanged = true;
    }

    private void ConcatenateTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        // dy is negated for the same y-axis flip used in ApplyTransformOperands.
        Canvas().Transform = TransformHelper.Concatenate(new Matrix(m11, m12, m21, m22, dx, -dy), Canvas().Transform);
    }

    private void ShowTextOperands(string[] operands)
    {
        // The last operand becomes Offset. A zero falls back to the clip height minus 2, so a
        // 100-unit clip gives 98.
        Offset = float.Parse(operands[operands.Length - 1]);
        if (Offset == 0f && Canvas() != null)
        {
            RectangleF rectangleF = Canvas().VisibleClipBounds;
            Offset = rectangleF.Height - 2f;
        }
        // The operand before the last is taken as the font name.
        FontName(operands[operands.Length - 2].Replace("", ""));
    }

    private void DrawFormXObject(string[] operands, string name)
    {
        bool failed = false;
        GraphicsState gstate = Canvas().Save();
        // Unless the state is dirty, the matrix saved by the previous run is reused, so
        // consecutive runs continue from where the last one ended.
        if (!IsDirty && SavedMatrix != null)
        {
            CurrentMatrix = SavedMatrix;
        }
        if (name == "")
        {
            ApplyHorizontalOffset();
        }
        if (CurrentMatrix != null)
        {
            try
            {
                ConcatenateTransform(CurrentMatrix.Elements[0], CurrentMatrix.Elements[1], CurrentMatrix.Elements[2], CurrentMatrix.Elements[3], CurrentMatrix.Elements[4], CurrentMatrix.Elements[5]);
            }
            catch (Exception ex)
            {
                // Only an ArgumentException from concatenation skips drawing. Other exceptions are
                // swallowed without setting failed.
                if (ex is ArgumentException)
                {
                    failed = true;
                }
            }
        }
        // When Offset and Scale have opposite signs, the run is rotated by 180 degrees. When both
        // are negative, only y is flipped. Both cases shift by twice Offset.
        if ((Offset < 0f && Scale > 0f) || (Offset > 0f && Scale < 0f))
        {
            ConcatenateTransform(-1f, 0f, 0f, -1f, 0f, Offset * 2f);
        }
        else if (Offset < 0f && Scale < 0f)
        {
            ConcatenateTransform(1f, 0f, 0f, -1f, 0f, Offset * 2f);
        }
        string text = string.Join("", operands);
        if (!failed)
        {
            FontCatalog font = null;
            // Font lookup tries the name with "Font" appended, then the bare name as a catalog,
            // then the bare name as an encoded string. If all fail, it builds a Type3 catalog from
            // a minimal dictionary.
            if (resources.Contains(FontName() + "Font"))
            {
                font = resources.Get(FontName() + "Font") as FontCatalog;
            }
            else if (resources.Get(FontName()) is FontCatalog)
            {
                font = resources.Get(FontName()) as FontCatalog;
            }
            else if (resources.Get(FontName()) is string)
            {
                font = new FontCatalog();
                font.EncodedName = resources.Get(FontName()) as string;
                font.IsResolved = true;
            }
            if (font == null)
            {
                font = new FontCatalog();
                PdfDictionary dictionary = new PdfDictionary();
                dictionary.SetValue2("wx", new PdfName(""));
                dictionary.SetValue2("wy", new PdfName(""));
                dictionary.SetValue2("type", new PdfName("Type3"));
                font.Initialize(dictionary);
            }
            font.SetXOffset(0f);
            // The second SetXOffset call replaces the zero set just above.
            font.SetXOffset(IsRasterized());
            if (font.NeedsRasterOffset())
            {
                font.SetRasterOffsetEnabled(true);
            }
            font.textCallback = new FontCatalog.FontOperationHandler(RenderGlyph);
            font.GlyphSource = new Type3GraphicsFactory(Type3Graphics2);
            Type3Font type3Font = null;
            Matrix fontMatrix = null;
            if (font.CurrentFont is Type3Font)
            {
                type3Font = font.CurrentFont as Type3Font;
                Color strokeColor = DrawState().StrokeColor;
                // Type3 glyphs take their colour from the stroke colour, not the fill colour.
                type3Font.FontColorArgb = strokeColor.ToArgb();
                if (type3Font != null && type3Font.FontMatrix != null)
                {
                    float[] elements = type3Font.FontMatrix.Elements;
                    // The font matrix is copied before parsing, so it can be put back after
                    // ParseTextOperator and SetStroke have run.
                    fontMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
                }
            }
            string result = font.ParseTextOperator(this, name, text);
            SetStroke(name, font, result, HasTransformChanged);
            if (CurrentMatrix != null && type3Font != null && type3Font.FontMatrix != null)
            {
                float[] matrixElements = CurrentMatrix.Elements;
                // Advances the saved x offset by m11 times the font matrix x offset times Offset.
                // For example, 1 * 0.5 * 12 adds 6.
                SavedMatrix = new Matrix(matrixElements[0], matrixElements[1], matrixElements[2], matrixElements[3], CurrentMatrix.OffsetX + matrixElements[0] * type3Font.FontMatrix.OffsetX * Offset, CurrentMatrix.OffsetY);
            }
            if (type3Font != null)
            {
                type3Font.FontMatrix = fontMatrix;
            }
        }
        // Restoring the state saved at entry undoes every transform concatenated in this method.
        Canvas().Restore(gstate);
    }
}
