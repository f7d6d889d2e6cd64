using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Represents a table of byte entries stored with offsets.
/// </summary>
internal class PackedTable
{
    private int _count;
    private byte[] _data;
    private int[] _offsets;

    private PackedTable()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PackedTable"/> class.
    /// </summary>
    /// <param name="items">The byte array entries.</param>
    public PackedTable(ArrayList items)
    {
        if (items.Count == 0)
        {
            _data = new byte[0];
            _offsets = new int[0];
            _count = 0;
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            _count = items.Count;
            _offsets = new int[_count + 1];
            _offsets[0] = 1;
            for (int i = 0; i < _count; i++)
            {
                byte[] item = (byte[])items[i];
                stream.Write(item, 0, item.Length);
                _offsets[i + 1] = (int)stream.Position + 1;
            }
            _data = stream.ToArray();
        }
    }

    /// <summary>
    /// Gets the size of the encoded table.
    /// </summary>
    /// <returns>The encoded size.</returns>
    public int GetEncodedSize()
    {
        return ComputeEncodedSize(_count, _data.Length);
    }

    /// <summary>
    /// Gets the length of the data.
    /// </summary>
    /// <returns>The data length.</returns>
    public int GetDataLength()
    {
        return _data.Length;
    }

    /// <summary>
    /// Gets the number of entries.
    /// </summary>
    /// <returns>The number of entries.</returns>
    public int GetCount()
    {
        return _count;
    }

    /// <summary>
    /// Gets the offsets.
    /// </summary>
    /// <returns>The offsets.</returns>
    internal int[] GetOffsets()
    {
        return _offsets;
    }

    /// <summary>
    /// Reads a table.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The table.</returns>
    public static PackedTable Read(PdfDataReader reader)
    {
        PackedTable table = new PackedTable();
        table._count = reader.ReadUInt16();
        if (table._count == 0)
        {
            table._data = new byte[0];
            table._offsets = new int[0];
            return table;
        }

        short offsetSize = reader.ReadInt16Value();
        table._offsets = reader.ReadInt32Array(offsetSize, table._count + 1);
        table._data = reader.ReadBytes(table._offsets[table._count] - 1);
        return table;
    }

    /// <summary>
    /// Writes the table.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void Write(ByteWriter writer)
    {
        writer.WriteUInt16((ushort)_count);
        if (_count == 0)
        {
            return;
        }

        short offsetSize = GetOffsetSize(_data.Length);
        writer.WriteInt16(offsetSize);
        writer.WriteInt32Array(_offsets, offsetSize);
        writer.WriteBytes(_data);
    }

    /// <summary>
    /// Computes the size of an encoded table.
    /// </summary>
    /// <param name="count">The number of entries.</param>
    /// <param name="dataLength">The length of the data.</param>
    /// <returns>The encoded size.</returns>
    public static int ComputeEncodedSize(int count, int dataLength)
    {
        if (count == 0)
        {
            return 2;
        }

        int offsetSize = GetOffsetSize(dataLength);
        return 3 + offsetSize * (count + 1) + dataLength;
    }

    private static short GetOffsetSize(int dataLength)
    {
        int maxOffset = dataLength + 1;
        if (maxOffset < 256)
        {
            return 1;
        }
        if (maxOffset < 65536)
        {
            return 2;
        }
        if (maxOffset < 16777216)
        {
            return 3;
        }
        return 4;
    }

    /// <summary>
    /// Gets the entry at the given index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>The entry.</returns>
    public byte[] GetEntry(int index)
    {
        if (index < 0 || index >= _count)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
        }

        int start = _offsets[index] - 1;
        int length = _offsets[index + 1] - _offsets[index];
        byte[] result = new byte[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = _data[start + i];
        }
        return result;
    }
}
