/*
 * Builds a RasterBuffer from values read through fym, tile buffers gathered from referenced
 * segments and optional coding tables. The main method calls ReadFlags first, so kqe and kqf hold
 * their flag words before any GetFlagValue call reads them. Referenced segments whose hpa is 0
 * supply the tiles, and their total TileCount sets both the table size and a fixed code length.
 * When a kqe flag is set, table selectors and code lengths are read and run-expanded into a code
 * table; otherwise fyk is configured with the fixed code length. The finished buffer goes into a
 * page buffer or to fym, as the constructor's A_1 decides.
 */
using System.Collections;

internal partial class TableLoader : ColorRenderBase
{
    /// <summary>
    /// A_1 is kept in kqh and later chooses whether the built buffer is merged into a page buffer
    /// or passed to fym.fxa; kqi and kqj each hold two values that ReadFlags may fill.
    /// </summary>
    public TableLoader(ColorSpaceInfo A_0, bool A_1) : base(A_0)
    {
        this.kqe = new PrimaryFlagSet();
        this.kqf = new SecondaryFlagSet();
        this.kqi = new short[2];
        this.kqj = new short[2];
        this.kqk = new ContextTables();
        this.kql = new PointMapper();
        this.kqm = new BlockGrid();
        this.kqh = A_1;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags must run first, since it loads the flag words in kqe and kqf that every
        // GetFlagValue call below reads.
        this.ReadFlags();
        short[] A_ = new short[4];
        this.fym.fxa(A_);
        // Four shorts filled by fym are combined by kql.wty into kqg, which is later passed to
        // ecq.
        this.kqg = this.kql.wty(A_);
        int num = this.fyi.hpc();
        int[] numArray = this.fyi.hpd();
        IList list = new ArrayList();
        IList list2 = new ArrayList();
        int size = 0;
        // Walks the referenced segment numbers, capped by both hpc's count and the array length;
        // segments whose hpa is 0 supply tiles and add their TileCount to size.
        for (int index = 0; (index < num) && (index < numArray.Length); index++)
        {
            ColorLookup lineString = this.fym.fxe(numArray[index]);
            int num5 = lineString.fyi.hpa();
            if (num5 == 0)
            {
                list2.Add(lineString);
                size += ((TileDecoder)lineString).TileCount();
            }
            else if (num5 == 53)
            {
                list.Add(lineString);
            }
        }

        int codeLength = 0;
        // codeLength is the number of bits needed to index size tiles, the ceiling of log2: size 5
        // passes limits 1, 2 and 4, giving 3; size 0 or 1 gives 0.
        for (int limit = 1; limit < size; limit <<= 1)
        {
            codeLength++;
        }

        RasterBuffer[] tiles = new RasterBuffer[size];
        int tileIndex = 0;
        foreach (ColorLookup segment in list2)
        {
            if (segment.fyi.hpa() == 0)
            {
                RasterBuffer[] segmentTiles = ((TileDecoder)segment).GetSegments();
                // Copies each tile segment's buffers into one array in list order; the tileIndex
                // bound drops any buffers beyond size.
                for (int k = 0; (k < segmentTiles.Length) && (tileIndex < tiles.Length); k++)
                {
                    tiles[tileIndex] = segmentTiles[k];
                    tileIndex++;
                }
            }
        }

        int[][] table1 = null;
        int[][] table2 = null;
        int[][] table3 = null;
        int[][] table4 = null;
        int[][] table5 = null;
        int[][] table6 = null;
        int[][] table7 = null;
        int[][] table8 = null;
        // Each selector read from kqf picks one prebuilt table from kqk, and a selector outside
        // the listed values leaves that table null; tables four to seven all choose between ocq
        // and ocr.
        bool flag = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4)) != 0;
        if (flag)
        {
            int selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table1 = this.kqk.oci;
            }
            else if (selector == 1)
            {
                table1 = this.kqk.ocj;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table2 = this.kqk.ock;
            }
            else if (selector == 1)
            {
                table2 = this.kqk.ocl;
            }
            else if (selector == 2)
            {
                table2 = this.kqk.ocm;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table3 = this.kqk.ocn;
            }
            else if (selector == 1)
            {
                table3 = this.kqk.oco;
            }
            else if (selector == 2)
            {
                table3 = this.kqk.ocp;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table4 = this.kqk.ocq;
            }
            else if (selector == 1)
            {
                table4 = this.kqk.ocr;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table5 = this.kqk.ocq;
            }
            else if (selector == 1)
            {
                table5 = this.kqk.ocr;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table6 = this.kqk.ocq;
            }
            else if (selector == 1)
            {
                table6 = this.kqk.ocr;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table7 = this.kqk.ocq;
            }
            else if (selector == 1)
            {
                table7 = this.kqk.ocr;
            }

            selector = this.kqf.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            if (selector == 0)
            {
                table8 = this.kqk.ocd;
            }
        }

        // krf is called for 36 rows of lengths and for size + 1 rows of codes, one per tile plus a
        // final row.
        int[][] lengths = this.kqm.krf(36, 4);
        int[][] codes = this.kqm.krf(size + 1, 4);
        if (flag)
        {
            this.fym.fxc();
            // Rows 0 to 31 take symbol k with a 4-bit value read from fym; rows 32 to 34 are
            // symbols 259, 515 and 523 with third fields 2, 3 and 7, and row 35 carries kqk.occ
            // before kqk.ocs takes the rows with 35.
            for (int k = 0; k < 32; k++)
            {
                lengths[k] = new int[] { k, this.fym.fxd(4), 0, 0 };
            }
            lengths[32] = new int[] { 259, this.fym.fxd(4), 2, 0 };
            lengths[33] = new int[] { 515, this.fym.fxd(4), 3, 0 };
            lengths[34] = new int[] { 523, this.fym.fxd(4), 7, 0 };
            lengths[35] = new int[] { 0, 0, this.kqk.occ };
            lengths = this.kqk.ocs(lengths, 35);

            for (int k = 0; k < size; k++)
            {
                codes[k] = new int[] { k, 0, 0, 0 };
            }

            int position = 0;
            // Decodes one value per tile: values up to 256 are stored directly, 257 to 512 repeat
            // the previous value code minus 256 times, and larger values write code minus 512
            // zeros; for example 259 repeats the previous value three times, and runs stop at
            // size.
            while (position < size)
            {
                int code = this.fyj.ocs(lengths).pqo();
                if (code <= 256)
                {
                    codes[position++][1] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    while ((code != 0) && (position < size))
                    {
                        // At position 0 there is no previous entry, so a repeat copies 0.
                        codes[position][1] = (position > 0) ? codes[position - 1][1] : 0;
                        position++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    while ((code != 0) && (position < size))
                    {
                        codes[position++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row at index size holds kqk.occ in its third field before codes is passed
            // to kqk.ocs with size.
            codes[size][1] = 0;
            codes[size][2] = this.kqk.occ;
            codes = this.kqk.ocs(codes, size);
            this.fym.fxc();
        }
        else
        {
            // Without the flag no code table exists, and fyk is set up with the fixed codeLength
            // instead.
            codes = null;
            this.fyk.pqf(codeLength);
            this.fyk.pqg();
        }

        // These kqe values are read in this order and passed straight to ecq; option6 also goes to
        // fyk.ppr when flag2 is set.
        bool flag2 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4)) != 0;
        int option1 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
        int option2 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
        int option3 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
        bool flag3 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4)) != 0;
        int option4 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
        int option5 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
        int option6 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
        if (flag2)
        {
            this.fyk.ppr(option6, (ColorProfile2)null);
        }

        // ecq takes every decoded setting, table and tile buffer by position, so its argument
        // order must stay exact: many arguments share the types int or int[][], and a swap would
        // still compile.
        RasterBuffer buffer = new RasterBuffer(this.kpy, this.kpz, this.fyk, this.fyj, this.fyl);
        buffer.ecq(flag, flag2, this.kqg, option1, size, codes, codeLength, tiles, option2, option3, flag3, option4, option5, table1, table2, table3, table4, table5, table6, table7, table8, option6, this.kqi, this.kqj, this.fym);
        // With kqh set, the buffer is merged into the buffer of the page fetched with hpe, using
        // kqa, kqb and a kqc flag value; otherwise its eco is set from hoy and it is handed to
        // fym.fxa.
        if (this.kqh)
        {
            PageInfo pageInfo = this.fym.fwz(this.fyi.hpe());
            RasterBuffer pageBuffer = pageInfo.obo();
            int num4 = this.kqc.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 4));
            pageBuffer.ecq(buffer, this.kqa, this.kqb, (long)num4);
        }
        else
        {
            buffer.eco = this.fyi.hoy();
            this.fym.fxa(buffer);
        }
        this.fym.fxc();
    }

    /// <summary>
    /// Reads a two-short word into kqe, and a second into kqf only when a kqe flag is set; when
    /// another flag is set and a third value is 0, four fyp values fill kqi and kqj alternately,
    /// starting with kqi[0].
    /// </summary>
    private void ReadFlags()
    {
        short[] A_ = new short[2];
        this.fym.fxa(A_);
        int flags = this.kql.wtz(A_);
        this.kqe.setFlags(flags);
        bool flag = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 11)) != 0;
        if (flag)
        {
            A_ = new short[2];
            this.fym.fxa(A_);
            flags = this.kql.wtz(A_);
            this.kqf.setFlags(flags);
        }
        bool flag2 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 11)) != 0;
        int num3 = this.kqe.GetFlagValue(LanvoDex.ColorSpace.PdfICCColor.b("\0", 11));
        if (flag2 && (num3 == 0))
        {
            this.kqi[0] = this.fyp();
            this.kqj[0] = this.fyp();
            this.kqi[1] = this.fyp();
            this.kqj[1] = this.fyp();
        }
    }
}
