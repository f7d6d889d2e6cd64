using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
	/// <summary>
	/// Linear scan that unboxes each element as int and compares it with A_0. Elements must be
	/// boxed ints or the cast throws, and an empty list gives false.
	/// </summary>
	private static bool ContainsValue(int A_0, ArrayList A_1)
	{
		for (int i = 0; i < A_1.Count; i++)
		{
			if ((int)A_1[i] == A_0)
			{
				return true;
			}
		}
		return false;
	}

	private static void DrawConnectors(Canvas A_0, IList A_1, IList A_2, float A_3, bool A_4, ElementStyle A_5, ArrayList A_6, ChartLayout A_7, Rectangle A_8)
	{
		// The clip rectangle is shifted down one pixel from A_8 and made one pixel taller.
		Rectangle rectangle = new Rectangle(A_8.X, A_8.Y + 1, A_8.Width, A_8.Height + 1);
		// Saving the state before clipping lets the Restore at the end undo the clip.
		GraphicsState gState = A_0.Save();
		A_0.ClipBounds();
		A_0.SetClip(rectangle);
		// Groups are walked from last to first, so lower-index groups are painted last and end up
		// on top.
		int num = A_2.Count - 1;
		while (num >= 0)
		{
			ArrayList arrayList = (ArrayList)A_2[num];
			ChartSeriesGroup spr = (ChartSeriesGroup)A_1[num];
			ArrayList arrayList2 = null;
			if (num > 0)
			{
				arrayList2 = (ArrayList)A_2[num - 1];
			}
			if (arrayList.Count >= 2)
			{
				PointF pointF = (PointF)arrayList[0];
				// Draws a vertical edge from the group's first point down to the baseline A_3.
				LineStyleRenderer.DrawLineCoords(A_0, pointF.X, pointF.Y, pointF.X, A_3, spr.GetLineStyle());
				// The polygon holds the group's points in order, then the lower edge in reverse:
				// with 3 points, slots 0–2 are the top and slots 5, 4, 3 hold lower points 0, 1,
				// 2. The lower edge is the previous group's points, or the baseline for group 0.
				PointF[] points = new PointF[2 * arrayList.Count];
				for (int i = 0; i < arrayList.Count; i++)
				{
					PointF pointF5 = (PointF)arrayList[i];
					points[i] = pointF5;
					if (arrayList2 != null)
					{
						points[points.Length - 1 - i] = (PointF)arrayList2[i];
					}
					else
					{
						points[points.Length - 1 - i] = new PointF(pointF5.X, A_3);
					}
				}
				if (spr.HasVisibleSeries())
				{
					PointF cp = PointF.Empty;
					// One label anchor per group. With 4 points, X averages points 1 and 2, and Y
					// averages their two top/bottom midpoints; with an odd count the middle
					// column's midpoint is used.
					if (arrayList.Count % 2 == 0)
					{
						PointF pointF2 = (PointF)arrayList[arrayList.Count / 2];
						PointF pointF3 = (PointF)arrayList[arrayList.Count / 2 - 1];
						if (arrayList2 != null)
						{
							PointF pointF4 = (PointF)arrayList2[arrayList.Count / 2];
							PointF pointF6 = (PointF)arrayList2[arrayList.Count / 2 - 1];
							cp.X = (pointF2.X + pointF3.X) / 2f;
							cp.Y = ((pointF2.Y + pointF4.Y) / 2f + (pointF3.Y + pointF6.Y) / 2f) / 2f;
						}
						else
						{
							cp.X = (pointF2.X + pointF3.X) / 2f;
							cp.Y = ((pointF2.Y + A_3) / 2f + (pointF3.Y + A_3) / 2f) / 2f;
						}
					}
					else
					{
						PointF pointF7 = (PointF)arrayList[arrayList.Count / 2];
						if (arrayList2 != null)
						{
							PointF pointF8 = (PointF)arrayList2[arrayList.Count / 2];
							cp = new PointF(pointF7.X, (pointF7.Y + pointF8.Y) / 2f);
						}
						else
						{
							cp = new PointF(pointF7.X, (pointF7.Y + A_3) / 2f);
						}
					}
					if (spr.PointsRef().GetPoint(0) != null)
					{
						A_6.Add(new object[]
						{
							spr.GetIndex(),
							0,
							cp,
							A_7
						});
					}
				}
				else
				{
					// Each existing point gets its own anchor halfway between its top and the
					// matching lower-edge point.
					for (int j = 0; j < arrayList.Count; j++)
					{
						if (spr.PointsRef().GetPoint(j) != null)
						{
							PointF pointF9 = (PointF)arrayList[j];
							A_6.Add(new object[]
							{
								spr.GetIndex(),
								j,
								new PointF(pointF9.X, (pointF9.Y + points[points.Length - 1 - j].Y) / 2f),
								A_7
							});
						}
					}
				}
				RectangleF rect = GetBounds(points);
				using (Brush brush = BrushFactory3.CreateBrush(spr.GetErrorBars(), rect))
				{
					A_0.FillPolygon(brush, points);
				}
				using (Pen pen = LineStyleRenderer.CreateDashedPen(spr.GetLineStyle()))
				{
					A_0.DrawPolygon(pen, points);
				}
			}
			num--;
		}
		// Optional interior drop lines in style A_5, skipping each group's first and last point.
		if (A_4)
		{
			for (int k = 0; k < A_2.Count; k++)
			{
				ArrayList arrayList3 = (ArrayList)A_2[k];
				for (int m = 1; m < arrayList3.Count - 1; m++)
				{
					PointF pointF6 = (PointF)arrayList3[m];
					LineStyleRenderer.DrawLineCoords(A_0, pointF6.X, pointF6.Y, pointF6.X, A_3, A_5);
				}
			}
		}
		A_0.Restore(gState);
	}
}
