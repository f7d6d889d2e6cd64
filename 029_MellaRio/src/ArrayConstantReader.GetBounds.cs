/*
 * Computes a numeric minimum and maximum for lists of chart series against a LogarithmicAxis, then
 * reports whether every series passes a validity check. GetBounds scans each series' samples and
 * widens the result by its visible drawing items. ComputeRange merges two lists through
 * ComputeSpan instead. In both, the axis can replace either end with its own margin value. The
 * remaining helpers pick or copy axes and test whether two series lists start with the same header
 * family.
 */
using System.Collections;

internal partial struct ArrayConstantReader
{
    private static bool GetBounds(IList A_0, out double A_1, out double A_2, LogarithmicAxis A_3)
    {
        // Sentinels: if no series is processed and the axis overrides neither end, the method
        // returns int.MaxValue for the minimum and int.MinValue for the maximum, an inverted
        // range.
        A_1 = 2147483647.0;
        A_2 = -2147483648.0;
        // When every item is supported, series that fail HasOnlyKnownKinds are still measured;
        // otherwise those series are skipped.
        bool flag = AllItemsSupported(A_0);
        for (int i = 0; i < A_0.Count; i++)
        {
            ChartSeries2 re1 = (ChartSeries2)A_0[i];
            SampleCollection2 res = re1.Points();
            if (!HasOnlyKnownKinds(re1) && !flag)
            {
                continue;
            }

            double num8 = 2147483647.0;
            double num9 = -2147483648.0;
            // flag2 stays true until the first qualifying sample seeds num8 and num9. Null
            // samples, expanded samples and the three skipped connector kinds never seed or move
            // them.
            bool flag2 = true;
            for (int j = 0; j < res.Count; j++)
            {
                if (res.GetSample(j) == null)
                {
                    continue;
                }

                if (res.GetSample(j).GetIsExpanded())
                {
                    continue;
                }

                if (res.GetSample(j).GetPrimaryStyle() == ConnectorKind.intervenevalue)
                {
                    continue;
                }

                if (res.GetSample(j).GetPrimaryStyle() == ConnectorKind.frozenvalue)
                {
                    continue;
                }

                if (res.GetSample(j).GetPrimaryStyle() == ConnectorKind.dropoutvalue)
                {
                    continue;
                }

                double num32 = res.GetSample(j).GetWidthValue();
                if (flag2)
                {
                    num8 = num32;
                    num9 = num32;
                    flag2 = false;
                }

                if (num32 < num8)
                {
                    num8 = num32;
                }

                if (num32 > num9)
                {
                    num9 = num32;
                }
            }

            // A series with no qualifying samples still contributes 0..0 before widening, so the
            // overall range is pulled to include zero.
            if (flag2)
            {
                num8 = 0.0;
                num9 = 0.0;
            }

            // Only items whose style has a visible line count. The largest Angle widens the
            // minimum downward and the largest Width widens the maximum upward.
            double num17 = 0.0;
            double num16 = 0.0;
            for (int k = 0; k < re1.ValueItems().Count; k++)
            {
                DrawingItem drawingItem = re1.ValueItems().GetItem(k);
                if (!drawingItem.Style.HasVisibleLine())
                {
                    continue;
                }

                if (drawingItem.Width > num17)
                {
                    num17 = drawingItem.Width;
                }

                if (drawingItem.Angle > num16)
                {
                    num16 = drawingItem.Angle;
                }
            }

            // Example: samples span 3..10, the largest Angle is 1 and the largest Width is 2, so
            // this series contributes 2..12.
            num8 -= num16;
            num9 += num17;
            if (num8 < A_1)
            {
                A_1 = num8;
            }

            if (num9 > A_2)
            {
                A_2 = num9;
            }
        }

        // A false PrintComments replaces the computed minimum with BottomMargin, passed through
        // ToLog when the axis is auto-scaled. The same rule replaces the maximum with LeftMargin
        // when CenterVertically is false.
        if (!A_3.PrintComments())
        {
            A_1 = A_3.IsAutoScaled() ? A_3.ToLog(A_3.BottomMargin()) : A_3.BottomMargin();
        }

        if (!A_3.CenterVertically())
        {
            A_2 = A_3.IsAutoScaled() ? A_3.ToLog(A_3.LeftMargin()) : A_3.LeftMargin();
        }

        // The return value does not depend on the bounds: it is false if any series lacks points
        // with format, and true for an empty list.
        return AllNodesValid(A_0);
    }

