/*
 * Bundles a transform matrix, a location and a clip region as one drawing state. Clone and
 * CopyFrom copy the matrix and region through their own Clone methods, so a saved state does not
 * share them with the live state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsState2
{
	private Matrix transform;

	private Point location;

	private Region clip;

	internal GraphicsState2()
	{
		transform = new Matrix();
		location = new Point(0, 0);
		clip = new Region();
	}

	internal GraphicsState2 Clone()
	{
		GraphicsState2 state = new GraphicsState2();
		state.transform = transform.Clone();
		state.location = new Point(location.X, location.Y);
		if (clip != null)
		{
			state.clip = clip.Clone();
		}
		return state;
	}

	internal void CopyFrom(GraphicsState2 source)
	{
		transform = source.transform.Clone();
		location = new Point(source.location.X, source.location.Y);
		// When the source clip is null, this instance keeps its current clip instead of taking
		// null.
		if (source.clip != null)
		{
			clip = source.clip.Clone();
		}
	}

	internal Matrix Transform
	{
		get
		{
			return transform;
		}
		set
		{
			transform = value;
		}
	}

	public Point Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	public Region Clip
	{
		get
		{
			return clip;
		}
		set
		{
			// Null is turned into a new Region, which GDI+ makes infinite, so the clip is never
			// null.
			if (value == null)
			{
				clip = new Region();
			}
			else
			{
				clip = value;
			}
		}
	}
}
