/*
 * Builds lists of [row, column] int pairs that mark which sheet cells receive border or cell
 * settings in a pivot-style layout, and finds where a level group ends in an ordered node list.
 * Each collector returns early unless the sheet check for its axis passes. It then splits the
 * source into row, column and data groups with SplitGroups, and turns each group's hzq entries or
 * ComputeOffsets results into offsets from the sheet's edge coordinates. The result list belongs
 * to the caller and is only appended to, never cleared.
 */
using System.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Appends pairs to result. For the row side, detail and non-detail layouts are both handled;
	/// for the column side, only detail layouts are, and any other input returns without adding
	/// anything.
	/// </summary>
	private void CollectCellCoordinates(ArrayList source, ArrayList result, BorderSettings settings, bool isRow, bool isDetail)
	{
		if (isRow)
		{
			if (!sheet.eqm())
			{
				return;
			}
			if (isDetail)
			{
				if (!sheet.eqq())
				{
					return;
				}
				ArrayList rowGroups = new ArrayList();
				ArrayList columnGroups = new ArrayList();
				ArrayList dataGroups = new ArrayList();
				SplitGroups(source, rowGroups, columnGroups, dataGroups);
				ArrayList offsets = new ArrayList();
				// Each row offset is counted back from the bottom edge: with eni 20 and anwf() 5,
				// offset 0 gives row 16 and offset 4 gives row 20, so offsets below anwf() stay
				// inside the last anwf() rows.
				if (mode == AxisKind2.Row)
				{
					for (int i = 0; i < rowGroups.Count; i++)
					{
						PivotGroupItem item = (PivotGroupItem)rowGroups[i];
						for (int j = 0; j < item.hzq.Count; j++)
						{
							offsets.Add((int)item.hzq[j]);
						}
					}
					for (int i = 0; i < offsets.Count; i++)
					{
						result.Add(new int[2]
						{
							sheet.eni - sheet.eqb().anwf() + 1 + (int)offsets[i],
							sheet.enk
						});
					}
					return;
				}
				// Same back-counting as the row case, applied to columns ending at enk.
				if (mode == AxisKind2.Column)
				{
					for (int i = 0; i < columnGroups.Count; i++)
					{
						PivotGroupItem item = (PivotGroupItem)columnGroups[i];
						for (int j = 0; j < item.hzq.Count; j++)
						{
							offsets.Add((int)item.hzq[j]);
						}
					}
					for (int i = 0; i < offsets.Count; i++)
					{
						result.Add(new int[2]
						{
							sheet.eni,
							sheet.enk - sheet.eqb().anwf() + 1 + (int)offsets[i]
						});
					}
					return;
				}
				// When mode is neither Row nor Column, only the single corner cell at eni, enk is
				// added.
				result.Add(new int[2]
				{
					sheet.eni,
					sheet.enk
				});
				return;
			}
			ArrayList rowItems = new ArrayList();
			ArrayList columnItems = new ArrayList();
			ArrayList dataItems = new ArrayList();
			// An empty source selects every cell of the rectangle from enm, enn to eni, enk, row
			// by row.
			if (source.Count == 0)
			{
				for (int row = sheet.enm; row <= sheet.eni; row++)
				{
					for (int column = sheet.enn; column <= sheet.enk; column++)
					{
						result.Add(new int[2]
						{
							row,
							column
						});
					}
				}
				return;
			}
			SplitGroups(source, rowItems, columnItems, dataItems);
			// Without column groups there is nothing to place, so nothing is added.
			if (columnItems.Count == 0)
			{
				return;
			}
			ArrayList columnOffsets = ComputeOffsets(columnItems, AxisKind2.Column, settings.alsu);
			// Outside Row mode only the bottom row eni is used, at columns counted forward from
			// enn.
			if (mode != AxisKind2.Row)
			{
				for (int i = 0; i < columnOffsets.Count; i++)
				{
					result.Add(new int[2]
					{
						sheet.eni,
						sheet.enn + (int)columnOffsets[i]
					});
				}
				return;
			}
			if (rowItems.Count <= 0)
			{
				return;
			}
			// In Row mode the result is the cross product of column offsets and the flattened hzq
			// row offsets, so m column offsets and n row offsets yield m times n pairs.
			ArrayList rowOffsets = new ArrayList();
			for (int i = 0; i < rowItems.Count; i++)
			{
				PivotGroupItem item = (PivotGroupItem)rowItems[i];
				for (int j = 0; j < item.hzq.Count; j++)
				{
					rowOffsets.Add((int)item.hzq[j]);
				}
			}
			for (int i = 0; i < columnOffsets.Count; i++)
			{
				// The inner loop adds one pair for each row offset, paired with the current
				// column offset.
				for (int j = 0; j < rowOffsets.Count; j++)
				{
					result.Add(new int[2]
					{
						sheet.eni - sheet.eqb().anwf() + 1 + (int)rowOffsets[j],
						sheet.enn + (int)columnOffsets[i]
					});
				}
			}
			return;
		}
		// The column side handles only detail layouts.
		if (!isDetail)
		{
			return;
		}
		if (!sheet.eqq())
		{
			return;
		}
		ArrayList rowList = new ArrayList();
		ArrayList columnList = new ArrayList();
		ArrayList dataList = new ArrayList();
		SplitGroups(source, rowList, columnList, dataList);
		// SplitGroups has already run, but an empty source still selects the whole rectangle.
		if (source.Count == 0)
		{
			for (int row = sheet.enm; row <= sheet.eni; row++)
			{
				for (int column = sheet.enn; column <= sheet.enk; column++)
				{
					result.Add(new int[2]
					{
						row,
						column
					});
				}
			}
			return;
		}
		if (rowList.Count == 0)
		{
			return;
		}
		ArrayList rowSteps = ComputeOffsets(rowList, AxisKind2.Row, settings.alsu);
		// Outside Column mode only the right column enk is used, at rows counted down from enm.
		if (mode != AxisKind2.Column)
		{
			for (int i = 0; i < rowSteps.Count; i++)
			{
				result.Add(new int[2]
				{
					sheet.enm + (int)rowSteps[i],
					sheet.enk
				});
			}
			return;
		}
		if (columnList.Count <= 0)
		{
			return;
		}
		// In Column mode rows from enm are crossed with columns counted back from enk.
		ArrayList columnSteps = new ArrayList();
		for (int i = 0; i < columnList.Count; i++)
		{
			PivotGroupItem item = (PivotGroupItem)columnList[i];
			for (int j = 0; j < item.hzq.Count; j++)
			{
				columnSteps.Add((int)item.hzq[j]);
			}
		}
		for (int i = 0; i < rowSteps.Count; i++)
		{
			for (int j = 0; j < columnSteps.Count; j++)
			{
				result.Add(new int[2]
				{
					sheet.enm + (int)rowSteps[i],
					sheet.enk - sheet.eqb().anwf() + 1 + (int)columnSteps[j]
				});
			}
		}
	}

	/// <summary>
	/// Appends border pairs along the row or column header edge; in Row or Column mode each
	/// position is repeated once per flattened hzq offset instead of being used once.
	/// </summary>
	private void CollectBorderCoordinates(ArrayList source, ArrayList result, BorderSettings settings, bool isRow)
	{
		if (isRow)
		{
			if (!sheet.eqm())
			{
				return;
			}
			bool hasOffsets = false;
			ArrayList offsets = new ArrayList();
			if (mode == AxisKind2.Row)
			{
				hasOffsets = true;
				ArrayList rowGroups = new ArrayList();
				ArrayList columnGroups = new ArrayList();
				ArrayList dataGroups = new ArrayList();
				SplitGroups(source, rowGroups, columnGroups, dataGroups);
				for (int i = 0; i < rowGroups.Count; i++)
				{
					PivotGroupItem item = (PivotGroupItem)rowGroups[i];
					for (int j = 0; j < item.hzq.Count; j++)
					{
						offsets.Add((int)item.hzq[j]);
					}
				}
			}
			// With alsy() set, alss and alst give a column range relative to enj; alss equal to
			// 255 selects only the single column enn - 1.
			if (settings.alsy())
			{
				if (settings.alss != 255)
				{
					for (int column = sheet.enj + settings.alss; column <= sheet.enj + settings.alst; column++)
					{
						if (!hasOffsets)
						{
							result.Add(new int[2]
							{
								sheet.eni,
								column
							});
							continue;
						}
						for (int i = 0; i < offsets.Count; i++)
						{
							result.Add(new int[2]
							{
								sheet.eni - sheet.eqb().anwf() + 1 + (int)offsets[i],
								column
							});
						}
					}
					return;
				}
				if (!hasOffsets)
				{
					result.Add(new int[2]
					{
						sheet.eni,
						sheet.enn - 1
					});
					return;
				}
				for (int i = 0; i < offsets.Count; i++)
				{
					result.Add(new int[2]
					{
						sheet.eni - sheet.eqb().anwf() + 1 + (int)offsets[i],
						sheet.enn - 1
					});
				}
				return;
			}
			// Without alsy() every column from enj up to enn - 1 is covered: with enj 2 and enn 5,
			// step runs 0 to 2 and gives columns 2, 3 and 4.
			for (int step = 0; step <= sheet.enn - 1 - sheet.enj; step++)
			{
				if (!hasOffsets)
				{
					result.Add(new int[2]
					{
						sheet.eni,
						sheet.enj + step
					});
					continue;
				}
				for (int i = 0; i < offsets.Count; i++)
				{
					result.Add(new int[2]
					{
						sheet.eni - sheet.eqb().anwf() + 1 + (int)offsets[i],
						sheet.enj + step
					});
				}
			}
			return;
		}
		if (!sheet.eqq())
		{
			return;
		}
		bool hasColumnOffsets = false;
		ArrayList columnOffsets = new ArrayList();
		if (mode == AxisKind2.Column)
		{
			hasColumnOffsets = true;
			ArrayList rowItems = new ArrayList();
			ArrayList columnItems = new ArrayList();
			ArrayList dataItems = new ArrayList();
			SplitGroups(source, rowItems, columnItems, dataItems);
			for (int i = 0; i < columnItems.Count; i++)
			{
				PivotGroupItem item = (PivotGroupItem)columnItems[i];
				for (int j = 0; j < item.hzq.Count; j++)
				{
					columnOffsets.Add((int)item.hzq[j]);
				}
			}
		}
		// The first row starts one below enh unless epz().anwf() is zero, in which case it starts
		// at enh itself.
		int firstRow = sheet.enh + 1;
		if (sheet.epz().anwf() == 0)
		{
			firstRow = sheet.enh;
		}
		if (settings.alsy())
		{
			// alsq and alsr give a row range relative to firstRow; alsq equal to 255 selects only
			// the row enm - 1.
			if (settings.alsq != 255)
			{
				for (int row = firstRow + settings.alsq; row <= firstRow + settings.alsr; row++)
				{
					if (!hasColumnOffsets)
					{
						result.Add(new int[2]
						{
							row,
							sheet.enk
						});
						continue;
					}
					for (int i = 0; i < columnOffsets.Count; i++)
					{
						result.Add(new int[2]
						{
							row,
							sheet.enk - sheet.eqb().anwf() + 1 + (int)columnOffsets[i]
						});
					}
				}
				return;
			}
			if (!hasColumnOffsets)
			{
				result.Add(new int[2]
				{
					sheet.enm - 1,
					sheet.enk
				});
				return;
			}
			for (int i = 0; i < columnOffsets.Count; i++)
			{
				result.Add(new int[2]
				{
					sheet.enm - 1,
					sheet.enk - sheet.eqb().anwf() + 1 + (int)columnOffsets[i]
				});
			}
			return;
		}
		// Without alsy() every row from firstRow through enm - 1 is covered; if firstRow is
		// larger, nothing is added.
		for (int row = firstRow; row <= sheet.enm - 1; row++)
		{
			if (!hasColumnOffsets)
			{
				result.Add(new int[2]
				{
					row,
					sheet.enk
				});
				continue;
			}
			for (int i = 0; i < columnOffsets.Count; i++)
			{
				result.Add(new int[2]
				{
					row,
					sheet.enk - sheet.eqb().anwf() + 1 + (int)columnOffsets[i]
				});
			}
		}
	}

	/// <summary>
	/// Returns the index of the last node that follows startIndex with a deeper hzc than level. For
	/// hzc values 0,1,2,2,1, a startIndex of 1 and a level of 1, it returns 3. If no later node is
	/// at or above that level, or startIndex is already last, it returns the last index.
	/// </summary>
	private int FindGroupEnd(int startIndex, int level, AxisKind2 axis)
	{
		ArrayList arrayList;
		// Row uses fieldSegments, and any other axis uses columnNodes.
		if (axis == AxisKind2.Row)
		{
			arrayList = fieldSegments;
		}
		else
		{
			arrayList = columnNodes;
		}
		for (int i = startIndex + 1; i < arrayList.Count; i++)
		{
			ErrorSink node = (ErrorSink)arrayList[i];
			if (node.hzc <= level)
			{
				return i - 1;
			}
		}
		return arrayList.Count - 1;
	}
}
