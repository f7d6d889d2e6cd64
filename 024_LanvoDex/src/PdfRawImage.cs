/*
 * Reads a Windows bitmap (BMP) from a stream and turns its pixels into the data and dictionary
 * entries of a PDF image stream. Every constructor ends in Parser. Parser checks the file header
 * unless the input is a soft mask, then reads a 12-, 40-, 52-, 56- or 108-byte info header, picks
 * an imageType code from header size, bit depth and compression, and reads the palette. The pixel
 * readers later continue from the stream position Parser leaves. Nothing more is read until Save,
 * which writes width and height and calls SaveImageData; that method dispatches on imageType to a
 * reader that unpacks rows and hands the bytes to WriteIndexedImage or WriteImageData. Save then
 * disposes the source stream through ReleaseResources, so the pixel data is produced once, and
 * later calls return at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

sealed partial class PdfRawImage : PdfImage
{
    #region properties
    /// <summary>
    /// Pixel width as read from the info header; Parser throws for a negative width.
    /// </summary>
    public override int Width
    {
        get { return this.width; }
    }

    /// <summary>
    /// Row count from the info header, stored as an absolute value; a negative header height only
    /// sets isBottomUp to false.
    /// </summary>
    public override int Height
    {
        get { return this.height; }
    }

    /// <summary>
    /// Resolution comes from PdfUnitConvertor, not from the pixels-per-meter fields that the
    /// 40-byte and larger headers supply.
    /// </summary>
    public override float HorizontalDpi
    {
        get { return PdfUnitConvertor.HorizontalResolution; }
    }

    public override float VerticalDpi
    {
        get { return PdfUnitConvertor.VerticalResolution; }
    }

    /// <summary>
    /// No System.Drawing image is built; pixels go from the source stream straight into the PDF
    /// stream during Save.
    /// </summary>
    internal override Image Bitmap
    {
        get { return null; }
    }
    #endregion

    #region constructors
    /// <summary>
    /// Every public constructor ends here. ObjectIndex and ObjectCollectionIndex get starting
    /// values before Parser runs. For a full bitmap file Parser overwrites both from the file
    /// header. For a soft mask ObjectIndex keeps the passed value, and ObjectCollectionIndex stays
    /// zero until Parser sets it from the header size.
    /// </summary>
    internal PdfRawImage(Stream stream, bool isSMask, int objectIndex)
    {
        this.valuesToKeep = new Dictionary<string, object>();
        this.ObjectIndex = objectIndex;
        this.ObjectCollectionIndex = 0;
        this.Parser(stream, isSMask);
    }

    /// <summary>
    /// Passes the result of StreamHelper.GetStream on as a full bitmap file rather than a soft
    /// mask, with object index 0.
    /// </summary>
    public PdfRawImage(Stream stream)
        : this((Stream)StreamHelper.GetStream(stream), false, 0)
    {
    }

    /// <summary>
    /// Reads the whole file into memory first, so the file is not held open while the image waits
    /// for Save.
    /// </summary>
    public PdfRawImage(string fileName)
        : this(File.ReadAllBytes(fileName))
    {
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream; the buffer must hold a complete bitmap that starts with
    /// the two signature bytes.
    /// </summary>
    public PdfRawImage(byte[] buffer)
        : this(new MemoryStream(buffer))
    {
    }
    #endregion

    /// <summary>
    /// Reads headers and palette only. The Read*Image methods later read the pixels and rely on the
    /// fields set here: width, height, bitCount, compression, the masks, imageType and isBottomUp.
    /// Unsupported header sizes, compressions and colour space types end in an exception.
    /// </summary>
    private void Parser(Stream stream, bool isSMask)
    {
        int key = 11;
        long headerSize;
        long colorsUsed = 0;
        long importantColors = 0;
        long colorSpaceType = 0;
        // Locals for header fields that are only copied into valuesToKeep; the colour endpoints
        // and gammas are filled only for the 108-byte header.
        int redX = 0, redY = 0, redZ = 0;
        int greenX = 0, greenY = 0, greenZ = 0;
        int blueX = 0, blueY = 0, blueZ = 0;
        long gammaRed = 0, gammaGreen = 0, gammaBlue = 0;

        // A soft mask stream is used as it is and has no file header. Other streams are wrapped in
        // a BufferedStream unless they already are one, because the header readers pull one byte
        // at a time.
        if (isSMask)
        {
            this.imageStream = stream;
        }
        else if (!(stream is BufferedStream))
        {
            this.imageStream = new BufferedStream(stream);
        }
        else
        {
            this.imageStream = stream;
        }

        if (!isSMask)
        {
            // The two signature bytes must be 66 and 77. ReadInt masks ReadByte with 255, so an
            // empty stream yields 255 here and also fails the check.
            if (this.ReadInt(this.imageStream) != 66 || this.ReadInt(this.imageStream) != 77)
            {
                throw new Exception(PdfNamedAction.DecodeString("", key));
            }
            // The file header then gives a four-byte total size, kept in ObjectIndex, two ignored
            // 16-bit fields, and the four-byte offset of the pixel data, kept in
            // ObjectCollectionIndex. The run-length readers use the difference of the two when
            // imageSize is zero.
            this.ObjectIndex = this.ReadUnsignedIntLittleEndian(this.imageStream);
            this.ReadShortLittleEndian(this.imageStream);
            this.ReadShortLittleEndian(this.imageStream);
            this.ObjectCollectionIndex = this.ReadUnsignedIntLittleEndian(this.imageStream);
        }

        // The info header's own size selects its layout. A value of 12 means 16-bit width and
        // height and 3-byte palette entries. Any other value means signed 32-bit width and height,
        // followed by the compression and size fields.
        headerSize = this.ReadUnsignedIntLittleEndian(this.imageStream);
        if (headerSize == 12)
        {
            this.width = this.ReadShortLittleEndian(this.imageStream);
            this.height = this.ReadShortLittleEndian(this.imageStream);
        }
        else
        {
            this.width = this.ReadInt32LittleEndian(this.imageStream);
            this.height = this.ReadInt32LittleEndian(this.imageStream);
        }
        // Planes is read to advance the stream and is only recorded; bitCount drives every later
        // branch.
        int planes = this.ReadShortLittleEndian(this.imageStream);
        this.bitCount = this.ReadShortLittleEndian(this.imageStream);
        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = planes;
        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.bitCount;
        // Starting component count; the final value is set at the end of Parser from bitCount.
        this.componentCount = 3;
        // A zero pixel offset, which a soft mask always has, is replaced by the header size. That
        // equality is what makes the palette code below fall back to a default palette length.
        if (this.ObjectCollectionIndex == 0)
        {
            this.ObjectCollectionIndex = headerSize;
        }

        if (headerSize == 12)
        {
            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
            // Core-header bit depths map to imageType 0 to 3; any other depth leaves imageType
            // unchanged.
            if (this.bitCount == 1)
            {
                this.imageType = 0;
            }
            else if (this.bitCount == 4)
            {
                this.imageType = 1;
            }
            else if (this.bitCount == 8)
            {
                this.imageType = 2;
            }
            else if (this.bitCount == 24)
            {
                this.imageType = 3;
            }
            // The palette is the gap between the 14-byte file header plus the info header and the
            // pixel offset, cut to whole 3-byte entries. Example: offset 74 with a 12-byte header
            // gives (74 - 14 - 12) / 3 * 3 = 48 bytes, 16 entries.
            int paletteLength = (int)((this.ObjectCollectionIndex - 14L - headerSize) / 3L) * 3;
            // Without a real offset, the palette size follows the depth: 2, 16 or 256 entries of 3
            // bytes, or none for 24-bit. The pixel offset is then moved past it.
            if (this.ObjectCollectionIndex == headerSize)
            {
                switch (this.imageType)
                {
                    case 0:
                        paletteLength = 6;
                        break;
                    case 1:
                        paletteLength = 48;
                        break;
                    case 2:
                        paletteLength = 768;
                        break;
                    case 3:
                        paletteLength = 0;
                        break;
                }
                this.ObjectCollectionIndex = headerSize + paletteLength;
            }
            this.ReadPalette(paletteLength);
        }
        else
        {
            // Fields shared by the 40-byte and larger headers. colorsUsed later sizes the palette
            // when no offset is known or when compression is 3; importantColors is only recorded.
            this.compression = this.ReadUnsignedIntLittleEndian(this.imageStream);
            this.imageSize = this.ReadUnsignedIntLittleEndian(this.imageStream);
            this.xPixelsPerMeter = this.ReadInt32LittleEndian(this.imageStream);
            this.yPixelsPerMeter = this.ReadInt32LittleEndian(this.imageStream);
            colorsUsed = this.ReadUnsignedIntLittleEndian(this.imageStream);
            importantColors = this.ReadUnsignedIntLittleEndian(this.imageStream);
            // Records a description of the compression for codes 0 to 3; any other code records
            // nothing here.
            switch ((int)this.compression)
            {
                case 0:
                    this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                    break;
                case 1:
                    this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                    break;
                case 2:
                    this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                    break;
                case 3:
                    this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                    break;
            }
            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.xPixelsPerMeter;
            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.yPixelsPerMeter;
            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = colorsUsed;
            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = importantColors;

            // Header sizes 40, 52 and 56 share one path. Compression 0, 1 and 2 are handled
            // together, and 3 reads explicit masks.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)this.compression)
                {
                    case 0:
                    case 1:
                    case 2:
                        {
                            // Depths map to imageType 4 to 9. Compression 1 and 2 are not matched
                            // to a depth here; SaveImageData checks the compression only for the
                            // 4- and 8-bit types.
                            if (this.bitCount == 1)
                            {
                                this.imageType = 4;
                            }
                            else if (this.bitCount == 4)
                            {
                                this.imageType = 5;
                            }
                            else if (this.bitCount == 8)
                            {
                                this.imageType = 6;
                            }
                            else if (this.bitCount == 24)
                            {
                                this.imageType = 7;
                            }
                            else if (this.bitCount == 16)
                            {
                                this.imageType = 8;
                                // Default 16-bit masks give five bits per channel: 31744 covers
                                // bits 10 to 14, 992 bits 5 to 9 and 31 bits 0 to 4.
                                this.redMask = 31744;
                                this.greenMask = 992;
                                this.blueMask = 31;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.redMask;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.greenMask;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.blueMask;
                            }
                            else if (this.bitCount == 32)
                            {
                                this.imageType = 9;
                                // Default 32-bit masks give one byte per channel: 16711680 covers
                                // bits 16 to 23, 65280 bits 8 to 15 and 255 bits 0 to 7.
                                // componentCount becomes 4 only if alphaMask is non-zero.
                                this.redMask = 16711680;
                                this.greenMask = 65280;
                                this.blueMask = 255;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.redMask;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.greenMask;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.blueMask;
                            }
                            // A 52- or 56-byte header carries its own masks, which replace the
                            // defaults at any bit depth.
                            if (headerSize >= 52)
                            {
                                this.redMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                                this.greenMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                                this.blueMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.redMask;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.greenMask;
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.blueMask;
                            }
                            if (headerSize == 56)
                            {
                                this.alphaMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.alphaMask;
                            }
                            // Same gap rule as the core header, but with 4-byte entries. Example:
                            // offset 1078 with a 40-byte header gives (1078 - 14 - 40) / 4 * 4 =
                            // 1024 bytes, 256 entries.
                            int paletteLength = (int)((this.ObjectCollectionIndex - 14L - headerSize) / 4L) * 4;
                            // With no real offset, colorsUsed gives the entry count, or 2, 16 or
                            // 256 entries when it is zero. Direct-colour types get no palette.
                            if (this.ObjectCollectionIndex == headerSize)
                            {
                                switch (this.imageType)
                                {
                                    case 4:
                                        paletteLength = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                                        break;
                                    case 5:
                                        paletteLength = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                                        break;
                                    case 6:
                                        paletteLength = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                                        break;
                                    default:
                                        paletteLength = 0;
                                        break;
                                }
                                this.ObjectCollectionIndex = headerSize + paletteLength;
                            }
                            this.ReadPalette(paletteLength);
                            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                            break;
                        }
                    // The explicit masks directly follow the 40-byte header here, and a 56-byte
                    // header adds the alpha mask after them. Depths other than 16 and 32 leave
                    // imageType unchanged.
                    case 3:
                        if (this.bitCount == 16)
                        {
                            this.imageType = 8;
                        }
                        else if (this.bitCount == 32)
                        {
                            this.imageType = 9;
                        }
                        this.redMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                        this.greenMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                        this.blueMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                        if (headerSize == 56)
                        {
                            this.alphaMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                            this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.alphaMask;
                        }
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.redMask;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.greenMask;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.blueMask;
                        // Under compression 3 the palette is read only when colorsUsed is
                        // non-zero, and its size comes from colorsUsed rather than from the pixel
                        // offset.
                        if (colorsUsed != 0L)
                        {
                            this.ReadPalette((int)colorsUsed * 4);
                        }
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                        break;
                    // Any other compression code with these header sizes is rejected.
                    default:
                        throw new Exception(PdfNamedAction.DecodeString("", key));
                }
            }
            else if (headerSize == 108)
            {
                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                // The 108-byte header adds four masks, a colour space type, nine signed endpoint
                // values and three gamma values, read in that order: 40 + 16 + 4 + 36 + 12 = 108
                // bytes.
                this.redMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                this.greenMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                this.blueMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                this.alphaMask = (int)this.ReadUnsignedIntLittleEndian(this.imageStream);
                colorSpaceType = this.ReadUnsignedIntLittleEndian(this.imageStream);
                redX = this.ReadInt32LittleEndian(this.imageStream);
                redY = this.ReadInt32LittleEndian(this.imageStream);
                redZ = this.ReadInt32LittleEndian(this.imageStream);
                greenX = this.ReadInt32LittleEndian(this.imageStream);
                greenY = this.ReadInt32LittleEndian(this.imageStream);
                greenZ = this.ReadInt32LittleEndian(this.imageStream);
                blueX = this.ReadInt32LittleEndian(this.imageStream);
                blueY = this.ReadInt32LittleEndian(this.imageStream);
                blueZ = this.ReadInt32LittleEndian(this.imageStream);
                gammaRed = this.ReadUnsignedIntLittleEndian(this.imageStream);
                gammaGreen = this.ReadUnsignedIntLittleEndian(this.imageStream);
                gammaBlue = this.ReadUnsignedIntLittleEndian(this.imageStream);

                // Depths map to imageType 10 to 15. For uncompressed 16- and 32-bit images, the
                // masks read from the header are replaced by the default masks.
                if (this.bitCount == 1)
                {
                    this.imageType = 10;
                }
                else if (this.bitCount == 4)
                {
                    this.imageType = 11;
                }
                else if (this.bitCount == 8)
                {
                    this.imageType = 12;
                }
                else if (this.bitCount == 16)
                {
                    this.imageType = 13;
                    if (this.compression == 0L)
                    {
                        this.redMask = 31744;
                        this.greenMask = 992;
                        this.blueMask = 31;
                    }
                }
                else if (this.bitCount == 24)
                {
                    this.imageType = 14;
                }
                else if (this.bitCount == 32)
                {
                    this.imageType = 15;
                    if (this.compression == 0L)
                    {
                        this.redMask = 16711680;
                        this.greenMask = 65280;
                        this.blueMask = 255;
                    }
                }
                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.redMask;
                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.greenMask;
                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.blueMask;
                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.alphaMask;

                // Palette size follows the same gap and default rules as the 40-byte header.
                int paletteLength = (int)((this.ObjectCollectionIndex - 14L - headerSize) / 4L) * 4;
                if (this.ObjectCollectionIndex == headerSize)
                {
                    switch (this.imageType)
                    {
                        case 10:
                            paletteLength = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                            break;
                        case 11:
                            paletteLength = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                            break;
                        case 12:
                            paletteLength = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                            break;
                        default:
                            paletteLength = 0;
                            break;
                    }
                    this.ObjectCollectionIndex = headerSize + paletteLength;
                }
                this.ReadPalette(paletteLength);

                // Colour space types 0 and 2 are recorded and then rejected, and 1 is accepted.
                // Any other value passes with nothing recorded.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = redX;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = redY;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = redZ;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = greenX;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = greenY;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = greenZ;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = blueX;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = blueY;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = blueZ;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = gammaRed;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = gammaGreen;
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = gammaBlue;
                        throw new Exception(PdfNamedAction.DecodeString("", key));
                    case 1:
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                        break;
                    case 2:
                        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                        throw new Exception(PdfNamedAction.DecodeString("", key));
                }
            }
            else
            {
                // Header sizes other than 12, 40, 52, 56 and 108 are recorded and rejected.
                this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = PdfNamedAction.DecodeString("", key);
                throw new Exception(PdfNamedAction.DecodeString("", key));
            }
        }

        // int.MinValue is rejected because Math.Abs cannot negate it and would throw an
        // OverflowException.
        if (this.height == int.MinValue)
        {
            throw new Exception(PdfNamedAction.DecodeString("", key));
        }
        // A negative height means rows are stored top to bottom, while a positive height means the
        // last row comes first. A height of zero also takes the top-down branch and yields no
        // rows.
        if (this.height <= 0)
        {
            this.isBottomUp = false;
            this.height = Math.Abs(this.height);
        }
        else
        {
            this.isBottomUp = true;
        }

        // Stride is the row length in bytes rounded up to a multiple of 4. Example: 10 pixels at
        // 24 bits give (240 + 31) / 32 * 4 = 32 bytes. The products are computed as long, so a
        // huge width or height cannot overflow before the check.
        long stride = ((long)this.width * this.bitCount + 31L) / 32L * 4L;
        long pixelCount = (long)this.width * this.height;
        // requiredSize is the larger of the padded source size and the RGB or index buffer that
        // the readers allocate. The check rejects a negative width and any size above
        // int.MaxValue, so those int-sized arrays can be created.
        long requiredSize = Math.Max(stride * this.height, this.bitCount > 8 ? pixelCount * 3L : (this.compression == 0L ? 0L : pixelCount));
        if (this.width < 0 || requiredSize > int.MaxValue)
        {
            throw new Exception(PdfNamedAction.DecodeString("", key));
        }

        // Components per pixel: one palette index for 1-, 4- and 8-bit images, three for 16- and
        // 24-bit images, and for 32-bit four only when an alpha mask is present.
        if (this.bitCount == 1 || this.bitCount == 4 || this.bitCount == 8)
        {
            this.componentCount = 1;
        }
        else if (this.bitCount == 16)
        {
            this.componentCount = 3;
        }
        else if (this.bitCount == 32)
        {
            this.componentCount = this.alphaMask == 0 ? 3 : 4;
        }
        else
        {
            this.componentCount = 3;
        }
    }

    /// <summary>
    /// Reads exactly length palette bytes from the current position into palette. Zero returns at
    /// once and keeps any earlier palette. A negative length raises IOException; the gap formula
    /// can yield one when the pixel offset points inside the headers. A stream that ends early also
    /// raises IOException.
    /// </summary>
    void ReadPalette(int length)
    {
        int key = 0;
        if (length == 0)
        {
            return;
        }
        if (length < 0)
        {
            throw new IOException(PdfNamedAction.DecodeString("", key));
        }
        MemoryStream paletteData = new MemoryStream();
        // The read buffer is at most 4096 bytes, so a large palette is copied in pieces.
        byte[] chunk = new byte[Math.Min(length, 4096)];
        int offset = 0;
        while (offset < length)
        {
            int count = this.imageStream.Read(chunk, 0, Math.Min(chunk.Length, length - offset));
            if (count <= 0)
            {
                throw new IOException(PdfNamedAction.DecodeString("", key));
            }
            paletteData.Write(chunk, 0, count);
            offset += count;
        }
        this.palette = paletteData.ToArray();
        this.valuesToKeep[PdfNamedAction.DecodeString("", key)] = this.palette;
    }

    /// <summary>
    /// Converts the stored palette into packed RGB triples for the PDF lookup table. Entries are
    /// entrySize bytes long (3 for core headers, 4 otherwise) and stored in blue, green, red order.
    /// Any fourth byte and any partial trailing entry are dropped. Example: entry bytes 10, 20, 30,
    /// 0 become 30, 20, 10. Returns null when no palette was read.
    /// </summary>
    byte[] GetPaletteColors(int entrySize)
    {
        if (this.palette == null)
        {
            return null;
        }
        byte[] colors = new byte[this.palette.Length / entrySize * 3];
        int count = this.palette.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            colors[target + 2] = this.palette[source++];
            colors[target + 1] = this.palette[source++];
            colors[target] = this.palette[source];
        }
        return colors;
    }

    #region override methods
    /// <summary>
    /// Writes the image dictionary entries and pixel data once. The first two entries are fixed
    /// names and the next two are the width and the absolute height. isSaved makes repeat calls
    /// return early, which matters because ReleaseResources at the end disposes the stream
    /// SaveImageData reads.
    /// </summary>
    internal override void Save()
    {
        int key = 14;
        if (this.isSaved)
        {
            return;
        }
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(this.width));
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(this.height));
        this.SaveImageData();
        this.isSaved = true;
        // Compression is switched off after the data has been set, because the writer methods
        // already chose between the raw bytes and the DataCompressor output.
        this.Stream.Compress = false;
        // Drops the source stream, the recorded header values and the palette once the data is in
        // the PDF stream.
        this.ReleaseResources();
    }

    /// <summary>
    /// The index is ignored; this overload behaves exactly like Save().
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }
    #endregion

    /// <summary>
    /// Picks the pixel reader from the imageType set by Parser. Types 0 to 3 are core-header types
    /// with 3-byte palette entries. Types 4 to 9 come from 40- to 56-byte headers and 10 to 15 from
    /// the 108-byte header, all with 4-byte entries. An imageType outside 0 to 15 writes nothing.
    /// </summary>
    void SaveImageData()
    {
        byte[] data;
        switch (this.imageType)
        {
            case 0:
                this.Read1BitImage(3);
                break;
            case 1:
                this.Read4BitImage(3);
                break;
            case 2:
                this.Read8BitImage(3);
                break;
            case 3:
                // The 24-bit reader fills the RGB buffer passed to it, three bytes per pixel.
                data = new byte[this.width * this.height * 3];
                this.Read24BitImage(data);
                break;
            case 4:
                this.Read1BitImage(4);
                break;
            case 5:
                // 4-bit images are read raw for compression 0 and run-length decoded for
                // compression 2; other codes are rejected.
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read4BitImage(4);
                        break;
                    case 2:
                        this.ReadRle4Image();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.DecodeString("萕䑭䱦", 5));
                }
                break;
            case 6:
                // 8-bit images are read raw for compression 0 and run-length decoded for
                // compression 1; other codes are rejected.
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read8BitImage(4);
                        break;
                    case 1:
                        this.ReadRle8Image();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.DecodeString("萕䑭䱦", 5));
                }
                break;
            case 7:
                data = new byte[this.width * this.height * 3];
                this.Read24BitImage(data);
                break;
            case 8:
                // false reads 16-bit pixel values and true reads 32-bit ones.
                this.ReadBitFieldsImage(false);
                break;
            case 9:
                this.ReadBitFieldsImage(true);
                break;
            case 10:
                this.Read1BitImage(4);
                break;
            case 11:
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read4BitImage(4);
                        break;
                    case 2:
                        this.ReadRle4Image();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.DecodeString("萕䑭䱦", 5));
                }
                break;
            case 12:
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read8BitImage(4);
                        break;
                    case 1:
                        this.ReadRle8Image();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.DecodeString("萕䑭䱦", 5));
                }
                break;
            case 13:
                this.ReadBitFieldsImage(false);
                break;
            case 14:
                data = new byte[this.width * this.height * 3];
                this.Read24BitImage(data);
                break;
            case 15:
                this.ReadBitFieldsImage(true);
                break;
        }
    }

    /// <summary>
    /// Writes palette-index data with an indexed colour space, setting the bits-per-component entry
    /// first. DataCompressor output is used only when it is strictly shorter than the raw bytes,
    /// and only then is the extra name entry set. The length entry always matches the bytes stored.
    /// </summary>
    void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        int key = 17;
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(bitsPerComponent));
        byte[] compressed = DataCompressor.Compress(data);
        if (compressed.Length >= data.Length)
        {
            this.Stream.Data = data;
            ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(data.Length));
        }
        else
        {
            this.Stream.Data = compressed;
            ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
            ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(compressed.Length));
        }
        // The colour space array holds two names, the highest palette index and the RGB lookup
        // bytes. Example: a 16-entry palette gives 48 bytes and a highest index of 48 / 3 - 1 =
        // 15.
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
        colorSpace.Add(new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
        byte[] colors = this.GetPaletteColors(paletteEntrySize);
        int length = colors.Length;
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new PdfStringObject(colors));
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), colorSpace);
    }

    /// <summary>
    /// Makes the same raw-or-compressed choice as WriteIndexedImage, for direct-colour data.
    /// colorSpaceKind 1 and 3 each set one colour space name, and any other value sets none. Both
    /// callers here pass 3 with 8 bits per component.
    /// </summary>
    void WriteImageData(int colorSpaceKind, int bitsPerComponent, byte[] data)
    {
        int key = 12;
        ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(bitsPerComponent));
        byte[] compressed = DataCompressor.Compress(data);
        if (compressed.Length >= data.Length)
        {
            this.Stream.Data = data;
            ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(data.Length));
        }
        else
        {
            this.Stream.Data = compressed;
            ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
            ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new PdfNumber(compressed.Length));
        }
        switch (colorSpaceKind)
        {
            case 1:
                ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
                break;
            case 3:
                ((ContentStreamWriter)this.Stream).SetProperty(PdfNamedAction.DecodeString("", key), new EmbeddedFileSpecificationEntry(PdfNamedAction.DecodeString("", key)));
                break;
        }
    }

    /// <summary>
    /// Reads 1-bit rows into a tightly packed buffer and writes it as an indexed image. Each stored
    /// row is ceil(width / 8) bytes, padded to a multiple of 4; example: 20 pixels use 3 bytes plus
    /// 1 padding byte. If the stream ends early, the read loop stops and the rest of the buffer
    /// stays zero.
    /// </summary>
    void Read1BitImage(int paletteEntrySize)
    {
        byte[] data = new byte[(this.width + 7) / 8 * this.height];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(this.width / 8d);
        int remainder = rowBytes % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int size = (rowBytes + padding) * this.height;
        byte[] buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int count = this.imageStream.Read(buffer, read, size - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        // For bottom-up files the last stored row becomes output row 0; either way, the copies
        // drop the padding bytes.
        if (this.isBottomUp)
        {
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        else
        {
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(buffer, row * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        this.WriteIndexedImage(data, 1, paletteEntrySize);
    }

    /// <summary>
    /// Works like the 1-bit reader with two pixels per byte; example: 7 pixels use 4 bytes per row
    /// and need no padding.
    /// </summary>
    void Read4BitImage(int paletteEntrySize)
    {
        byte[] data = new byte[(this.width + 1) / 2 * this.height];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(this.width / 2d);
        int remainder = rowBytes % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int size = (rowBytes + padding) * this.height;
        byte[] buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int count = this.imageStream.Read(buffer, read, size - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (this.isBottomUp)
        {
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        else
        {
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(buffer, row * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        this.WriteIndexedImage(data, 4, paletteEntrySize);
    }

    /// <summary>
    /// 8-bit rows hold one byte per pixel. Padding is the number of bits to the next 32-bit
    /// boundary, turned into bytes. Example: width 5 gives 40 bits and (1 + 1) * 32 - 40 = 24 bits,
    /// so 3 padding bytes and an 8-byte stored row.
    /// </summary>
    void Read8BitImage(int paletteEntrySize)
    {
        byte[] data = new byte[this.width * this.height];
        int padding = 0;
        int bits = this.width * 8;
        if (bits % 32 != 0)
        {
            padding = (bits / 32 + 1) * 32 - bits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int size = (this.width + padding) * this.height;
        byte[] buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int count = this.imageStream.Read(buffer, read, size - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (this.isBottomUp)
        {
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (this.width + padding), data, row * this.width, this.width);
            }
        }
        else
        {
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(buffer, row * (this.width + padding), data, row * this.width, this.width);
            }
        }
        this.WriteIndexedImage(data, 8, paletteEntrySize);
    }

    /// <summary>
    /// Reads 24-bit rows, reorders each pixel from blue, green, red to red, green, blue and writes
    /// the result as direct RGB data. data must hold width * height * 3 bytes.
    /// </summary>
    void Read24BitImage(byte[] data)
    {
        int padding = 0;
        // Example: width 5 gives 120 bits and (3 + 1) * 32 - 120 = 8 bits, so 1 padding byte; size
        // uses the same 16-byte row, (15 + 3) / 4 * 4.
        int bits = this.width * 24;
        if (bits % 32 != 0)
        {
            padding = (bits / 32 + 1) * 32 - bits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int size = (this.width * 3 + 3) / 4 * 4 * this.height;
        byte[] buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int count = this.imageStream.Read(buffer, read, size - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        int target = 0;
        int source;
        if (this.isBottomUp)
        {
            // target works out to (height - 1 - row) * width * 3, so stored row 0 lands in the
            // last output row. source starts at -padding, so adding padding before each row skips
            // nothing before the first row and the previous row's padding after that.
            int last = this.width * this.height * 3 - 1;
            source = -padding;
            for (int row = 0; row < this.height; row++)
            {
                target = last - (row + 1) * this.width * 3 + 1;
                source += padding;
                for (int column = 0; column < this.width; column++)
                {
                    data[target + 2] = buffer[source++];
                    data[target + 1] = buffer[source++];
                    data[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            source = -padding;
            for (int row = 0; row < this.height; row++)
            {
                source += padding;
                for (int column = 0; column < this.width; column++)
                {
                    data[target + 2] = buffer[source++];
                    data[target + 1] = buffer[source++];
                    data[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        this.WriteImageData(3, 8, data);
    }

    /// <summary>
    /// Shifts the mask right by one through DataCompressor.ShiftRight until its lowest bit is set,
    /// giving the largest value the channel can hold. Example: 992 is shifted five times to 31. A
    /// zero mask stays zero after all 32 steps.
    /// </summary>
    int GetShiftedMask(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = DataCompressor.ShiftRight(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts the shifts GetShiftedMask performs, which is the position of the lowest set bit; 992
    /// gives 5 and a zero mask gives 32.
    /// </summary>
    int GetMaskShift(int mask)
    {
        int shift = 0;
        while (shift < 32)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = DataCompressor.ShiftRight(mask, 1);
            shift++;
        }
        return shift;
    }

    /// <summary>
    /// Decodes 16- or 32-bit pixels through the red, green and blue masks into 8-bit RGB, reading
    /// one pixel at a time from the stream. Each field is scaled as value * 256 / levels: a 5-bit
    /// field of 31 becomes 31 * 256 / 32 = 248, and an 8-bit 255 stays 255. Any alpha bits are
    /// ignored, and the output always has three bytes per pixel.
    /// </summary>
    void ReadBitFieldsImage(bool is32Bit)
    {
        int redMax = this.GetShiftedMask(this.redMask);
        int redShift = this.GetMaskShift(this.redMask);
        int redLevels = redMax + 1;
        int greenMax = this.GetShiftedMask(this.greenMask);
        int greenShift = this.GetMaskShift(this.greenMask);
        int greenLevels = greenMax + 1;
        int blueMax = this.GetShiftedMask(this.blueMask);
        int blueShift = this.GetMaskShift(this.blueMask);
        int blueLevels = blueMax + 1;
        byte[] data = new byte[this.width * this.height * 3];
        int padding = 0;
        // Only 16-bit rows can need padding, because 32-bit rows are always whole multiples of 4
        // bytes. Example: width 3 gives 48 bits, so 16 bits, or 2 bytes, are skipped after each
        // row.
        if (!is32Bit)
        {
            int bits = this.width * 16;
            if (bits % 32 != 0)
            {
                padding = (bits / 32 + 1) * 32 - bits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }
        int index = 0;
        int value;
        // Bottom-up files fill the output rows from the last one upward, which is why index is
        // reset at the start of each row.
        if (this.isBottomUp)
        {
            for (int row = this.height - 1; row >= 0; row--)
            {
                index = this.width * 3 * row;
                for (int column = 0; column < this.width; column++)
                {
                    value = is32Bit ? (int)this.ReadUnsignedIntLittleEndian(this.imageStream) : this.ReadShortLittleEndian(this.imageStream);
                    data[index++] = (byte)((DataCompressor.ShiftRight(value, redShift) & redMax) * 256 / redLevels);
                    data[index++] = (byte)((DataCompressor.ShiftRight(value, greenShift) & greenMax) * 256 / greenLevels);
                    data[index++] = (byte)((DataCompressor.ShiftRight(value, blueShift) & blueMax) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++)
                {
                    this.imageStream.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < this.height; row++)
            {
                for (int column = 0; column < this.width; column++)
                {
                    value = is32Bit ? (int)this.ReadUnsignedIntLittleEndian(this.imageStream) : this.ReadShortLittleEndian(this.imageStream);
                    data[index++] = (byte)((DataCompressor.ShiftRight(value, redShift) & redMax) * 256 / redLevels);
                    data[index++] = (byte)((DataCompressor.ShiftRight(value, greenShift) & greenMax) * 256 / greenLevels);
                    data[index++] = (byte)((DataCompressor.ShiftRight(value, blueShift) & blueMax) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++)
                {
                    this.imageStream.ReadByte();
                }
            }
        }
        this.WriteImageData(3, 8, data);
    }

    /// <summary>
    /// Reads up to size bytes in 4096-byte chunks and returns what was read. A short stream gives a
    /// shorter array, and a size of zero or less gives an empty one.
    /// </summary>
    byte[] ReadRunLengthData(int size)
    {
        MemoryStream buffer = new MemoryStream();
        byte[] chunk = new byte[4096];
        while (buffer.Length < size)
        {
            int count = this.imageStream.Read(chunk, 0, (int)Math.Min(chunk.Length, size - buffer.Length));
            if (count <= 0)
            {
                break;
            }
            buffer.Write(chunk, 0, count);
        }
        return buffer.ToArray();
    }

    /// <summary>
    /// The encoded length is the header's imageSize or, when that is zero, the total file size
    /// minus the pixel offset from the file header. The decoded data holds one palette index per
    /// pixel in stored row order. It is flipped for bottom-up files before being written with 8
    /// bits and 4-byte palette entries.
    /// </summary>
    void ReadRle8Image()
    {
        int size = (int)this.imageSize;
        if (size == 0)
        {
            size = (int)(this.ObjectIndex - this.ObjectCollectionIndex);
        }
        byte[] buffer = this.ReadRunLengthData(size);
        byte[] data = this.DecodeRunLength(true, buffer);
        size = this.width * this.height;
        if (this.isBottomUp)
        {
            byte[] flipped = new byte[data.Length];
            int rowLength = this.width;
            for (int row = 0; row < this.height; row++)
            {
                Array.Copy(data, size - (row + 1) * rowLength, flipped, row * rowLength, rowLength);
            }
            data = flipped;
        }
        this.WriteIndexedImage(data, 8, 4);
    }

    /// <summary>
    /// Decodes 4-bit runs to one index per byte, flips bottom-up data by rows, then packs two
    /// indices per byte with the first pixel in the high nibble. Example: a row of 3 pixels a, b, c
    /// becomes the bytes a &lt;&lt; 4 | b and c &lt;&lt; 4.
    /// </summary>
    void ReadRle4Image()
    {
        int size = (int)this.imageSize;
        if (size == 0)
        {
            size = (int)(this.ObjectIndex - this.ObjectCollectionIndex);
        }
        byte[] buffer = this.ReadRunLengthData(size);
        byte[] data = this.DecodeRunLength(false, buffer);
        if (this.isBottomUp)
        {
            byte[] decoded = data;
            data = new byte[this.width * this.height];
            int target = 0;
            for (int row = this.height - 1; row >= 0; row--)
            {
                int source = row * this.width;
                int end = target + this.width;
                while (target != end)
                {
                    data[target++] = decoded[source++];
                }
            }
        }
        // Packed rows are rounded up to whole bytes, so an odd width leaves the low nibble of each
        // row's last byte zero.
        int rowBytes = (this.width + 1) / 2;
        byte[] packed = new byte[rowBytes * this.height];
        int index = 0;
        int offset = 0;
        for (int row = 0; row < this.height; row++)
        {
            for (int column = 0; column < this.width; column++)
            {
                if ((column & 1) == 0)
                {
                    packed[offset + column / 2] = (byte)(data[index++] << 4);
                }
                else
                {
                    packed[offset + column / 2] |= (byte)(data[index++] & 15);
                }
            }
            offset += rowBytes;
        }
        this.WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Decodes 8-bit or 4-bit run-length data into one palette index per byte, placed by row y and
    /// column x. A non-zero first byte starts a run: the next byte repeated, or for 4-bit data its
    /// high and low nibbles alternated. A zero first byte is an escape: 0 ends the row, 1 ends the
    /// data, 2 moves by the two following unsigned bytes, and larger values start a literal run of
    /// that many pixels.
    /// </summary>
    byte[] DecodeRunLength(bool is8Bit, byte[] source)
    {
        byte[] result = new byte[this.width * this.height];
        // Any exception, such as an index past either array on truncated or inconsistent data, is
        // swallowed. The partly filled array is then returned, with pixels not yet set left as
        // index 0.
        try
        {
            int position = 0;
            int x = 0;
            int index = 0;
            int y = 0;
            while (y < this.height && position < source.Length)
            {
                int count = source[position++] & 255;
                if (count == 0)
                {
                    int command = source[position++] & 255;
                    if (command == 1)
                    {
                        break;
                    }
                    switch (command)
                    {
                        case 0:
                            x = 0;
                            y++;
                            // Row starts come from y, not from how many pixels were written, so a
                            // short row leaves its remaining pixels at zero.
                            index = y * this.width;
                            break;
                        case 2:
                            x += source[position++] & 255;
                            y += source[position++] & 255;
                            // Example: at x 3, y 1, the bytes 4 and 2 send the next pixel to
                            // column 7 of row 3.
                            index = y * this.width + x;
                            break;
                        default:
                            if (!is8Bit)
                            {
                                int value = 0;
                                for (int i = 0; i < command; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = source[position++] & 255;
                                    }
                                    result[index++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                                }
                            }
                            else
                            {
                                for (int i = command; i != 0; i--)
                                {
                                    result[index++] = (byte)(source[position++] & 255);
                                }
                            }
                            x += command;
                            // Literal runs are padded to an even byte count. A 4-bit run uses
                            // ceil(command / 2) bytes, which is odd when command mod 4 is 1 or 2;
                            // for example, 5 pixels use 3 bytes. An 8-bit run is padded when its
                            // count is odd.
                            if (!is8Bit)
                            {
                                if ((command & 3) == 1 || (command & 3) == 2)
                                {
                                    position++;
                                }
                            }
                            else if ((command & 1) == 1)
                            {
                                position++;
                            }
                            break;
                    }
                }
                else
                {
                    int value = source[position++] & 255;
                    if (is8Bit)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            result[index++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            result[index++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                }
            }
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// Reads one byte. The mask turns the -1 that ReadByte returns at end of stream into 255, so
    /// reads past the end do not fail but yield 255.
    /// </summary>
    int ReadInt(Stream stream)
    {
        return stream.ReadByte() & 255;
    }

    /// <summary>
    /// Two bytes, low byte first, giving an unsigned value from 0 to 65535.
    /// </summary>
    int ReadUnsignedShort(Stream stream)
    {
        int num = this.ReadInt(stream);
        int num2 = this.ReadInt(stream);
        return (num2 << 8 | num) & 65535;
    }

    int ReadUnsignedShortLittleEndian(Stream stream)
    {
        int num = this.ReadInt(stream);
        int num2 = this.ReadInt(stream);
        return num2 << 8 | num;
    }

    /// <summary>
    /// Delegates to the unsigned reader, so the result is never negative.
    /// </summary>
    int ReadShortLittleEndian(Stream stream)
    {
        return this.ReadUnsignedShort(stream);
    }

    /// <summary>
    /// Four bytes, low byte first. The value is built as an int, so a set top bit makes it negative
    /// before widening; masking with 4294967295 restores the unsigned value. Example: bytes 0, 0,
    /// 0, 128 give 2147483648.
    /// </summary>
    long ReadUnsignedInt(Stream stream)
    {
        int num = this.ReadInt(stream);
        int num2 = this.ReadInt(stream);
        int num3 = this.ReadInt(stream);
        int num4 = this.ReadInt(stream);
        long num5 = (long)(num4 << 24 | num3 << 16 | num2 << 8 | num);
        return num5 & 4294967295L;
    }

    /// <summary>
    /// Same byte order as ReadUnsignedInt but left signed, so widths and heights can be negative.
    /// </summary>
    int ReadInt32(Stream stream)
    {
        int num = this.ReadInt(stream);
        int num2 = this.ReadInt(stream);
        int num3 = this.ReadInt(stream);
        int num4 = this.ReadInt(stream);
        return num4 << 24 | num3 << 16 | num2 << 8 | num;
    }

    long ReadUnsignedIntLittleEndian(Stream stream)
    {
        return this.ReadUnsignedInt(stream);
    }

    int ReadInt32LittleEndian(Stream stream)
    {
        return this.ReadInt32(stream);
    }

    /// <summary>
    /// Disposes imageStream, along with any stream a BufferedStream wraps, and drops the recorded
    /// values and the palette. Save calls this last, and no pixel reader can run afterwards.
    /// </summary>
    void ReleaseResources()
    {
        if (this.imageStream != null)
        {
            this.imageStream.Dispose();
            this.imageStream = null;
        }
        if (this.valuesToKeep != null)
        {
            this.valuesToKeep.Clear();
            this.valuesToKeep = null;
        }
        if (this.palette != null)
        {
            this.palette = null;
        }
    }
}
