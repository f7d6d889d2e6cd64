/*
 * Turns a group of page elements laid out along one axis into a table object (sprᢨ) whose cells
 * follow the elements in order. ᜁ() first folds overlapping non-table elements together, then
 * sorts the group by left or top edge according to the orientation flag. While walking the sorted
 * elements it inserts a filler cell wherever a positive gap separates neighbours, wraps or
 * attaches tables, and passes other elements to AddElement. The field ᜂ holds the last cell
 * AddElement made, so a later paragraph sharing horizontal extent with it is merged into that cell
 * instead of getting a new one.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

// Helper class for PDF-to-Word table conversion:
// lays out page elements as a single row or column of table cells.
internal partial class spr᳐ : sprᷛ
{
    /// <summary>
    /// The flag drives every orientation branch: true sorts by left edge, measures gaps along X and
    /// stretches cells to full height; false uses top edge, Y and full width.
    /// </summary>
    internal spr᳐(bool horizontal) { hhj = horizontal; }

    internal sprᢨ ᜁ()
    {
        float gap;
        sprᢨ table;
        sprᩨ sorted;
        sprᢨ result;
        RectangleF previous, gapBounds;
        zg region, gapRegion;
        sprᢨ gapCell;

        ᜤ();
        // The outer region gets the opposite flag from the gap and cell regions built below, which
        // pass ᜄ() itself.
        region = CreateRegion(ᜇ(), !ᜄ());
        result = new sprᢨ(region);
        // Folding runs before the sort, so the sort and the gap measurement work on the merged
        // group.
        this.MergeOverlappingElements();
        // An empty previous marks the first element, which never gets a leading filler cell.
        previous = RectangleF.Empty;
        if (ᜄ())
        {
            sorted = base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }
        foreach (sprᬸ element in sorted)
        {
            if (previous != RectangleF.Empty)
            {
                if (ᜄ())
                {
                    gap = element.ᜇ().ᜇ().Left - previous.Right;
                }
                else
                {
                    gap = element.ᜇ().ᜇ().Top - previous.Bottom;
                }
                // Only a positive gap yields a filler; touching or overlapping neighbours do not.
                // Example: horizontally, previous.Right 100 and Left 130 give gap 30, and the
                // filler spans X 100 to 130 over the group's full height.
                if (gap > 0f)
                {
                    if (ᜄ())
                    {
                        gapBounds = new RectangleF(previous.Right, ᜇ().Top, gap, ᜇ().Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(ᜇ().Left, previous.Bottom, ᜇ().Width, gap);
                    }
                    gapRegion = CreateRegion(gapBounds, ᜄ());
                    // Filler regions also get ᜁ(true), which content cell regions never receive.
                    gapRegion.ᜁ(true);
                    gapRegion.ᜀ(false);
                    gapCell = new sprᢨ(gapRegion);
                    region.ᜀ(gapRegion);
                    result.ᜀ((hq)gapCell);
                }
            }
            // previous tracks element bounds, not cells, so gaps are measured between element
            // edges.
            previous = element.ᜇ().ᜇ();
            if (element.ᜇ() is sprᢨ)
            {
                table = (sprᢨ)element.ᜇ();
                // Equal ᜁ() values put the table in its own cell; otherwise the table is added as
                // is and its region is attached directly to the group region.
                if (region.ᜁ() == table.ᜀ().ᜁ())
                {
                    result.ᜀ((hq)this.WrapTable(table, region));
                }
                else
                {
                    result.ᜀ((hq)table);
                    region.ᜀ(table.ᜀ());
                }
            }
            else
            {
                this.AddElement(element, result, region);
            }
        }
        result.ᜅ(ᜧ());
        return result;
    }

    /// <summary>
    /// Builds a cell sized to the table's bounds, registers it with the group region, then nests
    /// both the table and the table's region inside it.
    /// </summary>
    private sprᢨ WrapTable(sprᢨ table, zg region)
    {
        zg cellRegion = CreateRegion(table.ᜇ(), ᜄ());
        cellRegion.ᜀ(false);
        sprᢨ cell = new sprᢨ(cellRegion);
        region.ᜀ(cellRegion);
        cell.ᜀ((hq)table);
        cellRegion.ᜀ(table.ᜀ());
        return cell;
    }

    private void MergeOverlappingElements()
    {
        sprᩨ candidates;
        // Tables and elements whose content is not a sprᷛ container are left unchanged.
        foreach (sprᬸ element in this)
        {
            if (element.ᜇ() is sprᢨ)
            {
                continue;
            }
            if (ᜄ())
            {
                candidates = ᜅ(element, 0.5f, 0f);
            }
            else
            {
                candidates = ᜆ(element, 0f, 0.5f);
            }
            candidates.ᜁ(FilterOverlapping(element, ᜄ(), candidates));
            if (candidates.ᜇ())
            {
                continue;
            }
            sprᷛ container = element.ᜇ() as sprᷛ;
            if (container == null)
            {
                continue;
            }
            foreach (sprᬸ child in candidates)
            {
                // Each accepted candidate's content is appended to the container, then ᜆ() is
                // called on the candidate.
                container.ᜀ(child.ᜇ());
                child.ᜆ();
            }
        }
    }

    /// <summary>
    /// Returns a new set; horizontal groups use spr៎.ᜋ and vertical groups spr៎.ᜊ, with the
    /// candidate's content as the first argument.
    /// </summary>
    private static sprᩨ FilterOverlapping(sprᬸ element, bool horizontal, sprᩨ candidates)
    {
        sprᩨ result = new sprᩨ();
        bool overlaps;
        foreach (sprᬸ candidate in candidates)
        {
            if (horizontal)
            {
                overlaps = spr៎.ᜋ(candidate.ᜇ(), element.ᜇ());
            }
            else
            {
                overlaps = spr៎.ᜊ(candidate.ᜇ(), element.ᜇ());
            }
            if (overlaps)
            {
                result.ᜄ(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps the extent on the primary axis and takes the group's cross axis. Example: horizontal
    /// group at Y 50, height 200, with an element at X 10, Y 80, 40 by 30, gives X 10, Y 50, width
    /// 40, height 200.
    /// </summary>
    private RectangleF StretchToBounds(RectangleF bounds)
    {
        if (ᜄ())
        {
            bounds.Height = ᜇ().Height;
            bounds.Location = new PointF(bounds.Location.X, ᜇ().Location.Y);
        }
        else
        {
            bounds.Width = ᜇ().Width;
            bounds.Location = new PointF(ᜇ().Location.X, bounds.Location.Y);
        }
        return bounds;
    }

    private void AppendSplitElements(hr source, sprᷛ target)
    {
        // Items are cast to hr, so a non-hr part throws InvalidCastException; the finally block
        // still disposes the enumerator.
        ArrayList parts = sprṲ.ᜀ(source, false);
        sprᝣ collection = new sprᝣ();
        IEnumerator enumerator = parts.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                hr item = (hr)enumerator.Current;
                ((sprᷛ)collection).ᜀ((hq)item);
            }
        }
        finally
        {
            IDisposable disposable;
            if ((disposable = (enumerator as IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }
        // The builder is created only after every part has been added; its ᜇ() result goes back
        // into the same collection before sprᲬ.ᜂ runs.
        bfp builder = new bfp(collection);
        collection.ᜀ(builder.ᜇ());
        sprᲬ.ᜂ(collection);
        foreach (sprᬸ current in collection)
        {
            target.ᜀ(current.ᜇ());
        }
    }

    /// <summary>
    /// Moves second into first's vertical span so only the X ranges count; no overlap gives 0.
    /// Example: first X 0 to 100, second X 80 to 150 gives 20.
    /// </summary>
    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddElement(sprᬸ element, sprᢨ table, zg region)
    {
        // Only AddElement sets ᜂ, so filler and table cells added since then do not stop a
        // paragraph from merging into the earlier cell.
        if (ᜂ != null && element.ᜇ() is hr)
        {
            float overlap = HorizontalOverlap(ᜂ.ᜇ(), element.ᜇ().ᜇ());
            // A shared width over 1 unit sends the paragraph's children into the previous cell,
            // and no new cell is created or recorded.
            if (overlap > 1f)
            {
                foreach (sprᬸ current in element.ᜇ())
                {
                    ᜂ.ᜀ(current.ᜇ());
                }
                return;
            }
        }
        RectangleF bounds = StretchToBounds(element.ᜇ().ᜇ());
        zg cellRegion = CreateRegion(bounds, ᜄ());
        cellRegion.ᜀ(false);
        sprᢨ cell = new sprᢨ(cellRegion);
        region.ᜀ(cellRegion);
        if (element.ᜇ() is hr)
        {
            hr paragraph = (hr)element.ᜇ();
            this.AppendSplitElements(paragraph, (sprᷛ)cell);
        }
        else if (element.ᜇ() is spr᳐)
        {
            // The nested group is rebuilt as horizontal whatever its own orientation, with ᜧ()
            // copied and paragraphs split as at top level.
            spr᳐ nested = new spr᳐(true);
            nested.ᜅ(element.ᜇ().ᜧ());
            foreach (sprᬸ current in element.ᜇ())
            {
                hr paragraph = current.ᜇ() as hr;
                if (paragraph != null)
                {
                    this.AppendSplitElements(paragraph, (sprᷛ)nested);
                }
                else
                {
                    ((sprᷛ)nested).ᜀ(current.ᜇ());
                }
                cell.ᜀ((hq)nested);
            }
        }
        else
        {
            cell.ᜀ(element.ᜇ());
        }
        table.ᜀ((hq)cell);
        ᜂ = cell;
    }

    private static zg CreateRegion(RectangleF bounds, bool horizontal)
    {
        agp[] corners = new cb(bounds).ᜋ();
        // Corners are passed in the order 3, 0, 1, 2, which rotates cb's order by one position.
        return new zg(corners[3], corners[0], corners[1], corners[2], horizontal);
    }

    internal bool ᜄ()
    {
        return hhj;
    }

    internal override void ᜀ(sprὥ context)
    {
        base.ᜀ(context);
        sprᲨ.ᜀ(context, ᜇ(), sprᲨ.ᜄ);
    }

    /// <summary>
    /// True only for horizontal groups where some element's spr៎.ᜁ value is below 1.3; vertical
    /// groups always give false.
    /// </summary>
    internal bool ᜈ()
    {
        bool result = false;
        if (ᜄ())
        {
            foreach (sprᬸ element in this)
            {
                if (spr៎.ᜁ(element.ᜇ()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// An empty horizontal group gives true. A value of exactly 1.3 keeps this true while not
    /// counting for ᜈ().
    /// </summary>
    internal bool ᜅ()
    {
        bool result = true;
        if (!ᜄ())
        {
            return false;
        }
        foreach (sprᬸ element in this)
        {
            if (spr៎.ᜁ(element.ᜇ()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal sprᝣ ᜉ()
    {
        return ᜃ;
    }

    internal void ᜀ(sprᝣ value)
    {
        ᜃ = value;
    }
}
