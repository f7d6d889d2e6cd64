/*
 * Decodes a region by placing symbol bitmaps taken from referenced frames, then either merges the
 * result into an output plane or keeps it as a new frame. The main method runs ReadFlags first,
 * then reads a header into uje. It then collects tiles from referenced frames whose klf.mvk() is 0
 * and works out how symbol IDs are coded. They are coded either through per-symbol code lengths
 * decoded with a run-length table, or as fixed-width values of symbolBits bits. Every decoded
 * setting then goes in one call to BitmapPlane.aluc. ujg and ujh carry refinement values from
 * ReadFlags into that call.
 */
using System.Collections.Generic;

internal partial class TableBuilder : ContextBase
{
    /// <summary>
    /// ujg and ujh start as two zeros each and stay zero unless ReadFlags fills them; first selects
    /// the merge-versus-store branch at the end.
    /// </summary>
    public TableBuilder(DecodeContext akp, bool first) : base(akp)
    {
        this.ujc = new FlagSet();
        this.ujd = new FlagRegister();
        this.ujf = first;
        this.ujg = new short[ 2 ];
        this.ujh = new short[ 2 ];
        this.uji = new CodeTable();
        this.ujj = new BitDecoder();
        this.ujk = new RowPacker();
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int num = 4;
        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags runs before the header read, so the flags and any ujg/ujh values are taken
        // from the input first.
        this.ReadFlags();
        short[] header = new short[ 4 ];
        klj.anjn(header);
        this.uje = this.ujj.pmq(header);
        int frameCount = klf.mvm();
        int[] frameIds = klf.mvn();
        System.Collections.IList tileFrames = new System.Collections.ArrayList();
        int tileCount = 0;
        // Only frames whose klf.mvk() is 0 count; their TileCount values add up to the size of the
        // tiles array.
        for (int index = 0; index < frameCount; index++)
        {
            ImageFrame frame = klj.anjr(frameIds[ index ]);
            if (frame.klf.mvk() == 0)
            {
                tileFrames.Add(frame);
                tileCount += ((TileGroupParser) (object) frame).TileCount;
            }
        }

        int symbolBits = 0;
        int range = 1;
        // Finds the smallest bit count whose range covers tileCount; for example 5 tiles takes
        // range 1, 2, 4, 8 and gives 3 bits. With 0 or 1 tile the result is 0.
        while (range < tileCount)
        {
            symbolBits++;
            range <<= 1;
        }

        int position = 0;
        BitmapPlane[] tiles = new BitmapPlane[ tileCount ];
        System.Collections.IEnumerator enumerator = tileFrames.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ImageFrame current = (ImageFrame) enumerator.Current;
            if (current.klf.mvk() != 0)
            {
                continue;
            }
            // Tiles are copied in frame order, so each frame's GetTiles must return exactly its
            // TileCount entries for position to end at tileCount.
            BitmapPlane[] frameTiles = ((TileGroupParser) (object) current).GetTiles();
            for (int index = 0; index < frameTiles.Length; index++)
            {
                tiles[ position ] = frameTiles[ index ];
                position++;
            }
        }

