using System;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;


// The PDF file-level writer (keys, strings, dates, hex with the RC4 handler) and the number/point format helpers; named
// PdfFileStreamWriter because the build gives PdfStreamWriter to the content-stream writer (RenamedTypes.Front.cs).
internal class PdfFileStreamWriter
{
	// The writer itself (made only by the small PDF writer's CrossReferenceWriter, out with PdfRc4SecurityHandler: LanvoDex.Front.props); the Format helpers below are built.
#if LANVODEX_062_SMALL_WRITER
	private Stream stream;

	private PdfRc4SecurityHandler securityHandler;

	public PdfFileStreamWriter(Stream output)
	{
		int num = 16;
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", num));
		}
		stream = output;
	}

	public Stream BaseStream
	{
		get
		{
			return stream;
		}
	}

	internal PdfRc4SecurityHandler Encoder
	{
		get
		{
			return securityHandler;
		}
		set
		{
			securityHandler = value;
		}
	}

	public void CloseStream()
	{
		stream.Close();
	}

	public void WriteByte(byte value)
	{
		stream.WriteByte(value);
	}

	public void WriteReal(float value)
	{
		WriteRaw(InvariantConvert.FormatFloatWithDigits(value));
	}

	public void WriteSpace()
	{
		int num = 10;
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteRaw(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			stream.WriteByte((byte)text[i]);
		}
	}

	public void WriteHexBytes(byte[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			byte b = data[i];
			WriteRaw(InvariantConvert.FormatIntWithSignPattern(b));
		}
	}

	public void WriteHexBytes(byte[] data, int offset, int count)
	{
		for (int i = offset; i < offset + count && i < data.Length; i++)
		{
			byte b = data[i];
			WriteRaw(InvariantConvert.FormatIntWithSignPattern(b));
		}
	}

	public void WriteFormat(string format, object arg0)
	{
		WriteRaw(string.Format(format, arg0));
	}

	public void WriteFormat(string format, object arg0, object arg1)
	{
		WriteRaw(string.Format(format, arg0, arg1));
	}

	public void WriteBytes(byte[] data, int offset, int count)
	{
		stream.Write(data, offset, count);
	}

	public void WriteLine(string text)
	{
		int num = 18;
		WriteRaw(text);
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteFormatLine(string format, object arg0)
	{
		int num = 2;
		WriteFormat(format, arg0);
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteFormatLine(string format, object arg0, object arg1)
	{
		int num = 5;
		WriteFormat(format, arg0, arg1);
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteNewLine()
	{
		int num = 14;
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteTextLine(string text)
	{
		WriteRaw(text);
		WriteNewLine();
	}

	public void WriteTextFormat(string format, object arg0)
	{
		WriteTextLine(string.Format(format, arg0));
	}

	public void WriteTextFormat(string format, object arg0, object arg1)
	{
		WriteTextLine(string.Format(format, arg0, arg1));
	}

	public void WriteDelimiter()
	{
		int num = 14;
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteSeparator()
	{
		int num = 9;
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteKeyValue(string key, string value)
	{
		int num = 4;
		if (value == null || value == string.Empty)
		{
			return;
		}
		WriteRaw(key);
		WriteRaw(PdfNamedAction.DecryptString("", num));
		WriteRaw(value);
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteHexString(string key, string value)
	{
		int num = 18;
		if (value == null || value == string.Empty)
		{
			return;
		}
		WriteRaw(key);
		if (Encoder != null)
		{
			WriteRaw(PdfNamedAction.DecryptString("", num));
			byte[] encrypted = Encoder.GetAsciiBytes(value);
			WriteHexBytes(encrypted);
			WriteRaw(PdfNamedAction.DecryptString("", num));
			return;
		}
		WriteRaw(PdfNamedAction.DecryptString("", num));
		WriteRaw(value);
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteUnicodeString(string key, string value)
	{
		int num = 13;
		if (value == null || value == string.Empty)
		{
			return;
		}
		WriteRaw(key);
		if (Encoder != null)
		{
			WriteRaw(PdfNamedAction.DecryptString("", num));
			byte[] encrypted = Encoder.GetUnicodeBytes(value);
			WriteHexBytes(encrypted);
			WriteRaw(PdfNamedAction.DecryptString("", num));
			return;
		}
		WriteRaw(PdfNamedAction.DecryptString("", num));
		WriteByte((byte)254);
		WriteByte((byte)255);
		for (int i = 0; i < value.Length; i++)
		{
			int ch = value[i];
			WriteEscapedByte((byte)((ch >> 8) & 0xFF));
			WriteEscapedByte((byte)(ch & 0xFF));
		}
		WriteRaw(PdfNamedAction.DecryptString("", num));
	}

	public void WriteRectangle(string key, RectangleF rect)
	{
		WriteKeyValue(key, FormatRectangle(rect));
	}

	public void WriteDate(string key, DateTime value)
	{
		int num = 12;
		if (value == DateTime.MinValue)
		{
			return;
		}
		if (Encoder != null)
		{
			string text = FormatShortDate(value);
			WriteRaw(key);
			WriteRaw(PdfNamedAction.DecryptString("", num));
			byte[] encrypted = Encoder.GetAsciiBytes(text);
			WriteHexBytes(encrypted);
			WriteRaw(PdfNamedAction.DecryptString("", num));
			return;
		}
		string formatted = FormatPdfDate(value);
		WriteKeyValue(key, formatted);
	}

	public void WriteInteger(string key, int value)
	{
		WriteKeyValue(key, value.ToString());
	}

	public void WriteNumber(string key, float value)
	{
		WriteKeyValue(key, FormatReal(value));
	}

	public void WriteAscii(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			WriteEscapedByte((byte)text[i]);
		}
	}

	public void WriteRawBytes(byte[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			WriteEscapedByte(data[i]);
		}
	}

	public void WriteEscapedByte(byte value)
	{
		int num = 8;
		if (value == 13)
		{
			WriteRaw(PdfNamedAction.DecryptString("", num));
			return;
		}
		if (value == 40 || value == 41 || value == 92)
		{
			WriteByte((byte)92);
			WriteByte(value);
			return;
		}
		WriteByte(value);
	}
#endif

	public static string FormatDateString(string key, DateTime value)
	{
		int num = 9;
		return PdfNamedAction.DecryptString("", num) + key + PdfNamedAction.DecryptString("", num) + FormatShortDate(value) + PdfNamedAction.DecryptString("", num) + key + PdfNamedAction.DecryptString("", num);
	}

	public static string FormatKeyValue(string key, string value)
	{
		int num = 10;
		return PdfNamedAction.DecryptString("", num) + key + PdfNamedAction.DecryptString("", num) + value + PdfNamedAction.DecryptString("", num) + key + PdfNamedAction.DecryptString("", num);
	}

	public static string FormatPdfDate(DateTime value)
	{
		int num = 17;
		return string.Format(PdfNamedAction.DecryptString("", num), value);
	}

	public static string FormatShortDate(DateTime value)
	{
		int num = 3;
		return string.Format(PdfNamedAction.DecryptString("", num), value);
	}

	public static string FormatPoint(PointF point)
	{
		int num = 2;
		return string.Format(PdfNamedAction.DecryptString("", num), FormatReal(point.X), FormatReal(point.Y));
	}

	public static string FormatPoints(PointF[] points)
	{
		int num = 1;
		StringBuilder objStringBuilder = new StringBuilder();
		for (int i = 0; i < points.Length; i++)
		{
			objStringBuilder.Append(FormatPoint(points[i]));
			if (i < points.Length - 1)
			{
				objStringBuilder.Append(PdfNamedAction.DecryptString("", num));
			}
		}
		return objStringBuilder.ToString();
	}

	public static string FormatRectangle(RectangleF rect)
	{
		int num = 6;
		return string.Format(PdfNamedAction.DecryptString("", num), FormatReal(rect.Left), FormatReal(rect.Top), FormatReal(rect.Right), FormatReal(rect.Bottom));
	}

	public static string FormatReal(float value)
	{
		int num = 11;
		return value.ToString(PdfNamedAction.DecryptString("", num), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger(int value)
	{
		int num = 18;
		return value.ToString(PdfNamedAction.DecryptString("", num), CultureInfo.InvariantCulture);
	}

	public static string FormatLongDate(DateTime value)
	{
		int num = 6;
		return string.Format(PdfNamedAction.DecryptString("", num), value);
	}

	public static string FormatReals(float[] values)
	{
		int num = 4;
		StringBuilder objStringBuilder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			objStringBuilder.Append(FormatReal(values[i]));
			if (i < values.Length - 1)
			{
				objStringBuilder.Append(PdfNamedAction.DecryptString("", num));
			}
		}
		return objStringBuilder.ToString();
	}

	public static string FormatColor(Color color)
	{
		int num = 4;
		return string.Format(PdfNamedAction.DecryptString("", num), FormatReal(color.R / 255f), FormatReal(color.G / 255f), FormatReal(color.B / 255f));
	}
}
