/*
 * Wraps encoded image bytes and derives facts about them with System.Drawing. Both constructors
 * decode the bytes once to flag metafiles. For a metafile with an owning document, ResolvedBytes
 * asks document.Images for the bytes, and Dimensions, Format and ByteLength read from that result
 * lazily, using int.MinValue or null to mean not yet read. Setting Offset to zero removes the
 * image from the document and clears it. ComputeHash gives an HMAC-SHA1 of the raw bytes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelriTec;

internal class EmbeddedImage
{
    private int imageIndex;
    internal static readonly byte[] HashKey;
    internal byte[] imageBytes;
    private int offset;
    /// <summary>
    /// A component of int.MinValue means the size is not yet read, and Dimensions then decodes the
    /// image.
    /// </summary>
    private Size dimensions = new Size(int.MinValue, int.MinValue);
    private bool isMetafile;
    private Document document;
    /// <summary>
    /// LoadImage sets this as a side effect, so after construction with non-null bytes it holds the
    /// raw array length even when ResolvedBytes differs.
    /// </summary>
    private int byteLength = int.MinValue;
    private ImageFormat format;

    internal EmbeddedImage(byte[] bytes)
    {
        imageBytes = bytes;
        // Decoded only to test for a metafile and then disposed; null or undecodable bytes leave
        // isMetafile false.
        Image image = LoadImage(imageBytes);
        if (image != null)
        {
            if (image is Metafile)
            {
                isMetafile = true;
            }
            image.Dispose();
        }
    }

    internal int ImageIndex
    {
        get { return imageIndex; }
        set { imageIndex = value; }
    }

    internal bool IsValid
    {
        get { return ArraySearch.IsValid(ResolvedBytes); }
    }

    internal byte[] ResolvedBytes
    {
        get
        {
            if (isMetafile && document != null)
            {
                return document.Images.GetImageBytes(imageBytes);
            }
            return imageBytes;
        }
    }

    internal byte[] ComputeHash()
    {
        if (imageBytes != null)
        {
            // Hashes the raw imageBytes rather than ResolvedBytes, giving a 20-byte digest.
            using (var hmac = new HMACSHA1())
            {
                hmac.Key = HashKey;
                return hmac.ComputeHash(imageBytes);
            }
        }
        return null;
    }

    internal int Offset
    {
        get { return offset; }
        set
        {
            offset = value;
            // Reset writes the field directly, so clearing here does not re-enter this setter.
            if (offset == 0)
            {
                if (document != null)
                {
                    document.Images.RemoveImage(imageIndex);
                }
                Reset();
            }
        }
    }

    internal bool IsMetafile
    {
        get { return isMetafile; }
        set { isMetafile = value; }
    }

    internal Size Dimensions
    {
        get
        {
            // If decoding fails, ReadMetadata leaves the marker in place, so each later read
            // retries.
            if (dimensions.Width == int.MinValue || dimensions.Height == int.MinValue)
            {
                ReadMetadata(LoadImage(ResolvedBytes));
            }
            return dimensions;
        }
        set { dimensions = value; }
    }

    internal ImageFormat Format
    {
        get
        {
            if (format == null)
            {
                ReadMetadata(LoadImage(ResolvedBytes));
            }
            return format;
        }
        set { format = value; }
    }

    internal int ByteLength
    {
        get
        {
            if (byteLength == int.MinValue)
            {
                byteLength = ResolvedBytes.Length;
            }
            return byteLength;
        }
        set { byteLength = value; }
    }

    internal bool IsStandardFormat()
    {
        if (Format == null)
        {
            return false;
        }
        // Any other format, including metafile formats, returns false.
        return Format.Equals(ImageFormat.Png)
            || Format.Equals(ImageFormat.Bmp)
            || Format.Equals(ImageFormat.MemoryBmp)
            || Format.Equals(ImageFormat.Jpeg);
    }

    /// <summary>
    /// Same metafile probe, but with a document set, which ResolvedBytes and Offset need to reach
    /// document.Images.
    /// </summary>
    internal EmbeddedImage(Document document, byte[] bytes)
    {
        this.document = document;
        imageBytes = bytes;
        Image image = LoadImage(imageBytes);
        if (image != null)
        {
            if (image is Metafile)
            {
                isMetafile = true;
            }
            image.Dispose();
        }
    }

    internal EmbeddedImage Copy()
    {
        // The clone shares document and format; only the byte array is duplicated so the copy's
        // bytes change independently.
        var copy = (EmbeddedImage)MemberwiseClone();
        if (imageBytes != null)
        {
            copy.imageBytes = (byte[])imageBytes.Clone();
        }
        return copy;
    }

    internal void Reset()
    {
        imageBytes = null;
        imageIndex = 0;
        offset = 0;
    }

    internal void ReadMetadata(Image image)
    {
        if (image != null)
        {
            dimensions = image.Size;
            format = image.RawFormat;
            image.Dispose();
        }
    }

    private Image LoadImage(byte[] bytes)
    {
        if (bytes != null)
        {
            byteLength = bytes.Length;
            return FromBytes(bytes);
        }
        return null;
    }

    internal static Image FromBytes(byte[] bytes)
    {
        Image image = null;
        if (bytes != null)
        {
            try
            {
                // Any decoding exception is swallowed and null returned; the stream stays open
                // because GDI+ reads from it for the image's lifetime.
                image = Image.FromStream(new MemoryStream(bytes), true, false);
            }
            catch
            {
            }
        }
        return image;
    }

    static EmbeddedImage()
    {
        HashKey = Encoding.Unicode.GetBytes("<image-hash-key>");
    }
}
