/// <summary>
/// Stores named entries, each a MemoryStream or a nested StreamCatalog, sorted by the comparer
/// handed to the base SortedList, and carries a Guid identifier that defaults to Guid.Empty. Get
/// methods return null for a missing name, while Require methods turn that null into an
/// InvalidOperationException naming the key.
/// </summary>
internal class StreamCatalog : System.Collections.SortedList
{
	public StreamCatalog() : this(System.Guid.Empty)
	{
	}

	private System.Guid id = System.Guid.Empty;

	public StreamCatalog(System.Guid id) : base(new LengthThenOrdinalComparer())
	{
		this.id = id;
	}

	public System.Guid Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public void Add(string name, System.IO.MemoryStream stream)
	{
		base.Add(name, stream);
	}

	public void Add(string name, StreamCatalog catalog)
	{
		base.Add(name, catalog);
	}

	public System.IO.MemoryStream GetStream(string name)
	{
		System.IO.MemoryStream memoryStream = this[name] as System.IO.MemoryStream;
		if (memoryStream != null)
		{
			// Rewinds the stream on every lookup so each caller reads from the start; a missing
			// name or a sub-catalog entry yields null.
			memoryStream.Position = 0L;
		}
		return memoryStream;
	}

	public System.IO.MemoryStream RequireStream(string name)
	{
		System.IO.MemoryStream memoryStream = GetStream(name);
		if (memoryStream == null)
		{
			throw new System.InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4), name));
		}
		return memoryStream;
	}

	public StreamCatalog GetSubCatalog(string name)
	{
		// A direct cast, so a name holding a MemoryStream throws InvalidCastException instead of
		// returning null.
		return (StreamCatalog)this[name];
	}

	public StreamCatalog RequireSubCatalog(string name)
	{
		StreamCatalog catalog = GetSubCatalog(name);
		if (catalog == null)
		{
			throw new System.InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), name));
		}
		return catalog;
	}
}
