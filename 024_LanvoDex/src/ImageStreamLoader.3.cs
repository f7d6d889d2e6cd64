internal partial class ImageStreamLoader
{
    /// <summary>
    /// Tries a chain of decoders in a fixed order and returns the first non-null image. The chain
    /// is raw data, size-matched raw pixels or a soft mask, then a named decoder or GDI+. Optional
    /// downscaling, masking and palette inversion follow. Last come fallbacks picked by
    /// colour-space and filter names. Each later step runs only while image is still null, or
    /// returns early.
    /// </summary>
    private System.Drawing.Image DecodeImage(System.IO.Stream stream)
    {
        System.Drawing.Image image = null;
        int key = 8;
        // The raw route runs when there is a stride of 1 and no resource, or when DetectSoftMask
        // reports true; a null from DecodeRawData falls through to the other decoders.
        if ((GetStride() == 1 && GetResource() == null) || DetectSoftMask())
        {
            // The buffer is sized from stream.Length, so the stream must be seekable.
            byte[] raw = new byte[stream.Length];
            stream.Read(raw, 0, raw.Length);
            System.Drawing.Image decoded = DecodeRawData(ancv, (int)Ratio(), (int)Scale(), raw);
            if (decoded != null)
            {
                return decoded;
            }
        }
        // Reading the raw bytes above moved the position to the end, and every later decoder reads
        // from the start.
        stream.Position = 0;
        image = ConvertStreamToImage(stream);
        if (image != null)
        {
            return image;
        }
        // Any exception inside this block is caught and dropped, so decoding goes on to the
        // name-based fallbacks below with whatever image held at that point.
        try
        {
            // A stride of 4 together with a colour-space name containing the decoded string goes
            // to FourBitImageDecoder, using bits-per-component and component count from this
            // loader.
            if (GetStride() == 4 && ResolveName().IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) >= 0)
            {
                FourBitImageDecoder decoder = new FourBitImageDecoder(stream, (int)GetBitsPerComponent(), (int)GetColorComponents());
                image = decoder.Decode();
            }
            else if (Filters().Length > 0)
            {
                // Only the last filter of the chain decides whether GDI+ may parse the stream
                // directly; if it starts with either decoded prefix, image stays null here.
                string lastFilter = Filters()[Filters().Length - 1];
                if (!lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                    && !lastFilter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                {
                    image = System.Drawing.Image.FromStream(stream, true);
                }
            }

            // Unless the quality mode is HighQuality, large images are shrunk. Width × height ×
            // pixel scale is compared with 52,428,800; at a pixel scale of 1, an 8000×8000 image
            // gives 64,000,000 and is replaced by a thumbnail scaled by GetFitScale.
            if (Quality() != LanvoDex.General.Render.ImageQualityMode.HighQuality && image != null)
            {
                double pixelScale = GetPixelScale(image.PixelFormat);
                if (image.Width * image.Height * pixelScale > 5.24288e+07)
                {
                    double fitScale = GetFitScale(image, pixelScale);
                    image = image.GetThumbnailImage((int)(image.Width * fitScale), (int)(image.Height * fitScale), null, System.IntPtr.Zero);
                }
            }

            // When the resource is a PdfStream it is read as a mask by a second loader. The matte
            // bytes come from one of its entries. The masked bitmap is returned at once, so the
            // palette step below is skipped.
            if (GetResource() != null && GetResource() is PdfStream)
            {
                ImageStreamLoader maskLoader = new ImageStreamLoader(ancr, GetResource());
                byte[] matte = MatrixHelper.ToByteArray(((PdfStream)GetResource()).Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
                string[] maskFilters = maskLoader.Filters();
                // The mask's pixels are read one of three ways. Unless it has exactly one filter
                // containing the decoded name, ReadPixels is used. If its size differs from the
                // image, ReadScaledPixels resamples it to the image size. Otherwise ReadMaskPixels
                // reads it as is.
                if (maskFilters.Length != 1 || maskFilters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) < 0)
                {
                    return MatrixHelper.ApplyMask(image as System.Drawing.Bitmap, maskLoader.ReadPixels(maskLoader.GetDecodedData(), true), matte);
                }
                if (image.Width != maskLoader.Ratio() || image.Height != maskLoader.Scale())
                {
                    return MatrixHelper.ApplyMask(image as System.Drawing.Bitmap, maskLoader.ReadScaledPixels(ParseColorSpace(ResolveName()), maskLoader.GetDecodedData(), image.Width, image.Height, true), matte);
                }
                return MatrixHelper.ApplyMask(image as System.Drawing.Bitmap, maskLoader.ReadMaskPixels(maskLoader.GetDecodedData(), true), matte);
            }

            // One-bit bitmaps whose decode array starts with 1 get an inverted palette. The andn
            // flag turns this off for loaders created by ConvertStreamToImage for mask output.
            if (GetStride() == 1 && ancv.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) && image != null && image is System.Drawing.Bitmap && !andn)
            {
                PdfArray decode = ancv.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfArray;
                if (decode != null && decode.Count() > 0 && (decode.GetItem(0) as PdfNumber).IntValue() == 1)
                {
                    // Image.Palette returns a copy, so the edited entries take effect only when
                    // the palette is assigned back.
                    System.Drawing.Imaging.ColorPalette entries = image.Palette;
                    entries.Entries[0] = System.Drawing.Color.White;
                    entries.Entries[1] = System.Drawing.Color.Black;
                    image.Palette = entries;
                }
            }
        }
        catch (System.Exception)
        {
        }

        // Fallbacks driven by the filter name, used only for one particular colour-space name when
        // every decoder above produced nothing.
        if (ResolveName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) && image == null)
        {
            string filterName = FilterName();
            if (filterName != null)
            {
                if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                {
                    stream.Position = 0;
                    // Each fallback rewinds the stream first because earlier attempts may have
                    // consumed it.
                    image = MatrixHelper.LoadBitmap((System.IO.Stream)ReadIndexedPixels(stream).ToStream());
                }
                else if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) || filterName == "")
                {
                    stream.Position = 0;
                    image = MatrixHelper.LoadBitmap((System.IO.Stream)ReadPixels(stream, false).ToStream());
                }
                else if (filterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                {
                    // This branch decodes from DataStream(), not from the stream argument, and may
                    // also need a globals segment found in the parameters entry. That entry may be
                    // a dictionary or an array whose first item is a dictionary.
                    System.IO.MemoryStream data = DataStream();
                    BitmapStreamBuilder builder = new BitmapStreamBuilder();
                    System.IO.MemoryStream globals = new System.IO.MemoryStream();
                    if (ancv.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                    {
                        PdfDictionary parameters = ancv.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfDictionary;
                        if (parameters != null)
                        {
                            if (parameters.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                            {
                                // The globals segment is reached through an indirect reference to
                                // a stream, and its raw, undecoded data is used.
                                globals = ((parameters.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfReference).Target() as PdfStream).GetRawData();
                            }
                        }
                        else
                        {
                            string globalsFilter = "";
                            PdfArray parameterArray = ancv.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfArray;
                            parameters = parameterArray.GetItem(0) as PdfDictionary;
                            if (parameters.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                            {
                                PdfDictionary globalsDictionary = (parameters.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfReference).Target() as PdfDictionary;
                                if (globalsDictionary != null && globalsDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                                {
                                    globalsFilter = (globalsDictionary.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfName).Value().ToString();
                                }
                                globals = ((parameters.Get(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) as PdfReference).Target() as PdfStream).GetRawData();
                                // When the globals stream's filter matches the decoded name, its
                                // data is inflated here before use.
                                if (globalsFilter == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                                {
                                    // DeflateStream reads raw deflate data without a zlib header,
                                    // so the two header bytes are skipped by hand before
                                    // inflating.
                                    globals.Position = 0;
                                    globals.ReadByte();
                                    globals.ReadByte();
                                    System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(globals, System.IO.Compression.CompressionMode.Decompress, true);
                                    byte[] buffer = new byte[4096];
                                    System.IO.MemoryStream inflated = new System.IO.MemoryStream();
                                    // Inflation runs in 4096-byte chunks until Read returns 0.
                                    int read = inflater.Read(buffer, 0, 4096);
                                    while (read > 0)
                                    {
                                        inflated.Write(buffer, 0, read);
                                        read = inflater.Read(buffer, 0, 4096);
                                    }
                                    globals = inflated;
                                }
                            }
                        }
                        if (globals.Length > 0)
                        {
                            // GetBuffer returns the whole internal array, unused capacity
                            // included; trimming capacity to the length makes the array exactly
                            // the globals bytes.
                            globals.Capacity = (int)globals.Length;
                            builder.LoadGlobals(globals.GetBuffer());
                        }
                    }

                    builder.LoadData(data.GetBuffer());
                    CodeBlock block = builder.GetBlock(0);
                    byte[] pixels = block.GetBytes(true);
                    // One-bit rows are padded to whole bytes. Width 10 and height 3 give (10+7)/8
                    // = 2 bytes per row and 6 bytes in all; less decoded data, or a non-positive
                    // size, throws InvalidDataException.
                    long requiredBytes = (((long)(int)Ratio() + 7) / 8) * (long)(int)Scale();
                    if ((int)Ratio() <= 0 || (int)Scale() <= 0 || pixels == null || pixels.Length < requiredBytes)
                    {
                        throw new System.IO.InvalidDataException();
                    }
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)Ratio(), (int)Scale(), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                    System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Ratio(), (int)Scale()), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    // For Format1bppIndexed this is 1 bit per pixel, so bytesPerPixel is 0 and the
                    // second branch below applies.
                    int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
                    int bytesPerPixel = bitsPerPixel / 8;
                    int rowBytes = bytesPerPixel * (int)Ratio();
                    if (bytesPerPixel == 3)
                    {
                        rowBytes = bytesPerPixel * (int)Ratio();
                    }
                    else if (bytesPerPixel == 0)
                    {
                        // Width 10 gives 10/8 = 1 byte plus one for the 2 leftover bits, so 2
                        // bytes, matching the per-row figure checked above.
                        rowBytes = (int)Ratio() * bitsPerPixel / 8;
                        if ((int)Ratio() * bitsPerPixel % 8 != 0)
                        {
                            rowBytes++;
                        }
                    }
                    else if (bytesPerPixel == 1)
                    {
                        rowBytes = bitmap.Width;
                    }

                    int sourceOffset = 0;
                    System.IntPtr scan0 = bitmapData.Scan0;
                    long destination = scan0.ToInt64();
                    // Source rows are packed back to back, but bitmap rows are Stride bytes apart,
                    // so each row is copied on its own and the two offsets advance separately.
                    for (int row = 0; row < Scale(); row++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(pixels, sourceOffset, new System.IntPtr(destination), rowBytes);
                        sourceOffset += rowBytes;
                        destination += bitmapData.Stride;
                    }
                    bitmap.UnlockBits(bitmapData);
                    System.Drawing.Image converted = bitmap;
                    System.IO.MemoryStream jpeg = new System.IO.MemoryStream();
                    // The rebuilt bitmap is not assigned to image; it is saved as JPEG and
                    // replaces this loader's data stream, rewound to the start.
                    converted.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                    jpeg.Position = 0;
                    SetDataStream(jpeg);
                    DataStream().Position = 0;
                }
            }

            // Another pixel-reading fallback, used when there is more than one filter and the last
            // equals the decoded name.
            if (image == null && ancx.Length > 1 && ancx[ancx.Length - 1] == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
            {
                stream.Position = 0;
                image = MatrixHelper.LoadBitmap((System.IO.Stream)ReadPixels(stream, false).ToStream());
            }
            if (image != null)
            {
                return image;
            }
        }

        // A final raw-pixel fallback, used when the filter name matches the decoded name or is
        // empty.
        if (ResolveName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) && image == null)
        {
            string rawFilterName = FilterName();
            if (rawFilterName != null && (rawFilterName == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) || rawFilterName == ""))
            {
                image = DecodeRawImage(stream);
            }
        }
        return image;
    }

    private System.Drawing.Image ConvertStreamToImage(System.IO.Stream stream)
    {
        ImageStreamLoader mask;
        System.Drawing.Color color;
        int length;
        byte[] bytes;
        int offset, bitIndex;
        byte[] bits, chunk;
        byte value;
        int maskWidth, maskHeight, rowLength;
        PixelBuffer buffer;
        int first, second, third;
        int width, height;
        System.IO.Stream data;
        byte bit;
        System.Drawing.Image result;
        int key = 15;
        // A stream whose length equals an exact packed pixel count is treated as raw pixels. At
        // 100×50 that means 15000 or 20000 bytes (3 or 4 bytes per pixel), or one more than
        // either; 5000 bytes counts only for the named colour space.
        width = (int)Ratio();
        height = (int)Scale();
        if (stream.Length == width * height * 3)
        {
            return DecodeRawImage(stream);
        }
        if (stream.Length == width * height * 4)
        {
            return DecodeRawImage(stream);
        }
        if (stream.Length == (width * height * 3) + 1)
        {
            return DecodeRawImage(stream);
        }
        if (stream.Length == (width * height * 4) + 1)
        {
            return DecodeRawImage(stream);
        }
        if (stream.Length == width * height && ResolveName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
        {
            return DecodeRawImage(stream);
        }
        // Otherwise an image can only be built from a mask resource, which must be a PdfStream
        // with a stride of 1 and the expected colour-space name; anything else returns null.
        if (GetResource() == null || !(GetResource() is PdfStream))
        {
            return null;
        }
        mask = new ImageStreamLoader(ancr, GetResource());
        if (mask.GetStride() != 1)
        {
            return null;
        }
        if (mask.ResolveName() != LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
        {
            return null;
        }
        // With this filter the mask loader decodes itself, with andn set so its palette is not
        // inverted.
        if (mask.FilterName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
        {
            mask.andn = true;
            return mask.GetImage();
        }
        // The colour for set mask bits defaults to opaque black. For the named colour space with
        // ande equal to 3 and six andc values, the first three andc values are used as red, green
        // and blue.
        color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
        if (ResolveName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key) && ande == 3 && andc != null && andc.Length == 6)
        {
            color = System.Drawing.Color.FromArgb(255, (int)andc[0], (int)andc[1], (int)andc[2]);
        }
        mask.Filters();
        data = mask.GetDecodedData();
        data.Position = 0;
        length = (int)data.Length;
        bytes = new byte[length];
        data.Read(bytes, 0, length);
        offset = 0;
        bitIndex = 8;
        bits = new byte[length * bitIndex];
        chunk = new byte[bitIndex];
        bit = 0;
        // Each byte is expanded into eight 0/1 bytes, most significant bit first: 0xA0 becomes
        // 1,0,1,0,0,0,0,0. The bits array is therefore eight times the data length.
        for (int index = 0; index < length; index++)
        {
            value = bytes[index];
            bit = (byte)(value & 1);
            bitIndex--;
            chunk[bitIndex] = bit;
            while (bitIndex > 0)
            {
                value >>= 1;
                bit = (byte)(value & 1);
                bitIndex--;
                chunk[bitIndex] = bit;
            }
            bitIndex = 8;
            System.Array.Copy(chunk, 0, bits, offset, bitIndex);
            offset += bitIndex;
            chunk = new byte[bitIndex];
        }
        maskWidth = (int)mask.Ratio();
        maskHeight = (int)mask.Scale();
        // Row length is the total bit count divided by the mask height, so any padding bits at the
        // end of a row are counted in it.
        rowLength = bits.Length / maskHeight;
        buffer = new PixelBuffer(maskWidth, maskHeight);
        for (int row = 0; row < maskHeight; row++)
        {
            for (int column = 0; column < maskWidth; column++)
            {
                // A pixel needs the bit at its column and the next two, so positions whose third
                // bit would fall past the end of the array are left unset.
                if ((row * rowLength) + column + 2 >= bits.Length)
                {
                    continue;
                }
                first = bits[(row * rowLength) + column];
                second = bits[(row * rowLength) + column + 1];
                third = bits[(row * rowLength) + column + 2];
                // Only three consecutive set bits give the mask colour; every other pattern gives
                // fully transparent white.
                if (first == 1 && second == 1 && third == 1)
                {
                    buffer.SetPixel(column, row, color);
                }
                else
                {
                    buffer.SetPixel(column, row, System.Drawing.Color.FromArgb(0, 255, 255, 255));
                }
            }
        }
        bytes = null;
        // The pixel buffer is encoded to a stream and parsed by GDI+, and its resources are
        // released after the image has been created.
        result = System.Drawing.Image.FromStream((System.IO.Stream)buffer.ToStream());
        buffer.Release();
        return result;
    }
}
