/*
 * Keeps page elements in a grid of rows and columns held by dhl, and acts as a single page element
 * itself. Aggregate values such as center, average, location, coverage and font style are cached
 * in fields. Recalculate rebuilds them lazily whenever dhe is set, and adding or removing through
 * ᜀ and ᜃ sets it again. The group is its own enumerator: GetEnumerator resets and returns this,
 * and each step yields a sprᮒ position (row, column, dhl) through dhl's cursor. Region queries and
 * neighbour searches walk those positions, filter them with intersection or sprក distance and gap
 * tests, and collect matches into sprᡧ lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class spr᳜ : sprḓ, sprᶽ, System.Collections.IEnumerator, System.Collections.IEnumerable
{
    /// <summary>
    /// Starts with dhe set, so the first read of any cached aggregate runs Recalculate.
    /// </summary>
    internal spr᳜()
    {
        this.dhe = true;
        this.dhl = new uv();
    }

    /// <summary>
    /// Adds each element through the virtual single-element ᜀ. Every element gets this group as its
    /// ᜅ target, and the cache is invalidated once per element.
    /// </summary>
    internal spr᳜(System.Collections.ArrayList elements)
    {
        this.dhe = true;
        this.dhl = new uv();
        foreach (sprḓ element in elements)
        {
            this.ᜀ(element);
        }
    }

    /// <summary>
    /// Hands the element to dhl, points the element's ᜅ at this group, then invalidates the cached
    /// aggregates. The result is always true.
    /// </summary>
    internal virtual bool ᜀ(sprḓ element)
    {
        this.dhl.ᜇ(element);
        element.ᜅ((sprḓ)this);
        this.__n6235e2d6b703075f237d6e78();
        return true;
    }

    /// <summary>
    /// Copies by walking the other group's positions, so the other group's cursor is reset and
    /// moved. Each copied element's ᜅ then points at this group.
    /// </summary>
    internal void ᜀ(spr᳜ other)
    {
        foreach (sprᮒ position in other)
        {
            this.ᜀ(position.ᜇ());
        }
    }

    /// <summary>
    /// Flattens the grid row by row, in column order within each row, into one list.
    /// </summary>
    internal System.Collections.ArrayList dho()
    {
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        for (int row = 0; row < this.dhl.ᜋ(); row++)
        {
            for (int column = 0; column < this.dhl[row].Count; column++)
            {
                elements.Add(this.dhl[row][column]);
            }
        }
        return elements;
    }

    /// <summary>
    /// Marks the cache stale and clears the cached font style before the base class's handling
    /// runs.
    /// </summary>
    internal override void __n6235e2d6b703075f237d6e78()
    {
        this.dhf = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        this.dhe = true;
        base.__n6235e2d6b703075f237d6e78();
    }

    internal override void ᜀ(sprᮏ target)
    {
        // The segment runs from the group's location to a point 2 units to its right at the same
        // height, and reading ᜂ() may trigger Recalculate. Each member then draws itself into the
        // same target.
        PointF end = new PointF(this.ᜂ().X + 2f, this.ᜂ().Y);
        sprᢀ marker = sprᢀ.ᜁ(this.ᜂ(), end);
        marker.ᜀ(new sprᢁ(sprẘ.ᜡ));
        target.ᜁ((sprὐ)marker);
        foreach (sprᮒ position in this)
        {
            position.ᜇ().ᜀ(target);
        }
    }

    /// <summary>
    /// Reuses the single sorter in dhk: a new one on the first call, otherwise ᜅ and ᜀ are called
    /// on it before refilling. Every cell gets a position, and the sort setting is applied again
    /// once all are added. The returned object is the shared dhk, so a later call refills the
    /// instance an earlier caller still holds.
    /// </summary>
    internal sprᡧ ᜀ(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (this.dhk == null)
        {
            this.dhk = new sprᡧ(dimension, ascending);
        }
        else
        {
            this.dhk.ᜅ();
            this.dhk.ᜀ(dimension, ascending);
        }
        for (int row = 0; row < this.dht(); row++)
        {
            for (int column = 0; column < this.dhl[row].Count; column++)
            {
                this.dhk.ᜄ(new sprᮒ(row, column, this.dhl));
            }
        }
        this.dhk.ᜀ(dimension, ascending);
        return this.dhk;
    }

    /// <summary>
    /// Passes the whole list to dhl at once and invalidates only once at the end, unlike adding
    /// elements one by one.
    /// </summary>
    internal virtual void ᜀ(System.Collections.ArrayList elements)
    {
        this.dhl.ᜁ(elements);
        foreach (sprḓ element in elements)
        {
            element.ᜅ((sprḓ)this);
        }
        this.__n6235e2d6b703075f237d6e78();
    }

    /// <summary>
    /// Stops at the first member that is a sprḕ. An empty group gives false.
    /// </summary>
    internal bool ᜤ()
    {
        bool result = false;
        foreach (sprᮒ position in this)
        {
            if (position.ᜇ() is sprḕ)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike ᜄ, which also calls into dhl, this path invalidates the cached aggregates.
    /// </summary>
    internal void ᜃ(sprḓ element)
    {
        this.dhl.ᜅ(element);
        this.__n6235e2d6b703075f237d6e78();
    }

    /// <summary>
    /// Both this and the public override below rewind dhl's cursor through dhl.ᜅ.
    /// </summary>
    void sprᶽ.ᜀ()
    {
        this.dhl.ᜅ();
    }

    public override void __n31947bfb9e0da96472aaac41()
    {
        this.dhl.ᜅ();
    }

    bool sprᶽ.ᜁ()
    {
        return this.dhl.ᜁ();
    }

    bool sprᶽ.ᜂ()
    {
        return this.dhl.ᜄ();
    }

    /// <summary>
    /// Steps the cursor with dhl.ᜄ and keeps retrying while dhl.ᜁ returns true. The loop ends only
    /// when both calls report false.
    /// </summary>
    public override bool __nb90eea43b1018d208bd0d121()
    {
        bool moved = this.dhl.ᜄ();
        while (!moved && this.dhl.ᜁ())
        {
            moved = this.dhl.ᜄ();
        }
        return moved;
    }

    internal sprᶽ dhp()
    {
        sprᶽ result = this;
        result.ᜀ();
        return result;
    }

    /// <summary>
    /// Returns the group itself after a reset, so all loops over one group share one cursor. A loop
    /// nested over the same group, or any call that enumerates it such as a Recalculate triggered
    /// inside a loop, rewinds the outer loop.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        System.Collections.IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((sprḓ)this).GetEnumerator();
    }

    internal bool dhq()
    {
        return this.dhl.ᜃ();
    }

    internal sprᡧ ᜂ(RectangleF area)
    {
        return this.ᜁ(area, true);
    }

    /// <summary>
    /// Keeps elements whose overlap with the area is more than 2 units wide and tall, and moves
    /// them into a new sprḸ whose ᜀ sets each element's ᜅ to the new group. It then calls ᜆ on
    /// every source position and runs ᜣ to tidy nested groups.
    /// </summary>
    internal sprḸ ᜁ(RectangleF area)
    {
        sprᡧ found = this.ᜀ(area, 2f, false);
        sprḸ result = new sprḸ();
        foreach (sprᮒ position in found)
        {
            ((spr᳜)result).ᜀ(position.ᜇ());
            position.ᜆ();
        }
        this.ᜣ();
        return result;
    }

    /// <summary>
    /// Returns null, not an empty list, for an empty area. RectangleF.Intersect yields an empty
    /// rectangle for members that only touch the area, so those are skipped. With the flag false
    /// every intersecting member is kept; with it true, sprក.ᜅ on the member's bounds and the area
    /// must also hold.
    /// </summary>
    internal sprᡧ ᜁ(RectangleF area, bool anyOverlap)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        sprᡧ result = new sprᡧ();
        // The loop is bracketed by dhl.ᜊ and dhl.ᜂ, the same pair Recalculate places around its
        // enumeration.
        this.dhl.ᜊ();
        foreach (sprᮒ position in this)
        {
            RectangleF overlap = RectangleF.Intersect(position.ᜇ().ᜆ(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (!anyOverlap || sprក.ᜅ(position.ᜇ().ᜆ(), area))
            {
                result.ᜄ(position);
            }
        }
        this.dhl.ᜂ();
        return result;
    }

    internal sprᡧ ᜀ(RectangleF area, float threshold)
    {
        return this.ᜀ(area, threshold, true);
    }

    /// <summary>
    /// Recurses into nested groups with the same area and threshold, so nested groups themselves
    /// are never returned. The result mixes positions in this grid with positions that refer to
    /// nested groups' grids.
    /// </summary>
    internal sprᡧ ᜁ(RectangleF area, float threshold)
    {
        sprᡧ result = new sprᡧ();
        foreach (sprᮒ position in this.ᜀ(area, threshold))
        {
            if (!(position.ᜇ() is spr᳜))
            {
                result.ᜄ(position);
            }
            else
            {
                result.ᜀ(((spr᳜)position.ᜇ()).ᜁ(area, threshold));
            }
        }
        return result;
    }

    /// <summary>
    /// Returns null for an empty area. In containment mode IsMostlyContained decides; otherwise the
    /// threshold is a size, so with threshold 2 an overlap of 3 by 1.5 is rejected because its
    /// height is not above 2.
    /// </summary>
    internal sprᡧ ᜀ(RectangleF area, float threshold, bool byContainment)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        sprᡧ result = new sprᡧ();
        this.dhl.ᜊ();
        foreach (sprᮒ position in this)
        {
            RectangleF overlap = RectangleF.Intersect(position.ᜇ().ᜆ(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (byContainment)
            {
                if (IsMostlyContained(position, threshold, overlap, area))
                {
                    result.ᜄ(position);
                }
            }
            else if (IsLargerThan(threshold, overlap))
            {
                result.ᜄ(position);
            }
        }
        this.dhl.ᜂ();
        return result;
    }

    /// <summary>
    /// Runs three tests in order, and the first passing test wins. First, the sprក.ᜀ ratio of
    /// overlap to query area must exceed the threshold. Second, when sprក.ᜆ of the bounds against
    /// the area is exactly 1, sprក.ᜇ of the same pair must exceed it. Last, the same pair of tests
    /// runs with the arguments swapped.
    /// </summary>
    private static bool IsMostlyContained(sprᮒ position, float threshold, RectangleF overlap, RectangleF area)
    {
        if (sprក.ᜀ(overlap) / sprក.ᜀ(area) > threshold)
        {
            return true;
        }
        if (sprក.ᜆ(position.ᜇ().ᜆ(), area) == 1f && sprក.ᜇ(position.ᜇ().ᜆ(), area) > threshold)
        {
            return true;
        }
        if (sprក.ᜆ(area, position.ᜇ().ᜆ()) != 1f)
        {
            return false;
        }
        return sprក.ᜇ(area, position.ᜇ().ᜆ()) > threshold;
    }

    private static bool IsLargerThan(float size, RectangleF rectangle)
    {
        // Both sides must be strictly greater, so a width equal to the size fails.
        return rectangle.Width > size && rectangle.Height > size;
    }

    /// <summary>
    /// Searches toward lower row indices and keeps only the first row that yields matches. A row
    /// failing the row distance test is skipped and the search goes on.
    /// </summary>
    internal sprᡧ ᜂ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool downward = false;
        bool firstOnly = true;
        return this.FindInAdjacentRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, downward, firstOnly);
    }

    /// <summary>
    /// Same upward search, but the first row failing the row distance test ends it.
    /// </summary>
    internal sprᡧ ᜁ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool downward = false;
        bool firstOnly = true;
        return this.FindInAdjacentRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, downward, firstOnly, true);
    }

    /// <summary>
    /// Toward higher row indices a failing row always ends the search, so the stop flag passed here
    /// changes nothing compared with ᜄ.
    /// </summary>
    internal sprᡧ ᜇ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool downward = true;
        bool firstOnly = true;
        return this.FindInAdjacentRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, downward, firstOnly, true);
    }

    internal sprᡧ ᜄ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool downward = true;
        bool firstOnly = true;
        return this.FindInAdjacentRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, downward, firstOnly);
    }

    /// <summary>
    /// Collects matches from every higher row until the first row that is too far, then adds close
    /// members of the element's own row through result.ᜃ. FindCloseIndices can return the element's
    /// own column, which is filtered out.
    /// </summary>
    internal sprᡧ ᜅ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool downward = true;
        bool firstOnly = false;
        sprᡧ result = this.FindInAdjacentRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, downward, firstOnly);
        foreach (int column in this.FindCloseIndices(position.ᜇ(), this[position.ᜀ()], gapLimit, distanceLimit))
        {
            if (column != position.ᜈ())
            {
                result.ᜃ(new sprᮒ(position.ᜀ(), column, this.dhl));
            }
        }
        return result;
    }

    /// <summary>
    /// The upward counterpart of ᜅ: rows that fail the distance test are skipped rather than ending
    /// the search, and own-row matches are added after the row matches.
    /// </summary>
    internal sprᡧ ᜀ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool downward = false;
        bool firstOnly = false;
        sprᡧ result = this.FindInAdjacentRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, downward, firstOnly);
        foreach (int column in this.FindCloseIndices(position.ᜇ(), this[position.ᜀ()], gapLimit, distanceLimit))
        {
            if (column != position.ᜈ())
            {
                result.ᜃ(new sprᮒ(position.ᜀ(), column, this.dhl));
            }
        }
        return result;
    }

    /// <summary>
    /// Scans the whole grid, the element's own row included, for members on its left side. Both
    /// this and ᜆ collect every match.
    /// </summary>
    internal sprᡧ ᜃ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool leftSide = true;
        bool firstOnly = false;
        return this.FindInOtherRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, leftSide, firstOnly);
    }

    /// <summary>
    /// Same scan, for members whose left edge is at or to the right of the element's left edge.
    /// </summary>
    internal sprᡧ ᜆ(sprᮒ position, float distanceLimit, float gapLimit)
    {
        bool leftSide = false;
        bool firstOnly = false;
        return this.FindInOtherRows(position.ᜀ(), position.ᜈ(), distanceLimit, gapLimit, leftSide, firstOnly);
    }

    /// <summary>
    /// Depth first: each nested group is tidied before its element count is checked, and a nested
    /// group left with no elements gets ᜆ called on its position.
    /// </summary>
    internal virtual bool ᜣ()
    {
        foreach (sprᮒ position in this)
        {
            if (position.ᜇ() is spr᳜)
            {
                spr᳜ group = (spr᳜)position.ᜇ();
                group.ᜣ();
                if (group.dhv() == 0)
                {
                    position.ᜆ();
                }
            }
        }
        // Calls the base class's invalidation directly, so this class's override, which sets dhe
        // and clears dhf, does not run here.
        base.__n6235e2d6b703075f237d6e78();
        return this.dhl.ᜍ();
    }

    internal sprᮒ ᜁ(int row, int column)
    {
        return new sprᮒ(row, column, this.dhl);
    }

    internal void dhr()
    {
        this.dhl.ᜈ();
    }

    /// <summary>
    /// True when there are no rows or every row has zero elements.
    /// </summary>
    internal bool ᜠ()
    {
        bool result = true;
        for (int i = 0; i < this.dhl.ᜋ(); i++)
        {
            if (this[i].ᜌ() != 0)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal void ᜄ(sprḓ element)
    {
        this.dhl.ᜆ(element);
    }

    /// <summary>
    /// Calls dhl.ᜉ, then reports this group to its ᜦ parent through ᜄ. The parent must be a spr᳜,
    /// or the cast throws InvalidCastException.
    /// </summary>
    private void NotifyParent()
    {
        this.dhl.ᜉ();
        if (this.ᜦ() != null)
        {
            ((spr᳜)this.ᜦ()).ᜄ((sprḓ)this);
        }
    }

    /// <summary>
    /// Gives Undefined when there are no positions and the first member's style when all agree. For
    /// styles A, A, B the loop sets A, skips the second A and returns Mixed at B.
    /// </summary>
    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜂ(System.Collections.IEnumerable positions)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        foreach (sprᮒ position in positions)
        {
            if (!first)
            {
                if (style == position.ᜇ().ᜈ())
                {
                    continue;
                }
                style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                break;
            }
            style = position.ᜇ().ᜈ();
            first = false;
        }
        return style;
    }

    /// <summary>
    /// Plain mean of the members' ᜑ points. With no positions both divisions are 0 by 0 and give
    /// NaN; Recalculate reaches it only for non-empty groups.
    /// </summary>
    internal static System.Drawing.PointF ᜁ(System.Collections.IEnumerable positions)
    {
        float sumX = 0f;
        float sumY = 0f;
        int count = 0;
        foreach (sprᮒ position in positions)
        {
            sprḓ element = position.ᜇ();
            sumX += element.ᜑ().X;
            sumY += element.ᜑ().Y;
            count++;
        }
        return new System.Drawing.PointF(sumX / (float)count, sumY / (float)count);
    }

    /// <summary>
    /// Mean of the members' ᜍ values, and NaN when there are no positions.
    /// </summary>
    internal static float ᜀ(System.Collections.IEnumerable positions)
    {
        float sum = 0f;
        int count = 0;
        foreach (sprᮒ position in positions)
        {
            sprḓ element = position.ᜇ();
            sum += element.ᜍ();
            count++;
        }
        return sum / (float)count;
    }

    /// <summary>
    /// Sums member areas, weighting each non-sprᶩ member by its own ᜐ and counting sprᶩ members at
    /// full area. The sum is divided by width times height, or 0 is returned when that product is
    /// 0. A 10 by 10 sprᶩ plus a 10 by 10 member with ᜐ 0.5 in a 20 by 20 box gives (100 + 50) /
    /// 400 = 0.375.
    /// </summary>
    internal static float ᜀ(System.Collections.IEnumerable positions, float width, float height)
    {
        float covered = 0f;
        foreach (sprᮒ position in positions)
        {
            sprḓ element = position.ᜇ();
            if (!(element is sprᶩ))
            {
                covered = covered + element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
                continue;
            }
            covered = covered + element.ᜆ().Width * element.ᜆ().Height;
        }
        if (width * height == 0f)
        {
            return 0f;
        }
        return covered / (width * height);
    }

    /// <summary>
    /// Skips only the element itself and oa members. With leftSide set, each row is scanned until a
    /// member's right edge passes the element's right edge, and the rest of that row is dropped.
    /// For right edges 40, 90, 120, 60 against 100, only 40 and 90 are tested. Without leftSide
    /// every member is tested and must start at or right of the element's left edge.
    /// </summary>
    private sprᡧ FindInOtherRows(int rowIndex, int columnIndex, float distanceLimit, float gapLimit, bool leftSide, bool firstOnly)
    {
        sprᡧ result = new sprᡧ();
        sprḓ element = this[rowIndex][columnIndex];
        for (int row = 0; row < this.dht(); row++)
        {
            bool more = this.dhl[row].Count != 0;
            int column = 0;
            while (more)
            {
                if (row != rowIndex || column != columnIndex)
                {
                    sprḓ other = this[row][column];
                    if (!(other is oa))
                    {
                        more = !leftSide || other.ᜆ().Right <= element.ᜆ().Right;
                        if (more)
                        {
                            // A member matches when it passes sprក.ᜆ or its lmk gap is below
                            // gapLimit, and passes sprក.ᜅ or its lml distance is at most
                            // distanceLimit.
                            bool close = sprក.ᜆ(element, other) || sprក.lmk(element, other) < gapLimit;
                            bool near = sprក.ᜅ(element, other) || sprក.lml(element, other) <= distanceLimit;
                            bool onSide = leftSide || other.ᜆ().Left >= element.ᜆ().Left;
                            if (close && near && onSide)
                            {
                                result.ᜄ(new sprᮒ(row, column, this.dhl));
                                if (firstOnly)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
                // When the element itself or an oa member is skipped, more keeps its earlier
                // value, so the scan continues past them.
                more = more && column + 1 < this.dhl[row].Count;
                column++;
            }
        }
        return result;
    }

    private sprᡧ FindInAdjacentRows(int rowIndex, int columnIndex, float distanceLimit, float gapLimit, bool downward, bool firstOnly)
    {
        return this.FindInAdjacentRows(rowIndex, columnIndex, distanceLimit, gapLimit, downward, firstOnly, false);
    }

    /// <summary>
    /// Walks away from the element's row one row at a time, and rows with no elements or empty
    /// bounds are skipped without counting as a gap. With firstOnly it stops after the first row
    /// yielding any columns, which may give several positions. From row 3 upward, with row 2 empty
    /// and row 1 near with close columns 0 and 2, the result is (1,0) and (1,2).
    /// </summary>
    private sprᡧ FindInAdjacentRows(int rowIndex, int columnIndex, float distanceLimit, float gapLimit, bool downward, bool firstOnly, bool stopAtGap)
    {
        sprᡧ result = new sprᡧ();
        sprḓ element = this[rowIndex][columnIndex];
        sprᱱ ownRow = this[rowIndex];
        for (int row = downward ? rowIndex + 1 : rowIndex - 1; downward ? row < this.dht() : row >= 0; row += downward ? 1 : -1)
        {
            sprᱱ otherRow = this[row];
            if (otherRow.ᜌ() == 0 || otherRow.ᜆ().IsEmpty)
            {
                continue;
            }
            // A row counts as near when its lml distance from the element's row is at most
            // distanceLimit, or sprក.ᜅ holds for the two rows.
            bool near = sprក.lml(ownRow, otherRow) <= distanceLimit || sprក.ᜅ((sprḓ)ownRow, (sprḓ)otherRow);
            if (!near)
            {
                if (downward || stopAtGap)
                {
                    break;
                }
                continue;
            }
            System.Collections.ArrayList columns = this.FindCloseIndices(element, otherRow, gapLimit, distanceLimit);
            // A near row with no close members does not stop a firstOnly search; the next row is
            // tried.
            if (columns.Count == 0)
            {
                continue;
            }
            foreach (int column in columns)
            {
                result.ᜄ(new sprᮒ(row, column, this.dhl));
            }
            if (firstOnly)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns column indices in ascending order and never returns oa members. The distance here
    /// must be strictly below distanceLimit, while the row test in FindInAdjacentRows accepts
    /// equality.
    /// </summary>
    private System.Collections.ArrayList FindCloseIndices(sprḓ element, sprᱱ row, float gapLimit, float distanceLimit)
    {
        System.Collections.ArrayList indices = new System.Collections.ArrayList();
        for (int column = 0; column < row.ᜌ(); column++)
        {
            sprḓ other = row[column];
            if (other is oa)
            {
                continue;
            }
            if (!(sprក.lml(element, other) < distanceLimit))
            {
                continue;
            }
            if (sprក.ᜆ(element, other) || sprក.lmk(element, other) < gapLimit)
            {
                indices.Add(column);
            }
        }
        return indices;
    }

    private void Recalculate()
    {
        // Cleared first because UpdateCoverage reads ᜆ(), which would call Recalculate again if
        // dhe were still set.
        this.dhe = false;
        if (!this.ᜠ())
        {
            this.dhl.ᜊ();
            // Runs inside the dhl.ᜊ/ᜂ bracket, before the aggregates are rebuilt.
            this.NotifyParent();
            this.UpdateCenter();
            this.UpdateAverage();
            this.UpdateLocation();
            this.UpdateCoverage();
            this.UpdateFontStyle();
            this.dhl.ᜂ();
            return;
        }
        // An empty group gets zero points, zero values and Undefined style instead of NaN
        // averages.
        this.dhg = default(System.Drawing.PointF);
        this.dhh = 0f;
        this.dhi = default(System.Drawing.PointF);
        this.dhj = 0f;
        this.dhf = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    private void UpdateCenter()
    {
        this.dhg = spr᳜.ᜁ((System.Collections.IEnumerable)this);
    }

    private void UpdateAverage()
    {
        this.dhh = spr᳜.ᜀ((System.Collections.IEnumerable)this);
    }

    private void UpdateLocation()
    {
        // ᜠ returning false only means some row has elements, so an empty first row still throws
        // InvalidOperationException.
        if (this.dhl.ᜋ() == 0 || this.dhl[0].Count == 0)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b(LanvoDex.Actions.PdfNamedAction.ՖՓחו, 4));
        }
        // The location is the ᜂ value of the first element of the first row.
        this.dhi = ((sprḓ)this.dhl[0][0]).ᜂ();
    }

    private void UpdateCoverage()
    {
        this.dhj = spr᳜.ᜀ((System.Collections.IEnumerable)this, this.ᜆ().Width, this.ᜆ().Height);
    }

    private void UpdateFontStyle()
    {
        this.dhf = spr᳜.ᜂ((System.Collections.IEnumerable)this);
    }

    internal int dht()
    {
        return this.dhl.ᜋ();
    }

    /// <summary>
    /// Each get wraps the stored row in a new sprᱱ. The setter stores value.dho() and does not mark
    /// the cache stale.
    /// </summary>
    internal sprᱱ this[int index]
    {
        get
        {
            return new sprᱱ(this.dhl[index]);
        }
        set
        {
            this.dhl[index] = value.dho();
        }
    }

    /// <summary>
    /// The bounds come from dhl.ᜌ, not a cached field; the stale check only brings the other
    /// aggregates up to date.
    /// </summary>
    internal override System.Drawing.RectangleF ᜆ()
    {
        if (this.dhe)
        {
            this.Recalculate();
        }
        return this.dhl.ᜌ();
    }

    /// <summary>
    /// Appends the separator from PdfNamedAction.b after every row, the last one included.
    /// </summary>
    internal override string ᜋ()
    {
        StringBuilder text = new StringBuilder();
        for (int row = 0; row < this.dhl.ᜋ(); row++)
        {
            foreach (sprḓ element in this.dhl[row])
            {
                text.Append(element.ᜋ());
            }
            text.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        return text.ToString();
    }

    internal override System.Drawing.PointF ᜑ()
    {
        if (this.dhe)
        {
            this.Recalculate();
        }
        return this.dhg;
    }

    internal override float ᜍ()
    {
        if (this.dhe)
        {
            this.Recalculate();
        }
        return this.dhh;
    }

    internal override System.Drawing.PointF ᜂ()
    {
        if (this.dhe)
        {
            this.Recalculate();
        }
        return this.dhi;
    }

    /// <summary>
    /// Writes the location without clearing dhe. If the cache is still stale, the next ᜂ call
    /// recalculates and replaces this value.
    /// </summary>
    internal override void ᜀ(System.Drawing.PointF location)
    {
        this.dhi = location;
    }

    internal override float ᜐ()
    {
        if (this.dhe)
        {
            this.Recalculate();
        }
        return this.dhj;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
    {
        if (this.dhe)
        {
            this.Recalculate();
        }
        return this.dhf;
    }

    internal double dhu()
    {
        return this.dhl.ᜆ();
    }

    /// <summary>
    /// Both this and the public override below return dhl.ᜇ().
    /// </summary>
    sprᮒ sprᶽ.ᜃ()
    {
        return this.dhl.ᜇ();
    }

    public override object __nf49f21b85715087a7275ff65()
    {
        return this.dhl.ᜇ();
    }

    /// <summary>
    /// Total element count across all rows; ᜣ uses it to spot emptied nested groups.
    /// </summary>
    internal int dhv()
    {
        int count = 0;
        for (int i = 0; i < this.dhl.ᜋ(); i++)
        {
            count += this.dhl[i].Count;
        }
        return count;
    }

    internal override bool ᜎ()
    {
        return true;
    }

    /// <summary>
    /// A row replaces the running value when its absolute ᜉ exceeds the running signed value. With
    /// no rows the value stays negative infinity and 0 is returned.
    /// </summary>
    internal override float ᜉ()
    {
        float largest = float.NegativeInfinity;
        for (int i = 0; i < this.dht(); i++)
        {
            if (largest < Math.Abs(this[i].ᜉ()))
            {
                largest = this[i].ᜉ();
            }
        }
        if (largest == float.NegativeInfinity)
        {
            return 0f;
        }
        return largest;
    }

    /// <summary>
    /// Gives an empty string for an empty group and the first element's ᜏ when all members agree.
    /// As soon as one member differs, it gives the fixed marker from PdfNamedAction.b.
    /// </summary>
    internal override string ᜏ()
    {
        string result = "";
        if (!this.ᜠ())
        {
            result = this[0][0].ᜏ();
            foreach (sprᮒ position in this)
            {
                string text = position.ᜇ().ᜏ();
                if (result != text)
                {
                    result = LanvoDex.Actions.PdfNamedAction.b(LanvoDex.Actions.PdfNamedAction.ݓݔݎݖ, 6);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Averages the rows' ᜅ over the row count, empty rows included. A group with no elements
    /// returns 0, so division by zero rows never happens.
    /// </summary>
    internal override float ᜅ()
    {
        float sum = 0f;
        for (int i = 0; i < this.dht(); i++)
        {
            sum += this[i].ᜅ();
        }
        if (this.ᜠ())
        {
            return 0f;
        }
        return sum / (float)this.dht();
    }

    internal override bool ᜊ()
    {
        return true;
    }

    /// <summary>
    /// Gives the static fields dhm and dhn their starting values.
    /// </summary>
    static spr᳜()
    {
        dhm = -1;
        dhn = float.PositiveInfinity;
    }
}
