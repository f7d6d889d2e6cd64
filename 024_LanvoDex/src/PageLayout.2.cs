/// <summary>
/// Reorganises the items of a ParagraphLayout in repeated passes until a pass reports no change.
/// Each pass groups chains of continuation items into StyledTextGroup objects, merges aligned
/// fixed-direction and, when allowed, wrapped-direction neighbours, and then attaches items to
/// adjacent groups as primary or secondary content. Items absorbed into another element's result
/// leave a blank item in their old slot through AddBlankItem. The shared Context supplies
/// tolerance, alignment and merge rules, and RunWithScale sets its scale for a single stabilisation
/// run.
/// </summary>
internal class PageLayout
{
    internal static void RunUntilStable(ParagraphLayout layout)
    {
        bool changed;
        // A do-while runs at least one full pass even when nothing changes. The loop repeats while
        // any of the three steps returns true, so it ends only when a whole pass leaves the layout
        // unchanged.
        do
        {
            changed = false;
            layout.IsFlowable();
            changed |= GroupRuns(layout);
            changed |= MergeAlongWidth(layout);
            changed |= AttachToNeighbours(layout);
            // The children are rearranged after every pass, so the next pass queries neighbours
            // against the updated layout.
            layout.ArrangeChildren();
        }
        while (changed);
    }

    internal static void RunWithScale(ParagraphLayout layout, float scale)
    {
        // The scale is shared Context state. The previous value is saved here and set back after
        // the run.
        float previous = Context.GetScale();
        Context.SetScale(scale);
        RunUntilStable(layout);
        Context.SetScale(previous);
    }

    /// <summary>
    /// Walks the layout with a cursor and collects the elements that Context.IsContinuation links
    /// one after another, starting from a start element. The start element's item is replaced with
    /// a StyledTextGroup of the start plus its run. For example, with A, B, C, D where B continues
    /// A, C continues B and D does not continue C, A becomes the group [A, B, C] and D becomes the
    /// next start.
    /// </summary>
    private static bool GroupRuns(ParagraphLayout layout)
    {
        bool changed = false;
        ILayerItem cursor = layout.AsCursor();
        while (cursor.IsVisible())
        {
            bool grouped = false;
            if (cursor.HasNext())
            {
                ElementList3 run = new ElementList3();
                ElementWrapper start = cursor.Parent();
                // When RequireLetterStart is set and the first item fails StartsWithLetter, the
                // group starts at the following element instead.
                if (Context.RequireLetterStart && !StartsWithLetter(start.GetCurrent()))
                {
                    if (!cursor.HasNext())
                    {
                        continue;
                    }

                    start = cursor.Parent();
                }

                ElementWrapper previous = start;
                while (cursor.HasNext())
                {
                    ElementWrapper next = cursor.Parent();
                    if (Context.IsContinuation(previous.GetCurrent(), next.GetCurrent()))
                    {
                        run.Add(next);
                        previous = next;
                        continue;
                    }

                    // A break in the chain closes the open run. InsertFirst places the start at
                    // the head, so the group's order is the start followed by its continuations.
                    if (!run.IsEmpty())
                    {
                        grouped = true;
                        run.InsertFirst(start);
                        StyledTextGroup group = new StyledTextGroup(run);
                        start.SetCurrent((LayoutItem)group);
                        // The list is cleared so that the next start begins with an empty run.
                        run.Reset();
                    }

                    start = next;
                    previous = start;
                }

                // A run still open when the cursor is exhausted is closed the same way, so the
                // last chain also becomes a group.
                if (!run.IsEmpty())
                {
                    grouped = true;
                    run.InsertFirst(start);
                    StyledTextGroup group = new StyledTextGroup(run);
                    start.SetCurrent((LayoutItem)group);
                    run.Reset();
                }
            }

            changed |= grouped;
        }

        layout.ArrangeChildren();
        return changed;
    }

    /// <summary>
    /// Accepts text whose first or second character is a letter. For example, "x" and "(a" give
    /// true, while "12", "-" and "" give false.
    /// </summary>
    private static bool StartsWithLetter(LayoutItem item)
    {
        if (item.Text().Length > 0 && char.IsLetter(item.Text()[0]))
        {
            return true;
        }

        // This guard keeps the [1] index in range. Empty text has already failed the first test
        // and ends here.
        if (item.Text().Length <= 1)
        {
            return false;
        }

        return char.IsLetter(item.Text()[1]);
    }

