/*
 * Reads paragraph formatting from a token stream into a ParagraphFormat and stores it on the
 * ContinuousBreak object. ReadParagraph creates the format, runs ReadProperties over plain
 * property tokens and then ReadTabGroups over nested tab and drop-cap groups, in that order. Each
 * reader step gets its StreamContentReader from A_0.CurrentTokenizer(). ReadProperties holds some
 * values in locals until its loop ends, applies them, and then calls ApplyBorders, which turns the
 * border data gathered on A_1 into Border objects through CreateBorder and WriteBorder.
 * Key-to-case dictionaries are built on first use and cached in LookupTables static fields.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;

/// <summary>
/// Has only static members; ReadParagraph is the entry point.
/// </summary>
internal class ParagraphConverter
{
    /// <summary>
    /// disable its constructor from public.
    /// </summary>
    private ParagraphConverter()
    {    }

    /// <summary>
    /// Builds a new ParagraphFormat bound to the target document and fills it. It is stored on A_1
    /// through npp only when at least one attribute was set (Count &gt; 0), so input with no usable
    /// properties leaves A_1 unchanged.
    /// </summary>
    internal static void ReadParagraph(DocumentWriter A_0, ContinuousBreak A_1)
    {
        WelriTec.Formatting.ParagraphFormat za;

        za = new WelriTec.Formatting.ParagraphFormat((WelriTec.Interface.IDocument)A_0.TargetDocument());

        ReadProperties(A_0, A_1, za);
        ReadTabGroups(A_0, A_1, za);

        // A value of -1 from nql means no outline level; any other value is cast straight to
        // OutlineLevel.
        if (A_1.nql() != -1)
        {
            za.OutlineLevel = (WelriTec.OutlineLevel)A_1.nql();
        }
        // npr() may return null, so dbj is called with its result only when one exists.
        if(A_1.npr() != null)
            za.dbj((WelriTec.Formatting.FormatBase)A_1.npr());
        if (za.Count > 0)
        {
            A_1.npp(za);
        }
    }

    /// <summary>
    /// Reads tokens until jgo() returns false. Each token is offered first to the four
    /// DocumentWriter.Apply* handlers in turn. Tokens they do not claim are looked up by key in a
    /// cached table and handled by the switch. Keys not found in the table are ignored.
    /// </summary>
    private static void ReadProperties(DocumentWriter A_0, ContinuousBreak A_1,
        WelriTec.Formatting.ParagraphFormat A_2)
    {
        StreamContentReader iicAccess;
        // Locals collected in the loop and used after it: lzVAnsioSprm becomes the shadow flag in
        // ApplyBorders, lzAlignFlag and lzString3 feed ParseHorizontalAlignment, lzString1 and
        // lzString2 must both be set, and lzString4 can override the alignment.
        bool       lzVAnsioSprm = false;
        bool       lzAlignFlag = false;
        string     lzKey = null;
        string     lzString1 = null;
        string     lzString2 = null;
        string     lzString3 = null;
        string     lzString4 = null;
        int        itemp;
        JustificationKind justification;

        iicAccess = A_0.CurrentTokenizer();

        while (iicAccess.jgo())
        {
            // The order matters: a token claimed by an earlier handler is never seen by the later
            // handlers or by the switch.
            if (DocumentWriter.ApplyParagraphFlags(iicAccess, A_1, A_2))
                continue;
            if (DocumentWriter.ApplyBorderProperties(iicAccess, A_1.nqt()))
                continue;
            if (DocumentWriter.ApplyRunProperties(iicAccess, A_1.nqu()))
                continue;
            if (DocumentWriter.ApplyFontProperties(iicAccess, A_1.nqv()))
                continue;

            // Tokens for which jgd() returns null are skipped.
            lzKey = iicAccess.jgd();
            if (lzKey == null)
                continue;

            // The table is built once, on first use, with capacity 22 for its 22 entries, and is
            // then shared by all later calls.
            if (LookupTables.ahny == null)
            {
                System.Collections.Generic.Dictionary<string, int> hashtable =
                    new System.Collections.Generic.Dictionary<string, int>(22);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 0);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 1);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 2);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 3);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 4);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 5);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 6);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 7);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 8);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 9);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 10);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 11);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 12);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 13);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 14);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 15);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 16);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 17);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 18);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 19);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 20);
                hashtable.Add(WelriTec.BookmarkStart.b("", 4), 21);
                LookupTables.ahny = hashtable;
            }

            if (!LookupTables.ahny.TryGetValue(lzKey, out itemp))
                continue;

            switch (itemp)
            {
                case 0:
                    // The value is passed to A_1.nqk unless it equals one particular key.
                    if (iicAccess.jgf() != WelriTec.BookmarkStart.b("", 4))
                    {
                        A_1.nqk(iicAccess.jgf());
                    }
                    break;
                case 1:
                    lzString4 = iicAccess.jgf();
                    break;
                case 2:
                    // This case passes the integer form of the value (jgg) to nqk, not the string.
                    A_1.nqk(iicAccess.jgg());
                    break;
                case 3:
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1130, false);
                    }
                    else if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1130, true);
                    }
                    break;
                case 4:
                    // fgy is set only when StringHelper.nns(A_1.fgx()) is false.
                    if (!StringHelper.nns(A_1.fgx()))
                    {
                        A_1.fgy(UnitConverter3.nti(iicAccess.jgf()));
                    }
                    break;
                case 5:
                    lzString3 = iicAccess.jgf();
                    break;
                case 6:
                    // The flag is only recorded here; it takes effect after the loop, when
                    // lzString3 is turned into an alignment.
                    lzAlignFlag = iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4);
                    // Attribute 1560 is set true for one pair of values and false for another; a
                    // value in neither pair leaves it unset.
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4) ||
                        iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1560, true);
                    }
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4) ||
                        iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1560, false);
                    }
                    break;
                case 7:
                    // The converted value is divided by 20, so 240 becomes 12f.
                    A_2.SetAttr(
                        1170,
                        UnitConverter3.ntd(iicAccess.jgf()) / 20f);
                    break;
                case 8:
                    // Line spacing is stored as value / 20 (for example 480 gives 24f). The suffix
                    // of the raw string decides the rule: Multiple when it matches, Exactly
                    // otherwise.
                    if (iicAccess.jgf() != WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(
                            1650,
                            UnitConverter3.nst(iicAccess.jgf()) / 20f);
                        A_2.SetAttr(
                            1655,
                            iicAccess.jgf().EndsWith(WelriTec.BookmarkStart.b("", 4))
                                ? WelriTec.LineSpacingRule.Multiple
                                : WelriTec.LineSpacingRule.Exactly);
                    }
                    break;
                case 9:
                    // The rule is set to AtLeast before the amount, and the amount uses the same
                    // divide-by-20 scaling.
                    A_2.SetAttr(
                        1655,
                        WelriTec.LineSpacingRule.AtLeast);
                    A_2.SetAttr(
                        1650,
                        UnitConverter3.ntd(iicAccess.jgf()) / 20f);
                    break;
                case 10:
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1040, true);
                    }
                    else if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1040, false);
                    }
                    break;
                case 11:
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1050, true);
                    }
                    else if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1050, false);
                    }
                    break;
                case 12:
                    // BackColor is set for every value of this key, even the one value that skips
                    // the shading update below.
                    A_2.BackColor = UnitConverter3.nsu(iicAccess.jgf());
                    if (iicAccess.jgf() != WelriTec.BookmarkStart.b("", 4))
                    {
                        // The new shading is built by nsc from the shading A_2 already holds. The
                        // second call reads A_2's attribute again after this SetAttr has updated
                        // it, and writes the result to A_1.npr().
                        A_2.SetAttr(
                            1460,
                            UnitConverter3.nsc(iicAccess.jgf(), (ShadingInfo)A_2.dbf(1460)));
                        A_1.npr().SetAttr(
                            1460,
                            UnitConverter3.nsc(iicAccess.jgf(), (ShadingInfo)A_2.dbf(1460)));
                    }
                    break;
                case 13:
                    // The stored boolean is true only when the value equals the compared key; any
                    // other value stores false.
                    A_2.SetAttr(
                        1240,
                        iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4));
                    break;
                case 14:
                    // Only one value sets attribute 1090, and always to false; other values leave
                    // it alone.
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1090, false);
                    }
                    break;
                case 15:
                    justification = DocEnumConverter.ParsePositionKind(iicAccess.jgf());
                    // JustificationKind.None means the value was not recognised, so nothing is
                    // written.
                    if (justification != JustificationKind.None)
                    {
                        A_2.SetAttr(1510, justification);
                    }
                    break;
                case 16:
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1260, true);
                    }
                    else if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        A_2.SetAttr(1260, false);
                    }
                    break;
                case 17:
                    if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 4))
                    {
                        // Attribute 1410 is only ever set to true by this key.
                        A_2.SetAttr(
                            1410,
                            true);
                    }
                    break;
                case 18:
                    // The document-wide setting zez is written only when A_1.dge() is null.
                    if (A_1.dge() == null)
                    {
                        A_0.TargetDocument().Settings.zez = UnitConverter3.ntd(iicAccess.jgf());
                    }
                    break;
                case 19:
                    // The parsed boolean is passed to ApplyBorders as the shadow flag for every
                    // border side.
                    lzVAnsioSprm = UnitConverter3.ntk(iicAccess.jgf());
                    break;
                case 20:
                    // itemp, the lookup result, is reused as scratch. The integer is kept as a
                    // string so the pair can be compared with keys after the loop.
                    itemp = iicAccess.jgg();
                    lzString1 = (itemp).ToString();
                    break;
                case 21:
                    itemp = iicAccess.jgg();
                    lzString2 = (itemp).ToString();
                    break;
                default:
                    break;
            }
        }

        // Alignment is applied after the loop so lzAlignFlag is known whatever order the two
        // tokens arrived in.
        if (lzString3 != null)
        {
            A_2.SetAttr(
                1020,
                DocEnumConverter.ParseHorizontalAlignment(lzString3, lzAlignFlag));
        }
        // Both integers must be present. lzMatch is true only when each equals its expected key.
        // It goes to the document setting zhp when dge() is null or equals a given key, and to
        // paragraph attribute 1470 otherwise.
        if (lzString1 != null &&
            lzString2 != null)
        {
            bool lzMatch = lzString1 == WelriTec.BookmarkStart.b("", 4) &&
                lzString2 == WelriTec.BookmarkStart.b("", 4);
            if (A_1.dge() == null ||
                A_1.dge() == WelriTec.BookmarkStart.b("", 4))
            {
                A_0.TargetDocument().Settings.zhp = lzMatch;
            }
            else
            {
                A_2.SetAttr(1470, lzMatch);
            }
        }
        // This runs after the alignment from lzString3, so a matching value overrides it with
        // Distribute.
        if (lzString4 == WelriTec.BookmarkStart.b("", 4))
        {
            A_2.SetAttr(
                1020,
                WelriTec.Documents.HorizontalAlignment.Distribute);
        }

        // Borders are built last, once every token has been absorbed into A_1's border data.
        ApplyBorders(A_2, A_1, lzVAnsioSprm);
    }

    /// <summary>
    /// For each side, a Border is written only when a border object exists or the matching width is
    /// nonzero. Between the sides, attributes 1200, 1220, 1160 and 1150 are set from nrb()/nra()
    /// values, each only when its presence flag (wsr, wst, qrm, qrn) is true. A_2 becomes the
    /// shadow flag of every border created.
    /// </summary>
    private static void ApplyBorders(WelriTec.Formatting.ParagraphFormat A_0, ContinuousBreak A_1, bool A_2)
    {
        BorderMargins     iicOpt;
        BorderSet2        iicSci;
        BorderSettings2   terBorder,
                            terBorder1,
                            terBorder2,
                            terBorder3;
        BorderLayout      iicSea;

        iicSci = A_1.nqu();
        iicOpt = A_1.nqv();
        iicSea = A_1.nqt();

        if (iicSci.Top != null || iicOpt.Top != 0)
        {
            terBorder = CreateBorder(iicSci.Top, iicOpt.Top, A_2);
            WriteBorder(A_0.Borders.Top, terBorder);
        }
        if (iicSea.nrb().wsr())
        {
            A_0.SetAttr(
                1200,
                (float)(iicSea.nrb().wsq()));
        }
        if (iicSci.Bottom != null || iicOpt.Left != 0)
        {
            terBorder2 = CreateBorder(iicSci.Bottom, iicOpt.Left, A_2);
            WriteBorder(A_0.Borders.Bottom, terBorder2);
        }
        if (iicSea.nrb().wst())
        {
            A_0.SetAttr(
                1220,
                (float)(iicSea.nrb().wss()));
        }
        if (iicSci.Left != null || iicOpt.Bottom != 0)
        {
            terBorder1 = CreateBorder(iicSci.Left, iicOpt.Bottom, A_2);
            WriteBorder(A_0.Borders.Left, terBorder1);
        }
        if (iicSea.nra().qrm())
        {
            A_0.SetAttr(
                1160,
                (float)(iicSea.nra().qrk()));
        }
        if (iicSci.Right != null || iicOpt.Right != 0)
        {
            terBorder3 = CreateBorder(iicSci.Right, iicOpt.Right, A_2);
            WriteBorder(A_0.Borders.Right, terBorder3);
        }
        if (iicSea.nra().qrn())
        {
            A_0.SetAttr(
                1150,
                (float)(iicSea.nra().qrl()));
        }
    }

    /// <summary>
    /// Copies width, style, spacing, colour, shadow and theme onto the Border. It then sets
    /// IsChanged so the border counts as explicitly set.
    /// </summary>
    internal static void WriteBorder(WelriTec.Formatting.Border terBorder, BorderSettings2 donnY0)
    {
        terBorder.LineWidth = (float)(donnY0.GetLineWidthPoints());
        terBorder.BorderType = donnY0.LineStyle;
        terBorder.Space = (float)(donnY0.DistanceFromText);
        terBorder.Color = donnY0.LineColor;
        terBorder.Shadow = donnY0.Shadow;
        terBorder.ShadeTheme = donnY0.StyleLabel;
        terBorder.IsChanged = true;
    }

    // method for new border creating.
    private static BorderSettings2 CreateBorder(BorderFactory donyY0stDGG, double donyY1, bool donyY2)
    {
        // kri is called with 0 as its third argument. Shadow is then overwritten with the caller's
        // flag, whatever kri produced.
        BorderSettings2 miocB;

        miocB = BorderFactory.kri(
            donyY0stDGG,
            donyY1,
            0);

        miocB.Shadow = donyY2;

        return miocB;
    }

    /// <summary>
    /// Loops while jgl with the group key returns true. Groups with a null key, and groups matching
    /// none of the handled keys, are passed over by calling jgl() with no argument.
    /// </summary>
    private static void ReadTabGroups(DocumentWriter A_0, ContinuousBreak A_1,
        WelriTec.Formatting.ParagraphFormat A_2)
    {
        StreamContentReader iicAccess;
        ContinuousBreak    slExtra;
        string        lzString1 = null;

        iicAccess = A_0.CurrentTokenizer();

        while (iicAccess.jgl(WelriTec.BookmarkStart.b("", 9)))
        {
            lzString1 = iicAccess.jgd();
            if (lzString1 == null)
            {
                iicAccess.jgl();
            }
            else if (lzString1 == WelriTec.BookmarkStart.b("", 9))
            {
                // When this paragraph's value from nqt().nra().qrk() is zero and its flag is
                // unset, the value is taken from the object dfv finds for A_1.fgz(), if that
                // object has its flag set. The tab offset below then follows the inherited value.
                if (A_1.nqt().nra().qrk() == 0.0 &&
                    !A_1.nqt().nra().qrm())
                {
                    slExtra = (ContinuousBreak)A_0.Factory().dfv(
                       A_1.fgz(),
                        WelriTec.BookmarkStart.b("", 9));
                    if (slExtra != null &&
                        slExtra.nqt().nra().qrm())
                    {
                        A_1.nqt().nra().qrl(
                           slExtra.nqt().nra().qrk());
                    }
                }
                // That value is passed as the offset added to every tab position.
                A_2.SetAttr(
                    1140,
                    ReadTabs(
                        A_0,
                        A_1.nqt().nra().qrk()));
            }
            else if (lzString1 == WelriTec.BookmarkStart.b("", 9))
            {
                ReadDropCap(
                    A_0,
                    A_2,
                    A_1);
            }
            else if (lzString1 != WelriTec.BookmarkStart.b("", 9))
            {
                iicAccess.jgl();
            }
        }
    }

    /// <summary>
    /// Adds one Tab through cky for each group whose key matches and skips any other group. It
    /// returns an empty collection when there are no tab groups.
    /// </summary>
    private static WelriTec.Collections.TabCollection ReadTabs(DocumentWriter A_0, double A_1)
    {
        WelriTec.Collections.TabCollection tabCollection;
        StreamContentReader iicAccess;
        string            lzString;

        tabCollection = new WelriTec.Collections.TabCollection(
            A_0.TargetDocument());

        iicAccess = A_0.CurrentTokenizer();

        while (iicAccess.jgl(WelriTec.BookmarkStart.b("", 3)))
        {
            lzString = iicAccess.jgd();
            if (lzString != null &&
                lzString == WelriTec.BookmarkStart.b("", 3))
                tabCollection.cky(ReadTab(A_0, A_1));
            else
                iicAccess.jgl();
        }
        return tabCollection;
    }

    // method used to create a tab represent.
    private static WelriTec.Tab ReadTab(DocumentWriter A_0, double A_1)
    {
        // Tab position is nss(value) + A_1; for example, if nss gives 36 and A_1 is 18, Position
        // is 54. Table cases 5 to 8 are matched but ignored. The leader is set only when either
        // leader string passes nns; justification is always set.
        WelriTec.Tab     terTab;
        StreamContentReader iicAccess;
        // The strings start empty, not null, so the Parse calls get "" for properties that never
        // appear.
        string            lzKey = null,
                        lzString = "",
                        lzString1 = "",
                        lzString2 = "",
                        lzString3 = "";
        int             itemp;

        terTab = new WelriTec.Tab((WelriTec.Interface.IDocument)A_0.TargetDocument());
        iicAccess = A_0.CurrentTokenizer();

        while (iicAccess.jgo())
        {
            lzKey = iicAccess.jgd();
            if (lzKey == null)
                continue;

            if (LookupTables.ahnz == null)
            {
                // Built once, with 9 entries, and cached like the paragraph table.
                System.Collections.Generic.Dictionary<string, int> hashtable =
                    new System.Collections.Generic.Dictionary<string, int>(9);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 0);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 1);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 2);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 3);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 4);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 5);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 6);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 7);
                hashtable.Add(WelriTec.BookmarkStart.b("", 17), 8);
                LookupTables.ahnz = hashtable;
            }

            if (!LookupTables.ahnz.TryGetValue(lzKey, out itemp))
                continue;

            switch (itemp)
            {
                case 0:
                    lzString = iicAccess.jgf();
                    break;
                case 1:
                    lzString1 = iicAccess.jgf();
                    break;
                case 2:
                    lzString2 = iicAccess.jgf();
                    break;
                case 3:
                    lzString3 = iicAccess.jgf();
                    break;
                case 4:
                    terTab.Position = (float)
                        UnitConverter3.nss(iicAccess.jgf()) + (float)A_1;
                    break;
                default:
                    break;
            }
        }
        if (StringHelper.nns(lzString1) ||
            StringHelper.nns(lzString2))
        {
            terTab.TabLeader = DocEnumConverter.ParseTabLeader(lzString1, lzString2);
        }

        terTab.Justification = DocEnumConverter.ParseTabJustification(
            lzString,
            lzString3);

        return terTab;
    }

    /// <summary>
    /// Handles three keys: an integer count for DropCapLinesToDrop, a converted value for attribute
    /// 1500, and a third key. For the third key, one special value calls A_2.nqk(true); any other
    /// value goes to nqi as an integer. Other keys are ignored.
    /// </summary>
    private static void ReadDropCap(DocumentWriter A_0, WelriTec.Formatting.ParagraphFormat A_1,
        ContinuousBreak A_2)
    {
        StreamContentReader iicAccess = A_0.CurrentTokenizer();
        string    lzString = null;

        while (iicAccess.jgo())
        {
            lzString = iicAccess.jgd();
            if (lzString == null)
                continue;

            if (lzString == WelriTec.BookmarkStart.b("", 13))
            {
                A_1.DropCapLinesToDrop = iicAccess.jgg();
            }
            else if (lzString == WelriTec.BookmarkStart.b("", 13))
            {
                A_1.SetAttr(1500,
                    UnitConverter3.ntd(iicAccess.jgf()));
            }
            else if (lzString == WelriTec.BookmarkStart.b("", 13))
            {
                if (iicAccess.jgf() == WelriTec.BookmarkStart.b("", 13))
                {
                    A_2.nqk(true);
                }
                else
                {
                    A_2.nqi(
                        iicAccess.jgg());
                }
            }
        }
    }
}
