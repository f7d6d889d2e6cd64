/*
 * Reads a flag header and, optionally, a second flag set and offset pairs. It then gathers sample
 * buffers from decoders whose kio.msa() is 0 and derives a code length that covers their combined
 * entry count. When useHuffman is nonzero, tables are picked from m_streamTables by flag value,
 * and per-entry values are decoded from run-length codes; otherwise kiq is set up with the code
 * length. Everything feeds region.akmf, and the region is then combined into an output surface or
 * passed to kis.alyk, as the constructor flag decides.
 */
using System.Collections;

internal partial class TableLoader : ImageBase
{
    /// <summary>
    /// Filled by LoadFlags; m_huffmanFlags gets values only when the first flag checked there is
    /// nonzero.
    /// </summary>
    private spr2932 m_regionFlags;
    private spr4073 m_huffmanFlags;
    /// <summary>
    /// True combines the built region into an output surface; false hands the region to kis.alyk.
    /// </summary>
    private bool m_renderToSurface;
    /// <summary>
    /// Two X/Y offset pairs, which stay zero unless LoadFlags reads them.
    /// </summary>
    private short[] m_offsetsX;
    private short[] m_offsetsY;
    private StreamTables m_streamTables;
    private CodeTable m_codeTable;
    private BitmapAllocator m_allocator;

