/*
 * Parses one name record: an Int32 Length and a UInt16 Kind, followed by a payload only when Kind
 * is 2, which holds two strings, a variant and, for variants 1 and 3, a text.
 */
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Lists;
using System.Text;
#pragma warning disable 1591
internal class NameRecord
{
    internal int Length;
    internal int Kind;
    internal string FirstText;
    internal string SecondText;
    internal int Variant;
    internal string Text;
    internal int Offset;
    internal NameRecord(System.IO.BinaryReader reader)
    {
        this.Length = reader.ReadInt32();
        this.Kind = reader.ReadUInt16();
        if (this.Kind == 2)
        {
            this.FirstText = ReadString(reader);
            this.SecondText = ReadString(reader);
            reader.ReadUInt16();
            this.Variant = reader.ReadUInt16();
            // Variants other than 1 and 3 leave Text null and Offset zero.
            switch (this.Variant)
            {
                case 1:
                    reader.ReadUInt16();
                    this.Text = ReadString(reader);
                    reader.ReadUInt16();
                    break;
                case 3:
                    reader.ReadInt32();
                    this.Text = ReadString(reader);
                    this.Offset = reader.ReadInt32();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads characters up to a zero character, whose width depends on the reader's encoding; the
    /// terminator is consumed but not returned.
    /// </summary>
    private static string ReadString(System.IO.BinaryReader reader)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        char c;
        while ((c = reader.ReadChar()) != '\0')
        {
            stringBuilder.Append(c);
        }
        return stringBuilder.ToString();
    }
}
