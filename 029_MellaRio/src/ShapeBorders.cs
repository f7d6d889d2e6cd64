// A cell style's (SheetShape's) border edges, written from its callers (they name it RecordIndex2 in this sense).
using System.Drawing;

internal class ShapeBorders
{
#if MELLARIO_SHEETSHAPE_UNUSED // the owner, the cell format SheetShape (out, reached by nothing built)
	private SheetShape shape;
#endif

	private ShapeBorderEdge left;

	private ShapeBorderEdge right;

	private ShapeBorderEdge top;

	private ShapeBorderEdge bottom;

	private ShapeBorderEdge diagonalDown;

	private ShapeBorderEdge diagonalUp;

	// the two edges past the six (BorderEdge 63 and 64), absent until set
	private ShapeBorderEdge edge63;

	private ShapeBorderEdge edge64;

#if MELLARIO_SHEETSHAPE_UNUSED // made by and for the cell format SheetShape (out, reached by nothing built)
	internal ShapeBorders(SheetShape shape)
	{
		this.shape = shape;
		left = new ShapeBorderEdge(this, BorderEdge.Left);
		right = new ShapeBorderEdge(this, BorderEdge.Right);
		top = new ShapeBorderEdge(this, BorderEdge.Top);
		bottom = new ShapeBorderEdge(this, BorderEdge.Bottom);
		diagonalDown = new ShapeBorderEdge(this, BorderEdge.DiagonalDown);
		diagonalUp = new ShapeBorderEdge(this, BorderEdge.DiagonalUp);
	}

	internal SheetShape Shape
	{
		get
		{
			return shape;
		}
	}
#endif

	internal ShapeBorderEdge this[BorderEdge edge]
	{
		get
		{
			switch (edge)
			{
			case BorderEdge.Left:
				return left;
			case BorderEdge.Right:
				return right;
			case BorderEdge.Top:
				return top;
			case BorderEdge.Bottom:
				return bottom;
			case BorderEdge.DiagonalDown:
				return diagonalDown;
			case BorderEdge.DiagonalUp:
				return diagonalUp;
			case BorderEdge.AllEdges:
				return edge63;
			case BorderEdge.Edge64:
				return edge64;
			default:
				return null;
			}
		}
	}

	internal ShapeBorderEdge ypj()
	{
		return edge63;
	}

	internal void ypk(ShapeBorderEdge edge)
	{
		edge63 = edge;
	}

	// the one diagonal line style, on both diagonals (SheetShape's part 6 sets their one colour with it)
#if MELLARIO_SHEETSHAPE_UNUSED // over the edge setters under #if with SheetShape (out, reached by nothing built)
	internal void ypk(ImageLayer pattern)
	{
		diagonalDown.Pattern(pattern);
		diagonalUp.Pattern(pattern);
	}
#endif

	internal ShapeBorderEdge ypl()
	{
		return edge64;
	}

	internal void ypm(ShapeBorderEdge edge)
	{
		edge64 = edge;
	}

	// copies every edge of another style's borders (SheetShape's copy)
#if MELLARIO_SHEETSHAPE_UNUSED // SheetShape's copy (out, reached by nothing built)
	internal void ypm(ShapeBorders other)
	{
		left.CopyFrom(other.left);
		right.CopyFrom(other.right);
		top.CopyFrom(other.top);
		bottom.CopyFrom(other.bottom);
		diagonalDown.CopyFrom(other.diagonalDown);
		diagonalUp.CopyFrom(other.diagonalUp);
		edge63 = CopyOf(other.edge63, BorderEdge.AllEdges);
		edge64 = CopyOf(other.edge64, BorderEdge.Edge64);
	}

	private ShapeBorderEdge CopyOf(ShapeBorderEdge source, BorderEdge kind)
	{
		if (source == null)
		{
			return null;
		}
		ShapeBorderEdge edge = new ShapeBorderEdge(this, kind);
		edge.CopyFrom(source);
		return edge;
	}
#endif

	// the diagonal mode as the cell's XF keeps it: 1 down, 2 up, 3 both
	internal int ypp()
	{
		int mode = 0;
		if (diagonalDown.Pattern() != ImageLayer.None)
		{
			mode |= 1;
		}
		if (diagonalUp.Pattern() != ImageLayer.None)
		{
			mode |= 2;
		}
		return mode;
	}

	// the XF's one diagonal colour (both diagonals are read with it)
	internal ColorValue2 ypn()
	{
		return (diagonalDown.Pattern() != ImageLayer.None ? diagonalDown : diagonalUp).ColorValue;
	}

	// one line style and colour on the four outer edges
#if MELLARIO_SHEETSHAPE_UNUSED // over the edge setters under #if with SheetShape (out, reached by nothing built)
	internal void SetBorder(ImageLayer pattern, Color color)
	{
		foreach (ShapeBorderEdge edge in new ShapeBorderEdge[] { left, right, top, bottom })
		{
			edge.Pattern(pattern);
			edge.Color(color);
		}
	}
#endif
}
