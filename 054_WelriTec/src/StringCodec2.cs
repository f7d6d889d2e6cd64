/*
 * Encodes and decodes length-prefixed strings in binary streams, in UTF-16, a fixed ANSI encoding
 * or any code page a caller names, and maps small integer codes to LanguageId values. Writers and
 * readers come in matched pairs. Both sides must agree on the prefix type (byte, ushort, short or
 * int), on whether it counts chars or bytes, and on whether it includes a terminator. Most reads
 * pass their byte count through ClampCount, so a seekable stream is never asked for more bytes
 * than remain. The static constructor fills the two hashtables once, and the two conversion
 * methods then look codes up in them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

internal class StringCodec2 
{
	private static readonly Encoding unicodeEncoding = Encoding.Unicode;
	private static readonly Encoding ansiEncoding = Encoding.GetEncoding(1252);

	#region  Methods

    internal static Encoding GetEncoding(bool unicode)
    {
        if (unicode)
        {
            return unicodeEncoding;
        }
        return ansiEncoding;
    }

    /// <summary>
    /// UTF-16 strings carry a ushort char count that is doubled to bytes, and ANSI strings carry a
    /// byte count. If StringHelper.nnn returns false, the length drops to zero and no text bytes
    /// are read. When terminated is set, the trailing zero char or byte is read and discarded so
    /// the stream ends up past it.
    /// </summary>
    internal static string ReadString(BinaryReader reader, bool unicode, bool terminated)
    {
        int length;
        string text;
        if (unicode)
        {
            length = reader.ReadUInt16() * 2;
            if (!StringHelper.nnn(reader, length))
            {
                length = 0;
            }
            byte[] unicodeBytes = reader.ReadBytes(length);
            text = GetEncoding(unicode).GetString(unicodeBytes);
            if (terminated)
            {
                reader.ReadUInt16();
            }
            return text;
        }
        int count = reader.ReadByte();
        byte[] bytes = reader.ReadBytes(count);
        text = GetEncoding(unicode).GetString(bytes);
        if (terminated)
        {
            reader.ReadByte();
        }
        return text;
    }

    /// <summary>
    /// Returns the number of bytes written, prefix and terminator included, measured from the
    /// stream position. Null is written as empty, and text longer than maxLength chars is cut
    /// before encoding.
    /// </summary>
    internal static int WriteString(string text, int maxLength, BinaryWriter writer, bool unicode, bool terminated)
    {
        byte[] unicodeBytes;
        int start = (int) writer.BaseStream.Position;
        string value;
        if (text != null)
        {
            value = text;
        }
        else
        {
            value = "";
        }
        text = value;
        if (text.Length > maxLength)
        {
            text = text.Substring(0, maxLength);
        }
        if (!unicode)
        {
            // The byte prefix caps at 255, so a 300-char string writes prefix 255 and only the
            // first 255 encoded bytes.
            int count = (byte) Math.Min(text.Length, 0xff);
            writer.Write((byte) count);
            byte[] buffer = GetEncoding(false).GetBytes(text);
            writer.Write(buffer, 0, count);
            if (terminated)
            {
                writer.Write((byte) 0);
            }
        }
        else
        {
            writer.Write((ushort) text.Length);
            unicodeBytes = GetEncoding(true).GetBytes(text);
            writer.Write(unicodeBytes);
            if (terminated)
            {
                writer.Write((ushort) 0);
            }
        }
        return (((int) writer.BaseStream.Position) - start);
    }

    /// <summary>
    /// Writes a record of exactly size bytes: a ushort char count, the text, then zero padding.
    /// With size 64 at most 31 chars fit, and "abc" writes 2 + 6 + 56 = 64 bytes. ReadUnicodeFixed
    /// reads it back.
    /// </summary>
    internal static void WriteUnicodeFixed(string text, BinaryWriter writer, int size)
    {
        int maxChars = size / 2 - 1;
        int charCount = Math.Min(text.Length, maxChars);
        writer.Write((ushort) charCount);
        byte[] bytes = GetEncoding(true).GetBytes(text);
        int count = charCount * 2;
        writer.Write(bytes, 0, count);
        int padding = size - count - 2;
        writer.Write(new byte[padding]);
    }

    /// <summary>
    /// The int prefix is a byte count that includes a two-byte terminator, as WriteCountedUnicode
    /// writes it.
    /// </summary>
    internal static string ReadUnicodeString(System.IO.BinaryReader reader)
    {
        int byteCount = reader.ReadInt32();
        return ReadUnicodeChars(reader, byteCount);
    }

    /// <summary>
    /// The int prefix counts chars including the terminator, as WriteUnicodeStringWithLength writes
    /// it, and is doubled to bytes here.
    /// </summary>
    internal static string ReadUnicodeStringByCount(System.IO.BinaryReader reader)
    {
        int byteCount = reader.ReadInt32() * 2;
        return ReadUnicodeChars(reader, byteCount);
    }

    internal static void WriteCountedUnicode(string text, System.IO.BinaryWriter writer)
    {
        writer.Write(UnicodeByteCount(text));
        WriteUnicodeBytes(text, writer);
    }

    /// <summary>
    /// Adds one char for the terminator, so "ab" gives 6 bytes.
    /// </summary>
    internal static int UnicodeByteCount(string text)
    {
        return TerminatedCharCount(text) * 2;
    }

    /// <summary>
    /// Reads byteCount bytes, clamped to what remains, and decodes all but the last two, which are
    /// the terminator. For "ab", 6 bytes are read and 4 are decoded. A count of 1 or 2 still
    /// consumes those bytes but returns empty.
    /// </summary>
    internal static string ReadUnicodeChars(System.IO.BinaryReader reader, int byteCount)
    {
		if (byteCount <= 0)
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(ClampCount(reader, byteCount));
		int count = Math.Min(bytes.Length, byteCount - 2);
		if (count <= 0)
		{
			return string.Empty;
		}
		return unicodeEncoding.GetString(bytes, 0, count);
	}

    /// <summary>
    /// On a seekable stream the count is limited to the bytes left, so 20 requested with 10
    /// remaining gives 10. Non-seekable streams pass the count through unchanged, and non-positive
    /// counts give 0.
    /// </summary>
    private static int ClampCount(System.IO.BinaryReader reader, int count)
    {
        if (count <= 0)
        {
            return 0;
        }
        Stream stream = reader.BaseStream;
        if (stream.CanSeek)
        {
            long remaining = stream.Length - stream.Position;
            if (remaining < count)
            {
                return (int) Math.Max(0L, remaining);
            }
        }
        return count;
    }

    internal static int TerminatedCharCount(string text)
    {
        return (text.Length + 1);
    }

    /// <summary>
    /// length is in chars, and UTF-16 reads two bytes per char.
    /// </summary>
    internal static char[] ReadChars(System.IO.BinaryReader reader, bool unicode, int length)
    {
        int count;
        if (unicode)
        {
            count = length * 2;
        }
        else
        {
            count = length;
        }
        byte[] buffer = reader.ReadBytes(ClampCount(reader, count));
        return GetEncoding(unicode).GetChars(buffer);
    }

    internal static string ReadCountedAnsi(System.IO.BinaryReader reader)
    {
        int byteCount = reader.ReadInt32();
        return ReadAnsiBytes(reader, byteCount);
    }

    /// <summary>
    /// Works like ReadUnicodeChars but drops a single trailing terminator byte.
    /// </summary>
    internal static string ReadAnsiBytes(System.IO.BinaryReader reader, int byteCount)
    {
        if (byteCount <= 0)
        {
            return string.Empty;
        }
        byte[] bytes = reader.ReadBytes(ClampCount(reader, byteCount));
        int count = Math.Min(bytes.Length, byteCount - 1);
        if (count <= 0)
        {
            return string.Empty;
        }
        return ansiEncoding.GetString(bytes, 0, count);
    }

    /// <summary>
    /// The new buffer has room for one extra char that GetBytes leaves zero, and that char is
    /// written as the terminator.
    /// </summary>
    internal static int WriteUnicodeBytes(string text, System.IO.BinaryWriter writer)
    {
        int byteCount = UnicodeByteCount(text);
        byte[] buffer = new byte[byteCount];
        unicodeEncoding.GetBytes(text, 0, text.Length, buffer, 0);
        writer.Write(buffer);
        return buffer.Length;
    }

    internal static void WriteUnicodeStringWithLength(string text, System.IO.BinaryWriter writer)
    {
        writer.Write(TerminatedCharCount(text));
        WriteUnicodeBytes(text, writer);
    }

    /// <summary>
    /// Reads a WriteUnicodeFixed record: the char count is capped at size - 2 bytes, then the
    /// stream seeks to start + size so the padding is skipped whatever the count said.
    /// </summary>
    internal static string ReadUnicodeFixed(System.IO.BinaryReader reader, int size)
    {
        int start = (int) reader.BaseStream.Position;
        int count = reader.ReadUInt16() * 2;
        count = Math.Min(count, size - 2);
        byte[] buffer = reader.ReadBytes(ClampCount(reader, count));
        string str = unicodeEncoding.GetString(buffer);
        reader.BaseStream.Position = start + size;
        return str;
    }

    /// <summary>
    /// length counts bytes including the terminator, and only length - 1 bytes are decoded. The
    /// terminator byte is consumed only when all of them were read. A zero or negative length reads
    /// nothing.
    /// </summary>
    internal static string ReadCodePageString(System.IO.BinaryReader reader, int length, int codePage)
    {
        byte[] bytes = reader.ReadBytes(ClampCount(reader, length - 1));
        if (length > 0 && bytes.Length == length - 1)
        {
            reader.ReadByte();
        }
        return Encoding.GetEncoding(codePage).GetString(bytes);
    }

    internal static string ReadCountedCodePageString(System.IO.BinaryReader reader, int codePage)
    {
		int length = reader.ReadInt32();
		return ReadCodePageFixed(reader, length, codePage);
	}

    /// <summary>
    /// Pairs with WriteCodePageString called with writeLength true, whose short prefix already
    /// counts the terminator.
    /// </summary>
    internal static string ReadCodePageStringByLength(System.IO.BinaryReader reader, int codePage)
    {
        int length = reader.ReadInt16();
        return ReadCodePageString(reader, length, codePage);
    }

    /// <summary>
    /// Same as ReadCodePageString, except that it returns empty at once for a non-positive length.
    /// </summary>
    internal static string ReadCodePageFixed(System.IO.BinaryReader reader, int length, int codePage)
    {
        if (length <= 0)
        {
            return string.Empty;
        }
        byte[] bytes = reader.ReadBytes(ClampCount(reader, length - 1));
        if (bytes.Length == length - 1)
        {
            reader.ReadByte();
        }
        return Encoding.GetEncoding(codePage).GetString(bytes);
    }

    internal static void WriteCodePageString(System.IO.BinaryWriter writer, string text, int codePage, bool writeLength)
    {
        byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
        if (writeLength)
        {
            // The written length counts encoded text bytes plus the terminator.
            writer.Write((short) (bytes.Length + 1));
        }
        writer.Write(bytes);
        writer.Write((byte) 0);
    }

	/// <summary>
	/// The constructor is private because every other member of the class is static.
	/// </summary>
	private StringCodec2() 
	{
	}

	#endregion

    #region HashTable

    private static readonly Hashtable codeToLanguage = new Hashtable();
    private static readonly Hashtable languageToCode = new Hashtable();

    /// <summary>
    /// The array alternates an int code and its LanguageId for codes 0 to 4, and it is passed to
    /// CollectionUtil.uhh together with both tables.
    /// </summary>
    static StringCodec2() 
    {
        object[] pairs = new object[10];
        pairs[0] = 0;
        pairs[1] = default(LanguageId);
        pairs[2] = 1;
        pairs[3] = LanguageId.Japanese;
        pairs[4] = 2;
        pairs[5] = LanguageId.ChineseSingapore;
        pairs[6] = 3;
        pairs[7] = LanguageId.Korean;
        pairs[8] = 4;
        pairs[9] = LanguageId.ChineseTaiwan;
        CollectionUtil.uhh(pairs, (IDictionary) codeToLanguage, (IDictionary) languageToCode);
    }

    /// <summary>
    /// Looks the code up in codeToLanguage through CollectionUtil.uhi, passing default(LanguageId)
    /// as the last argument.
    /// </summary>
    internal static LanguageId LanguageFromCode(int code)
    {
        return (LanguageId) CollectionUtil.uhi(codeToLanguage, code, default(LanguageId));
    }

    internal static int CodeFromLanguage(LanguageId language)
    {
        return (int) CollectionUtil.uhi(languageToCode, language, 0);
    }

    #endregion
}
