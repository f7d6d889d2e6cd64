/// <summary>
/// A min-width range feature that matches when the number from lqb().jki() is greater than or equal
/// to the context's Width.
/// </summary>
internal class MinWidthMediaFeature:RangeMediaFeatureBase
{
	public MinWidthMediaFeature(CssTerm name,CssTerm value) :base(name,value)
	{}
	/// <summary>
	/// 判断是否满足媒体条件
	/// </summary>
	/// <param name="context">参数</param>
	/// <returns>是否满足</returns>
	public override bool Matches(MediaContext context)
	{
		return lqb().jki() >= context.yoz().Width;
	}
}
