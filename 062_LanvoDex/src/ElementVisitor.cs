/*
 * Visitor base with an empty Enter or Exit hook for each element kind, so a subclass overrides
 * only the kinds it handles. It also carries state for a traversal: collected pages, fonts and
 * extras, an owner rectangle, enabled and locked flags, and an image format.
 */
using System.Collections;
using System.Drawing.Imaging;

internal class ElementVisitor
{
	public ElementVisitor()
	{
	}

	#region  Variables 

	private bool enabled;
	private bool locked;

	public ArrayList Pages = new ArrayList();
	public ArrayList Fonts = new ArrayList();
	public LayoutRectangle Owner;
	public ArrayList Extras = new ArrayList();
	/// <summary>
	/// Defaults to the enhanced metafile format; only code in this assembly can change it.
	/// </summary>
	internal ImageFormat Format = ImageFormat.Emf;

	#endregion

	#region  Properties 

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	#endregion

	#region  Methods 

	public virtual void VisitNode(ContentItem node)
	{
	}

	public virtual void Enter(FrameElement element)
	{
	}

	public virtual void Exit(FrameElement element)
	{
	}

	public virtual void Exit(ElementSettings settings)
	{
	}

	public virtual void Enter(DocumentNode node)
	{
	}

	public virtual void Exit(DocumentNode node)
	{
	}

	public virtual void Enter(TextElement2 element)
	{
	}

	public virtual void Enter(PathGeometry2 element)
	{
	}

	public virtual void Exit(PathGeometry2 element)
	{
	}

	public virtual void Enter(PathFigure2 figure)
	{
	}

	public virtual void Exit(PathFigure2 figure)
	{
	}

	public virtual void Enter(Polyline polyline)
	{
	}

	public virtual void Enter(ElementList4 list)
	{
	}

	public virtual void Enter(ArcElement arc)
	{
	}

	public virtual void Enter(QuadElement quad)
	{
	}

	public virtual void Enter(ImageElement image)
	{
	}

	public virtual void Enter(PositionedText text)
	{
	}

	public virtual void Enter(CompositeElement element)
	{
	}

	public virtual void Enter(TextBoxElement element)
	{
	}

	public virtual void Enter(DataRecord record)
	{
	}

	public virtual void Enter(TextBlock2 block)
	{
	}

	public virtual void Enter(CustomElement element)
	{
	}

	/// <summary>
	/// The base version admits every element; an override can return false to refuse one.
	/// </summary>
	public virtual bool CanEnter(ElementBase element)
	{
		return true;
	}

	public virtual void Reset()
	{
	}

	/// <summary>
	/// Only Pages is emptied; Fonts and Extras keep their contents.
	/// </summary>
	public void ClearItems()
	{
		Pages.Clear();
	}

	#endregion
}
