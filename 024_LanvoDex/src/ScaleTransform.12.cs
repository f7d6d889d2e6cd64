/// <summary>
/// Multiplies the HslColor value by the operand's value and rebuilds the color with its original
/// alpha.
/// </summary>
internal class ScaleTransform : ColorTransform
{
	override public ArgbColor Apply(ArgbColor color)
	{
		HslColor components = new HslColor(color);
		// An operand of 0.5 halves it.
		components.SetValue(components.GetValue() * GetOperand().GetValue());
		return new ArgbColor(color.GetAlpha(), components.ToRgb());
	}
	
	protected override ColorTransform CreateInstance()
	{
		return new ScaleTransform();
	}
	
	public ScaleTransform()
	{
	}
}
