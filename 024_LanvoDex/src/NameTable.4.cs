/*
 * Reads and writes a fixed table of 18 optional UTF-16 strings after a three-value header of
 * 65535, 18 and 0.
 */
using System;

using System.Text;

using System.IO;

internal partial class NameTable : RecordBase2
{
    internal string[] Names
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

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        // Any header other than 65535, 18, 0 is rejected before any names are read.
        if (BinaryHelpers.ReadUInt16(reader) != 65535
            || BinaryHelpers.ReadUInt16(reader) != 18
            || BinaryHelpers.ReadUInt16(reader) != 0)
        {
            throw new Exception("ParseError");
        }

        for (int index = 0; index < 18; index++)
        {
            int length = BinaryHelpers.ReadUInt16(reader);
            // A zero length leaves the slot unchanged, which is null for a new table.
            if (length != 0)
            {
                // The length counts UTF-16 code units, so the string takes twice that many bytes.
                // For example, a length of 5 reads 10 bytes.
                byte[] bytes = reader.ReadBytes(length * 2);
                this.names[index] = System.Text.Encoding.Unicode.GetString(bytes);
            }
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        int key = 1;

        BinaryHelpers.WriteInt16(writer, 65535);
        BinaryHelpers.WriteInt16(writer, 18);
        BinaryHelpers.WriteInt16(writer, 0);

        // Slots 6 and 7 are always replaced before writing, whatever was read into them.
        this.names[6] = LanvoDex.Actions.PdfNamedAction.b("", key);
        this.names[7] = LanvoDex.Actions.PdfNamedAction.b("", key);

        for (int index = 0; index < 18; index++)
        {
            // A null slot is written as length 0, which reading turns back into an untouched slot.
            if (this.names[index] == null)
            {
                BinaryHelpers.WriteInt16(writer, 0);
            }
            else
            {
                BinaryHelpers.WriteInt16(writer, this.names[index].Length);
                writer.Write(System.Text.Encoding.Unicode.GetBytes(this.names[index]));
            }
        }
    }

    public NameTable()
    {
        this.names = new string[18];
    }
}
