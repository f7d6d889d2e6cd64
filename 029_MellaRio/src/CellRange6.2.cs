using System;

using System.Collections;



using System.Runtime;


internal partial class CellRange6
{
    private string
        label;
    private float
        scale;
    private bool
        isVisible = true;
    private bool
        isLocked;
    private bool
        isSelected;
    private SheetShape
        parent;
    internal Hashtable
        attributes;
    private ShapeBorderEdge
        top;
    private ShapeBorderEdge
        bottom;
    private ShapeBorderEdge
        left;
    private ShapeBorderEdge
        right;
    public ShapeBorderEdge
        DiagonalDown;
    public ShapeBorderEdge
        DiagonalUp;
    private SplitSegment
        style;
    private int
        index;
    private bool
        isDirty;
    private Alignment7
        startLine;
    private Alignment7
        endLine;
    private Cell3
        content;
    private CellType2
        margin;
    private string
        name;
    private int
        row;
    private int
        column;
    private int
        rowCount;
    private int
        offset;
    private int
        columnCount;
    private Block
        owner;
    private bool
        isHidden;
    private PageBounds2
        cache;
    private CellData2
        observer;
    private string
        key;
    internal string
        text =
            "";
    private ArrayList
        children;
    private int
        level;
    internal int
        direction = 1;

    public bool
        IsVisible()
    {
        return
            isVisible;
    }

    public void
        IsVisible(bool
            value)
    {
        isVisible =
            value;
    }

    public float
        Scale()
    {
        return
            scale;
    }

    public void
        Scale(float
            value)
    {
        scale =
            value;
    }

    public string
        Label()
    {
        if
        (isVisible)
        {
            return
                label;
        }

        if
        (label ==
         "")
        {
            return
                "";
        }

        return
            label;
    }

    public void
        Label(string
            value)
    {
        label =
            value;
    }

    internal bool
        IsLocked()
    {
        return
            isLocked;
    }

    internal void
        IsLocked(bool
            value)
    {
        isLocked =
            value;
    }

    internal bool
        IsSelected()
    {
        return
            isSelected;
    }

    internal void
        IsSelected(bool
            value)
    {
        isSelected =
            value;
    }

    public SheetShape
        Parent()
    {
        return
            parent;
    }

    public void
        Parent(SheetShape
            value)
    {
        parent =
            value;
    }

    public ShapeBorderEdge
        Top()
    {
        return
            top;
    }

    public void
        Top(ShapeBorderEdge
            value)
    {
        top =
            value;
    }

    public ShapeBorderEdge
        Bottom()
    {
        return
            bottom;
    }

    public void
        Bottom(ShapeBorderEdge
            value)
    {
        bottom =
            value;
    }

    public ShapeBorderEdge
        Left()
    {
        return
            left;
    }

    public void
        Left(ShapeBorderEdge
            value)
    {
        left =
            value;
    }

    public ShapeBorderEdge
        Right()
    {
        return
            right;
    }

    public void
        Right(ShapeBorderEdge
            value)
    {
        right =
            value;
    }

    internal SplitSegment
        Style()
    {
        return
            style;
    }

    internal void
        Style(SplitSegment
            value)
    {
        style =
            value;
    }

    internal bool
        HasBorders()
    {
        if
        (top !=
         null &&
         top.Pattern() !=
         0)
        {
            return
                true;
        }

        if
        (bottom !=
         null &&
         bottom.Pattern() !=
         0)
        {
            return
                true;
        }

        if
        (right !=
         null &&
         right.Pattern() !=
         0)
        {
            return
                true;
        }

        if
        (left !=
         null &&
         left.Pattern() !=
         0)
        {
            return
                true;
        }

        return
            false;
    }

    public int
        Index()
    {
        return
            index;
    }

    public void
        Index(int
            value)
    {
        index =
            value;
    }

    public bool
        IsDirty()
    {
        return
            isDirty;
    }

    public void
        IsDirty(bool
            value)
    {
        isDirty =
            value;
    }

    public Alignment7
        StartLine()
    {
        return
            startLine;
    }

    public void
        StartLine(Alignment7
            value)
    {
        startLine =
            value;
    }

    public Alignment7
        EndLine()
    {
        return
            endLine;
    }

    public void
        EndLine(Alignment7
            value)
    {
        endLine =
            value;
    }

    public Cell3
        Content()
    {
        return
            content;
    }

    public void
        Content(Cell3
            value)
    {
        content =
            value;
    }

    public CellType2
        Margin()
    {
        return
            margin;
    }

    public void
        Margin(CellType2
            value)
    {
        margin =
            value;
    }

#if CELLRANGE6_LAYOUT_NAME
    // Repeats the Name()/Name(string) of CellRange6.cs (the range name m_name, kept in the workbook names).
    public string
        Name()
    {
        return
            name;
    }

    public void
        Name(string
            value)
    {
        name =
            value;
    }
#endif

    internal bool
        HasName()
    {
        return
            name !=
            null &&
            name !=
            "";
    }

    public int
        Row()
    {
        return
            row;
    }

    public void
        Row(int
            value)
    {
        row =
            value;
    }

    public int
        Column()
    {
        return
            column;
    }

    public void
        Column(int
            value)
    {
        column =
            value;
    }

    public int
        RowCount()
    {
        return
            rowCount;
    }

    public void
        RowCount(int
            value)
    {
        rowCount =
            value;
    }

    internal int
        Offset()
    {
        return
            offset;
    }

    internal void
        Offset(int
            value)
    {
        offset =
            value;
    }

