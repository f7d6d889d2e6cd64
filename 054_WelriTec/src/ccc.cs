using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

// Another rendering of the image entry ImageData (ImageData.cs, the one built: its callers and the image store ImageCollection take that class); members map one to one (ImageIndex, Data=LoadBytes, ImageData=imageBytes, PageIndex=revision, IsMetafile=stored).
#if WELRITEC_DOCUMENTIMAGE_COPY
internal class DocumentImage
{
    internal static readonly byte[] HashKey;
    int imageIndex;
    internal byte[] ImageData;
    int pageIndex;
    bool isMetafile;
    WelriTec.Document document;
    /// <summary>
    /// Int32.MinValue marks "not yet read"; ImageSize reloads the picture while either dimension
    /// still holds it.
    /// </summary>
    Size imageSize = new Size(int.MinValue, int.MinValue);
    ImageFormat imageFormat = null;
    /// <summary>
    /// Int32.MinValue marks "not yet measured"; LoadImage also sets this as a side effect.
    /// </summary>
    int dataLength = int.MinValue;

    internal int ImageIndex
    {
        get { return imageIndex; }
        set { imageIndex = value; }
    }

    internal bool IsValid
    {
        get { return ArraySearch.ᜀ(Data); }
    }

    internal byte[] Data
    {
        get
        {
            // A metafile is passed through the document's image collection when one is attached;
            // without a document the raw bytes are returned.
            if (isMetafile)
            {
                if (document != null)
                {
                    return document.Images.ᜁ(ImageData);
                }
            }
            return ImageData;
        }
    }

    internal byte[] Signature
    {
        get
        {
            // Hashes ImageData, not Data, so a metafile is keyed by its stored bytes; equal bytes
            // give equal signatures for duplicate detection.
            if (ImageData != null)
            {
                return new System.Security.Cryptography.HMACSHA1
                {
                    Key = HashKey
                }.ComputeHash(ImageData);
            }
            return null;
        }
    }

    internal int PageIndex
    {
        get { return pageIndex; }
        set
        {
            pageIndex = value;
            // Page index zero means the picture is no longer used: it is released from the
            // document by index and its bytes and indexes are cleared.
            if (pageIndex == 0)
            {
                if (document != null)
                {
                    document.Images.ᜁ(imageIndex);
                }
                Reset();
            }
        }
    }

    internal bool IsMetafile
    {
        get => isMetafile;
        set => isMetafile = value;
    }

    internal Size ImageSize
    {
        get
        {
            if (imageSize.Width == int.MinValue || imageSize.Height == int.MinValue)
            {
                ReadImageInfo(LoadImage(Data));
            }
            return imageSize;
        }
        set => imageSize = value;
    }

    internal ImageFormat ImageFormat
    {
        get
        {
            // A null format means not yet read; if the bytes cannot be decoded it stays null and
            // later calls retry the decode.
            if (imageFormat == null)
            {
                ReadImageInfo(LoadImage(Data));
            }
            return imageFormat;
        }
        set => imageFormat = value;
    }

    internal int DataLength
    {
        get
        {
            if (dataLength == int.MinValue)
            {
                dataLength = Data.Length;
            }
            return dataLength;
        }
        set => dataLength = value;
    }

    internal DocumentImage(byte[] A_0)
    {
        ImageData = A_0;
        System.Drawing.Image image = LoadImage(ImageData);
        if (image != null)
        {
            if (image is System.Drawing.Imaging.Metafile)
            {
                isMetafile = true;
            }
            image.Dispose();
        }
    }

    internal bool IsSupportedFormat()
    {
        // True only for in-memory bitmap, BMP, PNG and JPEG.
        if (ImageFormat == null)
        {
            return false;
        }
        if (!(ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp)) && !(ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp)) && !(ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png)))
        {
            return ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg);
        }
        return true;
    }

    internal DocumentImage(WelriTec.Document A_0, byte[] A_1)
    {
        document = A_0;
        ImageData = A_1;
        var image = LoadImage(ImageData);
        if (image != null)
        {
            if (image is System.Drawing.Imaging.Metafile)
            {
                isMetafile = true;
            }
            image.Dispose();
        }
    }

    internal DocumentImage Clone()
    {
        // MemberwiseClone copies the document reference and cached size, format and length; only
        // the byte array is duplicated so the copies do not share it.
        var imageData = (DocumentImage)MemberwiseClone();
        imageData.ImageData = (byte[])ImageData.Clone();
        return imageData;
    }

    internal void Reset()
    {
        ImageData = null;
        imageIndex = 0;
        pageIndex = 0;
    }

    internal void ReadImageInfo(System.Drawing.Image A_0)
    {
        if (A_0 != null)
        {
            imageSize = A_0.Size;
            imageFormat = A_0.RawFormat;
            // Disposes the image passed in, so callers must not use it afterwards.
            A_0.Dispose();
        }
    }

    private Image LoadImage(byte[] A_0)
    {
        if (A_0 != null)
        {
            dataLength = A_0.Length;
            return TryCreateImage(A_0);
        }
        return null;
    }

    internal static Image TryCreateImage(byte[] A_0)
    {
        System.Drawing.Image image = null;
        if (A_0 != null)
        {
            try
            {
                // Any decode failure is swallowed and yields null, so callers treat unreadable
                // bytes as "no image".
                image = Image.FromStream(new MemoryStream(A_0), true, validateImageData: false);
            }
            catch (Exception)
            {
            }
        }
        return image;
    }

    static DocumentImage()
    {
        HashKey = Encoding.ASCII.GetBytes("IMAGE_HASH_KEY_PLACEHOLDER");
    }
}
#endif

internal class MathBox : DocumentObjectFilter
{
    internal override WelriTec.Fields.Caculation.MathObjectType ObjectType
    {
        get { return WelriTec.Fields.Caculation.MathObjectType.Box; }
    }

    internal bool IsHidden
    {
        get { return (bool)bow(15140); }
        set { SetAttr(15140, value, value); }
    }

    internal MathArgument Argument
    {
        get { return (MathArgument)bow(15150); }
        set { SetAttr(15150, value, value != null); }
    }

    internal bool IsStretched
    {
        get { return (bool)bow(15170); }
        set { SetAttr(15170, value, value); }
    }

    internal bool IsCentered
    {
        get { return (bool)bow(15160); }
        set { SetAttr(15160, value, value); }
    }

    internal bool IsDisplayed
    {
        get { return (bool)bow(15130); }
        set
        {
            SetAttr(15130, value, value);
            // Turning display off also clears the hidden flag.
            if (!value)
            {
                SetAttr(15140, false, false);
            }
        }
    }

    public MathBox()
    {
    }
}
