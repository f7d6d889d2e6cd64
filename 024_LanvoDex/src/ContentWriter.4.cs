/// <summary>
/// Turns a buffer of page elements into grouped content. WriteContent first runs MergeSegments,
/// which walks each line's segments and collects consecutive path or text segments into runs that
/// WrapRun packs into new ElementGroup objects. SplitDistantGroups then breaks apart two-item
/// groups whose internal gap is large compared with the spacing of nearby neighbours, and WrapNodes
/// finally puts every remaining loose element into its own group. buffer.Update is called between
/// these passes, so each step sees the buffer state left by the one before. The other methods write
/// single null, float or item values through NodeWriter and ContentFinisher.
/// </summary>
internal class ContentWriter
{
    internal static void WriteNullValue(ElementBuffer buffer)
    {
        NodeWriter.Write(buffer, NodeFactory2.CreateNull());
    }

    internal static void WriteFloatValue(ElementBuffer buffer)
    {
        // The buffer's number is narrowed to float before writing, so any precision beyond single
        // precision is dropped.
        float value = (float)buffer.GetNumber();
        NodeWriter.Write(buffer, value);
    }

    internal static void WriteItems(ElementBuffer buffer)
    {
        // Items are gathered through an ElementWrapper only when Update reports true, while Finish
        // runs in either case.
        if (buffer.Update())
        {
            ElementWrapper wrapper = new ElementWrapper(buffer);
            buffer.AddRange(wrapper.GetItems());
        }
        ContentFinisher.Finish(buffer);
    }

    internal static void WriteContent(ElementBuffer buffer)
    {
        // Merging runs first so that the groups built from runs already exist when the distance
        // test looks at them, and the Update after it refreshes the buffer once those groups are
        // added.
        MergeSegments(buffer);
        buffer.Update();
        SplitDistantGroups(buffer);
        WrapNodes(buffer);
        buffer.Update();
    }

    private static bool SplitDistantGroups(ElementBuffer buffer)
    {
        // Children of split groups are collected here and added back only after the loop, so the
        // buffer is not extended while it is being enumerated.
        ElementBuffer released = new ElementBuffer();
        foreach (ChildNode node in buffer)
        {
            ElementGroup group = node.GetElement() as ElementGroup;
            bool split = false;
            // Only groups of exactly two items are tested, and their gap is the distance between
            // those two items.
            if (group != null && group.GetCount() == 2)
            {
                float distance = (float)ElementMath.Distance(group.GetItem(0), group.GetItem(1));
                ElementCollection2 left = buffer.FindLeft(node, distance, 0f);
                // A group splits when its own gap is more than twice the spacing of the neighbours
                // found on one side. For example, a gap of 30 with a left spacing of 10 gives a
                // ratio of 3 and splits, while a gap of 15 gives 1.5 and keeps the group. The
                // right side is checked only if the left side did not already decide a split.
                split = !left.IsEmpty() && distance / left.GetSpacing(group) > 2d;
                if (!split)
                {
                    ElementCollection2 right = buffer.FindRight(node, distance, 0f);
                    split = !right.IsEmpty() && distance / right.GetSpacing(group) > 2d;
                }
            }
            if (split)
            {
                foreach (ChildNode child in group)
                {
                    released.Add(child.GetElement());
                }
                // The group node is removed and its children re-enter the buffer as loose
                // elements, which WrapNodes later wraps one by one.
                node.Remove();
            }
        }
        buffer.AddRange(released);
        // The result is true when at least one group was split.
        return !released.IsEmpty();
    }