    /// <summary>
    /// Checks each element against nearby StyledTextGroups within a tolerance of 1 on both axes.
    /// Pass 0 uses fixed-direction neighbours and attaches as secondary content; pass 1 uses
    /// wrapped-direction neighbours and attaches as primary content. The first group that TryAttach
    /// accepts ends that pass's scan.
    /// </summary>
    private static bool AttachToNeighbours(ParagraphLayout layout)
    {
        bool changed = false;
        foreach (ElementWrapper element in layout)
        {
            bool attached = false;
            LayoutItem item = element.GetCurrent();
            float tolerance = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementList3 neighbours = pass == 0
                    ? layout.LayoutElementFixed(element, tolerance, tolerance)
                    : layout.LayoutElementWrapped(element, tolerance, tolerance);
                foreach (ElementWrapper neighbour in neighbours)
                {
                    StyledTextGroup group = neighbour.GetCurrent() as StyledTextGroup;
                    if (group == null)
                    {
                        continue;
                    }

                    // If the element is itself a group, it is not attached in the wrapped pass
                    // when it already has secondary content. It is also not attached in the fixed
                    // pass when it already has primary content.
                    StyledTextGroup own = item as StyledTextGroup;
                    if (own != null)
                    {
                        if (own.get_HasSecondary() && pass == 1)
                        {
                            continue;
                        }

                        if (own.get_HasPrimary() && pass == 0)
                        {
                            continue;
                        }
                    }

                    if (!TryAttach(item, group, pass == 1, layout))
                    {
                        continue;
                    }

                    attached = true;
                    neighbour.SetCurrent((LayoutItem)group);
                    // The item now lives inside the neighbour's group, so the element's slot is
                    // blanked and the item is not laid out twice.
                    element.AddBlankItem();
                    break;
                }
            }

            changed |= attached;
        }

