/*
 * Merges layout items run by run into boxes, then emits those boxes as simplified groups. The
 * constructor does all the work: Process walks the runs in order. For each run, MatchRun pairs
 * each tracked box with the run's unclaimed items, AddUnclaimed starts a box for each leftover
 * item, and four steps follow in a fixed order: resolve, apply, track and emit. The fields
 * matches, newBoxes, trackedItems and openItems carry state between these steps and between runs,
 * and Results returns the finished layout.
 */
using System.Collections;
using System.Drawing;

class RegionMerger
{
    /// <summary>
    /// Set to 0.2 by the static constructor; EmitResults uses it to break weak two-item groups back
    /// into separate items.
    /// </summary>
    private static readonly double MinScale;
    private int runIndex;
    /// <summary>
    /// Maps a tracked box's location to the one run item it overlapped; it is rebuilt for each run
    /// and stays null only when there are no runs.
    /// </summary>
    private Hashtable matches;
    private TextFlowLayout newBoxes;
    private TextFlowLayout openItems;
    private TextFlowLayout trackedItems;
    private TextFlowLayout runs;
    private TextFlowLayout results;

    internal RegionMerger(TextFlowLayout runs)
    {
        newBoxes = new TextFlowLayout();
        trackedItems = new TextFlowLayout();
        openItems = new TextFlowLayout();
        this.runs = runs;
        results = new TextFlowLayout();
        // Starts at -1 because NextRun increments before reading, so the first call reads index 0.
        runIndex = -1;
        // The merge finishes here, so Results is complete as soon as construction returns.
        Process();
    }

    private void Process()
    {
        bool more = true;
        while (more)
        {
            RunSequence run = NextRun();
            if (run != null)
            {
                MatchRun(run);
                AddUnclaimed(run);
            }
            else
            {
                // With no runs left, every tracked box moves to openItems so that the final
                // EmitResults in this same pass can flush it.
                openItems.AppendAll(trackedItems);
                trackedItems.ClearLayout();
                more = false;
            }
            // These steps also run on the final pass. Apply must come before Track so that newly
            // made boxes never receive matches from the current run.
            ResolveBoxes();
            ApplyMatches();
            TrackBoxes();
            EmitResults();
        }
        runs.ApplyNested();
        results.ApplyNested();
    }

    private RunSequence NextRun()
    {
        RunSequence run = null;
        runIndex++;
        if (runIndex < runs.Count())
        {
            run = new RunSequence(runs.ItemAt(runIndex));
        }
        return run;
    }

    private void MatchRun(RunSequence run)
    {
        matches = new Hashtable();
        foreach (ItemLocation location in trackedItems)
        {
            ElementCollection3 found = FindOverlapping(location, run);
            if (found.IsEmpty())
            {
                continue;
            }
            // A single overlap is only recorded here and applied later by ApplyMatches. With
            // several overlaps, the box is retired to openItems and each overlapping item starts
            // its own new box.
            if (found.Count() == 1)
            {
                matches.Add(location, found[0]);
            }
            else
            {
                openItems.Add(location.Item);
                location.Reset();
                foreach (ItemLocation match in found)
                {
                    newBoxes.Add(new ElementBox(match));
                }
            }
            MarkColumns(run, found);
        }
        MergeAdjacentRuns();
    }

    private void MergeAdjacentRuns()
    {
        ElementCollection3 group = CollectGroup(trackedItems, true);
        group.AddMissingFrom(CollectGroup(openItems, false));
        SplitGroup(group);
        // The comparison with the next run happens only when one exists; for the last run only the
        // current groups are split.
        if (runIndex + 1 >= runs.Count())
        {
            return;
        }
        if (!GeometryComparer.ajmy(runs.ItemAt(runIndex), runs.ItemAt(runIndex + 1)))
        {
            return;
        }
        group = CollectGroup(runs.ItemAt(runIndex + 1), false);
        SplitGroup(group);
    }

    private static void MarkColumns(RunSequence run, ElementCollection3 found)
    {
        foreach (ItemLocation location in found)
        {
            run.ozd(location.Column);
        }
    }

    private static ElementCollection3 FindOverlapping(ItemLocation location, RunSequence run)
    {
        ElementCollection3 found = new ElementCollection3();
        // Items whose index run.ozc reports true are skipped, and a candidate is kept if ajms
        // holds in either argument order.
        for (int i = 0; i < run.ozb().vrf(); i++)
        {
            if (run.ozc(i))
            {
                continue;
            }
            ItemLocation candidate = run.ozb().vrc(i);
            if (GeometryComparer.ajms(location.Item, candidate.Item) || GeometryComparer.ajms(candidate.Item, location.Item))
            {
                found.Add(candidate);
            }
        }
        return found;
    }

    private void AddUnclaimed(RunSequence run)
    {
        for (int i = 0; i < run.ozb().vrf(); i++)
        {
            if (run.ozc(i))
            {
                continue;
            }
            // Each item still not skipped after matching gets a fresh box, so no run item is
            // dropped.
            ElementBox box = new ElementBox(run.ozb().vrc(i));
            newBoxes.Add(box);
        }
    }

