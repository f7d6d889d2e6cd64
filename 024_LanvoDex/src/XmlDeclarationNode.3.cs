internal partial class XmlDeclarationNode : Node
{
	/// <summary>
	/// Encoding can throw, and it is set before Standalone, so a rejected encoding stops
	/// construction before Standalone is stored.
	/// </summary>
	protected internal XmlDeclarationNode(string standalone, string version, string encoding, NodeParent doc)
		: base(doc)
	{
		this.Version(version);
		this.Encoding(encoding);

		this.Standalone(standalone);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Version()
	{
		return this.version;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Version(string value)
	{
		// Null is stored as an empty string, so Version() never returns null.
		this.version = value ?? string.Empty;
	}

	public override Node __nb1556dea32e9d0cdbfed038f(bool deep)
	{
		// The copy is built through izy().ajaw from the three text values and ignores deep.
		return this.izy().ajaw(this.Standalone(), this.Version(), this.Encoding());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetText()
	{
		// Returns the fixed string produced by the parameterless overload.
		return this.__nb1556dea32e9d0cdbfed038f();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string __nb1556dea32e9d0cdbfed038f()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 8);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Dom.NodeType NodeKind()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Declaration;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Encoding()
	{
		return this.encoding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Encoding(string value)
	{
		// Null becomes empty and an empty string is accepted. Any other value must equal the
		// string from PdfNamedAction.b exactly, or an ArgumentException is thrown and the old
		// encoding is kept.
		if (value == null)
		{
			this.encoding = string.Empty;
		}
		else
		{
			if (value.Length != 0)
			{
				if (value != LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					throw new System.ArgumentException();
				}
			}

			this.encoding = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Standalone()
	{
		return this.standalone;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Standalone(string value)
	{
		// Unlike Version and Encoding, this stores null as given.
		this.standalone = value;
	}
}
