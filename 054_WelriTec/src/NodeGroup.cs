/*
 * Collects the split results of items for one CompositeShape, then writes them back to that shape
 * in sorted order. AppendRun drops a split shorter than minimumCount; the two-argument constructor
 * sets it, and the short constructor uses 2. A run is kept only when the shape reports an Order
 * other than -1. WriteGroups sorts the runs, then writes either every child at shifted positions
 * or just each run's order.
 */
using System.Collections;

internal class NodeGroup
{
	private readonly CompositeShape shape;

	private readonly int minimumCount;

	private readonly ArrayList runs;

	internal NodeGroup(CompositeShape A_0)
		: this(A_0, 2)
	{
	}

	internal NodeGroup(CompositeShape A_0, int A_1)
	{
		shape = A_0;
		minimumCount = A_1;
		runs = new ArrayList();
	}

	internal void AppendRun(GeometryHelper3 A_0, GeometryHelper3[] A_1)
	{
		if (A_1 == null || A_1.Length < minimumCount)
		{
			return;
		}
		SortableGroup group = new SortableGroup();
		group.__n5feceb66ffc86f38d952786c(((BrushSettings)shape).__n5ef6fdf32513aa7cd11f72be((IShapeElement)A_0));
		if (group.Order() != -1)
		{
			group.__n5feceb66ffc86f38d952786c(A_1);
			runs.Add(group);
		}
	}

	internal void WriteGroups(bool A_0)
	{
		int num = 0;
		SortableGroup[] array = SortedRuns();
		SortableGroup[] array2 = array;
		foreach (SortableGroup group in array2)
		{
			int num2 = group.__n5feceb66ffc86f38d952786c().Length;
			if (A_0)
			{
				for (int j = 0; j < num2; j++)
				{
					((BrushSettings)shape).__n454f63ac30c8322997ef025e(group.Order() + num + j, (IShapeElement)group.__n5feceb66ffc86f38d952786c()[j]);
				}
			}
			else
			{
				((BrushSettings)shape).__n454f63ac30c8322997ef025e(group.Order());
			}
			// Each run of n children fills n slots in place of one, so later orders shift by n -
			// 1. Example: a 3-child run at order 3 writes to 3, 4 and 5, and num becomes 2, so a
			// later run at order 7 starts at 9.
			num += num2 - 1;
		}
	}

	private SortableGroup[] SortedRuns()
	{
		// ArrayList.Sort with no comparer relies on SortableGroup's own comparison.
		runs.Sort();
		return (SortableGroup[])runs.ToArray(typeof(SortableGroup));
	}
}
