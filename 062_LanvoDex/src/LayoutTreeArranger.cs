/// <summary>
/// Restructures a tree of layout grids bottom-up: each nested grid is processed before its parent,
/// and a set of merge rules runs over the parent's items. ArrangeChildren applies the full rule
/// set, repeating passes and calling Reflow between them until a pass changes nothing. It then runs
/// two one-shot merges. ArrangeRows does the same walk but repeats only the adjacent-group merge,
/// with a height-ratio guard, before the same two final merges. Every rule passes over the same
/// exclusion list, skips invisible items, and changes the tree by moving elements between groups,
/// replacing an item's element, or removing items.
/// </summary>
internal class LayoutTreeArranger {
    /// <summary>
    /// Horizontal tolerance handed to LayoutColumns in MergeAdjacent. It is set to 0.25 in the
    /// static constructor.
    /// </summary>
    private static readonly float NeighbourTolerance;
    /// <summary>
    /// Entry point for the full rule set. Each call, including each recursive call for a nested
    /// grid, starts with its own new, empty exclusion list.
    /// </summary>
    internal static void ArrangeChildren(LayoutGrid grid) {
        PageElementList excluded = new PageElementList();
        WalkElements(grid, excluded);
    }
    /// <summary>
    /// Visits nested grids first, skipping excluded and invisible items, so each inner grid is
    /// already rearranged when the outer grid's rules compare its bounds. An invisible outer grid
    /// still has its children processed, but gets no rules of its own.
    /// </summary>
    internal static void WalkElements(LayoutGrid grid, PageElementList excluded) {
        foreach (LayoutItem item in grid) {
            if (excluded.ContainsElement(item)) continue;
            if (!item.Element().IsVisible()) continue;
            if (item.Element() is LayoutGrid)
                ArrangeChildren((LayoutGrid)item.Element());
        }
        if (grid.IsVisible())
            ApplyRules(grid, excluded);
    }
    /// <summary>
    /// Row-only variant of the walk. It recurses into visible nested grids, then merges
    /// neighbouring groups only where their heights are comparable, and finishes with the
    /// list-into-grid and grid-beside-grid merges.
    /// </summary>
    internal static void ArrangeRows(LayoutGrid grid) {
        PageElementList excluded = new PageElementList();
        foreach (LayoutItem item in grid) {
            if (excluded.ContainsElement(item)) continue;
            if (!item.Element().IsVisible()) continue;
            if (item.Element() is LayoutGrid) ArrangeRows((LayoutGrid)item.Element());
        }
        if (!grid.IsVisible()) return;

        bool changed;
        // MergeAdjacent is repeated with Reflow after each successful pass, because a merge
        // changes bounds and can create a new one-to-one neighbour pair. The loop ends on the
        // first pass that merges nothing.
        do {
            changed = false;
            changed |= MergeAdjacent(grid, excluded, true);
            if (changed)
                grid.Reflow();
        } while (changed);

        // These two merges run once, after the repeated merging has settled, and their results are
        // not reflowed here.
        MergeListsIntoGrids(grid, excluded);
        MergeGridsHorizontally(grid, excluded);
    }
    /// <summary>
    /// Climbs the parent chain and returns the nearest ancestor that is a LayoutGrid, setting found
    /// to true. It returns null if there is no parent, no grid ancestor, or if found is already
    /// true on entry. The while loop body runs at most once; the climbing is done by recursion.
    /// </summary>
    internal static LayoutElement FindLeafNode(LayoutElement element, ref bool found) {
        LayoutElement result = null;
        while (element.Parent() != null) {
            if (found) break;
            if (element.Parent() is LayoutGrid) {
                found = true;
                result = element.Parent();
                break;
            }
            result = FindLeafNode(element.Parent(), ref found);
            break;
        }
        return result;
    }
    /// <summary>
    /// Builds an ElementList2 that mirrors the grid's nesting. Each nested LayoutGrid becomes a
    /// nested ElementList2 built the same way, and every other element is added to the list as it
    /// is.
    /// </summary>
    internal static ElementList2 CloneTree(LayoutGrid grid) {
        ElementList2 list = new ElementList2();
        foreach (LayoutItem item in grid) {
            if (item.Element() is LayoutGrid) {
                LayoutGrid child = (LayoutGrid)item.Element();
                ElementList2 childList = CloneTree(child);
                list.AddElement(childList);
                continue;
            }
            list.AddElement(item.Element());
        }
        return list;
    }
    /// <summary>
    /// One pass tries six rules in a fixed order and ORs their results together. A grid converted
    /// to a list in the first step can therefore be merged as a list by later steps of the same
    /// pass. Passes repeat until none of the rules reports a change.
    /// </summary>
    private static void ApplyRules(LayoutGrid grid, PageElementList excluded) {
        do {
            bool changed;
            changed = false;
            changed |= ConvertGridsToLists(grid, excluded);
            changed |= MergeAdjacent(grid, excluded, false);
            changed |= FlattenSingleCellGrids(grid, excluded);
            changed |= MergeContained(grid, excluded);
            changed |= MergeNeighbours(grid, excluded);
            changed |= MergeIntoLists(grid, excluded);
            if (!changed)
                break;

            // Bounds are recomputed only after a pass that changed something, so the next pass
            // sees updated geometry.
            grid.Reflow();
        } 
        while (true);

        MergeListsIntoGrids(grid, excluded);
        MergeGridsHorizontally(grid, excluded);
    }
    /// <summary>
    /// Joins a visible group with its single column neighbour when exactly two visible items cover
    /// their joint area. The neighbour is moved into the group and its item is removed. Returns
    /// true if any merge happened.
    /// </summary>
    private static bool MergeAdjacent(LayoutGrid grid, PageElementList excluded, bool checkHeights) {
        ElementGroup2 group = default;
        PageElementList neighbours = default, covered = default;
        float tallest = default, lowest = default;
        bool merged = false;
        foreach (LayoutItem item in grid) {
            if (excluded.ContainsElement(item)) continue;
            if (item.Element() is LayoutGrid) continue;
            if (!item.Element().IsVisible()) continue;
            group = item.Element() as ElementGroup2;
            if (group == null) continue;
            // Only a neighbour count of exactly one qualifies; with zero or several candidates,
            // the item is left alone.
            neighbours = grid.LayoutColumns(item, NeighbourTolerance, 0f);
            if (neighbours.Count() != 1) continue;
            if (neighbours.GetGroup(0).Element() is LayoutGrid) continue;
            if (neighbours.GetGroup(0).Element() is TextRunSequence) continue;
            if (!neighbours.GetGroup(0).Element().IsVisible()) continue;
            covered = grid.GetVisibleItems(System.Drawing.RectangleF.Union(group.Bounds(), neighbours.GetGroup(0).Element().Bounds()));
            // A third visible item inside the joint rectangle means the merge would swallow
            // something else, so the pair is skipped.
            if (covered.Count() > 2) continue;
            tallest = System.Math.Max(covered.GetGroup(0).Element().Bounds().Height, covered.GetGroup(1).Element().Bounds().Height);
            lowest = System.Math.Min(covered.GetGroup(0).Element().Bounds().Height, covered.GetGroup(1).Element().Bounds().Height);
            // With the height guard on, a pair of heights 30 and 10 (ratio 3) is skipped, while 20
            // and 10 (ratio 2) is merged. ArrangeRows turns the guard on; ApplyRules turns it off.
            if (checkHeights && !(tallest / lowest < 2.5)) continue;
            // A text run is first replaced in its item by a new list holding it, so the neighbour
            // is added to that list rather than to the run.
            if (group is TextRunSequence)
                group = WrapInList(group, item, grid);
            merged = true;
            group.AddElement(neighbours.GetGroup(0).Element());
            neighbours.GetGroup(0).Remove();
        }
        return merged;
    }
    /// <summary>
    /// Replaces the item's element with a new ElementList2 parented to the grid and containing the
    /// original group. Returns the item's new element so the caller adds further elements to the
    /// list.
    /// </summary>
    private static ElementGroup2 WrapInList(ElementGroup2 group, LayoutItem item, LayoutGrid grid) {
        LayoutElement element = group;
        ElementList2 list = new ElementList2();
        list.Parent(grid);
        list.AddElement(element);
        item.SetElement(list);
        group = (ElementGroup2)item.Element();
        return group;
    }
    /// <summary>
    /// Moves an item into the first neighbouring grid that contains it, using horizontal
    /// containment when the grid's AllValid is true and mostly-vertical containment otherwise.
    /// Returns true if anything moved.
    /// </summary>
    private static bool MergeContained(LayoutGrid grid, PageElementList excluded) {
        // The grid is reflowed first so the geometry queries below run on bounds that reflect this
        // pass's earlier changes.
        grid.Reflow();
        bool merged = false;
        // The processing order follows the same AllValid test that chooses the search directions:
        // bottom edges when it holds, top edges otherwise.
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension = grid.AllValid()
            ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom
            : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top;
        PageElementList sorted = ((ElementGroup2)grid).GetSorted(dimension, false);
        foreach (LayoutItem item in sorted) {
            if (!item.Element().IsVisible()) continue;
            if (excluded.ContainsElement(item)) continue;
            PageElementList candidates;
            // Searches span the whole grid width along flow and plain directions, or the whole
            // grid height along rows and columns, so any candidate on the item's band is
            // considered.
            if (grid.AllValid()) {
                candidates = grid.LayoutFlow(item, grid.Bounds().Width, 0f);
                candidates.UnionWith(grid.LayoutPlain(item, grid.Bounds().Width, 0f));
            } else {
                candidates = grid.LayoutRows(item, 0f, grid.Bounds().Height);
                candidates.UnionWith(grid.LayoutColumns(item, 0f, grid.Bounds().Height));
            }
            candidates.RemoveRange(excluded);
            foreach (LayoutItem candidate in candidates) {
                if (!candidate.Element().IsVisible()) continue;
                // An item is moved into at most one candidate; after a success the rest of its
                // candidates are ignored.
                if (TryMergeInto(candidate, item, grid.AllValid())) {
                    merged = true;
                    break;
                }
            }
        }
        return merged;
    }
    /// <summary>
    /// Succeeds only when the target's element is a LayoutGrid that contains the source. The source
    /// element is then added to that grid and the source item is removed. A non-grid target never
    /// receives anything.
    /// </summary>
    private static bool TryMergeInto(LayoutItem source, LayoutItem target, bool horizontal) {
        bool merged = false;
        if (target.Element() is LayoutGrid) {
            bool contained;
            if (horizontal)
                contained = LayoutGeometry.IsHorizontallyContained(target.Element(), source.Element());
            else
                contained = LayoutGeometry.IsMostlyWithinVertically(target.Element(), source.Element());
            if (contained) {
                ((ElementGroup2)target.Element()).AddElement(source.Element());
                source.Remove();
                merged = true;
            }
        }
        return merged;
    }
    /// <summary>
    /// For each item holding a grid whose AllValid holds, visible ElementList2 neighbours found
    /// along the flow direction across the grid width are moved into that grid and removed. Items
    /// are taken in top-edge order.
    /// </summary>
    private static void MergeListsIntoGrids(LayoutGrid grid, PageElementList excluded) {
        PageElementList sorted = ((ElementGroup2)grid).GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        foreach (LayoutItem item in sorted) {
            if (excluded.ContainsElement(item)) continue;
            if (!item.Element().IsVisible()) continue;
            PageElementList neighbours = grid.LayoutFlow(item, 0f, grid.Bounds().Width);
            neighbours.RemoveRange(excluded);
            foreach (LayoutItem neighbour in neighbours) {
                if (!neighbour.Element().IsVisible()) continue;
                if (!(item.Element() is LayoutGrid)) continue;
                if (!(neighbour.Element() is ElementList2)) continue;
                LayoutGrid target = (LayoutGrid)item.Element();
                if (!target.AllValid()) continue;
                ((ElementGroup2)target).AddElement(neighbour.Element());
                neighbour.Remove();
            }
        }
    }
    /// <summary>
    /// In left-edge order, when an item and a plain-direction neighbour both hold grids whose
    /// AllValid holds, every child of the neighbour grid is moved into the item's grid and the
    /// emptied neighbour is removed.
    /// </summary>
    private static void MergeGridsHorizontally(LayoutGrid grid, PageElementList excluded) {
        PageElementList sorted = ((ElementGroup2)grid).GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        foreach (LayoutItem item in sorted) {
            if (excluded.ContainsElement(item)) continue;
            if (!item.Element().IsVisible()) continue;
            PageElementList neighbours = grid.LayoutPlain(item, 0f, grid.Bounds().Width);
            neighbours.RemoveRange(excluded);
            foreach (LayoutItem neighbour in neighbours) {
                if (!neighbour.Element().IsVisible()) continue;
                if (!(item.Element() is LayoutGrid)) continue;
                if (!(neighbour.Element() is LayoutGrid)) continue;
                LayoutGrid target = (LayoutGrid)item.Element();
                LayoutGrid source = (LayoutGrid)neighbour.Element();
                if (!target.AllValid()) continue;
                if (!source.AllValid()) continue;
                foreach (LayoutItem child in source) {
                    ((ElementGroup2)target).AddElement(child.Element());
                    child.Remove();
                }
                neighbour.Remove();
            }
        }
    }
    /// <summary>
    /// Pairs each item with neighbours found in a direction chosen by AllValid. Two grids are
    /// joined through TryMergeGrids. Two non-grids are gathered into a list, but only when AllValid
    /// is false and they overlap vertically or CanMerge allows it.
    /// </summary>
    private static bool MergeNeighbours(LayoutGrid grid, PageElementList excluded) {
        bool merged = false;
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension = grid.AllValid()
            ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom
            : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top;
        PageElementList sorted = ((ElementGroup2)grid).GetSorted(dimension, false);
        foreach (LayoutItem item in sorted) {
            if (excluded.ContainsElement(item)) continue;
            if (!item.Element().IsVisible()) continue;
            PageElementList neighbours;
            // With AllValid true, neighbours are searched in the plain direction across the full
            // width; otherwise in the column direction using the full height.
            if (grid.AllValid())
                neighbours = grid.LayoutPlain(item, 0f, grid.Bounds().Width);
            else
                neighbours = grid.LayoutColumns(item, grid.Bounds().Height, 0f);
            neighbours.RemoveRange(excluded);
            foreach (LayoutItem neighbour in neighbours) {
                if (!neighbour.Element().IsVisible()) continue;
                bool canMerge = false;
                // Mixed pairs of one grid and one non-grid fall through both branches and are
                // never merged here.
                if (item.Element() is LayoutGrid && neighbour.Element() is LayoutGrid) {
                    merged |= TryMergeGrids(item, neighbour, grid);
                } else if (!(item.Element() is LayoutGrid) && !(neighbour.Element() is LayoutGrid) && !grid.AllValid()) {
                    if (LayoutGeometry.HasVerticalOverlap(item.Element(), neighbour.Element()))
                        canMerge = true;
                    else
                        canMerge = CanMerge(item.Element(), neighbour.Element());
                }
                if (canMerge)
                    merged |= MergeIntoList(item, neighbour);
            }
        }
        return merged;
    }
    /// <summary>
    /// When a grid item has exactly one column neighbour and that neighbour is a list, entries of
    /// the list are moved into the grid's cell lying horizontally under the list.
    /// </summary>
    private static bool MergeIntoLists(LayoutGrid grid, PageElementList excluded) {
        ElementGroup2 cell = default;
        PageElementList neighbours = default;
        bool merged = false;
        foreach (LayoutItem item in grid) {
            if (excluded.ContainsElement(item)) continue;
            if (!(item.Element() is LayoutGrid)) continue;
            cell = null;
            // A tolerance of 0.5 is used here, wider than the 0.25 that MergeAdjacent uses.
            neighbours = grid.LayoutColumns(item, 0.5f, 0f);
            if (neighbours.Count() == 1 && neighbours.GetGroup(0).Element() is ElementList2) {
                foreach (LayoutItem child in (LayoutGrid)item.Element()) {
                    // The first child that horizontally contains the list is chosen. If that child
                    // is not an ElementGroup2, the cast gives null and the item is skipped.
                    if (!LayoutGeometry.IsHorizontallyContained(child.Element(), neighbours.GetGroup(0).Element())) continue;
                    cell = child.Element() as ElementGroup2;
                    break;
                }
            }
            if (cell == null) continue;
            foreach (LayoutItem entry in (ElementList2)neighbours.GetGroup(0).Element()) {
                // Each entry is moved only if it fully overlaps the chosen cell horizontally;
                // other entries stay in the list.
                if (!LayoutGeometry.IsFullyOverlappingHorizontally(entry.Element(), cell)) continue;
                cell.AddElement(entry.Element());
                entry.Remove();
                merged = true;
            }
        }
        return merged;
    }
    /// <summary>
    /// Pairs the two grids' entries by left-edge order and requires each pair to contain each other
    /// vertically. The second grid must have at least as many entries as the first, which
    /// TryMergeGrids ensures by checking equal counts beforehand.
    /// </summary>
    private static bool HaveMatchingColumns(LayoutGrid first, LayoutGrid second) {
        bool matching = true;
        PageElementList firstSorted = ((ElementGroup2)first).GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        PageElementList secondSorted = ((ElementGroup2)second).GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        int index = 0;
        foreach (LayoutItem item in firstSorted) {
            if (LayoutGeometry.HasMutualVerticalContainment(item.Element(), secondSorted.GetGroup(index++).Element())) continue;
            matching = false;
            break;
        }
        return matching;
    }
    /// <summary>
    /// Joins two row grids into one column grid. Both must have AllValid true, the same entry count
    /// and vertically matching entries. The join is abandoned if the resulting columns overlap
    /// horizontally or if its bounds cover another visible item.
    /// </summary>
    private static bool TryMergeGrids(LayoutItem first, LayoutItem second, LayoutGrid grid) {
        bool merged = false;
        LayoutGrid left = (LayoutGrid)first.Element();
        LayoutGrid right = (LayoutGrid)second.Element();
        if (!left.AllValid()) return merged;
        if (!right.AllValid()) return merged;
        if (left.ElementCount() != right.ElementCount()) return merged;
        if (!HaveMatchingColumns(left, right)) return merged;

        // Example: two stacked grids of three cells give three columns, where column i holds the
        // i-th cell by left edge from the first grid and then the i-th from the second.
        LayoutGrid combined = new LayoutGrid(true);
        System.Collections.ArrayList columns = new System.Collections.ArrayList();
        for (int index = 0; index < left.ElementCount(); index++) {
            LayoutGrid column = new LayoutGrid(false);
            columns.Add(column);
        }
        DistributeColumns(left, columns);
        DistributeColumns(right, columns);
        foreach (LayoutGrid column in columns)
            ((ElementGroup2)combined).AddElement(column);

        // Overlap is tested first; the costlier visible-item search runs only when the columns are
        // apart.
        bool blocked;
        if (HasOverlappingColumns(combined))
            blocked = true;
        else
            blocked = IsBlocked(combined, grid, first, second);
        if (blocked) return merged;

        // Only after both checks pass is the tree changed: the second item is removed and the
        // first item takes the combined grid, parented to the outer grid.
        second.Remove();
        combined.Parent(grid);
        first.SetElement(combined);
        merged = true;
        return merged;
    }
    /// <summary>
    /// Puts the source's n-th entry by left edge into the n-th column; the index starts at -1 and
    /// is incremented before use. The columns list needs at least as many entries as the source.
    /// </summary>
    private static void DistributeColumns(LayoutGrid source, System.Collections.ArrayList columns) {
        int index = -1;
        PageElementList sorted = ((ElementGroup2)source).GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        foreach (LayoutItem item in sorted) {
            index++;
            LayoutGrid column = (LayoutGrid)columns[index];
            ((ElementGroup2)column).AddElement(item.Element());
        }
    }
    /// <summary>
    /// Returns true as soon as two neighbouring columns in left-edge order overlap horizontally. A
    /// grid with zero or one column gives false.
    /// </summary>
    private static bool HasOverlappingColumns(LayoutGrid grid) {
        bool overlapping = false;
        PageElementList sorted = ((ElementGroup2)grid).GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        LayoutItem first = null;
        foreach (LayoutItem item in sorted) {
            // The first column only seeds the comparison.
            if (LayoutItem.AreEqual(first, null)) {
                first = item;
                continue;
            }
            // Every later column is tested against the column before it in left order.
            if (!LayoutGeometry.HasHorizontalOverlap(first.Element(), item.Element())) {
                first = item;
                continue;
            }
            overlapping = true;
            break;
        }
        return overlapping;
    }
    /// <summary>
    /// Counts the visible items of the outer grid inside the combined rectangle, other than the two
    /// items being joined. Any remaining item blocks the join.
    /// </summary>
    private static bool IsBlocked(LayoutGrid combined, LayoutGrid grid, LayoutItem first, LayoutItem second) {
        PageElementList covered = grid.GetVisibleItems(combined.Bounds());
        covered.RemoveElement(first);
        covered.RemoveElement(second);
        return !covered.IsEmpty();
    }
    /// <summary>
    /// Adds the source element to the target's list, first wrapping the target element in a new
    /// list under the same parent if it is not one already. The source item is removed only if its
    /// add succeeds.
    /// </summary>
    private static bool MergeIntoList(LayoutItem target, LayoutItem source) {
        ElementList2 list = default;
        LayoutElement parent = default;
        bool merged = false;
        if (target.Element() is ElementList2) {
            list = (ElementList2)target.Element();
        } else {
            list = new ElementList2();
            parent = target.Element().Parent();
            // If the target element cannot be added to the new list, nothing is changed and false
            // is returned.
            if (list.AddElement(target.Element())) {
                target.SetElement(list);
                list.Parent(parent);
                merged = true;
            } else {
                return merged;
            }
        }
        // The result is already true after a successful wrap, even if adding the source then
        // fails.
        if (list.AddElement(source.Element())) {
            source.Remove();
            merged = true;
        }
        return merged;
    }
    /// <summary>
    /// Decides whether two non-grid elements may form one list. A list followed by a list needs a
    /// non-zero line gap at least as large as their vertical gap. A text run followed by a list
    /// also needs mutual horizontal containment. Any other first type gives false.
    /// </summary>
    private static bool CanMerge(LayoutElement first, LayoutElement second) {
        ElementList2 list = default;
        float lineGap = default;
        bool canMerge = false;
        if (first is ElementList2) {
            list = second as ElementList2;
            if (list != null) {
                lineGap = list.HasFormattedElements();
                // A gap value of zero always blocks the list-to-list case.
                if (lineGap == 0f)
                    canMerge = false;
                else
                    canMerge = lineGap >= LayoutGeometry.GetVerticalGap(first, second);
            }
        } else if (first is TextRunSequence) {
            list = second as ElementList2;
            if (list != null) {
                lineGap = list.HasFormattedElements();
                // Example: a line gap of 12 against a vertical gap of 8 passes, and the result
                // then depends on containment.
                if (!(lineGap >= LayoutGeometry.GetVerticalGap(first, second)))
                    canMerge = false;
                else
                    canMerge = LayoutGeometry.HasMutualHorizontalContainment(first, second);
            }
        }
        // Both elements must also report equal Spacing values, whatever the geometric result.
        return canMerge & second.Spacing() == first.Spacing();
    }
    /// <summary>
    /// Replaces every nested grid that has exactly one entry with that entry, reparented to the
    /// outer grid. Returns true if any grid was flattened.
    /// </summary>
    private static bool FlattenSingleCellGrids(LayoutGrid grid, PageElementList excluded) {
        LayoutGrid child = default;
        bool flattened = false;
        foreach (LayoutItem item in grid) {
            if (excluded.ContainsElement(item)) continue;
            if (!(item.Element() is LayoutGrid)) continue;
            child = (LayoutGrid)item.Element();
            if (child.ElementCount() != 1) continue;
            // The value reached through the grid's first item is placed in the outer item, lifting
            // it one level.
            item.SetElement(((ElementGroup2)child).GetItemAt(0).GetItemAt(0));
            item.Element().Parent(grid);
            flattened = true;
        }
        return flattened;
    }
    /// <summary>
    /// Collects text runs, including single-entry lists whose entry is a run, into lines of nearly
    /// equal Y. Each line of two or more runs becomes one or more new lists added to the grid; the
    /// runs' original items are removed. Single-run lines are left in place.
    /// </summary>
    private static void GroupTextRuns(LayoutGrid grid) {
        System.Collections.ArrayList runs = new System.Collections.ArrayList();
        System.Collections.ArrayList others = new System.Collections.ArrayList();
        foreach (LayoutItem item in grid) {
            if (item.Element() is TextRunSequence) {
                runs.Add(item);
                continue;
            }
            ElementList2 list = item.Element() as ElementList2;
            // A one-entry list counts as a run when that entry is a TextRunSequence; the whole
            // list item is moved, not just the run.
            if (list != null && list.ElementCount() == 1) {
                bool hasRun = false;
                foreach (LayoutItem entry in list) {
                    if (!(entry.Element() is TextRunSequence)) continue;
                    runs.Add(item);
                    hasRun = true;
                    break;
                }
                if (hasRun) continue;
            }
            others.Add(item);
        }

        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        // Each run joins the first line whose first run has a nearly equal Y, so runs are grouped
        // by their heading run's Y rather than by a running average.
        for (int index = 0; index < runs.Count; index++) {
            LayoutItem run = (LayoutItem)runs[index];
            if (index == 0) {
                System.Collections.ArrayList firstLine = new System.Collections.ArrayList();
                firstLine.Add(run);
                lines.Add(firstLine);
                continue;
            }
            bool placed = false;
            foreach (System.Collections.ArrayList line in lines) {
                LayoutElement head = ((LayoutItem)line[0]).Element();
                LayoutElement current = run.Element();
                if (!LayoutGeometry.IsNearlyEqual(head.Location().Y, current.Location().Y)) continue;
                placed = true;
                line.Add(run);
                break;
            }
            if (placed) continue;
            System.Collections.ArrayList newLine = new System.Collections.ArrayList();
            newLine.Add(run);
            lines.Add(newLine);
        }

        foreach (System.Collections.ArrayList line in lines) {
            if (line.Count < 2) continue;
            ElementList2 group = new ElementList2();
            for (int position = 0; position < line.Count; position++) {
                LayoutItem run = (LayoutItem)line[position];
                // Before adding each run after the first, the group's span is widened to include
                // it. If that span would cross any non-run item, the current group is closed and a
                // new one starts, so a list never straddles other content.
                if (position != 0) {
                    System.Drawing.RectangleF area = System.Drawing.RectangleF.Union(group.Bounds(), run.Element().Bounds());
                    foreach (LayoutItem other in others) {
                        if (!area.IntersectsWith(other.Element().Bounds())) continue;
                        ((ElementGroup2)grid).AddElement(group);
                        group = new ElementList2();
                        break;
                    }
                }
                group.AddElement(run.Element());
                run.Remove();
            }
            // The last, still-open group is added if it holds anything.
            if (group.ElementCount() > 0)
                ((ElementGroup2)grid).AddElement(group);
        }
    }
    /// <summary>
    /// Replaces each visible nested grid that IsListLike accepts with a new list holding its
    /// entries, parented where the grid was. Returns true if any grid was converted.
    /// </summary>
    private static bool ConvertGridsToLists(LayoutGrid grid, PageElementList excluded) {
        LayoutGrid child = default;
        ElementList2 list = default;
        bool converted = false;
        foreach (LayoutItem item in grid) {
            if (excluded.ContainsElement(item)) continue;
            if (!(item.Element() is LayoutGrid)) continue;
            if (!item.Element().IsVisible()) continue;
            child = (LayoutGrid)item.Element();
            // Grids that stay grids have their text runs grouped into lines instead. This does not
            // count as a change, so it alone does not trigger another pass.
            if (!IsListLike(child)) {
                GroupTextRuns(child);
                continue;
            }
            list = new ElementList2();
            list.Parent(child.Parent());
            foreach (LayoutItem entry in child) {
                list.AddElement(entry.Element());
                entry.Remove();
            }
            item.SetElement(list);
            converted = true;
        }
        return converted;
    }
    /// <summary>
    /// True when every item is a FigureElement or a non-empty list made only of FigureElements. An
    /// empty list returns false, while a grid with no items returns true.
    /// </summary>
    private static bool ContainsOnlyFigures(LayoutGrid grid) {
        foreach (LayoutItem item in grid) {
            if (item.Element() is FigureElement) continue;
            ElementList2 list = item.Element() as ElementList2;
            if (list == null) return false;
            if (list.ElementCount() <= 0) return false;
            foreach (LayoutItem entry in list) {
                if (entry.Element() is FigureElement) continue;
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Accepts a grid either through a first test or through a fallback. The first test: AllValid
    /// holds, the first entry IsWide, the grid HasNarrowEntries, and no item is a list, a grid or
    /// at least 3.5 in height-to-unit ratio. The fallback: at least two entries, some wide entries,
    /// and not figures only.
    /// </summary>
    private static bool IsListLike(LayoutGrid grid) {
        bool result;
        if (grid.AllValid() && LayoutGeometry.IsWide(((ElementGroup2)grid).GetItemAt(0).GetItemAt(0)))
            result = grid.HasNarrowEntries();
        else
            result = false;

        // Any list, grid or tall item here only cancels the first test; the fallback below does
        // not repeat this check.
        foreach (LayoutItem item in grid) {
            if (item.Element() is ElementList2
                || item.Element() is LayoutGrid
                || LayoutGeometry.GetHeightToUnitRatio(item.Element()) >= 3.5) {
                result = false;
                break;
            }
        }
        if (result) return result;

        // A grid with fewer than two entries is list-like only if the first test already accepted
        // it.
        if (grid.ElementCount() < 2) return false;
        if (!grid.HasWideEntries()) return false;
        return !ContainsOnlyFigures(grid);
    }
    /// <summary>
    /// Sets the column tolerance used by MergeAdjacent.
    /// </summary>
    static LayoutTreeArranger() {
        NeighbourTolerance = 0.25f;
    }
}
