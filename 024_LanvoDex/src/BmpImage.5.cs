internal sealed partial class BmpImage : LanvoDex.Graphics.PdfImage
{
    /// <summary>
    /// Returns ᜨ, which ReadHeader fills from the header's 16-bit or 32-bit width field and rejects
    /// when it is negative.
    /// </summary>
    public override int Width
    {
        get { return ᜨ; }
    }

    /// <summary>
    /// Returns ᜩ after ReadHeader has replaced a negative stored value by its absolute value, so it
    /// is not negative once construction succeeds.
    /// </summary>
    public override int Height
    {
        get { return ᜩ; }
    }

    /// <summary>
    /// Both resolutions come from PdfUnitConvertor fields; the two header values that
    /// ReadInfoHeader reads into ᜦ and ᜧ are only stored in ᜥ and are not returned here.
    /// </summary>
    public override float HorizontalResolution
    {
        get { return LanvoDex.Graphics.PdfUnitConvertor.dep; }
    }

    public override float VerticalResolution
    {
        get { return LanvoDex.Graphics.PdfUnitConvertor.ᜁ; }
    }

    /// <summary>
    /// Always null; no System.Drawing image is built from the decoded data.
    /// </summary>
    internal override System.Drawing.Image ToDrawingImage
    {
        get { return null; }
    }

    /// <summary>
    /// Only parses the headers; pixel data stays unread in jbl until Save calls ReadImage. size
    /// seeds jbm for callers that give no file header, and jbn starts at 0 so ReadHeader can tell
    /// whether a pixel offset was supplied.
    /// </summary>
    internal BmpImage(System.IO.Stream stream, bool noFileHeader, int size)
    {
        ᜥ = new System.Collections.Generic.Dictionary<string, object>();
        jbm = size;
        jbn = 0L;
        ReadHeader(stream, noFileHeader);
    }

    /// <summary>
    /// Passes noFileHeader false and size 0, so the file header must be present and jbm is
    /// overwritten by its size field.
    /// </summary>
    public BmpImage(System.IO.Stream stream) : this((System.IO.Stream)StreamWrapper.ᜀ(stream), false, 0)
    {
    }

    /// <summary>
    /// Loads the whole file into memory before parsing, so the file is not held open afterwards.
    /// </summary>
    public BmpImage(string fileName) : this(System.IO.File.ReadAllBytes(fileName))
    {
    }

    /// <summary>
    /// Wraps the array in a MemoryStream, which then goes through the stream constructor.
    /// </summary>
    public BmpImage(byte[] data) : this(new System.IO.MemoryStream(data))
    {
    }

    /// <summary>
    /// Parses the fixed header fields, dispatches to the core or info header reader, then validates
    /// the size and sets jbs from the bit count. It must run before any other read, because every
    /// later step reads jbl from the position it leaves.
    /// </summary>
    private void ReadHeader(System.IO.Stream stream, bool noFileHeader)
    {
        const int key = 12;
        // An existing BufferedStream, or any stream when noFileHeader is set, is used as is;
        // otherwise a BufferedStream is put in front of it, so the single-byte reads below go
        // through a buffer.
        if (noFileHeader || stream is System.IO.BufferedStream)
        {
            jbl = stream;
        }
        else
        {
            jbl = new System.IO.BufferedStream(stream);
        }

        // The file header takes 14 bytes: two signature bytes, a DWORD kept in jbm, two words read
        // and discarded, and a DWORD kept in jbn. The palette readers subtract these 14 bytes from
        // jbn.
        if (!noFileHeader)
        {
            // The first two bytes must be 66 and 77; anything else throws, including an empty
            // stream, whose missing bytes read as 255.
            if (ReadUInt8(jbl) != 66)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            if (ReadUInt8(jbl) != 77)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            jbm = ReadDWord(jbl);
            ReadWord(jbl);
            ReadWord(jbl);
            jbn = ReadDWord(jbl);
        }

        // The first DWORD of the info part gives its length and selects the layout: 12 means
        // 16-bit unsigned width and height, any other length means 32-bit signed ones.
        long headerSize = ReadDWord(jbl);
        if (headerSize == 12L)
        {
            ᜨ = ReadWord(jbl);
            ᜩ = ReadWord(jbl);
        }
        else
        {
            ᜨ = ReadInt(jbl);
            ᜩ = ReadInt(jbl);
        }

        // The planes word and the bit count ᜠ are read in both layouts; ᜠ drives every later
        // choice of decoder.
        int planes = ReadWord(jbl);
        ᜠ = ReadWord(jbl);
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = planes;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜠ;
        jbs = 3;
        // Without a file header jbn is still 0, so it is set to the header length; the palette
        // readers compare jbn with headerSize to detect this case and pick a default palette size.
        if (jbn == 0L)
        {
            jbn = headerSize;
        }

        if (headerSize == 12L)
        {
            ReadCoreHeader(headerSize);
        }
        else
        {
            ReadInfoHeader(headerSize);
        }

        // A zero or negative ᜩ clears ᜟ and makes ᜩ positive; a positive one sets ᜟ, and every
        // decoder then reverses the row order. Math.Abs throws OverflowException for int.MinValue.
        if (ᜩ <= 0)
        {
            ᜟ = false;
            ᜩ = System.Math.Abs(ᜩ);
        }
        else
        {
            ᜟ = true;
        }

        // Rejects a negative ᜨ, an ᜨ whose 32-bit row bit count would overflow int, and an image
        // whose padded 24-bit rows exceed int.MaxValue bytes. For ᜨ 101 a row is (303 + 3) / 4 * 4
        // = 304 bytes, so any ᜩ above 7064090 fails.
        if (ᜨ < 0 || (long)ᜨ * 32L > int.MaxValue || ((long)ᜨ * 3L + 3L) / 4L * 4L * ᜩ > int.MaxValue)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // Runs after the header readers because the 32-bit case tests ᜤ, which is assigned only by
        // ReadWindowsHeader for a 56-byte header or by ReadV4Header; jbs becomes 3 when ᜤ is 0 and
        // 4 otherwise.
        if (ᜠ == 1 || ᜠ == 4 || ᜠ == 8)
        {
            jbs = 1;
        }
        else if (ᜠ == 32)
        {
            jbs = ᜤ == 0 ? 3 : 4;
        }
        else
        {
            jbs = 3;
        }
    }

    /// <summary>
    /// Handles the 12-byte header: maps ᜠ of 1, 4, 8 or 24 to jbr 0 to 3 and reads the palette with
    /// 3-byte entries into jbq. Any other ᜠ leaves jbr unchanged.
    /// </summary>
    private void ReadCoreHeader(long headerSize)
    {
        const int key = 12;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
        if (ᜠ == 1)
        {
            jbr = 0;
        }
        else if (ᜠ == 4)
        {
            jbr = 1;
        }
        else if (ᜠ == 8)
        {
            jbr = 2;
        }
        else if (ᜠ == 24)
        {
            jbr = 3;
        }

        // The palette fills the gap between the 14-byte file header plus this header and the pixel
        // offset jbn, rounded down to whole 3-byte entries. For jbn 794 and headerSize 12: (794 -
        // 14 - 12) / 3 * 3 = 768 bytes, 256 entries.
        int paletteSize = (int)((jbn - 14L - headerSize) / 3L) * 3;
        // With no file header there is no offset, so the full palette for the depth is assumed: 2,
        // 16 or 256 entries of 3 bytes, none for 24 bits. jbn is then moved past it.
        if (jbn == headerSize)
        {
            switch (jbr)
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
            jbn = headerSize + paletteSize;
        }
        ReadBytes(paletteSize);
    }

    /// <summary>
    /// Reads the rest of the 40-byte common part (16 bytes already read, then six 4-byte fields
    /// here) and hands off by headerSize. jbo chooses the pixel encoding, and jbp is used by the
    /// RLE readers as the size of the data block.
    /// </summary>
    private void ReadInfoHeader(long headerSize)
    {
        const int key = 12;
        jbo = ReadDWord(jbl);
        jbp = ReadDWord(jbl);
        ᜦ = ReadInt(jbl);
        ᜧ = ReadInt(jbl);
        long colorsUsed = ReadDWord(jbl);
        long importantColors = ReadDWord(jbl);
        // Only jbo values 0 to 3 add an entry to ᜥ here; other values add nothing at this point.
        switch ((int)jbo)
        {
            case 0:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            case 1:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            case 2:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            case 3:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
        }

        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜦ;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜧ;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = colorsUsed;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = importantColors;

        // Lengths 40, 52 and 56 share one reader, 108 has its own, and every other length throws
        // after recording an entry in ᜥ.
        if (headerSize == 40L || headerSize == 52L || headerSize == 56L)
        {
            ReadWindowsHeader(headerSize, colorsUsed);
        }
        else if (headerSize == 108L)
        {
            ReadV4Header(headerSize, colorsUsed);
        }
        else
        {
            ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Reads the optional mask fields according to headerSize and then the palette, mapping ᜠ to
    /// jbr 4 to 9. jbo 0 to 2 take the first branch, 3 reads masks from the stream, and any other
    /// jbo throws.
    /// </summary>
    private void ReadWindowsHeader(long headerSize, long colorsUsed)
    {
        const int key = 12;
        switch ((int)jbo)
        {
            case 0:
            case 1:
            case 2:
            {
                // For 16 and 32 bits, fixed masks are set first so ReadBitFields has values even
                // when the header carries none; a header of 52 bytes or more replaces them below.
                if (ᜠ == 1)
                {
                    jbr = 4;
                }
                else if (ᜠ == 4)
                {
                    jbr = 5;
                }
                else if (ᜠ == 8)
                {
                    jbr = 6;
                }
                else if (ᜠ == 24)
                {
                    jbr = 7;
                }
                else if (ᜠ == 16)
                {
                    jbr = 8;
                    ᜡ = 31744;
                    ᜢ = 992;
                    ᜣ = 31;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜡ;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜢ;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜣ;
                }
                else if (ᜠ == 32)
                {
                    jbr = 9;
                    ᜡ = 16711680;
                    ᜢ = 65280;
                    ᜣ = 255;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜡ;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜢ;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜣ;
                }

                // 52 bytes is the 40-byte part plus three 4-byte masks; 56 adds a fourth DWORD
                // kept in ᜤ, which ReadHeader then uses to choose jbs for 32-bit data.
                if (headerSize >= 52L)
                {
                    ᜡ = (int)ReadDWord(jbl);
                    ᜢ = (int)ReadDWord(jbl);
                    ᜣ = (int)ReadDWord(jbl);
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜡ;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜢ;
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜣ;
                }

                if (headerSize == 56L)
                {
                    ᜤ = (int)ReadDWord(jbl);
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜤ;
                }

                // Same gap calculation as in ReadCoreHeader but with 4-byte entries. For jbn 1078
                // and headerSize 40: (1078 - 14 - 40) / 4 * 4 = 1024 bytes, 256 entries.
                int paletteSize = (int)((jbn - 14L - headerSize) / 4L) * 4;
                // Without a file header, colorsUsed gives the entry count and 0 means the full 2,
                // 16 or 256 for jbr 4, 5 or 6; other jbr values get no palette.
                if (jbn == headerSize)
                {
                    switch (jbr)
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
                    jbn = headerSize + paletteSize;
                }
                ReadBytes(paletteSize);
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            }
            // Here the three masks always follow the header whatever headerSize is, and only the
            // 56-byte header adds ᜤ. A ᜠ other than 16 or 32 leaves jbr unchanged.
            case 3:
            {
                if (ᜠ == 16)
                {
                    jbr = 8;
                }
                else if (ᜠ == 32)
                {
                    jbr = 9;
                }

                ᜡ = (int)ReadDWord(jbl);
                ᜢ = (int)ReadDWord(jbl);
                ᜣ = (int)ReadDWord(jbl);
                if (headerSize == 56L)
                {
                    ᜤ = (int)ReadDWord(jbl);
                    ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜤ;
                }

                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜡ;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜢ;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜣ;
                // This branch ignores jbn and reads a palette only when colorsUsed is non-zero, as
                // colorsUsed entries of 4 bytes.
                if (colorsUsed != 0L)
                {
                    int paletteSize = (int)colorsUsed * 4;
                    ReadBytes(paletteSize);
                }
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            }
            default:
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// The 108-byte layout is the 40-byte part, four masks (16), a color-space DWORD (4), nine ints
    /// (36) and three gamma DWORDs (12). All of them are read before any check, so the stream ends
    /// up at the palette.
    /// </summary>
    private void ReadV4Header(long headerSize, long colorsUsed)
    {
        const int key = 12;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
        ᜡ = (int)ReadDWord(jbl);
        ᜢ = (int)ReadDWord(jbl);
        ᜣ = (int)ReadDWord(jbl);
        ᜤ = (int)ReadDWord(jbl);
        long colorSpaceType = ReadDWord(jbl);
        int redX = ReadInt(jbl);
        int redY = ReadInt(jbl);
        int redZ = ReadInt(jbl);
        int greenX = ReadInt(jbl);
        int greenY = ReadInt(jbl);
        int greenZ = ReadInt(jbl);
        int blueX = ReadInt(jbl);
        int blueY = ReadInt(jbl);
        int blueZ = ReadInt(jbl);
        long gammaRed = ReadDWord(jbl);
        long gammaGreen = ReadDWord(jbl);
        long gammaBlue = ReadDWord(jbl);

        // jbr 10 to 15 mirror the codes of ReadWindowsHeader; for 16 and 32 bits the masks read
        // above are replaced by fixed ones only when jbo is 0.
        if (ᜠ == 1)
        {
            jbr = 10;
        }
        else if (ᜠ == 4)
        {
            jbr = 11;
        }
        else if (ᜠ == 8)
        {
            jbr = 12;
        }
        else if (ᜠ == 16)
        {
            jbr = 13;
            if ((int)jbo == 0)
            {
                ᜡ = 31744;
                ᜢ = 992;
                ᜣ = 31;
            }
        }
        else if (ᜠ == 24)
        {
            jbr = 14;
        }
        else if (ᜠ == 32)
        {
            jbr = 15;
            if ((int)jbo == 0)
            {
                ᜡ = 16711680;
                ᜢ = 65280;
                ᜣ = 255;
            }
        }

        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜡ;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜢ;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜣ;
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = ᜤ;

        // Palette size follows the same rules as in ReadWindowsHeader: the gap up to jbn when a
        // file header gave an offset, otherwise colorsUsed or the depth default.
        int paletteSize = (int)((jbn - 14L - headerSize) / 4L) * 4;
        if (jbn == headerSize)
        {
            switch (jbr)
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
            jbn = headerSize + paletteSize;
        }
        ReadBytes(paletteSize);

        // Type 0 stores the nine endpoint ints and three gammas and then throws, type 2 throws
        // after one entry, type 1 continues, and any other value continues without an entry.
        switch ((int)colorSpaceType)
        {
            case 0:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = redX;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = redY;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = redZ;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = greenX;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = greenY;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = greenZ;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = blueX;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = blueY;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = blueZ;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = gammaRed;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = gammaGreen;
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = gammaBlue;
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
            case 1:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                break;
            case 2:
                ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = LanvoDex.Actions.PdfNamedAction.b("", key);
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Turns jbq into packed 3-byte entries for the indexed color space, swapping the first and
    /// third byte of each entry and dropping any fourth. entrySize 4 on 1024 bytes gives 256
    /// entries and 768 bytes. Returns null when no palette was read.
    /// </summary>
    private byte[] GetPalette(int entrySize)
    {
        if (jbq == null)
        {
            return null;
        }

        byte[] palette = new byte[jbq.Length / entrySize * 3];
        int count = jbq.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            palette[target + 2] = jbq[source++];
            palette[target + 1] = jbq[source++];
            palette[target] = jbq[source];
        }
        return palette;
    }

    /// <summary>
    /// Dispatches on the jbr set by the header readers to the decoder for the bit depth and jbo.
    /// Codes 0 to 3 use 3-byte palette entries and the indexed ones above them 4-byte entries; a
    /// jbr with no case writes nothing.
    /// </summary>
    private void ReadImage()
    {
        const int key = 3;
        byte[] rgb;
        switch (jbr)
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
                rgb = new byte[ᜨ * ᜩ * 3];
                Read24Bit(rgb);
                return;
            case 4:
                Read1Bit(4);
                return;
            case 5:
                // For 4-bit data only jbo 0 (rows as stored) and 2 (ReadRle4) are decoded; other
                // values throw.
                switch ((int)jbo)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 2:
                        ReadRle4();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            // For 8-bit data jbo 0 reads stored rows and 1 runs ReadRle8; other values throw.
            case 6:
                switch ((int)jbo)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            case 7:
                rgb = new byte[ᜨ * ᜩ * 3];
                Read24Bit(rgb);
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
                switch ((int)jbo)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 2:
                        ReadRle4();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            case 12:
                switch ((int)jbo)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            case 13:
                ReadBitFields(false);
                return;
            case 14:
                rgb = new byte[ᜨ * ᜩ * 3];
                Read24Bit(rgb);
                return;
            case 15:
                ReadBitFields(true);
                return;
        }
    }

    /// <summary>
    /// Records bitsPerComponent, stores either data or the result of sprᩫ.ᜁ, whichever is shorter,
    /// with the matching length, and adds a four-element color-space array. An extra name entry is
    /// added only when the sprᩫ.ᜁ result is used.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        const int key = 2;
        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(bitsPerComponent));
        byte[] compressed = sprᩫ.ᜁ(data);
        // Ties go to the original data, so a result of equal length is not used.
        if (compressed.Length >= data.Length)
        {
            Stream.ᜁ(data);
            ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(data.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
            ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(compressed.Length));
        }

        // The third element is the highest palette index: 768 palette bytes give 768 / 3 - 1 =
        // 255. This step relies on GetPalette returning an array, so a palette has to have been
        // read into jbq.
        sprᤲ colorSpace = new sprᤲ();
        colorSpace.ᜃ(new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
        colorSpace.ᜃ(new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
        byte[] palette = GetPalette(paletteEntrySize);
        int paletteLength = palette.Length;
        colorSpace.ᜃ(new PdfNumber(paletteLength / 3 - 1));
        colorSpace.ᜃ(new PdfString(palette));
        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), colorSpace);
    }

    /// <summary>
    /// Same storage rule as WriteIndexedImage for non-indexed data; colorSpaceKind 1 or 3 adds a
    /// name entry and other values add none. Both callers pass 3 and 8.
    /// </summary>
    private void WriteImage(int colorSpaceKind, int bitsPerComponent, byte[] data)
    {
        const int key = 17;
        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(bitsPerComponent));
        byte[] compressed = sprᩫ.ᜁ(data);
        if (compressed.Length >= data.Length)
        {
            Stream.ᜁ(data);
            ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(data.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
            ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(compressed.Length));
        }

        switch (colorSpaceKind)
        {
            case 1:
                ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
                break;
            case 3:
                ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
                break;
        }
    }

    /// <summary>
    /// Reads exactly count bytes into a new jbq, looping because Stream.Read can return fewer bytes
    /// than asked, and throws IOException if the stream ends first. count 0 returns at once and
    /// leaves any earlier jbq in place.
    /// </summary>
    private void ReadBytes(int count)
    {
        const int key = 5;
        if (count == 0)
        {
            return;
        }

        jbq = new byte[count];
        int offset = 0;
        while (offset < count)
        {
            int read = jbl.Read(jbq, offset, count - offset);
            if (read <= 0)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            offset += read;
        }
        ᜥ[LanvoDex.Actions.PdfNamedAction.b("", key)] = jbq;
    }

    /// <summary>
    /// Stored rows are padded to 4 bytes; the padding is dropped and rows are packed at rowSize
    /// bytes each. For ᜨ 10: rowSize 2, padding 2, so each stored row takes 4 bytes.
    /// </summary>
    private void Read1Bit(int paletteEntrySize)
    {
        byte[] bits = new byte[(ᜨ + 7) / 8 * ᜩ];
        int padding = 0;
        int rowSize = (int)System.Math.Ceiling(ᜨ / 8d);
        int remainder = rowSize % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }

        int total = (rowSize + padding) * ᜩ;
        byte[] buffer = new byte[total];
        int offset = 0;
        // A short stream stops the loop and leaves the rest of buffer at zero, so missing rows
        // decode as index 0 instead of failing.
        while (offset < total)
        {
            int read = jbl.Read(buffer, offset, total - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }

        // When ᜟ is set the last stored row becomes the first output row, so rows are taken from
        // the end of buffer backwards.
        if (ᜟ)
        {
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(buffer, total - (row + 1) * (rowSize + padding), bits, row * rowSize, rowSize);
            }
        }
        else
        {
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(buffer, row * (rowSize + padding), bits, row * rowSize, rowSize);
            }
        }
        WriteIndexedImage(bits, 1, paletteEntrySize);
    }

    /// <summary>
    /// Same as Read1Bit with two pixels per byte. For ᜨ 5: rowSize 3, padding 1, so each stored row
    /// takes 4 bytes.
    /// </summary>
    private void Read4Bit(int paletteEntrySize)
    {
        byte[] bits = new byte[(ᜨ + 1) / 2 * ᜩ];
        int padding = 0;
        int rowSize = (int)System.Math.Ceiling(ᜨ / 2d);
        int remainder = rowSize % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }

        int total = (rowSize + padding) * ᜩ;
        byte[] buffer = new byte[total];
        int offset = 0;
        while (offset < total)
        {
            int read = jbl.Read(buffer, offset, total - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }

        if (ᜟ)
        {
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(buffer, total - (row + 1) * (rowSize + padding), bits, row * rowSize, rowSize);
            }
        }
        else
        {
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(buffer, row * (rowSize + padding), bits, row * rowSize, rowSize);
            }
        }
        WriteIndexedImage(bits, 4, paletteEntrySize);
    }

    /// <summary>
    /// Padding is derived in bits: for ᜨ 5 a row has 40 bits, the next multiple of 32 is 64, and
    /// the 24 spare bits round up to 3 bytes, so each stored row takes 8 bytes.
    /// </summary>
    private void Read8Bit(int paletteEntrySize)
    {
        byte[] indices = new byte[ᜨ * ᜩ];
        int padding = 0;
        int rowBits = ᜨ * 8;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)System.Math.Ceiling(padding / 8d);
        }

        int total = (ᜨ + padding) * ᜩ;
        byte[] buffer = new byte[total];
        int offset = 0;
        while (offset < total)
        {
            int read = jbl.Read(buffer, offset, total - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }

        if (ᜟ)
        {
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(buffer, total - (row + 1) * (ᜨ + padding), indices, row * ᜨ, ᜨ);
            }
        }
        else
        {
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(buffer, row * (ᜨ + padding), indices, row * ᜨ, ᜨ);
            }
        }
        WriteIndexedImage(indices, 8, paletteEntrySize);
    }

    /// <summary>
    /// Copies stored 3-byte pixels into rgb with the first and third byte of each pixel swapped,
    /// then writes them through WriteImage as kind 3 with 8 bits.
    /// </summary>
    private void Read24Bit(byte[] rgb)
    {
        int padding = 0;
        int rowBits = ᜨ * 24;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)System.Math.Ceiling(padding / 8d);
        }

        // Same stored row length as the check in ReadHeader; for ᜨ 5, 15 bytes round up to 16,
        // which matches the 1 byte of padding from the bit calculation above.
        int total = (ᜨ * 3 + 3) / 4 * 4 * ᜩ;
        byte[] buffer = new byte[total];
        int offset = 0;
        while (offset < total)
        {
            int read = jbl.Read(buffer, offset, total - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }

        int target = 0;
        int source;
        // source starts at -padding so that adding padding before each row skips nothing for the
        // first row and the previous row's padding afterwards. With ᜟ set, stored row r fills
        // output row ᜩ - 1 - r, counted from the top.
        if (ᜟ)
        {
            int last = ᜨ * ᜩ * 3 - 1;
            source = -padding;
            for (int row = 0; row < ᜩ; row++)
            {
                target = last - (row + 1) * ᜨ * 3 + 1;
                source += padding;
                for (int x = 0; x < ᜨ; x++)
                {
                    rgb[target + 2] = buffer[source++];
                    rgb[target + 1] = buffer[source++];
                    rgb[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            source = -padding;
            for (int row = 0; row < ᜩ; row++)
            {
                source += padding;
                for (int x = 0; x < ᜨ; x++)
                {
                    rgb[target + 2] = buffer[source++];
                    rgb[target + 1] = buffer[source++];
                    rgb[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        WriteImage(3, 8, rgb);
    }

    /// <summary>
    /// Applies sprᩫ.ᜀ(mask, 1) repeatedly until the lowest bit is 1, for at most 32 steps; a mask
    /// whose lowest bit is already set comes back unchanged.
    /// </summary>
    private int NormalizeMask(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = sprᩫ.ᜀ(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts the same steps as NormalizeMask, so ReadBitFields can pass the count to sprᩫ.ᜀ for
    /// each pixel.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift = 0;
        while (shift < 32)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = sprᩫ.ᜀ(mask, 1);
            shift++;
        }
        return shift;
    }

    /// <summary>
    /// Each channel value c, taken with sprᩫ.ᜀ by the shift and then the normalized mask, is scaled
    /// to c * 256 / (mask + 1). A mask of 31 maps c 31 to 248; a mask of 255 maps c 200 to 200.
    /// </summary>
    private void ReadBitFields(bool is32Bit)
    {
        int redMask = NormalizeMask(ᜡ);
        int redShift = GetMaskShift(ᜡ);
        int redDivisor = redMask + 1;
        int greenMask = NormalizeMask(ᜢ);
        int greenShift = GetMaskShift(ᜢ);
        int greenDivisor = greenMask + 1;
        int blueMask = NormalizeMask(ᜣ);
        int blueShift = GetMaskShift(ᜣ);
        int blueDivisor = blueMask + 1;
        byte[] rgb = new byte[ᜨ * ᜩ * 3];
        // 32-bit pixels fill whole 4-byte rows, so only 16-bit rows can carry padding; for ᜨ 3 a
        // row has 48 bits, padded to 64, so 2 bytes are skipped per row.
        int padding = 0;
        if (!is32Bit)
        {
            int rowBits = ᜨ * 16;
            if (rowBits % 32 != 0)
            {
                padding = (rowBits / 32 + 1) * 32 - rowBits;
                padding = (int)System.Math.Ceiling(padding / 8d);
            }
        }

        int offset = 0;
        // Reads straight from jbl one pixel at a time; with ᜟ set the first stored row lands in
        // the last output row because the loop starts at row ᜩ - 1.
        if (ᜟ)
        {
            for (int row = ᜩ - 1; row >= 0; row--)
            {
                offset = ᜨ * 3 * row;
                for (int x = 0; x < ᜨ; x++)
                {
                    int pixel = is32Bit ? (int)ReadDWord(jbl) : ReadWord(jbl);
                    rgb[offset++] = (byte)((sprᩫ.ᜀ(pixel, redShift) & redMask) * 256 / redDivisor);
                    rgb[offset++] = (byte)((sprᩫ.ᜀ(pixel, greenShift) & greenMask) * 256 / greenDivisor);
                    rgb[offset++] = (byte)((sprᩫ.ᜀ(pixel, blueShift) & blueMask) * 256 / blueDivisor);
                }
                for (int i = 0; i < padding; i++)
                {
                    jbl.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < ᜩ; row++)
            {
                for (int x = 0; x < ᜨ; x++)
                {
                    int pixel = is32Bit ? (int)ReadDWord(jbl) : ReadWord(jbl);
                    rgb[offset++] = (byte)((sprᩫ.ᜀ(pixel, redShift) & redMask) * 256 / redDivisor);
                    rgb[offset++] = (byte)((sprᩫ.ᜀ(pixel, greenShift) & greenMask) * 256 / greenDivisor);
                    rgb[offset++] = (byte)((sprᩫ.ᜀ(pixel, blueShift) & blueMask) * 256 / blueDivisor);
                }
                for (int i = 0; i < padding; i++)
                {
                    jbl.ReadByte();
                }
            }
        }
        WriteImage(3, 8, rgb);
    }

    /// <summary>
    /// Reads the compressed block and expands it to one index byte per pixel. jbp gives the block
    /// size; when it is 0, the file size jbm minus the pixel offset jbn is used.
    /// </summary>
    private void ReadRle8()
    {
        int size = (int)jbp;
        if (size == 0)
        {
            size = (int)(jbm - jbn);
        }

        byte[] data = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = jbl.Read(data, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }

        // DecodeRle fills rows from index 0 in stored order, so with ᜟ set the rows are reversed
        // here just as in the raw readers.
        byte[] indices = DecodeRle(true, data);
        size = ᜨ * ᜩ;
        if (ᜟ)
        {
            byte[] flipped = new byte[indices.Length];
            int rowSize = ᜨ;
            for (int row = 0; row < ᜩ; row++)
            {
                System.Array.Copy(indices, size - (row + 1) * rowSize, flipped, row * rowSize, rowSize);
            }
            indices = flipped;
        }
        WriteIndexedImage(indices, 8, 4);
    }

    /// <summary>
    /// Reads the block like ReadRle8, reverses the one-byte-per-pixel rows when ᜟ is set, and then
    /// repacks them to two pixels per byte.
    /// </summary>
    private void ReadRle4()
    {
        int size = (int)jbp;
        if (size == 0)
        {
            size = (int)(jbm - jbn);
        }

        byte[] data = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int read = jbl.Read(data, offset, size - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }

        byte[] indices = DecodeRle(false, data);
        if (ᜟ)
        {
            byte[] source = indices;
            indices = new byte[ᜨ * ᜩ];
            int target = 0;
            for (int row = ᜩ - 1; row >= 0; row--)
            {
                int sourceIndex = row * ᜨ;
                int end = target + ᜨ;
                while (target != end)
                {
                    indices[target++] = source[sourceIndex++];
                }
            }
        }

        // Even x goes into the high nibble and odd x into the low one, and each row starts on a
        // new byte. For ᜨ 3, rowSize is 2 and the low nibble of each row's second byte stays 0.
        int rowSize = (ᜨ + 1) / 2;
        byte[] packed = new byte[rowSize * ᜩ];
        int index = 0;
        int rowOffset = 0;
        for (int row = 0; row < ᜩ; row++)
        {
            for (int x = 0; x < ᜨ; x++)
            {
                if ((x & 1) != 0)
                {
                    packed[rowOffset + x / 2] |= (byte)(indices[index++] & 15);
                }
                else
                {
                    packed[rowOffset + x / 2] = (byte)(indices[index++] << 4);
                }
            }
            rowOffset += rowSize;
        }
        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// A non-zero first byte repeats the next byte (8-bit) or its two nibbles alternately (4-bit);
    /// a zero byte starts an escape whose second byte means end of row (0), end of data (1), a move
    /// by two more bytes (2), or a literal run of that many pixels. Running past data or indices
    /// throws inside the try, and the indices filled so far are returned.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] data)
    {
        byte[] indices = new byte[ᜨ * ᜩ];
        try
        {
            int position = 0;
            int x = 0;
            int offset = 0;
            int y = 0;
            while (y < ᜩ && position < data.Length)
            {
                int count = data[position++] & 255;
                if (count == 0)
                {
                    count = data[position++] & 255;
                    if (count == 1)
                    {
                        break;
                    }

                    // After a move, offset is recomputed from x and y; x is tracked only for this.
                    switch (count)
                    {
                        case 0:
                            x = 0;
                            y++;
                            offset = y * ᜨ;
                            break;
                        case 2:
                            x += data[position++] & 255;
                            y += data[position++] & 255;
                            offset = y * ᜨ + x;
                            break;
                        default:
                            if (is8Bit)
                            {
                                for (int i = count; i != 0; i--)
                                {
                                    indices[offset++] = (byte)(data[position++] & 255);
                                }
                            }
                            else
                            {
                                int value = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = data[position++] & 255;
                                    }
                                    indices[offset++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                                }
                            }

                            x += count;
                            // Literal runs are padded to an even byte count. For 8 bits an odd
                            // count skips one byte. 4-bit runs use (count + 1) / 2 bytes, which is
                            // odd when count % 4 is 1 or 2; count 5 uses 3 bytes and skips one,
                            // count 4 uses 2 and skips none.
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
                else
                {
                    int value = data[position++] & 255;
                    if (is8Bit)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            indices[offset++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            indices[offset++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                }
            }
        }
        catch
        {
        }
        return indices;
    }

    /// <summary>
    /// Stream.ReadByte returns -1 at the end, and the mask turns that into 255, so reads past the
    /// end yield 255 rather than an error.
    /// </summary>
    private int ReadUInt8(System.IO.Stream stream)
    {
        return stream.ReadByte() & 255;
    }

    /// <summary>
    /// Little-endian: the first byte is the low one, so bytes 52 and 18 give 18 * 256 + 52 = 4660.
    /// </summary>
    private int ReadUInt16(System.IO.Stream stream)
    {
        int low = ReadUInt8(stream);
        int high = ReadUInt8(stream);
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(System.IO.Stream stream)
    {
        return ReadUInt16(stream);
    }

    /// <summary>
    /// Shifting b3 by 24 can give a negative int; masking the sign-extended long with 4294967295
    /// keeps only 32 bits, so bytes 0, 0, 0, 128 give 2147483648 instead of a negative value.
    /// </summary>
    private long ReadUInt32(System.IO.Stream stream)
    {
        int b0 = ReadUInt8(stream);
        int b1 = ReadUInt8(stream);
        int b2 = ReadUInt8(stream);
        int b3 = ReadUInt8(stream);
        long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
        return value & 4294967295L;
    }

    /// <summary>
    /// Same byte order as ReadUInt32 but keeps the sign, so bytes 255, 255, 255, 255 give -1;
    /// ReadHeader depends on this to see negative heights.
    /// </summary>
    private int ReadInt32(System.IO.Stream stream)
    {
        int b0 = ReadUInt8(stream);
        int b1 = ReadUInt8(stream);
        int b2 = ReadUInt8(stream);
        int b3 = ReadUInt8(stream);
        return b3 << 24 | b2 << 16 | b1 << 8 | b0;
    }

    private long ReadDWord(System.IO.Stream stream)
    {
        return ReadUInt32(stream);
    }

    private int ReadInt(System.IO.Stream stream)
    {
        return ReadInt32(stream);
    }

    /// <summary>
    /// Runs once, guarded by ᜪ: it adds the entries holding ᜨ and ᜩ, decodes and writes the pixels
    /// through ReadImage, then releases jbl and ᜥ. A second call returns at once.
    /// </summary>
    internal override void Save()
    {
        const int key = 13;
        if (ᜪ)
        {
            return;
        }

        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new sprῲ(LanvoDex.Actions.PdfNamedAction.b("", key)));
        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(ᜨ));
        ((IPdfDictionary)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(ᜩ));
        // ReadImage reads pixel data from where the header readers left jbl, so it relies on
        // nothing else having read from jbl since construction.
        ReadImage();
        ᜪ = true;
        Stream.ᜀ(false);
        ReleaseResources();
    }

    /// <summary>
    /// Ignores its argument and runs the same one-time Save.
    /// </summary>
    internal override void Save(int unused)
    {
        Save();
    }

    /// <summary>
    /// Disposes jbl; when ReadHeader wrapped the caller's stream in a BufferedStream, disposing
    /// that wrapper also disposes the stream it wraps. ᜥ is cleared and set to null, so nothing may
    /// write to it after Save.
    /// </summary>
    private void ReleaseResources()
    {
        if (jbl != null)
        {
            jbl.Dispose();
            jbl = null;
        }

        if (ᜥ != null)
        {
            ᜥ.Clear();
            ᜥ = null;
        }

        jbq = null;
    }
}
