/// <summary>
/// Represents a file by URL: SetUrl rejects null or empty input and leaves a repeated value as is,
/// Initialize adds one spr᳐ entry to Dictionary after base setup, and Save writes FileName as a
/// FileNameValue.
/// </summary>
internal class UrlFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	private string url;

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetUrl()
	{
		return url;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetUrl(string value)
	{
		int code = 12;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", code));
		}
		if (value.Length == 0)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", code));
		}
		if (url == value)
		{
			return;
		}
		url = value;
	}

	public UrlFileSpecification(string fileName)
		: base(fileName)
	{
		url = string.Empty;
	}

	protected override void Initialize()
	{
		int code = 2;
		base.Initialize();
		// Both the key and the spr᳐ value come from the same b call with code 2.
		Dictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", code), new spr᳐(LanvoDex.Actions.PdfNamedAction.b("", code)));
	}

	protected override void Save()
	{
		int code = 0;
		Dictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", code), new FileNameValue(FileName));
	}
}
