/// <summary>
/// Holds an integer rectangle as its four edges, with Width and Height derived as Right minus Left
/// and Bottom minus Top, so a box from (10,20) to (40,60) is 30 wide and 40 high. Static helpers
/// convert to and from System.Drawing Rectangle and RectangleF through the left-top-right-bottom
/// edges, and ToSize repeats the width and height arithmetic. ToString fills a format string from
/// PdfNamedAction.b with Location and Size.
/// </summary>
internal struct BoundingBox3
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public int Height
	{
		get
		{
			return Bottom - Top;
		}
	}

	public int Width
	{
		get
		{
			return Right - Left;
		}
	}

	public System.Drawing.Point Location
	{
		get
		{
			return new System.Drawing.Point(Left, Top);
		}
	}

	public System.Drawing.Size Size => new System.Drawing.Size(Width, Height);

	public BoundingBox3(int left, int top, int right, int bottom)
	{
		this.Left = left;
		this.Top = top;
		this.Right = right;
		this.Bottom = bottom;
	}

	public static System.Drawing.RectangleF ToRectangleF(BoundingBox3 box)
	{
		return System.Drawing.RectangleF.FromLTRB(box.Left, box.Top, box.Right, box.Bottom);
	}

	public static System.Drawing.Rectangle ToRectangle(BoundingBox3 box)
	{
		return System.Drawing.Rectangle.FromLTRB(box.Left, box.Top, box.Right, box.Bottom);
	}

	public static BoundingBox3 FromRectangle(System.Drawing.Rectangle rectangle)
	{
		return new BoundingBox3
		{
			Left = rectangle.Left,
			Right = rectangle.Right,
			Top = rectangle.Top,
			Bottom = rectangle.Bottom
		};
	}

	public static System.Drawing.Size ToSize(BoundingBox3 box)
	{
		return new System.Drawing.Size(box.Right - box.Left, box.Bottom - box.Top);
	}

	public override string ToString()
	{
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("ý\vÔõ0t\x1e'a×ôÆkN+hF8³ÂÒä·ôyÓ\uffb3 ¥õٛ6¹\x0f´¢þëë\x1f\u2006", 9), (object)Location, (object)Size);
	}
}
