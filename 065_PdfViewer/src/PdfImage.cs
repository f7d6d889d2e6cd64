/*
 * Turns a PDF image node into a WPF BitmapSource. Properties read width, height, bits per
 * component, filters and color space from the node on first use and cache them in fields. Reading
 * Name also runs ParseColorSpaceName, which sets rowBytes, colorType, iccProfile and palette for
 * the decoders to use later. RenderImage lets an ImageRender subscriber supply the image;
 * otherwise GetDecodedStream runs the filter chain and DecodeRgb, DecodeImage and DecodeRaw are
 * tried in turn, where a null result lets the next one try. GetDecodedStream sets hasDecodedData
 * and isCCITTFaxDecode, so it has to run before the decoders that test those flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Spire.PdfViewer.Colorspace;
using Spire.PdfViewer;
using Spire.PdfViewer.Drawing;
using Spire.PdfViewer.Decode;
using Spire.PdfViewer.Decode.Jpeg2000;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;

class PdfImage
{
    /// <summary>
    /// Supplies the current fill color to ToColor and is handed on to every mask PdfImage built
    /// from this one.
    /// </summary>
    private PageRenderer mRenderer;
    /// <summary>
    /// Cache for Name. An empty result is cached too, so the color space is parsed at most once
    /// while a node is present.
    /// </summary>
    private string imageName;
    /// <summary>
    /// Cached width. Zero means not read yet, so a missing or zero width is read from the node
    /// again on every access.
    /// </summary>
    private float mWidth;
    /// <summary>
    /// The node as a PdfDictionary. It is null when the node is some other object, and the getters
    /// then fall back to 0 or empty values.
    /// </summary>
    private PdfDictionary mNode;
    private string colorSpaceName;
    private string[] filter;
    /// <summary>
    /// Undecoded stream bytes cached by Data. GetDecodedStream copies them and never changes this
    /// stream.
    /// </summary>
    private Stream imageData;
    /// <summary>
    /// Set only by IsAlphaPresent and never cleared, so once it is true every later call returns
    /// true.
    /// </summary>
    private bool isMaskFlag;
    private float mHeight;
    /// <summary>
    /// Profile bytes taken from the color space's profile stream. DecodeImage writes them into the
    /// PNG it builds.
    /// </summary>
    private byte[] iccProfile;
    /// <summary>
    /// Color table bytes read from the lookup entry of a palette color space. DecodeImage and
    /// DecodeIndexed need it to map sample indices to colors.
    /// </summary>
    private byte[] palette;
    /// <summary>
    /// Bytes per sample row, rounded up to whole bytes; for example Height 10 with 1 bit per
    /// component gives (10 + 7) / 8 = 2. Used as the row size when compressing PNG data.
    /// </summary>
    private int rowBytes;
    /// <summary>
    /// Set by ParseColorSpaceName to 0, 1, 2 or 3. It is passed to PngWriter.WriteHeader and
    /// selects the color space in DecodeIndexed.
    /// </summary>
    private int colorType;
    private int mBitsPerComponent;
    /// <summary>
    /// Set when a filter of the second pair runs. DecodeImage then treats the stream as raw samples
    /// and rebuilds an image from them instead of handing the stream on as is.
    /// </summary>
    private bool hasDecodedData;
    /// <summary>
    /// Set when the CCITT filter pair runs. DecodeMonochrome unpacks the bits itself only when this
    /// is set.
    /// </summary>
    private bool isCCITTFaxDecode;
    /// <summary>
    /// Cleared at the start of every RenderImage call and set by DecodeMonochrome, so it tells
    /// whether the last render went through that path.
    /// </summary>
    private bool isDrawn;
    /// <summary>
    /// Color list exposed through Palette. It is separate from the palette byte array that the
    /// decoders use.
    /// </summary>
    private List<Color> mColorList = new List<System.Windows.Media.Color>();

    #region **** Constructor ****
    /// <summary>
    /// Leaves mNode and mRenderer null. The node-reading getters then return zero or empty values,
    /// while Data and ToColor dereference null.
    /// </summary>
    public PdfImage()
    {
    }

    /// <summary>
    /// The node is kept only if it is a PdfDictionary. Data later also needs it to be a PdfStream.
    /// </summary>
    public PdfImage(PageRenderer renderer, PdfObject node)
    {
        mColorList = new List<System.Windows.Media.Color>();
        mNode = node as PdfDictionary;
        mRenderer = renderer;
    }

    #endregion

    #region event
    /// <summary>
    /// Static, so a single subscriber takes over rendering for every PdfImage. It is raised with a
    /// null sender, and the handler's ImageStream becomes the result.
    /// </summary>
    internal static event ImageRenderEventHandler ImageRender;

    #endregion

    #region IMAGE PROPERTIES
    /// <summary>
    /// Reads and replaces mColorList only. It has no effect on the palette bytes used for decoding.
    /// </summary>
    internal List<Color> Palette
    {
        get { return mColorList; }
        set { mColorList = value; }
    }

    internal bool IsDrawn
    {
        get { return isDrawn; }
        set { isDrawn = value; }
    }

    /// <summary>
    /// Computed on first access. The 0 sentinel means an absent width is looked up again each time.
    /// </summary>
    internal float Width
    {
        get
        {
            if (mWidth == 0f)
                mWidth = getWidth();
            return mWidth;
        }
    }
    /// <summary>
    /// The first access also fills rowBytes, colorType, iccProfile and palette through
    /// ParseColorSpaceName. DecodeImage reads Name before it uses those fields.
    /// </summary>
    internal string Name
    {
        get
        {
            if (imageName == null)
                imageName = getImageName(mNode, true);
            return imageName;
        }
    }
    /// <summary>
    /// Zero is the "not read" sentinel, so an absent entry is read again on each access.
    /// </summary>
    internal int BitsPerComponent
    {
        get
        {
            if (mBitsPerComponent == 0f)
                mBitsPerComponent = getBitsPerComponent();
            return mBitsPerComponent;
        }
    }
    /// <summary>
    /// Read from a different node entry than Name. For an array value it returns the name in the
    /// array's first element.
    /// </summary>
    internal string ColorSpaceName
    {
        get
        {
            if (colorSpaceName == null)
                colorSpaceName = getColorSpaceName();
            return colorSpaceName;
        }
        set
        {
            colorSpaceName = value;
        }
    }
    /// <summary>
    /// An empty array is cached as well, so the node is read once even when it has no filters.
    /// </summary>
    internal string[] Filters
    {
        get
        {
            if (filter == null)
                filter = GetFilters();
            return filter;
        }
        set
        {
            filter = value;
        }
    }
    /// <summary>
    /// The getter casts the cached stream to MemoryStream, so it throws InvalidCastException if the
    /// node yields any other Stream type.
    /// </summary>
    public MemoryStream Data
    {
        get
        {
            if (imageData == null)
                imageData = (mNode as PdfStream).ᜆ();
            return (MemoryStream)imageData;
        }
        set
        {
            imageData = value;
        }
    }
    internal float Height
    {
        get
        {
            if (mHeight == 0f)
                mHeight = getHeight();
            return mHeight;
        }
    }

    /// <summary>
    /// Callers treat a PdfArray result as a six-value color key and a PdfStream result as a mask
    /// image whose samples give alpha.
    /// </summary>
    internal PdfObject ColorSpaceObject
    {
        get
        {
            PdfDictionary dict = mNode;
            PdfObject cs = null;
            if (dict.ᜈ(LookUpTableFPInterp.b("", 5)) != null)
                cs = dict.ᜈ(LookUpTableFPInterp.b("", 5));
            else if (dict.ᜈ(LookUpTableFPInterp.b("", 5)) != null)
                cs = dict.ᜈ(LookUpTableFPInterp.b("", 5));
            // A PdfReference is replaced by the object its ᜅ returns, so callers' PdfArray and
            // PdfStream type tests see that object rather than the reference.
            if (cs != null && cs is PdfReference)
                cs = (cs as PdfReference).ᜅ();
            return cs;
        }
    }

    /// <summary>
    /// The flag becomes true when the looked-up entry is a PdfBoolean whose ᜃ is true, or a
    /// string-like object whose ᜋ equals a fixed name.
    /// </summary>
    internal bool IsAlphaPresent()
    {
        PdfDictionary d = this.mNode;
        if (d.ᜈ(LookUpTableFPInterp.b("", 9)) != null)
        {
            if (d.ᜈ(LookUpTableFPInterp.b("", 9)) is PdfBoolean && (d.ᜈ(LookUpTableFPInterp.b("", 9)) as PdfBoolean).ᜃ())
                isMaskFlag = true;
            if (d.ᜈ(LookUpTableFPInterp.b("", 9)) is __n0b43bd0adec8e0181627d842 && (d.ᜈ(LookUpTableFPInterp.b("", 9)) as __n0b43bd0adec8e0181627d842).ᜋ() == LookUpTableFPInterp.b("", 9))
                isMaskFlag = true;
        }
        if (d.ᜈ(LookUpTableFPInterp.b("", 9)) != null)
        {
            if (d.ᜈ(LookUpTableFPInterp.b("", 9)) is PdfBoolean && (d.ᜈ(LookUpTableFPInterp.b("", 9)) as PdfBoolean).ᜃ())
                isMaskFlag = true;
            if (d.ᜈ(LookUpTableFPInterp.b("", 9)) is __n0b43bd0adec8e0181627d842 && (d.ᜈ(LookUpTableFPInterp.b("", 9)) as __n0b43bd0adec8e0181627d842).ᜋ() == LookUpTableFPInterp.b("", 9))
                isMaskFlag = true;
        }
        return isMaskFlag;
    }

    #endregion

    #region Render
    /// <summary>
    /// Same as RenderImage(false).
    /// </summary>
    public BitmapSource Render()
    {
        return RenderImage(false);
    }

    /// <summary>
    /// Returns null instead of throwing when any step fails, including a failure in an ImageRender
    /// handler.
    /// </summary>
    public BitmapSource RenderImage(bool isTranslatedFile)
    {
        BitmapSource bmpimg;
        Stream imageData = null;
        try
        {
            // Cleared first so that IsDrawn describes only this render.
            isDrawn = false;
            ImageRenderEventArgs imgEventArgs = new ImageRenderEventArgs(this);
            // A subscribed handler replaces all decoding. Its stream is turned into a bitmap and
            // the filters never run.
            if (ImageRender != null)
            {
                ImageRender.Invoke(null, imgEventArgs);
                bmpimg = CharClassifier.ᜀ(imgEventArgs.ImageStream);
                return bmpimg;
            }

            imageData = GetDecodedStream();
            imageData.Position = 0;

            // DecodeRgb returns null before it reads anything when the length is not width ×
            // height × 3, so the stream is still at position 0 for DecodeImage.
            BitmapSource bitmap = DecodeRgb(imageData);
            if (bitmap == null)
                bitmap = DecodeImage(imageData, isTranslatedFile);
            bmpimg = bitmap;
        }
        catch (Exception)
        {
            bmpimg = null;
        }
        return bmpimg;
    }

    /// <summary>
    /// Picks a path by the color space name. One name uses palette lookup. Another rebuilds a PNG
    /// from raw samples and may apply a mask. Anything left unresolved goes to DecodeRaw, and
    /// stencil painting is applied last when IsAlphaPresent is true.
    /// </summary>
    private BitmapSource DecodeImage(Stream stream, bool isTranslatedFile)
    {
        BitmapSource bitmap = null;
        // Reading Name here runs ParseColorSpaceName, so rowBytes, colorType, iccProfile and
        // palette are set before the branches below use them.
        string name = Name;
        if (name != null)
        {
            if (name == LookUpTableFPInterp.b("", 5))
            {
                // Palette lookup needs both raw samples and a color table. Without them the stream
                // is passed to CharClassifier.ᜀ as it is.
                if (hasDecodedData && palette != null)
                {
                    byte[] bits = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(bits, 0, bits.Length);
                    return DecodeIndexed((int)Height, (int)Width, BitsPerComponent, bits, palette, colorType);
                }
                bitmap = CharClassifier.ᜀ(stream);
            }
            else if (name == LookUpTableFPInterp.b("", 5))
            {
                if (hasDecodedData)
                {
                    byte[] bits = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(bits, 0, bits.Length);
                    // Builds a PNG in memory in this order: header, optional ICC profile, optional
                    // palette, compressed rows sized by rowBytes, then the end. The result is
                    // decoded from position 0.
                    MemoryStream IDs = new MemoryStream();
                    PngWriter writer = new PngWriter(IDs);
                    writer.WriteHeader((int)Height, (int)Width, BitsPerComponent, colorType);
                    if (iccProfile != null)
                        writer.WriteIccProfile(iccProfile);
                    if (palette != null)
                        writer.WritePalette(palette);
                    writer.WriteCompressData(bits, rowBytes);
                    writer.WriteEnd();
                    IDs.Position = 0;
                    bitmap = CharClassifier.ᜀ(IDs);
                }
                else
                {
                    bitmap = CharClassifier.ᜀ(stream);
                }

                // When the node yields a stream for the mask entry, that stream is decoded as a
                // second image. Its samples are read as alpha over white (smask true) and combined
                // with the bitmap.
                if (ColorSpaceObject != null && ColorSpaceObject is PdfStream)
                {
                    PdfImage maskImage = new PdfImage(mRenderer, ColorSpaceObject);
                    string[] maskFilters = maskImage.Filters;
                    BitmapSource masked = CharClassifier.ᜀ(bitmap, maskImage.ReadPixelBuffer(maskImage.GetDecodedStream(), true));
                    // If combining fails the unmasked bitmap goes on to the checks below.
                    if (masked != null)
                        return masked;
                }
            }
        }
        // Reached when the name is unknown or the named branch produced no bitmap.
        if (bitmap == null)
            bitmap = DecodeRaw(stream);
        if (IsAlphaPresent())
            bitmap = PaintStencilMask(bitmap);
        return bitmap;
    }

    /// <summary>
    /// Paints the set samples of a stencil mask with the current fill color and makes the rest transparent.
    /// </summary>
    private BitmapSource PaintStencilMask(BitmapSource source)
    {
        // A null bitmap is passed through unchanged.
        if (source == null)
            return source;

        int stride = 4 * source.PixelWidth;
        stride = stride % 4 != 0 ? stride + 4 - stride % 4 : stride;
        byte[] imgpixels = CharClassifier.ᜀ(source, true);
        // The renderer's color, or opaque black when it has the default color: 255 × 1 + 0.5 =
        // 255.5, which truncates to alpha 255.
        Color fill = ToColor(1d);
        for (int y = 0; y < Width; y++)
        {
            for (int x = 0; x < Height; x++)
            {
                // A nonzero first byte marks an unpainted sample and gets alpha 0. A zero byte is
                // filled with the fill color in B, G, R order and made opaque.
                if (imgpixels[y * stride + 4 * x] != 0)
                {
                    imgpixels[y * stride + 4 * x + 3] = 0;
                }
                else
                {
                    imgpixels[y * stride + 4 * x] = fill.B;
                    imgpixels[y * stride + 4 * x + 1] = fill.G;
                    imgpixels[y * stride + 4 * x + 2] = fill.R;
                    imgpixels[y * stride + 4 * x + 3] = 255;
                }
            }
        }

        // Splits the buffer into 4-byte groups so that each pixel can be packed into one int
        // below.
        List<byte[]> pixelList = new List<byte[]>();
        for (int i = 0; i < imgpixels.Length; i += 4)
        {
            byte[] pixel = new byte[4];
            pixel[0] = imgpixels[i];
            pixel[1] = imgpixels[i + 1];
            pixel[2] = imgpixels[i + 2];
            pixel[3] = imgpixels[i + 3];
            pixelList.Add(pixel);
        }

        WriteableBitmap wr = new WriteableBitmap((int)Height, (int)Width);
        for (int y = 0; y < source.PixelHeight; y++)
        {
            for (int x = 0; x < source.PixelWidth; x++)
            {
                // BitConverter.ToInt32 reads the bytes in machine order. On little-endian systems
                // the bytes B, G, R, A become the int 0xAARRGGBB.
                wr.Pixels[y * source.PixelWidth + x] = BitConverter.ToInt32(pixelList[y * source.PixelWidth + x], 0);
            }
        }
        return wr;
    }

    /// <summary>
    /// Tries decoders in a fixed order: 1-bit monochrome or black and white when there is no mask
    /// object or the alpha flag is set, then RGB, then CharClassifier.ᜀ with optional masking, and
    /// finally a gray buffer for one name combination.
    /// </summary>
    private BitmapSource DecodeRaw(Stream stream)
    {
        BitmapSource bitmap;
        if ((BitsPerComponent == 1 && ColorSpaceObject == null) || IsAlphaPresent())
        {
            byte[] bits = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(bits, 0, bits.Length);
            // Calls getHeight and getWidth directly, so the size is read from the node again
            // instead of from the cache.
            BitmapSource monochrome = DecodeMonochrome(mNode, (int)getHeight(), (int)getWidth(), bits);
            if (monochrome != null)
                return monochrome;
            bitmap = DecodeBlackWhite((int)getHeight(), (int)getWidth(), bits);
            if (bitmap != null)
                return bitmap;
        }

        // Rewinds because the monochrome attempt or an earlier reader may have moved the stream.
        stream.Position = 0;
        bitmap = DecodeRgb(stream);
        if (bitmap == null)
        {
            bitmap = CharClassifier.ᜀ(stream, (int)Height, (int)Width);
            if (ColorSpaceObject != null && ColorSpaceObject is PdfStream)
            {
                PdfImage maskImage = new PdfImage(mRenderer, ColorSpaceObject);
                string[] maskFilters = maskImage.Filters;
                BitmapSource masked = CharClassifier.ᜀ(bitmap, maskImage.ReadPixelBuffer(maskImage.GetDecodedStream(), true));
                if (masked != null)
                    return masked;
            }
            if (bitmap != null)
                return bitmap;
        }

        // Reached only when every earlier attempt produced null.
        if (Name == LookUpTableFPInterp.b("", 10) && bitmap == null)
        {
            if (ColorSpaceName == LookUpTableFPInterp.b("", 10))
            {
                stream.Position = 0;
                // With smask false each sample is written as an opaque gray of equal R, G and B.
                bitmap = CharClassifier.ᜀ((Stream)ReadPixelBuffer(stream, false).ᜄ());
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Decodes 8-bit RGB samples, applying a color key or a soft mask image when present.
    /// </summary>
    private BitmapSource DecodeRgb(Stream stream)
    {
        PixelBuffer mask = null;
        int columns = (int)Height;
        int rows = (int)Width;
        byte[] colorKey = null;
        if (columns < 0 || rows < 0 || stream.Length != (long)columns * rows * 3)
            return null;

        byte[] pixels = new byte[stream.Length];
        stream.Read(pixels, 0, pixels.Length);

        if (ColorSpaceObject != null && ColorSpaceObject is PdfArray)
        {
            PdfArray keyArray = ColorSpaceObject as PdfArray;
            // Only a six-number array becomes a color key. It is passed with each pixel's RGB to
            // CharClassifier.ᜀ to get that pixel's alpha.
            if (keyArray.ᜈ() == 6)
            {
                colorKey = new byte[6];
                for (int i = 0; i < 6; i++)
                    colorKey[i] = (byte)(keyArray.ᜂ(i) as PdfNumber).ᜀ();
            }
        }
        // A stream object is decoded as a mask image with smask true, so each mask sample is
        // stored in that pixel's alpha.
        if (ColorSpaceObject != null && ColorSpaceObject is PdfStream)
        {
            PdfImage maskImage = new PdfImage(mRenderer, ColorSpaceObject);
            string[] maskFilters = maskImage.Filters;
            mask = maskImage.ReadPixelBuffer(maskImage.GetDecodedStream(), true);
        }

        PixelBuffer image = new PixelBuffer(columns, rows);
        // ~alphaMask keeps the low 24 bits of a packed color, which are the red, green and blue
        // bytes.
        uint alphaMask = 4278190080u;
        int offset = 0;
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                byte red = pixels[offset];
                byte green = pixels[offset + 1];
                byte blue = pixels[offset + 2];
                if (mask == null)
                {
                    byte alpha = CharClassifier.ᜀ(red, green, blue, colorKey);
                    image.ᜀ(x, y, red, green, blue, alpha);
                }
                else
                {
                    int color = CharClassifier.ᜀ(Color.FromArgb(255, red, green, blue));
                    int maskValue = mask.ᜂ(x, y).B + mask.ᜂ(x, y).G >> 8 + mask.ᜂ(x, y).R >> 16 + mask.ᜂ(x, y).A >> 24;
                    // Masking with -16777216L keeps bits 24–31 of maskValue as the new alpha and
                    // joins them to the RGB bits of color.
                    long argb = (uint)maskValue & -16777216L | (uint)(color & (int)~alphaMask);
                    Color result = CharClassifier.ᜃ((int)argb);
                    image.ᜀ(x, y, result.R, result.G, result.B, result.A);
                }
                // Moves on 3 bytes per pixel with no row padding, which matches the exact-length
                // check above.
                offset += 3;
            }
        }
        return CharClassifier.ᜀ((Stream)image.ᜄ());
    }

    /// <summary>
    /// Unpacks packed palette indices of 1 to 8 bits, most significant bits first, and maps each
    /// one through colorTable.
    /// </summary>
    private BitmapSource DecodeIndexed(int width, int height, int bitsPerComponent, byte[] data, byte[] colorTable, int type)
    {
        if (width <= 0 || height <= 0 || bitsPerComponent <= 0 || bitsPerComponent > 8)
            return null;
        // Bytes per row rounded up; for example width 10 at 4 bits gives (40 + 7) / 8 = 5. Data
        // shorter than rowLength × height returns null.
        long rowLength = ((long)width * bitsPerComponent + 7) / 8;
        if (data == null || colorTable == null || data.Length < rowLength * height)
            return null;

        PixelBuffer image = new PixelBuffer(width, height);
        PDFColorSpace colorSpace = null;
        // A type outside 0 to 3 leaves colorSpace null, and GetPixelColor then returns
        // default(Color) for every pixel.
        switch (type)
        {
            case 0:
                colorSpace = PDFColorSpace.GetColorSpace(LookUpTableFPInterp.b("", 8));
                break;
            case 1:
                colorSpace = PDFColorSpace.GetColorSpace(LookUpTableFPInterp.b("", 8));
                break;
            case 2:
            case 3:
                colorSpace = PDFColorSpace.GetColorSpace(LookUpTableFPInterp.b("", 8));
                break;
        }

        int position = 0;
        for (int y = 0; y < height; y++)
        {
            // The bit buffer is cleared for each row, so each row starts on a byte boundary. It
            // reads exactly rowLength bytes, because a byte is fetched only when fewer bits remain
            // than one index needs.
            int buf = 0;
            int bufBits = 0;
            for (int x = 0; x < width; x++)
            {
                if (bufBits < bitsPerComponent)
                {
                    buf <<= 8;
                    buf |= data[position++];
                    bufBits += 8;
                }
                // Takes the top unread bits. For example, with 4 bits and the byte 0xA7, index is
                // 0xA, the XOR leaves 0x07 with 4 bits, and the next index is 7 without reading
                // another byte.
                int index = buf >> bufBits - bitsPerComponent;
                buf ^= index << bufBits - bitsPerComponent;
                bufBits -= bitsPerComponent;
                Color color = GetPixelColor(colorTable, colorSpace, index);
                image.ᜀ(x, y, color.B, color.G, color.R, color.A);
            }
        }
        return CharClassifier.ᜀ((Stream)image.ᜄ());
    }

    /// <summary>
    /// Unpacks 1 bit per pixel, most significant bit first, with each row padded to whole bytes: 0
    /// becomes black and 1 becomes white. The byte 0xB0 gives white, black, white, white, then
    /// black.
    /// </summary>
    private BitmapSource DecodeBlackWhite(int width, int height, byte[] data)
    {
        Color black = Colors.Black;
        Color white = Colors.White;
        BitmapSource bitmap = null;
        PixelBuffer image = new PixelBuffer(width, height);
        try
        {
            int position = 0;
            byte current = 0;
            byte[] zeroColor = new byte[] { black.R, black.G, black.B, black.A };
            byte[] oneColor = new byte[] { white.R, white.G, white.B, white.A };
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x += 8)
                {
                    current = data[position++];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        // Bits past the width in the last byte of a row are padding and are
                        // skipped.
                        if (x + bit >= width)
                            continue;
                        int value = current >> 7 - bit & 1;
                        byte[] color = value == 0 ? zeroColor : oneColor;
                        image.ᜀ(x + bit, y, color[0], color[1], color[2], color[3]);
                    }
                }
            }
            bitmap = CharClassifier.ᜀ((Stream)image.ᜄ());
        }
        catch
        {
        }
        return bitmap;
    }

    private BitmapSource DecodeMonochrome(PdfDictionary dict, int width, int height, byte[] data)
    {
        // Row padding up to a byte. Width 10 gives padding 6, so each row needs (10 + 6) / 8 = 2
        // bytes and the data must be exactly 2 × height bytes.
        int padding = (8 - width % 8) % 8;
        if (width < 0 || height < 0 || data.Length != ((long)width + padding) * height / 8)
            return null;

        Color zero = Colors.Black;
        Color one = Colors.White;
        PdfArray decode = null;
        if (dict.ᜈ(LookUpTableFPInterp.b("", 2)) != null && dict.ᜈ(LookUpTableFPInterp.b("", 2)) is PdfArray)
            decode = dict.ᜈ(LookUpTableFPInterp.b("", 2)) as PdfArray;
        if (dict.ᜈ(LookUpTableFPInterp.b("", 2)) != null && dict.ᜈ(LookUpTableFPInterp.b("", 2)) is PdfArray)
            decode = dict.ᜈ(LookUpTableFPInterp.b("", 2)) as PdfArray;
        // A decode array whose first number is 1 swaps the colors, so a 0 bit becomes white and a
        // 1 bit becomes black.
        if (decode != null && decode.ᜂ(0) is PdfNumber && (decode.ᜂ(0) as PdfNumber).ᜀ() == 1)
        {
            zero = one;
            one = Colors.Black;
        }

        BitmapSource bitmap = null;
        // Without CCITT decoding the raw bytes go to WriteableBitmap.SetSource. Only CCITT output
        // is unpacked bit by bit here.
        if (!isCCITTFaxDecode)
        {
            WriteableBitmap wr = new WriteableBitmap(width, height);
            Stream ms = new MemoryStream(data);
            wr.SetSource(ms);
            bitmap = wr;
        }
        else
        {
            PixelBuffer image = new PixelBuffer(width, height);
            int position = 0;
            byte current = 0;
            byte[] zeroColor = new byte[] { zero.R, zero.G, zero.B, zero.A };
            byte[] oneColor = new byte[] { one.R, one.G, one.B, one.A };
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x += 8)
                {
                    current = data[position++];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        if (x + bit >= width)
                            continue;
                        int value = current >> 7 - bit & 1;
                        byte[] color = value == 0 ? zeroColor : oneColor;
                        image.ᜀ(x + bit, y, color[0], color[1], color[2], color[3]);
                    }
                }
            }
            bitmap = CharClassifier.ᜀ((Stream)image.ᜄ());
        }
        // Set on both paths once a bitmap has been built, even if it is null.
        isDrawn = true;
        return bitmap;
    }
    #endregion

    #region helper properties
    /// <summary>
    /// The argument is used only when the renderer has the default color, where it becomes the
    /// alpha of black; for example 0.5 gives 127.5 + 0.5 = 128.
    /// </summary>
    public virtual Color ToColor(double color)
    {
        if (mRenderer.ᜐ() != GraphicsState.DefaultColor)
            return Color.FromArgb(255, mRenderer.ᜐ().R, mRenderer.ᜐ().G, mRenderer.ᜐ().B);

        byte adjust = (byte)(255d * color + 0.5);
        return Color.FromArgb(adjust, 0, 0, 0);
    }

    /// <summary>
    /// Unpacks BitsPerComponent-bit samples from the stream row by row, refilling the bit buffer
    /// one byte at a time. As a mask (smask true) each sample is alpha over white; otherwise it is
    /// an opaque gray.
    /// </summary>
    internal PixelBuffer ReadPixelBuffer(Stream baseStream, bool smask)
    {
        int columns = (int)Height;
        int rows = (int)Width;
        int bits = BitsPerComponent;
        PixelBuffer image = new PixelBuffer(columns, rows);

        for (int y = 0; y < rows; y++)
        {
            int value = 0;
            int bufBits = 0;
            for (int x = 0; x < columns; x++)
            {
                if (bufBits < bits)
                {
                    value <<= 8;
                    value |= baseStream.ReadByte();
                    bufBits += 8;
                }
                // Takes the top unread bits as the sample, and the XOR clears them from the
                // buffer, in the same way as DecodeIndexed.
                byte sample = (byte)(value >> bufBits - bits);
                value ^= sample << bufBits - bits;
                bufBits -= bits;
                Color color = smask ? Color.FromArgb(sample, 255, 255, 255) : Color.FromArgb(255, sample, sample, sample);
                image.ᜀ(x, y, color.R, color.G, color.B, color.A);
            }
        }
        return image;
    }

    /// <summary>
    /// Returns default(Color), which has all channels zero, for a null space or table, a negative
    /// index, or an index whose entry would extend past the table.
    /// </summary>
    private static Color GetPixelColor(byte[] colorTable, PDFColorSpace colorSpace, int index)
    {
        float[] rgb;
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        if (colorSpace == null || colorTable == null || index < 0)
            return default(Color);

        switch (colorSpace.ColorSpace)
        {
            case ColorSpaceType.Gray:
                // A gray table uses one byte per entry.
                if (index >= colorTable.Length)
                    return default(Color);
                rgb = colorSpace.ToRGB(new float[] { colorTable[index] });
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.RGB:
                // Three bytes per entry. The check is done in long so that a large index cannot
                // overflow; for example index 2 needs bytes 6 to 8, so the table needs at least 9
                // bytes.
                if ((long)index * 3 + 2 >= colorTable.Length)
                    return default(Color);
                rgb = colorSpace.ToRGB(new float[] { colorTable[index * 3], colorTable[index * 3 + 1], colorTable[index * 3 + 2] });
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.CMYK:
                // Four bytes per entry, checked the same way. Only this branch scales ToRGB's
                // output by 255 before the byte cast.
                if ((long)index * 4 + 3 >= colorTable.Length)
                    return default(Color);
                rgb = colorSpace.ToRGB(new float[] { colorTable[index * 4], colorTable[index * 4 + 1], colorTable[index * 4 + 2], colorTable[index * 4 + 3] });
                red = rgb[2] * 255f;
                green = rgb[1] * 255f;
                blue = rgb[0] * 255f;
                break;
        }
        return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
    }

    /// <summary>
    /// Copies the raw bytes and applies the filters in the order listed, with each step replacing
    /// newOutputStream. Unknown or empty filter names are skipped.
    /// </summary>
    public Stream GetDecodedStream()
    {
        string filterName = "";
        byte[] rawImgdata = new byte[Data.Length];
        rawImgdata = Data.ToArray();
        MemoryStream newOutputStream = new MemoryStream(rawImgdata);
        if (Filters != null && Filters.Length > 0)
        {
            for (int i = 0; i < Filters.Length; i++)
            {
                newOutputStream.Position = 0;
                filterName = Filters[i];
                if (string.IsNullOrEmpty(filterName))
                    continue;

                // The name-to-case table is static and built on first use, so every PdfImage
                // shares it.
                if (FilterLookup.ᠹ == null)
                {
                    Dictionary<string, int> lookup = new Dictionary<string, int>(15);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 0);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 1);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 2);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 3);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 4);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 5);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 6);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 7);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 8);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 9);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 10);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 11);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 12);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 13);
                    lookup.Add(LookUpTableFPInterp.b("", 0), 14);
                    FilterLookup.ᠹ = lookup;
                }

                int ax;
                if (!FilterLookup.ᠹ.TryGetValue(filterName, out ax))
                    continue;

                switch (ax)
                {
                    case 0:
                    case 1:
                        // Predictor decoding runs only for two specific image names. Any other
                        // image passes through these filters unchanged.
                        if (Name == LookUpTableFPInterp.b("", 0) || Name == LookUpTableFPInterp.b("", 0))
                        {
                            PredictorDecoder decoder = new PredictorDecoder(newOutputStream);
                            MemoryStream decoded = new MemoryStream();
                            decoder.ᜃ(decoded);
                            decoded.Position = 0;
                            newOutputStream = decoded;
                        }
                        break;
                    case 2:
                    case 3:
                        try
                        {
                            // The flag is set before the attempt, so it stays set even if decoding
                            // throws and the stream is left unchanged.
                            hasDecodedData = true;
                            byte[] encoded = new byte[newOutputStream.Length];
                            newOutputStream.Read(encoded, 0, (int)newOutputStream.Length);
                            PdfStream imageStream = mNode as PdfStream;
                            // The node's PdfStream does the decoding with the filter name and
                            // encoded bytes.
                            byte[] tempbuff = imageStream.ᜁ(encoded, filterName);
                            MemoryStream decodedStream = new MemoryStream(tempbuff);
                            decodedStream.Position = 0;
                            newOutputStream = decodedStream;
                        }
                        catch { }
                        break;
                    case 4:
                    case 5:
                        isCCITTFaxDecode = true;
                        newOutputStream.Position = 0;
                        byte[] tempData = newOutputStream.ToArray();
                        // The node itself is passed along with the data, so values stored in the
                        // node are available to the CCITT decoding.
                        byte[] tempDataOP = CCITTFaxDecode.ᜀ((PdfObject)mNode, tempData);
                        newOutputStream = new MemoryStream(tempDataOP);
                        newOutputStream.Position = 0;
                        break;
                    case 6:
                    case 7:
                        newOutputStream.Position = 0;
                        byte[] runLengthData = RunLengthDecode.ᜀ(newOutputStream.ToArray(), (PdfObject)null);
                        newOutputStream = new MemoryStream(runLengthData);
                        newOutputStream.Position = 0;
                        break;
                    case 8:
                    case 9:
                        ASCIIHexDecode aHxf = new ASCIIHexDecode();
                        byte[] decodeData = aHxf.ᜀ(newOutputStream.ToArray(), null);
                        newOutputStream = new MemoryStream(decodeData);
                        newOutputStream.Position = 0;
                        break;
                    case 10:
                    case 11:
                        // The cast requires FlateDecoder's result to be a MemoryStream; any other
                        // type throws InvalidCastException.
                        newOutputStream = (MemoryStream)new FlateDecoder().ᜁ(newOutputStream);
                        break;
                    case 12:
                    case 13:
                        newOutputStream = (MemoryStream)new LzwDecoder().ᜁ(newOutputStream);
                        break;
                    case 14:
                        bool jpxFlag = false;
                        if (Name == LookUpTableFPInterp.b("", 0))
                            jpxFlag = true;
                        byte[] JPXdata = new byte[newOutputStream.Length];
                        newOutputStream.Read(JPXdata, 0, JPXdata.Length);
                        J2kImage.FromStream(new MemoryStream(JPXdata), jpxFlag);
                        MemoryStream baseStreamJPX = new MemoryStream();
                        baseStreamJPX.Position = 0;
                        newOutputStream = baseStreamJPX;
                        break;
                    default:
                        break;
                }
            }
        }
        // Rewinds so that callers read from the start.
        newOutputStream.Position = 0;
        return newOutputStream;
    }
    #endregion

    #region GET PROPERTIES
    /// <summary>
    /// Returns an empty string when there is no node or the entry is absent. Otherwise it parses
    /// the entry with palette reading enabled.
    /// </summary>
    private string getImageName(PdfDictionary node, bool inLine)
    {
        string result = string.Empty;
        if (node != null && node.ᜆ(LookUpTableFPInterp.b("", 15)))
            return ParseColorSpaceName(node.ᜈ(LookUpTableFPInterp.b("", 15)), true);
        return result;
    }

    /// <summary>
    /// Reads the color space family and sets the row size, the PNG color type, the ICC profile and the palette.
    /// </summary>
    private string ParseColorSpaceName(PdfObject colorSpace, bool readPalette)
    {
        string result = string.Empty;
        // For a plain name, three fixed names set colorType 0, 1 or 2, and two of them also set
        // rowBytes for one or three components.
        if (colorSpace is __n7d47d6f177ecfcc035affa0d || colorSpace is __n0b43bd0adec8e0181627d842)
        {
            if (colorSpace is __n7d47d6f177ecfcc035affa0d)
                result = (colorSpace as __n7d47d6f177ecfcc035affa0d).ᜅ();
            else
                result = (colorSpace as __n0b43bd0adec8e0181627d842).ᜋ();

            if (result != null)
            {
                if (result == LookUpTableFPInterp.b("", 7))
                {
                    // One component per pixel; for example Height 100 at 8 bits gives (800 + 7) /
                    // 8 = 100 bytes.
                    rowBytes = ((int)Height * BitsPerComponent + 7) / 8;
                    colorType = 0;
                }
                else if (result == LookUpTableFPInterp.b("", 7))
                {
                    colorType = 1;
                }
                else if (result == LookUpTableFPInterp.b("", 7))
                {
                    rowBytes = ((int)Height * BitsPerComponent * 3 + 7) / 8;
                    colorType = 2;
                }
            }
            return result;
        }

        PdfArray array = null;
        // Any object that is not an array is resolved as a reference to one. If the result is not
        // an array, the empty result is returned.
        if (!(colorSpace is PdfArray))
            array = (colorSpace as PdfReference).ᜅ() as PdfArray;
        else
            array = colorSpace as PdfArray;
        if (array == null)
            return result;

        string family = string.Empty;
        if (array.ᜂ(0) is __n7d47d6f177ecfcc035affa0d)
            family = (array.ᜂ(0) as __n7d47d6f177ecfcc035affa0d).ᜅ();
        result = family;
        // If the first element is not a name object, family stays empty and none of the branches
        // below match.
        if (family == null)
            return result;

        if (family == LookUpTableFPInterp.b("", 7))
        {
            PdfStream profile = (array.ᜂ(1) as PdfReference).ᜅ() as PdfStream;
            // The profile stream's component count decides the layout: 1 means one component and
            // colorType 0, 3 means three components and colorType 2. Any other count sets neither
            // field.
            int components = (CharClassifier.ᜁ((PdfObject)profile, LookUpTableFPInterp.b("", 7)) as PdfNumber).ᜀ();
            if (components == 1)
            {
                rowBytes = (int)(Height * BitsPerComponent + 7f) / 8;
                profile.ᜅ();
                colorType = 0;
                iccProfile = profile.ᜃ();
            }
            else if (components == 3)
            {
                rowBytes = (int)(Height * BitsPerComponent * 3f + 7f) / 8;
                colorType = 2;
                profile.ᜅ();
                iccProfile = profile.ᜃ();
            }
            return (array.ᜂ(0) as __n7d47d6f177ecfcc035affa0d).ᜅ();
        }
        else if (family == LookUpTableFPInterp.b("", 7))
        {
            rowBytes = (int)(Height * BitsPerComponent + 7f) / 8;
            colorType = 0;
        }
        else if (family == LookUpTableFPInterp.b("", 7))
        {
            // The three-component family sets rowBytes and colorType only for 8 or 16 bits; for
            // example Height 100 at 8 bits gives (2400 + 7) / 8 = 300.
            if (BitsPerComponent == 8 || BitsPerComponent == 16)
            {
                rowBytes = (int)(Height * BitsPerComponent * 3f + 7f) / 8;
                colorType = 2;
            }
        }
        else if (family == LookUpTableFPInterp.b("", 7))
        {
            // The base space is parsed with readPalette false, so a nested palette family stops
            // here and does not recurse again.
            if (!readPalette)
                return result;

            if (!(array.ᜂ(1) is PdfReference))
                ParseColorSpaceName(array.ᜂ(1), false);
            else
                ParseColorSpaceName((array.ᜂ(1) as PdfReference).ᜅ(), false);

            // The base space's colorType decides whether the lookup table in the fourth element is
            // read. A base that sets neither 1 nor 2 leaves palette unset.
            if (colorType == 1)
            {
                PdfObject lookup = null;
                if (!(array.ᜂ(3) is PdfReference))
                    lookup = array.ᜂ(3);
                else
                    lookup = (array.ᜂ(3) as PdfReference).ᜅ();

                if (lookup is __n0b43bd0adec8e0181627d842)
                {
                    byte[] bytes = (lookup as __n0b43bd0adec8e0181627d842).ᜆ();
                    // String tables with a fixed prefix lose their first 10 bytes. Other strings
                    // use ᜇ.
                    if ((lookup as __n0b43bd0adec8e0181627d842).ᜋ().StartsWith(LookUpTableFPInterp.b("", 7)))
                    {
                        palette = new byte[bytes.Length - 10];
                        Array.Copy(bytes, 10, palette, 0, bytes.Length - 10);
                    }
                    else
                        palette = (lookup as __n0b43bd0adec8e0181627d842).ᜇ();
                }
                else if (lookup is PdfStream)
                {
                    (lookup as PdfStream).ᜅ();
                    palette = (lookup as PdfStream).ᜃ();
                }
                // One index per pixel; for example Height 100 at 4 bits gives (400 + 7) / 8 = 50
                // bytes.
                rowBytes = (int)(Height * BitsPerComponent + 7f) / 8;
            }

            if (colorType == 2)
            {
                PdfObject lookup = null;
                if (!(array.ᜂ(3) is PdfReference))
                    lookup = array.ᜂ(3);
                else
                    lookup = (array.ᜂ(3) as PdfReference).ᜅ();

                if (lookup is __n0b43bd0adec8e0181627d842)
                {
                    byte[] bytes = (lookup as __n0b43bd0adec8e0181627d842).ᜆ();
                    if ((lookup as __n0b43bd0adec8e0181627d842).ᜋ().StartsWith(LookUpTableFPInterp.b("", 7)))
                    {
                        palette = new byte[bytes.Length - 10];
                        Array.Copy(bytes, 10, palette, 0, bytes.Length - 10);
                    }
                    else
                        palette = (lookup as __n0b43bd0adec8e0181627d842).ᜇ();
                }
                else if (lookup is PdfStream)
                {
                    (lookup as PdfStream).ᜅ();
                    palette = (lookup as PdfStream).ᜃ();
                }
                rowBytes = (int)(Height * BitsPerComponent + 7f) / 8;
                // A three-component base is switched to colorType 3 once its table has been read.
                colorType = 3;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the name itself, or the name in the first element of an array, and an empty string
    /// for any other value or when the entry is absent.
    /// </summary>
    private string getColorSpaceName()
    {
        string result = string.Empty;
        if (mNode != null && mNode.ᜆ(LookUpTableFPInterp.b("", 13)))
        {
            if (mNode.ᜈ(LookUpTableFPInterp.b("", 13)) is __n7d47d6f177ecfcc035affa0d)
                return (mNode.ᜈ(LookUpTableFPInterp.b("", 13)) as __n7d47d6f177ecfcc035affa0d).ᜅ();
            if (mNode.ᜈ(LookUpTableFPInterp.b("", 13)) is PdfArray)
                result = ((mNode.ᜈ(LookUpTableFPInterp.b("", 13)) as PdfArray).ᜂ(0) as __n7d47d6f177ecfcc035affa0d).ᜅ();
        }
        return result;
    }

    /// <summary>
    /// A single name gives one entry, and a string gives one entry with three fixed substrings
    /// removed. An array gives one entry per element, and no entry gives an empty array.
    /// </summary>
    private string[] GetFilters()
    {
        List<string> filters = new List<string>();
        if (mNode != null && mNode.ᜆ(LookUpTableFPInterp.b("", 10)))
        {
            if (mNode.ᜈ(LookUpTableFPInterp.b("", 10)) is __n7d47d6f177ecfcc035affa0d)
            {
                string name = (mNode.ᜈ(LookUpTableFPInterp.b("", 10)) as __n7d47d6f177ecfcc035affa0d).ᜅ();
                filters.Add(name);
            }
            if (mNode.ᜈ(LookUpTableFPInterp.b("", 10)) is __n0b43bd0adec8e0181627d842)
            {
                string value = (mNode.ᜈ(LookUpTableFPInterp.b("", 10)) as __n0b43bd0adec8e0181627d842).ᜋ();
                value = value.Replace(LookUpTableFPInterp.b("", 10), "");
                value = value.Replace(LookUpTableFPInterp.b("", 10), "");
                value = value.Replace(LookUpTableFPInterp.b("", 10), "");
                filters.Add(value);
            }
            if (mNode.ᜈ(LookUpTableFPInterp.b("", 10)) is PdfArray)
            {
                PdfArray filterArray = mNode.ᜈ(LookUpTableFPInterp.b("", 10)) as PdfArray;
                for (int i = 0; i < filterArray.ᜈ(); i++)
                {
                    string name = (filterArray.ᜂ(i) as __n7d47d6f177ecfcc035affa0d).ᜅ();
                    filters.Add(name);
                }
            }
        }
        return filters.ToArray();
    }

    /// <summary>
    /// The first branch reads the number from the object returned by the reference's ᜅ. Otherwise
    /// the entry is read directly as a PdfNumber. An absent entry gives 0.
    /// </summary>
    float getWidth()
    {
        float width = 0f;
        if (mNode != null && mNode.ᜆ(LookUpTableFPInterp.b("", 3)))
        {
            PdfObject obj = mNode.ᜈ(LookUpTableFPInterp.b("", 3));
            PdfReference reference = obj as PdfReference;
            if (PdfReference.ᜀ(reference, (PdfReference)null))
            {
                PdfObject target = reference.ᜅ();
                width = (target as PdfNumber).ᜂ();
            }
            else
            {
                width = (mNode.ᜈ(LookUpTableFPInterp.b("", 3)) as PdfNumber).ᜂ();
            }
        }
        return width;
    }

    /// <summary>
    /// Works like getWidth, but reads the height entry.
    /// </summary>
    float getHeight()
    {
        float height = 0f;
        if (mNode != null && mNode.ᜆ(LookUpTableFPInterp.b("", 4)))
        {
            PdfObject obj = mNode.ᜈ(LookUpTableFPInterp.b("", 4));
            PdfReference reference = obj as PdfReference;
            if (PdfReference.ᜀ(reference, (PdfReference)null))
            {
                PdfObject target = reference.ᜅ();
                height = (target as PdfNumber).ᜂ();
            }
            else
            {
                height = (mNode.ᜈ(LookUpTableFPInterp.b("", 4)) as PdfNumber).ᜂ();
            }
        }
        return height;
    }

    /// <summary>
    /// Returns 0 when the entry is absent, so BitsPerComponent keeps looking it up again.
    /// </summary>
    int getBitsPerComponent()
    {
        int bits = 0;
        if (mNode != null && mNode.ᜆ(LookUpTableFPInterp.b("", 18)))
            bits = (mNode.ᜈ(LookUpTableFPInterp.b("", 18)) as PdfNumber).ᜀ();
        return bits;
    }
    #endregion
}
