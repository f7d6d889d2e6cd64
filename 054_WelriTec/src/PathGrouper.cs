internal class PathGrouper
{
	private readonly RenderContext context;

	private readonly int minimumCount;

	private readonly System.Collections.ArrayList groups;

	internal PathGrouper(RenderContext context)
		: this(context, 2)
	{
	}

	internal PathGrouper(RenderContext context, int minimumCount)
	{
		this.context = context;
		this.minimumCount = minimumCount;
		groups = new System.Collections.ArrayList();
	}

	/// <summary>
	/// Ignores a null part list, lists shorter than minimumCount, and paths not found in the
	/// context.
	/// </summary>
	internal void GroupPaths(GraphicsPath2 path, GraphicsPath2[] parts)
	{
		if (parts == null)
		{
			return;
		}
		if (parts.Length < minimumCount)
		{
			return;
		}
		RankedItem item = new RankedItem();
		item.SetRank(((IContentGroup)context).IndexOf((ShapeElement)path));
		if (item.GetRank() == -1)
		{
			return;
		}
		item.SetItems(parts);
		groups.Add(item);
	}

	internal void EmitGroups(bool replace)
	{
		int offset = 0;
		// Groups are handled in the order set by RankedItem's comparison.
		RankedItem[] array = SortedGroups();
		for (int i = 0; i < array.Length; i++)
		{
			RankedItem item = array[i];
			int count = item.GetItems().Length;
			if (replace)
			{
				((IContentGroup)context).RemoveAt(item.GetRank() + offset);
			}
			for (int j = 0; j < count; j++)
			{
				((IContentGroup)context).Insert(item.GetRank() + offset + j, (ShapeElement)item.GetItems()[j]);
			}
			// When replacing, each group adds count items where one stood, so later positions shift by count - 1;
			// otherwise they shift by count. For example, 3 replacing parts shift later groups by 2.
			offset += replace ? count - 1 : count;
		}
	}

	private RankedItem[] SortedGroups()
	{
		groups.Sort();
		return (RankedItem[])groups.ToArray(typeof(RankedItem));
	}
}
