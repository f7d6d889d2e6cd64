/*
 * Sizes and positions chart parts. It derives label precision and digit counts from each text
 * element's font size, places a scroller's bounds beside an area, an anchor rectangle or the plot
 * area, and maps a layout's zoom level onto a pixel offset along an axis. Most placement methods
 * first swap the requested orientation when the layout's connection kind is Bar or StackedBar.
 * Placement writes straight into the scroller renderer's initialBounds, and the align and center
 * steps read back the size that DockChildToEdge stores there. The interpolation methods clamp the
 * zoom level and write the clamped value back to the layout.
 */
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver
{
  /// <summary>
  /// Pixel gap that AlignToAnchor adds to its room checks and keeps between a clamped scroller and
  /// the view's edge.
  /// </summary>
  public static int EdgeMargin;
  /// <summary>
  /// Pixel gap that DockChildToEdge removes from the area together with the child's own size.
  /// </summary>
  public static int ControlGap;

  /// <summary>
  /// Refreshes label precision and digit counts for five parts of the view; each call touches only
  /// the layout passed in.
  /// </summary>
  internal static void ApplyPanelLayout(ChartView view)
  {
    AxisScaleSolver.FitLineWidth(view.GetXAxis());
    AxisScaleSolver.FitLineWidth(view.GetTitleBox());
    AxisScaleSolver.FitLineWidth(view.GetYAxis());
    AxisScaleSolver.FitLineWidth(view.GetLegend());
    AxisScaleSolver.FitLineWidth(view.GetDataLabels());
  }

  private static void FitLineWidth(ChartLayout layout)
  {
    TextStyle style = layout.Renderer();
    // Steps the font size in threes: sizes 1 to 3 give 1, sizes 4 to 6 give 2, and size 10 gives
    // 4; integer division truncates, so size 0 also gives 1.
    layout.LabelPrecision(((int) style.TextFont().Size - 1) / 3 + 1);
    // Digits are about 70% of precision, rounded half up: precision 4 gives (int)3.3 = 3, and
    // precision 3 gives (int)2.6 = 2.
    layout.LabelDigits((int) (layout.LabelPrecision() * 0.7f + 0.5f));
    // Keeps digits below precision where it can; precision 1 gives 1, which drops to 0 here and is
    // raised back to 1 below.
    if (layout.LabelDigits() == layout.LabelPrecision())
      layout.LabelDigits(layout.LabelPrecision() - 1);
    if (layout.LabelDigits() < 1)
      layout.LabelDigits(1);
  }

  /// <summary>
  /// True for the fifteen cursor, page, document, field and sheet movement kinds listed; any other
  /// kind returns false.
  /// </summary>
  internal static bool IsNavigationKey(PatternKind2 kind)
  {
    switch (kind)
    {
      case PatternKind2.MoveLeft:
      case PatternKind2.MoveRight:
      case PatternKind2.MoveUp:
      case PatternKind2.MoveDown:
      case PatternKind2.MoveHome:
      case PatternKind2.MoveEnd:
      case PatternKind2.PageUp:
      case PatternKind2.PageDown:
      case PatternKind2.PageLeft:
      case PatternKind2.PageRight:
      case PatternKind2.DocumentStart:
      case PatternKind2.DocumentEnd:
      case PatternKind2.NextField:
      case PatternKind2.PreviousField:
      case PatternKind2.NextSheet:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Sets the scroller index to 90 only when the effective orientation is vertical and the
  /// scroller's isFresh flag is set.
  /// </summary>
  private static void ApplyToggleState(ChartLayout layout, bool isVertical)
  {
    layout.Model();
    // For Bar and StackedBar the flag is swapped, so the check below uses the swapped value for
    // those kinds.
    if (layout.Connection() == ElementKind.Bar || layout.Connection() == ElementKind.StackedBar)
      isVertical = !isVertical;
    if (isVertical && layout.Scroller().isFresh)
      layout.Scroller().SetIndex(90);
  }

  /// <summary>
  /// Same rule as ApplyToggleState, but it targets the legend panel and acts only while that panel
  /// reports active.
  /// </summary>
  private static void ApplyAlternateToggle(ChartLayout layout, bool isVertical)
  {
    layout.Model();
    if (layout.Connection() == ElementKind.Bar || layout.Connection() == ElementKind.StackedBar)
      isVertical = !isVertical;
    if (isVertical && layout.LegendPanel().IsActive())
      layout.LegendPanel().Index(90);
  }

  /// <summary>
  /// Carves a strip for the scroller out of area, which is passed by ref so the caller gets the
  /// reduced rectangle. Example: area X=0, Width=400, child width 20, ControlGap 5, vertical and
  /// interactive gives scroller X=0 and area X=25, Width=375.
  /// </summary>
  private static void DockChildToEdge(
    ChartLayout layout,
    ref Rectangle area,
    bool isVertical,
    Size childSize)
  {
    Size size = new Size(childSize.Width, childSize.Height);
    layout.Model();
    if (layout.Connection() == ElementKind.Bar || layout.Connection() == ElementKind.StackedBar)
      isVertical = !isVertical;
    if (isVertical)
    {
      if (layout.isInteractive)
      {
        // Interactive and vertical: the scroller takes the left edge, so the area moves right and
        // narrows.
        layout.Scroller().GetRenderer().initialBounds.X = area.X;
        area.X += size.Width + AxisScaleSolver.ControlGap;
        area.Width -= size.Width + AxisScaleSolver.ControlGap;
      }
      else
      {
        // Non-interactive and vertical: the scroller sits flush with the right edge, so only the
        // width shrinks.
        layout.Scroller().GetRenderer().initialBounds.X = area.Right - size.Width;
        area.Width -= size.Width + AxisScaleSolver.ControlGap;
      }
    }
    else
    {
      if (layout.isInteractive)
      {
        // Interactive and horizontal: the scroller takes the bottom, so only the height shrinks.
        layout.Scroller().GetRenderer().initialBounds.Y = area.Bottom - size.Height;
        area.Height -= size.Height + AxisScaleSolver.ControlGap;
      }
      else
      {
        // Non-interactive and horizontal: the scroller takes the top, so the area moves down and
        // shortens.
        layout.Scroller().GetRenderer().initialBounds.Y = area.Y;
        area.Y += size.Height + AxisScaleSolver.ControlGap;
        area.Height -= size.Height + AxisScaleSolver.ControlGap;
      }
    }
    // The size is set last for all four cases, from the copy of childSize.
    layout.Scroller().GetRenderer().initialBounds.Size = size;
  }

  /// <summary>
  /// Moves the scroller next to the anchor using the size already in its renderer. Vertical changes
  /// only X and horizontal changes only Y.
  /// </summary>
  private static void AlignToAnchor(ChartLayout layout, Rectangle anchor, bool isVertical)
  {
    Size size = new Size(layout.Scroller().GetRenderer().initialBounds.Size.Width, layout.Scroller().GetRenderer().initialBounds.Size.Height);
    ChartView view = layout.Model();
    if (layout.Connection() == ElementKind.Bar || layout.Connection() == ElementKind.StackedBar)
      isVertical = !isVertical;
    if (isVertical)
    {
      if (layout.isInteractive)
      {
        // A wrapped renderer sits flush against the anchor's left side; an unwrapped one also
        // leaves EdgeMargin between them.
        if (layout.Scroller().GetRenderer().IsWrapped())
        {
          if (anchor.X < size.Width + AxisScaleSolver.EdgeMargin)
            layout.Scroller().GetRenderer().initialBounds.X = anchor.X - size.Width;
          else
            layout.Scroller().GetRenderer().initialBounds.X = anchor.X - size.Width;
        }
        else
        {
          layout.Scroller().GetRenderer().initialBounds.X = anchor.X - size.Width - AxisScaleSolver.EdgeMargin;
        }
      }
      else
      {
        // Goes right of the anchor when the view has width plus EdgeMargin to spare. Example: view
        // width 500, anchor.Right 450, width 40, margin 5 gives 50 >= 45, so X=450. Without that
        // room a wrapped renderer is clamped to end EdgeMargin inside the view.
        if (view.GetWidth() - anchor.Right >= size.Width + AxisScaleSolver.EdgeMargin)
          layout.Scroller().GetRenderer().initialBounds.X = anchor.Right;
        else if (layout.Scroller().GetRenderer().IsWrapped())
          layout.Scroller().GetRenderer().initialBounds.X = view.GetWidth() - size.Width - AxisScaleSolver.EdgeMargin;
        else
          layout.Scroller().GetRenderer().initialBounds.X = anchor.Right;
      }
    }
    else
    {
      if (layout.isInteractive)
      {
        // Goes below the anchor when there is room for the height plus EdgeMargin. Otherwise a
        // visible renderer is clamped to end EdgeMargin above the bottom, and a hidden one stays
        // below the anchor.
        if (view.get_Height() - anchor.Bottom >= size.Height + AxisScaleSolver.EdgeMargin)
          layout.Scroller().GetRenderer().initialBounds.Y = anchor.Bottom;
        else if (layout.Scroller().GetRenderer().IsVisible())
          layout.Scroller().GetRenderer().initialBounds.Y = view.get_Height() - size.Height - AxisScaleSolver.EdgeMargin;
        else
          layout.Scroller().GetRenderer().initialBounds.Y = anchor.Bottom;
      }
      else
      {
        // Goes above the anchor when anchor.Y leaves room for the height plus EdgeMargin; a hidden
        // renderer is placed above the anchor even without that room.
        if (anchor.Y >= size.Height + AxisScaleSolver.EdgeMargin)
          layout.Scroller().GetRenderer().initialBounds.Y = anchor.Y - size.Height;
        else if (layout.Scroller().GetRenderer().IsVisible())
          layout.Scroller().GetRenderer().initialBounds.Y = size.Height + AxisScaleSolver.EdgeMargin;
        else
          layout.Scroller().GetRenderer().initialBounds.Y = anchor.Y - size.Height;
      }
    }
  }

  /// <summary>
  /// Centers the scroller across the plot area. Example: plot Y=50, Height=300 and scroller height
  /// 100 give Y=50+(300-100)/2=150; integer division drops an odd pixel.
  /// </summary>
  private static void CenterOnParent(ChartLayout layout, bool isVertical)
  {
    ChartView view = layout.Model();
    if (layout.Connection() == ElementKind.Bar || layout.Connection() == ElementKind.StackedBar)
      isVertical = !isVertical;
    if (isVertical)
      layout.Scroller().GetRenderer().initialBounds.Y = view.GetPlotArea().initialBounds.Y + (view.GetPlotArea().initialBounds.Height - layout.Scroller().GetRenderer().initialBounds.Height) / 2;
    else
      layout.Scroller().GetRenderer().initialBounds.X = view.GetPlotArea().initialBounds.X + (view.GetPlotArea().initialBounds.Width - layout.Scroller().GetRenderer().initialBounds.Width) / 2;
  }

  /// <summary>
  /// Maps ZoomLevel onto a pixel in [start, start+length], with LeftMargin as the upper bound and
  /// BottomMargin as the lower one. When IsUpdating is true all three are compared in log10 space,
  /// so zoom 100 between 10 and 1000 lands at the midpoint.
  /// </summary>
  internal static float InterpolateValue(ChartLayout layout, int start, int length, bool isVertical)
  {
    float position = 0.0f;
    // Direction is FitToPage XOR isVertical.
    bool reversed = isVertical ? !layout.FitToPage() : layout.FitToPage();
    double value = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.ZoomLevel()) : layout.ZoomLevel();
    double maximum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.LeftMargin()) : layout.LeftMargin();
    double minimum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.BottomMargin()) : layout.BottomMargin();
    // AlignMode.Maximum pins the value to the upper bound before clamping.
    if (layout.UpdateStatus() == AlignMode.Maximum)
      value = maximum;
    if (value > maximum)
      value = maximum;
    if (value < minimum)
      value = minimum;
    // Stores the clamped value back, converted out of log space when needed.
    layout.ZoomLevel(layout.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value);
    // Example with min 0, max 100, value 25, start 10, length 200: reversed gives 10+0.25*200=60,
    // and otherwise 10+0.75*200=160.
    if (reversed)
      position = (float) (start + (value - minimum) / (maximum - minimum) * length);
    else
      position = (float) (start + (maximum - value) / (maximum - minimum) * length);
    return position;
  }

  /// <summary>
  /// Maps zoom onto an axis backed by an element list. An empty list returns 0. TimeScale uses
  /// calendar units; other axes use categories 1..count, unless the first element is a percent
  /// type.
  /// </summary>
  internal static float InterpolateAxisPosition(
    ChartLayout layout,
    int start,
    int length,
    bool isVertical,
    ElementList elements)
  {
    if (elements.Count == 0)
      return 0.0f;
    float position = 0.0f;
    bool reversed = isVertical ? !layout.FitToPage() : layout.FitToPage();
    ChartView view = layout.Model();
    if (layout.UpdateStatus() == AlignMode.TimeScale)
    {
      ValueRange range = layout.PrimaryUnit();
      int maximum = (int) layout.LeftMargin();
      int minimum = (int) layout.BottomMargin();
      int span = 0;
      // With a nonzero view width or while printing, AddUnits moves the maximum one unit further
      // before the span is measured. Otherwise the raw span is used, forced to 1 when zero.
      if (view.GetWidth() != 0 || view.IsPrinting())
      {
        maximum = CellRenderer3.AddUnits(range, range, 1, maximum, view.IsDirty());
        span = CellRenderer3.GetUnitDifference(range, maximum, minimum, layout.Model().IsDirty());
      }
      else
      {
        span = CellRenderer3.GetUnitDifference(range, maximum, minimum, layout.Model().IsDirty());
        if (span == 0)
          span = 1;
      }
      // Truncates the zoom to a unit boundary, then pins or clamps it into [minimum, maximum] and
      // writes it back.
      int index = CellRenderer3.TruncateToUnit(range, (int) layout.ZoomLevel(), view.IsDirty());
      if (layout.UpdateStatus() == AlignMode.Maximum)
        index = maximum;
      if (index > maximum)
        index = maximum;
      else if (index < minimum)
        index = minimum;
      layout.ZoomLevel(index);
      // Unlike InterpolateValue, reversed here counts back from start+length.
      if (reversed)
        position = start + length - (float) CellRenderer3.GetUnitDifference(range, index, minimum, layout.Model().IsDirty()) / (float) span * length;
      else
        position = start + (float) CellRenderer3.GetUnitDifference(range, index, minimum, layout.Model().IsDirty()) / (float) span * length;
      return position;
    }

    // Count is the largest inner count, plus one with a nonzero width or while printing, and at
    // least 2 so count - first is never zero. Example: count 5, value 2, length 400 gives 100, or
    // 300 when reversed.
    int count = AxisScaleSolver.GetLargestCount(elements.InnerElements());
    if (view.GetWidth() != 0 || view.IsPrinting())
      ++count;
    int first = 1;
    if (count <= first)
      count = 2;
    double value = layout.ZoomLevel();
    if (layout.UpdateStatus() == AlignMode.Maximum)
      value = count;
    if (value > count)
      value = count;
    else if (value < first)
      value = first;

    // A percent-type first element uses the same log or linear bounds as InterpolateValue, but
    // here reversed measures down from the maximum.
    if (elements.ElementAt(0).IsPercentType())
    {
      value = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.ZoomLevel()) : layout.ZoomLevel();
      double maximum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.LeftMargin()) : layout.LeftMargin();
      double minimum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.BottomMargin()) : layout.BottomMargin();
      if (layout.UpdateStatus() == AlignMode.Maximum)
        value = maximum;
      if (value > maximum)
        value = maximum;
      if (value < minimum)
        value = minimum;
      layout.ZoomLevel(layout.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value);
      if (reversed)
        position = (float) (start + (maximum - value) / (maximum - minimum) * length);
      else
        position = (float) (start + (value - minimum) / (maximum - minimum) * length);
    }
    else
    {
      // In the category case the value, clamped to [1, count], is what gets written back.
      layout.ZoomLevel(value);
      if (reversed)
        position = (float) (start + (count - value) / (count - first) * length);
      else
        position = (float) (start + (value - first) / (count - first) * length);
    }
    return position;
  }
}
