/*
 * Converts section formatting between a SectionProperties attribute collection and the section
 * (Sep) sprms of a Word binary .doc file, using numeric attribute keys such as 2200 for the
 * page-number start. On the read side, ReadSectionData stores the target collection in gxi and
 * passes the sprm bytes to hxx. The ISprmHandler method decodes each Sep operand from the reader
 * held in gxj and stores it under its key, dividing twip values by 20 to keep points. On the write
 * side, ApplySectionProperties walks the same keys and emits sprms through gxk and the helper
 * methods, with WriteColumns and WritePageBorderProperties building the sprms that pack several
 * attributes or repeat once per column. Both directions share gxi, so it must hold the right
 * collection before either side runs.
 */
using System;
using System.IO;
using PSLibrary = WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents;
using WelriTec;

internal class SectionConverter : PropertyMapperBase, ISprmHandler
{
    #region CONSTRUCT
    /// <summary>
    /// hxx is built once, with this converter passed in as its first argument, and is reused by
    /// every later ReadSectionData call.
    /// </summary>
    internal SectionConverter(NameTable doc, ConverterOptions stgCreator)
        : base(doc, stgCreator)
    {
        hxx = new ParagraphSprmBuffer(this, null);
    }

    #endregion

    #region METHODS

    #region PUBLIC
    /// <summary>
    /// Fills wordSecProp from a run of encoded section sprms; the values land in the collection
    /// only through the ISprmHandler method below.
    /// </summary>
    internal void ReadSectionData(byte[] papx, SectionProperties wordSecProp)
    {
        // Must come before the call on hxx, because every case of the handler method writes into
        // gxi; a stale gxi would receive another section's values.
        gxi = wordSecProp;

        hxx.mtf(papx);
    }
    /// <summary>
    /// Export the section properties into the sprm format of a .doc-file.
    /// </summary>
    /// <param name="wordSecProp">The (WordAttr)collection to serialize</param>
    /// <returns>The byte representations of the contained sprms</returns>
    internal SectionFormatWrapper ToSectionFormat(SectionProperties wordSecProp)
    {
        // The collection is handed over as its WordAttrCollection base, and the spr4425 result is
        // only wrapped, not changed, before it is returned.
        spr4425 sprmColl = this.gxu((WordAttrCollection)wordSecProp);

        return new SectionFormatWrapper(sprmColl);
    }
    #endregion
    #region PROTECTED
    protected override void ApplySectionProperties()
    {
        //This function is called from the base class. We should not
        //use wordSecProp from here.
        SectionProperties peAttr = (SectionProperties)this.gxi;

        bool landscape = false;
        // xaSwap and yaSwap hold the width and height actually written, which can differ from xa
        // and ya after the landscape check.
        float xa = 0, ya = 0, xaSwap = 0, yaSwap = 0;

        // When dgk() holds and key 2200, the page-number start written later as SPgnStart97, has
        // no value of its own, the value ebh reports for 2200 is passed to dgw.
        if (peAttr.dgk() && !peAttr.uyt(2200))
        {
            peAttr.dgw((int)peAttr.ebh(2200));
        }

        // Each call pairs a sprm code with the same key the handler fills from that sprm, for
        // example SBkc with 2030, so a section read and written back keeps each value under one
        // key.
        gya(PSLibrary.SprmCode.SBkc, 2030);
        gya(PSLibrary.SprmCode.SNfcPgn, 2010);
        gya(PSLibrary.SprmCode.ScnsPgn, 2020);

        gxw(PSLibrary.SprmCode.SFTitlePage, 2040);
        gxw(PSLibrary.SprmCode.SFPgnRestart, 2050);
        gxw(PSLibrary.SprmCode.SLBetween, 2060);
        gyb(PSLibrary.SprmCode.SDmBinFirst, 2070);
        gyb(PSLibrary.SprmCode.SDmBinOther, 2080);
        gyb(PSLibrary.SprmCode.SDmPaperReq, 2090);
        gxz(PSLibrary.SprmCode.SFEndnote, 2100);
        gya(PSLibrary.SprmCode.SLnc, 2110);
        gyb(PSLibrary.SprmCode.SNLnnMod, 2120);

        // The four border sprms take their values straight from keys 2130 to 2160; the same keys
        // feed the Ex variants written after the page-border settings.
        this.gxu(
            PSLibrary.SprmCode.SBrcTop,
            peAttr.ebg(2130),
            8.0f);
        this.gxu(
            PSLibrary.SprmCode.SBrcLeft,
            peAttr.ebg(2140),
            8.0f);
        this.gxu(
            PSLibrary.SprmCode.SBrcBottom,
            peAttr.ebg(2150),
            8.0f);
        this.gxu(
            PSLibrary.SprmCode.SBrcRight,
            peAttr.ebg(2160),
            8.0f);

        // The factor 20 is the counterpart of the division by 20 applied when SDyaLinePitch is
        // read.
        this.gxu(PSLibrary.SprmCode.SDyaLinePitch, 2170, 20f);

        // Line numbering start is stored one higher than the sprm operand: an attribute of 1 is
        // written as 0, and the reader adds 1 back.
        if (gxi.uyt(2180))
        {
            gxk.msv(PSLibrary.SprmCode.SLnnMin, (int)gxi.ebh(2180) - 1);
        }

        gya(PSLibrary.SprmCode.SHeadingPgn, 2190);
        gyb(PSLibrary.SprmCode.SPgnStart97, 2200);
        gya(PSLibrary.SprmCode.SBOrientation, 2210);

        // Emits SPgbProp only when at least one of the three page-border keys is set.
        WritePageBorderProperties();

        // The extended border sprms reuse the keys of the plain ones; the reader sends them to gyf
        // instead of gya.
        gye(PSLibrary.SprmCode.SBrcTopEx, 2130);
        gye(PSLibrary.SprmCode.SBrcLeftEx, 2140);
        gye(PSLibrary.SprmCode.SBrcBottomEx, 2150);
        gye(PSLibrary.SprmCode.SBrcRightEx, 2160);

        gxy(PSLibrary.SprmCode.SRsid, 2250);

        // Orientation drives only the size swap below; the SBOrientation sprm itself was already
        // written from key 2210.
        landscape =
            peAttr.dgr()
            == PageOrientation.Landscape;

        xa = peAttr.dhc();
        ya = peAttr.dhj();

        xaSwap = xa;
        yaSwap = ya;

        // A landscape page whose stored width is smaller than its height is written with the sides
        // exchanged, so 612 by 792 points goes out as 792 by 612 points, which the factor 20 turns
        // into 15840 by 12240 twips.
        if (landscape && xa < ya)
        {
            xaSwap = ya;
            yaSwap = xa;
        }

        gyg(PSLibrary.SprmCode.SXaPage, xaSwap, 20f);
        gyg(PSLibrary.SprmCode.SYaPage, yaSwap, 20f);
        // Margins are in points and scaled by 20 like the page size; the reader stores them under
        // the same keys 2280 to 2310.
        gyg(PSLibrary.SprmCode.SDxaLeft, peAttr.ebh(2280), 20f);
        gyg(PSLibrary.SprmCode.SDxaRight, peAttr.ebh(2290), 20f);
        gyg(PSLibrary.SprmCode.SDyaTop, peAttr.ebh(2300), 20f);
        gyg(PSLibrary.SprmCode.SDyaBottom, peAttr.ebh(2310), 20f);
        this.gxu(PSLibrary.SprmCode.SDzaGutter, 2312, 20f);
        gxx(PSLibrary.SprmCode.SDyaHdrTop, 2320, 20f);
        gxx(PSLibrary.SprmCode.SDyaHdrBottom, 2330, 20f);
        gya(PSLibrary.SprmCode.SVjc, 2340);

        // Column sprms follow the vertical-alignment sprm and precede the protection flag.
        WriteColumns();

        gxw(PSLibrary.SprmCode.SFProtected, 2390);
        gxx(PSLibrary.SprmCode.SDxaLnn, 2400, 20f);
        gxw(PSLibrary.SprmCode.SFRTLGutter, 2410);
        gxy(PSLibrary.SprmCode.SDxtCharSpace, 2420);
        gyb(PSLibrary.SprmCode.SClm, 2430);
        gyc(PSLibrary.SprmCode.STextFlow, 2440);
        gxw(PSLibrary.SprmCode.SFBiDi, 2450);

        // Footnote settings use keys 2500 to 2530 and endnote settings 2610 to 2630, each matched
        // one to one by a case in the handler.
        gya(PSLibrary.SprmCode.SFpc, 2500);
        gya(PSLibrary.SprmCode.SRncFtn, 2510);
        gya(PSLibrary.SprmCode.SRncEdn, 2610);
        gyb(PSLibrary.SprmCode.SNFtn, 2520);
        gyb(PSLibrary.SprmCode.SNfcFtnRef, 2530);
        gyb(PSLibrary.SprmCode.SNEdn, 2620);
        gyb(PSLibrary.SprmCode.SNfcEdnRef, 2630);

        this.gxu(PSLibrary.SprmCode.SPropRMark, PSLibrary.SprmCode.SWall);
    }

