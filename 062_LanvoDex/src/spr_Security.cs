/*
 * Holds two binary records and one range test. PackedFlags packs a 30-bit value and a flag into a
 * 32-bit unsigned word. BorderCode writes a color, a width byte, a type byte and a 16-bit word
 * that packs space, shadow and frame. Both records override Read and Write from BinaryRecord, so
 * the field order in Read must match the order in Write. DiscreteRangeMapper reports whether a
 * value lies within any interval given as endpoint pairs, each widened by a shared tolerance, and
 * its Map returns the input unchanged.
 */
using System;

internal class PackedFlags : BinaryRecord
{
    private long bits;
    private bool flag;

    internal long Bits()
    {
        return bits;
    }

    internal void Bits(long A_0)
    {
        bits = A_0;
    }

    internal bool Flag()
    {
        return flag;
    }

    internal void Flag(bool A_0)
    {
        flag = A_0;
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        // Read as unsigned into a long so that bit 31 can be tested without a sign.
        long num = (long)BinaryHelper.ReadUInt32(A_0);
        // 1073741823 is 0x3FFFFFFF, so only bits 0 to 29 are kept.
        this.Bits(num & 1073741823L);
        this.Flag((num >> 30 & 1L) == 1L);
        // Bits and Flag are set before this throws, so a failed read still leaves them changed;
        // e.g. 0xC0000005 sets Bits 5 and Flag true and then throws.
        if ((num >> 31 & 1L) != 0L)
        {
            throw new System.Exception("PrcFormatException, NilPICFBinary");
        }
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        long num = this.Bits();
        if (this.Flag())
        {
            // 1073741824 is bit 30, the same bit Read turns into Flag; Bits 5 with Flag true
            // writes 0x40000005.
            num |= 1073741824L;
        }
        BinaryHelper.WriteUInt32(A_0, num);
    }
}

internal class BorderCode : BinaryRecord
{
    /// <summary>
    /// Created here so Read can fill the existing color in place through ReadFrom.
    /// </summary>
    private QuadByteRecord color = new QuadByteRecord();
    private short lineWidth;
    private BorderCode.BrcType borderType;
    private byte space;
    private bool shadow;
    private bool frame;

    internal QuadByteRecord Color()
    {
        return color;
    }

    internal void Color(QuadByteRecord A_0)
    {
        color = A_0;
    }

    internal short LineWidth()
    {
        return lineWidth;
    }

    internal void LineWidth(short A_0)
    {
        lineWidth = A_0;
    }

    internal BorderCode.BrcType BorderType()
    {
        return borderType;
    }

    internal void BorderType(BorderCode.BrcType A_0)
    {
        borderType = A_0;
    }

    internal byte Space()
    {
        return space;
    }

    internal void Space(byte A_0)
    {
        space = A_0;
    }

    internal bool Shadow()
    {
        return shadow;
    }

    internal void Shadow(bool A_0)
    {
        shadow = A_0;
    }

    internal bool Frame()
    {
        return frame;
    }

    internal void Frame(bool A_0)
    {
        frame = A_0;
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        this.Color().ReadFrom(A_0);
        this.LineWidth((short)BinaryHelper.ReadByte(A_0));
        // Any byte value from 0 to 255 casts to the enum, including numbers that have no named
        // member.
        this.BorderType((BorderCode.BrcType)((int)BinaryHelper.ReadByte(A_0)));
        // Bits 0 to 4 give space (0 to 31), bit 5 shadow and bit 6 frame, and the other bits are
        // dropped. For example, 101 gives space 5, shadow true and frame true.
        int num = BinaryHelper.ReadUInt16(A_0);
        this.Space((byte)(num & 31));
        this.Shadow((num >> 5 & 1) == 1);
        this.Frame((num >> 6 & 1) == 1);
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        this.Color().WriteTo(A_0);
        BinaryHelper.WriteByte(A_0, this.LineWidth());
        BinaryHelper.WriteByte(A_0, (short)this.BorderType());
        // Rebuilds the word that Read unpacks: space 5 with shadow and frame gives 5 | 32 | 64 =
        // 101.
        int value = (int)this.Space() | (((this.Shadow()) ? 1 : 0) << 5) | (((this.Frame()) ? 1 : 0) << 6);
        BinaryHelper.WriteUInt16(A_0, value);
    }

