/// <summary>
/// Renders a record's outline into a new FillPattern. It shifts the outline by an optional offset,
/// measures and grid-aligns its bounds, and sizes the pattern from them. It can stretch point
/// coordinates by integer factors, then runs PathShaper. Afterwards it undoes every shift and
/// stretch so the outline returns to its starting coordinates.
/// </summary>
internal class PathScaler : FontTableSet
{
	public int ApplyScale(ItemRecord2 record, ComparedItem offset, int scaleX, int scaleY)
	{
		int result = 0;
		GlyphOutline outline = record.ugs;
		BoxBounds bounds = new BoxBounds();
		ParseContext2 context = new ParseContext2();
		if (offset != null)
		{
			outline.aaoz(offset.asxx, offset.asxy);
		}
		outline.aaoz(bounds);
		bounds.amwg = MathUtil.AlignDown64(bounds.amwg);
		bounds.amwh = MathUtil.AlignDown64(bounds.amwh);
		bounds.amwi = MathUtil.AlignUp64(bounds.amwi);
		bounds.amwj = MathUtil.AlignUp64(bounds.amwj);
		// Bounds are in units of 64, so a span of 640 gives a width of 10.
		uint width = (uint)((bounds.amwi - bounds.amwg) >> 6);
		uint height = (uint)((bounds.amwj - bounds.amwh) >> 6);
		if ((record.ugt & 1u) != 0)
		{
			record.ugt &= ~1u;
		}
		uint pitch = width;
		// A zero factor leaves that axis unscaled; a nonzero X factor also recomputes the row
		// pitch through MathUtil.AlignUp with 4.
		if (scaleX != 0)
		{
			width = (uint)(width * scaleX);
			pitch = MathUtil.AlignUp(width, 4u);
		}
		if (scaleY != 0)
		{
			height *= (uint)scaleY;
		}
		FillPattern pattern = new FillPattern
		{
			rfb = '\u0002',
			rfa = 256,
			rey = (int)width,
			rex = (int)height,
			rez = (int)pitch
		};
		record.ugt |= 1u;
		// Moves the aligned lower corner to the origin, while the target keeps that corner in
		// whole units.
		outline.aaoz(-bounds.amwg, -bounds.amwh);
		context.Source = record.ugo;
		context.Target = pattern;
		context.Tag = outline;
		context.Depth = 1;
		context.Target.rev = (int)(bounds.amwg >> 6);
		context.Target.rew = (int)(bounds.amwh >> 6);
		if (scaleX != 0)
		{
			for (int i = 0; i < outline.aaou; i++)
			{
				outline.aaov[i].asxx *= scaleX;
			}
		}
		if (scaleY != 0)
		{
			for (int i = 0; i < outline.aaou; i++)
			{
				outline.aaov[i].asxy *= scaleY;
			}
		}
		PathShaper shaper = new PathShaper
		{
			odt = outline
		};
		result = shaper.ofy(context);
		if (scaleX != 0)
		{
			for (int i = 0; i < outline.aaou; i++)
			{
				outline.aaov[i].asxx /= scaleX;
			}
		}
		if (scaleY != 0)
		{
			for (int i = 0; i < outline.aaou; i++)
			{
				outline.aaov[i].asxy /= scaleY;
			}
		}
		outline.aaoz(bounds.amwg, bounds.amwh);
		// The pattern is attached only when the shaper returns zero; otherwise the nonzero result
		// is returned and the record's pattern is left as it was.
		if (result == 0)
		{
			record.ugp = pattern;
		}
		if (outline != null && offset != null)
		{
			outline.aaoz(-offset.asxx, -offset.asxy);
		}
		return result;
	}
}
