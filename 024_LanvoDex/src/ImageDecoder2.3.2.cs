/*
 * Decodes an image stream into a GDI+ Image by trying several decoders in a fixed order and
 * returning the first result that is not null. LoadImage first tries DecodeMonochromeImage, then
 * DecodeMaskedImage, then the JPEG or GDI+ decoders. It then applies any mask or overlay that
 * FindImageObject supplies. If no image comes out of that, it falls back on source-specific paths
 * and, last of all, on CreateRawBitmap. DecodeMaskedImage builds an image from a one-component
 * mask object by keying set bits to a colour. Both methods create a second ImageDecoder2 over the
 * mask object and share the instance's resources, context and adri flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using LanvoDex.Annotations;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Each stage rewinds or rereads A_0 as needed, so the caller only has to supply a seekable
    /// stream holding the encoded bytes. Any exception inside the main try block is discarded, and
    /// the method moves on to the fallback stages.
    /// </summary>
    private Image LoadImage(Stream A_0)
    {
        Image image = null;
        if ((ComponentCount() == 1 && FindImageObject() == null) || CheckImageMask())
        {
            // The whole stream is copied into one array sized from A_0.Length, so this path needs
            // a stream whose length is known.
            byte[] data = new byte[A_0.Length];
            A_0.Read(data, 0, data.Length);
            Image monochrome = DecodeMonochromeImage(resources, (int)ReadFloatEntry(), (int)ReadFloatParameter(), data);
            if (monochrome != null)
            {
                return monochrome;
            }
        }

        // The read above leaves the position at the end of the stream, so the stream is rewound
        // before the next decoder reads it.
        A_0.Position = 0L;
        image = DecodeMaskedImage(A_0);
        if (image != null)
        {
            return image;
        }

        try
        {
            if (ComponentCount() == 4 && ImageName().IndexOf(Pdf3DActivation.b("", 1)) >= 0)
            {
                JpegDecoder decoder = new JpegDecoder(A_0, (int)ReadFloatEntry(), (int)ReadFloatParameter());
                image = decoder.adsf();
            }
            else
            {
                // Passing true makes GDI+ apply colour-management data embedded in the encoded
                // image.
                image = Image.FromStream(A_0, true);
            }

            if (image != null)
            {
                double bytesPerPixel = GetBytesPerPixel(image.PixelFormat);
                // The limit is 50 × 1024 × 1024 bytes. For example, an 8000 × 8000 image at 4
                // bytes per pixel needs 256,000,000 bytes, so it is replaced by a thumbnail scaled
                // by GetScaleToFit.
                if (image.Width * image.Height * bytesPerPixel > 5.24288e+07)
                {
                    double scale = GetScaleToFit(image, bytesPerPixel);
                    image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                }
            }

            // Once a mask object is found, every branch below returns, so the palette and
            // transparency steps further down are skipped.
            if (FindImageObject() != null && FindImageObject() is PdfStream)
            {
                ImageDecoder2 maskDecoder = new ImageDecoder2(context, FindImageObject());
                string[] filters = maskDecoder.DecodeArray();
                if (filters.Length == 1 && filters[0].IndexOf(Pdf3DActivation.b("", 1)) >= 0)
                {
                    // If the mask size differs from the decoded image, the mask is converted at
                    // the image's width and height before the two are passed to
                    // BitmapConverter.obr.
                    if (image.Width != maskDecoder.Width() || image.Height != maskDecoder.Opacity())
                    {
                        return BitmapConverter.obr(image as Bitmap, maskDecoder.ConvertToRaster(LoadColorSpace(ImageName()), maskDecoder.DecodeStreamData(), image.Width, image.Height, true));
                    }
                    return BitmapConverter.obr(image as Bitmap, maskDecoder.DecodeBitmap(maskDecoder.DecodeStreamData(), true));
                }

                if (!resources.ContainsName(Pdf3DActivation.b("", 1)))
                {
                    return BitmapConverter.obr(image as Bitmap, maskDecoder.ReadRaster(maskDecoder.DecodeStreamData(), true));
                }

                // A null overlay falls back to the same ReadRaster path used when the resources
                // lack the entry.
                Image overlay = maskDecoder.Render();
                if (overlay == null)
                {
                    return BitmapConverter.obr(image as Bitmap, maskDecoder.ReadRaster(maskDecoder.DecodeStreamData(), true));
                }

                // A fresh bitmap of the image's size is used so that both layers can be drawn onto
                // one surface.
                Bitmap bitmap = new Bitmap(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // For one mask source value only the overlay is drawn; otherwise the base
                    // image is painted first and the overlay is stretched over it.
                    if (maskDecoder.Source() != Pdf3DActivation.b("", 1))
                    {
                        graphics.DrawImage(image, new Rectangle(new Point(0, 0), bitmap.Size), new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
                    }
                    graphics.DrawImage(overlay, new Rectangle(new Point(0, 0), bitmap.Size), new Rectangle(0, 0, overlay.Width, overlay.Height), GraphicsUnit.Pixel);
                }

                ColorPalette bitmapPalette = bitmap.Palette;
                // A non-indexed bitmap, such as the one created above, reports an empty palette,
                // and in that case white pixels become transparent.
                if (bitmapPalette != null && bitmapPalette.Entries.Length == 0 && image is Bitmap)
                {
                    bitmap.MakeTransparent(Color.White);
                }
                return bitmap;
            }

            if (ComponentCount() == 1 && resources.ContainsName(Pdf3DActivation.b("", 1)) && image is Bitmap && !adri)
            {
                PdfArray decode = resources.bsm(Pdf3DActivation.b("", 1)) as PdfArray;
                // When the first number of the decode array is 1, palette entries 0 and 1 are set
                // to white and black, which inverts a one-bit image.
                if (decode != null && decode.krq() > 0 && (decode.krp(0) as PdfNumber).lxk() == 1)
                {
                    // Image.Palette returns a copy, so the edited palette has to be assigned back
                    // for the change to take effect.
                    ColorPalette palette = image.Palette;
                    palette.Entries[0] = Color.White;
                    palette.Entries[1] = Color.Black;
                    image.Palette = palette;
                }
            }

            // The adri flag is set on a mask decoder by DecodeMaskedImage, and here it makes white
            // pixels transparent.
            if (adri && image is Bitmap)
            {
                (image as Bitmap).MakeTransparent(Color.White);
            }
        }
        catch (Exception)
        {
        }

        // This point is also reached after an exception in the try block, with image holding
        // whatever had been assigned before the exception.
        if (ImageName() == Pdf3DActivation.b("", 1) && image == null)
        {
            string source = Source();
            if (source != null)
            {
                if (source == Pdf3DActivation.b("", 1))
                {
                    // ReadRaster reads from the current position, so the stream is rewound first.
                    A_0.Position = 0L;
                    image = BitmapConverter.obq((Stream)ReadRaster(A_0, false).xqc());
                }
                else if (source == Pdf3DActivation.b("", 1))
                {
                    // This branch returns no image. It decodes ImageData into one-bit rows,
                    // re-encodes them as JPEG and stores the result with SetImageData, so image
                    // stays null and control passes to the final stage.
                    MemoryStream imageData = ImageData();
                    ContentStream contentStream = new ContentStream();
                    MemoryStream parameters = new MemoryStream();
                    byte[] rows = null;

                    // The parameters entry may be a single dictionary or an array, and in the
                    // array case only element 0 is examined.
                    if (resources.ContainsName(Pdf3DActivation.b("", 1)))
                    {
                        PdfDictionary decodeParms = resources.bsm(Pdf3DActivation.b("", 1)) as PdfDictionary;
                        if (decodeParms != null)
                        {
                            if (decodeParms.ContainsName(Pdf3DActivation.b("", 1)))
                            {
                                parameters = ((decodeParms.bsm(Pdf3DActivation.b("", 1)) as PdfReference).nan() as PdfStream).btm();
                            }
                        }
                        else
                        {
                            string filter = "";
                            PdfArray parmsArray = resources.bsm(Pdf3DActivation.b("", 1)) as PdfArray;
                            decodeParms = parmsArray.krp(0) as PdfDictionary;
                            if (decodeParms.ContainsName(Pdf3DActivation.b("", 1)))
                            {
                                PdfDictionary globals = (decodeParms.bsm(Pdf3DActivation.b("", 1)) as PdfReference).nan() as PdfDictionary;
                                if (globals != null && globals.ContainsName(Pdf3DActivation.b("", 1)))
                                {
                                    filter = (globals.bsm(Pdf3DActivation.b("", 1)) as PdfName).xax().ToString();
                                }
                                parameters = ((decodeParms.bsm(Pdf3DActivation.b("", 1)) as PdfReference).nan() as PdfStream).btm();
                                if (filter == Pdf3DActivation.b("", 1))
                                {
                                    // The two bytes skipped are the zlib header, because
                                    // DeflateStream reads raw deflate data only. The data is then
                                    // inflated in 4096-byte chunks into a new stream.
                                    parameters.Position = 0L;
                                    parameters.ReadByte();
                                    parameters.ReadByte();
                                    DeflateStream inflater = new DeflateStream(parameters, CompressionMode.Decompress, true);
                                    byte[] buffer = new byte[4096];
                                    MemoryStream inflated = new MemoryStream();
                                    int read;
                                    while ((read = inflater.Read(buffer, 0, 4096)) > 0)
                                    {
                                        inflated.Write(buffer, 0, read);
                                    }
                                    parameters = inflated;
                                }
                            }
                        }
                    }

                    if (parameters.Length > 0L)
                    {
                        // Capacity is trimmed to the length because GetBuffer returns the whole
                        // internal buffer, including unused bytes.
                        parameters.Capacity = (int)parameters.Length;
                        contentStream.acrl(parameters.GetBuffer());
                    }

                    contentStream.acrf(imageData.GetBuffer());
                    BitmapBuffer bitmapBuffer = contentStream.acrj(0);
                    rows = bitmapBuffer.xso(true);

                    // The bitmap uses Width() and Opacity() as its dimensions, with one bit per
                    // pixel.
                    Bitmap bitmap = new Bitmap((int)Width(), (int)Opacity(), PixelFormat.Format1bppIndexed);
                    BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Width(), (int)Opacity()), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
                    int pixelBytes = bitsPerPixel / 8;
                    int rowLength = pixelBytes * (int)Width();
                    if (pixelBytes != 3)
                    {
                        if (pixelBytes == 0)
                        {
                            // A one-bit format gives pixelBytes 0, so the row length is the width
                            // in bits rounded up to whole bytes. For example, a width of 100 gives
                            // 100 / 8 = 12 with remainder 4, so 13 bytes.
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
                    }

                    int offset = 0;
                    long address = bitmapData.Scan0.ToInt64();
                    for (int row = 0; row < bitmap.Height; row++)
                    {
                        // Copying stops once fewer than a full row of bytes remain, and any rows
                        // not copied keep the contents they had when the bits were locked.
                        if (rowLength > rows.Length - offset)
                        {
                            break;
                        }
                        Marshal.Copy(rows, offset, new IntPtr(address), rowLength);
                        offset += rowLength;
                        // The destination advances by the bitmap stride, which can be larger than
                        // rowLength because GDI+ rows are padded.
                        address += bitmapData.Stride;
                    }
                    bitmap.UnlockBits(bitmapData);

                    Image converted = bitmap;
                    MemoryStream jpeg = new MemoryStream();
                    converted.Save(jpeg, ImageFormat.Jpeg);
                    jpeg.Position = 0L;
                    SetImageData(jpeg);
                    ImageData().Position = 0L;
                }
            }

            if (image != null)
            {
                return image;
            }
        }

        if (ImageName() == Pdf3DActivation.b("", 1) && image == null)
        {
            string source = Source();
            // The source must be one named value or the empty string before the stream is handed
            // to CreateRawBitmap.
            if (source != null && (source == Pdf3DActivation.b("", 1) || source == ""))
            {
                image = CreateRawBitmap(A_0);
            }
        }
        return image;
    }

    /// <summary>
    /// This method returns null when no mask applies. It returns a raw bitmap when the stream
    /// length matches uncompressed three- or four-byte pixels, and otherwise an image keyed from a
    /// one-component mask.
    /// </summary>
    private Image DecodeMaskedImage(Stream A_0)
    {
        int width = (int)Width();
        int height = (int)Opacity();
        // For example, a 10 × 10 image is taken as raw pixels when the stream holds exactly 300 or
        // 400 bytes.
        if (A_0.Length == width * height * 3 || A_0.Length == width * height * 4)
        {
            return CreateRawBitmap(A_0);
        }

        if (FindImageObject() == null || !(FindImageObject() is PdfStream))
        {
            return null;
        }

        ImageDecoder2 maskDecoder = new ImageDecoder2(context, FindImageObject());
        if (maskDecoder.ComponentCount() != 1 || maskDecoder.ImageName() != Pdf3DActivation.b("", 13))
        {
            return null;
        }

        // For one source value the mask decoder renders itself with adri set, so its white pixels
        // become transparent.
        if (maskDecoder.Source() == Pdf3DActivation.b("", 13))
        {
            maskDecoder.adri = true;
            return maskDecoder.Render();
        }

        Color keyColor = Color.FromArgb(255, 0, 0, 0);
        // The key colour defaults to opaque black. It is taken from the first three bytes of
        // encodedData only when this image's name matches, bitDepth is 3 and encodedData holds
        // exactly six bytes.
        if (ImageName() == Pdf3DActivation.b("", 13) && bitDepth == 3 && encodedData != null && encodedData.Length == 6)
        {
            keyColor = Color.FromArgb(255, encodedData[0], encodedData[1], encodedData[2]);
        }

        Stream maskStream = maskDecoder.DecodeStreamData();
        maskStream.Position = 0L;
        int length = (int)maskStream.Length;
        byte[] packed = new byte[length];
        maskStream.Read(packed, 0, length);

        byte[] bits = new byte[length * 8];
        for (int index = 0; index < length; index++)
        {
            byte value = packed[index];
            // Bits are unpacked most significant first. For example, the byte 0xA0 becomes 1, 0,
            // 1, 0, 0, 0, 0, 0 at offsets 0 to 7 of its group.
            for (int bit = 7; bit >= 0; bit--)
            {
                bits[index * 8 + bit] = (byte)(value & 1);
                value >>= 1;
            }
        }

        int maskWidth = (int)maskDecoder.Width();
        int maskHeight = (int)maskDecoder.Opacity();
        // The stride is the number of bits per mask row, padding included. For example, 2 rows
        // stored in 4 bytes give 32 bits and a stride of 16. A mask height of zero makes this
        // division throw DivideByZeroException.
        int stride = bits.Length / maskHeight;
        PixelCanvas canvas = new PixelCanvas(maskWidth, maskHeight);
        for (int y = 0; y < maskHeight; y++)
        {
            for (int x = 0; x < maskWidth; x++)
            {
                int position = y * stride + x;
                // Pixels whose three-bit window would run past the end of the array are skipped
                // and never set on the canvas.
                if (position + 2 >= bits.Length)
                {
                    continue;
                }
                // A pixel takes the key colour only when its own bit and the next two bits are all
                // 1; otherwise it becomes fully transparent white.
                if (bits[position] == 1 && bits[position + 1] == 1 && bits[position + 2] == 1)
                {
                    canvas.xqb(x, y, keyColor);
                }
                else
                {
                    canvas.xqb(x, y, Color.FromArgb(0, 255, 255, 255));
                }
            }
        }

        packed = null;
        // The image is loaded from the canvas output before canvas.xqa is called.
        Image result = Image.FromStream((Stream)canvas.xqc());
        canvas.xqa();
        return result;
    }
}
