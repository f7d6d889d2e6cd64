/*
 * Turns a PDF image stream into a System.Drawing image by trying a chain of decoders in a fixed
 * order. An indexed path runs first for one-bit images without a mask, or when
 * RequiresIndexedDecode asks for it. DecodeStream comes next, then a guarded block that handles
 * special color spaces and filters, optional downscaling, soft masks and decode-array palette
 * inversion. If the image is still null, branches chosen by color space and filter name try
 * packed-bit, masked, bitonal and two-bit indexed decoding, with DecodeFallback last. Several
 * branches rewind the shared stream to position zero first, because an earlier attempt may already
 * have read it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render;

internal partial class PdfImageDecoder
{
    /// <summary>
    /// Returns null when no path yields an image. Exceptions inside the middle block are caught, so
    /// a failure there leaves image unchanged and control falls through to the later branches.
    /// </summary>
    private Image DecodeImage(Stream stream)
    {
        // Every name lookup below passes this same key, with an empty string, to
        // PdfNamedAction.DecodeText.
        const int textKey = 16;
        Image image = null;

        // The whole stream is read into memory. If BuildIndexedBitmap returns null, the method
        // falls through to the general decoders.
        if ((BitsPerComponent() == 1 && Mask() == null) || RequiresIndexedDecode())
        {
            byte[] raw = new byte[stream.Length];
            stream.Read(raw, 0, raw.Length);
            Image indexed = BuildIndexedBitmap(resources, (int)Width(), (int)Height(), raw);
            if (indexed != null)
            {
                return indexed;
            }
        }

        // Rewinds the stream because the indexed attempt may have read it to the end.
        stream.Position = 0L;
        image = DecodeStream(stream);
        if (image != null)
        {
            return image;
        }

        try
        {
            // Four-bit images whose color space name contains the decoded name are read by
            // RawImageReader, which is sized by ReadDimension and ReadNumber.
            if (BitsPerComponent() == 4 && ColorSpaceName().IndexOf(PdfNamedAction.DecodeText("", textKey)) >= 0)
            {
                RawImageReader reader = new RawImageReader(stream, (int)ReadDimension(), (int)ReadNumber());
                image = reader.ReadImage();
            }
            else if (GetFilters().Length > 0)
            {
                // Only the last filter in the chain decides whether GDI+ loads the bytes directly.
                // Image.FromStream is called with embedded color management turned on.
                string lastFilter = GetFilters()[GetFilters().Length - 1];
                if (!lastFilter.StartsWith(PdfNamedAction.DecodeText("", textKey))
                    && !lastFilter.StartsWith(PdfNamedAction.DecodeText("", textKey)))
                {
                    image = Image.FromStream(stream, true);
                }
            }

            // Outside high-quality mode, large images are shrunk. For example, 8000 x 8000 at 4
            // bytes per pixel is 256,000,000 bytes, above the 52,428,800 limit, so the image is
            // scaled by ComputeScaleFactor.
            if (QualityMode() != ImageQualityMode.HighQuality && image != null)
            {
                double bytesPerPixel = BytesPerPixel(image.PixelFormat);
                if (image.Width * image.Height * bytesPerPixel > 52428800.0)
                {
                    double scale = ComputeScaleFactor(image, bytesPerPixel);
                    image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                }
            }

            // A stream mask is decoded by a second decoder on the same resource owner. Each of
            // these branches returns at once, so palette inversion and the later branches are
            // skipped for masked images. The matte bytes come from an entry in the mask's
            // dictionary.
            if (Mask() != null && Mask() is ContentStream)
            {
                PdfImageDecoder maskDecoder = new PdfImageDecoder(ResourceOwner, Mask());
                byte[] matte = PdfResolver.ToBytes((Mask() as ContentStream).Get(PdfNamedAction.DecodeText("", textKey)));
                string[] maskFilters = maskDecoder.GetFilters();
                // When the mask has exactly one matching filter, it is loaded as grayscale if its
                // size equals the image's size. Otherwise it is converted into this image's color
                // space at the image's width and height.
                if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.DecodeText("", textKey)) >= 0)
                {
                    if (image.Width == maskDecoder.Width() && image.Height == maskDecoder.Height())
                    {
                        return PdfResolver.ApplyMask(image as Bitmap, maskDecoder.LoadGrayscaleBitmap(maskDecoder.GetDataStream(), true), matte);
                    }
                    return PdfResolver.ApplyMask(image as Bitmap, maskDecoder.ConvertToColorSpace(GetColorSpace(ColorSpaceName()), maskDecoder.GetDataStream(), image.Width, image.Height, true), matte);
                }
                return PdfResolver.ApplyMask(image as Bitmap, maskDecoder.DecodeMaskedImage(maskDecoder.GetDataStream(), true), matte);
            }

            // When a one-bit bitmap's decode array starts with 1, palette entries 0 and 1 become
            // white and black. The palette is assigned back because Image.Palette returns a copy.
            if (BitsPerComponent() == 1 && resources.ContainsKey(PdfNamedAction.DecodeText("", textKey))
                && image != null && image is Bitmap && !UseFallback)
            {
                PdfArray decodeArray = resources.Get(PdfNamedAction.DecodeText("", textKey)) as PdfArray;
                if (decodeArray != null && decodeArray.Count() > 0
                    && (decodeArray.GetItem(0) as NumericPrimitive).IntValue() == 1)
                {
                    ColorPalette palette = image.Palette;
                    palette.Entries[0] = Color.White;
                    palette.Entries[1] = Color.Black;
                    image.Palette = palette;
                }
            }
        }
        catch (Exception)
        {
        }

        // These branches run only when nothing has decoded yet and the color space matches the
        // decoded name.
        if (ColorSpaceName() == PdfNamedAction.DecodeText("", textKey) && image == null)
        {
            string filter = FilterName();
            if (filter == PdfNamedAction.DecodeText("", textKey))
            {
                stream.Position = 0L;
                image = PdfResolver.LoadImage(DecodePackedBits(stream).GetStream());
            }
            else if (filter == PdfNamedAction.DecodeText("", textKey) || filter == "")
            {
                stream.Position = 0L;
                image = PdfResolver.LoadImage(DecodeMaskedImage(stream, false).GetStream());
            }
            else if (filter == PdfNamedAction.DecodeText("", textKey))
            {
                // This branch does not set image. It replaces the stored image data with a JPEG
                // rendering of the first decoded page.
                MemoryStream imageData = ImageData();
                BitonalDecoder decoder = new BitonalDecoder();
                MemoryStream globals = new MemoryStream();

                if (resources.ContainsKey(PdfNamedAction.DecodeText("", textKey)))
                {
                    PdfDictionary parms = resources.Get(PdfNamedAction.DecodeText("", textKey)) as PdfDictionary;
                    // The decode parameters may be an array instead of a dictionary; in that case
                    // its first element is used.
                    if (parms == null)
                    {
                        string globalsFilter = "";
                        PdfArray parmsArray = resources.Get(PdfNamedAction.DecodeText("", textKey)) as PdfArray;
                        parms = parmsArray.GetItem(0) as PdfDictionary;
                        if (parms.ContainsKey(PdfNamedAction.DecodeText("", textKey)))
                        {
                            PdfDictionary globalsDict = (parms.Get(PdfNamedAction.DecodeText("", textKey)) as PdfReference).Resolve() as PdfDictionary;
                            if (globalsDict != null && globalsDict.ContainsKey(PdfNamedAction.DecodeText("", textKey)))
                            {
                                globalsFilter = (globalsDict.Get(PdfNamedAction.DecodeText("", textKey)) as PdfName).Value().ToString();
                            }
                            globals = ((parms.Get(PdfNamedAction.DecodeText("", textKey)) as PdfReference).Resolve() as ContentStream).DataStream();
                            // The two bytes skipped here are the zlib header, since DeflateStream
                            // only reads raw deflate data. The inflated bytes then become the
                            // globals.
                            if (globalsFilter == PdfNamedAction.DecodeText("", textKey))
                            {
                                globals.Position = 0L;
                                globals.ReadByte();
                                globals.ReadByte();
                                DeflateStream inflater = new DeflateStream(globals, CompressionMode.Decompress, true);
                                byte[] buffer = new byte[4096];
                                MemoryStream inflated = new MemoryStream();
                                int read;
                                while ((read = inflater.Read(buffer, 0, 4096)) > 0)
                                {
                                    inflated.Write(buffer, 0, read);
                                }
                                globals = inflated;
                            }
                        }
                    }
                    else if (parms.ContainsKey(PdfNamedAction.DecodeText("", textKey)))
                    {
                        globals = ((parms.Get(PdfNamedAction.DecodeText("", textKey)) as PdfReference).Resolve() as ContentStream).DataStream();
                    }

                    if (globals.Length > 0L)
                    {
                        // Trimming Capacity to Length makes GetBuffer return exactly the data,
                        // with no unused trailing bytes.
                        globals.Capacity = (int)globals.Length;
                        decoder.SetGlobals(globals.GetBuffer());
                    }
                }

                decoder.Decode(imageData.GetBuffer());
                BufferSegment page = decoder.GetPage(0);
                byte[] pixels = page.ToBytes(true);
                Bitmap bitmap = new Bitmap((int)Width(), (int)Height(), PixelFormat.Format1bppIndexed);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, (int)Width(), (int)Height()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                // For one bit per pixel, pixelBytes is 0, so the row length is rounded up to whole
                // bytes. For example, width 100 gives 100/8 = 12 with a remainder of 4, so 13
                // bytes per row.
                int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
                int pixelBytes = bitsPerPixel / 8;
                int rowLength = pixelBytes * (int)Width();
                if (pixelBytes == 0)
                {
                    rowLength = (int)Width() * bitsPerPixel / 8;
                    if ((int)Width() * bitsPerPixel % 8 != 0)
                    {
                        rowLength++;
                    }
                }
                else if (pixelBytes == 1)
                {
                    rowLength = bitmap.Width;
                }

                int offset = 0;
                long address = bits.Scan0.ToInt64();
                // The source rows are treated as tightly packed (the offset grows by rowLength),
                // while the destination moves by Stride, which GDI+ pads to a multiple of 4 bytes.
                for (int row = 0; row < Height(); row++)
                {
                    Marshal.Copy(pixels, offset, new IntPtr(address), rowLength);
                    offset += rowLength;
                    address += bits.Stride;
                }
                bitmap.UnlockBits(bits);

                Image converted = bitmap;
                MemoryStream jpeg = new MemoryStream();
                converted.Save(jpeg, ImageFormat.Jpeg);
                jpeg.Position = 0L;
                SetImageData(jpeg);
                ImageData().Position = 0L;
            }

            // Multi-filter images whose last filter matches are decoded through DecodeMaskedImage
            // after a rewind.
            if (image == null && FilterNames.Length > 1
                && FilterNames[FilterNames.Length - 1] == PdfNamedAction.DecodeText("", textKey))
            {
                stream.Position = 0L;
                image = PdfResolver.LoadImage(DecodeMaskedImage(stream, false).GetStream());
            }

            // Two-bit images in the matching color space, with a matching or empty filter, reuse
            // the indexed bitmap builder on the raw stream bytes.
            if (BitsPerComponent() == 2 && ColorSpaceName() == PdfNamedAction.DecodeText("", textKey))
            {
                string secondFilter = FilterName();
                if (secondFilter == PdfNamedAction.DecodeText("", textKey) || secondFilter == "")
                {
                    stream.Position = 0L;
                    byte[] raw = new byte[stream.Length];
                    stream.Read(raw, 0, raw.Length);
                    image = BuildIndexedBitmap(resources, (int)Width(), (int)Height(), raw);
                }
            }

            if (image != null)
            {
                return image;
            }
        }

        // Last resort: for a matching color space and a matching or empty filter, DecodeFallback
        // gets the stream at its current position.
        if (ColorSpaceName() == PdfNamedAction.DecodeText("", textKey) && image == null)
        {
            string lastFilter = FilterName();
            if (lastFilter == PdfNamedAction.DecodeText("", textKey) || lastFilter == "")
            {
                image = DecodeFallback(stream);
            }
        }
        return image;
    }
}
