internal partial class Cell
{
    /// <summary>
    /// Applies a whole format to this cell by registering it and storing the returned value in
    /// CompareResult. When the workbook option to sync neighbour borders is on and the format
    /// carries borders, it also pushes each changed outer edge onto the adjoining cell's facing
    /// edge. For example, a new left edge becomes the right edge of the cell one column to the
    /// left. The neighbour then re-registers its own format through CompareKey.
    /// </summary>
    public virtual void Seek(CellFormat7 format)
    {
        CellFormat7 current;
        WorkbookContext workbook;
        Cell neighbour;
        CellFormat7 neighbourFormat;
        BorderFormat border;
        // A null format is not registered; CompareResult becomes -1 and no neighbour is touched.
        if (format == null)
        {
            CompareResult = -1;
            return;
        }

        // The cell's format is taken before registration, so the edge comparisons below measure
        // the incoming edges against what the cell had before this call.
        current = CreateCellRange();
        workbook = context.Context();
        // A format with no workbook is attached to this cell's workbook before Register sees it.
        if (format.Workbook() == null)
        {
            format.Workbook(workbook);
        }

        // Registration happens before the option and flag checks, so the cell's own result is set
        // even when no neighbour syncing follows.
        CompareResult = workbook.Formats().Register(format);
        // With the sync option off, nothing beyond this cell's own registration happens.
        if (!workbook.Workbook().Options().SyncNeighbourBorders())
        {
            return;
        }

        // Without the Borders flag, the four per-edge blocks below are skipped entirely.
        if (!format.HasFlag(RecordKind4.Borders))
        {
            return;
        }

        // An edge propagates only if its flag is set, it differs from the cell's current edge, and
        // a neighbour exists on that side. At column 0 there is no left neighbour, so this block
        // is skipped.
        if (columnIndex > 0 && format.HasFlag(RecordKind4.LeftBorder) && !format.Borders().Edge(BorderEdge.Left).SameAs(current.Borders().Edge(BorderEdge.Left)))
        {
            // GetCellOrCreate may return a new cell. It can still be null or fail IsValidState,
            // and either case skips the update for that side.
            neighbour = context.GetCellOrCreate(rowIndex, columnIndex - 1);
            if (neighbour != null && neighbour.IsValidState())
            {
                neighbourFormat = neighbour.CreateCellRange();
                border = format.Borders().Edge(BorderEdge.Left);
                // The style is always copied, including ImageLayer.None, so removing an edge here
                // also clears the neighbour's facing edge.
                neighbourFormat.Borders().Edge(BorderEdge.Right).Style(border.Style());
                // Line data is copied only for a visible style; a None style leaves the
                // neighbour's existing line data in place.
                if (border.Style() != ImageLayer.None)
                {
                    neighbourFormat.Borders().Edge(BorderEdge.Right).line.CopyFrom(border.line);
                }

                // CompareKey sets the neighbour's CompareResult, not this cell's, and does not
                // sync further neighbours, so the update stops one cell away.
                neighbour.CompareKey(neighbourFormat);
            }
        }

        // The same pattern for the top edge, which becomes the bottom edge of the cell one row up.
        // Row 0 has no upper neighbour.
        if (rowIndex > 0 && format.HasFlag(RecordKind4.TopBorder) && !format.Borders().Edge(BorderEdge.Top).SameAs(current.Borders().Edge(BorderEdge.Top)))
        {
            neighbour = context.GetCellOrCreate(rowIndex - 1, columnIndex);
            if (neighbour != null && neighbour.IsValidState())
            {
                neighbourFormat = neighbour.CreateCellRange();
                border = format.Borders().Edge(BorderEdge.Top);
                neighbourFormat.Borders().Edge(BorderEdge.Bottom).Style(border.Style());
                if (border.Style() != ImageLayer.None)
                {
                    neighbourFormat.Borders().Edge(BorderEdge.Bottom).line.CopyFrom(border.line);
                }

                neighbour.CompareKey(neighbourFormat);
            }
        }

        // For the right edge, 16383 is the highest column index this code steps into, so a cell in
        // that column never looks for a right neighbour.
        if (columnIndex < 16383 && format.HasFlag(RecordKind4.RightBorder) && !format.Borders().Edge(BorderEdge.Right).SameAs(current.Borders().Edge(BorderEdge.Right)))
        {
            neighbour = context.GetCellOrCreate(rowIndex, columnIndex + 1);
            if (neighbour != null && neighbour.IsValidState())
            {
                neighbourFormat = neighbour.CreateCellRange();
                border = format.Borders().Edge(BorderEdge.Right);
                neighbourFormat.Borders().Edge(BorderEdge.Left).Style(border.Style());
                if (border.Style() != ImageLayer.None)
                {
                    neighbourFormat.Borders().Edge(BorderEdge.Left).line.CopyFrom(border.line);
                }

                neighbour.CompareKey(neighbourFormat);
            }
        }

        // For the bottom edge, 1048575 is the highest row index this code steps into, so a cell in
        // that row never looks for a lower neighbour.
        if (rowIndex < 1048575 && format.HasFlag(RecordKind4.BottomBorder) && !format.Borders().Edge(BorderEdge.Bottom).SameAs(current.Borders().Edge(BorderEdge.Bottom)))
        {
            neighbour = context.GetCellOrCreate(rowIndex + 1, columnIndex);
            if (neighbour != null && neighbour.IsValidState())
            {
                neighbourFormat = neighbour.CreateCellRange();
                border = format.Borders().Edge(BorderEdge.Bottom);
                neighbourFormat.Borders().Edge(BorderEdge.Top).Style(border.Style());
                if (border.Style() != ImageLayer.None)
                {
                    neighbourFormat.Borders().Edge(BorderEdge.Top).line.CopyFrom(border.line);
                }

                neighbour.CompareKey(neighbourFormat);
            }
        }
    }

