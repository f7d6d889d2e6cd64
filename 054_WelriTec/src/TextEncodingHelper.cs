/// <summary>
/// Reads and writes strings in binary streams in several layouts: length-prefixed with a byte,
/// ushort, short or int count; fixed-size fields padded with zeros; and null-terminated buffers.
/// Text is encoded as UTF-16 little-endian, as Windows-1252, or in a caller-supplied code page. A
/// unicode flag picks between the two static encodings. Two Hashtables, handed id and language
/// pairs in the static constructor, convert integer ids to Language values and back.
/// </summary>
internal class TextEncodingHelper
{
	private static readonly System.Text.Encoding unicodeEncoding;

	private static readonly System.Text.Encoding ansiEncoding;

	private static readonly System.Collections.Hashtable idToLanguage;

	private static readonly System.Collections.Hashtable languageToId;

	private TextEncodingHelper()
	{
	}

	internal static System.Text.Encoding GetEncoding(bool unicode)
	{
		if (!unicode)
		{
			return ansiEncoding;
		}
		return unicodeEncoding;
	}

	internal static string ReadVariableString(System.IO.BinaryReader reader, bool unicode, bool readTerminator)
	{
		if (unicode)
		{
			// The ushort prefix counts characters, so it is doubled to get bytes: a prefix of 5
			// reads 10 bytes.
			int length = reader.ReadUInt16() * 2;
			// When StringHelper.gnl returns false for this length, no text bytes are read and the
			// result is empty, though the terminator is still read if requested.
			if (!StringHelper.gnl(reader, length))
			{
				length = 0;
			}
			byte[] bytes = reader.ReadBytes(length);
			string text = GetEncoding(unicode).GetString(bytes);
			if (readTerminator)
			{
				reader.ReadUInt16();
			}
			return text;
		}
		// The ANSI layout uses a single byte count, so it holds at most 255 characters.
		int count = reader.ReadByte();
		byte[] data = reader.ReadBytes(count);
		string result = GetEncoding(unicode).GetString(data);
		if (readTerminator)
		{
			reader.ReadByte();
		}
		return result;
	}

	internal static int WriteVariableString(string text, int maxLength, System.IO.BinaryWriter writer, bool unicode, bool writeTerminator)
	{
		int start = (int)writer.BaseStream.Position;
		// Null is written as an empty string, and text longer than maxLength is cut to maxLength
		// characters.
		text = (text != null) ? text : "";
		if (text.Length > maxLength)
		{
			text = text.Substring(0, maxLength);
		}
		if (unicode)
		{
			// The prefix is the character count, followed by two bytes per character.
			writer.Write((ushort)text.Length);
			byte[] bytes = GetEncoding(true).GetBytes(text);
			writer.Write(bytes);
			if (writeTerminator)
			{
				writer.Write((ushort)0);
			}
		}
		else
		{
			// The count is capped at 255, and only that many encoded bytes are written. For
			// example, 300 characters write a prefix of 255 followed by the first 255 bytes.
			int count = (byte)System.Math.Min(text.Length, 255);
			writer.Write((byte)count);
			byte[] data = GetEncoding(false).GetBytes(text);
			writer.Write(data, 0, count);
			if (writeTerminator)
			{
				writer.Write((byte)0);
			}
		}
		// Returns the bytes written, measured from the stream position, including the prefix and
		// any terminator.
		return (int)writer.BaseStream.Position - start;
	}

	internal static string ReadFixedUnicode(System.IO.BinaryReader reader, int size)
	{
		int start = (int)reader.BaseStream.Position;
		int length = reader.ReadUInt16() * 2;
		// A field of size bytes holds a 2-byte prefix and then text, so at most size - 2 bytes are
		// read. For size 64 and prefix 40, this is min(80, 62) = 62 bytes.
		length = System.Math.Min(length, size - 2);
		byte[] bytes = reader.ReadBytes(length);
		string text = unicodeEncoding.GetString(bytes);
		// Seeks to the end of the whole field whatever was read, which skips the padding.
		reader.BaseStream.Position = start + size;
		return text;
	}

		internal static void WriteFixedUnicode(string text, System.IO.BinaryWriter writer, int size)
		{
			// Two bytes are reserved for the prefix, so size 64 allows 31 characters.
			int maxChars = size / 2 - 1;
			int charCount = System.Math.Min(text.Length, maxChars);
			writer.Write((ushort)charCount);
			byte[] bytes = unicodeEncoding.GetBytes(text);
			int byteCount = charCount * 2;
			writer.Write(bytes, 0, byteCount);
			// Zero padding makes the field exactly size bytes: 10 characters in 64 bytes leave 64
			// - 20 - 2 = 42 padding bytes.
			int count = size - byteCount - 2;
			writer.Write(new byte[count]);
		}

		internal static string ReadUnicodeString(System.IO.BinaryReader reader, int length)
		{
			if (length == 0)
			{
				return string.Empty;
			}
			byte[] array = reader.ReadBytes(length);
			// length counts bytes including a 2-byte null terminator, which is dropped from the
			// decoded text.
			return unicodeEncoding.GetString(array, 0, length - 2);
		}

		internal static string ReadPrefixedUnicode(System.IO.BinaryReader reader)
		{
			int length = reader.ReadInt32();
			return ReadUnicodeString(reader, length);
		}

