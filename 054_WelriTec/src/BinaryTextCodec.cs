/*
 * Reads and writes strings in several binary layouts, as UTF-16 through the shared unicode
 * encoding or as single-byte text through the ansi encoding or a caller-given code page. Most
 * readers have a matching writer that lays out the same bytes: ReadString with WriteString,
 * ReadFixedUnicode with WriteFixedUnicode, ReadCountedString and ReadCountedUnicodeString with
 * WriteCountedUnicodeBytes and WriteCountedUnicodeString, and ReadShortEncodedString with
 * WriteCountedString. It also keeps two lookup tables between small integer codes and LocaleIDs,
 * built once in the static constructor.
 */
using WelriTec.Fields.Shape;
using System;
using System.Collections;
using System.IO;
using System.Text;
internal class BinaryTextCodec
{
	private static readonly Encoding unicode;
	private static readonly Encoding ansi;
	private static readonly Hashtable languageByCode;
	private static readonly Hashtable codeByLanguage;
	private BinaryTextCodec()
	{
	}
	internal static Encoding SelectEncoding(bool isUnicode)
	{
		if (!isUnicode)
		{
			return BinaryTextCodec.ansi;
		}
		return BinaryTextCodec.unicode;
	}
	/// <summary>
	/// The length prefix depends on isUnicode. For UTF-16 it is a UInt16 character count, so a
	/// prefix of 5 means 10 bytes. Otherwise it is a single byte count, so ANSI text is at most 255
	/// bytes. With hasTerminator, the trailing zero is consumed but not returned, which leaves the
	/// reader at the next field.
	/// </summary>
	internal static string ReadString(BinaryReader reader, bool isUnicode, bool hasTerminator)
	{
		if (isUnicode)
		{
			int length = reader.ReadUInt16() * 2;
			// When this check fails, the length becomes 0 and the result is empty, but the prefix
			// and any terminator are still consumed.
			if (!StringUtil.__n5feceb66ffc86f38d952786c(reader, length))
			{
				length = 0;
			}
			byte[] bytes = reader.ReadBytes(length);
			string result = BinaryTextCodec.SelectEncoding(isUnicode).GetString(bytes);
			if (hasTerminator)
			{
				reader.ReadUInt16();
			}
			return result;
		}
		int ansiLength = reader.ReadByte();
		byte[] bytes2 = reader.ReadBytes(ansiLength);
		string result2 = BinaryTextCodec.SelectEncoding(isUnicode).GetString(bytes2);
		if (hasTerminator)
		{
			reader.ReadByte();
		}
		return result2;
	}
	/// <summary>
	/// Returns the number of bytes written, measured from the stream position. For example, "abc"
	/// with a terminator takes 2+6+2 = 10 bytes as UTF-16 and 1+3+1 = 5 bytes otherwise. Null text
	/// is written as empty, and text longer than maxLength is cut first.
	/// </summary>
	internal static int WriteString(string text, int maxLength, BinaryWriter writer, bool isUnicode, bool hasTerminator)
	{
		int start = (int)writer.BaseStream.Position;
		if (text == null)
		{
			text = "";
		}
		if (text.Length > maxLength)
		{
			text = text.Substring(0, maxLength);
		}
		if (isUnicode)
		{
			writer.Write((ushort)text.Length);
			byte[] bytes = BinaryTextCodec.SelectEncoding(true).GetBytes(text);
			writer.Write(bytes);
			if (hasTerminator)
			{
				writer.Write((ushort)0);
			}
		}
		else
		{
			// The ANSI count is clamped to 255 so that it fits in one byte. Only that many encoded
			// bytes are written, so text is cut here even when maxLength allows more.
			byte b = (byte)Math.Min(text.Length, 255);
			writer.Write(b);
			byte[] bytes2 = BinaryTextCodec.SelectEncoding(false).GetBytes(text);
			writer.Write(bytes2, 0, b);
			if (hasTerminator)
			{
				writer.Write((byte)0);
			}
		}
		return (int)writer.BaseStream.Position - start;
	}
	/// <summary>
	/// The field always spans fieldSize bytes, including its UInt16 prefix. After reading, the
	/// stream is moved to the field's end whatever the prefix said. With fieldSize 20 and a prefix
	/// of 15, the 30 bytes are capped to 18, which gives 9 characters.
	/// </summary>
	internal static string ReadFixedUnicode(BinaryReader reader, int fieldSize)
	{
		long position = reader.BaseStream.Position;
		int num = reader.ReadUInt16();
		num *= 2;
		num = Math.Min(num, fieldSize - 2);
		byte[] bytes = reader.ReadBytes(num);
		string result = BinaryTextCodec.unicode.GetString(bytes);
		reader.BaseStream.Position = position + fieldSize;
		return result;
	}
	/// <summary>
	/// With fieldSize 20, at most 9 characters fit. Writing "hello" gives a prefix of 5, 10 text
	/// bytes and 8 zero bytes, 20 bytes in all.
	/// </summary>
	internal static void WriteFixedUnicode(string text, BinaryWriter writer, int fieldSize)
	{
		int maxChars = fieldSize / 2 - 1;
		int charCount = Math.Min(text.Length, maxChars);
		writer.Write((ushort)charCount);
		byte[] bytes = BinaryTextCodec.unicode.GetBytes(text);
		int byteCount = charCount * 2;
		writer.Write(bytes, 0, byteCount);
		int paddingSize = fieldSize - byteCount - 2;
		writer.Write(new byte[paddingSize]);
	}
	/// <summary>
	/// byteCount includes a two-byte terminator, which is read but not decoded. A zero, negative or
	/// rejected count returns empty without reading.
	/// </summary>
	internal static string ReadUnicodeField(BinaryReader reader, int byteCount)
	{
		if (byteCount <= 0 || !StringUtil.__n5feceb66ffc86f38d952786c(reader, byteCount))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(byteCount);
		return BinaryTextCodec.unicode.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0));
	}
	/// <summary>
	/// This Int32 prefix is a byte count, while ReadCountedUnicodeString doubles a character count.
	/// Both counts include the terminator.
	/// </summary>
	internal static string ReadCountedString(BinaryReader reader)
	{
		int num = reader.ReadInt32();
		return BinaryTextCodec.ReadUnicodeField(reader, num);
	}
	internal static string ReadCountedUnicodeString(BinaryReader reader)
	{
		int num = reader.ReadInt32() * 2;
		return BinaryTextCodec.ReadUnicodeField(reader, num);
	}
	/// <summary>
	/// The buffer has room for one extra character, and GetBytes fills only text.Length*2 bytes, so
	/// the last two bytes stay zero as the terminator. For example, "ab" gives 6 bytes.
	/// </summary>
	internal static int WriteUnicodeChars(string text, BinaryWriter writer)
	{
		byte[] array = new byte[BinaryTextCodec.UnicodeByteCount(text)];
		BinaryTextCodec.unicode.GetBytes(text, 0, text.Length, array, 0);
		writer.Write(array);
		return array.Length;
	}
	internal static void WriteCountedUnicodeString(string text, BinaryWriter writer)
	{
		writer.Write(BinaryTextCodec.NullTerminatedLength(text));
		BinaryTextCodec.WriteUnicodeChars(text, writer);
	}
	internal static void WriteCountedUnicodeBytes(string text, BinaryWriter writer)
	{
		writer.Write(BinaryTextCodec.UnicodeByteCount(text));
		BinaryTextCodec.WriteUnicodeChars(text, writer);
	}
	internal static int UnicodeByteCount(string text)
	{
		return BinaryTextCodec.NullTerminatedLength(text) * 2;
	}
	internal static int NullTerminatedLength(string text)
	{
		return text.Length + 1;
	}
	internal static string ReadAnsiString(BinaryReader reader, int byteCount)
	{
		if (byteCount <= 0 || !StringUtil.__n5feceb66ffc86f38d952786c(reader, byteCount))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(byteCount);
		return BinaryTextCodec.ansi.GetString(bytes, 0, Math.Max(bytes.Length - 1, 0));
	}
	internal static string ReadCountedAnsiString(BinaryReader reader)
	{
		int length = reader.ReadInt32();
		return BinaryTextCodec.ReadAnsiString(reader, length);
	}
	internal static char[] ReadChars(BinaryReader reader, bool isUnicode, int charCount)
	{
		int count = (!isUnicode) ? charCount : (charCount * 2);
		byte[] bytes = reader.ReadBytes(count);
		return BinaryTextCodec.SelectEncoding(isUnicode).GetChars(bytes);
	}
	/// <summary>
	/// length includes a one-byte terminator. The first length-1 bytes are decoded with the given
	/// code page, and the last byte is skipped.
	/// </summary>
	internal static string ReadEncodedString(BinaryReader reader, int length, int codePage)
	{
		if (length <= 0 || !StringUtil.__n5feceb66ffc86f38d952786c(reader, length))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(length - 1);
		reader.ReadByte();
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}
	internal static string ReadShortEncodedString(BinaryReader reader, int codePage)
	{
		int length = reader.ReadInt16();
		return BinaryTextCodec.ReadEncodedString(reader, length, codePage);
	}
	/// <summary>
	/// This prefix is an Int32, whereas WriteCountedString writes an Int16.
	/// </summary>
	internal static string ReadCountedEncodedString(BinaryReader reader, int codePage)
	{
		int num = reader.ReadInt32();
		return BinaryTextCodec.ReadEncodedStringWithCodePage(reader, num, codePage);
	}
	internal static string ReadEncodedStringWithCodePage(BinaryReader reader, int length, int codePage)
	{
		if (length <= 0 || !StringUtil.__n5feceb66ffc86f38d952786c(reader, length))
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes(length - 1);
		reader.ReadByte();
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}
	/// <summary>
	/// The prefix is the encoded byte count plus one for the trailing zero, so "abc" gives a prefix
	/// of 4 and 6 bytes in all. When writeLength is false, the reader must get the length some
	/// other way.
	/// </summary>
	internal static void WriteCountedString(BinaryWriter writer, string text, int codePage, bool writeLength)
	{
		byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
		short value = (short)(bytes.Length + 1);
		if (writeLength)
		{
			writer.Write(value);
		}
		writer.Write(bytes);
		writer.Write((byte)0);
	}
	internal static WelriTec.LocaleIDs ToLanguage(int code)
	{
		return (WelriTec.LocaleIDs)DictionaryHelpers.__n5feceb66ffc86f38d952786c(BinaryTextCodec.languageByCode, code, WelriTec.LocaleIDs.LanguageNotSet);
	}
	internal static int ToLanguageCode(WelriTec.LocaleIDs language)
	{
		return (int)DictionaryHelpers.__n5feceb66ffc86f38d952786c(BinaryTextCodec.codeByLanguage, language, 0);
	}
	static BinaryTextCodec()
	{
		BinaryTextCodec.unicode = Encoding.Unicode;
		BinaryTextCodec.ansi = Encoding.GetEncoding(1252);
		BinaryTextCodec.languageByCode = new Hashtable();
		BinaryTextCodec.codeByLanguage = new Hashtable();
		// Codes and LocaleIDs values alternate, so entries must be added in pairs.
		object[] pairs = new object[]
		{
			0, WelriTec.LocaleIDs.LanguageNotSet,
			1, WelriTec.LocaleIDs.ja_JP,
			2, WelriTec.LocaleIDs.zh_SG,
			3, WelriTec.LocaleIDs.ko_KR,
			4, WelriTec.LocaleIDs.zh_TW
		};
		DictionaryHelpers.__n6b86b273ff34fce19d6b804e(pairs, BinaryTextCodec.languageByCode, BinaryTextCodec.codeByLanguage);
	}
}
