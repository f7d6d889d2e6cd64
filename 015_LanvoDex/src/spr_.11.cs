/*
 * Groups page elements into rows of a grid and treats the group itself as one element whose
 * bounds, centre, average metric, location, coverage and font style come from its children. Adding
 * or removing elements marks those aggregates dirty, and each getter rebuilds them all in one pass
 * on first access. The group enumerates itself through a cursor held in the grid, and that
 * enumeration drives the rectangle queries, the sorted views and the searches for aligned
 * neighbours above, below and beside a cell. Nested groups are searched and pruned recursively.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class spr᳣ : sprḝ, spr᷇, IEnumerator, IEnumerable {
 private static int noIndex;

 private static float noLimit;

 private sprᨢ grid;

 /// <summary>
 /// Set by construction and by every invalidation; each aggregate getter calls Recalculate while it
 /// is true.
 /// </summary>
 private bool isDirty;

 private FontStyle fontStyle;

 private PointF center;

 private float averageMetric;

 private PointF location;

 private float coverage;

 /// <summary>
 /// Kept between calls so each sorted view reuses and refills one instance.
 /// </summary>
 private sprᡦ sortedItems;

 static spr᳣() {
  noIndex = -1;
  noLimit = float.PositiveInfinity;
 }

 internal spr᳣() {
  isDirty = true;
  grid = new sprᨢ();
 }

 internal spr᳣(ArrayList elements)
  : this() {
  foreach (sprḝ element in elements) {
   this.ᜀ(element);
  }
 }

 /// <summary>
 /// Adds the element to the grid, makes this group its parent and invalidates the cached
 /// aggregates; the result is always true.
 /// </summary>
 internal virtual bool ᜀ(sprḝ element) {
  grid.ᜇ(element);
  element.ᜅ((sprḝ)this);
  __n6235e2d6b703075f237d6e78();
  return true;
 }

 /// <summary>
 /// Each child of the other group is re-added here, so it also gets this group as its parent.
 /// </summary>
 internal void ᜀ(spr᳣ other) {
  foreach (sprᮘ item in other) {
   this.ᜀ(item.ᜇ());
  }
 }

 internal ArrayList dkr() {
  ArrayList result = new ArrayList();
  for (int i = 0; i < grid.ᜋ(); i++) {
   for (int j = 0; j < grid[i].Count; j++) {
    result.Add(grid[i][j]);
   }
  }
  return result;
 }

 /// <summary>
 /// Clears the cached font style and forces a full Recalculate on the next getter call before
 /// passing the invalidation to the base.
 /// </summary>
 internal override void __n6235e2d6b703075f237d6e78() {
  fontStyle = FontStyle.Undefined;
  isDirty = true;
  base.__n6235e2d6b703075f237d6e78();
 }

 /// <summary>
 /// Draws a horizontal stroke 2 units long starting at the group's location, then lets every child
 /// draw into the same target.
 /// </summary>
 internal override void ᜀ(sprᮕ target) {
  PointF point = ᜂ();
  float x = point.X + 2f;
  PointF point2 = ᜂ();
  PointF end = new PointF(x, point2.Y);
  bm line = bm.ᜁ(ᜂ(), end);
  line.ᜀ(new sprᢀ(sprẢ.ᜡ));
  target.ᜁ((bl)line);
  foreach (sprᮘ item in this) {
   item.ᜇ().ᜀ(target);
  }
 }

 /// <summary>
 /// Refills the shared sorted view with one reference per grid cell, row by row, and then sorts it;
 /// callers holding an earlier result see it change.
 /// </summary>
 internal sprᡦ ᜀ(PageElementSortDimensionEnum dimension, bool ascending) {
  if (sortedItems == null) {
   sortedItems = new sprᡦ(dimension, ascending);
  } else {
   sortedItems.ᜅ();
   sortedItems.ᜀ(dimension, ascending);
  }
  for (int i = 0; i < dkw(); i++) {
   for (int j = 0; j < grid[i].Count; j++) {
    sortedItems.ᜄ(new sprᮘ(i, j, grid));
   }
  }
  sortedItems.ᜀ(dimension, ascending);
  return sortedItems;
 }

 /// <summary>
 /// Bulk version of the single add: the whole list goes to the grid first, then each element gets
 /// this group as parent, and the group is invalidated once.
 /// </summary>
 internal virtual void ᜀ(ArrayList elements) {
  grid.ᜁ(elements);
  foreach (sprḝ element in elements) {
   element.ᜅ((sprḝ)this);
  }
  __n6235e2d6b703075f237d6e78();
 }

 /// <summary>
 /// Stops at the first child of type sprḟ; an empty group gives false.
 /// </summary>
 internal bool ᜤ() {
  bool result = false;
  foreach (sprᮘ item in this) {
   if (item.ᜇ() is sprḟ) {
    result = true;
    break;
   }
  }
  return result;
 }

 internal void ᜃ(sprḝ element) {
  grid.ᜅ(element);
  __n6235e2d6b703075f237d6e78();
 }

 void spr᷇.ᜀ() {
  grid.ᜅ();
 }

 public override void __n31947bfb9e0da96472aaac41() {
  grid.ᜅ();
 }

 bool spr᷇.ᜁ() {
  return grid.ᜁ();
 }

 bool spr᷇.ᜂ() {
  return grid.ᜄ();
 }

 /// <summary>
 /// Keeps calling grid.ᜄ() while it fails and grid.ᜁ() still succeeds, so the cursor moves on until
 /// a cell is reached or the grid is exhausted.
 /// </summary>
 public override bool __nb90eea43b1018d208bd0d121() {
  bool moved = grid.ᜄ();
  while (!moved && grid.ᜁ()) {
   moved = grid.ᜄ();
  }
  return moved;
 }

 internal spr᷇ dks() {
  spr᷇ enumerator = this;
  enumerator.ᜀ();
  return enumerator;
 }

 /// <summary>
 /// The enumerator is the group itself, reset on each request, so two enumerations of one group
 /// share a single cursor and must not be nested.
 /// </summary>
 public override IEnumerator GetEnumerator() {
  IEnumerator enumerator = this;
  enumerator.Reset();
  return enumerator;
 }

 IEnumerator IEnumerable.GetEnumerator() {
  return GetEnumerator();
 }

 internal bool dkt() {
  return grid.ᜃ();
 }

 internal sprᡦ ᜂ(RectangleF area) {
  return ᜁ(area, true);
 }

 /// <summary>
 /// Takes the children whose overlap with the area is wider and taller than 2, copies them into a
 /// new sprṂ, calls ᜆ() on each original reference, and then prunes empty nested groups.
 /// </summary>
 internal sprṂ ᜁ(RectangleF area) {
  sprᡦ items = ᜀ(area, 2f, false);
  sprṂ result = new sprṂ();
  foreach (sprᮘ item in items) {
   ((spr᳣)result).ᜀ(item.ᜇ());
   item.ᜆ();
  }
  ᜣ();
  return result;
 }

 /// <summary>
 /// An empty area returns null, not an empty result. The grid.ᜊ()/grid.ᜂ() pair around the loop is
 /// the same pair Recalculate uses around its own enumeration.
 /// </summary>
 internal sprᡦ ᜁ(RectangleF area, bool fullyInside) {
  if (area.IsEmpty) {
   return null;
  }
  sprᡦ result = new sprᡦ();
  grid.ᜊ();
  foreach (sprᮘ item in this) {
   RectangleF overlap = RectangleF.Intersect(item.ᜇ().ᜆ(), area);
   if (overlap.IsEmpty) {
    continue;
   }
   if (!fullyInside || sm.ᜅ(item.ᜇ().ᜆ(), area)) {
    result.ᜄ(item);
   }
  }
  grid.ᜂ();
  return result;
 }

 internal sprᡦ ᜀ(RectangleF area, float threshold) {
  return ᜀ(area, threshold, true);
 }

 /// <summary>
 /// Descends into nested groups, so the result holds leaf elements from any depth instead of the
 /// groups themselves.
 /// </summary>
 internal sprᡦ ᜁ(RectangleF area, float threshold) {
  sprᡦ result = new sprᡦ();
  sprᡦ items = this.ᜀ(area, threshold);
  foreach (sprᮘ item in items) {
   if (!(item.ᜇ() is spr᳣)) {
    result.ᜄ(item);
   } else {
    result.ᜀ(((spr᳣)item.ᜇ()).ᜁ(area, threshold));
   }
  }
  return result;
 }

 /// <summary>
 /// With useRatio false, an overlap of 10×3 and a threshold of 2 is accepted, and 10×1 is rejected
 /// because its height is not above 2.
 /// </summary>
 internal sprᡦ ᜀ(RectangleF area, float threshold, bool useRatio) {
  if (area.IsEmpty) {
   return null;
  }
  sprᡦ result = new sprᡦ();
  grid.ᜊ();
  foreach (sprᮘ item in this) {
   RectangleF overlap = RectangleF.Intersect(item.ᜇ().ᜆ(), area);
   if (overlap.IsEmpty) {
    continue;
   }
   bool accepted = useRatio ? IsMostlyInside(item, threshold, overlap, area) : IsLargerThan(threshold, overlap);
   if (accepted) {
    result.ᜄ(item);
   }
  }
  grid.ᜂ();
  return result;
 }

 /// <summary>
 /// First test: an area of 100 with an overlap of 60 gives 0.6, which passes a threshold of 0.5.
 /// The two later tests run only when sm.ᜆ gives exactly 1 in the matching direction.
 /// </summary>
 private static bool IsMostlyInside(sprᮘ item, float threshold, RectangleF overlap, RectangleF area) {
  if (sm.ᜀ(overlap) / sm.ᜀ(area) > threshold) {
   return true;
  }
  if (sm.ᜆ(item.ᜇ().ᜆ(), area) == 1f && sm.ᜇ(item.ᜇ().ᜆ(), area) > threshold) {
   return true;
  }
  if (sm.ᜆ(area, item.ᜇ().ᜆ()) != 1f) {
   return false;
  }
  return sm.ᜇ(area, item.ᜇ().ᜆ()) > threshold;
 }

 private static bool IsLargerThan(float size, RectangleF rect) {
  if (!(rect.Width > size)) {
   return false;
  }
  return rect.Height > size;
 }

 /// <summary>
 /// The six neighbour searches differ only in direction, whether the search stops at the first
 /// matching row, whether an unmatched row ends an upward walk, and whether aligned cells in the
 /// cell's own row are added.
 /// </summary>
 internal sprᡦ ᜂ(sprᮘ cell, float maxShift, float maxGap) {
  bool downward = false;
  bool firstOnly = true;
  return FindInColumn(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, downward, firstOnly);
 }

 internal sprᡦ ᜁ(sprᮘ cell, float maxShift, float maxGap) {
  bool downward = false;
  bool firstOnly = true;
  return FindInColumn(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, downward, firstOnly, true);
 }

 internal sprᡦ ᜇ(sprᮘ cell, float maxShift, float maxGap) {
  bool downward = true;
  bool firstOnly = true;
  return FindInColumn(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, downward, firstOnly, true);
 }

 internal sprᡦ ᜄ(sprᮘ cell, float maxShift, float maxGap) {
  bool downward = true;
  bool firstOnly = true;
  return FindInColumn(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, downward, firstOnly);
 }

 /// <summary>
 /// Collects aligned cells in every lower row, then adds the same-row matches through ᜃ, skipping
 /// the cell's own column.
 /// </summary>
 internal sprᡦ ᜅ(sprᮘ cell, float maxShift, float maxGap) {
  bool downward = true;
  bool firstOnly = false;
  sprᡦ result = FindInColumn(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, downward, firstOnly);
  ArrayList sameRow = FindAligned(cell.ᜇ(), this[cell.ᜀ()], maxGap, maxShift);
  foreach (int index in sameRow) {
   if (index != cell.ᜈ()) {
    result.ᜃ(new sprᮘ(cell.ᜀ(), index, grid));
   }
  }
  return result;
 }

 internal sprᡦ ᜀ(sprᮘ cell, float maxShift, float maxGap) {
  bool downward = false;
  bool firstOnly = false;
  sprᡦ result = FindInColumn(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, downward, firstOnly);
  ArrayList sameRow = FindAligned(cell.ᜇ(), this[cell.ᜀ()], maxGap, maxShift);
  foreach (int index in sameRow) {
   if (index != cell.ᜈ()) {
    result.ᜃ(new sprᮘ(cell.ᜀ(), index, grid));
   }
  }
  return result;
 }

 internal sprᡦ ᜃ(sprᮘ cell, float maxShift, float maxGap) {
  bool toLeft = true;
  bool firstOnly = false;
  sprᡦ result = FindInRow(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, toLeft, firstOnly);
  return result;
 }

 internal sprᡦ ᜆ(sprᮘ cell, float maxShift, float maxGap) {
  bool toLeft = false;
  bool firstOnly = false;
  sprᡦ result = FindInRow(cell.ᜀ(), cell.ᜈ(), maxShift, maxGap, toLeft, firstOnly);
  return result;
 }

 /// <summary>
 /// Recursively prunes nested groups first and removes any that end up with no elements. It then
 /// invalidates only through the base, so the cached font style and dirty flag here are left as
 /// they were.
 /// </summary>
 internal virtual bool ᜣ() {
  foreach (sprᮘ item in this) {
   if (!(item.ᜇ() is spr᳣)) {
    continue;
   }
   spr᳣ group = (spr᳣)item.ᜇ();
   group.ᜣ();
   if (group.dky() == 0) {
    item.ᜆ();
   }
  }
  base.__n6235e2d6b703075f237d6e78();
  return grid.ᜍ();
 }

 internal sprᮘ ᜁ(int row, int column) {
  return new sprᮘ(row, column, grid);
 }

 internal void dku() {
  grid.ᜈ();
 }

 /// <summary>
 /// True when every row reports zero from ᜌ(), including when there are no rows.
 /// </summary>
 internal bool ᜠ() {
  bool result = true;
  for (int i = 0; i < grid.ᜋ(); i++) {
   if (this[i].ᜌ() != 0) {
    result = false;
    break;
   }
  }
  return result;
 }

 internal void ᜄ(sprḝ element) {
  grid.ᜆ(element);
 }

 /// <summary>
 /// Called from Recalculate; it passes this group to the parent's ᜄ so the parent sees the changed
 /// child.
 /// </summary>
 private void NotifyParent() {
  grid.ᜉ();
  if (ᜦ() != null) {
   ((spr᳣)ᜦ()).ᜄ((sprḝ)this);
  }
 }

 /// <summary>
 /// Returns the first item's style if all items agree, Mixed as soon as one differs, and Undefined
 /// for no items.
 /// </summary>
 internal static FontStyle ᜂ(IEnumerable items) {
  FontStyle result = FontStyle.Undefined;
  bool first = true;
  foreach (sprᮘ item in items) {
   if (first) {
    result = item.ᜇ().ᜈ();
    first = false;
   } else if (result != item.ᜇ().ᜈ()) {
    result = FontStyle.Mixed;
    break;
   }
  }
  return result;
 }

 internal static PointF ᜁ(IEnumerable items) {
  float sumX = 0f;
  float sumY = 0f;
  float count = 0f;
  foreach (sprᮘ item in items) {
   sprḝ element = item.ᜇ();
   sumX += element.ᜑ().X;
   sumY += element.ᜑ().Y;
   count++;
  }
  // No items gives 0/0, which is NaN; Recalculate calls this only for a non-empty group.
  return new PointF(sumX / count, sumY / count);
 }

 internal static float ᜀ(IEnumerable items) {
  float sum = 0f;
  int count = 0;
  foreach (sprᮘ item in items) {
   sprḝ element = item.ᜇ();
   sum += element.ᜍ();
   count++;
  }
  return sum / count;
 }

 /// <summary>
 /// A 20×20 group holding two 10×10 elements with ᜐ() of 0.5 and one 10×10 sprᶱ gives (50 + 50 +
 /// 100) / 400 = 0.5. A zero area returns 0.
 /// </summary>
 internal static float ᜀ(IEnumerable items, float width, float height) {
  float total = 0f;
  foreach (sprᮘ item in items) {
   sprḝ element = item.ᜇ();
   if (!(element is sprᶱ)) {
    total += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
   } else {
    total += element.ᜆ().Width * element.ᜆ().Height;
   }
  }
  if (width * height != 0f) {
   return total / (width * height);
  }
  return 0f;
 }

 /// <summary>
 /// Scans every row except the origin cell and skips nx elements. When toLeft is set, a row stops
 /// being scanned at the first candidate whose right edge passes the origin's right edge. Otherwise
 /// a candidate must start at or right of the origin's left edge.
 /// </summary>
 private sprᡦ FindInRow(int row, int column, float maxShift, float maxGap, bool toLeft, bool firstOnly) {
  sprᡦ result = new sprᡦ();
  sprḝ origin = this[row][column];
  for (int i = 0; i < dkw(); i++) {
   bool scanning = grid[i].Count != 0;
   int j = 0;
   while (scanning) {
    if (i == row && j == column) {
     scanning = j + 1 < grid[i].Count;
     j++;
     continue;
    }
    sprḝ candidate = this[i][j];
    if (!(candidate is nx)) {
     scanning = !toLeft || candidate.ᜆ().Right <= origin.ᜆ().Right;
     if (scanning) {
      bool matches = sm.mcf(origin, candidate);
      bool onSide = toLeft || candidate.ᜆ().Left >= origin.ᜆ().Left;
      if (matches && onSide) {
       result.ᜄ(new sprᮘ(i, j, grid));
       if (firstOnly) {
        return result;
       }
      }
     }
    }
    scanning = scanning && j + 1 < grid[i].Count;
    j++;
   }
  }
  return result;
 }

 private sprᡦ FindInColumn(int row, int column, float maxShift, float maxGap, bool downward, bool firstOnly) {
  return FindInColumn(row, column, maxShift, maxGap, downward, firstOnly, false);
 }

 /// <summary>
 /// Walks row by row away from the origin, skipping empty rows and rows with empty bounds. A row
 /// that fails sm.mcg ends a downward walk, or an upward walk when stopAtGap is set. firstOnly
 /// stops after the first row with hits, which may add several cells.
 /// </summary>
 private sprᡦ FindInColumn(int row, int column, float maxShift, float maxGap, bool downward, bool firstOnly, bool stopAtGap) {
  sprᡦ result = new sprᡦ();
  sprḝ origin = this[row][column];
  int current = row;
  sprᱶ originRow = this[row];
  while (true) {
   if (downward) {
    current++;
    if (current >= dkw()) {
     break;
    }
   } else {
    current--;
    if (current < 0) {
     break;
    }
   }
   sprᱶ line = this[current];
   if (line.ᜌ() == 0) {
    continue;
   }
   RectangleF bounds = line.ᜆ();
   if (bounds.IsEmpty) {
    continue;
   }
   if (!sm.mcg(originRow, line)) {
    if (downward || stopAtGap) {
     break;
    }
    continue;
   }
   ArrayList hits = FindAligned(origin, line, maxGap, maxShift);
   if (hits.Count == 0) {
    continue;
   }
   foreach (int index in hits) {
    result.ᜄ(new sprᮘ(current, index, grid));
   }
   if (firstOnly) {
    break;
   }
  }
  return result;
 }

 /// <summary>
 /// Returns column indexes, not elements, for non-nx candidates within maxShift that either pass
 /// sm.ᜆ or lie within maxGap.
 /// </summary>
 private ArrayList FindAligned(sprḝ origin, sprᱶ line, float maxGap, float maxShift) {
  ArrayList result = new ArrayList();
  for (int i = 0; i < line.ᜌ(); i++) {
   sprḝ candidate = line[i];
   if (candidate is nx) {
    continue;
   }
   if (sm.mce(origin, candidate) < maxShift && (sm.ᜆ(origin, candidate) || sm.mcd(origin, candidate) < maxGap)) {
    result.Add(i);
   }
  }
  return result;
 }

 /// <summary>
 /// The flag is cleared before the work, so getters called during the updates return the values
 /// cached so far instead of recursing. An empty group resets every aggregate to zero or Undefined.
 /// </summary>
 private void Recalculate() {
  isDirty = false;
  if (!ᜠ()) {
   grid.ᜊ();
   NotifyParent();
   UpdateCenter();
   UpdateAverageMetric();
   UpdateLocation();
   UpdateCoverage();
   UpdateFontStyle();
   grid.ᜂ();
   return;
  }
  center = default(PointF);
  averageMetric = 0f;
  location = default(PointF);
  coverage = 0f;
  fontStyle = FontStyle.Undefined;
 }

 private void UpdateCenter() {
  center = ᜁ((IEnumerable)this);
 }

 private void UpdateAverageMetric() {
  averageMetric = ᜀ((IEnumerable)this);
 }

 /// <summary>
 /// Throws when the first row is empty, even if later rows hold elements.
 /// </summary>
 private void UpdateLocation() {
  if (grid.ᜋ() == 0 || grid[0].Count == 0) {
   throw new InvalidOperationException(Resources.PdfInvalidOperationCantFindBaseControlInLineElemen);
  }
  location = ((sprḝ)grid[0][0]).ᜂ();
 }

 private void UpdateCoverage() {
  coverage = ᜀ((IEnumerable)this, ᜆ().Width, ᜆ().Height);
 }

 private void UpdateFontStyle() {
  fontStyle = ᜂ((IEnumerable)this);
 }

 internal int dkw() {
  return grid.ᜋ();
 }

 /// <summary>
 /// Each read wraps a grid row in a new sprᱶ; a write stores the list returned by the value's
 /// dkr().
 /// </summary>
 internal sprᱶ this[int index] {
  get {
   return new sprᱶ(grid[index]);
  }
  set {
   grid[index] = value.dkr();
  }
 }

 /// <summary>
 /// Rebuilds the cached aggregates first, but the rectangle itself comes from the grid.
 /// </summary>
 internal override RectangleF ᜆ() {
  if (isDirty) {
   Recalculate();
  }
  return grid.ᜌ();
 }

 internal override string ᜋ() {
  StringBuilder stringBuilder = new StringBuilder();
  for (int i = 0; i < grid.ᜋ(); i++) {
   ArrayList row = grid[i];
   foreach (sprḝ element in row) {
    stringBuilder.Append(element.ᜋ());
   }
   stringBuilder.Append("");
  }
  return stringBuilder.ToString();
 }

 internal override PointF ᜑ() {
  if (isDirty) {
   Recalculate();
  }
  return center;
 }

 internal override float ᜍ() {
  if (isDirty) {
   Recalculate();
  }
  return averageMetric;
 }

 internal override PointF ᜂ() {
  if (isDirty) {
   Recalculate();
  }
  return location;
 }

 /// <summary>
 /// Does not clear the dirty flag, so a pending Recalculate will overwrite this value.
 /// </summary>
 internal override void ᜀ(PointF value) {
  location = value;
 }

 internal override float ᜐ() {
  if (isDirty) {
   Recalculate();
  }
  return coverage;
 }

 internal override FontStyle ᜈ() {
  if (isDirty) {
   Recalculate();
  }
  return fontStyle;
 }

 internal double dkx() {
  return grid.ᜆ();
 }

 sprᮘ spr᷇.ᜃ() {
  return grid.ᜇ();
 }

 public override object __nf49f21b85715087a7275ff65() {
  return grid.ᜇ();
 }

 /// <summary>
 /// Total element count over all rows, unlike dkw(), which counts rows.
 /// </summary>
 internal int dky() {
  int count = 0;
  for (int i = 0; i < grid.ᜋ(); i++) {
   count += grid[i].Count;
  }
  return count;
 }

 internal override bool ᜎ() {
  return true;
 }

 /// <summary>
 /// Compares by absolute value but stores the row's raw value; no rows gives 0.
 /// </summary>
 internal override float ᜉ() {
  float largest = float.NegativeInfinity;
  for (int i = 0; i < dkw(); i++) {
   if (largest < Math.Abs(this[i].ᜉ())) {
    largest = this[i].ᜉ();
   }
  }
  if (largest == float.NegativeInfinity) {
   return 0f;
  }
  return largest;
 }

 /// <summary>
 /// Returns the shared value when all children agree, a fixed resource string when any differs, and
 /// an empty string for an empty group.
 /// </summary>
 internal override string ᜏ() {
  string text = "";
  if (ᜠ()) {
   return text;
  }
  text = this[0][0].ᜏ();
  foreach (sprᮘ item in this) {
   string other = item.ᜇ().ᜏ();
   if (text != other) {
    text = Resources.PdfInvalidOperationCantFindBaseCell;
    break;
   }
  }
  return text;
 }

 /// <summary>
 /// The emptiness check comes after summing but before dividing, so a grid with no rows never
 /// divides by zero.
 /// </summary>
 internal override float ᜅ() {
  float sum = 0f;
  for (int i = 0; i < dkw(); i++) {
   sum += this[i].ᜅ();
  }
  if (ᜠ()) {
   return 0f;
  }
  return sum / dkw();
 }

 internal override bool ᜊ() {
  return true;
 }
}
