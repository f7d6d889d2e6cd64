/*
 * Turns a SizedShape into a PageLayoutBuilder tree and passes it to a mode-specific page layout,
 * which writes into a shared StackedLayoutElement document. The constructor applies the option
 * defaults, builds the LayoutContext2 and picks the page layout, so Recognize can only run after
 * it. Document returns what the context has gathered. BuildLayout makes a TextFlowLayout and a
 * builder from the shape, marks covered items, runs the ItemProcessor passes and lays out with
 * ElementLayouter. In non-Flow modes it also merges, arranges and flattens the result.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class LayoutFactory2
{
    private LayoutContext2 context;
    /// <summary>
    /// Chosen by CreatePageLayout from the recognition mode; Recognize hands it each built layout.
    /// </summary>
    private PageLayoutBase pageLayout;
    private ConversionOptionsStore options;

    internal LayoutFactory2(ConversionOptionsStore options)
    {
        this.options = options;
        DefaultValues.Apply(this.options.Defaults());
        DefaultValues.Tolerance = this.options.Tolerance();
        // In every mode except Flow, KeepTogether is forced on in the options before the next
        // lines copy it into the context.
        if (this.options.Mode() != RecognitionMode.Flow)
        {
            this.options.KeepTogether(true);
        }
        StackedLayoutElement document = new StackedLayoutElement();
        this.context = new LayoutContext2(document);
        this.context.KeepTogether = this.options.KeepTogether();
        this.context.Paginated = this.options.Paginated();
        this.context.Recognition = this.options.Mode();
        // Runs last because both page layout kinds take the fully configured context. It throws
        // for any mode other than Textbox and Flow.
        this.CreatePageLayout();
    }

    internal static PageLayoutBuilder BuildLayout(SizedShape shape, RecognitionMode mode)
    {
        return LayoutFactory2.BuildLayout(shape, mode, false);
    }

    internal static PageLayoutBuilder BuildLayout(SizedShape shape, RecognitionMode mode, bool strict)
    {
        PageLayoutBuilder result;
        TextFlowLayout layout = new TextFlowLayout(shape);
        // Flow mode is switched on for every recognition mode except Textbox.
        layout.SetFlowMode(mode != RecognitionMode.Textbox);
        ItemProcessor.SetDefaultValue(layout);
        TextFlowLayout.LayoutBuilder builder = TextFlowLayout.CreateBuilder(shape);
        // A builder with more than 500 items has its elements rasterized before any further
        // processing.
        if (builder.Layout.ItemCount() > 500)
        {
            ElementRasterizer.RenderElements(builder.Layout);
        }
        // Flow mode lays out the shape's layout by itself and then applies the builder's items as
        // a visitor. Other modes merge the builder's items into the layout before layout and
        // flatten nested builders afterwards.
        if (mode == RecognitionMode.Flow)
        {
            ItemProcessor.SetFloatValue(layout);
            LayoutFactory2.MarkCoveredItems(builder.Layout, layout);
            ItemProcessor.TraverseNodes(layout);
            ItemProcessor.RunPipeline(layout);
            ElementLayouter layouter = new ElementLayouter();
            result = layouter.Layout(layout);
            LayoutEngine2.LayoutPage(result);
            result.ApplyVisitor(builder.Layout);
            result.Add(builder.Sink);
        }
        else
        {
            ItemProcessor.SetFloatValue(layout);
            result = LayoutFactory2.BuildFlowLayout(layout, builder.Layout);
            result = LayoutFactory2.Flatten(result);
            result.Add(builder.Sink);
        }
        return result;
    }

    /// <summary>
    /// Order matters here. Covered marking happens before the items are merged, the processor
    /// passes run on the merged layout, and the extra items are extracted and merged only after
    /// those passes.
    /// </summary>
    private static PageLayoutBuilder BuildFlowLayout(TextFlowLayout layout, TextFlowLayout items, TextFlowLayout extra)
    {
        LayoutFactory2.MarkCoveredItems(items, layout);
        layout.Merge(items);
        ItemProcessor.TraverseNodes(layout);
        ItemProcessor.RunPipeline(layout);
        LayoutFactory2.ExtractOverlapped(layout, extra);
        layout.Merge(extra);
        ElementLayouter layouter = new ElementLayouter();
        PageLayoutBuilder result = layouter.Layout(layout);
        LayoutEngine2.ArrangeAll(result);
        return result;
    }

    /// <summary>
    /// Sets Covered on each LayoutItem2 in items that has non-empty bounds, when FindOverlapping,
    /// called with 0.75, finds anything in layout. Items of other types and items with empty bounds
    /// are left as they are.
    /// </summary>
    private static void MarkCoveredItems(TextFlowLayout items, TextFlowLayout layout)
    {
        foreach (ItemLocation location in items)
        {
            LayoutItem2 item = location.Item as LayoutItem2;
            if (item != null)
            {
                RectangleF bounds = item.Bounds();
                if (!bounds.IsEmpty)
                {
                    ElementCollection3 overlapping = layout.FindOverlapping(item.Bounds(), 0.75f);
                    if (!overlapping.IsEmpty())
                        item.SetCovered(true);
                }
            }
        }
    }

    /// <summary>
    /// Dissolves each ContentNode2 that layout.Layout returns for an item's bounds. Its children
    /// are copied into a new layout and its entry is reset, and the copies are then merged back
    /// into layout. An empty items list merges nothing.
    /// </summary>
    private static void ExtractOverlapped(TextFlowLayout layout, TextFlowLayout items)
    {
        TextFlowLayout collected = new TextFlowLayout();
        foreach (ItemLocation location in items)
        {
            ElementCollection3 overlapping = layout.Layout(location.Item.Bounds());
            foreach (ItemLocation entry in overlapping)
            {
                ContentNode2 group = entry.Item as ContentNode2;
                if (group != null)
                {
                    foreach (ItemLocation child in group)
                        collected.Add(child.Item);
                    entry.Reset();
                }
            }
        }
        layout.Merge(collected);
    }

    /// <summary>
    /// Passes an empty extra layout, so the extraction step has nothing to dissolve.
    /// </summary>
    private static PageLayoutBuilder BuildFlowLayout(TextFlowLayout layout, TextFlowLayout items)
    {
        return LayoutFactory2.BuildFlowLayout(layout, items, new TextFlowLayout());
    }

    private void CreatePageLayout()
    {
        switch (this.options.Mode())
        {
            case RecognitionMode.Textbox:
                this.pageLayout = new PageLayoutWriter(this.context);
                break;
            case RecognitionMode.Flow:
                this.pageLayout = new FilteredCollector(this.context);
                break;
            default:
                throw new InvalidOperationException("");
        }
        this.pageLayout.IsSuspended(this.options.Suspended());
    }

    private PageLayoutBuilder BuildLayout(SizedShape shape)
    {
        return LayoutFactory2.BuildLayout(shape, this.options.Mode(), this.options.Strict());
    }

    /// <summary>
    /// Recursively copies the builder into a new one, appending each nested PageLayoutBuilder as a
    /// group after flattening it, then splits mixed lists in the copy.
    /// </summary>
    private static PageLayoutBuilder Flatten(PageLayoutBuilder layout)
    {
        PageLayoutBuilder result = new PageLayoutBuilder(false);
        foreach (ItemLocation location in layout)
        {
            if (location.Item is PageLayoutBuilder)
                result.AppendGroup((ContentNode2)LayoutFactory2.Flatten((PageLayoutBuilder)location.Item));
            else
                result.Add(location.Item);
        }
        LayoutFactory2.SplitItemGroups(result);
        return result;
    }

    /// <summary>
    /// Breaks up each ElementList3 that holds at least one LayoutItem2, in row order. Runs of other
    /// elements become new ElementList3 batches and every LayoutItem2 stands alone. For example, a,
    /// b, X, c with X a LayoutItem2 gives [a, b], X, [c]. The original list is cleared, and after
    /// ApplyNested all pieces are appended as one group.
    /// </summary>
    private static void SplitItemGroups(PageLayoutBuilder layout)
    {
        TextFlowLayout result = new TextFlowLayout();
        foreach (ItemLocation location in layout)
        {
            ElementList3 list = location.Item as ElementList3;
            if (list == null)
                continue;
            bool hasItem = false;
            foreach (ItemLocation entry in (ElementList3)location.Item)
            {
                if (entry.Item is LayoutItem2)
                {
                    hasItem = true;
                    break;
                }
            }
            if (!hasItem)
                continue;
            ElementList3 current = new ElementList3();
            for (int row = 0; row < list.Count(); row++)
            {
                RowCollection rowItems = list.ItemAt(row);
                for (int index = 0; index < rowItems.FlatCount(); index++)
                {
                    LayoutElement element = rowItems.ElementAt(index);
                    if (!(element is LayoutItem2))
                    {
                        current.Add(element);
                        continue;
                    }
                    if (current.ItemCount() != 0)
                    {
                        result.Add(current);
                        current = new ElementList3();
                    }
                    result.Add(element);
                }
            }
            if (current.ItemCount() != 0)
                result.Add(current);
            list.ClearLayout();
        }
        layout.ApplyNested();
        layout.AppendGroup((ContentNode2)result);
    }

    /// <summary>
    /// The page is sized from the shape and the built layout's bounds before the layout is handed
    /// over. A false result from Handle raises InvalidOperationException.
    /// </summary>
    internal void Recognize(SizedShape shape)
    {
        PageLayoutBuilder layout = this.BuildLayout(shape);
        RectangleF bounds = layout.Bounds();
        this.pageLayout.LayoutPage(shape.Size(), bounds);
        if (!this.pageLayout.Handle((LayoutElement)layout))
            throw new InvalidOperationException("");
    }

    internal StackedLayoutElement Document()
    {
        return this.context.Document();
    }
}
