/*
 * Serializes one chart sheet's layout into a binary record stream. WriteDocument writes a main
 * block for the primary axes and for every chart item that is not enabled. When HasRowsPending
 * finds a second axis group in use, it then writes a secondary block for the secondary axes and
 * the enabled items. Each block nests sub-blocks for axes, axis text, the plot frame and per-item
 * options, with 4147 and 4148 written as a matched pair around every nested group. The flags
 * frameOpen and groupOpen are shared across methods: WriteFormatRecords and WriteSelectionRecord
 * open a frame or group with a ConfigPacket, and the block writers close it with a ViewRecord2
 * carrying the same leading value.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Excel.Record;

internal class SpreadsheetRecordWriter
{
  /// <summary>
  /// Destination for every record; output goes strictly in call order, except that WriteFrameRecord
  /// seeks back to rewrite a saved style record and then restores the position.
  /// </summary>
  private BinaryStreamWriter writer;
  private WorkbookContext workbook;
  private SheetContext sheet;
  /// <summary>
  /// Session taken from the workbook at construction and passed to most record constructors;
  /// WriteBorders uses Session.Kind5 instead.
  /// </summary>
  private Session session;
  private SheetRecordWriter2 recordWriter;
  /// <summary>
  /// True from a ConfigPacket with leading 0 until the end of the current main or secondary block,
  /// which writes the matching ViewRecord2 with bounds starting at 0 and clears it.
  /// </summary>
  internal bool frameOpen;
  /// <summary>
  /// True from a ConfigPacket with leading 4 until WriteRowCells or WriteSeriesBlock writes the
  /// ViewRecord2 with bounds starting at 4; WriteSelectionRecord resets it before deciding whether
  /// to open a group.
  /// </summary>
  private bool groupOpen;

  /// <summary>
  /// Only stores collaborators and takes the session from the workbook; nothing is written until
  /// WriteDocument runs.
  /// </summary>
  internal SpreadsheetRecordWriter(WorkbookContext workbook, int sheetIndex, SheetContext sheet, SheetRecordWriter2 recordWriter, BinaryStreamWriter writer)
  {
    this.session = workbook.GetSession();
    this.sheet = sheet;
    this.recordWriter = recordWriter;
    this.writer = writer;
    this.workbook = workbook;
  }

  internal void WriteDocument()
  {
    this.WriteMainBlock();
    // The secondary block follows only when HasRowsPending is true. The same check already chose
    // the value that WriteHeaderRecord wrote at the start of the main block, and it can enable the
    // first axis group as a side effect.
    if (this.HasRowsPending())
      this.WriteSecondaryBlock();
  }

  /// <summary>
  /// Writes a ColorFormatRecord built from the workbook colour table, then passes its HasChanged
  /// result to WriteColorDetails so the detail records follow the record they belong to. A null
  /// colour writes nothing at all.
  /// </summary>
  private void WriteColorFormat(ShapeColorFormat color)
  {
    if (color == null)
      return;
    ColorFormatRecord colorRecord = new ColorFormatRecord(this.session, this.workbook.GetColorTable());
    colorRecord.Source = color;
    colorRecord.WriteTo(this.writer);
    this.WriteColorDetails(color, colorRecord.HasChanged);
  }

  private void WriteColorDetails(ShapeColorFormat color, bool changed)
  {
    if (color == null)
      return;
    // Details are skipped only when the colour is unresolved and the record just written reported
    // no change; either one being true is enough to continue.
    if (!color.IsResolved() && !changed)
      return;
    NotifyPacket notifyPacket = new NotifyPacket();
    notifyPacket.SetInfo(color.ColorInfo());
    notifyPacket.WriteTo(this.writer);
    // Only a colour info in status FillKind4.Kind2 can supply standard info through its border
    // handler; any other status, or a null result, ends the method right after the NotifyPacket.
    CellFormat4 cellFormat = null;
    if (color.ColorInfo().GetStatus() == FillKind4.Kind2)
      cellFormat = color.ColorInfo().GetBorderHandler().GetStandardInfo();
    if (cellFormat == null)
      return;
    // The property record gets its own 4147/4148 pair.
    this.writer.Write(4147);
    PropertyRecord2 propertyRecord = new PropertyRecord2(cellFormat);
    propertyRecord.WriteTo(this.writer);
    this.writer.Write(4148);
  }

  /// <summary>
  /// Order matters: header record, frame record in mode 0, then a group holding the plot anchor,
  /// axis blocks, axis text, plot-frame colours and options for each item that is not enabled, then
  /// the frame close if one was opened, then 4148.
  /// </summary>
  private void WriteMainBlock()
  {
    this.WriteHeaderRecord();
    this.WriteFrameRecord(0);
    this.writer.Write(4147);
    ShapeAnchorRecord anchor = new ShapeAnchorRecord(false);
    anchor.WritePosition(this.sheet.PlotFrame());
    anchor.WriteTo(this.writer);
    // The kind defaults to the sheet's and is replaced by the kind of ChartItems.GetFirst(false)
    // when there is at least one item; it decides which axis blocks follow.
    FunctionId kind = this.sheet.ChartKind;
    if (this.sheet.ChartItems.Count != 0)
      kind = this.sheet.ChartItems.GetFirst(false).Kind();
    // Axis blocks are written only for kinds that ShapeCollection2.IsNonVisible accepts. SmartArt
    // kinds write the category axis as series block mode 0, and other kinds send it through
    // WriteRowCells. The value axis always uses series block mode 1, and chart-type kinds add the
    // series axis as format block mode 2.
    if (ShapeCollection2.IsNonVisible(kind))
    {
      if (ShapeCollection2.IsSmartArt(kind))
        this.WriteSeriesBlock(this.sheet.PrimaryCategoryAxis(), 0, kind, false);
      else
        this.WriteRowCells(this.sheet.PrimaryCategoryAxis(), kind, false);
      this.WriteSeriesBlock(this.sheet.PrimaryValueAxis(), 1, kind, false);
      if (ShapeCollection2.IsChartType(kind))
        this.WriteFormatBlock(this.sheet.SeriesAxis(), kind);
    }
    // Text for the primary category and value axes is attempted for every kind, and
    // WriteCellContent returns early when there is nothing to write. The series axis needs the
    // extra checks because it may be absent or have no text format.
    this.WriteCellContent(this.sheet.PrimaryCategoryAxis());
    this.WriteCellContent(this.sheet.PrimaryValueAxis());
    if (ShapeCollection2.IsChartType(kind) && this.sheet.SeriesAxis() != null && this.sheet.SeriesAxis().TextFormatOrNull() != null)
      this.WriteCellContent(this.sheet.SeriesAxis());
    // Plot-frame colours are written after 4149 when the layer's colour type is anything but
    // ColorKind.Kind1 or its surface is visible; otherwise neither the marker nor the data
    // appears.
    if (this.sheet.PlotFrame().GetLayer().ColorType() != ColorKind.Kind1 || this.sheet.PlotFrame().GetSurface().IsVisible())
    {
      this.writer.Write(4149);
      this.WriteRowData(this.sheet.PlotFrame(), false);
    }
    // Only items whose Enabled() is false belong to the main block; the enabled ones are written
    // by WriteSecondaryBlock.
    for (int index = 0; index < this.sheet.ChartItems.Count; ++index)
    {
      if (this.sheet.ChartItems.ItemAt(index).Enabled())
        continue;
      ChartOptions options = this.sheet.ChartItems.ItemAt(index);
      // writePart can be true only for item 0. Item 0 reaches this line only when it is not
      // enabled, so writePart is true exactly when item 0 is written here. WriteSecondaryBlock
      // makes the mirror choice, so the part travels with item 0 in whichever block holds it.
      bool writePart = index == 0 ? !this.FirstItemEnabled() : false;
      this.WriteOptions(options, writePart);
    }
    // A frame opened by WriteFormatRecords or WriteSelectionRecord during this block is closed
    // with bounds starting at 0. The flag is cleared so the secondary block starts with no frame
    // open.
    if (this.frameOpen)
    {
      ViewRecord2 viewRecord = new ViewRecord2();
      viewRecord.WriteBounds(0, 0, 0, 0);
      viewRecord.WriteTo(this.writer);
      this.frameOpen = false;
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// Mirrors WriteMainBlock for the secondary axes with frame mode 1. It has no header record, no
  /// anchor position, no series-axis block or text, and no plot-frame colours.
  /// </summary>
  private void WriteSecondaryBlock()
  {
    this.WriteFrameRecord(1);
    this.writer.Write(4147);
    ShapeAnchorRecord anchor = new ShapeAnchorRecord(false);
    anchor.WriteTo(this.writer);
    FunctionId kind = this.sheet.ChartKind;
    // Unlike the main block, the kind comes from GetFirst(true) and is replaced only when that
    // call returns an item.
    ChartOptions firstOptions = this.sheet.ChartItems.GetFirst(true);
    if (firstOptions != null)
      kind = firstOptions.Kind();
    if (ShapeCollection2.IsNonVisible(kind))
    {
      if (ShapeCollection2.IsSmartArt(kind))
        this.WriteSeriesBlock(this.sheet.SecondaryCategoryAxis(), 0, kind, true);
      else
        this.WriteRowCells(this.sheet.SecondaryCategoryAxis(), kind, true);
      this.WriteSeriesBlock(this.sheet.SecondaryValueAxis(), 1, kind, true);
    }
    this.WriteCellContent(this.sheet.SecondaryCategoryAxis());
    this.WriteCellContent(this.sheet.SecondaryValueAxis());
    for (int index = 0; index < this.sheet.ChartItems.Count; ++index)
    {
      // Only enabled items are written here, the complement of the main block's filter.
      if (!this.sheet.ChartItems.ItemAt(index).Enabled())
        continue;
      ChartOptions options = this.sheet.ChartItems.ItemAt(index);
      bool writePart = index == 0 ? this.FirstItemEnabled() : false;
      this.WriteOptions(options, writePart);
    }
    if (this.frameOpen)
    {
      ViewRecord2 viewRecord = new ViewRecord2();
      viewRecord.WriteBounds(0, 0, 0, 0);
      viewRecord.WriteTo(this.writer);
      this.frameOpen = false;
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// Category-axis block in mode 0 for kinds that are not SmartArt. Sub-records go in a fixed
  /// order: flags, cell format, print, style, window, hyperlink, dimension and column records, then
  /// the linked panel for the primary group only, then either a count record or one record per
  /// stored byte array.
  /// </summary>
  internal void WriteRowCells(ChartElementFormat format, FunctionId kind, bool secondary)
  {
    BytePacket2 bytePacket = new BytePacket2(0);
    bytePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    this.WriteFlagRecord(0, format, kind);
    CellFormatRecord2 cellFormatRecord = new CellFormatRecord2(format);
    cellFormatRecord.WriteTo(this.writer);
    this.WritePrintRecord(format);
    this.WriteStyleRecord(format, kind);
    this.WriteWindowRecord(format);
    this.WriteHyperlinkRecords(format);
    this.WriteDimensionRecord(format);
    this.WriteColumnRecord(format);
    if (!secondary)
      this.WriteLinkedRecord(kind);
    // With no Items list, a single count record derived from the format is written. With a list,
    // each entry is cast to byte[] and written as its own record, so an empty list writes none.
    if (format.Items == null)
    {
      BooleanRecordWriter countWriter = new BooleanRecordWriter();
      countWriter.WriteCountRecord(format);
      countWriter.WriteTo(this.writer);
    }
    else
    {
      for (int index = 0; index < format.Items.Count; ++index)
      {
        BooleanRecordWriter itemWriter = new BooleanRecordWriter();
        itemWriter.WriteBytes((byte[]) format.Items[index]);
        itemWriter.WriteTo(this.writer);
      }
    }
    // Closes a group that WriteStyleRecord opened through WriteSelectionRecord inside this block,
    // before the closing 4148.
    if (this.groupOpen)
    {
      ViewRecord2 viewRecord = new ViewRecord2();
      viewRecord.WriteBounds(4, 0, 0, 0);
      viewRecord.WriteTo(this.writer);
      this.groupOpen = false;
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// Axis block whose BytePacket2 mode comes from the caller: 0 for a SmartArt category axis, 1 for
  /// value axes. WriteFormatRecords here may open a frame and a group, and a group still open at
  /// the end is closed before 4148.
  /// </summary>
  private void WriteSeriesBlock(ChartElementFormat format, byte mode, FunctionId kind, bool secondary)
  {
    BytePacket2 bytePacket = new BytePacket2(mode);
    bytePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    DoubleRecordEncoder encoder = new DoubleRecordEncoder();
    encoder.EncodeCellValue(format);
    encoder.WriteTo(this.writer);
    this.WriteFormatRecords(format);
    this.WritePrintRecord(format);
    this.WriteBorderRecord(format, kind);
    this.WriteWindowRecord(format);
    this.WriteHyperlinkRecords(format);
    this.WriteDimensionRecord(format);
    this.WriteColumnRecord(format);
    // The control host record is written only in the primary group and only for form-type kinds.
    if (!secondary && ShapeCollection2.IsFormType(kind))
      this.WriteNameRecord();
    if (this.groupOpen)
    {
      ViewRecord2 viewRecord = new ViewRecord2();
      viewRecord.WriteBounds(4, 0, 0, 0);
      viewRecord.WriteTo(this.writer);
      this.groupOpen = false;
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// Series-axis block in mode 2. Every step tolerates a null format; in that case the
  /// CellFormatRecord is written with no format applied.
  /// </summary>
  private void WriteFormatBlock(ChartElementFormat format, FunctionId kind)
  {
    BytePacket2 bytePacket = new BytePacket2(2);
    bytePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    this.WriteFlagRecord(2, format, kind);
    this.WritePrintRecord(format);
    CellFormatRecord cellFormatRecord = new CellFormatRecord(this.session);
    if (format != null)
      cellFormatRecord.ApplyFormat(format);
    cellFormatRecord.WriteTo(this.writer);
    this.WriteWindowRecord(format);
    this.WriteHyperlinkRecords(format);
    this.WriteDimensionRecord(format);
    this.WriteColumnRecord(format);
    this.writer.Write(4148);
  }

  /// <summary>
  /// Mode 3 block holding only a flag record built without a format, so only the kind-based reset
  /// in WriteFlagRecord can set anything in it.
  /// </summary>
  private void WriteEmptyFormatBlock(FunctionId kind)
  {
    BytePacket2 bytePacket = new BytePacket2(3);
    bytePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    this.WriteFlagRecord(3, null, kind);
    this.writer.Write(4148);
  }

  /// <summary>
  /// Writes the sheet panel as a mode-3 packet followed by its colour format, only for form-type
  /// kinds and only when PeekPanel reports a panel. PeekPanel makes the check and Panel supplies
  /// the value.
  /// </summary>
  internal void WriteLinkedRecord(FunctionId kind)
  {
    if (!ShapeCollection2.IsFormType(kind))
      return;
    if (this.sheet.PeekPanel() == null)
      return;
    ThemedPanel panel = this.sheet.Panel;
    SingleBytePacket singleBytePacket = new SingleBytePacket(3);
    singleBytePacket.WriteTo(this.writer);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.workbook.GetSession(), this.workbook.GetColorTable());
    pixelPacket.WritePixels(panel.GetSurface(), false);
    pixelPacket.WriteTo(this.writer);
    this.WriteColorFormat(panel);
  }

  /// <summary>
  /// Same layout as WriteLinkedRecord but for the sheet's control host, with no kind check here;
  /// WriteSeriesBlock applies the form-type check before calling.
  /// </summary>
  internal void WriteNameRecord()
  {
    if (this.sheet.PeekControlHost() == null)
      return;
    ControlHost host = this.sheet.ControlHost;
    SingleBytePacket singleBytePacket = new SingleBytePacket(3);
    singleBytePacket.WriteTo(this.writer);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.workbook.GetSession(), this.workbook.GetColorTable());
    pixelPacket.WritePixels(host.GetSurface(), false);
    pixelPacket.WriteTo(this.writer);
    this.WriteColorFormat(host);
  }

  /// <summary>
  /// Three outcomes follow. A null format writes nothing. An unfilled format writes a mode-0 packet
  /// and a colour packet with only the Mode5 header. A filled format writes its border pixels under
  /// mode 0 when it has a border, and nothing when it does not.
  /// </summary>
  internal void WriteHyperlinkRecords(ChartElementFormat format)
  {
    if (format == null)
      return;
    if (!format.IsFilled())
    {
      SingleBytePacket emptyPacket = new SingleBytePacket(0);
      emptyPacket.WriteTo(this.writer);
      PixelColorPacket headerPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
      headerPacket.SetMode5Header();
      headerPacket.WriteTo(this.writer);
      return;
    }
    if (format.BorderOrNull() == null)
      return;
    SingleBytePacket singleBytePacket = new SingleBytePacket(0);
    singleBytePacket.WriteTo(this.writer);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
    pixelPacket.WritePixels(format.Border(), true);
    pixelPacket.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes a 16-bit font index, taken from the font when one is given and from index otherwise.
  /// With no runs the index is written alone. With runs, ResolveRangeIndex may pick a single index,
  /// and a result other than -1 is written alone; otherwise the index is followed by the range
  /// record. Example: font null, index 5, runs null writes 5; font null and index -1 writes
  /// nothing.
  /// </summary>
  private void WriteFontIndex(FontInfo2 font, int index, int textLength, ArrayList runs)
  {
    if (font == null && index == -1)
      return;
    if (font != null)
      index = font.Index();
    if (runs == null)
    {
      UInt16Packet indexPacket = new UInt16Packet(index);
      indexPacket.WriteTo(this.writer);
      return;
    }
    IndexRangeRecord rangeRecord = new IndexRangeRecord();
    int resolved = rangeRecord.ResolveRangeIndex(textLength, index, runs);
    if (resolved != -1)
    {
      UInt16Packet resolvedPacket = new UInt16Packet(resolved);
      resolvedPacket.WriteTo(this.writer);
      return;
    }
    UInt16Packet valuePacket = new UInt16Packet(index);
    valuePacket.WriteTo(this.writer);
    rangeRecord.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes an element's text block: a naming packet, then a group with an optional anchor, a font
  /// index, an empty value record, the text, optional row data and a status packet.
  /// </summary>
  internal void WriteCellContent(ChartElementFormat format)
  {
    TextBlock2 textBlock = format.TextFormatOrNull();
    if (textBlock == null)
      return;
    // Text counts as present only when it is non-null and non-empty. A block without text is still
    // written when auto-sized, but with no string record and a text length of 0 for the font
    // index.
    bool hasText = textBlock.GetText() != null && textBlock.GetText() != "";
    if (!hasText && !textBlock.GetAutoSized())
      return;
    ChannelPacket channelPacket = new ChannelPacket(this.session);
    channelPacket.SetNaming(textBlock);
    channelPacket.WriteTo(this.writer);
    this.writer.Write(4147);
    // The anchor is omitted when both the left and top offsets are 0.
    if (textBlock.GetLeftRaw() != 0 || textBlock.GetTopRaw() != 0)
    {
      ShapeAnchorRecord anchor = new ShapeAnchorRecord(false);
      anchor.WriteObjectAnchor(textBlock);
      anchor.WriteTo(this.writer);
    }
    this.WriteFontIndex(textBlock.ResolveDisplay(), textBlock.GetIndex(), hasText ? textBlock.GetText().Length : 0, textBlock.GetCharacterRuns());
    CellValueRecord2 valueRecord = new CellValueRecord2();
    valueRecord.WriteEmpty();
    valueRecord.WriteTo(this.writer);
    if (hasText)
    {
      UnicodeStringRecord stringRecord = new UnicodeStringRecord(this.session, textBlock.GetText());
      stringRecord.WriteTo(this.writer);
    }
    // Editable text blocks carry their own option, surface and colour data, with alpha included.
    if (textBlock.CanEdit())
      this.WriteRowData(textBlock, true);
    StatusPacket3 statusPacket = new StatusPacket3();
    // The status flag follows the format's mode: Kind0 gives 3, Kind1 gives 2 and Kind2 gives 7.
    // Any other mode leaves the packet as constructed.
    switch (format.Kind())
    {
      case RowHeightMode.Kind0:
        statusPacket.SetFlag(3);
        break;
      case RowHeightMode.Kind1:
        statusPacket.SetFlag(2);
        break;
      case RowHeightMode.Kind2:
        statusPacket.SetFlag(7);
        break;
    }
    statusPacket.WriteTo(this.writer);
    this.writer.Write(4148);
  }

  /// <summary>
  /// For kinds 69 to 72 the flags are first reset for the given mode. Status flags from the format
  /// are added only when a format is supplied, so the null format from WriteEmptyFormatBlock yields
  /// only that reset, or a default record for other kinds.
  /// </summary>
  private void WriteFlagRecord(int mode, ChartElementFormat format, FunctionId kind)
  {
    FlagRecord2 flagRecord = new FlagRecord2();
    switch (kind)
    {
      case FunctionId.Kind69:
      case FunctionId.Kind70:
      case FunctionId.Kind71:
      case FunctionId.Kind72:
        flagRecord.ResetFlags(this.session, mode);
        break;
    }
    if (format != null)
      flagRecord.WriteStatusFlags(format);
    flagRecord.WriteTo(this.writer);
  }

  /// <summary>
  /// Decides whether a secondary block is needed. It returns false with one axis group or fewer,
  /// true whenever any chart item is flagged, and otherwise true only when the secondary value axis
  /// is filled. In that last case it also enables the first axis group, so calling it changes sheet
  /// state.
  /// </summary>
  internal bool HasRowsPending()
  {
    if (this.sheet.AxisGroups().Count <= 1)
      return false;
    if (this.sheet.ChartItems.HasAnyFlagged)
      return true;
    if (!this.sheet.SecondaryValueAxis().IsFilled())
      return false;
    this.sheet.AxisGroups().GetAt(0).Enabled(true);
    return true;
  }

  /// <summary>
  /// Writes 4166 and 2, then 2 when HasRowsPending is true and 1 when it is false.
  /// </summary>
  private void WriteHeaderRecord()
  {
    this.writer.WriteInt16(4166);
    this.writer.WriteInt16(2);
    if (this.HasRowsPending())
    {
      this.writer.WriteInt16(2);
      return;
    }
    this.writer.WriteInt16(1);
  }

  /// <summary>
  /// Writes 4161, 18 and the mode (0 for the main block, 1 for the secondary) as 16-bit values,
  /// then the plot frame's left, top, bottom and right.
  /// </summary>
  private void WriteFrameRecord(int mode)
  {
    this.writer.WriteInt16(4161);
    this.writer.WriteInt16(18);
    this.writer.Write((short) mode);
    // When bottom plus right is 0, for example bottom 0 and right 0, the sheet is invalidated. The
    // frame's auto, fixed, refresh and collapsed settings are also cleared before the coordinates
    // are written.
    if (this.sheet.PlotFrame().GetBottom() + this.sheet.PlotFrame().GetRight() == 0)
    {
      this.sheet.Invalidate(false, false);
      this.sheet.PlotFrame().SetIsHorizontalAuto(false);
      this.sheet.PlotFrame().SetIsVerticalAuto(false);
      this.sheet.PlotFrame().SetIsFixedCore(false);
      this.sheet.PlotFrame().SetNeedsRefresh(false);
      this.sheet.PlotFrame().SetIsCollapsed(false);
      // A saved style record is rewritten in place: the position is saved, the writer seeks to the
      // record's stored position, and the record is refreshed from the sheet and written. The
      // position is then restored so the coordinates land after the mode rather than over the
      // style record. Clearing StyleRecord stops the secondary frame record from rewriting it
      // again.
      if (this.sheet.StyleRecord != null)
      {
        long position = this.writer.GetPosition();
        this.writer.SetPosition(this.sheet.StyleRecord.Position);
        this.sheet.StyleRecord.ReadFrom(this.sheet);
        this.sheet.StyleRecord.WriteTo(this.writer);
        this.writer.SetPosition(position);
        this.sheet.StyleRecord = null;
      }
    }
    this.writer.Write(this.sheet.PlotFrame().GetLeft());
    this.writer.Write(this.sheet.PlotFrame().GetTop());
    this.writer.Write(this.sheet.PlotFrame().GetBottom());
    this.writer.Write(this.sheet.PlotFrame().GetRight());
  }

  /// <summary>
  /// Writes the format's line under packet mode 1 only when a line exists and is visible.
  /// LineOrCreate is reached only after LineOrNull has returned a line.
  /// </summary>
  internal void WriteDimensionRecord(ChartElementFormat format)
  {
    if (format == null)
      return;
    if (format.LineOrNull() == null)
      return;
    if (!format.LineOrCreate().IsVisible())
      return;
    SingleBytePacket singleBytePacket = new SingleBytePacket(1);
    singleBytePacket.WriteTo(this.writer);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
    pixelPacket.WritePixels(format.LineOrCreate(), false);
    pixelPacket.WriteTo(this.writer);
  }

  /// <summary>
  /// Same pattern for the second line under packet mode 2.
  /// </summary>
  internal void WriteColumnRecord(ChartElementFormat format)
  {
    if (format == null)
      return;
    if (format.SecondLineOrNull() == null)
      return;
    if (!format.SecondLine().IsVisible())
      return;
    SingleBytePacket singleBytePacket = new SingleBytePacket(2);
    singleBytePacket.WriteTo(this.writer);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
    pixelPacket.WritePixels(format.SecondLine(), false);
    pixelPacket.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes data-label records for an axis format that has linked series. With LinkedSeries() at 0,
  /// nothing is written and no frame or group opens.
  /// </summary>
  internal void WriteFormatRecords(ChartElementFormat format)
  {
    if (format.LinkedSeries() == 0)
      return;
    // The frame and the group each open at most once until their closers run. The frame's third
    // value is 0 for a root owner and 1 otherwise.
    if (!this.frameOpen)
    {
      ConfigPacket frameConfig = new ConfigPacket();
      frameConfig.WriteQuad(0, 0, format.IsRootOwner() ? 0 : 1, 0);
      frameConfig.WriteTo(this.writer);
      this.frameOpen = true;
    }
    if (!this.groupOpen)
    {
      ConfigPacket groupConfig = new ConfigPacket();
      groupConfig.WriteQuad(4, 0, 0, 0);
      groupConfig.WriteTo(this.writer);
      this.groupOpen = true;
    }
    PageSetupRecord pageSetupRecord = new PageSetupRecord();
    pageSetupRecord.SetPageSetup(format.IsEnabled(), format.LinkedSeries());
    pageSetupRecord.WriteTo(this.writer);
    // Without data labels, only the page setup record follows. The label sequence below is
    // bracketed by ScaleRecord 16 and SlotRecord 16.
    ChartLabel label = format.DataLabelsRaw();
    if (label == null)
      return;
    ScaleRecord scaleRecord = new ScaleRecord();
    scaleRecord.SetScale(16);
    scaleRecord.WriteTo(this.writer);
    // One ClientSession is reused throughout: each Send call prepares a record and the WriteTo
    // after it emits that record. SendNotify is the exception, because it receives the writer
    // itself.
    ClientSession clientSession = new ClientSession();
    clientSession.SendChannelCommand(format, label, this.workbook.GetSession());
    clientSession.WriteTo(this.writer);
    clientSession.SendHeartbeat();
    clientSession.WriteTo(this.writer);
    clientSession.SendCommand(label);
    clientSession.WriteTo(this.writer);
    // The route record is emitted only when TrySendRoute reports success.
    if (clientSession.TrySendRoute(label.ResolveDisplay(), label.GetIndex()))
      clientSession.WriteTo(this.writer);
    clientSession.SendRaw(label.tokens);
    clientSession.WriteTo(this.writer);
    if (label.Text() != null && label.Text().Length != 0)
    {
      clientSession.SendText(this.workbook.GetSession(), label.Text());
      clientSession.WriteTo(this.writer);
    }
    // Status, query, subscribe and notify records appear only for a visible label that does not
    // need a refresh. Their sequence ends with a flush that is written, before the keep-alive and
    // final flush that every label gets.
    if (!label.GetNeedsRefresh() && label.IsVisible())
    {
      clientSession.SendStatus(label.GetIsFixedCore(), label);
      clientSession.WriteTo(this.writer);
      clientSession.SendHeartbeat();
      clientSession.WriteTo(this.writer);
      clientSession.SendQuery(label.GetSurface(), this.workbook.GetSession(), this.workbook.GetColorTable());
      clientSession.WriteTo(this.writer);
      clientSession.SendSubscribe(label.GetLayer(), this.workbook.GetSession(), this.workbook.GetColorTable());
      clientSession.WriteTo(this.writer);
      clientSession.SendNotify(label.GetLayer(), this.workbook.GetColorTable(), this.writer);
      clientSession.SendFlush();
      clientSession.WriteTo(this.writer);
    }
    clientSession.SendKeepAlive();
    clientSession.WriteTo(this.writer);
    clientSession.SendFlush();
    clientSession.WriteTo(this.writer);
    SlotRecord slotRecord = new SlotRecord();
    slotRecord.SetSlot(16);
    slotRecord.WriteTo(this.writer);
  }

  /// <summary>
  /// For the listed kinds, a CellFormatRecord is always written, carrying the format only when
  /// IsChanged() is true. Every other kind goes through WriteSelectionRecord, which may open a
  /// group and always applies the format.
  /// </summary>
  internal void WriteStyleRecord(ChartElementFormat format, FunctionId kind)
  {
    switch (kind)
    {
      case FunctionId.Kind12:
      case FunctionId.Kind13:
      case FunctionId.Kind60:
      case FunctionId.Kind61:
      case FunctionId.Kind62:
      case FunctionId.Kind63:
      case FunctionId.Kind64:
      case FunctionId.Kind69:
      case FunctionId.Kind70:
      case FunctionId.Kind71:
      case FunctionId.Kind72:
        CellFormatRecord cellFormatRecord = new CellFormatRecord(this.session);
        if (format.IsChanged())
          cellFormatRecord.ApplyFormat(format);
        cellFormatRecord.WriteTo(this.writer);
        break;
      default:
        this.WriteSelectionRecord(format);
        break;
    }
  }

  /// <summary>
  /// Unlike WriteStyleRecord, this writes nothing at all for an unchanged format; the kind is not
  /// consulted.
  /// </summary>
  internal void WriteBorderRecord(ChartElementFormat format, FunctionId kind)
  {
    if (!format.IsChanged())
      return;
    CellFormatRecord cellFormatRecord = new CellFormatRecord(this.session);
    cellFormatRecord.ApplyFormat(format);
    cellFormatRecord.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes the glow editor's selected font index through WriteFontIndex with no runs, so at most
  /// one 16-bit index. A null format or a missing glow writes nothing.
  /// </summary>
  internal void WriteWindowRecord(ChartElementFormat format)
  {
    if (format == null)
      return;
    if (format.GlowOrNull() == null)
      return;
    this.WriteFontIndex(format.GlowOrNull().GetSelected(), format.GlowOrNull().SelectedIndex(), 0, null);
  }

  /// <summary>
  /// groupOpen is cleared first and set again only when a group opens here. A null glow editor
  /// counts as scale 100. The group opens when the scale is not 100, or when there is exactly one
  /// column and no header: scale 100 with one column and no header opens it, while scale 100 with
  /// two columns does not.
  /// </summary>
  internal void WriteSelectionRecord(ChartElementFormat format)
  {
    CellEditor editor = format.GlowOrNull();
    this.groupOpen = false;
    int scale = editor == null ? 100 : editor.GetScale();
    if (scale != 100 || format.ColumnCount() == 1 && !format.HasHeader())
    {
      this.groupOpen = true;
      // When no frame is open, the same ConfigPacket is written twice: first as the frame opener,
      // then reloaded as the group opener.
      ConfigPacket configPacket = new ConfigPacket();
      if (!this.frameOpen)
      {
        configPacket.WriteQuad(0, 0, format.IsRootOwner() ? 0 : 1, 0);
        configPacket.WriteTo(this.writer);
        this.frameOpen = true;
      }
      configPacket.WriteQuad(4, 0, 0, 0);
      configPacket.WriteTo(this.writer);
      RecordHeaderWriter headerWriter = new RecordHeaderWriter();
      headerWriter.WriteHeader(scale, format.HasHeader());
      headerWriter.WriteTo(this.writer);
    }
    // The format record follows whether or not a group was opened.
    CellFormatRecord cellFormatRecord = new CellFormatRecord(this.session);
    cellFormatRecord.ApplyFormat(format);
    cellFormatRecord.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes data-label display records for two formats together. A format is hidden when it has no
  /// linked series or is disabled. If both are hidden nothing is written; otherwise a
  /// SetPositionCommand carries both indexes, with -1 standing for a hidden one.
  /// </summary>
  internal void WriteDiffRecords(ChartElementFormat first, ChartElementFormat second)
  {
    bool firstHidden = first.LinkedSeries() == 0 || !first.IsEnabled();
    bool secondHidden = second.LinkedSeries() == 0 || !second.IsEnabled();
    if (firstHidden && secondHidden)
      return;
    int firstIndex = -1;
    int secondIndex = -1;
    if (!firstHidden)
    {
      // The index comes from the label itself when it has no resolved display, and from the built
      // display otherwise.
      if (first.DataLabels().ResolveDisplay() == null)
        firstIndex = first.DataLabels().GetIndex();
      else
        firstIndex = first.DataLabels().BuildDisplay().Index();
    }
    if (!secondHidden)
    {
      if (second.DataLabels().ResolveDisplay() == null)
        secondIndex = second.DataLabels().GetIndex();
      else
        secondIndex = second.DataLabels().BuildDisplay().Index();
    }
    // The records below are bracketed by ScaleRecord 17 and SlotRecord 17, the counterpart of 16
    // in WriteFormatRecords.
    SetPositionCommand positionCommand = new SetPositionCommand();
    positionCommand.SetPosition(firstIndex, secondIndex);
    positionCommand.WriteTo(this.writer);
    ScaleRecord scaleRecord = new ScaleRecord();
    scaleRecord.SetScale(17);
    scaleRecord.WriteTo(this.writer);
    ClientSession clientSession = new ClientSession();
    // Routed messages are written only for indexes other than -1. The session request also needs
    // the label enabled, and it casts the display's Tag to LayoutCursor.
    if (firstIndex != -1)
    {
      clientSession.SendRoutedMessage(first.DataLabels().BuildDisplay(), this.workbook.GetSession());
      clientSession.WriteTo(this.writer);
      if (first.DataLabels().GetIsEnabled())
      {
        clientSession.SendSessionRequest((LayoutCursor) first.DataLabels().BuildDisplay().Tag());
        clientSession.WriteTo(this.writer);
      }
    }
    if (secondIndex != -1)
    {
      clientSession.SendRoutedMessage(second.DataLabels().BuildDisplay(), this.workbook.GetSession());
      clientSession.WriteTo(this.writer);
      if (second.DataLabels().GetIsEnabled())
      {
        clientSession.SendSessionRequest((LayoutCursor) second.DataLabels().BuildDisplay().Tag());
        clientSession.WriteTo(this.writer);
      }
    }
    SlotRecord slotRecord = new SlotRecord();
    slotRecord.SetSlot(17);
    slotRecord.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes 4174, 2 and a 16-bit number-format index. A non-empty format code takes precedence and
  /// writes the raw index. Otherwise the plain index is written only when non-zero, so index 0 with
  /// no code writes nothing.
  /// </summary>
  internal void WritePrintRecord(ChartElementFormat format)
  {
    if (format == null)
      return;
    if (format.GlowOrNull() == null)
      return;
    CellEditor editor = format.GlowOrNull();
    if (editor.GetFormatCode() != null && editor.GetFormatCode() != "")
    {
      ushort codeIndex = (ushort) editor.RawFormatIndex();
      this.writer.WriteInt16(4174);
      this.writer.WriteInt16(2);
      this.writer.Write(codeIndex);
      return;
    }
    if (editor.GetFormatIndex() == 0)
      return;
    this.writer.WriteInt16(4174);
    this.writer.WriteInt16(2);
    this.writer.Write((ushort) editor.GetFormatIndex());
  }

  /// <summary>
  /// Callers evaluate this only when index is 0 inside a loop over ChartItems, so item 0 exists.
  /// </summary>
  private bool FirstItemEnabled()
  {
    return this.sheet.ChartItems.ItemAt(0).Enabled();
  }

  /// <summary>
  /// Writes one chart item: a FormatRecord7 with the item's index in its owner and a printable
  /// flag. Then follows a group with a kind-specific record, an optional port packet, the part,
  /// borders, labels and chart details.
  /// </summary>
  private void WriteOptions(ChartOptions options, bool writePart)
  {
    FunctionId kind = options.Kind();
    FormatRecord7 formatRecord = new FormatRecord7();
    formatRecord.WriteValueAt18(options.IndexInOwner());
    if (options.Printable())
      formatRecord.SetFlagAt16();
    formatRecord.WriteTo(this.writer);
    this.writer.Write(4147);
    // Most cases append WriteParameters. The exceptions are HeaderPacket2, the PieFormatRecord of
    // kinds 35, 36, 44 and 47, VariantPacket, ChartOptionsRecord and FormatRecord6.
    switch (kind)
    {
      case FunctionId.Kind0:
      case FunctionId.Kind1:
      case FunctionId.Kind2:
      case FunctionId.Kind3:
      case FunctionId.Kind4:
      case FunctionId.Kind5:
        BorderStyleRecord borderStyleRecord = new BorderStyleRecord();
        borderStyleRecord.WriteBorderStyleFlag(kind);
        borderStyleRecord.WriteTo(this.writer);
        this.WriteParameters();
        break;
      case FunctionId.Kind6:
      case FunctionId.Kind7:
      case FunctionId.Kind8:
      case FunctionId.Kind9:
      case FunctionId.Kind10:
      case FunctionId.Kind11:
      case FunctionId.Kind14:
      case FunctionId.Kind15:
      case FunctionId.Kind16:
      case FunctionId.Kind17:
      case FunctionId.Kind18:
      case FunctionId.Kind19:
      case FunctionId.Kind20:
        // These kinds use the item's own zoom percent, while kinds 21 to 34 and 50 to 56 below use
        // the sheet's default.
        FrameHeader2 frameHeader = new FrameHeader2(this.session, options.Overlap(), options.ZoomPercent());
        frameHeader.ApplyMode(kind, options.Reversed());
        frameHeader.WriteTo(this.writer);
        this.WriteParameters();
        break;
      case FunctionId.Kind12:
      case FunctionId.Kind13:
      case FunctionId.Kind60:
      case FunctionId.Kind61:
      case FunctionId.Kind62:
      case FunctionId.Kind63:
      case FunctionId.Kind64:
        HeaderPacket2 headerPacket = new HeaderPacket2(this.session, options);
        headerPacket.WriteTo(this.writer);
        break;
      case FunctionId.Kind21:
      case FunctionId.Kind22:
      case FunctionId.Kind23:
      case FunctionId.Kind24:
      case FunctionId.Kind25:
      case FunctionId.Kind26:
      case FunctionId.Kind27:
      case FunctionId.Kind28:
      case FunctionId.Kind29:
      case FunctionId.Kind30:
      case FunctionId.Kind31:
      case FunctionId.Kind32:
      case FunctionId.Kind33:
      case FunctionId.Kind34:
      case FunctionId.Kind50:
      case FunctionId.Kind51:
      case FunctionId.Kind52:
      case FunctionId.Kind53:
      case FunctionId.Kind54:
      case FunctionId.Kind55:
      case FunctionId.Kind56:
        FrameHeader2 defaultFrameHeader = new FrameHeader2(this.session, options.Overlap(), this.sheet.DefaultZoomPercent);
        defaultFrameHeader.ApplyMode(kind, options.Reversed());
        defaultFrameHeader.WriteTo(this.writer);
        this.WriteParameters();
        break;
      case FunctionId.Kind35:
      case FunctionId.Kind36:
      case FunctionId.Kind44:
      case FunctionId.Kind47:
        PieFormatRecord paneRecord = new PieFormatRecord(options);
        paneRecord.WriteTo(this.writer);
        break;
      case FunctionId.Kind37:
      case FunctionId.Kind38:
      case FunctionId.Kind39:
      case FunctionId.Kind40:
      case FunctionId.Kind41:
      case FunctionId.Kind42:
      case FunctionId.Kind43:
        ViewOptionsRecord viewOptionsRecord = new ViewOptionsRecord();
        viewOptionsRecord.WriteFlags(options.Kind());
        viewOptionsRecord.WriteTo(this.writer);
        this.WriteParameters();
        break;
      case FunctionId.Kind45:
      case FunctionId.Kind48:
        PieFormatRecord parameterPaneRecord = new PieFormatRecord(options);
        parameterPaneRecord.WriteTo(this.writer);
        this.WriteParameters();
        break;
      case FunctionId.Kind46:
      case FunctionId.Kind49:
        VariantPacket variantPacket = new VariantPacket(options);
        variantPacket.WriteTo(this.writer);
        // Raw data, when present, follows as 4199, a 16-bit length and the bytes.
        if (options.rawData != null)
        {
          this.writer.Write((short) 4199);
          this.writer.Write((short) options.rawData.Length);
          this.writer.Write(options.rawData);
        }
        break;
      case FunctionId.Kind57:
      case FunctionId.Kind58:
        ChartOptionsRecord chartOptionsRecord = new ChartOptionsRecord(options);
        chartOptionsRecord.WriteTo(this.writer);
        break;
      case FunctionId.Kind59:
        FormatRecord6 extendedFormatRecord = new FormatRecord6(options);
        extendedFormatRecord.WriteTo(this.writer);
        break;
      case FunctionId.Kind69:
      case FunctionId.Kind70:
      case FunctionId.Kind71:
      case FunctionId.Kind72:
        StatusPacket4 statusPacket = new StatusPacket4();
        statusPacket.WriteFlags(kind, options);
        statusPacket.WriteTo(this.writer);
        this.WriteParameters();
        break;
      // Any kind without a case throws CriteriaException, so a new FunctionId value needs a case
      // here before it can be written.
      default:
        throw new CriteriaException(StatusCode.Kind0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11));
    }
    // The port packet depends on the sheet's primary value axis having linked series, not on this
    // item.
    if (this.sheet.PrimaryValueAxis().LinkedSeries() != 0)
    {
      PortPacket portPacket = new PortPacket();
      portPacket.SetDefaults();
      portPacket.WriteTo(this.writer);
    }
    // The part is written only when the sheet shows content and the caller chose this item to
    // carry it.
    if (this.sheet.IsContentShown && writePart)
      this.WritePart();
    if (options.Hidden())
      this.WriteBorders(options);
    // Labels go in a fixed order, each guarded by its own option: title (mode 3), secondary (2),
    // tertiary (0), then primary (1). The title also needs a text-based kind.
    if (options.ShowLabels() && ShapeCollection2.IsTextBased(kind))
      this.WriteLabelElement(3, options.TitleLabel());
    if (options.AutoSize())
      this.WriteLabelElement(2, options.SecondaryLabel());
    if (options.Transparent())
      this.WriteLabelElement(0, options.TertiaryLabel());
    if (options.IsEditable())
      this.WriteLabelElement(1, options.PrimaryLabel());
    // Chart details are written only for the listed kinds, after all labels.
    switch (kind)
    {
      case FunctionId.Kind13:
      case FunctionId.Kind21:
      case FunctionId.Kind22:
      case FunctionId.Kind23:
      case FunctionId.Kind24:
      case FunctionId.Kind25:
      case FunctionId.Kind26:
      case FunctionId.Kind27:
      case FunctionId.Kind28:
      case FunctionId.Kind29:
      case FunctionId.Kind30:
      case FunctionId.Kind31:
      case FunctionId.Kind32:
      case FunctionId.Kind33:
      case FunctionId.Kind34:
      case FunctionId.Kind36:
      case FunctionId.Kind37:
      case FunctionId.Kind38:
      case FunctionId.Kind39:
      case FunctionId.Kind47:
      case FunctionId.Kind48:
      case FunctionId.Kind50:
      case FunctionId.Kind51:
      case FunctionId.Kind52:
      case FunctionId.Kind53:
      case FunctionId.Kind54:
      case FunctionId.Kind55:
      case FunctionId.Kind56:
      case FunctionId.Kind57:
      case FunctionId.Kind60:
      case FunctionId.Kind61:
      case FunctionId.Kind62:
      case FunctionId.Kind64:
        this.WriteChartDetails(options);
        break;
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// Writes a label element as a mode byte followed by its pixel colour packet without alpha.
  /// </summary>
  private void WriteLabelElement(byte mode, ElementRecord element)
  {
    SingleBytePacket bytePacket = new SingleBytePacket(mode);
    bytePacket.WriteTo(this.writer);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
    pixelPacket.WritePixels(element, false);
    pixelPacket.WriteTo(this.writer);
  }

  /// <summary>
  /// Tests the sheet's ChartKind rather than the item's kind, so every item that calls this gets
  /// the same decision.
  /// </summary>
  private void WriteParameters()
  {
    if (!ShapeCollection2.IsFormType(this.sheet.ChartKind))
      return;
    ParameterBlock parameterBlock = new ParameterBlock();
    parameterBlock.ApplyFlags(this.sheet);
    parameterBlock.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes two groups, the left border and then the right. Each is prefixed by a ValuePacket with
  /// the item's zoom percent and uses Session.Kind5 instead of the writer's session. A null border
  /// still yields an empty pixel packet and a colour record without a source.
  /// </summary>
  private void WriteBorders(ChartOptions options)
  {
    ValuePacket valuePacket = new ValuePacket(options.ZoomPercent());
    valuePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    WorkbookPartHost border = options.GetLeftBorder();
    PixelColorPacket pixelPacket = new PixelColorPacket(Session.Kind5, this.workbook.GetColorTable());
    // The left border's fill is written only when ExistingFillPart reports one; the right border
    // below writes FillPart whenever the border exists.
    if (border != null && border.ExistingFillPart() != null)
      pixelPacket.WritePixels(border.FillPart, false);
    pixelPacket.WriteTo(this.writer);
    ColorFormatRecord colorRecord = new ColorFormatRecord(Session.Kind5, this.workbook.GetColorTable());
    if (border != null)
      colorRecord.Source = border.FontPart;
    colorRecord.WriteTo(this.writer);
    if (border != null)
      this.WriteColorDetails(border.FontPart, colorRecord.HasChanged);
    this.writer.Write(4148);
    valuePacket = new ValuePacket(options.ZoomPercent());
    valuePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    border = options.GetRightBorder();
    pixelPacket = new PixelColorPacket(Session.Kind5, this.workbook.GetColorTable());
    if (border != null)
      pixelPacket.WritePixels(border.FillPart, false);
    pixelPacket.WriteTo(this.writer);
    colorRecord = new ColorFormatRecord(Session.Kind5, this.workbook.GetColorTable());
    if (border != null)
      colorRecord.Source = border.FontPart;
    colorRecord.WriteTo(this.writer);
    if (border != null)
      this.WriteColorDetails(border.FontPart, colorRecord.HasChanged);
    this.writer.Write(4148);
  }

  /// <summary>
  /// Called only from WriteChartDetails, right after its opening 4147.
  /// </summary>
  private void WriteFunctionFlags(FunctionId kind)
  {
    FlagBlock flagBlock = new FlagBlock();
    flagBlock.SetFlagsByAttribute(kind);
    flagBlock.WriteTo(this.writer);
  }

  /// <summary>
  /// Writes a range record typed by the item's kind, then a group with function flags and, when
  /// details exist, each part that is present. Those parts are presenter pixels, canvas colour,
  /// zoom, options when locked or visible, and layout fill. Without details, the group closes right
  /// after the flags.
  /// </summary>
  private void WriteChartDetails(ChartOptions options)
  {
    CellRangeRecord2 rangeRecord = new CellRangeRecord2();
    rangeRecord.WriteRecordType(options.Kind());
    rangeRecord.WriteTo(this.writer);
    this.writer.Write(4147);
    this.WriteFunctionFlags(options.Kind());
    ViewState2 details = options.Details();
    if (details == null)
    {
      this.writer.Write(4148);
      return;
    }
    if (details.GetPresenter() != null)
    {
      PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
      pixelPacket.WritePixels(details.GetPresenter(), false);
      pixelPacket.WriteTo(this.writer);
    }
    if (details.GetCanvas() != null)
    {
      ColorFormatRecord colorRecord = new ColorFormatRecord(this.session, this.workbook.GetColorTable());
      colorRecord.Source = details.GetCanvas();
      colorRecord.WriteTo(this.writer);
    }
    if (details.GetZoom() != null)
    {
      Flusher flusher = new Flusher();
      flusher.Load(details.GetZoom());
      flusher.WriteTo(this.writer);
    }
    if (details.GetLocked() || details.GetVisible())
    {
      OptionsRecord optionsRecord = new OptionsRecord(details.GetLocked(), false, details.GetVisible());
      optionsRecord.WriteTo(this.writer);
    }
    if (details.GetLayout() != null)
    {
      ColorRecord fillRecord = new ColorRecord(this.workbook.GetSession(), this.workbook.GetColorTable());
      fillRecord.WriteFillColor(details.GetLayout(), 0);
      fillRecord.WriteTo(this.writer);
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// Writes the sheet's part: a state packet, then an outer group. The group holds an optional
  /// scaled anchor, a nested naming group, the view's colours when no refresh is needed, and raw
  /// header and body records inside a frame opened with leading 9.
  /// </summary>
  private void WritePart()
  {
    ViewNode partView = this.sheet.PartView();
    StatePacket statePacket = new StatePacket(this.session);
    if (partView != null)
      statePacket.WriteState(this.sheet.PartView());
    statePacket.SetMode((byte) this.sheet.Part().Mode);
    statePacket.WriteTo(this.writer);
    this.writer.Write(4147);
    int[] offsets = null;
    // The scaled anchor is written unless the view is both auto-sized and fixed. Its offsets feed
    // ComputePartKey; when it is skipped they stay null, and the offset terms drop out of the key.
    if (!this.sheet.PartView().GetIsAutoSized() || !this.sheet.PartView().GetIsFixedCore())
    {
      ShapeAnchorRecord scaledAnchor = new ShapeAnchorRecord(true);
      offsets = scaledAnchor.WriteScaledOffset(this.sheet.Part());
      scaledAnchor.WriteTo(this.writer);
    }
    ChannelPacket channelPacket = new ChannelPacket(this.session);
    // SetNaming returns a layout array whose first five entries are used for the body record
    // below.
    int[] layout = channelPacket.SetNaming(this.sheet.Part());
    channelPacket.WriteTo(this.writer);
    this.writer.Write(4147);
    ShapeAnchorRecord anchor = new ShapeAnchorRecord(false);
    anchor.WriteTo(this.writer);
    this.WriteFontIndex(this.sheet.Part().ResolveDisplay(), this.sheet.Part().GetIndex(), 0, null);
    CellValueRecord2 valueRecord = new CellValueRecord2();
    valueRecord.WriteEmpty();
    valueRecord.WriteTo(this.writer);
    this.writer.Write(4148);
    // Same option, surface and colour sequence as WriteRowData, without alpha.
    if (!this.sheet.PartView().GetNeedsRefresh())
    {
      OptionPacket optionPacket;
      if (partView.GetIsFixedCore())
        optionPacket = new OptionPacket(3);
      else
        optionPacket = new OptionPacket(2);
      optionPacket.ApplyOption(partView);
      optionPacket.WriteTo(this.writer);
      this.writer.Write(4147);
      PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
      pixelPacket.WritePixels(partView.GetSurface(), false);
      pixelPacket.WriteTo(this.writer);
      this.WriteColorFormat(partView.GetLayer());
      this.writer.Write(4148);
    }
    BinaryPart part = this.sheet.Part();
    // Runs only when the part carries raw header or body bytes; without either, no frame-9 records
    // are written.
    if (part.RawHeader != null || part.RawBody != null)
    {
      ConfigPacket configPacket = new ConfigPacket();
      configPacket.WriteQuad(9, 1, 0, 0);
      configPacket.WriteTo(this.writer);
      if (part.RawHeader != null)
      {
        // The key overwrites bytes 12 to 15 of the part's own RawHeader array; Array.Copy throws
        // unless the header is at least 16 bytes long.
        int key = this.ComputePartKey(part, offsets);
        Array.Copy(BitConverter.GetBytes(key), 0, part.RawHeader, 12, 4);
        int headerLength = part.RawHeader.Length;
        // Each record is two fixed leading bytes, then the first two bytes of
        // BitConverter.GetBytes(length), then the raw bytes. A 20-byte header gives a 24-byte
        // buffer.
        byte[] headerRecord = new byte[headerLength + 4];
        headerRecord[0] = 157;
        headerRecord[1] = 8;
        Array.Copy(BitConverter.GetBytes(headerLength), 0, headerRecord, 2, 2);
        Array.Copy(part.RawHeader, 0, headerRecord, 4, headerLength);
        this.writer.Write(headerRecord);
      }
      if (part.RawBody != null)
      {
        Crc32Calculator2 crc = new Crc32Calculator2();
        crc.Update(SheetRecordWriter2.EncodeFontRecord(part.BuildDisplay(), layout[0], layout[1], layout[2], layout[3], layout[4]));
        int bodyLength = part.RawBody.Length;
        byte[] bodyRecord = new byte[bodyLength + 4];
        bodyRecord[0] = 165;
        bodyRecord[1] = 8;
        Array.Copy(BitConverter.GetBytes(bodyLength), 0, bodyRecord, 2, 2);
        Array.Copy(part.RawBody, 0, bodyRecord, 4, bodyLength);
        this.writer.Write(bodyRecord);
      }
      // Closes the frame opened with leading 9.
      ViewRecord2 closingRecord = new ViewRecord2();
      closingRecord.WriteBounds(9, 0, 0, 0);
      closingRecord.WriteTo(this.writer);
    }
    this.writer.Write(4148);
  }

  /// <summary>
  /// XORs together the part's left and top, the two scaled offsets when present, and a 1 for each
  /// of three flags that is false. Each offset is multiplied by the DPI, divided by 72, then
  /// rounded by adding 0.5 and truncating: 10 at 96 DPI gives 13.83, so 13. Example: left 5, top 3,
  /// no offsets, only horizontal auto false gives 5^3 = 6, then 6^1 = 7. Two false flags cancel
  /// out.
  /// </summary>
  private int ComputePartKey(BinaryPart part, int[] offsets)
  {
    int key = part.GetLeftRaw() ^ part.GetTopRaw();
    if (offsets != null)
    {
      key ^= (int) (offsets[0] * this.workbook.GetDpi() / 72f + 0.5);
      key ^= (int) (offsets[1] * this.workbook.GetDpi() / 72f + 0.5);
    }
    key ^= part.GetIsHorizontalAuto() ? 0 : 1;
    key ^= part.GetIsVerticalAuto() ? 0 : 1;
    key ^= part.GetIsFixedCore() ? 0 : 1;
    return key;
  }

  /// <summary>
  /// Writes a view node's option packet (mode 3 when fixed, 2 otherwise), then a group of surface
  /// pixels and the layer's colour format. includeAlpha is false for the plot frame and true for
  /// editable text blocks.
  /// </summary>
  internal void WriteRowData(ViewNode node, bool includeAlpha)
  {
    OptionPacket optionPacket;
    if (node.GetIsFixedCore())
      optionPacket = new OptionPacket(3);
    else
      optionPacket = new OptionPacket(2);
    optionPacket.ApplyOption(node);
    optionPacket.WriteTo(this.writer);
    this.writer.Write(4147);
    PixelColorPacket pixelPacket = new PixelColorPacket(this.session, this.workbook.GetColorTable());
    pixelPacket.WritePixels(node.GetSurface(), includeAlpha);
    pixelPacket.WriteTo(this.writer);
    this.WriteColorFormat(node.GetLayer());
    this.writer.Write(4148);
  }
}
