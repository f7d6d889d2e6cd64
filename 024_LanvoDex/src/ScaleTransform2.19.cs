/// <summary>
/// Copies a color, replacing its second component with that component times the factor ᜂ().ᜀ(),
/// passed through MathUtil.ᜂ.
/// </summary>
internal class ScaleTransform2 : sprᶎ
{
	public override sprᶔ ApplyScale(sprᶔ color)
	{
		return new sprᶔ(color.ᜁ(), MathUtil.ᜂ(color.ᜃ() * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override sprᶎ CreateInstance()
	{
		return new ScaleTransform2();
	}

	public ScaleTransform2()
	{
	}
}
