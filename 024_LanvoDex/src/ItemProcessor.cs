/*
 * Restructures and lays out a DocumentFlow. It offers two width-based layout entry points and an
 * update-then-walk step that always ends in a flush. RunPass first groups text fragments found in
 * cells into containers. It then splits two-element containers whose halves sit far apart compared
 * with nearby items, and finally wraps each element that is neither a container nor a layout
 * element. The grouping and splitting steps collect new elements in a separate DocumentFlow and
 * apply it to the original only after their loops finish.
 */
using System;
using System.Windows.Forms;

internal class ItemProcessor {
	internal static void WriteDefaultValue(DocumentFlow A_0) {
		FlowLayout.LayoutWithWidth(A_0, Defaults.GetDefaultWidth());
	}

	internal static void WriteFloat(DocumentFlow A_0) {
		float width = (float)A_0.GetWidth();
		FlowLayout.LayoutWithWidth(A_0, width);
	}

	internal static void ProcessItems(DocumentFlow A_0) {
		// The walk only runs when Update reports true, but the flush happens either way.
		if (A_0.Update())
		{
			Walker walker = new Walker(A_0);
			A_0.Apply(walker.Walk());
		}
		StreamFlusher.Flush(A_0);
	}

	internal static void RunPass(DocumentFlow A_0) {
		GroupCellFragments(A_0);
		A_0.Update();
		UnpackContainers(A_0);
		NormalizeItems(A_0);
		A_0.Update();
	}

	private static bool UnpackContainers(DocumentFlow A_0)
	{
		DocumentFlow unpacked = new DocumentFlow();
		foreach (Item current in A_0)
		{
			ElementContainer container = current.GetElement() as ElementContainer;
			bool flag = false;
			if (container != null && container.GetCount() == 2)
			{
				// The gap between the container's two children is compared with the distance to
				// neighbouring items to decide whether the pair belongs together.
				float gap = (float)SpatialRelations.VerticalGap(container.GetAt(0), container.GetAt(1));
				ElementGroup near = A_0.FindNear(current, gap, 0f);
				if (near.IsEmpty())
				{
					flag = false;
				}
				else
				{
					// For example, a gap of 30 against a distance of 10 gives a ratio of 3, which
					// is above 2, so the container is unpacked; a ratio of 2 or less falls through
					// to the following-item check.
					flag = gap / near.MeasureTo(container) > 2.0;
				}
				if (!flag)
				{
					ElementGroup following = A_0.FindFollowing(current, gap, 0f);
					if (following.IsEmpty())
					{
						flag = false;
					}
					else
					{
						flag = gap / following.MeasureTo(container) > 2.0;
					}
				}
			}
			if (flag)
			{
				foreach (Item child in container)
				{
					unpacked.Add(child.GetElement());
				}
				current.Detach();
			}
		}
		A_0.Apply(unpacked);
		// Reports whether anything was unpacked; RunPass ignores the result.
		return !unpacked.IsEmpty();
	}

	private static bool GroupCellFragments(DocumentFlow A_0)
	{
		DocumentFlow merged = new DocumentFlow();
		for (int cellIndex = 0; cellIndex < A_0.GetCount(); cellIndex++)
		{
			Cell cell = A_0.GetCell(cellIndex);
			ElementGroup group = new ElementGroup();
			bool flag = false;
			// Starting at 1 means the first element of each cell is never grouped.
			for (int index = 1; index < cell.GetCount(); index++)
			{
				if (cell.GetAt(index) is Fragment || cell.GetAt(index) is TextGroup)
				{
					if (!group.Accepts(A_0.GetItem(cellIndex, index)))
					{
						// A group that a new item does not extend is merged before it is cleared.
						if (!group.IsEmpty())
						{
							MergeGroup(group, merged, A_0);
						}
						group.Clear();
						flag = false;
					}
					if (index != 1)
					{
						flag &= CheckNeighbours(index, cellIndex, group, A_0, true);
					}
					flag &= CheckNeighbours(index, cellIndex, group, A_0, false);
					// Reaching the cell's last element always forces any pending group to be
					// merged.
					flag |= index == cell.GetCount() - 1;
					if (!group.IsEmpty())
					{
						group.Add(A_0.GetItem(cellIndex, index));
					}
				}
				if (flag && !group.IsEmpty())
				{
					MergeGroup(group, merged, A_0);
				}
			}
		}
		A_0.Apply(merged);
		return false;
	}

	/// <summary>
	/// Looks above or below the given item, ignores portrait containers there, and returns true
	/// when the group overlaps none of the remaining neighbours.
	/// </summary>
	private static bool CheckNeighbours(int A_0, int A_1, ElementGroup A_2, DocumentFlow A_3, bool A_4) {
		ElementGroup neighbours;
		if (A_4)
		{
			neighbours = A_3.FindAbove(A_3.GetItem(A_1, A_0), 0f, 1f);
		}
		else
		{
			neighbours = A_3.FindBelow(A_3.GetItem(A_1, A_0), 0f, 1f);
		}
		for (int i = neighbours.GetCount() - 1; i >= 0; i--)
		{
			if (neighbours.GetAt(i).GetElement() is ElementContainer && SpatialRelations.IsPortrait(neighbours.GetAt(i).GetElement()))
			{
				neighbours.RemoveAt(i);
			}
		}
		return !A_2.Overlaps(neighbours);
	}

	private static void MergeGroup(ElementGroup A_0, DocumentFlow A_1, DocumentFlow A_2) {
		// Without an existing group holding the first item, nothing is merged.
		ElementGroup target = A_2.FindContaining(A_0.GetFirst());
		if (target == null)
		{
			return;
		}
		target.AddRange(A_0);
		bool flag = false;
		foreach (Item current in target)
		{
			if (current.GetElement() is ElementContainer && SpatialRelations.IsPortrait(current.GetElement()))
			{
				flag = true;
				break;
			}
		}
		// If the enlarged group holds a portrait container, the items stay where they are and no
		// new container is made.
		if (flag)
		{
			return;
		}
		ElementContainer container = new ElementContainer();
		foreach (Item current in A_0)
		{
			container.Add(current.GetElement());
			current.Detach();
		}
		A_1.Add(container);
	}

	internal static void NormalizeItems(DocumentFlow A_0) {
		foreach (Item current in A_0)
		{
			if (current.GetElement() is ElementContainer)
			{
				continue;
			}
			if (current.GetElement() is LayoutElement)
			{
				continue;
			}
			ElementContainer container = new ElementContainer();
			container.Add(current.GetElement());
			// Each bare element is replaced in place by a one-element container.
			current.SetElement(container);
		}
	}
}
