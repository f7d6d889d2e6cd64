// Written from its callers (CompoundStorage2.CreateStorage/OpenStorage): the IPathStore view of a
// child storage of a compound file. Disposing the view (CompoundStorage2.CopyFrom's using) leaves the storage in the tree.
internal class StorageAdapter : IPathStore
{
	private CompoundStorage2 storage;

	public StorageAdapter(CompoundStorage2 storage)
	{
		this.storage = storage;
	}

	public IPathStore Enter(string name)
	{
		return storage.Enter(name);
	}

	public IPathStore Create(string name)
	{
		return storage.Create(name);
	}

	public void Remove(string name)
	{
		storage.Remove(name);
	}

	public bool Exists(string name)
	{
		return storage.Exists(name);
	}

	public string[] Names()
	{
		return storage.Names();
	}

	public string[] Folders()
	{
		return storage.Folders();
	}

	public string Path()
	{
		return storage.Path();
	}

	public NamedStream CreateStream(string name)
	{
		return storage.CreateStream(name);
	}

	public NamedStream GetStream(string name)
	{
		return storage.GetStream(name);
	}

	public void WriteStream(NamedStream stream)
	{
		storage.WriteStream(stream);
	}

	public void CopyFrom(IPathStore source)
	{
		storage.CopyFrom(source);
	}

	public void Dispose()
	{
		storage = null;
	}
}
