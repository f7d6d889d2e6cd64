using System;
using System.Text;
using System.IO;
using WelriTec.Fields.Shape;
using WelriTec.Core.Escher;
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;

/// <summary>
/// Represents the image.
/// </summary>
internal class BlipImage : BlipBase
{
    private SharedImage image;
    private PresetTexture texture;
    private static byte[] bitmapSignature;
    private static byte[] reservedBytes;

    #region Properites
    internal override byte[] Data
    {
        get
        {
            if (image == null)
                return null;
            else
                return image.GetBytes();
        }
        set
        {
            this.image = this.document.Images.FromStream(value);
            if (image != null)
                image.ReferenceCount = image.ReferenceCount - 1;
        }
    }

    internal override SharedImage Image
    {
        get { return image; }
        set { image = value; }
    }

    internal override PresetTexture Texture
    {
        get { return texture; }
    }
    #endregion

    #region Constructors
    internal BlipImage(WelriTec.Document doc)
        : base(doc)
    {
    }

    internal BlipImage(SharedImage image, bool isPng, WelriTec.Document doc)
        : base(doc)
    {
        if (isPng)
        {
            GetHeader().Type = MSOFBT.msofbtBlipPNG;
            GetHeader().Instance = 0x6E0;
        }
        else
        {
            GetHeader().Type = MSOFBT.msofbtBlipJPEG;
            GetHeader().Instance = 0x46A;
        }
        this.Uid = Guid.NewGuid();
        base.SecondaryUid = this.Uid;
        this.image = image;
    }
    #endregion

    #region Protected Method
    protected override void ReadContent(Stream stream)
    {
        base.ReadUids(stream);
        texture = (PresetTexture)stream.ReadByte();
        int size = this.GetHeader().Length - 16 - 1;
        if (size < 0 || (stream.CanSeek && size > stream.Length - stream.Position))
            throw new InvalidDataException("Invalid image record length.");
        byte[] buffer = new byte[size];
        stream.Read(buffer, 0, size);
        if (this.IsDib())
        {
            buffer = AppendBitmapFileHeader(buffer);
        }

        image = document.Images.FromStream(buffer);
    }

    protected override void WriteContent(Stream stream)
    {
        Guid uid = this.Uid;
        byte[] uidBytes = uid.ToByteArray();
        stream.Write(uidBytes, 0, uidBytes.Length);
        if (base.HasSecondaryUid)
        {
            Guid uid2 = base.SecondaryUid;
            uidBytes = uid2.ToByteArray();
            stream.Write(uidBytes, 0, uidBytes.Length);
        }
        stream.WriteByte((byte)255);
        stream.Write(this.Data, 0, this.Data.Length);
    }

    internal override EscherRecord Clone()
    {
        BlipImage clone;

        clone = new BlipImage(document);

        if (this.image != null)
        {
            clone.image = this.image;
        }

        clone.SetHeader(GetHeader().Clone());
        clone.Uid = new Guid(this.Uid.ToByteArray());
        clone.SecondaryUid = new Guid(this.SecondaryUid.ToByteArray());
        clone.document = document;
        return clone;
    }

    internal override void Reset()
    {
        base.Reset();
    }

    /// <summary>
    /// Prepends the bitmap file header to the device independent bitmap data.
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    private byte[] AppendBitmapFileHeader(byte[] image)
    {
        if (image == null || image.Length < 36)
            throw new InvalidDataException("Invalid bitmap data.");
        uint ui32A = BitConverter.ToUInt32(image, 0);
        uint ui32B = BitConverter.ToUInt32(image, 32);

        int fileSize = image.Length + 14;
        MemoryStream ms = new MemoryStream();

        byte[] bytes = BitConverter.GetBytes(fileSize);
        ms.Write(bitmapSignature, 0, bitmapSignature.Length);
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(reservedBytes, 0, reservedBytes.Length);

        uint ui32C = (uint)(ui32A + 14 + ui32B * 4);

        bytes = BitConverter.GetBytes(ui32C);
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(image, 0, image.Length);
        image = ms.ToArray();
        ms.Close();
        return image;
    }

    #endregion

    static BlipImage()
    {
        bitmapSignature = new byte[2] { 0x42, 0x4D };
        reservedBytes = new byte[4];
    }
}
