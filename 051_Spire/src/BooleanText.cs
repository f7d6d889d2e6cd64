/// <summary>
/// Holds the literal text for boolean values; its protected constructor blocks direct creation.
/// </summary>
internal abstract class BooleanText
{
	public const string TrueText = "True";

	public const string FalseText = "False";

	protected BooleanText()
	{
	}
}
