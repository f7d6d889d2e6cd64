/*
 * Turns one PDF image dictionary into a WPF BitmapSource. GetImageSource is the entry point: a
 * handler attached to the static ImageRenderEvent can supply the image itself; otherwise
 * GetDecodedStream runs the Filter chain in order, and the result is tried as raw RGB/CMYK pixels,
 * then through a color-space-specific path, then through bilevel and generic fallbacks, before
 * image masks, soft masks and page background alpha are applied. Width, Height, BitsPerComponent,
 * the filters and the color space are read lazily from the dictionary and cached in fields.
 * Resolving ColorSpace also fills colorType, bytesPerRow, palette, iccProfile, defaultValues and
 * the separation function, and decoding sets the Flate/CCITT flags, so those must run before the
 * PNG and indexed paths read them. Any exception during GetImageSource yields null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;
using LanvoDex.General.Render.Function;
namespace LanvoDex.Rform
{
    /// <summary>
    /// One instance wraps one image dictionary and the page it is drawn on; the cached values and
    /// flags below are shared by the decoding steps, so an instance is meant to render a single
    /// image.
    /// </summary>
    internal class Image
    {
        private ImageQualityMode imageQuality;
        /// <summary>
        /// Supplies the current and page resource dictionaries for named color spaces and the
        /// background color used for alpha and mask painting.
        /// </summary>
        private PageContext page;
        /// <summary>
        /// Cache for the ColorSpace property; null means not yet resolved, and a value still
        /// starting with '/' means a resource key that has not been found yet.
        /// </summary>
        private string colorSpaceName;
        /// <summary>
        /// Zero means "not read yet", so an image whose Height is absent or zero is re-read from
        /// the dictionary on every access; width and bitsPerComponent behave the same way.
        /// </summary>
        private float height;
        private PdfDictionary imageDictionary;
        private string filter;
        /// <summary>
        /// The whole filter chain in application order, as opposed to filter, which holds only the
        /// first name.
        /// </summary>
        private string[] filters;
        /// <summary>
        /// Encoded bytes of the image; the JBIG2 fallback in GetFallbackBitmap replaces it with a
        /// re-encoded JPEG.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// Once IsImageMask has set this to true nothing in this class sets it back to false.
        /// </summary>
        private bool isImageMask;
        private float width;
        /// <summary>
        /// Decompressed ICC profile data from an ICCBased array, written into the PNG built for
        /// ICCBased images.
        /// </summary>
        private byte[] iccProfile;
        /// <summary>
        /// Raw lookup table of an Indexed color space as returned by ReadPalette; DecodeIndexed
        /// reads entries from it by index.
        /// </summary>
        private byte[] palette;
        /// <summary>
        /// Bytes per row of decoded samples, set in GetColorSpaceName; used as the PNG row length
        /// and as the divisor that checks whether an ICCBased stream holds whole rows.
        /// </summary>
        private int bytesPerRow;
        /// <summary>
        /// Color family code set by GetColorSpaceName: 0 gray, 1 CMYK, 2 RGB, 3 indexed over RGB, 4
        /// separation; DecodeIndexed chooses its base color space from it and it is passed to the
        /// PNG header.
        /// </summary>
        private int colorType;
        private int bitsPerComponent;
        /// <summary>
        /// Set by GetDecodedStream when a Flate or CCITT filter runs; GetBitmapSource only trusts
        /// the decoded bytes as plain samples when one of these is true.
        /// </summary>
        private bool isFlateDecoded;
        private bool isCcittDecoded;
        /// <summary>
        /// True after CreateBilevelBitmap produced the image; GetImageSource clears it at the start
        /// of each render.
        /// </summary>
        private bool isMask;
        /// <summary>
        /// WhitePoint numbers of a CalGray space, used as per-channel multipliers for each gray
        /// byte.
        /// </summary>
        private float[] defaultValues;
        /// <summary>
        /// Tint transform and alternate space from a Separation array; DecodeIndexed wraps them in
        /// an AlternateColorSpace when colorType is 4.
        /// </summary>
        private PDFFunction function;
        private PDFColorSpace alterColorSpace;
        private bool processed;

        internal ImageQualityMode ImageQuality
        {
            get { return imageQuality; }
            set { imageQuality = value; }
        }

        /// <summary>
        /// Reports whether the last render went through CreateBilevelBitmap, since that method sets
        /// it and GetImageSource resets it.
        /// </summary>
        internal bool IsMask
        {
            get { return isMask; }
            set { isMask = value; }
        }

        /// <summary>
        /// Static, so a handler attached here takes over rendering for every instance; it is raised
        /// with a null sender and must fill ImageStream in the event arguments.
        /// </summary>
        internal static event ImageRenderEventHandler ImageRenderEvent;

        /// <summary>
        /// Cached as a float; callers truncate it with (int) when sizing buffers.
        /// </summary>
        internal float Height
        {
            get
            {
                if (height == 0)
                    height = GetHeight();
                return height;
            }
        }

        /// <summary>
        /// A direct name or array is classified by GetDictionaryColorSpaceName; a name starting
        /// with '/' is treated as a resource key. For example "/CS0" becomes key "CS0", and if the
        /// resource entry is [/ICCBased ref] the cache becomes "ICCBased".
        /// </summary>
        internal string ColorSpace
        {
            get
            {
                if (colorSpaceName == null)
                    colorSpaceName = GetDictionaryColorSpaceName(imageDictionary, true);
                // Empty results and already-resolved names such as "DeviceRGB" or "Indexed" are
                // returned as they are.
                if (string.IsNullOrEmpty(colorSpaceName) || colorSpaceName[0] != '/')
                    return colorSpaceName;
                string key = colorSpaceName.TrimStart(new char[] { '/' });
                PdfDictionary resources = page.CurrentResources;
                // Current resources win: if they hold a ColorSpace dictionary the page resources
                // are never consulted, even when the key is not in it, and the '/' name is
                // returned so the next access tries again.
                if (resources != null && resources.ContainsKey("ColorSpace") && resources["ColorSpace"] is PdfDictionary)
                {
                    PdfDictionary colorSpaces = resources["ColorSpace"] as PdfDictionary;
                    if (colorSpaces.ContainsKey(key))
                    {
                        // The found entry is placed in a throwaway dictionary under "ColorSpace"
                        // so the same classifier, with all its side effects on colorType, palette
                        // and the rest, handles resource entries and inline entries alike.
                        PdfDictionary holder = new PdfDictionary();
                        holder.Items.Add(new PdfName("ColorSpace"), colorSpaces[key]);
                        colorSpaceName = GetDictionaryColorSpaceName(holder, true);
                    }
                    return colorSpaceName;
                }
                // Fallback to the page-level resources, whose ColorSpace entry may be either a
                // direct dictionary or an indirect reference.
                resources = page.PageResources;
                if (resources == null || !resources.ContainsKey("ColorSpace"))
                    return colorSpaceName;
                PdfDictionary pageColorSpaces = null;
                if (resources["ColorSpace"] is PdfDictionary)
                    pageColorSpaces = resources["ColorSpace"] as PdfDictionary;
                else if (resources["ColorSpace"] is PdfReferenceHolder)
                    pageColorSpaces = (resources["ColorSpace"] as PdfReferenceHolder).Object as PdfDictionary;
                if (pageColorSpaces != null && pageColorSpaces.ContainsKey(key))
                {
                    PdfDictionary holder = new PdfDictionary();
                    holder.Items.Add(new PdfName("ColorSpace"), pageColorSpaces[key]);
                    colorSpaceName = GetDictionaryColorSpaceName(holder, true);
                }
                return colorSpaceName;
            }
        }

        /// <summary>
        /// Zero means the key is absent; the value is then re-read on every access.
        /// </summary>
        internal int BitsPerComponent
        {
            get
            {
                if (bitsPerComponent == 0)
                    bitsPerComponent = GetBitsPerComponent();
                return bitsPerComponent;
            }
        }

        /// <summary>
        /// Comes from a DecodeParms dictionary, direct or referenced; 1 is returned when there is
        /// no dictionary or no such key, including when DecodeParms is an array.
        /// </summary>
        internal int PredictorColumns
        {
            get { return GetDecodeParmsValue("Columns"); }
        }

        internal int PredictorColors
        {
            get { return GetDecodeParmsValue("Colors"); }
        }

        /// <summary>
        /// Only the first filter name; GetDecodedStream uses Filters instead, and the fallback path
        /// checks this one for CCITT and JBIG2.
        /// </summary>
        internal string Filter
        {
            get
            {
                if (filter == null)
                    filter = GetFilter();
                return filter;
            }
            set { filter = value; }
        }

        internal string[] Filters
        {
            get
            {
                if (filters == null)
                    filters = GetFilters();
                return filters;
            }
            set { filters = value; }
        }

        /// <summary>
        /// On first access takes the PdfStream's internal buffer, so it is shared with the
        /// dictionary rather than read through a decoder.
        /// </summary>
        public MemoryStream Stream
        {
            get
            {
                if (stream == null)
                    stream = (imageDictionary as PdfStream).InternalStream;
                return (MemoryStream)stream;
            }
            set { stream = value; }
        }

        internal float Width
        {
            get
            {
                if (width == 0)
                    width = GetWidth();
                return width;
            }
        }

        /// <summary>
        /// Resolves an indirect Mask entry; the result is a stream for a mask image, an array for a
        /// color-key range, or null when the entry is absent.
        /// </summary>
        internal IPdfPrimitive Mask
        {
            get
            {
                PdfDictionary dictionary = imageDictionary;
                IPdfPrimitive mask = null;
                if (dictionary["Mask"] != null)
                    mask = dictionary["Mask"];
                if (mask != null && mask is PdfReferenceHolder)
                    mask = (mask as PdfReferenceHolder).Object;
                return mask;
            }
        }

        /// <summary>
        /// Accepts both the full key ImageMask and the inline-image abbreviation IM, each either as
        /// a boolean or as the string "true"; a false value leaves the cached flag unchanged.
        /// </summary>
        internal bool IsImageMask
        {
            get
            {
                PdfDictionary dictionary = imageDictionary;
                if (dictionary["ImageMask"] != null)
                {
                    if (dictionary["ImageMask"] is PdfBoolean && (dictionary["ImageMask"] as PdfBoolean).Value)
                        isImageMask = true;
                    if (dictionary["ImageMask"] is PdfString && (dictionary["ImageMask"] as PdfString).Value == "true")
                        isImageMask = true;
                }
                if (dictionary["IM"] != null)
                {
                    if (dictionary["IM"] is PdfBoolean && (dictionary["IM"] as PdfBoolean).Value)
                        isImageMask = true;
                    if (dictionary["IM"] is PdfString && (dictionary["IM"] as PdfString).Value == "true")
                        isImageMask = true;
                }
                return isImageMask;
            }
        }

        internal bool Processed
        {
            get { return processed; }
            set { processed = value; }
        }

        internal bool isInlineImage = true;

        public Image() { }
        /// <summary>
        /// A primitive that is not a dictionary leaves imageDictionary null, and the size and depth
        /// getters then return zero.
        /// </summary>
        public Image(PageContext page, IPdfPrimitive image)
        {
            this.imageDictionary = image as PdfDictionary;
            this.page = page;
        }

        /// <summary>
        /// convet the image to a different type of BitmapSource
        /// </summary>
        /// <returns></returns>
        public BitmapSource GetImageSource()
        {
            return GetImageSource(false);
        }

        /// <summary>
        /// getOrgScaleSize is only passed on to GetBitmapSource. The order is handler, decode, raw
        /// color pixels, color-space path, then background alpha.
        /// </summary>
        public BitmapSource GetImageSource(bool getOrgScaleSize)
        {
            Stream imgStream = null;
            try
            {
                // Reset so IsMask reflects only this render.
                isMask = false;
                ImageRenderEventArgs eventArgs = new ImageRenderEventArgs(this);
                // When any handler is attached its stream is converted and returned directly;
                // decoding, masks and background alpha are all skipped.
                if (ImageRenderEvent != null)
                {
                    ImageRenderEvent(null, eventArgs);
                    return RenderUtility.ConvertStreamToImageSource(eventArgs.ImageStream);
                }
                // Applies every filter; the returned stream is reused by each later step, which
                // reset or rely on its position.
                imgStream = GetDecodedStream();
                imgStream.Position = 0;
                // GetRawColorBitmap returns null unless the decoded size is exactly three or four
                // bytes per pixel, in which case GetBitmapSource is skipped.
                BitmapSource bitmap = GetRawColorBitmap(imgStream);
                if (bitmap == null)
                    bitmap = GetBitmapSource(imgStream, getOrgScaleSize);
                // A fully transparent or fully opaque background leaves the bitmap alone; a
                // background with A = 128 scales the image alpha by 128/255, about 0.502.
                Color color = page.BackgroundColor;
                float alpha = color.A / 255f;
                if (alpha != 0 && alpha != 1)
                    bitmap = RenderUtility.SetAlpha(bitmap, alpha);
                if (imgStream != null)
                    imgStream.Close();
                return bitmap;
            }
            catch (Exception) { }
            // Any exception from decoding or conversion ends here and the caller gets null.
            return null;
        }

        /// <summary>
        /// Picks a path by the resolved color space name; a path that produces nothing falls
        /// through to GetFallbackBitmap, and stencil masks are recolored at the end.
        /// </summary>
        private BitmapSource GetBitmapSource(Stream imgStream, bool getOrgScaleSize)
        {
            BitmapSource bitmap = null;
            switch (ColorSpace)
            {
                // CalGray is built by hand only when there is exactly one byte per pixel, e.g. 200
                // bytes for a 20 × 10 image; otherwise it goes to the fallback.
                case "CalGray":
                    if (imgStream.Length == (int)Width * (int)Height)
                    {
                        byte[] gray = new byte[imgStream.Length];
                        imgStream.Read(gray, 0, gray.Length);
                        BitmapBuffer buffer = new BitmapBuffer((int)Width, (int)Height);
                        int index = 0;
                        for (int y = 0; y < Height; y++)
                        {
                            for (int x = 0; x < Width; x++)
                            {
                                // Each channel is gray times a WhitePoint component: with
                                // WhitePoint [0.9505 1 1.089] and gray 200 the pixel is R 190, G
                                // 200, B 217, fully opaque.
                                buffer.SetPixel(x, y, (byte)(defaultValues[0] * gray[index]), (byte)(defaultValues[1] * gray[index]), (byte)(defaultValues[2] * gray[index]), (byte)255);
                                index++;
                            }
                        }
                        BitmapSource result = buffer.ToBitmapSource();
                        buffer.Clear();
                        return result;
                    }
                    break;
                // "I" is the inline-image abbreviation of Indexed.
                case "Indexed":
                case "I":
                    // Without Flate-decoded samples and a palette, the bytes are handed to the
                    // generic converter, which expects an encoded image format.
                    if (!isFlateDecoded || palette == null)
                    {
                        bitmap = RenderUtility.ConvertStreamToImageSource(imgStream);
                        break;
                    }
                    // Flate output here is a stream of packed palette indices, which DecodeIndexed
                    // expands.
                    byte[] indices = new byte[imgStream.Length];
                    imgStream.Position = 0;
                    imgStream.Read(indices, 0, indices.Length);
                    return DecodeIndexed((int)Width, (int)Height, BitsPerComponent, indices, palette, colorType);
                // For ICCBased the decoded samples are wrapped in a PNG so the platform decoder
                // can apply the profile.
                case "ICCBased":
                    // The stream must hold whole rows: with Width 100, 8 bits and N = 3,
                    // bytesPerRow is 300, so a 30000-byte stream passes as 100 rows.
                    if ((isFlateDecoded || isCcittDecoded) && imgStream.Length % bytesPerRow == 0)
                    {
                        byte[] data = new byte[imgStream.Length];
                        imgStream.Position = 0;
                        imgStream.Read(data, 0, data.Length);
                        MemoryStream pngStream = new MemoryStream();
                        PngWriter writer = new PngWriter(pngStream);
                        writer.WriteHeader((int)Width, (int)Height, BitsPerComponent, colorType);
                        // Profile and palette chunks are written only when GetColorSpaceName found
                        // them.
                        if (iccProfile != null)
                            writer.WriteIccProfile(iccProfile);
                        if (palette != null)
                            writer.WritePalette(palette);
                        // The writer receives the row length so it can split the samples into
                        // rows.
                        writer.WriteCompressData(data, bytesPerRow);
                        writer.WriteEnd();
                        pngStream.Position = 0;
                        bitmap = RenderUtility.ConvertStreamToImageSource(pngStream);
                    }
                    else
                    {
                        bitmap = RenderUtility.ConvertStreamToImageSource(imgStream);
                    }
                    // A stream Mask on an ICCBased image is applied here and the masked result
                    // returned, so the ImageMask recoloring below does not run for it.
                    BitmapSource masked = ApplySoftMask(bitmap);
                    if (masked != null)
                        return masked;
                    break;
            }
            // Reached for other color spaces, for CalGray with an unexpected size, and when a
            // conversion returned null.
            if (bitmap == null)
                bitmap = GetFallbackBitmap(imgStream);
            // Stencil masks are painted after decoding so the mask color from the page background
            // is used.
            if (IsImageMask)
                bitmap = ApplyImageMask(bitmap);
            return bitmap;
        }

        /// <summary>
        /// Returns null when there is no stream Mask, which callers read as "keep the unmasked
        /// bitmap".
        /// </summary>
        private BitmapSource ApplySoftMask(BitmapSource bitmap)
        {
            if (Mask == null || !(Mask is PdfStream))
                return null;
            // The mask stream is decoded as its own Image on the same page, so it gets its own
            // filters, size and bit depth.
            Image maskImage = new Image(page, Mask);
            string[] maskFilters = maskImage.Filters;
            MaskBitmap maskBitmap;
            // A mask whose only filter is DCTDecode goes through the System.Drawing-based decoder;
            // every other mask is unpacked sample by sample. Both produce alpha values.
            if (maskFilters.Length == 1 && maskFilters[0].IndexOf("DCTDecode") >= 0)
                maskBitmap = maskImage.DecodeDctMask(maskImage.GetDecodedStream(), true);
            else
                maskBitmap = maskImage.DecodeRawMask(maskImage.GetDecodedStream(), true);
            // RenderUtility.ApplyMask combines the color bitmap with the mask's per-pixel alpha.
            return RenderUtility.ApplyMask(bitmap, maskBitmap);
        }

        /// <summary>
        /// generate a new [PixelFormats.Bgra32] type BitmapSource
        /// </summary>
        private BitmapSource ApplyImageMask(BitmapSource img)
        {
            // Recolors a stencil mask; a null bitmap and formats other than indexed and 32-bit
            // BGRA are returned unchanged.
            BitmapSource result = img;
            if (img == null)
                return result;
            // Indexed bitmaps get a new palette instead of new pixels: for each of the first two
            // entries whose red value is 0 the mask color is added, so only dark entries are
            // replaced.
            if (img.Format.Equals(PixelFormats.Indexed1) || img.Format.Equals(PixelFormats.Indexed4) || img.Format.Equals(PixelFormats.Indexed8))
            {
                FormatConvertedBitmap newBitmap = new FormatConvertedBitmap();
                newBitmap.BeginInit();
                newBitmap.Source = img;
                newBitmap.DestinationFormat = img.Format;
                BitmapPalette destinationPallet = img.Palette;
                List<Color> palletlist = new List<Color>();
                // A palette of one color is left as it is and the original bitmap returned.
                if (destinationPallet.Colors.Count > 1)
                {
                    if (destinationPallet.Colors[0].R == 0)
                    {
                        palletlist.Add(GetMaskColor(1));
                        if (destinationPallet.Colors[1].R == 0)
                            palletlist.Add(GetMaskColor(1));
                    }
                    newBitmap.DestinationPalette = new BitmapPalette(palletlist);
                    newBitmap.EndInit();
                    result = newBitmap;
                }
            }
            // Pixels are rewritten row by row using a stride rounded up to four bytes; with 4
            // bytes per pixel it is already aligned, e.g. width 5 gives 20.
            if (img.Format == PixelFormats.Bgra32 || img.Format == PixelFormats.Pbgra32)
            {
                int stride = img.Format.BitsPerPixel / 8 * img.PixelWidth;
                if ((stride % 4) != 0)
                    stride = stride + 4 - stride % 4;
                byte[] image = RenderUtility.GetPixelBytes(img, true);
                Color mattColor = GetMaskColor(1);
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        // A non-zero blue byte clears the pixel to fully transparent; a zero blue
                        // byte is painted in the opaque mask color. Loops run over the dictionary
                        // Width and Height, so the bitmap is expected to have that size.
                        if (image[y * stride + 4 * x] != 0)
                        {
                            image[y * stride + 4 * x] = 0;
                            image[y * stride + 4 * x + 1] = 0;
                            image[y * stride + 4 * x + 2] = 0;
                            image[y * stride + 4 * x + 3] = 0;
                        }
                        else
                        {
                            image[y * stride + 4 * x] = mattColor.B;
                            image[y * stride + 4 * x + 1] = mattColor.G;
                            image[y * stride + 4 * x + 2] = mattColor.R;
                            image[y * stride + 4 * x + 3] = 255;
                        }
                    }
                }
                result = BitmapSource.Create((int)Width, (int)Height, 96, 96, PixelFormats.Bgra32, null, image, stride);
            }
            return result;
        }

        /// <summary>
        /// Wraps the whole stream, read from position 0, as Cmyk32 pixels; the stride is
        /// GetBitsPerComponent() / 8 times the width, rounded up to a multiple of four.
        /// </summary>
        private BitmapSource CreateCmykBitmap(Stream imgStream, int pixelWidth, int pixelHeight)
        {
            byte[] data = new byte[imgStream.Length];
            imgStream.Position = 0;
            imgStream.Read(data, 0, data.Length);
            int stride = GetBitsPerComponent() / 8 * pixelWidth;
            if (stride % 4 != 0)
                stride = stride + 4 - stride % 4;
            return BitmapSource.Create(pixelWidth, pixelHeight, 96, 96, PixelFormats.Cmyk32, null, data, stride);
        }

        /// <summary>
        /// Tries decoders in order: bilevel unpacking for 1-bit images without a Mask and for
        /// stencil masks, then raw color pixels, then the generic converter with soft mask, and
        /// finally CCITT or JBIG2 handling for DeviceGray images that still have no bitmap.
        /// </summary>
        private BitmapSource GetFallbackBitmap(Stream imgStream)
        {
            BitmapSource bitmap;
            // 1-bit images that carry a Mask skip this branch so the mask can be applied later in
            // the generic path.
            if ((BitsPerComponent == 1 && Mask == null) || IsImageMask)
            {
                byte[] data = new byte[imgStream.Length];
                imgStream.Position = 0;
                imgStream.Read(data, 0, data.Length);
                // CreateBilevelBitmap needs byte-padded rows and returns null when the data is too
                // short; DecodeBilevel then tries with the smaller W × H / 8 size check.
                BitmapSource indexed = CreateBilevelBitmap(imageDictionary, (int)GetWidth(), (int)GetHeight(), data);
                if (indexed != null)
                    return indexed;
                bitmap = DecodeBilevel((int)GetWidth(), (int)GetHeight(), data);
                if (bitmap != null)
                    return bitmap;
            }
            // Each attempt reads from the start, because earlier attempts have moved the position.
            imgStream.Position = 0;
            bitmap = GetRawColorBitmap(imgStream);
            if (bitmap == null)
            {
                bool invert = false;
                // A 1-bit image whose Decode array starts with 1, such as [1 0], is inverted by
                // the generic converter.
                if (BitsPerComponent == 1 && imageDictionary.ContainsKey("Decode"))
                {
                    PdfArray decode = imageDictionary["Decode"] as PdfArray;
                    if (decode != null && decode.Count > 1 && (decode[0] as PdfNumber).IntValue == 1)
                        invert = true;
                }
                // The generic converter handles encoded formats such as JPEG or PNG produced by
                // GetDecodedStream.
                bitmap = RenderUtility.ConvertStreamToImageSource(imgStream, invert);
                BitmapSource masked = ApplySoftMask(bitmap);
                if (masked != null)
                    return masked;
                if (bitmap != null)
                    return bitmap;
            }
            // Only DeviceGray images that are still undecoded go on to the filter-specific
            // handling below.
            if (ColorSpace != "DeviceGray" || bitmap != null)
                return bitmap;
            string filterName = Filter;
            // CCITT data is unpacked into an opaque gray MaskBitmap, serialized, and converted
            // back into a BitmapSource.
            if (filterName == "CCITTFaxDecode")
            {
                imgStream.Position = 0;
                bitmap = RenderUtility.ConvertStreamToImageSource(DecodeRawMask(imgStream, false).ToStream());
            }
            else if (filterName == "JBIG2Decode")
            {
                // JBIG2 is decoded from the still-encoded Stream, not from imgStream.
                MemoryStream source = Stream;
                Jbig2Decoder decoder = new Jbig2Decoder();
                MemoryStream globals = new MemoryStream();
                // Global segments come from DecodeParms: a direct dictionary gives the referenced
                // stream as stored, an array gives its first dictionary, whose globals are
                // inflated when their Filter is FlateDecode.
                if (imageDictionary.ContainsKey("DecodeParms"))
                {
                    PdfDictionary parms = imageDictionary["DecodeParms"] as PdfDictionary;
                    if (parms != null)
                    {
                        if (parms.ContainsKey("JBIG2Globals"))
                            globals = ((parms["JBIG2Globals"] as PdfReferenceHolder).Object as PdfStream).InternalStream;
                    }
                    else
                    {
                        PdfArray parmsArray = imageDictionary["DecodeParms"] as PdfArray;
                        parms = parmsArray[0] as PdfDictionary;
                        if (parms.ContainsKey("JBIG2Globals"))
                        {
                            string globalsFilter = "";
                            PdfDictionary globalsDictionary = (parms["JBIG2Globals"] as PdfReferenceHolder).Object as PdfDictionary;
                            if (globalsDictionary != null && globalsDictionary.ContainsKey("Filter"))
                                globalsFilter = (globalsDictionary["Filter"] as PdfName).Value;
                            globals = ((parms["JBIG2Globals"] as PdfReferenceHolder).Object as PdfStream).InternalStream;
                            if (globalsFilter == "FlateDecode")
                            {
                                globals.Position = 0;
                                // FlateDecode data uses the zlib format, whose two-byte header is
                                // skipped because DeflateStream reads only the raw deflate data
                                // that follows.
                                globals.ReadByte();
                                globals.ReadByte();
                                DeflateStream inflater = new DeflateStream(globals, CompressionMode.Decompress, true);
                                byte[] buffer = new byte[4096];
                                MemoryStream inflated = new MemoryStream();
                                int count;
                                while ((count = inflater.Read(buffer, 0, 4096)) > 0)
                                    inflated.Write(buffer, 0, count);
                                globals = inflated;
                            }
                        }
                    }
                    // Capacity is trimmed to Length because GetBuffer returns the whole backing
                    // array, and the decoder must get exactly the global segment bytes.
                    if (globals.Length > 0)
                    {
                        globals.Capacity = (int)globals.Length;
                        decoder.SetGlobalData(globals.GetBuffer());
                    }
                }
                // Only page 0 of the JBIG2 data is rendered; GetData(true) returns its packed
                // 1-bit rows.
                decoder.DecodeJbig2(source.GetBuffer());
                Jbig2Bitmap pageBitmap = decoder.GetPageAsBitmap(0);
                byte[] pixels = pageBitmap.GetData(true);
                // The target is a 1-bit indexed GDI+ bitmap, so rows are copied in packed form.
                System.Drawing.Bitmap bilevel = new System.Drawing.Bitmap((int)Width, (int)Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                System.Drawing.Imaging.BitmapData bits = bilevel.LockBits(new System.Drawing.Rectangle(0, 0, (int)Width, (int)Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bilevel.PixelFormat);
                int pixelSize = System.Drawing.Image.GetPixelFormatSize(bilevel.PixelFormat);
                int bytesPerPixel = pixelSize / 8;
                // With a 1-bit format bytesPerPixel is 0, so the row length is the width in bits
                // rounded up to whole bytes: width 13 gives 2 bytes.
                int rowLength = bytesPerPixel * (int)Width;
                if (bytesPerPixel == 3)
                    rowLength = bytesPerPixel * (int)Width;
                else if (bytesPerPixel == 0)
                {
                    rowLength = (int)Width * pixelSize / 8;
                    if ((int)Width * pixelSize % 8 != 0)
                        rowLength++;
                }
                else if (bytesPerPixel == 1)
                    rowLength = bilevel.Width;
                // The source advances by the packed row length while the target advances by the
                // bitmap's stride, which may be padded.
                int sourceOffset = 0;
                long target = bits.Scan0.ToInt64();
                for (int y = 0; y < bits.Height; y++)
                {
                    Marshal.Copy(pixels, sourceOffset, new IntPtr(target), rowLength);
                    sourceOffset += rowLength;
                    target += bits.Stride;
                }
                bilevel.UnlockBits(bits);
                // The bitmap is saved as JPEG into Stream, where a later GetDecodedStream call
                // reads it; the bitmap returned from this call stays null on this path.
                MemoryStream jpegStream = new MemoryStream();
                bilevel.Save(jpegStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpegStream.Position = 0;
                Stream = jpegStream;
                Stream.Position = 0;
            }
            return bitmap;
        }

        /// <summary>
        /// Builds a bitmap only when the decoded data is exactly 3 or 4 bytes per pixel: a 10 × 10
        /// image needs 300 or 400 bytes, and any other size returns null so the caller tries
        /// another path.
        /// </summary>
        private BitmapSource GetRawColorBitmap(Stream imgStream)
        {
            MaskBitmap maskBitmap = null;
            int pixelWidth = (int)Width;
            int pixelHeight = (int)Height;
            byte[] colorKey = null;
            if (imgStream.Length != pixelWidth * pixelHeight * 3 && imgStream.Length != pixelWidth * pixelHeight * 4)
                return null;
            int components = 3;
            // With 400 bytes for 100 pixels this gives 4 components; every other accepted size
            // keeps 3.
            if (imgStream.Length == pixelWidth * pixelHeight * 4)
                components = (int)(imgStream.Length / (pixelWidth * pixelHeight));
            byte[] data = new byte[imgStream.Length];
            // Reads from the stream's current position, which callers set to 0 first.
            imgStream.Read(data, 0, data.Length);
            // A six-number Mask array is a color-key range; each bound is cut to a byte and
            // GetColorKeyAlpha makes pixels within it transparent.
            if (Mask != null && Mask is PdfArray && (Mask as PdfArray).Count == 6)
            {
                PdfArray colorKeyArray = Mask as PdfArray;
                colorKey = new byte[6];
                for (int i = 0; i < 6; i++)
                    colorKey[i] = (byte)(colorKeyArray[i] as PdfNumber).IntValue;
            }
            // A stream Mask is decoded to per-pixel alpha, exactly as in ApplySoftMask.
            if (Mask != null && Mask is PdfStream)
            {
                Image maskImage = new Image(page, Mask);
                string[] maskFilters = maskImage.Filters;
                if (maskFilters.Length == 1 && maskFilters[0].IndexOf("DCTDecode") >= 0)
                    maskBitmap = maskImage.DecodeDctMask(maskImage.GetDecodedStream(), true);
                else
                    maskBitmap = maskImage.DecodeRawMask(maskImage.GetDecodedStream(), true);
            }
            BitmapBuffer buffer = new BitmapBuffer(pixelWidth, pixelHeight);
            // alphaMask and the -16777216L constant below both select the top byte of a 32-bit
            // ARGB value.
            uint alphaMask = 4278190080u;
            int offset = 0;
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    byte c0 = data[offset];
                    byte c1 = data[offset + 1];
                    byte c2 = data[offset + 2];
                    // Without a mask image, alpha comes only from the color key.
                    if (maskBitmap == null)
                    {
                        byte alpha = RenderUtility.GetColorKeyAlpha(c0, c1, c2, colorKey);
                        if (components != 4)
                        {
                            buffer.SetPixel(x, y, c0, c1, c2, alpha, components);
                        }
                        else if (colorSpaceName != "DeviceCMYK")
                        {
                            buffer.SetPixel(x, y, (byte)(255 - c0), (byte)(255 - c1), (byte)(255 - c2), alpha, components);
                        }
                        else
                        {
                            // DeviceCMYK subtracts both the component and black from 255 and stops
                            // at 0: C 50 with K 100 gives 105, and C 200 with K 100 gives 0.
                            byte black = data[offset + 3];
                            buffer.SetPixel(x, y, (byte)Math.Max(255 - c0 - black, 0), (byte)Math.Max(255 - c1 - black, 0), (byte)Math.Max(255 - c2 - black, 0), alpha, components);
                        }
                    }
                    else
                    {
                        int rgb = RenderUtility.ToArgb(Color.FromArgb(255, c0, c1, c2));
                        int maskArgb = maskBitmap.GetPixel(x, y).ToArgb();
                        // Keeps the top (alpha) byte of the mask pixel and the lower three color
                        // bytes of the image pixel, giving the image color at the mask's opacity.
                        long argb = (uint)maskArgb & -16777216L | (uint)(rgb & (int)~alphaMask);
                        Color color = RenderUtility.FromArgb((int)argb);
                        buffer.SetPixel(x, y, color.R, color.G, color.B, color.A);
                    }
                    // Steps by the pixel size found above, so 3- and 4-byte pixels are both walked
                    // correctly.
                    offset += components;
                }
            }
            return buffer.ToBitmapSource();
        }

        /// <summary>
        /// Expands packed palette indices into colors. The base space comes from colorType; any
        /// other value leaves it null, and every pixel then becomes default(Color) with all
        /// channels zero.
        /// </summary>
        private BitmapSource DecodeIndexed(int pixelWidth, int pixelHeight, int bpc, byte[] data, byte[] lookup, int type)
        {
            BitmapBuffer buffer = new BitmapBuffer(pixelWidth, pixelHeight);
            bool hasDecode = false;
            PdfArray decode = null;
            // A present Decode entry that is not an array leaves decode null, and every index is
            // then looked up normally.
            if (imageDictionary.ContainsKey("Decode"))
            {
                hasDecode = true;
                decode = imageDictionary["Decode"] as PdfArray;
            }
            PDFColorSpace baseSpace = null;
            // Types 2 and 3 both mean an RGB palette; 3 is what GetColorSpaceName stores for
            // Indexed over RGB.
            switch (type)
            {
                case 0:
                    baseSpace = PDFColorSpace.GetColorSpace("DeviceGray");
                    break;
                case 1:
                    baseSpace = PDFColorSpace.GetColorSpace("DeviceCMYK");
                    break;
                case 2:
                case 3:
                    baseSpace = PDFColorSpace.GetColorSpace("DeviceRGB");
                    break;
                case 4:
                    baseSpace = new AlternateColorSpace(alterColorSpace, function);
                    break;
            }
            int index = 0;
            for (int y = 0; y < pixelHeight; y++)
            {
                // The bit buffer is reset for each row, so every row starts on a byte boundary and
                // leftover bits at the end of a row are dropped.
                int bits = 0;
                int bitCount = 0;
                for (int x = 0; x < pixelWidth; x++)
                {
                    // One byte is loaded per pixel at most, which gives enough bits for depths up
                    // to 8.
                    if (bitCount < bpc)
                    {
                        bits <<= 8;
                        bits |= data[index++];
                        bitCount += 8;
                    }
                    // Indices are read most-significant bits first: with 4 bits per index the byte
                    // 0xA3 yields 10 and then 3, and the XOR clears the bits just used.
                    int value = bits >> bitCount - bpc;
                    bits ^= value << bitCount - bpc;
                    bitCount -= bpc;
                    Color color = default(Color);
                    // A pixel is looked up in the palette unless there is a Decode pair at
                    // position index − 1 (index counts bytes consumed so far) whose range contains
                    // the value; such pixels stay default(Color), all channels zero.
                    if (!hasDecode || decode == null || index > decode.Count / 2
                        || !(value >= (decode[(index - 1) * 2] as PdfNumber).FloatValue)
                        || value > (decode[(index - 1) * 2 + 1] as PdfNumber).FloatValue)
                        color = LookupColor(lookup, baseSpace, value);
                    buffer.SetPixel(x, y, color.R, color.G, color.B, color.A);
                }
            }
            return buffer.ToBitmapSource();
        }

        /// <summary>
        /// D is the inline abbreviation and wins over Decode when both are arrays. A first element
        /// of 1, or a nested array starting with 1, means the Decode range runs from 1 to 0, as in
        /// [1 0].
        /// </summary>
        private bool IsDecodeInverted(PdfDictionary dictionary)
        {
            PdfArray decode = null;
            if (dictionary["Decode"] != null && dictionary["Decode"] is PdfArray)
                decode = dictionary["Decode"] as PdfArray;
            if (dictionary["D"] != null && dictionary["D"] is PdfArray)
                decode = dictionary["D"] as PdfArray;
            if (decode == null || decode.Count <= 0)
                return false;
            IPdfPrimitive first = decode[0];
            if (first is PdfArray)
            {
                PdfArray inner = first as PdfArray;
                return inner != null && inner.Count > 0 && inner[0] is PdfNumber && (inner[0] as PdfNumber).IntValue == 1;
            }
            return decode[0] is PdfNumber && (decode[0] as PdfNumber).IntValue == 1;
        }

        /// <summary>
        /// Unpacks 1-bit pixels, 0 as black and 1 as white unless Decode inverts them. Data shorter
        /// than W × H / 8 is rejected: 12 bytes for 10 × 10.
        /// </summary>
        private BitmapSource DecodeBilevel(int pixelWidth, int pixelHeight, byte[] data)
        {
            if (data.Length < pixelWidth * pixelHeight / 8 || data.Length == 0)
                return null;
            Color zeroColor = System.Windows.Media.Colors.Black;
            Color oneColor = System.Windows.Media.Colors.White;
            if (IsDecodeInverted(imageDictionary))
            {
                zeroColor = System.Windows.Media.Colors.White;
                oneColor = System.Windows.Media.Colors.Black;
            }
            BitmapSource result = null;
            BitmapBuffer buffer = new BitmapBuffer(pixelWidth, pixelHeight);
            try
            {
                int index = 0;
                byte current = 0;
                byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
                byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
                for (int y = 0; y < pixelHeight; y++)
                {
                    // Each row starts at a new byte, and bits past the width in a row's last byte
                    // are skipped.
                    for (int x = 0; x < pixelWidth; x += 8)
                    {
                        // Reading stops one byte before the end of the data, and pixels that would
                        // come from the remaining bytes keep the buffer's initial value.
                        if (index >= data.Length - 1)
                            continue;
                        current = data[index++];
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (x + bit >= pixelWidth)
                                continue;
                            // Bit 0 of the inner loop is the byte's most significant bit, so
                            // 0b10000000 gives 1 for the first pixel and 0 for the other seven.
                            int value = current >> 7 - bit & 1;
                            byte[] colorBytes = value == 0 ? zeroBytes : oneBytes;
                            buffer.SetPixel(x + bit, y, colorBytes[0], colorBytes[1], colorBytes[2], colorBytes[3]);
                        }
                    }
                }
                // Any exception while filling the buffer is swallowed and null returned, so the
                // caller moves on to the next decoder.
                result = buffer.ToBitmapSource();
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Same bit order and colors as DecodeBilevel, but the length check counts padded rows:
        /// width 10 gets 6 padding bits, so 2 bytes per row are required.
        /// </summary>
        private BitmapSource CreateBilevelBitmap(PdfDictionary dictionary, int pixelWidth, int pixelHeight, byte[] data)
        {
            // The extra % 8 keeps widths already divisible by 8 at zero padding instead of 8.
            int padding = (8 - pixelWidth % 8) % 8;
            if (data.Length < (pixelWidth + padding) * pixelHeight / 8)
                return null;
            Color zeroColor = System.Windows.Media.Colors.Black;
            Color oneColor = System.Windows.Media.Colors.White;
            if (IsDecodeInverted(dictionary))
            {
                zeroColor = System.Windows.Media.Colors.White;
                oneColor = System.Windows.Media.Colors.Black;
            }
            BitmapBuffer buffer = new BitmapBuffer(pixelWidth, pixelHeight);
            int index = 0;
            byte current = 0;
            byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
            byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x += 8)
                {
                    current = data[index++];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        if (x + bit >= pixelWidth)
                            continue;
                        int value = current >> 7 - bit & 1;
                        byte[] colorBytes = value == 0 ? zeroBytes : oneBytes;
                        buffer.SetPixel(x + bit, y, colorBytes[0], colorBytes[1], colorBytes[2], colorBytes[3]);
                    }
                }
            }
            BitmapSource result = buffer.ToBitmapSource();
            // If the buffer conversion gives null, the packed data is wrapped directly as a 1-bit
            // indexed bitmap whose two-entry palette holds the 0 and 1 colors.
            if (result == null)
            {
                List<Color> colors = new List<Color>();
                colors.Add(zeroColor);
                colors.Add(oneColor);
                BitmapPalette bilevelPalette = new BitmapPalette(colors);
                PixelFormat format = PixelFormats.Indexed1;
                // Bits per pixel over 8 times the width, truncated, then rounded up to four bytes:
                // width 64 gives 8.
                int stride = (int)(format.BitsPerPixel / 8f * pixelWidth);
                if (stride % 4 != 0)
                    stride = stride + 4 - stride % 4;
                result = BitmapSource.Create(pixelWidth, pixelHeight, 96, 96, format, bilevelPalette, data, stride);
            }
            // Marks the render as a bilevel mask so callers can read IsMask.
            isMask = true;
            return result;
        }

        /// <summary>
        /// A non-empty page background gives that color fully opaque; otherwise black whose alpha
        /// is alpha × 255 rounded, e.g. 1 gives 255 and 0.5 gives 128.
        /// </summary>
        public virtual Color GetMaskColor(double alpha)
        {
            if (page.BackgroundColor != RenderColors.Empty)
                return Color.FromArgb(255, page.BackgroundColor.R, page.BackgroundColor.G, page.BackgroundColor.B);
            byte value = (byte)(255d * alpha + 0.5);
            return Color.FromArgb(value, 0, 0, 0);
        }

        /// <summary>
        /// Undoes horizontal differencing and returns the samples as an opaque gray MaskBitmap with
        /// one byte per pixel. output is first filled with the raw bytes, so pixels not rewritten
        /// below keep them.
        /// </summary>
        internal MaskBitmap ApplyPredictor(Stream imgStream)
        {
            int bpc = BitsPerComponent;
            int colors = PredictorColors;
            int columns = PredictorColumns;
            int pixelWidth = (int)Width;
            int pixelHeight = (int)Height;
            // Sized for one byte per pixel, which is the layout the final loop reads.
            byte[] output = new byte[pixelHeight * pixelWidth];
            byte[] row = new byte[pixelWidth];
            imgStream.Position = 0;
            imgStream.Read(output, 0, pixelHeight * pixelWidth);
            imgStream.Position = 0;
            int index = 0;
            long position = 0;
            int bits = 0;
            int packed = 0;
            int bitCount = 0;
            int packedCount = 0;
            if (bpc == 1)
            {
                byte value = row[index];
                bits = bits << 8 | value;
                output[position++] = (byte)((value ^ bits >> colors) & 255);
                bits &= 65535;
            }
            else if (bpc == 8)
            {
                // For 8-bit samples each row is read from the stream again; its first `colors`
                // bytes are copied and each later byte is added to the output byte `colors`
                // positions earlier.
                for (int r = 0; r < pixelHeight; r++)
                {
                    imgStream.Read(row, 0, pixelWidth);
                    for (index = 0; index < colors; index++)
                        output[position++] = row[index];
                    for (; index < pixelWidth; index++)
                    {
                        // The sum wraps modulo 256 through the byte cast: with one color, row 10,
                        // 5, 3 becomes 10, 15, 18, and 250 followed by 10 becomes 4.
                        output[position] = (byte)(output[position - colors] + row[index]);
                        position++;
                    }
                }
            }
            else
            {
                // Other depths keep a running sum per color, masked to bpc bits, and repack the
                // sums into bytes from the current output position.
                int[] sums = new int[colors + 1];
                int mask = (1 << bpc) - 1;
                int source = 0;
                long target = position;
                for (index = 0; index < columns; index++)
                {
                    for (int c = 0; c < colors; c++)
                    {
                        if (bitCount < bpc)
                        {
                            bits = bits << 8 | row[source++] & 255;
                            bitCount += 8;
                        }
                        sums[c] = sums[c] + (bits >> bitCount - bpc) & mask;
                        bitCount -= bpc;
                        packed = packed << bpc | sums[c];
                        packedCount += bpc;
                        if (packedCount >= 8)
                        {
                            output[target++] = (byte)(packed >> packedCount - 8 & 255);
                            packedCount -= 8;
                        }
                    }
                }
                if (packedCount > 0)
                    output[target++] = (byte)((packed << 8 - packedCount) + (bits & (1 << 8 - packedCount) - 1));
            }
            imgStream.Position = 0;
            // Each output byte becomes a gray pixel with equal R, G and B and full alpha.
            MaskBitmap result = new MaskBitmap(pixelWidth, pixelHeight);
            int offset = 0;
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    Color color = Color.FromArgb(255, output[offset], output[offset], output[offset]);
                    result.SetPixel(x, y, color.R, color.G, color.B, color.A);
                    offset++;
                }
            }
            return result;
        }

        /// <summary>
        /// Unpacks raw samples straight from the stream. With asAlpha each sample becomes the alpha
        /// of a white pixel; without it, an opaque gray level.
        /// </summary>
        internal MaskBitmap DecodeRawMask(Stream imgStream, bool asAlpha)
        {
            int pixelWidth = (int)Width;
            int pixelHeight = (int)Height;
            int bpc = BitsPerComponent;
            MaskBitmap result = new MaskBitmap(pixelWidth, pixelHeight);
            PdfArray decode = null;
            PdfDictionary dictionary = imageDictionary;
            if (dictionary["Decode"] != null && dictionary["Decode"] is PdfArray)
                decode = dictionary["Decode"] as PdfArray;
            if (dictionary["D"] != null && dictionary["D"] is PdfArray)
                decode = dictionary["D"] as PdfArray;
            bool inverted = false;
            // A Decode or D array starting with 1 inverts the samples; D wins when both keys hold
            // arrays.
            if (decode != null && PrimitiveConverter.ToNumber(decode[0]).IntValue == 1)
                inverted = true;
            bool imageMask = IsImageMask;
            for (int y = 0; y < pixelHeight; y++)
            {
                // The bit buffer restarts for each row, so rows are byte-aligned in the source.
                int bits = 0;
                int bitCount = 0;
                for (int x = 0; x < pixelWidth; x++)
                {
                    if (bitCount < bpc)
                    {
                        bits <<= 8;
                        bits |= imgStream.ReadByte();
                        bitCount += 8;
                    }
                    // Samples are taken most-significant bits first, as in DecodeIndexed; at most
                    // one byte is read per sample.
                    byte value = (byte)(bits >> bitCount - bpc);
                    bits ^= value << bitCount - bpc;
                    bitCount -= bpc;
                    // 1-bit samples are stretched to full range so a set bit means 255, not 1.
                    if (bpc == 1 && value > 0)
                        value = 255;
                    // For stencil masks or inverted Decode the alpha is flipped: with 1-bit data
                    // 0b10110000 the first pixel (1 → 255) becomes alpha 0 and the second (0)
                    // becomes alpha 255.
                    if (asAlpha && (imageMask || inverted))
                        value = (byte)(255 - value);
                    Color color = asAlpha ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value);
                    result.SetPixel(x, y, color.R, color.G, color.B, color.A);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the mask through System.Drawing and copies pixelWidth × pixelHeight bytes starting
        /// at the locked bitmap's first scan line, then forms values from a 0.299 / 0.587 / 0.114
        /// mix of byte triples.
        /// </summary>
        internal MaskBitmap DecodeDctMask(Stream imgStream, bool asAlpha)
        {
            int pixelWidth = (int)Width;
            int pixelHeight = (int)Height;
            System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(imgStream) as System.Drawing.Bitmap;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, pixelWidth, pixelHeight);
            System.Drawing.Imaging.BitmapData bits = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
            IntPtr scan0 = bits.Scan0;
            byte[] pixels = new byte[pixelWidth * pixelHeight];
            Marshal.Copy(scan0, pixels, 0, pixels.Length);
            bitmap.UnlockBits(bits);
            int bpc = BitsPerComponent;
            MaskBitmap result = new MaskBitmap(pixelWidth, pixelHeight);
            try
            {
                for (int y = 0; y < pixelHeight; y++)
                {
                    int accumulator = 0;
                    int n = 0;
                    for (int x = 0; x < pixelWidth; x++)
                    {
                        if (n < bpc)
                        {
                            accumulator <<= 8;
                            // These are the standard luma weights for red, green and blue.
                            byte gray = (byte)(0.299 * pixels[n++] + 0.587 * pixels[n++] + 0.114 * pixels[n++]);
                            accumulator |= gray;
                            n += 8;
                        }
                        byte value = (byte)(accumulator >> n - bpc);
                        accumulator ^= value << n - bpc;
                        n -= bpc;
                        Color color = asAlpha ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value);
                        result.SetPixel(x, y, color.R, color.G, color.B, (byte)255);
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception during unpacking is swallowed; pixels not yet set keep the MaskBitmap's
            // initial value.
            return result;
        }

        /// <summary>
        /// Returns empty when there is no ColorSpace key; otherwise classifies the entry with base
        /// resolution turned on.
        /// </summary>
        private string GetDictionaryColorSpaceName(PdfDictionary dictionary, bool resolveBase)
        {
            string name = string.Empty;
            if (dictionary != null && dictionary.ContainsKey("ColorSpace"))
                return GetColorSpaceName(dictionary["ColorSpace"], true);
            return name;
        }

        /// <summary>
        /// Converts one palette index to an opaque color through the base space. Gray reads one
        /// byte per entry and RGB three, and both pass the raw 0–255 values to ToRGB; CMYK entries
        /// are scaled to 0–1 first and the result back to 0–255.
        /// </summary>
        private static Color LookupColor(byte[] lookup, PDFColorSpace space, int index)
        {
            float[] rgb;
            float[] components;
            float r = 0f, g = 0f, b = 0f;
            int count = 0;
            if (space == null)
                return default(Color);
            switch (space.ColorSpace)
            {
                // ToRGB's result is read back to front: element 2 becomes red and element 0 blue.
                case ColorSpaceType.Gray:
                    components = new float[] { lookup[index] };
                    rgb = space.ToRGB(components);
                    r = rgb[2];
                    g = rgb[1];
                    b = rgb[0];
                    break;
                case ColorSpaceType.RGB:
                    components = new float[] { lookup[index * 3], lookup[index * 3 + 1], lookup[index * 3 + 2] };
                    rgb = space.ToRGB(components);
                    r = rgb[2];
                    g = rgb[1];
                    b = rgb[0];
                    break;
                case ColorSpaceType.CMYK:
                    count = 4;
                    // For a separation base the entry width is the tint function's input count
                    // (Domain length over 2), and the index is scaled by count / 4: one input
                    // turns index 8 into 2.
                    if (space is AlternateColorSpace)
                    {
                        PDFFunction tintTransform = (space as AlternateColorSpace).Function;
                        count = tintTransform.Domain.Length / 2;
                        index = index * count / 4;
                    }
                    if (count == 3)
                    {
                        // An index past the table falls back to the table's last entry instead of
                        // reading out of range.
                        if (index * 3 < lookup.Length && index * 3 + 2 < lookup.Length)
                            components = new float[] { lookup[index * 3], lookup[index * 3 + 1], lookup[index * 3 + 2], 1f };
                        else
                            components = new float[] { lookup[lookup.Length - 3], lookup[lookup.Length - 2], lookup[lookup.Length - 1], 1f };
                        // Three-component entries are scaled down only when a value exceeds 1, so
                        // data already in the 0–1 range is kept as it is.
                        if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
                        {
                            components[0] = components[0] / 255f;
                            components[1] = components[1] / 255f;
                            components[2] = components[2] / 255f;
                        }
                    }
                    else
                    {
                        // Four-byte entries: index 2 reads bytes 8 to 11 of the table, each
                        // divided by 255.
                        if (index * 4 < lookup.Length && index * 4 + 3 <= lookup.Length)
                            components = new float[] { lookup[index * 4], lookup[index * 4 + 1], lookup[index * 4 + 2], lookup[index * 4 + 3] };
                        else
                            components = new float[] { lookup[lookup.Length - 4], lookup[lookup.Length - 3], lookup[lookup.Length - 2], lookup[lookup.Length - 1] };
                        components[0] = components[0] / 255f;
                        components[1] = components[1] / 255f;
                        components[2] = components[2] / 255f;
                        components[3] = components[3] / 255f;
                    }
                    rgb = space.ToRGB(components);
                    r = rgb[2] * 255f;
                    g = rgb[1] * 255f;
                    b = rgb[0] * 255f;
                    break;
            }
            // Results are truncated to bytes and always opaque; a color space type not handled
            // above yields black.
            return Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Tokenizes a bracket-stripped array text on spaces and newlines. For example "/Indexed
        /// /DeviceRGB 255 &lt;FF0000&gt;" gives two names, the number 255 and a string of the
        /// characters 0xFF, 0, 0.
        /// </summary>
        private PdfArray ParseArray(string text)
        {
            PdfArray array = new PdfArray();
            // Splitting on spaces means a parenthesized string containing spaces is broken into
            // pieces, and those pieces no longer start and end with parentheses.
            string[] parts = text.Split(new char[] { ' ', '\n' });
            foreach (string part in parts)
            {
                if (part == "")
                    continue;
                // Names are stored without their leading slash, matching how PdfName values are
                // compared elsewhere.
                if (part.StartsWith("/"))
                {
                    array.Add(new PdfName(part.Substring(1)));
                }
                else if (part.StartsWith("(") && part.EndsWith(")"))
                {
                    array.Add(new PdfString(part.Substring(1, part.Length - 2)));
                }
                else if (char.IsNumber(part[0]))
                {
                    // Only tokens starting with a digit are numbers, so tokens starting with '-'
                    // or '.' are dropped along with any other unrecognized token.
                    array.Add(new PdfNumber(float.Parse(part)));
                }
                else if (part.StartsWith("<") && part.EndsWith(">"))
                {
                    // Hex tokens become one character per pair of digits; an odd trailing digit is
                    // ignored.
                    string hex = part.Substring(1, part.Length - 2);
                    string decoded = "";
                    for (int i = 0; i <= hex.Length - 2; i += 2)
                    {
                        string pair = hex.Substring(i, 2);
                        decoded = decoded + (char)long.Parse(pair, NumberStyles.HexNumber);
                    }
                    array.Add(new PdfString(decoded));
                }
            }
            return array;
        }

        /// <summary>
        /// Returns the raw palette bytes for an Indexed lookup entry, which may be a string, a
        /// stream or a reference to either.
        /// </summary>
        private byte[] ReadPalette(IPdfPrimitive lookup)
        {
            if (lookup is PdfReferenceHolder)
                lookup = (lookup as PdfReferenceHolder).Object;
            if (lookup is PdfString)
            {
                PdfString text = lookup as PdfString;
                byte[] bytes = text.GetBytes();
                // Hex-form strings have their first ten bytes from GetBytes dropped; other strings
                // use their raw bytes.
                if (text.Value.StartsWith("<"))
                {
                    byte[] result = new byte[bytes.Length - 10];
                    Array.Copy(bytes, 10, result, 0, bytes.Length - 10);
                    return result;
                }
                return text.GetRawBytes();
            }
            // Stream tables are decompressed in place and their data returned.
            if (lookup is PdfStream)
            {
                (lookup as PdfStream).Decompress();
                return (lookup as PdfStream).Data;
            }
            // Any other value leaves the current palette field, which is null on a fresh instance.
            return palette;
        }

        /// <summary>
        /// Classifies a color space and, as a side effect, sets colorType, bytesPerRow and any
        /// palette, ICC profile, WhitePoint or tint function needed later. It returns the family
        /// name, e.g. "Indexed" for [/Indexed /DeviceRGB 255 lookup].
        /// </summary>
        private string GetColorSpaceName(IPdfPrimitive primitive, bool resolveBase)
        {
            string name = string.Empty;
            if (primitive is PdfString)
            {
                string text = (primitive as PdfString).Value;
                // A string such as "[/Indexed /DeviceGray 1 <00FF>]" is parsed into an array and
                // handled like a real one.
                if (text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
                {
                    text = text.Substring(1, text.Length - 2);
                    primitive = ParseArray(text);
                }
            }
            if (primitive is PdfName || primitive is PdfString)
            {
                name = primitive is PdfName ? (primitive as PdfName).Value : (primitive as PdfString).Value;
                // Only these three device names set state; other names are returned without
                // changing colorType or bytesPerRow.
                switch (name)
                {
                    case "DeviceGray":
                    case "G":
                        // Row bytes are rounded up: width 10 at 1 bit gives (10 + 7) / 8 = 2.
                        bytesPerRow = ((int)Width * BitsPerComponent + 7) / 8;
                        colorType = 0;
                        break;
                    // No row size is set for CMYK names; colorType 1 alone is recorded.
                    case "DeviceCMYK":
                        colorType = 1;
                        break;
                    case "DeviceRGB":
                        bytesPerRow = ((int)Width * BitsPerComponent * 3 + 7) / 8;
                        colorType = 2;
                        break;
                }
                return name;
            }
            // Anything that is not a name or string is taken as an array, directly or through a
            // reference; no array gives the empty name.
            PdfArray array = primitive is PdfArray ? primitive as PdfArray : (primitive as PdfReferenceHolder).Object as PdfArray;
            if (array == null)
                return name;
            string first = string.Empty;
            if (array[0] is PdfName)
                first = (array[0] as PdfName).Value;
            name = first;
            switch (first)
            {
                // The alternate space and tint transform are kept so an Indexed space over this
                // Separation can map indices through them.
                case "Separation":
                    alterColorSpace = PDFColorSpace.Create(array[2], null);
                    function = PDFFunction.Create(array[3]);
                    colorType = 4;
                    break;
                case "ICCBased":
                    {
                        // N in the profile stream gives the component count: 1, 3 and 4 map to
                        // gray, RGB and CMYK with matching row sizes, e.g. N 3, width 100, 8 bits
                        // gives 300 bytes.
                        PdfStream profile = array[1] is PdfStream ? array[1] as PdfStream : (array[1] as PdfReferenceHolder).Object as PdfStream;
                        int count = (RenderUtility.GetValue(profile, "N") as PdfNumber).IntValue;
                        // Any other N leaves colorType, row size and profile unchanged, but the
                        // name "ICCBased" is still returned.
                        if (count == 1)
                        {
                            bytesPerRow = (int)(Width * BitsPerComponent + 7f) / 8;
                            profile.Decompress();
                            colorType = 0;
                            iccProfile = profile.Data;
                        }
                        else if (count == 3)
                        {
                            bytesPerRow = (int)(Width * BitsPerComponent * 3f + 7f) / 8;
                            colorType = 2;
                            profile.Decompress();
                            iccProfile = profile.Data;
                        }
                        else if (count == 4)
                        {
                            bytesPerRow = (int)(Width * BitsPerComponent * 4f + 7f) / 8;
                            colorType = 1;
                            profile.Decompress();
                            iccProfile = profile.Data;
                        }
                        return (array[0] as PdfName).Value;
                    }
                // CalGray rows hold one sample per pixel; the WhitePoint is only read when the
                // array has exactly two elements.
                case "CalGray":
                    bytesPerRow = (int)(Width * BitsPerComponent + 7f) / 8;
                    colorType = 0;
                    if (array.Count == 2)
                    {
                        PdfDictionary calibration = new PdfDictionary();
                        if (array[1] is PdfDictionary)
                            calibration = array[1] as PdfDictionary;
                        else if (array[1] is PdfReferenceHolder)
                            calibration = (array[1] as PdfReferenceHolder).Object as PdfDictionary;
                        // The first three WhitePoint numbers become the per-channel multipliers
                        // used by the CalGray path in GetBitmapSource.
                        if (calibration != null && calibration.ContainsKey("WhitePoint") && calibration["WhitePoint"] is PdfArray)
                        {
                            PdfArray whitePoint = calibration["WhitePoint"] as PdfArray;
                            defaultValues = new float[whitePoint.Count];
                            defaultValues[0] = (whitePoint[0] as PdfNumber).FloatValue;
                            defaultValues[1] = (whitePoint[1] as PdfNumber).FloatValue;
                            defaultValues[2] = (whitePoint[2] as PdfNumber).FloatValue;
                        }
                    }
                    break;
                // CalRGB only records state for depths 1, 8 and 16; other depths leave the
                // previous values.
                case "CalRGB":
                    if (BitsPerComponent == 1 || BitsPerComponent == 8 || BitsPerComponent == 16)
                    {
                        bytesPerRow = (int)(Width * BitsPerComponent * 3f + 7f) / 8;
                        colorType = 2;
                    }
                    break;
                case "Indexed":
                case "I":
                    {
                        // Nested calls pass false so a base space is classified without following
                        // further Indexed entries.
                        if (!resolveBase)
                            break;
                        string baseName = string.Empty;
                        // Resolving the base first sets colorType to the base family, which
                        // decides how the palette is read below.
                        if (array[1] is PdfReferenceHolder)
                            baseName = GetColorSpaceName((array[1] as PdfReferenceHolder).Object, false);
                        else
                            baseName = GetColorSpaceName(array[1], false);
                        // A Lab base is treated as RGB for palette lookup.
                        if (baseName == "Lab")
                            colorType = 2;
                        // The palette is the fourth array element; an unrecognized base leaves
                        // colorType at its previous value, 0 on a fresh instance, so it is read as
                        // gray.
                        if (colorType == 0 || colorType == 4)
                        {
                            palette = ReadPalette(array[3]);
                            bytesPerRow = (int)(Width * BitsPerComponent + 7f) / 8;
                        }
                        if (colorType == 1)
                        {
                            palette = ReadPalette(array[3]);
                            bytesPerRow = (int)(Width * BitsPerComponent + 7f) / 8;
                        }
                        else if (colorType == 2)
                        {
                            // An RGB base becomes type 3; bytesPerRow here counts one index of
                            // BitsPerComponent bits per pixel.
                            palette = ReadPalette(array[3]);
                            bytesPerRow = (int)(Width * BitsPerComponent + 7f) / 8;
                            colorType = 3;
                        }
                        break;
                    }
            }
            return name;
        }

        /// <summary>
        /// Returns the first filter name, resolving one level of reference; a missing key gives the
        /// empty string.
        /// </summary>
        private string GetFilter()
        {
            string name = string.Empty;
            if (imageDictionary == null || !imageDictionary.ContainsKey("Filter"))
                return name;
            IPdfPrimitive value = imageDictionary["Filter"];
            if (value is PdfReferenceHolder)
                value = (value as PdfReferenceHolder).Object;
            if (value is PdfName)
                return (value as PdfName).Value;
            if (value is PdfArray)
                name = ((value as PdfArray)[0] as PdfName).Value;
            return name;
        }

        /// <summary>
        /// Collects every filter name in order from a name, an array, a reference to an array, or a
        /// string form.
        /// </summary>
        private string[] GetFilters()
        {
            List<string> names = new List<string>();
            if (imageDictionary != null && imageDictionary.ContainsKey("Filter"))
            {
                if (imageDictionary["Filter"] is PdfName)
                    names.Add((imageDictionary["Filter"] as PdfName).Value);
                // String form "[/FlateDecode /DCTDecode]" is stripped of brackets and slashes and
                // split on spaces, giving "FlateDecode" and "DCTDecode"; empty pieces from
                // repeated spaces are skipped later by GetDecodedStream.
                if (imageDictionary["Filter"] is PdfString)
                {
                    string text = (imageDictionary["Filter"] as PdfString).Value;
                    text = text.Replace("[", "");
                    text = text.Replace("]", "");
                    text = text.Replace("/", "");
                    foreach (string part in text.Split(new char[] { ' ' }))
                        names.Add(part);
                }
                if (imageDictionary["Filter"] is PdfArray)
                {
                    PdfArray array = imageDictionary["Filter"] as PdfArray;
                    for (int i = 0; i < array.Count; i++)
                        names.Add((array[i] as PdfName).Value);
                }
                if (imageDictionary["Filter"] is PdfReferenceHolder)
                {
                    IPdfPrimitive target = (imageDictionary["Filter"] as PdfReferenceHolder).Object;
                    if (target is PdfArray)
                    {
                        PdfArray array = target as PdfArray;
                        for (int i = 0; i < array.Count; i++)
                            names.Add((array[i] as PdfName).Value);
                    }
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Reads Height as a direct or referenced number; zero when the dictionary or key is
        /// absent.
        /// </summary>
        private float GetHeight()
        {
            float result = 0f;
            if (imageDictionary != null && imageDictionary.ContainsKey("Height"))
            {
                PdfReferenceHolder holder = imageDictionary["Height"] as PdfReferenceHolder;
                if (holder != null)
                    result = (holder.Object as PdfNumber).FloatValue;
                else
                    result = (imageDictionary["Height"] as PdfNumber).FloatValue;
            }
            return result;
        }

        /// <summary>
        /// Any exception while creating the color space is swallowed and null returned.
        /// </summary>
        internal PDFColorSpace GetColorSpace(string name)
        {
            PDFColorSpace space = null;
            try
            {
                space = PDFColorSpace.Create(new PdfName(name), imageDictionary);
            }
            catch (Exception)
            {
            }
            return space;
        }

        /// <summary>
        /// Decodes an image file through System.Drawing and maps each pixel through the PDF color
        /// space into an opaque RGB MaskBitmap, returned as a stream. The data must therefore be in
        /// a format GDI+ can read.
        /// </summary>
        private MemoryStream ConvertColorSpace(PDFColorSpace space, int pixelWidth, int pixelHeight, byte[] data)
        {
            byte[] rgb = new byte[3];
            // The data stays inside the bitmap via a MemoryStream; the bitmap is disposed after
            // its pixels are copied.
            System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(new MemoryStream(data)) as System.Drawing.Bitmap;
            System.Drawing.Imaging.BitmapData bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Width, (int)Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = bits.Stride;
            IntPtr scan0 = bits.Scan0;
            int pixelSize = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
            int bytesPerPixel = pixelSize / 8;
            // Row length depends on pixel size: 24-bit uses the absolute stride, 1-bit the width
            // rounded up to whole bytes (13 pixels give 2), 8-bit the stride when it differs from
            // the width.
            int rowLength = bytesPerPixel * (int)Width;
            if (bytesPerPixel == 3)
            {
                rowLength = Math.Abs(stride);
            }
            else if (bytesPerPixel == 0)
            {
                rowLength = (int)Width * pixelSize / 8;
                if ((int)Width * pixelSize % 8 != 0)
                    rowLength++;
            }
            else if (bytesPerPixel == 1)
            {
                rowLength = bitmap.Width;
                if (stride != rowLength)
                    rowLength = stride;
            }
            // Copies rowLength × pixelHeight bytes from the first scan line, so rows are read at
            // rowLength intervals.
            byte[] pixels = new byte[rowLength * pixelHeight];
            Marshal.Copy(scan0, pixels, 0, pixels.Length);
            bitmap.UnlockBits(bits);
            bitmap.Dispose();
            int index = 0;
            MaskBitmap result = new MaskBitmap(pixelWidth, pixelHeight);
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    // 1-bit pixels share a byte, so the byte index is x / 8; other sizes step by
                    // bytesPerPixel.
                    index = (bytesPerPixel == 0 ? x / 8 : x * bytesPerPixel) + y * rowLength;
                    byte value = pixels[index];
                    float[] color;
                    switch (bytesPerPixel)
                    {
                        // A packed byte is handled once at its first column and expands to up to
                        // eight pixels, most significant bit first; the other columns of that byte
                        // do nothing.
                        case 0:
                            if (x % 8 != 0)
                                break;
                            for (int bit = 0; bit < 8; bit++)
                            {
                                if (x + bit >= pixelWidth)
                                    continue;
                                byte bitValue = (byte)(value >> 7 - bit & 1);
                                color = space.ToRGB(new float[] { Normalize(bitValue) });
                                rgb[0] = (byte)(color[0] * 255f);
                                rgb[1] = (byte)(color[1] * 255f);
                                rgb[2] = (byte)(color[2] * 255f);
                                result.SetPixel(x + bit, y, rgb[0], rgb[1], rgb[2], (byte)255);
                            }
                            break;
                        case 1:
                            color = space.ToRGB(new float[] { Normalize(value) });
                            rgb[0] = (byte)(color[0] * 255f);
                            rgb[1] = (byte)(color[1] * 255f);
                            rgb[2] = (byte)(color[2] * 255f);
                            result.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                            break;
                        // GDI+ stores 24-bit pixels as blue, green, red, so the bytes are passed
                        // to ToRGB in reverse order.
                        case 3:
                            color = space.ToRGB(new float[] { Normalize(pixels[index + 2]), Normalize(pixels[index + 1]), Normalize(value) });
                            rgb[0] = (byte)(color[0] * 255f);
                            rgb[1] = (byte)(color[1] * 255f);
                            rgb[2] = (byte)(color[2] * 255f);
                            result.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
                            break;
                    }
                }
            }
            // Pixel sizes other than 1, 8 and 24 bits leave every pixel at the MaskBitmap's
            // initial value.
            return result.ToStream();
        }

        /// <summary>
        /// Maps a byte onto 0–1 for ToRGB: 128 becomes about 0.502.
        /// </summary>
        private float Normalize(byte value)
        {
            float result = value / 255f;
            return result;
        }

        /// <summary>
        /// Applies each filter of the chain in order, each stage replacing data with its output,
        /// and returns the result at position 0. Filter names not handled below leave the data
        /// unchanged.
        /// </summary>
        public Stream GetDecodedStream()
        {
            string name = "";
            // ToArray copies the whole encoded buffer regardless of the stream's position; this
            // copy is also the input for LZW color conversion.
            byte[] bytes = Stream.ToArray();
            MemoryStream data = new MemoryStream(bytes);
            if (Filters != null && Filters.Length > 0)
            {
                for (int i = 0; i < Filters.Length; i++)
                {
                    // Each stage starts reading from the beginning of the previous stage's output.
                    data.Position = 0;
                    name = Filters[i];
                    if (string.IsNullOrEmpty(name))
                        continue;
                    switch (name)
                    {
                        case "LZWDecode":
                        case "LZW":
                            {
                                string space = ColorSpace;
                                // LZW is expanded only for device color spaces and images under
                                // 10000 pixels each way; other cases are converted or left
                                // encoded.
                                if ((space == "DeviceGray" || space == "DeviceRGB" || space == "DeviceCMYK") && Width < 10000f && Height < 10000f)
                                {
                                    LzwDecoder decoder = new LzwDecoder(data);
                                    MemoryStream decoded = new MemoryStream();
                                    decoder.Decode(decoded);
                                    decoded.Position = 0;
                                    data = decoded;
                                }
                                else if (space == "Indexed" || (space == "ICCBased" && Width < 10000f && Height < 10000f))
                                {
                                    // Indexed and ICCBased LZW data is instead loaded as an image
                                    // file from `bytes` and mapped through the color space.
                                    data = ConvertColorSpace(GetColorSpace(ColorSpace), (int)Width, (int)Height, bytes);
                                }
                                break;
                            }
                        case "FlateDecode":
                        case "Fl":
                            try
                            {
                                // The flag is set before inflating, so GetBitmapSource treats the
                                // data as Flate output even when inflating failed.
                                isFlateDecoded = true;
                                int predictor = 1;
                                int colors = 1;
                                int columns = 1;
                                int bpc = 8;
                                data.Position = 0;
                                // Defaults are predictor 1, one color, one column and 8 bits, with
                                // the dictionary's BitsPerComponent as the starting depth.
                                if (imageDictionary.ContainsKey("BitsPerComponent"))
                                    bpc = (imageDictionary["BitsPerComponent"] as PdfNumber).IntValue;
                                if (imageDictionary.ContainsKey("DecodeParms"))
                                {
                                    // As soon as DecodeParms exists the depth goes back to 8
                                    // unless the parameters give their own BitsPerComponent.
                                    bpc = 8;
                                    IPdfPrimitive parms = imageDictionary["DecodeParms"];
                                    PdfDictionary parmsDictionary = null;
                                    if (parms is PdfReferenceHolder && (parms as PdfReferenceHolder).Object is PdfDictionary)
                                        parms = (parms as PdfReferenceHolder).Object as PdfDictionary;
                                    // Parameters may be a string (parsed by the CCITT helper), an
                                    // array (the last dictionary in it wins), or a dictionary.
                                    if (parms is PdfString)
                                    {
                                        parmsDictionary = CCITTFaxDecode.ParseDecodeParms(parms as PdfString);
                                    }
                                    else if (parms is PdfArray)
                                    {
                                        PdfArray parmsArray = parms as PdfArray;
                                        for (int p = 0; p < parmsArray.Count; p++)
                                        {
                                            if (parmsArray[p] is PdfDictionary)
                                                parmsDictionary = parmsArray[p] as PdfDictionary;
                                            else if (parmsArray[p] is PdfReferenceHolder)
                                                parmsDictionary = (parmsArray[p] as PdfReferenceHolder).Object as PdfDictionary;
                                        }
                                    }
                                    else
                                    {
                                        parmsDictionary = parms as PdfDictionary;
                                    }
                                    if (parmsDictionary != null)
                                    {
                                        if (parmsDictionary.ContainsKey("Predictor"))
                                            predictor = (parmsDictionary["Predictor"] as PdfNumber).IntValue;
                                        if (parmsDictionary.ContainsKey("Colors"))
                                            colors = (parmsDictionary["Colors"] as PdfNumber).IntValue;
                                        if (parmsDictionary.ContainsKey("Columns"))
                                            columns = (parmsDictionary["Columns"] as PdfNumber).IntValue;
                                        if (parmsDictionary.ContainsKey("BitsPerComponent"))
                                            bpc = (parmsDictionary["BitsPerComponent"] as PdfNumber).IntValue;
                                    }
                                }
                                // The predictor stream inflates and undoes the predictor in one
                                // pass.
                                FlatePredictorStream inflater = new FlatePredictorStream(data, predictor, colors, columns, bpc);
                                inflater.Initialize();
                                // On corrupt data the bytes decoded so far are returned rather
                                // than an error, so a damaged image can still render partly.
                                inflater.SetErrorBehavior(FlatePredictorStream.ErrorBehaviorEnum.ReturnSuccessBytes);
                                MemoryStream output = new MemoryStream();
                                byte[] buffer = new byte[4096];
                                int count = 0;
                                while ((count = inflater.Read(buffer, 0, 4096)) > 0)
                                    output.Write(buffer, 0, count);
                                output.Position = 0;
                                data = output;
                            }
                            catch
                            {
                            }
                            break;
                        // CCITT reads its parameters from the image dictionary itself; the flag
                        // lets GetBitmapSource build a PNG from the result.
                        case "CCITTFaxDecode":
                        case "CCF":
                            {
                                isCcittDecoded = true;
                                data.Position = 0;
                                byte[] encoded = data.ToArray();
                                byte[] decoded = CCITTFaxDecode.Decode(imageDictionary, encoded);
                                MemoryStream decodedStream = new MemoryStream(decoded);
                                decodedStream.Position = 0;
                                data = decodedStream;
                                break;
                            }
                        // Run-length and ASCII hex stages take the whole current buffer and wrap
                        // the result in a new stream.
                        case "RunLengthDecode":
                        case "RL":
                            {
                                data.Position = 0;
                                byte[] decoded = RunLengthDecode.Decode(data.ToArray(), null);
                                MemoryStream decodedStream = new MemoryStream(decoded);
                                decodedStream.Position = 0;
                                data = decodedStream;
                                break;
                            }
                        case "ASCIIHexDecode":
                        case "AHx":
                            {
                                ASCIIHexDecode hexDecode = new ASCIIHexDecode();
                                byte[] decoded = hexDecode.Decode(data.ToArray(), null);
                                MemoryStream decodedStream = new MemoryStream(decoded);
                                decodedStream.Position = 0;
                                data = decodedStream;
                                break;
                            }
                        // `bytes` is updated too, so a later LZW conversion in the same chain
                        // reads the JPEG output.
                        case "DCTDecode":
                        case "DCT":
                            data = (MemoryStream)new JpegDecoder().Decode(data);
                            bytes = data.ToArray();
                            break;
                        // ASCII85 output replaces the data directly.
                        case "ASCII85Decode":
                        case "A85":
                            data = (MemoryStream)new Ascii85Decoder().Decode(data);
                            break;
                        // JBIG2 page 0 is rendered into a 1-bit GDI+ bitmap and saved as PNG, so
                        // the rest of the pipeline sees an ordinary image file.
                        case "JBIG2Decode":
                            {
                                MemoryStream source = data;
                                Jbig2Decoder decoder = new Jbig2Decoder();
                                MemoryStream globals = new MemoryStream();
                                if (imageDictionary.ContainsKey("DecodeParms"))
                                {
                                    PdfDictionary parms = imageDictionary["DecodeParms"] as PdfDictionary;
                                    if (parms == null)
                                    {
                                        PdfArray parmsArray = imageDictionary["DecodeParms"] as PdfArray;
                                        parms = parmsArray[0] as PdfDictionary;
                                    }
                                    // Globals may come from a DecodeParms dictionary or the first
                                    // entry of a DecodeParms array; an empty globals stream sets
                                    // no global data.
                                    if (parms.ContainsKey("JBIG2Globals"))
                                        globals = GetGlobalsStream(parms);
                                    // Capacity is trimmed so GetBuffer returns exactly the global
                                    // segment bytes and not the whole backing array.
                                    if (globals.Length > 0)
                                    {
                                        globals.Capacity = (int)globals.Length;
                                        decoder.SetGlobalData(globals.GetBuffer());
                                    }
                                }
                                decoder.DecodeJbig2(source.ToArray());
                                Jbig2Bitmap pageBitmap = decoder.GetPageAsBitmap(0);
                                byte[] pixels = pageBitmap.GetData(true);
                                System.Drawing.Bitmap bilevel = new System.Drawing.Bitmap((int)Width, (int)Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                                System.Drawing.Imaging.BitmapData bits = bilevel.LockBits(new System.Drawing.Rectangle(0, 0, (int)Width, (int)Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bilevel.PixelFormat);
                                int pixelSize = System.Drawing.Image.GetPixelFormatSize(bilevel.PixelFormat);
                                int bytesPerPixel = pixelSize / 8;
                                int rowLength = bytesPerPixel * (int)Width;
                                if (bytesPerPixel == 3)
                                {
                                    rowLength = bytesPerPixel * (int)Width;
                                }
                                else if (bytesPerPixel == 0)
                                {
                                    // With a 1-bit format only this branch applies: the width
                                    // rounded up to whole bytes, e.g. 13 pixels give 2.
                                    rowLength = (int)Width * pixelSize / 8;
                                    if ((int)Width * pixelSize % 8 != 0)
                                        rowLength++;
                                }
                                else if (bytesPerPixel == 1)
                                {
                                    rowLength = bilevel.Width;
                                }
                                int sourceOffset = 0;
                                long target = bits.Scan0.ToInt64();
                                for (int y = 0; y < bits.Height; y++)
                                {
                                    Marshal.Copy(pixels, sourceOffset, new IntPtr(target), rowLength);
                                    sourceOffset += rowLength;
                                    target += bits.Stride;
                                }
                                bilevel.UnlockBits(bits);
                                MemoryStream pngStream = new MemoryStream();
                                bilevel.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
                                bilevel.Dispose();
                                pngStream.Position = 0;
                                data = pngStream;
                                break;
                            }
                        // JPEG 2000 data is decoded, in indexed mode when the color space is
                        // Indexed, then re-encoded as JPEG for the later conversion steps.
                        case "JPXDecode":
                            {
                                bool isIndexed = false;
                                if (ColorSpace == "Indexed")
                                    isIndexed = true;
                                byte[] jpx = new byte[data.Length];
                                data.Read(jpx, 0, jpx.Length);
                                BitmapSource source = J2kImage.FromStream(new MemoryStream(jpx), isIndexed);
                                MemoryStream jpegStream = new MemoryStream();
                                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                                encoder.Frames.Add(BitmapFrame.Create(source));
                                encoder.Save(jpegStream);
                                jpegStream.Position = 0;
                                data = jpegStream;
                                break;
                            }
                    }
                }
            }
            // Callers rely on reading from the start of the final stage.
            data.Position = 0;
            return data;
        }

        /// <summary>
        /// Writes 255 minus each byte for consecutive byte triples, so [0, 100, 255] becomes [255,
        /// 155, 0]; the output has the input's length.
        /// </summary>
        private byte[] InvertColors(byte[] imgData)
        {
            byte[] bmp = new byte[imgData.Length];
            int bitmapIndex = 0;
            int sourceIndex = 0;
            // A triple is processed only while at least four bytes remain from its start; bytes
            // not written stay zero.
            while (sourceIndex + 3 < imgData.Length)
            {
                double cyan = imgData[sourceIndex] & 0xff;
                double magenta = imgData[sourceIndex + 1] & 0xff;
                double yellow = imgData[sourceIndex + 2] & 0xff;
                double r = 255 - cyan;
                double g = 255 - magenta;
                double b = 255 - yellow;
                bmp[bitmapIndex++] = (byte)r;
                bmp[bitmapIndex++] = (byte)g;
                bmp[bitmapIndex++] = (byte)b;
                sourceIndex += 3;
            }
            return bmp;
        }

        /// <summary>
        /// Reads Width as a direct or referenced number; zero when the dictionary or key is absent.
        /// </summary>
        private float GetWidth()
        {
            float result = 0f;
            if (imageDictionary != null && imageDictionary.ContainsKey("Width"))
            {
                PdfReferenceHolder holder = imageDictionary["Width"] as PdfReferenceHolder;
                if (holder != null)
                    result = (holder.Object as PdfNumber).FloatValue;
                else
                    result = (imageDictionary["Width"] as PdfNumber).FloatValue;
            }
            return result;
        }

        /// <summary>
        /// Zero when the dictionary or key is absent; the BitsPerComponent property then re-reads
        /// the key on each access.
        /// </summary>
        private int GetBitsPerComponent()
        {
            int result = 0;
            if (imageDictionary != null && imageDictionary.ContainsKey("BitsPerComponent"))
                result = (imageDictionary["BitsPerComponent"] as PdfNumber).IntValue;
            return result;
        }

        /// <summary>
        /// Looks up one predictor parameter in DecodeParms, direct or referenced; 1 when there is
        /// no dictionary, no key, or DecodeParms is an array.
        /// </summary>
        private int GetDecodeParmsValue(string key)
        {
            if (imageDictionary == null)
                return 1;
            PdfDictionary parms = null;
            if (imageDictionary["DecodeParms"] is PdfReferenceHolder)
                parms = (imageDictionary["DecodeParms"] as PdfReferenceHolder).Object as PdfDictionary;
            else if (imageDictionary["DecodeParms"] is PdfDictionary)
                parms = imageDictionary["DecodeParms"] as PdfDictionary;
            if (parms == null || !parms.ContainsKey(key))
                return 1;
            return (parms[key] as PdfNumber).IntValue;
        }

        /// <summary>
        /// Returns the JBIG2 global segment data: inflated when its Filter is FlateDecode, the
        /// stored stream when there is no Filter.
        /// </summary>
        private MemoryStream GetGlobalsStream(PdfDictionary parms)
        {
            MemoryStream result = new MemoryStream();
            PdfDictionary globals = (parms["JBIG2Globals"] as PdfReferenceHolder).Object as PdfDictionary;
            MemoryStream raw = (globals as PdfStream).InternalStream;
            string globalsFilter = string.Empty;
            // Only a single name Filter is read here.
            if (globals.ContainsKey("Filter"))
                globalsFilter = (globals["Filter"] as PdfName).Value;
            if (globalsFilter == "FlateDecode")
            {
                raw.Position = 0;
                FlateDecoder decoder = new FlateDecoder();
                result = decoder.Decode(raw) as MemoryStream;
            }
            else if (globalsFilter == string.Empty)
            {
                // Unfiltered globals are used in place, so the caller's Capacity trim changes the
                // stored stream itself.
                result = raw;
            }
            // Other filters give an empty stream, which the caller's Length check turns into "no
            // global data".
            return result;
        }
    }
}
