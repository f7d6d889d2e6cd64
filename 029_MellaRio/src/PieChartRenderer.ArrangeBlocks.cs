/*
 * Resolves vertical collisions between pie-chart data labels, using lists of boxed sample indices
 * that find each label through the series' samples. ArrangeBlocks and ArrangeGroup take the first
 * remaining index and use CollectOverlapping to pull every other index with the same angle
 * quadrant out of the input list into one group. They reorder that group and shift each label up
 * (quadrants 1 and 4) or down (2 and 3) past the label before it. Groups whose last label runs off
 * the page are appended to the caller's output list, and the rest of the input goes to a recursive
 * ArrangeBlocks call. SplitByKind buckets indices by quadrant without changing its input.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
		/// <summary>
		/// A_1 is consumed: each call removes one whole quadrant's worth of indices and recurses on
		/// the rest. The number of non-empty calls therefore equals the number of distinct quadrant
		/// values in A_1. An empty A_1 returns at once. A_4 only ever grows and is shared by every
		/// level of the recursion.
		/// </summary>
		private static void ArrangeBlocks(ChartSeries2 A_0, ArrayList A_1, Rectangle A_2, Rectangle A_3, ArrayList A_4)
		{
			float gap = PieChartRenderer.DefaultGap;
			SampleCollection2 samples = A_0.Points();
			PagePreview preview = A_0.Workbook();
			ArrayList group;
			DataLabelRenderer current;
			DataLabelRenderer neighbor;
			if (A_1.Count >= 1)
			{
				// Entries are stored boxed, so this cast throws if an entry is anything other than
				// an int.
				int value = (int)A_1[0];
				DataLabelRenderer first = samples.GetSample(value).GetFooterElement();
				// Removing the seed before CollectOverlapping keeps it from matching its own
				// quadrant and entering the group twice.
				A_1.RemoveAt(0);
				group = new ArrayList
				{
					value
				};
				// The return value is not needed because group is filled in place.
				PieChartRenderer.CollectOverlapping(A_0, group, A_1, first);
				// The quadrant sets the direction. Quadrants 1 and 4 decrease Y, moving labels up.
				// Quadrants 2 and 3 increase Y, moving them down.
				switch (first.GetAngleQuadrant())
				{
				case 1:
				{
					// The flag is true for quadrants 1 and 3 and false for 2 and 4. After
					// reordering, group[0] is where stacking starts, and the other labels are
					// moved in list order.
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, true);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					// The neighbour is the next sample in series order, wrapping from the last
					// sample back to sample 0. It may or may not be part of this group.
					if ((int)group[0] == samples.Count - 1)
					{
						neighbor = samples.GetSample(0).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] + 1).GetFooterElement();
					}
					// Worked example with a gap of 4: neighbour Y 50 and current Bottom 46 give a
					// distance of 4 and a half of 4. A rotated neighbour moves down 4 while
					// current moves up 4; otherwise current alone moves up 8.
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Y - current.LabelBounds.Bottom);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y -= half;
							neighbor.LabelBounds.Y += half;
						}
						else
						{
							current.LabelBounds.Y -= distance + gap;
						}
					}
					// Each following label is moved relative to the one just placed. Example:
					// current Y 100, next Bottom 90, gap 4 give an offset of 10, so next.Y drops
					// by 14. Because of Math.Abs the move is always upward, whichever side next
					// started on.
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Y - next.LabelBounds.Bottom);
						next.LabelBounds.Y -= offset + gap;
						current = next;
						num++;
					}
					// Only the last label is checked. A negative Y means it crossed the top edge,
					// and then every index in the group, not just that label, goes to A_4.
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					if (last.LabelBounds.Y < 0f)
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				case 2:
				{
					// Mirrors quadrant 1, except the neighbour is the previous sample, wrapping
					// from sample 0 to the last one.
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, false);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					if ((int)group[0] == 0)
					{
						neighbor = samples.GetSample(samples.Count - 1).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] - 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						// Here the distance runs from the neighbour's bottom to current's top, and
						// current moves down. Example: 46 and 50 with a gap of 4 move a
						// non-rotated current down 8.
						float distance = Math.Abs(neighbor.LabelBounds.Bottom - current.LabelBounds.Y);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y += half;
							neighbor.LabelBounds.Y -= half;
						}
						else
						{
							current.LabelBounds.Y += distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						// The offset is measured from the placed label's bottom to next's top, and
						// next always moves down by offset plus gap.
						float offset = Math.Abs(current.LabelBounds.Bottom - next.LabelBounds.Y);
						next.LabelBounds.Y += offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					// The limit is the height reported by the series' Workbook(). Passing it marks
					// the whole group.
					if (last.LabelBounds.Y > preview.Height())
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				case 3:
				{
					// Quadrant 3 takes the forward neighbour like quadrant 1 but moves labels
					// downward like quadrant 2.
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, true);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					if ((int)group[0] == samples.Count - 1)
					{
						neighbor = samples.GetSample(0).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] + 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Bottom - current.LabelBounds.Y);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y += half;
							neighbor.LabelBounds.Y -= half;
						}
						else
						{
							current.LabelBounds.Y += distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Bottom - next.LabelBounds.Y);
						next.LabelBounds.Y += offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					if (last.LabelBounds.Y > preview.Height())
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				case 4:
				{
					// Quadrant 4 takes the backward neighbour like quadrant 2 but moves labels
					// upward like quadrant 1.
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, false);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					if ((int)group[0] == 0)
					{
						neighbor = samples.GetSample(samples.Count - 1).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] - 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Y - current.LabelBounds.Bottom);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y -= half;
							neighbor.LabelBounds.Y += half;
						}
						else
						{
							current.LabelBounds.Y -= distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Y - next.LabelBounds.Bottom);
						next.LabelBounds.Y -= offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					if (last.LabelBounds.Y < 0f)
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				}
				// Recursing on the shrunken A_1 processes the next quadrant group. The same A_4
				// keeps accumulating.
				PieChartRenderer.ArrangeBlocks(A_0, A_1, A_2, A_3, A_4);
			}
		}

		/// <summary>
		/// Matches by quadrant only; label bounds are never compared. Matching indices move from
		/// A_2 to the end of A_1 in A_2's order, and the same A_1 instance is returned.
		/// </summary>
		private static ArrayList CollectOverlapping(ChartSeries2 A_0, ArrayList A_1, ArrayList A_2, DataLabelRenderer A_3)
		{
			int num = 0;
			while (num < A_2.Count)
			{
				DataLabelRenderer renderer = A_0.Points().GetSample((int)A_2[num]).GetFooterElement();
				if (renderer.GetAngleQuadrant() == A_3.GetAngleQuadrant())
				{
					A_1.Add(A_2[num]);
					A_2.RemoveAt(num);
					// RemoveAt shifts later items down one slot. Stepping back keeps the loop from
					// skipping the item now at num.
					num--;
				}
				num++;
			}
			return A_1;
		}

		/// <summary>
		/// Returns four lists at slots 0 to 3 for quadrants 1 to 4, each in input order. A_1 is
		/// left untouched. An index whose quadrant is outside 1 to 4 lands in no list. Callers must
		/// cast each slot to ArrayList.
		/// </summary>
		private static object[] SplitByKind(ChartSeries2 A_0, ArrayList A_1)
		{
			object[] array = new object[4];
			array[0] = new ArrayList();
			array[1] = new ArrayList();
			array[2] = new ArrayList();
			array[3] = new ArrayList();
			int num = 0;
			while (num < A_1.Count)
			{
				DataLabelRenderer renderer = A_0.Points().GetSample((int)A_1[num]).GetFooterElement();
				int num2 = renderer.GetAngleQuadrant();
				int num3 = num2;
				switch (num3)
				{
				case 1:
					((ArrayList)array[0]).Add(A_1[num]);
					break;
				case 2:
					((ArrayList)array[1]).Add(A_1[num]);
					break;
				// The nested ifs route quadrant 3 to slot 2 and quadrant 4 to slot 3. Any other
				// value adds nothing.
				default:
					if (num3 != 3)
					{
						if (num3 == 4)
						{
							((ArrayList)array[3]).Add(A_1[num]);
						}
					}
					else
					{
						((ArrayList)array[2]).Add(A_1[num]);
					}
					break;
				}
				num++;
			}
			return array;
		}

		/// <summary>
		/// Runs the same steps as ArrangeBlocks on the first quadrant group. The remaining indices
		/// are then passed to ArrangeBlocks, not back to this method.
		/// </summary>
		private static void ArrangeGroup(ChartSeries2 A_0, ArrayList A_1, Rectangle A_2, Rectangle A_3, ArrayList A_4)
		{
			float gap = PieChartRenderer.DefaultGap;
			SampleCollection2 samples = A_0.Points();
			PagePreview preview = A_0.Workbook();
			ArrayList group;
			DataLabelRenderer current;
			DataLabelRenderer neighbor;
			if (A_1.Count >= 1)
			{
				int value = (int)A_1[0];
				DataLabelRenderer first = samples.GetSample(value).GetFooterElement();
				A_1.RemoveAt(0);
				group = new ArrayList
				{
					value
				};
				PieChartRenderer.CollectOverlapping(A_0, group, A_1, first);
				// Quadrants 1 and 4 stack upward and test against 0. Quadrants 2 and 3 stack
				// downward and test against the page height.
				switch (first.GetAngleQuadrant())
				{
				case 1:
				{
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, true);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					// Same wraparound as in ArrangeBlocks: a group starting at the last sample is
					// compared with sample 0.
					if ((int)group[0] == samples.Count - 1)
					{
						neighbor = samples.GetSample(0).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] + 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Y - current.LabelBounds.Bottom);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y -= half;
							neighbor.LabelBounds.Y += half;
						}
						else
						{
							current.LabelBounds.Y -= distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Y - next.LabelBounds.Bottom);
						next.LabelBounds.Y -= offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					// A group that ends above the top edge is reported whole in A_4.
					if (last.LabelBounds.Y < 0f)
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				case 2:
				{
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, false);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					if ((int)group[0] == 0)
					{
						neighbor = samples.GetSample(samples.Count - 1).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] - 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Bottom - current.LabelBounds.Y);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y += half;
							neighbor.LabelBounds.Y -= half;
						}
						else
						{
							current.LabelBounds.Y += distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Bottom - next.LabelBounds.Y);
						next.LabelBounds.Y += offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					// A group whose last label starts below the page height is reported whole in
					// A_4.
					if (last.LabelBounds.Y > preview.Height())
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				case 3:
				{
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, true);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					if ((int)group[0] == samples.Count - 1)
					{
						neighbor = samples.GetSample(0).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] + 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Bottom - current.LabelBounds.Y);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y += half;
							neighbor.LabelBounds.Y -= half;
						}
						else
						{
							current.LabelBounds.Y += distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Bottom - next.LabelBounds.Y);
						next.LabelBounds.Y += offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					if (last.LabelBounds.Y > preview.Height())
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				case 4:
				{
					PieChartRenderer.ReorderRange(A_0, group, 0, group.Count - 1, false);
					current = A_0.Points().GetSample((int)group[0]).GetFooterElement();
					if ((int)group[0] == 0)
					{
						neighbor = samples.GetSample(samples.Count - 1).GetFooterElement();
					}
					else
					{
						neighbor = samples.GetSample((int)group[0] - 1).GetFooterElement();
					}
					if (PieChartRenderer.AreRectanglesWithinGap(current.LabelBounds, neighbor.LabelBounds, gap))
					{
						float distance = Math.Abs(neighbor.LabelBounds.Y - current.LabelBounds.Bottom);
						float half = (distance + gap) / 2f;
						if (neighbor.IsRotated)
						{
							current.LabelBounds.Y -= half;
							neighbor.LabelBounds.Y += half;
						}
						else
						{
							current.LabelBounds.Y -= distance + gap;
						}
					}
					int num = 1;
					while (num < group.Count)
					{
						DataLabelRenderer next = A_0.Points().GetSample((int)group[num]).GetFooterElement();
						float offset = Math.Abs(current.LabelBounds.Y - next.LabelBounds.Bottom);
						next.LabelBounds.Y -= offset + gap;
						current = next;
						num++;
					}
					DataLabelRenderer last = A_0.Points().GetSample((int)group[group.Count - 1]).GetFooterElement();
					if (last.LabelBounds.Y < 0f)
					{
						int num2 = 0;
						while (num2 < group.Count)
						{
							A_4.Add(group[num2]);
							num2++;
						}
					}
					break;
				}
				}
				// Only the first group is arranged here. Every later group goes through
				// ArrangeBlocks, which shares this A_4.
				PieChartRenderer.ArrangeBlocks(A_0, A_1, A_2, A_3, A_4);
			}
		}
}
