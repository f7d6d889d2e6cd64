/// <summary>
/// Converts a color to HSL, sets a component to the operand's value, and rebuilds the color with
/// its original alpha.
/// </summary>
internal class AssignTransform : ColorTransform
{
	override public ArgbColor Apply(ArgbColor color)
	{
		return Assign(color);
	}
	
	public ArgbColor Assign(ArgbColor color)
	{
		HslColor components = new HslColor(color);
		components.SetComponent(GetOperand().GetValue());
		return new ArgbColor(color.GetAlpha(), components.ToRgb());
	}
	
	protected override ColorTransform CreateInstance()
	{
		return new AssignTransform();
	}
	
	public AssignTransform()
	{
	}
}