    /// <summary>
    /// Returns false only for a Sep sprm with no case below; a sprm of any other type returns true
    /// without reading its operand, and every handled Sep sprm returns true after its operand is
    /// read.
    /// </summary>
    bool ISprmHandler.__n5feceb66ffc86f38d952786c(
        WelriTec.Documents.Converters.BinaryDoc.SprmCode sprmOpCode,
        WelriTec.Documents.Converters.BinaryDoc.SprmType sprmSprmType,
        int operand,
        System.IO.BinaryReader beArg)
    {
        switch (sprmSprmType)
        {
            case WelriTec.Documents.Converters.BinaryDoc.SprmType.Sep:

                // Every case reads its operand through gxj, so the current reader is stored before
                // the inner switch runs.
                gxj = beArg;
                switch (sprmOpCode)
                {
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SPgbProp:

                        int hack = gxj.ReadUInt16();
                        // The 16-bit operand packs three fields: bits 0 to 2 give the apply type,
                        // bits 3 and 4 a flag and bits 5 to 7 the offset origin. Example: 0x0021
                        // gives apply type 1, flag bits 0 and offset origin 1.
                        gxi.SetAttr(
                            2220,
                            (PageBordersApplyType)
                            (hack & 0x0007));
                        // Key 2230 becomes true only when bits 3 and 4 are both zero; a field of
                        // 1, 2 or 3 all become false, and WritePageBorderProperties writes any
                        // false back as 1.
                        gxi.SetAttr(
                            2230,
                            (((hack & 0x0018) >> 3) == 0 ? true : false));
                        gxi.SetAttr(
                            2240,
                            (PageBorderOffsetFrom)
                            ((hack & 0x00E0) >> 5));

                        break;

                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SHeadingPgn:
                        gxi.SetAttr(2190, (int)gxj.ReadByte());
                        break;
                    // SPgnStart97 reads a signed 16-bit value and SPgnStart a 32-bit one, both
                    // into key 2200, so whichever comes later in the run wins.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SPgnStart97:
                        gxi.SetAttr(
                            2200,
                            (int)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SPgnStart:
                        gxi.SetAttr(
                            2200,
                            gxj.ReadInt32());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBOrientation :
                        gxi.SetAttr(
                            2210,
                            (WelriTec.Documents.PageOrientation)gxj.ReadByte());
                        break;
                    // Page size and margins arrive in twips and are kept as points, for example
                    // 12240 becomes 612.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SXaPage:
                        gxi.SetAttr(
                            2260,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SYaPage:
                        gxi.SetAttr(
                            2270,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxaLeft:
                        gxi.SetAttr(
                            2280,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxaRight:
                        gxi.SetAttr(
                            2290,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDyaTop:
                        gxi.SetAttr(
                            2300,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDyaBottom:
                        gxi.SetAttr(
                            2310,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDzaGutter:
                        gxi.SetAttr(
                            2312,
                            gxj.ReadInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDyaLinePitch:
                        gxi.SetAttr(
                            2170,
                            gxj.ReadInt16() / 20f);
                        break;
                    // Header and footer distances are read unsigned, unlike the margins, so a raw
                    // 0xFFFF becomes 3276.75 points instead of a negative value.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDyaHdrTop:
                        gxi.SetAttr(
                            2320,
                            gxj.ReadUInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDyaHdrBottom:
                        gxi.SetAttr(
                            2330,
                            gxj.ReadUInt16() / 20f);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SVjc:
                        gxi.SetAttr(
                            2340,
                            (PageAlignment)gxj.ReadByte());
                        break;
                    // Only a byte of exactly 1 counts as true here and for the other flags read
                    // with == 1; SFTitlePage instead treats any nonzero byte as true.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFEvenlySpaced:
                        gxi.SetAttr(
                            2360,
                            (gxj.ReadByte() == 1));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFProtected:
                        gxi.SetAttr(
                            2390,
                            (gxj.ReadByte() == 1));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxaLnn:
                        gxi.SetAttr(
                            2400,
                            (float)((float)gxj.ReadUInt16() / 20f));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFRTLGutter:
                        gxi.SetAttr(
                            2410,
                            (gxj.ReadByte() == 1));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxtCharSpace:
                        gxi.SetAttr(
                            2420,
                            gxj.ReadInt32());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SClm:
                        gxi.SetAttr(
                            2430,
                            ((WelriTec.Documents.GridPitchType)gxj.ReadInt16()));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.STextFlow:
                        int textFlow = gxj.ReadInt16();
                        // Only operands 1 and 4 have their own directions; every other value,
                        // including 0, falls back to TopToBottom.
                        if (textFlow == 1)
                        {
                            gxi.SetAttr(
                                2440,
                                WelriTec.Documents.TextDirection.RightToLeft);
                        }
                        else if (textFlow == 4)
                        {
                            gxi.SetAttr(
                                2440,
                                WelriTec.Documents.TextDirection.TopToBottomRotated);
                        }
                        else
                        {
                            gxi.SetAttr(
                                2440,
                                WelriTec.Documents.TextDirection.TopToBottom);
                        }
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFBiDi:
                        gxi.SetAttr(
                            2450,
                            (gxj.ReadByte() == 1));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFpc:
                        gxi.SetAttr(
                            2500,
                            (FootnotePosition)gxj.ReadByte());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SRncFtn:
                        gxi.SetAttr(
                            2510,
                            (FootnoteRestartRule)gxj.ReadByte());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SRncEdn:
                        gxi.SetAttr(
                            2610,
                            (FootnoteRestartRule)gxj.ReadByte());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SNFtn:
                        gxi.SetAttr(
                            2520,
                            (int)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SNfcFtnRef:
                        gxi.SetAttr(
                            2530,
                            (FootnoteNumberFormat)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SNEdn:
                        gxi.SetAttr(
                            2620,
                            (int)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SNfcEdnRef:
                        gxi.SetAttr(
                            2630,
                            (FootnoteNumberFormat)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SLnc:
                        gxi.SetAttr(
                            2110,
                            (LineNumberingRestartMode)gxj.ReadByte());
                        break;
                    // Stored one higher than the operand, the inverse of the minus 1 applied when
                    // SLnnMin is written.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SLnnMin:
                        gxi.SetAttr(
                            2180,
                            (int)(gxj.ReadInt16() + 1));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SLBetween :
                        gxi.SetAttr(
                            2060,
                            (gxj.ReadByte() == 1));
                        break;
                    // A true restart flag also resets key 2200 to 0. If a page-number start sprm
                    // follows in the same run it overwrites that 0, but one that came earlier is
                    // lost.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFPgnRestart:
                        bool bval = (gxj.ReadByte() == 1);
                        gxi.SetAttr(
                            2050,
                            bval);
                        if (bval)
                        {
                            gxi.SetAttr(2200, 0);
                        }
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.ScnsPgn:
                        gxi.SetAttr(
                            2020,
                            (WelriTec.PageSeparator)gxj.ReadByte());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFTitlePage:
                        gxi.SetAttr(
                            2040,
                            !(gxj.ReadByte() == 0));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SNfcPgn:
                        gxi.SetAttr(
                            2010,
                            (WelriTec.Documents.PageNumberStyle)gxj.ReadByte());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SNLnnMod:
                        gxi.SetAttr(
                            2120,
                            (int)gxj.ReadInt16());
                        break;
                    // The operand is a column index byte followed by a signed twip width;
                    // GetColumn creates the column list when there is none yet.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxaColWidth:
                        byte ixa = gxj.ReadByte();
                        GetColumn(ixa).Width = gxj.ReadInt16() / 20f;
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxaColSpacing:
                        byte spacingIndex = gxj.ReadByte();
                        GetColumn(spacingIndex).Space = gxj.ReadInt16() / 20f;
                        break;
                    // The four plain border sprms are decoded by gya and the Ex forms by gyf, each
                    // given the key of its side.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcTop:
                        gya(2130);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcLeft:
                        gya(2140);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcBottom:
                        gya(2150);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcRight:
                        gya(2160);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcTopEx:
                        gyf(2130);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcLeftEx:
                        gyf(2140);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcBottomEx:
                        gyf(2150);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBrcRightEx:
                        gyf(2160);
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SBkc:
                        gxi.SetAttr(
                            2030,
                            ((WelriTec.Documents.SectionBreakType)
                            gxj.ReadByte()));
                        break;
                    // The operand stores the column count minus one, so 1 means two columns.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SColumns:
                        int columnCount = gxj.ReadInt16() + 1;
                        gxi.SetAttr(2350, columnCount);
                        // Only a count above one replaces key 2380 with a new list of that many
                        // columns; a single-column section leaves whatever list was there.
                        if (columnCount > 1)
                        {
                            ColumnCollection newColumns = new ColumnCollection(gxn);
                            for (int i = 0; i < columnCount; i++)
                            {
                                newColumns.Add(new Column(gxn));
                            }
                            gxi.SetAttr(2380, newColumns);
                        }
                        break;
                    // Stores the spacing under 2370 and, when spacing is even, derives one shared
                    // width for every column.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDxaColumns:
                        gxi.SetAttr(
                            2370,
                            ((int)gxj.ReadInt16()));
                        int dxaColumns = (int)gxi.ebg(2370);
                        // An unset SFEvenlySpaced value counts as evenly spaced, the same as true.
                        if (gxi.ebg(2360) == null || (bool)gxi.ebg(2360))
                        {
                            ColumnCollection columns = (ColumnCollection)gxi.ebg(2380);
                            if (columns != null)
                            {
                                // Page width and both margins are read back from keys 2260, 2280
                                // and 2290 as points and scaled to twips, so SXaPage, SDxaLeft and
                                // SDxaRight must be handled earlier in the same run.
                                float pageWidth = (float)gxi.ebg(2260) * 20f;
                                float leftMargin = (float)gxi.ebg(2280) * 20f;
                                float rightMargin = (float)gxi.ebg(2290) * 20f;
                                // Example: a 612-point page with 72-point margins gives 12240,
                                // 1440 and 1440 twips; with two columns and 720 twips spacing the
                                // width is (12240 - 1440 - 1440 - 720) / 2 = 4320 twips, stored as
                                // 216 points.
                                float columnWidth = (pageWidth - leftMargin - rightMargin
                                    - dxaColumns * (columns.Count - 1)) / columns.Count;
                                for (int j = 0; j < columns.Count; j++)
                                {
                                    Column column = columns[j];
                                    // Every column, the last included, gets the same spacing,
                                    // converted back to points.
                                    column.Space = dxaColumns / 20f;
                                    column.Width = columnWidth / 20f;
                                }
                            }
                        }
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDmBinFirst:
                        gxi.SetAttr(
                            2070,
                            (int)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDmBinOther:
                        gxi.SetAttr(
                            2080,
                            (int)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SDmPaperReq:
                        gxi.SetAttr(
                            2090,
                            (int)gxj.ReadInt16());
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SRsid:
                        gxi.SetAttr(
                            2250,
                            (int)gxj.ReadInt32());
                        break;
                    // The stored flag is the inverse of the byte: 1 gives false and any other
                    // value gives true.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SFEndnote:
                        gxi.SetAttr(
                            2100,
                            !(gxj.ReadByte() == 1));
                        break;
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SWall:
                        gxj.ReadByte();
                        break;
                    // The one-byte operand is read and discarded.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SGprfIhdt:
                        gxj.ReadByte();
                        break;
                    // The operand is not read here; gxx receives a new SectionProperties built on
                    // gxn.
                    case
                        WelriTec.Documents.Converters.BinaryDoc.SprmCode.SPropRMark:
                        this.gxx(
                            (WordAttrCollection)new
                            SectionProperties(gxn));
                        break;

                    // Reporting false marks the Sep sprm as one this converter does not decode.
                    default:
                        return false;
                }

                break;

            // Sprms of other types are acknowledged as handled without consuming any bytes.
            default:

                return true;

        }

        return true;
    }
    #endregion
    #region PRIVATE
    /// <summary>
    /// Writes the column count, the spacing settings and then one width per column plus the spacing
    /// after each column except the last.
    /// </summary>
    private void WriteColumns()
    {

        // dgo() supplies the list whose size becomes the column count; an empty list writes no
        // SColumns sprm.
        int count = ((SectionProperties)gxi).dgo().Count;
        if (count != 0)
        {
            // Written as count minus one, matching the plus one on read: three columns go out as
            // 2.
            gxk.msv(
                PSLibrary.SprmCode.SColumns,
                count - 1);
        }

        gxw(PSLibrary.SprmCode.SFEvenlySpaced, 2360);
        gyb(PSLibrary.SprmCode.SDxaColumns, 2370);

        // The evenly-spaced flag and shared spacing are already written, so a missing list only
        // skips the per-column sprms.
        ColumnCollection columns = (ColumnCollection)gxi.ebg(2380);
        if (columns == null)
        {
            return;
        }

        // Each SDxaColWidth is tagged with index i and carries the width rounded to whole twips;
        // the reader takes an index byte and then a signed 16-bit width.
        for (int i = 0; i < columns.Count; i++)
        {
            gxk.msu(
                PSLibrary.SprmCode.SDxaColWidth,
                i);
            gxk.Write((short)Math.Round(columns[i].Width * 20));

            // The last column has no spacing sprm, so n columns produce n width sprms and n - 1
            // spacing sprms.
            if (i < columns.Count - 1)
            {
                gxk.msu(
                    PSLibrary.SprmCode.SDxaColSpacing,
                    i);
                gxk.Write(
                    (short)
                    Math.Round(
                        columns[i].Space * 20));
            }
        }
    }
    /// <summary>
    /// Packs the three page-border keys into the one SPgbProp operand, the reverse of the bit split
    /// done when SPgbProp is read.
    /// </summary>
    private void WritePageBorderProperties()
    {
        //applypagebordertype value
        if (gxi.uyt(2220) || gxi.uyt(2230) || gxi.uyt(2240))
        {
            int value2 =
                (int)gxi.ebh(2220);

            int value1;
            // True maps to 0 in bits 3 and 4, matching the reader, which treats only 0 there as
            // true.
            if ((bool)gxi.ebh(2230))
            {
                value1 =
                    0;
            }
            else
            {
                value1 =
                    1;
            }

            int value3 =
                (int)gxi.ebh(2240);
            // Example: apply type 2, flag false and offset origin 1 give 2 | (1 << 3) | (1 << 5) =
            // 42.
            int setting =
                value2 | (value1 << 3) | (value3 << 5);
            gxk.msv(
                WelriTec.Documents.Converters.BinaryDoc.SprmCode.SPgbProp, setting);
        }
    }

    /// <summary>
    /// Returns the column list under key 2380, first storing a new empty list there when none
    /// exists, so later calls share the same list.
    /// </summary>
    private ColumnCollection GetColumns()
    {
        object secPropColumnsNum = gxi.ebg(2380);
        if (secPropColumnsNum == null)
        {
            secPropColumnsNum = new ColumnCollection(gxn);
            gxi.SetAttr(2380, secPropColumnsNum);
        }

        return secPropColumnsNum as ColumnCollection;
    }

    /// <summary>
    /// When ColNum is at or past the end, only one column is appended; for ColNum equal to Count
    /// that new column is the one returned.
    /// </summary>
    private Column GetColumn(int ColNum)
    {
        ColumnCollection q = GetColumns();
        if (q.Count <= ColNum)
        {
            q.Add(new Column(gxn));
        }

        return q[ColNum];
    }

    #endregion
    #endregion

}