    private void ResolveBoxes()
    {
        ElementCollection3 group = CollectGroup(newBoxes, true);
        SplitGroup(group);
    }

    private void ApplyMatches()
    {
        if (matches == null)
        {
            return;
        }
        TextFlowLayout changed = new TextFlowLayout();
        foreach (ItemLocation location in matches.Keys)
        {
            ElementBox box = (ElementBox)location.Item;
            PointF before = box.IsEnabled();
            box.Add((ItemLocation)matches[location]);
            // The box's IsEnabled value is compared before and after the item is added; if it
            // changed, the box is reset and appended to trackedItems again after ApplyNested.
            if (before != box.IsEnabled())
            {
                changed.Add(box);
                location.Reset();
            }
        }
        matches.Clear();
        trackedItems.ApplyNested();
        if (changed.ItemCount() == 0)
        {
            return;
        }
        trackedItems.AppendAll(changed);
    }

    private void TrackBoxes()
    {
        trackedItems.AppendAll(newBoxes);
        newBoxes.ClearLayout();
    }

    private void EmitResults()
    {
        foreach (ItemLocation location in openItems)
        {
            ElementBox box = location.Item as ElementBox;
            // Non-box items and boxes that fail ajmt stay out of results and are discarded when
            // openItems is cleared below.
            if (box == null || !IsMergeable(box))
            {
                continue;
            }
            ElementList3 elements = new ElementList3();
            foreach (ItemLocation part in box)
            {
                elements.Add(part.Item);
            }
            // Elements are copied out in the first loop before any part is reset, so resetting
            // cannot affect the list passed to Simplify.
            foreach (ItemLocation part in box)
            {
                part.Reset();
            }
            ArrayList simplified = StrokeSimplifier.Simplify(elements);
            foreach (ElementList3 group in simplified)
            {
                // A two-item group with scale 0.15 is below 0.2, so its two items go to results
                // separately; a two-item group at 0.3, or any group of three, is added whole.
                if (group.Count() == 2 && group.Scale() < MinScale)
                {
                    foreach (ItemLocation part in group)
                    {
                        results.Add(part.Item);
                    }
                }
                else
                {
                    results.Add(group);
                }
            }
        }
        openItems.ClearLayout();
    }

    private bool IsMergeable(ElementBox box)
    {
        return GeometryComparer.ajmt(box);
    }

    private ElementCollection3 CollectGroup(IEnumerable items, bool includeOthers)
    {
        ElementCollection3 group = new ElementCollection3();
        // Returning an empty group also keeps SplitGroup from reaching matches while it is still
        // null.
        if (matches == null)
        {
            return group;
        }
        foreach (ItemLocation key in matches.Keys)
        {
            if (group.ContainsItem(key))
            {
                continue;
            }
            ItemLocation partner = (ItemLocation)matches[key];
            RectangleF union = RectangleF.Union(key.Item.Bounds(), partner.Item.Bounds());
            // An empty union adds both the key and its partner at once; otherwise the partner is
            // never added directly.
            if (union.IsEmpty)
            {
                group.Add(key);
                group.Add(partner);
                continue;
            }
            foreach (ItemLocation other in items)
            {
                if (other == key)
                {
                    continue;
                }
                if (group.ContainsItem(other))
                {
                    continue;
                }
                if (!ExtendsBeyond(union, other.Item))
                {
                    continue;
                }
                // With includeOthers false, as for openItems and the next run, only the key joins
                // the group and the other items it touches stay out.
                if (includeOthers)
                {
                    group.Add(other);
                }
                if (!group.ContainsItem(key))
                {
                    group.Add(key);
                }
            }
        }
        return group;
    }

    private void SplitGroup(ElementCollection3 group)
    {
        TextFlowLayout boxes = new TextFlowLayout();
        TextFlowLayout items = new TextFlowLayout();
        foreach (ItemLocation location in group)
        {
            // A grouped key loses its match and its partner starts a new box instead; every
            // grouped location, matched or not, is reset and its item goes to openItems.
            if (matches.ContainsKey(location))
            {
                ItemLocation partner = (ItemLocation)matches[location];
                ElementBox box = new ElementBox(partner);
                boxes.Add(box);
                matches.Remove(location);
            }
            items.Add(location.Item);
            location.Reset();
        }
        newBoxes.AppendAll(boxes);
        openItems.AppendAll(items);
    }

    private static bool ExtendsBeyond(RectangleF area, LayoutElement element)
    {
        // True when ajme fails in either argument order.
        bool result = !GeometryComparer.ajme(element.Bounds(), area);
        result |= !GeometryComparer.ajme(area, element.Bounds());
        return result;
    }

    internal TextFlowLayout Results()
    {
        return results;
    }

    static RegionMerger()
    {
        MinScale = 0.2f;
    }
}
