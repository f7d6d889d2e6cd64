/// <summary>
/// Parameterless EffectList subtype that adds no members or behaviour of its own.
/// </summary>
internal class ColorValue4 : EffectList
{
	public ColorValue4()
	{
	}
}
