/*
 * Holds one embedded picture as stored image bytes plus a type code, a pixel size, a DPI and a
 * 16-byte digest, and writes them out as a fixed 36-byte block followed by an image record.
 * LoadImage sniffs incoming bytes with ReadImageInfo: it keeps JPEG and PNG as they are,
 * compresses metafile types through MetafileCodec and re-encodes other raster formats as PNG, then
 * fills ObjectStyle and ImageRecord from the result. LoadPlaceable goes the other way and parses a
 * record back into the same fields. WriteHeader, BuildRecordBytes and LoadPlaceable share one
 * record layout, so their offsets must change together; DataLength and TotalLength give the sizes
 * that callers need.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal class MetafilePicture
{
    /// <summary>
    /// Holds the Windows and Mac type bytes, the digest, the tag and the reference count that
    /// WriteHeader lays into the 36-byte block.
    /// </summary>
    private ObjectStyle style;
    /// <summary>
    /// Owns the stored image bytes and the record-level fields: fixed size, format code, declared
    /// size, fill mark, status and filter.
    /// </summary>
    private ImageRecord record;
    private int width;
    private int height;
    private int dpi;
    /// <summary>
    /// Type code used by every branch below. It defaults to 5, which RawFormat reports as JPEG
    /// until a load replaces it.
    /// </summary>
    private byte flags = 5;

    /// <summary>
    /// Uses one DPI for both axes, so width and height are the header's scaled size times dpi/72.
    /// </summary>
    internal MetafilePicture(byte[] data, int dpi)
    {
        LoadImage(data, dpi, dpi);
    }

    /// <summary>
    /// Builds an empty picture at 96 DPI whose record has no body, so RawFormat reports Bmp and
    /// DataLength is 36.
    /// </summary>
    internal MetafilePicture()
    {
        this.dpi = 96;
        this.style = new ObjectStyle();
        this.record = new ImageRecord(this);
    }

    /// <summary>
    /// Codes 0x00, 0x01, 0x20 and 0xff fall back to decoding the body with System.Drawing, which
    /// throws on unreadable bytes. Other known codes map directly, and anything else, including
    /// 0x07 and 0xfe, yields Bmp.
    /// </summary>
    public ImageFormat RawFormat
    {
        get
        {
            if (this.Body() == null || this.Body().Body == null)
                return ImageFormat.Bmp;
            byte type = this.Flags();
            if (type == 0x00 || type == 0x01 || type == 0x20 || type == 0xff)
                return DetectFormat(this.Body().Body);
            if (type == 0x02)
                return ImageFormat.Emf;
            if (type == 0x03)
                return ImageFormat.Wmf;
            if (type == 0x04)
                return ImageFormat.Emf;
            if (type == 0x05)
                return ImageFormat.Jpeg;
            if (type == 0x06)
                return ImageFormat.Png;
            if (type == 0xfd)
                return ImageFormat.Gif;
            return ImageFormat.Bmp;
        }
    }

    /// <summary>
    /// Codes 2, 3 and 4 are expanded by MetafileCodec: the first flag is true only for 3 and the
    /// second only for 4, and the current size, DPI and declaredSize go along with them. Code 7
    /// gains a bitmap file header. Codes up to 6, 0x20 and 0xfc and above return the stored bytes
    /// unchanged, and every other code returns null.
    /// </summary>
    internal byte[] GetPayload()
    {
        if (this.Body().Body == null)
            return null;
        byte type = this.Flags();
        if (type == 0x02)
            return MetafileCodec.Decompress(false, false, this.Width(), this.Height(),
                this.Dpi(), this.Body().Body, this.Body().declaredSize);
        if (type == 0x03)
            return MetafileCodec.Decompress(true, false, this.Width(), this.Height(),
                this.Dpi(), this.Body().Body, this.Body().declaredSize);
        if (type == 0x04)
            return MetafileCodec.Decompress(false, true, this.Width(), this.Height(),
                this.Dpi(), this.Body().Body, this.Body().declaredSize);
        if (type == 0x07)
            return WrapAsBitmap(this.Body().Body);
        if (type <= 0x06 || type == 0x20 || type >= 0xfc)
            return this.Body().Body;
        return null;
    }

    internal void LoadDefault(byte[] data)
    {
        LoadImage(data, 96, 96);
    }

    /// <summary>
    /// Nothing on this object is assigned until the end, so an exception from Image.FromStream on
    /// undecodable input leaves the picture unchanged.
    /// </summary>
    internal void LoadImage(byte[] data, int dpiX, int dpiY)
    {
        int length = data.Length;
        MemoryStream source = new MemoryStream(data);
        int[] info = MetafilePicture.ReadImageInfo(source, dpiX, dpiY);
        byte type = (byte)info[0];
        int finalWidth = info[1];
        int finalHeight = info[2];
        // True only when the header's DPI is exactly 96, the case in which raster inputs are
        // forced to 96 and their sizes recomputed from the PNG.
        bool standardDpi = info[4] == 0;

        // Reads from the stream's current position, which ReadImageInfo leaves at 0x16 for a WMF
        // starting with its marker value, so that 22-byte prefix is dropped. The uncompressed
        // length is kept for ImageRecord.
        if (type == 0x02 || type == 0x03 || type == 0x04)
        {
            length = (int)(source.Length - source.Position);
            data = new byte[length];
            source.Read(data, 0, data.Length);
            data = MetafileCodec.Compress(data);
        }
        else if (type == 0x05 || type == 0x06)
        {
            // ReadImageInfo rewound the stream to 0 for these types, so the whole input is stored
            // as is.
            data = new byte[(int)source.Length];
            source.Read(data, 0, data.Length);
        }
        else if (type == 0xfd)
        {
            type = 0x06;
            MemoryStream pngStream = new MemoryStream();
            Bitmap gifImage = (Bitmap)Image.FromStream(source);
            if (standardDpi)
                gifImage.SetResolution(96f, 96f);
            gifImage.Save(pngStream, ImageFormat.Png);
            gifImage.Dispose();
            if (standardDpi)
            {
                LayoutRect pngRect = BitmapFactory.ReadSize(pngStream.ToArray());
                // With ScaledWidth 150 and dpiX 96, the width is 150*96/72 = 200, and the +0.5
                // rounds to nearest before truncation.
                finalWidth = (int)((pngRect.ScaledWidth * dpiX) / 72.0 + 0.5);
                finalHeight = (int)((pngRect.ScaledHeight * dpiY) / 72.0 + 0.5);
            }
            pngStream.Position = 0L;
            MemoryStream output = new MemoryStream();
            StreamTransformer transformer = new StreamTransformer(data, output);
            transformer.Convert(pngStream);
            pngStream.Close();
            data = output.ToArray();
            output.Close();
        }
        else
        {
            // Unknown, TIFF and BMP inputs all become PNG with type 6, using the same 96-DPI
            // handling as the GIF branch.
            type = 0x06;
            MemoryStream pngStream = new MemoryStream();
            Bitmap destinationImage = (Bitmap)Image.FromStream(source);
            if (standardDpi)
                destinationImage.SetResolution(96f, 96f);
            destinationImage.Save(pngStream, ImageFormat.Png);
            destinationImage.Dispose();
            data = pngStream.ToArray();
            if (standardDpi)
            {
                LayoutRect pngRect = BitmapFactory.ReadSize(data);
                finalWidth = (int)((pngRect.ScaledWidth * dpiX) / 72.0 + 0.5);
                finalHeight = (int)((pngRect.ScaledHeight * dpiY) / 72.0 + 0.5);
            }
            pngStream.Close();
        }

        // The digest covers the bytes actually stored, not the input, and WriteHeader and
        // BuildRecordBytes copy it twice into the output.
        byte[] checksum = DataPacker.Transform(data);
        this.style = new ObjectStyle();
        this.style.uid = checksum;
        this.flags = type;
        this.style.winType = type;
        this.style.macType = type;

        // Outside the metafile branch, length is still the original input length and not the
        // length of the converted bytes.
        this.record = new ImageRecord(this, data, length);
        this.dpi = info[3];
        this.height = finalHeight;
        this.width = finalWidth;
        this.dpi = info[3];
    }

    /// <summary>
    /// Returns [type, width, height, DPI, non-96 flag]. Width and height are the header's scaled
    /// size converted from 72 to the requested DPI. It reads stream.Length bytes from the current
    /// position, so the stream should start at 0.
    /// </summary>
    internal static int[] ReadImageInfo(Stream stream, int dpiX, int dpiY)
    {
        int[] info = new int[5];
        info[0] = 0x01;
        byte[] buffer = null;

        try
        {
            buffer = new byte[(int)stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            BitmapFormat format = BitmapFactory.GetFormat(buffer);
            LayoutRect header = BitmapFactory.ReadHeader(buffer);

            switch (format)
            {
                case BitmapFormat.Unknown:
                    info[0] = 0x01;
                    break;
                case BitmapFormat.Emf:
                    info[0] = 0x02;
                    break;
                case BitmapFormat.Wmf:
                    info[0] = 0x03;
                    break;
                case BitmapFormat.Pict:
                    info[0] = 0x04;
                    break;
                case BitmapFormat.Jpeg:
                    info[0] = 0x05;
                    break;
                case BitmapFormat.Png:
                    info[0] = 0x06;
                    break;
                case BitmapFormat.Bmp:
                    info[0] = 0xfe;
                    break;
                case BitmapFormat.Gif:
                    info[0] = 0xfd;
                    break;
                case BitmapFormat.Tiff:
                    info[0] = 0x01;
                    break;
            }

            info[1] = (int)((header.ScaledWidth * dpiX) / 72.0 + 0.5);
            info[2] = (int)((header.ScaledHeight * dpiY) / 72.0 + 0.5);
            // The DPI is truncated to int, so 96.4 counts as 96 and clears the flag below.
            info[3] = (int)header.DpiX;
            info[4] = info[3] == 96 ? 0 : 1;
        }
        catch (Exception)
        {
            // On any failure the stream is rewound and the array is returned as filled so far,
            // with type 0x01 at minimum and zeros in unset entries.
            if (stream.CanSeek)
                stream.Seek(0x00L, SeekOrigin.Begin);
            return info;
        }

        // A non-seekable stream is left where the read stopped.
        if (!stream.CanSeek)
            return info;

        // Every result rewinds to 0 except a WMF whose first four bytes equal that constant. That
        // stream is left at 0x16 so that LoadImage skips the prefix.
        if (info[0] != 0x03)
            stream.Seek(0x00L, SeekOrigin.Begin);
        else if (BitConverter.ToInt32(buffer, 0) != -1698247209)
            stream.Seek(0x00L, SeekOrigin.Begin);
        else
            stream.Seek(0x16L, SeekOrigin.Begin);

        return info;
    }

    /// <summary>
    /// Mutates and returns the same array, in the ReadImageInfo layout. A zero source DPI leaves it
    /// untouched, types 2, 4 and 7 are never scaled, and 3 and 0xfe are scaled only with force.
    /// Example: a width of 300 from 150 to 96 DPI becomes 300*96/150 = 192.
    /// </summary>
    internal static int[] ScaleValues(int[] values, bool force,
        double sourceDpiX, double sourceDpiY, int targetDpiX, int targetDpiY)
    {
        if (sourceDpiX == 0 || sourceDpiY == 0)
            return values;

        int type = values[0];
        if (type == 0x02 || type == 0x04 || type == 0x07)
            return values;
        if ((type == 0x03 || type == 0xfe) && !force)
            return values;

        values[1] = (int)((values[1] * targetDpiX) / sourceDpiX + 0.5);
        values[2] = (int)((values[2] * targetDpiY) / sourceDpiY + 0.5);
        return values;
    }

    /// <summary>
    /// The Image and the stream are both disposed before the format is returned, and undecodable
    /// data throws from Image.FromStream.
    /// </summary>
    internal static ImageFormat DetectFormat(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        using (Image imageFromStream = Image.FromStream(ms))
            return imageFromStream.RawFormat;
    }

    /// <summary>
    /// Input already starting with "BM" is returned as is. Otherwise the data is treated as a bare
    /// bitmap info header plus pixels, and a 14-byte file header is prepended.
    /// </summary>
    internal static byte[] WrapAsBitmap(byte[] data)
    {
        if (data[0] == (byte)'B' && data[1] == (byte)'M')
            return data;

        try
        {
            // Throws ArgumentException when data has fewer than 24 bytes, which sends short input
            // to the catch and returns it unwrapped.
            BitConverter.ToInt32(data, 20);
            byte[] wrapped = new byte[data.Length + 14];
            wrapped[0] = (byte)'B';
            wrapped[1] = (byte)'M';
            // The total file size goes at offset 2. Bytes 6 to 9 stay zero from allocation.
            Array.Copy(BitConverter.GetBytes(wrapped.Length), 0, wrapped, 2, 4);
            // The pixel offset is the file header plus the info header size read from the first
            // four bytes, plus a palette for 1 to 8 bits. Example: header 40, 8 bits, zero colours
            // gives 256 entries, so 14+40+1024 = 1078.
            int pixelOffset = 14 + BitConverter.ToInt32(data, 0);
            int bitCount = BitConverter.ToUInt16(data, 14);
            if (bitCount > 0 && bitCount <= 8)
            {
                int colours = BitConverter.ToInt32(data, 32);
                if (colours == 0)
                    colours = 1 << bitCount;
                pixelOffset += colours * 4;
            }
            Array.Copy(BitConverter.GetBytes(pixelOffset), 0, wrapped, 10, 4);
            Array.Copy(data, 0, wrapped, 14, data.Length);
            return wrapped;
        }
        catch
        {
            return data;
        }
    }

    /// <summary>
    /// A fresh style and record are created, so later changes here do not go through the source's
    /// instances.
    /// </summary>
    internal void CopyFrom(MetafilePicture source)
    {
        style = new ObjectStyle();
        style.CopyFrom(source.Info);

        flags = source.flags;
        record = new ImageRecord(this);
        record.CopyFrom(source.record);
        height = source.height;
        width = source.width;
    }

    /// <summary>
    /// The 36-byte block, plus an 8-byte record header and TotalSize when the record has content. A
    /// TotalSize of 1000 gives 1044.
    /// </summary>
    internal uint DataLength
    {
        get
        {
            uint size = this.record.TotalSize;
            if (size != 0)
                return size + 8 + 36;
            return 36;
        }
    }

    /// <summary>
    /// Same sum, but keyed on the body being null and using ComputeLength in place of TotalSize.
    /// </summary>
    internal int TotalLength
    {
        get
        {
            if (this.Body().Body == null)
                return 36;
            return this.record.ComputeLength + 8 + 36;
        }
    }

    /// <summary>
    /// Writes everything except the body bytes, in the same order that BuildRecordBytes uses after
    /// the first 44 bytes. The buffer must hold the block, the record header, the payload, the
    /// digest and the trailer.
    /// </summary>
    internal void WriteHeader(byte[] buffer)
    {
        ushort header = 2;
        // The low four bits are 2 and the type sits above them, so flags 6 gives 0x62.
        header |= (ushort)(this.flags << 4);
        Array.Copy(BitConverter.GetBytes(header), 0, buffer, 0, 2);
        buffer[2] = (byte)0x07;
        buffer[3] = (byte)0xf0;
        uint recordSize = this.Body().TotalSize;
        if (recordSize != 0x00)
            Array.Copy(BitConverter.GetBytes(recordSize + 8 + 36), 0, buffer, 0x04, 4);
        else
            Array.Copy(BitConverter.GetBytes(recordSize + 36), 0, buffer, 0x04, 4);

        // Lays out the 36-byte block: the two type bytes, the digest, the tag, record size + 8,
        // the reference count and the reserved byte. Bytes 10 to 13 after offset are not written,
        // and the block ends at byte 44.
        int offset = 8;
        buffer[offset] = this.style.winType;
        buffer[offset + 1] = this.style.macType;
        offset += 2;
        Array.Copy(this.style.uid, 0, buffer, offset, 16);
        offset += 16;
        Array.Copy(BitConverter.GetBytes(this.style.tag), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes(recordSize + 8), 0, buffer, offset + 2, 4);
        Array.Copy(BitConverter.GetBytes(this.style.refCount), 0, buffer, offset + 6, 4);
        buffer[offset + 14] = this.style.reserved;
        buffer[offset + 15] = 0;
        offset += 18;

        // An empty record stops after the block, matching DataLength's 36.
        if (this.Body().Body == null)
            return;

        // FixedSize goes into the upper 12 bits, leaving the low 4 bits zero. LoadPlaceable
        // reverses this with >> 4.
        header = (ushort)(this.Body().FixedSize << 4);
        Array.Copy(BitConverter.GetBytes(header), 0, buffer, offset, 2);
        header = this.Body().FormatCode;
        Array.Copy(BitConverter.GetBytes(header), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(recordSize), 0, buffer, offset + 4, 4);
        offset += 8;

        if (this.record.Payload != null)
        {
            Array.Copy(this.record.Payload, 0, buffer, offset, this.record.Payload.Length);
            offset += this.record.Payload.Length;
        }

        Array.Copy(this.style.uid, 0, buffer, offset, 16);
        offset += 16;
        // An uncompressed record ends with a single fill byte after the digest.
        if (!this.Body().IsCompressed)
        {
            buffer[offset] = this.Body().fillMark;
            return;
        }

        // The compressed trailer is the declared size, two zero ints, the width and height, the
        // scaled width and height, the body length, status and filter, 34 bytes after the digest.
        Array.Copy(BitConverter.GetBytes(this.Body().declaredSize), 0, buffer, offset, 4);
        offset += 0x04;
        Array.Copy(BitConverter.GetBytes(0x00), 0, buffer, offset, 4);
        Array.Copy(BitConverter.GetBytes(0x00), 0, buffer, offset + 4, 4);
        int value = this.Width();
        // Type 3 at non-96 DPI stores a pixel size rescaled by dpi/96, so width 200 at 144 DPI is
        // written as 300. LoadPlaceable divides this back out to recover the DPI.
        if (this.Flags() == 0x03 && this.dpi != 96)
            value = (int)(value * this.dpi / 96f + 0.5);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 8, 4);
        value = this.Height();
        if (this.Flags() == 0x03 && this.dpi != 96)
            value = (int)(value * this.dpi / 96f + 0.5);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 12, 4);
        offset += 16;
        // Scales pixels by 914400/96, so a width of 96 becomes 914400.
        value = (int)(this.Width() / 96f * 914400f + 0.5);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        value = (int)(this.Height() / 96f * 914400f + 0.5);
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 4, 4);
        offset += 8;
        value = this.Body().Body.Length;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        offset += 0x04;
        buffer[offset] = this.Body().status;
        buffer[offset + 1] = this.Body().filter;
    }

    /// <summary>
    /// Builds the full record starting at 0, without the 36-byte block, and appends the body. The
    /// buffer is TotalSize + 8, so TotalSize must cover the payload, the 16-byte digest, the 1- or
    /// 34-byte trailer and the body.
    /// </summary>
    internal byte[] BuildRecordBytes()
    {
        uint recordSize = this.Body().TotalSize;
        byte[] buffer = new byte[(int)recordSize + 8];
        int offset = 0;

        ushort header = (ushort)(this.Body().FixedSize << 4);
        Array.Copy(BitConverter.GetBytes(header), 0, buffer, offset, 2);
        header = this.Body().FormatCode;
        Array.Copy(BitConverter.GetBytes(header), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(recordSize), 0, buffer, offset + 4, 4);
        offset += 0x08;

        if (this.record.Payload != null)
        {
            Array.Copy(this.record.Payload, 0, buffer, offset, this.record.Payload.Length);
            offset += this.record.Payload.Length;
        }

        Array.Copy(this.style.uid, 0, buffer, offset, 16);
        offset += 16;
        if (!this.Body().IsCompressed)
        {
            buffer[offset] = this.Body().fillMark;
            offset++;
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(this.Body().declaredSize), 0, buffer, offset, 4);
            offset += 0x04;
            Array.Copy(BitConverter.GetBytes(0x00), 0, buffer, offset, 4);
            Array.Copy(BitConverter.GetBytes(0x00), 0, buffer, offset + 4, 4);
            int value = this.Width();
            if (this.Flags() == 0x03 && this.dpi != 96)
                value = (int)(value * this.dpi / 96f + 0.5);
            Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 8, 4);
            value = this.Height();
            if (this.Flags() == 0x03 && this.dpi != 96)
                value = (int)(value * this.dpi / 96f + 0.5);
            Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 12, 4);
            offset += 16;
            value = (int)(this.Width() / 96f * 914400f + 0.5);
            Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
            value = (int)(this.Height() / 96f * 914400f + 0.5);
            Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 4, 4);
            offset += 8;
            value = this.Body().Body.Length;
            Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
            offset += 0x04;
            buffer[offset] = this.Body().status;
            buffer[offset + 1] = this.Body().filter;
            // Moves the offset past the 34-byte compressed trailer so that the body starts right
            // after it.
            offset += 0x02;
        }

        if (this.Body().Body != null)
            Array.Copy(this.Body().Body, 0, buffer, offset, this.Body().Body.Length);

        return buffer;
    }

    /// <summary>
    /// Parses a record in the layout BuildRecordBytes writes. Width and height are not reset first,
    /// so any step below that does not set them keeps their earlier values.
    /// </summary>
    internal void LoadPlaceable(byte[] data, int dpi)
    {
        bool hasSecondUid = false;
        int boundsWidth = 0;
        int offset = 0;
        this.dpi = dpi;
        this.style = new ObjectStyle();
        this.record = new ImageRecord(this);

        ImageRecord temp = this.record;
        temp.FixedSize = (short)(BitConverter.ToUInt16(data, offset) >> 4);
        temp.FormatCode = BitConverter.ToUInt16(data, offset + 2);
        short instance = temp.FixedSize;
        // Each instance pair differs only in its lowest bit. An unmatched instance leaves flags as
        // they were, whether the default 5 or an earlier load's value.
        if (instance == 0x542 || instance == 0x543)
        {
            this.Flags(4);
        }
        else if (instance == 0x6e0 || instance == 0x6e1)
        {
            this.Flags(6);
        }
        else if (instance == 0x7a8 || instance == 0x7a9)
        {
            this.Flags(7);
        }
        else if (instance == 0x216 || instance == 0x217)
        {
            this.Flags(3);
        }
        else if (instance == 0x3d4 || instance == 0x3d5)
        {
            this.Flags(2);
        }
        else if (instance == 0x46a || instance == 0x46b)
        {
            this.Flags(5);
        }

        // Skips the 8-byte record header, and the stored size there is ignored.
        offset += 8;
        byte type = this.Flags();
        // For types 4, 6 and 7 the odd instance signals an extra 16-byte payload before the
        // digest. Other types never read one.
        if (type == 0x04)
            hasSecondUid = (temp.FixedSize ^ 0x542) == 1;
        else if (type == 0x06)
            hasSecondUid = (temp.FixedSize ^ 0x6e0) == 1;
        else if (type == 0x07)
            hasSecondUid = (temp.FixedSize ^ 0x7a8) == 1;

        if (!temp.IsCompressed)
        {
            if (hasSecondUid)
            {
                temp.Payload = new byte[16];
                Array.Copy(data, offset, temp.Payload, 0, 16);
                offset += 16;
            }
            // The fill byte follows the 16-byte digest, so 17 bytes are consumed.
            temp.fillMark = data[offset + 16];
            offset += 17;
        }
        else
        {
            if (hasSecondUid)
            {
                temp.Payload = new byte[16];
                Array.Copy(data, offset, temp.Payload, 0, 16);
                offset += 16;
            }
            offset += 16;
            temp.declaredSize = BitConverter.ToInt32(data, offset);
            offset += 4;
            // Takes the zero int and the stored width that WriteHeader puts 8 bytes apart, so
            // boundsWidth is the written width.
            boundsWidth = BitConverter.ToInt32(data, offset + 8) - BitConverter.ToInt32(data, offset);
            offset += 16;
            // Undoes the 914400/96 scaling at the given DPI: 914400 at DPI 96 gives 96.
            this.Width((int)(BitConverter.ToInt32(data, offset) * (double)dpi / 914400 + 0.5));
            this.Height((int)(BitConverter.ToInt32(data, offset + 4) * (double)dpi / 914400 + 0.5));
            if (this.Flags() == 0x03 && this.Width() != 0)
                this.Dpi(boundsWidth * 96 / this.Width());
            // Skips the rest of the scaled size and then the stored body length, which is taken
            // below from the remaining bytes instead.
            offset += 8;
            offset += 4;
            temp.status = data[offset];
            temp.filter = data[offset + 1];
            offset += 0x02;
        }

        // Everything after the header is the body, and the digest is recomputed from it rather
        // than read from the data.
        int remaining = data.Length - offset;
        temp.Body = new byte[remaining];
        Array.Copy(data, offset, temp.Body, 0x00, remaining);
        byte[] newData = DataPacker.Transform(temp.Body);
        this.Info().uid = newData;

        // Compressed records keep the size decoded from the trailer, and other records take their
        // size from the body itself.
        if (this.Body().IsCompressed)
            return;

        if (this.Flags() == 0x07)
        {
            // Type 7 bodies hold the width and height as ints at bytes 4 and 8.
            this.Width(BitConverter.ToInt32(temp.Body, 4));
            this.Height(BitConverter.ToInt32(temp.Body, 8));
        }
        else
        {
            try
            {
                // A failure here is swallowed, which keeps the earlier width and height.
                int[] size = ImageUtil.GetImageDimensions(this.Flags() == 0xfe, temp.Body, dpi);
                this.Width(size[0]);
                this.Height(size[1]);
            }
            catch
            {
            }
        }
    }

    internal ImageRecord Body()
    { return record; }

    internal ObjectStyle Info()
    { return style; }

    /// <summary>
    /// Returns the live digest array, so writing into it changes what WriteHeader emits.
    /// </summary>
    internal byte[] Checksum()
    { return style.uid; }

    /// <summary>
    /// Raises the reference count that WriteHeader stores in the 36-byte block.
    /// </summary>
    internal void BumpCounter()
    {
        this.Info().refCount++;
    }

    /// <summary>
    /// Has the same effect as BumpCounter.
    /// </summary>
    internal void AdvanceCounter()
    {
        this.Info().refCount++;
    }

    internal int Width()
    { return this.width; }

    internal void Width(int value)
    { this.width = value; }

    internal int Height()
    { return this.height; }

    internal void Height(int value)
    { this.height = value; }

    internal int Dpi()
    { return this.dpi; }

    internal void Dpi(int value)
    { this.dpi = value; }

    /// <summary>
    /// Setting the type here does not update style.winType or style.macType, which LoadImage sets
    /// alongside it.
    /// </summary>
    internal byte Flags()
    { return this.flags; }

    internal void Flags(byte value)
    { this.flags = value; }
}
