/// <summary>
/// Adds the operand's value to an HSL component and rebuilds the color with its original alpha.
/// </summary>
internal class OffsetTransform : ColorTransform
{
	override public ArgbColor Apply(ArgbColor color)
	{
		return Offset(color);
	}
	
	public ArgbColor Offset(ArgbColor color)
	{
		HslColor components = new HslColor(color);
		// For example, a component of 0.2 and an operand of 0.3 give 0.5.
		components.SetComponent(components.GetComponent() + GetOperand().GetValue());
		return new ArgbColor(color.GetAlpha(), components.ToRgb());
	}
	
	protected override ColorTransform CreateInstance()
	{
		return new OffsetTransform();
	}
	
	public OffsetTransform()
	{
	}
}
