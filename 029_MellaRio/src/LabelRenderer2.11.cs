internal partial struct LabelRenderer2 {
 /// <summary>
 /// Draws a hierarchical axis one level per pass: each entry of levels is a list of TreeNode3 items
 /// laid side by side, and y moves one row (gap plus text height) per level, down when forward and
 /// up otherwise. Each item covers its leaf count times unitSize, drawn left to right or right to
 /// left when the axis is reversed. Its label is centred over that span, a line is drawn at its
 /// leading edge, and, when the axis has a direction, DrawItems draws lines for its children one
 /// row further on.
 /// </summary>
 private static void DrawLevel(Canvas context, System.Collections.ArrayList[] levels, float startX, float startY, float gap, bool forward, AxisScale2 axis, double unitSize, TextLabel label, Alignment4 lineAlignment, float lineTop, System.Drawing.Rectangle bounds, bool isVertical) {
  // Rotation stays 0 for every level, so labels in this method are measured and drawn unrotated.
  int rotation = 0;
  float y = startY;
  int levelIndex = 0;
  for (; levelIndex < levels.Length; levelIndex++) {
   System.Collections.IList level = levels[levelIndex];
   System.Drawing.SizeF available = new System.Drawing.SizeF(0, 0);
   if (!isVertical) {
    // Integer division: each item gets an equal share of the bounds, so a width of 250 with 3
    // items gives 83 each, and the other side is half the bounds.
    available.Width = bounds.Width / level.Count;
    available.Height = bounds.Height * 0.5f;
   }
   else {
    available.Height = bounds.Height / level.Count;
    available.Width = bounds.Width * 0.5f;
   }
   // One size is measured for the whole level, so every label in the row shares the same box.
   System.Drawing.Size textSize = MeasureTextBlock(context, level, rotation, label, available);
   float x = startX;
   int itemIndex = 0;
   for (; itemIndex < level.Count; itemIndex++) {
    TreeNode3 node = ((TreeNode3)(level[itemIndex]));
    string text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), node.GetValue(), node.get_Label(), node.get_Visible());
    int leafCount = CountLeafNodes(node);
    // For example, a node with 3 leaves and unitSize 20 spans 60; with x at 100 and no reversal
    // its label is centred at 130.
    float span = ((float)((leafCount * unitSize)));
    float textX;
    if (axis.IsReversed()) textX = x - span / 2 - textSize.Width / 2;
    else textX = x + span / 2 - textSize.Width / 2;
    float textY;
    // Forward places the label's top at y; otherwise its bottom edge sits on y.
    if (forward) textY = y;
    else textY = y - textSize.Height;
    System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX, textY, textSize.Width, textSize.Height);
    DrawRotatedText(context, System.Drawing.Rectangle.Round(textBounds), text, rotation, label.GetFont(), label.GetForeColor(), Alignment4.Center, lineAlignment);
    // Line from lineTop to the row at the item's leading edge; the first child's boundary is this
    // line, since DrawItems draws only trailing edges.
    LineStyleRenderer.DrawLineXY(context, x, lineTop, x, y, axis.GetLineStyle());
    if (axis.GetDirection() != Direction.None) {
     float childY;
     // childY is the far edge of the next row, which is where child boundary lines end.
     if (forward) childY = y + (gap + textSize.Height);
     else childY = y - (gap + textSize.Height);
     DrawItems(context, node.GetChildren(), x, lineTop, childY, forward, axis, unitSize);
    }
    // x is moved after drawing, so it always holds the leading edge of the next item.
    if (axis.IsReversed()) {
     x -= span;
    }
    else {
     x += span;
    }
   }
   // After the loop x is past the last item, so this closes the final span.
   LineStyleRenderer.DrawLineXY(context, x, lineTop, x, y, axis.GetLineStyle());
   // The next level starts one text height plus gap further in the drawing direction.
   if (forward) {
    y += gap + textSize.Height;
   }
   else {
    y -= gap + textSize.Height;
   }
  }
 }
 /// <summary>
 /// Draws only boundary lines for child nodes, moving x before each line so that each line marks a
 /// child's trailing edge; for example children with 1 and 2 leaves at unitSize 10 from startX 0
 /// give lines at 10 and 30.
 /// </summary>
 private static void DrawItems(Canvas context, IEntryList items, float startX, float top, float bottom, bool forward, AxisScale2 axis, double unitSize) {
  float x = startX;
  int index = 0;
  for (; index < items.get_Count(); index++) {
   TreeNode3 node = ((TreeNode3)((object)items[index]));
   int leafCount = CountLeafNodes(node);
   float span = ((float)((leafCount * unitSize)));
   if (axis.IsReversed()) {
    x -= span;
   }
   else {
    x += span;
   }
   LineStyleRenderer.DrawLineXY(context, x, top, x, bottom, axis.GetLineStyle());
  }
 }
 /// <summary>
 /// Maps the scale mode to one chart section; any other mode leaves the result null.
 /// </summary>
 internal static AxisScale2 ResolveStyle(AxisScale2 axis) {
  AxisScale2 style = null;
  if (axis.GetScaleMode() == ScaleMode.Horizontal) style = axis.GetChartData().GetTopSection();
  else if (axis.GetScaleMode() == ScaleMode.Vertical) style = axis.GetChartData().GetLeftSection();
  else if (axis.GetScaleMode() == ScaleMode.Diagonal) style = axis.GetChartData().GetRightSection();
  else if (axis.GetScaleMode() == ScaleMode.InverseDiagonal) style = axis.GetChartData().GetBottomSection();
  return style;
 }
 /// <summary>
 /// Three cases by absolute angle: 0 draws straight into bounds; 90 rotates about the box centre
 /// and swaps width and height so the text fills the turned box; any other angle measures the text
 /// unwrapped, limited to the box diagonal, and centres it on the box centre.
 /// </summary>
 public static void DrawRotatedText(Canvas context, System.Drawing.Rectangle bounds, string text, int angle, System.Drawing.Font font, System.Drawing.Color color, Alignment4 horizontalAlignment, Alignment4 verticalAlignment) {
  System.Drawing.StringFormat format = new System.Drawing.StringFormat();
  format.Alignment = TextLayoutHelper.ToStringAlignment(horizontalAlignment);
  format.LineAlignment = TextLayoutHelper.ToStringAlignment(verticalAlignment);
  int absAngle = System.Math.Abs(angle);
  if (absAngle == 0) {
   context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
  } else if (absAngle == 90) {
   context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
   // The negated angle is passed because GDI-style rotation is clockwise with y pointing down, so
   // a positive angle turns text counterclockwise on screen.
   context.RotateTransform(-angle);
   bounds = new System.Drawing.Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
   context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
   context.ResetTransform();
  } else {
   // For a 30 by 40 box the diagonal is 50, the longest line a rotated label can use.
   double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2) + System.Math.Pow(bounds.Height, 2));
   format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
   System.Drawing.SizeF size = context.MeasureString(text, font, ((int)(diagonal)), format);
   context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
   context.RotateTransform(-angle);
   System.Drawing.RectangleF rect = new System.Drawing.RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
   context.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);
   context.ResetTransform();
  }
 }
 /// <summary>
 /// Draws a single line of text rotated about location, cutting it with an ellipsis when its
 /// rotated horizontal extent would exceed available.Width.
 /// </summary>
 internal static void DrawTrimmedText(Canvas context, string text, System.Drawing.PointF location, System.Drawing.SizeF available, int angle, System.Drawing.Font font, System.Drawing.Color color, AnchorMode anchor) {
  System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
  try {
   System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
   format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
   // Measured with a plain typographic format, so size is the untrimmed size.
   System.Drawing.SizeF size = context.MeasureString(text, font, location, new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic));
   double radians = System.Math.Abs(angle) / 180d * System.Math.PI;
   // Horizontal extent of the rotated box: for width 100, height 20 and 30 degrees this is 100 ×
   // 0.866 + 20 × 0.5 = 96.6.
   float extent = ((float)((size.Width * System.Math.Cos(radians) + size.Height * System.Math.Sin(radians))));
   float width = 0;
   if (extent <= available.Width) {
    width = size.Width;
   }
   else {
    // Solves the extent formula for width: with available width 80 the example above gets (80 −
    // 10) / 0.866 ≈ 80.8, and the ellipsis trims to that.
    width = ((float)(((available.Width - size.Height * System.Math.Sin(radians)) / System.Math.Cos(radians))));
   }
   // Half the vertical rise of the rotated text height, used to shift the box along the rotated
   // baseline away from the anchor.
   float offset = ((float)((size.Height * System.Math.Sin(radians)))) / 2;
   context.TranslateTransform(location.X, location.Y);
   context.RotateTransform(-angle);
   System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;
   // Centre puts positive angles to the left of the anchor, right-aligned, and others to the
   // right; Reversed does the opposite, with 0 going right; Right always goes left; any other
   // anchor always goes right. Every box is vertically centred on the anchor.
   switch (anchor) {
   case AnchorMode.Center:
    if (angle > 0) {
     rect = new System.Drawing.RectangleF(-width, 0, width, size.Height);
     format.Alignment = System.Drawing.StringAlignment.Far;
     context.TranslateTransform(-offset, 0);
    }
    else {
     rect = new System.Drawing.RectangleF(0, 0, width, size.Height);
     format.Alignment = System.Drawing.StringAlignment.Near;
     context.TranslateTransform(offset, 0);
    }
    rect.Y -= size.Height / 2;
    break;
   case AnchorMode.Reversed:
    if (angle >= 0) {
     rect = new System.Drawing.RectangleF(0, 0, width, size.Height);
     format.Alignment = System.Drawing.StringAlignment.Near;
     context.TranslateTransform(offset, 0);
    }
    else {
     rect = new System.Drawing.RectangleF(-width, 0, width, size.Height);
     format.Alignment = System.Drawing.StringAlignment.Far;
     context.TranslateTransform(-offset, 0);
    }
    rect.Y -= size.Height / 2;
    break;
   case AnchorMode.Right:
    rect = new System.Drawing.RectangleF(-width, -size.Height / 2, width, size.Height);
    format.Alignment = System.Drawing.StringAlignment.Far;
    context.TranslateTransform(-offset, 0);
    break;
   default:
    rect = new System.Drawing.RectangleF(0, -size.Height / 2, width, size.Height);
    format.Alignment = System.Drawing.StringAlignment.Near;
    context.TranslateTransform(offset, 0);
    break;
   }
   // Extends the box 3 units downward so the bottom of the glyphs is not clipped by the tight
   // typographic height.
   rect.Height += 3;
   context.DrawString(text, font, brush, rect, format);
   context.ResetTransform();
  } finally {
   // The brush is released even if drawing throws.
   if (brush != null) ((System.IDisposable)(brush)).Dispose();
  }
 }
 /// <summary>
 /// Same three angle cases as DrawRotatedText, but typographic spacing, LineLimit (only whole lines
 /// shown) and ellipsis trimming apply at 0 and 90 degrees.
 /// </summary>
 public static void DrawWrappedText(Canvas context, System.Drawing.Rectangle bounds, string text, int angle, System.Drawing.Font font, System.Drawing.Color color, Alignment4 horizontalAlignment, Alignment4 verticalAlignment) {
  System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
  format.Alignment = TextLayoutHelper.ToStringAlignment(horizontalAlignment);
  format.LineAlignment = TextLayoutHelper.ToStringAlignment(verticalAlignment);
  format.FormatFlags |= System.Drawing.StringFormatFlags.LineLimit;
  format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
  int absAngle = System.Math.Abs(angle);
  if (absAngle == 0) {
   context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
  }
  else if (absAngle == 90) {
   context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
   context.RotateTransform(-angle);
   bounds = new System.Drawing.Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
   context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
   context.ResetTransform();
  }
  else {
   double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2) + System.Math.Pow(bounds.Height, 2));
   // Assigning rather than OR-ing drops LineLimit, so other angles draw a single unwrapped line.
   format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
   System.Drawing.SizeF size = context.MeasureString(text, font, ((int)(diagonal)), format);
   context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
   context.RotateTransform(-angle);
   System.Drawing.RectangleF rect = new System.Drawing.RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
   context.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);
   context.ResetTransform();
  }
 }
 /// <summary>
 /// Changes layout only when the outline is off and the margin is negative. A right section whose
 /// minimum equals its maximum centres and hides both the top section and the footer; otherwise a
 /// justified top section is reset to centre along with the footer.
 /// </summary>
 internal static void UpdateLegendState(ChartData chart) {
  if (chart.GetOutline().IsEnabled()) {
   return;
  }
  bool sameRange = false;
  if (chart.GetRightSection().GetMinimum() == chart.GetRightSection().GetMaximum()) {
   sameRange = true;
  }
  if (chart.GetMargin() >= 0) {
   return;
  }
  if (sameRange) {
   chart.GetTopSection().SetAlignment(Orientation.Center);
   chart.GetFooter().SetAlignment(Orientation.Center);
   chart.GetTopSection().SetEnabled(false);
   chart.GetFooter().SetEnabled(false);
  }
  else if (chart.GetTopSection().GetAlignment() == Orientation.Justify) {
   chart.GetTopSection().SetAlignment(Orientation.Center);
   chart.GetFooter().SetAlignment(Orientation.Center);
  }
 }
}
