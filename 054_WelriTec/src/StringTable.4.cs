/*
 * Reads and writes a list of strings as a count-prefixed binary block. The stream constructor
 * reads a header size and an item count, skips header bytes beyond the first 8, then reads that
 * many strings. Save writes the header size, count and strings back through the same BinaryHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class StringTable
{
    private const int DefaultHeaderSize = 8;
    private int headerSize = 8;
    private List<string> items = new List<string>();
    private BinaryHelper binaryHelper = new BinaryHelper();

    internal List<string> Items
    {
        get
        {
            return this.items;
        }
    }

    internal StringTable()
    {
    }

    internal StringTable(Stream stream)
    {
        byte[] buffer = new byte[4];
        this.headerSize = this.binaryHelper.ReadInt32(stream, buffer);
        int num = this.binaryHelper.ReadInt32(stream, buffer);
        if (this.headerSize != 8)
        {
            // Example: a header size of 12 skips 4 extra bytes past the two 4-byte fields.
            stream.Position += this.headerSize - 8L;
        }
        for (int i = 0; i < num; i++)
        {
            string item = this.binaryHelper.ReadString(stream);
            items.Add(item);
        }
    }

    internal void Save(Stream stream)
    {
        this.binaryHelper.WriteInt32(stream, this.headerSize);
        int num = this.items.Count;
        this.binaryHelper.WriteInt32(stream, num);
        for (int i = 0; i < num; i++)
        {
            string item = this.items[i];
            this.binaryHelper.WriteString(stream, item);
        }
    }
}
