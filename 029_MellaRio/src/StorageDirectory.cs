/// <summary>
/// Name-keyed tree of in-memory streams and nested StorageDirectory entries, ordered by
/// StringLengthComparer and tagged with a Guid. The Get methods turn a null lookup from the
/// matching Find method into an InvalidOperationException.
/// </summary>
internal class StorageDirectory : System.Collections.SortedList
{
	private System.Guid storageId;

	public StorageDirectory() : this(System.Guid.Empty)
	{
	}

	public StorageDirectory(System.Guid id) : base(new StringLengthComparer())
	{
		this.storageId = id;
	}

	public void AddStream(string name, System.IO.MemoryStream stream)
	{
		// Indexer assignment replaces an existing entry with the same name, whereas AddStorage
		// uses Add, which throws ArgumentException on a duplicate name.
		base[name] = stream;
	}

	public void AddStorage(string name, StorageDirectory storage)
	{
		base.Add(name, storage);
	}

	public System.IO.MemoryStream FindStream(string name)
	{
		System.IO.MemoryStream memoryStream = this[name] as System.IO.MemoryStream;
		if (memoryStream != null)
		{
			// The stream is rewound on every lookup, so each caller reads from its start and any
			// earlier reader's position is lost.
			memoryStream.Position = 0L;
		}
		return memoryStream;
	}

	public System.IO.MemoryStream GetStream(string name)
	{
		System.IO.MemoryStream memoryStream = this.FindStream(name);
		if (memoryStream == null)
		{
			throw new System.InvalidOperationException(string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13), name));
		}
		return memoryStream;
	}

	public StorageDirectory FindStorage(string name)
	{
		// This is a direct cast: an absent name gives null, but a name that holds a stream throws
		// InvalidCastException.
		return (StorageDirectory)this[name];
	}

	public StorageDirectory GetStorage(string name)
	{
		StorageDirectory storage = this.FindStorage(name);
		if (storage == null)
		{
			throw new System.InvalidOperationException(string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), name));
		}
		return storage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Guid StorageId()
	{
		return this.storageId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void StorageId(System.Guid value)
	{
		this.storageId = value;
	}
}
