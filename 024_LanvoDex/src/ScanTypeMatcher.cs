/*
 * Matches a media feature against a scan type. The value text is converted to ScanType once, in
 * the constructor, and an item is accepted only when zhr() equals it.
 */
using LanvoDex.General.Paper.Css;
using System.Runtime.CompilerServices;

internal class ScanTypeMatcher : MediaFactory, IAcceptor
{
	public ScanTypeMatcher(CssTokenReader name, CssTokenReader value) : base(name, value)
	{
		this.advg = EnumConverter.xgk<ScanType>().__n5feceb66ffc86f38d952786c(value.zct());
	}

	public override bool __n5feceb66ffc86f38d952786c(AcceptItem item)
	{
		return this.advg == item.zhr();
	}
}
