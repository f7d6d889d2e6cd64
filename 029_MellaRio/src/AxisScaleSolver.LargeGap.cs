internal partial class AxisScaleSolver
{
	// EdgeMargin and ControlGap are declared in AxisScaleSolver.EdgeMargin.cs.
	public static int LargeGap;
	public static int FourthValue;

	static AxisScaleSolver()
	{
		EdgeMargin = 10;
		ControlGap = 8;
		LargeGap = 5;
		FourthValue = 16;
	}

#if MELLARIO_UNSETTLED_AXISSCALESOLVER_COPY // CopyProperties (called by nothing) and CloneItems (AxisScaleSolver.ArrangeLayout) read page-setup
	// members CellWriter2 has under no name and item lists and flags ElementList/IValueHolder have under no name
	/// <summary>
	/// Does nothing when the target's ShowGridlines() is true, so no setting reaches that target.
	/// </summary>
	private static void CopyProperties(CellWriter2 target, CellWriter2 source)
	{
		if (target.ShowGridlines())
		{
			return;
		}
		target.SetOrientation(source.Orientation());
		target.SetOrientation(source.PageOrder());
		target.SetRightMargin(source.BlackAndWhite());
		// Each flag below is copied first, and its matching value is copied only when the source
		// flag is false.
		if (!source.BlackAndWhite())
		{
			target.SetTopMargin(source.PrintTitle());
		}
		target.SetPaperSize(source.PaperSize());
		target.SetTopMargin(source.PaperSource());
		target.SetTopMargin(source.FitToPage());
		target.FitToPageEnabled(source.PrintGridlines());
		if (!source.PrintGridlines())
		{
			target.SetTopMargin(source.TopMargin());
		}
		target.ShowGridlinesEnabled(source.DraftQuality());
		if (!source.DraftQuality())
		{
			target.SetRightMargin(source.RightMargin());
		}
		target.ZoomEnabled(source.CenterVertically());
		if (!source.CenterVertically())
		{
			target.SetLeftMargin(source.LeftMargin());
		}
		target.CenterVertically(source.PrintComments());
		if (!source.PrintComments())
		{
			target.SetBottomMargin(source.BottomMargin());
		}
	}

	private static void CloneItems(ChartView view)
	{
		IValueHolder source;
		IValueHolder copy;
		// The current items are copied onto the end of the previous list before the current list
		// is cleared, so previous items build up over repeated calls.
		for (int i = 0; i < view.GetDataSeries().GetCurrentItems().Count; i++)
		{
			source = (IValueHolder)view.GetDataSeries().GetCurrentItems()[i];
			copy = new TreeNode3(null, source.GetKey());
			copy.SetValue(source.HasValue());
			copy.SetProtected(source.IsProtected());
			copy.SetLocked(source.IsLocked());
			copy.SetValue(source.GetName());
			view.GetDataSeries().GetPreviousItems().Add(copy);
		}
		view.GetDataSeries().GetCurrentItems().Clear();
		// The current list is refilled with copies of the source items, each with a null first
		// argument and the source's key, flags and name.
		for (int j = 0; j < view.GetDataSeries().GetSourceItems().Count; j++)
		{
			source = (IValueHolder)view.GetDataSeries().GetSourceItems()[j];
			copy = new TreeNode3(null, source.GetKey());
			copy.SetValue(source.HasValue());
			copy.SetProtected(source.IsProtected());
			copy.SetLocked(source.IsLocked());
			copy.SetValue(source.GetName());
			view.GetDataSeries().GetCurrentItems().Add(copy);
		}
	}

#endif

	/// <summary>
	/// Returns null when the depth is 0 or 1; otherwise one list per level except the deepest. For
	/// example, depth 3 gives two lists, for levels 0 and 1.
	/// </summary>
	internal static System.Collections.ArrayList[] SplitByLevel(ItemList2 list)
	{
		System.Collections.ArrayList[] levels = null;
		int depth = MeasureDepth(list);
		if (depth <= 1)
		{
			return levels;
		}
		levels = new System.Collections.ArrayList[depth - 1];
		for (int i = 0; i < depth - 1; i++)
		{
			levels[i] = new System.Collections.ArrayList();
			CollectLevel(list, i, 0, levels[i]);
		}
		return levels;
	}

	/// <summary>
	/// On an empty list the depth is 0, so the target level is -1, which is never reached, and the
	/// result is empty.
	/// </summary>
	internal static System.Collections.ArrayList ListLevelNodes(ItemList2 list)
	{
		System.Collections.ArrayList result = null;
		result = new System.Collections.ArrayList();
		int depth = MeasureDepth(list);
		CollectLevel(list, depth - 1, 0, result);
		return result;
	}

	/// <summary>
	/// Depth is measured only along the first child of the first item, so later branches of a
	/// different depth are not seen. An empty list gives 0.
	/// </summary>
	private static int MeasureDepth(ItemList2 list)
	{
		if (list.Count == 0)
		{
			return 0;
		}
		IValueHolder item = list[0];
		int depth = 1;
		while (item.GetItems().Count > 0)
		{
			depth++;
			item = item.GetItems()[0];
		}
		return depth;
	}

	/// <summary>
	/// Adds every item at targetLevel, in order and depth first. Branches that end above
	/// targetLevel add nothing.
	/// </summary>
	private static void CollectLevel(ItemList2 list, int targetLevel, int level, System.Collections.ArrayList result)
	{
		if (targetLevel == level)
		{
			for (int i = 0; i < list.Count; i++)
			{
				IValueHolder item = list[i];
				result.Add(item);
			}
			return;
		}
		for (int j = 0; j < list.Count; j++)
		{
			IValueHolder child = list[j];
			CollectLevel(child.GetItems(), targetLevel, level + 1, result);
		}
	}
}
