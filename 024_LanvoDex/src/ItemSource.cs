/*
 * Keeps 18 strings and turns them into, or reads them from, a binary stream: a three-value header
 * (65535, 18, 0), then for each slot a character count followed by UTF-16 text. WriteEntries sets
 * slots 6 and 7 before writing, and ReadEntries fills only slots with a non-zero count.
 */
using System;
using System.IO;
using System.Text;

internal partial class ItemSource : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal string[] GetPages()
    {
        return xqj;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPages(string[] pages)
    {
        // The array is kept as passed, and both entry methods index slots 0 to 17.
        xqj = pages;
    }

    protected override void ReadEntries(BinaryReader reader)
    {
        // Any header mismatch throws before a slot is read.
        if (BinaryHelper.hxq(reader) != 65535
            || BinaryHelper.hxq(reader) != 18
            || BinaryHelper.hxq(reader) != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        int i = 0;
        int num2 = 0;
        byte[] bytes;
        while (i < 18)
        {
            // A zero count leaves that slot as it was; otherwise count 5 reads 10 bytes, since
            // Encoding.Unicode uses two bytes per char.
            num2 = BinaryHelper.hxq(reader);
            if (num2 != 0)
            {
                bytes = reader.ReadBytes(num2 * 2);
                xqj[i] = Encoding.Unicode.GetString(bytes);
            }
            i++;
        }
    }

    protected override void WriteEntries(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, 65535);
        BinaryHelper.hxo(writer, 18);
        BinaryHelper.hxo(writer, 0);
        // Values set in slots 6 and 7 are replaced on every write.
        xqj[6] = LanvoDex.Actions.PdfNamedAction.b("", 10);
        xqj[7] = LanvoDex.Actions.PdfNamedAction.b("", 10);
        int index = 0;
        while (index < 18)
        {
            if (xqj[index] != null)
            {
                BinaryHelper.hxo(writer, xqj[index].Length);
                writer.Write(Encoding.Unicode.GetBytes(xqj[index]));
            }
            else
            {
                // A null slot is written as count zero, which reading then skips.
                BinaryHelper.hxo(writer, 0);
            }
            index++;
        }
    }

    public ItemSource()
    {
        xqj = new string[18];
    }
}
