/*
 * DecodeImage tries a chain of decoders on one image stream and returns the first non-null result:
 * raw pixel conversion, then LoadImage, then decoders picked by filter or colour space inside a
 * try block, followed by optional downscaling, soft-mask blending and a palette swap, and finally
 * fallbacks by colour space. LoadImage either hands raw samples to asfn when the stream length
 * fits the image size, or expands a 1-bit mask from asfz() into a PixelCanvas. Attempts share
 * imageStream, so each one rewinds it before reading again. The isFallback flag set on a mask
 * decoder in LoadImage suppresses the palette swap in DecodeImage.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
    private System.Drawing.Image DecodeImage(Stream imageStream)
    {
        System.Drawing.Image resImage = null;
        // The first attempt runs when asfq() is 1 with no asfz() object, or when asga() is true.
        // It reads the whole stream and converts it with asfy() as width and asfo() as height, and
        // falls through if that yields null.
        if ((asfq() == 1 && asfz() == null) || asga())
        {
            byte[] m_data = new byte[imageStream.Length];
            imageStream.Read(m_data, 0, m_data.Length);
            System.Drawing.Image converted = ConvertPixels(asep, (int)asfy(), (int)asfo(), m_data);
            if (converted != null)
                return converted;
        }
        // Rewind, because the branch above may have read the stream to its end.
        imageStream.Position = 0;
        resImage = LoadImage(imageStream);
        if (resImage != null)
            return resImage;
        // Any exception in this block is swallowed. resImage keeps whatever it held at that point,
        // and the fallbacks after the block run when it is still null.
        try
        {
            if (asfq() == 4 && asfp().IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) >= 0)
            {
                // The sizes passed here come from ReadFloatEntry and GetNumberResource, not from
                // asfy() and asfo().
                Indexed4BitReader reader = new Indexed4BitReader(imageStream, (int)ReadFloatEntry(), (int)GetNumberResource());
                resImage = reader.asgk();
            }
            else if (asfv().Length > 0)
            {
                // Only the last filter in asfv() decides. When it starts with neither name, GDI+
                // decodes the stream with embedded colour management enabled.
                string lastFilter = asfv()[asfv().Length - 1];
                if (!lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 4))
                    && !lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                {
                    resImage = System.Drawing.Image.FromStream(imageStream, true);
                }
            }
            //图片过大时缩小
            if (asfk() != LanvoDex.General.Render.ImageQualityMode.HighQuality && resImage != null)
            {
                double bytesPerPixel = GetBytesPerPixel(resImage.PixelFormat);
                // The limit is 50 MiB of pixel data. For example, 5000 × 4000 pixels at 3 bytes
                // each is 60,000,000 bytes, which is over 52,428,800, so the image is shrunk by
                // GetScaleFactor's result.
                if (resImage.Width * resImage.Height * bytesPerPixel > 52428800.0)
                {
                    double scaleFactor = GetScaleFactor(resImage, bytesPerPixel);
                    resImage = resImage.GetThumbnailImage((int)(resImage.Width * scaleFactor), (int)(resImage.Height * scaleFactor), null, IntPtr.Zero);
                }
            }
            //如果有mask则进行颜色处理
            if (asfz() != null && asfz() is PdfStream)
            {
                ImageDecoder maskDecoder = new ImageDecoder(asel, asfz());
                byte[] matte = TransformHelper.nqs(((PdfStream)asfz()).kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)));
                string[] maskFilters = maskDecoder.asfv();
                if (maskFilters.Length == 1 && maskFilters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) >= 0)
                {
                    if (resImage.Width == maskDecoder.asfy() && resImage.Height == maskDecoder.asfo())
                        return TransformHelper.nqs(resImage as Bitmap, maskDecoder.DecodeGrayImage(maskDecoder.GetDecodedStream(), true), matte);
                    return TransformHelper.nqs(resImage as Bitmap, maskDecoder.DecodeColorImage(GetColorSpace(asfp()), maskDecoder.GetDecodedStream(), resImage.Width, resImage.Height, true), matte);
                }
                return TransformHelper.nqs(resImage as Bitmap, maskDecoder.DecodeBitmap(maskDecoder.GetDecodedStream(), true), matte);
            }
            // When the decode array begins with 1, palette entries 0 and 1 are set to white and
            // black. Palette returns a copy, so the change only takes effect through the
            // assignment back to resImage.Palette.
            if (asfq() == 1 && asep.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)) && resImage is Bitmap && !isFallback)
            {
                PdfArray decode = asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfArray;
                if (decode != null && decode.apoi() > 0 && (decode.apoh(0) as PdfNumber).aeds() == 1)
                {
                    ColorPalette colorPalette = resImage.Palette;
                    colorPalette.Entries[0] = Color.White;
                    colorPalette.Entries[1] = Color.Black;
                    resImage.Palette = colorPalette;
                }
            }
        }
        catch (Exception)
        {
        }
        // These fallbacks run only if nothing above produced an image, and asft() picks the
        // decoder.
        if (asfp() == LanvoDex.Actions.PdfNamedAction.b("", 4) && resImage == null)
        {
            string kind = asft();
            if (kind != null)
            {
                if (kind == LanvoDex.Actions.PdfNamedAction.b("", 4))
                {
                    imageStream.Position = 0;
                    resImage = TransformHelper.nqr(asgd(imageStream).iap());
                }
                else if (kind == LanvoDex.Actions.PdfNamedAction.b("", 4) || kind == "")
                {
                    imageStream.Position = 0;
                    resImage = TransformHelper.nqr(DecodeBitmap(imageStream, false).iap());
                }
                else if (kind == LanvoDex.Actions.PdfNamedAction.b("", 4))
                {
                    //JBIG2解码
                    MemoryStream imageData = asfx();
                    ByteBuffer2 jbig2Decoder = new ByteBuffer2();
                    MemoryStream globalsStream = new MemoryStream();
                    byte[] contents = null;
                    // The globals stream comes either from a DecodeParms dictionary or from the
                    // first dictionary of a DecodeParms array. In the array case, its filter name
                    // is read first so the stream can be inflated.
                    if (asep.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                    {
                        PdfDictionary decodeParms = asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfDictionary;
                        if (decodeParms != null)
                        {
                            if (decodeParms.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                                globalsStream = ((decodeParms.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as IndirectReference).GetInnerObject() as PdfStream).get_Stream();
                        }
                        else
                        {
                            // This stays empty unless the globals dictionary names a filter, in
                            // which case the raw stream is used as is.
                            string globalsFilter = "";
                            PdfArray parmsArray = asep.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfArray;
                            decodeParms = parmsArray.apoh(0) as PdfDictionary;
                            if (decodeParms.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                            {
                                PdfDictionary globalsDict = (decodeParms.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as IndirectReference).GetInnerObject() as PdfDictionary;
                                if (globalsDict != null && globalsDict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                                    globalsFilter = (globalsDict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfName).aeee().ToString();
                                globalsStream = ((decodeParms.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as IndirectReference).GetInnerObject() as PdfStream).get_Stream();
                                if (globalsFilter == LanvoDex.Actions.PdfNamedAction.b("", 4))
                                {
                                    //使用Flate解码
                                    globalsStream.Position = 0;
                                    // These two reads skip the zlib header, since DeflateStream
                                    // reads only raw deflate data.
                                    globalsStream.ReadByte();
                                    globalsStream.ReadByte();
                                    DeflateStream decompressedStream = new DeflateStream(globalsStream, CompressionMode.Decompress, true);
                                    byte[] buffer = new byte[4096];
                                    MemoryStream inflated = new MemoryStream();
                                    int bytesRead;
                                    // Inflate in 4096-byte chunks until Read returns 0.
                                    while ((bytesRead = decompressedStream.Read(buffer, 0, 4096)) > 0)
                                    {
                                        inflated.Write(buffer, 0, bytesRead);
                                    }
                                    globalsStream = inflated;
                                }
                            }
                        }
                        if (globalsStream.Length > 0)
                        {
                            // Trimming Capacity to Length makes GetBuffer return only the data
                            // bytes, not the spare space of the internal buffer.
                            globalsStream.Capacity = (int)globalsStream.Length;
                            jbig2Decoder.aptu(globalsStream.GetBuffer());
                        }
                    }
                    jbig2Decoder.apto(imageData.GetBuffer());
                    BlockDescriptor block = jbig2Decoder.apts(0);
                    contents = block.aoak(true);
                    // The decoded bits are written into a 1bpp bitmap of asfy() by asfo() pixels,
                    // one row at a time.
                    Bitmap emptyImage = new System.Drawing.Bitmap((int)asfy(), (int)asfo(), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                    BitmapData bitmapData = emptyImage.LockBits(new Rectangle(0, 0, (int)asfy(), (int)asfo()), System.Drawing.Imaging.ImageLockMode.ReadWrite, emptyImage.PixelFormat);
                    int format = System.Drawing.Image.GetPixelFormatSize(emptyImage.PixelFormat);
                    int bytesPixel = format / 8;
                    int linelength = bytesPixel * (int)asfy();
                    // For 1bpp the format size is 1, so bytesPixel is 0 and the row length is
                    // width/8 rounded up. For example, a width of 100 gives 12 bytes plus 1 for
                    // the 4 leftover bits, so 13 bytes.
                    if (bytesPixel == 0)
                    {
                        linelength = (int)asfy() * format / 8;
                        if ((int)asfy() * format % 8 != 0)
                            linelength++;
                    }
                    else if (bytesPixel == 1)
                    {
                        linelength = emptyImage.Width;
                    }
                    int offset = 0;
                    long ptr = bitmapData.Scan0.ToInt64();
                    int j = 0;
                    while (j < asfo())
                    {
                        // The source advances by the packed row length, while the destination
                        // advances by Stride. Stride is padded, so for the 13-byte example each
                        // bitmap row takes 16 bytes.
                        System.Runtime.InteropServices.Marshal.Copy(contents, offset, new System.IntPtr(ptr), linelength);
                        offset += linelength;
                        ptr += bitmapData.Stride;
                        j += 1;
                    }
                    emptyImage.UnlockBits(bitmapData);
                    System.Drawing.Image image = emptyImage;
                    MemoryStream mSream = new MemoryStream();
                    image.Save(mSream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    mSream.Position = 0;
                    LoadImage(mSream);
                    asfx().Position = 0;
                }
            }
            // If nothing has decoded yet and the last entry of aser matches, the stream goes
            // through DecodeBitmap.
            if (resImage == null && aser.Length > 1 && aser[aser.Length - 1] == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                imageStream.Position = 0;
                resImage = TransformHelper.nqr(DecodeBitmap(imageStream, false).iap());
            }
            // When asfq() is 2, the colour space matches and asft() matches or is empty, the raw
            // bytes are converted directly. This replaces any earlier result.
            if (asfq() == 2 && asfp() == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                string colorKind = asft();
                if (colorKind != null && (colorKind == LanvoDex.Actions.PdfNamedAction.b("", 4) || colorKind == ""))
                {
                    imageStream.Position = 0;
                    byte[] m_data = new byte[imageStream.Length];
                    imageStream.Read(m_data, 0, m_data.Length);
                    resImage = ConvertPixels(asep, (int)asfy(), (int)asfo(), m_data);
                }
            }
        }
        if (asfp() == LanvoDex.Actions.PdfNamedAction.b("", 4) && resImage == null)
        {
            string grayKind = asft();
            if (grayKind != null && (grayKind == LanvoDex.Actions.PdfNamedAction.b("", 4) || grayKind == ""))
                resImage = asfn(imageStream);
        }
        return resImage;
    }

    /// <summary>
    /// LoadImage returns null whenever neither the raw-size path nor the mask path applies.
    /// </summary>
    private System.Drawing.Image LoadImage(Stream imageStream)
    {
        int width = (int)asfy();
        int height = (int)asfo();
        // The length must fit 3 or 4 bytes per pixel, with or without one extra byte, or 1 byte
        // per pixel for one colour space. For example, a 10 × 10 image accepts lengths 300, 301,
        // 400 and 401, and 100 only under that colour space.
        if (imageStream.Length == width * height * 3
            || imageStream.Length == width * height * 4
            || imageStream.Length == width * height * 3 + 1
            || imageStream.Length == width * height * 4 + 1
            || (imageStream.Length == width * height && asfp() == LanvoDex.Actions.PdfNamedAction.b("", 18)))
        {
            return asfn(imageStream);
        }
        if (asfz() == null || !(asfz() is PdfStream))
            return null;
        ImageDecoder maskDecoder = new ImageDecoder(asel, asfz());
        // Only a mask whose decoder reports asfq() of 1 and the matching name is used.
        if (maskDecoder.asfq() != 1 || !(maskDecoder.asfp() == LanvoDex.Actions.PdfNamedAction.b("", 18)))
            return null;
        if (maskDecoder.asft() == LanvoDex.Actions.PdfNamedAction.b("", 18))
        {
            // Setting isFallback stops the mask decoder from swapping its palette when asgc()
            // decodes it.
            maskDecoder.isFallback = true;
            return maskDecoder.asgc();
        }
        // The mask colour is opaque black by default. It becomes the first three asew values when
        // asey is 3 and asew holds six entries.
        Color maskColor = Color.FromArgb(255, 0, 0, 0);
        if (asfp() == LanvoDex.Actions.PdfNamedAction.b("", 18) && asey == 3 && asew != null && asew.Length == 6)
            maskColor = Color.FromArgb(255, (int)asew[0], (int)asew[1], (int)asew[2]);
        maskDecoder.asfv();
        Stream maskStream = maskDecoder.GetDecodedStream();
        maskStream.Position = 0;
        int length = (int)maskStream.Length;
        byte[] packed = new byte[length];
        maskStream.Read(packed, 0, length);
        //每一位展开为一个字节
        int bufpos = 0;
        // Each packed byte becomes eight 0/1 bytes, most significant bit first. For example, 0xA0
        // expands to 1,0,1,0,0,0,0,0.
        byte[] expanded = new byte[length * 8];
        byte[] bPixel = new byte[8];
        for (int iPixel = 0; iPixel < length; iPixel++)
        {
            byte bTemp = packed[iPixel];
            for (int bit = 7; bit >= 0; bit--)
            {
                bPixel[bit] = (byte)(bTemp & 1);
                bTemp >>= 1;
            }
            System.Array.Copy(bPixel, 0, expanded, bufpos, 8);
            bufpos += 8;
        }
        int canvasWidth = (int)maskDecoder.asfy();
        int canvasHeight = (int)maskDecoder.asfo();
        // Dividing by the height keeps any row padding bits in rowLength. For example, a 10 × 2
        // mask packs into 4 bytes, expands to 32, and gives a rowLength of 16.
        int rowLength = expanded.Length / canvasHeight;
        PixelCanvas canvas = new PixelCanvas(canvasWidth, canvasHeight);
        for (int yx = 0; yx < canvasHeight; yx++)
        {
            for (int zx = 0; zx < canvasWidth; zx++)
            {
                int index = yx * rowLength + zx;
                // Skipped pixels keep the canvas's initial value.
                if (index + 2 >= expanded.Length)
                    continue;
                // A pixel takes the mask colour only when it and the next two expanded bits are
                // all 1. Otherwise it is fully transparent white.
                if (expanded[index] == 1 && expanded[index + 1] == 1 && expanded[index + 2] == 1)
                    canvas.iao(zx, yx, maskColor);
                else
                    canvas.iao(zx, yx, Color.FromArgb(0, 255, 255, 255));
            }
        }
        // The image is read from the canvas's iap() stream before canvas.ian() is called.
        System.Drawing.Image img = System.Drawing.Image.FromStream(canvas.iap());
        canvas.ian();
        return img;
    }
}
