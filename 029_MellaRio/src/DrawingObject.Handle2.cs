/*
 * Reads and writes a drawing object's flags, its placement mode and its anchor position. It works
 * through Link and the anchor record returned by Context.aubk(). The flag accessors return
 * defaults (true, ShapeKind.Default) when Link is null and drop writes in that case.
 * State(ScaleMode) rewrites the anchor's stored fields between the TwoCell, OneCell and Absolute
 * forms. Each position setter switches to OneCell, writes one field, then switches back to the
 * earlier mode, which relies on those conversions round-tripping. The position getters return 0
 * for active views and grouped shapes, and scale 4000ths of the owning group's size for nested
 * shapes.
 */
using System;
internal partial class DrawingObject
{
    // Owner is declared in DrawingObject.cs.

    internal PropertyAccessor Handle2()
    {
        // Builds a new accessor bound to this object on every call.
        return new PropertyAccessor(this);
    }

    /// <summary>
    /// Reports Link.Locked, or true when there is no link; Enabled2 is the matching setter.
    /// </summary>
    public bool Enabled()
    {
        if (Link == null)
        {
            return true;
        }
        return Link.Locked;
    }

    /// <summary>
    /// Writes Link.Enabled; with no link the value is dropped and Active() keeps returning true.
    /// </summary>
    public void Active(bool value)
    {
        if (Link == null)
        {
            return;
        }
        Link.Enabled = value;
    }

    public bool Active()
    {
        if (Link == null)
        {
            return true;
        }
        return Link.Enabled;
    }

    /// <summary>
    /// Setter for the flag that Enabled() reads; it is ignored when there is no link.
    /// </summary>
    public void Enabled2(bool value)
    {
        if (Link == null)
        {
            return;
        }
        Link.Locked = value;
    }

    /// <summary>
    /// Same value as Active(); Ready(bool) writes through Active(bool).
    /// </summary>
    public bool Ready()
    {
        return Active();
    }

    public void Ready(bool value)
    {
        // This sets the active state that the getter reads back.
        Active(value);
    }

    /// <summary>
    /// Returns ShapeKind.Default when there is no link.
    /// </summary>
    public ShapeKind Mode()
    {
        if (Link == null)
        {
            return ShapeKind.Default;
        }
        return Link.Owner;
    }

    /// <summary>
    /// Unlike the getters, this has no null check, so it expects Link to be set.
    /// </summary>
    internal void ApplyMode(ShapeKind value)
    {
        Link.Owner = value;
    }

    public CellErrorValue Options()
    {
        var type = typeof(CellErrorValue);
        // Rotation is cast to CellErrorValue only when it matches a defined member; any other
        // number reads as CellErrorValue.All.
        if (Enum.IsDefined(type, Context.aubl().Rotation))
        {
            return (CellErrorValue)Context.aubl().Rotation;
        }
        return CellErrorValue.All;
    }

    public void Options(CellErrorValue value)
    {
        // The enum value is narrowed to short before it is stored.
        Context.aubl().SetInstance((short)value);
    }

    public ScaleMode State()
    {
        return Context.aubk().Kind();
    }

