/*
 * Parses a bitmap laid out in the Windows BMP format and turns its pixels into image stream data.
 * A constructor wraps the input and calls ReadHeader, which reads the optional file header and one
 * of several info-header sizes, picks an image type code in pet and loads any palette into pes.
 * Save then writes the image entries through Stream.jqj and calls WriteImageData, which dispatches
 * on pet to a 1, 4, 8 or 24-bit, bit-field or run-length reader. Each reader hands unpadded,
 * top-down rows to WriteIndexed or WriteDirect. All steps share the header values kept in instance
 * fields, pfb collects them as named properties, and Save runs at most once because it ends by
 * disposing the stream and clearing that state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using LanvoDex.General;
using LanvoDex.Actions;
using LanvoDex;
using LanvoDex.Graphics;
using Spire;
using System;

internal sealed partial class PngImage : LanvoDex.Graphics.PdfImage
{
    /// <summary>
    /// Returns pfe, which ReadHeader sets from the header width; a negative width makes ReadHeader
    /// throw, so a constructed instance never reports one.
    /// </summary>
    public override int Width
    {
        get { return pfe; }
    }

    /// <summary>
    /// Returns pff, which ReadHeader turns into its absolute value after recording the sign in pev,
    /// so it is never negative once construction succeeds.
    /// </summary>
    public override int Height
    {
        get { return pff; }
    }

    /// <summary>
    /// Returns a static value from PdfUnitConvertor, not one derived from this image's pixel width.
    /// </summary>
    public override float PointWidth
    {
        get { return LanvoDex.Graphics.PdfUnitConvertor.clz; }
    }

    /// <summary>
    /// Like PointWidth, this is a shared static value and does not change with pff.
    /// </summary>
    public override float PointHeight
    {
        get { return LanvoDex.Graphics.PdfUnitConvertor.cma; }
    }

    /// <summary>
    /// No System.Drawing image is ever built; the pixels reach the output only through Save and the
    /// reader methods.
    /// </summary>
    internal override System.Drawing.Image NativeImage
    {
        get { return null; }
    }

    /// <summary>
    /// The size argument becomes peo, which GetRleDataSize uses when the header gives no image
    /// size. Setting pep to 0 marks the pixel-data offset as unknown, so ReadHeader either reads it
    /// from a file header or falls back to the header size. pfb must exist before ReadHeader runs
    /// because ReadHeader writes properties into it.
    /// </summary>
    internal PngImage(System.IO.Stream stream, bool noFileHeader, int size)
    {
        pfb = new System.Collections.Generic.Dictionary<string, object>();
        peo = size;
        pep = 0;
        ReadHeader(stream, noFileHeader);
    }

    /// <summary>
    /// The stream first passes through DictionaryReader.pki and is then parsed as a complete file
    /// whose data starts with the two signature bytes.
    /// </summary>
    public PngImage(System.IO.Stream stream) : this((System.IO.Stream)DictionaryReader.pki(stream), false, 0) { }

    /// <summary>
    /// Reads the whole file into memory and parses it through the byte-array path.
    /// </summary>
    public PngImage(string path) : this(System.IO.File.ReadAllBytes(path)) { }

    /// <summary>
    /// Wraps the bytes in a MemoryStream, which the stream constructor then passes on to the
    /// full-file path.
    /// </summary>
    public PngImage(byte[] data) : this(new System.IO.MemoryStream(data)) { }

    /// <summary>
    /// Reads every header field in file order, so the statements must stay in this sequence. It
    /// leaves the stream positioned at the pixel data for WriteImageData, and it throws on an
    /// unsupported header size, compression or colour-space type. The key value is passed to
    /// PdfNamedAction.b for every message and property name in this method.
    /// </summary>
    private void ReadHeader(System.IO.Stream stream, bool noFileHeader)
    {
        int key = 17;
        // Without a file header the caller's stream is used as is. Otherwise it is wrapped in a
        // BufferedStream unless it already is one, which keeps the many single-byte reads below
        // from reaching the underlying stream one at a time.
        if (noFileHeader)
        {
            pem = stream;
        }
        else if (!(stream is System.IO.BufferedStream))
        {
            pem = new System.IO.BufferedStream(stream);
        }
        else
        {
            pem = stream;
        }

        if (!noFileHeader)
        {
            // The two signature bytes are checked one at a time, and either mismatch throws before
            // any other field is read.
            if (ReadUByte(pem) != 66)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            if (ReadUByte(pem) != 77)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            // The total size goes into peo and replaces the constructor's value. The two words
            // after it are read only to move past them, and pep receives the offset at which the
            // pixel data starts.
            peo = ReadDWord(pem);
            ReadWord(pem);
            ReadWord(pem);
            pep = ReadDWord(pem);
        }

        // The header size selects the layout. A 12-byte header stores width and height as unsigned
        // 16-bit words, while all other sizes use signed 32-bit values, whose sign the height
        // check further down relies on.
        long headerSize = ReadDWord(pem);
        if (headerSize == 12)
        {
            pfe = ReadWord(pem);
            pff = ReadWord(pem);
        }
        else
        {
            pfe = ReadLong(pem);
            pff = ReadLong(pem);
        }
        int planes = ReadWord(pem);
        pew = ReadWord(pem);
        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = planes;
        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pew;
        // This provisional component count is always replaced by the bit-count checks at the end
        // of this method, which every non-throwing path reaches.
        peu = 3;
        // With no file header the offset is still 0. Setting it to the header size makes the pep
        // == headerSize tests below true, so the palette size then comes from the defaults for the
        // bit count rather than from the offset.
        if (pep == 0)
        {
            pep = headerSize;
        }

        // The 12-byte header gives type codes 0 to 3 for 1, 4, 8 and 24 bits. Any other bit count
        // leaves pet at its existing value.
        if (headerSize == 12)
        {
            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
            if (pew == 1)
            {
                pet = 0;
            }
            else if (pew == 4)
            {
                pet = 1;
            }
            else if (pew == 8)
            {
                pet = 2;
            }
            else if (pew == 24)
            {
                pet = 3;
            }
            // Palette entries here are 3 bytes. The palette fills the space between the 14-byte
            // file header plus the info header and the pixel offset, rounded down to whole
            // entries. For example, an 8-bit image with pep 794 gives (794 - 14 - 12) / 3 * 3 =
            // 768 bytes, which is 256 entries.
            int paletteSize = (int)((pep - 14 - headerSize) / 3) * 3;
            if (pep == headerSize)
            {
                // The defaults are 2, 16 or 256 entries of 3 bytes for 1, 4 or 8 bits, and none
                // for 24 bits. pep is then moved past the palette so that it again points at the
                // pixel data.
                switch (pet)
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
                pep = headerSize + paletteSize;
            }
            ReadPalette(paletteSize);
        }
        else
        {
            // The longer headers continue with compression (peq), image size (per), two signed
            // values kept in pfc and pfd, and the colour counts. The image size is later used by
            // GetRleDataSize.
            peq = ReadDWord(pem);
            per = ReadDWord(pem);
            pfc = ReadLong(pem);
            pfd = ReadLong(pem);
            long colorsUsed = ReadDWord(pem);
            long colorsImportant = ReadDWord(pem);
            switch ((int)peq)
            {
                case 0:
                    pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                    break;
                case 1:
                    pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                    break;
                case 2:
                    pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                    break;
                case 3:
                    pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                    break;
            }
            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pfc;
            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pfd;
            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = colorsUsed;
            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = colorsImportant;

            // The 40, 52 and 56-byte headers share type codes 4 to 9. The 16 and 32-bit cases
            // start from fixed default masks, which the larger headers may replace.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)peq)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (pew == 1)
                        {
                            pet = 4;
                        }
                        else if (pew == 4)
                        {
                            pet = 5;
                        }
                        else if (pew == 8)
                        {
                            pet = 6;
                        }
                        else if (pew == 24)
                        {
                            pet = 7;
                        }
                        else if (pew == 16)
                        {
                            pet = 8;
                            pex = 31744;
                            pey = 992;
                            pez = 31;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pex;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pey;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pez;
                        }
                        else if (pew == 32)
                        {
                            pet = 9;
                            pex = 16711680;
                            pey = 65280;
                            pez = 255;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pex;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pey;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pez;
                        }
                        // Headers of 52 bytes or more carry three masks right after the colour
                        // counts, and these override the defaults above. A 56-byte header adds a
                        // fourth mask in pfa, which decides the 32-bit component count at the end
                        // of this method.
                        if (headerSize >= 52)
                        {
                            pex = (int)ReadDWord(pem);
                            pey = (int)ReadDWord(pem);
                            pez = (int)ReadDWord(pem);
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pex;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pey;
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pez;
                        }
                        if (headerSize == 56)
                        {
                            pfa = (int)ReadDWord(pem);
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pfa;
                        }
                        // Entries are 4 bytes for these header sizes. For example, pep 1078 with a
                        // 40-byte header gives (1078 - 54) / 4 * 4 = 1024 bytes, which is 256
                        // entries.
                        int paletteSize = (int)((pep - 14 - headerSize) / 4) * 4;
                        if (pep == headerSize)
                        {
                            switch (pet)
                            {
                                case 4:
                                    // A zero colour count falls back to the full table for the bit
                                    // depth, that is 2, 16 or 256 entries. A non-zero count is
                                    // taken as given, times 4 bytes.
                                    paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                                    break;
                                case 5:
                                    paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                                    break;
                                case 6:
                                    paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                                    break;
                                default:
                                    paletteSize = 0;
                                    break;
                            }
                            pep = headerSize + paletteSize;
                        }
                        ReadPalette(paletteSize);
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                    // For this compression value the three masks are read from the stream, even
                    // with a 40-byte header, and a palette is read only when the colour count is
                    // non-zero. Bit counts other than 16 and 32 leave pet unchanged.
                    case 3:
                        if (pew == 16)
                        {
                            pet = 8;
                        }
                        else if (pew == 32)
                        {
                            pet = 9;
                        }
                        pex = (int)ReadDWord(pem);
                        pey = (int)ReadDWord(pem);
                        pez = (int)ReadDWord(pem);
                        if (headerSize == 56)
                        {
                            pfa = (int)ReadDWord(pem);
                            pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pfa;
                        }
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pex;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pey;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pez;
                        if (colorsUsed != 0)
                        {
                            ReadPalette((int)colorsUsed * 4);
                        }
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                    default:
                        // Any compression value above 3 stops parsing with an exception.
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            }
            else if (headerSize == 108)
            {
                pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                pex = (int)ReadDWord(pem);
                pey = (int)ReadDWord(pem);
                pez = (int)ReadDWord(pem);
                pfa = (int)ReadDWord(pem);
                long colorSpaceType = ReadDWord(pem);
                int redX = ReadLong(pem);
                int redY = ReadLong(pem);
                int redZ = ReadLong(pem);
                int greenX = ReadLong(pem);
                int greenY = ReadLong(pem);
                int greenZ = ReadLong(pem);
                int blueX = ReadLong(pem);
                int blueY = ReadLong(pem);
                int blueZ = ReadLong(pem);
                long gammaRed = ReadDWord(pem);
                long gammaGreen = ReadDWord(pem);
                long gammaBlue = ReadDWord(pem);
                if (pew == 1)
                {
                    pet = 10;
                }
                else if (pew == 4)
                {
                    pet = 11;
                }
                else if (pew == 8)
                {
                    pet = 12;
                }
                else if (pew == 16)
                {
                    pet = 13;
                    // Only uncompressed 16 and 32-bit images discard the masks just read and use
                    // the same fixed defaults as the shorter headers.
                    if ((int)peq == 0)
                    {
                        pex = 31744;
                        pey = 992;
                        pez = 31;
                    }
                }
                else if (pew == 24)
                {
                    pet = 14;
                }
                else if (pew == 32)
                {
                    pet = 15;
                    if ((int)peq == 0)
                    {
                        pex = 16711680;
                        pey = 65280;
                        pez = 255;
                    }
                }
                pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pex;
                pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pey;
                pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pez;
                pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pfa;
                int paletteSize = (int)((pep - 14 - headerSize) / 4) * 4;
                if (pep == headerSize)
                {
                    switch (pet)
                    {
                        case 10:
                            paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                            break;
                        case 11:
                            paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                            break;
                        case 12:
                            paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                            break;
                        default:
                            paletteSize = 0;
                            break;
                    }
                    pep = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);
                // The colour-space type decides whether parsing continues. Values 0 and 2 record
                // their properties and then throw, value 1 records one entry and continues, and
                // any other value continues without storing anything.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = redX;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = redY;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = redZ;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = greenX;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = greenY;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = greenZ;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = blueX;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = blueY;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = blueZ;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = gammaRed;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = gammaGreen;
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = gammaBlue;
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                    case 1:
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                        break;
                    case 2:
                        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            }
            else
            {
                // Header sizes other than 12, 40, 52, 56 and 108 record a property and throw.
                pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }

        // A positive height sets pev, and the row readers treat pev as meaning the first stored
        // row is the bottom one, so they flip the rows. A zero or negative height means the rows
        // are already top-down, and the sign is dropped here.
        if (pff > 0)
        {
            pev = true;
        }
        else
        {
            pev = false;
            pff = System.Math.Abs(pff);
        }

        // The product is computed in long so that it cannot wrap. For example, 50000 by 50000
        // pixels gives 10,000,000,000, which is above int.MaxValue and throws before any buffer is
        // sized from these values.
        if (pfe < 0 || (long)pfe * pff * 4 > int.MaxValue)
        {
            throw new System.IO.InvalidDataException();
        }

        // The final component count is 1 for palette depths and 3 for 16 and 24 bits. For 32 bits
        // it is 4 only when an alpha mask was read as non-zero, otherwise 3.
        if (pew == 1 || pew == 4 || pew == 8)
        {
            peu = 1;
        }
        else if (pew == 16)
        {
            peu = 3;
        }
        else if (pew == 32)
        {
            peu = pfa == 0 ? 3 : 4;
        }
        else
        {
            peu = 3;
        }
    }

    /// <summary>
    /// Reorders each palette entry's first three bytes into reverse order and drops any fourth
    /// byte. For example, the 4-byte entry 10, 20, 30, 0 becomes 30, 20, 10. It returns null when
    /// no palette was read.
    /// </summary>
    private byte[] GetPaletteRgb(int entrySize)
    {
        if (pes == null)
        {
            return null;
        }
        byte[] rgb = new byte[pes.Length / entrySize * 3];
        int count = pes.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            rgb[target + 2] = pes[source++];
            rgb[target + 1] = pes[source++];
            rgb[target] = pes[source];
        }
        return rgb;
    }

    /// <summary>
    /// Dispatches on the type code chosen by ReadHeader. Types 0 to 2 pass 3-byte palette entries
    /// and all others pass 4-byte entries. The 4 and 8-bit types also check the compression value,
    /// taking a plain read for 0 and a run-length decoder for 2 or 1 respectively, and throwing
    /// otherwise. A type code outside 0 to 15 returns without writing anything.
    /// </summary>
    private void WriteImageData()
    {
        int key = 14;
        byte[] pixels;
        switch (pet)
        {
            case 0:
                Read1Bit(3);
                return;
            case 1:
                Read4Bit(3);
                return;
            case 2:
                Read8Bit(3);
                return;
            case 3:
                pixels = new byte[pfe * pff * 3];
                Read24Bit(pixels);
                return;
            case 4:
                Read1Bit(4);
                return;
            case 5:
                switch ((int)peq)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 1:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                    case 2:
                        ReadRle4();
                        return;
                }
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            case 6:
                switch ((int)peq)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                }
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            case 7:
                pixels = new byte[pfe * pff * 3];
                Read24Bit(pixels);
                return;
            case 8:
                ReadBitFields(false);
                return;
            case 9:
                ReadBitFields(true);
                return;
            case 10:
                Read1Bit(4);
                return;
            case 11:
                switch ((int)peq)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 1:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                    case 2:
                        ReadRle4();
                        return;
                }
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            case 12:
                switch ((int)peq)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                }
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            case 13:
                ReadBitFields(false);
                return;
            case 14:
                pixels = new byte[pfe * pff * 3];
                Read24Bit(pixels);
                return;
            case 15:
                ReadBitFields(true);
                return;
        }
    }

    /// <summary>
    /// Records the bit depth, then stores either the raw bytes or the result of spr4265.alli,
    /// whichever is shorter; the compressed form adds one extra name entry. Both branches record
    /// the length of the stored bytes. It then builds a four-element colour-space array whose third
    /// element is the highest palette index.
    /// </summary>
    private void WriteIndexed(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        int key = 8;
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(bitsPerComponent));
        byte[] compressed = spr4265.alli(data);
        if (compressed.Length >= data.Length)
        {
            Stream.smz(data);
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(data.Length));
        }
        else
        {
            Stream.smz(compressed);
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(compressed.Length));
        }
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        colorSpace.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        byte[] palette = GetPaletteRgb(paletteEntrySize);
        int length = palette.Length;
        // The palette holds 3 bytes per entry, so 768 bytes gives 256 entries and a highest index
        // of 255.
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new PdfString(palette));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), colorSpace);
    }

    /// <summary>
    /// Uses the same shorter-of-two storage rule as WriteIndexed. The colorSpace argument picks one
    /// of two name entries, and 2 adds none. Every caller in this file passes 3 and 8.
    /// </summary>
    private void WriteDirect(int colorSpace, int bitsPerComponent, byte[] data)
    {
        int key = 17;
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(bitsPerComponent));
        byte[] compressed = spr4265.alli(data);
        if (compressed.Length >= data.Length)
        {
            Stream.smz(data);
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(data.Length));
        }
        else
        {
            Stream.smz(compressed);
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(compressed.Length));
        }
        switch (colorSpace)
        {
            case 1:
                Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                return;
            case 2:
                break;
            case 3:
                Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                break;
        }
    }

    /// <summary>
    /// A size of 0 returns before anything is read and leaves pes as it was. A negative size, or on
    /// seekable streams one larger than the bytes left, throws before allocating. The loop keeps
    /// reading until the buffer is full and throws if the stream ends first.
    /// </summary>
    private void ReadPalette(int size)
    {
        int key = 11;
        if (size == 0)
        {
            return;
        }
        if (size < 0 || (pem.CanSeek && size > pem.Length - pem.Position))
        {
            throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        pes = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = pem.Read(pes, offset, size - offset);
            if (read <= 0)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            offset += read;
        }
        pfb[LanvoDex.Actions.PdfNamedAction.b("", key)] = pes;
    }

    /// <summary>
    /// Each row holds ceil(width / 8) bytes padded to a multiple of 4. For example, a width of 10
    /// gives 2 bytes plus 2 bytes of padding, a stride of 4. Output rows keep only the unpadded
    /// bytes.
    /// </summary>
    private void Read1Bit(int paletteEntrySize)
    {
        byte[] pixels = new byte[(pfe + 7) / 8 * pff];
        int padding = 0;
        int rowSize = (int)System.Math.Ceiling(pfe / 8d);
        int remainder = rowSize % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int size = (rowSize + padding) * pff;
        byte[] buffer = new byte[size];
        int offset = 0;
        // A short stream ends the loop quietly and leaves the rest of the buffer as zeros rather
        // than failing.
        while (offset < size)
        {
            int read = pem.Read(buffer, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
        // For bottom-up data, output row i is copied from the i-th stride counted back from the
        // end of the buffer, so the last stored row becomes the first output row.
        if (!pev)
        {
            for (int i = 0; i < pff; i++)
            {
                System.Array.Copy(buffer, i * (rowSize + padding), pixels, i * rowSize, rowSize);
            }
        }
        else
        {
            for (int i = 0; i < pff; i++)
            {
                System.Array.Copy(buffer, size - (i + 1) * (rowSize + padding), pixels, i * rowSize, rowSize);
            }
        }
        WriteIndexed(pixels, 1, paletteEntrySize);
    }

    /// <summary>
    /// This is the same row handling as Read1Bit with two pixels per byte. For example, a width of
    /// 5 gives ceil(5 / 2) = 3 bytes plus 1 byte of padding, a stride of 4.
    /// </summary>
    private void Read4Bit(int paletteEntrySize)
    {
        byte[] pixels = new byte[(pfe + 1) / 2 * pff];
        int padding = 0;
        int rowSize = (int)System.Math.Ceiling(pfe / 2d);
        int remainder = rowSize % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int size = (rowSize + padding) * pff;
        byte[] buffer = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = pem.Read(buffer, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
        if (!pev)
        {
            for (int i = 0; i < pff; i++)
            {
                System.Array.Copy(buffer, i * (rowSize + padding), pixels, i * rowSize, rowSize);
            }
        }
        else
        {
            for (int i = 0; i < pff; i++)
            {
                System.Array.Copy(buffer, size - (i + 1) * (rowSize + padding), pixels, i * rowSize, rowSize);
            }
        }
        WriteIndexed(pixels, 4, paletteEntrySize);
    }

    /// <summary>
    /// The padding is computed in bits up to the next multiple of 32 and then turned into bytes.
    /// For example, a width of 5 gives 40 bits, 24 padding bits and 3 padding bytes, a stride of 8.
    /// </summary>
    private void Read8Bit(int paletteEntrySize)
    {
        byte[] pixels = new byte[pfe * pff];
        int padding = 0;
        int bits = pfe * 8;
        if (bits % 32 != 0)
        {
            padding = (bits / 32 + 1) * 32 - bits;
            padding = (int)System.Math.Ceiling(padding / 8d);
        }
        int size = (pfe + padding) * pff;
        byte[] buffer = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = pem.Read(buffer, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
        if (!pev)
        {
            for (int i = 0; i < pff; i++)
            {
                System.Array.Copy(buffer, i * (pfe + padding), pixels, i * pfe, pfe);
            }
        }
        else
        {
            for (int i = 0; i < pff; i++)
            {
                System.Array.Copy(buffer, size - (i + 1) * (pfe + padding), pixels, i * pfe, pfe);
            }
        }
        WriteIndexed(pixels, 8, paletteEntrySize);
    }

    /// <summary>
    /// The caller supplies the output array of width * height * 3 bytes. The byte count read here
    /// uses the same 4-byte row alignment as the padding. For example, a width of 5 gives 15 data
    /// bytes, 1 padding byte and a 16-byte stride.
    /// </summary>
    private void Read24Bit(byte[] pixels)
    {
        int padding = 0;
        int bits = pfe * 24;
        if (bits % 32 != 0)
        {
            padding = (bits / 32 + 1) * 32 - bits;
            padding = (int)System.Math.Ceiling(padding / 8d);
        }
        int size = (pfe * 3 + 3) / 4 * 4 * pff;
        byte[] buffer = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = pem.Read(buffer, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
        int target = 0;
        if (!pev)
        {
            // source starts at minus the padding so that the first row adds it back to 0 and each
            // later row skips the previous row's padding. Within each pixel the three bytes are
            // stored in reverse order.
            int source = -padding;
            for (int y = 0; y < pff; y++)
            {
                source += padding;
                for (int x = 0; x < pfe; x++)
                {
                    pixels[target + 2] = buffer[source++];
                    pixels[target + 1] = buffer[source++];
                    pixels[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            int last = pfe * pff * 3 - 1;
            int source = -padding;
            for (int y = 0; y < pff; y++)
            {
                // For bottom-up data, row y is written starting at (height - y - 1) * width * 3,
                // so the first stored row fills the last output row.
                target = last - (y + 1) * pfe * 3 + 1;
                source += padding;
                for (int x = 0; x < pfe; x++)
                {
                    pixels[target + 2] = buffer[source++];
                    pixels[target + 1] = buffer[source++];
                    pixels[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        WriteDirect(3, 8, pixels);
    }

    /// <summary>
    /// Applies spr4265.allj(mask, 1) until the lowest bit of the mask is set, at most 32 times, and
    /// returns the value reached. ReadBitFields uses it as the component mask and adds 1 to it for
    /// the scaling limit.
    /// </summary>
    private int GetMaskValue(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = spr4265.allj(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts the allj steps that GetMaskValue would take for the same mask, giving 32 when no bit
    /// ever reaches the lowest position.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift = 0;
        for (; shift < 32; shift++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = spr4265.allj(mask, 1);
        }
        return shift;
    }

    /// <summary>
    /// Reads one 16 or 32-bit value per pixel and turns each mask into a component value scaled to
    /// 0 to 255. For example, a component limit of 32 (mask 31) maps 31 to 31 * 256 / 32 = 248.
    /// Only 16-bit rows need padding, because 32-bit pixels always keep rows 4-byte aligned.
    /// </summary>
    private void ReadBitFields(bool is32Bit)
    {
        int redMask = GetMaskValue(pex);
        int redShift = GetMaskShift(pex);
        int redMax = redMask + 1;
        int greenMask = GetMaskValue(pey);
        int greenShift = GetMaskShift(pey);
        int greenMax = greenMask + 1;
        int blueMask = GetMaskValue(pez);
        int blueShift = GetMaskShift(pez);
        int blueMax = blueMask + 1;
        byte[] pixels = new byte[pfe * pff * 3];
        int padding = 0;
        if (!is32Bit)
        {
            int bits = pfe * 16;
            if (bits % 32 != 0)
            {
                padding = (bits / 32 + 1) * 32 - bits;
                padding = (int)System.Math.Ceiling(padding / 8d);
            }
        }
        int offset = 0;
        int value;
        if (!pev)
        {
            for (int y = 0; y < pff; y++)
            {
                for (int x = 0; x < pfe; x++)
                {
                    if (!is32Bit)
                    {
                        value = ReadWord(pem);
                    }
                    else
                    {
                        value = (int)ReadDWord(pem);
                    }
                    pixels[offset++] = (byte)((spr4265.allj(value, redShift) & redMask) * 256 / redMax);
                    pixels[offset++] = (byte)((spr4265.allj(value, greenShift) & greenMask) * 256 / greenMax);
                    pixels[offset++] = (byte)((spr4265.allj(value, blueShift) & blueMask) * 256 / blueMax);
                }
                for (int k = 0; k < padding; k++)
                {
                    pem.ReadByte();
                }
            }
        }
        else
        {
            // For bottom-up data the rows are filled from the last output row upward, while the
            // stream is still read in file order.
            for (int y = pff - 1; y >= 0; y--)
            {
                offset = pfe * 3 * y;
                for (int x = 0; x < pfe; x++)
                {
                    if (!is32Bit)
                    {
                        value = ReadWord(pem);
                    }
                    else
                    {
                        value = (int)ReadDWord(pem);
                    }
                    pixels[offset++] = (byte)((spr4265.allj(value, redShift) & redMask) * 256 / redMax);
                    pixels[offset++] = (byte)((spr4265.allj(value, greenShift) & greenMask) * 256 / greenMax);
                    pixels[offset++] = (byte)((spr4265.allj(value, blueShift) & blueMask) * 256 / blueMax);
                }
                for (int k = 0; k < padding; k++)
                {
                    pem.ReadByte();
                }
            }
        }
        WriteDirect(3, 8, pixels);
    }

    /// <summary>
    /// Uses the header's image size, or when that is 0 the total size minus the pixel offset. The
    /// result must fit in an int. On seekable streams it is further capped at the bytes actually
    /// left, so a header that claims too much does not allocate a larger buffer than the stream can
    /// fill.
    /// </summary>
    private int GetRleDataSize()
    {
        long length = per;
        if (length == 0)
        {
            length = peo - pep;
        }
        if (length < 0 || length > int.MaxValue)
        {
            throw new System.IO.InvalidDataException();
        }
        if (pem.CanSeek)
        {
            length = System.Math.Min(length, System.Math.Max(0L, pem.Length - pem.Position));
        }
        return (int)length;
    }

    private void ReadRle8()
    {
        int size = GetRleDataSize();
        byte[] data = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = pem.Read(data, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
        // DecodeRle returns one byte per pixel, so the flip copies whole rows of width bytes,
        // moving the last stored row to the top.
        byte[] pixels = DecodeRle(true, data);
        size = pfe * pff;
        if (pev)
        {
            byte[] flipped = new byte[pixels.Length];
            int width = pfe;
            for (int y = 0; y < pff; y++)
            {
                System.Array.Copy(pixels, size - (y + 1) * width, flipped, y * width, width);
            }
            pixels = flipped;
        }
        // Run-length images always come from the 4-byte-entry header types, so the palette is
        // split into 4-byte entries.
        WriteIndexed(pixels, 8, 4);
    }

    private void ReadRle4()
    {
        int size = GetRleDataSize();
        byte[] data = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = pem.Read(data, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
        // As in ReadRle8, the decoder produces one byte per pixel, and for bottom-up data the rows
        // are reversed before packing.
        byte[] pixels = DecodeRle(false, data);
        if (pev)
        {
            byte[] source = pixels;
            pixels = new byte[pfe * pff];
            int target = 0;
            for (int y = pff - 1; y >= 0; y--)
            {
                int index = y * pfe;
                int end = target + pfe;
                while (target != end)
                {
                    pixels[target++] = source[index++];
                }
            }
        }
        // Packs two pixels per byte, high nibble first, with a short last byte for odd widths. For
        // example, a width of 3 gives 2 bytes per row, a<<4|b and c<<4.
        int rowSize = (pfe + 1) / 2;
        byte[] packed = new byte[rowSize * pff];
        int pixel = 0;
        int rowStart = 0;
        for (int y = 0; y < pff; y++)
        {
            for (int x = 0; x < pfe; x++)
            {
                if ((x & 1) == 0)
                {
                    packed[rowStart + x / 2] = (byte)(pixels[pixel++] << 4);
                }
                else
                {
                    packed[rowStart + x / 2] |= (byte)(pixels[pixel++] & 15);
                }
            }
            rowStart += rowSize;
        }
        WriteIndexed(packed, 4, 4);
    }

    /// <summary>
    /// A non-zero count repeats the next byte that many times; at 4 bits the two nibbles alternate,
    /// high first. A zero count is an escape: 0 ends a line, 1 ends the image, 2 moves right and
    /// down by the next two bytes, and larger values copy that many literal pixels. Any exception,
    /// such as running past an array's end, stops decoding, and the pixels filled so far are
    /// returned.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] data)
    {
        byte[] pixels = new byte[pfe * pff];
        try
        {
            int position = 0;
            int x = 0;
            int index = 0;
            int y = 0;
            while (y < pff && position < data.Length)
            {
                int count = data[position++] & 255;
                if (count != 0)
                {
                    int value = data[position++] & 255;
                    if (is8Bit)
                    {
                        for (int k = count; k != 0; k--)
                        {
                            pixels[index++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int k = 0; k < count; k++)
                        {
                            if ((k & 1) == 1)
                            {
                                pixels[index++] = (byte)(value & 15);
                            }
                            else
                            {
                                pixels[index++] = (byte)(value >> 4 & 15);
                            }
                        }
                    }
                    x += count;
                }
                else
                {
                    count = data[position++] & 255;
                    if (count == 1)
                    {
                        break;
                    }
                    switch (count)
                    {
                        case 0:
                            x = 0;
                            y++;
                            index = y * pfe;
                            break;
                        case 2:
                            x += data[position++] & 255;
                            y += data[position++] & 255;
                            index = y * pfe + x;
                            break;
                        default:
                            if (is8Bit)
                            {
                                for (int k = count; k != 0; k--)
                                {
                                    pixels[index++] = (byte)(data[position++] & 255);
                                }
                            }
                            else
                            {
                                int value = 0;
                                for (int k = 0; k < count; k++)
                                {
                                    if ((k & 1) == 0)
                                    {
                                        value = data[position++] & 255;
                                    }
                                    if ((k & 1) == 1)
                                    {
                                        pixels[index++] = (byte)(value & 15);
                                    }
                                    else
                                    {
                                        pixels[index++] = (byte)(value >> 4 & 15);
                                    }
                                }
                            }
                            x += count;
                            // Literal runs are padded to an even byte count. At 8 bits an odd
                            // count skips one byte. At 4 bits the run takes ceil(count / 2) bytes,
                            // which is odd when count mod 4 is 1 or 2. For example, a count of 5
                            // uses 3 bytes and skips one, while a count of 3 uses 2 bytes and
                            // skips none.
                            if (is8Bit)
                            {
                                if ((count & 1) == 1)
                                {
                                    position++;
                                }
                            }
                            else if ((count & 3) == 1 || (count & 3) == 2)
                            {
                                position++;
                            }
                            break;
                    }
                }
            }
        }
        catch
        {
        }
        return pixels;
    }

    private int ReadUByte(System.IO.Stream stream)
    {
        // At the end of the stream ReadByte returns -1, and the mask turns that into 255, so reads
        // past the end yield 255 bytes instead of failing.
        return stream.ReadByte() & 255;
    }

    private int ReadUInt16(System.IO.Stream stream)
    {
        int low = ReadUByte(stream);
        int high = ReadUByte(stream);
        // Combines two bytes in little-endian order into a value from 0 to 65535.
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(System.IO.Stream stream)
    {
        return ReadUInt16(stream);
    }

    private long ReadUInt32(System.IO.Stream stream)
    {
        int b0 = ReadUByte(stream);
        int b1 = ReadUByte(stream);
        int b2 = ReadUByte(stream);
        int b3 = ReadUByte(stream);
        // The shifts are done in int, so a top byte of 128 or more gives a negative value that
        // widens with its sign. The mask restores the unsigned 32-bit value.
        long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
        return value & 0xffffffffL;
    }

    private int ReadInt32(System.IO.Stream stream)
    {
        int b0 = ReadUByte(stream);
        int b1 = ReadUByte(stream);
        int b2 = ReadUByte(stream);
        int b3 = ReadUByte(stream);
        // Unlike ReadUInt32, this keeps the sign, so a height with its top bit set comes out
        // negative and ReadHeader can treat the rows as top-down.
        return b3 << 24 | b2 << 16 | b1 << 8 | b0;
    }

    private long ReadDWord(System.IO.Stream stream)
    {
        return ReadUInt32(stream);
    }

    private int ReadLong(System.IO.Stream stream)
    {
        return ReadInt32(stream);
    }

    /// <summary>
    /// pfg makes repeated calls return at once, which matters because the first call disposes the
    /// stream. The image entries, including width and height, are recorded before WriteImageData
    /// stores the pixel bytes, and ReleaseResources comes last because the readers still need the
    /// stream and palette.
    /// </summary>
    internal override void Save()
    {
        int key = 1;
        if (pfg)
        {
            return;
        }
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(pfe));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(pff));
        WriteImageData();
        pfg = true;
        Stream.smx(false);
        ReleaseResources();
    }

    internal override void Save(int mode)
    {
        // The mode argument is ignored, and this overload behaves exactly like Save.
        Save();
    }

    /// <summary>
    /// Disposes the stream and drops the properties and palette. Each is checked for null, so
    /// calling this again does nothing.
    /// </summary>
    private void ReleaseResources()
    {
        if (pem != null)
        {
            pem.Dispose();
            pem = null;
        }
        if (pfb != null)
        {
            pfb.Clear();
            pfb = null;
        }
        if (pes != null)
        {
            pes = null;
        }
    }
}
