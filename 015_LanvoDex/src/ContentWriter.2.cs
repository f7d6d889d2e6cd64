/*
 * Turns path, text, color and state requests into text written to the CMapDataSink given at
 * construction. Most public methods first check their arguments, then write operands such as
 * numbers formatted by PdfNumber.sko, coordinate pairs, delimited strings or names, each followed
 * by a space. Many of them finish with WriteOperatorLine, which writes its text argument and one
 * more space. Text goes to the sink through kpv, while single characters and raw byte arrays go
 * through kpr. The explicit PdfWriter members let PdfArray, PdfNumber and IToggle values write
 * themselves back into the same sink, and they report position and length from sink.kpq().
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex;

internal class ContentWriter : PdfWriter
{
    /// <summary>
    /// The only output target; the constructor rejects null, so every method can use it without
    /// checking.
    /// </summary>
    private CMapDataSink sink;

    /// <summary>
    /// Throws ArgumentNullException for a null stream, so no instance can exist without a sink.
    /// </summary>
    public ContentWriter(CMapDataSink stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        sink = stream;
    }

    /// <summary>
    /// Each operand from source.oah() is written with a trailing space, then source.oai() is passed
    /// as the operator text; an empty operand array writes only the operator text and its space.
    /// </summary>
    public void WriteOperands(IOperandSource source)
    {
        string[] operands = source.oah();
        foreach (string operand in operands)
        {
            sink.kpv(operand);
            sink.kpv(" ");
        }

        WriteOperatorLine(source.oai());
    }

    /// <summary>
    /// A null token fails at ToString; the output is the token text, a newline, then a newline plus
    /// a space from WriteOperatorLine.
    /// </summary>
    public void WriteToken(MatrixWrapper token)
    {
        sink.kpv(token.ToString());
        sink.kpv("\n");
        WriteOperatorLine("\n");
    }

    /// <summary>
    /// Wraps the plain name in a new PdfName and defers to the PdfName overload, so both overloads
    /// produce the same output.
    /// </summary>
    public void SetFont(LanvoDex.Graphics.PdfFontBase font, string name, float size)
    {
        SetFont(font, new PdfName(name), size);
    }

    /// <summary>
    /// Throws for a null font before anything is written; the output is the name, the size
    /// formatted by PdfNumber.sko, and the operator text, each separated by a space.
    /// </summary>
    public void SetFont(LanvoDex.Graphics.PdfFontBase font, PdfName name, float size)
    {
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }

        sink.kpv(name.ToString());
        sink.kpv(" ");
        sink.kpv(PdfNumber.sko(size));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The name, a space and the operator line are written twice in a row, after a null check on
    /// colorSpace.
    /// </summary>
    public void SetColorSpace(LanvoDex.ColorSpace.PdfColorSpaces colorSpace, PdfName name)
    {
        if (colorSpace == null)
        {
            throw new ArgumentNullException("colorSpace");
        }

        sink.kpv(name.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
        sink.kpv(name.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// Unlike its neighbours, this writes the formatted number and three spaces without calling
    /// WriteOperatorLine.
    /// </summary>
    public void WriteNumber(float value)
    {
        sink.kpv(PdfNumber.sko(value));
        sink.kpv(" ");
        sink.kpv(" ");
        sink.kpv(" ");
    }

    /// <summary>
    /// Same shape as WriteNumberOperator, WriteLineWidth, WriteScale and WriteHorizontalScale: the
    /// formatted value, a space, then the operator line.
    /// </summary>
    public void WriteNumberLine(float value)
    {
        sink.kpv(PdfNumber.sko(value));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteNumberOperator(float value)
    {
        sink.kpv(PdfNumber.sko(value));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteLineWidth(float width)
    {
        sink.kpv(PdfNumber.sko(width));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The enum is cast to int, so its underlying number is written; a mode whose value is 2 writes
    /// "2".
    /// </summary>
    public void SetTextRenderingMode(LanvoDex.Graphics.TextRenderingMode mode)
    {
        sink.kpv(((int)mode).ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteScale(float value)
    {
        sink.kpv(PdfNumber.sko(value));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    internal void WriteHorizontalScale(float value)
    {
        sink.kpv(PdfNumber.sko(value));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteOperator()
    {
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// WritePoint routes the point through WriteCoordinates, so y passes through PdfCanvas.ajne
    /// while x is written unchanged.
    /// </summary>
    public void MoveTo(System.Drawing.PointF point)
    {
        WritePoint(point);
        WriteOperatorLine(" ");
    }

    public void MoveToXY(float x, float y)
    {
        WriteCoordinates(x, y);
        WriteOperatorLine(" ");
    }

    public void LineTo(System.Drawing.PointF point)
    {
        WritePoint(point);
        WriteOperatorLine(" ");
    }

    public void LineToXY(float x, float y)
    {
        WriteCoordinates(x, y);
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// CheckBytes rejects only null, so an empty array writes "()" or "&lt;&gt;"; hex selects angle
    /// brackets with hex text, otherwise parentheses around the raw bytes.
    /// </summary>
    public void WriteBytes(byte[] data, bool hex)
    {
        CheckBytes(data);
        WriteDelimitedBytes(data, hex);
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// CheckText rejects both null and empty text, so unlike WriteBytes there is no empty delimited
    /// output here.
    /// </summary>
    public void WriteText(string text, bool hex)
    {
        CheckText(text);
        WriteDelimitedText(text, hex);
        WriteOperatorLine(" ");
    }

    public void WriteStringObject(PdfString value)
    {
        CheckString(value);
        WritePdfString(value);
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The array writes itself by calling back into this writer's explicit PdfWriter members, so
    /// its text reaches the same sink before the operator line.
    /// </summary>
    public void WriteArray(PdfArray pattern)
    {
        if (pattern == null)
        {
            throw new ArgumentNullException("pattern");
        }

        pattern.__n5feceb66ffc86f38d952786c(this);
        WriteOperatorLine(" ");
    }

    public void WriteHexBytes(byte[] data, bool hex)
    {
        CheckBytes(data);
        WriteDelimitedBytes(data, hex);
        WriteOperatorLine(" ");
    }

    public void WriteHexText(string text, bool hex)
    {
        CheckText(text);
        WriteDelimitedText(text, hex);
        WriteOperatorLine(" ");
    }

    public void WriteStringOperator(PdfString value)
    {
        CheckString(value);
        WritePdfString(value);
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The coordinates are written before the delimited data, so the output reads x, y, string,
    /// operator.
    /// </summary>
    public void WriteBytesOperator(float x, float y, byte[] data, bool hex)
    {
        CheckBytes(data);
        WriteCoordinates(x, y);
        WriteDelimitedBytes(data, hex);
        WriteOperatorLine(" ");
    }

    public void WriteTextOperator(float x, float y, string text, bool hex)
    {
        CheckText(text);
        WriteCoordinates(x, y);
        WriteDelimitedText(text, hex);
        WriteOperatorLine(" ");
    }

    public void WriteStringAt(float x, float y, PdfString value)
    {
        CheckString(value);
        WriteCoordinates(x, y);
        WritePdfString(value);
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// A null list skips the body and reaches the throw at the end; otherwise the list is written
    /// between single spaces and then ended with the operator line.
    /// </summary>
    public void WriteList(IList data)
    {
        object current = null;
        if (data != null)
        {
            sink.kpv(" ");
            foreach (object item in data)
            {
                current = item;
                // Boxed ints are written as decimal text; the nullable cast only gives ToString
                // the value already known to be an int.
                if (current is int)
                {
                    sink.kpv((current as int?).ToString());
                    sink.kpv(" ");
                    continue;
                }

                if (current is PdfNumber)
                {
                    // PdfNumber items are converted with sko() to an int before printing, so only
                    // the integer that sko() returns is written.
                    int number = (current as PdfNumber).sko();
                    sink.kpv(number.ToString());
                    sink.kpv(" ");
                    continue;
                }

                // Any other item must be a string, PdfString or byte[]; otherwise WriteObject
                // throws, and the items before it have already been written to the sink.
                WriteObject(current);
            }

            sink.kpv(" ");
            WriteOperatorLine(" ");
            return;
        }

        throw new ArgumentNullException("data");
    }

    public void WriteSave()
    {
        WriteOperatorLine(" ");
    }

    public void WriteRestore()
    {
        WriteOperatorLine(" ");
    }

    public void WriteNamedText(string text)
    {
        // Empty text is rejected with ArgumentNullException as well as null text.
        if (text == null || (text == string.Empty))
        {
            throw new ArgumentNullException("text");
        }

        sink.kpv(" ");
        sink.kpv(text);
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteName(PdfName name)
    {
        // Throws when PdfName.__nef2d127de37b942baad06145 with null returns true, before anything
        // is written.
        if (PdfName.__nef2d127de37b942baad06145(name, null))
        {
            throw new ArgumentNullException("text");
        }

        sink.kpv(name.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteClosePath()
    {
        WriteOperatorLine(" ");
    }

    public void WriteTextSequence(string text)
    {
        // Null or empty text writes nothing at all; for "ab" the built text "(#20ab" is passed as
        // operator text, so "(#20ab " is written.
        if (text != null && (text.Length > 0))
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("(");
            stringBuilder.Append("#20");
            stringBuilder.Append(text);
            WriteOperatorLine(stringBuilder.ToString());
        }
    }

    public void WriteCurvePoint(PointF point)
    {
        WriteCurveXY(point.X, point.Y);
    }

    public void WriteCurveXY(float x, float y)
    {
        WriteCoordinates(x, y);
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The three points become six coordinate numbers followed by a single operator line.
    /// </summary>
    public void WriteCurve(PointF control1, PointF control2, PointF end)
    {
        WriteCurveCoordinates(control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
    }

    public void WriteCurveCoordinates(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        WriteCoordinates(x1, y1);
        WriteCoordinates(x2, y2);
        WriteCoordinates(x3, y3);
        WriteOperatorLine(" ");
    }

    public void WriteArc(PointF control, PointF end, bool useStart)
    {
        WriteArcCoordinates(control.X, control.Y, end.X, end.Y, useStart);
    }

    /// <summary>
    /// Two coordinate pairs are written first; useStart then decides which WriteOperatorLine call
    /// ends the arc.
    /// </summary>
    public void WriteArcCoordinates(float x1, float y1, float x2, float y2, bool useStart)
    {
        WriteCoordinates(x1, y1);
        WriteCoordinates(x2, y2);
        if (useStart)
        {
            WriteOperatorLine(" ");
            return;
        }

        WriteOperatorLine(" ");
    }

    public void AppendPoint(PointF point)
    {
        AppendXY(point.X, point.Y);
    }

    public void AppendXY(float x, float y)
    {
        WriteCoordinates(x, y);
        WriteOperatorLine(" ");
    }

    public void WriteRectangle(RectangleF rectangle)
    {
        WriteRectangleCoordinates(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Width and height also go through WriteCoordinates, so height is passed through
    /// PdfCanvas.ajne just like a y coordinate.
    /// </summary>
    public void WriteRectangleCoordinates(float x, float y, float width, float height)
    {
        WriteCoordinates(x, y);
        WriteCoordinates(width, height);
        WriteOperatorLine(" ");
    }

    public void WriteStroke()
    {
        WriteOperatorLine(" ");
    }

    public void WriteFill()
    {
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// Writes straight to the sink without WriteOperatorLine; a true flag adds one extra write
    /// between the first and last.
    /// </summary>
    public void WriteClip(bool flag)
    {
        sink.kpv(" ");
        if (flag)
        {
            sink.kpv(" ");
        }

        sink.kpv(" ");
    }

    public void WriteEndPath()
    {
        WriteOperatorLine(" ");
    }

    public void WriteEvenOddClip(bool flag)
    {
        sink.kpv(" ");
        if (flag)
        {
            sink.kpv(" ");
        }

        sink.kpv(" ");
    }

    public void WriteCloseFill()
    {
        WriteOperatorLine(" ");
    }

    public void WriteFillStroke(bool flag)
    {
        sink.kpv(" ");
        if (flag)
        {
            sink.kpv(" ");
        }

        sink.kpv(" ");
    }

    /// <summary>
    /// Unlike the clip methods, the operator line is written first and the flag-dependent writes
    /// follow it.
    /// </summary>
    public void WriteDashPattern(bool flag)
    {
        WriteOperatorLine(" ");
        sink.kpv(" ");
        if (flag)
        {
            sink.kpv(" ");
        }

        sink.kpv(" ");
    }

    /// <summary>
    /// Same flag pattern as WriteClip, followed by two more direct writes.
    /// </summary>
    public void WriteClipPath(bool flag)
    {
        sink.kpv(" ");
        if (flag)
        {
            sink.kpv(" ");
        }

        sink.kpv(" ");
        sink.kpv(" ");
        sink.kpv(" ");
    }

    public void WriteNewLine()
    {
        WriteOperatorLine(" ");
    }

    public void WriteBeginText()
    {
        WriteOperatorLine(" ");
    }

    public void WriteEndText()
    {
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The null check runs before any output, so a null image writes nothing.
    /// </summary>
    public void WriteTokenOperator(MatrixWrapper image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }

        sink.kpv(image.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteLeading(float leading)
    {
        sink.kpv(PdfNumber.sko(leading));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void SetLineCap(LanvoDex.Graphics.PdfLineCap lineCap)
    {
        sink.kpv(((int)lineCap).ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void SetLineJoin(LanvoDex.Graphics.PdfLineJoin lineJoin)
    {
        sink.kpv(((int)lineJoin).ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteCharacterSpacing(float spacing)
    {
        sink.kpv(PdfNumber.sko(spacing));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// The float array and phase are wrapped as PdfArray and PdfNumber so both can write themselves
    /// through this writer.
    /// </summary>
    public void WriteDashArray(float[] pattern, float phase)
    {
        PdfArray patternArray = new PdfArray(pattern);
        PdfNumber phaseNumber = new PdfNumber(phase);
        WriteDashArray(patternArray, phaseNumber);
    }

    private void WriteDashArray(PdfArray pattern, PdfNumber phase)
    {
        pattern.__n5feceb66ffc86f38d952786c(this);
        sink.kpv(" ");
        // PdfNumber.sko(this) writes the phase back through this writer's explicit members, so it
        // lands between the array text and the operator line.
        phase.sko(this);
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void SetColorIntent(LanvoDex.Graphics.ColorIntent intent)
    {
        sink.kpv("/");
        // The enum member name follows the slash; a member named X writes "/X".
        sink.kpv(intent.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteInteger(int value)
    {
        sink.kpv(PdfNumber.sko(value));
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteNameValue(PdfName name)
    {
        // Rejects a name that PdfName.__nef2d127de37b942baad06145 reports as matching null or
        // string.Empty.
        if (PdfName.__nef2d127de37b942baad06145(name, null) || PdfName.__nef2d127de37b942baad06145(name, string.Empty))
        {
            throw new ArgumentNullException("name");
        }

        sink.kpv(name.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteStringValue(string name)
    {
        if (name == null || (name == string.Empty))
        {
            throw new ArgumentNullException("name");
        }

        sink.kpv(" ");
        sink.kpv(name);
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    public void WriteNamedString(string name, bool stroke)
    {
        WriteNameOperator(new PdfName(name), stroke);
    }

    public void WriteNameOperator(PdfName name, bool stroke)
    {
        // The operator text is chosen before the null check, but nothing is written when the name
        // is rejected.
        string operatorText = (!stroke) ? " " : " ";
        if (PdfName.__nef2d127de37b942baad06145(name, null))
        {
            throw new ArgumentNullException("name");
        }

        sink.kpv(name.ToString());
        sink.kpv(" ");
        sink.kpv(operatorText);
        sink.kpv(" ");
    }

    public void WriteColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke)
    {
        // An empty color writes nothing; otherwise ajlu builds the text from the color space and
        // stroke flag.
        if (!color.IsEmpty)
        {
            sink.kpv(color.ajlu(colorSpace, stroke));
            sink.kpv(" ");
        }
    }

    public void WriteColorFill(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke, bool check)
    {
        if (!color.IsEmpty)
        {
            // Same empty-color rule as WriteColor, but ajlk builds the text.
            sink.kpv(color.ajlk(colorSpace, stroke));
            sink.kpv(" ");
        }
    }

    public void WriteColorStroke(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke, bool check, bool iccBased)
    {
        if (!color.IsEmpty)
        {
            // Same empty-color rule, with the text built by ajls.
            sink.kpv(color.ajls(colorSpace, stroke));
            sink.kpv(" ");
        }
    }

    public void WriteColorOperator(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke, bool check, bool iccBased, bool indexed)
    {
        if (!color.IsEmpty)
        {
            // Only the stroke flag is passed to ajlt, so colorSpace does not affect this output.
            sink.kpv(color.ajlt(stroke));
            sink.kpv(" ");
        }
    }

    public void WriteColorSpace(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke)
    {
        string text = stroke ? " " : " ";
        // RGB writes three components and CMYK writes four, each followed by a space. Any other
        // space throws before anything is written.
        switch (colorSpace)
        {
            case LanvoDex.Graphics.PdfColorSpace.RGB:
                sink.kpv(PdfNumber.sko(color.Red));
                sink.kpv(" ");
                sink.kpv(PdfNumber.sko(color.Green));
                sink.kpv(" ");
                sink.kpv(PdfNumber.sko(color.Blue));
                sink.kpv(" ");
                break;
            case LanvoDex.Graphics.PdfColorSpace.CMYK:
                sink.kpv(PdfNumber.sko(color.C));
                sink.kpv(" ");
                sink.kpv(PdfNumber.sko(color.M));
                sink.kpv(" ");
                sink.kpv(PdfNumber.sko(color.Y));
                sink.kpv(" ");
                sink.kpv(PdfNumber.sko(color.K));
                sink.kpv(" ");
                break;
            case LanvoDex.Graphics.PdfColorSpace.GrayScale:
                // Gray gets no trailing space of its own, so the operator text follows it
                // directly.
                sink.kpv(PdfNumber.sko(color.Gray));
                break;
            default:
                throw new ArgumentException("color");
        }

        WriteOperatorLine(text);
    }

    public void WriteNamedList(IList list, PdfName name, bool stroke)
    {
        if (list != null)
        {
            // A null list is allowed here and simply skipped, unlike WriteList; each item is
            // written by ToString, so a null item throws partway through.
            for (int i = 0; i < list.Count; i++)
            {
                sink.kpv(list[i].ToString());
                sink.kpv(" ");
            }
        }

        // The name is written only when PdfName.__n4b227777d4dd1fc61c6f884f with null returns
        // true.
        if (PdfName.__n4b227777d4dd1fc61c6f884f(name, null))
        {
            sink.kpv(name.ToString());
            sink.kpv(" ");
        }

        if (stroke)
        {
            WriteOperatorLine(" ");
        }
        else
        {
            WriteOperatorLine(" ");
        }
    }

    /// <summary>
    /// Wraps the string in a new PdfName, so the output is the name, a space, then the operator
    /// line.
    /// </summary>
    public void WriteRawText(string name)
    {
        WriteNameOperand(new PdfName(name));
    }

    public void WriteNameOperand(PdfName name)
    {
        sink.kpv(name.ToString());
        sink.kpv(" ");
        WriteOperatorLine(" ");
    }

    /// <summary>
    /// Returns the same sink instance, so writes made through it mix with this writer's output.
    /// </summary>
    internal CMapDataSink GetWriter()
    {
        return sink;
    }

    /// <summary>
    /// Passes the flush request on to sink.kpy().
    /// </summary>
    internal void Flush()
    {
        sink.kpy();
    }

    private void WritePoint(PointF point)
    {
        WriteCoordinates(point.X, point.Y);
    }

    private void WriteCoordinates(float x, float y)
    {
        sink.kpv(PdfNumber.sko(x));
        sink.kpv(" ");
        // Assigning to y changes only the local copy; the value returned by PdfCanvas.ajne is what
        // gets formatted.
        sink.kpv(PdfNumber.sko(y = LanvoDex.Graphics.PdfCanvas.ajne(y)));
        sink.kpv(" ");
    }

    /// <summary>
    /// Strings and byte arrays are written in parenthesis form, never hex; any other type throws
    /// ArgumentException.
    /// </summary>
    private void WriteObject(object data)
    {
        if (data is string)
        {
            WriteDelimitedText(data as string, false);
            return;
        }

        if (data is PdfString)
        {
            WritePdfString(data as PdfString);
            return;
        }

        if (data is byte[])
        {
            WriteDelimitedBytes(data as byte[], false);
            return;
        }

        throw new ArgumentException("data", "data");
    }

    private void WriteDelimitedBytes(byte[] data, bool hex)
    {
        char open;
        char close;
        if (hex)
        {
            open = '<';
            close = '>';
        }
        else
        {
            open = '(';
            close = ')';
        }

        sink.kpr(open);
        // In hex mode PdfString.ToHexString turns the bytes into text; otherwise the raw bytes go
        // through kpr, with no escaping done in this method.
        if (hex)
        {
            sink.kpv(PdfString.ToHexString(data));
        }
        else
        {
            sink.kpr(data);
        }

        sink.kpr(close);
    }

    private void WriteDelimitedText(string text, bool hex)
    {
        char open;
        char close;
        if (hex)
        {
            open = '<';
            close = '>';
        }
        else
        {
            open = '(';
            close = ')';
        }

        sink.kpr(open);
        // The text is written unchanged in both modes, so in hex mode the caller must supply hex
        // digits already.
        sink.kpv(text);
        sink.kpr(close);
    }

    private void WritePdfString(PdfString value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("data");
        }

        // The bytes from ToEncryptedBytes(null) are written raw, with no delimiters added here.
        byte[] bytes = value.ToEncryptedBytes(null);
        sink.kpr(bytes);
    }

    private void WriteOperatorLine(string text)
    {
        // Every operator line is its text followed by one space, so consecutive operators stay
        // separated.
        sink.kpv(text);
        sink.kpv(" ");
    }

    private void CheckBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
    }

    /// <summary>
    /// Null gives ArgumentNullException and empty text gives ArgumentException, so callers can tell
    /// the two cases apart.
    /// </summary>
    private void CheckText(string data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        if (data == string.Empty)
        {
            throw new ArgumentException("data", "data");
        }
    }

    private void CheckString(PdfString value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
    }

    long PdfWriter.__n4e07408562bedb8b60ce05c1()
    {
        // The position comes from the object returned by sink.kpq(), so it reflects everything
        // written so far.
        return sink.kpq().Position;
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(long position)
    {
        // Setting the position always throws.
        throw new Exception();
    }

    public long Length()
    {
        // The length is read from the same sink.kpq() object as the position.
        return sink.kpq().Length;
    }

    PdfDocumentBase PdfWriter.__nef2d127de37b942baad06145()
    {
        // Always returns null, because this writer holds no document.
        return null;
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(PdfDocumentBase document)
    {
        // Assigning a document always throws.
        throw new Exception();
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(IToggle primitive)
    {
        // The primitive writes itself by calling back into this writer.
        primitive.__n4e07408562bedb8b60ce05c1(this);
    }

    void PdfWriter.__n4b227777d4dd1fc61c6f884f(long value)
    {
        // Longs are written as plain decimal text with no trailing space.
        sink.kpv(value.ToString());
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(float value)
    {
        // Floats use PdfNumber.sko, the same formatting as the public number methods.
        sink.kpv(PdfNumber.sko(value));
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(string text)
    {
        sink.kpv(text);
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(char[] text)
    {
        // The characters are turned into a string so they go through the same kpv path as text.
        sink.kpv(new string(text));
    }

    void PdfWriter.__n4e07408562bedb8b60ce05c1(byte[] data)
    {
        // Raw bytes are passed straight to kpr without delimiters.
        sink.kpr(data);
    }
}
