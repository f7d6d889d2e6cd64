/*
 * Renders a Document into images or streams through ImageWriter. Each conversion creates a writer,
 * applies parameters, copies ExportHidden, loads the document and then exports or renders. The
 * ConvertPages and ExportPageStream methods share the lazily created PdfParameters. BitmapToBytes
 * flattens a WPF bitmap into raw pixels followed by a 12-byte trailer holding width, height and
 * stride, and ToRawStream wraps that result in a stream.
 */
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class DocumentImageExporter
{
    private ToPdfParameterList parameters;
    internal bool ExportHidden;

    public ToPdfParameterList PdfParameters
    {
        get
        {
            // The list is created on first read, so this getter never returns null unless null was
            // assigned through the setter.
            if (parameters == null)
                parameters = new ToPdfParameterList();
            return parameters;
        }
        set
        {
            parameters = value;
        }
    }

    public DocumentImageExporter(int width, int height, Stream stream, ImageFormat format)
    {
        if (format == ImageFormat.Emf && stream == null)
        {
            stream = new MemoryStream();
        }
    }

    public DocumentImageExporter()
    {
    }

    public DocumentImageExporter(int width, int height, string fileName, ImageFormat format)
    {
    }

    internal void ConvertDocument(Document document, ImageType imageType, bool exportHidden)
    {
        // The exportHidden argument reaches the writer only through IsHidden. The writer's
        // ExportHidden flag still comes from this object's field.
        ToPdfParameterList parameterList = new ToPdfParameterList();
        parameterList.IsHidden = exportHidden;
        ConvertDocument(document, imageType, parameterList);
    }

    internal void ConvertDocument(Document document, ImageType imageType, ToPdfParameterList parameterList)
    {
        ImageWriter writer = new ImageWriter();
        writer.SetParameters(parameterList);
        writer.ExportHidden = this.ExportHidden;
        writer.Load((IDocument)document);
        writer.Export(imageType);
    }

    public Image[] ConvertPages(Document document, ImageType imageType)
    {
        return ConvertPages(document, imageType, (MemoryStream)null);
    }

    public Image[] ConvertPages(Document document, ImageType imageType, MemoryStream stream)
    {
        // The using block disposes the writer after RenderImages has produced the returned array.
        using (ImageWriter writer = new ImageWriter())
        {
            writer.SetParameters(this.PdfParameters);
            writer.SetImageType(imageType);
            writer.ExportHidden = this.ExportHidden;
            writer.LoadForRendering((IDocument)document);
            return writer.RenderImages(0, -1, imageType, stream, true);
        }
    }

    public Image[] ConvertPages(int startPage, int pageCount, Document document, ImageType imageType)
    {
        using (ImageWriter writer = new ImageWriter())
        {
            writer.SetParameters(this.PdfParameters);
            writer.SetImageType(imageType);
            writer.ExportHidden = this.ExportHidden;
            writer.LoadForRendering((IDocument)document);
            return writer.RenderImages(startPage, pageCount, imageType, null, true);
        }
    }

    public Stream ExportPageStream(int pageIndex, Document document, System.Drawing.Imaging.ImageFormat format)
    {
        MemoryStream output = new MemoryStream();
        using (ImageWriter writer = new ImageWriter())
        {
            writer.SetParameters(this.PdfParameters);
            writer.ExportHidden = this.ExportHidden;
            writer.LoadForRendering((IDocument)document);

            // EMF output bypasses the image array and returns the writer's stream directly,
            // leaving the local output stream unused.
            if (format == System.Drawing.Imaging.ImageFormat.Emf)
            {
                return writer.RenderStream(pageIndex, 1, ImageType.Metafile, null);
            }

            Image[] images = writer.RenderImages(pageIndex, 1, ImageType.Metafile, null, true);
            // Null is returned when no image exists at pageIndex in the rendered array.
            if (images == null || images.Length <= pageIndex || images[pageIndex] == null)
            {
                return null;
            }

            images[pageIndex].Save(output, format);
        }
        return output;
    }

    /// <summary>
    /// Calculates the raw image.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <returns>The raw image data.</returns>
    public static byte[] BitmapToBytes(System.Windows.Media.Imaging.BitmapSource source)
    {
        int height = source.PixelHeight;
        int width = source.PixelWidth;
        // Bytes per pixel round up from bits, so 24 bpp gives 3 and 32 bpp gives 4. A
        // 100-pixel-wide 32 bpp image therefore has a stride of 400.
        int stride = width * ((source.Format.BitsPerPixel + 7) / 8);
        // The buffer holds the pixel rows plus 12 trailing bytes for three 4-byte integers.
        byte[] bytes = new byte[height * stride + 12];
        source.CopyPixels(bytes, stride, 0);
        // Each integer is stored big-endian, and the byte cast keeps only the shifted byte. A
        // width of 300 (0x12C) is written as 00 00 01 2C.
        bytes[bytes.Length - 12] = (byte)(width >> 24);
        bytes[bytes.Length - 11] = (byte)(width << 8 >> 24);
        bytes[bytes.Length - 10] = (byte)(width << 16 >> 24);
        bytes[bytes.Length - 9] = (byte)(width & 0xff);
        bytes[bytes.Length - 8] = (byte)(height >> 24);
        bytes[bytes.Length - 7] = (byte)(height << 8 >> 24);
        bytes[bytes.Length - 6] = (byte)(height << 16 >> 24);
        bytes[bytes.Length - 5] = (byte)(height & 0xff);
        bytes[bytes.Length - 4] = (byte)(stride >> 24);
        bytes[bytes.Length - 3] = (byte)(stride << 8 >> 24);
        bytes[bytes.Length - 2] = (byte)(stride << 16 >> 24);
        bytes[bytes.Length - 1] = (byte)(stride & 0xff);
        return bytes;
    }

    private MemoryStream ToRawStream(System.Windows.Media.Imaging.BitmapSource source)
    {
        MemoryStream stream = new MemoryStream();
        byte[] bytes = BitmapToBytes(source);
        stream.Write(bytes, 0, bytes.Length);
        // The stream is rewound so that readers start at the first pixel byte and not at the end.
        stream.Position = 0;
        return stream;
    }
}
