/*
 * Holds a metafile picture entry: its image record plus header fields for the metafile size,
 * bounds, size in EMU and a filter byte. ReadFOPT fills those fields and the image from a stream,
 * and WriteFOPT writes the UIDs and the same fields back in the same order, followed by the image
 * data. The second constructor builds an entry from an existing image record, deriving bounds and
 * EMU sizes from its pixel size. CloneEntry gives a copy with its own property header and equal
 * UID values while sharing the image record.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Fields.Shape;

internal class MetafileBlip : BlipBase
{
    #region Properties

    internal override PresetTexture PresetTexture
    {
        get
        {
            return PresetTexture.Custom;
        }
    }

    /// <summary>
    /// Always reports zip compression, matching the flag WriteFOPT writes.
    /// </summary>
    internal CompressionMethod CompressionMethod
    {
        get
        {
            return CompressionMethod.msocompressionZip;
        }
    }

    internal override byte[] PictureData
    {
        get
        {
            if (Image == null)
                return null;

            return Image.Bytes;
        }
        set
        {
            // Stores the bytes as a new image record and lowers its OwnerCount by one; a null
            // result leaves image null.
            image = document.Images.FromBytes(value, false);

            if (image != null)
                image.OwnerCount--;
        }
    }

    internal override ImageRecord Image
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

    #endregion
    internal MetafileBlip(Document doc)
        : base(doc)
    {
    }

    /// <summary>
    /// A null record gives an entry with only the base setup and every header field at zero.
    /// </summary>
    internal MetafileBlip(ImageRecord escher, Document doc)
        : base(doc)
    {
        if (escher != null)
        {
            Property.MSOPID = MSOFBT.msofbtBlipEMF;
            Property.Instance = 980;
            UID = Guid.NewGuid();
            // The secondary UID starts equal to the primary one.
            SecondaryUID = UID;
            image = escher;

            metafileSize = image.Instance;
            filter = 254;

            // Bounds start at the origin and span the image's pixel size.
            boundsRight = escher.Size.Width;
            boundsBottom = escher.Size.Height;
            // Converts pixels to EMU at 96 pixels per inch and 12700 EMU per point; for 96 pixels,
            // 96 * 12700 * 72 / 96 = 914400. The long cast keeps the product from overflowing int
            // before the division.
            sizeWidthEmu = (int)((long)escher.Size.Width * 12700 * 72 / 96);
            sizeHeightEmu = (int)((long)escher.Size.Height * 12700 * 72 / 96);
        }
    }

    internal override BlipEntry CloneEntry()
    {
        MetafileBlip imagePart;                    //image part;
        Guid uid;                       //image uid;
        Guid secondaryUid;                       //secondary uid;
        // MemberwiseClone copies the header fields and the image reference; the property header is
        // then copied so the two entries do not share it.
        imagePart = (MetafileBlip)MemberwiseClone();
        if (image != null)
            imagePart.image = image;
        imagePart.Property = Property.Copy();
        uid = UID;
        // The GUIDs are rebuilt from their bytes, giving equal values in new instances.
        imagePart.UID = new Guid(uid.ToByteArray());
        secondaryUid = SecondaryUID;
        imagePart.SecondaryUID = new Guid(secondaryUid.ToByteArray());
        imagePart.document = document;
        return imagePart;
    }

    internal override void CollectBinaryData()
    {
        base.CollectBinaryData();
    }

    protected override void ReadFOPT(Stream stream)
    {
        int fileOffset;                         //file offset;
        int propSize;                   //size of the image;
        CompressionMethod compMethod;  //compression of the stored data;
        byte[] picData;              //binary data;
        // The start offset is kept so the stream can be moved to the record's end afterwards.
        fileOffset = (int)stream.Position;
        ReadData(stream);
        // Fields are read in the same order WriteFOPT writes them.
        metafileSize = ActiveDocument.ReadInt(stream);
        boundsLeft = ActiveDocument.ReadInt(stream);
        boundsTop = ActiveDocument.ReadInt(stream);
        boundsRight = ActiveDocument.ReadInt(stream);
        boundsBottom = ActiveDocument.ReadInt(stream);
        //image size;
        sizeWidthEmu = ActiveDocument.ReadInt(stream);
        sizeHeightEmu = ActiveDocument.ReadInt(stream);
        propSize = ActiveDocument.ReadInt(stream);
        compMethod = (CompressionMethod)stream.ReadByte();
        filter = (byte)stream.ReadByte();
        long remaining = stream.Length - stream.Position;
        // The declared data length is clamped to 0..remaining bytes; for a length of 5000 with
        // 1200 bytes left, 1200 bytes are requested.
        if (propSize < 0)
            propSize = 0;
        else if (propSize > remaining)
            propSize = (int)Math.Max(0L, remaining);
        picData = new byte[propSize];
        stream.Read(picData, 0, propSize);
        // FromBytes gets true only when the compression byte says zip.
        if (compMethod != CompressionMethod.msocompressionZip)
            image = document.Images.FromBytes(picData, false);
        else
            image = document.Images.FromBytes(picData, true);

        // Moves to the record start plus Property.Size however much was read, so the next record
        // is read from its expected place.
        stream.Position = fileOffset + Property.Size;
    }

    protected override void WriteFOPT(Stream stream)
    {
        byte[] UIDData;                 //UID;
        Guid uid;
        uid = UID;
        UIDData = uid.ToByteArray();
        stream.Write(UIDData, 0, UIDData.Length);
        if (HasSecondaryUID)
        {
            uid = SecondaryUID;
            UIDData = uid.ToByteArray();
            stream.Write(UIDData, 0, UIDData.Length);
        }

        ActiveDocument.WriteInt(stream, metafileSize);
        ActiveDocument.WriteInt(stream, boundsLeft);
        ActiveDocument.WriteInt(stream, boundsTop);
        ActiveDocument.WriteInt(stream, boundsRight);
        ActiveDocument.WriteInt(stream, boundsBottom);
        //image size;
        ActiveDocument.WriteInt(stream, sizeWidthEmu);
        ActiveDocument.WriteInt(stream, sizeHeightEmu);
        // Image must be set here; its Data length is written as the data size, and the compression
        // byte written is always zip.
        ActiveDocument.WriteInt(stream, Image.Data.Length);
        stream.WriteByte((byte)CompressionMethod.msocompressionZip);
        stream.WriteByte(filter);
        stream.Write(Image.Data, 0, Image.Data.Length);
    }

    #region Fields

    private ImageRecord image;
    private int metafileSize;
    private int boundsLeft;
    private int boundsTop;
    private int boundsRight;
    private int boundsBottom;
    private int sizeWidthEmu;
    private int sizeHeightEmu;
    private byte filter;

    #endregion
}
