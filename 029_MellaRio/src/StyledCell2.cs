/// <summary>
/// Holds the formatting state of one styled text cell and writes it onto several kinds of target
/// objects: cell references, view nodes, binary parts, node states, text blocks, chart labels and
/// cell formats. CopyCommonProperties is the shared step: it copies index, colour, bounds, handler
/// and layer data, and most writers call it before adding their own fields. WriteSection and
/// ApplyRuns choose a target CellFormat3 from the sheet using Cursor.Row and Cursor.Column.
/// CollectRuns then passes a row-level format on to the row's per-tab formats through CopyInto.
/// Bits in flags control visibility, text locking and the enabled, read-only, required and editable
/// states.
/// </summary>
internal class StyledCell2 : TextBlock2
{
    /// <summary>
    /// Created on the first read of Border; CopyCommonProperties passes this field directly, so
    /// SetClipBounds receives null if Border was never read.
    /// </summary>
    private IntQuad border;

    /// <summary>
    /// Written to a target format only after the Alignment setter has cleared isAlignmentDefault.
    /// </summary>
    private RecordKind3 alignment;

    /// <summary>
    /// Used only when autoSize is false: a non-empty text is written as the label, and an empty or
    /// null text makes index be written as the position instead.
    /// </summary>
    private string text;

    private int index;

    /// <summary>
    /// Row and Column locate the target format and Kind selects the text format in CopyStyle; a
    /// Column of 65535 means the row's merge region rather than a single tab entry.
    /// </summary>
    private RangeReference2 cursor;

    internal bool isAlignmentDefault = true;

    private System.Drawing.Color backColor;

    private WorkbookContext workbook;

    /// <summary>
    /// Written to targets as their hovered state.
    /// </summary>
    internal bool flagged;

    internal bool autoSize = true;

    /// <summary>
    /// When true, rotation is not copied to any target.
    /// </summary>
    internal bool linked;

    /// <summary>
    /// Bits read by the writers: 16 visible or auto-sized, 64 locked or text suppressed, 4 enabled,
    /// 4096 read-only, 8192 required, and 16384 editable (or locked for WordArt function ids).
    /// </summary>
    internal ushort flags;

    /// <summary>
    /// Only its nullness is tested by most writers; a non-null value turns the display item on.
    /// </summary>
    internal LayoutCursor target;

    /// <summary>
    /// When set, CopyCommonProperties turns horizontal and vertical auto layout off even at a zero
    /// left and top.
    /// </summary>
    internal bool pending;

    /// <summary>
    /// When false, CopyTo ends by making the block's surface invisible and its layer colour None.
    /// </summary>
    internal bool hidden;

    /// <summary>
    /// Copied as the RawHeader of binary parts and as rawData in WriteSection.
    /// </summary>
    internal byte[] leadingBytes;

    /// <summary>
    /// Copied as the RawBody of binary parts.
    /// </summary>
    internal byte[] trailingBytes;

    private bool isExpanded;

    internal StyledCell2(WorkbookContext workbook, SheetContext sheet) : base(sheet)
    {
        this.workbook = workbook;
    }

    internal bool IsExpanded
    {
        get { return isExpanded; }
        set { isExpanded = value; }
    }

    /// <summary>
    /// Lazily creates the quad so readers never receive null.
    /// </summary>
    internal IntQuad Border
    {
        get
        {
            if (border == null)
            {
                border = new IntQuad();
            }
            return border;
        }
    }

    internal System.Drawing.Color BackColor
    {
        get { return backColor; }
        set { backColor = value; }
    }

    /// <summary>
    /// Reading this property creates the reference, so Cursor.Kind and Cursor.Row are safe to read
    /// at any time.
    /// </summary>
    internal RangeReference2 Cursor
    {
        get
        {
            if (cursor == null)
            {
                cursor = new RangeReference2();
            }
            return cursor;
        }
    }

    /// <summary>
    /// Returns the field without creating it, so the result is null until Cursor has been read.
    /// </summary>
    internal RangeReference2 GetCursor()
    {
        return cursor;
    }

    /// <summary>
    /// Index7 and Index8 read and write the same field through separate properties.
    /// </summary>
    internal int Index7
    {
        get { return index; }
    }

