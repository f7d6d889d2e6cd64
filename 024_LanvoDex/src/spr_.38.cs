/// <summary>
/// Holds child cu elements in rows (a sprễ) and is itself a cu, so containers can nest. Enumerating
/// it yields sprᦲ row/column positions. The enumerator is the object itself, so its cursor is state
/// shared by every loop over the same instance. ᜀ(cu), the bulk ᜀ and ᜃ call the invalidation
/// override, which marks the cached center, average, location, density and font style dirty, and
/// the overridden getters run Recalculate on their next read. Rectangle queries walk the elements
/// between rows.ᜊ() and rows.ᜂ() and collect hits into sprᤡ results; neighbour searches start from
/// one sprᦲ and scan other rows through FindInNeighbourRows, FindAlignedInRows and FindColumns.
/// </summary>
internal class spr᭮ : cu, spr᮶, System.Collections.IEnumerator, System.Collections.IEnumerable
{
  private static int defaultIndex;
  private static float defaultLimit;
  private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;
  /// <summary>
  /// Starts true so the first read of any cached value runs Recalculate; only Recalculate clears
  /// it.
  /// </summary>
  private bool isDirty = true;
  private System.Drawing.PointF center;
  private float averageMetric;
  private System.Drawing.PointF location;
  private float density;
  /// <summary>
  /// Kept between sort calls; ᜀ(dimension, ascending) refills and returns this same instance.
  /// </summary>
  private sprᤡ sortedItems;
  private sprễ rows = new sprễ();

  internal spr᭮()
  {
  }

  internal spr᭮(System.Collections.ArrayList elements)
  {
    // The foreach casts each entry to cu, so a non-cu entry throws InvalidCastException; every add
    // goes through ᜀ(cu) and invalidates once per element.
    foreach (cu element in elements)
      this.ᜀ(element);
  }

  internal virtual bool ᜀ(cu element)
  {
    this.rows.ᜇ(element);
    // Hands this container to the element's ᜅ before invalidating; the method returns true in
    // every case.
    element.ᜅ((cu) this);
    this.__n6235e2d6b703075f237d6e78();
    return true;
  }

  internal void ᜀ(spr᭮ other)
  {
    // Re-adds each element of other here through ᜀ(cu), one invalidation per element; this loop
    // removes nothing from other.
    foreach (sprᦲ item in other)
      this.ᜀ(item.ᜇ());
  }

  internal System.Collections.ArrayList dxb()
  {
    // Flattens row by row: rows [[a, b], [c]] give [a, b, c].
    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
    for (int row = 0; row < this.rows.ᜋ(); ++row)
    {
      for (int column = 0; column < this.rows.ᜀ(row).Count; ++column)
        arrayList.Add(this.rows.ᜀ(row)[column]);
    }
    return arrayList;
  }

  internal override void __n6235e2d6b703075f237d6e78()
  {
    // Resets the style as well as the dirty flag; the other cached fields keep stale values until
    // the next getter call runs Recalculate.
    this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    this.isDirty = true;
    base.__n6235e2d6b703075f237d6e78();
  }

  internal override void ᜀ(sprᱫ target)
  {
    // ᜂ() recalculates a dirty cache first; for location (10, 5) the spr᪼ spans (10, 5) to (12,
    // 5).
    float endX = this.ᜂ().X + 2f;
    System.Drawing.PointF end = new System.Drawing.PointF(endX, this.ᜂ().Y);
    spr᪼ marker = spr᪼.ᜁ(this.ᜂ(), end);
    marker.ᜀ(new sprᜈ(sprṮ.ᜡ));
    target.ᜁ((spr᠕) marker);
    // Children get the same target after the marker, in row-major enumeration order, so nested
    // containers add their own markers recursively.
    foreach (sprᦲ item in this)
      item.ᜇ().ᜀ(target);
  }

