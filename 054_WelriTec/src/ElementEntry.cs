/// <summary>
/// Holds an element's name, terminator and namespace. A namespace string given to Initialize takes
/// precedence over the linked holder when FullName is read.
/// </summary>
internal class ElementEntry
{
	internal string Name;

	internal NamespaceHolder Namespace;

	internal char Terminator;

	private string explicitNamespace;

	public void Initialize(string name, string namespaceUri, char terminator)
	{
		Name = name;
		explicitNamespace = namespaceUri;
		Terminator = terminator;
		Namespace = null;
	}

	public string FullName
	{
		get
		{
			if (explicitNamespace != null)
			{
				return explicitNamespace;
			}
			if (Namespace != null)
			{
				return Namespace.ᜁ();
			}
			return null;
		}
	}

	public bool IsEmpty
	{
		get
		{
			// This is true whenever no namespace string was passed in, even if Namespace is set.
			return explicitNamespace == null;
		}
	}

	public ElementEntry()
	{
	}
}
