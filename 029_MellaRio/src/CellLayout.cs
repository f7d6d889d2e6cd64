/*
 * Captures where a drawing object sits on its sheet and how big it is, and gives per-kind text for
 * the drawing. The drawing-based constructor reads the row and column anchor, the offsets, and a
 * left/top position from the drawing. It converts the two offsets from pixels at the sheet's dpi
 * into points. For MoveAndSize it switches the drawing to FreeFloating while reading the anchor,
 * then puts the original mode back. The text lookups branch on the drawing's kind and cast it to
 * the matching concrete type. Accessors and SetBounds let callers read or overwrite the stored
 * geometry.
 */
using System;
using System.Collections;

internal class CellLayout
{
    private int firstRow;
    private int firstColumn;
    private double width;
    private double height;
    private double left;
    private double top;
    private int columnOffset;
    private int rowOffset;
    /// <summary>
    /// The drawing this layout was built from. It stays null under the row-only constructor, so
    /// members that call into it then throw NullReferenceException.
    /// </summary>
    private DrawingObject sheet;
    private int index;
    /// <summary>
    /// Created only when the drawing's kind is Group; null for every other kind.
    /// </summary>
    internal ArrayList Items;
    internal bool IsVisible;
    private string name;

    /// <summary>
    /// Sets only the first row. Every other field keeps its default and sheet stays null.
    /// </summary>
    internal CellLayout(int firstRow)
    {
        this.firstRow = firstRow;
    }

    internal CellLayout(DrawingObject drawing, int index, string name)
    {
        sheet = drawing;
        this.index = index;
        this.name = name;
        // The mode is read before the nested-shape return so that the MoveAndSize branch can
        // restore it afterwards.
        ScaleMode mode = drawing.State();
        if (sheet.Mode() == ShapeKind.Group)
        {
            Items = new ArrayList();
        }
        // Nested shapes keep zero geometry; only the group list above may have been set.
        if (sheet.IsNestedShape())
        {
            return;
        }
        switch (mode)
        {
            case ScaleMode.MoveAndSize:
                // Left and top are read while the drawing is still in its own mode. The anchor
                // values below are read only after switching to FreeFloating.
                left = drawing.GetWidthPoints();
                top = drawing.GetHeightPoints();
                drawing.State(ScaleMode.FreeFloating);
                firstRow = drawing.Left();
                firstColumn = drawing.Top();
                // Converts the offset to points at 72 per inch, rounded to two places: 100 at 96
                // dpi gives 75.0. Width comes from GetRowOffset and height from GetColumnOffset.
                width = Math.Round((double)(drawing.GetRowOffset() * 72f / drawing.GetColumnInfo().Dpi), 2);
                height = Math.Round((double)(drawing.GetColumnOffset() * 72f / drawing.GetColumnInfo().Dpi), 2);
                columnOffset = drawing.Extent();
                rowOffset = drawing.GetLeftEdge();
                // Without this restore the drawing would stay FreeFloating after the layout is
                // built.
                drawing.State(mode);
                break;
            // Move and FreeFloating read the same values in the drawing's current mode. Any mode
            // not listed leaves all geometry at zero.
            case ScaleMode.Move:
                firstRow = drawing.Left();
                firstColumn = drawing.Top();
                width = Math.Round((double)(drawing.GetRowOffset() * 72f / drawing.GetColumnInfo().Dpi), 2);
                height = Math.Round((double)(drawing.GetColumnOffset() * 72f / drawing.GetColumnInfo().Dpi), 2);
                left = drawing.GetWidthPoints();
                top = drawing.GetHeightPoints();
                columnOffset = drawing.Extent();
                rowOffset = drawing.GetLeftEdge();
                break;
            case ScaleMode.FreeFloating:
                firstRow = drawing.Left();
                firstColumn = drawing.Top();
                width = Math.Round((double)(drawing.GetRowOffset() * 72f / drawing.GetColumnInfo().Dpi), 2);
                height = Math.Round((double)(drawing.GetColumnOffset() * 72f / drawing.GetColumnInfo().Dpi), 2);
                columnOffset = drawing.Extent();
                rowOffset = drawing.GetLeftEdge();
                left = drawing.GetWidthPoints();
                top = drawing.GetHeightPoints();
                break;
        }
    }