  internal sprᤡ ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
  {
    // A later call refills the same instance, so a sprᤡ returned earlier changes under whoever
    // still holds it.
    if (this.sortedItems == null)
    {
      this.sortedItems = new sprᤡ(dimension, ascending);
    }
    else
    {
      // Reuses the existing instance through ᜅ and ᜀ instead of allocating a new one.
      this.sortedItems.ᜅ();
      this.sortedItems.ᜀ(dimension, ascending);
    }
    for (int row = 0; row < this.dxg(); ++row)
    {
      for (int column = 0; column < this.rows.ᜀ(row).Count; ++column)
        this.sortedItems.ᜄ(new sprᦲ(row, column, this.rows));
    }
    // The dimension and direction are passed again after every position has been added.
    this.sortedItems.ᜀ(dimension, ascending);
    return this.sortedItems;
  }

  internal virtual void ᜀ(System.Collections.ArrayList elements)
  {
    // Bulk path: rows.ᜁ takes the whole list, then each element gets ᜅ(this), and invalidation
    // runs once rather than per element.
    this.rows.ᜁ(elements);
    foreach (cu element in elements)
      element.ᜅ((cu) this);
    this.__n6235e2d6b703075f237d6e78();
  }

  internal bool ᜤ()
  {
    // Becomes true at the first enumerated element that is a sprἉ; an empty container gives false.
    bool found = false;
    foreach (sprᦲ item in this)
    {
      if (item.ᜇ() is sprἉ)
      {
        found = true;
        break;
      }
    }
    return found;
  }

  internal void ᜃ(cu element)
  {
    // Passes the element to rows.ᜅ and invalidates, so the next getter rebuilds the cache.
    this.rows.ᜅ(element);
    this.__n6235e2d6b703075f237d6e78();
  }

  void spr᮶.ᜀ()
  {
    // dxc calls this member on itself before returning; it makes the same rows.ᜅ() call as the
    // public override below.
    this.rows.ᜅ();
  }

  public override void __n31947bfb9e0da96472aaac41()
  {
    this.rows.ᜅ();
  }

  bool spr᮶.ᜁ()
  {
    return this.rows.ᜁ();
  }

  bool spr᮶.ᜂ()
  {
    // Unlike the override below, this is a single rows.ᜄ() call with no retry through rows.ᜁ().
    return this.rows.ᜄ();
  }

  public override bool __nb90eea43b1018d208bd0d121()
  {
    // If rows.ᜄ() fails, rows.ᜁ() is tried and ᜄ retried for as long as ᜁ succeeds. The walk ends
    // only when both fail, so one failing ᜄ does not end enumeration.
    bool moved = this.rows.ᜄ();
    while (!moved && this.rows.ᜁ())
      moved = this.rows.ᜄ();
    return moved;
  }

  /// <summary>取得該元素清單的並列之各個IPageElement。</summary>
  internal spr᮶ dxc()
  {
    // The enumerator handed out is this object, not a copy.
    spr᮶ enumerator = this;
    enumerator.ᜀ();
    return enumerator;
  }

  /// <summary>取得該元素清單的並列之各個IPageElement。</summary>
  public override System.Collections.IEnumerator GetEnumerator()
  {
    // Returning this after Reset means a second foreach over the same instance resets the cursor
    // an outer loop is using. Recalculate enumerates this too, so reading a dirty getter inside
    // such a loop has the same effect.
    System.Collections.IEnumerator enumerator = this;
    enumerator.Reset();
    return enumerator;
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return this.GetEnumerator();
  }

  internal bool dxd()
  {
    return this.rows.ᜃ();
  }

  internal sprᤡ ᜂ(System.Drawing.RectangleF area)
  {
    // Contained-only variant: an element must intersect the area and also pass tj.ᜅ against it.
    return this.ᜁ(area, true);
  }

  internal lo ᜁ(System.Drawing.RectangleF area)
  {
    // Size mode with threshold 2: the overlap must be wider and taller than 2. An empty area makes
    // this return null and the foreach below throws, so callers need a non-empty rectangle.
    sprᤡ found = this.ᜀ(area, 2f, false);
    lo group = new lo();
    foreach (sprᦲ item in found)
    {
      ((spr᭮) group).ᜀ(item.ᜇ());
      // item.ᜆ() runs on the position in this container after its element has gone into the group.
      item.ᜆ();
    }
    // ᜣ runs once, after every hit has been handled, rather than inside the loop.
    this.ᜣ();
    return group;
  }

