/// <summary>
/// Multiplies the level reported by an AlphaEditor wrapping the input color by the scale value,
/// then rebuilds the color with the input's original alpha.
/// </summary>
internal class AdjustingProcessor : ColorProcessor
{
	public override ColorValue2 Transform(ColorValue2 A_0)
	{
		var obj = new AlphaEditor(A_0);
		obj.SetLevel(obj.GetLevel() * GetScale().GetValue());
		return new ColorValue2(A_0.Alpha(), obj.ToColor());
	}

	protected override ColorProcessor CreateEmpty()
	{
		return new AdjustingProcessor();
	}
} // class AdjustingProcessor
