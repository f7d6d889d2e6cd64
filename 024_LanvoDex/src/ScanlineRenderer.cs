/// <summary>
/// Decodes a halftone region into a bitmap Block. Four grid values and two step values are read as
/// shorts and combined by byteLayout. A pattern dictionary is loaded from the first referenced
/// element. Bit planes are decoded into a gray value for each grid cell, and each cell's pattern is
/// pasted at its grid position. The finished block is either composed into a target section block
/// or stored as a new record, depending on the constructor flag.
/// </summary>
internal class ScanlineRenderer : FilterBase
{
    private FlagStore2 paramList;
    private ByteLayout byteLayout;
    private bool paramList_;

    /// <summary>
    /// params_ selects immediate composition into an existing section instead of storing the result
    /// as a record.
    /// </summary>
    internal ScanlineRenderer(DocumentReader symtab, bool params_) : base(symtab)
    {
        paramList = new FlagStore2();
        byteLayout = new ByteLayout();
        paramList_ = params_;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // The flag short must be read before any GetFlagValue call, and the reads that follow must
        // match the stream order.
        initParamList();

        short[] bounds = new short[4];
        kpg.ReadShorts(bounds);
        int columns = byteLayout.pzf(bounds);
        bounds = new short[4];
        kpg.ReadShorts(bounds);
        int rows = byteLayout.pzf(bounds);
        bounds = new short[4];
        kpg.ReadShorts(bounds);
        int columns2 = byteLayout.pzf(bounds);
        bounds = new short[4];
        kpg.ReadShorts(bounds);
        int rows2 = byteLayout.pzf(bounds);
        bounds = new short[2];
        kpg.ReadShorts(bounds);
        int XOrigin = byteLayout.pzg(bounds);
        bounds = new short[2];
        kpg.ReadShorts(bounds);
        int YOrigin = byteLayout.pzg(bounds);

        // The product is taken in long so that an oversized grid, such as 70000 by 70000, is
        // rejected instead of overflowing the array size.
        if (columns < 0 || rows < 0 || (long) columns * rows > int.MaxValue)
          throw new System.InvalidOperationException("Invalid halftone grid size.");

        int[] pa = kpc.ndr();

        Element2 pe = kpg.FindElement(pa[0]);
        ColorSection pf = (ColorSection) pe;

        int patternCount = pf.adsa();

        if (patternCount <= 0)
          throw new System.InvalidOperationException("Halftone pattern dictionary is empty.");

        int bitPlanes = 0;

        // This counts the planes needed to index every pattern, capped at 30. For example, 5
        // patterns give i1 values of 1, 2 and 4, so 3 planes; 1 pattern gives 0 planes and every
        // gray value stays 0.
        for (int i1 = 1; i1 < patternCount && bitPlanes < 30; i1 <<= 1)
          ++bitPlanes;

        // The pattern size comes from the first pattern only and is used for every cell in the
        // out-of-region test.
        Block pattern0 = pf.adsb()[0];
        int patternWidth = pattern0.anht();
        int patternHeight = pattern0.anhu();

        bool imageMask = paramList.GetFlagValue(LanvoDex.Actions.
                    PdfNamedAction.b("", 11)) != 0;
        int bitsPerComponent = paramList.GetFlagValue(
                    LanvoDex.Actions.PdfNamedAction.b("", 11));

        if (!imageMask)
        {
            kpe.abos(bitsPerComponent, (ImageSink) null);
            kpe.abot();
        }

        int lExternAttrib = paramList.GetFlagValue(
                    LanvoDex.Actions.PdfNamedAction.b("", 11));

        Block pk = new Block(pyu, pyv, kpe, kpd, kpf);
        pk.anhu(lExternAttrib);

        bool isImageArray = paramList.GetFlagValue(LanvoDex.Actions.
                    PdfNamedAction.b("", 11)) != 0;
        Block skipMask = null;

        // Positions are in 1/256 pixel units, hence the shifts by 8. A cell whose pattern lies
        // wholly outside the pyu by pyv area is marked 1 and skipped later. For example, x1=-512
        // with width 1 gives -2, which is off the left edge.
        if (isImageArray)
        {
            skipMask = new Block(columns, rows, kpe, kpd, kpf);
            skipMask.anhu(0);

            for (int x = 0; x < rows; ++x)
            {
                for (int y = 0; y < columns; ++y)
                {
                    int x1 = columns2 + x * YOrigin + y * XOrigin;
                    int y1 = rows2 + x * XOrigin - y * YOrigin;

                    if (((x1 + patternWidth) >> 8) <= 0 || (x1 >> 8) >= pyu ||
                            ((y1 + patternHeight) >> 8) <= 0 || (y1 >> 8) >= pyv)
                    {
                        skipMask.anhu(x, y, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[columns * rows];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        adaptiveX[0] = (short) (bitsPerComponent <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        // Planes run from the most significant down, and each plane shifts its bit into the cell's
        // gray value.
        for (int plane = bitPlanes - 1; plane >= 0; --plane)
        {
            Block planeBitmap = new Block(columns, rows, kpe, kpd, kpf);
            planeBitmap.anhu(imageMask, bitsPerComponent, false, isImageArray,
                    skipMask, adaptiveX, adaptiveY, -1);

            int index = 0;

            for (int row = 0; row < rows; ++row)
            {
                for (int col = 0; col < columns; ++col)
                {
                    // Each decoded bit is XORed with the previous plane's bit (Gray-code
                    // decoding). For example, a value of 1 with a plane bit of 1 gives bit 0 and a
                    // new value of 2.
                    int bit = planeBitmap.anhv(col, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    ++index;
                }
            }
        }

        int compositeMode = paramList.GetFlagValue(
                    LanvoDex.Actions.PdfNamedAction.b("", 11));
        int cell = 0;

        for (int row = 0; row < rows; ++row)
        {
            // Each row's start moves by YOrigin along x and XOrigin along y. Each column then adds
            // XOrigin to x and subtracts YOrigin from y.
            int xPos = columns2 + row * YOrigin;
            int yPos = rows2 + row * XOrigin;

            for (int col = 0; col < columns; ++col)
            {
                if (!isImageArray || skipMask.anhv(row, col) != 1)
                {
                    int grayValue = grayValues[cell];

                    // Out-of-range gray values are clamped to a valid dictionary index.
                    if (grayValue < 0)
                      grayValue = 0;
                    else if (grayValue >= patternCount)
                      grayValue = patternCount - 1;

                    Block pattern = pf.adsb()[grayValue];
                    pk.anhu(pattern, xPos >> 8, yPos >> 8, (long) compositeMode);
                }

                xPos += XOrigin;
                yPos -= YOrigin;
                ++cell;
            }
        }

        // In composition mode the pattern block is drawn into the target block at pyw, pyx, and no
        // record is added.
        if (paramList_)
        {
            Processor pj = kpg.FindSection(kpc.nds());
            Block target = pj.tec();
            int targetAttrib = pyy.GetFlagValue(
                        LanvoDex.Actions.PdfNamedAction.b("", 11));
            target.anhu(pk, pyw, pyx, (long) targetAttrib);
            return;
        }

        pk.anhs = kpc.ndm();
        kpg.AddRecord(pk);
    }

    private void initParamList()
    {
        paramList.setFlags(kpg.ReadShort());
    }
}
