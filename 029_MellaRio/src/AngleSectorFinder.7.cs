internal partial struct AngleSectorFinder
{
	/// <summary>
	/// Builds a ring-segment path for every nonzero point of every series and stores it on the
	/// point, then centres and draws each point's label inside its segment. Series are drawn as
	/// concentric rings, first series innermost, all sharing the width of A_2 as the outer
	/// diameter. Example: width 200 and hole size 50 give outer radius 100, inner radius 50, and
	/// with two series a ring thickness of 25, so the rings span 50–75 and 75–100.
	/// </summary>
	private static void PlaceLabels(Canvas A_0, PageRenderer2 A_1, System.Drawing.Rectangle A_2, System.Collections.IList A_3)
	{
		DataSeries2 dataPoints = (DataSeries2)A_3[0];
		int firstSliceAngle = dataPoints.__n624b60c58c9d8bfb6ff1886c();
		int holeSize = dataPoints.__neb1e33e8a81b697b75855af6();
		double radius = A_2.Width / 2d;
		double innerRadius = radius * holeSize / 100d;
		// Thickness of each series' ring. An empty A_3 would already have failed at A_3[0].
		double radiusDif = (radius - innerRadius) / A_3.Count;
		double centerX = A_2.X + A_2.Width / 2d;
		double centerY = A_2.Y + A_2.Height / 2d;
		// The following shrink leaves innerRect as the hole's bounding square, centred in A_2,
		// when A_2 is square.
		System.Drawing.RectangleF innerRect = new System.Drawing.RectangleF((float)A_2.X, (float)A_2.Y, (float)A_2.Width, (float)A_2.Height);
		innerRect.X += (float)(radius - innerRadius);
		innerRect.Y += (float)(radius - innerRadius);
		innerRect.Width -= 2f * (float)(radius - innerRadius);
		innerRect.Height -= 2f * (float)(radius - innerRadius);
		double ringRadius = innerRadius;
		for (int j2 = 0; j2 < A_3.Count; j2++)
		{
			DataSeries2 dat = (DataSeries2)A_3[j2];
			// Return value is unused here. The label pass uses the same call's result as the
			// series index.
			dat.aehv();
			double val = 0d;
			PointCollection series2 = dat.aehh();
			for (int j = 0; j < series2.Count; j++)
			{
				val += System.Math.Abs(series2[j].__n8527a891e224136950ff32ca());
			}
			// GDI+ arc angles run clockwise from the positive x axis, so -90 is twelve o'clock and
			// the first slice angle is measured clockwise from the top.
			double startAngle = firstSliceAngle - 90f;
			double angleSum = 0d;
			for (int i = 0; i < series2.Count; i++)
			{
				DataPoint segment = series2.fxb(i);
				// Zero values get no path and no label, and they do not advance startAngle.
				if (series2[i].__n8527a891e224136950ff32ca() == 0d)
				{
					continue;
				}
				angleSum = AngleFraction(series2[i].__n8527a891e224136950ff32ca(), val);
				if (angleSum == 0d)
				{
					// Keeps a tiny sweep so the arc and path are never degenerate.
					angleSum = 0.001;
				}
				// Only the outermost series is shifted outward. The centre moves along the slice's
				// mid-angle by the point's percentage of the full radius, and the inner square is
				// rebuilt around the moved centre.
				if (j2 == A_3.Count - 1)
				{
					// (360 − angle) converts a clockwise screen angle to a counter-clockwise math
					// angle. The y offset is then subtracted because screen y grows downward.
					double angle = (360d - startAngle - angleSum / 2d) * System.Math.PI / 180d;
					double explosion = radius * segment.__n785f3ec7eb32f30b90cd0fcf() / 100d;
					double offsetX = explosion * System.Math.Cos(angle);
					double offsetY = explosion * System.Math.Sin(angle);
					centerX = A_2.X + A_2.Width / 2d + offsetX;
					centerY = A_2.Y + A_2.Height / 2d - offsetY;
					innerRect.X = (float)(centerX - ringRadius);
					innerRect.Y = (float)(centerY - ringRadius);
					innerRect.Width = (float)(2d * ringRadius);
					innerRect.Height = (float)(2d * ringRadius);
				}
				// The outline is closed in order: inner arc forward, radial line out at the end
				// angle, outer arc backward, and radial line in at the start angle.
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
				System.Drawing.RectangleF rectangleF = GeometryHelper2.acfm(innerRect);
				graphicsPath.AddArc(rectangleF, (float)startAngle, (float)angleSum);
				double x2 = (360d - startAngle - angleSum) * System.Math.PI / 180d;
				double num15 = ringRadius * System.Math.Cos(x2);
				double num16 = ringRadius * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt = new System.Drawing.PointF((float)num15, (float)num16);
				num15 = (ringRadius + radiusDif) * System.Math.Cos(x2);
				num16 = (ringRadius + radiusDif) * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt2 = new System.Drawing.PointF((float)num15, (float)num16);
				graphicsPath.AddLine(pt, pt2);
				// Outer arc square: the inner square grown by one ring thickness on each side.
				System.Drawing.RectangleF arc = GeometryHelper2.acfm(innerRect);
				arc.X -= (float)radiusDif;
				arc.Y -= (float)radiusDif;
				arc.Width += 2f * (float)radiusDif;
				arc.Height += 2f * (float)radiusDif;
				graphicsPath.AddArc(arc, (float)(startAngle + angleSum), -(float)angleSum);
				x2 = (360d - startAngle) * System.Math.PI / 180d;
				num15 = ringRadius * System.Math.Cos(x2);
				num16 = ringRadius * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt3 = new System.Drawing.PointF((float)num15, (float)num16);
				num15 = (ringRadius + radiusDif) * System.Math.Cos(x2);
				num16 = (ringRadius + radiusDif) * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt4 = new System.Drawing.PointF((float)num15, (float)num16);
				graphicsPath.AddLine(pt4, pt3);
				// The finished path is handed to two objects on the point. These two calls are the
				// only place the path leaves this method.
				segment.aouw().__n5feceb66ffc86f38d952786c(graphicsPath);
				segment.aoux().aeiu(graphicsPath);
				// Slices are laid end to end, so each starts where the previous nonzero slice
				// ended.
				startAngle += angleSum;
			}
			// Moves outward to the next series' ring. For the outermost series, innerRect was last
			// set around the exploded centre.
			ringRadius += radiusDif;
			innerRect.X -= (float)radiusDif;
			innerRect.Y -= (float)radiusDif;
			innerRect.Width += 2f * (float)radiusDif;
			innerRect.Height += 2f * (float)radiusDif;
		}
		// The label pass starts again from the unexploded centre. Only the outermost column
		// changes it below, and the change carries over to the following points of that column.
		centerX = A_2.X + A_2.Width / 2d;
		centerY = A_2.Y + A_2.Height / 2d;
		float textHeight = A_1.ContentHeight();
		for (int column = 0; column < A_3.Count; column++)
		{
			DataSeries2 series = (DataSeries2)A_3[column];
			int seriesIndex = series.aehv();
			PointCollection points = series.aehh();
			double startAngle = firstSliceAngle - 90f;
			double angleSum = 0d;
			double total = 0d;
			for (int k = 0; k < points.Count; k++)
			{
				total += System.Math.Abs(points[k].__n8527a891e224136950ff32ca());
			}
			// Labels sit midway across their own ring. With the numbers above, column 0 gets 62.5
			// and column 1 gets 87.5.
			ringRadius = innerRadius + column * radiusDif + radiusDif / 2d;
			for (int n = 0; n < points.Count; n++)
			{
				if (points[n].__n8527a891e224136950ff32ca() == 0d)
				{
					continue;
				}
				LabelElement onlyInOneRefactoring = points.fxb(n).aouy();
				float fontSize;
				// The font size is a fixed fraction of the same A_1 value, chosen by this flag on
				// the label.
				if (!onlyInOneRefactoring.ascl().fye().aeiv())
				{
					fontSize = A_1.__n5feceb66ffc86f38d952786c() * 0.2f;
				}
				else
				{
					fontSize = A_1.__n5feceb66ffc86f38d952786c() * 0.175f;
				}
				double percent;
				// When total is zero every point is skipped by the check above, so this fallback
				// is not reached through that path.
				if (total == 0d)
				{
					percent = 0.01;
				}
				else
				{
					percent = System.Math.Abs(points[n].__n8527a891e224136950ff32ca()) / total;
				}
				System.Drawing.SizeF size = MeasureFormattedText(A_0, A_1.Sheets(), seriesIndex, n, percent, fontSize, textHeight, 0d);
				// Recomputed here without the 0.001 floor, so the label angles can differ from the
				// path angles when AngleFraction returns zero.
				angleSum = AngleFraction(points[n].__n8527a891e224136950ff32ca(), total);
				if (column == A_3.Count - 1)
				{
					double explodeAngle = (360d - startAngle - angleSum / 2d) * System.Math.PI / 180d;
					double explosion = radius * points[n].__n785f3ec7eb32f30b90cd0fcf() / 100d;
					double offsetX = explosion * System.Math.Cos(explodeAngle);
					double offsetY = explosion * System.Math.Sin(explodeAngle);
					centerX = A_2.X + A_2.Width / 2d + offsetX;
					centerY = A_2.Y + A_2.Height / 2d - offsetY;
				}
				double angle = (360d - startAngle - angleSum / 2d) * System.Math.PI / 180d;
				double x = ringRadius * System.Math.Cos(angle);
				double y = ringRadius * System.Math.Sin(angle);
				x = centerX + x;
				y = centerY - y;
				// Shifts from the anchor point to the top-left corner so the text box is centred
				// on the mid-angle point.
				x -= size.Width / 2f;
				y -= size.Height / 2f;
				// For moved labels, the computed box is written to fxo, fyk is called, and the
				// drawing position is then read back from fxn. Only the position comes from fxn;
				// the measured size is kept.
				if (onlyInOneRefactoring.__n7902699be42c8a8e46fbbb45() == LabelPosition4.Moved)
				{
					onlyInOneRefactoring.ascl().fxo = new System.Drawing.Rectangle(GeometryHelper2.acfn(x), GeometryHelper2.acfn(y), GeometryHelper2.acfn(size.Width), GeometryHelper2.acfn(size.Height));
					onlyInOneRefactoring.ascl().fyk();
					x = onlyInOneRefactoring.ascl().fxn.X;
					y = onlyInOneRefactoring.ascl().fxn.Y;
				}
				System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)x, (float)y, size.Width, size.Height);
				DrawWrappedCellText(A_0, A_1, seriesIndex, n, percent, labelRect, 0d);
				startAngle += angleSum;
			}
		}
	}

	/// <summary>
	/// Same two passes as PlaceLabels: ring paths stored on each point, then labels centred in each
	/// ring segment. The difference is that the outer radius is half the width divided by (1 +
	/// p/100), where p comes from the first series. Example: width 200 and p = 25 give radius 80,
	/// so an offset of 25% of that radius (20) reaches exactly 100, half the width.
	/// </summary>
	private static void LayoutRectangle(Canvas A_0, PageRenderer2 A_1, System.Drawing.Rectangle A_2, System.Collections.IList A_3)
	{
		DataSeries2 dataPoints = (DataSeries2)A_3[0];
		int firstSliceAngle = dataPoints.__n624b60c58c9d8bfb6ff1886c();
		int holeSize = dataPoints.__neb1e33e8a81b697b75855af6();
		double num4 = A_2.Width / 2d / (1f + dataPoints.__nd59eced1ded07f84c145592f() / 100f);
		double num5 = num4 * holeSize / 100d;
		// Ring thickness per series, shared by the path pass and the label pass.
		double num6 = (num4 - num5) / A_3.Count;
		double centerX = A_2.X + A_2.Width / 2d;
		double centerY = A_2.Y + A_2.Height / 2d;
		double radius = num5;
		// Built directly from the centre and hole radius rather than by shrinking A_2, so its size
		// does not depend on A_2's height.
		System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;
		rect.X = (float)(centerX - radius);
		rect.Y = (float)(centerY - radius);
		rect.Width = (float)(2d * radius);
		rect.Height = (float)(2d * radius);
		for (int num7 = 0; num7 < A_3.Count; num7++)
		{
			DataSeries2 item = (DataSeries2)A_3[num7];
			item.aehv();
			double num8 = 0d;
			PointCollection aehh = item.aehh();
			for (int k = 0; k < aehh.Count; k++)
			{
				num8 += System.Math.Abs(aehh[k].__n8527a891e224136950ff32ca());
			}
			double num9 = firstSliceAngle - 90f;
			double num10 = 0d;
			for (int l = 0; l < aehh.Count; l++)
			{
				DataPoint aehe = aehh.fxb(l);
				if (aehh[l].__n8527a891e224136950ff32ca() == 0d)
				{
					continue;
				}
				num10 = AngleFraction(aehh[l].__n8527a891e224136950ff32ca(), num8);
				if (num10 == 0d)
				{
					num10 = 0.001;
				}
				// As in PlaceLabels, only the outermost ring moves, and the offset is measured
				// against the reduced radius num4.
				if (num7 == A_3.Count - 1)
				{
					double angle = (360d - num9 - num10 / 2d) * System.Math.PI / 180d;
					double explosion = num4 * aehe.__n785f3ec7eb32f30b90cd0fcf() / 100d;
					double num11 = explosion * System.Math.Cos(angle);
					double num12 = explosion * System.Math.Sin(angle);
					centerX = A_2.X + A_2.Width / 2d + num11;
					centerY = A_2.Y + A_2.Height / 2d - num12;
					rect.X = (float)(centerX - radius);
					rect.Y = (float)(centerY - radius);
					rect.Width = (float)(2d * radius);
					rect.Height = (float)(2d * radius);
				}
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
				System.Drawing.RectangleF inner = GeometryHelper2.acfm(rect);
				graphicsPath.AddArc(inner, (float)num9, (float)num10);
				double x2 = (360d - num9 - num10) * System.Math.PI / 180d;
				double num15 = radius * System.Math.Cos(x2);
				double num16 = radius * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt = new System.Drawing.PointF((float)num15, (float)num16);
				num15 = (radius + num6) * System.Math.Cos(x2);
				num16 = (radius + num6) * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt2 = new System.Drawing.PointF((float)num15, (float)num16);
				graphicsPath.AddLine(pt, pt2);
				System.Drawing.RectangleF arc = GeometryHelper2.acfm(rect);
				arc.X -= (float)num6;
				arc.Y -= (float)num6;
				arc.Width += 2f * (float)num6;
				arc.Height += 2f * (float)num6;
				graphicsPath.AddArc(arc, (float)(num9 + num10), -(float)num10);
				x2 = (360d - num9) * System.Math.PI / 180d;
				num15 = radius * System.Math.Cos(x2);
				num16 = radius * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt3 = new System.Drawing.PointF((float)num15, (float)num16);
				num15 = (radius + num6) * System.Math.Cos(x2);
				num16 = (radius + num6) * System.Math.Sin(x2);
				num15 = centerX + num15;
				num16 = centerY - num16;
				System.Drawing.PointF pt4 = new System.Drawing.PointF((float)num15, (float)num16);
				graphicsPath.AddLine(pt4, pt3);
				aehe.aouw().__n5feceb66ffc86f38d952786c(graphicsPath);
				aehe.aoux().aeiu(graphicsPath);
				num9 += num10;
			}
			// radius and rect are advanced together, so rect always bounds the next series' inner
			// circle.
			radius += num6;
			rect.X -= (float)num6;
			rect.Y -= (float)num6;
			rect.Width += 2f * (float)num6;
			rect.Height += 2f * (float)num6;
		}
		centerX = A_2.X + A_2.Width / 2d;
		centerY = A_2.Y + A_2.Height / 2d;
		float textHeight = A_1.ContentHeight();
		for (int j = 0; j < A_3.Count; j++)
		{
			DataSeries2 series = (DataSeries2)A_3[j];
			int seriesIndex = series.aehv();
			PointCollection series2 = series.aehh();
			double startAngle = firstSliceAngle - 90f;
			double angleSum = 0d;
			double val = 0d;
			for (int k2 = 0; k2 < series2.Count; k2++)
			{
				val += System.Math.Abs(series2[k2].__n8527a891e224136950ff32ca());
			}
			// radius is reused here as the label ring radius: the middle of series j's ring.
			radius = num5 + j * num6 + num6 / 2d;
			for (int n = 0; n < series2.Count; n++)
			{
				if (series2[n].__n8527a891e224136950ff32ca() == 0d)
				{
					continue;
				}
				LabelElement onlyInOneRefactoring = series2.fxb(n).aouy();
				float fontSize;
				if (!onlyInOneRefactoring.ascl().fye().aeiv())
				{
					fontSize = A_1.__n5feceb66ffc86f38d952786c() * 0.2f;
				}
				else
				{
					fontSize = A_1.__n5feceb66ffc86f38d952786c() * 0.175f;
				}
				double percent;
				if (val == 0d)
				{
					percent = 0.01;
				}
				else
				{
					percent = System.Math.Abs(series2[n].__n8527a891e224136950ff32ca()) / val;
				}
				System.Drawing.SizeF size = MeasureFormattedText(A_0, A_1.Sheets(), seriesIndex, n, percent, fontSize, textHeight, 0d);
				angleSum = AngleFraction(series2[n].__n8527a891e224136950ff32ca(), val);
				if (j == A_3.Count - 1)
				{
					double explodeAngle = (360d - startAngle - angleSum / 2d) * System.Math.PI / 180d;
					// Uses num4, not half the width, so labels move by the same offset as their
					// segments.
					double explosion = num4 * series2[n].__n785f3ec7eb32f30b90cd0fcf() / 100d;
					double num17 = explosion * System.Math.Cos(explodeAngle);
					double num18 = explosion * System.Math.Sin(explodeAngle);
					centerX = A_2.X + A_2.Width / 2d + num17;
					centerY = A_2.Y + A_2.Height / 2d - num18;
				}
				double angle = (360d - startAngle - angleSum / 2d) * System.Math.PI / 180d;
				double x = radius * System.Math.Cos(angle);
				double y = radius * System.Math.Sin(angle);
				x = centerX + x;
				y = centerY - y;
				x -= size.Width / 2f;
				y -= size.Height / 2f;
				if (onlyInOneRefactoring.__n7902699be42c8a8e46fbbb45() == LabelPosition4.Moved)
				{
					onlyInOneRefactoring.ascl().fxo = new System.Drawing.Rectangle(GeometryHelper2.acfn(x), GeometryHelper2.acfn(y), GeometryHelper2.acfn(size.Width), GeometryHelper2.acfn(size.Height));
					onlyInOneRefactoring.ascl().fyk();
					x = onlyInOneRefactoring.ascl().fxn.X;
					y = onlyInOneRefactoring.ascl().fxn.Y;
				}
				System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)x, (float)y, size.Width, size.Height);
				DrawWrappedCellText(A_0, A_1, seriesIndex, n, percent, labelRect, 0d);
				startAngle += angleSum;
			}
		}
	}

	/// <summary>
	/// Shrinks the plot rectangle in place before a pie or doughnut is laid out. The rectangle is
	/// left untouched if it is empty or if either of the two boolean checks on A_2 and A_0 fails.
	/// </summary>
	internal static void InsetBounds(PageRenderer2 A_0, ref System.Drawing.Rectangle A_1, DataSeries2 A_2)
	{
		if (A_1.Width <= 0 || A_1.Height <= 0)
		{
			return;
		}
		if (!A_2.aeid())
		{
			return;
		}
		if (!A_0.HeaderAccess().__n4fc82b26aecb47d2868c4efb())
		{
			return;
		}
		// Fixed 4-pixel margin on every side, applied before the proportional inset.
		int num2 = 4;
		A_1.X += num2;
		A_1.Y += num2;
		A_1.Width -= 2 * num2;
		A_1.Height -= 2 * num2;
		bool flag = false;
		// Doughnut types need only aeih to be true. Other types also need the series' label
		// position to be BestFit or Outside.
		if (A_2.__n8527a891e224136950ff32ca() == TokenKind5.Doughnut || A_2.__n8527a891e224136950ff32ca() == TokenKind5.DoughnutExploded)
		{
			if (A_2.aeih())
			{
				flag = true;
			}
		}
		else if (A_2.aeih())
		{
			if (A_2.aeha().__n7902699be42c8a8e46fbbb45() == LabelPosition4.BestFit)
			{
				flag = true;
			}
			else if (A_2.aeha().__n7902699be42c8a8e46fbbb45() == LabelPosition4.Outside)
			{
				flag = true;
			}
		}
		if (flag)
		{
			// The extra inset is 7% of the shorter side, applied on every side. Example: 292×192
			// uses 192, giving about 13.4 before acfo converts it to an int.
			int num = A_1.Width;
			if (A_1.Width > A_1.Height)
			{
				num = A_1.Height;
			}
			int inset = GeometryHelper2.acfo(num / 100f * 7f);
			A_1.X += inset;
			A_1.Y += inset;
			A_1.Width -= 2 * inset;
			A_1.Height -= 2 * inset;
		}
		// Clamping raises only Width and Height; X and Y keep their inset values. So a small
		// input, such as width 5, becomes negative after the 4-pixel inset and ends as 10 wide at
		// the shifted X.
		int minSize = 10;
		if (A_1.Width < minSize)
		{
			A_1.Width = minSize;
		}
		if (A_1.Height < minSize)
		{
			A_1.Height = minSize;
		}
	}
}
