/*
 * Keeps a named list of CellRange5 ranges for a ColumnSet, with an optional prefix, a description
 * and raw Data. Setting Prefix also sets a numeric PrefixId looked up through CodeTable. The
 * ranges are stored boxed in an ArrayList, and ToArray and GetFirstItem read them back as
 * CellRange5 values.
 */
using System.Collections;

internal class RangeGroup
{
    private string name;
    private ArrayList items;
    private string prefix;
    private ushort prefixId;
    private ColumnSet owner;
    private string description;
    internal byte[] Data;

    internal RangeGroup(ColumnSet owner)
    {
        this.owner = owner;
        items = new ArrayList();
    }

    internal RangeGroup(ColumnSet owner, string name, CellRange5 range)
    {
        this.owner = owner;
        this.name = name;
        items = new ArrayList();
        items.Add(range);
    }

    /// <summary>
    /// The ranges are copied into a new list, so later changes to the caller's ArrayList do not
    /// affect this group.
    /// </summary>
    internal RangeGroup(ColumnSet owner, string name, ArrayList ranges)
    {
        this.owner = owner;
        this.name = name;
        items = new ArrayList();
        items.AddRange(ranges);
    }

    /// <summary>
    /// Appends the source's ranges after any ranges already here rather than replacing them.
    /// PrefixId is copied as stored, not looked up again, and owner and Data are not copied.
    /// </summary>
    internal void CopyFrom(RangeGroup source)
    {
        name = source.name;
        prefix = source.prefix;
        prefixId = source.prefixId;
        description = source.description;
        for (int i = 0; i < source.items.Count; i++)
        {
            CellRange5 range = (CellRange5)source.items[i];
            // Each range is rebuilt field by field, so the copy carries only these four
            // coordinates.
            CellRange5 copy = default(CellRange5);
            copy.firstColumn = range.firstColumn;
            copy.firstRow = range.firstRow;
            copy.lastColumn = range.lastColumn;
            copy.lastRow = range.lastRow;
            items.Add(copy);
        }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// Throws when the group holds no ranges, because it reads index 0 directly.
    /// </summary>
    public CellRange5 GetFirstItem()
    {
        return (CellRange5)items[0];
    }

    /// <summary>
    /// CopyTo unboxes each entry, so every item must be a CellRange5 or the call throws.
    /// </summary>
    public CellRange5[] ToArray()
    {
        CellRange5[] result = new CellRange5[items.Count];
        items.CopyTo(result);
        return result;
    }

    internal ArrayList Items
    {
        get { return items; }
    }

    public void AddNewItem(int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        CellRange5 range = default(CellRange5);
        range.firstColumn = firstColumn;
        range.firstRow = firstRow;
        range.lastColumn = lastColumn;
        range.lastRow = lastRow;
        items.Add(range);
    }

    internal void AddItem(CellRange5 range)
    {
        items.Add(range);
    }

    public string Prefix
    {
        get { return prefix; }
        set
        {
            prefix = value;
            // A null or empty prefix gives PrefixId 0; any other text takes its index from
            // CodeTable.
            if (value != null && value != "")
            {
                prefixId = (ushort)CodeTable.GetIndex(value);
            }
            else
            {
                prefixId = 0;
            }
        }
    }

    internal ushort PrefixId
    {
        get { return prefixId; }
        // Setting the id directly does not change Prefix, so the two can differ.
        set { prefixId = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }
}
