using System;
using System.Collections;
using System.IO;
using Language = WelriTec.Fields.Shape.Language;
using System.Text;

internal class StringCodec
{
    static readonly Encoding encodingOfUnicode = Encoding.Unicode;
    static readonly Encoding encodingOfAscii = Encoding.GetEncoding(1252);
    static readonly Hashtable int2Language = new Hashtable();
    static readonly Hashtable language2Int = new Hashtable();

    static StringCodec()
    {
        // The entries alternate between a code and its language. Both lookup tables are built from
        // this list, so each code and each language must appear only once.
        object[] pairs = {
            0, Language.LanguageNotSet,
            1, Language.Japanese,
            2, Language.ChineseSingapore,
            3, Language.Korean,
            4, Language.ChineseTaiwan
        };
        HelperMethods.CreateTable(pairs, int2Language, language2Int);
    }

    private StringCodec()
    {
    }

    /// <summary>Gets Encoding by boolean identifier.</summary>
    /// <param name="unicode">if true, return Encoding.Unicode, else return the code page 1252 encoding</param>
    /// <returns></returns>
    internal static Encoding SelectEncoding(bool unicode) => unicode ? encodingOfUnicode : encodingOfAscii;

    /// <summary>Reads string from reader.</summary>
    internal static string ReadVariableString(System.IO.BinaryReader reader, bool unicode, bool zeroTerminated)
    {
        if (unicode)
        {
            // The stored prefix counts UTF-16 characters, so the byte count is twice it. A prefix
            // of 5 reads 10 bytes.
            int bytes = reader.ReadUInt16() * 2;
            if (!ArgumentValidator.ᜀ(reader, bytes))
            {
                // When the check on the reader and byte count fails, nothing is read and the
                // result is empty. The terminator read below still runs.
                bytes = 0;
            }
            byte[] bufferUnicode = reader.ReadBytes(bytes);
            string result = SelectEncoding(unicode).GetString(bufferUnicode);
            if (zeroTerminated)
            {
                reader.ReadUInt16();
            }
            return result;
        }

        byte chars = reader.ReadByte();
        byte[] bufferAscii = reader.ReadBytes(chars);
        string r = SelectEncoding(unicode).GetString(bufferAscii);
        if (zeroTerminated)
        {
            reader.ReadByte();
        }
        return r;
    }

    /// <summary>Writes a length-prefixed string, cut to the given length, and returns the number of bytes written.</summary>
    internal static int WriteVariableString(string str, int length, System.IO.BinaryWriter writer, bool unicode, bool zeroTerminated)
    {
        int p = (int)writer.BaseStream.Position;
        string temp = str != null ? str : "";
        str = temp;
        if (str.Length > length)
        {
            str = str.Substring(0, length);
        }

        if (unicode)
        {
            // The prefix is a character count, not a byte count. Lengths above 65535 wrap when
            // cast to ushort, so callers must pass a length within that range.
            writer.Write((ushort)str.Length);

            byte[] byteString = SelectEncoding(true).GetBytes(str);
            writer.Write(byteString);
            if (zeroTerminated)
            {
                writer.Write((ushort)0);
            }
        }
        else
        {
            int strLength = (byte)Math.Min(str.Length, 255);
            writer.Write((byte)strLength);

            byte[] byteString = SelectEncoding(false).GetBytes(str);
            // strLength is at most 255 and never above str.Length, so the length byte always
            // matches the bytes written. Code page 1252 maps each char to one byte, so a 10-char
            // string yields 10 bytes.
            writer.Write(byteString, 0, strLength);
            if (zeroTerminated)
            {
                writer.Write((byte)0);
            }
        }

        return (int)writer.BaseStream.Position - p;
    }

