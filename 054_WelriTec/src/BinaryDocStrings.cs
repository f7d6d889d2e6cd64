using System;
using System.IO;
using System.Collections;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec;

internal class BinaryDocStrings
{
	private static readonly Encoding unicode = System.Text.Encoding.Unicode;
	private static readonly Encoding ansi = System.Text.Encoding.GetEncoding(1252);

	private BinaryDocStrings()
	{
	}

	/// <summary>
	/// Return the correct encoding.
	/// </summary>
	static internal Encoding SelectEncoding(bool unicode)
	{
		return unicode ? BinaryDocStrings.unicode : BinaryDocStrings.ansi;
	}

	/// <summary>
	/// Reads a Pascal string, compatible with style used in Word files.
	/// ie. first byte-size (or ushort character count for unicode strings).
	/// </summary>
	/// <param name="reader">The binary reader used to read the string.</param>
	/// <param name="unicode">Is this string in unicode format.</param>
	/// <param name="lenIsWord">If this is set then a terminating null follows the string.</param>
	static internal string ReadVariableString(BinaryReader reader, bool unicode, bool lenIsWord)
	{
		int size = 0;
		string retstr = null;

		if (unicode)
		{
			size = reader.ReadUInt16() * 2;
			if (!Utilities2.CanRead(reader, size))
				size = 0;
		}
		else
		{
			size = reader.ReadByte();
		}
		retstr = SelectEncoding(unicode).GetString(reader.ReadBytes(size));
		if (lenIsWord)
		{
			if (unicode)
				reader.ReadUInt16();
			else
				reader.ReadByte();
		}
		return retstr;
	}

	/// <summary>
	/// Writes a length-prefixed string, truncated to the maximum size.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="maxSize">Maximum size of string.</param>
	/// <param name="writer">Should be a LittleEndian Writer</param>
	/// <param name="unicode"></param>
	/// <param name="lenIsWord">Is a terminating null written after the string</param>
	/// <returns></returns>
	static internal int WriteTruncatedString(string value,
		int maxSize, BinaryWriter writer, bool unicode, bool lenIsWord)
	{
		int startPos = (int)writer.BaseStream.Position;
		if (value == null)
		{
			value = String.Empty; 
		}
		if (value.Length > maxSize)
		{
			value = value.Substring(0, maxSize);
		}
		if (unicode)
		{
			writer.Write((ushort)value.Length);

			byte[] bytes = BinaryDocStrings.unicode.GetBytes(value);
			writer.Write(bytes);
			if (lenIsWord)
			{
				writer.Write((ushort)0);
			}
		}
		else
		{
			int byteLength = (byte)Math.Min(value.Length, System.Byte.MaxValue);
			writer.Write((byte)byteLength);

			byte[] buffer = ansi.GetBytes(value);
			writer.Write(buffer, 0, byteLength);
			if (lenIsWord)
			{
				writer.Write((byte)0);
			}
		}
		return (int)writer.BaseStream.Position - startPos;
	}

	/// <summary>
	///  Compatible with STTB string type.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="sizeTotal"></param>
	/// <returns></returns>
	static internal string ReadFixedUnicodeString(BinaryReader reader, int sizeTotal)
	{			
		int pos = (int)reader.BaseStream.Position;
		int nSize = reader.ReadUInt16() * 2;
		nSize = Math.Min(nSize, sizeTotal - 2);
		byte[] bytes = reader.ReadBytes(nSize);
		string value = unicode.GetString(bytes);
		reader.BaseStream.Position = pos + sizeTotal;
		return value;

	}

	/// <summary>
	/// Puts buffer string.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="writer"></param>
	/// <param name="sizeTotal"></param>
	static internal void WriteFixedUnicodeString(string value, BinaryWriter writer, int sizeTotal)
	{			
		int maxValueSize = sizeTotal / 2 - 1;
		int nSize = Math.Min(value.Length, maxValueSize);  //for unicode '/ 2'.
		writer.Write((ushort)nSize);
		byte[] bytes = unicode.GetBytes(value);
		int contentSize = nSize * 2; //for unicode *2
		writer.Write(bytes, 0, contentSize);
		//fill in the remain space.
		int filledSize = sizeTotal - contentSize - 2;
		writer.Write(new byte[filledSize]); //C# byte[] defaultly is 0.
	}

