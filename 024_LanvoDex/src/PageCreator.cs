/*
 * Creates a page layout of the given size through an spr4541 builder and the settings.
 */
using System.Drawing;

internal class PageCreator : spr761
{
	protected override DataLabel CreateLayout(SizeF size, spr147 settings)
	{
		spr2018 builder = new spr4541(this.kwx(), this.kwv);
		return builder.kvd(size, settings.alao());
	}

	public PageCreator(spr3854 A_0, spr841 A_1) : base(A_0, A_1)
	{
	}
}
