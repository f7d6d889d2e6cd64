/*
 * Decodes a PDF image dictionary into a WPF BitmapSource. RenderImage hands the work to a static
 * ImageRenderEventHandler when one is registered. Otherwise it calls GetDecodedStream, which runs
 * a copy of the raw bytes through each name in Filters in order, then tries DecodeRawColorImage
 * and falls back to DecodeImage, which branches on ResolveColorSpaceName and may end in
 * DecodeFilteredImage. Dimensions, bit depth, filters and data are read lazily and cached in
 * fields. Colour space parsing fills rowLength, colorMode, palette, iccProfile and matteColor, and
 * GetDecodedStream sets isFlateDecoded and isCcittDecoded, so both must run before DecodeImage
 * reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;
using LanvoDex.General.Render.Function;

internal class PdfImageDecoder
{
    private ImageQualityMode imageQuality;
    private AppearanceWriter writer;
    /// <summary>
    /// Static, so one registration affects every decoder instance; when it is non-null, RenderImage
    /// returns whatever image the handler puts into the event arguments and skips all decoding
    /// here.
    /// </summary>
    private static ImageRenderEventHandler imageRender;
    /// <summary>
    /// Cache for ResolveColorSpaceName; null means not parsed yet, an empty string means the
    /// dictionary had no colour space entry. DecodeRawColorImage reads this field directly rather
    /// than through the method.
    /// </summary>
    private string resolvedColorSpace;
    /// <summary>
    /// Zero doubles as "not read yet", so ImageHeight re-reads the dictionary on every access when
    /// the entry is missing or really zero; width and bitsPerComponent work the same way.
    /// </summary>
    private float height;
    private PdfObjectDictionary imageDictionary;
    private string colorSpaceName;
    private string[] filters;
    /// <summary>
    /// Raw, still-encoded stream bytes, taken from the PdfStream buffer on first use or replaced
    /// through SetDataStream.
    /// </summary>
    private Stream dataStream;
    private bool isMasked;
    private float width;
    private byte[] iccProfile;
    /// <summary>
    /// Lookup table bytes of an indexed colour space, filled by ParseColorSpace; null while no such
    /// table was read.
    /// </summary>
    private byte[] palette;
    /// <summary>
    /// Bytes per unpadded row, set by ParseColorSpace as (width × bits × components + 7) / 8; width
    /// 10 at 1 bit with one component gives (10 + 7) / 8 = 2. It stays 0 until one of those
    /// branches runs.
    /// </summary>
    private int rowLength;
    /// <summary>
    /// Code 0 to 4 set by ParseColorSpace; PngWriter.WriteHeader receives it and DecodeIndexedImage
    /// uses it to choose the palette's base colour space. Value 2 turns into 3 once a palette was
    /// read.
    /// </summary>
    private int colorMode;
    private int bitsPerComponent;
    /// <summary>
    /// Set by GetDecodedStream when the flate case or the fax case ran; DecodeImage uses them to
    /// decide whether the stream holds bare sample rows that it can wrap itself.
    /// </summary>
    private bool isFlateDecoded;
    private bool isCcittDecoded;
    /// <summary>
    /// Cleared at the start of RenderImage and set only by CreateIndexed1Bitmap.
    /// </summary>
    private bool isRendered;
    /// <summary>
    /// Three factors read from a colour space attributes array; DecodeImage multiplies each
    /// one-byte sample by them to get red, green and blue.
    /// </summary>
    private float[] matteColor;
    /// <summary>
    /// Set together with alternateColorSpace when ParseColorSpace meets that array family
    /// (colorMode 4); DecodeIndexedImage wraps both in an AlternateColorSpace.
    /// </summary>
    private PDFFunction tintTransform;
    private PDFColorSpace alternateColorSpace;
    private bool isReady;

    internal bool canRender = true;

    /// <summary>
    /// Leaves imageDictionary and writer null; the Read helpers and the component count methods
    /// check for a null dictionary and fall back to 0, 1 or an empty value.
    /// </summary>
    public PdfImageDecoder()
    {
    }

    /// <summary>
    /// The as-cast turns any object that is not a PdfObjectDictionary into a null dictionary rather
    /// than throwing.
    /// </summary>
    public PdfImageDecoder(AppearanceWriter writer, IEnabledState imageObject)
    {
        imageDictionary = imageObject as PdfObjectDictionary;
        this.writer = writer;
    }

    internal ImageQualityMode ImageQuality
    {
        get { return imageQuality; }
    }

    internal void SetImageQuality(ImageQualityMode value)
    {
        imageQuality = value;
    }

    internal bool IsRendered
    {
        get { return isRendered; }
    }

    internal void SetIsRendered(bool value)
    {
        isRendered = value;
    }

    /// <summary>
    /// Handlers are combined into one static multicast delegate, so every decoder in the process is
    /// affected until RemoveImageRender takes the handler out again.
    /// </summary>
    internal static void AddImageRender(ImageRenderEventHandler handler)
    {
        imageRender += handler;
    }

    internal static void RemoveImageRender(ImageRenderEventHandler handler)
    {
        imageRender -= handler;
    }

    /// <summary>
    /// Read on first access through ReadHeight; most callers truncate it to int, so 99.6 becomes 99
    /// pixels.
    /// </summary>
    internal float ImageHeight
    {
        get
        {
            if (height == 0f)
            {
                height = ReadHeight();
            }
            return height;
        }
    }

    /// <summary>
    /// Gets the colour space name, following one level of resource lookup. The first call parses
    /// the image dictionary's own entry and caches it. A result starting with '/' is taken as the
    /// name of a resource entry: it is looked up first in writer.ParentResources, then in
    /// writer.Resources, and the entry found there is parsed in place of the name. Every parse also
    /// updates rowLength, colorMode and the other colour fields.
    /// </summary>
    internal string ResolveColorSpaceName()
    {
        if (resolvedColorSpace == null)
        {
            resolvedColorSpace = GetColorSpaceName(imageDictionary, true);
        }
        // Empty names, and names already resolved to something without a leading slash, go back
        // unchanged; only slash names are looked up as resources.
        if (string.IsNullOrEmpty(resolvedColorSpace) || resolvedColorSpace[0] != '/')
        {
            return resolvedColorSpace;
        }
        // ParentResources takes priority: once it holds a dictionary under this key,
        // writer.Resources is not consulted even when the name is missing there, and the slash
        // name is returned as it is.
        if (writer.ParentResources != null
            && writer.ParentResources.ContainsKey(PdfNamedAction.DecryptString("", 18))
            && writer.ParentResources.GetItem(PdfNamedAction.DecryptString("", 18)) is PdfObjectDictionary)
        {
            PdfObjectDictionary parentColorSpaces = writer.ParentResources.GetItem(PdfNamedAction.DecryptString("", 18)) as PdfObjectDictionary;
            // Resource keys are stored without the slash, so "/CS0" is looked up as "CS0".
            if (parentColorSpaces.ContainsName(resolvedColorSpace.TrimStart(new char[] { '/' })))
            {
                // Wrapping the resource value in a temporary dictionary under the key
                // GetColorSpaceName looks for lets it be parsed exactly as if it sat in the image
                // dictionary; the result replaces the cached slash name.
                PdfObjectDictionary entry = new PdfObjectDictionary();
                entry.GetEntries().Add(new PdfName(PdfNamedAction.DecryptString("", 18)), parentColorSpaces.GetItem(resolvedColorSpace.TrimStart(new char[] { '/' })));
                resolvedColorSpace = GetColorSpaceName(entry, true);
            }
            return resolvedColorSpace;
        }
        // Without resources, or without that entry, the slash name stays unresolved and is what
        // callers compare against.
        if (writer.Resources == null || !writer.Resources.ContainsKey(PdfNamedAction.DecryptString("", 18)))
        {
            return resolvedColorSpace;
        }
        PdfObjectDictionary colorSpaces = null;
        // The colour space subdictionary may be stored directly or behind an indirect reference;
        // any other type leaves colorSpaces null and the name unresolved.
        if (writer.Resources.GetItem(PdfNamedAction.DecryptString("", 18)) is PdfObjectDictionary)
        {
            colorSpaces = writer.Resources.GetItem(PdfNamedAction.DecryptString("", 18)) as PdfObjectDictionary;
        }
        else if (writer.Resources.GetItem(PdfNamedAction.DecryptString("", 18)) is IndirectObjectEntry)
        {
            colorSpaces = (writer.Resources.GetItem(PdfNamedAction.DecryptString("", 18)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        if (colorSpaces != null && colorSpaces.ContainsName(resolvedColorSpace.TrimStart(new char[] { '/' })))
        {
            PdfObjectDictionary entry = new PdfObjectDictionary();
            entry.GetEntries().Add(new PdfName(PdfNamedAction.DecryptString("", 18)), colorSpaces.GetItem(resolvedColorSpace.TrimStart(new char[] { '/' })));
            resolvedColorSpace = GetColorSpaceName(entry, true);
        }
        return resolvedColorSpace;
    }

    /// <summary>
    /// Read once via ReadBitsPerComponent; 0 means the entry is missing and makes every later
    /// access read the dictionary again.
    /// </summary>
    internal int BitsPerComponent
    {
        get
        {
            if (bitsPerComponent == 0)
            {
                bitsPerComponent = ReadBitsPerComponent();
            }
            return bitsPerComponent;
        }
    }

    /// <summary>
    /// Reads a number two levels down: a dictionary stored in the image dictionary, directly or
    /// behind an indirect reference, then a number inside it under the same decrypted key.
    /// ApplyPredictor uses it as its column count. Returns 1 when the image dictionary, the
    /// subdictionary or the inner entry is missing; an inner value that is not a PdfNumber makes
    /// the as-cast null and IntValue throws.
    /// </summary>
    internal int ResolveComponentCount()
    {
        PdfObjectDictionary parameters = null;
        if (imageDictionary == null)
        {
            return 1;
        }
        if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) is IndirectObjectEntry)
        {
            parameters = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        else if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) is PdfObjectDictionary)
        {
            parameters = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as PdfObjectDictionary;
        }
        if (parameters == null || !parameters.ContainsName(PdfNamedAction.DecryptString("", 16)))
        {
            return 1;
        }
        return (parameters.GetItem(PdfNamedAction.DecryptString("", 16)) as PdfNumber).IntValue;
    }

    /// <summary>
    /// Same two-level lookup as ResolveComponentCount under another decrypted key; ApplyPredictor
    /// uses the result as the number of components per sample, with 1 as the fallback.
    /// </summary>
    internal int ComponentCountOrDefault()
    {
        PdfObjectDictionary parameters = null;
        if (imageDictionary == null)
        {
            return 1;
        }
        if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 13)) is IndirectObjectEntry)
        {
            parameters = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 13)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        else if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 13)) is PdfObjectDictionary)
        {
            parameters = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfObjectDictionary;
        }
        if (parameters == null || !parameters.ContainsName(PdfNamedAction.DecryptString("", 13)))
        {
            return 1;
        }
        return (parameters.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfNumber).IntValue;
    }

    /// <summary>
    /// Cached from ReadNameEntry, which returns an empty string instead of null, so the lookup runs
    /// only once even when the entry is absent. DecodeFilteredImage compares this value to pick its
    /// last-resort decoder.
    /// </summary>
    internal string ColorSpaceName
    {
        get
        {
            if (colorSpaceName == null)
            {
                colorSpaceName = ReadNameEntry();
            }
            return colorSpaceName;
        }
    }

    internal void SetColorSpaceName(string value)
    {
        colorSpaceName = value;
    }

    /// <summary>
    /// ReadFilters always returns an array, possibly empty, so after the first access the field is
    /// not null and the dictionary is not read again unless SetFilters puts null back.
    /// </summary>
    internal string[] Filters
    {
        get
        {
            if (filters == null)
            {
                filters = ReadFilters();
            }
            return filters;
        }
    }

    internal void SetFilters(string[] value)
    {
        filters = value;
    }

    /// <summary>
    /// The dictionary must be a PdfStream; otherwise the as-cast yields null and reading Buffer
    /// throws. The same MemoryStream instance is returned each time, so moving its Position affects
    /// every holder; GetDecodedStream copies it with ToArray, which ignores the position.
    /// </summary>
    public MemoryStream GetDataStream()
    {
        if (dataStream == null)
        {
            dataStream = (imageDictionary as PdfStream).Buffer;
        }
        return (MemoryStream)dataStream;
    }

    /// <summary>
    /// DecodeFilteredImage uses this to swap the JBIG2 data for a JPEG re-encoding of the decoded
    /// segment, so the next GetDecodedStream call on this instance starts from the new bytes.
    /// </summary>
    public void SetDataStream(MemoryStream value)
    {
        dataStream = value;
    }

    internal float ImageWidth
    {
        get
        {
            if (width == 0f)
            {
                width = ReadWidth();
            }
            return width;
        }
    }

    /// <summary>
    /// Returns the entry stored under selector 14, with one indirect reference followed, or null
    /// when it is missing. Callers treat a PdfStream result as a soft mask image and a six-item
    /// PdfArray2 as colour key ranges. Every call repeats the dictionary lookup.
    /// </summary>
    internal IEnabledState ResolveImageObject()
    {
        PdfObjectDictionary dictionary = imageDictionary;
        IEnabledState entry = null;
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) != null)
        {
            entry = dictionary.GetItem(PdfNamedAction.DecryptString("", 14));
        }
        if (entry != null && entry is IndirectObjectEntry)
        {
            return (entry as IndirectObjectEntry).GetOrCreateObject();
        }
        return entry;
    }

    /// <summary>
    /// Sets isMasked when the entry is an enabled PdfActionState or a PdfString whose text equals a
    /// decrypted value. The flag is never cleared, so once true it stays true for the life of the
    /// instance.
    /// </summary>
    internal bool ResolveIsMasked()
    {
        PdfObjectDictionary dictionary = imageDictionary;
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) != null)
        {
            if (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) is PdfActionState
                && (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) as PdfActionState).Enabled)
            {
                isMasked = true;
            }
            if (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) is PdfString
                && (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) as PdfString).GetText() == PdfNamedAction.DecryptString("", 5))
            {
                isMasked = true;
            }
        }
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) != null)
        {
            if (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) is PdfActionState
                && (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) as PdfActionState).Enabled)
            {
                isMasked = true;
            }
            if (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) is PdfString
                && (dictionary.GetItem(PdfNamedAction.DecryptString("", 5)) as PdfString).GetText() == PdfNamedAction.DecryptString("", 5))
            {
                isMasked = true;
            }
        }
        return isMasked;
    }

    internal bool IsReady
    {
        get { return isReady; }
    }

    internal void SetIsReady(bool value)
    {
        isReady = value;
    }

    /// <summary>
    /// Decodes as a normal image, not as a mask.
    /// </summary>
    public BitmapSource RenderBitmap()
    {
        return RenderImage(false);
    }

    /// <summary>
    /// Entry point for decoding. Any exception thrown below is caught and turned into a null
    /// result, so callers must handle null rather than an exception. asMask only reaches
    /// DecodeImage; the raw colour path ignores it.
    /// </summary>
    public BitmapSource RenderImage(bool asMask)
    {
        Stream stream = null;
        BitmapSource result;
        try
        {
            // Reset so that IsRendered afterwards reports only what this call did.
            isRendered = false;
            ImageRenderEventArgs args = new ImageRenderEventArgs(this);
            // A registered handler replaces the whole decoder: its image stream is loaded as a
            // bitmap, and neither filters nor opacity are applied.
            if (imageRender != null)
            {
                imageRender.Invoke(null, args);
                return MatrixHelper.LoadBitmap(args.ImageStream);
            }
            // Must run before DecodeImage because it sets isFlateDecoded and isCcittDecoded, and
            // its filter cases can trigger colour space parsing, which fills rowLength, colorMode
            // and the palette.
            stream = GetDecodedStream();
            stream.Position = 0L;
            // Tried first because a stream of exactly three or four bytes per pixel is painted
            // directly; otherwise it returns null before reading anything, so the position is
            // still 0 for DecodeImage.
            BitmapSource bitmap = DecodeRawColorImage(stream);
            if (bitmap == null)
            {
                bitmap = DecodeImage(stream, asMask);
            }
            // The stroke colour's alpha becomes the image opacity: A = 128 gives 128 / 255 ≈
            // 0.502. Opacity 1 and opacity 0 both leave the bitmap untouched, so only partial
            // values call ApplyOpacity.
            Color strokeColor = writer.StrokeColor;
            float opacity = strokeColor.A / 255f;
            if (opacity != 0f && opacity != 1f)
            {
                bitmap = MatrixHelper.ApplyOpacity(bitmap, opacity);
            }
            if (stream != null)
            {
                stream.Close();
            }
            result = bitmap;
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Chooses a decoder by the resolved colour space name. Each branch either returns a finished
    /// bitmap or leaves bitmap null, in which case DecodeFilteredImage is tried; a masked image is
    /// then recoloured by AdjustMaskedBitmap. A null name skips straight to that fallback.
    /// </summary>
    private BitmapSource DecodeImage(Stream stream, bool asMask)
    {
        BitmapSource bitmap = null;
        string name = ResolveColorSpaceName();
        if (name != null)
        {
            if (name == PdfNamedAction.DecryptString("", 18))
            {
                // Fires only when the stream holds exactly one byte per pixel; any other length
                // falls through to DecodeFilteredImage. matteColor must already hold three values
                // from ParseColorSpace.
                if (stream.Length == (int)ImageWidth * (int)ImageHeight)
                {
                    byte[] data = new byte[stream.Length];
                    stream.Read(data, 0, data.Length);
                    ImageCanvas canvas = new ImageCanvas((int)ImageWidth, (int)ImageHeight);
                    int index = 0;
                    for (int y = 0; y < ImageHeight; y++)
                    {
                        for (int x = 0; x < ImageWidth; x++)
                        {
                            // Each sample byte scales the three matte factors: factors (1, 0.5, 0)
                            // and a byte of 200 give red 200, green 100, blue 0, always opaque.
                            // index runs across rows without padding, matching the width × height
                            // length checked above.
                            canvas.SetPixel(x, y, (byte)(matteColor[0] * data[index]), (byte)(matteColor[1] * data[index]), (byte)(matteColor[2] * data[index]), (byte)255);
                            index++;
                        }
                    }
                    bitmap = canvas.ToBitmapSource();
                    canvas.Release();
                    return bitmap;
                }
            }
            else if (name == PdfNamedAction.DecryptString("", 18) || name == PdfNamedAction.DecryptString("", 18))
            {
                // Palette expansion is only used for flate output with a palette; any other data
                // is treated as a complete encoded image file and loaded as such.
                if (isFlateDecoded && palette != null)
                {
                    byte[] data = new byte[stream.Length];
                    stream.Position = 0L;
                    stream.Read(data, 0, data.Length);
                    return DecodeIndexedImage((int)ImageWidth, (int)ImageHeight, BitsPerComponent, data, palette, colorMode);
                }
                bitmap = MatrixHelper.LoadBitmap(stream);
            }
            else if (name == PdfNamedAction.DecryptString("", 18))
            {
                // Flate or fax output holding a whole number of rows is wrapped in a PNG built
                // from the bare rows: width 100, 8 bits and three components give rowLength 300,
                // so 30 000 bytes pass as 100 rows. rowLength comes only from ParseColorSpace;
                // while it is still 0 the modulo throws and RenderImage returns null.
                if ((isFlateDecoded || isCcittDecoded) && stream.Length % rowLength == 0L)
                {
                    byte[] data = new byte[stream.Length];
                    stream.Position = 0L;
                    stream.Read(data, 0, data.Length);
                    MemoryStream pngStream = new MemoryStream();
                    PngWriter pngWriter = new PngWriter(pngStream);
                    pngWriter.WriteHeader((int)ImageWidth, (int)ImageHeight, BitsPerComponent, colorMode);
                    if (iccProfile != null)
                    {
                        pngWriter.WriteIccProfile(iccProfile);
                    }
                    if (palette != null)
                    {
                        pngWriter.WritePalette(palette);
                    }
                    pngWriter.WriteCompressData(data, rowLength);
                    pngWriter.WriteEnd();
                    pngStream.Position = 0L;
                    bitmap = MatrixHelper.LoadBitmap(pngStream);
                }
                else
                {
                    bitmap = MatrixHelper.LoadBitmap(stream);
                }
                // A soft mask stream is decoded by a separate decoder built on that stream and
                // sharing this writer, as an alpha image; if ApplyMask returns null the unmasked
                // bitmap goes on to the steps below.
                if (ResolveImageObject() != null && ResolveImageObject() is PdfStream)
                {
                    PdfImageDecoder maskDecoder = new PdfImageDecoder(writer, ResolveImageObject());
                    string[] maskFilters = maskDecoder.Filters;
                    BitmapSource maskedBitmap;
                    // A single filter whose name contains the decrypted substring sends the mask
                    // through DecodeBitPacked, which needs bytes GDI+ can open as an image file;
                    // otherwise its bare samples go through DecodeBitmapImage.
                    if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.DecryptString("", 18)) >= 0)
                    {
                        maskedBitmap = MatrixHelper.ApplyMask(bitmap, maskDecoder.DecodeBitPacked(maskDecoder.GetDecodedStream(), true));
                    }
                    else
                    {
                        maskedBitmap = MatrixHelper.ApplyMask(bitmap, maskDecoder.DecodeBitmapImage(maskDecoder.GetDecodedStream(), true));
                    }
                    if (maskedBitmap != null)
                    {
                        return maskedBitmap;
                    }
                }
            }
        }
        // Reached with bitmap null for unmatched or empty names, for the one-byte branch with
        // another length, and for a null name.
        if (bitmap == null)
        {
            bitmap = DecodeFilteredImage(stream);
        }
        // Checked after decoding, so stencil images are recoloured whichever path produced them.
        if (ResolveIsMasked())
        {
            bitmap = AdjustMaskedBitmap(bitmap);
        }
        return bitmap;
    }

    /// <summary>
    /// Recolours a decoded stencil image. Indexed bitmaps get a palette built from ScaleToGray, and
    /// 32-bit BGRA bitmaps are rewritten pixel by pixel. Other formats, and a null source, come
    /// back unchanged.
    /// </summary>
    private BitmapSource AdjustMaskedBitmap(BitmapSource source)
    {
        BitmapSource result = source;
        if (source == null)
        {
            return result;
        }
        // Only indexed formats carry a palette to replace; the destination keeps the source
        // format.
        if (source.Format.Equals(PixelFormats.Indexed1) || source.Format.Equals(PixelFormats.Indexed4) || source.Format.Equals(PixelFormats.Indexed8))
        {
            FormatConvertedBitmap converted = new FormatConvertedBitmap();
            converted.BeginInit();
            converted.Source = source;
            converted.DestinationFormat = source.Format;
            BitmapPalette sourcePalette = source.Palette;
            List<Color> colors = new List<Color>();
            // The new palette gets one ScaleToGray entry when the first source entry has red 0,
            // and a second when the next one does too. With a palette of one colour or none, the
            // converter is dropped and the source is returned.
            if (sourcePalette.Colors.Count > 1)
            {
                if (sourcePalette.Colors[0].R == 0)
                {
                    colors.Add(ScaleToGray(1d));
                    if (sourcePalette.Colors[1].R == 0)
                    {
                        colors.Add(ScaleToGray(1d));
                    }
                }
                converted.DestinationPalette = new BitmapPalette(colors);
                converted.EndInit();
                result = converted;
            }
        }
        if (source.Format == PixelFormats.Bgra32 || source.Format == PixelFormats.Pbgra32)
        {
            PixelFormat format = source.Format;
            // BGRA rows take 4 bytes per pixel, so stride is 4 × width and the rounding to a
            // multiple of four never changes it; width 3 gives 12.
            int stride = format.BitsPerPixel / 8 * source.PixelWidth;
            stride = stride % 4 != 0 ? stride + 4 - stride % 4 : stride;
            byte[] pixels = MatrixHelper.GetPixels(source, true);
            Color gray = ScaleToGray(1d);
            for (int y = 0; y < ImageHeight; y++)
            {
                for (int x = 0; x < ImageWidth; x++)
                {
                    // The first byte of each BGRA pixel is blue: a non-zero value clears the pixel
                    // to transparent, and a blue of 0 paints the ScaleToGray colour fully opaque.
                    // The loops use ImageWidth and ImageHeight, so the bitmap must have the
                    // dictionary's dimensions.
                    if (pixels[y * stride + 4 * x] != 0)
                    {
                        pixels[y * stride + 4 * x] = 0;
                        pixels[y * stride + 4 * x + 1] = 0;
                        pixels[y * stride + 4 * x + 2] = 0;
                        pixels[y * stride + 4 * x + 3] = 0;
                    }
                    else
                    {
                        // Written in B, G, R, A order to match Bgra32.
                        pixels[y * stride + 4 * x] = gray.B;
                        pixels[y * stride + 4 * x + 1] = gray.G;
                        pixels[y * stride + 4 * x + 2] = gray.R;
                        pixels[y * stride + 4 * x + 3] = 255;
                    }
                }
            }
            // The rebuilt buffer is always Bgra32, even when the source was Pbgra32.
            result = BitmapSource.Create((int)ImageWidth, (int)ImageHeight, 96d, 96d, PixelFormats.Bgra32, null, pixels, stride);
        }
        return result;
    }

    /// <summary>
    /// Fallback used when DecodeImage's branches produced nothing. It tries, in order: the 1-bit
    /// painters for bilevel or masked images, the raw colour painter, a generic image load with
    /// optional inversion and soft mask, and last a branch chosen by ColorSpaceName whose JBIG2
    /// path only replaces the data stream.
    /// </summary>
    private BitmapSource DecodeFilteredImage(Stream stream)
    {
        BitmapSource bitmap;
        // One-bit images with no soft mask or colour key entry, and every masked image, are
        // unpacked bit by bit; width and height come straight from ReadWidth and ReadHeight here,
        // not from the cached properties.
        if ((BitsPerComponent == 1 && ResolveImageObject() == null) || ResolveIsMasked())
        {
            byte[] data = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(data, 0, data.Length);
            // CreateIndexed1Bitmap demands rows padded to whole bytes; DecodeBilevelImage, with
            // its looser length check, is the second attempt.
            BitmapSource indexed = CreateIndexed1Bitmap(imageDictionary, (int)ReadWidth(), (int)ReadHeight(), data);
            if (indexed != null)
            {
                return indexed;
            }
            bitmap = DecodeBilevelImage((int)ReadWidth(), (int)ReadHeight(), data);
            if (bitmap != null)
            {
                return bitmap;
            }
        }
        // Rewound because the bit painters read the stream to its end.
        stream.Position = 0L;
        bitmap = DecodeRawColorImage(stream);
        if (bitmap == null)
        {
            bool invert = false;
            // A Decode array whose first number is 1 marks an inverted 1-bit image, so white and
            // black are swapped when the data is loaded as an image file.
            if (BitsPerComponent == 1 && imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 1)))
            {
                PdfArray2 decode = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArray2;
                // Only the first item is checked: [1 0] inverts and [0 1] does not; an array with
                // a single item is ignored, and a first item that is not a number makes the
                // as-cast null and throws.
                if (decode != null && decode.ItemCount > 1 && (decode.GetItem(0) as PdfNumber).IntValue == 1)
                {
                    invert = true;
                }
            }
            // Treats the decoded bytes as a complete image file; if that yields nothing, control
            // goes on to the branch below.
            bitmap = MatrixHelper.LoadBitmap(stream, invert);
            // Same soft mask handling as in DecodeImage.
            if (ResolveImageObject() != null && ResolveImageObject() is PdfStream)
            {
                PdfImageDecoder maskDecoder = new PdfImageDecoder(writer, ResolveImageObject());
                string[] maskFilters = maskDecoder.Filters;
                BitmapSource maskedBitmap;
                if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.DecryptString("", 1)) >= 0)
                {
                    maskedBitmap = MatrixHelper.ApplyMask(bitmap, maskDecoder.DecodeBitPacked(maskDecoder.GetDecodedStream(), true));
                }
                else
                {
                    maskedBitmap = MatrixHelper.ApplyMask(bitmap, maskDecoder.DecodeBitmapImage(maskDecoder.GetDecodedStream(), true));
                }
                if (maskedBitmap != null)
                {
                    return maskedBitmap;
                }
            }
            if (bitmap != null)
            {
                return bitmap;
            }
        }
        // Last resort, reached only while bitmap is still null and the resolved name matches;
        // which decoder runs is chosen by ColorSpaceName.
        if (ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 1) && bitmap == null)
        {
            string filterName = ColorSpaceName;
            if (filterName != null)
            {
                if (filterName == PdfNamedAction.DecryptString("", 1))
                {
                    stream.Position = 0L;
                    // Unpacks the samples with DecodeBitmapImage, encodes the canvas through
                    // ToStream and loads that as a bitmap.
                    bitmap = MatrixHelper.LoadBitmap((Stream)DecodeBitmapImage(stream, false).ToStream());
                }
                else if (filterName == PdfNamedAction.DecryptString("", 1))
                {
                    // Decodes the undecoded data stream with optional global segments and
                    // re-encodes document segment 0 as JPEG into the data stream. bitmap itself
                    // stays null, so this call returns null; the new data only matters to a later
                    // decode on this instance.
                    MemoryStream data = GetDataStream();
                    Jbig2Decoder decoder = new Jbig2Decoder();
                    MemoryStream globals = new MemoryStream();
                    // Decode parameters may be a dictionary or an array; for an array only the
                    // first item is read, and it must be a dictionary or the following
                    // ContainsName call throws.
                    if (imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 1)))
                    {
                        PdfObjectDictionary parameters = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfObjectDictionary;
                        if (parameters != null)
                        {
                            if (parameters.ContainsName(PdfNamedAction.DecryptString("", 1)))
                            {
                                globals = ((parameters.GetItem(PdfNamedAction.DecryptString("", 1)) as IndirectObjectEntry).GetOrCreateObject() as PdfStream).Buffer;
                            }
                        }
                        else
                        {
                            string globalsFilter = "";
                            PdfArray2 parameterArray = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArray2;
                            parameters = parameterArray.GetItem(0) as PdfObjectDictionary;
                            if (parameters.ContainsName(PdfNamedAction.DecryptString("", 1)))
                            {
                                PdfObjectDictionary globalsDictionary = (parameters.GetItem(PdfNamedAction.DecryptString("", 1)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                                if (globalsDictionary != null && globalsDictionary.ContainsName(PdfNamedAction.DecryptString("", 1)))
                                {
                                    globalsFilter = (globalsDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfName).Encoded.ToString();
                                }
                                globals = ((parameters.GetItem(PdfNamedAction.DecryptString("", 1)) as IndirectObjectEntry).GetOrCreateObject() as PdfStream).Buffer;
                                // When the globals stream's filter matches, its first two bytes,
                                // the zlib header, are skipped because DeflateStream reads raw
                                // deflate data; the rest is inflated in 4096-byte chunks.
                                if (globalsFilter == PdfNamedAction.DecryptString("", 1))
                                {
                                    globals.Position = 0L;
                                    globals.ReadByte();
                                    globals.ReadByte();
                                    DeflateStream inflater = new DeflateStream(globals, CompressionMode.Decompress, true);
                                    byte[] buffer = new byte[4096];
                                    MemoryStream inflated = new MemoryStream();
                                    int count;
                                    while ((count = inflater.Read(buffer, 0, 4096)) > 0)
                                    {
                                        inflated.Write(buffer, 0, count);
                                    }
                                    globals = inflated;
                                }
                            }
                        }
                        // GetBuffer returns the whole internal buffer including unused capacity,
                        // so Capacity is trimmed to Length first to hand the decoder exactly the
                        // stream's bytes.
                        if (globals.Length > 0L)
                        {
                            globals.Capacity = (int)globals.Length;
                            decoder.StreamData(globals.GetBuffer());
                        }
                    }
                    decoder.Load(data.GetBuffer());
                    ByteImage segment = decoder.GetDocumentSegment(0);
                    // The decoded segment's bytes are copied row by row into a GDI+ 1-bit indexed
                    // bitmap.
                    byte[] pixels = segment.ToBytes(true);
                    System.Drawing.Bitmap bilevel = new System.Drawing.Bitmap((int)ImageWidth, (int)ImageHeight, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                    System.Drawing.Imaging.BitmapData bitmapData = bilevel.LockBits(new System.Drawing.Rectangle(0, 0, (int)ImageWidth, (int)ImageHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, bilevel.PixelFormat);
                    int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bilevel.PixelFormat);
                    int bytesPerPixel = bitsPerPixel / 8;
                    // For Format1bppIndexed GetPixelFormatSize is 1, so bytesPerPixel is 0 and
                    // only the branch below applies: rowBytes is the width rounded up to whole
                    // bytes, width 13 giving 1 + 1 = 2.
                    int rowBytes = bytesPerPixel * (int)ImageWidth;
                    if (bytesPerPixel == 3)
                    {
                        rowBytes = bytesPerPixel * (int)ImageWidth;
                    }
                    else if (bytesPerPixel == 0)
                    {
                        rowBytes = (int)ImageWidth * bitsPerPixel / 8;
                        if ((int)ImageWidth * bitsPerPixel % 8 != 0)
                        {
                            rowBytes++;
                        }
                    }
                    else if (bytesPerPixel == 1)
                    {
                        rowBytes = bilevel.Width;
                    }
                    int offset = 0;
                    long address = bitmapData.Scan0.ToInt64();
                    // The source offset advances by the tight rowBytes while the destination
                    // advances by Stride, because GDI+ pads each locked row to a multiple of four
                    // bytes.
                    for (int row = 0; row < ImageHeight; row++)
                    {
                        Marshal.Copy(pixels, offset, new IntPtr(address), rowBytes);
                        offset += rowBytes;
                        address += bitmapData.Stride;
                    }
                    // The bits must be unlocked before the bitmap can be saved.
                    bilevel.UnlockBits(bitmapData);
                    MemoryStream jpegStream = new MemoryStream();
                    bilevel.Save(jpegStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    jpegStream.Position = 0L;
                    // The JPEG replaces the raw data, and GetDataStream is rewound so the next
                    // reader starts at byte 0.
                    SetDataStream(jpegStream);
                    GetDataStream().Position = 0L;
                }
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Paints streams holding exactly three or four bytes per pixel with no row padding; any other
    /// length returns null without reading. A soft mask stream supplies alpha per pixel; without
    /// one, a six-number colour key array gives alpha through MatrixHelper.GetAlpha.
    /// </summary>
    private BitmapSource DecodeRawColorImage(Stream stream)
    {
        BitmapCanvas mask = null;
        int imageWidth = (int)ImageWidth;
        int imageHeight = (int)ImageHeight;
        byte[] colorKey = null;
        if (stream.Length != imageWidth * imageHeight * 3 && stream.Length != imageWidth * imageHeight * 4)
        {
            return null;
        }
        int bytesPerPixel = 3;
        // A four-byte match sets bytesPerPixel to Length / (width × height), which is 4; a 10 × 10
        // image needs exactly 300 or 400 bytes to get here.
        if (stream.Length == imageWidth * imageHeight * 4)
        {
            bytesPerPixel = (int)(stream.Length / (imageWidth * imageHeight));
        }
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        // Colour key values are truncated to bytes; arrays of any other length are ignored.
        if (ResolveImageObject() != null && ResolveImageObject() is PdfArray2)
        {
            PdfArray2 range = ResolveImageObject() as PdfArray2;
            if (range.ItemCount == 6)
            {
                colorKey = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    colorKey[i] = (byte)(range.GetItem(i) as PdfNumber).IntValue;
                }
            }
        }
        // The mask is decoded by its own decoder, so its size and bit depth come from the mask
        // dictionary; GetPixel below expects it to cover every pixel of this image.
        if (ResolveImageObject() != null && ResolveImageObject() is PdfStream)
        {
            PdfImageDecoder maskDecoder = new PdfImageDecoder(writer, ResolveImageObject());
            string[] maskFilters = maskDecoder.Filters;
            if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.DecryptString("", 15)) >= 0)
            {
                mask = maskDecoder.DecodeBitPacked(maskDecoder.GetDecodedStream(), true);
            }
            else
            {
                mask = maskDecoder.DecodeBitmapImage(maskDecoder.GetDecodedStream(), true);
            }
        }
        ImageCanvas canvas = new ImageCanvas(imageWidth, imageHeight);
        // 0xFF000000, the alpha byte of an ARGB value; its complement strips alpha from the image
        // colour before the mask's alpha is merged in.
        uint alphaMask = 4278190080u;
        int offset = 0;
        for (int y = 0; y < imageHeight; y++)
        {
            for (int x = 0; x < imageWidth; x++)
            {
                byte red = data[offset];
                byte green = data[offset + 1];
                byte blue = data[offset + 2];
                if (mask != null)
                {
                    int rgb = MatrixHelper.ToArgb(Color.FromArgb(255, red, green, blue));
                    System.Drawing.Color maskPixel = mask.GetPixel(x, y);
                    int maskArgb = maskPixel.ToArgb();
                    // Keeps the alpha byte of the mask pixel and the RGB bytes of the image pixel:
                    // mask 0x80FFFFFF and image 0xFF102030 combine to 0x80102030.
                    long combined = (uint)maskArgb & -16777216L | (uint)(rgb & (int)~alphaMask);
                    Color color = MatrixHelper.FromArgb((int)combined);
                    canvas.SetPixel(x, y, color.R, color.G, color.B, color.A);
                }
                else
                {
                    // Colour key alpha comes from the first three bytes only, so for four-byte
                    // samples it ignores the fourth.
                    byte alpha = MatrixHelper.GetAlpha(red, green, blue, colorKey);
                    if (bytesPerPixel != 4)
                    {
                        // Three-byte samples are passed on unchanged.
                        canvas.SetPixel(x, y, red, green, blue, alpha, bytesPerPixel);
                    }
                    else if (resolvedColorSpace == PdfNamedAction.DecryptString("", 15))
                    {
                        // Four-byte samples whose cached colour space name matches: each channel
                        // is 255 minus the sample minus the fourth byte, floored at 0, so 100 and
                        // 50 give 105. resolvedColorSpace is read directly, so if the name was
                        // never resolved the inversion below runs instead.
                        byte black = data[offset + 3];
                        canvas.SetPixel(x, y, (byte)Math.Max(255 - red - black, 0), (byte)Math.Max(255 - green - black, 0), (byte)Math.Max(255 - blue - black, 0), alpha, bytesPerPixel);
                    }
                    else
                    {
                        // Other four-byte samples are inverted and their fourth byte is ignored:
                        // 55 becomes 200.
                        canvas.SetPixel(x, y, (byte)(255 - red), (byte)(255 - green), (byte)(255 - blue), alpha, bytesPerPixel);
                    }
                }
                // Steps over the whole sample, so in four-byte streams only the branch above uses
                // the fourth byte.
                offset += bytesPerPixel;
            }
        }
        return canvas.ToBitmapSource();
    }

    /// <summary>
    /// Expands packed palette indices into colours. Each row starts on a fresh byte, and indices
    /// are read most significant bits first. A mode outside 0 to 4 leaves baseSpace null, and
    /// GetPaletteColor then returns transparent black.
    /// </summary>
    private BitmapSource DecodeIndexedImage(int imageWidth, int imageHeight, int bitsPerSample, byte[] data, byte[] lookup, int mode)
    {
        ImageCanvas canvas = new ImageCanvas(imageWidth, imageHeight);
        bool hasColorKey = false;
        PdfArray2 colorKey = null;
        if (imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 8)))
        {
            hasColorKey = true;
            colorKey = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfArray2;
        }
        PDFColorSpace baseSpace = null;
        // Modes 0 and 1 and the pair 2/3 each get a named device space; mode 4 gets the alternate
        // space and tint transform stored by ParseColorSpace.
        switch (mode)
        {
            case 0:
                baseSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 8));
                break;
            case 1:
                baseSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 8));
                break;
            case 2:
            case 3:
                baseSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 8));
                break;
            case 4:
                baseSpace = new AlternateColorSpace(alternateColorSpace, tintTransform);
                break;
        }
        int index = 0;
        for (int y = 0; y < imageHeight; y++)
        {
            int buffer = 0;
            int bits = 0;
            for (int x = 0; x < imageWidth; x++)
            {
                // One byte is loaded whenever fewer bits than one index remain, which covers
                // depths up to 8; with 4 bits the byte 0xA7 yields 0xA and then 0x7.
                if (bits < bitsPerSample)
                {
                    buffer <<= 8;
                    buffer |= data[index++];
                    bits += 8;
                }
                // The index sits in the top bitsPerSample of the buffered bits; XOR then removes
                // exactly those bits, leaving the rest for the next pixel.
                int value = buffer >> bits - bitsPerSample;
                buffer ^= value << bits - bitsPerSample;
                bits -= bitsPerSample;
                Color color = default(Color);
                // With a colour key array, an index inside the pair of bounds at (index − 1) × 2
                // keeps default(Color), transparent black. Everything else, including positions
                // past the end of the key array, is looked up in the palette.
                if (!hasColorKey
                    || colorKey == null
                    || index > colorKey.ItemCount / 2
                    || !(value >= (colorKey.GetItem((index - 1) * 2) as PdfNumber).FloatValue)
                    || value > (colorKey.GetItem((index - 1) * 2 + 1) as PdfNumber).FloatValue)
                {
                    color = GetPaletteColor(lookup, baseSpace, value);
                }
                canvas.SetPixel(x, y, color.R, color.G, color.B, color.A);
            }
        }
        return canvas.ToBitmapSource();
    }

    /// <summary>
    /// Paints 1-bit samples as black and white, with rows starting on whole bytes and bits read
    /// most significant first. Returns null when the data is empty or too short, or when painting
    /// throws.
    /// </summary>
    private BitmapSource DecodeBilevelImage(int imageWidth, int imageHeight, byte[] data)
    {
        // The minimum length ignores row padding: 10 × 10 needs only 100 / 8 = 12 bytes.
        if (data.Length < imageWidth * imageHeight / 8 || data.Length == 0)
        {
            return null;
        }
        Color zeroColor = Colors.Black;
        Color oneColor = Colors.White;
        PdfArray2 decode = null;
        PdfObjectDictionary dictionary = imageDictionary;
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 1)) != null && dictionary.GetItem(PdfNamedAction.DecryptString("", 1)) is PdfArray2)
        {
            decode = dictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArray2;
        }
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 1)) != null && dictionary.GetItem(PdfNamedAction.DecryptString("", 1)) is PdfArray2)
        {
            decode = dictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArray2;
        }
        // A Decode array whose first number is 1, or whose first item is an array starting with 1,
        // swaps the colours so 0 paints white and 1 paints black.
        if (decode != null && decode.ItemCount > 0)
        {
            IEnabledState first = decode.GetItem(0);
            if (first is PdfArray2)
            {
                PdfArray2 inner = first as PdfArray2;
                if (inner != null && inner.ItemCount > 0 && inner.GetItem(0) is PdfNumber && (inner.GetItem(0) as PdfNumber).IntValue == 1)
                {
                    zeroColor = Colors.White;
                    oneColor = Colors.Black;
                }
            }
            else if (decode.GetItem(0) is PdfNumber && (decode.GetItem(0) as PdfNumber).IntValue == 1)
            {
                zeroColor = Colors.White;
                oneColor = Colors.Black;
            }
        }
        BitmapSource result = null;
        ImageCanvas canvas = new ImageCanvas(imageWidth, imageHeight);
        try
        {
            int index = 0;
            byte current = 0;
            byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
            byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
            for (int row = 0; row < imageHeight; row++)
            {
                // column steps by 8 because each data byte covers eight pixels; bits past the
                // width in a row's last byte are skipped, and the next row starts on the next
                // byte.
                for (int column = 0; column < imageWidth; column += 8)
                {
                    if (index >= data.Length - 1)
                    {
                        continue;
                    }
                    current = data[index++];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        if (column + bit >= imageWidth)
                        {
                            continue;
                        }
                        // Bit 0 is the most significant: in 0xA0, bits 0 and 2 are set.
                        int value = current >> 7 - bit & 1;
                        byte[] color = value == 0 ? zeroBytes : oneBytes;
                        canvas.SetPixel(column + bit, row, color[0], color[1], color[2], color[3]);
                    }
                }
            }
            result = canvas.ToBitmapSource();
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// Stricter 1-bit painter that requires every row padded to a whole byte: width 10 needs 2
    /// bytes per row, 2 × height in all, and shorter data returns null. Colours follow the same
    /// Decode rule as DecodeBilevelImage. If ImageCanvas yields no bitmap, the raw bytes go to
    /// BitmapSource.Create as an Indexed1 image with a two-colour palette.
    /// </summary>
    private BitmapSource CreateIndexed1Bitmap(PdfObjectDictionary dictionary, int imageWidth, int imageHeight, byte[] data)
    {
        int padding = (8 - imageWidth % 8) % 8;
        if (data.Length < (imageWidth + padding) * imageHeight / 8)
        {
            return null;
        }
        Color zeroColor = Colors.Black;
        Color oneColor = Colors.White;
        PdfArray2 decode = null;
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) != null && dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) is PdfArray2)
        {
            decode = dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) as PdfArray2;
        }
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) != null && dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) is PdfArray2)
        {
            decode = dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) as PdfArray2;
        }
        if (decode != null && decode.ItemCount > 0)
        {
            IEnabledState first = decode.GetItem(0);
            if (first is PdfArray2)
            {
                PdfArray2 inner = first as PdfArray2;
                if (inner != null && inner.ItemCount > 0 && inner.GetItem(0) is PdfNumber && (inner.GetItem(0) as PdfNumber).IntValue == 1)
                {
                    zeroColor = Colors.White;
                    oneColor = Colors.Black;
                }
            }
            else if (decode.GetItem(0) is PdfNumber && (decode.GetItem(0) as PdfNumber).IntValue == 1)
            {
                zeroColor = Colors.White;
                oneColor = Colors.Black;
            }
        }
        BitmapSource result = null;
        ImageCanvas canvas = new ImageCanvas(imageWidth, imageHeight);
        int index = 0;
        byte current = 0;
        byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
        byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
        for (int row = 0; row < imageHeight; row++)
        {
            for (int column = 0; column < imageWidth; column += 8)
            {
                current = data[index++];
                for (int bit = 0; bit < 8; bit++)
                {
                    if (column + bit >= imageWidth)
                    {
                        continue;
                    }
                    int value = current >> 7 - bit & 1;
                    byte[] color = value == 0 ? zeroBytes : oneBytes;
                    canvas.SetPixel(column + bit, row, color[0], color[1], color[2], color[3]);
                }
            }
        }
        result = canvas.ToBitmapSource();
        if (result == null)
        {
            List<Color> colors = new List<Color>();
            colors.Add(zeroColor);
            colors.Add(oneColor);
            BitmapPalette bitmapPalette = new BitmapPalette(colors);
            PixelFormat format = PixelFormats.Indexed1;
            // Stride is width / 8 truncated, then rounded up to four bytes: width 10 gives 1.25,
            // then 1, then 4.
            int stride = (int)(format.BitsPerPixel / 8f * imageWidth);
            stride = stride % 4 != 0 ? stride + 4 - stride % 4 : stride;
            result = BitmapSource.Create(imageWidth, imageHeight, 96d, 96d, format, bitmapPalette, data, stride);
        }
        // Set even when the fallback produced the bitmap; no other method sets the flag to true.
        isRendered = true;
        return result;
    }

    /// <summary>
    /// Colour for stencil pixels. A stroke colour other than the default wins and is returned fully
    /// opaque, ignoring value; otherwise the result is black with alpha round(255 × value), so 1
    /// gives 255 and 0.5 gives 128.
    /// </summary>
    public virtual Color ScaleToGray(double value)
    {
        if (writer.StrokeColor != WpfGraphicsState.DefaultColor)
        {
            return Color.FromArgb(255, writer.StrokeColor.R, writer.StrokeColor.G, writer.StrokeColor.B);
        }
        byte alpha = (byte)(255d * value + 0.5);
        return Color.FromArgb(alpha, 0, 0, 0);
    }

    /// <summary>
    /// Undoes horizontal differencing on 8-bit samples: a row's first colors bytes are copied, and
    /// every later byte adds the byte colors positions earlier, modulo 256. With one component the
    /// row 10, 5, 3 becomes 10, 15, 18. The output, one byte per pixel, is painted as opaque grey.
    /// </summary>
    internal BitmapCanvas ApplyPredictor(Stream stream)
    {
        int bits = BitsPerComponent;
        int colors = ComponentCountOrDefault();
        int columns = ResolveComponentCount();
        int imageWidth = (int)ImageWidth;
        int imageHeight = (int)ImageHeight;
        // output starts filled with the first width × height stream bytes, so any byte the
        // branches below do not overwrite keeps its undecoded value.
        byte[] output = new byte[imageHeight * imageWidth];
        byte[] row = new byte[imageWidth];
        stream.Position = 0L;
        stream.Read(output, 0, imageHeight * imageWidth);
        stream.Position = 0L;
        int index = 0;
        long position = 0L;
        int buffer = 0;
        int current = 0;
        int available = 0;
        int pending = 0;
        if (bits == 1)
        {
            byte value = row[index];
            buffer = buffer << 8 | value;
            output[position++] = (byte)((value ^ buffer >> colors) & 255);
            buffer &= 65535;
        }
        else if (bits == 8)
        {
            // Each row reads exactly width bytes; no per-row tag byte is expected.
            for (int line = 0; line < imageHeight; line++)
            {
                stream.Read(row, 0, imageWidth);
                for (index = 0; index < colors; index++)
                {
                    output[position++] = row[index];
                }
                while (index < imageWidth)
                {
                    output[position] = (byte)(output[position - colors] + row[index]);
                    position++;
                    index++;
                }
            }
        }
        else
        {
            // For other depths each component is added to that component's previous value and
            // masked: with 4 bits the mask is 15, so 12 + 7 becomes 3. The sums are repacked at
            // the same depth and written eight bits at a time.
            int[] previous = new int[colors + 1];
            int mask = (1 << bits) - 1;
            int rowIndex = 0;
            long target = position;
            for (index = 0; index < columns; index++)
            {
                for (int component = 0; component < colors; component++)
                {
                    if (available < bits)
                    {
                        buffer = buffer << 8 | row[rowIndex++] & 255;
                        available += 8;
                    }
                    previous[component] = previous[component] + (buffer >> available - bits) & mask;
                    available -= bits;
                    current = current << bits | previous[component];
                    pending += bits;
                    if (pending >= 8)
                    {
                        output[target++] = (byte)(current >> pending - 8 & 255);
                        pending -= 8;
                    }
                }
            }
            if (pending > 0)
            {
                output[target++] = (byte)((current << 8 - pending) + (buffer & ((1 << 8 - pending) - 1)));
            }
        }
        stream.Position = 0L;
        // Each output byte becomes one grey pixel, so output must hold width × height bytes.
        BitmapCanvas canvas = new BitmapCanvas(imageWidth, imageHeight);
        int offset = 0;
        for (int y = 0; y < imageHeight; y++)
        {
            for (int x = 0; x < imageWidth; x++)
            {
                Color color = Color.FromArgb(255, output[offset], output[offset], output[offset]);
                canvas.SetPixel(x, y, color.R, color.G, color.B, color.A);
                offset++;
            }
        }
        return canvas;
    }

    /// <summary>
    /// Unpacks bare samples into a canvas, rows starting on whole bytes and bits most significant
    /// first. As a mask each value becomes the alpha of a white pixel; otherwise it is an opaque
    /// grey. 1-bit values are stretched to 0 or 255, 8-bit values pass unchanged, and other depths
    /// are not rescaled, so 4-bit samples stay within 0 to 15.
    /// </summary>
    internal BitmapCanvas DecodeBitmapImage(Stream stream, bool asMask)
    {
        int imageWidth = (int)ImageWidth;
        int imageHeight = (int)ImageHeight;
        int bits = BitsPerComponent;
        BitmapCanvas canvas = new BitmapCanvas(imageWidth, imageHeight);
        PdfArray2 decode = null;
        PdfObjectDictionary dictionary = imageDictionary;
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) != null && dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) is PdfArray2)
        {
            decode = dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) as PdfArray2;
        }
        if (dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) != null && dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) is PdfArray2)
        {
            decode = dictionary.GetItem(PdfNamedAction.DecryptString("", 14)) as PdfArray2;
        }
        bool invertDecode = false;
        // Only the first Decode item is checked; a 1 there marks inverted values, applied only
        // when decoding as a mask.
        if (decode != null && PathHelper.ExtractAction(decode.GetItem(0)).IntValue == 1)
        {
            invertDecode = true;
        }
        bool masked = ResolveIsMasked();
        for (int y = 0; y < imageHeight; y++)
        {
            int buffer = 0;
            int available = 0;
            for (int x = 0; x < imageWidth; x++)
            {
                if (available < bits)
                {
                    buffer <<= 8;
                    buffer |= stream.ReadByte();
                    available += 8;
                }
                byte value = (byte)(buffer >> available - bits);
                buffer ^= value << available - bits;
                available -= bits;
                if (bits == 1 && value > 0)
                {
                    value = 255;
                }
                // An image flagged as masked is inverted as a mask as well; because of the else,
                // the two inversions never both apply.
                if (asMask && masked)
                {
                    value = (byte)(255 - value);
                }
                else if (asMask && invertDecode)
                {
                    value = (byte)(255 - value);
                }
                // With no inversion, a 1-bit mask byte 0x80 gives alpha 255 for its first pixel
                // and 0 for the next seven.
                Color color = asMask ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value);
                canvas.SetPixel(x, y, color.R, color.G, color.B, color.A);
            }
        }
        return canvas;
    }

    /// <summary>
    /// Opens the stream as a GDI+ image and turns its pixel bytes into a canvas of width × height
    /// pixels with alpha 255. Exceptions in the pixel loop are swallowed, so a partly filled canvas
    /// can come back; a stream GDI+ cannot open throws to the caller before the loop.
    /// </summary>
    internal BitmapCanvas DecodeBitPacked(Stream stream, bool asMask)
    {
        int imageWidth = (int)ImageWidth;
        int imageHeight = (int)ImageHeight;
        System.Drawing.Bitmap source = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
        System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, imageWidth, imageHeight);
        System.Drawing.Imaging.BitmapData bitmapData = source.LockBits(bounds, System.Drawing.Imaging.ImageLockMode.ReadWrite, source.PixelFormat);
        IntPtr scan0 = bitmapData.Scan0;
        // Copies width × height bytes from Scan0 in one block, without regard to Stride.
        byte[] pixels = new byte[imageWidth * imageHeight];
        Marshal.Copy(scan0, pixels, 0, pixels.Length);
        source.UnlockBits(bitmapData);
        int bits = BitsPerComponent;
        BitmapCanvas canvas = new BitmapCanvas(imageWidth, imageHeight);
        try
        {
            for (int y = 0; y < imageHeight; y++)
            {
                int buffer = 0;
                int position = 0;
                for (int x = 0; x < imageWidth; x++)
                {
                    if (position < bits)
                    {
                        buffer <<= 8;
                        // 0.299, 0.587 and 0.114 are the usual luma weights for red, green and
                        // blue.
                        byte gray = (byte)(0.299 * pixels[position++] + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
                        buffer |= gray;
                        position += 8;
                    }
                    byte value = (byte)(buffer >> position - bits);
                    buffer ^= value << position - bits;
                    position -= bits;
                    Color color = asMask ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value);
                    canvas.SetPixel(x, y, color.R, color.G, color.B, (byte)255);
                }
            }
        }
        catch (Exception)
        {
        }
        return canvas;
    }

    /// <summary>
    /// Returns the parsed colour space entry of the given dictionary, or an empty string when the
    /// dictionary is null or lacks the entry; ParseColorSpace always receives true here.
    /// </summary>
    private string GetColorSpaceName(PdfObjectDictionary dictionary, bool resolveIndexed)
    {
        string name = string.Empty;
        if (dictionary != null && dictionary.ContainsName(PdfNamedAction.DecryptString("", 15)))
        {
            return ParseColorSpace(dictionary.GetItem(PdfNamedAction.DecryptString("", 15)), true);
        }
        return name;
    }

    /// <summary>
    /// Looks up a palette entry and converts it through the base colour space. Grey takes one byte
    /// per entry and RGB three; both pass byte values and cast ToRGB's result straight to bytes,
    /// while the CMYK branch scales bytes to 0–1 and the result back by 255. In every branch
    /// ToRGB's first element goes to blue and its third to red. Other space types give opaque
    /// black; a null base space gives transparent black.
    /// </summary>
    private static Color GetPaletteColor(byte[] lookup, PDFColorSpace baseSpace, int index)
    {
        float[] rgb;
        float[] components;
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        if (baseSpace == null)
        {
            return default(Color);
        }
        switch (baseSpace.ColorSpace)
        {
            case ColorSpaceType.Gray:
                components = new float[] { lookup[index] };
                rgb = baseSpace.ToRGB(components);
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.RGB:
                components = new float[] { lookup[index * 3], lookup[index * 3 + 1], lookup[index * 3 + 2] };
                rgb = baseSpace.ToRGB(components);
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.CMYK:
            {
                int count = 4;
                // For an alternate space the entry size comes from the tint function: a Domain of
                // 6 numbers means 3 components, and the index is rescaled by count / 4, so index 8
                // becomes 6.
                if (baseSpace != null && baseSpace is AlternateColorSpace)
                {
                    PDFFunction function = (baseSpace as AlternateColorSpace).Function;
                    count = function.Domain.Length / 2;
                    index = index * count / 4;
                }
                if (count == 3)
                {
                    // An entry past the end of the table falls back to the table's last three
                    // bytes.
                    if (index * 3 < lookup.Length && index * 3 + 2 < lookup.Length)
                    {
                        components = new float[] { lookup[index * 3], lookup[index * 3 + 1], lookup[index * 3 + 2], 1f };
                    }
                    else
                    {
                        components = new float[] { lookup[lookup.Length - 3], lookup[lookup.Length - 2], lookup[lookup.Length - 1], 1f };
                    }
                    // Three-component values are divided by 255 only when one exceeds 1; the
                    // fourth value is fixed at 1.
                    if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
                    {
                        components[0] = components[0] / 255f;
                        components[1] = components[1] / 255f;
                        components[2] = components[2] / 255f;
                    }
                }
                else
                {
                    // Out-of-range four-byte entries also fall back to the table's last four
                    // bytes; a table shorter than four bytes throws.
                    if (index * 4 < lookup.Length && index * 4 + 3 <= lookup.Length)
                    {
                        components = new float[] { lookup[index * 4], lookup[index * 4 + 1], lookup[index * 4 + 2], lookup[index * 4 + 3] };
                    }
                    else
                    {
                        components = new float[] { lookup[lookup.Length - 4], lookup[lookup.Length - 3], lookup[lookup.Length - 2], lookup[lookup.Length - 1] };
                    }
                    components[0] = components[0] / 255f;
                    components[1] = components[1] / 255f;
                    components[2] = components[2] / 255f;
                    components[3] = components[3] / 255f;
                }
                rgb = baseSpace.ToRGB(components);
                red = rgb[2] * 255f;
                green = rgb[1] * 255f;
                blue = rgb[0] * 255f;
                break;
            }
        }
        // Values are truncated, not rounded, when cast to byte.
        return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
    }

    /// <summary>
    /// Parses bracket-free array text into PdfArray2 items. Tokens are split on spaces and
    /// newlines, empty tokens are skipped, and each token is typed by its first and last
    /// characters: names lose their first character, strings their delimiters, and hex strings are
    /// decoded two digits at a time. Tokens of no known form are dropped.
    /// </summary>
    private PdfArray2 ParseArray(string text)
    {
        PdfArray2 array = new PdfArray2();
        string[] tokens = text.Split(new char[] { ' ', '\n' });
        for (int i = 0; i < tokens.Length; i++)
        {
            string token = tokens[i];
            if (token == "")
            {
                continue;
            }
            if (token.StartsWith(PdfNamedAction.DecryptString("", 6)))
            {
                array.Add(new PdfName(token.Substring(1)));
            }
            else if (token.StartsWith(PdfNamedAction.DecryptString("", 6)) && token.EndsWith(PdfNamedAction.DecryptString("", 6)))
            {
                array.Add(new PdfString(token.Substring(1, token.Length - 2)));
            }
            else if (char.IsNumber(token[0]))
            {
                // Only tokens starting with a digit count as numbers, so "-1" or ".5" are dropped;
                // float.Parse uses the current culture.
                array.Add(new PdfNumber(float.Parse(token)));
            }
            else if (token.StartsWith(PdfNamedAction.DecryptString("", 6)) && token.EndsWith(PdfNamedAction.DecryptString("", 6)))
            {
                string hex = token.Substring(1, token.Length - 2);
                string decoded = "";
                for (int position = 0; position <= hex.Length - 2; position += 2)
                {
                    string pair = hex.Substring(position, 2);
                    // Each pair of hex digits becomes one char, so "4142" yields "AB"; an odd last
                    // digit is ignored.
                    decoded = decoded + (char)long.Parse(pair, NumberStyles.HexNumber);
                }
                array.Add(new PdfString(decoded));
            }
        }
        return array;
    }

    /// <summary>
    /// Turns a colour space entry into a name and records what decoding needs. Bracketed text is
    /// first parsed as an array. A plain name is returned, setting rowLength and colorMode for some
    /// names. For an array the first item's name is returned, and the family branches read extra
    /// items: an alternate space and tint function, a profile stream, matte attributes, a
    /// three-component space, or a base space and lookup table, the base parsed recursively.
    /// </summary>
    private string ParseColorSpace(IEnabledState entry, bool resolveIndexed)
    {
        string name = string.Empty;
        if (entry is PdfString)
        {
            string text = (entry as PdfString).GetText();
            if (text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                text = text.Substring(1, text.Length - 2);
                entry = ParseArray(text);
            }
        }
        if (entry is PdfName || entry is PdfString)
        {
            if (entry is PdfName)
            {
                name = (entry as PdfName).Encoded;
            }
            else
            {
                name = (entry as PdfString).GetText();
            }
            if (name != null)
            {
                // The first pair of names gets one sample per pixel, (width × bits + 7) / 8 bytes
                // per row, and mode 0; the next name sets mode 1 with no row length; the last gets
                // three samples per pixel and mode 2.
                if (name == PdfNamedAction.DecryptString("", 1) || name == PdfNamedAction.DecryptString("", 1))
                {
                    rowLength = ((int)ImageWidth * BitsPerComponent + 7) / 8;
                    colorMode = 0;
                }
                else if (name == PdfNamedAction.DecryptString("", 1))
                {
                    colorMode = 1;
                }
                else if (name == PdfNamedAction.DecryptString("", 1))
                {
                    rowLength = ((int)ImageWidth * BitsPerComponent * 3 + 7) / 8;
                    colorMode = 2;
                }
            }
            return name;
        }
        PdfArray2 array;
        if (entry is PdfArray2)
        {
            array = entry as PdfArray2;
        }
        else
        {
            // Anything but a direct array or an indirect reference makes the as-cast null, and the
            // call on it throws.
            array = (entry as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
        }
        if (array == null)
        {
            return name;
        }
        string family = string.Empty;
        if (array.GetItem(0) is PdfName)
        {
            family = (array.GetItem(0) as PdfName).Encoded;
        }
        name = family;
        if (family == null)
        {
            return name;
        }
        if (family == PdfNamedAction.DecryptString("", 1))
        {
            // Items 2 and 3 are the alternate space and the tint function; colorMode 4 makes
            // DecodeIndexedImage use them.
            alternateColorSpace = PDFColorSpace.Create(array.GetItem(2), null);
            tintTransform = PDFFunction.Create(array.GetItem(3));
            colorMode = 4;
        }
        else if (family == PdfNamedAction.DecryptString("", 1))
        {
            PdfStream profile;
            if (array.GetItem(1) is PdfStream)
            {
                profile = array.GetItem(1) as PdfStream;
            }
            else
            {
                profile = (array.GetItem(1) as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
            }
            // The component count is read from the profile stream's dictionary: 1 gives mode 0, 3
            // gives mode 2 and 4 gives mode 1, each with a matching rowLength and the profile
            // bytes kept for the PNG; any other count changes nothing.
            int components = (MatrixHelper.GetEntry(profile, PdfNamedAction.DecryptString("", 1)) as PdfNumber).IntValue;
            if (components == 1)
            {
                // The int cast applies before the division: width 100 at 8 bits gives (800 + 7) /
                // 8 = 100 bytes.
                rowLength = (int)(ImageWidth * BitsPerComponent + 7f) / 8;
                profile.WriteReferencedObjects();
                colorMode = 0;
                iccProfile = profile.Bytes;
            }
            else if (components == 3)
            {
                rowLength = (int)(ImageWidth * BitsPerComponent * 3f + 7f) / 8;
                colorMode = 2;
                profile.WriteReferencedObjects();
                iccProfile = profile.Bytes;
            }
            else if (components == 4)
            {
                rowLength = (int)(ImageWidth * BitsPerComponent * 4f + 7f) / 8;
                colorMode = 1;
                profile.WriteReferencedObjects();
                iccProfile = profile.Bytes;
            }
            return (array.GetItem(0) as PdfName).Encoded;
        }
        else if (family == PdfNamedAction.DecryptString("", 1))
        {
            rowLength = (int)(ImageWidth * BitsPerComponent + 7f) / 8;
            colorMode = 0;
            // Only a two-item array carries attributes; the first three numbers of the attribute
            // array become matteColor, so that array must hold at least three.
            if (array.ItemCount == 2)
            {
                PdfObjectDictionary attributes = new PdfObjectDictionary();
                if (array.GetItem(1) is PdfObjectDictionary)
                {
                    attributes = array.GetItem(1) as PdfObjectDictionary;
                }
                else if (array.GetItem(1) is IndirectObjectEntry)
                {
                    attributes = (array.GetItem(1) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                if (attributes != null
                    && attributes.ContainsName(PdfNamedAction.DecryptString("", 1))
                    && attributes.GetItem(PdfNamedAction.DecryptString("", 1)) is PdfArray2)
                {
                    PdfArray2 values = attributes.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArray2;
                    matteColor = new float[values.ItemCount];
                    matteColor[0] = (values.GetItem(0) as PdfNumber).FloatValue;
                    matteColor[1] = (values.GetItem(1) as PdfNumber).FloatValue;
                    matteColor[2] = (values.GetItem(2) as PdfNumber).FloatValue;
                }
            }
        }
        else if (family == PdfNamedAction.DecryptString("", 1))
        {
            // The three-component row length is only set for depths 1, 8 and 16; other depths
            // leave rowLength and colorMode as they were.
            if (BitsPerComponent == 1 || BitsPerComponent == 8 || BitsPerComponent == 16)
            {
                rowLength = (int)(ImageWidth * BitsPerComponent * 3f + 7f) / 8;
                colorMode = 2;
            }
        }
        else if (family == PdfNamedAction.DecryptString("", 1) || family == PdfNamedAction.DecryptString("", 1))
        {
            // Only the outer parse reads a table; the recursive call on the base space passes
            // false, so a nested family of the same kind reads none. The base parse sets
            // colorMode, which decides below whether a table is read.
            if (resolveIndexed)
            {
                string baseName;
                if (array.GetItem(1) is IndirectObjectEntry)
                {
                    baseName = ParseColorSpace((array.GetItem(1) as IndirectObjectEntry).GetOrCreateObject(), false);
                }
                else
                {
                    baseName = ParseColorSpace(array.GetItem(1), false);
                }
                // A base whose name matches is forced to mode 2.
                if (baseName == PdfNamedAction.DecryptString("", 1))
                {
                    colorMode = 2;
                }
                if (colorMode == 0 || colorMode == 4 || colorMode == 1 || colorMode == 2)
                {
                    IEnabledState lookup;
                    if (array.GetItem(3) is IndirectObjectEntry)
                    {
                        lookup = (array.GetItem(3) as IndirectObjectEntry).GetOrCreateObject();
                    }
                    else
                    {
                        lookup = array.GetItem(3);
                    }
                    if (lookup is PdfString)
                    {
                        byte[] bytes = (lookup as PdfString).GetEncodedBytes();
                        // A string starting with the decrypted prefix has its first ten encoded
                        // bytes dropped; other strings use their raw bytes. A stream table is
                        // written out first and its bytes used.
                        if ((lookup as PdfString).GetText().StartsWith(PdfNamedAction.DecryptString("", 1)))
                        {
                            palette = new byte[bytes.Length - 10];
                            Array.Copy(bytes, 10, palette, 0, bytes.Length - 10);
                        }
                        else
                        {
                            palette = (lookup as PdfString).GetRawBytes();
                        }
                    }
                    else if (lookup is PdfStream)
                    {
                        (lookup as PdfStream).WriteReferencedObjects();
                        palette = (lookup as PdfStream).Bytes;
                    }
                    // Index rows take width × bits rounded up to bytes. Mode 2 becomes 3, which
                    // PngWriter.WriteHeader receives; DecodeIndexedImage treats 2 and 3 alike.
                    rowLength = (int)(ImageWidth * BitsPerComponent + 7f) / 8;
                    if (colorMode == 2)
                    {
                        colorMode = 3;
                    }
                }
            }
        }
        return name;
    }

    /// <summary>
    /// Returns the entry as a name, or the first name of an array, after following one indirect
    /// reference; otherwise an empty string.
    /// </summary>
    private string ReadNameEntry()
    {
        string name = string.Empty;
        if (imageDictionary == null || !imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 12)))
        {
            return name;
        }
        IEnabledState entry = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 12));
        if (entry is IndirectObjectEntry)
        {
            entry = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 12)) as IndirectObjectEntry).GetOrCreateObject();
        }
        if (entry is PdfName)
        {
            return (entry as PdfName).Encoded;
        }
        if (entry is PdfArray2)
        {
            name = ((entry as PdfArray2).GetItem(0) as PdfName).Encoded;
        }
        return name;
    }

    /// <summary>
    /// Collects filter names from a single name, an array of names, an indirect array, or a string
    /// that has three decrypted substrings removed before it is split on spaces. Order is kept
    /// because GetDecodedStream applies filters in list order; split keeps empty parts, which
    /// GetDecodedStream skips.
    /// </summary>
    private string[] ReadFilters()
    {
        List<string> names = new List<string>();
        if (imageDictionary == null || !imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 7)))
        {
            return names.ToArray();
        }
        if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) is PdfName)
        {
            string name = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfName).Encoded;
            names.Add(name);
        }
        if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) is PdfString)
        {
            string text = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfString).GetText();
            text = text.Replace(PdfNamedAction.DecryptString("", 7), "");
            text = text.Replace(PdfNamedAction.DecryptString("", 7), "");
            text = text.Replace(PdfNamedAction.DecryptString("", 7), "");
            string[] parts = text.Split(new char[] { ' ' });
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                names.Add(part);
            }
        }
        if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) is PdfArray2)
        {
            PdfArray2 array = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfArray2;
            for (int i = 0; i < array.ItemCount; i++)
            {
                string name = (array.GetItem(i) as PdfName).Encoded;
                names.Add(name);
            }
        }
        if (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) is IndirectObjectEntry)
        {
            IEnabledState target = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as IndirectObjectEntry).GetOrCreateObject();
            if (target is PdfArray2)
            {
                PdfArray2 array = target as PdfArray2;
                for (int i = 0; i < array.ItemCount; i++)
                {
                    string name = (array.GetItem(i) as PdfName).Encoded;
                    names.Add(name);
                }
            }
        }
        return names.ToArray();
    }

    /// <summary>
    /// Reads the number directly or through one indirect reference; 0 when the dictionary or entry
    /// is missing, and a value that is not a PdfNumber throws.
    /// </summary>
    private float ReadHeight()
    {
        float value = 0f;
        if (imageDictionary != null && imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 16)))
        {
            IEnabledState entry = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 16));
            IndirectObjectEntry reference = entry as IndirectObjectEntry;
            if (reference != null)
            {
                IEnabledState target = reference.GetOrCreateObject();
                value = (target as PdfNumber).FloatValue;
            }
            else
            {
                value = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as PdfNumber).FloatValue;
            }
        }
        return value;
    }

    /// <summary>
    /// Returns null instead of throwing when the colour space cannot be built.
    /// </summary>
    internal PDFColorSpace ResolveColorSpace(string name)
    {
        PDFColorSpace colorSpace = null;
        try
        {
            colorSpace = PDFColorSpace.Create(new PdfName(name), imageDictionary);
        }
        catch (Exception)
        {
        }
        return colorSpace;
    }

    /// <summary>
    /// Opens data as a GDI+ image and maps each pixel through the colour space: samples are
    /// normalised to 0–1 before ToRGB and the results scaled back by 255. Handles 1-bit, 8-bit and
    /// 24-bit pixel formats; for any other pixel size no pixel is set and the canvas keeps its
    /// initial content.
    /// </summary>
    private MemoryStream ConvertWithColorSpace(PDFColorSpace space, int imageWidth, int imageHeight, byte[] data)
    {
        byte[] rgb = new byte[3];
        System.Drawing.Bitmap source = System.Drawing.Image.FromStream(new MemoryStream(data)) as System.Drawing.Bitmap;
        System.Drawing.Imaging.BitmapData bitmapData = source.LockBits(new System.Drawing.Rectangle(0, 0, (int)ImageWidth, (int)ImageHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, source.PixelFormat);
        int stride = bitmapData.Stride;
        IntPtr scan0 = bitmapData.Scan0;
        int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(source.PixelFormat);
        int bytesPerPixel = bitsPerPixel / 8;
        int rowBytes = bytesPerPixel * (int)ImageWidth;
        // 24-bit rows use the absolute stride, 8-bit rows the stride when it differs from the
        // width, and 1-bit rows the width rounded up to whole bytes.
        if (bytesPerPixel == 3)
        {
            rowBytes = Math.Abs(stride);
        }
        else if (bytesPerPixel == 0)
        {
            rowBytes = (int)ImageWidth * bitsPerPixel / 8;
            if ((int)ImageWidth * bitsPerPixel % 8 != 0)
            {
                rowBytes++;
            }
        }
        else if (bytesPerPixel == 1)
        {
            rowBytes = source.Width;
            if (stride != rowBytes)
            {
                rowBytes = stride;
            }
        }
        byte[] pixels = new byte[rowBytes * imageHeight];
        Marshal.Copy(scan0, pixels, 0, pixels.Length);
        source.UnlockBits(bitmapData);
        source.Dispose();
        int index = 0;
        BitmapCanvas canvas = new BitmapCanvas(imageWidth, imageHeight);
        for (int y = 0; y < imageHeight; y++)
        {
            for (int x = 0; x < imageWidth; x++)
            {
                // 1-bit pixels are packed eight to a byte, so their index within the row is x / 8.
                index = (bytesPerPixel == 0 ? x / 8 : x * bytesPerPixel) + y * rowBytes;
                byte value = pixels[index];
                float[] color;
                switch (bytesPerPixel)
                {
                    case 0:
                        // A 1-bit byte is handled once, at its first pixel, which paints all eight
                        // pixels it covers; the other seven x values do nothing.
                        if (x % 8 != 0)
                        {
                            break;
                        }
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (x + bit >= imageWidth)
                            {
                                continue;
                            }
                            byte sample = (byte)(value >> 7 - bit & 1);
                            color = space.ToRGB(new float[] { NormalizeByte(sample) });
                            rgb[0] = (byte)(color[0] * 255f);
                            rgb[1] = (byte)(color[1] * 255f);
                            rgb[2] = (byte)(color[2] * 255f);
                            canvas.SetPixel(x + bit, y, rgb[0], rgb[1], rgb[2], (byte)255);
                        }
                        break;
                    case 1:
                        color = space.ToRGB(new float[] { NormalizeByte(value) });
                        rgb[0] = (byte)(color[0] * 255f);
                        rgb[1] = (byte)(color[1] * 255f);
                        rgb[2] = (byte)(color[2] * 255f);
                        canvas.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                        break;
                    case 3:
                        // GDI+ stores 24-bit pixels as blue, green, red, so the bytes are handed
                        // to ToRGB in reverse order.
                        color = space.ToRGB(new float[] { NormalizeByte(pixels[index + 2]), NormalizeByte(pixels[index + 1]), NormalizeByte(value) });
                        rgb[0] = (byte)(color[0] * 255f);
                        rgb[1] = (byte)(color[1] * 255f);
                        rgb[2] = (byte)(color[2] * 255f);
                        canvas.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                        break;
                }
            }
        }
        return canvas.ToStream();
    }

    /// <summary>
    /// Maps 0–255 onto 0–1: 255 gives 1 and 51 gives 0.2.
    /// </summary>
    private float NormalizeByte(byte value)
    {
        float normalized = value / 255f;
        return normalized;
    }

    /// <summary>
    /// Applies each filter in Filters, in order, to a copy of the raw data and returns the result
    /// rewound. Each case reads the previous output and replaces decoded with its own; unknown and
    /// empty names leave the data as it is. Some cases also record state: isFlateDecoded,
    /// isCcittDecoded and, for cases 10 and 11, data.
    /// </summary>
    public Stream GetDecodedStream()
    {
        string filter = "";
        byte[] data = GetDataStream().ToArray();
        MemoryStream decoded = new MemoryStream(data);
        if (Filters != null && Filters.Length > 0)
        {
            for (int i = 0; i < Filters.Length; i++)
            {
                decoded.Position = 0L;
                filter = Filters[i];
                if (string.IsNullOrEmpty(filter))
                {
                    continue;
                }
                // The name-to-case table is built once and kept in the static
                // SymbolTables.FilterMap shared by all instances; Dictionary.Add throws on a
                // duplicate, so the sixteen keys must be distinct. Cases 0 to 13 come in pairs
                // handled alike.
                if (SymbolTables.FilterMap == null)
                {
                    Dictionary<string, int> filterMap = new Dictionary<string, int>(16);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 0);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 1);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 2);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 3);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 4);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 5);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 6);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 7);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 8);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 9);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 10);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 11);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 12);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 13);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 14);
                    filterMap.Add(PdfNamedAction.DecryptString("", 8), 15);
                    SymbolTables.FilterMap = filterMap;
                }
                int filterIndex;
                if (!SymbolTables.FilterMap.TryGetValue(filter, out filterIndex))
                {
                    continue;
                }
                switch (filterIndex)
                {
                    case 0:
                    case 1:
                        // For the three matching colour spaces, and only when both dimensions are
                        // below 10000, the image is re-encoded as progressive JPEG; two other
                        // names go through ConvertWithColorSpace. Any other name leaves the bytes
                        // as they are.
                        if ((ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 8)
                                || ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 8)
                                || ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 8))
                            && ImageWidth < 10000f && ImageHeight < 10000f)
                        {
                            JpegImage jpeg = new JpegImage(decoded);
                            MemoryStream progressive = new MemoryStream();
                            jpeg.SaveProgressive(progressive);
                            progressive.Position = 0L;
                            decoded = progressive;
                        }
                        else if (ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 8))
                        {
                            // ConvertWithColorSpace reads data, which holds the undecoded bytes or
                            // whatever case 10 or 11 left there, not the output of earlier
                            // filters.
                            decoded = ConvertWithColorSpace(ResolveColorSpace(ResolveColorSpaceName()), (int)ImageWidth, (int)ImageHeight, data);
                        }
                        else if (ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 8) && ImageWidth < 10000f && ImageHeight < 10000f)
                        {
                            decoded = ConvertWithColorSpace(ResolveColorSpace(ResolveColorSpaceName()), (int)ImageWidth, (int)ImageHeight, data);
                        }
                        break;
                    case 2:
                    case 3:
                        try
                        {
                            // Set before anything can fail, so it stays true even when inflating
                            // throws and the empty catch keeps the previous bytes.
                            isFlateDecoded = true;
                            int predictor = 1;
                            int colors = 1;
                            int columns = 1;
                            int bits = 8;
                            decoded.Position = 0L;
                            IEnabledState parameters = null;
                            if (imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 8)))
                            {
                                bits = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfNumber).IntValue;
                            }
                            if (imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 8)))
                            {
                                // When the parameter entry exists, bits goes back to 8 before the
                                // parameters are read, so a depth taken from the image dictionary
                                // above only survives when there is no such entry.
                                bits = 8;
                                parameters = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 8));
                                if (parameters is IndirectObjectEntry && (parameters as IndirectObjectEntry).GetOrCreateObject() is PdfObjectDictionary)
                                {
                                    parameters = (parameters as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                                }
                                PdfObjectDictionary decodeParameters = null;
                                // Parameters given as a string are parsed by
                                // CCITTFaxDecode.ParseParameters; in an array, the last dictionary
                                // found wins.
                                if (parameters is PdfString)
                                {
                                    decodeParameters = CCITTFaxDecode.ParseParameters(parameters as PdfString);
                                }
                                else if (parameters is PdfArray2)
                                {
                                    PdfArray2 parameterArray = parameters as PdfArray2;
                                    for (int item = 0; item < parameterArray.ItemCount; item++)
                                    {
                                        if (parameterArray.GetItem(item) is PdfObjectDictionary)
                                        {
                                            decodeParameters = parameterArray.GetItem(item) as PdfObjectDictionary;
                                        }
                                        else if (parameterArray.GetItem(item) is IndirectObjectEntry)
                                        {
                                            decodeParameters = (parameterArray.GetItem(item) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                                        }
                                    }
                                }
                                else
                                {
                                    decodeParameters = parameters as PdfObjectDictionary;
                                }
                                if (decodeParameters != null)
                                {
                                    if (decodeParameters.ContainsName(PdfNamedAction.DecryptString("", 8)))
                                    {
                                        predictor = (decodeParameters.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfNumber).IntValue;
                                    }
                                    if (decodeParameters.ContainsName(PdfNamedAction.DecryptString("", 8)))
                                    {
                                        colors = (decodeParameters.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfNumber).IntValue;
                                    }
                                    if (decodeParameters.ContainsName(PdfNamedAction.DecryptString("", 8)))
                                    {
                                        columns = (decodeParameters.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfNumber).IntValue;
                                    }
                                    if (decodeParameters.ContainsName(PdfNamedAction.DecryptString("", 8)))
                                    {
                                        bits = (decodeParameters.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfNumber).IntValue;
                                    }
                                }
                            }
                            // Predictor, colours, columns and bits default to 1, 1, 1 and 8 when
                            // no parameters supply them.
                            InflateStream inflater = new InflateStream(decoded, predictor, colors, columns, bits);
                            inflater.ReadZlibHeader();
                            inflater.SetErrorBehavior(InflateStream.ErrorBehaviorEnum.ReturnSuccessBytes);
                            MemoryStream inflated = new MemoryStream();
                            byte[] buffer = new byte[4096];
                            int count = 0;
                            while ((count = inflater.Read(buffer, 0, 4096)) > 0)
                            {
                                inflated.Write(buffer, 0, count);
                            }
                            inflated.Position = 0L;
                            decoded = inflated;
                        }
                        catch
                        {
                        }
                        break;
                    case 4:
                    case 5:
                    {
                        // Fax decoding takes its settings from the whole image dictionary.
                        isCcittDecoded = true;
                        decoded.Position = 0L;
                        byte[] encoded = decoded.ToArray();
                        byte[] faxData = CCITTFaxDecode.Decode(imageDictionary, encoded);
                        MemoryStream faxStream = new MemoryStream(faxData);
                        faxStream.Position = 0L;
                        decoded = faxStream;
                        break;
                    }
                    case 6:
                    case 7:
                    {
                        decoded.Position = 0L;
                        byte[] runLengthData = RunLengthDecode.Decode(decoded.ToArray(), null);
                        MemoryStream runLengthStream = new MemoryStream(runLengthData);
                        runLengthStream.Position = 0L;
                        decoded = runLengthStream;
                        break;
                    }
                    case 8:
                    case 9:
                    {
                        ASCIIHexDecode hexDecode = new ASCIIHexDecode();
                        byte[] hexData = hexDecode.Decode(decoded.ToArray(), null);
                        MemoryStream hexStream = new MemoryStream(hexData);
                        hexStream.Position = 0L;
                        decoded = hexStream;
                        break;
                    }
                    case 10:
                    case 11:
                        // data is updated as well, so a later conversion in case 0 or 1 sees these
                        // bytes.
                        decoded = (MemoryStream)new PdfRc4Encryptor().Decompress(decoded);
                        data = decoded.ToArray();
                        break;
                    case 12:
                    case 13:
                        decoded = (MemoryStream)new LzwCodec().Decompress(decoded);
                        break;
                    case 14:
                    {
                        // Same JBIG2 decoding as in DecodeFilteredImage, except the globals come
                        // from ReadJbig2Globals and the segment is saved as PNG, which later code
                        // loads as an image file.
                        MemoryStream source = decoded;
                        Jbig2Decoder decoder = new Jbig2Decoder();
                        MemoryStream globals = new MemoryStream();
                        if (imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 8)))
                        {
                            PdfObjectDictionary parameters = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfObjectDictionary;
                            if (parameters != null)
                            {
                                if (parameters.ContainsName(PdfNamedAction.DecryptString("", 8)))
                                {
                                    globals = ReadJbig2Globals(parameters);
                                }
                            }
                            else
                            {
                                PdfArray2 parameterArray = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfArray2;
                                parameters = parameterArray.GetItem(0) as PdfObjectDictionary;
                                if (parameters.ContainsName(PdfNamedAction.DecryptString("", 8)))
                                {
                                    globals = ReadJbig2Globals(parameters);
                                }
                            }
                            // Capacity is trimmed so GetBuffer hands over exactly the globals
                            // bytes.
                            if (globals.Length > 0L)
                            {
                                globals.Capacity = (int)globals.Length;
                                decoder.StreamData(globals.GetBuffer());
                            }
                        }
                        decoder.Load(source.ToArray());
                        ByteImage segment = decoder.GetDocumentSegment(0);
                        byte[] pixels = segment.ToBytes(true);
                        System.Drawing.Bitmap bilevel = new System.Drawing.Bitmap((int)ImageWidth, (int)ImageHeight, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                        System.Drawing.Imaging.BitmapData bitmapData = bilevel.LockBits(new System.Drawing.Rectangle(0, 0, (int)ImageWidth, (int)ImageHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, bilevel.PixelFormat);
                        int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bilevel.PixelFormat);
                        int bytesPerPixel = bitsPerPixel / 8;
                        int rowBytes = bytesPerPixel * (int)ImageWidth;
                        if (bytesPerPixel == 3)
                        {
                            rowBytes = bytesPerPixel * (int)ImageWidth;
                        }
                        else if (bytesPerPixel == 0)
                        {
                            rowBytes = (int)ImageWidth * bitsPerPixel / 8;
                            if ((int)ImageWidth * bitsPerPixel % 8 != 0)
                            {
                                rowBytes++;
                            }
                        }
                        else if (bytesPerPixel == 1)
                        {
                            rowBytes = bilevel.Width;
                        }
                        int offset = 0;
                        long address = bitmapData.Scan0.ToInt64();
                        for (int row = 0; row < ImageHeight; row++)
                        {
                            Marshal.Copy(pixels, offset, new IntPtr(address), rowBytes);
                            offset += rowBytes;
                            address += bitmapData.Stride;
                        }
                        bilevel.UnlockBits(bitmapData);
                        MemoryStream pngStream = new MemoryStream();
                        bilevel.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
                        bilevel.Dispose();
                        pngStream.Position = 0L;
                        decoded = pngStream;
                        break;
                    }
                    case 15:
                    {
                        // J2kImage.FromStream gets true only when the colour space name matches;
                        // the decoded bitmap is re-encoded as JPEG so later code can load it as an
                        // image file.
                        bool useColorSpace = false;
                        if (ResolveColorSpaceName() == PdfNamedAction.DecryptString("", 8))
                        {
                            useColorSpace = true;
                        }
                        byte[] encoded = new byte[decoded.Length];
                        decoded.Read(encoded, 0, encoded.Length);
                        BitmapSource j2kBitmap = J2kImage.FromStream(new MemoryStream(encoded), useColorSpace);
                        MemoryStream jpegStream = new MemoryStream();
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(j2kBitmap));
                        encoder.Save(jpegStream);
                        jpegStream.Position = 0L;
                        decoded = jpegStream;
                        break;
                    }
                }
            }
        }
        // Rewound so callers read from the start whatever the last filter left.
        decoded.Position = 0L;
        return decoded;
    }

    /// <summary>
    /// Reads the number directly or through one indirect reference; 0 when the dictionary or entry
    /// is missing.
    /// </summary>
    private float ReadWidth()
    {
        float value = 0f;
        if (imageDictionary != null && imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 7)))
        {
            IEnabledState entry = imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7));
            IndirectObjectEntry reference = entry as IndirectObjectEntry;
            if (reference != null)
            {
                IEnabledState target = reference.GetOrCreateObject();
                value = (target as PdfNumber).FloatValue;
            }
            else
            {
                value = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfNumber).FloatValue;
            }
        }
        return value;
    }

    /// <summary>
    /// Direct numbers only; 0 when the dictionary or entry is missing.
    /// </summary>
    private int ReadBitsPerComponent()
    {
        int value = 0;
        if (imageDictionary != null && imageDictionary.ContainsName(PdfNamedAction.DecryptString("", 12)))
        {
            value = (imageDictionary.GetItem(PdfNamedAction.DecryptString("", 12)) as PdfNumber).IntValue;
        }
        return value;
    }

    /// <summary>
    /// Follows the parameter entry to the globals stream and returns its bytes, decompressed with
    /// FlateStreamCompressor when its filter matches. With no filter the stream's own buffer is
    /// returned; with any other filter an empty stream comes back, and callers then load no
    /// globals.
    /// </summary>
    private MemoryStream ReadJbig2Globals(PdfObjectDictionary parameters)
    {
        MemoryStream result = new MemoryStream();
        // The entry must be an indirect reference to a stream; otherwise an as-cast yields null
        // and the next call throws.
        parameters = (parameters.GetItem(PdfNamedAction.DecryptString("", 0)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        MemoryStream buffer = (parameters as PdfStream).Buffer;
        string filter = string.Empty;
        if (parameters.ContainsName(PdfNamedAction.DecryptString("", 0)))
        {
            filter = (parameters.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfName).Encoded.ToString();
        }
        if (filter == PdfNamedAction.DecryptString("", 0))
        {
            buffer.Position = 0L;
            FlateStreamCompressor compressor = new FlateStreamCompressor();
            result = compressor.DecompressStream(buffer) as MemoryStream;
        }
        else if (filter == string.Empty)
        {
            result = buffer;
        }
        return result;
    }
}
