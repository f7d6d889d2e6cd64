internal class ValueSerializer
{
	internal static void WriteDefaultValue(PageRenderer renderer)
	{
		ValueWriter.Write(renderer, DefaultValues.Get());
	}

	internal static void WriteFloatValue(PageRenderer renderer)
	{
		float value = (float)renderer.Ratio();
		ValueWriter.Write(renderer, value);
	}

	internal static void WriteAllItems(PageRenderer renderer)
	{
		if (renderer.GetEnabled())
		{
			ChildWrapper wrapper = new ChildWrapper(renderer);
			renderer.Bounds(wrapper.Bounds());
		}
		FlushSink.Flush(renderer);
	}

	internal static void SerializeDocument(PageRenderer renderer)
	{
		// Rows are grouped first, then wide blocks are split, then leftovers are wrapped, so
		// BuildGroups sees every element that earlier steps left loose.
		GroupRows(renderer);
		renderer.GetEnabled();
		ExpandWideElements(renderer);
		BuildGroups(renderer);
		renderer.GetEnabled();
	}

	private static bool ExpandWideElements(PageRenderer renderer)
	{
		PageRenderer collected = new PageRenderer();
		foreach (ElementCursor cursor in renderer)
		{
			ContentElement content = cursor.Current() as ContentElement;
			bool isWide = false;
			// Only content blocks holding exactly two elements are tested; their two coordinates
			// give the midpoint.
			if (content != null && content.Count() == 2)
			{
				float center = (float)GeometryUtil.Midpoint(content.Coordinate(0), content.Coordinate(1));
				ElementSelection row = renderer.SelectRow(cursor, center, 0f);
				// A block is wide when its midpoint exceeds twice the distance to the row
				// selection; for example, midpoint 30 over distance 10 gives 3, so the block is
				// split.
				isWide = !row.IsEmpty() && center / row.DistanceTo((PageElement)content) > 2.0;
				if (!isWide)
				{
					ElementSelection column = renderer.SelectColumn(cursor, center, 0f);
					isWide = !column.IsEmpty() && center / column.DistanceTo((PageElement)content) > 2.0;
				}
			}
			if (isWide)
			{
				foreach (ElementCursor child in content)
				{
					((ElementGroup)collected).AddElement(child.Current());
				}
				// The block is committed once its children are copied out, and those children
				// return at the end.
				cursor.Commit();
			}
		}
		// Children are appended after the loop so the enumerated renderer is not changed
		// mid-iteration.
		renderer.AppendChildren(collected);
		return !collected.AllVisible();
	}

	private static bool GroupRows(PageRenderer renderer)
	{
		bool result = false;
		PageRenderer groups = new PageRenderer();
		for (int row = 0; row < renderer.Count(); row++)
		{
			ShapeGroup shapes = ((ElementGroup)renderer).GetRow(row);
			ElementSelection selection = new ElementSelection();
			bool separated = false;
			// Column 0 is never considered for grouping.
			for (int column = 1; column < shapes.TotalCount2(); column++)
			{
				if (shapes.GetItem(column) is ArrayType || shapes.GetItem(column) is ParagraphElement)
				{
					if (!selection.Contains(renderer.CreatePosition(row, column)))
					{
						// A run that a new column does not extend is grouped before it is cleared.
						if (!selection.IsEmpty())
						{
							GroupSelection(selection, groups, renderer);
						}
						selection.Clear();
						separated = false;
					}
					// Column 1 only checks the lower neighbour, since the upper check applies from
					// the second grouped column on.
					if (column != 1)
					{
						separated &= IsSeparated(column, row, selection, renderer, true);
					}
					separated &= IsSeparated(column, row, selection, renderer, false);
					// The last column always closes the current run.
					separated |= (column == shapes.TotalCount2() - 1);
					if (!selection.IsEmpty())
					{
						selection.Add(renderer.CreatePosition(row, column));
					}
				}
				if (separated && !selection.IsEmpty())
				{
					GroupSelection(selection, groups, renderer);
				}
			}
		}
		renderer.AppendChildren(groups);
		return result;
	}

	private static bool IsSeparated(int column, int row, ElementSelection selection, PageRenderer renderer, bool above)
	{
		ElementSelection neighbours = above ? renderer.SelectAbove(renderer.CreatePosition(row, column), 0f, 1f) : renderer.SelectBelow(renderer.CreatePosition(row, column), 0f, 1f);
		// Iterating backwards keeps indices of unvisited neighbours valid after RemoveAt.
		for (int i = neighbours.Count() - 1; i >= 0; i--)
		{
			if (neighbours.GetAt(i).Current() is ContentElement && GeometryUtil.IsMissing(neighbours.GetAt(i).Current()))
			{
				neighbours.RemoveAt(i);
			}
		}
		return !selection.Contains(neighbours);
	}

	private static void GroupSelection(ElementSelection selection, PageRenderer groups, PageRenderer renderer)
	{
		ElementSelection intersecting = renderer.SelectIntersecting(selection.Bounds());
		if (intersecting == null)
		{
			return;
		}
		intersecting.Add(selection);
		bool hasMissing = false;
		foreach (ElementCursor cursor in intersecting)
		{
			if (cursor.Current() is ContentElement && GeometryUtil.IsMissing(cursor.Current()))
			{
				hasMissing = true;
				break;
			}
		}
		// A run overlapping any content block with missing geometry is left ungrouped.
		if (hasMissing)
		{
			return;
		}
		ContentElement group = new ContentElement();
		foreach (ElementCursor cursor in selection)
		{
			group.Add(cursor.Current());
			cursor.Commit();
		}
		((ElementGroup)groups).AddElement((PageElement)group);
	}

	internal static void BuildGroups(PageRenderer renderer)
	{
		foreach (ElementCursor cursor in renderer)
		{
			// Content blocks and images are already blocks and stay as they are.
			if (cursor.Current() is ContentElement || cursor.Current() is ImageNode)
			{
				continue;
			}
			ContentElement content = new ContentElement();
			content.Add(cursor.Current());
			cursor.SetCurrent((PageElement)content);
		}
	}
}
