/*
 * Turns a page's fragments into a FlowContainer tree, then checks that tree against a page layout
 * processor chosen by recognition mode. The constructor pushes option values into the global
 * Context and a new PageContext, and GetLayoutStrategy then creates the processor; a mode other
 * than Textbox or Flow throws there, so such a builder is never created. ApplyRecognition calls
 * RecognizeLines, which uses the static RecognizeWithOptions pipeline. That pipeline either builds
 * and marks layout in place for Flow mode, or goes through BuildFlow and then flattens and splits
 * blocks with RebuildContainer.
 */
using System;
using System.Drawing;

internal class FlowDocumentBuilder2
{
    /// <summary>
    /// Built from a TableWriter in the constructor; the Context property reads its document back
    /// through it.
    /// </summary>
    private PageContext pageContext;
    /// <summary>
    /// Set only by GetLayoutStrategy, so it is null until the constructor reaches its last call.
    /// </summary>
    private PageLayoutProcessor layoutProcessor;
    private ConversionOptions options;

    internal FlowDocumentBuilder2(ConversionOptions extractor)
    {
        this.options = extractor;
        global::Context.aiiy(options.qry());
        global::Context.aiiw = options.qsc();
        // For every mode except Flow the option is set to true before the PageContext copies the
        // mode, so later reads of qry see the forced value.
        if (options.qrx() != LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow)
            options.qry(true);
        TableWriter parameters = new TableWriter();
        pageContext = new PageContext(parameters);
        pageContext.IsFirst = options.qsb();
        pageContext.IsLast = options.qsd();
        pageContext.Mode = options.qrx();
        GetLayoutStrategy();
    }

    internal static FlowContainer Recognize(PageSizeItem fragments, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode)
    {
        return RecognizeWithOptions(fragments, mode, false);
    }
    /// <summary>
    /// Both modes start from the same ParagraphLayout and renderer and both finish by adding the
    /// renderer's writer to the result; they differ in how the line container is built.
    /// </summary>
    internal static FlowContainer RecognizeWithOptions(PageSizeItem fragments, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, bool useOtherMethod)
    {
        FlowContainer lineList;
        ParagraphLayout lines = new ParagraphLayout(fragments);
        lines.__n5feceb66ffc86f38d952786c(mode != LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Textbox);
        SequenceLayout.WriteDefaultValue(lines);
        var c = ParagraphLayout.CreateRenderer(fragments);
        // Pages get converted only when the count is strictly greater than 500, so 501 elements
        // trigger ConvertPages and 500 do not.
        if (c.Layout().TotalElementCount() > 500)
            PageElementConverter.ConvertPages(c.Layout());
        if (LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow == mode)
        {
            SequenceLayout.WriteLimit(lines);
            MarkElements(c.Layout(), lines);
            SequenceLayout.ProcessItems(lines);
            SequenceLayout.LayoutAll(lines);
            LayoutBuilder builder = new LayoutBuilder();
            lineList = builder.Build(lines);
            ElementFactory.nxh(lineList);
            lineList.SetElementList(c.Layout());
            lineList.Add(c.Writer());
        }
        else
        {
            SequenceLayout.WriteLimit(lines);
            // With no third group, BuildFlow collects nothing, and RebuildContainer then flattens
            // the result and splits its mixed blocks.
            lineList = BuildFlow(lines, c.Layout());
            lineList = RebuildContainer(lineList);
            lineList.Add(c.Writer());
        }
        return lineList;
    }

    /// <summary>
    /// The steps run in a fixed order: group2 elements are marked against group1 before being
    /// passed in and laid out, and only after layout are group1's elements that fall inside group3
    /// collected.
    /// </summary>
    private static FlowContainer BuildFlow(ParagraphLayout group1, ParagraphLayout group2, ParagraphLayout group3)
    {
        MarkElements(group2, group1);
        group1.__n5feceb66ffc86f38d952786c(group2);
        SequenceLayout.LayoutAll(group1);
        CollectCoveredElements(group1, group3);
        group1.__n5feceb66ffc86f38d952786c(group3);
        LayoutBuilder builder = new LayoutBuilder();
        FlowContainer lineList = builder.Build(group1);
        return lineList;
    }

    /// <summary>
    /// Only LayoutElement items with non-empty bounds are tested; each is set with true unless
    /// akdd() holds on the result of the nested query at 0.75.
    /// </summary>
    private static void MarkElements(ParagraphLayout source, ParagraphLayout target)
    {
        foreach (ElementWrapper container in source)
        {
            LayoutElement item = container.GetCurrent() as LayoutElement;
            if (item == null)
                continue;
            System.Drawing.RectangleF rect = item.Bounds();
            if (rect.IsEmpty)
                continue;
            ElementList3 result = target.LayoutNested(item.Bounds(), 0.75f);
            if (result.akdd()) continue;
            item.__n5feceb66ffc86f38d952786c(true);
        }
    }

