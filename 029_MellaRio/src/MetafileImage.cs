/*
 * Converts picture bytes into an internal image record and writes that record back out as bytes.
 * LoadImage inspects the input with ReadImageInfo and keeps EMF, WMF, PICT, JPEG and PNG data; it
 * passes the first three through ImageHelper.afit and re-encodes any other decodable picture as
 * PNG. It then stores a digest, a kind code, the pixel size and the resolution. WriteHeader writes
 * a 44-byte record header, and both WriteHeader and ToBytes write a payload prefix, the digest and
 * either one byte or a 34-byte size block; ToBytes also appends the stored bytes, and Parse reads
 * that layout back. The kind code drives format detection, export through GetImageBytes and the
 * size scaling.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

///<Summary>
/// Class represents a metafile or bitmap picture of a drawing record.
///</Summary>
internal class MetafileImage
{
    /// <summary>
    /// Compared with the first four bytes of a kind 3 input, read with BitConverter.ToInt32. On a
    /// match, ReadImageInfo positions the stream after the first 22 bytes.
    /// </summary>
    private const int PlaceableWmfKey = -1698247209;

    /// <summary>
    /// Replaced by a new instance in LoadImage, Parse, CopyFrom and the parameterless constructor.
    /// The first 16 bytes of its axvg are the digest that WriteHeader and ToBytes copy out.
    /// </summary>
    private MetafileHeader header;
    /// <summary>
    /// Built with this instance as its owner. CopyFrom creates a new one for this instance instead
    /// of reusing the source's object.
    /// </summary>
    private ImagePayload payload;
    private int width;
    private int height;
    /// <summary>
    /// Set to 96 by the parameterless constructor, to the value ReadImageInfo reports in LoadImage,
    /// and to newDpi (or a derived value for kind 3) in Parse.
    /// </summary>
    private int resolution;
    /// <summary>
    /// Kind codes are 2 EMF, 3 WMF, 4 PICT, 5 JPEG, 6 PNG, 7 bare DIB, 253 GIF and 254 BMP;
    /// ReadImageInfo uses 1 for unknown and TIFF input. The field starts at 5 until a load, parse
    /// or copy replaces it.
    /// </summary>
    private byte kind = 5;
        

    #region Constructor

    /// <summary>
    /// Both axes use the same dpi. Input not recognised as EMF, WMF, PICT, JPEG or PNG is decoded
    /// and stored as PNG.
    /// </summary>
    internal MetafileImage(byte[] srcbytes, int dpi)
    {
        LoadImage(srcbytes, dpi, dpi);
    }

    /// <summary>
    /// Width and Height stay 0 and kind keeps its initial value 5 until a load, parse or copy.
    /// </summary>
    internal MetafileImage()
    {
        resolution = 96;
        header = new MetafileHeader();
        payload = new ImagePayload(this);
    }

    #endregion

    #region Property

    /// <summary>
    /// Gets the picture format.
    /// </summary>
    /// <returns>The picture format.</returns>
    public ImageFormat DetectImageFormat()
    {
        // With no payload or no stored bytes, the result falls back to Bmp, as it does for any
        // kind not listed below.
        if (Payload == null)
            return ImageFormat.Bmp;
        if (Payload.axwh() == null)
            return ImageFormat.Bmp;

        byte imageType = Kind;

        switch (imageType)
        {
            // Kinds 0, 1, 32 and 255 carry no fixed format, so the stored bytes are decoded with
            // GDI+ and the decoder's RawFormat is reported. Bytes GDI+ cannot decode make this
            // throw.
            case 0:
            case 1:
            case 32:
            case 255:
                return GetRawFormat(Payload.axwh());
            case 2:
                return ImageFormat.Emf;
            case 3:
                return ImageFormat.Wmf;
            // PICT (kind 4) is reported as Emf.
            case 4:
                return ImageFormat.Emf;
            case 5:
                return ImageFormat.Jpeg;
            case 6:
                return ImageFormat.Png;
            case 7:
                return ImageFormat.Bmp;
            case 252:
                return ImageFormat.Bmp;
            case 253:
                return ImageFormat.Gif;
            case 254:
                return ImageFormat.Bmp;
        }

        return ImageFormat.Bmp;
    }

    /// <summary>
    /// Gets the bytes.
    /// </summary>
    /// <returns>The bytes.</returns>
    internal byte[] GetImageBytes()
    {
        byte[] data = Payload.axwh();
        if (data == null)
            return null;
        byte imageType = Kind;
        switch (imageType)
        {
            // The flag pair differs per kind: (false, false) for EMF, (true, false) for WMF and
            // (false, true) for PICT. The current Width, Height, Resolution and Payload.axvw are
            // passed along with the data.
            case 2:
                return ImageHelper.afit(false, false, Width, Height, Resolution, data, Payload.axvw);
            case 3:
                return ImageHelper.afit(true, false, Width, Height, Resolution, data, Payload.axvw);
            case 4:
                return ImageHelper.afit(false, true, Width, Height, Resolution, data, Payload.axvw);
            // Kind 7 data may lack the 14-byte BMP file header; ToBitmapFile adds it unless the
            // bytes already start with "BM".
            case 7:
                return ToBitmapFile(data);
            case 0:
            case 1:
            case 5:
            case 6:
            case 32:
            case 252:
            case 253:
            case 254:
            case 255:
                return data;
        }
        // Kinds not listed return null, unlike DetectImageFormat, which falls back to Bmp.
        return null;
    }

    /// <summary>
    /// Sets the picture data at 96 dpi.
    /// </summary>
    /// <param name="value">The picture data.</param>
    internal void SetImageData(byte[] value)
    {
        LoadImage(value, 96, 96);
    }

    /// <summary>
    /// Loads the picture.
    /// </summary>
    /// <param name="srcbytes">The srcbytes.</param>
    /// <param name="dpiX">The dpi X.</param>
    /// <param name="dpiY">The dpi Y.</param>
    internal void LoadImage(byte[] srcbytes, int dpiX, int dpiY)
    {
        // len starts as the full input length and is handed to ImagePayload; only the metafile
        // branch replaces it.
        int len = srcbytes.Length;
        MemoryStream src = new MemoryStream(srcbytes);

        // When the stream is seekable, ReadImageInfo leaves it at offset 0, or at 22 for a
        // placeable WMF, and the branches below read from there. attrs holds the kind, width,
        // height, resolution, and a flag that is 0 when the resolution is 96.
        int[] attrs = ReadImageInfo(src, dpiX, dpiY);

        byte imageType = (byte)attrs[0];
        int imageWidth = attrs[1];
        int imageHeight = attrs[2];
        switch (imageType)
        {
            // For EMF, WMF and PICT only the bytes from the current position onward are kept, so a
            // placeable WMF loses its 22-byte prefix. len becomes that shorter count before
            // ImageHelper.afit processes the data.
            case 2:
            case 3:
            case 4:
                {
                    len = (int)(src.Length - src.Position);
                    srcbytes = new byte[len];
                    src.Read(srcbytes, 0, srcbytes.Length);
                    srcbytes = ImageHelper.afit(srcbytes);
                    break;
                }
            // JPEG and PNG bytes are kept whole; the stream is at offset 0 here because
            // ReadImageInfo seeks to 22 only for kind 3.
            case 5:
            case 6:
                {
                    srcbytes = new byte[(int)src.Length];
                    src.Read(srcbytes, 0, srcbytes.Length);
                    break;
                }
            // GIF input is decoded, re-encoded as PNG and recorded as kind 6.
            case 253:
                {
                    imageType = 6;
                    MemoryStream ms = new MemoryStream();
                    Bitmap bmp = (Bitmap)Image.FromStream(src);
                    // A flag of 0 means ReadImageInfo saw 96 dpi, or failed before setting the
                    // flag. The bitmap is then set to 96 dpi before saving, so the PNG carries
                    // that resolution.
                    if (attrs[4] == 0)
                        bmp.SetResolution(96, 96);
                    bmp.Save(ms, ImageFormat.Png);
                    bmp.Dispose();
                    if (attrs[4] == 0)
                    {
                        // The size is read again from the new PNG, scaled by dpi over 72 and
                        // rounded half up. For example, a value of 144 at 96 dpi gives 144 × 96 /
                        // 72 + 0.5 = 192.5, truncated to 192.
                        PlaceableHeader size = DpiSettings.aopo(ms.ToArray());
                        imageWidth = (int)(size.arpt() * dpiX / 72.0 + 0.5);
                        imageHeight = (int)(size.arpl() * dpiY / 72.0 + 0.5);
                    }
                    ms.Position = 0;
                    MemoryStream output = new MemoryStream();
                    // ImageStreamWriter receives the original GIF bytes and the PNG stream, and
                    // whatever it writes to output becomes the stored data.
                    ImageStreamWriter writer = new ImageStreamWriter(srcbytes, output);
                    writer.__n5feceb66ffc86f38d952786c(ms);
                    ms.Close();
                    srcbytes = output.ToArray();
                    output.Close();
                    break;
                }
            // Every other kind (unknown, TIFF and BMP) is decoded by GDI+ and stored as PNG, kind
            // 6. Input GDI+ cannot decode makes Image.FromStream throw out of LoadImage.
            default:
                {
                    imageType = 6;
                    MemoryStream ms = new MemoryStream();
                    Bitmap bmp = (Bitmap)Image.FromStream(src);
                    if (attrs[4] == 0)
                        bmp.SetResolution(96, 96);
                    bmp.Save(ms, ImageFormat.Png);
                    bmp.Dispose();
                    srcbytes = ms.ToArray();
                    if (attrs[4] == 0)
                    {
                        PlaceableHeader size = DpiSettings.aopo(srcbytes);
                        imageWidth = (int)(size.arpt() * dpiX / 72.0 + 0.5);
                        imageHeight = (int)(size.arpl() * dpiY / 72.0 + 0.5);
                    }
                    ms.Close();
                    break;
                }
        }

        // The digest covers the final stored bytes, after any afit or PNG conversion.
        byte[] digest = DigestHelper.ComputeDigest(srcbytes);
        header = new MetafileHeader();
        header.axvg = digest;
        kind = imageType;
        // kind, axve and axvf all receive the final code, so a GIF or BMP input is recorded as 6
        // rather than 253 or 254.
        header.axve = imageType;
        header.axvf = imageType;
        payload = new ImagePayload(this, srcbytes, len);
        // Resolution comes from the input itself; dpiX and dpiY only affect width and height.
        resolution = attrs[3];
        height = imageHeight;
        width = imageWidth;
    }

    internal static int[] ReadImageInfo(Stream src, int dpiX, int dpiY)
    {
        // Slot 0 starts at 1, so a failure early in the try reports an unplaced kind with zero
        // size and resolution, and slot 4 stays 0.
        int[] attrs = new int[5];
        attrs[0] = 1;
        byte[] bytes = null;

        try
        {
            bytes = new byte[(int)src.Length];
            src.Read(bytes, 0, bytes.Length);
            ImageCodec flag = DpiSettings.aopq(bytes);
            PlaceableHeader size = DpiSettings.aopu(bytes);

            switch (flag)
            {
                case ImageCodec.Unknown:
                    {
                        attrs[0] = 1;
                        break;
                    }
                case ImageCodec.Emf:
                    {
                        attrs[0] = 2; //EMF
                        break;
                    }
                case ImageCodec.Wmf:
                    {
                        attrs[0] = 3; //WMF
                        break;
                    }
                case ImageCodec.Pict:
                    {
                        attrs[0] = 4; //PICT
                        break;
                    }
                case ImageCodec.Jpeg:
                    {
                        attrs[0] = 5; //Jpeg
                        break;
                    }
                case ImageCodec.Png:
                    {
                        attrs[0] = 6; //PNG
                        break;
                    }
                case ImageCodec.Bmp:
                    {
                        attrs[0] = 254; //BMP
                        break;
                    }
                case ImageCodec.Gif:
                    {
                        attrs[0] = 253; //GIF
                        break;
                    }
                case ImageCodec.Tiff:
                    {
                        attrs[0] = 1;
                        break;
                    }
            }
            // Width and height are scaled by dpi/72 and rounded half up. Slot 4 is 0 only when the
            // resolution is exactly 96.
            attrs[1] = (int)(size.arpt() * dpiX / 72.0 + 0.5);
            attrs[2] = (int)(size.arpl() * dpiY / 72.0 + 0.5);
            attrs[3] = (int)size.arpr();
            attrs[4] = attrs[3] == 96 ? 0 : 1;
        }
        catch (Exception)
        {
            // On any exception the stream is rewound where possible and the partly filled attrs
            // are returned. Slot 0 reads 1 unless the failure came after the codec switch.
            if (src.CanSeek)
                src.Seek(0, SeekOrigin.Begin);
            return attrs;
        }

        // A non-seekable stream is left where Read stopped.
        if (!src.CanSeek)
            return attrs;
        // Only WMF needs special placement; every other kind is rewound to offset 0.
        if (attrs[0] != 3)
        {
            src.Seek(0, SeekOrigin.Begin);
            return attrs;
        }
        // The first four bytes decide: a match with PlaceableWmfKey skips the 22-byte prefix,
        // otherwise the WMF is read from its start.
        if (BitConverter.ToInt32(bytes, 0) == PlaceableWmfKey)
        {
            src.Seek(22, SeekOrigin.Begin); //Skip the placeable header
        }
        else
        {
            src.Seek(0, SeekOrigin.Begin);
        }

        return attrs;
    }

    /// <summary>
    /// Scales the bounds.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="fromEmf">if set to <c>true</c> [from emf].</param>
    /// <param name="emfwidth">The emfwidth.</param>
    /// <param name="emfheight">The emfheight.</param>
    /// <param name="imgwidth">The imgwidth.</param>
    /// <param name="imgheight">The imgheight.</param>
    /// <returns></returns>
    internal static int[] ScaleImageInfo(int[] bounds, bool fromEmf, double emfwidth, double emfheight, int imgwidth, int imgheight)
    {
        // A zero EMF size returns bounds unchanged and so avoids dividing by zero. In every case
        // bounds is changed in place and the same array is returned.
        if (emfwidth == 0)
            return bounds;
        if (emfheight == 0)
            return bounds;
        int imagetype = bounds[0];
        // Kinds 2, 4 and 7 are never scaled. WMF and BMP are scaled only when fromEmf is set, and
        // all other kinds are scaled unconditionally.
        switch (imagetype)
        {
            case 2:
            case 4:
            case 7:
                return bounds;
            case 3:
            case 254:
                if (!fromEmf)
                    return bounds;
                // Example: a width of 200 with imgwidth 300 and emfwidth 600 gives 200 × 300 / 600
                // + 0.5 = 100.5, stored as 100.
                bounds[1] = (int)(bounds[1] * imgwidth / emfwidth + 0.5);
                bounds[2] = (int)(bounds[2] * imgheight / emfheight + 0.5);
                return bounds;
        }

        bounds[1] = (int)(bounds[1] * imgwidth / emfwidth + 0.5);
        bounds[2] = (int)(bounds[2] * imgheight / emfheight + 0.5);
        return bounds;
    }
    #endregion

    #region Other Methods

    internal static ImageFormat GetRawFormat(byte[] bytes)
    {
        // Decodes the whole array with GDI+ and reports the decoder's RawFormat; the image is
        // disposed once the format has been read.
        MemoryStream ms = new MemoryStream(bytes);
        using (Image img = Image.FromStream(ms))
            return img.RawFormat;
    }

    internal static byte[] ToBitmapFile(byte[] bytes)
    {

        // Bytes that already start with "BM" are treated as a full BMP file and returned
        // untouched.
        if (bytes[0] == 66 && bytes[1] == 77)
            return bytes;
  
        try
        {
        int existingLen = BitConverter.ToInt32(bytes, 20);

        // A bare DIB gets a 14-byte file header in front. The pixel-data offset covers the file
        // header, the info header and any colour table.
        byte[] ret = new byte[bytes.Length + 14];

        //Bitmap file header
        ret[0] = 66;//B
        ret[1] = 77;//M

        // The file-size field at offset 2 holds the new total length, which is the input length
        // plus 14.
        Array.Copy(BitConverter.GetBytes(ret.Length), 0, ret, 2, 4);
        // The int at offset 0 of a DIB is its info-header size. For 1- to 8-bit images, a colour
        // table of 4-byte entries follows it before the pixels.
        int pixelOffset = 14 + BitConverter.ToInt32(bytes, 0);
        int bitCount = BitConverter.ToUInt16(bytes, 14);
        if (bitCount > 0 && bitCount <= 8)
        {
            int colours = BitConverter.ToInt32(bytes, 32);
            // A colour count of 0 at offset 32 means the full table for that bit depth.
            if (colours == 0)
                colours = 1 << bitCount;
            // Example: a 40-byte header, 8 bits per pixel and a zero colour count give 14 + 40 +
            // 256 × 4 = 1078.
            pixelOffset += colours * 4;
        }
        // The computed offset goes into bytes 10 to 13 of the file header, and the DIB itself
        // follows from offset 14.
        Array.Copy(BitConverter.GetBytes(pixelOffset), 0, ret, 10, 4);

        Array.Copy(bytes, 0, ret, 14, bytes.Length);
        return ret;
        }
        catch
        {
            // Any exception, such as an array too short for the header reads, returns the input
            // unchanged.
            return bytes;
        }
    }

    internal void CopyFrom(MetafileImage srcwmf)
    {
        // The header and payload are rebuilt for this instance from the source's values, while
        // kind, size and resolution are copied as plain values.
        header = new MetafileHeader();
        header.axvm(srcwmf.Header);
        kind = srcwmf.kind;
        payload = new ImagePayload(this);
        payload.axwd(srcwmf.payload);
        height = srcwmf.height;
        width = srcwmf.width;
        resolution = srcwmf.resolution;
    }

    ///<Summary>
    /// Gets the uint32 value of the total record size.
    ///</Summary>
    internal uint GetRecordSize()
    {
        // The total is 36 header bytes plus, when Payload.axwf() is non-zero, an 8-byte prefix and
        // that many bytes; for example, axwf() of 100 gives 144. This is the same value
        // WriteHeader writes at offset 4.
        uint datalen = payload.axwf();
        if (datalen != 0)
            return datalen + 8 + 36;
        return 36;
    }

    ///<Summary>
    /// Gets the int32 value of the total record size.
    ///</Summary>
    internal int GetTotalSize()
    {
        // Follows the same layout as GetRecordSize, but checks whether stored bytes exist and
        // takes the size from Payload.axwi() instead of axwf().
        if (Payload.axwh() == null)
            return 36;
        return payload.axwi() + 8 + 36;
    }

    ///<Summary>
    ///Writes the record header into the destes.
    ///</Summary>
    internal void WriteHeader(byte[] destes)
    {
        // The first word is 2 with the kind code in bits 4 and up; for example, kind 6 gives 2 |
        // (6 << 4) = 98. Two fixed bytes and the total length follow, then the header fields from
        // offset 8.
        int index = 0;
        ushort mapmode = 2;
        mapmode |= (ushort)(kind << 4);
        Array.Copy(BitConverter.GetBytes(mapmode), 0, destes, 0, 2);
        destes[2] = 0x07;
        destes[3] = 0xF0;
        uint littlelen = Payload.axwf();
        if (littlelen != 0)
        {
            Array.Copy(BitConverter.GetBytes(littlelen + 8 + 36), 0, destes, 4, 4);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(littlelen + 36), 0, destes, 4, 4);
        }

        index = 8;

        destes[index] = header.axve;
        destes[index + 1] = header.axvf;
        index += 2;
        Array.Copy(header.axvg, 0, destes, index, 16); 
        index += 16;
        // axvh goes to offset 26, the payload length plus its 8-byte prefix to 28, and axvi to 32.
        Array.Copy(BitConverter.GetBytes(header.axvh), 0, destes, index, 2); 
        Array.Copy(BitConverter.GetBytes(littlelen + 8), 0, destes, index + 2, 4);
        Array.Copy(BitConverter.GetBytes(header.axvi), 0, destes, index + 6, 4); 
        destes[index + 14] = header.axvj;
        destes[index + 15] = 0;
        // index is now 44, so the block that began at offset 8 spans the 36 bytes GetRecordSize
        // counts.
        index += 18;

        // Without stored bytes, only the 44-byte header is written.
        if (Payload.axwh() == null)
            return;

        // This 8-byte payload prefix matches the first 8 bytes of ToBytes, which Parse reads back.
        mapmode = (ushort)(Payload.axwe() << 4);
        Array.Copy(BitConverter.GetBytes(mapmode), 0, destes, index, 2);
        mapmode = Payload.axwg();
        Array.Copy(BitConverter.GetBytes(mapmode), 0, destes, index + 2, 2);
        Array.Copy(BitConverter.GetBytes(littlelen), 0, destes, index + 4, 4);
        index += 8;

        if (payload.axwd() != null)
        {
            Array.Copy(payload.axwd(), 0, destes, index, payload.axwd().Length);
            index += payload.axwd().Length;
        }
        // After the optional extra id, the digest already written at offset 10 is written again.
        Array.Copy(header.axvg, 0, destes, index, 16);
        index += 16;

        // When Payload.axwj() is false, a single byte, axwc, ends the output; otherwise a 34-byte
        // size block follows.
        if (!Payload.axwj())
        {
            destes[index] = Payload.axwc;
            index++;
            return;
        }

        // The block holds axvw, two zero ints, the width and height in pixels, the same size in
        // EMUs, the stored byte count, and finally axvx and axvy.
        Array.Copy(BitConverter.GetBytes(Payload.axvw), 0, destes, index, 4);
        index += 4;
        Array.Copy(BitConverter.GetBytes(0), 0, destes, index, 4);
        Array.Copy(BitConverter.GetBytes(0), 0, destes, index + 4, 4);
        // For a WMF whose resolution is not 96, the pixel size is rescaled to that resolution: a
        // width of 100 at 120 dpi is written as 100 × 120 / 96 + 0.5 = 125.
        int boundary = Width;
        if (Kind == 3 && resolution != 96)
            boundary = (int)(boundary * resolution / 96f + 0.5);
        Array.Copy(BitConverter.GetBytes(boundary), 0, destes, index + 8, 4);
        boundary = Height;
        if (Kind == 3 && resolution != 96)
            boundary = (int)(boundary * resolution / 96f + 0.5);
        Array.Copy(BitConverter.GetBytes(boundary), 0, destes, index + 12, 4);
        index += 16;
        // Pixels are taken as 96 per inch and converted to EMUs at 914400 per inch, so a width of
        // 100 becomes 952500.
        boundary = (int)(Width / 96f * 914400 + 0.5);
        Array.Copy(BitConverter.GetBytes(boundary), 0, destes, index, 4);
        boundary = (int)(Height / 96f * 914400 + 0.5);
        Array.Copy(BitConverter.GetBytes(boundary), 0, destes, index + 4, 4);
        index += 8;
        boundary = Payload.axwh().Length;
        Array.Copy(BitConverter.GetBytes(boundary), 0, destes, index, 4);
        index += 4;
        destes[index] = Payload.axvx;
        destes[index + 1] = Payload.axvy;
        index += 2;
    }

    internal byte[] ToBytes()
    {
        uint structlen = Payload.axwf();
        // The array is sized from Payload.axwf() plus the 8-byte prefix. axwf() must therefore
        // cover the optional id, the 16-byte digest, the 1- or 34-byte tail and the stored bytes,
        // or Array.Copy throws.
        byte[] bytes = new byte[(int)structlen + 8];
        int index = 0;
        // The output repeats what WriteHeader writes after offset 44 and then appends the stored
        // bytes; Parse reads this layout from offset 0.
        ushort mapmode = (ushort)(Payload.axwe() << 4);
        Array.Copy(BitConverter.GetBytes(mapmode), 0, bytes, index, 2);
        mapmode = Payload.axwg();
        Array.Copy(BitConverter.GetBytes(mapmode), 0, bytes, index + 2, 2);
        Array.Copy(BitConverter.GetBytes(structlen), 0, bytes, index + 4, 4);
        index += 8;

        if (payload.axwd() != null)
        {
            Array.Copy(payload.axwd(), 0, bytes, index, payload.axwd().Length);
            index += payload.axwd().Length;
        }
        Array.Copy(header.axvg, 0, bytes, index, 16);
        index += 16;

        if (!Payload.axwj())
        {
            bytes[index] = Payload.axwc;
            index++;
        }
        else
        {
            //METAHEADER
            Array.Copy(BitConverter.GetBytes(Payload.axvw), 0, bytes, index, 4);
            index += 4;
            Array.Copy(BitConverter.GetBytes(0), 0, bytes, index, 4);
            Array.Copy(BitConverter.GetBytes(0), 0, bytes, index + 4, 4);
            int boundary = Width;
            if (Kind == 3 && resolution != 96)
                boundary = (int)(boundary * resolution / 96f + 0.5);
            Array.Copy(BitConverter.GetBytes(boundary), 0, bytes, index + 8, 4);
            boundary = Height;
            if (Kind == 3 && resolution != 96)
                boundary = (int)(boundary * resolution / 96f + 0.5);
            Array.Copy(BitConverter.GetBytes(boundary), 0, bytes, index + 12, 4);
            index += 16;
            boundary = (int)(Width / 96f * 914400 + 0.5);
            Array.Copy(BitConverter.GetBytes(boundary), 0, bytes, index, 4);
            boundary = (int)(Height / 96f * 914400 + 0.5);
            Array.Copy(BitConverter.GetBytes(boundary), 0, bytes, index + 4, 4);
            index += 8;
            boundary = Payload.axwh().Length;
            Array.Copy(BitConverter.GetBytes(boundary), 0, bytes, index, 4);
            index += 4;
            bytes[index] = Payload.axvx;
            bytes[index + 1] = Payload.axvy;
            index += 2;
        }

        // With no stored bytes, the rest of the array is left zeroed.
        if (Payload.axwh() == null)
            return bytes;
        Array.Copy(Payload.axwh(), 0, bytes, index, Payload.axwh().Length);
        return bytes;
    }

    internal void Parse(byte[] srcmeta, int newDpi)
    {
        // Kind keeps its earlier value unless the instance value matches a listed pair, and Width
        // and Height are recomputed at newDpi.
        resolution = newDpi;
        header = new MetafileHeader();
        payload = new ImagePayload(this);
        int index = 0;
        ImagePayload data = payload;
        data.axwd((short)(BitConverter.ToUInt16(srcmeta, index) >> 4));
        data.axwe(BitConverter.ToUInt16(srcmeta, index + 2));
        short instance = data.axwe();
        // Each even/odd pair of instance values selects one kind.
        switch (instance)
        {
            case 534:
            case 535:
                Kind = 3;
                break;
            case 980:
            case 981:
                Kind = 2;
                break;
            case 1130:
            case 1131:
                Kind = 5;
                break;
            case 1346:
            case 1347:
                Kind = 4;
                break;
            case 1760:
            case 1761:
                Kind = 6;
                break;
            case 1960:
            case 1961:
                Kind = 7;
                break;
        }

        BitConverter.ToInt32(srcmeta, index + 4);
        // Skip the 8-byte prefix.
        index += 8;

        bool hasSecondId = false;
        // Kinds 4, 6 and 7 are tested against their even instance value; the odd value marks a
        // second id.
        switch (Kind)
        {
            case 4:
                hasSecondId = (data.axwe() ^ 1346) == 1;
                break;
            case 6:
                hasSecondId = (data.axwe() ^ 1760) == 1;
                break;
            case 7:
                hasSecondId = (data.axwe() ^ 1960) == 1;
                break;
        }

        // Payload.axwj() is checked on the new payload after the two prefix values are set, and
        // selects the long form with the 34-byte size block.
        if (data.axwj())
        {
            if (hasSecondId)
            {
                data.axwe(new byte[16]);
                Array.Copy(srcmeta, index, data.axwd(), 0, 16);
                index += 16;
            }
            // Skip the stored digest; it is recomputed from the payload bytes further down.
            index += 16;
            data.axvw = BitConverter.ToInt32(srcmeta, index);
            index += 4;
            // In blocks from WriteHeader the first int is 0, so this difference is the written
            // width, which for WMF was scaled by resolution / 96.
            int remainedLen = BitConverter.ToInt32(srcmeta, index + 8) - BitConverter.ToInt32(srcmeta, index);
            index += 16;
            // The EMU size is converted to pixels at newDpi, rounding half up.
            Width = (int)(BitConverter.ToInt32(srcmeta, index) * newDpi / 914400.0 + 0.5);
            Height = (int)(BitConverter.ToInt32(srcmeta, index + 4) * newDpi / 914400.0 + 0.5);
            // Recovers the WMF resolution from that width: a written 125 against a parsed Width of
            // 100 gives 125 × 96 / 100 = 120. The Width != 0 test prevents division by zero.
            if (Kind == 3 && Width != 0)
                Resolution = remainedLen * 96 / Width;
            // Skip the EMU pair and the stored byte count; the data length is taken from what
            // actually remains.
            index += 8;
            index += 4;
            data.axvx = srcmeta[index];
            data.axvy = srcmeta[index + 1];
            index += 2;
        }
        else
        {
            if (hasSecondId)
            {
                data.axwe(new byte[16]);
                Array.Copy(srcmeta, index, data.axwd(), 0, 16);
                index += 16;
            }
            // In the short form, the single byte sits after the 16-byte digest, which is skipped.
            data.axwc = srcmeta[index + 16];
            index += 17;
        }

        // Everything after the header is picture data and is copied into data.axwh().
        int dataLen = srcmeta.Length - index;
        data.axwd(new byte[dataLen]);
        Array.Copy(srcmeta, index, data.axwh(), 0, dataLen);
        byte[] bitsresult = DigestHelper.ComputeDigest(data.axwh());
        Header.axvg = bitsresult;

        // Long-form records already took their size from the EMU block.
        if (Payload.axwj())
            return;

        // Kind 7 data is a bare DIB, whose info header holds the width and height as ints at
        // offsets 4 and 8.
        if (Kind == 7)
        {
            Width = BitConverter.ToInt32(data.axwh(), 4);
            Height = BitConverter.ToInt32(data.axwh(), 8);
            return;
        }

        // Other short-form kinds take their size from DimensionReader.npy at newDpi; if it throws,
        // Width and Height keep their earlier values.
        try
        {
            int[] size = DimensionReader.npy(Kind == 254, data.axwh(), newDpi);
            Width = size[0];
            Height = size[1];
        }
        catch
        {
        }
    }


    /// <summary>
    /// Gets the bind data.
    /// </summary>
    /// <value>The bind data.</value>
    internal ImagePayload Payload
    {
        get
        {
            return payload;
        }
    }
    /// <summary>
    /// Gets the header data.
    /// </summary>
    /// <value>The header data.</value>
    internal MetafileHeader Header
    {
        get
        {
            return header;
        }
    }
    internal byte[] GetClassId()
    {
        return header.axvg;
    }

    /// <summary>
    /// Up inner level.
    /// </summary>
    internal void IncrementCounter()
    {
        // This and BumpCounter each add one to Header.axvi, which WriteHeader writes at offset 32.
        Header.axvi++;
    }

    /// <summary>
    /// Up inner level.
    /// </summary>
    internal void BumpCounter()
    {
        Header.axvi++;
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    internal int Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }
    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    internal int Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }
    /// <summary>
    /// Gets the dpi.
    /// </summary>
    /// <value>The dpi.</value>
    internal int Resolution
    {
        get
        {
            return resolution;
        }
        set
        {
            resolution = value;
        }
    }

    internal byte Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }

    #endregion

}
