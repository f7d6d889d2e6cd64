/*
 * Decodes a dictionary of bitmap symbols from segment data and keeps the exported subset for later
 * segments. Decode first calls ReadHeader, which loads the flag word into pkm and reads adaptive
 * values and the exported and new symbol counts (pkj, pkk). It then gathers input symbols from
 * referred segments of type 0 and decodes pkk new symbols grouped by height, using either kkn with
 * tables from pkp (useHuffman) or kko. Last, it picks exported symbols into pkl by alternating run
 * lengths. GetSegments and TileCount expose the result, and other instances read pkj and pkl
 * directly.
 */
using System;
partial class RasterTileDecoder:GlyphItem
{
    /// <summary>
    /// This is the exported symbol count, the same field that ReadHeader fills and Decode uses to
    /// size pkl. Decoders that refer to this segment sum it to count their input symbols.
    /// </summary>
    internal int TileCount
    {
        get
        {
            return this.pkj;
        }
        
        set
        {
            this.pkj = value;
        }
        
    }
    /// <summary>
    /// Creates the helpers that Decode relies on. pks/pkt hold up to four adaptive value pairs and
    /// pku/pkv hold two, the most that ReadHeader reads.
    /// </summary>
    public RasterTileDecoder(DecodeContext context) : base(context)
    {
        this.pkm = (new FlagReader2());
        this.pkp = (new OffsetTable());
        this.pkq = (new RecordPacker());
        this.pkr = (new RowBuffer());
        this.pks = (new short[4]);
        this.pkt = (new short[4]);
        this.pku = (new short[2]);
        this.pkv = (new short[2]);
    }
    public override void Decode()
    {
        int stringKey = 18;
        // ReadHeader must run first because it sets the flags that every later GetFlagValue reads
        // and fills pkj, pkk and the adaptive arrays.
        this.ReadHeader();
        System.Collections.IList tables = new System.Collections.ArrayList();
        int inputCount = 0;
        int referredCount = this.kkm.mut();
        int[] referredSegments = this.kkm.muu();
        // In the first pass over referred segments, type 0 segments are cast to this class and
        // their exported counts are summed into inputCount. Type 53 segments are collected into
        // tables.
        for (int index = 0; index < referredCount; index++)
        {
            GlyphItem segment = this.kkq.aniy(referredSegments[index]);
            int segmentType = segment.kkm.mur();
            if (segmentType == 0)
            {
                inputCount += ((RasterTileDecoder)segment).pkj;
            }
            else if (segmentType == 53)
            {
                tables.Add(segment);
            }
        }
        
        // codeLength is the smallest n with 2^n >= inputCount + pkk, and it is passed wherever a
        // symbol index is read. Example: 5 symbols step limit through 1, 2, 4 and 8, giving n = 3.
        // A single symbol gives 0.
        int codeLength = 0;
        for (int limit = 1; limit < inputCount + this.pkk; limit <<= 1)
        {
            codeLength++;
        }
        
        // Input symbols fill slots 0 to inputCount-1 in referral order, and new symbol k goes to
        // slot inputCount + k.
        BitmapCell[] symbols = new BitmapCell[inputCount + this.pkk];
        int symbolIndex = 0;
        RasterTileDecoder lastDictionary = null;
        // The second pass copies each type 0 segment's exported symbols and leaves lastDictionary
        // at the last one, so its contexts can be reused below.
        for (int index = 0; index < referredCount; index++)
        {
            GlyphItem segment = this.kkq.aniy(referredSegments[index]);
            if (segment.kkm.mur() == 0)
            {
                lastDictionary = (RasterTileDecoder)segment;
                for (int inputIndex = 0; inputIndex < lastDictionary.pkj; inputIndex++)
                {
                    symbols[symbolIndex++] = lastDictionary.pkl[inputIndex];
                }
            }
        }
        
        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] bitmapSizeTable = null;
        int[][] aggregateTable = null;
        bool useHuffman = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
        int heightSelection = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int widthSelection = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int bitmapSizeSelection = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int aggregateSelection = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Tables are chosen only when useHuffman is set. A selection value other than the ones
        // tested leaves that table null.
        if (useHuffman)
        {
            if (heightSelection == 0)
            {
                heightTable = this.pkp.aghx;
            }
            else if (heightSelection == 1)
            {
                heightTable = this.pkp.aghy;
            }
            
            if (widthSelection == 0)
            {
                widthTable = this.pkp.aghv;
            }
            else if (widthSelection == 1)
            {
                widthTable = this.pkp.aghw;
            }
            
            if (bitmapSizeSelection == 0)
            {
                bitmapSizeTable = this.pkp.aghu;
            }
            
            if (aggregateSelection == 0)
            {
                aggregateTable = this.pkp.aghu;
            }
        }
        