    /// <summary>
    /// For each target element, the ElementGroup lines that source finds within its bounds have
    /// their children copied into temp, and their wrapper gets a blank item; non-group hits are
    /// skipped. Temp goes to source once, after all targets.
    /// </summary>
    private static void CollectCoveredElements(ParagraphLayout source, ParagraphLayout target)
    {
        ParagraphLayout temp = new ParagraphLayout();
        foreach (ElementWrapper container in target)
        {
            ElementList3 lines = source.LayoutWithin(container.GetCurrent().Bounds());
            foreach (ElementWrapper containerInLine in lines)
            {
                ElementGroup line = containerInLine.GetCurrent() as ElementGroup;
                if (line == null)
                    continue;
                foreach (ElementWrapper text in line)
                {
                    temp.Add(text.GetCurrent());
                }
                containerInLine.AddBlankItem();
            }
        }
        source.__n5feceb66ffc86f38d952786c(temp);
    }

    private static FlowContainer BuildFlow(ParagraphLayout group1, ParagraphLayout group2)
    {
        return BuildFlow(group1, group2, new ParagraphLayout());
    }

    private void GetLayoutStrategy()
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode = options.qrx();
        switch (mode)
        {
            case LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Textbox:
                layoutProcessor = new PageLayoutBuilder(pageContext);
                break;
            case LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow:
                layoutProcessor = new ColumnFlowRenderer(pageContext);
                break;
            default:
                throw new InvalidOperationException("Word.ToFlowDocument.RecognitionMode.FromPagePosition is not supported.");
        }
        layoutProcessor.SetSuppressed(options.qrz());

    }

    private FlowContainer RecognizeLines(PageSizeItem fragments)
    {
        return RecognizeWithOptions(fragments, options.qrx(), options.qrv());
    }

    /// <summary>
    /// Nested FlowContainers are inlined recursively, so a container holding [a, [b, [c]]] becomes
    /// one flat container [a, b, c]. Each level splits its own blocks before returning.
    /// </summary>
    private static FlowContainer RebuildContainer(FlowContainer node)
    {
        FlowContainer newNode = new FlowContainer(false);
        foreach (ElementWrapper container in node)
        {
            if (container.GetCurrent() as FlowContainer == null)
                newNode.Add(container.GetCurrent());
            else
                newNode.AddElementsFrom((ElementGroup)RebuildContainer((FlowContainer)container.GetCurrent()));
        }
        SplitBlocks(newNode);
        return newNode;
    }

    /// <summary>
    /// A LayoutBlockList is split only if its enumeration yields a LayoutElement. Its leaves are
    /// then regrouped in order: runs of other leaves form new block lists, and each LayoutElement
    /// stands alone. For leaves [a, E, b, c] the result is [a], E, [b, c].
    /// </summary>
    private static void SplitBlocks(FlowContainer node)
    {

        ParagraphLayout newChildren = new ParagraphLayout();
        foreach (ElementWrapper container in node)
        {
            if (container.GetCurrent() as LayoutBlockList == null)
                continue;
            bool removed = false;
            foreach (ElementWrapper item in ((LayoutBlockList)container.GetCurrent()))
            {
                if (item.GetCurrent() as LayoutElement != null)
                {
                    removed = true;
                    break;
                }
            }
            if (!removed)
                continue;
            LayoutBlockList fragments = new LayoutBlockList();
            for (int i = 0; i < ((LayoutBlockList)container.GetCurrent()).GroupCount(); i++)
            {
                ShapeGroup fragmentList = ((LayoutBlockList)container.GetCurrent()).lht(i);
                for (int j = 0; j < fragmentList.LeafCount(); j++)
                {
                    LayoutItem frag = fragmentList.__n5feceb66ffc86f38d952786c(j);
                    if (frag as LayoutElement == null)
                    {
                        fragments.Add(frag);
                    }
                    else
                    {
                        // An element first flushes the pending run, but only if that run is
                        // non-empty, so two adjacent elements produce no empty lists.
                        if (fragments.TotalElementCount() != 0)
                        {
                            newChildren.Add(fragments);
                            fragments = new LayoutBlockList();
                        }
                        newChildren.Add(frag);
                    }
                }
            }
            if (fragments.TotalElementCount() != 0)
                newChildren.Add(fragments);
            ((LayoutBlockList)container.GetCurrent()).ResetCache();
        }
        // The new pieces are appended only after the loop, because adding them while the loop runs
        // would change the collection being enumerated.
        node.ArrangeChildren();
        node.AddElementsFrom(newChildren);
    }

    /// <summary>
    /// Throws if the processor does not match the recognized lines after being given the page size
    /// and the lines' bounds.
    /// </summary>
    internal void ApplyRecognition(PageSizeItem fragments)
    {
        FlowContainer lineList = RecognizeLines(fragments);
        System.Drawing.RectangleF node = lineList.Bounds();
        layoutProcessor.ApplyPageLayout(fragments.Size(), node);

        if (!layoutProcessor.Matches(lineList))
            throw new InvalidOperationException("Layout failed.");
    }

    internal TableWriter Context
    {
        get
        {
            return pageContext.Document();
        }
    }

}
