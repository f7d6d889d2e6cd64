/*
 * Decodes a PDF image object into a WPF BitmapSource. RenderBitmap is the entry point. If a static
 * render handler is registered, it hands the work to that handler. Otherwise it tries
 * DecodeRawSamples for streams holding exactly 3 or 4 bytes per pixel, then DecodeByFilter, which
 * picks a path from the filter name and falls back to DecodeDefault and image masking. Width,
 * Height, BitsPerComponent, ColorSpaceName and FilterNames are read from the dictionary on first
 * use and cached. Soft masks are decoded by a second decoder built on the mask object. Fields such
 * as palette, rowLength, pngColorType and decodeColor must hold values before DecodeByFilter reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Function;
using Color = System.Windows.Media.Color;

partial class PdfImageDecoder
{
    private ImageQualityMode imageQuality;
    private PageLayerRenderer renderer;
    /// <summary>
    /// Shared by every instance. While any handler is attached, RenderBitmap skips decoding
    /// entirely and loads whatever stream the handler puts into the event args.
    /// </summary>
    private static ImageRenderEventHandler imageRender;
    /// <summary>
    /// Compared in DecodeRawSamples to choose the four-component subtraction that uses the fourth
    /// byte of each pixel.
    /// </summary>
    private string colorSpaceKey;
    private float height;
    private PdfDictionary dictionary;
    private string colorSpaceName;
    private string[] filterNames;
    private Stream imageStream;
    private bool isLoaded;
    private float width;
    private byte[] iccProfile;
    private byte[] palette;
    /// <summary>
    /// Bytes per row of sample data. DecodeByFilter uses it both to check that the stream holds
    /// whole rows and as the row size passed to PngWriter.
    /// </summary>
    private int rowLength;
    private int pngColorType;
    private int bitsPerComponent;
    /// <summary>
    /// When set, together with a palette or a whole-row stream, DecodeByFilter decodes the bytes
    /// itself instead of handing them to the WPF decoder.
    /// </summary>
    private bool useRawData;
    private bool hasPredictor;
    private bool isCancelled;
    private PDFColorSpace colorSpace;
    /// <summary>
    /// Three multipliers applied to a single one-byte sample to produce red, green and blue in the
    /// one-byte-per-pixel filter path.
    /// </summary>
    private float[] decodeColor;
    private PDFFunction function;
    private PDFColorSpace baseColorSpace;
    private bool isResolved;
    private bool isInterpolated;

    internal ImageQualityMode ImageQuality
    {
        get { return imageQuality; }
        set { imageQuality = value; }
    }

    internal bool IsCancelled
    {
        get { return isCancelled; }
        set { isCancelled = value; }
    }

    internal static void AddImageRender(ImageRenderEventHandler handler) { imageRender += handler; }
    internal static void RemoveImageRender(ImageRenderEventHandler handler) { imageRender -= handler; }

    /// <summary>
    /// Zero means "not read yet", so an image whose stored height is 0 calls ReadHeight again on
    /// every access.
    /// </summary>
    internal float Height
    {
        get
        {
            if (height == 0)
            {
                height = ReadHeight();
            }
            return height;
        }
    }

    /// <summary>
    /// Zero means "not read yet", so the value is read from the dictionary once and then cached.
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
    /// Null means "not read yet". The setter can override the name read from the dictionary or
    /// reset it to null to force a re-read.
    /// </summary>
    internal string ColorSpaceName
    {
        get
        {
            if (colorSpaceName == null)
            {
                colorSpaceName = ReadColorSpaceName();
            }
            return colorSpaceName;
        }
        set { colorSpaceName = value; }
    }

    internal string[] FilterNames
    {
        get
        {
            if (filterNames == null)
            {
                filterNames = ReadFilterNames();
            }
            return filterNames;
        }
        set { filterNames = value; }
    }

    /// <summary>
    /// The getter requires the dictionary to be a PdfStreamContent. Any stream assigned through the
    /// setter must be a MemoryStream, or the cast here throws InvalidCastException.
    /// </summary>
    public MemoryStream ImageStream
    {
        get
        {
            if (imageStream == null)
            {
                imageStream = (dictionary as PdfStreamContent).GetContentStream();
            }
            return (MemoryStream)imageStream;
        }
        set { imageStream = value; }
    }

    internal float Width
    {
        get
        {
            if (width == 0)
            {
                width = ReadWidth();
            }
            return width;
        }
    }

    internal bool IsInterpolated
    {
        get { return isInterpolated; }
        set { isInterpolated = value; }
    }

    internal bool IsEnabled = true;

    public PdfImageDecoder() { }

    /// <summary>
    /// A source that is not a PdfDictionary leaves dictionary null, and every lazy property that
    /// reads from it will then fail.
    /// </summary>
    public PdfImageDecoder(PageLayerRenderer pageRenderer, IFlagHolder source)
    {
        dictionary = source as PdfDictionary;
        renderer = pageRenderer;
    }

    public BitmapSource Render()
    {
        return RenderBitmap(false);
    }

    /// <summary>
    /// Any exception thrown during decoding is caught and turned into a null result, so callers
    /// must treat null as "image could not be rendered".
    /// </summary>
    public BitmapSource RenderBitmap(bool forceDecode)
    {
        Stream stream = null;
        BitmapSource result;
        try
        {
            // Cleared at the start of each render so that a cancellation from an earlier render
            // does not carry over.
            isCancelled = false;
            ImageRenderEventArgs args = new ImageRenderEventArgs(this);
            if (imageRender != null)
            {
                // The handler receives this decoder in the args and must fill args.ImageStream.
                // Opacity and masking are not applied on this path.
                imageRender(null, args);
                return ImageUtils.LoadBitmap(args.ImageStream);
            }
            stream = GetImageData();
            // The position is rewound because DecodeRawSamples reads from the current position.
            // DecodeRawSamples returns null before reading anything on a length mismatch, so
            // DecodeByFilter also starts at byte zero.
            stream.Position = 0;
            BitmapSource bitmap = DecodeRawSamples(stream);
            if (bitmap == null)
            {
                bitmap = DecodeByFilter(stream, forceDecode);
            }
            Color fillColor = renderer.GetFillColor();
            // The fill colour's alpha becomes the image opacity. For example, alpha 128 gives
            // about 0.502 and the bitmap is faded. Alpha 0 and alpha 255 both leave it unchanged.
            float opacity = fillColor.A / 255f;
            if (opacity != 0 && opacity != 1)
            {
                bitmap = ImageUtils.SetOpacity(bitmap, opacity);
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
    /// The filter name is compared against fixed names. Each matched branch may return early.
    /// Anything unmatched, or any branch that leaves bitmap null, falls through to DecodeDefault
    /// and then to image-mask handling.
    /// </summary>
    private BitmapSource DecodeByFilter(Stream stream, bool forceDecode)
    {
        BitmapSource bitmap = null;
        string filter = GetFilter();

        if (filter != null)
        {
            if (filter == PdfNamedAction.b(String.Empty, 64))
            {
                // This path needs exactly one byte per pixel. For example, a 10×4 image needs a
                // 40-byte stream, and any other length skips straight to the fallback.
                if (stream.Length == (int)Width * (int)Height)
                {
                    byte[] samples = new byte[stream.Length];
                    stream.Read(samples, 0, samples.Length);

                    PixelBuffer buffer = new PixelBuffer((int)Width, (int)Height);
                    int index = 0;
                    for (int row = 0; row < Height; row++)
                    {
                        for (int col = 0; col < Width; col++)
                        {
                            // Each grey sample is scaled by the three decodeColor factors. For
                            // example, factors 1, 0.5, 0 and sample 200 give red 200, green 100,
                            // blue 0, and the casts truncate fractions. The pixel is always
                            // opaque.
                            buffer.SetPixel(col, row, (byte)(decodeColor[0] * samples[index]), (byte)(decodeColor[1] * samples[index]), (byte)(decodeColor[2] * samples[index]), (byte)255);
                            index++;
                        }
                    }
                    samples = null;
                    bitmap = buffer.ToBitmapSource();
                    buffer.Clear();
                    return bitmap;
                }
            }
            else if (filter == PdfNamedAction.b(String.Empty, 19) || filter == PdfNamedAction.b(String.Empty, 27))
            {
                // With raw data and a palette present, the bytes are expanded through the palette
                // by DecodeIndexed. Otherwise the stream is assumed to be a complete encoded image
                // for the WPF decoder.
                if (useRawData && palette != null)
                {
                    byte[] data = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(data, 0, data.Length);
                    return DecodeIndexed((int)Width, (int)Height, BitsPerComponent, data, palette, pngColorType);
                }
                bitmap = ImageUtils.LoadBitmap(stream);
            }
            else if (filter == PdfNamedAction.b(String.Empty, 23))
            {
                // The stream must hold whole rows. For example, rowLength 31 with a 310-byte
                // stream means 10 rows. A PNG is then rebuilt in memory: header, optional ICC
                // profile and palette, compressed rows, end chunk.
                if ((useRawData || hasPredictor) && stream.Length % rowLength == 0)
                {
                    byte[] data = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(data, 0, data.Length);

                    MemoryStream ms = new MemoryStream();
                    PngWriter writer = new PngWriter(ms);
                    writer.WriteHeader((int)Width, (int)Height, BitsPerComponent, pngColorType);
                    if (iccProfile != null)
                    {
                        writer.WriteIccProfile(iccProfile);
                    }
                    if (palette != null)
                    {
                        writer.WritePalette(palette);
                    }
                    writer.WriteCompressData(data, rowLength);
                    writer.WriteEnd();
                    ms.Position = 0;

                    bitmap = ImageUtils.LoadBitmap(ms);
                }
                else
                {
                    bitmap = ImageUtils.LoadBitmap(stream);
                }

                // A soft mask given as a stream is decoded by its own decoder, and its values are
                // applied as alpha. If ApplyMask returns null, the unmasked bitmap continues to
                // the image-mask step below.
                if (GetMask() is PdfStreamContent)
                {
                    PdfImageDecoder maskDecoder = new PdfImageDecoder(renderer, GetMask());
                    string[] maskFilters = maskDecoder.FilterNames;
                    BitmapSource masked;
                    // A single mask filter containing the fixed name is read as an encoded bitmap
                    // file. Any other filter list goes through DecodeRaster.
                    if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.b(String.Empty, 46)) >= 0)
                    {
                        masked = ImageUtils.ApplyMask(bitmap, maskDecoder.DecodeBitmapFile(maskDecoder.GetImageData(), true));
                    }
                    else
                    {
                        masked = ImageUtils.ApplyMask(bitmap, maskDecoder.DecodeRaster(maskDecoder.GetImageData(), true));
                    }
                    if (masked != null)
                    {
                        return masked;
                    }
                }
            }
        }

        if (bitmap == null)
        {
            bitmap = DecodeDefault(stream);
        }
        // Ordinary images are returned as decoded. Image masks are recoloured so that their
        // painted areas take the current fill.
        if (!IsImageMask())
        {
            return bitmap;
        }
        bitmap = ApplyImageMask(bitmap);
        return bitmap;
    }

    /// <summary>
    /// Recolours a decoded stencil mask. Indexed bitmaps get a new palette built from
    /// GetGrayColor(1). 32-bit BGRA bitmaps are rewritten pixel by pixel. Any other format is
    /// returned untouched.
    /// </summary>
    private BitmapSource ApplyImageMask(BitmapSource source)
    {
        BitmapSource result = source;
        if (source == null)
        {
            return result;
        }
        if (source.Format.Equals(PixelFormats.Indexed1) || source.Format.Equals(PixelFormats.Indexed4) || source.Format.Equals(PixelFormats.Indexed8))
        {
            FormatConvertedBitmap converted = new FormatConvertedBitmap();
            converted.BeginInit();
            converted.Source = source;
            converted.DestinationFormat = source.Format;
            BitmapPalette sourcePalette = source.Palette;
            List<Color> colors = new List<Color>();
            // Only the leading palette entries with a zero red value are added, each mapped to the
            // fill-based grey. A source with a single palette entry keeps its original palette.
            if (sourcePalette.Colors.Count > 1)
            {
                if (sourcePalette.Colors[0].R == 0)
                {
                    colors.Add(GetGrayColor(1));
                    if (sourcePalette.Colors[1].R == 0)
                    {
                        colors.Add(GetGrayColor(1));
                    }
                }
                converted.DestinationPalette = new BitmapPalette(colors);
                converted.EndInit();
                result = converted;
            }
        }
        if (source.Format == PixelFormats.Bgra32 || source.Format == PixelFormats.Pbgra32)
        {
            // For Bgra32 and Pbgra32 the stride is always 4 × width, which is already a multiple
            // of 4, so the rounding below does not change it for these formats.
            int stride = source.Format.BitsPerPixel / 8 * source.PixelWidth;
            if (stride % 4 != 0)
            {
                stride = stride + 4 - stride % 4; //compute stride
            }
            byte[] data = ImageUtils.GetPixels(source, true);
            Color fillColor = GetGrayColor(1);
            for (int i = 0; i < Height; ++i)
            {
                for (int j = 0; j < Width; ++j)
                {
                    // Only the first byte of each pixel, the blue channel in BGRA order, is
                    // tested. A non-zero blue makes the pixel fully transparent, and zero paints
                    // it with the fill colour at full alpha.
                    if (0 != data[(i * stride) + (4 * j)])
                    {
                        data[(i * stride) + (4 * j)] = 0;
                        data[(i * stride) + (4 * j) + 1] = 0;
                        data[(i * stride) + (4 * j) + 2] = 0;
                        data[(i * stride) + (4 * j) + 3] = 0;
                    }
                    else
                    {
                        data[(i * stride) + (4 * j)] = fillColor.B;
                        data[(i * stride) + (4 * j) + 1] = fillColor.G;
                        data[(i * stride) + (4 * j) + 2] = fillColor.R;
                        data[(i * stride) + (4 * j) + 3] = 255;
                    }
                }
            }
            // The output size comes from the lazily read Width and Height, not from
            // source.PixelWidth, so the two must agree for the stride and data length to fit.
            result = BitmapSource.Create((int)Width, (int)Height, 96, 96, PixelFormats.Bgra32, null, data, stride);
        }
        return result;
    }

    /// <summary>
    /// Wraps the raw stream bytes as a Cmyk32 bitmap. The stride is the bits per component over 8,
    /// times the width, rounded up to a multiple of 4. For example, 8 bits and width 10 give 10,
    /// rounded up to 12.
    /// </summary>
    private BitmapSource DecodeCmyk(Stream stream, int pixelWidth, int pixelHeight)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int stride = ReadBitsPerComponent() / 8 * pixelWidth;
        if (stride % 4 != 0)
        {
            stride = stride + 4 - stride % 4;
        }
        return BitmapSource.Create(pixelWidth, pixelHeight, 96, 96, PixelFormats.Cmyk32, null, data, stride);
    }

    /// <summary>
    /// Handles uncompressed images holding exactly 3 or 4 bytes per pixel and returns null for any
    /// other length, leaving the stream unread. Transparency comes from a soft-mask stream if there
    /// is one, otherwise from a six-value colour-key array.
    /// </summary>
    private BitmapSource DecodeRawSamples(Stream stream)
    {
        RasterImage mask = null;
        int pixelWidth = (int)Width;
        int pixelHeight = (int)Height;
        byte[] keyRange = null;

        if (stream.Length != pixelWidth * pixelHeight * 3 && stream.Length != pixelWidth * pixelHeight * 4)
        {
            return null;
        }
        int bytesPerPixel = 3;
        // For a 2×2 image, a 12-byte stream gives 3 bytes per pixel and a 16-byte stream gives 4.
        if (stream.Length == pixelWidth * pixelHeight * 4)
        {
            bytesPerPixel = (int)(stream.Length / (pixelWidth * pixelHeight));
        }

        byte[] samples = new byte[stream.Length];
        stream.Read(samples, 0, samples.Length);

        PdfArray keyArray = GetMask() as PdfArray;
        // A six-element mask array is read as three low/high byte pairs. GetKeyAlpha compares each
        // pixel's three bytes against these pairs to decide its alpha.
        if (keyArray != null && keyArray.Count == 6)
        {
            keyRange = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                keyRange[i] = (byte)(keyArray[i] as PdfNumber).IntValue;
            }
        }
        if (GetMask() is PdfStreamContent)
        {
            PdfImageDecoder maskDecoder = new PdfImageDecoder(renderer, GetMask());
            string[] maskFilters = maskDecoder.FilterNames;
            // Chooses between the two mask decoders the same way DecodeByFilter does, but matches
            // a different fixed name.
            if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.b(String.Empty, 17)) >= 0)
            {
                mask = maskDecoder.DecodeBitmapFile(maskDecoder.GetImageData(), true);
            }
            else
            {
                mask = maskDecoder.DecodeRaster(maskDecoder.GetImageData(), true);
            }
        }

        PixelBuffer buffer = new PixelBuffer(pixelWidth, pixelHeight);
        uint alphaMask = 0xFF000000u;
        int offset = 0;
        for (int y = 0; y < pixelHeight; y++)
        {
            for (int x = 0; x < pixelWidth; x++)
            {
                byte first = samples[offset];
                byte second = samples[offset + 1];
                byte third = samples[offset + 2];
                if (mask != null)
                {
                    int colorArgb = ImageUtils.ToArgb(Color.FromArgb(255, first, second, third));
                    int maskArgb = mask.GetPixel(x, y).ToArgb();
                    // Takes only the alpha byte from the mask pixel and only the colour bytes from
                    // the image pixel. The result is the image colour with the mask's
                    // transparency.
                    long argb = ((uint)maskArgb & 0xFF000000L) | (uint)(colorArgb & (int)~alphaMask);
                    Color color = ImageUtils.FromArgb((int)argb);
                    buffer.SetPixel(x, y, color.R, color.G, color.B, color.A);
                }
                else
                {
                    byte alpha = ImageUtils.GetKeyAlpha(first, second, third, keyRange);
                    if (bytesPerPixel != 4)
                    {
                        buffer.SetPixel(x, y, first, second, third, alpha, bytesPerPixel);
                    }
                    else if (colorSpaceKey == PdfNamedAction.b(String.Empty, 17))
                    {
                        // Four-component samples in the matching colour space are turned into RGB
                        // by subtracting both the component and the fourth byte from 255, clamped
                        // at 0. For example, 100 with a fourth byte of 50 gives 105, and 200 with
                        // 100 gives 0.
                        byte black = samples[offset + 3];
                        buffer.SetPixel(x, y, (byte)Math.Max(255 - first - black, 0), (byte)Math.Max(255 - second - black, 0), (byte)Math.Max(255 - third - black, 0), alpha, bytesPerPixel);
                    }
                    else
                    {
                        // Other four-byte pixels invert their first three bytes and ignore the
                        // fourth. For example, 0, 128, 255 becomes 255, 127, 0.
                        buffer.SetPixel(x, y, (byte)(255 - first), (byte)(255 - second), (byte)(255 - third), alpha, bytesPerPixel);
                    }
                }
                // Advancing by bytesPerPixel keeps the offset aligned to pixel starts in both the
                // 3-byte and the 4-byte layout.
                offset += bytesPerPixel;
            }
        }
        return buffer.ToBitmapSource();
    }

    /// <summary>
    /// With the default fill, returns black whose alpha is the level scaled to 0–255 and rounded.
    /// For example, 1 gives 255 and 0.5 gives 128. With any other fill, returns that fill fully
    /// opaque and ignores the level.
    /// </summary>
    public virtual Color GetGrayColor(double level)
    {
        if (renderer.GetFillColor() == DefaultColorSpace.DefaultColor)
        {
            byte alpha = (byte)((255 * level) + 0.5);
            return Color.FromArgb(alpha, 0, 0, 0);
        }
        else
        {
            return Color.FromArgb(255, renderer.GetFillColor().R, renderer.GetFillColor().G, renderer.GetFillColor().B);
        }
    }

    /// <summary>
    /// Reads width × height bytes, reverses a per-row differencing of the samples, and returns them
    /// as an opaque grey RasterImage. The stream is rewound before and after reading.
    /// </summary>
    internal RasterImage DecodeLzw(Stream stream)
    {
        int bits = BitsPerComponent;
        int colors = GetColors();
        int columns = GetColumns();
        int pixelWidth = (int)Width, pixelHeight = (int)Height;
        byte[] output = new byte[pixelHeight * pixelWidth];
        byte[] rowData = new byte[pixelWidth];
        stream.Position = 0;
        stream.Read(output, 0, pixelHeight * pixelWidth);
        stream.Position = 0;

        long outIndex = 0;
        int codeValue = 0;
        int accumulated = 0;
        int bitCount = 0;
        int pending = 0;

        if (bits == 1)
        {
            byte value = rowData[0];
            codeValue = codeValue << 8 | value;
            output[outIndex++] = (byte)((value ^ codeValue >> colors) & 255);
            codeValue &= 65535;
        }
        else if (bits == 8)
        {
            // For 8-bit samples, each row is read again from the stream. The first `colors` bytes
            // are copied as they are, and every later byte is added to the byte `colors` places
            // earlier. For example, with colors 1 a row 10, 5, 3 becomes 10, 15, 18, with byte
            // addition wrapping at 256.
            for (int row = 0; row < pixelHeight; row++)
            {
                stream.Read(rowData, 0, pixelWidth);
                int index = 0;
                for (; index < colors; index++)
                {
                    output[outIndex++] = rowData[index];
                }
                for (; index < pixelWidth; index++)
                {
                    output[outIndex] = (byte)(output[outIndex - colors] + rowData[index]);
                    outIndex++;
                }
            }
        }
        else
        {
            int[] samples = new int[colors + 1];
            // For example, 4 bits gives a mask of 15. Samples are unpacked bit by bit, summed with
            // the previous sample of the same component, and packed back into whole output bytes.
            int sampleMask = (1 << bits) - 1;
            int inIndex = 0;
            long writeIndex = outIndex;
            for (int col = 0; col < columns; col++)
            {
                for (int component = 0; component < colors; component++)
                {
                    if (bitCount < bits)
                    {
                        codeValue = codeValue << 8 | rowData[inIndex++] & 255;
                        bitCount += 8;
                    }
                    // Addition binds tighter than &, so the previous sample plus the new delta is
                    // masked as a whole. For example, with 4 bits, 14 + 3 = 17, and 17 & 15 = 1.
                    samples[component] = samples[component] + (codeValue >> bitCount - bits) & sampleMask;
                    bitCount -= bits;
                    accumulated = accumulated << bits | samples[component];
                    pending += bits;
                    if (pending >= 8)
                    {
                        output[writeIndex++] = (byte)(accumulated >> pending - 8 & 255);
                        pending -= 8;
                    }
                }
            }
            // Leftover bits that do not fill a whole byte are shifted to the high end of one last
            // output byte.
            if (pending > 0)
            {
                output[writeIndex++] = (byte)((accumulated << 8 - pending) + (codeValue & (1 << 8 - pending) - 1));
            }
        }

        stream.Position = 0;
        RasterImage image = new RasterImage(pixelWidth, pixelHeight);
        int pos = 0;
        for (int y = 0; y < pixelHeight; y++)
        {
            for (int x = 0; x < pixelWidth; x++)
            {
                // Each output byte becomes one opaque grey pixel, consumed in row-major order.
                Color gray = Color.FromArgb(255, output[pos], output[pos], output[pos]);
                image.SetPixel(x, y, gray.R, gray.G, gray.B, gray.A);
                pos++;
            }
        }
        return image;
    }

    /// <summary>
    /// Decodes an encoded image file through System.Drawing. It copies at most width × height bytes
    /// from the locked pixels, then derives per-pixel values from a luma mix of three source bytes.
    /// Any exception during unpacking is swallowed, and the partly filled image is returned.
    /// </summary>
    internal RasterImage DecodeBitmapFile(Stream stream, bool asAlpha)
    {
        int pixelWidth = (int)Width, pixelHeight = (int)Height;
        System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, pixelWidth, pixelHeight);
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        IntPtr ptr = bitmapData.Scan0;
        byte[] rgbValues = new byte[pixelWidth * pixelHeight];
        // The copy is capped by both the target array and the locked buffer size, so a bitmap
        // smaller than expected does not overrun native memory.
        Marshal.Copy(ptr, rgbValues, 0, Math.Min(rgbValues.Length, GetLockedLength(bitmapData)));
        bitmap.UnlockBits(bitmapData);
        int bitsPerSample = BitsPerComponent;
        RasterImage image = new RasterImage(pixelWidth, pixelHeight);
        try
        {
            for (int j = 0; j < pixelHeight; j++)
            {
                int bitBuffer = 0;
                int bitCount = 0;
                for (int i = 0; i < pixelWidth; i++)
                {
                    if (bitCount < bitsPerSample)
                    {
                        bitBuffer <<= 8;
                        // Uses the standard luma weights 0.299, 0.587 and 0.114 to collapse three
                        // bytes into one grey byte.
                        byte gray = (byte)(0.299 * rgbValues[bitCount++] + 0.587 * rgbValues[bitCount++] + 0.114 * rgbValues[bitCount++]);
                        bitBuffer |= gray;
                        bitCount += 8;
                    }
                    // Takes the top bitsPerSample bits of the buffer and then clears them. For
                    // example, with 1 bit, buffer 0xB4 and bitCount 8, the pixel is 1, the buffer
                    // becomes 0x34 and bitCount becomes 7.
                    byte pixel = (byte)(bitBuffer >> (bitCount - bitsPerSample));
                    bitBuffer ^= pixel << (bitCount - bitsPerSample);
                    bitCount -= bitsPerSample;
                    Color mask;
                    if (asAlpha)
                    {
                        mask = Color.FromArgb(pixel, 255, 255, 255);
                    }
                    else
                    {
                        mask = Color.FromArgb(255, pixel, pixel, pixel);
                    }
                    image.SetPixel(i, j, mask.R, mask.G, mask.B, (byte)255);
                }
            }
        }
        catch (Exception)
        {
        }
        return image;
    }

    /// <summary>
    /// Maps the sample at a pixel index to an opaque colour through the colour space. A null space
    /// gives default(Color), and unsupported space types give opaque black. ToRGB results are read
    /// in reverse order, with index 2 used as red.
    /// </summary>
    private static Color GetPixelColor(byte[] data, PDFColorSpace pixelColorSpace, int index)
    {
        float[] rgb;
        float[] components;
        float red, green, blue;
        if (pixelColorSpace == null)
        {
            return default(Color);
        }

        int componentCount;
        switch (pixelColorSpace.ColorSpace)
        {
            case ColorSpaceType.Gray:
                components = new float[] { data[index] };
                rgb = pixelColorSpace.ToRGB(components);
                // For grey and RGB the ToRGB output is used as it is, without scaling by 255, so
                // it is expected to be already in the 0–255 range.
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
            case ColorSpaceType.RGB:
                components = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2] };
                rgb = pixelColorSpace.ToRGB(components);
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
            case ColorSpaceType.CMYK:
                componentCount = 4;
                AlternateColorSpace alternate = pixelColorSpace as AlternateColorSpace;
                if (alternate != null)
                {
                    PDFFunction alternateFunction = alternate.Function;
                    // The alternate function's domain holds a min/max pair per input, so its
                    // length over 2 is the component count. The index is rescaled to match. For
                    // example, domain length 6 gives 3 components, and index 8 becomes 6.
                    componentCount = alternateFunction.Domain.Length / 2;
                    index = index * componentCount / 4;
                }
                break;
            default:
                return Color.FromArgb(255, 0, 0, 0);
        }

        if (componentCount == 3)
        {
            // An index past the end of the data falls back to the last complete pixel's bytes
            // instead of throwing.
            if (index * 3 < data.Length && index * 3 + 2 < data.Length)
            {
                components = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2], 1f };
            }
            else
            {
                components = new float[] { data[data.Length - 3], data[data.Length - 2], data[data.Length - 1], 1f };
            }
            // Bytes are divided by 255 only when one exceeds 1, so triples made only of 0s and 1s
            // are treated as already normalised.
            if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
            {
                components[0] = components[0] / 255f;
                components[1] = components[1] / 255f;
                components[2] = components[2] / 255f;
            }
        }
        else
        {
            if (index * 4 < data.Length && index * 4 + 3 < data.Length)
            {
                components = new float[] { data[index * 4], data[index * 4 + 1], data[index * 4 + 2], data[index * 4 + 3] };
            }
            else
            {
                components = new float[] { data[data.Length - 4], data[data.Length - 3], data[data.Length - 2], data[data.Length - 1] };
            }
            // Four-component values are always normalised to 0–1 before ToRGB. The result is
            // scaled back to 0–255 below.
            components[0] = components[0] / 255f;
            components[1] = components[1] / 255f;
            components[2] = components[2] / 255f;
            components[3] = components[3] / 255f;
        }
        rgb = pixelColorSpace.ToRGB(components);
        red = rgb[2] * 255f;
        green = rgb[1] * 255f;
        blue = rgb[0] * 255f;
        return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
    }

    /// <summary>
    /// Builds a PdfArray from whitespace-separated text, splitting on spaces and newlines and
    /// skipping the empty tokens that repeated separators produce. Tokens with the fixed prefix
    /// become names without their first character. Tokens starting with a digit become
    /// invariant-culture numbers.
    /// </summary>
    private PdfArray ParseArray(string text)
    {
        PdfArray array = new PdfArray();
        string[] tokens = text.Split(new char[] { ' ', '\n' });
        foreach (string token in tokens)
        {
            if (token == "")
            {
                continue;
            }
            if (token.StartsWith(PdfNamedAction.b(String.Empty, 12)))
            {
                array.Add(new PdfName(token.Substring(1)));
            }
            else if (token.StartsWith(PdfNamedAction.b(String.Empty, 12)) && token.EndsWith(PdfNamedAction.b(String.Empty, 12)))
            {
                array.Add(new PdfString(token.Substring(1, token.Length - 2)));
            }
            else if (char.IsNumber(token[0]))
            {
                array.Add(new PdfNumber(float.Parse(token, CultureInfo.InvariantCulture)));
            }
            else if (token.StartsWith(PdfNamedAction.b(String.Empty, 12)) && token.EndsWith(PdfNamedAction.b(String.Empty, 12)))
            {
                string hex = token.Substring(1, token.Length - 2);
                string decoded = "";
                for (int pos = 0; pos <= hex.Length - 2; pos += 2)
                {
                    string pair = hex.Substring(pos, 2);
                    decoded += (char)long.Parse(pair, NumberStyles.HexNumber);
                }
                array.Add(new PdfString(decoded));
            }
        }
        return array;
    }

    /// <summary>
    /// Any failure while creating the colour space is swallowed and turned into null, so callers
    /// must check for null.
    /// </summary>
    internal PDFColorSpace GetColorSpace(string name)
    {
        PDFColorSpace result = null;
        try
        {
            result = PDFColorSpace.Create(new PdfName(name), dictionary);
        }
        catch (Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// Decodes an encoded image through System.Drawing, converts each pixel through the target
    /// colour space, and returns the RGB result as a stream. The row size depends on the pixel
    /// format. For example, width 10 at 1 bit per pixel rounds up to 2 bytes per row.
    /// </summary>
    private MemoryStream ConvertToRgb(PDFColorSpace targetColorSpace, int pixelWidth, int pixelHeight, byte[] data)
    {
        byte[] rgb = new byte[3];
        System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(new MemoryStream(data)) as System.Drawing.Bitmap;
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Width, (int)Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        int stride = bitmapData.Stride;
        IntPtr scan0 = bitmapData.Scan0;
        int bitPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
        int bytesPerPixel = bitPerPixel / 8;
        // 24-bit rows use the absolute stride, including GDI+ row padding. Formats with 2 or 4
        // bytes per pixel use the unpadded width × bytes, and they match no case in the switch
        // below.
        int rowSize = bytesPerPixel == 3 ? Math.Abs(stride) : bytesPerPixel * (int)Width;
        if (bytesPerPixel == 0)
        {
            rowSize = (int)Width * bitPerPixel / 8;
            if ((int)Width * bitPerPixel % 8 != 0)
            {
                rowSize++;
            }
        }
        else if (bytesPerPixel == 1)
        {
            rowSize = bitmap.Width;
            if (stride != rowSize)
            {
                rowSize = stride;
            }
        }

        byte[] buf = new byte[rowSize * pixelHeight];
        Marshal.Copy(scan0, buf, 0, Math.Min(buf.Length, GetLockedLength(bitmapData)));
        bitmap.UnlockBits(bitmapData);
        bitmap.Dispose();
        RasterImage rgbBitmap = new RasterImage(pixelWidth, pixelHeight);
        float[] value;
        for (int row = 0; row < pixelHeight; row++)
        {
            for (int col = 0; col < pixelWidth; col++)
            {
                int idx = (bytesPerPixel == 0 ? col / 8 : col * bytesPerPixel) + row * rowSize;
                byte color = buf[idx];
                switch (bytesPerPixel)
                {
                    case 0:
                        // For 1-bit data only the first column of each byte does the work. It
                        // unpacks all eight bits, most significant first, and skips bits past the
                        // image width.
                        if (col % 8 != 0)
                        {
                            break;
                        }
                        for (int i = 0; i < 8; i++)
                        {
                            if (col + i >= pixelWidth)
                            {
                                continue;
                            }
                            byte pixel = (byte)(color >> 7 - i & 1);
                            value = targetColorSpace.ToRGB(new float[] { ToComponent(pixel) });
                            rgb[0] = (byte)(value[0] * 255);
                            rgb[1] = (byte)(value[1] * 255);
                            rgb[2] = (byte)(value[2] * 255);
                            rgbBitmap.SetPixel(col + i, row, rgb[0], rgb[1], rgb[2], (byte)255);
                        }
                        break;
                    case 1:
                        value = targetColorSpace.ToRGB(new float[] { ToComponent(color) });
                        rgb[0] = (byte)(value[0] * 255);
                        rgb[1] = (byte)(value[1] * 255);
                        rgb[2] = (byte)(value[2] * 255);
                        rgbBitmap.SetPixel(col, row, rgb[0], rgb[1], rgb[2], (byte)255);
                        break;
                    case 3:
                        // GDI+ stores 24-bit pixels as blue, green, red, so the bytes are passed
                        // in reverse to give the colour space red, green, blue.
                        value = targetColorSpace.ToRGB(new float[] { ToComponent(buf[idx + 2]), ToComponent(buf[idx + 1]), ToComponent(color) });
                        rgb[0] = (byte)(value[0] * 255);
                        rgb[1] = (byte)(value[1] * 255);
                        rgb[2] = (byte)(value[2] * 255);
                        rgbBitmap.SetPixel(col, row, rgb[0], rgb[1], rgb[2], (byte)255);
                        break;
                }
            }
        }
        return rgbBitmap.ToStream();
    }

    private float ToComponent(byte value)
    {
        return value / 255f;
    }

    /// <summary>
    /// Takes the absolute stride because bottom-up bitmaps report a negative one. It multiplies in
    /// long and clamps to int.MaxValue, so a huge bitmap cannot overflow. For example, stride -40
    /// and height 5 give 200.
    /// </summary>
    private static int GetLockedLength(System.Drawing.Imaging.BitmapData bitmapData)
    {
        return (int)Math.Min((long)Math.Abs(bitmapData.Stride) * bitmapData.Height, int.MaxValue);
    }

    /// <summary>
    /// Turns each group of three bytes into 255 minus each byte. For example, 0, 128, 255 becomes
    /// 255, 127, 0. Bytes of the result that the loop does not reach stay zero.
    /// </summary>
    private byte[] InvertCmy(byte[] source)
    {
        byte[] data = new byte[source.Length];
        double c, m, y, r, g, b;

        int newIdx = 0;
        int idx = 0;
        while (idx + 3 < source.Length)
        {
            c = (source[idx] & 0xff);
            m = (source[idx + 1] & 0xff);
            y = (source[idx + 2] & 0xff);
            r = 255 - c;
            g = 255 - m;
            b = 255 - y;
            data[newIdx++] = (byte)r;
            data[newIdx++] = (byte)g;
            data[newIdx++] = (byte)b;
            idx += 3;
        }
        return data;
    }
}
