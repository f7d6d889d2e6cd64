/*
 * Builds and filters the grouping nodes of a sheet evaluator and matches data items against group
 * criteria. CollectMatchingIndices compares each date or number item against a group index or a
 * criterion string and returns the indices that match. BuildTreeNodes fills the two axis roots
 * from the sheet. BuildNodeTree and MapNodeValues evaluate each child through EvaluateRange and
 * drop the children whose values they do not keep. BuildSortedIndex orders cell positions by
 * value, with one blank placed at either end.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Returns the positions in style.oon.anqv of the matches; items that are neither DateTime, int
	/// nor double never match.
	/// </summary>
	private ArrayList CollectMatchingIndices(int groupIndex, CellStyle2 style, ValueCell criterion)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < style.oon.anqv.Count; i++)
		{
			StateHolder holder = (StateHolder)style.oon.anqv[i];
			if (holder.Payload is DateTime)
			{
				DateTime dateTime = (DateTime)holder.Payload;
				switch (style.oon.anrc.dct)
				{
					case CellKind.Quarters:
						if (groupIndex >= 1 && groupIndex <= 4)
						{
							// Group 1 is Jan–Mar and group 2 starts at month 4; indices outside
							// 1–4 match nothing.
							int firstMonth = groupIndex * 3 - 2;
							if (dateTime.Month >= firstMonth && dateTime.Month <= firstMonth + 2)
							{
								arrayList.Add(i);
							}
						}
						break;
					case CellKind.Months:
						if (dateTime.Month == groupIndex)
						{
							arrayList.Add(i);
						}
						break;
					case CellKind.Years:
						// For Years, Days, Hours, Minutes and Seconds, group 0 and the last group
						// of dcu never match.
						if (groupIndex != 0 && groupIndex != style.oon.anrc.dcu.Count - 1)
						{
							string text = (string)criterion.GetValue();
							// The year comes from the first four characters of the criterion, so a
							// shorter string throws.
							int year = CellTokenMapper.ParseInt32(text.Substring(0, 4));
							if (dateTime.Year == year)
							{
								arrayList.Add(i);
							}
						}
						break;
					case CellKind.Days:
						// Days after February in a non-leap year are shifted up by one, so they
						// line up with a leap year: 1 March gives DayOfYear 60 + 1 = 61, the same
						// as in a leap year.
						if (groupIndex != 0 && groupIndex != style.oon.anrc.dcu.Count - 1 && groupIndex == dateTime.DayOfYear + (dateTime.Month > 2 && !DateTime.IsLeapYear(dateTime.Year) ? 1 : 0))
						{
							arrayList.Add(i);
						}
						break;
					case CellKind.Hours:
						// Groups are offset by one from the clock value: group 1 matches hour 0,
						// and group 13 matches hour 12.
						if (groupIndex != 0 && groupIndex != style.oon.anrc.dcu.Count - 1 && dateTime.Hour == groupIndex - 1)
						{
							arrayList.Add(i);
						}
						break;
					case CellKind.Minutes:
						if (groupIndex != 0 && groupIndex != style.oon.anrc.dcu.Count - 1 && dateTime.Minute == groupIndex - 1)
						{
							arrayList.Add(i);
						}
						break;
					case CellKind.Seconds:
						if (groupIndex != 0 && groupIndex != style.oon.anrc.dcu.Count - 1 && dateTime.Second == groupIndex - 1)
						{
							arrayList.Add(i);
						}
						break;
				}
			}
			else if (holder.Payload is int || holder.Payload is double)
			{
				double number = (holder.Payload is int) ? (int)holder.Payload : (double)holder.Payload;
				string text = criterion.GetValue().ToString();
				// A criterion holding '<' skips its first character and parses the rest as an
				// upper bound, so "<10" matches 9.5 but not 10.
				if (text.IndexOf('<') != -1)
				{
					double limit = CellTokenMapper.ParseDouble(text.Substring(1));
					if (number < limit)
					{
						arrayList.Add(i);
					}
				}
				else if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) != -1)
				{
					// A range criterion is split at the first '-', with both bounds inclusive.
					int separator = text.IndexOf('-');
					double low = CellTokenMapper.ParseDouble(text.Substring(0, separator));
					double high = CellTokenMapper.ParseDouble(text.Substring(separator + 1));
					if (number >= low && number <= high)
					{
						arrayList.Add(i);
					}
				}
				else
				{
					// Any other criterion also skips its first character and needs the item to be
					// strictly greater.
					double limit = CellTokenMapper.ParseDouble(text.Substring(1));
					if (number > limit)
					{
						arrayList.Add(i);
					}
				}
			}
		}
		return arrayList;
	}

	private void BuildTreeNodes()
	{
		// The node list is attached as onw only while aqtp runs on each root and is cleared
		// afterwards.
		if (sheet.epy().anwf() != 0)
		{
			columnAxis = new AxisNode();
			columnAxis.onw = nodeList;
			aqtp(columnAxis, sheet.epy(), 0, sheet.epz().anwf() != 0);
			columnAxis.onw = null;
		}
		if (sheet.epz().anwf() != 0)
		{
			firstGroup = new AxisNode();
			firstGroup.onw = nodeList;
			aqtp(firstGroup, sheet.epz(), 0, false);
			firstGroup.onw = null;
		}
	}

	private int[] BuildSortedIndex(CellStyle2 style)
	{
		// 65534 is -2 read as an unsigned 16-bit value, so both forms return null.
		if (style.opj() == -2 || style.opj() == 65534)
		{
			return null;
		}
		bool flag = style.oqb();
		int[] array = new int[style.opc().oof()];
		SortedList sortedList = new SortedList(new ValueComparer3(flag));
		int blankIndex = -1;
		CellRangeList cells = style.opc();
		for (int i = 0; i < cells.oof(); i++)
		{
			// Null-valued cells are not sorted; only the last of them that also has no Style is
			// kept as the blank.
			if (cells[i].GetValue() == null)
			{
				if (cells[i].Style == null)
				{
					blankIndex = i;
				}
				continue;
			}
			// SortedList.Add throws if a value compares equal to one already added.
			sortedList.Add(cells[i].GetValue(), i);
		}
		int position = 0;
		// When flag is false the blank comes first, and when it is true it comes last.
		if (!flag && blankIndex >= 0)
		{
			array[position++] = blankIndex;
		}
		foreach (int value in sortedList.Values)
		{
			array[position++] = value;
		}
		if (flag && blankIndex >= 0)
		{
			array[position++] = blankIndex;
		}
		return array;
	}

	private void BuildNodeTree(CellStyle2 style, AxisNode parent, bool option, int capacity)
	{
		ValueIndex valueIndex = new ValueIndex(option, capacity);
		for (int i = 0; i < parent.onx.Count; i++)
		{
			AxisNode node = (AxisNode)parent.onx[i];
			// The child's position i is passed as the index for evaluation.
			object value = EvaluateRange(node.onu, null, node.onw, true, style, i, null);
			value = ResolveDefaultValue(value);
			valueIndex.AddValue(value, node.onv);
		}
		Hashtable hashtable = valueIndex.ToHashtable();
		for (int j = 0; j < parent.onx.Count; j++)
		{
			AxisNode node = (AxisNode)parent.onx[j];
			// Children whose key onv is missing from the index are removed, and their argument
			// packs are marked isPacked.
			if (hashtable[node.onv] != null)
			{
				continue;
			}
			if (node.onw != null)
			{
				for (int k = 0; k < node.onw.Count; k++)
				{
					ArgumentPack pack = (ArgumentPack)node.onw[k];
					pack.isPacked = true;
				}
			}
			// Decrementing j keeps the loop on the element that shifts into the removed slot.
			parent.onx.RemoveAt(j--);
		}
	}

	private void MapNodeValues(CellStyle2 style, AxisNode parent, CellRangeStyle rangeStyle)
	{
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < parent.onx.Count; i++)
		{
			AxisNode node = (AxisNode)parent.onx[i];
			object value = EvaluateRange(node.onu, null, node.onw, true, style, i, null);
			value = ResolveDefaultValue(value);
			// Only non-null values that rangeStyle does not contain are kept, and a repeated onv
			// key makes Hashtable.Add throw.
			if (value != null && !rangeStyle.ContainsFormat(value))
			{
				hashtable.Add(node.onv, value);
			}
		}
		for (int j = 0; j < parent.onx.Count; j++)
		{
			AxisNode node = (AxisNode)parent.onx[j];
			if (hashtable.ContainsKey(node.onv))
			{
				continue;
			}
			if (node.onw != null)
			{
				for (int k = 0; k < node.onw.Count; k++)
				{
					ArgumentPack pack = (ArgumentPack)node.onw[k];
					pack.isPacked = true;
				}
			}
			parent.onx.RemoveAt(j--);
		}
	}

	internal object ResolveSheetValue(ArrayList items, bool flag, ErrorSink first, ErrorSink second)
	{
		return null;
	}

	internal object DeserializeBytes(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		// The bytes are parsed from offset 0 with no owning cell, and a failed parse returns null.
		FormulaNode2 node = cellTable.Workbook.rew().khs((Cell3)null, data, 0);
		if (node == null)
		{
			return null;
		}
		CellStyle5 evaluator = new CellStyle5(cellTable.Workbook.rdq());
		return evaluator.ahwz(node, (Cell3)null);
	}

	internal object EvaluateRange(ValueCell cell, ValueCell target, ArrayList arguments, bool option, CellStyle2 style, int index, ErrorSink errors)
	{
		// If opq() is false or there are no arguments, the value is built from the records;
		// otherwise the workbook's items are joined while this evaluator is registered through
		// rcx.
		if (!style.opq() || arguments.Count == 0)
		{
			int count = 0;
			bool hasError = false;
			ArrayList records = ValueHelpers.ReadRecords(arguments, option, style, flagBits, style.oqy(), sheet.enb, index, errors, out count, out hasError);
			return ResultFactory2.adax(style.oqy(), count, records, hasError);
		}
		isExporting = true;
		cellTable.Workbook.rcx(this);
		object result = JoinItemsReversed(style.ooq.oon.anqx);
		cellTable.Workbook.rcx(null);
		return result;
	}

	internal object GetDefaultValue(int index)
	{
		return null;
	}

	static FormulaEvaluator4()
	{
		DefaultCapacity = 50;
	}
}
