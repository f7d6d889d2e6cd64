/*
 * Keeps a label, a LayoutInfo and an ArrayList of SeriesPoint objects, and turns the points into
 * drawing output. BuildPath lets every point write into one shared BrushedPath and returns null if
 * that path's ᜋ() is zero. Render instead collects each point's non-null path into a BoxContainer.
 * Both first call the layout's ᜀ with two context values, so the layout is set before any point
 * draws.
 */
using LanvoDex.Actions;
using System.Collections;
using System.Drawing;

internal class DataSeries
{
	private string label;

	private readonly LayoutInfo layout = new LayoutInfo();

	private readonly ArrayList points = new ArrayList();

	public LayoutInfo get_Layout()
	{
		return this.layout;
	}

	public string get_Label()
	{
		// An unset label reads as "", so callers never see null.
		if (this.label == null)
		{
			return "";
		}
		return this.label;
	}

	public void set_Label(string value)
	{
		this.label = value;
	}

	internal ArrayList get_Points()
	{
		return this.points;
	}

	internal BrushedPath BuildPath(GraphicsContext context)
	{
		BrushedPath path = null;
		this.get_Layout().ᜀ(context.ᜂ(), context.ᜃ());
		path = new BrushedPath();
		foreach (SeriesPoint point in this.get_Points())
		{
			point.ᜀ(path, context);
		}
		if (path.ᜋ() == 0)
		{
			return null;
		}
		return path;
	}

	internal void AddPoint(SeriesPoint point)
	{
		// Null points are dropped, so the loops never see null.
		if (point == null)
		{
			return;
		}
		this.points.Add(point);
	}

	internal BoxContainer Render(GraphicsContext context)
	{
		this.get_Layout().ᜀ(context.ᜂ(), context.ᜃ());
		BoxContainer container = new BoxContainer();
		foreach (SeriesPoint point in this.get_Points())
		{
			BrushedPath path = point.ᜀ(context);
			if (path != null)
			{
				container.ᜁ(path);
			}
		}
		this.AdjustSingleShape(container, context);
		return container;
	}

	/// <summary>
	/// Acts only when context.ᜄ() is true, the label matches PdfNamedAction.b("", 5), there is one
	/// path with one part, ᜀ() is non-null, and that part has exactly three pieces.
	/// </summary>
	private void AdjustSingleShape(BoxContainer container, GraphicsContext context)
	{
		if (!context.ᜄ())
		{
			return;
		}
		if (this.get_Label() != PdfNamedAction.b("", 5))
		{
			return;
		}
		if (container.ᜋ() != 1)
		{
			return;
		}
		BrushedPath path = (BrushedPath)container[0];
		if (path.ᜋ() != 1)
		{
			return;
		}
		if (path.ᜀ() == null)
		{
			return;
		}
		sprὕ segment = (sprὕ)path[0];
		if (segment.ᜋ() == 3)
		{
			// If path.ᜀ().ᜀ() is 4, half is 2. Piece 0's start moves by (-2,-2) and its end by
			// (2,-2), and the other pieces move outward the same way.
			float half = path.ᜀ().ᜀ() / 2f;
			this.OffsetSegment(segment, 0, -half, -half, half, -half);
			this.OffsetSegment(segment, 1, half, -half, half, half);
			this.OffsetSegment(segment, 2, half, half, -half, half);
		}
	}

	private void OffsetSegment(sprὕ segment, int index, float startDx, float startDy, float endDx, float endDy)
	{
		// Pieces that are not PointCollections are left alone. Point collections need at least two
		// points, or the ArrayList indexer throws.
		ContentNode node = segment[index];
		PointCollection collection = node as PointCollection;
		if (collection == null)
		{
			return;
		}
		this.OffsetPoint(collection.Points(), 0, startDx, startDy);
		this.OffsetPoint(collection.Points(), 1, endDx, endDy);
	}

	private void OffsetPoint(ArrayList list, int index, float dx, float dy)
	{
		// PointF is a struct, so the shifted value must be stored back into the list for the
		// change to stay.
		PointF pointF = (PointF)list[index];
		list[index] = new PointF(pointF.X + dx, pointF.Y + dy);
	}
}
