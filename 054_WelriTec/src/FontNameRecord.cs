/*
 * Parses one record from a binary reader: an offset and a format word, then, for format 2 only,
 * family and style strings, a name identifier and, for identifiers 1 and 3, a name value with
 * differing padding. Other formats leave every later field at its default.
 */
using System.Text;
using System.IO;

internal class FontNameRecord
{
    internal FontNameRecord(BinaryReader reader)
    {
        this.RecordOffset = reader.ReadInt32();
        this.Format = reader.ReadUInt16();
        if (this.Format != 2)
        {
            return;
        }
        this.FamilyName = ReadNullTerminatedString(reader);
        this.StyleName = ReadNullTerminatedString(reader);
        reader.ReadUInt16();
        this.NameId = reader.ReadUInt16();
        switch (this.NameId)
        {
            // Identifier 1 wraps the value in two skipped 16-bit words; identifier 3 skips 32 bits
            // first and reads a language id after. Any other identifier leaves NameValue null.
            case 1:
                reader.ReadUInt16();
                this.NameValue = ReadNullTerminatedString(reader);
                reader.ReadUInt16();
                break;
            case 3:
                reader.ReadInt32();
                this.NameValue = ReadNullTerminatedString(reader);
                this.LanguageId = reader.ReadInt32();
                break;
        }
    }

    private static string ReadNullTerminatedString(BinaryReader reader)
    {
        StringBuilder builder = new StringBuilder();
        while (true)
        {
            // ReadChar decodes with the reader's encoding, and a stream ending before the null
            // throws EndOfStreamException.
            char ch = reader.ReadChar();
            if (ch == '\0')
            {
                return builder.ToString();
            }
            builder.Append(ch);
        }
    }

    internal int RecordOffset;
    internal int Format;
    internal string FamilyName;
    internal string StyleName;
    internal int NameId;
    internal string NameValue;
    internal int LanguageId;
}