    internal int Index8
    {
        set { index = value; }
    }

    internal string Text3
    {
        get { return text; }
    }

    internal string Text4
    {
        set { text = value; }
    }

    /// <summary>
    /// Any assignment marks the alignment as explicit, even one that stores the current value.
    /// </summary>
    internal RecordKind3 Alignment
    {
        get { return alignment; }
        set
        {
            isAlignmentDefault = false;
            alignment = value;
        }
    }

    /// <summary>
    /// Picks a font from the workbook list, using the cell index directly up to 4 and one less
    /// above 4. For example, index 4 gives entry 4, 5 also gives entry 4, and 6 gives entry 5. That
    /// font is then compared with backColor. Callers only reach this when GetIndex() is not -1,
    /// because a -1 index would go out of range.
    /// </summary>
    internal bool HasMatchingColor()
    {
        System.Collections.ArrayList fonts;
        fonts = workbook.rht();
        FontInfo2 font;
        font = (FontInfo2) fonts[((GetIndex() <= 4) ? (GetIndex()) : (GetIndex() - 1))];
        return SpreadsheetRecordReader.MatchesCellFormat(font, backColor);
    }

    /// <summary>
    /// Position, enabled state and colour are written only for a real index; the colour is written
    /// only when the font does not already match. The filter handler is always copied.
    /// </summary>
    internal void WriteTo(CellRef cellRef)
    {
        if (GetIndex() != -1)
        {
            cellRef.Position = GetIndex();
            cellRef.ApplyEnabled(!(target == null));
            if (!HasMatchingColor())
            {
                cellRef.BuildBuffer().SetColor(backColor);
            }
        }
        cellRef.Filter = GetHandler();
    }

    /// <summary>
    /// Shared writer used by most of the other methods. skipBounds suppresses the position fields,
    /// and keepAutoLayout preserves the auto-layout flags copied from this cell.
    /// </summary>
    internal void CopyCommonProperties(ViewNode node, bool skipBounds, bool keepAutoLayout)
    {
        node.SetClipBounds(border);
        if (GetIndex() != -1)
        {
            node.SetIndex(GetIndex());
            node.SetDisplayItem(!(target == null), target);
            if (!HasMatchingColor())
            {
                node.BuildDisplay().SetColor(backColor);
            }
        }
        // With an Absolute style sheet, bounds are copied only when left and top are both above
        // -2000. For example, left -2500 skips them, while left 10 with top 0 copies them.
        if (!skipBounds && (node.GetStyleSheet() != ErrorCode3.Absolute || (GetLeftRaw() > -2000 && GetTopRaw() > -2000)))
        {
            node.SetLeftRaw(GetLeftRaw());
            node.SetTopRaw(GetTopRaw());
            node.SetBottomRaw(GetBottomRaw());
            node.SetRightRaw(GetRightRaw());
            node.SetIsHorizontalAuto(GetIsHorizontalAuto());
            node.SetIsVerticalAuto(GetIsVerticalAuto());
            node.SetIsFixedCore(GetIsFixedCore());
            // Moving the cell from the origin, or a pending layout, forces both auto-layout flags
            // off. For example, left 0 and top 5 turns them off unless keepAutoLayout is set.
            if (!keepAutoLayout && (pending || GetLeftRaw() != 0 || GetTopRaw() != 0))
            {
                node.SetIsHorizontalAuto(false);
                node.SetIsVerticalAuto(false);
            }
        }
        node.SetHandler(GetHandler());
        // Layer, surface and hidden state are copied only when no refresh is pending, so a stale
        // cell does not overwrite the node's current appearance.
        if (!GetNeedsRefresh())
        {
            node.GetLayer().mxf(GetLayer());
            node.GetSurface().aoko(GetSurface());
            node.SetIsHidden(GetIsHidden());
            node.SetNeedsRefresh(GetNeedsRefresh());
        }
    }

    /// <summary>
    /// Keeps the copied auto-layout flags, and overwrites the raw header and body only when this
    /// cell has bytes for them.
    /// </summary>
    internal void CopyBinaryData(BinaryPart part, bool skipBounds)
    {
        CopyCommonProperties(part, skipBounds, true);
        if (trailingBytes != null)
        {
            part.RawBody = trailingBytes;
        }
        if (leadingBytes != null)
        {
            part.RawHeader = leadingBytes;
        }
    }

