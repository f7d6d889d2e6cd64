/*
 * Holds layout state for one cell: position and status flags, left and right padding, height,
 * vertical alignment and a width that is fixed at construction. Most members are plain get/set
 * pairs with no checks. Only Width has logic, and it has no setter.
 */
using Spire.Layouting;
using WelriTec.Documents;

internal class CellLayoutInfo : sprᨩ
{
	private VerticalAlignment verticalAlignment;
	/// <summary>
	/// Only the fixed-width constructor sets this, so it stays 0 when the cell is built from a
	/// direction.
	/// </summary>
	private double width;
	private double height;
	private bool isHidden;
	private bool isRepeated;
	private bool isSplit;
	private bool isFixedWidth;
	private bool isLast;
	private bool isFirst;
	private float leftPadding;
	private float rightPadding;
	private bool isProcessed;
	private bool isFinished;

	public bool IsFirst
	{
		get
		{
			return isFirst;
		}
		set
		{
			isFirst = value;
		}
	}

	public bool IsLast
	{
		get
		{
			return isLast;
		}
		set
		{
			isLast = value;
		}
	}

	public bool IsFixedWidth
	{
		get
		{
			return isFixedWidth;
		}
		set
		{
			isFixedWidth = value;
		}
	}

	public bool IsSplit
	{
		get
		{
			return isSplit;
		}
		set
		{
			isSplit = value;
		}
	}

	public bool IsRepeated
	{
		get
		{
			return isRepeated;
		}
		set
		{
			isRepeated = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	public float LeftPadding
	{
		get
		{
			return leftPadding;
		}
		set
		{
			leftPadding = value;
		}
	}

	public float RightPadding
	{
		get
		{
			return rightPadding;
		}
		set
		{
			rightPadding = value;
		}
	}

	public double Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	public double Width
	{
		get
		{
			// A negative stored width is flipped in place on the first read, so -72.5 becomes 72.5
			// and later reads skip this branch.
			if (width < 0d)
			{
				width = -width;
			}
			return width;
		}
	}

	public VerticalAlignment VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
		set
		{
			verticalAlignment = value;
		}
	}

	public bool IsProcessed
	{
		get
		{
			return isProcessed;
		}
		set
		{
			isProcessed = value;
		}
	}

	public bool IsFinished
	{
		get
		{
			return isFinished;
		}
		set
		{
			isFinished = value;
		}
	}

	public CellLayoutInfo(ChildrenLayoutDirection direction) : base(direction)
	{
	}

	/// <summary>
	/// No direction is passed here, so the base type's parameterless constructor runs. The float
	/// cellWidth is widened to double.
	/// </summary>
	public CellLayoutInfo(bool fixedWidth, float cellWidth)
	{
		isFixedWidth = fixedWidth;
		width = (double)cellWidth;
	}
}
