internal class DavProperty
{
	private string localName;

	private string namespaceUri;

	internal DavProperty()
	{
	}

	/// <summary>
	/// When only a local name is given, the namespace defaults to "DAV:".
	/// </summary>
	internal DavProperty(string localName)
		: this(localName, "DAV:")
	{
	}

	internal DavProperty(string localName, string namespaceUri)
	{
		this.localName = localName;
		this.namespaceUri = namespaceUri;
	}

	internal string GetLocalName()
	{
		return localName;
	}

	internal void SetLocalName(string value)
	{
		localName = value;
	}

	internal string GetNamespaceUri()
	{
		return namespaceUri;
	}

	internal void SetNamespaceUri(string value)
	{
		namespaceUri = value;
	}

	public override bool Equals(object obj)
	{
		DavProperty other = obj as DavProperty;
		if (other == null)
		{
			return false;
		}
		if (GetLocalName() == other.GetLocalName())
		{
			return GetNamespaceUri() == other.GetNamespaceUri();
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Equal properties concatenate to the same string, so their hashes agree; string.Concat
		// treats a null part as empty.
		return string.Concat(GetNamespaceUri(), GetLocalName()).GetHashCode();
	}
}
