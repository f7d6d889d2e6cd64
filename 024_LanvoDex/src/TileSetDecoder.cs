/*
 * Decodes one set of code blocks and picks which of them this decoder keeps as its tiles.
 * ReadHeader sets the flag word, the optional factor and VLC pairs, the kept-tile count and the
 * new-block count, and DecodeTiles relies on all of them. DecodeTiles first gathers the tiles kept
 * by earlier TileSetDecoder instances it refers to by index, then decodes the new blocks group by
 * group, and finally uses alternating skip and keep runs to fill the tile array. It can reuse the
 * sinks of the last referenced decoder, and it can replace its own sinks so that a later decoder
 * picks them up. GetTiles returns null until DecodeTiles has run.
 */
using System;

internal class TileSetDecoder : DecoderBase
{
    /// <summary>
    /// ReadHeader sets its flags once, and DecodeTiles keeps calling GetFlagValue on it, so
    /// ReadHeader must run first.
    /// </summary>
    private FlagReader flagReader;

    /// <summary>
    /// Number of tiles kept by this decoder.
    /// </summary>
    private int tileCount;

    /// <summary>
    /// Number of code blocks decoded by this decoder.
    /// </summary>
    private int blockCount;

    /// <summary>
    /// A later decoder reads this through lastDecoder when its shared flag is set, and the end of
    /// DecodeTiles may replace it with the result of sxc().
    /// </summary>
    private ByteSink primarySink;

    private ByteSink secondarySink;

    /// <summary>
    /// Four slots filled in code/value pairs from hdn(). A slot that the header does not fill keeps
    /// its earlier value, which is zero after construction. Only plain blocks receive these arrays.
    /// </summary>
    private short[] factorCodes;

    private short[] factorValues;

    /// <summary>
    /// Two slots, filled only when the encode flag is set and the default flag is clear. Composed
    /// and refined blocks receive these arrays.
    /// </summary>
    private short[] vlcCodes;

    private short[] vlcValues;

    /// <summary>
    /// Later decoders read the tileCount field directly to size and fill their inherited part of
    /// allBlocks.
    /// </summary>
    internal int TileCount
    {
        get { return tileCount; }
        set { tileCount = value; }
    }

    /// <summary>
    /// Reads the header flags, the optional factors and the counts.
    /// </summary>
    private void ReadHeader()
    {
        // Two shorts are read and converted by codeLookup.lnq into the flag word that drives every
        // later GetFlagValue call.
        short[] ss2 = new short[2];
        hdk.adff(ss2);
        int nFlags = codeLookup.lnq(ss2);
        flagReader.setFlags(nFlags);
        int nDefaultFacs = flagReader.GetFlagValue("");
        int nSingleFac = flagReader.GetFlagValue("");
        // With the default flag clear, a set single flag reads one pair and a clear single flag
        // reads four pairs. With the default flag set, no pairs are read at all.
        if (0 == nDefaultFacs)
        {
            if (0 != nSingleFac)
            {
                factorCodes[0] = hdn();
                factorValues[0] = hdn();
            }
            else
            {
                factorCodes[0] = hdn();
                factorValues[0] = hdn();
                factorCodes[1] = hdn();
                factorValues[1] = hdn();
                factorCodes[2] = hdn();
                factorValues[2] = hdn();
                factorCodes[3] = hdn();
                factorValues[3] = hdn();
            }
        }
        int nEncodeVlcs = flagReader.GetFlagValue("");
        int nDefaultVlcs = flagReader.GetFlagValue("");
        // The VLC pairs are read only when encoding is on and the defaults are off, so every other
        // combination keeps the previous values.
        if (0 != nEncodeVlcs && 0 == nDefaultVlcs)
        {
            vlcCodes[0] = hdn();
            vlcValues[0] = hdn();
            vlcCodes[1] = hdn();
            vlcValues[1] = hdn();
        }

        // Each count comes from four shorts through lnp. The first count is the number of tiles to
        // keep, and the second is the number of new blocks decoded here.
        short[] ss3 = new short[4];
        hdk.adff(ss3);
        int w = codeLookup.lnp(ss3);
        tileCount = w;
        short[] ss4 = new short[4];
        hdk.adff(ss4);
        int h = codeLookup.lnp(ss4);
        if (w < 0 || h < 0)
        {
            throw new System.IO.InvalidDataException("Invalid tile or block count.");
        }
        blockCount = h;
    }

    private CodeTables codeTables;

    /// <summary>
    /// The tiles kept by this decoder.
    /// </summary>
    private PageRecord[] tiles;

    private CodeLookup codeLookup;

