/*
 * Reads and writes the string layouts of a binary document format over BinaryReader and
 * BinaryWriter, in UTF-16 little-endian, code page 1252 or a caller-given code page. The layouts
 * are a length prefix with an optional terminator, a fixed-size padded field, and zero-terminated
 * strings sized in bytes or characters. Each reader consumes the layout its matching writer
 * produces, such as WriteXstzString with ReadXstzStringWithByteLength. Several readers first pass
 * the reader and length to sprᯜ.ᜀ and give an empty result when it returns false. It also maps
 * sub-document types to text-box and drawing types, and language codes to locale IDs through two
 * tables built in the static constructor.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class BinaryStringUtils
{
	/// <summary>
	/// Private, so the class is used only through its static members.
	/// </summary>
	private BinaryStringUtils()
	{
	}

	internal static Encoding GetEncoding(bool unicode)
	{
		if (!unicode)
		{
			return BinaryStringUtils.ansiEncoding;
		}
		return BinaryStringUtils.unicodeEncoding;
	}

	internal static string ReadVarLengthString(BinaryReader reader, bool unicode, bool readTerminator)
	{
		if (unicode)
		{
			// Unicode layout is a 16-bit character count, count*2 UTF-16 bytes and an optional
			// 2-byte terminator; a count of 3 reads 6 bytes, or 10 in all with the terminator.
			int length = reader.ReadUInt16() * 2;
			// When sprᯜ.ᜀ returns false, no text bytes are read and the result is empty, but a
			// requested terminator is still consumed.
			if (!sprᯜ.ᜀ(reader, length))
			{
				length = 0;
			}
			byte[] bytes = reader.ReadBytes(length);
			string text = BinaryStringUtils.GetEncoding(unicode).GetString(bytes);
			if (readTerminator)
			{
				reader.ReadUInt16();
			}
			return text;
		}
		// The ANSI layout has a one-byte count, so at most 255 characters, and a one-byte
		// terminator.
		int count = reader.ReadByte();
		byte[] ansiBytes = reader.ReadBytes(count);
		string result = BinaryStringUtils.GetEncoding(unicode).GetString(ansiBytes);
		if (readTerminator)
		{
			reader.ReadByte();
		}
		return result;
	}

	internal static int WriteVarLengthString(string text, int maxSz, BinaryWriter writer, bool unicode, bool writeTerminator)
	{
		// The return value is the number of bytes written, taken from stream positions; "abc" with
		// a terminator gives 2+6+2 = 10 in Unicode and 1+3+1 = 5 in ANSI.
		int start = (int)writer.BaseStream.Position;
		text = (text != null) ? text : "";
		// Truncation to maxSz happens before either prefix is written, so the prefix always
		// matches the bytes that follow.
		if (text.Length > maxSz)
		{
			text = text.Substring(0, maxSz);
		}
		if (unicode)
		{
			writer.Write((ushort)text.Length);
			byte[] bytes = BinaryStringUtils.GetEncoding(true).GetBytes(text);
			writer.Write(bytes);
			if (writeTerminator)
			{
				writer.Write((ushort)0);
			}
		}
		else
		{
			// Capped at 255 so that the count fits the one-byte prefix.
			int count = (byte)Math.Min(text.Length, 255);
			writer.Write((byte)count);
			byte[] ansiBytes = BinaryStringUtils.GetEncoding(false).GetBytes(text);
			writer.Write(ansiBytes, 0, count);
			if (writeTerminator)
			{
				writer.Write((byte)0);
			}
		}
		return (int)writer.BaseStream.Position - start;
	}

	internal static string ReadFixedLengthString(BinaryReader reader, int cbFixed)
	{
		int position = (int)reader.BaseStream.Position;
		int num = reader.ReadUInt16() * 2;
		// Two bytes of the field hold the count; with cbFixed 64 at most 62 bytes (31 characters)
		// are decoded.
		num = Math.Min(num, cbFixed - 2);
		byte[] bytes = reader.ReadBytes(num);
		string @string = BinaryStringUtils.unicodeEncoding.GetString(bytes);
		// Seeking to start + cbFixed makes the field always take cbFixed bytes, whatever count it
		// stores.
		reader.BaseStream.Position = (long)(position + cbFixed);
		return @string;
	}

	internal static void WriteFixedLengthString(string str, BinaryWriter writer, int cbFixed)
	{
		// Matches ReadFixedLengthString: cbFixed 64 allows 31 characters, so "hello" writes count
		// 5, then 10 bytes, then 64-10-2 = 52 zero bytes.
		int nChars = cbFixed / 2 - 1;
		int count = Math.Min(str.Length, nChars);
		writer.Write((ushort)count);
		byte[] bytes = BinaryStringUtils.unicodeEncoding.GetBytes(str);
		int byteCount = count * 2;
		writer.Write(bytes, 0, byteCount);
		int padding = cbFixed - byteCount - 2;
		writer.Write(new byte[padding]);
	}

	internal static string ReadXstzString(BinaryReader reader, int fixedLength)
	{
		if (fixedLength == 0)
		{
			return string.Empty;
		}
		// fixedLength counts bytes including the 2-byte terminator; a value below 2 returns empty
		// without consuming anything.
		if (fixedLength < 2 || !sprᯜ.ᜀ(reader, fixedLength))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(fixedLength);
		// The terminator is read but not decoded; 8 bytes give 3 characters.
		return BinaryStringUtils.unicodeEncoding.GetString(bytes, 0, fixedLength - 2);
	}

	internal static string ReadXstzStringWithByteLength(BinaryReader reader)
	{
		int fixedLength = reader.ReadInt32();
		return BinaryStringUtils.ReadXstzString(reader, fixedLength);
	}

	internal static string ReadXstzStringWithCharLength(BinaryReader reader)
	{
		// This prefix counts characters including the terminator, so it is doubled into bytes.
		int fixedLength = reader.ReadInt32() * 2;
		return BinaryStringUtils.ReadXstzString(reader, fixedLength);
	}

	internal static int WriteXstzChars(string str, BinaryWriter writer)
	{
		// The array is one character longer than the text, and GetBytes fills only the first
		// str.Length*2 bytes, so the last two stay zero and form the terminator; "abc" gives 8
		// bytes.
		byte[] array = new byte[BinaryStringUtils.GetXstzByteCount(str)];
		BinaryStringUtils.unicodeEncoding.GetBytes(str, 0, str.Length, array, 0);
		writer.Write(array);
		return array.Length;
	}

	internal static void WriteXstzStringWithCharLength(string str, BinaryWriter writer)
	{
		// For "abc" this writes 4, which ReadXstzStringWithCharLength reads back.
		writer.Write(BinaryStringUtils.GetXstzCharCount(str));
		BinaryStringUtils.WriteXstzChars(str, writer);
	}

	internal static void WriteXstzString(string str, BinaryWriter writer)
	{
		// For "abc" this writes 8, which ReadXstzStringWithByteLength reads back.
		writer.Write(BinaryStringUtils.GetXstzByteCount(str));
		BinaryStringUtils.WriteXstzChars(str, writer);
	}

	internal static int GetXstzByteCount(string str)
	{
		return BinaryStringUtils.GetXstzCharCount(str) * 2;
	}

	internal static int GetXstzCharCount(string str)
	{
		return str.Length + 1;
	}

	internal static string ReadAnsiString(BinaryReader reader, int length)
	{
		if (length == 0)
		{
			return string.Empty;
		}
		if (length < 0 || !sprᯜ.ᜀ(reader, length))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(length);
		// length includes one terminator byte, which is read but not decoded.
		return BinaryStringUtils.ansiEncoding.GetString(bytes, 0, length - 1);
	}

	internal static string ReadShortXstzString(BinaryReader reader)
	{
		// The 32-bit prefix is a byte count, and the text is decoded as code page 1252 through
		// ReadAnsiString.
		int fixedLength = reader.ReadInt32();
		return BinaryStringUtils.ReadAnsiString(reader, fixedLength);
	}

	internal static char[] ReadChars(BinaryReader reader, bool unicode, int numChars)
	{
		// No prefix or terminator is read: numChars characters are numChars*2 bytes in Unicode.
		byte[] bytes = reader.ReadBytes(unicode ? (numChars * 2) : numChars);
		return BinaryStringUtils.GetEncoding(unicode).GetChars(bytes);
	}

	internal static string ReadTerminatedCodePageString(BinaryReader reader, int length, int codePage)
	{
		if (length <= 0 || !sprᯜ.ᜀ(reader, length))
		{
			return string.Empty;
		}
		// length includes the trailing terminator byte, which is read and discarded.
		byte[] bytes = reader.ReadBytes(length - 1);
		reader.ReadByte();
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}

	internal static string ReadShortCodePageString(BinaryReader reader, int codePage)
	{
		// Reads the 16-bit prefix written by WriteCodePageString with writeLength true; a negative
		// prefix gives an empty string.
		return BinaryStringUtils.ReadTerminatedCodePageString(reader, (int)reader.ReadInt16(), codePage);
	}

	internal static string ReadCodePageString(BinaryReader reader, int codePage)
	{
		int length = reader.ReadInt32();
		return BinaryStringUtils.ReadCodePageString(reader, length, codePage);
	}

	internal static string ReadCodePageString(BinaryReader reader, int length, int codePage)
	{
		if (length == 0)
		{
			return string.Empty;
		}
		if (length < 0 || !sprᯜ.ᜀ(reader, length))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(length - 1);
		reader.ReadByte();
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}

	internal static void WriteCodePageString(BinaryWriter writer, string str, int codePage, bool writeLength)
	{
		byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(str);
		if (writeLength)
		{
			// The prefix counts the terminator: "abc" in code page 1252 writes 4, the 3 bytes,
			// then 0. The terminator is written even when writeLength is false.
			writer.Write((short)(bytes.Length + 1));
		}
		writer.Write(bytes);
		writer.Write((byte)0);
	}

	internal static SubDocumentType GetTextBoxSubDocumentType(SubDocumentType subDocumentType)
	{
		// Only Main and Header have a text-box counterpart; any other value throws.
		switch (subDocumentType)
		{
		case SubDocumentType.Main:
			return SubDocumentType.Textbox;
		case SubDocumentType.Header:
			return SubDocumentType.HeaderTextBox;
		}
		throw new InvalidOperationException(BookmarkStart.b("", 4));
	}

	internal static EscherDrawingType GetEscherDrawingType(SubDocumentType subDocumentType)
	{
		// Same rule as GetTextBoxSubDocumentType: values other than Main and Header throw.
		switch (subDocumentType)
		{
		case SubDocumentType.Main:
			return EscherDrawingType.Main;
		case SubDocumentType.Header:
			return EscherDrawingType.Header;
		}
		throw new InvalidOperationException(BookmarkStart.b("", 5));
	}

	internal static LocaleIDs GetLocaleId(int languageCode)
	{
		return (LocaleIDs)sw.ᜀ(BinaryStringUtils.codeToLocale, languageCode, LocaleIDs.LanguageNotSet);
	}

	internal static int GetLanguageCode(LocaleIDs localeId)
	{
		return (int)sw.ᜀ(BinaryStringUtils.localeToCode, localeId, 0);
	}

	static BinaryStringUtils()
	{
		BinaryStringUtils.unicodeEncoding = Encoding.Unicode;
		// Code page 1252 is single-byte, which WriteVarLengthString depends on when it writes
		// count bytes for count characters.
		BinaryStringUtils.ansiEncoding = Encoding.GetEncoding(1252);
		BinaryStringUtils.codeToLocale = new Hashtable();
		BinaryStringUtils.localeToCode = new Hashtable();
		// The list alternates code and locale for codes 0 to 4; both tables are passed to sw.ᜁ,
		// and GetLocaleId and GetLanguageCode later pass them to sw.ᜀ.
		sw.ᜁ(new object[]
		{
			0,
			LocaleIDs.LanguageNotSet,
			1,
			LocaleIDs.ja_JP,
			2,
			LocaleIDs.zh_SG,
			3,
			LocaleIDs.ko_KR,
			4,
			LocaleIDs.zh_TW
		}, BinaryStringUtils.codeToLocale, BinaryStringUtils.localeToCode);
	}

	private static readonly Encoding unicodeEncoding;

	private static readonly Encoding ansiEncoding;

	private static readonly Hashtable codeToLocale;

	private static readonly Hashtable localeToCode;
}