    /// <summary>
    /// Same index and colour rules as WriteTo, but the sorter and data are copied only when no
    /// refresh is pending.
    /// </summary>
    internal void WriteItems(NodeState node)
    {
        if (GetIndex() != -1)
        {
            node.SelectedIndex(GetIndex());
            node.SetExpanded(!(target == null));
            if (!HasMatchingColor())
            {
                node.CurrentItem().SetColor(backColor);
            }
        }
        if (!GetNeedsRefresh())
        {
            node.GetSorter().aoko(GetSurface());
            node.SetData(GetHandler());
        }
    }

    /// <summary>
    /// First puts the surface and layer in their automatic, visible defaults. It then copies the
    /// common properties and the text settings, and the hidden flag may override those defaults at
    /// the end.
    /// </summary>
    internal void CopyTo(TextBlock2 block)
    {
        block.Payload = Payload;
        block.GetSurface().SetVisible(true);
        block.GetSurface().SetAutomatic(true);
        block.GetLayer().ColorType(ColorKind.Automatic);
        CopyCommonProperties(block, false, false);
        block.SetClipBounds(border);
        block.SetIsFixedCore(true);
        // Bit 64 clears the block's text instead of copying it. For example, flags 80 (64 plus 16)
        // leaves the text null and does not apply the auto-size bit.
        if ((flags & 64) == 0)
        {
            block.AssignText(GetText());
            block.SetTextLocked(false);
            block.SetAutoSized(!((flags & 16) == 0));
        }
        else
        {
            block.AssignText(null);
        }
        block.SetAppearance(GetAppearance());
        block.SetLeadingStyle(GetLeadingStyle());
        block.SetTrailingStyle(GetTrailingStyle());
        if (!linked)
        {
            block.SetRotation(GetRotation());
        }
        if (GetCharacterRuns() != null)
        {
            block.SetCharacterRuns(GetCharacterRuns());
        }
        if (!hidden)
        {
            block.GetSurface().SetVisible(false);
            block.GetLayer().ColorType(ColorKind.None);
        }
    }

    /// <summary>
    /// Writes the label's text and styles; bit 64 disables the element format, and rotation is
    /// skipped for linked cells.
    /// </summary>
    internal void WriteParagraph(ChartElementFormat format, ChartLabel label, System.Collections.ArrayList runs)
    {
        CopyCommonProperties(label, false, false);
        label.Text(GetText());
        if ((flags & 64) != 0)
        {
            format.IsEnabledRaw(false);
        }
        label.tokens = Payload;
        label.Format(GetAppearance());
        label.LabelPosition(GetLeadingStyle());
        label.LegendPosition(GetTrailingStyle());
        if (!linked)
        {
            label.Rotation2 = GetRotation();
        }
    }

    /// <summary>
    /// Cursor.Kind picks the sheet's text format. With useAlternate only kinds 2 and 3 have a
    /// target, and without it kinds 2, 3 and 7 do. Any other kind writes nothing.
    /// </summary>
    internal void CopyStyle(SheetContext sheet, bool useAlternate)
    {
        if (useAlternate)
        {
            switch (Cursor.Kind)
            {
                case 2:
                    CopyTo(sheet.pup().TextFormat());
                    break;
                case 3:
                    CopyTo(sheet.puq().TextFormat());
                    break;
            }
        }
        else
        {
            switch (Cursor.Kind)
            {
                case 2:
                    CopyTo(sheet.puo().TextFormat());
                    break;
                case 3:
                    CopyTo(sheet.pun().TextFormat());
                    break;
                case 7:
                    CopyTo(sheet.pur().TextFormat());
                    break;
            }
        }
    }

    /// <summary>
    /// Visits every row whose entry has no merge region yet. It points the cursor at that row with
    /// column 65535 and writes into the entry's merge region. Row -1 and null ranges keep WriteSpan
    /// from running CollectRuns. The cursor is left on the last row handled.
    /// </summary>
    internal void ApplyRuns(SheetContext sheet)
    {
        for (int rowIndex = 0; rowIndex < sheet.puh().Count; rowIndex++)
        {
            CellEntry entry = sheet.puh().aicp(rowIndex);
            if (entry.PeekMergeRegion() == null)
            {
                Cursor.Row = (ushort) rowIndex;
                Cursor.Column = 65535;
                WriteSpan(entry.MergeRegion(), -1, null);
            }
        }
    }

