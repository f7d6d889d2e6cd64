/*
 * Holds a metafile picture record: the image as an ImageRecord2, plus the uncompressed size,
 * bounds, widthEmu and heightEmu and a filter byte that travel with it. ReadContent parses these
 * fields, reads the picture bytes and loads them through the document's image collection as zipped
 * or plain, then moves the stream to the record's declared end. WriteContent writes the same
 * fields back with the image record's rawData as the payload. The constructor fills the fields
 * from an existing image record.
 */
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Core.Graphics;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using System;
using System.IO;
using System.Xml.XPath;

internal partial class EmfBlip : BlipRecord2
{
    internal override PresetTexture Texture
    {
        get
        {
            return PresetTexture.Custom;
        }
    }

    /// <summary>
    /// Reports zip regardless of the data read or written.
    /// </summary>
    internal CompressionMethod GetCompressionMethod()
    {
        return CompressionMethod.msocompressionZip;
    }

    internal override byte[] ImageData
    {
        get
        {
            return image == null ? null : image.GetImageBytes();
        }
        set
        {
            // Loads the bytes as a plain metafile, then lowers the reference count by one as
            // BitmapBlip's setter does; a null load leaves image null.
            image = document.Images.LoadMetafile(value, false);

            if (image != null)
                image.SetReferenceCount(image.GetReferenceCount() - 1);
        }
    }

    internal override ImageRecord2 BlipProperties
    {
        get
        {
            return image;
        }
        set
        {
            image = value;
        }
    }

    internal EmfBlip(Document doc)
        : base(doc)
    { }

    internal EmfBlip(ImageRecord2 imageRecord, Document doc)
        : base(doc)
    {
        // A null imageRecord leaves the header, uids and size fields at their defaults.
        if (imageRecord != null)
        {
            GetHeader().SetRecordType(MSOFBT.msofbtBlipEMF);
            GetHeader().SetInstance(0x3d4);
            UidPrimary = Guid.NewGuid();
            UidSecondary = UidPrimary;
            image = imageRecord;
            uncompressedSize = image.GetSize();
            filter = 0xfe;
            // Left and top bounds stay at their defaults; right and bottom take the image's width
            // and height.
            boundsRight = imageRecord.GetDimensions().Width;
            boundsBottom = imageRecord.GetDimensions().Height;
            // Multiplying before dividing keeps the fraction: a width of 96 gives 96 * 12700 * 72
            // / 96 = 914400.
            widthEmu = imageRecord.GetDimensions().Width * 12700 * 72 / 96;
            heightEmu = imageRecord.GetDimensions().Height * 12700 * 72 / 96;
        }
    }



    internal override BaseEscherRecord CreateCopy()
    {
        // MemberwiseClone copies every field, so the image reference is shared with the original
        // rather than copied; only the header and uids are given fresh values.
        EmfBlip copy = (EmfBlip)MemberwiseClone();
        if (image != null)
            copy.image = image;
        copy.SetHeader(GetHeader().Copy());
        copy.UidPrimary = new Guid(UidPrimary.ToByteArray());
        copy.UidSecondary = new Guid(UidSecondary.ToByteArray());
        copy.document = document;
        return copy;
    }

    internal override void ResetState()
    {
        base.ResetState();
    }

    protected override void ReadContent(Stream stream)
    {
        // The header's length is counted from this position, both for the read limit and for the
        // final seek.
        int start = (int)stream.Position;
        this.ReadUids(stream);
        uncompressedSize = BinaryStreamHelper.ReadInt32(stream);
        boundsLeft = BinaryStreamHelper.ReadInt32(stream);
        boundsTop = BinaryStreamHelper.ReadInt32(stream);
        boundsRight = BinaryStreamHelper.ReadInt32(stream);
        boundsBottom = BinaryStreamHelper.ReadInt32(stream);
        widthEmu = BinaryStreamHelper.ReadInt32(stream);
        heightEmu = BinaryStreamHelper.ReadInt32(stream);
        // The stored compressed size is the payload length, trusted only up to the bytes left in
        // both the record and the stream.
        int compressedSize = BinaryStreamHelper.ReadInt32(stream);
        CompressionMethod compression = (CompressionMethod)stream.ReadByte();
        filter = (byte)stream.ReadByte();
        // For example, start 100, header length 500 and a 400-byte stream give min(600, 400) minus
        // the current position; a negative result becomes zero, and a negative or larger
        // compressedSize is cut to that amount.
        long available = Math.Min((long)start + GetHeader().GetLength(), stream.Length) - stream.Position;
        if (available < 0)
            available = 0;
        if (compressedSize < 0 || compressedSize > available)
            compressedSize = (int)available;
        byte[] data = new byte[compressedSize];
        stream.Read(data, 0, compressedSize);
        // Only msocompressionZip loads the bytes as compressed; any other byte value, including
        // unknown ones, loads them as plain.
        switch (compression)
        {
            default:
                image = document.Images.LoadMetafile(data, false);
                break;
            case CompressionMethod.msocompressionZip:
                image = document.Images.LoadMetafile(data, true);
                break;
        }
        // Seeking to the declared end skips any bytes the fields and payload did not cover, so the
        // next record starts where the header says, even when the payload was cut short.
        stream.Position = start + GetHeader().GetLength();
    }

    protected override void WriteContent(Stream stream)
    {
        Guid uid = UidPrimary;
        byte[] bytes = uid.ToByteArray();
        stream.Write(bytes, 0, bytes.Length);
        if (HasValidBlipHeader)
        {
            uid = UidSecondary;
            bytes = uid.ToByteArray();
            stream.Write(bytes, 0, bytes.Length);
        }
        BinaryStreamHelper.WriteInt32(stream, uncompressedSize);
        BinaryStreamHelper.WriteInt32(stream, boundsLeft);
        BinaryStreamHelper.WriteInt32(stream, boundsTop);
        BinaryStreamHelper.WriteInt32(stream, boundsRight);
        BinaryStreamHelper.WriteInt32(stream, boundsBottom);
        BinaryStreamHelper.WriteInt32(stream, widthEmu);
        BinaryStreamHelper.WriteInt32(stream, heightEmu);
        // The length written is rawData's rather than the stored uncompressed size, and a literal
        // 0 follows in the compression byte's place, before the filter.
        BinaryStreamHelper.WriteInt32(stream, BlipProperties.rawData.Length);
        stream.WriteByte(0);
        stream.WriteByte(filter);
        stream.Write(BlipProperties.rawData, 0, BlipProperties.rawData.Length);
    }
}