    private ArrayAllocator arrayAllocator;

    public TileSetDecoder(DecodeContext spla)
        : base(spla)
    {
        this.flagReader = new FlagReader();
        codeTables = new CodeTables();
        codeLookup = new CodeLookup();
        this.arrayAllocator = new ArrayAllocator();
        this.factorCodes = new short[4];
        this.factorValues = new short[4];
        this.vlcCodes = new short[2];
        this.vlcValues = new short[2];
    }

    /// <summary>
    /// Decodes the code blocks and keeps the tiles of this set.
    /// </summary>
    public override void DecodeTiles()
    {
        // The header must come first because its flags and counts size every array and choose
        // every branch below.
        this.ReadHeader();
        int nCodeBlockCount = 0;
        int nQuantInfo = hdg.jfh();
        int[] quantInfoIndices = hdg.jfi();
        // The first pass only totals the tiles kept by referenced decoders whose jff() is zero, so
        // that allBlocks can be sized before any block is copied.
        for (int nNode = 0; nNode < nQuantInfo; nNode++)
        {
            DecoderBase thePacket = hdk.adfj(quantInfoIndices[nNode]);
            if (thePacket.hdg.jff() == 0)
            {
                int nPacketTiles = ((TileSetDecoder)thePacket).tileCount;
                // Comparing against int.MaxValue minus the running total rejects a sum that would
                // overflow, without ever computing it.
                if (nPacketTiles < 0 || nPacketTiles > int.MaxValue - nCodeBlockCount)
                {
                    throw new System.IO.InvalidDataException("Invalid code block count.");
                }
                nCodeBlockCount = nCodeBlockCount + nPacketTiles;
            }
        }

        if (blockCount > int.MaxValue - nCodeBlockCount)
        {
            throw new System.IO.InvalidDataException("Invalid code block count.");
        }

        // nIndexBits is the smallest n with 2^n at least the total block count. A total of 5 takes
        // sizes 1, 2 and 4 and gives 3 bits, while a total of 0 or 1 gives 0. Because size is a
        // long, the shift cannot wrap.
        int nIndexBits = 0;
        for (long size = 1; size < nCodeBlockCount + blockCount; size <<= 1)
        {
            nIndexBits++;
        }

        // Inherited tiles fill indices 0 to nCodeBlockCount-1, and the new block i goes to
        // nCodeBlockCount+i.
        PageRecord[] allBlocks = new PageRecord[nCodeBlockCount + blockCount];
        int nFilled = 0;
        // After the loop this holds the last qualifying referenced decoder, whose sinks may be
        // reused below.
        TileSetDecoder lastDecoder = null;
        for (int nNode = 0; nNode < nQuantInfo; nNode++)
        {
            DecoderBase thePacket = hdk.adfj(quantInfoIndices[nNode]);
            if (thePacket.hdg.jff() == 0)
            {
                lastDecoder = (TileSetDecoder)thePacket;
                for (int p = 0; p < lastDecoder.tileCount; p++)
                {
                    allBlocks[nFilled++] = lastDecoder.tiles[p];
                }
            }
        }

        int[][] countTable = null;
        int[][] lengthTable = null;
        int[][] flagTable = null;
        int[][] kindTable = null;
        // A mode other than 0 or 1 leaves its table null, and the flag and kind tables are set
        // only for mode 0.
        bool useTables = flagReader.GetFlagValue("") != 0;
        int nCountMode = flagReader.GetFlagValue("");
        int nLengthMode = flagReader.GetFlagValue("");
        int nFlagMode = flagReader.GetFlagValue("");
        int nKindMode = flagReader.GetFlagValue("");
        if (useTables)
        {
            if (nCountMode == 0)
            {
                countTable = codeTables.xnw;
            }
            else if (nCountMode == 1)
            {
                countTable = codeTables.xnx;
            }
            if (nLengthMode == 0)
            {
                lengthTable = codeTables.xnu;
            }
            else if (nLengthMode == 1)
            {
                lengthTable = codeTables.xnv;
            }
            if (nFlagMode == 0)
            {
                flagTable = codeTables.xnt;
            }
            if (nKindMode == 0)
            {
                kindTable = codeTables.xnt;
            }
        }

        int nUseShared = flagReader.GetFlagValue("");
        int nPrimarySize = flagReader.GetFlagValue("");
        // Without tables, hdi.sww gets the primary size with either the shared sink of lastDecoder
        // or null, and is then given nIndexBits.
        if (!useTables)
        {
            if (nUseShared != 0 && lastDecoder != null)
            {
                hdi.sww(nPrimarySize, lastDecoder.primarySink);
            }
            else
            {
                hdi.sww(nPrimarySize, (ByteSink)null);
            }
            hdi.sww(nIndexBits);
            hdi.swx();
        }
        int nBlockKind = flagReader.GetFlagValue("");
        int nSecondarySize = flagReader.GetFlagValue("");
        // Secondary setup happens only when the block kind is nonzero, and it follows the same
        // sink-sharing rule as the primary setup.
        if (nBlockKind != 0)
        {
            if (nUseShared != 0 && lastDecoder != null)
            {
                hdi.swj(nSecondarySize, lastDecoder.secondarySink);
            }
            else
            {
                hdi.swj(nSecondarySize, (ByteSink)null);
            }
        }

        // Used only on the collective path, where each entry holds the width of one block in its
        // group.
        int[] blockLengths = new int[blockCount];
        int nHeight = 0;
        int i = 0;
        while (i < blockCount)
        {
            // Each group adds a height delta to the running height, so deltas 3 and 2 give groups
            // of height 3 and 5.
            int nGroupHeight = useTables ? hdh.xoi(countTable).sxf() : hdi.swj(hdi.swi()).sxf();
            nHeight += nGroupHeight;
            int nWidth = 0;
            int nTotalWidth = 0;
            int nFirst = i;
            // Widths are also read as deltas until sxg() reports the end of the group. Deltas 4
            // and 1 give blocks 4 and 5 wide.
            while (true)
            {
                ValueHandle lengthValue = useTables ? hdh.xoi(lengthTable) : hdi.swj(hdi.swj());
                if (!lengthValue.sxg())
                {
                    break;
                }
                // The bound is checked before anything is stored, so i stays below blockCount for
                // every write.
                if (i >= blockCount)
                {
                    throw new System.IO.InvalidDataException("Too many code blocks.");
                }
                nWidth += lengthValue.sxf();
                // There are three cases: with tables and kind 0, only the width is recorded for a
                // later collective bitmap; any kind other than 1 decodes a plain block; kind 1
                // decodes a composed or refined block.
                if (useTables && nBlockKind == 0)
                {
                    blockLengths[i] = nWidth;
                    nTotalWidth += nWidth;
                }
                else if (nBlockKind != 1)
                {
                    PageRecord plainBlock = new PageRecord(nWidth, nHeight, hdi, hdh, hdj);
                    plainBlock.acaj(false, nPrimarySize, false, false, (PageRecord)null, factorCodes, factorValues, 0);
                    allBlocks[nCodeBlockCount + i] = plainBlock;
                }
                else
                {
                    int nRefineCount = useTables ? hdh.xoi(kindTable).sxf() : hdi.swj(hdi.swl()).sxf();
                    // A refine count of exactly 1 refines against a single earlier block, and any
                    // other count builds a composed block.
                    if (nRefineCount != 1)
                    {
                        PageRecord composedBlock = new PageRecord(nWidth, nHeight, hdi, hdh, hdj);
                        composedBlock.acaj(useTables, true, nRefineCount, 0, nCodeBlockCount + i, (int[][])null, nIndexBits, allBlocks, 0, 0, false, 1, 0,
                            codeTables.xny, codeTables.xoa, codeTables.xod, codeTables.xoh, codeTables.xoh, codeTables.xoh, codeTables.xoh, codeTables.xnt,
                            nSecondarySize, vlcCodes, vlcValues, hdk);
                        allBlocks[nCodeBlockCount + i] = composedBlock;
                    }
                    else
                    {
                        int nRefIndex;
                        int nOffsetX;
                        int nOffsetY;
                        if (useTables)
                        {
                            nRefIndex = hdk.adfi(nIndexBits);
                            nOffsetX = hdh.xoi(codeTables.xoh).sxf();
                            nOffsetY = hdh.xoi(codeTables.xoh).sxf();
                            hdk.adfh();
                            hdi.swx();
                        }
                        else
                        {
                            nRefIndex = (int)hdi.sww((long)nIndexBits, hdi.swv());
                            nOffsetX = hdi.swj(hdi.swq()).sxf();
                            nOffsetY = hdi.swj(hdi.swr()).sxf();
                        }
                        // The reference must come before the current block, either as an inherited
                        // tile or as an already decoded new block, so it is never null or forward.
                        if (nRefIndex < 0 || nRefIndex >= nCodeBlockCount + i)
                        {
                            throw new System.IO.InvalidDataException("Reference index out of range.");
                        }
                        PageRecord reference = allBlocks[nRefIndex];
                        PageRecord refinedBlock = new PageRecord(nWidth, nHeight, hdi, hdh, hdj);
                        refinedBlock.acaj(nSecondarySize, false, reference, nOffsetX, nOffsetY, vlcCodes, vlcValues);
                        allBlocks[nCodeBlockCount + i] = refinedBlock;
                    }
                }
                i++;
            }

            // After the group ends, one collective bitmap covering the group's total width is
            // decoded. A nonzero stored size hands decoding to acaj, and zero reads uncompressed
            // packed rows.
            if (useTables && nBlockKind == 0)
            {
                int nStoredSize = hdh.xoi(flagTable).sxf();
                hdk.adfh();
                PageRecord collective = new PageRecord(nTotalWidth, nHeight, hdi, hdh, hdj);
                if (nStoredSize != 0)
                {
                    collective.acaj(true, 0, false, false, (PageRecord)null, (short[])null, (short[])null, nStoredSize);
                }
                else
                {
                    int nLastBits = nTotalWidth % 8;
                    // Each row takes ceil(width/8) bytes, which is the same as (width+7)>>3, so
                    // the packed array holds exactly height times rowBytes values. The checked
                    // multiply throws on overflow.
                    int nRowBytes = (int)Math.Ceiling(nTotalWidth / 8d);
                    if (nHeight < 0 || nTotalWidth < 0)
                    {
                        throw new System.IO.InvalidDataException("Invalid block size.");
                    }
                    short[] packed = new short[checked(nHeight * (nTotalWidth + 7 >> 3))];
                    hdk.adff(packed);
                    short[][] rows = arrayAllocator.lly(nHeight, nRowBytes);
                    int nPacked = 0;
                    for (int row = 0; row < nHeight; row++)
                    {
                        for (int col = 0; col < nRowBytes; col++)
                        {
                            rows[row][col] = packed[nPacked];
                            nPacked++;
                        }
                    }

                    int nRow = 0;
                    int nColumn = 0;
                    // Bits are taken most significant first. Each byte before the last in a row
                    // gives eight columns, and the loop for the last byte stops at bit nLastBits,
                    // then ends the row and resets the column.
                    for (int row = 0; row < nHeight; row++)
                    {
                        for (int col = 0; col < nRowBytes; col++)
                        {
                            short bits = rows[row][col];
                            if (col != nRowBytes - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (bits & mask) >> bit;
                                    collective.acaj(nColumn, nRow, value);
                                    nColumn++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= nLastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (bits & mask) >> bit;
                                    collective.acaj(nColumn, nRow, value);
                                    nColumn++;
                                }
                                nRow++;
                                nColumn = 0;
                            }
                        }
                    }
                }

                // The collective bitmap is cut into side-by-side slices of the recorded widths.
                // Widths 4 and 5 give slices at x 0 and x 4 out of a total width of 9.
                int nOffset = 0;
                for (int k = nFirst; k < i; k++)
                {
                    allBlocks[nCodeBlockCount + k] = collective.acaj(nOffset, 0, blockLengths[k], nHeight);
                    nOffset += blockLengths[k];
                }
            }
        }

