using System;

// TableDecoder: a region segment of the outside JBIG2 decoder copy (on DecoderBase2; JBIG2Decode images decode through LanvoDex/General/Render/Decode/Jbig2Image.cs); its one other user, 015 DocumentLoader (new TableDecoder(doc, xdoc) as its settings), means another class.
#if LANVODEX_024_JBIG2_COPY
internal partial class TableDecoder : DecoderBase2
{
    public TableDecoder(DecodeContext context, bool compressed)
        : base(context)
    {
        flagsPrimary = new FlagStore();
        flagsSecondary = new FlagStoreAlt();
        leftCodes = new short[2];
        rightCodes = new short[2];
        tableSource = new StreamInfo();
        codeBuilder = new CodeBuilder();
        tableAllocator = new RowTable();
        isCompressed = compressed;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int key = 2;
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] header = new short[4];
        kcu.akvn(header);
        encodedHeader = codeBuilder.ozz(header);
        int decoderCount = kcq.mmc();
        int[] decoderIds = kcq.mmd();
        System.Collections.IList blockDecoders = new System.Collections.ArrayList();
        int totalBlockCount = 0;
        for (int index = 0; index < decoderCount; index++)
        {
            DecoderBase decoder = kcu.akvr(decoderIds[index]);
            int kind = decoder.kcq.mma();
            if (kind == 0)
            {
                blockDecoders.Add(decoder);
                totalBlockCount += ((FlagTableLoader)(object)decoder).GetBlockCount();
            }
        }

        int bitCount = 0;
        int capacity = 1;
        while (capacity < totalBlockCount)
        {
            bitCount++;
            capacity <<= 1;
        }