	/// <summary>
	/// Performs a regular read.
	/// </summary>
	/// <param name="reader">Reader to read from, MaxLength should be specified.</param>
	/// <param name="sizeInBytes">Number of bytes to read.</param>
	/// <returns>A string without its terminating null.</returns>
	static internal string ReadUnicodeBytes(BinaryReader reader, int sizeInBytes)
	{
		if (sizeInBytes == 0)
			return String.Empty;
		byte[] bytes = ReadExactBytes(reader, sizeInBytes);
		return unicode.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0)); // Ignore the last "null".
	}

	/// <summary>
	/// Reads the given number of bytes, which must be non-negative and available in the stream.
	/// </summary>
	private static byte[] ReadExactBytes(BinaryReader reader, int size)
	{
		if (size < 0 || !Utilities2.CanRead(reader, size))
			throw new InsufficientBytesException("Invalid string length: " + size);
		byte[] bytes = reader.ReadBytes(size);
		if (bytes.Length != size)
			throw new InsufficientBytesException("Invalid string length: " + size);
		return bytes;
	}

	/// <summary>
	/// Reads a Pascal string, compatible with style used in Word files.
	/// ie. first int-size (in bytes, not chars). Null terminated.
	/// </summary>
	/// <param name="reader">The binary reader used to read the string.</param>
	/// <returns>A unicode read string of byte-length retval.</returns>
	static internal string ReadInt32PrefixedUnicode(BinaryReader reader)
	{
		int retval = reader.ReadInt32();
		return ReadUnicodeBytes(reader, retval);
	}

	/// <summary>
	/// Reads a Pascal string, compatible with style used in Word files.
	/// ie. first int-size (int count of unicode characters). Null terminated.
	/// </summary>
	/// <param name="reader">The binary reader used to read the string.</param>
	/// <returns>A string whose leading int is a character count.</returns>
	static internal string ReadDoubledLengthUnicode(BinaryReader reader)
	{
		int retval = reader.ReadInt32() * 2;
		return ReadUnicodeBytes(reader, retval);
	}

	/// <summary>
	/// Writes the string out as null terminated unicode bytes, without any count.
	///</summary>
	static internal int WriteUnicodeBytes(string strValue, BinaryWriter writer)
	{
		byte[] strBytes = new byte[GetUnicodeByteCount(strValue)];
		unicode.GetBytes(strValue, 0, strValue.Length, strBytes, 0);
		writer.Write(strBytes);
		return strBytes.Length;

	}

	/// <summary>
	///  The pascal style i.e. uses an int count of the number of characters followed by the unicode characters in this string
	/// </summary>
	/// <param name="strValue"></param>
	/// <param name="writer"></param>
	static internal void WritePrefixedUnicodeString(string strValue, BinaryWriter writer)
	{
		writer.Write(GetCharCountWithTerminator(strValue));
		WriteUnicodeBytes(strValue, writer);
	}

	/// <summary>
	///  Uses an int count of the number of bytes followed by the unicode characters in this string
	/// </summary>
	/// <param name="strValue"></param>
	/// <param name="writer"></param>
	static internal void WriteDoublePrefixedUnicodeString(string strValue, BinaryWriter writer)
	{
		writer.Write(GetUnicodeByteCount(strValue));
		WriteUnicodeBytes(strValue, writer);
	}

	/// <summary>
	/// given the string calculates the number of bytes taken by the characters.
	/// We terminate by null at the end
	/// </summary>
	/// <param name="strValue"></param>
	/// <returns></returns>
	static internal int GetUnicodeByteCount(string strValue) 
	{
		return GetCharCountWithTerminator(strValue) * 2; 
	}

	/// <summary>
	/// given the string calculates the number of chars taken by the characters.
	/// We terminate by null at the end
	/// </summary>
	/// <param name="strValue"></param>
	/// <returns></returns>
	static internal int GetCharCountWithTerminator(string strValue) => strValue.Length + 1;		
	
	/// <summary>
	/// reads the SzStringPascal of a specified number of characters which includes the NULL character at the end
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="sizeInChars"></param>
	/// <returns></returns>
	static internal string ReadAnsiString(BinaryReader reader, int sizeInChars)
	{
		if (sizeInChars == 0)
			return String.Empty;
		byte[] bytes = ReadExactBytes(reader, sizeInChars);
		return ansi.GetString(bytes, 0, Math.Max(bytes.Length - 1, 0)); // Ignore the last "null".
	}

	/// <summary>
	/// Reads a Pascal string, compatible with style used in Word files.
	/// ie. first int-size (by numem byte count). Null terminated.
	/// </summary>
	/// <param name="reader">The binary reader used to read the string.</param>
	/// <returns>A byte stream converted unicode type string.</returns>
	static internal string ReadInt32PrefixedAnsi(BinaryReader reader)
	{
		int retval = reader.ReadInt32();
		return ReadAnsiString(reader, retval);
	}



	/// <summary>
	/// converts the length into char array of specified length
	/// </summary>
	/// <param name="reader">binary reader that will read</param>
	/// <param name="isUnicode"> specifies whether the character array to be become would be unicode one</param>
	/// <param name="repeatCount"> specifies how many count of character to be created</param>
	/// <returns>chararray of unicode type </returns>
	static internal char[] ReadChars(BinaryReader reader, bool isUnicode, int repeatCount)
	{
		return SelectEncoding(isUnicode).GetChars(reader.ReadBytes(isUnicode ? repeatCount * 2 : repeatCount));
	}

	/// <summary>
	/// Reads a Pascal string compatible with style used in Word files
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="strLength"></param>
	/// <param name="codePage"></param>
	/// <returns></returns>
	static internal string ReadCodePageString(BinaryReader reader, int strLength, int codePage)
	{
		byte[] bytes = ReadExactBytes(reader, strLength - 1);
		reader.ReadByte();//read the last "null" indicator
		
		return Encoding.GetEncoding(codePage).GetString(bytes);
	}

	static  internal string ReadInt16PrefixedCodePageString(BinaryReader reader, int codePage)
	{
		return ReadCodePageString(reader, (int)reader.ReadInt16(), codePage);
	}

	/// <summary>
	/// Reads a Pascal string, compatible with style used in Word files.
	/// </summary>
	/// <param name="reader">The binary reader used to read the string.</param>
	/// <param name="codePage">Code page such as Encoding.Default.CodePage or 1252 used to generate the string.</param>
	/// <returns>The string read.</returns>
	static internal string ReadInt32PrefixedCodePageString(BinaryReader reader, int codePage)
	{
		int retval = reader.ReadInt32();
		return ReadCodePageStringOfLength(reader, retval, codePage);
	}

	/// <summary>
	/// Reads a null terminated string of the given length, or an empty string when the length is zero.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="strLength"></param>
	/// <param name="codePage"></param>
	/// <returns></returns>
	static internal string ReadCodePageStringOfLength(BinaryReader reader, int strLength, int codePage)
	{
		if (strLength == 0)
			return String.Empty;
		byte[] bytes = ReadExactBytes(reader, strLength - 1);
		reader.ReadByte();//read the last "null" indicator

		return Encoding.GetEncoding(codePage).GetString(bytes);
	}

	/// <summary>
	/// Writes a string perserving compatiblity with that strange mix of SPRM's which optionally take a length.
	/// </summary>
	/// <param name="writer">The destination.</param>
	/// <param name="value">The string to write.</param>
	/// <param name="codePage">The code page to write it out with, such as 1252.</param>
	/// <param name="pascalStyle">Should it be a Pascal style string. ie. preceded by length</param>
	static internal void WriteCodePageString(BinaryWriter writer, string value, int codePage, bool pascalStyle)
	{
		byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(value);
		if (pascalStyle)
			writer.Write((short)(bytes.Length + 1));
		writer.Write(bytes);
		writer.Write((byte)0); //ending null.
	}

	/// <summary>
	///  Checks to see if this scheme is supported, if not it converts it to an equivalent that is suported
	/// </summary>
	/// <param name="subDocType"></param>
	/// <returns></returns>
	static internal SubDocumentType MapSubDocumentType(SubDocumentType subDocType)
	{
		switch (subDocType)
		{
			case SubDocumentType.Main:
				return SubDocumentType.Textbox;
			case SubDocumentType.Header:
				return SubDocumentType.HeaderTextBox;
			default:
				throw new InvalidOperationException("Invalid Subdocument Type");
		}
	}

	/// <summary>
	/// Checks to see if this scheme is supported, if not it converts it to an equivalent that is 
	/// suported
	/// </summary>
	/// <param name="subDocType"></param>
	/// <returns></returns>
	static internal EscherDrawingType MapEscherDrawingType(
		SubDocumentType subDocType)
	{
		switch (subDocType)
		{
			case SubDocumentType.Main:
				return EscherDrawingType.Main;
			case SubDocumentType.Header:
				return EscherDrawingType.Header;
			default:
				throw new InvalidOperationException("Invalid Subdocument Type");
		}
	}

	private static readonly Hashtable idToLocale = new Hashtable();
	private static readonly Hashtable localeToId = new Hashtable();

	static internal LocaleIDs GetLocaleFromIndex(int LID)
	{
		return (LocaleIDs)
			(idToLocale[LID] ?? LocaleIDs.LanguageNotSet);
	}

	static internal int GetIndexFromLocale(LocaleIDs locale)
	{
		return (int)(localeToId[locale] ?? 0);
	}

	static BinaryDocStrings()
	{
		object[] pairs = new object[] {
								// Index        Locale
								0, LocaleIDs.LanguageNotSet,
								1, LocaleIDs.ja_JP,
								2, LocaleIDs.zh_SG,
								3, LocaleIDs.ko_KR,
								4, LocaleIDs.zh_TW
								 };

		DictionaryHelper.FillFromPairs(pairs, idToLocale, localeToId);
	}
}
