/// <summary>
/// Holds the version, standalone and encoding strings of a declaration node. The standalone and
/// encoding setters store null as an empty string, and the encoding setter rejects other values.
/// The clone is rebuilt from the three current values through ivh().aiua, whatever the deep flag
/// is.
/// </summary>
internal class DeclarationNode2 : TreeNode
{
	private string standalone;

	private string encoding;

	private string version;

	protected internal DeclarationNode2(string versionValue, string standaloneValue, string encodingValue, DomDocument document)
		: base(document)
	{
		// Encoding is validated here, so a disallowed value throws from the constructor.
		SetStandalone(standaloneValue);
		SetEncoding(encodingValue);
		SetVersion(versionValue);
	}

	public string Standalone()
	{
		return standalone;
	}

	public void SetStandalone(string value)
	{
		standalone = value ?? string.Empty;
	}

	public override TreeNode __nb1556dea32e9d0cdbfed038f(bool deep)
	{
		return ivh().aiua(Version(), Standalone(), Encoding());
	}

	public override string Value()
	{
		// Returns the parameterless method's fixed string-table entry, not any of the stored
		// fields.
		return __nb1556dea32e9d0cdbfed038f();
	}

	public override string __nb1556dea32e9d0cdbfed038f()
	{
		int stringId = 10;
		return LanvoDex.Actions.PdfNamedAction.b("", stringId);
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Declaration;
	}

	public string Encoding()
	{
		return encoding;
	}

	public void SetEncoding(string value)
	{
		int stringId = 7;
		if (value == null)
		{
			encoding = string.Empty;
			return;
		}
		// Null is stored as empty; an empty string or string-table entry 7 is kept; anything else
		// throws ArgumentException.
		if (value.Length != 0 && value != LanvoDex.Actions.PdfNamedAction.b("", stringId) && value != LanvoDex.Actions.PdfNamedAction.b("", stringId))
		{
			throw new System.ArgumentException();
		}
		encoding = value;
	}

	public string Version()
	{
		return version;
	}

	internal void SetVersion(string value)
	{
		// Unlike the other two setters, this one stores null as given.
		version = value;
	}
}