  internal sprᤡ ᜁ(System.Drawing.RectangleF area, bool containedOnly)
  {
    // Returns null rather than an empty sprᤡ for an empty area.
    if (area.IsEmpty)
      return null;
    sprᤡ result = new sprᤡ();
    // rows.ᜊ() is paired with rows.ᜂ() after the loop; the same bracket surrounds the walk in the
    // threshold query and in Recalculate.
    this.rows.ᜊ();
    foreach (sprᦲ item in this)
    {
      System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(item.ᜇ().ᜆ(), area);
      // RectangleF.IsEmpty treats zero width or height as empty, so bounds (0,0,10,10) and an area
      // at (10,0,5,5), which share only an edge, are skipped.
      if (overlap.IsEmpty)
        continue;
      if (!containedOnly || tj.ᜅ(item.ᜇ().ᜆ(), area))
        result.ᜄ(item);
    }
    this.rows.ᜂ();
    return result;
  }

  internal sprᤡ ᜀ(System.Drawing.RectangleF area, float threshold)
  {
    return this.ᜀ(area, threshold, true);
  }

  internal sprᤡ ᜁ(System.Drawing.RectangleF area, float threshold)
  {
    sprᤡ result = new sprᤡ();
    // An empty area gives null here, and the foreach then throws.
    sprᤡ found = this.ᜀ(area, threshold);
    foreach (sprᦲ item in found)
    {
      if (item.ᜇ() is spr᭮)
        result.ᜀ(((spr᭮) item.ᜇ()).ᜁ(area, threshold));
      else
        result.ᜄ(item);
    }
    return result;
  }

  internal sprᤡ ᜀ(System.Drawing.RectangleF area, float threshold, bool byCoverage)
  {
    if (area.IsEmpty)
      return null;
    sprᤡ result = new sprᤡ();
    this.rows.ᜊ();
    foreach (sprᦲ item in this)
    {
      System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(item.ᜇ().ᜆ(), area);
      if (overlap.IsEmpty)
        continue;
      if (byCoverage)
      {
        if (spr᭮.IsMostlyCovered(item, threshold, overlap, area))
          result.ᜄ(item);
      }
      else if (spr᭮.IsLargerThan(threshold, overlap))
      {
        result.ᜄ(item);
      }
    }
    this.rows.ᜂ();
    return result;
  }

  private static bool IsMostlyCovered(sprᦲ item, float threshold, System.Drawing.RectangleF overlap, System.Drawing.RectangleF area)
  {
    // Three tests, and the first true one wins. First, tj.ᜀ of the overlap divided by tj.ᜀ of the
    // area must exceed threshold. Second, tj.ᜆ(bounds, area) must be exactly 1f with tj.ᜇ above
    // threshold. Third, the same pair is checked with area and bounds swapped.
    if (tj.ᜀ(overlap) / tj.ᜀ(area) > threshold)
      return true;
    // This is an exact float comparison with 1f, so a value such as 0.9999 fails this branch.
    if (tj.ᜆ(item.ᜇ().ᜆ(), area) == 1f && tj.ᜇ(item.ᜇ().ᜆ(), area) > threshold)
      return true;
    if (tj.ᜆ(area, item.ᜇ().ᜆ()) != 1f)
      return false;
    return tj.ᜇ(area, item.ᜇ().ᜆ()) > threshold;
  }

  private static bool IsLargerThan(float minimum, System.Drawing.RectangleF rectangle)
  {
    // Both sides must be strictly above minimum: with minimum 2, a 3 x 5 overlap passes and a 3 x
    // 2 one does not.
    if (rectangle.Width > minimum)
      return rectangle.Height > minimum;
    return false;
  }