    /// <summary>
    /// Registers a format and stores the result without any neighbour syncing. Seek and
    /// SeekWithFlag use it to update adjoining cells, which keeps the updates from recursing.
    /// </summary>
    internal void CompareKey(CellFormat7 format)
    {
        // A null format gives -1 here as it does in Seek.
        if (format == null)
        {
            CompareResult = -1;
        }
        else
        {
            // A format without a workbook is attached to this cell's workbook, so Register always
            // receives a format with one.
            if (format.Workbook() == null)
            {
                format.Workbook(context.Context());
            }

            // The registered value overwrites CompareResult unconditionally.
            CompareResult = context.Context().Formats().Register(format);
        }
    }

    /// <summary>
    /// With merge false, this behaves exactly as Seek. With merge true, it builds a new format
    /// containing only the parts the incoming format flags, registers that, and syncs changed
    /// borders to neighbours.
    /// </summary>
    public virtual void SeekWithFlag(CellFormat7 format, bool merge)
    {
        WorkbookContext workbook;
        CellFormat7 combined;
        bool syncNeighbours;
        Cell neighbour;
        CellFormat7 neighbourFormat;
        BorderFormat border;
        // Delegating here means a null format still yields -1 in the non-merge path.
        if (!merge)
        {
            Seek(format);
            return;
        }

        // In merge mode a null format returns early and leaves CompareResult unchanged, unlike
        // Seek and CompareKey, which set -1.
        if (format == null)
        {
            return;
        }

        workbook = context.Context();
        if (format.Workbook() == null)
        {
            format.Workbook(workbook);
        }

        // The combined format starts fresh rather than from the cell's current format. The border
        // comparisons below therefore test against this new object, not against the cell's
        // existing edges.
        combined = new CellFormat7(workbook);
        // AttachTo receives ComputeIndex() for this cell before any field is copied.
        combined.AttachTo(workbook, ComputeIndex());
        // Each group is copied only when its group predicate on format is true, and within a group
        // only the fields whose RecordKind4 flag is set. Unflagged fields keep whatever the new
        // CellFormat7 starts with.
        if (format.HasLeftBorder())
        {
            if (format.HasFlag(RecordKind4.VerticalAlignment))
            {
                combined.VerticalAlignment(format.VerticalAlignment());
            }

            if (format.HasFlag(RecordKind4.HorizontalAlignment))
            {
                combined.Alignment(format.Alignment());
            }

            if (format.HasFlag(RecordKind4.Indent))
            {
                combined.Indent(format.Indent());
            }

            if (format.HasFlag(RecordKind4.ShrinkToFit))
            {
                combined.IsShrunk(format.IsShrunk());
            }

            if (format.HasFlag(RecordKind4.Underlined))
            {
                combined.IsUnderlined(format.IsUnderlined());
            }

            if (format.HasFlag(RecordKind4.Rotation))
            {
                combined.Rotation(format.Rotation());
            }

            if (format.HasFlag(RecordKind4.Strikethrough))
            {
                combined.IsStrikethrough(format.IsStrikethrough());
            }
        }

        // This group copies font-related values through Rules() one field at a time under the
        // HasBottomBorder predicate.
        if (format.HasBottomBorder())
        {
            if (format.HasFlag(RecordKind4.FontSize))
            {
                combined.Rules().Size(format.Rules().Size());
            }

            // The FontColor flag is set on combined explicitly, next to the raw copy of
            // formatData.
            if (format.HasFlag(RecordKind4.FontColor))
            {
                combined.SetFlag(RecordKind4.FontColor);
                combined.Rules().formatData.CopyFrom(format.Rules().formatData);
            }

            if (format.HasFlag(RecordKind4.FontWeight))
            {
                combined.Rules().Weight = format.Rules().Weight;
            }

            if (format.HasFlag(RecordKind4.FontFamily))
            {
                combined.Rules().FontFamily = format.Rules().FontFamily;
            }

            if (format.HasFlag(RecordKind4.FontStrikeout))
            {
                combined.Rules().SetIsStrikeout(format.Rules().IsStrikeout());
            }

            // Both LineMode and RawScriptOffset travel under the single FontScript flag.
            if (format.HasFlag(RecordKind4.FontScript))
            {
                combined.Rules().LineMode = format.Rules().LineMode;
                combined.Rules().RawScriptOffset = format.Rules().RawScriptOffset;
            }

            if (format.HasFlag(RecordKind4.FontName))
            {
                combined.Rules().SetName(format.Rules().FontName());
            }

            if (format.HasFlag(RecordKind4.FontCharset))
            {
                combined.Rules().CharSet = format.Rules().CharSet;
            }

            if (format.HasFlag(RecordKind4.FontUnderline))
            {
                combined.Rules().SetUnderlineKind(format.Rules().UnderlineKind());
            }

            if (format.HasFlag(RecordKind4.FontItalic))
            {
                combined.Rules().SetIsItalic(format.Rules().IsItalic());
            }
        }

        // The border group both writes the edges into combined and, when the option allows, pushes
        // them to neighbours. In merge mode, neighbour syncing happens only inside this block.
        if (format.HasRightBorder())
        {
            // The option is read once and reused by every edge below.
            syncNeighbours = workbook.Workbook().Options().SyncNeighbourBorders();
            // Edges are handled in the order top, bottom, left, right. Each is copied only if
            // flagged and different from combined's current edge.
            if (format.HasFlag(RecordKind4.TopBorder) && !format.Borders().Edge(BorderEdge.Top).SameAs(combined.Borders().Edge(BorderEdge.Top)))
            {
                // Unlike the neighbour update, combined always gets the line data as well as the
                // style, even when the style is None.
                combined.Borders().Edge(BorderEdge.Top).Style(format.Borders().Edge(BorderEdge.Top).Style());
                combined.Borders().Edge(BorderEdge.Top).line.CopyFrom(format.Borders().Edge(BorderEdge.Top).line);
                // The same index guards as in Seek apply: row 0 has no upper neighbour, and the
                // neighbour receives the edge on its opposite side.
                if (rowIndex > 0 && syncNeighbours)
                {
                    neighbour = context.GetCellOrCreate(rowIndex - 1, columnIndex);
                    if (neighbour != null && neighbour.IsValidState())
                    {
                        neighbourFormat = neighbour.CreateCellRange();
                        border = format.Borders().Edge(BorderEdge.Top);
                        neighbourFormat.Borders().Edge(BorderEdge.Bottom).Style(border.Style());
                        // Line data again goes to the neighbour only for a visible style.
                        if (border.Style() != ImageLayer.None)
                        {
                            neighbourFormat.Borders().Edge(BorderEdge.Bottom).line.CopyFrom(border.line);
                        }

                        neighbour.CompareKey(neighbourFormat);
                    }
                }
            }

            if (format.HasFlag(RecordKind4.BottomBorder) && !format.Borders().Edge(BorderEdge.Bottom).SameAs(combined.Borders().Edge(BorderEdge.Bottom)))
            {
                combined.Borders().Edge(BorderEdge.Bottom).Style(format.Borders().Edge(BorderEdge.Bottom).Style());
                combined.Borders().Edge(BorderEdge.Bottom).line.CopyFrom(format.Borders().Edge(BorderEdge.Bottom).line);
                // 1048575 is again the highest row index stepped into, so a cell in that row never
                // updates a lower neighbour.
                if (rowIndex < 1048575 && syncNeighbours)
                {
                    neighbour = context.GetCellOrCreate(rowIndex + 1, columnIndex);
                    if (neighbour != null && neighbour.IsValidState())
                    {
                        neighbourFormat = neighbour.CreateCellRange();
                        border = format.Borders().Edge(BorderEdge.Bottom);
                        neighbourFormat.Borders().Edge(BorderEdge.Top).Style(border.Style());
                        if (border.Style() != ImageLayer.None)
                        {
                            neighbourFormat.Borders().Edge(BorderEdge.Top).line.CopyFrom(border.line);
                        }

                        neighbour.CompareKey(neighbourFormat);
                    }
                }
            }

            if (format.HasFlag(RecordKind4.LeftBorder) && !format.Borders().Edge(BorderEdge.Left).SameAs(combined.Borders().Edge(BorderEdge.Left)))
            {
                combined.Borders().Edge(BorderEdge.Left).Style(format.Borders().Edge(BorderEdge.Left).Style());
                combined.Borders().Edge(BorderEdge.Left).line.CopyFrom(format.Borders().Edge(BorderEdge.Left).line);
                if (columnIndex > 0 && syncNeighbours)
                {
                    neighbour = context.GetCellOrCreate(rowIndex, columnIndex - 1);
                    if (neighbour != null && neighbour.IsValidState())
                    {
                        neighbourFormat = neighbour.CreateCellRange();
                        border = format.Borders().Edge(BorderEdge.Left);
                        neighbourFormat.Borders().Edge(BorderEdge.Right).Style(border.Style());
                        if (border.Style() != ImageLayer.None)
                        {
                            neighbourFormat.Borders().Edge(BorderEdge.Right).line.CopyFrom(border.line);
                        }

                        neighbour.CompareKey(neighbourFormat);
                    }
                }
            }

            if (format.HasFlag(RecordKind4.RightBorder) && !format.Borders().Edge(BorderEdge.Right).SameAs(combined.Borders().Edge(BorderEdge.Right)))
            {
                combined.Borders().Edge(BorderEdge.Right).Style(format.Borders().Edge(BorderEdge.Right).Style());
                combined.Borders().Edge(BorderEdge.Right).line.CopyFrom(format.Borders().Edge(BorderEdge.Right).line);
                // 16383 is again the highest column index stepped into, so a cell in that column
                // never updates a right neighbour.
                if (columnIndex < 16383 && syncNeighbours)
                {
                    neighbour = context.GetCellOrCreate(rowIndex, columnIndex + 1);
                    if (neighbour != null && neighbour.IsValidState())
                    {
                        neighbourFormat = neighbour.CreateCellRange();
                        border = format.Borders().Edge(BorderEdge.Right);
                        neighbourFormat.Borders().Edge(BorderEdge.Left).Style(border.Style());
                        if (border.Style() != ImageLayer.None)
                        {
                            neighbourFormat.Borders().Edge(BorderEdge.Left).line.CopyFrom(border.line);
                        }

                        neighbour.CompareKey(neighbourFormat);
                    }
                }
            }

            // Diagonal edges are copied whenever flagged, with no difference check, and they are
            // never pushed to neighbours.
            if (format.HasFlag(RecordKind4.DiagonalUpBorder))
            {
                combined.Borders().Edge(BorderEdge.DiagonalUp).Style(format.Borders().Edge(BorderEdge.DiagonalUp).Style());
                combined.Borders().Edge(BorderEdge.DiagonalUp).line.CopyFrom(format.Borders().Edge(BorderEdge.DiagonalUp).line);
            }

            if (format.HasFlag(RecordKind4.DiagonalDownBorder))
            {
                combined.Borders().Edge(BorderEdge.DiagonalDown).Style(format.Borders().Edge(BorderEdge.DiagonalDown).Style());
                combined.Borders().Edge(BorderEdge.DiagonalDown).line.CopyFrom(format.Borders().Edge(BorderEdge.DiagonalDown).line);
            }
        }

        // The tag id, raw name and auto-wrap are copied together, and only when both HasTopBorder
        // and the NumberFormat flag hold.
        if (format.HasTopBorder() && format.HasFlag(RecordKind4.NumberFormat))
        {
            combined.SetTag(format.TagId(), format.NameRaw());
            combined.IsAutoWrap(format.IsAutoWrap());
        }

        // HasDiagonal(true) is set on combined whenever the incoming format reports it, even if
        // none of the three flags below is set.
        if (format.HasDiagonal())
        {
            combined.HasDiagonal(true);
            if (format.HasFlag(RecordKind4.Pattern))
            {
                combined.PatternKind(format.PatternKind());
            }

            // The Fill and ForeColor flags are set explicitly after the property copies.
            if (format.HasFlag(RecordKind4.Fill))
            {
                combined.FillProps.CopyFrom(format.FillProps);
                combined.SetFlag(RecordKind4.Fill);
            }

            if (format.HasFlag(RecordKind4.ForeColor))
            {
                combined.ForeProps.CopyFrom(format.ForeProps);
                combined.SetFlag(RecordKind4.ForeColor);
            }
        }

        // Italic and Locked are taken under the HasPattern predicate, each with its own flag.
        if (format.HasPattern())
        {
            if (format.HasFlag(RecordKind4.Italic))
            {
                combined.IsItalic(format.IsItalic());
            }

            if (format.HasFlag(RecordKind4.Locked))
            {
                combined.IsLocked(format.IsLocked());
            }
        }

        // Only the combined format is registered, so the incoming format itself is never
        // registered in merge mode.
        CompareResult = context.Context().Formats().Register(combined);
    }

    /// <summary>
    /// Registers this cell's cloned format after applying the parts of format selected by flags. No
    /// neighbour syncing takes place here.
    /// </summary>
    public virtual void CompareKeyBuffered(CellFormat7 format, FlagSet2 flags)
    {
        if (format == null)
        {
            CompareResult = -1;
            return;
        }

        if (format.Workbook() == null)
        {
            format.Workbook(context.Context());
        }

        // The clone of this cell's format is the base, so anything CopyStyleFlags does not
        // overwrite keeps the cell's current value.
        CellFormat7 copy = CloneRange();
        // The format is given a workbook above before it is passed here, matching the other entry
        // points.
        SpreadsheetUtilities.CopyStyleFlags(format, copy, flags);
        // The modified copy is registered and its result replaces CompareResult, while format
        // itself is left unregistered.
        CompareResult = context.Context().Formats().Register(copy);
    }
}
