/*
 * Holds the bytes of an embedded package object and stores them as a record. The record holds a
 * header, a data length, six bounds values and a payload that is either raw or compressed. Reading
 * does not load the payload: it remembers the stream offset in a CompressedDataReader and jumps
 * past the record. The bytes are read from that offset only when they are first requested. The
 * constructor accepts only data whose detected kind is one of three blob kinds.
 */
using System;
using System.IO;
using Spire.Compression.Zip;

internal partial class OlePackageObject : BinaryObjectBase
{
    internal OlePackageObject()
    {
    }

    internal OlePackageObject(Guid id, byte[] data)
        : base(id)
    {
        BlobKind kind;

        this.SetKind(this.ToBlobKind(ImageDecoder.DetectFormat(data)));
        kind = this.GetKind();
        if (kind != BlobKind.header && kind != BlobKind.dataHeader && kind != BlobKind.data)
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 7));
        }

        content = data;
    }

    /// <summary>
    /// Read from the stream
    /// </summary>
    /// <param name="reader">Input stream</param>
    protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
    {
        int start = (int)reader.BaseStream.Position;
        this.ReadHeader(reader);
        // The reader shares this BinaryReader, so its stream must still be open when the bytes are
        // first requested.
        payload = new CompressedDataReader(reader, (int)reader.BaseStream.Position);
        // The start offset plus the header's record length gives the record end, so the stream is
        // left past the record even though its payload has not been read yet.
        reader.BaseStream.Position = start + GetHeader().GetRecordLength();
    }

    /// <summary>
    /// Write the object to the stream
    /// </summary>
    /// <param name="writer">Output stream</param>
    protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
    {
        byte[] data;
        DataHeader header;

        data = ImageDecoder.GetData(content);

        this.WriteHeader(writer);
        writer.Write(data.Length);
        header = ImageDecoder.ReadDataHeader(content);
        writer.Write(header.GetLeft());
        writer.Write(header.GetTop());
        writer.Write(header.GetRight());
        writer.Write(header.GetBottom());
        writer.Write(header.GetWidth());
        writer.Write(header.GetHeight());
        // Payloads above 16384 bytes go through the compression helper. Of the two bytes written
        // after the length, the first is the marker that ReadPayload checks: 0 on this path and
        // 254 on the raw path.
        if (data.Length > 16384)
        {
            MemoryStream source = new MemoryStream(data);
            MemoryStream ms = new MemoryStream();
            ZipCompressionHelper.CompressStreamInto(source, ms, CompressionMethod.Stored);
            writer.Write((int)ms.Length);
            writer.Write((byte)0);
            writer.Write((byte)254);
            writer.Write(ms.GetBuffer(), 0, (int)ms.Length);
            ms.Close();
            source.Close();
        }
        else
        {
            writer.Write(data.Length);
            writer.Write((byte)254);
            writer.Write((byte)254);
            writer.Write(data);
        }
    }

    /// <summary>
    /// Get the object bytes, reading them on first use
    /// </summary>
    override internal byte[] __n5feceb66ffc86f38d952786c()
    {
        // The payload is loaded once and cached in content, so later calls return the same array.
        if (content == null && payload != null)
        {
            content = payload.ReadPayload();
        }
        return content;
    }

    override internal ObjectKind GetPackageType()
    {
        return ObjectKind.Package;
    }

    private partial class CompressedDataReader
    {
        internal CompressedDataReader(BinaryReader reader, int offset)
        {
            this.reader = reader;
            this.offset = offset;
        }

        internal byte[] ReadPayload()
        {
            byte[] data = null;
            PayloadMarker marker;

            // Read container
            reader.BaseStream.Position = offset;

            // length of source bytes
            int sourceLength = reader.ReadInt32();

            // Header info
            int left = reader.ReadInt32();
            int top = reader.ReadInt32();
            int right = reader.ReadInt32();
            int bottom = reader.ReadInt32();
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();

            DataHeader.Create(left, top, right, bottom, width, height);

            // A length of zero or less means no payload was stored, and null is returned.
            int length = reader.ReadInt32();
            if (length <= 0)
            {
                return null;
            }

            marker = (PayloadMarker)reader.ReadByte();
            // The byte after the marker is read and ignored, then exactly length bytes are taken.
            reader.ReadByte();
            data = reader.ReadBytes(length);

            if (marker == PayloadMarker.Compressed)
            {
                try
                {
                    // The source length read at the start sizes the decompressed output. If
                    // decompression throws, bytes read from a resource are returned in place of
                    // the payload.
                    data = ZipCompressionHelper.DecompressLength(data, sourceLength, CompressionMethod.Stored);
                }
                catch (Exception)
                {
                    data = Utilities.ReadResourceBytes();
                }
                return data;
            }

            if (marker == PayloadMarker.Uncompressed)
            {
                // Get bytes as is
                return data;
            }

            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 1));
        }
    }
}
