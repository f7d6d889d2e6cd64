/*
 * Decodes one segment of tiles. A header supplies a flag word, optional adaptive-position pairs,
 * and the exported and new tile counts. DecodeTiles then gathers the tiles exported by referred
 * type 0 segments, decodes the new tiles in classes that share one height, and finally picks which
 * of all these tiles this segment exports into kbv. Decoding uses either tables from kbz through
 * gtf or the arithmetic decoder gtg, as chosen by a flag. Segments that refer to this one read its
 * kbt, kbv, kbx and kby.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal partial class TileSetDecoder : DecoderBase
{
    /// <summary>
    /// Returns kbt, the number of tiles this segment exports; ReadHeader sets it while decoding.
    /// </summary>
    internal int GetCount()
    {
        return this.kbt;
    }

    /// <summary>
    /// ReadHeader also writes kbt, so a count set before DecodeTiles is replaced; referring
    /// segments add kbt into their imported total.
    /// </summary>
    internal void SetCount(
        Int32 count
    )
    {
        this.kbt = count;
        return;
    }

    /// <summary>
    /// Creates the flag reader, the table set kbz, kca (which turns header bytes into integers),
    /// the pixel mapper, and the position arrays that ReadHeader fills.
    /// </summary>
    public TileSetDecoder(DocumentContext context)
        : base(context)
    {
        this.kbw = new FlagReader();
        this.kbz = new TableSet();
        this.kca = new CodeDecoder();
        this.kcb = new PixelMapper();
        // Room for up to four (kcc, kcd) pairs, the number read when template is 0; other
        // templates fill only index 0.
        this.kcc = new Int16[4];
        this.kcd = new Int16[4];
        // kce and kcf hold the two refinement position pairs, read only when refinement is on with
        // refinement template 0.
        this.kce = new Int16[2];
        this.kcf = new Int16[2];
    }

    /// <summary>
    /// Every flag read passes the same key, and the reads are told apart only by their order, so
    /// reordering them changes which value each variable receives.
    /// </summary>
    public override void DecodeTiles()
    {
        Int32 flagKey = 8;

        // Must run first, because it loads the flag word into kbw and sets kbt and kbu, which
        // everything below depends on.
        this.ReadHeader();

        IList refinementSegments = new ArrayList();
        Int32 importedCount = 0;
        // The referred-segment count and id list come from gte, and gti.abet resolves each id to a
        // decoder.
        Int32 segmentCount = this.gte.hxb();
        Int32[] segmentIds = this.gte.hxc();

        for (Int32 segmentIndex = 0; segmentIndex < segmentCount; segmentIndex++)
        {
            DecoderBase segment = this.gti.abet(segmentIds[segmentIndex]);
            Int32 segmentType = segment.gte.hwz();
            // Type 0 segments add their exported tiles to the imported total, type 53 segments are
            // collected in refinementSegments, and any other type is ignored.
            if (segmentType == 0)
            {
                importedCount += ((TileSetDecoder)segment).kbt;
            }
            else if (segmentType == 53)
            {
                refinementSegments.Add(segment);
            }
        }

        Int32 codeLength = 0;
        Int32 index;
        // codeLength is the smallest n with 2^n >= imported + new. For 5 tiles, index runs 1, 2,
        // 4, 8 and gives 3; for 0 or 1 tiles the loop never runs and the result is 0.
        for (index = 1; index < importedCount + this.kbu; index <<= 1)
        {
            codeLength++;
        }

        // Imported tiles fill the front of allTiles in referred-segment order, and new tile i goes
        // to importedCount + i.
        Block[] allTiles = new Block[importedCount + this.kbu];
        Int32 tileIndex = 0;
        TileSetDecoder lastSource = null;
        // This second pass copies the exported tiles. lastSource ends as the last type 0 segment,
        // whose retained contexts can be reused below.
        for (index = 0; index < segmentCount; index++)
        {
            DecoderBase source = this.gti.abet(segmentIds[index]);
            if (source.gte.hwz() == 0)
            {
                lastSource = (TileSetDecoder)source;
                for (Int32 sourceIndex = 0; sourceIndex < lastSource.kbt; sourceIndex++)
                {
                    allTiles[tileIndex++] = lastSource.kbv[sourceIndex];
                }
            }
        }

        Int32[][] heightTable = null;
        Int32[][] widthTable = null;
        Int32[][] sizeTable = null;
        Int32[][] aggregateTable = null;
        // Any nonzero value counts as Huffman coding; the four selectors after it pick tables only
        // when it is set.
        bool huffmanCoded = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
        Int32 heightSelector = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 widthSelector = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 sizeSelector = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 aggregateSelector = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));

        if (huffmanCoded)
        {
            // Selector 0 or 1 picks one of two kbz tables, and any other value leaves the table
            // null.
            if (heightSelector == 0)
            {
                heightTable = this.kbz.vru;
            }
            else if (heightSelector == 1)
            {
                heightTable = this.kbz.vrv;
            }

            if (widthSelector == 0)
            {
                widthTable = this.kbz.vrs;
            }
            else if (widthSelector == 1)
            {
                widthTable = this.kbz.vrt;
            }

            // Size and aggregate tables are taken only for selector 0; otherwise they stay null.
            if (sizeSelector == 0)
            {
                sizeTable = this.kbz.vrr;
            }

            if (aggregateSelector == 0)
            {
                aggregateTable = this.kbz.vrr;
            }
        }

        // These two flags are read whatever the coding mode, which keeps the read order fixed.
        Int32 contextUsed = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 template = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        // In arithmetic mode the decoder gets the template plus lastSource.kbx when context reuse
        // is flagged and a type 0 segment was referred; otherwise it gets null.
        if (!huffmanCoded)
        {
            if ((contextUsed != 0) && (lastSource != null))
            {
                this.gtg.rcu(template, lastSource.kbx);
            }
            else
            {
                this.gtg.rcu(template, (RenderTarget)null);
            }
            // codeLength is passed to the decoder here as well as at each reference-index read
            // below.
            this.gtg.rcu(codeLength);
            this.gtg.rcv();
        }

        Int32 refinementAggregate = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 refinementTemplate = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        // Refinement setup mirrors the arithmetic setup with lastSource.kby as the reused context.
        // It runs whenever refinementAggregate is nonzero, in either coding mode.
        if (refinementAggregate != 0)
        {
            if ((contextUsed != 0) && (lastSource != null))
            {
                this.gtg.rch(refinementTemplate, lastSource.kby);
            }
            else
            {
                this.gtg.rch(refinementTemplate, (RenderTarget)null);
            }
        }

        // widths keeps each new tile's width, which is needed only to cut the collective bitmap in
        // the Huffman path without refinement.
        Int32[] widths = new Int32[this.kbu];
        Int32 height = 0;
        index = 0;
        // Each outer pass decodes one class of tiles sharing a height, until kbu new tiles exist.
        while (index < this.kbu)
        {
            Int32 heightDelta = 0;
            if (huffmanCoded)
            {
                heightDelta = this.gtf.vsg(heightTable).rdd();
            }
            else
            {
                heightDelta = this.gtg.rch(this.gtg.rcg()).rdd();
            }
            // Heights are cumulative across classes: deltas 5 then 2 give classes of height 5 and
            // 7.
            height += heightDelta;
            Int32 width = 0;
            Int32 totalWidth = 0;
            // firstInClass marks where this class starts in widths, for slicing the collective
            // bitmap afterwards.
            Int32 firstInClass = index;

            // Widths are cumulative within a class and restart at 0 for each class; the class ends
            // when rde() reports false.
            while (true)
            {
                spr3925 widthResult;
                if (huffmanCoded)
                {
                    widthResult = this.gtf.vsg(widthTable);
                }
                else
                {
                    widthResult = this.gtg.rch(this.gtg.rch());
                }
                if (!widthResult.rde())
                {
                    break;
                }
                Int32 widthDelta = widthResult.rdd();
                width += widthDelta;

                // Huffman coding without refinement defers building the tile until the whole class
                // is read.
                if (huffmanCoded && (refinementAggregate == 0))
                {
                    widths[index] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate == 1)
                {
                    // With refinementAggregate equal to 1 an instance count is read: exactly 1
                    // refines one existing tile, while any other count is passed with allTiles and
                    // this tile's slot to the longer aaad overload.
                    Int32 instanceCount = 0;
                    if (huffmanCoded)
                    {
                        instanceCount = this.gtf.vsg(aggregateTable).rdd();
                    }
                    else
                    {
                        instanceCount = this.gtg.rch(this.gtg.rcj()).rdd();
                    }

                    if (instanceCount == 1)
                    {
                        Int32 referenceIndex;
                        Int32 offsetX;
                        Int32 offsetY;
                        if (huffmanCoded)
                        {
                            // The reference index is read using codeLength and selects an entry of
                            // allTiles; the offsets use table vsf in the Huffman path.
                            referenceIndex = this.gti.abes(codeLength);
                            offsetX = this.gtf.vsg(this.kbz.vsf).rdd();
                            offsetY = this.gtf.vsg(this.kbz.vsf).rdd();
                            this.gti.aber();
                            this.gtg.rcv();
                        }
                        else
                        {
                            referenceIndex = (Int32)this.gtg.rcu((long)codeLength, this.gtg.rct());
                            offsetX = this.gtg.rch(this.gtg.rco()).rdd();
                            offsetY = this.gtg.rch(this.gtg.rcp()).rdd();
                        }
                        // allTiles[referenceIndex] must already be filled, so the reference must
                        // be an imported tile or a new tile decoded earlier.
                        Block reference = allTiles[referenceIndex];
                        Block tile = new Block(
                            width,
                            height,
                            this.gtg,
                            this.gtf,
                            this.gth
                        );
                        tile.aaad(
                            refinementTemplate,
                            false,
                            reference,
                            offsetX,
                            offsetY,
                            this.kce,
                            this.kcf
                        );
                        allTiles[importedCount + index] = tile;
                    }
                    else
                    {
                        Block tile = new Block(
                            width,
                            height,
                            this.gtg,
                            this.gtf,
                            this.gth
                        );
                        tile.aaad(
                            huffmanCoded,
                            true,
                            instanceCount,
                            0,
                            importedCount + index,
                            (Int32[][])null,
                            codeLength,
                            allTiles,
                            0,
                            0,
                            false,
                            1,
                            0,
                            this.kbz.vrw,
                            this.kbz.vry,
                            this.kbz.vsb,
                            this.kbz.vsf,
                            this.kbz.vsf,
                            this.kbz.vsf,
                            this.kbz.vsf,
                            this.kbz.vrr,
                            refinementTemplate,
                            this.kce,
                            this.kcf,
                            this.gti
                        );
                        allTiles[importedCount + index] = tile;
                    }
                }
                else
                {
                    // Reached for arithmetic coding without refinement and for refinementAggregate
                    // values other than 0 or 1; the tile is decoded with template and the
                    // positions in kcc and kcd.
                    Block tile = new Block(
                        width,
                        height,
                        this.gtg,
                        this.gtf,
                        this.gth
                    );
                    tile.aaad(
                        false,
                        template,
                        false,
                        false,
                        (Block)null,
                        this.kcc,
                        this.kcd,
                        0
                    );
                    allTiles[importedCount + index] = tile;
                }
                // index counts new tiles across all classes and is also the slot offset after
                // importedCount.
                index++;
            }

            // After a Huffman class without refinement, all of its tiles are decoded as one bitmap
            // totalWidth wide and then cut apart.
            if (huffmanCoded && (refinementAggregate == 0))
            {
                // A nonzero collectiveSize sends the bitmap through the sized aaad call; zero
                // means it is stored as raw bytes.
                Int32 collectiveSize = this.gtf.vsg(sizeTable).rdd();
                this.gti.aber();
                Block collective = new Block(
                    totalWidth,
                    height,
                    this.gtg,
                    this.gtf,
                    this.gth
                );
                if (collectiveSize != 0)
                {
                    collective.aaad(
                        true,
                        0,
                        false,
                        false,
                        (Block)null,
                        (Int16[])null,
                        (Int16[])null,
                        collectiveSize
                    );
                }
                else
                {
                    // lastBits counts the unused low bits of each row's final byte. totalWidth 13
                    // gives 13 % 8 = 5 and (8 - 5) % 8 = 3, so bits 7 to 3 carry the last 5
                    // pixels; a multiple of 8 gives 0.
                    Int32 lastBits = (8 - totalWidth % 8) % 8;
                    // Rounds up, so 13 pixels need 2 bytes per row, the same per-row value that
                    // byteCount gets from (totalWidth + 7) >> 3.
                    Int32 bytesPerRow = (Int32)Math.Ceiling(totalWidth / 8d);
                    Int32 byteCount = height * ((totalWidth + 7) >> 3);
                    Int16[] rawBytes = new Int16[byteCount];
                    this.gti.abep(rawBytes);
                    // The raw bytes, filled by gti.abep, are copied row by row into a height by
                    // bytesPerRow array from kcb.kbr.
                    Int16[][] rows = this.kcb.kbr(height, bytesPerRow);
                    Int32 byteIndex = 0;
                    for (Int32 row = 0; row < height; row++)
                    {
                        for (Int32 column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = rawBytes[byteIndex];
                            byteIndex++;
                        }
                    }

                    Int32 pixelY = 0;
                    Int32 pixelX = 0;
                    for (Int32 rowIndex = 0; rowIndex < height; rowIndex++)
                    {
                        for (Int32 byteInRow = 0; byteInRow < bytesPerRow; byteInRow++)
                        {
                            // Pixels are taken most significant bit first. Only a row's final byte
                            // stops at lastBits, and it also moves pixelY down and resets pixelX,
                            // so pixelY follows rowIndex.
                            if (byteInRow == bytesPerRow - 1)
                            {
                                Int16 currentByte = rows[rowIndex][byteInRow];
                                for (Int32 bit = 7; bit >= lastBits; bit--)
                                {
                                    Int16 mask = (Int16)(1 << bit);
                                    Int32 pixel = (currentByte & mask) >> bit;
                                    collective.aaad(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                                pixelY++;
                                pixelX = 0;
                            }
                            else
                            {
                                Int16 currentByte = rows[rowIndex][byteInRow];
                                for (Int32 bit = 7; bit >= 0; bit--)
                                {
                                    Int16 mask = (Int16)(1 << bit);
                                    Int32 pixel = (currentByte & mask) >> bit;
                                    collective.aaad(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                        }
                    }
                }

                // Each member is cut at the running x offset with full class height: widths 5 and
                // 8 give sub-blocks at x = 0 and x = 5.
                Int32 offset = 0;
                for (Int32 member = firstInClass; member < index; member++)
                {
                    allTiles[importedCount + member] = collective.aaad(offset, 0, widths[member], height);
                    offset += widths[member];
                }
            }
        }

        // Run lengths alternate between skipped and exported, starting with skipped, across all
        // imported and new tiles; kbv has room for exactly kbt tiles.
        this.kbv = new Block[this.kbt];
        Int32 exportIndex = 0;
        bool exportFlag = false;
        index = 0;
        while (index < importedCount + this.kbu)
        {
            Int32 runLength = 0;
            if (huffmanCoded)
            {
                runLength = this.gtf.vsg(this.kbz.vrr).rdd();
            }
            else
            {
                runLength = this.gtg.rch(this.gtg.rci()).rdd();
            }
            // For example, runs 2 then 3 over five tiles skip tiles 0 and 1 and export tiles 2 to
            // 4.
            if (exportFlag)
            {
                for (Int32 run = 0; run < runLength; run++)
                {
                    this.kbv[exportIndex++] = allTiles[index++];
                }
            }
            else
            {
                index += runLength;
            }
            exportFlag = !exportFlag;
        }

        // With arithmetic coding and this flag at 1, kbx (and kby when refinementAggregate is 1)
        // is replaced by its rda() result, which later segments reach through lastSource.
        Int32 contextRetained = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        if (!huffmanCoded && (contextRetained == 1))
        {
            this.kbx = this.kbx.rda();
            if (refinementAggregate == 1)
            {
                this.kby = this.kby.rda();
            }
        }
        this.gti.aber();
    }

    /// <summary>
    /// Reads the header in stream order: two flag bytes, position pairs depending on the flags,
    /// then two four-byte counts.
    /// </summary>
    private void ReadHeader()
    {
        Int32 flagKey = 12;
        Int16[] flagBytes = new Int16[2];

        // kca.kdk turns the two flag bytes into the flag word that every later GetFlagValue call
        // reads from kbw.
        this.gti.abep(flagBytes);
        Int32 flags = this.kca.kdk(flagBytes);

        this.kbw.setFlags(flags);

        Int32 huffmanCoded = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 template = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        // Positions are read only in arithmetic mode, alternating kcc and kcd entries as they
        // appear: template 0 reads four pairs, and any other template reads one.
        if (huffmanCoded == 0)
        {
            if (template == 0)
            {
                this.kcc[0] = this.gtl();
                this.kcd[0] = this.gtl();
                this.kcc[1] = this.gtl();
                this.kcd[1] = this.gtl();
                this.kcc[2] = this.gtl();
                this.kcd[2] = this.gtl();
                this.kcc[3] = this.gtl();
                this.kcd[3] = this.gtl();
            }
            else
            {
                this.kcc[0] = this.gtl();
                this.kcd[0] = this.gtl();
            }
        }

        Int32 refinementAggregate = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        Int32 refinementTemplate = this.kbw.GetFlagValue(PdfNamedAction.b("", flagKey));
        // Read only when refinement is on and its template is 0; otherwise kce and kcf keep their
        // earlier contents, which are zeros after construction.
        if ((refinementAggregate != 0) && (refinementTemplate == 0))
        {
            this.kce[0] = this.gtl();
            this.kcf[0] = this.gtl();
            this.kce[1] = this.gtl();
            this.kcf[1] = this.gtl();
        }
        Int16[] exportedBytes = new Int16[4];

        this.gti.abep(exportedBytes);
        Int32 exportedCount = this.kca.kdj(exportedBytes);

        // kbt is the exported count, read before the new count; DecodeTiles sizes kbv from it.
        this.kbt = exportedCount;

        Int16[] newBytes = new Int16[4];

        this.gti.abep(newBytes);
        Int32 newCount = this.kca.kdj(newBytes);

        // kbu is the number of new tiles, which bounds the class loop and the size of widths in
        // DecodeTiles.
        this.kbu = newCount;
    }

    /// <summary>
    /// Returns the tiles DecodeTiles chose for export, kbt entries long.
    /// </summary>
    public Block[] GetTiles()
    {
        return this.kbv;
    }
}
