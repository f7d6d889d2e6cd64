/*
 * Writes a list of Stamp entries as records tagged 0xff. Each record starts with a two-byte header
 * whose first byte is the entry size 8. Then come 8-byte slots, each holding a 4-byte Timestamp
 * and a 2-byte Sequence. A list longer than 0x2020 bytes is split into several records, and each
 * one is written as soon as its buffer fills.
 */
using System;
using System.Collections;

internal class EntryListRecord : PacketBase
{
    private short entrySize;

    internal EntryListRecord()
    {
        base.Tag(0xff);
        this.entrySize = 8;
    }

    internal void WriteEntries(BinaryStreamWriter writer, ArrayList entries)
    {
        int num;
        Stamp stamp;
        // This is the total payload length. For example, 1027 entries give 8218 bytes and fit one
        // record, while 1028 give 8226 and take the chunked path. Zero entries give a 2-byte
        // record holding only the header.
        int size = (entries.Count * 8) + 2;
        if (size <= 0x2020)
        {
            base.data = new byte[size];
            base.data[0] = (byte) this.entrySize;
            num = 2;
            for (int i = 0; i < entries.Count; i++)
            {
                stamp = (Stamp) entries[i];
                Array.Copy(BitConverter.GetBytes(stamp.Timestamp), 0, base.data, num, 4);
                Array.Copy(BitConverter.GetBytes(stamp.Sequence), 0, base.data, num + 4, 2);
                num += 8;
            }
            writer.Write(base.Tag());
            writer.Write((ushort) base.data.Length);
            writer.Write(base.data, base.data.Length);
        }
        else
        {
            // Entries per chunk are 0x201e / 8 = 1027, so a full chunk buffer is 8216 bytes. For
            // 2000 entries, the first 1027 fill one chunk and the other 973 go into a 7786-byte
            // buffer.
            int num3 = 0x201e / this.entrySize;
            int num5 = num3 * this.entrySize;
            num = 2;
            for (int j = 0; j < entries.Count; j++)
            {
                if (j == 0)
                {
                    base.data = new byte[num5];
                    base.data[0] = (byte) this.entrySize;
                    num = 2;
                }
                else if ((j % num3) == 0)
                {
                    writer.Write(base.Tag());
                    writer.Write((ushort) base.data.Length);
                    writer.Write(base.data, base.data.Length);
                    // The next buffer is sized for the entries still left, but is capped at the
                    // full-chunk size when they would exceed 0x2020 bytes.
                    int num6 = 2 + (this.entrySize * (entries.Count - j));
                    if (num6 > 0x2020)
                    {
                        base.data = new byte[num5];
                    }
                    else
                    {
                        base.data = new byte[num6];
                    }
                    base.data[0] = (byte) this.entrySize;
                    num = 2;
                }
                stamp = (Stamp) entries[j];
                Array.Copy(BitConverter.GetBytes(stamp.Timestamp), 0, base.data, num, 4);
                Array.Copy(BitConverter.GetBytes(stamp.Sequence), 0, base.data, num + 4, 2);
                num += 8;
            }
            // Writes the final chunk unless no entry was placed after its header.
            if (num != 2)
            {
                writer.Write(base.Tag());
                writer.Write((ushort) base.data.Length);
                writer.Write(base.data, base.data.Length);
            }
        }
    }
}
