/*
 * Serializes the workbook's style data into an in-memory stream as a sequence of records, then
 * stores that stream in the package as one named entry. The constructor takes the workbook from
 * the package writer and opens a fresh MemoryStream. WriteArchive runs WriteStyleSheet, which
 * writes an opening record, each section in a fixed order and a closing record, then hands the
 * stream over and closes it. Most sections share one shape: take a list, skip the section entirely
 * when it is empty, and otherwise write a begin record with the count, one record per item and an
 * end record.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;

internal class ArchiveSerializer
{
    private PackageWriter5 packageWriter;
    private Workbook2 workbook;
    /// <summary>
    /// Every writer method appends to this buffer. It is created in the constructor and set to null
    /// by WriteArchive, so a second WriteArchive call on the same instance has no stream to write
    /// into.
    /// </summary>
    private MemoryStream stream;
    private SpreadsheetPackageWriter owner;

    #region 构造函数
    /// <summary>
    /// 构造函数
    /// </summary>
    internal ArchiveSerializer(SpreadsheetPackageWriter owner, PackageWriter5 packageWriter)
    {
        this.packageWriter = packageWriter;
        this.owner = owner;
        // Cached once here and used by every section, including the palette, style collection and
        // cell format lists.
        workbook = packageWriter.Workbook;
        stream = new MemoryStream();
    }
    #endregion

    #region 保存数据
    /// <summary>
    /// 保存数据
    /// </summary>
    internal void WriteArchive(string entryName, ArchiveWriter package)
    {
        // The stream must be fully written before WriteStreamEntry, because the entry's contents
        // come from this stream at that point.
        this.WriteStyleSheet();
        SpreadsheetPackageWriter.WriteStreamEntry(entryName, stream, package);
        // Closed only after the hand-off, so the stream must not be used again.
        stream.Close();
        stream = null;
        return;
    }
    #endregion

    #region 保存方法和数据
    private void WriteStyleSheet()
    {
        //保存开始
        BiffRecord beginRecord = new BiffRecord(278);
        // Everything below is nested between this opening record and the closing record 279, so
        // the two must stay first and last.
        beginRecord.WriteTo(this.stream);

        this.WriteNames();

        this.WriteFontInfos();

        // The next five sections read lists from the Relations builder and the rest read from the
        // workbook. The calls' order is the order of the sections in the output.
        this.WriteFormats(this.packageWriter.Relations);

        this.WriteBorders(this.packageWriter.Relations);

        this.WriteFonts(this.packageWriter.Relations);

        this.WritePartStyles(this.packageWriter.Relations);

        this.WriteNameEntries(this.packageWriter.Relations);

        this.WriteCellFormats();
        this.WriteStyleCollection();

        // Unlike the other sections, colors have no empty check, so they are written on every
        // call.
        this.WriteColors();

        //保存结束
        BiffRecord endRecord = new BiffRecord(279);
        endRecord.WriteTo(this.stream);
    }

    /// <summary>
    /// 保存颜色
    /// </summary>
    private void WriteColors()
    {
        BiffRecord colorsRecord = new BiffRecord(473);
        colorsRecord.WriteTo(this.stream);

        // The indexed-color group is nested inside the colors group: 473, 565, the entries, 566,
        // 474.
        BiffRecord indexedColorsRecord = new BiffRecord(565); //BIFF12indexedColors
        indexedColorsRecord.WriteTo(this.stream);

        //颜色和颜色索引
        for (int i = 0; i < 64; i++)
        {
            //获取颜色
            Color color = this.workbook.Sheets().GetPalette().GetColor(i);
            RgbRecord record = new RgbRecord(color.A, color.R, color.G, color.B);
            record.WriteTo(this.stream);
        }
        //indexedColors
        BiffRecord endIndexedColorsRecord = new BiffRecord(566);
        endIndexedColorsRecord.WriteTo(this.stream);

        //colors//BIFF12colors
        BiffRecord endColorsRecord = new BiffRecord(474);
        endColorsRecord.WriteTo(this.stream);
    }

    private void WriteStyleCollection()
    {
        ObjectNameCollection styles = this.workbook.Sheets().GetStyleCollection();
        // A null collection writes nothing, not even the begin and end records. An empty but
        // non-null collection still writes both.
        if (styles == null)
        {
            return;
        }
        int count = styles.Count;
        // The begin record here is built from the collection itself rather than being a BiffRecord
        // with a count.
        PayloadWriter beginRecord = new PayloadWriter(styles);
        beginRecord.WriteTo(this.stream);

        for (int i = 0; i < count; i++)
        {
            NamedStyle style = styles.Item(i);
            this.WriteNamedStyle(style);
        }

        BiffRecord endRecord = new BiffRecord(509);
        endRecord.WriteTo(this.stream);
    }

    private void WriteNamedStyle(NamedStyle style)
    {
        // Each style forms its own group: this record, one DimensionsRecord4 per entry and the
        // closing record 511. A style with no entries still writes the opening and closing
        // records.
        FormulaRecord3 xf = new FormulaRecord3(style);
        xf.WriteTo(this.stream);

        int count = style.Entries().Count;
        for (int i = 0; i < count; i++)
        {
            CellReference2 record = style.Entries()[i];
            DimensionsRecord4 cellStyleXfRecord = new DimensionsRecord4(record);
            cellStyleXfRecord.WriteTo(this.stream);
        }

        BiffRecord endRecord = new BiffRecord(511);
        endRecord.WriteTo(this.stream);
    }

    private void WriteNames()
    {
        ArrayList fonts = this.workbook.Sheets().rhu();
        // An empty list leaves this section out completely. The same check guards the other
        // list-based sections below.
        if (fonts.Count == 0)
        {
            return;
        }
        // The item count goes into the begin record. For example, three names produce 615 carrying
        // 3, then three TextMessagePackets, then 616.
        BiffRecord fontsRecord = new BiffRecord(615, fonts.Count);
        fontsRecord.WriteTo(this.stream);

        for (int i = 0; i < fonts.Count; i++)
        {
            DefinedNameRecord3 font = (DefinedNameRecord3)fonts[i];
            TextMessagePacket record = new TextMessagePacket();
            // Each record holds the item's Index followed by its Name().
            record.WriteCodedString(font.Index, font.Name());
            record.WriteTo(this.stream);
        }

        BiffRecord endfontRecord = new BiffRecord(616);
        endfontRecord.WriteTo(this.stream);
    }

    private void WriteFontInfos()
    {
        ArrayList strings = this.workbook.Sheets().GetFontInfos();
        if (strings.Count == 0)
        {
            return;
        }
        BiffRecord sstRecord = new BiffRecord(611, strings.Count);
        sstRecord.WriteTo(this.stream);

        // Each element is cast to FontInfo2 by the foreach, so any element of another type throws
        // InvalidCastException.
        foreach (FontInfo2 value in strings)
        {
            SharedFormulaRecord siRecord = new SharedFormulaRecord();
            // The workbook is passed along with each value, so the record can draw on workbook
            // data while it is encoded.
            siRecord.WriteFormulaData(value, this.workbook);
            siRecord.WriteTo(this.stream);
        }

        BiffRecord endSSTRecord = new BiffRecord(612);
        endSSTRecord.WriteTo(this.stream);
    }

    private void WriteFormats(PartBuilder builder)
    {
        ArrayList borders = builder.formats;
        if (borders.Count == 0)
        {
            return;
        }
        BiffRecord bordersRecord = new BiffRecord(603, borders.Count);
        bordersRecord.WriteTo(this.stream);

        foreach (FormatRecord4 border in borders)
        {
            // A new serializer is made for each item, so no state carries over between entries.
            SeriesSerializer borderRecord = new SeriesSerializer(this.workbook);
            borderRecord.SerializeSeries(border);
            borderRecord.WriteTo(this.stream);
        }

        BiffRecord endBordersRecord = new BiffRecord(604);
        endBordersRecord.WriteTo(this.stream);
    }

    private void WriteBorders(PartBuilder builder)
    {
        ArrayList diagonalBorders = builder.borders;
        if (diagonalBorders.Count == 0)
        {
            return;
        }
        BiffRecord diagonalBordersRecord = new BiffRecord(613, diagonalBorders.Count);
        diagonalBordersRecord.WriteTo(this.stream);
        foreach (CellStyleSet diagonalBorder in diagonalBorders)
        {
            // A new writer is made for each border entry, and each writer writes one record.
            SheetRecordWriter3 diagonalBorderRecord = new SheetRecordWriter3();
            diagonalBorderRecord.WriteSheetRecord(diagonalBorder);
            diagonalBorderRecord.WriteTo(this.stream);
        }

        BiffRecord endDiagonalBordersRecord = new BiffRecord(614);
        endDiagonalBordersRecord.WriteTo(this.stream);
    }


    private void WriteFonts(PartBuilder builder)
    {
        ArrayList fills = builder.fonts;
        if (fills.Count == 0)
        {
            return;
        }

        BiffRecord fillsRecord = new BiffRecord(626, fills.Count);
        fillsRecord.WriteTo(this.stream);

        foreach (RangeFormat fill in fills)
        {
            // The same record type serves both this list and the styles list. Only the surrounding
            // begin and end pair (626/627 versus 617/618) tells them apart.
            ExtendedStatusPacket fillRecord = new ExtendedStatusPacket();
            fillRecord.WriteStatus(fill);
            fillRecord.WriteTo(this.stream);
        }

        BiffRecord endFillsRecord = new BiffRecord(627);
        endFillsRecord.WriteTo(this.stream);
    }

    private void WritePartStyles(PartBuilder builder)
    {
        ArrayList dxfs = builder.styles;
        if (dxfs.Count == 0)
        {
            return;
        }

        BiffRecord dxfsRecord = new BiffRecord(617, dxfs.Count);
        dxfsRecord.WriteTo(this.stream);

        foreach (RangeFormat dxf in dxfs)
        {
            ExtendedStatusPacket dxfRecord = new ExtendedStatusPacket();
            dxfRecord.WriteStatus(dxf);
            dxfRecord.WriteTo(this.stream);
        }

        BiffRecord endDxfsRecord = new BiffRecord(618);
        endDxfsRecord.WriteTo(this.stream);
    }


    private void WriteNameEntries(PartBuilder builder)
    {
        ArrayList numFormats = builder.names;
        if (numFormats.Count == 0)
        {
            return;
        }

        BiffRecord numFmtsRecord = new BiffRecord(619, numFormats.Count);
        numFmtsRecord.WriteTo(this.stream);

        foreach (IndexRange format in numFormats)
        {
            // Each IndexRange gets its own packet, which is written immediately.
            NameEntryPacket numFmtRecord = new NameEntryPacket();
            numFmtRecord.WriteNameEntry(format);
            numFmtRecord.WriteTo(this.stream);
        }

        BiffRecord endNumFmtsRecord = new BiffRecord(620);
        endNumFmtsRecord.WriteTo(this.stream);
    }

    private void WriteCellFormats()
    {
        CellFormatRecords list = this.workbook.Sheets().GetFormats();
        // The count is read once for the empty check and the begin record. The loop condition
        // reads list.Count again on each pass.
        int count = list.Count;
        if (count == 0)
        {
            return;
        }
        BiffRecord cellXfsRecord = new BiffRecord(505, count);
        cellXfsRecord.WriteTo(this.stream);

        for (int i = 0; i < list.Count; i++)
        {
            CellFormat7 format = list.GetFormat(i);
            SheetRecordWriter4 xfRecord = new SheetRecordWriter4();
            // Every entry is built with the workbook and the same false argument, and entries are
            // written in index order.
            xfRecord.Build(format, false, this.workbook);
            xfRecord.WriteTo(this.stream);
        }
        BiffRecord endCellXfs = new BiffRecord(506);
        endCellXfs.WriteTo(this.stream);
    }
    #endregion
}