    /// <summary>Reads a unicode string of the form: length - 2 bytes, characters, from a block of the given size.</summary>
    internal static string ReadFixedUnicode(System.IO.BinaryReader reader, int length)
    {
        int start = (int)reader.BaseStream.Position;

        int len = reader.ReadUInt16() * 2;
        // The whole block is length bytes and 2 of them hold the prefix, so the text can use at
        // most length - 2 bytes. A prefix of 40 in a 32-byte block reads only 30 bytes.
        len = Math.Min(len, length - 2);

        byte[] buffer = reader.ReadBytes(len);
        string result = encodingOfUnicode.GetString(buffer);

        // This skips to the end of the block whatever the prefix said, so the next field always
        // starts at start + length.
        reader.BaseStream.Position = start + length;

        return result;
    }

    /// <summary>Writes string to the writer with the specified length.</summary>
    /// <param name="str">String to write.</param>
    /// <param name="writer">Writer to write to.</param>
    /// <param name="length">Length to write: length - 2 bytes, character array - fill with (length - 2) bytes.</param>
    internal static void WriteFixedUnicode(string str, System.IO.BinaryWriter writer, int length)
    {
        // The 2-byte prefix takes one character slot. A 32-byte block holds 15 characters.
        int maxChars = length / 2 - 1; //Max number of characters that can fit in 'length' number of bytes
        int bytes = Math.Min(str.Length, maxChars);
        writer.Write((ushort)bytes);
        byte[] buffer = encodingOfUnicode.GetBytes(str);
        int dataLength = bytes * 2;
        writer.Write(buffer, 0, dataLength);
        // Zeros fill the block to exactly length bytes. For example, 3 chars in 32 bytes gives 2 +
        // 6 + 24.
        int remaining = length - dataLength - 2;
        writer.Write(new byte[remaining]); //Pad with zero's
    }

    /// <summary>Reads unicode string of the specified length. String ends with '\0'.</summary>
    internal static string ReadUnicodeBlock(System.IO.BinaryReader reader, int length)
    {
        if (length <= 0 || !ArgumentValidator.ᜀ(reader, length))
            return string.Empty;
        byte[] buffer = reader.ReadBytes(length);
        // The last 2 bytes are the zero char and are dropped. A buffer shorter than 2 bytes gives
        // an empty string.
        return encodingOfUnicode.GetString(buffer, 0, Math.Max(buffer.Length - 2, 0));
    }

    /// <summary>Reads unicode string whose byte length precedes it.</summary>
    internal static string ReadUnicodeLengthPrefixed(System.IO.BinaryReader reader)
    {
        int length = reader.ReadInt32();
        return ReadUnicodeBlock(reader, length);
    }

    /// <summary>Reads unicode string whose character count precedes it.</summary>
    internal static string ReadUnicodeCountPrefixed(System.IO.BinaryReader reader)
    {
        // The prefix counts characters, so it is doubled to get the byte length that
        // ReadUnicodeBlock expects.
        int length = reader.ReadInt32() * 2;
        return ReadUnicodeBlock(reader, length);
    }

    /// <summary>Writes the string as unicode with a trailing zero char and returns the number of bytes written.</summary>
    internal static int WriteUnicodeBytes(string value, System.IO.BinaryWriter writer)
    {
        // The array has room for one extra char. GetBytes leaves those last 2 bytes zero, and they
        // form the terminator.
        byte[] bytes = new byte[UnicodeByteCount(value)];
        encodingOfUnicode.GetBytes(value, 0, value.Length, bytes, 0);
        writer.Write(bytes);
        return bytes.Length;
    }

    internal static void WritePrefixedUnicode(string value, System.IO.BinaryWriter writer)
    {
        // The count written includes the trailing zero char, so "ab" gives 3.
        writer.Write(NullTerminatedLength(value));
        WriteUnicodeBytes(value, writer);
    }

    internal static void WriteTerminatedUnicode(string value, System.IO.BinaryWriter writer)
    {
        // This prefix is a byte count including the terminator, so "ab" gives 6.
        writer.Write(UnicodeByteCount(value));
        WriteUnicodeBytes(value, writer);
    }

    internal static int UnicodeByteCount(string value)
    {
        return NullTerminatedLength(value) * 2;
    }

