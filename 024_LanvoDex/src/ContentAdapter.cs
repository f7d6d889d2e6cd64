/// <summary>
/// Filter constructed from a page context, which it only passes to FilterBase.
/// </summary>
internal class ContentAdapter : FilterBase
{
	public ContentAdapter(PageContext A_0) : base(A_0)
	{
	}
}
