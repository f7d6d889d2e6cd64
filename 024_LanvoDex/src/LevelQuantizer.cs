/// <summary>
/// Shifts the Channel value of a color by 0.5 and wraps results above 1.0 back down, so 0.7 becomes
/// 0.2.
/// </summary>
internal class LevelQuantizer : PixelFilter
{
	public override ColorValue Quantize(ColorValue A_0)
	{
		Channel p = new Channel(A_0);
		double num = p.GetValue() + 0.5;
		if (num > 1.0)
		{
			num--;
		}
		p.SetValue(num);
		return p.ToColor();
	}

	public override Copyable Clone()
	{
		return new LevelQuantizer();
	}
}
