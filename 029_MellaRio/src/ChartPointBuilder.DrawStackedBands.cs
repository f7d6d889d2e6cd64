/*
 * Draws a stacked band chart and records a position for each band or point in A_6. Series are
 * drawn from last to first, and each band is a polygon whose top is the series' own points and
 * whose bottom is the previous series' points, or the baseline Y A_3 for series 0. Drawing is
 * clipped to A_8, and the canvas state is restored at the end. Optional vertical lines are drawn
 * afterwards when A_4 is set.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartPointBuilder {
    private static void DrawStackedBands(Canvas A_0, IList A_1, IList A_2, float A_3, bool A_4, LineFormat A_5, ArrayList A_6, LogarithmicAxis A_7, Rectangle A_8) {
		ArrayList arrayList;
		ChartSeries2 series;
		ArrayList arrayList2 = null;
		// The clip is shifted down one pixel and made one pixel taller than A_8.
		Rectangle rectangle = new Rectangle(A_8.X, A_8.Y + 1, A_8.Width, A_8.Height + 1);
		GraphicsState gstate = A_0.Save();
		A_0.ClipBounds();
		A_0.SetClip(rectangle);
		int num = A_2.Count - 1;
		while (num >= 0)
		{
			arrayList = (ArrayList)A_2[num];
			series = (ChartSeries2)A_1[num];
			arrayList2 = null;
			if (num > 0)
			{
				arrayList2 = (ArrayList)A_2[num - 1];
			}
			if (arrayList.Count >= 2)
			{
				PointF firstPoint = (PointF)arrayList[0];
				// Draws the band's left edge from its first point down to the baseline A_3.
				series.MarkerFormat().DrawLine(firstPoint.X, firstPoint.Y, firstPoint.X, A_3);
				// The upper points fill the array forward and the lower points fill it backward.
				// For 3 points, slots 0 to 2 hold the upper points and slots 5, 4 and 3 hold lower
				// points 0, 1 and 2.
				PointF[] array = new PointF[2 * arrayList.Count];
				for (int i = 0; i < arrayList.Count; i++)
				{
					PointF pointF = (PointF)arrayList[i];
					array[i] = pointF;
					if (arrayList2 != null)
					{
						array[array.Length - 1 - i] = (PointF)arrayList2[i];
					}
					else
					{
						array[array.Length - 1 - i] = new PointF(pointF.X, A_3);
					}
				}
				if (series.AllFormatsDefault())
				{
					PointF point = PointF.Empty;
					// For 4 points the position lies midway between points 1 and 2, and its Y is
					// the average of the two band centres there.
					if (arrayList.Count % 2 == 0)
					{
						PointF upper = (PointF)arrayList[arrayList.Count / 2];
						PointF lower = (PointF)arrayList[arrayList.Count / 2 - 1];
						point.X = (upper.X + lower.X) / 2f;
						if (arrayList2 != null)
						{
							PointF belowUpper = (PointF)arrayList2[arrayList.Count / 2];
							PointF belowLower = (PointF)arrayList2[arrayList.Count / 2 - 1];
							point.Y = ((upper.Y + belowUpper.Y) / 2f + (lower.Y + belowLower.Y) / 2f) / 2f;
						}
						else
						{
							point.Y = ((upper.Y + A_3) / 2f + (lower.Y + A_3) / 2f) / 2f;
						}
					}
					else
					{
						PointF middle = (PointF)arrayList[arrayList.Count / 2];
						if (arrayList2 != null)
						{
							PointF belowMiddle = (PointF)arrayList2[arrayList.Count / 2];
							point = new PointF(middle.X, (middle.Y + belowMiddle.Y) / 2f);
						}
						else
						{
							point = new PointF(middle.X, (middle.Y + A_3) / 2f);
						}
					}
					if (series.PointsRef().GetPoint(0) != null)
					{
						A_6.Add(new object[] { series.SeriesIndex(), 0, point, A_7 });
					}
				}
				else
				{
					for (int j = 0; j < arrayList.Count; j++)
					{
						if (series.PointsRef().GetPoint(j) != null)
						{
							PointF pointF2 = (PointF)arrayList[j];
							// array[Length-1-j] is the lower point matching upper point j, so the
							// Y is the band's vertical centre.
							A_6.Add(new object[] { series.SeriesIndex(), j, new PointF(pointF2.X, (pointF2.Y + array[array.Length - 1 - j].Y) / 2f), A_7 });
						}
					}
				}
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddPolygon(array);
				// The band is filled first so its outline is drawn on top of the fill.
				series.ErrorBars().FillArea(graphicsPath);
				series.MarkerFormat().DrawPath(graphicsPath);
				graphicsPath.Dispose();
			}
			num--;
		}
		if (A_4)
		{
			int num3 = 0;
			while (num3 < A_2.Count)
			{
				ArrayList arrayList3 = (ArrayList)A_2[num3];
				int num4 = 1;
				// Lines are drawn only for interior points, so each series' first and last points
				// are skipped.
				while (num4 < arrayList3.Count - 1)
				{
					PointF pointF3 = (PointF)arrayList3[num4];
					A_5.DrawLine(pointF3.X, pointF3.Y, pointF3.X, A_3);
					num4++;
				}
				num3++;
			}
		}
		A_0.Restore(gstate);
	}
}
