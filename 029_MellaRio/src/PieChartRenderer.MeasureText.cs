/*
 * Computes the size a pie-chart data label needs for one segment and point. It picks the series'
 * point, chooses the horizontal or vertical axis and category list by the series' axis kind, and
 * formats category, value and percent text from the label options. It then joins the enabled parts
 * with a separator and measures the result through the rotated-text helper. Empty text yields a
 * zero size; otherwise padding is added, plus the key width when the expanded flag is set.
 */
using System;

#pragma warning disable CS0618

internal partial struct PieChartRenderer
{
  internal static System.Drawing.SizeF MeasureText(Canvas A_0, SegmentCollection A_1, int A_2, int A_3, double A_4, float A_5, float A_6, double A_7)
  {
    ChartSeries2 series = A_1.SegmentAt(A_2);
    PagePreview workbook = series.Workbook();
    LayoutNode point = series.Points().GetSample(A_3);
    // A null sample for index A_3 falls back to the series' current point, so the options below
    // are read from a non-null point.
    if (point == null)
      point = series.CurrentPoint();
    AxisKind axisKind = series.Visibility();
    LogarithmicAxis axis;
    System.Collections.ArrayList arrayList;
    if (axisKind == AxisKind.Horizontal)
    {
      axis = workbook.HorizontalBar();
      arrayList = workbook.PageListHost().PrimaryList;
    }
    else
    {
      axis = workbook.VerticalBar();
      arrayList = workbook.PageListHost().SecondaryList;
    }
    DataLabelRenderer options = point.GetFooterElement();
    string seriesName = series.Name();
    string categoryFormat = "";
    // Category format and hasValue come only from a list entry at an in-range A_3; for A_3 = -1 or
    // A_3 >= Count, the format stays "" and hasValue stays false.
    if (A_3 >= 0 && A_3 < arrayList.Count)
      categoryFormat = ((ModelNode) arrayList[A_3]).GetName();
    bool hasValue = A_3 >= 0 && A_3 < arrayList.Count && ((ModelNode) arrayList[A_3]).HasValue();
    string categoryText;
    if (A_3 >= 0 && A_3 < axis.values.Count)
      categoryText = CellTextRenderer.FormatValue(workbook.RendererHost(), axis.values[A_3], categoryFormat, hasValue);
    else
      categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
    // When either flag is set, the value is formatted with the point's own format and flag instead
    // of the options' text.
    bool useSourceFormat = options.GetIsActive() || options.GetIsDirty();
    string valueFormat = options.GetIsDirty() ? "" : options.GetText();
    string valueText;
    // Index -1 formats the passed-in A_7 instead of a point value.
    if (A_3 == -1)
      valueText = CellTextRenderer.FormatValue(workbook.RendererHost(), A_7, valueFormat, options.GetIsExpanded());
    else if (useSourceFormat)
      valueText = CellTextRenderer.FormatValue(workbook.RendererHost(), point.GetWidthValue(), point.GetSubtitleText(), point.GetIsEnabled());
    else
      valueText = CellTextRenderer.FormatValue(workbook.RendererHost(), point.GetWidthValue(), valueFormat, options.GetIsExpanded());
    string percentText;
    if (options.GetIsActive())
    {
      percentText = CellTextRenderer.FormatValue(workbook.RendererHost(), (object) A_4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), false);
    }
    else
    {
      string percentFormat = options.GetText() == "" ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) : options.GetText();
      percentText = CellTextRenderer.FormatValue(workbook.RendererHost(), A_4, percentFormat, options.GetIsExpanded());
    }
    string separator = CellTextRenderer.FormatCellText(options);
    System.Drawing.Font font = options.Source().Font();
    int num = options.GetIndex();
    PatternKind horizontalAlign = options.GetHorizontalAlign();
    PatternKind verticalAlign = options.GetVerticalAlign();
    System.Drawing.SizeF keySize = new System.Drawing.SizeF((float) options.GetLayoutMode(), (float) options.GetLineHeight());
    string text = "";
    // A non-null caption replaces the composed text entirely. Otherwise parts are appended in the
    // order series name, category, value, percent, and each takes a separator only when text is
    // already non-empty. For example, with only category and percent on, the result is category +
    // separator + percent.
    if (options.GetCaption() != null)
    {
      text = options.GetCaption();
    }
    else
    {
      if (options.GetIsBusy())
        text += seriesName;
      if (options.GetIsModified())
      {
        if (text != "")
          text += separator;
        text += categoryText;
      }
      if (options.GetIsLocked())
      {
        if (text != "")
          text += separator;
        text += valueText;
      }
      if (options.GetIsDirty())
      {
        if (text != "")
          text += separator;
        text += percentText;
      }
    }
    System.Drawing.SizeF area = new System.Drawing.SizeF(A_5, A_6);
    System.Drawing.Size size = RotatedTextHelper.MeasureRotatedTextArea(A_0, text, num, font, area, horizontalAlign, verticalAlign);
    // Measuring runs before this check, but empty text still returns 0 by 0 with no padding.
    if (text == "")
      return new System.Drawing.SizeF(0f, 0f);
    System.Drawing.SizeF sizeF;
    if (options.GetIsExpanded())
      sizeF = new System.Drawing.SizeF((float) size.Width + keySize.Width, (float) size.Height);
    else
      sizeF = new System.Drawing.SizeF((float) size.Width, (float) size.Height);
    // Height always gets padding on both sides; width gets it only when expanded, together with
    // the key width added above.
    if (options.GetIsExpanded())
      sizeF.Width += 2 * CellTextRenderer.Padding;
    sizeF.Height += 2 * CellTextRenderer.Padding;
    return sizeF;
  }
}
