/*
 * Represents a shape record on a sheet entry, built on ElementRecord with the host taken from the
 * entry's SheetRows(). Public setters check their values. SetLevel allows 2 to 6, SetDepth is
 * capped by the column of the entry's formula, and SetRatio is capped at 0.5 unless the entry's
 * kind is an auto shape or form control. Apply methods store values without these checks. Shape
 * data and the connector are created lazily. The shape's cell is found by adding its index to the
 * sheet's row count.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetShape : ElementRecord
{
    private CellEntry hostSheet;
    private bool isActive;
    private DataType2 style;
    private string caption;
    /// <summary>
    /// Level and depth both start at 2, the lowest value their setters accept.
    /// </summary>
    internal int level = 2;
    private int depth = 2;
    private double spacing;
    private double ratio;
    private bool isDrawn;
    private bool isVisible;
    private double offset;
    private CellFormat3 shapeData;
    private bool hasOffset;
    private int index;
    private ChartItem connector;

    internal CellEntry HostSheet()
    {
        return hostSheet;
    }

    internal void SetHostSheet(CellEntry entry)
    {
        hostSheet = entry;
    }

    internal SpreadsheetShape(CellEntry entry, DataType2 style)
        : base(entry.SheetRows().Host, entry)
    {
        this.style = style;
        isActive = true;
        // The third constructor skips this assignment, so a shape made with a caption starts
        // inactive, matching what SetCaption does for a non-empty caption.
        ApplyDefaults(entry);
        hostSheet = entry;
    }

    internal SpreadsheetShape(CellEntry entry)
        : base(entry.SheetRows().Host, entry)
    {
        isActive = true;
        ApplyDefaults(entry);
        hostSheet = entry;
    }

    internal SpreadsheetShape(CellEntry entry, DataType2 style, string caption)
        : base(entry.SheetRows().Host, entry)
    {
        this.style = style;
        this.caption = caption;
        ApplyDefaults(entry);
        hostSheet = entry;
    }

    private void ApplyDefaults(CellEntry entry)
    {
        // The default chosen depends on the host's content mode, with File95 taking a different
        // setting from every other mode.
        if (entry.SheetRows().Host.ContentMode == ContentMode.File95)
        {
            aoko(SortOrder3.Descending);
        }
        else
        {
            aole(0.75);
        }
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public DataType2 Style()
    {
        return style;
    }

    internal void SetStyle(DataType2 value)
    {
        style = value;
    }

    public string Caption()
    {
        return caption;
    }

    public void SetCaption(string value)
    {
        caption = value;
        // A null or empty caption leaves isActive unchanged, and any other caption clears it.
        if (value != null && value != "")
        {
            isActive = false;
        }
    }

    public int Level()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        // The range is inclusive, so 6 is stored and 7 throws.
        if (value >= 2 && value <= 6)
        {
            level = value;
            return;
        }
        throw new ArgumentException(RecordTableEnumerator.b("货", 12));
    }

    public int Depth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        int num = 0;
        // With no formula the upper bound stays 0, so every value fails the check below. With a
        // formula in column 5, values 2 to 5 are accepted.
        if (hostSheet.Formula() != null)
        {
            num = hostSheet.Formula().Column;
        }
        if (value < 2 || value > num)
        {
            throw new ArgumentException("oflWidth");
        }
        depth = value;
    }

    /// <summary>
    /// Stores the depth without range checks.
    /// </summary>
    internal void ApplyDepth(int value)
    {
        depth = value;
    }

    public double Spacing()
    {
        return spacing;
    }

    public void SetSpacing(double value)
    {
        if (value < 0.0)
        {
            throw new ArgumentException("borderWeight");
        }
        spacing = value;
    }

    public double Ratio()
    {
        return ratio;
    }

    public void SetRatio(double value)
    {
        if (value < 0.0)
        {
            throw new ArgumentException("value");
        }
        // For example, 0.6 is rejected for an ordinary kind but accepted for an auto shape or form
        // control. Negative values always throw.
        if (value > 0.5 && !ShapeCollection2.IsAutoShapeType(hostSheet.ValueKind()) && !ShapeCollection2.IsFormControl(hostSheet.ValueKind()))
        {
            throw new ArgumentException("value");
        }
        ratio = value;
    }

    /// <summary>
    /// Stores the ratio without the range checks SetRatio applies.
    /// </summary>
    internal void ApplyRatio(double value)
    {
        ratio = value;
    }

    public bool IsDrawn()
    {
        return isDrawn;
    }

    public void SetIsDrawn(bool value)
    {
        // Shape data is created only when the flag is turned on. Turning it off keeps any existing
        // data.
        if (value && shapeData == null)
        {
            shapeData = new CellFormat3(this, hostSheet.SheetRows().Host);
        }
        isDrawn = value;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        if (value && shapeData == null)
        {
            shapeData = new CellFormat3(this, hostSheet.SheetRows().Host);
        }
        isVisible = value;
    }

    public double Offset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
        // The flag lets callers tell an offset that was set to 0 from one that was never set.
        hasOffset = true;
    }

    public CellFormat3 EnsureShapeData()
    {
        if (shapeData == null)
        {
            shapeData = new CellFormat3(this, hostSheet.SheetRows().Host);
        }
        return shapeData;
    }

    internal CellFormat3 CurrentShapeData()
    {
        return shapeData;
    }

    internal bool HasOffset()
    {
        return hasOffset;
    }

    internal int Index()
    {
        return index;
    }

    internal void SetIndex(int value)
    {
        index = value;
    }

    internal void ApplyIndex(int value)
    {
        index = value;
    }

    public CellRef CurrentCell()
    {
        PageCollection put = hostSheet.SheetRows().Host.put().Items;
        // Index 3 on a sheet with 10 rows looks up key 13, adding an entry if none exists.
        return put.GetOrAdd(index + hostSheet.SheetRows().Count);
    }

    internal CellRef GetCellOrNull()
    {
        // Returns null before reading Items when PeekItems() reports no collection. Unlike
        // CurrentCell, it uses Find, which does not add an entry.
        if (hostSheet.SheetRows().Host.put().PeekItems() == null)
        {
            return null;
        }
        PageCollection put = hostSheet.SheetRows().Host.put().Items;
        return put.Find(index + hostSheet.SheetRows().Count);
    }

    internal void CopyFrom(SpreadsheetShape source)
    {
        aoko(source);
        if (source.connector != null)
        {
            // Gives the copy its own connector, owned by this shape, and copies the source's
            // connector into it instead of sharing the source's object.
            connector = new ChartItem(hostSheet.CurrentRecord().Owner().GetOwner(), this, ChartElementType.Shape);
            connector.CopyFrom(source.connector);
        }
    }

    internal ChartItem GetConnector()
    {
        // Created on first request with this shape as its owner, then reused.
        if (connector == null)
        {
            connector = new ChartItem(hostSheet.CurrentRecord().Owner().GetOwner(), this, ChartElementType.Shape);
        }
        return connector;
    }
}
