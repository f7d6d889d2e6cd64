/*
 * Holds one line of layout items, stored as one or more segment lists that the indexer and
 * SegmentCount treat as a single flat sequence. Text elements added through Add take the Y of the
 * first text element added, so the line shares one baseline. The class also provides position
 * offsetting, averaged spacing, total width and the tallest measured text height.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLine2 : ElementCollection
{
	/// <summary>
	/// -1 marks that no text element has fixed the line's Y yet.
	/// </summary>
	private static readonly float UnsetY = -1f;

	private float lineY;

	internal TextLine2()
	{
		lineY = UnsetY;
	}

	internal TextLine2(ArrayList items)
	{
		lineY = UnsetY;
		// The list goes in as one segment directly, so its items bypass Add and are not vertically
		// aligned.
		Segments.Add(items);
	}

	internal TextLine2(ILayoutItem item)
	{
		lineY = UnsetY;
		// Another line's items are flattened through the indexer and re-added through Add, so
		// alignment applies to each of them.
		if (item is TextLine2 line)
		{
			for (int i = 0; i < line.SegmentCount; i++)
			{
				Add(line[i]);
			}
		}
		else
		{
			Add(item);
		}
	}

	internal ElementWrapper CreateRun(int index)
	{
		return new ElementWrapper(0, index, Segments);
	}

	internal override bool Add(ILayoutItem item)
	{
		if (item is TextElement2 text)
		{
			AlignVertically(text);
		}
		return base.Add(item);
	}

	/// <summary>
	/// The first text element fixes lineY; later ones keep their X but have their Y replaced. Other
	/// items are never moved.
	/// </summary>
	private void AlignVertically(TextElement2 text)
	{
		if (lineY == UnsetY)
		{
			lineY = text.Position.Y;
			return;
		}
		PointF position = text.Position;
		if (position.Y != lineY)
		{
			text.Position = new PointF(text.Position.X, lineY);
		}
	}

	internal void OffsetAll(PointF offset)
	{
		for (int i = 0; i < SegmentCount; i++)
		{
			PointF position = this[i].Position;
			this[i].Position = new PointF(position.X + offset.X, position.Y + offset.Y);
		}
	}

	internal override float LineSpacing
	{
		get
		{
			// The result averages n item spacings and n-1 gaps over 2n-1 terms. With spacings 10
			// and 12 and a gap of 4, the result is (12+4+10)/3 ≈ 8.67.
			float total = (SegmentCount > 0) ? this[SegmentCount - 1].LineSpacing : 0f;
			for (int i = 0; i < SegmentCount - 1; i++)
			{
				total += (float)GeometryUtil.Distance(this[i], this[i + 1]);
				total += this[i].LineSpacing;
			}
			if (SegmentCount > 0)
			{
				return total / (2 * SegmentCount - 1);
			}
			return 0f;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return base.GetBounds();
		}
	}

	/// <summary>
	/// The index is reduced by each segment's count until it fits. With segments of 3 and 2 items,
	/// index 4 becomes item 1 of the second segment. Any index out of range throws.
	/// </summary>
	internal ILayoutItem this[int index]
	{
		get
		{
			if (RunCount == 1)
			{
				if (index < 0 || index >= Segments.Get(0).Count)
				{
					throw new InvalidOperationException("CUL");
				}
				return (ILayoutItem)Segments.Get(0)[index];
			}
			if (RunCount <= 1)
			{
				throw new InvalidOperationException("CUL");
			}
			for (int i = 0; i < Segments.GetCount(); i++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException("CUL");
				}
				if (index < Segments.Get(i).Count)
				{
					return (ILayoutItem)Segments.Get(i)[index];
				}
				index -= Segments.Get(i).Count;
			}
			throw new InvalidOperationException("CUL");
		}
	}

	internal override float TotalWidth
	{
		get
		{
			float result = 0f;
			foreach (ElementWrapper item in this)
			{
				result += item.GetElement().TotalWidth;
			}
			return result;
		}
	}

	internal int RunCount
	{
		get
		{
			if (CountRuns() > 1)
			{
				return CountRuns();
			}
			return CountRuns();
		}
	}

	internal override PointF Position
	{
		get
		{
			// Reading the position of an empty line throws, because index 0 is not found.
			return this[0].Position;
		}
		set
		{
			base.SetPosition(value);
		}
	}

	internal int SegmentCount
	{
		get
		{
			if (Segments.GetCount() == 1)
			{
				return Segments.Get(0).Count;
			}
			int result = 0;
			for (int i = 0; i < Segments.GetCount(); i++)
			{
				result += Segments.Get(i).Count;
			}
			return result;
		}
	}

	/// <summary>
	/// Returns the tallest text found among direct text elements and texts one level inside a
	/// TextGroup, checking both the group's items and its Children. The result is 0 if there is no
	/// text.
	/// </summary>
	internal float MeasureHeight
	{
		get
		{
			float height = 0f;
			foreach (ElementWrapper item in this)
			{
				TextElement2 text = item.GetElement() as TextElement2;
				if (text != null)
				{
					height = Math.Max(height, text.GetFont().MeasureString(text.Text).Height);
					continue;
				}
				TextGroup group = item.GetElement() as TextGroup;
				if (group == null)
				{
					continue;
				}
				foreach (ElementWrapper element in group)
				{
					height = MaxTextHeight(height, element);
				}
				foreach (ElementWrapper element in group.Children)
				{
					height = MaxTextHeight(height, element);
				}
			}
			return height;
		}
	}

	private static float MaxTextHeight(float height, ElementWrapper wrapper)
	{
		TextElement2 text = wrapper.GetElement() as TextElement2;
		if (text != null)
		{
			SizeF size = text.GetFont().MeasureString(text.Text);
			height = Math.Max(height, size.Height);
		}
		return height;
	}
}
