/*
 * Reads and writes strings in the binary layouts the converter uses: length-prefixed UTF-16 or
 * Windows-1252 text with optional terminators, fixed-size UTF-16 slots, and counted strings whose
 * terminator is read but left out of the result. Several readers check the remaining bytes with
 * CommonHelper.CanReadBytes first and return an empty string when the check fails. Writers emit
 * counts that include the terminator, and each writer pairs with a reader of the same prefix
 * width. The class also maps sub-document kinds to text-box and drawing kinds. It maps small
 * integer codes to LocaleIDs through two hashtables that the static constructor fills once.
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
    private static readonly Encoding unicodeEncoding;

    private static readonly Encoding ansiEncoding;

    /// <summary>
    /// Maps a code to a locale; codesByLocale holds the reverse, and both are filled from the same
    /// pair list.
    /// </summary>
    private static readonly Hashtable localesByCode;

    private static readonly Hashtable codesByLocale;

    /// <summary>
    /// All members are static, so the private constructor keeps instances from being made.
    /// </summary>
    private StringCodec()
    {
    }

    internal static Encoding SelectEncoding(bool unicode)
    {
        if (!unicode)
        {
            return ansiEncoding;
        }
        return unicodeEncoding;
    }

    internal static string ReadString(BinaryReader reader, bool unicode, bool terminated)
    {
        if (unicode)
        {
            // The prefix counts UTF-16 code units, so a prefix of 5 means 10 bytes; when fewer
            // bytes remain, nothing is read and the text is empty.
            int byteCount = reader.ReadUInt16() * 2;
            if (!CommonHelper.CanReadBytes(reader, byteCount))
            {
                byteCount = 0;
            }
            byte[] unicodeBytes = reader.ReadBytes(byteCount);
            string unicodeText = SelectEncoding(unicode).GetString(unicodeBytes);
            if (terminated)
            {
                // Consumes the two-byte terminator so the stream ends after the whole field.
                reader.ReadUInt16();
            }
            return unicodeText;
        }
        // The ANSI form has a one-byte length, so at most 255 bytes of text are read.
        byte count = reader.ReadByte();
        byte[] bytes = reader.ReadBytes(count);
        string text = SelectEncoding(unicode).GetString(bytes);
        if (terminated)
        {
            reader.ReadByte();
        }
        return text;
    }

    internal static int WriteString(string text, int maxLength, BinaryWriter writer, bool unicode, bool terminated)
    {
        // The start position is kept so the return value is the number of bytes this call wrote,
        // including the prefix and terminator.
        long position = writer.BaseStream.Position;
        if (text == null)
        {
            text = "";
        }
        // Truncation counts characters and happens before encoding.
        if (text.Length > maxLength)
        {
            text = text.Substring(0, maxLength);
        }
        if (!unicode)
        {
            // The ANSI prefix is one byte, so a 300-character string writes the prefix 255
            // followed by its first 255 encoded bytes.
            int length = (byte)Math.Min(text.Length, 255);
            writer.Write((byte)length);
            byte[] bytes = Encoding.GetEncoding(1252).GetBytes(text);
            writer.Write(bytes, 0, length);
            if (terminated)
            {
                writer.Write((byte)0);
            }
        }
        else
        {
            // The Unicode prefix counts characters rather than bytes, matching the doubling in
            // ReadString.
            writer.Write((ushort)text.Length);
            byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
            writer.Write(unicodeBytes);
            if (terminated)
            {
                writer.Write((ushort)0);
            }
        }

        return (int)writer.BaseStream.Position - (int)position;
    }

    internal static string ReadFixedUnicode(BinaryReader reader, int size)
    {
        // A slot holds a two-byte character count, the text and padding. The read is clamped to
        // size - 2 bytes, and the stream then moves to the slot end. With size 64 and a count of
        // 40, the read takes 62 bytes and the stream ends at start + 64.
        int position = (int)reader.BaseStream.Position;
        int byteCount = reader.ReadUInt16() * 2;
        byteCount = Math.Min(byteCount, size - 2);
        byte[] bytes = reader.ReadBytes(byteCount);
        string text = Encoding.Unicode.GetString(bytes);
        reader.BaseStream.Position = (position + size);
        return text;
    }

    internal static void WriteFixedUnicode(string text, BinaryWriter writer, int size)
    {
        // The count field takes two bytes, leaving room for size / 2 - 1 characters. Size 64
        // allows 31, and the zero padding makes each call write exactly size bytes.
        int maxChars = size / 2 - 1;
        int charCount = Math.Min(text.Length, maxChars);
        writer.Write((ushort)charCount);
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        int byteCount = charCount * 2;
        writer.Write(bytes, 0, byteCount);
        int count = size - byteCount - 2;
        writer.Write(new byte[count]);
    }

    internal static string ReadUnicodeChars(BinaryReader reader, int byteCount)
    {
        // A non-positive count or too few remaining bytes gives an empty string without reading.
        if (byteCount <= 0 || !CommonHelper.CanReadBytes(reader, byteCount))
        {
            return string.Empty;
        }
        byte[] bytes = reader.ReadBytes(byteCount);
        // The count includes a two-byte terminator that is read but dropped, so 6 bytes yield two
        // characters.
        return Encoding.Unicode.GetString(bytes, 0, Math.Max(bytes.Length - 2, 0));
    }

    internal static string ReadUnicodeString(BinaryReader reader)
    {
        // The 32-bit prefix is a byte count, as written by WriteUnicodeCounted.
        int byteCount = reader.ReadInt32();
        return ReadUnicodeChars(reader, byteCount);
    }

    internal static string ReadUnicodeByLength(BinaryReader reader)
    {
        // The 32-bit prefix counts characters including the terminator, as written by
        // WriteUnicodeWithLength, and is doubled to bytes.
        int byteCount = reader.ReadInt32() * 2;
        return ReadUnicodeChars(reader, byteCount);
    }

    internal static int WriteUnicodeBytes(string text, BinaryWriter writer)
    {
        // The buffer is one character longer than the text and starts zeroed, so its last two
        // bytes form the terminator; for example, "ab" writes 6 bytes.
        byte[] array = new byte[GetUnicodeByteCount(text)];
        Encoding.Unicode.GetBytes(text, 0, text.Length, array, 0);
        writer.Write(array);
        return array.Length;
    }

    internal static void WriteUnicodeWithLength(string text, BinaryWriter writer)
    {
        writer.Write(GetTerminatedLength(text));
        WriteUnicodeBytes(text, writer);
    }

    internal static void WriteUnicodeCounted(string text, BinaryWriter writer)
    {
        writer.Write(GetUnicodeByteCount(text));
        WriteUnicodeBytes(text, writer);
    }

    internal static int GetUnicodeByteCount(string text)
    {
        return GetTerminatedLength(text) * 2;
    }

    internal static int GetTerminatedLength(string text)
    {
        return text.Length + 1;
    }

    internal static string ReadAnsiText(BinaryReader reader, int byteCount)
    {
        if (byteCount <= 0 || !CommonHelper.CanReadBytes(reader, byteCount))
        {
            return string.Empty;
        }
        byte[] bytes = reader.ReadBytes(byteCount);
        // The last byte is taken as the terminator and dropped from the text.
        return Encoding.GetEncoding(1252).GetString(bytes, 0, Math.Max(bytes.Length - 1, 0));
    }

    internal static string ReadAnsiString(BinaryReader reader)
    {
        int byteCount = reader.ReadInt32();
        return ReadAnsiText(reader, byteCount);
    }

    internal static char[] ReadChars(BinaryReader reader, bool unicode, int charCount)
    {
        // No prefix or terminator is read; ANSI uses one byte per character and Unicode uses two.
        int byteCount = ((!unicode) ? charCount : (charCount * 2));
        byte[] bytes = reader.ReadBytes(byteCount);
        return SelectEncoding(unicode).GetChars(bytes);
    }

    internal static string ReadCodePageString(BinaryReader reader, int length, int codePage)
    {
        if (length <= 0 || !CommonHelper.CanReadBytes(reader, length))
        {
            return string.Empty;
        }
        // The length includes the terminator byte, which is skipped after the length - 1 text
        // bytes.
        byte[] bytes = reader.ReadBytes(length - 1);
        reader.ReadByte();
        return Encoding.GetEncoding(codePage).GetString(bytes);
    }

    internal static string ReadCodePageShortString(BinaryReader reader, int codePage)
    {
        // The 16-bit prefix matches WriteCodePageString when writeLength is set.
        return ReadCodePageString(reader, reader.ReadInt16(), codePage);
    }

    internal static string ReadCodePageLongString(BinaryReader reader, int codePage)
    {
        int length = reader.ReadInt32();
        return ReadCodePageSizedString(reader, length, codePage);
    }

    internal static string ReadCodePageSizedString(BinaryReader reader, int length, int codePage)
    {
        if (length <= 0 || !CommonHelper.CanReadBytes(reader, length))
        {
            return string.Empty;
        }
        byte[] bytes = reader.ReadBytes(length - 1);
        reader.ReadByte();
        return Encoding.GetEncoding(codePage).GetString(bytes);
    }

    internal static void WriteCodePageString(BinaryWriter writer, string text, int codePage, bool writeLength)
    {
        byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
        if (writeLength)
        {
            // The written length is the encoded byte count plus one for the zero byte that follows
            // the text on every call.
            writer.Write((short)(bytes.Length + 1));
        }
        writer.Write(bytes);
        writer.Write((byte)0);
    }

    internal static SubDocumentType ResolveTextBoxType(SubDocumentType type)
    {
        // Only main and header sub-documents have text-box kinds; any other kind throws.
        int key = 6;
        switch (type)
        {
            case SubDocumentType.Main:
                return SubDocumentType.Textbox;
            case SubDocumentType.Header:
                return SubDocumentType.HeaderTextBox;
            default:
                throw new InvalidOperationException(BookmarkStart.b("", key));
        }
    }

    internal static WelriTec.Core.DataStreamParser.Escher.ShapeDocType ToEscherDrawingType(SubDocumentType type)
    {
        int key = 11;
        // Only main and header are accepted; any other kind throws.
        return type switch
        {
            SubDocumentType.Main => WelriTec.Core.DataStreamParser.Escher.ShapeDocType.Main,
            SubDocumentType.Header => WelriTec.Core.DataStreamParser.Escher.ShapeDocType.HeaderFooter,
            _ => throw new InvalidOperationException(BookmarkStart.b("", key)),
        };
    }

    internal static LocaleIDs LocaleFromCode(int code)
    {
        // Codes missing from the table map to LanguageNotSet.
        return (LocaleIDs)DictionaryHelper.GetValueOrDefault(localesByCode, code, LocaleIDs.LanguageNotSet);
    }

    internal static int CodeFromLocale(LocaleIDs locale)
    {
        // Unmapped locales give 0, which is also the code for LanguageNotSet.
        return (int)DictionaryHelper.GetValueOrDefault(codesByLocale, locale, 0);
    }

    static StringCodec()
    {
        unicodeEncoding = Encoding.Unicode;
        ansiEncoding = Encoding.GetEncoding(1252);
        localesByCode = new Hashtable();
        codesByLocale = new Hashtable();
        // The array lists code and locale pairs in turn, mapping codes 0 to 4, and is handed with
        // both tables to DictionaryHelper.FillBidirectional.
        DictionaryHelper.FillBidirectional(new object[10]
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
        }, localesByCode, codesByLocale);
    }
}
