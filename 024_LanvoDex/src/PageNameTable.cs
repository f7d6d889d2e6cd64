/*
 * Reads and writes a fixed table of eighteen optional names. The data begins with three 16-bit
 * values: 65535, 18 and 0. Each entry follows as a 16-bit character count and then that many
 * UTF-16 little-endian characters, where a count of 0 stands for a missing name.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Record holding a fixed table of eighteen names.
/// </summary>
internal partial class PageNameTable : RecordBase
{
    public PageNameTable()
    {
        names = new string[18];
    }

    internal string[] Names
    {
        get { return names; }
        set { names = value; }
    }

    protected override void ReadNames(BinaryReader reader)
    {
        if (BinaryHelper.ReadUInt16(reader) != 65535
            || BinaryHelper.ReadUInt16(reader) != 18
            || BinaryHelper.ReadUInt16(reader) != 0)
        {
            // Any other header values throw before a single name is read.
            throw new Exception(PdfNamedAction.b("", 15));
        }

        for (int i = 0; i < 18; i++)
        {
            int length = BinaryHelper.ReadUInt16(reader);
            // A zero count leaves the entry unchanged, which is null in a fresh table. The count
            // is in characters, so "Ab" takes 4 bytes.
            if (length != 0)
            {
                byte[] bytes = reader.ReadBytes(length * 2);
                names[i] = Encoding.Unicode.GetString(bytes);
            }
        }
    }

    protected override void WriteNames(BinaryWriter writer)
    {
        BinaryHelper.WriteUInt16(writer, 65535);
        BinaryHelper.WriteUInt16(writer, 18);
        BinaryHelper.WriteUInt16(writer, 0);
        // Entries 6 and 7 are overwritten on every write, so whatever the caller set there is
        // replaced.
        names[6] = PdfNamedAction.b("", 8);
        names[7] = PdfNamedAction.b("", 8);

        for (int i = 0; i < 18; i++)
        {
            // Null and empty names both write a count of 0, so an empty name reads back as a
            // missing one.
            if (names[i] == null)
            {
                BinaryHelper.WriteUInt16(writer, 0);
            }
            else
            {
                BinaryHelper.WriteUInt16(writer, names[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(names[i]));
            }
        }
    }
}
