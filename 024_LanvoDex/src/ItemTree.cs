/*
 * Builds a list of cells from the elements of a model, including branch cells found along
 * connecting segments. The container constructor wraps each ActionSource as a line, thin edges or
 * a region, then runs the model's fixed setup sequence; the model constructor runs only that
 * sequence. BuildItems then visits each model entry with a cursor and records its cell. It splits
 * the start and end segment lists into pieces before and after the cell and recurses on each piece
 * through AttachBranch. All cells go into one shared list, which becomes Items.
 */
using System;
using System.Collections;

internal partial class ItemTree
{
    /// <summary>
    /// Stays null until BuildItems collects at least one cell.
    /// </summary>
    private GridCell2[] cells;
    private readonly ItemModel model;
    /// <summary>
    /// Shared by BuildItems and the recursion in AttachBranch, so cells appear in discovery order:
    /// each parent before the branches found from it.
    /// </summary>
    private readonly ArrayList collected = new ArrayList();

    internal ItemTree(ElementContainer container)
    {
        adtm = container;
        model = new ItemModel(adtm);
        collected.Clear();
        CollectRegions();
    }

    internal ItemTree(ItemModel model)
    {
        this.model = model;
        ApplyModel();
    }

    internal ItemModel Source
    {
        get { return model; }
    }

    internal GridCell2[] Items
    {
        get { return cells; }
    }

    /// <summary>
    /// Entries whose cursor yields no cell are skipped entirely, and their segments are not split.
    /// </summary>
    internal void BuildItems()
    {
        for (int i = 0; i < model.vhn(); i++)
        {
            ItemCursor cursor = new ItemCursor(model.vho(i));
            if (cursor.adtg() == null)
            {
                continue;
            }

            collected.Add(cursor.adtg());
            ArrayList startIndices;
            SegmentList startSegments = cursor.adte(out startIndices);
            SplitSegments(true, startSegments, startIndices, cursor);
            ArrayList endIndices;
            SegmentList endSegments = cursor.adtf(out endIndices);
            SplitSegments(false, endSegments, endIndices, cursor);
        }

        if (collected.Count == 0)
        {
            return;
        }

        cells = new GridCell2[collected.Count];
        for (int i = 0; i < collected.Count; i++)
        {
            cells[i] = (GridCell2)collected[i];
        }
    }

