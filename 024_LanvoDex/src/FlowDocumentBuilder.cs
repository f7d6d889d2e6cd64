/*
 * Turns one page's elements into a tree of FlowContainers and hands the result to a mode-specific
 * layout processor. The constructor fixes the mode from the options, builds a shared PageContext
 * and then the processor, which is constructed with that context. RenderElement drives a page
 * through BuildFlow, whose BuildContent runs its layout steps in a set order. For the enum's
 * zero-valued mode, nested containers are then flattened and their blocks regrouped.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class FlowDocumentBuilder
{
  private PageContext pageContext;
  private PageLayoutProcessor layoutProcessor;
  private ConversionOptions options;

  internal FlowDocumentBuilder() : this(new ConversionOptions())
  {
  }

  internal FlowDocumentBuilder(ConversionOptions options)
  {
    this.options = options;
    // Any mode other than Flow also switches on the qry option before the processor is chosen.
    if (this.options.qrx() != RecognitionMode.Flow)
    {
      this.options.qry(true);
    }
    TableWriter writer = new TableWriter();
    this.pageContext = new PageContext(writer);
    this.CreateLayoutProcessor();
  }

  internal static FlowContainer BuildFlow(PageSizeItem page, RecognitionMode mode)
  {
    ParagraphLayout layout = new ParagraphLayout(page);
    SequenceLayout.WriteDefaultValue(layout);
    ParagraphLayout paragraphs = ParagraphLayout.LayoutParagraph(page);
    PageElementConverter.ConvertPages(paragraphs);
    FlowContainer container;
    // Non-Flow pages get an empty extra layout and a trailing ContentWriter4; Flow pages build
    // their extra layout before WriteLimit is applied.
    if (mode != RecognitionMode.Flow)
    {
      SequenceLayout.WriteLimit(layout);
      container = BuildContent(layout, paragraphs);
      container = AppendContentWriter(container, page);
    }
    else
    {
      ParagraphLayout extra = CreateExtraLayout(layout, paragraphs);
      SequenceLayout.WriteLimit(layout);
      container = BuildContent(layout, paragraphs, extra);
    }
    // Only the enum's zero value triggers flattening; other modes keep nested containers.
    if (mode == default(RecognitionMode))
    {
      container = Flatten(container);
    }
    return container;
  }

  /// <summary>
  /// Appends a fresh ContentWriter4 as the last child and returns the same container instance.
  /// </summary>
  private static FlowContainer AppendContentWriter(FlowContainer container, PageSizeItem page)
  {
    ContentWriter4 writer = new ContentWriter4();
    container.Add(writer);
    return container;
  }

  private static ParagraphLayout CreateExtraLayout(ParagraphLayout layout, ParagraphLayout paragraphs)
  {
    ParagraphLayout result = new ParagraphLayout();
    return result;
  }

  /// <summary>
  /// Paragraphs are flagged by MarkOverlappingElements before they are passed to layout's
  /// __n5feceb66ffc86f38d952786c, so the query runs on layout as it stood after ProcessItems; extra
  /// is merged only after LayoutAll.
  /// </summary>
  private static FlowContainer BuildContent(ParagraphLayout layout, ParagraphLayout paragraphs, ParagraphLayout extra)
  {
    SequenceLayout.ProcessItems(layout);
    MarkOverlappingElements(paragraphs, layout);
    layout.__n5feceb66ffc86f38d952786c(paragraphs);
    SequenceLayout.LayoutAll(layout);
    MergeGroups(layout, extra);
    layout.__n5feceb66ffc86f38d952786c(extra);
    LayoutBuilder builder = new LayoutBuilder();
    FlowContainer result = builder.Build(layout);
    ElementFactory.nxh(result);
    return result;
  }

  private static void MarkOverlappingElements(ParagraphLayout paragraphs, ParagraphLayout layout)
  {
    foreach (ElementWrapper wrapper in paragraphs)
    {
      LayoutElement element = wrapper.GetCurrent() as LayoutElement;
      if (element == null)
      {
        continue;
      }
      // Elements whose LayoutNested result reports false from akdd get
      // __n5feceb66ffc86f38d952786c(true); wrappers not holding a LayoutElement are skipped.
      ElementList3 overlapping = layout.LayoutNested(element.Bounds(), 0.75f);
      if (!overlapping.akdd())
      {
        element.__n5feceb66ffc86f38d952786c(true);
      }
    }
  }

  /// <summary>
  /// For each extra item, every ElementGroup within its bounds has its children copied into merged
  /// and its wrapper blanked by AddBlankItem; merged goes to layout once, after all lookups.
  /// </summary>
  private static void MergeGroups(ParagraphLayout layout, ParagraphLayout extra)
  {
    ParagraphLayout merged = new ParagraphLayout();
    foreach (ElementWrapper wrapper in extra)
    {
      ElementList3 inside = layout.LayoutWithin(wrapper.GetCurrent().Bounds());
      foreach (ElementWrapper item in inside)
      {
        ElementGroup group = item.GetCurrent() as ElementGroup;
        if (group == null)
        {
          continue;
        }
        foreach (ElementWrapper child in group)
        {
          merged.Add(child.GetCurrent());
        }
        item.AddBlankItem();
      }
    }
    layout.__n5feceb66ffc86f38d952786c(merged);
  }

  private static FlowContainer BuildContent(ParagraphLayout layout, ParagraphLayout paragraphs)
  {
    return BuildContent(layout, paragraphs, new ParagraphLayout());
  }

  /// <summary>
  /// Returns the root list: the first call sees a null parent and sets it through ref.
  /// </summary>
  private static FlowCombinationList BuildCombinations(CellView cell, ParagraphLayout layout, ParagraphLayout extra)
  {
    FlowCombinationList result = null;
    BuildCombinations(cell, layout, extra, ref result);
    return result;
  }

  private static void BuildCombinations(CellView cell, ParagraphLayout layout, ParagraphLayout extra, ref FlowCombinationList parent)
  {
    FlowCombinationList list = new FlowCombinationList(cell);
    if (parent != null)
    {
      parent.Add(list);
    }
    else
    {
      parent = list;
    }
    // Cells with children recurse, each child's list added to this one; only leaf cells build
    // content, from the elements of both layouts collected in cell.vzj(). Example: a cell with two
    // leaf children yields a root list holding two lists, each with one FlowContainer.
    if (cell.vze() != 0)
    {
      for (int i = 0; i < cell.vze(); i++)
      {
        BuildCombinations(cell.vzd(i), layout, extra, ref list);
      }
      return;
    }
    list.Add(BuildContent(layout.CollectElementsIn(cell.vzj()), extra.CollectElementsIn(cell.vzj())));
  }

  private void CreateLayoutProcessor()
  {
    RecognitionMode mode = this.options.qrx();
    switch (mode)
    {
      case RecognitionMode.Textbox:
        this.layoutProcessor = new PageLayoutBuilder(this.pageContext);
        break;
      case RecognitionMode.Flow:
        this.layoutProcessor = new ColumnFlowRenderer(this.pageContext);
        break;
      // Modes other than Textbox or Flow leave no processor, so construction fails here.
      default:
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    this.layoutProcessor.SetSuppressed(this.options.qrz());
  }

  private FlowContainer BuildPage(PageSizeItem page)
  {
    return BuildFlow(page, this.options.qrx());
  }

  /// <summary>
  /// Copies leaves of nested FlowContainers depth-first into one new container in order, so [A, [B,
  /// [C]], D] becomes [A, B, C, D], then regroups it.
  /// </summary>
  private static FlowContainer Flatten(FlowContainer container)
  {
    FlowContainer result = new FlowContainer(false);
    foreach (ElementWrapper wrapper in container)
    {
      if (wrapper.GetCurrent() is FlowContainer)
      {
        result.AddElementsFrom(Flatten((FlowContainer) wrapper.GetCurrent()));
      }
      else
      {
        result.Add(wrapper.GetCurrent());
      }
    }
    Regroup(result);
    return result;
  }

  /// <summary>
  /// Each LayoutBlockList holding a LayoutElement is split by leaf: every LayoutElement stands
  /// alone and runs of other items between them go into new LayoutBlockLists, e.g. leaves [a, E, b,
  /// c] become [list(a), E, list(b, c)]. Pieces are collected apart and added only after
  /// ArrangeChildren, so the container is not changed while it is iterated.
  /// </summary>
  private static void Regroup(FlowContainer container)
  {
    ParagraphLayout result = new ParagraphLayout();
    foreach (ElementWrapper wrapper in container)
    {
      LayoutBlockList blocks = wrapper.GetCurrent() as LayoutBlockList;
      if (blocks == null)
      {
        continue;
      }
      bool hasElement = false;
      foreach (ElementWrapper item in blocks)
      {
        if (item.GetCurrent() is LayoutElement)
        {
          hasElement = true;
          break;
        }
      }
      if (!hasElement)
      {
        continue;
      }
      LayoutBlockList pending = new LayoutBlockList();
      for (int groupIndex = 0; groupIndex < blocks.GroupCount(); groupIndex++)
      {
        ShapeGroup group = blocks.lht(groupIndex);
        for (int i = 0; i < group.LeafCount(); i++)
        {
          LayoutItem item = group.__n5feceb66ffc86f38d952786c(i);
          if (item is LayoutElement)
          {
            if (pending.TotalElementCount() != 0)
            {
              result.Add(pending);
              pending = new LayoutBlockList();
            }
            result.Add(item);
          }
          else
          {
            pending.Add(item);
          }
        }
      }
      if (pending.TotalElementCount() != 0)
      {
        result.Add(pending);
      }
      blocks.ResetCache();
    }
    container.ArrangeChildren();
    container.AddElementsFrom(result);
  }

  internal void RenderElement(PageSizeItem page)
  {
    FlowContainer container = this.BuildPage(page);
    RectangleF bounds = container.Bounds();
    this.layoutProcessor.ApplyPageLayout(page.Size(), bounds);
    // Once the processor is fitted to the page size and content bounds, a container it does not
    // match aborts the page with an exception.
    if (!this.layoutProcessor.Matches(container))
    {
      throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }
  }

  internal TableWriter Context()
  {
    return this.pageContext.Document();
  }
}
