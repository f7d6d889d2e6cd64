/*
 * Holds one series entry of a text-item collection: a name, a column offset, an aggregate kind,
 * label, caption, subtitle and footer strings, and three format indices. Its workbook and absolute
 * column are derived on each access through the owning collection's sheet region. The public Name
 * and Kind setters also write into the region's cells: Name goes into the first row when the
 * region is unit scale, and Kind goes as formula text into the last row when the region is
 * collapsed. AssignName and AssignKind only set the field.
 */
using System;
using System.Text;

internal class ChartSeries5
{
    private TextItemCollection m_collection;
    private string m_name;
    internal TextLocation Anchor;
    internal int Order;
    private string m_tag;
    private int m_offset;
    private CellKind4 m_kind;
    private string m_label;
    private bool m_hasLabel;
    private string m_caption;
    private bool m_showCaption;
    internal byte[] RawHeader;
    internal byte[] RawData;
    internal int Priority;
    internal string Format;
    internal string Title;
    private string m_subtitle;
    private string m_footer;
    internal CellFormat7 Start;
    internal EntryCollection5 StartItems;
    internal CellFormat7 HeadCell;
    internal EntryCollection5 HeadItems;
    internal CellFormat7 TailCell;
    internal EntryCollection5 TailItems;
    internal int Level;
    internal uint Revision;
    /// <summary>
    /// Each slot is an index into the workbook format table, or -1 for none; CopyFrom relies on -1
    /// to skip re-adding.
    /// </summary>
    internal int[] ItemIndices = new int[] { -1, -1, -1 };
    internal int GroupId = -1;
    private int m_group = -1;

    internal bool IsReadOnly
    {
        get
        {
            return m_collection.ParentSheet().HasFormulaValue();
        }
    }

    internal ChartSeries5(TextItemCollection collection, string name, int offset)
    {
        m_name = name;
        m_collection = collection;
        m_offset = offset;
    }

    internal ChartSeries5(TextItemCollection collection)
    {
        m_collection = collection;
    }

    internal void CopyFrom(ChartSeries5 other)
    {
        WorkbookContext workbook = Workbook;
        m_name = other.m_name;
        m_offset = other.m_offset;
        Title = other.Title;
        Format = other.Format;
        m_kind = other.m_kind;
        m_caption = other.m_caption;
        m_showCaption = other.m_showCaption;
        m_hasLabel = other.m_hasLabel;
        m_label = other.m_label;
        m_footer = other.m_footer;
        m_subtitle = other.m_subtitle;
        // Indices are copied unchanged within one workbook. Across workbooks, each set format is
        // re-added to this workbook's table because the source index points into another table.
        // Anchor, Order, Priority, the raw byte arrays and the format and item fields are not
        // copied by this method.
        for (int i = 0; i < other.ItemIndices.Length; i++)
        {
            ItemIndices[i] = other.ItemIndices[i];
            if (other.ItemIndices[i] != -1 && workbook != other.Workbook)
            {
                ItemIndices[i] = workbook.Formats().AddFormat(other.Workbook.Formats().GetFormat(other.ItemIndices[i]));
            }
        }
    }

    private WorkbookContext Workbook
    {
        get
        {
            // Resolved through four hops on every access, so the series must belong to a
            // collection whose sheet has a book and an owner.
            return m_collection.ParentSheet().Book().Owner().Records();
        }
    }

    public string Name()
    {
            return m_name;
        }

    public void Name(string value)
    {
            m_name = value;
            SheetRegion region = m_collection.ParentSheet();
            if (region.IsUnitScale())
            {
                Allocator allocator = region.Book().Owner().Context();
                // The new name is written into the region's first-row cell at this series's
                // absolute column.
                allocator.GetCellFlagged(region.FirstRow(), Position(), false).ParseAndSetText(value);
            }
        }

    internal void AssignName(string value)
    {
        m_name = value;
    }

    internal void SetTag(string value)
    {
        m_tag = value;
    }

    internal int Offset()
    {
            return m_offset;
        }

    internal void Offset(int value)
    {
            m_offset = value;
        }

    internal int Position()
    {
            // The absolute column is the region's first column plus this series's offset; for
            // example, first column 3 and offset 2 give 5.
            return m_collection.ParentSheet().FirstColumn() + Offset();
        }

    public CellKind4 Kind()
    {
            return m_kind;
        }

