/*
 * Holds raw byte sections of one binary record group: blocks, a signature, repeated records, a
 * payload, a trailer and an extension, with a version that starts at 14. CopyFrom deep-copies each
 * byte array from another instance. The write methods emit the sections in the same framed form, a
 * ushort tag, a 16-bit length and then the bytes. WriteTo writes the payload and then the trailer,
 * WriteRecords writes one frame per record, and WriteExtension writes a frame only when an
 * extension is set.
 */
using System;
using System.Collections;

internal class BinaryPayload
{
    private ArrayList blocks;
    private byte[] signature;
    private ArrayList records;
    private byte[] payload;
    private byte[] trailer;
    private byte[] extension;
    private ushort version = 14;

    internal BinaryPayload()
    {
    }

    internal ushort Version
    {
        get { return version; }
        set { version = value; }
    }

    internal ArrayList Blocks
    {
        get { return blocks; }
        set { blocks = value; }
    }

    internal byte[] Signature
    {
        get { return signature; }
        set { signature = value; }
    }

    /// <summary>
    /// Created on first read so callers can add records without a null check; the field itself can
    /// still be null, which is why WriteRecords tests it.
    /// </summary>
    internal ArrayList Records
    {
        get
        {
            if (records == null)
            {
                records = new ArrayList();
            }
            return records;
        }
    }

    internal byte[] Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    internal byte[] Trailer
    {
        get { return trailer; }
        set { trailer = value; }
    }

    internal byte[] Extension
    {
        get { return extension; }
        set { extension = value; }
    }

    /// <summary>
    /// Sections that are null or empty in the source leave this instance's current values in place,
    /// except the extension, which is cleared to null. The payload is copied whenever it is
    /// non-null, even at zero length.
    /// </summary>
    internal void CopyFrom(BinaryPayload source)
    {
        version = source.version;

        // Each block and record array is cloned, so later edits to the source's arrays do not show
        // up here.
        if (source.blocks != null && source.blocks.Count != 0)
        {
            blocks = new ArrayList();
            for (int i = 0; i < source.blocks.Count; i++)
            {
                byte[] block = (byte[])source.blocks[i];
                byte[] blockCopy = new byte[block.Length];
                Array.Copy(block, blockCopy, block.Length);
                blocks.Add(blockCopy);
            }
        }

        if (source.signature != null && source.signature.Length != 0)
        {
            signature = new byte[source.signature.Length];
            Array.Copy(source.signature, signature, signature.Length);
        }

        if (source.payload != null)
        {
            payload = new byte[source.payload.Length];
            Array.Copy(source.payload, payload, source.payload.Length);
        }

        if (source.records != null && source.records.Count > 0)
        {
            records = new ArrayList();
            for (int i = 0; i < source.records.Count; i++)
            {
                byte[] record = (byte[])source.records[i];
                byte[] recordCopy = new byte[record.Length];
                Array.Copy(record, recordCopy, record.Length);
                records.Add(recordCopy);
            }
        }

        if (source.trailer != null && source.trailer.Length > 0)
        {
            trailer = new byte[source.trailer.Length];
            Array.Copy(source.trailer, trailer, trailer.Length);
        }

        if (source.extension != null && source.extension.Length != 0)
        {
            extension = new byte[source.extension.Length];
            Array.Copy(source.extension, extension, source.extension.Length);
        }
        else
        {
            extension = null;
        }
    }

    /// <summary>
    /// The payload and trailer frames are always written. A missing section becomes a length of 2
    /// followed by a zero ushort, so a reader still finds a two-byte body.
    /// </summary>
    internal void WriteTo(BinaryStreamWriter writer)
    {
        writer.WriteUInt16(431);
        if (payload != null)
        {
            writer.Write((short)payload.Length);
            writer.Write(payload);
        }
        else
        {
            writer.WriteUInt16(2);
            writer.WriteUInt16(0);
        }

        writer.WriteUInt16(444);
        if (trailer != null)
        {
            writer.Write((short)trailer.Length);
            writer.Write(trailer);
        }
        else
        {
            writer.WriteUInt16(2);
            writer.WriteUInt16(0);
        }
    }

    /// <summary>
    /// Nothing is written when the list is null or empty.
    /// </summary>
    internal void WriteRecords(BinaryStreamWriter writer)
    {
        if (records == null || records.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < records.Count; i++)
        {
            writer.WriteUInt16(2148);
            byte[] record = (byte[])records[i];
            writer.Write((short)record.Length);
            writer.Write(record);
        }
    }

    /// <summary>
    /// Unlike WriteTo, a missing extension produces no frame at all.
    /// </summary>
    internal void WriteExtension(BinaryStreamWriter writer)
    {
        if (extension != null)
        {
            writer.Write((ushort)2147);
            writer.Write((short)extension.Length);
            writer.Write(extension);
        }
    }
}
