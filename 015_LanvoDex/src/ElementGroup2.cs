/*
 * Holds layout elements in lines inside a TextFlow, and the group is itself a layout element whose
 * bounds, anchor, scale, origin, opacity and style come from its children. Add, AddItems and
 * RemoveElement call PropagateToParent, which marks those cached values stale. The next getter
 * then runs Refresh to recompute them and to widen the parent group's bounds. The group is its own
 * enumerator, so every foreach moves one shared flow position, which some scans save and restore
 * around their loops. Geometric queries pick children by overlap with a rectangle, and neighbour
 * searches walk earlier or later lines from a given cursor.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup2 : LayoutElement, IStateToggle, IEnumerator, IEnumerable
{
  /// <summary>
  /// Cached values that Refresh recomputes when needsUpdate is set; none of them is valid until a
  /// getter has run Refresh.
  /// </summary>
  private float scale;
  private float opacity;
  private static int invalidIndex;
  private static float unlimited;
  /// <summary>
  /// Starts true in both constructors, so the first getter call always computes the cached values.
  /// </summary>
  private bool needsUpdate;
  /// <summary>
  /// Owns the lines of children and the single cursor position used by enumeration.
  /// </summary>
  private TextFlow flow;
  private PointF anchor;
  private PointF origin;
  private FontStyle style;
  /// <summary>
  /// Reused by every Paginate call, so a list returned earlier is cleared and refilled by the next
  /// call.
  /// </summary>
  private PageElementList sortedElements;

  internal ElementGroup2()
  {
    this.needsUpdate = true;
    this.flow = new TextFlow();
  }

  /// <summary>
  /// Each element goes through Add, so each one is parented to this group and marks the cache
  /// stale.
  /// </summary>
  internal ElementGroup2(ArrayList elements)
  {
    this.needsUpdate = true;
    this.flow = new TextFlow();
    foreach (LayoutElement element in elements)
      this.Add(element);
  }

  static ElementGroup2()
  {
    ElementGroup2.invalidIndex = -1;
    ElementGroup2.unlimited = float.PositiveInfinity;
  }

  internal virtual bool Add(LayoutElement element)
  {
    // The element is reparented to this group, and the cache is invalidated after every single
    // add.
    this.flow.AddItem(element);
    element.SetParent((LayoutElement) this);
    this.PropagateToParent();
    return true;
  }

  internal void AddAll(ElementGroup2 group)
  {
    // Enumerating the other group moves that group's own shared position, not this one's.
    foreach (ListCursor cursor in group)
      this.Add(cursor.get_Current());
  }

  /// <summary>
  /// Copies the children in line order and then in position order within each line, for example
  /// lines [a,b] and [c] give a, b, c.
  /// </summary>
  internal ArrayList Flatten()
  {
    ArrayList arrayList = new ArrayList();
    for (int line = 0; line < this.flow.GetLineCount(); ++line)
    {
      for (int index = 0; index < this.flow[line].Count; ++index)
        arrayList.Add(this.flow[line][index]);
    }
    return arrayList;
  }

  internal override void PropagateToParent()
  {
    // Clearing the style and raising needsUpdate makes the next getter call Refresh before base
    // code passes the change upward.
    this.style = FontStyle.Undefined;
    this.needsUpdate = true;
    base.PropagateToParent();
  }

  internal override void Render(Block block)
  {
    // The unqualified IsEnabled here is the inherited overload that returns a point, not the
    // explicit IStateToggle method that returns a bool.
    PointF pointF1 = this.IsEnabled();
    float x = pointF1.X + 2f;
    PointF pointF2 = this.IsEnabled();
    // The marker is a short horizontal stroke 2 units long, starting at that point and keeping its
    // Y.
    PointF end = new PointF(x, pointF2.Y);
    GraphicsPath2 path = GraphicsPath2.CreateLine(this.IsEnabled(), end);
    path.SetPen(new Pen2(ColorValue.Marker));
    block.AddShape((IDrawable) path);
    // Children are drawn after the marker, so they are layered above it in the block.
    foreach (ListCursor cursor in this)
      cursor.get_Current().Draw(block);
  }

  internal PageElementList Paginate(PageElementSortDimensionEnum dimension, bool ascending)
  {
    if (this.sortedElements == null)
    {
      this.sortedElements = new PageElementList(dimension, ascending);
    }
    else
    {
      this.sortedElements.Clear();
      this.sortedElements.SetSortOrder(dimension, ascending);
    }
    // ItemCount is the number of lines, so this adds a cursor for every child in every line.
    for (int line = 0; line < this.ItemCount(); ++line)
    {
      for (int index = 0; index < this.flow[line].Count; ++index)
        this.sortedElements.Add(new ListCursor(line, index, this.flow));
    }
    // The sort order is applied again once the list holds all the cursors.
    this.sortedElements.SetSortOrder(dimension, ascending);
    return this.sortedElements;
  }

  internal virtual void AddItems(ArrayList elements)
  {
    this.flow.AddItems(elements);
    // Items are added to the flow first and then parented, and the cache is invalidated once for
    // the whole batch rather than once per item.
    foreach (LayoutElement element in elements)
      element.SetParent((LayoutElement) this);
    this.PropagateToParent();
  }

  internal bool ContainsSpecial()
  {
    bool flag = false;
    // Stops at the first PageElementBox and returns false for an empty group; the loop leaves the
    // shared position wherever it stopped.
    foreach (ListCursor cursor in this)
    {
      if (cursor.get_Current() is PageElementBox)
      {
        flag = true;
        break;
      }
    }
    return flag;
  }

  internal void RemoveElement(LayoutElement element)
  {
    this.flow.RemoveItem(element);
    this.PropagateToParent();
  }

  void IStateToggle.Reset3()
  {
    this.flow.Reset();
  }

  public override void Clear()
  {
    this.flow.Reset();
  }

  /// <summary>
  /// As an IStateToggle, IsEnabled moves the flow to its next line instead of returning a point.
  /// </summary>
  bool IStateToggle.IsEnabled()
  {
    return this.flow.AdvanceLine();
  }

  bool IStateToggle.MoveNextItem()
  {
    return this.flow.MoveToNextItem();
  }

  /// <summary>
  /// When the current line has no further item, this moves to the next line and tries again, so
  /// empty lines are skipped. It returns false once every line is used up.
  /// </summary>
  public override bool Advance()
  {
    bool moved = this.flow.MoveToNextItem();
    while (!moved && this.flow.AdvanceLine())
      moved = this.flow.MoveToNextItem();
    return moved;
  }

  internal IStateToggle Restart()
  {
    IStateToggle toggle = (IStateToggle) this;
    toggle.Reset3();
    return toggle;
  }

  public override IEnumerator GetEnumerator()
  {
    // The group returns itself after a reset, so two loops over the same group cannot run
    // independently.
    IEnumerator enumerator = (IEnumerator) this;
    enumerator.Reset();
    return enumerator;
  }

  internal bool IsEmpty()
  {
    return this.flow.RemoveKeyedItems();
  }

  internal PageElementList FindOverlapping(RectangleF bounds)
  {
    return this.SearchOverlapping(bounds, true);
  }

  internal ElementBucket ExtractOverlapping(RectangleF bounds)
  {
    // Threshold 2 with byRatio false keeps children whose overlap with bounds is wider and taller
    // than 2 units.
    PageElementList overlapping = this.LayoutCore(bounds, 2f, false);
    ElementBucket bucket = new ElementBucket();
    foreach (ListCursor cursor in overlapping)
    {
      bucket.Add(cursor.get_Current());
      // Each cursor's slot is reset after its element is copied into the bucket, and Normalize
      // then processes the group, including nested groups.
      cursor.Initialize();
    }
    this.Normalize();
    return bucket;
  }

  internal PageElementList SearchOverlapping(RectangleF bounds, bool inside)
  {
    // An empty rectangle returns null rather than an empty list, so callers must check for null.
    if (bounds.IsEmpty)
      return null;
    PageElementList result = new PageElementList();
    // The position is saved before the loop and restored after it, so a caller's place in the
    // enumeration survives the search.
    this.flow.SavePosition();
    foreach (ListCursor cursor in this)
    {
      RectangleF intersection = RectangleF.Intersect(cursor.get_Current().Bounds(), bounds);
      if (intersection.IsEmpty)
        continue;
      // With inside false, any non-empty intersection is enough; with inside true, the child must
      // also pass FloatComparer.IsInside against bounds.
      if (!inside || FloatComparer.IsInside(cursor.get_Current().Bounds(), bounds))
        result.Add(cursor);
    }
    this.flow.RestorePosition();
    return result;
  }

  internal PageElementList LayoutInRect(RectangleF bounds, float threshold)
  {
    return this.LayoutCore(bounds, threshold, true);
  }

  internal PageElementList LayoutNested(RectangleF bounds, float threshold)
  {
    PageElementList result = new PageElementList();
    PageElementList elements = this.LayoutInRect(bounds, threshold);
    // Child groups are searched again with the same rectangle and threshold, so the result holds
    // leaf cursors from any depth instead of the group cursors.
    foreach (ListCursor cursor in elements)
    {
      if (cursor.get_Current() is ElementGroup2)
        result.AddMissing(((ElementGroup2) cursor.get_Current()).LayoutNested(bounds, threshold));
      else
        result.Add(cursor);
    }
    return result;
  }

  internal PageElementList LayoutCore(RectangleF bounds, float threshold, bool byRatio)
  {
    if (bounds.IsEmpty)
      return null;
    PageElementList result = new PageElementList();
    this.flow.SavePosition();
    foreach (ListCursor cursor in this)
    {
      RectangleF intersection = RectangleF.Intersect(cursor.get_Current().Bounds(), bounds);
      if (intersection.IsEmpty)
        continue;
      // byRatio picks the relative test in IsOverlapSignificant; otherwise it uses the absolute
      // test in IsLargerThan on the intersection's size.
      if (byRatio ? ElementGroup2.IsOverlapSignificant(cursor, threshold, intersection, bounds) : ElementGroup2.IsLargerThan(threshold, intersection))
        result.Add(cursor);
    }
    this.flow.RestorePosition();
    return result;
  }

  private static bool IsOverlapSignificant(ListCursor cursor, float threshold, RectangleF intersection, RectangleF bounds)
  {
    // Tests the overlap as a share of the query area first. For bounds of 10x10 and an
    // intersection of 6x5, the ratio is 30/100 = 0.3, which passes a threshold of 0.25.
    if (FloatComparer.Area(intersection) / FloatComparer.Area(bounds) > threshold)
      return true;
    if (FloatComparer.CompareEdges(cursor.get_Current().Bounds(), bounds) == 1f && FloatComparer.OverlapRatio(cursor.get_Current().Bounds(), bounds) > threshold)
      return true;
    // Beyond that, only the edge comparison taken in either direction with an overlap ratio above
    // threshold can accept the child.
    if (FloatComparer.CompareEdges(bounds, cursor.get_Current().Bounds()) != 1f)
      return false;
    return FloatComparer.OverlapRatio(bounds, cursor.get_Current().Bounds()) > threshold;
  }

  private static bool IsLargerThan(float size, RectangleF rectangle)
  {
    // Both sides must exceed size. With size 2, a 3x1.5 rectangle fails because its height does
    // not exceed 2.
    if (rectangle.Width > size)
      return rectangle.Height > size;
    return false;
  }

  internal PageElementList LayoutSplit(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Searches earlier lines, stops at the first line with neighbours, and skips past lines that
    // are not aligned.
    return this.CollectRows(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, false, true);
  }

  internal PageElementList LayoutStacked(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Searches earlier lines like LayoutSplit but stops the whole search at the first misaligned
    // line.
    return this.CollectRows(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, false, true, true);
  }

  internal PageElementList LayoutFlow(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Searches later lines and returns the first line that has neighbours; a misaligned line ends
    // the search.
    return this.CollectRows(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, true, true, true);
  }

  internal PageElementList LayoutPlain(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    return this.CollectRows(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, true, true);
  }

  internal PageElementList LayoutBlocks(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Collects neighbours from all later lines, and same-line neighbours of the source are then
    // added at the front.
    PageElementList result = this.CollectRows(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, true, false);
    ArrayList neighbours = this.FindNeighbours(cursor.get_Current(), this[cursor.get_RowIndex()], horizontalGap, verticalGap);
    foreach (int column in neighbours)
    {
      // The source's own column is left out, because FindNeighbours also checks the source against
      // itself.
      if (column != cursor.get_ColumnIndex())
        result.InsertFirst(new ListCursor(cursor.get_RowIndex(), column, this.flow));
    }
    return result;
  }

  internal PageElementList LayoutRows(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Same as LayoutBlocks but collects from all earlier lines instead of later ones.
    PageElementList result = this.CollectRows(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, false, false);
    ArrayList neighbours = this.FindNeighbours(cursor.get_Current(), this[cursor.get_RowIndex()], horizontalGap, verticalGap);
    foreach (int column in neighbours)
    {
      if (column != cursor.get_ColumnIndex())
        result.InsertFirst(new ListCursor(cursor.get_RowIndex(), column, this.flow));
    }
    return result;
  }

  internal PageElementList LayoutGrid(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Looks for same-column children across every line, and within a line stops at the first child
    // whose right edge passes the source's right edge.
    return this.CollectColumns(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, true, false);
  }

  internal PageElementList LayoutCompact(ListCursor cursor, float verticalGap, float horizontalGap)
  {
    // Looks for same-column children across every line that start at or right of the source's left
    // edge, with no right-edge cutoff.
    return this.CollectColumns(cursor.get_RowIndex(), cursor.get_ColumnIndex(), verticalGap, horizontalGap, false, false);
  }

  internal virtual bool Normalize()
  {
    foreach (ListCursor cursor in this)
    {
      // Nested groups are normalized first, and a group left with no children has its slot reset
      // so the flow cleanup that follows can act on it.
      if (cursor.get_Current() is ElementGroup2)
      {
        ElementGroup2 group = (ElementGroup2) cursor.get_Current();
        group.Normalize();
        if (group.TotalCount() == 0)
          cursor.Initialize();
      }
    }
    // Calls the base propagation directly, so the cached values here are not invalidated by this
    // call.
    base.PropagateToParent();
    return this.flow.RemoveSpecialItems();
  }

  internal ListCursor CreateEntry(int row, int column)
  {
    return new ListCursor(row, column, this.flow);
  }

  internal void Trim()
  {
    this.flow.Clear();
  }

  internal bool HasNoContent()
  {
    bool empty = true;
    for (int index = 0; index < this.flow.GetLineCount(); ++index)
    {
      // The group counts as empty when no line has points, which includes a flow with no lines at
      // all.
      if (this[index].GetPointCount() != 0)
      {
        empty = false;
        break;
      }
    }
    return empty;
  }

  internal void InsertElement(LayoutElement element)
  {
    this.flow.ExpandBounds(element);
  }

  private void UpdateBounds()
  {
    this.flow.RecalculateBounds();
    // A parent that exists must be an ElementGroup2, and it widens its flow bounds to include this
    // group.
    if (this.GetParent() == null)
      return;
    ((ElementGroup2) this.GetParent()).InsertElement((LayoutElement) this);
  }

  internal static FontStyle GetCommonFontStyle(IEnumerable cursors)
  {
    FontStyle commonStyle = FontStyle.Undefined;
    bool first = true;
    // Starts with the first child's style and switches to Mixed at the first child that differs.
    // An empty input returns Undefined.
    foreach (ListCursor cursor in cursors)
    {
      if (first)
      {
        commonStyle = cursor.get_Current().Style();
        first = false;
      }
      if (commonStyle != cursor.get_Current().Style())
      {
        commonStyle = FontStyle.Mixed;
        break;
      }
    }
    return commonStyle;
  }

  internal static PointF GetCentroid(IEnumerable cursors)
  {
    float sumX = 0.0f;
    float sumY = 0.0f;
    float count = 0.0f;
    foreach (ListCursor cursor in cursors)
    {
      LayoutElement element = cursor.get_Current();
      sumX += element.Anchor().X;
      sumY += element.Anchor().Y;
      ++count;
    }
    // This is the mean of the anchors. For anchors (0,0) and (4,2) the result is (2,1), and with
    // no cursors both divisions give NaN.
    return new PointF(sumX / count, sumY / count);
  }

  internal static float GetAverage(IEnumerable cursors)
  {
    float total = 0.0f;
    int count = 0;
    foreach (ListCursor cursor in cursors)
    {
      LayoutElement element = cursor.get_Current();
      total += element.Scale();
      ++count;
    }
    // The mean of the children's Scale values; with no cursors the float division 0/0 gives NaN.
    return total / (float) count;
  }

  internal static float GetFillRatio(IEnumerable cursors, float width, float height)
  {
    float filled = 0.0f;
    foreach (ListCursor cursor in cursors)
    {
      LayoutElement element = cursor.get_Current();
      // Figures count their full area, while other children count area times opacity. For example,
      // a 10x4 element at opacity 0.5 adds 20, which over a 10x8 group gives 0.25.
      if (element is Figure)
        filled += element.Bounds().Width * element.Bounds().Height;
      else
        filled += element.Opacity() * element.Bounds().Width * element.Bounds().Height;
    }
    // A zero-area group returns 0 instead of dividing by zero.
    if (width * height != 0.0f)
      return filled / (width * height);
    return 0.0f;
  }

  private PageElementList CollectColumns(int row, int column, float verticalGap, float horizontalGap, bool withinRight, bool firstOnly)
  {
    PageElementList result = new PageElementList();
    LayoutElement source = this[row][column];
    for (int line = 0; line < this.ItemCount(); ++line)
    {
      bool scan = this.flow[line].Count != 0;
      int index = 0;
      while (scan)
      {
        if (line == row && index == column)
        {
          // The source itself is never a result. The scan only moves on to the next index, ending
          // when the line runs out.
          scan = index + 1 < this.flow[line].Count;
          ++index;
          continue;
        }
        LayoutElement candidate = this[line][index];
        if (!(candidate is EmptyCell))
        {
          // With withinRight set, the first child reaching past the source's right edge ends the
          // scan of that line.
          scan = !withinRight || candidate.Bounds().Right <= source.Bounds().Right;
          if (scan)
          {
            bool sameColumn = FloatComparer.IsSameColumn(source, candidate);
            bool leftAligned = withinRight || candidate.Bounds().Left >= source.Bounds().Left;
            if (sameColumn && leftAligned)
            {
              result.Add(new ListCursor(line, index, this.flow));
              if (firstOnly)
                return result;
            }
          }
        }
        // Scanning also ends when the line has no more indices, whatever the edge test decided.
        scan = scan && index + 1 < this.flow[line].Count;
        ++index;
      }
    }
    return result;
  }

  private PageElementList CollectRows(int row, int column, float verticalGap, float horizontalGap, bool downward, bool firstOnly)
  {
    return this.CollectRows(row, column, verticalGap, horizontalGap, downward, firstOnly, false);
  }

  private PageElementList CollectRows(int row, int column, float verticalGap, float horizontalGap, bool downward, bool firstOnly, bool stopAtMisaligned)
  {
    PageElementList result = new PageElementList();
    LayoutElement source = this[row][column];
    int line = row;
    PolylinePath sourceLine = this[row];
    while (true)
    {
      if (downward)
        ++line;
      else
        --line;
      // Stops at the flow's edge in the chosen direction; the start row itself is never examined.
      if (downward ? line >= this.ItemCount() : line < 0)
        break;
      PolylinePath candidate = this[line];
      // Lines with no points or empty bounds are passed over without ending the search.
      if (candidate.GetPointCount() == 0 || candidate.Bounds().IsEmpty)
        continue;
      if (!FloatComparer.IsAligned(sourceLine, candidate))
      {
        // A later-line search always ends at a misaligned line. An earlier-line search ends there
        // only when stopAtMisaligned is set; otherwise it skips that line.
        if (downward || stopAtMisaligned)
          break;
        continue;
      }
      ArrayList neighbours = this.FindNeighbours(source, candidate, horizontalGap, verticalGap);
      if (neighbours.Count == 0)
        continue;
      foreach (int index in neighbours)
        result.Add(new ListCursor(line, index, this.flow));
      if (firstOnly)
        break;
    }
    return result;
  }

  private ArrayList FindNeighbours(LayoutElement source, PolylinePath line, float horizontalGap, float verticalGap)
  {
    ArrayList arrayList = new ArrayList();
    for (int index = 0; index < line.GetPointCount(); ++index)
    {
      LayoutElement candidate = line[index];
      if (candidate is EmptyCell)
        continue;
      // A child must be nearer than verticalGap vertically, and then either pass the edge
      // comparison or be nearer than horizontalGap horizontally. The result holds column indices,
      // not elements.
      if (!(FloatComparer.VerticalGap(source, candidate) < verticalGap))
        continue;
      if (FloatComparer.CompareEdges(source, candidate) || FloatComparer.HorizontalGap(source, candidate) < horizontalGap)
        arrayList.Add((object) index);
    }
    return arrayList;
  }

  private void Refresh()
  {
    // The flag is cleared before recomputing, so any getter in this class reached during the
    // update returns cached fields instead of entering Refresh again.
    this.needsUpdate = false;
    if (!this.HasNoContent())
    {
      // The helpers enumerate this group, so the position is saved and restored around them.
      // Bounds are updated first because UpdateOpacity uses them.
      this.flow.SavePosition();
      this.UpdateBounds();
      this.UpdateAnchor();
      this.UpdateScale();
      this.UpdateOrigin();
      this.UpdateOpacity();
      this.UpdateStyle();
      this.flow.RestorePosition();
      return;
    }
    // An empty group gets zeroed values, which keeps the averages from dividing by a zero count.
    this.anchor = new PointF();
    this.scale = 0.0f;
    this.origin = new PointF();
    this.opacity = 0.0f;
    this.style = FontStyle.Undefined;
  }

  private void UpdateAnchor()
  {
    this.anchor = ElementGroup2.GetCentroid((IEnumerable) this);
  }

  private void UpdateScale()
  {
    this.scale = ElementGroup2.GetAverage((IEnumerable) this);
  }

  private void UpdateOrigin()
  {
    if (this.flow.GetLineCount() != 0 && this.flow[0].Count != 0)
    {
      // The origin is the point of the first element in the first line; an empty first line throws
      // instead.
      this.origin = ((LayoutElement) this.flow[0][0]).IsEnabled();
      return;
    }
    throw new InvalidOperationException(PdfNamedAction.DecodeString("", 17));
  }

  private void UpdateOpacity()
  {
    this.opacity = ElementGroup2.GetFillRatio((IEnumerable) this, this.Bounds().Width, this.Bounds().Height);
  }

  private void UpdateStyle()
  {
    this.style = ElementGroup2.GetCommonFontStyle((IEnumerable) this);
  }

  internal int ItemCount()
  {
    return this.flow.GetLineCount();
  }

  internal PolylinePath this[int index]
  {
    get
    {
      // Each read wraps the stored line in a new PolylinePath, and a write replaces the whole line
      // with the path's contents.
      return new PolylinePath(this.flow[index]);
    }
    set
    {
      this.flow[index] = value.ToArrayList();
    }
  }

  internal override RectangleF Bounds2()
  {
    if (this.needsUpdate)
      this.Refresh();
    return this.flow.GetBounds();
  }

  internal override string Label()
  {
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = 0; index < this.flow.GetLineCount(); ++index)
    {
      foreach (LayoutElement element in this.flow[index])
        stringBuilder.Append(element.Label());
      // A fixed separator is added after every line, including the last one.
      stringBuilder.Append(PdfNamedAction.DecodeString("", 15));
    }
    return stringBuilder.ToString();
  }

  internal override RectangleF FirstBounds()
  {
    // Needs a first line with at least one element; the result comes from that element's
    // OriginalBounds.
    ArrayList firstLine = this.flow[0];
    return (firstLine[0] as LayoutElement).OriginalBounds();
  }

  internal override void Bounds(RectangleF value)
  {
  }

  internal override PointF Anchor()
  {
    if (this.needsUpdate)
      this.Refresh();
    return this.anchor;
  }

  internal override float Scale()
  {
    if (this.needsUpdate)
      this.Refresh();
    return this.scale;
  }

  internal override PointF Anchor2()
  {
    if (this.needsUpdate)
      this.Refresh();
    return this.origin;
  }

  internal override void Anchor(PointF value)
  {
    // The value stays only until the next Refresh, which sets the origin back from the first
    // element.
    this.origin = value;
  }

  internal override float Opacity()
  {
    if (this.needsUpdate)
      this.Refresh();
    return this.opacity;
  }

  internal override FontStyle Style()
  {
    if (this.needsUpdate)
      this.Refresh();
    return this.style;
  }

  internal double Length()
  {
    return this.flow.MeasureSpacing();
  }

  ListCursor IStateToggle.Target()
  {
    return this.flow.GetCursor();
  }

  public override object Current3()
  {
    return (object) this.flow.GetCursor();
  }

  internal int TotalCount()
  {
    int count = 0;
    // Counts children in all lines; Normalize uses a count of zero to reset nested groups.
    for (int index = 0; index < this.flow.GetLineCount(); ++index)
      count += this.flow[index].Count;
    return count;
  }

  internal override bool IsSelected()
  {
    return true;
  }

  internal override float Weight()
  {
    float num = float.NegativeInfinity;
    for (int index = 0; index < this.ItemCount(); ++index)
    {
      if (num < Math.Abs(this[index].Weight()))
        num = this[index].Weight();
    }
    // A group with no lines returns 0 rather than negative infinity.
    if (num == float.NegativeInfinity)
      return 0.0f;
    return num;
  }

  internal override string Caption()
  {
    string caption = "";
    if (this.HasNoContent())
      return caption;
    // Uses the first child's caption when every child shares it. At the first difference, the
    // caption is replaced by a fixed marker string.
    caption = this[0][0].Caption();
    foreach (ListCursor cursor in this)
    {
      string current = cursor.get_Current().Caption();
      if (caption != current)
      {
        caption = PdfNamedAction.DecodeString("", 5);
        break;
      }
    }
    return caption;
  }

  internal override float MeanSize()
  {
    float num = 0.0f;
    // Averages line widths over all lines, empty ones included. For example, widths 100 and 60
    // give 80.
    for (int index = 0; index < this.ItemCount(); ++index)
      num += this[index].Width();
    if (this.HasNoContent())
      return 0.0f;
    return num / (float) this.ItemCount();
  }

  internal override bool IsVisible()
  {
    return true;
  }
}
