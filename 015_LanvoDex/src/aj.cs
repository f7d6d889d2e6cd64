/*
 * Reads and writes three binary records and holds one in-memory metadata object. Brc stores a
 * border as a colour block, a 16-bit width, a 16-bit style code and a 32-bit word whose low bits
 * pack a colour index and two flags. FileOffsetRecord packs an offset and a compression flag into
 * one 64-bit value. In both records Read and Write handle the fields in the same order, so a
 * record written by Write can be read back by Read. DocumentSummary is a plain holder of document
 * metadata with copying and a partial comparison, and it does no I/O.
 */
using System;
using System.IO;

internal class Brc : BinaryRecord
{
    /// <summary>
    /// Created here rather than on first read, so Read can call ReadFromStream on it directly and
    /// Write never meets a null.
    /// </summary>
    private Border _color = new Border();
    private short _lineWidth;
    private BrcType _style;
    private byte _colorIndex;
    private bool _hasShadow;
    private bool _hasFrame;

    internal Brc()
    {
    }

    internal Border Color
    {
        get { return _color; }
        set { _color = value; }
    }

    internal short LineWidth
    {
        get { return _lineWidth; }
        set { _lineWidth = value; }
    }

    internal BrcType Style
    {
        get { return _style; }
        set { _style = value; }
    }

    internal byte ColorIndex
    {
        get { return _colorIndex; }
        set { _colorIndex = value; }
    }

    internal bool HasShadow
    {
        get { return _hasShadow; }
        set { _hasShadow = value; }
    }

    internal bool HasFrame
    {
        get { return _hasFrame; }
        set { _hasFrame = value; }
    }

    /// <summary>
    /// The field order is colour block, width, style, then the packed word, and it must stay the
    /// same as in Write.
    /// </summary>
    protected override void Read(BinaryReader aReader)
    {
        this.Color.ReadFromStream(aReader);
        this.LineWidth = StreamUtil.ReadInt16(aReader);
        // The raw 16-bit code is cast without a check, so a code with no enum name still comes
        // through as an unnamed BrcType value.
        this.Style = (BrcType)StreamUtil.ReadInt16(aReader);

        // Only bits 0 to 6 are used, and any higher bits set in the stream are dropped on read.
        // For example, 0x65 gives ColorIndex 0x65 & 0x1F = 5, bit 5 set means HasShadow is true,
        // and bit 6 set means HasFrame is true.
        int temp = StreamUtil.ReadInt32(aReader);

        this.ColorIndex = (byte)(temp & 0x1F);
        this.HasShadow = (temp >> 5 & 0x0001) == 1;
        this.HasFrame = (temp >> 6 & 0x0001) == 1;
    }

    protected override void Write(BinaryWriter aWriter)
    {
        this.Color.WriteToStream(aWriter);
        StreamUtil.Write(aWriter, this.LineWidth);
        StreamUtil.Write(aWriter, (short)this.Style);
        // This rebuilds the packed word from bit 0 up. ColorIndex is ORed in without a mask, so it
        // must stay within 0 to 31 to keep clear of the flag bits 0x20 and 0x40 and to read back
        // unchanged.
        int temp = this.ColorIndex | (this.HasShadow ? 0x20 : 0) | (this.HasFrame ? 0x40 : 0);
        StreamUtil.Write(aWriter, temp);
    }

