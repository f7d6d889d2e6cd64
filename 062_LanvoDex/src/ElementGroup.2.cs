/*
 * Holds layout elements in a store addressed by row and column, and acts as its own enumerator,
 * yielding ElementWrapper items that carry a row, a column and the store. Adding or inserting
 * elements, singly or as a list, marks the group dirty through ResetState. The Bounds, IsEnabled,
 * Width, Anchor, Scale and FontStyle getters then run Recalculate once, which refreshes cached
 * aggregates from the children. Spatial queries intersect each child's Bounds with a rectangle,
 * and the Arrange methods search other rows for elements that GeometryUtil tests relate to an
 * anchor. Because GetEnumerator returns the group itself, every foreach over one group shares one
 * cursor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : LayoutElement,
                   IElementCursor, IEnumerator, IEnumerable
{
  /// <summary>
  /// Set by the constructor and ResetState and cleared at the start of Recalculate; while it is
  /// true, each cached getter recalculates before answering.
  /// </summary>
  private bool isDirty;
  /// <summary>
  /// Cached results of Recalculate, returned by FontStyle, IsEnabled, Width, Anchor and Scale in
  /// that field order; all are reset to defaults when no row holds an element.
  /// </summary>
  private ElementFontStyle fontStyle;
  private PointF centroid;
  private float averageHeight;
  private PointF position;
  private float fillRatio;
  /// <summary>
  /// One list is built on the first call and then reused, so every GetSortedElements call returns
  /// the same instance and refills it.
  /// </summary>
  private ElementList sortedElements;
  private sprᝓ store;
  private static int noIndex;
  private static float noLimit;

  internal ElementGroup()
  {
    // Starting dirty makes the first getter call compute the aggregates instead of returning
    // default field values.
    isDirty = true;
    store = new sprᝓ();
  }

  internal ElementGroup(ArrayList elements)
    : this()
  {
    // The chained constructor has already created the store, so each element goes through
    // AddElement and is attached to this group.
    foreach (LayoutElement element in elements)
    {
      AddElement(element);
    }
  }

  /// <summary>
  /// Добавляет новый блок в данный блок.
  /// </summary>
  /// <param name="element">Добавляемый блок.</param>
  /// <returns>
  /// Значение, показывающее, был ли добавлен блок. Всегда равно true.
  /// </returns>
  internal virtual bool AddElement(LayoutElement element)
  {
    // Each added element is also handed this group through ᜅ, and the cached aggregates are
    // invalidated.
    store.ᜇ(element);
    element.ᜅ(this);
    ResetState();
    return true;
  }

  internal void AddGroup(ElementGroup group)
  {
    // Walks the other group with its own shared cursor and re-adds each wrapped element here, one
    // AddElement call per element.
    foreach (ElementWrapper item in group)
    {
      AddElement(item.ᜇ());
    }
  }

  internal ArrayList GetElements()
  {
    // Flattens the rows in order, row 0 first and left to right within each row, into a new list;
    // changing the list does not change the store.
    ArrayList result = new ArrayList();
    for (int row = 0; row < store.ᜋ(); row++)
    {
      for (int column = 0; column < store.ᜀ(row).Count; column++)
      {
        result.Add(store.ᜀ(row)[column]);
      }
    }
    return result;
  }

  internal override void ResetState()
  {
    // The font style is reset here as well as by the dirty flag, so it reads Undefined until the
    // next recalculation.
    fontStyle = ElementFontStyle.Undefined;
    isDirty = true;
    base.ResetState();
  }

  internal override void Render(sprỎ target)
  {
    PointF end;
    sprḖ line;
    // Draws a 2-unit horizontal stroke starting at Position(), then has each child render itself
    // onto the same target.
    end = Position();
    end = new PointF(end.X + 2f, Position().Y);
    line = sprḖ.ᜁ(Position(), end);
    line.ᜀ(new sprỞ(ArgbColor.ᜡ));
    target.ᜁ(line);
    foreach (ElementWrapper item in this)
    {
      item.ᜇ().Render(target);
    }
  }

  internal ElementList GetSortedElements(PageElementSortDimensionEnum dimension, bool ascending)
  {
    if (sortedElements == null)
    {
      sortedElements = new ElementList(dimension, ascending);
    }
    else
    {
      // On reuse the list is first cleared with ᜅ and re-ordered with ᜀ before the new wrappers
      // are added; callers that kept an earlier result see it replaced.
      sortedElements.ᜅ();
      sortedElements.ᜀ(dimension, ascending);
    }
    for (int row = 0; row < ElementCount(); row++)
    {
      for (int column = 0; column < store.ᜀ(row).Count; column++)
      {
        // Wrappers hold row and column indices into the store rather than element references, so
        // the list goes stale if rows change.
        sortedElements.ᜄ(new ElementWrapper(row, column, store));
      }
    }
    sortedElements.ᜀ(dimension, ascending);
    return sortedElements;
  }

  internal virtual void AddElementList(ArrayList elements)
  {
    // The whole list goes to the store in one call, each element is attached, and ResetState runs
    // once after the loop instead of once per element.
    store.ᜁ(elements);
    foreach (LayoutElement element in elements)
    {
      element.ᜅ(this);
    }
    ResetState();
  }

  internal bool HasMarkerElement()
  {
    bool found;
    found = false;
    // Stops at the first sprẎ reached by enumeration; an empty group yields false.
    foreach (ElementWrapper item in this)
    {
      if (item.ᜇ() is sprẎ)
      {
        found = true;
        break;
      }
    }
    return found;
  }

  internal void InsertElement(LayoutElement element)
  {
    // Unlike AddElement, the element is not handed this group through ᜅ; only the cache is
    // invalidated.
    store.ᜅ(element);
    ResetState();
  }

  void IElementCursor.ᜀ()
  {
    store.ᜅ();
  }

  public override void ClearChildren()
  {
    store.ᜅ();
  }

  bool IElementCursor.ᜁ()
  {
    return store.ᜁ();
  }

  bool IElementCursor.ᜂ()
  {
    return store.ᜄ();
  }

  public override bool MoveNext()
  {
    bool moved = store.ᜄ();
    // If ᜄ fails, ᜁ is tried and ᜄ retried, so the cursor passes over rows with no elements; it
    // returns false only when both calls fail.
    while (!moved && store.ᜁ())
    {
      moved = store.ᜄ();
    }
    return moved;
  }

  internal IElementCursor BeginIteration()
  {
    IElementCursor result;
    // Returns the group itself after ᜀ, so the cursor it hands out is this group's shared store
    // cursor.
    result = this;
    result.ᜀ();
    return result;
  }

  public override IEnumerator GetEnumerator()
  {
    IEnumerator result;
    // Because the group is its own enumerator, a nested foreach over the same group would move the
    // outer loop's position.
    result = this;
    result.Reset();
    return result;
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }

  internal bool HasAnyElement()
  {
    return store.ᜃ();
  }

  internal ElementList GetIntersecting(RectangleF area)
  {
    return GetIntersectingRows(area, true);
  }

  internal sprῚ GetVisibleElements(RectangleF area)
  {
    ElementList found;
    sprῚ visible;
    // Keeps only children whose intersection with the area is both wider and taller than 2; each
    // is copied into a new sprῚ and then ᜆ is called on its wrapper here, before PruneEmpty runs
    // on this group.
    found = FindRowsWithin(area, 2f, false);
    visible = new sprῚ();
    foreach (ElementWrapper item in found)
    {
      visible.AddElement(item.ᜇ());
      item.ᜆ();
    }
    PruneEmpty();
    return visible;
  }

  internal ElementList GetIntersectingRows(RectangleF area, bool containedOnly)
  {
    ElementList result;
    // An empty area gives null, not an empty list; callers that enumerate the result, such as
    // CollectRows and GetVisibleElements, need a non-empty area.
    result = null;
    if (!area.IsEmpty)
    {
      result = new ElementList();
      // The same store.ᜊ and store.ᜂ pair brackets this enumeration as in FindRowsWithin and
      // Recalculate.
      store.ᜊ();
      foreach (ElementWrapper item in this)
      {
        RectangleF intersection = RectangleF.Intersect(item.ᜇ().Bounds(), area);
        if (intersection.IsEmpty)
        {
          continue;
        }
        // With containedOnly false, any non-empty intersection is enough; with true,
        // GeometryUtil.ᜅ on the child bounds and area must also hold.
        if (!containedOnly || GeometryUtil.ᜅ(item.ᜇ().Bounds(), area))
        {
          result.ᜄ(item);
        }
      }
      store.ᜂ();
    }
    return result;
  }

  internal ElementList FindRows(RectangleF area, float limit)
  {
    return FindRowsWithin(area, limit, true);
  }

  internal ElementList CollectRows(RectangleF area, float limit)
  {
    ElementList collected;
    ElementList found;
    collected = new ElementList();
    found = FindRows(area, limit);
    foreach (ElementWrapper item in found)
    {
      // Nested groups are searched recursively with the same area and limit, so the result holds
      // only non-group elements from every depth.
      if (item.ᜇ() is ElementGroup)
      {
        collected.ᜀ(((ElementGroup)item.ᜇ()).CollectRows(area, limit));
        continue;
      }
      collected.ᜄ(item);
    }
    return collected;
  }

  internal ElementList FindRowsWithin(RectangleF area, float limit, bool byOverlap)
  {
    ElementList result;
    result = null;
    if (!area.IsEmpty)
    {
      result = new ElementList();
      store.ᜊ();
      foreach (ElementWrapper item in this)
      {
        RectangleF intersection = RectangleF.Intersect(item.ᜇ().Bounds(), area);
        if (intersection.IsEmpty)
        {
          continue;
        }
        // byOverlap chooses between the ratio tests of IsSignificantOverlap and the plain width
        // and height test of IsLargerThan.
        if (byOverlap ? IsSignificantOverlap(item, limit, intersection, area) : IsLargerThan(limit, intersection))
        {
          result.ᜄ(item);
        }
      }
      store.ᜂ();
    }
    return result;
  }

  private static bool IsSignificantOverlap(ElementWrapper item, float limit, RectangleF intersection, RectangleF area)
  {
    // First test compares the ratio of GeometryUtil.ᜀ on the intersection to that on the area; the
    // next two run the ᜆ and ᜇ checks in both argument orders, so either rectangle may be the one
    // tested against the other.
    if (GeometryUtil.ᜀ(intersection) / GeometryUtil.ᜀ(area) > limit)
    {
      return true;
    }
    if (GeometryUtil.ᜆ(item.ᜇ().Bounds(), area) == 1f && GeometryUtil.ᜇ(item.ᜇ().Bounds(), area) > limit)
    {
      return true;
    }
    if (GeometryUtil.ᜆ(area, item.ᜇ().Bounds()) != 1f)
    {
      return false;
    }
    return GeometryUtil.ᜇ(area, item.ᜇ().Bounds()) > limit;
  }

  private static bool IsLargerThan(float limit, RectangleF rectangle)
  {
    // Both sides must exceed the limit: with limit 2, a 3 by 1 intersection fails and a 3 by 3 one
    // passes.
    if (rectangle.Width > limit)
    {
      return rectangle.Height > limit;
    }
    return false;
  }

  internal ElementList ArrangeDefault(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    // The Arrange variants differ only in flags: Default and Tight search earlier rows, Wide and
    // Flow later rows, and Tight and Wide stop at the first row that fails GeometryUtil.mun.
    bool forward = false;
    bool firstOnly = true;
    return FindAdjacent(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, forward, firstOnly);
  }

  internal ElementList ArrangeTight(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    bool forward = false;
    bool firstOnly = true;
    return FindAdjacent(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, forward, firstOnly, true);
  }

  internal ElementList ArrangeWide(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    bool forward = true;
    bool firstOnly = true;
    return FindAdjacent(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, forward, firstOnly, true);
  }

  internal ElementList ArrangeFlow(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    bool forward = true;
    bool firstOnly = true;
    return FindAdjacent(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, forward, firstOnly);
  }

  internal ElementList ArrangeWrapped(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    bool forward = true;
    bool firstOnly = false;
    ElementList result;
    result = FindAdjacent(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, forward, firstOnly);
    // After the rows below, matches in the anchor's own row are added, skipping the anchor's own
    // column.
    foreach (int column in FindMatchingIndices(anchor.ᜇ(), this[anchor.ᜀ()], distanceLimit, overlapLimit))
    {
      if (column != anchor.ᜈ())
      {
        result.ᜃ(new ElementWrapper(anchor.ᜀ(), column, store));
      }
    }
    return result;
  }

  internal ElementList ArrangeInline(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    bool forward = false;
    bool firstOnly = false;
    ElementList result = FindAdjacent(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, forward, firstOnly);
    foreach (int column in FindMatchingIndices(anchor.ᜇ(), this[anchor.ᜀ()], distanceLimit, overlapLimit))
    {
      if (column != anchor.ᜈ())
      {
        result.ᜃ(new ElementWrapper(anchor.ᜀ(), column, store));
      }
    }
    return result;
  }

  internal ElementList ArrangeOverlay(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    // These two pass overlapLimit and distanceLimit on to FindFollowing; rightBounded decides
    // whether elements beyond the anchor's right edge end a row's scan.
    bool rightBounded = true;
    bool firstOnly = false;
    ElementList result = FindFollowing(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, rightBounded, firstOnly);
    return result;
  }

  internal ElementList ArrangeFixed(ElementWrapper anchor, float overlapLimit, float distanceLimit)
  {
    bool rightBounded = false;
    bool firstOnly = false;
    ElementList result = FindFollowing(anchor.ᜀ(), anchor.ᜈ(), overlapLimit, distanceLimit, rightBounded, firstOnly);
    return result;
  }

  internal virtual bool PruneEmpty()
  {
    foreach (ElementWrapper item in this)
    {
      if (item.ᜇ() is ElementGroup)
      {
        ElementGroup group = (ElementGroup)item.ᜇ();
        // Children are pruned first, so a group whose own children all turn out empty is itself
        // marked through ᜆ.
        group.PruneEmpty();
        if (group.TotalElementCount() == 0)
        {
          item.ᜆ();
        }
      }
    }
    // Calls base.ResetState directly, leaving this group's dirty flag and cached font style as
    // they are.
    base.ResetState();
    return store.ᜍ();
  }

  internal ElementWrapper CreateItem(int row, int column)
  {
    return new ElementWrapper(row, column, store);
  }

  internal void ResetStore()
  {
    store.ᜈ();
  }

  internal bool HasEmptyRows()
  {
    bool result;
    result = true;
    for (int row = 0; row < ElementCount(); row++)
    {
      // True when no row has points, including when there are no rows at all; one non-empty row
      // makes it false.
      if (this[row].PointCount() != 0)
      {
        result = false;
        break;
      }
    }
    return result;
  }

  internal void RemoveElement(LayoutElement element)
  {
    store.ᜆ(element);
  }

  private void DetachFromParent()
  {
    store.ᜉ();
    // The parent returned by ᜦ is cast to ElementGroup, so a parent of another type raises
    // InvalidCastException.
    if (ᜦ() != null)
    {
      ((ElementGroup)ᜦ()).RemoveElement(this);
    }
  }

  internal static ElementFontStyle GetCommonFontStyle(IEnumerable items)
  {
    ElementFontStyle style;
    bool first;
    style = ElementFontStyle.Undefined;
    first = true;
    foreach (ElementWrapper item in items)
    {
      // Empty input yields Undefined, agreeing children yield their shared style, and the first
      // disagreement yields Mixed and stops the loop.
      if (!first && style != item.ᜇ().FontStyle())
      {
        style = ElementFontStyle.Mixed;
        break;
      }
      style = item.ᜇ().FontStyle();
      first = false;
    }
    return style;
  }

  internal static PointF GetCentroid(IEnumerable items)
  {
    float sumX;
    float sumY;
    float count;
    sumX = 0f;
    sumY = 0f;
    count = 0f;
    foreach (ElementWrapper item in items)
    {
      LayoutElement element = item.ᜇ();
      sumX += element.Centroid().X;
      sumY += element.Centroid().Y;
      count += 1f;
    }
    // With no items both sums are divided by zero in float arithmetic, giving NaN rather than an
    // exception; Recalculate avoids this through HasEmptyRows.
    return new PointF(sumX / count, sumY / count);
  }

  internal static float GetAverageHeight(IEnumerable items)
  {
    float sum;
    int count;
    sum = 0f;
    count = 0;
    foreach (ElementWrapper item in items)
    {
      LayoutElement element = item.ᜇ();
      sum += element.AverageHeight();
      count++;
    }
    // Same float division as GetCentroid: an empty sequence gives NaN.
    return sum / (float)count;
  }

  internal static float GetFillRatio(IEnumerable items, float width, float height)
  {
    float filled;
    filled = 0f;
    foreach (ElementWrapper item in items)
    {
      LayoutElement element = item.ᜇ();
      // sprᬀ elements count their full area, others their area times FillRatio: two 10 by 10
      // children with ratio 0.5 plus one 10 by 10 sprᬀ in a 20 by 20 group give (50 + 100) / 400 =
      // 0.375.
      if (!(element is sprᬀ))
      {
        filled += element.FillRatio() * element.Bounds().Width * element.Bounds().Height;
        continue;
      }
      filled += element.Bounds().Width * element.Bounds().Height;
    }
    // A zero-area group returns 0 instead of dividing by zero.
    if (width * height != 0f)
    {
      return filled / (width * height);
    }
    return 0f;
  }

  private ElementList FindFollowing(int row, int column, float overlapLimit, float distanceLimit, bool rightBounded, bool firstOnly)
  {
    ElementList result;
    result = new ElementList();
    LayoutElement origin = this[row].ᜀ(column);
    // Scans every row from the first, not just rows near the anchor, and skips the anchor's own
    // cell.
    for (int current = 0; current < ElementCount(); current++)
    {
      bool more = store.ᜀ(current).Count != 0;
      int index = 0;
      while (more)
      {
        if (current == row && index == column)
        {
          more = index + 1 < store.ᜀ(current).Count;
          index++;
          continue;
        }
        LayoutElement element = this[current].ᜀ(index);
        if (!(element is sprῨ))
        {
          // With rightBounded, the first element whose right edge passes the anchor's ends that
          // row's scan; sprῨ elements are passed over without ending it.
          more = !rightBounded || element.Bounds().Right <= origin.Bounds().Right;
          if (more)
          {
            bool related = GeometryUtil.mum(origin, element);
            // When not right bounded, an element must also start at or right of the anchor's left
            // edge; GeometryUtil.mum must hold in both modes.
            bool aligned = rightBounded || element.Bounds().Left >= origin.Bounds().Left;
            if (related && aligned)
            {
              result.ᜄ(new ElementWrapper(current, index, store));
              if (firstOnly)
              {
                return result;
              }
            }
          }
        }
        more = more && index + 1 < store.ᜀ(current).Count;
        index++;
      }
    }
    return result;
  }

  private ElementList FindAdjacent(int row, int column, float overlapLimit, float distanceLimit, bool forward, bool firstOnly)
  {
    return FindAdjacent(row, column, overlapLimit, distanceLimit, forward, firstOnly, false);
  }

  private ElementList FindAdjacent(int row, int column, float overlapLimit, float distanceLimit, bool forward, bool firstOnly, bool strict)
  {
    ElementList result;
    result = new ElementList();
    LayoutElement origin = this[row].ᜀ(column);
    PointCollection originRow = this[row];
    int current = row;
    while (true)
    {
      if (forward)
      {
        // Walks one row at a time away from the anchor row, so from row 3 going back it visits
        // rows 2, 1 and 0.
        current++;
      }
      else
      {
        current--;
      }
      if (forward ? current >= ElementCount() : current < 0)
      {
        break;
      }
      PointCollection candidate = this[current];
      // Rows with no points or whose ᜆ rectangle is empty are skipped without stopping the walk.
      if (candidate.PointCount() == 0 || candidate.ᜆ().IsEmpty)
      {
        continue;
      }
      if (!GeometryUtil.mun(originRow, candidate))
      {
        // A row failing GeometryUtil.mun ends a forward or strict search; a backward, non-strict
        // search skips it and goes on.
        if (forward || strict)
        {
          break;
        }
        continue;
      }
      ArrayList columns = FindMatchingIndices(origin, candidate, distanceLimit, overlapLimit);
      if (columns.Count == 0)
      {
        continue;
      }
      foreach (int index in columns)
      {
        result.ᜄ(new ElementWrapper(current, index, store));
      }
      // With firstOnly, the first row that yields any match ends the search, so results come from
      // one row at most.
      if (firstOnly)
      {
        break;
      }
    }
    return result;
  }

  private ArrayList FindMatchingIndices(LayoutElement origin, PointCollection row, float distanceLimit, float overlapLimit)
  {
    ArrayList result;
    result = new ArrayList();
    for (int i = 0; i < row.PointCount(); i++)
    {
      LayoutElement element = row.ᜀ(i);
      if (element is sprῨ)
      {
        continue;
      }
      // The negated comparison also skips elements whose mul value is NaN; a match then needs ᜆ to
      // hold or muk to be under distanceLimit.
      if (!(GeometryUtil.mul(origin, element) < overlapLimit))
      {
        continue;
      }
      if (GeometryUtil.ᜆ(origin, element) || GeometryUtil.muk(origin, element) < distanceLimit)
      {
        result.Add(i);
      }
    }
    return result;
  }

  private void Recalculate()
  {
    // Cleared before the updates because UpdateFillRatio calls Bounds, which would re-enter
    // Recalculate while the flag was still set.
    isDirty = false;
    if (!HasEmptyRows())
    {
      store.ᜊ();
      // Recalculation also runs DetachFromParent, so reading a getter on a dirty group calls
      // store.ᜉ and removes it from its ᜦ parent.
      DetachFromParent();
      UpdateCentroid();
      UpdateAverageHeight();
      UpdatePosition();
      UpdateFillRatio();
      UpdateFontStyle();
      store.ᜂ();
    }
    else
    {
      centroid = default(PointF);
      averageHeight = 0f;
      position = default(PointF);
      fillRatio = 0f;
      fontStyle = ElementFontStyle.Undefined;
    }
  }

  private void UpdateCentroid()
  {
    centroid = GetCentroid(this);
  }

  private void UpdateAverageHeight()
  {
    averageHeight = GetAverageHeight(this);
  }

  private void UpdatePosition()
  {
    // Requires an element in row 0 and takes the position of its first element; HasEmptyRows being
    // false only guarantees that some row holds one.
    if (store.ᜋ() == 0 || store.ᜀ(0).Count == 0)
    {
      throw new InvalidOperationException(
        "Cannot make empty block real: " +
        "block has no lines or lines are empty"
        );
    }
    position = ((LayoutElement)store.ᜀ(0)[0]).Position();
  }

  private void UpdateFillRatio()
  {
    fillRatio = GetFillRatio(this, Bounds().Width, Bounds().Height);
  }

  private void UpdateFontStyle()
  {
    fontStyle = GetCommonFontStyle(this);
  }

  internal int ElementCount()
  {
    return store.ᜋ();
  }

  internal PointCollection this[int row]
  {
    get
    {
      // Each read wraps the row in a new PointCollection; writes pass value.dxz() to the store.
      return new PointCollection(store.ᜀ(row));
    }
    set
    {
      store.ᜀ(row, value.dxz());
    }
  }

  internal override RectangleF Bounds()
  {
    if (isDirty)
    {
      Recalculate();
    }
    return store.ᜌ();
  }

  internal override string Text()
  {
    StringBuilder stringBuilder;
    stringBuilder = new StringBuilder();
    for (int row = 0; row < store.ᜋ(); row++)
    {
      foreach (LayoutElement element in store.ᜀ(row))
      {
        stringBuilder.Append(element.Text());
      }
      // A line break follows every row, including the last: rows "a" and "b" give "a\r\nb\r\n".
      stringBuilder.Append("\r\n");
    }
    return stringBuilder.ToString();
  }

  internal override PointF IsEnabled()
  {
    if (isDirty)
    {
      Recalculate();
    }
    return centroid;
  }

  internal override float Width()
  {
    if (isDirty)
    {
      Recalculate();
    }
    return averageHeight;
  }

  internal override PointF Anchor()
  {
    if (isDirty)
    {
      Recalculate();
    }
    return position;
  }

  internal override void SetPosition(PointF value)
  {
    // Does not clear the dirty flag, so if the group is dirty the next Anchor call recalculates
    // and overwrites this value.
    position = value;
  }

  internal override float Scale()
  {
    if (isDirty)
    {
      Recalculate();
    }
    return fillRatio;
  }

  internal override ElementFontStyle FontStyle()
  {
    if (isDirty)
    {
      Recalculate();
    }
    return fontStyle;
  }

  internal double TotalSize()
  {
    return store.ᜆ();
  }

  ElementWrapper IElementCursor.ᜃ()
  {
    // Both cursor accessors return the same store.ᜇ() result.
    return store.ᜇ();
  }

  public override object CurrentValue()
  {
    return store.ᜇ();
  }

  internal int TotalElementCount()
  {
    int total = 0;
    for (int row = 0; row < store.ᜋ(); row++)
    {
      total += store.ᜀ(row).Count;
    }
    return total;
  }

  internal override bool IsLeaf()
  {
    return true;
  }

  internal override float Opacity()
  {
    float max = float.NegativeInfinity;
    for (int row = 0; row < ElementCount(); row++)
    {
      // A row replaces the current value when the absolute value of its MaxHeight is larger; with
      // no rows the result is 0.
      if (!(max < Math.Abs(this[row].MaxHeight())))
      {
        continue;
      }
      max = this[row].MaxHeight();
    }
    if (max == float.NegativeInfinity)
    {
      return 0f;
    }
    return max;
  }

  internal override string GroupKey()
  {
    string text;
    if (HasEmptyRows())
    {
      // Empty groups give an empty key; otherwise the key of the first element of row 0 is kept if
      // every child shares it, else "\r\n".
      text = "";
    }
    else
    {
      text = this[0].ᜀ(0).GroupKey();
      foreach (ElementWrapper item in this)
      {
        string itemKey = item.ᜇ().GroupKey();
        if (text != itemKey)
        {
          text = "\r\n";
          break;
        }
      }
    }
    return text;
  }

  internal override float Weight()
  {
    float sum = 0f;
    for (int row = 0; row < ElementCount(); row++)
    {
      sum += this[row].AverageWidth();
    }
    if (!HasEmptyRows())
    {
      // Averages the per-row AverageWidth over the row count: rows of 10 and 20 give 15; 0 is
      // returned when no row holds points.
      return sum / (float)ElementCount();
    }
    return 0f;
  }

  internal override bool IsVisible()
  {
    return true;
  }

  static ElementGroup()
  {
    noIndex = -1;
    noLimit = float.PositiveInfinity;
  }
}
