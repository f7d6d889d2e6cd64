internal partial class PdfStreamWriter : IPdfWriter
{
    /// <summary>
    /// The only state of the writer. Every public method appends tokens to this content stream in
    /// call order, so callers must issue operations in the order they should appear in the output.
    /// </summary>
    private ContentStream stream;

    public PdfStreamWriter(ContentStream stream)
    {
        // A null stream is rejected here, so every other member can use the field without checking
        // it.
        if (stream == null)
        {
            throw new System.ArgumentNullException("");
        }
        this.stream = stream;
    }

    /// <summary>
    /// Writes each operand with a trailing space, then the operator name. For example, operands "1"
    /// and "2" produce "1 2 " followed by the operator token and its own trailing space.
    /// </summary>
    public void WriteOperatorCall(Operation operation)
    {
        string[] operands = operation.Operands();
        for (int i = 0; i < operands.Length; i++)
        {
            string operand = operands[i];
            stream.WriteString(operand);
            stream.WriteString(" ");
        }
        WriteOperator(operation.OperatorName());
    }

    /// <summary>
    /// Writes the matrix's string form, a space, and then an operator token. Unlike
    /// WriteOperandChecked, a null matrix is not checked here before ToString is called.
    /// </summary>
    public void WriteOperand(Transform2 matrix)
    {
        stream.WriteString(matrix.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
    }

    /// <summary>
    /// Wraps the plain name in a PdfName and defers to SetFontByName, so both overloads produce
    /// identical output.
    /// </summary>
    public void SetFont(LanvoDex.Graphics.PdfFontBase font, string name, float size)
    {
        SetFontByName(font, new PdfName(name), size);
    }

    /// <summary>
    /// Only the font object is null-checked. The font itself is never written: the output is the
    /// resource name, the formatted size and then the operator token.
    /// </summary>
    public void SetFontByName(LanvoDex.Graphics.PdfFontBase font, PdfName name, float size)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException("");
        }
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        stream.WriteString(PdfNumber.FormatFloat(size));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
    }

    /// <summary>
    /// The colour space object is only checked for null; what reaches the stream is the resource
    /// name followed by an operator token.
    /// </summary>
    public void SetColorSpace(LanvoDex.ColorSpace.PdfColorSpaces colorSpace, PdfName name)
    {
        if (colorSpace == null)
        {
            throw new System.ArgumentNullException("");
        }
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    }

    /// <summary>
    /// Writes only the formatted number followed by separators. No operator is written, so the
    /// caller must follow it with an operator call.
    /// </summary>
    public void WriteNumber(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        stream.WriteString(" ");
        stream.WriteString(" ");
    }

    /// <summary>
    /// This method and the single-float setters below share one shape: the value passed through
    /// PdfNumber.FormatFloat, a space, then one operator token from PdfNamedAction.DecryptString.
    /// </summary>
    public void SetWordSpacing(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
    }

    public void SetHorizontalScaling(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
    }

    public void SetLeading(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
    }

    /// <summary>
    /// The enum is written as its underlying integer rather than formatted as a float. For example,
    /// a member with value 2 is written as "2 " before the operator.
    /// </summary>
    public void SetTextRenderingMode(LanvoDex.Graphics.TextRenderingMode mode)
    {
        int value = (int)mode;
        stream.WriteString(value.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
    }

    public void SetTextRise(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
    }

    /// <summary>
    /// Internal rather than public, so only code inside the assembly can set the line width through
    /// this writer.
    /// </summary>
    internal void SetLineWidth(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    /// <summary>
    /// Writes an operator with no operands.
    /// </summary>
    public void NextLine()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }

    /// <summary>
    /// The PointF overload goes through AppendPoint, so its y value is transformed exactly as in
    /// the coordinate overloads.
    /// </summary>
    public void MoveTo(System.Drawing.PointF point)
    {
        AppendPoint(point);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
    }

    public void MoveToCoordinates(float x, float y)
    {
        AppendPoint(x, y);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
    }

    public void LineTo(System.Drawing.PointF point)
    {
        AppendPoint(point);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    public void LineToCoordinates(float x, float y)
    {
        AppendPoint(x, y);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
    }

    /// <summary>
    /// CheckBuffer rejects only null, so an empty byte array is accepted and written as an empty
    /// delimited text string before the operator.
    /// </summary>
    public void WriteBytesInline(byte[] buffer, bool widthSpacing)
    {
        CheckBuffer(buffer);
        WriteTextBytes(buffer, widthSpacing);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
    }

    /// <summary>
    /// CheckText rejects both null and empty strings. The text is written between delimiters
    /// without escaping, so the caller must pass content already valid inside those delimiters.
    /// </summary>
    public void WriteStringInline(string value, bool widthSpacing)
    {
        CheckText(value);
        WriteTextValue(value, widthSpacing);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
    }

    /// <summary>
    /// The PdfString is null-checked, then written as the bytes returned by its Encrypt(null) call,
    /// followed by the operator.
    /// </summary>
    public void WriteRawString(PdfString imageResourceName)
    {
        CheckString(imageResourceName);
        WritePdfStringBytes(imageResourceName);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
    }

    /// <summary>
    /// Accept(this) lets the array write itself through this writer's IPdfWriter members before the
    /// operator token is appended.
    /// </summary>
    public void WriteFloatArray(PdfArray dashStyle)
    {
        if (dashStyle == null)
        {
            throw new System.ArgumentNullException("");
        }
        dashStyle.Accept(this);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
    }

    public void WriteBytesWithFlag(byte[] buffer, bool widthSpacing)
    {
        CheckBuffer(buffer);
        WriteTextBytes(buffer, widthSpacing);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
    }

    public void WriteStringWithFlag(string value, bool widthSpacing)
    {
        CheckText(value);
        WriteTextValue(value, widthSpacing);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    public void WriteStringOperation(PdfString imageResourceName)
    {
        CheckString(imageResourceName);
        WritePdfStringBytes(imageResourceName);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
    }

    /// <summary>
    /// The operand order is fixed: the point first, with y transformed by AppendPoint, then the
    /// delimited text, then the operator.
    /// </summary>
    public void CurveToBytes(float xPos, float yPos, byte[] buffer, bool widthSpacing)
    {
        CheckBuffer(buffer);
        AppendPoint(xPos, yPos);
        WriteTextBytes(buffer, widthSpacing);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    }

    /// <summary>
    /// The same layout as CurveToBytes, but for a string: CheckText rejects null or empty values
    /// before anything is written.
    /// </summary>
    public void CurveToString(float xPos, float yPos, string value, bool widthSpacing)
    {
        CheckText(value);
        AppendPoint(xPos, yPos);
        WriteTextValue(value, widthSpacing);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    /// <summary>
    /// The same layout again for a PdfString, whose bytes come from WritePdfStringBytes.
    /// </summary>
    public void CurveToPdfString(float xPos, float yPos, PdfString imageResourceName)
    {
        CheckString(imageResourceName);
        AppendPoint(xPos, yPos);
        WritePdfStringBytes(imageResourceName);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
    }

    /// <summary>
    /// Builds a bracketed array operand. Boxed ints and PdfNumber values are written as integers,
    /// and a PdfNumber contributes its GetStatus() value. Any other element goes to WriteElement. A
    /// null element throws after earlier elements and the opening bracket have already reached the
    /// stream.
    /// </summary>
    public void WriteArray(System.Collections.IList texts)
    {
        if (texts == null)
        {
            throw new System.ArgumentNullException("");
        }
        stream.WriteString("[");
        foreach (object text in texts)
        {
            if (text == null)
            {
                throw new System.ArgumentException("", "");
            }
            if (text is PdfNumber)
            {
                int value = (text as PdfNumber).GetStatus();
                stream.WriteString(value.ToString());
                stream.WriteString(" ");
            }
            else if (text is int)
            {
                stream.WriteString(text.ToString());
                stream.WriteString(" ");
            }
            else
            {
                // Only PdfString, string and byte[] are accepted here. Any other type makes
                // WriteElement throw ArgumentException.
                WriteElement(text);
            }
        }
        // The closing bracket is followed directly by the operator token, and WriteOperator
        // appends the trailing space.
        stream.WriteString("]");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
    }

    public void StrokePath()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    }

    public void CloseAndStrokePath()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
    }

    /// <summary>
    /// Both null and empty names throw before any output. The name is written between literal
    /// delimiter strings and then followed by an operator.
    /// </summary>
    public void WriteNameOperand(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        }
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        stream.WriteString(name);
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
    }

    /// <summary>
    /// PdfName.IsEqual is used for the null test instead of a plain == comparison, which may be
    /// overloaded on PdfName.
    /// </summary>
    public void WriteNameOperator(PdfName name)
    {
        if (PdfName.IsEqual(name, null))
        {
            throw new System.ArgumentNullException("");
        }
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    public void RestoreState()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
    }

    /// <summary>
    /// Null or empty text returns without writing anything. Otherwise a prefixed string is built
    /// and written as a single operator token, so it gets one trailing space.
    /// </summary>
    public void WriteTextString(string text)
    {
        if (text == null || text.Length <= 0)
        {
            return;
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append("(");
        builder.Append("");
        builder.Append(text);
        WriteOperator(builder.ToString());
    }

    public void WritePoint(System.Drawing.PointF point)
    {
        WriteCoordinates(point.X, point.Y);
    }

    /// <summary>
    /// WritePoint and this method emit a single transformed point and then one operator.
    /// </summary>
    public void WriteCoordinates(float x, float y)
    {
        AppendPoint(x, y);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
    }

    public void CurveToPoints(System.Drawing.PointF p1, System.Drawing.PointF p2, System.Drawing.PointF p3)
    {
        CurveTo(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
    }

    /// <summary>
    /// Writes three points (for example control, control, end), each y transformed by AppendPoint,
    /// and then one operator. CurveToPoints simply unpacks its PointF arguments into this method.
    /// </summary>
    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        AppendPoint(x1, y1);
        AppendPoint(x2, y2);
        AppendPoint(x3, y3);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
    }

    public void CurveToPointsWithFlag(System.Drawing.PointF p1, System.Drawing.PointF p2, bool includePoint)
    {
        CurveToWithFlag(p1.X, p1.Y, p2.X, p2.Y, includePoint);
    }

    /// <summary>
    /// Writes two transformed points followed by an operator token.
    /// </summary>
    public void CurveToWithFlag(float x1, float y1, float x2, float y2, bool includePoint)
    {
        AppendPoint(x1, y1);
        AppendPoint(x2, y2);
        if (includePoint)
        {
            WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
        else
        {
            WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
    }

    public void WritePointOperator(System.Drawing.PointF point)
    {
        WriteCoordinateOperator(point.X, point.Y);
    }

    public void WriteCoordinateOperator(float x, float y)
    {
        AppendPoint(x, y);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
    }

    public void AppendRectangle(System.Drawing.RectangleF rect)
    {
        AppendRectangleCoordinates(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Width and height go through AppendPoint as well, so height is transformed like a y
    /// coordinate. For example, (10, 20, 30, 40) writes 10, Negate(20), 30, Negate(40), then the
    /// operator.
    /// </summary>
    public void AppendRectangleCoordinates(float x, float y, float width, float height)
    {
        AppendPoint(x, y);
        AppendPoint(width, height);
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    }

    public void ClipPath()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
    }

    public void NewPath()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }

    /// <summary>
    /// Writes literal tokens straight to the stream rather than through WriteOperator, so no
    /// separating spaces are added. The add flag controls whether the "W" token appears twice.
    /// </summary>
    public void SetStrokeAdjust(bool add)
    {
        stream.WriteString("W");
        if (add)
        {
            stream.WriteString("W");
        }
        stream.WriteString("n");
    }

    public void SaveState()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
    }

    /// <summary>
    /// Same pattern as SetStrokeAdjust, using the "W*" token followed by "n".
    /// </summary>
    public void SetNonStrokeFlag(bool add)
    {
        stream.WriteString("W*");
        if (add)
        {
            stream.WriteString("W*");
        }
        stream.WriteString("n");
    }

    public void ClosePath()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    }

    /// <summary>
    /// Writes operator strings directly with stream.WriteString, so no spaces are inserted between
    /// them. The fill flag adds one extra token.
    /// </summary>
    public void SetFlatness(bool fill)
    {
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        if (fill)
        {
            stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        }
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }

    /// <summary>
    /// The first token goes through WriteOperator and gets a trailing space; the remaining tokens
    /// are written directly without separators.
    /// </summary>
    public void SetMiterLimit(bool fill)
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        if (fill)
        {
            stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        }
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }

    /// <summary>
    /// Writes a fixed sequence of tokens directly to the stream; fill adds one more token after the
    /// first.
    /// </summary>
    public void SetLineDashPattern(bool fill)
    {
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        if (fill)
        {
            stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        }
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
    }

    public void EndOperator()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }

    public void SetFillRule()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    }

    public void StartLayer()
    {
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
    }

    /// <summary>
    /// Unlike WriteOperand, this checks the matrix for null before writing its string form, a
    /// separator string and the operator.
    /// </summary>
    public void WriteOperandChecked(Transform2 matrix)
    {
        if (matrix == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
        }
        stream.WriteString(matrix.ToString());
        stream.WriteString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
    }

    public void SetGraphicsScale(float value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
    }

    /// <summary>
    /// Like SetTextRenderingMode, the cap style is written as the enum's integer value.
    /// </summary>
    public void SetLineCap(LanvoDex.Graphics.PdfLineCap cap)
    {
        int value = (int)cap;
        stream.WriteString(value.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
    }

    public void SetLineJoin(LanvoDex.Graphics.PdfLineJoin join)
    {
        int value = (int)join;
        stream.WriteString(value.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
    }

    /// <summary>
    /// The miter limit value is formatted like the other float setters.
    /// </summary>
    public void SetMiterLimitValue(float width)
    {
        stream.WriteString(PdfNumber.FormatFloat(width));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    /// <summary>
    /// Wraps the pattern in a PdfArray and the phase in a PdfNumber so both can be written through
    /// the visitor path in WriteDashPattern.
    /// </summary>
    public void SetDashArray(float[] pattern, float phase)
    {
        PdfArray array = new PdfArray(pattern);
        PdfNumber number = new PdfNumber(phase);
        WriteDashPattern(array, number);
    }

    /// <summary>
    /// The array and the phase each serialize themselves through Accept(this). The explicit spaces
    /// keep them apart, because the IPdfWriter members they call do not add separators.
    /// </summary>
    private void WriteDashPattern(PdfArray array, PdfNumber phase)
    {
        array.Accept(this);
        stream.WriteString(" ");
        phase.Accept(this);
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
    }

    /// <summary>
    /// Writes the intent's enum member name as a PDF name. For example, a member named Foo is
    /// written as "/Foo " before the operator.
    /// </summary>
    public void WriteColorIntent(LanvoDex.Graphics.ColorIntent intent)
    {
        stream.WriteString("/");
        stream.WriteString(intent.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    }

    /// <summary>
    /// The int is implicitly converted to float for FormatFloat. Values above 2^24 can lose
    /// precision, for example 16777217 becomes 16777216.
    /// </summary>
    public void SetIntValue(int value)
    {
        stream.WriteString(PdfNumber.FormatFloat(value));
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    /// <summary>
    /// Rejects a null name and a name equal to the empty string, both checked through
    /// PdfName.IsEqual.
    /// </summary>
    public void WriteNameChecked(PdfName name)
    {
        if (PdfName.IsEqual(name, null) || PdfName.IsEqual(name, (object)string.Empty))
        {
            throw new System.ArgumentNullException("");
        }
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    }

    /// <summary>
    /// Takes a raw string and prefixes "/" itself, so the caller must pass the name without the
    /// slash. Null or empty values throw.
    /// </summary>
    public void WriteTaggedString(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new System.ArgumentNullException("");
        }
        stream.WriteString("/");
        stream.WriteString(name);
        stream.WriteString(" ");
        WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
    }

    public void WriteStringAsName(string name, bool escape)
    {
        WriteNameWithFlag(new PdfName(name), escape);
    }

    /// <summary>
    /// Writes the name and then, after a space, either nothing or "/" depending on escape. No
    /// operator token is written.
    /// </summary>
    public void WriteNameWithFlag(PdfName name, bool escape)
    {
        if (PdfName.IsEqual(name, null))
        {
            throw new System.ArgumentNullException("");
        }
        string value;
        if (escape)
        {
            value = "";
        }
        else
        {
            value = "/";
        }
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        stream.WriteString(value);
        stream.WriteString(" ");
    }

    /// <summary>
    /// SetFillColor and the three methods below write nothing for an empty colour. Otherwise each
    /// writes the full operator string produced by the colour object, for the given colour space
    /// and stroke flag.
    /// </summary>
    public void SetFillColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace csp, bool stroke)
    {
        if (!color.IsEmpty)
        {
            stream.WriteString(color.GetFillOperator(csp, stroke));
            stream.WriteString(" ");
        }
    }

    public void SetStrokeColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace csp, bool stroke, bool setCS)
    {
        if (!color.IsEmpty)
        {
            stream.WriteString(color.GetStrokeOperator(csp, stroke));
            stream.WriteString(" ");
        }
    }

    public void SetColorWithAlpha(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace csp, bool stroke, bool setCS, bool autoAdjust)
    {
        if (!color.IsEmpty)
        {
            stream.WriteString(color.GetNonStrokeOperator(csp, stroke));
            stream.WriteString(" ");
        }
    }

    /// <summary>
    /// This variant formats its output through the colour's FormatGreenOperator, passing only the
    /// stroke flag.
    /// </summary>
    public void SetColorWithFlags(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace csp, bool stroke, bool setCS, bool autoAdjust, bool isGradient)
    {
        if (!color.IsEmpty)
        {
            stream.WriteString(color.FormatGreenOperator(stroke));
            stream.WriteString(" ");
        }
    }

    /// <summary>
    /// The operator is chosen first, " RG" (the PDF stroking RGB operator) when stroke is true, so
    /// its leading space separates it from the grayscale value, which is written without a trailing
    /// space.
    /// </summary>
    public void SetColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace csp, bool stroke)
    {
        string colorOperator;
        if (stroke)
        {
            colorOperator = " RG";
        }
        else
        {
            colorOperator = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
        }
        // RGB writes three components and CMYK writes four. Any other colour space throws
        // ArgumentException before any component reaches the stream.
        switch (csp)
        {
            case LanvoDex.Graphics.PdfColorSpace.RGB:
                stream.WriteString(PdfNumber.FormatFloat(color.Red));
                stream.WriteString(" ");
                stream.WriteString(PdfNumber.FormatFloat(color.Green));
                stream.WriteString(" ");
                stream.WriteString(PdfNumber.FormatFloat(color.Blue));
                stream.WriteString(" ");
                break;
            case LanvoDex.Graphics.PdfColorSpace.CMYK:
                stream.WriteString(PdfNumber.FormatFloat(color.Cyan));
                stream.WriteString(" ");
                stream.WriteString(PdfNumber.FormatFloat(color.Magenta));
                stream.WriteString(" ");
                stream.WriteString(PdfNumber.FormatFloat(color.Yellow));
                stream.WriteString(" ");
                stream.WriteString(PdfNumber.FormatFloat(color.Black));
                stream.WriteString(" ");
                break;
            case LanvoDex.Graphics.PdfColorSpace.GrayScale:
                stream.WriteString(PdfNumber.FormatFloat(color.Gray));
                break;
            default:
                throw new System.ArgumentException("");
        }
        WriteOperator(colorOperator);
    }

    /// <summary>
    /// A null pattern list and a null pattern name are each skipped rather than rejected. The list
    /// elements are written with ToString and followed by " SCN" when stroking, or by another
    /// operator otherwise.
    /// </summary>
    public void WriteListWithName(System.Collections.IList pattern, PdfName patternName, bool stroke)
    {
        if (pattern != null)
        {
            int count = pattern.Count;
            for (int i = 0; i < count; i++)
            {
                stream.WriteString(pattern[i].ToString());
                stream.WriteString(" ");
            }
        }
        if (PdfName.IsNotEqual(patternName, null))
        {
            stream.WriteString(patternName.ToString());
            stream.WriteString(" ");
        }
        if (stroke)
        {
            WriteOperator(" SCN");
        }
        else
        {
            WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
        }
    }

    public void WriteStringOperator(string text)
    {
        WriteNameLine(new PdfName(text));
    }

    /// <summary>
    /// Writes the resource name followed by the PDF Do operator, which paints the named XObject.
    /// </summary>
    public void WriteNameLine(PdfName name)
    {
        stream.WriteString(name.ToString());
        stream.WriteString(" ");
        WriteOperator(" Do");
    }

    /// <summary>
    /// Exposes the shared content stream so internal callers can read or reuse what has been
    /// written.
    /// </summary>
    internal ContentStream GetStream()
    {
        return stream;
    }

    /// <summary>
    /// Calls Reset on the underlying stream, which affects every holder of the same ContentStream
    /// instance.
    /// </summary>
    internal void FlushStream()
    {
        stream.Reset();
    }

    private void AppendPoint(System.Drawing.PointF point)
    {
        AppendPoint(point.X, point.Y);
    }

    /// <summary>
    /// Every coordinate-writing method passes through here, so y always goes through
    /// PdfCanvas.Negate before being written while x is written unchanged.
    /// </summary>
    private void AppendPoint(float x, float y)
    {
        stream.WriteString(PdfNumber.FormatFloat(x));
        stream.WriteString(" ");
        y = LanvoDex.Graphics.PdfCanvas.Negate(y);
        stream.WriteString(PdfNumber.FormatFloat(y));
        stream.WriteString(" ");
    }

    /// <summary>
    /// A string element is written as-is with no delimiters or escaping, and a byte[] element is
    /// written raw.
    /// </summary>
    private void WriteElement(object element)
    {
        if (element is PdfString)
        {
            WritePdfStringBytes(element as PdfString);
            return;
        }
        if (element is string)
        {
            stream.WriteString(element as string);
            return;
        }
        if (element is byte[])
        {
            stream.WriteBytes(element as byte[]);
            return;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
    }

    /// <summary>
    /// widthSpacing selects both the delimiter pair and the encoding: when it is true the bytes are
    /// escaped with PdfString.EscapeString, otherwise they are written raw.
    /// </summary>
    private void WriteTextBytes(byte[] buffer, bool widthSpacing)
    {
        char open;
        char close;
        if (widthSpacing)
        {
            open = LanvoDex.Actions.PdfNamedAction.DecryptString("lkl", 2)[0];
            close = LanvoDex.Actions.PdfNamedAction.DecryptString("df", 2)[1];
        }
        else
        {
            open = LanvoDex.Actions.PdfNamedAction.DecryptString("cvb", 2)[0];
            close = LanvoDex.Actions.PdfNamedAction.DecryptString("pou", 2)[1];
        }
        stream.WriteChar(open);
        if (widthSpacing)
        {
            stream.WriteString(PdfString.EscapeString(buffer));
        }
        else
        {
            stream.WriteBytes(buffer);
        }
        stream.WriteChar(close);
    }

    /// <summary>
    /// Only the delimiter pair depends on widthSpacing; the string itself is written unchanged in
    /// both cases.
    /// </summary>
    private void WriteTextValue(string value, bool widthSpacing)
    {
        char open;
        char close;
        if (widthSpacing)
        {
            open = LanvoDex.Actions.PdfNamedAction.DecryptString("pou", 4)[0];
            close = LanvoDex.Actions.PdfNamedAction.DecryptString("sd", 4)[1];
        }
        else
        {
            open = LanvoDex.Actions.PdfNamedAction.DecryptString("", 4)[0];
            close = LanvoDex.Actions.PdfNamedAction.DecryptString("", 4)[1];
        }
        stream.WriteChar(open);
        stream.WriteString(value);
        stream.WriteChar(close);
    }

    /// <summary>
    /// The bytes come from Encrypt(null) on the PdfString, which the stream then receives directly.
    /// </summary>
    private void WritePdfStringBytes(PdfString imageResourceName)
    {
        if (imageResourceName == null)
        {
            throw new System.ArgumentNullException("");
        }
        byte[] buffer = imageResourceName.Encrypt(null);
        stream.WriteBytes(buffer);
    }

    /// <summary>
    /// Every operator token is followed by one space, which is how successive operations stay
    /// separated in the stream.
    /// </summary>
    private void WriteOperator(string name)
    {
        stream.WriteString(name);
        stream.WriteString(" ");
    }

    private void CheckBuffer(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException("");
        }
    }

    /// <summary>
    /// Empty strings get ArgumentException while null gets ArgumentNullException, so callers can
    /// tell the two cases apart.
    /// </summary>
    private void CheckText(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (value == string.Empty)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
        }
    }

    private void CheckString(PdfString value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
        }
    }

    /// <summary>
    /// Reports the position of the stream's underlying buffer rather than a separately tracked
    /// counter.
    /// </summary>
    long IPdfWriter.Position
    {
        get { return stream.GetBuffer().Position; }
    }

    /// <summary>
    /// This writer cannot write integers at a position; calling this always throws.
    /// </summary>
    void IPdfWriter.WriteInteger(long position)
    {
        throw new System.Exception("");
    }

    /// <summary>
    /// GetLength, Length and IPdfWriter.Length all return the underlying buffer's length.
    /// </summary>
    public long GetLength()
    {
        return stream.GetBuffer().Length;
    }

    internal long Length()
    {
        return GetLength();
    }

    long IPdfWriter.Length
    {
        get { return this.GetLength(); }
    }

    /// <summary>
    /// No owning document is associated with this writer, and SetDocument always throws.
    /// </summary>
    LanvoDex.PdfDocumentBase IPdfWriter.Document
    {
        get { return null; }
    }

    void IPdfWriter.SetDocument(LanvoDex.PdfDocumentBase value)
    {
        throw new System.Exception("");
    }

    /// <summary>
    /// Visitor entry point: the object serializes itself by calling back into this writer.
    /// </summary>
    void IPdfWriter.WriteEncoded(PdfObject keyValue)
    {
        keyValue.Accept(this);
    }

    /// <summary>
    /// Writes the value as decimal text instead of moving a position; the buffer position only
    /// advances by the characters written.
    /// </summary>
    void IPdfWriter.Seek(long longValue)
    {
        stream.WriteString(longValue.ToString());
    }

    /// <summary>
    /// Unlike the public WriteNumber, this adds no separator, so callers such as WriteDashPattern
    /// supply their own spaces.
    /// </summary>
    void IPdfWriter.WriteNumber(float floatValue)
    {
        stream.WriteString(PdfNumber.FormatFloat(floatValue));
    }

    void IPdfWriter.WriteName(string stringValue)
    {
        stream.WriteString(stringValue);
    }

    void IPdfWriter.WriteChars(char[] value)
    {
        stream.WriteString(new string(value));
    }

    void IPdfWriter.WriteBytes(byte[] value)
    {
        stream.WriteBytes(value);
    }

    /// <summary>
    /// Passes this writer to the stream's LoadFrom, so the stream reads from the same writer that
    /// appends to it.
    /// </summary>
    internal void WriteSelf()
    {
        stream.LoadFrom(this);
    }
}