        int[][] firstSTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refWidthTable = null;
        int[][] refHeightTable = null;
        int[][] refXTable = null;
        int[][] refYTable = null;
        int[][] refSizeTable = null;
        bool huffman = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) != 0;
        // When the Huffman flag is set, flag values from ujd pick each coding table from uji. A
        // value outside the listed cases leaves that table null, and refSizeTable is set only for
        // value 0.
        if (huffman)
        {
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    firstSTable = this.uji.agix;
                    break;
                case 1:
                    firstSTable = this.uji.agiy;
                    break;
            }
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    deltaSTable = this.uji.agiz;
                    break;
                case 1:
                    deltaSTable = this.uji.agja;
                    break;
                case 2:
                    deltaSTable = this.uji.agjb;
                    break;
            }
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    deltaTTable = this.uji.agjc;
                    break;
                case 1:
                    deltaTTable = this.uji.agjd;
                    break;
                case 2:
                    deltaTTable = this.uji.agje;
                    break;
            }
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    refWidthTable = this.uji.agjf;
                    break;
                case 1:
                    refWidthTable = this.uji.agjg;
                    break;
            }
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    refHeightTable = this.uji.agjf;
                    break;
                case 1:
                    refHeightTable = this.uji.agjg;
                    break;
            }
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    refXTable = this.uji.agjf;
                    break;
                case 1:
                    refXTable = this.uji.agjg;
                    break;
            }
            switch (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)))
            {
                case 0:
                    refYTable = this.uji.agjf;
                    break;
                case 1:
                    refYTable = this.uji.agjg;
                    break;
            }
            if (this.ujd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) == 0)
            {
                refSizeTable = this.uji.agis;
            }
        }

        // The run table has 36 rows: 32 literal lengths plus three run codes, each row taking a
        // 4-bit length from klj.anjq(4). Row 35 is a terminator holding uji.agir, and 35 is passed
        // to agjh as the row count.
        int[][] runTable = this.ujk.pkx(36, 4);
        int[][] symbolTable = this.ujk.pkx(tileCount + 1, 4);
        if (huffman)
        {
            klj.anjp();
            for (int index = 0; index < 32; index++)
            {
                runTable[ index ] = new int[] { index, klj.anjq(4), 0, 0 };
            }
            // Base values 259, 515 and 523 fall in the repeat range (257 to 512) and the zero-run
            // range (above 512) that the decoding loop below tests.
            runTable[ 32 ] = new int[] { 259, klj.anjq(4), 2, 0 };
            runTable[ 33 ] = new int[] { 515, klj.anjq(4), 3, 0 };
            runTable[ 34 ] = new int[] { 523, klj.anjq(4), 7, 0 };
            runTable[ 35 ] = new int[] { 0, 0, this.uji.agir };
            runTable = this.uji.agjh(runTable, 35);

            for (int index = 0; index < tileCount; index++)
            {
                symbolTable[ index ] = new int[] { index, 0, 0, 0 };
            }

            int symbol = 0;
            while (symbol < tileCount)
            {
                // Each decoded code gives the next symbol's code length directly when it is 256 or
                // less. Codes 257 to 512 repeat the previous length (code - 256) times, so 259
                // gives three repeats. Higher codes write (code - 512) zero lengths, so 515 gives
                // three zeros.
                int code = klg.agjh(runTable).aaph();
                if (code <= 256)
                {
                    symbolTable[ symbol++ ][ 1 ] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    while (code != 0 && symbol < tileCount)
                    {
                        // A repeat code needs an earlier entry; as the first code, it indexes
                        // symbolTable[-1] and throws.
                        symbolTable[ symbol ][ 1 ] = symbolTable[ symbol - 1 ][ 1 ];
                        symbol++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    // Both run loops stop at tileCount, so a run longer than the symbols left is
                    // cut short.
                    while (code != 0 && symbol < tileCount)
                    {
                        symbolTable[ symbol++ ][ 1 ] = 0;
                        code--;
                    }
                }
            }

            // Like row 35 of the run table, the extra row at tileCount is a terminator with agir
            // in its third column, and tileCount is passed as the row count.
            symbolTable[ tileCount ][ 1 ] = 0;
            symbolTable[ tileCount ][ 2 ] = this.uji.agir;
            symbolTable = this.uji.agjh(symbolTable, tileCount);
            klj.anjp();
        }
        else
        {
            // Without Huffman coding, no symbol table is built and klh is given symbolBits as the
            // fixed ID width.
            symbolTable = null;
            klh.aaoy(symbolBits);
            klh.aaoz();
        }

        bool refine = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) != 0;
        int stripSize = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        int cornerMode = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        int placementMode = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        bool swapped = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) != 0;
        int defaultPixel = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        int deltaOffset = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        int refineTemplate = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        // The refinement template reaches klh only when the refine flag is set.
        if (refine)
        {
            klh.aaol(refineTemplate, (Cell) null);
        }

        BitmapPlane plane = new BitmapPlane(pmf, pmg, klh, klg, kli);
        // ujg and ujh hold the values from ReadFlags, or zeros when those were not read.
        plane.aluc(huffman, refine, this.uje, stripSize, tileCount, symbolTable, symbolBits, tiles, cornerMode, placementMode, swapped, defaultPixel, deltaOffset, firstSTable, deltaSTable, deltaTTable, refWidthTable, refHeightTable, refXTable, refYTable, refSizeTable, refineTemplate, this.ujg, this.ujh, klj);
        if (this.ujf)
        {
            // The plane is merged into the output plane of the ResultWriter chosen by klf.mvo(),
            // at pmh and pmi, with a flag value from pmj passed as a long.
            ResultWriter writer = klj.anjm(klf.mvo());
            BitmapPlane target = writer.sow();
            int flagValue = pmj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
            target.aluc(plane, pmh, pmi, (long) flagValue);
        }
        else
        {
            // Otherwise the plane is tagged with klf.mvi() and passed to klj.anjn.
            plane.alua = klf.mvi();
            klj.anjn(plane);
        }
        klj.anjp();
    }

    private void ReadFlags()
    {
        int num = 16;
        short[] array = new short[ 2 ];
        klj.anjn(array);
        // Two shorts are turned into one int by ujj.pmr and become ujc's flags.
        int value = this.ujj.pmr(array);
        this.ujc.setFlags(value);
        // ujd gets flags only when this flag is set; otherwise the Huffman table switches read an
        // unloaded FlagRegister.
        if (this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) != 0)
        {
            short[] extra = new short[ 2 ];
            klj.anjn(extra);
            value = this.ujj.pmr(extra);
            this.ujd.setFlags(value);
        }

        bool refine = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num)) != 0;
        int template = this.ujc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", num));
        // The four klm() reads alternate between ujg and ujh, so their order must match the order
        // of values in the input.
        if (refine && template == 0)
        {
            this.ujg[ 0 ] = klm();
            this.ujh[ 0 ] = klm();
            this.ujg[ 1 ] = klm();
            this.ujh[ 1 ] = klm();
        }
    }
}
