/*
 * Turns an encoded image stream into a System.Drawing image by trying a chain of decoders in a
 * fixed order and returning as soon as a step yields an image. Creation from resources is tried
 * first for some 1-bit or alpha images, then DecodeStream, then a try block that chooses a nibble
 * decoder or GDI+ decoding by filter, shrinks oversized results, applies a soft mask taken from
 * Source and remaps 1-bit palettes. Later branches keyed on ImageName and FilterName decode LZW or
 * monochrome data, rebuild a 1-bit bitmap from a page decoder, and finally fall back to
 * DecodeFallbackImage. The input must be seekable, since several steps read Length and reset
 * Position to zero.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
    /// <summary>
    /// Resolution and Scale act as the pixel width and height throughout: they size new bitmaps and
    /// are compared against image.Width and image.Height.
    /// </summary>
    private System.Drawing.Image LoadImage(System.IO.Stream input)
    {
        System.Drawing.Image image = null;

        // Only 1-bit images without a Source mask, or images for which DetermineAlpha reports
        // true, get the resource-based attempt; a null result there falls through to the general
        // decoders.
        if ((this.BitsPerComponent == 1 && this.Source == null) || this.DetermineAlpha())
        {
            byte[] buffer = new byte[input.Length];
            input.Read(buffer, 0, buffer.Length);
            System.Drawing.Image resourceImage = this.CreateImageFromResources(asfd, (int)this.Resolution, (int)this.Scale, buffer);
            if (resourceImage != null)
                return resourceImage;
        }

        // The resource attempt may have consumed the stream, so it is rewound before DecodeStream
        // reads it from the start.
        input.Position = 0L;
        image = this.DecodeStream(input);
        if (image != null)
            return image;

        // Any exception inside this block is swallowed, leaving image at whatever value it had
        // reached, and control continues to the ImageName-based fallbacks below.
        try
        {
            if (this.BitsPerComponent == 4 && this.ImageName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) >= 0)
            {
                NibbleImageDecoder nibbleDecoder = new NibbleImageDecoder(input, (int)this.ReadFloatEntry(), (int)this.ReadFloatEntry2());
                image = nibbleDecoder.Decode();
            }
            else if (this.Filters.Length > 0)
            {
                // Only the last filter in the chain is checked. When it starts with neither of the
                // two names, GDI+ decodes the bytes directly, with embedded colour management
                // enabled.
                string lastFilter = this.Filters[this.Filters.Length - 1];
                if (!lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
                    && !lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)))
                {
                    image = System.Drawing.Image.FromStream(input, true);
                }
            }

            // Unless high quality is requested, images whose width times height times the
            // pixel-format factor exceed the limit are replaced by a thumbnail; for instance 8000
            // by 8000 with a factor of 1 gives 64,000,000, which is above 52,428,800.
            if (this.ImageQuality != LanvoDex.General.Render.ImageQualityMode.HighQuality && image != null)
            {
                double factor = this.GetPixelFormatFactor(image.PixelFormat);
                if (image.Width * image.Height * factor > 52428800.0)
                {
                    double num7 = this.GetFitScale(image, factor);
                    image = image.GetThumbnailImage((int)(image.Width * num7),
                        (int)(image.Height * num7), null, System.IntPtr.Zero);
                }
            }

            if (this.Source != null && this.Source is PdfStream)
            {
                // A second decoder is built over Source so its Filters, dimensions and decode
                // helpers describe the mask rather than the main image.
                ImageDecoder maskDecoder = new ImageDecoder(this.asez, this.Source);
                byte[] array =
                    BitmapHelper.GetDecodeValues((this.Source as PdfStream).GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString(
                        "5GO5UR15Y19Z6CT9S23AP2LM14KV25H16MM4O4V0FE24NB4J4DK7IK21",
                        3)));
                string[] strArray =
                    maskDecoder.Filters;
                if (strArray.Length == 1 &&
                    strArray[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) >= 0)
                {
                    // A mask whose size already matches the image is decoded raw; otherwise it is
                    // decoded through the colour space at the image's width and height so
                    // ApplySoftMask receives matching dimensions.
                    if (image.Width == maskDecoder.Resolution && image.Height == maskDecoder.Scale)
                    {
                        return BitmapHelper.ApplySoftMask(image as Bitmap,
                            maskDecoder.DecodeRawBitmap(maskDecoder.DecodeImageStream(), true), array);
                    }
                    return BitmapHelper.ApplySoftMask(image as Bitmap,
                        maskDecoder.DecodeColorSpaceImage(this.LoadColorSpace(this.ImageName), maskDecoder.DecodeImageStream(),
                        image.Width, image.Height, true), array);
                }
                // Masks whose filter list is not that single filter are decoded as monochrome
                // before being applied.
                return BitmapHelper.ApplySoftMask(image as Bitmap,
                    maskDecoder.DecodeMonochrome(maskDecoder.DecodeImageStream(), true), array);
            }

            // isDirectCopy excludes this remap, and the image must already be a Bitmap so that it
            // has a palette to edit.
            if (this.BitsPerComponent == 1
                && this.asfd.HasKey(LanvoDex.Actions.PdfNamedAction.DecryptString("3DK7", 3))
                && image != null
                && image is Bitmap
                && !this.isDirectCopy)
            {
                PdfArray decodeArray = this.asfd.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("3DK7", 3)) as PdfArray;
                // A first decode entry of 1 means the palette is set so that index 0 is white and
                // index 1 is black.
                if (decodeArray != null && decodeArray.GetCount() > 0
                    && (decodeArray.GetItem(0) as PdfNumber).GetIntValue() == 1)
                {
                    ColorPalette palette = image.Palette;
                    palette.Entries[0] = Color.White;
                    palette.Entries[1] = Color.Black;
                    // Image.Palette returns a copy, so the edited palette takes effect only once
                    // it is assigned back.
                    image.Palette = palette;
                }
            }
        }
        catch (Exception)
        {
        }

        if (this.ImageName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) && image == null)
        {
            string filterName = this.FilterName;
            if (filterName != null)
            {
                if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
                {
                    input.Position = 0L;
                    image = BitmapHelper.FromStream(this.DecodeLzw(input).GetStream());
                }
                else if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) || filterName == "")
                {
                    input.Position = 0L;
                    image = BitmapHelper.FromStream(this.DecodeMonochrome(input, false).GetStream());
                }
                else if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
                {
                    // This branch does not set image; it rebuilds the pixels from the page decoder
                    // and replaces ImageStream with a JPEG encoding of them, so image stays null
                    // for the checks that follow.
                    MemoryStream maskBuffer = this.ImageStream;
                    DecodeContext decoder = new DecodeContext();
                    MemoryStream outBuffer = new MemoryStream();
                    byte[] data = null;

                    if (this.asfd.HasKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)))
                    {
                        PdfDictionary decodeParms = this.asfd.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) as PdfDictionary;
                        if (decodeParms != null)
                        {
                            if (decodeParms.HasKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)))
                            {
                                // The global data is read from a referenced stream inside the
                                // decode-parameter dictionary.
                                outBuffer = ((decodeParms.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) as PdfReference)
                                    .Resolve() as PdfStream).GetDataStream();
                            }
                        }
                        else
                        {
                            // When the parameters are an array rather than a dictionary, only the
                            // first entry is used.
                            string subType = "";
                            PdfArray parmsArray = this.asfd.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) as PdfArray;
                            decodeParms = parmsArray.GetItem(0) as PdfDictionary;
                            if (decodeParms.HasKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)))
                            {
                                PdfDictionary globals = (decodeParms.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) as PdfReference)
                                    .Resolve() as PdfDictionary;
                                if (globals != null && globals.HasKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)))
                                {
                                    subType = (globals.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) as PdfName2).GetName().ToString();
                                }
                                outBuffer = ((decodeParms.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3)) as PdfReference)
                                    .Resolve() as PdfStream).GetDataStream();
                                if (subType == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
                                {
                                    // Two leading bytes are skipped because DeflateStream reads
                                    // raw deflate data and would not accept a two-byte header in
                                    // front of it.
                                    outBuffer.Position = 0L;
                                    outBuffer.ReadByte();
                                    outBuffer.ReadByte();
                                    DeflateStream inflater = new DeflateStream(outBuffer, CompressionMode.Decompress, true);
                                    byte[] chunk = new byte[4096];
                                    MemoryStream inflated = new MemoryStream();
                                    int read;
                                    while ((read = inflater.Read(chunk, 0, 4096)) > 0)
                                    {
                                        inflated.Write(chunk, 0, read);
                                    }
                                    outBuffer = inflated;
                                }
                            }
                        }

                        if (outBuffer.Length > 0L)
                        {
                            // Shrinking Capacity to Length makes GetBuffer return an array holding
                            // exactly the written bytes, without the unused tail a MemoryStream
                            // buffer normally carries.
                            outBuffer.Capacity = (int)outBuffer.Length;
                            decoder.SetGlobalSegments(outBuffer.GetBuffer());
                        }
                    }

                    decoder.Decode(maskBuffer.GetBuffer());
                    Canvas5 page = decoder.GetPage(0);
                    data = page.GetData(true);
                    Bitmap newBmp = new Bitmap((int)this.Resolution, (int)this.Scale,
                        PixelFormat.Format1bppIndexed);
                    BitmapData bmpData = newBmp.LockBits(new Rectangle(
                        0, 0, (int)this.Resolution, (int)this.Scale), ImageLockMode.ReadWrite, newBmp.PixelFormat);

                    // For Format1bppIndexed pixelSize is 1, so bytePerPixel is 0 and the row
                    // length is rounded up to whole bytes: a width of 10 gives 10 * 1 / 8 = 1 with
                    // a remainder, so each row takes 2 bytes.
                    int pixelSize = System.Drawing.Image.GetPixelFormatSize(newBmp.PixelFormat);
                    int bytePerPixel = pixelSize / 8;
                    int length = bytePerPixel * (int)this.Resolution;
                    if (bytePerPixel == 3)
                    {
                        length = bytePerPixel * (int)this.Resolution;
                    }
                    else if (bytePerPixel == 0)
                    {
                        length = (int)this.Resolution * pixelSize / 8;
                        if ((int)this.Resolution * pixelSize % 8 != 0)
                        {
                            length++;
                        }
                    }
                    else if (bytePerPixel == 1)
                    {
                        length = newBmp.Width;
                    }

                    int srcPost = 0;
                    IntPtr destPtr = bmpData.Scan0;
                    long destPosition = destPtr.ToInt64();
                    // Source rows are packed back to back, while bitmap rows are padded to Stride,
                    // a multiple of four bytes, so each row is copied separately; with a width of
                    // 10, 2 bytes are copied per row and the destination pointer advances by 4.
                    for (int i = 0; i < this.Scale; i++)
                    {
                        Marshal.Copy(data, srcPost, new System.IntPtr(destPosition), length);
                        srcPost += length;
                        destPosition += (long)bmpData.Stride;
                    }

                    // The bits must be unlocked before the bitmap can be saved.
                    newBmp.UnlockBits(bmpData);
                    System.Drawing.Image drawingImage = newBmp;
                    MemoryStream ms = new MemoryStream();
                    drawingImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    ms.Position = 0;
                    this.ImageStream = ms;
                    this.ImageStream.Position = 0L;
                }
            }

            // Arrays in asff with a single entry are excluded; only a chain of two or more ending
            // in that name triggers the monochrome decode.
            if (image == null && this.asff.Length > 1
                && this.asff[this.asff.Length - 1] == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
            {
                input.Position = 0L;
                image = BitmapHelper.FromStream(this.DecodeMonochrome(input, false).GetStream());
            }

            // For 2-bit images of that name the whole stream is reread from the start and passed
            // to the same resource-based creation used at the top, replacing any image decoded so
            // far.
            if (this.BitsPerComponent == 2 && this.ImageName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3))
            {
                string colorFilter = this.FilterName;
                if (colorFilter != null
                    && (colorFilter == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) || colorFilter == ""))
                {
                    input.Position = 0L;
                    byte[] buffer = new byte[input.Length];
                    input.Read(buffer, 0, buffer.Length);
                    image = this.CreateImageFromResources(this.asfd, (int)this.Resolution, (int)this.Scale, buffer);
                }
            }

            if (image != null)
                return image;
        }

        // Last resort when every earlier step left image null; a null return means no decoder
        // could handle the data.
        if (this.ImageName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) && image == null)
        {
            string lastFilterName = this.FilterName;
            if (lastFilterName != null
                && (lastFilterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) || lastFilterName == ""))
            {
                image = this.DecodeFallbackImage(input);
            }
        }
        return image;
    }
}
