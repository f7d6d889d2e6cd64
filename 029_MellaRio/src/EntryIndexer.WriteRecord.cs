/*
 * Fills one CellItem from one CellEntry. First it sets the item's name, taken from the cell value,
 * from cached cell text, or from values evaluated out of stored formula bytes. It can then add
 * category strings from a one-column or one-row range. Next it turns the entry's main formula
 * values into points, which later formulas may overlay or renumber by index. Last it copies
 * formatting parts and flat settings, using the Peek accessors to skip parts the entry does not
 * have.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class EntryIndexer : IDisposable {
    private void WriteRecord(CellEntry entry, CellItem item) {
        item.DataSource(Formatter.ToTileKind(entry.Alignment));
        // text is scratch space reused by every point loop below. hidden is never reassigned, so
        // every SetIsEnabled, SetIsVisible and SetIsSelected call in this method passes false.
        string text = null;
        bool hidden = false;
        // The name is chosen in order: a string value is used directly; otherwise cached cellText
        // is used when HasContent is set; otherwise the value is cast to byte[] and evaluated. Any
        // value reaching that last branch must be a byte array, or the cast throws.
        if (entry.CellValue() != null) {
            if (entry.CellValue() is string) {
                item.Name(entry.CellTextValue);
            }
            else if (HasContent && entry.cellText != null) {
                item.Name(entry.cellText);
            }
            else {
                bool isArray = false;
                FormulaBase formula = WriterFactory.Create(entry.OwnerWorkbook, entry.OwnerContext);
                formula.Load((byte[])entry.CellValue());
                ArrayList items = formula.ReadValues(false, HasContent, ref isArray);
                // An array result takes its name only from cellText; when cellText is null, the
                // name keeps whatever it held before.
                if (isArray) {
                    if (entry.cellText != null) {
                        item.Name(entry.cellText);
                    }
                }
                else if (items != null && items.Count != 0) {
                    // The name is reset and then built by appending each value's text, with eight
                    // tabs between items but none after the last. Values "A", "B" and "C" give
                    // "A", 8 tabs, "B", 8 tabs, "C". A null or empty list leaves the name
                    // unchanged.
                    item.Name("");
                    for (int index = 0; index < items.Count; index++) {
                        CellValue2 value = (CellValue2)items[index];
                        item.Name(string.Concat(item.Name(), ResolveCellText(value)));
                        if (index != items.Count - 1) {
                            item.Name(string.Concat(item.Name(), new string('\t', 8)));
                        }
                    }
                }
            }
        }

        // Categories are built only for a collapsed entry whose binding is a single column or a
        // single row. A 1x1 range takes the column branch, and wider two-dimensional ranges
        // produce no categories.
        if (entry.EventBinding != null && entry.IsCollapsed) {
            CellRange6 range = entry.EventBinding;
            if (range.Width() == 1 || range.Height() == 1) {
                int count;
                if (range.Width() == 1) {
                    // count is the smaller of the range height and TextRun().TotalCount, so a
                    // 10-row range with TotalCount 4 reads 4 rows. Cells with a null computed
                    // value are skipped, so list positions need not match row positions.
                    if (range.Height() >= entry.TextRun().TotalCount) {
                        count = entry.TextRun().TotalCount;
                    }
                    else {
                        count = range.Height();
                    }
                    item.Categories(new List<string>());
                    for (int row = 0; row < count; row++) {
                        Cell cell = range.CellAt(0, row);
                        if (cell.ComputedValue() != null) {
                            string cellText = cell.FormatWithPadding();
                            item.Categories().Add(cellText);
                        }
                    }
                }
                else if (range.Height() == 1) {
                    // Same rule across columns: count is the smaller of the range width and
                    // TextRun().TotalCount.
                    if (range.Width() >= entry.TextRun().TotalCount) {
                        count = entry.TextRun().TotalCount;
                    }
                    else {
                        count = range.Width();
                    }
                    item.Categories(new List<string>());
                    for (int column = 0; column < count; column++) {
                        Cell columnCell = range.CellAt(column, 0);
                        if (columnCell.ComputedValue() != null) {
                            string columnText = columnCell.FormatWithPadding();
                            item.Categories().Add(columnText);
                        }
                    }
                }
            }
        }

        // IsDirty is written only when the entry overflows; otherwise the item keeps its previous
        // value.
        if (entry.IsOverflowing) {
            item.IsDirty(entry.IsOverflowing);
        }
        bool hasArray = false;
        // With no main values the method returns here, and none of the formatting below is
        // written.
        ArrayList values = entry.Formula().ReadValues(true, HasContent, ref hasArray);
        if (values == null || values.Count == 0) {
            return;
        }

        // hasNumbers becomes true at the first non-string value whose text parses as a double. If
        // every value is a string or fails to parse, the format kind is set to Category.
        bool hasNumbers = false;
        for (int index = 0; index < values.Count; index++) {
            if ((values[index] as CellValue2).ValueKind == ValueKind8.String) {
                continue;
            }
            double number = 0d;
            bool parsed = double.TryParse((values[index] as CellValue2).Value.ToString(), out number);
            if (parsed) {
                hasNumbers = true;
                break;
            }
        }
        if (!hasNumbers) {
            entry.FormatProperties().Kind = FontWeight.Category;
        }

        // Each value becomes one point, except hidden values when only visible cells are plotted.
        // In that case point positions shift away from value positions, while the later formulas
        // still address points by their own loop index.
        for (int index = 0; index < values.Count; index++) {
            CellValue2 pointValue = (CellValue2)values[index];
            if (Sheet.PlotVisibleOnly() && !pointValue.IsVisible) {
                continue;
            }
            double numberValue;
            TryParseNumber(pointValue, out numberValue);
            IWorkbookObject point = item.PointsRef().AddPoint(numberValue);
            point.SetTagObject(pointValue.Value);
            point.SetSecondaryStyle(Formatter.ToCompositeKind(pointValue.ValueKind));
            text = pointValue.Text;
            // An empty label falls back to the document format stored at the value's Position, but
            // only when Position is nonzero. The same fallback appears in the two later loops.
            if ((text == null || text == "") && pointValue.Position != 0) {
                text = RenderSettings.Document().Settings().GetFormat(pointValue.Position);
            }
            point.SetSubtitleText(text);
            point.SetIsEnabled(hidden);
            // For a null value, Gap marks the point blank and Zero marks it both zero and blank.
            // Any other DisplayBlanksAs setting sets neither flag.
            if (pointValue.IsNull) {
                if (Sheet.DisplayBlanksAs() == AlignKind.Gap) {
                    point.SetIsBlank(true);
                }
                else if (Sheet.DisplayBlanksAs() == AlignKind.Zero) {
                    point.SetIsZero(true);
                    point.SetIsBlank(true);
                }
            }
            if (pointValue.ValueKind == ValueKind8.String) {
                point.SetIsText(true);
            }
        }

        if (ShapeCollection2.IsFormControl(entry.ValueKind()) || ShapeCollection2.IsAutoShapeType(entry.ValueKind())) {
            bool renumber = false;
            // With no second formula the series is always renumbered, and the overlay and trimming
            // steps are skipped.
            if (entry.LowerBoundFormula() == null) {
                renumber = true;
            }
            else {
                // The second formula's values are matched to existing points by index. Indexes
                // with no point are skipped, and the loop stops after the last point, so extra
                // values are ignored.
                values = entry.LowerBoundFormula().ReadValues(true, HasContent, ref hasArray);
                for (int index = 0; index < values.Count; index++) {
                    CellValue2 categoryValue = (CellValue2)values[index];
                    int pointIndex = index;
                    double categoryNumber;
                    TryParseNumber(categoryValue, out categoryNumber);
                    IWorkbookObject categoryPoint = item.PointsRef().GetPoint(pointIndex);
                    if (categoryPoint == null) {
                        continue;
                    }
                    categoryPoint.SetScaleFactor(categoryNumber);
                    categoryPoint.SetCachedValue(categoryValue.Value);
                    categoryPoint.SetPrimaryStyle(Formatter.ToCompositeKind(categoryValue.ValueKind));
                    text = categoryValue.Text;
                    if ((text == null || text == "") && categoryValue.Position != 0) {
                        text = RenderSettings.Document().Settings().GetFormat(categoryValue.Position);
                    }
                    categoryPoint.SetTitleText(text);
                    categoryPoint.SetIsVisible(hidden);
                    if (categoryValue.ValueKind == ValueKind8.String) {
                        categoryPoint.SetIsCategoryText(true);
                    }
                    // A null value under Gap marks the point dirty. The continue also skips the
                    // type switch and the last-point check for that index.
                    if (categoryValue.IsNull && Sheet.DisplayBlanksAs() == AlignKind.Gap) {
                        item.PointsRef().GetPoint(pointIndex).SetIsDirty(true);
                        continue;
                    }
                    // String values mark the point dirty. A Date or DateTime value forces the
                    // whole series to be renumbered afterward.
                    switch (categoryValue.ValueKind) {
                    case ValueKind8.String:
                        categoryPoint.SetIsDirty(true);
                        break;
                    case ValueKind8.Date:
                    case ValueKind8.DateTime:
                        renumber = true;
                        break;
                    }
                    if (pointIndex == item.PointsRef().Count - 1) {
                        break;
                    }
                }
                // Trailing points are trimmed only when the collection is a SampleCollection2.
                // Going back from the end, a point is removed while its cached value is the ""
                // literal (compared by reference) or its primary style is Blank. The first point,
                // index 0, is never removed.
                SampleCollection2 samples = (object)item.PointsRef() as SampleCollection2;
                if (samples != null) {
                    for (int last = item.PointsRef().Count - 1; last >= 1; last--) {
                        if (item.PointsRef().GetPoint(last).GetCachedValue() != (object)""
                            && item.PointsRef().GetPoint(last).GetPrimaryStyle() != ConnectorKind.Blank) {
                            break;
                        }
                        samples.RemoveAt(last);
                    }
                }
            }
            // Renumbering clears the dirty and category-text flags and sets 1-based scale factors,
            // so three points get 1, 2 and 3. Auto-shape kinds also get a horizontal bar width of
            // 1.
            if (renumber) {
                for (int index = 0; index < item.PointsRef().Count; index++) {
                    IWorkbookObject numbered = item.PointsRef().GetPoint(index);
                    numbered.SetIsDirty(false);
                    numbered.SetIsCategoryText(false);
                    numbered.SetScaleFactor((index + 1));
                }
                if (ShapeCollection2.IsAutoShapeType(entry.ValueKind())) {
                    Output.HorizontalBarView().SetWidth(1d);
                }
            }
        }

        // The third formula gives each point, in order, its minimum value and label text, and
        // stops after the last point. The enumerator is disposed in finally, just as a foreach
        // loop would do.
        if (ShapeCollection2.IsAutoShapeType(entry.ValueKind()) && entry.UpperBoundFormula() != null) {
            item.DepthPercent(entry.Precision);
            item.ShowDropLines(entry.HasRichValue);
            item.Layout(Formatter.ToFlagKind(entry.RichValue));
            values = entry.UpperBoundFormula().ReadValues(true, HasContent, ref hasArray);
            int position = 0;
            IEnumerator enumerator = values.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    CellValue2 value = (CellValue2)enumerator.Current;
                    int current = position;
                    double number;
                    TryParseNumber(value, out number);
                    IWorkbookObject target = item.PointsRef().GetPoint(current);
                    target.SetMinimumValue(number);
                    text = value.Text;
                    if ((text == null || text == "") && value.Position != 0) {
                        text = RenderSettings.Document().Settings().GetFormat(value.Position);
                    }
                    target.SetLabelText(text);
                    target.SetIsSelected(hidden);
                    position++;
                    if (current == item.PointsRef().Count - 1) {
                        break;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        if (IsFunctionCode(entry.ValueKind())) {
            WriteRunProperties(entry.FormatProperties(), item.ShapePropertiesRef());
        }
        // When the entry has no format data or range of its own, the plot span or legend of the
        // current record is used in its place.
        if (entry.PeekFormatData() != null) {
            WriteTextRun(entry.FormatData(), item.ErrorBarsRef());
        }
        else if (entry.CurrentRecord().GetPlotSpan() != null) {
            WriteTextRun(entry.CurrentRecord().GetPlotSpan(), item.ErrorBarsRef());
        }
        if (entry.PeekRange() != null) {
            WriteBorder(entry.MaxBound, item.MarkerFormatRef());
        }
        else if (entry.CurrentRecord().GetLegend() != null) {
            WriteBorder(entry.CurrentRecord().GetLegend(), item.MarkerFormatRef());
        }

        // Per-point formatting is written either from the text run, passing each point's index, or
        // when any fill, line, kind, color or bound is not default. Doughnut and pie charts also
        // format the default point; with the text run it is given index Count, one past the last
        // point.
        bool hasCustomPoints = false;
        if (entry.PeekTextRun() != null) {
            hasCustomPoints = true;
            for (int index = 0; index < item.PointsRef().Count; index++) {
                WriteNodeAtLevel(entry, item.PointsRef().GetPoint(index), index);
            }
            if (Sheet.ChartKind == FunctionId.Doughnut || Sheet.ChartKind == FunctionId.Pie) {
                WriteNodeAtLevel(entry, item.DefaultPointRef(), item.PointsRef().Count);
            }
        }
        else if ((entry.PeekRange() != null && !entry.MaxBound.IsAutomatic())
            || (entry.PeekFormatData() != null && entry.FormatData().ColorInfo().GetMode() != 0)
            || (entry.PeekFormatProperties() != null && entry.FormatProperties().Kind != 0)
            || (entry.PeekFormatProperties() != null && entry.FormatProperties().Line.ColorType() != 0)
            || (entry.PeekFormatProperties() != null && entry.FormatProperties().FillKind != 0)) {
            hasCustomPoints = true;
            for (int index = 0; index < item.PointsRef().Count; index++) {
                WriteNode(entry, item.PointsRef().GetPoint(index));
            }
            if (Sheet.ChartKind == FunctionId.Doughnut || Sheet.ChartKind == FunctionId.Pie) {
                WriteNode(entry, item.DefaultPointRef());
            }
        }

        // When the shape properties format is not Automatic, marker variants are reduced to their
        // plain kinds: LineMarkers becomes Line and ScatterMarkers becomes Scatter. Other kinds
        // stay as they are.
        if (item.ShapePropertiesRef().Format() != ImageFormat2.Automatic) {
            PatternKind2 chartKind = item.NextToken();
            switch (chartKind) {
            case PatternKind2.LineMarkers:
                item.NextToken(PatternKind2.Line);
                break;
            case PatternKind2.ScatterMarkers:
                item.NextToken(PatternKind2.Scatter);
                break;
            }
        }

        item.IsSmooth(entry.IsWrapped);
        item.IsInvertedFlag(entry.IsHidden);
        // The merge region always goes to the item stream, but it is copied onto each point only
        // when no per-point formatting was written above.
        if (entry.PeekMergeRegion() != null) {
            WriteDrawingObject(entry.MergeRegion(), item.Stream(), entry.ValueKind());
            if (!hasCustomPoints) {
                for (int index = 0; index < item.PointsRef().Count; index++) {
                    WriteDrawingObject(entry.MergeRegion(), item.PointsRef().GetPoint(index).GetDrawingTarget(), entry.ValueKind());
                }
            }
        }
        if (entry.PeekPrimaryFormulaSettings() != null) {
            WriteCellFormat(entry.PrimaryFormulaSettings, item.FillFormatRef());
        }
        if (entry.PeekSecondaryFormulaSettings() != null) {
            WriteCellFormat(entry.SecondaryFormulaSettings, item.BorderFormatRef());
        }
        // Each flag below is copied as it is, and its matching format is written only when the
        // flag is true.
        item.HasShadow(entry.IsFilled);
        item.IsHidden(entry.IsVerticalText);
        if (entry.IsVerticalText) {
            WriteBorder(entry.ProtectionValue, item.LineFormatRef());
        }
        item.IsExploded(entry.IsShrinkToFit);
        if (entry.IsShrinkToFit) {
            WriteBorder(entry.IndentValue, item.LabelFormatRef());
        }
        item.IsEnabled(entry.HasSpill);
        if (entry.HasSpill) {
            WriteBorder(entry.SourceValue, item.AreaFormatRef());
        }
        item.IsPlotOrderFixed(entry.IsProtected);
        if (entry.IsProtected) {
            WriteNodeChildren(entry.Border, item.CategoryLabelsRef());
            WriteNodeChildren(entry.BottomBorder, item.ValueLabelsRef());
        }
        item.GapWidth(entry.FontIndex);
        item.Overlap(entry.XfIndex);
        item.Rotation(entry.NumberFormatIndex);
        item.HoleSize(entry.AutoSizeWidth);
        item.SecondPlotSize(entry.PrefixIndex);
        // Transparency is copied only when the entry has no merged range.
        if (!entry.HasMergedRange) {
            item.Transparency(entry.IndentLevel);
        }
        // Numeric entries get marker None and leave the bubble size untouched. Other entries take
        // both the marker and the bubble size from the entry.
        if (entry.IsNumeric) {
            item.MarkerShape(ErrorCode7.None);
        }
        else {
            item.MarkerShape(Formatter.ToFormatKind(entry.DataValue));
            item.BubbleSize(entry.NumericValue);
        }
        item.ShowLeaderLines(entry.IsRotated);
        if (entry.IsRotated) {
            WriteBorder(entry.RotationValue, item.SurfaceFormatRef());
        }
        item.Order(entry.RowIndex);
        item.ZOrder(entry.IndexOfSelf);
        // The selection flag is copied only when CanRender is false.
        if (!CanRender) {
            item.IsSelected(entry.IsReadOnly);
        }
        item.IsReversed(entry.IsLocked);
    }
}
