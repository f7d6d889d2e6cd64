using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

#pragma warning disable
/// <summary>
/// A class represents a composite of one or more elements placed on one row.
/// </summary>
internal class CompositeSpan : sprỉ
{
	/// <summary>
	/// The value of <see cref="currentY"/> before any item has been aligned.
	/// </summary>
	private static readonly float UnsetY = -1f;

	/// <summary>
	/// The vertical position shared by the aligned column items.
	/// </summary>
	private float currentY;

	/// <summary>
	/// Initializes a new instance of the <see cref="CompositeSpan"/> class.
	/// </summary>
	internal CompositeSpan()
	{
		currentY = UnsetY;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CompositeSpan" /> class.
	/// </summary>
	/// <param name="rows">The rows to initialize.</param>
	internal CompositeSpan(ArrayList rows)
	{
		currentY = UnsetY;
		RectangleSource.ᜀ(rows);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CompositeSpan" /> class.
	/// </summary>
	/// <param name="element">The element to copy.</param>
	internal CompositeSpan(Element element)
	{
		currentY = UnsetY;
		var composite = element as CompositeSpan;
		if (composite != null)
		{
			for (var i = 0; i < composite.ItemCount; i++)
			{
				TryAdd(composite[i]);
			}
		}
		else
		{
			TryAdd(element);
		}
	}

	/// <summary>
	/// Gets a wrapper for the span at the specific index.
	/// </summary>
	/// <param name="index">The index of the span.</param>
	/// <returns>The wrapped span.</returns>
	internal ElementWrapper GetSpan(int index)
	{
		return new ElementWrapper(0, index, RectangleSource);
	}

	/// <summary>
	/// Adds an element, aligning column items to the current row.
	/// </summary>
	/// <param name="element">The element to add.</param>
	/// <returns>The result of the base add.</returns>
	internal override bool TryAdd(Element element)
	{
		ColumnItem item = element as ColumnItem;
		if (item != null)
		{
			AlignToRow(item);
		}
		return base.TryAdd(element);
	}

	/// <summary>
	/// Moves the column item to the current row, or takes its row when none is set.
	/// </summary>
	/// <param name="item">The column item.</param>
	private void AlignToRow(ColumnItem item)
	{
		if (currentY == UnsetY)
		{
			currentY = item.Location.Y;
			return;
		}
		PointF location = item.Location;
		if (location.Y != currentY)
		{
			item.Location = new PointF(item.Location.X, currentY);
		}
	}

	/// <summary>
	/// Moves every item by the given offset.
	/// </summary>
	/// <param name="offset">The offset to add.</param>
	internal void OffsetSpans(PointF offset)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			PointF location = this[i].Location;
			this[i].Location = new PointF(location.X + offset.X, location.Y + offset.Y);
		}
	}

	/// <summary>
	/// Gets the width of the composite.
	/// </summary>
	internal override float TotalWidth
	{
		get
		{
			float width = ItemCount > 0 ? this[ItemCount - 1].TotalWidth : 0f;
			for (int i = 0; i < ItemCount - 1; i++)
			{
				width += (float)LayoutMath.lxf(this[i], this[i + 1]);
				width += this[i].TotalWidth;
			}
			if (ItemCount > 0)
			{
				return width / (2 * ItemCount - 1);
			}
			return 0f;
		}
	}

	/// <summary>
	/// Gets the item at the specific index.
	/// </summary>
	/// <param name="index">The index of the item.</param>
	/// <returns>The item.</returns>
	internal Element this[int index]
	{
		get
		{
			if (RowCountChecked != 1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 11));
			}
			if (index < 0 || index >= RectangleSource.ᜀ(0).Count)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 11));
			}
			return (Element)RectangleSource.ᜀ(0)[index];
		}
	}

	/// <summary>
	/// Gets the summed height of the spans.
	/// </summary>
	internal override float TotalHeight
	{
		get
		{
			float height = 0f;
			foreach (ElementWrapper span in this)
			{
				height += span.ᜇ().TotalHeight;
			}
			return height;
		}
	}

	/// <summary>
	/// Gets the row count, which must not exceed one.
	/// </summary>
	internal int RowCountChecked
	{
		get
		{
			if (dry() <= 1)
			{
				return dry();
			}
			throw new ArgumentException(PdfNamedAction.b("", 0));
		}
	}

	/// <summary>
	/// Gets or sets the location; reading returns the location of the first item.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			return this[0].Location;
		}
		set
		{
			base.Location = value;
		}
	}

	/// <summary>
	/// Gets the number of items in the single row, or zero otherwise.
	/// </summary>
	internal int ItemCount
	{
		get
		{
			if (RectangleSource.ᜋ() == 1)
			{
				return RectangleSource.ᜀ(0).Count;
			}
			return 0;
		}
	}
}
#pragma warning restore