    public void State(ScaleMode value)
    {
        int columnLength;
        int rowLength;
        int[] bounds;
        // Active views, nested shapes and a request for the current mode leave the anchor
        // untouched.
        if (IsActiveView())
        {
            return;
        }
        if (IsNestedShape())
        {
            return;
        }
        if (Context.aubk().Kind() == value)
        {
            return;
        }
        // Grouped shapes convert only between the cell forms, in 4000ths of the sheet's styled
        // cell size; a request for Absolute is ignored.
        if (IsGrouped2())
        {
            if (value == ScaleMode.Absolute)
            {
                return;
            }
            var sheetContext = (SheetContext)Sheet.tro();
            var widthPixels = sheetContext.StyledCell.GetWidthPixels();
            var heightPixels = sheetContext.StyledCell.GetHeightPixels();
            if (Context.aubk().Kind() == ScaleMode.TwoCell)
            {
                // Pixel width measured from the start offset, e.g. width 64, Span 3000, Index 1000
                // gives 64*2000/4000 = 32.
                var scaled = (int)(widthPixels * (Context.aubk().Span() - Context.aubk().Index()) / 4000f + 0.5);
                Context.aubk().Span(scaled);
                scaled = (int)(heightPixels * (Context.aubk().Count() - Context.aubk().Level()) / 4000f + 0.5);
                Context.aubk().Count(scaled);
            }
            else
            {
                // Reverses the line-121 conversion: Span 32 gives 32*4000/64 = 2000, plus Index
                // 1000 = 3000.
                Context.aubk().Span((int)(Context.aubk().Span() * 4000f / widthPixels + 0.5) + Context.aubk().Index());
                Context.aubk().Count((int)(Context.aubk().Count() * 4000f / heightPixels + 0.5) + Context.aubk().Level());
            }
            Context.aubk().Kind(value);
            return;
        }
        if (Context.aubk().Kind() == ScaleMode.TwoCell)
        {
            // All from/to fields are read into locals first, so the later span sums use the
            // original cell positions even after Level and Index are overwritten.
            var fromRow = Context.aubk().Height();
            var fromRowOffset = Context.aubk().Level();
            var fromColumn = Context.aubk().Margin();
            var fromColumnOffset = Context.aubk().Index();
            var toRow = Context.aubk().Width();
            var toRowOffset = Context.aubk().Count();
            var toColumn = Context.aubk().Padding();
            var toColumnOffset = Context.aubk().Span();
            if (value == ScaleMode.Absolute)
            {
                // For Absolute, the start offsets become distances from the sheet origin (0,0) to
                // the start cell.
                columnLength = SumSpanHeight(0, 0, fromColumn, fromColumnOffset);
                rowLength = ComputeSpanLength(0, 0, fromRow, fromRowOffset);
                Context.aubk().Level(rowLength);
                Context.aubk().Index(columnLength);
            }
            // For either target, Span and Count become the width and height between the start and
            // end cells.
            columnLength = SumSpanHeight(fromColumn, fromColumnOffset, toColumn, toColumnOffset);
            rowLength = ComputeSpanLength(fromRow, fromRowOffset, toRow, toRowOffset);
            Context.aubk().Span(columnLength);
            Context.aubk().Count(rowLength);
            Context.aubk().Kind(value);
            return;
        }
        if (Context.aubk().Kind() == ScaleMode.OneCell)
        {
            var fromRow = Context.aubk().Height();
            var fromRowOffset = Context.aubk().Level();
            var fromColumn = Context.aubk().Margin();
            var fromColumnOffset = Context.aubk().Index();
            // Moves from a stored length to an end cell: the size is walked from the start cell to
            // give the end column/offset and the end row/offset.
            if (value == ScaleMode.TwoCell)
            {
                columnLength = Context.aubk().Span();
                rowLength = Context.aubk().Count();
                bounds = ComputeBounds(fromColumn, fromColumnOffset, columnLength);
                Context.aubk().Padding(bounds[0]);
                Context.aubk().Span(bounds[1]);
                bounds = ComputeRowSpan(fromRow, fromRowOffset, rowLength);
                Context.aubk().Width(bounds[0]);
                Context.aubk().Count(bounds[1]);
            }
            else if (value == ScaleMode.Absolute)
            {
                // Only the start becomes an absolute distance; Span and Count stay as lengths.
                columnLength = SumSpanHeight(0, 0, fromColumn, fromColumnOffset);
                Context.aubk().Index(columnLength);
                rowLength = ComputeSpanLength(0, 0, fromRow, fromRowOffset);
                Context.aubk().Level(rowLength);
            }
            Context.aubk().Kind(value);
            return;
        }
        if (Context.aubk().Kind() == ScaleMode.Absolute)
        {
            // Absolute distances are first resolved to a start cell and offset from the origin,
            // which puts the anchor in OneCell shape.
            columnLength = Context.aubk().Index();
            rowLength = Context.aubk().Level();
            bounds = ComputeRowSpan(0, 0, rowLength);
            Context.aubk().Height(bounds[0]);
            Context.aubk().Level(bounds[1]);
            var fromRow = bounds[0];
            var fromRowOffset = bounds[1];
            bounds = ComputeBounds(0, 0, columnLength);
            Context.aubk().Margin(bounds[0]);
            Context.aubk().Index(bounds[1]);
            var fromColumn = bounds[0];
            var fromColumnOffset = bounds[1];
            // A OneCell target needs nothing more; TwoCell also turns the lengths into end cells.
            if (value == ScaleMode.TwoCell)
            {
                columnLength = Context.aubk().Span();
                rowLength = Context.aubk().Count();
                bounds = ComputeRowSpan(fromRow, fromRowOffset, rowLength);
                Context.aubk().Width(bounds[0]);
                Context.aubk().Count(bounds[1]);
                bounds = ComputeBounds(fromColumn, fromColumnOffset, columnLength);
                Context.aubk().Padding(bounds[0]);
                Context.aubk().Span(bounds[1]);
            }
            Context.aubk().Kind(value);
        }
    }

