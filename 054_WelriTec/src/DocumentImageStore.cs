/*
 * Holds an image's bytes for a document in a DataSource, which pairs embedded data with a file
 * name. WriteImage, WriteStream, SetFromPath and StoreBytes all lead to SetData, which clears the
 * cached size before passing non-empty bytes through PrepareData to the source. Readers use
 * embedded bytes first and otherwise read the file named by the source, so an image with only a
 * name behaves as an external link. Format and image type come from the bytes when present,
 * otherwise from the file name.
 */
using System.IO;
using WelriTec.Fields.Shape;
using WelriTec;
using System;
using System.Drawing;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal partial class DocumentImageStore
{
    private readonly Document document;
    private readonly DataSource source;
    /// <summary>
    /// Cached result of GetImageSize; SetData resets it to null so the next call measures the new
    /// bytes.
    /// </summary>
    private ImageSize imageSize;
    /// <summary>
    /// Shared by every instance; while it is null, StoreBytes writes no temporary copies.
    /// </summary>
    private static string tempDirectory;
    /// <summary>
    /// Shared by every instance and incremented before use, so the first temporary file gets number
    /// 1.
    /// </summary>
    private static int imageCounter;

    internal DocumentImageStore(Document document, DataSource source)
    {
        this.document = document;
        this.source = source;
    }

    internal void WriteImage(Image image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        using (MemoryStream stream = new MemoryStream())
        {
            ImageConverter.SaveToStream(image, stream);
            this.WriteStream(stream);
        }
    }

    internal void WriteStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.SetData(TextHelper.ReadAll(stream));
    }

    internal void SetFromPath(string fileName)
    {
        TextHelper.CheckArgument(fileName, "fileName");
        SetData(ReadFileBytes(fileName));
    }

    internal Image GetImage()
    {
        return ImageConverter.FromStream(GetStream());
    }

    /// <summary>
    /// Embedded bytes win. Otherwise the linked file is read, and ReadFileBytes returns null on any
    /// failure. The MemoryStream constructor then throws on null, and the catch turns a missing or
    /// unreadable file into an empty stream.
    /// </summary>
    internal Stream GetStream()
    {
        byte[] data = GetData();
        if (ArrayUtil.HasElements(data))
        {
            return new MemoryStream(data);
        }
        try
        {
            return new MemoryStream(ReadFileBytes(source.GetFileName()));
        }
        catch (Exception)
        {
            return TextHelper.EmptyStream();
        }
    }

    internal byte[] GetBytes()
    {
        byte[] data = GetData();
        if (!ArrayUtil.HasElements(data))
        {
            // With no embedded bytes, read the linked file, giving an empty array rather than null
            // when that read fails.
            return GetBytesOrEmpty();
        }
        return data;
    }

    internal void CopyDataTo(Stream destStream)
    {
        if (destStream == null)
        {
            throw new ArgumentNullException("destStream");
        }
        // The stream from GetStream is disposed here, while destStream stays open for the caller.
        using (Stream stream = GetStream())
        {
            TextHelper.Copy(stream, destStream);
        }
    }

    internal void SaveToFile(string path)
    {
        TextHelper.CheckArgument(path, "path");
        // File.Create overwrites any existing file at this path.
        using (Stream stream = File.Create(path))
        {
            this.CopyDataTo(stream);
        }
    }

    /// <summary>
    /// The temporary copy is made before SetData. WriteToTempDirectory handles its own errors, so a
    /// failed copy still lets the data be set, while any exception from SetData is dropped.
    /// </summary>
    internal void StoreBytes(byte[] data)
    {
        try
        {
            if (tempDirectory != null)
            {
                WriteToTempDirectory(data);
            }
            SetData(data);
        }
        catch
        {
            return;
        }
    }

    private void WriteToTempDirectory(byte[] data)
    {
        Stream streamW = null;
        try
        {
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            // For example, with tempDirectory "tmp", a document file name ending in "a.doc" and a
            // counter of 0, this builds "tmp", the separator, "a.docimg1." and the extension for
            // the format detected from the bytes.
            string fileName = tempDirectory + Path.DirectorySeparatorChar + Path.GetFileName(document.FileName)
                + "img" + (imageCounter += 1) + "." + NameEncoder.GetExtension(FormatDetector.Detect(data));
            streamW = File.Create(fileName);
            streamW.Write(data, 0, data.Length);
            streamW.Flush();
        }
        catch (Exception exception)
        {
            // Errors are written only to the console and are not rethrown.
            System.Console.WriteLine(exception.Message);
        }
        finally
        {
            if (streamW != null)
            {
                streamW.Dispose();
            }
        }
    }

    internal byte[] LoadData()
    {
        return ReadFileBytes(source.GetFileName());
    }

    internal byte[] ReadFileBytes(string fileName)
    {
        byte[] array = null;
        array = this.ReadFile(fileName);
        return array;
    }

    /// <summary>
    /// Any exception while opening or reading is swallowed, leaving null as the result.
    /// </summary>
    private byte[] ReadFile(string fileName)
    {
        byte[] result = null;
        try
        {
            Stream stream = FileOpener.Open(fileName);
            using (stream)
            {
                result = TextHelper.ReadAll(stream);
            }
        }
        catch
        {
        }
        return result;
    }

    private byte[] GetBytesOrEmpty()
    {
        byte[] array = LoadData();
        if (array == null)
        {
            return TextHelper.EmptyBytes();
        }
        return array;
    }

    internal string GetFileName()
    {
        return source.GetFileName();
    }

    internal void SetFileName(string fileName)
    {
        source.SetFileName(fileName);
    }

    internal byte[] GetData()
    {
        return source.GetData();
    }

    internal void SetData(byte[] data)
    {
        // Invalidate the cached size before the data changes, including when the data is cleared.
        imageSize = null;
        // Null and empty arrays are both stored as null, so HasData reports false afterwards.
        if (!ArrayUtil.HasElements(data))
        {
            source.SetData(null);
            return;
        }
        source.SetData(PrepareData(data));
    }

    internal bool HasImageData()
    {
        if (!HasData())
        {
            return HasSourceName();
        }
        return true;
    }

    internal ImageSize GetImageSize()
    {
        if (imageSize == null)
        {
            // With no embedded bytes, even for an external link, the size is 0 by 0 and no file is
            // read.
            imageSize = ((!HasData()) ? new ImageSize(0, 0) : new ImageSize(FormatDetector.GetImageSize(GetData())));
        }
        return imageSize;
    }

    internal WelriTec.Documents.ImageType GetImageType()
    {
        return ToImageType(this.GetFileFormat());
    }

    internal bool HasSourceName()
    {
        return TextHelper.HasText(source.GetFileName());
    }

    /// <summary>
    /// True only when a file name is set and no bytes are embedded.
    /// </summary>
    internal bool IsExternalLink()
    {
        if (HasSourceName())
        {
            return !HasData();
        }
        return false;
    }

    internal bool HasData()
    {
        return ArrayUtil.HasElements(GetData());
    }

    /// <summary>
    /// The file name is consulted only when no bytes are embedded, and Unknown covers the case with
    /// neither.
    /// </summary>
    internal FileFormat GetFileFormat()
    {
        if (HasData())
        {
            return FormatDetector.Detect(GetData());
        }
        if (HasSourceName())
        {
            if (source.GetFileName().Length > 0)
            {
                return FormatDetector.DetectFromFileName(source.GetFileName());
            }
        }
        return FileFormat.Unknown;
    }

    /// <summary>
    /// Emf and Wmf map to Metafile, Pict and Png to Pict, and the three Xaml formats to Xaml; any
    /// other format, Unknown included, falls through to NoImage.
    /// </summary>
    internal static WelriTec.Documents.ImageType ToImageType(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                return WelriTec.Documents.ImageType.Metafile;
            case FileFormat.Pict:
            case FileFormat.Png:
                return WelriTec.Documents.ImageType.Pict;
            case FileFormat.Jpeg:
                return WelriTec.Documents.ImageType.Jpeg;
            case FileFormat.Bmp:
                return WelriTec.Documents.ImageType.Bitmap;
            case FileFormat.Xaml:
            case FileFormat.XamlFlow:
            case FileFormat.XamlPackage:
                return WelriTec.Documents.ImageType.Xaml;
        }
        return WelriTec.Documents.ImageType.NoImage;
    }

    private static bool IsSupportedFormat(byte[] data)
    {
        return IsSupportedFormat(FormatDetector.Detect(data));
    }

    /// <summary>
    /// Bmp has an image type in ToImageType but is not listed here, so it counts as unsupported.
    /// </summary>
    private static bool IsSupportedFormat(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
            case FileFormat.Pict:
            case FileFormat.Jpeg:
            case FileFormat.Png:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Affects every instance; null turns off the temporary copies made by StoreBytes.
    /// </summary>
    internal static void SetTempDirectory(string directory)
    {
        tempDirectory = directory;
    }
}
