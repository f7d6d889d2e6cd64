/*
 * Turns this container's children into a tree of ContentBlocks, laid out side by side along x when
 * ShouldBreak is set and stacked along y otherwise. BuildPageLayout first calls ArrangeChildren,
 * which moves overlapping neighbours into the container children that hold them. It then walks the
 * children in order along the main axis and adds a gap block for each stretch of empty space.
 * Existing ContentBlocks are wrapped or adopted, and PlaceItem places every other child. The last
 * block that PlaceItem builds is kept, so a later column group that overlaps it horizontally joins
 * it instead of getting its own block.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageLayoutBuilder : sprᬹ
{
	internal PageLayoutBuilder(bool shouldBreak)
	{
		this.shouldBreak = shouldBreak;
	}

	internal override void ApplyStyle(sprᰬ target)
	{
		base.ApplyStyle(target);
		Painter.ᜀ(target, this.ᜆ(), Painter.ᜄ);
	}

	/// <summary>
	/// Returns true only when ShouldBreak is set and no child's FloatComparer.ᜁ value exceeds 1.3.
	/// The loop stops at the first child above 1.3. With ShouldBreak set and no children, the
	/// result is true.
	/// </summary>
	internal bool IsOversized()
	{
		if (!this.ShouldBreak)
		{
			return false;
		}
		bool result = true;
		foreach (sprូ current in this)
		{
			if (FloatComparer.ᜁ(current.ᜇ()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true when ShouldBreak is set and at least one child's value is below 1.3. A value of
	/// exactly 1.3 counts in neither this method nor IsOversized, and the two can both be true at
	/// once.
	/// </summary>
	internal bool IsCompact()
	{
		if (!this.ShouldBreak)
		{
			return false;
		}
		bool result = false;
		foreach (sprូ current in this)
		{
			if (FloatComparer.ᜁ(current.ᜇ()) < 1.3f)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal spr᜴ Children
	{
		get
		{
			return this.children;
		}
		set
		{
			this.children = value;
		}
	}

	internal ContentBlock BuildPageLayout()
	{
		this.ᜢ();
		// The root layout gets the inverse of ShouldBreak, while gap, wrapper and item layouts are
		// built with ShouldBreak itself.
		sprỶ layout = CreateLayout(this.ᜆ(), !this.ShouldBreak);
		ContentBlock block = new ContentBlock(layout);
		// Merging runs before the sorted sequence is taken, so the walk below sees the children as
		// they are after merging.
		this.ArrangeChildren();
		RectangleF previous = RectangleF.Empty;
		ElementSequence sequence;
		if (this.ShouldBreak)
		{
			sequence = base.ᜀ(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			sequence = base.ᜀ(PageElementSortDimensionEnum.Top, false);
		}
		foreach (sprូ current in sequence)
		{
			// Because previous starts empty, the first child never gets a leading gap.
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (this.ShouldBreak)
				{
					gap = current.ᜇ().ᜆ().Left - previous.Right;
				}
				else
				{
					gap = current.ᜇ().ᜆ().Top - previous.Bottom;
				}
				// For example, with side-by-side flow, previous.Right = 100 and current Left = 130
				// give gap = 30. A gap block then spans x 100–130 over the container's full
				// height. Touching or overlapping children give a gap of zero or less and get no
				// block.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (this.ShouldBreak)
					{
						gapBounds = new RectangleF(previous.Right, this.ᜆ().Top, gap, this.ᜆ().Height);
					}
					else
					{
						gapBounds = new RectangleF(this.ᜆ().Left, previous.Bottom, this.ᜆ().Width, gap);
					}
					sprỶ gapLayout = CreateLayout(gapBounds, this.ShouldBreak);
					gapLayout.ᜁ(true);
					gapLayout.ᜀ(false);
					ContentBlock gapBlock = new ContentBlock(gapLayout);
					layout.ᜀ(gapLayout);
					block.ᜀ((sprὨ)gapBlock);
				}
			}
			// Every child updates previous, whatever branch places it, so the next gap is measured
			// from that child's far edge.
			previous = current.ᜇ().ᜆ();
			if (current.ᜇ() is ContentBlock)
			{
				ContentBlock inner = current.ᜇ() as ContentBlock;
				// When the inner block's layout matches the root layout on ᜁ, the inner block is
				// nested in a new wrapper. Otherwise it is adopted directly, and its layout is
				// attached under the root.
				if (layout.ᜁ() == inner.ᜀ().ᜁ())
				{
					block.ᜀ((sprὨ)this.WrapBlock(inner, layout));
				}
				else
				{
					block.ᜀ((sprὨ)inner);
					layout.ᜀ(inner.ᜀ());
				}
			}
			else
			{
				this.PlaceItem(current, block, layout);
			}
		}
		block.ᜅ(this.ᜦ());
		return block;
	}

	/// <summary>
	/// Builds a layout over the inner block's bounds, registers it under parentLayout, and nests
	/// the inner block and its layout inside it.
	/// </summary>
	private ContentBlock WrapBlock(ContentBlock inner, sprỶ parentLayout)
	{
		sprỶ layout = CreateLayout(inner.ᜆ(), this.ShouldBreak);
		layout.ᜀ(false);
		ContentBlock wrapper = new ContentBlock(layout);
		parentLayout.ᜀ(layout);
		wrapper.ᜀ((sprὨ)inner);
		layout.ᜀ(inner.ᜀ());
		return wrapper;
	}

	private void ArrangeChildren()
	{
		foreach (sprូ current in this)
		{
			if (current.ᜇ() is ContentBlock)
			{
				continue;
			}
			ElementSequence overlapping;
			if (this.ShouldBreak)
			{
				overlapping = this.ᜅ(current, 0.5f, 0f);
			}
			else
			{
				overlapping = this.ᜆ(current, 0f, 0.5f);
			}
			// Only candidates that pass the axis test in FilterOverlapping are kept for the merge.
			overlapping.ᜁ(FilterOverlapping(current, this.ShouldBreak, overlapping));
			if (overlapping.ᜇ())
			{
				continue;
			}
			// Only children that are themselves containers take in the kept candidates; other
			// children are left as they are.
			sprᬹ container = current.ᜇ() as sprᬹ;
			if (container == null)
			{
				continue;
			}
			foreach (sprូ other in overlapping)
			{
				container.ᜀ(other.ᜇ());
				other.ᜆ();
			}
		}
	}

	/// <summary>
	/// Keeps, in their original order, the candidates that pass FloatComparer's test against item.
	/// ᜋ is used when vertical is true and ᜊ otherwise.
	/// </summary>
	private static ElementSequence FilterOverlapping(sprូ item, bool vertical, ElementSequence candidates)
	{
		ElementSequence result = new ElementSequence();
		foreach (sprូ candidate in candidates)
		{
			bool overlaps;
			if (vertical)
			{
				overlaps = FloatComparer.ᜋ(candidate.ᜇ(), item.ᜇ());
			}
			else
			{
				overlaps = FloatComparer.ᜊ(candidate.ᜇ(), item.ᜇ());
			}
			if (overlaps)
			{
				result.ᜄ(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// RectangleF is a struct, so this edits a copy. Example: with container (0,0,500,800) and
	/// bounds (40,100,60,20), side-by-side flow gives (40,0,60,800) and stacked flow gives
	/// (0,100,500,20).
	/// </summary>
	private RectangleF StretchToBounds(RectangleF bounds)
	{
		bool isVertical = this.ShouldBreak;
		if (isVertical)
		{
			bounds.Height = this.ᜆ().Height;
			PointF location = bounds.Location;
			float x = location.X;
			PointF location2 = this.ᜆ().Location;
			bounds.Location = new PointF(x, location2.Y);
		}
		else
		{
			bounds.Width = this.ᜆ().Width;
			float x2 = this.ᜆ().Location.X;
			PointF location3 = bounds.Location;
			bounds.Location = new PointF(x2, location3.Y);
		}
		return bounds;
	}

	/// <summary>
	/// Extracts the column elements, reorders the list with sprṘ's result, passes it through
	/// LayoutRegistry, and only then adds each element to target.
	/// </summary>
	private void AddColumnItems(LayoutColumns columns, sprᬹ target)
	{
		ArrayList arrayList = ElementExtractor.ᜀ(columns, false);
		spr᜴ list = new spr᜴();
		foreach (object obj in arrayList)
		{
			LayoutColumns column = (LayoutColumns)obj;
			((sprᬹ)list).ᜀ((sprὨ)column);
		}
		sprṘ sorter = new sprṘ(list);
		list.ᜀ(sorter.ᜇ());
		LayoutRegistry.ᜂ(list);
		foreach (sprូ item in list)
		{
			target.ᜀ(item.ᜇ());
		}
	}

	/// <summary>
	/// Moves second into first's vertical band so that only x-extents count. First at x 0–100 and
	/// second at x 80–200 give 20, and disjoint spans give 0.
	/// </summary>
	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceItem(sprូ item, ContentBlock parent, sprỶ parentLayout)
	{
		// A column group that overlaps the previously placed block by more than 1 unit has its
		// children appended to that block, and no new block is made.
		if (this.ᜂ != null && item.ᜇ() is LayoutColumns)
		{
			float overlap = HorizontalOverlap(this.ᜂ.ᜆ(), item.ᜇ().ᜆ());
			if (overlap > 1f)
			{
				foreach (sprូ child in item.ᜇ())
				{
					this.ᜂ.ᜀ(child.ᜇ());
				}
				return;
			}
		}
		RectangleF bounds = this.StretchToBounds(item.ᜇ().ᜆ());
		sprỶ layout = CreateLayout(bounds, this.ShouldBreak);
		layout.ᜀ(false);
		ContentBlock block = new ContentBlock(layout);
		parentLayout.ᜀ(layout);
		if (item.ᜇ() is LayoutColumns)
		{
			LayoutColumns columns = item.ᜇ() as LayoutColumns;
			this.AddColumnItems(columns, (sprᬹ)block);
		}
		else if (item.ᜇ() is PageLayoutBuilder)
		{
			// A nested builder is rebuilt as a fresh one that always flows side by side.
			PageLayoutBuilder builder = new PageLayoutBuilder(true);
			builder.ᜅ(item.ᜇ().ᜦ());
			foreach (sprូ child in item.ᜇ())
			{
				LayoutColumns columns = child.ᜇ() as LayoutColumns;
				if (columns != null)
				{
					this.AddColumnItems(columns, (sprᬹ)builder);
				}
				else
				{
					((sprᬹ)builder).ᜀ(child.ᜇ());
				}
				block.ᜀ((sprὨ)builder);
			}
		}
		else
		{
			block.ᜀ(item.ᜇ());
		}
		parent.ᜀ((sprὨ)block);
		// Remembered so that the check above can merge the next column group into this block.
		this.ᜂ = block;
	}

	/// <summary>
	/// Splits bounds into four side elements and passes them to the layout in index order 3, 0, 1,
	/// 2, followed by the orientation flag.
	/// </summary>
	private static sprỶ CreateLayout(RectangleF bounds, bool vertical)
	{
		sprἍ[] sides = new sprṣ(bounds).ᜋ();
		return new sprỶ(sides[3], sides[0], sides[1], sides[2], vertical);
	}

	internal bool ShouldBreak
	{
		get
		{
			return this.shouldBreak;
		}
	}

	internal spr᜴ children;

	internal bool shouldBreak;
}
