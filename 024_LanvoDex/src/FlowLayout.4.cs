/*
 * Builds a tree of FramedShape objects from this layout's children, each FramedShape built around
 * a sprỷ frame. BuildPages first merges aligned neighbours into their containers. It then walks
 * the children sorted left to right when wrapping, or top to bottom otherwise, and inserts a gap
 * frame wherever two consecutive children leave space between them. Children that are not shapes
 * go through PlaceElement, which records the shape it makes in lastShape so that a later
 * overlapping text column can be merged into it instead. Two predicates test each child's
 * FloatComparer.ᜁ value against 1.3.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowLayout : sprᬺ
{
	private bool wrapping;

	private spr᜴ items;

	private FramedShape lastShape;

	internal FlowLayout(bool wrapping)
	{
		this.wrapping = wrapping;
	}

	internal FramedShape BuildPages()
	{
		this.ᜢ();
		// The root frame gets the inverse of IsWrapping, while gap, child and wrapper frames below
		// pass IsWrapping itself.
		sprỷ frame = CreateFrame(this.ᜆ(), !this.IsWrapping);
		FramedShape result = new FramedShape(frame);
		this.AdjustNeighbours();
		RectangleF previous = RectangleF.Empty;
		// The sort axis matches the axis the gap test below measures along.
		ElementLine elements = this.IsWrapping
			? base.ᜀ(PageElementSortDimensionEnum.Left, false)
			: base.ᜀ(PageElementSortDimensionEnum.Top, false);
		foreach (sprូ entry in elements)
		{
			// The first entry has no predecessor, so no gap frame comes before it.
			if (previous != RectangleF.Empty)
			{
				// For example, a previous right edge of 100 and a next left edge of 130 give a gap
				// of 30, which becomes a frame 30 wide spanning the height of this.ᜆ(); touching
				// or overlapping entries give a gap of 0 or less and add nothing.
				float gap = this.IsWrapping
					? entry.ᜇ().ᜆ().Left - previous.Right
					: entry.ᜇ().ᜆ().Top - previous.Bottom;
				if (gap > 0f)
				{
					RectangleF gapBounds = this.IsWrapping
						? new RectangleF(previous.Right, this.ᜆ().Top, gap, this.ᜆ().Height)
						: new RectangleF(this.ᜆ().Left, previous.Bottom, this.ᜆ().Width, gap);
					sprỷ gapFrame = CreateFrame(gapBounds, this.IsWrapping);
					gapFrame.ᜁ(true);
					gapFrame.ᜀ(false);
					FramedShape gapShape = new FramedShape(gapFrame);
					frame.ᜀ(gapFrame);
					result.ᜀ(gapShape);
				}
			}
			previous = entry.ᜇ().ᜆ();
			// Non-shape entries are placed by PlaceElement; a shape whose owner's ᜁ() equals the
			// root frame's is wrapped in a new frame, and any other shape is attached directly
			// along with its owner.
			FramedShape shape = entry.ᜇ() as FramedShape;
			if (shape == null)
			{
				this.PlaceElement(entry, result, frame);
			}
			else if (frame.ᜁ() == shape.Owner.ᜁ())
			{
				result.ᜀ(this.WrapShape(shape, frame));
			}
			else
			{
				result.ᜀ(shape);
				frame.ᜀ(shape.Owner);
			}
		}
		result.ᜅ(this.ᜦ());
		return result;
	}

	private FramedShape WrapShape(FramedShape shape, sprỷ owner)
	{
		sprỷ frame = CreateFrame(shape.Bounds, this.IsWrapping);
		frame.ᜀ(false);
		FramedShape wrapper = new FramedShape(frame);
		owner.ᜀ(frame);
		wrapper.ᜀ(shape);
		frame.ᜀ(shape.Owner);
		return wrapper;
	}

	/// <summary>
	/// For each non-shape entry that is a sprᬺ, moves its aligned neighbours into it and calls ᜆ()
	/// on each moved neighbour; the loop skips the entry when neighbours.ᜇ() is true.
	/// </summary>
	private void AdjustNeighbours()
	{
		foreach (sprូ entry in this)
		{
			if (entry.ᜇ() is FramedShape)
			{
				continue;
			}
			ElementLine neighbours = this.IsWrapping
				? this.ᜅ(entry, 0.5f, 0f)
				: this.ᜆ(entry, 0f, 0.5f);
			neighbours.ᜁ(SelectAligned(entry, this.IsWrapping, neighbours));
			if (neighbours.ᜇ())
			{
				continue;
			}
			sprᬺ container = entry.ᜇ() as sprᬺ;
			if (container == null)
			{
				continue;
			}
			foreach (sprូ neighbour in neighbours)
			{
				container.ᜀ(neighbour.ᜇ());
				neighbour.ᜆ();
			}
		}
	}

	private static ElementLine SelectAligned(sprូ target, bool wrapping, ElementLine candidates)
	{
		ElementLine selected = new ElementLine();
		foreach (sprូ candidate in candidates)
		{
			// Wrapping mode keeps candidates passing FloatComparer.ᜋ, otherwise those passing ᜊ;
			// the rest are dropped.
			bool matches = wrapping
				? FloatComparer.ᜋ(candidate.ᜇ(), target.ᜇ())
				: FloatComparer.ᜊ(candidate.ᜇ(), target.ᜇ());
			if (matches)
			{
				selected.ᜄ(candidate);
			}
		}
		return selected;
	}

	/// <summary>
	/// Stretches bounds across the cross axis: wrapping keeps X and width but takes Y and height
	/// from this.ᜆ(), otherwise it keeps Y and height and takes X and width.
	/// </summary>
	private RectangleF ExpandToFrame(RectangleF bounds)
	{
		if (this.IsWrapping)
		{
			bounds.Height = this.ᜆ().Height;
			bounds.Location = new PointF(bounds.Location.X, this.ᜆ().Location.Y);
		}
		else
		{
			bounds.Width = this.ᜆ().Width;
			bounds.Location = new PointF(this.ᜆ().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void AddColumnElements(TextColumn column, sprᬺ target)
	{
		spr᜴ columnItems = new spr᜴();
		foreach (TextColumn found in ElementFinder.ᜀ(column, false))
		{
			((sprᬺ)columnItems).ᜀ(found);
		}
		sprṙ sorter = new sprṙ(columnItems);
		columnItems.ᜀ(sorter.ᜇ());
		ListHelper.ᜂ(columnItems);
		foreach (sprូ entry in columnItems)
		{
			target.ᜀ(entry.ᜇ());
		}
	}

	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Moves second onto first's vertical span so only X extents count; first at X 0–100 and
		// second at X 80–200 give 20, and disjoint ranges give 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceElement(sprូ entry, FramedShape target, sprỷ frame)
	{
		// A text column overlapping the last placed shape by more than 1 unit horizontally has its
		// children appended to that shape, and no new frame is made.
		if (this.lastShape != null && entry.ᜇ() is TextColumn)
		{
			float overlap = HorizontalOverlap(this.lastShape.Bounds, entry.ᜇ().ᜆ());
			if (overlap > 1f)
			{
				foreach (sprូ child in entry.ᜇ())
				{
					this.lastShape.ᜀ(child.ᜇ());
				}
				return;
			}
		}
		RectangleF bounds = this.ExpandToFrame(entry.ᜇ().ᜆ());
		sprỷ childFrame = CreateFrame(bounds, this.IsWrapping);
		childFrame.ᜀ(false);
		FramedShape shape = new FramedShape(childFrame);
		frame.ᜀ(childFrame);
		if (entry.ᜇ() is TextColumn)
		{
			this.AddColumnElements((TextColumn)entry.ᜇ(), shape);
		}
		else if (entry.ᜇ() is FlowLayout)
		{
			// A nested FlowLayout is rebuilt as a new wrapping layout, with its text columns
			// expanded through AddColumnElements.
			FlowLayout layout = new FlowLayout(true);
			layout.ᜅ(entry.ᜇ().ᜦ());
			foreach (sprូ child in entry.ᜇ())
			{
				TextColumn column = child.ᜇ() as TextColumn;
				if (column != null)
				{
					this.AddColumnElements(column, layout);
				}
				else
				{
					layout.ᜀ(child.ᜇ());
				}
				shape.ᜀ(layout);
			}
		}
		else
		{
			shape.ᜀ(entry.ᜇ());
		}
		target.ᜀ(shape);
		// Kept so the next overlapping text column can merge into this shape.
		this.lastShape = shape;
	}

	private static sprỷ CreateFrame(RectangleF bounds, bool wrapping)
	{
		// The four sides from sprṤ.ᜋ() are passed in the order index 3, 0, 1, 2.
		sprἎ[] sides = new sprṤ(bounds).ᜋ();
		return new sprỷ(sides[3], sides[0], sides[1], sides[2], wrapping);
	}

	internal bool IsWrapping
	{
		get
		{
			return this.wrapping;
		}
	}

	internal override void Draw(sprᰭ graphics)
	{
		base.Draw(graphics);
		Renderer.ᜀ(graphics, this.ᜆ(), Renderer.ᜄ);
	}

	/// <summary>
	/// Only a wrapping layout can return true, once any child's value is below 1.3.
	/// </summary>
	internal bool AnyWithinLimit()
	{
		bool flag = false;
		if (this.IsWrapping)
		{
			foreach (sprូ entry in this)
			{
				if (FloatComparer.ᜁ(entry.ᜇ()) < 1.3f)
				{
					flag = true;
					break;
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// A non-wrapping layout returns false; a wrapping one returns true unless some value exceeds
	/// 1.3, so an empty layout or a value of exactly 1.3 still passes.
	/// </summary>
	internal bool AllWithinLimit()
	{
		if (!this.IsWrapping)
		{
			return false;
		}
		bool result = true;
		foreach (sprូ entry in this)
		{
			if (FloatComparer.ᜁ(entry.ᜇ()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal spr᜴ Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}
}
