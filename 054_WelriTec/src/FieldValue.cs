/*
 * Holds a field value that is either a text string or a ValueKind2 marker, and reads or writes it
 * as a length-prefixed record. The reading constructor takes an int length. A positive length is
 * followed by the text as UTF-16 or code page 1251, a negative one by the kind as an int, and zero
 * leaves both unset. Serialize writes -1 and the kind, a bare 0 for no text, or the text with a
 * count and a terminator.
 */
using System.IO;
using System.Text;

internal class FieldValue
{
    private readonly ValueKind2 kind = ValueKind2.NONE;
    private readonly string text;

    internal FieldValue(ValueKind2 valueKind)
    {
        kind = valueKind;
    }

    internal FieldValue(string value)
    {
        text = value;
    }

    internal FieldValue(BinaryReader binaryReader, bool isUnicode)
    {
        var length = binaryReader.ReadInt32(); // string length

        if (length > 0)
        {
            text = isUnicode ? ReadWideString(binaryReader, length) : ReadAnsiString(binaryReader, length);
        }
        else if (length < 0)
        {
            kind = (ValueKind2)binaryReader.ReadInt32();
        }
    }

    private string ReadWideString(BinaryReader binaryReader, int length)
    {
        if (length == 0)
        {
            return string.Empty;
        }
        var bytes = binaryReader.ReadBytes(length);

        // The length is a byte count that includes a two-byte terminator, which is left out of the
        // decoded text; a length of 1 makes the count negative and GetString throws.
        return Encoding.Unicode.GetString(bytes, 0, length - 2);
    }

    private string ReadAnsiString(BinaryReader binaryReader, int length)
    {
        string result;
        if (length <= 0)
        {
            result = "";
            return result;
        }
        // The length includes a one-byte terminator, so length - 1 bytes hold the text and the
        // terminator is read and dropped.
        var bytes = binaryReader.ReadBytes(length - 1);
        binaryReader.ReadByte();
        result = Encoding.GetEncoding(1251).GetString(bytes);
        return result;
    }

    internal void Serialize(BinaryWriter binaryWriter, bool isUnicode)
    {
        if (kind != ValueKind2.NONE)
        {
            binaryWriter.Write(-1);
            binaryWriter.Write((int)kind);
            return;
        }
        if (!StringHelper.nns(text))
        {
            binaryWriter.Write(0);
            return;
        }
        if (isUnicode)
        {
            WriteWideStringWithCharCount(text, binaryWriter);
            return;
        }
        WriteSzAnsi(binaryWriter, text);
    }

    private int WriteWideStringWithoutSize(string str, BinaryWriter ostr)
    {
        // The array is two bytes longer than the encoded text, so its last two bytes stay zero as
        // the terminator; "ab" gives 61 00 62 00 00 00.
        var array = new byte[GetByteLenWithoutTerminatingNull(str)];

        Encoding.Unicode.GetBytes(str, 0, str.Length, array, 0);
        ostr.Write(array);
        return array.Length;
    }

    private void WriteWideStringWithCharCount(string str, BinaryWriter ostr)
    {
        // Writes the character count including the terminator, so "ab" is prefixed with 3 ahead of
        // its six bytes.
        ostr.Write(GetCharLenWithoutTerminatingNull(str));
        WriteWideStringWithoutSize(str, ostr);
    }

    private void WriteWideString(string str, BinaryWriter ostr)
    {
        ostr.Write(GetByteLenWithoutTerminatingNull(str));
        WriteWideStringWithoutSize(str, ostr);
    }

    private int GetByteLenWithoutTerminatingNull(string pchBuffer)
    {
        return GetCharLenWithoutTerminatingNull(pchBuffer) * 2;
    }

    private int GetCharLenWithoutTerminatingNull(string pchBuffer)
    {
        // Counts one slot for the terminator on top of the string's length.
        var result = pchBuffer.Length + 1;

        return result;
    }

    private void WriteAnsiString(BinaryWriter binaryWriter, string str)
    {
        var value = str;
        if (str == null)
        {
            value = "";
        }
        // Code page 1251 uses one byte per character, so Length + 1 matches the bytes written plus
        // the 0 terminator; "abc" writes 4, then 61 62 63 00.
        binaryWriter.Write(value.Length + 1);
        binaryWriter.Write(Encoding.GetEncoding(1251).GetBytes(value));
        binaryWriter.Write((byte)0);
    }

    private void WriteSzAnsi(BinaryWriter binaryWriter, string str)
    {
        if (str != null && str.Length > 0)
        {
            WriteAnsiString(binaryWriter, str);
            return;
        }
        // A null or empty string is written as a bare 0 length, which the reading constructor
        // turns into neither text nor kind.
        binaryWriter.Write(0);
    }

    internal ValueKind2 GetKind()
    {
        return kind;
    }

    internal string GetText()
    {
        return text;
    }
}
