// Written from its callers: the ColumnBalancer state its pieces (.19, .2.3, .4.3, .7.3, .8.3, .10.3, .11.2) read and write, declared in no piece.
internal partial class ColumnBalancer
{
	/// <summary>
	/// Bounds of the floating frames placed so far, with their wrapping styles at the same index (the static
	/// constructor in .11.2 makes them; .7.3 adds and removes; the table, picture and paragraph layouters read them).
	/// </summary>
	internal static System.Collections.Generic.List<System.Drawing.RectangleF> floatingBounds;

	internal static System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle> floatingWrapStyles;

	/// <summary>
	/// Index of the current item in Document (BuildFieldTextRange, PeekNextItem, CurrentIndex, SetCurrentIndex).
	/// </summary>
	private int hty;

	/// <summary>
	/// Set by LayoutObject once an item was placed; Layout then decides between Breaked and Fitted.
	/// </summary>
	protected bool hub;

	/// <summary>
	/// The item LayoutObject took last (Layout reads its paragraph layout info).
	/// </summary>
	private LayoutElement2 htz;

	/// <summary>
	/// The block the current child layouter returned (ProcessLayouter sets it; LayoutCurrentElement adds it to PageBounds).
	/// </summary>
	protected LayoutBlock CurrentBlock { get; set; }

	/// <summary>
	/// The window over Document the next pass starts from (CreateLayoutArea and SplitElement make it): the rest of the
	/// pass, LayoutBase.eic.
	/// </summary>
	private ChildWindow childArea
	{
		get { return eic as ChildWindow; }
		set { eic = value; }
	}

	/// <summary>
	/// The layout state of the pass (Layout, BalanceColumns, SplitElement, DispatchLayoutState ... set it; .5.3 called it state, .7.3/.11.2 layoutState):
	/// LayoutBase.eib.
	/// </summary>
	protected LayoutState eip
	{
		get { return eib; }
		set { eib = value; }
	}

	/// <summary>
	/// The collection this balancer lays out (Document reads it; BalanceColumns points it at the item to resume from).
	/// </summary>
	protected object eir
	{
		get { return jeq; }
		set { jeq = value; }
	}
}

internal abstract partial class LayoutBase
{
	/// <summary>
	/// The block this layouter built (eie), as ColumnBalancer.SplitElement reads it from the child layouter it placed.
	/// </summary>
	internal LayoutBlock CurrentBlock()
	{
		return eie;
	}
}
