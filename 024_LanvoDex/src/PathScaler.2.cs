/// <summary>
/// ScalePath rasterises a point set at an optional horizontal and vertical magnification. It shifts
/// the points by origin, takes their bounds rounded by FixedMath, and sizes a FillStyle2 from the
/// bounds in whole units of 64, multiplied by the nonzero scales. It then moves the points to start
/// at zero, multiplies their coordinates, and runs a PathSegmenter. Afterwards it reverses every
/// shift and scale on the same point set. A zero scale means that axis is left unscaled.
/// </summary>
internal class PathScaler : PathOperationBase
{
	public PathScaler()
	{
	}

	public int ScalePath(PathData path, GlyphPointEntry origin, int scaleX, int scaleY)
	{
		int result = 0;
		GlyphTableData points = path.tos;
		BoundingBox bounds = new BoundingBox();
		DrawCommand command = new DrawCommand();
		if (origin != null)
		{
			points.zxe(origin.asfy, origin.asfz);
		}
		points.zxe(bounds);
		bounds.ameu = FixedMath.iga(bounds.ameu);
		bounds.amev = FixedMath.iga(bounds.amev);
		bounds.amew = FixedMath.ifz(bounds.amew);
		bounds.amex = FixedMath.ifz(bounds.amex);
		// Subtraction binds tighter than the shift, so the difference is divided by 64. For
		// example, ameu 64 and amew 704 give width 10, and scaleX 3 later makes it 30.
		uint width = (uint)(bounds.amew - bounds.ameu >> 6);
		uint height = (uint)(bounds.amex - bounds.amev >> 6);
		FillStyle2 savedStyle = path.too;
		if ((path.tot & 1u) != 0u)
		{
			path.tot &= ~1u;
		}
		uint pitch = width;
		if (scaleX != 0)
		{
			width = (uint)((long)width * scaleX);
			// Only a scaled width recomputes pitch, through FixedMath.ifz with 4. An unscaled
			// width keeps pitch equal to width.
			pitch = FixedMath.ifz(width, 4u);
		}
		if (scaleY != 0)
		{
			height *= (uint)scaleY;
		}
		FillStyle2 fillStyle = new FillStyle2();
		fillStyle.qng = '\u0002';
		fillStyle.qnf = 256;
		fillStyle.qnd = (int)width;
		fillStyle.qnc = (int)height;
		fillStyle.qne = (int)pitch;
		// Bit 0 of tot is set whatever it was before the run.
		path.tot |= 1u;
		points.zxe(-bounds.ameu, -bounds.amev);
		command.vsw = path.ton;
		command.vsx = fillStyle;
		command.vsy = points;
		command.vsz = 1;
		command.vsx.qna = (int)(bounds.ameu >> 6);
		command.vsx.qnb = (int)(bounds.amev >> 6);
		if (scaleX != 0)
		{
			for (int i = 0; i < points.zwz; i++)
			{
				points.zxa[i].asfy *= scaleX;
			}
		}
		if (scaleY != 0)
		{
			for (int i = 0; i < points.zwz; i++)
			{
				points.zxa[i].asfz *= scaleY;
			}
		}
		PathSegmenter segmenter = new PathSegmenter();
		segmenter.nmo = points;
		result = segmenter.nos(command);
		// Dividing by the same factors reverses the multiplication, and the shifts below undo the
		// bounds and origin offsets, so the caller's points return to their input positions apart
		// from rounding.
		if (scaleX != 0)
		{
			for (int i = 0; i < points.zwz; i++)
			{
				points.zxa[i].asfy /= scaleX;
			}
		}
		if (scaleY != 0)
		{
			for (int i = 0; i < points.zwz; i++)
			{
				points.zxa[i].asfz /= scaleY;
			}
		}
		points.zxe(bounds.ameu, bounds.amev);
		if (result == 0)
		{
			// path.too gets its saved value back only when nos returns 0.
			path.too = savedStyle;
		}
		if (points != null && origin != null)
		{
			points.zxe(-origin.asfy, -origin.asfz);
		}
		return result;
	}
}
