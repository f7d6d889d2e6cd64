/// <summary>
/// Builds the page's layout tree by passing the requested size and options.anzb() to a new spr4688
/// layouter built from lec() and lea.
/// </summary>
internal class PageLayout2 : spr788
{
	public PageLayout2(PageContext context, ResourceSource resources)
		: base(context, resources)
	{
	}

	protected override TreeNode __n6b86b273ff34fce19d6b804e(System.Drawing.SizeF size, spr156 options)
	{
		spr2087 layouter = new spr4688(lec(), lea);
		return layouter.lcg(size, options.anzb());
	}
}