    /// <summary>
    /// Resolves the target format from rows[Cursor.Row], returning without writing when the row is
    /// out of range. For shapes, functionId keeps the sheet's value, so the date and time alignment
    /// rule below never fires for them.
    /// </summary>
    internal void WriteSection(SheetContext sheet, System.Collections.ArrayList rows, System.Collections.ArrayList ranges)
    {
        FunctionId functionId = sheet.puf();
        bool isCell = false;
        CellFormat3 format = null;
        int row = -1;
        if (Cursor.Row >= rows.Count)
        {
            return;
        }
        BufferState state = (BufferState) rows[Cursor.Row];
        // A state with flags 0 is a cell entry and flags 1 is a shape; any other flag value is
        // skipped. A null state is skipped as well.
        if (state == null)
        {
            return;
        }
        if (state != null)
        {
            if (state.Flags == 0)
            {
                CellEntry entry = (CellEntry) state.Payload;
                functionId = entry.ValueKind();
                isCell = true;
                // A specific column targets that tab's adapter. Column 65535 targets the whole
                // row's merge region and records the row, so CollectRuns later spreads the result
                // to the tabs.
                if (Cursor.Column != 65535)
                {
                    TabState tab = entry.TextRun().LookupEntry(Cursor.Column);
                    format = tab.Adapter();
                }
                else
                {
                    row = Cursor.Row;
                    format = entry.MergeRegion();
                }
            }
            else if (state.Flags == 1)
            {
                SpreadsheetShape shape = (SpreadsheetShape) state.Payload;
                format = shape.EnsureShapeData();
            }
            else
            {
                return;
            }
        }
        // Assigned even when leadingBytes is null, which clears any earlier raw data.
        format.rawData = leadingBytes;
        CopyCommonProperties(format, false, false);
        format.Text2(Text);
        format.payloadData = Payload;
        format.Visible(!((flags & 16) == 0));
        format.Locked(!((flags & 64) == 0));
        format.Children(GetCharacterRuns());
        format.Style(GetAppearance());
        format.Alignment(GetLeadingStyle());
        format.VerticalAlignment(GetTrailingStyle());
        if (!linked)
        {
            format.SetIndexChecked(GetRotation());
        }
        if (!isAlignmentDefault)
        {
            bool kindReset = false;
            // A Text alignment on a cell holding a date, time, date-time or duration value is
            // written as None instead. Any other alignment, or any other value kind, is written as
            // set.
            if (isCell && alignment == RecordKind3.Text)
            {
                switch (functionId)
                {
                    case FunctionId.Date:
                    case FunctionId.Time:
                    case FunctionId.DateTime:
                    case FunctionId.Duration:
                        format.SetKindInternal(RecordKind3.None);
                        kindReset = true;
                        break;
                }
            }
            if (!kindReset)
            {
                format.SetKindInternal(alignment);
            }
        }
        // The label-or-position choice follows the same rule as the text field: non-empty text
        // wins, otherwise index.
        format.AutoSize(autoSize);
        if (!autoSize)
        {
            if (!string.IsNullOrEmpty(text))
            {
                format.Label(text);
            }
            else
            {
                format.Position(index);
            }
        }
        format.SetHoveredRaw(flagged);
        // For a relative cursor, a nonzero Scope supplies all five states from bits 1, 2, 4, 8 and
        // 16. For example, scope 5 sets Locked and Enabled and clears the other three. A zero
        // scope falls back to the flags bits.
        if (Cursor.IsRelative)
        {
            byte scope = Cursor.Scope;
            if (scope != 0)
            {
                format.ApplyFlag(ShadowType.Locked, !((scope & 1) == 0));
                format.ApplyFlag(ShadowType.Editable, !((scope & 2) == 0));
                format.ApplyFlag(ShadowType.Enabled, !((scope & 4) == 0));
                format.ApplyFlag(ShadowType.ReadOnly, !((scope & 8) == 0));
                format.ApplyFlag(ShadowType.Required, !((scope & 16) == 0));
            }
            else
            {
                format.ApplyFlag(ShadowType.Enabled, !((flags & 4) == 0));
                format.ApplyFlag(ShadowType.ReadOnly, !((flags & 4096) == 0));
                format.ApplyFlag(ShadowType.Required, !((flags & 8192) == 0));
                format.ApplyFlag(ShadowType.Editable, !((flags & 16384) == 0));
            }
            // The first character of Name picks the separator border; other characters leave the
            // border unchanged. An empty Name would throw at the index.
            if (Cursor.Name != null)
            {
                switch (Cursor.Name[0])
                {
                    case ' ':
                        format.Border(HorizontalAlignment2.Space);
                        break;
                    case ',':
                        format.Border(HorizontalAlignment2.Comma);
                        break;
                    case '.':
                        format.Border(HorizontalAlignment2.Period);
                        break;
                    case ';':
                        format.Border(HorizontalAlignment2.Semicolon);
                        break;
                    case '\n':
                        format.Border(HorizontalAlignment2.NewLine);
                        break;
                }
            }
        }
        else if (!format.isExplicit)
        {
            // Non-explicit formats take the four states straight from the flags bits.
            format.ApplyFlag(ShadowType.Enabled, !((flags & 4) == 0));
            format.ApplyFlag(ShadowType.ReadOnly, !((flags & 4096) == 0));
            format.ApplyFlag(ShadowType.Required, !((flags & 8192) == 0));
            format.ApplyFlag(ShadowType.Editable, !((flags & 16384) == 0));
        }
        else
        {
            format.ApplyFlag(ShadowType.Enabled, !((flags & 4) == 0));
            format.ApplyFlag(ShadowType.ReadOnly, !((flags & 4096) == 0));
            format.ApplyFlag(ShadowType.Required, !((flags & 8192) == 0));
            // For WordArt function ids, bit 16384 sets Locked instead of Editable, and Editable is
            // forced false.
            if (!ShapeCollection2.IsWordArt(functionId))
            {
                format.ApplyFlag(ShadowType.Editable, !((flags & 16384) == 0));
            }
            else
            {
                format.ApplyFlag(ShadowType.Locked, !((flags & 16384) == 0));
                format.ApplyFlag(ShadowType.Editable, false);
            }
        }
        // Only the merge-region target spreads its settings to the row's tab formats.
        if (row != -1)
        {
            CollectRuns(format, row, ranges);
        }
    }

