/*
 * Static helpers for reading and writing document data: length-prefixed string fields in binary
 * streams, a shifted OLE Automation date conversion, stream copying and cloning, character range
 * classification, hex decoding, XmlReader and XmlWriter setup, and string and enum mappings for
 * line and border styles. CopyStream copies from the source's current position, so StreamToBytes
 * and CloneStream rewind the source before calling it. ClassifyString applies ClassifyChar to each
 * character in turn. ParseLineDashing builds its lookup table in the shared LookupTables.ahnd
 * field on its first call and reuses it on later calls.
 */
using WelriTec;
using WelriTec.Documents;

internal static class DocumentIoHelpers
{
	/// <summary>
	/// Reads length characters, not bytes. In Unicode mode each character takes two UTF-16 bytes,
	/// so length 5 reads 10 bytes. Otherwise it reads one code page 1252 byte per character. If the
	/// stream ends early, ReadBytes returns fewer bytes and fewer characters come back.
	/// </summary>
	internal static char[] ReadCharsFromBinary(System.IO.BinaryReader reader, bool isUnicode, int length)
	{
		System.IO.BinaryReader binaryReader = reader;
		int count = length;
		if (isUnicode)
		{
			count = length * 2;
		}
		byte[] bytes = binaryReader.ReadBytes(count);
		if (isUnicode)
		{
			return System.Text.Encoding.Unicode.GetChars(bytes);
		}
		return System.Text.Encoding.GetEncoding(1252).GetChars(bytes);
	}

	/// <summary>
	/// Writes a count prefix, the text, and an optional zero terminator, and returns the number of
	/// bytes written, measured from the stream position. Example: "abc" with a terminator takes
	/// 1+3+1 = 5 bytes in 1252 mode and 2+6+2 = 10 bytes in Unicode mode. Null is written as an
	/// empty string.
	/// </summary>
	internal static int WriteStringField(string text, int maxLength, System.IO.BinaryWriter writer, bool isUnicode, bool writeTerminator)
	{
		int num = (int)writer.BaseStream.Position;
		text = ((text != null) ? text : "");
		if (text.Length > maxLength)
		{
			text = text.Substring(0, maxLength);
		}
		if (isUnicode)
		{
			// The prefix is a 16-bit count of characters, not bytes.
			writer.Write((ushort)text.Length);
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
			writer.Write(bytes);
			if (writeTerminator)
			{
				writer.Write((ushort)0);
			}
		}
		else
		{
			// A one-byte prefix cannot exceed 255, so the text is cut to 255 characters even when
			// maxLength is larger. Code page 1252 uses one byte per character, so value is also a
			// byte count.
			int value = (byte)System.Math.Min(text.Length, 255);
			writer.Write((byte)value);
			byte[] bytes2 = System.Text.Encoding.GetEncoding(1252).GetBytes(text);
			writer.Write(bytes2, 0, value);
			if (writeTerminator)
			{
				writer.Write((byte)0);
			}
		}
		return (int)writer.BaseStream.Position - num;
	}

	/// <summary>
	/// Values below 61 are shifted down by one day, and FromOADate adds the day back. For example,
	/// 10.0 is stored as 9.0 and read back as 10.0.
	/// </summary>
	public static double DateToOADate(System.DateTime date)
	{
		double num = date.ToOADate();
		if (num < 61.0)
		{
			num -= 1.0;
		}
		return num;
	}

	public static System.DateTime FromOADate(double value)
	{
		if (value < 61.0)
		{
			value += 1.0;
		}
		return System.DateTime.FromOADate(value);
	}