    /// <summary>
    /// Start row: the anchor's Height field in the cell modes; in Absolute mode it is derived from
    /// the Level distance.
    /// </summary>
    public int Left()
    {
        if (IsActiveView())
        {
            return 0;
        }
        if (IsNestedShape())
        {
            var group = (ShapeGroup2)Owner;
            // Level is in 4000ths of the group's pixel height; it is scaled to pixels and walked
            // from the group's Left/Right row and offset.
            var offset = (int)(Context.aubk().Level() * group.GetHeightPixels() / 4000f + 0.5);
            var span = ComputeRowSpan(group.Left(), group.Right(), offset);
            return span[0];
        }
        if (IsGrouped2())
        {
            return 0;
        }
        if (State() == ScaleMode.OneCell || State() == ScaleMode.TwoCell)
        {
            return Context.aubk().Height();
        }
        var level = Context.aubk().Level();
        // Absolute mode stores a distance from the origin, which is walked into row and offset;
        // element 0 is the row.
        var result = ComputeRowSpan(0, 0, level);
        return result[0];
    }

    public void Left(int value)
    {
        // Validation runs before the early returns.
        SpreadsheetUtilities.ValidateRowIndex(value);
        if (IsActiveView())
        {
            return;
        }
        if (IsNestedShape())
        {
            return;
        }
        if (IsGrouped2())
        {
            return;
        }
        var mode = State();
        // Working in OneCell makes the start row a single field; restoring the mode then
        // recomputes the TwoCell end or the Absolute distance from the new start.
        State(ScaleMode.OneCell);
        Context.aubk().Height(value);
        State(mode);
    }

    public int Right()
    {
        if (IsActiveView())
        {
            return 0;
        }
        if (IsNestedShape())
        {
            var group = (ShapeGroup2)Owner;
            var offset = (int)(Context.aubk().Level() * group.GetHeightPixels() / 4000f + 0.5);
            var span = ComputeRowSpan(group.Left(), group.Right(), offset);
            return span[1];
        }
        if (IsGrouped2())
        {
            return 0;
        }
        if (State() == ScaleMode.OneCell || State() == ScaleMode.TwoCell)
        {
            // In the cell modes the start offset is reported no higher than
            // RowFormat.DefaultHeight.
            if (Context.aubk().Level() > RowFormat.DefaultHeight)
            {
                return (int)RowFormat.DefaultHeight;
            }
            return Context.aubk().Level();
        }
        var level = Context.aubk().Level();
        var result = ComputeRowSpan(0, 0, level);
        return result[1];
    }

