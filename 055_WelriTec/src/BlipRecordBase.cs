using System;
using System.IO;

using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Core.Escher;

/// <summary>
/// Base class for Blip * objects
/// </summary>
internal abstract class BlipRecordBase : spr᪺
{
    /// <summary>
    /// The length for an UID.
    /// </summary>
    protected const int HeaderSize = 16;

    /// <summary>
    /// Primary UID
    /// </summary>
    private Guid uniqueId;

    /// <summary>
    /// Secondary UID
    /// </summary>
    private Guid secondaryUniqueId;

    private byte[] rawData;

    /// <summary>
    /// Gets the preset texture of the blip.
    /// </summary>
    internal abstract PresetTexture TexturePreset { get; }

    internal abstract byte[] PictureData { get; set; }

    internal abstract BlipPropertySet Properties { get; set; }

    internal abstract override spr᪺ Clone();

    /// <summary>
    /// Gets the MSO type of the blip.
    /// </summary>
    internal MSOBlipType BlipType
    {
        get
        {
            return (MSOBlipType)(ᜠ().ᜅ() - MSOFBT.msofbtBlipFirst);
        }
    }

    /// <summary>
    /// Gets image format.
    /// </summary>
    internal ImageFormat ImageFormat
    {
        get
        {
            MSOBlipType type = BlipType;

            switch (type)
            {
                case MSOBlipType.msoblipEMF:
                    return ImageFormat.Emf;

                case MSOBlipType.msoblipWMF:
                    return ImageFormat.Wmf;

                case MSOBlipType.msoblipDIB:
                    return ImageFormat.Bmp;

                case MSOBlipType.msoblipJPEG:
                    return ImageFormat.Jpeg;

                case MSOBlipType.msoblipPNG:
                    return ImageFormat.Png;

                default:
                    throw new Exception(BlipType + sprᣲ.m(ThrowMessage.ImageFormat));
            }
        }
    }

    /// <summary>
    /// Gets or sets primary UID.
    /// </summary>
    internal Guid UniqueId
    {
        get
        {
            return uniqueId;
        }
        set
        {
            uniqueId = value;
        }
    }

    /// <summary>
    /// 	Gets or sets secondary UID.
    /// </summary>
    internal Guid SecondaryUniqueId
    {
        get
        {
            return secondaryUniqueId;
        }
        set
        {
            secondaryUniqueId = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is DIB blip.
    /// </summary>
    /// <value></value>
    internal bool IsDibFormat
    {
        get
        {
            if (BlipType == MSOBlipType.msoblipDIB)
            {
                return true;
            }
            return false;
        }
    }

    protected BlipRecordBase(Document doc)
        : base(doc)
    {
    }

    /// <summary>
    /// Reads the UIDs of the blip.
    /// </summary>
    /// <param name="stream"></param>
    protected void ReadHeader(Stream stream)
    {
        //Reads primary UID
        byte[] uidBytes = new byte[HeaderSize];
        stream.Read(uidBytes, 0, uidBytes.Length);
        uniqueId = new Guid(uidBytes);

        //Reads secondary UID
        if (IsBlipRecord())
        {
            uidBytes = new byte[HeaderSize];
            stream.Read(uidBytes, 0, uidBytes.Length);
            secondaryUniqueId = new Guid(uidBytes);
        }
    }

    /// <summary>
    /// Determines whether the record instance denotes a blip that stores a secondary UID.
    /// </summary>
    internal bool IsBlipRecord()
    {
        switch (ᜠ().ᜅ())
        {
            case MSOFBT.msofbtBlipEMF:
                return (ᜠ().ᜃ() == 0x3D5);
            case MSOFBT.msofbtBlipWMF:
                return (ᜠ().ᜃ() == 0x217);
            case MSOFBT.msofbtBlipPICT:
                return (ᜠ().ᜃ() == 0x543);
            case MSOFBT.msofbtBlipJPEG:
            case MSOFBT.msofbtBlipCMYKJPEG:
                return (ᜠ().ᜃ() == 0x46B ||
                    ᜠ().ᜃ() == 0x6E3);
            case MSOFBT.msofbtBlipPNG:
                return (ᜠ().ᜃ() == 0x6E1);
            case MSOFBT.msofbtBlipDIB:
                return (ᜠ().ᜃ() == 0x7A9);
            case MSOFBT.msofbtBlipTIFF:
                return (ᜠ().ᜃ() == 0x6E5);
            default:
                return false;
        }
    }
}
