/*
 * Builds the text of a PDF content stream by appending operands and operators to one PdfStream.
 * Most public methods follow the same pattern: write the operands, each followed by a token from
 * PdfNamedAction.b, then call AppendOperator, which writes the operator and a trailing token.
 * Coordinates go through WritePoint, which passes each y value through PdfCanvas.UpdateY first.
 * Output is written straight to m_stream in call order, so the order of calls is the order of the
 * output. The class also implements IPdfWriter, so PdfArray, PdfNumber and PdfObject2 values can
 * Save themselves into the same stream in the middle of an operator's operands.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal class PdfContentWriter : IPdfWriter
{
	/// <summary>
	/// The only destination for output. It is set once in the constructor, returned by GetBuffer,
	/// passed to ResetStream by Flush, and read for Length and Position.
	/// </summary>
	private PdfStream m_stream;

	public PdfContentWriter(PdfStream stream)
	{
		// Rejecting null here lets every other member use m_stream without checking it.
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		m_stream = stream;
	}

	public long Length
	{
		// The length is read from m_stream's data stream each time; this class keeps no count of
		// its own.
		get { return m_stream.GetDataStream().Length; }
	}

	long IPdfWriter.Position
	{
		get { return m_stream.GetDataStream().Position; }
		set { throw new Exception(PdfNamedAction.b("", 3)); }
	}

	PdfDocumentBase IPdfWriter.Document
	{
		get { return null; }
		set { throw new Exception(PdfNamedAction.b("", 12)); }
	}

	/// <summary>
	/// Operands are written first, each converted by ToAsciiBytes and followed by a token, and the
	/// operator comes last through WriteObject. For example, operands "1" and "2" give 1, token, 2,
	/// token, then the operator text.
	/// </summary>
	public void WriteTextBlock(ContentOperator contentOperator)
	{
		string[] operands = contentOperator.GetOperands();
		for (int i = 0; i < operands.Length; i++)
		{
			m_stream.AppendBytes(ToAsciiBytes(operands[i]));
			m_stream.AppendBytes(ToAsciiBytes(PdfNamedAction.b("", 5)));
		}
		WriteObject(contentOperator.GetOperator());
	}

	/// <summary>
	/// Each char is cast to a byte, which keeps only its low 8 bits. 'A' (65) stays 65, and U+0141
	/// (321) also becomes 65 because 321 − 256 = 65. The output always has one byte per char, and
	/// an empty string gives an empty array.
	/// </summary>
	private byte[] ToAsciiBytes(string text)
	{
		char[] chars = text.ToCharArray();
		byte[] bytes = new byte[chars.Length];
		for (int i = 0; i < chars.Length; i++)
		{
			bytes[i] = (byte)chars[i];
		}
		return bytes;
	}

	/// <summary>
	/// The state's ToString is written, then a token, then the operator through AppendOperator.
	/// There is no null check, so a null state throws NullReferenceException at ToString.
	/// </summary>
	public void WriteObject(ExportState state)
	{
		m_stream.AppendText(state.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 2));
		AppendOperator(PdfNamedAction.b("", 2));
	}

	public void SetFont(PdfFontBase font, string name, float size)
	{
		// The string overload wraps the name in a PdfName2 and delegates, so both overloads
		// produce the same output.
		SetFont(font, new PdfName2(name), size);
	}

	public void SetFont(PdfFontBase font, PdfName2 name, float size)
	{
		// The font is only checked for null; only the name and the size are written.
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 9));
		m_stream.AppendText(PdfNumber.FloatToString(size));
		m_stream.AppendText(PdfNamedAction.b("", 9));
		AppendOperator(PdfNamedAction.b("", 9));
	}

	public void SetColorSpace(PdfColorSpaces colorSpace, PdfName2 name)
	{
		// Only colorSpace is checked. A null name throws NullReferenceException at ToString after
		// the check has passed.
		if (colorSpace == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 8));
		AppendOperator(PdfNamedAction.b("", 8));
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 8));
		AppendOperator(PdfNamedAction.b("", 8));
	}

	public void SetLineWidth(float width)
	{
		// The width is followed by three appended tokens instead of a call to AppendOperator.
		m_stream.AppendText(PdfNumber.FloatToString(width));
		m_stream.AppendText(PdfNamedAction.b("", 0));
		m_stream.AppendText(PdfNamedAction.b("", 0));
		m_stream.AppendText(PdfNamedAction.b("", 0));
	}

	public void SetMiterLimit(float limit)
	{
		m_stream.AppendText(PdfNumber.FloatToString(limit));
		m_stream.AppendText(PdfNamedAction.b("", 10));
		AppendOperator(PdfNamedAction.b("", 10));
	}

	public void WriteNumber(float value)
	{
		// The value is formatted with PdfNumber.FloatToString, the same formatting the other float
		// operands use.
		m_stream.AppendText(PdfNumber.FloatToString(value));
		m_stream.AppendText(PdfNamedAction.b("", 1));
		AppendOperator(PdfNamedAction.b("", 1));
	}

	public void SetFlatness(float flatness)
	{
		m_stream.AppendText(PdfNumber.FloatToString(flatness));
		m_stream.AppendText(PdfNamedAction.b("", 11));
		AppendOperator(PdfNamedAction.b("", 11));
	}

	public void SetTextRenderingMode(TextRenderingMode mode)
	{
		// The enum is written as its integer value, so a mode whose value is 2 writes "2".
		m_stream.AppendText(((int)mode).ToString());
		m_stream.AppendText(PdfNamedAction.b("", 14));
		AppendOperator(PdfNamedAction.b("", 14));
	}

	public void SetWordSpacing(float spacing)
	{
		m_stream.AppendText(PdfNumber.FloatToString(spacing));
		m_stream.AppendText(PdfNamedAction.b("", 18));
		AppendOperator(PdfNamedAction.b("", 18));
	}

	internal void SetCharacterSpacing(float spacing)
	{
		m_stream.AppendText(PdfNumber.FloatToString(spacing));
		m_stream.AppendText(PdfNamedAction.b("", 3));
		AppendOperator(PdfNamedAction.b("", 3));
	}

	public void CloseSubpath()
	{
		AppendOperator(PdfNamedAction.b("", 3));
	}

	/// <summary>
	/// The PointF overloads unpack the point through WritePoint(PointF), so y is adjusted by
	/// PdfCanvas.UpdateY the same way as in the float overloads.
	/// </summary>
	public void LineTo(PointF point)
	{
		WritePoint(point);
		AppendOperator(PdfNamedAction.b("", 6));
	}

	public void LineTo(float x, float y)
	{
		WritePoint(x, y);
		AppendOperator(PdfNamedAction.b("", 8));
	}

	public void MoveTo(PointF point)
	{
		WritePoint(point);
		AppendOperator(PdfNamedAction.b("", 5));
	}

	public void MoveTo(float x, float y)
	{
		WritePoint(x, y);
		AppendOperator(PdfNamedAction.b("", 13));
	}

	public void WriteStream2(byte[] data, bool hex)
	{
		// Validation runs before anything is written, so null data throws and leaves the stream
		// unchanged. An empty array is allowed and writes only the two delimiters.
		ValidateBytes(data);
		WriteBytes(data, hex);
		AppendOperator(PdfNamedAction.b("", 19));
	}

	public void WriteStream(string text, bool hex)
	{
		// ValidateString rejects both null and empty text, so, unlike the byte overloads, an empty
		// string throws.
		ValidateString(text);
		WriteText(text, hex);
		AppendOperator(PdfNamedAction.b("", 0));
	}

	public void WriteReference2(PdfString text)
	{
		// The PdfString writes its own encoded bytes through WritePdfString; this method adds only
		// the operator.
		ValidatePdfString(text);
		WritePdfString(text);
		AppendOperator(PdfNamedAction.b("", 10));
	}

	public void WriteArray(PdfArray array)
	{
		if (array == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		// The array writes itself through this writer's IPdfWriter.Write methods into the same
		// m_stream, so its contents come before the operator.
		array.Save(this);
		AppendOperator(PdfNamedAction.b("", 2));
	}

	public void WriteStream(byte[] data, bool hex)
	{
		ValidateBytes(data);
		WriteBytes(data, hex);
		AppendOperator(PdfNamedAction.b("", 11));
	}

	public void WriteStream2(string text, bool hex)
	{
		ValidateString(text);
		WriteText(text, hex);
		AppendOperator(PdfNamedAction.b("", 1));
	}

	public void WriteReference3(PdfString text)
	{
		ValidatePdfString(text);
		WritePdfString(text);
		AppendOperator(PdfNamedAction.b("", 9));
	}

	/// <summary>
	/// The positioned overloads validate first, then write the point, then the data, then the
	/// operator.
	/// </summary>
	public void WriteStream(float x, float y, byte[] data, bool hex)
	{
		ValidateBytes(data);
		WritePoint(x, y);
		WriteBytes(data, hex);
		AppendOperator(PdfNamedAction.b("", 13));
	}

	public void WriteStream(float x, float y, string text, bool hex)
	{
		ValidateString(text);
		WritePoint(x, y);
		WriteText(text, hex);
		AppendOperator(PdfNamedAction.b("", 17));
	}

	public void WriteReference(float x, float y, PdfString text)
	{
		ValidatePdfString(text);
		WritePoint(x, y);
		WritePdfString(text);
		AppendOperator(PdfNamedAction.b("", 1));
	}

	/// <summary>
	/// Output is an opening token, then each item, then a closing token, then the operator.
	/// </summary>
	public void WriteList(IList items)
	{
		if (items == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		m_stream.AppendText(PdfNamedAction.b("", 4));
		foreach (object item in items)
		{
			// A null item throws partway through, after the opening token and any earlier items
			// have already been appended.
			if (item == null)
			{
				throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
			}
			// PdfNumber items are written as their GetIntValue result, and boxed ints with
			// ToString. Each is followed by a token, while items passed to WriteItem get no token
			// from this loop.
			if (item is PdfNumber)
			{
				m_stream.AppendText((item as PdfNumber).GetIntValue().ToString());
				m_stream.AppendText(PdfNamedAction.b("", 4));
			}
			else if (item is int)
			{
				m_stream.AppendText(item.ToString());
				m_stream.AppendText(PdfNamedAction.b("", 4));
			}
			else
			{
				WriteItem(item);
			}
		}
		m_stream.AppendText(PdfNamedAction.b("", 4));
		AppendOperator(PdfNamedAction.b("", 4));
	}

	public void StrokePath()
	{
		AppendOperator(PdfNamedAction.b("", 8));
	}

	public void FillPath()
	{
		AppendOperator(PdfNamedAction.b("", 15));
	}

	public void WriteTag(PdfStructureType type, int id)
	{
		// The structure type is written by its enum name, which WriteFormatted then requires to be
		// non-empty.
		WriteFormatted(type.ToString(), id);
	}

	public void WriteFormatted(string tag, int id)
	{
		if (string.IsNullOrEmpty(tag))
		{
			throw new ArgumentException(PdfNamedAction.b("", 10));
		}
		// The tag and the id fill the placeholders of the format string. A token follows, but
		// there is no AppendOperator call.
		m_stream.AppendText(string.Format(PdfNamedAction.b("", 10), tag, id));
		m_stream.AppendText(PdfNamedAction.b("", 10));
	}

	public void WriteOperator(string name)
	{
		// An empty name throws ArgumentNullException as well, not only a null one.
		if (name == null || name == string.Empty)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		m_stream.AppendText(PdfNamedAction.b("", 3));
		m_stream.AppendText(name);
		m_stream.AppendText(PdfNamedAction.b("", 3));
		AppendOperator(PdfNamedAction.b("", 3));
	}

	public void WriteString2(PdfName2 name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 1));
		AppendOperator(PdfNamedAction.b("", 1));
	}

	public void BeginText()
	{
		AppendOperator(PdfNamedAction.b("", 18));
	}

	public void WriteLiteral(string text)
	{
		// Null or empty text returns silently and writes nothing. Otherwise two tokens are placed
		// before the text, and the result goes through AppendOperator, so it also gets the
		// trailing token.
		if (text == null || text.Length <= 0)
		{
			return;
		}
		StringBuilder builder = new StringBuilder();
		builder.Append(PdfNamedAction.b("", 19));
		builder.Append(PdfNamedAction.b("", 19));
		builder.Append(text);
		AppendOperator(builder.ToString());
	}

	public void WritePoint2(PointF point)
	{
		WritePoint2(point.X, point.Y);
	}

	public void WritePoint2(float x, float y)
	{
		WritePoint(x, y);
		AppendOperator(PdfNamedAction.b("", 2));
	}

	public void WriteCurve(PointF controlPoint1, PointF controlPoint2, PointF endPoint)
	{
		WriteCurve(controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y);
	}

	/// <summary>
	/// Each of the three points goes through WritePoint, so all three y values are adjusted by
	/// UpdateY before the operator.
	/// </summary>
	public void WriteCurve(float x1, float y1, float x2, float y2, float x3, float y3)
	{
		WritePoint(x1, y1);
		WritePoint(x2, y2);
		WritePoint(x3, y3);
		AppendOperator(PdfNamedAction.b("", 2));
	}

	public void WriteCurve(PointF point1, PointF point2, bool useFirst)
	{
		WriteCurve(point1.X, point1.Y, point2.X, point2.Y, useFirst);
	}

	/// <summary>
	/// Two points are written, and useFirst selects which branch supplies the operator.
	/// </summary>
	public void WriteCurve(float x1, float y1, float x2, float y2, bool useFirst)
	{
		WritePoint(x1, y1);
		WritePoint(x2, y2);
		if (useFirst)
		{
			AppendOperator(PdfNamedAction.b("", 15));
		}
		else
		{
			AppendOperator(PdfNamedAction.b("", 15));
		}
	}

	public void SetPosition(PointF point)
	{
		SetPosition(point.X, point.Y);
	}

	public void SetPosition(float x, float y)
	{
		WritePoint(x, y);
		AppendOperator(PdfNamedAction.b("", 4));
	}

	public void WriteRectangle(RectangleF rectangle)
	{
		WriteRectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// Width and height are written through WritePoint like a coordinate pair, so height also
	/// passes through PdfCanvas.UpdateY.
	/// </summary>
	public void WriteRectangle(float x, float y, float width, float height)
	{
		WritePoint(x, y);
		WritePoint(width, height);
		AppendOperator(PdfNamedAction.b("", 17));
	}

	public void ClosePath()
	{
		AppendOperator(PdfNamedAction.b("", 4));
	}

	public void EndPath()
	{
		AppendOperator(PdfNamedAction.b("", 11));
	}

	/// <summary>
	/// One token is written, a second only when value is true, then a closing token; there is no
	/// AppendOperator. The WriteFlag variants follow the same pattern: WriteFlag first writes an
	/// operator, and WriteFlag4 adds two more tokens at the end.
	/// </summary>
	public void WriteBoolean(bool value)
	{
		m_stream.AppendText(PdfNamedAction.b("", 18));
		if (value)
		{
			m_stream.AppendText(PdfNamedAction.b("", 18));
		}
		m_stream.AppendText(PdfNamedAction.b("", 18));
	}

	public void ShowText(string text)
	{
		// The text is appended exactly as given, with no delimiters or escaping, so the caller
		// must pass an operand that is already formatted.
		m_stream.AppendText(text);
		m_stream.AppendText(PdfNamedAction.b("", 6));
		m_stream.AppendText(PdfNamedAction.b("", 6));
		m_stream.AppendText(PdfNamedAction.b("", 6));
	}

	public void ShowTextWithSpacing(string text)
	{
		m_stream.AppendText(text);
		m_stream.AppendText(PdfNamedAction.b("", 11));
		m_stream.AppendText(PdfNamedAction.b("", 11));
		m_stream.AppendText(PdfNamedAction.b("", 11));
	}

	public void Clip()
	{
		AppendOperator(PdfNamedAction.b("", 16));
	}

	public void WriteFlag3(bool value)
	{
		m_stream.AppendText(PdfNamedAction.b("", 10));
		if (value)
		{
			m_stream.AppendText(PdfNamedAction.b("", 10));
		}
		m_stream.AppendText(PdfNamedAction.b("", 10));
	}

	public void FillAndStroke()
	{
		AppendOperator(PdfNamedAction.b("", 5));
	}

	public void WriteFlag2(bool value)
	{
		m_stream.AppendText(PdfNamedAction.b("", 3));
		if (value)
		{
			m_stream.AppendText(PdfNamedAction.b("", 3));
		}
		m_stream.AppendText(PdfNamedAction.b("", 3));
	}

	public void WriteFlag(bool value)
	{
		AppendOperator(PdfNamedAction.b("", 0));
		m_stream.AppendText(PdfNamedAction.b("", 0));
		if (value)
		{
			m_stream.AppendText(PdfNamedAction.b("", 0));
		}
		m_stream.AppendText(PdfNamedAction.b("", 0));
	}

	public void WriteFlag4(bool value)
	{
		m_stream.AppendText(PdfNamedAction.b("", 1));
		if (value)
		{
			m_stream.AppendText(PdfNamedAction.b("", 1));
		}
		m_stream.AppendText(PdfNamedAction.b("", 1));
		m_stream.AppendText(PdfNamedAction.b("", 1));
		m_stream.AppendText(PdfNamedAction.b("", 1));
	}

	public void SaveState()
	{
		AppendOperator(PdfNamedAction.b("", 0));
	}

	public void FillPathEvenOdd()
	{
		AppendOperator(PdfNamedAction.b("", 15));
	}

	public void ClipEvenOdd()
	{
		AppendOperator(PdfNamedAction.b("", 10));
	}

	public void WriteToken(ExportState state)
	{
		// Unlike WriteObject, this method checks the state for null before writing anything.
		if (state == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		m_stream.AppendText(state.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 18));
		AppendOperator(PdfNamedAction.b("", 18));
	}

	public void SetTextLeading(float leading)
	{
		m_stream.AppendText(PdfNumber.FloatToString(leading));
		m_stream.AppendText(PdfNamedAction.b("", 6));
		AppendOperator(PdfNamedAction.b("", 6));
	}

	public void SetLineCap(PdfLineCap lineCap)
	{
		m_stream.AppendText(((int)lineCap).ToString());
		m_stream.AppendText(PdfNamedAction.b("", 13));
		AppendOperator(PdfNamedAction.b("", 13));
	}

	public void SetLineJoin(PdfLineJoin lineJoin)
	{
		m_stream.AppendText(((int)lineJoin).ToString());
		m_stream.AppendText(PdfNamedAction.b("", 15));
		AppendOperator(PdfNamedAction.b("", 15));
	}

	public void SetTextRise(float rise)
	{
		m_stream.AppendText(PdfNumber.FloatToString(rise));
		m_stream.AppendText(PdfNamedAction.b("", 4));
		AppendOperator(PdfNamedAction.b("", 4));
	}

	public void WriteDashPattern(float[] pattern, float phase)
	{
		// The floats are wrapped in a PdfArray and a PdfNumber so that the private overload can
		// let each one Save itself through this writer.
		PdfArray patternArray = new PdfArray(pattern);
		PdfNumber phaseNumber = new PdfNumber(phase);
		WriteDashPattern(patternArray, phaseNumber);
	}

	private void WriteDashPattern(PdfArray pattern, PdfNumber phase)
	{
		// The output order is the pattern array, a token, the phase, a token, then the operator.
		pattern.Save(this);
		m_stream.AppendText(PdfNamedAction.b("", 0));
		phase.Save(this);
		m_stream.AppendText(PdfNamedAction.b("", 0));
		AppendOperator(PdfNamedAction.b("", 0));
	}

	public void SetRenderingIntent(ColorIntent intent)
	{
		m_stream.AppendText(PdfNamedAction.b("", 1));
		// The intent is written by its enum name between two tokens.
		m_stream.AppendText(intent.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 1));
		AppendOperator(PdfNamedAction.b("", 1));
	}

	public void WriteInteger(int value)
	{
		// The int is converted to float for FloatToString, so values above 2^24 can lose
		// precision; for example, 16,777,217 is written as 16,777,216.
		m_stream.AppendText(PdfNumber.FloatToString(value));
		m_stream.AppendText(PdfNamedAction.b("", 8));
		AppendOperator(PdfNamedAction.b("", 8));
	}

	public void WriteString(PdfName2 name)
	{
		if (name == null || name == (object)string.Empty)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 9));
		AppendOperator(PdfNamedAction.b("", 9));
	}

	public void WriteName(string name)
	{
		// An empty name throws ArgumentNullException, just as a null name does.
		if (name == null || name == string.Empty)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		m_stream.AppendText(PdfNamedAction.b("", 16));
		m_stream.AppendText(name);
		m_stream.AppendText(PdfNamedAction.b("", 16));
		AppendOperator(PdfNamedAction.b("", 16));
	}

	public void WriteString2(string name, bool stroke)
	{
		// The string is wrapped in a PdfName2, and the PdfName2 overload does the writing.
		WriteString(new PdfName2(name), stroke);
	}

	public void WriteString(PdfName2 name, bool stroke)
	{
		if (name == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		// The operator is chosen by stroke and written inline, followed by a token, without
		// AppendOperator.
		string operatorText = stroke ? PdfNamedAction.b("", 11) : PdfNamedAction.b("", 11);
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 11));
		m_stream.AppendText(operatorText);
		m_stream.AppendText(PdfNamedAction.b("", 11));
	}

	public void SetColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke)
	{
		// An empty color writes nothing at all. Otherwise the color formats itself for the given
		// space and stroke mode, and one token follows.
		if (!color.IsEmpty)
		{
			m_stream.AppendText(color.ToColorString(colorSpace, stroke));
			m_stream.AppendText(PdfNamedAction.b("", 17));
		}
	}

	public void SetColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool check)
	{
		// Each overload calls a different ToColorString method on the color; which overload is
		// called decides the formatting.
		if (!color.IsEmpty)
		{
			m_stream.AppendText(color.ToColorString2(colorSpace, stroke));
			m_stream.AppendText(PdfNamedAction.b("", 12));
		}
	}

	public void SetColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool check, bool iccBased)
	{
		if (!color.IsEmpty)
		{
			m_stream.AppendText(color.ToColorString3(colorSpace, stroke));
			m_stream.AppendText(PdfNamedAction.b("", 6));
		}
	}

	public void SetColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool check, bool iccBased, bool indexed)
	{
		if (!color.IsEmpty)
		{
			m_stream.AppendText(color.ToColorString4(stroke));
			m_stream.AppendText(PdfNamedAction.b("", 3));
		}
	}

	public void WriteColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke)
	{
		string operatorText = stroke ? PdfNamedAction.b("", 16) : PdfNamedAction.b("", 16);
		// RGB writes three components and CMYK writes four, each followed by a token. GrayScale
		// writes the gray value with no token before the operator.
		switch (colorSpace)
		{
			case PdfColorSpace.RGB:
				m_stream.AppendText(PdfNumber.FloatToString(color.Red));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				m_stream.AppendText(PdfNumber.FloatToString(color.Green));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				m_stream.AppendText(PdfNumber.FloatToString(color.Blue));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				break;
			case PdfColorSpace.CMYK:
				m_stream.AppendText(PdfNumber.FloatToString(color.C));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				m_stream.AppendText(PdfNumber.FloatToString(color.M));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				m_stream.AppendText(PdfNumber.FloatToString(color.Y));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				m_stream.AppendText(PdfNumber.FloatToString(color.K));
				m_stream.AppendText(PdfNamedAction.b("", 16));
				break;
			case PdfColorSpace.GrayScale:
				m_stream.AppendText(PdfNumber.FloatToString(color.Gray));
				break;
			default:
				// Any other color space throws before any component or operator has been written.
				throw new ArgumentException(PdfNamedAction.b("", 16));
		}
		AppendOperator(operatorText);
	}

	public void WriteList(IList items, PdfName2 name, bool stroke)
	{
		// A null items list or a null name is skipped, so the least this can write is the
		// operator. A null element inside the list throws at ToString.
		if (items != null)
		{
			int count = items.Count;
			for (int i = 0; i < count; i++)
			{
				m_stream.AppendText(items[i].ToString());
				m_stream.AppendText(PdfNamedAction.b("", 18));
			}
		}
		if (name != null)
		{
			m_stream.AppendText(name.ToString());
			m_stream.AppendText(PdfNamedAction.b("", 18));
		}
		if (stroke)
		{
			AppendOperator(PdfNamedAction.b("", 18));
		}
		else
		{
			AppendOperator(PdfNamedAction.b("", 18));
		}
	}

	public void WriteLine(string name)
	{
		// The string is wrapped in a PdfName2. A null name given to the PdfName2 overload throws
		// at ToString before anything is written.
		WriteLine(new PdfName2(name));
	}

	public void WriteLine(PdfName2 name)
	{
		m_stream.AppendText(name.ToString());
		m_stream.AppendText(PdfNamedAction.b("", 12));
		AppendOperator(PdfNamedAction.b("", 12));
	}

	internal PdfStream GetBuffer()
	{
		// This returns the live m_stream, not a copy, so anything appended through it becomes part
		// of this writer's output.
		return m_stream;
	}

	internal void Flush()
	{
		m_stream.ResetStream();
	}

	private void WritePoint(PointF point)
	{
		WritePoint(point.X, point.Y);
	}

	/// <summary>
	/// x is written unchanged and y goes through PdfCanvas.UpdateY, each followed by a token. For
	/// example, (10, 20) writes FloatToString(10), a token, FloatToString(UpdateY(20)), a token.
	/// </summary>
	private void WritePoint(float x, float y)
	{
		m_stream.AppendText(PdfNumber.FloatToString(x));
		m_stream.AppendText(PdfNamedAction.b("", 3));
		y = PdfCanvas.UpdateY(y);
		m_stream.AppendText(PdfNumber.FloatToString(y));
		m_stream.AppendText(PdfNamedAction.b("", 3));
	}

	private void WriteItem(object item)
	{
		// PdfString items are encoded by WritePdfString. Any type other than PdfString, string or
		// byte[] throws ArgumentException.
		if (item is PdfString)
		{
			WritePdfString(item as PdfString);
			return;
		}
		if (item is string)
		{
			WriteItem(item as string);
			return;
		}
		if (item is byte[])
		{
			WriteItem(item as byte[]);
			return;
		}
		throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
	}

	private void WriteBytes(byte[] data, bool hex)
	{
		char open;
		char close;
		if (hex)
		{
			// The open and close delimiters are the first two characters of a token string.
			open = PdfNamedAction.b("", 19)[0];
			close = PdfNamedAction.b("", 19)[1];
		}
		else
		{
			open = PdfNamedAction.b("", 19)[0];
			close = PdfNamedAction.b("", 19)[1];
		}
		m_stream.AppendChar(open);
		if (hex)
		{
			// With hex, the data is written as PdfString.ToHex text; otherwise the raw bytes are
			// appended without escaping.
			m_stream.AppendText(PdfString.ToHex(data));
		}
		else
		{
			m_stream.AppendBytes(data);
		}
		m_stream.AppendChar(close);
	}

	private void WriteText(string text, bool hex)
	{
		char open;
		char close;
		if (hex)
		{
			open = PdfNamedAction.b("", 17)[0];
			close = PdfNamedAction.b("", 17)[1];
		}
		else
		{
			open = PdfNamedAction.b("", 17)[0];
			close = PdfNamedAction.b("", 17)[1];
		}
		m_stream.AppendChar(open);
		// The text is appended as given between the two delimiter characters.
		m_stream.AppendText(text);
		m_stream.AppendChar(close);
	}

	private void WritePdfString(PdfString text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		// The string encodes itself with PdfEncode(null), and the resulting bytes are appended
		// directly.
		byte[] data = text.PdfEncode(null);
		m_stream.AppendBytes(data);
	}

	private void AppendOperator(string operatorText)
	{
		// Most operator methods end here, so their operator text is always followed by this
		// trailing token.
		m_stream.AppendText(operatorText);
		m_stream.AppendText(PdfNamedAction.b("", 18));
	}

	private void ValidateBytes(byte[] data)
	{
		// The validators run before any output, so when one throws, nothing has been appended for
		// that call.
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
	}

	private void ValidateString(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		if (text == string.Empty)
		{
			throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
		}
	}

	private void ValidatePdfString(PdfString text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
	}

	void IPdfWriter.Write(PdfObject2 obj)
	{
		// The object saves itself back through this writer; this is how arrays and numbers nest
		// inside operator operands.
		obj.Save(this);
	}

	void IPdfWriter.Write(long number)
	{
		m_stream.AppendText(number.ToString());
	}

	void IPdfWriter.Write(float number)
	{
		// Floats use the same FloatToString formatting as the operator methods, so nested objects
		// and operands match.
		m_stream.AppendText(PdfNumber.FloatToString(number));
	}

	void IPdfWriter.Write(string text)
	{
		m_stream.AppendText(text);
	}

	void IPdfWriter.Write(char[] text)
	{
		// The char array becomes a string and is appended as text.
		m_stream.AppendText(new string(text));
	}

	void IPdfWriter.Write(byte[] data)
	{
		m_stream.AppendBytes(data);
	}

	internal void WriteSelf()
	{
		// This writer is passed to m_stream.LoadFromWriter.
		m_stream.LoadFromWriter(this);
	}
}
