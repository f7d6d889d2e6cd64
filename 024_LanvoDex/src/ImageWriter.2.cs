/*
 * Writes an image as a PDF image XObject: WriteContent emits the dictionary entries, and Write
 * emits the pixel data followed by any palette and metadata streams. Pixel bytes come from koi()
 * with rawData, from koh() otherwise, or from a GDI+ JPEG when IsJpegEncoded holds. Color space
 * and bits per component follow one precedence: rawData first, then a CCITTFaxDecode filter, then
 * JPEG, then the image's own values. The palette and metadata builders are created only inside
 * WriteContent, so Write emits them only after WriteContent has run.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal partial class ImageWriter : ImageFilterBase
{
    internal ImageWriter(ActionOwner owner, BitmapSourceBase image) : this(owner, image, false)
    {
    }

    /// <summary>
    /// rawData makes the writer use koi() bytes, 8 bits per component and the xqj color model, and
    /// it turns JPEG off.
    /// </summary>
    internal ImageWriter(ActionOwner owner, BitmapSourceBase image, bool rawData) : base(owner)
    {
        nbg = image;
        nbi = rawData;
    }

    override internal void WriteContent(ActionWriter writer)
    {
        writer.aaet("/Type", "/XObject");
        writer.aaet("/Subtype", "/Image");
        writer.aaes("/Width", nbg.__n4b227777d4dd1fc61c6f884f());
        writer.aaes("/Height", nbg.__nd4735e3a265e16eee03f5971());
        WriteColorSpace(writer);
        writer.aaes("/BitsPerComponent", GetBitsPerComponent());
        if (nbg.__n5feceb66ffc86f38d952786c())
        {
            // add metadata
            nbj = new ImageDataWriter(mzx, nbg.koi(),
                                 nbg.__n4b227777d4dd1fc61c6f884f(),
                                 nbg.__nd4735e3a265e16eee03f5971());
            writer.aaet("/Metadata", nbj.nab());
        }
    }

    public override void Write(ActionWriter writer)
    {
        // JPEG bytes go straight into the nai() stream, so the naj copy below is skipped.
        if (IsJpegEncoded)
        {
            SaveJpegData();
        }
        else
        {
            byte[] barr;
            if (nbi)
            {
                barr = nbg.koi();
            }
            else
            {
                barr = nbg.koh();
            }

            naj(barr, 0, barr.Length);
        }

        base.naj(writer);

        if (nbh != null)
        {
            nbh.__n5feceb66ffc86f38d952786c(writer);
        }

        if (nbj != null)
        {
            nbj.__n5feceb66ffc86f38d952786c(writer);
        }
    }

    void WriteColorSpace(ActionWriter writer)
    {
        ColorModelType o = GetColorModel();
        // A palette-based model writes its palette first so that nbh exists; the second array item
        // is the highest palette index, e.g. 255 for a 256-color palette.
        if (o != ColorModelType.xqm())
        {
            writer.aaet("/ColorSpace", string.Format("[{0}]", o.xqo()));
        }
        else
        {
            WritePalette();
            writer.aaet("/ColorSpace", string.Format("[{0} {1} {2}]", o.xqo(), nbg.koj().Length - 1, nbh.nab()));
        }
    }

    public static void SaveAsJpeg(Image image, Stream stream,
                                  int quality)
    {
        ImageCodecInfo m =
                GetEncoder(ImageFormat.Jpeg);
        EncoderParameters n = new EncoderParameters(1);
        // The cast selects the long-valued overload; when called from SaveJpegData, quality comes
        // from ajxg().
        n.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
        image.Save(stream, m, n);
    }

    private static ImageCodecInfo GetEncoder(ImageFormat format)
    {
        ImageCodecInfo[] l = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < l.Length; i++)
        {
            if (l[i].FormatID == format.Guid)
            {
                return l[i];
            }
        }
        // Reached only when GDI+ lists no encoder whose FormatID matches the format's Guid.
        throw new ArgumentException("Could not find encoder for " + format +
                                    " format.");
    }

    private void SaveJpegData()
    {
        PdfImageCompressionCore p = mzx.anwo().ajxf();
        // IsJpegEncoded can be true while the compression core is something else, and that
        // combination throws here.
        if (p == PdfImageCompressionCore.Jpeg)
        {
            SaveAsJpeg(nbg.__n6b86b273ff34fce19d6b804e(),
                       nai(),
                       mzx.anwo().ajxg());
        }
        else
        {
            throw new Exception(
                    "Cannot save as JPEG using specified compression core");
        }
    }

    private void WritePalette()
    {
        nbh = new StreamBuilder(mzx);
        // Three bytes per entry in R, G, B order, so 256 entries give 768 bytes.
        for (int i = 0; i < nbg.koj().Length; i++)
        {
            nbh.naj(nbg.koj()[i].R);
            nbh.naj(nbg.koj()[i].G);
            nbh.naj(nbg.koj()[i].B);
        }
    }

    /// <summary>
    /// Static, so it depends only on the builder and image passed in; CompData gets the same value
    /// that GetBitsPerComponent falls back to.
    /// </summary>
    internal static void WriteImageData(StreamBuilder builder, BitmapSourceBase image)
    {
        builder.nal("bfield");

        builder.nak("Width", image.__n4b227777d4dd1fc61c6f884f());
        builder.nak("Height", image.__nd4735e3a265e16eee03f5971());
        builder.nak("Comp", image.__nef2d127de37b942baad06145().xqp());
        builder.nam("CompData", image.__n4e07408562bedb8b60ce05c1());

        builder.nak("bfield");
        builder.naj(image.koh(), 0, image.koh().Length);

        builder.nak("bfield");

        builder.nal("/bfield");
    }

    private ColorModelType GetColorModel()
    {
        // rawData is checked first, so it wins over a CCITTFaxDecode filter.
        if (nbi)
        {
            return ColorModelType.xqj();
        }

        if (mzx.anwo().ajxl() == PdfFilterType.CCITTFaxDecode)
        {
            return ColorModelType.xqj();
        }

        if (IsJpegEncoded)
        {
            return ColorModelType.xqk();
        }

        return nbg.__nef2d127de37b942baad06145();
    }

    private int GetBitsPerComponent()
    {
        if (nbi)
        {
            return 8;
        }

        if (mzx.anwo().ajxl() == PdfFilterType.CCITTFaxDecode)
        {
            // The CCITT fax filter encodes one bit per pixel.
            return 1;
        }

        return nbg.__n4e07408562bedb8b60ce05c1();
    }

    protected override bool ShouldEncode
    {
        get { return true; }
    }

    private bool IsJpegEncoded
    {
        get
        {
            if (nbi)
            {
                return false;
            }

            // Both the ajxj() setting and a non-null image from the source are required.
            return mzx.anwo().ajxj() &&
                   !(nbg.__n6b86b273ff34fce19d6b804e() == null);
        }
    }
}