    /// <summary>
    /// Values outside 0..RowFormat.DefaultHeight are dropped without notice.
    /// </summary>
    public void Right(int value)
    {
        if (value < 0)
        {
            return;
        }
        if (value > RowFormat.DefaultHeight)
        {
            return;
        }
        if (IsActiveView())
        {
            return;
        }
        if (IsNestedShape())
        {
            return;
        }
        if (IsGrouped2())
        {
            return;
        }
        var mode = State();
        State(ScaleMode.OneCell);
        Context.aubk().Level(value);
        State(mode);
    }

    /// <summary>
    /// Column counterpart of Left: it uses Index, the group width and ComputeBounds, and returns
    /// the Margin field in the cell modes.
    /// </summary>
    public int Top()
    {
        if (IsActiveView())
        {
            return 0;
        }
        if (IsNestedShape())
        {
            var group = (ShapeGroup2)Owner;
            var offset = (int)(Context.aubk().Index() * group.GetWidthPixels() / 4000f + 0.5);
            var bounds = ComputeBounds(group.Top(), group.Bottom(), offset);
            return bounds[0];
        }
        if (IsGrouped2())
        {
            return 0;
        }
        if (State() == ScaleMode.OneCell || State() == ScaleMode.TwoCell)
        {
            return Context.aubk().Margin();
        }
        var index = Context.aubk().Index();
        var result = ComputeBounds(0, 0, index);
        return result[0];
    }

    public void Top(int value)
    {
        // As in Left(int), validation comes before the early returns and the mode switch.
        SpreadsheetUtilities.ValidateColumnIndex(value);
        if (IsActiveView())
        {
            return;
        }
        if (IsNestedShape())
        {
            return;
        }
        if (IsGrouped2())
        {
            return;
        }
        var mode = State();
        State(ScaleMode.OneCell);
        Context.aubk().Margin(value);
        State(mode);
    }

    public int Bottom()
    {
        if (IsActiveView())
        {
            return 0;
        }
        if (IsNestedShape())
        {
            var group = (ShapeGroup2)Owner;
            var offset = (int)(Context.aubk().Index() * group.GetWidthPixels() / 4000f + 0.5);
            var bounds = ComputeBounds(group.Top(), group.Bottom(), offset);
            return bounds[1];
        }
        if (IsGrouped2())
        {
            return 0;
        }
        if (State() == ScaleMode.OneCell || State() == ScaleMode.TwoCell)
        {
            // The start column offset is reported no higher than RowFormat.DefaultWidth.
            if (Context.aubk().Index() > RowFormat.DefaultWidth)
            {
                return (int)RowFormat.DefaultWidth;
            }
            return Context.aubk().Index();
        }
        var index = Context.aubk().Index();
        var result = ComputeBounds(0, 0, index);
        return result[1];
    }

    public void Bottom(int value)
    {
        // Accepts only 0..RowFormat.DefaultWidth; other values are ignored.
        if (value < 0)
        {
            return;
        }
        if (value > RowFormat.DefaultWidth)
        {
            return;
        }
        if (IsActiveView())
        {
            return;
        }
        if (IsNestedShape())
        {
            return;
        }
        if (IsGrouped2())
        {
            return;
        }
        var mode = State();
        State(ScaleMode.OneCell);
        Context.aubk().Index(value);
        State(mode);
    }