    /// <summary>
    /// A three-mode scan. Mode 0 gathers segments lying before the cell, closes the piece with the
    /// cell's vhc (start) or vha (end) segment, and attaches it. Mode 1 skips segments overlapping
    /// the cell. Mode 2 opens a piece with vhd or vhb and gathers all remaining segments. With
    /// start true, Top 10 and Bottom 20, segments at Y 2, 5, 15, 25, 30 give pieces [0, 1] and [3,
    /// 4].
    /// </summary>
    private void SplitSegments(bool start, SegmentList segments, ArrayList indices, ItemCursor cursor)
    {
        int mode = 0;
        SegmentList current = new SegmentList();
        ArrayList currentIndices = new ArrayList();

        for (int index = 0; index < segments.SegmentCount(); index++)
        {
            LineSegment3 segment = segments.afvh(index);
            switch (mode)
            {
                case 0:
                    bool reached = !IsBefore(segment, start, cursor.adtg());
                    if (!reached)
                    {
                        current.AddSegment(segment);
                        currentIndices.Add(index);
                        if (index != segments.SegmentCount() - 1)
                        {
                            break;
                        }
                    }

                    current.AddSegment(start ? cursor.adtg().vhc() : cursor.adtg().vha());
                    mode = 1;
                    // If no segment lay before the cell, the piece holds only the cell's own
                    // segment, so nothing is attached and index-- re-examines this segment in mode
                    // 1.
                    if (current.SegmentCount() <= 1)
                    {
                        index--;
                    }
                    else
                    {
                        AttachBranch(start, current, currentIndices, indices, cursor);
                        currentIndices.Clear();
                    }
                    break;
                case 1:
                    if (IsAfter(segment, start, cursor.adtg()))
                    {
                        current = new SegmentList();
                        mode = 2;
                        // Re-examines the same segment in mode 2 so it becomes the first gathered
                        // segment after the cell.
                        index--;
                    }
                    break;
                case 2:
                    if (current.SegmentCount() == 0)
                    {
                        current.AddSegment(start ? cursor.adtg().vhd() : cursor.adtg().vhb());
                    }

                    current.AddSegment(segment);
                    currentIndices.Add(index);
                    // A piece is attached only once the last segment is reached and it holds more
                    // than the opening cell segment.
                    if (index == segments.SegmentCount() - 1 && current.SegmentCount() > 1)
                    {
                        AttachBranch(start, current, currentIndices, indices, cursor);
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// branchIndices gives positions in the parent's segment list, and indices maps those positions
    /// to the cursor's own flag indices. Flags set on the branch cursor are therefore copied back
    /// onto the parent cursor.
    /// </summary>
    private void AttachBranch(bool start, SegmentList segments, ArrayList branchIndices, ArrayList indices, ItemCursor cursor)
    {
        ChildList children = new ChildList();
        children.__n5feceb66ffc86f38d952786c(segments);
        children.__n5feceb66ffc86f38d952786c(start ? cursor.adtj().neo() : cursor.adtj().__n5feceb66ffc86f38d952786c());

        ItemCursor branch = new ItemCursor(children);
        if (branch.adtg() == null)
        {
            return;
        }

        collected.Add(branch.adtg());
        ArrayList endIndices;
        SegmentList endSegments = branch.adtf(out endIndices);
        // The branch is split on its end segments before its start segments, the reverse of the
        // order used in BuildItems.
        SplitSegments(false, endSegments, endIndices, branch);
        ArrayList startIndices;
        SegmentList startSegments = branch.adte(out startIndices);
        SplitSegments(true, startSegments, startIndices, branch);

        for (int i = 0; i < branchIndices.Count; i++)
        {
            if (start)
            {
                if (branch.adti()[i])
                {
                    cursor.adti()[(int)indices[(int)branchIndices[i]]] = true;
                }
            }
            else if (branch.adth()[i])
            {
                cursor.adth()[(int)indices[(int)branchIndices[i]]] = true;
            }
        }
    }

    /// <summary>
    /// Start segments are compared vertically against the cell's Bottom, end segments horizontally
    /// against its Right. The test is strict, so a segment starting exactly on the edge is not
    /// after the cell.
    /// </summary>
    private static bool IsAfter(LineSegment3 segment, bool start, GridCell2 cell)
    {
        if (start)
        {
            return segment.Start().Y > cell.vhe().Bottom;
        }

        return segment.Start().X > cell.vhe().Right;
    }

    private static bool IsBefore(LineSegment3 segment, bool start, GridCell2 cell)
    {
        if (start)
        {
            // Strict less-than, so a segment starting exactly at Top counts as reaching the cell
            // and ends mode 0.
            return segment.Start().Y < cell.vhe().Top;
        }

        return segment.Start().X < cell.vhe().Left;
    }

    /// <summary>
    /// Elements that are not ActionSource, or that pass neither the line test nor the region test,
    /// are skipped. The element's position i is stored on each new line or region through hrf.
    /// </summary>
    private void CollectRegions()
    {
        for (int i = 0; i < model.vhp().Count; i++)
        {
            ActionSource source = model.vhp()[i] as ActionSource;
            if (source == null)
            {
                continue;
            }

            if (LineSegment3.__n5feceb66ffc86f38d952786c(source))
            {
                LineSegment3 line = new LineSegment3(source);
                line.hrf(i);
                model.vhp(line);
                continue;
            }

            if (!ItemRegion.hrw(source))
            {
                continue;
            }

            ItemRegion region = new ItemRegion(source);
            region.hrf(i);
            // A region narrower or shorter than 3 units, for example width 2.5 and height 40, is
            // not kept as a region. It goes to the model as the single segment from hsd() when
            // hrr() holds, otherwise as its four hsf() sides.
            if (region.hrx().Width < 3f || region.hrx().Height < 3f)
            {
                if (region.hrr())
                {
                    model.vhp(region.hsd());
                }
                else
                {
                    for (int side = 0; side < 4; side++)
                    {
                        model.vhp(region.hsf()[side]);
                    }
                }
            }
            else
            {
                model.vhl().tei(region);
            }
        }

        ApplyModel();
    }

    /// <summary>
    /// Runs after every constructor path, so both ways of building an ItemTree leave the model in
    /// the same prepared state. CreateCollection reads model.vhm() at the moment of the second
    /// call.
    /// </summary>
    private void ApplyModel()
    {
        model.vho(model.vhl().tei());
        model.vho(CreateCollection());
        model.vhq();
        model.vho();
        model.vhr();
    }

    /// <summary>
    /// Takes the four hsf() sides of each element in model.vhm(), so n elements give 4n segments,
    /// and none give an empty list.
    /// </summary>
    internal SegmentList CreateCollection()
    {
        SegmentList result = new SegmentList();
        for (int i = 0; i < model.vhm().__n5feceb66ffc86f38d952786c(); i++)
        {
            for (int side = 0; side < 4; side++)
            {
                result.AddSegment(model.vhm().apbm(i).hsf()[side]);
            }
        }

        return result;
    }
}
