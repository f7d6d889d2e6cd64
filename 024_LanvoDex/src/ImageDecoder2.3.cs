/*
 * Turns an image's encoded stream into a System.Drawing.Image by trying decoders in a fixed order:
 * BuildImage on the whole buffer, then DecodeBitmap, then a guarded block that decodes through
 * ImageDecoder or Image.FromStream, shrinks very large results, composites a mask and may swap a
 * two-entry palette, and last a set of label-driven fallbacks. DecodeBitmap decodes streams whose
 * length matches raw pixel sizes directly, and otherwise builds an image from a second
 * ImageDecoder2 over GetImageResource(). Both methods read Zoom() and Scale() as pixel width and
 * height, and the stream is rewound at several points before it is read again.
 */
using System;
using System.Text;
internal partial class ImageDecoder2
{
    /// <summary>
    /// Returns the first non-null result along the chain, or null if every path fails. Exceptions
    /// thrown inside the middle try block are discarded, so a failure there leaves image at
    /// whatever it held and execution continues to the fallbacks below.
    /// </summary>
    private System.Drawing.Image DecodeImage(System.IO.Stream stream)
    {
        System.Drawing.Image image = null;
        if ((Rotation() == 1 && GetImageResource() == null) || DetectImageData())
        {
            // The whole stream is read into one buffer sized by stream.Length, so the stream must
            // be seekable with a known length; BuildImage receives Zoom() and Scale() as width and
            // height.
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            System.Drawing.Image built = this.BuildImage(imageDic, (int)Zoom(), (int)Scale(), buffer);
            // A null result from BuildImage is not final; the other decoders are still tried.
            if (built != null)
            {
                return built;
            }
        }
        // Rewinds after the buffer read above so DecodeBitmap sees the data from its first byte.
        stream.Position = 0;
        image = this.DecodeBitmap(stream);
        if (image != null)
        {
            return image;
        }
        try
        {
            if (Rotation() == 4 && ResolveDestination().IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) >= 0)
            {
                ImageDecoder decoder = new ImageDecoder(stream, (int)this.GetColumns(), (int)ReadNumber());
                image = decoder.Decode();
            }
            else if (Values().Length > 0)
            {
                // Only the last entry of Values() decides this branch; with an empty array neither
                // decoder runs and image stays null here.
                string filter = Values()[Values().Length - 1];
                if (!filter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecodeString("JP2-YCbCr", 19)) && !filter.StartsWith(LanvoDex.Actions.PdfNamedAction.DecodeString("YCBCR1", 19)))
                {
                    // Image.FromStream with validation enabled is used unless the last entry
                    // starts with either of the two decoded prefixes.
                    image = System.Drawing.Image.FromStream(stream, true);
                }
            }
            // Outside HighQuality mode, an image whose estimated in-memory size exceeds 52,428,800
            // bytes is replaced by a thumbnail; for example 4000 x 4000 pixels at 4 bytes per
            // pixel is 64,000,000 bytes, so it is scaled by ComputeThumbnailScale.
            if (Quality() != LanvoDex.General.Render.ImageQualityMode.HighQuality && image != null)
            {
                double bytesPerPixel = this.GetBytesPerPixel(image.PixelFormat);
                if (image.Width * image.Height * bytesPerPixel > 5.24288E7)
                {
                    double scale = this.ComputeThumbnailScale(image, bytesPerPixel);
                    // Both dimensions are multiplied by the same factor and truncated, keeping the
                    // aspect ratio to within one pixel.
                    image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                }
            }
            // When the image resource is a stream, a second ImageDecoder2 over it supplies mask
            // pixels, and every branch returns the composited result of ApplyCanvasMask, so the
            // palette step below is skipped.
            if (GetImageResource() != null && GetImageResource() is PdfStream)
            {
                ImageDecoder2 maskDecoder = new ImageDecoder2(resMr, GetImageResource());
                // The matte bytes come from the resource's entry under the decoded key and are
                // passed with the mask into ApplyCanvasMask.
                byte[] maskData = BitmapComposer.GetMatte((GetImageResource() as PdfStream).GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("/F", 19)));
                string[] maskFilters = maskDecoder.Values();
                // A single mask filter containing the decoded name selects a color or gray mask;
                // anything else falls through to a one-bit mask from DecodeBitImage.
                if (maskFilters.Length == 1 && maskFilters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("JBIG2", 19)) >= 0)
                {
                    // If the mask's Zoom() and Scale() differ from the image size, the mask is
                    // decoded as a color image at the image's width and height, using a color
                    // space loaded from ResolveDestination(); otherwise it is decoded as gray at
                    // its own size.
                    if (image.Width != maskDecoder.Zoom() || image.Height != maskDecoder.Scale())
                    {
                        return BitmapComposer.ApplyCanvasMask(image as System.Drawing.Bitmap, maskDecoder.DecodeColorImage(this.LoadColorSpace(ResolveDestination()), maskDecoder.GetDecodedStream(), image.Width, image.Height, true), maskData);
                    }
                    return BitmapComposer.ApplyCanvasMask(image as System.Drawing.Bitmap, maskDecoder.DecodeGrayImage(maskDecoder.GetDecodedStream(), true), maskData);
                }
                return BitmapComposer.ApplyCanvasMask(image as System.Drawing.Bitmap, maskDecoder.DecodeBitImage(maskDecoder.GetDecodedStream(), true), maskData);
            }
            // The palette swap applies only to a Bitmap, only when Rotation() is 1, the dictionary
            // holds the decoded key and isDecoded is false.
            if (Rotation() == 1 && imageDic.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("/Decode", 19)) && image != null && image is System.Drawing.Bitmap && !isDecoded)
            {
                PdfArray decode = imageDic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("/Decode", 19)) as PdfArray;
                // A decode array whose first element is 1 makes pixel value 0 draw white and value
                // 1 draw black. GetCount() > 0 guards GetAt(0), and the palette is copied out,
                // changed and assigned back because Image.Palette returns a copy.
                if (decode != null && decode.GetCount() > 0 && (decode.GetAt(0) as PdfNumber).GetIntValue() == 1)
                {
                    System.Drawing.Imaging.ColorPalette palette = image.Palette;
                    palette.Entries[0] = System.Drawing.Color.White;
                    palette.Entries[1] = System.Drawing.Color.Black;
                    image.Palette = palette;
                }
            }
        }
        catch (Exception)
        {
        }

        // Fallbacks run only when no image exists yet and ResolveDestination() equals the decoded
        // name; the branch taken depends on Label().
        if (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19) && image == null)
        {
            string label = Label();
            if (label != null)
            {
                if (label == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19))
                {
                    // Rewound because earlier attempts may have advanced the stream.
                    stream.Position = 0;
                    image = ImageHelper.LoadImage(this.ReadRaster(stream).ToStream());
                }
                else if (label == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19) || label == "")
                {
                    stream.Position = 0;
                    image = ImageHelper.LoadImage(this.DecodeBitImage(stream, false).ToStream());
                }
                else if (label == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19))
                {
                    // Builds a Jbig2Document2 from Data(), optionally given global data found in
                    // the image dictionary's parameters, then copies the region bitmap into a
                    // one-bit-per-pixel Bitmap of Zoom() by Scale() pixels.
                    System.IO.MemoryStream data = Data();
                    Jbig2Document2 document = new Jbig2Document2();
                    System.IO.MemoryStream globals = new System.IO.MemoryStream();
                    byte[] pixels = null;
                    // The parameters entry may be a dictionary or an array; in the array case only
                    // its first element is consulted.
                    if (imageDic.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)))
                    {
                        PdfDictionary parameters = imageDic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfDictionary;
                        if (parameters != null)
                        {
                            if (parameters.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)))
                            {
                                globals = ((parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfReference).Resolve() as PdfStream).GetDataStream();
                            }
                        }
                        else
                        {
                            // The globals stream is used as stored unless the filter name read
                            // from the globals dictionary matches the decoded name.
                            string globalsFilter = "";
                            PdfArray parameterArray = imageDic.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfArray;
                            parameters = parameterArray.GetAt(0) as PdfDictionary;
                            if (parameters.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)))
                            {
                                PdfDictionary globalsDictionary = (parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfReference).Resolve() as PdfDictionary;
                                if (globalsDictionary != null && globalsDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)))
                                {
                                    globalsFilter = (globalsDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfName).GetEncodedValue().ToString();
                                }
                                globals = ((parameters.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfReference).Resolve() as PdfStream).GetDataStream();
                                if (globalsFilter == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19))
                                {
                                    globals.Position = 0;
                                    // DeflateStream reads raw deflate data, so the two leading
                                    // bytes are skipped before inflating.
                                    globals.ReadByte();
                                    globals.ReadByte();
                                    // The final true keeps globals open after inflater is used;
                                    // the loop copies 4096-byte chunks until Read returns 0.
                                    System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(globals, System.IO.Compression.CompressionMode.Decompress, true);
                                    byte[] chunk = new byte[4096];
                                    System.IO.MemoryStream inflated = new System.IO.MemoryStream();
                                    int count;
                                    while ((count = inflater.Read(chunk, 0, 4096)) > 0)
                                    {
                                        inflated.Write(chunk, 0, count);
                                    }
                                    globals = inflated;
                                }
                            }
                        }
                        // An empty globals stream leaves GlobalData unset.
                        if (globals.Length > 0)
                        {
                            // GetBuffer returns the whole internal array, so the capacity is first
                            // cut to the length to keep trailing unused bytes out of GlobalData.
                            globals.Capacity = (int)globals.Length;
                            document.GlobalData = globals.GetBuffer();
                        }
                    }
                    document.Load(data.GetBuffer());
                    // Region 0's surface supplies the packed pixel bytes copied below.
                    BitmapSurface surface = document.FindSegmentForRegion(0);
                    pixels = surface.GetBytes(true);
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)Zoom(), (int)Scale(), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                    System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, (int)Zoom(), (int)Scale()), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
                    // For Format1bppIndexed this gives 1 bit and 0 whole bytes per pixel, so the
                    // bytesPerPixel == 0 branch sets the row length.
                    int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
                    int bytesPerPixel = bitsPerPixel / 8;
                    int rowBytes = bytesPerPixel * (int)Zoom();
                    if (bytesPerPixel == 3)
                    {
                        rowBytes = bytesPerPixel * (int)Zoom();
                    }
                    else if (bytesPerPixel == 0)
                    {
                        // Rounds the bit count up to whole bytes: a width of 100 gives 100 / 8 =
                        // 12 with remainder 4, so rowBytes becomes 13.
                        rowBytes = (int)Zoom() * bitsPerPixel / 8;
                        if ((int)Zoom() * bitsPerPixel % 8 != 0)
                        {
                            rowBytes++;
                        }
                    }
                    else if (bytesPerPixel == 1)
                    {
                        rowBytes = bitmap.Width;
                    }
                    int sourceOffset = 0;
                    long target = bitmapData.Scan0.ToInt64();
                    // Rows are copied one at a time because Stride can exceed rowBytes; with
                    // rowBytes 13 the source advances 13 bytes per row while the target advances
                    // by Stride, which GDI+ pads to a multiple of 4, here 16.
                    for (int row = 0; row < Scale(); row++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(pixels, sourceOffset, new IntPtr(target), rowBytes);
                        sourceOffset += rowBytes;
                        target += bitmapData.Stride;
                    }
                    // Pixel data written through Scan0 is committed to the bitmap on UnlockBits,
                    // which must come before the save.
                    bitmap.UnlockBits(bitmapData);
                    System.Drawing.Image decoded = bitmap;
                    System.IO.MemoryStream jpeg = new System.IO.MemoryStream();
                    // The bitmap is re-encoded as JPEG and rewound so DecodeBitmap reads it from
                    // the start.
                    decoded.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                    jpeg.Position = 0;
                    this.DecodeBitmap(jpeg);
                    Data().Position = 0;
                }
            }
            // With more than one filter, a last entry equal to the decoded name sends the rewound
            // stream through DecodeBitImage.
            if (image == null && Values().Length > 1 && Values()[Values().Length - 1] == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19))
            {
                stream.Position = 0;
                image = ImageHelper.LoadImage(this.DecodeBitImage(stream, false).ToStream());
            }
            // When Rotation() is 2, a matching label rebuilds the image with BuildImage from the
            // whole stream, replacing any image found above.
            if (Rotation() == 2 && ResolveDestination() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19))
            {
                string grayLabel = Label();
                if (grayLabel != null && (grayLabel == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19) || grayLabel == ""))
                {
                    stream.Position = 0;
                    byte[] buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, buffer.Length);
                    image = this.BuildImage(imageDic, (int)Zoom(), (int)Scale(), buffer);
                }
            }
            // A non-null result returns here; otherwise the raw decode below gets a last try.
            if (image != null)
            {
                return image;
            }
        }
        // This last check runs whether or not the fallback block above ran.
        if (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19) && image == null)
        {
            string rawLabel = Label();
            if (rawLabel != null && (rawLabel == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19) || rawLabel == ""))
            {
                image = this.DecodeRawImage(stream);
            }
        }
        return image;
    }
    /// <summary>
    /// Returns an image or null. Streams whose length equals width*height*3 or *4, optionally plus
    /// one byte, are decoded raw: for 10 x 10 pixels that is 300, 400, 301 or 401 bytes. Otherwise
    /// the image comes from a second ImageDecoder2 over GetImageResource(), either through
    /// RenderPreview or by expanding its packed bits into a BitmapBuilder.
    /// </summary>
    private System.Drawing.Image DecodeBitmap(System.IO.Stream stream)
    {
        int width = (int)Zoom();
        int height = (int)Scale();
        if (stream.Length == width * height * 3 || stream.Length == width * height * 4 || stream.Length == width * height * 3 + 1 || stream.Length == width * height * 4 + 1)
        {
            return this.DecodeRawImage(stream);
        }
        // A length of exactly width*height also decodes raw, but only when ResolveDestination()
        // matches the decoded name.
        if (stream.Length == width * height && ResolveDestination() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 10))
        {
            return this.DecodeRawImage(stream);
        }
        // Without a stream resource there is nothing to build from, so null lets DecodeImage
        // continue with its other decoders.
        if (GetImageResource() == null || !(GetImageResource() is PdfStream))
        {
            return null;
        }
        ImageDecoder2 maskDecoder = new ImageDecoder2(resMr, GetImageResource());
        if (maskDecoder.Rotation() != 1 || !(maskDecoder.ResolveDestination() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 10)))
        {
            return null;
        }
        if (maskDecoder.Label() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 10))
        {
            // DecodeImage skips its palette swap on an instance whose isDecoded is set.
            maskDecoder.isDecoded = true;
            return maskDecoder.RenderPreview();
        }
        // Set pixels default to opaque black; with three components and six maskData bytes, the
        // first three bytes become the red, green and blue of that color.
        System.Drawing.Color color = System.Drawing.Color.FromArgb(255, 0, 0, 0);
        if (ResolveDestination() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 10) && componentsNumber == 3 && maskData != null && maskData.Length == 6)
        {
            color = System.Drawing.Color.FromArgb(255, (int)maskData[0], (int)maskData[1], (int)maskData[2]);
        }
        maskDecoder.Values();
        System.IO.Stream data = maskDecoder.GetDecodedStream();
        data.Position = 0;
        int length = (int)data.Length;
        byte[] packed = new byte[length];
        data.Read(packed, 0, length);
        int offset = 0;
        int bitIndex = 8;
        // Each packed byte expands to eight bytes of 0 or 1, most significant bit first.
        byte[] bits = new byte[length * bitIndex];
        byte[] group = new byte[bitIndex];
        for (int index = 0; index < length; index++)
        {
            byte value = packed[index];
            // The lowest bit goes to group[7] and each shift fills the next lower slot, so byte
            // 0x81 (binary 10000001) becomes 1,0,0,0,0,0,0,1.
            byte bit = (byte)(value & 1);
            bitIndex--;
            group[bitIndex] = bit;
            while (bitIndex > 0)
            {
                value >>= 1;
                bit = (byte)(value & 1);
                bitIndex--;
                group[bitIndex] = bit;
            }
            bitIndex = 8;
            System.Array.Copy(group, 0, bits, offset, bitIndex);
            offset += bitIndex;
            // A fresh group array is allocated for every byte, and bitIndex is back at 8 for the
            // next one.
            group = new byte[bitIndex];
        }
        int columns = (int)maskDecoder.Zoom();
        int rows = (int)maskDecoder.Scale();
        // rowLength splits the expanded bits evenly over the mask's rows; integer division drops
        // any remainder.
        int rowLength = bits.Length / rows;
        BitmapBuilder builder = new BitmapBuilder(columns, rows);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                // Pixels whose three-bit window would run past the end of bits are skipped and
                // stay as BitmapBuilder leaves them.
                if (row * rowLength + column + 2 >= bits.Length)
                {
                    continue;
                }
                int first = bits[row * rowLength + column];
                int second = bits[row * rowLength + column + 1];
                int third = bits[row * rowLength + column + 2];
                // A pixel gets the chosen color only when the bit at its offset and the next two
                // are all 1; otherwise it is fully transparent white. For example bits 1,1,1 set
                // the pixel, while 1,1,0 leave it transparent.
                if (first == 1 && second == 1 && third == 1)
                {
                    builder.SetPixel(column, row, color);
                }
                else
                {
                    builder.SetPixel(column, row, System.Drawing.Color.FromArgb(0, 255, 255, 255));
                }
            }
        }
        System.Drawing.Image result = System.Drawing.Image.FromStream(builder.ToStream());
        builder.Dispose();
        return result;
    }
}