  internal sprᤡ ᜂ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Backward scan that stops at the first row with hits; a misaligned row is skipped rather than
    // ending the scan.
    return this.FindInNeighbourRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, false, true);
  }

  internal sprᤡ ᜁ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Backward scan up to the first row with hits, where a misaligned row also ends the scan.
    return this.FindInNeighbourRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, false, true, true);
  }

  internal sprᤡ ᜇ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Forward scan up to the first row with hits; a forward scan already ends at a misaligned row,
    // so the extra flag changes nothing here.
    return this.FindInNeighbourRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, true, true, true);
  }

  internal sprᤡ ᜄ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Forward scan up to the first row with hits.
    return this.FindInNeighbourRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, true, true);
  }

  internal sprᤡ ᜅ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Forward scan over every row, not only the first row with hits.
    sprᤡ result = this.FindInNeighbourRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, true, false);
    // Also searches the item's own row. Its own column is excluded, and same-row hits are added
    // with result.ᜃ rather than ᜄ.
    System.Collections.ArrayList columns = this.FindColumns(item.ᜇ(), this.ᜀ(item.ᜀ()), distanceLimit, offsetLimit);
    foreach (int column in columns)
    {
      if (column != item.ᜈ())
        result.ᜃ(new sprᦲ(item.ᜀ(), column, this.rows));
    }
    return result;
  }

  internal sprᤡ ᜀ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Backward scan over every row, where misaligned rows are skipped rather than ending the scan.
    sprᤡ result = this.FindInNeighbourRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, false, false);
    System.Collections.ArrayList columns = this.FindColumns(item.ᜇ(), this.ᜀ(item.ᜀ()), distanceLimit, offsetLimit);
    foreach (int column in columns)
    {
      if (column != item.ᜈ())
        result.ᜃ(new sprᦲ(item.ᜀ(), column, this.rows));
    }
    return result;
  }

  internal sprᤡ ᜃ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // Before mode: scans every row for tj.mtm matches up to the reference's right edge.
    sprᤡ result = this.FindAlignedInRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, true, false);
    return result;
  }

  internal sprᤡ ᜆ(sprᦲ item, float offsetLimit, float distanceLimit)
  {
    // After mode: matches must have Left at or beyond the reference's Left.
    sprᤡ result = this.FindAlignedInRows(item.ᜀ(), item.ᜈ(), offsetLimit, distanceLimit, false, false);
    return result;
  }

  internal virtual bool ᜣ()
  {
    // Post-order: each nested container is processed first, then its position here gets ᜆ() if its
    // dxi() count is zero.
    foreach (sprᦲ item in this)
    {
      if (item.ᜇ() is spr᭮)
      {
        spr᭮ child = (spr᭮) item.ᜇ();
        child.ᜣ();
        if (child.dxi() == 0)
          item.ᜆ();
      }
    }
    // Calls the base invalidation directly, so this class's isDirty and fontStyle are not touched
    // here.
    base.__n6235e2d6b703075f237d6e78();
    return this.rows.ᜍ();
  }

  internal sprᦲ ᜁ(int row, int column)
  {
    return new sprᦲ(row, column, this.rows);
  }

  internal void dxe()
  {
    this.rows.ᜈ();
  }

  internal bool ᜠ()
  {
    // True when every row reports ᜌ() of 0, and also when there are no rows at all.
    for (int row = 0; row < this.rows.ᜋ(); ++row)
    {
      if (this.ᜀ(row).ᜌ() != 0)
        return false;
    }
    return true;
  }

  internal void ᜄ(cu element)
  {
    this.rows.ᜆ(element);
  }

  private void UpdateParent()
  {
    // After rows.ᜉ(), the object from ᜦ() must be a spr᭮ or the cast throws; this container is
    // then passed to its ᜄ, which calls rows.ᜆ there.
    this.rows.ᜉ();
    if (this.ᜦ() != null)
      ((spr᭮) this.ᜦ()).ᜄ((cu) this);
  }

  internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜂ(System.Collections.IEnumerable items)
  {
    // Undefined for no items, the shared style when all match, and Mixed at the first mismatch;
    // styles A, A, B give Mixed at the third item.
    LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    bool first = true;
    foreach (sprᦲ item in items)
    {
      if (first)
      {
        style = item.ᜇ().ᜈ();
        first = false;
      }
      if (style != item.ᜇ().ᜈ())
      {
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        break;
      }
    }
    return style;
  }

  internal static System.Drawing.PointF ᜁ(System.Collections.IEnumerable items)
  {
    float sumX = 0.0f;
    float sumY = 0.0f;
    float count = 0.0f;
    foreach (sprᦲ item in items)
    {
      cu element = item.ᜇ();
      sumX += element.ᜑ().X;
      sumY += element.ᜑ().Y;
      ++count;
    }
    // Mean of each element's ᜑ(): (0,0) and (4,2) give (2,1). No items gives 0/0, which is NaN in
    // both coordinates, so Recalculate calls this only when the container is not empty.
    return new System.Drawing.PointF(sumX / count, sumY / count);
  }

  internal static float ᜀ(System.Collections.IEnumerable items)
  {
    float sum = 0.0f;
    int count = 0;
    foreach (sprᦲ item in items)
    {
      sum += item.ᜇ().ᜍ();
      ++count;
    }
    // Mean of ᜍ(); with no items, 0f/0 gives NaN rather than an exception.
    return sum / (float) count;
  }

  internal static float ᜀ(System.Collections.IEnumerable items, float width, float height)
  {
    float area = 0.0f;
    foreach (sprᦲ item in items)
    {
      cu element = item.ᜇ();
      // sprẼ elements count their full rectangle; others are weighted by ᜐ(), which for a nested
      // spr᭮ is its own density.
      if (element is sprẼ)
        area += element.ᜆ().Width * element.ᜆ().Height;
      else
        area += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
    }
    // A zero divisor returns 0. For example, a 10 x 10 sprẼ plus a 10 x 10 element with ᜐ() of
    // 0.5, divided by 20 x 10, gives (100 + 50) / 200 = 0.75.
    return width * height == 0.0f ? 0.0f : area / (width * height);
  }

  private sprᤡ FindAlignedInRows(int rowIndex, int columnIndex, float offsetLimit, float distanceLimit, bool before, bool firstOnly)
  {
    sprᤡ result = new sprᤡ();
    cu reference = this.ᜀ(rowIndex).ᜀ(columnIndex);
    for (int row = 0; row < this.dxg(); ++row)
    {
      // Empty rows are not scanned at all.
      bool scanning = this.rows.ᜀ(row).Count != 0;
      int column = 0;
      while (scanning)
      {
        // The reference position itself is never treated as a candidate.
        if (rowIndex != row || columnIndex != column)
        {
          cu candidate = this.ᜀ(row).ᜀ(column);
          // sprᯈ candidates are skipped without ending the row scan.
          if (!(candidate is sprᯈ))
          {
            // In before mode, the row scan stops at the first candidate whose Right passes the
            // reference's Right, so later columns of that row are not examined.
            scanning = !before || candidate.ᜆ().Right <= reference.ᜆ().Right;
            // Outside before mode, a match also needs Left at or beyond the reference's Left.
            if (scanning && tj.mtm(reference, candidate) && (before || candidate.ᜆ().Left >= reference.ᜆ().Left))
            {
              result.ᜄ(new sprᦲ(row, column, this.rows));
              if (firstOnly)
                return result;
            }
          }
        }
        scanning = scanning && column + 1 < this.rows.ᜀ(row).Count;
        ++column;
      }
    }
    return result;
  }

  private sprᤡ FindInNeighbourRows(int rowIndex, int columnIndex, float offsetLimit, float distanceLimit, bool forward, bool firstRowOnly)
  {
    return this.FindInNeighbourRows(rowIndex, columnIndex, offsetLimit, distanceLimit, forward, firstRowOnly, false);
  }

  private sprᤡ FindInNeighbourRows(int rowIndex, int columnIndex, float offsetLimit, float distanceLimit, bool forward, bool firstRowOnly, bool stopAtMisaligned)
  {
    sprᤡ result = new sprᤡ();
    cu reference = this.ᜀ(rowIndex).ᜀ(columnIndex);
    // Steps one row before any test, so the reference row itself is never searched.
    int row = rowIndex;
    sprḳ referenceRow = this.ᜀ(rowIndex);
    while (true)
    {
      if (forward)
      {
        ++row;
        if (row >= this.dxg())
          break;
      }
      else
      {
        --row;
        if (row < 0)
          break;
      }
      sprḳ currentRow = this.ᜀ(row);
      // Rows with no elements or with empty bounds are passed over without ending the walk.
      if (currentRow.ᜌ() == 0)
        continue;
      System.Drawing.RectangleF bounds = currentRow.ᜆ();
      if (bounds.IsEmpty)
        continue;
      // tj.mtn decides alignment: a failure ends forward walks and stopAtMisaligned walks, while
      // other backward walks skip that row.
      if (!tj.mtn(referenceRow, currentRow))
      {
        if (forward || stopAtMisaligned)
          break;
        continue;
      }
      System.Collections.ArrayList columns = this.FindColumns(reference, currentRow, distanceLimit, offsetLimit);
      // A row without matches does not count as the first row, so firstRowOnly keeps walking.
      if (columns.Count == 0)
        continue;
      foreach (int column in columns)
        result.ᜄ(new sprᦲ(row, column, this.rows));
      // For example, walking backward from row 3, if row 2 is empty and row 1 matches columns 0
      // and 2, the result is (1,0) and (1,2).
      if (firstRowOnly)
        break;
    }
    return result;
  }

  private System.Collections.ArrayList FindColumns(cu reference, sprḳ row, float distanceLimit, float offsetLimit)
  {
    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
    for (int column = 0; column < row.ᜌ(); ++column)
    {
      cu candidate = row.ᜀ(column);
      if (candidate is sprᯈ)
        continue;
      // The negated less-than rejects a NaN from tj.mtl as well as any value at or above
      // offsetLimit.
      if (!(tj.mtl(reference, candidate) < offsetLimit))
        continue;
      // Either tj.ᜆ holding or tj.mtk falling below distanceLimit admits the column.
      if (tj.ᜆ(reference, candidate) || tj.mtk(reference, candidate) < distanceLimit)
        arrayList.Add(column);
    }
    return arrayList;
  }

  private void Recalculate()
  {
    // Cleared first, so getters reached during the update, such as ᜆ() in UpdateDensity, return
    // without recursing.
    this.isDirty = false;
    // An empty container resets to zeros and Undefined instead of computing means that would be
    // NaN.
    if (!this.ᜠ())
    {
      this.rows.ᜊ();
      // UpdateParent runs inside the same rows.ᜊ()/ᜂ() bracket as the aggregate updates.
      this.UpdateParent();
      this.UpdateCenter();
      this.UpdateAverageMetric();
      this.UpdateLocation();
      this.UpdateDensity();
      this.UpdateFontStyle();
      this.rows.ᜂ();
    }
    else
    {
      this.center = new System.Drawing.PointF();
      this.averageMetric = 0.0f;
      this.location = new System.Drawing.PointF();
      this.density = 0.0f;
      this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
  }

  private void UpdateCenter()
  {
    this.center = spr᭮.ᜁ((System.Collections.IEnumerable) this);
  }

  private void UpdateAverageMetric()
  {
    this.averageMetric = spr᭮.ᜀ((System.Collections.IEnumerable) this);
  }

  private void UpdateLocation()
  {
    // Throws when there are no rows or row 0 is empty. Recalculate guards only the all-empty case,
    // so a container with an empty first row and a filled later row throws here.
    if (this.rows.ᜋ() == 0)
      throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("㴌㑎㠐㘒㴔㑖㸘㴚㉜㰞愠㐢", 13));
    if (this.rows.ᜀ(0).Count == 0)
      throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("㴌㑎㠐㘒㴔㑖㸘㴚㉜㰞愠㐢", 13));
    // Uses the ᜂ() of the element at row 0, column 0.
    this.location = ((cu) this.rows.ᜀ(0)[0]).ᜂ();
  }

  private void UpdateDensity()
  {
    this.density = spr᭮.ᜀ((System.Collections.IEnumerable) this, this.ᜆ().Width, this.ᜆ().Height);
  }

  private void UpdateFontStyle()
  {
    this.fontStyle = spr᭮.ᜂ((System.Collections.IEnumerable) this);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int dxg()
  {
    return this.rows.ᜋ();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal sprḳ ᜀ(int row)
  {
    // Wraps the row in a new sprḳ on every call.
    return new sprḳ(this.rows.ᜀ(row));
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal void ᜀ(int row, sprḳ value)
  {
    // Stores value.dxb() into the given row.
    this.rows.ᜀ(row, value.dxb());
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.RectangleF ᜆ()
  {
    // Only the recalculation is cached; the rectangle is read from rows.ᜌ() on every call.
    if (this.isDirty)
      this.Recalculate();
    return this.rows.ᜌ();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override string ᜋ()
  {
    System.Text.StringBuilder builder = new System.Text.StringBuilder();
    for (int row = 0; row < this.rows.ᜋ(); ++row)
    {
      foreach (cu element in this.rows.ᜀ(row))
        builder.Append(element.ᜋ());
      // The string from PdfNamedAction.b is appended after every row, including the last.
      builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }
    return builder.ToString();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.PointF ᜑ()
  {
    if (this.isDirty)
      this.Recalculate();
    return this.center;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override float ᜍ()
  {
    if (this.isDirty)
      this.Recalculate();
    return this.averageMetric;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.PointF ᜂ()
  {
    if (this.isDirty)
      this.Recalculate();
    return this.location;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override void ᜀ(System.Drawing.PointF value)
  {
    // Sets location without clearing isDirty, so when the cache is dirty the next Recalculate
    // replaces this value with the first element's location.
    this.location = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override float ᜐ()
  {
    if (this.isDirty)
      this.Recalculate();
    return this.density;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
  {
    if (this.isDirty)
      this.Recalculate();
    return this.fontStyle;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal double dxh()
  {
    return this.rows.ᜆ();
  }

  [System.Runtime.CompilerServices.SpecialName]
  sprᦲ spr᮶.ᜃ()
  {
    return this.rows.ᜇ();
  }

  [System.Runtime.CompilerServices.SpecialName]
  public override object __nf49f21b85715087a7275ff65()
  {
    return this.rows.ᜇ();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int dxi()
  {
    int total = 0;
    // Sums list counts rather than ᜌ(); ᜣ uses this count to find empty nested containers.
    for (int row = 0; row < this.rows.ᜋ(); ++row)
      total += this.rows.ᜀ(row).Count;
    return total;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override bool ᜎ()
  {
    return true;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override float ᜉ()
  {
    float num = float.NegativeInfinity;
    for (int row = 0; row < this.dxg(); ++row)
    {
      // Compares against the absolute value but stores the signed one, so the result depends on
      // row order: -5 then 3 gives 3, while 3 then -5 gives -5.
      if (num < System.Math.Abs(this.ᜀ(row).ᜉ()))
        num = this.ᜀ(row).ᜉ();
    }
    // With no rows the sentinel is still in place and is reported as 0.
    if (num == float.NegativeInfinity)
      return 0.0f;
    return num;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override string ᜏ()
  {
    string a;
    if (this.ᜠ())
    {
      a = "";
    }
    else
    {
      // Starts from the element at row 0, column 0; once any element differs, the string from
      // PdfNamedAction.b is returned instead.
      a = this.ᜀ(0).ᜀ(0).ᜏ();
      foreach (sprᦲ item in this)
      {
        if (a != item.ᜇ().ᜏ())
        {
          a = LanvoDex.Actions.PdfNamedAction.b("\ufb20ﷴ︦ﷸﷺ﷼︾ﷲ﷦", 16);
          break;
        }
      }
    }
    return a;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override float ᜅ()
  {
    float num = 0.0f;
    for (int row = 0; row < this.dxg(); ++row)
      num += this.ᜀ(row).ᜅ();
    // Averages the row values over dxg(), which counts empty rows too; rows 2 and 4 give 3.
    if (this.ᜠ())
      return 0.0f;
    return num / (float) this.dxg();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override bool ᜊ()
  {
    return true;
  }

  static spr᭮()
  {
    defaultIndex = -1;
    defaultLimit = float.PositiveInfinity;
  }
}
