/*
 * Converts a section's formatting between stored property records and a SectionProperties
 * attribute collection. LoadSection points Format at the target section, hands the bytes to a
 * ChunkWriter built with this handler, and then fixes up the column layout. The interface read
 * method decodes one record at a time into keyed attributes, while WriteAttributes walks those
 * attributes and emits the matching records. Format and Reader are shared state, so Format must be
 * set before any record is decoded or written. Lengths are divided by 20 when read and multiplied
 * by 20 when written.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SectionPropertyHandler : PropertyCodecBase, IAttributeHandler
{
    /// <summary>
    /// Created once with this handler and reused by every LoadSection call.
    /// </summary>
    private readonly ChunkWriter chunkWriter;

    internal SectionPropertyHandler(StringTable stringTable) : base(stringTable)
    {
        chunkWriter = new ChunkWriter(this, null);
    }

    /// <summary>
    /// Format is assigned first because every decoded record is stored into Format. The column
    /// layout runs last because it needs the count, spacing, page width and margins, and these
    /// records can arrive in any order.
    /// </summary>
    internal void LoadSection(byte[] data, SectionProperties section)
    {
        Format = section;
        chunkWriter.ksu(data);
        ApplyColumnLayout();
    }

    private void ApplyColumnLayout()
    {
        // This is null when no column count above one was read and no column width or spacing
        // record created a collection through GetColumn.
        ColumnCollection columns = (ColumnCollection)Format.GetDirectValue(2380);

        //Equally spaced columns share the text width left between the margins
        object evenlySpaced = Format.GetDirectValue(2360);
        // A missing evenly-spaced flag counts as evenly spaced. For example, a 612 page width, 72
        // margins, spacing 720 and two columns give (12240 - 1440 - 1440 - 720) / 2 = 4320, so
        // each column gets width 216 and space 36.
        if ((evenlySpaced == null || (bool)evenlySpaced) && columns != null)
        {
            object spacing = Format.GetDirectValue(2370);
            if (spacing != null)
            {
                // The spacing is kept in stored units (SDxaColumns is not divided on read), so the
                // page width and margins are multiplied by 20 to match it before the final
                // division by 20.
                int space = (int)spacing;
                // These unboxing casts require the page width and both margins to be set directly
                // as floats.
                float pageWidth = (float)Format.GetDirectValue(2260) * 20f;
                float leftMargin = (float)Format.GetDirectValue(2280) * 20f;
                float rightMargin = (float)Format.GetDirectValue(2290) * 20f;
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
        int columnCount = Format.HasKey(2350) ? (int)Format.GetDirectValue(2350) : 1;
        for (int i = columns.Count - 1; i > columnCount - 1; i--)
        {
            columns.InnerList.RemoveAt(i);
        }
    }

    internal SectionPropertyWrapper WrapSection(SectionProperties section)
    {
        // The section is passed to the base Serialize as a WordAttrCollection, and the result is
        // wrapped.
        return new SectionPropertyWrapper(Serialize((WordAttrCollection)section));
    }

    protected override void WriteAttributes()
    {
        WordAttrCollection original = null;
        // For a changed format, the records are written from what abui returns for its revision.
        // The original collection is kept so that Format can be restored and the revision mark
        // written at the end.
        if (Format.IsChangedFormat && !SkipFormatRevision())
        {
            original = Format;
            Format = Format.FormatRevision.abui();
        }

        SectionProperties section = (SectionProperties)Format;
        // When aguc holds and key 2200 is not directly set, agul receives the value GetAttrValue
        // yields for 2200.
        if (section.aguc() && !section.HasKey(2200))
        {
            section.agul((int)section.GetAttrValue(2200));
        }

        WriteByteAttr(PropertyId2.SBkc, 2030);
        WriteByteAttr(PropertyId2.SNfcPgn, 2010);
        WriteByteAttr(PropertyId2.ScnsPgn, 2020);
        WriteBoolAttr(PropertyId2.SFTitlePage, 2040);
        WriteBoolAttr(PropertyId2.SFPgnRestart, 2050);
        WriteBoolAttr(PropertyId2.SLBetween, 2060);
        WriteShortAttr(PropertyId2.SDmBinFirst, 2070);
        WriteShortAttr(PropertyId2.SDmBinOther, 2080);
        WriteShortAttr(PropertyId2.SDmPaperReq, 2090);
        WriteNegatedBoolAttr(PropertyId2.SFEndnote, 2100);
        WriteByteAttr(PropertyId2.SLnc, 2110);
        WriteShortAttr(PropertyId2.SNLnnMod, 2120);
        // The same four border attributes are written twice, here as the older 80 records and
        // again further down as the full border records.
        WriteBorder80(PropertyId2.SBrcTop80, Format.GetDirectValue(2130), 8f);
        WriteBorder80(PropertyId2.SBrcLeft80, Format.GetDirectValue(2140), 8f);
        WriteBorder80(PropertyId2.SBrcBottom80, Format.GetDirectValue(2150), 8f);
        WriteBorder80(PropertyId2.SBrcRight80, Format.GetDirectValue(2160), 8f);
        WriteScaled(PropertyId2.SDyaLinePitch, 2170, 20f);

        //Line numbering start is stored zero based
        if (Format.HasKey(2180))
        {
            // A stored start of 1 is written as 0. The read side adds the 1 back.
            Writer.WriteSprmShort(PropertyId2.SLnnMin, (int)Format.GetAttrValue(2180) - 1);
        }

        WriteByteAttr(PropertyId2.SiHeadingPgn, 2190);
        // The start is written in the short form. Reading accepts both this and the 32-bit
        // SPgnStart form.
        WriteShortAttr(PropertyId2.SPgnStart97, 2200);
        WriteByteAttr(PropertyId2.SBOrientation, 2210);
        WritePageBorders();
        WriteBorder(PropertyId2.SBrcTop, 2130);
        WriteBorder(PropertyId2.SBrcLeft, 2140);
        WriteBorder(PropertyId2.SBrcBottom, 2150);
        WriteBorder(PropertyId2.SBrcRight, 2160);
        WriteIntAttr(PropertyId2.SRsid, 2250);

        //A landscape page is written with its longer side as the width
        bool landscape = section.aguw() == PageOrientation.Landscape;
        float width = section.agvb();
        float height = section.agvc();
        float pageWidth = width;
        float pageHeight = height;
        // For example, a landscape page of 612 by 792 is written as 792 by 612. A page that is
        // already wider than it is tall keeps its order.
        if (landscape && width < height)
        {
            pageWidth = height;
            pageHeight = width;
        }

        WriteScaled(PropertyId2.SXaPage, (object)pageWidth, 20f);
        WriteScaled(PropertyId2.SYaPage, (object)pageHeight, 20f);
        // The margins are passed as values from GetAttrValue rather than as attribute keys.
        WriteScaled(PropertyId2.SDxaLeft, section.GetAttrValue(2280), 20f);
        WriteScaled(PropertyId2.SDxaRight, section.GetAttrValue(2290), 20f);
        WriteScaled(PropertyId2.SDyaTop, section.GetAttrValue(2300), 20f);
        WriteScaled(PropertyId2.SDyaBottom, section.GetAttrValue(2310), 20f);
        WriteScaled(PropertyId2.SDzaGutter, 2312, 20f);
        WriteScaledUnsigned(PropertyId2.SDyaHdrTop, 2320, 20f);
        WriteScaledUnsigned(PropertyId2.SDyaHdrBottom, 2330, 20f);
        WriteByteAttr(PropertyId2.SVjc, 2340);
        WriteColumns();
        WriteBoolAttr(PropertyId2.SFProtected, 2390);
        WriteScaledUnsigned(PropertyId2.SDxaLnn, 2400, 20f);
        WriteBoolAttr(PropertyId2.SFRTLGutter, 2410);
        WriteIntAttr(PropertyId2.SDxtCharSpace, 2420);
        WriteShortAttr(PropertyId2.SClm, 2430);
        WriteTextFlow(PropertyId2.STextFlow, 2440);
        WriteBoolAttr(PropertyId2.SFBiDi, 2450);

        //Only bottom of page and beneath text are valid footnote positions
        object footnotePosition = Format.GetDirectValue(2500);
        if (footnotePosition != null)
        {
            FootnotePosition position = (FootnotePosition)footnotePosition;
            // Any other stored value is written as bottom of page, although the read side stores
            // whatever byte it finds.
            if (position != FootnotePosition.PrintAtBottomOfPage && position != FootnotePosition.PrintImmediatelyBeneathText)
            {
                position = FootnotePosition.PrintAtBottomOfPage;
            }
            WriteByte(PropertyId2.SFpc, (object)position);
        }

        WriteByteAttr(PropertyId2.SRncFtn, 2510);
        WriteByteAttr(PropertyId2.SRncEdn, 2610);
        WriteShortAttr(PropertyId2.SNFtn, 2520);
        WriteShortAttr(PropertyId2.SNfcFtnRef, 2530);
        WriteShortAttr(PropertyId2.SNEdn, 2620);
        WriteShortAttr(PropertyId2.SNfcEdnRef, 2630);

        //Write the revision mark against the original properties
        if (original != null)
        {
            // Format is restored before the mark is written, so the revision record is built
            // against the original collection rather than the revised one.
            Format = original;
            WriteFormatRevision(PropertyId2.SPropRMark, PropertyId2.SWall);
        }
    }

    /// <summary>
    /// Returns true when a record is consumed, and also for any pass other than section properties.
    /// It returns false for an unrecognised id. Reader is assigned first so that helpers such as
    /// ReadBorder and ReadFormatRevision read from the same stream.
    /// </summary>
    bool IAttributeHandler.__n5feceb66ffc86f38d952786c(PropertyId2 propertyId, ReadPass pass, int length, BinaryReader reader)
    {
        if (pass != ReadPass.SectionProperties)
        {
            // No bytes are read in other passes.
            return true;
        }

        Reader = reader;
        switch (propertyId)
        {
            case PropertyId2.ScnsPgn:
                Format.SetAttr(2020, (SectionFlagKind)Reader.ReadByte());
                return true;
            case PropertyId2.SiHeadingPgn:
                Format.SetAttr(2190, (int)Reader.ReadByte());
                return true;
            case PropertyId2.SFEvenlySpaced:
                // Only a byte of exactly 1 counts as true here, whereas the title page flag below
                // treats any non-zero byte as true. A byte of 2 therefore gives false here but
                // true there.
                Format.SetAttr(2360, Reader.ReadByte() == 1);
                return true;
            case PropertyId2.SFProtected:
                Format.SetAttr(2390, Reader.ReadByte() == 1);
                return true;
            case PropertyId2.SBkc:
                Format.SetAttr(2030, (SectionBreakType)Reader.ReadByte());
                return true;
            case PropertyId2.SFTitlePage:
                Format.SetAttr(2040, Reader.ReadByte() != 0);
                return true;
            case PropertyId2.SNfcPgn:
                Format.SetAttr(2010, (PageNumberStyle)Reader.ReadByte());
                return true;
            case PropertyId2.SFPgnRestart:
                {
                    bool restart = Reader.ReadByte() == 1;
                    Format.SetAttr(2050, restart);
                    if (restart)
                    {
                        // Restarting sets the start to 0. A later page start record for key 2200
                        // overwrites it.
                        Format.SetAttr(2200, 0);
                    }
                    return true;
                }
            case PropertyId2.SFEndnote:
                // The stored flag is inverted, so byte 1 gives false. WriteAttributes writes it
                // back with WriteNegatedBoolAttr.
                Format.SetAttr(2100, Reader.ReadByte() != 1);
                return true;
            case PropertyId2.SLnc:
                Format.SetAttr(2110, (LineNumberingRestartMode)Reader.ReadByte());
                return true;
            case PropertyId2.SGprfIhdt:
                // Accepted without reading any bytes.
                return true;
            case PropertyId2.SLBetween:
                Format.SetAttr(2060, Reader.ReadByte() == 1);
                return true;
            case PropertyId2.SVjc:
                Format.SetAttr(2340, (PageAlignment)Reader.ReadByte());
                return true;
            case PropertyId2.SBOrientation:
                Format.SetAttr(2210, (PageOrientation)Reader.ReadByte());
                return true;
            case PropertyId2.SFpc:
                Format.SetAttr(2500, (FootnotePosition)Reader.ReadByte());
                return true;
            case PropertyId2.SRncFtn:
                Format.SetAttr(2510, (FootnoteRestartRule)Reader.ReadByte());
                return true;
            case PropertyId2.SRncEdn:
                Format.SetAttr(2610, (FootnoteRestartRule)Reader.ReadByte());
                return true;
            case PropertyId2.SFBiDi:
                Format.SetAttr(2450, Reader.ReadByte() == 1);
                return true;
            case PropertyId2.SFRTLGutter:
                Format.SetAttr(2410, Reader.ReadByte() == 1);
                return true;
            case PropertyId2.SWall:
                // The byte is consumed and discarded.
                Reader.ReadByte();
                return true;
            case PropertyId2.SDmBinFirst:
                Format.SetAttr(2070, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SDmBinOther:
                Format.SetAttr(2080, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SCcolumns:
                {
                    //The column count is stored zero based
                    int columnCount = Reader.ReadInt16() + 1;
                    Format.SetAttr(2350, columnCount);
                    if (columnCount > 1)
                    {
                        ColumnCollection columns = new ColumnCollection(TargetDocument);
                        for (int i = 0; i < columnCount; i++)
                        {
                            Column column = new Column(TargetDocument);
                            columns.Add(column);
                        }
                        Format.SetAttr(2380, columns);
                    }
                    return true;
                }
            case PropertyId2.SNLnnMod:
                Format.SetAttr(2120, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SLnnMin:
                // Stored zero-based, like the written value, so a stored 0 becomes a start of 1.
                Format.SetAttr(2180, Reader.ReadInt16() + 1);
                return true;
            case PropertyId2.SPgnStart97:
                Format.SetAttr(2200, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SDmPaperReq:
                Format.SetAttr(2090, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SClm:
                Format.SetAttr(2430, (GridPitchType)Reader.ReadInt16());
                return true;
            case PropertyId2.STextFlow:
                {
                    int textFlow = Reader.ReadInt16();
                    // A value of 1 maps to right to left and 4 to rotated top to bottom. Every
                    // other value, including 0, maps to top to bottom.
                    if (textFlow == 1)
                    {
                        Format.SetAttr(2440, TextDirection.RightToLeft);
                    }
                    else if (textFlow == 4)
                    {
                        Format.SetAttr(2440, TextDirection.TopToBottomRotated);
                    }
                    else
                    {
                        Format.SetAttr(2440, TextDirection.TopToBottom);
                    }
                    return true;
                }
            case PropertyId2.SNFtn:
                Format.SetAttr(2520, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SNfcFtnRef:
                Format.SetAttr(2530, (FootnoteNumberFormat)Reader.ReadInt16());
                return true;
            case PropertyId2.SNEdn:
                Format.SetAttr(2620, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SNfcEdnRef:
                Format.SetAttr(2630, (FootnoteNumberFormat)Reader.ReadInt16());
                return true;
            case PropertyId2.SPgbProp:
                {
                    // Bits 0 to 2 hold the apply type, bits 3 to 4 the depth, and bits 5 to 7 the
                    // offset. For example, 37 gives apply type 5, depth bits 0 (stored as true)
                    // and offset 1.
                    int borderProperties = Reader.ReadUInt16();
                    Format.SetAttr(2220, (PageBordersApplyType)(borderProperties & 7));
                    Format.SetAttr(2230, (borderProperties & 24) >> 3 == 0);
                    Format.SetAttr(2240, (PageBorderOffsetFrom)((borderProperties & 224) >> 5));
                    return true;
                }
            case PropertyId2.SBrcTop80:
                ReadBorder80(2130);
                return true;
            case PropertyId2.SBrcLeft80:
                ReadBorder80(2140);
                return true;
            case PropertyId2.SBrcBottom80:
                ReadBorder80(2150);
                return true;
            case PropertyId2.SBrcRight80:
                ReadBorder80(2160);
                return true;
            case PropertyId2.SDxtCharSpace:
                Format.SetAttr(2420, Reader.ReadInt32());
                return true;
            case PropertyId2.SRsid:
                Format.SetAttr(2250, Reader.ReadInt32());
                return true;
            case PropertyId2.SPgnStart:
                Format.SetAttr(2200, Reader.ReadInt32());
                return true;
            case PropertyId2.SDxaColumns:
                // Unlike the other lengths, this spacing is stored unscaled. ApplyColumnLayout
                // relies on that, and WriteShortAttr writes it back unchanged.
                Format.SetAttr(2370, (int)Reader.ReadInt16());
                return true;
            case PropertyId2.SDxaLnn:
                // The header distances and line-number distance are read unsigned, while the page
                // size, margins and gutter are read signed.
                Format.SetAttr(2400, Reader.ReadUInt16() / 20f);
                return true;
            case PropertyId2.SDyaTop:
                Format.SetAttr(2300, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDyaBottom:
                Format.SetAttr(2310, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDyaLinePitch:
                Format.SetAttr(2170, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDyaHdrTop:
                Format.SetAttr(2320, Reader.ReadUInt16() / 20f);
                return true;
            case PropertyId2.SDyaHdrBottom:
                Format.SetAttr(2330, Reader.ReadUInt16() / 20f);
                return true;
            case PropertyId2.SXaPage:
                Format.SetAttr(2260, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SYaPage:
                Format.SetAttr(2270, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDxaLeft:
                Format.SetAttr(2280, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDxaRight:
                Format.SetAttr(2290, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SDzaGutter:
                Format.SetAttr(2312, Reader.ReadInt16() / 20f);
                return true;
            case PropertyId2.SBrcTop:
                ReadBorder(2130);
                return true;
            case PropertyId2.SBrcLeft:
                ReadBorder(2140);
                return true;
            case PropertyId2.SBrcBottom:
                ReadBorder(2150);
                return true;
            case PropertyId2.SBrcRight:
                ReadBorder(2160);
                return true;
            case PropertyId2.SPropRMark:
                // The prior properties of the revision are read into a new SectionProperties for
                // the same document.
                ReadFormatRevision((WordAttrCollection)new SectionProperties(TargetDocument));
                return true;
            case PropertyId2.SDxaColWidth:
                {
                    // A column index byte precedes the width. GetColumn creates any columns
                    // missing up to that index.
                    int index = Reader.ReadByte();
                    GetColumn(index).Width = Reader.ReadInt16() / 20f;
                    return true;
                }
            case PropertyId2.SDxaColSpacing:
                {
                    int index = Reader.ReadByte();
                    GetColumn(index).Space = Reader.ReadInt16() / 20f;
                    return true;
                }
            default:
                return false;
        }
    }

    private void WriteColumns()
    {
        //The column count is written zero based
        int columnCount = ((SectionProperties)Format).agvm().Count;
        if (columnCount != 0)
        {
            Writer.WriteSprmShort(PropertyId2.SCcolumns, columnCount - 1);
        }

        WriteBoolAttr(PropertyId2.SFEvenlySpaced, 2360);
        WriteShortAttr(PropertyId2.SDxaColumns, 2370);
        ColumnCollection columns = (ColumnCollection)Format.GetDirectValue(2380);
        if (columns == null)
        {
            return;
        }

        // Every column gets a width record, but only the columns before the last get a spacing
        // record. With three columns, widths go out for indexes 0, 1 and 2 and spacings for 0 and
        // 1.
        for (int i = 0; i < columns.Count; i++)
        {
            Writer.WriteSprmByte(PropertyId2.SDxaColWidth, i);
            Writer.Write((short)Math.Round(columns[i].Width * 20f));
            if (i < columns.Count - 1)
            {
                Writer.WriteSprmByte(PropertyId2.SDxaColSpacing, i);
                Writer.Write((short)Math.Round(columns[i].Space * 20f));
            }
        }
    }

    private void WritePageBorders()
    {
        // Nothing is written unless at least one of the three keys is set directly. GetAttrValue
        // then supplies any that are missing.
        if (!Format.HasKey(2220) && !Format.HasKey(2230) && !Format.HasKey(2240))
        {
            return;
        }

        //Apply type, depth and offset are packed into one value
        int applyType = (int)Format.GetAttrValue(2220);
        int depth = (bool)Format.GetAttrValue(2230) ? 0 : 1;
        int offsetFrom = (int)Format.GetAttrValue(2240);
        // For example, apply type 5, depth true (packed as 0) and offset 1 give 5 | 0 | 32 = 37,
        // which the read side unpacks to the same values.
        int borderProperties = applyType | depth << 3 | offsetFrom << 5;
        Writer.WriteSprmShort(PropertyId2.SPgbProp, borderProperties);
    }

    /// <summary>
    /// Creates the collection on first use and stores it in Format, so later records and
    /// ApplyColumnLayout find the same instance.
    /// </summary>
    private ColumnCollection GetColumns()
    {
        object columns = Format.GetDirectValue(2380);
        if (columns == null)
        {
            columns = new ColumnCollection(TargetDocument);
            Format.SetAttr(2380, columns);
        }
        return columns as ColumnCollection;
    }

    private Column GetColumn(int index)
    {
        ColumnCollection columns = GetColumns();
        // For example, asking for index 2 of an empty collection adds three columns and returns
        // the third.
        while (columns.Count <= index)
        {
            columns.Add(new Column(TargetDocument));
        }
        return columns[index];
    }
}