    private static bool MergeSegments(ElementBuffer buffer)
    {
        bool changed = false;
        ElementBuffer groups = new ElementBuffer();
        // Each buffer item is treated as one line of segments, and index starts at 1, so the point
        // at position 0 never begins or joins a run.
        for (int line = 0; line < buffer.GetCount(); line++)
        {
            SegmentList2 segments = buffer.GetItem(line);
            ElementCollection2 run = new ElementCollection2();
            bool flush = false;
            for (int index = 1; index < segments.CountPoints(); index++)
            {
                if (segments.GetAt(index) is PathElement || segments.GetAt(index) is TextGroup)
                {
                    if (!run.Contains(buffer.GetSegment(line, index)))
                    {
                        // A run that a new segment does not extend is wrapped before it is
                        // cleared.
                        if (!run.IsEmpty())
                        {
                            WrapRun(run, groups, buffer);
                        }
                        run.Clear();
                        flush = false;
                    }
                    if (index != 1)
                    {
                        // The neighbours above are checked only from the second position on;
                        // ExtendRun reports true when the neighbours above or below hold something
                        // the run does not already contain.
                        flush &= ExtendRun(index, line, run, buffer, true);
                    }
                    flush &= ExtendRun(index, line, run, buffer, false);
                    // Reaching the last point of the line forces a flush, so a run does not carry
                    // over into the next line.
                    flush |= index == segments.CountPoints() - 1;
                    if (!run.IsEmpty())
                    {
                        run.Add(buffer.GetSegment(line, index));
                    }
                }
                if (flush && !run.IsEmpty())
                {
                    WrapRun(run, groups, buffer);
                }
            }
        }
        // New groups are added only after all lines are processed, which keeps the line and
        // segment indexes stable during the walk.
        buffer.AddRange(groups);
        return changed;
    }

    private static bool ExtendRun(int index, int line, ElementCollection2 run, ElementBuffer buffer, bool above)
    {
        ElementCollection2 neighbours;
        if (above)
        {
            neighbours = buffer.FindAbove(buffer.GetSegment(line, index), 0f, 1f);
        }
        else
        {
            neighbours = buffer.FindBelow(buffer.GetSegment(line, index), 0f, 1f);
        }
        // The loop walks backwards so that RemoveAt does not shift positions still to be visited,
        // and blank groups are dropped so they do not count as neighbours.
        for (int position = neighbours.GetCount() - 1; position >= 0; position--)
        {
            if (neighbours.GetAt(position).GetElement() is ElementGroup
                && ElementMath.IsBlank(neighbours.GetAt(position).GetElement()))
            {
                neighbours.RemoveAt(position);
            }
        }
        return !run.ContainsAll(neighbours);
    }

    private static void WrapRun(ElementCollection2 run, ElementBuffer groups, ElementBuffer buffer)
    {
        ElementCollection2 connected = buffer.FindConnected(run.GetFirst());
        // When no connected set is found, the run is left untouched and no group is made.
        if (connected == null)
        {
            return;
        }
        connected.AddRange(run);
        bool hasBlankGroup = false;
        foreach (ChildNode node in connected)
        {
            if (node.GetElement() is ElementGroup && ElementMath.IsBlank(node.GetElement()))
            {
                hasBlankGroup = true;
                break;
            }
        }
        // A blank group among the connected nodes or the run itself cancels wrapping and leaves
        // the run's nodes in place.
        if (hasBlankGroup)
        {
            return;
        }
        ElementGroup group = new ElementGroup();
        foreach (ChildNode node in run)
        {
            group.Add(node.GetElement());
            // Each node is removed from the buffer as it moves into the new group, and the caller
            // adds that group back later.
            node.Remove();
        }
        groups.Add(group);
    }

    internal static void WrapNodes(ElementBuffer buffer)
    {
        // Existing groups and container markers are skipped. Every other element is replaced in
        // place by a one-item group, so afterwards each buffer node is one of those two kinds.
        foreach (ChildNode node in buffer)
        {
            if (node.GetElement() is ElementGroup)
            {
                continue;
            }
            if (node.GetElement() is ContainerMarker)
            {
                continue;
            }
            ElementGroup group = new ElementGroup();
            group.Add(node.GetElement());
            node.SetElement(group);
        }
    }

    public ContentWriter()
    {
    }
}
