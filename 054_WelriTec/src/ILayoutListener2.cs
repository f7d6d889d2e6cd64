// Listener a LayoutBase layouter is made with and reports each laid-out block to (SectionLayouter implements it); written from its callers.
internal interface ILayoutListener2
{
	/// <summary>
	/// Called with each block a layouter has laid out.
	/// </summary>
	void __n5feceb66ffc86f38d952786c(LayoutBlock A_0);
}
