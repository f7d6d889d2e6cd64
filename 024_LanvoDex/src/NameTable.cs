/*
 * Reads and writes a table of 18 optional UTF-16 strings after a three-value header that must be
 * 65535, 18 and 0. Each string is stored as its character count followed by its bytes.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class NameTable : RecordBase
{
    private string[] names;

    public NameTable()
    {
        names = new string[18];
    }

    internal string[] GetNames()
    {
        return names;
    }

    internal void SetNames(string[] value)
    {
        // The array must have at least 18 entries, or reading and writing index past its end.
        names = value;
    }

    protected override void ReadRecords(BinaryReader reader)
    {
        if (BinaryHelper.iqp(reader) != 65535
            || BinaryHelper.iqp(reader) != 18
            || BinaryHelper.iqp(reader) != 0)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }

        for (int i = 0; i < 18; i++)
        {
            int length = BinaryHelper.iqp(reader);
            // The count is in UTF-16 units, two bytes each; a zero count leaves the entry
            // unchanged, which is null on a fresh table.
            if (length != 0)
            {
                byte[] bytes = reader.ReadBytes(length * 2);
                names[i] = Encoding.Unicode.GetString(bytes);
            }
        }
    }

    protected override void WriteRecords(BinaryWriter writer)
    {
        BinaryHelper.iqn(writer, 65535);
        BinaryHelper.iqn(writer, 18);
        BinaryHelper.iqn(writer, 0);
        // Entries 6 and 7 are overwritten in the shared array itself, which GetNames also returns.
        names[6] = PdfNamedAction.b("", 1);
        names[7] = PdfNamedAction.b("", 1);

        for (int i = 0; i < 18; i++)
        {
            // Null and empty strings both write a count of 0.
            if (names[i] == null)
            {
                BinaryHelper.iqn(writer, 0);
            }
            else
            {
                BinaryHelper.iqn(writer, names[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(names[i]));
            }
        }
    }
}
