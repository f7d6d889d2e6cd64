/// <summary>
/// Inert variant: the value overload ignores its argument, cloning returns a new instance, and
/// color resolution always yields ArgbColor.ltl.
/// </summary>
internal class CloneableItem : CloneableBase, ICloneable2
{
	public override void __n8527a891e224136950ff32ca(ColorValue2 value)
	{
	}

	public override CloneableBase __n8527a891e224136950ff32ca()
	{
		return new CloneableItem();
	}

	public override ArgbColor __n8527a891e224136950ff32ca(ColorContext context)
	{
		return ArgbColor.ltl;
	}
}
