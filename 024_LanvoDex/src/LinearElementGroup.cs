/*
 * Turns a horizontal or vertical group of page elements into a tree of PipelineGroup objects, with
 * a matching tree of Pipeline objects built beside it. BuildPipeline refreshes the bounds and
 * merges neighbouring entries into groups. It then walks the entries in order along the group's
 * axis, puts invisible spacer pipelines into the gaps and turns each entry into a nested cell
 * through AddEntry or WrapPipelineGroup. Each cell is added to both its parent group and its
 * parent pipeline, so the two trees stay in step. The lastGroup field remembers the previous cell,
 * so an overlapping composite can join that cell instead of getting one of its own.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

partial class LinearElementGroup : ElementGroup
{
    internal LinearElementGroup(bool isHorizontal)
    {
        this.isHorizontal = isHorizontal;
    }

    internal PipelineGroup BuildPipeline()
    {
        UpdateBounds();
        // The outer pipeline takes the opposite orientation flag to the group. Every cell created
        // later uses IsHorizontal itself.
        Pipeline lineSubPipeline = CreatePipeline(GetBounds(), !IsHorizontal);
        PipelineGroup lineSubPrimitive = new PipelineGroup(lineSubPipeline);
        // Merging runs before sorting, so entries that were detached into a neighbour's group no
        // longer appear in the walk.
        MergeNeighbours();
        RectangleF lineUnion = RectangleF.Empty;

        EntryList sortedEntries;
        if (IsHorizontal)
        {
            sortedEntries = base.GetSortedEntries(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sortedEntries = base.GetSortedEntries(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }

        foreach (ElementEntry currentPrimitive in sortedEntries)
        {
            // There is no gap check before the first entry, because lineUnion is still empty then.
            // Despite its name, lineUnion holds only the previous entry's bounds, not an
            // accumulated union.
            if (lineUnion != RectangleF.Empty)
            {
                float vSpaceBetweenLines;
                if (IsHorizontal)
                {
                    vSpaceBetweenLines = currentPrimitive.GetElement().GetBounds().Left - lineUnion.Right;
                }
                else
                {
                    vSpaceBetweenLines = currentPrimitive.GetElement().GetBounds().Top - lineUnion.Bottom;
                }

                // Spacers cover positive gaps only. Touching or overlapping elements get none. For
                // example, a previous right edge of 40 and a current left edge of 55 give a
                // 15-wide spacer starting at X 40 that spans the group's full height.
                if (vSpaceBetweenLines > 0f)
                {
                    RectangleF spaceBounds;
                    if (IsHorizontal)
                    {
                        spaceBounds = new RectangleF(lineUnion.Right, GetBounds().Top, vSpaceBetweenLines, GetBounds().Height);
                    }
                    else
                    {
                        spaceBounds = new RectangleF(GetBounds().Left, lineUnion.Bottom, GetBounds().Width, vSpaceBetweenLines);
                    }

                    Pipeline spacePipeline = CreatePipeline(spaceBounds, IsHorizontal);
                    spacePipeline.SetSpacer(true);
                    spacePipeline.SetVisible(false);
                    PipelineGroup spaceGroup = new PipelineGroup(spacePipeline);
                    lineSubPipeline.Add(spacePipeline);
                    lineSubPrimitive.Add(spaceGroup);
                }
            }

            lineUnion = currentPrimitive.GetElement().GetBounds();

            PipelineGroup vsubpipline = currentPrimitive.GetElement() as PipelineGroup;
            if (vsubpipline == null)
            {
                AddEntry(currentPrimitive, lineSubPrimitive, lineSubPipeline);
            }
            else if (lineSubPipeline.GetOrientation() == vsubpipline.GetPipeline().GetOrientation())
            {
                lineSubPrimitive.Add(WrapPipelineGroup(vsubpipline, lineSubPipeline));
            }
            else
            {
                lineSubPrimitive.Add(vsubpipline);
                lineSubPipeline.Add(vsubpipline.GetPipeline());
            }
        }

        lineSubPrimitive.SetLayoutMode(GetLayoutMode());
        return lineSubPrimitive;
    }

    private PipelineGroup WrapPipelineGroup(PipelineGroup group, Pipeline parentPipeline)
    {
        // The wrapper is invisible and is registered in the parent pipeline before the group is
        // nested inside it. This adds one level to both trees.
        Pipeline pipeline = CreatePipeline(group.GetBounds(), IsHorizontal);
        pipeline.SetVisible(false);
        PipelineGroup wrapper = new PipelineGroup(pipeline);
        parentPipeline.Add(pipeline);

        wrapper.Add(group);
        pipeline.Add(group.GetPipeline());

        return wrapper;
    }

    private void MergeNeighbours()
    {
        // Pipeline groups are already built, so they are neither merged nor used as merge targets.
        // Only entries whose element is an ElementGroup absorb neighbours, and each absorbed
        // neighbour is detached from this group.
        foreach (ElementEntry item in this)
        {
            if (item.GetElement() is PipelineGroup)
            {
                continue;
            }

            EntryList neighbours;
            if (IsHorizontal)
            {
                neighbours = FindOverlappingEntries(item, 0.5f, 0f);
            }
            else
            {
                neighbours = FindIntersectingEntries(item, 0f, 0.5f);
            }

            // The candidates are first found by bounds and then narrowed by the
            // orientation-specific neighbour test in SelectNeighbours.
            neighbours.Filter(SelectNeighbours(item, IsHorizontal, neighbours));

            if (neighbours.IsEmpty())
            {
                continue;
            }

            ElementGroup group = item.GetElement() as ElementGroup;
            if (group == null)
            {
                continue;
            }

            foreach (ElementEntry neighbour in neighbours)
            {
                group.Add(neighbour.GetElement());
                neighbour.Detach();
            }
        }
    }

    private static EntryList SelectNeighbours(ElementEntry entry, bool isHorizontal, EntryList candidates)
    {
        EntryList result = new EntryList();

        foreach (ElementEntry candidate in candidates)
        {
            bool isNeighbour;
            if (isHorizontal)
            {
                // The candidate is passed as the first argument and the entry being merged into as
                // the second.
                isNeighbour = ProcessOperator.IsHorizontalNeighbour(candidate.GetElement(), entry.GetElement());
            }
            else
            {
                isNeighbour = ProcessOperator.IsVerticalNeighbour(candidate.GetElement(), entry.GetElement());
            }

            if (isNeighbour)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    private RectangleF StretchToBounds(RectangleF bounds)
    {
        // Keeps the extent along the group's axis and takes the cross-axis position and size from
        // the group. For a horizontal group with bounds (0,0,100,50), the rectangle (10,5,20,8)
        // becomes (10,0,20,50).
        if (IsHorizontal)
        {
            bounds.Height = GetBounds().Height;
            bounds.Location = new PointF(bounds.Location.X, GetBounds().Location.Y);
        }
        else
        {
            bounds.Width = GetBounds().Width;
            bounds.Location = new PointF(GetBounds().Location.X, bounds.Location.Y);
        }
        return bounds;
    }

    private void AddSplitElements(CompositeElement element, ElementGroup target)
    {
        // The split pieces are collected into an ElementList so they can be arranged and
        // normalized as a set before being handed to the target in their new order.
        ArrayList lines = CompositeSplitter.Split(element, false);
        ElementList partList = new ElementList();
        foreach (CompositeElement item in lines)
        {
            partList.Add(item);
        }

        ElementArranger arranger = new ElementArranger(partList);
        partList.ApplyArrangement(arranger.GetArrangement());
        ArrangementHelper.Normalize(partList);

        foreach (ElementEntry item in partList)
        {
            target.Add(item.GetElement());
        }
    }

    private static float GetOverlapWidth(RectangleF first, RectangleF second)
    {
        // The second rectangle is moved onto the first one's vertical band, so only horizontal
        // overlap counts. For example, X ranges 0–50 and 40–70 give 10, and rectangles that don't
        // overlap give 0.
        return RectangleF.Intersect(first,
            new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddEntry(ElementEntry entry, PipelineGroup parentGroup, Pipeline parentPipeline)
    {
        // A composite that overlaps the previous cell by more than 1 unit horizontally has its
        // children moved into that cell. No new cell is created and lastGroup stays unchanged.
        if (lastGroup != null && entry.GetElement() is CompositeElement)
        {
            float overlapWidth = GetOverlapWidth(lastGroup.GetBounds(), entry.GetElement().GetBounds());
            if (overlapWidth > 1f)
            {
                foreach (ElementEntry child in (CompositeElement)entry.GetElement())
                {
                    lastGroup.Add(child.GetElement());
                }
                return;
            }
        }

        // The cell spans the whole group across the axis, so the cells line up even when the
        // elements differ in size.
        RectangleF mainPipelineBounds = StretchToBounds(entry.GetElement().GetBounds());

        Pipeline subPipeline = CreatePipeline(mainPipelineBounds, IsHorizontal);
        subPipeline.SetVisible(false);
        PipelineGroup subPipelineGroup = new PipelineGroup(subPipeline);
        parentPipeline.Add(subPipeline);

        CompositeElement composite = entry.GetElement() as CompositeElement;
        LinearElementGroup nestedGroup = entry.GetElement() as LinearElementGroup;
        if (composite != null)
        {
            AddSplitElements(composite, subPipelineGroup);
        }
        else if (nestedGroup != null)
        {
            // A nested linear group is rebuilt as a horizontal group that keeps its layout mode.
            // Its composite children are split, and its other children are copied as they are.
            LinearElementGroup lineGroup = new LinearElementGroup(true);
            lineGroup.SetLayoutMode(nestedGroup.GetLayoutMode());

            foreach (ElementEntry child in nestedGroup)
            {
                CompositeElement childComposite = child.GetElement() as CompositeElement;
                if (childComposite != null)
                {
                    AddSplitElements(childComposite, lineGroup);
                }
                else
                {
                    lineGroup.Add(child.GetElement());
                }
                subPipelineGroup.Add(lineGroup);
            }
        }
        else
        {
            subPipelineGroup.Add(entry.GetElement());
        }

        parentGroup.Add(subPipelineGroup);
        // lastGroup is an instance field set only here, so the merge check in AddEntry sees the
        // most recent cell created through this path.
        lastGroup = subPipelineGroup;
    }

    private static Pipeline CreatePipeline(RectangleF bounds, bool isHorizontal)
    {
        CornerPoint[] points = new Marker(bounds).GetCorners();

        // Takes the corners from Marker and passes them starting with index 3, followed by 0, 1
        // and 2.
        return new Pipeline(points[3], points[0], points[1], points[2], isHorizontal);
    }

    internal bool IsHorizontal
    {
        get { return isHorizontal; }
    }

    internal override void CopyTo(ElementBase target)
    {
        base.CopyTo(target);
        // After the base copy, the current bounds are transferred explicitly as the bounds
        // property.
        PropertyTransfer.Copy(target, GetBounds(), PropertyTransfer.BoundsProperty);
    }

    internal bool HasCompactElement()
    {
        bool result = false;

        // Only horizontal groups are checked. A vertical or empty group returns false. An element
        // counts as compact when its aspect ratio is below 1.3.
        if (this.IsHorizontal)
        {
            foreach (ElementEntry item in this)
            {
                if (ProcessOperator.GetAspectRatio(item.GetElement()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    internal bool AreAllElementsCompact()
    {
        bool result = false;

        result = true;

        // A horizontal group, even an empty one, is all-compact unless some ratio exceeds 1.3. A
        // ratio of exactly 1.3 passes here, but it doesn't count in HasCompactElement. Vertical
        // groups always return false.
        if (this.IsHorizontal)
        {
            foreach (ElementEntry item in this)
            {
                if (ProcessOperator.GetAspectRatio(item.GetElement()) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
        }
        else
        {
            result = false;
        }

        return result;
    }

    internal ElementList SourceElements
    {
        get { return sourceElements; }
        set { sourceElements = value; }
    }
}