    /// <summary>
    /// Each member's number is the 16-bit code that is stored and cast in Read and Write. Codes
    /// between the named ones have no member.
    /// </summary>
    internal enum BrcType
    {
        none = 0,
        single = 1,
        doubleLine = 3,
        solid = 5,
        dotted = 6,
        dashed = 7,
        dotDash = 8,
        dotDotDash = 9,
        triple = 10,
        thinThickSmallGap = 11,
        thickThinSmallGap = 12,
        thinThickThinSmallGap = 13,
        thinThickMediumGap = 14,
        thickThinMediumGap = 15,
        thinThickThinMediumGap = 16,
        thinThickLargeGap = 17,
        thickThinLargeGap = 18,
        thinThickThinLargeGap = 19,
        wave = 20,
        doubleWave = 21,
        dashSmallGap = 22,
        dashDotStroked = 23,
        threeDEmboss = 24,
        threeDEngrave = 25,
        outset = 26,
        inset = 27,
        apples = 64,
        archedScallops = 65,
        babyPacifier = 66,
        babyRattle = 67,
        balloons3Colors = 68,
        balloonsHotAir = 69,
        basicBlackDashes = 70,
        basicBlackDots = 71,
        basicBlackSquares = 72,
        basicThinLines = 73,
        basicWhiteDashes = 74,
        basicWhiteDots = 75,
        basicWhiteSquares = 76,
        basicWideInline = 77,
        basicWideMidline = 78,
        basicWideOutline = 79,
        bats = 80,
        birds = 81,
        birdsFlight = 82,
        cabins = 83,
        cakeSlice = 84,
        candyCorn = 85,
        celticKnotwork = 86,
        certificateBanner = 87,
        chainLink = 88,
        champagneBottle = 89,
        checkedBarBlack = 90,
        checkedBarColor = 91,
        checkered = 92,
        christmasTree = 93,
        circlesLines = 94,
        circlesRectangles = 95,
        classicalWave = 96,
        clocks = 97,
        compass = 98,
        confetti = 99,
        confettiGrays = 100,
        confettiOutline = 101,
        confettiStreamers = 102,
        confettiWhite = 103,
        cornerTriangles = 104,
        couponCutoutDashes = 105,
        couponCutoutDots = 106,
        crazyMaze = 107,
        creaturesButterfly = 108,
        creaturesFish = 109,
        creaturesInsects = 110,
        creaturesLadyBug = 111,
        crossStitch = 112,
        cup = 113,
        decoArch = 114,
        decoArchColor = 115,
        decoBlocks = 116,
        diamondsGray = 117,
        doubleD = 118,
        doubleDiamonds = 119,
        earth1 = 120,
        earth2 = 121,
        eclipsingSquares1 = 122,
        eclipsingSquares2 = 123,
        eggsBlack = 124,
        fans = 125,
        film = 126,
        firecrackers = 127,
        flowersBlockPrint = 128,
        flowersDaisies = 129,
        flowersModern1 = 130,
        flowersModern2 = 131,
        flowersPansy = 132,
        flowersRedRose = 133,
        flowersRoses = 134,
        flowersTeacup = 135,
        flowersTiny = 136,
        gems = 137,
        gingerbreadMan = 138,
        gradient = 139,
        handmade1 = 140,
        handmade2 = 141,
        heartBalloon = 142,
        heartGray = 143,
        hearts = 144,
        heebieJeebies = 145,
        holly = 146,
        houseFunky = 147,
        hypnotic = 148,
        iceCreamCones = 149,
        lightBulb = 150,
        lightning1 = 151,
        lightning2 = 152,
        mapPins = 153,
        mapleLeaf = 154,
        mapleMuffins = 155,
        marquee = 156,
        marqueeToothed = 157,
        moons = 158,
        mosaic = 159,
        musicNotes = 160,
        northwest = 161,
        ovals = 162,
        packages = 163,
        palmsBlack = 164,
        palmsColor = 165,
        paperClips = 166,
        papyrus = 167,
        partyFavor = 168,
        partyGlass = 169,
        pencils = 170,
        people = 171,
        peopleWaving = 172,
        peopleHats = 173,
        poinsettias = 174,
        postageStamp = 175,
        pumpkin1 = 176,
        pushPinNote2 = 177,
        pushPinNote1 = 178,
        pyramids = 179,
        pyramidsAbove = 180,
        quadrants = 181,
        rings = 182,
        safari = 183,
        sawtooth = 184,
        sawtoothGray = 185,
        scaredCat = 186,
        seattle = 187,
        shadowedSquares = 188,
        sharksTeeth = 189,
        shorebirdTracks = 190,
        skyrocket = 191,
        snowflakeFancy = 192,
        snowflakes = 193,
        sombrero = 194,
        southwest = 195,
        stars = 196,
        starsTop = 197,
        stars3d = 198,
        starsBlack = 199,
        starsShadowed = 200,
        sun = 201,
        swirligig = 202,
        tornPaper = 203,
        tornPaperBlack = 204,
        trees = 205,
        triangleParty = 206,
        triangles = 207,
        tribal1 = 208,
        tribal2 = 209,
        tribal3 = 210,
        tribal4 = 211,
        tribal5 = 212,
        tribal6 = 213,
        twistedLines1 = 214,
        twistedLines2 = 215,
        vine = 216,
        waveline = 217,
        weavingAngles = 218,
        weavingBraid = 219,
        weavingRibbon = 220,
        weavingStrips = 221,
        whiteFlowers = 222,
        woodwork = 223,
        xIllusions = 224,
        zanyTriangles = 225,
        zigZag = 226,
        zigZagStitch = 227,
        ignored = 255,
    }
}

