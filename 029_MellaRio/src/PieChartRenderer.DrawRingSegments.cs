internal partial struct PieChartRenderer
{
	/// <summary>
	/// Draws one concentric ring per entry of seriesList, innermost first, then makes a second pass
	/// that places each point's label at the middle of its segment. Both passes walk the points in
	/// the same order and advance the angle the same way, so each label lines up with its drawn
	/// segment. Rotation and hole size come from the first series only and apply to every ring, and
	/// the outer radius is half the width of bounds.
	/// </summary>
	private static void DrawRingSegments(Canvas canvas, PagePreview preview, System.Drawing.Rectangle bounds, System.Collections.IList seriesList)
	{
		ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];
		int rotation = firstSeries.Rotation();
		int holeSize = firstSeries.HoleSize();
		// Example: bounds 200 wide, hole size 50 and two series give radius 100 and holeRadius 50,
		// and each ring is (100 - 50) / 2 = 25 thick.
		double radius = bounds.Width / 2d;
		double holeRadius = radius * holeSize / 100d;
		double ringWidth = (radius - holeRadius) / seriesList.Count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		System.Drawing.RectangleF ringRect = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Insetting by radius - holeRadius on every side leaves a rectangle 2 * holeRadius across,
		// which is the box of the hole circle. With the example numbers, a 200 box becomes 100 at
		// offset 50. Each ring's inner arc is drawn on this rectangle, which grows by ringWidth
		// after each ring.
		ringRect.X += (float)(radius - holeRadius);
		ringRect.Y += (float)(radius - holeRadius);
		ringRect.Width -= 2f * (float)(radius - holeRadius);
		ringRect.Height -= 2f * (float)(radius - holeRadius);
		double innerRadius = holeRadius;
		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[ringIndex];
			series.SeriesIndex();
			// The total sums absolute values, so a negative value adds to it by its magnitude.
			double total = 0d;
			SampleCollection2 points = series.Points();
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				total += System.Math.Abs(points.GetSample(pointIndex).GetWidthValue());
			}
			// GDI+ arc angles run clockwise from the positive x-axis, so -90 points straight up.
			// With rotation 0 the first segment starts at twelve o'clock, and a rotation turns
			// that start clockwise by that many degrees.
			double startAngle = rotation - 90f;
			double sweepAngle = 0d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				LayoutNode node = points.GetSample(pointIndex);
				// Zero-valued points get no segment and do not advance startAngle, so the next
				// drawn point starts where the previous drawn one ended.
				if (points.GetSample(pointIndex).GetWidthValue() == 0d)
				{
					continue;
				}
				sweepAngle = ComputeArcAngle(points.GetSample(pointIndex).GetWidthValue(), total);
				// A nonzero value can still give a zero sweep, and the 0.001 degree sweep keeps a
				// minimal arc in the path.
				if (sweepAngle == 0d)
				{
					sweepAngle = 0.001;
				}
				// Only the outermost ring is exploded: its center moves outward along the
				// segment's middle angle by GetCachedHeight() percent of the radius, so 10 on
				// radius 100 shifts it 10 units. The hole rectangle is rebuilt around the moved
				// center so the arcs and edges of this segment follow it. Inner rings keep the
				// bounds center because they are drawn before this ring is reached.
				if (ringIndex == seriesList.Count - 1)
				{
					double midAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
					double explosion = radius * node.GetCachedHeight() / 100d;
					double offsetX = explosion * System.Math.Cos(midAngle);
					double offsetY = explosion * System.Math.Sin(midAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
					ringRect.X = (float)(centerX - innerRadius);
					ringRect.Y = (float)(centerY - innerRadius);
					ringRect.Width = (float)(2d * innerRadius);
					ringRect.Height = (float)(2d * innerRadius);
				}
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
				System.Drawing.RectangleF innerRect = RenderHelpers.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);
				// Turning the clockwise GDI+ angle into 360 - angle in radians, then subtracting
				// the sine from centerY, gives the screen point where the arc ends. This is the
				// segment's end edge, from innerRadius out to innerRadius + ringWidth.
				double angle = (360d - startAngle - sweepAngle) * 3.141592653589793 / 180d;
				double pointX = (innerRadius) * System.Math.Cos(angle);
				double pointY = (innerRadius) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF endInner = new System.Drawing.PointF((float)pointX, (float)pointY);
				pointX = (innerRadius + ringWidth) * System.Math.Cos(angle);
				pointY = (innerRadius + ringWidth) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF endOuter = new System.Drawing.PointF((float)pointX, (float)pointY);
				path.AddLine(endInner, endOuter);
				// Reverse flips the point order, so the path runs from the outer end point back
				// along the inner arc to the inner start point. The start edge and then the outer
				// arc continue from there and finish at endOuter, where the path began.
				path.Reverse();
				angle = (360d - startAngle) * 3.141592653589793 / 180d;
				pointX = (innerRadius) * System.Math.Cos(angle);
				pointY = (innerRadius) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF startInner = new System.Drawing.PointF((float)pointX, (float)pointY);
				pointX = (innerRadius + ringWidth) * System.Math.Cos(angle);
				pointY = (innerRadius + ringWidth) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF startOuter = new System.Drawing.PointF((float)pointX, (float)pointY);
				path.AddLine(startInner, startOuter);
				// The outer arc uses the hole rectangle inflated by ringWidth on every side, a
				// circle of radius innerRadius + ringWidth.
				System.Drawing.RectangleF outerRect = RenderHelpers.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				path.AddArc(outerRect, (float)startAngle, (float)sweepAngle);
				// The same path is filled with the point's fill and outlined with its line.
				node.GetChildLayoutField().FillArea(path);
				node.GetMainController().DrawPath(path);
				startAngle += sweepAngle;
			}
			// After each ring, the inner radius and the rectangle step out by one ring width, so
			// the next series is drawn directly outside this one.
			innerRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}
		// The label pass starts again from the unexploded center, and the explosion offset is
		// recomputed below for outer-ring labels only.
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		float labelHeight = preview.Height();
		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[ringIndex];
			int seriesIndex = series.SeriesIndex();
			SampleCollection2 points = series.Points();
			double startAngle = rotation - 90f;
			double sweepAngle = 0d;
			double total = 0d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				total += System.Math.Abs(points.GetSample(pointIndex).GetWidthValue());
			}
			// Labels sit on the ring's mid radius: with holeRadius 50 and ringWidth 25, ring 0
			// gets 62.5 and ring 1 gets 87.5.
			double labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				if (points.GetSample(pointIndex).GetWidthValue() == 0d)
				{
					continue;
				}
				DataLabelRenderer label = points.GetSample(pointIndex).GetFooterElement();
				float fontSize;
				// A label whose frame has a border line gets 0.175 of the width instead of 0.2.
				if (!label.Source().Line.HasKind())
				{
					fontSize = preview.Width() * 0.2f;
				}
				else
				{
					fontSize = preview.Width() * 0.175f;
				}
				double ratio;
				// When total is 0 the ratio falls back to 0.01 instead of dividing by zero.
				// Otherwise it is this point's share of the ring, so 30 of 120 gives 0.25. The
				// ratio goes to both MeasureText and DrawCellText.
				if (total == 0d)
				{
					ratio = 0.01;
				}
				else
				{
					ratio = System.Math.Abs(points.GetSample(pointIndex).GetWidthValue()) / total;
				}
				// The label is measured before its position is worked out because centering needs
				// its size.
				System.Drawing.SizeF labelSize = MeasureText(canvas, preview.PageListHost(), seriesIndex, pointIndex, ratio, fontSize, labelHeight, 0d);
				sweepAngle = ComputeArcAngle(points.GetSample(pointIndex).GetWidthValue(), total);
				// This is the same explosion as in the drawing pass, so outer-ring labels move
				// with their exploded segments.
				if (ringIndex == seriesList.Count - 1)
				{
					double explodeAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
					double explosion = radius * points.GetSample(pointIndex).GetCachedHeight() / 100d;
					double offsetX = explosion * System.Math.Cos(explodeAngle);
					double offsetY = explosion * System.Math.Sin(explodeAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
				}
				double midAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
				double labelX = labelRadius * System.Math.Cos(midAngle);
				double labelY = labelRadius * System.Math.Sin(midAngle);
				labelX = centerX + labelX;
				labelY = centerY - labelY;
				// Subtracting half the measured size centers the label box on the mid point,
				// instead of putting its corner there.
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				// For manual anchoring, the computed box is written to the label's source as whole
				// numbers rounded up. After UpdateBounds the position is read back from Bounds, so
				// the text is drawn wherever that call leaves it, while the size stays the
				// measured one.
				if (label.GetAnchor() == LabelPosition.Manual)
				{
					label.Source().Bounds = new System.Drawing.Rectangle(RenderHelpers.CeilingToInt(labelX), RenderHelpers.CeilingToInt(labelY), RenderHelpers.CeilingToInt(labelSize.Width), RenderHelpers.CeilingToInt(labelSize.Height));
					label.Source().UpdateBounds();
					labelX = label.Source().Bounds.X;
					labelY = label.Source().Bounds.Y;
				}
				System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawCellText(canvas, preview, seriesIndex, pointIndex, ratio, labelRect, 0d);
				startAngle += sweepAngle;
			}
		}
	}
	/// <summary>
	/// Draws the same rings and labels as DrawRingSegments, with different geometry: the outer
	/// radius is half the bounds width divided by 1 + Width() / 100, and the hole rectangle is
	/// built around the center directly. For example, bounds 200 wide with Width() 25 gives radius
	/// 100 / 1.25 = 80.
	/// </summary>
	private static void LayoutRingLevel(Canvas canvas, PagePreview preview, System.Drawing.Rectangle bounds, System.Collections.IList seriesList)
	{
		ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];
		int rotation = firstSeries.Rotation();
		int holeSize = firstSeries.HoleSize();
		double radius = bounds.Width / 2d / (1f + firstSeries.Width() / 100f);
		double holeRadius = radius * holeSize / 100d;
		double ringWidth = (radius - holeRadius) / seriesList.Count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		double innerRadius = holeRadius;
		// The hole rectangle is the square of side 2 * innerRadius centered on the bounds center,
		// so unlike DrawRingSegments it does not depend on the bounds height.
		System.Drawing.RectangleF ringRect = System.Drawing.RectangleF.Empty;
		ringRect.X = (float)(centerX - innerRadius);
		ringRect.Y = (float)(centerY - innerRadius);
		ringRect.Width = (float)(2d * innerRadius);
		ringRect.Height = (float)(2d * innerRadius);
		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[ringIndex];
			series.SeriesIndex();
			double total = 0d;
			SampleCollection2 points = series.Points();
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				total += System.Math.Abs(points.GetSample(pointIndex).GetWidthValue());
			}
			double startAngle = rotation - 90f;
			double sweepAngle = 0d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				LayoutNode node = points.GetSample(pointIndex);
				if (points.GetSample(pointIndex).GetWidthValue() == 0d)
				{
					continue;
				}
				sweepAngle = ComputeArcAngle(points.GetSample(pointIndex).GetWidthValue(), total);
				if (sweepAngle == 0d)
				{
					sweepAngle = 0.001;
				}
				if (ringIndex == seriesList.Count - 1)
				{
					double midAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
					double explosion = radius * node.GetCachedHeight() / 100d;
					double offsetX = explosion * System.Math.Cos(midAngle);
					double offsetY = explosion * System.Math.Sin(midAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
					ringRect.X = (float)(centerX - innerRadius);
					ringRect.Y = (float)(centerY - innerRadius);
					ringRect.Width = (float)(2d * innerRadius);
					ringRect.Height = (float)(2d * innerRadius);
				}
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
				System.Drawing.RectangleF innerRect = RenderHelpers.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);
				double angle = (360d - startAngle - sweepAngle) * 3.141592653589793 / 180d;
				double pointX = (innerRadius) * System.Math.Cos(angle);
				double pointY = (innerRadius) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF endInner = new System.Drawing.PointF((float)pointX, (float)pointY);
				pointX = (innerRadius + ringWidth) * System.Math.Cos(angle);
				pointY = (innerRadius + ringWidth) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF endOuter = new System.Drawing.PointF((float)pointX, (float)pointY);
				path.AddLine(endInner, endOuter);
				System.Drawing.RectangleF outerRect = RenderHelpers.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				// The outer arc is added backward, from the end angle to the start. The outline
				// then runs inner arc forward, end edge outward, outer arc back and start edge
				// inward, forming one continuous boundary without reversing the path.
				path.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);
				angle = (360d - startAngle) * 3.141592653589793 / 180d;
				pointX = (innerRadius) * System.Math.Cos(angle);
				pointY = (innerRadius) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF startInner = new System.Drawing.PointF((float)pointX, (float)pointY);
				pointX = (innerRadius + ringWidth) * System.Math.Cos(angle);
				pointY = (innerRadius + ringWidth) * System.Math.Sin(angle);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				System.Drawing.PointF startOuter = new System.Drawing.PointF((float)pointX, (float)pointY);
				path.AddLine(startOuter, startInner);
				node.GetChildLayoutField().FillArea(path);
				node.GetMainController().DrawPath(path);
				startAngle += sweepAngle;
			}
			innerRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		float labelHeight = preview.Height();
		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[ringIndex];
			int seriesIndex = series.SeriesIndex();
			SampleCollection2 points = series.Points();
			double startAngle = rotation - 90f;
			double sweepAngle = 0d;
			double total = 0d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				total += System.Math.Abs(points.GetSample(pointIndex).GetWidthValue());
			}
			// innerRadius is reused here as the label radius, the middle of the ring, once the
			// drawing pass above has finished with it.
			innerRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				if (points.GetSample(pointIndex).GetWidthValue() == 0d)
				{
					continue;
				}
				DataLabelRenderer label = points.GetSample(pointIndex).GetFooterElement();
				float fontSize;
				// As in DrawRingSegments, a label frame with a border line gets the smaller size
				// factor.
				if (!label.Source().Line.HasKind())
				{
					fontSize = preview.Width() * 0.2f;
				}
				else
				{
					fontSize = preview.Width() * 0.175f;
				}
				double ratio;
				if (total == 0d)
				{
					ratio = 0.01;
				}
				else
				{
					ratio = System.Math.Abs(points.GetSample(pointIndex).GetWidthValue()) / total;
				}
				System.Drawing.SizeF labelSize = MeasureText(canvas, preview.PageListHost(), seriesIndex, pointIndex, ratio, fontSize, labelHeight, 0d);
				sweepAngle = ComputeArcAngle(points.GetSample(pointIndex).GetWidthValue(), total);
				if (ringIndex == seriesList.Count - 1)
				{
					double explodeAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
					double explosion = radius * points.GetSample(pointIndex).GetCachedHeight() / 100d;
					double offsetX = explosion * System.Math.Cos(explodeAngle);
					double offsetY = explosion * System.Math.Sin(explodeAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
				}
				double midAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
				double labelX = innerRadius * System.Math.Cos(midAngle);
				double labelY = innerRadius * System.Math.Sin(midAngle);
				labelX = centerX + labelX;
				labelY = centerY - labelY;
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				if (label.GetAnchor() == LabelPosition.Manual)
				{
					label.Source().Bounds = new System.Drawing.Rectangle(RenderHelpers.CeilingToInt(labelX), RenderHelpers.CeilingToInt(labelY), RenderHelpers.CeilingToInt(labelSize.Width), RenderHelpers.CeilingToInt(labelSize.Height));
					label.Source().UpdateBounds();
					labelX = label.Source().Bounds.X;
					labelY = label.Source().Bounds.Y;
				}
				System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawCellText(canvas, preview, seriesIndex, pointIndex, ratio, labelRect, 0d);
				startAngle += sweepAngle;
			}
		}
	}
	/// <summary>
	/// Shrinks bounds in place to leave room around the chart. It does nothing when bounds has zero
	/// or negative width or height, when IsNumberStart is false, or when the preview's overlay host
	/// is not visible.
	/// </summary>
	internal static void FitBounds(PagePreview preview, ref System.Drawing.Rectangle bounds, ChartSeries2 series)
	{
		if (bounds.Width <= 0)
		{
			return;
		}
		if (bounds.Height <= 0)
		{
			return;
		}
		if (!series.IsNumberStart())
		{
			return;
		}
		if (!preview.OverlayHost().IsVisible())
		{
			return;
		}
		// A fixed 4-unit inset on every side turns 200 by 150 into 192 by 142, with X and Y moved
		// by 4.
		int margin = 4;
		bounds.X += margin;
		bounds.Y += margin;
		bounds.Width -= 2 * margin;
		bounds.Height -= 2 * margin;
		bool reserveLabelSpace = false;
		// Doughnut kinds reserve label space whenever HasUnsetPoints is true. Other kinds also
		// need the series labels anchored OutsideEnd or Automatic.
		if (series.NextToken() == PatternKind2.Doughnut || series.NextToken() == PatternKind2.DoughnutExploded)
		{
			if (series.HasUnsetPoints())
			{
				reserveLabelSpace = true;
			}
		}
		else if (series.HasUnsetPoints())
		{
			if (series.DataLabels().GetAnchor() == LabelPosition.OutsideEnd || series.DataLabels().GetAnchor() == LabelPosition.Automatic)
			{
				reserveLabelSpace = true;
			}
		}
		if (reserveLabelSpace)
		{
			int size = bounds.Width;
			if (bounds.Width > bounds.Height)
			{
				size = bounds.Height;
			}
			// The extra margin is 7 percent of the smaller side, floored. A smaller side of 142
			// gives 9.94, floored to 9, so 192 by 142 becomes 174 by 124.
			int labelMargin = RenderHelpers.FloorToInt(size / 100f * 7f);
			bounds.X += labelMargin;
			bounds.Y += labelMargin;
			bounds.Width -= 2 * labelMargin;
			bounds.Height -= 2 * labelMargin;
		}
		// Width and height are raised to at least 10 without moving X or Y, so a tiny rectangle
		// grows to the right and down from its current corner.
		int minimumSize = 10;
		if (bounds.Width < minimumSize)
		{
			bounds.Width = minimumSize;
		}
		if (bounds.Height < minimumSize)
		{
			bounds.Height = minimumSize;
		}
	}
}