    /// <summary>
    /// Simpler variant of WriteSection for a known format. It writes no payload, raw data, locked
    /// bit or character runs. A relative cursor applies all five scope bits even when Scope is
    /// zero, and flag bits reach only explicit formats.
    /// </summary>
    internal void WriteSpan(CellFormat3 format, int row, System.Collections.ArrayList ranges)
    {
        CopyCommonProperties(format, false, false);
        format.Text2(GetText());
        format.Visible(!((flags & 16) == 0));
        format.Style(GetAppearance());
        format.Alignment(GetLeadingStyle());
        format.VerticalAlignment(GetTrailingStyle());
        if (!linked)
        {
            format.SetIndexChecked(GetRotation());
        }
        if (!isAlignmentDefault)
        {
            format.SetKindInternal(alignment);
        }
        format.AutoSize(autoSize);
        if (!autoSize)
        {
            if (!string.IsNullOrEmpty(text))
            {
                format.Label2(text);
            }
            else
            {
                format.Position(index);
            }
        }
        format.SetHovered(flagged);
        if (Cursor.IsRelative)
        {
            byte scope = Cursor.Scope;
            format.SetTransparent(!((scope & 1) == 0));
            format.Editable(!((scope & 2) == 0));
            format.Enabled2(!((scope & 4) == 0));
            format.ReadOnly2(!((scope & 8) == 0));
            format.SetRequired(!((scope & 16) == 0));
            if (Cursor.Name != null)
            {
                switch (Cursor.Name[0])
                {
                    case ' ':
                        format.Border(HorizontalAlignment2.Space);
                        break;
                    case ',':
                        format.Border(HorizontalAlignment2.Comma);
                        break;
                    case '.':
                        format.Border(HorizontalAlignment2.Period);
                        break;
                    case ';':
                        format.Border(HorizontalAlignment2.Semicolon);
                        break;
                    case '\n':
                        format.Border(HorizontalAlignment2.NewLine);
                        break;
                }
            }
        }
        else if (format.isExplicit)
        {
            format.Enabled2(!((flags & 4) == 0));
            format.ReadOnly2(!((flags & 4096) == 0));
            format.SetRequired(!((flags & 8192) == 0));
            format.Editable(!((flags & 16384) == 0));
        }
        if (row != -1)
        {
            CollectRuns(format, row, ranges);
        }
    }

