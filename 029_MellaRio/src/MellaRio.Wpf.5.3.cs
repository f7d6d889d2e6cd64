internal partial struct LayoutEngine {
    /// <summary>
    /// Turns category values into integer serials, assigns one serial to each drawn element by
    /// category position, fills in any automatic minimum, maximum or base unit, then lays out
    /// labels and rebuilds the major tick list. The axis group picks the primary or secondary
    /// categories from the preview's row collection.
    /// </summary>
    private static void RenderSeries(Canvas context, AxisRange axis, System.Drawing.Rectangle bounds, TokenKind kind, RowCollection rows, bool reverse) {
        System.Collections.ArrayList categories;
        int groupSize;
        bool useIndices = false;
        System.Collections.ArrayList serials;
        int i;
        int index;
        int pointIndex;
        SheetPreview preview = axis.GetPreview();
        System.Collections.ArrayList ticks = axis.MajorTicks;
        if (axis.GetAxisGroup() == 0) {
            categories = preview.GetRowCollection().GetCategories();
        }
        else {
            categories = preview.GetRowCollection().GetSecondaryCategories();
        }
        // The category count is capped at the largest value group, so five categories over groups
        // of at most three leave only the first three.
        groupSize = LargestGroupSize(rows.GetValueGroups());
        if (categories.Count == 0) {
            useIndices = true;
        }
        serials = new System.Collections.ArrayList();
        if (categories.Count > 0) {
            while (categories.Count > groupSize) {
                categories.RemoveAt(categories.Count - 1);
            }
            // Entries equal to "#N/A" are removed in place, and the index steps back so the next
            // entry is not skipped.
            for (i = 0; i < categories.Count; i++) {
                CellValue2 item = ((CellValue2)(categories[i]));
                if (item.Value != null && item.Value.ToString().Equals("#N/A")) {
                    categories.RemoveAt(i);
                    i--;
                    continue;
                }
                int serial;
                serial = ConvertToInt(item.Value, axis.GetPreview().ShowHeaders());
                // ConvertToInt returns -10000 for values it cannot read, so a negative result
                // marks a category that is not a usable serial. A locked entry with such a value
                // stays in the list without a serial, while an unlocked one drops the whole list
                // in favour of plain indices.
                if (serial >= 0) {
                    serials.Add(serial);
                }
                else if (!item.Locked()) {
                    useIndices = true;
                    serials.Clear();
                    categories.Clear();
                    break;
                }
            }
        }
        // Index mode numbers the categories 1 to groupSize, and each node's label and serial both
        // carry that position, so three groups give serials 1, 2 and 3.
        if (useIndices) {
            string label;
            if (axis.BaseUnit() == ValueScale.Days) {
                label = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13);
            }
            else if (axis.BaseUnit() == ValueScale.Months) {
                label = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13);
            }
            else {
                label = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13);
            }
            index = 1;
            while (index <= groupSize) {
                LayoutNode node = new LayoutNode(null, index);
                node.Modal(false);
                node.Value(label);
                categories.Add(node);
                serials.Add(index);
                index++;
            }
        }
        for (pointIndex = 0; pointIndex < rows.Count; pointIndex++) {
            DataPoint point = rows.GetPoint(pointIndex);
            int elementIndex;
            // Elements are matched to categories by position; a point with fewer elements than
            // categories simply gets null for the extras, which are skipped.
            for (elementIndex = 0; elementIndex < categories.Count; elementIndex++) {
                DrawingElement element;
                element = point.GetElements().GetElement(elementIndex);
                if (element == null) {
                    continue;
                }
                LayoutNode categoryNode = ((LayoutNode)(categories[elementIndex]));
                // The serial is read again from the category node rather than taken from the
                // serials list.
                int categorySerial = ConvertToInt(categoryNode.Value(), axis.GetPreview().ShowHeaders());
                element.CategoryValue(categorySerial);
            }
        }
        System.Collections.ArrayList sorted;
        // A sorted copy keeps the serials list in category order while giving the smallest and
        // largest values at the two ends.
        sorted = new System.Collections.ArrayList();
        sorted.AddRange(serials);
        sorted.Sort();
        if (axis.IsAutoMaximum()) {
            // Automatic limits are the extreme serials aligned to the current base unit, and this
            // runs before an automatic base unit is chosen below.
            axis.Maximum(NumberFormatter5.AlignToUnit(axis.BaseUnit(), (int)sorted[sorted.Count - 1], preview.ShowHeaders()));
        }
        if (axis.IsAutoMinimum()) {
            axis.Minimum(NumberFormatter5.AlignToUnit(axis.BaseUnit(), (int)sorted[0], preview.ShowHeaders()));
        }
        if (axis.IsAutoBaseUnit()) {
            axis.BaseUnit(GetDateUnit(sorted, preview.ShowHeaders()));
        }
        // Ticks are built after label layout, from whatever minimum, maximum and major unit the
        // axis holds at that point.
        LayOutLabels(context, axis, bounds, kind, reverse, useIndices);
        int first = ((int)(axis.Minimum()));
        int last = ((int)(axis.Maximum()));
        int current = first;
        ticks.Clear();
        // The minimum is always the first tick, and stepping by the major unit adds ticks while
        // they stay at or below the maximum, so 1 to 10 with a step of 4 gives 1, 5 and 9.
        ticks.Add(first);
        current = NumberFormatter5.AddUnits(axis.BaseUnit(), axis.MajorUnitScale(), ((int)(axis.MajorUnit())), current, preview.ShowHeaders());
        while (current <= last) {
            ticks.Add(current);
            current = NumberFormatter5.AddUnits(axis.BaseUnit(), axis.MajorUnitScale(), ((int)(axis.MajorUnit())), current, preview.ShowHeaders());
        }
    }
    /// <summary>
    /// Picks the coarsest unit that still separates neighbouring serials, checking each adjacent
    /// pair in list order. Starting from Years, any gap under 28 days switches to Days for good,
    /// and a gap under a year switches to Months only while the unit is still Years. For example,
    /// dates 45 days apart give Months, and one further pair 10 days apart makes it Days.
    /// </summary>
    private static ValueScale GetDateUnit(System.Collections.IList serials, bool dateFlag) {
        System.DateTime current, next;
        ValueScale unit;
        int dayThreshold;
        int index;
        unit = ValueScale.Years;
        dayThreshold = 28;
        for (index = 0; index < serials.Count - 1; index++) {
            current = NumberFormatter5.ToDateTime((int)serials[index], dateFlag);
            next = NumberFormatter5.ToDateTime((int)serials[index + 1], dateFlag);
            if (current.AddDays(dayThreshold) > next) {
                unit = ValueScale.Days;
            }
            else if (current.AddYears(1) > next) {
                if (unit == ValueScale.Years) {
                    unit = ValueScale.Months;
                }
            }
        }
        return unit;
    }
    /// <summary>
    /// Maps a cell value to an integer serial, using -10000 when the value is null or cannot be
    /// converted. Booleans become 0 or 1, doubles are rounded by Convert.ToInt32, dates go through
    /// ToSerial with dateFlag, and every other type goes through MathHelper.ToInt with the same
    /// fallback.
    /// </summary>
    internal static int ConvertToInt(object value, bool dateFlag) {
        int fallback = -10000;
        if (value == null) {
            return fallback;
        }
        switch (System.Type.GetTypeCode(value.GetType())) {
        case System.TypeCode.Boolean:
            return System.Convert.ToInt32(value);
        case System.TypeCode.Int32:
            return System.Convert.ToInt32(value);
        case System.TypeCode.Double:
            return System.Convert.ToInt32(value);
        case System.TypeCode.DateTime:
            System.DateTime date;
            date = System.Convert.ToDateTime(value);
            return NumberFormatter5.ToSerial(date, dateFlag);
        case System.TypeCode.Decimal:
            return MathHelper.ToInt(value, fallback);
        case System.TypeCode.String:
            return MathHelper.ToInt(value, fallback);
        default:
            return MathHelper.ToInt(value, fallback);
        }
    }
    /// <summary>
    /// Rejects manual axis settings that conflict, throwing ArgumentException, and turns automatic
    /// major or minor units off when they are set explicitly.
    /// </summary>
    private static void ValidateOptions(AxisRange axis) {
        if (!axis.IsAutoMinimum()) {
            // A manual minimum must be zero or more, and it may not exceed the maximum when that
            // maximum is manual too.
            if (axis.Minimum() < 0) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
            if (!axis.IsAutoMaximum() && axis.Minimum() > axis.Maximum()) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
        }
        if (!axis.IsAutoMaximum() && axis.Maximum() < 0) {
            throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
        }
        // A positive unit whose scale is not below the base unit, compared by the enum's numeric
        // order, is treated as set by the user, so the checks below apply to it.
        if (axis.MajorUnit() > 0 && axis.MajorUnitScale() >= axis.BaseUnit()) {
            axis.IsAutoMajorUnit(false);
        }
        if (axis.MinorUnit() > 0 && axis.MinorUnitScale() >= axis.BaseUnit()) {
            axis.IsAutoMinorUnit(false);
        }
        if (!axis.IsAutoMajorUnit()) {
            if (axis.MajorUnit() <= 0) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
            // A manual unit may not be finer than the base unit, so a month base rejects day steps
            // and a year base rejects both day and month steps.
            if (axis.BaseUnit() == ValueScale.Months && axis.MajorUnitScale() == ValueScale.Days) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
            if (axis.BaseUnit() == ValueScale.Years && (axis.MajorUnitScale() == ValueScale.Days || axis.MajorUnitScale() == ValueScale.Months)) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
        }
        if (!axis.IsAutoMinorUnit()) {
            if (axis.MinorUnit() <= 0) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
            if (axis.BaseUnit() == ValueScale.Months && axis.MinorUnitScale() == ValueScale.Days) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
            if (axis.BaseUnit() == ValueScale.Years && (axis.MinorUnitScale() == ValueScale.Days || axis.MinorUnitScale() == ValueScale.Months)) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
        }
        if (!axis.IsAutoMajorUnit() && !axis.IsAutoMinorUnit()) {
            // Both units are stepped once from serial 1, and the check fails when one major step
            // lands before one minor step.
            if (NumberFormatter5.AddUnits(axis.BaseUnit(), axis.MajorUnitScale(), ((int)(axis.MajorUnit())), 1, axis.GetPreview().ShowHeaders()) < NumberFormatter5.AddUnits(axis.BaseUnit(), axis.MinorUnitScale(), ((int)(axis.MinorUnit())), 1, axis.GetPreview().ShowHeaders())) {
                throw new System.ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
            }
        }
    }
}
