/*
 * Positions the data labels of a pie-style series around its slices, and shrinks the plot
 * rectangle so that outside labels fit. LayoutNodes drives the work. It lays labels out through
 * LayoutRectangle and LayoutSegment, measures how far unclustered labels reach, insets the
 * caller's rectangle, and then repeatedly clusters overlapping labels and rearranges them.
 * LayoutSegment walks the slices in order and gives each label an angle, a size and a top-left
 * position. PlaceLabelAtAngle and AlignLabelToAngle turn a point on the circle into that corner,
 * so the label sits outside or inside the slice edge.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct AngleSectorFinder
{
	/// <summary>
	/// bounds is passed by ref. When the inner-ring option is set, the inset computed below is
	/// removed from each side, and the caller receives the smaller rectangle.
	/// </summary>
	internal static void LayoutNodes(Canvas context, PageRenderer2 renderer, ref System.Drawing.Rectangle bounds, DataSeries2 series)
	{
		LayoutRectangle(context, renderer, bounds, series);
		if (series.GetOwner().GetOptions().HasInnerRing())
		{
			float ringGap = 0f;
			ringGap = MeasureRing(bounds, series);
			// The gap is capped at 30% of the width; for example, a 400-wide area allows at most
			// 120 per side. The vertical inset uses the same width-based cap.
			if (ringGap > bounds.Width * 0.3f)
			{
				ringGap = bounds.Width * 0.3f;
			}
			// Labels are first laid out in the rectangle shrunk by the ring gap on every side, and
			// clusters are taken from those positions. The labels are then laid out again at full
			// size.
			System.Drawing.RectangleF inner = default(System.Drawing.RectangleF);
			inner.X = bounds.X + ringGap;
			inner.Width = bounds.Width - 2f * ringGap;
			inner.Y = bounds.Y + ringGap;
			inner.Height = bounds.Height - 2f * ringGap;
			LayoutSegment(context, renderer, inner, series);
			System.Collections.ArrayList clusters = ClusterRectangles(series, bounds);
			LayoutRectangle(context, renderer, bounds, series);
			float inset = 0f;
			// Points whose index appears in any cluster are skipped. Only the remaining Automatic
			// or OutsideEnd labels feed MeasureGap, which receives inset by ref.
			for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
			{
				bool clustered = false;
				for (int i = 0; i < clusters.Count; i++)
				{
					System.Collections.ArrayList cluster = (System.Collections.ArrayList)clusters[i];
					for (int n = 0; n < cluster.Count; n++)
					{
						if ((int)cluster[n] == pointIndex)
						{
							clustered = true;
							break;
						}
					}
					if (clustered)
					{
						break;
					}
				}
				if (clustered)
				{
					continue;
				}
				DataPoint point = series.GetPoints().GetPoint(pointIndex);
				LabelElement label = point.GetLabel();
				if (label.Position() == LabelPosition4.Automatic || label.Position() == LabelPosition4.OutsideEnd)
				{
					MeasureGap(bounds, label.Bounds, ref inset);
				}
			}
			if (inset > bounds.Width * 0.3f)
			{
				inset = bounds.Width * 0.3f;
			}
			// The casts truncate, so an inset of 12.7 removes 12 from X and 25 (from 25.4) from
			// the width.
			bounds.X += (int)inset;
			bounds.Width -= (int)(inset * 2f);
			bounds.Y += (int)inset;
			bounds.Height -= (int)(inset * 2f);
		}
		LayoutRectangle(context, renderer, bounds, series);
		// Half of the final width is passed on as the radius-like value for label placement.
		PlaceSliceLabels(series, (double)(bounds.Width / 2));
		System.Collections.ArrayList groups = ClusterRectangles(series, bounds);
		// This runs at most 10 rounds. Each round places rows for the current groups and copies
		// every group list: the inner lists are new, but their items are shared. It then runs
		// ResetSliceLabels, places groups from the copies, and reclusters. It stops when no groups
		// remain or when resetItems holds as many entries as all the new groups together.
		for (int attempt = 0; attempt < 10; attempt++)
		{
			if (groups.Count <= 0)
			{
				return;
			}
			PlaceLabelRows(series, (double)(bounds.Width / 2), groups);
			System.Collections.ArrayList copies = new System.Collections.ArrayList();
			for (int w = 0; w < groups.Count; w++)
			{
				System.Collections.ArrayList group = (System.Collections.ArrayList)groups[w];
				System.Collections.ArrayList copy = new System.Collections.ArrayList();
				for (int k = 0; k < group.Count; k++)
				{
					copy.Add(group[k]);
				}
				copies.Add((object)copy);
			}
			System.Collections.ArrayList resetItems = new System.Collections.ArrayList();
			ResetSliceLabels(series, groups, bounds, bounds, resetItems);
			PlaceLabelGroups(series, (double)(bounds.Width / 2), copies, resetItems);
			groups = ClusterRectangles(series, bounds);
			int total = 0;
			foreach (System.Collections.ArrayList group in groups)
			{
				total += group.Count;
			}
			if (resetItems.Count == total)
			{
				return;
			}
		}
	}

	internal static float MeasureRing(System.Drawing.Rectangle bounds, DataSeries2 series)
	{
		// Converts the integer rectangle and delegates to the float overload.
		return MeasureRing(GeometryHelper2.ToRectangleF(bounds), series);
	}

	internal static float MeasureRing(System.Drawing.RectangleF bounds, DataSeries2 series)
	{
		// This uses the same skip-clustered filter as LayoutNodes, but the clusters come from
		// ClusterByOverlap. gap starts at 0, so with no qualifying label the result is 0.
		System.Collections.ArrayList clusters = ClusterByOverlap(series, bounds);
		float gap = 0f;
		for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
		{
			bool clustered = false;
			for (int i = 0; i < clusters.Count; i++)
			{
				System.Collections.ArrayList cluster = (System.Collections.ArrayList)clusters[i];
				for (int n = 0; n < cluster.Count; n++)
				{
					if ((int)cluster[n] == pointIndex)
					{
						clustered = true;
						break;
					}
				}
				if (clustered)
				{
					break;
				}
			}
			if (clustered)
			{
				continue;
			}
			DataPoint point = series.GetPoints().GetPoint(pointIndex);
			LabelElement label = point.GetLabel();
			if (label.Position() == LabelPosition4.Automatic || label.Position() == LabelPosition4.OutsideEnd)
			{
				MeasureEdgeGap(bounds, label.Bounds, ref gap);
			}
		}
		return gap;
	}

	internal static void LayoutRectangle(Canvas context, PageRenderer2 renderer, System.Drawing.Rectangle bounds, DataSeries2 series)
	{
		// Converts the integer rectangle to floats and delegates to LayoutSegment.
		System.Drawing.RectangleF area = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		LayoutSegment(context, renderer, area, series);
	}

	internal static void LayoutSegment(Canvas context, PageRenderer2 renderer, System.Drawing.RectangleF bounds, DataSeries2 series)
	{
		int seriesIndex = series.GetIndex();
		double total = 0d;
		PointCollection points = series.GetPoints();
		for (int k = 0; k < points.Count; k++)
		{
			// Absolute values are summed, so a negative value takes a slice by its magnitude.
			total += System.Math.Abs(points[k].Value());
		}
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Angles are in degrees, counterclockwise from the positive x axis, so 90 is straight up.
		// startAngle moves clockwise by each sweep, and counterAngle moves the opposite way from
		// its negated start.
		double startAngle = 90f - series.FirstSliceAngle();
		double sweep = 0d;
		double counterAngle = -startAngle;
		float contentHeight = renderer.ContentHeight();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint point = points.GetPoint(index);
			LabelElement label = point.GetLabel();
			float fontSize;
			// Bold labels are measured at 0.175 of the reference size instead of 0.2.
			if (!label.GetTextFrame().GetFont().IsBold())
			{
				fontSize = renderer.ReferenceSize() * 0.2f;
			}
			else
			{
				fontSize = renderer.ReferenceSize() * 0.175f;
			}
			double percent;
			// When the total is zero, every label is measured as 1%.
			if (total == 0d)
			{
				percent = 0.01;
			}
			else
			{
				percent = System.Math.Abs(points[index].Value()) / total;
			}
			System.Drawing.SizeF size = MeasureFormattedText(context, renderer.Sheets(), seriesIndex, index, percent, fontSize, contentHeight, 0d);
			sweep = AngleFraction(points[index].Value(), total);
			// Example: with FirstSliceAngle 0, a first sweep of 90 gives midAngle 45 (upper
			// right). The next slice starts at 0, and a sweep of 180 gives -90 (straight down). C#
			// % keeps the sign of its left operand.
			double midAngle = (startAngle - sweep / 2d) % 360d;
			double radians = midAngle * 3.141592653589793 / 180d;
			label.Angle = radians;
			// Explosion is a percentage, so 25 becomes 0.25. offset below is how far the slice is
			// pushed out along its mid angle.
			double explosion = point.Explosion() / 100f;
			double radius;
			if (renderer.ElementKindValue() != TokenKind5.PieExploded)
			{
				// When the chart kind is not PieExploded, the radius shrinks so the slice plus its
				// explosion still fits. For example, a shorter side of 200 with 25% explosion gives radius 100
				// / 1.25 = 80 and offset 20, totalling the full 100.
				radius = Math.Min(bounds.Width, bounds.Height) / 2d / (1d + explosion);
			}
			else
			{
				radius = Math.Min(bounds.Width, bounds.Height) / 2d;
			}
			double offset = radius * explosion;
			double x = 0d;
			double y = 0d;
			bool placed = false;
			LabelPosition4 position = label.Position();
			// The loop runs at most twice. Every case sets placed except the default one, when
			// neither the inside spot is clear nor ComputeLabelPoint returns a point. It then
			// retries as OutsideEnd, which always places.
			while (!placed)
			{
				double distance;
				switch (position)
				{
					case LabelPosition4.Center:
						distance = offset + radius * 0.5;
						x = distance * System.Math.Cos(radians);
						y = distance * System.Math.Sin(radians);
						// Center labels are centred on the point at half the radius; height is
						// added because y still grows upward here.
						x -= size.Width / 2f;
						y += size.Height / 2f;
						placed = true;
						break;
					case LabelPosition4.InsideEnd:
						distance = offset + radius * 0.96;
						x = distance * System.Math.Cos(radians);
						y = distance * System.Math.Sin(radians);
						AlignLabelToAngle(ref x, ref y, midAngle, size);
						placed = true;
						break;
					case LabelPosition4.OutsideEnd:
					case LabelPosition4.Custom:
						distance = offset + radius * 1.04;
						x = distance * System.Math.Cos(radians);
						y = distance * System.Math.Sin(radians);
						PlaceLabelAtAngle(ref x, ref y, midAngle, size);
						placed = true;
						break;
					default:
						distance = offset + radius * 0.96;
						x = distance * System.Math.Cos(radians);
						y = distance * System.Math.Sin(radians);
						AlignLabelToAngle(ref x, ref y, midAngle, size);
						// The default case first tries the inside-end spot and keeps it only if
						// IsLabelClear accepts the candidate rectangle.
						System.Drawing.RectangleF candidate = new System.Drawing.RectangleF((float)x, (float)y, size.Width, size.Height);
						if (IsLabelClear(context, (float)counterAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, candidate, label))
						{
							placed = true;
						}
						else
						{
							System.Drawing.PointF labelPoint = ComputeLabelPoint(context, (float)counterAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, size, label);
							if (!labelPoint.IsEmpty)
							{
								x = labelPoint.X;
								y = labelPoint.Y;
								placed = true;
							}
							else
							{
								position = LabelPosition4.OutsideEnd;
							}
						}
						break;
				}
			}
			// Offsets are relative to the centre with y upward. Subtracting y converts them to
			// screen coordinates, where y grows downward.
			x = centerX + x;
			y = centerY - y;
			// Custom labels hand a rounded rectangle to their text frame and take its arranged
			// location instead.
			if (label.Position() == LabelPosition4.Custom)
			{
				label.GetTextFrame().TargetBounds = new System.Drawing.Rectangle(GeometryHelper2.RoundToInt(x), GeometryHelper2.RoundToInt(y), GeometryHelper2.RoundToInt(size.Width), GeometryHelper2.RoundToInt(size.Height));
				label.GetTextFrame().Arrange();
				x = label.GetTextFrame().Location.X;
				y = label.GetTextFrame().Location.Y;
			}
			System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float)x, (float)y, size.Width, size.Height);
			counterAngle += sweep;
			startAngle -= sweep;
			label.Bounds = labelBounds;
			label.OriginalBounds = labelBounds;
		}
	}

	/// <summary>
	/// Turns an anchor point just outside the rim into the label's top-left corner (y upward), so
	/// the label lies outward. On the right it extends right, on the left it shifts a full width
	/// left, and near the bottom and top the shift slides across 45 degrees. At -90 the shift is
	/// 22.5 × width / 45, half the width, centring the label.
	/// </summary>
	private static void PlaceLabelAtAngle(ref double x, ref double y, double angle, System.Drawing.SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x = x - (-67.5 - angle) * size.Width / 45d;
		}
		else if (angle <= -112.5 && angle >= -247.5)
		{
			x = x - size.Width;
		}
		else if (angle <= -247.5 && angle >= -292.5)
		{
			x = x - (angle - -292.5) * size.Width / 45d;
		}
		else if (angle >= 67.5 && angle <= 90d)
		{
			x = x - (angle - 67.5) * size.Width / 45d;
		}

		// Below the centre the label hangs down from the point; above it, it is raised a full
		// height. At the sides it is centred; for example, at 0, (0 + 45) × height / 90 gives half
		// the height. The range -315 to -360 is the right side in negative angles.
		if (angle <= -135d && angle >= -225d)
		{
			y = y + (-135d - angle) * size.Height / 90d;
		}
		else if (angle <= -225d && angle >= -315d)
		{
			y = y + size.Height;
		}
		else if (angle <= 90d && angle >= 45d)
		{
			y = y + size.Height;
		}
		else if (angle < -315d && angle >= -360d)
		{
			y = y + (angle - -405d) * size.Height / 90d;
		}
		else if (angle <= 45d && angle >= -45d)
		{
			y = y + (angle - -45d) * size.Height / 90d;
		}
	}

	/// <summary>
	/// Mirrors PlaceLabelAtAngle for a point just inside the rim, moving the label toward the
	/// centre. Right-side labels shift a full width left, and left-side ones keep x. Near the top
	/// or bottom they are centred; at -270, (-247.5 + 270) × width / 45 gives half the width.
	/// </summary>
	private static void AlignLabelToAngle(ref double x, ref double y, double angle, System.Drawing.SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x = x - (angle - -112.5) * size.Width / 45d;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x = x - (-247.5 - angle) * size.Width / 45d;
		}
		else if (angle > 67.5 && angle <= 90d)
		{
			x = x - (112.5 - angle) * size.Width / 45d;
		}
		else if (angle >= -67.5 && angle <= 67.5)
		{
			x = x - size.Width;
		}
		else if (angle <= -292.5)
		{
			x = x - size.Width;
		}

		// On the lower half the label is raised a full height to sit above the point; on the upper
		// half it hangs below. At 0 and -180 it is centred; at -180, (-180 + 202.5) × height / 45
		// gives half the height.
		if (angle <= 22.5 && angle >= -22.5)
		{
			y = y + (22.5 - angle) * size.Height / 45d;
		}
		else if (angle <= -337.5)
		{
			y = y + (-337.5 - angle) * size.Height / 45d;
		}
		else if (angle >= -202.5 && angle <= -157.5)
		{
			y = y + (angle - -202.5) * size.Height / 45d;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			y = y + size.Height;
		}
	}
}
