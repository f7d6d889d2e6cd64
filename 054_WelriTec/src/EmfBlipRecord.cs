/*
 * Reads and writes an EMF picture held in an Escher blip record. The record data is laid out as
 * identifiers, uncompressed size, a bounds rectangle, a width and height in EMUs, the stored
 * length, a compression byte and a filter byte, then the picture bytes. The bytes live in an
 * ImageData taken from the ImageContext image collection, and both reading and assigning Data go
 * through that collection.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Core.Escher;

internal class EmfBlipRecord : EscherRecord
{
    /// <summary>
    /// The constructor multiplies image.Size by this value, so a width of 100 gives widthEmu
    /// 1,270,000.
    /// </summary>
    private const int EmusPerPoint = 12700;

    private ImageData image;
    private int uncompressedSize;
    private int boundsLeft;
    private int boundsTop;
    private int boundsRight;
    private int boundsBottom;
    private int widthEmu;
    private int heightEmu;
    private byte filter;

    internal CompressionMethod Compression
    {
        // The compression method byte read from the stream is not stored, so this always reports
        // Zip.
        get { return CompressionMethod.msocompressionZip; }
    }

    internal override byte[] Data
    {
        get
        {
            if (image == null)
                return null;
            return image.Data();
        }
        set
        {
            // The bytes are added with the flag false, as on the uncompressed read path, and the
            // entry's uses counter is then lowered by one.
            image = ImageContext.Images.Add(value, false);
            if (image != null)
                image.uses--;
        }
    }

    internal override ImageData Image
    {
        get { return image; }
        set { image = value; }
    }

    internal EmfBlipRecord(Document document) : base(document)
    {
    }

    internal EmfBlipRecord(ImageData image, Document document)
        : base(document)
    {
        // A null image leaves the header, identifiers and size fields at their defaults.
        if (image == null)
            return;

        Header.Type = MSOFBT.msofbtBlipEMF;
        Header.Instance = 980;
        base.Uid = Guid.NewGuid();
        SecondaryUid = Uid;
        this.image = image;
        uncompressedSize = this.image.DataLength;
        filter = 254;
        widthEmu = image.Size.Width * EmusPerPoint;
        heightEmu = image.Size.Height * EmusPerPoint;
    }

    internal override Record CloneRecord()
    {
        // MemberwiseClone copies the integer fields. The image and header are then replaced by
        // their Clone results and the GUIDs are rebuilt from their bytes, while ImageContext stays
        // shared.
        EmfBlipRecord im = (EmfBlipRecord)base.MemberwiseClone();

        if (image != null)
            im.image = image.Clone();

        im.Header = Header.Clone();
        im.Uid = new Guid(Uid.ToByteArray());
        im.SecondaryUid = new Guid(SecondaryUid.ToByteArray());
        im.ImageContext = ImageContext;
        return im;
    }


    internal override void Release()
    {
        base.Release();
    }

    protected override void ReadRecordData(Stream stream)
    {
        int pos = (int)stream.Position;
        ReadUids(stream);
        uncompressedSize = BinaryRecord.ReadInt32(stream);
        boundsLeft = BinaryRecord.ReadInt32(stream);
        boundsTop = BinaryRecord.ReadInt32(stream);
        boundsRight = BinaryRecord.ReadInt32(stream);
        boundsBottom = BinaryRecord.ReadInt32(stream);
        widthEmu = BinaryRecord.ReadInt32(stream);
        heightEmu = BinaryRecord.ReadInt32(stream);

        Int32 length = BinaryRecord.ReadInt32(stream);
        CompressionMethod method = (CompressionMethod)stream.ReadByte();
        filter = (Byte)stream.ReadByte();
        // For example, if the record starts at 100 with Header.Length 200 and the fields end at
        // 158, then 142 bytes remain, and any larger or negative length throws.
        long remaining = (long)pos + Header.Length - stream.Position;
        if (length < 0 || length > remaining || length > stream.Length - stream.Position)
            throw new IOException("Invalid picture data length.");
        byte[] fieldData = new byte[length];
        stream.Read(fieldData, 0, length);

        // Only a Zip method byte passes true to Add.
        if (method == CompressionMethod.msocompressionZip)
        {
            image = ImageContext.Images.Add(fieldData, true);
        }
        else
        {
            image = ImageContext.Images.Add(fieldData, false);
        }

        // Skips any unread trailing bytes so the next record begins exactly at the record's end.
        stream.Position = pos + Header.Length;
    }

    protected override void WriteRecordData(Stream stream)
    {
        byte[] guidBytes = Uid.ToByteArray();
        stream.Write(guidBytes, 0, guidBytes.Length);

        if (HasSecondaryUid)
        {
            guidBytes = SecondaryUid.ToByteArray();
            stream.Write(guidBytes, 0, guidBytes.Length);
        }

        BinaryRecord.WriteInt32(stream, uncompressedSize);
        BinaryRecord.WriteInt32(stream, boundsLeft);
        BinaryRecord.WriteInt32(stream, boundsTop);
        BinaryRecord.WriteInt32(stream, boundsRight);
        BinaryRecord.WriteInt32(stream, boundsBottom);
        BinaryRecord.WriteInt32(stream, widthEmu);
        BinaryRecord.WriteInt32(stream, heightEmu);
        BinaryRecord.WriteInt32(stream, Image.Bytes.Length);
        // The compression byte is always written as 0, while the filter byte is written back
        // unchanged.
        stream.WriteByte((Byte)0);
        stream.WriteByte(filter);
        stream.Write(Image.Bytes, 0, Image.Bytes.Length);
    }
}
