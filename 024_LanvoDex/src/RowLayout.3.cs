internal partial class RowLayout : ContentBlock
{
    public RowLayout()
    {
    }

    /// <summary>
    /// Runs the base visit first, then passes the visitor this row's bounds together with
    /// LayoutHelper.ambh.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(LayoutVisitor visitor)
    {
        base.kvi(visitor);
        LayoutHelper.ambk(visitor, __n7902699be42c8a8e46fbbb45(), LayoutHelper.ambh);
    }

    /// <summary>
    /// Runs and images are merged into an existing StyledRun child when the overlap test passes and
    /// a child lines up with them. If not, they are appended as new children. Rows and content
    /// blocks are flattened by re-adding each child through this same method. Group elements are
    /// wrapped in a new StyledRun first. Any other node type is rejected with false.
    /// </summary>
    internal override bool Add(ContainerNode node)
    {
        if (node is StyledRun || node is ImageElement)
        {
            // The overlap measure is checked in both argument orders, so either direction reaching
            // MatchThreshold is enough.
            if (GeometryUtil.anrj(node, this) >= MatchThreshold || GeometryUtil.anrj(this, node) >= MatchThreshold)
            {
                bool merged = false;
                foreach (Fragment item in this)
                {
                    System.Drawing.PointF location = item.nkl().__nd4735e3a265e16eee03f5971();
                    if (GeometryUtil.anrc(location.Y, node.__nd4735e3a265e16eee03f5971().Y))
                    {
                        System.Drawing.RectangleF bounds = item.nkl().__n7902699be42c8a8e46fbbb45();
                        // A second alignment check compares the tops of the bounds, with an
                        // explicit tolerance of 1.5.
                        if (GeometryUtil.anrc(bounds.Y, node.__n7902699be42c8a8e46fbbb45().Y, 1.5))
                        {
                            // Only a StyledRun child can absorb the node. An aligned child of
                            // another type leaves the loop searching the remaining children.
                            if (item.nkl() is StyledRun)
                            {
                                ((StyledRun)item.nkl()).Add(node);
                                merged = true;
                                break;
                            }
                        }
                    }
                }
                if (merged)
                {
                    return true;
                }
            }
            // Reached both when no child absorbed the node and when the overlap test failed, so a
            // run or image is always accepted.
            base.Add(node);
            return true;
        }
        RowLayout row = node as RowLayout;
        if (row != null)
        {
            foreach (Fragment item in row)
            {
                // Re-entering Add sends each flattened child through the same merge rules.
                Add(item.nkl());
            }
            return true;
        }
        GroupElement group = node as GroupElement;
        if (group != null)
        {
            StyledRun run = new StyledRun(group);
            Add(run);
            return true;
        }
        ContentBlock block = node as ContentBlock;
        if (block != null)
        {
            foreach (Fragment item in block)
            {
                Add(item.nkl());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Elements are added in list order. Each is cast to ContainerNode, so an element of another
    /// type throws InvalidCastException. False results from Add are ignored.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(System.Collections.ArrayList nodes)
    {
        foreach (ContainerNode item in nodes)
        {
            Add(item);
        }
    }

    internal float AverageSpacing()
    {
        double spacing = 0.0;
        // Requires more than two children. With fewer, the spacing stays 0.
        if (kvz() > 2)
        {
            spacing = MathUtil.agcv(GetYDeltas());
            spacing /= (double)__n535fa30d7e25dd8a49f15367();
        }
        return (float)spacing;
    }

    /// <summary>
    /// Throws only when start is negative or end exceeds the child count. The result holds end -
    /// start - 1 deltas: for example, start 2 and end 5 give Y(3)-Y(2) and Y(4)-Y(3). When end is
    /// at most start + 1, the list is empty.
    /// </summary>
    internal System.Collections.ArrayList GetYDeltasInRange(int start, int end)
    {
        if (start < 0 || end > kvz())
        {
            throw new System.ArgumentException("The start point cannot be greater than the end point." + ToString());
        }
        System.Collections.ArrayList deltas = new System.Collections.ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            double delta = (double)(this.kvi(i + start + 1).GetLocation().Y - this.kvi(i + start).GetLocation().Y);
            deltas.Add(delta);
        }
        return deltas;
    }

    /// <summary>
    /// Each entry is a child's Y minus the previous child's Y. Children at Y 10, 24 and 38 give 14
    /// and 14. Fewer than two children give an empty list.
    /// </summary>
    internal System.Collections.ArrayList GetYDeltas()
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (kvz() > 1)
        {
            double previous = (double)this.kvi(0).GetLocation().Y;
            for (int i = 1; i < kvz(); i++)
            {
                double current = (double)this.kvi(i).GetLocation().Y;
                double item = current - previous;
                result.Add(item);
                previous = current;
            }
        }
        return result;
    }

    /// <summary>
    /// The scan starts at 1 and returns i - 1, so the result indexes the delta ending at the
    /// matching child and can be used directly on GetYDeltas. The Y comparison uses exact float
    /// equality, and the first child can never match.
    /// </summary>
    internal int IndexOfLine(ContainerNode node)
    {
        for (int i = 1; i < kvz(); i++)
        {
            if (this.kvi(i).GetLocation().Y == node.__nd4735e3a265e16eee03f5971().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float RowHeight()
    {
        double height = 0.0;
        if (kvz() > 1)
        {
            System.Collections.ArrayList deltas = GetYDeltas();
            height = MathUtil.agcv(deltas);
            // Doubling, rounding and halving snaps the value to a half step: 13.3 becomes 26.6,
            // then 27, then 13.5.
            height *= 2.0;
            height = System.Math.Round(height);
            height /= 2.0;
        }
        else if (kuw() != null)
        {
            // A single-child row takes its height from its parent's delta at its own position. If
            // no delta matches, it falls back to the parent's own RowHeight.
            RowLayout parent = kuw() as RowLayout;
            if (parent != null)
            {
                System.Collections.ArrayList parentDeltas = parent.GetYDeltas();
                int index = parent.IndexOfLine((ContainerNode)this);
                if (index > -1)
                {
                    height = (double)parentDeltas[index];
                }
                else
                {
                    height = parent.RowHeight();
                }
                // A parent value below 6 is replaced by this row's own bounds height when that
                // height is more than 1 larger.
                if (height < 6.0 && (double)__n7902699be42c8a8e46fbbb45().Height - height > 1.0)
                {
                    height = __n7902699be42c8a8e46fbbb45().Height;
                }
            }
        }
        if (height == 0.0)
        {
            if (kvz() == 1)
            {
                // Uses the tallest sub-element height plus 0.5, while images only raise the height
                // to 1.
                for (int i = 0; i < this.kvi(0).TotalCount(); i++)
                {
                    if (this.kvi(0).__n5feceb66ffc86f38d952786c(i) is ImageElement)
                    {
                        height = System.Math.Max(height, 1.0);
                    }
                    else
                    {
                        height = System.Math.Max(height, this.kvi(0).__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Height + 0.5);
                    }
                }
            }
            if (height == 0.0)
            {
                // Default used when no child produced a height.
                height = 12.0;
            }
        }
        if (height < 0.0)
        {
            return 0f;
        }
        // The cast to int truncates, so half steps are dropped: 13.5 returns 13.
        return (int)height;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        return GetHorizontalAlignment();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetHorizontalAlignment()
    {
        // The result is Left regardless of content.
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Any image in any child makes the method return false with empty lists. Otherwise every child
    /// contributes a left offset. Right offsets and indents skip the last child unless it is the
    /// only one. The method returns true whenever at least one child exists.
    /// </summary>
    private bool TryGetLineOffsets(out System.Collections.ArrayList leftOffsets, out System.Collections.ArrayList indents, out System.Collections.ArrayList rightOffsets)
    {
        bool result = true;
        leftOffsets = new System.Collections.ArrayList();
        indents = new System.Collections.ArrayList();
        rightOffsets = new System.Collections.ArrayList();
        for (int i = 0; i < kvz(); i++)
        {
            for (int j = 0; j < this.kvi(i).TotalCount(); j++)
            {
                if (this.kvi(i).__n5feceb66ffc86f38d952786c(j) is ImageElement)
                {
                    result = false;
                    // This break leaves only the inner loop, but result stays false, so the method
                    // still exits after the scan.
                    break;
                }
            }
        }
        if (!result)
        {
            return result;
        }
        result = false;
        for (int k = 0; k < kvz(); k++)
        {
            leftOffsets.Add(System.Math.Abs((double)this.kvi(k).__n7902699be42c8a8e46fbbb45().Left - __n7902699be42c8a8e46fbbb45().Left));
            if (k != kvz() - 1 || kvz() == 1)
            {
                rightOffsets.Add(System.Math.Abs((double)this.kvi(k).__n7902699be42c8a8e46fbbb45().Right - __n7902699be42c8a8e46fbbb45().Right));
                indents.Add(System.Math.Abs((double)this.kvi(k).kuv().X - kuv().X));
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// An empty row has no first height and yields 0.
    /// </summary>
    internal float FirstHeight()
    {
        if (kvz() == 0)
        {
            return 0f;
        }
        return this.kvi(0).ComputeMaxHeight();
    }

    static RowLayout()
    {
        // MatchThreshold is the overlap bound that Add compares against.
        MatchThreshold = 0.75f;
        LineTolerance = 1.5f;
    }
}
