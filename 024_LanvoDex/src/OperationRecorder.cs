/*
 * Turns drawing, text, colour and marked-content calls into operator text and appends it to the
 * one ContentStream passed to the constructor. Most public methods first write their operands
 * (numbers through NumericPrimitive.FormatFloat, names through ToString, strings through the
 * delimiter helpers), each followed by a separator string from PdfNamedAction.DecodeString. They
 * then call ExecuteOperator, which writes the operator text and a trailing string. Coordinate
 * pairs go through WriteCoordinates, where the second value of every pair is converted by
 * PdfCanvas.ConvertY. The class also implements IPdfStream, so PdfArray, NumericPrimitive and
 * other attached objects write themselves back into the same content stream. Operands must always
 * be emitted before their operator; the order of calls inside each method is the order of the
 * output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.ColorSpace;

/// <summary>
/// Writes content stream operators into a content stream.
/// </summary>
internal class OperationRecorder : IPdfStream
{
    #region fields
    /// <summary>
    /// The single sink for all output. It is set once in the constructor, never reassigned, and
    /// shared by the public writers and the explicit IPdfStream members, so everything lands in one
    /// stream in call order.
    /// </summary>
    private ContentStream m_mainStreamWriter;
    #endregion
    #region ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="OperationRecorder"/> class.
    /// </summary>
    /// <param name="mainStreamWriter">Main content stream.</param>
    public OperationRecorder(ContentStream mainStreamWriter)
    {
        // Rejecting null here is what lets every other member dereference the field without its
        // own check.
        if (mainStreamWriter == null)
        {
            throw new ArgumentNullException("mainStreamWriter");
        }
        this.m_mainStreamWriter = mainStreamWriter;
    }
    #endregion
    #region PublicMethods
    /// <summary>
    /// Writes each operand as raw bytes, each followed by the index-0 separator, then hands the
    /// operator name to ExecuteOperator. With an empty Operands array only the operator and its
    /// trailing string are written.
    /// </summary>
    public void WriteSource(ContentOperation operation)
    {
        string[] operands = operation.Operands;
        for (int i = 0; i < operands.Length; i++)
        {
            m_mainStreamWriter.WriteBytes(ToCharArray(operands[i]));
            m_mainStreamWriter.WriteBytes(ToCharArray(PdfNamedAction.DecodeString("", 0)));
        }
        ExecuteOperator(operation.OperatorName);
    }

    /// <summary>
    /// Converts text to one byte per char by keeping only the low 8 bits, with no encoding step.
    /// For example 'A' (0x0041) becomes 0x41, and U+0141 also becomes 0x41 because the high byte is
    /// dropped. An empty string yields an empty array.
    /// </summary>
    private byte[] ToCharArray(string value)
    {
        char[] chars = value.ToCharArray();

        byte[] bytes = new byte[chars.Length];


        for (int i = 0; i < chars.Length; i++)
        {
            bytes[i] = (byte)(chars[i]);
        }


        return bytes;
    }

    /// <summary>
    /// Writes the transform's ToString text, the index-8 separator and the index-8 operator. Unlike
    /// WriteObjectLine, there is no null check here.
    /// </summary>
    public void WriteObject(ContextTransform transform)
    {
        m_mainStreamWriter.WriteString(transform.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
        ExecuteOperator(PdfNamedAction.DecodeString("", 8));
    }

    public void WriteFontText(PdfFontBase font, string name, float size)
    {
        WriteFontString(font, new PdfName(name), size);
    }

    /// <summary>
    /// Writes the name, a separator, the size formatted by FormatFloat, a second separator and the
    /// operator, in that order. The font argument is only checked for null; nothing from it reaches
    /// the output.
    /// </summary>
    public void WriteFontString(PdfFontBase font, PdfName name, float size)
    {
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        m_mainStreamWriter.WriteString(name.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 1));
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(size));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 1));
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    /// <summary>
    /// Writes the tag and the index-6 string, then runs the index-6 operator, and repeats the same
    /// pair a second time. colorSpace is only null-checked and is not otherwise written.
    /// </summary>
    public void WriteColorSpace(PdfColorSpaces colorSpace, PdfName tag)
    {
        if (colorSpace == null)
        {
            throw new ArgumentNullException("colorSpace");
        }

        m_mainStreamWriter.WriteString(tag.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        ExecuteOperator(PdfNamedAction.DecodeString("", 6));

        m_mainStreamWriter.WriteString(tag.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        ExecuteOperator(PdfNamedAction.DecodeString("", 6));
    }

    /// <summary>
    /// Writes the number and three index-0 strings without calling ExecuteOperator, so no trailing
    /// operator string follows the value.
    /// </summary>
    public void WriteFloat(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 0));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 0));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 0));
    }

    public void WriteNumberLine(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 3));
        ExecuteOperator(PdfNamedAction.DecodeString("", 3));
    }

    public void WriteNumberOperator(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 19));
        ExecuteOperator(PdfNamedAction.DecodeString("", 19));
    }

    public void WriteScalar(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        ExecuteOperator(PdfNamedAction.DecodeString("", 6));
    }

    /// <summary>
    /// The enum is written as its underlying integer in decimal text; for example, a member whose
    /// value is 2 is written as "2".
    /// </summary>
    public void WriteTextRenderingMode(TextRenderingMode value)
    {
        int num = (int)value;
        m_mainStreamWriter.WriteString(num.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 5));
        ExecuteOperator(PdfNamedAction.DecodeString("", 5));
    }

    public void WriteValue(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 10));
        ExecuteOperator(PdfNamedAction.DecodeString("", 10));
    }

    /// <summary>
    /// Produces the same output as WriteValue: the formatted value, the index-10 separator and the
    /// index-10 operator.
    /// </summary>
    internal void WriteCoordinate(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 10));
        ExecuteOperator(PdfNamedAction.DecodeString("", 10));
    }

    public void WriteEndLine()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 15));
    }

    /// <summary>
    /// Emits the point through WriteCoordinates, so its Y passes through PdfCanvas.ConvertY before
    /// the operator is written.
    /// </summary>
    public void WritePoint(PointF point)
    {
        WriteCoordinates(point);
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    public void WritePair(float x, float y)
    {
        WriteCoordinates(x, y);
        ExecuteOperator(PdfNamedAction.DecodeString("", 14));
    }

    public void WritePointLine(PointF point)
    {
        WriteCoordinates(point);
        ExecuteOperator(PdfNamedAction.DecodeString("", 10));
    }

    public void WritePairOperator(float x, float y)
    {
        WriteCoordinates(x, y);
        ExecuteOperator(PdfNamedAction.DecodeString("", 18));
    }

    /// <summary>
    /// Validation runs before anything is written, so a null array throws and leaves the stream
    /// untouched. An empty array is accepted and produces just the two delimiters and the operator.
    /// </summary>
    public void WriteBytesOperator(byte[] data, bool hex)
    {
        CheckBytes(data);
        WriteDelimited(data, hex);
        ExecuteOperator(PdfNamedAction.DecodeString("", 4));
    }

    /// <summary>
    /// CheckString rejects null and empty text before any output, so a failed call writes nothing.
    /// </summary>
    public void WriteStringOperator(string text, bool hex)
    {
        CheckString(text);
        WriteDelimited(text, hex);
        ExecuteOperator(PdfNamedAction.DecodeString("", 8));
    }

    /// <summary>
    /// The PdfString serializes itself to bytes in WritePdfString; this method adds only the
    /// operator after those bytes.
    /// </summary>
    public void WriteData(PdfString text)
    {
        CheckPdfString(text);
        WritePdfString(text);
        ExecuteOperator(PdfNamedAction.DecodeString("", 10));
    }

    /// <summary>
    /// Attach makes the array write itself through this object's IPdfStream members into the same
    /// content stream; the operator is appended only after the array's text.
    /// </summary>
    public void WriteArray(PdfArray array)
    {
        if (array == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));
        }
        array.Attach((IPdfStream)this);
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    public void WriteBytesLine(byte[] data, bool hex)
    {
        CheckBytes(data);
        WriteDelimited(data, hex);
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    public void WriteStringLine(string text, bool hex)
    {
        CheckString(text);
        WriteDelimited(text, hex);
        ExecuteOperator(PdfNamedAction.DecodeString("", 14));
    }

    public void WriteDataLine(PdfString text)
    {
        CheckPdfString(text);
        WritePdfString(text);
        ExecuteOperator(PdfNamedAction.DecodeString("", 18));
    }

    /// <summary>
    /// The order is validate, coordinate pair (with Y converted), delimited data, then operator.
    /// Swapping these steps would put operands after their operator.
    /// </summary>
    public void WriteTextBytes(float x, float y, byte[] data, bool hex)
    {
        CheckBytes(data);
        WriteCoordinates(x, y);
        WriteDelimited(data, hex);
        ExecuteOperator(PdfNamedAction.DecodeString("", 0));
    }

    public void WriteTextString(float x, float y, string text, bool hex)
    {
        CheckString(text);
        WriteCoordinates(x, y);
        WriteDelimited(text, hex);
        ExecuteOperator(PdfNamedAction.DecodeString("", 8));
    }

    public void WriteTextData(float x, float y, PdfString text)
    {
        CheckPdfString(text);
        WriteCoordinates(x, y);
        WritePdfString(text);
        ExecuteOperator(PdfNamedAction.DecodeString("", 19));
    }

    /// <summary>
    /// Writes an opening string, each item, a closing string and the operator. A null list throws
    /// ArgumentNullException, while a null item throws ArgumentException partway through. In that
    /// case whatever came before the bad item is already in the stream.
    /// </summary>
    public void WriteList(IList list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
        foreach (object item in list)
        {
            if (item == null)
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("", 8), PdfNamedAction.DecodeString("", 8));
            }
            // NumericPrimitive items are written as the decimal text of their IntValue, each
            // followed by the index-8 separator.
            if (item is NumericPrimitive)
            {
                int value = (item as NumericPrimitive).IntValue;
                m_mainStreamWriter.WriteString(value.ToString());
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
            }
            else if (item is int)
            {
                m_mainStreamWriter.WriteString(item.ToString());
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
            }
            else
            {
                // Items that are neither NumericPrimitive nor int go to WriteListItem, which
                // accepts PdfString and throws ArgumentException for types it does not match.
                WriteListItem(item);
            }
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
        ExecuteOperator(PdfNamedAction.DecodeString("", 8));
    }

    public void WriteEmptyOperator()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 17));
    }

    public void Document()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 7));
    }

    /// <summary>
    /// Passes the enum's ToString name as the tag, so the output depends on the member name rather
    /// than its numeric value.
    /// </summary>
    public void WriteStructureTag(PdfStructureType type, int id)
    {
        WriteFormatted(type.ToString(), id);
    }

    /// <summary>
    /// Formats the tag and id into the index-5 format string and appends the index-5 string.
    /// ExecuteOperator is not called, so no trailing operator string is written. A null or empty
    /// tag throws before any output.
    /// </summary>
    public void WriteFormatted(string tag, int id)
    {
        if (string.IsNullOrEmpty(tag))
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 5));
        }
        m_mainStreamWriter.WriteString(string.Format(PdfNamedAction.DecodeString("", 5), tag, id));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 5));
    }

    /// <summary>
    /// Null and empty names both throw ArgumentNullException, even though the empty case is not
    /// null. A valid name is written between two index-19 strings and followed by the index-19
    /// operator.
    /// </summary>
    public void WriteNonEmptyString(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 19));
        m_mainStreamWriter.WriteString(name);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 19));
        ExecuteOperator(PdfNamedAction.DecodeString("", 19));
    }

    /// <summary>
    /// PdfName.AreSameName(name, null) serves as the null test; a name that passes is written
    /// followed by a separator and the operator.
    /// </summary>
    public void WriteString(PdfName name)
    {
        if (PdfName.AreSameName(name, null))
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        m_mainStreamWriter.WriteString(name.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
        ExecuteOperator(PdfNamedAction.DecodeString("", 8));
    }

    public void WriteClosePath()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 11));
    }

    /// <summary>
    /// Null or empty text writes nothing at all. Otherwise the two index-14 prefixes and the text
    /// are combined, and the whole string goes through ExecuteOperator so the trailing string
    /// follows it.
    /// </summary>
    public void WriteComment(string text)
    {
        if (text != null && text.Length > 0)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(PdfNamedAction.DecodeString("", 14));
            builder.Append(PdfNamedAction.DecodeString("", 14));
            builder.Append(text);
            ExecuteOperator(builder.ToString());
        }
    }

    public void WritePointCoordinates(PointF point)
    {
        WriteCoordinatePair(point.X, point.Y);
    }

    public void WriteCoordinatePair(float x, float y)
    {
        WriteCoordinates(x, y);
        ExecuteOperator(PdfNamedAction.DecodeString("", 15));
    }

    public void WriteCurveTo(PointF p1, PointF p2, PointF p3)
    {
        WriteCurve(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
    }

    /// <summary>
    /// Writes three coordinate pairs, each with its Y converted by ConvertY, before the single
    /// operator. All six operands therefore precede the operator.
    /// </summary>
    public void WriteCurve(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        WriteCoordinates(x1, y1);
        WriteCoordinates(x2, y2);
        WriteCoordinates(x3, y3);
        ExecuteOperator(PdfNamedAction.DecodeString("", 14));
    }

    public void WriteCurveFlag(PointF p1, PointF p2, bool st)
    {
        WriteBezier(p1.X, p1.Y, p2.X, p2.Y, st);
    }

    /// <summary>
    /// Writes two converted coordinate pairs and then one index-1 operator.
    /// </summary>
    public void WriteBezier(float x1, float y1, float x2, float y2, bool st)
    {
        WriteCoordinates(x1, y1);
        WriteCoordinates(x2, y2);
        if (st)
        {
            ExecuteOperator(PdfNamedAction.DecodeString("", 1));
            return;
        }
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    /// <summary>
    /// Delegates to WriteLineTo with the point's X and Y, so it emits the index-19 operator.
    /// </summary>
    public void WriteMoveTo(PointF point)
    {
        WriteLineTo(point.X, point.Y);
    }

    public void WriteLineTo(float x, float y)
    {
        WriteCoordinates(x, y);
        ExecuteOperator(PdfNamedAction.DecodeString("", 19));
    }

    public void WriteRectangle(RectangleF rectangle)
    {
        WriteRectangleCoords(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Width and height go through the same WriteCoordinates as x and y. That means the height, as
    /// the second value of its pair, is also passed through PdfCanvas.ConvertY.
    /// </summary>
    public void WriteRectangleCoords(float x, float y, float width, float height)
    {
        WriteCoordinates(x, y);
        WriteCoordinates(width, height);
        ExecuteOperator(PdfNamedAction.DecodeString("", 17));
    }

    public void WriteStrokeOperator()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 3));
    }

    public void WriteEndPath()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 4));
    }

    /// <summary>
    /// Writes an index-7 string, a second one only when flag is true, then a final one, giving two
    /// or three strings. No operator terminator follows.
    /// </summary>
    public void WriteBoolOperatorA(bool flag)
    {
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        if (flag)
        {
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
    }

    /// <summary>
    /// Appends the text unchanged and then three index-7 strings, with no ExecuteOperator call.
    /// </summary>
    public void WriteStringBlock(string text)
    {
        m_mainStreamWriter.WriteString(text);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
    }

    public void WriteTextBlock(string text)
    {
        m_mainStreamWriter.WriteString(text);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
    }

    public void WriteCloseOperator()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 2));
    }

    public void WriteBoolOperatorB(bool flag)
    {
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
        if (flag)
        {
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 8));
    }

    public void WriteNoOp()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 0));
    }

    public void WriteBoolOperatorC(bool flag)
    {
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 18));
        if (flag)
        {
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 18));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 18));
    }

    /// <summary>
    /// This is the only flag writer that calls ExecuteOperator first, so the operator and its
    /// trailing string come before the two or three index-7 strings.
    /// </summary>
    public void WriteBoolOperatorD(bool flag)
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 7));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        if (flag)
        {
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
    }

    /// <summary>
    /// Writes four or five index-13 strings (the second only when flag is true) and never calls
    /// ExecuteOperator.
    /// </summary>
    public void WriteBoolOperatorE(bool flag)
    {
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 13));
        if (flag)
        {
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 13));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 13));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 13));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 13));
    }

    public void WriteOperatorTwo()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 2));
    }

    public void WriteOperatorOne()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    public void WriteOperatorSeventeen()
    {
        ExecuteOperator(PdfNamedAction.DecodeString("", 17));
    }

    /// <summary>
    /// Unlike WriteObject, this one throws ArgumentNullException for a null transform before
    /// writing anything.
    /// </summary>
    public void WriteObjectLine(ContextTransform transform)
    {
        if (transform == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));
        }
        m_mainStreamWriter.WriteString(transform.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 1));
        ExecuteOperator(PdfNamedAction.DecodeString("", 1));
    }

    public void WriteScalarLine(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 14));
        ExecuteOperator(PdfNamedAction.DecodeString("", 14));
    }

    /// <summary>
    /// The line cap enum is written as its integer value in decimal, followed by a separator and
    /// the index-2 operator.
    /// </summary>
    public void WriteLineCap(PdfLineCap lineCap)
    {
        int num = (int)lineCap;
        m_mainStreamWriter.WriteString(num.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 2));
        ExecuteOperator(PdfNamedAction.DecodeString("", 2));
    }

    public void WriteLineJoin(PdfLineJoin lineJoin)
    {
        int num = (int)lineJoin;
        m_mainStreamWriter.WriteString(num.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 19));
        ExecuteOperator(PdfNamedAction.DecodeString("", 19));
    }

    public void WriteFloatLine(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
        ExecuteOperator(PdfNamedAction.DecodeString("", 15));
    }

    /// <summary>
    /// Wraps the raw pattern and phase in PdfArray and NumericPrimitive so that both can serialize
    /// themselves through Attach in SetDash.
    /// </summary>
    public void WriteDashPattern(float[] dashPattern, float dashPhase)
    {
        PdfArray dashArray = new PdfArray(dashPattern);
        NumericPrimitive dashPhaseValue = new NumericPrimitive(dashPhase);
        SetDash(dashArray, dashPhaseValue);
    }

    /// <summary>
    /// Output order is the array, the index-10 separator, the phase, another separator, then the
    /// operator. Both Attach calls write back through this object's IPdfStream members.
    /// </summary>
    private void SetDash(PdfArray dashArray, NumericPrimitive dashPhaseValue)
    {
        dashArray.Attach((IPdfStream)this);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 10));
        dashPhaseValue.Attach((IPdfStream)this);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 10));
        ExecuteOperator(PdfNamedAction.DecodeString("", 10));
    }

    /// <summary>
    /// Writes the intent's enum name, not its numeric value, between two index-6 strings, then the
    /// index-6 operator.
    /// </summary>
    public void WriteColorIntent(ColorIntent intent)
    {
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        m_mainStreamWriter.WriteString(intent.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 6));
        ExecuteOperator(PdfNamedAction.DecodeString("", 6));
    }

    /// <summary>
    /// The int is converted to float before formatting, and float holds integers exactly only up to
    /// 2^24. For example, 16777217 becomes 16777216f before FormatFloat sees it.
    /// </summary>
    public void WriteInteger(int value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat((float)value));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 9));
        ExecuteOperator(PdfNamedAction.DecodeString("", 9));
    }

    /// <summary>
    /// Null names and names equal to the empty string both throw ArgumentNullException before any
    /// output.
    /// </summary>
    public void WriteName(PdfName name)
    {
        if (PdfName.AreSameName(name, null) || PdfName.AreEqual(name, string.Empty))
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
        }
        m_mainStreamWriter.WriteString(name.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 19));
        ExecuteOperator(PdfNamedAction.DecodeString("", 19));
    }

    public void WriteNameString(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
        }
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        m_mainStreamWriter.WriteString(name);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 7));
        ExecuteOperator(PdfNamedAction.DecodeString("", 7));
    }

    public void WriteStringObject(string name, bool flag)
    {
        WriteTextObject(new PdfName(name), flag);
    }

    /// <summary>
    /// A null name throws. Otherwise this writes the name, an index-12 string, the suffix and
    /// another index-12 string, and does not call ExecuteOperator.
    /// </summary>
    public void WriteTextObject(PdfName name, bool flag)
    {
        if (PdfName.AreSameName(name, null))
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        }
        string suffix = flag ? PdfNamedAction.DecodeString("", 12) : PdfNamedAction.DecodeString("", 12);
        m_mainStreamWriter.WriteString(name.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 12));
        m_mainStreamWriter.WriteString(suffix);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 12));
    }

    /// <summary>
    /// An empty colour writes nothing. Otherwise the colour formats its own text for the given
    /// space and stroking mode, and one index-14 string follows without an operator call.
    /// </summary>
    public void WriteColorComponents(PdfRGBColor c, PdfColorSpace type, bool isStroking)
    {
        if (!c.IsEmpty)
        {
            m_mainStreamWriter.WriteString(c.FormatColorText(type, isStroking));
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 14));
        }
    }

    public void WriteColorWithFlag(PdfRGBColor c, PdfColorSpace type, bool isStroking, bool overprint)
    {
        if (!c.IsEmpty)
        {
            m_mainStreamWriter.WriteString(c.FormatColorForSpace(type, isStroking));
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 12));
        }
    }

    public void WriteColorWithTwoFlags(PdfRGBColor c, PdfColorSpace type, bool isStroking, bool overprint, bool flag)
    {
        if (!c.IsEmpty)
        {
            m_mainStreamWriter.WriteString(c.FormatColorAsSpace(type, isStroking));
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 0));
        }
    }

    public void WriteColorWithThreeFlags(PdfRGBColor c, PdfColorSpace type, bool isStroking, bool overprint, bool flag, bool secondFlag)
    {
        if (!c.IsEmpty)
        {
            m_mainStreamWriter.WriteString(c.FormatGreenCached(isStroking));
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
        }
    }

    /// <summary>
    /// The operator string is chosen before the switch, and an unsupported type throws inside the
    /// switch before any component is written. RGB writes three components and CMYK writes four,
    /// each followed by the index-15 separator.
    /// </summary>
    public void WriteColorSet(PdfRGBColor c, PdfColorSpace type, bool isStroking)
    {
        string colorOperator = isStroking ? PdfNamedAction.DecodeString("", 15) : PdfNamedAction.DecodeString("", 15);
        switch (type)
        {
            case PdfColorSpace.RGB:
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Red));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Green));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Blue));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                break;
            case PdfColorSpace.CMYK:
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Cyan));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Magenta));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Yellow));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Black));
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 15));
                break;
            // Gray is the only case that writes its single component without a trailing separator
            // before the operator.
            case PdfColorSpace.GrayScale:
                m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(c.Gray));
                break;
            // Any colour space other than RGB, CMYK or GrayScale throws ArgumentException, and no
            // operator is written.
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 15));
        }
        ExecuteOperator(colorOperator);
    }

    /// <summary>
    /// A null list is skipped rather than rejected. Each element's ToString and each name that is
    /// not null are written with an index-2 separator, and the operator is always written, even
    /// when both are absent.
    /// </summary>
    public void WriteListWithName(IList v, PdfName name, bool isStroking)
    {
        if (v != null)
        {
            int count = v.Count;
            for (int i = 0; i < count; i++)
            {
                m_mainStreamWriter.WriteString(v[i].ToString());
                m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 2));
            }
        }
        if (PdfName.AreDifferentNames(name, null))
        {
            m_mainStreamWriter.WriteString(name.ToString());
            m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 2));
        }
        if (isStroking)
        {
            ExecuteOperator(PdfNamedAction.DecodeString("", 2));
            return;
        }
        ExecuteOperator(PdfNamedAction.DecodeString("", 2));
    }

    public void WriteStringLineOp(string name)
    {
        WriteTextLine(new PdfName(name));
    }

    public void WriteTextLine(PdfName name)
    {
        m_mainStreamWriter.WriteString(name.ToString());
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 5));
        ExecuteOperator(PdfNamedAction.DecodeString("", 5));
    }

    /// <summary>
    /// Returns the shared stream itself. Writes made through it skip the separators and terminators
    /// that the methods here add.
    /// </summary>
    internal ContentStream GetWriter()
    {
        return m_mainStreamWriter;
    }

    /// <summary>
    /// Delegates to ContentStream.Reset and writes nothing itself.
    /// </summary>
    internal void Flush()
    {
        m_mainStreamWriter.Reset();
    }
    #endregion

    private void WriteCoordinates(PointF point)
    {
        WriteCoordinates(point.X, point.Y);
    }

    /// <summary>
    /// X is formatted as given, while Y first passes through PdfCanvas.ConvertY. Each value is
    /// followed by the index-1 separator, so callers never add their own separator between pair and
    /// operator.
    /// </summary>
    private void WriteCoordinates(float x, float y)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(x));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 1));
        y = PdfCanvas.ConvertY(y);
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(y));
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 1));
    }

    /// <summary>
    /// Dispatches on the runtime type. PdfString is serialized directly, and any type not matched
    /// throws ArgumentException with the index-8 strings as message and parameter name.
    /// </summary>
    private void WriteListItem(object item)
    {
        if (item is PdfString)
        {
            WritePdfString(item as PdfString);
            return;
        }
        if (item is string)
        {
            WriteListItem((object)(item as string));
            return;
        }
        if (item is byte[])
        {
            WriteListItem((object)(item as byte[]));
            return;
        }
        throw new ArgumentException(PdfNamedAction.DecodeString("", 8), PdfNamedAction.DecodeString("", 8));
    }

    /// <summary>
    /// The delimiters are the first two characters of the index-16 string. With hex set, the bytes
    /// are written as PdfString.BytesToHex text; otherwise they are copied raw.
    /// </summary>
    private void WriteDelimited(byte[] data, bool hex)
    {
        char open;
        char close;
        if (hex)
        {
            open = PdfNamedAction.DecodeString("", 16)[0];
            close = PdfNamedAction.DecodeString("", 16)[1];
        }
        else
        {
            open = PdfNamedAction.DecodeString("", 16)[0];
            close = PdfNamedAction.DecodeString("", 16)[1];
        }
        m_mainStreamWriter.AppendChar(open);
        if (hex)
        {
            m_mainStreamWriter.WriteString(PdfString.BytesToHex(data));
        }
        else
        {
            m_mainStreamWriter.WriteBytes(data);
        }
        m_mainStreamWriter.AppendChar(close);
    }

    /// <summary>
    /// The text is written unchanged between the first two characters of the index-19 string; no
    /// hex conversion is applied to it.
    /// </summary>
    private void WriteDelimited(string text, bool hex)
    {
        char open;
        char close;
        if (hex)
        {
            open = PdfNamedAction.DecodeString("", 19)[0];
            close = PdfNamedAction.DecodeString("", 19)[1];
        }
        else
        {
            open = PdfNamedAction.DecodeString("", 19)[0];
            close = PdfNamedAction.DecodeString("", 19)[1];
        }
        m_mainStreamWriter.AppendChar(open);
        m_mainStreamWriter.WriteString(text);
        m_mainStreamWriter.AppendChar(close);
    }

    /// <summary>
    /// Passing a null document to SerializeFor produces the string's bytes, which are copied into
    /// the stream as they are.
    /// </summary>
    private void WritePdfString(PdfString text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        byte[] data = text.SerializeFor((PdfDocumentBase)null);
        m_mainStreamWriter.WriteBytes(data);
    }

    /// <summary>
    /// Every operator ends here: the operator text followed by the index-4 string. Methods that
    /// write operands must call this last.
    /// </summary>
    internal void ExecuteOperator(string text)
    {
        m_mainStreamWriter.WriteString(text);
        m_mainStreamWriter.WriteString(PdfNamedAction.DecodeString("", 4));
    }

    /// <summary>
    /// Only null is rejected; an empty array passes and yields empty delimited data.
    /// </summary>
    private void CheckBytes(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }
    }

    /// <summary>
    /// Null throws ArgumentNullException and the empty string throws ArgumentException, so only
    /// non-empty text reaches the writers.
    /// </summary>
    private void CheckString(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }
        if (text == string.Empty)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 0), PdfNamedAction.DecodeString("", 0));
        }
    }

    private void CheckPdfString(PdfString text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
    }

    /// <summary>
    /// Reads the position of the content stream's DataStream. Setting it always throws, so attached
    /// objects cannot reposition the output.
    /// </summary>
    long IPdfStream.Position
    {
        get { return m_mainStreamWriter.DataStream.Position; }
        set { throw new Exception(PdfNamedAction.DecodeString("", 12)); }
    }

    public long Length
    {
        get { return m_mainStreamWriter.DataStream.Length; }
    }

    /// <summary>
    /// Reports no owning document. Assigning a document always throws.
    /// </summary>
    PdfDocumentBase IPdfStream.Document
    {
        get { return null; }
        set { throw new Exception(PdfNamedAction.DecodeString("", 6)); }
    }

    /// <summary>
    /// Lets any IStatusHolder write itself into the shared content stream through this recorder.
    /// </summary>
    void IPdfStream.WriteObject(IStatusHolder obj)
    {
        obj.Attach((IPdfStream)this);
    }

    /// <summary>
    /// Appends the decimal text of value to the stream; it does not move the stream's position.
    /// </summary>
    void IPdfStream.Seek(long value)
    {
        m_mainStreamWriter.WriteString(value.ToString());
    }

    void IPdfStream.WriteFloat(float value)
    {
        m_mainStreamWriter.WriteString(NumericPrimitive.FormatFloat(value));
    }

    void IPdfStream.WriteString(string text)
    {
        m_mainStreamWriter.WriteString(text);
    }

    /// <summary>
    /// Builds a string from the array and writes it through WriteString, with no byte conversion
    /// applied here.
    /// </summary>
    void IPdfStream.WriteChars(char[] chars)
    {
        m_mainStreamWriter.WriteString(new string(chars));
    }

    void IPdfStream.WriteBytes(byte[] data)
    {
        m_mainStreamWriter.WriteBytes(data);
    }

    /// <summary>
    /// Passes this recorder to WriteCompressedData as its IPdfStream target.
    /// </summary>
    internal void WriteToWriter()
    {
        m_mainStreamWriter.WriteCompressedData((IPdfStream)this);
    }
}
