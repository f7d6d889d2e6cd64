/*
 * Decodes an image stream by trying a chain of decoders and returning the first non-null result.
 * The chain runs in this order: a bitmap built from the dictionary for 1-bit or masked images,
 * then DecodeRawImage for streams whose length matches raw pixel sizes, then GDI+ or
 * RawImageReader decoding with optional downscaling and mask compositing, and finally fallbacks
 * chosen by the resolved and plain image names. Throughout, Resolution is used as the pixel width
 * and Scale as the height. When Resources is a stream, it is decoded by a second ImageDecoder and
 * treated as a mask. The shared stream is rewound before stages that read from its start.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render;

internal partial class ImageDecoder
{
    /// <summary>
    /// Each stage either returns at once or leaves image null so the next stage runs.
    /// </summary>
    private Image LoadImage(Stream stream)
    {
        Image image = null;
        // This path is taken for 1-bit images without Resources, or for any masked image; a null
        // result falls through to the later decoders.
        if ((BitsPerComponent == 1 && Resources == null) || IsMasked)
        {
            // The buffer is sized from stream.Length, so the stream must support Length.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            Image dictionaryImage = BuildBitmapFromDictionary(resources, (int)Resolution, (int)Scale, bytes);
            if (dictionaryImage != null)
            {
                return dictionaryImage;
            }
        }
        // Rewinds because the dictionary path may have read to the end.
        stream.Position = 0L;
        image = DecodeRawImage(stream);
        if (image != null)
        {
            return image;
        }
        // Any exception in this block is caught and discarded, so image keeps whatever was
        // assigned before the throw and the name-based fallbacks below still run.
        try
        {
            if (BitsPerComponent == 4 && ResolveImageName().IndexOf(PdfNamedAction.b("", 1)) >= 0)
            {
                RawImageReader reader = new RawImageReader(stream, (int)GetResourceFloat(), (int)ReadNumber());
                image = reader.aohd();
            }
            else if (Filters.Length > 0)
            {
                // Only the last filter in the chain is examined; GDI+ decoding is skipped when it
                // starts with either of two specific names, and an empty Filters array leaves
                // image null.
                string filter = Filters[Filters.Length - 1];
                if (!filter.StartsWith(PdfNamedAction.b("", 1)) && !filter.StartsWith(PdfNamedAction.b("", 1)))
                {
                    image = Image.FromStream(stream, true);
                }
            }
            // Worked example: a 5000x4000 image at 3 bytes per pixel gives 60,000,000, which
            // exceeds 52,428,800, so it is thumbnailed by the factor from GetScaleForMaxPixels;
            // the new sizes are truncated to int.
            if (ImageQuality != ImageQualityMode.HighQuality && image != null)
            {
                double bytesPerPixel = GetBytesPerPixel(image.PixelFormat);
                if (image.Width * image.Height * bytesPerPixel > 52428800.0)
                {
                    double scale = GetScaleForMaxPixels(image, bytesPerPixel);
                    image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                }
            }
            // Resources is decoded as a second image and combined with this one by
            // MatrixHelper.nhx, together with the bytes of a named entry.
            if (Resources is PdfStream)
            {
                ImageDecoder maskDecoder = new ImageDecoder(aoff, Resources);
                byte[] decode = MatrixHelper.nhx((Resources as PdfStream).GetEntry(PdfNamedAction.b("", 1)));
                string[] maskFilters = maskDecoder.Filters;
                // With exactly one mask filter containing a specific name, a same-sized mask uses
                // DecodeLuminance, and any other size uses DecodeColorImage sized to this image;
                // all other masks use DecodeMask.
                if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.b("", 1)) >= 0)
                {
                    // If image is still null here, the Width access throws and the catch below
                    // absorbs it.
                    if (image.Width == maskDecoder.Resolution && image.Height == maskDecoder.Scale)
                    {
                        return MatrixHelper.nhx(image as Bitmap, maskDecoder.DecodeLuminance(maskDecoder.DecodeImageStream(), true), decode);
                    }
                    return MatrixHelper.nhx(image as Bitmap, maskDecoder.DecodeColorImage(GetColorSpace(ResolveImageName()), maskDecoder.DecodeImageStream(), image.Width, image.Height, true), decode);
                }
                return MatrixHelper.nhx(image as Bitmap, maskDecoder.DecodeMask(maskDecoder.DecodeImageStream(), true), decode);
            }
            // isRendered is set by DecodeRawImage on mask decoders, and it stops this palette swap
            // for them.
            if (BitsPerComponent == 1 && resources.ContainsName(PdfNamedAction.b("", 1)) && image is Bitmap && !isRendered)
            {
                PdfArray decodeArray = resources.GetEntry(PdfNamedAction.b("", 1)) as PdfArray;
                // A decode array whose first value is 1 swaps the two palette entries so that 0
                // draws white and 1 draws black.
                if (decodeArray != null && decodeArray.Count > 0 && (decodeArray.aluf(0) as PdfNumber).acam() == 1)
                {
                    ColorPalette palette = image.Palette;
                    palette.Entries[0] = Color.White;
                    palette.Entries[1] = Color.Black;
                    // Image.Palette returns a copy, so the edited palette has to be assigned back
                    // to take effect.
                    image.Palette = palette;
                }
            }
        }
        catch (Exception)
        {
        }
        // These fallbacks apply only to a specific resolved name, and only when no image was
        // produced; the branch taken depends on ImageName.
        if (ResolveImageName() == PdfNamedAction.b("", 1) && image == null)
        {
            string imageName = ImageName;
            if (imageName == PdfNamedAction.b("", 1))
            {
                stream.Position = 0L;
                image = MatrixHelper.nhw(DecodeImageStream(stream).iab());
            }
            else if (imageName == PdfNamedAction.b("", 1) || imageName == "")
            {
                stream.Position = 0L;
                image = MatrixHelper.nhw(DecodeMask(stream, false).iab());
            }
            else if (imageName == PdfNamedAction.b("", 1))
            {
                // This branch does not set image; it decodes 1-bit data through DecodeContext and
                // replaces DataStream with a JPEG of the result.
                MemoryStream data = DataStream;
                DecodeContext context = new DecodeContext();
                MemoryStream maskData = new MemoryStream();
                // The parameters entry is either a dictionary or an array whose first element is a
                // dictionary; in both cases a referenced stream supplies maskData.
                if (resources.ContainsName(PdfNamedAction.b("", 1)))
                {
                    PdfDictionary parameters = resources.GetEntry(PdfNamedAction.b("", 1)) as PdfDictionary;
                    if (parameters != null)
                    {
                        if (parameters.ContainsName(PdfNamedAction.b("", 1)))
                        {
                            maskData = ((parameters.GetEntry(PdfNamedAction.b("", 1)) as PdfReference).aivy() as PdfStream).sjz();
                        }
                    }
                    else
                    {
                        string filterName = "";
                        PdfArray parameterArray = resources.GetEntry(PdfNamedAction.b("", 1)) as PdfArray;
                        parameters = parameterArray.aluf(0) as PdfDictionary;
                        if (parameters.ContainsName(PdfNamedAction.b("", 1)))
                        {
                            PdfDictionary streamDictionary = (parameters.GetEntry(PdfNamedAction.b("", 1)) as PdfReference).aivy() as PdfDictionary;
                            if (streamDictionary != null && streamDictionary.ContainsName(PdfNamedAction.b("", 1)))
                            {
                                filterName = (streamDictionary.GetEntry(PdfNamedAction.b("", 1)) as PdfName).acay().ToString();
                            }
                            maskData = ((parameters.GetEntry(PdfNamedAction.b("", 1)) as PdfReference).aivy() as PdfStream).sjz();
                            // For a specific filter name, the data is inflated; the two header
                            // bytes are skipped first because DeflateStream reads raw deflate data
                            // without a zlib header.
                            if (filterName == PdfNamedAction.b("", 1))
                            {
                                maskData.Position = 0L;
                                maskData.ReadByte();
                                maskData.ReadByte();
                                DeflateStream inflater = new DeflateStream(maskData, CompressionMode.Decompress, true);
                                byte[] buffer = new byte[4096];
                                MemoryStream inflated = new MemoryStream();
                                int count;
                                while ((count = inflater.Read(buffer, 0, 4096)) > 0)
                                {
                                    inflated.Write(buffer, 0, count);
                                }
                                maskData = inflated;
                            }
                        }
                    }
                    if (maskData.Length > 0)
                    {
                        // Trimming Capacity to Length makes GetBuffer return an array holding only
                        // the data, with no unused tail.
                        maskData.Capacity = (int)maskData.Length;
                        context.alzs(maskData.GetBuffer());
                    }
                }
                context.alzm(data.GetBuffer());
                DecodeBlock block = context.alzq(0);
                byte[] pixels = block.aknk(true);
                Bitmap bitmap = new Bitmap((int)Resolution, (int)Scale, PixelFormat.Format1bppIndexed);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Resolution, (int)Scale), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                // For Format1bppIndexed, bitsPerPixel is 1 and bytesPerPixel is 0, so rowLength is
                // width/8 rounded up. For example, a width of 100 gives 12 with a remainder of 4,
                // so rowLength is 13.
                int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
                int bytesPerPixel = bitsPerPixel / 8;
                int rowLength = bytesPerPixel * (int)Resolution;
                if (bytesPerPixel == 0)
                {
                    rowLength = (int)Resolution * bitsPerPixel / 8;
                    if ((int)Resolution * bitsPerPixel % 8 != 0)
                    {
                        rowLength++;
                    }
                }
                else if (bytesPerPixel == 1)
                {
                    rowLength = bitmap.Width;
                }
                int offset = 0;
                long rowPointer = bitmapData.Scan0.ToInt64();
                // Source rows are tightly packed at rowLength bytes each, while destination rows
                // advance by Stride, which GDI+ rounds up to a multiple of 4 bytes (13 becomes
                // 16).
                for (int row = 0; row < Scale; row++)
                {
                    Marshal.Copy(pixels, offset, new IntPtr(rowPointer), rowLength);
                    offset += rowLength;
                    rowPointer += bitmapData.Stride;
                }
                bitmap.UnlockBits(bitmapData);
                MemoryStream jpegStream = new MemoryStream();
                bitmap.Save(jpegStream, ImageFormat.Jpeg);
                jpegStream.Position = 0L;
                DataStream = jpegStream;
                DataStream.Position = 0L;
            }
            // This is a further DecodeMask fallback, used when aofl has more than one entry and
            // its last entry equals a specific name.
            if (image == null && aofl.Length > 1 && aofl[aofl.Length - 1] == PdfNamedAction.b("", 1))
            {
                stream.Position = 0L;
                image = MatrixHelper.nhw(DecodeMask(stream, false).iab());
            }
            if (image != null)
            {
                return image;
            }
        }
        // This is the last fallback: a specific resolved name with a matching or empty ImageName
        // is decoded by DecodeRgbStream from the stream's current position.
        if (ResolveImageName() == PdfNamedAction.b("", 1) && image == null)
        {
            string imageName = ImageName;
            if (imageName == PdfNamedAction.b("", 1) || imageName == "")
            {
                image = DecodeRgbStream(stream);
            }
        }
        return image;
    }

    /// <summary>
    /// Treats the stream as uncompressed pixels when its length fits the dimensions; otherwise it
    /// tries to build an image from a 1-bit mask in Resources, and returns null if neither applies.
    /// </summary>
    private Image DecodeRawImage(Stream stream)
    {
        int width = (int)Resolution;
        int height = (int)Scale;
        // For a width of 10 and a height of 5, the accepted lengths are 150, 200, 151 and 201, or
        // 50 when the resolved name matches.
        if (stream.Length == width * height * 3
            || stream.Length == width * height * 4
            || stream.Length == width * height * 3 + 1
            || stream.Length == width * height * 4 + 1
            || (stream.Length == width * height && ResolveImageName() == PdfNamedAction.b("", 6)))
        {
            return DecodeRgbStream(stream);
        }
        if (!(Resources is PdfStream))
        {
            return null;
        }
        ImageDecoder maskDecoder = new ImageDecoder(aoff, Resources);
        // The mask must be 1-bit with a specific resolved name; otherwise null is returned and
        // LoadImage moves on.
        if (maskDecoder.BitsPerComponent != 1 || maskDecoder.ResolveImageName() != PdfNamedAction.b("", 6))
        {
            return null;
        }
        if (maskDecoder.ImageName == PdfNamedAction.b("", 6))
        {
            maskDecoder.isRendered = true;
            return maskDecoder.GetImage();
        }
        // Opaque black is the default colour; it is replaced by the first three decodedData bytes
        // when there are 3 components and exactly 6 decoded values.
        Color maskColor = Color.FromArgb(255, 0, 0, 0);
        if (ResolveImageName() == PdfNamedAction.b("", 6) && componentCount == 3 && decodedData != null && decodedData.Length == 6)
        {
            maskColor = Color.FromArgb(255, decodedData[0], decodedData[1], decodedData[2]);
        }
        string[] maskFilters = maskDecoder.Filters;
        Stream maskStream = maskDecoder.DecodeImageStream();
        maskStream.Position = 0L;
        int length = (int)maskStream.Length;
        byte[] packed = new byte[length];
        maskStream.Read(packed, 0, length);
        // Unpacks each byte most significant bit first into 0/1 bytes; 0xA0 becomes
        // 1,0,1,0,0,0,0,0.
        byte[] bits = new byte[length * 8];
        int bitIndex = 0;
        for (int index = 0; index < length; index++)
        {
            byte value = packed[index];
            for (int bit = 7; bit >= 0; bit--)
            {
                bits[bitIndex + bit] = (byte)(value & 1);
                value >>= 1;
            }
            bitIndex += 8;
        }
        int maskWidth = (int)maskDecoder.Resolution;
        int maskHeight = (int)maskDecoder.Scale;
        // The row length comes from the total bit count divided by the height, so it includes row
        // padding. For example, a width of 10 packed into 2 bytes per row gives a rowLength of 16.
        int rowLength = bits.Length / maskHeight;
        PixelCanvas canvas = new PixelCanvas(maskWidth, maskHeight);
        for (int y = 0; y < maskHeight; y++)
        {
            for (int x = 0; x < maskWidth; x++)
            {
                int offset = y * rowLength + x;
                // Offsets in the last two bits are skipped, leaving those canvas pixels unset.
                if (offset + 2 >= bits.Length)
                {
                    continue;
                }
                // A pixel gets maskColor only if it and the next two bits are all 1; otherwise it
                // is made fully transparent.
                if (bits[offset] == 1 && bits[offset + 1] == 1 && bits[offset + 2] == 1)
                {
                    canvas.iaa(x, y, maskColor);
                }
                else
                {
                    canvas.iaa(x, y, Color.FromArgb(0, 255, 255, 255));
                }
            }
        }
        // The image is loaded from the canvas stream before hzz is called on the canvas.
        Image result = Image.FromStream(canvas.iab());
        canvas.hzz();
        return result;
    }
}
