/*
 * Static helpers read and write length-prefixed, fixed-size and null-terminated strings through
 * BinaryReader and BinaryWriter, in UTF-16, Windows-1252 or a caller-given code page. They also
 * map sub-document types and locale codes. Several readers pass their count to ChainReader.ᜀ and
 * fall back to zero bytes, and so an empty string, when it returns false. Writers and readers pair
 * by layout: WriteTruncatedString with ReadVariableString, WriteFixedUnicodeString with
 * ReadFixedUnicodeString, WriteUnicodeWithByteCount with ReadUnicodeLengthPrefixed,
 * WriteUnicodeWithCharCount with ReadUnicodeByteLength, and WriteCodePageString with
 * ReadCodePageShortString. The encodings and locale tables are built once in the static
 * constructor.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class StringCodec
{
	private static readonly Encoding s_unicode;
	private static readonly Encoding s_ansi;
	private static readonly Hashtable s_codeToLocale;
	private static readonly Hashtable s_localeToCode;

	private StringCodec( )
	{
	}

	internal static Encoding GetEncoding( bool unicode )
	{
		return unicode ? s_unicode : s_ansi;
	}

	/// <summary>
	/// The Unicode form is a UInt16 character count followed by twice that many bytes; the ANSI
	/// form is one length byte followed by that many bytes. With skipTerminator, the UInt16 or byte
	/// after the text is read and discarded; e.g. a Unicode prefix of 3 reads 6 bytes into three
	/// characters.
	/// </summary>
	internal static string ReadVariableString( BinaryReader reader, bool unicode, bool skipTerminator )
	{
		if ( unicode )
		{
			int byteCount = reader.ReadUInt16( ) * 2;
			// When the check fails, no text bytes are read and the result is empty, though the
			// prefix has already been consumed.
			if ( !ChainReader.ᜀ( reader, byteCount ) )
			{
				byteCount = 0;
			}
			byte[] bytes = reader.ReadBytes( byteCount );
			string text = GetEncoding( unicode ).GetString( bytes );
			if ( skipTerminator )
			{
				reader.ReadUInt16( );
			}
			return text;
		}

		int length = reader.ReadByte( );
		byte[] ansiBytes = reader.ReadBytes( length );
		string ansiText = GetEncoding( unicode ).GetString( ansiBytes );
		if ( skipTerminator )
		{
			reader.ReadByte( );
		}
		return ansiText;
	}

	/// <summary>
	/// Null becomes empty and the text is cut to maxLength characters before writing. The return
	/// value comes from the change in stream position, so the base stream must support Position;
	/// e.g. "Hello" with maxLength 3 in Unicode writes 2+6 bytes, plus 2 for a terminator,
	/// returning 10.
	/// </summary>
	internal static int WriteTruncatedString( string text, int maxLength, BinaryWriter writer, bool unicode, bool writeTerminator )
	{
		int start = (int)writer.BaseStream.Position;
		text = text != null ? text : "";
		if ( text.Length > maxLength )
		{
			text = text.Substring( 0, maxLength );
		}

		if ( unicode )
		{
			writer.Write( (ushort)text.Length );
			byte[] bytes = GetEncoding( true ).GetBytes( text );
			writer.Write( bytes );
			if ( writeTerminator )
			{
				writer.Write( (ushort)0 );
			}
		}
		else
		{
			// The ANSI length byte caps at 255, and only that many encoded bytes are written, so
			// longer text is cut a second time here.
			int count = (byte)Math.Min( text.Length, 255 );
			writer.Write( (byte)count );
			byte[] bytes = GetEncoding( false ).GetBytes( text );
			writer.Write( bytes, 0, count );
			if ( writeTerminator )
			{
				writer.Write( (byte)0 );
			}
		}

		return (int)writer.BaseStream.Position - start;
	}

	/// <summary>
	/// The field always spans exactly size bytes: a UInt16 count, text capped at size - 2 bytes,
	/// then a jump to start + size whatever was read; e.g. size 64 allows at most 31 characters.
	/// </summary>
	internal static string ReadFixedUnicodeString( BinaryReader reader, int size )
	{
		int start = (int)reader.BaseStream.Position;
		int byteCount = reader.ReadUInt16( ) * 2;
		byteCount = Math.Min( byteCount, size - 2 );
		byte[] bytes = reader.ReadBytes( byteCount );
		string text = s_unicode.GetString( bytes );
		reader.BaseStream.Position = (long)( start + size );
		return text;
	}

	/// <summary>
	/// Writes count, at most size/2 - 1 characters, then zero padding up to size; e.g. size 64 with
	/// "abc" writes 2 + 6 + 56 bytes.
	/// </summary>
	internal static void WriteFixedUnicodeString( string text, BinaryWriter writer, int size )
	{
		int maxChars = size / 2 - 1;
		int charCount = Math.Min( text.Length, maxChars );
		writer.Write( (ushort)charCount );
		byte[] bytes = s_unicode.GetBytes( text );
		int byteCount = charCount * 2;
		writer.Write( bytes, 0, byteCount );
		int padding = size - byteCount - 2;
		writer.Write( new byte[ padding ] );
	}

	/// <summary>
	/// byteCount includes a two-byte terminator, which is read but left out of the decoded text;
	/// zero reads nothing.
	/// </summary>
	internal static string ReadUnicodeChars( BinaryReader reader, int byteCount )
	{
		if ( byteCount == 0 )
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes( byteCount );
		return s_unicode.GetString( bytes, 0, byteCount - 2 );
	}

	/// <summary>
	/// The Int32 prefix is a byte count including the terminator; below 2, or when the
	/// ChainReader.ᜀ check fails, the result is empty with only the prefix consumed.
	/// </summary>
	internal static string ReadUnicodeLengthPrefixed( BinaryReader reader )
	{
		int byteCount = reader.ReadInt32( );
		if ( byteCount < 2 || !ChainReader.ᜀ( reader, byteCount ) )
		{
			byteCount = 0;
		}
		return ReadUnicodeChars( reader, byteCount );
	}

	/// <summary>
	/// The Int32 prefix counts characters including the terminator, and the upper bound keeps
	/// charCount * 2 from overflowing; e.g. 4 reads 8 bytes and returns three characters.
	/// </summary>
	internal static string ReadUnicodeByteLength( BinaryReader reader )
	{
		int charCount = reader.ReadInt32( );
		int byteCount = 0;
		if ( charCount > 0 && charCount <= int.MaxValue / 2 )
		{
			byteCount = charCount * 2;
			if ( !ChainReader.ᜀ( reader, byteCount ) )
			{
				byteCount = 0;
			}
		}
		return ReadUnicodeChars( reader, byteCount );
	}

	/// <summary>
	/// A new array is zero-filled, so its last two bytes, past the encoded text, form the
	/// terminator; e.g. "ab" writes and returns 6 bytes.
	/// </summary>
	internal static int WriteUnicodeBytes( string text, BinaryWriter writer )
	{
		byte[] bytes = new byte[ GetByteCountWithNull( text ) ];
		s_unicode.GetBytes( text, 0, text.Length, bytes, 0 );
		writer.Write( bytes );
		return bytes.Length;
	}

	internal static void WriteUnicodeWithCharCount( string text, BinaryWriter writer )
	{
		// The Int32 prefix here counts characters including the terminator.
		writer.Write( GetCharCountWithNull( text ) );
		WriteUnicodeBytes( text, writer );
	}

	internal static void WriteUnicodeWithByteCount( string text, BinaryWriter writer )
	{
		// The Int32 prefix here counts bytes including the terminator.
		writer.Write( GetByteCountWithNull( text ) );
		WriteUnicodeBytes( text, writer );
	}

	internal static int GetByteCountWithNull( string text )
	{
		return GetCharCountWithNull( text ) * 2;
	}

	/// <summary>
	/// The +1 counts the terminating null character.
	/// </summary>
	internal static int GetCharCountWithNull( string text )
	{
		return text.Length + 1;
	}

	/// <summary>
	/// The final byte is the terminator and is dropped from the text; zero returns empty without
	/// reading.
	/// </summary>
	internal static string ReadAnsiChars( BinaryReader reader, int byteCount )
	{
		if ( byteCount == 0 )
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes( byteCount );
		return s_ansi.GetString( bytes, 0, byteCount - 1 );
	}

	/// <summary>
	/// The Int32 byte count includes the terminator; below 1, or when the ChainReader.ᜀ check
	/// fails, the result is empty.
	/// </summary>
	internal static string ReadAnsiLengthPrefixed( BinaryReader reader )
	{
		int byteCount = reader.ReadInt32( );
		if ( byteCount < 1 || !ChainReader.ᜀ( reader, byteCount ) )
		{
			byteCount = 0;
		}
		return ReadAnsiChars( reader, byteCount );
	}

	/// <summary>
	/// count is in characters, so Unicode reads twice as many bytes.
	/// </summary>
	internal static char[] ReadCharArray( BinaryReader reader, bool unicode, int count )
	{
		byte[] bytes = reader.ReadBytes( unicode ? count * 2 : count );
		return GetEncoding( unicode ).GetChars( bytes );
	}

	/// <summary>
	/// length counts the trailing terminator byte and must be at least 1: length - 1 bytes are
	/// decoded and the terminator is consumed.
	/// </summary>
	internal static string ReadCodePageString( BinaryReader reader, int length, int codePage )
	{
		byte[] bytes = reader.ReadBytes( length - 1 );
		reader.ReadByte( );
		return Encoding.GetEncoding( codePage ).GetString( bytes );
	}

	/// <summary>
	/// Uses an Int16 prefix; zero, negative or rejected lengths become 0, which ReadCodePageFixed
	/// turns into an empty string.
	/// </summary>
	internal static string ReadCodePageShortString( BinaryReader reader, int codePage )
	{
		int length = (int)reader.ReadInt16( );
		if ( length < 1 || !ChainReader.ᜀ( reader, length ) )
		{
			length = 0;
		}
		return ReadCodePageFixed( reader, length, codePage );
	}

	internal static string ReadCodePageLengthPrefixed( BinaryReader reader, int codePage )
	{
		int length = reader.ReadInt32( );
		if ( length < 1 || !ChainReader.ᜀ( reader, length ) )
		{
			length = 0;
		}
		return ReadCodePageFixed( reader, length, codePage );
	}

	/// <summary>
	/// Same layout as ReadCodePageString, but a length of zero returns empty without touching the
	/// stream.
	/// </summary>
	internal static string ReadCodePageFixed( BinaryReader reader, int length, int codePage )
	{
		if ( length == 0 )
		{
			return string.Empty;
		}
		byte[] bytes = reader.ReadBytes( length - 1 );
		reader.ReadByte( );
		return Encoding.GetEncoding( codePage ).GetString( bytes );
	}

	/// <summary>
	/// With writeLength set, writes an Int16 of text.Length + 1, then the encoded bytes, then a
	/// zero byte.
	/// </summary>
	internal static void WriteCodePageString( BinaryWriter writer, string text, int codePage, bool writeLength )
	{
		if ( writeLength )
		{
			writer.Write( (short)( text.Length + 1 ) );
		}
		writer.Write( Encoding.GetEncoding( codePage ).GetBytes( text ) );
		writer.Write( (byte)0 );
	}

	/// <summary>
	/// Only Main and Header have a counterpart; any other type throws InvalidOperationException.
	/// </summary>
	internal static SubDocumentType MapToTextboxType( SubDocumentType type )
	{
		switch ( type )
		{
			case SubDocumentType.Main:
				return SubDocumentType.Textbox;
			case SubDocumentType.Header:
				return SubDocumentType.HeaderTextBox;
			default:
				throw new InvalidOperationException( "Unexpected sub document type." );
		}
	}

	/// <summary>
	/// As in MapToTextboxType, only Main and Header are mapped and other types throw.
	/// </summary>
	internal static EscherDrawingType MapToDrawingType( SubDocumentType type )
	{
		switch ( type )
		{
			case SubDocumentType.Main:
				return EscherDrawingType.Main;
			case SubDocumentType.Header:
				return EscherDrawingType.Header;
			default:
				throw new InvalidOperationException( "Unexpected sub document type." );
		}
	}

	internal static LocaleIDs GetLocale( int code )
	{
		return (LocaleIDs)CollectionHelper.ᜀ( (IDictionary)s_codeToLocale, (object)code, (object)LocaleIDs.LanguageNotSet );
	}

	internal static int GetLcid( LocaleIDs locale )
	{
		return (int)CollectionHelper.ᜀ( (IDictionary)s_localeToCode, (object)locale, (object)0 );
	}

	static StringCodec( )
	{
		s_unicode = Encoding.Unicode;
		// Code page 1252 serves every ANSI read and write in this class; code-page methods use the
		// page they are given instead.
		s_ansi = Encoding.GetEncoding( 1252 );
		s_codeToLocale = new Hashtable( );
		s_localeToCode = new Hashtable( );
		// Entries alternate a numeric code and a LocaleIDs value, and the one list is handed to
		// CollectionHelper.ᜁ together with both tables.
		object[] pairs = new object[]
		{
			0, LocaleIDs.LanguageNotSet,
			1, LocaleIDs.ja_JP,
			2, LocaleIDs.zh_SG,
			3, LocaleIDs.ko_KR,
			4, LocaleIDs.zh_TW
		};
		CollectionHelper.ᜁ( pairs, (IDictionary)s_codeToLocale, (IDictionary)s_localeToCode );
	}
}
