/*
 * Holds attribute key strings: two fixed literals, and four keys that the static constructor fills
 * once from PdfNamedAction.b.
 */
using LanvoDex.Actions;

internal class AttributeNames
{
	public const string TitleKey = "title";

	public const string IdKey = "id";

	public static string FirstKey;

	public static string SecondKey;

	public static string ThirdKey;

	public static string FourthKey;

	/// <summary>
	/// Runs before the first use of any of the four static keys, so readers never see them unset.
	/// </summary>
	static AttributeNames()
	{
		FirstKey = PdfNamedAction.b(string.Empty, 7);
		SecondKey = PdfNamedAction.b(string.Empty, 7);
		ThirdKey = PdfNamedAction.b(string.Empty, 7);
		FourthKey = PdfNamedAction.b(string.Empty, 7);
	}
}
