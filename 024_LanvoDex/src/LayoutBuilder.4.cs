/*
 * Decodes one layout from the stream. ReadFlags loads the flag sets, then the sections are scanned
 * for kind-0 sections, whose PageCount total sizes one combined block array. When the first flag
 * lookup is nonzero, code tables are chosen and per-block codes are decoded with run symbols;
 * otherwise only a bit width from the block count is passed on. A new RenderCanvas then receives
 * everything and is either handed to ksw or passed into an existing target canvas.
 */
using System;
using System.Collections;

internal partial class LayoutBuilder : ProcessBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        // ReadFlags must run before any GetFlagValue call, since every later lookup reads the
        // flags it sets.
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();			
        // The four shorts given to ksw.aphb are decoded by codec.qcx into vjf, which later goes to
        // the canvas.
        short[] flag=new short[4];
        this.ksw.aphb(flag);
        vjf =codec.qcx(flag);	
 
        int roundedH=this.kss.nhm();
        int[] rowHeightArr=this.kss.nhn();
        IList rows = new ArrayList();
        IList cells= new ArrayList();
        int cellW=0;

        // Only kinds 0 and 53 are kept; cellW totals the PageCount of the kind-0 sections.
        for (int row = 0; row < roundedH; row++)
        {
            ImageSection section = this.ksw.aphf(rowHeightArr[row]);
            int kind = section.kss.nhk();
            if (kind == 0)
            {
                cells.Add(section);
                cellW += ((PageLayout)(object)section).PageCount;
            }
            else if (kind == 53)
            {
                rows.Add(section);
            }
        }

        // bitCount is the smallest n with 2^n >= cellW: cellW 5 steps capacity 1, 2, 4, 8 and
        // gives 3, while cellW 0 or 1 gives 0.
        int bitCount = 0;
        int capacity = 1;
        while (capacity < cellW)
        {
            bitCount++;
            capacity <<= 1;
        }

        // Copying assumes each section's GetBlocks length equals its PageCount; a longer array
        // overruns blocks and a shorter one leaves trailing slots null.
        RenderCanvas[] blocks = new RenderCanvas[cellW];
        int blockIndex = 0;
        foreach (ImageSection section in cells)
        {
            if (section.kss.nhk() != 0)
                continue;
            RenderCanvas[] sectionBlocks = ((PageLayout)(object)section).GetBlocks();
            for (int k = 0; k < sectionBlocks.Length; k++)
            {
                blocks[blockIndex] = sectionBlocks[k];
                blockIndex++;
            }
        }

        int[][] codeTable1 = null;
        int[][] codeTable2 = null;
        int[][] codeTable3 = null;
        int[][] codeTable4 = null;
        int[][] codeTable5 = null;
        int[][] codeTable6 = null;
        int[][] codeTable7 = null;
        int[][] codeTable8 = null;
        bool hasCodes = ( this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)) != 0 );

        // A lookup result with no matching case leaves that table null, and codeTable8 is set only
        // for 0.
        if (hasCodes)
        {
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable1 = tables.ahvu;
                    break;
                case 1:
                    codeTable1 = tables.ahvv;
                    break;
            }
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable2 = tables.ahvw;
                    break;
                case 1:
                    codeTable2 = tables.ahvx;
                    break;
                case 2:
                    codeTable2 = tables.ahvy;
                    break;
            }
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable3 = tables.ahvz;
                    break;
                case 1:
                    codeTable3 = tables.ahwa;
                    break;
                case 2:
                    codeTable3 = tables.ahwb;
                    break;
            }
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable4 = tables.ahwc;
                    break;
                case 1:
                    codeTable4 = tables.ahwd;
                    break;
            }
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable5 = tables.ahwc;
                    break;
                case 1:
                    codeTable5 = tables.ahwd;
                    break;
            }
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable6 = tables.ahwc;
                    break;
                case 1:
                    codeTable6 = tables.ahwd;
                    break;
            }
            switch (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)))
            {
                case 0:
                    codeTable7 = tables.ahwc;
                    break;
                case 1:
                    codeTable7 = tables.ahwd;
                    break;
            }
            if (this.vje.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)) == 0)
            {
                codeTable8 = tables.ahvp;
            }
        }

        // blockCodes has one row more than cellW for the terminating entry.
        int[][] codeLengths = gridBuilder.qbd(36, 4);
        int[][] blockCodes = gridBuilder.qbd(cellW + 1, 4);

        if (hasCodes)
        {
            this.ksw.aphd();
            // Rows 0 to 31 pair literal symbols 0 to 31 with a value from ksw.aphe(4); rows 32 to
            // 34 add run symbols 259, 515 and 523, and row 35 ends the list with tables.ahvo in
            // its third column before tables.ahwe processes the 35 rows.
            for (int k = 0; k < 32; k++)
            {
                int[] entry = new int[4];
                entry[0] = k;
                entry[1] = this.ksw.aphe(4);
                codeLengths[k] = entry;
            }
            codeLengths[32] = new int[] { 259, this.ksw.aphe(4), 2, 0 };
            codeLengths[33] = new int[] { 515, this.ksw.aphe(4), 3, 0 };
            codeLengths[34] = new int[] { 523, this.ksw.aphe(4), 7, 0 };
            int[] last = new int[3];
            last[2] = tables.ahvo;
            codeLengths[35] = last;
            codeLengths = tables.ahwe(codeLengths, 35);

            for (int k = 0; k < cellW; k++)
            {
                int[] entry = new int[4];
                entry[0] = k;
                blockCodes[k] = entry;
            }

            // Codes up to 256 fill one slot, 257 to 512 repeat the previous slot code-256 times,
            // and higher codes write code-512 zeros, so 259 repeats three times and 523 writes
            // eleven zeros; runs stop at cellW.
            int pos = 0;
            while (pos < cellW)
            {
                int code = this.kst.ahwe(codeLengths).abuu();
                if (code <= 256)
                {
                    blockCodes[pos++][1] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    while (code != 0 && pos < cellW)
                    {
                        blockCodes[pos][1] = blockCodes[pos - 1][1];
                        pos++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && pos < cellW)
                    {
                        blockCodes[pos++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row ends the list the same way row 35 ends the length table.
            blockCodes[cellW][1] = 0;
            blockCodes[cellW][2] = tables.ahvo;
            blockCodes = tables.ahwe(blockCodes, cellW);
            this.ksw.aphd();
        }
        else
        {
            // Without codes there is no per-block table, and ksu receives bitCount instead.
            blockCodes = null;
            this.ksu.abul(bitCount);
            this.ksu.abum();
        }

        bool secondaryEnabled = ( this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)) != 0 );
        int value1 = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));
        int value2 = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));
        int value3 = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));
        bool secondaryFlag = ( this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)) != 0 );
        int value4 = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));
        int value5 = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));
        int handlerId = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));

        // When enabled, handlerId is registered with ksu with a null callback before the canvas is
        // built.
        if (secondaryEnabled)
        {
            this.ksu.abty(handlerId, (Callback)null);
        }

        RenderCanvas canvas = new RenderCanvas(qcm, qcn, ksu, kst, ksv);
        canvas.annw(hasCodes, secondaryEnabled, vjf, value1, cellW, blockCodes, bitCount, blocks, value2, value3, secondaryFlag, value4, value5,
            codeTable1, codeTable2, codeTable3, codeTable4, codeTable5, codeTable6, codeTable7, codeTable8,
            handlerId, leadingValues, trailingValues, this.ksw);

        // vjg comes from the constructor; when false the canvas takes nhi's value as annu and goes
        // to ksw.aphb, and when true it is passed with qco, qcp and a limit from qcq to the canvas
        // held by the context for kss.nho().
        if (vjg == false)
        {
            canvas.annu = this.kss.nhi();
            this.ksw.aphb(canvas);
        }
        else
        {
            ResourceContext context = this.ksw.apha(this.kss.nho());
            RenderCanvas target = context.thv();
            int limit = qcq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));
            target.annw(canvas, qco, qcp, (long)limit);
        }
        this.ksw.aphd();
    }
    /// <summary>
    /// Sets vjd from two decoded shorts and, when a vjd lookup is nonzero, vje from two more;
    /// otherwise vje keeps its earlier flags. The four ksz() results go alternately into leading
    /// and trailing slots 0 and then 1, so the call order decides where each value lands.
    /// </summary>
    private void ReadFlags()
	{		
		short[] Flags=new short[2] ;
        this.ksw.aphb(Flags);
        int data =codec.qcy(Flags);	         
        this.vjd.setFlags(data);			

		bool hasSecondary = ( this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)) != 0 );
		if (hasSecondary)
		{
			Flags=new short[2] ;
			this.ksw.aphb(Flags);
	        data =codec.qcy(Flags);
			this.vje.setFlags(data);
		}

		bool b_flags = ( this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4)) != 0 );
		int widgetFlags = this.vjd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("",4));		

		if ( b_flags && widgetFlags == 0 )
		{
                leadingValues[0]=this.ksz();
				trailingValues[0]=this.ksz();

				leadingValues[1]=this.ksz();
				trailingValues[1]=this.ksz();
		}
	}
    /// <summary>
    /// These arrays reach the canvas as they stand: zeros on a new instance, or whatever the last
    /// ReadFlags stored.
    /// </summary>
    protected short[] leadingValues=new short[2];
    protected short[] trailingValues=new short[2];
    protected TableSet	tables=new TableSet();
    protected BitCodec codec=new BitCodec();
    protected GridBuilder	gridBuilder=new GridBuilder();
    public PrimaryFlags	vjd=new PrimaryFlags();
    public SecondaryFlags	vje=new SecondaryFlags();
    /// <summary>
    /// A_1 is kept in vjg and later chooses between the two ways the canvas is delivered.
    /// </summary>
    public LayoutBuilder( DecodeContext context,bool A_1 ) : base(  context ) 
    {
        vjg=A_1;
    }
} 