    /// <summary>String length + trailing zero.</summary>
    internal static int NullTerminatedLength(string value)
    {
        return value.Length + 1;
    }

    /// <summary>Reads ANSI string of the specified length. String ends with '\0'.</summary>
    internal static string ReadAnsiBlock(System.IO.BinaryReader reader, int length)
    {
        if (length <= 0 || !ArgumentValidator.ᜀ(reader, length))
            return string.Empty;
        byte[] buffer = reader.ReadBytes(length);
        // The final byte is the zero terminator and is dropped.
        return encodingOfAscii.GetString(buffer, 0, Math.Max(buffer.Length - 1, 0));
    }

    /// <summary>Reads ANSI string whose byte length precedes it.</summary>
    internal static string ReadAnsiPrefixed(System.IO.BinaryReader reader)
    {
        int length = reader.ReadInt32();
        return ReadAnsiBlock(reader, length);
    }

    /// <summary>Reads the given number of characters.</summary>
    internal static char[] ReadCharsWithCodePage(System.IO.BinaryReader reader, bool unicode, int count)
    {
        int bytes = unicode ? count * 2 : count;
        byte[] buffer = reader.ReadBytes(bytes);
        return SelectEncoding(unicode).GetChars(buffer);
    }

    /// <summary>Reads a zero-terminated string of the specified length in the given encoding.</summary>
    internal static string ReadCodePageString(System.IO.BinaryReader reader, int length, int fileCodePage)
    {
        // length includes the terminator byte, so only length - 1 bytes are text. A length of 0 or
        // less is not guarded here, unlike ReadCodePageBlock.
        byte[] buffer = reader.ReadBytes(length - 1);
        reader.ReadByte(); //Read zero char.
        return Encoding.GetEncoding(fileCodePage).GetString(buffer);
    }

    internal static string ReadCodePageShortPrefixed(System.IO.BinaryReader reader, int fileCodePage)
    {
        return ReadCodePageString(reader, (int)reader.ReadInt16(), fileCodePage);
    }

    /// <summary>Reads a zero-terminated string (end char is '/0') to the given encoding.</summary>
    /// <param name="reader"></param>
    /// <param name="fileCodePage">Identifier of the reader encoding.</param>
    /// <returns></returns>
    internal static string ReadCodePagePrefixed(System.IO.BinaryReader reader, int fileCodePage)
    {
        int length = reader.ReadInt32();
        return ReadCodePageBlock(reader, length, fileCodePage);
    }

    internal static string ReadCodePageBlock(System.IO.BinaryReader reader, int length, int fileCodePage)
    {
        // A non-positive length, or a length the reader check rejects, gives an empty string and
        // reads nothing.
        if (length <= 0 || !ArgumentValidator.ᜀ(reader, length))
            return string.Empty;
        byte[] buffer = reader.ReadBytes(length - 1);
        reader.ReadByte(); //Read zero char.
        return Encoding.GetEncoding(fileCodePage).GetString(buffer);
    }

    internal static void WriteCodePageString(System.IO.BinaryWriter writer, string str, int fileCodePage, bool isUnicode)
    {
        if (isUnicode)
        {
            // The count written is the character count plus one for the terminator. It matches the
            // byte count only when the code page gives one byte per char.
            writer.Write((short)(str.Length + 1));
        }
        writer.Write(Encoding.GetEncoding(fileCodePage).GetBytes(str));
        writer.Write((byte)0);
    }

    internal static Language LanguageFromCode(int id)
    {
        // Codes missing from the table map to LanguageNotSet instead of failing.
        return (Language)(int2Language[id] ?? Language.LanguageNotSet);
    }

    /// <summary>Base on given language to matched specified Language ID
    /// </summary>
    /// <param name="language"></param>
    /// <returns></returns>
    internal static int CodeFromLanguage(Language language)
    {
        // Languages missing from the table map to 0, the same code that LanguageNotSet uses.
        return (int)(language2Int[language] ?? 0);
    }
}
