/*
 * Draws one series as a pie: it fills and outlines each slice, then places each label and, where
 * enabled, a leader line. Shares come from the absolute values of the points, and each slice's
 * sweep comes from ComputeSweepAngle. A slice's explosion shifts its square bounds outward along
 * its mid-angle. The slice paths are kept until the label pass ends, because leader lines are
 * routed using them and the bounds of all slices combined.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	private static void DrawPieSlices(Canvas render, ChartData tuple, Rectangle plotBounds, DataSeries3 style)
	{
		tuple.GetPictures();
		int seriesSequence = style.GetSeriesIndex();
		double total = 0;
		SeriesCollection2 points = style.GetPoints();

		for (int j = 0; j < points.Count; j++)
		{
			// Absolute values let a negative point still take a positive share of the pie.
			total += Math.Abs(points[j].GetValue());
		}

		double centerX = plotBounds.X + plotBounds.Width / 2d;
		double centerY = plotBounds.Y + plotBounds.Height / 2d;
		// startAngle uses GDI+ degrees, clockwise from 3 o'clock, so subtracting 90 puts a
		// first-slice angle of 0 at 12 o'clock; endAngle tracks the same edge counterclockwise, as
		// its negation.
		double startAngle = style.GetFirstSliceAngle() - 90f;
		double sweepAngle = 0;
		double endAngle = 90f - style.GetFirstSliceAngle();

		GraphicsPath linePath = new GraphicsPath();
		ArrayList bounds = new ArrayList();

		// Shrinks the radius so a slice pulled out by the largest explosion still fits; with 25
		// percent and a shorter side of 200, the radius is 100 / 1.25 = 80.
		double xrotation = Math.Min(plotBounds.Width, plotBounds.Height) / 2d / (1f + style.GetMaxExplosion() / 100f);

		#region Slices
		for (int i = 0; i < points.Count; i++)
		{
			points.GetItem(i).GetLabelData();
			sweepAngle = ComputeSweepAngle(points[i].GetValue(), total);
			// The mid-angle in radians points the explosion shift; y is subtracted below because
			// screen y grows downward.
			double arc = (endAngle - sweepAngle / 2d) * Math.PI / 180d % (2d * Math.PI);
			DataPoint3 point = points.GetItem(i);
			double discrete = point.GetExplosion() / 100f;
			double offset = xrotation * discrete;
			double xend = Math.Cos(arc) * offset;
			double yend = Math.Sin(arc) * offset;

			xend = centerX + xend;
			yend = centerY - yend;

			RectangleF Rect = new RectangleF((float)(xend - xrotation), (float)(yend - xrotation), (float)(2 * xrotation), (float)(2 * xrotation));

			if (sweepAngle == 0d)
			{
				// The angles then advance by this replaced value, 0.001 degrees.
				sweepAngle = 0.001;
			}

			GraphicsPath section = new GraphicsPath();
			section.AddPie(Rect.X, Rect.Y, Rect.Width, Rect.Height, (float)startAngle, (float)sweepAngle);

			RectangleF fillRect = GetWidenedPieBounds(Rect, (float)startAngle, (float)sweepAngle);
			using (Brush shadow = BrushFactory2.CreateBrush(point.GetFill(), fillRect))
			{
				render.DrawPath(shadow, section);
			}
			linePath.AddPath(section, false);
			bounds.Add(section);
			using (Pen branch = LineStyleRenderer.CreatePen(point.GetBorder()))
			{
				render.DrawPath(branch, section);
			}

			startAngle += sweepAngle;
			endAngle -= sweepAngle;
		}
		#endregion

		// Resets the angle that the slice loop advanced, so labels get the same mid-angles as
		// their slices.
		endAngle = 90f - style.GetFirstSliceAngle();
		RectangleF shadowRect = ImageUtil.GetBounds(linePath);
		linePath.Dispose();

		#region Labels
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint3 item = points.GetItem(index);
			CellData format = item.GetLabelData();
			double gap;
			if (total == 0d)
			{
				// With a zero total, each label gets a share of 0.01 instead of dividing by zero.
				gap = 0.01;
			}
			else
			{
				gap = Math.Abs(item.GetValue()) / total;
			}
			double width = gap;
			sweepAngle = ComputeSweepAngle(points[index].GetValue(), total);
			double discrete2 = (endAngle - sweepAngle / 2d) % 360d;
			double arc = discrete2 * Math.PI / 180d;
			format.Angle = arc;

			double discrete3 = item.GetExplosion() / 100f;
			// The anchor sits on the exploded slice's rim: radius 80 and explosion 25 give a
			// distance of 100 from the centre.
			double xpart = (1d + discrete3) * xrotation * Math.Cos(arc);
			double ypart = (1d + discrete3) * xrotation * Math.Sin(arc);
			xpart = centerX + xpart;
			ypart = centerY - ypart;

			RectangleF labelBounds = format.LabelBounds;
			DrawCellContent(render, tuple, seriesSequence, index, width, labelBounds, 0d);
			format.AnchorPoint = new PointF((float)xpart, (float)ypart);
			float thickness = (float)(xrotation * DefaultMinRatio);

			if (style.GetShowLeaderLines()
				&& (format.GetPosition() == LabelPosition4.BestFit || format.GetPosition() == LabelPosition4.Default))
			{
				DrawConnector(render, shadowRect, bounds, style.GetLeaderLineFormat(), labelBounds, format.AnchorPoint, thickness);
			}

			endAngle -= sweepAngle;
		}
		#endregion

		// Disposed only here, since DrawConnector reads these paths.
		foreach (GraphicsPath path in bounds)
		{
			path.Dispose();
		}
	}
}
