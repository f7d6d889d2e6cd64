/*
 * Holds three public lists, an image format that defaults to EMF, and ready and hidden flags with
 * plain getters and setters. Every Visit and Process overload does nothing here, so a subclass
 * overrides only the element types it handles.
 */
using System.Collections;
using System.Drawing.Imaging;

internal partial class Dispatcher
{
	public ArrayList entries = new ArrayList();

	public ArrayList pending = new ArrayList();

	public ArrayList history = new ArrayList();

	internal ImageFormat ExportFormat = ImageFormat.Emf;

	private bool ready;

	private bool hidden;

	public bool IsReady()
	{
		return ready;
	}

	public void SetReady(bool A_0)
	{
		ready = A_0;
	}

	public virtual void Visit(PathElement2 A_0)
	{
	}

	public virtual void Visit(SizedShape A_0)
	{
	}

	public virtual void Process(SizedShape A_0)
	{
	}

	public virtual void Process(PsHyperlink A_0)
	{
	}

	public virtual void Visit(ChartSeriesElement A_0)
	{
	}

	public virtual void Process(ChartSeriesElement A_0)
	{
	}

	public virtual void Visit(TextElement5 A_0)
	{
	}

	public virtual void Visit(PathGeometry2 A_0)
	{
	}

	public virtual void Process(PathGeometry2 A_0)
	{
	}

	public virtual void Visit(PathBuilder4 A_0)
	{
	}

	public virtual void Process(PathBuilder4 A_0)
	{
	}

	public virtual void Visit(PointListElement A_0)
	{
	}

	public virtual void Visit(ObjectList A_0)
	{
	}

	public virtual void Visit(ArcPathBuilder A_0)
	{
	}

	public virtual void Visit(QuadrilateralShape A_0)
	{
	}

	public virtual void Visit(EmbeddedImage A_0)
	{
	}

	public virtual void Visit(LocatedText A_0)
	{
	}

	public virtual void Visit(TextMarker A_0)
	{
	}

	public virtual void Visit(TextElement2 A_0)
	{
	}

	public virtual void Visit(RectangleShape A_0)
	{
	}

	public virtual void Visit(TextBlock A_0)
	{
	}

	public virtual void Visit(PsLine A_0)
	{
	}

	/// <summary>
	/// This is the only overload that returns a result, and the base version returns true.
	/// </summary>
	public virtual bool Visit(ValueHolder A_0)
	{
		return true;
	}

	public virtual void Reset()
	{
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool A_0)
	{
		hidden = A_0;
	}

	/// <summary>
	/// Empties only entries; pending and history keep their contents.
	/// </summary>
	public void ClearItems()
	{
		entries.Clear();
	}
}
