internal partial class CellStyle9 {
    /// <summary>
    /// Returns the first element of the pair that SearchPosition yields for this anchor. Detached
    /// and protected shapes report 0. The parent-view check runs before the protected check, so a
    /// protected shape inside a parent view still goes through the container branch. TwoCell mode
    /// skips the search and returns the anchor's last column directly.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int ComputeStartPixels() {
        if (IsDetached()) {
            return 0;
        }
        if (HasParentView()) {
            ContainerNode container = (ContainerNode)Context;
            // Left plus right is read as a fraction of 4000 of the container's twip width. Adding
            // 0.5 before the int cast rounds a non-negative product half up. For example, left
            // 1000 and right 1000 on a 6000-twip container give 2000*6000/4000 + 0.5 = 3000.5,
            // which truncates to 3000.
            int groupSize = (int)((GetView().GetAnchor().GetLeft() + GetView().GetAnchor().GetRight()) * container.GetWidthTwips() / 4000f + 0.5);
            // The search starts from the container's EndX/EndY rather than from the anchor's own
            // column.
            int[] groupPosition = SearchPosition(container.EndX(), container.EndY(), groupSize);
            return groupPosition[0];
        }
        if (IsProtected()) {
            return 0;
        }
        if (Mode() == Alignment5.TwoCell) {
            return GetView().GetAnchor().GetLastColumn();
        }
        // Non-OneCell modes search from column 0, offset 0, and fold the left value into the size.
        // The position is then measured from the sheet origin.
        int column = 0;
        int offset = 0;
        int size = GetView().GetAnchor().GetRight();
        // OneCell starts the search at the anchor's first column and left offset, and uses only
        // the right value as the size.
        if (Mode() == Alignment5.OneCell) {
            column = GetView().GetAnchor().GetFirstColumn();
            offset = GetView().GetAnchor().GetLeft();
        } else {
            size += GetView().GetAnchor().GetLeft();
        }
        int[] position = SearchPosition(column, offset, size);
        return position[0];
    }

    /// <summary>
    /// The argument is checked by TextHelper.CheckPixelValue before the early returns, so detached,
    /// parent-view and protected shapes still have it validated. Only after that are they left
    /// unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPixelSize(int A_0) {
        TextHelper.CheckPixelValue(A_0);
        if (IsDetached()) {
            return;
        }
        if (HasParentView()) {
            return;
        }
        if (IsProtected()) {
            return;
        }
        // The end position is read before the mode is switched. ComputeEndPixels branches on
        // Mode(), so reading it after the switch would take the OneCell path instead of the
        // shape's real mode.
        int end = ComputeEndPixels();
        Alignment5 mode = Mode();
        // OneCell is forced only while the first column and left offset are written. The saved
        // mode is passed back through Mode(mode) at the end.
        SetMode(Alignment5.OneCell);
        int width = GetView().GetAnchor().GetRight();
        // Element 0 of the FindBound result becomes the first column and element 1 becomes the
        // left offset.
        int[] bound = FindBound(A_0, end, width);
        GetView().GetAnchor().SetFirstColumn(bound[0]);
        GetView().GetAnchor().SetLeft(bound[1]);
        Mode(mode);
    }

    /// <summary>
    /// Mirrors ComputeStartPixels branch for branch but returns element 1 of the SearchPosition
    /// pair. In TwoCell mode it returns the anchor's right value instead.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int ComputeEndPixels() {
        if (IsDetached()) {
            return 0;
        }
        if (HasParentView()) {
            ContainerNode container = (ContainerNode)Context;
            int groupSize = (int)((GetView().GetAnchor().GetLeft() + GetView().GetAnchor().GetRight()) * container.GetWidthTwips() / 4000f + 0.5);
            int[] groupPosition = SearchPosition(container.EndX(), container.EndY(), groupSize);
            return groupPosition[1];
        }
        if (IsProtected()) {
            return 0;
        }
        if (Mode() == Alignment5.TwoCell) {
            return GetView().GetAnchor().GetRight();
        }
        int column = 0;
        int offset = 0;
        int size = GetView().GetAnchor().GetRight();
        if (Mode() == Alignment5.OneCell) {
            column = GetView().GetAnchor().GetFirstColumn();
            offset = GetView().GetAnchor().GetLeft();
        } else {
            size += GetView().GetAnchor().GetLeft();
        }
        int[] position = SearchPosition(column, offset, size);
        return position[1];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStartOffset(int A_0) {
        // Values outside 0..Units.ColumnUnit, inclusive at both ends, are dropped silently without
        // an exception. SetPixelSize instead delegates its check to TextHelper.
        if (A_0 < 0 || A_0 > Units.ColumnUnit) {
            return;
        }
        if (IsDetached()) {
            return;
        }
        if (HasParentView()) {
            return;
        }
        if (IsProtected()) {
            return;
        }
        // Read before the mode switch for the same reason as in SetPixelSize. Here the current
        // start is the first FindBound argument and the new value is the second.
        int start = ComputeStartPixels();
        Alignment5 mode = Mode();
        SetMode(Alignment5.OneCell);
        int width = GetView().GetAnchor().GetRight();
        int[] bound = FindBound(start, A_0, width);
        GetView().GetAnchor().SetFirstColumn(bound[0]);
        GetView().GetAnchor().SetLeft(bound[1]);
        Mode(mode);
    }

    /// <summary>
    /// Combines the start and end results. A zero end short-circuits to 0. Otherwise SumSpanReverse
    /// gets the start as both its first and third arguments, with offset 0 and the end as the last.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetTotalPixels() {
        int start = ComputeStartPixels();
        int end = ComputeEndPixels();
        if (end == 0) {
            return 0;
        }
        return SumSpanReverse(start, 0, start, end);
    }

    /// <summary>
    /// Same shape as GetTotalPixels on the row side. A zero baseline yields 0; otherwise
    /// MeasureRowSpan runs from the extent with offset 0 to the extent and baseline.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetTotalTwips() {
        int extent = ComputeTotalExtent();
        int baseline = ComputeBaseline();
        if (baseline == 0) {
            return 0;
        }
        return MeasureRowSpan(extent, 0, extent, baseline);
    }

    /// <summary>
    /// In a parent view, only the right value is scaled, as a fraction of 4000 of the container
    /// width. For example, right 2000 on an 8000-twip container gives 4000.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetWidthTwips() {
        if (HasParentView()) {
            ContainerNode container = (ContainerNode)Context;
            return (int)(GetView().GetAnchor().GetRight() / 4000f * container.GetWidthTwips() + 0.5);
        }
        // Protected shapes: OneCell returns the raw right value. TwoCell scales right minus left
        // by the styled cell's pixel width over 4000, e.g. 300 px with right 3000 and left 1000
        // gives 150. Any other mode gives 0.
        if (IsProtected()) {
            Alignment5 mode = Mode();
            switch (mode) {
                case Alignment5.OneCell:
                    return GetView().GetAnchor().GetRight();
                case Alignment5.TwoCell: {
                    SheetContext sheet = (SheetContext)GetBook().GetSheet();
                    return (int)(sheet.StyledCell.GetWidthPixels() * (GetView().GetAnchor().GetRight() - GetView().GetAnchor().GetLeft()) / 4000f + 0.5);
                }
            }
            return 0;
        }
        // Unprotected OneCell and Absolute return the stored right value. Every other mode sums
        // the span from first column and left to last column and right.
        if (Mode() == Alignment5.OneCell) {
            return GetView().GetAnchor().GetRight();
        }
        if (Mode() != Alignment5.Absolute) {
            int firstColumn = GetView().GetAnchor().GetFirstColumn();
            int lastColumn = GetView().GetAnchor().GetLastColumn();
            int left = GetView().GetAnchor().GetLeft();
            int right = GetView().GetAnchor().GetRight();
            return SumSpanReverse(firstColumn, left, lastColumn, right);
        }
        return GetView().GetAnchor().GetRight();
    }

    /// <summary>
    /// Inverse of GetWidthTwips. Parent-view shapes ignore the call, and protected shapes in modes
    /// other than OneCell and TwoCell also change nothing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidthTwips(int A_0) {
        if (HasParentView()) {
            return;
        }
        if (IsProtected()) {
            Alignment5 mode = Mode();
            switch (mode) {
                case Alignment5.OneCell:
                    GetView().GetAnchor().SetRight(A_0);
                    return;
                case Alignment5.TwoCell: {
                    SheetContext sheet = (SheetContext)GetBook().GetSheet();
                    // Converts the width back to a 4000-based fraction and adds the left edge. For
                    // example, 150 px on a 300-px cell with left 1000 gives 2000 + 1000 = 3000.
                    // With left 3000 the sum of 5000 is clamped to 4000.
                    int right = (int)(4000f * A_0 / sheet.StyledCell.GetWidthPixels() + 0.5) + GetView().GetAnchor().GetLeft();
                    Units anchor = GetView().GetAnchor();
                    anchor.SetRight(right > 4000 ? 4000 : right);
                    return;
                }
            }
            return;
        }
        if (Mode() == Alignment5.OneCell || Mode() == Alignment5.Absolute) {
            GetView().GetAnchor().SetRight(A_0);
            return;
        }
        int firstColumn = GetView().GetAnchor().GetFirstColumn();
        int left = GetView().GetAnchor().GetLeft();
        // The search result gives the new last column (element 0) and right offset (element 1).
        // The first column and left stay as they were.
        int[] position = SearchPosition(firstColumn, left, A_0);
        GetView().GetAnchor().SetLastColumn(position[0]);
        GetView().GetAnchor().SetRight(position[1]);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetWidthPoints() {
        return FromUnits((double)GetWidthTwips());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidthPoints(double A_0) {
        SetWidthTwips(ScaleToInt(A_0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetWidthPointsScaled() {
        // Scales by 72 over the format's dpi, so 96 at 96 dpi reads as 72.
        return GetWidthTwips() * 72f / GetFormat().GetDpi();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidthPointsScaled(double A_0) {
        // Multiplies back by dpi over 72 and rounds half up. At 96 dpi, 72 becomes 96.
        SetWidthTwips((int)(A_0 * GetFormat().GetDpi() / 72d + 0.5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetWidthInches() {
        return ToPoints(GetWidthTwips());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidthInches(double A_0) {
        SetWidthTwips(ScaleRound(A_0));
    }

    /// <summary>
    /// Vertical counterpart of GetWidthTwips. In a parent view only the bottom value is scaled
    /// against the container height, e.g. bottom 2000 of a 6000-twip container gives 3000.
    /// Protected TwoCell uses bottom minus top, and span modes measure rows with MeasureRowSpan.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetHeightTwips() {
        if (HasParentView()) {
            ContainerNode container = (ContainerNode)Context;
            return (int)(GetView().GetAnchor().GetBottom() * container.GetHeightTwips() / 4000f + 0.5);
        }
        if (IsProtected()) {
            Alignment5 mode = Mode();
            switch (mode) {
                case Alignment5.OneCell:
                    return GetView().GetAnchor().GetBottom();
                case Alignment5.TwoCell: {
                    SheetContext sheet = (SheetContext)GetBook().GetSheet();
                    return (int)(sheet.StyledCell.GetHeightPixels() * (GetView().GetAnchor().GetBottom() - GetView().GetAnchor().GetTop()) / 4000f + 0.5);
                }
            }
            return 0;
        }
        if (Mode() == Alignment5.OneCell) {
            return GetView().GetAnchor().GetBottom();
        }
        if (Mode() != Alignment5.Absolute) {
            int firstRow = GetView().GetAnchor().GetFirstRow();
            int lastRow = GetView().GetAnchor().GetLastRow();
            int top = GetView().GetAnchor().GetTop();
            int bottom = GetView().GetAnchor().GetBottom();
            return MeasureRowSpan(firstRow, top, lastRow, bottom);
        }
        return GetView().GetAnchor().GetBottom();
    }

    /// <summary>
    /// Inverse of GetHeightTwips. Protected TwoCell stores round(4000*height/cellHeight) + top,
    /// capped at 4000. Span modes recompute the last row and bottom through LayoutRowRange from the
    /// unchanged first row and top.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeightTwips(int A_0) {
        if (HasParentView()) {
            return;
        }
        if (IsProtected()) {
            Alignment5 mode = Mode();
            switch (mode) {
                case Alignment5.OneCell:
                    GetView().GetAnchor().SetBottom(A_0);
                    return;
                case Alignment5.TwoCell: {
                    SheetContext sheet = (SheetContext)GetBook().GetSheet();
                    int bottom = (int)(4000f * A_0 / sheet.StyledCell.GetHeightPixels() + 0.5) + GetView().GetAnchor().GetTop();
                    Units anchor = GetView().GetAnchor();
                    anchor.SetBottom(bottom > 4000 ? 4000 : bottom);
                    return;
                }
            }
            return;
        }
        if (Mode() == Alignment5.OneCell || Mode() == Alignment5.Absolute) {
            GetView().GetAnchor().SetBottom(A_0);
            return;
        }
        int firstRow = GetView().GetAnchor().GetFirstRow();
        int top = GetView().GetAnchor().GetTop();
        int[] position = LayoutRowRange(firstRow, top, A_0);
        GetView().GetAnchor().SetLastRow(position[0]);
        GetView().GetAnchor().SetBottom(position[1]);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetHeightPoints() {
        return FromUnits((double)GetHeightTwips());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeightPoints(double A_0) {
        SetHeightTwips(ScaleToInt(A_0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetHeightPointsScaled() {
        return GetHeightTwips() * 72f / GetFormat().GetDpi();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeightPointsScaled(double A_0) {
        SetHeightTwips((int)(A_0 * GetFormat().GetDpi() / 72d + 0.5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetHeightInches() {
        return ToPoints(GetHeightTwips());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeightInches(double A_0) {
        SetHeightTwips(ScaleRound(A_0));
    }

    /// <summary>
    /// For protected shapes, the left value is scaled by the styled cell's pixel width over 4000.
    /// Otherwise, the scaled width of column EndX is multiplied by EndY and divided by
    /// Units.ColumnUnit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetColumnPixels() {
        if (IsProtected()) {
            SheetContext sheet = (SheetContext)GetBook().GetSheet();
            return (int)(sheet.StyledCell.GetWidthPixels() * GetView().GetAnchor().GetLeft() / 4000f + 0.5);
        }
        SheetDataWriter data = GetMetrics().GetSheetData();
        int columnWidth = data.GetColumnWidthScaled(EndX());
        return (int)(columnWidth * EndY() / Units.ColumnUnit + 0.5);
    }

    /// <summary>
    /// Parent-view shapes ignore the call. Protected shapes store the value as a 4000-based left
    /// fraction clamped at 4000.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetColumnWidth(int A_0) {
        if (HasParentView()) {
            return;
        }
        if (IsProtected()) {
            SheetContext sheet = (SheetContext)GetBook().GetSheet();
            int left = (int)(A_0 * 4000f / sheet.StyledCell.GetWidthPixels() + 0.5);
            left = left > 4000 ? 4000 : left;
            GetView().GetAnchor().SetLeft(left);
            return;
        }
        SheetDataWriter data = GetMetrics().GetSheetData();
        int columnWidth = data.GetColumnWidthScaled(EndX());
        // A value wider than the target column's scaled width throws ArgumentException and leaves
        // the shape unchanged.
        if (columnWidth < A_0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        // Stores the value as a proportion of the column width in ColumnUnit units, rounded half
        // up, through Height.
        Height((int)(A_0 * Units.ColumnUnit / columnWidth + 0.5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetColumnPoints() {
        return FromUnits((double)GetColumnPixels());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColumnPoints(double A_0) {
        SetColumnWidth(ScaleToInt(A_0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetColumnInches() {
        return ToPoints(GetColumnPixels());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColumnInches(double A_0) {
        SetColumnWidth(ScaleRound(A_0));
    }

    /// <summary>
    /// Detached shapes report 0. Protected shapes scale top by the styled cell's pixel height over
    /// 4000. Otherwise, the twip height of row StartX is scaled by StartY over Units.RowUnit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetRowHeight() {
        if (IsDetached()) {
            return 0;
        }
        if (IsProtected()) {
            SheetContext sheet = (SheetContext)GetBook().GetSheet();
            return (int)(GetView().GetAnchor().GetTop() * sheet.StyledCell.GetHeightPixels() / 4000f + 0.5);
        }
        SheetDataWriter data = GetMetrics().GetSheetData();
        int rowHeight = data.GetRowHeightTwips(StartX());
        return (int)(rowHeight * StartY() / Units.RowUnit + 0.5);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowHeight(int A_0) {
        if (HasParentView()) {
            return;
        }
        if (IsProtected()) {
            SheetContext sheet = (SheetContext)GetBook().GetSheet();
            int top = (int)(A_0 * 4000f / sheet.StyledCell.GetHeightPixels() + 0.5);
            top = top > 4000 ? 4000 : top;
            GetView().GetAnchor().SetTop(top);
            return;
        }
        SheetDataWriter data = GetMetrics().GetSheetData();
        int rowHeight = data.GetRowHeightTwips(StartX());
        // A value taller than the row's height throws ArgumentException before anything is
        // written.
        if (rowHeight < A_0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // Stores the value as a proportion of the row height in RowUnit units, rounded half up,
        // through Width.
        Width((int)(A_0 * Units.RowUnit / rowHeight + 0.5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetRowHeightPoints() {
        return FromUnits((double)GetRowHeight());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowHeightPoints(double A_0) {
        SetRowHeight(ScaleToInt(A_0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetRowHeightInches() {
        return ToPoints(GetRowHeight());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowHeightInches(double A_0) {
        SetRowHeight(ScaleRound(A_0));
    }

    /// <summary>
    /// Protected shapes report 0. An Absolute shape outside a parent view returns its stored top.
    /// Every other case measures rows from the origin (0,0) to StartX/StartY.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetAlignedOffset() {
        if (IsProtected()) {
            return 0;
        }
        if (Mode() != Alignment5.Absolute || HasParentView()) {
            return MeasureRowSpan(0, 0, StartX(), StartY());
        }
        return GetView().GetAnchor().GetTop();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAlignedOffset(int A_0) {
        if (IsProtected()) {
            return;
        }
        if (HasParentView()) {
            return;
        }
        // Absolute is forced so the value is written as a raw top. The saved mode is passed back
        // through Mode(mode) afterwards.
        Alignment5 mode = Mode();
        SetMode(Alignment5.Absolute);
        GetView().GetAnchor().SetTop(A_0);
        Mode(mode);
    }

    /// <summary>
    /// Column-side twin of GetAlignedOffset. It sums from the origin to EndX/EndY, or returns the
    /// stored left value for an Absolute shape outside a parent view.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetEndOffsetTwips() {
        if (IsProtected()) {
            return 0;
        }
        if (Mode() != Alignment5.Absolute || HasParentView()) {
            return SumSpanReverse(0, 0, EndX(), EndY());
        }
        return GetView().GetAnchor().GetLeft();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEndOffsetTwips(int A_0) {
        if (IsProtected()) {
            return;
        }
        if (HasParentView()) {
            return;
        }
        // Same save, force Absolute and restore sequence as SetAlignedOffset, applied to the left
        // value.
        Alignment5 mode = Mode();
        SetMode(Alignment5.Absolute);
        GetView().GetAnchor().SetLeft(A_0);
        Mode(mode);
    }

    /// <summary>
    /// Public pass-through to the internal twips getter; no conversion is applied.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetEndOffset() {
        return GetEndOffsetTwips();
    }

    /// <summary>
    /// Public pass-through to the internal twips setter, so protected and parent-view shapes ignore
    /// it in the same way.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEndOffset(int A_0) {
        SetEndOffsetTwips(A_0);
    }
}
