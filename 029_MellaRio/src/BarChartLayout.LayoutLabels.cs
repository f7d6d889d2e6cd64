/*
 * Lays out and draws bars and their labels for a percent-stacked bar chart and for a bar variant
 * with depth, taking geometry from the preview's value axis, category axis and header band.
 * LayoutLabels computes the value-axis baseline and either walks evenly spaced categories itself
 * or, for a vertical category axis, hands off to LayoutLabelsBackward, which places each category
 * by its unit distance from the category-axis minimum. For each category, both stacked paths turn
 * every series point into a plot record, keep the records ordered through InsertSorted, render
 * them with a shared scale and then draw the collected labels. LayoutLabelsRadial picks the order
 * of series and categories from the ShadowSize angle and draws each label as soon as its point is
 * placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal partial struct BarChartLayout
{
  /// <summary>
  /// categoryCount splits the band width into equal slots; with zero categories the loop body never
  /// runs.
  /// </summary>
  internal static void LayoutLabels(Canvas canvas, PagePreview preview, double baseValue, int categoryCount)
  {
    SegmentCollection segments = preview.PageListHost();
    LogarithmicAxis valueAxis = preview.RulerTopHost();
    LogarithmicAxis categoryAxis = preview.HorizontalBar();
    float baseline;
    // The baseline sits below Top by the margin's share of the axis span times Inset: LeftMargin
    // 100, BottomMargin 0 and Inset 200 give Top - 200 when FitToPage is set, else Top - 0.
    if (preview.RulerTopHost().FitToPage())
      baseline = preview.HeaderBandHost().Top() - (float) Math.Abs(valueAxis.LeftMargin() / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin())) * preview.HeaderBandHost().Inset();
    else
      baseline = preview.HeaderBandHost().Top() - (float) Math.Abs(valueAxis.BottomMargin() / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin())) * preview.HeaderBandHost().Inset();
    if (categoryAxis.Orientation() == Orientation2.Vertical)
    {
      LayoutLabelsBackward(canvas, preview, baseline, baseValue);
      return;
    }
    ArrayList labels = new ArrayList();
    float slotWidth = preview.HeaderBandHost().Width() / categoryCount;
    float barWidth = preview.HeaderBandHost().ComputeOffset(false, categoryCount, 1);
    float top = preview.HeaderBandHost().ScaledHeight();
    // The gap is a percentage of the bar width: barWidth 40 with GapVertical 50 gives a gap of 20,
    // so each bar starts 10 into its slot.
    float gap = barWidth * preview.GapVertical() / 100f;
    for (int category = 0; category < categoryCount; category++)
    {
      int slot = category;
      // A ShadowSize over 180 walks the slots right to left: with 4 categories, category 0 maps to
      // slot 3.
      if (preview.ShadowSize() > 180)
        slot = categoryCount - 1 - category;
      float x = preview.HeaderBandHost().Left() + slotWidth * slot + gap / 2f;
      ArrayList plots = new ArrayList();
      IList seriesList = segments.GetSortedCopy();
      for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
      {
        ChartSeries2 series = (ChartSeries2) seriesList[seriesPosition];
        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        int pointIndex = slot;
        // A category axis with FitToPage mirrors the slot again to choose the data point, so slot
        // 3 reads point 0 and the two mirrors can cancel.
        if (categoryAxis.FitToPage())
          pointIndex = categoryCount - 1 - slot;
        LayoutNode node = points.GetSample(pointIndex);
        // Missing or expanded points get neither a bar nor a label.
        if (node == null || node.GetIsExpanded())
          continue;
        double total = RenderHelpers.SumAbsoluteValues(seriesList, pointIndex);
        // A zero total skips the point, which keeps the percentage scaling below from dividing by
        // zero.
        if (total == 0d)
          continue;
        double value = node.GetWidthValue();
        double start;
        // TryDistributeByPercent may rewrite value and supplies the stack start; when it returns
        // false the point is dropped.
        if (!RenderHelpers.TryDistributeByPercent(ref value, out start, seriesList, seriesPosition, pointIndex, valueAxis, total))
          continue;
        // Value becomes a percent of the total, then a share of the axis span, then pixels: value
        // 25, total 100, span 100 and Inset 200 give 25, then 0.25, then 50; a start of 75 gives
        // an end of 150.
        float height = (float) value * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
        float end = (float) start * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
        float y;
        // With those numbers y is baseline + 100; without FitToPage y is baseline - 100 and the
        // height is flipped to -50 so the bar grows the other way.
        if (valueAxis.FitToPage())
        {
          y = baseline + (end - height);
        }
        else
        {
          y = baseline - (end - height);
          height = -height;
        }
        // RenderPlot unpacks this array by position and type (node, float x, y, height, double
        // start), so the order and types must stay in step with that loop.
        object[] plot = new object[5]
        {
          node,
          x,
          y,
          height,
          start
        };
        // Plots are only rendered once every series for this category has been placed, in the
        // order InsertSorted leaves them.
        InsertSorted(value, plot, plots, valueAxis);
        PointF position = ComputeNodePosition(preview, x, barWidth, top, y, height);
        labels.Add(new object[3]
        {
          seriesIndex,
          pointIndex,
          position
        });
      }
      // Scale starts at 1 for each category and is passed by ref, so the RenderPlot calls within
      // one category share and may update it.
      double scale = 1d;
      for (int plotIndex = 0; plotIndex < plots.Count; plotIndex++)
      {
        object[] plot = (object[]) plots[plotIndex];
        LayoutNode plotNode = (LayoutNode) plot[0];
        RenderPlot(canvas, plotNode, preview, (float) plot[1], barWidth, top, (float) plot[2], (float) plot[3], (double) plot[4], ref scale);
      }
      plots.Clear();
      // Labels are drawn after the category's plots and then cleared, so each DrawNodes call gets
      // only that category's entries.
      DrawNodes(canvas, preview, labels);
      labels.Clear();
    }
  }

  /// <summary>
  /// Unlike LayoutLabels, slots come from the category axis's unit range rather than from a
  /// caller's count, so categories can leave empty slots between them.
  /// </summary>
  private static void LayoutLabelsBackward(Canvas canvas, PagePreview preview, float baseline, double baseValue)
  {
    SegmentCollection segments = preview.PageListHost();
    LogarithmicAxis valueAxis = preview.RulerTopHost();
    LogarithmicAxis categoryAxis = preview.HorizontalBar();
    ArrayList labels = new ArrayList();
    int maximum = (int) categoryAxis.LeftMargin();
    int minimum = (int) categoryAxis.BottomMargin();
    ValueRange range = categoryAxis.Kind();
    // The slot count spans both ends of the range: a unit difference of 6 between maximum and
    // minimum gives 7 slots.
    int slotCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty()) + 1;
    float slotWidth = preview.HeaderBandHost().Width() / slotCount;
    float barWidth = preview.HeaderBandHost().ComputeOffset(false, slotCount, 1);
    float top = preview.HeaderBandHost().ScaledHeight();
    float gap = barWidth * preview.GapVertical() / 100f;
    // The category count here is the length of the flattened primary list, not a parameter.
    ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
    int categoryCount = categories.Count;
    for (int category = 0; category < categoryCount; category++)
    {
      int slot = category;
      if (preview.ShadowSize() > 180)
        slot = categoryCount - 1 - category;
      // Each category must print as an integer; int.Parse throws FormatException for any other
      // text.
      int key = int.Parse(categories[slot].ToString());
      key = LabelRenderer.TruncateToUnit(range, key, preview.IsDirty());
      // A key truncated to its unit lands in the slot matching its unit distance from the axis
      // minimum, so keys 2 and 5 units from it fill slots 2 and 5 and leave slots 3 and 4 empty.
      int slotPosition = LabelRenderer.GetUnitDifference(range, key, (int) categoryAxis.BottomMargin(), preview.IsDirty());
      float offset = (float) (slotWidth * slotPosition);
      float x = preview.HeaderBandHost().Left() + gap / 2f + offset;
      ArrayList plots = new ArrayList();
      IList seriesList = segments.GetSortedCopy();
      for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
      {
        ChartSeries2 series = (ChartSeries2) seriesList[seriesPosition];
        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        // The data point is still chosen by list position, while x follows the key's slot
        // position.
        int pointIndex = slot;
        if (categoryAxis.FitToPage())
          pointIndex = categoryCount - 1 - slot;
        LayoutNode node = points.GetSample(pointIndex);
        if (node == null || node.GetIsExpanded())
          continue;
        double total = RenderHelpers.SumAbsoluteValues(seriesList, pointIndex);
        if (total == 0d)
          continue;
        double value = node.GetWidthValue();
        double start;
        if (!RenderHelpers.TryDistributeByPercent(ref value, out start, seriesList, seriesPosition, pointIndex, valueAxis, total))
          continue;
        float height = (float) value * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
        float end = (float) start * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
        float y;
        if (valueAxis.FitToPage())
        {
          y = baseline + (end - height);
        }
        else
        {
          y = baseline - (end - height);
          height = -height;
        }
        object[] plot = new object[5]
        {
          node,
          x,
          y,
          height,
          start
        };
        InsertSorted(value, plot, plots, valueAxis);
        PointF position = ComputeNodePosition(preview, x, barWidth, top, y, height);
        labels.Add(new object[3]
        {
          seriesIndex,
          pointIndex,
          position
        });
      }
      double scale = 1d;
      for (int plotIndex = 0; plotIndex < plots.Count; plotIndex++)
      {
        object[] plot = (object[]) plots[plotIndex];
        LayoutNode plotNode = (LayoutNode) plot[0];
        RenderPlot(canvas, plotNode, preview, (float) plot[1], barWidth, top, (float) plot[2], (float) plot[3], (double) plot[4], ref scale);
      }
      plots.Clear();
      DrawNodes(canvas, preview, labels);
      labels.Clear();
    }
  }

  /// <summary>
  /// The baseline comes from the caller here instead of being computed from the value axis.
  /// </summary>
  internal static void LayoutLabelsRadial(
    Canvas canvas,
    PagePreview preview,
    float baseline,
    double baseValue,
    int categoryCount)
  {
    SegmentCollection segments = preview.PageListHost();
    LogarithmicAxis valueAxis = preview.RulerTopHost();
    LogarithmicAxis categoryAxis = preview.HorizontalBar();
    if (categoryAxis.Orientation() == Orientation2.Vertical)
    {
      LayoutSunburst(canvas, preview, baseline, baseValue);
      return;
    }
    // ZoomWidth, ZoomHeight and GapVertical are percentages turned into ratios.
    float overlapRatio = preview.ZoomWidth() / 100f;
    float spacingRatio = preview.ZoomHeight() / 100f;
    float gapRatio = preview.GapVertical() / 100f;
    ArrayList labels = new ArrayList();
    float slotWidth = preview.HeaderBandHost().Width() / categoryCount;
    // Bar plus gap fills the slot: slotWidth 60 with gapRatio 0.5 gives barWidth 40 and gap 20.
    float barWidth = slotWidth / (1f + gapRatio);
    float gap = barWidth * gapRatio;
    // Depth is a share of the slot width, reduced as the spacing ratio grows: slotWidth 60,
    // overlap 0.5 and spacing 0.5 give 20.
    float depth = slotWidth * overlapRatio / (1f + spacingRatio);
    IList seriesList = segments.GetSortedCopy();
    // ShadowSize in [0,90) or [180,270) walks series in the outer loop; [90,180) or [270,360)
    // walks categories outer; any other value draws nothing.
    if ((preview.ShadowSize() >= 0 && preview.ShadowSize() < 90) || (preview.ShadowSize() >= 180 && preview.ShadowSize() < 270))
    {
      for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
      {
        // Series run last to first by default, flip to first to last from 180, and flip again when
        // CornerBarHost has FitToPage: with 3 series and ShadowSize 45, step 0 draws position 2.
        int seriesPosition = seriesList.Count - 1 - seriesStep;
        if (preview.ShadowSize() >= 180)
          seriesPosition = seriesList.Count - 1 - seriesPosition;
        if (preview.CornerBarHost().FitToPage())
          seriesPosition = seriesList.Count - 1 - seriesPosition;
        ChartSeries2 series = (ChartSeries2) seriesList[seriesPosition];
        int seriesIndex = series.SeriesIndex();
        SampleCollection2 points = series.Points();
        for (int category = 0; category < categoryCount; category++)
        {
          int slot = category;
          if (preview.ShadowSize() >= 180)
            slot = categoryCount - 1 - slot;
          float x = slotWidth * slot + gap / 2f;
          x = preview.HeaderBandHost().Left() + x;
          int pointIndex = slot;
          if (categoryAxis.FitToPage())
            pointIndex = categoryCount - 1 - slot;
          LayoutNode node = points.GetSample(pointIndex);
          if (node == null || node.GetIsExpanded())
            continue;
          // Height is the gap between baseValue and the log of the point value, scaled by the axis
          // span and Inset, then negated when the value axis has FitToPage.
          double value = valueAxis.ToLog(node.GetWidthValue());
          float height = (float) RenderHelpers.SubtractWithPrecision(baseValue, value) / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
          if (valueAxis.FitToPage())
            height = -height;
          // The series number passed here and to ComputeShadowPoint is one-based.
          PlaceSeriesLabels(canvas, node, preview, baseline, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count);
          // The sign of the final height marks the label as negative, and that flag travels with
          // the label as a fourth element.
          bool isNegative = RenderHelpers.SubtractWithPrecision((double) height, 0d) < 0d;
          PointF position = ComputeShadowPoint(preview, baseline, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count, isNegative);
          // Each point draws its own single label at once, so the list is emptied before the entry
          // is added.
          labels.Clear();
          labels.Add(new object[4]
          {
            seriesIndex,
            pointIndex,
            position,
            isNegative
          });
          DrawNodes(canvas, preview, labels);
        }
      }
    }
    else if ((preview.ShadowSize() >= 90 && preview.ShadowSize() < 180) || (preview.ShadowSize() >= 270 && preview.ShadowSize() < 360))
    {
      // Here each category is completed across all series before the next, with categories
      // reversed from 270.
      for (int category = 0; category < categoryCount; category++)
      {
        int slot = category;
        if (preview.ShadowSize() >= 270)
          slot = categoryCount - 1 - slot;
        for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
        {
          // Series run first to last, reversed from 270, and reversed again when CornerBarHost has
          // FitToPage.
          int seriesPosition = seriesStep;
          if (preview.ShadowSize() >= 270)
            seriesPosition = seriesList.Count - 1 - seriesPosition;
          if (preview.CornerBarHost().FitToPage())
            seriesPosition = seriesList.Count - 1 - seriesPosition;
          ChartSeries2 series = (ChartSeries2) seriesList[seriesPosition];
          int seriesIndex = series.SeriesIndex();
          float x = slotWidth * slot + gap / 2f;
          x = preview.HeaderBandHost().Left() + x;
          SampleCollection2 points = series.Points();
          int pointIndex = slot;
          if (categoryAxis.FitToPage())
            pointIndex = categoryCount - 1 - slot;
          LayoutNode node = points.GetSample(pointIndex);
          if (node == null || node.GetIsExpanded())
            continue;
          double value = valueAxis.ToLog(node.GetWidthValue());
          float height = (float) RenderHelpers.SubtractWithPrecision(baseValue, value) / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
          if (valueAxis.FitToPage())
            height = -height;
          PlaceSeriesLabels(canvas, node, preview, baseline, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count);
          bool isNegative = RenderHelpers.SubtractWithPrecision((double) height, 0d) < 0d;
          PointF position = ComputeShadowPoint(preview, baseline, height, x, barWidth, depth, seriesIndex + 1, seriesList.Count, isNegative);
          labels.Clear();
          labels.Add(new object[4]
          {
            seriesIndex,
            pointIndex,
            position,
            isNegative
          });
          DrawNodes(canvas, preview, labels);
        }
      }
    }
  }
}
