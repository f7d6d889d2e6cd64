/*
 * Holds the shared state of an Escher image (blip) record: one or two 16-byte UIDs read from a
 * stream, a blip type derived from the record header, and a mapping from that type to an image
 * format. ReadUids always reads the primary UID. It reads a secondary one only when
 * HasValidBlipHeader accepts the header's record type and instance pair, so the header must be in
 * place before ReadUids is called. Subclasses supply the image data, texture, blip properties and
 * Copy.
 */
using WelriTec.Core.Escher;
using System;
using System.IO;

internal abstract class BlipRecord2 : EscherRecord
{
    protected const int HeaderSize = 0x10;
    private Guid uidPrimary;
    private Guid uidSecondary;
    private byte[] imageData;

    protected BlipRecord2(WelriTec.Document document) : base(document)
    {
    }

    protected void ReadUids(Stream stream)
    {
        // Guid(byte[]) needs exactly 16 bytes, which is why both buffers have this size.
        byte[] buffer = new byte[0x10];
        stream.Read(buffer, 0, buffer.Length);
        this.uidPrimary = new Guid(buffer);
        // The header instance decides whether 16 or 32 bytes are consumed; on a mismatch the
        // stream stays just past the first UID and uidSecondary keeps its previous value.
        if (HasValidBlipHeader())
        {
            byte[] buffer2 = new byte[0x10];
            stream.Read(buffer2, 0, buffer2.Length);
            this.uidSecondary = new Guid(buffer2);
        }
    }

    /// <summary>
    /// Each accepted record type pairs with one fixed instance value, except JPEG and CMYK JPEG,
    /// which accept either of two; any record type not listed returns false.
    /// </summary>
    internal bool HasValidBlipHeader()
    {
        switch (base.Header().RecordType())
        {
            case MSOFBT.msofbtBlipEMF:
                return (base.Header().Instance() == 0x3d5);

            case MSOFBT.msofbtBlipWMF:
                return (base.Header().Instance() == 0x217);

            case MSOFBT.msofbtBlipPICT:
                return (base.Header().Instance() == 0x543);

            case MSOFBT.msofbtBlipJPEG:
            case MSOFBT.msofbtBlipCMYKJPEG:
                return ((base.Header().Instance() == 0x46b) || (base.Header().Instance() == 0x6e3));

            case MSOFBT.msofbtBlipPNG:
                return (base.Header().Instance() == 0x6e1);

            case MSOFBT.msofbtBlipDIB:
                return (base.Header().Instance() == 0x7a9);

            case MSOFBT.msofbtBlipTIFF:
                return (base.Header().Instance() == 0x6e5);
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Documents.ImageFormat Format()
    {
        // Only five blip types map to a format; every other value falls through to the exception
        // below.
        switch (this.BlipType())
        {
            case MSOBlipType.msoblipEMF:
                return WelriTec.Documents.ImageFormat.Emf;

            case MSOBlipType.msoblipWMF:
                return WelriTec.Documents.ImageFormat.Wmf;

            case MSOBlipType.msoblipJPEG:
                return WelriTec.Documents.ImageFormat.Jpeg;

            case MSOBlipType.msoblipPNG:
                return WelriTec.Documents.ImageFormat.Png;

            case MSOBlipType.msoblipDIB:
                return WelriTec.Documents.ImageFormat.Bmp;
        }
        throw new Exception(this.BlipType().ToString() + WelriTec.BookmarkStart.GetString("ဓ", 13));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Guid UidPrimary()
    {
        return this.uidPrimary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void UidPrimary(Guid value)
    {
        this.uidPrimary = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Guid UidSecondary()
    {
        return this.uidSecondary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void UidSecondary(Guid value)
    {
        this.uidSecondary = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal MSOBlipType BlipType()
    {
        // The blip type is the record type's offset from 0xF018, so a record type of 0xF01D gives
        // blip type value 5.
        return (MSOBlipType) ((int) base.Header().RecordType() - 0xf018);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract WelriTec.Fields.Shape.PresetTexture Texture();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract ImageRecord2 BlipProperties();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract byte[] ImageData();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ImageData(byte[] value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void BlipProperties(ImageRecord2 value);
    internal abstract override EscherRecord Copy();
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDib()
    {
        if (this.BlipType() != MSOBlipType.msoblipDIB)
        {
            return false;
        }
        return true;
    }
}
