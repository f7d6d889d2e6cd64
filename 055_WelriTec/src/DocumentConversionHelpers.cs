/*
 * Static helpers used by document conversion code to move data between streams, byte arrays, hex
 * text and XML readers and writers, to classify characters by script range, and to map line and
 * border styles to and from their stored names. Stream helpers share CopyStream, which reads from
 * the current position, so callers that need the whole content set Position to zero before calling
 * it. The XML reader helpers rewind their input first. XmlReaderToStream writes UTF-8 through
 * CreateEncodedXmlWriter and hands back a stream already rewound for reading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Text;
using WelriTec;
using WelriTec.Documents;

internal static class DocumentConversionHelpers
{
	/// <summary>
	/// Values below 61 are lowered by one and later values are left as they are. For example, a
	/// date whose OA value is 30.0 returns 29.0, while 100.0 stays 100.0.
	/// </summary>
	public static double DateToOADate(DateTime date)
	{
		double value = date.ToOADate();
		if (value < 61.0)
		{
			value -= 1.0;
		}
		return value;
	}

	/// <summary>
	/// Adds one to values below 61, undoing DateToOADate for those values, so 29.0 becomes 30.0
	/// before FromOADate converts it.
	/// </summary>
	public static DateTime OADateToDate(double value)
	{
		if (value < 61.0)
		{
			value++;
		}
		return DateTime.FromOADate(value);
	}

	/// <summary>
	/// Copies from the source's current position to its end in 32 KB chunks and stops when Read
	/// returns zero. Neither stream is rewound or closed.
	/// </summary>
	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		if (destination == null)
		{
			throw new ArgumentNullException("destination");
		}
		byte[] buffer = new byte[32768];
		int count;
		while ((count = source.Read(buffer, 0, 32768)) > 0)
		{
			destination.Write(buffer, 0, count);
		}
	}

	/// <summary>
	/// The stream must be seekable and its Length must fit in an int. The array is sized to Length
	/// up front and wrapped in a fixed-size MemoryStream, so CopyStream fills it in place.
	/// </summary>
	public static byte[] StreamToByteArray(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		byte[] bytes = null;
		using (var destination = new MemoryStream(bytes = new byte[(int)stream.Length]))
		{
			// Rewinds first, so the whole stream is copied no matter where the caller left it.
			stream.Position = 0L;
			CopyStream(stream, destination);
		}
		return bytes;
	}

	/// <summary>
	/// Ranges are tested in order and none overlap. 0 to FF, which is Latin-1 as well as ASCII,
	/// counts as Ascii, and anything outside the listed ranges is Other.
	/// </summary>
	internal static CharacterCategory GetCharacterCategory(char character)
	{
		if (character >= '\0' && character <= '\u00ff')
		{
			return CharacterCategory.Ascii;
		}
		if (character >= '\u2e80' && character <= '\ud7af')
		{
			return CharacterCategory.FarEast;
		}
		if (character >= '\uf900' && character <= '\ufaff')
		{
			return CharacterCategory.FarEast;
		}
		if (character >= '\uff00' && character <= '\uffef')
		{
			return CharacterCategory.FarEast;
		}
		if (character >= '\u0590' && character <= '\u0dff')
		{
			return CharacterCategory.ComplexScript;
		}
		if (character >= '\ufb1d' && character <= '\ufb4f')
		{
			return CharacterCategory.ComplexScript;
		}
		if (character >= '\ufb50' && character <= '\ufdff')
		{
			return CharacterCategory.ComplexScript;
		}
		if (character >= '\ufe70' && character <= '\ufeff')
		{
			return CharacterCategory.ComplexScript;
		}
		return CharacterCategory.Other;
	}

	internal static CharacterCategory GetTextCategory(string text)
	{
		CharacterCategory characterCategory = CharacterCategory.Ascii;
		if (string.IsNullOrEmpty(text))
		{
			return characterCategory;
		}
		CharacterCategory characterCategory2;
		for (int i = 0; i < text.Length; i++)
		{
			char character = text[i];
			characterCategory2 = GetCharacterCategory(character);
			if (characterCategory2 != CharacterCategory.Ascii)
			{
				characterCategory = characterCategory2;
				break;
			}
		}
		return characterCategory;
	}

	internal static bool IsAlphanumeric(char character)
	{
		if (!IsCasedLetter(character))
		{
			return IsDecimalDigit(character);
		}
		return true;
	}

	/// <summary>
	/// Only characters with case pass, so uncased letters such as ideographs are not counted as
	/// alphanumeric.
	/// </summary>
	internal static bool IsCasedLetter(char character)
	{
		if (!char.IsLower(character))
		{
			return char.IsUpper(character);
		}
		return true;
	}

	internal static bool IsDecimalDigit(char character)
	{
		// char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
		return char.IsDigit(character);
	}

	/// <summary>
	/// Uses the same ranges that GetCharacterCategory maps to FarEast.
	/// </summary>
	internal static bool IsFarEastCharacter(char character)
	{
		if (character >= '\u2e80' && character <= '\ud7af')
		{
			return true;
		}
		if (character >= '\uf900' && character <= '\ufaff')
		{
			return true;
		}
		if (character >= '\uff00' && character <= '\uffef')
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Braces and hyphens are removed first, so "{0A-FF}" becomes "0AFF" and yields bytes 0x0A and
	/// 0xFF. Null input, or input made only of those characters, returns null. The loop takes two
	/// characters per step, so an even count of hex digits is expected.
	/// </summary>
	internal static byte[] HexStringToBytes(string hex)
	{
		if (hex != null)
		{
			hex = hex.Replace("{", string.Empty).Replace("}", string.Empty).Replace("-", string.Empty);
		}
		if (string.IsNullOrEmpty(hex))
		{
			return null;
		}
		List<byte> list = new List<byte>();
		for (int i = 0; i < hex.Length; i += 2)
		{
			list.Add((byte)ParseHexByte(hex[i], hex[i + 1]));
		}
		return list.ToArray();
	}

	private static char ParseHexByte(char high, char low)
	{
		// high + low.ToString() joins the two characters into one two-digit string before it is
		// parsed as hex.
		return (char)byte.Parse(high + low.ToString(), NumberStyles.HexNumber);
	}

	/// <summary>
	/// The source must be seekable. The copy is taken from position zero, then both the source and
	/// the clone are set to the source's original position.
	/// </summary>
	public static Stream CloneStream(Stream source)
	{
		Stream stream = new MemoryStream((int)source.Length);
		long position = source.Position;
		source.Position = 0L;
		CopyStream(source, stream);
		source.Position = (stream.Position = position);
		return stream;
	}

	/// <summary>
	/// Rewinds before reading. When skipToElement is set, the reader skips the declaration,
	/// comments and whitespace until it stands on the first element.
	/// </summary>
	public static XmlReader CreateXmlReaderSkippingToElement(Stream stream, bool skipToElement)
	{
		stream.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(stream);
		if (skipToElement)
		{
			while (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Read();
			}
		}
		return xmlReader;
	}

	public static XmlReader CreateXmlReader(Stream stream)
	{
		return CreateXmlReaderSkippingToElement(stream, true);
	}

	public static XmlWriter CreateEncodedXmlWriter(Stream stream, Encoding encoding)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.Encoding = encoding;
		return XmlWriter.Create(stream, xmlWriterSettings);
	}

	public static XmlWriter CreateTextXmlWriter(TextWriter writer)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		return XmlWriter.Create(writer, xmlWriterSettings);
	}

	public static XmlWriter CreateIndentedXmlWriter(TextWriter writer, bool indent)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.Indent = indent;
		return XmlWriter.Create(writer, xmlWriterSettings);
	}

	/// <summary>
	/// WriteNode copies the reader's current node and its subtree without default attributes. Flush
	/// pushes buffered output into the stream before the rewind, and the writer is not disposed, so
	/// the stream stays open for the caller.
	/// </summary>
	public static MemoryStream XmlReaderToStream(XmlReader reader)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = CreateEncodedXmlWriter(memoryStream, Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		memoryStream.Position = 0L;
		return memoryStream;
	}

	/// <summary>
	/// Builds each name from bytes through Encoding.Default. Values not listed, Solid among them,
	/// return null.
	/// </summary>
	internal static string GetLineDashingName(LineDashing dashing)
	{
		switch (dashing)
		{
		case LineDashing.Dot:
			return Encoding.Default.GetString(new byte[1] { 46 });
		case LineDashing.DashGEL:
			return Encoding.Default.GetString(new byte[2] { 45, 46 });
		case LineDashing.LongDashGEL:
			return Encoding.Default.GetString(new byte[2] { 45, 45 });
		case LineDashing.DashDotGEL:
			return Encoding.Default.GetString(new byte[3] { 45, 46, 45 });
		case LineDashing.LongDashDotGEL:
			return Encoding.Default.GetString(new byte[3] { 45, 45, 46 });
		case LineDashing.LongDashDotDotGEL:
			return Encoding.Default.GetString(new byte[4] { 45, 45, 46, 46 });
		}
		return null;
	}

	/// <summary>
	/// Null or unrecognized text falls back to Solid.
	/// </summary>
	internal static LineDashing ParseLineDashing(string value)
	{
		if (value != null)
		{
			switch (value)
			{
			case "solid":
			case "dot":
				return LineDashing.Dot;
			case "dash":
				return LineDashing.DashGEL;
			case "lgDash":
				return LineDashing.DashDot;
			case "dashDot":
				return LineDashing.LongDashGEL;
			case "lgDashDot":
				return LineDashing.LongDashDotGEL;
			case "lgDashDotDot":
				return LineDashing.LongDashDotDotGEL;
			}
		}
		return LineDashing.Solid;
	}

	/// <summary>
	/// Simple and any unlisted style return null.
	/// </summary>
	internal static string GetTextBoxLineStyleName(TextBoxLineStyle style)
	{
		switch (style)
		{
		case TextBoxLineStyle.Double:
			return Encoding.Default.GetString(new byte[1] { 71 });
		case TextBoxLineStyle.ThickThin:
			return Encoding.Default.GetString(new byte[1] { 75 });
		case TextBoxLineStyle.ThinThick:
			return Encoding.Default.GetString(new byte[1] { 76 });
		case TextBoxLineStyle.Triple:
			return Encoding.Default.GetString(new byte[1] { 73 });
		}
		return null;
	}

	/// <summary>
	/// Null or unrecognized text falls back to Simple.
	/// </summary>
	internal static TextBoxLineStyle ParseTextBoxLineStyle(string value)
	{
		if (value != null)
		{
			if (value == Encoding.Default.GetString(new byte[1] { 75 }))
			{
				return TextBoxLineStyle.ThinThick;
			}
			if (value == Encoding.Default.GetString(new byte[1] { 76 }))
			{
				return TextBoxLineStyle.ThickThin;
			}
			if (value == Encoding.Default.GetString(new byte[1] { 71 }))
			{
				return TextBoxLineStyle.Double;
			}
			if (value == Encoding.Default.GetString(new byte[1] { 73 }))
			{
				return TextBoxLineStyle.Triple;
			}
		}
		return TextBoxLineStyle.Simple;
	}

	/// <summary>
	/// Styles not listed map to BorderStyle.None.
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
		}
		return BorderStyle.None;
	}
}
