using System;
using System.Drawing;
using System.IO;
#if Framework4
using LanvoDex.Graphics;
#else
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;
#endif

/// <summary>
/// The class BitmapImage.
/// </summary>
internal sealed class BitmapImage : LanvoDex.Graphics.PdfImage
{
    #region PublicProperty

    /// <summary>
    /// Gets the width of image.
    /// </summary>
    /// <value>The width of image.</value>
    public override int PixelWidth
    {
        get
        {
            return veo.ᜃ;
        }
    }

    /// <summary>
    /// Gets the height of image.
    /// </summary>
    /// <value>The height of image.</value>
    public override int PixelHeight
    {
        get
        {
            return veo.ᜄ;
        }
    }

    /// <summary>
    /// Gets the native image object.
    /// </summary>
    /// <value>The native image object.</value>
    internal override System.Drawing.Image Bitmap
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Gets the horizontal resolution of image.
    /// </summary>
    /// <value>The horizontal resolution of image.</value>
    public override float HorizontalResolution
    {
        get
        {
            return PdfUnitConvertor.dze;
        }
    }

    /// <summary>
    /// Gets the vertical resolution of image.
    /// </summary>
    /// <value>The vertical resolution of image.</value>
    public override float VerticalResolution
    {
        get
        {
            return PdfUnitConvertor.ᜁ;
        }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="filepath">The filepath.</param>
    public BitmapImage(string filepath)
        :
        this(File.ReadAllBytes(filepath))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="streamBytes">The stream bytes.</param>
    public BitmapImage(byte[] streamBytes)
        :
        this(new MemoryStream(streamBytes))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public BitmapImage(Stream stream)
    {
        ven = new sprᩤ(PdfNumberReader.ᜀ(stream));
        ven.ᜄ();
        veo = ven.ᜀ(1);
    }

    #region InternalOverrideMethod

    /// <summary>
    /// Serializes the image to specified index of page.
    /// </summary>
    /// <param name="index">Index of page in which image will be placed.</param>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// Serializes the image to primitive array.
    /// </summary>
    internal override void Save()
    {
        byte[] bytes = null;
        PdfStream streamReader = null;
        PdfDictionary colorSpace = null;
        string kp = "Dict";

        if (!vep)
        {
            Stream.ᜀ(kp, new PdfName(kp));
            Stream.ᜀ(kp, new PdfName(kp));
            Stream.ᜀ(kp, new PdfNumber(Width));
            Stream.ᜀ(kp, new PdfNumber(Height));
            Stream.ᜀ(kp, new PdfNumber(1));
            Stream.ᜀ(kp, new PdfName(kp));
            Stream.ᜀ(kp, new PdfName(kp));
            Stream.ᜁ(veo.ᜀ(true));
            Stream.ᜀ(kp, new PdfNumber(Stream.ᜄ().Length));
            bytes = ven.ᜀ(true);

            if (bytes != null)
            {
                streamReader = new PdfStream(new MemoryStream(bytes));
                colorSpace = new PdfDictionary();
                colorSpace.ᜀ(kp, new PdfReference(streamReader));
                Stream.ᜀ(kp, colorSpace);
            }

            Dispose();

            vep = true;

            Stream.ᜀ(false);
        }
    }

    /// <summary>
    /// Releases all resources used by this <see cref="LanvoDex.Graphics.PdfImage"/> object.
    /// </summary>
    private void Dispose()
    {
        if ((ven != null))
        {
            ven.ᜂ();
            ven = null;
        }
        if ((veo != null))
        {
            veo = null;
        }
    }

    #endregion
}
