/*
 * Supports pie chart label layout with several independent helpers. One sorts a list of point
 * indices by each point's footer element angle. Others find which labels' bounds sit within a gap
 * of each other, measure how far a rectangle overhangs some bounds, and turn values into arc
 * angles and stroke-widened pie bounds. A table helper nudges column-0 values in a percentage
 * table once its last row is reached.
 */
using System;
using System.Drawing;

using System.Collections;

	internal partial struct PieChartRenderer
	{
		/// <summary>
		/// Quicksort-style, in place, with the first element of the range as pivot. An element that
		/// belongs before the pivot is inserted at start and then removed at index+1, because the
		/// insert shifted it right by one. The pivot ends at start+moved, and each side is then
		/// sorted recursively. For example, ascending angles 30,10,50,20 become 20,10,30,50 with
		/// moved=2, and the ranges 0..1 and 3..3 follow.
		/// </summary>
		private static void ReorderRange(ChartSeries2 series, ArrayList indices, int start, int end, bool ascending)
		{
			// Ranges of length one or less stop the recursion, as do ranges past the end of the
			// list.
			if (end >= indices.Count || start >= indices.Count || end <= start)
			{
				return;
			}
			DataLabelRenderer pivot = series.Points().GetSample((int)indices[start]).GetFooterElement();
			int moved = 0;
			for (int index = start + 1; index <= end; index++)
			{
				DataLabelRenderer current = series.Points().GetSample((int)indices[index]).GetFooterElement();
				bool moveToFront = ascending ? current.Angle < pivot.Angle : current.Angle > pivot.Angle;
				if (moveToFront)
				{
					indices.Insert(start, indices[index]);
					indices.RemoveAt(index + 1);
					moved++;
				}
			}
			ReorderRange(series, indices, start, start + moved - 1, ascending);
			ReorderRange(series, indices, start + moved + 1, end, ascending);
		}

		private static bool AreRectanglesWithinGap(RectangleF first, RectangleF second, float gap)
		{
			first = new RectangleF(first.X, first.Y, first.Width, first.Height);
			second = new RectangleF(second.X, second.Y, second.Width, second.Height);
			// A first rectangle with zero width or height never counts as close.
			if (first.Width == 0f || first.Height == 0f)
			{
				return false;
			}
			// Each side grows by half the gap, so rectangles up to the gap apart touch. Touching
			// edges count because the tests use <= and >=. For example, with gap 3, spans 0..10
			// and 13..20 become -1.5..11.5 and 11.5..21.5, which touch.
			first.Inflate(gap / 2f, gap / 2f);
			second.Inflate(gap / 2f, gap / 2f);
			for (int pass = 0; pass < 2; pass++)
			{
				bool overlapsHorizontally = second.Left <= first.Right && second.Right >= first.Left;
				bool overlapsVertically = second.Top <= first.Bottom && second.Bottom >= first.Top;
				if (overlapsHorizontally && overlapsVertically)
				{
					return true;
				}
				RectangleF swap = first;
				first = second;
				second = swap;
			}
			return false;
		}

		private static ArrayList FindItemsInRectangle(ChartSeries2 series, Rectangle area)
		{
			return GroupOverlappingItems(series, RenderHelpers.ToRectangleF(area));
		}

		private static ArrayList GroupOverlappingItems(ChartSeries2 series, RectangleF area)
		{
			float gap = DefaultGap;
			SampleCollection2 points = series.Points();
			ArrayList groups = new ArrayList();
			for (int index = 0; index < points.Count; index++)
			{
				// Only points whose anchor is 0 start a group.
				if (points.GetSample(index).GetFooterElement().GetAnchor() != 0)
				{
					continue;
				}
				ArrayList group = new ArrayList();
				bool found = false;
				for (int other = 0; other < points.Count; other++)
				{
					if (index == other)
					{
						continue;
					}
					if (!AreRectanglesWithinGap(points.GetSample(index).GetFooterElement().LabelBounds, points.GetSample(other).GetFooterElement().LabelBounds, gap))
					{
						continue;
					}
					// Any close neighbour sets found, even one with a nonzero anchor that is not
					// added, so a group may hold only index itself.
					found = true;
					if (points.GetSample(other).GetFooterElement().GetAnchor() == 0)
					{
						group.Add(other);
					}
				}
				if (found)
				{
					group.Add(index);
					group.Sort();
					groups.Add(group);
				}
			}
			// Drops every group whose items all lie in another group. When counts are equal and
			// the items match, the earlier group is removed and the later one kept. Stepping back
			// after RemoveAt keeps the loops from skipping an entry.
			for (int current = 0; current < groups.Count; current++)
			{
				ArrayList currentGroup = (ArrayList)groups[current];
				for (int next = current + 1; next < groups.Count; next++)
				{
					ArrayList nextGroup = (ArrayList)groups[next];
					if (currentGroup.Count > nextGroup.Count)
					{
						if (ContainsAllItems(nextGroup, currentGroup))
						{
							groups.RemoveAt(next);
							next--;
						}
					}
					else if (ContainsAllItems(currentGroup, nextGroup))
					{
						groups.RemoveAt(current);
						current--;
						break;
					}
				}
			}
			return groups;
		}

		private static bool ContainsAllItems(ArrayList items, ArrayList container)
		{
			int i;
			for (i = 0; i < items.Count; i++)
			{
				if (!container.Contains(items[i]))
				{
					return false;
				}
			}
			return true;
		}

		private static void GetShiftFromRectangle(Rectangle bounds, RectangleF target, ref float shift)
		{
			ComputeMinimalShift(RenderHelpers.ToRectangleF(bounds), target, ref shift);
		}

		/// <summary>
		/// Raises shift to the largest distance by which target sticks out past any side of bounds,
		/// and never lowers it. For example, target left at -5 and bottom at 108, against bounds
		/// 0..100, give shift = max(shift, 5, 8).
		/// </summary>
		private static void ComputeMinimalShift(RectangleF bounds, RectangleF target, ref float shift)
		{
			if (target.Left < bounds.Left)
			{
				float left = bounds.Left - target.Left;
				if (left > shift)
				{
					shift = left;
				}
			}
			if (target.Top < bounds.Top)
			{
				float top = bounds.Top - target.Top;
				if (top > shift)
				{
					shift = top;
				}
			}
			if (target.Right > bounds.Right)
			{
				float right = target.Right - bounds.Right;
				if (right > shift)
				{
					shift = right;
				}
			}
			if (target.Bottom > bounds.Bottom)
			{
				float bottom = target.Bottom - bounds.Bottom;
				if (bottom > shift)
				{
					shift = bottom;
				}
			}
		}

		private static double ComputeArcAngle(double value, double total)
		{
			if (total == 0.0)
			{
				return 0.0;
			}
			// Gives the share of the total in degrees, so 25 of 200 is 45; a zero total yields 0.
			return Math.Abs(value) / total * 360.0;
		}

		internal static RectangleF CreatePieBounds(Rectangle bounds, double startAngle, double sweepAngle)
		{
			RectangleF rectangle = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
			return GetWidenedPieBounds(rectangle, startAngle, sweepAngle);
		}

		internal static RectangleF GetWidenedPieBounds(RectangleF bounds, double startAngle, double sweepAngle)
		{
			using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath())
			using (Pen pen = new Pen(Color.Black, 1f))
			{
				graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
				// Widening with a 1-pixel pen makes the bounds include the outline stroke.
				graphicsPath.Widen(pen);
				return GraphicsUtilities.GetPathBounds(graphicsPath);
			}
		}

		internal static string[,] AdjustTableValues(int index, string[,] table, int decimals)
		{
			// Works only when index is the last row.
			if (index + 1 != table.GetLength(0))
			{
				return table;
			}
			double total = 0.0;
			double negativeValue = double.NegativeInfinity;
			double positiveValue = double.PositiveInfinity;
			double correction = 0.0;
			// Decimals of 1 give 0.0005 and 3 give 0.00005; 0 and 2 leave the correction at 0.
			if (decimals == 1)
			{
				correction = 5.0 * Math.Pow(10.0, -decimals - 2);
			}
			else if (decimals > 2)
			{
				correction = 5.0 * Math.Pow(10.0, -decimals - 1);
			}
			for (int row = 0; row < table.GetLength(0); row++)
			{
				// Column 1 is parsed without its last character and scaled by 1/100, so the values
				// should sum to 1.0. Column 2 supplies the smallest non-negative and the largest
				// negative values.
				total += Convert.ToDouble(table[row, 1].Substring(0, table[row, 1].Length - 1)) / 100.0;
				if (Convert.ToDouble(table[row, 2]) > negativeValue && Convert.ToDouble(table[row, 2]) < 0.0)
				{
					negativeValue = Convert.ToDouble(table[row, 2]);
				}
				if (Convert.ToDouble(table[row, 2]) < positiveValue && Convert.ToDouble(table[row, 2]) >= 0.0)
				{
					positiveValue = Convert.ToDouble(table[row, 2]);
				}
			}
			// If the sum is over 1, rows holding the smallest non-negative value are lowered. If
			// it is under 1, rows holding the largest negative value are raised.
			if (total > 1.0)
			{
				for (int row = 0; row < table.GetLength(0); row++)
				{
					if (Convert.ToDouble(table[row, 2]) == positiveValue)
					{
						double value = Convert.ToDouble(table[row, 0]);
						table[row, 0] = (value - correction).ToString();
					}
				}
			}
			else if (total < 1.0)
			{
				for (int row = 0; row < table.GetLength(0); row++)
				{
					if (Convert.ToDouble(table[row, 2]) == negativeValue)
					{
						double value = Convert.ToDouble(table[row, 0]);
						table[row, 0] = (value + correction).ToString();
					}
				}
			}
			return table;
		}

	}
