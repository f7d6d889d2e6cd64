/// <summary>
/// Stores a fixed naming rule: a name, a prefix and a suffix, plus an enabled flag. The constructor
/// runs each of the three strings through a check that can throw before any field is assigned, and
/// the read-only properties return the stored values unchanged.
/// </summary>
internal class NamingPattern
{
	private readonly string name;

	private readonly bool isEnabled;

	private readonly string suffix;

	private readonly string prefix;

	public NamingPattern(string name, string prefix, string suffix, bool isEnabled)
	{
		int num = 6;
		sprᾘ.ThrowIfNullOrEmpty(name, LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num));
		sprᾘ.ThrowIfNullOrEmpty(prefix, LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num));
		sprᾘ.ThrowIfNullOrEmpty(suffix, LanvoDex.Actions.PdfNamedAction.DecryptString("\0", num));
		this.name = name;
		this.suffix = suffix;
		this.prefix = prefix;
		this.isEnabled = isEnabled;
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public string Prefix
	{
		get
		{
			return this.prefix;
		}
	}

	public string Suffix
	{
		get
		{
			return this.suffix;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
	}
}
