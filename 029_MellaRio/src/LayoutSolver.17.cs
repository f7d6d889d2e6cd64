internal partial struct LayoutSolver {
    /// <summary>
    /// Fills values with the category entries for this axis and sets the axis range, along one of
    /// three paths. Navigation-key kinds on an ungrouped axis get a numeric range from SolveLayout.
    /// A grouped axis with an empty format code gets its range from the overlay series alone. Every
    /// other case turns the category labels, or a generated sequence 1..n, into categories and pins
    /// the axis to 1..count with a major unit of 1.
    /// </summary>
    internal static void WriteRecordValues(Canvas context, AxisScale3 axis, System.Collections.ArrayList values, System.Drawing.Rectangle bounds, TokenKind5 kind, SegmentCollection series, bool flag) {
        // values is cleared first, so after the call it holds only the entries this method adds.
        values.Clear();
        PageRenderer2
            renderer = axis.GetRenderer();
        // The point count of the largest series limits how many labels are copied and sets the top
        // of the generated sequence.
        int maxCount = MaxChildCount(series.GetValues());
        double minimum, maximum;
        if (IsNavigationKey(kind) && !axis.IsGrouped) {
            TryGetRange(series.GetValues(), out minimum, out maximum, axis);
            // If the X range of a scatter chart comes out as 0..0, the major unit is set to 1 so
            // the range still has a nonzero step.
            if (kind == TokenKind5.Scatter && minimum == 0d && maximum == 0d) {
                axis.SetMajorUnit(1d);
            }
            for (int index = 0; index < series.Count; index++) {
                DataSeries2 current = series.GetItem(index);
                double low = 0d, high = 0d;
                // Each series is measured on its own by wrapping it in a one-item collection, and
                // a series whose X range is 0..0 gets X values from its point order, so three
                // points become 1, 2 and 3.
                SegmentCollection single = new SegmentCollection(renderer);
                single.Add(current);
                TryGetRange(single.GetValues(), out low, out high, axis);
                if (low == 0d && high == 0d) {
                    PointCollection points = current.GetPoints();
                    for (int point = 0; point < points.Count; point++) {
                        points[point].SetXValue((double)(point + 1));
                    }
                }
            }
            // Minimum and maximum are reset before the range is read again, so it reflects the
            // renumbered X values and not limits left from earlier.
            axis.ResetMinimum();
            axis.ResetMaximum();
            bool found = TryGetRange(series.GetValues(), out minimum, out maximum, axis);
            // The arguments are maximum and then minimum, with the first series passed as the
            // reference.
            SolveLayout(context, axis, maximum, minimum, found, values, kind, bounds, true, series.GetItem(0));
            return;
        }
        SegmentCollection overlay = new SegmentCollection(renderer);
        SegmentCollection others = new SegmentCollection(renderer);
        System.Collections.ArrayList labels;
        double upper = 0d;
        if (axis.IsGrouped) {
            // Series of kind Overlay go to overlay and all others to others.
            foreach (DataSeries2 item in series) {
                if (item.GetKind() == TokenKind5.Overlay) {
                    overlay.Add(item);
                } else others.Add(item);
            }
            axis.ResetMinimum();
            axis.ResetMaximum();
            double lower;
            // The range comes from the overlay series only, and upper is rounded up, so 7.2
            // becomes 8. Later on a grouped axis, upper is the highest category number generated
            // and a candidate for the axis maximum.
            bool hasRange = TryGetRange(overlay.GetValues(), out lower, out upper, axis);
            upper = System.Math.Ceiling(upper);
            // With an empty format code the overlay range is solved directly and no categories are
            // built.
            if (axis.GetFormatCode() == "") {
                SolveLayout(context, axis, upper, lower, hasRange, values, TokenKind5.Overlay, bounds, true, overlay.GetItem(0));
                return;
            }
        } else {
            others = series;
        }
        // ApplyDefaultFormat can switch the orientation to Date or Text, so it must run before the
        // Date check that follows.
        ApplyDefaultFormat(axis);
        if (axis.GetOrientation() == Orientation2.Date) {
            BuildPivotLayout(context, axis, bounds, kind, others, flag);
            return;
        }
        if (axis.GetAxisGroup() != 0) {
            labels = renderer.Sheets().GetSecondaryCategoryLabels();
        } else labels = renderer.Sheets().GetCategoryLabels();
        if (labels.Count > 0) {
            // A label is turned into a formatted date string only when it has a number format and
            // at least one label in the whole list holds a string. Otherwise its raw value is
            // added.
            bool hasText = ContainsStringValue(labels);
            // Only the first maxCount labels are copied, so labels beyond the longest series are
            // dropped.
            for (int index = 0; index < labels.Count && index < maxCount; index++) {
                LabelItem
                    label = (LabelItem)labels[index];
                if (label.HasNumberFormat() && hasText) {
                    System.DateTime date = GeometryHelper2.FromOADate(System.Convert.ToDouble(label.GetValue()), renderer.IsPrintable());
                    string
                        text = ValueFormatter2.FormatWithEngine(renderer.PrintOptions(), (object)date, label.GetFormat());
                    values.Add((object)text);
                    continue;
                }
                values.Add(label.GetValue());
            }
            // Each point gets category position index + 1, so the points line up with the label
            // order.
            for (int index = 0; index < others.Count; index++) {
                DataSeries2 current = others.GetItem(index);
                for (int point = 0; point < current.GetPoints().Count; point++) {
                    current.GetPoints().GetAt(point).SetCategoryValue((double)(point + 1));
                }
            }
        } else if (kind == TokenKind5.Bubble) {
            // For bubble charts the count comes from the categories of the first series, and each
            // number is added both as a value and as a new label item.
            for (int number = 1; number <= others[0].GetCategories().Count; number++) {
                values.Add((object)System.Convert.ToDouble(number));
                LabelItem
                    added = new LabelItem(null, (object)number);
                labels.Add((object)added);
            }
        } else {
            // With no labels, the numbers 1..maxCount are made up as both values and label items.
            for (int number = 1; number <= maxCount; number++) {
                values.Add((object)System.Convert.ToDouble(number));
                LabelItem
                    added = new LabelItem(null, (object)number);
                labels.Add((object)added);
            }
            if (axis.IsGrouped) {
                // A grouped axis continues the numbering up to upper, so with maxCount 5 and upper
                // 8 the numbers 6, 7 and 8 are added.
                for (int number = maxCount + 1; number <= upper; number++) {
                    values.Add((object)System.Convert.ToDouble(number));
                    LabelItem
                        added = new LabelItem(null, (object)number);
                    labels.Add((object)added);
                }
            }
            for (int index = 0; index < others.Count; index++) {
                DataSeries2 current = others.GetItem(index);
                for (int point = 0; point < current.GetPoints().Count; point++) {
                    current.GetPoints().GetAt(point).SetCategoryValue((double)(point + 1));
                }
            }
        }
        if (!axis.IsGrouped) {
            axis.SetMinimum(1d);
            axis.SetMaximum((double)maxCount);
        } else {
            axis.SetMinimum(1d);
            double
                limit;
            // The maximum is the larger of maxCount and upper, so with 5 and 8 the axis runs from
            // 1 to 8.
            if (maxCount > upper) {
                limit = maxCount;
            } else limit = upper;
            axis.SetMaximum(limit);
        }
        axis.SetMajorUnit(1d);
        // With a major unit of 1 the axis crosses at 0.5, half a category step.
        axis.SetCrossesAt(axis.GetMajorUnit() / 2d);
    }
    /// <summary>
    /// Returns true as soon as any label value has the String type code.
    /// </summary>
    private static bool ContainsStringValue(System.Collections.ArrayList items) {
        for (int index = 0; index < items.Count; index++) {
            LabelItem item = (LabelItem)items[index];
            System.TypeCode code = System.Type.GetTypeCode(item.GetValue().GetType());
            if (code == System.TypeCode.String) return true;
        }
        return false;
    }
    /// <summary>
    /// Sets the orientation only when there are labels and no multi-level categories. Automatic
    /// with all-simple labels becomes Date; any other orientation with labels that are not all
    /// simple becomes Text.
    /// </summary>
    private static void ApplyDefaultFormat(AxisScale3 axis) {
        PageRenderer2
            renderer = axis.GetRenderer();
        System.Collections.ArrayList labels;
        System.Collections.ArrayList[] levels;
        if (axis.GetAxisGroup() == 0) {
            labels = renderer.Sheets().GetCategoryLabels();
            levels = renderer.Sheets().GetCategoryLevels();
        } else {
            labels = renderer.Sheets().GetSecondaryCategoryLabels();
            levels = renderer.Sheets().GetSecondaryCategoryLevels();
        }
        if (levels != null) return;
        if (labels.Count == 0) return;
        bool allSimple = AllValuesAreSimple(labels, axis.GetOrientation());
        if (axis.GetOrientation() == Orientation2.Automatic) {
            if (allSimple) {
                axis.SetOrientation(Orientation2.Date);
            }
            return;
        }
        if (!allSimple && labels.Count > 0) {
            axis.SetOrientation(Orientation2.Text);
        }
    }
    /// <summary>
    /// Lowercases the text; text containing "true" or the digit 1 passes at once, and text without
    /// "yes" fails.
    /// </summary>
    private static bool ContainsMarkerText(string text) {
        if (text == null) return false;
        text = text.ToLower();
        if (text.IndexOf("true") != -1 || text.IndexOf("1") != -1) return true;
        if (text.IndexOf("yes") == -1) return false;
        if (text.IndexOf("") != -1 || text.IndexOf("") != -1) return false;
        return true;
    }
    /// <summary>
    /// Returns false for Text orientation or multi-level categories. For Automatic the result
    /// equals AllValuesAreSimple; otherwise it is true when the labels are all simple or when there
    /// are none.
    /// </summary>
    private static bool HasNumericRecords(AxisScale3 axis) {
        PageRenderer2
            renderer;
        System.Collections.ArrayList labels;
        System.Collections.ArrayList[] levels;
        bool allSimple;
        if (axis.GetOrientation() != Orientation2.Text) {
            renderer = axis.GetRenderer();
        } else return false;
        if (axis.GetAxisGroup() == 0) {
            labels = renderer.Sheets().GetCategoryLabels();
            levels = renderer.Sheets().GetCategoryLevels();
        } else {
            labels = renderer.Sheets().GetSecondaryCategoryLabels();
            levels = renderer.Sheets().GetSecondaryCategoryLevels();
        }
        if (levels != null) return false;
        allSimple = AllValuesAreSimple(labels, axis.GetOrientation());
        if (axis.GetOrientation() == Orientation2.Automatic) {
            if (allSimple) return true;
            return false;
        }
        if (allSimple) return true;
        if (labels.Count > 0) return false;
        return true;
    }
    /// <summary>
    /// An empty list gives false. Unless the orientation is Date, the first label must have a
    /// number format whose text passes ContainsMarkerText.
    /// </summary>
    private static bool AllValuesAreSimple(System.Collections.ArrayList items, Orientation2 orientation) {
        if (items.Count <= 0) return false;
        LabelItem
            first = (LabelItem)items[0];
        if (!(first.HasNumberFormat() && ContainsMarkerText(first.GetFormat())) && orientation != Orientation2.Date) return false;
        bool
            allSimple = true, allSkipped = true;
        for (int index = 0; index < items.Count; index++) {
            LabelItem
                item = (LabelItem)items[index];
            // Hidden items and items whose text equals the fixed marker string are skipped. If
            // every item is skipped, the result is false.
            if (item.IsHidden()) continue;
            if (item.GetValue() != null && item.GetValue().ToString().Equals("SPREADSHEETGEAR")) continue;
            allSkipped = false;
            bool isBlank = false;
            if (item.GetValue() == null) {
                isBlank = true;
            } else if (item.GetValue().Equals((object)"")) {
                isBlank = true;
            }
            // A null or empty-string value makes the whole list not simple.
            if (isBlank) {
                allSimple = false;
                break;
            }
            bool isSimple = false;
            System.TypeCode
                code = System.Type.GetTypeCode(item.GetValue().GetType());
            switch (code) {
            case System.TypeCode.Boolean:
            case System.TypeCode.Int32:
            case System.TypeCode.Double:
            case System.TypeCode.DateTime:
                isSimple = true;
                break;
            }
            if (!isSimple) {
                allSimple = false;
                break;
            }
        }
        if (!allSimple) return false;
        if (allSkipped) return false;
        return true;
    }
    /// <summary>
    /// True for the six text-alignment kinds and false for all others.
    /// </summary>
    private static bool IsStringLikeKind(TokenKind5 kind) {
        switch (kind) {
        case TokenKind5.Text:
        case TokenKind5.TextWrap:
        case TokenKind5.TextLeft:
        case TokenKind5.TextRight:
        case TokenKind5.TextCenter:
        case TokenKind5.TextJustify:
            {
                return true;
            }
        }
        return false;
    }
}