        int contextUsed = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Without useHuffman, the generic context comes from lastDictionary.pkn when contextUsed
        // is set and a type 0 segment was referred. Otherwise a null sink is passed.
        if (!useHuffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                this.kko.aaob(template, lastDictionary.pkn);
            }
            else
            {
                this.kko.aaob(template, (ContentSink)null);
            }
            
            this.kko.aaob(codeLength);
            this.kko.aaoc();
        }
        
        int refinementAggregate = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // The refinement context is chosen the same way on either branch, but only when
        // refinementAggregate is nonzero.
        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                this.kko.aano(refinementTemplate, lastDictionary.pko);
            }
            else
            {
                this.kko.aano(refinementTemplate, (ContentSink)null);
            }
        }
        
        // Each pass of the outer loop is one height class. height is a running sum of decoded
        // deltas, so each class's height depends on every class before it.
        int[] widths = new int[this.pkk];
        int height = 0;
        int symbol = 0;
        while (symbol < this.pkk)
        {
            int deltaHeight;
            if (useHuffman)
            {
                deltaHeight = this.kkn.agij(heightTable).aaok();
            }
            else
            {
                deltaHeight = this.kko.aano(this.kko.aann()).aaok();
            }
            
            height += deltaHeight;
            int symbolWidth = 0;
            int totalWidth = 0;
            int firstSymbol = symbol;
            // Each iteration of the inner loop decodes one symbol, until the width result reports
            // aaol(). Widths also build up as deltas within the class, and decoding more than pkk
            // symbols throws.
            while (true)
            {
                ByteCursor widthResult;
                if (useHuffman)
                {
                    widthResult = this.kkn.agij(widthTable);
                }
                else
                {
                    widthResult = this.kko.aano(this.kko.aano());
                }
                
                if (widthResult.aaol())
                {
                    break;
                }
                
                if (symbol >= this.pkk)
                {
                    throw new System.IO.InvalidDataException();
                }
                
                symbolWidth += widthResult.aaok();
                // With useHuffman and no refinement, no bitmap is decoded per symbol. Instead,
                // widths are recorded so the class's collective bitmap can be split after the
                // inner loop.
                if (useHuffman && refinementAggregate == 0)
                {
                    widths[symbol] = symbolWidth;
                    totalWidth += symbolWidth;
                }
                else if (refinementAggregate == 1)
                {
                    int instanceCount;
                    if (useHuffman)
                    {
                        instanceCount = this.kkn.agij(aggregateTable).aaok();
                    }
                    else
                    {
                        instanceCount = this.kko.aano(this.kko.aanq()).aaok();
                    }
                    
                    // A count of 1 refines a single earlier symbol. Any other count builds the
                    // symbol as an aggregate over the symbols decoded so far.
                    if (instanceCount == 1)
                    {
                        int referenceIndex;
                        int deltaX;
                        int deltaY;
                        if (useHuffman)
                        {
                            referenceIndex = this.kkq.anix(codeLength);
                            deltaX = this.kkn.agij(this.pkp.agii).aaok();
                            deltaY = this.kkn.agij(this.pkp.agii).aaok();
                            this.kkq.aniw();
                            this.kko.aaoc();
                        }
                        else
                        {
                            referenceIndex = (int)this.kko.aaob((long)codeLength, this.kko.aaoa());
                            deltaX = this.kko.aano(this.kko.aanv()).aaok();
                            deltaY = this.kko.aano(this.kko.aanw()).aaok();
                        }
                        
                        // The reference must already exist, either as an input symbol or as a new
                        // symbol decoded before this one. Indices of inputCount + symbol or higher
                        // are rejected.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + symbol)
                        {
                            throw new System.IO.InvalidDataException();
                        }
                        
                        BitmapCell reference = symbols[referenceIndex];
                        // The refined bitmap takes the running width and the class height and uses
                        // the pku/pkv adaptive values.
                        BitmapCell refined = new BitmapCell(symbolWidth, height, this.kko, this.kkn, this.kkp);
                        refined.altj(refinementTemplate, false, reference, deltaX, deltaY, this.pku, this.pkv);
                        symbols[inputCount + symbol] = refined;
                    }
                    else
                    {
                        BitmapCell aggregate = new BitmapCell(symbolWidth, height, this.kko, this.kkn, this.kkp);
                        aggregate.altj(useHuffman, true, instanceCount, 0, inputCount + symbol, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, this.pkp.aghz, this.pkp.agib, this.pkp.agie, this.pkp.agii, this.pkp.agii, this.pkp.agii, this.pkp.agii, this.pkp.aghu, refinementTemplate, this.pku, this.pkv, this.kkq);
                        symbols[inputCount + symbol] = aggregate;
                    }
                }
                else
                {
                    // Without refinement and without useHuffman, each symbol is decoded directly
                    // with the generic template and the pks/pkt values.
                    BitmapCell generic = new BitmapCell(symbolWidth, height, this.kko, this.kkn, this.kkp);
                    generic.altj(false, template, false, false, (BitmapCell)null, this.pks, this.pkt, 0);
                    symbols[inputCount + symbol] = generic;
                }
                
                symbol++;
            }
            
            if (useHuffman && refinementAggregate == 0)
            {
                // Once the class ends, a size of 0 means the collective bitmap follows as raw
                // bytes. A nonzero size is passed to altj instead.
                int bitmapSize = this.kkn.agij(bitmapSizeTable).aaok();
                this.kkq.aniw();
                BitmapCell collective = new BitmapCell(totalWidth, height, this.kko, this.kkn, this.kkp);
                if (bitmapSize != 0)
                {
                    collective.altj(true, 0, false, false, (BitmapCell)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    int padding = totalWidth % 8;
                    int columns = (int)Math.Ceiling(totalWidth / 8d);
                    // Each row takes ceil(totalWidth / 8) bytes. For example, width 13 and height
                    // 2 read 2 bytes per row, 4 bytes in all.
                    int byteCount = height * (totalWidth + 7 >> 3);
                    short[] data = new short[byteCount];
                    this.kkq.aniu(data);
                    // The bytes are laid out row by row into a height-by-columns grid, then
                    // unpacked most significant bit first. pixelColumn resets after each row's
                    // last byte.
                    short[][] rows = this.pkr.pkh(height, columns);
                    int position = 0;
                    for (int rowIndex = 0; rowIndex < height; rowIndex++)
                    {
                        for (int columnIndex = 0; columnIndex < columns; columnIndex++)
                        {
                            rows[rowIndex][columnIndex] = data[position];
                            position++;
                        }
                    }
                    
                    int pixelRow = 0;
                    int pixelColumn = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < columns; column++)
                        {
                            short current = rows[row][column];
                            int lastBit = column == columns - 1 ? padding : 0;
                            for (int bit = 7; bit >= lastBit; bit--)
                            {
                                short mask = (short)(1 << bit);
                                int pixel = (current & mask) >> bit;
                                collective.altj(pixelColumn, pixelRow, pixel);
                                pixelColumn++;
                            }
                            
                            if (column == columns - 1)
                            {
                                pixelRow++;
                                pixelColumn = 0;
                            }
                        }
                    }
                }
                
                // The collective bitmap is cut into the class's symbols from left to right. For
                // example, widths 3 and 5 give slices starting at x 0 and x 3.
                int offset = 0;
                for (int member = firstSymbol; member < symbol; member++)
                {
                    symbols[inputCount + member] = collective.altj(offset, 0, widths[member], height);
                    offset += widths[member];
                }
            }
        }
        
        // Asking to export more symbols than exist is rejected before any run is read.
        if (this.pkj > inputCount + this.pkk)
        {
            throw new System.IO.InvalidDataException();
        }
        
        this.pkl = new BitmapCell[this.pkj];
        int exportIndex = 0;
        symbol = 0;
        bool exporting = false;
        // Runs alternate between skipped and exported symbols, starting with a skipped run.
        // Example: 5 symbols with runs 2 and 3 skip symbols 0 and 1 and export 2 to 4. Each run
        // must fit both the symbols left and the pkl slots left.
        while (symbol < inputCount + this.pkk)
        {
            int runLength;
            if (useHuffman)
            {
                runLength = this.kkn.agij(this.pkp.aghu).aaok();
            }
            else
            {
                runLength = this.kko.aano(this.kko.aanp()).aaok();
            }
            
            if (runLength < 0 || runLength > inputCount + this.pkk - symbol)
            {
                throw new System.IO.InvalidDataException();
            }
            
            if (exporting && runLength > this.pkl.Length - exportIndex)
            {
                throw new System.IO.InvalidDataException();
            }
            
            if (exporting)
            {
                for (int copied = 0; copied < runLength; copied++)
                {
                    this.pkl[exportIndex++] = symbols[symbol++];
                }
            }
            else
            {
                symbol += runLength;
            }
            
            exporting = !exporting;
        }
        
        // Contexts are replaced through aaoh only without useHuffman and when contextRetained is
        // 1. This lets a later segment that picks this one as lastDictionary reuse pkn and, with
        // refinement, pko.
        int contextRetained = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (!useHuffman && contextRetained == 1)
        {
            this.pkn = this.pkn.aaoh();
            if (refinementAggregate == 1)
            {
                this.pko = this.pko.aaoh();
            }
        }
        
        this.kkq.aniw();
    }
    /// <summary>
    /// Reads the two-byte flag word and hands it to pkm before any flag lookup, so all later
    /// GetFlagValue calls depend on this step.
    /// </summary>
    private void ReadHeader()
    {
        int stringKey = 1;
        short[] flagBytes = (new short[2]);
        this.kkq.aniu(flagBytes);
        int flags = this.pkq.ply(flagBytes);
        this.pkm.setFlags(flags);
        int huffman = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Without huffman, a template of 0 reads four adaptive pairs into pks/pkt and any other
        // template reads one pair. Refinement with template 0 reads two pairs into pku/pkv.
        if (huffman == 0)
        {
            if (template != 0)
            {
                this.pks[0] = this.kkt();
                this.pkt[0] = this.kkt();
            }
            else
            {
                this.pks[0] = this.kkt();
                this.pkt[0] = this.kkt();
                this.pks[1] = this.kkt();
                this.pkt[1] = this.kkt();
                this.pks[2] = this.kkt();
                this.pkt[2] = this.kkt();
                this.pks[3] = this.kkt();
                this.pkt[3] = this.kkt();
            }
        }
        
        int refinementAggregate = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = this.pkm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (refinementAggregate != 0 && refinementTemplate == 0)
        {
            this.pku[0] = this.kkt();
            this.pkv[0] = this.kkt();
            this.pku[1] = this.kkt();
            this.pkv[1] = this.kkt();
        }
        
        // Two 4-byte counts follow, giving pkj (exported) and pkk (new).
        short[] exportedBytes = new short[4];
        this.kkq.aniu(exportedBytes);
        int exportedCount = this.pkq.plx(exportedBytes);
        this.pkj = exportedCount;
        short[] newBytes = new short[4];
        this.kkq.aniu(newBytes);
        int newCount = this.pkq.plx(newBytes);
        this.pkk = newCount;
        // Negative counts throw, because Decode uses both counts to size arrays and bound its
        // loops.
        if (exportedCount < 0 || newCount < 0)
        {
            throw new System.IO.InvalidDataException();
        }
    }
    /// <summary>
    /// Returns the exported array itself, so callers share the instances that Decode stored.
    /// </summary>
    public BitmapCell[] GetSegments()
    {
        return this.pkl;
    }
}
