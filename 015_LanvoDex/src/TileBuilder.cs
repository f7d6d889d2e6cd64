/*
 * Groups the items of a column-based layout into tiles by walking its columns left to right and
 * extending open placements with items from each new column that enclose them or that they
 * enclose. Each column pass pairs current placements with candidates, releases placements that
 * match several candidates or overlap other pairs, and turns the candidates into new placements.
 * It then merges overlapping pending placements, applies the one-to-one matches, promotes pending
 * into current and splits released grid placements into tiles. The constructor runs the whole
 * build, so Tiles() is ready once construction returns.
 */
using System.Collections;
using System.Drawing;

internal class TileBuilder {
    /// <summary>
    /// Starts at -1 so that the first NextSection call yields column 0.
    /// </summary>
    private int sectionIndex = -1;

    private TextLayout pending = new TextLayout();

    private TextLayout released = new TextLayout();

    private TextLayout current = new TextLayout();

    /// <summary>
    /// Maps an item in current to the single section item it was paired with; it stays null until
    /// the first column is matched and is cleared after each ApplyMatches.
    /// </summary>
    private Hashtable matches;

    private TextLayout source;

    private TextLayout tiles = new TextLayout();

    internal TextLayout Tiles() {
        return tiles;
    }

    internal TileBuilder(TextLayout layout) {
        source = layout;
        Build();
    }

    /// <summary>
    /// A group with exactly two columns and a height below this value is emitted cell by cell
    /// rather than as one tile.
    /// </summary>
    private static readonly double RowHeightLimit = 0.2f;

    /// <summary>
    /// When the columns run out, every current item is handed to released, and one last
    /// merge/apply/promote/split pass still runs before the loop exits.
    /// </summary>
    private void Build() {
        Section2 section = default(Section2);
        bool more = true;
        while (more) {
            section = NextSection();
            if (section != null) {
                MatchSection(section);
                AddUnmatched(section);
            }
            else {
                released.CopyItemsFrom(current);
                current.TrimColumns();
                more = false;
            }
            MergeOverlaps();
            ApplyMatches();
            PromotePending();
            SplitTables();
        }
        source.PruneEmptyGroups();
        tiles.PruneEmptyGroups();
    }

