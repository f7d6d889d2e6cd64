/// <summary>
/// Filter that returns the input color with its second component raised by AngleUtil.ahqc(255 ×
/// ijh().agxo()).
/// </summary>
internal class AlphaFilter : ColorFilter
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.zoa(), color.zob() + AngleUtil.ahqc(255.0 * ijh().agxo()), color.zoc(), color.zod());
	}

	protected override ColorFilter __n4e07408562bedb8b60ce05c1()
	{
		return new AlphaFilter();
	}
}
