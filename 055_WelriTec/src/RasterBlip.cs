/*
 * Holds a raster picture entry, a JPEG or PNG blip whose image record is built from the bytes that
 * follow its UIDs and a preset texture byte. ReadFOPT sizes the image data from the record size,
 * reads it, and wraps a bare DIB in a BMP file header before creating the image. WriteFOPT writes
 * the UIDs, a single byte and the picture bytes. CloneEntry builds a new entry that shares the
 * image record but has its own property header.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Fields.Shape;

internal class RasterBlip : BlipBase
{
    #region Properties

    internal override byte[] PictureData
    {
        get { if (Image == null) return null; return Image.Bytes; }
        set
        {
            // Replaces the image with a record made from the given bytes and lowers its OwnerCount
            // by one.
            image = document.Images.FromBytes(value);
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
    internal override PresetTexture PresetTexture
    {
        get
        {
            return presetTexture;
        }
    }
    #endregion

    internal RasterBlip(Document doc)
        : base(doc)
    {

    }

    internal RasterBlip(ImageRecord image, bool forEscher, Document doc)
        : base(doc)
    {
        // forEscher chooses the record type: JPEG when false, PNG when true.
        if (forEscher == false)
        {
            Property.MSOPID = MSOFBT.msofbtBlipJPEG;
            Property.Instance = 1130;
        }
        else
        {
            Property.MSOPID = MSOFBT.msofbtBlipPNG;
            Property.Instance = 1760;
        }
        UID = Guid.NewGuid();
        // Both UIDs start equal.
        SecondaryUID = UID;
        this.image = image;
    }

    protected override void ReadFOPT(Stream stream)
    {
        int propSize;                   //size of the image data;
        byte[] picData;              //binary data;
        ReadData(stream);
        presetTexture = (PresetTexture)stream.ReadByte();
        // The record size includes a 16-byte UID, a second 16-byte UID when present, and the one
        // preset texture byte read above; what is left is image data.
        propSize = Property.Size - 16 - (HasSecondaryUID ? 16 : 0) - 1;
        long remaining = stream.Length - stream.Position;
        // Clamps the computed length to 0..remaining; a record size of 20 with one UID gives 20 -
        // 16 - 1 = 3, and a negative result becomes 0.
        if (propSize < 0)
            propSize = 0;
        else if (propSize > remaining)
            propSize = (int)Math.Max(0L, remaining);
        picData = new byte[propSize];
        // Reads until the buffer is full, since one Read call may return fewer bytes.
        int total = 0;
        while (total < propSize)
        {
            int n = stream.Read(picData, total, propSize - total);
            if (n <= 0)
                break;
            total += n;
        }
        // A DIB has no file header, so one is added before the bytes become an image.
        if (IsDib())
            picData = ConvertDibToBmp(picData);
        //Convert data into an image;
        image = document.Images.FromBytes(picData);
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
        // One byte fills the place where ReadFOPT reads the preset texture; PictureData is then
        // written in full, so Image must be set.
        stream.WriteByte(0xFF);
        stream.Write(PictureData, 0, PictureData.Length);
    }

    internal override BlipEntry CloneEntry()
    {
        RasterBlip imagePart;                    //image part;
        Guid uid;                       //image uid;
        Guid secondaryUid;                       //secondary uid;
        // A fresh instance is built, so only the members set below carry over and presetTexture
        // keeps its default.
        imagePart = new RasterBlip(document);
        if (image != null)
            imagePart.image = image;
        imagePart.Property = Property.Copy();
        uid = UID;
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

    private byte[] ConvertDibToBmp(byte[] picData)
    {
        // Reads the header size from the first four bytes and the colors-used count at offset 32
        // of the DIB header, so picData needs at least 36 bytes.
        uint headerSize = BitConverter.ToUInt32(picData, 0);
        uint colorsUsed = BitConverter.ToUInt32(picData, 32);
        // The file size counts the 14-byte file header added in front of the data.
        int fileSize = picData.Length + 14;
        MemoryStream ms = new MemoryStream();
        byte[] buffer = BitConverter.GetBytes(fileSize);
        ms.Write(bmpSignature, 0, bmpSignature.Length);
        ms.Write(buffer, 0, buffer.Length);
        ms.Write(bmpReserved, 0, bmpReserved.Length);
        //The image data offset;
        uint offsetBytes = headerSize + 14 + colorsUsed * 4;
        buffer = BitConverter.GetBytes(offsetBytes);
        ms.Write(buffer, 0, buffer.Length);
        ms.Write(picData, 0, picData.Length);

        // The result is the file header followed by the unchanged DIB bytes.
        picData = ms.ToArray();
        ms.Close();

        return picData;
    }

    static RasterBlip()
    {
        bmpSignature = new byte[] { 0x42, 0x4D };
        bmpReserved = new byte[] { 0x00, 0x00, 0x00, 0x00 };
    }

    #region Fields

    private ImageRecord image;
    private PresetTexture presetTexture;

    private static byte[] bmpSignature;
    private static byte[] bmpReserved;

    #endregion
}
