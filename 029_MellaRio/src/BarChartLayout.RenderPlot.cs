/*
 * Computes two scale factors for one bar of a chart and hands them to a band or cylinder renderer,
 * and computes the corners of a skewed rectangle used in the preview. RenderPlot takes the series
 * from the node's parent host and branches on its data-source kind. Most branches derive a start
 * and an end factor from sums or extents of the series' chart at the node's index, then pass both
 * as floats to DrawShadowBands or DrawCylinder. GetCornerPoint centres a four-corner parallelogram
 * on the header band. The preview's shadow and border sizes, used as angles in degrees, set its
 * skew and tilt, and the method returns one corner.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Produces a start factor and an end factor for the node's bar from its signed width value.
	/// Both factors are set to defaultScale when that width is exactly zero.
	/// </summary>
	private static void RenderPlot(Canvas canvas, LayoutNode node, PagePreview preview, float left, float top, float width, float height, float depth, double baseValue, ref double defaultScale)
	{
		ChartSeries2 series = node.GetParentHost().Axis;
		// Both factors start at 1.0, so kinds 0 and 3 draw with both at 1.
		double result = 1.0;
		double result2 = 1.0;
		DataSourceInfo sourceType = series.DataSource();

		// Kinds outside 0 to 5 reach the default case and draw nothing.
		switch ((int)sourceType)
		{
			case 0:
				DrawShadowBands(canvas, node, preview, left, top, width, height, depth, (float)result, (float)result2);
				return;
			case 1:
				if (series.IsFunctionStart())
				{
					// The sorted copy must hold at least one entry, because sorted[0] is read
					// without a check. Its first entry is compared by reference with this series
					// further down.
					ArrayList sorted = preview.PageListHost().GetSortedCopy();
					ChartSeries2 first = (ChartSeries2)sorted[0];
					int kind = ArrayConstantReader.ClassifyCollection(sorted);
					double shift = 0.0;
					// Kind 1 takes the bottom margin and kind 2 the left margin. Any other kind
					// leaves the shift at 0, which reduces the formulas below to the plain ratios.
					if (kind == 1)
					{
						shift = preview.RulerTopView().BottomMargin();
					}
					else if (kind == 2)
					{
						shift = preview.RulerTopView().LeftMargin();
					}
					// A positive width is scaled against the first total and a negative width
					// against the second.
					ComputeSums(series.Chart(), node.IndexInParent(), out double item, out double item2);
					if (node.GetWidthValue() == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (node.GetWidthValue() > 0.0)
					{
						double num = node.GetWidthValue();
						if (series == first)
						{
							// Only the first series in sorted order has the shift taken off its
							// width, but every series in this branch has it taken off the
							// denominator.
							num -= shift;
						}
						// With a total of 10, a baseValue of 4, a width of 3 and a shift of 0, the
						// start factor is (10-4)/10 = 0.6 and the end factor is (10-(4-3))/10 =
						// 0.9. A zero total gives 1.0 instead of dividing by zero.
						result = ((item != 0.0) ? ((item - baseValue) / (item - shift)) : 1.0);
						result2 = ((item != 0.0) ? ((item - (baseValue - num)) / (item - shift)) : 1.0);
					}
					else
					{
						double num2 = node.GetWidthValue();
						if (series == first)
						{
							num2 -= shift;
						}
						result = ((item2 != 0.0) ? ((item2 - baseValue) / (item2 - shift)) : 1.0);
						result2 = ((item2 != 0.0) ? ((item2 - (baseValue - num2)) / (item2 - shift)) : 1.0);
					}
				}
				else if (series.IsUnaryOperator())
				{
					ComputeSums(series.Chart(), node.IndexInParent(), out double item3, out double item4);
					double num3 = node.GetWidthValue();
					if (num3 == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (num3 > 0.0)
					{
						result = ((item3 != 0.0) ? ((item3 - baseValue) / item3) : 1.0);
						result2 = ((item3 != 0.0) ? ((item3 - (baseValue - node.GetWidthValue())) / item3) : 1.0);
					}
					else
					{
						result = ((item4 != 0.0) ? ((item4 - baseValue) / item4) : 1.0);
						result2 = ((item4 != 0.0) ? ((item4 - (baseValue - node.GetWidthValue())) / item4) : 1.0);
					}
				}
				else
				{
					// A series that is neither a function start nor a unary operator gets a start
					// factor of 0, while the end factor stays at 1.0.
					result = 0.0;
				}
				DrawShadowBands(canvas, node, preview, left, top, width, height, depth, (float)result, (float)result2);
				return;
			case 2:
				if (series.IsFunctionStart())
				{
					// For this kind, a function-start series is scaled against extents instead of
					// sums. The formulas have no shift.
					ComputeExtents(series.Chart(), node.IndexInParent(), out double item5, out double item6);
					double num4 = node.GetWidthValue();
					if (num4 == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (num4 > 0.0)
					{
						result = ((item5 != 0.0) ? ((item5 - baseValue) / item5) : 1.0);
						result2 = ((item5 != 0.0) ? ((item5 - (baseValue - node.GetWidthValue())) / item5) : 1.0);
					}
					else
					{
						result = ((item6 != 0.0) ? ((item6 - baseValue) / item6) : 1.0);
						result2 = ((item6 != 0.0) ? ((item6 - (baseValue - node.GetWidthValue())) / item6) : 1.0);
					}
				}
				else if (series.IsUnaryOperator())
				{
					ComputeSums(series.Chart(), node.IndexInParent(), out double item7, out double item8);
					double num5 = node.GetWidthValue();
					if (num5 == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (num5 > 0.0)
					{
						result = ((item7 != 0.0) ? ((item7 - baseValue) / item7) : 1.0);
						result2 = ((item7 != 0.0) ? ((item7 - (baseValue - node.GetWidthValue())) / item7) : 1.0);
					}
					else
					{
						result = ((item8 != 0.0) ? ((item8 - baseValue) / item8) : 1.0);
						result2 = ((item8 != 0.0) ? ((item8 - (baseValue - node.GetWidthValue())) / item8) : 1.0);
					}
				}
				else
				{
					// The fallback takes the start factor from the node's overlap ratio and fixes
					// the end factor at 1.
					result = ComputeOverlapRatio(node);
					result2 = 1.0;
				}
				DrawShadowBands(canvas, node, preview, left, top, width, height, depth, (float)result, (float)result2);
				return;
			case 3:
				// Kind 3 draws a cylinder with both factors left at 1.
				DrawCylinder(canvas, node, preview, left, top, width, height, depth, (float)result, (float)result2);
				return;
			case 4:
				// Kind 4 treats function-start and unary series the same way, using sums.
				if (series.IsFunctionStart() || series.IsUnaryOperator())
				{
					ComputeSums(series.Chart(), node.IndexInParent(), out double item9, out double item10);
					if (node.GetWidthValue() == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (node.GetWidthValue() > 0.0)
					{
						result = ((item9 != 0.0) ? ((item9 - baseValue) / item9) : 1.0);
						result2 = ((item9 != 0.0) ? ((item9 - (baseValue - node.GetWidthValue())) / item9) : 1.0);
					}
					else
					{
						result = ((item10 != 0.0) ? ((item10 - baseValue) / item10) : 1.0);
						result2 = ((item10 != 0.0) ? ((item10 - (baseValue - node.GetWidthValue())) / item10) : 1.0);
					}
				}
				else
				{
					result = 0.0;
				}
				DrawCylinder(canvas, node, preview, left, top, width, height, depth, (float)result, (float)result2);
				return;
			case 5:
				if (series.IsFunctionStart())
				{
					// Kind 5 follows the same three-way split as kind 2 but draws cylinders.
					ComputeExtents(series.Chart(), node.IndexInParent(), out double item11, out double item12);
					if (node.GetWidthValue() == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (node.GetWidthValue() > 0.0)
					{
						result = ((item11 != 0.0) ? ((item11 - baseValue) / item11) : 1.0);
						result2 = ((item11 != 0.0) ? ((item11 - (baseValue - node.GetWidthValue())) / item11) : 1.0);
					}
					else
					{
						result = ((item12 != 0.0) ? ((item12 - baseValue) / item12) : 1.0);
						result2 = ((item12 != 0.0) ? ((item12 - (baseValue - node.GetWidthValue())) / item12) : 1.0);
					}
				}
				else if (series.IsUnaryOperator())
				{
					ComputeSums(series.Chart(), node.IndexInParent(), out double item13, out double item14);
					if (node.GetWidthValue() == 0.0)
					{
						result = (result2 = defaultScale);
					}
					else if (node.GetWidthValue() > 0.0)
					{
						result = ((item13 != 0.0) ? ((item13 - baseValue) / item13) : 1.0);
						result2 = ((item13 != 0.0) ? ((item13 - (baseValue - node.GetWidthValue())) / item13) : 1.0);
					}
					else
					{
						result = ((item14 != 0.0) ? ((item14 - baseValue) / item14) : 1.0);
						result2 = ((item14 != 0.0) ? ((item14 - (baseValue - node.GetWidthValue())) / item14) : 1.0);
					}
				}
				else
				{
					result = ComputeOverlapRatio(node);
					result2 = 1.0;
				}
				DrawCylinder(canvas, node, preview, left, top, width, height, depth, (float)result, (float)result2);
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Returns one of four corners of a parallelogram whose centre is the header band's horizontal
	/// midpoint at centerY. The corner index must be 0 to 3.
	/// </summary>
	internal static PointF GetCornerPoint(PagePreview preview, float centerY, float length, float breadth, int corner)
	{
		PointF position = new PointF(preview.HeaderBandHost().Left() + preview.HeaderBandHost().Width() / 2f, centerY);
		// Folds the shadow angle into 0 to 45 degrees. For example, 60 becomes 60 % 90 = 60, and
		// then 90 - 60 = 30.
		int num = preview.ShadowSize() % 90;
		if (num >= 45)
		{
			num = 90 - num;
		}
		// The 45-degree octant picks which edge is treated as horizontal and the order of the
		// corners. Quotients outside 0 to 8 match no case in the second switch, so all four
		// corners stay at (0,0).
		int num2 = preview.ShadowSize() / 45;
		float width;
		float height;
		// Octants 0, 3, 4, 7 and 8 keep length as the horizontal extent; the rest swap length and
		// breadth.
		switch (num2)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = length;
				height = breadth;
				break;
			default:
				width = breadth;
				height = length;
				break;
		}
		// The horizontal skew is height times the sine of the folded angle. For example, a height
		// of 10 at 30 degrees gives 5. The vertical offset uses the border size as its own angle
		// in the same way.
		float num3 = height * (float)Math.Sin(num * Math.PI / 180.0);
		float num4 = height * (float)Math.Sin(preview.BorderSize() * Math.PI / 180.0);
		PointF[] array = new PointF[4];
		switch (num2)
		{
			case 0:
			case 8:
				// The shape spans width plus skew and is centred on the midpoint. With a midpoint
				// X of 100, a width of 20, a skew of 5, a centerY of 50 and an offset of 4, the X
				// values are 87.5, 107.5, 112.5 and 92.5. The Y values are 52, 52, 48 and 48.
				array[0].X = position.X - (width + num3) / 2f;
				array[1].X = array[0].X + width;
				array[2].X = array[1].X + num3;
				array[3].X = array[0].X + num3;
				array[0].Y = position.Y + num4 / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y - num4;
				array[3].Y = array[2].Y;
				break;
			case 1:
				array[0].X = position.X - (width + num3) / 2f;
				array[1].X = array[0].X + num3;
				array[2].X = array[1].X + width;
				array[3].X = array[0].X + width;
				array[0].Y = position.Y - num4 / 2f;
				array[1].Y = array[0].Y + num4;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 2:
				// Here array[1] is placed first and array[0] is derived from it, which swaps the
				// first two corners relative to case 1.
				array[1].X = position.X - (width + num3) / 2f;
				array[0].X = array[1].X + num3;
				array[2].X = array[1].X + width;
				array[3].X = array[0].X + width;
				array[0].Y = position.Y - num4 / 2f;
				array[1].Y = array[0].Y + num4;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 3:
				array[1].X = position.X - (width + num3) / 2f;
				array[0].X = array[1].X + width;
				array[2].X = array[1].X + num3;
				array[3].X = array[2].X + width;
				array[0].Y = position.Y - num4 / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y + num4;
				array[3].Y = array[2].Y;
				break;
			case 4:
				// Octants 4 to 7 mirror octants 0 to 3: they start from the right edge and
				// subtract.
				array[0].X = position.X + (width + num3) / 2f;
				array[1].X = array[0].X - width;
				array[2].X = array[1].X - num3;
				array[3].X = array[2].X + width;
				array[0].Y = position.Y - num4 / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y + num4;
				array[3].Y = array[2].Y;
				break;
			case 5:
				array[0].X = position.X + (width + num3) / 2f;
				array[1].X = array[0].X - num3;
				array[2].X = array[1].X - width;
				array[3].X = array[0].X - width;
				array[0].Y = position.Y + num4 / 2f;
				array[1].Y = array[0].Y - num4;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 6:
				array[1].X = position.X + (width + num3) / 2f;
				array[0].X = array[1].X - num3;
				array[2].X = array[1].X - width;
				array[3].X = array[0].X - width;
				array[0].Y = position.Y + num4 / 2f;
				array[1].Y = array[0].Y - num4;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 7:
				array[1].X = position.X + (width + num3) / 2f;
				array[0].X = array[1].X - width;
				array[2].X = array[1].X - num3;
				array[3].X = array[2].X - width;
				array[0].Y = position.Y + num4 / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y - num4;
				array[3].Y = array[2].Y;
				break;
		}
		// An index outside 0 to 3 throws IndexOutOfRangeException.
		return array[corner];
	}
}
