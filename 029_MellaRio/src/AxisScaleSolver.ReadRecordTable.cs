/*
 * Sorts a chart's data series by layout mode and folds each series group's token kind into a
 * smaller set of resolved kinds, which then decide how the axes, legend and title box are hidden
 * or relabelled. ReadRecordTable does the split, WriteCellRecords assigns the resolved kinds,
 * WriteSheetRecords reads those kinds to adjust the chart, and WriteRowRecords sets one axis's
 * flags from the kinds of a group list. The resolved kind is the state these methods share.
 */
using System.Text;

internal partial class AxisScaleSolver
{
	internal static string ReadRecordTable(ChartView A_0)
	{
		ElementList array = A_0.GetDataSeries();
		ElementList array2 = new ElementList(A_0);
		ElementList array3 = new ElementList(A_0);
		// Each group goes to exactly one list: layout mode 1 into array2, every other mode into
		// array3.
		foreach (ChartSeriesGroup item in array)
		{
			if (item.GetLayoutMode() == (AxisKind)1)
			{
				array2.AttachElement(item);
			}
			else
			{
				array3.AttachElement(item);
			}
		}
		// With no mode-1 group, the method returns the looked-up string before changing any group
		// or axis.
		if (array2.Count == 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15);
		}
		// Resolved kinds are assigned for every series, not only the mode-1 ones.
		AxisScaleSolver.WriteCellRecords(array);
		new ChartSeriesGroup(A_0, null, (PatternKind2)14);
		if (array3.Count > 0)
		{
			array3.ElementAt(0);
		}
		else
		{
			// Reached when every group is in mode 1, so the Y axis and the legend are hidden and
			// their labels cleared.
			A_0.GetYAxis().IsVisible(false);
			A_0.GetYAxis().Scroller().SetLabel("");
			A_0.GetLegend().IsVisible(false);
			A_0.GetLegend().Scroller().SetLabel("");
		}
		return "";
	}
	private static void WriteCellRecords(ElementList A_0)
	{
		foreach (ChartSeriesGroup item in A_0)
		{
			// NextToken is called twice here. The first result becomes the resolved kind and is
			// kept whenever the second result matches no case below.
			item.SetResolvedKind(item.NextToken());
			PatternKind2 value = item.NextToken();
			// Related kinds fold onto one resolved kind. For example, 0, 37 and 40 become 14; 38
			// becomes 15; 13 becomes 12; 48 becomes 35; 63 becomes 60.
			switch (value)
			{
			case 0:
			case (PatternKind2)14:
			case (PatternKind2)37:
			case (PatternKind2)40:
				item.SetResolvedKind((PatternKind2)14);
				break;
			case (PatternKind2)1:
			case (PatternKind2)15:
			case (PatternKind2)38:
			case (PatternKind2)41:
				item.SetResolvedKind((PatternKind2)15);
				break;
			case (PatternKind2)2:
			case (PatternKind2)16:
			case (PatternKind2)39:
			case (PatternKind2)42:
				item.SetResolvedKind((PatternKind2)16);
				break;
			case (PatternKind2)6:
				item.SetResolvedKind((PatternKind2)6);
				break;
			case (PatternKind2)7:
				item.SetResolvedKind((PatternKind2)7);
				break;
			case (PatternKind2)8:
				item.SetResolvedKind((PatternKind2)8);
				break;
			case (PatternKind2)10:
				item.SetResolvedKind((PatternKind2)10);
				break;
			case (PatternKind2)11:
				item.SetResolvedKind((PatternKind2)11);
				break;
			case (PatternKind2)12:
			case (PatternKind2)13:
				item.SetResolvedKind((PatternKind2)12);
				break;
			case (PatternKind2)19:
				item.SetResolvedKind((PatternKind2)19);
				break;
			case (PatternKind2)20:
				item.SetResolvedKind((PatternKind2)20);
				break;
			case (PatternKind2)35:
			case (PatternKind2)36:
			case (PatternKind2)48:
				item.SetResolvedKind((PatternKind2)35);
				break;
			case (PatternKind2)44:
			case (PatternKind2)45:
			case (PatternKind2)46:
			case (PatternKind2)47:
			case (PatternKind2)49:
				item.SetResolvedKind((PatternKind2)44);
				break;
			case (PatternKind2)57:
			case (PatternKind2)58:
				item.SetResolvedKind((PatternKind2)57);
				break;
			case (PatternKind2)59:
				item.SetResolvedKind((PatternKind2)59);
				break;
			case (PatternKind2)60:
			case (PatternKind2)61:
			case (PatternKind2)62:
			case (PatternKind2)63:
			case (PatternKind2)64:
				item.SetResolvedKind((PatternKind2)60);
				break;
			}
		}
	}
	private static void WriteSheetRecords(ChartView A_0, ElementList A_1, ElementList A_2)
	{
		ElementList series = A_0.GetDataSeries();
		foreach (ChartSeriesGroup group in series)
		{
			// Every group except resolved kinds 60 and 12 has its secondary series moved to
			// position 2.
			if (group.GetResolvedKind() != (PatternKind2)60 && group.GetResolvedKind() != (PatternKind2)12)
			{
				group.GetSecondarySeries().SetPosition((ChartKind)2);
			}
			PatternKind2 kind = group.GetResolvedKind();
			// For kinds 35 and 44 the layout mode chooses which pair is hidden: the Y axis and
			// legend for modes other than 1, the X axis and title box for mode 1. The chosen
			// pair's labels are cleared and its alignments set to 0.
			if (kind == (PatternKind2)35 || kind == (PatternKind2)44)
			{
				if (group.IsInvertedDefault())
				{
					group.IsInvertedFlag(true);
				}
				A_0.set_IsDirty(false);
				if (group.GetLayoutMode() != (AxisKind)1)
				{
					A_0.GetYAxis().IsVisible(false);
					A_0.GetYAxis().Scroller().SetLabel("");
					A_0.GetLegend().IsVisible(false);
					A_0.GetLegend().Scroller().SetLabel("");
					A_0.GetYAxis().SecondaryAxis().SetAlignment(0);
					A_0.GetYAxis().TertiaryAxis().SetAlignment(0);
					A_0.GetLegend().SecondaryAxis().SetAlignment(0);
					A_0.GetLegend().TertiaryAxis().SetAlignment(0);
				}
				else
				{
					A_0.GetXAxis().IsVisible(false);
					A_0.GetXAxis().Scroller().SetLabel("");
					A_0.GetTitleBox().IsVisible(false);
					A_0.GetTitleBox().Scroller().SetLabel("");
					A_0.GetXAxis().SecondaryAxis().SetAlignment(0);
					A_0.GetXAxis().TertiaryAxis().SetAlignment(0);
					A_0.GetTitleBox().SecondaryAxis().SetAlignment(0);
					A_0.GetTitleBox().TertiaryAxis().SetAlignment(0);
				}
			}
			else if (kind == (PatternKind2)57 || kind == (PatternKind2)59)
			{
				A_0.set_IsDirty(false);
				if (group.GetLayoutMode() != (AxisKind)1)
				{
					A_0.GetYAxis().PrimaryScale((Orientation2)1);
					A_0.GetYAxis().Scroller().SetLabel("");
					A_0.GetLegend().Scroller().SetLabel("");
					A_0.GetYAxis().SecondaryAxis().SetAlignment(0);
					A_0.GetYAxis().TertiaryAxis().SetAlignment(0);
				}
				else
				{
					A_0.GetXAxis().PrimaryScale((Orientation2)1);
					A_0.GetXAxis().Scroller().SetLabel("");
					A_0.GetTitleBox().Scroller().SetLabel("");
					A_0.GetXAxis().SecondaryAxis().SetAlignment(0);
					A_0.GetXAxis().TertiaryAxis().SetAlignment(0);
				}
			}
			else if (kind == (PatternKind2)12)
			{
				if (group.GetLayoutMode() != (AxisKind)1)
				{
					A_0.GetYAxis().IsBetweenCategories(false);
				}
				else
				{
					A_0.GetXAxis().IsBetweenCategories(false);
				}
			}
		}
		// When the X axis is clipped, all series drive the X axis, and the Y axis copies its
		// printing and between-categories settings. Otherwise A_1 drives X and A_2 drives Y.
		if (A_0.GetXAxis().isClipped)
		{
			AxisScaleSolver.WriteRowRecords(series, A_0.GetXAxis());
			A_0.GetYAxis().isPrinting = A_0.GetXAxis().isPrinting;
			A_0.GetYAxis().IsBetweenCategories(A_0.GetXAxis().IsBetweenCategories());
		}
		else
		{
			AxisScaleSolver.WriteRowRecords(A_1, A_0.GetXAxis());
			AxisScaleSolver.WriteRowRecords(A_2, A_0.GetYAxis());
		}
	}
	private static void WriteRowRecords(ElementList A_0, ChartLayout A_1)
	{
		bool flag = false;
		bool flag2 = false;
		// flag2 records whether any group has resolved kind 60, and flag records whether any group
		// has another kind.
		foreach (ChartSeriesGroup current in A_0)
		{
			if (current.GetResolvedKind() == (PatternKind2)60)
			{
				flag2 = true;
			}
			else
			{
				flag = true;
			}
		}
		// A mix such as kinds {60, 35} sets isPrinting. Only 60s, such as {60, 60}, turn off
		// between-categories. A list with no 60, including an empty one, leaves the axis
		// unchanged.
		if (flag2)
		{
			if (flag)
			{
				A_1.isPrinting = true;
			}
			else
			{
				A_1.IsBetweenCategories(false);
			}
		}
	}
}
