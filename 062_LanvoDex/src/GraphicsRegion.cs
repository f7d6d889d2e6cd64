/*
 * Wraps a System.Drawing.Region that starts infinite and is narrowed by intersecting paths or
 * other regions into it. Clone gives an independent copy, while NativeRegion exposes and replaces
 * the wrapped region directly.
 */
using System;



using LanvoDex.Actions;

internal class GraphicsRegion : IPathBuilder
{
	private System.Drawing.Region region;

	public GraphicsRegion()
	{
		this.region = new System.Drawing.Region();
	}

	private GraphicsRegion(System.Drawing.Region region)
	{
		this.region = region;
	}

	public object NativeRegion
	{
		get
		{
			return this.region;
		}
		set
		{
			this.region = (System.Drawing.Region)value;
		}
	}

	/// <summary>
	/// A null path is ignored. Otherwise the region becomes its intersection with the GDI+ path, so
	/// appending only shrinks it.
	/// </summary>
	public void Append(IPathGeometry path)
	{
		if (path == null)
		{
			return;
		}
		this.region.Intersect((System.Drawing.Drawing2D.GraphicsPath)path.GetPath());
	}

	/// <summary>
	/// The other builder's NativeRegion must be a System.Drawing.Region, or the cast throws.
	/// </summary>
	public void AppendPath(IPathBuilder path)
	{
		if (path == null)
		{
			return;
		}
		this.region.Intersect((System.Drawing.Region)path.NativeRegion);
	}

	/// <summary>
	/// A null writer throws ArgumentNullException; any other writer throws NotSupportedException,
	/// so this never returns.
	/// </summary>
	public bool Contains(PageContentWriter writer)
	{
		int stringId = 8;
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		throw new NotSupportedException();
	}

	bool IPathBuilder.IsVisible(PageContentWriter writer)
	{
		return this.Contains(writer);
	}

	public IPathBuilder Clone()
	{
		// Region.Clone copies the region, so later intersections on either object leave the other
		// unchanged.
		return new GraphicsRegion(this.region.Clone());
	}
}
