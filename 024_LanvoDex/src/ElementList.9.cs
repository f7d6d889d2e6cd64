/*
 * Holds elements spread over one or more segments and exposes them as one flat, indexed list.
 * Shapes added through TryAddElement are moved to the Y of the first shape added, which keeps the
 * list's shapes on one line. Height, TotalHeight and MeasureHeight derive sizes from the elements
 * or rows, and Offset shifts every element together.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementList : sprᷝ
{
	/// <summary>
	/// Marks that no shape has set the shared Y yet; a first shape at exactly Y = -1 leaves the
	/// marker in place, so the next shape sets the shared Y instead.
	/// </summary>
	private static readonly float NoAlignedY = -1f;

	private float alignedY;

	internal ElementList()
	{
		alignedY = NoAlignedY;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ElementList"/> class with children contained in the array list.
	/// </summary>
	/// <param name="children">The children contained in this <see cref="ElementList"/>.</param>
	internal ElementList(ArrayList children)
	{
		alignedY = NoAlignedY;
		hfi.ᜀ(children);
	}

	internal ElementList(Element toClone)
	{
		alignedY = NoAlignedY;

		ElementList hss = toClone as ElementList;
		if (hss != null)
		{
			// copy all the elements
			for (int i = 0; i < hss.ElementCount; i++)
			{
				// Copying through TryAddElement, rather than sharing the source's storage,
				// realigns each copied shape to this list's shared Y.
				this.TryAddElement(hss[i]);
			}
			return;
		}

		this.TryAddElement(toClone);
	}

	internal sprᬷ CreateItem(int y)
	{
		return new sprᬷ(0, y, hfi);
	}

	internal override bool TryAddElement(Element other)
	{
		ShapeElement cp = other as ShapeElement;
		if (cp != null)
		{
			this.AlignVertically(cp);
		}
		return base.TryAddElement(other);
	}

	private void AlignVertically(ShapeElement cp)
	{
		// The first shape fixes alignedY, and each later shape keeps its X but takes that Y. For
		// example, origins (5,12) and then (9,20) end up as (5,12) and (9,12).
		if (alignedY != NoAlignedY)
		{
			PointF lineFeed = cp.Origin;
			if (lineFeed.Y != alignedY)
			{
				cp.Origin = new PointF(lineFeed.X, alignedY);
			}
		}
		else
		{
			PointF point = cp.Origin;
			alignedY = point.Y;
		}
	}

	internal void Offset(PointF offset)
	{
		for (int i = 0; i < this.ElementCount; i++)
		{
			// offset every element by its top-left corner
			PointF p = this[i].Origin;
			this[i].Origin = new PointF(p.X + offset.X, p.Y + offset.Y);
		}
	}

	internal override float Height
	{
		get
		{
			// Sums n heights and n-1 gaps, then divides by 2n-1. Heights 10 and 10 with a gap of 4
			// give 24 / 3 = 8, and an empty list gives 0.
			float length = ElementCount > 0 ? this[ElementCount - 1].Height : 0.0f;
			for (int i = 0; i < ElementCount - 1; i++)
			{
				length += (float)LayoutGeometry.GetHorizontalGap(this[i], this[i + 1]);
				length += this[i].Height;
			}

			if (ElementCount > 0)
				return length / (2 * ElementCount - 1);
			return 0.0f;
		}
	}

	internal new RectangleF Bounds
	{
		get
		{
			return base.Bounds;
		}
	}

	internal Element this[int index]
	{
		get
		{
			if (SegmentCount == 1)
			{
				if (index >= 0 && index < hfi.ᜀ(0).Count)
					return (Element)hfi.ᜀ(0)[index];
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
			}

			if (SegmentCount <= 1)
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));

			// Walks the segments, subtracting each one's count until the index falls inside a
			// segment. With counts 3 and 2, index 4 gives item 1 of the second segment.
			for (int i = 0; i < hfi.ᜋ(); i++)
			{
				if (index < 0)
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));

				if (index < hfi.ᜀ(i).Count)
					return (Element)hfi.ᜀ(i)[index];

				index -= hfi.ᜀ(i).Count;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
	}

	internal override float TotalHeight
	{
		get
		{
			float height = 0.0f;
			foreach (sprᬷ row in this)
			{
				height += row.ᜇ().TotalHeight;
			}
			return height;
		}
	}

	internal int SegmentCount
	{
		get
		{
			if (hfq() <= 1)
			{
				return hfq();
			}
			else
				return hfq();
		}
	}

	internal override PointF Origin
	{
		get
		{
			// Reads the first element, so an empty list throws here, while the setter only updates
			// the base value.
			return this[0].Origin;
		}
		set
		{
			base.Origin = value;
		}
	}

	internal int ElementCount
	{
		get
		{
			if (hfi.ᜋ() == 1)
				return hfi.ᜀ(0).Count;

			int count = 0;
			for (int i = 0; i < hfi.ᜋ(); i++)
			{
				count += hfi.ᜀ(i).Count;
			}
			return count;
		}
	}

	internal float MeasureHeight
	{
		get
		{
			float height = 0.0f;
			foreach (sprᬷ row in this)
			{
				// Keeps the largest shape height. For TextBlock rows it checks both the block's
				// own items and its Runs, and it ignores rows of other kinds.
				ShapeElement cp = row.ᜇ() as ShapeElement;
				if (cp != null)
				{
					height = Math.Max(height, cp.ᜁ().ᜃ(cp.ᜍ()).Height);
					continue;
				}

				TextBlock table = row.ᜇ() as TextBlock;
				if (table != null)
				{
					foreach (sprᬷ nn in table)
					{
						height = MaxShapeHeight(height, nn);
					}
					foreach (sprᬷ nn in table.Runs)
					{
						height = MaxShapeHeight(height, nn);
					}
				}
			}
			return height;
		}
	}

	private static float MaxShapeHeight(float height, sprᬷ item)
	{
		ShapeElement cp = item.ᜇ() as ShapeElement;
		if (cp != null)
		{
			height = Math.Max(height, cp.ᜁ().ᜃ(cp.ᜍ()).Height);
		}
		return height;
	}
}
