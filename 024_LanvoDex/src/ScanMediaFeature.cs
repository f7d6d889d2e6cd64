/*
 * Turns the value's text into a ScanType with an enum parser once, in the constructor. Matches
 * then compares that ScanType for equality with the one the context's ypd() returns.
 */
using LanvoDex.General.Paper.Css;

internal partial class ScanMediaFeature : MediaFeatureBase,IMediaCondition
{
	public ScanMediaFeature(CssTerm name,CssTerm value) : base(name,value)
	{
		scanType = EnumParserFactory.woa<ScanType>().__n5feceb66ffc86f38d952786c(value.ykh());
	}
	/// <summary>
	/// 判断是否满足媒体条件
	/// </summary>
	/// <param name="context">参数</param>
	/// <returns>是否满足</returns>
	public override bool Matches(MediaContext context)
	{
		return scanType == context.ypd();
	}
}