        this.tiles = new PageRecord[tileCount];
        int nKept = 0;
        i = 0;
        bool keep = false;
        // Runs alternate between skipping and keeping, starting with a skip. Runs 2 and 3 over 5
        // blocks skip blocks 0 and 1 and keep blocks 2 to 4. A run longer than the remaining
        // blocks or the free tile slots throws, and unfilled slots stay null.
        while (i < nCodeBlockCount + blockCount)
        {
            int nRun = useTables ? hdh.xoi(codeTables.xnt).sxf() : hdi.swj(hdi.swk()).sxf();
            if (nRun < 0 || nRun > nCodeBlockCount + blockCount - i)
            {
                throw new System.IO.InvalidDataException("Invalid run length.");
            }
            if (keep)
            {
                if (nRun > tileCount - nKept)
                {
                    throw new System.IO.InvalidDataException("Too many tiles.");
                }
                for (int n = 0; n < nRun; n++)
                {
                    tiles[nKept++] = allBlocks[i++];
                }
            }
            else
            {
                i += nRun;
            }
            keep = !keep;
        }

        int nAdvance = flagReader.GetFlagValue("");
        // Replacing the sinks here means a later decoder that shares them gets the advanced ones.
        if (!useTables && nAdvance == 1)
        {
            primarySink = primarySink.sxc();
            if (nBlockKind == 1)
            {
                secondarySink = secondarySink.sxc();
            }
        }

        this.hdk.adfh();
    }

    /// <summary>
    /// Returns the array itself, which is null before DecodeTiles.
    /// </summary>
    public PageRecord[] GetTiles()
    {
        return tiles;
    }
}