		internal static string ReadCharCountUnicode(System.IO.BinaryReader reader)
		{
			// This prefix counts characters including the terminator, so it is doubled to get
			// bytes. It pairs with WriteUnicodeWithLength.
			int length = reader.ReadInt32() * 2;
			return ReadUnicodeString(reader, length);
		}

		internal static int WriteUnicodeBytes(string text, System.IO.BinaryWriter writer)
		{
			// The buffer has room for one extra character that stays zero, which gives the null
			// terminator: "ab" fills 4 of 6 bytes.
			byte[] array = new byte[GetUnicodeByteCount(text)];
			unicodeEncoding.GetBytes(text, 0, text.Length, array, 0);
			writer.Write(array);
			return array.Length;
		}

		internal static void WriteUnicodeWithLength(string text, System.IO.BinaryWriter writer)
		{
			// The prefix is the character count plus one, so "ab" writes 3 followed by 6 bytes.
			// ReadCharCountUnicode reads this layout.
			writer.Write(GetNullTerminatedLength(text));
			WriteUnicodeBytes(text, writer);
		}

		internal static void WriteCharCountUnicode(string text, System.IO.BinaryWriter writer)
		{
			// The prefix is the byte count including the terminator, so "ab" writes 6.
			// ReadPrefixedUnicode reads this layout.
			writer.Write(GetUnicodeByteCount(text));
			WriteUnicodeBytes(text, writer);
		}

		internal static int GetUnicodeByteCount(string text)
		{
			return GetNullTerminatedLength(text) * 2;
		}

		internal static int GetNullTerminatedLength(string text)
		{
			return text.Length + 1;
		}

		internal static string ReadAnsiString(System.IO.BinaryReader reader, int length)
		{
			if (length == 0)
			{
				return string.Empty;
			}
			byte[] array = reader.ReadBytes(length);
			// length includes a 1-byte terminator, which is dropped from the decoded text.
			return ansiEncoding.GetString(array, 0, length - 1);
		}

		internal static string ReadPrefixedAnsi(System.IO.BinaryReader reader)
		{
			int length = reader.ReadInt32();
			return ReadAnsiString(reader, length);
		}

		internal static char[] ReadChars(System.IO.BinaryReader reader, bool unicode, int count)
		{
			int byteCount;
			if (unicode)
			{
				// count is in characters, and Unicode uses two bytes per character.
				byteCount = count * 2;
			}
			else
			{
				byteCount = count;
			}
			byte[] bytes = reader.ReadBytes(byteCount);
			return GetEncoding(unicode).GetChars(bytes);
		}

		internal static string ReadCodePageTerminated(System.IO.BinaryReader reader, int length, int codePage)
		{
			// Reads length - 1 text bytes, then consumes the trailing terminator byte.
			byte[] bytes = reader.ReadBytes(length - 1);
			reader.ReadByte();
			return System.Text.Encoding.GetEncoding(codePage).GetString(bytes);
		}

		internal static string ReadShortCodePageString(System.IO.BinaryReader reader, int codePage)
		{
			int length = reader.ReadInt16();
			return ReadCodePageTerminated(reader, length, codePage);
		}

		internal static string ReadInt32CodePageString(System.IO.BinaryReader reader, int codePage)
		{
			int length = reader.ReadInt32();
			return ReadCodePageString(reader, length, codePage);
		}

		internal static string ReadCodePageString(System.IO.BinaryReader reader, int length, int codePage)
		{
			// A zero length means no bytes at all follow, not even a terminator.
			if (length == 0)
			{
				return string.Empty;
			}
			byte[] bytes = reader.ReadBytes(length - 1);
			reader.ReadByte();
			return System.Text.Encoding.GetEncoding(codePage).GetString(bytes);
		}

		internal static void WriteCodePageString(System.IO.BinaryWriter writer, string text, int codePage, bool writeLength)
		{
			byte[] bytes = System.Text.Encoding.GetEncoding(codePage).GetBytes(text);
			if (writeLength)
			{
				// The short prefix counts the terminator as well, which is the layout
				// ReadShortCodePageString expects.
				writer.Write((short)(bytes.Length + 1));
			}
			writer.Write(bytes);
			writer.Write((byte)0);
		}

		internal static WelriTec.Fields.Shape.Language ToLanguage(int id)
		{
			// LanguageNotSet is passed as the fallback value for an id that is not in the table.
			return (WelriTec.Fields.Shape.Language)DictionaryHelper.men(idToLanguage, id, WelriTec.Fields.Shape.Language.LanguageNotSet);
		}

		internal static int ToLanguageId(WelriTec.Fields.Shape.Language language)
		{
			// 0 is passed as the fallback value for a language that is not in the table.
			return (int)DictionaryHelper.men(languageToId, language, 0);
		}

		static TextEncodingHelper()
		{
			unicodeEncoding = System.Text.Encoding.Unicode;
			ansiEncoding = System.Text.Encoding.GetEncoding(1252);
			idToLanguage = new System.Collections.Hashtable();
			languageToId = new System.Collections.Hashtable();
			// The array alternates id and language, giving five pairs with ids 0 to 4.
			DictionaryHelper.mem(new object[10]
			{
				0,
				WelriTec.Fields.Shape.Language.LanguageNotSet,
				1,
				WelriTec.Fields.Shape.Language.Japanese,
				2,
				WelriTec.Fields.Shape.Language.ChineseSingapore,
				3,
				WelriTec.Fields.Shape.Language.Korean,
				4,
				WelriTec.Fields.Shape.Language.ChineseTaiwan
			}, idToLanguage, languageToId);
		}
	}