    private Section2 NextSection() {
        sectionIndex++;
        if (sectionIndex < source.ColumnCount()) {
            return new Section2(source[sectionIndex]);
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// A current item with exactly one partner is recorded in matches for ApplyMatches. With
    /// several partners, its owner is released and each partner starts its own pending placement.
    /// Partners are marked used in both cases, so AddUnmatched skips them.
    /// </summary>
    private void MatchSection(Section2 section) {
        matches = new Hashtable();
        foreach (LayoutItem item in current) {
            ItemList found = FindMatches(item, section);
            if (found.IsEmpty()) continue;
            if (found.Count() == 1) {
                matches.Add(item, found[0]);
            }
            else {
                released.AddElement(item.Owner());
                item.Detach();
                foreach (LayoutItem match in found) {
                    Placement placement = new Placement(match);
                    pending.AddElement(placement);
                }
            }
            MarkUsed(section, found);
        }
        ResolveOverlaps();
    }

    private void ResolveOverlaps() {
        ItemList overlaps = CollectOverlaps(current, true);
        overlaps.AddRange(CollectOverlaps(released, false));
        Merge(overlaps);
        // Only when the following column is contiguous with this one are the recorded pairs also
        // tested against that column's items, dropping pairs that would collide with it.
        if (sectionIndex + 1 < source.ColumnCount()
            && Geometry2.AreContiguous(source[sectionIndex], source[sectionIndex + 1])) {
            overlaps = CollectOverlaps((IEnumerable) source[sectionIndex + 1], false);
            Merge(overlaps);
        }
    }

    private static void MarkUsed(Section2 section, ItemList items) {
        foreach (LayoutItem item in items) {
            section.MarkUsed(item.Index());
        }
    }

    /// <summary>
    /// Tests enclosure in both directions against every unused item, so a small item inside a large
    /// one matches either way round.
    /// </summary>
    private static ItemList FindMatches(LayoutItem item, Section2 section) {
        ItemList found = new ItemList();
        for (int i = 0; i < section.Items().Length(); i++) {
            if (section.IsUsed(i)) continue;
            LayoutItem candidate = section.Items().ItemAt(i);
            if (Geometry2.Encloses(item.Owner(), candidate.Owner())
                || Geometry2.Encloses(candidate.Owner(), item.Owner())) {
                found.Add(candidate);
            }
        }
        return found;
    }

    private void AddUnmatched(Section2 section) {
        for (int i = 0; i < section.Items().Length(); i++) {
            if (section.IsUsed(i)) continue;
            Placement placement = new Placement(section.Items().ItemAt(i));
            pending.AddElement(placement);
        }
    }

    private void MergeOverlaps() {
        ItemList overlaps = CollectOverlaps(pending, true);
        Merge(overlaps);
    }

    /// <summary>
    /// Grows each matched placement with its partner. A placement whose position changes is
    /// detached and later re-added to current after empty groups are pruned.
    /// </summary>
    private void ApplyMatches() {
        if (matches == null) return;
        TextLayout moved = new TextLayout();
        foreach (LayoutItem item in matches.Keys) {
            Placement placement = (Placement) item.Owner();
            PointF before = placement.Position();
            placement.Include((LayoutItem) matches[item]);
            if (before != placement.Position()) {
                moved.AddElement(placement);
                item.Detach();
            }
        }
        matches.Clear();
        current.PruneEmptyGroups();
        if (moved.TotalElementCount() != 0) {
            current.CopyItemsFrom(moved);
        }
    }

    private void PromotePending() {
        current.CopyItemsFrom(pending);
        pending.TrimColumns();
    }

    /// <summary>
    /// Only released placements that Geometry2 reports as grids are split; their cells are moved
    /// into a new container and detached before Grouper.Split divides them.
    /// </summary>
    private void SplitTables() {
        foreach (LayoutItem item in released) {
            Placement placement = item.Owner() as Placement;
            if (placement == null) continue;
            if (!IsTabular(placement)) continue;
            ElementContainer2 container = new ElementContainer2();
            foreach (LayoutItem cell in placement) {
                container.AddElement(cell.Owner());
            }
            foreach (LayoutItem cell in placement) {
                cell.Detach();
            }
            ArrayList groups = Grouper.Split(container);
            foreach (ElementContainer2 group in groups) {
                // A two-column group of height 0.15 adds its cells to tiles individually; one of
                // height 0.25 is added whole.
                if (group.ColumnCount() == 2 && group.Height() < RowHeightLimit) {
                    foreach (LayoutItem cell in group) {
                        tiles.AddElement(cell.Owner());
                    }
                }
                else {
                    tiles.AddElement(group);
                }
            }
        }
        released.TrimColumns();
    }

    private bool IsTabular(Placement placement) {
        return Geometry2.IsGrid(placement);
    }

    /// <summary>
    /// Returns the pairs from matches whose combined bounds touch another item in items. An empty
    /// union marks both sides of the pair at once, and the scan for that pair is skipped.
    /// </summary>
    private ItemList CollectOverlaps(IEnumerable items, bool includeOthers) {
        ItemList result = new ItemList();
        if (matches == null) return result;
        foreach (LayoutItem key in matches.Keys) {
            if (result.Contains(key)) continue;
            LayoutItem match = (LayoutItem) matches[key];
            RectangleF area = RectangleF.Union(key.Owner().Bounds(), match.Owner().Bounds());
            if (area.IsEmpty) {
                result.Add(key);
                result.Add(match);
                continue;
            }
            foreach (LayoutItem other in items) {
                if (LayoutItem.SameAs(other, key)) continue;
                if (result.Contains(other)) continue;
                if (!Touches(area, other.Owner())) continue;
                // The touching item itself is only collected when includeOthers is set; otherwise
                // just the pair's key is flagged.
                if (includeOthers) {
                    result.Add(other);
                }
                if (!result.Contains(key)) {
                    result.Add(key);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A flagged key gives up its match, which restarts as a new pending placement. Every flagged
    /// item's owner is released and the item detached, so it no longer belongs to its old group.
    /// </summary>
    private void Merge(ItemList items) {
        TextLayout placements = new TextLayout();
        TextLayout owners = new TextLayout();
        foreach (LayoutItem item in items) {
            if (matches.ContainsKey(item)) {
                LayoutItem match = (LayoutItem) matches[item];
                Placement placement = new Placement(match);
                placements.AddElement(placement);
                matches.Remove(item);
            }

            owners.AddElement(item.Owner());
            item.Detach();
        }
        pending.CopyItemsFrom(placements);
        released.CopyItemsFrom(owners);
    }

    /// <summary>
    /// Apartness is checked in both argument orders, and the node counts as touching if either
    /// check fails.
    /// </summary>
    private static bool Touches(RectangleF area, LayoutNode node) {
        bool touches = !Geometry2.IsApart(node.Bounds(), area);
        touches |= !Geometry2.IsApart(area, node.Bounds());
        return touches;
    }
}
