/*
 * Converts an image object's encoded stream into a System.Drawing Image by trying a series of
 * decoders in a fixed order and returning the first non-null result. The caller's stream is read
 * by several of these attempts, so most of them rewind it to position 0 before reading. After the
 * generic decode, the result may be downscaled, combined with a soft mask from a second
 * ImageDecoder, or given a two-entry palette. The resources dictionary supplies the entries that
 * pick each branch. When every attempt yields nothing, null is returned.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
    /// <summary>
    /// Tries each decoder in turn and returns the first non-null image, so the order of the blocks
    /// decides which decoder wins when several could handle the same data.
    /// </summary>
    private Image LoadImage(Stream stream)
    {
        Image image = null;
        // For image type 1 without a soft mask, or for an image mask, the whole stream is first
        // handed to DecodeImageObject; if that returns null, the other decoders below are tried.
        if ((this.GetImageType() == 1 && this.GetSoftMask() == null) || this.IsImageMask())
        {
            Byte[] array4 = new Byte[stream.Length];
            stream.Read(array4, 0, array4.Length);
            Image decoded = this.DecodeImageObject(this.resources, (Int32)this.GetWidth(), (Int32)this.GetHeight(), array4);
            if (decoded != null)
            {
                return decoded;
            }
        }
        // The read above leaves the stream at its end, so it is rewound before DecodeImage reads
        // it again.
        stream.Position = 0L;
        image = this.DecodeImage(stream);
        if (image != null)
        {
            return image;
        }

        // Any exception thrown in this block is swallowed by the empty catch; image keeps whatever
        // value it had when the throw happened, and control continues to the name-based fallbacks
        // below.
        try
        {
            if (this.GetImageType() == 4 &&
                this.GetColorSpaceName().IndexOf(PdfNamedAction.b("", 16)) >= 0)
            {
                ImageSource2 source = new ImageSource2(stream, (int)this.ReadNumericParam(), (int)this.ReadFloatEntry());
                image = source.GetImage();
            }
            else if (this.GetFilters().Length > 0)
            {
                // Only the last filter in the chain is checked, and GDI+ is used only when it
                // starts with neither of the two names tested.
                String lastFilter = this.GetFilters()[this.GetFilters().Length - 1];
                if (!lastFilter.StartsWith(PdfNamedAction.b("", 16)) &&
                    !lastFilter.StartsWith(PdfNamedAction.b("", 16)))
                {
                    image = Image.FromStream(stream, true);
                }
            }

            // Outside high-quality mode, large images are shrunk. For example, 8000×8000 pixels at
            // 4 bytes per pixel gives 256,000,000 bytes, which is above the 52,428,800-byte limit,
            // so GetScaleFactor picks a ratio and GetThumbnailImage builds the reduced copy.
            if (this.GetImageQuality() != ImageQualityMode.HighQuality && image != null)
            {
                double bytesPerPixel = this.GetBytesPerPixel(image.PixelFormat);
                if (image.Width * image.Height * bytesPerPixel > 52428800.0)
                {
                    double scale = this.GetScaleFactor(image, bytesPerPixel);
                    image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                }
            }

            // A soft mask stored as an ImageObject gets its own ImageDecoder, and its decoded
            // alpha is merged into this image by ImageComposer.ApplyMask together with the matte
            // bytes read from the mask's dictionary.
            if (this.GetSoftMask() != null && this.GetSoftMask() is ImageObject)
            {
                ImageDecoder maskDecoder = new ImageDecoder(this.colorSource, this.GetSoftMask());
                byte[] matte = ImageComposer.ToBytes(((ImageObject)this.GetSoftMask()).GetItem(PdfNamedAction.b("", 16)));
                String[] maskFilters = maskDecoder.GetFilters();
                // There are three ways to decode the mask: a single matching filter with the same
                // size as the image uses DecodeBitmap; a single matching filter with a different
                // size is decoded through this image's colour space and stretched to
                // image.Width×image.Height; any other filter setup uses DecodeAlphaMask.
                if (maskFilters.Length == 1 &&
                    maskFilters[0].IndexOf(PdfNamedAction.b("", 16)) >= 0)
                {
                    if ((image.Width == maskDecoder.GetWidth()) &&
                        (image.Height == maskDecoder.GetHeight()))
                    {
                        return ImageComposer.ApplyMask(image as Bitmap,
                                                       maskDecoder.DecodeBitmap(maskDecoder.DecodeImage(), true), matte);
                    }
                    return ImageComposer.ApplyMask(image as Bitmap,
                                                   maskDecoder.DecodeColorSpaceImage(this.GetColorSpace(this.GetColorSpaceName()), maskDecoder.DecodeImage(),
                                                                                     image.Width, image.Height, true), matte);
                }
                return ImageComposer.ApplyMask(image as Bitmap,
                                               maskDecoder.DecodeAlphaMask(maskDecoder.DecodeImage(), true), matte);
            }

            // For a type 1 bitmap with the tested resource entry, and only when armr is false, the
            // palette may be rewritten below.
            if (this.GetImageType() == 1 &&
                this.resources.ContainsKey(PdfNamedAction.b("", 16)) &&
                image != null &&
                image is Bitmap &&
                !this.armr)
            {
                PdfArray decodeArray = this.resources.GetItem(PdfNamedAction.b("c", 16)) as PdfArray;
                // If the first element of the array is 1, palette index 0 becomes white and index
                // 1 becomes black. The palette is fetched, changed and assigned back, because
                // editing image.Palette.Entries directly would not reach the image.
                if (decodeArray != null &&
                    decodeArray.GetCount() > 0 &&
                    (decodeArray.GetItem(0) as PdfNumber).IntValue == 1)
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

        // This fallback runs only when the colour space name matches and every earlier attempt
        // left image null; the filter name then chooses the decoder.
        if (this.GetColorSpaceName() == PdfNamedAction.b("", 16) && image == null)
        {
            String key;
            if ((key = this.GetFilterName()) != null)
            {
                if (key == PdfNamedAction.b("", 16))
                {
                    stream.Position = 0L;
                    image = ImageComposer.FromStream(this.DecodeBits(stream).ToStream());
                }
                else if (key == PdfNamedAction.b("", 16) || key == "")
                {
                    stream.Position = 0L;
                    image = ImageComposer.FromStream(this.DecodeAlphaMask(stream, false).ToStream());
                }
                else if (key == PdfNamedAction.b("", 16))
                {
                    // This path decodes the raw stream with a Document decoder. Optional global
                    // data is loaded first from the parameters entry, which may be a dictionary or
                    // an array whose first element is a dictionary.
                    MemoryStream memoryStream = this.GetRawStream();
                    Document document = new Document();
                    MemoryStream memoryStream2 = new MemoryStream();
                    byte[] array3 = null;
                    if (this.resources.ContainsKey(PdfNamedAction.b("_[_ZNOXO1UK", 16)))
                    {
                        PdfDictionary decodeParms = this.resources.GetItem(PdfNamedAction.b("_[_ZNOXO1UK", 16)) as PdfDictionary;
                        if (decodeParms != null)
                        {
                            if (decodeParms.ContainsKey(PdfNamedAction.b("dXb[dYL[ZKHINY", 16)))
                            {
                                memoryStream2 = ((decodeParms.GetItem(PdfNamedAction.b("dXb[dYL[ZKHINY", 16)) as PdfReference).GetObject() as ImageObject).GetStream();
                            }
                        }
                        else
                        {
                            String filterName = "";
                            PdfArray decodeParmsArray = this.resources.GetItem(PdfNamedAction.b("", 16)) as PdfArray;
                            decodeParms = decodeParmsArray.GetItem(0) as PdfDictionary;
                            if (decodeParms.ContainsKey(PdfNamedAction.b("dXb[dYL[ZKHINY", 16)))
                            {
                                PdfDictionary globals = (decodeParms.GetItem(PdfNamedAction.b("dXb[dYL[ZKHINY", 16)) as PdfReference).GetObject() as PdfDictionary;
                                if (globals != null && globals.ContainsKey(PdfNamedAction.b("", 16)))
                                {
                                    filterName = (globals.GetItem(PdfNamedAction.b("", 16)) as PdfName).GetValue().ToString();
                                }
                                memoryStream2 = ((decodeParms.GetItem(PdfNamedAction.b("dXb[dYL[ZKHINY", 16)) as PdfReference).GetObject() as ImageObject).GetStream();
                                // When the global stream's own filter matches, its first two bytes
                                // are skipped and the rest is inflated in 4096-byte chunks,
                                // because DeflateStream reads raw deflate data with no header.
                                if (filterName == PdfNamedAction.b("", 16))
                                {
                                    memoryStream2.Position = 0L;
                                    memoryStream2.ReadByte();
                                    memoryStream2.ReadByte();
                                    DeflateStream deflateStream = new DeflateStream(memoryStream2, CompressionMode.Decompress, true);
                                    byte[] array2 = new byte[4096];
                                    MemoryStream memoryStream3 = new MemoryStream();
                                    int count;
                                    while ((count = deflateStream.Read(array2, 0, 4096)) > 0)
                                    {
                                        memoryStream3.Write(array2, 0, count);
                                    }
                                    memoryStream2 = memoryStream3;
                                }
                            }
                        }
                        if (memoryStream2.Length > 0L)
                        {
                            // Setting Capacity to Length trims the buffer so GetBuffer returns
                            // exactly the global bytes, with no unused tail.
                            memoryStream2.Capacity = (int)memoryStream2.Length;
                            document.SetGlobalData(memoryStream2.GetBuffer());
                        }
                    }
                    document.SetData(memoryStream.GetBuffer());
                    // Only page 0 is decoded; GetData(true) yields the rows as tightly packed
                    // bytes, which are then copied into a 1-bit indexed bitmap.
                    Bitmap2 page = document.GetPage(0);
                    array3 = page.GetData(true);
                    Bitmap bitmap = new Bitmap((int)this.GetWidth(), (int)this.GetHeight(), PixelFormat.Format1bppIndexed);
                    BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)this.GetWidth(), (int)this.GetHeight()),
                                                            ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    int pixelFormatSize = Image.GetPixelFormatSize(bitmap.PixelFormat);
                    int num3 = pixelFormatSize/8; //bytes per pixel
                    int num4 = num3*(int)this.GetWidth(); //bytes per row
                    // For formats below 8 bits per pixel, the row length is rounded up to whole
                    // bytes. For example, a 1-bit row 10 pixels wide gives 10/8 = 1 with a
                    // remainder, so 2 bytes; a 16-pixel row gives exactly 2.
                    if (num3 == 0)
                    {
                        num4 = (int)this.GetWidth()*pixelFormatSize/8;
                        if ((int)this.GetWidth()*pixelFormatSize%8 != 0)
                        {
                            num4++;
                        }
                    }
                    else if (num3 == 1)
                    {
                        num4 = bitmap.Width;
                    }
                    int index = 0;
                    IntPtr scan = bitmapData.Scan0;
                    long num5 = scan.ToInt64();
                    // Source rows are packed back to back, but destination rows are Stride bytes
                    // apart, because Stride is padded; so the source index advances by num4 and
                    // the destination pointer by Stride.
                    for (int i = 0; i < this.GetHeight(); i++)
                    {
                        Marshal.Copy(array3, index, new IntPtr(num5), num4);
                        index += num4;
                        num5 += (long)bitmapData.Stride;
                    }
                    bitmap.UnlockBits(bitmapData);

                    // The filled bitmap is encoded as JPEG in memory and passed to DecodeImage.
                    Image bitmap2 = bitmap;
                    MemoryStream memoryStream4 = new MemoryStream();
                    bitmap2.Save(memoryStream4, ImageFormat.Jpeg);
                    memoryStream4.Position = 0L;
                    this.DecodeImage(memoryStream4);

                    // The raw stream is rewound so that later readers start from its first byte.
                    this.GetRawStream().Position = 0L;
                }
            }
            // If armb has more than one entry and its last entry equals the tested name, the
            // stream is decoded as an alpha mask.
            if (image == null &&
                this.armb.Length > 1 &&
                this.armb[this.armb.Length - 1] == PdfNamedAction.b("", 16))
            {
                stream.Position = 0L;
                image = ImageComposer.FromStream(this.DecodeAlphaMask(stream, false).ToStream());
            }
            // This check does not test whether image is already set, so when it matches,
            // DecodeImageObject's result replaces any image produced above.
            if (this.GetImageType() == 2 &&
                this.GetColorSpaceName() == PdfNamedAction.b("", 16))
            {
                String key2;
                if ((key2 = this.GetFilterName()) != null &&
                    (key2 == PdfNamedAction.b("", 16) || key2 == ""))
                {
                    stream.Position = 0L;
                    Byte[] array5 = new Byte[stream.Length];
                    stream.Read(array5, 0, array5.Length);
                    image = this.DecodeImageObject(this.resources, (Int32)this.GetWidth(), (Int32)this.GetHeight(), array5);
                }
            }
            if (image != null)
            {
                return image;
            }
        }

        // As a final attempt, a matching colour space and filter name send the stream to
        // DecodeRawImage. If this also fails, null is returned to the caller.
        if (this.GetColorSpaceName() == PdfNamedAction.b("", 16) && image == null)
        {
            String key3;
            if ((key3 = this.GetFilterName()) != null &&
                (key3 == PdfNamedAction.b("", 16) || key3 == ""))
            {
                image = this.DecodeRawImage(stream);
            }
        }
        return image;
    }
}
