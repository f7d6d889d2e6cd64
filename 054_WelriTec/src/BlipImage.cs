/*
 * Holds one embedded picture record. On read it takes the GUIDs and a texture byte, copies the
 * remaining payload, prepends a bitmap file header when IsDibBlip reports true, and registers the
 * bytes with the owner document's image collection. On write it emits the primary GUID, the
 * secondary GUID only when ValidateHeader passes, a single 255 byte and the image bytes. The two
 * static header arrays are built once and reused by every header build. Clones share the source's
 * ImageData object instead of copying it.
 */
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
internal partial class BlipImage : EscherBlipRecord
{
    /// <summary>
    /// Entry returned by the document's image collection, or null when nothing has been set or read
    /// yet.
    /// </summary>
    private ImageData image;
    /// <summary>
    /// Set only by ReadContent, from the byte that follows the GUIDs.
    /// </summary>
    private PresetTexture texture;
    private static byte[] bitmapSignature;
    private static byte[] reservedBytes;

    #region Properites
    internal byte[] Data
    {
        get
        {
            if (image == null)
                return null;
            else
                return image.LoadBytes();
        }
        set
        {
            // The bytes are stored through the owner document's collection, and the returned
            // entry's revision is then lowered by one.
            this.image = this.ownerDocument.Images.Add(value);
            if (image != null)
                image.SetRevision(image.GetRevision() - 1);
        }
    }

    internal ImageData Image
    {
        get { return image; }
        set { image = value; }
    }

    internal PresetTexture Texture
    {
        get { return texture; }
    }
    #endregion

    #region Constructors
    internal BlipImage(WelriTec.Document doc)
        : base(doc)
    {
    }

    internal BlipImage(ImageData image, bool isPng, WelriTec.Document doc)
        : base(doc)
    {
        // Header type and instance depend only on the format flag; the instance values are used as
        // given.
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
        // The secondary GUID starts out equal to the primary, so a new record carries one
        // identifier twice.
        this.SetPrimaryGuid(Guid.NewGuid());
        this.SetSecondaryGuid(this.GetPrimaryGuid());
        this.image = image;
    }
    #endregion

    #region Protected Method
    protected override void ReadContent(Stream stream)
    {
        this.ReadGuids(stream);
        texture = (PresetTexture)stream.ReadByte();
        // Payload length is the record length minus 16 GUID bytes and the one texture byte, so a
        // length of 1017 leaves 1000 bytes. A negative size, or one past the end of a seekable
        // stream, is rejected before the buffer is allocated.
        int size = this.GetHeader().Length - 16 - 1;
        if (size < 0 || (stream.CanSeek && size > stream.Length - stream.Position))
            throw new InvalidDataException("Invalid image record length.");
        byte[] buffer = new byte[size];
        stream.Read(buffer, 0, size);
        if (this.IsDibBlip())
        {
            buffer = AppendBitmapFileHeader(buffer);
        }

        image = ownerDocument.Images.Add(buffer);
    }

    protected override void WriteContent(Stream stream)
    {
        Guid uid = this.GetPrimaryGuid();
        byte[] uidBytes = uid.ToByteArray();
        stream.Write(uidBytes, 0, uidBytes.Length);
        if (this.ValidateHeader())
        {
            Guid uid2 = this.GetSecondaryGuid();
            uidBytes = uid2.ToByteArray();
            stream.Write(uidBytes, 0, uidBytes.Length);
        }
        // A fixed 255 goes where ReadContent reads the texture byte, so a read texture value is
        // not written back.
        stream.WriteByte((byte)255);
        stream.Write(this.Data, 0, this.Data.Length);
    }

    internal override EscherRecordBase2 CloneRecord()
    {
        BlipImage clone;

        clone = new BlipImage(ownerDocument);

        if (this.image != null)
        {
            // Only the reference is copied, so both records point at the same ImageData.
            clone.image = this.image;
        }

        clone.SetHeader(GetHeader().Clone());
        // Rebuilding from the bytes yields an equal GUID value.
        clone.SetPrimaryGuid(new Guid(this.GetPrimaryGuid().ToByteArray()));
        clone.SetSecondaryGuid(new Guid(this.GetSecondaryGuid().ToByteArray()));
        clone.ownerDocument = ownerDocument;
        return clone;
    }

    internal override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Prepends the bitmap file header to the device independent bitmap data.
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    private byte[] AppendBitmapFileHeader(byte[] image)
    {
        // At least 36 bytes are needed because a 4-byte value is read at offset 32.
        if (image == null || image.Length < 36)
            throw new InvalidDataException("Invalid bitmap data.");
        uint ui32A = BitConverter.ToUInt32(image, 0);
        uint ui32B = BitConverter.ToUInt32(image, 32);

        // The file header adds 14 bytes: 2 signature bytes, a 4-byte size, 4 reserved bytes and a
        // 4-byte pixel offset.
        int fileSize = image.Length + 14;
        MemoryStream ms = new MemoryStream();

        byte[] bytes = BitConverter.GetBytes(fileSize);
        ms.Write(bitmapSignature, 0, bitmapSignature.Length);
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(reservedBytes, 0, reservedBytes.Length);

        // Pixel offset is the info header size (first dword), plus the 14-byte file header, plus 4
        // bytes per palette entry (dword at offset 32). For example, 40 and 0 give 54, and 40 and
        // 256 give 1078.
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
