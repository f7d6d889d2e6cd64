/*
 * Base visitor whose hooks for each content type are all empty virtual methods, so a subclass
 * overrides only the ones it needs. Several types have both a Visit and a Leave hook, and Complete
 * is a final hook with no default work. Results go into the public Elements, Bookmarks and
 * Annotations lists. Visible, Locked and OutputFormat are settings kept for subclasses, and
 * nothing here reads them.
 */
using System.Collections;
using System.Drawing.Imaging;

internal class ContentVisitor
{
	private bool visible;

	private bool locked;

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public virtual void Visit(PathSegment segment)
	{
	}

	public virtual void Visit(Document document)
	{
	}

	public virtual void Leave(Document document)
	{
	}

	public virtual void Leave(PsHyperlink hyperlink)
	{
	}

	public virtual void Visit(Node2 node)
	{
	}

	public virtual void Leave(Node2 node)
	{
	}

	public virtual void Visit(TextRun textRun)
	{
	}

	public virtual void Visit(BitmapData2 bitmap)
	{
	}

	public virtual void Leave(BitmapData2 bitmap)
	{
	}

	public virtual void Visit(ClipNode clip)
	{
	}

	public virtual void Leave(ClipNode clip)
	{
	}

	public virtual void Visit(PathSegmentList segments)
	{
	}

	public virtual void Visit(ImageObject image)
	{
	}

	public virtual void Visit(ArcShape arc)
	{
	}

	public virtual void Visit(BezierSegment2 bezier)
	{
	}

	public virtual void Visit(ImageElement image)
	{
	}

	public virtual void Visit(DestinationNameDecoder decoder)
	{
	}

	public virtual void Visit(LineJoinNode lineJoin)
	{
	}

	public virtual void Visit(CurveToNode curveTo)
	{
	}

	public virtual void Visit(LineToNode lineTo)
	{
	}

	public virtual void Visit(MoveToNode moveTo)
	{
	}

	public virtual void Visit(ColorObject color)
	{
	}

	/// <summary>
	/// Defaults to true. An override can return false to decline a close-path node.
	/// </summary>
	public virtual bool CanVisit(ClosePathNode closePath)
	{
		return true;
	}

	public virtual void Complete()
	{
	}

	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	/// <summary>
	/// Empties only Elements. Bookmarks and Annotations keep their entries.
	/// </summary>
	public void ClearElements()
	{
		Elements.Clear();
	}

	public ArrayList Elements = new ArrayList();

	public ArrayList Bookmarks = new ArrayList();

	public ArrayList Annotations = new ArrayList();

	/// <summary>
	/// Defaults to EMF unless a subclass or caller changes it.
	/// </summary>
	internal ImageFormat OutputFormat = ImageFormat.Emf;
}
