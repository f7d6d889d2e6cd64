/*
 * Holds one picture's raw bytes and works out its pixel size, format and byte length on demand by
 * decoding the bytes with GDI+. The constructors decode once, only to learn whether the data is a
 * metafile, and then dispose the image. Later, ImageSize and Format decode Content again and cache
 * the results through CaptureInfo, with int.MinValue and null marking values not yet known. When a
 * document is attached, metafile Content comes from the document's image store, and setting
 * PageNumber to zero releases the entry there and clears this object.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

class PicturesDataInfo
{
    /// <summary>
    /// Key for the HMAC-SHA1 signature, taken as the UTF-16 bytes of the literal.
    /// </summary>
    internal static readonly byte[] HashKey = Encoding.Unicode.GetBytes("HASH_KEY_PLACEHOLDER");
    WelriTec.Document document;
    internal PicturesDataInfo(byte[] data)
    {
        this.ImageData = data;
        // GetImageFromArray also sets m_size to the array length, so ByteLength is known from
        // construction whenever data is non-null.
        Image img = this.GetImageFromArray(this.ImageData);
        if (img != null)
        {
            if (img is Metafile)
            {
                isMetaFile = true;
            }
            img.Dispose();
        }
    }
    internal PicturesDataInfo(WelriTec.Document document, byte[] data)
    {
        this.document = document;
        this.ImageData = data;
        Image img = this.GetImageFromArray(this.ImageData);
        if (img != null)
        {
            if (img is Metafile)
            {
                isMetaFile = true;
            }
            img.Dispose();
        }
    }
    /// <summary>
    /// int.MinValue marks a size not yet captured; ImageSize decodes Content the first time either
    /// dimension still holds it.
    /// </summary>
    private Size m_picSize = new Size(int.MinValue, int.MinValue);
    private int m_size = int.MinValue;

    private ImageFormat format = null;
    int imageIndex;
    internal int ImageIndex
    {
        get { return this.imageIndex; }
        set { this.imageIndex = value; }
    }
    int pageNumber;

    internal int PageNumber
    {
        get { return this.pageNumber; }
        set
        {
            this.pageNumber = value;
            // The document's entry is released before Reset runs, because Reset sets imageIndex to
            // 0 and the entry could no longer be found afterwards.
            if (this.pageNumber == 0)
            {
                if (this.document != null)
                {
                    this.document.Images.ReleaseImage(this.imageIndex);
                }
                this.Reset();
            }
        }
    }
    bool isMetaFile;

    internal bool IsMetafile
    {
        get { return this.isMetaFile; }
        set { this.isMetaFile = value; }
    }
    /// <summary>
    /// Raw Image data
    /// </summary>
    internal byte[] ImageData;

    internal bool IsValid
    {
        get { return HashComparer.Contains(this.Content); }
    }

    internal byte[] ComputeSignature
    {
        get
        {
            if (this.ImageData != null)
            {
                System.Security.Cryptography.HMACSHA1 hmac = new System.Security.Cryptography.HMACSHA1();
                hmac.Key = HashKey;
                // Returns a 20-byte HMAC-SHA1 of ImageData, not of Content, and creates a new
                // HMACSHA1 on each read.
                return hmac.ComputeHash(this.ImageData);
            }
            else
                return null;
        }
    }

    internal Size ImageSize
    {
        get
        {
            if (m_picSize.Width == int.MinValue ||
                 m_picSize.Height == int.MinValue)
                this.CaptureInfo(this.GetImageFromArray(this.Content));
            return m_picSize;
        }
        set { m_picSize = value; }
    }

    internal ImageFormat Format
    {
        get
        {
            // If loading fails, the format stays null.
            if (format == null)
                this.CaptureInfo(this.GetImageFromArray(this.Content));
            return this.format;
        }
        set { format = value; }
    }

    internal byte[] Content
    {
        get
        {
            if (this.isMetaFile && this.document != null)
                return this.document.Images.NoneZeroDataFromArray(ImageData);
            else
                return ImageData;
        }
    }
   
    internal int ByteLength
    {
        get
        {
            if (m_size == int.MinValue)
            {
                // Computed from Content, which for a document-backed metafile can differ from
                // ImageData. The cached value is overwritten whenever GetImageFromArray runs.
                m_size = this.Content.Length;
            }
            return m_size;
        }
        set { m_size = value; }
    }

    internal bool IsBitmapFormat()
    {
        if (this.Format == null)
            return false;
        return this.Format.Equals(ImageFormat.Png)
            || this.Format.Equals(ImageFormat.Bmp)
            || this.Format.Equals(ImageFormat.MemoryBmp);
    }

    internal PicturesDataInfo Duplicate()
    {
        // MemberwiseClone shares the document reference and the cached fields. Only ImageData is
        // copied deeply, so it must be non-null here.
        PicturesDataInfo picture = (PicturesDataInfo)this.MemberwiseClone();
        picture.ImageData = (byte[])this.ImageData.Clone();
        return picture;
    }

    internal void Reset()
    {
        ImageData = null;
        imageIndex = 0;
        // Sets the field directly rather than through PageNumber, so no second release is
        // triggered.
        this.pageNumber = 0;
    }

    internal void CaptureInfo(Image image)
    {
        if (image != null)
        {
            this.m_picSize = image.Size;
            this.format = image.RawFormat;
            // CaptureInfo takes ownership of the image and disposes it, so callers must not use it
            // afterwards.
            image.Dispose(); 
        }
    }

    private Image GetImageFromArray(byte[] data)
    {
        if (data != null)
        {
            this.m_size = data.Length;
            return TryLoadImage(data);
        }
        return null;
    }

    internal static Image TryLoadImage(byte[] picData)
    {
        Image picture = null;
        if (picData != null)
        {
            try
            {
                // The MemoryStream is left open because GDI+ needs the stream for the image's
                // whole lifetime. Any decoding failure is swallowed and yields null.
                picture = Image.FromStream(new MemoryStream(picData), true, false);
            }
            catch
            {
            }
        }
        return picture;
    }
}
