/*
 * Builds a record tagged 20 or 0x15 from up to three text sections. It stores a total character
 * count, a byte set to 1, and then the sections' UTF-16 bytes in order. When BuildTable received a
 * null array, WriteTo emits only the tag and a zero length.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal class SharedStringTable : PacketBase
{
    internal SharedStringTable(bool header)
    {
        if (header)
        {
            base.Tag(20);
        }
        else
        {
            base.Tag(0x15);
        }
    }

    internal void BuildTable(string[] sections)
    {
        byte[][] buffer = new byte[3][];
        base.Size(3);
        int num2 = 0;
        // Returning here leaves data null, which WriteTo turns into an empty record. Otherwise the
        // array must hold at least three items.
        if (sections == null)
        {
            return;
        }
        for (int i = 0; i < 3; i++)
        {
            string text = sections[i];
            if ((text == null) || (text == ""))
            {
                continue;
            }
            // Each non-empty section gets the prefix returned by this call, unless it already
            // starts with it.
            string prefix = RecordTableEnumerator.b("", 14);
            if (!text.StartsWith(prefix))
            {
                text = prefix + text;
            }
            buffer[i] = Encoding.Unicode.GetBytes(text);
            // Size starts at 3 for the count and flag bytes, then grows by each section's byte
            // length.
            base.Size((short) (base.Size() + buffer[i].Length));
            num2 += text.Length;
        }
        base.data = new byte[base.Size()];
        // The count is in characters, not bytes, and it includes any added prefix.
        Array.Copy(BitConverter.GetBytes((short) num2), 0, base.data, 0, 2);
        base.data[2] = 1;
        int offset = 3;
        for (int k = 0; k < 3; k++)
        {
            if (buffer[k] == null)
            {
                continue;
            }
            Array.Copy(buffer[k], 0, base.data, offset, buffer[k].Length);
            offset += buffer[k].Length;
        }
    }

    internal override void WriteTo(BinaryStreamWriter writer)
    {
        if (base.data == null)
        {
            writer.Write(base.Tag());
            writer.WriteInt16(0);
        }
        else
        {
            base.WriteTo(writer);
        }
    }
}
