/*
 * Serializes a record made of a header, one fixed-size type/size entry per item in its entry list,
 * and then the text of entries whose type has bit 0x8000 set, joined and encoded as UTF-16. Both
 * WriteTo overloads, one to a stream and one into a byte buffer at a moving offset, first store
 * the entry count in the options field. They then write a header whose length is GetSize minus the
 * header size. GetSize must therefore count exactly the bytes the writers emit.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

internal class EntryTableRecord : RecordBase
{
    /// <summary>
    /// Items are cast to LabelRecord2 when writing and sizing, so every entry must be of that type.
    /// </summary>
    private EntryList entries;

    public EntryTableRecord(ushort code, ushort options) : base(code, options)
    {
        this.entries = new EntryList();
    }

    public override void WriteTo(TransferStream stream)
    {
        LabelRecord2 record;
        uint num = 0;
        StringBuilder builder = new StringBuilder();
        // The entry count is truncated to 16 bits.
        base.SetOptions((ushort) this.entries.Count());
        byte[] bytes = null;
        // The length excludes the header itself: for two entries without text, GetSize returns the
        // header size plus 2 * 6, and the written length is 12.
        CellBinaryUtils.WriteCellRecord((ushort) 0xF00B, (ushort) base.GetCode(), (ushort) base.GetOptions(), (int) (this.GetSize() - Marshal.SizeOf(typeof(BiffHeader))), stream);
        IEnumerator enumerator = this.entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                record = (LabelRecord2) enumerator.Current;
                bytes = BitConverter.GetBytes(record.GetRecordType());
                stream.WriteChunk(bytes, bytes.Length);
                bytes = BitConverter.GetBytes(record.GetDataSize());
                stream.WriteChunk(bytes, bytes.Length);
                // Only entries with the 0x8000 bit carry text; their texts are joined with a NUL
                // separator and their data sizes summed.
                if ((record.GetRecordType() & 32768) != 0)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append('\0');
                    }
                    builder.Append(record.GetText());
                    num += record.GetDataSize();
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                IDisposable disposable = (IDisposable) enumerator;
                disposable.Dispose();
            }
        }
        if (builder.Length > 0)
        {
            bytes = Encoding.Unicode.GetBytes(builder.ToString());
            // The byte count written is the sum of the data sizes, the same amount GetSize added,
            // not the encoded length.
            stream.WriteChunk(bytes, (int) num);
        }
    }

    public override void WriteTo(byte[] buffer, ref int offset)
    {
        LabelRecord2 record;
        int num = 0;
        StringBuilder builder = new StringBuilder();
        base.SetOptions((ushort) this.entries.Count());
        byte[] bytes = null;
        CellBinaryUtils.WriteCellRecord((ushort) 0xF00B, (ushort) base.GetCode(), (ushort) base.GetOptions(), (int) (this.GetSize() - Marshal.SizeOf(typeof(BiffHeader))), buffer, ref offset);
        IEnumerator enumerator = this.entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                record = (LabelRecord2) enumerator.Current;
                bytes = BitConverter.GetBytes(record.GetRecordType());
                Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                // The offset advances by the fixed 2 and 4 bytes of an entry, matching the 6-byte
                // IndexEntry that GetSize counts.
                offset += 2;
                bytes = BitConverter.GetBytes(record.GetDataSize());
                Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                offset += 4;
                if ((record.GetRecordType() & 32768) != 0)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append('\0');
                    }
                    builder.Append(record.GetText());
                    num += (int) record.GetDataSize();
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                IDisposable disposable = (IDisposable) enumerator;
                disposable.Dispose();
            }
        }
        if (builder.Length > 0)
        {
            bytes = Encoding.Unicode.GetBytes(builder.ToString());
            // Copies num bytes, so the buffer needs room for GetSize bytes from the starting
            // offset.
            Array.Copy(bytes, 0, buffer, offset, num);
            offset += num;
        }
    }

    [SpecialName]
    public override int GetSize()
    {
        LabelRecord2 record;
        int num = Marshal.SizeOf(typeof(BiffHeader));
        IEnumerator enumerator = this.entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                record = (LabelRecord2) enumerator.Current;
                // Each entry adds one IndexEntry, six bytes with Pack=2, whether or not it carries
                // text.
                num += Marshal.SizeOf(typeof(IndexEntry));
                if ((record.GetRecordType() & 32768) != 0)
                {
                    num += (int) record.GetDataSize();
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                IDisposable disposable = (IDisposable) enumerator;
                disposable.Dispose();
            }
        }
        return num;
    }

    [SpecialName]
    public EntryList Entries()
    {
        return this.entries;
    }

    /// <summary>
    /// Used here only for its size: a 2-byte key and a 4-byte value packed to 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    private struct IndexEntry
    {
        public ushort Key;
        public uint Value;
        public IndexEntry(ushort key, uint value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