    public void Kind(CellKind4 value)
    {
            // Returns early when the kind is unchanged, so no cell is rewritten.
            if (m_kind == value)
                return;
            SheetRegion region = m_collection.ParentSheet();
            m_kind = value;
            // The field is already updated at this point; only the cell write is skipped for a
            // region that is not collapsed.
            if (!region.IsCollapsed())
                return;
            Allocator allocator = region.Book().Owner().Context();
            Cell cell = allocator.GetCellFlagged(region.LastRow(), Position(), false);
            // A real kind puts the built formula text into the last-row cell, while None clears
            // the cell's value.
            if (value != CellKind4.None)
                cell.Text(BuildFormula(value));
            else
                cell.SetObject(null);
        }

    internal void AssignKind(CellKind4 value)
    {
        m_kind = value;
    }

    internal void SetSize(int width, int height)
    {
    }

    /// <summary>
    /// The text is the function number followed by two addresses, both at Position(): one at the
    /// range's first column and one at its first column plus width minus 1. For example, first
    /// column 2 and width 4 give 2 and 5.
    /// </summary>
    private string BuildFormula(CellKind4 kind)
    {
        StringBuilder builder = new StringBuilder("");
        int number = GetFunctionNumber(kind);
        builder.Append(number);
        builder.Append("");
        CellRange6 range = m_collection.ParentSheet().CreateRangeInfo();
        string address = FormatDetector.FormatCellAddress(range.FirstColumn, Position());
        builder.Append(address);
        builder.Append("");
        address = FormatDetector.FormatCellAddress(range.FirstColumn + range.Width() - 1, Position());
        builder.Append(address);
        builder.Append("");
        return builder.ToString();
    }

    /// <summary>
    /// Any kind not listed, including None, falls through to 109, the same number as Sum.
    /// </summary>
    private int GetFunctionNumber(CellKind4 kind)
    {
        switch (kind)
        {
            case CellKind4.Average:
                return 101;
            case CellKind4.Count:
                return 103;
            case CellKind4.CountNums:
                return 102;
            case CellKind4.Max:
                return 104;
            case CellKind4.Min:
                return 105;
            case CellKind4.Sum:
                return 109;
            case CellKind4.StdDev:
                return 107;
            case CellKind4.Var:
                return 110;
        }
        return 109;
    }

    public CellRange6 Range
    {
        get
        {
            return null;
        }
    }

    internal void SetLabel(string label, bool hasLabel)
    {
        m_hasLabel = hasLabel;
        m_label = label;
    }

    internal bool HasLabel
    {
        get
        {
            return m_hasLabel;
        }
    }

    internal string Label()
    {
            return m_label;
        }

    internal void SetCaption(string caption, bool showCaption)
    {
        m_showCaption = showCaption;
        m_caption = caption;
    }

    internal bool ShowCaption()
    {
            return m_showCaption;
        }

    internal string Caption()
    {
            return m_caption;
        }

    internal string Subtitle()
    {
            return m_subtitle;
        }

    internal void Subtitle(string value)
    {
            m_subtitle = value;
        }

    internal string Footer()
    {
            return m_footer;
        }

    internal void Footer(string value)
    {
            m_footer = value;
        }

    /// <summary>
    /// Returns null both for a null format and for one that captures no entries, so callers never
    /// receive an empty collection.
    /// </summary>
    internal EntryCollection5 BuildList(CellFormat7 format)
    {
        if (format == null)
            return null;
        EntryCollection5 list = new EntryCollection5();
        list.Capture(format);
        if (list.Count < 1)
            list = null;
        return list;
    }

    /// <summary>
    /// Created lazily on first read with Flags(0) and bound to this series's workbook; later reads
    /// return the same instance.
    /// </summary>
    internal CellFormat7 Head
    {
        get
        {
            if (HeadCell == null)
            {
                HeadCell = new CellFormat7(Workbook);
                HeadCell.Flags(0);
            }
            return HeadCell;
        }
    }

    /// <summary>
    /// Follows the same lazy pattern as Head, kept in TailCell.
    /// </summary>
    internal CellFormat7 Tail
    {
        get
        {
            if (TailCell == null)
            {
                TailCell = new CellFormat7(Workbook);
                TailCell.Flags(0);
            }
            return TailCell;
        }
    }

    /// <summary>
    /// Returns -1 until Group(int) assigns a value.
    /// </summary>
    internal int Group()
    {
            return m_group;
        }

    internal void Group(int value)
    {
            m_group = value;
        }
}
