// Names the layouter files give the LayoutBase shared state: the laid-out owner and the element the pass builds (forwarders and the one field).
internal abstract partial class LayoutBase
{
	/// <summary>
	/// The element this layouter builds for its owner; Layout returns it (DocumentLayoutHelper, ColumnBalancer call it eie).
	/// </summary>
	protected LayoutElement eie;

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
	/// The item this layouter lays out, as the table layouter reads it.
	/// </summary>
	protected object eid
	{
		get { return GetOwner(); }
	}
}