    internal int Index
    {
        get
        {
            return index;
        }
    }

    public double Width()
    {
        return width;
    }

    public void Width(double value)
    {
        width = value;
    }

    public double Height()
    {
        return height;
    }

    public void Height(double value)
    {
        height = value;
    }

    public int FirstRow()
    {
        return firstRow;
    }

    public int ColumnOffset()
    {
        return columnOffset;
    }

    public int FirstColumn()
    {
        return firstColumn;
    }

    public int RowOffset()
    {
        return rowOffset;
    }

    /// <summary>
    /// The argument order differs from the field order: column offset comes first and row offset
    /// last.
    /// </summary>
    public void SetBounds(int columnOffset, int firstRow, int firstColumn, int rowOffset)
    {
        this.columnOffset = columnOffset;
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.rowOffset = rowOffset;
    }

    public double Left()
    {
        return left;
    }

    public void Left(double value)
    {
        left = value;
    }

    public double Top()
    {
        return top;
    }

    public void Top(double value)
    {
        top = value;
    }

    public int TopInPixels
    {
        get
        {
            // Converts top from points back to pixels, adding 0.5 before truncating so that
            // positive values round: top 10 at 96 dpi gives 13.33 + 0.5, which becomes 13.
            // Negative values truncate toward zero instead.
            return (int)(top * sheet.GetColumnInfo().Dpi / 72d + 0.5);
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    internal string GetDisplayText()
    {
        ShapeKind kind = sheet.Mode();
        if (kind == ShapeKind.TextBox)
        {
            if (!sheet.HasExtraData())
            {
                return "";
            }
            return "";
        }
        if (kind == ShapeKind.Comment)
        {
            return "";
        }
        switch (kind)
        {
            case ShapeKind.CheckBox:
                return "";
            case ShapeKind.ComboBox:
                return "";
            case ShapeKind.ScrollBar:
                return "";
            case ShapeKind.Button:
                return "";
        }
        return "";
    }

    internal string GetQualifiedName()
    {
        // Concatenates as text, not as a sum: row count 3 and index 12 give "312".
        string suffix = sheet.GetSheetLayout().RowCount + "" + index;
        ShapeKind kind = sheet.Mode();
        if (kind == ShapeKind.TextBox || kind == ShapeKind.Comment)
        {
            return "" + suffix;
        }
        switch (kind)
        {
            case ShapeKind.CheckBox:
                return "" + suffix;
            case ShapeKind.ComboBox:
                // Combo boxes use only the row count, without the index.
                return "" + sheet.GetSheetLayout().RowCount;
            case ShapeKind.ScrollBar:
                return "";
            case ShapeKind.Button:
                return "" + suffix;
        }
        return "";
    }

    internal string GetRawValue()
    {
        ShapeKind kind = sheet.Mode();
        // Relies on the enum's numeric order. Kinds valued above Comment are handled here, and of
        // those only CheckBox and Button yield a title; any other gives null.
        if ((int)kind > (int)ShapeKind.Comment)
        {
            if (kind == ShapeKind.CheckBox)
            {
                // Each cast goes through object to a concrete type and throws InvalidCastException
                // if the drawing is not of that type.
                return ((VisibilityController)(object)sheet).Title();
            }
            if (kind == ShapeKind.Button)
            {
                return ((PageView2)(object)sheet).Title();
            }
            return null;
        }
        if (kind == ShapeKind.TextBox)
        {
            // Text boxes give their text through the segmenter returned by GetProps rather than
            // through a title.
            RangeSegmenter segmenter = ((WorksheetAccessor)(object)sheet).GetProps();
            return segmenter.Text();
        }
        if (kind == ShapeKind.Comment)
        {
            return ((SheetRecord3)(object)sheet).Title();
        }
        return null;
    }

    internal string GetCellText()
    {
        ShapeKind kind = sheet.Mode();
        // Only check boxes and combo boxes return a title; every other kind falls through to the
        // default return.
        switch (kind)
        {
            case ShapeKind.CheckBox:
                return ((VisibilityController)(object)sheet).Title();
            case ShapeKind.ComboBox:
                return ((DataItem)(object)sheet).Title();
        }
        return "";
    }

    internal ShapeKind Kind()
    {
        return sheet.Mode();
    }

    internal DrawingObject Sheet()
    {
        return sheet;
    }
}
