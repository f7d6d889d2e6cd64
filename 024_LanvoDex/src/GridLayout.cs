/*
 * GridLayout is an ElementSink that collects layout nodes and measures the vertical spacing of its
 * slots. TryVisit merges a TextBlock2 or ContentCell into an existing TextBlock2 slot when the two
 * line up vertically, and otherwise adds it through the base class. Nested grids, other sinks and
 * plain TextBlocks are broken down and fed back through TryVisit. The gap methods take Y
 * differences between consecutive ᜀ(i).ᜂ() points, and AverageSpacing and PreferredHeight are
 * built from those gaps.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class GridLayout : ElementSink
{
    /// <summary>
    /// The base arrangement runs first, so the auk.ᜀ call works on the state the base step leaves.
    /// </summary>
    internal override void Arrange(sprỌ A_0)
    {
        base.Arrange(A_0);
        auk.ᜀ(A_0, ᜇ(), auk.ᜃ);
    }

    /// <summary>
    /// Returns false only for a node of none of the handled kinds. Results of the nested TryVisit
    /// calls are ignored, so a flattened container still reports true.
    /// </summary>
    internal override bool TryVisit(LayoutNode A_0)
    {
        bool result = true;
        if (A_0 is TextBlock2 || A_0 is ContentCell)
        {
            // A merge is tried only when the sprឺ.ᜑ value in either direction reaches
            // LowerThreshold (0.75). Otherwise the node is added directly.
            if (sprឺ.ᜑ(A_0, this) >= LowerThreshold || sprឺ.ᜑ(this, A_0) >= LowerThreshold)
            {
                bool flag = false;
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        LayoutSlot current = (LayoutSlot)enumerator.Current;
                        PointF location = current.ᜇ().ᜂ();
                        // Slots whose ᜂ() Y fails the sprឺ.ᜀ check against the node's Y are
                        // skipped.
                        if (!sprឺ.ᜀ(location.Y, A_0.ᜂ().Y))
                        {
                            continue;
                        }
                        RectangleF o = current.ᜇ().ᜇ();
                        // The first TextBlock2 slot whose rectangle Y passes the three-argument
                        // check with 1.5 takes the node, and the search stops there.
                        if (sprឺ.ᜀ(o.Y, A_0.ᜇ().Y, 1.5) && current.ᜇ() is TextBlock2)
                        {
                            ((ElementSink)(TextBlock2)current.ᜇ()).TryVisit(A_0);
                            flag = true;
                            break;
                        }
                    }
                }
                finally
                {
                    (enumerator as IDisposable)?.Dispose();
                }
                // No slot took the node, so it is added as a new entry.
                if (!flag)
                {
                    base.TryVisit(A_0);
                }
            }
            else
            {
                base.TryVisit(A_0);
            }
        }
        else if (A_0 is GridLayout grid)
        {
            // The nested grid itself is never added. Each of its slot items is visited one by one,
            // so its content is merged into this grid.
            IEnumerator enumerator = grid.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    LayoutSlot current = (LayoutSlot)enumerator.Current;
                    TryVisit(current.ᜇ());
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }
        else if (A_0 is TextBlock newLine)
        {
            // The TextBlock is wrapped and revisited so that it takes the TextBlock2 merge path.
            TextBlock2 value = new TextBlock2(newLine);
            TryVisit(value);
        }
        else if (A_0 is ElementSink sink)
        {
            // Grids are caught by the branch above, so only other sinks reach this point. Their
            // items are flattened in the same way.
            IEnumerator enumerator = sink.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    LayoutSlot current = (LayoutSlot)enumerator.Current;
                    TryVisit(current.ᜇ());
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Each list entry must be a LayoutNode, otherwise the cast throws. The entries are visited in
    /// list order.
    /// </summary>
    internal override void VisitAll(ArrayList A_0)
    {
        IEnumerator enumerator = A_0.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutNode current = (LayoutNode)enumerator.Current;
                TryVisit(current);
            }
        }
        finally
        {
            (enumerator as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// Gives 0 when gof() is 2 or less. Otherwise SeriesMath.ᜀ is applied to the line gaps and the
    /// result is divided by ᜎ().
    /// </summary>
    internal float AverageSpacing()
    {
        double num = 0.0;
        if (gof() <= 2)
        {
            return 0f;
        }
        num = SeriesMath.ᜀ(ComputeLineGaps());
        return (float)(num / ᜎ());
    }

    /// <summary>
    /// Returns A_1 - A_0 - 1 gaps between consecutive Y values. For example, A_0=2 and A_1=5 give
    /// Y3-Y2 and Y4-Y3. If A_1 is at most A_0+1, the list is empty.
    /// </summary>
    internal ArrayList ComputeGaps(int A_0, int A_1)
    {
        if (A_0 < 0 || A_1 > gof())
        {
            throw new ArgumentException(string.Concat(PdfNamedAction.b("䒒⌔䜖㖘ᔚ", 2), ToString()));
        }
        ArrayList arrayList = new ArrayList();
        int num = A_1 - A_0 - 1;
        for (int i = 0; i < num; i++)
        {
            PointF pointF = ᜀ(i + A_0 + 1).ᜂ();
            PointF pointF2 = ᜀ(i + A_0).ᜂ();
            double value = pointF.Y - pointF2.Y;
            arrayList.Add(value);
        }
        return arrayList;
    }

    /// <summary>
    /// Each entry is a boxed double: the next Y minus the previous Y. For example, Y values 10, 22
    /// and 34 give [12, 12].
    /// </summary>
    internal ArrayList ComputeLineGaps()
    {
        double num = 0.0;
        ArrayList arrayList = new ArrayList();
        if (gof() <= 1)
        {
            return arrayList;
        }
        num = ᜀ(0).ᜂ().Y;
        for (int i = 1; i < gof(); i++)
        {
            PointF pointF = ᜀ(i).ᜂ();
            double num3 = pointF.Y;
            double value = num3 - num;
            arrayList.Add(value);
            num = num3;
        }
        return arrayList;
    }

    /// <summary>
    /// The scan starts at index 1 and returns num-1. That is the index in ComputeLineGaps of the
    /// gap ending at the matching Y, so a match at index 0 is never found.
    /// </summary>
    internal int FindIndexByY(LayoutNode A_0)
    {
        int num = 1;
        while (num < gof())
        {
            PointF pointF = ᜀ(num).ᜂ();
            if (pointF.Y == A_0.ᜂ().Y)
            {
                return num - 1;
            }
            num++;
        }
        return -1;
    }

    internal float PreferredHeight()
    {
        double val = 0.0;
        if (gof() > 1)
        {
            ArrayList arrayList = ComputeLineGaps();
            val = SeriesMath.ᜀ(arrayList);
            // Doubling, rounding and halving snap the value to a 0.5 step. For example, 13.3
            // becomes 26.6, then 27, then 13.5.
            val *= 2.0;
            val = Math.Round(val);
            val /= 2.0;
        }
        else if (ᜧ() is GridLayout parent)
        {
            ArrayList arrayList2 = parent.ComputeLineGaps();
            int num3 = parent.FindIndexByY(this);
            if (num3 > -1)
            {
                val = (double)arrayList2[num3];
            }
            else
            {
                val = parent.PreferredHeight();
            }
            // Below 6, the grid's own rectangle height is used if it is more than 1 larger.
            if (val < 6.0)
            {
                RectangleF val3 = ᜇ();
                if (val3.Height - val > 1.0)
                {
                    val = ᜇ().Height;
                }
            }
        }
        // With a single slot, the fallback is the largest item height plus 0.5, where a
        // ContentCell counts as 1. The default is 12.
        if (val == 0.0)
        {
            if (gof() == 1)
            {
                for (int k = 0; k < ᜀ(0).ᜍ(); k++)
                {
                    if (ᜀ(0).ᜀ(k) is ContentCell)
                    {
                        val = Math.Max(val, 1.0);
                        continue;
                    }
                    double num5 = val;
                    RectangleF val2 = ᜀ(0).ᜀ(k).ᜇ();
                    val = Math.Max(num5, val2.Height + 0.5);
                }
            }
            if (val == 0.0)
            {
                val = 12.0;
            }
        }
        if (val < 0.0)
        {
            return 0f;
        }
        // The cast truncates, so 13.5 returns 13.
        return (int)val;
    }

    /// <summary>
    /// Always Left.
    /// </summary>
    internal HorizontalAlignmentEnum HorizontalAlignment()
    {
        return GetDefaultAlignment();
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// LowerThreshold sets the sprឺ.ᜑ level at which TryVisit tries a merge.
    /// </summary>
    static GridLayout()
    {
        LowerThreshold = 0.75f;
        UpperThreshold = 1.5f;
    }
}