    /// <summary>
    /// Only the first series of each list is compared, and an empty list gives false.
    /// </summary>
    private static bool CanMatch(PagePreview A_0, IList A_1, IList A_2)
    {
        if (A_2.Count > 0 && A_1.Count > 0)
        {
            LogarithmicAxis A_3 = A_0.RulerTopHost();
            LogarithmicAxis A_4 = A_0.RulerLeftHost();
            ChartSeries2 A_5 = (ChartSeries2)A_1[0];
            ChartSeries2 A_6 = (ChartSeries2)A_2[0];
            bool matched;
            // Both LastToken values must fall in the same family: one of the four column_header
            // kinds, one of the three totals kinds, or row_header. Any other kind on the first
            // series gives false.
            if (A_5.LastToken() == PatternKind2.column_header ||
                A_5.LastToken() == PatternKind2.column_header_secondary ||
                A_5.LastToken() == PatternKind2.column_header_tertiary ||
                A_5.LastToken() == PatternKind2.column_header_quaternary)
            {
                matched = A_6.LastToken() == PatternKind2.column_header ||
                    A_6.LastToken() == PatternKind2.column_header_secondary ||
                    A_6.LastToken() == PatternKind2.column_header_tertiary ||
                    A_6.LastToken() == PatternKind2.column_header_quaternary;
            }
            else if (A_5.LastToken() == PatternKind2.column_headers_totals ||
                A_5.LastToken() == PatternKind2.column_headers_totals_secondary ||
                A_5.LastToken() == PatternKind2.column_headers_totals_tertiary)
            {
                matched = A_6.LastToken() == PatternKind2.column_headers_totals ||
                    A_6.LastToken() == PatternKind2.column_headers_totals_secondary ||
                    A_6.LastToken() == PatternKind2.column_headers_totals_tertiary;
            }
            else if (A_5.LastToken() == PatternKind2.row_header)
            {
                matched = A_6.LastToken() == PatternKind2.row_header;
            }
            else
            {
                return false;
            }

            if (!matched)
            {
                return false;
            }

            // Even when the kinds match, the result is false if both rulers show gridlines.
            return !A_3.ShowGridlines() || !A_4.ShowGridlines();
        }

        return false;
    }

    /// <summary>
    /// Returns the first ruler, top then left, that shows gridlines, and falls back to the top
    /// ruler.
    /// </summary>
    private static LogarithmicAxis PickLeading(PagePreview A_0)
    {
        LogarithmicAxis spr3601Obj = A_0.RulerTopHost();
        LogarithmicAxis spr3601Obj2 = A_0.RulerLeftHost();
        if (spr3601Obj.ShowGridlines())
        {
            return spr3601Obj;
        }

        if (spr3601Obj2.ShowGridlines())
        {
            return spr3601Obj2;
        }

        return spr3601Obj;
    }

    /// <summary>
    /// Mirrors PickLeading case by case and returns the other ruler: left unless only the left one
    /// shows gridlines.
    /// </summary>
    private static LogarithmicAxis PickTrailing(PagePreview A_0)
    {
        LogarithmicAxis spr3601Obj = A_0.RulerTopHost();
        LogarithmicAxis spr3601Obj2 = A_0.RulerLeftHost();
        if (spr3601Obj.ShowGridlines())
        {
            return spr3601Obj2;
        }

        if (spr3601Obj2.ShowGridlines())
        {
            return spr3601Obj;
        }

        return spr3601Obj2;
    }

