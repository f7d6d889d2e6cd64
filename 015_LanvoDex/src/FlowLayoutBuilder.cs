internal partial class FlowLayoutBuilder
{
	internal FlowLayoutBuilder()
	{
		layoutContext = new LayoutContext();
	}
	/// <summary>
	/// Replaces the context set by the constructor and groups the context's elements in default
	/// order, starting with a vertical pass. It then normalizes the root and rebuilds every nested
	/// builder bottom-up.
	/// </summary>
	internal LayoutBuilder BuildFlow(LayoutContext context)
	{
		layoutContext = context;
		LayoutBuilder root = new LayoutBuilder(false);
		this.Group(root, layoutContext.GetSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false), false);
		root.Normalize();
		this.RebuildTree(root);
		return root;
	}
	/// <summary>
	/// An element goes straight into target when it has no neighbours or is a visible
	/// LayoutElementGroup. Otherwise it starts a nested builder of the opposite orientation, which
	/// receives its grouped neighbours and then the element itself, unless the element is an
	/// EmptyElement. Placed elements are removed from the list.
	/// </summary>
	private void Group(LayoutBuilder target, ElementList elements, bool horizontal)
	{
		foreach (Cursor cursor in elements)
		{
			LayoutBuilder group = null;
			ElementList neighbours = this.CollectNeighbours(cursor, elements, horizontal);
			if (neighbours.IsEmpty || (cursor.Current is LayoutElementGroup && ((LayoutElementGroup)cursor.Current).IsVisible()))
			{
				((ElementContainer)target).Add(cursor.Current);
				cursor.Remove();
			}
			else
			{
				group = new LayoutBuilder(!horizontal);
				this.Group(group, neighbours, !horizontal);
				((ElementContainer)target).Add(group);
			}
			if (!(cursor.Current is EmptyElement) && group != null)
			{
				((ElementContainer)group).Add(cursor.Current);
				cursor.Remove();
			}
		}
	}
	/// <summary>
	/// Post-order: child builders are rebuilt before their parent is reinserted.
	/// </summary>
	private void RebuildTree(LayoutBuilder builder)
	{
		foreach (Cursor cursor in builder)
		{
			if (cursor.Current is LayoutBuilder)
			{
				this.RebuildTree((LayoutBuilder)cursor.Current);
			}
		}
		this.Reinsert(builder);
	}
	/// <summary>
	/// Empties the builder, normalizes it while it is empty, then adds the children back in their
	/// enumeration order.
	/// </summary>
	private void Reinsert(LayoutBuilder builder)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		foreach (Cursor cursor in builder)
		{
			arrayList.Add(cursor.Current);
			cursor.Remove();
		}
		builder.Normalize();
		builder.AddRange(arrayList);
	}
	private ElementList CollectNeighbours(Cursor cursor, ElementList scope, bool horizontal)
	{
		ElementList result = this.FindNeighbours(cursor, scope, horizontal);
		// Only vertical passes widen the result; horizontal passes use the direct neighbours.
		if (horizontal || result.IsEmpty)
		{
			return result;
		}
		bool grown;
		do
		{
			grown = false;
			System.Drawing.RectangleF rect = result.Bounds;
			rect = System.Drawing.RectangleF.Union(rect, cursor.Current.Bounds);
			ElementList candidate = layoutContext.FindInRect(rect);
			if (candidate == null)
			{
				return result;
			}
			candidate.IntersectWith(scope);
			// A candidate is kept only if it adds elements yet stays smaller than scope. This
			// makes the loop end and stops a nested group from taking the whole scope: with a
			// scope of 10 and a result of 3, a candidate of 10 is rejected.
			if (result.Count < candidate.Count && candidate.Count < scope.Count)
			{
				grown = true;
				result = candidate;
			}
		}
		while (grown);
		return result;
	}
	private ElementList FindNeighbours(Cursor cursor, ElementList scope, bool horizontal)
	{
		ElementList result = new ElementList();
		// Directions 0 and 1 are both searched with the orientation flipped, so a vertical pass
		// looks for leading and trailing elements.
		for (int i = 0; i < 2; i++)
		{
			result.AddRange(this.FindNeighbours(cursor, scope, !horizontal, i));
		}
		return result;
	}
	private void Sort(ElementList list, bool horizontal, int direction)
	{
		// Direction 0 sorts ascending by Tb or Lr, and direction 1 sorts descending by Bt or Rl.
		bool ascending = direction == 0;
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum ptype;
		if (horizontal)
		{
			ptype = ((direction == 0) ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Tb : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bt);
		}
		else
		{
			ptype = ((direction == 0) ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Lr : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Rl);
		}
		list.Sort(ptype, ascending);
	}
	private ElementList FindNeighbours(Cursor cursor, ElementList scope, bool horizontal, int direction)
	{
		ElementList result;
		if (!horizontal)
		{
			System.Drawing.RectangleF scopeBounds = scope.Bounds;
			if (direction != 0)
			{
				// The search distances run from the element's top or bottom to the bottom of
				// scope.
				result = layoutContext.FindPreceding(cursor, System.Math.Abs(cursor.Current.Bounds.Top - scopeBounds.Bottom), 0f);
			}
			else
			{
				result = layoutContext.FindFollowing(cursor, System.Math.Abs(scopeBounds.Bottom - cursor.Current.Bounds.Bottom), 0f);
			}
		}
		else if (direction != 0)
		{
			result = layoutContext.FindLeading(cursor, 0f, layoutContext.PageBounds.Width);
		}
		else
		{
			result = layoutContext.FindTrailing(cursor, 0f, layoutContext.PageBounds.Width);
		}
		// Candidates that do not overlap the element across the search axis are dropped, and the
		// rest are limited to scope.
		result.RemoveRange(SelectSeparate(cursor, horizontal, result));
		result.IntersectWith(scope);
		if (!result.IsEmpty)
		{
			this.Sort(result, horizontal, direction);
		}
		return result;
	}
	private static ElementList SelectSeparate(Cursor cursor, bool horizontal, ElementList candidates)
	{
		ElementList result = new ElementList();
		foreach (Cursor candidate in candidates)
		{
			bool separate;
			if (horizontal)
			{
				separate = !GeometryUtil.OverlapsVertically(candidate.Current, cursor.Current);
			}
			else
			{
				separate = !GeometryUtil.OverlapsHorizontally(candidate.Current, cursor.Current);
			}
			if (separate)
			{
				result.Add(candidate);
			}
		}
		return result;
	}
}
