/*
 * Reads an Escher blip picture from a stream into an Image, and writes an Image back out as a
 * blip. ReadPicture reads the property collection first, then a record header, then picks a writer
 * from the blip type: metafile kinds go to MetafileBlipWriter and bitmap kinds to PngBlipWriter.
 * The chosen writer and the decoded picture stay in fields until ReleaseResources disposes the
 * picture and releases the writer's resources.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec.Core.Escher;


internal partial class ShapePicture : BinaryHelper
{
    private EscherPropertyCollection properties;

    private Image picture;

    private BlipWriter blipWriter;

    public ShapePicture()
    {
        properties = new EscherPropertyCollection();
        shq = new PngBlipWriter();
    }

    internal EscherPropertyCollection GetProperties()
    {
        return properties;
    }

    internal void SetProperties(EscherPropertyCollection value)
    {
        properties = value;
    }

    public Image GetPicture()
    {
        return picture;
    }

    public void ReadPicture(Stream stream)
    {
        // The properties come first in the stream, so they have to be read before the header.
        properties.Read(stream);
        EscherRecordHeader header = new EscherRecordHeader();
        header.ReadHeader(stream);
        bool hasSecondaryUid = false;
        // The header's record type is offset by 61464, so subtracting it gives the MSOBlipType
        // value the switch tests.
        MSOBlipType blipType = (MSOBlipType)((ushort)header.RecordType() - 61464);
        switch (blipType)
        {
            case MSOBlipType.msoblipEMF:
                // Each blip type has one instance value that marks a header with a second UID; any
                // other instance leaves hasSecondaryUid false.
                if (header.Instance() == 981)
                {
                    hasSecondaryUid = true;
                }
                blipWriter = new MetafileBlipWriter();
                break;
            case MSOBlipType.msoblipWMF:
                if (header.Instance() == 535)
                {
                    hasSecondaryUid = true;
                }
                blipWriter = new MetafileBlipWriter();
                break;
            case MSOBlipType.msoblipPICT:
                if (header.Instance() == 1347)
                {
                    hasSecondaryUid = true;
                }
                blipWriter = new MetafileBlipWriter();
                break;
            case MSOBlipType.msoblipJPEG:
                if (header.Instance() == 1131)
                {
                    hasSecondaryUid = true;
                }
                // JPEG, like PNG and DIB, is read through PngBlipWriter.
                blipWriter = new PngBlipWriter();
                break;
            case MSOBlipType.msoblipPNG:
                if (header.Instance() == 1761)
                {
                    hasSecondaryUid = true;
                }
                blipWriter = new PngBlipWriter();
                break;
            case MSOBlipType.msoblipDIB:
                if (header.Instance() == 1961)
                {
                    hasSecondaryUid = true;
                }
                blipWriter = new PngBlipWriter();
                break;
        }
        // The header length limits how many bytes the writer reads for the image.
        picture = blipWriter.ReadImage(stream, (int)header.Length(), hasSecondaryUid);
    }

    internal void WritePicture(Stream stream, MemoryStream blipStream, byte[] data, Image image)
    {
        // Any Metafile is written as an EMF blip; every other image is written as PNG.
        if (image is Metafile)
        {
            blipWriter = new MetafileBlipWriter();
            (blipWriter as MetafileBlipWriter).SetMetafile(image as Metafile);
            blipWriter.WriteImage(stream, blipStream, MSOBlipType.msoblipEMF, data);
        }
        else
        {
            blipWriter = new PngBlipWriter();
            blipWriter.WriteImage(stream, blipStream, MSOBlipType.msoblipPNG, data);
        }
    }

    internal override void ReleaseResources()
    {
        if (picture != null)
        {
            picture.Dispose();
            // Set to null so a second call does not dispose the image again.
            picture = null;
        }
        if (blipWriter != null)
        {
            blipWriter.ReleaseResources();
        }
    }
}
