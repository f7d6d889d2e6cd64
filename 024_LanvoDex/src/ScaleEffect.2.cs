/// <summary>
/// Multiplies a value taken from the input style by a template value, then builds a style from that
/// result.
/// </summary>
internal class ScaleEffect : FontTemplate
{
	public override TextStyle Apply(TextStyle style)
	{
		spr៌ scaled = new spr៌(style);
		scaled.ᜁ(scaled.ᜀ() * ᜂ().ᜀ());
		return new TextStyle(style.ᜁ(), scaled.ᜁ());
	}

	protected override FontTemplate Clone()
	{
		return new ScaleEffect();
	}
}