internal class FileOffsetRecord : BinaryRecord
{
    private long _offset;
    private bool _isCompressed;

    internal long Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    internal bool IsCompressed
    {
        get { return _isCompressed; }
        set { _isCompressed = value; }
    }

    /// <summary>
    /// The offset is bits 0 to 29, so it ranges from 0 to 0x3FFFFFFF. The compression flag is bit
    /// 30. For example, 0x40000010 gives Offset 16 with IsCompressed true.
    /// </summary>
    protected override void Read(BinaryReader aReader)
    {
        long value = StreamUtil.ReadInt64(aReader);
        this.Offset = value & 0x3FFFFFFFL;
        this.IsCompressed = (value >> 30 & 1L) == 1L;
        // Bit 31 must be clear. If it is set, the read stops with an exception after Offset and
        // IsCompressed have already been assigned.
        if ((value >> 31 & 1L) != 0L)
        {
            throw new Exception("");
        }
    }

    protected override void Write(BinaryWriter aWriter)
    {
        // Offset is written as it is, so it must fit in 30 bits to read back the same and to leave
        // bits 30 and 31 for the flag and the zero check.
        long value = this.Offset;
        if (this.IsCompressed)
        {
            value |= 0x40000000L;
        }
        StreamUtil.Write(aWriter, value);
    }
}

/// <summary>
/// Holds its values in public fields with no validation, so any of the strings may be null.
/// </summary>
internal class DocumentSummary
{
    public string Title;
    public string Subject;
    public string Author;
    public bool IsShared;
    public string Keywords;
    public string Comments;
    public string Template;
    public string LastSavedBy;
    public string RevisionNumber;
    public string ApplicationName;
    public string Company;
    public string Manager;
    public string Category;
    public string HyperlinkBase;
    public int PageCount;
    public int WordCount;

    public DocumentSummary()
    {
    }

    /// <summary>
    /// Copies through CopyFrom, so a null source gives the same cleared state as CopyFrom(null).
    /// </summary>
    public DocumentSummary(DocumentSummary source)
    {
        this.CopyFrom(source);
    }

    /// <summary>
    /// The null branch sets every string field to null and IsShared to false. The copy branch
    /// assigns each of those same fields from source. Neither branch touches PageCount or
    /// WordCount, so they keep the values they already had.
    /// </summary>
    public virtual void CopyFrom(DocumentSummary source)
    {
        if (source == null)
        {
            Manager = null;
            Category = null;
            HyperlinkBase = null;
            Keywords = null;
            Comments = null;
            Template = null;
            LastSavedBy = null;
            RevisionNumber = null;
            IsShared = false;
            ApplicationName = null;
            Company = null;
            Title = null;
            Subject = null;
            Author = null;
            return;
        }
        Title = source.Title;
        Subject = source.Subject;
        Author = source.Author;
        Keywords = source.Keywords;
        Comments = source.Comments;
        Template = source.Template;
        LastSavedBy = source.LastSavedBy;
        RevisionNumber = source.RevisionNumber;
        ApplicationName = source.ApplicationName;
        Company = source.Company;
        IsShared = source.IsShared;
        Manager = source.Manager;
        Category = source.Category;
        HyperlinkBase = source.HyperlinkBase;
    }

    /// <summary>
    /// Two nulls count as equal, and one null against a non-null counts as unequal.
    /// </summary>
    public static bool AreEqual(DocumentSummary first, DocumentSummary second)
    {
        if (first == null)
        {
            return second == null;
        }
        if (second == null)
        {
            return false;
        }
        // Only whether Keywords is null is compared, not its text, so "a" and "b" pass this check.
        if ((first.Keywords == null) != (second.Keywords == null))
        {
            return false;
        }
        if (first.IsShared != second.IsShared)
        {
            return false;
        }
        // Comments and Template count as present together only when both are non-null. For
        // example, Comments "x" with a null Template against two nulls gives false on both sides,
        // so the pair is treated as equal. No other field takes part in the result.
        bool firstHasComments = first.Comments != null && first.Template != null;
        bool secondHasComments = second.Comments != null && second.Template != null;
        return firstHasComments == secondHasComments;
    }
}