        return changed;
    }

    /// <summary>
    /// Requires Context.IsAdjacent first. It then scans the group's leaves in index order and
    /// appends the item at the first leaf that is both aligned with it and mergeable. It returns
    /// false when no leaf qualifies.
    /// </summary>
    private static bool TryAttach(LayoutItem item, StyledTextGroup group, bool asPrimary, ParagraphLayout layout)
    {
        if (!Context.IsAdjacent(item, group))
        {
            return false;
        }

        for (int index = 0; index < group.LeafCount(); index++)
        {
            TextRunEnumerator run = (TextRunEnumerator)((ShapeGroup)group).GetChild(index);
            if (!Context.AreAligned(run, item))
            {
                continue;
            }

            if (!Context.CanMerge((LayoutItem)run, item, layout))
            {
                continue;
            }

            if (asPrimary)
            {
                group.AppendToPrimary(item);
            }
            else
            {
                group.AppendToSecondary(item);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates an element wrapper for every leaf of every group, with the groups ordered by bounds
    /// width.
    /// </summary>
    private static System.Collections.ArrayList CollectByGroupWidth(ParagraphLayout layout)
    {
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        float[] widths = new float[layout.GroupCount()];
        for (int index = 0; index < layout.GroupCount(); index++)
        {
            System.Drawing.RectangleF bounds = layout.GetGroup(index).get_Bounds();
            widths[index] = bounds.Width;
        }

        int[] order = Utilities.SortIndices(widths);
        for (int rank = 0; rank < layout.GroupCount(); rank++)
        {
            // The order array is read from its last entry backwards. If SortIndices returns
            // indices by ascending width, widths 10, 30, 20 visit groups 1, 2 and then 0, so the
            // widest group comes first.
            int group = order[layout.GroupCount() - 1 - rank];
            for (int leaf = 0; leaf < layout.GetGroup(group).LeafCount(); leaf++)
            {
                elements.Add(layout.CreateElementAt(group, leaf));
            }
        }

        return elements;
    }

    /// <summary>
    /// For each element, merges the fixed-direction neighbours within Context.Tolerance that are
    /// aligned and mergeable, and optionally the wrapped-direction ones too. The merged result
    /// replaces the element's item, and the neighbour's slot is blanked.
    /// </summary>
    private static bool MergeAlongWidth(ParagraphLayout layout)
    {
        bool changed = false;
        foreach (ElementWrapper element in CollectByGroupWidth(layout))
        {
            bool merged = false;
            foreach (ElementWrapper neighbour in layout.LayoutElementFixed(element, Context.Tolerance, Context.Tolerance))
            {
                if (!Context.AreAligned(element.GetCurrent(), neighbour.GetCurrent()))
                {
                    continue;
                }

                if (!Context.CanMerge(element.GetCurrent(), neighbour.GetCurrent(), layout))
                {
                    continue;
                }

                StyledTextGroup group = neighbour.GetCurrent() as StyledTextGroup;
                // A neighbour group that already has primary content is skipped in the fixed
                // direction. The wrapped direction below skips groups that have secondary content
                // instead.
                if (group != null && group.get_HasPrimary())
                {
                    continue;
                }

                // Example: an element row 40 wide against a neighbour row 60 wide counts as
                // narrower. The neighbour's item becomes the target, the element's item is added
                // as secondary, and the result is stored in the element's slot.
                if (IsNarrower(element, neighbour))
                {
                    element.SetCurrent(Merge(neighbour.GetCurrent(), element.GetCurrent(), false));
                }
                else
                {
                    element.SetCurrent(Merge(element.GetCurrent(), neighbour.GetCurrent(), true));
                }

                neighbour.AddBlankItem();
            }

            // Wrapped neighbours are considered only when the layout allows wrapping, and the
            // roles are reversed: a narrower element is added as primary.
            if (layout.AllowsWrapping())
            {
                foreach (ElementWrapper neighbour in layout.LayoutElementWrapped(element, Context.Tolerance, Context.Tolerance))
                {
                    if (!Context.AreAligned(element.GetCurrent(), neighbour.GetCurrent()))
                    {
                        continue;
                    }

                    if (!Context.CanMerge(element.GetCurrent(), neighbour.GetCurrent(), layout))
                    {
                        continue;
                    }

                    StyledTextGroup group = neighbour.GetCurrent() as StyledTextGroup;
                    if (group != null && group.get_HasSecondary())
                    {
                        continue;
                    }

                    if (IsNarrower(element, neighbour))
                    {
                        element.SetCurrent(Merge(neighbour.GetCurrent(), element.GetCurrent(), true));
                    }
                    else
                    {
                        element.SetCurrent(Merge(element.GetCurrent(), neighbour.GetCurrent(), false));
                    }

                    neighbour.AddBlankItem();
                }
            }

            changed |= merged;
        }

        return changed;
    }

    /// <summary>
    /// Compares row view widths with a strict less-than. With equal widths this returns false, so
    /// the element's own item stays the target.
    /// </summary>
    private static bool IsNarrower(ElementWrapper element, ElementWrapper other)
    {
        System.Drawing.RectangleF bounds = element.GetRowView().get_Bounds();
        return bounds.Width < other.GetRowView().get_Bounds().Width;
    }

    /// <summary>
    /// A target that is already a group is extended in place and returned as the same object. A
    /// plain TextRunEnumerator is wrapped in a new group before the addition. Any other item type
    /// throws InvalidOperationException.
    /// </summary>
    private static LayoutItem Merge(LayoutItem target, LayoutItem addition, bool asPrimary)
    {
        StyledTextGroup group = target as StyledTextGroup;
        if (group != null)
        {
            if (asPrimary)
            {
                group.AppendToPrimary(addition);
            }
            else
            {
                group.AppendToSecondary(addition);
            }

            return target;
        }

        TextRunEnumerator run = target as TextRunEnumerator;
        if (run == null)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("æÂÀÙÌ×ÞÅèÒÓÐÂÏÕÌÖÁÜÍÌÇÐËÊÙÕØÅÊÍÚ×ÓÜÕÆØÝÔÎÌÓ×ñÀÇßÓÄÐÕÔÃØ×ÐÕÍÔÁ×Òêäååëåééófóîè÷ìàõâîìíîðå÷üñïà", 19));
        }

        StyledTextGroup created = new StyledTextGroup(run);
        if (asPrimary)
        {
            created.AppendToPrimary(addition);
        }
        else
        {
            created.AppendToSecondary(addition);
        }

        return created;
    }
}
