/*
 * Serialises drawing, text, colour and marked-content commands into the wrapped PdfStream as text
 * tokens, always writing operands before the operator that consumes them. Most public methods
 * format their numbers or names, add fixed strings from PdfNamedAction.b, and finish through
 * WriteOperator, while helpers such as WritePoint, WriteDelimitedBytes, WriteDelimitedText and
 * WritePdfString emit the shared operand forms. Objects such as PdfArray2 and PdfNumber write
 * themselves by being handed this writer and calling back into its explicit IStreamSource members,
 * which append raw numbers, strings, chars and bytes. All state lives in the single PdfStream, so
 * output order is exactly call order and nothing is buffered or reordered here.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

/// <summary>
/// Every method appends directly to one shared stream, so a caller building a command sequence must
/// call the methods in the order the tokens are to appear; a method that throws on a bad argument
/// has usually written nothing, because checks run before the first write.
/// </summary>
internal class ContentStreamWriter3 : IStreamSource
{
    /// <summary>
    /// Set once by the constructor and never reassigned, so every write, the position and length
    /// queries and Flush all act on the same PdfStream.
    /// </summary>
    private PdfStream m_stream;

    /// <summary>
    /// A null stream is rejected here, so later methods use m_stream without checking it.
    /// </summary>
    public ContentStreamWriter3(PdfStream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        this.m_stream = stream;
    }

    /// <summary>
    /// Writes each operand of the ContentOperator followed by a fixed string, then the operator
    /// name; for example operands {"1", "0"} give "1", the string, "0", the string, then the name
    /// through WriteOperator. Zero operands write only the operator.
    /// </summary>
    public void WriteSource(ContentOperator source)
    {
        string[] operands = source.Operands();
        for (int i = 0; i < operands.Length; i++)
        {
            this.m_stream.WriteString(operands[i]);
            this.m_stream.WriteString(PdfNamedAction.b("", 0));
        }
        this.WriteOperator(source.OperatorName());
    }

    /// <summary>
    /// The transform's ToString output is written as its operands; unlike WriteObjectChecked there
    /// is no null check, so a null transform fails on the ToString call rather than with
    /// ArgumentNullException.
    /// </summary>
    public void WriteObject(Transform2 transform)
    {
        this.m_stream.WriteString(transform.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 2));
        this.WriteOperator(PdfNamedAction.b("", 2));
    }

    public void SetFont(PdfFontBase font, string name, float size)
    {
        this.SetFontResource(font, new PdfName(name), size);
    }

    /// <summary>
    /// A null font throws ArgumentNullException before any output; otherwise the name token and
    /// then the size, each followed by a fixed string, precede the operator.
    /// </summary>
    public void SetFontResource(PdfFontBase font, PdfName name, float size)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        this.m_stream.WriteString(name.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 16));
        this.m_stream.WriteString(PdfNumber.FormatFloat(size));
        this.m_stream.WriteString(PdfNamedAction.b("", 16));
        this.WriteOperator(PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// After the null check, the same name is written twice, each time followed by a fixed string
    /// and its own operator, so one call emits two complete commands.
    /// </summary>
    public void SetColorSpaceResource(PdfColorSpaces colorspace, PdfName name)
    {
        if (colorspace == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        this.m_stream.WriteString(name.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 7));
        this.WriteOperator(PdfNamedAction.b("", 7));
        this.m_stream.WriteString(name.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 7));
        this.WriteOperator(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// Writes the number and three fixed strings but never calls WriteOperator, so no operator
    /// token is appended by this call.
    /// </summary>
    public void WriteNumber(float value)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(value));
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
    }

    public void SetLineWidth(float width)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(width));
        this.m_stream.WriteString(PdfNamedAction.b("", 6));
        this.WriteOperator(PdfNamedAction.b("", 6));
    }

    public void SetMiterLimit(float limit)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(limit));
        this.m_stream.WriteString(PdfNamedAction.b("", 19));
        this.WriteOperator(PdfNamedAction.b("", 19));
    }

    public void SetFlatness(float flatness)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(flatness));
        this.m_stream.WriteString(PdfNamedAction.b("", 17));
        this.WriteOperator(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// The enum is cast to its underlying int and written as a decimal integer, so an enum value of
    /// 2 is written as "2"; the same pattern is used by SetLineCap and SetLineJoin.
    /// </summary>
    public void SetTextRenderingMode(TextRenderingMode renderingmode)
    {
        int mode = (int)renderingmode;
        this.m_stream.WriteString(mode.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        this.WriteOperator(PdfNamedAction.b("", 1));
    }

    public void SetTextRise(float rise)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(rise));
        this.m_stream.WriteString(PdfNamedAction.b("", 9));
        this.WriteOperator(PdfNamedAction.b("", 9));
    }

    internal void SetCharacterSpacing(float spacing)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(spacing));
        this.m_stream.WriteString(PdfNamedAction.b("", 17));
        this.WriteOperator(PdfNamedAction.b("", 17));
    }

    public void WriteOperator()
    {
        this.WriteOperator(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// WritePoint emits both coordinates with Y passed through PdfCanvas.btx, then the operator
    /// follows; LineTo uses the same sequence.
    /// </summary>
    public void MoveTo(PointF offset)
    {
        this.WritePoint(offset);
        this.WriteOperator(PdfNamedAction.b("", 4));
    }

    public void MoveToXY(float X, float Y)
    {
        this.WritePoint(X, Y);
        this.WriteOperator(PdfNamedAction.b("", 19));
    }

    public void LineTo(PointF offset)
    {
        this.WritePoint(offset);
        this.WriteOperator(PdfNamedAction.b("", 4));
    }

    public void LineToXY(float X, float Y)
    {
        this.WritePoint(X, Y);
        this.WriteOperator(PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// CheckBytes runs before anything is written, so a null array throws with the stream
    /// unchanged; the bytes then go out between delimiters and are followed by the operator.
    /// </summary>
    public void WriteImageData(byte[] arr, bool unicode)
    {
        this.CheckBytes(arr);
        this.WriteDelimitedBytes(arr, unicode);
        this.WriteOperator(PdfNamedAction.b("", 10));
    }

    /// <summary>
    /// CheckText rejects both null and empty strings before any output, so a zero-length text never
    /// reaches the stream.
    /// </summary>
    public void WriteTextString(string text, bool unicode)
    {
        this.CheckText(text);
        this.WriteDelimitedText(text, unicode);
        this.WriteOperator(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// The PdfString is null-checked first and then written as the byte array returned by
    /// EncryptForDocument, followed by the operator.
    /// </summary>
    public void WriteBinaryOperand(PdfString text)
    {
        this.CheckPdfString(text);
        this.WritePdfString(text);
        this.WriteOperator(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// The array is passed this writer and writes its own elements through the IStreamSource
    /// callbacks, after which the operator is appended; a null array throws before any output.
    /// </summary>
    public void WriteArray(PdfArray2 array)
    {
        if (array == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        array.ApplyStatus(this);
        this.WriteOperator(PdfNamedAction.b("", 7));
    }

    public void WriteEncodedBytes(byte[] arr, bool unicode)
    {
        this.CheckBytes(arr);
        this.WriteDelimitedBytes(arr, unicode);
        this.WriteOperator(PdfNamedAction.b("", 11));
    }

    public void WriteEncodedString(string text, bool unicode)
    {
        this.CheckText(text);
        this.WriteDelimitedText(text, unicode);
        this.WriteOperator(PdfNamedAction.b("", 12));
    }

    public void WriteStreamData(PdfString text)
    {
        this.CheckPdfString(text);
        this.WritePdfString(text);
        this.WriteOperator(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// The bytes are validated before the point is written, so a null array leaves the stream
    /// untouched even though the coordinates would have come first in the output.
    /// </summary>
    public void WriteCurveBytes(float X, float Y, byte[] arr, bool unicode)
    {
        this.CheckBytes(arr);
        this.WritePoint(X, Y);
        this.WriteDelimitedBytes(arr, unicode);
        this.WriteOperator(PdfNamedAction.b("", 6));
    }

    public void WriteCurveString(float X, float Y, string text, bool unicode)
    {
        this.CheckText(text);
        this.WritePoint(X, Y);
        this.WriteDelimitedText(text, unicode);
        this.WriteOperator(PdfNamedAction.b("", 4));
    }

    public void WriteCurveData(float X, float Y, PdfString text)
    {
        this.CheckPdfString(text);
        this.WritePoint(X, Y);
        this.WritePdfString(text);
        this.WriteOperator(PdfNamedAction.b("", 0));
    }

    /// <summary>
    /// Writes an opening string, each item as a token, a closing string and the operator. PdfNumber
    /// items are written via IntValue and boxed ints via ToString, each followed by a fixed string.
    /// Any other item goes to WriteListItem. A null item throws ArgumentException, not
    /// ArgumentNullException, and only after the opening string and any earlier items have been
    /// written. An empty list still produces the opening string, the closing string and the
    /// operator.
    /// </summary>
    public void WriteList(IList text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        foreach (object item in text)
        {
            if (item == null)
            {
                throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
            }
            if (item is PdfNumber)
            {
                int number = (item as PdfNumber).IntValue();
                this.m_stream.WriteString(number.ToString());
                this.m_stream.WriteString(PdfNamedAction.b("", 1));
            }
            else if (item is int)
            {
                this.m_stream.WriteString(item.ToString());
                this.m_stream.WriteString(PdfNamedAction.b("", 1));
            }
            else
            {
                this.WriteListItem(item);
            }
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        this.WriteOperator(PdfNamedAction.b("", 1));
    }

    public void BeginText()
    {
        this.WriteOperator(PdfNamedAction.b("", 9));
    }

    public void EndText()
    {
        this.WriteOperator(PdfNamedAction.b("", 0));
    }

    public void BeginMarkedContent(PdfStructureType splittags, int mcid)
    {
        this.WriteMarkedContent(splittags.ToString(), mcid);
    }

    /// <summary>
    /// Null or empty tags throw ArgumentException. The tag and mcid are substituted into a format
    /// string, and the result and one more fixed string are written directly, with no WriteOperator
    /// call.
    /// </summary>
    public void WriteMarkedContent(string structuretag, int mcid)
    {
        if (string.IsNullOrEmpty(structuretag))
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }
        this.m_stream.WriteString(string.Format(PdfNamedAction.b("", 3), structuretag, mcid));
        this.m_stream.WriteString(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Both null and empty tags raise ArgumentNullException; the tag is written as is between two
    /// fixed strings and then the operator follows.
    /// </summary>
    public void WriteNamedOperand(string tag)
    {
        if (tag == null || tag == string.Empty)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
        this.m_stream.WriteString(tag);
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
        this.WriteOperator(PdfNamedAction.b("", 5));
    }

    /// <summary>
    /// The null test goes through PdfName.Equal rather than the == operator, and a null name throws
    /// before output.
    /// </summary>
    public void WriteName(PdfName name)
    {
        if (PdfName.Equal(name, null))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }
        this.m_stream.WriteString(name.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 18));
        this.WriteOperator(PdfNamedAction.b("", 18));
    }

    public void Save()
    {
        this.WriteOperator(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// A null or empty name returns silently and writes nothing; otherwise two fixed strings and
    /// the name are joined into a single token, which WriteOperator writes with its trailing
    /// string.
    /// </summary>
    public void WriteFormattedText(string name)
    {
        if (name == null || name.Length <= 0)
        {
            return;
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(PdfNamedAction.b("", 5));
        stringBuilder.Append(PdfNamedAction.b("", 5));
        stringBuilder.Append(name);
        this.WriteOperator(stringBuilder.ToString());
    }

    public void CurveToPoint(PointF point)
    {
        this.CurveToXY(point.X, point.Y);
    }

    public void CurveToXY(float X, float Y)
    {
        this.WritePoint(X, Y);
        this.WriteOperator(PdfNamedAction.b("", 0));
    }

    public void WriteCubicCurve(PointF controlPoint1, PointF controlPoint2, PointF endPoint)
    {
        this.WriteCubicCurveValues(controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y);
    }

    /// <summary>
    /// Three points, six numbers in x1 y1 x2 y2 x3 y3 order, are written before the operator, with
    /// each Y passed through PdfCanvas.btx.
    /// </summary>
    public void WriteCubicCurveValues(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        this.WritePoint(x1, y1);
        this.WritePoint(x2, y2);
        this.WritePoint(x3, y3);
        this.WriteOperator(PdfNamedAction.b("", 19));
    }

    public void WriteArcPoints(PointF point1, PointF point2, bool close)
    {
        this.WriteArcValues(point1.X, point1.Y, point2.X, point2.Y, close);
    }

    /// <summary>
    /// Two points are written, and the close flag selects which operator string ends the command.
    /// </summary>
    public void WriteArcValues(float x1, float y1, float x2, float y2, bool close)
    {
        this.WritePoint(x1, y1);
        this.WritePoint(x2, y2);
        if (close)
        {
            this.WriteOperator(PdfNamedAction.b("", 3));
            return;
        }
        this.WriteOperator(PdfNamedAction.b("", 3));
    }

    public void CurveEndPoint(PointF point)
    {
        this.CurveEndXY(point.X, point.Y);
    }

    public void CurveEndXY(float X, float Y)
    {
        this.WritePoint(X, Y);
        this.WriteOperator(PdfNamedAction.b("", 16));
    }

    public void AppendRectangle(RectangleF rectangle)
    {
        this.AppendRectangleValues(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Width and height also go through WritePoint, so the height is passed through PdfCanvas.btx
    /// exactly as a Y coordinate would be.
    /// </summary>
    public void AppendRectangleValues(float x, float y, float width, float height)
    {
        this.WritePoint(x, y);
        this.WritePoint(width, height);
        this.WriteOperator(PdfNamedAction.b("", 12));
    }

    public void Stroke()
    {
        this.WriteOperator(PdfNamedAction.b("", 10));
    }

    public void Fill()
    {
        this.WriteOperator(PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// Writes a fixed string, a second one only when close is true, and a third, with no
    /// WriteOperator call; WriteClipFlag and WriteFillFlag follow the same three-step pattern with
    /// their own strings.
    /// </summary>
    public void WriteStrokeToggle(bool close)
    {
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        if (close)
        {
            this.m_stream.WriteString(PdfNamedAction.b("", 1));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
    }

    public void FillEvenOdd()
    {
        this.WriteOperator(PdfNamedAction.b("", 6));
    }

    public void WriteClipFlag(bool flag)
    {
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
        if (flag)
        {
            this.m_stream.WriteString(PdfNamedAction.b("", 5));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
    }

    public void Clip()
    {
        this.WriteOperator(PdfNamedAction.b("", 17));
    }

    public void WriteFillFlag(bool flag)
    {
        this.m_stream.WriteString(PdfNamedAction.b("", 18));
        if (flag)
        {
            this.m_stream.WriteString(PdfNamedAction.b("", 18));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Unlike the other flag writers, this one emits an operator first and only then the
    /// flag-dependent strings.
    /// </summary>
    public void WriteTextFlag(bool flag)
    {
        this.WriteOperator(PdfNamedAction.b("", 18));
        this.m_stream.WriteString(PdfNamedAction.b("", 18));
        if (flag)
        {
            this.m_stream.WriteString(PdfNamedAction.b("", 18));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Same optional middle string as the other flag writers, followed by three more fixed strings
    /// instead of one.
    /// </summary>
    public void WriteTextState(bool flag)
    {
        this.m_stream.WriteString(PdfNamedAction.b("", 16));
        if (flag)
        {
            this.m_stream.WriteString(PdfNamedAction.b("", 16));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 16));
        this.m_stream.WriteString(PdfNamedAction.b("", 16));
        this.m_stream.WriteString(PdfNamedAction.b("", 16));
    }

    public void ClosePathStroke()
    {
        this.WriteOperator(PdfNamedAction.b("", 9));
    }

    public void CloseAndStroke()
    {
        this.WriteOperator(PdfNamedAction.b("", 10));
    }

    public void CloseAndFill()
    {
        this.WriteOperator(PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Same output as WriteObject, except that a null transform throws ArgumentNullException before
    /// anything is written.
    /// </summary>
    public void WriteObjectChecked(Transform2 transform)
    {
        if (transform == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        this.m_stream.WriteString(transform.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 10));
        this.WriteOperator(PdfNamedAction.b("", 10));
    }

    public void SetWordSpacing(float spacing)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(spacing));
        this.m_stream.WriteString(PdfNamedAction.b("", 3));
        this.WriteOperator(PdfNamedAction.b("", 3));
    }

    public void SetLineCap(PdfLineCap cap)
    {
        int value = (int)cap;
        this.m_stream.WriteString(value.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 1));
        this.WriteOperator(PdfNamedAction.b("", 1));
    }

    public void SetLineJoin(PdfLineJoin join)
    {
        int value = (int)join;
        this.m_stream.WriteString(value.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
        this.WriteOperator(PdfNamedAction.b("", 5));
    }

    public void SetDashPhase(float phase)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(phase));
        this.m_stream.WriteString(PdfNamedAction.b("", 9));
        this.WriteOperator(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Wraps the float array in a PdfArray2 and the offset in a PdfNumber, so both are written
    /// through their own write methods, which call back into this writer.
    /// </summary>
    public void SetDashPattern(float[] pattern, float offset)
    {
        PdfArray2 array = new PdfArray2(pattern);
        PdfNumber number = new PdfNumber(offset);
        this.WriteDashPattern(array, number);
    }

    /// <summary>
    /// Order is the pattern array, a fixed string, the offset number, another fixed string and then
    /// the operator.
    /// </summary>
    private void WriteDashPattern(PdfArray2 pattern, PdfNumber offset)
    {
        pattern.ApplyStatus(this);
        this.m_stream.WriteString(PdfNamedAction.b("", 4));
        offset.WriteTo(this);
        this.m_stream.WriteString(PdfNamedAction.b("", 4));
        this.WriteOperator(PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Enum.ToString yields the member name for a defined value and the decimal number for an
    /// undefined one, and that text is written between two fixed strings.
    /// </summary>
    public void SetRenderingColorIntent(ColorIntent intent)
    {
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
        this.m_stream.WriteString(intent.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 5));
        this.WriteOperator(PdfNamedAction.b("", 5));
    }

    /// <summary>
    /// The int is converted implicitly to float before FormatFloat, so magnitudes above 2^24 may
    /// not be represented exactly; for example 16777217 becomes 16777216f.
    /// </summary>
    public void WriteInteger(int value)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(value));
        this.m_stream.WriteString(PdfNamedAction.b("", 11));
        this.WriteOperator(PdfNamedAction.b("", 11));
    }

    /// <summary>
    /// Both a null name and a name equal to the empty string raise ArgumentNullException before any
    /// output.
    /// </summary>
    public void WriteNameChecked(PdfName value)
    {
        if (PdfName.Equal(value, null) || PdfName.Equal(value, string.Empty))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        this.m_stream.WriteString(value.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 4));
        this.WriteOperator(PdfNamedAction.b("", 4));
    }

    public void WriteTextOperand(string text)
    {
        if (text == null || text == string.Empty)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        this.m_stream.WriteString(PdfNamedAction.b("", 17));
        this.m_stream.WriteString(text);
        this.m_stream.WriteString(PdfNamedAction.b("", 17));
        this.WriteOperator(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// Wraps the raw string in a PdfName before delegating.
    /// </summary>
    public void WriteStringAsName(string name, bool value)
    {
        this.WriteNamedValue(new PdfName(name), value);
    }

    /// <summary>
    /// After the null check, the boolean selects the text written between two fixed strings that
    /// follow the name; no operator is appended.
    /// </summary>
    public void WriteNamedValue(PdfName name, bool value)
    {
        if (PdfName.Equal(name, null))
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        string text;
        if (value)
        {
            text = PdfNamedAction.b("", 15);
        }
        else
        {
            text = PdfNamedAction.b("", 15);
        }
        this.m_stream.WriteString(name.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 15));
        this.m_stream.WriteString(text);
        this.m_stream.WriteString(PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// An empty colour writes nothing; otherwise the colour object builds the whole operator string
    /// for the given colour space and fill or stroke choice, and one fixed string is appended. The
    /// next three methods follow the same pattern with other string builders on PdfRGBColor.
    /// </summary>
    public void WriteFillColor(PdfRGBColor color, PdfColorSpace colorspace, bool isfillColor)
    {
        if (!color.IsEmpty)
        {
            this.m_stream.WriteString(color.GetOperatorString(colorspace, isfillColor));
            this.m_stream.WriteString(PdfNamedAction.b("", 14));
        }
    }

    public void WriteStrokeColor(PdfRGBColor color, PdfColorSpace colorspace, bool isfillColor, bool overprint)
    {
        if (!color.IsEmpty)
        {
            this.m_stream.WriteString(color.GetStringForSpace(colorspace, isfillColor));
            this.m_stream.WriteString(PdfNamedAction.b("", 18));
        }
    }

    public void WriteColorSpace(PdfRGBColor color, PdfColorSpace colorspace, bool isfillColor, bool overprint, bool overprintmode)
    {
        if (!color.IsEmpty)
        {
            this.m_stream.WriteString(color.GetFillOperatorString(colorspace, isfillColor));
            this.m_stream.WriteString(PdfNamedAction.b("", 9));
        }
    }

    public void WriteColorWithAlpha(PdfRGBColor color, PdfColorSpace colorspace, bool isfillColor, bool overprint, bool overprintmode, bool bvalue)
    {
        if (!color.IsEmpty)
        {
            this.m_stream.WriteString(color.BuildGrayStringUncached(isfillColor));
            this.m_stream.WriteString(PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// The operator is chosen from isfillColor, and then the components for the colour space are
    /// written. RGB writes Red, Green and Blue; CMYK writes Cyan, Magenta, Yellow and Black, each
    /// followed by a fixed string. GrayScale writes only Gray, with no trailing string before the
    /// operator.
    /// </summary>
    public void WriteColor(PdfRGBColor color, PdfColorSpace colorspace, bool isfillColor)
    {
        string value;
        if (isfillColor)
        {
            value = PdfNamedAction.b("", 3);
        }
        else
        {
            value = PdfNamedAction.b("", 3);
        }
        switch (colorspace)
        {
            case PdfColorSpace.RGB:
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Red));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Green));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Blue));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                break;

            case PdfColorSpace.CMYK:
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Cyan));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Magenta));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Yellow));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Black));
                this.m_stream.WriteString(PdfNamedAction.b("", 3));
                break;

            case PdfColorSpace.GrayScale:
                this.m_stream.WriteString(PdfNumber.FormatFloat(color.Gray));
                break;

            // Any other colour space throws before a component is written, so the stream is
            // unchanged by the failed call.
            default:
                throw new ArgumentException(PdfNamedAction.b("", 3));
        }
        this.WriteOperator(value);
    }

    /// <summary>
    /// A null list is skipped and a null name is skipped, so with both absent only the operator
    /// selected by value is written. Each element is written through its ToString followed by a
    /// fixed string.
    /// </summary>
    public void WriteListItems(IList colors, PdfName name, bool value)
    {
        if (colors != null)
        {
            int count = colors.Count;
            for (int i = 0; i < count; i++)
            {
                this.m_stream.WriteString(colors[i].ToString());
                this.m_stream.WriteString(PdfNamedAction.b("", 1));
            }
        }
        if (PdfName.NotEqual(name, null))
        {
            this.m_stream.WriteString(name.ToString());
            this.m_stream.WriteString(PdfNamedAction.b("", 1));
        }
        if (value)
        {
            this.WriteOperator(PdfNamedAction.b("", 1));
            return;
        }
        this.WriteOperator(PdfNamedAction.b("", 1));
    }

    public void WriteString(string name)
    {
        this.WriteNameStroke(new PdfName(name));
    }

    /// <summary>
    /// The name token and a fixed string come before the operator; no null check is done here.
    /// </summary>
    public void WriteNameStroke(PdfName name)
    {
        this.m_stream.WriteString(name.ToString());
        this.m_stream.WriteString(PdfNamedAction.b("", 19));
        this.WriteOperator(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Returns the same PdfStream this writer appends to, so writes made through the returned
    /// object are interleaved with this writer's output.
    /// </summary>
    internal PdfStream GetStream()
    {
        return this.m_stream;
    }

    /// <summary>
    /// Delegates entirely to PdfStream.Reset on the shared stream.
    /// </summary>
    internal void Flush()
    {
        this.m_stream.Reset();
    }

    private void WritePoint(PointF pt)
    {
        this.WritePoint(pt.X, pt.Y);
    }

    /// <summary>
    /// X is formatted as given, while Y is passed through PdfCanvas.btx first; both are followed by
    /// the same fixed string. Every point-taking method in this class goes through here.
    /// </summary>
    private void WritePoint(float X, float Y)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(X));
        this.m_stream.WriteString(PdfNamedAction.b("", 19));
        Y = PdfCanvas.btx(Y);
        this.m_stream.WriteString(PdfNumber.FormatFloat(Y));
        this.m_stream.WriteString(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// PdfString values are written through WritePdfString, and any value type not matched by the
    /// checks below throws ArgumentException.
    /// </summary>
    private void WriteListItem(object value)
    {
        if (value is PdfString)
        {
            this.WritePdfString(value as PdfString);
            return;
        }
        if (value is string)
        {
            this.WriteListItem(value as string);
            return;
        }
        if (value is byte[])
        {
            this.WriteListItem(value as byte[]);
            return;
        }
        throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// The first two characters of one string serve as the opening and closing delimiters, so that
    /// string must have at least two characters. When unicode is true the bytes are written as text
    /// from PdfString.BytesToHex; otherwise the raw bytes go out unchanged.
    /// </summary>
    private void WriteDelimitedBytes(byte[] arr, bool unicode)
    {
        char start = PdfNamedAction.b("", 14)[0];
        char end = PdfNamedAction.b("", 14)[1];
        this.m_stream.WriteChar(start);
        if (unicode)
        {
            this.m_stream.WriteString(PdfString.BytesToHex(arr));
        }
        else
        {
            this.m_stream.WriteBytes(arr);
        }
        this.m_stream.WriteChar(end);
    }

    /// <summary>
    /// The text is written as is between the two delimiters, with no escaping done in this method.
    /// </summary>
    private void WriteDelimitedText(string value, bool unicode)
    {
        char start;
        char end;
        if (unicode)
        {
            start = PdfNamedAction.b("", 19)[0];
            end = PdfNamedAction.b("", 19)[1];
        }
        else
        {
            start = PdfNamedAction.b("", 19)[0];
            end = PdfNamedAction.b("", 19)[1];
        }
        this.m_stream.WriteChar(start);
        this.m_stream.WriteString(value);
        this.m_stream.WriteChar(end);
    }

    /// <summary>
    /// Only the byte array returned by EncryptForDocument(null) is written, so the PdfString's own
    /// conversion decides the exact bytes.
    /// </summary>
    private void WritePdfString(PdfString text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        byte[] data = text.EncryptForDocument(null);
        this.m_stream.WriteBytes(data);
        data = null;
    }

    /// <summary>
    /// Every operator token passes through here and gets the same trailing string, which keeps
    /// consecutive commands from running together.
    /// </summary>
    private void WriteOperator(string op)
    {
        this.m_stream.WriteString(op);
        this.m_stream.WriteString(PdfNamedAction.b("", 7));
    }

    private void CheckBytes(byte[] arr)
    {
        if (arr == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
    }

    /// <summary>
    /// Whitespace-only text passes; only null, which raises ArgumentNullException, and the exact
    /// empty string, which raises ArgumentException, are rejected.
    /// </summary>
    private void CheckText(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (text == string.Empty)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
    }

    private void CheckPdfString(PdfString text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// Reports the current position of the stream's buffer, which grows with each write.
    /// </summary>
    long IStreamSource.__n4e07408562bedb8b60ce05c1()
    {
        return this.m_stream.Buffer().Position;
    }

    /// <summary>
    /// Setting the position is not supported by this writer and always throws.
    /// </summary>
    void IStreamSource.__n4e07408562bedb8b60ce05c1(long value)
    {
        throw new Exception(PdfNamedAction.b("", 10));
    }

    /// <summary>
    /// Returns the buffer's total length, which can differ from the position reported by the
    /// IStreamSource getter.
    /// </summary>
    public long GetLength()
    {
        return this.m_stream.Buffer().Length;
    }

    /// <summary>
    /// This writer has no associated document and reports null for it.
    /// </summary>
    PdfDocumentBase IStreamSource.__nef2d127de37b942baad06145()
    {
        return null;
    }

    /// <summary>
    /// Assigning a document is not supported and always throws.
    /// </summary>
    void IStreamSource.__n4e07408562bedb8b60ce05c1(PdfDocumentBase documentbase)
    {
        throw new Exception(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// Double dispatch: the object is handed this writer so it can write itself through the
    /// callbacks below.
    /// </summary>
    void IStreamSource.__n4e07408562bedb8b60ce05c1(IEnabledState obj)
    {
        obj.__n4e07408562bedb8b60ce05c1(this);
    }

    /// <summary>
    /// Despite its name, this member writes the long as decimal text, for example 42 becomes "42",
    /// and does not move the buffer.
    /// </summary>
    void IStreamSource.Position(long anumber)
    {
        this.m_stream.WriteString(anumber.ToString());
    }

    /// <summary>
    /// The float callback uses PdfNumber.FormatFloat, the same formatting used by the public
    /// numeric methods.
    /// </summary>
    void IStreamSource.__n4e07408562bedb8b60ce05c1(float anumber)
    {
        this.m_stream.WriteString(PdfNumber.FormatFloat(anumber));
    }

    void IStreamSource.__n4e07408562bedb8b60ce05c1(string astring)
    {
        this.m_stream.WriteString(astring);
    }

    /// <summary>
    /// The characters are turned into a string and written as text, not as bytes.
    /// </summary>
    void IStreamSource.__n4e07408562bedb8b60ce05c1(char[] achararray)
    {
        this.m_stream.WriteString(new string(achararray));
    }

    void IStreamSource.__n4e07408562bedb8b60ce05c1(byte[] arr)
    {
        this.m_stream.WriteBytes(arr);
    }

    /// <summary>
    /// Hands this writer to PdfStream.LoadFromDocument, which receives it as its source.
    /// </summary>
    internal void WriteSelf()
    {
        this.m_stream.LoadFromDocument(this);
    }
}
