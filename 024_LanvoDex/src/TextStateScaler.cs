/// <summary>
/// Transform returns a new state whose second value is multiplied by ᜂ().ᜀ(), keeping the other
/// values.
/// </summary>
internal class TextStateScaler : sprṴ
{
	public override sprṹ Transform(sprṹ state)
	{
		return new sprṹ(state.ᜁ(), spr᳷.ᜂ(state.ᜃ() * ᜂ().ᜀ()), state.ᜆ(), state.ᜄ());
	}

	protected override sprṴ Create()
	{
		return new TextStateScaler();
	}

	public TextStateScaler()
	{
	}
}
