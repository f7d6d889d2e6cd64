/*
 * Groups page elements into the rows of a row list, and is itself an element, so groups can nest
 * inside groups. Each add or remove links the element and calls Invalidate, which marks the cached
 * centroid, average, origin, fill and style as stale; the overridden accessors rebuild them lazily
 * through Update. The group is its own enumerator: GetEnumerator and GetCursor reset and return
 * the same instance, and MoveNext walks the row list, yielding sprᩬ placements built from a row, a
 * column and the row list. Because of that shared cursor, a foreach started inside another foreach
 * over the same group resets the outer one. The rectangle queries filter placements by overlap
 * with an area, and the Layout methods search other rows, or the same row, for elements aligned
 * within row and column tolerances.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Text;
using LanvoDex.Actions;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
  [DefaultMember("Item")]
  internal class ElementGroup : CollectionEnumeratorBase, IElementCursor, IEnumerator, IEnumerable
  {
    internal static int EmptyIndex;
    internal static float EmptyExtent;

    /// <summary>
    /// True after construction and after each Invalidate. Update clears it before recomputing, so
    /// each change causes at most one recomputation.
    /// </summary>
    private bool needsUpdate;
    private FontStyle style;
    private PointF centroid;
    private float average;
    private PointF origin;
    private float fill;
    /// <summary>
    /// Created on the first SortBy and reused after that. Every later call refills and returns this
    /// same instance, so a collection an earlier caller holds changes too.
    /// </summary>
    private ElementCollection sorted;
    /// <summary>
    /// Holds the elements by row and column. It also carries the enumeration position that
    /// MoveNext, Current and the cursor methods share.
    /// </summary>
    private ElementList rows;

    static ElementGroup()
    {
      ElementGroup.EmptyIndex = -1;
      ElementGroup.EmptyExtent = float.PositiveInfinity;
    }

    internal ElementGroup()
    {
      this.needsUpdate = true;
      this.rows = new ElementList();
    }

    /// <summary>
    /// Each item goes through AddElement, so it is linked and the caches are invalidated. Items
    /// that are not CollectionEnumeratorBase make the foreach cast throw InvalidCastException.
    /// </summary>
    internal ElementGroup(ArrayList elements)
    {
      this.needsUpdate = true;
      this.rows = new ElementList();
      foreach (CollectionEnumeratorBase element in elements)
        this.AddElement(element);
    }

    /// <summary>
    /// Returns true in this class. The element is passed this group through ᜅ before the cached
    /// values are marked stale.
    /// </summary>
    internal virtual bool AddElement(CollectionEnumeratorBase element)
    {
      this.rows.ᜇ(element);
      element.ᜅ((CollectionEnumeratorBase) this);
      this.Invalidate();
      return true;
    }

    /// <summary>
    /// Enumerates the other group with that group's own cursor and adds each element to this group
    /// through AddElement.
    /// </summary>
    internal void AddChildrenFrom(ElementGroup other)
    {
      foreach (sprᩬ placement in other)
        this.AddElement(placement.ᜇ());
    }

    /// <summary>
    /// Copies the elements in row-major order, all of row 0 first. An empty group gives an empty
    /// list.
    /// </summary>
    internal ArrayList Flatten()
    {
      ArrayList arrayList = new ArrayList();
      for (int row = 0; row < this.rows.ᜋ(); ++row)
      {
        for (int column = 0; column < this.rows.ᜀ(row).Count; ++column)
          arrayList.Add(this.rows.ᜀ(row)[column]);
      }
      return arrayList;
    }

    /// <summary>
    /// Sets style back to Undefined at once, marks the caches stale, then lets the base class
    /// invalidate its own state.
    /// </summary>
    internal override void Invalidate()
    {
      this.style = FontStyle.Undefined;
      this.needsUpdate = true;
      base.Invalidate();
    }

    internal override void Draw(Canvas canvas)
    {
      PointF start = this.Origin();
      float endX = start.X + 2f;
      PointF end = new PointF(endX, this.Origin().Y);
      sprᮭ line = sprᮭ.ᜁ(this.Origin(), end);
      line.ᜀ(new spr᜕(Argb.ᜡ));
      canvas.ᜁ((DrawableElement) line);
      foreach (sprᩬ placement in this)
        placement.ᜇ().Draw(canvas);
    }

    /// <summary>
    /// Adds one placement for each element, row by row, and then calls ᜀ with the same dimension
    /// and direction. The outer bound is Count(), which is the number of rows.
    /// </summary>
    internal ElementCollection SortBy(PageElementSortDimensionEnum dimension, bool ascending)
    {
      if (this.sorted == null)
      {
        this.sorted = new ElementCollection(dimension, ascending);
      }
      else
      {
        this.sorted.ᜅ();
        this.sorted.ᜀ(dimension, ascending);
      }
      for (int row = 0; row < this.Count(); ++row)
      {
        for (int column = 0; column < this.rows.ᜀ(row).Count; ++column)
          this.sorted.ᜄ(new sprᩬ(row, column, this.rows));
      }
      this.sorted.ᜀ(dimension, ascending);
      return this.sorted;
    }

    /// <summary>
    /// Passes the whole list to the row list in one call, links each element to this group, and
    /// then invalidates once instead of once per element.
    /// </summary>
    internal virtual void AddElements(ArrayList elements)
    {
      this.rows.ᜁ(elements);
      foreach (CollectionEnumeratorBase element in elements)
        element.ᜅ((CollectionEnumeratorBase) this);
      this.Invalidate();
    }

    /// <summary>
    /// Stops at the first element that is an spr⃥. It uses the shared cursor, so it resets any
    /// enumeration of this group that is in progress.
    /// </summary>
    internal bool HasSpacers()
    {
      bool found = false;
      foreach (sprᩬ placement in this)
      {
        if (placement.ᜇ() is spr⃥)
        {
          found = true;
          break;
        }
      }
      return found;
    }

    internal void RemoveElement(CollectionEnumeratorBase element)
    {
      this.rows.ᜅ(element);
      this.Invalidate();
    }

    void IElementCursor.ᜀ()
    {
      this.rows.ᜅ();
    }

    public override void Reset()
    {
      this.rows.ᜅ();
    }

    void System.Collections.IEnumerator.Reset()
    {
      this.Reset();
    }

    bool IElementCursor.ᜁ()
    {
      return this.rows.ᜁ();
    }

    bool IElementCursor.ᜂ()
    {
      return this.rows.ᜄ();
    }

    /// <summary>
    /// Calls ᜄ on the row list. While that returns false and ᜁ returns true, it calls ᜄ again. It
    /// returns false only when ᜁ also returns false.
    /// </summary>
    public override bool MoveNext()
    {
      bool found = this.rows.ᜄ();
      while (!found && this.rows.ᜁ())
        found = this.rows.ᜄ();
      return found;
    }

    /// <summary>
    /// Returns this instance after resetting it, so every cursor handed out by one group is the
    /// same object.
    /// </summary>
    internal IElementCursor GetCursor()
    {
      IElementCursor cursor = (IElementCursor) this;
      cursor.ᜀ();
      return cursor;
    }

    public override IEnumerator GetEnumerator()
    {
      IEnumerator enumerator = (IEnumerator) this;
      enumerator.Reset();
      return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    internal bool HasElements()
    {
      return this.rows.ᜃ();
    }

    internal ElementCollection FindIntersecting(RectangleF area)
    {
      return this.FindPlacements(area, true);
    }

    /// <summary>
    /// Uses absolute mode with a threshold of 2, so an overlap must be wider and taller than 2
    /// units. For example, a 3×1.5 overlap is skipped. Each element found is added to the new sprᝓ,
    /// ᜆ is called on its placement, and Normalize runs once at the end.
    /// </summary>
    internal sprᝓ CollectPlacements(RectangleF area)
    {
      ElementCollection found = this.FindWithin(area, 2f, false);
      sprᝓ group = new sprᝓ();
      foreach (sprᩬ placement in found)
      {
        group.AddElement(placement.ᜇ());
        placement.ᜆ();
      }
      this.Normalize();
      return group;
    }

    /// <summary>
    /// An empty area returns null, not an empty collection, so callers must check for null. The
    /// loop sits between rows.ᜊ and rows.ᜂ. In strict mode a placement must also pass
    /// GeometryHelper.ᜅ against the area, as well as overlap it.
    /// </summary>
    internal ElementCollection FindPlacements(RectangleF area, bool strict)
    {
      if (area.IsEmpty)
        return (ElementCollection) null;
      ElementCollection result = new ElementCollection();
      this.rows.ᜊ();
      foreach (sprᩬ placement in this)
      {
        RectangleF overlap = RectangleF.Intersect(placement.ᜇ().Bounds(), area);
        if (overlap.IsEmpty)
          continue;
        if (!strict || GeometryHelper.ᜅ(placement.ᜇ().Bounds(), area))
          result.ᜄ(placement);
      }
      this.rows.ᜂ();
      return result;
    }

    internal ElementCollection FindNearby(RectangleF area, float threshold)
    {
      return this.FindWithin(area, threshold, true);
    }

    /// <summary>
    /// The area must not be empty, because FindNearby then returns null and the foreach throws
    /// NullReferenceException. Placements taken from nested groups point into those groups' own row
    /// lists, not into this group's.
    /// </summary>
    internal ElementCollection FindNestedWithin(RectangleF area, float threshold)
    {
      ElementCollection result = new ElementCollection();
      ElementCollection nearby = this.FindNearby(area, threshold);
      foreach (sprᩬ placement in nearby)
      {
        if (placement.ᜇ() is ElementGroup)
          result.ᜀ(((ElementGroup) placement.ᜇ()).FindNestedWithin(area, threshold));
        else
          result.ᜄ(placement);
      }
      return result;
    }

    /// <summary>
    /// In relative mode the overlap is judged against the area and the element bounds through
    /// IsSignificantOverlap. Otherwise it is judged only by the overlap's own width and height
    /// through ExceedsThreshold.
    /// </summary>
    internal ElementCollection FindWithin(RectangleF area, float threshold, bool relative)
    {
      if (area.IsEmpty)
        return (ElementCollection) null;
      ElementCollection result = new ElementCollection();
      this.rows.ᜊ();
      foreach (sprᩬ placement in this)
      {
        RectangleF overlap = RectangleF.Intersect(placement.ᜇ().Bounds(), area);
        if (overlap.IsEmpty)
          continue;
        if (relative)
        {
          if (ElementGroup.IsSignificantOverlap(placement, threshold, overlap, area))
            result.ᜄ(placement);
        }
        else if (ElementGroup.ExceedsThreshold(threshold, overlap))
        {
          result.ᜄ(placement);
        }
      }
      this.rows.ᜂ();
      return result;
    }

    /// <summary>
    /// Accepts a placement on the first test that passes. The first test is whether
    /// GeometryHelper.ᜀ of the overlap divided by ᜀ of the area exceeds the threshold. The other
    /// two tests need ᜆ to equal exactly 1 and ᜇ to exceed the threshold, checked first from bounds
    /// to area and then from area to bounds.
    /// </summary>
    private static bool IsSignificantOverlap(sprᩬ placement, float threshold, RectangleF overlap, RectangleF area)
    {
      if (GeometryHelper.ᜀ(overlap) / GeometryHelper.ᜀ(area) > threshold)
        return true;
      if (GeometryHelper.ᜆ(placement.ᜇ().Bounds(), area) == 1f && GeometryHelper.ᜇ(placement.ᜇ().Bounds(), area) > threshold)
        return true;
      if (GeometryHelper.ᜆ(area, placement.ᜇ().Bounds()) != 1f)
        return false;
      return GeometryHelper.ᜇ(area, placement.ᜇ().Bounds()) > threshold;
    }

    /// <summary>
    /// Both sides must be strictly greater than the threshold. With a threshold of 2, a 3×2
    /// rectangle is rejected.
    /// </summary>
    private static bool ExceedsThreshold(float threshold, RectangleF rectangle)
    {
      if (rectangle.Width > threshold)
        return rectangle.Height > threshold;
      return false;
    }

    /// <summary>
    /// Searches upward and stops at the first row with matches. Unrelated rows do not end the
    /// upward search.
    /// </summary>
    internal ElementCollection LayoutPlain(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      return this.FindVertical(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, false, true);
    }

    /// <summary>
    /// Searches upward and stops at the first row with matches. It also stops at the first
    /// unrelated row it meets.
    /// </summary>
    internal ElementCollection LayoutWrapped(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      return this.FindVertical(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, false, true, true);
    }

    /// <summary>
    /// Searches downward and stops at the first row with matches. A downward search always ends at
    /// an unrelated row, so this returns the same result as LayoutCentered.
    /// </summary>
    internal ElementCollection LayoutJustified(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      return this.FindVertical(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, true, true, true);
    }

    internal ElementCollection LayoutCentered(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      return this.FindVertical(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, true, true);
    }

    /// <summary>
    /// Collects matches from every related row below the anchor. It then appends, through ᜃ, the
    /// aligned elements in the anchor's own row. The anchor's column is left out, because
    /// FindAligned can match the anchor to itself.
    /// </summary>
    internal ElementCollection LayoutColumns(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      ElementCollection result = this.FindVertical(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, true, false);
      ArrayList columns = this.FindAligned(placement.ᜇ(), this.GetRow(placement.ᜀ()), columnTolerance, rowTolerance);
      foreach (int column in columns)
      {
        if (column != placement.ᜈ())
          result.ᜃ(new sprᩬ(placement.ᜀ(), column, this.rows));
      }
      return result;
    }

    /// <summary>
    /// Same as LayoutColumns, except that it searches upward through all the rows above the anchor.
    /// </summary>
    internal ElementCollection LayoutRows(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      ElementCollection result = this.FindVertical(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, false, false);
      ArrayList columns = this.FindAligned(placement.ᜇ(), this.GetRow(placement.ᜀ()), columnTolerance, rowTolerance);
      foreach (int column in columns)
      {
        if (column != placement.ᜈ())
          result.ᜃ(new sprᩬ(placement.ᜀ(), column, this.rows));
      }
      return result;
    }

    /// <summary>
    /// Scans every row for candidates that do not extend right of the anchor's right edge, and
    /// keeps all matches.
    /// </summary>
    internal ElementCollection LayoutStacked(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      return this.FindAcrossRows(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, true, false);
    }

    /// <summary>
    /// Scans every row for candidates whose left edge is at or right of the anchor's left edge, and
    /// keeps all matches.
    /// </summary>
    internal ElementCollection LayoutFixed(sprᩬ placement, float rowTolerance, float columnTolerance)
    {
      return this.FindAcrossRows(placement.ᜀ(), placement.ᜈ(), rowTolerance, columnTolerance, false, false);
    }

    /// <summary>
    /// Normalizes child groups depth-first and calls ᜆ on any child that is left with no items. It
    /// calls only base.Invalidate, so this group's needsUpdate flag and style are not reset here.
    /// </summary>
    internal virtual bool Normalize()
    {
      foreach (sprᩬ placement in this)
      {
        if (placement.ᜇ() is ElementGroup)
        {
          ElementGroup group = (ElementGroup) placement.ᜇ();
          group.Normalize();
          if (group.TotalItemCount() == 0)
            placement.ᜆ();
        }
      }
      base.Invalidate();
      return this.rows.ᜍ();
    }

    internal sprᩬ CreatePlacement(int row, int column)
    {
      return new sprᩬ(row, column, this.rows);
    }

    internal void FlushPlacements()
    {
      this.rows.ᜈ();
    }

    /// <summary>
    /// True when there are no rows, or when ᜌ is zero for every row.
    /// </summary>
    internal bool AllChildrenEmpty()
    {
      bool empty = true;
      for (int index = 0; index < this.rows.ᜋ(); ++index)
      {
        if (this.GetRow(index).ᜌ() != 0)
        {
          empty = false;
          break;
        }
      }
      return empty;
    }

    internal void DetachElement(CollectionEnumeratorBase element)
    {
      this.rows.ᜆ(element);
    }

    /// <summary>
    /// The owner returned by ᜦ is cast to ElementGroup, so an owner of any other type throws
    /// InvalidCastException.
    /// </summary>
    private void DetachFromParent()
    {
      this.rows.ᜉ();
      if (this.ᜦ() != null)
        ((ElementGroup) this.ᜦ()).DetachElement((CollectionEnumeratorBase) this);
    }

    /// <summary>
    /// Takes the first element's style, then returns Mixed at the first element that differs. For
    /// example, Bold, Bold, Italic gives Mixed. No input gives Undefined.
    /// </summary>
    internal static FontStyle GetCommonStyle(IEnumerable placements)
    {
      FontStyle commonStyle = FontStyle.Undefined;
      bool first = true;
      foreach (sprᩬ placement in placements)
      {
        if (first)
        {
          commonStyle = placement.ᜇ().Style();
          first = false;
        }
        if (commonStyle != placement.ᜇ().Style())
        {
          commonStyle = FontStyle.Mixed;
          break;
        }
      }
      return commonStyle;
    }

    /// <summary>
    /// Takes the arithmetic mean of the element centroids. For example, (0,0) and (4,2) give (2,1).
    /// With no input, 0/0 gives NaN for both coordinates.
    /// </summary>
    internal static PointF AverageCenter(IEnumerable placements)
    {
      float sumX = 0.0f;
      float sumY = 0.0f;
      float count = 0.0f;
      foreach (sprᩬ placement in placements)
      {
        CollectionEnumeratorBase element = placement.ᜇ();
        sumX += element.Centroid().X;
        sumY += element.Centroid().Y;
        ++count;
      }
      return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Takes the mean of each element's Average. With no input, the float division 0/0 gives NaN.
    /// </summary>
    internal static float AverageValues(IEnumerable placements)
    {
      float total = 0.0f;
      int count = 0;
      foreach (sprᩬ placement in placements)
      {
        CollectionEnumeratorBase element = placement.ᜇ();
        total += element.Average();
        ++count;
      }
      return total / (float) count;
    }

    /// <summary>
    /// Adds up covered area, counting an ImageElement as fully covered and weighting other elements
    /// by their Fill. For example, fill 0.5 on a 10×4 element adds 20, which in a 20×10 box gives
    /// 0.1. A zero-size box returns 0.
    /// </summary>
    internal static float FillRatio(IEnumerable placements, float width, float height)
    {
      float total = 0.0f;
      foreach (sprᩬ placement in placements)
      {
        CollectionEnumeratorBase element = placement.ᜇ();
        if (element is ImageElement)
          total += element.Bounds().Width * element.Bounds().Height;
        else
          total += element.Fill() * element.Bounds().Width * element.Bounds().Height;
      }
      if (width * height != 0.0f)
        return total / (width * height);
      return 0.0f;
    }

    /// <summary>
    /// Scans all rows from row 0. It skips the anchor itself and any spr᳚. A candidate must be
    /// close, meaning ᜆ or luu below columnTolerance, and near, meaning ᜅ or luv at most
    /// rowTolerance. With firstOnly, it returns after the first row that has a match.
    /// </summary>
    private ElementCollection FindAcrossRows(int row, int column, float rowTolerance, float columnTolerance, bool leftward, bool firstOnly)
    {
      ElementCollection result = new ElementCollection();
      CollectionEnumeratorBase anchor = this.GetRow(row).ᜀ(column);
      bool found = false;
      for (int index = 0; index < this.Count(); ++index)
      {
        bool more = this.rows.ᜀ(index).Count != 0;
        int position = 0;
        while (more)
        {
          if (row == index && column == position)
          {
            // Steps past the anchor's own cell and ends the row if the anchor was the row's last
            // cell.
            more = position + 1 < this.rows.ᜀ(index).Count;
            ++position;
            continue;
          }
          CollectionEnumeratorBase candidate = this.GetRow(index).ᜀ(position);
          if (!(candidate is spr᳚))
          {
            // In leftward mode, the first candidate whose right edge lies past the anchor's right
            // edge ends the scan of that row.
            more = !leftward || candidate.Bounds().Right <= anchor.Bounds().Right;
            if (more)
            {
              bool close = GeometryHelper.ᜆ(anchor, candidate) || GeometryHelper.luu(anchor, candidate) < columnTolerance;
              bool near = GeometryHelper.ᜅ(anchor, candidate) || GeometryHelper.luv(anchor, candidate) <= rowTolerance;
              bool placed = leftward || candidate.Bounds().Left >= anchor.Bounds().Left;
              if (close && near && placed)
              {
                result.ᜄ(new sprᩬ(index, position, this.rows));
                found = true;
                if (firstOnly)
                  break;
              }
            }
          }
          // Ends the row when the leftward check failed or the row has no more cells.
          more = more && position + 1 < this.rows.ᜀ(index).Count;
          ++position;
        }
        if (found && firstOnly)
          return result;
      }
      return result;
    }

    private ElementCollection FindVertical(int row, int column, float rowTolerance, float columnTolerance, bool downward, bool firstOnly)
    {
      return this.FindVertical(row, column, rowTolerance, columnTolerance, downward, firstOnly, false);
    }

    /// <summary>
    /// Steps one row at a time away from the anchor row and returns an empty result if the anchor
    /// is in the first row (upward) or the last row (downward). Rows where ᜌ is zero, or whose
    /// bounds are empty, are skipped without ending the search. A row is related when luv is at
    /// most rowTolerance or ᜅ holds.
    /// </summary>
    private ElementCollection FindVertical(int row, int column, float rowTolerance, float columnTolerance, bool downward, bool firstOnly, bool stopAtGap)
    {
      ElementCollection result = new ElementCollection();
      CollectionEnumeratorBase anchor = this.GetRow(row).ᜀ(column);
      int index = row;
      sprᪿ anchorRow = this.GetRow(row);
      bool searching;
      do
      {
        searching = true;
        if (downward)
          ++index;
        else
          --index;
        if (downward ? index >= this.Count() : index < 0)
        {
          searching = false;
        }
        else
        {
          sprᪿ current = this.GetRow(index);
          if (current.ᜌ() != 0)
          {
            RectangleF bounds = current.Bounds();
            if (!bounds.IsEmpty)
            {
              bool related = GeometryHelper.luv(anchorRow, current) <= rowTolerance || GeometryHelper.ᜅ((CollectionEnumeratorBase) anchorRow, (CollectionEnumeratorBase) current);
              if (related)
              {
                ArrayList columns = this.FindAligned(anchor, current, columnTolerance, rowTolerance);
                if (columns.Count != 0)
                {
                  foreach (int match in columns)
                    result.ᜄ(new sprᩬ(index, match, this.rows));
                  if (firstOnly)
                    searching = false;
                }
              }
              else if (downward || stopAtGap)
              {
                searching = false;
              }
            }
          }
        }
      }
      while (searching);
      return result;
    }

    /// <summary>
    /// Returns the matching column indices as boxed ints. A candidate is skipped if it is an spr᳚
    /// or its luv is not strictly below rowTolerance. It is kept if ᜆ holds or luu is below
    /// columnTolerance.
    /// </summary>
    private ArrayList FindAligned(CollectionEnumeratorBase element, sprᪿ row, float columnTolerance, float rowTolerance)
    {
      ArrayList arrayList = new ArrayList();
      for (int index = 0; index < row.ᜌ(); ++index)
      {
        CollectionEnumeratorBase candidate = row.ᜀ(index);
        if (candidate is spr᳚ || !(GeometryHelper.luv(element, candidate) < rowTolerance))
          continue;
        if (GeometryHelper.ᜆ(element, candidate) || GeometryHelper.luu(element, candidate) < columnTolerance)
          arrayList.Add((object) index);
      }
      return arrayList;
    }

    /// <summary>
    /// The flag is cleared first because UpdateFill calls Bounds, which would call Update again
    /// while the flag is still set. UpdateOrigin throws InvalidOperationException if row 0 has no
    /// elements.
    /// </summary>
    private void Update()
    {
      this.needsUpdate = false;
      if (!this.AllChildrenEmpty())
      {
        this.rows.ᜊ();
        this.DetachFromParent();
        this.UpdateCentroid();
        this.UpdateAverage();
        this.UpdateOrigin();
        this.UpdateFill();
        this.UpdateStyle();
        this.rows.ᜂ();
        return;
      }
      // With no elements, every cache is reset to zero or Undefined instead of being computed from
      // an empty set.
      this.centroid = new PointF();
      this.average = 0.0f;
      this.origin = new PointF();
      this.fill = 0.0f;
      this.style = FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
      this.centroid = ElementGroup.AverageCenter((IEnumerable) this);
    }

    private void UpdateAverage()
    {
      this.average = ElementGroup.AverageValues((IEnumerable) this);
    }

    private void UpdateOrigin()
    {
      if (this.rows.ᜋ() == 0 || this.rows.ᜀ(0).Count == 0)
        throw new InvalidOperationException(PdfNamedAction.b("", 19));
      // Takes the origin of the first element in the first row.
      this.origin = ((CollectionEnumeratorBase) this.rows.ᜀ(0)[0]).Origin();
    }

    private void UpdateFill()
    {
      this.fill = ElementGroup.FillRatio((IEnumerable) this, this.Bounds().Width, this.Bounds().Height);
    }

    private void UpdateStyle()
    {
      this.style = ElementGroup.GetCommonStyle((IEnumerable) this);
    }

    internal int Count()
    {
      return this.rows.ᜋ();
    }

    internal sprᪿ GetRow(int index)
    {
      return new sprᪿ(this.rows.ᜀ(index));
    }

    internal void SetRow(int index, sprᪿ row)
    {
      this.rows.ᜀ(index, row.dzj());
    }

    /// <summary>
    /// Runs Update when the caches are stale, but returns the row list's ᜌ rather than a cached
    /// field.
    /// </summary>
    internal override RectangleF Bounds()
    {
      if (this.needsUpdate)
        this.Update();
      return this.rows.ᜌ();
    }

    /// <summary>
    /// Joins each element's Text row by row and appends a fixed separator after every row,
    /// including the last.
    /// </summary>
    internal override string Text()
    {
      StringBuilder stringBuilder = new StringBuilder();
      for (int row = 0; row < this.rows.ᜋ(); ++row)
      {
        foreach (CollectionEnumeratorBase element in this.rows.ᜀ(row))
          stringBuilder.Append(element.Text());
        stringBuilder.Append(PdfNamedAction.b("", 1));
      }
      return stringBuilder.ToString();
    }

    internal override PointF Centroid()
    {
      if (this.needsUpdate)
        this.Update();
      return this.centroid;
    }

    internal override float Average()
    {
      if (this.needsUpdate)
        this.Update();
      return this.average;
    }

    internal override PointF Origin()
    {
      if (this.needsUpdate)
        this.Update();
      return this.origin;
    }

    /// <summary>
    /// Does not clear needsUpdate, so if the caches are already stale, the next Update overwrites
    /// the value set here.
    /// </summary>
    internal override void Origin(PointF value)
    {
      this.origin = value;
    }

    internal override float Fill()
    {
      if (this.needsUpdate)
        this.Update();
      return this.fill;
    }

    internal override FontStyle Style()
    {
      if (this.needsUpdate)
        this.Update();
      return this.style;
    }

    internal double TotalSize()
    {
      return this.rows.ᜆ();
    }

    sprᩬ IElementCursor.ᜃ()
    {
      return this.rows.ᜇ();
    }

    public override object Current()
    {
      return this.rows.ᜇ();
    }

    /// <summary>
    /// Adds up the element count of every row.
    /// </summary>
    internal int TotalItemCount()
    {
      int total = 0;
      for (int index = 0; index < this.rows.ᜋ(); ++index)
        total += this.rows.ᜀ(index).Count;
      return total;
    }

    internal override bool IsGroup()
    {
      return true;
    }

    /// <summary>
    /// Rows are compared by the absolute value of their MaxExtent, but the signed value is the one
    /// stored. For example, rows of -5 then 3 give -5 first and then 3. With no rows, the
    /// NegativeInfinity start value becomes 0.
    /// </summary>
    internal override float MaxExtent()
    {
      float maxExtent = float.NegativeInfinity;
      for (int index = 0; index < this.Count(); ++index)
      {
        if (maxExtent < Math.Abs(this.GetRow(index).MaxExtent()))
          maxExtent = this.GetRow(index).MaxExtent();
      }
      if (maxExtent == float.NegativeInfinity)
        return 0.0f;
      return maxExtent;
    }

    /// <summary>
    /// Returns an empty string when every row is empty. Otherwise it starts from the label of the
    /// first element in row 0 and switches to a fixed string as soon as any element's label
    /// differs.
    /// </summary>
    internal override string Label()
    {
      string label = "";
      if (this.AllChildrenEmpty())
        return label;
      label = this.GetRow(0).ᜀ(0).Label();
      foreach (sprᩬ placement in this)
      {
        if (label != placement.ᜇ().Label())
        {
          label = PdfNamedAction.b("", 0);
          break;
        }
      }
      return label;
    }

    /// <summary>
    /// Divides the sum of the rows' AverageSize by the number of rows. For example, rows of 10 and
    /// 14 give 12. When every row is empty it returns 0.
    /// </summary>
    internal override float AverageSize()
    {
      float total = 0.0f;
      for (int index = 0; index < this.Count(); ++index)
        total += this.GetRow(index).AverageSize();
      if (this.AllChildrenEmpty())
        return 0.0f;
      return total / (float) this.Count();
    }

    internal override bool IsVisible()
    {
      return true;
    }
  }
}
