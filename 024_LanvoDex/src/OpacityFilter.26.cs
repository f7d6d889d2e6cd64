/// <summary>
/// Filter that shifts a color's alpha by its adjustment value, scaled to the 0–255 range.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	/// <summary>
	/// 校正RGB颜色模式的颜色值。
	/// </summary>
	/// <param name="color">校正之前的颜色。</param>
	/// <returns>校正之后的颜色。</returns>
	public override ColorValue Apply(ColorValue color)
	{
		// An adjustment of 0.5 gives 255.0 * 0.5 = 127.5, which MathUtil.ToInt converts before
		// adding it to alpha; this method does not clamp the sum.
		return new ColorValue(color.GetRed(), color.GetGreen(), color.GetAlpha() + MathUtil.ToInt(255.0 * GetAdjustment().GetValue()), color.GetBlue());
	}

	/// <summary>
	/// Supplies a fresh instance of this filter type.
	/// </summary>
	protected override ColorFilter CreateNew()
	{
		return new OpacityFilter();
	}
}
