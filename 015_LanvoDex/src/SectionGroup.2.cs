internal partial class SectionGroup : ElementContainer
{
	/// <summary>
	/// The flag fixes the section's axis: horizontal sections lay out left to right, vertical ones
	/// top to bottom, and every geometric choice below branches on it.
	/// </summary>
	internal SectionGroup(bool horizontal)
	{
		dub = horizontal;
	}

	internal bool IsHorizontal
	{
		get { return dub; }
	}

	internal ClipGroup Clip
	{
		get { return duc; }
		set { duc = value; }
	}

	/// <summary>
	/// Returns a tree of BoxGroups whose root box stacks across the section's axis. Each element
	/// becomes a child box, and an invisible stacked spacer box is inserted wherever consecutive
	/// elements leave a positive gap.
	/// </summary>
	internal BoxGroup BuildLayout()
	{
		FlattenNested();
		LayoutBox rootBox = CreateLayoutBox(Bounds(), !IsHorizontal);
		BoxGroup root = new BoxGroup(rootBox);
		// Merging runs before the lines are sorted, so the sorted lines are built from the merged
		// elements.
		GroupOverlappingElements();
		System.Drawing.RectangleF previous = System.Drawing.RectangleF.Empty;
		ElementGroup lines = IsHorizontal
			? BuildSortedLines(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: BuildSortedLines(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		foreach (ElementNode node in lines)
		{
			// The empty rectangle marks the first element, so no spacer is created before it.
			if (previous != System.Drawing.RectangleF.Empty)
			{
				float gap = IsHorizontal
					? node.Element().Bounds().Left - previous.Right
					: node.Element().Bounds().Top - previous.Bottom;
				// Touching or overlapping elements give a gap of zero or less and get no spacer.
				// Example: in a vertical section, previous.Bottom = 100 and the next Top = 112
				// give a spacer at y = 100, 12 high and the full section width.
				if (gap > 0f)
				{
					System.Drawing.RectangleF gapArea = IsHorizontal
						? new System.Drawing.RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height)
						: new System.Drawing.RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
					LayoutBox gapBox = CreateLayoutBox(gapArea, IsHorizontal);
					gapBox.SetStacked(true);
					gapBox.SetVisible(false);
					BoxGroup gapGroup = new BoxGroup(gapBox);
					rootBox.AddChild(gapBox);
					root.AddElement(gapGroup);
				}
			}
			previous = node.Element().Bounds();
			// Nested boxes with the same stacking as the root are wrapped in an invisible box of
			// this section's orientation. Boxes with the other stacking are attached directly.
			BoxGroup nested = node.Element() as BoxGroup;
			if (nested == null)
			{
				PlaceElement(node, root, rootBox);
			}
			else if (rootBox.IsStacked() == nested.Box().IsStacked())
			{
				root.AddElement(WrapGroup(nested, rootBox));
			}
			else
			{
				root.AddElement(nested);
				rootBox.AddChild(nested.Box());
			}
		}
		root.SetKind(GetKind());
		return root;
	}

	/// <summary>
	/// The wrapper box is sized to the group's bounds, and both the wrapper and the group's box are
	/// linked into the layout tree as well as the element tree.
	/// </summary>
	private BoxGroup WrapGroup(BoxGroup group, LayoutBox parentBox)
	{
		LayoutBox box = CreateLayoutBox(group.Bounds(), IsHorizontal);
		box.SetVisible(false);
		BoxGroup wrapper = new BoxGroup(box);
		parentBox.AddChild(box);
		wrapper.AddElement(group);
		box.AddChild(group.Box());
		return wrapper;
	}

	/// <summary>
	/// For each element that is not a BoxGroup, neighbours found along the section's axis are kept
	/// only if they overlap it. If the element is a container, they are moved into it and detached
	/// from this section.
	/// </summary>
	private void GroupOverlappingElements()
	{
		foreach (ElementNode node in this)
		{
			if (node.Element() is BoxGroup)
			{
				continue;
			}
			ElementGroup neighbours = IsHorizontal
				? BuildSegments(node, 0.5f, 0f)
				: BuildCompact(node, 0f, 0.5f);
			neighbours.SetNodes(FilterOverlapping(node, IsHorizontal, neighbours));
			if (neighbours.IsEmpty())
			{
				continue;
			}
			ElementContainer container = node.Element() as ElementContainer;
			if (container == null)
			{
				continue;
			}
			foreach (ElementNode neighbour in neighbours)
			{
				container.AddElement(neighbour.Element());
				neighbour.Detach();
			}
		}
	}

	private static ElementGroup FilterOverlapping(ElementNode target, bool horizontal, ElementGroup candidates)
	{
		ElementGroup result = new ElementGroup();
		foreach (ElementNode candidate in candidates)
		{
			bool overlaps = horizontal
				? GeometryHelper.OverlapsOnX(candidate.Element(), target.Element())
				: GeometryHelper.OverlapsOnY(candidate.Element(), target.Element());
			if (overlaps)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// A horizontal section keeps the area's X and width but takes the section's top and height; a
	/// vertical one does the reverse. Each box therefore spans the full cross-axis.
	/// </summary>
	private System.Drawing.RectangleF StretchToBounds(System.Drawing.RectangleF area)
	{
		if (IsHorizontal)
		{
			area.Height = Bounds().Height;
			area.Location = new System.Drawing.PointF(area.Location.X, Bounds().Location.Y);
		}
		else
		{
			area.Width = Bounds().Width;
			area.Location = new System.Drawing.PointF(Bounds().Location.X, area.Location.Y);
		}
		return area;
	}

	/// <summary>
	/// Items are clipped together and sorted before being moved into the target, so they arrive in
	/// sorted order.
	/// </summary>
	private void AddClippedItems(ContentGroup content, ElementContainer target)
	{
		System.Collections.ArrayList items = ItemFactory.CreateItems(content, false);
		ClipGroup clip = new ClipGroup();
		foreach (ContentGroup item in items)
		{
			clip.AddElement(item);
		}
		ClipResolver resolver = new ClipResolver(clip);
		clip.ApplyClipping(resolver.Resolve());
		ElementSorter.Sort(clip);
		foreach (ElementNode node in clip)
		{
			target.AddElement(node.Element());
		}
	}

	/// <summary>
	/// Only the X extents matter, because the second rectangle is given the first one's Y and
	/// height. Example: X spans 0–50 and 40–90 give 10, and disjoint spans give 0.
	/// </summary>
	private static float HorizontalOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
	{
		return System.Drawing.RectangleF.Intersect(first, new System.Drawing.RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	/// <summary>
	/// The field ᜂ holds the group made by the previous call. A ContentGroup overlapping it
	/// horizontally by more than 1 has its children merged into that group instead of getting a new
	/// box.
	/// </summary>
	private void PlaceElement(ElementNode node, BoxGroup parent, LayoutBox parentBox)
	{
		if (ᜂ != null && node.Element() is ContentGroup)
		{
			float overlap = HorizontalOverlap(ᜂ.Bounds(), node.Element().Bounds());
			if (overlap > 1f)
			{
				foreach (ElementNode child in node.Element())
				{
					ᜂ.AddElement(child.Element());
				}
				return;
			}
		}
		System.Drawing.RectangleF area = StretchToBounds(node.Element().Bounds());
		LayoutBox box = CreateLayoutBox(area, IsHorizontal);
		box.SetVisible(false);
		BoxGroup group = new BoxGroup(box);
		parentBox.AddChild(box);
		if (node.Element() is ContentGroup)
		{
			AddClippedItems((ContentGroup)node.Element(), group);
		}
		else if (node.Element() is SectionGroup)
		{
			// A nested section is rebuilt as a horizontal section with the same kind, and its
			// content children are replaced by their clipped items.
			SectionGroup section = new SectionGroup(true);
			section.SetKind(node.Element().GetKind());
			foreach (ElementNode child in node.Element())
			{
				ContentGroup content = child.Element() as ContentGroup;
				if (content == null)
				{
					section.AddElement(child.Element());
				}
				else
				{
					AddClippedItems(content, section);
				}
				group.AddElement(section);
			}
		}
		else
		{
			group.AddElement(node.Element());
		}
		parent.AddElement(group);
		ᜂ = group;
	}

	private static LayoutBox CreateLayoutBox(System.Drawing.RectangleF area, bool stacked)
	{
		EdgeSegment[] edges = new RectangleSplitter(area).GetEdges();
		return new LayoutBox(edges[3], edges[0], edges[1], edges[2], stacked);
	}

	internal override void DrawUnderline(PageCanvas canvas)
	{
		base.DrawUnderline(canvas);
		OutlinePainter.DrawRectangle(canvas, Bounds(), OutlinePainter.SectionColor);
	}

	/// <summary>
	/// Vertical sections always return false. Otherwise the result is true as soon as one element
	/// has an aspect ratio below 1.3.
	/// </summary>
	internal bool ContainsCompactElement()
	{
		if (!IsHorizontal)
		{
			return false;
		}
		foreach (ElementNode node in this)
		{
			if (GeometryHelper.AspectRatio(node.Element()) < 1.3f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Vertical sections return false, and a horizontal section with no elements returns true. An
	/// element is compact when its aspect ratio is at most 1.3.
	/// </summary>
	internal bool AllElementsCompact()
	{
		if (!IsHorizontal)
		{
			return false;
		}
		foreach (ElementNode node in this)
		{
			if (GeometryHelper.AspectRatio(node.Element()) > 1.3f)
			{
				return false;
			}
		}
		return true;
	}
}