    /// <summary>
    /// Copies a row format into each tab's current adapter, skipping tabs with no adapter. Also
    /// skipped are tabs whose Version matches a column named for this row in ranges. The format's
    /// owner must be a CellEntry, and nothing happens when the entry has no text run yet.
    /// </summary>
    internal void CollectRuns(CellFormat3 format, int row, System.Collections.ArrayList ranges)
    {
        CellEntry entry = (CellEntry) format.Owner3();
        if (entry.PeekTextRun() == null)
        {
            return;
        }
        System.Collections.ArrayList excludedColumns = new System.Collections.ArrayList();
        if (ranges != null)
        {
            // Only ranges on this row with a specific column exclude anything. For example,
            // entries (row 3, column 2) and (row 3, column 65535) exclude only column 2 when row
            // is 3.
            for (int rangeIndex = ranges.Count - 1; rangeIndex >= 0; rangeIndex--)
            {
                RangeReference2 range = (RangeReference2) ranges[rangeIndex];
                if (range.Row == row && range.Column != 65535)
                {
                    excludedColumns.Add(range.Column);
                }
            }
        }
        if (excludedColumns.Count != 0)
        {
            for (int tabIndex = 0; tabIndex < entry.TextRun().Count; tabIndex++)
            {
                TabState tab = entry.TextRun().GetAt(tabIndex);
                CellFormat3 adapter = tab.CurrentAdapter();
                if (adapter == null)
                {
                    continue;
                }
                bool include = true;
                foreach (ushort column in excludedColumns)
                {
                    if (column == tab.Version)
                    {
                        include = false;
                        break;
                    }
                }
                if (include)
                {
                    CopyInto(format, adapter);
                }
            }
        }
        else
        {
            for (int tabIndex = 0; tabIndex < entry.TextRun().Count; tabIndex++)
            {
                CellFormat3 adapter = entry.TextRun().GetAt(tabIndex).CurrentAdapter();
                if (adapter != null)
                {
                    CopyInto(format, adapter);
                }
            }
        }
    }

    /// <summary>
    /// Copies display, handler, refresh, layer, surface, index and layout settings from the row
    /// format to a tab format. The root node is copied only when present, and text or position
    /// follows the same auto-size rule as the writers.
    /// </summary>
    internal void CopyInto(CellFormat3 source, CellFormat3 destination)
    {
        destination.SetDisplayItem(source.GetIsEnabled(), null);
        destination.SetHandlerRaw(source.Host2());
        destination.SetNeedsRefresh(source.GetNeedsRefresh());
        destination.GetSurface().aoko(source.GetSurface());
        destination.GetLayer().mxf(source.GetLayer());
        destination.SetIndex(source.GetIndex());
        if (source.RootNode() != null)
        {
            destination.BuildDisplay().CopyFrom(source.RootNode());
        }
        destination.AutoSize2(source.AutoSize());
        if (!source.AutoSize())
        {
            if (!string.IsNullOrEmpty(source.get_Text()))
            {
                destination.Label(source.get_Text());
            }
            else
            {
                destination.Position(source.Position());
            }
        }
        destination.SetIndexChecked(source.Index2());
        destination.Alignment(source.Alignment());
        destination.VerticalAlignment(source.VerticalAlignment());
        destination.Style(source.Style());
        // Explicit sources can only turn the enabled, read-only and editable states on; a false
        // source value leaves the destination's existing state unchanged.
        if (source.isExplicit)
        {
            if (source.EnabledEffective())
            {
                destination.Enabled2(true);
            }
            if (source.ReadOnlyEffective())
            {
                destination.ReadOnly2(true);
            }
            if (source.IsLockedResolved())
            {
                destination.Editable(true);
            }
        }
    }
}