        int blockIndex = 0;
        BitGrid[] blocks = new BitGrid[totalBlockCount];
        System.Collections.IEnumerator enumerator = blockDecoders.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DecoderBase current = (DecoderBase)enumerator.Current;
            if (current.kcq.mma() != 0)
            {
                continue;
            }
            BitGrid[] currentBlocks = ((FlagTableLoader)(object)current).GetBlocks();
            for (int k = 0; k < currentBlocks.Length; k++)
            {
                blocks[blockIndex] = currentBlocks[k];
                blockIndex++;
            }
        }

        int[][] firstSTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refineWidthTable = null;
        int[][] refineHeightTable = null;
        int[][] refineXTable = null;
        int[][] refineYTable = null;
        int[][] refineSizeTable = null;
        bool useHuffman = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        if (useHuffman)
        {
            int firstSSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (firstSSelector == 0)
            {
                firstSTable = tableSource.aeje;
            }
            else if (firstSSelector == 1)
            {
                firstSTable = tableSource.aejf;
            }

            int deltaSSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (deltaSSelector == 0)
            {
                deltaSTable = tableSource.aejg;
            }
            else if (deltaSSelector == 1)
            {
                deltaSTable = tableSource.aejh;
            }
            else if (deltaSSelector == 2)
            {
                deltaSTable = tableSource.aeji;
            }

            int deltaTSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (deltaTSelector == 0)
            {
                deltaTTable = tableSource.aejj;
            }
            else if (deltaTSelector == 1)
            {
                deltaTTable = tableSource.aejk;
            }
            else if (deltaTSelector == 2)
            {
                deltaTTable = tableSource.aejl;
            }

            int refineWidthSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (refineWidthSelector == 0)
            {
                refineWidthTable = tableSource.aejm;
            }
            else if (refineWidthSelector == 1)
            {
                refineWidthTable = tableSource.aejn;
            }

            int refineHeightSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (refineHeightSelector == 0)
            {
                refineHeightTable = tableSource.aejm;
            }
            else if (refineHeightSelector == 1)
            {
                refineHeightTable = tableSource.aejn;
            }

            int refineXSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (refineXSelector == 0)
            {
                refineXTable = tableSource.aejm;
            }
            else if (refineXSelector == 1)
            {
                refineXTable = tableSource.aejn;
            }

            int refineYSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (refineYSelector == 0)
            {
                refineYTable = tableSource.aejm;
            }
            else if (refineYSelector == 1)
            {
                refineYTable = tableSource.aejn;
            }

            int refineSizeSelector = flagsSecondary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (refineSizeSelector == 0)
            {
                refineSizeTable = tableSource.aeiz;
            }
        }

        int[][] runCodeTable = tableAllocator.oyg(36, 4);
        int[][] symbolCodeTable = tableAllocator.oyg(totalBlockCount + 1, 4);
        if (useHuffman)
        {
            kcu.akvp();
            for (int i = 0; i < 32; i++)
            {
                runCodeTable[i] = new int[] { i, kcu.akvq(4), 0, 0 };
            }
            runCodeTable[32] = new int[] { 259, kcu.akvq(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, kcu.akvq(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, kcu.akvq(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, tableSource.aeiy };
            runCodeTable = tableSource.aejo(runCodeTable, 35);

            for (int i = 0; i < totalBlockCount; i++)
            {
                symbolCodeTable[i] = new int[] { i, 0, 0, 0 };
            }

            int symbolIndex = 0;
            while (symbolIndex < totalBlockCount)
            {
                int runCode = kcr.aejo(runCodeTable).zat();
                if (runCode > 512)
                {
                    runCode -= 512;
                    while (runCode != 0 && symbolIndex < totalBlockCount)
                    {
                        symbolCodeTable[symbolIndex++][1] = 0;
                        runCode--;
                    }
                }
                else if (runCode > 256)
                {
                    runCode -= 256;
                    while (runCode != 0 && symbolIndex < totalBlockCount)
                    {
                        symbolCodeTable[symbolIndex][1] = symbolCodeTable[symbolIndex - 1][1];
                        symbolIndex++;
                        runCode--;
                    }
                }
                else
                {
                    symbolCodeTable[symbolIndex++][1] = runCode;
                }
            }

            symbolCodeTable[totalBlockCount][1] = 0;
            symbolCodeTable[totalBlockCount][2] = tableSource.aeiy;
            symbolCodeTable = tableSource.aejo(symbolCodeTable, totalBlockCount);
            kcu.akvp();
        }
        else
        {
            symbolCodeTable = null;
            kcs.zak(bitCount);
            kcs.zal();
        }

        bool regionFlag = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int stripSize = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int referenceCorner = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int combinationOperator = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool transposed = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int spacing = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int templateIndex = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int pixelValue = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (regionFlag)
        {
            kcs.yzx(pixelValue, (ColorSpace2)null);
        }

        BitGrid region = new BitGrid(ozo, ozp, kcs, kcr, kct);
        region.ajjq(useHuffman, regionFlag, encodedHeader, stripSize, totalBlockCount, symbolCodeTable, bitCount, blocks, referenceCorner, combinationOperator, transposed, spacing, templateIndex, firstSTable, deltaSTable, deltaTTable, refineWidthTable, refineHeightTable, refineXTable, refineYTable, refineSizeTable, pixelValue, leftCodes, rightCodes, kcu);
        if (!isCompressed)
        {
            region.ajjo = kcq.mly();
            kcu.akvn(region);
        }
        else
        {
            BitmapSurface surface = kcu.akvm(kcq.mme());
            BitGrid target = surface.rvp();
            int offset = ozs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            target.ajjq(region, ozq, ozr, (long)offset);
        }
        kcu.akvp();
    }

    private void ReadFlags()
    {
        int key = 13;
        short[] primary = new short[2];
        kcu.akvn(primary);
        int flags = codeBuilder.paa(primary);
        flagsPrimary.setFlags(flags);
        bool hasSecondary = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        if (hasSecondary)
        {
            short[] secondary = new short[2];
            kcu.akvn(secondary);
            flags = codeBuilder.paa(secondary);
            flagsSecondary.setFlags(flags);
        }

        bool refinement = !(flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int template = flagsPrimary.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (refinement && template == 0)
        {
            leftCodes[0] = kcx();
            rightCodes[0] = kcx();
            leftCodes[1] = kcx();
            rightCodes[1] = kcx();
        }
    }
}
#endif

internal partial class RecordList : RecordBase
{
    public System.Collections.ArrayList Items
    {
        get
        {
            return tnz;
        }
        set
        {
            tnz = value;
        }
    }

    protected override void ReadRecords(System.IO.BinaryReader reader)
    {
        int length = BinaryHelper.hoe(reader);
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end)
        {
            SprmRecord record = new SprmRecord();
            record.__n19581e27de7ced00ff1ce50b(reader);
            Items.Add(record);
        }
    }

    protected override void WriteRecords(System.IO.BinaryWriter writer)
    {
        int length = 0;
        foreach (SprmRecord record in Items)
        {
            length += record.ByteLength;
        }

        BinaryHelper.hoc(writer, length);
        foreach (SprmRecord record in Items)
        {
            record.__n19581e27de7ced00ff1ce50b(writer);
        }
    }

    public override bool IsEqualTo(object obj)
    {
        RecordList other = obj as RecordList;
        if (other == null)
        {
            return false;
        }

        if (Items.Count != other.Items.Count)
        {
            return false;
        }

        for (int i = 0; i < Items.Count; i++)
        {
            if (!Items[i].Equals(other.Items[i]))
            {
                return false;
            }
        }

        return true;
    }

    public RecordList()
    {
        tnz = new System.Collections.ArrayList();
    }
}

internal class OffsetEntry : EntryBase
{
    public OffsetEntry(long A_0)
        : base(A_0)
    {
        hmq(26L);
    }

    public OffsetEntry()
    {
        hmq(26L);
    }

    internal System.Collections.ArrayList EntryOffsets
    {
        get
        {
            return hml;
        }
    }

    internal System.Collections.ArrayList EntryLengths
    {
        get
        {
            return hmn;
        }
    }

    protected override object ReadValue(System.IO.BinaryReader reader)
    {
        return BinaryHelper.hod(reader);
    }

    protected override object ReadEntry(System.IO.BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        OffsetItem item = new OffsetItem();
        item.__n19581e27de7ced00ff1ce50b(reader);
        reader.BaseStream.Position = start + hmp();
        return item;
    }

    protected override void WriteValue(System.IO.BinaryWriter writer, object value)
    {
        BinaryHelper.hoc(writer, (long)value);
    }

    protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
    {
        long start = writer.BaseStream.Position;
        OffsetItem item = (OffsetItem)value;
        item.__n19581e27de7ced00ff1ce50b(writer);
        long written = writer.BaseStream.Position - start;
        if (written < hmp())
        {
            writer.Write(new byte[hmp() - written]);
        }
    }

    internal OffsetItem FindEntry(long offset)
    {
        int found = -1;
        for (int i = 0; i < hml.Count; i++)
        {
            if ((long)hml[i] == offset)
            {
                found = i;
                break;
            }
        }

        if (found == -1)
        {
            return null;
        }

        return EntryLengths[found] as OffsetItem;
    }
}
