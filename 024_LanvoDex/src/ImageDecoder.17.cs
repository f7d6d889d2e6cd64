/*
 * Decodes a PDF image object into a System.Drawing.Image. Most fields cache values read lazily
 * from the image dictionary the first time their property is asked for, with zero or null meaning
 * "not read yet". RenderImage lets a static ImageRender handler supply the image stream first.
 * Otherwise it decodes the data stream and tries a raw decode, then a direct decode of DCTDecode
 * data, then the general decoder. The two-argument constructor sets the dictionary and render
 * target that most members read.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
    #region Field
    ImageQualityMode imageQualityMode;
    IRenderTarget res;
    internal static event ImageRenderEventHandler ImageRender;
    string filterName;
    float scale;
    PdfDictionary resources;
    string imageName;
    string[] filter;
    Stream dataStream;
    bool masked;
    float resolution;
    byte[] iccProfile;
    byte[] decodedData;
    int alphaColorCount;
    int componentCount;
    int bitsPerComponent;
    bool isInline;
    bool ccittFilterUsed;
    /// <summary>
    /// Backs RenderCompleted. RenderImage sets it to false at the start of every render.
    /// </summary>
    bool bitmapReady;
    PDFColorSpace colorSpace;
    float[] channelScales;
    PDFFunction tintFunction;
    PDFColorSpace alternateColorSpace;
    bool isRendered;
    internal bool cacheEnabled = true;
    bool interpolated;
    #endregion

    #region Property
    internal ImageQualityMode ImageQuality
    {
        get { return imageQualityMode; }
        set { imageQualityMode = value; }
    }

    internal bool RenderCompleted
    {
        get { return bitmapReady; }
        set { bitmapReady = value; }
    }

    /// <summary>
    /// Zero is the "not read" marker, so a stored scale of zero is read again on every access.
    /// </summary>
    internal float Scale
    {
        get
        {
            if (scale == 0f)
            {
                scale = ReadNumber();
            }
            return scale;
        }
    }

    /// <summary>
    /// The name from ResolveColorSpaceName is returned as is unless it starts with '/'. Otherwise
    /// the name without its slash (for example "/CS0" becomes "CS0") is looked up in the resources.
    /// A found entry is wrapped in a one-entry dictionary under the same key and resolved again,
    /// and the result replaces the cached name.
    /// </summary>
    internal string ResolveImageName
    {
        get
        {
            if (filterName == null)
            {
                filterName = ResolveColorSpaceName(resources, true);
            }
            if (string.IsNullOrEmpty(filterName) || filterName[0] != '/')
            {
                return filterName;
            }

            // Local resources take precedence. When they hold the sub-dictionary, page resources
            // are never checked, even if the name is missing locally.
            if (res.GetLocalResources() != null
                && res.GetLocalResources().ContainsKey(PdfNamedAction.b("", 10))
                && res.GetLocalResources().GetValue(PdfNamedAction.b("", 10)) is PdfDictionary)
            {
                PdfDictionary local = res.GetLocalResources().GetValue(PdfNamedAction.b("", 10)) as PdfDictionary;
                if (local.ContainsName(filterName.TrimStart(new char[] { '/' })))
                {
                    PdfDictionary entry = new PdfDictionary();
                    entry.Entries().Add(new PdfName(PdfNamedAction.b("", 10)),
                        local.GetEntry(filterName.TrimStart(new char[] { '/' })));
                    filterName = ResolveColorSpaceName(entry, true);
                }
                return filterName;
            }

            if (res.GetPageResources() == null
                || !res.GetPageResources().ContainsKey(PdfNamedAction.b("", 10)))
            {
                return filterName;
            }

            // The page sub-entry may be a direct dictionary or an indirect reference. Any other
            // type leaves page null, and the name is returned unchanged.
            PdfDictionary page = null;
            if (res.GetPageResources().GetValue(PdfNamedAction.b("", 10)) is PdfDictionary)
            {
                page = res.GetPageResources().GetValue(PdfNamedAction.b("", 10)) as PdfDictionary;
            }
            else if (res.GetPageResources().GetValue(PdfNamedAction.b("", 10)) is PdfReference)
            {
                page = (res.GetPageResources().GetValue(PdfNamedAction.b("", 10)) as PdfReference).GetObject() as PdfDictionary;
            }

            if (page != null && page.ContainsName(filterName.TrimStart(new char[] { '/' })))
            {
                PdfDictionary entry = new PdfDictionary();
                entry.Entries().Add(new PdfName(PdfNamedAction.b("", 10)),
                    page.GetEntry(filterName.TrimStart(new char[] { '/' })));
                filterName = ResolveColorSpaceName(entry, true);
            }
            return filterName;
        }
    }

    /// <summary>
    /// Lazily read, and zero again means "not read".
    /// </summary>
    internal int BitsPerComponent
    {
        get
        {
            if (bitsPerComponent == 0)
            {
                bitsPerComponent = GetResourceInt();
            }
            return bitsPerComponent;
        }
    }

    /// <summary>
    /// Resolves the entry as a reference or a direct dictionary, then reads the integer under the
    /// same key inside it. It returns 1 when the image dictionary, the entry or the inner key is
    /// absent.
    /// </summary>
    internal int GetWidthValue
    {
        get
        {
            if (resources == null)
            {
                return 1;
            }
            PdfDictionary parameters = null;
            if (resources.GetEntry(PdfNamedAction.b("", 13)) is PdfReference)
            {
                parameters = (resources.GetEntry(PdfNamedAction.b("", 13)) as PdfReference).GetObject() as PdfDictionary;
            }
            else if (resources.GetEntry(PdfNamedAction.b("", 13)) is PdfDictionary)
            {
                parameters = resources.GetEntry(PdfNamedAction.b("", 13)) as PdfDictionary;
            }
            if (parameters == null || !parameters.ContainsName(PdfNamedAction.b("", 13)))
            {
                return 1;
            }
            return (parameters.GetEntry(PdfNamedAction.b("", 13)) as PdfNumber).IntValue();
        }
    }

    /// <summary>
    /// Same lookup as GetWidthValue under a different key, with the same fallback of 1.
    /// </summary>
    internal int GetHeightValue
    {
        get
        {
            if (resources == null)
            {
                return 1;
            }
            PdfDictionary parameters = null;
            if (resources.GetEntry(PdfNamedAction.b("", 5)) is PdfReference)
            {
                parameters = (resources.GetEntry(PdfNamedAction.b("", 5)) as PdfReference).GetObject() as PdfDictionary;
            }
            else if (resources.GetEntry(PdfNamedAction.b("", 5)) is PdfDictionary)
            {
                parameters = resources.GetEntry(PdfNamedAction.b("", 5)) as PdfDictionary;
            }
            if (parameters == null || !parameters.ContainsName(PdfNamedAction.b("", 5)))
            {
                return 1;
            }
            return (parameters.GetEntry(PdfNamedAction.b("", 5)) as PdfNumber).IntValue();
        }
    }

    /// <summary>
    /// Read once through ReadFirstName. Setting null makes the next get read it again.
    /// </summary>
    internal string ImageName
    {
        get
        {
            if (imageName == null)
            {
                imageName = ReadFirstName();
            }
            return imageName;
        }
        set
        {
            imageName = value;
        }
    }

    /// <summary>
    /// Cached after the first read. RenderImage checks only the last filter in this array.
    /// </summary>
    internal string[] Filters
    {
        get
        {
            if (filter == null)
            {
                filter = ReadNameList();
            }
            return filter;
        }
        set
        {
            filter = value;
        }
    }

    /// <summary>
    /// The first get decodes the image dictionary as a PdfStream. The getter casts to MemoryStream,
    /// so any stream assigned through the setter must be a MemoryStream or the get throws.
    /// </summary>
    public MemoryStream DataStream
    {
        get
        {
            if (dataStream == null)
            {
                dataStream = (resources as PdfStream).GetDecodedStream();
            }
            return (MemoryStream)dataStream;
        }
        set { dataStream = value; }
    }

    /// <summary>
    /// Lazily read with zero as the "not read" marker.
    /// </summary>
    internal float Resolution
    {
        get
        {
            if (resolution == 0f)
            {
                resolution = GetResourceFloat();
            }
            return resolution;
        }
    }

    internal PdfObject Resources
    {
        get { return null; }
    }

    /// <summary>
    /// The flag is set when the entry is a boolean true or a string equal to the compared name. It
    /// is never cleared here, so once true it stays true for this decoder.
    /// </summary>
    internal bool IsMasked
    {
        get
        {
            PdfDictionary dictionary = resources;
            if (dictionary.GetEntry(PdfNamedAction.b("", 6)) != null)
            {
                if (dictionary.GetEntry(PdfNamedAction.b("", 6)) is PdfBoolean
                    && (dictionary.GetEntry(PdfNamedAction.b("", 6)) as PdfBoolean).GetValue())
                {
                    masked = true;
                }
                if (dictionary.GetEntry(PdfNamedAction.b("", 6)) is PdfString
                    && (dictionary.GetEntry(PdfNamedAction.b("", 6)) as PdfString).GetText() == PdfNamedAction.b("", 6))
                {
                    masked = true;
                }
            }
            if (dictionary.GetEntry(PdfNamedAction.b("", 6)) != null)
            {
                if (dictionary.GetEntry(PdfNamedAction.b("", 6)) is PdfBoolean
                    && (dictionary.GetEntry(PdfNamedAction.b("", 6)) as PdfBoolean).GetValue())
                {
                    masked = true;
                }
                if (dictionary.GetEntry(PdfNamedAction.b("", 6)) is PdfString
                    && (dictionary.GetEntry(PdfNamedAction.b("", 6)) as PdfString).GetText() == PdfNamedAction.b("", 6))
                {
                    masked = true;
                }
            }
            return masked;
        }
    }

    internal bool IsInterpolated
    {
        get { return interpolated; }
        set { interpolated = value; }
    }
    #endregion

    #region Constructor
    public ImageDecoder()
    {
    }

    /// <summary>
    /// If refObj is not a dictionary, resources is null, and GetWidthValue and GetHeightValue then
    /// return 1.
    /// </summary>
    public ImageDecoder(IRenderTarget res, PdfObject refObj)
    {
        resources = refObj as PdfDictionary;
        this.res = res;
    }
    #endregion

    #region Method
    public Image GetImage()
    {
        return RenderImage(false);
    }

    /// <summary>
    /// Returns null instead of throwing when any step fails, because every exception is caught
    /// below.
    /// </summary>
    public Image RenderImage(bool useHighDpi)
    {
        Image img = null;

        Stream imgStream = null;

        try
        {
            bitmapReady = false;
            ImageRenderEventArgs args = new ImageRenderEventArgs(this);
            // When any subscriber exists, the stream it puts in the args is used alone and the
            // decoder's own path is skipped. Subscribers get a null sender and this decoder inside
            // the args.
            if (ImageRender != null)
            {
                ImageRender(null, args);
                return Image.FromStream(args.ImageStream);
            }

            imgStream = DecodeImageStream();
            // Rewinds the stream, since decoding can leave it positioned at the end.
            imgStream.Position = 0;
            img = DecodeRawImage(imgStream);
            // The stream is closed only after a successful raw decode, because the fallbacks below
            // still read it.
            if (img != null)
            {
                imgStream.Close();
            }

            // The fallback applies only when an image name is present and the last filter in the
            // chain is DCTDecode. GDI+ then decodes the JPEG data directly.
            if (img == null && ImageName.Length > 0
                && Filters[Filters.Length - 1] == "DCTDecode")
            {
                img = Image.FromStream(imgStream);
                if (Resources != null && Resources is PdfStream)
                {
                    ImageDecoder sourceDecoder = new ImageDecoder(res, Resources);
                    Image sourceImage = sourceDecoder.GetImage();
                    if (sourceImage.Width > img.Width && sourceImage.Height > img.Height)
                    {
                        img = sourceImage;
                    }
                }
            }

            // Last resort: the general decoder, which receives the high-DPI flag.
            if (img == null)
            {
                img = DecodeImage(imgStream, useHighDpi);
            }

            if (img != null)
            {
                bool shouldCollect = false;
                // Estimates the bitmap size in memory. For example, 4000 x 4000 pixels at 4 bytes
                // each is 64,000,000 bytes, which is above the 52,428,800-byte threshold, so a
                // collection is forced.
                double bytesPerPixel = GetBytesPerPixel(img.PixelFormat);
                if (img.Width * img.Height * bytesPerPixel > 1024 * 1024 * 50)
                {
                    shouldCollect = true;
                }
                if (shouldCollect)
                {
                    System.GC.Collect();
                }
            }
            return img;
        }
        catch (Exception)
        {
            img = null;
        }

        return img;
    }

    /// <summary>
    /// Writes the image to a relative path in the working directory and opens it with the shell's
    /// default handler. Any failure is ignored.
    /// </summary>
    private void SaveAndOpen(Image img)
    {
        string path = "imagetest.png";

        try
        {
            img.Save(path);
            Process.Start(path);
        }
        catch (Exception)
        {
        }
    }
    #endregion
}
