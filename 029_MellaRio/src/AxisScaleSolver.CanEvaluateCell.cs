using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver {
    /// <summary>
    /// An explicit scale decides the answer on its own: only Column gives true. In Auto mode, the
    /// first group must be a named header that passes MatchesCriteriaText. Every later unlocked
    /// group must then hold an Int32, Double, DateTime or Boolean value. The result is true only
    /// when at least one such unlocked group exists, so a header followed only by locked groups
    /// gives false.
    /// </summary>
    private static bool CanEvaluateCell(ChartLayout layout) {
        bool flag = layout.PrimaryScale() != Orientation2.Auto;
        if (flag)
        {
            return layout.PrimaryScale() == Orientation2.Column;
        }
        ChartView sheetInner = layout.Model();
        ArrayList columnRange = new ArrayList();
        ArrayList[] rowRange;
        if (layout.Connection() != 0)
        {
            columnRange = sheetInner.GetDataSeries().SecondGroups();
            rowRange = sheetInner.GetDataSeries().SecondBuckets();
        }
        else
        {
            columnRange = sheetInner.GetDataSeries().FirstGroups();
            rowRange = sheetInner.GetDataSeries().FirstBuckets();
        }
        bool flag2 = rowRange != null || columnRange.Count <= 0;
        if (flag2)
        {
            return false;
        }
        TreeNode3 header = (TreeNode3)columnRange[0];
        bool flag3 = !header.HasValue() || !AxisScaleSolver.MatchesCriteriaText(header.GetName());
        if (flag3)
        {
            return false;
        }
        bool allLocked = true;
        for (int i = 1; i < columnRange.Count; i++)
        {
            TreeNode3 range = (TreeNode3)columnRange[i];
            if (range.IsLocked())
            {
                continue;
            }
            allLocked = false;
            object value = range.Value;
            bool isEmpty = value == null || value.Equals(String.Empty);
            if (isEmpty)
            {
                return false;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            bool isNumber = TypeCode.Int32 == typeCode || TypeCode.Double == typeCode || TypeCode.DateTime == typeCode || TypeCode.Boolean == typeCode;
            if (!isNumber)
            {
                return false;
            }
        }
        return !allLocked;
    }
    /// <summary>
    /// Lowercases first, so the checks ignore case. Any "=" or "+" gives true. A "-" gives true
    /// only when neither of the two excluded substrings is present.
    /// </summary>
    private static bool MatchesCriteriaText(string text)
    {
        if (text == null)
        {
            return false;
        }
        text = text.ToLower();
        if (text.IndexOf("=") != -1 || text.IndexOf("+") != -1)
        {
            return true;
        }
        return text.IndexOf("-") != -1 && text.IndexOf("*") == -1 && text.IndexOf("CRITERIA_TEXT") == -1;
    }
    /// <summary>
    /// Row scale always gives false. For a non-Auto scale, an empty group list also counts as a
    /// match. In Auto mode an empty list gives false, because CellMatchesAny rejects it.
    /// </summary>
    private static bool EvaluateCriteria(ChartLayout layout)
    {
        bool flag = layout.PrimaryScale() == Orientation2.Row;
        if (flag)
        {
            return false;
        }
        ChartView sheetInner = layout.Model();
        ArrayList columnRange;
        ArrayList[] rowRange;
        if (layout.Connection() != 0)
        {
            columnRange = sheetInner.GetDataSeries().SecondGroups();
            rowRange = sheetInner.GetDataSeries().SecondBuckets();
        }
        else
        {
            columnRange = sheetInner.GetDataSeries().FirstGroups();
            rowRange = sheetInner.GetDataSeries().FirstBuckets();
        }
        bool flag2 = rowRange != null;
        if (flag2)
        {
            return false;
        }
        bool result = AxisScaleSolver.CellMatchesAny(columnRange, layout.PrimaryScale());
        if (layout.PrimaryScale() != Orientation2.Auto)
        {
            result = result || columnRange.Count <= 0;
        }
        return result;
    }
    /// <summary>
    /// Unlike CanEvaluateCell, the loop starts at index 0, so the header's own value must also pass
    /// the type check unless it is locked. A non-header first entry is tolerated only for Column
    /// orientation.
    /// </summary>
    private static bool CellMatchesAny(ArrayList ranges, Orientation2 orientation)
    {
        if (ranges.Count <= 0)
        {
            return false;
        }
        TreeNode3 header = (TreeNode3)ranges[0];
        bool isHeader = header.HasValue() && AxisScaleSolver.MatchesCriteriaText(header.GetName());
        if (!isHeader && orientation != Orientation2.Column)
        {
            return false;
        }
        bool isOnlyNumberArrayList = true;
        for (int i = 0; i < ranges.Count; i++){
            TreeNode3 range = (TreeNode3)ranges[i];
            if (range.IsLocked())
            {
                continue;
            }
            // Values whose text form is empty are skipped. This includes empty strings, so the
            // check below fails only on null.
            if (range.Value != null && range.Value.ToString().Equals(string.Empty))
            {
                continue;
            }
            if (range.Value == null || range.Value.Equals(string.Empty))
            {
                isOnlyNumberArrayList = false;
                break;
            }
            TypeCode typeCode = Type.GetTypeCode(range.Value.GetType());
            if (TypeCode.Int32 == typeCode || TypeCode.Double == typeCode
                || TypeCode.DateTime == typeCode || TypeCode.Boolean == typeCode)
            {
                continue;
            }
            isOnlyNumberArrayList = false;
            break;
        }
        return isOnlyNumberArrayList;
    }
    /// <summary>
    /// True only for the five scatter kinds and Bubble.
    /// </summary>
    private static bool IsNumericCategory(PatternKind2 kind)
    {
        bool flag = kind == PatternKind2.ScatterMarkers || kind == PatternKind2.ScatterLineMarkers || kind == PatternKind2.ScatterLine || kind == PatternKind2.ScatterSmoothMarkers || kind == PatternKind2.ScatterSmooth || kind == PatternKind2.Bubble;
        bool result;
        if (flag)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    private static void BuildChartSeries(Canvas canvas, ChartLayout layout, Rectangle bounds, PatternKind2 kind, ElementList seriesList, bool refresh)
    {
        ChartView sheetInner = layout.Model();
        ArrayList tempRange = layout.tickValues;
        ArrayList columnRanges = new ArrayList();

        if (layout.Connection() != 0)
        {
            columnRanges = sheetInner.GetDataSeries().SecondGroups();
        }
        else
        {
            columnRanges = sheetInner.GetDataSeries().FirstGroups();
        }

        // maxCount is the largest point count across the series, and it caps how many category
        // entries are used.
        int maxCount = AxisScaleSolver.GetLargestCount(seriesList.InnerElements());
        bool useDefaultValues = columnRanges.Count == 0;
        ArrayList columnNumbers = new ArrayList();

        if (columnRanges.Count > 0)
        {
            if (maxCount < columnRanges.Count)
            {
                // Extra groups beyond the longest series are removed from the list in place.
                columnRanges.RemoveRange(maxCount, columnRanges.Count - maxCount);
            }
            ArrayList cellPositions = (ArrayList)columnRanges.Clone();
            for (int i = 0; i < cellPositions.Count; i++)
            {
                TreeNode3 range = (TreeNode3)cellPositions[i];
                // ConvertToInt returns -10000 for null or unparseable values, so a negative number
                // marks an unusable entry.
                int number = AxisScaleSolver.ConvertToInt(range.Value, layout.Model().IsDirty());
                if (number >= 0)
                {
                    columnNumbers.Add(number);
                    continue;
                }
                // A locked entry that fails to convert is left out of columnNumbers but stays in
                // columnRanges. An unlocked one discards everything and switches to default
                // values.
                if (!range.IsLocked())
                {
                    useDefaultValues = true;
                    columnNumbers.Clear();
                    columnRanges.Clear();
                    break;
                }
            }
        }

        if (useDefaultValues)
        {
            // Default entries carry a unit label chosen by PrimaryUnit. Their numbers run
            // 1..maxCount, so maxCount 3 gives 1, 2, 3.
            string text;
            if (layout.PrimaryUnit() == ValueRange.Days)
            {
                text = "UNIT_TEXT_1";
            }
            else if (layout.PrimaryUnit() != ValueRange.Months)
            {
                text = "UNIT_TEXT_2";
            }
            else
            {
                text = "UNIT_TEXT_3";
            }
            for (int index = 1; index <= maxCount; index++)
            {
                TreeNode3 range = new TreeNode3(null, index);
                range.IsLocked(false);
                range.Value = text;
                columnRanges.Add(range);
                columnNumbers.Add(index);
            }
        }

        for (int w = 0; w < seriesList.Count; w++)
        {
            ChartSeriesGroup group = seriesList.ElementAt(w);
            // Point y of each series takes its height from category y. Series shorter than the
            // category list are skipped where GetItem returns null.
            for (int y = 0; y < columnRanges.Count; y++)
            {
                ShapeElement point = group.DataPoints().GetItem(y);
                if (point == null)
                {
                    continue;
                }
                TreeNode3 range = (TreeNode3)columnRanges[y];
                int size = AxisScaleSolver.ConvertToInt(range.Value, layout.Model().IsDirty());
                point.Height(size);
            }
        }

        // Sorting makes the last element the largest number and the first the smallest.
        // ResolveDateUnit also depends on this ascending order.
        ArrayList sortedColumnNumbers = new ArrayList();
        sortedColumnNumbers.AddRange(columnNumbers);
        sortedColumnNumbers.Sort();

        if (layout.CenterVertically())
        {
            layout.LowerLimit(CellRenderer3.TruncateToUnit(layout.PrimaryUnit(), (int)sortedColumnNumbers[sortedColumnNumbers.Count - 1], sheetInner.IsDirty()));
        }
        if (layout.PrintComments())
        {
            layout.UpperLimit(CellRenderer3.TruncateToUnit(layout.PrimaryUnit(), (int)sortedColumnNumbers[0], sheetInner.IsDirty()));
        }
        if (layout.IsInitialized())
        {
            ValueRange unit = AxisScaleSolver.ResolveDateUnit(sortedColumnNumbers, sheetInner.IsDirty());
            layout.PrimaryUnit(unit);
        }

        // The margins read below are the values that CalculatePageLayout leaves on the layout.
        AxisScaleSolver.CalculatePageLayout(canvas, layout, bounds, kind, refresh, useDefaultValues);

        int firstValue = (int)layout.BottomMargin();
        int lastValue = (int)layout.LeftMargin();
        int current = firstValue;
        // tempRange refers to layout.tickValues, so the layout's tick list is rebuilt in place.
        tempRange.Clear();
        tempRange.Add(firstValue);
        current = CellRenderer3.AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), current, sheetInner.IsDirty());
        // Stepping starts at BottomMargin and includes LeftMargin itself. If each step adds 10,
        // then 10 to 40 yields ticks 10, 20, 30, 40.
        while (lastValue - current >= 0)
        {
            tempRange.Add(current);
            current = CellRenderer3.AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), current, sheetInner.IsDirty());
        }
    }
    /// <summary>
    /// The smallest gap between neighbouring values sets the unit. Any gap under 28 days gives
    /// Days, which then stays. Otherwise any gap under a year gives Months. Fewer than two values,
    /// or only wide gaps, give Years.
    /// </summary>
    private static ValueRange ResolveDateUnit(IList ranges, bool isDate1904)
    {
        DateTime firstValue,scondValue;
        ValueRange result = ValueRange.Years;
        int days = 28;
        for (int i = 0; i < ranges.Count-1; i++)
        {
            firstValue = CellRenderer3.FromSerialDate((int)ranges[i], isDate1904);
            scondValue = CellRenderer3.FromSerialDate((int)ranges[i+1], isDate1904);

            if (firstValue.AddDays(days) > scondValue)
            { 
                result = ValueRange.Days;
                continue;
            }
            // The result == Years test stops a later wide gap from downgrading Days back to
            // Months. For example, serials 100, 130, 500 have gaps of 30 and 370 days, so the
            // result is Months.
            if (firstValue.AddYears(1) > scondValue && result == ValueRange.Years)
            {
                result = ValueRange.Months;
            }
        }
        return result;
    }



    /// <summary>
    /// Returns -10000 for null and for values that cannot be parsed. Callers treat any negative
    /// result as unusable.
    /// </summary>
    internal static int ConvertToInt(object value, bool isDate1904)
    {
        int returnValue = -10000;
        if (value == null)
        {
            return returnValue;
        }
        TypeCode valueTypeCode = Type.GetTypeCode(value.GetType());
        switch (valueTypeCode)
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                // Convert.ToInt32 rounds doubles to the nearest even integer on ties, so 2.5 gives
                // 2 and 3.5 gives 4. It turns true into 1.
                return Convert.ToInt32(value);
            case TypeCode.DateTime:
                DateTime date = Convert.ToDateTime(value);
                // Dates become serial day numbers, and isDate1904 selects the base date.
                return CellRenderer3.ToSerialDate(date, isDate1904);
        }
        return DrawingUtils.ParseIntOrDefault(value, returnValue);
    }
}
