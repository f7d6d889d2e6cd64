/// <summary>
/// Pairs a label string with a value string, both fixed when the pair is built. Five shared
/// instances are created once when the type initializes, and the static accessors return them, so
/// each call gives back the same object. The parameterless constructor is private and the
/// two-argument one is protected, so only this type and types derived from it can create pairs.
/// </summary>
internal class TokenPair
{
	private string label;

	private string value;

	private static readonly TokenPair defaultPair = new TokenPair("document", "of");

	private static readonly TokenPair normalPair = new TokenPair("page", "on");

	private static readonly TokenPair italicPair = new TokenPair("intent", "to");

	private static readonly TokenPair boldPair = new TokenPair("do", "in");

	private static readonly TokenPair emptyPair = new TokenPair("only", string.Empty);

	private TokenPair()
	{
	}

	protected TokenPair(string A_0, string A_1)
	{
		label = A_0;
		value = A_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TokenPair Default()
	{
		return defaultPair;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TokenPair Normal()
	{
		return normalPair;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TokenPair Italic()
	{
		return italicPair;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TokenPair Bold()
	{
		return boldPair;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TokenPair Empty()
	{
		return emptyPair;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Label()
	{
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Value()
	{
		return value;
	}
}
