/*
 * Keeps per-node flags and lazily built helper objects for one SheetContext. The current FontInfo2
 * item is created on first request, either copied from the workbook entry named by selectedIndex
 * or given default settings. The expanded flag controls whether that item carries a LayoutCursor
 * tag. The sorter and formatter are created on first access. CopyFrom deep-copies the item,
 * cursor, sorter and formatter, so the copy owns its own objects.
 */
using System.Runtime.CompilerServices;

internal class NodeState
{
    private SheetContext context;
    private FontInfo2 currentItem;
    private CellStyle3 data;
    private ElementRecord sorter;
    private ChartItem formatter;
    /// <summary>
    /// -1 means no workbook entry is selected.
    /// </summary>
    private int selectedIndex = -1;
    private bool expanded = true;
    private bool enabled = true;
    private bool selectable = true;
    private bool checkable = true;
    private bool editable = true;

    internal NodeState(SheetContext context)
    {
        this.context = context;
    }

    internal void CopyFrom(NodeState source)
    {
        this.expanded = source.expanded;
        // The selection is not carried over. Instead, the source's resolved item is copied into an
        // item this node owns, and reading source.CurrentItem() can build that item on the source
        // first.
        this.selectedIndex = -1;
        this.data = source.data;
        if (source.currentItem != null || source.selectedIndex != -1)
        {
            this.currentItem = new FontInfo2(this.context.Workbook, null, true);
            this.currentItem.CopyFrom(source.CurrentItem());
            // A new LayoutCursor copy is attached so the two nodes do not hold the same cursor
            // object. It is copied only when the source is expanded and its item has a tag.
            if (source.CurrentItem().Tag() != null && source.expanded)
            {
                LayoutCursor sourceCursor = (LayoutCursor)source.CurrentItem().Tag();
                LayoutCursor cursor = new LayoutCursor(this.context, 0, false);
                cursor.CopyFrom(sourceCursor);
                this.currentItem.Tag(cursor);
            }
        }
        else
        {
            this.currentItem = null;
        }

        this.enabled = source.enabled;
        this.checkable = source.checkable;
        this.selectable = source.selectable;
        this.editable = source.editable;

        if (source.sorter != null)
        {
            this.sorter = new ElementRecord(this.context, this);
            this.sorter.aoko(source.sorter);
        }
        else
        {
            this.sorter = null;
        }

        // Unlike sorter, an existing formatter is left in place when the source has none.
        if (source.formatter != null)
        {
            this.formatter = new ChartItem(this.context, this, ChartElementType.TextArea);
            this.formatter.CopyFrom(source.formatter);
        }
    }

    [SpecialName]
    public FontInfo2 CurrentItem()
    {
        if (this.currentItem == null)
        {
            this.currentItem = new FontInfo2(this.context.Workbook, null, true);
            // Size 10 is the default. A selected entry copied in below can overwrite it.
            this.currentItem.SetIntegerSize(10);
            if (this.selectedIndex != -1)
            {
                System.Collections.ArrayList arrayList = this.context.Workbook.rht();
                // Indices up to 4 are used as given, and larger ones shift down by one: 4 reads
                // entry 4, 6 reads entry 5, and 5 also reads entry 4.
                int index = (this.selectedIndex <= 4) ? this.selectedIndex : (this.selectedIndex - 1);
                FontInfo2 child = (FontInfo2)arrayList[index];
                this.currentItem.CopyFrom(child);
                this.currentItem.formatData.IsThemeBased = true;
                LayoutCursor cursor = this.context.pto(this.selectedIndex);
                if (cursor != null)
                {
                    LayoutCursor child2 = new LayoutCursor(cursor.Host, 0, false);
                    child2.CopyFrom(cursor);
                    this.currentItem.Tag(child2);
                }
            }
            else if (this.IsExpanded())
            {
                // With no selection, an expanded node gets a cursor sized from the new item, 10 at
                // this point.
                this.currentItem.Tag(new LayoutCursor(this.context, this.currentItem.IntegerSize(), true));
            }
        }
        return this.currentItem;
    }

    /// <summary>
    /// Creates nothing. It returns the built item, or else the workbook entry from rgc() at the raw
    /// selectedIndex without the shift used in CurrentItem, or else null.
    /// </summary>
    internal FontInfo2 ResolveItem()
    {
        FontInfo2 result;
        if (this.currentItem != null)
        {
            result = this.currentItem;
        }
        else if (this.selectedIndex != -1)
        {
            result = this.context.Workbook.rgc(this.selectedIndex);
        }
        else
        {
            result = null;
        }
        return result;
    }

    [SpecialName]
    internal int SelectedIndex()
    {
        return this.selectedIndex;
    }

    [SpecialName]
    internal void SelectedIndex(int value)
    {
        this.selectedIndex = value;
    }

    internal void SetExpanded(bool value)
    {
        this.expanded = value;
    }

    [SpecialName]
    public bool IsExpanded()
    {
        return this.expanded;
    }

    [SpecialName]
    public void ApplyExpandedState(bool value)
    {
        // Collapsing calls CurrentItem(), which may build the item just to clear its tag.
        // Expanding replaces the tag only if an item already exists. SetExpanded, by contrast,
        // only changes the flag.
        if (!value)
        {
            this.CurrentItem().Tag(null);
        }
        else if (this.currentItem != null)
        {
            LayoutCursor child = new LayoutCursor(this.context, this.currentItem.IntegerSize(), true);
            this.currentItem.Tag(child);
        }
        this.expanded = value;
    }

    [SpecialName]
    public CellStyle3 Data()
    {
        return this.data;
    }

    [SpecialName]
    public void SetData(CellStyle3 value)
    {
        this.data = value;
    }

    [SpecialName]
    public CellStyle3 ResolveData()
    {
        return this.data;
    }

    [SpecialName]
    public void AssignData(CellStyle3 value)
    {
        this.data = value;
    }

    [SpecialName]
    public bool IsEnabled()
    {
        return this.enabled;
    }

    [SpecialName]
    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    [SpecialName]
    public bool IsSelectable()
    {
        return this.selectable;
    }

    [SpecialName]
    public void SetSelectable(bool value)
    {
        this.selectable = value;
    }

    [SpecialName]
    public bool IsCheckable()
    {
        return this.checkable;
    }

    [SpecialName]
    public void SetCheckable(bool value)
    {
        this.checkable = value;
    }

    [SpecialName]
    public bool IsEditable()
    {
        return this.editable;
    }

    [SpecialName]
    public void SetEditable(bool value)
    {
        this.editable = value;
    }

    [SpecialName]
    public ElementRecord GetSorter()
    {
        if (this.sorter == null)
        {
            this.sorter = new ElementRecord(this.context, this);
        }
        return this.sorter;
    }

    /// <summary>
    /// Returns null when no sorter has been created, while GetSorter would create one.
    /// </summary>
    internal ElementRecord PeekSorter()
    {
        return this.sorter;
    }

    [SpecialName]
    internal ChartItem GetFormatter()
    {
        if (this.formatter == null)
        {
            this.formatter = new ChartItem(this.context, this, ChartElementType.TextArea);
        }
        return this.formatter;
    }
}
