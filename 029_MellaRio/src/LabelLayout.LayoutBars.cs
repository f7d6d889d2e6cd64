internal partial struct LabelLayout
{
  /// <summary>
  /// Lays out one series of a 100% stacked column chart inside bounds, draws each visible bar and
  /// returns an ArrayList of five-element object arrays for label placement; a horizontal category
  /// axis hands the work to LayoutRows instead.
  /// </summary>
  internal static System.Collections.ArrayList LayoutBars(
    Canvas canvas,
    ChartSeriesGroup group,
    System.Drawing.Rectangle bounds,
    int categoryCount)
  {
    ChartView view = group.lcm();
    AxisKind axisKind = group.GetLayoutMode();
    PatternKind2 pattern = PatternKind2.Stacked;
    ElementList seriesList = view.GetDataSeries();
    ChartLayout categoryAxis;
    ChartLayout valueAxis;
    int groupCount;
    // The layout mode picks which pair of axes is used and counts only the stacked series on that
    // side, so groupCount is the number of bar positions sharing one slot.
    if (axisKind == AxisKind.Primary)
    {
      categoryAxis = view.GetXAxis();
      valueAxis = view.GetTitleBox();
      groupCount = seriesList.CountByKindAndTag(AxisKind.Primary, pattern);
    }
    else
    {
      categoryAxis = view.GetYAxis();
      valueAxis = view.GetLegend();
      groupCount = seriesList.CountByKindAndTag(AxisKind.Secondary, pattern);
    }
    if (categoryAxis.PrimaryScale() == Orientation2.Horizontal)
      return LayoutRows(canvas, group, bounds);
    float baseline;
    // Places the value-axis zero line by the share of the axis span below zero, measured from the
    // bottom, or from the top when the axis is flipped.
    if (valueAxis.FitToPage())
      baseline = bounds.Bottom - (float) valueAxis.LeftMargin() / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
    else
      baseline = bounds.Y + (float) valueAxis.LeftMargin() / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
    float overlap = group.Overlap() / 100f;
    float gapWidth = group.GapWidth() / 100f;
    System.Collections.ArrayList result = new System.Collections.ArrayList();
    int slots;
    int count = categoryCount;
    if (categoryAxis.isPrinting)
      count = (int) categoryAxis.LeftMargin();
    // Bars sit between tick marks when slots equal the category count; otherwise they centre on
    // ticks, using count - 1 slots (at least 1). For 5 categories over a width of 400 that gives 4
    // slots of 100.
    if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
    {
      slots = count;
    }
    else
    {
      slots = count - 1;
      if (slots == 0)
        slots = 1;
    }
    double slotWidth = (double) bounds.Width / (double) slots;
    System.Collections.IList stacked = seriesList.CollectMatches(axisKind, new PatternKind2[1]{ pattern });
    // The group's place among the matching stacked series decides its horizontal shift; a group
    // not found among them yields an empty result.
    int position = seriesList.IndexOfMatch(group, axisKind, new PatternKind2[1]{ pattern });
    if (position == -1)
      return result;
    int seriesIndex = group.GetIndex();
    SampleCollection samples = group.lcu();
    System.Collections.ArrayList placed = new System.Collections.ArrayList();
    for (int index = 0; index < samples.Count; ++index)
    {
      ShapeElement sample = samples.ncx(index);
      // With 3 groups, overlap 0 and gap width 1.5, a 100-wide slot gives bars 100 / 4.5 ≈ 22.2
      // wide, so position 1 shifts by 22.2 after half the gap.
      float barWidth = (float) slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
      float overlapWidth = barWidth * overlap;
      float gapSpace = barWidth * gapWidth;
      float shift = position * (barWidth - overlapWidth);
      float left = (float) slotWidth * index + gapSpace / 2f + shift;
      // Tick-centred slots are pulled back half a slot so the first category sits on the left
      // edge.
      if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
        left -= (float) (slotWidth / 2d);
      if (categoryAxis.FitToPage())
        left = bounds.X + bounds.Width - left - barWidth;
      else
        left = bounds.X + left;
      System.Collections.ArrayList leaderRects = new System.Collections.ArrayList();
      double value = sample.GetWidthValue();
      double offset = value;
      double total = 0d;
      // offset starts at this value and adds only earlier series of the same sign, so positive and
      // negative parts stack away from the baseline separately and offset marks the bar's far end.
      if (value >= 0d)
      {
        for (int k = 0; k < position; ++k)
        {
          ShapeElement previous = ((ChartSeriesGroup) stacked[k]).lcu().ncx(index);
          if (previous != null)
          {
            double previousValue = previous.GetWidthValue();
            if (previousValue > 0d)
              offset += previousValue;
          }
        }
      }
      else
      {
        for (int k = 0; k < position; ++k)
        {
          ShapeElement previous = ((ChartSeriesGroup) stacked[k]).lcu().ncx(index);
          if (previous != null)
          {
            double previousValue = previous.GetWidthValue();
            if (previousValue <= 0d)
              offset += previousValue;
          }
        }
      }
      // total sums absolute values across every stacked series at this index, so each bar is a
      // percentage of the whole stack; a zero total leaves the category undrawn and unrecorded.
      for (int k = 0; k < stacked.Count; ++k)
      {
        ShapeElement item = ((ChartSeriesGroup) stacked[k]).lcu().ncx(index);
        if (item != null)
        {
          double itemValue = item.GetWidthValue();
          total += System.Math.Abs(itemValue);
        }
      }
      if (total == 0d)
        continue;
      // A value of 30 in a total of 120 is 25 units, scaled by the value axis span into pixels of
      // bounds.Height.
      float height = (float) System.Math.Abs(value) * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
      float top = (float) System.Math.Abs(offset) * 100f / (float) total / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
      bool isEmpty = false;
      if (height == 0f)
        isEmpty = true;
      ChartSeries3 errorBars = group.GetFillSeries();
      if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal)
      {
        // The error bar is anchored at the bar's centre and then moved from the baseline to the
        // far end of the stack.
        System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
        double plus = 0d;
        double minus = 0d;
        switch (errorBars.Bounds())
        {
          case StepKind2.Custom:
            // Custom amounts fall back to 0 when their lists are shorter than the sample index.
            if (errorBars.Items().Count > index)
              plus = errorBars.ToDouble(errorBars.Items()[index]);
            else
              plus = 0d;
            if (errorBars.Values().Count > index)
              minus = errorBars.ToDouble(errorBars.Values()[index]);
            else
              minus = 0d;
            break;
          case StepKind2.FixedValue:
            plus = errorBars.Weight();
            minus = plus;
            break;
          case StepKind2.Percentage:
            plus = errorBars.Weight() * System.Math.Abs(value) / 100d;
            minus = plus;
            break;
        }
        // Error amounts are turned into the same percentage-of-total units as the bar heights.
        minus = minus * 100d / total;
        plus = plus * 100d / total;
        float plusHeight = (float) plus / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        float minusHeight = (float) minus / (float) (valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
        if (valueAxis.FitToPage())
        {
          if (value < 0d)
            anchor.Y -= top;
          else
            anchor.Y += top;
        }
        else
        {
          if (value < 0d)
            anchor.Y += top;
          else
            anchor.Y -= top;
        }
        errorBars.AddPoint(anchor, plusHeight, minusHeight);
      }
      // Turns the far-end distance into the rectangle's upper edge, taking axis direction and the
      // value's sign into account.
      if (valueAxis.FitToPage())
      {
        if (value < 0d)
          top = baseline - top;
        else
          top = baseline + top - height;
      }
      else
      {
        if (value < 0d)
          top = baseline + top - height;
        else
          top = baseline - top;
      }
      if (sample.CommandQueue().HasMode())
        height--;
      // One pixel is added to the height, less the one taken away above, so bars with that mode
      // keep their computed height.
      System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, barWidth, height + 1f);
      // Clips the rectangle vertically to bounds, with one pixel of tolerance at the bottom.
      if (rect.Y < bounds.Y)
      {
        rect.Height -= bounds.Y - rect.Y;
        rect.Y = bounds.Y;
      }
      if (rect.Bottom > bounds.Bottom + 1)
        rect.Height -= rect.Bottom - bounds.Bottom;
      if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
      {
        if (rect.X < bounds.X)
        {
          rect.Width -= bounds.X - rect.X;
          rect.X = bounds.X;
        }
        else if (rect.Right > bounds.Right)
        {
          rect.Width -= rect.Right - bounds.Right;
        }
        // After horizontal clipping a bar is kept only if roughly a third of its width remains;
        // for a 22-wide bar the clipped width must be at least 6.
        if (rect.Width + 1f >= (barWidth - 1f) / 3f)
        {
          // Zero-height bars are not painted but are still recorded for labels.
          if (!isEmpty)
            DrawLabelCell(canvas, sample, rect, view.GetPalette(group.IsSelected()).GetColor(seriesIndex), baseline, valueAxis);
          object[] entry = new object[5];
          bool below;
          // below is true when the bar's centre lies above the baseline; for a zero value it
          // follows the value axis direction.
          if (rect.Y + rect.Height / 2f < baseline)
            below = true;
          else if (value != 0d)
            below = false;
          else
            below = !valueAxis.FitToPage();
          // Entry layout: series index, sample index, rectangle, category axis, below flag. Pinned
          // samples are left out of the result.
          entry[0] = seriesIndex;
          entry[1] = index;
          entry[2] = rect;
          entry[3] = categoryAxis;
          entry[4] = below;
          if (!sample.GetIsPinned())
            result.Add(entry);
          if (group.ShowLeaderLines())
          {
            leaderRects.Add(rect);
            leaderRects.Add(below);
          }
        }
      }
      // leaderRects holds rectangle and flag pairs; placed is passed by ref and kept across every
      // sample of the loop.
      DrawConnector(canvas, group, ref placed, leaderRects);
    }
    return result;
  }
}
