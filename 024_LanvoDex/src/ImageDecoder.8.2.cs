/*
 * Decodes an image's raw stream by applying the names in Filters in array order, each stage
 * reading the MemoryStream produced by the stage before it. DecodeImageStream copies ImageStream
 * into a working stream, compares each filter name against fixed names and sends the bytes to the
 * matching decoder; an empty name or one that matches nothing leaves the data unchanged. Some
 * branches read decode parameters from the dictionary in asfd and check ImageName, Resolution,
 * Scale and BitsPerComponent. Two branches set the flags asfo and ccittApplied for the rest of the
 * class. ReadFloatEntry and ReadIntEntry each read one numeric entry from asfd.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.Decode.Jpeg2000;
using LanvoDex.Actions;

internal partial class ImageDecoder
{
    #region -- Internal Methods --
    /// <summary>
    /// Returns a stream positioned at zero; with no filters it holds a copy of ImageStream's bytes.
    /// Each branch replaces result, so the order of Filters decides which decoder sees which bytes.
    /// </summary>
    public Stream DecodeImageStream()
    {
        string filter = string.Empty;
        byte[] bytes = new byte[ImageStream.Length];
        // The working stream wraps this copied array rather than ImageStream's own buffer, and
        // bytes is kept for the colour-space conversion in the first branch.
        bytes = ImageStream.ToArray();
        MemoryStream result = new MemoryStream(bytes);

        if (Filters != null && Filters.Length > 0)
        {
            for (int filterIndex = 0; filterIndex < Filters.Length; filterIndex++)
            {
                // Rewinds before every stage, because the previous decoder or copy loop may have
                // left the position at the end.
                result.Position = 0;
                filter = Filters[filterIndex];
                if (string.IsNullOrEmpty(filter))
                    continue;

                if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    // The RunWriter path is taken only for the listed ImageName values, and only
                    // when both Resolution and Scale are below 10000.
                    if ((ImageName == PdfNamedAction.b("", 8) || ImageName == PdfNamedAction.b("", 8) || ImageName == PdfNamedAction.b("", 8))
                        && Resolution < 10000f && Scale < 10000f)
                    {
                        RunWriter writer = new RunWriter(result);
                        MemoryStream output = new MemoryStream();
                        if (asfd.HasKey(PdfNamedAction.b("", 8)))
                        {
                            PdfArray decodeArray = asfd.kjc(PdfNamedAction.b("", 8)) as PdfArray;
                            if (decodeArray != null)
                            {
                                int[] values = decodeArray.ToIntArray();
                                int count = decodeArray.GetCount();
                                int[] ranges = new int[count];
                                bool changed = false;
                                // For example, BitsPerComponent 8 gives 255.
                                int maxValue = (1 << BitsPerComponent) - 1;
                                for (int j = 0; j < count; j += 2)
                                {
                                    // For each pair [min, max], the scale is (max - min) * 256 and
                                    // the offset is min * maxValue. With 8 bits, the pair [1, 0]
                                    // gives -256 and 255 and marks the array as changed. The pair
                                    // [0, 1] gives 256 and 0, which is the identity, so in that
                                    // case vwd is never called.
                                    ranges[j] = (values[j + 1] - values[j]) * 256;
                                    ranges[j + 1] = values[j] * maxValue;
                                    if (ranges[j] != 256 || ranges[j + 1] != 0)
                                        changed = true;
                                }
                                if (changed)
                                    writer.vwd(ranges);
                            }
                        }
                        // The writer's output replaces result, so the next filter reads the
                        // converted data.
                        writer.vwe(output);
                        output.Position = 0;
                        result = output;
                    }
                    else if (ImageName == PdfNamedAction.b("", 8)
                        || (ImageName == PdfNamedAction.b("", 8) && Resolution < 10000f && Scale < 10000f))
                    {
                        // Converts from bytes, not result. It therefore works on the data as it
                        // was before any stage, unless an earlier FlateDecoder stage has refreshed
                        // bytes.
                        result = ConvertBytesToStream(LoadColorSpace(ImageName), (int)Resolution, (int)Scale, bytes);
                    }
                }
                else if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    // An exception anywhere in this stage is swallowed and result keeps this
                    // stage's input, but asfo stays true because it is set first.
                    try
                    {
                        asfo = true;
                        // These defaults apply when no parameter entry exists or the parameters
                        // give no value.
                        int predictor = 1;
                        int colors = 1;
                        int columns = 1;
                        int bitsPerComponent = 8;
                        result.Position = 0;
                        PdfObject2 parms = null;
                        if (asfd.HasKey(PdfNamedAction.b("", 8)))
                            bitsPerComponent = (asfd.kjc(PdfNamedAction.b("", 8)) as PdfNumber).aeea();
                        if (asfd.HasKey(PdfNamedAction.b("", 8)))
                        {
                            // When a parameters entry exists, bitsPerComponent goes back to 8,
                            // which drops the value read just above unless the parameters
                            // dictionary supplies its own.
                            bitsPerComponent = 8;
                            parms = asfd.kjc(PdfNamedAction.b("", 8));
                            // Follows an indirect reference so the checks below see the referenced
                            // dictionary.
                            if (parms is PdfReference && (parms as PdfReference).amal() is PdfDictionary)
                                parms = (parms as PdfReference).amal() as PdfDictionary;

                            PdfDictionary parmsDict = null;
                            if (parms is PdfString)
                            {
                                parmsDict = CCITTFaxDecode.bcb(parms as PdfString);
                            }
                            else if (parms is PdfArray)
                            {
                                PdfArray parmsArray = parms as PdfArray;
                                // When the parameters are an array, the last dictionary or
                                // reference in it wins. A reference that does not resolve to a
                                // dictionary sets parmsDict to null.
                                for (int j = 0; j < parmsArray.GetCount(); j++)
                                {
                                    if (parmsArray.apov(j) is PdfDictionary)
                                        parmsDict = parmsArray.apov(j) as PdfDictionary;
                                    else if (parmsArray.apov(j) is PdfReference)
                                        parmsDict = (parmsArray.apov(j) as PdfReference).amal() as PdfDictionary;
                                }
                            }
                            else
                            {
                                parmsDict = parms as PdfDictionary;
                            }

                            if (parmsDict != null)
                            {
                                if (parmsDict.HasKey(PdfNamedAction.b("", 8)))
                                    predictor = (parmsDict.kjc(PdfNamedAction.b("", 8)) as PdfNumber).aeea();
                                if (parmsDict.HasKey(PdfNamedAction.b("", 8)))
                                    colors = (parmsDict.kjc(PdfNamedAction.b("", 8)) as PdfNumber).aeea();
                                if (parmsDict.HasKey(PdfNamedAction.b("", 8)))
                                    columns = (parmsDict.kjc(PdfNamedAction.b("", 8)) as PdfNumber).aeea();
                                if (parmsDict.HasKey(PdfNamedAction.b("", 8)))
                                    bitsPerComponent = (parmsDict.kjc(PdfNamedAction.b("", 8)) as PdfNumber).aeea();
                            }
                        }

                        // The decoder stream reads from result, which was rewound just above.
                        FaxDecoderStream decoderStream = new FaxDecoderStream(result, predictor, colors, columns, bitsPerComponent);
                        decoderStream.amlh();
                        decoderStream.amlg(FaxDecoderStream.ErrorBehaviorEnum.ReturnSuccessBytes);
                        MemoryStream output = new MemoryStream();
                        byte[] buffer = new byte[4096];
                        int read = 0;
                        // Copies the decoded data in 4096-byte chunks until Read returns zero.
                        while ((read = decoderStream.Read(buffer, 0, 4096)) > 0)
                            output.Write(buffer, 0, read);
                        output.Position = 0;
                        result = output;
                    }
                    catch
                    {
                    }
                }
                else if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    ccittApplied = true;
                    result.Position = 0;
                    byte[] imageData = result.ToArray();
                    // Passes the whole asfd dictionary as the parameters and replaces result with
                    // the decoded array.
                    byte[] decodedImage = CCITTFaxDecode.bcb((PdfObject2)asfd, imageData);
                    MemoryStream stream = new MemoryStream(decodedImage);
                    stream.Position = 0;
                    result = stream;
                }
                else if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    result.Position = 0;
                    // Decodes the whole current buffer with no parameter object.
                    byte[] decoded = RunLengthDecode.bcj(result.ToArray(), (PdfObject2)null);
                    MemoryStream stream = new MemoryStream(decoded);
                    stream.Position = 0;
                    result = stream;
                }
                else if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    var decoder = new ASCIIHexDecode();
                    // Decodes the whole current buffer with null parameters.
                    byte[] decodedBytes = decoder.bdz(result.ToArray(), null);
                    MemoryStream decodedBuffer = new MemoryStream(decodedBytes);
                    decodedBuffer.Position = 0;
                    result = decodedBuffer;
                }
                else if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    // The cast throws InvalidCastException if ajtr returns any other stream type.
                    // bytes is refreshed so that a later conversion in the first branch sees the
                    // inflated data.
                    result = (MemoryStream)new FlateDecoder().ajtr(result);
                    bytes = result.ToArray();
                }
                else if (filter == PdfNamedAction.b("", 8) || filter == PdfNamedAction.b("", 8))
                {
                    result = (MemoryStream)new AsciiHexFilter().thf(result);
                }
                else if (filter == PdfNamedAction.b("", 8))
                {
                    // Global data from the parameters is loaded with apui before the page data is
                    // loaded with apuc. apug(0) then gives the first image, whose aoay(true) bytes
                    // are copied row by row into a 1-bit bitmap.
                    MemoryStream temp = result;
                    DecodeContext context = new DecodeContext();
                    MemoryStream globals = new MemoryStream();
                    byte[] image = null;
                    if (asfd.HasKey(PdfNamedAction.b("", 8)))
                    {
                        PdfDictionary parms = asfd.kjc(PdfNamedAction.b("", 8)) as PdfDictionary;
                        if (parms == null)
                        {
                            // When the entry is an array, the first element is taken as the
                            // parameters dictionary.
                            PdfArray parmsArray = asfd.kjc(PdfNamedAction.b("", 8)) as PdfArray;
                            parms = parmsArray.apov(0) as PdfDictionary;
                        }
                        if (parms.HasKey(PdfNamedAction.b("", 8)))
                            globals = ReadStreamContent(parms);
                        if (globals.Length > 0)
                        {
                            // Setting Capacity to Length cuts the internal buffer to exactly the
                            // global bytes, so GetBuffer hands over no unused tail.
                            globals.Capacity = (int)globals.Length;
                            context.apui(globals.GetBuffer());
                        }
                    }

                    context.apuc(temp.ToArray());
                    Canvas5 bmp = context.apug(0);
                    image = bmp.aoay(true);
                    bmp = null;
                    context = null;
                    // The bitmap is Resolution wide and Scale high.
                    var bitmap = new Bitmap((int)Resolution, (int)Scale, PixelFormat.Format1bppIndexed);
                    var bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Resolution, (int)Scale), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    var pixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
                    var pixelsByte = pixel / 8;
                    var copyBytes = pixelsByte * (int)Resolution;
                    // Format1bppIndexed gives pixel 1 and pixelsByte 0, so this case runs.
                    // Resolution 10 gives 10 * 1 / 8 = 1, and the remainder 2 adds one more byte,
                    // making 2 bytes per row.
                    if (pixelsByte == 0)
                    {
                        copyBytes = (int)Resolution * pixel / 8;
                        if ((int)Resolution * pixel % 8 != 0)
                            copyBytes++;
                    }
                    else if (pixelsByte == 1)
                    {
                        copyBytes = bitmap.Width;
                    }

                    int index = 0;
                    long scan0 = bitmapData.Scan0.ToInt64();
                    int row = 0;
                    // Source rows are packed at copyBytes each, while destination rows advance by
                    // Stride, which GDI+ pads to a multiple of four bytes.
                    while (row < Scale)
                    {
                        Marshal.Copy(image, index, new IntPtr(scan0), copyBytes);
                        index += copyBytes;
                        scan0 += bitmapData.Stride;
                        row++;
                    }

                    bitmap.UnlockBits(bitmapData);
                    Image tempBitmap = bitmap;
                    var ms = new MemoryStream();
                    // The bitmap is encoded as PNG, so this stage's output is a PNG stream rather
                    // than raw pixels.
                    tempBitmap.Save(ms, ImageFormat.Png);
                    bitmapData = null;
                    tempBitmap.Dispose();
                    tempBitmap = null;
                    ms.Position = 0;
                    result = ms;
                }
                else if (filter == PdfNamedAction.b("", 8))
                {
                    bool isJp2 = false;
                    if (ImageName == PdfNamedAction.b("", 8))
                        isJp2 = true;
                    byte[] data = new byte[result.Length];
                    // Reads from position zero, set at the top of the loop, into a buffer the size
                    // of the whole stream.
                    result.Read(data, 0, data.Length);
                    MemoryStream converted = null;
                    Bitmap bitmap = (Bitmap)J2kImage.FromStream(new MemoryStream(data), isJp2);
                    // The colour-space conversion runs only for the listed ImageName or filterName
                    // values.
                    if (ImageName == PdfNamedAction.b("", 8) || filterName == PdfNamedAction.b("", 8))
                        converted = ConvertBitmapToStream(LoadColorSpace(ImageName), bitmap.Width, bitmap.Height, bitmap);
                    // This also covers a null return from ConvertBitmapToStream; in that case the
                    // decoded bitmap is saved as BMP.
                    if (converted == null)
                    {
                        converted = new MemoryStream();
                        bitmap.Save(converted, ImageFormat.Bmp);
                    }
                    bitmap.Dispose();
                    bitmap = null;
                    converted.Position = 0;
                    result = converted;
                }
            }
        }

        // Rewinds the final stream, including the plain copy returned when there are no filters.
        result.Position = 0;
        return result;
    }
    #endregion

    #region -- Private Methods --
    /// <summary>
    /// Replaces each byte v with 255 - v in whole three-byte groups; for example, 10, 200, 255
    /// becomes 245, 55, 0. When the length is not a multiple of three, the one or two trailing
    /// bytes stay zero in the result.
    /// </summary>
    private byte[] InvertBytes(byte[] imageData)
    {
        byte[] inverted = new byte[imageData.Length];
        int h = 0;
        for (int i = 0; i + 2 < imageData.Length; i += 3)
        {
            double b = imageData[i] & 255;
            double g = imageData[i + 1] & 255;
            double r = imageData[i + 2] & 255;
            var b_ = 255d - b;
            var g_ = 255d - g;
            var r_ = 255d - r;
            inverted[h++] = (byte)b_;
            inverted[h++] = (byte)g_;
            inverted[h++] = (byte)r_;
        }
        return inverted;
    }

    /// <summary>
    /// Returns 0 when asfd is null or the entry is missing. A reference is resolved through amal
    /// before its number is read with aeeb; otherwise the entry itself is read as a number.
    /// </summary>
    private float ReadFloatEntry()
    {
        float width = 0f;
        if (asfd != null && asfd.HasKey(PdfNamedAction.b("", 14)))
        {
            PdfReference imgObj = asfd.kjc(PdfNamedAction.b("", 14)) as PdfReference;
            if (imgObj != null)
            {
                PdfObject2 pdfObj = imgObj.amal();
                width = (pdfObj as PdfNumber).aeeb();
            }
            else
                width = (asfd.kjc(PdfNamedAction.b("", 14)) as PdfNumber).aeeb();
        }
        return width;
    }

    /// <summary>
    /// Returns 0 when asfd is null or the entry is missing. Unlike ReadFloatEntry, it reads the
    /// entry directly with aeea and does not resolve references.
    /// </summary>
    private int ReadIntEntry()
    {
        int value = 0;
        if (asfd != null && asfd.HasKey(PdfNamedAction.b("", 0)))
            value = (asfd.kjc(PdfNamedAction.b("", 0)) as PdfNumber).aeea();
        return value;
    }
    #endregion
}