    /// <summary>
    /// Values after each explicit number count up by one, so solid is 5, inset is 27 and the
    /// picture borders run upward from 64. Inserting a member shifts every later value and changes
    /// what Read maps a byte to.
    /// </summary>
    internal enum BrcType
    {
        none,
        single,
        doubleLine = 3,
        solid = 5,
        dotted,
        dashed,
        dotDash,
        dotDotDash,
        triple,
        thinThickSmallGap,
        thickThinSmallGap,
        thinThickThinSmallGap,
        thinThickMediumGap,
        thickThinMediumGap,
        thinThickThinMediumGap,
        thinThickLargeGap,
        thickThinLargeGap,
        thinThickThinLargeGap,
        wave,
        doubleWave,
        dashSmallGap,
        dashDotStroked,
        threeDEmboss,
        threeDEngrave,
        outset,
        inset,
        apples = 64,
        archedScallops,
        babyPacifier,
        babyRattle,
        balloons3Colors,
        balloonsHotAir,
        basicBlackDashes,
        basicBlackDots,
        basicBlackSquares,
        basicThinLines,
        basicWhiteDashes,
        basicWhiteDots,
        basicWhiteSquares,
        basicWideInline,
        basicWideMidline,
        basicWideOutline,
        bats,
        birds,
        birdsFlight,
        cabins,
        cakeSlice,
        candyCorn,
        celticKnotwork,
        certificateBanner,
        chainLink,
        champagneBottle,
        checkedBarBlack,
        checkedBarColor,
        checkered,
        christmasTree,
        circlesLines,
        circlesRectangles,
        classicalWave,
        clocks,
        compass,
        confetti,
        confettiGrays,
        confettiOutline,
        confettiStreamers,
        confettiWhite,
        cornerTriangles,
        couponCutoutDashes,
        couponCutoutDots,
        crazyMaze,
        creaturesButterfly,
        creaturesFish,
        creaturesInsects,
        creaturesLadyBug,
        crossStitch,
        cup,
        decoArch,
        decoArchColor,
        decoBlocks,
        diamondsGray,
        doubleD,
        doubleDiamonds,
        earth1,
        earth2,
        eclipsingSquares1,
        eclipsingSquares2,
        eggsBlack,
        fans,
        film,
        firecrackers,
        flowersBlockPrint,
        flowersDaisies,
        flowersModern1,
        flowersModern2,
        flowersPansy,
        flowersRedRose,
        flowersRoses,
        flowersTeacup,
        flowersTiny,
        gems,
        gingerbreadMan,
        gradient,
        handmade1,
        handmade2,
        heartBalloon,
        heartGray,
        hearts,
        heebieJeebies,
        holly,
        houseFunky,
        hypnotic,
        iceCreamCones,
        lightBulb,
        lightning1,
        lightning2,
        mapPins,
        mapleLeaf,
        mapleMuffins,
        marquee,
        marqueeToothed,
        moons,
        mosaic,
        musicNotes,
        northwest,
        ovals,
        packages,
        palmsBlack,
        palmsColor,
        paperClips,
        papyrus,
        partyFavor,
        partyGlass,
        pencils,
        people,
        peopleWaving,
        peopleHats,
        poinsettias,
        postageStamp,
        pumpkin1,
        pushPinNote2,
        pushPinNote1,
        pyramids,
        pyramidsAbove,
        quadrants,
        rings,
        safari,
        sawtooth,
        sawtoothGray,
        scaredCat,
        seattle,
        shadowedSquares,
        sharksTeeth,
        shorebirdTracks,
        skyrocket,
        snowflakeFancy,
        snowflakes,
        sombrero,
        southwest,
        stars,
        starsTop,
        stars3d,
        starsBlack,
        starsShadowed,
        sun,
        swirligig,
        tornPaper,
        tornPaperBlack,
        trees,
        triangleParty,
        triangles,
        tribal1,
        tribal2,
        tribal3,
        tribal4,
        tribal5,
        tribal6,
        twistedLines1,
        twistedLines2,
        vine,
        waveline,
        weavingAngles,
        weavingBraid,
        weavingRibbon,
        weavingStrips,
        whiteFlowers,
        woodwork,
        xIllusions,
        zanyTriangles,
        zigZag,
        zigZagStitch,
        /// <summary>
        /// 255 is the largest value the single type byte can hold.
        /// </summary>
        ignored = 255
    }
}

internal class DiscreteRangeMapper : IRangeMapper
{
    private double[] xs;
    private double[] ys;
    private double offset;
    private double spacing;

    public DiscreteRangeMapper(double[] A_0, double[] A_1, double A_2, double A_3)
    {
        // Copies are kept, so later changes to the caller's arrays have no effect; a null array
        // stays null, and IsInRange needs both arrays set.
        if (A_0 != null)
        {
            this.xs = (double[])A_0.Clone();
        }
        if (A_1 != null)
        {
            this.ys = (double[])A_1.Clone();
        }
        this.offset = A_2;
        this.spacing = A_3;
    }

    public double[] Xs()
    {
        return xs;
    }

    public double[] Ys()
    {
        return ys;
    }

    public double Offset()
    {
        return offset;
    }

    public double Spacing()
    {
        return spacing;
    }

    public bool IsInRange(double A_0)
    {
        // Reads endpoints in pairs (i, i+1), so each array needs an even length.
        for (int i = 0; i < this.xs.Length; i += 2)
        {
            // The two tests accept either endpoint order. With r = 0.1, the pair (2, 5) matches
            // 5.05 by the first test and the pair (5, 2) matches it by the second.
            if ((A_0 >= this.xs[i] - SolverSettings.GetInstance().GetRatio() && A_0 <= this.xs[i + 1] + SolverSettings.GetInstance().GetRatio())
                || (A_0 <= this.xs[i] + SolverSettings.GetInstance().GetRatio() && A_0 >= this.xs[i + 1] - SolverSettings.GetInstance().GetRatio()))
            {
                return true;
            }
        }
        // The ys are tried only after no xs pair matches, and a match in either array returns
        // true.
        for (int j = 0; j < this.ys.Length; j += 2)
        {
            if ((A_0 >= this.ys[j] - SolverSettings.GetInstance().GetRatio() && A_0 <= this.ys[j + 1] + SolverSettings.GetInstance().GetRatio())
                || (A_0 <= this.ys[j] + SolverSettings.GetInstance().GetRatio() && A_0 >= this.ys[j + 1] - SolverSettings.GetInstance().GetRatio()))
            {
                return true;
            }
        }
        return false;
    }

    public double Map(double A_0)
    {
        return A_0;
    }
}
