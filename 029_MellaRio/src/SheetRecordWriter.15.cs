/*
 * Appends [row, column] integer pairs for one axis of a cell range to a caller-supplied list. A
 * boolean chooses between a pass that walks columns at a fixed row and a pass that walks rows at a
 * fixed column. When the writer's mode matches that pass's axis, integer items collected through
 * ExpandTree fan each position out into several pairs, offset from the range's edge. Otherwise
 * each position yields a single pair.
 */
using System.Collections;

internal partial class SheetRecordWriter
{
	private CellRangeScanner context;

	private MellaRio.AxisTypes mode;

	/// <summary>
	/// A_1 receives int[2] pairs and is only appended to. A_3 selects the column-walking pass. Each
	/// pass returns without adding anything when its option check on context fails.
	/// </summary>
	private void CollectSegments(ArrayList A_0, ArrayList A_1, RecordFlags2 A_2, bool A_3)
	{
		if (A_3)
		{
			if (!context.IsOptionOneSet())
			{
				return;
			}
			// flag is set only in Rows mode. arrayList then holds the Items of every entry in
			// ExpandTree's first output list, flattened in order.
			bool flag = false;
			ArrayList arrayList = new ArrayList();
			if (mode == MellaRio.AxisTypes.Rows)
			{
				flag = true;
				ArrayList arrayList2 = new ArrayList();
				ArrayList arrayList3 = new ArrayList();
				ArrayList arrayList4 = new ArrayList();
				ExpandTree(A_0, arrayList2, arrayList3, arrayList4);
				for (int num = 0; num < arrayList2.Count; num++)
				{
					CellFormat6 obj = (CellFormat6)arrayList2[num];
					for (int num2 = 0; num2 < obj.Items.Count; num2++)
					{
						arrayList.Add((int)obj.Items[num2]);
					}
				}
			}
			if (A_2.IsExpanded())
			{
				// A slot of 255 means no sub-range, so only column AnchorBottom - 1 is used.
				// Otherwise the inclusive bounds apply: BaseColumn 3, slot 1 and alvd 2 give
				// columns 4 and 5.
				if (A_2.slot != 255)
				{
					for (int num3 = context.BaseColumn + A_2.slot; num3 <= context.BaseColumn + A_2.alvd; num3++)
					{
						if (!flag)
						{
							A_1.Add(new int[2]
							{
								context.FirstRow,
								num3
							});
							continue;
						}
						for (int num4 = 0; num4 < arrayList.Count; num4++)
						{
							// The row is shifted by each item. With FirstRow 10, Values().anyp() 3
							// and item 0, the row is 8.
							A_1.Add(new int[2]
							{
								context.FirstRow - context.Values().anyp() + 1 + (int)arrayList[num4],
								num3
							});
						}
					}
					return;
				}
				if (!flag)
				{
					A_1.Add(new int[2]
					{
						context.FirstRow,
						context.AnchorBottom - 1
					});
					return;
				}
				for (int num5 = 0; num5 < arrayList.Count; num5++)
				{
					A_1.Add(new int[2]
					{
						context.FirstRow - context.Values().anyp() + 1 + (int)arrayList[num5],
						context.AnchorBottom - 1
					});
				}
				return;
			}
			// Without expansion, every column from BaseColumn through AnchorBottom - 1 is emitted.
			// That is AnchorBottom - BaseColumn columns, or none if that difference is not
			// positive.
			for (int num6 = 0; num6 <= context.AnchorBottom - 1 - context.BaseColumn; num6++)
			{
				if (!flag)
				{
					A_1.Add(new int[2]
					{
						context.FirstRow,
						context.BaseColumn + num6
					});
					continue;
				}
				for (int num7 = 0; num7 < arrayList.Count; num7++)
				{
					A_1.Add(new int[2]
					{
						context.FirstRow - context.Values().anyp() + 1 + (int)arrayList[num7],
						context.BaseColumn + num6
					});
				}
			}
			return;
		}
		if (!context.IsOptionTwoSet())
		{
			return;
		}
		// This mirrors the first pass with the axes swapped. It gathers items from ExpandTree's
		// second output list, and only in Columns mode.
		bool flag2 = false;
		ArrayList arrayList5 = new ArrayList();
		if (mode == MellaRio.AxisTypes.Columns)
		{
			flag2 = true;
			ArrayList arrayList6 = new ArrayList();
			ArrayList arrayList7 = new ArrayList();
			ArrayList arrayList8 = new ArrayList();
			ExpandTree(A_0, arrayList6, arrayList7, arrayList8);
			for (int num8 = 0; num8 < arrayList7.Count; num8++)
			{
				CellFormat6 obj2 = (CellFormat6)arrayList7[num8];
				for (int num9 = 0; num9 < obj2.Items.Count; num9++)
				{
					arrayList5.Add((int)obj2.Items[num9]);
				}
			}
		}
		// The starting row is BaseIndex + 1, or BaseIndex when Columns().anyp() is 0. For example,
		// BaseIndex 4 starts at row 5 or row 4.
		int num10 = context.BaseIndex + 1;
		if (context.Columns().anyp() == 0)
		{
			num10 = context.BaseIndex;
		}
		if (A_2.IsExpanded())
		{
			// An alva of 255 selects the single row AnchorRight - 1. Otherwise rows num10 + alva
			// through num10 + group are used inclusively.
			if (A_2.alva != 255)
			{
				for (int num11 = num10 + A_2.alva; num11 <= num10 + A_2.group; num11++)
				{
					if (!flag2)
					{
						A_1.Add(new int[2]
						{
							num11,
							context.ColumnSpan
						});
						continue;
					}
					for (int num12 = 0; num12 < arrayList5.Count; num12++)
					{
						A_1.Add(new int[2]
						{
							num11,
							context.ColumnSpan - context.Values().anyp() + 1 + (int)arrayList5[num12]
						});
					}
				}
				return;
			}
			if (!flag2)
			{
				A_1.Add(new int[2]
				{
					context.AnchorRight - 1,
					context.ColumnSpan
				});
				return;
			}
			for (int num13 = 0; num13 < arrayList5.Count; num13++)
			{
				A_1.Add(new int[2]
				{
					context.AnchorRight - 1,
					context.ColumnSpan - context.Values().anyp() + 1 + (int)arrayList5[num13]
				});
			}
			return;
		}
		// Rows run from num10 through AnchorRight - 1. Nothing is added if num10 is past that
		// bound.
		for (int num14 = num10; num14 <= context.AnchorRight - 1; num14++)
		{
			if (!flag2)
			{
				A_1.Add(new int[2]
				{
					num14,
					context.ColumnSpan
				});
				continue;
			}
			for (int num15 = 0; num15 < arrayList5.Count; num15++)
			{
				A_1.Add(new int[2]
				{
					num14,
					context.ColumnSpan - context.Values().anyp() + 1 + (int)arrayList5[num15]
				});
			}
		}
	}
}
