internal partial class ImageDecoder2
{
    /// <summary>
    /// Applies each filter name from Values() in order, feeding every stage's output stream into
    /// the next stage, and returns the final stream rewound to position 0. Names that are empty or
    /// absent from the lookup table are skipped, so the bytes pass through that step unchanged.
    /// With no names at all, the raw Data() bytes come back as they are.
    /// </summary>
    public System.IO.Stream GetDecodedStream()
    {
        int keyIndex = 14;
        string filterName = "";
        // data keeps the undecoded bytes. The EncodeImage path in cases 0 and 1 encodes from data
        // rather than from stream, and only the LZW case writes its output back into it.
        byte[] data = Data().ToArray();
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);

        // A null or empty filter list means there is nothing to decode, so a stream over the raw
        // copy is returned directly.
        if (Values() == null || Values().Length <= 0)
        {
            stream.Position = 0L;
            return stream;
        }

        for (int index = 0; index < Values().Length; index++)
        {
            // Each stage reads its input from the start, and the previous stage may have left the
            // position anywhere, so it is rewound on every pass.
            stream.Position = 0L;
            filterName = Values()[index];
            if (string.IsNullOrEmpty(filterName))
            {
                continue;
            }

            // The name-to-case table is built on first use and stored in the static
            // KeywordTables.LookupTable148, so later calls on any instance reuse it. Each entry
            // maps a key from PdfNamedAction.b to one of the case numbers 0 to 15 used by the
            // switch below.
            if (KeywordTables.LookupTable148 == null)
            {
                System.Collections.Generic.Dictionary<string, int> filterTable = new System.Collections.Generic.Dictionary<string, int>(16);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 0);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 1);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 2);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 3);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 4);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 5);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 6);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 7);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 8);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 9);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 10);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 11);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 12);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 13);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 14);
                filterTable.Add(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), 15);
                KeywordTables.LookupTable148 = filterTable;
            }

            int filterIndex;
            // A name that maps to no case number is ignored, and the loop moves on to the next
            // filter.
            if (!KeywordTables.LookupTable148.TryGetValue(filterName, out filterIndex))
            {
                continue;
            }

            switch (filterIndex)
            {
                case 0:
                case 1:
                    // The JpegImage path runs only when ResolveDestination() matches one of three
                    // keys and both Zoom() and Scale() are below 10000. If neither this test nor
                    // the else-if passes, the stream goes on to the next filter unchanged.
                    if ((ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                        || ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                        || ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        && Zoom() < 10000f && Scale() < 10000f)
                    {
                        JpegImage filter = new JpegImage((System.IO.Stream)stream);
                        System.IO.MemoryStream output = new System.IO.MemoryStream();
                        // When the jrx check on imageDic passes for this key, the PdfArray read
                        // through jrm is turned into per-component range pairs for the JpegImage.
                        if (imageDic.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                        {
                            PdfArray decodeArray = imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfArray;
                            if (decodeArray != null)
                            {
                                int[] decodeValues = decodeArray.aown();
                                int count = decodeArray.Count;
                                int[] ranges = new int[count];
                                bool customRange = false;
                                // maxValue is 2^Rotation() - 1. For example, a Rotation() of 8
                                // gives 255.
                                int maxValue = (1 << Rotation()) - 1;
                                for (int position = 0; position < count; position += 2)
                                {
                                    // Each pair (d0, d1) becomes (d1 - d0) * 256 and d0 *
                                    // maxValue. With maxValue 255, the pair [0, 1] gives 256 and
                                    // 0, which is the identity, while [1, 0] gives -256 and 255.
                                    ranges[position] = (decodeValues[position + 1] - decodeValues[position]) * 256;
                                    ranges[position + 1] = decodeValues[position] * maxValue;
                                    // A custom range is flagged as soon as any one pair differs
                                    // from the identity values 256 and 0.
                                    if (ranges[position] != 256 || ranges[position + 1] != 0)
                                    {
                                        customRange = true;
                                    }
                                }

                                // vem is called only for a non-identity mapping, so the default
                                // decode values leave the filter untouched.
                                if (customRange)
                                {
                                    filter.vem(ranges);
                                }
                            }
                        }

                        // The JpegImage writes its raw output into a fresh stream, which is
                        // rewound and then becomes the input for the next filter.
                        filter.SaveRaw((System.IO.Stream)output);
                        output.Position = 0L;
                        stream = output;
                    }
                    else if (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                        || (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                            && Zoom() < 10000f && Scale() < 10000f))
                    {
                        // This path re-encodes from the original data bytes, using the colour
                        // space from LoadColorSpace, with Zoom() and Scale() truncated to int.
                        stream = this.EncodeImage(this.LoadColorSpace(ResolveDestination()), (int)Zoom(), (int)Scale(), data);
                    }
                    break;

                case 2:
                case 3:
                    try
                    {
                        // isImageMask is set before the try block, so it stays true even when the
                        // decode below throws.
                        isImageMask = true;
                        int predictor = 1;
                        int colors = 1;
                        int columns = 1;
                        int bitsPerComponent = 8;
                        stream.Position = 0L;
                        PdfObject parameters = null;
                        // A value read from the image dictionary can set bitsPerComponent first.
                        // If the second key is also present, bitsPerComponent is reset to 8 and
                        // only a value inside its parameters can override that.
                        if (imageDic.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                        {
                            bitsPerComponent = (imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admf();
                        }

                        if (imageDic.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                        {
                            bitsPerComponent = 8;
                            parameters = imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
                            // A reference is followed once, through alie(), and replaces the
                            // parameters only when it points at a PdfDictionary.
                            if (parameters is PdfReference && (parameters as PdfReference).alie() is PdfDictionary)
                            {
                                parameters = (parameters as PdfReference).alie() as PdfDictionary;
                            }

                            PdfDictionary parameterDictionary = null;
                            // Parameters can come as a string parsed by
                            // CCITTFaxDecode.ParseDictionary, as an array, or as a dictionary
                            // itself. Any other type leaves parameterDictionary null, and the
                            // defaults set above stay in place.
                            if (parameters is PdfString)
                            {
                                parameterDictionary = LanvoDex.General.Render.Decode.CCITTFaxDecode.ParseDictionary(parameters as PdfString);
                            }
                            else if (parameters is PdfArray)
                            {
                                PdfArray parameterArray = parameters as PdfArray;
                                // Every dictionary or reference in the array is visited in turn,
                                // and each one overwrites the last. A direct PdfDictionary item is
                                // kept as found, while a reference item counts only if alie()
                                // yields a dictionary, and gives null otherwise. Whichever of
                                // these the last such item produces is what the loop ends with.
                                for (int item = 0; item < parameterArray.Count; item++)
                                {
                                    if (parameterArray.aown(item) is PdfDictionary)
                                    {
                                        parameterDictionary = parameterArray.aown(item) as PdfDictionary;
                                    }
                                    else if (parameterArray.aown(item) is PdfReference)
                                    {
                                        parameterDictionary = (parameterArray.aown(item) as PdfReference).alie() as PdfDictionary;
                                    }
                                }
                            }
                            else
                            {
                                parameterDictionary = parameters as PdfDictionary;
                            }

                            // Each of the four settings keeps its default (1, 1, 1 or 8) unless
                            // its own key is present.
                            if (parameterDictionary != null)
                            {
                                if (parameterDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                                {
                                    predictor = (parameterDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admf();
                                }

                                if (parameterDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                                {
                                    colors = (parameterDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admf();
                                }

                                if (parameterDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                                {
                                    columns = (parameterDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admf();
                                }

                                if (parameterDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                                {
                                    bitsPerComponent = (parameterDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admf();
                                }
                            }
                        }

                        // ReadHeader is called before the error behaviour is set and before any
                        // Read call.
                        InflaterStream inflater = new InflaterStream((System.IO.Stream)stream, predictor, colors, columns, bitsPerComponent);
                        inflater.ReadHeader();
                        inflater.SetErrorBehavior(InflaterStream.ErrorBehaviorEnum.ReturnSuccessBytes);
                        System.IO.MemoryStream inflated = new System.IO.MemoryStream();
                        byte[] buffer = new byte[4096];
                        int read;
                        // The output is read in 4096-byte chunks until Read returns 0, and every
                        // chunk is appended to inflated.
                        while ((read = inflater.Read(buffer, 0, 4096)) > 0)
                        {
                            inflated.Write(buffer, 0, read);
                        }

                        // The catch below swallows every exception. stream is reassigned only
                        // after a full read, so a failure anywhere leaves this stage's input in
                        // place as its output.
                        inflated.Position = 0L;
                        stream = inflated;
                    }
                    catch
                    {
                    }
                    break;

                case 4:
                case 5:
                    {
                        // isInverted is set before decoding, and it stays set whatever DecodeFax
                        // returns.
                        isInverted = true;
                        stream.Position = 0L;
                        byte[] faxData = stream.ToArray();
                        // DecodeFax receives the whole image dictionary together with every byte
                        // of the current stream.
                        byte[] decodedFax = LanvoDex.General.Render.Decode.CCITTFaxDecode.DecodeFax((PdfObject)imageDic, faxData);
                        System.IO.MemoryStream faxStream = new System.IO.MemoryStream(decodedFax);
                        faxStream.Position = 0L;
                        stream = faxStream;
                    }
                    break;

                case 6:
                case 7:
                    {
                        stream.Position = 0L;
                        // The whole current buffer is decoded in one call, with null passed as the
                        // second argument, and the result is wrapped in a rewound stream.
                        byte[] runLengthData = LanvoDex.General.Render.Decode.RunLengthDecode.Decode(stream.ToArray(), null);
                        System.IO.MemoryStream runLengthStream = new System.IO.MemoryStream(runLengthData);
                        runLengthStream.Position = 0L;
                        stream = runLengthStream;
                    }
                    break;

                case 8:
                case 9:
                    {
                        // ASCIIHexDecode works on the full buffer in one call, just as the
                        // run-length case does.
                        LanvoDex.General.Render.Decode.ASCIIHexDecode hexDecoder = new LanvoDex.General.Render.Decode.ASCIIHexDecode();
                        byte[] hexData = hexDecoder.Decode(stream.ToArray(), null);
                        System.IO.MemoryStream hexStream = new System.IO.MemoryStream(hexData);
                        hexStream.Position = 0L;
                        stream = hexStream;
                    }
                    break;

                case 10:
                case 11:
                    // The cast assumes that DecodeStream returns a MemoryStream.
                    stream = (System.IO.MemoryStream)new LzwDecoder().DecodeStream((System.IO.Stream)stream);
                    // Only this case refreshes data, so an EncodeImage step later in the chain
                    // would see the LZW output.
                    data = stream.ToArray();
                    break;

                case 12:
                case 13:
                    // The Flate output replaces the stream, but data keeps its earlier contents.
                    stream = (System.IO.MemoryStream)new FlateDecoder().DecodeStream((System.IO.Stream)stream);
                    break;

                case 14:
                    {
                        System.IO.MemoryStream jbigData = stream;
                        Jbig2Document2 document = new Jbig2Document2();
                        System.IO.MemoryStream globals = new System.IO.MemoryStream();
                        // Global data is taken from the decode parameters, which may be a
                        // dictionary or an array whose first element is used.
                        if (imageDic.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                        {
                            PdfDictionary decodeParameters = imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfDictionary;
                            if (decodeParameters == null)
                            {
                                PdfArray parameterArray = imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfArray;
                                decodeParameters = parameterArray.aown(0) as PdfDictionary;
                                if (decodeParameters.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                                {
                                    globals = this.CopyImageStream(decodeParameters);
                                }
                            }
                            else if (decodeParameters.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                            {
                                globals = this.CopyImageStream(decodeParameters);
                            }

                            // An empty globals stream leaves document.GlobalData unset.
                            if (globals.Length > 0L)
                            {
                                // GetBuffer returns the whole underlying array, whose size is
                                // Capacity. Trimming Capacity to Length first makes that array
                                // hold exactly the global bytes, with no padding after them.
                                globals.Capacity = (int)globals.Length;
                                document.GlobalData = globals.GetBuffer();
                            }
                        }

                        // Only the surface returned for region 0 is turned into pixels. Its bytes
                        // come from anio(true).
                        document.Load(jbigData.ToArray());
                        BitmapSurface surface = document.FindSegmentForRegion(0);
                        byte[] pixels = surface.anio(true);
                        // Zoom() and Scale() serve as the bitmap's width and height, and the
                        // bitmap is built at 1 bit per pixel.
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)Zoom(), (int)Scale(), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Zoom(), (int)Scale()), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
                        int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
                        // For Format1bppIndexed, bitsPerPixel is 1 and bytesPerPixel is 0, so the
                        // first branch below computes the row length.
                        int bytesPerPixel = bitsPerPixel / 8;
                        int rowLength = bytesPerPixel * (int)Zoom();
                        // The row length is rounded up to whole bytes. For example, a width of 10
                        // gives 10 / 8 = 1, and since 10 % 8 is 2, the result is 2 bytes.
                        if (bytesPerPixel == 0)
                        {
                            rowLength = (int)Zoom() * bitsPerPixel / 8;
                            if ((int)Zoom() * bitsPerPixel % 8 != 0)
                            {
                                rowLength++;
                            }
                        }
                        else if (bytesPerPixel == 1)
                        {
                            rowLength = bitmap.Width;
                        }

                        int sourceOffset = 0;
                        long rowAddress = bitmapData.Scan0.ToInt64();
                        // The bitmap's Stride is padded to a multiple of 4 bytes, so at most
                        // rowLength bytes per row are copied. For a width of 10, that is min(2, 4)
                        // = 2.
                        int copyLength = System.Math.Min(rowLength, System.Math.Abs(bitmapData.Stride));
                        for (int row = 0; row < bitmapData.Height; row++)
                        {
                            // Copying stops early when too few source bytes are left for a full
                            // row, and any remaining bitmap rows keep whatever LockBits gave them.
                            if (copyLength < 0 || sourceOffset > pixels.Length - copyLength)
                            {
                                break;
                            }

                            System.Runtime.InteropServices.Marshal.Copy(pixels, sourceOffset, new System.IntPtr(rowAddress), copyLength);
                            // The source advances by the packed row length while the destination
                            // advances by Stride. This lets tightly packed rows land correctly in
                            // the padded bitmap rows.
                            sourceOffset += rowLength;
                            rowAddress += bitmapData.Stride;
                        }

                        // The bits must be unlocked before Save, which then encodes the bitmap as
                        // PNG.
                        bitmap.UnlockBits(bitmapData);
                        System.Drawing.Image image = bitmap;
                        System.IO.MemoryStream pngStream = new System.IO.MemoryStream();
                        image.Save((System.IO.Stream)pngStream, System.Drawing.Imaging.ImageFormat.Png);
                        image.Dispose();
                        pngStream.Position = 0L;
                        stream = pngStream;
                    }
                    break;

                case 15:
                    {
                        bool jpxOption = false;
                        // The flag passed to J2kImage.FromStream is true only when
                        // ResolveDestination() matches this key.
                        if (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        {
                            jpxOption = true;
                        }

                        // The remaining bytes are read into one array in a single Read call. The
                        // stream was rewound at the top of the loop, so this copies the whole
                        // buffer.
                        byte[] jpxData = new byte[stream.Length];
                        stream.Read(jpxData, 0, jpxData.Length);
                        System.IO.MemoryStream encoded = null;
                        System.Drawing.Bitmap jpxImage = (System.Drawing.Bitmap)LanvoDex.General.Render.Decode.Jpeg2000.J2kImage.FromStream((System.IO.Stream)new System.IO.MemoryStream(jpxData), jpxOption);
                        // Either ResolveDestination() or the destination field matching sends the
                        // bitmap through EncodeBitmap with the loaded colour space.
                        if (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                            || destination == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        {
                            encoded = this.EncodeBitmap(this.LoadColorSpace(ResolveDestination()), jpxImage.Width, jpxImage.Height, jpxImage);
                        }

                        // If EncodeBitmap was skipped or returned null, the decoded bitmap is
                        // saved as BMP instead.
                        if (encoded == null)
                        {
                            encoded = new System.IO.MemoryStream();
                            jpxImage.Save((System.IO.Stream)encoded, System.Drawing.Imaging.ImageFormat.Bmp);
                        }

                        jpxImage.Dispose();
                        encoded.Position = 0L;
                        stream = encoded;
                    }
                    break;
            }
        }

        // The last stage may leave the position anywhere, so the stream is rewound before it is
        // handed back.
        stream.Position = 0L;
        return stream;
    }

    /// <summary>
    /// Returns a buffer the same length as source in which each complete 3-byte group is replaced
    /// by 255 minus each byte. Trailing bytes that do not fill a group stay 0. For example, a
    /// 7-byte source gets two inverted groups, and its last byte stays 0.
    /// </summary>
    private byte[] InvertColors(byte[] source)
    {
        byte[] result = new byte[source.Length];
        int target = 0;
        for (int i = 0; i + 2 < source.Length; i += 3)
        {
            result[target++] = (byte)(255 - source[i]);
            result[target++] = (byte)(255 - source[i + 1]);
            result[target++] = (byte)(255 - source[i + 2]);
        }

        return result;
    }

    /// <summary>
    /// Returns 0 when imageDic is null or its jrx check fails. Otherwise it reads the value through
    /// admg(), following a PdfReference through alie() when the entry is one.
    /// </summary>
    private float ReadFloat()
    {
        int keyIndex = 10;
        float value = 0f;
        if (imageDic == null || !imageDic.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
        {
            return value;
        }

        PdfReference reference = imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference;
        if (reference != null)
        {
            value = (reference.alie() as PdfNumber).admg();
        }
        else
        {
            value = (imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admg();
        }

        return value;
    }

    /// <summary>
    /// Returns 0 unless imageDic is present and its jrx check passes. Unlike ReadFloat, it reads
    /// the entry directly as a PdfNumber without following a reference.
    /// </summary>
    private int ReadInteger()
    {
        int keyIndex = 0;
        int value = 0;
        if (imageDic != null && imageDic.jrx(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
        {
            value = (imageDic.jrm(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).admf();
        }

        return value;
    }
}
