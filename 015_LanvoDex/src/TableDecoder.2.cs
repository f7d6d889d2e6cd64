internal partial class TableDecoder : ContentNode4
{
    /// <summary>
    /// Wraps jpv, the exported-symbol count that ReadHeader reads and DecodeBlocks uses to size
    /// jpx. Changing it changes how many symbols the export loop may write, and how many a later
    /// decoder copies from this one.
    /// </summary>
    internal int SegmentCount
    {
        get
        {
            return jpv;
        }
        set
        {
            jpv = value;
        }
    }

    /// <summary>
    /// The offset arrays must exist before ReadHeader fills them. jqe and jqf each hold up to four
    /// entries. jqg and jqh each hold two.
    /// </summary>
    public TableDecoder(PdfDocumentReader2 A_0)
        :
        base(A_0)
    {
        jpy = new FlagReader();
        jqb = new LayoutTable();
        jqc = new ByteConverter();
        jqd = new MatrixBuilder();
        jqe = new short[4];
        jqf = new short[4];
        jqg = new short[2];
        jqh = new short[2];
    }

    /// <summary>
    /// Reads the header, then collects the exported symbols of each referred node whose hky() is 0.
    /// It decodes jpw new symbols in height classes, then reads alternating run lengths that choose
    /// which of all these symbols are stored in jpx. Inconsistent counts, references or runs throw
    /// InvalidDataException.
    /// </summary>
    public override void DecodeBlocks()
    {
        int stringKey = 13;
        ReadHeader();

        int inputCount = 0;
        // This first pass only adds up the inherited counts so that the combined array can be
        // sized. The checked addition throws OverflowException if the sum overflows.
        int referredCount = gdt.hla();
        int[] referredSegments = gdt.hlb();
        for (int index = 0; index < referredCount; index++)
        {
            ContentNode4 referred = gdx.FindContentNode(referredSegments[index]);
            // A referred node counts only when hky() returns 0, and such a node is cast to
            // TableDecoder, so it must be one.
            if (referred.gdt.hky() == 0)
            {
                inputCount = checked(inputCount + ((TableDecoder)referred).jpv);
            }
        }

        // The long cast catches a total that would overflow int. The second test keeps the export
        // count from exceeding the symbols that exist.
        if ((long)inputCount + jpw > int.MaxValue || jpv > inputCount + jpw)
        {
            throw new System.IO.InvalidDataException("Invalid symbol count.");
        }

        int codeLength = 0;
        // codeLength becomes the smallest n with 2^n >= total, which is the number of bits needed
        // to index any symbol. Example: a total of 5 gives powers 1, 2 and 4, so codeLength is 3.
        // A total of 0 or 1 gives 0.
        for (int power = 1; power < inputCount + jpw; power <<= 1)
        {
            codeLength++;
        }

        // Inherited symbols fill indexes 0 to inputCount-1 in referral order. New symbol i goes to
        // inputCount+i.
        BitmapBuffer2[] symbols = new BitmapBuffer2[inputCount + jpw];
        int symbolIndex = 0;
        TableDecoder lastDictionary = null;
        for (int index = 0; index < referredCount; index++)
        {
            ContentNode4 referred = gdx.FindContentNode(referredSegments[index]);
            if (referred.gdt.hky() != 0)
            {
                continue;
            }
            // After this loop, lastDictionary is the last contributing node. Its saved states jpz
            // and jqa are reused below when contextUsed is set.
            lastDictionary = (TableDecoder)referred;
            for (int k = 0; k < lastDictionary.jpv; k++)
            {
                symbols[symbolIndex++] = lastDictionary.jpx[k];
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool useHuffman = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
        int heightSelection = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int widthSelection = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int sizeSelection = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int aggregateSelection = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // A selection of 0 or 1 picks one of two fixed tables from jqb. The size and aggregate
        // tables are assigned only for a selection of 0.
        if (useHuffman)
        {
            if (heightSelection == 0)
            {
                heightTable = jqb.vlt;
            }
            else if (heightSelection == 1)
            {
                heightTable = jqb.vlu;
            }
            if (widthSelection == 0)
            {
                widthTable = jqb.vlr;
            }
            else if (widthSelection == 1)
            {
                widthTable = jqb.vls;
            }
            if (sizeSelection == 0)
            {
                sizeTable = jqb.vlq;
            }
            if (aggregateSelection == 0)
            {
                aggregateTable = jqb.vlq;
            }
        }

        int contextUsed = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // In arithmetic mode the decoder takes the template plus either the state retained by
        // lastDictionary or a fresh one (null). It then takes codeLength and is started with qtx.
        if (!useHuffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                gdv.qtw(template, lastDictionary.jpz);
            }
            else
            {
                gdv.qtw(template, (DecoderState)null);
            }
            gdv.qtw(codeLength);
            gdv.qtx();
        }

        int refinementAggregate = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // The refinement decoder is set up only when refinement/aggregation is on. It reuses
        // lastDictionary's jqa under the same contextUsed rule.
        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                gdv.qti(refinementTemplate, lastDictionary.jqa);
            }
            else
            {
                gdv.qti(refinementTemplate, (DecoderState)null);
            }
        }

        // widths is filled only in Huffman mode without refinement, where it is later used to
        // slice the collective bitmap.
        int[] widths = new int[jpw];
        int height = 0;
        int i = 0;
        while (i < jpw)
        {
            // Each height class adds a delta to a running height, so heights accumulate across
            // classes. Example: deltas 3 then 2 give classes of height 3 and 5.
            int heightDelta = useHuffman ? gdu.vmf(heightTable).quf() : gdv.qti(gdv.qth()).quf();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstInClass = i;
            // Within a class, widths are also deltas. The class ends when qug() reports no value.
            // Example: deltas 4 then 1 give widths 4 and 5.
            while (true)
            {
                ValueReader2 widthReader = useHuffman ? gdu.vmf(widthTable) : gdv.qti(gdv.qti());
                if (!widthReader.qug())
                {
                    break;
                }
                // Stops a class from producing more symbols than the jpw read in the header.
                if (i >= jpw)
                {
                    throw new System.IO.InvalidDataException("Invalid symbol count.");
                }
                width += widthReader.quf();
                // In this mode only widths are recorded here. The bitmaps are cut from one
                // collective bitmap after the class ends.
                if (useHuffman && refinementAggregate == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate != 1)
                {
                    // A direct decode of one bitmap, using the template and the jqe/jqf offsets
                    // read by ReadHeader.
                    BitmapBuffer2 bitmap = new BitmapBuffer2(width, height, gdv, gdu, gdw);
                    bitmap.zur(false, template, false, false, (BitmapBuffer2)null, jqe, jqf, 0);
                    symbols[inputCount + i] = bitmap;
                }
                else
                {
                    // An instance count other than 1 builds the bitmap from several existing
                    // symbols. Exactly 1 refines a single reference symbol by an offset.
                    int instanceCount = useHuffman ? gdu.vmf(aggregateTable).quf() : gdv.qti(gdv.qtk()).quf();
                    if (instanceCount != 1)
                    {
                        BitmapBuffer2 bitmap = new BitmapBuffer2(width, height, gdv, gdu, gdw);
                        bitmap.zur(useHuffman, true, instanceCount, 0, inputCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, jqb.vlv, jqb.vlx, jqb.vma, jqb.vme, jqb.vme, jqb.vme, jqb.vme, jqb.vlq, refinementTemplate, jqg, jqh, gdx);
                        symbols[inputCount + i] = bitmap;
                    }
                    else
                    {
                        int referenceIndex;
                        int offsetX;
                        int offsetY;
                        if (useHuffman)
                        {
                            // The Huffman reference index is read as codeLength raw bits. After
                            // the two offsets, the reader is realigned and the arithmetic decoder
                            // restarted before the refinement decode.
                            referenceIndex = gdx.ReadBits(codeLength);
                            offsetX = gdu.vmf(jqb.vme).quf();
                            offsetY = gdu.vmf(jqb.vme).quf();
                            gdx.ResetReader();
                            gdv.qtx();
                        }
                        else
                        {
                            referenceIndex = (int)gdv.qtw((long)codeLength, gdv.qtv());
                            offsetX = gdv.qti(gdv.qtp()).quf();
                            offsetY = gdv.qti(gdv.qtq()).quf();
                        }
                        // The reference must be an inherited symbol or a new symbol already
                        // decoded in this call. A symbol cannot refer to itself or to a later one.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + i)
                        {
                            throw new System.IO.InvalidDataException("Invalid symbol reference.");
                        }
                        BitmapBuffer2 reference = symbols[referenceIndex];
                        BitmapBuffer2 bitmap = new BitmapBuffer2(width, height, gdv, gdu, gdw);
                        bitmap.zur(refinementTemplate, false, reference, offsetX, offsetY, jqg, jqh);
                        symbols[inputCount + i] = bitmap;
                    }
                }
                i++;
            }

            if (useHuffman && refinementAggregate == 0)
            {
                // A nonzero collectiveSize means the class bitmap is coded with that size. Zero
                // means raw rows, each padded to whole bytes.
                int collectiveSize = gdu.vmf(sizeTable).quf();
                gdx.ResetReader();
                BitmapBuffer2 collective = new BitmapBuffer2(totalWidth, height, gdv, gdu, gdw);
                if (collectiveSize != 0)
                {
                    collective.zur(true, 0, false, false, (BitmapBuffer2)null, (short[])null, (short[])null, collectiveSize);
                }
                else
                {
                    int lastBits = totalWidth % 8;
                    int rowBytes = (int)System.Math.Ceiling(totalWidth / 8d);
                    // One short per byte, (totalWidth+7)>>3 bytes per row. Example: width 10 and
                    // height 3 give 2 bytes per row and 6 shorts.
                    short[] data = new short[height * (totalWidth + 7 >> 3)];
                    gdx.ReadShorts(data);
                    // The flat data is first copied into per-row arrays, then unpacked with the
                    // highest bit first into collective's pixels.
                    short[][] rows = jqd.jpt(height, rowBytes);
                    int position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = data[position];
                            position++;
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            short value = rows[row][column];
                            // Every byte except a row's last one yields eight pixels. The last
                            // byte also moves the cursor to the next row.
                            if (column != rowBytes - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    collective.zur(pixelX, pixelY, (value & mask) >> bit);
                                    pixelX++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    collective.zur(pixelX, pixelY, (value & mask) >> bit);
                                    pixelX++;
                                }
                                pixelY++;
                                pixelX = 0;
                            }
                        }
                    }
                }

                // The collective bitmap is cut left to right, symbol k taking widths[k] columns
                // from offset. Example: widths 4 and 5 start at columns 0 and 4.
                int offset = 0;
                for (int k = firstInClass; k < i; k++)
                {
                    symbols[inputCount + k] = collective.zur(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Runs alternate between skipping and exporting, starting with a skip, across all
        // inputCount+jpw symbols. Example: with 5 symbols, runs 2 then 3 skip two symbols and
        // export three.
        jpx = new BitmapBuffer2[jpv];
        int exportIndex = 0;
        bool exporting = false;
        i = 0;
        while (i < inputCount + jpw)
        {
            int runLength = useHuffman ? gdu.vmf(jqb.vlq).quf() : gdv.qti(gdv.qtj()).quf();
            // A run must be non-negative and fit within the symbols left. An export run must also
            // fit the free jpx slots. A zero run only flips the mode.
            if (runLength < 0 || runLength > inputCount + jpw - i || (exporting && runLength > jpv - exportIndex))
            {
                throw new System.IO.InvalidDataException("Invalid export run length.");
            }
            if (exporting)
            {
                for (int k = 0; k < runLength; k++)
                {
                    jpx[exportIndex++] = symbols[i++];
                }
            }
            else
            {
                i += runLength;
            }
            exporting = !exporting;
        }

        // In arithmetic mode with retention, copies of the decoder states are kept in jpz and jqa.
        // A later decoder that finds this node as its lastDictionary then reuses them.
        int contextRetained = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (!useHuffman && contextRetained == 1)
        {
            jpz = jpz.quc();
            if (refinementAggregate == 1)
            {
                jqa = jqa.quc();
            }
        }
        // Realigns the reader after the segment's data.
        gdx.ResetReader();
    }

    /// <summary>
    /// Reads the header fields in stream order: a 2-short flag word stored in jpy, then offset
    /// pairs via gea. Without Huffman it reads one pair when templateFlag is nonzero and four pairs
    /// otherwise. Two refinement pairs follow only for refinement with template 0. Last come the
    /// export count and then the new-symbol count, each from four shorts. Reordering these reads
    /// would misalign every later field.
    /// </summary>
    private void ReadHeader()
    {
        int stringKey = 19;
        short[] flagData = new short[2];
        gdx.ReadShorts(flagData);
        int flags = jqc.ToInt16(flagData);
        jpy.setFlags(flags);
        int huffmanFlag = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int templateFlag = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (huffmanFlag == 0)
        {
            if (templateFlag != 0)
            {
                jqe[0] = gea();
                jqf[0] = gea();
            }
            else
            {
                jqe[0] = gea();
                jqf[0] = gea();
                jqe[1] = gea();
                jqf[1] = gea();
                jqe[2] = gea();
                jqf[2] = gea();
                jqe[3] = gea();
                jqf[3] = gea();
            }
        }

        int refinementFlag = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = jpy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (refinementFlag != 0 && refinementTemplate == 0)
        {
            jqg[0] = gea();
            jqh[0] = gea();
            jqg[1] = gea();
            jqh[1] = gea();
        }

        short[] exportedData = new short[4];
        gdx.ReadShorts(exportedData);
        jpv = jqc.ToInt32(exportedData);
        short[] newData = new short[4];
        gdx.ReadShorts(newData);
        jpw = jqc.ToInt32(newData);
        // Only the sign is checked here. DecodeBlocks checks the counts against the inherited
        // symbols.
        if (jpv < 0 || jpw < 0)
        {
            throw new System.IO.InvalidDataException("Invalid symbol count.");
        }
    }

    /// <summary>
    /// Returns null until DecodeBlocks has run. Other decoders copy the first jpv entries.
    /// </summary>
    public BitmapBuffer2[] GetBlocks()
    {
        return jpx;
    }
}
