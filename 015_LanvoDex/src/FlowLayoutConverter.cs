/*
 * Converts recognized layout items into flow-document blocks: text containers become section
 * elements filled with formatted runs, container elements become page layout items, and any other
 * item is passed to the base converter. The entry method calls TryConvertBlock and appends the
 * resulting block to the collection returned by ggk.ggy() only when a block was built.
 * CreateParagraphFormat reads and updates shared position state on ggk (ggo, ggz, ggw) and the
 * previous container in ofl, so paragraphs must be converted in reading order for margins and line
 * spacing to come out right.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;

internal partial class FlowLayoutConverter : ConverterBase
{
  /// <summary>
  /// True after TryConvertBlock built a section or page item; false after the base converter
  /// handled the item, so the entry method does not append anything.
  /// </summary>
  private bool blockPending = false;
  /// <summary>
  /// Passed unchanged to every PageLayoutItem this converter creates; set only through
  /// PageItemFlag.
  /// </summary>
  private bool pageItemFlag = false;
  /// <summary>
  /// Block currently being filled; AddRuns adds some runs through this field rather than through
  /// its block parameter.
  /// </summary>
  private ElementCollection currentBlock = (ElementCollection) null;

  internal FlowLayoutConverter(ConverterBase parent, ConversionContext context)
    : base(parent, context)
  {
  }

  internal FlowLayoutConverter(ConversionContext context)
    : this((ConverterBase) null, context)
  {
  }

  /// <summary>
  /// Because currentBlock is the out argument, it always holds the block from the latest
  /// conversion, or null when the base converter handled the item.
  /// </summary>
  internal override bool __n5feceb66ffc86f38d952786c(LayoutItem2 item)
  {
    bool converted = this.TryConvertBlock(item, out this.currentBlock);
    if (converted && this.blockPending)
      ggk.ggy().Add(this.currentBlock);
    return converted;
  }

  internal bool TryConvertBlock(LayoutItem2 item, out ElementCollection block)
  {
    block = (ElementCollection) null;
    // A bare TextBlock is first wrapped in a new ElementContainer of its children and converted
    // again, so only ElementContainer reaches the section-building path.
    if (FlowLayoutConverter.IsTextElement(item))
    {
      TextBlock textBlock = item as TextBlock;
      if (textBlock != null)
      {
        ElementContainer container = new ElementContainer();
        // The wrapper receives the block's geh() value before its children are added.
        container.__nef2d127de37b942baad06145(item.geh());
        foreach (LayoutItem layoutItem in textBlock)
          container.Add(layoutItem.hlx());
        return this.TryConvertBlock((LayoutItem2) container, out block);
      }
      ElementContainer element = (ElementContainer) item;
      element.__n71ee45a3c0db9a9865f7313d();
      FormatAttributes format = this.CreateParagraphFormat(element);
      block = new SectionElement(format);
      // Stored before AddRuns runs, since AddRuns writes to this field as well as to block.
      this.currentBlock = block;
      ArrayList runs = this.CollectRuns(element);
      this.AddRuns(runs, ref block);
      this.blockPending = true;
      return true;
    }
    if (FlowLayoutConverter.IsContainer(item))
    {
      this.AddContainer((ContainerElement) item, ref block);
      this.blockPending = true;
      return true;
    }
    // Items that are neither text nor containers go to the base class, and its result is returned
    // as is.
    bool flag = base.ggl(item);
    this.blockPending = false;
    return flag;
  }

  private static FormatAttributes CreateAlignmentFormat(ContainerElement container)
  {
    HorizontalAlignmentEnum horizontalAlignmentEnum;
    double[] numArray = new double[3];
    bool flag = false;
    // Compares three offsets from the root ancestor: left edges, right edges, and the X of geg().
    LayoutItem2 root = ElementLayout.FindRootAncestor((LayoutItem2) container, ref flag);
    numArray[0] = Math.Abs(container.Bounds.Left - root.Bounds().Left);
    numArray[1] = Math.Abs(container.Bounds.Right - root.Bounds().Right);
    numArray[2] = Math.Abs(container.geg().X - root.geg().X);
    int index;
    // The index chosen from the three offsets selects the alignment: 0 is Left, 1 is Right, 2 is
    // Center.
    MathHelper.ekm(numArray, out index);
    switch (index)
    {
      case 0:
        horizontalAlignmentEnum = HorizontalAlignmentEnum.Left;
        break;
      case 1:
        horizontalAlignmentEnum = HorizontalAlignmentEnum.Right;
        break;
      case 2:
        horizontalAlignmentEnum = HorizontalAlignmentEnum.Center;
        break;
      default:
        // Any other index is treated as an error.
        throw new InvalidOperationException("");
    }
    FormatAttributes attributes = new FormatAttributes();
    attributes.zxy(FormatAttributeEnum.HorizontalAlignment, (object) horizontalAlignmentEnum);
    return attributes;
  }

  private static bool HasOpenParentCollection(LayoutItem2 item)
  {
    // True only when the parent is a BlockCollection whose ggc() returns false; any other parent,
    // including null, gives false.
    if (item.geh() is BlockCollection)
      return !((BlockCollection) item.geh()).ggc();
    return false;
  }

  /// <summary>
  /// Walks the mixed list from CollectRuns, holding one pending TextRun3 in current and writing it
  /// out as a PageRun before the next container or at the end.
  /// </summary>
  private void AddRuns(ArrayList items, ref ElementCollection block)
  {
    TextRun3 current = (TextRun3) null;
    TextRun3 previous = (TextRun3) null;
    float num = 0.0f;
    for (int index = 0; index < items.Count; ++index)
    {
      TextRun3 run = items[index] as TextRun3;
      if (run != null)
      {
        if (current == null)
        {
          // Here current is null, so previous also becomes null for the first run.
          previous = current;
          current = run;
        }
        else if (current.Text.IndexOf("") == -1 && run.MatchesObject((object) current))
        {
          current.Text = current.Text + run.Text;
        }
        else
        {
          PageRun pageRun = this.CreatePageRun(current);
          this.currentBlock.Add(pageRun);
          previous = current;
          current = run;
        }
        continue;
      }
      // A non-run item ends the pending run, so text before and after a container stays in
      // separate runs.
      if (current != null)
      {
        block.Add(this.CreatePageRun(current));
        current = (TextRun3) null;
      }
      ContainerElement container = items[index] as ContainerElement;
      // Containers inside a paragraph become page items in the same block, in list order.
      if (container != null)
        this.AddContainer(container, ref block);
    }
    if (current == null)
      return;
    if (previous != null)
    {
      string s = current.WrapText(previous.Bounds.Right, -1f, ref num);
      if (s == "")
      {
        current.Text = s + current.Text;
        current.Order = current.Order + 1;
      }
    }
    block.Add(this.CreatePageRun(current));
  }

  private void AddContainer(ContainerElement container, ref ElementCollection block)
  {
    // The second argument is true unless the container's parent is a BlockCollection whose ggc()
    // returns false.
    PageLayoutItem pageItem = new PageLayoutItem(container, !FlowLayoutConverter.HasOpenParentCollection(container), this.pageItemFlag, container.pjn(), FlowLayoutConverter.CreateAlignmentFormat(container));
    if (block != null)
      block.Add(pageItem);
    else
      block = pageItem;
    bool flag = false;
    // The container's bottom-left corner is converted by the root ancestor, and its Y is passed to
    // ggk.ggz.
    PointF bottomLeft = ElementLayout.FindRootAncestor((LayoutItem2) container, ref flag).__nd4735e3a265e16eee03f5971(new PointF(container.Bounds.Left, container.Bounds.Bottom));
    ggk.ggz(bottomLeft.Y);
  }

  private PageRun CreatePageRun(TextRun3 run)
  {
    FormatAttributes attributes = new FormatAttributes();
    // With ggk.ggu set, the whole Font object is stored; otherwise face, style and size are stored
    // separately.
    if (ggk.ggu)
    {
      attributes.zxy(FormatAttributeEnum.Font, (object) run.Font);
    }
    else
    {
      attributes.zxy(FormatAttributeEnum.FontFace, (object) run.FontName);
      attributes.zxy(FormatAttributeEnum.FontStyle, (object) run.Style);
      attributes.zxy(FormatAttributeEnum.FontSize, (object) run.FontSize);
    }
    attributes.zxy(FormatAttributeEnum.Color, (object) run.Layout);
    return new PageRun(run.Text, run.SuperscriptState, attributes, run.Order);
  }

  /// <summary>
  /// Builds one list of TextRun3 and ContainerElement items, line by line and, within a line, in
  /// the order set by the Left sort.
  /// </summary>
  private ArrayList CollectRuns(ElementContainer container)
  {
    ArrayList arrayList1 = new ArrayList();
    for (int index = 0; index < container.gfj(); ++index)
    {
      CurveList line = container.ges(index);
      if (line.gfl() > 1)
        line.ges(PageElementSortDimensionEnum.Left, false);
      for (int item = 0; item < line.gfl(); ++item)
      {
        TextBlock textBlock = line.__n5feceb66ffc86f38d952786c(item) as TextBlock;
        if (textBlock != null)
        {
          // In LeftToRight mode -1 is passed instead of the container's right edge.
          ArrayList arrayList2 = textBlock.__n5feceb66ffc86f38d952786c(ggk.ggu, ggk.ggv, container.Bounds().Left, ggk.ggv == RecognitionMode.LeftToRight ? -1f : container.Bounds().Right);
          if (arrayList2.Count == 0)
            continue;
          TextRun3 last = arrayList2[arrayList2.Count - 1] as TextRun3;
          // Every line but the last ends its last run with a carriage return when ggk.ggt is set,
          // else a space, and bumps its Order.
          if (last != null && index != container.gfj() - 1)
          {
            string text = last.Text + (ggk.ggt ? "\r" : " ");
            last.Text = text;
            last.Order = last.Order + 1;
          }
          arrayList1.AddRange((ICollection) arrayList2);
        }
        else
        {
          ContainerElement element = line.__n5feceb66ffc86f38d952786c(item) as ContainerElement;
          if (element != null)
            arrayList1.Add((object) element);
        }
      }
    }
    return arrayList1;
  }

  private FormatAttributes CreateParagraphFormat(ElementContainer container)
  {
    FormatAttributes attributes = new FormatAttributes();
    float totalLength = container.TotalLength();
    bool isNewParent = true;
    // The paragraph continues the previous one when ggk.ggo matches this container's parent in
    // both bounds and text; otherwise the stored previous container is dropped.
    if (ggk.ggo != null && container.geh() != null && ggk.ggo.Bounds == container.geh().Bounds && ggk.ggo.Text == container.geh().Text)
      isNewParent = false;
    else
      this.ofl = (ElementContainer) null;
    LayoutItem2 parent = container.geh();
    // Climbs while the next parent is a ShapeItem, so parent ends on the outermost shape of a
    // chain of nested shapes.
    while (parent != null && parent.geh() is ShapeItem)
      parent = parent.geh();
    if (!isNewParent || parent is ShapeItem)
    {
      float lineInterval = container.MinimumHeight;
      float height = Math.Max(container.__n6f4b6612125fb3a0daecd279(), this.ofl != null ? this.ofl.__n6f4b6612125fb3a0daecd279() : container.__n6f4b6612125fb3a0daecd279());
      float baseHeight = height > 10f ? height : 10f;
      // Example: MinimumHeight 12 and a height of 8 give a base of 10, so the interval is 12 + (12
      // - 10) / 10 = 12.2.
      lineInterval += (lineInterval - baseHeight) / baseHeight;
      attributes.zxy(FormatAttributeEnum.LineInterval, (object) lineInterval);
    }
    else
      attributes.zxy(FormatAttributeEnum.LineInterval, (object) 1f);
    attributes.zxy(FormatAttributeEnum.HorizontalAlignment, (object) container.Alignment);
    PointF topLeft = container.geh().__nd4735e3a265e16eee03f5971(new PointF(container.Bounds().Left, container.Bounds().Top));
    // Vertical gap between this paragraph's top and the position from ggk.ghb().
    float y1 = topLeft.Y - ggk.ghb();
    if (isNewParent)
    {
      ShapeItem shape = parent as ShapeItem;
      if (shape != null && container.gfl() > 0)
      {
        float firstTop = container.ges(0).Bounds.Y;
        LayoutItem2 previous = ggk.ggo;
        while (previous != null && !(previous.Bounds == parent.Bounds && previous.Text == parent.Text))
          previous = previous.geh();
        // Inside a shape, the gap y1 is used only if it exceeds 1 and an earlier item matching the
        // shape is found; otherwise the margin is the first line's offset from the shape top,
        // floored.
        float topMargin = !(y1 > 1f) || previous == null ? (float) Math.Floor((double) (firstTop - parent.Bounds().Y)) : y1;
        attributes.zxy(FormatAttributeEnum.TopMargin, (object) topMargin);
      }
      else
        attributes.zxy(FormatAttributeEnum.TopMargin, (object) (y1 < 0f ? 0.0f : (float) Math.Floor((double) y1)));
    }
    else if (ggk.ggv != RecognitionMode.LeftToRight)
      attributes.zxy(FormatAttributeEnum.TopMargin, (object) (y1 < 0f ? 0.0f : (float) Math.Floor((double) y1)));
    // Updated only after the comparison above, so the next call compares against this paragraph's
    // parent.
    ggk.ggo = container.geh();
    if (ggk.ggy().ekr().zxy(FormatAttributeEnum.Width) && topLeft.X >= (float) ggk.ggy().ekr().zxz(FormatAttributeEnum.Width))
      topLeft.X = 0.0f;
    attributes.zxy(FormatAttributeEnum.LeftMargin, (object) topLeft.X);
    PointF bottomRight = container.geh().__nd4735e3a265e16eee03f5971(new PointF(container.Bounds().Right, container.Bounds().Bottom));
    // A right margin is set only for multi-line paragraphs when ggk.ggt is false, the page width
    // is known, and the parent is narrower than that width.
    if (container.gfj() > 1 && !ggk.ggt && ggk.ggy().ekr().zxy(FormatAttributeEnum.Width) && container.geh().Bounds.Width < (float) ggk.ggy().ekr().zxz(FormatAttributeEnum.Width))
    {
      float num = container.geh().Bounds.Right - totalLength - container.Bounds().X;
      attributes.zxy(FormatAttributeEnum.RightMargin, (object) (num < 0f ? 0.0f : num));
    }
    // Example: width 120 and total length 100 give 1 + 0.2 / 5 = 1.04; a height of 52 then adds 52
    // - 50 = 2 to the value passed to ggw.
    float ratio = 1f + (container.Bounds().Width / totalLength - 1f) / 5f;
    ggk.ggw(ggk.ggz() + (container.Bounds().Height - container.Bounds().Height / ratio));
    ggk.ggz(bottomRight.Y);
    TextBlock textBlock = container.gfa(0, 0).hlx() as TextBlock;
    if (textBlock != null)
    {
      RectangleF destination;
      // When the first text block has primary or secondary parts, the bounds of its first part are
      // used.
      if (textBlock.HasSecondary || textBlock.HasPrimary)
        destination = textBlock.oes(0).hlx().Bounds;
      else
        destination = textBlock.Bounds;
      float num = ggk.ghb() - destination.Top;
      // The top is shifted down only when the gap is positive and smaller than the container's
      // __n6f4b6612125fb3a0daecd279() value.
      float shift = num > 0f && num < container.__n6f4b6612125fb3a0daecd279() ? ggk.ghb() - destination.Top : 0f;
      attributes.zxy(FormatAttributeEnum.Y, (object) (destination.Y + shift));
      attributes.zxy(FormatAttributeEnum.X, (object) destination.X);
      attributes.zxy(FormatAttributeEnum.Height, (object) (destination.Height + container.__n6f4b6612125fb3a0daecd279() * 1.5f));
    }
    // Kept so the next paragraph's line interval can use this container's value.
    this.ofl = container;
    return attributes;
  }

  private static bool IsTextElement(LayoutItem2 item)
  {
    return item is ElementContainer || item is TextBlock;
  }

  private static bool IsContainer(LayoutItem2 item)
  {
    return item is ContainerElement;
  }

  internal bool PageItemFlag
  {
    set
    {
      this.pageItemFlag = value;
    }
  }
}
