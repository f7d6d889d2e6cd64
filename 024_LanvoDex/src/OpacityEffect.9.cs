/// <summary>
/// Returns a copy of the style with 255 times a template value added to its fourth component.
/// </summary>
internal class OpacityEffect : FontTemplate
{
	public override TextStyle Apply(TextStyle style)
	{
		return new TextStyle(style.ᜁ(), style.ᜃ(), style.ᜆ(), style.ᜄ() + sprᾏ.ᜂ(255d * ᜂ().ᜀ()));
	}

	protected override FontTemplate Clone()
	{
		return new OpacityEffect();
	}
}
