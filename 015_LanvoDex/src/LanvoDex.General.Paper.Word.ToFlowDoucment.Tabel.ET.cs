/// <summary>
/// Lays out this container's child elements as a strip of cells along one axis and returns the
/// result as a RenderedItem built on a grid covering Bounds. CreateLayout drives the work:
/// ArrangeElements first moves overlapping elements into container elements, then the remaining
/// children are sorted by Left when IsEnabled is true or by Top otherwise, and each becomes a cell.
/// A positive distance between consecutive children produces an extra gap grid. Rendered items are
/// attached or wrapped directly, and other elements go through PlaceElement. PlaceElement records
/// each new cell in ᜂ so that a following text block overlapping it horizontally is merged into
/// that cell.
/// </summary>
internal class LayoutEngine : sprό
{
    /// <summary>
    /// Fixed at construction and never changed; true selects horizontal ordering (by Left, gaps
    /// across width), false selects vertical ordering.
    /// </summary>
    private bool isEnabled;
    private ElementCollection2 elements;

// Constructors:

    internal LayoutEngine(bool enabled)
    {
        isEnabled = enabled;
    }

// Properties:

    internal bool IsEnabled
    {
        get { return isEnabled; }
    }

    internal ElementCollection2 Elements
    {
        get { return elements; }
        set { elements = value; }
    }

// Methods:

    internal RenderedItem CreateLayout()
    {
        ᜣ();
        // The outer grid gets the opposite orientation flag to the gap and cell grids created
        // below.
        sprᴕ grid = CreateGrid(Bounds, !IsEnabled);
        RenderedItem result = new RenderedItem(grid);
        ArrangeElements();
        // Empty means no element has been processed yet, so no gap is measured before the first
        // one.
        System.Drawing.RectangleF previousBounds = System.Drawing.RectangleF.Empty; // Рамка предыдущего столбца
        ElementCollection sorted;
        if (IsEnabled)
        {
            sorted = base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }
        foreach (IElementWrapper element in sorted)
        {
            if (previousBounds != System.Drawing.RectangleF.Empty)
            {
                float gap; // Разница с рамкой предыдущей строки или столбца
                if (IsEnabled)
                {
                    // For example, a previous right edge of 100 and a left edge of 120 give a gap
                    // of 20, producing gap bounds (100, Bounds.Top, 20, Bounds.Height).
                    gap = element.ᜇ().ᜆ().Left - previousBounds.Right;
                }
                else
                {
                    gap = element.ᜇ().ᜆ().Top - previousBounds.Bottom;
                }
                // Touching or overlapping neighbours give zero or a negative value and get no gap
                // cell.
                if (gap > 0f)
                {
                    System.Drawing.RectangleF gapBounds;
                    if (IsEnabled)
                    {
                        gapBounds = new System.Drawing.RectangleF(previousBounds.Right, Bounds.Top, gap, Bounds.Height);
                    }
                    else
                    {
                        gapBounds = new System.Drawing.RectangleF(Bounds.Left, previousBounds.Bottom, Bounds.Width, gap);
                    }
                    sprᴕ gapGrid = CreateGrid(gapBounds, IsEnabled);
                    gapGrid.ᜁ(true);
                    gapGrid.ᜀ(false);
                    RenderedItem gapItem = new RenderedItem(gapGrid);
                    grid.ᜀ(gapGrid);
                    result.TryAdd(gapItem);
                }
            }
            // Updated for every element, whichever branch places it, so the next gap is measured
            // from this element's edge.
            previousBounds = element.ᜇ().ᜆ();
            if (element.ᜇ() is RenderedItem)
            {
                RenderedItem item = (RenderedItem)element.ᜇ();
                // When the two ᜁ() values match, the item is wrapped in its own grid; otherwise it
                // is added as-is and its Source grid is attached to the outer grid.
                if (grid.ᜁ() == item.Source.ᜁ())
                {
                    result.TryAdd(WrapItem(item, grid));
                }
                else
                {
                    result.TryAdd(item);
                    grid.ᜀ(item.Source);
                }
            }
            else
            {
                PlaceElement(element, result, grid);
            }
        }
        result.ᜅ(ᜦ());
        return result;
    }

    /// <summary>
    /// Creates a grid over the item's own bounds, links it under parentGrid, and attaches the
    /// item's Source to that new grid, returning the wrapper that holds the item.
    /// </summary>
    private RenderedItem WrapItem(RenderedItem item, sprᴕ parentGrid)
    {
        sprᴕ grid = CreateGrid(item.Bounds, IsEnabled);
        grid.ᜀ(false);
        RenderedItem wrapper = new RenderedItem(grid);
        parentGrid.ᜀ(grid);
        wrapper.TryAdd(item);
        grid.ᜀ(item.Source);
        return wrapper;
    }

    private void ArrangeElements()
    {
        // Elements that are already RenderedItem are skipped; for others, neighbours are gathered
        // with a 0.5 factor on the axis selected by IsEnabled.
        foreach (IElementWrapper element in this)
        {
            if (element.ᜇ() is RenderedItem)
            {
                continue;
            }
            ElementCollection overlapping;
            if (IsEnabled)
            {
                overlapping = ᜅ(element, 0.5f, 0f);
            }
            else
            {
                overlapping = ᜆ(element, 0f, 0.5f);
            }
            overlapping.ᜁ(FilterByContainment(element, IsEnabled, overlapping));
            if (overlapping.ᜇ())
            {
                continue;
            }
            // Only a sprό element can absorb the overlapping elements; anything else is left
            // unchanged.
            sprό container = element.ᜇ() as sprό;
            if (container == null)
            {
                continue;
            }
            foreach (IElementWrapper inner in overlapping)
            {
                container.TryAdd(inner.ᜇ());
                inner.ᜆ();
            }
        }
    }

