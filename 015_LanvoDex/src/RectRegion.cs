 /*
  * Wraps a float rectangle for containment and overlap tests. Two rectangles count as overlapping
  * only when their intersection is more than one unit wide and more than one unit high.
  */
 using System.Drawing;

internal partial class RectRegion : PathElement2
{
	private RectangleF rectangle;
	private int regionIndex;

	// Constructors

	internal RectRegion(float x, float y, float width, float height)
	{
		regionIndex = -1;
		rectangle.X = x;
		rectangle.Y = y;
		rectangle.Width = width;
		rectangle.Height = height;
	}

	internal RectRegion(RectangleF rect)
	{
		regionIndex = -1;
		rectangle = rect;
	}

	// Public Methods

	public bool Contains(RectRegion other)
	{
		RectRegion r = other;

		// True when this rectangle lies wholly inside other, with edges allowed to coincide.
		return this.rectangle.X >= r.rectangle.X && this.rectangle.Right <= r.rectangle.Right &&
		this.rectangle.Y >= r.rectangle.Y && this.rectangle.Bottom <= r.rectangle.Bottom;
	}

	public int CountGridCells(RectRegion other)
	{
		RectRegion r = other;
		RectangleF current = new RectangleF();
		int result = 0;

		// Counts the cells of a grid sized like other and anchored at other's origin that overlap
		// this rectangle. The two extra rows and columns cover a grid that is offset from this
		// rectangle.
		for (int i = 0; i < rectangle.Width / r.rectangle.Width + 2; i++)
		{
			for (int j = 0; j < rectangle.Height / r.rectangle.Height + 2; j++)
			{
				current.X = r.rectangle.X + r.rectangle.Width * i;
				current.Y = r.rectangle.Y + r.rectangle.Height * j;
				current.Width = r.rectangle.Width;
				current.Height = r.rectangle.Height;
				if (InternalIsIntersect(current, this.rectangle))
				{
					result++;
				}
				if (current.Left > this.rectangle.Right && current.Top > this.rectangle.Bottom)
				{
					return result;
				}
			}
		}

		return result;
	}

	public bool IsOverlapping(RectRegion other)
	{
		// get the intersection part of the two rectangles.
		RectangleF rect = new RectangleF(other.rectangle.Location, other.rectangle.Size);
		rect.Intersect(this.rectangle);
		SizeF size = rect.Size;

		// Example: (0,0,10,10) and (9,0,10,10) share a strip only 1 unit wide, so they do not
		// overlap.
		if (size.Width <= 1 || size.Height <= 1) return false;
		return true;
	}

	public override void Accept(Dispatcher visitor)
	{
		return;
	}

	// Private Methods

	private static bool InternalIsIntersect(RectangleF rect1, RectangleF rect2)
	{
		RectangleF intersect = new RectangleF(rect1.Location, rect1.Size);
		intersect.Intersect(rect2);
		SizeF size = intersect.Size;

		if (size.Width <= 1 || size.Height <= 1) return false;
		return true;
	}
}
