using System.Collections;

internal partial struct ArrayConstantReader
{
	// Margin and Spacing are declared by the built half XLS.MellaRio.Core.Spreadsheet.Charts.Render.ArrayConstantReader.cs.
	public static int MaxCells;

#if MELLARIO_UNSETTLED_AXISSCALECOPY // called by no built file, and the scale setters it calls are not on CellWriter2 yet
	private static void WriteRow(CellWriter2 target, CellWriter2 source)
	{
		if (target.ShowGridlines())
		{
			return;
		}
		target.__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c());
		target.__n5feceb66ffc86f38d952786c(source.__n4e07408562bedb8b60ce05c1());
		target.__n4b227777d4dd1fc61c6f884f(source.__n4a44dc15364204a80fe80e90());
		if (!source.__n4a44dc15364204a80fe80e90())
		{
			target.__n5feceb66ffc86f38d952786c(source.__nd4735e3a265e16eee03f5971());
		}
		target.__n6b86b273ff34fce19d6b804e(source.PaperSize());
		target.__nd4735e3a265e16eee03f5971(source.PaperSource());
		target.__nd4735e3a265e16eee03f5971(source.FitToPage());
		target.FitToPageEnabled(source.PrintGridlines());
		if (!source.PrintGridlines())
		{
			target.__nd4735e3a265e16eee03f5971(source.TopMargin());
		}
		target.ShowGridlinesEnabled(source.DraftQuality());
		if (!source.DraftQuality())
		{
			target.__n4b227777d4dd1fc61c6f884f(source.RightMargin());
		}
		target.ZoomEnabled(source.CenterVertically());
		if (!source.CenterVertically())
		{
			target.__n4e07408562bedb8b60ce05c1(source.LeftMargin());
		}
		target.CenterVertically(source.PrintComments());
		if (!source.PrintComments())
		{
			target.__nef2d127de37b942baad06145(source.BottomMargin());
		}
	}
#endif

	private static void CloneCells(PagePreview preview)
	{
		int index = 0;
		while (index < preview.PageListHost().SecondaryList.Count)
		{
			IValueHolder source = (IValueHolder)preview.PageListHost().SecondaryList[index];
			ModelNode copy = new ModelNode(null, source.GetValue());
			copy.SetHasValue(source.HasValue());
			copy.IsEnabled(source.IsEmpty());
			copy.SetLocked(source.IsLocked());
			copy.SetName(source.GetName());
			preview.PageListHost().Entries.Add(copy);
			index++;
		}
		preview.PageListHost().SecondaryList.Clear();
		int primaryIndex = 0;
		while (primaryIndex < preview.PageListHost().PrimaryList.Count)
		{
			IValueHolder source = (IValueHolder)preview.PageListHost().PrimaryList[primaryIndex];
			ModelNode copy = new ModelNode(null, source.GetValue());
			copy.SetHasValue(source.HasValue());
			copy.IsEnabled(source.IsEmpty());
			copy.SetLocked(source.IsLocked());
			copy.SetName(source.GetName());
			preview.PageListHost().SecondaryList.Add(copy);
			primaryIndex++;
		}
	}

#if MELLARIO_LEVELSPLIT_REPEAT // repeat of AxisScaleSolver.LargeGap's SplitByLevel/ListLevelNodes/MeasureDepth/CollectLevel, which the callers use
	internal static ArrayList[] SplitByLevel(ItemList2 items)
	{
		ArrayList[] levels = null;
		int depth = CountLevels(items);
		if (depth > 1)
		{
			levels = new ArrayList[depth - 1];
			int level = 0;
			while (level < depth - 1)
			{
				levels[level] = new ArrayList();
				CollectLeaves(items, level, 0, levels[level]);
				level++;
			}
		}
		return levels;
	}

	internal static ArrayList FlattenTree(ItemList2 items)
	{
		ArrayList arrayList = null;
		arrayList = new ArrayList();
		int depth = CountLevels(items);
		CollectLeaves(items, depth - 1, 0, arrayList);
		return arrayList;
	}

	private static int CountLevels(ItemList2 items)
	{
		if (items.Count == 0)
		{
			return 0;
		}
		IValueHolder node = items.__n5feceb66ffc86f38d952786c(0);
		int depth = 1;
		while (node.__nef2d127de37b942baad06145().Count > 0)
		{
			depth++;
			node = node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
		}
		return depth;
	}

	private static void CollectLeaves(ItemList2 items, int targetLevel, int currentLevel, ArrayList result)
	{
		if (targetLevel == currentLevel)
		{
			int i = 0;
			while (i < items.Count)
			{
				IValueHolder item = items.__n5feceb66ffc86f38d952786c(i);
				result.Add(item);
				i++;
			}
			return;
		}
		int index = 0;
		while (index < items.Count)
		{
			IValueHolder child = items.__n5feceb66ffc86f38d952786c(index);
			CollectLeaves(child.__nef2d127de37b942baad06145(), targetLevel, currentLevel + 1, result);
			index++;
		}
	}

#endif

	static ArrayConstantReader()
	{
		Margin = 10;
		Spacing = 8;
		MaxCells = 14;
	}
}
