/*
 * Turns a list of scaled outline points into closed path figures. Points flagged Visible (or
 * Selected) become straight points, other points act as control points of curve segments, and a
 * point flagged Enabled ends the current figure. The field current holds the start point of the
 * figure being built. SelectPoint makes the next figure's start current and hands back the old
 * start, so the loop can return to it before closing.
 */
using System.Drawing;

internal class CurvePathBuilder
{
	private const int UnitsPerEm = 1024;

	private readonly ScaledEntryList entries;

	private WindowState current;

	public CurvePathBuilder(int sourceUnitsPerEm)
	{
		// Coordinates are rescaled to a 1024-unit em; for example, a 2048-unit source gives a
		// factor of 0.5.
		entries = new ScaledEntryList(1024f / (float)sourceUnitsPerEm);
	}

	public ScaledEntryList Segments
	{
		get
		{
			return entries;
		}
	}

	public PathGeometry2 Render()
	{
		return RenderPath(flipY: true);
	}

	public PathGeometry2 RenderPath(bool flipY)
	{
		// Render passes true, so Y values are negated unless a caller asks otherwise.
		int sign = ((!flipY) ? 1 : (-1));
		PathGeometry2 geometry = new PathGeometry2();
		PathBuilder4 path = new PathBuilder4();
		// An empty list makes the indexer return null, so the next line would throw.
		current = entries[0];
		current.Selected = true;
		WindowState previous = current;
		path.Add(new PointListElement(new float[2]
		{
			current.Width,
			sign * current.Height
		}));
		for (int i = 1; i <= entries.Count; i++)
		{
			// After a figure's end point, or past the last entry, the figure's start point is
			// emitted again and the next entry becomes the new start.
			WindowState item = ((i >= entries.Count || previous.Enabled) ? SelectPoint(entries[i]) : entries[i]);
			if (item.Visible || item.Selected)
			{
				path.Add(new PointListElement(new float[2]
				{
					item.Width,
					sign * item.Height
				}));
			}
			else
			{
				WindowState next = ((i + 1 >= entries.Count || item.Enabled) ? SelectPoint(entries[i + 1]) : entries[i + 1]);
				if (next.Visible)
				{
					path.Add(new QuadrilateralShape(new PointF(previous.Width, sign * previous.Height), new PointF(item.Width, sign * item.Height), new PointF(next.Width, sign * next.Height)));
					previous = item;
					item = next;
					i++;
				}
				else
				{
					// When two control points follow each other, a point halfway between them,
					// rounded to whole units, ends the first curve and starts the next one.
					int halfX = MathUtil.RoundToInt((next.Width - item.Width) / 2f);
					int halfY = MathUtil.RoundToInt((next.Height - item.Height) / 2f);
					WindowState middle = new WindowState(halfX, halfY, item.Width + halfX, item.Height + halfY, true, false);
					path.Add(new QuadrilateralShape(new PointF(previous.Width, sign * previous.Height), new PointF(item.Width, sign * item.Height), new PointF(middle.Width, sign * middle.Height)));
					previous = item;
					item = middle;
				}
			}
			// After a figure's end point, the figure is closed and a fresh builder is started.
			if (previous.Enabled)
			{
				path = ClosePath(path, geometry);
				if (i < entries.Count)
				{
					item = entries[i];
				}
			}
			previous = item;
		}
		if (current != null)
		{
			path.Add(new PointListElement(new float[2]
			{
				current.Width,
				sign * current.Height
			}));
		}
		ClosePath(path, geometry);
		return geometry;
	}

	private static PathBuilder4 ClosePath(PathBuilder4 path, PathGeometry2 geometry)
	{
		path.IsClosed = true;
		geometry.Add(path);
		return new PathBuilder4();
	}

	private WindowState SelectPoint(WindowState point)
	{
		WindowState result = current;
		if (point != null)
		{
			current = point;
			current.Selected = true;
		}
		return result;
	}
}
