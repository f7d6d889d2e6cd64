/*
 * Collects layout nodes into a group and measures the vertical spacing between its entries.
 * ContainsNode is the entry point; ProcessNodes feeds it a list. It flattens nested groups and
 * containers, wraps sprṡ nodes in a TextBlock, and sends TextBlock and sprắ nodes either into a
 * matching TextBlock entry or to the base class. ComputeVerticalGaps feeds the Spacing and
 * ContentHeight properties. ContentHeight falls back to the parent group's gaps, matched through
 * IndexOfMatchingRow, when this group has too few entries.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutGroup : sprᭃ
{
    /// <summary>
    /// Minimum value FloatMath.ᜑ must reach, in either argument order, before a node may be merged
    /// into an existing TextBlock entry.
    /// </summary>
    private static float OverlapThreshold = 0.75f;
    private static float RowTolerance = 1.5f;

    internal override void Paint(sprᰮ canvas)
    {
        base.Paint(canvas);
        ElementRenderer.ᜀ(canvas, ᜆ(), ElementRenderer.ᜃ);
    }

    internal override bool ContainsNode(sprὸ node)
    {
        // Nodes on this path are always accepted. They go into the first TextBlock entry that
        // passes both Y checks, and otherwise to base.ContainsNode.
        if (node is TextBlock || node is sprắ)
        {
            bool merged = false;
            if (FloatMath.ᜑ(node, this) >= OverlapThreshold || FloatMath.ᜑ(this, node) >= OverlapThreshold)
            {
                foreach (ElementPosition position in this)
                {
                    PointF origin = position.ᜇ().ᜂ();
                    if (!FloatMath.ᜀ(origin.Y, node.ᜂ().Y))
                    {
                        continue;
                    }

                    RectangleF bounds = position.ᜇ().ᜆ();
                    // Unlike the origin check above, this comparison is given an extra argument of
                    // 1.5.
                    if (!FloatMath.ᜀ(bounds.Y, node.ᜆ().Y, 1.5))
                    {
                        continue;
                    }

                    if (!(position.ᜇ() is TextBlock))
                    {
                        continue;
                    }

                    ((sprᭃ)(TextBlock)position.ᜇ()).ContainsNode(node);
                    merged = true;
                    break;
                }
            }

            if (!merged)
            {
                base.ContainsNode(node);
            }
            return true;
        }

        // A nested group is flattened: each of its entries is re-added one by one, so it may merge
        // into TextBlocks here.
        LayoutGroup group = node as LayoutGroup;
        if (group != null)
        {
            foreach (ElementPosition position in group)
            {
                ContainsNode(position.ᜇ());
            }
            return true;
        }

        sprṡ text = node as sprṡ;
        if (text != null)
        {
            // Wrapping the node sends the recursive call down the TextBlock branch, which ends the
            // recursion.
            TextBlock block = new TextBlock(text);
            ContainsNode(block);
            return true;
        }

        sprᭃ container = node as sprᭃ;
        if (container == null)
        {
            // Any node that is neither a recognised leaf nor a container is refused.
            return false;
        }

        foreach (ElementPosition position in container)
        {
            ContainsNode(position.ᜇ());
        }
        return true;
    }

    internal override void ProcessNodes(ArrayList nodes)
    {
        // Nodes are added in list order, so earlier nodes can become the TextBlocks that later
        // nodes merge into.
        foreach (sprὸ node in nodes)
        {
            ContainsNode(node);
        }
    }

    internal float Spacing
    {
        get
        {
            double spacing;
            // With two or fewer entries there is at most one gap, and the spacing is reported as
            // zero.
            if (dps() <= 2)
            {
                spacing = 0d;
            }
            else
            {
                spacing = Geometry.ᜀ(ComputeVerticalGaps());
                spacing /= ᜍ();
            }
            return (float)spacing;
        }
    }

    internal ArrayList ComputeDifferences(int start, int end)
    {
        if (start < 0 || end > dps())
        {
            throw new ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 9), ToString()));
        }

        ArrayList differences = new ArrayList();
        // Yields the gaps between consecutive positions from index start up to end - 1. For
        // example, start = 2 and end = 5 gives two values, (3 minus 2) and (4 minus 3). When end
        // <= start + 1, the list is empty.
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = ᜀ(i + start + 1).ᜂ();
            PointF current = ᜀ(i + start).ᜂ();
            double difference = next.Y - current.Y;
            differences.Add(difference);
        }
        return differences;
    }

    internal ArrayList ComputeVerticalGaps()
    {
        ArrayList gaps = new ArrayList();
        // A group with zero or one entry has no neighbouring pair, so the list stays empty.
        if (dps() <= 1)
        {
            return gaps;
        }

        double previous = ᜀ(0).ᜂ().Y;
        // For n entries this produces n - 1 Y differences. Gap k lies between entry k and entry k
        // + 1.
        for (int i = 1; i < dps(); i++)
        {
            double current = ᜀ(i).ᜂ().Y;
            gaps.Add(current - previous);
            previous = current;
        }
        return gaps;
    }

    internal int IndexOfMatchingRow(sprὸ node)
    {
        // Starting at 1 and returning i - 1 gives the index of the gap that ends at the matching
        // entry, ready for indexing ComputeVerticalGaps. Y values must match exactly, and entry 0
        // is never matched.
        for (int i = 1; i < dps(); i++)
        {
            PointF origin = ᜀ(i).ᜂ();
            if (origin.Y == node.ᜂ().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float ContentHeight
    {
        get
        {
            double height = 0d;
            if (dps() > 1)
            {
                ArrayList gaps = ComputeVerticalGaps();
                height = Geometry.ᜀ(gaps);
                // Rounds to the nearest half: 13.3 becomes 26.6, then 27, then 13.5. Math.Round
                // rounds midpoints to even, so 13.25 gives 13.0. The final int cast then truncates
                // 13.5 to 13.
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (ᜦ() != null)
            {
                LayoutGroup parent = ᜦ() as LayoutGroup;
                if (parent != null)
                {
                    ArrayList parentGaps = parent.ComputeVerticalGaps();
                    int index = parent.IndexOfMatchingRow(this);
                    if (index <= -1)
                    {
                        height = parent.ContentHeight;
                    }
                    else
                    {
                        height = (double)parentGaps[index];
                    }

                    // A parent gap under 6 that is more than 1 below this group's own ᜆ() height
                    // is replaced by that height.
                    if (height < 6d && ᜆ().Height - height > 1d)
                    {
                        height = ᜆ().Height;
                    }
                }
            }

            if (height == 0d)
            {
                // Last resort for a lone entry: take the tallest item height plus 0.5, counting
                // sprắ items as 1. If nothing is found, use 12.
                if (dps() == 1)
                {
                    for (int i = 0; i < ᜀ(0).ᜌ(); i++)
                    {
                        sprắ item = ᜀ(0).ᜀ(i) as sprắ;
                        if (item == null)
                        {
                            height = Math.Max(height, ᜀ(0).ᜀ(i).ᜆ().Height + 0.5);
                        }
                        else
                        {
                            height = Math.Max(height, 1d);
                        }
                    }
                }

                if (height == 0d)
                {
                    height = 12d;
                }
            }

            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetDefaultAlignment();
        }
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    private bool TryGetEdgeOffsets(out ArrayList leftOffsets, out ArrayList originOffsets, out ArrayList rightOffsets)
    {
        // Returns false when any item in any entry is a sprắ. The break only leaves the inner
        // loop, so later entries are still scanned.
        bool result = true;
        leftOffsets = new ArrayList();
        originOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        for (int row = 0; row < dps(); row++)
        {
            for (int i = 0; i < ᜀ(row).ᜌ(); i++)
            {
                if (ᜀ(row).ᜀ(i) is sprắ)
                {
                    result = false;
                    break;
                }
            }
        }

        if (!result)
        {
            return result;
        }

        result = false;
        for (int row = 0; row < dps(); row++)
        {
            double left = ᜀ(row).ᜆ().Left;
            leftOffsets.Add(Math.Abs(left - ᜆ().Left));

            // Every entry adds a left offset. Right and origin offsets skip the last entry, unless
            // it is the only one, so an empty group returns false.
            if (row != dps() - 1 || dps() == 1)
            {
                double right = ᜀ(row).ᜆ().Right;
                rightOffsets.Add(Math.Abs(right - ᜆ().Right));
                double x = ᜀ(row).ᜧ().X;
                originOffsets.Add(Math.Abs(x - ᜧ().X));
                result = true;
            }
        }
        return result;
    }
}
