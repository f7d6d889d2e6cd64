/*
 * Adds type tests and reference resolution to PdfItem, and builds TIFF file bytes from a PDF image
 * dictionary with LibTiff.Net.
 */
using BitMiracle.LibTiff.Classic;
using System.Net.NetworkInformation;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Advanced;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;

namespace Brinotro.Service.CalriRiaor.Infrastructure.PDFs;



public static class PdfItemExtensions
{
    /// <summary>
    /// Follows references until it reaches a direct object, so a chain of indirect objects resolves
    /// to its final value. Null comes back unchanged.
    /// </summary>
    public static PdfItem Get(this PdfItem item)
    {
        if (item != null && item.IsReference())
            return ((PdfReference)item).Value.Get();

        return item;
    }

    public static bool IsBoolean(this PdfItem item)
    {
        return item is PdfBoolean;
    }

    public static bool IsDate(this PdfItem item)
    {
        return item is PdfDate;
    }

    public static bool IsLiteral(this PdfItem item)
    {
        return item is PdfLiteral;
    }

    public static bool IsName(this PdfItem item)
    {
        return item is PdfName;
    }

    public static bool IsNull(this PdfItem item)
    {
        return item is PdfNull;
    }

    public static bool IsNumber(this PdfItem item)
    {
        return item is PdfNumber;
    }

    public static bool IsObject(this PdfItem item)
    {
        return item is PdfObject;
    }

    public static bool IsArray(this PdfItem item)
    {
        return item is PdfArray;
    }

    public static bool IsRectangle(this PdfItem item)
    {
        return item is PdfRectangle;
    }

    public static bool IsReference(this PdfItem item)
    {
        return item is PdfReference;
    }

    public static bool IsString(this PdfItem item)
    {
        return item is PdfString;
    }

    /// <summary>
    /// Wraps the raw CCITT fax data of a PDF image in a one-strip TIFF file, so the image can be
    /// loaded by an OCR engine.
    /// </summary>
    public static byte[] ToImage(this PdfDictionary image)
    {
        int width = image.Elements.GetInteger("/Width");
        int height = image.Elements.GetInteger("/Height");
        // /DecodeParms may be missing, a dictionary, or an array with one dictionary per filter.
        // For an array the first entry is used, and a missing entry leaves parms null.
        var decodeParms = image.Elements["/DecodeParms"].Get();
        var parms = decodeParms as PdfDictionary ?? (decodeParms as PdfArray)?.Elements.GetDictionary(0);
        // Without parameters, or with the keys absent, K reads as 0 and BlackIs1 as false.
        int k = parms?.Elements.GetInteger("/K") ?? 0;
        bool blackIs1 = parms?.Elements.GetBoolean("/BlackIs1") ?? false;
        byte[] data = image.Stream.Value;

        using var output = new MemoryStream();
        using (Tiff tiff = Tiff.ClientOpen("image", "w", output, new TiffStream()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            // K = -1 maps to CCITT Group 4, K = 0 to one-dimensional Group 3, and K = 4 to Group 3
            // with the 2D option set below.
            tiff.SetField(TiffTag.COMPRESSION, k < 0 ? Compression.CCITTFAX4 : Compression.CCITTFAX3);
            if (k > 0)
            {
                tiff.SetField(TiffTag.GROUP3OPTIONS, Group3Opt.ENCODING2D);
            }
            tiff.SetField(TiffTag.PHOTOMETRIC, blackIs1 ? Photometric.MINISBLACK : Photometric.MINISWHITE);
            // All rows go into one strip, so the whole compressed stream is written raw as strip 0
            // without re-encoding. The 300 dpi matches the resolution that PDFReader sets for
            // Tesseract.
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            tiff.SetField(TiffTag.XRESOLUTION, 300.0);
            tiff.SetField(TiffTag.YRESOLUTION, 300.0);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            tiff.WriteRawStrip(0, data, data.Length);
            // Writing the directory and flushing complete the TIFF file in the memory stream
            // before ToArray copies it out.
            tiff.WriteDirectory();
            tiff.Flush();
        }
        return output.ToArray();
    }
}
