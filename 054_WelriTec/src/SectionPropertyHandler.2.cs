using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SectionPropertyHandler : PropertyCodecBase, IAttributeHandler
{
    private readonly ChunkWriter chunkWriter;

    internal SectionPropertyHandler(StringTable stringTable) : base(stringTable)
    {
        chunkWriter = new ChunkWriter(this, null);
    }

    internal void LoadSection(byte[] data, SectionProperties section)
    {
        dkc = section;
        // Every record must be parsed before the layout pass, because it reads the count, spacing,
        // page width and margins that the records set.
        chunkWriter.ksu(data);
        ApplyColumnLayout();
    }

    private void ApplyColumnLayout()
    {
        // This is null when the section has no column records, and the width pass below is then
        // skipped.
        ColumnCollection columns = (ColumnCollection)dkc.dbf(2380);

        //Equally spaced columns share the text width left between the margins
        object evenlySpaced = dkc.dbf(2360);
        // A missing evenly-spaced flag counts as evenly spaced. Column widths are only
        // recalculated when a spacing value was also read.
        if ((evenlySpaced == null || (bool)evenlySpaced) && columns != null)
        {
            object spacing = dkc.dbf(2370);
            if (spacing != null)
            {
                int space = (int)spacing;
                float pageWidth = (float)dkc.dbf(2260) * 20f;
                float leftMargin = (float)dkc.dbf(2280) * 20f;
                float rightMargin = (float)dkc.dbf(2290) * 20f;
                // Page width and margins are stored in points, so they are scaled by 20 into
                // twips, while the spacing read at 351 is already raw twips. For example, a 612 pt
                // page with 72 pt margins, 2 columns and 720 spacing gives (12240 - 1440 - 1440 -
                // 720) / 2 = 4320 twips, which becomes 216 pt per column with 36 pt spacing.
                float width = (pageWidth - leftMargin - rightMargin - space * (columns.Count - 1)) / columns.Count;
                for (int i = 0; i < columns.Count; i++)
                {
                    Column column = columns[i];
                    column.Space = space / 20f;
                    column.Width = width / 20f;
                }
            }
        }

        if (columns == null)
        {
            return;
        }

        //Drop the columns beyond the declared column count
        int columnCount = dkc.HasKey(2350) ? (int)dkc.dbf(2350) : 1;
        // This loop walks backwards so RemoveAt never shifts an index that is still to be visited.
        // With no declared count, only the first column survives. Columns can exceed the count
        // when width or spacing records created them at 404 or 410.
        for (int i = columns.Count - 1; i > columnCount - 1; i--)
        {
            columns.InnerList.RemoveAt(i);
        }
    }

    internal SectionPropertyWrapper WrapSection(SectionProperties section)
    {
        return new SectionPropertyWrapper(this.dkn((WordAttrCollection)section));
    }

    protected override void WriteProperties()
    {
        WordAttrCollection original = null;
        // The revision's old properties are written first as the main records. The live set is
        // restored at 173 so the revision mark is written from it.
        if (dkc.IsChangedFormat && !dlf())
        {
            original = dkc;
            dkc = dkc.FormatRevision.abui();
        }

        SectionProperties section = (SectionProperties)dkc;
        if (section.aguc() && !section.jci(2200))
        {
            section.agul((int)section.dbg(2200));
        }

        dkt(PropertyId2.SBkc, 2030);
        dkt(PropertyId2.SNfcPgn, 2010);
        dkt(PropertyId2.ScnsPgn, 2020);
        dkp(PropertyId2.SFTitlePage, 2040);
        dkp(PropertyId2.SFPgnRestart, 2050);
        dkp(PropertyId2.SLBetween, 2060);
        dku(PropertyId2.SDmBinFirst, 2070);
        dku(PropertyId2.SDmBinOther, 2080);
        dku(PropertyId2.SDmPaperReq, 2090);
        dks(PropertyId2.SFEndnote, 2100);
        dkt(PropertyId2.SLnc, 2110);
        dku(PropertyId2.SNLnnMod, 2120);
        dkp(PropertyId2.SBrcTop80, dkc.dbf(2130), 8f);
        dkp(PropertyId2.SBrcLeft80, dkc.dbf(2140), 8f);
        dkp(PropertyId2.SBrcBottom80, dkc.dbf(2150), 8f);
        dkp(PropertyId2.SBrcRight80, dkc.dbf(2160), 8f);
        this.dkn(PropertyId2.SDyaLinePitch, 2170, 20f);

        //Line numbering start is stored zero based
        if (dkc.jci(2180))
        {
            // This subtracts the 1 that the reader adds at 281, so a start of 1 is written as 0.
            dke.hwd(PropertyId2.SLnnMin, (int)dkc.dbg(2180) - 1);
        }

        dkt(PropertyId2.SiHeadingPgn, 2190);
        dku(PropertyId2.SPgnStart97, 2200);
        dkt(PropertyId2.SBOrientation, 2210);
        WritePageBorders();
        dlc(PropertyId2.SBrcTop, 2130);
        dlc(PropertyId2.SBrcLeft, 2140);
        dlc(PropertyId2.SBrcBottom, 2150);
        dlc(PropertyId2.SBrcRight, 2160);
        dky(PropertyId2.SRsid, 2250);

        //A landscape page is written with its longer side as the width
        bool landscape = section.aguw() == PageOrientation.Landscape;
        float width = section.agvb();
        float height = section.agvc();
        float pageWidth = width;
        float pageHeight = height;
        // The swap only happens when the stored sizes disagree with the landscape orientation. A
        // landscape page whose width is already the longer side is written unchanged.
        if (landscape && width < height)
        {
            pageWidth = height;
            pageHeight = width;
        }

        this.dkn(PropertyId2.SXaPage, (object)pageWidth, 20f);
        this.dkn(PropertyId2.SYaPage, (object)pageHeight, 20f);
        this.dkn(PropertyId2.SDxaLeft, section.dbg(2280), 20f);
        this.dkn(PropertyId2.SDxaRight, section.dbg(2290), 20f);
        this.dkn(PropertyId2.SDyaTop, section.dbg(2300), 20f);
        this.dkn(PropertyId2.SDyaBottom, section.dbg(2310), 20f);
        this.dkn(PropertyId2.SDzaGutter, 2312, 20f);
        dkq(PropertyId2.SDyaHdrTop, 2320, 20f);
        dkq(PropertyId2.SDyaHdrBottom, 2330, 20f);
        dkt(PropertyId2.SVjc, 2340);
        WriteColumns();
        dkp(PropertyId2.SFProtected, 2390);
        dkq(PropertyId2.SDxaLnn, 2400, 20f);
        dkp(PropertyId2.SFRTLGutter, 2410);
        dky(PropertyId2.SDxtCharSpace, 2420);
        dku(PropertyId2.SClm, 2430);
        dkv(PropertyId2.STextFlow, 2440);
        dkp(PropertyId2.SFBiDi, 2450);

        //Only bottom of page and beneath text are valid footnote positions
        object footnotePosition = dkc.dbf(2500);
        if (footnotePosition != null)
        {
            FootnotePosition position = (FootnotePosition)footnotePosition;
            // Any other stored position is written as bottom of page, so only these two values
            // ever reach the output.
            if (position != FootnotePosition.PrintAtBottomOfPage && position != FootnotePosition.PrintImmediatelyBeneathText)
            {
                position = FootnotePosition.PrintAtBottomOfPage;
            }
            dku(PropertyId2.SFpc, (object)position);
        }

        dkt(PropertyId2.SRncFtn, 2510);
        dkt(PropertyId2.SRncEdn, 2610);
        dku(PropertyId2.SNFtn, 2520);
        dku(PropertyId2.SNfcFtnRef, 2530);
        dku(PropertyId2.SNEdn, 2620);
        dku(PropertyId2.SNfcEdnRef, 2630);

        //Write the revision mark against the original properties
        if (original != null)
        {
            dkc = original;
            this.dkn(PropertyId2.SPropRMark, PropertyId2.SWall);
        }
    }

    bool IAttributeHandler.__n5feceb66ffc86f38d952786c(PropertyId2 propertyId, ReadPass pass, int length, BinaryReader reader)
    {
        // In any other pass, properties are reported as handled without touching the reader or the
        // section.
        if (pass != ReadPass.SectionProperties)
        {
            return true;
        }

        dkd = reader;
        switch (propertyId)
        {
            case PropertyId2.ScnsPgn:
                dkc.SetAttr(2020, (SectionFlagKind)dkd.ReadByte());
                return true;
            case PropertyId2.SiHeadingPgn:
                dkc.SetAttr(2190, (int)dkd.ReadByte());
                return true;
            case PropertyId2.SFEvenlySpaced:
                dkc.SetAttr(2360, dkd.ReadByte() == 1);
                return true;
            case PropertyId2.SFProtected:
                dkc.SetAttr(2390, dkd.ReadByte() == 1);
                return true;
            case PropertyId2.SBkc:
                dkc.SetAttr(2030, (SectionBreakType)dkd.ReadByte());
                return true;
            case PropertyId2.SFTitlePage:
                dkc.SetAttr(2040, dkd.ReadByte() != 0);
                return true;
            case PropertyId2.SNfcPgn:
                dkc.SetAttr(2010, (PageNumberStyle)dkd.ReadByte());
                return true;
            case PropertyId2.SFPgnRestart:
                {
                    bool restart = dkd.ReadByte() == 1;
                    dkc.SetAttr(2050, restart);
                    if (restart)
                    {
                        // Turning on page-number restart also stores a start value of 0. A later
                        // SPgnStart97 or SPgnStart record in the same run replaces it.
                        dkc.SetAttr(2200, 0);
                    }
                    return true;
                }
            case PropertyId2.SFEndnote:
                // This flag is inverted: a byte of 1 stores false and any other byte stores true.
                dkc.SetAttr(2100, dkd.ReadByte() != 1);
                return true;
            case PropertyId2.SLnc:
                dkc.SetAttr(2110, (LineNumberingRestartMode)dkd.ReadByte());
                return true;
            case PropertyId2.SGprfIhdt:
                // This returns true without reading an operand.
                return true;
            case PropertyId2.SLBetween:
                dkc.SetAttr(2060, dkd.ReadByte() == 1);
                return true;
            case PropertyId2.SVjc:
                dkc.SetAttr(2340, (PageAlignment)dkd.ReadByte());
                return true;
            case PropertyId2.SBOrientation:
                dkc.SetAttr(2210, (PageOrientation)dkd.ReadByte());
                return true;
            case PropertyId2.SFpc:
                dkc.SetAttr(2500, (FootnotePosition)dkd.ReadByte());
                return true;
            case PropertyId2.SRncFtn:
                dkc.SetAttr(2510, (FootnoteRestartRule)dkd.ReadByte());
                return true;
            case PropertyId2.SRncEdn:
                dkc.SetAttr(2610, (FootnoteRestartRule)dkd.ReadByte());
                return true;
            case PropertyId2.SFBiDi:
                dkc.SetAttr(2450, dkd.ReadByte() == 1);
                return true;
            case PropertyId2.SFRTLGutter:
                dkc.SetAttr(2410, dkd.ReadByte() == 1);
                return true;
            case PropertyId2.SWall:
                // The operand is consumed and discarded so the reader stays aligned with the next
                // record.
                dkd.ReadByte();
                return true;
            case PropertyId2.SDmBinFirst:
                dkc.SetAttr(2070, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SDmBinOther:
                dkc.SetAttr(2080, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SCcolumns:
                {
                    //The column count is stored zero based
                    int columnCount = dkd.ReadInt16() + 1;
                    dkc.SetAttr(2350, columnCount);
                    if (columnCount > 1)
                    {
                        ColumnCollection columns = new ColumnCollection(dkh);
                        for (int i = 0; i < columnCount; i++)
                        {
                            Column column = new Column(dkh);
                            columns.Add(column);
                        }
                        dkc.SetAttr(2380, columns);
                    }
                    return true;
                }
            case PropertyId2.SNLnnMod:
                dkc.SetAttr(2120, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SLnnMin:
                dkc.SetAttr(2180, dkd.ReadInt16() + 1);
                return true;
            case PropertyId2.SPgnStart97:
                dkc.SetAttr(2200, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SDmPaperReq:
                dkc.SetAttr(2090, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SClm:
                dkc.SetAttr(2430, (GridPitchType)dkd.ReadInt16());
                return true;
            case PropertyId2.STextFlow:
                {
                    int textFlow = dkd.ReadInt16();
                    // Only 1 and 4 have their own mapping. Every other stored value, including
                    // unknown ones, becomes TopToBottom.
                    if (textFlow == 1)
                    {
                        dkc.SetAttr(2440, TextDirection.RightToLeft);
                    }
                    else if (textFlow == 4)
                    {
                        dkc.SetAttr(2440, TextDirection.TopToBottomRotated);
                    }
                    else
                    {
                        dkc.SetAttr(2440, TextDirection.TopToBottom);
                    }
                    return true;
                }
            case PropertyId2.SNFtn:
                dkc.SetAttr(2520, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SNfcFtnRef:
                dkc.SetAttr(2530, (FootnoteNumberFormat)dkd.ReadInt16());
                return true;
            case PropertyId2.SNEdn:
                dkc.SetAttr(2620, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SNfcEdnRef:
                dkc.SetAttr(2630, (FootnoteNumberFormat)dkd.ReadInt16());
                return true;
            case PropertyId2.SPgbProp:
                {
                    int borderProperties = dkd.ReadUInt16();
                    // Bits 0-2 hold the apply type, bits 3-4 the depth and bits 5-7 the offset
                    // source. A depth field of zero is stored as true, so 0x23 reads as apply type
                    // 3, depth true and offset source 1.
                    dkc.SetAttr(2220, (PageBordersApplyType)(borderProperties & 7));
                    dkc.SetAttr(2230, (borderProperties & 24) >> 3 == 0);
                    dkc.SetAttr(2240, (PageBorderOffsetFrom)((borderProperties & 224) >> 5));
                    return true;
                }
            case PropertyId2.SBrcTop80:
                dkz(2130);
                return true;
            case PropertyId2.SBrcLeft80:
                dkz(2140);
                return true;
            case PropertyId2.SBrcBottom80:
                dkz(2150);
                return true;
            case PropertyId2.SBrcRight80:
                dkz(2160);
                return true;
            case PropertyId2.SDxtCharSpace:
                dkc.SetAttr(2420, dkd.ReadInt32());
                return true;
            case PropertyId2.SRsid:
                dkc.SetAttr(2250, dkd.ReadInt32());
                return true;
            case PropertyId2.SPgnStart:
                dkc.SetAttr(2200, dkd.ReadInt32());
                return true;
            case PropertyId2.SDxaColumns:
                dkc.SetAttr(2370, (int)dkd.ReadInt16());
                return true;
            case PropertyId2.SDxaLnn:
                dkc.SetAttr(2400, dkd.ReadUInt16() / 20f);
                return true;
            case PropertyId2.SDyaTop:
                dkc.SetAttr(2300, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDyaBottom:
                dkc.SetAttr(2310, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDyaLinePitch:
                dkc.SetAttr(2170, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDyaHdrTop:
                dkc.SetAttr(2320, dkd.ReadUInt16() / 20f);
                return true;
            case PropertyId2.SDyaHdrBottom:
                dkc.SetAttr(2330, dkd.ReadUInt16() / 20f);
                return true;
            case PropertyId2.SXaPage:
                dkc.SetAttr(2260, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SYaPage:
                dkc.SetAttr(2270, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDxaLeft:
                dkc.SetAttr(2280, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDxaRight:
                dkc.SetAttr(2290, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDzaGutter:
                dkc.SetAttr(2312, dkd.ReadInt16() / 20f);
                return true;
            case PropertyId2.SBrcTop:
                dky(2130);
                return true;
            case PropertyId2.SBrcLeft:
                dky(2140);
                return true;
            case PropertyId2.SBrcBottom:
                dky(2150);
                return true;
            case PropertyId2.SBrcRight:
                dky(2160);
                return true;
            case PropertyId2.SPropRMark:
                dkq((WordAttrCollection)new SectionProperties(dkh));
                return true;
            case PropertyId2.SDxaColWidth:
                {
                    int index = dkd.ReadByte();
                    // Columns are created on demand up to this index, so width and spacing records
                    // can arrive before or without a count record.
                    GetColumn(index).Width = dkd.ReadInt16() / 20f;
                    return true;
                }
            case PropertyId2.SDxaColSpacing:
                {
                    int index = dkd.ReadByte();
                    GetColumn(index).Space = dkd.ReadInt16() / 20f;
                    return true;
                }
            default:
                // Returning false leaves an unrecognised property to the caller.
                return false;
        }
    }

    private void WriteColumns()
    {
        //The column count is written zero based
        int columnCount = ((SectionProperties)dkc).agvm().Count;
        // A zero count writes no count record at all. A count of 1 is written as 0.
        if (columnCount != 0)
        {
            dke.hwd(PropertyId2.SCcolumns, columnCount - 1);
        }

        dkp(PropertyId2.SFEvenlySpaced, 2360);
        dku(PropertyId2.SDxaColumns, 2370);
        ColumnCollection columns = (ColumnCollection)dkc.dbf(2380);
        if (columns == null)
        {
            return;
        }

        for (int i = 0; i < columns.Count; i++)
        {
            dke.hwc(PropertyId2.SDxaColWidth, i);
            // Widths held in points are rounded to whole twips and written as 16-bit values.
            dke.Write((short)Math.Round(columns[i].Width * 20f));
            // Spacing is written after every column except the last, which has no following gap.
            if (i < columns.Count - 1)
            {
                dke.hwc(PropertyId2.SDxaColSpacing, i);
                dke.Write((short)Math.Round(columns[i].Space * 20f));
            }
        }
    }

    private void WritePageBorders()
    {
        // No packed value is written when none of the three parts is set, so unset page-border
        // options are not given explicit defaults.
        if (!dkc.jci(2220) && !dkc.jci(2230) && !dkc.jci(2240))
        {
            return;
        }

        //Apply type, depth and offset are packed into one value
        int applyType = (int)dkc.dbg(2220);
        int depth = (bool)dkc.dbg(2230) ? 0 : 1;
        int offsetFrom = (int)dkc.dbg(2240);
        // This packs the same bits the reader unpacks at 324, with depth true written as 0. For
        // example, apply type 3, depth true and offset 1 give 3 | 0 | 32 = 35.
        int borderProperties = applyType | depth << 3 | offsetFrom << 5;
        dke.hwd(PropertyId2.SPgbProp, borderProperties);
    }

    private ColumnCollection GetColumns()
    {
        object columns = dkc.dbf(2380);
        if (columns == null)
        {
            // A new empty collection is stored on the section, so later lookups return the same
            // instance.
            columns = new ColumnCollection(dkh);
            dkc.SetAttr(2380, columns);
        }
        return columns as ColumnCollection;
    }

    private Column GetColumn(int index)
    {
        ColumnCollection columns = GetColumns();
        while (columns.Count <= index)
        {
            columns.Add(new Column(dkh));
        }
        return columns[index];
    }
}
