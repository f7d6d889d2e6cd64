/// <summary>
/// Holds two literal attribute names and four static keys that the static constructor fills once,
/// each from the same PdfNamedAction.b call with the same arguments.
/// </summary>
class AttributeNames
{
	public const string Title = "title";

	public const string Id = "id";

	public static string FirstKey;

	public static string SecondKey;

	public static string ThirdKey;

	public static string FourthKey;

	public AttributeNames()
	{
	}

	static AttributeNames()
	{
		int num = 8;
		AttributeNames.FirstKey = LanvoDex.Actions.PdfNamedAction.b("", num);
		AttributeNames.SecondKey = LanvoDex.Actions.PdfNamedAction.b("", num);
		AttributeNames.ThirdKey = LanvoDex.Actions.PdfNamedAction.b("", num);
		AttributeNames.FourthKey = LanvoDex.Actions.PdfNamedAction.b("", num);
	}
}
