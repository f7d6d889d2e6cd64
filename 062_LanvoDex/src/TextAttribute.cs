/*
 * Holds two text values for a process-chain step and turns the second text into a color when the
 * step is applied.
 */
using LanvoDex;
using Spire.License;
using LanvoDex.Xmp;

internal partial class TextAttribute : ProcessChain
{
	[System.Runtime.CompilerServices.SpecialName]
	public string GetFirstText()
	{
		// A null field is replaced by an empty string on first read, so the getter never returns
		// null.
		if (firstText == null)
		{
			firstText = string.Empty;
		}
		return firstText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFirstText(string value)
	{
		firstText = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSecondText()
	{
		if (secondText == null)
		{
			secondText = string.Empty;
		}
		return secondText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondText(string value)
	{
		secondText = value;
	}

	protected override ArgbColor Apply(sprὐ theme)
	{
		// An empty second text yields PredefinedColor142. Any other text is passed to sprᩭ.ᜀ.
		if (GetSecondText().Length == 0)
		{
			return ArgbColor.PredefinedColor142;
		}
		return sprᩭ.ᜀ(GetSecondText());
	}

	public override IHierarchy Parent()
	{
		TextAttribute copy = new TextAttribute();
		// The copy takes its values through the getters, so null texts arrive as empty strings
		// before the copy is handed to ᜀ.
		copy.SetFirstText(GetFirstText());
		copy.SetSecondText(GetSecondText());
		ᜀ(copy);
		return copy;
	}
}
