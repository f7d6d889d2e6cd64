/*
 * Rebuilds a tree of page element collections bottom-up: ProcessPage and WalkElements descend into
 * nested ElementCollection blocks first, then run MergeElements on each level. MergeElements
 * repeats a fixed set of passes (grouping, attaching, unwrapping, absorbing, merging) until a full
 * round reports no change, re-running elements.__n71ee45a3c0db9a9865f7313d after every changing
 * round. It then gathers LayoutGroup neighbours into line collections and joins adjacent line
 * collections once. AdjustColumns follows the same shape but loops only the ratio-checked attach
 * pass. Every pass receives the same ElementCollection2 and skips any cell for which
 * processed.ajkd returns true.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class LayoutHelper
{
    /// <summary>
    /// Distance passed to kpv when looking for the single neighbour in AttachBelowElements. It is
    /// static readonly and set only in the static constructor at the end of the class.
    /// </summary>
    private static readonly float NeighbourDistance;

    /// <summary>
    /// Entry point for one level: starts a fresh ElementCollection2, so the set passed down never
    /// carries over between separate calls.
    /// </summary>
    internal static void ProcessPage(ElementCollection elements)
    {
        ElementCollection2 processed = new ElementCollection2();
        WalkElements(elements, processed);
    }

    /// <summary>
    /// Children are handled before their parent, because the recursive ProcessPage call runs before
    /// MergeElements here. Each nested collection gets its own new ElementCollection2 from
    /// ProcessPage rather than this level's set.
    /// </summary>
    internal static void WalkElements(ElementCollection elements, ElementCollection2 processed)
    {
        foreach (Cell cell in elements)
        {
            if (processed.ajkd(cell)) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            if (cell.nel() is ElementCollection)
            {
                ProcessPage((ElementCollection)cell.nel());
            }
        }
        // Merging runs only when the collection itself passes the same __nf5ca38f748a1d6eaf726b8a4
        // check applied to each child.
        if (elements.__nf5ca38f748a1d6eaf726b8a4())
        {
            MergeElements(elements, processed);
        }
    }

    /// <summary>
    /// Same bottom-up walk as WalkElements, but it recurses into itself and, on each level, loops
    /// only AttachBelowElements with the height-ratio check enabled.
    /// </summary>
    internal static void AdjustColumns(ElementCollection elements)
    {
        ElementCollection2 processed = new ElementCollection2();
        foreach (Cell cell in elements)
        {
            if (processed.ajkd(cell)) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            if (cell.nel() is ElementCollection)
            {
                AdjustColumns((ElementCollection)cell.nel());
            }
        }
        if (!elements.__nf5ca38f748a1d6eaf726b8a4()) return;
        bool changed;
        do
        {
            changed = false;
            // The loop stops after the first round in which no block was attached.
            changed |= AttachBelowElements(elements, processed, true);
            if (changed)
            {
                elements.__n71ee45a3c0db9a9865f7313d();
            }
        }
        while (changed);
        // The line passes run once, after the attach loop has settled.
        CollectGroupsIntoLines(elements, processed);
        JoinLineCollections(elements, processed);
    }

    /// <summary>
    /// found is shared through the recursion by ref: once any level sets it, every enclosing while
    /// loop stops. A caller that passes found already true gets null back without any ancestor
    /// being checked.
    /// </summary>
    internal static Block FindRootContainer(Block block, ref bool found)
    {
        Block result = null;
        // Returns the first koz ancestor that is an ElementCollection, and null when there is
        // none.
        while (block.koz() != null && !found)
        {
            // When the ancestor is not an ElementCollection, the search moves one level up by
            // recursion, and this level breaks out at once with whatever that call returned.
            if (block.koz() is ElementCollection)
            {
                found = true;
                result = block.koz();
            }
            else
            {
                result = FindRootContainer(block.koz(), ref found);
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Produces a LayoutGroup tree shaped like the collection tree: each nested ElementCollection
    /// becomes a nested LayoutGroup, built by the recursive call. Every other block is added to the
    /// group as the block reference itself.
    /// </summary>
    internal static LayoutGroup CopyElementTree(ElementCollection elements)
    {
        LayoutGroup group = new LayoutGroup();
        foreach (Cell cell in elements)
        {
            if (!(cell.nel() is ElementCollection))
            {
                group.Add(cell.nel());
                continue;
            }
            ElementCollection child = (ElementCollection)cell.nel();
            LayoutGroup childGroup = CopyElementTree(child);
            group.Add(childGroup);
        }
        return group;
    }

    /// <summary>
    /// Pass order per round: GroupCollections, AttachBelowElements without the ratio check,
    /// UnwrapSingleChildren, AbsorbAlignedNeighbours, MergeSimilarNeighbours, AttachToGroupBelow.
    /// Using |= runs all six every round, even after an earlier one has already reported a change.
    /// </summary>
    private static void MergeElements(ElementCollection elements, ElementCollection2 processed)
    {
        bool changed;
        do
        {
            changed = false;
            changed |= GroupCollections(elements, processed);
            changed |= AttachBelowElements(elements, processed, false);
            changed |= UnwrapSingleChildren(elements, processed);
            changed |= AbsorbAlignedNeighbours(elements, processed);
            changed |= MergeSimilarNeighbours(elements, processed);
            changed |= AttachToGroupBelow(elements, processed);
            if (changed)
            {
                // Run only after a changing round, before the next round starts.
                elements.__n71ee45a3c0db9a9865f7313d();
            }
        }
        while (changed);
        CollectGroupsIntoLines(elements, processed);
        JoinLineCollections(elements, processed);
    }

    /// <summary>
    /// Attaches one neighbouring block to a non-collection LayoutCollection. It requires exactly
    /// one cell from kpv at NeighbourDistance, and that cell must be neither an ElementCollection
    /// nor a ComposedElement. The union of both bounds may cover at most two cells in the parent.
    /// </summary>
    private static bool AttachBelowElements(ElementCollection elements, ElementCollection2 processed, bool checkRatio)
    {
        bool changed = false;
        foreach (Cell cell in elements)
        {
            if (processed.ajkd(cell)) continue;
            if (cell.nel() is ElementCollection) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            LayoutCollection collection = cell.nel() as LayoutCollection;
            if (collection == null) continue;
            ElementCollection2 below = elements.kpv(cell, NeighbourDistance, 0f);
            if (below.ajkl() != 1) continue;
            Cell neighbour = below.ajkc(0);
            if (neighbour.nel() is ElementCollection) continue;
            if (neighbour.nel() is ComposedElement) continue;
            if (!neighbour.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            ElementCollection2 covered = elements.kpo(RectangleF.Union(collection.Bounds(), neighbour.nel().Bounds()));
            // Indexes 0 and 1 are read below, so this relies on kpo returning exactly the two
            // blocks whose union was taken.
            if (covered.ajkl() > 2) continue;
            float largest = Math.Max(covered.ajkc(0).nel().Bounds().Height, covered.ajkc(1).nel().Bounds().Height);
            float smallest = Math.Min(covered.ajkc(0).nel().Bounds().Height, covered.ajkc(1).nel().Bounds().Height);
            // With checkRatio, the taller of the two must be less than 2.5 times the shorter.
            // Heights 10 and 20 give 2.0 and pass, while 10 and 30 give 3.0 and the cell is
            // skipped.
            if (checkRatio && !(largest / smallest < 2.5)) continue;
            // A ComposedElement is first wrapped in a new LayoutGroup, so the neighbour is added
            // to that group instead of to the composed element itself.
            if (collection is ComposedElement)
            {
                collection = WrapInGroup(collection, cell, elements);
            }
            changed = true;
            collection.Add(neighbour.nel());
            neighbour.neh();
        }
        return changed;
    }

    /// <summary>
    /// Places the collection into a new LayoutGroup, hands the group the parent through kpa, and
    /// installs it in the cell with nem. The return value is read back from the cell, so callers go
    /// on working with the block that the cell now holds.
    /// </summary>
    private static LayoutCollection WrapInGroup(LayoutCollection collection, Cell cell, ElementCollection parent)
    {
        Block block = collection;
        LayoutGroup group = new LayoutGroup();
        group.kpa(parent);
        group.Add(block);
        cell.nem(group);
        collection = (LayoutCollection)cell.nel();
        return collection;
    }

    /// <summary>
    /// Direction depends on elements.kqw(): when it is true, cells are visited sorted by Right and
    /// searched with kpo and kpw over the parent's full width. Otherwise they are sorted by Top and
    /// searched with kpl and kpv over its full height. Cells in processed are removed from the
    /// neighbour set through ajkc before the test.
    /// </summary>
    private static bool AbsorbAlignedNeighbours(ElementCollection elements, ElementCollection2 processed)
    {
        elements.__n71ee45a3c0db9a9865f7313d();
        bool changed = false;
        PageElementSortDimensionEnum dimension = elements.kqw() ? PageElementSortDimensionEnum.Right : PageElementSortDimensionEnum.Top;
        foreach (Cell cell in elements.kpl(dimension, false))
        {
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            if (processed.ajkd(cell)) continue;
            ElementCollection2 neighbours;
            if (elements.kqw())
            {
                neighbours = elements.kpo(cell, elements.Bounds().Width, 0f);
                neighbours.ajkd(elements.kpw(cell, elements.Bounds().Width, 0f));
            }
            else
            {
                neighbours = elements.kpl(cell, 0f, elements.Bounds().Height);
                neighbours.ajkd(elements.kpv(cell, 0f, elements.Bounds().Height));
            }
            neighbours.ajkc(processed);
            foreach (Cell neighbour in neighbours)
            {
                if (!neighbour.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
                // At most one neighbour is absorbed per visited cell, because the loop stops at
                // the first success.
                if (!TryAbsorb(neighbour, cell, elements.kqw())) continue;
                changed = true;
                break;
            }
        }
        return changed;
    }

    /// <summary>
    /// Only an ElementCollection target can absorb. anjp is used for the horizontal case and anjt
    /// otherwise. On a match the candidate block is added to the target, and neh is called on the
    /// candidate's cell.
    /// </summary>
    private static bool TryAbsorb(Cell candidate, Cell target, bool horizontal)
    {
        bool absorbed = false;
        if (!(target.nel() is ElementCollection)) return absorbed;
        bool matches = horizontal
            ? ElementComparer.anjp(target.nel(), candidate.nel())
            : ElementComparer.anjt(target.nel(), candidate.nel());
        if (!matches) return absorbed;
        ((ElementCollection)target.nel()).Add(candidate.nel());
        candidate.neh();
        absorbed = true;
        return absorbed;
    }

    /// <summary>
    /// Visits cells sorted by Top and moves each LayoutGroup that kpo finds across the parent's
    /// width into the cell's ElementCollection, but only when that collection's kqw() is true.
    /// Cells whose block is not an ElementCollection gain nothing.
    /// </summary>
    private static void CollectGroupsIntoLines(ElementCollection elements, ElementCollection2 processed)
    {
        foreach (Cell cell in elements.kpl(PageElementSortDimensionEnum.Top, false))
        {
            if (processed.ajkd(cell)) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            ElementCollection2 neighbours = elements.kpo(cell, 0f, elements.Bounds().Width);
            neighbours.ajkc(processed);
            foreach (Cell neighbour in neighbours)
            {
                if (!neighbour.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
                if (!(cell.nel() is ElementCollection)) continue;
                if (!(neighbour.nel() is LayoutGroup)) continue;
                ElementCollection line = (ElementCollection)cell.nel();
                if (!line.kqw()) continue;
                line.Add(neighbour.nel());
                neighbour.neh();
            }
        }
    }

    /// <summary>
    /// Visits cells sorted by Left and, when both the cell and a kpw neighbour hold
    /// ElementCollections with kqw() true, moves every child of the neighbour into the cell's
    /// collection. It then calls neh on the emptied neighbour's cell.
    /// </summary>
    private static void JoinLineCollections(ElementCollection elements, ElementCollection2 processed)
    {
        foreach (Cell cell in elements.kpl(PageElementSortDimensionEnum.Left, false))
        {
            if (processed.ajkd(cell)) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            ElementCollection2 neighbours = elements.kpw(cell, 0f, elements.Bounds().Width);
            neighbours.ajkc(processed);
            foreach (Cell neighbour in neighbours)
            {
                if (!neighbour.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
                if (!(cell.nel() is ElementCollection)) continue;
                if (!(neighbour.nel() is ElementCollection)) continue;
                ElementCollection target = (ElementCollection)cell.nel();
                ElementCollection source = (ElementCollection)neighbour.nel();
                if (!target.kqw()) continue;
                if (!source.kqw()) continue;
                foreach (Cell child in source)
                {
                    target.Add(child.nel());
                    child.neh();
                }
                neighbour.neh();
            }
        }
    }

    /// <summary>
    /// Pairs drive different paths. Two ElementCollections go to MergeColumns, and similar stays
    /// false, so GroupCells is never reached for them. Two plain blocks are grouped only when
    /// elements.kqw() is false and either anjo or AreSimilar accepts them. A mixed pair is left
    /// alone.
    /// </summary>
    private static bool MergeSimilarNeighbours(ElementCollection elements, ElementCollection2 processed)
    {
        bool changed = false;
        PageElementSortDimensionEnum dimension = elements.kqw() ? PageElementSortDimensionEnum.Right : PageElementSortDimensionEnum.Top;
        foreach (Cell cell in elements.kpl(dimension, false))
        {
            if (processed.ajkd(cell)) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            ElementCollection2 neighbours;
            // When kqw() is true, the neighbour search uses kpw across the width. Otherwise it
            // uses kpv across the full height.
            if (elements.kqw())
            {
                neighbours = elements.kpw(cell, 0f, elements.Bounds().Width);
            }
            else
            {
                neighbours = elements.kpv(cell, elements.Bounds().Height, 0f);
            }
            neighbours.ajkc(processed);
            foreach (Cell neighbour in neighbours)
            {
                if (!neighbour.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
                bool similar = false;
                if (cell.nel() is ElementCollection && neighbour.nel() is ElementCollection)
                {
                    changed |= MergeColumns(cell, neighbour, elements);
                }
                else if (!(cell.nel() is ElementCollection) && !(neighbour.nel() is ElementCollection) && !elements.kqw())
                {
                    similar = ElementComparer.anjo(cell.nel(), neighbour.nel()) || AreSimilar(cell.nel(), neighbour.nel());
                }
                if (!similar) continue;
                changed |= GroupCells(cell, neighbour);
            }
        }
        return changed;
    }

    /// <summary>
    /// Uses a fixed 0.5 distance with kpv, not NeighbourDistance. There must be exactly one such
    /// cell, and it must be a LayoutGroup.
    /// </summary>
    private static bool AttachToGroupBelow(ElementCollection elements, ElementCollection2 processed)
    {
        bool changed = false;
        foreach (Cell cell in elements)
        {
            if (processed.ajkd(cell)) continue;
            if (!(cell.nel() is ElementCollection)) continue;
            LayoutCollection target = null;
            ElementCollection2 below = elements.kpv(cell, 0.5f, 0f);
            if (below.ajkl() != 1) continue;
            if (!(below.ajkc(0).nel() is LayoutGroup)) continue;
            // Only the first child accepted by anjp is taken as the target. If that child is not a
            // LayoutCollection, target stays null and the cell is skipped.
            foreach (Cell child in (ElementCollection)cell.nel())
            {
                if (!ElementComparer.anjp(child.nel(), below.ajkc(0).nel())) continue;
                target = child.nel() as LayoutCollection;
                break;
            }
            if (target == null) continue;
            // Every item of the group that anji accepts against the target is moved into the
            // target, so the group may be only partly emptied.
            foreach (Cell item in (LayoutGroup)below.ajkc(0).nel())
            {
                if (!ElementComparer.anji(item.nel(), target)) continue;
                target.Add(item.nel());
                item.neh();
                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Walks both collections sorted by Left and compares the items at the same position with anjx.
    /// It fails at the first mismatch, and an empty first collection counts as aligned.
    /// </summary>
    private static bool ColumnsAlign(ElementCollection first, ElementCollection second)
    {
        bool aligned = true;
        ElementCollection2 firstColumns = first.kpl(PageElementSortDimensionEnum.Left, false);
        ElementCollection2 secondColumns = second.kpl(PageElementSortDimensionEnum.Left, false);
        int index = 0;
        foreach (Cell cell in firstColumns)
        {
            if (ElementComparer.anjx(cell.nel(), secondColumns.ajkc(index++).nel())) continue;
            aligned = false;
            break;
        }
        return aligned;
    }

    /// <summary>
    /// Merges two column-style collections into a new ElementCollection(true). Both must have kqw()
    /// true, equal kqe() values, and positions that line up under ColumnsAlign.
    /// </summary>
    private static bool MergeColumns(Cell firstCell, Cell secondCell, ElementCollection parent)
    {
        bool merged = false;
        ElementCollection first = (ElementCollection)firstCell.nel();
        ElementCollection second = (ElementCollection)secondCell.nel();
        if (!first.kqw()) return merged;
        if (!second.kqw()) return merged;
        if (first.kqe() != second.kqe()) return merged;
        if (!ColumnsAlign(first, second)) return merged;
        ElementCollection orderedByDimension = new ElementCollection(true);
        ArrayList subOrder = new ArrayList();
        // One column ElementCollection(false) is made per kqe() of the first collection.
        // DistributeColumns indexes them by position, so each source must not yield more
        // Left-sorted items than this count.
        for (int i = 0; i < first.kqe(); i++)
        {
            ElementCollection singleOrder = new ElementCollection(false);
            subOrder.Add(singleOrder);
        }
        // The i-th item of each source lands in column i. For a1,a2 and b1,b2 this gives columns
        // [a1,b1] and [a2,b2].
        DistributeColumns(first, subOrder);
        DistributeColumns(second, subOrder);
        foreach (ElementCollection column in subOrder)
        {
            orderedByDimension.Add(column);
        }
        // The merge is dropped if adjacent columns overlap, or if the merged bounds reach any
        // other block in the parent. In that case neither cell is touched.
        bool blocked = HasOverlappingColumns(orderedByDimension);
        if (!blocked)
        {
            blocked = OverlapsOthers(orderedByDimension, parent, firstCell, secondCell);
        }
        if (blocked) return merged;
        // On success the second cell is cleared with neh, and the first cell takes the merged
        // collection, which is given the parent through kpa.
        secondCell.neh();
        orderedByDimension.kpa(parent);
        firstCell.nem(orderedByDimension);
        merged = true;
        return merged;
    }

    /// <summary>
    /// index starts at -1 so the first increment gives 0. The i-th item sorted by Left goes into
    /// columns[i].
    /// </summary>
    private static void DistributeColumns(ElementCollection source, ArrayList columns)
    {
        int index = -1;
        foreach (Cell item in source.kpl(PageElementSortDimensionEnum.Left, false))
        {
            index++;
            ElementCollection column = (ElementCollection)columns[index];
            column.Add(item.nel());
        }
    }

    /// <summary>
    /// Compares each column, sorted by Left, with the one before it. It returns true at the first
    /// pair that anjm accepts, and the first column only seeds previous.
    /// </summary>
    private static bool HasOverlappingColumns(ElementCollection columns)
    {
        bool overlapping = false;
        ElementCollection2 leftLineColl = columns.kpl(PageElementSortDimensionEnum.Left, false);
        Cell previous = null;
        foreach (Cell current in leftLineColl)
        {
            if (Cell.nei(previous, null))
            {
                previous = current;
                continue;
            }
            if (!ElementComparer.anjm(previous.nel(), current.nel()))
            {
                previous = current;
                continue;
            }
            overlapping = true;
            break;
        }
        return overlapping;
    }

    /// <summary>
    /// Asks the parent for every cell within the merged bounds. ajkh is applied to both source
    /// cells first, since they lie inside those bounds by construction, and the result is true when
    /// ajkf reports false for what is left.
    /// </summary>
    private static bool OverlapsOthers(ElementCollection merged, ElementCollection parent, Cell firstCell, Cell secondCell)
    {
        ElementCollection2 covered = parent.kpo(merged.Bounds());
        covered.ajkh(firstCell);
        covered.ajkh(secondCell);
        return !covered.ajkf();
    }

    /// <summary>
    /// Reuses first's block when it is already a LayoutGroup. Otherwise it wraps that block in a
    /// new group, and if that Add fails, nothing changes and false is returned.
    /// </summary>
    private static bool GroupCells(Cell first, Cell second)
    {
        bool changed = false;
        LayoutGroup group;
        if (first.nel() is LayoutGroup)
        {
            group = (LayoutGroup)first.nel();
        }
        else
        {
            group = new LayoutGroup();
            // Read before the block is added, so kpa hands the new group the koz value from before
            // the move.
            Block originalRoot = first.nel().koz();
            if (group.Add(first.nel()))
            {
                first.nem(group);
                group.kpa(originalRoot);
                changed = true;
            }
            else
            {
                return changed;
            }
        }
        // The second block moves only if the group's Add accepts it. neh is then called on its
        // cell, which is counted as a change.
        if (group.Add(second.nel()))
        {
            second.neh();
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// The second block must be a LayoutGroup for either branch to match. After a LayoutGroup
    /// first, its average spacing must be non-zero and at least anjf. After a ComposedElement
    /// first, anjy must also hold. The non-short-circuit &amp; then also requires equal
    /// __n535fa30d7e25dd8a49f15367 values on both blocks.
    /// </summary>
    private static bool AreSimilar(Block first, Block second)
    {
        bool similar = false;
        if (first is LayoutGroup)
        {
            LayoutGroup group = second as LayoutGroup;
            if (group != null)
            {
                float spacing = group.AverageSpacing();
                similar = spacing != 0f && spacing >= ElementComparer.anjf(first, second);
            }
        }
        else if (first is ComposedElement)
        {
            LayoutGroup group = second as LayoutGroup;
            if (group != null)
            {
                float spacing = group.AverageSpacing();
                similar = spacing >= ElementComparer.anjf(first, second) && ElementComparer.anjy(first, second);
            }
        }
        return similar & second.__n535fa30d7e25dd8a49f15367() == first.__n535fa30d7e25dd8a49f15367();
    }

    /// <summary>
    /// Replaces any child ElementCollection whose kqe() is 1 with the block found through kpl(0),
    /// and re-parents that block to this collection through kpa.
    /// </summary>
    private static bool UnwrapSingleChildren(ElementCollection elements, ElementCollection2 processed)
    {
        bool changed = false;
        foreach (Cell item in elements)
        {
            if (processed.ajkd(item)) continue;
            if (!(item.nel() is ElementCollection)) continue;
            ElementCollection child = (ElementCollection)item.nel();
            if (child.kqe() != 1) continue;
            item.nem(child.kpl(0).__n5feceb66ffc86f38d952786c(0));
            item.nel().kpa(elements);
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// First splits cells into those holding a ComposedElement, directly or as the only child of a
    /// LayoutGroup, and all the rest.
    /// </summary>
    private static void SplitIntoRows(ElementCollection elements)
    {
        ArrayList composedCells = new ArrayList();
        ArrayList otherCells = new ArrayList();
        foreach (Cell cell in elements)
        {
            if (cell.nel() is ComposedElement)
            {
                composedCells.Add(cell);
                continue;
            }
            LayoutGroup group = cell.nel() as LayoutGroup;
            if (group != null && group.kqe() == 1)
            {
                bool containsComposed = false;
                foreach (Cell child in group)
                {
                    if (!(child.nel() is ComposedElement)) continue;
                    composedCells.Add(cell);
                    containsComposed = true;
                    break;
                }
                if (containsComposed) continue;
            }
            otherCells.Add(cell);
        }

        // Composed cells are bucketed into rows by the Y of __nd4735e3a265e16eee03f5971, tested
        // with anjc against the first cell of each row. For A, B and C where only A and C match,
        // this gives rows [A,C] and [B].
        ArrayList rows = new ArrayList();
        for (int index = 0; index < composedCells.Count; index++)
        {
            Cell cell = (Cell)composedCells[index];
            if (index == 0)
            {
                ArrayList firstRow = new ArrayList();
                firstRow.Add(cell);
                rows.Add(firstRow);
                continue;
            }
            bool added = false;
            foreach (ArrayList row in rows)
            {
                Block originalColumn = ((Cell)row[0]).nel();
                Block current = cell.nel();
                PointF origin = originalColumn.__nd4735e3a265e16eee03f5971();
                if (!ElementComparer.anjc(origin.Y, current.__nd4735e3a265e16eee03f5971().Y)) continue;
                added = true;
                row.Add(cell);
                break;
            }
            if (!added)
            {
                ArrayList rowArray = new ArrayList();
                rowArray.Add(cell);
                rows.Add(rowArray);
            }
        }

        foreach (ArrayList row in rows)
        {
            // Single-cell rows are left in place.
            if (row.Count < 2) continue;
            LayoutGroup orderRow = new LayoutGroup();
            for (int index = 0; index < row.Count; index++)
            {
                Cell cell = (Cell)row[index];
                if (index == 0)
                {
                    orderRow.Add(cell.nel());
                    cell.neh();
                    continue;
                }
                // If the union of the current row group and the next cell would intersect any
                // non-composed cell, the current group is added to elements and a new one is
                // started. So for [A,B,C], a blocker between A and B gives {A} and {B,C}.
                RectangleF area = RectangleF.Union(orderRow.Bounds(), cell.nel().Bounds());
                foreach (Cell other in otherCells)
                {
                    if (!area.IntersectsWith(other.nel().Bounds())) continue;
                    elements.Add(orderRow);
                    orderRow = new LayoutGroup();
                    break;
                }
                orderRow.Add(cell.nel());
                cell.neh();
            }
            // The last group is added only if it holds anything. Each of its cells has already had
            // neh called on it as its block was moved.
            if (orderRow.kqe() > 0)
            {
                elements.Add(orderRow);
            }
        }
    }

    /// <summary>
    /// Collections that CanFormGroup rejects are reorganised by SplitIntoRows instead. That path
    /// does not count as a change, so it alone never causes another round.
    /// </summary>
    private static bool GroupCollections(ElementCollection elements, ElementCollection2 processed)
    {
        bool changed = false;
        foreach (Cell cell in elements)
        {
            if (processed.ajkd(cell)) continue;
            if (!(cell.nel() is ElementCollection)) continue;
            if (!cell.nel().__nf5ca38f748a1d6eaf726b8a4()) continue;
            ElementCollection collection = (ElementCollection)cell.nel();
            if (!CanFormGroup(collection))
            {
                SplitIntoRows(collection);
                continue;
            }
            LayoutGroup group = new LayoutGroup();
            // The new group takes the collection's own koz value through kpa, moves all of its
            // children in, and then replaces the collection in the cell.
            group.kpa(collection.koz());
            foreach (Cell child in collection)
            {
                group.Add(child.nel());
                child.neh();
            }
            cell.nem(group);
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// Accepts TextRun2 blocks, and LayoutGroups with positive kqe() whose children are all
    /// TextRun2. An empty collection also returns true.
    /// </summary>
    private static bool ContainsOnlyTextRuns(ElementCollection elements)
    {
        foreach (Cell cell in elements)
        {
            if (cell.nel() is TextRun2) continue;
            LayoutGroup group = cell.nel() as LayoutGroup;
            if (group == null || group.kqe() <= 0) return false;
            foreach (Cell child in group)
            {
                if (!(child.nel() is TextRun2)) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first test applies only when kqw() is true and anjc accepts the first block. Any
    /// LayoutGroup or ElementCollection child, or an anjd of 3.5 or more, cancels it. If it fails,
    /// the fallback needs kqe() of at least 2 and kqy() true. The collection must also not be made
    /// only of text runs, so two TextRun2 blocks are rejected.
    /// </summary>
    private static bool CanFormGroup(ElementCollection elements)
    {
        bool result;
        if (elements.kqw() && ElementComparer.anjc(elements.kpl(0).__n5feceb66ffc86f38d952786c(0)))
        {
            result = elements.kqx();
        }
        else
        {
            result = false;
        }
        foreach (Cell cell in elements)
        {
            if (cell.nel() is LayoutGroup || cell.nel() is ElementCollection || ElementComparer.anjd(cell.nel()) >= 3.5)
            {
                result = false;
                break;
            }
        }
        if (result) return result;
        if (elements.kqe() < 2 || !elements.kqy()) return false;
        return !ContainsOnlyTextRuns(elements);
    }

    static LayoutHelper()
    {
        NeighbourDistance = 0.25f;
    }
}