    public TableLoader(ExecutionContext context, bool renderToSurface)
        : base(context)
    {
        m_regionFlags = new spr2932();
        m_huffmanFlags = new spr4073();
        m_offsetsX = new short[2];
        m_offsetsY = new short[2];
        m_streamTables = new StreamTables();
        m_codeTable = new CodeTable();
        m_allocator = new BitmapAllocator();
        m_renderToSurface = renderToSurface;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // LoadFlags must run before every flag lookup below, because it fills both flag sets.
        base.__n5feceb66ffc86f38d952786c();
        LoadFlags();

        short[] header = new short[4];
        // Four shorts are read through kis and turned into txv by m_codeTable.pii.
        kis.alyk(header);
        txv = m_codeTable.pii(header);

        int decoderCount = kio.msc();
        int[] decoderIds = kio.msd();
        IList decoders = new ArrayList();
        int entryCount = 0;

        // Only decoders whose kio.msa() returns 0 are kept, and entryCount sums their EntryCount;
        // a kept decoder that is not an ImageDecoder makes the cast throw.
        for (int g = 0; g < decoderCount; g++)
        {
            DecoderBase decoder = kis.alyo(decoderIds[g]);
            if (decoder.kio.msa() == 0)
            {
                decoders.Add(decoder);
                entryCount += ((ImageDecoder)(object)decoder).EntryCount;
            }
        }

        int codeLength = 0;
        int capacity = 1;
        // codeLength becomes the smallest exponent whose power of two covers entryCount: 5 entries
        // step capacity through 1, 2, 4 and 8, giving 3, while 0 or 1 entries give 0.
        while (capacity < entryCount)
        {
            codeLength++;
            capacity <<= 1;
        }

        int n = 0;
        SampleBuffer[] samples = new SampleBuffer[entryCount];
        foreach (DecoderBase decoder in decoders)
        {
            if (decoder.kio.msa() != 0)
                continue;
            SampleBuffer[] tiles = ((ImageDecoder)(object)decoder).GetTiles();
            // Tiles are copied in decoder order, and their total must not exceed entryCount or the
            // index runs past the samples array.
            for (int t = 0; t < tiles.Length; t++)
            {
                samples[n] = tiles[t];
                n++;
            }
        }

        // These stay null unless useHuffman is set, and a flag value outside the listed cases also
        // leaves its table null.
        int[][] firstSizeTable = null;
        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        int[][] offsetXTable = null;
        int[][] offsetYTable = null;
        int[][] refinementTable = null;

        bool useHuffman = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        if (useHuffman)
        {
            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    firstSizeTable = m_streamTables.affl;
                    break;
                case 1:
                    firstSizeTable = m_streamTables.affm;
                    break;
            }

            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    heightTable = m_streamTables.affn;
                    break;
                case 1:
                    heightTable = m_streamTables.affo;
                    break;
                case 2:
                    heightTable = m_streamTables.affp;
                    break;
            }

            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    widthTable = m_streamTables.affq;
                    break;
                case 1:
                    widthTable = m_streamTables.affr;
                    break;
                case 2:
                    widthTable = m_streamTables.affs;
                    break;
            }

            // The size, aggregate and both offset tables each choose between the same two arrays,
            // afft and affu.
            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    sizeTable = m_streamTables.afft;
                    break;
                case 1:
                    sizeTable = m_streamTables.affu;
                    break;
            }

            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    aggregateTable = m_streamTables.afft;
                    break;
                case 1:
                    aggregateTable = m_streamTables.affu;
                    break;
            }

            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    offsetXTable = m_streamTables.afft;
                    break;
                case 1:
                    offsetXTable = m_streamTables.affu;
                    break;
            }

            switch (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)))
            {
                case 0:
                    offsetYTable = m_streamTables.afft;
                    break;
                case 1:
                    offsetYTable = m_streamTables.affu;
                    break;
            }

            if (m_huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) == 0)
                refinementTable = m_streamTables.affg;
        }

        // runCodeTable gets 36 rows, and entries gets one row per entry plus a final extra row.
        int[][] runCodeTable = m_allocator.pgl(36, 4);
        int[][] entries = m_allocator.pgl(entryCount + 1, 4);

        if (useHuffman)
        {
            kis.alym();
            // Rows 0-31 hold codes 0-31 and rows 32-34 hold 259, 515 and 523 with third fields 2,
            // 3 and 7, each paired with a value from kis.alyn(4); row 35 carries afff, and affv
            // receives 35 as its count.
            for (int i = 0; i < 32; i++)
            {
                runCodeTable[i] = new int[] { i, kis.alyn(4), 0, 0 };
            }
            runCodeTable[32] = new int[] { 259, kis.alyn(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, kis.alyn(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, kis.alyn(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, m_streamTables.afff };
            runCodeTable = m_streamTables.affv(runCodeTable, 35);

            for (int i = 0; i < entryCount; i++)
            {
                entries[i] = new int[] { i, 0, 0, 0 };
            }

            int index = 0;
            while (index < entryCount)
            {
                // Decoded values up to 256 are stored as the current entry's value. Values 257-512
                // repeat the previous entry's value code-256 times, and values above 512 write
                // code-512 zeros; 259, for example, copies the previous value into three entries.
                // A repeat needs a prior entry, so it cannot be the first code without throwing.
                int code = kip.affv(runCodeTable).ztd();
                if (code <= 256)
                {
                    entries[index++][1] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    // Both run loops stop at entryCount, so run lengths reaching past the end are
                    // cut short.
                    while (code != 0 && index < entryCount)
                    {
                        entries[index][1] = entries[index - 1][1];
                        index++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && index < entryCount)
                    {
                        entries[index++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row at index entryCount gets value 0 and afff before entries and
            // entryCount go to affv.
            entries[entryCount][1] = 0;
            entries[entryCount][2] = m_streamTables.afff;
            entries = m_streamTables.affv(entries, entryCount);
            kis.alym();
        }
        else
        {
            // Without useHuffman no entries table is built, and kiq is configured with codeLength
            // instead.
            entries = null;
            kiq.zsu(codeLength);
            kiq.zsv();
        }

        bool useRefinement = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        int stripSize = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        int referenceCorner = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        int transposed = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        bool transposedFlag = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        int combinationOperator = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        int defaultPixel = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        int template = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));

        // When refinement is on, kiq.zsh receives the template value and a null FilterInfo.
        if (useRefinement)
        {
            kiq.zsh(template, (FilterInfo)null);
        }

        SampleBuffer region = new SampleBuffer(phw, phx, kiq, kip, kir);
        // akmf receives every flag value, all the tables and both offset arrays; the tables are
        // null when useHuffman is off.
        region.akmf(useHuffman, useRefinement, txv, stripSize, entryCount, entries, codeLength, samples,
            referenceCorner, transposed, transposedFlag, combinationOperator, defaultPixel,
            firstSizeTable, heightTable, widthTable, sizeTable, aggregateTable, offsetXTable, offsetYTable, refinementTable,
            template, m_offsetsX, m_offsetsY, kis);

        if (m_renderToSurface)
        {
            // The surface comes from kis.alyj(kio.mse()), and the region is combined into its
            // buffer at phy, phz with a combination value read from pia.
            OutputSurface surface = kis.alyj(kio.mse());
            SampleBuffer target = surface.shw();
            int combination = pia.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
            target.akmf(region, phy, phz, (long)combination);
        }
        else
        {
            // Otherwise the region takes its akmd from kio.mry() and is passed to kis.alyk.
            region.akmd = kio.mry();
            kis.alyk(region);
        }

        kis.alym();
    }

    /// <summary>
    /// Reads two shorts and converts them through m_codeTable.pij into the region flags. When the
    /// first flag checked is nonzero, two more shorts fill m_huffmanFlags. When refinement is on
    /// and the template is 0, four kiv() values fill the offsets in the order X0, Y0, X1, Y1.
    /// </summary>
    private void LoadFlags()
    {
        short[] header = new short[2];
        kis.alyk(header);
        int flags = m_codeTable.pij(header);
        m_regionFlags.setFlags(flags);

        if (m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) != 0)
        {
            short[] huffmanHeader = new short[2];
            kis.alyk(huffmanHeader);
            flags = m_codeTable.pij(huffmanHeader);
            m_huffmanFlags.setFlags(flags);
        }

        bool useRefinement = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) != 0;
        int template = m_regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15));
        if (useRefinement && template == 0)
        {
            m_offsetsX[0] = kiv();
            m_offsetsY[0] = kiv();
            m_offsetsX[1] = kiv();
            m_offsetsY[1] = kiv();
        }
    }
}
