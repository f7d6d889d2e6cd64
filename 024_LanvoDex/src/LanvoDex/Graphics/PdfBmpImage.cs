/*
 * Reads a Windows or OS/2 bitmap from a stream and writes its pixels into a PDF image stream. A
 * constructor calls ReadStream, which parses the headers, picks one of the VERSION_* layout codes
 * into _bitmapType, and reads any palette into _imageData, leaving the stream at the pixel data.
 * Save later runs DecodeImage, which uses _bitmapType and _compressionType to choose a Read*
 * method. Each Read* method turns rows into top-down, unpadded data and hands it to
 * WriteIndexedImage or WriteImage. Save must run while _stream is still open, because
 * ReleaseResources disposes it and clears the parsed state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
     public sealed class PdfBmpImage : PdfImage
     {
        #region Constants defining Type of Bitmap
        /// <summary>
        /// Layout codes kept in _bitmapType: the header version (2 for the 12-byte OS/2 header, 3
        /// for 40/52/56-byte headers, 4 for 108-byte headers) combined with bits per pixel.
        /// DecodeImage switches on these values.
        /// </summary>
        const int VERSION_2_1_BIT = 0;
        const int VERSION_2_4_BIT = 1;
        const int VERSION_2_8_BIT = 2;
        const int VERSION_2_24_BIT = 3;
        const int VERSION_3_1_BIT = 4;
        const int VERSION_3_4_BIT = 5;
        const int VERSION_3_8_BIT = 6;
        const int VERSION_3_24_BIT = 7;
        const int VERSION_3_NT_16_BIT = 8;
        const int VERSION_3_NT_32_BIT = 9;
        const int VERSION_4_1_BIT = 10;
        const int VERSION_4_4_BIT = 11;
        const int VERSION_4_8_BIT = 12;
        const int VERSION_4_16_BIT = 13;
        const int VERSION_4_24_BIT = 14;
        const int VERSION_4_32_BIT = 15;
        #endregion

        #region Constants defining Color Space
        /// <summary>
        /// Color space values read from a 108-byte header; ReadStream accepts only LCS_SRGB and
        /// throws for the other two.
        /// </summary>
        const int LCS_CALIBRATED_RGB = 0;
        const int LCS_SRGB = 1;
        const int LCS_CMYK = 2;
        #endregion

        #region Constants defining Type of Compression
        /// <summary>
        /// Compression field values from a 40-byte or larger info header. The RLE codes are decoded
        /// by DecodeRle, and BI_BITFIELDS means explicit channel masks follow the header.
        /// </summary>
        const int BI_RGB = 0;
        const int BI_RLE8 = 1;
        const int BI_RLE4 = 2;
        const int BI_BITFIELDS = 3;
        #endregion

        #region Define private properties

        long _imageLength;
        long[] _physicalResolution;

        string _bitmapCompressionMap;
        /// <summary>
        /// Source of all header, palette and pixel reads. ReadStream wraps it in a BufferedStream
        /// unless it is already one or the image comes from an icon. ReleaseResources disposes it
        /// and sets it to null.
        /// </summary>
        System.IO.Stream _stream;

        /// <summary>
        /// Total file size from the file header, or the size given to the internal constructor for
        /// icons. ReadRle8 and ReadRle4 use it, minus _bitmapOffset, when the header gives an image
        /// size of zero.
        /// </summary>
        long _bitmapFileSize;
        /// <summary>
        /// Offset of the pixel data as stored in the file header, which counts the 14-byte file
        /// header. It is 0 for icons until ReadStream sets it to the info header size. It is only
        /// used to work out the palette size and the RLE data length.
        /// </summary>
        long _bitmapOffset;
        /// <summary>
        /// Compression code read from the info header. It stays 0 (BI_RGB) for OS/2 headers, which
        /// have no such field.
        /// </summary>
        long _compressionType;
        /// <summary>
        /// Image size in bytes from the info header. It can be 0 for uncompressed images, and the
        /// RLE readers then fall back to file size minus offset.
        /// </summary>
        long _imageSize;
        /// <summary>
        /// Holds the raw palette bytes read by ReadPalette, not pixel data. Each entry is 3 bytes
        /// (B, G, R) for OS/2 headers and 4 bytes for later headers. It stays null when no palette
        /// is read.
        /// </summary>
        byte[] _imageData;
        /// <summary>
        /// One of the VERSION_* codes, chosen from header size, bits per pixel and compression. It
        /// is left at 0 (VERSION_2_1_BIT) when no branch matches.
        /// </summary>
        int _bitmapType;
        int _numberOfBands;
        /// <summary>
        /// True when the stored height is positive, meaning rows are stored bottom row first. The
        /// Read* methods then reverse the row order so the output is top-down.
        /// </summary>
        bool _isBottomUp;
        int _bitsPerPixel;
        /// <summary>
        /// Channel bit masks used by Read1632Bit. They come from the header, or from defaults
        /// (5-5-5 for 16 bits, 8-8-8 for 32 bits) for uncompressed images.
        /// </summary>
        int _redMask;
        int _greenMask;
        int _blueMask;
        int _alphaMask;
        long _xPixelsPerMeter;
        long _yPixelsPerMeter;
        int _width;
        int _height;
        /// <summary>
        /// Set by Save so the image data is written into the PDF stream at most once.
        /// </summary>
        bool _isSaved;
        #endregion

        #region Overrides

        public override int Width
        {
            get
            {
                return _width;
            }
        }

        public override int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Reports the converter's fixed resolution rather than the pixels-per-meter values read
        /// from the header.
        /// </summary>
        public override float HorizontalResolution
        {
            get
            {
                return PdfUnitConvertor.HorizontalResolution;
            }
        }

        public override float VerticalResolution
        {
            get
            {
                return PdfUnitConvertor.VerticalResolution;
            }
        }

        /// <summary>
        /// No System.Drawing image is ever built; the pixels are decoded straight into the PDF
        /// stream.
        /// </summary>
        internal override System.Drawing.Image InternalImage
        {
            get
            {
                return null;
            }
        }

        #endregion
        /// <summary>
        /// Collects parsed header values (planes, bit depth, masks, palette bytes and more) under
        /// keys produced by PdfNamedAction.b. ReleaseResources clears it and sets it to null, so it
        /// is null after Save.
        /// </summary>
        public Dictionary<string, object> properties = new Dictionary<string, object>();
        /// <summary>
        /// Used for icon images. The embedded bitmap has no 14-byte file header, so isIco makes
        /// ReadStream skip the 'BM' check and start at the info header. The given size stands in
        /// for the file size.
        /// </summary>
        internal PdfBmpImage(System.IO.Stream s, bool isIco, int size)
        {
            _bitmapFileSize = size;
            _bitmapOffset = 0;
            ReadStream(s, isIco);
        }

        /// <summary>
        /// Reads a complete .bmp file, starting with the 'BM' file header, from the stream's
        /// current position.
        /// </summary>
        public PdfBmpImage(System.IO.Stream s) : this(s, false, 0)
        {
        }
        /// <summary>
        /// Loads the whole file into memory and parses it through the byte-array constructor.
        /// </summary>
        public PdfBmpImage(string filePath):this(File.ReadAllBytes(filePath))
        {
        }

        public PdfBmpImage(byte[] data):this(new MemoryStream(data))
        {
        }
        /// <summary>
        /// Parses everything up to the pixel data. It reads the file header (unless isIco), then
        /// the info header, whose size selects the OS/2, v3 or v4 branch, then any palette. No seek
        /// is made to _bitmapOffset, so the pixel Read* methods start wherever this method stops
        /// reading.
        /// </summary>
        private void ReadStream(System.IO.Stream s, bool isIco)
        {
            int stringId = 12;

            // Icon streams are used as given; other streams get buffering because the parser reads
            // mostly one byte at a time.
            if (isIco)
            {
                _stream = s;
            }
            else if (!(s is BufferedStream))
            {
                _stream = new BufferedStream(s);
            }
            else
            {
                _stream = s;
            }

            #region Parse Header Information of BMP
            if (!isIco)
            {
                //Check if it is a BITMAP
                if (ReadUnsignedByte(_stream) != 'B' || ReadUnsignedByte(_stream) != 'M')
                {
                    throw new Exception(PdfNamedAction.b("", stringId));
                }
                _bitmapFileSize = ReadDWord(_stream);
                // Skips the two reserved 16-bit fields of the file header.
                ReadWord(_stream);
                ReadWord(_stream);
                _bitmapOffset = ReadDWord(_stream);
            }
            #endregion

            #region Parse Info Header
            //Determine Length of Header
            long headerSize = ReadDWord(_stream);

            //Get OS/2 or Win 
            if (headerSize == 12L)
            {
                // A 12-byte OS/2 header stores width and height as unsigned 16-bit values, so the
                // height is never negative here and the image is always treated as bottom-up.
                _width = ReadWord(_stream);
                _height = ReadWord(_stream);
            }
            else
            {
                // Later headers store signed 32-bit dimensions; a negative height marks a top-down
                // image and is handled after parsing.
                _width = ReadLong(_stream);
                _height = ReadLong(_stream);
            }

            //Number of color plane
            int planes = ReadWord(_stream);
            _bitsPerPixel = ReadWord(_stream);
            properties[PdfNamedAction.b("", stringId)] = planes;
            properties[PdfNamedAction.b("", stringId)] = _bitsPerPixel;

            _numberOfBands = 3;
            // An offset of 0 only happens for icons. Setting it to the header size makes the later
            // "_bitmapOffset == headerSize" checks choose the default palette sizes.
            if (_bitmapOffset == 0L)
            {
                _bitmapOffset = headerSize;
            }

            if (headerSize == 12L)
            {
                properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                if (_bitsPerPixel == 1)
                {
                    _bitmapType = VERSION_2_1_BIT;
                }
                else if (_bitsPerPixel == 4)
                {
                    _bitmapType = VERSION_2_4_BIT;
                }
                else if (_bitsPerPixel == 8)
                {
                    _bitmapType = VERSION_2_8_BIT;
                }
                else if (_bitsPerPixel == 24)
                {
                    _bitmapType = VERSION_2_24_BIT;
                }

                // Palette bytes are whatever lies between the headers and the pixel data, rounded
                // down to whole 3-byte entries. Example: offset 14+12+768 = 794 gives
                // (794-14-12)/3*3 = 768 bytes.
                int paletteSize = (int)((_bitmapOffset - 14L - headerSize) / 3L) * 3;
                // With no file header to give an offset, the palette size follows from the bit
                // depth: 2, 16 or 256 entries of 3 bytes each, or none for 24-bit.
                if (_bitmapOffset == headerSize)
                {
                    switch (_bitmapType)
                    {
                        case VERSION_2_1_BIT:
                            paletteSize = 6;
                            break;
                        case VERSION_2_4_BIT:
                            paletteSize = 48;
                            break;
                        case VERSION_2_8_BIT:
                            paletteSize = 768;
                            break;
                        case VERSION_2_24_BIT:
                            paletteSize = 0;
                            break;
                    }
                    _bitmapOffset = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);
            }
            else
            {
                // get Compression Type for Windows v3 and above
                _compressionType = ReadDWord(_stream);
                //Get Size of Image 
                _imageSize = ReadDWord(_stream);
                //Get the Physical Resolution of Image (Pixel Per Meter)
                _xPixelsPerMeter = ReadLong(_stream);
                _yPixelsPerMeter = ReadLong(_stream);
                //Get the number of color map entries that are actually used by the bitmap
                long colorsUsed = ReadDWord(_stream);
                //Get the number of significant colors
                long colorsImportant = ReadDWord(_stream);

                switch ((int)_compressionType)
                {
                    case BI_RGB:
                        properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                        break;
                    case BI_RLE8:
                        properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                        break;
                    case BI_RLE4:
                        properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                        break;
                    case BI_BITFIELDS:
                        properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                        break;
                }
                properties[PdfNamedAction.b("", stringId)] = _xPixelsPerMeter;
                properties[PdfNamedAction.b("", stringId)] = _yPixelsPerMeter;
                properties[PdfNamedAction.b("colorsUsed", stringId)] = colorsUsed;
                properties[PdfNamedAction.b("colorsImportant", stringId)] = colorsImportant;

                // Only these sizes count as v3 headers; 52 and 56 add RGB masks and an alpha mask
                // after the standard 40 bytes.
                if (headerSize == 40L || headerSize == 52L || headerSize == 56L)
                {
                    int paletteSize;
                    switch ((int)_compressionType)
                    {
                        case BI_RGB:
                        case BI_RLE8:
                        case BI_RLE4:
                            // For uncompressed and RLE images, 16-bit and 32-bit depths get
                            // default masks (5-5-5 and 8-8-8). A 52- or 56-byte header then
                            // overrides them below.
                            if (_bitsPerPixel == 1)
                            {
                                _bitmapType = VERSION_3_1_BIT;
                            }
                            else if (_bitsPerPixel == 4)
                            {
                                _bitmapType = VERSION_3_4_BIT;
                            }
                            else if (_bitsPerPixel == 8)
                            {
                                _bitmapType = VERSION_3_8_BIT;
                            }
                            else if (_bitsPerPixel == 24)
                            {
                                _bitmapType = VERSION_3_24_BIT;
                            }
                            else if (_bitsPerPixel == 16)
                            {
                                _bitmapType = VERSION_3_NT_16_BIT;
                                _redMask = 0x7C00;
                                _greenMask = 0x3E0;
                                _blueMask = 0x1F;
                                properties[PdfNamedAction.b("rMask", stringId)] = _redMask;
                                properties[PdfNamedAction.b("gMask", stringId)] = _greenMask;
                                properties[PdfNamedAction.b("bMask", stringId)] = _blueMask;
                            }
                            else if (_bitsPerPixel == 32)
                            {
                                _bitmapType = VERSION_3_NT_32_BIT;
                                _redMask = 0x00FF0000;
                                _greenMask = 0x0000FF00;
                                _blueMask = 0x000000FF;
                                properties[PdfNamedAction.b("rMask", stringId)] = _redMask;
                                properties[PdfNamedAction.b("gMask", stringId)] = _greenMask;
                                properties[PdfNamedAction.b("bMask", stringId)] = _blueMask;
                            }

                            // Extract Color Masks
                            if (headerSize >= 52L)
                            {
                                _redMask = (int)ReadDWord(_stream);
                                _greenMask = (int)ReadDWord(_stream);
                                _blueMask = (int)ReadDWord(_stream);
                                properties[PdfNamedAction.b("rMask", stringId)] = _redMask;
                                properties[PdfNamedAction.b("gMask", stringId)] = _greenMask;
                                properties[PdfNamedAction.b("bMask", stringId)] = _blueMask;
                            }
                            if (headerSize == 56L)
                            {
                                _alphaMask = (int)ReadDWord(_stream);
                                properties[PdfNamedAction.b("aMask", stringId)] = _alphaMask;
                            }

                            // Same rule as the OS/2 branch, but with 4-byte entries. Example: an
                            // 8-bit file with offset 1078 and a 40-byte header gives
                            // (1078-14-40)/4*4 = 1024 bytes, which is 256 entries.
                            paletteSize = (int)((_bitmapOffset - 14L - headerSize) / 4L) * 4;
                            // When no offset is known (icons), the palette holds colorsUsed
                            // entries, or the full 2, 16 or 256 for the depth when colorsUsed is
                            // 0. Other depths read no palette.
                            if (_bitmapOffset == headerSize)
                            {
                                switch (_bitmapType)
                                {
                                    case VERSION_3_1_BIT:
                                        paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                                        break;
                                    case VERSION_3_4_BIT:
                                        paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                                        break;
                                    case VERSION_3_8_BIT:
                                        paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                                        break;
                                    default:
                                        paletteSize = 0;
                                        break;
                                }
                                _bitmapOffset = headerSize + paletteSize;
                            }
                            ReadPalette(paletteSize);
                            properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                            break;

                        case BI_BITFIELDS:
                            // BI_BITFIELDS is only mapped for 16 and 32 bits; the three masks
                            // always follow the 40-byte header here, and an alpha mask follows as
                            // well for 56-byte headers.
                            if (_bitsPerPixel == 16)
                            {
                                _bitmapType = VERSION_3_NT_16_BIT;
                            }
                            else if (_bitsPerPixel == 32)
                            {
                                _bitmapType = VERSION_3_NT_32_BIT;
                            }

                            _redMask = (int)ReadDWord(_stream);
                            _greenMask = (int)ReadDWord(_stream);
                            _blueMask = (int)ReadDWord(_stream);
                            if (headerSize == 56L)
                            {
                                _alphaMask = (int)ReadDWord(_stream);
                                properties[PdfNamedAction.b("aMask", stringId)] = _alphaMask;
                            }
                            properties[PdfNamedAction.b("rMask", stringId)] = _redMask;
                            properties[PdfNamedAction.b("gMask", stringId)] = _greenMask;
                            properties[PdfNamedAction.b("bMask", stringId)] = _blueMask;

                            // A bitfields image reads a palette only when colorsUsed is non-zero,
                            // sized as colorsUsed 4-byte entries.
                            if (colorsUsed != 0L)
                            {
                                paletteSize = (int)colorsUsed * 4;
                                ReadPalette(paletteSize);
                            }
                            properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                            break;

                        default:
                            // Any other compression code in a v3 header stops parsing with an
                            // exception.
                            throw new Exception(PdfNamedAction.b("", stringId));
                    }
                }
                else if (headerSize == 108L)
                {
                    properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);

                    // Extract Color Masks
                    _redMask = (int)ReadDWord(_stream);
                    _greenMask = (int)ReadDWord(_stream);
                    _blueMask = (int)ReadDWord(_stream);
                    _alphaMask = (int)ReadDWord(_stream);
                    long colorSpace = ReadDWord(_stream);
                    int redX = ReadLong(_stream);
                    int redY = ReadLong(_stream);
                    int redZ = ReadLong(_stream);
                    int greenX = ReadLong(_stream);
                    int greenY = ReadLong(_stream);
                    int greenZ = ReadLong(_stream);
                    int blueX = ReadLong(_stream);
                    int blueY = ReadLong(_stream);
                    int blueZ = ReadLong(_stream);
                    long gammaRed = ReadDWord(_stream);
                    long gammaGreen = ReadDWord(_stream);
                    long gammaBlue = ReadDWord(_stream);

                    if (_bitsPerPixel == 1)
                    {
                        _bitmapType = VERSION_4_1_BIT;
                    }
                    else if (_bitsPerPixel == 4)
                    {
                        _bitmapType = VERSION_4_4_BIT;
                    }
                    else if (_bitsPerPixel == 8)
                    {
                        _bitmapType = VERSION_4_8_BIT;
                    }
                    else if (_bitsPerPixel == 16)
                    {
                        _bitmapType = VERSION_4_16_BIT;
                        // The defaults replace the header masks only for uncompressed 16-bit and
                        // 32-bit images; other compression codes keep the masks read above.
                        if ((int)_compressionType == BI_RGB)
                        {
                            _redMask = 0x7C00;
                            _greenMask = 0x3E0;
                            _blueMask = 0x1F;
                        }
                    }
                    else if (_bitsPerPixel == 24)
                    {
                        _bitmapType = VERSION_4_24_BIT;
                    }
                    else if (_bitsPerPixel == 32)
                    {
                        _bitmapType = VERSION_4_32_BIT;
                        if ((int)_compressionType == BI_RGB)
                        {
                            _redMask = 0x00FF0000;
                            _greenMask = 0x0000FF00;
                            _blueMask = 0x000000FF;
                        }
                    }

                    properties[PdfNamedAction.b("rMask", stringId)] = _redMask;
                    properties[PdfNamedAction.b("gMask", stringId)] = _greenMask;
                    properties[PdfNamedAction.b("bMask", stringId)] = _blueMask;
                    properties[PdfNamedAction.b("aMask", stringId)] = _alphaMask;

                    // Palette sizing works as in the v3 branch, using 4-byte entries and
                    // colorsUsed or the depth's default when there is no known offset.
                    int paletteSize = (int)((_bitmapOffset - 14L - headerSize) / 4L) * 4;
                    if (_bitmapOffset == headerSize)
                    {
                        switch (_bitmapType)
                        {
                            case VERSION_4_1_BIT:
                                paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                                break;
                            case VERSION_4_4_BIT:
                                paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                                break;
                            case VERSION_4_8_BIT:
                                paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                                break;
                            default:
                                paletteSize = 0;
                                break;
                        }
                        _bitmapOffset = headerSize + paletteSize;
                    }
                    ReadPalette(paletteSize);

                    // Only sRGB lets parsing go on. Calibrated RGB records its endpoints and
                    // gammas and then throws, and CMYK throws as well. Any other value falls
                    // through without an entry.
                    switch ((int)colorSpace)
                    {
                        case LCS_CALIBRATED_RGB:
                            properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                            properties[PdfNamedAction.b("", stringId)] = redX;
                            properties[PdfNamedAction.b("", stringId)] = redY;
                            properties[PdfNamedAction.b("", stringId)] = redZ;
                            properties[PdfNamedAction.b("", stringId)] = greenX;
                            properties[PdfNamedAction.b("", stringId)] = greenY;
                            properties[PdfNamedAction.b("", stringId)] = greenZ;
                            properties[PdfNamedAction.b("", stringId)] = blueX;
                            properties[PdfNamedAction.b("", stringId)] = blueY;
                            properties[PdfNamedAction.b("", stringId)] = blueZ;
                            properties[PdfNamedAction.b("", stringId)] = gammaRed;
                            properties[PdfNamedAction.b("", stringId)] = gammaGreen;
                            properties[PdfNamedAction.b("", stringId)] = gammaBlue;
                            throw new Exception(PdfNamedAction.b("", stringId));
                        case LCS_SRGB:
                            properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                            break;
                        case LCS_CMYK:
                            properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                            throw new Exception(PdfNamedAction.b("", stringId));
                    }
                }
                else
                {
                    // Header sizes other than 12, 40, 52, 56 and 108 are rejected.
                    properties[PdfNamedAction.b("", stringId)] = PdfNamedAction.b("", stringId);
                    throw new Exception(PdfNamedAction.b("", stringId));
                }
            }

            // Example: a stored height of -100 gives a top-down image with _height 100, while +100
            // gives a bottom-up image.
            if (_height > 0)
            {
                _isBottomUp = true;
            }
            else
            {
                _isBottomUp = false;
                _height = Math.Abs(_height);
            }
            #endregion

            #region Read Color Map
            if (_bitsPerPixel == 1 || _bitsPerPixel == 4 || _bitsPerPixel == 8)
            {
                // Indexed depths (1, 4, 8 bits) have a single band whose values index the palette.
                _numberOfBands = 1;

                int sizeOfPalette;
                if (_bitmapType == VERSION_2_1_BIT || _bitmapType == VERSION_2_4_BIT || _bitmapType == VERSION_2_8_BIT)
                {
                    sizeOfPalette = _imageData.Length / 3;
                    if (sizeOfPalette > 256)
                    {
                        sizeOfPalette = 256;
                    }

                    byte[] red = new byte[sizeOfPalette];
                    byte[] green = new byte[sizeOfPalette];
                    byte[] blue = new byte[sizeOfPalette];
                    for (int i = 0; i < sizeOfPalette; i++)
                    {
                        int off = 3 * i;
                        blue[i] = _imageData[off];
                        green[i] = _imageData[off + 1];
                        red[i] = _imageData[off + 2];
                    }
                }
                else
                {
                    sizeOfPalette = _imageData.Length / 4;
                    if (sizeOfPalette > 256)
                    {
                        sizeOfPalette = 256;
                    }

                    byte[] red = new byte[sizeOfPalette];
                    byte[] green = new byte[sizeOfPalette];
                    byte[] blue = new byte[sizeOfPalette];
                    for (int i = 0; i < sizeOfPalette; i++)
                    {
                        int off = 4 * i;
                        blue[i] = _imageData[off];
                        green[i] = _imageData[off + 1];
                        red[i] = _imageData[off + 2];
                    }
                }
            }
            else if (_bitsPerPixel == 16)
            {
                _numberOfBands = 3;
            }
            else if (_bitsPerPixel == 32)
            {
                // 32-bit images count an alpha band only when the header gave a non-zero alpha
                // mask.
                _numberOfBands = _alphaMask == 0 ? 3 : 4;
            }
            else
            {
                _numberOfBands = 3;
            }
            #endregion
        }

        #region Decoding Compression Format
        /// <summary>
        /// Picks the pixel reader for _bitmapType. The argument to Read1Bit, Read4Bit and Read8Bit
        /// is the palette entry size: 3 for OS/2 bitmaps and 4 otherwise. 4-bit and 8-bit v3/v4
        /// images accept only their own RLE code or BI_RGB and throw on any other.
        /// </summary>
        private void DecodeImage()
        {
            int stringId = 15;
            byte[] bdata = null;
            switch (_bitmapType)
            {
                case VERSION_2_1_BIT:
                    Read1Bit(3);
                    return;
                case VERSION_2_4_BIT:
                    Read4Bit(3);
                    return;
                case VERSION_2_8_BIT:
                    Read8Bit(3);
                    return;
                case VERSION_2_24_BIT:
                    // The buffer holds 3 bytes (R, G, B) per pixel with no row padding; Read24Bit
                    // fills it and writes it out.
                    bdata = new byte[_width * _height * 3];
                    Read24Bit(bdata);
                    return;
                case VERSION_3_1_BIT:
                    Read1Bit(4);
                    return;
                case VERSION_3_4_BIT:
                    switch ((int)_compressionType)
                    {
                        case BI_RGB:
                            Read4Bit(4);
                            return;
                        case BI_RLE4:
                            ReadRle4();
                            return;
                        default:
                            throw new Exception(PdfNamedAction.b("", stringId));
                    }
                case VERSION_3_8_BIT:
                    switch ((int)_compressionType)
                    {
                        case BI_RGB:
                            Read8Bit(4);
                            return;
                        case BI_RLE8:
                            ReadRle8();
                            return;
                        default:
                            throw new Exception(PdfNamedAction.b("", stringId));
                    }
                case VERSION_3_24_BIT:
                    bdata = new byte[_width * _height * 3];
                    Read24Bit(bdata);
                    return;
                case VERSION_3_NT_16_BIT:
                    Read1632Bit(false);
                    return;
                case VERSION_3_NT_32_BIT:
                    Read1632Bit(true);
                    return;
                case VERSION_4_1_BIT:
                    Read1Bit(4);
                    return;
                case VERSION_4_4_BIT:
                    switch ((int)_compressionType)
                    {
                        case BI_RGB:
                            Read4Bit(4);
                            return;
                        case BI_RLE4:
                            ReadRle4();
                            return;
                        default:
                            throw new Exception(PdfNamedAction.b("", stringId));
                    }
                case VERSION_4_8_BIT:
                    switch ((int)_compressionType)
                    {
                        case BI_RGB:
                            Read8Bit(4);
                            return;
                        case BI_RLE8:
                            ReadRle8();
                            return;
                        default:
                            throw new Exception(PdfNamedAction.b("", stringId));
                    }
                case VERSION_4_16_BIT:
                    Read1632Bit(false);
                    return;
                case VERSION_4_24_BIT:
                    bdata = new byte[_width * _height * 3];
                    Read24Bit(bdata);
                    return;
                case VERSION_4_32_BIT:
                    Read1632Bit(true);
                    return;
                // Layout codes without a case write no pixel data.
                default:
                    return;
            }
        }
        #endregion

        #region Writing Data to the PDF Stream
        /// <summary>
        /// Writes indexed pixel data and an indexed color space. The deflate-style output of
        /// JpegMarkerReader.Compress is used only when it is smaller than the raw data, and the
        /// length property is set to match whichever bytes were written.
        /// </summary>
        private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
        {
            int stringId = 0;
            Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(bitsPerComponent));
            byte[] compressed = JpegMarkerReader.Compress(data);
            if (compressed.Length >= data.Length)
            {
                Stream.Write(data);
                Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(data.Length));
            }
            else
            {
                Stream.Write(compressed);
                Stream.SetProperty(PdfNamedAction.b("", stringId), new NameObject(PdfNamedAction.b("", stringId)));
                Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(compressed.Length));
            }

            ArrayObject colorSpace = new ArrayObject();
            colorSpace.Add(new NameObject(PdfNamedAction.b("", stringId)));
            colorSpace.Add(new NameObject(PdfNamedAction.b("", stringId)));
            // The palette is converted to RGB triples, so the highest index placed in the array is
            // the entry count minus 1. Example: 1024 bytes of 4-byte entries give 256 triples (768
            // bytes) and a highest index of 255.
            byte[] palette = ExtractPalette(paletteEntrySize);
            int length = palette.Length;
            colorSpace.Add(new NumberObject(length / 3 - 1));
            colorSpace.Add(new StringObject(palette));
            Stream.SetProperty(PdfNamedAction.b("", stringId), colorSpace);
        }

        /// <summary>
        /// Writes direct-color pixel data, compressed only when that makes it smaller. The color
        /// space name is set for 1 or 3 components, and no color space is set for 2 or any other
        /// count.
        /// </summary>
        private void WriteImage(int components, int bitsPerComponent, byte[] data)
        {
            int stringId = 11;
            Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(bitsPerComponent));
            byte[] compressed = JpegMarkerReader.Compress(data);
            if (compressed.Length >= data.Length)
            {
                Stream.Write(data);
                Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(data.Length));
            }
            else
            {
                Stream.Write(compressed);
                Stream.SetProperty(PdfNamedAction.b("", stringId), new NameObject(PdfNamedAction.b("", stringId)));
                Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(compressed.Length));
            }

            switch (components)
            {
                case 1:
                    Stream.SetProperty(PdfNamedAction.b("", stringId), new NameObject(PdfNamedAction.b("", stringId)));
                    return;
                case 2:
                    break;
                case 3:
                    Stream.SetProperty(PdfNamedAction.b("", stringId), new NameObject(PdfNamedAction.b("", stringId)));
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region Getting Data from buffer
        /// <summary>
        /// Reads exactly sizeOfPalette bytes into _imageData, looping because Stream.Read may
        /// return fewer bytes than asked for. An early end of stream throws an IOException, and a
        /// size of 0 reads nothing and leaves _imageData as it was.
        /// </summary>
        private void ReadPalette(int sizeOfPalette)
        {
            int stringId = 8;
            if (sizeOfPalette == 0)
            {
                return;
            }

            _imageData = new byte[sizeOfPalette];
            int bytesRead = 0;
            while (bytesRead < sizeOfPalette)
            {
                int read = _stream.Read(_imageData, bytesRead, sizeOfPalette - bytesRead);
                if (read <= 0)
                {
                    throw new IOException(PdfNamedAction.b("", stringId));
                }
                bytesRead += read;
            }
            properties[PdfNamedAction.b("", stringId)] = _imageData;
        }

        /// <summary>
        /// Turns the stored B, G, R(, pad) entries into R, G, B triples, dropping the fourth byte
        /// of 4-byte entries. Trailing bytes that do not fill a whole entry are ignored.
        /// </summary>
        private byte[] ExtractPalette(int sizeOfEntry)
        {
            if (_imageData == null)
            {
                return null;
            }

            byte[] palette = new byte[_imageData.Length / sizeOfEntry * 3];
            int entries = _imageData.Length / sizeOfEntry;
            for (int k = 0; k < entries; k++)
            {
                int source = k * sizeOfEntry;
                int destination = k * 3;
                palette[destination + 2] = _imageData[source++];
                palette[destination + 1] = _imageData[source++];
                palette[destination] = _imageData[source];
            }
            return palette;
        }

        /// <summary>
        /// Rows of 1-bit pixels are padded to a multiple of 4 bytes in the file. Example: width 10
        /// needs ceil(10/8) = 2 bytes, remainder 2, so padding is 2 and each stored row is 4 bytes.
        /// Output rows keep 2 bytes each, and bottom-up data is copied from the last stored row
        /// first.
        /// </summary>
        private void Read1Bit(int paletteEntrySize)
        {
            byte[] bdata = new byte[(_width + 7) / 8 * _height];
            int padding = 0;
            int bytesPerScanline = (int)Math.Ceiling(_width / 8d);
            int remainder = bytesPerScanline % 4;
            if (remainder != 0)
            {
                padding = 4 - remainder;
            }

            int imSize = (bytesPerScanline + padding) * _height;
            byte[] values = new byte[imSize];
            int bytesRead = 0;
            // Reading stops quietly at end of stream, leaving the rest of the buffer zero.
            while (bytesRead < imSize)
            {
                int read = _stream.Read(values, bytesRead, imSize - bytesRead);
                if (read <= 0)
                {
                    break;
                }
                bytesRead += read;
            }

            if (!_isBottomUp)
            {
                for (int i = 0; i < _height; i++)
                {
                    Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
                }
            }
            else
            {
                for (int i = 0; i < _height; i++)
                {
                    // Row i of the output comes from the i-th stored row counted from the end,
                    // which turns bottom-up order into top-down.
                    Array.Copy(values, imSize - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
                }
            }
            WriteIndexedImage(bdata, 1, paletteEntrySize);
        }

        /// <summary>
        /// Same row handling as Read1Bit with two pixels per byte. Example: width 5 gives ceil(5/2)
        /// = 3 bytes, padding 1, so each stored row is 4 bytes and each output row is 3.
        /// </summary>
        private void Read4Bit(int paletteEntrySize)
        {
            byte[] bdata = new byte[(_width + 1) / 2 * _height];
            int padding = 0;
            int bytesPerScanline = (int)Math.Ceiling(_width / 2d);
            int remainder = bytesPerScanline % 4;
            if (remainder != 0)
            {
                padding = 4 - remainder;
            }

            int imSize = (bytesPerScanline + padding) * _height;
            byte[] values = new byte[imSize];
            int bytesRead = 0;
            while (bytesRead < imSize)
            {
                int read = _stream.Read(values, bytesRead, imSize - bytesRead);
                if (read <= 0)
                {
                    break;
                }
                bytesRead += read;
            }

            if (!_isBottomUp)
            {
                for (int i = 0; i < _height; i++)
                {
                    Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
                }
            }
            else
            {
                for (int i = 0; i < _height; i++)
                {
                    Array.Copy(values, imSize - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
                }
            }
            WriteIndexedImage(bdata, 4, paletteEntrySize);
        }

        /// <summary>
        /// One byte per pixel. Padding brings each row's bits up to a multiple of 32. Example:
        /// width 5 gives 40 bits, and (40/32+1)*32-40 = 24 bits rounds to 3 bytes, so each stored
        /// row is 8 bytes.
        /// </summary>
        private void Read8Bit(int paletteEntrySize)
        {
            byte[] bdata = new byte[_width * _height];
            int padding = 0;
            int bitsPerScanline = _width * 8;
            if (bitsPerScanline % 32 != 0)
            {
                padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
                padding = (int)Math.Ceiling(padding / 8d);
            }

            int imSize = (_width + padding) * _height;
            byte[] values = new byte[imSize];
            int bytesRead = 0;
            while (bytesRead < imSize)
            {
                int read = _stream.Read(values, bytesRead, imSize - bytesRead);
                if (read <= 0)
                {
                    break;
                }
                bytesRead += read;
            }

            if (!_isBottomUp)
            {
                for (int i = 0; i < _height; i++)
                {
                    Array.Copy(values, i * (_width + padding), bdata, i * _width, _width);
                }
            }
            else
            {
                for (int i = 0; i < _height; i++)
                {
                    Array.Copy(values, imSize - (i + 1) * (_width + padding), bdata, i * _width, _width);
                }
            }
            WriteIndexedImage(bdata, 8, paletteEntrySize);
        }

        /// <summary>
        /// Converts 24-bit B, G, R pixels into R, G, B. Example: width 5 needs 120 bits;
        /// (120/32+1)*32-120 = 8 bits gives 1 padding byte, matching imSize's rounding of 15 row
        /// bytes up to 16.
        /// </summary>
        private void Read24Bit(byte[] bdata)
        {
            int padding = 0;
            int bitsPerScanline = _width * 24;
            if (bitsPerScanline % 32 != 0)
            {
                padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
                padding = (int)Math.Ceiling(padding / 8d);
            }

            int imSize = (_width * 3 + 3) / 4 * 4 * _height;
            byte[] values = new byte[imSize];
            int bytesRead = 0;
            while (bytesRead < imSize)
            {
                int read = _stream.Read(values, bytesRead, imSize - bytesRead);
                if (read <= 0)
                {
                    break;
                }
                bytesRead += read;
            }

            int l = 0;
            int count;
            if (!_isBottomUp)
            {
                // count starts at -padding so that adding padding at the start of each row skips
                // nothing before the first row and skips the pad bytes before every later one.
                count = -padding;
                for (int i = 0; i < _height; i++)
                {
                    count += padding;
                    for (int j = 0; j < _width; j++)
                    {
                        bdata[l + 2] = values[count++];
                        bdata[l + 1] = values[count++];
                        bdata[l] = values[count++];
                        l += 3;
                    }
                }
            }
            else
            {
                int max = _width * _height * 3 - 1;
                count = -padding;
                for (int i = 0; i < _height; i++)
                {
                    // For bottom-up data, stored row i goes to output row (_height-1-i). Example:
                    // height 2, width 5: max is 29, so i = 0 gives l = 29-15+1 = 15, the start of
                    // the second row.
                    l = max - (i + 1) * _width * 3 + 1;
                    count += padding;
                    for (int j = 0; j < _width; j++)
                    {
                        bdata[l + 2] = values[count++];
                        bdata[l + 1] = values[count++];
                        bdata[l] = values[count++];
                        l += 3;
                    }
                }
            }
            WriteImage(3, 8, bdata);
        }

        /// <summary>
        /// Shifts the mask right until its lowest bit is set, giving the channel's maximum value.
        /// Example: 0x7C00 becomes 0x1F. At most 32 shifts are made, and a zero mask stays zero.
        /// </summary>
        private int NormalizeMask(int mask)
        {
            for (int k = 0; k < 32; k++)
            {
                if ((mask & 1) == 1)
                {
                    break;
                }
                mask = JpegMarkerReader.ShiftRightUnsigned(mask, 1);
            }
            return mask;
        }

        /// <summary>
        /// Counts the trailing zero bits of the mask using the same loop as NormalizeMask. Example:
        /// 0x7C00 gives 10 and 0x00FF0000 gives 16. A zero mask gives 32.
        /// </summary>
        private int GetMaskShift(int mask)
        {
            int k;
            for (k = 0; k < 32; k++)
            {
                if ((mask & 1) == 1)
                {
                    break;
                }
                mask = JpegMarkerReader.ShiftRightUnsigned(mask, 1);
            }
            return k;
        }

        /// <summary>
        /// Decodes 16-bit or 32-bit pixels through the channel masks and scales each channel to
        /// 0..255 by value*256/range. Example: the 5-bit red of 0x7C00 has range 32, so a value of
        /// 31 becomes 248, while an 8-bit mask has range 256 and keeps its values unchanged.
        /// </summary>
        private void Read1632Bit(bool isThirtyTwo)
        {
            int redMask = NormalizeMask(_redMask);
            int redShift = GetMaskShift(_redMask);
            int redRange = redMask + 1;
            int greenMask = NormalizeMask(_greenMask);
            int greenShift = GetMaskShift(_greenMask);
            int greenRange = greenMask + 1;
            int blueMask = NormalizeMask(_blueMask);
            int blueShift = GetMaskShift(_blueMask);
            int blueRange = blueMask + 1;
            byte[] bdata = new byte[_width * _height * 3];

            int padding = 0;
            // Only 16-bit rows can need padding, since a 4-byte pixel already fills 32 bits.
            // Example: width 3 gives 48 bits, padded by 16 bits, which is 2 bytes per row.
            if (!isThirtyTwo)
            {
                // width * bitsPerPixel should be divisible by 32
                int bitsPerScanline = _width * 16;
                if (bitsPerScanline % 32 != 0)
                {
                    padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
                    padding = (int)Math.Ceiling(padding / 8d);
                }
            }

            int index = 0;
            int value;
            if (!_isBottomUp)
            {
                for (int y = 0; y < _height; y++)
                {
                    for (int x = 0; x < _width; x++)
                    {
                        // Each pixel is read as a little-endian word or double word straight from
                        // the stream, one pixel at a time.
                        value = isThirtyTwo ? (int)ReadDWord(_stream) : ReadWord(_stream);
                        bdata[index++] = (byte)((JpegMarkerReader.ShiftRightUnsigned(value, redShift) & redMask) * 256 / redRange);
                        bdata[index++] = (byte)((JpegMarkerReader.ShiftRightUnsigned(value, greenShift) & greenMask) * 256 / greenRange);
                        bdata[index++] = (byte)((JpegMarkerReader.ShiftRightUnsigned(value, blueShift) & blueMask) * 256 / blueRange);
                    }
                    for (int m = 0; m < padding; m++)
                    {
                        _stream.ReadByte();
                    }
                }
            }
            else
            {
                // Bottom-up data is read from the first stored row into the last output row,
                // setting index to the start of each output row.
                for (int y = _height - 1; y >= 0; y--)
                {
                    index = _width * 3 * y;
                    for (int x = 0; x < _width; x++)
                    {
                        value = isThirtyTwo ? (int)ReadDWord(_stream) : ReadWord(_stream);
                        bdata[index++] = (byte)((JpegMarkerReader.ShiftRightUnsigned(value, redShift) & redMask) * 256 / redRange);
                        bdata[index++] = (byte)((JpegMarkerReader.ShiftRightUnsigned(value, greenShift) & greenMask) * 256 / greenRange);
                        bdata[index++] = (byte)((JpegMarkerReader.ShiftRightUnsigned(value, blueShift) & blueMask) * 256 / blueRange);
                    }
                    for (int m = 0; m < padding; m++)
                    {
                        _stream.ReadByte();
                    }
                }
            }
            WriteImage(3, 8, bdata);
        }

        /// <summary>
        /// Reads the whole RLE8 block, expands it to one byte per pixel, flips the rows if needed
        /// and writes it as an 8-bit indexed image with 4-byte palette entries.
        /// </summary>
        private void ReadRle8()
        {
            int imSize = (int)_imageSize;
            if (imSize == 0)
            {
                // With no image size in the header, the compressed length is taken as everything
                // from the pixel offset to the end of the file.
                imSize = (int)(_bitmapFileSize - _bitmapOffset);
            }

            byte[] values = new byte[imSize];
            int bytesRead = 0;
            while (bytesRead < imSize)
            {
                int read = _stream.Read(values, bytesRead, imSize - bytesRead);
                if (read <= 0)
                {
                    break;
                }
                bytesRead += read;
            }

            // Since data is compressed, decompress it
            byte[] val = DecodeRle(true, values);

            // Uncompressed data does not have any padding
            imSize = _width * _height;

            if (_isBottomUp)
            {
                // Convert the bottom up image to a top down format by copying
                // one scanline from the bottom to the top at a time.
                byte[] temp = new byte[val.Length];
                int bytesPerScanline = _width;
                for (int i = 0; i < _height; i++)
                {
                    Array.Copy(val, imSize - (i + 1) * bytesPerScanline, temp, i * bytesPerScanline, bytesPerScanline);
                }
                val = temp;
            }
            WriteIndexedImage(val, 8, 4);
        }

        /// <summary>
        /// Expands RLE4 data to one nibble value per byte, flips the rows if the image is
        /// bottom-up, then packs two pixels per byte, high nibble first. Example: width 3 gives a
        /// stride of 2 bytes, the second byte holding one pixel in its high nibble.
        /// </summary>
        private void ReadRle4()
        {
            int imSize = (int)_imageSize;
            if (imSize == 0)
            {
                imSize = (int)(_bitmapFileSize - _bitmapOffset);
            }

            byte[] values = new byte[imSize];
            int bytesRead = 0;
            while (bytesRead < imSize)
            {
                int read = _stream.Read(values, bytesRead, imSize - bytesRead);
                if (read <= 0)
                {
                    break;
                }
                bytesRead += read;
            }

            // Decompress the RLE4 compressed data.
            byte[] val = DecodeRle(false, values);

            // Invert it as it is bottom up format.
            if (_isBottomUp)
            {
                byte[] inverted = val;
                val = new byte[_width * _height];
                int l = 0;
                // Output line l is filled from source row (_height-1) downwards, so the first
                // output row is the last decoded row.
                for (int i = _height - 1; i >= 0; i--)
                {
                    int index = i * _width;
                    int lineEnd = l + _width;
                    while (l != lineEnd)
                    {
                        val[l++] = inverted[index++];
                    }
                }
            }

            int stride = (_width + 1) / 2;
            byte[] bdata = new byte[stride * _height];
            int ptr = 0;
            int sh = 0;
            for (int h = 0; h < _height; h++)
            {
                for (int w = 0; w < _width; w++)
                {
                    // Even columns start a new byte with the pixel in the high nibble, and odd
                    // columns OR their pixel into the low nibble.
                    if ((w & 1) == 0)
                    {
                        bdata[sh + w / 2] = (byte)(val[ptr++] << 4);
                    }
                    else
                    {
                        bdata[sh + w / 2] |= (byte)(val[ptr++] & 0x0f);
                    }
                }
                sh += stride;
            }
            WriteIndexedImage(bdata, 4, 4);
        }

        /// <summary>
        /// Expands RLE8 (is8) or RLE4 data into one byte per pixel, _width*_height in all, with q
        /// as the write position. A zero count starts an escape: 0 ends the line, 1 ends the
        /// bitmap, 2 moves by a delta, and larger values start an absolute run. Any exception ends
        /// decoding and returns the pixels written so far.
        /// </summary>
        private byte[] DecodeRle(bool is8, byte[] values)
        {
            byte[] val = new byte[_width * _height];
            try
            {
                int ptr = 0;
                int x = 0;
                int q = 0;
                // Decoding stops at end of bitmap, once y reaches the image height, or when the
                // input runs out.
                for (int y = 0; y < _height && ptr < values.Length;)
                {
                    int count = values[ptr++] & 0xff;
                    if (count != 0)
                    {
                        // encoded mode
                        int bt = values[ptr++] & 0xff;
                        if (is8)
                        {
                            for (int i = count; i != 0; i--)
                            {
                                val[q++] = (byte)bt;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                // In RLE4 encoded mode, the pixels alternate between the high and
                                // low nibble of the one data byte, starting with the high nibble.
                                val[q++] = (byte)((i & 1) == 1 ? (bt & 0x0f) : ((bt >> 4) & 0x0f));
                            }
                        }
                        x += count;
                    }
                    else
                    {
                        // escape mode
                        count = values[ptr++] & 0xff;
                        if (count == 1)
                        {
                            break;
                        }
                        switch (count)
                        {
                            case 0:
                                x = 0;
                                y++;
                                // End of line moves output to the start of the next row, whatever
                                // x had reached.
                                q = y * _width;
                                break;
                            case 2:
                                // delta mode
                                x += values[ptr++] & 0xff;
                                y += values[ptr++] & 0xff;
                                // Delta mode reads right and down offsets and moves the write
                                // position to (x, y) within the row-major buffer.
                                q = y * _width + x;
                                break;
                            default:
                                // absolute mode
                                if (is8)
                                {
                                    for (int i = count; i != 0; i--)
                                    {
                                        val[q++] = (byte)(values[ptr++] & 0xff);
                                    }
                                }
                                else
                                {
                                    int bt = 0;
                                    for (int i = 0; i < count; i++)
                                    {
                                        if ((i & 1) == 0)
                                        {
                                            bt = values[ptr++] & 0xff;
                                        }
                                        // RLE4 absolute mode packs two pixels per byte, so a new
                                        // source byte is fetched on even pixel indexes.
                                        val[q++] = (byte)((i & 1) == 1 ? (bt & 0x0f) : ((bt >> 4) & 0x0f));
                                    }
                                }
                                x += count;
                                // read pad byte
                                if (is8)
                                {
                                    // Absolute runs are padded to a 16-bit boundary. An 8-bit run
                                    // of odd length is followed by one pad byte.
                                    if ((count & 1) == 1)
                                    {
                                        ptr++;
                                    }
                                }
                                else
                                {
                                    // A 4-bit run of count pixels uses (count+1)/2 bytes, and a
                                    // pad follows when that is odd. Example: count 5 uses 3 bytes
                                    // (5&3 = 1), so a pad is skipped, while count 3 uses 2 bytes
                                    // and has none.
                                    if ((count & 3) == 1 || (count & 3) == 2)
                                    {
                                        ptr++;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
            return val;
        }
        #endregion

        #region Reading Primitive Values
        private int ReadUnsignedByte(System.IO.Stream stream)
        {
            // Stream.ReadByte returns -1 at end of stream, and masking turns that into 0xFF.
            return stream.ReadByte() & 0xff;
        }

        /// <summary>
        /// All multi-byte values are little-endian: the first byte read is the low byte.
        /// </summary>
        private int ReadUnsignedShort(System.IO.Stream stream)
        {
            int b1 = ReadUnsignedByte(stream);
            int b2 = ReadUnsignedByte(stream);
            return ((b2 << 8) | b1) & 0xffff;
        }

        private int ReadShort(System.IO.Stream stream)
        {
            int b1 = ReadUnsignedByte(stream);
            int b2 = ReadUnsignedByte(stream);
            return (b2 << 8) | b1;
        }

        private int ReadWord(System.IO.Stream stream)
        {
            return ReadUnsignedShort(stream);
        }

        private long ReadUnsignedInt(System.IO.Stream stream)
        {
            int b1 = ReadUnsignedByte(stream);
            int b2 = ReadUnsignedByte(stream);
            int b3 = ReadUnsignedByte(stream);
            int b4 = ReadUnsignedByte(stream);
            // The shifts are done in int, so a high byte of 0x80 or more gives a negative value
            // that is sign-extended to long. Masking with 0xffffffffL restores the unsigned value,
            // for example bytes FF FF FF FF giving 4294967295.
            long l = (b4 << 24) | (b3 << 16) | (b2 << 8) | b1;
            return l & 0xffffffffL;
        }

        private int ReadInt(System.IO.Stream stream)
        {
            int b1 = ReadUnsignedByte(stream);
            int b2 = ReadUnsignedByte(stream);
            int b3 = ReadUnsignedByte(stream);
            int b4 = ReadUnsignedByte(stream);
            return (b4 << 24) | (b3 << 16) | (b2 << 8) | b1;
        }

        /// <summary>
        /// DWORD fields are unsigned 32-bit values returned as long; callers cast to int for masks.
        /// </summary>
        private long ReadDWord(System.IO.Stream stream)
        {
            return ReadUnsignedInt(stream);
        }

        /// <summary>
        /// LONG fields are signed 32-bit values, which is how a negative height for top-down images
        /// is read.
        /// </summary>
        private int ReadLong(System.IO.Stream stream)
        {
            return ReadInt(stream);
        }
        #endregion

        /// <summary>
        /// Sets four header entries on the PDF stream, including width and height, then decodes and
        /// writes the pixel data. Marking the image saved before ReleaseResources matters, because
        /// the source stream is disposed and a second call must return without reading it again.
        /// </summary>
        internal override void Save()
        {
            int stringId = 1;
            if (_isSaved)
            {
                return;
            }

            Stream.SetProperty(PdfNamedAction.b("", stringId), new NameObject(PdfNamedAction.b("", stringId)));
            Stream.SetProperty(PdfNamedAction.b("", stringId), new NameObject(PdfNamedAction.b("", stringId)));
            Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(_width));
            Stream.SetProperty(PdfNamedAction.b("", stringId), new NumberObject(_height));
            DecodeImage();
            _isSaved = true;
            Stream.SetCompress(false);
            ReleaseResources();
        }

        /// <summary>
        /// The quality argument is ignored; bitmap data is written the same way as Save().
        /// </summary>
        internal override void Save(int compressionQuality)
        {
            Save();
        }

        /// <summary>
        /// Disposes the source stream and drops the palette and property data. After this,
        /// properties is null and no further decoding is possible.
        /// </summary>
        private void ReleaseResources()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
            if (properties != null)
            {
                properties.Clear();
                properties = null;
            }
            if (_imageData != null)
            {
                _imageData = null;
            }
        }
    }
}