    internal static bool ComputeRange(IList A_0, IList A_1, out double A_2, out double A_3, LogarithmicAxis A_4)
    {
        double num;
        double num2;
        double num3;
        double num4;
        ComputeSpan(A_0, out num, out num2);
        ComputeSpan(A_1, out num3, out num4);
        // The lower of the two minimums and the higher of the two maximums are kept. On a tie num2
        // is chosen, which has the same value.
        if (num < num3)
        {
            A_2 = num;
        }
        else
        {
            A_2 = num3;
        }

        if (num2 < num4)
        {
            A_3 = num4;
        }
        else
        {
            A_3 = num2;
        }

        // Same axis overrides as in GetBounds, applied after the merge so they win over both
        // lists.
        if (!A_4.PrintComments())
        {
            if (!A_4.IsAutoScaled())
            {
                A_2 = A_4.BottomMargin();
            }
            else
            {
                A_2 = A_4.ToLog(A_4.BottomMargin());
            }
        }

        if (!A_4.CenterVertically())
        {
            if (!A_4.IsAutoScaled())
            {
                A_3 = A_4.LeftMargin();
            }
            else
            {
                A_3 = A_4.ToLog(A_4.LeftMargin());
            }
        }

        // Short-circuits, so the second list is checked only when every series in the first has
        // points with data.
        if (AllElementsValid(A_0))
        {
            return AllElementsValid(A_1);
        }

        return false;
    }

    internal static void ComputeSpan(IList A_0, out double A_1, out double A_2)
    {
        // A_1 and A_2 start at 0 so that an empty grouping yields 0..0. The first group then seeds
        // both values instead of being compared with zero.
        IList list = GroupByOverlap(A_0);
        A_1 = 0.0;
        A_2 = 0.0;
        for (int i = 0; i < list.Count; i++)
        {
            double num;
            double num2;
            ComputeBounds((ArrayList)list[i], out num, out num2);
            if (i == 0)
            {
                A_1 = num;
                A_2 = num2;
                continue;
            }

            if (num < A_1)
            {
                A_1 = num;
            }

            if (num2 > A_2)
            {
                A_2 = num2;
            }
        }
    }

    /// <summary>
    /// Copies values and six settings from A_1 onto A_0, each getter paired with the setter named
    /// beside it.
    /// </summary>
    private static void CopyFrom(LogarithmicAxis A_0, LogarithmicAxis A_1)
    {
        A_0.values = A_1.values;
        A_0.Offset(A_1.LeftMargin());
        A_0.BottomMargin(A_1.BottomMargin());
        A_0.Scale(A_1.PaperSize());
        A_0.Interval(A_1.TopMargin());
        A_0.Format(A_1.PaperSource());
        A_0.Step(A_1.RightMargin());
    }

    /// <summary>
    /// Records the axis's current values and four margins into its own fields.
    /// </summary>
    private static void SnapshotState(LogarithmicAxis A_0)
    {
        A_0.points = A_0.values;
        A_0.dataMinimum = A_0.LeftMargin();
        A_0.dataMaximum = A_0.BottomMargin();
        A_0.viewMinimum = A_0.TopMargin();
        A_0.viewMaximum = A_0.RightMargin();
    }

    /// <summary>
    /// Keeps scanning after a failure, and the result is the same as with an early exit. An empty
    /// list gives true.
    /// </summary>
    private static bool AllElementsValid(IList A_0)
    {
        bool result = true;
        foreach (object item in A_0)
        {
            ChartSeries2 spr2373Obj = (ChartSeries2)item;
            if (spr2373Obj.HasPointsWithData())
            {
                continue;
            }

            result = false;
        }

        return result;
    }

    private static bool AllNodesValid(IList A_0)
    {
        bool flag = true;
        foreach (object item in A_0)
        {
            ChartSeries2 spr2373Obj = (ChartSeries2)item;
            if (spr2373Obj.HasPointsWithFormat())
            {
                continue;
            }

            flag = false;
        }

        return flag;
    }
}
