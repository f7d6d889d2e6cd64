/*
 * Decodes an image's stored stream bytes by applying each entry of Filters in order, so each
 * stage's output MemoryStream becomes the next stage's input. Filter names, ResourceName values
 * and dictionary keys are compared with strings returned by PdfNamedAction.DecryptString, and
 * stage parameters come from pageDictionary. Not every stage yields raw samples: the branch that
 * calls Jbig2Image.Decode builds a 1-bit bitmap and returns PNG bytes, and the J2kImage branch
 * returns bitmap-encoded bytes, with Gamma and Scale used as the pixel width and height. Some
 * stages also set IsMask or IsInterpolated as a side effect. InvertColors subtracts each byte of
 * three-byte groups from 255, and ReadEntryValue reads one numeric entry of pageDictionary.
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
    /// Returns a stream positioned at 0. With no Filters it holds a copy of get_ImageStream's
    /// bytes. A filter name that is empty or matches no branch leaves the current stream unchanged,
    /// so the chain continues with the previous stage's data.
    /// </summary>
    public System.IO.Stream GetDecodedStream()
    {
        string text = "";
        // array keeps the undecoded bytes for the whole call. The raw-image branch below passes
        // these original bytes, not the output of earlier filters.
        byte[] array = get_ImageStream().ToArray();
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(array);
        if (Filters != null && Filters.Length > 0)
        {
            for (int i = 0; i < Filters.Length; i++)
            {
                // Rewinding before every stage matters because the last branch's Read starts at
                // the current position, and a stage that throws inside its try may leave the
                // stream part-read.
                memoryStream.Position = 0L;
                text = Filters[i];
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                // Two accepted names lead to the same stage. Its work depends on ResourceName, and
                // a ResourceName that matches neither inner test leaves the stream unchanged.
                if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("\u038c䞎Ƙ!4<.00", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("\u038d䞏Ƙ!4<.00", 16))
                {
                    if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("\u04d3䜛Ǭ", 16) || ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("\u04d3\u3a3f˲:", 16) || ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("\u04d3\u3a3f˲\u000f9\u0019", 16))
                    {
                        // The result of DecodeJpegSamples is rewound before it replaces the
                        // current stream.
                        System.IO.MemoryStream memoryStream2 = DecodeJpegSamples(memoryStream);
                        memoryStream2.Position = 0L;
                        memoryStream = memoryStream2;
                    }
                    else if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("\u04d3\u3a3f˲?(*", 16))
                    {
                        // The color space is built from ResourceName, and Gamma and Scale are
                        // truncated to int and passed as the dimensions.
                        memoryStream = RenderRawImage(CreateColorSpace(ResourceName), (int)Gamma, (int)Scale, array);
                    }
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("ϑ䞓Ƙ!4<.00", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("ϓ䞕Ƙ!4<.00", 16))
                {
                    // Any exception in this stage is swallowed. memoryStream then keeps its value
                    // from before the stage, because it is only replaced after the whole copy
                    // loop, but IsMask stays set.
                    try
                    {
                        IsMask = true;
                        // The four values default to 1, 1, 1 and 8 and are passed to
                        // FlateDecodeStream in that order.
                        int num = 1;
                        int num2 = 1;
                        int num3 = 1;
                        int num4 = 8;
                        memoryStream.Position = 0L;
                        PdfObject decodeParms = null;
                        if (pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ѐ䜠ǬQ", 16)))
                        {
                            // A value taken from pageDictionary itself is only a fallback. If the
                            // decode-parameter entry below exists, num4 is reset to 8 before the
                            // parameter dictionary is consulted.
                            num4 = (pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ѐ䜠ǬQ", 16)) as PdfNumber).GetStatus();
                        }
                        if (pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ͬ\u2e577;&AKHQ", 16)))
                        {
                            num4 = 8;
                            decodeParms = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ͬ\u2e577;&AKHQ", 16));
                            PdfDictionary parms = null;
                            // The parameter entry may be a string parsed into a dictionary, an
                            // array, or a dictionary. In an array, each dictionary or resolved
                            // reference overwrites parms, so the last such element wins and other
                            // element types are skipped.
                            if (decodeParms is PdfString)
                            {
                                parms = LanvoDex.General.Render.Decode.CCITTFaxDecode.ParseDictionary(decodeParms as PdfString);
                            }
                            else if (decodeParms is PdfArray)
                            {
                                PdfArray parmsArray = decodeParms as PdfArray;
                                for (int j = 0; j < parmsArray.Count; j++)
                                {
                                    if (parmsArray.GetItem(j) is PdfDictionary)
                                    {
                                        parms = parmsArray.GetItem(j) as PdfDictionary;
                                    }
                                    else if (parmsArray.GetItem(j) is PdfReference)
                                    {
                                        parms = (parmsArray.GetItem(j) as PdfReference).GetObject() as PdfDictionary;
                                    }
                                }
                            }
                            else
                            {
                                parms = decodeParms as PdfDictionary;
                            }
                            if (parms != null && parms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("Ќ䜦ǬQ", 16)))
                            {
                                num4 = (parms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("Ќ䜦ǬQ", 16)) as PdfNumber).GetStatus();
                            }
                            // When parms is null, for example because an array held no
                            // dictionaries, every value keeps its default.
                            if (parms != null)
                            {
                                if (parms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("Ь䜶ǬQ", 16)))
                                {
                                    num = (parms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("Ь䜶ǬQ", 16)) as PdfNumber).GetStatus();
                                }
                                if (parms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ф䜲ǬQ", 16)))
                                {
                                    num2 = (parms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ф䜲ǬQ", 16)) as PdfNumber).GetStatus();
                                }
                                if (parms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ш䜴ǬQ", 16)))
                                {
                                    num3 = (parms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ш䜴ǬQ", 16)) as PdfNumber).GetStatus();
                                }
                                if (parms.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ѐ䜠ǬQ", 16)))
                                {
                                    num4 = (parms.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ѐ䜠ǬQ", 16)) as PdfNumber).GetStatus();
                                }
                            }
                        }
                        // The header is read first, the error behaviour is set next, and only then
                        // are decoded bytes pulled from the stream.
                        FlateDecodeStream flateStream = new FlateDecodeStream(memoryStream, num, num2, num3, num4);
                        flateStream.ReadHeader();
                        flateStream.SetErrorBehavior(FlateDecodeStream.ErrorBehaviorEnum.ReturnSuccessBytes);
                        System.IO.MemoryStream memoryStream3 = new System.IO.MemoryStream();
                        byte[] buffer = new byte[4096];
                        int num5 = 0;
                        // The loop copies in 4096-byte chunks until Read returns 0. The collected
                        // bytes, rewound, become the next stage's input.
                        while ((num5 = flateStream.Read(buffer, 0, 4096)) > 0)
                        {
                            memoryStream3.Write(buffer, 0, num5);
                        }
                        memoryStream3.Position = 0L;
                        memoryStream = memoryStream3;
                    }
                    catch
                    {
                    }
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("Ζ䞎Ƙ!4<.00", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("ί\u2e57;&AKHQ\u0017IQJEQ", 16))
                {
                    // The stage sets IsInterpolated, then hands the whole current buffer and
                    // pageDictionary to DecodeFax. The returned bytes replace the stream.
                    IsInterpolated = true;
                    memoryStream.Position = 0L;
                    byte[] array2 = memoryStream.ToArray();
                    byte[] array3 = LanvoDex.General.Render.Decode.CCITTFaxDecode.DecodeFax(pageDictionary, array2);
                    System.IO.MemoryStream memoryStream4 = new System.IO.MemoryStream(array3);
                    memoryStream4.Position = 0L;
                    memoryStream = memoryStream4;
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("Ҡ常=0", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    memoryStream.Position = 0L;
                    // ToArray copies the whole buffer regardless of Position. Decode gets that
                    // copy with a null second argument.
                    byte[] array4 = LanvoDex.General.Render.Decode.RunLengthDecode.Decode(memoryStream.ToArray(), null);
                    System.IO.MemoryStream memoryStream5 = new System.IO.MemoryStream(array4);
                    memoryStream5.Position = 0L;
                    memoryStream = memoryStream5;
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    // A new decoder instance is created for each occurrence of this filter in the
                    // chain.
                    LanvoDex.General.Render.Decode.ASCIIHexDecode hexDecode = new LanvoDex.General.Render.Decode.ASCIIHexDecode();
                    byte[] array5 = hexDecode.Decode(memoryStream.ToArray(), null);
                    System.IO.MemoryStream memoryStream6 = new System.IO.MemoryStream(array5);
                    memoryStream6.Position = 0L;
                    memoryStream = memoryStream6;
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    // The cast requires DecompressStream to return a MemoryStream. Any other
                    // stream type throws InvalidCastException here, and that exception is not
                    // caught.
                    memoryStream = (System.IO.MemoryStream)new Ascii85Encoder().DecompressStream(memoryStream);
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16) || text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    // The same cast rule applies to the result of LzwCodec.
                    memoryStream = (System.IO.MemoryStream)new LzwCodec().DecompressStream(memoryStream);
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    // sourceStream holds this stage's input, because globals is reassigned several
                    // times while the optional global data is gathered.
                    System.IO.MemoryStream sourceStream = memoryStream;
                    byte[] jbig2Globals = null;
                    System.IO.MemoryStream globals = new System.IO.MemoryStream();
                    byte[] pixelData = null;
                    // Global data is looked up under the decode-parameter entry. If that entry is
                    // a dictionary it is read directly; otherwise it is treated as an array and
                    // its first element is used. If no global data is found, jbig2Globals stays
                    // null.
                    if (pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("ͬ\u2e577;&AKHQ", 16)))
                    {
                        PdfDictionary parms2 = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ͬ\u2e577;&AKHQ", 16)) as PdfDictionary;
                        if (parms2 != null)
                        {
                            if (parms2.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("эᛄ֐\u0003H \u0013", 16)))
                            {
                                // In the dictionary case the referenced object's buffer is used as
                                // stored, with no inflation step.
                                globals = ((parms2.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("эᛄ֐\u0003H \u0013", 16)) as PdfReference).GetObject() as ContentStream).GetBuffer();
                            }
                        }
                        else
                        {
                            string text2 = "";
                            PdfArray parmsArray2 = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("ͬ\u2e577;&AKHQ", 16)) as PdfArray;
                            parms2 = parmsArray2.GetItem(0) as PdfDictionary;
                            if (parms2.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("эᛄ֐\u0003H \u0013", 16)))
                            {
                                PdfDictionary globalsDictionary = (parms2.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("эᛄ֐\u0003H \u0013", 16)) as PdfReference).GetObject() as PdfDictionary;
                                if (globalsDictionary != null && globalsDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("Ҡ常<", 16)))
                                {
                                    text2 = (globalsDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("Ҡ常<", 16)) as PdfName).GetValue().ToString();
                                }
                                globals = ((parms2.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("эᛄ֐\u0003H \u0013", 16)) as PdfReference).GetObject() as ContentStream).GetBuffer();
                                // When the referenced dictionary's entry matches this name, the
                                // buffer is inflated first. DeflateStream reads raw deflate data,
                                // so the two leading bytes are skipped by hand. leaveOpen is true,
                                // so globals itself is not closed when deflateStream is done.
                                if (text2 == LanvoDex.Actions.PdfNamedAction.DecryptString("\u04f0䙂ǈ\u001f", 16))
                                {
                                    globals.Position = 0L;
                                    globals.ReadByte();
                                    globals.ReadByte();
                                    DeflateStream deflateStream = new DeflateStream(globals, CompressionMode.Decompress, true);
                                    byte[] buffer2 = new byte[4096];
                                    System.IO.MemoryStream inflated = new System.IO.MemoryStream();
                                    int num6;
                                    while ((num6 = deflateStream.Read(buffer2, 0, 4096)) > 0)
                                    {
                                        inflated.Write(buffer2, 0, num6);
                                    }
                                    globals = inflated;
                                }
                            }
                            if (globals.Length > 0L)
                            {
                                // Capacity is trimmed to Length so that GetBuffer returns an array
                                // exactly as long as the data, not the possibly larger backing
                                // buffer.
                                globals.Capacity = (int)globals.Length;
                                jbig2Globals = globals.GetBuffer();
                            }
                        }
                        if (globals.Length > 0L)
                        {
                            globals.Capacity = (int)globals.Length;
                            jbig2Globals = globals.GetBuffer();
                        }
                    }
                    // Decode gets a copy of the whole input and the optional globals. If it
                    // returns null, no rows are copied and the bitmap below stays as created.
                    pixelData = LanvoDex.General.Render.Decode.Jbig2Image.Decode(sourceStream.ToArray(), jbig2Globals);
                    // Gamma is the width and Scale the height of a bitmap with one bit per pixel,
                    // indexed.
                    Bitmap bitmap = new Bitmap((int)Gamma, (int)Scale, PixelFormat.Format1bppIndexed);
                    BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Gamma, (int)Scale), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    int pixelFormatSize = Image.GetPixelFormatSize(bitmap.PixelFormat);
                    // At one bit per pixel, bytesPerPixel is 0, so the second branch rounds up.
                    // For example, a width of 10 gives 10*1/8 = 1, plus 1 for the remainder 2, so
                    // 2 bytes per row.
                    int bytesPerPixel = pixelFormatSize / 8;
                    int rowLength = bytesPerPixel * (int)Gamma;
                    if (bytesPerPixel == 3)
                    {
                        rowLength = bytesPerPixel * (int)Gamma;
                    }
                    else if (bytesPerPixel == 0)
                    {
                        rowLength = (int)Gamma * pixelFormatSize / 8;
                        if ((int)Gamma * pixelFormatSize % 8 != 0)
                        {
                            rowLength++;
                        }
                    }
                    else if (bytesPerPixel == 1)
                    {
                        rowLength = bitmap.Width;
                    }
                    // rowLength is clamped to the absolute stride, so one row copy never runs past
                    // a scanline.
                    rowLength = Math.Min(rowLength, Math.Abs(bitmapData.Stride));
                    int offset = 0;
                    long address = bitmapData.Scan0.ToInt64();
                    // Each row copies rowLength bytes from consecutive offsets in pixelData, while
                    // the destination advances by Stride, which includes any row padding. Copying
                    // stops at the first row that pixelData cannot fill completely, leaving that
                    // row and the later ones as the bitmap was created.
                    for (int row = 0; row < Scale && row < bitmapData.Height; row++)
                    {
                        if (pixelData == null || offset + rowLength > pixelData.Length)
                        {
                            break;
                        }
                        Marshal.Copy(pixelData, offset, new IntPtr(address), rowLength);
                        offset += rowLength;
                        address += bitmapData.Stride;
                    }
                    // The bits are unlocked before saving. The stage returns PNG-encoded bytes, so
                    // later stages and callers receive an encoded image, not raw samples.
                    bitmap.UnlockBits(bitmapData);
                    Image image = bitmap;
                    System.IO.MemoryStream memoryStream7 = new System.IO.MemoryStream();
                    image.Save(memoryStream7, ImageFormat.Png);
                    memoryStream7.Position = 0L;
                    memoryStream = memoryStream7;
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 16))
                {
                    bool flag = false;
                    // flag is set for only one ResourceName value and is passed to
                    // J2kImage.FromStream.
                    if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("ю䙎", 16))
                    {
                        flag = true;
                    }
                    // The read starts from position 0, which was set at the start of this
                    // iteration. The buffer is sized from the stream's full Length.
                    byte[] array6 = new byte[memoryStream.Length];
                    memoryStream.Read(array6, 0, array6.Length);
                    Bitmap bitmap2 = (Bitmap)LanvoDex.General.Render.Decode.Jpeg2000.J2kImage.FromStream(new System.IO.MemoryStream(array6), flag);
                    System.IO.MemoryStream memoryStream8 = null;
                    // Only one ResourceName value routes the decoded bitmap through RenderBitmap
                    // with a color space built from ResourceName. Otherwise, or when RenderBitmap
                    // returns null, the bitmap is saved in Bmp format.
                    if (ResourceName == LanvoDex.Actions.PdfNamedAction.DecryptString("ы䙘ǈ", 16))
                    {
                        memoryStream8 = RenderBitmap(CreateColorSpace(ResourceName), bitmap2.Width, bitmap2.Height, bitmap2);
                    }
                    if (memoryStream8 == null)
                    {
                        memoryStream8 = new System.IO.MemoryStream();
                        bitmap2.Save(memoryStream8, ImageFormat.Bmp);
                    }
                    memoryStream8.Position = 0L;
                    memoryStream = memoryStream8;
                }
            }
        }
        // The stream is rewound again so the caller starts at the beginning, including when no
        // filter ran.
        memoryStream.Position = 0L;
        return memoryStream;
    }

    /// <summary>
    /// Returns a new array of the same length in which every complete group of three bytes is
    /// replaced by 255 minus each byte. For example, 10, 200, 255 becomes 245, 55, 0. One or two
    /// trailing bytes that do not form a full group stay 0 in the output.
    /// </summary>
    private byte[] InvertColors(byte[] A_0)
    {
        byte[] array = new byte[A_0.Length];
        int num = 0;
        for (int i = 0; i + 2 < A_0.Length; i += 3)
        {
            double num2 = A_0[i] & 0xFF;
            double num3 = A_0[i + 1] & 0xFF;
            double num4 = A_0[i + 2] & 0xFF;
            double num5 = 255.0 - num2;
            double num6 = 255.0 - num3;
            double num7 = 255.0 - num4;
            array[num++] = (byte)num5;
            array[num++] = (byte)num6;
            array[num++] = (byte)num7;
        }
        return array;
    }

    /// <summary>
    /// Returns 0 when pageDictionary is null or lacks the entry. Otherwise the entry is resolved
    /// first if it is a PdfReference, and its value is read as a PdfNumber through GetIndex.
    /// </summary>
    private float ReadEntryValue()
    {
        float result = 0f;
        if (pageDictionary != null && pageDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("\u04cc䥕ǐ\u001c/)\u0015", 19)))
        {
            PdfReference reference = pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("\u04cc䥕ǐ\u001c/)\u0015", 19)) as PdfReference;
            if (reference != null)
            {
                PdfObject obj = reference.GetObject();
                result = (obj as PdfNumber).GetIndex();
            }
            else
            {
                result = (pageDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("\u04cc䥕ǐ\u001c/)\u0015", 19)) as PdfNumber).GetIndex();
            }
        }
        return result;
    }
}