    /// <summary>
    /// Caps Extent() by the last unselected block's Id. This applies only to a TwoCell anchor whose
    /// sheet allocator is locked.
    /// </summary>
    public int FindLastIndex()
    {
        var extent = Extent();
        if (State() != ScaleMode.TwoCell)
        {
            return extent;
        }
        var allocator = GetSheetLayout().jvi();
        if (!allocator.IsLocked)
        {
            return extent;
        }
        var cells = allocator.Cells();
        // With no blocks the result is 0 rather than the extent.
        if (cells.Count == 0)
        {
            return 0;
        }
        var index = cells.Count - 1;
        // Scans backward past selected blocks; the first unselected one decides, e.g. extent 10
        // with Id 7 gives 7, Id 12 gives 10. If every block is selected, the extent is returned.
        while (index >= 0)
        {
            var track = cells.BlockAt(index);
            if (track.IsSelected())
            {
                index--;
                continue;
            }
            if (extent <= track.Id())
            {
                return extent;
            }
            return track.Id();
        }
        return extent;
    }

    /// <summary>
    /// End row of the anchor, computed per mode like Left but for the far edge.
    /// </summary>
    public int Extent()
    {
        if (IsActiveView())
        {
            return 0;
        }
        if (IsNestedShape())
        {
            var group = (ShapeGroup2)Owner;
            // The far edge of a nested shape is start plus size (Level + Count) in 4000ths of the
            // group height.
            var offset = (int)((Context.aubk().Level() + Context.aubk().Count()) * group.GetHeightPixels() / 4000f + 0.5);
            var span = ComputeRowSpan(group.Left(), group.Right(), offset);
            return span[0];
        }
        if (IsGrouped2())
        {
            return 0;
        }
        if (State() == ScaleMode.TwoCell)
        {
            // TwoCell stores the end row directly in Width.
            return Context.aubk().Width();
        }
        // OneCell walks Count from the start cell. Absolute walks Count + Level from row 0, e.g.
        // Level 100, Count 50 walks 150.
        var length = Context.aubk().Count();
        var row = 0;
        var rowOffset = 0;
        if (State() == ScaleMode.OneCell)
        {
            row = Context.aubk().Height();
            rowOffset = Context.aubk().Level();
        }
        else
        {
            length += Context.aubk().Level();
        }
        var result = ComputeRowSpan(row, rowOffset, length);
        return result[0];
    }

    public void Extent(int value)
    {
        // Validation precedes the early returns.
        SpreadsheetUtilities.ValidateRowIndex(value);
        if (IsActiveView())
        {
            return;
        }
        if (IsNestedShape())
        {
            return;
        }
        if (IsGrouped2())
        {
            return;
        }
        // The end offset is read while the caller's mode is still active.
        var offset = Offset2();
        var mode = State();
        State(ScaleMode.OneCell);
        var count = Context.aubk().Count();
        // The requested row, the previous end offset and the unchanged height Count go to
        // ComputeRange. Its two results become the new start row and start offset.
        var range = ComputeRange(value, offset, count);
        Context.aubk().Height(range[0]);
        Context.aubk().Level(range[1]);
        State(mode);
    }

    /// <summary>
    /// End-row offset counterpart of Extent(): the same per-mode logic, returning element 1.
    /// </summary>
    public int Offset2()
    {
        if (IsActiveView())
        {
            return 0;
        }
        if (IsNestedShape())
        {
            var group = (ShapeGroup2)Owner;
            var offset = (int)((Context.aubk().Level() + Context.aubk().Count()) * group.GetHeightPixels() / 4000f + 0.5);
            var span = ComputeRowSpan(group.Left(), group.Right(), offset);
            return span[1];
        }
        if (IsGrouped2())
        {
            return 0;
        }
        if (State() == ScaleMode.TwoCell)
        {
            // In TwoCell mode, Count holds the end row offset rather than a height.
            return Context.aubk().Count();
        }
        var length = Context.aubk().Count();
        var row = 0;
        var rowOffset = 0;
        if (State() == ScaleMode.OneCell)
        {
            row = Context.aubk().Height();
            rowOffset = Context.aubk().Level();
        }
        else
        {
            length += Context.aubk().Level();
        }
        var result = ComputeRowSpan(row, rowOffset, length);
        return result[1];
    }
}
