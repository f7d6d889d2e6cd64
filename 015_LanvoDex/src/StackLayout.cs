/*
 * Stacks layout elements down a rectangle by keeping a running cursor. Arrange places each element
 * at top plus cursor plus its range start, aligns it to Left, marks overflow against Height and
 * then moves the cursor on by the range length. Advance and Shift add gaps to the cursor, and
 * every explicit interface member forwards to the matching public property or method.
 */
using System.Collections;
using System.Drawing;

internal class StackLayout : IArrangeable
{
	public RectangleF Bounds
	{
		get
		{
			// Fields are doubles, so values are narrowed to float here and may lose precision.
			return new RectangleF((float)this.Left, (float)this.Top, (float)this.Width, (float)this.Height);
		}
		set
		{
			this.Left = (double)value.X;
			this.Top = (double)value.Y;
			this.Width = (double)value.Width;
			this.Height = (double)value.Height;
		}
	}

	public void Arrange(ILayoutElement element, ChartData data)
	{
		IRange range = data.GetRange(element.GetKey());
		if (!this.isReversed)
		{
			// Example: with top 10, cursor 40 and range start 5, the offset is 55.
			element.SetOffset(this.top + this.cursor + range.GetStart());
		}
		else
		{
			element.SetOffset(0.0);
		}
		element.SetLeft(this.Left);
		// The first element is never marked as overflowing, even if it is taller than Height.
		if (this.elements.Count == 0)
		{
			element.SetOverflow(false);
		}
		else
		{
			// Example: with height 100, cursor 80 and extent 30, 110 > 100 gives overflow true.
			element.SetOverflow(range.GetExtent() + this.cursor > this.height);
		}
		// The cursor grows by the range length, not by its extent.
		this.cursor += range.GetLength();
		this.elements.Add(element);
	}

	public void Advance(double amount)
	{
		// A gap requested before any element is placed is ignored, so the stack starts without
		// leading space.
		if (this.elements.Count == 0)
		{
			return;
		}
		this.cursor += amount;
	}

	void IArrangeable.Advance(double amount)
	{
		this.Advance(amount);
	}

	public void Shift(double amount)
	{
		// Unlike Advance, this moves the cursor even when no elements are placed.
		this.cursor += amount;
	}

	void IArrangeable.Shift(double amount)
	{
		this.Shift(amount);
	}

	public void Remove(ILayoutElement element)
	{
		// Removing an element leaves the cursor where it is.
		this.elements.Remove(element);
	}

	public double Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	void IArrangeable.SetHeight(double value)
	{
		this.Height = value;
	}

	public double Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	double IArrangeable.GetWidth()
	{
		return this.Width;
	}

	void IArrangeable.SetWidth(double value)
	{
		this.Width = value;
	}

	public double Left
	{
		get
		{
			return this.left;
		}
		set
		{
			this.left = value;
		}
	}

	double IArrangeable.GetLeft()
	{
		return this.Left;
	}

	void IArrangeable.SetLeft(double value)
	{
		this.Left = value;
	}

	public double Top
	{
		get
		{
			return this.top;
		}
		set
		{
			this.top = value;
		}
	}

	double IArrangeable.GetTop()
	{
		return this.Top;
	}

	void IArrangeable.SetTop(double value)
	{
		this.Top = value;
	}

	public double Cursor
	{
		get
		{
			return this.cursor;
		}
	}

	double IArrangeable.GetCursor()
	{
		return this.Cursor;
	}

	private readonly ArrayList elements = new ArrayList();

	private double cursor;

	private double height;

	private double top;

	/// <summary>
	/// When true, Arrange gives every element an offset of zero instead of stacking it.
	/// </summary>
	internal bool isReversed;

	private double width;

	private double left;
}
