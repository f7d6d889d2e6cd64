/*
 * Decodes a symbol dictionary segment into tile bitmaps and keeps the subset it exports for later
 * segments. Decode first calls ReadHeader, which loads the flag word, the adaptive pixel offsets
 * and the two counts. It then gathers the exported tiles of each referred segment whose hpa() is 0
 * as inputs and decodes the new tiles in height classes. It decodes them either with the Huffman
 * tables (fyj, ocs) or with the arithmetic decoder (fyk). Finally an alternating run-length list
 * picks which of the input and new tiles go into exportedTiles, which GetSegments returns and
 * which later decoders read when they refer to this segment.
 */
using System;
using System.IO;

internal class TileDecoder : ColorLookup
{
    /// <summary>
    /// Number of tiles this dictionary exports; ReadHeader overwrites it, and other decoders add it
    /// to their input count.
    /// </summary>
    private int tileCount;
    /// <summary>
    /// Number of tiles decoded from this segment itself, read by ReadHeader.
    /// </summary>
    private int newTileCount;
    /// <summary>
    /// Exported tiles, filled by the export loop at the end of Decode; it stays null until Decode
    /// has run.
    /// </summary>
    private RasterBuffer[] exportedTiles;
    private BitFlags flags;
    /// <summary>
    /// Decoding contexts that a later dictionary picks up through its lastInput when its
    /// contextUsed flag is set.
    /// </summary>
    private ColorProfile2 genericContext;
    private ColorProfile2 refinementContext;
    private ContextTables tables;
    private PointMapper mapper;
    private BlockGrid grid;
    /// <summary>
    /// Adaptive pixel offsets for generic decoding; ReadHeader fills all four pairs for template 0
    /// and only the first pair otherwise.
    /// </summary>
    private short[] atX;
    private short[] atY;
    /// <summary>
    /// Refinement offsets, filled only when refinement is on and the refinement template is 0.
    /// </summary>
    private short[] refinementAtX;
    private short[] refinementAtY;

    internal int TileCount
    {
        get { return this.tileCount; }
        set { this.tileCount = value; }
    }

    /// <summary>
    /// Allocates helpers and offset arrays; nothing is read from the stream until Decode.
    /// </summary>
    public TileDecoder(ColorSpaceInfo info)
        : base(info)
    {
        this.flags = new BitFlags();
        this.tables = new ContextTables();
        this.mapper = new PointMapper();
        this.grid = new BlockGrid();
        this.atX = new short[4];
        this.atY = new short[4];
        this.refinementAtX = new short[2];
        this.refinementAtY = new short[2];
    }

    public override void Decode()
    {
        int key = 8;
        // The header must be read first, because the counts and flags it sets drive every later
        // step.
        this.ReadHeader();

        int inputCount = 0;
        int referredCount = fyi.hpc();
        int[] referred = fyi.hpd();
        // Input count is the sum of exported tiles over referred segments whose hpa() is 0; each
        // such segment is cast to TileDecoder.
        for (int index = 0; index < referredCount; index++)
        {
            ColorLookup segment = fym.fxe(referred[index]);
            if (segment.fyi.hpa() == 0)
            {
                inputCount += ((TileDecoder)segment).tileCount;
            }
        }

        // The export count may not exceed the tiles available: with 3 inputs and 5 new tiles, an
        // export count of 9 throws.
        if (this.newTileCount < 0 || this.tileCount < 0 || (long)this.tileCount > (long)inputCount + this.newTileCount)
        {
            throw new InvalidDataException("Invalid symbol count in symbol dictionary.");
        }

        int codeLength = 0;
        // codeLength is the bit count needed to index any tile: for 5 tiles, limit goes 1, 2, 4
        // and stops at 8, giving 3; for 0 or 1 tiles it stays 0.
        for (int limit = 1; limit < inputCount + this.newTileCount; limit <<= 1)
        {
            codeLength++;
        }

        // Inputs fill the front of the array in reference order, and new tile i later goes to
        // index inputCount + i, so references can address both alike.
        RasterBuffer[] tiles = new RasterBuffer[inputCount + this.newTileCount];
        int position = 0;
        // Only the last qualifying referred dictionary is kept, as the source of reused contexts.
        TileDecoder lastInput = null;
        for (int index = 0; index < referredCount; index++)
        {
            ColorLookup segment = fym.fxe(referred[index]);
            if (segment.fyi.hpa() == 0)
            {
                lastInput = (TileDecoder)segment;
                for (int k = 0; k < lastInput.tileCount; k++)
                {
                    tiles[position++] = lastInput.exportedTiles[k];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key)) != 0;
        int heightSelection = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int widthSelection = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int sizeSelection = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int aggregateSelection = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        // Table selection applies only in Huffman mode; a selection value with no branch leaves
        // its table null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = this.tables.ocg;
            }
            else if (heightSelection == 1)
            {
                heightTable = this.tables.och;
            }

            if (widthSelection == 0)
            {
                widthTable = this.tables.oce;
            }
            else if (widthSelection == 1)
            {
                widthTable = this.tables.ocf;
            }

            if (sizeSelection == 0)
            {
                sizeTable = this.tables.ocd;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = this.tables.ocd;
            }
        }