    public int
        ColumnCount()
    {
        return
            columnCount;
    }

    public void
        ColumnCount(int
            value)
    {
        columnCount =
            value;
    }

    public bool
        HasOwner()
    {
        return
            owner !=
            null;
    }

    public Block
        Owner()
    {
        return
            owner;
    }

    public void
        Owner(Block
            value)
    {
        owner =
            value;
    }

    public bool
        IsHidden()
    {
        return
            isHidden;
    }

    public void
        IsHidden(bool
            value)
    {
        isHidden =
            value;
    }

    public PageBounds2
        Cache()
    {
        return
            cache;
    }

    public void
        Cache(PageBounds2
            value)
    {
        cache =
            value;
    }

    public CellData2
        Observer()
    {
        return
            observer;
    }

    public void
        Observer(CellData2
            value)
    {
        observer =
            value;
    }

    internal string
        Key()
    {
        return
            key;
    }

    internal void
        Key(string
            value)
    {
        key =
            value;
    }

    internal
        CellRange6
            (int
                row,
             int
                 column)
    {
        this.row =
            row;
        this.column =
            column;
        rowCount =
            1;
        columnCount =
            1;
        index =
            -1;
    }

    internal CellRange6()
    {
        rowCount =
            1;
        columnCount =
            1;
        index =
            -1;
    }

    internal bool
        IsContentTruncated()
    {
        return
            Content() !=
            null &&
            Content().ValueKind() !=
            CellKind6.Blank;
    }

    internal ArrayList
        Children()
    {
        return
            children;
    }

    internal void
        Children(ArrayList
            value)
    {
        children =
            value;
    }

    internal int
        Level()
    {
        return
            level;
    }

    internal void
        Level(int
            value)
    {
        level =
            value;
    }

    internal bool
        ContainsRowAt(int
            rowIndex,
        SheetShape
            fallback)
    {
        SheetShape
            shape =
                (parent !=
                 null)
                    ? parent
                    : fallback;
        if
        (shape.IsLinked())
        {
            return
                true;
        }

        if
        (rowIndex >
         level)
        {
            return
                true;
        }

        return
            false;
    }

    internal bool
        IsBlocked()
    {
        if
        (isDirty)
        {
            return
                false;
        }

        if
        (IsContentTruncated())
        {
            return
                false;
        }

        if
        (IsHidden())
        {
            return
                false;
        }

        return
            StartLine() !=
            Alignment7
                .Distributed;
    }

    internal bool
        Overlaps(CellRange6
                 other,
             SheetShape
                 shape)
    {
        if
        (other.IsDirty())
        {
            return
                false;
        }

        if
        (IsContentTruncated())
        {
            return
                false;
        }

        if
        (IsSelected())
        {
            return
                false;
        }

        return
            true;
    }

    internal int
        ContentWidth()
    {
        if (IsHidden() !=
            false)
        {
            return
                cache.Width;
        }

        return
            column;
    }

    internal double
        TotalExtent(SheetContext
                 context,
             int
                 first,
             int
                 last,
             int count)
    {
        var
            total =
                0d;
        context.GetDataWriter()
            .GetCellStore();
        for
        (var
            i =
                first;
            i <
            first +
            count;
            i++)
        {
            SpreadsheetUtilities.ValidateRowIndex(i);
            if
            (i >
             last)
            {
                break;
            }

            total +=
                context.GetDataWriter()
                    .GetRowHeight2(i);
        }

        return
            total;
    }

    internal int
        TotalLength(SheetContext
                 context,
             int
                 first,
             int
                 last,
             int count)
    {
        var
            total =
                0;
        context.GetDataWriter()
            .GetCellStore();
        for
        (var
            i =
                first;
            i <
            first +
            count;
            i++)
        {
            SpreadsheetUtilities.ValidateRowIndex(i);
            if
            (i >
             last)
            {
                break;
            }

            total +=
                context.GetDataWriter()
                    .GetRowHeightTwips(i);
        }

        return
            total;
    }

    internal double
        MeasureHeight(SheetDataWriter
                 writer)
    {
        var
            total =
                writer.GetColumnWidthInches(Column()) *
                72;
        var
            i =
                1;
        var
            j =
                Column() +
                1;
        while (i <
               ColumnCount())
        {
            if
            (j >
             writer.ResolveBaseIndex(0))
            {
                break;
            }

            var
                k =
                    writer.GetColumnWidthInches(j);
            if
            (k !=
             0d)
            {
                total +=
                    k *
                    72;
            }
            else
            {
                i--;
            }

            i++;
            j++;
        }

        return
            total;
    }

    internal int
        MeasureWidth(SheetDataWriter
                 writer)
    {
        var
            start =
                Column();
        if
        (direction <
         0)
        {
            start =
                Column() -
                (ColumnCount() -
                 1);
            if
            (start <
             0)
            {
                start =
                    0;
            }
        }

        var
            total =
                0;
        if
        (direction >
         0)
        {
            var
                skipped =
                    0;
            for
            (var
                i =
                    start;
                i <
                Column() +
                ColumnCount() +
                skipped &&
                i <=
                16383;
                i++)
            {
                var
                    width =
                        writer.GetColumnWidth2(i);
                if
                (width ==
                 0)
                {
                    skipped++;
                }

                total +=
                    width;
            }
        }
        else
        {
            for
            (var
                i =
                    start;
                i <=
                Column() &&
                i <=
                16383;
                i++)
            {
                total +=
                    writer.GetColumnWidth2(i);
            }
        }

        return
            total;
    }
}
