// Names the layouter files give the LayoutBase shared state: the laid-out owner, the element the pass builds and the layout area (forwarders and fields).
internal abstract partial class LayoutBase
{
	/// <summary>
	/// The layout area of the current pass, made from the bounds Layout is given (ejc / ejq / CreateLayoutArea).
	/// </summary>
	private ClientLayoutArea m_layoutArea;

	/// <summary>
	/// The layout area, under the names the layouter files read it by (DocumentLayoutHelper/TableLayoutEngine: eii,
	/// LayoutMetrics; FloatingLayoutChecker: layoutArea).
	/// </summary>
	protected ClientLayoutArea eii
	{
		get { return m_layoutArea; }
	}

	protected ClientLayoutArea LayoutMetrics
	{
		get { return m_layoutArea; }
	}

	protected ClientLayoutArea layoutArea
	{
		get { return m_layoutArea; }
	}

	/// <summary>
	/// The layout area, as the column balancer reads it (eiw).
	/// </summary>
	protected ClientLayoutArea eiw
	{
		get { return m_layoutArea; }
	}

	/// <summary>
	/// Makes the layout area for the given bounds (DocumentLayoutHelper/TableLayoutEngine: ejc; PictureLayouter: ejq;
	/// FloatingLayoutChecker: CreateLayoutArea).
	/// </summary>
	protected void ejc(System.Drawing.RectangleF bounds)
	{
		m_layoutArea = new ClientLayoutArea(bounds);
	}

	protected void ejq(System.Drawing.RectangleF bounds)
	{
		ejc(bounds);
	}

	protected void CreateLayoutArea(System.Drawing.RectangleF bounds)
	{
		ejc(bounds);
	}

	/// <summary>
	/// The element this layouter builds for its owner; Layout returns it (DocumentLayoutHelper, ColumnBalancer call it eie).
	/// </summary>
	protected LayoutElement eie;

	/// <summary>
	/// Starts the element this layouter builds at the given point with zero size; layout sets its size later
	/// (TableLayoutEngine.Layout calls it once the layout area is made, then returns eie).
	/// </summary>
	protected void SetLocation(System.Drawing.PointF location)
	{
		eie = new LayoutElement(GetOwner() as LayoutElement2, location);
	}

	/// <summary>
	/// The element being built, under the name the table layouter and the column balancer read it by.
	/// </summary>
	protected LayoutElement DocumentLayout
	{
		get { return eie; }
		set { eie = value; }
	}

	/// <summary>
	/// The item this layouter lays out (PictureLayouter, FloatingLayoutChecker, ... call it the host).
	/// </summary>
	protected object Host()
	{
		return GetOwner();
	}

	/// <summary>
	/// The item this layouter lays out, as the floating-item checker and the body layouter read it.
	/// </summary>
	protected object jeq
	{
		get { return GetOwner(); }
		set { m_owner = value; }
	}

	/// <summary>
	/// The context the layouter was made with (the column/section layouter it works for; callers cast it to
	/// ColumnStateHandle), as DocumentLayoutHelper/ColumnBalancer read it (LayoutContext) and the table layouter (eij).
	/// </summary>
	protected object LayoutContext
	{
		get { return m_context; }
	}

	protected object eij
	{
		get { return m_context; }
	}

	/// <summary>
	/// The context the layouter was made with as the listener it reports laid-out blocks to, as the picture layouter and
	/// the column balancer read it (eix; they cast it to SectionLayouter, which implements the listener).
	/// </summary>
	protected ILayoutListener2 eix
	{
		get { return m_context as ILayoutListener2; }
	}

	/// <summary>
	/// The item this layouter lays out, as the table layouter reads it.
	/// </summary>
	protected object eid
	{
		get { return GetOwner(); }
	}
}
