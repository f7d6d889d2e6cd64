/*
 * Reads picture data from an Escher stream. It first reads the blip store entry fields, then the
 * blip record header, and then chooses a loader by blip type: MetafileBlip for EMF, WMF and PICT,
 * and BitmapBlip for JPEG, PNG and DIB. That loader produces Picture. Write chooses the loader
 * from whether the image is a Metafile, and Cleanup releases the picture and the loader.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec.Core.Escher;

/// <summary>
/// Reads and writes the picture data of a blip store entry in an Escher record stream.
/// </summary>
internal class ImageBlip : EscherRecordBase
{
    private EscherBSERecord entry;

    private BitmapBlip bitmapBlip;

    private Image picture;

    private IBlipLoader loader;

    public ImageBlip()
    {
        entry = new EscherBSERecord();
        bitmapBlip = new BitmapBlip();
    }

    internal EscherBSERecord Entry
    {
        get
        {
            return entry;
        }
        set
        {
            entry = value;
        }
    }

    /// <summary>
    /// Gets the image from this record. This is the actual image from the
    /// escher stream.
    /// </summary>
    public Image Picture
    {
        get
        {
            return picture;
        }
    }

    #region picture extraction

    public void ReadBlip(Stream stream)
    {
        // The entry fields come before the blip header in the stream, so they must be read first.
        entry.ReadFields(stream);
        BlipRecordReader reader = new BlipRecordReader();
        reader.Read(stream);
        bool hasSecondaryUid = false;
        // Subtracting 0xF018 from the record type gives the MSOBlipType value.
        MSOBlipType blipType = (MSOBlipType)((int)reader.RecordType() - 0xF018);

        switch (blipType)
        {
            case MSOBlipType.msoblipEMF:
                // The XOR equals 1 only when the instance differs from 0x3D4 in its lowest bit
                // alone. So 0x3D5 sets the flag and 0x3D4 does not.
                hasSecondaryUid = (reader.Instance() ^ 0x3D4u) == 1u;
                loader = new MetafileBlip();
                break;
            case MSOBlipType.msoblipWMF:
                hasSecondaryUid = (reader.Instance() ^ 0x216u) == 1u;
                loader = new MetafileBlip();
                break;
            case MSOBlipType.msoblipPICT:
                hasSecondaryUid = (reader.Instance() ^ 0x542u) == 1u;
                loader = new MetafileBlip();
                break;
            case MSOBlipType.msoblipJPEG:
                hasSecondaryUid = (reader.Instance() ^ 0x46Au) == 1u;
                loader = new BitmapBlip();
                break;
            case MSOBlipType.msoblipPNG:
                hasSecondaryUid = (reader.Instance() ^ 0x6E0u) == 1u;
                loader = new BitmapBlip();
                break;
            case MSOBlipType.msoblipDIB:
                hasSecondaryUid = (reader.Instance() ^ 0x7A8u) == 1u;
                loader = new BitmapBlip();
                break;
        }

        picture = loader.Load(stream, (int)reader.Length(), hasSecondaryUid);
    }

    #endregion

    internal void Write(Stream stream, MemoryStream buffer, byte[] data, Image image)
    {
        // Metafiles are written as EMF, and every other image is written as PNG.
        if (image is Metafile)
        {
            loader = new MetafileBlip();
            (loader as MetafileBlip).SetMetafile(image as Metafile);
            loader.Write(stream, buffer, MSOBlipType.msoblipEMF, data);
            return;
        }
        loader = new BitmapBlip();
        loader.Write(stream, buffer, MSOBlipType.msoblipPNG, data);
    }

    internal override void Cleanup()
    {
        if (picture != null)
        {
            picture.Dispose();
            // The field is cleared so that a repeated Cleanup does not dispose the same image
            // twice.
            picture = null;
        }
        if (loader != null)
        {
            loader.Cleanup();
        }
    }
}
