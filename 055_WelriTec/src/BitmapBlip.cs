/*
 * Holds a bitmap picture record whose image bytes are kept as an ImageRecord2 loaded through the
 * document's image collection. A new record gets a PNG or JPEG record type and instance from the
 * constructor, with the secondary uid set equal to a fresh primary uid. ReadContent turns the
 * stored bytes into that image, adding a file header first when IsDib is set. WriteContent writes
 * the uids, a marker byte and ImageData back out. The image field is the state shared by
 * ImageData, BlipProperties, reading, writing and copying.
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

internal partial class BitmapBlip : BlipRecord2
{
    internal override byte[] ImageData
    {
        get
        {
            return image == null ? null : image.GetImageBytes();
        }
        set
        {
            // Leaves the loaded image's reference count one below what LoadImage left it; a null
            // result leaves image null and skips the adjustment.
            image = document.Images.LoadImage(value);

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

    internal override PresetTexture Texture
    {
        get
        {
            return texture;
        }
    }

    internal BitmapBlip(Document doc)
        : base(doc)
    {

    }

    internal BitmapBlip(ImageRecord2 imageRecord, bool isPng, Document doc)
        : base(doc)
    {
        if (isPng)
        {
            GetHeader().SetRecordType(MSOFBT.msofbtBlipPNG);
            GetHeader().SetInstance(0x6e0);
        }
        else
        {
            GetHeader().SetRecordType(MSOFBT.msofbtBlipJPEG);
            GetHeader().SetInstance(0x46a);
        }
        UidPrimary = Guid.NewGuid();
        base.UidSecondary = UidPrimary;
        image = imageRecord;
    }

    protected override void ReadContent(Stream stream)
    {
        ReadUids(stream);
        // One byte after the uids is read as the texture, which is why the length below subtracts
        // it along with 16 bytes for a single Guid.
        texture = (PresetTexture)stream.ReadByte();
        // For example, a header length of 1017 leaves 1017 - 16 - 1 = 1000 image bytes; a negative
        // result, or one past the stream's end, is cut to the bytes actually left, which may be
        // zero.
        int length = GetHeader().GetLength() - 16 - 1;
        long available = stream.Length - stream.Position;
        if (available < 0)
            available = 0;
        if (length < 0 || length > available)
            length = (int)available;
        byte[] data = new byte[length];
        stream.Read(data, 0, length);
        // DIB data carries no file header, so one is built before loading.
        if (IsDib)
            data = AddBitmapFileHeader(data);
        image = document.Images.LoadImage(data);
    }

    protected override void WriteContent(Stream stream)
    {
        Guid uid = UidPrimary;
        byte[] bytes = uid.ToByteArray();
        stream.Write(bytes, 0, bytes.Length);
        // The secondary uid is written only when HasValidBlipHeader holds, so the written record
        // differs by 16 bytes between the two cases.
        if (HasValidBlipHeader)
        {
            uid = UidSecondary;
            bytes = uid.ToByteArray();
            stream.Write(bytes, 0, bytes.Length);
        }
        // A fixed 0xff goes where ReadContent reads the texture byte, so the current Texture value
        // is not written.
        stream.WriteByte(0xff);
        stream.Write(ImageData, 0, ImageData.Length);
    }

    internal override BaseEscherRecord CreateCopy()
    {
        BitmapBlip copy = new BitmapBlip(document);
        // Unlike EmfBlip.CreateCopy, which keeps the same image reference, this asks the image
        // record for its own copy; a null image stays null.
        if (image != null)
            copy.image = image.CreateCopy();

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

    /// <summary>
    /// Builds a 14-byte file header in front of a DIB: signature, total size, reserved bytes and
    /// the offset to the pixels, taken from the header size at offset 0 and the colour count at
    /// offset 32. For example, headerSize 40 and colorsUsed 256 give 40 + 14 + 256 * 4 = 1078. Data
    /// shorter than 36 bytes makes BitConverter throw.
    /// </summary>
    private byte[] AddBitmapFileHeader(byte[] data)
    {
        uint headerSize = BitConverter.ToUInt32(data, 0);
        uint colorsUsed = BitConverter.ToUInt32(data, 32);
        int fileSize = data.Length + 14;

        MemoryStream output = new MemoryStream();
        byte[] value = BitConverter.GetBytes(fileSize);
        output.Write(bitmapSignature, 0, bitmapSignature.Length);
        output.Write(value, 0, value.Length);
        output.Write(reservedBytes, 0, reservedBytes.Length);
        uint pixelOffset = headerSize + 14 + colorsUsed * 4;
        value = BitConverter.GetBytes(pixelOffset);
        output.Write(value, 0, value.Length);
        output.Write(data, 0, data.Length);
        data = output.ToArray();
        output.Close();
        return data;
    }

    /// <summary>
    /// Fills the two byte arrays that AddBitmapFileHeader writes at the front of every rebuilt
    /// bitmap.
    /// </summary>
    static BitmapBlip()
    {
        bitmapSignature = new byte[] { 0x42, 0x4d };
        reservedBytes = new byte[] { 0, 0, 0, 0 };
    }
}