	/// <summary>
	/// Copies in 32 KB chunks from the source's current position until Read returns 0. Neither
	/// stream is rewound or closed.
	/// </summary>
	public static void CopyStream(System.IO.Stream source, System.IO.Stream destination)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException(BookmarkStart.b(string.Empty, 0));
		}
		if (destination == null)
		{
			throw new System.ArgumentNullException(BookmarkStart.b(string.Empty, 0));
		}
		byte[] buffer = new byte[32768];
		int count;
		while ((count = source.Read(buffer, 0, 32768)) > 0)
		{
			destination.Write(buffer, 0, count);
		}
	}

	public static byte[] StreamToBytes(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException(BookmarkStart.b(string.Empty, 16));
		}
		// The MemoryStream wraps this fixed-size array and cannot grow, so a stream longer than
		// its reported Length makes the copy throw. The stream must also support Length and
		// Position.
		byte[] array = new byte[(int)stream.Length];
		byte[] result;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(array))
		{
			// Rewinds so that the whole stream is copied, not just the part after its current
			// position.
			stream.Position = 0L;
			DocumentIoHelpers.CopyStream(stream, memoryStream);
			result = array;
		}
		return result;
	}

	/// <summary>
	/// Checks the ranges in order, and the first match wins: 0 for U+0000–U+00FF; 1 for
	/// U+2E80–U+D7AF, U+F900–U+FAFF and U+FF00–U+FFEF (the same ranges as IsEastAsianChar); 2 for
	/// U+0590–U+0DFF, U+FB1D–U+FDFF and U+FE70–U+FEFF; and 255 for anything else. For example, 'A'
	/// gives 0, U+4E2D gives 1, U+05D0 gives 2, and U+0400 gives 255.
	/// </summary>
	internal static Alignment3 ClassifyChar(char ch)
	{
		if (ch <= 255)
		{
			return 0;
		}
		if (ch >= 11904 && ch <= 55215)
		{
			return (Alignment3)1;
		}
		if (ch >= 63744 && ch <= 64255)
		{
			return (Alignment3)1;
		}
		if (ch >= 65280 && ch <= 65519)
		{
			return (Alignment3)1;
		}
		if (ch >= 1424 && ch <= 3583)
		{
			return (Alignment3)2;
		}
		if (ch >= 64285 && ch <= 64335)
		{
			return (Alignment3)2;
		}
		if (ch >= 64336 && ch <= 65023)
		{
			return (Alignment3)2;
		}
		if (ch >= 65136 && ch <= 65279)
		{
			return (Alignment3)2;
		}
		return (Alignment3)255;
	}

	/// <summary>
	/// Uses the same ranges as ClassifyChar but takes an int. Negative values and code points above
	/// U+FFFF fall through to 255.
	/// </summary>
	internal static Alignment3 ClassifyCodePoint(int codePoint)
	{
		if (codePoint >= 0 && codePoint <= 255)
		{
			return 0;
		}
		if (codePoint >= 11904 && codePoint <= 55215)
		{
			return (Alignment3)1;
		}
		if (codePoint >= 63744 && codePoint <= 64255)
		{
			return (Alignment3)1;
		}
		if (codePoint >= 65280 && codePoint <= 65519)
		{
			return (Alignment3)1;
		}
		if (codePoint >= 1424 && codePoint <= 3583)
		{
			return (Alignment3)2;
		}
		if (codePoint >= 64285 && codePoint <= 64335)
		{
			return (Alignment3)2;
		}
		if (codePoint >= 64336 && codePoint <= 65023)
		{
			return (Alignment3)2;
		}
		if (codePoint >= 65136 && codePoint <= 65279)
		{
			return (Alignment3)2;
		}
		return (Alignment3)255;
	}

	/// <summary>
	/// Accepts tab, LF, CR, U+0020–U+D7FF, U+E000–U+FFFD and U+10000–U+10FFFF, which is the XML 1.0
	/// Char range. Lone surrogate values and U+FFFE/U+FFFF are rejected.
	/// </summary>
	internal static bool IsXmlCodePoint(int codePoint)
	{
		if (codePoint == 9 || codePoint == 10 || codePoint == 13)
		{
			return true;
		}
		if (codePoint >= 32 && codePoint <= 55295)
		{
			return true;
		}
		if (codePoint >= 57344 && codePoint <= 65533)
		{
			return true;
		}
		if (codePoint < 65536)
		{
			return false;
		}
		return codePoint <= 1114111;
	}

	internal static Alignment3 ClassifyString(string text)
	{
		Alignment3 result = 0;
		if (string.IsNullOrEmpty(text))
		{
			return result;
		}
		for (int i = 0; i < text.Length; i++)
		{
			result = DocumentIoHelpers.ClassifyChar(text[i]);
			if (result != 0 && result != (Alignment3)255)
			{
				return result;
			}
		}
		return result;
	}

	internal static bool IsIdentifierChar(char ch)
	{
		return IsLetterChar(ch) || IsDigitChar(ch);
	}

	/// <summary>
	/// Accepts only upper- and lower-case letters. Titlecase letters and letters without case, such
	/// as CJK ideographs, return false.
	/// </summary>
	internal static bool IsLetterChar(char ch)
	{
		if (!char.IsLower(ch))
		{
			return char.IsUpper(ch);
		}
		return true;
	}

	/// <summary>
	/// char.IsDigit accepts every Unicode decimal digit, not just '0' to '9'.
	/// </summary>
	internal static bool IsDigitChar(char ch)
	{
		return char.IsDigit(ch);
	}

	internal static bool IsEastAsianChar(char ch)
	{
		if (ch >= '\u2e80' && ch <= '\ud7af')
		{
			return true;
		}
		if (ch >= '\uf900' && ch <= '\ufaff')
		{
			return true;
		}
		if (ch >= '\uff00' && ch <= '\uffef')
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes three substrings, then parses each two-character pair as one byte, so "0A1F" gives
	/// {0x0A, 0x1F}. Null, or text that is empty after the removal, gives null.
	/// </summary>
	internal static byte[] HexStringToBytes(string hex)
	{
		if (hex == null)
		{
			return null;
		}
		hex = hex.Replace(BookmarkStart.b(string.Empty, 1), string.Empty).Replace(BookmarkStart.b(string.Empty, 1), string.Empty).Replace(BookmarkStart.b(string.Empty, 1), string.Empty);
		if (string.IsNullOrEmpty(hex))
		{
			return null;
		}
		System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
		int length = hex.Length;
		for (int i = 0; i < length; i += 2)
		{
			list.Add((byte)HexPairToChar(hex[i], hex[i + 1]));
		}
		return list.ToArray();
	}

	private static char HexPairToChar(char high, char low)
	{
		// byte.Parse with HexNumber throws FormatException on a character that is not a hex digit.
		// The byte value 0–255 passes through char unchanged.
		return (char)byte.Parse(string.Concat(high.ToString(), low), System.Globalization.NumberStyles.HexNumber);
	}

	/// <summary>
	/// Copies the whole source into an expandable MemoryStream. Both streams are then left at the
	/// source's original position, so a source at 10 gives a clone at 10.
	/// </summary>
	public static System.IO.Stream CloneStream(System.IO.Stream source)
	{
		System.IO.Stream stream = new System.IO.MemoryStream((int)source.Length);
		long position = source.Position;
		source.Position = 0L;
		DocumentIoHelpers.CopyStream(source, stream);
		stream.Position = source.Position = position;
		return stream;
	}

	/// <summary>
	/// Always rewinds the stream before parsing. When moveToElement is set, it reads past the
	/// declaration, comments and whitespace until the reader sits on the first element.
	/// </summary>
	public static System.Xml.XmlReader CreateXmlReaderAtElement(System.IO.Stream stream, bool moveToElement)
	{
		stream.Position = 0L;
		System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stream);
		if (moveToElement)
		{
			while (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
			{
				xmlReader.Read();
			}
		}
		return xmlReader;
	}

	public static System.Xml.XmlReader CreateXmlReader(System.IO.Stream stream)
	{
		return DocumentIoHelpers.CreateXmlReaderAtElement(stream, true);
	}

	/// <summary>
	/// Advances only over whitespace nodes. It stops on any other node type, such as a comment, so
	/// the reader is not guaranteed to end on an element.
	/// </summary>
	public static void SkipToNextElement(System.Xml.XmlReader reader)
	{
		if (reader.NodeType == System.Xml.XmlNodeType.Element)
		{
			return;
		}
		while (reader.NodeType == System.Xml.XmlNodeType.Whitespace)
		{
			reader.Read();
		}
	}

	/// <summary>
	/// The caller owns the writer and must flush or dispose it before the stream holds all of the
	/// output.
	/// </summary>
	public static System.Xml.XmlWriter CreateXmlWriter(System.IO.Stream stream, System.Text.Encoding encoding)
	{
		System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
		xmlWriterSettings.Encoding = encoding;
		return System.Xml.XmlWriter.Create(stream, xmlWriterSettings);
	}

	/// <summary>
	/// The TextWriter, not the settings, decides the output encoding.
	/// </summary>
	public static System.Xml.XmlWriter CreateXmlWriterForText(System.IO.TextWriter writer)
	{
		System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
		return System.Xml.XmlWriter.Create(writer, xmlWriterSettings);
	}

	public static System.Xml.XmlWriter CreateIndentedXmlWriter(System.IO.TextWriter writer, bool indent)
	{
		System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
		xmlWriterSettings.Indent = indent;
		return System.Xml.XmlWriter.Create(writer, xmlWriterSettings);
	}

	/// <summary>
	/// WriteNode copies the reader's current node with all its children and moves the reader past
	/// it. Default attributes are not written (defattr false).
	/// </summary>
	public static System.IO.MemoryStream ReadNodeToStream(System.Xml.XmlReader reader)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.Xml.XmlWriter xmlWriter = DocumentIoHelpers.CreateXmlWriter(memoryStream, System.Text.Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		// Output is buffered in the writer, so Flush is needed before the stream holds it. The
		// stream is then rewound so the caller can read it from the start.
		xmlWriter.Flush();
		memoryStream.Position = 0L;
		return memoryStream;
	}

	/// <summary>
	/// Only these six styles have a string form; any other value gives null.
	/// </summary>
	internal static string LineDashingToString(LineDashing dashing)
	{
		switch (dashing)
		{
		case LineDashing.Dot:
			return BookmarkStart.b(string.Empty, 17);
		case LineDashing.DashGEL:
			return BookmarkStart.b(string.Empty, 17);
		case LineDashing.LongDashGEL:
			return BookmarkStart.b(string.Empty, 17);
		case LineDashing.DashDotGEL:
			return BookmarkStart.b(string.Empty, 17);
		case LineDashing.LongDashDotGEL:
			return BookmarkStart.b(string.Empty, 17);
		case LineDashing.LongDashDotDotGEL:
			return BookmarkStart.b(string.Empty, 17);
		default:
			return null;
		}
	}

	/// <summary>
	/// Null or unknown text gives Solid. Keys 0 and 1 both map to Dot, so two strings parse to the
	/// same style.
	/// </summary>
	internal static LineDashing ParseLineDashing(string value)
	{
		string text = value;
		if (text == null)
		{
			return LineDashing.Solid;
		}
		if (LookupTables.ahnd == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 0);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 1);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 2);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 3);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 4);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 5);
			dictionary.Add(BookmarkStart.b(string.Empty, 7), 6);
			LookupTables.ahnd = dictionary;
		}
		int num;
		if (!LookupTables.ahnd.TryGetValue(text, out num))
		{
			return LineDashing.Solid;
		}
		switch (num)
		{
		case 0:
		case 1:
			return LineDashing.Dot;
		case 2:
			return LineDashing.DashGEL;
		case 3:
			return LineDashing.DashDot;
		case 4:
			return LineDashing.LongDashGEL;
		case 5:
			return LineDashing.LongDashDotGEL;
		case 6:
			return LineDashing.LongDashDotDotGEL;
		default:
			return LineDashing.Solid;
		}
	}

	internal static string TextBoxLineStyleToString(TextBoxLineStyle style)
	{
		switch (style)
		{
		case TextBoxLineStyle.Double:
			return BookmarkStart.b(string.Empty, 0);
		case TextBoxLineStyle.ThickThin:
			return BookmarkStart.b(string.Empty, 0);
		case TextBoxLineStyle.ThinThick:
			return BookmarkStart.b(string.Empty, 0);
		case TextBoxLineStyle.Triple:
			return BookmarkStart.b(string.Empty, 0);
		default:
			return null;
		}
	}

	/// <summary>
	/// Compares in order and returns the first match. Null or unmatched text gives Simple.
	/// </summary>
	internal static TextBoxLineStyle ParseTextBoxLineStyle(string value)
	{
		string text = value;
		if (text == null)
		{
			return TextBoxLineStyle.Simple;
		}
		if (text == BookmarkStart.b(string.Empty, 15))
		{
			return TextBoxLineStyle.Double;
		}
		if (text == BookmarkStart.b(string.Empty, 15))
		{
			return TextBoxLineStyle.ThinThick;
		}
		if (text == BookmarkStart.b(string.Empty, 15))
		{
			return TextBoxLineStyle.ThickThin;
		}
		if (text == BookmarkStart.b(string.Empty, 15))
		{
			return TextBoxLineStyle.Triple;
		}
		return TextBoxLineStyle.Simple;
	}

	/// <summary>
	/// The two mixed styles map to the medium-gap border variants. Any value not listed gives None.
	/// </summary>
	internal static BorderStyle ToBorderStyle(TextBoxLineStyle style)
	{
		switch (style)
		{
		case TextBoxLineStyle.Simple:
			return BorderStyle.Single;
		case TextBoxLineStyle.Double:
			return BorderStyle.Double;
		case TextBoxLineStyle.ThickThin:
			return BorderStyle.ThickThinMediumGap;
		case TextBoxLineStyle.ThinThick:
			return BorderStyle.ThinThickMediumGap;
		case TextBoxLineStyle.Triple:
			return BorderStyle.Triple;
		default:
			return BorderStyle.None;
		}
	}
}
