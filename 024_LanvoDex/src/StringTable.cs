/*
 * Reads and writes a table of 18 optional strings stored as UTF-16. The block starts with three
 * 16-bit markers, 65535, 18 and 0; reading checks them and throws on a mismatch, and writing emits
 * them. Each slot then has a 16-bit character count followed by that many UTF-16 code units, with
 * zero standing for an empty slot.
 */
using System;
using System.IO;
using System.Text;

internal class StringTable:SerializableRecord
{
    private string[] names = new string[18];

    internal string[] NameTable
    {
        get
        {
            return this.names;
        }
        set
        {
            this.names = value;
        }
    }

    protected override void ReadNames(BinaryReader reader)
    {
        if (ByteConverter.ReadUInt16(reader) != 65535)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        if (ByteConverter.ReadUInt16(reader) != 18)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        if (ByteConverter.ReadUInt16(reader) != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        // A zero count leaves the slot as it was, so a slot still null is written back as zero.
        for (int i = 0; i < 18; i++)
        {
            int length = ByteConverter.ReadUInt16(reader);
            if (length != 0)
            {
                // The count is in characters, so a count of 3 reads 6 bytes.
                byte[] bytes = reader.ReadBytes(length * 2);
                this.names[i] = Encoding.Unicode.GetString(bytes);
            }
        }
    }

    protected override void WriteNames(BinaryWriter writer)
    {
        ByteConverter.WriteUInt16(writer, 65535);
        ByteConverter.WriteUInt16(writer, 18);
        ByteConverter.WriteUInt16(writer, 0);
        // Slots 6 and 7 are overwritten in the array itself before writing, so the change remains
        // visible through NameTable after saving.
        this.names[6] = LanvoDex.Actions.PdfNamedAction.b("", 3);
        this.names[7] = LanvoDex.Actions.PdfNamedAction.b("", 3);

        for (int i = 0; i < 18; i++)
        {
            if (this.names[i] == null)
            {
                ByteConverter.WriteUInt16(writer, 0);
            }
            else
            {
                // Length counts UTF-16 code units, half the byte count that Unicode.GetBytes
                // produces, which matches what the reader expects.
                ByteConverter.WriteUInt16(writer, this.names[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(this.names[i]));
            }
        }
    }
}
