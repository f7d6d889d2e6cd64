/*
 * Converts between .NET strings and the length-prefixed, terminated or fixed-size string layouts
 * in binary streams, using UTF-16, Windows-1252 or a given code page, and also maps sub-document
 * kinds and locale numbers. Readers and writers come in matching pairs that agree on what the
 * prefix counts: characters, bytes, or a count that includes the terminator. The static
 * constructor sets the shared encodings and fills both locale tables before any method runs.
 */
using System.Text;
using System;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class FormStringReader
{
	private static readonly Encoding unicodeEncoding;

	private static readonly Encoding ansiEncoding;

	private static readonly System.Collections.Hashtable lcidToLocale;

	private static readonly System.Collections.Hashtable localeToLcid;

	private FormStringReader()
	{
	}

    /// <summary>
    /// Gets the encoding used for encoding strings.
    /// </summary>
    /// <param name="isUnicode">Selects Unicode; otherwise the Windows-1252 code page is used.</param>
    internal static Encoding SelectEncoding(bool isUnicode)
	{
		if (isUnicode)
	    {
                return unicodeEncoding;
		}
		return ansiEncoding;
	}

	internal static string ReadVariableString(System.IO.BinaryReader reader, bool isUnicode, bool isTerminated)
	{
		if (isUnicode)
		{
			// The 16-bit prefix counts characters, so it is doubled into bytes; when the check
			// fails, zero bytes are read and the result is empty, though the prefix has already
			// been consumed.
			int byteCount = reader.ReadUInt16() * 2;
			if (!StringHelper.ᜀ(reader, byteCount))
			{
				byteCount = 0;
			}
			byte[] unicodeBytes = reader.ReadBytes(byteCount);
			string unicodeText = SelectEncoding(isUnicode).GetString(unicodeBytes);
			// The terminator is read and discarded so the reader ends just past the string.
			if (isTerminated)
			{
				reader.ReadUInt16();
			}
			return unicodeText;
		}
		// The ANSI prefix is a single byte, so at most 255 characters are read.
		int length = reader.ReadByte();
		byte[] ansiBytes = reader.ReadBytes(length);
		string ansiText = SelectEncoding(isUnicode).GetString(ansiBytes);
		if (isTerminated)
		{
			reader.ReadByte();
		}
		return ansiText;
	}

	/// <summary>
	/// Returns the bytes written, measured by stream position; for example "abc" gives 2 + 6 + 2 =
	/// 10 in terminated Unicode and 1 + 3 + 1 = 5 in terminated ANSI.
	/// </summary>
	internal static int WriteFixedString(string text, int maxLength, System.IO.BinaryWriter writer, bool isUnicode, bool isTerminated)
	{
		int startPosition = (int)writer.BaseStream.Position;
		// A null text is written as an empty string with a zero prefix.
		text = text ?? "";
		if (text.Length > maxLength)
		{
			text = text.Substring(0, maxLength);
		}
		if (isUnicode)
		{
			writer.Write((ushort)text.Length);
			byte[] unicodeBytes = SelectEncoding(true).GetBytes(text);
			writer.Write(unicodeBytes);
			if (isTerminated)
			{
				writer.Write((ushort)0);
			}
		}
		else
		{
			// The count fits the one-byte prefix that ReadVariableString reads.
			int count = (byte)System.Math.Min(text.Length, 255);
			writer.Write((byte)count);
			byte[] ansiBytes = SelectEncoding(false).GetBytes(text);
			writer.Write(ansiBytes, 0, count);
			if (isTerminated)
			{
				writer.Write((byte)0);
			}
		}
		return (int)writer.BaseStream.Position - startPosition;
	}

	internal static string ReadUnicodeFixed(System.IO.BinaryReader reader, int size)
	{
		int startPosition = (int)reader.BaseStream.Position;
		int byteCount = reader.ReadUInt16() * 2;
		// The first two bytes of the slot hold the prefix, so the text may use at most size - 2
		// bytes.
		byteCount = System.Math.Min(byteCount, size - 2);
		byte[] bytes = reader.ReadBytes(byteCount);
		string text = unicodeEncoding.GetString(bytes);
		// Seeking to start + size skips the padding, so the next field begins right after the slot
		// whatever length was stored.
		reader.BaseStream.Position = startPosition + size;
		return text;
	}

	internal static void WriteUnicodeFixed(string text, System.IO.BinaryWriter writer, int size)
	{
		// Two bytes go to the prefix; for example size 34 and "hello" gives maxChars 16, 10 text
		// bytes and 22 padding bytes, for exactly 2 + 10 + 22 = 34.
		int maxChars = size / 2 - 1;
		int charCount = System.Math.Min(text.Length, maxChars);
		writer.Write((ushort)charCount);
		byte[] bytes = unicodeEncoding.GetBytes(text);
		int byteCount = charCount * 2;
		writer.Write(bytes, 0, byteCount);
		int paddingSize = size - byteCount - 2;
		writer.Write(new byte[paddingSize]);
	}

	internal static string ReadTerminatedUnicode(System.IO.BinaryReader reader, int byteCount)
	{
		if (byteCount <= 0 || !StringHelper.ᜀ(reader, byteCount))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(byteCount);
		// The last two bytes are the terminator and are left out, so byteCount 8 yields 3
		// characters; Max keeps a 1-byte count from giving a negative length.
		return unicodeEncoding.GetString(bytes, 0, System.Math.Max(bytes.Length - 2, 0));
	}

	internal static string ReadSizedUnicode(System.IO.BinaryReader reader)
	{
		// This prefix is a byte count that includes the terminator, as WriteSizedUnicode writes
		// it.
		int byteCount = reader.ReadInt32();
		return ReadTerminatedUnicode(reader, byteCount);
	}

	internal static string ReadCountedUnicode(System.IO.BinaryReader reader)
	{
		// This prefix is a character count including the terminator, as WriteCountedUnicode writes
		// it, so it is doubled into bytes.
		int byteCount = reader.ReadInt32() * 2;
		return ReadTerminatedUnicode(reader, byteCount);
	}

    internal static int WriteUnicodeBytes(string text, System.IO.BinaryWriter writer)
	{
		// The buffer has room for one more character than the text and GetBytes fills only
		// text.Length * 2 bytes, so the last two stay zero as the terminator; "ab" gives 6 bytes.
		byte[] bytes = new byte[GetUnicodeByteCount(text)];
		unicodeEncoding.GetBytes(text, 0, text.Length, bytes, 0);
		writer.Write(bytes);
		return bytes.Length;
	}

	internal static void WriteCountedUnicode(string text, System.IO.BinaryWriter writer)
	{
		writer.Write(GetCharCount(text));
		WriteUnicodeBytes(text, writer);
	}

	internal static void WriteSizedUnicode(string text, System.IO.BinaryWriter writer)
	{
		writer.Write(GetUnicodeByteCount(text));
		WriteUnicodeBytes(text, writer);
	}

	internal static int GetUnicodeByteCount(string text)
	{
		return GetCharCount(text) * 2;
	}

    internal static int GetCharCount(string text)
	{
		// The extra one counts the terminator; text must not be null.
		return text.Length + 1;
	}

	internal static string ReadAnsiTerminated(System.IO.BinaryReader reader, int byteCount)
	{
		if (byteCount <= 0 || !StringHelper.ᜀ(reader, byteCount))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(byteCount);
		// One trailing byte, the terminator, is left out of the decoded text.
		return ansiEncoding.GetString(bytes, 0, System.Math.Max(bytes.Length - 1, 0));
	}

	internal static string ReadAnsiPrefixed(System.IO.BinaryReader reader)
	{
		int byteCount = reader.ReadInt32();
		return ReadAnsiTerminated(reader, byteCount);
	}

	internal static char[] ReadChars(System.IO.BinaryReader reader, bool isUnicode, int charCount)
	{
		// For Unicode each character takes two bytes, so the count is doubled before reading.
		return SelectEncoding(isUnicode).GetChars(reader.ReadBytes(isUnicode ? (charCount * 2) : charCount));
	}

    internal static string ReadCodePageCounted(System.IO.BinaryReader reader, int byteCount, int codePage)
	{
		if (byteCount <= 0 || !StringHelper.ᜀ(reader, byteCount))
		{
			return string.Empty;
		}
		// The count includes the terminator, which is read separately and dropped.
		byte[] bytes = reader.ReadBytes(byteCount - 1);
		reader.ReadByte();
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}

    internal static string ReadCodePageShortPrefixed(System.IO.BinaryReader reader, int codePage)
	{
		// The 16-bit prefix matches what WriteCodePageString writes when writeLength is true.
		return ReadCodePageCounted(reader, reader.ReadInt16(), codePage);
	}

    internal static string ReadCodePageIntPrefixed(System.IO.BinaryReader reader, int codePage)
	{
		int byteCount = reader.ReadInt32();
		return ReadCodePageFixed(reader, byteCount, codePage);
	}

	internal static string ReadCodePageFixed(System.IO.BinaryReader reader, int byteCount, int codePage)
	{
		if (byteCount <= 0 || !StringHelper.ᜀ(reader, byteCount))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(byteCount - 1);
		reader.ReadByte();
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}

	internal static void WriteCodePageString(System.IO.BinaryWriter writer, string text, int codePage, bool writeLength)
	{
		byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
		if (writeLength)
		{
			// The prefix counts the zero byte written after the text, so "abc" in code page 1252
			// writes 4, three text bytes, then 0.
			writer.Write((short)(bytes.Length + 1));
		}
		writer.Write(bytes);
		writer.Write((byte)0);
	}

    internal static SubDocumentType ToTextboxSubDocument(SubDocumentType subDocumentType)
	{
		// Only Main and Header have textbox counterparts; any other value throws.
		switch (subDocumentType)
		{
		case SubDocumentType.Main:
			return SubDocumentType.Textbox;
		case SubDocumentType.Header:
			return SubDocumentType.HeaderTextBox;
		default:
			throw new System.InvalidOperationException(BookmarkStart.b("羦嗨鄪趬鏮⺰❲搴瀶迸⎺弼△崾检繂弄❆圈乊蛌ᕎ䣐㍒㙔㙖䩘᭚", 12));
		}
	}

	internal static EscherDrawingType ToEscherDrawingType(SubDocumentType subDocumentType)
	{
		switch (subDocumentType)
		{
		case SubDocumentType.Main:
			return EscherDrawingType.Main;
		case SubDocumentType.Header:
			return EscherDrawingType.Header;
		default:
			throw new System.InvalidOperationException(BookmarkStart.b("羦嗨鄪趬鏮⺰❲搴瀶迸⎺弼△崾检繂弄❆圈乊蛌ᕎ䣐㍒㙔㙖䩘᭚", 5));
		}
	}

	internal static LocaleIDs LcidToLocale(int lcid)
	{
		return (LocaleIDs)DictionaryHelper.ᜀ(lcidToLocale, lcid, LocaleIDs.LanguageNotSet);
	}

	internal static int LocaleToLcid(LocaleIDs locale)
	{
		return (int)DictionaryHelper.ᜀ(localeToLcid, locale, 0);
	}


	static FormStringReader()
	{
		unicodeEncoding = Encoding.Unicode;
		ansiEncoding = Encoding.GetEncoding(1252);
		lcidToLocale = new System.Collections.Hashtable();
		localeToLcid = new System.Collections.Hashtable();
		// Five pairs, each a number followed by its LocaleIDs value, given together with both
		// tables.
		object[] values = new object[10] { 0, LocaleIDs.LanguageNotSet, 1, LocaleIDs.ja_JP, 2, LocaleIDs.zh_SG, 3, LocaleIDs.ko_KR, 4, LocaleIDs.zh_TW };
		DictionaryHelper.ᜁ(values, lcidToLocale, localeToLcid);
	}
}