        int contextUsed = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int template = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        if (!huffman)
        {
            // Contexts are inherited from the last input dictionary only when contextUsed is set
            // and such a dictionary exists; otherwise fresh state is passed as null.
            if (contextUsed != 0 && lastInput != null)
            {
                fyk.pqf(template, lastInput.genericContext);
            }
            else
            {
                fyk.pqf(template, (ColorProfile2)null);
            }
            fyk.pqf(codeLength);
            fyk.pqg();
        }

        int refineAggregate = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int refineTemplate = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        if (refineAggregate != 0)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                fyk.ppr(refineTemplate, lastInput.refinementContext);
            }
            else
            {
                fyk.ppr(refineTemplate, (ColorProfile2)null);
            }
        }

        int[] widths = new int[this.newTileCount];
        int height = 0;
        int tileIndex = 0;
        // Each pass of the outer loop decodes one height class: a height delta added to the
        // running height, then tiles of that height until the width cursor ends the class.
        while (tileIndex < this.newTileCount)
        {
            int heightDelta;
            if (huffman)
            {
                heightDelta = fyj.ocs(heightTable).pqo();
            }
            else
            {
                heightDelta = fyk.ppr(fyk.ppq()).pqo();
            }
            height += heightDelta;

            int width = 0;
            int totalWidth = 0;
            int classStart = tileIndex;
            while (true)
            {
                SegmentCursor cursor;
                if (huffman)
                {
                    cursor = fyj.ocs(widthTable);
                }
                else
                {
                    cursor = fyk.ppr(fyk.ppr());
                }

                // A false pqp() marks the end of the current height class.
                if (!cursor.pqp())
                {
                    break;
                }

                // More tiles in the stream than the header's new count is rejected before any
                // array is indexed.
                if (tileIndex >= this.newTileCount)
                {
                    throw new InvalidDataException("Too many symbols in symbol dictionary.");
                }

                int widthDelta = cursor.pqo();
                width += widthDelta;

                // In Huffman mode without refinement only the widths are collected here; the
                // bitmaps of the class are decoded together after the inner loop.
                if (huffman && refineAggregate == 0)
                {
                    widths[tileIndex] = width;
                    totalWidth += width;
                }
                else if (refineAggregate == 1)
                {
                    int instanceCount;
                    if (huffman)
                    {
                        instanceCount = fyj.ocs(aggregateTable).pqo();
                    }
                    else
                    {
                        instanceCount = fyk.ppr(fyk.ppu()).pqo();
                    }

                    // A count other than 1 decodes the tile as an aggregate of instances drawn
                    // from the tiles known so far; exactly 1 means a single refinement of one
                    // earlier tile.
                    if (instanceCount != 1)
                    {
                        RasterBuffer aggregate = new RasterBuffer(width, height, fyk, fyj, fyl);
                        aggregate.ecq(huffman, true, instanceCount, 0, inputCount + tileIndex, (int[][])null, codeLength, tiles, 0, 0, false, 1, 0, this.tables.oci, this.tables.ock, this.tables.ocn, this.tables.ocr, this.tables.ocr, this.tables.ocr, this.tables.ocr, this.tables.ocd, refineTemplate, this.refinementAtX, this.refinementAtY, fym);
                        tiles[inputCount + tileIndex] = aggregate;
                    }
                    else
                    {
                        int referenceId;
                        int refineX;
                        int refineY;
                        if (huffman)
                        {
                            // In Huffman mode the reference id is read as a raw codeLength-bit
                            // value, the offsets come from table ocr, and the reader is then
                            // realigned.
                            referenceId = fym.fxd(codeLength);
                            refineX = fyj.ocs(this.tables.ocr).pqo();
                            refineY = fyj.ocs(this.tables.ocr).pqo();
                            fym.fxc();
                            fyk.pqg();
                        }
                        else
                        {
                            referenceId = (int)fyk.pqf((long)codeLength, fyk.pqe());
                            refineX = fyk.ppr(fyk.ppz()).pqo();
                            refineY = fyk.ppr(fyk.pqa()).pqo();
                        }

                        // The reference must name a tile decoded before this one: any input, or a
                        // new tile with a smaller index.
                        if (referenceId < 0 || referenceId >= inputCount + tileIndex)
                        {
                            throw new InvalidDataException("Invalid symbol reference in symbol dictionary.");
                        }

                        RasterBuffer reference = tiles[referenceId];
                        RasterBuffer refined = new RasterBuffer(width, height, fyk, fyj, fyl);
                        refined.ecq(refineTemplate, false, reference, refineX, refineY, this.refinementAtX, this.refinementAtY);
                        tiles[inputCount + tileIndex] = refined;
                    }
                }
                else
                {
                    // Plain generic region decoding with the template and adaptive offsets from
                    // the header.
                    RasterBuffer generic = new RasterBuffer(width, height, fyk, fyj, fyl);
                    generic.ecq(false, template, false, false, (RasterBuffer)null, this.atX, this.atY, 0);
                    tiles[inputCount + tileIndex] = generic;
                }

                tileIndex++;
            }

            // The class bitmap is one image whose width is the sum of the class widths; tiles are
            // cut from it below.
            if (huffman && refineAggregate == 0)
            {
                int collectiveSize = fyj.ocs(sizeTable).pqo();
                fym.fxc();
                RasterBuffer collective = new RasterBuffer(totalWidth, height, fyk, fyj, fyl);
                // A nonzero size means the class bitmap is coded and decoded from that many bytes;
                // zero means raw packed rows follow.
                if (collectiveSize != 0)
                {
                    collective.ecq(true, 0, false, false, (RasterBuffer)null, (short[])null, (short[])null, collectiveSize);
                }
                else
                {
                    int remainder = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    // Each row takes whole bytes: totalWidth 10 gives 2 bytes per row, so a height
                    // of 2 reads 4 bytes.
                    short[] data = new short[height * (totalWidth + 7 >> 3)];
                    fym.fxa(data);
                    short[][] rows = this.grid.kri(height, bytesPerRow);
                    int offset = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < bytesPerRow; col++)
                        {
                            rows[row][col] = data[offset];
                            offset++;
                        }
                    }

                    int y = 0;
                    int x = 0;
                    // Bits are written most significant first, and the last byte of each row also
                    // advances y and resets x for the next row.
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < bytesPerRow; col++)
                        {
                            short bits = rows[row][col];
                            if (col != bytesPerRow - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    int mask = 1 << bit;
                                    collective.ecq(x, y, (bits & mask) >> bit);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= remainder; bit--)
                                {
                                    int mask = 1 << bit;
                                    collective.ecq(x, y, (bits & mask) >> bit);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                int offsetX = 0;
                // Tiles are cut left to right in decode order: widths 3 and 5 give slices at x 0
                // and x 3.
                for (int k = classStart; k < tileIndex; k++)
                {
                    tiles[inputCount + k] = collective.ecq(offsetX, 0, widths[k], height);
                    offsetX += widths[k];
                }
            }
        }

        this.exportedTiles = new RasterBuffer[this.tileCount];
        int exported = 0;
        bool exporting = false;
        // Export flags are read as alternating runs over all tiles, starting with a run that is
        // not exported, until every tile is covered; a run of 0 only flips the state.
        tileIndex = 0;
        while (tileIndex < inputCount + this.newTileCount)
        {
            int runLength;
            if (huffman)
            {
                runLength = fyj.ocs(this.tables.ocd).pqo();
            }
            else
            {
                runLength = fyk.ppr(fyk.pps()).pqo();
            }

            // A run may not pass the end of the tile list: with 8 tiles and 6 already covered, a
            // run of 3 throws.
            if (runLength < 0 || runLength > inputCount + this.newTileCount - tileIndex)
            {
                throw new InvalidDataException("Invalid export run length in symbol dictionary.");
            }

            if (exporting)
            {
                // Exported runs are also bounded by the room left in exportedTiles, as sized by
                // the header count.
                if (runLength > this.tileCount - exported)
                {
                    throw new InvalidDataException("Too many exported symbols in symbol dictionary.");
                }
                for (int k = 0; k < runLength; k++)
                {
                    this.exportedTiles[exported++] = tiles[tileIndex++];
                }
            }
            else
            {
                tileIndex += runLength;
            }

            exporting = !exporting;
        }

        int retained = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        // Contexts are kept only for arithmetic coding when the retained flag is 1, so that a
        // later dictionary can resume from them.
        if (!huffman && retained == 1)
        {
            this.genericContext = this.genericContext.pql();
            if (refineAggregate == 1)
            {
                this.refinementContext = this.refinementContext.pql();
            }
        }

        fym.fxc();
    }

    /// <summary>
    /// Reads the two flag bytes, then the optional offset bytes, then two four-byte counts; this
    /// order follows the stream layout, and reading out of order would shift every field.
    /// </summary>
    private void ReadHeader()
    {
        int key = 16;
        short[] flagBytes = new short[2];
        fym.fxa(flagBytes);
        int flagValue = this.mapper.wtz(flagBytes);
        this.flags.setFlags(flagValue);
        int huffman = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int template = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        if (huffman == 0)
        {
            // Template 0 has four adaptive pixels; the other templates read a single pair.
            if (template == 0)
            {
                this.atX[0] = fyp();
                this.atY[0] = fyp();
                this.atX[1] = fyp();
                this.atY[1] = fyp();
                this.atX[2] = fyp();
                this.atY[2] = fyp();
                this.atX[3] = fyp();
                this.atY[3] = fyp();
            }
            else
            {
                this.atX[0] = fyp();
                this.atY[0] = fyp();
            }
        }

        int refineAggregate = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        int refineTemplate = this.flags.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        if (refineAggregate != 0 && refineTemplate == 0)
        {
            this.refinementAtX[0] = fyp();
            this.refinementAtY[0] = fyp();
            this.refinementAtX[1] = fyp();
            this.refinementAtY[1] = fyp();
        }

        // The first count is the number of exported tiles, the second the number of new tiles.
        short[] exportBytes = new short[4];
        fym.fxa(exportBytes);
        this.tileCount = this.mapper.wty(exportBytes);

        short[] newBytes = new short[4];
        fym.fxa(newBytes);
        this.newTileCount = this.mapper.wty(newBytes);
    }

    /// <summary>
    /// Returns null if Decode has not yet run.
    /// </summary>
    public RasterBuffer[] GetSegments()
    {
        return this.exportedTiles;
    }
}
