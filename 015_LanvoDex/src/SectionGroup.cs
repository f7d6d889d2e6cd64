/*
 * Turns the section's page elements into a tree of invisible layout boxes, laid out as a row when
 * the first-page flag is set and as a column otherwise. BuildLayout first prunes empty entries and
 * merges non-boxed elements with nearby ones. It then walks the elements sorted along the main
 * axis, inserting hidden spacer boxes for positive gaps and giving each element its own box under
 * the root. AddNode remembers the last group it built, so a text block that overlaps that group
 * horizontally joins it instead of getting a new box. Two ratio checks test the elements' aspect
 * ratios against 1.3.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class SectionGroup : ElementGroup
{
	private bool isFirstPage;

	/// <summary>
	/// Set only by AddNode, and read there to let a later text block that overlaps it horizontally
	/// join it.
	/// </summary>
	private BoxedGroup previousGroup;

	internal bool IsFirstPage
	{
		get
		{
			return this.isFirstPage;
		}
	}

	internal BlockGroup Elements { get; set; }

	internal SectionGroup(bool isFirstPage)
	{
		this.isFirstPage = isFirstPage;
	}

	internal BoxedGroup BuildLayout()
	{
		this.PruneEmpty();
		// The root receives the inverse of IsFirstPage as its orientation flag, while every child
		// box below receives IsFirstPage itself.
		LayoutBox rootBox = SectionGroup.CreateBox(this.Bounds(), !this.IsFirstPage);
		BoxedGroup result = new BoxedGroup(rootBox);
		this.MergeNeighbours();
		RectangleF previousBounds = RectangleF.Empty;
		ElementLine line;
		// The same flag picks the sort edge (Left or Top), the edges that measure gaps, and
		// whether spacers span the section's height or its width.
		bool horizontal = this.IsFirstPage;
		if (horizontal)
		{
			line = base.BuildLines(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			line = base.BuildLines(PageElementSortDimensionEnum.Top, false);
		}
		foreach (ElementNode node in ((IEnumerable)line))
		{
			// Empty bounds mark the first element, so no spacer goes before it.
			bool flag = previousBounds != RectangleF.Empty;
			if (flag)
			{
				float gap;
				bool flag2 = this.IsFirstPage;
				if (flag2)
				{
					gap = node.Element().Bounds().Left - previousBounds.Right;
				}
				else
				{
					gap = node.Element().Bounds().Top - previousBounds.Bottom;
				}
				// Example with the flag set: the previous Right is 100 and the next Left is 130,
				// giving a gap of 30, so a spacer 30 wide is placed at x=100 spanning the full
				// section height. Touching or overlapping elements get no spacer.
				bool flag3 = gap > 0f;
				if (flag3)
				{
					RectangleF gapBounds;
					bool flag4 = this.IsFirstPage;
					if (flag4)
					{
						gapBounds = new RectangleF(previousBounds.Right, this.Bounds().Top, gap, this.Bounds().Height);
					}
					else
					{
						gapBounds = new RectangleF(this.Bounds().Left, previousBounds.Bottom, this.Bounds().Width, gap);
					}
					LayoutBox gapBox = SectionGroup.CreateBox(gapBounds, this.IsFirstPage);
					gapBox.SetSpacer(true);
					gapBox.SetVisible(false);
					BoxedGroup gapGroup = new BoxedGroup(gapBox);
					rootBox.AddChild(gapBox);
					result.TryAdd(gapGroup);
				}
			}
			previousBounds = node.Element().Bounds();
			bool flag5 = node.Element() is BoxedGroup;
			if (flag5)
			{
				BoxedGroup group = (BoxedGroup)node.Element();
				// A nested group whose orientation matches the root's is placed inside an extra
				// wrapper box; otherwise its own box is attached directly to the root.
				bool flag6 = rootBox.IsHorizontal() == group.Box().IsHorizontal();
				if (flag6)
				{
					result.TryAdd(this.WrapGroup(group, rootBox));
				}
				else
				{
					result.TryAdd(group);
					rootBox.AddChild(group.Box());
				}
			}
			else
			{
				this.AddNode(node, result, rootBox);
			}
		}
		result.SetOwner(this.Owner());
		return result;
	}

	/// <summary>
	/// Creates a hidden box with the group's bounds, adds it under parentBox, and nests both the
	/// group and its box inside it.
	/// </summary>
	private BoxedGroup WrapGroup(BoxedGroup group, LayoutBox parentBox)
	{
		LayoutBox box = SectionGroup.CreateBox(group.Bounds(), this.IsFirstPage);
		box.SetVisible(false);
		BoxedGroup wrapper = new BoxedGroup(box);
		parentBox.AddChild(box);
		wrapper.TryAdd(group);
		box.AddChild(group.Box());
		return wrapper;
	}

	private void MergeNeighbours()
	{
		foreach (ElementNode node in this)
		{
			bool flag = node.Element() is BoxedGroup;
			if (flag)
			{
				continue;
			}
			ElementLine neighbours;
			bool flag2 = this.IsFirstPage;
			if (flag2)
			{
				// Horizontal mode gathers candidates with LayoutInline; vertical mode gathers them
				// with LayoutOverflow.
				neighbours = this.LayoutInline(node, 0.5f, 0f);
			}
			else
			{
				neighbours = this.LayoutOverflow(node, 0f, 0.5f);
			}
			// Candidates that SelectAdjacent reports as adjacent are dropped, so only the
			// remaining ones get merged. Merging happens only when the node is an ElementGroup,
			// and each merged neighbour is detached from this group.
			neighbours.RemoveRange(SectionGroup.SelectAdjacent(node, this.IsFirstPage, neighbours));
			bool flag3 = neighbours.IsEmpty();
			if (flag3)
			{
				continue;
			}
			ElementGroup group = node.Element() as ElementGroup;
			bool flag4 = group != null;
			if (flag4)
			{
				foreach (ElementNode neighbour in ((IEnumerable)neighbours))
				{
					group.TryAdd(neighbour.Element());
					neighbour.Detach();
				}
			}
		}
	}

	/// <summary>
	/// Returns the candidates that ElementMetrics judges adjacent to the node along the chosen
	/// axis, keeping their original order.
	/// </summary>
	private static ElementLine SelectAdjacent(ElementNode node, bool horizontal, ElementLine candidates)
	{
		ElementLine result = new ElementLine();
		foreach (ElementNode candidate in ((IEnumerable)candidates))
		{
			bool flag;
			if (horizontal)
			{
				flag = ElementMetrics.IsHorizontallyAdjacent(candidate.Element(), node.Element());
			}
			else
			{
				flag = ElementMetrics.IsVerticallyAdjacent(candidate.Element(), node.Element());
			}
			if (flag)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Example with the flag set: bounds (50,40,20,10) in a section at (0,0,300,200) become
	/// (50,0,20,200). Otherwise the width and X are taken from the section instead.
	/// </summary>
	private RectangleF StretchToBounds(RectangleF bounds)
	{
		bool flag = this.IsFirstPage;
		if (flag)
		{
			bounds.Height = this.Bounds().Height;
			bounds.Location = new PointF(bounds.Location.X, this.Bounds().Location.Y);
		}
		else
		{
			bounds.Width = this.Bounds().Width;
			bounds.Location = new PointF(this.Bounds().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void AddTextBlock(TextBlock block, ElementGroup target)
	{
		// Expands the block into its collected text blocks and regroups them. The group's bounds
		// come from a BlockArranger, and the group is normalized before its elements are copied
		// into target.
		ArrayList arrayList = ElementCollector.Collect(block, false);
		BlockGroup blocks = new BlockGroup();
		foreach (TextBlock item in arrayList)
		{
			((ElementGroup)blocks).TryAdd(item);
		}
		BlockArranger arranger = new BlockArranger(blocks);
		blocks.SetBounds(arranger.Bounds());
		ElementUtil.Normalize(blocks);
		foreach (ElementNode node in blocks)
		{
			target.TryAdd(node.Element());
		}
	}

	/// <summary>
	/// A_1 is moved onto A_0's vertical span, so only the x ranges matter. For example, 0–100
	/// against 80–150 gives 20, and disjoint ranges give 0.
	/// </summary>
	private static float HorizontalOverlap(RectangleF A_0, RectangleF A_1)
	{
		return RectangleF.Intersect(A_0, new RectangleF(A_1.X, A_0.Y, A_1.Width, A_0.Height)).Width;
	}

	private void AddNode(ElementNode node, BoxedGroup parentGroup, LayoutBox parentBox)
	{
		bool flag = this.previousGroup != null && node.Element() is TextBlock;
		if (flag)
		{
			float overlap = SectionGroup.HorizontalOverlap(this.previousGroup.Bounds(), node.Element().Bounds());
			// An overlap of more than one unit folds the block's children into the previous group,
			// and no new box is created.
			bool flag2 = overlap > 1f;
			if (flag2)
			{
				foreach (ElementNode child in node.Element())
				{
					this.previousGroup.TryAdd(child.Element());
				}
				return;
			}
		}
		// The element's box is stretched across the section's cross axis before it is created.
		RectangleF rectangleF = this.StretchToBounds(node.Element().Bounds());
		LayoutBox box = SectionGroup.CreateBox(rectangleF, this.IsFirstPage);
		box.SetVisible(false);
		BoxedGroup group = new BoxedGroup(box);
		parentBox.AddChild(box);
		bool flag3 = node.Element() is TextBlock;
		if (flag3)
		{
			this.AddTextBlock((TextBlock)node.Element(), group);
		}
		else
		{
			bool flag4 = node.Element() is SectionGroup;
			if (flag4)
			{
				// A nested section is rebuilt as a new section with the flag set, and its text
				// blocks are expanded through AddTextBlock.
				SectionGroup section = new SectionGroup(true);
				section.SetOwner(node.Element().Owner());
				foreach (ElementNode child in node.Element())
				{
					TextBlock textBlock = child.Element() as TextBlock;
					bool flag5 = textBlock != null;
					if (flag5)
					{
						this.AddTextBlock(textBlock, section);
					}
					else
					{
						((ElementGroup)section).TryAdd(child.Element());
					}
					group.TryAdd(section);
				}
			}
			else
			{
				group.TryAdd(node.Element());
			}
		}
		parentGroup.TryAdd(group);
		this.previousGroup = group;
	}

	/// <summary>
	/// RectangleSplitter's edges are passed to LayoutBox in the index order 3, 0, 1, 2.
	/// </summary>
	private static LayoutBox CreateBox(RectangleF bounds, bool horizontal)
	{
		LineShape[] edges = new RectangleSplitter(bounds).Edges();
		return new LayoutBox(edges[3], edges[0], edges[1], edges[2], horizontal);
	}

	internal override void Accept(LayoutVisitor visitor)
	{
		base.Accept(visitor);
		BoundsMarker.Mark(visitor, this.Bounds(), BoundsMarker.Section);
	}

	/// <summary>
	/// Returns true only when the flag is set and some element's aspect ratio is below 1.3. An
	/// empty section returns false.
	/// </summary>
	internal bool FitsWithinRatio()
	{
		bool result = false;
		bool flag = this.IsFirstPage;
		if (flag)
		{
			foreach (ElementNode node in this)
			{
				bool flag2 = ElementMetrics.AspectRatio(node.Element()) < 1.3f;
				if (flag2)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false when the flag is clear. Otherwise it returns true unless some element's ratio
	/// exceeds 1.3, so an empty section returns true, and a ratio of exactly 1.3 trips neither
	/// check.
	/// </summary>
	internal bool ExceedsRatio()
	{
		bool result = true;
		bool flag = !this.IsFirstPage;
		if (flag)
		{
			result = false;
		}
		else
		{
			foreach (ElementNode node in this)
			{
				bool flag2 = ElementMetrics.AspectRatio(node.Element()) > 1.3f;
				if (flag2)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}
}
