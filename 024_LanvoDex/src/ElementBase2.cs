/*
 * Wraps a frame shape as a layout element and turns a sequence of content items into builder
 * sections. LayoutBox copies the shape's location and size into its own bounds when it is built,
 * so SetLocation later moves only the box, while Draw builds a fresh FrameShape from the wrapped
 * shape's location, size and bytes at draw time. Every enumerator member throws, so a box cannot
 * be walked as a container. FlowConverter first rewrites the sequence, splitting widely spaced
 * single-list groups into one group per part, then hands each item not in the skipped list to a
 * handler chosen by its runtime type. Each group gets its own section on the builder, the previous
 * section is put back afterwards, and the boxes inside the group are handled only after that.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class LayoutBox : ElementBase2, System.Collections.IEnumerable, System.Collections.IEnumerator
{
  internal LayoutBox(FrameShape shape)
  {
    // -1 marks a box created without an index; Index() returns the field unchanged.
    this.rbi = -1;
    this.rbg = shape;
    System.Drawing.SizeF size = shape.sxn();
    size.Width /= 1f;
    size.Height /= 1f;
    // The bounds are a snapshot of the shape's sxk location and sxn size and are not refreshed if
    // the shape changes later.
    this.rbh = new System.Drawing.RectangleF(shape.sxk(), size);
  }
  internal LayoutBox(FrameShape shape, int index)
  {
    this.rbi = -1;
    this.rbg = shape;
    System.Drawing.SizeF size = shape.sxn();
    size.Width /= 1f;
    size.Height /= 1f;
    this.rbi = index;
    this.rbh = new System.Drawing.RectangleF(shape.sxk(), size);
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.PointF GetLocation()
  {
    return this.rbh.Location;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override void SetLocation(System.Drawing.PointF location)
  {
    // Only the cached rectangle moves; the wrapped shape, and so what Draw produces, keeps the
    // shape's own location.
    this.rbh.Location = location;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.RectangleF Bounds()
  {
    return this.rbh;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override string Text()
  {
    return "";
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.RectangleF Area()
  {
    // A box has no separate area, and SetArea below ignores its argument, so Area stays empty.
    return (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override void SetArea(System.Drawing.RectangleF area)
  {
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override float Padding()
  {
    return 0f;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.PointF Center()
  {
    // Midpoint of the cached bounds, e.g. X=10, Y=20, Width=100, Height=40 gives (60, 40).
    return new System.Drawing.PointF(this.Bounds().Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override float Margin()
  {
    return 0f;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
  {
    return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override string Name()
  {
    return "";
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override float Scale()
  {
    return 1f;
  }
  public override System.Collections.IEnumerator GetEnumerator()
  {
    throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 6));
  }
  public override bool MoveNext()
  {
    throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 18));
  }
  public override void Reset()
  {
    throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 9));
  }
  internal override void Draw(Canvas2 canvas)
  {
    System.Drawing.SizeF size = this.rbg.sxn();
    size.Width /= 1f;
    size.Height /= 1f;
    // A new FrameShape is drawn on each call from the wrapped shape rather than from the cached
    // bounds, so a box moved with SetLocation still draws at the shape's position.
    canvas.__nd6d824abba4afde81129c71d((PathElement)new FrameShape(this.rbg.sxk(), size, this.rbg.sxq()));
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override bool IsEmpty()
  {
    return false;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public override object Current()
  {
    throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 8));
  }
  [System.Runtime.CompilerServices.SpecialName]
  public byte[] Data()
  {
    // The same byte array that Draw passes into each new FrameShape.
    return this.rbg.sxq();
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override float Offset()
  {
    return 0f;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override bool IsHidden()
  {
    return false;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsVisible()
  {
    return this.rbf;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal void SetVisible(bool visible)
  {
    this.rbf = visible;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public int Index()
  {
    // Stays -1 unless the constructor that takes an index was used.
    return this.rbi;
  }
}
internal partial class FlowConverter : FlowBase
{
  internal FlowConverter(FlowBuilder builder)
    : base(builder)
  {
    // Each converter owns its own layout state on the same builder; AddGroup feeds its one-element
    // groups into it.
    this.rbz = new LayoutState2(builder);
    this.rbz.__n5feceb66ffc86f38d952786c(true);
  }
  protected override bool ConvertItems(IElementSequence sequence, ContentItemList skipped)
  {
    bool result = true;
    // The sequence is rewritten before the loop, so the loop sees the split groups rather than the
    // original ones.
    FlowConverter.SplitSpacedGroups(sequence);
    foreach (ContentItem item in (System.Collections.IEnumerable)sequence)
    {
      // Items that adwr finds in the skipped list are passed over entirely.
      if (skipped.adwr(item))
        continue;
      // The three type checks are independent, so an item that matches none of them is dropped
      // without error.
      ElementGroup group = item.cuq() as ElementGroup;
      if (group != null)
        this.AddGroup(group);
      LayoutBox box = item.cuq() as LayoutBox;
      if (box != null)
        this.jlc(box);
      ElementCollection collection = item.cuq() as ElementCollection;
      if (collection != null)
        this.AddCollection(collection);
    }
    return result;
  }
  private static void SplitSpacedGroups(IElementSequence sequence)
  {
    // Rows gathers only the one-part groups made from split spans and is handed to the sequence at
    // the end.
    RowGroups rows = new RowGroups();
    PageMeasurer measurer = new PageMeasurer();
    foreach (ContentItem item in sequence)
    {
      ElementGroup group = item.cuq() as ElementGroup;
      // Only groups with exactly one list (ctz() == 1) can be split.
      if (group == null || group.ctz() != 1)
        continue;
      TextSpan span = group.ctg(0).__n5feceb66ffc86f38d952786c(0) as TextSpan;
      // A span with a single run, or one for which cti() is true, has no gap to split on.
      if (span == null || span.acsy() == 1 || span.cti())
        continue;
      System.Drawing.SizeF sizeF = measurer.flf(LanvoDex.Annotations.Pdf3DActivation.b("", 3), ((TextRun) ((ElementList)span).__n5feceb66ffc86f38d952786c(0)).FontReference());
      // The threshold is the width of the reference text in the first run's font, multiplied by
      // the group's factor: a width of 5 and a factor of 3 give a limit of 15.
      float limit = sizeF.Width * group.__n4ec9599fc203d176a301536c();
      bool flag = false;
      for (int index = 1; index < span.acsy(); ++index)
      {
        TextRun previous = (TextRun) ((ElementList)span).__n5feceb66ffc86f38d952786c(index - 1);
        TextRun current = (TextRun) ((ElementList)span).__n5feceb66ffc86f38d952786c(index);
        // With a limit of 15, a gap of 16 between any two neighbouring runs, as measured by zjv,
        // marks the span for splitting, and the first such gap ends the search.
        if (FloatComparer.zjv(previous, current) >= limit)
        {
          flag = true;
          break;
        }
      }
      if (!flag)
        continue;
      // Each part of the span and then each child from GetChildren becomes its own one-element
      // group, in that order.
      foreach (ContentItem part in span)
      {
        ElementGroup single = new ElementGroup();
        single.Add(part.cuq());
        rows.Add(single);
      }
      foreach (ContentItem child in span.GetChildren())
      {
        ElementGroup single = new ElementGroup();
        single.Add(child.cuq());
        rows.Add(single);
      }
      // Only items whose span was split reach this call, after their parts have been copied into
      // rows.
      item.cul();
    }
    measurer.Dispose();
    // These calls come after the loop, so the sequence is not altered while it is being
    // enumerated.
    sequence.__n0b918943df0962bc7a1824c0();
    sequence.ctg((ElementContainer)rows);
  }
  private void AddGroup(ElementGroup group)
  {
    // The current section list is saved so it can be put back once this group's elements have been
    // laid out.
    SectionList previous = this.cvf.cvv();
    SectionRecord record = this.jlb((ElementBase2)group);
    Section2 section = new Section2(record);
    this.cvf.cvv().Add(section);
    // Makes the new section current, so the elements fed to the layout state below go into it.
    this.cvf.cvw((SectionList)section);
    ArrayList arrayList = new ArrayList();
    for (int index1 = 0; index1 < group.ctz(); ++index1)
    {
      ElementList elementList = group.ctg(index1);
      for (int index2 = 0; index2 < elementList.acsy(); ++index2)
      {
        ElementBase2 element = elementList.__n5feceb66ffc86f38d952786c(index2);
        if (element is LayoutBox)
        {
          // Boxes are held back and handled after the previous section is put back, so they fall
          // outside this group's section.
          arrayList.Add(element);
          continue;
        }
        ElementGroup single = new ElementGroup();
        single.Add(element);
        // Each element is wrapped alone but keeps a link to its source group through csv.
        single.csv(group);
        // A false result from the layout state ends the whole conversion with an exception.
        if (!this.rbz.cvg((ElementBase2)single))
          throw new System.InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 19));
      }
    }
    this.cvf.cvw(previous);
    FlowBuilder builder = this.cvf;
    float height = (float)record.mel(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height);
    System.Drawing.RectangleF bounds = group.__ne7f6c011776e8db7cd330b54();
    // The value passed to cvx is the record's Height attribute plus the group's top edge, e.g. a
    // height of 50 at Y 120 gives 170.
    builder.cvx(height + bounds.Y);
    foreach (object obj in arrayList)
      this.jlc((LayoutBox)obj);
  }
  private void AddCollection(ElementCollection collection)
  {
    // A collection is not laid out element by element; it is wrapped whole and added to the
    // current section list.
    this.cvf.cvv().Add(new spr3737(collection));
  }
}
