/*
 * Holds the picture of one document element, keeping its data in an IImageSource that stores
 * either raw bytes or a source path. Every byte setter funnels into SetRawBytes, which drops the
 * cached size and stores the bytes normalized: Emf, Jpeg, Png, Wmf and Pict are kept, other
 * formats are converted. Readers prefer the stored bytes and fall back to reading the file named
 * by the source path. A static output directory and counter, shared by all instances, let
 * SaveImageToDirectory also write each image it receives to disk.
 */
using System;
using System.IO;
using System.Drawing;

using WelriTec.Fields.Shape;
using WelriTec;

/// <summary>
/// Used to extract and export native images embedded in a Word document and set image properties.
/// </summary>
internal class ImageHolder
{
    private readonly Document document;
    private readonly IImageSource imageSource;
    /// <summary>
    /// Cached size computed lazily by GetImageSize; SetRawBytes resets it to null so the next call
    /// recomputes from the new bytes.
    /// </summary>
    private ImageSize imageSize;
    /// <summary>
    /// Static, so one SetOutputDirectory call affects every instance; while it is null,
    /// SaveImageToDirectory writes nothing to disk.
    /// </summary>
    private static string outputDirectory;
    /// <summary>
    /// Static counter numbering exported files across all instances; it is incremented before use,
    /// so the first export gets 1.
    /// </summary>
    private static int imageCounter;

    internal ImageHolder(Document document, IImageSource imageSource)
    {
        this.document = document;
        this.imageSource = imageSource;
    }

    internal void SetImage(Image image)
    {
        if ((image) == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("h99:5171&=494&=", 15));
        }

