/// <summary>
/// Holds one server reply's tag, status code and text, set only by the constructor; Tokenize builds
/// a fresh ImapTokenizer over the text on each call, so each one starts at the first token, and
/// ToString shows the code and text but not the tag.
/// </summary>
internal struct ImapStatusResponse
{
	private string response;

	private string tag;

	private LayoutMode2 statusCode;

	internal string Response() => response;

	internal ImapTokenizer Tokenize() => new ImapTokenizer(response);

	internal LayoutMode2 StatusCode() => statusCode;

	internal string Tag() => tag;

	/// <summary>
	/// Only LayoutMode2.Ok counts as OK.
	/// </summary>
	internal bool IsOk() => statusCode == LayoutMode2.Ok;

	public override string ToString()
	{
		return "StatusCode: " + statusCode + ", Response: " + response;
	}

	internal ImapStatusResponse(string tagValue, LayoutMode2 code, string responseText)
	{
		statusCode = code;
		response = responseText;
		tag = tagValue;
	}
}
