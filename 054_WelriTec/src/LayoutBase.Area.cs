// Written from its callers: the layout area of a child layouter, as the column balancer reads it from the
// layouter it placed (ColumnBalancer.SplitElement: element.Area(); the twin ColumnBalancer.5.2 reads it as item.eip() and
// takes its client area, hva).
internal abstract partial class LayoutBase
{
	internal ClientLayoutArea Area()
	{
		return layoutArea;
	}
}