        using (var stream = (new MemoryStream()))
        {
            // The converter writes the picture into the memory stream, which SetImageStream reads
            // into an array before the using block disposes it.
            ImageConverter.__nef2d127de37b942baad06145(image, stream);
            this.SetImageStream(stream);
        }
    }

    internal void SetImageStream(Stream stream)
    {
        if ((stream) == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("vArw", 4));
        }

        this.SetRawBytes(StringHelper.nnn(stream));
    }

    internal void SetImageFile(string path)
    {
        StringHelper.nno(path, BookmarkStart.b("h99:5171&=494&=", 7));
        // LoadImageBytes swallows read errors and returns null, so an unreadable file reaches
        // SetRawBytes as null instead of throwing here.
        this.SetRawBytes(this.LoadImageBytes(path));
    }

    internal Image GetImage()
    {
        return ImageConverter.__nef2d127de37b942baad06145(this.GetImageStream());
    }

    internal Stream GetImageStream()
    {
        var rawBytes = this.GetRawBytes();
        // Stored bytes win; the file at the source path is read only when the ArrayComparer.ddk
        // check on them fails.
        if (!ArrayComparer.ddk(rawBytes))
        {
            try
            {
                // If that read fails, LoadImageBytes returns null and the MemoryStream constructor
                // throws ArgumentNullException, so the catch below returns StringHelper.nnq()
                // instead.
                return new MemoryStream(this.LoadImageBytes(this.imageSource.__n5feceb66ffc86f38d952786c()));
            }
            catch (Exception)
            {
                return StringHelper.nnq();
            }
        }
        else
        {
            return new MemoryStream(rawBytes);
        }
    }

    internal byte[] GetImageBytes()
    {
        var rawBytes = this.GetRawBytes();
        if (ArrayComparer.ddk(rawBytes))
        {
            return rawBytes;
        }
        else
        {
            // GetBytesOrEmpty reads the source path and substitutes StringHelper.nnr() when that
            // read yields null.
            return this.GetBytesOrEmpty();
        }
    }

    internal void WriteImageTo(Stream stream)
    {
        if ((stream) == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("vArw", 4));
        }

        // The stream from GetImageStream is disposed here after copying; the caller's stream stays
        // open and remains the caller's to close.
        using (var imageStream = (this.GetImageStream()))
        {
            StringHelper.nnn(imageStream, stream);
        }
    }

    internal void SaveImageFile(string path)
    {
        StringHelper.nno(path, BookmarkStart.b("vArw", 3));
        using (var fileStream = (File.Create(path)))
        {
            this.WriteImageTo(fileStream);
        }
    }

    /// <summary>
    /// Export the native image.
    /// </summary>
    internal void SaveImageToDirectory(byte[] bytes)
    {
        // Every exception, including one from normalization in SetRawBytes, is swallowed, so the
        // caller cannot tell whether the bytes were stored.
        try
        {
            // The disk copy is written from the bytes as given, before SetRawBytes normalizes
            // them, so the exported file can differ from what is stored.
            if (outputDirectory != null)
            {
                this.WriteToOutputDirectory(bytes);
            }

            this.SetRawBytes(bytes);
        }
        catch
        {
        }
    }


    private void WriteToOutputDirectory(byte[] bytes)
    {
        string path;
        try
        {
            if (!Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }
            // The name joins the document's file name, the incremented counter and an extension
            // chosen from the detected format, with the same separator string between them; the
            // third export from report.docx is report.docx, separator, 3, separator, extension.
            path = outputDirectory + Path.DirectorySeparatorChar + Path.GetFileName(document.FileName) + BookmarkStart.b(",z*9!1/9!$,001'3/6z'0", 9) + (++imageCounter) + BookmarkStart.b(",z*9!1/9!$,001'3/6z'0", 9) + CodeNameTables.GetTertiaryName(ImageIo.DetectFormat(bytes));
            using (Stream stream = File.Create(path))
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }
        catch (Exception ex)
        {
            // Export errors are only printed to the console; SaveImageToDirectory goes on to store
            // the bytes anyway.
            Console.WriteLine(ex.Message);
        }
    }

    internal byte[] GetBytesFromSource()
    {
        return this.LoadImageBytes(this.imageSource.__n5feceb66ffc86f38d952786c());
    }

    internal byte[] LoadImageBytes(string path)
    {
        byte[] bytes = null;
        bytes = this.ReadFileBytes(path);
        return bytes;
    }

    /// <summary>
    /// Gets native image data as bytes.
    /// </summary>
    private byte[] ReadFileBytes(string path)
    {
        byte[] bytes = null;
        try
        {
            // Any failure to open or read leaves bytes null; the empty catch turns errors into a
            // null result that callers must handle.
            using (Stream stream = FileStreamFactory.adck(path))
            {
                bytes = StringHelper.nnn(stream);
            }
        }
        catch
        {
        }
        return bytes;
    }
    /// <summary>
    /// Gets native image data as an array of bytes and ensures it does not return null.
    /// </summary>
    private byte[] GetBytesOrEmpty()
    {
        var bytes = this.GetBytesFromSource();
        if (bytes == null)
        {
            return StringHelper.nnr();
        }
        return bytes;
    }

    /// <summary>
    /// Gets url of link the picture has.
    /// </summary>
    internal string GetSourceName()
    {
        {
            return imageSource.__n5feceb66ffc86f38d952786c();
        }
    }

    /// <summary>
    /// Sets url of link the picture has.
    /// </summary>
    internal void SetSourceName(string sourceName) { imageSource.__n5feceb66ffc86f38d952786c(sourceName); }

    /// <summary>
    /// Gets native image data as an array of bytes.
    /// </summary>
    internal byte[] GetRawBytes()
    {
        {
            return imageSource.__n6b86b273ff34fce19d6b804e();
        }
    }

    /// <summary>
    /// Sets native image data.
    /// </summary>
    internal void SetRawBytes(byte[] bytes)
    {
        // Cleared first so GetImageSize never returns the previous image's size, even when the new
        // bytes are rejected.
        imageSize = null;
        if (!ArrayComparer.ddk(bytes))
        {
            // Bytes failing the ArrayComparer.ddk check are not kept; null is passed to the
            // source's byte setter instead.
            imageSource.__n5feceb66ffc86f38d952786c((byte[])null);
            return;
        }
        byte[] normalized = NormalizeImageBytes(bytes);
        imageSource.__n5feceb66ffc86f38d952786c(normalized);
    }

    /// <summary>
    /// Keeps natively supported image data and converts data of other formats.
    /// </summary>
    internal static byte[] NormalizeImageBytes(byte[] bytes)
    {
        // Only Emf, Jpeg, Png, Wmf and Pict count as native; Bmp and Unknown data go to the
        // conversion below.
        if (IsNativeFormat(bytes))
        {
            // Native data whose header passes ImageIo.CheckHeaderBytes is re-read through
            // ImageIo.LoadImageAs before being returned.
            if (ImageIo.CheckHeaderBytes(bytes))
            {
                bytes = ImageIo.LoadImageAs(bytes, ImageIo.LoadBlankStreamBytes(bytes));
            }
            return bytes;
        }
        using (ImageConverter converter = new ImageConverter(bytes))
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Non-native data is re-encoded by ImageConverter into the format cast from 6 and
                // read back as the bytes to store.
                converter.__nef2d127de37b942baad06145(stream, (LanvoDex.General.Paper.Base.FileFormat)6);
                bytes = StringHelper.nnn(stream);
            }
        }
        return bytes;
    }

    /// <summary>
    /// Whether image data or a link to it is present.
    /// </summary>
    internal bool HasImage()
    {
        return (HasRawBytes() || HasSourcePath());
    }

    /// <summary>
    /// Gets the size of image.
    /// </summary>
    internal ImageSize GetImageSize()
    {
        if (imageSize == null)
        {
            // Without raw bytes the size is 0 by 0 even when a source path is set, and that result
            // stays cached until SetRawBytes runs.
            imageSize = (this.HasRawBytes()) ? new ImageSize(ImageIo.LoadImageBytes(this.GetRawBytes())) : new ImageSize(0, 0);
        }
        return imageSize;
    }

    /// <summary>
    /// Gets image format.
    /// </summary>
    internal ColorDepth GetImageFormat()
    {
        {
            return ToImageType(this.GetDataFormat());
        }
    }


    /// <summary>
    /// Whether the value indicates link to external source.
    /// </summary>
    internal bool HasSourcePath()
    {
        return StringHelper.nns(imageSource.__n5feceb66ffc86f38d952786c());
    }


    /// <summary>
    /// Whether image has unsupported format and native stream can be retrieved such as https.
    /// </summary>
    internal bool IsPathOnly()
    {
        // True when there is a path but no bytes, so GetImageStream and GetImageBytes must load
        // from that path.
        return (HasSourcePath() && !(HasRawBytes()));
    }

    /// <summary>
    /// Whether source data exists.
    /// </summary>
    internal bool HasRawBytes()
    {
        return ArrayComparer.ddk(this.GetRawBytes());
    }

    /// <summary>
    /// Gets raw format in bytes based on file header/signature from file header.
    /// </summary>
    internal ImageFormat GetDataFormat()
    {
        {
            if (HasRawBytes())
            {
                // Header detection on stored bytes takes precedence; the source path is consulted
                // only when no bytes are held.
                return ImageIo.DetectFormat(this.GetRawBytes());
            }
            else
            {
                if (HasSourcePath())
                {
                    if (imageSource.__n5feceb66ffc86f38d952786c().Length > 0)
                    {
                        // Here the format comes from the path string through
                        // ImageIo.GetFormatFromPath, not from file contents.
                        return ImageIo.GetFormatFromPath(imageSource.__n5feceb66ffc86f38d952786c());
                    }
                }
                return ImageFormat.Unknown;
            }
        }
    }

    internal static ColorDepth ToImageType(ImageFormat format)
    {
        ColorDepth imageType = ColorDepth.NoImage;
        switch (format)
        {
            case ImageFormat.Bmp:
                imageType = ColorDepth.Bmp;
                break;
            case ImageFormat.Emf:
                imageType = ColorDepth.Emf;
                break;
            case ImageFormat.Jpeg:
                imageType = ColorDepth.Jpeg;
                break;
            case ImageFormat.Png:
                imageType = ColorDepth.Png;
                break;
            case ImageFormat.Wmf:
                imageType = ColorDepth.Wmf;
                break;
            case ImageFormat.Pict:
                imageType = ColorDepth.Pict;
                break;
            // Any format without a case, including Unknown, maps to NoImage, so GetImageFormat
            // reports NoImage when neither bytes nor path identify a format.
            default:
                imageType = ColorDepth.NoImage;
                break;
        }
        return imageType;
    }

    private static bool IsNativeFormat(byte[] bytes)
    {
        return IsNativeFormat(ImageIo.DetectFormat(bytes));
    }

    private static bool IsNativeFormat(ImageFormat format)
    {
        switch (format)
        {
            case ImageFormat.Emf:
                return (true);
            case ImageFormat.Jpeg:
                return true;
            case ImageFormat.Png:
                return true;
            case ImageFormat.Wmf:
                return true;
            case ImageFormat.Pict:
                return (true);
        }
        return false;
    }

    internal static void SetOutputDirectory(string path)
    {
        outputDirectory = path;
    }
}
