/*
 * Parses a BMP-format bitmap and writes its pixels into a PDF image stream; the input either
 * starts with the two bytes 'B','M' or, when noHeader is set, with the info header alone. The
 * constructors route every input into one stream, and Load reads the header fields, palette and
 * channel masks into private fields and the pff dictionary, choosing a format code pex from the
 * header size and bit depth. No pixels are read until Save, which writes the width and height
 * entries, lets ReadImage dispatch on pex and peu to one row reader, and then calls Close. Each
 * row reader handles 4-byte row padding and bottom-up row order, turns BGR order into RGB where
 * needed, and ends in WriteIndexedImage or WriteImageData, which store whichever is shorter: the
 * raw bytes or the BitUtil.allo result. Save does its work only once, and Close then drops the
 * stream, the dictionary and the palette.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Represents an image that is used in a PDF file.
/// </summary>
internal sealed partial class PngImage : PdfImage
{
    #region Properties
    /// <summary>
    /// Gets the pixel width.
    /// </summary>
    /// <returns>The pixel width.</returns>
    public override int Width
    {
        get
        {
            return pfi;
        }
    }

    /// <summary>
    /// Gets the pixel height.
    /// </summary>
    /// <returns>The height in pixels.</returns>
    public override int Height
    {
        get
        {
            return pfj;
        }
    }

    public override float PointWidth
    {
        get
        {
            return PdfUnitConvertor.cnw;
        }
    }

    public override float PointHeight
    {
        get
        {
            return PdfUnitConvertor.cny;
        }
    }

    /// <summary>
    /// Gets the GDI image, that is associated with this PDF image.
    /// </summary>
    internal override System.Drawing.Image ToSystemImage
    {
        // Always null, so no System.Drawing image is ever built from this data.
        get { return null; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// pet starts at 0 so that Load can tell a headerless input, whose data offset is never read,
    /// from one with a file header. Load runs at once, so all header fields are set before the
    /// constructor returns.
    /// </summary>
    internal PngImage(Stream stream, bool noHeader, int compressionLevel)
    {
        pff = new Dictionary<string, object>();
        pes = compressionLevel;
        pet = 0L;
        Load(stream, noHeader);
    }
    /// <summary>
    /// Passes the stream through MemoryStreamHelper.pkm and always expects the 'B','M' file header.
    /// </summary>
    public PngImage(Stream stream)
        : this((Stream)MemoryStreamHelper.pkm(stream), false, 0)
    {
    }
    /// <summary>
    /// Reads the whole file into memory, so the file is not held open after construction.
    /// </summary>
    public PngImage(string fileName)
        : this(File.ReadAllBytes(fileName))
    {
    }
    public PngImage(byte[] imageStream)
        : this(new MemoryStream(imageStream))
    {
    }
    #endregion

    #region Load image
    /// <summary>
    /// Reads the headers and the palette of a BMP.
    /// </summary>
    private void Load(Stream stream, bool noHeader)
    {
        // The stream is wrapped in a BufferedStream only when a file header is expected and the
        // stream is not already buffered; the many single-byte reads below then come from the
        // buffer.
        int stringKey = 7;
        if (noHeader || stream is BufferedStream)
        {
            per = stream;
        }
        else
        {
            per = new BufferedStream(stream);
        }

        #region read Bitmap file header
        // The file header is 14 bytes: 2 signature, 4 size, 2 and 2 unused, 4 data offset. That 14
        // is why the palette formulas below subtract 14.
        if (!noHeader)
        {
            //	2	file type
            if (ReadByte(per) != 'B' || ReadByte(per) != 'M')
            {
                throw new Exception(PdfNamedAction.b("", stringKey));
            }
            //	4	file size in bytes
            pes = ReadLongInt(per);
            //	2	0 not used
            ReadWord(per);
            //	2	0 not used
            ReadWord(per);
            //	4	byte position of the data within the file
            pet = ReadLongInt(per);
        }
        #endregion

        #region read Bitmap header
        //	4	header size
        long headerSize = ReadLongInt(per);
        // A 12-byte header stores width and height as unsigned 16-bit words. Larger headers store
        // them as signed 32-bit values, so a negative height can appear only there.
        if (headerSize == 12)
        {
            pfi = ReadWord(per);
            pfj = ReadWord(per);
        }
        else
        {
            pfi = ReadSmallInt(per);
            pfj = ReadSmallInt(per);
        }
        //	2	number of planes
        int planes = ReadWord(per);
        //	2	bpp 1,4,8,16,24,32
        pfa = ReadWord(per);
        pff[PdfNamedAction.b("", stringKey)] = planes;
        pff[PdfNamedAction.b("", stringKey)] = pfa;
        pey = 3;
        // Without a file header the data offset is unknown, so it is set equal to the header size;
        // the equality checks below use this to fall back to default palette sizes.
        if (pet == 0L)
        {
            pet = headerSize;
        }

        // Header size 12 gives format codes 0 to 3 for 1, 4, 8 and 24 bpp, each with 3-byte
        // palette entries. Any other bpp leaves pex at its previous value.
        if (headerSize == 12)
        {
            pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
            if (pfa == 1)
            {
                pex = 0;
            }
            else if (pfa == 4)
            {
                pex = 1;
            }
            else if (pfa == 8)
            {
                pex = 2;
            }
            else if (pfa == 24)
            {
                pex = 3;
            }
            // The palette fills the gap between the headers and the pixel data, rounded down to
            // whole 3-byte entries; for example, an offset of 38 with header size 12 gives
            // (38-14-12)/3*3 = 12 bytes, which is four entries.
            int paletteSize = (int)((pet - 14L - headerSize) / 3L) * 3;
            // With no file header the formula above would go negative, so full default palettes
            // are used instead: 2, 16 or 256 entries of 3 bytes, or none for 24 bpp. The data
            // offset is then advanced past that palette.
            if (pet == headerSize)
            {
                switch (pex)
                {
                    case 0:
                        paletteSize = 6;
                        break;
                    case 1:
                        paletteSize = 48;
                        break;
                    case 2:
                        paletteSize = 768;
                        break;
                    case 3:
                        paletteSize = 0;
                        break;
                }
                pet = headerSize + paletteSize;
            }
            ReadPalette(paletteSize);
        }
        else
        {
            //  4	compression method
            peu = ReadLongInt(per);
            //	4	bitmap size in bytes
            pev = ReadLongInt(per);
            //	4	horz resolution in pixels / meter
            pfg = ReadSmallInt(per);
            //	4	vert resolution in pixels / meter
            pfh = ReadSmallInt(per);
            //	4	number of colors in image, or zero
            long colorsUsed = ReadLongInt(per);
            //	4	number of important colors, or zero
            long colorsImportant = ReadLongInt(per);
            // Compression values 0 to 3 record one entry; others record nothing here and are
            // rejected below if the header size is 40, 52 or 56.
            switch ((int)peu)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                    break;
            }
            pff[PdfNamedAction.b("", stringKey)] = pfg;
            pff[PdfNamedAction.b("", stringKey)] = pfh;
            pff[PdfNamedAction.b("", stringKey)] = colorsUsed;
            pff[PdfNamedAction.b("", stringKey)] = colorsImportant;

            // Header sizes 40, 52 and 56 share this path. 52 and 56 add three and four 32-bit mask
            // words after the 40-byte part, and those words override the defaults set for 16 and
            // 32 bpp.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                int paletteSize;
                switch ((int)peu)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (pfa == 1)
                        {
                            pex = 4;
                        }
                        else if (pfa == 4)
                        {
                            pex = 5;
                        }
                        else if (pfa == 8)
                        {
                            pex = 6;
                        }
                        else if (pfa == 24)
                        {
                            pex = 7;
                        }
                        else if (pfa == 16)
                        {
                            pex = 8;
                            // Default masks in hex are 0x7C00, 0x03E0 and 0x001F, five bits per
                            // channel. The 32-bit defaults are 0xFF0000, 0xFF00 and 0xFF, one byte
                            // per channel.
                            pfb = 31744;
                            pfc = 992;
                            pfd = 31;
                            pff[PdfNamedAction.b("", stringKey)] = pfb;
                            pff[PdfNamedAction.b("", stringKey)] = pfc;
                            pff[PdfNamedAction.b("", stringKey)] = pfd;
                        }
                        else if (pfa == 32)
                        {
                            pex = 9;
                            pfb = 16711680;
                            pfc = 65280;
                            pfd = 255;
                            pff[PdfNamedAction.b("", stringKey)] = pfb;
                            pff[PdfNamedAction.b("", stringKey)] = pfc;
                            pff[PdfNamedAction.b("", stringKey)] = pfd;
                        }
                        if (headerSize >= 52)
                        {
                            pfb = (int)ReadLongInt(per);
                            pfc = (int)ReadLongInt(per);
                            pfd = (int)ReadLongInt(per);
                            pff[PdfNamedAction.b("", stringKey)] = pfb;
                            pff[PdfNamedAction.b("", stringKey)] = pfc;
                            pff[PdfNamedAction.b("", stringKey)] = pfd;
                        }
                        if (headerSize == 56)
                        {
                            pfe = (int)ReadLongInt(per);
                            pff[PdfNamedAction.b("", stringKey)] = pfe;
                        }
                        // The same gap rule as above, but with 4-byte entries; for example, a data
                        // offset of 1078 with header size 40 gives (1078-14-40)/4*4 = 1024 bytes,
                        // which is 256 entries.
                        paletteSize = (int)((pet - 14L - headerSize) / 4L) * 4;
                        // A zero colour count falls back to the full palette for the depth, so a
                        // headerless 8 bpp image with no colour count reads 256*4 = 1024 bytes and
                        // sets the data offset to 40+1024.
                        if (pet == headerSize)
                        {
                            switch (pex)
                            {
                                case 4:
                                    paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                                    break;
                                case 5:
                                    paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                                    break;
                                case 6:
                                    paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                                    break;
                                default:
                                    paletteSize = 0;
                                    break;
                            }
                            pet = headerSize + paletteSize;
                        }
                        ReadPalette(paletteSize);
                        pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        break;
                    // Compression 3 always reads three mask words after the 40-byte header,
                    // whatever the header size, and reads a palette only when the colour count is
                    // nonzero.
                    case 3:
                        if (pfa == 16)
                        {
                            pex = 8;
                        }
                        else if (pfa == 32)
                        {
                            pex = 9;
                        }
                        pfb = (int)ReadLongInt(per);
                        pfc = (int)ReadLongInt(per);
                        pfd = (int)ReadLongInt(per);
                        if (headerSize == 56)
                        {
                            pfe = (int)ReadLongInt(per);
                            pff[PdfNamedAction.b("", stringKey)] = pfe;
                        }
                        pff[PdfNamedAction.b("", stringKey)] = pfb;
                        pff[PdfNamedAction.b("", stringKey)] = pfc;
                        pff[PdfNamedAction.b("", stringKey)] = pfd;
                        if (colorsUsed != 0L)
                        {
                            paletteSize = (int)colorsUsed * 4;
                            ReadPalette(paletteSize);
                        }
                        pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            }
            else if (headerSize == 108)
            {
                // A 108-byte header always carries four masks, a colour space type, nine 32-bit
                // endpoint values and three gamma values, read in that order to keep the stream
                // aligned with the palette that follows.
                pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                pfb = (int)ReadLongInt(per);
                pfc = (int)ReadLongInt(per);
                pfd = (int)ReadLongInt(per);
                pfe = (int)ReadLongInt(per);
                long colorSpaceType = ReadLongInt(per);
                int redX = ReadSmallInt(per);
                int redY = ReadSmallInt(per);
                int redZ = ReadSmallInt(per);
                int greenX = ReadSmallInt(per);
                int greenY = ReadSmallInt(per);
                int greenZ = ReadSmallInt(per);
                int blueX = ReadSmallInt(per);
                int blueY = ReadSmallInt(per);
                int blueZ = ReadSmallInt(per);
                long gammaRed = ReadLongInt(per);
                long gammaGreen = ReadLongInt(per);
                long gammaBlue = ReadLongInt(per);
                // Format codes 10 to 15 cover 1, 4, 8, 16, 24 and 32 bpp. The 16 and 32 bpp masks
                // are reset to their defaults only when compression is 0, so masks read with
                // compression 3 are kept.
                if (pfa == 1)
                {
                    pex = 10;
                }
                else if (pfa == 4)
                {
                    pex = 11;
                }
                else if (pfa == 8)
                {
                    pex = 12;
                }
                else if (pfa == 16)
                {
                    pex = 13;
                    if ((int)peu == 0)
                    {
                        pfb = 31744;
                        pfc = 992;
                        pfd = 31;
                    }
                }
                else if (pfa == 24)
                {
                    pex = 14;
                }
                else if (pfa == 32)
                {
                    pex = 15;
                    if ((int)peu == 0)
                    {
                        pfb = 16711680;
                        pfc = 65280;
                        pfd = 255;
                    }
                }
                pff[PdfNamedAction.b("", stringKey)] = pfb;
                pff[PdfNamedAction.b("", stringKey)] = pfc;
                pff[PdfNamedAction.b("", stringKey)] = pfd;
                pff[PdfNamedAction.b("", stringKey)] = pfe;
                // The palette size follows the same rules as the 40-byte path, with codes 10 to 12
                // taking the indexed defaults.
                int paletteSize = (int)((pet - 14L - headerSize) / 4L) * 4;
                if (pet == headerSize)
                {
                    switch (pex)
                    {
                        case 10:
                            paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                            break;
                        case 11:
                            paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                            break;
                        case 12:
                            paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                            break;
                        default:
                            paletteSize = 0;
                            break;
                    }
                    pet = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);
                // Colour space type 1 continues loading. Types 0 and 2 record their values and
                // then throw, and any other type continues without recording anything.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        pff[PdfNamedAction.b("", stringKey)] = redX;
                        pff[PdfNamedAction.b("", stringKey)] = redY;
                        pff[PdfNamedAction.b("", stringKey)] = redZ;
                        pff[PdfNamedAction.b("", stringKey)] = greenX;
                        pff[PdfNamedAction.b("", stringKey)] = greenY;
                        pff[PdfNamedAction.b("", stringKey)] = greenZ;
                        pff[PdfNamedAction.b("", stringKey)] = blueX;
                        pff[PdfNamedAction.b("", stringKey)] = blueY;
                        pff[PdfNamedAction.b("", stringKey)] = blueZ;
                        pff[PdfNamedAction.b("", stringKey)] = gammaRed;
                        pff[PdfNamedAction.b("", stringKey)] = gammaGreen;
                        pff[PdfNamedAction.b("", stringKey)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", stringKey));
                    case 1:
                        pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        break;
                    case 2:
                        pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            }
            else
            {
                pff[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                throw new Exception(PdfNamedAction.b("", stringKey));
            }
        }
        #endregion

        // A positive height means rows are stored bottom-up, so pez is set and the row readers
        // reverse the order. A zero or negative height means top-down and is made positive.
        if (pfj <= 0)
        {
            pez = false;
            pfj = Math.Abs(pfj);
        }
        else
        {
            pez = true;
        }
        // These bounds keep later int sizes such as pfi*pfj*3 from overflowing; for example, width
        // 70,000,000 gives 70,000,000*32 > int.MaxValue and is rejected.
        if (pfi < 0 || (long)pfi * 32L > int.MaxValue || (long)pfi * pfj * 4L > int.MaxValue)
        {
            throw new Exception(PdfNamedAction.b("", stringKey));
        }

        #region read palette
        // Indexed depths set pey to 1. For 32 bpp, pey is 4 only when a fourth mask was read, and
        // every other depth uses 3.
        if (pfa == 1 || pfa == 4 || pfa == 8)
        {
            pey = 1;
            int colors;
            if (pex == 0 || pex == 1 || pex == 2)
            {
                // The palette is counted in 3-byte entries for codes 0 to 2 and in 4-byte entries
                // otherwise, capped at 256 entries.
                colors = pew.Length / 3;
                if (colors > 256)
                {
                    colors = 256;
                }
                byte[] red = new byte[colors];
                byte[] green = new byte[colors];
                byte[] blue = new byte[colors];
                for (int li = 0; li < colors; li++)
                {
                    int offset = 3 * li;
                    blue[li] = pew[offset];
                    green[li] = pew[offset + 1];
                    red[li] = pew[offset + 2];
                }
            }
            else
            {
                colors = pew.Length / 4;
                if (colors > 256)
                {
                    colors = 256;
                }
                byte[] red = new byte[colors];
                byte[] green = new byte[colors];
                byte[] blue = new byte[colors];
                for (int li = 0; li < colors; li++)
                {
                    int offset = 4 * li;
                    blue[li] = pew[offset];
                    green[li] = pew[offset + 1];
                    red[li] = pew[offset + 2];
                }
            }
        }
        else if (pfa == 16)
        {
            pey = 3;
        }
        else if (pfa == 32)
        {
            pey = pfe == 0 ? 3 : 4;
        }
        else
        {
            pey = 3;
        }
        #endregion
    }

    /// <summary>
    /// Copies each BGR or BGRX palette entry to an RGB triple. entrySize must match how the palette
    /// was read: with entrySize 4 an 8-byte palette yields 2 entries, or 6 bytes. It returns null
    /// when no palette was read.
    /// </summary>
    private byte[] GetPalette(int entrySize)
    {
        if (pew == null)
        {
            return null;
        }
        byte[] palette = new byte[pew.Length / entrySize * 3];
        int count = pew.Length / entrySize;
        for (int li = 0; li < count; li++)
        {
            int source = li * entrySize;
            int target = li * 3;
            palette[target + 2] = pew[source++];
            palette[target + 1] = pew[source++];
            palette[target] = pew[source];
        }
        return palette;
    }

    /// <summary>
    /// Dispatches on pex and, for 4 and 8 bpp, on peu. Compression 0 reads raw rows, 1 reads RLE8
    /// only at 8 bpp and 2 reads RLE4 only at 4 bpp; other combinations throw. Codes 0 to 3 pass
    /// 3-byte palette entries and the rest pass 4-byte entries. A pex outside 0 to 15 writes no
    /// pixel data.
    /// </summary>
    private void ReadImage()
    {
        int stringKey = 13;
        byte[] data = null;
        switch (pex)
        {
            case 0:
                Read1Bit(3);
                break;
            case 1:
                Read4Bit(3);
                break;
            case 2:
                Read8Bit(3);
                break;
            case 3:
                // The 24-bit reader needs a buffer of exactly width*height*3 bytes, which the
                // overflow check in Load keeps within int range.
                data = new byte[pfi * pfj * 3];
                Read24Bit(data);
                break;
            case 4:
                Read1Bit(4);
                break;
            case 5:
                switch ((int)peu)
                {
                    case 0:
                        Read4Bit(4);
                        break;
                    case 2:
                        ReadRle4();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
                break;
            case 6:
                switch ((int)peu)
                {
                    case 0:
                        Read8Bit(4);
                        break;
                    case 1:
                        ReadRle8();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
                break;
            case 7:
                data = new byte[pfi * pfj * 3];
                Read24Bit(data);
                break;
            case 8:
                ReadRgb(false);
                break;
            case 9:
                ReadRgb(true);
                break;
            case 10:
                Read1Bit(4);
                break;
            case 11:
                switch ((int)peu)
                {
                    case 0:
                        Read4Bit(4);
                        break;
                    case 2:
                        ReadRle4();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
                break;
            case 12:
                switch ((int)peu)
                {
                    case 0:
                        Read8Bit(4);
                        break;
                    case 1:
                        ReadRle8();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
                break;
            case 13:
                ReadRgb(false);
                break;
            case 14:
                data = new byte[pfi * pfj * 3];
                Read24Bit(data);
                break;
            case 15:
                ReadRgb(true);
                break;
        }
    }

    /// <summary>
    /// Writes a bits-per-component entry, the pixel bytes and their length, and a four-element
    /// colour space array. A palette must have been read by Load, because GetPalette returns null
    /// without one.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        int stringKey = 19;
        Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(bitsPerComponent));
        byte[] compressed = BitUtil.allo(data);
        // The BitUtil.allo result is stored only when it is strictly shorter than the raw bytes,
        // and only then is the extra name entry added. On a tie, the raw bytes are kept.
        if (compressed.Length >= data.Length)
        {
            Stream.sne(data);
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(data.Length));
        }
        else
        {
            Stream.sne(compressed);
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfName(PdfNamedAction.b("", stringKey)));
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(compressed.Length));
        }
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new PdfName(PdfNamedAction.b("", stringKey)));
        colorSpace.Add(new PdfName(PdfNamedAction.b("", stringKey)));
        byte[] palette = GetPalette(paletteEntrySize);
        int length = palette.Length;
        // The third element is the highest palette index, so 256 entries of 3 bytes, which is 768
        // bytes, give 255.
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new PdfString(palette));
        Stream.jqk(PdfNamedAction.b("", stringKey), colorSpace);
    }

    /// <summary>
    /// Applies the same shorter-payload rule as WriteIndexedImage. It then adds a name entry only
    /// for 1 or 3 components; any other count writes none.
    /// </summary>
    private void WriteImageData(int components, int bitsPerComponent, byte[] data)
    {
        int stringKey = 4;
        Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(bitsPerComponent));
        byte[] compressed = BitUtil.allo(data);
        if (compressed.Length >= data.Length)
        {
            Stream.sne(data);
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(data.Length));
        }
        else
        {
            Stream.sne(compressed);
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfName(PdfNamedAction.b("", stringKey)));
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(compressed.Length));
        }
        switch (components)
        {
            case 1:
                Stream.jqk(PdfNamedAction.b("", stringKey), new PdfName(PdfNamedAction.b("", stringKey)));
                break;
            case 3:
                Stream.jqk(PdfNamedAction.b("", stringKey), new PdfName(PdfNamedAction.b("", stringKey)));
                break;
        }
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than asked, so it loops until size bytes arrive and
    /// throws IOException if the stream ends first. Size 0 returns without touching pew.
    /// </summary>
    private void ReadPalette(int size)
    {
        int stringKey = 18;
        if (size == 0)
        {
            return;
        }
        pew = new byte[size];
        int bytesRead = 0;
        while (bytesRead < size)
        {
            int count = per.Read(pew, bytesRead, size - bytesRead);
            if (count <= 0)
            {
                throw new IOException(PdfNamedAction.b("", stringKey));
            }
            bytesRead += count;
        }
        pff[PdfNamedAction.b("", stringKey)] = pew;
    }

    /// <summary>
    /// The output keeps (width+7)/8 bytes per row with the padding removed, eight pixels per byte.
    /// For width 10, rows take 2 bytes in the file plus 2 padding bytes, for a stride of 4.
    /// </summary>
    private void Read1Bit(int paletteEntrySize)
    {
        byte[] bdata = new byte[(pfi + 7) / 8 * pfj];
        int padding = 0;
        int bytesPerScanline = (int)Math.Ceiling(pfi / 8d);
        int remainder = bytesPerScanline % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int imSize = (bytesPerScanline + padding) * pfj;
        byte[] values = new byte[imSize];
        // A stream that ends early stops the loop, so the unread rows stay zero.
        int bytesRead = 0;
        while (bytesRead < imSize)
        {
            int count = per.Read(values, bytesRead, imSize - bytesRead);
            if (count <= 0)
            {
                break;
            }
            bytesRead += count;
        }
        // For bottom-up data, output row i comes from the i-th stored row counted from the end of
        // the buffer, so the first stored row becomes the last output row.
        if (pez)
        {
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(values, imSize - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
            }
        }
        else
        {
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
            }
        }
        WriteIndexedImage(bdata, 1, paletteEntrySize);
    }

    /// <summary>
    /// Two pixels per byte, so width 5 needs 3 bytes per row plus 1 padding byte, for a stride of
    /// 4.
    /// </summary>
    private void Read4Bit(int paletteEntrySize)
    {
        byte[] bdata = new byte[(pfi + 1) / 2 * pfj];
        int padding = 0;
        int bytesPerScanline = (int)Math.Ceiling(pfi / 2d);
        int remainder = bytesPerScanline % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int imSize = (bytesPerScanline + padding) * pfj;
        byte[] values = new byte[imSize];
        int bytesRead = 0;
        while (bytesRead < imSize)
        {
            int count = per.Read(values, bytesRead, imSize - bytesRead);
            if (count <= 0)
            {
                break;
            }
            bytesRead += count;
        }
        if (pez)
        {
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(values, imSize - (i + 1) * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
            }
        }
        else
        {
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(values, i * (bytesPerScanline + padding), bdata, i * bytesPerScanline, bytesPerScanline);
            }
        }
        WriteIndexedImage(bdata, 4, paletteEntrySize);
    }

    /// <summary>
    /// Padding is computed in bits. For width 5, 40 bits round up to 64, leaving 24 bits, which is
    /// 3 bytes, so each stored row is 8 bytes.
    /// </summary>
    private void Read8Bit(int paletteEntrySize)
    {
        byte[] bdata = new byte[pfi * pfj];
        int padding = 0;
        int bitsPerScanline = pfi * 8;
        if (bitsPerScanline % 32 != 0)
        {
            padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int imSize = (pfi + padding) * pfj;
        byte[] values = new byte[imSize];
        int bytesRead = 0;
        while (bytesRead < imSize)
        {
            int count = per.Read(values, bytesRead, imSize - bytesRead);
            if (count <= 0)
            {
                break;
            }
            bytesRead += count;
        }
        if (pez)
        {
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(values, imSize - (i + 1) * (pfi + padding), bdata, i * pfi, pfi);
            }
        }
        else
        {
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(values, i * (pfi + padding), bdata, i * pfi, pfi);
            }
        }
        WriteIndexedImage(bdata, 8, paletteEntrySize);
    }

    /// <summary>
    /// For width 5, 120 bits round up to 128, leaving 1 padding byte, and the row buffer size
    /// (15+3)/4*4 = 16 bytes per row matches 15+1. Each pixel's B,G,R bytes are written as R,G,B.
    /// </summary>
    private void Read24Bit(byte[] bdata)
    {
        int padding = 0;
        int bitsPerScanline = pfi * 24;
        if (bitsPerScanline % 32 != 0)
        {
            padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int imSize = (pfi * 3 + 3) / 4 * 4 * pfj;
        byte[] values = new byte[imSize];
        int bytesRead = 0;
        while (bytesRead < imSize)
        {
            int count = per.Read(values, bytesRead, imSize - bytesRead);
            if (count <= 0)
            {
                break;
            }
            bytesRead += count;
        }
        int l = 0;
        int j;
        if (pez)
        {
            int max = pfi * pfj * 3 - 1;
            // j starts at minus the padding, so adding the padding at the start of each row gives
            // 0 for the first row and skips the previous row's padding after that.
            j = -padding;
            for (int i = 0; i < pfj; i++)
            {
                // This equals (height-1-i)*width*3, the start of output row height-1-i, so stored
                // row i fills the mirrored output row.
                l = max - (i + 1) * pfi * 3 + 1;
                j += padding;
                for (int k = 0; k < pfi; k++)
                {
                    bdata[l + 2] = values[j++];
                    bdata[l + 1] = values[j++];
                    bdata[l] = values[j++];
                    l += 3;
                }
            }
        }
        else
        {
            j = -padding;
            for (int i = 0; i < pfj; i++)
            {
                j += padding;
                for (int k = 0; k < pfi; k++)
                {
                    bdata[l + 2] = values[j++];
                    bdata[l + 1] = values[j++];
                    bdata[l] = values[j++];
                    l += 3;
                }
            }
        }
        WriteImageData(3, 8, bdata);
    }

    /// <summary>
    /// Applies BitUtil.allp with 1 until the lowest bit is set, at most 32 times, and returns the
    /// adjusted mask value. FindShift counts the same steps, so both agree for a given mask.
    /// </summary>
    private int FindMask(int mask)
    {
        for (int k = 0; k < 32; k++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = BitUtil.allp(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Returns the number of steps before the lowest bit was set, or 32 when mask is 0.
    /// </summary>
    private int FindShift(int mask)
    {
        int k = 0;
        for (; k < 32; k++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = BitUtil.allp(mask, 1);
        }
        return k;
    }

    /// <summary>
    /// Each pixel is read as a whole little-endian value, 4 bytes for 32 bpp and 2 bytes otherwise,
    /// then split into three channels using the masks from Load. Output is 3 bytes per pixel,
    /// always 8 bits each.
    /// </summary>
    private void ReadRgb(bool is32Bit)
    {
        int redMask = FindMask(pfb);
        int redShift = FindShift(pfb);
        // The factor is one past the largest channel value, so scaling maps the channel onto 0 to
        // 255. With a FindMask result of 31 the factor is 32, and 31*256/32 = 248.
        int redFactor = redMask + 1;
        int greenMask = FindMask(pfc);
        int greenShift = FindShift(pfc);
        int greenFactor = greenMask + 1;
        int blueMask = FindMask(pfd);
        int blueShift = FindShift(pfd);
        int blueFactor = blueMask + 1;
        byte[] bdata = new byte[pfi * pfj * 3];
        int padding = 0;
        // Only 16-bit rows can need padding, because 32-bit pixels already fill 4-byte units.
        // Width 3 gives 48 bits, which round up to 64, for 2 padding bytes per row.
        if (!is32Bit)
        {
            int bitsPerScanline = pfi * 16;
            if (bitsPerScanline % 32 != 0)
            {
                padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }
        int l = 0;
        int value;
        // For bottom-up data, rows are filled from the last output row upward while the stream is
        // read in order.
        if (pez)
        {
            for (int i = pfj - 1; i >= 0; i--)
            {
                l = pfi * 3 * i;
                for (int j = 0; j < pfi; j++)
                {
                    if (is32Bit)
                    {
                        value = (int)ReadLongInt(per);
                    }
                    else
                    {
                        value = ReadWord(per);
                    }
                    bdata[l++] = (byte)((BitUtil.allp(value, redShift) & redMask) * 256 / redFactor);
                    bdata[l++] = (byte)((BitUtil.allp(value, greenShift) & greenMask) * 256 / greenFactor);
                    bdata[l++] = (byte)((BitUtil.allp(value, blueShift) & blueMask) * 256 / blueFactor);
                }
                // Padding bytes are read and discarded so that the next row starts on its 4-byte
                // boundary.
                for (int m = 0; m < padding; m++)
                {
                    per.ReadByte();
                }
            }
        }
        else
        {
            for (int i = 0; i < pfj; i++)
            {
                for (int j = 0; j < pfi; j++)
                {
                    if (is32Bit)
                    {
                        value = (int)ReadLongInt(per);
                    }
                    else
                    {
                        value = ReadWord(per);
                    }
                    bdata[l++] = (byte)((BitUtil.allp(value, redShift) & redMask) * 256 / redFactor);
                    bdata[l++] = (byte)((BitUtil.allp(value, greenShift) & greenMask) * 256 / greenFactor);
                    bdata[l++] = (byte)((BitUtil.allp(value, blueShift) & blueMask) * 256 / blueFactor);
                }
                for (int m = 0; m < padding; m++)
                {
                    per.ReadByte();
                }
            }
        }
        WriteImageData(3, 8, bdata);
    }

    /// <summary>
    /// The byte count comes from the bitmap size field; when that is 0 it falls back to pes minus
    /// the data offset.
    /// </summary>
    private void ReadRle8()
    {
        int imSize = (int)pev;
        if (imSize == 0)
        {
            imSize = (int)(pes - pet);
        }
        byte[] values = new byte[imSize];
        int bytesRead = 0;
        while (bytesRead < imSize)
        {
            int count = per.Read(values, bytesRead, imSize - bytesRead);
            if (count <= 0)
            {
                break;
            }
            bytesRead += count;
        }
        byte[] val = DecodeRle(true, values);
        imSize = pfi * pfj;
        // DecodeRle fills rows in stored order. For bottom-up data, output row i is copied from
        // stored row height-1-i, giving top-down rows with width bytes each.
        if (pez)
        {
            byte[] temp = new byte[val.Length];
            int bytesPerScanline = pfi;
            for (int i = 0; i < pfj; i++)
            {
                Array.Copy(val, imSize - (i + 1) * bytesPerScanline, temp, i * bytesPerScanline, bytesPerScanline);
            }
            val = temp;
        }
        // Rows here hold one byte per pixel with no padding, and palette entries are 4 bytes,
        // since RLE is reached only through codes 6 and 12.
        WriteIndexedImage(val, 8, 4);
    }

    /// <summary>
    /// Decodes to one byte per pixel, reverses rows for bottom-up data, then packs two pixels per
    /// byte. Like RLE8 it reads the compressed size from the bitmap size field, or from pes minus
    /// the data offset.
    /// </summary>
    private void ReadRle4()
    {
        int imSize = (int)pev;
        if (imSize == 0)
        {
            imSize = (int)(pes - pet);
        }
        byte[] values = new byte[imSize];
        int bytesRead = 0;
        while (bytesRead < imSize)
        {
            int count = per.Read(values, bytesRead, imSize - bytesRead);
            if (count <= 0)
            {
                break;
            }
            bytesRead += count;
        }
        byte[] val = DecodeRle(false, values);
        // Stored row height-1, the last one in the decoded buffer, becomes output row 0.
        if (pez)
        {
            byte[] inverted = val;
            val = new byte[pfi * pfj];
            int l = 0;
            for (int i = pfj - 1; i >= 0; i--)
            {
                int index = i * pfi;
                int lineEnd = l + pfi;
                while (l != lineEnd)
                {
                    val[l++] = inverted[index++];
                }
            }
        }
        // Even columns go in the high nibble and odd columns in the low nibble, so pixels 3 and 10
        // pack to 0x3A. For odd widths the last byte's low nibble stays 0.
        int stride = (pfi + 1) / 2;
        byte[] bdata = new byte[stride * pfj];
        int ptr = 0;
        int sh = 0;
        for (int h = 0; h < pfj; h++)
        {
            for (int w = 0; w < pfi; w++)
            {
                if ((w & 1) == 0)
                {
                    bdata[sh + w / 2] = (byte)(val[ptr++] << 4);
                }
                else
                {
                    bdata[sh + w / 2] |= (byte)(val[ptr++] & 0x0F);
                }
            }
            sh += stride;
        }
        WriteIndexedImage(bdata, 4, 4);
    }

    /// <summary>
    /// Decodes BMP run-length data into one byte per pixel, rows in stored order. q is the write
    /// position, and x and y track the column and row for the end-of-line and delta escapes. Any
    /// exception, such as an index past either buffer, ends decoding and returns what was filled so
    /// far.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] values)
    {
        byte[] val = new byte[pfi * pfj];
        try
        {
            int ptr = 0;
            int x = 0;
            int q = 0;
            int y = 0;
            // It stops after the last row, at the end of the input, or at the end-of-bitmap
            // escape.
            while (y < pfj && ptr < values.Length)
            {
                int count = values[ptr++] & 0xFF;
                // A nonzero first byte is a run length and the next byte is the value. In 4-bit
                // mode the run alternates high and low nibbles, so count 3 with byte 0x12 gives 1,
                // 2, 1.
                if (count != 0)
                {
                    // encoded mode
                    int bt = values[ptr++] & 0xFF;
                    if (is8Bit)
                    {
                        for (int i = count; i != 0; --i)
                        {
                            val[q++] = (byte)bt;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; ++i)
                        {
                            val[q++] = (byte)((i & 1) == 1 ? (bt & 0x0F) : ((bt >> 4) & 0x0F));
                        }
                    }
                    x += count;
                }
                else
                {
                    // escape mode
                    count = values[ptr++] & 0xFF;
                    // The escape code 1 marks the end of the bitmap.
                    if (count == 1)
                    {
                        break;
                    }
                    switch (count)
                    {
                        // Code 0 ends the line: x resets and q jumps to the start of the next row,
                        // so the rest of the current row stays zero.
                        case 0:
                            x = 0;
                            ++y;
                            q = y * pfi;
                            break;
                        // Code 2 is a delta: the next two bytes move right and down, and q is
                        // recomputed from the new x and y.
                        case 2:
                            x += values[ptr++] & 0xFF;
                            y += values[ptr++] & 0xFF;
                            q = y * pfi + x;
                            break;
                        // Codes of 3 or more are literal runs of that many pixels taken from the
                        // following bytes, two pixels per byte in 4-bit mode.
                        default:
                            if (is8Bit)
                            {
                                for (int i = count; i != 0; --i)
                                {
                                    val[q++] = (byte)(values[ptr++] & 0xFF);
                                }
                            }
                            else
                            {
                                int bt = 0;
                                for (int i = 0; i < count; ++i)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        bt = values[ptr++] & 0xFF;
                                    }
                                    val[q++] = (byte)((i & 1) == 1 ? (bt & 0x0F) : ((bt >> 4) & 0x0F));
                                }
                            }
                            x += count;
                            // Literal runs end on a 16-bit boundary. In 8-bit mode an odd count
                            // skips one byte. In 4-bit mode the run uses (count+1)/2 bytes, which
                            // is odd when count&3 is 1 or 2; for example, count 5 uses 3 bytes and
                            // skips one, while count 4 uses 2 bytes and skips none.
                            if (is8Bit)
                            {
                                if ((count & 1) == 1)
                                {
                                    ++ptr;
                                }
                            }
                            else
                            {
                                if ((count & 3) == 1 || (count & 3) == 2)
                                {
                                    ++ptr;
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

    #region Read bits
    /// <summary>
    /// Stream.ReadByte returns -1 at the end of the stream, and masking turns that into 255, so
    /// reads past the end yield 0xFF bytes instead of failing.
    /// </summary>
    private int ReadByte(Stream bmpFile)
    {
        return bmpFile.ReadByte() & 0xFF;
    }

    /// <summary>
    /// Little-endian: the first byte is the low byte, so bytes 0x34, 0x12 give 0x1234.
    /// </summary>
    private int ReadShort(Stream bmpFile)
    {
        // read a 16 bit integer 
        int a = ReadByte(bmpFile);
        int b = ReadByte(bmpFile);
        return ((b << 8) | a) & 0xFFFF;
    }

    /// <summary>
    /// Gives the same result as ReadShort, because both bytes are already masked to 0 to 255.
    /// </summary>
    private int ReadOpsitInt(Stream bmpFile)
    {
        // read a 16 bit integer
        int a = ReadByte(bmpFile);
        int b = ReadByte(bmpFile);
        return (b << 8) | a;
    }

    private int ReadWord(Stream bmpFile)
    {
        // read an unsigned 16 bit integer
        return ReadShort(bmpFile);
    }

    /// <summary>
    /// Little-endian 32-bit. d&lt;&lt;24 can make the int negative, and the long widening would
    /// then sign-extend it, so the mask restores the unsigned value; for example, bytes 0,0,0,0x80
    /// give 2147483648.
    /// </summary>
    private long ReadUInt(Stream bmpFile)
    {
        // read a 32 bit integer
        int a = ReadByte(bmpFile);
        int b = ReadByte(bmpFile);
        int c = ReadByte(bmpFile);
        int d = ReadByte(bmpFile);
        long l = (d << 24) | (c << 16) | (b << 8) | a;
        return l & 0xFFFFFFFFL;
    }

    /// <summary>
    /// Same byte order, but the result stays a signed int, which lets width and height come out
    /// negative for top-down images.
    /// </summary>
    private int ReadInteger(Stream bmpFile)
    {
        // read a 32 bit integer
        int a = ReadByte(bmpFile);
        int b = ReadByte(bmpFile);
        int c = ReadByte(bmpFile);
        int d = ReadByte(bmpFile);
        return (d << 24) | (c << 16) | (b << 8) | a;
    }

    private long ReadLongInt(Stream bmpFile)
    {
        return ReadUInt(bmpFile);
    }

    private int ReadSmallInt(Stream bmpFile)
    {
        return ReadInteger(bmpFile);
    }
    #endregion

    #region Save & Close
    /// <summary>
    /// Save stream contents
    /// </summary>
    internal override void Save()
    {
        // pfk guards against writing twice. The first call writes two name entries, the width and
        // the height, reads and writes the pixels, marks the image saved, calls Stream.snc(false)
        // and then Close, so later calls do nothing.
        int stringKey = 4;
        if (!pfk)
        {
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfName(PdfNamedAction.b("", stringKey)));
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfName(PdfNamedAction.b("", stringKey)));
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(pfi));
            Stream.jqk(PdfNamedAction.b("", stringKey), new PdfNumber(pfj));
            ReadImage();
            pfk = true;
            Stream.snc(false);
            Close();
        }
    }

    /// <summary>
    /// Save stream contents
    /// </summary>
    internal override void Save(int encryptionOptions)
    {
        // The encryption options are ignored, and saving is the same as the parameterless Save.
        Save();
    }

    /// <summary>
    /// Close all resources in use
    /// </summary>
    private void Close()
    {
        // After this the input stream is disposed, the pff dictionary is emptied and set to null,
        // and the palette reference is dropped. ReadImage and the row readers need all three, so
        // Close must come only after they have run.
        if (per != null)
        {
            per.Dispose();
            per = null;
        }
        if (pff != null)
        {
            pff.Clear();
            pff = null;
        }
        if (pew != null)
        {
            pew = null;
        }
    }
    #endregion
}