    /// <summary>
    /// Returns a new collection with the candidates that pass the spr៎ test for the chosen axis;
    /// candidates itself is not modified.
    /// </summary>
    private static ElementCollection FilterByContainment(IElementWrapper target, bool horizontal, ElementCollection candidates)
    {
        ElementCollection result = new ElementCollection();
        foreach (IElementWrapper candidate in candidates)
        {
            bool matches;
            if (horizontal)
            {
                matches = spr៎.ᜋ(candidate.ᜇ(), target.ᜇ());
            }
            else
            {
                matches = spr៎.ᜊ(candidate.ᜇ(), target.ᜇ());
            }
            if (matches)
            {
                result.ᜄ(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// RectangleF is a struct, so rect is a copy and only the returned value carries the change. It
    /// keeps the rectangle's extent on the ordering axis and spans Bounds fully on the other axis.
    /// </summary>
    private System.Drawing.RectangleF StretchToBounds(System.Drawing.RectangleF rect)
    {
        if (IsEnabled)    // Растянем высоту
        {
            rect.Height = Bounds.Height;
            rect.Location = new System.Drawing.PointF(rect.Location.X, Bounds.Location.Y);
        }
        else         // Растянем ширину
        {
            rect.Width = Bounds.Width;
            rect.Location = new System.Drawing.PointF(Bounds.Location.X, rect.Location.Y);
        }
        return rect;
    }

    /// <summary>
    /// Flattens the block with ItemFlattener, runs the pieces through ElementAdapter and
    /// ElementSorter, then adds them to target in the resulting order.
    /// </summary>
    private void ArrangeBlock(TextBlock2 block, sprό target)
    {
        System.Collections.ArrayList lines = ItemFlattener.ᜀ(block, false);
        ElementCollection2 collection = new ElementCollection2();
        foreach (TextBlock2 line in lines)
        {
            collection.TryAdd(line);
        }
        ElementAdapter adapter = new ElementAdapter(collection);
        collection.ᜀ(adapter.ᜇ());
        ElementSorter.ᜂ(collection);
        foreach (IElementWrapper wrapper in collection)
        {
            target.TryAdd(wrapper.ᜇ());
        }
    }

    /// <summary>
    /// Moves second onto first's Y and height so the intersection measures only horizontal overlap.
    /// For example, X 0 width 50 against X 30 width 40 gives 20; disjoint ranges give an empty
    /// rectangle of width 0.
    /// </summary>
    private static float OverlapWidth(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        return System.Drawing.RectangleF.Intersect(first, new System.Drawing.RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void PlaceElement(IElementWrapper element, RenderedItem parent, sprᴕ grid)
    {
        // An overlap of more than 1 unit with the last cell merges this text block's children into
        // that cell and returns early, so ᜂ stays unchanged.
        if (ᜂ != null && element.ᜇ() is TextBlock2)
        {
            float overlap = OverlapWidth(ᜂ.Bounds, element.ᜇ().ᜆ());
            if (overlap > 1f)
            {
                foreach (IElementWrapper child in element.ᜇ())
                {
                    ᜂ.TryAdd(child.ᜇ());
                }
                return;
            }
        }
        System.Drawing.RectangleF cellBounds = StretchToBounds(element.ᜇ().ᜆ());
        sprᴕ cellGrid = CreateGrid(cellBounds, IsEnabled);
        cellGrid.ᜀ(false);
        RenderedItem cell = new RenderedItem(cellGrid);
        grid.ᜀ(cellGrid);
        if (element.ᜇ() is TextBlock2)
        {
            ArrangeBlock((TextBlock2)element.ᜇ(), cell);
        }
        else if (element.ᜇ() is LayoutEngine)
        {
            // The nested engine is always horizontal, whatever this engine's setting.
            LayoutEngine nested = new LayoutEngine(true);
            nested.ᜅ(element.ᜇ().ᜦ());
            foreach (IElementWrapper child in element.ᜇ())
            {
                TextBlock2 childBlock = child.ᜇ() as TextBlock2;
                if (childBlock == null)
                {
                    nested.TryAdd(child.ᜇ());
                }
                else
                {
                    ArrangeBlock(childBlock, nested);
                }
                cell.TryAdd(nested);
            }
        }
        else
        {
            cell.TryAdd(element.ᜇ());
        }
        parent.TryAdd(cell);
        // Records this cell as the merge target for the next element.
        ᜂ = cell;
    }

    private static sprᴕ CreateGrid(System.Drawing.RectangleF bounds, bool horizontal)
    {
        sprᩨ[] corners = new RectangleSplitter(bounds).ᜋ();    // Координаты помещаемой сетки
        // The splitter's four points are passed in the order 3, 0, 1, 2.
        return new sprᴕ(corners[3], corners[0], corners[1], corners[2], horizontal);
    }

    internal override void Render(sprᶇ canvas)
    {
        base.Render(canvas);
        spr៌.ᜀ(canvas, Bounds, spr៌.ᜄ);
    }

    /// <summary>
    /// Always false when IsEnabled is false; otherwise true as soon as one element's spr៎.ᜁ value
    /// is below 1.3.
    /// </summary>
    internal bool HasSmallElements()
    {
        bool result = false;
        if (!IsEnabled)
        {
            return result;
        }
        foreach (IElementWrapper element in this)
        {
            if (spr៎.ᜁ(element.ᜇ()) < 1.3f)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Always false when IsEnabled is false; otherwise true unless some element exceeds 1.3, so an
    /// empty collection yields true.
    /// </summary>
    internal bool HasLargeElements()
    {
        bool result = true;
        if (!IsEnabled)
        {
            return false;
        }
        foreach (IElementWrapper element in this)
        {
            if (spr៎.ᜁ(element.ᜇ()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
