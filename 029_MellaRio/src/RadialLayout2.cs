/*
 * Computes radar-chart geometry for one series: each category value is placed on a spoke from the
 * rectangle's center, starting at the top and stepping clockwise. The points are then either
 * filled as a polygon or passed to ChartLayout3.RenderPaths as a closed outline. One five-object
 * label record is returned per non-null category. DrawLabelEntries later unpacks those records in
 * the same order, so both methods must agree on that layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct RadialLayout2
{
	internal static ArrayList LayoutRadialLabels(Canvas A_0, DataSeries2 A_1, Rectangle A_2, int A_3)
	{
		PageRenderer2 radarChart = A_1.aegz();
		AxisKind radarChartType = A_1.aehs();
		AxisScale3 minorAction;
		AxisScale3 Action;
		if (radarChartType == AxisKind.Primary)
		{
			minorAction = radarChart.LeftMargin();
			Action = radarChart.TopMargin();
		}
		else
		{
			minorAction = radarChart.RightMargin();
			Action = radarChart.BottomMargin();
		}
		ArrayList array = new ArrayList();
		double centerX = (double)A_2.X + (double)A_2.Width / 2.0;
		double centerY = (double)A_2.Y + (double)A_2.Height / 2.0;
		// The radius comes from the width alone, with integer division first, so a width of 101
		// gives 50.
		double radius = A_2.Width / 2;
		// For example, A_3 = 4 gives π/2, putting spokes at the top, right, bottom and left.
		double angle = Math.PI * 2.0 / (double)A_3;
		int valueSeries = A_1.aehv();
		ArrayList list = new ArrayList();
		ArrayList list2 = new ArrayList();
		PointCollection categories = A_1.aehh();
		DataPoint categ = null;
		// The walk starts at π/2, which is straight up because y is subtracted below, and
		// decreasing the angle moves clockwise on screen.
		double piRatio = 1.5707963267948966;
		for (int j = 0; j < A_3; j++)
		{
			categ = categories.fxb(j);
			if (categ == null)
			{
				list.Add(null);
				// A missing value leaves a null gap in the outline, but the fill polygon gets the
				// center so it keeps one vertex per spoke.
				list2.Add(new PointF((float)centerX, (float)centerY));
			}
			else
			{
				double b = Math.Abs((double)categ.__n8527a891e224136950ff32ca() - Action.Minimum());
				// This maps the distance from the axis minimum onto the radius: with min 0, max
				// 100, value 50 and radius 50 the point lies 25 from the center.
				double radFromMin = radius * b / ((double)Action.Maximum() - (double)Action.Minimum());
				double x2 = centerX + radFromMin * Math.Cos(piRatio);
				double y2 = centerY - radFromMin * Math.Sin(piRatio);
				PointF pointPos = new PointF((float)x2, (float)y2);
				list.Add(pointPos);
				list2.Add(pointPos);
				A_1.aehf().acgc((float)x2, (float)y2, (float)A_1.aehf().__nd4735e3a265e16eee03f5971());
				// The label anchor sits on the same spoke at 1.2 times the point's distance.
				double x3 = centerX + radFromMin * 1.2 * Math.Cos(piRatio);
				double y3 = centerY - radFromMin * 1.2 * Math.Sin(piRatio);
				object[] parms = new object[5]
				{
					valueSeries,
					j,
					new PointF((float)x3, (float)y3),
					minorAction,
					radius
				};
				array.Add(parms);
			}
			// On the last spoke, category 0 is appended again so the outline closes back on its
			// first point.
			if (j == A_3 - 1)
			{
				categ = categories.fxb(0);
				if (categ == null)
				{
					list.Add(null);
				}
				else
				{
					double firstDistance = Math.Abs((double)categ.__n8527a891e224136950ff32ca() - Action.Minimum());
					double firstRadius = radius * firstDistance / ((double)Action.Maximum() - (double)Action.Minimum());
					double firstX = centerX + firstRadius * Math.Cos(1.5707963267948966);
					double firstY = centerY - firstRadius * Math.Sin(1.5707963267948966);
					list.Add(new PointF((float)firstX, (float)firstY));
				}
			}
			piRatio -= angle;
		}
		if (A_1.aeht() == TokenKind5.RadarFilled)
		{
			AddFillRegion(A_0, list2, A_1);
		}
		else if (list.Count > 1)
		{
			ChartLayout3.RenderPaths(A_0, A_1, list, A_2);
		}
		return array;
	}

	internal static void DrawLabelEntries(Canvas A_0, PageRenderer2 A_1, ArrayList A_2)
	{
		for (int i = 0; i < A_2.Count; i++)
		{
			object[] value = (object[])A_2[i];
			int valueIndex = (int)value[0];
			int categIndex = (int)value[1];
			PointF position = (PointF)value[2];
			AxisScale3 minorAction = (AxisScale3)value[3];
			// The radius was boxed as a double, so Convert is needed here; an (int) unboxing cast
			// would throw.
			int radius = Convert.ToInt32(value[4]);
			ChartLayout3.PositionLabel(A_0, minorAction, valueIndex, categIndex, position, radius);
		}
	}

	private static void AddFillRegion(Canvas A_0, IList A_1, DataSeries2 A_2)
	{
		// Every entry must be a PointF, which holds because null categories were stored as the
		// center.
		PointF[] point = new PointF[A_1.Count];
		for (int i = 0; i < A_1.Count; i++)
		{
			PointF point2 = (PointF)A_1[i];
			point[i] = point2;
		}
		GraphicsPath antiPath = new GraphicsPath();
		antiPath.AddPolygon(point);
		A_2.aehe().__n5feceb66ffc86f38d952786c(antiPath);
		A_2.aehd().aeiu(antiPath);
	}
}
