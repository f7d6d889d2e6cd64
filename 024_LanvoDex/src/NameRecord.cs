/*
 * Holds a table of 18 length-prefixed UTF-16 names. Reading checks a fixed header of 65535, 18 and
 * 0 and throws on any mismatch. Writing emits the same header and then each slot, with slots 6 and
 * 7 replaced by a fixed value first.
 */
using System;
using System.IO;
using System.Text;

internal partial class NameRecord : RecordBase
{
    internal string[] Names()
    {
        return this.names;
    }

    internal void Names(string[] value)
    {
        this.names = value;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        if (BinaryHelper.iqj(reader) != 65535)
        {
            throw new Exception("");
        }
        if (BinaryHelper.iqj(reader) != 18)
        {
            throw new Exception("");
        }
        if (BinaryHelper.iqj(reader) != 0)
        {
            throw new Exception("");
        }
        // A length counts UTF-16 code units, so 5 reads 10 bytes. A length of 0 leaves that slot
        // untouched, so it stays null after construction.
        for (int i = 0; i < 18; i++)
        {
            int length = BinaryHelper.iqj(reader);
            if (length != 0)
            {
                this.names[i] = Encoding.Unicode.GetString(reader.ReadBytes(length * 2));
            }
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        BinaryHelper.iqh(writer, 65535);
        BinaryHelper.iqh(writer, 18);
        BinaryHelper.iqh(writer, 0);
        // These two slots are overwritten every time the record is written, whatever was read into
        // them.
        this.names[6] = "";
        this.names[7] = "";
        for (int i = 0; i < 18; i++)
        {
            // A null slot is written as a bare length of 0.
            if (this.names[i] != null)
            {
                BinaryHelper.iqh(writer, this.names[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(this.names[i]));
            }
            else
            {
                BinaryHelper.iqh(writer, 0);
            }
        }
    }

    /// <summary>
    /// The array needs exactly 18 slots, because both loops index 0 through 17.
    /// </summary>
    public NameRecord()
    {
        this.names = new string[18];
    }
}
